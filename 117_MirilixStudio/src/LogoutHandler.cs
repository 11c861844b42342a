/*
 * Handles a logout request by reading the user token from the request data and, inside a
 * transaction scope, removing the matching cached user. It removes the user only if that user is
 * bound to the calling endpoint. Before the removal, other users whose Subject_Token points at
 * this token are cleared, and afterwards the token's UDP connection is dropped. The outcome is
 * logged once from the finally block.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Transactions;

namespace Mirilix.Studio
{
    public class LogoutHandler : AStudioServiceOperation
    {
        #region Constructor

        public LogoutHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        {
        }

        #endregion

        #region Command Overrides

        protected override void ExecuteInternal()
        {
            // Stays -1 when no matching user is bound to this endpoint, so a rejected logout is
            // logged with -1 and no arguments.
            int status = -1;
            string error = null;
            string[] argList = null;

            try
            {
                // A missing token defaults to -1.
                var userToken = CCommands.GetInt(Data, cHandlerParams.USER_TOKEN, -1);

                var endPoint = EndPoint.ToString();

                using (var dbTS = StudioUtilities.CreateTransactionScope())
                {
                    var serverUser = Cache.ServerUsers.Find(userToken);
                    // We found user token, and it is associated with the current endpoint
                    if (serverUser != null && serverUser.EndPoint == endPoint)
                    {
                        // remove any technician requests
                        var subjectUsers = Cache.ServerUsers.Where(u => u.Subject_Token == userToken).ToList();
                        // These references are cleared before the removal, so no remaining user
                        // still points at the removed token.
                        foreach (var subjectUser in subjectUsers)
                        {
                            subjectUser.Subject_Token = null;
                        }

                        Cache.ServerUsers.Remove(serverUser);
                        Cache.SaveChanges();

                        Server.RemoveUdpConnection(userToken);

                        var email = serverUser.Email;
                        status = 0;
                        argList = new string[]{
                            cResultParams.USER_EMAIL, email
                        };
                    }

                    // Completed whether or not a user matched. An exception skips this call, so
                    // the scope is disposed without completing.
                    dbTS.Complete();
                }

            }
            catch (Exception ex)
            {
                error = String.Format("Error: A server error occurred: {0}.", ex);
                status = 99998;
            }
            finally
            {
                Log("Mirilix.Studio.Data.LogoutRequestPackage.ExecuteInternal", status, error, argList);
            }
        }

        #endregion
    }
}
