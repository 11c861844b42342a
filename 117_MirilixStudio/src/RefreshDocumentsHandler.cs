/*
 * Tells every user in the caller's session to reload their document lists. After the caller and
 * session are validated, each member's endpoint gets an empty "refresh_docs" message. Exceptions
 * become an unexpected-error code, and the finally block always logs the result.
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
    public class RefreshDocumentsHandler : AStudioServiceOperation
    {
        public RefreshDocumentsHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) {}

        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            try
            {
                ServerUser user;
                ServerSession session;

                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session, out studioErrorCode, out strError)) { return; }
                List<ServerUser> serverUserList = session.Users.ToList();
                // Unlike NotifySequencesHandler, the caller is not skipped here, so the requester
                // also receives "refresh_docs".
                foreach (ServerUser serverUser in serverUserList)
                {
                    EndPoint ep = Encoder.ParseEndPoint(serverUser.EndPoint);
                    Server.Send(ep, "refresh_docs", new string[] {});
                }
            }
            catch (Exception ex)
            {
                strError = string.Format(this.strUnexpectedError, ex);
                studioErrorCode = StudioErrorCode.EUnexpectedError;
            }
            finally
            {
                this.Log(THandlerName.refresh_docs, (int)studioErrorCode, strError, new string[0]);
            }
        }
    }
}
