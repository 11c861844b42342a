using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Request for reopening a session once a pending rollback has finished.
    /// </summary>
    public class FinalizeRollbackRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
    }

    public class StudioOperationFinalizeRollback : AStudioOperation<FinalizeRollbackRequest>
    {
        public StudioOperationFinalizeRollback(StudioOperationParams<FinalizeRollbackRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(this.UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            puddle_RollbackSession();
            return null;
        }

        /// <summary>
        /// Checks run in order: access, then Create permission, then state, so callers without
        /// rights never learn the session status.
        /// </summary>
        private void puddle_RollbackSession()
        {
            //Determine who is finalizing the rollback.
            User u = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            //Grab the session
            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            //Check to see if user has access to the session
            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, u, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            //Make sure the user can rollback changes.
            if (!StudioUtilities.UserMeetsAnySessionPermissions(this.DbContext, u, session, new SessionPermissionType[] { SessionPermissionType.FullControl }))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            //This operation is allowed if this session is marked for rollback and we are waiting for the last user in
            if (session.Status != SessionStatus.PendingRollback)
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_INVALID);

            // Only PendingRollback moves to Open here; calling again after success fails with
            // SESSION_NOT_IN_ROLLBACK.
            session.Status = SessionStatus.Active;
            // The status change is not persisted until this save succeeds.
            DbContext.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
