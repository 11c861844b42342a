/*
 * Sets the caller's attendee status message and announces the change to the session. After
 * validation, the "sm" text, the caller's email, the session's public id and a generated chat line
 * go to StudioOperationSetAttendeeStatusMessage. The caller then gets a "stat" reply: it carries
 * an error code and message on failure and is empty on success. On success every session user, the
 * caller included, receives "update_attendee" followed by a "chat" entry built around the returned
 * record id. The finally block logs the result.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    public class SetAttendeeStatusMessageHandler : AStudioServiceOperation
    {
        public SetAttendeeStatusMessageHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        { }
        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            string[] requestLogParams = null;
            try
            {
                ServerUser user;
                ServerSession session;

                // The "stat" name passed here is the same command name used for the replies below.
                if (!ValidateUserAndSession(EndPoint, Data, "stat", out user, out session, out studioErrorCode, out strError)) { return; }
                
                string sMisc = CCommands.GetString(Data, "sm", string.Empty);
                // A blank "sm" gives "updated attendee-status-message to: <blank> " with a
                // trailing space, while "Away" gives "updated attendee-status-message to: Away".
                string strUserAttendeeChatMessage = "updated attendee-status-message to: " + (string.IsNullOrEmpty(sMisc) ? "<blank> ": sMisc);

                requestLogParams = new string[] { "sm", sMisc };
                StudioOperationParams<SetAttendeeStatusMessageRequest> setStatusOperationParams = new StudioOperationParams<SetAttendeeStatusMessageRequest>
                {
                    Request = new SetAttendeeStatusMessageRequest
                    {
                        UserEmail = user.Email,
                        PublicSessionID = session.PublicID,
                        AttendeeStatusMessage = sMisc,
                        ChatMessage = strUserAttendeeChatMessage
                    },
                    UserAgent = user.UserAgent
                };

                // The "as" cast gives null when the operation returns a different response type.
                // The error code comes separately through the out parameter.
                BasicStudioResponse<int> re = StudioUtilities.ExecuteOperationWithParams<StudioOperationSetAttendeeStatusMessage, StudioOperationParams<SetAttendeeStatusMessageRequest>>(setStatusOperationParams, out int operationErrorCode) as BasicStudioResponse<int>;
                studioErrorCode = (StudioErrorCode)operationErrorCode;
                // Both checks are needed, because a success code with a null response would
                // otherwise reach re.Value and throw.
                if (studioErrorCode != StudioErrorCode.ENoErrors || re == null)
                {
                    strError = strError = CErrorCodes.Lookup((int)studioErrorCode);
                    Server.Send(EndPoint, "stat", new string[]{"error", ((int) studioErrorCode).ToString( ), "msg", strError});
                }
                else
                {
                    Server.Send(EndPoint, "stat", new string[0]);
                    
                    Dictionary<string, string> chatData = null;
                    // The record id returned by the operation becomes the chat entry's "cid".
                    int recordId = re.Value;
                    
                    // One dictionary is built and shared by every chat send below. "cd" holds the
                    // current UTC time, and "ct" holds the numeric value of the attendee-status
                    // chat type.
                    chatData = new Dictionary<string, string>();
                    chatData["uid"] = user.UserID.ToString();
                    chatData["cid"] = recordId.ToString();
                    CCommands.SetDate(chatData, "cd", DateTime.UtcNow);
                    chatData["ct"] = ((int)StudioChatType.EStudioAttendeeStatusMessage).ToString();
                    chatData["cm"] = strUserAttendeeChatMessage;
                    List<ServerUser> serverUserList = session.Users.ToList();
                    foreach (ServerUser serverUser in serverUserList)
                    {
                        EndPoint ep = Encoder.ParseEndPoint(serverUser.EndPoint);
                        // Each user receives "update_attendee" before the "chat" message.
                        Server.Send(ep, "update_attendee", new string[0]);
                        Server.Send(ep, "chat", chatData);
                    }
                }
            }
            catch (Exception ex)
            {
                strError = string.Format(this.strUnexpectedError, ex);
                studioErrorCode = StudioErrorCode.EUnexpectedError;
            }
            finally
            {
                this.Log(THandlerName.set_attendee_status_message, (int)studioErrorCode, strError, requestLogParams);
            }
        }
    }
}
