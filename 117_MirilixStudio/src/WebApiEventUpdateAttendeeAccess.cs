/*
 * Handles a web API event that settles an attendee's access to a session. It reads session_id,
 * username and status from the request data, then finds the session and the matching cached user.
 * It sends that user a FollowResponse with the session's public ID and the numeric status, clears
 * the user's pending session and saves the cache. It then sends an empty FollowMeResponse to every
 * user of the session. Lookup failures are logged and end the run early, and exceptions are caught
 * and logged with status 99998 in the finally block.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using log4net;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Notifications;
using System.Net;
using Newtonsoft.Json;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    public class WebApiEventUpdateAttendeeAccess : AStudioServiceOperation
    {
        public WebApiEventUpdateAttendeeAccess(IServer server, Dictionary<string, string> pData)
            : base(server, null, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            int status = 0;
            string status_message = null;
            string[] details = null;
            try
            {

                string session_id = this.Data["session_id"];
                string username = this.Data["username"];
                string status_value = this.Data["status"];

                int sessionID;
                RestrictedUserStatus status_restricted;
                // Both values must parse: session_id as an integer and status as a
                // RestrictedUserStatus name or number. Otherwise the event is only logged, and the
                // finally block still logs with status 0.
                if (!int.TryParse(session_id, out sessionID)
                    || !Enum.TryParse<RestrictedUserStatus>(status_value, out status_restricted))
                {
                    Log(string.Format("Invalid parameter(s). session_id:“{0}” status_restricted:“{1}” status_value:“{2}”", session_id, username, status_value));
                    return;
                }
                ServerSession session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);
                // The attendee lookup falls back by email in three steps: first a user pending on
                // this session, then one already in it, then any user with that email.
                ServerUser attendee = session == null ? null : Cache.ServerUsers.FirstOrDefault(u => u.Email == username && u.PendingSession_PublicID == session.PublicID);
                if (attendee == null && session != null) attendee = Cache.ServerUsers.FirstOrDefault(u => u.Email == username && u.Session_PublicID == session.PublicID);
                if (attendee == null && session != null) attendee = Cache.ServerUsers.FirstOrDefault(u => u.Email == username);
                if (session == null)
                {
                    Log(string.Format("Could not find session. session_id:“{0}”", sessionID));
                    return;
                }
                if (attendee != null)
                {
                    System.Net.EndPoint attendee_endpoint = Encoder.ParseEndPoint(attendee.EndPoint);
                    Server.Send(attendee_endpoint, "FollowResponse", new[] { "PublicID", session.PublicID, "Status", ((int)status_restricted).ToString() });
                    // Because the pending session is cleared before SaveChanges, a later lookup of
                    // this attendee no longer matches the first step.
                    attendee.PendingSession_PublicID = null;
                    Cache.SaveChanges();
                }
                var hostsAndTechnicians = session.Users.ToList();
                foreach (var user in hostsAndTechnicians)
                {
                    System.Net.EndPoint user_endpoint = Encoder.ParseEndPoint(user.EndPoint);
                    Server.Send(user_endpoint, "FollowMeResponse", new string[0]);
                }
            }
            catch (Exception ex)
            {
                status_message = string.Format("Could not process FollowMe flow. Exception:“{0}”", ex);
                status = 99998;
            }
            finally
            {
                Log("WebApiEventUpdateAttendeeAccess", status, status_message, details);
            }
        }

    }
}
