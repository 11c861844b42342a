using System.Linq;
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
        /// The sessions the user attends (one when the request names its public ID) that are
        /// not deleted: the session's name, status and dates, whether the user owns it, and the
        /// user's own name and status message in it. Active and suspended sessions carry the date
        /// the session manager will archive them.
        /// </summary>
        private MirilixCollaborationResponse ProcessRequest()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            int archiveDays = GlobalSettings.SessionManagerSettings.ArchiveSessionAfterDays;

            var attendances = DbContext.Attendees.Where(a => a.UserID == user.UserID && !a.Forgotten
                && a.Session.Status != SessionStatus.Deleted && a.Session.Status != SessionStatus.Purged);
            if (!string.IsNullOrEmpty(Request.SessionID))
            {
                attendances = attendances.Where(a => a.Session.PublicID == Request.SessionID);
            }

            var response = new MirilixCollaborationResponse();
            foreach (var attendee in attendances.ToList())
            {
                Session session = attendee.Session;
                response.SessionNodes.Add(new SessionNode
                {
                    Name = session.Name,
                    PublicID = session.PublicID,
                    Owner = session.UserID == user.UserID ? 1 : 0,
                    LastConnected = session.LastConnected.Ticks,
                    LastActivity = attendee.LastConnected.Ticks,
                    ExpirationDate = ComputeAutoArchiveDate(session, archiveDays, archiveDays),
                    AttendeeName = attendee.Name,
                    Status = (int)session.Status,
                    StatusMessage = attendee.StatusMessage,
                    Version = session.Version,
                    SessionEndDate = ComputeSessionEndDate(session)
                });
            }

            return response;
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
            if (session.Status == SessionStatus.Active)
            {
                AutoArchiveDays = activeAutoArchiveDays;
            }
            if (session.Status == SessionStatus.Suspended)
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
