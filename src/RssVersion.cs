/*
 * Serializable list of RSS versions, plus Empty and NotSupported values.
 */
using System;

namespace Telerik.Rss
{
    [Serializable]
    public enum RssVersion
    {
        Empty,
        NotSupported,
        RSS090,
        RSS091,
        RSS092,
        RSS10,
        RSS20
    }
}
