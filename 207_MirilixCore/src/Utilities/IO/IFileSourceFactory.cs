namespace Mirilix.Core.Utilities.IO;
/// <summary>
/// Create takes either a single path or path parts; CreateTempFile needs no path at all.
/// </summary>
public interface IFileSourceFactory
{
    IFileSource Create(string pFilePath, bool pGetFullPath = false);
    IFileSource Create(params string[] pFilePathParts);
    IFileSource CreateTempFile();
}
