/*
 * Names the three modes: feed list, create form and edit form.
 */
namespace Telerik.Rss.WebControls
{
    public enum DisplayMode
    {
        AllFeeds,
        CreateFeed,
        EditFeed
    }
}
