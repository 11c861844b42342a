/*
 * Decides whether a user may act on project items by comparing a stored permission level with a
 * required minimum. The three list overloads pass every element to the single-item Check. That
 * method applies no checks to projects that do not use permission version 2, and otherwise sends
 * folders and files to their verifiers. Folders are judged by their own permission. A file's own
 * permission can override its parent folder's. All decisions use the ordering of
 * RESTProjectFolderPermissionLevel, so a higher value grants more.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Revu.ViewModel.Core.Studio.Documents
{
    public static class CheckFolderPermissions
    {
        /// <summary>
        /// Passes only if every item passes; an empty list yields true because All has nothing to
        /// reject.
        /// </summary>
        public static bool Check(List<IProjectItemNode> pProjectItems, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            return pProjectItems.All(p => Check(p, pMinPermissionLevel));
        }

        public static bool Check(List<IProjectFileNode> pProjectItems, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            return pProjectItems.All(p => Check(p, pMinPermissionLevel));
        }
        public static bool Check(List<IProjectFolderNode> pProjectItems, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            return pProjectItems.All(p => Check(p, pMinPermissionLevel));
        }


        public static bool Check(IProjectItemNode pProjectItem, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            var project = pProjectItem.ViewModel.Project;

            // Any version other than 2, including null, means per-item permissions are not
            // enforced, so every item passes.
            if (project.Info.PermissionVersion == null || project.Info.PermissionVersion != 2)
            {
                return true;
            }

            if (pProjectItem is IProjectFolderNode projectFolderNode)
            {
                return VerifyFolderPermission(projectFolderNode, pMinPermissionLevel);
            }

            if (pProjectItem is IProjectFileNode projectFileNode)
            {
                return VerifyFilePermission(projectFileNode, pMinPermissionLevel);
            }

            // Nodes that are neither folders nor files are refused.
            return false;
        }

        public static bool VerifyFolderPermission(IProjectFolderNode pFolderNode, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            // FullControl passes whatever minimum is asked for.
            if (pFolderNode.ProjectFolder.Info.Permission == RESTProjectFolderPermissionLevel.FullControl)
            {
                return true;
            }

            return pFolderNode.ProjectFolder.Info.Permission >= pMinPermissionLevel;
        }

        /// <summary>
        /// Resolves the effective permission from the file and its parent. For example, a file
        /// whose level differs from its folder's is judged by the file's level alone. When the two
        /// are equal, the flow falls through to the final comparison, which gives the same answer.
        /// </summary>
        public static bool VerifyFilePermission(IProjectFileNode pFileNode, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            // The parent is used only when it is a folder node; otherwise only the file's own
            // permission counts.
            var parentFolder = pFileNode.Parent as IProjectFolderNode;
            var filePermission = pFileNode.ProjectFile.Info.Permission;

            if (parentFolder != null)
            {
                var folderPermission = parentFolder.ProjectFolder.Info.Permission;

                // With no folder permission recorded, the file's level decides, even when
                // filePermission is null.
                if (folderPermission == RESTProjectFolderPermissionLevel.Missing)
                {
                    return ProjectPermissions.GetPermissionLevel(filePermission) >= pMinPermissionLevel;
                }

                // A file without its own permission inherits the folder's level.
                if (filePermission == null)
                {
                    return parentFolder.ProjectFolder.Info.Permission >= pMinPermissionLevel;
                }

                var permissionLevel = ProjectPermissions.GetPermissionLevel(filePermission);

                if (permissionLevel != folderPermission)
                {
                    return permissionLevel >= pMinPermissionLevel;
                }
            }

            // Reached with no folder parent, or with a file level equal to the folder's; a file
            // with no permission of its own and no usable folder is refused.
            if (filePermission == null)
            {
                return false;
            }

            var filePermissionLevel = ProjectPermissions.GetPermissionLevel(filePermission);

            return filePermissionLevel >= pMinPermissionLevel;
        }
    }
}
