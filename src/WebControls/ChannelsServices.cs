using System;
using System.Collections;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Rss;
using Telerik.Framework.Web;
using Telerik.Utilities;

namespace Telerik.Rss.WebControls
{
	/// <summary>
	/// Chooses the channels of a feed: lists the registered channel providers, each with an add
	/// button, and shows each chosen channel with its provider's settings control.
	/// </summary>
	public class ChannelsServices : CompositeControl
	{
		private IRssFeed feedInfo;
		private string layoutTemplatePath;
		private string itemTemplatePath;
		private Control channels;

		/// <summary>
		/// The stored feed whose channels seed the list the first time the form shows.
		/// </summary>
		public IRssFeed FeedInfo
		{
			get { return feedInfo; }
			set { feedInfo = value; }
		}

		/// <summary>
		/// Path of the layout template, used when the file exists.
		/// </summary>
		public string LayoutTemplatePath
		{
			get { return layoutTemplatePath; }
			set { layoutTemplatePath = value; }
		}

		/// <summary>
		/// Path of the template of each chosen channel, used when the file exists.
		/// </summary>
		public string ItemTemplatePath
		{
			get { return itemTemplatePath; }
			set { itemTemplatePath = value; }
		}

		/// <summary>
		/// Holds one ItemsContainer per chosen channel and nothing else.
		/// </summary>
		public Control Channels
		{
			get
			{
				EnsureChildControls();
				return channels;
			}
		}

		/// <summary>
		/// IDs of the stored channels removed from the list.
		/// </summary>
		public List<Guid> RemovedProviders
		{
			get
			{
				List<Guid> removed = new List<Guid>();
				foreach (string id in GetList("Removed"))
					removed.Add(new Guid(id));
				return removed;
			}
		}

		/// <summary>
		/// Each chosen channel as "itemID|channelID|providerName".
		/// </summary>
		private ArrayList Items
		{
			get
			{
				if (ViewState["Items"] == null)
				{
					ArrayList items = new ArrayList();
					if (feedInfo != null)
					{
						foreach (IRssChannel channel in feedInfo.Channels)
							items.Add(NextItemId() + "|" + channel.ID + "|" + channel.Name);
					}
					ViewState["Items"] = items;
				}
				return (ArrayList)ViewState["Items"];
			}
		}

		private ArrayList GetList(string name)
		{
			return ViewState[name] == null ? new ArrayList() : (ArrayList)ViewState[name];
		}

		private string NextItemId()
		{
			int next = ViewState["Next"] == null ? 0 : (int)ViewState["Next"];
			ViewState["Next"] = next + 1;
			return "c" + next;
		}

		protected override void CreateChildControls()
		{
			Controls.Clear();
			ControlUtils.GetTemplate<LayoutDefaultTemplate>(layoutTemplatePath).InstantiateIn(this);
			Control providers = FindControl("providers");
			channels = FindControl("channels");
			foreach (KeyValuePair<string, RssProviderInfo> provider in RssProviderService.ChannelProviders)
			{
				providers.Controls.Add(new LiteralControl("<p>" + HttpUtility.HtmlEncode(provider.Value.Description) + " "));
				Button add = new Button();
				add.Text = Resources.Messages.Add + " " + provider.Key;
				add.CommandArgument = provider.Key;
				add.Command += new CommandEventHandler(Add_Command);
				providers.Controls.Add(add);
				providers.Controls.Add(new LiteralControl("</p>"));
			}
			foreach (string item in Items)
				AddItem(item);
		}

		/// <summary>
		/// Shows a chosen channel with its settings control, initialised with the stored channel's
		/// settings or the provider's defaults.
		/// </summary>
		private void AddItem(string item)
		{
			string[] parts = item.Split('|');
			RssProviderInfo provider = RssProviderService.ChannelProviders[parts[2]];
			ItemsContainer container = new ItemsContainer(this, new Guid(parts[1]), provider.ClientType);
			container.ID = parts[0];
			ControlUtils.GetTemplate<ItemDefaultTemplate>(itemTemplatePath).InstantiateIn(container);
			channels.Controls.Add(container);
			container.ProviderName.Text = parts[2];

			Control settings;
			if (provider.SettingsControl.ToLower().Contains(".ascx"))
				settings = Page.LoadControl(provider.SettingsControl);
			else
				settings = (Control)Activator.CreateInstance(TypeResolutionService.ResolveType(provider.SettingsControl, true));
			settings.ID = "settings";
			container.SettingsHolder.Controls.Add(settings);
			IDictionary<string, string> values = provider.Settings;
			if (feedInfo != null && container.ItemId != Guid.Empty)
			{
				foreach (IRssChannel channel in feedInfo.Channels)
				{
					if (channel.ID == container.ItemId)
						values = channel.Settings;
				}
			}
			((IRssSettingsControl)settings).InitializeSettings(values);

			IButtonControl remove = container.FindRequiredControl<IButtonControl>("remove");
			remove.CommandArgument = item;
			remove.Command += new CommandEventHandler(Remove_Command);
		}

		private void Add_Command(object sender, CommandEventArgs e)
		{
			string item = NextItemId() + "|" + Guid.Empty + "|" + e.CommandArgument;
			ArrayList items = Items;
			items.Add(item);
			ViewState["Items"] = items;
			AddItem(item);
		}

		private void Remove_Command(object sender, CommandEventArgs e)
		{
			string item = (string)e.CommandArgument;
			string[] parts = item.Split('|');
			if (new Guid(parts[1]) != Guid.Empty)
			{
				ArrayList removed = GetList("Removed");
				removed.Add(parts[1]);
				ViewState["Removed"] = removed;
			}
			ArrayList items = Items;
			items.Remove(item);
			ViewState["Items"] = items;
			channels.Controls.Remove(channels.FindControl(parts[0]));
		}

		/// <summary>
		/// A chosen channel.
		/// </summary>
		public class ItemsContainer : GenericContainer<ChannelsServices>
		{
			private Guid itemId;
			private Type clientType;

			public ItemsContainer(ChannelsServices owner, Guid itemId, Type clientType) : base(owner)
			{
				this.itemId = itemId;
				this.clientType = clientType;
			}

			/// <summary>
			/// The stored channel's ID; Guid.Empty for a channel added in this form.
			/// </summary>
			public Guid ItemId
			{
				get { return itemId; }
			}

			public Type ClientType
			{
				get { return clientType; }
			}

			/// <summary>
			/// Shows the provider's key name.
			/// </summary>
			public ITextControl ProviderName
			{
				get { return FindRequiredControl<ITextControl>("providerName"); }
			}

			/// <summary>
			/// Its first control is the provider's settings control.
			/// </summary>
			public Control SettingsHolder
			{
				get { return FindRequiredControl<Control>("settingsHolder"); }
			}
		}

		/// <summary>
		/// Default layout: the providers to add and the chosen channels.
		/// </summary>
		public class LayoutDefaultTemplate : ITemplate
		{
			public void InstantiateIn(Control container)
			{
				container.Controls.Add(new LiteralControl("<fieldset><legend>" + HttpUtility.HtmlEncode(Resources.Messages.Channels) + "</legend>"));
				PlaceHolder channels = new PlaceHolder();
				channels.ID = "channels";
				container.Controls.Add(channels);
				PlaceHolder providers = new PlaceHolder();
				providers.ID = "providers";
				container.Controls.Add(providers);
				container.Controls.Add(new LiteralControl("</fieldset>"));
			}
		}

		/// <summary>
		/// Default template of a chosen channel: its provider, settings and remove button.
		/// </summary>
		public class ItemDefaultTemplate : ITemplate
		{
			public void InstantiateIn(Control container)
			{
				container.Controls.Add(new LiteralControl("<div class=\"channel\">"));
				Label name = new Label();
				name.ID = "providerName";
				container.Controls.Add(name);
				PlaceHolder settings = new PlaceHolder();
				settings.ID = "settingsHolder";
				container.Controls.Add(settings);
				container.Controls.Add(NewFeedDefaultTemplate.CreateButton("remove", Resources.Messages.Remove));
				container.Controls.Add(new LiteralControl("</div>"));
			}
		}
	}
}
