using System;
using System.IO;
using System.Reflection;

namespace Mirilix.Core.Image
{
    /// <summary>
    /// Implementation that loads images as embedded resources.
    /// </summary>
    public class EmbeddedResourceLoader : IResourceLoader
    {
        /// <summary>
        /// Assembly that owns the manifest resources; every lookup goes through it.
        /// </summary>
        private readonly Assembly _assembly;
        private readonly AssemblyName _assemblyName;

        /// <summary>
        /// Initializes a new instance of the <see cref="EmbeddedResourceLoader"/> class.
        /// </summary>
        /// <param name="assembly">The assembly containing embedded resources.</param>
        public EmbeddedResourceLoader(Assembly assembly)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException(nameof(assembly));
            }

            _assembly = assembly;
            // The simple assembly name is the prefix of every embedded resource name, so it is
            // read once here.
            _assemblyName = _assembly.GetName();
        }

        /// <inheritdoc/>
        public Stream GetStream(string name)
        {
            // Convert the path to the proper embedded resource name.
            // Resource paths are only ever a forward slash or backslash, so with this mapping we can support either.
            string newName = name.Replace(" ", "_").Replace(@"\", ".").Replace("/", ".");
            // Example: "Resources/Edit/edit text_dark.svg" becomes
            // "<AssemblyName>.Resources.Edit.edit_text_dark.svg".
            string fullLogicalResourceName =
                $"{_assemblyName.Name}." + newName;

            // Returns null rather than throwing when no resource has this name; the caller owns
            // and disposes the stream.
            return _assembly.GetManifestResourceStream(fullLogicalResourceName);
        }
    }
}
