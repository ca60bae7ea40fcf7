using System.Configuration;

namespace Telerik.Rss.Configuration
{
    /// <summary>
    /// The RSS module's configuration: its storage providers, channel providers and feeds.
    /// </summary>
    public class RssConfigurationSection : ConfigurationSection
    {
        /// <summary>
        /// Name of the storage provider used when none is given.
        /// </summary>
        [ConfigurationProperty("defaultProvider")]
        public string DefaultProvider
        {
            get { return (string)this["defaultProvider"]; }
        }

        /// <summary>
        /// The storage providers.
        /// </summary>
        [ConfigurationProperty("providers")]
        public ProviderSettingsCollection Providers
        {
            get { return (ProviderSettingsCollection)this["providers"]; }
        }

        /// <summary>
        /// The configured channel providers.
        /// </summary>
        [ConfigurationProperty("channelProviders")]
        public RssChannelProviderElementCollection ChannelProviders
        {
            get { return (RssChannelProviderElementCollection)this["channelProviders"]; }
        }

        /// <summary>
        /// The configured feeds.
        /// </summary>
        [ConfigurationProperty("feeds")]
        public RssFeedElementCollection Feeds
        {
            get { return (RssFeedElementCollection)this["feeds"]; }
        }
    }

    /// <summary>
    /// Channel providers by name.
    /// </summary>
    public class RssChannelProviderElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new RssChannelProviderElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RssChannelProviderElement)element).Name;
        }
    }

    /// <summary>
    /// Feeds by URL.
    /// </summary>
    public class RssFeedElementCollection : ConfigurationElementCollection
    {
        protected override ConfigurationElement CreateNewElement()
        {
            return new RssFeedElement();
        }

        protected override object GetElementKey(ConfigurationElement element)
        {
            return ((RssFeedElement)element).Url;
        }

        protected override string ElementName
        {
            get { return "feed"; }
        }

        public override ConfigurationElementCollectionType CollectionType
        {
            get { return ConfigurationElementCollectionType.BasicMap; }
        }
    }
}
