using System.Configuration;

namespace Telerik.Rss.Configuration
{
    /// <summary>
    /// A channel provider: a type with its settings and the controls that edit and show them. In a
    /// feed, an element without a type names a registered channel provider.
    /// </summary>
    public class RssChannelProviderElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true, IsKey = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("type")]
        public string Type
        {
            get { return (string)this["type"]; }
        }

        [ConfigurationProperty("settingsControl")]
        public string SettingsControl
        {
            get { return (string)this["settingsControl"]; }
        }

        [ConfigurationProperty("viewSettingsControl")]
        public string ViewSettingsControl
        {
            get { return (string)this["viewSettingsControl"]; }
        }

        [ConfigurationProperty("description")]
        public string Description
        {
            get { return (string)this["description"]; }
        }

        [ConfigurationProperty("settings")]
        public KeyValueConfigurationCollection Settings
        {
            get { return (KeyValueConfigurationCollection)this["settings"]; }
        }
    }
}
