/*
 * Describes a channel with a fixed ID, editable name, settings control, client type and a string
 * settings dictionary.
 */
using System;
using System.Collections.Generic;

namespace Telerik.Rss
{
    public interface IRssChannel
    {
        Guid ID { get; }
        string Name { get; set; }
        string SettingsControl { get; set; }
        Type ClientType { get; set; }

        IDictionary<string, string> Settings { get; }
    }
}
