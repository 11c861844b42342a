/*
 * Sets one attendee's access status on a session and announces the change in real time.
 * UpdateAttendeeAccess resolves the caller from the token, requires access to the session and the
 * ManageAttendees permission, then settles on an email address, taken from the request or from the
 * session attendee with the given user ID. Inside a transaction scope it updates the session's
 * restricted-user row for that email or adds one. Only after the scope ends does FireRealtimeEvent
 * send the session ID, email and status. Execute returns an empty StudioResponse.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Transactions;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateAttendeeAccessWeb : AStudioOperation<UpdateAttendeeAccessWebRequest>
    {
        public StudioOperationUpdateAttendeeAccessWeb(StudioOperationParams<UpdateAttendeeAccessWebRequest> opParams)
            : base(opParams)
        {
        }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);

            UpdateAttendeeAccess();

            return new StudioResponse();
        }

        private void UpdateAttendeeAccess()
        {
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);

            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_NOMATCH);

            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.ManageAttendees))
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            string attendeeEmail = Request.AttendeeEmail;
            // Either an email or a user ID must be present; the email wins when both are given.
            if (string.IsNullOrEmpty(attendeeEmail))
            {
                if (!Request.AttendeeUserID.HasValue)
                {
                    throw new StudioException("Please specify at least one of the following: session id, attendee email, or attendee user ID.");
                }
            }

            if (string.IsNullOrEmpty(attendeeEmail))
            {
                // Only attendees already listed on the session can be named by user ID.
                var attendee = session.Attendees.FirstOrDefault(a => a.UserID == Request.AttendeeUserID.Value);
                if(attendee != null)
                {
                    attendeeEmail = attendee.User.Email;
                }
                else
                {
                    throw new StudioException("The specified attendee user ID does not match any attendee of this session.");
                }
            }

            // Trimming happens after the email is chosen, so leading or trailing spaces do not
            // affect the owner comparison or the row lookup.
            attendeeEmail = attendeeEmail.Trim();

            // if the user specified this session's current owner, stop now
            if (attendeeEmail == session.Owner.Email)
                throw new StudioException(CErrorCodes.ERROR_C_PERMISSION_DENIED);

            using (var transactionScope = StudioUtilities.CreateTransactionScope())
            {
                // Lookup and insert share one scope so the read and the save commit together;
                // without Complete the scope rolls back.
                var restrictedUser = DbContext.SessionRestrictedUsers.FirstOrDefault(
                    u => u.Email == attendeeEmail && u.Session.SessionID == session.SessionID);
                if (restrictedUser != null)
                {
                    // AttendeeAccess is stored as the enum's integer value.
                    restrictedUser.Status = (int)Request.AttendeeAccess;
                }
                else
                {
                    // A new row starts with an empty message.
                    SessionRestrictedUser newRU = new SessionRestrictedUser()
                    {
                        Email = attendeeEmail,
                        Session = session,
                        Status = (int)Request.AttendeeAccess,
                        Message = string.Empty
                    };
                    DbContext.SessionRestrictedUsers.Add(newRU);
                }
                
                DbContext.SaveChanges();
                transactionScope.Complete();
            }

            // Runs after the scope is disposed, so the event follows the committed change.
            FireRealtimeEvent(session, attendeeEmail, Request.AttendeeAccess);
        }

        private static void FireRealtimeEvent(Session session, string email, RestrictedUserStatus userStatus)
        {
            var dataForEvent = new Dictionary<string, string>();
            dataForEvent["SessionID"] = session.SessionID.ToString();
            dataForEvent["RestrictedUserEmail"] = email;
            // Status is sent as the enum member's name, whereas the database column holds its
            // number.
            dataForEvent["Status"] = userStatus.ToString();

            RealtimeEventForwarder.FireEvent("UpdateAttendeeAccess", dataForEvent);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
