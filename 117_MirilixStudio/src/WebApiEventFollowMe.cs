/*
 * Handles a follow-me request. It looks up the requesting user and the session in the cache, then
 * sends GOTOUSER, carrying the requester's ID, to every other member of that session. The finally
 * block writes a FOLLOWME log entry on every path.
 */
using Mirilix.Studio.Collaboration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Studio
{
    public class WebAPIEventFollowMe : AStudioServiceOperation
    {
        public WebAPIEventFollowMe(IServer server, Dictionary<String, String> pData): base(server, null, pData) { }

        protected override void ExecuteInternal()
        {
            // Nothing sets this on success, so both a completed broadcast and an early return log
            // -1; only a caught exception changes it to ERROR_UNKNOWN.
            Int32 result = -1;
            String error = null;
            string[] extra = null;

            try
            {
                string parsedRequestUserID = Data["RequestUserID"];
                string parsedRequestSessionID = Data["RequestSessionID"];

                int userID;
                int sessionID;
                // A missing key in Data throws before this check and lands in the catch; an
                // unparseable ID returns without sending anything.
                if (!Int32.TryParse(parsedRequestUserID, out userID) || !Int32.TryParse(parsedRequestSessionID, out sessionID))
                {
                    return;
                }

                var user = Cache.ServerUsers.FirstOrDefault(u => u.UserID == userID);
                var session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);

                if (user == null || session == null)
                {
                    return;
                }

                var userList = session.Users.ToList();

                foreach (var u in userList)
                {
                    if (u != user)
                    {
                        var userEndpoint = Encoder.ParseEndPoint(u.EndPoint);
                        Server.Send(userEndpoint, API.GOTOUSER, "RequestUserID", user.UserID.ToString());
                    }
                }

            }
            catch (Exception ex) { error = String.Format("An unhandled exception happened during the operation: {0}", ex); result = (int)STATUS_CODE.ERROR_UNKNOWN; }
            finally
            {
                Log(API.FOLLOWME, result, error, extra);
            }
        }
    }
}
