/*
 * Relays a follow signal from the caller to all other members of its session, with the work in a
 * public BuildResponse that returns the error code and also hands back code and message as out
 * parameters. ExecuteInternal calls it and drops the results. Every exit from BuildResponse passes
 * through the finally block, which logs before the value leaves the method.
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
    public class FollowMeSignalR : AStudioServiceOperation
    {
        /// <summary>
        /// Class handler for FollowMe signal
        /// </summary>
        public FollowMeSignalR(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        /// <summary>
        /// Sends the follow signal to the other session users
        /// </summary>
        protected override void ExecuteInternal()
        {
            int errorCode;
            string errorMessage;
            BuildResponse(out errorCode, out errorMessage);
        }

        /// <summary>
        /// Public method to send the follow signal to the other session users
        /// </summary>
        public int BuildResponse(out int errorCode, out string errorMessage)
        {
            // Out parameters must be set before any return, and both the catch and finally read
            // them, so they start at -1 and null.
            errorCode = -1;
            errorMessage = null;
            string[] arguments = null;

            try
            {

                ServerUser user;
                ServerSession session;
                if (ValidateUserAndSession(EndPoint, Data, null, out user, out session, out errorCode, out errorMessage) == false)
                {
                    // Returns the code ValidateUserAndSession set, after the finally block has
                    // logged it.
                    return errorCode;
                }

                List<ServerUser> users = session.Users.ToList();
                foreach (ServerUser sessionUser in users)
                {
                    if (sessionUser != user)
                    {
                        EndPoint endPoint = Encoder.ParseEndPoint(sessionUser.EndPoint);
                        Server.Send(endPoint, Demeanor.StringEncryptor.ᐁ("ᒮᒯᒺ"), new string[] { Demeanor.StringEncryptor.ᐁ("ᒾᒲ"), user.UserID.ToString() });
                    }
                }
                // The code returned here is whatever validation left in errorCode, since the loop
                // never changes it.
                return errorCode;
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
            // Only reached after the catch, so the caller gets 99998 here.
            return errorCode;
        }
    }
}
