/*
 * Serves three session queries and defines their request types; each operation's Execute first
 * checks the client's user agent and throws StudioException 99995 if it fails, then runs a private
 * worker that wraps its MirilixCollaborationResponse in a BasicStudioResponse. Each worker
 * resolves the caller from the user token and the session from the request ID through
 * StudioUtilities, and rejects callers without session access with StudioException 16000. The
 * permissions and privileges operations accept only version-2 clients and also validate the
 * session against a gateway that requires server version 2.0. The restricted-users operation
 * accepts version-1 and version-2 clients and skips that session check.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Utilities;

namespace Mirilix.Studio.Data
{
    #region GetSessionPermissions Operations

    /// <summary>
    /// Returns the session-wide, per-attendee and per-group permission entries for a session, but
    /// only to callers holding ManagePermissions or FullControl on it.
    /// </summary>
    public class StudioOperationGetSessionPermissions : AStudioOperation<GetSessionPermissionsRequest>
    {
        #region Constructors

        public StudioOperationGetSessionPermissions(StudioOperationParams<GetSessionPermissionsRequest> opParams) : base(opParams) { }

        #endregion

        #region Public Operations

        /// <summary>
        /// The compatibility check runs before any database work, so an incompatible client gets
        /// error 99995 without its token or session being looked up.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(ExecuteGetSessionPermissions());
        }

        private MirilixCollaborationResponse ExecuteGetSessionPermissions()
        {
            EntityModel.User user;
            EntityModel.Session session;

            user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            // The session must pass the version-2.0 gateway before any access or permission check
            // is made.
            CreateSessionGateway().ValidateSession(session);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(16000);

            // Access alone is not enough here: the caller must also hold at least one of the two
            // listed permissions, and fails with the same 16000 code as a caller without access.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.ManagePermissions, SessionPermissionType.FullControl))
                throw new StudioException(16000);
            
            // These three queries are only built here; each runs when its loop below enumerates
            // it.
            var permissions = DbContext.SessionPermissions.Where(p => p.SessionID == session.SessionID).Select(p => new Permission { Type = p.PermissionType, Allow = p.Allow });
            // Rows are grouped by attendee, so each attendee yields one UserPermissions entry;
            // email comes from the attendee's linked user and name from the attendee itself.
            var userPermissions = DbContext.UserSessionPermissions.Where(p => p.Attendee.Session.SessionID == session.SessionID).GroupBy(p => p.Attendee, p => new { p.Attendee.User.Email, p.Attendee.Name, Type = p.PermissionType, p.Allow });
            // Grouping by group entity gives one GroupPermissions entry per group, carrying that
            // group's name and its rows.
            var groupPermissions = DbContext.GroupSessionPermissions.Where(p => p.SessionID == session.SessionID).GroupBy(p => p.Group, p => new { p.Group.Name, Type = p.PermissionType, p.Allow });

            MirilixCollaborationResponse response = new MirilixCollaborationResponse();
            SessionPermissions sessionPermissions = new SessionPermissions();
            // The response holds one SessionPermissions entry, which collects the session-wide,
            // per-user and per-group lists together.
            response.SessionPermissions.Add(sessionPermissions);

            foreach (var pModel in permissions)
            {
                sessionPermissions.Permissions.Add(pModel);
            }

            foreach (var userThing in userPermissions)
            {
                UserPermissions userPermission = new UserPermissions(); // A model representing the aggregation of user permission information.
                // Every row in the grouping belongs to the same attendee, so Email and Name are
                // set to the same values on each pass, while each row adds one Permission; an
                // attendee with three rows gives one entry with three permissions.
                foreach (var p in userThing)
                {
                    userPermission.Email = p.Email;
                    userPermission.Name = p.Name;
                    userPermission.Permissions.Add(new Permission { Type = p.Type, Allow = p.Allow });
                }
                sessionPermissions.UserPermissions.Add(userPermission);
            }


            foreach (var groupThing in groupPermissions)
            {
                GroupPermissions groupPermission = new GroupPermissions();
                // As with attendees, Name repeats per row and each row adds one Permission to the
                // group's entry.
                foreach (var p in groupThing)
                {
                    groupPermission.Name = p.Name;
                    groupPermission.Permissions.Add(new Permission { Type = p.Type, Allow = p.Allow });
                }
                sessionPermissions.GroupPermissions.Add(groupPermission);
            }

            return response;
        }

        
        #endregion

        #region Protected/Private Operations
        /// <summary>
        /// Only version-2 clients are accepted for this operation.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// A new gateway is built on each call; it fixes the required server version at 2.0.
        /// </summary>
        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
        }

        #endregion
    }

    #endregion

    #region GetSessionRestrictedUsers Operations
    /// <summary>
    /// SessionID is passed to StudioUtilities.GetSession just as PublicSessionID is in the other
    /// operations.
    /// </summary>
    public class GetSessionRestrictedUsersRequest
    {
            #region Accessor Methods  
        public string UserToken
        {
            get;
            set;
        }
        public string SessionID
        {
            get;
            set;
        }
            #endregion
    }

    public partial class StudioOperationGetSessionRestrictedUsers : AStudioOperation<GetSessionRestrictedUsersRequest>
    {
        #region Constructors
        public StudioOperationGetSessionRestrictedUsers(StudioOperationParams<GetSessionRestrictedUsersRequest> opParams) : base(opParams)
        {
        }
        #endregion

        #region Public Operations

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(ExecuteGetSessionRestrictedUsers());
        }
        #endregion

        #region Protected/Private Operations
        /// <summary>
        /// The session's restricted list (each address with its status and message, and the
        /// user's name where the address has an account), for a user with access to the session.
        /// </summary>
        private MirilixCollaborationResponse ExecuteGetSessionRestrictedUsers()
        {
            EntityModel.User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            EntityModel.Session session = StudioUtilities.GetSession(DbContext, Request.SessionID);

            // Unlike the other two operations, no specific permission and no session gateway check
            // are required; session access is enough.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(16000);

            var response = new MirilixCollaborationResponse();
            // ToList loads the restricted rows before the loop, so the Users lookup inside runs
            // once per restricted address.
            foreach (var restricted in DbContext.SessionRestrictedUsers.Where(r => r.Session.SessionID == session.SessionID).ToList())
            {
                // The account is matched by email address; when none matches, the entry's Name
                // stays null.
                var account = DbContext.Users.FirstOrDefault(u => u.Email == restricted.Email);
                response.RestrictedUsers.Add(new RestrictedUser
                {
                    Email = restricted.Email,
                    Status = restricted.Status,
                    Name = account != null ? account.DefaultName : null,
                    StatusMessage = restricted.Message
                });
            }
            return response;
        }

        /// <summary>
        /// Both version-1 and version-2 clients are accepted for this operation.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
        #endregion
    }
    #endregion

    #region GetSessionUserPrivileges Operations

    public class GetSessionUserPrivilegesRequest
    {
            #region Accessor Methods  
        public string UserToken
        {
            get;
            set;
        }
        public string PublicSessionID
        {
            get;
            set;
        }
            #endregion
    }

    /// <summary>
    /// Reports the caller's own effective permissions on a session, derived from the cached
    /// permission list and then narrowed for technicians and expired sessions.
    /// </summary>
    public class StudioOperationGetSessionUserPrivileges : AStudioOperation<GetSessionUserPrivilegesRequest>
    {
        #region Constructors

        public StudioOperationGetSessionUserPrivileges(StudioOperationParams<GetSessionUserPrivilegesRequest> opParams) : base(opParams) { }

        #endregion

        #region Public Operations

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<MirilixCollaborationResponse>(ExecuteGetSessionUserPrivileges());
        }

        private MirilixCollaborationResponse ExecuteGetSessionUserPrivileges()
        {
            EntityModel.User user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            EntityModel.Session session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            // The session passes the version-2.0 gateway before the access check, as in the
            // permissions operation.
            CreateSessionGateway().ValidateSession(session);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(16000);

            // The response carries a single UserPermissions entry with no Email or Name set, only
            // the caller's permissions.
            MirilixCollaborationResponse rr = new MirilixCollaborationResponse();
            
            UserPermissions userPermission = new UserPermissions();
            List<CachedSessionPermission> cachedSessionPermissions = StudioUtilities.GetCachedSessionPermissions(DbContext, user, session);
            bool IsTechnician = StudioUtilities.IsTechnician(user);

            // On a live session each cached permission is copied, but technicians are denied every
            // one: a cached Allow of true becomes false when IsTechnician is true.
            if (!session.Expired)
            {
                foreach (var p in cachedSessionPermissions)
                {
                    userPermission.Permissions.Add(new Permission { Type = p.PermissionType, Allow = p.Allow && !IsTechnician });
                }
            }
            else
            {
                // deny everything unless the user holds the administrator permission
                bool canApprove = cachedSessionPermissions.Any(p => 
                    p.PermissionType == (int)SessionPermissionType.FullControl && p.Allow);

                foreach (var p in cachedSessionPermissions)
                {
                    // On an expired session, a permission is allowed only if it is allowed in the
                    // cache, the caller holds an allowed FullControl entry, and the caller is not
                    // a technician; without FullControl every entry, FullControl itself included,
                    // becomes false.
                    userPermission.Permissions.Add(new Permission { Type = p.PermissionType, Allow = (canApprove && p.Allow && !IsTechnician) });
                }
            }

            rr.UserPermissions.Add(userPermission);

            return rr;
        }

        #endregion

        #region Validates

        /// <summary>
        /// Only version-2 clients are accepted for this operation.
        /// </summary>
        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        public ISessionGateway CreateSessionGateway()
        {
            return new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
        }

        #endregion
    }

    #endregion

    #region GetStudioConfiguration Operations
    /// <summary>
    /// The configuration request carries only the caller's user token.
    /// </summary>
    public class GetStudioConfigurationRequest
    {
            #region Accessor Methods  
        public string UserToken
        {
            get;
            set;
        }
            #endregion
    }
    #endregion
}
