/*
 * Request shape for changing a project's folder permissions: a user token, the public project ID,
 * and folder-ID keys with nullable levels.
 */
using Mirilix.Core.Utilities.Collaboration;
using System.Collections.Generic;

namespace Mirilix.Studio.Data {
    public class UpdateProjectFolderPermissionRequest {
        public string UserToken { get; set; }
        public string PublicProjectID { get; set; }
        public Dictionary<int, ProjectFolderPermissionLevel?> Permissions { get; set; }
    }
}
