/*
 * Tells the other users of a validated user's session that a markup batch changed, sending
 * NOTIFY_MARKUP_BATCH with the file id, the revision and the sender's UserID to each of them. File
 * id and revision default to -1 when absent and are forwarded without checks. Log data is set
 * before the sends, so the finally block records file and revision even if a send throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class NotifyMarkupBatchHandler : AStudioServiceOperation
    {
        public NotifyMarkupBatchHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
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

                int fileId = CCommands.GetInt(Data, CCommands.STR_FILE_ID, -1);
                int revisionId = CCommands.GetInt(Data, CCommands.STR_REVISION, -1);

                logData = new[] { CCommands.STR_FILE_ID, fileId.ToString(), CCommands.STR_REVISION, revisionId.ToString() };

                // The session's users are copied into a list first, so the loop iterates a
                // snapshot rather than the session's own collection.
                var users = session.Users.ToList();

                foreach (ServerUser recipient in users)
                {
                    // Only the entry equal to the sender under == is skipped, so the sender gets
                    // no copy of its own notification.
                    if (recipient == user)
                    {
                        continue;
                    }

                    System.Net.EndPoint recipientEndpoint = Encoder.ParseEndPoint(recipient.EndPoint);
                    Server.Send(recipientEndpoint, CEvents.NOTIFY_MARKUP_BATCH, CCommands.STR_FILE_ID, fileId.ToString(),
                        CCommands.STR_REVISION, revisionId.ToString(), CCommands.STR_USER_ID, user.UserID.ToString());
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_NOTIFY_MARKUP_BATCH, errorCode, errorMessage, logData);
            }
        }
    }
}
