/*
 * Gives three paths per file: the active, working and project copy. GetCRC in the context
 * extensions checksums the project copy path as its last source.
 */
namespace Mirilix.Windows.Tabs.Studio.Models.Abstractions
{
    public interface IProjectPathProvider
    {
        string GetActiveCopyPathFor(IProjectFile targetFile);

        string GetWorkingCopyPathFor(IProjectFile targetFile);

        string GetProjectCopyPathFor(IProjectFile targetFile);
    }
}
