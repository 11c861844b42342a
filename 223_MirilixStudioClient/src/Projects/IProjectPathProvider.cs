/*
 * Declares lookups of the local paths for a project file or folder: the active, working, project
 * and project backup copies.
 */
namespace Mirilix.Studio.Client.Projects
{
    public interface IProjectPathProvider
    {
        string GetActiveCopyPathFor(IStudioProjectFile targetFile);
        string GetWorkingCopyPathFor(IStudioProjectFile targetFile);
        string GetWorkingCopyPathFor(IStudioProjectFolder targetFolder);
        string GetProjectCopyPathFor(IStudioProjectFile targetFile);
        string GetProjectCopyBackupPathFor(IStudioProjectFile targetFile);
    }
}
