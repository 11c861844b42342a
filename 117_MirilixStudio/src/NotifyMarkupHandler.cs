/*
 * Forwards a markup-creation notice from a validated user to the rest of the session as
 * NOTIFY_MARKUP. A request whose operation is anything other than Create ends the handler early. A
 * request without a non-negative file id is rejected with ANNOT_FILE_ID_MISSING, and both early
 * paths still reach the finally log. The remaining fields are read with defaults, a receipt id is
 * generated, and the same values go into the log data and into the message sent to each other
 * user.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.SharedUtilities;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class NotifyMarkupHandler : AStudioServiceOperation
    {
        public NotifyMarkupHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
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

                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session, out errorCode, out errorMessage))
                {
                    return;
                }

                // The raw integer is cast without any range check, so an undefined value is simply
                // compared against Create.
                var operation = (EMarkupOperation)CCommands.GetInt(Data, CCommands.STR_NOTIFY_MARKUP_OPERATION, -1);
                // Returning here leaves errorCode as ValidateUserAndSession set it, and logData is
                // still null.
                if (operation != EMarkupOperation.Create)
                {
                    // Only create is supported
                    return;
                }

                int fileId = CCommands.GetInt(Data, CCommands.STR_FILE_ID, -1);
                // The -1 default marks a missing file id; for example, an absent STR_FILE_ID gives
                // -1 and fails this check, which sets the code and message logged in the finally
                // block, and the sender gets no reply.
                if (fileId < 0)
                {
                    errorCode = CErrorCodes.ANNOT_FILE_ID_MISSING;
                    errorMessage = Strings.NotifyMarkup_MissingFileID;
                    return;
                }

                int revisionId = CCommands.GetInt(Data, CCommands.STR_REVISION, -1);
                int oId = CCommands.GetInt(Data, CCommands.STR_OID, -1);
                int changeType = CCommands.GetInt(Data, CCommands.STR_NOTIFY_CHANGE_TYPE, -1);
                string name = CCommands.GetString(Data, CCommands.STR_NAME, string.Empty);
                // The receipt id is the current UTC tick count, read once, so all recipients and
                // the log share the same value for this notification.
                string id = DateTime.UtcNow.Ticks.ToString();
                string subType = CCommands.GetString(Data, CCommands.STR_SUBTYPE, string.Empty);
                // Unlike the other integer fields, a missing assignee defaults to 0 rather than
                // -1.
                int assignedTo = CCommands.GetInt(Data, CCommands.STR_ASSIGNEDTO, 0);
                // The version timestamp is a double formatted with NumberUtil.NFI in both the log
                // data and each send, so the logged and sent strings match.
                double corruptCheck = CCommands.GetDouble(Data, CCommands.STR_VERSION_TS, -1d);
                logData = new[] { CCommands.STR_LOCK_STATE, ((int)operation).ToString(), CCommands.STR_FILE_ID, fileId.ToString(),
                    CCommands.STR_REVISION, revisionId.ToString(), CCommands.STR_OID, oId.ToString(),
                    CCommands.STR_NOTIFY_CHANGE_TYPE, changeType.ToString(), CCommands.STR_NAME, name,
                    CCommands.STR_RECEIPT, id, CCommands.STR_SUBTYPE, subType, CCommands.STR_ASSIGNEDTO, assignedTo.ToString(),
                    CCommands.STR_VERSION_TS, corruptCheck.ToString(NumberUtil.NFI) };

                var users = session.Users.ToList();

                foreach (ServerUser recipient in users)
                {
                    if (recipient == user)
                    {
                        continue;
                    }

                    System.Net.EndPoint recipientEndpoint = Encoder.ParseEndPoint(recipient.EndPoint);
                    Server.Send(recipientEndpoint, CEvents.NOTIFY_MARKUP, CCommands.STR_NOTIFY_MARKUP_OPERATION, ((int)operation).ToString(),
                        CCommands.STR_FILE_ID, fileId.ToString(), CCommands.STR_REVISION, revisionId.ToString(),
                        CCommands.STR_OID, oId.ToString(), CCommands.STR_NOTIFY_CHANGE_TYPE, changeType.ToString(),
                        CCommands.STR_NAME, name, CCommands.STR_RECEIPT, id, CCommands.STR_USER_ID, user.UserID.ToString(),
                        CCommands.STR_SUBTYPE, subType, CCommands.STR_ASSIGNEDTO, assignedTo.ToString(), CCommands.STR_VERSION_TS, corruptCheck.ToString(NumberUtil.NFI));
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_NOTIFY_MARKUP, errorCode, errorMessage, logData);
            }
        }
    }
}
