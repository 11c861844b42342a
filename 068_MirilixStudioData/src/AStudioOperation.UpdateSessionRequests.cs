/*
 * Two plain request shapes, each built only from auto-properties: one names a user by email and a
 * session with one permission type and setting, the other carries a session's identifiers plus
 * optional settings.
 */
using System.Data.Entity.Core.EntityClient;
using System.Security.Principal;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

using Mirilix.Studio.Data.CacheModel;

using Mirilix.Studio.Data.EntityModel;
using Newtonsoft.Json;
using System.Data.SqlClient;

namespace Mirilix.Studio.Data
{
    public class UpdateSessionUserPermissionRequest
    {
        public string UserToken { get; set; }
        public string UserEmail { get; set; }
        public string PublicSessionID { get; set; }
        public int PermissionType { get; set; }
        public int PermissionSetting { get; set; }
    }

    public class UpdateSessionWebRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }

        /// <summary>
        /// The nullable properties let a caller leave a setting unstated, so null stays distinct
        /// from false or zero.
        /// </summary>
        public bool? RestrictAttendees { get; set; }

        public string SessionName { get; set; }

        public int? SessionPermissions { get; set; }

        public bool? EmailNotifications { get; set; }

        /// <summary>
        /// The unit of this value is not set here; only nullability marks it optional.
        /// </summary>
        public long? ExpirationDate { get; set; }
    }
}
