/*
 * Sets the calling user's status message in a session and announces the change. DoExecute resolves
 * the user by token and the session by public ID, checks access, and updates that user's attendee
 * row. It saves the change, appends a chat history line describing it, and fires a realtime event
 * carrying that chat entry's ID. The operation returns the chat history ID.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using SessionPermissionType = Mirilix.Core.Utilities.Collaboration.SessionPermissionType;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;
using CErrorCodes = Mirilix.Core.Utilities.Collaboration.CErrorCodes;
using Mirilix.Studio.Data.EntityModel;
using Attendee = Mirilix.Studio.Data.EntityModel.Attendee;

namespace Mirilix.Studio.Data
{
    public class SetAttendeeStatusMessageWebRequest
    {
        public string UserToken { get; set; }
        public string PublicSessionID { get; set; }
        public string AttendeeStatusMessage { get; set; }
    }

    public class StudioOperationSetAttendeeStatusMessageWeb : AStudioOperation<SetAttendeeStatusMessageWebRequest>
    {
        public StudioOperationSetAttendeeStatusMessageWeb(StudioOperationParams<SetAttendeeStatusMessageWebRequest> opParams)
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
            var user = StudioUtilities.GetUser(DbContext, Request.UserToken, Identity, ClientStudioVersion);
            var session = StudioUtilities.GetSession(DbContext, Request.PublicSessionID);

            // Any user with access may set a status in a live session. The extra permission check
            // below applies only when the session has expired.
            if (!StudioUtilities.UserHasAccessToSession(DbContext, user, session))
                throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            if (session.Expired)
            {
                // In an expired session, only a user holding FullControl may still change the
                // status.
                const SessionPermissionType sufficientStatusMessagePermissions = SessionPermissionType.FullControl;
                if (!StudioUtilities.UserMeetsAnySessionPermissions(DbContext, user, session, sufficientStatusMessagePermissions))
                    throw new StudioException(CErrorCodes.ERROR_C_SESSION_USER_DENIED);
            }
            // The attendee row is matched on both user and session. A user who has access but no
            // attendee row in this session gets ERROR_C_NOATTENDEE.
            var sessionAttendee = DbContext.Attendees.FirstOrDefault(a => a.User.UserID == user.UserID && a.Session.SessionID == session.SessionID);
            if (sessionAttendee == null)
                throw new StudioException(CErrorCodes.ERROR_C_NOATTENDEE);
            var newStatusMessage = Request.AttendeeStatusMessage;
            sessionAttendee.StatusMessage = newStatusMessage;

            // An empty string clears the message without adding a history row. Any other value,
            // null included, adds an AttendeeStatusUpdate row stamped with the UTC time.
            if (newStatusMessage != "")
            {
                var statusMessageUpdate = new AttendeeStatusUpdate()
                {
                    Attendee = sessionAttendee,
                    StatusMessage = newStatusMessage,
                    Timestamp = DateTime.UtcNow
                };
                DbContext.AttendeeStatusUpdate.Add(statusMessageUpdate);
            }
            // A single SaveChanges call stores the attendee change and any history row together.
            DbContext.SaveChanges();

            // An empty or null message reads as "Cleared", so "" produces "changed their Attendee
            // Status to: Cleared", while "Busy" produces "changed their Attendee Status to: Busy".
            var message = "changed their Attendee Status to: " + (string.IsNullOrEmpty(newStatusMessage) ? "Cleared" : newStatusMessage);

            // The returned chat history ID is sent in the realtime event and is also the value
            // this operation returns.
            var statusMessageChatHistoryID = StudioUtilities.AppendChatHistory(DbContext, user.UserID, session, message, -1, "", (int)ChatTypeEnum.Attendee, null, null);

            // Fired after the save and the chat append, so the event can carry the new chat
            // entry's ID.
            SendRealtimeNotification(user, session, newStatusMessage, statusMessageChatHistoryID);

            return statusMessageChatHistoryID;
        }

        private void SendRealtimeNotification(User user, Session session, string newMessage, int chatHistoryID)
        {
            var replacements = new Dictionary<string, string>();
            replacements["UserID"] = user.UserID.ToString();
            replacements["SessionID"] = session.SessionID.ToString();
            // The raw message is sent here, not the "Cleared" wording, so listeners receive the
            // empty string when a status is cleared.
            replacements["Message"] = newMessage;
            replacements["ChatHistoryID"] = chatHistoryID.ToString();

            // Listeners receive the user, session, message and chat history ID as string values
            // under the "AttendeeStatusMessageUpdate" event name.
            RealtimeEventForwarder.FireEvent("AttendeeStatusMessageUpdate", replacements);
        }

        public override bool ValidateClientCompatibility(string userAgent)
        {
            return BasicClientVersionCompatibilityGateway.Version1And2Compatible.ValidateClientCompatibility(userAgent);
        }
    }
}
