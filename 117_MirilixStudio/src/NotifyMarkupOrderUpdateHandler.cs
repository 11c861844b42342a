/*
 * Broadcasts a new markup ordering to the other users of a validated user's session as
 * NOTIFY_MARKUP_ORDER_UPDATE. The STR_OCLS field is decoded into an int-to-double dictionary and
 * re-encoded, together with the file id and revision, into a single event dictionary. That one
 * dictionary is sent to each recipient. Nothing is added to the log data, so the finally block
 * logs only the operation name and the error state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using System.Net;

namespace Mirilix.Studio
{
    public class NotifyMarkupOrderUpdateHandler : AStudioServiceOperation
    {
        public NotifyMarkupOrderUpdateHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        {
            return;
        }

        protected override void ExecuteInternal()
        {
            int errorCode = CErrorCodes.INTERNAL_ERROR;
            string errorMessage = null;
            string[] logData = null;

            try
            {
                ServerSession session;
                ServerUser user;

                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session,
                        out errorCode, out errorMessage))
                {
                    return;
                }
                int fileId = CCommands.GetInt(Data, CCommands.STR_FILE_ID, -1);
                int revisionId = CCommands.GetInt(Data, CCommands.STR_REVISION, -1);
                // Because the map is decoded and then re-encoded through CCommands, recipients get
                // it in the form SetDictionary writes rather than as the raw request text.
                var ocls = CCommands.GetDictionaryIntDouble(Data, CCommands.STR_OCLS);

                var users = session.Users.ToList();
                Dictionary<string, string> eventData = new Dictionary<string, string>();
                eventData[CCommands.STR_FILE_ID] = fileId.ToString();
                eventData[CCommands.STR_REVISION] = revisionId.ToString();
                CCommands.SetDictionary(eventData, CCommands.STR_OCLS, ocls);
                users.ForEach(delegate(ServerUser p)
                {
                    // Returning from the delegate skips only this recipient, and ForEach goes on
                    // to the next user.
                    if (p == user)
                    {
                        return;
                    }

                    EndPoint recipientEndpoint = Encoder.ParseEndPoint(p.EndPoint);
                    Server.Send(recipientEndpoint, CEvents.NOTIFY_MARKUP_ORDER_UPDATE, eventData);
                });
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_NOTIFY_MARKUP_ORDER_UPDATE, errorCode, errorMessage, logData);
            }
        }
    }
}
