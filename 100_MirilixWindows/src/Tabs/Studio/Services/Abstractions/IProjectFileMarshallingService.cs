using Mirilix.Windows.Tabs.Studio.Models.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    /// <summary>
    /// Moves files between the local project copy and working copy. Check the Is...Ready methods
    /// before replacing or extracting.
    /// </summary>
    public interface IProjectFileMarshallingService
    {
        bool IsWorkingCopyReady(IProjectFile pProjectFile);
        bool IsProjectCopyReady(IProjectFile pProjectFile);

        void ReplaceProjectCopyWithWorkingCopy(IProjectFile pProjectFile);
        void ReplaceWorkingCopyWithProjectCopy(IProjectFile pProjectFile);

        /// <summary>
        /// Overwrites a local copy with the file at pPath.
        /// </summary>
        void ReplaceProjectCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath);
        void ReplaceWorkingCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath);

        /// <summary>
        /// Copies a local copy out to pPath.
        /// </summary>
        void ExtractProjectCopytoSpecifiedPath(IProjectFile pProjectFile, string pPath);
        void ExtractWorkingCopyToSpecifiedPath(IProjectFile pProjectFile, string pPath);

        void DeleteProjectCopy(IProjectFile pProjectFile);
        void DeleteWorkingCopy(IProjectFile pProjectFile);

        /// <summary>
        /// The Dir variants remove the copy's folder rather than only the file.
        /// </summary>
        void DeleteProjectCopyDir(IProjectFile pProjectFile);
        void DeleteWorkingCopyDir(IProjectFile pProjectFile);
    }
}
