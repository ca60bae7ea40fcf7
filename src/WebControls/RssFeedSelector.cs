/*
 * A designer editor that lets a user pick a feed URL from a grid of all feeds and reports the
 * choice through OnValueChanged. CreateChildControls loads the template into RssSelectorContainer,
 * binds the grid to RssDataManager.GetAllFeeds keyed by feed ID, and wires the row and cancel
 * handlers. Selecting a row turns that row's data key into the feed's Url and stores it as Value,
 * while Cancel reports the unchanged value. The current value survives postbacks in control state,
 * and the row whose Url matches it gets the CSS class "selected".
 */
using System;
using System.Security.Permissions;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI;
using Telerik.Framework.Web;



namespace Telerik.Rss.WebControls
{
    public class RssFeedSelector : WebUITypeEditor<string>
    {
        /// <summary>
        /// Typed access to the template's grid and cancel button, each found once by ID and then
        /// cached.
        /// </summary>
        public class RssSelectorContainer : GenericContainer<RssFeedSelector>
        {
            public RssSelectorContainer(RssFeedSelector owner)
                : base(owner)
            {
            }

            private GridView itemsGrid;
            private IButtonControl cancelButton;
            /// <summary>
            /// The grid which lists the available feeds.
            /// </summary>
            public GridView ItemsGrid
            {
                get
                {
                    if (this.itemsGrid == null)
                        this.itemsGrid = this.FindRequiredControl<GridView>("itemsGrid");
                    return this.itemsGrid;
                }
            }
            public IButtonControl CancelButton
            {
                get
                {
                    if (cancelButton == null)
                        cancelButton = (IButtonControl)FindControl(typeof(IButtonControl), "cancelButton", true);
                    return cancelButton;
                }
            }
        }
        /// <summary>
        /// Fallback layout whose IDs itemsGrid and cancelButton match what RssSelectorContainer
        /// looks up. Column order matters: the select column is cell 0, and RowDataBound writes the
        /// title into cell 1 and the description into cell 2.
        /// </summary>
        public class RssSelectorDefaultTemplate : ITemplate
        {
            void ITemplate.InstantiateIn(Control container)
            {
                GridView grid = new GridView();
                grid.ID = "itemsGrid";
                grid.AutoGenerateColumns = false;
                container.Controls.Add(grid);
                CommandField selectButton = new CommandField();
                selectButton.ShowSelectButton = true;
                selectButton.SelectText = Resources.Messages.Select;
                grid.Columns.Add(selectButton);

                // These bound fields have no DataField, so their cells stay empty until
                // ItemsGrid_RowDataBound fills them.
                BoundField title = new BoundField();
                title.HeaderText = Resources.Messages.Items;
                grid.Columns.Add(title);
                BoundField description = new BoundField();
                description.HeaderText = Resources.Messages.Description;
                grid.Columns.Add(description);

                Button cancel = new Button();
                cancel.ID = "cancelButton";
                cancel.Text = Resources.Messages.Cancel;
                container.Controls.Add(cancel);
            }
        }

        private RssSelectorContainer container;
        /// <summary>
        /// The chosen feed URL; it backs Value and is the only thing saved in control state.
        /// </summary>
        private string itemValue;
        private ITemplate template;
        /// <summary>
        /// Created in CreateChildControls and used again by ItemsGrid_RowCommand to fetch the
        /// selected feed.
        /// </summary>
        private RssDataManager manager;

        public override string Value
        {
            get
            {
                return itemValue;
            }
            set
            {
                itemValue = value;
            }
        }

        /// <summary>
        /// Falls back to the built-in path when view state holds null or an empty string, so
        /// assigning an empty string restores the default.
        /// </summary>
        public string TemplatePath
        {
            get
            {
                string path = (string)ViewState["DialogTemplatePath"];
                if (!string.IsNullOrEmpty(path))
                    return path;
                return "~/Sitefinity/Admin/ControlTemplates/RssFeeds/RssFeedSelector.ascx";
            }
            set
            {
                ViewState["DialogTemplatePath"] = value;
            }
        }

        /// <summary>
        /// Loaded once per instance from TemplatePath, with RssSelectorDefaultTemplate as the type
        /// argument; assigning a template skips the path entirely.
        /// </summary>
        public ITemplate Template
        {
            get
            {
                if (template == null)
                    template = ControlUtils.GetTemplate<RssSelectorDefaultTemplate>(this.TemplatePath);
                return template;
            }
            set
            {
                this.template = value;
            }
        }

        /// <summary>
        /// Always returns true and has no setter.
        /// </summary>
        public override bool AutoSelect
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both tag overrides write nothing, so only the child controls render, with no wrapping
        /// element.
        /// </summary>
        public override void RenderBeginTag(HtmlTextWriter writer)
        {
        }

        public override void RenderEndTag(HtmlTextWriter writer)
        {
        }

        /// <summary>
        /// ASP.NET calls SaveControlState and LoadControlState only for controls registered this
        /// way, so without it the chosen URL would be lost on postback.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Page != null)
                Page.RegisterRequiresControlState(this);
        }

        /// <summary>
        /// Expects the one-element array built by SaveControlState; a null state leaves itemValue
        /// as it is.
        /// </summary>
        protected override void LoadControlState(object savedState)
        {
            if (savedState != null)
            {
                object[] states = (object[])savedState;
                itemValue = (string)states[0];
            }
        }
        protected override object SaveControlState()
        {
            object[] state = new object[1];
            state[0] = this.itemValue;
            return state;
        }

        /// <summary>
        /// DataKeyNames is set before DataBind so each row keeps its feed's ID. The feeds must
        /// implement IRssFeed, because RowDataBound casts every data item to it and the cast would
        /// throw otherwise.
        /// </summary>
        protected override void CreateChildControls()
        {
            manager = new RssDataManager();
            container = new RssSelectorContainer(this);
            Template.InstantiateIn(container);
            container.ItemsGrid.DataSource = manager.GetAllFeeds();
            container.ItemsGrid.DataKeyNames = new string[] { "ID" };
            container.ItemsGrid.RowDataBound += new GridViewRowEventHandler(ItemsGrid_RowDataBound);
            container.ItemsGrid.RowCommand += new GridViewCommandEventHandler(ItemsGrid_RowCommand);
            container.CancelButton.Command += new CommandEventHandler(CancelButton_Command);
            this.Controls.Add(container);
            container.ItemsGrid.DataBind();
        }

        private void CancelButton_Command(object sender, CommandEventArgs e)
        {
            // raise the event and let the wrapper receive the current value
            OnValueChanged(new ValueChangedEventArgs(itemValue));
        }

        /// <summary>
        /// The grid passes the clicked row's index as CommandArgument, for example "2" for the
        /// third row. DataKeys[2] then gives that feed's Guid, and the Url of GetFeed(...) becomes
        /// the new value. Other command names are ignored.
        /// </summary>
        private void ItemsGrid_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            switch (e.CommandName)
            {
                case "Select":
                    int index = Convert.ToInt32(e.CommandArgument);
                    GridView grid = (GridView)sender;
                    itemValue = manager.GetFeed((Guid)grid.DataKeys[index].Value).Url;
                    // raise the event and let the wrapper receive the new value
                    OnValueChanged(new ValueChangedEventArgs(itemValue));
                    break;
            }
        }

        private void ItemsGrid_RowDataBound(object sender, GridViewRowEventArgs e)
        {
            // Header and footer rows are skipped, and the cell-count checks let a template with
            // fewer columns bind without an index error.
            if (e.Row.RowType == DataControlRowType.DataRow && e.Row.Cells.Count > 1)
            {
                e.Row.Cells[1].Text = HttpUtility.HtmlEncode(((IRssFeed)e.Row.DataItem).Name);
                if (e.Row.Cells.Count > 2)
                    e.Row.Cells[2].Text = HttpUtility.HtmlEncode(((IRssFeed)e.Row.DataItem).Description);
            }
            // Header rows carry no data item, hence the null check. A row is marked when its feed
            // URL equals the stored value under an exact, case-sensitive string comparison.
            if (e.Row.DataItem != null && ((IRssFeed)e.Row.DataItem).Url == itemValue)
            {
                e.Row.CssClass = "selected";
            }
        }
    }
}
