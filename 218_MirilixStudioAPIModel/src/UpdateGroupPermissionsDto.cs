/*
 * Sets one permission type for one named group, with an optional permission version.
 */
namespace Mirilix.Studio.API.Model
{
    public class UpdateGroupPermissionsDto
    {
        public string GroupName { get; set; }

        public RESTProjectPermissionType PermissionType { get; set; }

        public RESTPermissionSetting PermissionSetting { get; set; }

        public int? PermissionVersion { get; set; }
    }
}
