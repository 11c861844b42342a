using System.Collections.Generic;
using Newtonsoft.Json.Serialization;
using System.Reflection;
using System;
using System.Linq;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState.Cache.Repositories
{
    /// <summary>
    /// Redirects JSON type names from mapped assemblies onto types in the loaded
    /// Mirilix.Studio.API.Client assembly. Unmapped names pass straight to the default binder.
    /// </summary>
    public class StudioSerializationBinder : DefaultSerializationBinder
    {
        public Dictionary<string, string> AssemblyMapping { get; set; }
        private Type[] _types;

        public override Type BindToType(string assemblyName, string typeName)
        {
            string sAssemblyName = assemblyName;
            string sTypeName = typeName;
            // AssemblyMapping must be set before the first bind, or this line throws.
            if (AssemblyMapping.ContainsKey(assemblyName))
            {
                // Retrieve the types of Mirilix.Studio.API.Client in a lazy manner as it's probably not loaded before starting any calls.
                if (_types == null)
                {
                    // Loaded lazily on first use and cached. If the assembly is not yet loaded,
                    // every bind of a mapped name throws until it is.
                    var assembly = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => p.GetName().Name == "Mirilix.Studio.API.Client");
                    if (assembly != null)
                    {
                        _types = assembly.GetTypes();
                    }
                    else
                    {
                        throw new NullReferenceException("Assembly not found: Mirilix.Studio.API.Client");
                    }
                }
                sAssemblyName = AssemblyMapping[assemblyName];

                // Namespace and typename may have changed, try to find a match on the typename
                if (_types != null)
                {
                    var splitNamespace = typeName.Split('.');
                    // Matching is on the simple name only, so with "Old.Ns.Item" the first loaded
                    // type named Item wins, whatever its namespace.
                    var matchingType = _types.FirstOrDefault(p => p.Name == splitNamespace.Last());
                    if (matchingType != null)
                    { 
                        sTypeName = matchingType.FullName;
                    }
                    else
                    {
                        throw new NullReferenceException("Type not found: " + splitNamespace.Last());
                    }
                }
            }
            return base.BindToType(sAssemblyName, sTypeName);
        }
    }
}
