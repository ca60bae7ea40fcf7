using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.Rss.WebControls
{
	/// <summary>
	/// Chooses the channels of a feed and edits each channel's settings.
	/// </summary>
	public class ChannelsServices : CompositeControl
	{
		private IRssFeed feedInfo;
		private string layoutTemplatePath;
		private string itemTemplatePath;
		private PlaceHolder channels = new PlaceHolder();

		/// <summary>
		/// The stored feed whose channels seed the list.
		/// </summary>
		public IRssFeed FeedInfo
		{
			get { return feedInfo; }
			set { feedInfo = value; }
		}

		public string LayoutTemplatePath
		{
			get { return layoutTemplatePath; }
			set { layoutTemplatePath = value; }
		}

		public string ItemTemplatePath
		{
			get { return itemTemplatePath; }
			set { itemTemplatePath = value; }
		}

		/// <summary>
		/// One ItemsContainer per chosen channel.
		/// </summary>
		public Control Channels
		{
			get { return channels; }
		}

		/// <summary>
		/// IDs of stored channels removed from the list.
		/// </summary>
		public List<Guid> RemovedProviders
		{
			get { return null; }
		}

		/// <summary>
		/// A chosen channel.
		/// </summary>
		public class ItemsContainer : Control, INamingContainer
		{
			private Guid itemId;
			private Type clientType;
			private ITextControl providerName;
			private Control settingsHolder;

			public Guid ItemId
			{
				get { return itemId; }
			}

			public Type ClientType
			{
				get { return clientType; }
			}

			public ITextControl ProviderName
			{
				get { return providerName; }
			}

			public Control SettingsHolder
			{
				get { return settingsHolder; }
			}
		}
	}
}
