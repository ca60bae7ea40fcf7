/*
 * Obsolete provider contract that returns a feed, optionally built from RssFeedSettings, and lists
 * its channels.
 */
using System;
using System.Collections.Generic;

namespace Telerik.Rss
{
    [Obsolete("Use IRssChannelProvider instead.")]
    public interface IRssFeedProvider
    {
        RssFeed GetFeed();
        RssFeed GetFeed(RssFeedSettings settings);
        List<RssChannel> GetChannels();
    }
}
