/*
 * Declares two plain request payloads with no behaviour: one names a project by public ID and a
 * user by email with a permission change, the other names a session by public ID and a group by
 * name with a permission change.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class UpdateProjectUserPermissionRequest
    {
        public string UserToken
        {
            get;
            set;
        }
        public string PublicProjectID
        {
            get;
            set;
        }
        public string UserEmail
        {
            get;
            set;
        }
        public ProjectPermissionType PermissionType
        {
            get;
            set;
        }
        public PermissionSetting PermissionSetting
        {
            get;
            set;
        }
        /// <summary>
        /// Nullable, so a request may leave the version unset and null stands for no version given.
        /// </summary>
        public int? PermissionVersion
        {
            get;
            set;
        }

    } // End of class UpdateProjectUserPermissionRequest

    public class UpdateSessionGroupPermissionRequest
    {
        public string UserToken
        {
            get;
            set;
        }
        public string GroupName
        {
            get;
            set;
        }
        public string PublicSessionID
        {
            get;
            set;
        }
        /// <summary>
        /// Carried as a plain int rather than an enum, so this class accepts any integer value.
        /// </summary>
        public int PermissionType
        {
            get;
            set;
        }
        public int PermissionSetting
        {
            get;
            set;
        }

    } // End of class UpdateSessionGroupPermissionRequest
}
