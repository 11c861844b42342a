using System;
using System.IO;
using System.Reflection;

namespace Mirilix.Plugins.Image
{
    /// <summary> 
    /// Loads resources from embedded streams.
    /// </summary>
    public class EmbeddedResourceLoader : IResourceLoader
    {
        private readonly Assembly _assembly;
        private readonly AssemblyName _assemblyName;

        /// <summary>
        /// The assembly name is read once here because every stream lookup puts it in front of the
        /// resource name.
        /// </summary>
        public EmbeddedResourceLoader(Assembly assembly)
        {
            if(assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }
            _assembly = assembly;
            _assemblyName = _assembly.GetName();
        }

        /// <summary>
        /// Turns a relative path into a manifest resource name: spaces become underscores and both
        /// slash kinds become dots. For example "icons/file new.png" in assembly "A" gives
        /// "A.icons.file_new.png".
        /// </summary>
        public Stream GetStream(string name)
        {
            string resName = name.Replace(" ", "_")
                                 .Replace("\\", ".")
                                 .Replace("/", ".");

            string resourceName = _assemblyName.Name + "." + resName;

            // Returns null when no resource has that name; a null name throws on the Replace call
            // first.
            return _assembly.GetManifestResourceStream(resourceName);
        }

    }

    /// <summary>
    /// Provides theme-related constants for images and icons.
    /// </summary>
    public class ThemeIdentifier
    {
        /// <summary>The theme identifier that can be used in resource paths.</summary>
        public const string Identifier = "<theme>"; // used within string paths for icons, I.E. "file_new_<theme>.png"

        /// <summary>The text to replace with for the default theme.</summary>
        public const string Light = "_light";
        /// <summary>The text to replace with for an dark-ish theme.</summary>
        public const string Dark = "_dark";

        /// <summary>
        /// Replaces the theme identifier for light themes.
        /// </summary>
        public static string ToLight(string name)
        {
            // Only the identifier placeholder is swapped, so "file_new_<theme>.png" becomes
            // "file_new__light.png", since the light suffix brings its own underscore.
            return name == null ? null : name.Replace(Identifier, Light);
        }

        /// <summary>
        /// Replaces the theme identifier for darker themes.
        /// </summary>
        public static string ToDark(string name)
        {
            return name == null ? null : name.Replace(Identifier, Dark);
        }
    }
}
