/*
 * Forwards one markup event from the Studio API to every user in the session except the sender,
 * reusing the request data as the message. Before sending, a MarkupID built from the current UTC
 * ticks is added to the data. Every recipient therefore gets the same ID. Only an exception
 * changes the logged status, to 99998.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Notifications;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    //-------------------------------------------------
    /// <summary>
    /// This event is raised from the Studio API when markup operations occur.
    /// The datagram must contain the SessionID and UserID.
    /// </summary>
    public class WebAPIEventMarkup : AStudioServiceOperation
    {
        public WebAPIEventMarkup(Studio.Collaboration.IServer pServer, Dictionary<String, String> pData)
            : base(pServer, null, pData)
        { }

        protected override void ExecuteInternal()
        {
            int statusCode = -1;
            String statusText = null;
            String[] eventInfo = null;

            try
            {
                string sessionID = this.Data[StringData.SessionID];
                ServerSession session = Cache.ServerSessions.FirstOrDefault(s => s.PublicID == sessionID);
                int userID = Int32.Parse(this.Data[StringData.UserID]);
                List<ServerUser> users = session.Users.ToList();

                // Added once before the loop, so a value such as 638000000000000000 is identical
                // for all recipients; Dictionary.Add throws if the request already has a MarkupID,
                // which ends in the catch block.
                Data.Add(StringData.MarkupID, DateTime.UtcNow.Ticks.ToString());

                foreach (ServerUser user in users)
                {
                    // The user whose ID matches the request is skipped.
                    if (user.UserID != userID)
                    {
                        EndPoint endpoint = user.EndPoint.ParseEndPoint();
                        Server.Send(endpoint, ServerEvents.WebAPIEventMarkup, this.Data);
                    }
                }
            }
            catch (Exception ex)
            {
                statusText = String.Format(ExceptionConstants.ERROR_FORMAT, ex);
                statusCode = 99998;
            }
            finally
            {
                // Log event.
                this.Log(ServerEvents.WebAPIEventMarkup, statusCode, statusText, eventInfo);
            }
        }
    }
}
