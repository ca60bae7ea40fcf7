// Stand-in for the CMS host: the provider manager, module contract and module registry that the
// host gives its modules. Only the members Telerik.Rss calls.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Configuration.Provider;
using Telerik.Utilities;

namespace Telerik
{
    /// <summary>
    /// Builds the providers named in a module's configuration once per module name and application
    /// domain, so every manager instance of that module shares the same provider objects.
    /// </summary>
    public abstract class ManagerBase<T> where T : ProviderBase
    {
        private static Dictionary<string, IDictionary<string, T>> modules = new Dictionary<string, IDictionary<string, T>>();
        private string providerName;

        protected ManagerBase()
        {
        }

        protected ManagerBase(string providerName)
        {
            this.providerName = providerName;
        }

        /// <summary>
        /// Name of the provider used when none is given.
        /// </summary>
        public abstract string DefaultProvider { get; }

        /// <summary>
        /// Name that keys this module's providers.
        /// </summary>
        public abstract string ModuleName { get; }

        /// <summary>
        /// The configured providers.
        /// </summary>
        protected abstract ProviderSettingsCollection ProvidersSettings { get; }

        /// <summary>
        /// The provider named at construction, else the default one.
        /// </summary>
        public T Provider
        {
            get
            {
                string name = String.IsNullOrEmpty(providerName) ? DefaultProvider : providerName;
                return GetProviders()[name];
            }
        }

        /// <summary>
        /// All providers of this module, by name.
        /// </summary>
        public IDictionary<string, T> GetProviders()
        {
            lock (modules)
            {
                IDictionary<string, T> providers;
                if (!modules.TryGetValue(ModuleName, out providers))
                {
                    providers = new Dictionary<string, T>();
                    foreach (ProviderSettings settings in ProvidersSettings)
                    {
                        T provider = (T)Activator.CreateInstance(TypeResolutionService.ResolveType(settings.Type, true));
                        provider.Initialize(settings.Name, new NameValueCollection(settings.Parameters));
                        providers.Add(settings.Name, provider);
                    }
                    modules.Add(ModuleName, providers);
                }
                return providers;
            }
        }
    }

    /// <summary>
    /// A module installed in the host.
    /// </summary>
    public interface IModule
    {
        string Name { get; }
    }

    /// <summary>
    /// The host's registry of installed modules, filled by its start code.
    /// </summary>
    public static class ModuleManager
    {
        private static Dictionary<string, IModule> webModules = new Dictionary<string, IModule>();

        /// <summary>
        /// Installed modules by name.
        /// </summary>
        public static IDictionary<string, IModule> WebModules
        {
            get { return webModules; }
        }
    }
}

namespace Telerik.Framework
{
    /// <summary>
    /// A service the host starts with the application.
    /// </summary>
    public interface IService
    {
        void Initialize();
    }
}
