/*
 * File moves between a project file's two local copies, the project copy and the working copy. It
 * covers readiness checks, replacing one copy with the other or with a given path, extracting to a
 * path, and deleting a copy or its directory. A second overload set takes a project tree file
 * node.
 */
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;

namespace Mirilix.Windows.Tabs.Studio.Services.Abstractions
{
    public interface IProjectFileMarshallingService
    {
        /// <summary>
        /// Readiness is returned as a bool rather than thrown.
        /// </summary>
        bool IsWorkingCopyReady(IProjectFile pProjectFile);
        bool IsProjectCopyReady(IProjectFile pProjectFile);

        /// <summary>
        /// The two replace calls mirror each other; each overwrites the copy named first.
        /// </summary>
        void ReplaceProjectCopyWithWorkingCopy(IProjectFile pProjectFile);
        void ReplaceWorkingCopyWithProjectCopy(IProjectFile pProjectFile);

        void ReplaceProjectCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath);
        void ReplaceWorkingCopyWithSpecifiedPath(IProjectFile pProjectFile, string pPath);

        void ExtractProjectCopytoSpecifiedPath(IProjectFile pProjectFile, string pPath);
        void ExtractWorkingCopyToSpecifiedPath(IProjectFile pProjectFile, string pPath);

        void DeleteProjectCopy(IProjectFile pProjectFile);
        void DeleteWorkingCopy(IProjectFile pProjectFile);

        void DeleteProjectCopyDir(IProjectFile pProjectFile);
        void DeleteWorkingCopyDir(IProjectFile pProjectFile);

        /// <summary>
        /// The same file moves for a file node of the project tree, whose copies' paths its
        /// project file gives.
        /// </summary>
        void ReplaceWorkingCopyWithProjectCopy(IProjectFileNode pProjectFile);

        /// <summary>
        /// Node overloads lack readiness checks, extraction, replacing the project copy with the
        /// working copy, and project-copy directory deletion; those take an IProjectFile only.
        /// </summary>
        void ReplaceProjectCopyWithSpecifiedPath(IProjectFileNode pProjectFile, string pPath);
        void ReplaceWorkingCopyWithSpecifiedPath(IProjectFileNode pProjectFile, string pPath);

        void DeleteProjectCopy(IProjectFileNode pProjectFile);
        void DeleteWorkingCopy(IProjectFileNode pProjectFile);

        void DeleteWorkingCopyDir(IProjectFileNode pProjectFile);
    }
}
