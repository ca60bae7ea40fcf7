/*
 * Runs an admin panel that lists RSS feeds, creates a feed, or edits the selected one, showing one
 * of these three modes at a time. The mode, provider name and selected feed id are kept across
 * postbacks in control state, and setting Mode makes CreateChildControls rebuild the children for
 * the new mode. Each form is built from a template loaded from the provider's path or from a
 * default template class, whose control IDs the containers look up. Button commands either switch
 * modes or create, save or delete feeds through RssDataManager and keep RssProviderService.Feeds
 * in step. Results pass to the next container built through the message, messageMode and noError
 * fields.
 */
using System;
using System.Collections.Generic;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml.Schema;
using System.IO;
using System.Collections;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Rss;
using Telerik.Utilities;
using Telerik.Utilities.Reflection;
using System.ComponentModel;
using Telerik.Caching;
using Telerik.Framework.Web.UI;
using System.Web;


namespace Telerik.Rss.WebControls
{
	/// <summary>
	/// Represents the RSS2.0 ControlPanel
	/// </summary>
	
	public class ControlPanel : Telerik.Web.ControlPanelBase
	{		
		#region Fields
		/// <summary>
		/// Stored in control state; together with selectedFeed it decides which panel
		/// CreateChildControls builds.
		/// </summary>
		private DisplayMode mode;
		private RssDataManager manager;
		/// <summary>
		/// Stays empty until CreateChildControls first runs, which then fills in the default
		/// provider name.
		/// </summary>
		private string providerName;
		/// <summary>
		/// Set by the action handlers and shown by whichever container is built next, so a success
		/// message appears on the list after a mode switch.
		/// </summary>
		private string message;
		private MessageMode messageMode;
		/// <summary>
		/// Id of the feed the edit form works on; Clear resets it to Guid.Empty.
		/// </summary>
		private Guid selectedFeed;
		/// <summary>
		/// Built again each time a create or edit form is made, and shown from
		/// SelectPostUrl_Command.
		/// </summary>
		private PropertyEditorDialog editorDialog;
		private PropertyDescriptorCollection properties;

		private ViewFeedsContainer viewFeedsCnt;
		private CreateFeedContainer manageFeedCnt;
		private EditFeedContainer editFeedCnt;

		/// <summary>
		/// Templates are kept once resolved; Clear drops only the list template, so the two form
		/// templates are reused within an instance.
		/// </summary>
		private ITemplate viewFeedsTmp;
		private ITemplate newFeedTmp;
		private ITemplate editFeedTmp;

		/// <summary>
		/// Starts true for each control instance; CreateFeed and SaveFeed set it false when they
		/// reject the form or cannot find the feed.
		/// </summary>
		private bool noError = true;


		#endregion

		#region Public Properties


		/// <summary>
		/// Title of Control Panel.
		/// Default value: String.Empty.
		/// </summary>
		public override string Title
		{
			// Returns the base title only when tlt holds text; CreateChildControls sets tlt, so
			// before the first build the default resource title is returned.
			get
			{
				if(!String.IsNullOrEmpty(tlt))
				{
					return base.Title;
				}
				return Resources.Messages.ControlPanelDefaultTitle;				
			}
			set
			{
				base.Title = value;				
			}
		}

		/// <summary>
		/// Represent the interface mode.
		/// </summary>
		public DisplayMode Mode
		{
			get
			{
				return this.mode;
			}
			set
			{
				// Clearing ChildControlsCreated makes the next EnsureChildControls call run
				// CreateChildControls again, so the panel for the new mode replaces the old one in
				// the same request.
				this.mode = value;
				SetTitle();
				ChildControlsCreated = false;
			}
		}
		#endregion
		
		#region Private and Internal Methods
		private void SetTitle()
		{
			// Only AllFeeds and CreateFeed set a title here; any other mode keeps the current
			// title.
			switch(mode)
			{
				case DisplayMode.AllFeeds:
					this.Title = Resources.Messages.ModuleTitle;
					break;
				case DisplayMode.CreateFeed:
					Title = Resources.Messages.ModuleTitle + " > " + Resources.Messages.CreateFeed;
					break;
			}
		}

		#endregion

		#region Events
		protected override void OnInit(EventArgs e)
		{
			base.OnInit (e);
			if(Page != null)
			{
				// Without this registration ASP.NET would not call SaveControlState and
				// LoadControlState, and the mode would be lost on postback.
				Page.RegisterRequiresControlState(this);
			}
		}

		/// <summary>
		/// Saves the control state of the control panel.
		/// </summary>
		/// <returns></returns>
		protected override object SaveControlState()
		{
			// The slot order must match the indexes read back in LoadControlState: 0 provider, 1
			// mode, 2 selected feed.
			object[] state = new object[3];
			state[0] = this.providerName;
			state[1] = this.mode;
			state[2] = this.selectedFeed;
			return state;
		}

		/// <summary>
		/// Restores the control state information from a previous page request that was saved by the SaveControlState method.
		/// </summary>
		protected override void LoadControlState(object savedState)
		{
			// On a first request nothing is saved, so the fields keep their defaults: the enum's
			// default mode and Guid.Empty.
			if(savedState != null)
			{
				object[] state = (object[])savedState;
				this.providerName = (string)state[0];
				this.mode = (DisplayMode) state[1];
				this.selectedFeed = (Guid) state[2];
			}
		}

		/// <summary>
		/// Url of default channel
		/// </summary>
		public string ChannelUrl
		{
			get
			{
				// Reads the edit form's box when an edit form was built on this instance,
				// otherwise the create form's, and returns empty when neither exists.
				if(editFeedCnt != null)
				{
					return this.editFeedCnt.ChannelUrl.Text;
				}
				else
				{
					if(manageFeedCnt != null)
						return this.manageFeedCnt.ChannelUrl.Text;
				}
				return String.Empty;
			}
			set
			{
				// With no form built the assigned value is dropped.
				if(editFeedCnt != null)
				{
					this.editFeedCnt.ChannelUrl.Text = value;
				}
				else
				{
					if(this.manageFeedCnt != null)
						this.manageFeedCnt.ChannelUrl.Text = value;
				}
			}
		}

		/// <summary>
		/// Caches this control's property descriptors the first time they are needed; the editor
		/// dialog and the text-changed handler find ChannelUrl through them.
		/// </summary>
		private PropertyDescriptorCollection Properties
		{
			get
			{
				if(properties == null)
				{
					properties = TypeDescriptor.GetProperties(this);
				}
				return properties;
			}
		}
		#endregion

		#region Rendering
		///<summary>
		///<para>Renders the beginning Html tag. When many aspnet controls are used together e.g. TableRow/TableCell, BulletedList/ListItem they render this for the inner elements.</para>
		///<para> Note! for this process to work the properties always to be enclosed by the start and end rendering methods </para>
		///</summary>
		public override void RenderBeginTag(HtmlTextWriter writer)
		{
			//don't allow styles from the "parent" control to be rendered
		}

		///<summary>
		///Renders the closing Html tag.
		///</summary>
		public override void RenderEndTag(HtmlTextWriter writer)
		{
			//don't allow styles from the "parent" control to be rendered
		}
		#endregion

		#region Child Controls
		protected override void CreateChildControls()
		{
			// Removes the panel of the previous mode so a rebuild after a mode change does not
			// stack two panels.
			Controls.Clear();
			if(String.IsNullOrEmpty(providerName))
			{
				providerName = RssDataManager.DefaultProviderName;
			}
			// The manager is reused unless the provider name has changed since it was made.
			if(manager == null || manager.Provider.Name != providerName)
			{
				manager = new RssDataManager(providerName);
			}
			switch(mode)
			{
				case DisplayMode.AllFeeds:
					CreateViewFeedsControls();
					tlt = Resources.Messages.ModuleName;
					break;
				case DisplayMode.CreateFeed:
					CreateNewFeedControls();										
					tlt = Resources.Messages.ModuleName + " > " + Resources.Messages.CreateNewFeedMessage;
					break;
				case DisplayMode.EditFeed:
					CreateEditFeedControls();
					// A feed deleted meanwhile leaves the form empty and the title without a name.
					IRssFeed editedFeed = manager.GetFeed(this.selectedFeed);
					tlt = Resources.Messages.ModuleName;
					if(editedFeed != null) tlt += " > " + editedFeed.Name;
					break;
			}
		}

		/// <summary>
		/// Create controls for All feeds mode
		/// </summary>
		private void CreateViewFeedsControls()
		{
			this.viewFeedsCnt = new ViewFeedsContainer(this);
			// Template lookup order: the template cached on this instance, then the provider's
			// template path if that file exists on disk, then the default template class.
			if(this.viewFeedsTmp == null)
			{
				if(this.Page != null)
				{
					string viewTmpPath = this.manager.Provider.ViewFeedsTemplate;
					if(System.IO.File.Exists(this.Page.MapPath(viewTmpPath)))
					{
						this.viewFeedsTmp = this.Page.LoadTemplate(viewTmpPath);
					}
				}
				if(this.viewFeedsTmp == null)
				{
					this.viewFeedsTmp = new ViewFeedsDefaultTemplate();
				}
			}
			// The template must be instantiated before the container's properties are read, since
			// they find the buttons and repeater by ID.
			this.viewFeedsTmp.InstantiateIn(this.viewFeedsCnt);

			// The add button and the button inside the empty-list placeholder send the same
			// NewFeed command.
			this.viewFeedsCnt.AddFeedButton.CommandName = "NewFeed";
			this.viewFeedsCnt.AddFeedButton.Command+=new CommandEventHandler(SwitchButton_Command);

			this.viewFeedsCnt.CreateNewEmpty.CommandName = "NewFeed";
			this.viewFeedsCnt.CreateNewEmpty.Command+=new CommandEventHandler(SwitchButton_Command);

			// The handler is attached before DataBind, and binding happens after the container
			// joins the tree, so each item gets its buttons wired and its channel repeater bound
			// as it is created.
			IList feeds = manager.GetAllFeeds();
			this.viewFeedsCnt.FeedsRepeater.DataSource = feeds;
			this.viewFeedsCnt.FeedsRepeater.ItemDataBound +=new RepeaterItemEventHandler(FeedsRepeater_ItemDataBound);
			if(!String.IsNullOrEmpty(message))
			{
				viewFeedsCnt.ShowMessage(message, messageMode);
			}
			this.Controls.Add(this.viewFeedsCnt);

			this.viewFeedsCnt.FeedsRepeater.DataBind();
		}

		/// <summary>
		/// Create controls for Create new feeds mode
		/// </summary>
		private void CreateNewFeedControls()
		{
			this.manageFeedCnt = new CreateFeedContainer(this);
			if(this.newFeedTmp == null)
			{
				if(this.Page != null)
				{
					string viewTmpPath = this.manager.Provider.NewFeedTemplate;
					if(System.IO.File.Exists(this.Page.MapPath(viewTmpPath)))
					{
						this.newFeedTmp = this.Page.LoadTemplate(viewTmpPath);
					}
				}
				if(this.newFeedTmp == null)
				{
					this.newFeedTmp = new NewFeedDefaultTemplate();
				}
			}
			this.newFeedTmp.InstantiateIn(this.manageFeedCnt);			

			// The dialog edits properties of this panel itself; its changes come back through
			// editorDialog_PropertyChanged into SetProperty.
			editorDialog = new PropertyEditorDialog();
			editorDialog.TypeContainer = this;
			editorDialog.PropertyChanged += new PropertyValueChangedEventHandler(editorDialog_PropertyChanged);
			this.Controls.Add(editorDialog);
			
			// The descriptor's name becomes the select-URL button's argument, telling
			// SelectPostUrl_Command which property to open in the dialog.
			PropertyDescriptor property = Properties.Find("ChannelUrl", false);
			property = Properties.Find("ChannelUrl", false);
			// Typed changes to the channel URL are pushed through the property descriptor by
			// ChannelUrl_TextChanged.
			this.manageFeedCnt.ChannelUrl.TextChanged+=new EventHandler(ChannelUrl_TextChanged);
				
			this.manageFeedCnt.BackButton.CommandName = "ShowAllFeeds";
			this.manageFeedCnt.BackButton.Command+=new CommandEventHandler(SwitchButton_Command);

			this.manageFeedCnt.CancelButton.CommandName = "ShowAllFeeds";
			this.manageFeedCnt.CancelButton.Command+=new CommandEventHandler(SwitchButton_Command);
			
			this.manageFeedCnt.CreateButton.CommandName = "CreateFeed";
			this.manageFeedCnt.CreateButton.Command+=new CommandEventHandler(ActionButton_Command);
			
			// The channel list uses the layout and item template paths supplied by the provider.
			this.manageFeedCnt.ChannelServices.LayoutTemplatePath = this.manager.Provider.ChannelsLayoutTemplate;
			this.manageFeedCnt.ChannelServices.ItemTemplatePath = this.manager.Provider.ChanneslItemTemplate;

			// This command name is the assembly-qualified type name passed to the dialog as the
			// editor to show.
			this.manageFeedCnt.SelectPostUrl.CommandName = "Telerik.Cms.Web.UI.UrlEditorWrapper, Telerik.Cms";
			this.manageFeedCnt.SelectPostUrl.CommandArgument = property.Name;
			this.manageFeedCnt.SelectPostUrl.Command+=new CommandEventHandler(SelectPostUrl_Command);

			// Custom templates may omit the cache control; a new feed starts with caching off and
			// no settings.
			if(this.manageFeedCnt.CacheSettings != null)
			{
				this.manageFeedCnt.CacheSettings.SetCacheSettings(RssProviderService.Cache, false, null);
			}
			if(!String.IsNullOrEmpty(message))
			{
				manageFeedCnt.ShowMessage(message, messageMode);
			}
			this.Controls.Add(this.manageFeedCnt);
		}

		/// <summary>
		/// Create controls for Edit feeds mode
		/// </summary>
		private void CreateEditFeedControls()
		{
			// The feed is read first; when it no longer exists the form is still built but left
			// unfilled.
			IRssFeed feed = manager.GetFeed(this.selectedFeed);
			this.editFeedCnt = new EditFeedContainer(this);
			if(this.editFeedTmp == null)
			{
				if(this.Page != null)
				{
					string viewTmpPath = this.manager.Provider.EditFeedTemplate;
					if(System.IO.File.Exists(this.Page.MapPath(viewTmpPath)))
					{
						this.editFeedTmp = this.Page.LoadTemplate(viewTmpPath);
					}
				}
				if(this.editFeedTmp == null)
				{
					this.editFeedTmp = new EditFeedDefaultTemplate();
				}
			}
			this.editFeedTmp.InstantiateIn(this.editFeedCnt);
			editorDialog = new PropertyEditorDialog();
			editorDialog.TypeContainer = this;
			editorDialog.PropertyChanged += new PropertyValueChangedEventHandler(editorDialog_PropertyChanged);
			this.Controls.Add(editorDialog);

			PropertyDescriptor property = Properties.Find("ChannelUrl", false);
			property = Properties.Find("ChannelUrl", false);
			this.editFeedCnt.ChannelUrl.TextChanged+=new EventHandler(ChannelUrl_TextChanged);
				
			this.editFeedCnt.BackButton.CommandName = "ShowAllFeeds";
			this.editFeedCnt.BackButton.Command+=new CommandEventHandler(SwitchButton_Command);
				
			this.editFeedCnt.CancelButton.CommandName = "ShowAllFeeds";
			this.editFeedCnt.CancelButton.Command+=new CommandEventHandler(SwitchButton_Command);
				
			this.editFeedCnt.SaveButton.CommandName = "SaveFeed";
			this.editFeedCnt.SaveButton.Command+=new CommandEventHandler(ActionButton_Command);
				
			this.editFeedCnt.ChannelServices.LayoutTemplatePath = this.manager.Provider.ChannelsLayoutTemplate;
			this.editFeedCnt.ChannelServices.ItemTemplatePath = this.manager.Provider.ChanneslItemTemplate;

			this.editFeedCnt.SelectPostUrl.CommandName = "Telerik.Cms.Web.UI.UrlEditorWrapper, Telerik.Cms";
			this.editFeedCnt.SelectPostUrl.CommandArgument = property.Name;
			this.editFeedCnt.SelectPostUrl.Command+=new CommandEventHandler(SelectPostUrl_Command);

			// Filling the boxes here puts the stored values in place each time the edit form is
			// rebuilt.
			if(feed != null)
			{
				this.editFeedCnt.FeedName.Text = feed.Name;
				this.editFeedCnt.FeedDescription.Text = feed.Description;
				this.editFeedCnt.FeedUrl.Text = feed.Url;
				this.editFeedCnt.ChannelUrl.Text = feed.ChannelUrl;
				this.editFeedCnt.ChannelServices.FeedInfo = feed;
				if(this.editFeedCnt.CacheSettings != null)
				{
					this.editFeedCnt.CacheSettings.SetCacheSettings(RssProviderService.Cache, feed.RequireCaching, feed.CacheSettings);
				}
			}
			if(!String.IsNullOrEmpty(message))
			{
				editFeedCnt.ShowMessage(message, messageMode);
			}
			this.Controls.Add(this.editFeedCnt);
		}
		#endregion

		/// <summary>
		/// Override OnPreRender event, From this place we call RegisterClientScriptResource in order to be render
		/// all JavaScript registration before inner controls.
		/// </summary>
		/// <param name="e"></param>
		protected override void OnPreRender(EventArgs e)
		{
			base.OnPreRender (e);

			// Counts the feeds again at render time, so a feed created or deleted earlier in this
			// request is reflected in the empty placeholder.
			if(this.viewFeedsCnt != null && this.viewFeedsCnt.EmptyWindow != null && this.mode == DisplayMode.AllFeeds)
			{
				// update panels that containes emptyWindow placeholder
				this.viewFeedsCnt.EmptyWindow.Visible = (this.manager.GetAllFeeds().Count == 0);
			}

			// The embedded script is registered in every mode, after the base pre-render.
			this.Page.ClientScript.RegisterClientScriptResource(typeof(ControlPanel), "Telerik.Rss.Resources.Rss.js");
		}

		#region Page and user controls events
		private void SelectPostUrl_Command(object sender, CommandEventArgs e)
		{
			// The argument names the property, here ChannelUrl; its current value comes through
			// the ChannelUrl getter, so it is the text in the active form, converted to an
			// invariant string before the dialog opens.
			object value = null;
			string propertyName = (string) e.CommandArgument;
			PropertyDescriptor property = Properties.Find(propertyName, false);
			value = property.Converter.ConvertToInvariantString(property.GetValue(this));

			editorDialog.Show(propertyName, e.CommandName, value, this);

		}

		private void ChannelUrl_TextChanged(object sender, EventArgs e)
		{
			// The sender is the form's channel URL box; its text is converted to the property's
			// type by ReflectionHelper and set through the descriptor, which writes it back into
			// the active form.
			string sValue = ((ITextControl)sender).Text;
			PropertyDescriptor property = Properties.Find("ChannelUrl", false);
			property.SetValue(this, ReflectionHelper.GetPropertyValueFromString(property, sValue));
		}

		private void editorDialog_PropertyChanged(object source, PropertyValueChangedEventArgs e)
		{
			SetProperty(this, Properties, e.PropertyName, e.PropertyValue);
		}
		
		private void SetProperty(object component, PropertyDescriptorCollection properties, string name, Object value)
		{
			// Sets the value through the descriptor first; for ChannelUrl the value is then also
			// assigned directly, cast to string.
			PropertyDescriptor property = properties.Find(name, false);
			property.SetValue(component, value);
			switch(name)
			{
				case "ChannelUrl":
					this.ChannelUrl = (string)value;
					break;
			}
		}

		private void ActionButton_Command(object sender, CommandEventArgs e)
		{
			// CreateFeed and SaveFeed report rejection by clearing noError and filling message and
			// messageMode.
			switch(e.CommandName)
			{
				case "CreateFeed":
					CreateFeed();
					if(noError)
					{
						// On success Clear runs before the mode switch; the message is set after
						// Mode, which is fine because the rebuild that displays it happens later
						// in the request.
						Clear();
						Mode = DisplayMode.AllFeeds;
						message = Resources.Messages.FeedAddedSuccessfully;
					}
					else
					{
						// The form on screen was built before this click, with no error text, so
						// the error is shown on it directly and focus moves to the feed URL box.
						if(!String.IsNullOrEmpty(message))
						{
							manageFeedCnt.ShowMessage(message, messageMode);
						}
						(this.manageFeedCnt.FeedUrl as WebControl).Focus();
					}
					break;
				case "DeleteFeed":
					// The argument is the feed id string bound in FeedsRepeater_ItemDataBound,
					// parsed back into a Guid.
					DeleteFeed(new Guid((string)e.CommandArgument));
					Clear();
					Mode = DisplayMode.AllFeeds;
					message = Resources.Messages.FeedDeletedSuccessfully;
					break;
				case "SaveFeed":
					SaveFeed();
					if(noError)
					{
						Clear();
						Mode = DisplayMode.AllFeeds;
						message = Resources.Messages.FeedSavedSuccessfully;
					}
					else
					{
						if(!String.IsNullOrEmpty(message))
						{
							editFeedCnt.ShowMessage(message, messageMode);
						}
						(this.editFeedCnt.FeedUrl as WebControl).Focus();
					}
					break;
			}
		}

		private void SaveFeed()
		{
			IRssFeed feed = manager.GetFeed(selectedFeed);
			// A feed deleted meanwhile is not saved, and the form stays up.
			if(feed == null)
			{
				noError = false;
				return;
			}
			// The duplicate check runs only when the URL changed. For example, "~/feeds/News.rss"
			// in an application at /app resolves to "/app/feeds/News.rss" and is looked up as
			// "/app/feeds/news.rss".
			if(feed.Url != this.editFeedCnt.FeedUrl.Text && 
				RssProviderService.Feeds.ContainsKey(this.Page.ResolveUrl(this.editFeedCnt.FeedUrl.Text).ToLower()))
			{
				noError = false;
				message = Resources.Messages.UrlTaken;
				messageMode = MessageMode.Error;
				return;
			}

			// A feed must keep at least one channel row; with none, nothing is written.
			if(this.editFeedCnt.ChannelServices.Channels.Controls.Count == 0)
			{
				noError = false;
				message = Resources.Messages.NoProviderSelected;
				messageMode = MessageMode.Error;
				return;
			}

			feed.Name = this.editFeedCnt.FeedName.Text;
			feed.Description = this.editFeedCnt.FeedDescription.Text;
			
			// The old service key is computed from the old URL before feed.Url is overwritten;
			// UpdateService later adds the entry under the new key.
			if(feed.Url != editFeedCnt.FeedUrl.Text)
			{
				string oldId = HttpContext.Current.Response.ApplyAppPathModifier(feed.Url).ToLower();
				RssFeedInfo removeInfo = null;

				feed.Url = editFeedCnt.FeedUrl.Text;
				if(RssProviderService.Feeds.TryGetValue(oldId, out removeInfo))
				{
					RssProviderService.Feeds.Remove(oldId);
				}
			}

			feed.ChannelUrl = this.editFeedCnt.ChannelUrl.Text;
			feed.RssVersion = RssVersion.RSS20;
			ICacheSettings cs;
			// Cache settings are touched only when the template has the cache control; otherwise
			// the feed keeps its stored caching values.
			if(this.editFeedCnt.CacheSettings != null)
			{
				if(this.editFeedCnt.CacheSettings.GetRequireCaching(out cs))
				{
					feed.RequireCaching = true;
					feed.CacheSettings = cs;
				}
				else
				{
					feed.RequireCaching = false;
				}
			}
				
				
			List<IRssChannel> channels = new List<IRssChannel>();
			List<IRssChannel> removedChannels = new List<IRssChannel>();
			IRssChannel rssChannel; 
			// Only removed providers that are among the feed's current channels are passed on for
			// removal.
			if(this.editFeedCnt.ChannelServices.RemovedProviders != null)
			{
				foreach(Guid channelId in this.editFeedCnt.ChannelServices.RemovedProviders)
				{
					rssChannel = manager.GetRssChannel(channelId);
					if(feed.Channels.Contains(rssChannel))
					{
						removedChannels.Add(rssChannel);
					}
				}
			}
			IRssChannel channel;
			IRssSettingsControl settings;
			// Each row maps to an existing channel when it carries an id, or to a new channel when
			// the id is Guid.Empty. The row's first settings child must implement
			// IRssSettingsControl; its assembly-qualified type name is stored, and the channel's
			// settings are replaced in full by what it saves.
			foreach(ChannelsServices.ItemsContainer item in this.editFeedCnt.ChannelServices.Channels.Controls)
			{
				channel = null;
				if(item.ItemId != Guid.Empty)
				{
					channel = this.manager.GetRssChannel(item.ItemId);
				}
				else
				{
					channel = this.manager.CreateRssChannel();
				}
				settings = (IRssSettingsControl)item.SettingsHolder.Controls[0];
				channel.Name = item.ProviderName.Text;
				channel.ClientType = item.ClientType;
				channel.SettingsControl = settings.GetType().AssemblyQualifiedName;
				channel.Settings.Clear();
				foreach(KeyValuePair<string,string> pair in settings.SaveSettings())
				{
					channel.Settings[pair.Key] = pair.Value;
				}
				channels.Add(channel);
			}
			// Saving comes first; the service entry is then replaced by key, with no error if it
			// already exists.
			this.manager.SaveRssFeed(feed, channels, removedChannels);
			UpdateService(feed, false);
		}


		private void FeedsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			// Header, footer and separator items carry no feed, so only data items are handled.
			if(
				(e.Item.ItemType == ListItemType.Item) ||
				(e.Item.ItemType == ListItemType.AlternatingItem))
			{
				IRssFeed feed = (IRssFeed)e.Item.DataItem;

				// Both buttons are optional in a template. Edit goes through SwitchButton_Command,
				// delete through ActionButton_Command, and each carries the feed id as text.
				IButtonControl editButton2 = (IButtonControl)e.Item.FindControl("editFeed");
				IButtonControl deleteButton2 = (IButtonControl)e.Item.FindControl("deleteFeed");
				
				if(editButton2 != null)
				{
					editButton2.CommandName = "EditFeed";
					editButton2.CommandArgument = feed.ID.ToString();
					editButton2.Command += new CommandEventHandler(SwitchButton_Command);
				}
				if(deleteButton2 != null)
				{
					deleteButton2.CommandName = "DeleteFeed";
					deleteButton2.CommandArgument = feed.ID.ToString();
					deleteButton2.Command += new CommandEventHandler(ActionButton_Command);
				}

				// Each feed's channels are bound in a nested repeater, handled by
				// clientsRepeater_ItemDataBound.
				Repeater channelsRepeater = (Repeater)e.Item.FindControl("clientsRepeater");
				if(channelsRepeater != null)
				{
					channelsRepeater.ItemDataBound +=new RepeaterItemEventHandler(clientsRepeater_ItemDataBound);
					channelsRepeater.DataSource = feed.Channels;
					channelsRepeater.DataBind();
				}
			}
		}

		private void clientsRepeater_ItemDataBound(object sender, RepeaterItemEventArgs e)
		{
			if(
				(e.Item.ItemType == ListItemType.Item) ||
				(e.Item.ItemType == ListItemType.AlternatingItem))
			{
				IRssChannel channel = (IRssChannel)e.Item.DataItem;
				// The view-settings control comes from the channel provider registered under the
				// channel's name.
				string viewControl = RssProviderService.ChannelProviders[channel.Name].ViewSettingsControl;

				// Searches the web modules that are RSS provider modules for a provider with the
				// channel's client type; the first match wins, the inner break ends the provider
				// loop and the outer check ends the module loop.
				IModule moduleName = null;
				foreach(IModule module in ModuleManager.WebModules.Values)
				{
					if(module is IRssProviderModule)
					{
						foreach(RssProviderInfo providerInfo in ((IRssProviderModule)module).GetRssProviders())
						{
							if(providerInfo.ClientType == channel.ClientType)
							{
								moduleName = module;
								break;
							}
						}
					}
					if(moduleName != null)
					{
						break;
					}
				}

				// Shows the matched module's name, or the channel name when no module matched.
				ITextControl name = (ITextControl)e.Item.FindControl("moduleName");
				if( moduleName != null)
				{
					name.Text = moduleName.Name;
				}
				else
				{
					name.Text = channel.Name;
				}

				PlaceHolder settingsPlaceHolder = (PlaceHolder)e.Item.FindControl("settingsControl");
				
				if(settingsPlaceHolder != null)
				{
					Control view;
					// A value containing ".ascx" in any case, such as "~/Rss/View.ascx", is loaded
					// as a user control; any other value is resolved as a type and created with
					// its parameterless constructor.
					if(viewControl.ToLower().Contains(".ascx"))
					{
						// path to user control
						view = this.TemplateControl.LoadControl(viewControl);
					}
					else
					{
						// Type of branded user control
						Type type = TypeResolutionService.ResolveType(viewControl);
						view = (Control)Activator.CreateInstance(type); 
					}
					((IRssViewControl) view).InitializeSettings(channel.Settings);
					// The view is initialized from the channel's stored settings before being
					// added to the item.
					settingsPlaceHolder.Controls.Add(view);
				}
			}
		}

		private void Clear()
		{
			// Dropping the list template makes the next list build resolve it again; the form
			// templates stay cached.
			this.viewFeedsTmp = null;
			selectedFeed = Guid.Empty;
		}

		private void SwitchButton_Command(object sender, CommandEventArgs e)
		{
			switch(e.CommandName)
			{
				case "NewFeed":
					Clear();
					Mode = DisplayMode.CreateFeed;
					break;
				case "ShowAllFeeds":
					Clear();
					Mode = DisplayMode.AllFeeds;
					break;
				case "EditFeed":
					Clear();
					// The id is set after Clear, which resets selectedFeed; reversing these two
					// lines would leave the edit form with no feed.
					selectedFeed = new Guid((string)e.CommandArgument);
					Mode = DisplayMode.EditFeed;
					break;
			}
		}

		/// <summary>
		/// Creates a new RSS feed and stores it into the database.
		/// </summary>
		private void CreateFeed()
		{
			// The feed object is built from the form before validation; on rejection the method
			// returns before SaveRssFeed and UpdateService are reached.
			IRssFeed feed = this.manager.CreateRssFeed(this.manageFeedCnt.FeedName.Text, this.manageFeedCnt.FeedDescription.Text, this.manageFeedCnt.FeedUrl.Text, this.manageFeedCnt.ChannelUrl.Text);
			ICacheSettings cs;
			if(this.manageFeedCnt.CacheSettings != null)
			{
				if(this.manageFeedCnt.CacheSettings.GetRequireCaching(out cs))
				{
					feed.RequireCaching = true;
					feed.CacheSettings = cs;
				}
				else
				{
					feed.RequireCaching = false;
				}
			}

			
			// Rejects a URL whose resolved, lowercased form is already a key in the service's
			// feeds.
			if(RssProviderService.Feeds.ContainsKey(this.Page.ResolveUrl(this.manageFeedCnt.FeedUrl.Text).ToLower()))
			{
				noError = false;
				message = Resources.Messages.UrlTaken;
				messageMode = MessageMode.Error;
				return;
			}

			if(this.manageFeedCnt.ChannelServices.Channels.Controls.Count == 0)
			{
				noError = false;
				message = Resources.Messages.NoProviderSelected;
				messageMode = MessageMode.Error;
				return;
			}

			feed.RssVersion = RssVersion.RSS20;
			List<IRssChannel> channels = new List<IRssChannel>();
			List<IRssChannel> removedChannels = new List<IRssChannel>();
			IRssChannel rssChannel; 
			if(this.manageFeedCnt.ChannelServices.RemovedProviders != null)
			{
				foreach(Guid channelId in this.manageFeedCnt.ChannelServices.RemovedProviders)
				{
					rssChannel = manager.GetRssChannel(channelId);
					if(channels.Contains(rssChannel))
					{
						channels.Remove(rssChannel);
					}
				}
			}

			IRssChannel channel;
			IRssSettingsControl settings;
			// Every row becomes a new channel, since a new feed has none stored yet.
			foreach(ChannelsServices.ItemsContainer item in this.manageFeedCnt.ChannelServices.Channels.Controls)
			{
				channel = null;
				channel = this.manager.CreateRssChannel();
				settings = (IRssSettingsControl)item.SettingsHolder.Controls[0];
				channel.Name = item.ProviderName.Text;
				channel.ClientType = item.ClientType;
				channel.SettingsControl = settings.GetType().AssemblyQualifiedName;
				channel.Settings.Clear();
				foreach(KeyValuePair<string,string> pair in settings.SaveSettings())
				{
					channel.Settings[pair.Key] = pair.Value;
				}
				channels.Add(channel);
			}
			this.manager.SaveRssFeed(feed, channels, removedChannels);

			// Passing true adds a new service entry instead of replacing one.
			UpdateService(feed, true);

		}
		
		private void DeleteFeed(Guid feedId)
		{
			// The feed is read before deletion because its URL is needed afterwards to find the
			// service entry.
			IRssFeed feed = manager.GetFeed(feedId);
			manager.DeleteFeed(feedId);
			RemoveFeedFromService(feed);
		}
		
		private void UpdateService(IRssFeed feed, bool isNewFeed)
		{
			// The key is the URL after ApplyAppPathModifier, lowercased; new feeds are added and
			// existing ones replaced under that key.
			string id = HttpContext.Current.Response.ApplyAppPathModifier(feed.Url).ToLower();
			if(isNewFeed)
			{
				RssProviderService.Feeds.Add(id, new RssFeedInfo(feed));
			}
			else
			{
				RssProviderService.Feeds[id] = new RssFeedInfo(feed);
			}
		}
		
		private void RemoveFeedFromService(IRssFeed feed)
		{
			RssFeedInfo removedInfo = null;
			// Uses the same key rule as UpdateService, so a feed is removed under the key it was
			// stored with.
			string id = HttpContext.Current.Response.ApplyAppPathModifier(feed.Url).ToLower();
			if(RssProviderService.Feeds.TryGetValue(id, out removedInfo))
			{
				RssProviderService.Feeds.Remove(id);
			}
		}
		#endregion
	}
	
	#region Default Templates
	/// <summary>
	/// Generates a default UI for All Feeds
	/// </summary>
	public class ViewFeedsDefaultTemplate : ITemplate
	{
		/// <summary>
		/// The IDs addFeed, feedsInfo, emptyWindow and createNewEmpty are the ones
		/// ViewFeedsContainer looks up.
		/// </summary>
		public void InstantiateIn(Control container)
		{
			container.Controls.Add(NewFeedDefaultTemplate.CreateButton("addFeed", Resources.Messages.AddFeed));
			Repeater feeds = new Repeater();
			feeds.ID = "feedsInfo";
			feeds.ItemTemplate = new FeedItemTemplate();
			container.Controls.Add(feeds);
			PlaceHolder empty = new PlaceHolder();
			empty.ID = "emptyWindow";
			empty.Controls.Add(new LiteralControl("<p>" + HttpUtility.HtmlEncode(Resources.Messages.NoFeeds) + "</p>"));
			empty.Controls.Add(NewFeedDefaultTemplate.CreateButton("createNewEmpty", Resources.Messages.CreateNewEmpty));
			container.Controls.Add(empty);
		}

		/// <summary>
		/// A feed: its name and URL, edit and delete buttons and its channels.
		/// </summary>
		private class FeedItemTemplate : ITemplate
		{
			/// <summary>
			/// The opening div is written by the name literal at binding time and closed by the
			/// last literal, wrapping the item's buttons and channel list; the IDs match those
			/// FeedsRepeater_ItemDataBound finds.
			/// </summary>
			public void InstantiateIn(Control container)
			{
				Literal name = new Literal();
				name.DataBinding += new EventHandler(Name_DataBinding);
				container.Controls.Add(name);
				container.Controls.Add(NewFeedDefaultTemplate.CreateButton("editFeed", Resources.Messages.Edit));
				Button delete = NewFeedDefaultTemplate.CreateButton("deleteFeed", Resources.Messages.Delete);
				// The message is JavaScript-encoded because it sits inside a quoted script string;
				// a false return from the confirm cancels the postback.
				delete.OnClientClick = "return rssConfirmDelete('" + HttpUtility.JavaScriptStringEncode(Resources.Messages.DeleteConfirm) + "');";
				container.Controls.Add(delete);
				Repeater channels = new Repeater();
				channels.ID = "clientsRepeater";
				channels.ItemTemplate = new ChannelItemTemplate();
				container.Controls.Add(channels);
				container.Controls.Add(new LiteralControl("</div>"));
			}

			private void Name_DataBinding(object sender, EventArgs e)
			{
				Literal name = (Literal)sender;
				// The naming container is the repeater item, whose data item is the feed being
				// bound.
				IRssFeed feed = (IRssFeed)((RepeaterItem)name.NamingContainer).DataItem;
				// The Literal writes its text as raw markup, so the feed's name and URL are
				// HTML-encoded.
				name.Text = "<div class=\"feed\"><h3>" + HttpUtility.HtmlEncode(feed.Name) + "</h3><p>" + HttpUtility.HtmlEncode(feed.Url) + "</p>";
			}
		}

		/// <summary>
		/// A channel: its module name and the view of its settings.
		/// </summary>
		private class ChannelItemTemplate : ITemplate
		{
			public void InstantiateIn(Control container)
			{
				// The IDs moduleName and settingsControl are the ones
				// clientsRepeater_ItemDataBound fills.
				container.Controls.Add(new LiteralControl("<p class=\"channel\">"));
				Label moduleName = new Label();
				moduleName.ID = "moduleName";
				container.Controls.Add(moduleName);
				container.Controls.Add(new LiteralControl(": "));
				PlaceHolder settings = new PlaceHolder();
				settings.ID = "settingsControl";
				container.Controls.Add(settings);
				container.Controls.Add(new LiteralControl("</p>"));
			}
		}
	}
	
	/// <summary>
	/// Generates a default UI for Create New Feeds.
	/// </summary>
	public class NewFeedDefaultTemplate : ITemplate
	{
		public void InstantiateIn(Control container)
		{
			// The create form uses the shared layout with the create-feed text on its action
			// button.
			InstantiateIn(container, Resources.Messages.CreateFeed);
		}

		/// <summary>
		/// The layout both feed forms share; actionText is the text of the create or save button.
		/// </summary>
		internal static void InstantiateIn(Control container, string actionText)
		{
			// Create and edit forms share these IDs; EditFeedDefaultTemplate passes the save text
			// for the action button.
			container.Controls.Add(CreateButton("showAllFeeds", Resources.Messages.BackToFeeds));
			AddTextBox(container, "feedName", Resources.Messages.Name);
			AddTextBox(container, "feedDescription", Resources.Messages.Description);
			AddTextBox(container, "feedUrl", Resources.Messages.Url);
			AddTextBox(container, "channelUrl", Resources.Messages.ChannelUrl);
			container.Controls.Add(CreateButton("selectPostUrl", Resources.Messages.SelectUrl));
			ChannelsServices channels = new ChannelsServices();
			channels.ID = "channelsServices";
			container.Controls.Add(channels);
			CacheSettingsControl cacheSettings = new CacheSettingsControl();
			cacheSettings.ID = "cacheSettings";
			container.Controls.Add(cacheSettings);
			container.Controls.Add(new LiteralControl("<p>"));
			container.Controls.Add(CreateButton("createBtn", actionText));
			container.Controls.Add(CreateButton("cancelBtn", Resources.Messages.Cancel));
			container.Controls.Add(new LiteralControl("</p>"));
		}

		private static void AddTextBox(Control container, string id, string label)
		{
			// The label element wraps the text box, so clicking the label text focuses the box.
			container.Controls.Add(new LiteralControl("<p><label>" + HttpUtility.HtmlEncode(label) + " "));
			TextBox textBox = new TextBox();
			textBox.ID = id;
			container.Controls.Add(textBox);
			container.Controls.Add(new LiteralControl("</label></p>"));
		}

		internal static Button CreateButton(string id, string text)
		{
			Button button = new Button();
			button.ID = id;
			button.Text = text;
			return button;
		}
	}
	
	/// <summary>
	/// Generates a default UI for Edit Feeds
	/// </summary>
	public class EditFeedDefaultTemplate : ITemplate
	{
		public void InstantiateIn(Control container)
		{
			// Same layout as the create form, with the save text on the action button.
			NewFeedDefaultTemplate.InstantiateIn(container, Resources.Messages.Save);
		}
	}
	#endregion

	#region Containers
	/// <summary>
	/// Each property finds its control by ID in the instantiated template on first use and caches
	/// it.
	/// </summary>
	public class ViewFeedsContainer : GenericContainer<ControlPanel>
	{
		private IButtonControl createNewEmpty;
		private PlaceHolder emptyWindow;
		private IButtonControl addNewFeed;
		private Repeater feedsInfo;
		
		public ViewFeedsContainer(ControlPanel owner) : base(owner)
		{ 
		}
		public IButtonControl AddFeedButton
		{
			get
			{
				if(this.addNewFeed == null)
				{
					// Searches for a control of the given type with ID addFeed, passing true as
					// the third argument.
					this.addNewFeed = (IButtonControl) base.FindControl(typeof(IButtonControl), "addFeed", true);
				}
				return addNewFeed;
			}
		}
		public Repeater FeedsRepeater
		{
			get
			{
				if(this.feedsInfo == null)
				{
					this.feedsInfo = base.FindRequiredControl<Repeater>("feedsInfo");
				}
				return feedsInfo;
			}
		}
		public PlaceHolder EmptyWindow
		{
			get
			{
				if(this.emptyWindow == null)
				{
					this.emptyWindow = base.FindRequiredControl<PlaceHolder>("emptyWindow");
				}
				return this.emptyWindow;
			}
		}
		public IButtonControl CreateNewEmpty
		{
			get
			{
				if(this.createNewEmpty == null)
				{
					// Found as a plain control and cast, so any control implementing
					// IButtonControl can serve.
					this.createNewEmpty = (IButtonControl)base.FindRequiredControl<Control>("createNewEmpty");
				}
				return createNewEmpty;
			}
		}
	}
	#endregion
}
