namespace Mirilix.Core.Utilities.IO;
public interface IDirectorySourceFactory
{
    /// <summary>
    /// Returns an IDirectorySource for pDirectoryPath; whether the folder exists is asked
    /// separately through Exists.
    /// </summary>
    IDirectorySource Create(string pDirectoryPath);
}
