/*
 * Checks the controls that pages use against the shared test site: the feed link control, the feed
 * selector page and the toolbox entry.
 */
using System.IO;
using System.Text.RegularExpressions;
using Telerik.Rss.Resources;
using Xunit;

namespace Telerik.Rss.Tests
{
    [Collection("site")]
    public class PageControlsTests
    {
        private readonly SiteFixture site;

        public PageControlsTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void FeedLinkAnnouncesARegisteredFeedOnly()
        {
            Browser browser = new Browser(site);
            string page = browser.Get("Default.aspx");
            // A registered feed gives an alternate link in the head, titled with the feed's name
            // and with an href from the site root. It also gives an anchor labelled with the name
            // and '(RSS)'.
            Assert.Contains("<link rel=\"alternate\" type=\"application/rss+xml\" href=\"/news.rss\" title=\"Site news\" />", page);
            Assert.Contains("href=\"news.rss\">Site news (RSS)</a>", page);

            // A page written at run time points a feed control at a URL that no feed has. It
            // renders only its anchor with the given text and no link element.
            File.WriteAllText(Path.Combine(site.Root, "Unregistered.aspx"), "<%@ Page Language=\"C#\" %><html><head runat=\"server\"></head>" +
                "<body><rss:RssFeed runat=\"server\" NavigateUrl=\"~/unregistered.rss\" Text=\"None\" /></body></html>");
            page = browser.Get("Unregistered.aspx");
            Assert.Contains("href=\"unregistered.rss\">None</a>", page);
            Assert.DoesNotContain("<link", page);
        }

        [Fact]
        public void SelectorHandsBackTheSelectedFeedOrTheCurrentValueOnCancel()
        {
            ControlPanelTests.Create(site, "Selectable feed", "~/selectable.rss");
            Browser browser = new Browser(site);
            string page = browser.Get("Selector.aspx");
            // Matches each selector row that posts back a Select$n command, with apostrophes raw
            // or as &#39;. Group 2 captures the postback target and group 3 the argument, which
            // the post below sends as a click on that row.
            MatchCollection rows = Regex.Matches(page, "<tr>((?!</tr>).)*__doPostBack\\((?:'|&#39;)([^'&]+)(?:'|&#39;),(?:'|&#39;)(Select\\$\\d+)((?!</tr>).)*</tr>", RegexOptions.Singleline);
            Match row = null;
            foreach (Match candidate in rows)
            {
                if (candidate.Value.Contains("Selectable feed"))
                    row = candidate;
            }
            Assert.Contains(">Selectable feed text</", row.Value);
            // The selector has as many rows as the admin panel has edit controls, one per stored
            // feed.
            Assert.Equal(Regex.Matches(new Browser(site).Get("Admin.aspx"), "\\$editFeed\"").Count, rows.Count);

            browser.Post(null, "__EVENTTARGET", row.Groups[2].Value, "__EVENTARGUMENT", row.Groups[3].Value);
            
            Assert.Contains("Chosen feed: ~/selectable.rss", browser.Html);
            browser.Post(browser.Field("$cancelButton\""));
            Assert.Contains("Chosen feed: ~/selectable.rss", browser.Html);
            Assert.Matches(new Regex("<tr class=\"selected\">((?!</tr>).)*Selectable feed", RegexOptions.Singleline), browser.Html);
        }

        [Fact]
        public void ToolboxItemNamesTheFeedControl()
        {
            WebControls.RssFeedToolboxItem item = new WebControls.RssFeedToolboxItem();
            Assert.Equal(typeof(WebControls.RssFeed), item.ControlType);
            Assert.Equal(Messages.RssFeed_DisplayName, item.DisplayName);
            Assert.Equal(Messages.RssFeed_Description, item.Description);
        }
    }
}
