/*
 * Provider contract that takes a settings dictionary through Initialize and returns RSS items for
 * a query collection.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Telerik.Rss
{
    public interface IRssProvider
    {
        string Name { get; }
        string Description { get; }

        IList<RssItem> GetRssItems(NameValueCollection query);

        void Initialize(IDictionary<string, string> settings);
    }
}
