/*
 * Decides whether project tree items meet a minimum folder permission level. The list overloads
 * require every item to pass, so an empty list passes. The single-item check applies only to
 * projects at permission version 2 and treats all others as allowed.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Client.SDK.Projects;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    public static class CheckFolderPermissions
    {
        public static bool Check(List<ProjectFileTreeViewItem> pProjectItems,
            RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            return pProjectItems.All(p => Check(p, pMinPermissionLevel));
        }

        public static bool Check(List<ProjectFileNode> pProjectItems, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            return pProjectItems.All(p => Check(p, pMinPermissionLevel));
        }

        public static bool Check(List<ProjectFolderNode> pProjectItems, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            return pProjectItems.All(p => Check(p, pMinPermissionLevel));
        }

        /// <summary>
        /// A folder passes when its permission is None or at or above the minimum; a folder failing
        /// both falls through to the final false.
        /// </summary>
        public static bool Check(ProjectFileTreeViewItem pProjectItem, RESTProjectFolderPermissionLevel pMinPermissionLevel)
        {
            var project = pProjectItem.ViewModel.Project;
            if (!(project.Info.PermissionVersion.HasValue && project.Info.PermissionVersion == 2))
                return true; // old projects can perform with the ugly workaround

            if (pProjectItem is ProjectFolderNode)
            {
                var folder = (ProjectFolderNode)pProjectItem;
                if (folder.ProjectFolder.Info.Permission == RESTProjectFolderPermissionLevel.None)
                    return true;

                if (folder.ProjectFolder.Info.Permission >= pMinPermissionLevel)
                    return true;
            }
            if (pProjectItem is ProjectFileNode)
            {
                var file = (ProjectFileNode) pProjectItem;
                // A file fails without a folder parent. Otherwise its parent's permission decides,
                // unless the parent's is None, in which case the file's own permission, mapped by
                // ProjectPermissions, is compared to the minimum.
                var parent = file.Parent as ProjectFolderNode;
                if (parent == null)
                    return false;
                if (parent.ProjectFolder.Info.Permission == RESTProjectFolderPermissionLevel.None)
                    return ProjectPermissions.GetPermissionLevel(file.ProjectFile.Info.Permission) >= pMinPermissionLevel;
                return parent.ProjectFolder.Info.Permission >= pMinPermissionLevel;
            }
            return false;

        }
    }
}
