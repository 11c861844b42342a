namespace Mirilix.Studio.Data
{
    using Mirilix.Core.Utilities.Collaboration;

    /// <summary>
    /// Studio API DeleteSessionRequest class.
    /// </summary>
    public class DeleteSessionRequest
    {
        public string UserToken { get; set; }

        public string PublicSessionID { get; set; }
    }

    /// <summary>
    /// Studio API operation StudioOperationDeleteSession class.
    /// </summary>
    public class StudioOperationDeleteSession : AStudioOperation<DeleteSessionRequest>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StudioOperationDeleteSession"/> class.
        /// </summary>
        /// <param name="opParams">The parameters to the operation.</param>
        public StudioOperationDeleteSession(StudioOperationParams<DeleteSessionRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Execute the API request.
        /// </summary>
        /// <returns>The API response (to return to user).</returns>
        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            this.DoOperation();

            return null;
        }

        /// <summary>
        /// Perform the delete session operation.
        /// </summary>
        private void DoOperation()
        {
            // authenticate
            var user = StudioUtilities.GetUser(this.DbContext, this.Request.UserToken, this.Identity, this.ClientStudioVersion);

            // validate
            var session = StudioUtilities.GetSession(this.DbContext, this.Request.PublicSessionID);

            // Both general access and the Delete permission are required, in that order.
            if (!StudioUtilities.UserHasAccessToSession(this.DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            if (!StudioUtilities.UserMeetsAnySessionPermissions(this.DbContext, user, session, SessionPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);
            }

            // Cached permissions are cleared after this call and outside its transaction, so a
            // failure between them can leave stale cache rows.
            StudioUtilities.DeleteSessionInTransaction(DbContext, session, user);

            // Remove cached permissions
            DbContext.CachedSessionPermissions.RemoveRange(session.CachedSessionPermissions);

            this.DbContext.SaveChanges();

            // Reads session.PublicID after deletion, so it relies on the entity still being loaded
            // in memory.
            Log.InfoFormat("DELETE_SESSION session={0} owner={1} email={2}", session.PublicID, user.UserID, user.Email);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
