<%@ Application Language="C#" %>
<script runat="server">
    // The host's start: registers the installed modules, then starts the RSS service.
    void Application_Start(object sender, EventArgs e)
    {
        Telerik.IModule module = new TextFiles.TextFilesModule();
        Telerik.ModuleManager.WebModules.Add(module.Name, module);
        new Telerik.Rss.RssProviderService().Initialize();
    }
</script>
