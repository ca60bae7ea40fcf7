/*
 * Exercises the photo album RSS extension by building categories with DateTime or string date
 * ranges and one or several photos. It then checks the element names, texts and order the album
 * exposes as channel and item extensions, and what clearing the link leaves behind.
 */
using System;
using Xunit;

namespace Telerik.Rss.Tests
{
    public class RssPhotoAlbumTests
    {
        private static readonly Uri Link = new Uri("http://example.org/album");

        /// <summary>
        /// Builds photo n dated 2026-01-n UTC and titled "Photo n", so n must be a valid January
        /// day; AssertCategory relies on those titles.
        /// </summary>
        private static RssPhotoAlbumCategoryPhoto Photo(int number)
        {
            return new RssPhotoAlbumCategoryPhoto(new DateTime(2026, 1, number, 0, 0, 0, DateTimeKind.Utc), "Photo " + number, new Uri("http://example.org/" + number + ".jpg"));
        }

        /// <summary>
        /// Checks one category's element list: name, description and date range come first, with
        /// the range's from and to texts as sub-elements. Exactly photos categoryPhoto elements
        /// follow, whose second sub-element holds "Photo 1", "Photo 2" and so on, so photos must
        /// have been added in that order.
        /// </summary>
        private static void AssertCategory(RssModuleItemCollection category, string from, string to, int photos)
        {
            string[] names = { "categoryName", "categoryDescription", "categoryDateRange" };
            for (int i = 0; i < names.Length; i++)
                Assert.Equal(names[i], category[i].Name);
            Assert.Equal("Trips", category[0].Text);
            Assert.Equal("Summer", category[1].Text);
            Assert.Equal("from", category[2].SubElements[0].Name);
            Assert.Equal(from, category[2].SubElements[0].Text);
            Assert.Equal(to, category[2].SubElements[1].Text);
            Assert.Equal(3 + photos, category.Count);
            for (int i = 0; i < photos; i++)
            {
                Assert.Equal("categoryPhoto", category[3 + i].Name);
                Assert.Equal("Photo " + (i + 1), category[3 + i].SubElements[1].Text);
            }
        }

        [Fact]
        public void HoldsLinkAndCategoriesInOrder()
        {
            DateTime from = new DateTime(2026, 6, 1, 8, 0, 0, DateTimeKind.Utc);
            DateTime to = new DateTime(2026, 8, 31, 8, 0, 0, DateTimeKind.Utc);
            RssPhotoAlbumCategoryPhotos photos = new RssPhotoAlbumCategoryPhotos();
            photos.Add(Photo(1));
            photos.Add(Photo(2));

            RssPhotoAlbum album = new RssPhotoAlbum(Link, new RssPhotoAlbumCategory("Trips", "Summer", from, to, Photo(1)));
            Assert.Equal("photoAlbum", album.NamespacePrefix);
            Assert.Equal(new Uri("http://xml.innothinx.com/photoAlbum"), album.NamespaceURL);
            Assert.Equal("link", album.ChannelExtensions[0].Name);
            Assert.Equal(Link, album.Link);
            // DateTime bounds are expected as RFC 1123 text in GMT; for example, 1 June 2026 08:00
            // UTC becomes "Mon, 01 Jun 2026 08:00:00 GMT".
            AssertCategory(album.ItemExtensions[0], "Mon, 01 Jun 2026 08:00:00 GMT", "Mon, 31 Aug 2026 08:00:00 GMT", 1);

            RssPhotoAlbumCategories categories = new RssPhotoAlbumCategories();
            categories.Add(new RssPhotoAlbumCategory("Trips", "Summer", from, to, photos));
            categories.Add(new RssPhotoAlbumCategory("Trips", "Summer", "June", "August", Photo(1)));
            categories.Add(new RssPhotoAlbumCategory("Trips", "Summer", "June", "August", photos));
            album = new RssPhotoAlbum(Link, categories);
            AssertCategory(album.ItemExtensions[0], "Mon, 01 Jun 2026 08:00:00 GMT", "Mon, 31 Aug 2026 08:00:00 GMT", 2);
            // String bounds come back unchanged, and each category keeps its position in
            // ItemExtensions.
            AssertCategory(album.ItemExtensions[1], "June", "August", 1);
            AssertCategory(album.ItemExtensions[2], "June", "August", 2);

            // After clearing, the link element stays as the first channel extension with empty
            // text, while the Link property reads null.
            album.Link = null;
            Assert.Equal("", album.ChannelExtensions[0].Text);
            Assert.Null(album.Link);
        }
    }
}
