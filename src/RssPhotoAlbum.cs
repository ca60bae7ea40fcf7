/*
 * Builds a photo album RSS module: each constructor sets the namespace prefix and URL, stores the
 * link as the first channel extension, and adds one or more category collections as item
 * extensions. Link reads and writes that first channel extension, so it relies on the constructors
 * having added it there.
 */
namespace Telerik.Rss
{
    using System;

    public sealed class RssPhotoAlbum : RssModule
    {
        public RssPhotoAlbum(Uri link, RssPhotoAlbumCategory photoAlbumCategory)
        {
            NamespacePrefix = "photoAlbum";
            NamespaceURL = new Uri("http://xml.innothinx.com/photoAlbum");

            ChannelExtensions.Add(new RssModuleItem("link", true, RssDefault.Check(link).ToString()));

            ItemExtensions.Add(photoAlbumCategory);
        }

        public RssPhotoAlbum(Uri link, RssPhotoAlbumCategories photoAlbumCategories)
        {
            NamespacePrefix = "photoAlbum";
            NamespaceURL = new Uri("http://xml.innothinx.com/photoAlbum");

            ChannelExtensions.Add(new RssModuleItem("link", true, RssDefault.Check(link).ToString()));

            foreach (RssModuleItemCollection photoAlbumCategory in photoAlbumCategories)
            {
                ItemExtensions.Add(photoAlbumCategory);
            }
        }

        public Uri Link
        {
            // Text that checks out as empty reads back as null instead of being parsed into a Uri.
            get { return RssDefault.Check(ChannelExtensions[0].Text) == "" ? null : new Uri(ChannelExtensions[0].Text); }
            set { ChannelExtensions[0].Text = RssDefault.Check(value) == RssDefault.Uri ? "" : value.ToString(); }
        }
    }
}
