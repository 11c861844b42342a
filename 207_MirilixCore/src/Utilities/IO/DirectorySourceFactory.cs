// The program's utilities factory (WinUtilitiesFactory.CreateDirectorySourceFactory) and the
// deployment editor's MainViewModel create it; it hands out DirectorySource objects over local
// folders.
namespace Mirilix.Core.Utilities.IO;

public class DirectorySourceFactory : IDirectorySourceFactory
{
    /// <summary>
    /// Does not check or create the folder.
    /// </summary>
    public IDirectorySource Create(string pDirectoryPath)
    {
        return new DirectorySource(pDirectoryPath);
    }
}
