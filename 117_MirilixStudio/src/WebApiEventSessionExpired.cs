/*
 * Tells every user of an expired session that it has expired. The session is found by matching its
 * PublicID against the string in Data["SessionID"], and the incoming Data is forwarded unchanged
 * as SESSIONEXPIRED to each member's endpoint. The outcome is logged under KILLSESSION.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio
{
    public class WebAPIEventSessionExpired : AStudioServiceOperation
    {
        public WebAPIEventSessionExpired(IServer pServer, Dictionary<String, String> pData)
            : base(pServer, null, pData) { }

        protected override void ExecuteInternal()
        {
            Int32 result = -1;
            String error = null;
            string[] extra = null;

            try
            {
                var parsedSessionID = Data["SessionID"];
                // A missing key or an unknown PublicID throws here or on the next line, and the
                // catch logs it as ERROR_UNKNOWN; on success, result stays at -1.
                var session = Cache.ServerSessions.FirstOrDefault(s => s.PublicID == parsedSessionID);
                var loggedInUsers = session.Users.ToList();
                foreach (var user in loggedInUsers)
                {
                    var userEndpoint = Encoder.ParseEndPoint(user.EndPoint);
                    Server.Send(userEndpoint, API.SESSIONEXPIRED, this.Data);
                }


            }
            catch (Exception ex) { error = String.Format("An unhandled exception happened during the operation: {0}", ex); result = (int)STATUS_CODE.ERROR_UNKNOWN; }
            finally
            {
                Log(API.KILLSESSION, result, error, extra);
            }
        }
    }
}
