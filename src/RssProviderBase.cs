using System.Configuration.Provider;
using System.Collections.Generic;

namespace Telerik.Rss
{
    /// <summary>
    /// Abstract class that defines a custom provider that gathers and delivers information for rss feed generation.
    /// <remarks>IMPORTANT: The providers should not be used directly by controls. </remarks>
    /// </summary>
    [System.Obsolete("Implement IRssChannelProvider interface instead")]
    public abstract class RssProviderBase : ProviderBase, IRssFeedProvider
    {
        #region IRssFeedProvider Members

        /// <summary>
        /// Subclasses must implement all three members; this class only joins IRssFeedProvider to
        /// the ProviderBase configuration model.
        /// </summary>
        public abstract RssFeed GetFeed();
        public abstract RssFeed GetFeed(RssFeedSettings settings);
        public abstract List<RssChannel> GetChannels();

        #endregion
    }
}
