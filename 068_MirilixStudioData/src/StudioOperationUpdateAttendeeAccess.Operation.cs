/*
 * Sets one attendee's access status on a session. Execute first checks the client's user agent,
 * then EditAttendeeAccess checks the requester's rights, works out the attendee's email, refuses
 * the session owner, and inserts or updates a SessionRestrictedUser row inside a transaction
 * scope. The trimmed email is returned in the response.
 */
using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using System.Data.Linq;
using System.Transactions;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    public class StudioOperationUpdateAttendeeAccess : AStudioOperation<UpdateAttendeeAccessRequest>
    {
        public StudioOperationUpdateAttendeeAccess(StudioOperationParams<UpdateAttendeeAccessRequest> opParams) : base(opParams) {}
        
        public override StudioResponse Execute()
        {
            // A client that fails this check is turned away before any database reads or writes.
            if (!ValidateClientCompatibility(UserAgent))
            {
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            }

            UpdateAttendeeAccessResponse response = EditAttendeeAccess();

            return new BasicStudioResponse<UpdateAttendeeAccessResponse>(response);
        }

        private UpdateAttendeeAccessResponse EditAttendeeAccess()
        {
            var user = StudioUtilities.GetUserFromEmail(DbContext, Request.UserEmail);

            //Validate requester has permission to edit attendee's access for this session
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);
            // The requester must pass both checks, plain access and then FullControl, and each
            // failure throws the same denied error.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }
            if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, SessionPermissionType.FullControl))
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            //Get the attendee email with the attendee userID; if the attendee userID is not specified, get the first attendee whose user ID is null
            var attendeeEmail = Request.AttendeeEmail;
            if (string.IsNullOrEmpty(attendeeEmail))
            {
                // Only used when no email was given; the first attendee whose UserID equals the
                // requested one is taken, and having none throws ERROR_C_NOATTENDEE.
                Attendee attendee = session.Attendees.FirstOrDefault(a => a.UserID == Request.AttendeeUserID);
                if (attendee != null)
                {
                    attendeeEmail = attendee.User.Email;
                }
                else
                {
                    throw new StudioException(CErrorCodes.ERROR_C_NOATTENDEE);
                }
            }
            attendeeEmail = attendeeEmail.Trim();

            //Validate if attendee email is not the owner 
            if (attendeeEmail == session.Owner.Email)
            {
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }

            // If SaveChanges throws, Complete is never reached and disposing the scope leaves the
            // change uncommitted.
            using (TransactionScope scope = StudioUtilities.CreateTransactionScope())
            {
                //Check if attendee already has a status
                var restrictedUser = DbContext.SessionRestrictedUsers.FirstOrDefault(x => x.Email == attendeeEmail && x.Session.SessionID == session.SessionID);
                if (restrictedUser != null)
                {   //Update existing status
                    // An existing row keeps its Message; only Status is replaced.
                    restrictedUser.Status = (int)Request.AttendeeAccess;
                }
                else
                {   //Otherwise create new status
                    restrictedUser = new SessionRestrictedUser 
                        {
                            Email = attendeeEmail,
                            Session = session,
                            Status = (int)Request.AttendeeAccess,
                            Message = string.Empty,
                        };
                    DbContext.SessionRestrictedUsers.Add(restrictedUser);
                }

                DbContext.SaveChanges();

                // Complete must come after SaveChanges so the saved change is part of what the
                // scope commits.
                scope.Complete();
            }

            var response = new UpdateAttendeeAccessResponse();
            response.AttendeeEmail = attendeeEmail;
            return response;
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            // The version rule lives in a shared gateway, so this operation accepts whatever
            // Version1And2Compatible accepts.
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
