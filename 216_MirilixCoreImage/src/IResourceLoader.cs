using System.IO;

namespace Mirilix.Core.Image
{
    /// <summary>
    /// Provides resource loading implementations.
    /// </summary>
    public interface IResourceLoader
    {
        /// <summary>
        /// Load a resource as a Stream.
        /// </summary>
        /// <param name="name">Resource name.</param>
        /// <returns>A stream or null if resource is not found.</returns>
        Stream GetStream(string name);
    }
}
