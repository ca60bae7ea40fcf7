/*
 * Fetches feeds over HTTP from the shared test site: the configured news feed, the same URL in
 * another case, an unknown URL, and how the cached output follows changes in the News folder.
 */
using System.IO;
using System.Net;
using System.Threading;
using System.Xml;
using Xunit;

namespace Telerik.Rss.Tests
{
    [Collection("site")]
    public class RssHttpHandlerTests
    {
        private readonly SiteFixture site;

        public RssHttpHandlerTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void ServesTheConfiguredFeedWhateverTheCase()
        {
            Browser browser = new Browser(site);
            string text = browser.Get("news.rss");
            Assert.Equal(HttpStatusCode.OK, browser.Status);
            Assert.StartsWith("application/rss+xml", browser.ContentType);
            Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", text);
            XmlDocument feed = new XmlDocument();
            feed.LoadXml(text);
            Assert.Equal("2.0", feed.SelectSingleNode("/rss/@version").Value);
            Assert.Equal("Site news", feed.SelectSingleNode("/rss/channel/title").InnerText);
            Assert.Equal("News and announcements", feed.SelectSingleNode("/rss/channel/description").InnerText);
            Assert.Equal(site.Url, feed.SelectSingleNode("/rss/channel/link").InnerText);
            Assert.NotNull(feed.SelectSingleNode("/rss/channel/item[title='Welcome to the example site']"));
            Assert.NotNull(feed.SelectSingleNode("/rss/channel/item[title='Maintenance on Sunday']"));

            // URL matching ignores case and returns identical text, while an unknown .rss URL
            // answers 404.
            Assert.Equal(text, browser.Get("NEWS.Rss"));
            browser.Get("unknown.rss");
            Assert.Equal(HttpStatusCode.NotFound, browser.Status);
        }

        [Fact]
        public void CachedFeedShowsAFileAddedToItsFolder()
        {
            Browser browser = new Browser(site);
            Assert.DoesNotContain("Added later", browser.Get("news.rss"));
            // The file's first line becomes the item title. The cached feed is renewed through a
            // dependency on the folder, which may fire late, so the loop polls up to 20 times at
            // 250 ms (about 5 seconds), and the assert checks the last response.
            File.WriteAllText(Path.Combine(site.Root, "App_Data/News/later.txt"), "Added later\nNew text");
            for (int i = 0; i < 20 && !browser.Get("news.rss").Contains("Added later"); i++)
                Thread.Sleep(250);
            Assert.Contains("<title>Added later</title>", browser.Html);
            // Deleting the file must drop the item in the same way.
            File.Delete(Path.Combine(site.Root, "App_Data/News/later.txt"));
            for (int i = 0; i < 20 && browser.Get("news.rss").Contains("Added later"); i++)
                Thread.Sleep(250);
            Assert.DoesNotContain("Added later", browser.Html);
        }
    }
}
