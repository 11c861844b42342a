/*
 * Holds the input for setting one permission type for a named group on a project.
 * PermissionVersion is nullable and may be absent.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class UpdateProjectGroupPermissionRequest
    {
        public string UserToken { get; set; }
        public string GroupName { get; set; }
        public string PublicProjectID { get; set; }
        public ProjectPermissionType PermissionType { get; set; }
        public PermissionSetting PermissionSetting { get; set; }
        public int? PermissionVersion { get; set; }
    }
}
