// The program's utilities factory (WinUtilitiesFactory.CreateFileSourceFactory) and the deployment
// editor's MainViewModel create it; it hands out FileSource objects over the local file system.
namespace Mirilix.Core.Utilities.IO;

public class FileSourceFactory : IFileSourceFactory
{
    /// <summary>
    /// The path is kept as given unless pGetFullPath asks for the full path.
    /// </summary>
    public IFileSource Create(string pFilePath, bool pGetFullPath = false)
    {
        return new FileSource(pGetFullPath ? System.IO.Path.GetFullPath(pFilePath) : pFilePath);
    }

    public IFileSource Create(params string[] pFilePathParts)
    {
        return new FileSource(System.IO.Path.Combine(pFilePathParts));
    }

    /// <summary>
    /// A new empty file in the user's temp folder.
    /// </summary>
    public IFileSource CreateTempFile()
    {
        return new FileSource(System.IO.Path.GetTempFileName());
    }
}
