/*
 * Carries the input for StudioOperationUpdateProjectPermission. A null PermissionVersion fails
 * that operation's check on permission version 2 projects.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class UpdateProjectPermissionRequest
    {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public ProjectPermissionType PermissionType { get; set; }
        public PermissionSetting PermissionSetting { get; set; }
        public int? PermissionVersion { get; set; }
    }
}
