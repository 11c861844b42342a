/*
 * Forwards a session update from the web API to the session's users. It checks that session_id and
 * host_id are integers and that the session is cached, strips those two keys from the request
 * data, and sends the remaining dictionary as an UpdateSession message to each user. For property
 * changes, the host named by host_id is skipped. Failures are logged with status 99998, and the
 * finally log runs on every path, including early returns.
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

namespace Mirilix.Studio
{
    public class WebApiEventUpdateSession : AStudioServiceOperation
    {
        public WebApiEventUpdateSession(IServer server, Dictionary<string, string> pData)
            : base(server, null, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            int status = -1;
            string status_message = null;
            List<string> details_list = new List<string>();
            try
            {
                string session_id = this.Data["session_id"];
                string host_id = this.Data["host_id"];

                int sessionID, hostID;
                if (!int.TryParse(session_id, out sessionID) ||
                    !int.TryParse(host_id, out hostID))
                {
                    Log(string.Format("Invalid parameter(s). host_id:“{0}” session_id:“{1}”", host_id, session_id));
                    return;
                }
                var session = Cache.ServerSessions.FirstOrDefault(s => s.SessionID == sessionID);

                if (session == null)
                {
                    Log(string.Format("Could not find session. session_id:“{0}”", session_id));
                    return;
                }
                // The two routing keys are removed from the Data dictionary itself, which then
                // serves as the message, so recipients see only the event fields. Data must
                // contain an Event key, or the lookup below throws and the error is logged.
                this.Data.Remove("session_id");
                this.Data.Remove("host_id");
                Dictionary<string, string> message = this.Data;

                var users = session.Users.ToList();
                // This is computed once before the loop, so rewriting Event for technicians does
                // not change which users are skipped.
                bool isPropertyChange = message["Event"] == "Property";
                foreach (var user in users)
                {
                    if ((!isPropertyChange) || (user.UserID != hostID))
                    {
                        if (user.Technician)
                        {
                            message["Event"] = "Delete";
                        }
                        System.Net.EndPoint user_endpoint = Encoder.ParseEndPoint(user.EndPoint);
                        Server.Send(user_endpoint, "UpdateSession", message);
                    }
                }
            }
            catch (Exception ex)
            {
                status_message = string.Format("Could not broadcast session update. Exception:“{0}”", ex);
                status = 99998;
            }
            finally
            {
                Log("WebApiEventUpdateSession", status, status_message, details_list.ToArray());
            }
        }

    }
}
