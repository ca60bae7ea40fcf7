/*
 * Toolbox entry for the RssFeed control, with its display name and description taken from the
 * Messages resources.
 */
using System.ComponentModel.Design;
using System.Web.UI;
using Telerik.Rss.Resources;
using Telerik.Web;

namespace Telerik.Rss.WebControls
{
    public class RssFeedToolboxItem : Telerik.Web.ToolboxItem
    {
        public RssFeedToolboxItem()
            : base(typeof(RssFeed))
        {
            this.DisplayName = Messages.RssFeed_DisplayName;
            this.Description = Messages.RssFeed_Description;
        }
    }
}
