/*
 * Handles a logout request identified by a user token and returns a LogoutResponse rather than
 * writing to the socket; ExecuteInternal is empty, so BuildResponse is the entry point. It closes
 * the user's session, then inside a transaction clears any Subject_Token references to the token,
 * drops the cached user, saves, and asks the server to remove the token's UDP connections. The
 * finally block logs the outcome on every path, including the return from inside the try.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.SignalR;

namespace Mirilix.Studio
{
    public class LogoutSignalR : AStudioServiceOperation
    {
        public LogoutSignalR(IServer server, System.Net.EndPoint pEndPoint)
            : base(server, pEndPoint, null)
        {
            return;
        }

        protected override void ExecuteInternal()
        {
            // do nothing
        }

        public LogoutResponse BuildResponse(int userToken)
        {
            int errorCode = CErrorCodes.INTERNAL_ERROR;
            string errorMessage = null;
            string[] logData = null;

            try
            {
                string endPoint = EndPoint.ToString();
                // find the user for the userToken passed in
                ServerUser user = Cache.ServerUsers.Find(userToken);
                // The cached user must be registered at the caller's endpoint; a token found under
                // another endpoint is ignored, and errorCode stays at INTERNAL_ERROR for the log.
                if (user != null && user.EndPoint == endPoint && user.Session != null)
                {
                    // call to process the exit for the session
                    ProcessExitSession(user, user.Session, out errorCode, out errorMessage, CMobileDevice.STR_LOGOUT);
                }

                using (var transScope = StudioUtilities.CreateTransactionScope())
                {
                    if (user != null && user.EndPoint == endPoint)
                    {
                        // Other cached users may hold this token in Subject_Token; setting those
                        // to null before removing the user leaves no entry pointing at a token
                        // that is gone.
                        var foundUsers = Cache.ServerUsers.Where(x => x.Subject_Token == userToken).ToList();
                        foreach (var foundUser in foundUsers)
                        {
                            foundUser.Subject_Token = null;
                        }
                        Cache.ServerUsers.Remove(user);
                        Cache.SaveChanges();

                        // Let the server handle removing the appropriate UDP connections.
                        Server.RemoveUdpConnection(userToken);

                        errorCode = CErrorCodes.SUCCESS;
                        logData = new string[] { CCommands.STR_EMAIL, user.Email };
                    }

                    // The scope is completed even when no user matched, so in that case it commits
                    // with nothing changed.
                    transScope.Complete();
                }
                return new LogoutResponse {errorCode = 0};
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_LOGOUT, errorCode, errorMessage, logData);
            }
            return new LogoutResponse {errorCode = errorCode, errorMessage = errorMessage};
        }
    }
}
