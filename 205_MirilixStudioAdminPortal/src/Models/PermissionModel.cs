using System.Collections.Generic;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.AdminPortal.Models 
{
    /// <summary>
    /// The authentication mode together with the per-user-type permission rows edited on one page.
    /// </summary>
    public class PermissionModel
    {
        /// <summary>
        /// Gets or sets the authentication mode.
        /// </summary>
        /// <value>
        /// The authentication mode.
        /// </value>
        public AuthenticationModeEnu AuthenticationMode { get; set; }

        /// <summary>
        /// Gets or sets the permissions.
        /// </summary>
        /// <value>
        /// The permissions.
        /// </value>
        public List<Permission> Permissions { get; set; }
    }
}
