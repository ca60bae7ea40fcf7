/*
 * Describes one RSS feed and turns it into an RssFeed on request, built either from a
 * configuration element or from a stored IRssFeed. Both constructors copy the feed's metadata and
 * create one IRssProvider per channel, keeping them in channelProviders in source order. GetFeed
 * asks each provider for items in that order and merges them into a single channel. The
 * ICacheableItem members tell the caching layer whether to cache the result and what should
 * invalidate it.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;

using Telerik.Caching;
using Telerik.Rss.Configuration;
using Telerik.Utilities;
using Telerik.Web;
using System.Web.Caching;

namespace Telerik.Rss
{
    public class RssFeedInfo : ICacheableItem
    {
        private string name;
        private string description;
        private string url;
        private string channelUrl;
        private RssVersion version;
        private bool requireCaching;
        private ICacheSettings cacheSettings;
        /// <summary>
        /// Stays Guid.Empty for feeds built from configuration; only the IRssFeed constructor sets
        /// it, and GetDependency adds a feed-level dependency only when it is set.
        /// </summary>
        private Guid feedID = Guid.Empty;

        /// <summary>
        /// Order matters: GetFeed emits items provider by provider in this list's order.
        /// </summary>
        protected internal List<IRssProvider> channelProviders = new List<IRssProvider>();

        public RssFeedInfo(RssFeedElement settings)
        {
            name = settings.Name;
            url = settings.Url;
            version = settings.Version;
            description = settings.Description;
            channelUrl = settings.ChannelUrl;
            requireCaching = settings.RequireCaching;
            cacheSettings = settings.CacheSettings;

            foreach (RssChannelProviderElement element in settings.ChannelProviders)
            {
                Type providerType;

                // With no Type given, Name must match a registered channel provider or an
                // ArgumentException is thrown; otherwise the explicit type name is resolved.
                if (string.IsNullOrEmpty(element.Type))
                {
                    RssProviderInfo providerInfo;
                    RssProviderService.ChannelProviders.TryGetValue(element.Name, out providerInfo);

                    if (providerInfo == null)
                    {
                        throw new ArgumentException(Resources.Messages.InvalidRssChannelProviderName);
                    }

                    providerType = providerInfo.ClientType;
                }
                else
                {
                    providerType = TypeResolutionService.ResolveType(element.Type, true);
                }

                // The provider type needs a public parameterless constructor for
                // Activator.CreateInstance to succeed.
                IRssProvider provider = (IRssProvider)Activator.CreateInstance(providerType);

                // Initialize is called only when settings exist, so a provider with no settings
                // entries is used without it.
                if (element.Settings != null && element.Settings.Count > 0)
                {
                    Dictionary<string, string> settingsDictionary = new Dictionary<string, string>();
                    foreach (System.Configuration.KeyValueConfigurationElement setting in element.Settings)
                    {
                        // Dictionary.Add throws ArgumentException if the same key appears twice
                        // among one provider's settings.
                        settingsDictionary.Add(setting.Key, setting.Value);
                    }

                    provider.Initialize(settingsDictionary);
                }
                channelProviders.Add(provider);
            }
        }

        public RssFeedInfo(IRssFeed feed)
        {
            feedID = feed.ID;
            name = feed.Name;
            url = feed.Url;
            version = feed.RssVersion;
            description = feed.Description;
            channelUrl = feed.ChannelUrl;
            requireCaching = feed.RequireCaching;
            cacheSettings = feed.CacheSettings;

            foreach (IRssChannel channel in feed.Channels)
            {
                // Stored channels name their provider type directly, so no registry lookup happens
                // here.
                IRssProvider provider = (IRssProvider)Activator.CreateInstance(channel.ClientType);
                if (channel.Settings != null && channel.Settings.Count != 0)
                    provider.Initialize(channel.Settings);
                channelProviders.Add(provider);
            }
        }

        /// <summary>
        /// Gets relative url for rss feed request.
        /// </summary>
        public string Url
        {
            get { return url; }
        }

        /// <summary>
        /// Gets/sets rss feed name.
        /// </summary>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// Gets/sets rss feed description.
        /// </summary>
        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Gets/sets the rss version.
        /// </summary>
        public RssVersion Version
        {
            get { return version; }
            set { version = value; }
        }

        /// <summary>
        /// Gets/sets the channel's url
        /// </summary>
        public string ChannelUrl
        {
            get { return channelUrl; }
            set { channelUrl = value; }
        }

        /// <summary>
        /// Gets RssFeed object with all channels and items.
        /// </summary>
        /// <returns>Returns RssFeed object.</returns>
        public RssFeed GetFeed(NameValueCollection query)
        {
            RssFeed feed = new RssFeed();
            feed.Version = version;

            RssChannel channel = new RssChannel();
            channel.Title = this.Name;
            channel.Description = this.Description;
            // ChannelUrl is resolved to an absolute URL for the channel link; RelativeOrAbsolute
            // still accepts the result if it stays relative.
            string link = UrlPath.ResolveAbsoluteUrl(ChannelUrl);
            channel.Link = new Uri(link, UriKind.RelativeOrAbsolute);

            foreach (IRssProvider channelProvider in channelProviders)
            {
                // The same request query string goes to every provider; for example, two providers
                // yielding 3 and 2 items give one channel of 5 items, with the first provider's
                // items first.
                foreach (RssItem item in channelProvider.GetRssItems(query))
                {
                    channel.Items.Add(item);
                }
            }

            feed.Channels.Add(channel);
            return feed;
        }

        #region ICacheableItem Members

        public bool RequireCaching
        {
            get { return requireCaching; }
        }

        public ICacheSettings CacheSettings
        {
            get { return cacheSettings; }
        }

        public CacheDependency GetDependency()
        {
            // Combines every invalidation source into one dependency, or returns null when there
            // is none.
            CacheDependency dependency = null;
            CacheDependency[] deps;

            if (feedID != Guid.Empty)
            {
                dependency = new RssFeedCacheDependency(feedID, new string[] { "UpdateRssFeed", "DeleteRssFeed" });
            }

            foreach (IRssProvider channelProvider in channelProviders)
            {
                if (channelProvider is ICacheableObject)
                {
                    deps = ((ICacheableObject)channelProvider).GetDependencies();
                    if (deps != null && deps.Length > 0)
                    {
                        // A lone dependency is used as is; for example, no feed ID and a first
                        // provider returning one dependency yields that dependency itself.
                        if (dependency == null && deps.Length == 1)
                        {
                            dependency = deps[0];
                        }
                        else
                        {
                            // Otherwise everything collected so far is wrapped in one
                            // AggregateCacheDependency: with a feed ID and a provider returning
                            // two dependencies, the result holds the feed dependency followed by
                            // those two. Later providers append to the same aggregate.
                            AggregateCacheDependency agg = dependency as AggregateCacheDependency;

                            if (agg == null)
                            {
                                agg = new AggregateCacheDependency();
                                if (dependency != null) 
                                    agg.Add(new CacheDependency[]{dependency});
                                dependency = agg;
                            }
                            agg.Add(deps);
                        }
                    }
                }
            }
            return dependency;
        }

        public CachingManager Cache
        {
            // All feeds share the cache owned by RssProviderService.
            get { return RssProviderService.Cache; }
        }

        #endregion
    }
}
