/*
 * Request shape for changing a named group's folder permissions in a project: a user token, the
 * public project ID, the group name, and nullable levels keyed by folder ID.
 */
using Mirilix.Core.Utilities.Collaboration;
using System.Collections.Generic;

namespace Mirilix.Studio.Data {
    public class UpdateProjectGroupFolderPermissionRequest {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public string GroupName { get; set; }
        public Dictionary<int, ProjectFolderPermissionLevel?> Permissions { get; set; }
    }
}
