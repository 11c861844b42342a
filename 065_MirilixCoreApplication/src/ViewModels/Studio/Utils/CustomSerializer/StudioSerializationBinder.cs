using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Serialization;

namespace Mirilix.Core.Application.ViewModels.Studio.Utils.CustomSerializer {
	public class StudioSerializationBinder : DefaultSerializationBinder {
		public Dictionary<string, string> AssemblyMapping { get; set; }

		private Type[] _types;

		public override Type BindToType(string assemblyName, string typeName) {
			var assemblyToResolve = assemblyName;
			var typeToResolve = typeName;

			if (AssemblyMapping.ContainsKey(assemblyName)) {
				if (_types == null) {
					// I would have preferred to use typeof(SessionDto).Assembly.GetTypes() to load the types in the correct assembly
					// instead of loading all assemblies.
					// something screwy happens though, and the deserializer ends up passing an array of type names to GetTypes(),
					// since netstandards pass themselves on for type resolution. so we get the assembly dynamically.

					var a = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(p => {
						return p.GetName().Name == "Mirilix.Studio.API.Client";
					});

					if (a != null) {
						_types = a.GetTypes();
					} else {
						throw new NullReferenceException("Assembly not found: Mirilix.Studio.API.Client");
					}
				}

				assemblyToResolve = AssemblyMapping[assemblyName];

				if (_types != null) {
					var splitNamespace = typeName.Split('.');
					typeToResolve = _types.FirstOrDefault(p => p.Name == splitNamespace.Last())?.FullName;

					if (typeToResolve == null) {
						throw new NullReferenceException($"Type not found: {splitNamespace.Last()}");
					}
				}
			}

			return base.BindToType(assemblyToResolve, typeToResolve);
		}

	}
}
