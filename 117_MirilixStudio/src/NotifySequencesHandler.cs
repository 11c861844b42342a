/*
 * Relays a sequence change to the other members of the caller's session. After the caller and
 * session are validated, the "sid" value is read and sent as an "update_doc" message to every
 * session user except the caller. Any exception becomes an unexpected-error code, and the finally
 * block logs the outcome with the sid.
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
    public class NotifySequencesHandler : AStudioServiceOperation
    {
        public NotifySequencesHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            string[] requestLogParams = null;
            try
            {
                ServerUser user;
                ServerSession session;

                // On a failed validation the early return still passes through finally, so the log
                // gets the code set by validation with no request parameters.
                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session, out studioErrorCode, out strError)) { return; }
                // A missing "sid" becomes -1, and that value is relayed unchanged.
                int iSequenceID = CCommands.GetInt(Data, "sid", -1);
                requestLogParams = new string[] { "sid", iSequenceID.ToString() };
                List<ServerUser> serverUserList = session.Users.ToList();
                foreach (ServerUser serverUser in serverUserList)
                {
                    // Skips the caller's own entry so it is not told about its own change.
                    if (serverUser != user)
                    {
                        EndPoint ep = Encoder.ParseEndPoint(serverUser.EndPoint);
                        Server.Send(ep, "update_doc", new string[] { "sid", iSequenceID.ToString() });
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
                this.Log(THandlerName.notify_seq, (int)studioErrorCode, strError, requestLogParams);
            }
        }
    }
}
