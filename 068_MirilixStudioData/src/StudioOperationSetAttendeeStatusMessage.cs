using System;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Stores the status message of a user, named by e-mail, in a session, and writes the chat
    /// message the request carries to the session's history. The response holds the chat's ID;
    /// the collaboration server announces the change itself.
    /// </summary>
    public class StudioOperationSetAttendeeStatusMessage : AStudioOperation<SetAttendeeStatusMessageRequest>
    {
        public StudioOperationSetAttendeeStatusMessage(StudioOperationParams<SetAttendeeStatusMessageRequest> opParams)
            : base(opParams)
        { }

        public override StudioResponse Execute()
        {
            if (!ValidateClientCompatibility(UserAgent))
                throw new StudioException(CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT);
            return new BasicStudioResponse<int>(DoExecute());
        }

        private int DoExecute()
        {
            var user = StudioUtilities.GetUserFromEmail(DbContext, Request.UserEmail);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);

            var sessionAttendee = DbContext.Attendees.FirstOrDefault(a => a.User.UserID == user.UserID && a.Session.SessionID == session.SessionID);
            if (sessionAttendee == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOATTENDEE);

            var newStatusMessage = Request.AttendeeStatusMessage;
            sessionAttendee.StatusMessage = newStatusMessage;

            if (!string.IsNullOrEmpty(newStatusMessage))
            {
                DbContext.AttendeeStatusUpdate.Add(new AttendeeStatusUpdate()
                {
                    Attendee = sessionAttendee,
                    StatusMessage = newStatusMessage,
                    Timestamp = DateTime.UtcNow
                });
            }
            DbContext.SaveChanges();

            return StudioUtilities.AppendChatHistory(DbContext, user.UserID, session, Request.ChatMessage, -1, "", (int)ChatTypeEnum.Attendee, null, null);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
