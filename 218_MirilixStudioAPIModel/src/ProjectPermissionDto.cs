/*
 * Project-level access and permission shapes: permission lists for the project, its users and its
 * groups, an update request that sets one permission type, and per-user folder permissions.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class ProjectAccessResponseDto
    {
        public RESTRestrictedUserStatus Status { get; set; }

        public string UserEmail { get; set; }
    }

    public class ProjectPermissionDto
    {
        public string PublicProjectID { get; set; }

        public List<PermissionDto> Permissions { get; set; }

        public List<UserPermissionDto> UserPermissions { get; set; }

        public List<GroupPermissionDto> GroupPermissions { get; set; }
    }

    public class UpdateProjectPermissionDto
    {
        public RESTPermissionSetting PermissionSetting { get; set; }

        public RESTProjectPermissionType PermissionType { get; set; }

        /// <summary>
        /// Nullable like the PermissionVersion in UpdateGroupPermissionsDto, so a request may omit
        /// it.
        /// </summary>
        public int? PermissionVersion { get; set; }
    }

    public class UpdateProjectUserAccessDto
    {
        /// <summary>
        /// Status is an int here, while ProjectAccessResponseDto reports it as
        /// RESTRestrictedUserStatus.
        /// </summary>
        public int Status { get; set; }
    }

    public class UserFolderPermissionDto
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public List<FolderPermissionDto> FolderPermissions { get; set; }
    }
}
