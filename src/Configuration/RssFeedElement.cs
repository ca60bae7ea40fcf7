/*
 * Maps a feed element of the configuration to typed properties, each read from the attribute of
 * the same name in the element's property bag, with defaults for the optional ones. Url is the
 * element's key, the key RssFeedElementCollection looks feeds up by. ChannelUrl defaults to "~/",
 * Version to RSS20 and RequireCaching to false.
 */
using System;
using System.Configuration;
using Telerik.Caching;

namespace Telerik.Rss.Configuration
{
    /// <summary>
    /// A feed served at Url, filled by its channel providers.
    /// </summary>
    public class RssFeedElement : ConfigurationElement
    {
        [ConfigurationProperty("name", IsRequired = true)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("url", IsRequired = true, IsKey = true)]
        public string Url
        {
            get { return (string)this["url"]; }
        }

        [ConfigurationProperty("version", DefaultValue = RssVersion.RSS20)]
        public RssVersion Version
        {
            get { return (RssVersion)this["version"]; }
        }

        [ConfigurationProperty("description")]
        public string Description
        {
            get { return (string)this["description"]; }
        }

        [ConfigurationProperty("channelUrl", DefaultValue = "~/")]
        public string ChannelUrl
        {
            get { return (string)this["channelUrl"]; }
        }

        [ConfigurationProperty("requireCaching", DefaultValue = false)]
        public bool RequireCaching
        {
            get { return (bool)this["requireCaching"]; }
        }

        /// <summary>
        /// How long the feed's output is cached, from the "cacheDuration" attribute.
        /// </summary>
        [ConfigurationProperty("cacheDuration", DefaultValue = "00:01:00")]
        public TimeSpan CacheDuration
        {
            get { return (TimeSpan)this["cacheDuration"]; }
        }

        /// <summary>
        /// Builds a new CacheSettings from CacheDuration on every read, so it always reflects the
        /// configured duration (one minute unless set), and changes made to the returned object are
        /// not kept.
        /// </summary>
        public ICacheSettings CacheSettings
        {
            get { return new CacheSettings(CacheDuration); }
        }

        [ConfigurationProperty("channelProviders")]
        public RssChannelProviderElementCollection ChannelProviders
        {
            get { return (RssChannelProviderElementCollection)this["channelProviders"]; }
        }
    }
}
