/*
 * Tracks what the current user may do in a collaboration session, and edits the session's
 * permission settings on the web service. SessionPermissionBase holds the session, the host flag
 * and a Privileges object that the derived classes fill. V1SessionPermissions decodes an integer
 * bitmask it is given. V2SessionPermissions asks the service and, on error 30000, reads the copy
 * it last saved to the session cache. GetSessionPermissions reads the session, group and user
 * settings into a dictionary keyed by organization unit, and UpdatePermissions writes back the
 * entries whose UI state marks them as changed, then refreshes Privileges.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data.ResponseObjects;
using Newtonsoft.Json;
using Permission = Mirilix.Studio.Client.SDK.Data.Permission;
using SessionPermissionType = Mirilix.Studio.Client.SDK.Data.SessionPermissionType;
using MirilixCollaborationResponse = Mirilix.Studio.Client.SDK.Data.MirilixCollaborationResponse;
using GroupPermissions = Mirilix.Studio.Client.SDK.Data.GroupPermissions;
using UserPermissions = Mirilix.Studio.Client.SDK.Data.UserPermissions;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Derived classes must assign Privileges in their constructor before Permissions is read or
    /// set. Permissions dereferences Privileges without a null check, and so does
    /// PermissionsHostCheck for a user who is neither host nor full control.
    /// </summary>
    public abstract class SessionPermissionBase : IStudioSessionPermissions
    {
        /// <summary>
        /// Value when all permissions are present. This must be kept in sync with the web services value.
        /// </summary>
        public const int PERMISSIONS_ALLOW_ALL = 7; // (1) SaveAs | (2) Print | (4) Markup

        /// <summary>
        /// Shared with derived classes; SessionID and the session cache service are read through it
        /// on every access.
        /// </summary>
        protected IStudioSession m_oSession;
        /// <summary>
        /// In the shown classes it is set only in the constructor and afterwards only read, by Host
        /// and HostOrFullControl.
        /// </summary>
        protected bool m_bHostOfSession;
        /// <summary>
        /// This class leaves it false; each derived class sets it from the FullControl privilege,
        /// and HostOrFullControl ORs it with the host flag.
        /// </summary>
        protected bool m_bFullControlPermission;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="Session">The StudioSession this permissions object belongs to</param>
        /// <param name="pHost">True if the user hosts the session</param>
        protected SessionPermissionBase(IStudioSession Session, bool pHost)
        {
            m_oSession = Session;
            m_bHostOfSession = pHost;
        }

        /// <summary>
        /// True if the user is the host of this session or a permitted user of this session 
        /// which means they are a moderator of the session
        /// </summary>
        public bool HostOrFullControl
        {
            get
            {
                // Example: a user who is not the host but has full control gets true, so
                // PermissionsHostCheck returns PERMISSIONS_ALLOW_ALL and V2SessionPermissions
                // grants every privilege.
                return m_bHostOfSession || m_bFullControlPermission;
            }
        }

        /// <summary>
        /// V2SessionPermissions replaces the whole object on each refresh, so a caller holding an
        /// earlier reference keeps the old values.
        /// </summary>
        public SessionPrivilegesDTO Privileges { get; protected set; }

        public IEnumerable<StudioSessionRestrictedAttendee> GetRestrictedUsers()
        {
            throw new NotImplementedException();
        }

        public IEnumerable<OrganizationUnit> GetSessionOrganization()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Reads the JSON that SavePrivileges stored under the same email and session ID.
        /// </summary>
        protected SessionPrivilegesDTO LoadPrivileges()
        {
            // StudioManager.Credentials is read at call time, so the cache key follows whichever
            // account is signed in when this runs.
            var privilegesJson = m_oSession.SessionCacheService.LoadPrivileges(StudioManager.Credentials.Email, m_oSession.SessionID);

            if (privilegesJson != null)
            {
                return JsonConvert.DeserializeObject<SessionPrivilegesDTO>(privilegesJson);
            }

            // With nothing cached, every privilege is denied.
            return new SessionPrivilegesDTO() { AddDocuments = false, Markup = false, FullControl = false, MarkupAlert = false, Print = false, SaveAs = false };
        }

        protected void SavePrivileges(SessionPrivilegesDTO privileges)
        {
            // Compact JSON is stored under the same key LoadPrivileges reads, so a later fallback
            // returns these values.
            m_oSession.SessionCacheService.SavePrivileges(StudioManager.Credentials.Email, m_oSession.SessionID, 
                JsonConvert.SerializeObject(privileges, Formatting.None));
        }

        /// <summary>
        /// Walks an edited dictionary, such as one built by GetSessionPermissions, and sends each
        /// changed entry to the service; entries in the Clean state cause no calls.
        /// </summary>
        public void UpdatePermissions(IDictionary<OrganizationUnit, object> pPermissions)
        {
            foreach (var key in pPermissions.Keys)
            {
                switch (key.State)
                {
                    case UIState.Clean:
                        //Nothing to do
                        break;
                    // Create and update are handled alike: all six settings of the unit are sent,
                    // whether or not each one changed.
                    case UIState.MarkedForUpdate:
                    case UIState.MarkedForCreate:
                        switch (key.Type)
                        {
                            case OrganizationUnitType.SessionGroup:
                                // The value's type must match the unit's type; any other type
                                // makes the as-cast give null, and the update method then throws
                                // NullReferenceException when it reads the first setting.
                                var sessionPermissions = pPermissions[key] as RootSessionPermissionsDTO;
                                UpdateDefaultPermissions(sessionPermissions);
                                break;
                            case OrganizationUnitType.Group:
                                var groupPermissions = pPermissions[key] as SessionPermissionsDTO;
                                UpdateGroupPermissions(key, groupPermissions);
                                break;
                            case OrganizationUnitType.User:
                                var userPermissions = pPermissions[key] as SessionPermissionsDTO;
                                UpdateUserPermissions(key, userPermissions);
                                break;
                        }
                        break;
                    // Deleting resets the unit's six settings to PermissionSetting.Default; a
                    // SessionGroup marked for delete matches no case and is ignored.
                    case UIState.MarkedForDelete:
                        switch (key.Type)
                        {
                            case OrganizationUnitType.Group:
                                DeleteGroupPermissions(key);
                                break;
                            case OrganizationUnitType.User:
                                DeleteUserPermissions(key);
                                break;
                        }
                        break;
                }
            }
            // Called once after every entry has been processed, not once per entry.
            RefreshSessionPrivileges();
        }

        /// <summary>
        /// Read through m_oSession each time, so it always matches the session object.
        /// </summary>
        private string SessionID
        {
            get { return m_oSession.SessionID; }
        }

        private IStudioWebService Service
        {
            // Resolved through StudioManager on every call rather than stored.
            get { return StudioManager.Client.StudioWebService; }
        }

        /// <summary>
        /// Session-wide defaults take six separate service calls, so if one fails partway the
        /// earlier calls have already been sent.
        /// </summary>
        private void UpdateDefaultPermissions(RootSessionPermissionsDTO pSessionPermissions)
        {
            Service.UpdateSessionPermission(SessionID, SessionPermissionType.SaveCopy, pSessionPermissions.SaveCopy);
            Service.UpdateSessionPermission(SessionID, SessionPermissionType.Markup, pSessionPermissions.Markup);
            Service.UpdateSessionPermission(SessionID, SessionPermissionType.MarkupAlert, pSessionPermissions.MarkupAlert);
            Service.UpdateSessionPermission(SessionID, SessionPermissionType.PrintCopy, pSessionPermissions.PrintCopy);
            Service.UpdateSessionPermission(SessionID, SessionPermissionType.AddDocuments, pSessionPermissions.AddDocuments);
            Service.UpdateSessionPermission(SessionID, SessionPermissionType.FullControl, pSessionPermissions.FullControl);
        }

        /// <summary>
        /// The same six calls as UpdateDefaultPermissions, scoped to the group named by
        /// pOrgUnit.Name.
        /// </summary>
        private void UpdateGroupPermissions(OrganizationUnit pOrgUnit, SessionPermissionsDTO pSessionPermissions)
        {
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.SaveCopy, pSessionPermissions.SaveCopy);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.Markup, pSessionPermissions.Markup);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.MarkupAlert, pSessionPermissions.MarkupAlert);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.PrintCopy, pSessionPermissions.PrintCopy);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.AddDocuments, pSessionPermissions.AddDocuments);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.FullControl, pSessionPermissions.FullControl);
        }

        /// <summary>
        /// The user is identified by Name, which GetSessionPermissions fills with the user's email.
        /// </summary>
        private void UpdateUserPermissions(OrganizationUnit pOrgUnit, SessionPermissionsDTO pSessionPermissions)
        {
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.SaveCopy, pSessionPermissions.SaveCopy);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.Markup, pSessionPermissions.Markup);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.MarkupAlert, pSessionPermissions.MarkupAlert);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.PrintCopy, pSessionPermissions.PrintCopy);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.AddDocuments, pSessionPermissions.AddDocuments);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.FullControl, pSessionPermissions.FullControl);
        }

        /// <summary>
        /// Removing a group's settings means writing Default to each of its six settings.
        /// </summary>
        private void DeleteGroupPermissions(OrganizationUnit pOrgUnit)
        {
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.SaveCopy, PermissionSetting.Default);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.Markup, PermissionSetting.Default);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.MarkupAlert, PermissionSetting.Default);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.PrintCopy, PermissionSetting.Default);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.AddDocuments, PermissionSetting.Default);
            Service.UpdateSessionGroupPermission(SessionID, pOrgUnit.Name, SessionPermissionType.FullControl, PermissionSetting.Default);
        }

        /// <summary>
        /// The same reset as DeleteGroupPermissions, applied to one user.
        /// </summary>
        private void DeleteUserPermissions(OrganizationUnit pOrgUnit)
        {
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.SaveCopy, PermissionSetting.Default);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.Markup, PermissionSetting.Default);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.MarkupAlert, PermissionSetting.Default);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.PrintCopy, PermissionSetting.Default);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.AddDocuments, PermissionSetting.Default);
            Service.UpdateSessionUserPermission(SessionID, pOrgUnit.Name, SessionPermissionType.FullControl, PermissionSetting.Default);
        }

        /// <summary>
        /// The Permissions property
        /// </summary>
        public int Permissions
        {
            // Bit 0x01 maps to SaveAs, 0x02 to Print, 0x04 to Markup and 0x08 to FullControl;
            // MarkupAlert and AddDocuments are not in the mask and keep their values. Example: 5
            // sets SaveAs and Markup to true and Print and FullControl to false.
            set
            {
                Privileges.SaveAs = ((value & 0x01) == 0x01);
                Privileges.Print = ((value & 0x02) == 0x02);
                Privileges.Markup = ((value & 0x04) == 0x04);
                Privileges.FullControl = ((value & 0x08) == 0x08);
            }
            // Rebuilds the mask from the four flags, so only those bits survive a set and get:
            // setting 0x1D (29) reads back 13, because bit 0x10 is dropped.
            get
            {
                int perm = 0;
                if (Privileges.SaveAs) perm |= 0x01;
                if (Privileges.Print) perm |= 0x02;
                if (Privileges.Markup) perm |= 0x04;
                if (Privileges.FullControl) perm |= 0x08;
                return perm;
            }
        }

        /// <summary>
        /// Returns a raw list of permissions from server
        /// </summary>
        /// <returns>A dictionary of <see cref="OrganizationUnit"/> and session permissions</returns>
        public IDictionary<OrganizationUnit, object> GetSessionPermissions()
        {
            // One request returns the session, group and user settings; only the first entry of
            // response.SessionPermissions is read, and an empty list throws.
            MirilixCollaborationResponse response = Service.GetSessionPermissions(SessionID);

            Dictionary<OrganizationUnit, object> dicPermissions = new Dictionary<OrganizationUnit, object>();

            // The session-wide entry is keyed by a localized display name, and it and every entry
            // built here start as Clean, so passing the dictionary to UpdatePermissions unchanged
            // makes no service calls.
            OrganizationUnit sessionGroup = new OrganizationUnit()
            {
                Name = StudioContainer.Instance.Strings.StrAttendees,
                Type = OrganizationUnitType.SessionGroup,
                State = UIState.Clean
            };
            RootSessionPermissionsDTO sessionPermissions = new RootSessionPermissionsDTO();
            foreach (Permission perm in response.SessionPermissions[0].Permissions)
            {
                var pType = (SessionPermissionType)perm.Type;
                sessionPermissions.Update(pType, perm.Allow);
            }
            dicPermissions.Add(sessionGroup, sessionPermissions);

            // Groups are keyed by group name.
            foreach (GroupPermissions grpPerms in response.SessionPermissions[0].GroupPermissions)
            {
                OrganizationUnit group = new OrganizationUnit()
                {
                    Name = grpPerms.Name,
                    Type = OrganizationUnitType.Group,
                    State = UIState.Clean
                };
                SessionPermissionsDTO grpXPerms = new SessionPermissionsDTO();
                foreach (Permission perm in grpPerms.Permissions)
                {
                    // The integer type is cast to the enum; a type that
                    // SessionPermissionsDTO.Update does not list leaves the setting unchanged.
                    var pType = (SessionPermissionType)perm.Type;
                    // Each reported entry becomes Allow or Deny; settings with no entry keep their
                    // constructor value.
                    grpXPerms.Update(pType, perm.Allow);
                }
                dicPermissions.Add(group, grpXPerms);
            }

            // Users are keyed by email, which is the name later passed back as pOrgUnit.Name when
            // updating.
            foreach (UserPermissions userPerms in response.SessionPermissions[0].UserPermissions)
            {
                OrganizationUnit user = new OrganizationUnit()
                {
                    Name = userPerms.Email,
                    Type = OrganizationUnitType.User,
                    State = UIState.Clean
                };
                SessionPermissionsDTO usrXPerms = new SessionPermissionsDTO();
                foreach (Permission perm in userPerms.Permissions)
                {
                    var pType = (SessionPermissionType)perm.Type;
                    usrXPerms.Update(pType, perm.Allow);
                }
                
                dicPermissions.Add(user, usrXPerms);
            }

            return dicPermissions;
        }

        /// <summary>
        /// Permissions property for local session to determine if they can view the permissions dialog
        /// </summary>
        public int PermissionsHostCheck
        {
            get
            {
                // Host and full-control users get PERMISSIONS_ALLOW_ALL (7); others get their own
                // mask, for example 2 when only Print is granted.
                return HostOrFullControl ? PERMISSIONS_ALLOW_ALL : Permissions;
            }
        }

        public bool Host
        {
            get
            {
                // Unlike HostOrFullControl, this ignores full control.
                return m_bHostOfSession;
            }
        }

        /// <summary>
        /// Reloads Privileges; UpdatePermissions calls it after writing its changes.
        /// </summary>
        public abstract void RefreshSessionPrivileges();

        /// <summary>
        /// Called when the session reports a change; the integer is the same bitmask the
        /// Permissions setter decodes, and V2SessionPermissions ignores it.
        /// </summary>
        public abstract void SessionUpdated(int Permission);
    }

    /// <summary>
    /// Privileges come only from the bitmask passed in, with no service call and no cache.
    /// </summary>
    public class V1SessionPermissions : SessionPermissionBase
    {
        public V1SessionPermissions(IStudioSession pSession, bool pHost, int pPermissions) :
            base(pSession, pHost)
        {
            // Must come before the Permissions assignment, whose setter writes into Privileges.
            Privileges = new SessionPrivilegesDTO();
            Permissions = pPermissions;
            // Taken here and again on each SessionUpdated call, so it follows
            // Privileges.FullControl.
            m_bFullControlPermission = Privileges.FullControl;
        }

        override public void SessionUpdated(int pPermissions)
        {
            // Only the four masked flags change; MarkupAlert and AddDocuments keep whatever values
            // they had.
            Permissions = pPermissions;
            m_bFullControlPermission = Privileges.FullControl;
        }

        public override void RefreshSessionPrivileges()
        {
            throw new NotImplementedException();
        }
    }

    /// <summary>
    /// Privileges come from the web service for the current user, with the session cache as the
    /// copy used when the service reports error 30000.
    /// </summary>
    public class V2SessionPermissions : SessionPermissionBase
    {
        public V2SessionPermissions(IStudioSession pSession, bool pHost) :
            base(pSession, pHost)
        {
            // GetPrivileges may set m_bFullControlPermission from the response; the next line then
            // overwrites it from the result.
            Privileges = GetPrivileges();
            // For a host this becomes true, because GetPrivileges grants a host every privilege;
            // on the cache path it takes the cached FullControl value.
            m_bFullControlPermission = Privileges.FullControl;
        }

        override public void SessionUpdated(int Permissions)
        {
            // The mask passed in is ignored and the service is queried again.
            RefreshSessionPrivileges();
        }

        public override void RefreshSessionPrivileges()
        {
            // m_bFullControlPermission changes here only through GetPrivileges: from the
            // FullControl entry on the service path, and not at all on the cache path.
            Privileges = GetPrivileges();
        }

        private IStudioWebService Service
        {
            get { return StudioManager.Client.StudioWebService; }
        }

        /// <summary>
        /// Makes two passes over the current user's entries. The first finds FullControl so
        /// HostOrFullControl is current; the second copies the individual settings when neither
        /// host nor full control applies.
        /// </summary>
        private SessionPrivilegesDTO GetPrivileges()
        {
            MirilixCollaborationResponse response;

            try
            {
                response = Service.GetSessionPrivileges(m_oSession.SessionID);
            }
            catch (StudioException ex)
            {
                // Only error 30000 falls back to the cache; that result is not saved again and
                // does not update m_bFullControlPermission.
                if (ex.ErrorCode == 30000)
                {
                    return LoadPrivileges();
                }

                // Any other StudioException reaches the caller, and throw; keeps the original
                // stack trace.
                throw;
            }

            var privileges = new SessionPrivilegesDTO();
            // Only the first user entry is read, and an empty list throws; if no FullControl entry
            // is present, m_bFullControlPermission keeps its previous value.
            foreach (Permission perm in response.UserPermissions[0].Permissions)
            {
                if (perm.Type == (int)SessionPermissionType.FullControl)
                {
                    m_bFullControlPermission = perm.Allow;
                }
            }

            // Must follow the loop above, which may have just changed m_bFullControlPermission.
            if (HostOrFullControl)
            {
                privileges.AddDocuments = true;
                privileges.Markup = true;
                privileges.MarkupAlert = true;
                privileges.Print = true;
                privileges.SaveAs = true;
                privileges.FullControl = true;
            }
            else
            {
                // Types not listed in the switch are skipped; privileges with no entry keep the
                // value of the new SessionPrivilegesDTO.
                foreach (Permission perm in response.UserPermissions[0].Permissions)
                {
                    SessionPermissionType pType = (SessionPermissionType)perm.Type;
                    switch (pType)
                    {
                        case SessionPermissionType.Markup:
                            privileges.Markup = perm.Allow;
                            break;
                        case SessionPermissionType.MarkupAlert:
                            privileges.MarkupAlert = perm.Allow;
                            break;
                        case SessionPermissionType.PrintCopy:
                            privileges.Print = perm.Allow;
                            break;
                        case SessionPermissionType.SaveCopy:
                            privileges.SaveAs = perm.Allow;
                            break;
                        case SessionPermissionType.AddDocuments:
                            privileges.AddDocuments = perm.Allow;
                            break;
                        case SessionPermissionType.FullControl:
                            privileges.FullControl = perm.Allow;
                            break;
                    }
                }
            }

            // so we can load privs when no connectivity
            SavePrivileges(privileges);

            return privileges;
        }
    }
}
