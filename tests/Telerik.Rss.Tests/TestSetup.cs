using System;
using Telerik.Rss.Configuration;

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class ModuleInitializerAttribute : Attribute
    {
    }
}

namespace Telerik.Rss.Tests
{
    internal static class TestSetup
    {
        /// <summary>
        /// Outside a web host, Mono's System.Web hides the test assembly's App.config once it is
        /// loaded, so the module's section is read first, as a site reads it at start. The
        /// application's virtual path is "/", so app-relative URLs resolve as on a site's root.
        /// </summary>
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void ReadConfiguration()
        {
            RssConfigurationSection section = ConfigHelper.Handler;
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
        }
    }
}
