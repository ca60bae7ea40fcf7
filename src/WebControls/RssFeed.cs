/*
 * A hyperlink to an RSS feed that also advertises the feed in the page head when its target is a
 * registered feed. NavigateUrl, Text and ImageUrl only forward to HyperLink and differ from it
 * only by their designer attributes.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Cms.Web.UI;

namespace Telerik.Rss.WebControls
{
    public class RssFeed : HyperLink
    {
        [Category("Main")]
        [WebEditor("Telerik.Rss.WebControls.RssFeedSelector, Telerik.Rss")]
        public new string NavigateUrl
        {
            get
            {
                return base.NavigateUrl;
            }
            set
            {
                base.NavigateUrl = value;
            }
        }

        [Category("Main")]
        public new string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        [Category("Appearance")]
        [WebEditor("Telerik.FileManager.UrlWebEditor, Telerik.FileManager")]
        public override string ImageUrl
        {
            get
            {
                return base.ImageUrl;
            }
            set
            {
                base.ImageUrl = value;
            }
        }

        /// <summary>
        /// The lookup key is NavigateUrl resolved and lowercased, so "~/Feeds/News.RSS" in an
        /// application at "/site" becomes "/site/feeds/news.rss". A link element is emitted only
        /// when RssProviderService.Feeds has that key.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // check if configuration contains item with this url
            if (RssProviderService.Feeds.ContainsKey(this.ResolveUrl(this.NavigateUrl).ToLower()))
            {
                RssFeedInfo rssFeed = RssProviderService.Feeds[this.ResolveUrl(this.NavigateUrl).ToLower()];
                if (Page != null)
                {
                    // Both values go through HtmlAttributeEncode, so quotes in the URL or name
                    // cannot end the attribute early. The href comes from the registered feed's
                    // Url, not from NavigateUrl.
                    Page.Header.Controls.Add(
                        new LiteralControl(
                            "<link rel=\"alternate\" type=\"application/rss+xml\" href=\"" +
                             HttpUtility.HtmlAttributeEncode(Page.ResolveUrl(rssFeed.Url)) + "\" title=\"" +
                             HttpUtility.HtmlAttributeEncode(rssFeed.Name) + "\" />"));
                }
            }
        }
    }
}
