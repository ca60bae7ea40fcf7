/*
 * Serializable levels of item detail: full, summary or title only.
 */
using System;

namespace Telerik.Rss
{
    [Serializable]
    public enum SyndicationType
    {
        Full,
        Summary,
        TitleOnly
    }
}
