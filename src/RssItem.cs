/*
 * Holds one item's title, link, description and publication date for RssFeed to write.
 */
using System;

namespace Telerik.Rss
{
    /// <summary>
    /// One entry of a channel. A PubDate of DateTime.MinValue means none was set.
    /// </summary>
    public class RssItem
    {
        private string title;
        private Uri link;
        private string description;
        /// <summary>
        /// WriteRss writes a pubDate element only once this default has been replaced.
        /// </summary>
        private DateTime pubDate = DateTime.MinValue;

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

        public DateTime PubDate
        {
            get { return pubDate; }
            set { pubDate = value; }
        }
    }
}
