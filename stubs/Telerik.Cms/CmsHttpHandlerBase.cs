// Stand-in for the CMS host: the base of its content handlers and its URL services.
using System;
using System.IO;
using System.Web;
using Telerik.Caching;

namespace Telerik.Cms.Web
{
    /// <summary>
    /// Serves a content item: 404 when there is none, else its data, kept in the item's cache
    /// under the request URL while the item asks for caching.
    /// </summary>
    public abstract class CmsHttpHandlerBase : IHttpHandler
    {
        public virtual bool IsReusable
        {
            get { return false; }
        }

        public virtual void ProcessRequest(HttpContext context)
        {
            object item = GetContentItem(context);
            if (item == null)
            {
                context.Response.StatusCode = 404;
                return;
            }

            ICacheableItem cacheable = item as ICacheableItem;
            CachingManager cache = null;
            if (cacheable != null && cacheable.RequireCaching)
                cache = cacheable.Cache;
            string key = context.Request.Url.ToString();

            object[] output = null;
            if (cache != null)
                output = (object[])cache[key];
            if (output == null)
            {
                ResponseSettings settings;
                object data = GetContentData(context, Path.GetExtension(context.Request.FilePath), item, out settings);
                output = new object[] { data, settings };
                if (cache != null)
                    cache.Add(key, output, cacheable.GetDependency(), cacheable.CacheSettings);
            }
            SetResponseSettings(context, (ResponseSettings)output[1]);
            context.Response.Write(output[0]);
        }

        protected abstract object GetContentItem(HttpContext context);

        protected abstract object GetContentData(HttpContext context, string extension, object item, out ResponseSettings responseSettings);

        protected abstract void SetResponseSettings(HttpContext context, ResponseSettings settings);
    }

    /// <summary>
    /// Response headers a handler may hand back with its data.
    /// </summary>
    public class ResponseSettings
    {
    }

    /// <summary>
    /// A host service that works on request URLs.
    /// </summary>
    public interface IUrlService
    {
        void SetCurrentCulture(HttpContext context, bool setUICulture);
    }

    /// <summary>
    /// The host's URL services.
    /// </summary>
    public static class UrlServices
    {
        /// <summary>
        /// The language service; this host has none, so it is null.
        /// </summary>
        public static IUrlService GetLanguageService()
        {
            return null;
        }
    }
}
