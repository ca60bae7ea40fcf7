// Stand-in for the CMS host: its caching contracts and a caching manager over HttpRuntime.Cache.
using System;
using System.Web;
using System.Web.Caching;

namespace Telerik.Caching
{
    /// <summary>
    /// Named cache over HttpRuntime.Cache; each provider name keeps its own keys.
    /// </summary>
    public class CachingManager
    {
        /// <summary>
        /// The provider name that turns caching off.
        /// </summary>
        public static readonly string NoCache = "NoCache";

        private string providerName;

        public CachingManager(string providerName)
        {
            this.providerName = providerName;
        }

        /// <summary>
        /// The item stored under key, or null.
        /// </summary>
        public object this[string key]
        {
            get { return HttpRuntime.Cache[providerName + ":" + key]; }
        }

        /// <summary>
        /// Stores an item for the settings' duration, removed earlier when the dependency changes.
        /// </summary>
        public void Add(string key, object value, CacheDependency dependency, ICacheSettings settings)
        {
            HttpRuntime.Cache.Insert(providerName + ":" + key, value, dependency,
                DateTime.UtcNow.Add(settings.Duration), Cache.NoSlidingExpiration);
        }
    }

    /// <summary>
    /// How long a cached item is kept.
    /// </summary>
    public interface ICacheSettings
    {
        TimeSpan Duration { get; }
    }

    /// <summary>
    /// Cache settings holding a duration.
    /// </summary>
    [Serializable]
    public class CacheSettings : ICacheSettings
    {
        private TimeSpan duration;

        public CacheSettings(TimeSpan duration)
        {
            this.duration = duration;
        }

        public TimeSpan Duration
        {
            get { return duration; }
        }
    }

    /// <summary>
    /// Content whose output may be cached.
    /// </summary>
    public interface ICacheableItem
    {
        bool RequireCaching { get; }
        ICacheSettings CacheSettings { get; }
        CacheDependency GetDependency();
        CachingManager Cache { get; }
    }

    /// <summary>
    /// An object that knows what invalidates the data it gives.
    /// </summary>
    public interface ICacheableObject
    {
        CacheDependency[] GetDependencies();
    }
}
