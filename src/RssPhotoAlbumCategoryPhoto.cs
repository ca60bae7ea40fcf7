using System;
using System.Collections.Generic;

namespace Telerik.Rss
{
    /// <summary>
    /// One photo of a photo album category.
    /// </summary>
    public sealed class RssPhotoAlbumCategoryPhoto : RssModuleItemCollection
    {
        public RssPhotoAlbumCategoryPhoto(DateTime photoDate, string photoDescription, Uri photoLink)
        {
            this.Add(new RssModuleItem("photoDate", true, RssDefault.Check(photoDate.ToUniversalTime().ToString("r"))));
            this.Add(new RssModuleItem("photoDescription", false, RssDefault.Check(photoDescription)));
            this.Add(new RssModuleItem("photoLink", true, RssDefault.Check(photoLink).ToString()));
        }
    }

    /// <summary>
    /// The photos of a category.
    /// </summary>
    public class RssPhotoAlbumCategoryPhotos : List<RssPhotoAlbumCategoryPhoto>
    {
    }

    /// <summary>
    /// The categories of a photo album.
    /// </summary>
    public class RssPhotoAlbumCategories : List<RssPhotoAlbumCategory>
    {
    }
}
