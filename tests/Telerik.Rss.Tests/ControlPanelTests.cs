/*
 * Drives the RSS admin page through a Browser on the shared test site to create, list, edit and
 * delete feeds, then checks what the feed URLs serve, so the panel, storage and HTTP handler are
 * covered together. Classes in the 'site' collection share one SiteFixture, and xUnit runs them
 * one after another, so stored feeds persist from test to test; each test uses its own feed name
 * and URL to keep its asserts apart.
 */
using System.Net;
using Telerik.Rss.Resources;
using Xunit;

namespace Telerik.Rss.Tests
{
    [Collection("site")]
    public class ControlPanelTests
    {
        private readonly SiteFixture site;

        public ControlPanelTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Opens the create form and adds the module's channel and the configured one.
        /// </summary>
        private static Browser OpenCreateForm(SiteFixture site)
        {
            Browser browser = new Browser(site);
            browser.Get("Admin.aspx");
            // Fields are picked by a fragment of the page's markup, and the closing quote after a
            // name such as $addFeed ties the match to the end of the attribute. The two added
            // channels read ~/App_Data/News and ~/App_Data/Announcements, as the list test shows.
            browser.Post(browser.Field("$addFeed\""));
            browser.Post(browser.Field("value=\"Add TextFiles\""));
            browser.Post(browser.Field("value=\"Add Announcements\""));
            return browser;
        }

        /// <summary>
        /// Creates a feed with both channels and caching on through the panel.
        /// </summary>
        internal static Browser Create(SiteFixture site, string name, string url)
        {
            Browser browser = OpenCreateForm(site);
            // requireCaching is posted as 'on', the value a checked box sends; the app-relative
            // channel URL comes back in the feed as an absolute link.
            browser.Post(browser.Field("$createBtn\""), browser.Field("$feedName\""), name, browser.Field("$feedDescription\""), name + " text",
                browser.Field("$feedUrl\""), url, browser.Field("$channelUrl\""), "~/Default.aspx", browser.Field("$requireCaching\""), "on");
            return browser;
        }

        /// <summary>
        /// Some messages reach the page HTML-encoded, so they are encoded the same way before the
        /// page is searched.
        /// </summary>
        private static string Encode(string text)
        {
            return WebUtility.HtmlEncode(text);
        }

        [Fact]
        public void CreatesAFeedServedFromBothChannels()
        {
            Browser browser = Create(site, "Created feed", "~/created.rss");
            Assert.Contains(Messages.FeedAddedSuccessfully, browser.Html);
            Assert.Contains("Created feed", browser.Html);
            // The title comes from the posted name, the welcome item from the News channel and the
            // maintenance item from the Announcements channel, which shows that both channels were
            // stored.
            string feed = browser.Get("created.rss");
            Assert.Contains("<title>Created feed</title>", feed);
            Assert.Contains("<link>" + site.Url + "Default.aspx</link>", feed);
            Assert.Contains("Welcome to the example site", feed);
            Assert.Contains("Maintenance on Sunday", feed);
        }

        [Fact]
        public void RefusesATakenUrlOrAFeedWithoutChannels()
        {
            // ~/news.rss belongs to the configured 'Site news' feed, so the create is refused and
            // the form stays open; cancelling shows a list without the rejected name.
            Browser browser = Create(site, "Taken feed", "~/news.rss");
            Assert.Contains(Encode(Messages.UrlTaken), browser.Html);
            browser.Post(browser.Field("$cancelBtn\""));
            Assert.DoesNotContain("Taken feed", browser.Html);

            // A form with a name and URL but no channel is refused as well.
            browser.Get("Admin.aspx");
            browser.Post(browser.Field("$addFeed\""));
            browser.Post(browser.Field("$createBtn\""), browser.Field("$feedName\""), "Empty feed", browser.Field("$feedUrl\""), "~/empty.rss");
            Assert.Contains(Encode(Messages.NoProviderSelected), browser.Html);
        }

        [Fact]
        public void ListsStoredFeedsWithTheirChannels()
        {
            Create(site, "Listed feed", "~/listed.rss");
            Browser browser = new Browser(site);
            string list = browser.Get("Admin.aspx");
            // Cutting the page at the feed's name keeps the asserts on this entry and the ones
            // after it; if the name is absent, IndexOf gives -1 and Substring throws.
            list = list.Substring(list.IndexOf("Listed feed"));
            Assert.Contains("~/listed.rss", list);
            Assert.Contains(">Text files</span>: <span>~/App_Data/News</span>", list);
            Assert.Contains(">Text files</span>: <span>~/App_Data/Announcements</span>", list);
            Assert.DoesNotContain(Messages.NoFeeds, list);
        }

        [Fact]
        public void UrlEditorWritesTheChannelUrl()
        {
            Browser browser = OpenCreateForm(site);
            // The URL editor opens with the current channel URL. OK writes the edited value back
            // to the channel URL field and closes the editor, so its field no longer exists.
            browser.Post(browser.Field("$selectPostUrl\""), browser.Field("$channelUrl\""), "~/old.aspx");
            Assert.Equal("~/old.aspx", browser.Value(browser.Field("$editor$url\"")));
            browser.Post(browser.Field("$editor$ok\""), browser.Field("$editor$url\""), "~/picked.aspx");
            Assert.Null(browser.Field("$editor$url\""));
            Assert.Equal("~/picked.aspx", browser.Value(browser.Field("$channelUrl\"")));
        }

        [Fact]
        public void EditsAFeedAndServesItAtOnce()
        {
            Browser browser = Create(site, "Edited feed", "~/before-edit.rss");
            Assert.Contains("Maintenance on Sunday", browser.Get("before-edit.rss"));
            browser.Get("Admin.aspx");
            browser.Post(browser.Field("$editFeed\"", "Edited feed"));
            Assert.Equal("~/before-edit.rss", browser.Value(browser.Field("$feedUrl\"")));
            // Dropping the Announcements channel and adding another TextFiles channel leaves two
            // channels on ~/App_Data/News.
            browser.Post(browser.Field("$remove\"", "~/App_Data/Announcements"));
            browser.Post(browser.Field("value=\"Add TextFiles\""));
            browser.Post(browser.Field("$createBtn\""), browser.Field("$feedName\""), "Renamed feed", browser.Field("$feedUrl\""), "~/after-edit.rss");
            Assert.Contains(Messages.FeedSavedSuccessfully, browser.Html);

            string feed = browser.Get("after-edit.rss");
            Assert.Contains("<title>Renamed feed</title>", feed);
            Assert.DoesNotContain("Maintenance on Sunday", feed);
            // Split gives one piece more than there are matches. The welcome item appears once per
            // News channel, so there are 3 pieces and 3 - 1 = 2.
            Assert.Equal(2, feed.Split(new string[] { "Welcome to the example site" }, 0).Length - 1);
            // The URL change moves the feed, so the old address answers 404.
            browser.Get("before-edit.rss");
            Assert.Equal(HttpStatusCode.NotFound, browser.Status);

            browser.Get("Admin.aspx");
            browser.Post(browser.Field("$editFeed\"", "Renamed feed"));
            // Posting only the name keeps the stored URL, and the new title is served at once.
            browser.Post(browser.Field("$createBtn\""), browser.Field("$feedName\""), "Renamed again");
            Assert.Contains("<title>Renamed again</title>", browser.Get("after-edit.rss"));
        }

        [Fact]
        public void DeletesAFeed()
        {
            Browser browser = Create(site, "Deleted feed", "~/deleted.rss");
            // This browser opens the edit form before the other one deletes the feed, which leaves
            // a form for a feed that is gone.
            Browser editor = new Browser(site);
            editor.Get("Admin.aspx");
            editor.Post(editor.Field("$editFeed\"", "Deleted feed"));
            browser.Post(browser.Field("$deleteFeed\"", "Deleted feed"));
            Assert.Contains(Messages.FeedDeletedSuccessfully, browser.Html);
            Assert.DoesNotContain("Deleted feed", browser.Html);
            browser.Get("deleted.rss");
            Assert.Equal(HttpStatusCode.NotFound, browser.Status);

            // Saving the stale form answers 200 without the saved message, and the URL stays 404,
            // so the save does not bring the feed back.
            editor.Post(editor.Field("$createBtn\""), editor.Field("$feedName\""), "Deleted feed");
            Assert.Equal(HttpStatusCode.OK, editor.Status);
            Assert.DoesNotContain(Messages.FeedSavedSuccessfully, editor.Html);
            editor.Get("deleted.rss");
            Assert.Equal(HttpStatusCode.NotFound, editor.Status);
        }

        [Fact]
        public void KeepsFeedsAcrossARestart()
        {
            Create(site, "Kept feed", "~/kept.rss");
            // After Restart the feed is still listed and served, so it is kept in storage and not
            // only in memory.
            site.Restart();
            Browser browser = new Browser(site);
            Assert.Contains("Kept feed", browser.Get("Admin.aspx"));
            Assert.Contains("<title>Kept feed</title>", browser.Get("kept.rss"));
        }
    }

    /// <summary>
    /// Outside the 'site' collection, IClassFixture gives this class its own SiteFixture, so feeds
    /// created by the collection's tests do not reach its panel.
    /// </summary>
    public class EmptyControlPanelTests : IClassFixture<SiteFixture>
    {
        private readonly SiteFixture site;

        public EmptyControlPanelTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void ShowsTheEmptyPanelWithItsCreateLink()
        {
            Browser browser = new Browser(site);
            Assert.Contains(Messages.NoFeeds, browser.Get("Admin.aspx"));
            browser.Post(browser.Field("$createNewEmpty\""));
            Assert.NotNull(browser.Field("$feedName\""));
        }
    }
}
