/*
 * A session's permissions at three levels (global, per user and per group), each a list of codes
 * with allow flags, plus the update request for one code.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model
{
    public class SessionPermissionDto
    {
        public string PublicSessionID { get; set; }

        //global session permissions
        public List<PermissionDto> Permissions { get; set; }

        //session user permissions
        public List<UserPermissionDto> UserPermissions { get; set; }

        //session group permissions
        public List<GroupPermissionDto> GroupPermissions { get; set; }
    }

    public class SessionPermissionUpdateDto
    {
        public int Type { get; set; }
        /// <summary>
        /// Unlike PermissionDto's bool, this enum can also carry Default (-1) besides Deny (0) and
        /// Allow (1).
        /// </summary>
        public RESTPermissionSetting Allow { get; set; }
    }

    public class UserPermissionDto
    {
        public string Email { get; set; }
        public string Name { get; set; }
        public List<PermissionDto> Permissions { get; set; }
    }
}
