/*
 * Describes a feed: its channels list, names and URLs, RSS version, a read-only ID, and whether
 * and how its output is cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Telerik.Caching;

namespace Telerik.Rss
{
    public interface IRssFeed
    {
        IList Channels { get; }

        string Name { get; set; }
        string Description { get; set; }
        string ChannelUrl { get; set; }
        string Url { get; set; }        

        RssVersion RssVersion { get; set; }
        Guid ID { get; }

        bool RequireCaching { get; set; }
        ICacheSettings CacheSettings { get; set; }
    }
}
