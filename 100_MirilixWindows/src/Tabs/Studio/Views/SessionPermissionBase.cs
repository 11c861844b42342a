/*
 * Holds the current user's permission state for a session and sends permission edits for the whole
 * session, its groups and its users to the studio web service. Subclasses must assign Privileges
 * and m_bFullControlPermission. Permissions then encodes Privileges as a bitmask, and
 * PermissionsHostCheck returns either that mask or the allow-all value. GetSessionPermissions
 * turns the server's permissions into a dictionary keyed by organization unit, and
 * UpdatePermissions takes such a dictionary back and then calls RefreshSessionPrivileges.
 * LoadPrivileges and SavePrivileges keep a JSON copy in the session cache.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.DataTransferObjects;
using Mirilix.Windows.Tabs.Studio.Sessions;
using Newtonsoft.Json;
using IStudioSessionPermissions = Mirilix.Studio.Client.IStudioSessionPermissions;
using OrganizationUnitType = Mirilix.Studio.Client.OrganizationUnitType;
using PermissionSetting = Mirilix.Studio.Client.PermissionSetting;
using StudioSessionRestrictedAttendee = Mirilix.Studio.Client.StudioSessionRestrictedAttendee;
using RootSessionPermissionsDTO = Mirilix.Studio.Client.RootSessionPermissionsDTO;
using OrganizationUnit = Mirilix.Studio.Client.OrganizationUnit;
using SessionPermissionsDTO = Mirilix.Studio.Client.SessionPermissionsDTO;
using SessionPrivilegesDTO = Mirilix.Studio.Client.SessionPrivilegesDTO;

namespace Mirilix.Windows.Tabs.Studio.Views
{
    using UIState = Mirilix.Studio.Client.UIState;
    using SessionPermissionType = Mirilix.Utilities.Collaboration.SessionPermissionType;
    using IStudioWebService = Mirilix.Windows.Tabs.Studio.Models.Abstractions.IStudioWebService;
    public abstract class SessionPermissionBase : IStudioSessionPermissions
    {
        /// <summary>
        /// This equals 0x01 | 0x02 | 0x04 in the Permissions encoding, so decoding it sets SaveAs,
        /// Print and Markup and leaves FullControl (0x08) false.
        /// </summary>
        public const int PERMISSIONS_ALLOW_ALL = 7;

        /// <summary>
        /// This session supplies the SessionID and SessionCacheService used by every web call and
        /// cache access here; the constructor sets it.
        /// </summary>
        protected IStudioSession m_oSession;
        /// <summary>
        /// Set at construction. Together with m_bFullControlPermission, it forces
        /// PermissionsHostCheck to the allow-all value.
        /// </summary>
        protected bool m_bHostOfSession;
        /// <summary>
        /// Nothing in this class sets it. V1 takes it from the decoded 0x08 bit, and V2 takes it
        /// from the server's FullControl entry or from the privileges it ends up with.
        /// </summary>
        protected bool m_bFullControlPermission;

        #region Abstract Methods
        /// <summary>
        /// UpdatePermissions calls this once, after all edits have been sent.
        /// </summary>
        public abstract void RefreshSessionPrivileges();

        /// <summary>
        /// Receives the bitmask from a session update; the public overload below forwards
        /// pArgs.Permissions here. V1 decodes the mask and V2 ignores it and refetches.
        /// </summary>
        public abstract void SessionUpdated(int Permission);
        #endregion

        protected SessionPermissionBase(IStudioSession Session, bool pHost)
        {
            m_oSession = Session;
            m_bHostOfSession = pHost;
        }

        #region Properties
        /// <summary>
        /// V2's GetPrivileges reads this right after updating m_bFullControlPermission, so that
        /// update must come first.
        /// </summary>
        public bool HostOrFullControl => m_bHostOfSession || m_bFullControlPermission;

	    /// <summary>
	    /// Subclasses must assign this before Permissions is read or set, since both dereference
	    /// it.
	    /// </summary>
	    public SessionPrivilegesDTO Privileges { get; protected set; }
	    #endregion

        #region Interface Methods
        public IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers()
        {
            throw new NotSupportedException();
        }

        public IEnumerable<OrganizationUnit> GetSessionOrganization()
        {
            throw new NotSupportedException();
        }

        public void SessionUpdated(SessionUpdatedEventArgs pArgs)
        {
            SessionUpdated(pArgs.Permissions);
        }
        #endregion

        /// <summary>
        /// Reads the cache under the signed-in user's email and the session ID. When the cache
        /// returns null, the result is a DTO with all six flags false, so an uncached session
        /// grants nothing.
        /// </summary>
        protected SessionPrivilegesDTO LoadPrivileges()
        {
            var json = m_oSession.SessionCacheService.LoadPrivileges(StudioManager.Credentials.Email, m_oSession.SessionID);
            if (json != null)
            {
                return JsonConvert.DeserializeObject<SessionPrivilegesDTO>(json);
            }

            return new SessionPrivilegesDTO
            {
                AddDocuments = false,
                Markup = false,
                FullControl = false,
                MarkupAlert = false,
                Print = false,
                SaveAs = false,
            };
        }

        /// <summary>
        /// Writes compact JSON under the same email and session key that LoadPrivileges reads.
        /// </summary>
        protected void SavePrivileges(SessionPrivilegesDTO privileges)
        {
            m_oSession.SessionCacheService.SavePrivileges(StudioManager.Credentials.Email, m_oSession.SessionID, JsonConvert.SerializeObject(privileges, Formatting.None));
        }

	    /// <summary>
	    /// Handles each entry by its unit's State and Type. Create or update sends all six values
	    /// for the session group, a group or a user. Delete resets a group or user to
	    /// PermissionSetting.Default. Every other state or type is skipped. Each value must be the
	    /// DTO type its unit expects; otherwise the as cast yields null and the first property read
	    /// throws. Units from GetSessionPermissions start Clean, so they are ignored until their
	    /// State is changed.
	    /// </summary>
	    public void UpdatePermissions(IDictionary<OrganizationUnit, object> pPermissions)
        {
            foreach(OrganizationUnit org in pPermissions.Keys)
            {
                switch(org.State)
                {
                    case UIState.MarkedForCreate:
                    case UIState.MarkedForUpdate:
                        switch(org.Type)
                        {
                            case OrganizationUnitType.SessionGroup:
                                UpdateRootSession(pPermissions[org] as RootSessionPermissionsDTO);
                                // Each continue leaves the switch and moves on to the next key,
                                // because C# switch sections cannot fall through.
                                continue;
                            case OrganizationUnitType.Group:
                                UpdateSessionGroup(org, pPermissions[org] as SessionPermissionsDTO);
                                continue;
                            case OrganizationUnitType.User:
                                UpdateSessionUser(org, pPermissions[org] as SessionPermissionsDTO);
                                continue;
                            default:
                                continue;
                        }
                    // A SessionGroup marked for delete reaches default and is left unchanged; only
                    // groups and users have a reset path.
                    case UIState.MarkedForDelete:
                        switch (org.Type)
                        {
                            case OrganizationUnitType.Group:
                                ClearSessionGroupPermissions(org);
                                continue;
                            case OrganizationUnitType.User:
                                ClearSessionUserPermissions(org);
                                continue;
                            default:
                                continue;
                        }
                    case UIState.Clean:
                    case UIState.Version:
                    default:
                        continue;
                }
            }
            // This runs even when no entry was acted on. On V1SessionPermissions it throws
            // NotSupportedException after any web calls have already gone out.
            RefreshSessionPrivileges();
        }

	    #region Utilities
        /// <summary>
        /// Read from the session on every use rather than stored.
        /// </summary>
        private string SessionID => m_oSession.SessionID;

        /// <summary>
        /// Looked up through StudioManager on every access instead of being held in a field.
        /// </summary>
        private IStudioWebService ws => StudioManager.Client.StudioWebService;

        /// <summary>
        /// These are six separate web calls with no rollback: if one throws, the calls before it
        /// have already been sent.
        /// </summary>
        private void UpdateRootSession(RootSessionPermissionsDTO permissions)
        {
            ws.UpdateSessionPermission(SessionID, SessionPermissionType.SaveCopy, permissions.SaveCopy);
            ws.UpdateSessionPermission(SessionID, SessionPermissionType.Markup, permissions.Markup);
            ws.UpdateSessionPermission(SessionID, SessionPermissionType.MarkupAlert, permissions.MarkupAlert);
            ws.UpdateSessionPermission(SessionID, SessionPermissionType.PrintCopy, permissions.PrintCopy);
            ws.UpdateSessionPermission(SessionID, SessionPermissionType.AddDocuments, permissions.AddDocuments);
            ws.UpdateSessionPermission(SessionID, SessionPermissionType.FullControl, permissions.FullControl);

        }

        /// <summary>
        /// The same six calls, scoped to the group named org.Name.
        /// </summary>
        private void UpdateSessionGroup(OrganizationUnit org, SessionPermissionsDTO permissions)
        {
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.SaveCopy, permissions.SaveCopy);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.Markup, permissions.Markup);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.MarkupAlert, permissions.MarkupAlert);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.PrintCopy, permissions.PrintCopy);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.AddDocuments, permissions.AddDocuments);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.FullControl, permissions.FullControl);
        }

        /// <summary>
        /// The same six calls, scoped to the user in org.Name; GetSessionPermissions fills that
        /// name from the user's email.
        /// </summary>
        private void UpdateSessionUser(OrganizationUnit org, SessionPermissionsDTO permissions)
        {
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.SaveCopy, permissions.SaveCopy);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.Markup, permissions.Markup);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.MarkupAlert, permissions.MarkupAlert);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.PrintCopy, permissions.PrintCopy);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.AddDocuments, permissions.AddDocuments);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.FullControl, permissions.FullControl);
        }

        /// <summary>
        /// Sends PermissionSetting.Default for each of the six types for the group named org.Name.
        /// </summary>
        private void ClearSessionGroupPermissions(OrganizationUnit org)
        {
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.SaveCopy, PermissionSetting.Default);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.Markup, PermissionSetting.Default);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.MarkupAlert, PermissionSetting.Default);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.PrintCopy, PermissionSetting.Default);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.AddDocuments, PermissionSetting.Default);
            ws.UpdateSessionGroupPermission(SessionID, org.Name, SessionPermissionType.FullControl, PermissionSetting.Default);
        }

        /// <summary>
        /// Sends PermissionSetting.Default for each of the six types for the user in org.Name.
        /// </summary>
        private void ClearSessionUserPermissions(OrganizationUnit org)
        {
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.SaveCopy, PermissionSetting.Default);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.Markup, PermissionSetting.Default);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.MarkupAlert, PermissionSetting.Default);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.PrintCopy, PermissionSetting.Default);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.AddDocuments, PermissionSetting.Default);
            ws.UpdateSessionUserPermission(SessionID, org.Name, SessionPermissionType.FullControl, PermissionSetting.Default);
       }

	    /// <summary>
	    /// Bitmask view of Privileges: SaveAs is 0x01, Print 0x02, Markup 0x04 and FullControl
	    /// 0x08. With SaveAs and Markup true, the getter gives 0x01 | 0x04 = 5. Setting 10 (0x08 |
	    /// 0x02) makes Print and FullControl true and SaveAs and Markup false. Bits above 0x08 are
	    /// ignored. AddDocuments and MarkupAlert have no bit, so the setter leaves them alone.
	    /// </summary>
	    public int Permissions
	    {
		    get 
			{
			    var permissions = 0;
				if (Privileges.SaveAs)
					permissions |= 0x01;
				if (Privileges.Print)
					permissions |= 0x02;
				if (Privileges.Markup)
					permissions |= 0x04;
				if (Privileges.FullControl)
					permissions |= 0x08;
				return permissions;
			}
			set
			{
				Privileges.SaveAs = (value & 0x01) == 0x01;
				Privileges.Print = (value & 0x02) == 0x02;
				Privileges.Markup = (value & 0x04) == 0x04;
				Privileges.FullControl = (value & 0x08) == 0x08;
			}
	    }

	    #endregion

	    #region IStudioSessionPermissions Properties

	    /// <summary>
	    /// Reads only the first SessionPermissions entry of the response, which must exist. It
	    /// builds one SessionGroup unit named by Resources.StrAttendees for the session-wide
	    /// values, one Group unit per group and one User unit per user email. Each unit's
	    /// permissions are folded in through Update, and every unit starts Clean.
	    /// </summary>
	    public IDictionary<OrganizationUnit, Object> GetSessionPermissions()
        {
            var response = ws.GetSessionPermissions(SessionID);
            var permissionDisplay = new Dictionary<OrganizationUnit, Object>();

            var rootOrgUnit = new OrganizationUnit {Name = Resources.StrAttendees, Type = OrganizationUnitType.SessionGroup, State = UIState.Clean};
            var rootSessionPermissions = new RootSessionPermissionsDTO();

            foreach (var Permissions in response.SessionPermissions[0].Permissions)
            {
                // Converts the response's numeric type to the SDK enum that Update takes.
                var Type = (Mirilix.Studio.Client.SDK.Data.SessionPermissionType)Permissions.Type;
                rootSessionPermissions.Update(Type, Permissions.Allow);
            }

            permissionDisplay.Add(rootOrgUnit, rootSessionPermissions);

            foreach (var GroupPermission in response.SessionPermissions[0].GroupPermissions)
            {
                var groupOrgUnit = new OrganizationUnit { Name = GroupPermission.Name, Type = OrganizationUnitType.Group, State = UIState.Clean};
                var groupSessionPermissions = new SessionPermissionsDTO();

                foreach (var Permissions in GroupPermission.Permissions)
                {
                    var Type = (Mirilix.Studio.Client.SDK.Data.SessionPermissionType)Permissions.Type;
                    groupSessionPermissions.Update(Type, Permissions.Allow);
                }

                permissionDisplay.Add(groupOrgUnit, groupSessionPermissions);
            }

            foreach (var UserPermission in response.SessionPermissions[0].UserPermissions)
            {
                var userOrgUnit = new OrganizationUnit { Name = UserPermission.Email, Type = OrganizationUnitType.User, State = UIState.Clean};
                var userSessionPermissions = new SessionPermissionsDTO();

                // Add all permissions for given user
                foreach (var Permissions in UserPermission.Permissions)
                {
                    var Type = (Mirilix.Studio.Client.SDK.Data.SessionPermissionType)Permissions.Type;
                    userSessionPermissions.Update(Type, Permissions.Allow);
                }

                permissionDisplay.Add(userOrgUnit, userSessionPermissions);
            }

            return permissionDisplay;
        }

        /// <summary>
        /// Host or full control yields PERMISSIONS_ALLOW_ALL (7) without reading Privileges; anyone
        /// else gets the bitmask from Permissions.
        /// </summary>
        public int PermissionsHostCheck => HostOrFullControl ? PERMISSIONS_ALLOW_ALL : Permissions;

	    public bool Host => m_bHostOfSession;
	    #endregion
	}
}
