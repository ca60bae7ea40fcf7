using System;

namespace Telerik.Rss
{
    /// <summary>
    /// Represents the Feedroller Photo Album RSS extension as described here: http://feedroller.com/blog/index.php?item_id=65
    /// </summary>
    public sealed class RssPhotoAlbumCategory : RssModuleItemCollection
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RssPhotoAlbumCategory"/> class
        /// using Photo Albums 1.0.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhoto">The category photo.</param>
        public RssPhotoAlbumCategory(string categoryName, string categoryDescription, DateTime categoryDateFrom, DateTime categoryDateTo, RssPhotoAlbumCategoryPhoto categoryPhoto)
        {
            // Each constructor delegates to the private Add overload that matches its argument
            // types.
            this.Add(
                categoryName, 
                categoryDescription, 
                categoryDateFrom,
                categoryDateTo, 
                categoryPhoto);
        }

        /// <summary>
        /// Adds the specified category name.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhoto">The category photo.</param>
        private int Add(string categoryName, string categoryDescription, DateTime categoryDateFrom, DateTime categoryDateTo, RssPhotoAlbumCategoryPhoto categoryPhoto)
        {
            // Holds the from and to values, which are nested under the categoryDateRange entry
            // rather than added to this collection directly.
            RssModuleItemCollection items = new RssModuleItemCollection();
            // The "r" format does not convert time zones itself, so the value is made UTC first.
            // For example, local 14:30 at UTC+2 is written as 12:30:00 GMT. A DateTime of
            // unspecified kind is treated as local by ToUniversalTime.
            items.Add(new RssModuleItem("from", true, RssDefault.Check(categoryDateFrom.ToUniversalTime().ToString("r"))));
            items.Add(new RssModuleItem("to", true, RssDefault.Check(categoryDateTo.ToUniversalTime().ToString("r"))));
            // The order of these Add calls fixes the order of entries in the collection: name,
            // description, date range, then photo.
            this.Add(new RssModuleItem("categoryName", true, RssDefault.Check(categoryName)));
            this.Add(new RssModuleItem("categoryDescription", true, RssDefault.Check(categoryDescription)));
            // The value is empty because the content is carried by the nested from/to collection.
            this.Add(new RssModuleItem("categoryDateRange", true, "", items));
            // The single photo is attached as the sub-collection of one categoryPhoto entry.
            this.Add(new RssModuleItem("categoryPhoto", true, "", categoryPhoto));

            return -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RssPhotoAlbumCategory"/> class
        /// using Photo Albums 1.0.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhoto">The category photo.</param>
        public RssPhotoAlbumCategory(string categoryName, string categoryDescription, string categoryDateFrom, string categoryDateTo, RssPhotoAlbumCategoryPhoto categoryPhoto)
        {
            this.Add(
                categoryName,
                categoryDescription,
                categoryDateFrom,
                categoryDateTo,
                categoryPhoto);
        }

        /// <summary>
        /// Adds the specified category name.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhoto">The category photo.</param>
        private int Add(string categoryName, string categoryDescription, string categoryDateFrom, string categoryDateTo, RssPhotoAlbumCategoryPhoto categoryPhoto)
        {
            RssModuleItemCollection items = new RssModuleItemCollection();
            // The string overloads store the dates exactly as given, with no parsing or UTC
            // conversion. Callers must supply them already in the intended format.
            items.Add(new RssModuleItem("from", true, RssDefault.Check(categoryDateFrom)));
            items.Add(new RssModuleItem("to", true, RssDefault.Check(categoryDateTo)));
            this.Add(new RssModuleItem("categoryName", true, RssDefault.Check(categoryName)));
            this.Add(new RssModuleItem("categoryDescription", true, RssDefault.Check(categoryDescription)));
            this.Add(new RssModuleItem("categoryDateRange", true, "", items));
            this.Add(new RssModuleItem("categoryPhoto", true, "", categoryPhoto));

            return -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RssPhotoAlbumCategory"/> class
        /// using Photo Albums 1.0.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhotos">The category photos.</param>
        public RssPhotoAlbumCategory(string categoryName, string categoryDescription, DateTime categoryDateFrom, DateTime categoryDateTo, RssPhotoAlbumCategoryPhotos categoryPhotos)
        {
            this.Add(
                categoryName,
                categoryDescription,
                categoryDateFrom,
                categoryDateTo,
                categoryPhotos);
        }

        /// <summary>
        /// Adds the specified category name.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhotos">The category photos.</param>
        private int Add(string categoryName, string categoryDescription, DateTime categoryDateFrom, DateTime categoryDateTo, RssPhotoAlbumCategoryPhotos categoryPhotos)
        {
            RssModuleItemCollection items = new RssModuleItemCollection();
            items.Add(new RssModuleItem("from", true, RssDefault.Check(categoryDateFrom.ToUniversalTime().ToString("r"))));
            items.Add(new RssModuleItem("to", true, RssDefault.Check(categoryDateTo.ToUniversalTime().ToString("r"))));
            this.Add(new RssModuleItem("categoryName", true, RssDefault.Check(categoryName)));
            this.Add(new RssModuleItem("categoryDescription", true, RssDefault.Check(categoryDescription)));
            this.Add(new RssModuleItem("categoryDateRange", true, "", items));

            // Each photo gets its own categoryPhoto entry, in enumeration order. An empty
            // collection adds none, while name, description and date range are still added.
            foreach (RssPhotoAlbumCategoryPhoto categoryPhoto in categoryPhotos)
            {
                this.Add(new RssModuleItem("categoryPhoto", true, "", categoryPhoto));
            }

            return -1;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RssPhotoAlbumCategory"/> class
        /// using Photo Albums 1.0.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhotos">The category photos.</param>
        public RssPhotoAlbumCategory(string categoryName, string categoryDescription, string categoryDateFrom, string categoryDateTo, RssPhotoAlbumCategoryPhotos categoryPhotos)
        {
            this.Add(
                categoryName,
                categoryDescription,
                categoryDateFrom,
                categoryDateTo,
                categoryPhotos);
        }

        /// <summary>
        /// Adds the specified category name.
        /// </summary>
        /// <param name="categoryName">The category name.</param>
        /// <param name="categoryDescription">The category description.</param>
        /// <param name="categoryDateFrom">The category date from.</param>
        /// <param name="categoryDateTo">The category date to.</param>
        /// <param name="categoryPhotos">The category photos.</param>
        private int Add(string categoryName, string categoryDescription, string categoryDateFrom, string categoryDateTo, RssPhotoAlbumCategoryPhotos categoryPhotos)
        {
            RssModuleItemCollection items = new RssModuleItemCollection();
            // Dates are stored verbatim here as well, as in the other string overload.
            items.Add(new RssModuleItem("from", true, RssDefault.Check(categoryDateFrom)));
            items.Add(new RssModuleItem("to", true, RssDefault.Check(categoryDateTo)));
            this.Add(new RssModuleItem("categoryName", true, RssDefault.Check(categoryName)));
            this.Add(new RssModuleItem("categoryDescription", true, RssDefault.Check(categoryDescription)));
            this.Add(new RssModuleItem("categoryDateRange", true, "", items));

            foreach (RssPhotoAlbumCategoryPhoto categoryPhoto in categoryPhotos)
            {
                this.Add(new RssModuleItem("categoryPhoto", true, "", categoryPhoto));
            }

            return -1;
        }
    }
}
