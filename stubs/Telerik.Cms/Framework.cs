// Stand-in for the CMS host: template loading, the cache settings editor and the RSS control contracts.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Telerik.Caching;

namespace Telerik.Framework.Web
{
    /// <summary>
    /// Control helpers.
    /// </summary>
    public static class ControlUtils
    {
        /// <summary>
        /// The template at path when that file exists, else a new default template.
        /// </summary>
        public static ITemplate GetTemplate<TDefault>(string path) where TDefault : ITemplate, new()
        {
            HttpContext context = HttpContext.Current;
            if (context != null && context.Handler is Page && File.Exists(context.Server.MapPath(path)))
                return ((Page)context.Handler).LoadTemplate(path);
            return new TDefault();
        }
    }
}

namespace Telerik.Framework.Web.UI
{
    /// <summary>
    /// Edits whether an item is cached and for how many seconds.
    /// </summary>
    public class CacheSettingsControl : Control, INamingContainer
    {
        private CheckBox requireCaching = new CheckBox();
        private TextBox duration = new TextBox();

        public CacheSettingsControl()
        {
            requireCaching.ID = "requireCaching";
            requireCaching.Text = "Cache the feed for (seconds)";
            duration.ID = "duration";
            duration.Text = "60";
            Controls.Add(requireCaching);
            Controls.Add(duration);
        }

        public void SetCacheSettings(CachingManager cache, bool requireCaching, ICacheSettings settings)
        {
            this.requireCaching.Checked = requireCaching;
            if (settings != null)
                duration.Text = settings.Duration.TotalSeconds.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Whether caching is on; settings gets the duration either way.
        /// </summary>
        public bool GetRequireCaching(out ICacheSettings settings)
        {
            settings = new CacheSettings(TimeSpan.FromSeconds(double.Parse(duration.Text, CultureInfo.InvariantCulture)));
            return requireCaching.Checked;
        }
    }
}

namespace Telerik.Framework.Rss
{
    /// <summary>
    /// Edits a channel provider's settings.
    /// </summary>
    public interface IRssSettingsControl
    {
        IDictionary<string, string> SaveSettings();
        void InitializeSettings(IDictionary<string, string> settings);
    }

    /// <summary>
    /// Shows a channel provider's settings.
    /// </summary>
    public interface IRssViewControl
    {
        void InitializeSettings(IDictionary<string, string> settings);
    }
}
