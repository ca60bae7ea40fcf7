using System;
using System.Collections.Generic;
using System.Web;
using Telerik.Framework;
using Telerik.Rss.Configuration;
using Telerik.Cms.Web.UI;
using Telerik.Caching;
#pragma warning disable 612

namespace Telerik.Rss
{
    /// <summary>
    /// Static registry of channel providers and feeds; every instance shares it, and Initialize
    /// rebuilds it from configuration, installed modules and storage.
    /// </summary>
    public class RssProviderService : IService
    {
        /// <summary>
        /// A <seealso cref="Telerik.Caching.CachingManager"/> instance that caches <see cref="Telerik.Rss.RssFeed"/> objects.
        /// </summary>
        private static CachingManager cache = null;

        /// <summary>
        /// A dictionary that stores all <seealso cref="Telerik.Rss.IRssFeedProvider"/> instances with the name as the key.
        /// </summary>
		[Obsolete]
        private static Dictionary<string, IRssFeedProvider> providers = new Dictionary<string, IRssFeedProvider>();

		/// <summary>
		/// A dictionary that stores all <seealso cref="Telerik.Rss.RssFeedSettings"/> instances with an url as the key.
		/// </summary>
		[Obsolete]
		private static Dictionary<string, RssFeedSettings> rssFeeds = new Dictionary<string, RssFeedSettings>();

        private static Dictionary<string, RssProviderInfo> channelProviders = new Dictionary<string, RssProviderInfo>();
        private static Dictionary<string, RssFeedInfo> feeds = new Dictionary<string, RssFeedInfo>();
        #region IService Members

        /// <summary>
        /// Needs HttpContext.Current, because feed URLs are resolved against the current response.
        /// Any duplicate provider name or feed URL makes Dictionary.Add throw and stops the rebuild
        /// part way through.
        /// </summary>
        public void Initialize()
        {
            // Configuration template providers
            channelProviders.Clear();
            // Configured providers are added first, so a module provider with the same name throws
            // instead of replacing it.
            foreach (RssChannelProviderElement provider in ConfigHelper.Handler.ChannelProviders)
            {
                // Sized to the setting count; a repeated setting key throws.
                Dictionary<string, string> settings = new Dictionary<string, string>(provider.Settings.Count);
                foreach (System.Configuration.KeyValueConfigurationElement setting in provider.Settings)
                {
                    settings.Add(setting.Key, setting.Value);
                }
                channelProviders.Add(provider.Name, new RssProviderInfo(provider.Name, provider.Type, provider.SettingsControl, provider.ViewSettingsControl, settings, provider.Description));
            }
            // Only modules that implement IRssProviderModule add providers.
            foreach (IModule m in ModuleManager.WebModules.Values)
            {
                if (m is IRssProviderModule)
                {
                    foreach (RssProviderInfo pi in ((IRssProviderModule)m).GetRssProviders())
                    {
                        channelProviders.Add(pi.Name, pi);
                    }
                }
            }

            // Configuration feeds
            feeds.Clear();
            foreach (RssFeedElement feed in ConfigHelper.Handler.Feeds)
            {
                // Keys are app-path-modified and lower-cased, so GetFeed matches them against the
                // lower-cased request FilePath without regard to case.
                string url = HttpContext.Current.Response.ApplyAppPathModifier(feed.Url).ToLower();
                feeds.Add(url, new RssFeedInfo(feed));
            }

            // Database feeds
            RssDataManager manager = new RssDataManager();
            // When the storage caching provider equals NoCache, this method creates no caching
            // manager.
            if(!manager.CachingProviderName.Equals(CachingManager.NoCache))
                cache = new CachingManager(manager.CachingProviderName);
            
            // Storage feeds come after configured ones; a storage feed with the same resolved URL
            // throws.
            foreach (IRssFeed feed in manager.GetAllFeeds())
            {
                string url = HttpContext.Current.Response.ApplyAppPathModifier(feed.Url).ToLower();
                feeds.Add(url, new RssFeedInfo(feed));
            }
        }

        #endregion

        /// <summary>
        /// Gets a premade dictionary with all of the parameters and template necessary for creating a configured 
        /// <see cref="Telerik.Rss.IRssFeedProvider"/> instance.
        /// </summary>
        /// <value>The channel providers.</value>
        public static Dictionary<string, RssProviderInfo> ChannelProviders
        {
            get { return channelProviders; }
        }

        /// <summary>
        /// Null until Initialize creates a caching manager.
        /// </summary>
        public static CachingManager Cache
        {
            get { return cache; }
        }

        /// <summary>
        /// The live dictionary is returned, so changes to it affect GetFeed.
        /// </summary>
        public static Dictionary<string, RssFeedInfo> Feeds
        {
            get { return feeds; }
        }

        /// <summary>
        /// Only FilePath is compared, so the query string and PathInfo are ignored; returns null
        /// when no feed matches.
        /// </summary>
        public static RssFeedInfo GetFeed(HttpContext context)
        {
            RssFeedInfo feed;
            if (feeds.TryGetValue(context.Request.FilePath.ToLower(), out feed))
            {
                return feed;
            }
            return null;
        }

		/// <summary>
		/// Gets the dictionary containing all registered feed providers with the name as the key and a <seealso cref="Telerik.Rss.IRssFeedProvider"/> as the value.
		/// </summary>
		/// <value>The providers.</value>
        [Obsolete]
		internal static Dictionary<string, IRssFeedProvider> Providers
		{
			get { return providers; }
		}

		/// <summary>
		/// Register a new provider with a name in the service
		/// </summary>
		/// <param name="name">The name used to identify this feed generation.</param>
		/// <param name="provider">The rss feed provider.</param>
		/// <returns>Returns true if the provider was registered, false if <see cref="Providers"/> alredy contains a provider with the name.</returns>
        [Obsolete]
		public static bool Register(string name, IRssFeedProvider provider)
		{
			// The first registration wins; a repeated name leaves the existing provider in place
			// and returns false.
			if (providers.ContainsKey(name)) return false;
			providers.Add(name, provider);
			return true;
		}

		/// <summary>
		/// Register a new Rss Feed with an url as the key and a <seealso cref="Telerik.Rss.RssFeedSettings"/> as the value.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <param name="feedSettings">The feed settings.</param>
		/// <returns>Returns true if the feed was successfully registered.</returns>
        [Obsolete]
		public static bool RegisterFeed(string url, RssFeedSettings feedSettings)
		{
			// The last registration wins. URLs are keyed in lower case, as GetFeedSettings looks
			// them up.
			url = url.ToLower();
			if (rssFeeds.ContainsKey(url)) rssFeeds.Remove(url);
			rssFeeds.Add(url, feedSettings);
			return true;
		}

		/// <summary>
		/// Gets the <seealso cref="Telerik.Rss.RssFeedSettings"/> for a given url.
		/// </summary>
		/// <param name="url">The URL.</param>
		/// <returns>Returns a <seealso cref="Telerik.Rss.RssFeedSettings"/> if the url is recognized as a feed, if not returns null.</returns>
        [Obsolete]
		public static RssFeedSettings GetFeedSettings(string url)
		{
			RssFeedSettings settings;
			// A null url throws here.
			rssFeeds.TryGetValue(url.ToLower(), out settings);
			return settings;
		}

		/// <summary>
		/// Gets the collection of names of the registerd feed providers.
		/// </summary>
        [Obsolete]
		public static IList<string> GetFeedProviderNames()
		{
			IList<string> names = new List<string>();
			foreach (KeyValuePair<string, IRssFeedProvider> pair in providers)
			{
				names.Add(pair.Key);
			}
			return names;
		}

		/// <summary>
		/// Gets a registered feed provider from <see cref="Providers"/> by name.
		/// </summary>
		/// <param name="feedProviderName">The name of the provider.</param>
		/// <returns>Returns the <seealso cref="Telerik.Rss.IRssFeedProvider"/> instance if the given name was recognized as a valid provider, if not returns null.</returns>
        [Obsolete]
		public static IRssFeedProvider GetFeedProvider(string feedProviderName)
		{
			IRssFeedProvider provider = null;
			// Null or empty names return null without a lookup.
			if (!string.IsNullOrEmpty(feedProviderName))
			{
				providers.TryGetValue(feedProviderName, out provider);
			}
			return provider;
		}
	}
}
