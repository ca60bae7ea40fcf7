using System;
using System.Collections.Generic;

namespace Telerik.Rss
{
    /// <summary>
    /// An RSS extension: its namespace and the entries it adds to a channel and to its items.
    /// </summary>
    public abstract class RssModule
    {
        private string namespacePrefix;
        private Uri namespaceURL;
        private RssModuleItemCollection channelExtensions = new RssModuleItemCollection();
        private List<RssModuleItemCollection> itemExtensions = new List<RssModuleItemCollection>();

        public string NamespacePrefix
        {
            get { return namespacePrefix; }
            set { namespacePrefix = value; }
        }

        public Uri NamespaceURL
        {
            get { return namespaceURL; }
            set { namespaceURL = value; }
        }

        public RssModuleItemCollection ChannelExtensions
        {
            get { return channelExtensions; }
        }

        public List<RssModuleItemCollection> ItemExtensions
        {
            get { return itemExtensions; }
        }
    }

    /// <summary>
    /// One element of an extension, with the elements nested in it.
    /// </summary>
    public class RssModuleItem
    {
        private string name;
        private bool isRequired;
        private string text;
        private RssModuleItemCollection subElements;

        public RssModuleItem(string name, bool required, string text)
            : this(name, required, text, new RssModuleItemCollection())
        {
        }

        public RssModuleItem(string name, bool required, string text, RssModuleItemCollection subElements)
        {
            this.name = name;
            this.isRequired = required;
            this.text = text;
            this.subElements = subElements;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsRequired
        {
            get { return isRequired; }
        }

        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        public RssModuleItemCollection SubElements
        {
            get { return subElements; }
        }
    }

    /// <summary>
    /// Extension elements in order.
    /// </summary>
    public class RssModuleItemCollection : List<RssModuleItem>
    {
    }

    /// <summary>
    /// Stand-in values for missing ones.
    /// </summary>
    public static class RssDefault
    {
        /// <summary>
        /// The value that stands for a missing URI.
        /// </summary>
        public static readonly Uri Uri = new Uri("about:blank");

        public static string Check(string value)
        {
            return value == null ? "" : value;
        }

        public static Uri Check(Uri value)
        {
            return value == null ? Uri : value;
        }
    }
}
