/*
 * Writes a fixed two-item channel with RssFeed in each RssVersion and reads the output back as XML
 * to check each version's layout. Versions 0.91, 0.92 and 2.0 get an rss root. Versions 0.90 and
 * 1.0 get an RDF root with namespaced items. NotSupported throws.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Xunit;

namespace Telerik.Rss.Tests
{
    public class RssFeedTests
    {
        /// <summary>
        /// StringWriter reports UTF-16; reporting UTF-8 instead makes the XML declaration written
        /// through it say utf-8, which the test checks.
        /// </summary>
        private class Utf8Writer : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        private static XmlDocument Write(RssVersion version, out string text)
        {
            RssFeed feed = new RssFeed();
            feed.Version = version;
            RssChannel channel = new RssChannel();
            channel.Title = "News";
            channel.Link = new Uri("http://example.org/");
            channel.Description = "All news";
            for (int i = 1; i <= 2; i++)
            {
                RssItem item = new RssItem();
                item.Title = "Item " + i;
                item.Link = new Uri("http://example.org/" + i);
                item.Description = "Text " + i;
                // Only the first item gets a date, so both a written pubDate and a missing one are
                // covered.
                if (i == 1)
                    item.PubDate = new DateTime(2026, 12, 1, 10, 30, 0, DateTimeKind.Utc);
                channel.Items.Add(item);
            }
            feed.Channels.Add(channel);
            // The written text is parsed afterwards, so malformed XML fails the test before any
            // assert runs.
            Utf8Writer writer = new Utf8Writer();
            feed.Write(writer);
            text = writer.ToString();
            XmlDocument document = new XmlDocument();
            document.LoadXml(text);
            return document;
        }

        /// <summary>
        /// RssVersion.Empty is written as version 2.0, the same as RSS20.
        /// </summary>
        [Theory]
        [InlineData(RssVersion.RSS20, "2.0")]
        [InlineData(RssVersion.RSS091, "0.91")]
        [InlineData(RssVersion.RSS092, "0.92")]
        [InlineData(RssVersion.Empty, "2.0")]
        public void WritesRssInItsVersion(RssVersion version, string expected)
        {
            string text;
            XmlDocument document = Write(version, out text);
            Assert.Contains("encoding=\"utf-8\"", text);
            Assert.Equal(expected, document.SelectSingleNode("/rss/@version").Value);
            Assert.Equal("News", document.SelectSingleNode("/rss/channel/title").InnerText);
            Assert.Equal("http://example.org/", document.SelectSingleNode("/rss/channel/link").InnerText);
            Assert.Equal("All news", document.SelectSingleNode("/rss/channel/description").InnerText);
            XmlNodeList items = document.SelectNodes("/rss/channel/item");
            Assert.Equal(2, items.Count);
            Assert.Equal("Item 2", items[1].SelectSingleNode("title").InnerText);
            Assert.Equal("http://example.org/2", items[1].SelectSingleNode("link").InnerText);
            Assert.Equal("Text 2", items[1].SelectSingleNode("description").InnerText);
            // PubDate is written in RFC 822 form with GMT, and item 2, which has no date, gets no
            // pubDate element.
            Assert.Equal("Tue, 01 Dec 2026 10:30:00 GMT", items[0].SelectSingleNode("pubDate").InnerText);
            Assert.Null(items[1].SelectSingleNode("pubDate"));
        }

        [Theory]
        [InlineData(RssVersion.RSS10, "http://purl.org/rss/1.0/")]
        [InlineData(RssVersion.RSS090, "http://my.netscape.com/rdf/simple/0.9/")]
        public void WritesRdfVersions(RssVersion version, string ns)
        {
            string text;
            XmlDocument document = Write(version, out text);
            // In RDF output the channel and the items are siblings under the root, in the
            // version's namespace, so each path needs both prefixes.
            XmlNamespaceManager names = new XmlNamespaceManager(document.NameTable);
            names.AddNamespace("rdf", "http://www.w3.org/1999/02/22-rdf-syntax-ns#");
            names.AddNamespace("r", ns);
            Assert.NotNull(document.SelectSingleNode("/rdf:RDF", names));
            Assert.Equal("News", document.SelectSingleNode("/rdf:RDF/r:channel/r:title", names).InnerText);
            Assert.Equal(2, document.SelectNodes("/rdf:RDF/r:item", names).Count);
            Assert.Equal("Item 1", document.SelectSingleNode("/rdf:RDF/r:item/r:title", names).InnerText);
        }

        [Fact]
        public void NotSupportedVersionThrows()
        {
            string text;
            // NotSupported has no layout, and writing it throws instead of producing output.
            Assert.Throws<NotSupportedException>(delegate { Write(RssVersion.NotSupported, out text); });
        }
    }
}
