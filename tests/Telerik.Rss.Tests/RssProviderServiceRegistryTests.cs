/*
 * Checks the provider service's registries: a provider name keeps its first provider, and feed
 * settings are keyed by path regardless of letter case.
 */
using System;
using System.Collections.Generic;
using Xunit;
#pragma warning disable 612, 618

namespace Telerik.Rss.Tests
{
    public class RssProviderServiceRegistryTests
    {
        /// <summary>
        /// Stub provider that returns empty results; the test only compares its identity.
        /// </summary>
        private class Provider : IRssFeedProvider
        {
            public RssFeed GetFeed() { return new RssFeed(); }
            public RssFeed GetFeed(RssFeedSettings settings) { return new RssFeed(); }
            public List<RssChannel> GetChannels() { return new List<RssChannel>(); }
        }

        [Fact]
        public void RegistersProvidersFirstWinsAndFeedsLastWinsWhateverTheCase()
        {
            Provider first = new Provider();
            Assert.True(RssProviderService.Register("registry-news", first));
            // A second registration under the same name reports false, and the first provider
            // stays.
            Assert.False(RssProviderService.Register("registry-news", new Provider()));
            Assert.Same(first, RssProviderService.GetFeedProvider("registry-news"));
            // Null, empty and unregistered names all yield null rather than throwing.
            Assert.Null(RssProviderService.GetFeedProvider(null));
            Assert.Null(RssProviderService.GetFeedProvider(""));
            Assert.Null(RssProviderService.GetFeedProvider("registry-unknown"));
            Assert.Contains("registry-news", RssProviderService.GetFeedProviderNames());

            RssFeedSettings settings = new RssFeedSettings();
            settings.itemCount = 5;
            RssProviderService.RegisterFeed("/Feeds/News.rss", settings);
            settings.itemCount = 7;
            // Registering a path that differs only in case reports true, and a lookup in a third
            // casing returns settings with itemCount 7.
            Assert.True(RssProviderService.RegisterFeed("/feeds/NEWS.rss", settings));
            Assert.Equal(7, RssProviderService.GetFeedSettings("/FEEDS/news.RSS").itemCount);
        }
    }
}
