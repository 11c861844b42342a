/*
 * Passes a popup state change from a validated user to the other users of the session as
 * NOTIFY_POPUP. The event carries the file id, revision, object id, state and the sender's UserID.
 * Integer fields default to -1 when absent and the state defaults to null, and all of them are
 * forwarded without checks. Log data is filled before sending, and the finally block records it
 * under STR_NOTIFY_POPUP_STATE.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class NotifyPopupHandler : AStudioServiceOperation
    {
        public NotifyPopupHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        {
            return;
        }

        protected override void ExecuteInternal()
        {
            var errorCode = CErrorCodes.INTERNAL_ERROR;
            string errorMessage = null;
            string[] logData = null;

            try
            {
                ServerSession session;
                ServerUser user;

                // A failed validation returns here; errorCode and errorMessage come from
                // ValidateUserAndSession and are logged by the finally block.
                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session, out errorCode, out errorMessage))
                {
                    return;
                }

                int fileId = CCommands.GetInt(Data, CCommands.STR_FILE_ID, -1);
                int revisionId = CCommands.GetInt(Data, CCommands.STR_REVISION, -1);
                int oId = CCommands.GetInt(Data, CCommands.STR_OID, -1);
                // An absent state stays null and is passed as null into both logData and every
                // Send call.
                string state = CCommands.GetString(Data, CCommands.STR_STATE, null);

                logData = new[] { CCommands.STR_FILE_ID, fileId.ToString(), CCommands.STR_REVISION, revisionId.ToString(),
                    CCommands.STR_OID, oId.ToString(), CCommands.STR_STATE, state };

                var users = session.Users.ToList();

                // The loop iterates a list copy of the session's users and skips the entry equal
                // to the sender under ==, so each other user gets one event.
                foreach (ServerUser recipient in users)
                {
                    if (recipient == user)
                    {
                        continue;
                    }

                    System.Net.EndPoint recipientEndpoint = Encoder.ParseEndPoint(recipient.EndPoint);
                    Server.Send(recipientEndpoint, CEvents.NOTIFY_POPUP, CCommands.STR_FILE_ID, fileId.ToString(),
                        CCommands.STR_REVISION, revisionId.ToString(), CCommands.STR_USER_ID, user.UserID.ToString(),
                        CCommands.STR_OID, oId.ToString(), CCommands.STR_STATE, state);
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_NOTIFY_POPUP_STATE, errorCode, errorMessage, logData);
            }
        }
    }
}
