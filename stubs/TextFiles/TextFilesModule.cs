// Stand-in for a CMS content module: it contributes one RSS channel provider, whose items are the
// text files of a folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Collections.Specialized;
using System.Web.Caching;
using System.Web.Hosting;
using System.Web.UI.WebControls;
using Telerik;
using Telerik.Caching;
using Telerik.Framework.Rss;
using Telerik.Rss;

namespace TextFiles
{
    /// <summary>
    /// The module, registered by the host at start.
    /// </summary>
    public class TextFilesModule : IModule, IRssProviderModule
    {
        public string Name
        {
            get { return "Text files"; }
        }

        public RssProviderInfo[] GetRssProviders()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            settings["folder"] = TextFilesRssProvider.DefaultFolder;
            return new RssProviderInfo[] {
                new RssProviderInfo("TextFiles", typeof(TextFilesRssProvider).AssemblyQualifiedName,
                    typeof(FolderSettingsControl).AssemblyQualifiedName, typeof(FolderViewControl).AssemblyQualifiedName,
                    settings, "Items from the text files of a folder") };
        }
    }

    /// <summary>
    /// One item per text file of the folder in the "folder" setting: title = first line,
    /// description = the rest, pubDate = the file's time, newest first.
    /// </summary>
    public class TextFilesRssProvider : IRssProvider, ICacheableObject
    {
        public const string DefaultFolder = "~/App_Data/News";

        private string folder = DefaultFolder;

        public string Name
        {
            get { return "TextFiles"; }
        }

        public string Description
        {
            get { return "Items from the text files of " + folder; }
        }

        public void Initialize(IDictionary<string, string> settings)
        {
            settings.TryGetValue("folder", out folder);
        }

        private string Path
        {
            get
            {
                if (HostingEnvironment.IsHosted)
                    return HostingEnvironment.MapPath(folder);
                return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder.TrimStart('~', '/'));
            }
        }

        public IList<RssItem> GetRssItems(NameValueCollection query)
        {
            List<FileInfo> files = new List<FileInfo>(new DirectoryInfo(Path).GetFiles("*.txt"));
            files.Sort(delegate(FileInfo x, FileInfo y) { return y.LastWriteTimeUtc.CompareTo(x.LastWriteTimeUtc); });
            List<RssItem> items = new List<RssItem>();
            foreach (FileInfo file in files)
            {
                string[] lines = File.ReadAllText(file.FullName).Split(new char[] { '\n' }, 2);
                RssItem item = new RssItem();
                item.Title = lines[0].Trim();
                item.Description = lines.Length > 1 ? lines[1].Trim() : "";
                item.PubDate = file.LastWriteTimeUtc;
                items.Add(item);
            }
            return items;
        }

        public CacheDependency[] GetDependencies()
        {
            return new CacheDependency[] { new CacheDependency(Path) };
        }
    }

    /// <summary>
    /// Edits the folder setting.
    /// </summary>
    public class FolderSettingsControl : TextBox, IRssSettingsControl
    {
        public IDictionary<string, string> SaveSettings()
        {
            Dictionary<string, string> settings = new Dictionary<string, string>();
            settings["folder"] = Text;
            return settings;
        }

        public void InitializeSettings(IDictionary<string, string> settings)
        {
            Text = settings["folder"];
        }
    }

    /// <summary>
    /// Shows the folder setting.
    /// </summary>
    public class FolderViewControl : Label, IRssViewControl
    {
        public void InitializeSettings(IDictionary<string, string> settings)
        {
            Text = settings["folder"];
        }
    }
}
