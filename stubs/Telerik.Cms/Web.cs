// Stand-in for the CMS host: its control panel base, toolbox entry and URL helper.
using System;
using System.Web;
using System.Web.UI.WebControls;

namespace Telerik.Web
{
    /// <summary>
    /// Base of a module's admin panel.
    /// </summary>
    public abstract class ControlPanelBase : CompositeControl
    {
        protected string tlt;

        /// <summary>
        /// Title the host shows above the panel.
        /// </summary>
        public virtual string Title
        {
            get { return tlt; }
            set { tlt = value; }
        }
    }

    /// <summary>
    /// A control editors can drop onto pages.
    /// </summary>
    public class ToolboxItem
    {
        private Type controlType;
        private string displayName;
        private string description;

        public ToolboxItem(Type controlType)
        {
            this.controlType = controlType;
        }

        public Type ControlType
        {
            get { return controlType; }
        }

        public string DisplayName
        {
            get { return displayName; }
            set { displayName = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }
    }

    /// <summary>
    /// URL helpers.
    /// </summary>
    public static class UrlPath
    {
        /// <summary>
        /// An app-relative or absolute path as an absolute URL on the current request's host.
        /// </summary>
        public static string ResolveAbsoluteUrl(string url)
        {
            if (Uri.IsWellFormedUriString(url, UriKind.Absolute))
                return url;
            if (url.StartsWith("~"))
                url = VirtualPathUtility.ToAbsolute(url);
            return new Uri(HttpContext.Current.Request.Url, url).ToString();
        }
    }
}
