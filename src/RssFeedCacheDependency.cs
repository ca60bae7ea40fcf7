/*
 * Lets ASP.NET cache entries depend on events of one feed: each instance registers in a static
 * list and leaves it when disposed, and storage providers call Notify with a feed ID and event
 * name to signal every matching instance.
 */
using System;
using System.Collections.Generic;
using System.Web.Caching;

namespace Telerik.Rss
{
    /// <summary>
    /// Changes when the storage provider reports one of the given events for the feed.
    /// </summary>
    public class RssFeedCacheDependency : CacheDependency
    {
        private static List<RssFeedCacheDependency> dependencies = new List<RssFeedCacheDependency>();

        private Guid feedId;
        private string[] events;

        public RssFeedCacheDependency(Guid feedId, string[] events)
        {
            this.feedId = feedId;
            this.events = events;
            lock (dependencies)
                dependencies.Add(this);
            FinishInit();
        }

        /// <summary>
        /// Called by storage providers when an event happens to a feed.
        /// </summary>
        public static void Notify(Guid feedId, string eventName)
        {
            List<RssFeedCacheDependency> changed = new List<RssFeedCacheDependency>();
            lock (dependencies)
            {
                foreach (RssFeedCacheDependency dependency in dependencies)
                {
                    // An event matches only by exact, case-sensitive name, such as
                    // "DeleteRssFeed".
                    if (dependency.feedId == feedId && Array.IndexOf(dependency.events, eventName) >= 0)
                        changed.Add(dependency);
                }
            }
            // Matches are collected under the lock and signalled after it is released, since
            // signalling can lead the cache to dispose the dependency, and DependencyDispose
            // removes it from the list.
            foreach (RssFeedCacheDependency dependency in changed)
                dependency.NotifyDependencyChanged(dependency, EventArgs.Empty);
        }

        protected override void DependencyDispose()
        {
            lock (dependencies)
                dependencies.Remove(this);
            base.DependencyDispose();
        }
    }
}
