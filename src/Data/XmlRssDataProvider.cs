/*
 * Keeps all feeds, channels and variables in memory and mirrors them to one XML file. Initialize
 * resolves the file path and Load fills the collections, and each mutating call changes memory and
 * then rewrites the whole file through Save while holding lock (this). Channels live both in a map
 * by ID and in their feed's Channels list; SaveRssFeed, DeleteFeed and DeleteRssChannel update
 * both, and FeedID is what links them in the file. Feed saves and deletes then call
 * RssFeedCacheDependency.Notify, so cache entries that depend on that feed's event become invalid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Reflection;
using System.Web.Hosting;
using System.Xml;
using Telerik.Caching;
using Telerik.Utilities;

namespace Telerik.Rss.Data
{
    /// <summary>
    /// Keeps feeds, their channels and variables in one XML file ("fileName", app-relative), read
    /// at Initialize and written back on each change.
    /// </summary>
    public class XmlRssDataProvider : RssDataProvider
    {
        /// <summary>
        /// Absolute path of the XML file, resolved once by Initialize; Load and Save both use it.
        /// </summary>
        private string path;
        private string application;
        /// <summary>
        /// Feeds in insertion order, which is the order Save writes them and the unsorted
        /// GetAllFeeds returns them; every collection here is read and changed under lock (this).
        /// </summary>
        private List<XmlRssFeed> feeds = new List<XmlRssFeed>();
        /// <summary>
        /// Every channel by ID, including any whose feed ID matches no feed after Load; Save writes
        /// channels from this map, not from the feeds' lists.
        /// </summary>
        private Dictionary<Guid, XmlRssChannel> channels = new Dictionary<Guid, XmlRssChannel>();
        /// <summary>
        /// Values by application and name; global variables have an empty application.
        /// </summary>
        private Dictionary<string, string> variables = new Dictionary<string, string>();

        public override void Initialize(string name, NameValueCollection config)
        {
            // When the settings are absent, the file is "~/App_Data/Rss.xml" and the application
            // is "/".
            string file = GetStringValue(config, "fileName", "~/App_Data/Rss.xml");
            application = GetStringValue(config, "applicationName", "/");
            base.Initialize(name, config);

            // Under ASP.NET hosting MapPath resolves the app-relative path; otherwise the leading
            // "~" and "/" are trimmed and the rest is joined to the base directory, so
            // "~/App_Data/Rss.xml" becomes the base directory plus "App_Data/Rss.xml".
            if (HostingEnvironment.IsHosted)
                path = HostingEnvironment.MapPath(file);
            else
                path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file.TrimStart('~', '/'));
            // A missing file leaves the provider empty; the first Save creates it.
            if (File.Exists(path))
                Load();
        }

        public override string Application
        {
            get { return application; }
        }

        #region Variables

        public override string GetVariable(string name)
        {
            return GetVariable(name, false);
        }

        /// <summary>
        /// Looks up the scoped key under the lock; an unknown name yields null.
        /// </summary>
        public override string GetVariable(string name, bool global)
        {
            string value;
            lock (this)
                variables.TryGetValue(VariableKey(name, global), out value);
            return value;
        }

        public override void SetVariable(string name, string value)
        {
            SetVariable(name, value, false);
        }

        /// <summary>
        /// Each change rewrites the whole file while the lock is held, so concurrent saves cannot
        /// interleave.
        /// </summary>
        public override void SetVariable(string name, string value, bool global)
        {
            lock (this)
            {
                variables[VariableKey(name, global)] = value;
                Save();
            }
        }

        /// <summary>
        /// Joins scope and name with a newline: application "/" and name "Theme" give "/\nTheme",
        /// the global "Theme" gives "\nTheme"; Load and Save rebuild and split the same form.
        /// </summary>
        private string VariableKey(string name, bool global)
        {
            return (global ? "" : application) + "\n" + name;
        }

        #endregion

        #region Feeds

        /// <summary>
        /// The new feed gets a fresh Guid but is not stored; it joins feeds only when passed to
        /// SaveRssFeed.
        /// </summary>
        public override IRssFeed CreateRssFeed(string name, string description, string url, string channelUrl)
        {
            XmlRssFeed feed = new XmlRssFeed(Guid.NewGuid());
            feed.Name = name;
            feed.Description = description;
            feed.Url = url;
            feed.ChannelUrl = channelUrl;
            return feed;
        }

        /// <summary>
        /// Stores the feed with exactly the given channels; its other channels are deleted.
        /// </summary>
        public override void SaveRssFeed(IRssFeed feed, IList<IRssChannel> channels, IList<IRssChannel> removedChannels)
        {
            lock (this)
            {
                // The cast needs a feed created by this provider; Contains compares references, as
                // XmlRssFeed does not override Equals, so saving the same feed again does not add
                // it twice.
                XmlRssFeed stored = (XmlRssFeed)feed;
                if (!feeds.Contains(stored))
                    feeds.Add(stored);
                // The feed's current channels and the listed removed ones leave the map before the
                // new set is added, so any channel not in the given list is dropped from the file
                // too.
                foreach (XmlRssChannel channel in stored.Channels)
                    this.channels.Remove(channel.ID);
                foreach (XmlRssChannel channel in removedChannels)
                    this.channels.Remove(channel.ID);
                stored.Channels.Clear();
                // Each kept channel is stamped with this feed's ID, which is how Load reattaches
                // it after a restart.
                foreach (XmlRssChannel channel in channels)
                {
                    channel.FeedID = stored.ID;
                    stored.Channels.Add(channel);
                    this.channels[channel.ID] = channel;
                }
                Save();
            }
            // Notify runs after the lock is released, so cache callbacks do not run while the
            // provider is locked.
            RssFeedCacheDependency.Notify(feed.ID, "UpdateRssFeed");
        }

        public override IList GetAllFeeds()
        {
            // Returns a copy, so callers can sort or change it without touching the stored list.
            lock (this)
                return new ArrayList(feeds);
        }

        /// <summary>
        /// The feeds ordered by a property: "Name", "Name DESC" or "Url ASC".
        /// </summary>
        public override IList GetAllFeeds(string sortExp)
        {
            // The property name is matched case-sensitively on XmlRssFeed, and only the last word
            // is checked for DESC, so "Url ASC" and "Url" both sort ascending while "Name DESC"
            // sorts and then reverses.
            ArrayList list = (ArrayList)GetAllFeeds();
            string[] parts = sortExp.Trim().Split(' ');
            PropertyInfo property = typeof(XmlRssFeed).GetProperty(parts[0]);
            list.Sort(new PropertyComparer(property));
            if (parts.Length > 1 && parts[parts.Length - 1].ToUpperInvariant() == "DESC")
                list.Reverse();
            return list;
        }

        private class PropertyComparer : IComparer
        {
            private PropertyInfo property;

            public PropertyComparer(PropertyInfo property)
            {
                this.property = property;
            }

            /// <summary>
            /// Compares the two feeds' values of the chosen property with Comparer.Default, under
            /// which a null value sorts before any other.
            /// </summary>
            public int Compare(object x, object y)
            {
                return Comparer.Default.Compare(property.GetValue(x, null), property.GetValue(y, null));
            }
        }

        public override IRssFeed GetFeed(Guid id)
        {
            lock (this)
            {
                // Linear search; Monitor locks are re-entrant, so DeleteFeed and DeleteRssChannel
                // call this while already holding the lock.
                foreach (XmlRssFeed feed in feeds)
                {
                    if (feed.ID == id)
                        return feed;
                }
            }
            return null;
        }

        public override void DeleteFeed(Guid feedId)
        {
            lock (this)
            {
                XmlRssFeed feed = (XmlRssFeed)GetFeed(feedId);
                // An unknown ID returns without saving or notifying.
                if (feed == null)
                    return;
                foreach (XmlRssChannel channel in feed.Channels)
                    channels.Remove(channel.ID);
                feeds.Remove(feed);
                Save();
            }
            RssFeedCacheDependency.Notify(feedId, "DeleteRssFeed");
        }

        #endregion

        #region Channels

        /// <summary>
        /// Null when no channel has this ID.
        /// </summary>
        public override IRssChannel GetRssChannel(Guid guid)
        {
            XmlRssChannel channel;
            lock (this)
                channels.TryGetValue(guid, out channel);
            return channel;
        }

        public override IRssChannel CreateRssChannel()
        {
            return new XmlRssChannel(Guid.NewGuid());
        }

        public override void SaveRssChannel(IRssChannel channel)
        {
            lock (this)
            {
                // Adds or replaces the channel in the map only; its feed's Channels list is not
                // changed here, and the channel is attached to that feed by FeedID at the next
                // Load.
                channels[channel.ID] = (XmlRssChannel)channel;
                Save();
            }
        }

        public override void DeleteRssChannel(IRssChannel channel)
        {
            lock (this)
            {
                // Removes by ID from the map and by reference from the owning feed's list.
                channels.Remove(channel.ID);
                XmlRssFeed feed = (XmlRssFeed)GetFeed(((XmlRssChannel)channel).FeedID);
                if (feed != null)
                    feed.Channels.Remove(channel);
                Save();
            }
        }

        #endregion

        #region File

        private void Load()
        {
            XmlDocument document = new XmlDocument();
            document.Load(path);
            foreach (XmlElement element in document.DocumentElement.SelectNodes("feed"))
            {
                XmlRssFeed feed = new XmlRssFeed(new Guid(element.GetAttribute("id")));
                feed.Name = element.GetAttribute("name");
                feed.Description = element.GetAttribute("description");
                feed.Url = element.GetAttribute("url");
                feed.ChannelUrl = element.GetAttribute("channelUrl");
                // The version and requireCaching attributes must hold parsable values or Load
                // throws; a missing cacheDuration leaves CacheSettings null, and Save then omits
                // it.
                feed.RssVersion = (RssVersion)Enum.Parse(typeof(RssVersion), element.GetAttribute("version"));
                feed.RequireCaching = bool.Parse(element.GetAttribute("requireCaching"));
                if (element.HasAttribute("cacheDuration"))
                    feed.CacheSettings = new CacheSettings(TimeSpan.Parse(element.GetAttribute("cacheDuration")));
                feeds.Add(feed);
            }
            // Feeds are read before channels so GetFeed can attach each channel to its feed; a
            // channel whose feed ID matches no feed stays only in the map.
            foreach (XmlElement element in document.DocumentElement.SelectNodes("channel"))
            {
                XmlRssChannel channel = new XmlRssChannel(new Guid(element.GetAttribute("id")));
                channel.FeedID = new Guid(element.GetAttribute("feed"));
                channel.Name = element.GetAttribute("name");
                channel.SettingsControl = element.GetAttribute("settingsControl");
                channel.ClientType = TypeResolutionService.ResolveType(element.GetAttribute("clientType"));
                foreach (XmlElement setting in element.SelectNodes("setting"))
                    channel.Settings[setting.GetAttribute("key")] = setting.GetAttribute("value");
                channels.Add(channel.ID, channel);
                XmlRssFeed feed = (XmlRssFeed)GetFeed(channel.FeedID);
                if (feed != null)
                    feed.Channels.Add(channel);
            }
            // Rebuilds each key in the same application, newline, name form VariableKey uses.
            foreach (XmlElement element in document.DocumentElement.SelectNodes("variable"))
                variables[element.GetAttribute("application") + "\n" + element.GetAttribute("name")] = element.GetAttribute("value");
        }

        private void Save()
        {
            // Rebuilds the whole document from memory on each call and overwrites the file; every
            // caller holds the lock.
            XmlDocument document = new XmlDocument();
            XmlElement root = document.CreateElement("rss");
            document.AppendChild(root);
            foreach (XmlRssFeed feed in feeds)
            {
                XmlElement element = Append(root, "feed", "id", feed.ID.ToString(), "name", feed.Name,
                    "description", feed.Description, "url", feed.Url, "channelUrl", feed.ChannelUrl,
                    "version", feed.RssVersion.ToString(), "requireCaching", feed.RequireCaching.ToString());
                if (feed.CacheSettings != null)
                    element.SetAttribute("cacheDuration", feed.CacheSettings.Duration.ToString());
            }
            // Channels come from the map, each carrying its feed ID, rather than from the feeds'
            // lists.
            foreach (XmlRssChannel channel in channels.Values)
            {
                XmlElement element = Append(root, "channel", "id", channel.ID.ToString(), "feed", channel.FeedID.ToString(),
                    "name", channel.Name, "settingsControl", channel.SettingsControl,
                    "clientType", channel.ClientType == null ? "" : channel.ClientType.AssemblyQualifiedName);
                foreach (KeyValuePair<string, string> setting in channel.Settings)
                    Append(element, "setting", "key", setting.Key, "value", setting.Value);
            }
            foreach (KeyValuePair<string, string> variable in variables)
            {
                // Splits the key back at the newline into application and name.
                string[] key = variable.Key.Split('\n');
                Append(root, "variable", "application", key[0], "name", key[1], "value", variable.Value);
            }
            // Creates the folder, such as App_Data, when it does not exist yet.
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            document.Save(path);
        }

        /// <summary>
        /// Appends an element with the given attribute names and values.
        /// </summary>
        private static XmlElement Append(XmlElement parent, string name, params string[] attributes)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            // Attributes come as name, value pairs: ("id", "1", "name", "a") sets id="1" and
            // name="a".
            for (int i = 0; i < attributes.Length; i += 2)
                element.SetAttribute(attributes[i], attributes[i + 1]);
            parent.AppendChild(element);
            return element;
        }

        #endregion
    }
}
