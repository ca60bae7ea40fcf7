using System.Configuration;

namespace Telerik.Rss.Configuration
{
    /// <summary>
    /// Gives access to the RSS module's configuration section.
    /// </summary>
    public static class ConfigHelper
    {
        private static RssConfigurationSection handler;
        private static bool loaded;

        /// <summary>
        /// The "telerik/rss" section of the application's configuration, or null when it is absent.
        /// It is read once for the life of the application domain.
        /// </summary>
        public static RssConfigurationSection Handler
        {
            get
            {
                if (!loaded)
                {
                    handler = (RssConfigurationSection)ConfigurationManager.GetSection("telerik/rss");
                    loaded = true;
                }
                return handler;
            }
        }
    }
}
