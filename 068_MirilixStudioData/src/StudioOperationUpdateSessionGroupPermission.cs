using System.Linq;
using System.Transactions;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Sets one permission of one of the caller's groups on a session: PermissionSetting 1 allows,
    /// -1 clears the stored row, any other value stores a deny.
    /// </summary>
    public class StudioOperationUpdateSessionGroupPermission : AStudioOperation<UpdateSessionGroupPermissionRequest>
    {
        public StudioOperationUpdateSessionGroupPermission(StudioOperationParams<UpdateSessionGroupPermissionRequest> opParams) : base(opParams) {}

        public override StudioResponse Execute()
        {
            if (!this.ValidateClientCompatibility(this.UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.UpdateSessionGroupPermission();

            return null;
        }

        private void UpdateSessionGroupPermission()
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

            Group group = this.DbContext.Groups.FirstOrDefault(g => g.Owner.UserID == user.UserID && g.Name == this.Request.GroupName);
            if (group == null)
            {
                throw new StudioException(CErrorCodes.ERROR_C_NOGROUP);
            }

            using (TransactionScope permissionTransaction = StudioUtilities.CreateTransactionScope())
            {
                GroupSessionPermission permission =
                    this.DbContext.GroupSessionPermissions.Where(
                        (p) => p.GroupID == group.GroupID && p.SessionID == session.SessionID && p.PermissionType == this.Request.PermissionType).FirstOrDefault();

                if (permission == null)
                {
                    if (this.Request.PermissionSetting != -1)
                    {
                        permission = new GroupSessionPermission();

                        permission.PermissionType = this.Request.PermissionType;
                        permission.Allow = (this.Request.PermissionSetting == 1);
                        permission.Group = group;
                        permission.GroupID = group.GroupID;
                        permission.Session = session;
                        permission.SessionID = session.SessionID;
                        this.DbContext.GroupSessionPermissions.Add(permission);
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
                        this.DbContext.GroupSessionPermissions.Remove(permission);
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
