/*
 * Returns the SessionData for one session as seen by one user. Execute checks client compatibility
 * first. DoExecute then resolves the session entity from its public ID and hands it, with the
 * request's UserID, to BuildSessionDataFromEntity from the session operation base class, which
 * builds the response object.
 */
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio.Data
{
    public class GetSessionDataRequest
    {
        /// <summary>
        /// Publicly exposed session ID.
        /// </summary>
        public string PublicSessionID { get; set; }

        /// <summary>
        /// ID of user accessing the session information.
        /// </summary>
        public int UserID { get; set; }
    }

    /// <summary>
    /// Operation for getting information about a session.
    /// </summary>
    public class StudioOperationGetSessionData : AStudioOperationSession<GetSessionDataRequest>
    {
        public StudioOperationGetSessionData(StudioOperationParams<GetSessionDataRequest> opParams)
            : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            return new BasicStudioResponse<SessionData>(DoExecute());
        }

        private SessionData DoExecute()
        {
            // The session is found only by its public ID. The user is identified by the UserID
            // field of the request and is not looked up from a token.
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            return BuildSessionDataFromEntity(session, Request.UserID);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // Accepts both version 1 and version 2 clients.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
