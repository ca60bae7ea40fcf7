/*
 * Serializable choices for how much of a page an item syndicates.
 */
using System;

namespace Telerik.Rss
{
    [Serializable]
    public enum PageSyndicationType
    {
        Full,
        TitleAndUrl,
        TitleAndDescription,
        TitleOnly
    }
}
