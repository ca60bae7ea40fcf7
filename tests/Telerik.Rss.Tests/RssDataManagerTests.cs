/*
 * Exercises RssDataManager and XmlRssDataProvider directly, without a web request: saving,
 * renaming, dropping channels, sorting, deleting, application variables, and the cache
 * dependencies that a save or delete fires. Reads go through a second provider that loads the same
 * Rss.xml file, so they show what was written rather than what the manager holds. The 'storage'
 * collection keeps these tests from running in parallel with the other tests on that store.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using Telerik.Rss.Data;
using Xunit;

namespace Telerik.Rss.Tests
{
    [Collection("storage")]
    public class RssDataManagerTests
    {
        /// <summary>
        /// ClientType only has to be a type that survives storage; the test class serves, and the
        /// reload check compares it.
        /// </summary>
        private static IRssChannel Channel(RssDataManager manager, string name, string folder)
        {
            IRssChannel channel = manager.CreateRssChannel();
            channel.Name = name;
            channel.ClientType = typeof(RssDataManagerTests);
            channel.SettingsControl = "Settings.ascx";
            channel.Settings["folder"] = folder;
            return channel;
        }

        /// <summary>
        /// Creates a new provider on the same file under the given application name, and that name
        /// decides which variables it sees.
        /// </summary>
        private static XmlRssDataProvider Reload(string application)
        {
            NameValueCollection config = new NameValueCollection();
            config["fileName"] = "~/App_Data/Rss.xml";
            config["applicationName"] = application;
            XmlRssDataProvider provider = new XmlRssDataProvider();
            provider.Initialize("Reloaded", config);
            return provider;
        }

        private static IRssFeed Reload(Guid id)
        {
            return Reload("/site").GetFeed(id);
        }

        [Fact]
        public void StoresEditsListsAndDeletesFeeds()
        {
            RssDataManager manager = new RssDataManager();
            Assert.Equal("Xml", RssDataManager.DefaultProviderName);
            Assert.Same(manager.Provider, RssDataManager.Providers["Xml"]);

            IRssFeed feed = manager.CreateRssFeed("Storage news", "All news", "~/storage.rss", "~/");
            List<IRssChannel> channels = new List<IRssChannel>();
            channels.Add(Channel(manager, "Files", "~/App_Data/a"));
            channels.Add(Channel(manager, "Other", "~/App_Data/b"));
            manager.SaveRssFeed(feed, channels, new List<IRssChannel>());

            IRssFeed read = Reload(feed.ID);
            Assert.Equal("Storage news", read.Name);
            Assert.Equal("~/storage.rss", read.Url);
            Assert.Equal(2, read.Channels.Count);
            // Channels come back in the order they were saved, so the second one is 'Other' with
            // folder b.
            IRssChannel second = (IRssChannel)read.Channels[1];
            Assert.Equal("Other", second.Name);
            Assert.Equal(typeof(RssDataManagerTests), second.ClientType);
            Assert.Equal("~/App_Data/b", second.Settings["folder"]);

            feed.Name = "Renamed";
            // The channel fetched by ID is found in the feed's own list. Passing it as removed
            // deletes it from storage as well, so a later lookup by its ID gives null.
            IRssChannel dropped = manager.GetRssChannel(channels[1].ID);
            Assert.True(feed.Channels.Contains(dropped));
            manager.SaveRssFeed(feed, channels.GetRange(0, 1), new IRssChannel[] { dropped });
            read = Reload(feed.ID);
            Assert.Equal("Renamed", read.Name);
            Assert.Single(read.Channels);
            Assert.Null(manager.GetRssChannel(dropped.ID));

            IRssFeed other = manager.CreateRssFeed("Another", "", "~/another.rss", "~/");
            manager.SaveRssFeed(other, new List<IRssChannel>(), new List<IRssChannel>());
            // Sorting by 'Name' puts 'Another' before 'Renamed', and 'Name DESC' reverses that.
            Assert.True(IndexOf(manager.GetAllFeeds("Name"), "Another") < IndexOf(manager.GetAllFeeds("Name"), "Renamed"));
            Assert.True(IndexOf(manager.GetAllFeeds("Name DESC"), "Another") > IndexOf(manager.GetAllFeeds("Name DESC"), "Renamed"));

            manager.DeleteFeed(feed.ID);
            manager.DeleteFeed(other.ID);
            Assert.Null(manager.GetFeed(feed.ID));
            Assert.Null(Reload(feed.ID));
        }

        /// <summary>
        /// Returns the position of the first feed with that name, or -1 if there is none.
        /// </summary>
        private static int IndexOf(IList feeds, string name)
        {
            for (int i = 0; i < feeds.Count; i++)
            {
                if (((IRssFeed)feeds[i]).Name == name)
                    return i;
            }
            return -1;
        }

        [Fact]
        public void VariablesArePerApplicationUnlessGlobal()
        {
            RssDataProvider site = RssDataManager.Providers["Xml"];
            // Without the flag, a variable is kept per application; with true, it is global. The
            // reload under '/site' sees 'dark', so that is the manager's application, while
            // '/other' sees only the global one.
            site.SetVariable("theme", "dark");
            site.SetVariable("owner", "admin", true);
            Assert.Equal("dark", Reload("/site").GetVariable("theme"));
            XmlRssDataProvider other = Reload("/other");
            Assert.Null(other.GetVariable("theme"));
            Assert.Equal("admin", other.GetVariable("owner", true));
        }

        [Fact]
        public void SavingOrDeletingAFeedChangesItsDependencyOnly()
        {
            RssDataManager manager = new RssDataManager();
            IRssFeed feed = manager.CreateRssFeed("Watched", "", "~/watched.rss", "~/");
            string[] events = new string[] { "UpdateRssFeed", "DeleteRssFeed" };
            // One dependency watches the saved feed and one watches a random ID, both listening
            // for update and delete.
            RssFeedCacheDependency onFeed = new RssFeedCacheDependency(feed.ID, events);
            RssFeedCacheDependency onOther = new RssFeedCacheDependency(Guid.NewGuid(), events);
            manager.SaveRssFeed(feed, new List<IRssChannel>(), new List<IRssChannel>());
            Assert.True(onFeed.HasChanged);
            Assert.False(onOther.HasChanged);

            // A CacheDependency stays changed once it has changed, so a new one is needed to see
            // the delete.
            onFeed = new RssFeedCacheDependency(feed.ID, events);
            manager.DeleteFeed(feed.ID);
            Assert.True(onFeed.HasChanged);
            Assert.False(onOther.HasChanged);
        }
    }
}
