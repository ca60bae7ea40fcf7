// Stand-in for the CMS host: its type resolution and reflection helpers.
using System;
using System.ComponentModel;
using System.Reflection;

namespace Telerik.Utilities
{
    /// <summary>
    /// Resolves type names against every assembly loaded in the application domain.
    /// </summary>
    public static class TypeResolutionService
    {
        public static Type ResolveType(string typeName)
        {
            return ResolveType(typeName, false);
        }

        public static Type ResolveType(string typeName, bool throwOnError)
        {
            Type type = Type.GetType(typeName, false, true);
            if (type == null)
            {
                string name = typeName.Split(',')[0].Trim();
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(name, false, true);
                    if (type != null)
                        break;
                }
            }
            if (type == null && throwOnError)
                throw new TypeLoadException("Cannot resolve type " + typeName);
            return type;
        }
    }
}

namespace Telerik.Utilities.Reflection
{
    /// <summary>
    /// Reflection helpers.
    /// </summary>
    public static class ReflectionHelper
    {
        /// <summary>
        /// Converts text to the property's type through the property's converter.
        /// </summary>
        public static object GetPropertyValueFromString(PropertyDescriptor property, string value)
        {
            return property.Converter.ConvertFromInvariantString(value);
        }
    }
}
