using System.Linq;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Sets one permission of one attendee of a session: PermissionSetting 1 allows, -1 clears the
    /// stored row, any other value stores a deny.
    /// </summary>
    public class StudioOperationUpdateSessionUserPermission : AStudioOperation<UpdateSessionUserPermissionRequest>
    {
        public StudioOperationUpdateSessionUserPermission(StudioOperationParams<UpdateSessionUserPermissionRequest> opParams) : base(opParams) {}

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.UpdateSessionUserPermission();

            return null;
        }

        private void UpdateSessionUserPermission()
        {
            User user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            this.SessionGateway.ValidateSession(session);

            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnySessionPermissions(this.DbContext, user, session, SessionPermissionType.FullControl, SessionPermissionType.ManagePermissions))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            User member = StudioUtilities.GetUserFromEmail(this.DbContext, this.Request.UserEmail);

            Attendee attendee = this.DbContext.Attendees.FirstOrDefault(a => a.SessionID == session.SessionID && a.UserID == member.UserID);
            if (attendee == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOATTENDEE);
            }

            using (TransactionScope permissionTransaction = StudioUtilities.CreateTransactionScope())
            {
                UserSessionPermission permission =
                    this.DbContext.UserSessionPermissions.Where(
                        (p) => p.AttendeeID == attendee.AttendeeID && p.PermissionType == this.Request.PermissionType).FirstOrDefault();

                if (permission == null)
                {
                    if (this.Request.PermissionSetting != -1)
                    {
                        permission = new UserSessionPermission();

                        permission.PermissionType = this.Request.PermissionType;
                        permission.Allow = (this.Request.PermissionSetting == 1);
                        permission.Attendee = attendee;
                        permission.AttendeeID = attendee.AttendeeID;
                        this.DbContext.UserSessionPermissions.Add(permission);
                    }
                }
                else
                {
                    if (this.Request.PermissionSetting != -1)
                    {
                        permission.Allow = (this.Request.PermissionSetting == 1);
                    }
                    else
                    {
                        this.DbContext.UserSessionPermissions.Remove(permission);
                    }
                }

                this.DbContext.CachedSessionPermissions.RemoveRange(session.CachedSessionPermissions);

                this.DbContext.SaveChanges();

                permissionTransaction.Complete();
            }
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version2Compatible.ValidateClientCompatibility(userAgent);
        }

        private ISessionGateway SessionGateway => new SessionGatewayRequiredVersion(StudioServerVersions.Version2_0);
    }
}
