using System;
using Telerik.Rss.Configuration;
using Telerik.Caching;
using System.Web.UI;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration.Provider;

namespace Telerik.Rss
{
    /// <summary>
    /// Represents a base class providing structure and an interface to create providers for data storage.
    /// </summary>
    public abstract class RssDataProvider : ProviderBase
    {
        /// <summary>
        /// All template paths stay null until LoadTemplates runs from Initialize.
        /// </summary>
        private string viewFeedsTemplate;
        private string newFeedTemplate;
        private string editFeedTemplate;
        private string channeslItemTemplate;
        private string channelsLayoutTemplate;

        /// <summary>
        /// After Initialize this is never null; it is empty when "cachingProviderName" is not
        /// configured.
        /// </summary>
        private string cachingProviderName;
        private CachingManager cache;

        public abstract string Application { get; }

        public abstract string GetVariable(string name);
        public abstract string GetVariable(string name, bool global);
        public abstract void SetVariable(string name, string value);
        public abstract void SetVariable(string name, string value, bool globa);

        public virtual string ViewFeedsTemplate
        {
            get { return viewFeedsTemplate; }
        }

        public virtual string NewFeedTemplate
        {
            get { return newFeedTemplate; }
        }

        public virtual string EditFeedTemplate
        {
            get { return editFeedTemplate; }
        }
        public virtual string ChannelsLayoutTemplate
        {
            get { return channelsLayoutTemplate; }
        }
        public virtual string ChanneslItemTemplate
        {
            get { return channeslItemTemplate; }
        }

        public virtual string CachingProviderName
        {
            get { return cachingProviderName; }
        }

        public abstract IRssFeed CreateRssFeed(string name, string description, string url, string channelUrl);
        public abstract void SaveRssFeed(IRssFeed feed, IList<IRssChannel> channels, IList<IRssChannel> removedChannels);
        public abstract IList GetAllFeeds();
        public abstract IList GetAllFeeds(string sortExp);
        public abstract IRssFeed GetFeed(Guid id);
        public abstract void DeleteFeed(Guid feedId);

        public abstract IRssChannel GetRssChannel(Guid guid);
        public abstract IRssChannel CreateRssChannel();
        public abstract void SaveRssChannel(IRssChannel channel);
        public abstract void DeleteRssChannel(IRssChannel channelId);
        
        /// <summary>
        /// base.Initialize runs first: ProviderBase rejects a null config and a second
        /// initialization before any setting is read.
        /// </summary>
        public override void Initialize(string name, NameValueCollection config)
        {
            base.Initialize(name, config);
            // Runs before cachingProviderName is set, so an override must not read
            // CachingProviderName.
            LoadTemplates(config);
            
            // A missing key becomes empty rather than null, so callers can call Equals on the
            // value without a null check.
            cachingProviderName = config["cachingProviderName"];
            if (cachingProviderName == null)
                cachingProviderName = string.Empty;
        }

        /// <summary>
        /// Gets a collection containing the templates used for the UI.
        /// </summary>
        /// <param name="config">The config.</param>
        protected virtual void LoadTemplates(NameValueCollection config)
        {
            // App-relative defaults. The config keys must match exactly, including the spelling
            // "channeslItemTemplate".
            string defaultTemplatesPath = "~/Sitefinity/Admin/ControlTemplates/RssFeeds/";
            viewFeedsTemplate = GetStringValue(config, "viewFeedsTemplate", defaultTemplatesPath + "ViewFeeds.ascx");
            newFeedTemplate = GetStringValue(config, "newFeedTemplate", defaultTemplatesPath + "NewFeed.ascx");
            editFeedTemplate = GetStringValue(config, "editFeedTemplate", defaultTemplatesPath + "EditFeed.ascx");
            channelsLayoutTemplate = GetStringValue(config, "channelsLayoutTemplate", defaultTemplatesPath + "ChannelsProvidersLayout.ascx");
            channeslItemTemplate = GetStringValue(config, "channeslItemTemplate", defaultTemplatesPath + "ChannelsProvidersItem.ascx");
        }

		/// <summary>
		/// Gets a string collection value.
		/// </summary>
		/// <param name="config">The config.</param>
		/// <param name="valueName">Name of the value.</param>
		/// <param name="defaultValue">The default value.</param>
        protected string GetStringValue(NameValueCollection config, string valueName, string defaultValue)
        {
            // Only a missing key falls back to the default; an empty configured value is returned
            // as is.
            string value = config[valueName];
            if(value == null)
            {
                return defaultValue;
            }
            return value;
        }

        #region Optional methods for providers
        
        public delegate bool IsForUpdate<T>(T obj);
        /// <summary>
        /// This void delegate hides System.Predicate&lt;T&gt; inside this class and its subclasses,
        /// so Predicate&lt;T&gt; here means an update action, not a test.
        /// </summary>
        public delegate void Predicate<T>(T obj);

        
        /// <summary>
        /// Used for bulk update objects of type
        /// </summary>
        /// <typeparam name="T">The type of the object which will be updated</typeparam>
        /// <param name="list">The list that need individual update. The list should be alive and will not be deferred from the database. The update in the object will be done in the list</param>
        /// <param name="predicate">anonymous method which reposnsible for updating of each individual object</param>
        public virtual void BulkUpdate<T>(IList list, Predicate<T> predicate)
        {
            // These bulk operations are optional; a provider that does not override them throws
            // NotSupportedException, so callers must expect it.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Used for bulk update objects of type.
        /// </summary>
        /// <typeparam name="T">The type of the object which will be updated.</typeparam>
        /// <param name="list">The list that need individual update. The list should be alive and will not be deferred from the database. The update in the object will be done in the list.</param>
        /// <param name="update">The definition of the object which will be updated (us is as SQL Query WHERE section).</param>
        /// <param name="predicate">Anonymous method which reposnsible for updating of each individual object.</param>
        public virtual void BulkUpdate<T>(IList list, IsForUpdate<T> update, Predicate<T> predicate)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This operation don't fire events for content message bus
        /// </summary>
        /// <param name="list">The list.</param>
        public virtual void BulkDelete(IList list)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// This operation don't fire events for content message bus
        /// </summary>
        /// <typeparam name="T">The type of the object which should be deleted.</typeparam>
        /// <param name="list">The list.</param>
        /// <param name="update">The update.</param>
        public virtual void BulkDelete<T>(IList list, IsForUpdate<T> update)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
