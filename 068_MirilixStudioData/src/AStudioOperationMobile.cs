/*
 * Sets, changes or clears one permission type on a session. Execute first checks the client's user
 * agent for version 2 compatibility. UpdateSessionPermission then resolves the user and session,
 * checks the session through a gateway that requires server version 2.0, and requires both session
 * access and FullControl or ManagePermissions. Inside one transaction scope it adds, updates or
 * removes the matching SessionPermission row, then drops the session's cached permissions before
 * saving.
 */
using System.Collections.Generic;
using System.Linq;
using System.Transactions;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;


using System.Data.SqlClient;


using System.Security.Principal;

namespace Mirilix.Studio.Data
{
    public class UpdateSessionPermissionRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public int PermissionType { get; set; }
        public int PermissionSetting { get; set; }
    }

    public class StudioOperationUpdateSessionPermission : AStudioOperation<UpdateSessionPermissionRequest>
    {
        public StudioOperationUpdateSessionPermission(StudioOperationParams<UpdateSessionPermissionRequest> opParams) : base(opParams) {}
        
        /// <summary>
        /// Every failure surfaces as a thrown StudioException carrying a numeric code, and success
        /// returns null with no response body.
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(99995);
            }

            this.UpdateSessionPermission();

            return null;
        }

        private void UpdateSessionPermission()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            this.SessionGateway.ValidateSession(session);

            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                throw new StudioException(16000);
            }

            // Access alone is not enough: holding either of these two permission types is also
            // required, and failure reuses code 16000.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(this.DbContext, user, session, SessionPermissionType.FullControl, SessionPermissionType.ManagePermissions))
            {
                throw new StudioException(16000);
            }

            using (TransactionScope sessionPermissionTransaction = StudioUtilities.CreateTransactionScope())
            {
                // The match uses the session and permission type only, and FirstOrDefault gives
                // null when no row matches.
                SessionPermission sessionPermission =
                    this.DbContext.SessionPermissions.Where(
                        (sp) => sp.SessionID == session.SessionID && sp.PermissionType == this.Request.PermissionType).FirstOrDefault();

                // PermissionSetting values: -1 clears, 1 allows and any other value denies. For
                // example, 0 with no row adds a row with Allow false, while -1 with no row changes
                // nothing.
                if (sessionPermission == null)
                {
                    if (this.Request.PermissionSetting != -1)
                    {
                        sessionPermission = new SessionPermission();

                        sessionPermission.PermissionType = this.Request.PermissionType;
                        sessionPermission.Allow = (this.Request.PermissionSetting == 1);
                        sessionPermission.Session = session;
                        this.DbContext.SessionPermissions.Add(sessionPermission);
                    }

                }
                else
                {
                    if (this.Request.PermissionSetting != -1)
                    {
                        sessionPermission.Allow = (this.Request.PermissionSetting == 1);
                    }
                    else
                    {
                        this.DbContext.SessionPermissions.Remove(sessionPermission);
                    }
                }

                // The cached permissions are cleared on every call, even when nothing changed, so
                // stale cached results are not read after an update.
                this.DbContext.CachedSessionPermissions.RemoveRange(session.CachedSessionPermissions);

                this.DbContext.SaveChanges();

                // Complete runs only after SaveChanges succeeds, so if saving throws, the scope is
                // disposed uncompleted and its work is not committed.
                sessionPermissionTransaction.Complete();
            }
        }


        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        /// <summary>
        /// Each access builds a new gateway instance.
        /// </summary>
        private ISessionGateway SessionGateway => new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
    }
}
