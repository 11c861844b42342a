/*
 * Declares lookups for directory names, the source root directory and a temporary path.
 */
namespace Mirilix.Core.Utilities.Path
{
    public interface IPathResolver
    {
        string GetDirectoryName(string pPath);

        string GetSourceRootDirectoryPath(string pSuffix = null);

        string GetTemporaryPath();
    }
}
