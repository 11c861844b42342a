/*
 * Folder permission shapes: each FolderPermissionDto pairs a folder ID with a permission value,
 * and the project, user and group entries nest lists of them.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class FolderPermissionDto
    {
        public int FolderID { get; set; }
        /// <summary>
        /// Permission is a raw int here, whereas UpdateProjectFolderPermissionDto maps folder IDs
        /// to RESTProjectFolderPermissionLevel values.
        /// </summary>
        public int Permission { get; set; }
    }    

    public class GroupFolderPermissionDto
    {
        public string Name { get; set; }
        public List<FolderPermissionDto> FolderPermissions { get; set; }
    }

    public class ProjectFolderPermissionDto
    {
        public string PublicProjectID { get; set; }
        public List<FolderPermissionDto> FolderPermissions { get; set; }
        public List<UserFolderPermissionDto> UserFolderPermissions { get; set; }
        public List<GroupFolderPermissionDto> GroupFolderPermissions { get; set; }
    }

    public class UpdateProjectFolderPermissionDto
    {
        /// <summary>
        /// Keyed by folder ID, so each folder appears at most once in one update.
        /// </summary>
        public Dictionary<int, RESTProjectFolderPermissionLevel> Permissions { get; set; }
    }
}
