using System.Web.UI;

[assembly: WebResource("Telerik.Rss.Resources.Rss.js", "text/javascript")]
