/*
 * Exposes the RSS module's feed and channel operations through a data provider, with provider
 * names and settings read from ConfigHelper.Handler. Every instance method forwards unchanged to
 * the base class's Provider, so behavior on missing ids or null arguments is whatever that
 * provider does. The static members give callers the configured default provider name and a lazily
 * built dictionary of providers without keeping a manager instance around.
 */
using System;
using System.Collections.Generic;
using System.Configuration.Provider;
using System.Collections;
using Telerik.Rss.Configuration;
using System.Configuration;
using Telerik.Caching;

namespace Telerik.Rss
{
	public class RssDataManager : ManagerBase<RssDataProvider>
	{		
        public RssDataManager()
        {
        }

        /// <summary>
        /// Hands providerName to the base constructor, which the parameterless constructor does not
        /// do.
        /// </summary>
        public RssDataManager(string providerName) : base(providerName)
        {
        }

        #region ManagerBase Members

        public override string DefaultProvider
		{
			get
			{
				// Unlike DefaultProviderName, this reads Handler without a null check.
				return ConfigHelper.Handler.DefaultProvider; 
			}
		}

        public override string ModuleName
		{
			get { return "Rss"; }
		}
        
        public string CachingProviderName
        {
            get { return Provider.CachingProviderName; }
        }

        #endregion

        #region ManagerBase<RssDataProvider> Members

        protected override ProviderSettingsCollection ProvidersSettings
		{
            get { return ConfigHelper.Handler.Providers; }
		}

        #endregion

        #region Attributes

        /// <summary>
        /// Gets the default rss data provider name.
        /// </summary>
        /// <value>The default provider name.</value>
        public static string DefaultProviderName
        {
            get
            {
                // Returns an empty string instead of failing when no RSS configuration handler is
                // loaded.
                if (ConfigHelper.Handler != null)
                    return ConfigHelper.Handler.DefaultProvider;
                else
                    return String.Empty;
            }
        }

        /// <summary>
        /// Gets all initialized rss data providers.
        /// </summary>
        /// <value>The providers.</value>
        public static IDictionary<string, RssDataProvider> Providers
        {
            get
            {
                // Built once, on first read, by a throwaway manager's GetProviders; later reads
                // return the same cached dictionary, since this field is assigned nowhere else.
                if (providers == null)
                    providers = new RssDataManager().GetProviders();
                return providers;
            }
        }

        private static IDictionary<string, RssDataProvider> providers;

        #endregion

        #region Methods

        public IRssFeed CreateRssFeed(string name, string description, string url, string channelUrl)
        {
            return Provider.CreateRssFeed(name, description, url, channelUrl);
        }

        /// <summary>
        /// The feed, its current channels and the channels to remove are handed to the provider in
        /// a single call.
        /// </summary>
        public void SaveRssFeed(IRssFeed feed, IList<IRssChannel> channels, IList<IRssChannel> removedChannels)
        {
            Provider.SaveRssFeed(feed, channels, removedChannels);
        }

        public IList GetAllFeeds()
        {
            return Provider.GetAllFeeds();
        }

        public IList GetAllFeeds(string sortExp)
        {
            return Provider.GetAllFeeds(sortExp);
        }

        public IRssFeed GetFeed(Guid id)
        {
            return Provider.GetFeed(id);
        }

        public void DeleteFeed(Guid feedId)
        {
            Provider.DeleteFeed(feedId);
        }

        public IRssChannel GetRssChannel(Guid itemId)
        {
            return Provider.GetRssChannel(itemId);
        }

        public IRssChannel CreateRssChannel()
        {
            return Provider.CreateRssChannel();
        }

        public void SaveRssChannel(IRssChannel channel)
        {
            Provider.SaveRssChannel(channel);
        }

        public void DeleteRssChannel(IRssChannel channel)
        {
            Provider.DeleteRssChannel(channel);
        }

        #endregion
    }
}
