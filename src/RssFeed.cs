/*
 * Builds an RSS document in memory as channels and items and serializes it with XmlWriter. Write
 * picks the layout from Version: WriteRss produces the rss element forms 2.0, 0.92 and 0.91,
 * WriteRdf the RDF forms 1.0 and 0.90, and both use WriteText for the shared title, link and
 * description elements. Any other version throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Telerik.Rss
{
    /// <summary>
    /// A feed document: its channels, written in the format of its Version.
    /// </summary>
    public class RssFeed
    {
        /// <summary>
        /// Namespace bound to the rdf prefix in the RDF formats.
        /// </summary>
        private const string RdfNamespace = "http://www.w3.org/1999/02/22-rdf-syntax-ns#";

        private RssVersion version = RssVersion.Empty;
        private List<RssChannel> channels = new List<RssChannel>();

        /// <summary>
        /// Format the feed is written in; Empty writes RSS 2.0.
        /// </summary>
        public RssVersion Version
        {
            get { return version; }
            set { version = value; }
        }

        public List<RssChannel> Channels
        {
            get { return channels; }
        }

        /// <summary>
        /// Writes the feed as XML; the declaration names the writer's encoding.
        /// </summary>
        public void Write(TextWriter writer)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.Indent = true;
            // Disposing the XmlWriter flushes the XML into writer; CloseOutput is left false, so
            // writer stays open for the caller.
            using (XmlWriter xml = XmlWriter.Create(writer, settings))
            {
                xml.WriteStartDocument();
                switch (version)
                {
                    case RssVersion.Empty:
                    case RssVersion.RSS20:
                        WriteRss(xml, "2.0");
                        break;
                    case RssVersion.RSS091:
                        WriteRss(xml, "0.91");
                        break;
                    case RssVersion.RSS092:
                        WriteRss(xml, "0.92");
                        break;
                    case RssVersion.RSS10:
                        WriteRdf(xml, "http://purl.org/rss/1.0/");
                        break;
                    case RssVersion.RSS090:
                        WriteRdf(xml, "http://my.netscape.com/rdf/simple/0.9/");
                        break;
                    default:
                        // Any other RssVersion value throws before a root element is written.
                        throw new NotSupportedException("RSS version " + version + " cannot be written.");
                }
                xml.WriteEndDocument();
            }
        }

        private void WriteRss(XmlWriter xml, string versionText)
        {
            xml.WriteStartElement("rss");
            xml.WriteAttributeString("version", versionText);
            // All channels go into the one rss element, each closing before the next starts.
            foreach (RssChannel channel in channels)
            {
                xml.WriteStartElement("channel");
                WriteText(xml, channel.Title, channel.Link, channel.Description);
                foreach (RssItem item in channel.Items)
                {
                    xml.WriteStartElement("item");
                    WriteText(xml, item.Title, item.Link, item.Description);
                    // A PubDate left at MinValue is omitted; any other is converted to UTC, a
                    // Local or Unspecified Kind being treated as local time, and written in the
                    // RFC 1123 "r" form, which ends in GMT.
                    if (item.PubDate != DateTime.MinValue)
                        xml.WriteElementString("pubDate", item.PubDate.ToUniversalTime().ToString("r"));
                    xml.WriteEndElement();
                }
                xml.WriteEndElement();
            }
            xml.WriteEndElement();
        }

        /// <summary>
        /// RSS 1.0 and 0.90 are RDF: the items follow their channel, and 1.0 lists them in the
        /// channel's items sequence.
        /// </summary>
        private void WriteRdf(XmlWriter xml, string ns)
        {
            // The root is rdf:RDF; the xmlns attribute makes ns the default namespace, so channel
            // and item elements written in ns carry no prefix.
            xml.WriteStartElement("rdf", "RDF", RdfNamespace);
            xml.WriteAttributeString("xmlns", ns);
            foreach (RssChannel channel in channels)
            {
                xml.WriteStartElement("channel", ns);
                // Only 1.0 adds rdf:about; Convert.ToString turns a null link into an empty
                // string.
                if (version == RssVersion.RSS10)
                    xml.WriteAttributeString("about", RdfNamespace, Convert.ToString(channel.Link));
                WriteText(xml, channel.Title, channel.Link, channel.Description);
                if (version == RssVersion.RSS10)
                {
                    // The items and rdf:Seq elements list each item's link as an rdf:li resource,
                    // in the same order the item elements follow.
                    xml.WriteStartElement("items", ns);
                    xml.WriteStartElement("Seq", RdfNamespace);
                    foreach (RssItem item in channel.Items)
                    {
                        xml.WriteStartElement("li", RdfNamespace);
                        xml.WriteAttributeString("resource", RdfNamespace, Convert.ToString(item.Link));
                        xml.WriteEndElement();
                    }
                    xml.WriteEndElement();
                    xml.WriteEndElement();
                }
                // The channel element closes before its items, which are written as its siblings
                // under rdf:RDF.
                xml.WriteEndElement();
                foreach (RssItem item in channel.Items)
                {
                    xml.WriteStartElement("item", ns);
                    if (version == RssVersion.RSS10)
                        xml.WriteAttributeString("about", RdfNamespace, Convert.ToString(item.Link));
                    WriteText(xml, item.Title, item.Link, item.Description);
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();
        }

        private static void WriteText(XmlWriter xml, string title, Uri link, string description)
        {
            xml.WriteElementString("title", title);
            // A null link writes no link element, while title and description are always written.
            if (link != null)
                xml.WriteElementString("link", link.ToString());
            xml.WriteElementString("description", description);
        }
    }
}
