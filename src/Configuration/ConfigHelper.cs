using System.Configuration;

namespace Telerik.Rss.Configuration
{
    /// <summary>
    /// Gives access to the RSS module's configuration section.
    /// </summary>
    public static class ConfigHelper
    {
        /// <summary>
        /// The "telerik/rss" section of the application's configuration, or null when it is absent.
        /// </summary>
        public static RssConfigurationSection Handler
        {
            get { return (RssConfigurationSection)ConfigurationManager.GetSection("telerik/rss"); }
        }
    }
}
