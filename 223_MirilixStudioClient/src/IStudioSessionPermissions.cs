using System.Collections.Generic;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Permissions of the current user in a session, kept as a legacy integer and as the mapped
    /// privilege object.
    /// </summary>
    public interface IStudioSessionPermissions
    {
        /// <summary>
        /// True only for the session host.
        /// </summary>
        bool Host { get; }
        /// <summary>
        /// True for the host or for a user given full control.
        /// </summary>
        bool HostOrFullControl { get; }

        /*The serializations of bitsets in JavaScript and C# are not compatible.
         * On the JS side, SessionPrivileges used to use a bitset package to provide bitwise operations on booleans,
         * which was creating stringified hashtables where we expected a simple integer.
         * This integer property remains for compatibility, but if we're going to be working with that bitset,
         * we need to use the Privileges property further down, which is properly mapped
         * to SessionPrivilegesDTO.
         */
        int Permissions { get; }
        /// <summary>
        /// A permission value used in host checks.
        /// </summary>
        int PermissionsHostCheck { get; }

        SessionPrivilegesDTO Privileges { get; }

        /// <summary>
        /// Keys are organization units; values are their permission settings.
        /// </summary>
        void UpdatePermissions(IDictionary<OrganizationUnit, object> pPermissions);

        // Only valid method for updating session privileges. AdvanceRecord will not be allow if sessions given RW or RWD permissions.
        void RefreshSessionPrivileges();

        IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers();
        IEnumerable<OrganizationUnit> GetSessionOrganization();
        IDictionary<OrganizationUnit, object> GetSessionPermissions();

        /// <summary>
        /// Takes the legacy integer form of permissions sent with a session update.
        /// </summary>
        void SessionUpdated(int Permission);
    }
}
