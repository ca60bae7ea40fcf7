/*
 * Serves a feed as an RSS response: the request's culture is set first, then the overrides supply
 * the feed item, its rendered XML text and the content type.
 */
using System.Text;
using System.Web;
using System.IO;
using Telerik.Rss;
using Telerik.Web;
using Telerik.Caching;
using Telerik.Cms.Web;

namespace Telerik.Rss
{
    public class RssHttpHandler : CmsHttpHandlerBase
    {
        /// <summary>
        /// Reports UTF-8 instead of StringWriter's default UTF-16, so any writer that reads this
        /// Encoding, such as for an XML declaration, names UTF-8.
        /// </summary>
        private class StringWriterWithEncoding : StringWriter
        {
            private Encoding encoding;

            public StringWriterWithEncoding(Encoding encoding)
            {
                this.encoding = encoding;
            }

            public override Encoding Encoding
            {
                get
                {
                    return encoding;
                }
            }
        }

        public override void ProcessRequest(HttpContext context)
        {
            IUrlService languageService = UrlServices.GetLanguageService();

            // Culture is set before base processing so the feed lookup and its items run under the
            // request's language.
            if (languageService != null)
                languageService.SetCurrentCulture(context, true);

            base.ProcessRequest(context);
        }

        protected override object GetContentItem(HttpContext context)
        {
            return RssProviderService.GetFeed(context);
        }

        protected override object GetContentData(HttpContext context, string extension, object item, out ResponseSettings responseSettings)
        {
            using (StringWriter writer = new StringWriterWithEncoding(Encoding.UTF8))
            {
                // GetContentItem must return an RssFeedInfo for this cast to hold.
                RssFeedInfo feedInfo = (RssFeedInfo)item;
                feedInfo.GetFeed(context.Request.QueryString).Write(writer);

                responseSettings = null;
                return (string)writer.ToString();
            }
        }

        protected override void SetResponseSettings(HttpContext context, ResponseSettings settings)
        {
            // The passed settings are ignored; only the RSS content type is set.
            context.Response.ContentType = "application/rss+xml";
        }
    }
}
