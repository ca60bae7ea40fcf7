/*
 * Holds one channel's title, link, description and ordered items for RssFeed to write.
 */
using System;
using System.Collections.Generic;

namespace Telerik.Rss
{
    /// <summary>
    /// A channel of a feed and its items.
    /// </summary>
    public class RssChannel
    {
        private string title;
        private Uri link;
        private string description;
        private List<RssItem> items = new List<RssItem>();

        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        public Uri Link
        {
            get { return link; }
            set { link = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        /// <summary>
        /// Items are added to this list directly, and RssFeed writes them in list order.
        /// </summary>
        public List<RssItem> Items
        {
            get { return items; }
        }
    }
}
