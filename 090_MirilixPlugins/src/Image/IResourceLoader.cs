/*
 * Returns a Stream for the resource identified by the given name.
 */
namespace Mirilix.Plugins.Image
{
    using System.IO;

    public interface IResourceLoader
    {
        Stream GetStream(string name);
    }
}
