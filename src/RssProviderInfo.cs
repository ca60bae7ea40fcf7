using System;
using System.Collections.Generic;
using Telerik.Utilities;

namespace Telerik.Rss
{
    /// <summary>
    /// A registered channel provider: its type, default settings and the controls that edit and
    /// show its settings.
    /// </summary>
    public class RssProviderInfo
    {
        private string name;
        private Type clientType;
        private string settingsControl;
        private string viewSettingsControl;
        private IDictionary<string, string> settings;
        private string description;

        public RssProviderInfo(string name, string typeName, string settingsControl, string viewSettingsControl, IDictionary<string, string> settings, string description)
        {
            this.name = name;
            this.clientType = TypeResolutionService.ResolveType(typeName, true);
            this.settingsControl = settingsControl;
            this.viewSettingsControl = viewSettingsControl;
            this.settings = settings;
            this.description = description;
        }

        public string Name
        {
            get { return name; }
        }

        /// <summary>
        /// The IRssProvider type that gives the channel's items.
        /// </summary>
        public Type ClientType
        {
            get { return clientType; }
        }

        /// <summary>
        /// An .ascx path or a type name of the IRssSettingsControl that edits the settings.
        /// </summary>
        public string SettingsControl
        {
            get { return settingsControl; }
        }

        /// <summary>
        /// An .ascx path or a type name of the IRssViewControl that shows the settings.
        /// </summary>
        public string ViewSettingsControl
        {
            get { return viewSettingsControl; }
        }

        /// <summary>
        /// The settings a new channel starts with.
        /// </summary>
        public IDictionary<string, string> Settings
        {
            get { return settings; }
        }

        public string Description
        {
            get { return description; }
        }
    }
}
