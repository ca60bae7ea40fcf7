/*
 * Gives typed access to the controls of the edit-feed template, under a ControlPanel owner. Each
 * property searches for its control by ID on first read and keeps the result in a private field,
 * so later reads reuse it. When a search yields null, the next read searches again. The IDs match
 * those CreateFeedContainer looks up, and the save button is found under the create button's ID.
 */
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Security.Permissions;
using Telerik.Cms.Web;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Web.UI;
using Telerik.Rss.Resources;
using Telerik.Rss.Configuration;

namespace Telerik.Rss.WebControls
{
    public class EditFeedContainer : GenericContainer<ControlPanel>
    {
        /// <summary>
        /// Hands the ControlPanel owner to GenericContainer; lookups wait until a property is read.
        /// </summary>
        public EditFeedContainer(ControlPanel owner) : base(owner)
        {
        }

        /// <summary>
        /// Each field holds one cached lookup; the field named createBtn backs SaveButton.
        /// </summary>
        private IButtonControl selectPostUrl;
        private IEditableTextControl channelUrl;
        private IButtonControl backBtn;
        private IButtonControl cancelBtn;
        private IButtonControl createBtn;
        private IEditableTextControl feedName;
        private IEditableTextControl feedDescription;
        private IEditableTextControl feedUrl;
        private ChannelsServices services;
        private CacheSettingsControl cacheSettings;

        /// <summary>
        /// The back button is found by the ID showAllFeeds rather than by its property name, so a
        /// template must use that ID.
        /// </summary>
        public IButtonControl BackButton
        {
            get
            {
                if (this.backBtn == null)
                    this.backBtn = (IButtonControl)FindControl(typeof(IButtonControl), "showAllFeeds", true);
                return this.backBtn;
            }
        }

        public IButtonControl CancelButton
        {
            get
            {
                if (this.cancelBtn == null)
                    this.cancelBtn = (IButtonControl)FindControl(typeof(IButtonControl), "cancelBtn", true);
                return this.cancelBtn;
            }
        }

        /// <summary>
        /// Looks for the ID createBtn, so the edit template reuses the create form's button ID for
        /// its save button.
        /// </summary>
        public IButtonControl SaveButton
        {
            get
            {
                if (this.createBtn == null)
                    this.createBtn = (IButtonControl)FindControl(typeof(IButtonControl), "createBtn", true);
                return this.createBtn;
            }
        }

        public IEditableTextControl FeedName
        {
            get
            {
                if (this.feedName == null)
                    this.feedName = (IEditableTextControl)FindControl(typeof(IEditableTextControl), "feedName", true);
                return this.feedName;
            }
        }

        public IEditableTextControl FeedDescription
        {
            get
            {
                if (this.feedDescription == null)
                    this.feedDescription = (IEditableTextControl)FindControl(typeof(IEditableTextControl), "feedDescription", true);
                return this.feedDescription;
            }
        }

        public IEditableTextControl FeedUrl
        {
            get
            {
                if (this.feedUrl == null)
                    this.feedUrl = (IEditableTextControl)FindControl(typeof(IEditableTextControl), "feedUrl", true);
                return this.feedUrl;
            }
        }

        /// <summary>
        /// Typed through FindRequiredControl with the ID channelsServices, so unlike the other
        /// properties the result needs no cast.
        /// </summary>
        public ChannelsServices ChannelServices
        {
            get
            {
                if (this.services == null)
                    this.services = this.FindRequiredControl<ChannelsServices>("channelsServices");
                return this.services;
            }
        }

        public IEditableTextControl ChannelUrl
        {
            get
            {
                if (channelUrl == null)
                    channelUrl = (IEditableTextControl)FindControl(typeof(IEditableTextControl), "channelUrl", true);
                return channelUrl;
            }
        }

        public IButtonControl SelectPostUrl
        {
            get
            {
                if (selectPostUrl == null)
                    selectPostUrl = (IButtonControl)FindControl(typeof(IButtonControl), "selectPostUrl", true);
                return selectPostUrl;
            }
        }

        /// <summary>
        /// The only lookup here that passes false as the final FindControl argument; the rest pass
        /// true.
        /// </summary>
        public CacheSettingsControl CacheSettings
        {
            get
            {
                if (cacheSettings == null)
                    cacheSettings = (CacheSettingsControl)FindControl(typeof(CacheSettingsControl), "cacheSettings", false);
                return cacheSettings;
            }
        }
    }
}
