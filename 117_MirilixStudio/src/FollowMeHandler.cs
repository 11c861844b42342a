/*
 * Relays a follow signal from one session member to every other member of the same session. After
 * ValidateUserAndSession checks the caller, one message per other member goes out carrying the
 * caller's UserID. Validation failures and exceptions all reach the finally block, which logs
 * errorCode and errorMessage on every path.
 */
using Mirilix.Core.Utilities;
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
    public class FollowMeHandler : AStudioServiceOperation
    {
        /// <summary>
        /// Class handler for FollowMe signal
        /// </summary>
        public FollowMeHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        /// <summary>
        /// Validate the request and send the follow signal to the other session users
        /// </summary>
        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string errorMessage = null;
            string[] arguments = null;

            try
            {

                ServerUser user;
                ServerSession session;
                // When validation fails it has already filled errorCode and errorMessage, so
                // returning here still logs them in finally.
                if (ValidateUserAndSession(EndPoint, Data, null, out user, out session, out errorCode, out errorMessage) == false)
                {
                    return;
                }

                // ToList copies the members first, so the loop walks a fixed list while the
                // messages go out.
                List<ServerUser> users = session.Users.ToList();
                foreach (ServerUser sessionUser in users)
                {
                    // Skipping the caller means it gets no copy of its own signal.
                    if (sessionUser != user)
                    {
                        EndPoint endPoint = Encoder.ParseEndPoint(sessionUser.EndPoint);
                        Server.Send(endPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒯᒺ"), new string[] { Demeanor.StringEncryptor.ᐁ("ᒾᒲ"), user.UserID.ToString()});
                    }
                }
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Demeanor.StringEncryptor.ᐁ("ᒪᓗᒉᓞᓗᓔᓗᓘᓠᓗᒉᓎᓛᓛᓘᓛᒉᓑᓊᓜᒉᓘᓌᓌᓞᓛᓎᓍᒣᒉᓤᒙᓦ"), ex);
                errorCode = 99998;
            }
            finally
            {
                Log(Demeanor.StringEncryptor.ᐁ("ᒯᓘᓕᓕᓘᓠᒉᒶᓎ"), errorCode, errorMessage, arguments);
            }
        }
    }
}
