/*
 * Plain in-memory holders for XmlRssDataProvider: a feed with its settings and the live list of
 * its channels, and a channel with its owner's ID, client type and string settings. Each takes its
 * ID at construction and has no way to change it, and the provider reads and writes their
 * properties directly when loading and saving the XML file.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telerik.Caching;

namespace Telerik.Rss.Data
{
    /// <summary>
    /// A feed kept by XmlRssDataProvider.
    /// </summary>
    public class XmlRssFeed : IRssFeed
    {
        private Guid id;
        private string name;
        private string description;
        private string url;
        private string channelUrl;
        /// <summary>
        /// RSS20 unless Load or a caller sets another version.
        /// </summary>
        private RssVersion rssVersion = RssVersion.RSS20;
        private bool requireCaching;
        /// <summary>
        /// Null means no cache duration; Save then writes no cacheDuration attribute.
        /// </summary>
        private ICacheSettings cacheSettings;
        private List<IRssChannel> channels = new List<IRssChannel>();

        public XmlRssFeed(Guid id)
        {
            this.id = id;
        }

        public Guid ID
        {
            get { return id; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Url
        {
            get { return url; }
            set { url = value; }
        }

        public string ChannelUrl
        {
            get { return channelUrl; }
            set { channelUrl = value; }
        }

        public RssVersion RssVersion
        {
            get { return rssVersion; }
            set { rssVersion = value; }
        }

        public bool RequireCaching
        {
            get { return requireCaching; }
            set { requireCaching = value; }
        }

        public ICacheSettings CacheSettings
        {
            get { return cacheSettings; }
            set { cacheSettings = value; }
        }

        /// <summary>
        /// The feed's channels, the same objects the provider hands out by ID.
        /// </summary>
        public IList Channels
        {
            // The stored list itself, not a copy: SaveRssFeed clears and refills it and
            // DeleteRssChannel removes from it, so holders of this reference see those changes.
            get { return channels; }
        }
    }

    /// <summary>
    /// A channel kept by XmlRssDataProvider; FeedID is the feed it belongs to.
    /// </summary>
    public class XmlRssChannel : IRssChannel
    {
        private Guid id;
        private Guid feedID;
        private string name;
        private string settingsControl;
        private Type clientType;
        private Dictionary<string, string> settings = new Dictionary<string, string>();

        public XmlRssChannel(Guid id)
        {
            this.id = id;
        }

        public Guid ID
        {
            get { return id; }
        }

        public Guid FeedID
        {
            // Set by SaveRssFeed and Load; DeleteRssChannel uses it to find the feed whose list
            // holds this channel.
            get { return feedID; }
            set { feedID = value; }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string SettingsControl
        {
            get { return settingsControl; }
            set { settingsControl = value; }
        }

        public Type ClientType
        {
            get { return clientType; }
            set { clientType = value; }
        }

        public IDictionary<string, string> Settings
        {
            // The live dictionary; each entry becomes a setting element when the provider saves.
            get { return settings; }
        }
    }
}
