using Mirilix.Core.PDF;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Session = Mirilix.Studio.Data.EntityModel.Session;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// The request to get the sessions of a user.
    /// </summary>
    public class GetUserSessionsRequest
    {
        /// <summary>
        /// Gets or sets the user token.
        /// </summary>
        public string UserToken { get; set; }

        /// <summary>
        /// Possible to use this operation with a session
        /// </summary>
        public string SessionID { get; set; }
    }

    /// <summary>
    /// The studio operation to get the sessions of a user.
    /// </summary>
    public partial class StudioOperationGetUserSessions : AStudioOperation<GetUserSessionsRequest>
    {
        public StudioOperationGetUserSessions(StudioOperationParams<GetUserSessionsRequest> opParams)
            : base(opParams)
        {
        }

        /// <summary>
        /// Execute method that implements this class's behavior.
        /// </summary>
        /// <exception cref="StudioException"></exception>
        /// <returns>The studio response.</returns>
        public override StudioResponse Execute()
        {
            // ensure that there is client compatibility
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(99995);
            }

            return new BasicStudioResponse<MirilixCollaborationResponse>(ProcessRequest());
        }

        /// <summary>
        /// Returns the end date as DateTime ticks, or null while the session has no end date.
        /// </summary>
        private static long? ComputeSessionEndDate(Session session)
        {
            if (session.SessionEndDate != null)
            {
                return session.SessionEndDate.Value.Ticks;
            }

            return null;
        }

        /// <summary>
        /// Only ACTIVE and INACTIVE sessions get a date; every other status keeps zero days and
        /// returns null. A day count of zero or less also turns auto-archiving off for that status.
        /// </summary>
        private static long? ComputeAutoArchiveDate(Session session, int activeAutoArchiveDays, int inactiveAutoArchiveDays)
        {
            var AutoArchiveDays = 0;

            //Don't auto-archive INITIALIZED, ARCHIVED, or UNINITIALIZED sessions
            if (session.Status == SessionStatus.ACTIVE)
            {
                AutoArchiveDays = activeAutoArchiveDays;
            }
            if (session.Status == SessionStatus.INACTIVE)
            { 
                AutoArchiveDays = inactiveAutoArchiveDays;
            }

            if (AutoArchiveDays > 0)
            {
                // Counts from the last connection, so reconnecting moves the date later; for
                // example, a last connection on day 10 with 30 days gives day 40, as ticks.
                return session.LastConnected.AddDays(AutoArchiveDays).Ticks;
            }

            return null;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
