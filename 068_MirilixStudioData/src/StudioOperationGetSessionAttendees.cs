/*
 * Lists the attendees of a session for a user who has access to it. Execute applies the version 1
 * and 2 client check. BuildResponse resolves the user and session, loads the session's
 * restricted-user entries once, and then builds one SessionAttendee for each attendee loaded from
 * the database. Each attendee is matched to a restricted entry by email.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System.Dynamic;
using System.ServiceModel.Web;
using Newtonsoft.Json;

namespace Mirilix.Studio.Data
{
    public class GetSessionAttendeesRequest
    {
        public String UserToken { get; set; }
        public string SessionID { get; set; }
    }

    public partial class StudioOperationGetSessionAttendees : AStudioOperation<GetSessionAttendeesRequest>
    {
        public StudioOperationGetSessionAttendees(StudioOperationParams<GetSessionAttendeesRequest> opParams) : base(opParams) { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(99995);

            return new BasicStudioResponse<ResponseObjects.MirilixCollaborationResponse>(BuildResponse());
        }

        /// <summary>
        /// The session's attendees that are not forgotten, for a user with access to the
        /// session: the owner is marked as host, the caller as self, and each carries the status
        /// of its entry in the session's restricted list (0 when it has none).
        /// </summary>
        private ResponseObjects.MirilixCollaborationResponse BuildResponse()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.SessionID);

            // Denial here uses the session-specific error code rather than the project permission
            // error.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            // Loaded into memory once, so the per-attendee lookup below searches this list instead
            // of querying the database again for each attendee.
            var restricted = DbContext.SessionRestrictedUsers.Where(r => r.Session.SessionID == session.SessionID).ToList();
            var response = new ResponseObjects.MirilixCollaborationResponse();
            // The attendee rows are also loaded first, so the User lookups and the email matching
            // inside the loop run in memory.
            foreach (var attendee in DbContext.Attendees.Where(a => a.SessionID == session.SessionID && !a.Forgotten).ToList())
            {
                // Emails are compared without regard to case; if several entries share an email,
                // the first in the list is used.
                var entry = restricted.FirstOrDefault(r => string.Equals(r.Email, attendee.User.Email, StringComparison.OrdinalIgnoreCase));
                response.SessionAttendees.Add(new ResponseObjects.SessionAttendee
                {
                    UserID = attendee.UserID,
                    DefaultName = attendee.User.DefaultName,
                    SessionName = attendee.Name,
                    Status = (int)attendee.Status,
                    Email = attendee.User.Email,
                    Host = attendee.UserID == session.UserID ? 1 : 0,
                    RestrictedStatus = entry != null ? entry.Status : 0,
                    Self = attendee.UserID == user.UserID ? 1 : 0,
                    StatusMessage = attendee.StatusMessage
                });
            }

            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // This operation accepts clients that pass the version 1 and 2 gateway.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
