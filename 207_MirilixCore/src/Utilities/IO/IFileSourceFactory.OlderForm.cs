/*
 * Builds IFileSource objects from a single path, from path parts, or as a temporary file.
 */
namespace Mirilix.Core.Utilities.IO
{
	public interface IFileSourceFactory
	{
		IFileSource Create(string pFilePath, bool pGetFullPath = false);
		IFileSource Create(params string[] pFilePathParts);
		IFileSource CreateTempFile();
	}
}
