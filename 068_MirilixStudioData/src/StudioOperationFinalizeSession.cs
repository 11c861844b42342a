using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Notifications;
using log4net;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
    public class FinalizeSessionRequest
    {
        public string UserEmail
        {
            get;
            set;
        }

        public string PublicSessionID
        {
            get;
            set;
        }
    }

    public class StudioOperationFinalizeSession : AStudioOperation<FinalizeSessionRequest>
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public StudioOperationFinalizeSession(StudioOperationParams<FinalizeSessionRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Builds a StudioOperationFinalizeSession -> Studio response
        /// </summary>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            // Call the internal write function
            AssembleResponse();

            return null;
        }

        /// <summary>
        /// Internal function that finalizes the session via writing to DBs
        /// </summary>
        private void AssembleResponse()
        {
            // Grab the user who is making this request
            Mirilix.Studio.Data.EntityModel.User user = StudioUtilities.GetUserFromEmail(this.DbContext, this.Request.UserEmail);

            // Get the current session
            Session session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            session.Status = SessionStatus.Finalizing;

            this.DbContext.SaveChanges();
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Until our clients report whether they are 64-bit or 32-bit, version 1/2 is the only valid version field
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
