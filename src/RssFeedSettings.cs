/*
 * Obsolete bag of public fields passed to IRssFeedProvider.GetFeed: provider name, item count,
 * syndication type, chosen channel IDs, sorting, channel texts and item page.
 */
using System;

namespace Telerik.Rss
{
    [Obsolete]
    public struct RssFeedSettings
    {
        public string feedProviderName;
        public int itemCount;
        public SyndicationType syndicationType;
        public Guid[] selectedChannels;
        public string sortExpression;
        public string channelLink;
        public string channelTitle;
        public string channelDescription;
        public string singleItemPage;
    }
}
