/*
 * Serializable set of cloud notification protocols, with Empty and NotSupported markers.
 */
using System;

namespace Telerik.Rss
{
    [Serializable]
    public enum RssCloudProtocol
    {
        Empty,
        NotSupported,
        XmlRpc,
        Soap,
        HttpPost
    }
}
