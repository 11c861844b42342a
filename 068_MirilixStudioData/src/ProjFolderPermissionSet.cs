using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Represents a complete set of permissions for a project folder
    /// </summary>
    public class ProjFolderPermissionSet
    {
        /// <summary>
        /// Gets or sets the project-level permission
        /// </summary>
        public ProjectFolderPermissionLevel ProjectPermission { get; set; }

        /// <summary>
        /// Gets or sets the group rules. Keys are groupIDs. Values are permission levels.
        /// </summary>
        public Dictionary<Int32, ProjectFolderPermissionLevel> GroupPermissions { get; set; }

        /// <summary>
        /// Gets or sets the user rules. Keys are userIDs. Values are permission levels.
        /// </summary>
        public Dictionary<Int32, ProjectFolderPermissionLevel> UserPermissions { get; set; }
    }
}
