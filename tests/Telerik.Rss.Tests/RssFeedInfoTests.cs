/*
 * Checks how RssFeedInfo is built from configuration or from a stored feed, and which cache
 * dependency it reports. A test provider takes its dependency count from its settings. The startup
 * test also checks that RssProviderService registers configured providers, module providers and
 * configured feeds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.Caching;
using System.Xml;
using Telerik.Caching;
using Telerik.Rss.Configuration;
using Telerik.Rss.Data;
using TextFiles;
using Xunit;

namespace Telerik.Rss.Tests
{
    /// <summary>
    /// A channel provider that gives as many dependencies as its "count" setting says.
    /// </summary>
    public class ProviderGivingDependencies : IRssProvider, ICacheableObject
    {
        /// <summary>
        /// Stays 1 unless Initialize reads a 'count' setting, and int.Parse throws on a value that
        /// is not a number.
        /// </summary>
        private int count = 1;

        public string Name { get { return "Dependencies"; } }
        public string Description { get { return ""; } }
        public IList<RssItem> GetRssItems(NameValueCollection query) { return new List<RssItem>(); }

        public void Initialize(IDictionary<string, string> settings)
        {
            count = int.Parse(settings["count"]);
        }

        public CacheDependency[] GetDependencies()
        {
            CacheDependency[] dependencies = new CacheDependency[count];
            for (int i = 0; i < count; i++)
                dependencies[i] = new CacheDependency(new string[0]);
            return dependencies;
        }
    }

    [Collection("storage")]
    public class RssFeedInfoTests
    {
        private class FeedElement : RssFeedElement
        {
            /// <summary>
            /// Reads a feed element from XML through the protected DeserializeElement, as
            /// configuration loading does. MoveToContent first puts the reader on the root element.
            /// </summary>
            public FeedElement(string xml)
            {
                XmlReader reader = XmlReader.Create(new StringReader(xml));
                reader.MoveToContent();
                DeserializeElement(reader, false);
            }
        }

        [Fact]
        public void StartupRegistersConfiguredAndModuleProvidersAndRejectsUnknownNames()
        {
            // The module list is static, so the guard keeps the module from being added a second
            // time.
            if (!ModuleManager.WebModules.ContainsKey("Text files"))
                ModuleManager.WebModules.Add("Text files", new TextFilesModule());
            // Gives the service a current HTTP request to run under.
            HttpContext.Current = new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter()));
            new RssProviderService().Initialize();
            Assert.Equal(typeof(ProviderGivingDependencies), RssProviderService.ChannelProviders["Configured"].ClientType);
            Assert.Equal(typeof(TextFilesRssProvider), RssProviderService.ChannelProviders["TextFiles"].ClientType);
            Assert.Equal("Test news", RssProviderService.Feeds["/test.rss"].Name);

            // A provider name that is neither configured nor given a type is refused with this
            // message.
            ArgumentException error = Assert.Throws<ArgumentException>(delegate {
                new RssFeedInfo(new FeedElement("<feed name='Bad' url='~/bad.rss'><channelProviders><add name='Unknown' /></channelProviders></feed>"));
            });
            Assert.Equal(Resources.Messages.InvalidRssChannelProviderName, error.Message);
        }
    
        private static XmlRssFeed Feed(Guid id, string dependencies)
        {
            XmlRssFeed feed = new XmlRssFeed(id);
            XmlRssChannel channel = new XmlRssChannel(Guid.NewGuid());
            channel.ClientType = typeof(ProviderGivingDependencies);
            channel.Settings["count"] = dependencies;
            feed.Channels.Add(channel);
            return feed;
        }

        [Fact]
        public void GetDependencyGivesTheOnlyOneAnAggregateOrNull()
        {
            RssFeedInfo configured = new RssFeedInfo(new FeedElement("<feed name='C' url='~/c.rss'><channelProviders>" +
                "<add name='Own' type='Telerik.Rss.Tests.ProviderGivingDependencies, Telerik.Rss.Tests' /></channelProviders></feed>"));
            // One channel with one dependency gives back that dependency as it is.
            Assert.IsType<CacheDependency>(configured.GetDependency());

            XmlRssFeed stored = Feed(Guid.NewGuid(), "2");
            // Two dependencies from the channel come back as an aggregate, which also changes when
            // the feed itself is notified of an update.
            AggregateCacheDependency aggregate = Assert.IsType<AggregateCacheDependency>(new RssFeedInfo(stored).GetDependency());
            Assert.False(aggregate.HasChanged);
            RssFeedCacheDependency.Notify(stored.ID, "UpdateRssFeed");
            Assert.True(aggregate.HasChanged);

            // A channel whose count is 0 leaves nothing to watch, and the result is null.
            Assert.Null(new RssFeedInfo(Feed(Guid.Empty, "0")).GetDependency());
        }
    }
}
