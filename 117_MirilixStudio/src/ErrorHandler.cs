/*
 * Handles an error report for a connection. It finds the first cached user at this endpoint, drops
 * that user's UDP connection and makes the user leave any current session through
 * ProcessExitSession, then removes the user from the Cache. The inner finally makes the removal
 * happen whether or not the user had a session or the exit threw. Every path is logged under
 * OPs.ERROR with the reported error text and, when a user was found, the token and email.
 */
using System;
using System.Net;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Collections.Generic;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class ErrorHandler : AStudioServiceOperation
    {
        public ErrorHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        { }
            
        #region AStudioServiceOperation Members
        
        protected override void ExecuteInternal()
        {
            // Stays 0 when no user matches the endpoint or the user has no session, because
            // ProcessExitSession is then never called.
            var intErrorCode = 0;
            string errorMessage = null;

            List<string> logLabels = new List<string>();
            logLabels.Add(CStudioServerLib.Params.ERROR);
            // The reported error is read before the try, so the log labels always start with it.
            logLabels.Add(this.Data[CStudioServerLib.Params.ERROR]);
            try
            {
                var strEndPoint = EndPoint.ToString();
                var user = Cache.ServerUsers.FirstOrDefault(u => u.EndPoint == strEndPoint);
                if(user != null)
                {
                    var token = user.Token;
                    // Remove UDP Endpoint from local list of connections
                    Server.RemoveUdpConnection(token);

                    try
                    {
                        logLabels.Add(CStudioServerLib.LogParams.TOKEN);
                        logLabels.Add(token.ToString());
                        logLabels.Add(CStudioServerLib.LogParams.EMAIL);
                        logLabels.Add(user.Email);

                        // Kill session
                        var session = user.Session;
                        if (session == null)
                        {
                            // Returning here still runs the inner finally, so a user with no
                            // session is removed from the cache too.
                            return;
                        }
                        ProcessExitSession(user, session, out intErrorCode, out errorMessage, CStudioServerLib.OPs.LEAVE_SESSION);
                    }
                    finally
                    {
                        Cache.ServerUsers.Remove(user);
                        Cache.SaveChanges();
                    }
                }
            }
            catch (DbUpdateConcurrencyException)
            {
                // A concurrency conflict while saving is logged as success with no message.
                intErrorCode = CErrorCodes.Success;
                errorMessage = null;
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception Encountered. Step: N/A ({0})", ex);
                intErrorCode = CErrorCodes.ExceptionEncountered;
            }
            finally
            {
                Log(CStudioServerLib.OPs.ERROR, intErrorCode, errorMessage, logLabels.ToArray());
            }
        }
        #endregion
    }
}
