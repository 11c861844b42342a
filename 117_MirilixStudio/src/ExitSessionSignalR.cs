/*
 * Lets a SignalR caller leave its session and get the outcome back as an ExitSessionResponse
 * instead of a sent message. ExecuteInternal is empty, and BuildResponse does the work. The user
 * must match both the given token and this endpoint. A missing user or a missing session returns
 * an error response, and otherwise ProcessExitSession runs. Every return passes through the
 * finally block, which logs under EXIT_SESSION.
 */
using System;
using System.Net;
using System.Linq;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.SignalR;

namespace Mirilix.Studio
{
    public class ExitSessionSignalR : AStudioServiceOperation
    {
        public ExitSessionSignalR(IServer server, EndPoint pEndPoint)
            : base(server, pEndPoint, null)
        {}
            
        #region AStudioServiceOperation Members
        protected override void ExecuteInternal()
        {
        }

        /// <summary>
        /// publicSessionID is not read, because the session comes from the cached user.
        /// </summary>
        public ExitSessionResponse BuildResponse(int userToken, string publicSessionID)
        {
            var intErrorCode = CErrorCodes.UnknownError;
            string errorMessage = null;

            try
            {
                var endPointStr = EndPoint.ToString();
                // Both conditions must hold, so a valid token arriving from another endpoint gets
                // InvalidUserID.
                var user = Cache.ServerUsers.FirstOrDefault(u => (u.Token == userToken)  && (u.EndPoint == endPointStr));
                Cache.ServerUsers.Where(u => u.EndPoint == endPointStr).ToList();
                if (user == null)
                {
                    // For this return and the one below, the finally log records intErrorCode as
                    // it stands, still UnknownError, and the specific code goes only into the
                    // response.
                    var invalidUserCode = CErrorCodes.InvalidUserID;
                    return new ExitSessionResponse
                    {
                        errorCode = invalidUserCode,
                        errorMessage = CErrorCodes.Lookup(invalidUserCode)
                    };
                }
                
                var session = user.Session;
                if (session == null)
                {
                    return new ExitSessionResponse
                    {
                        errorCode = CErrorCodes.NotInCollabSession, 
                        errorMessage = CErrorCodes.Lookup(CErrorCodes.NotInCollabSession)
                    };
                }
                
                ProcessExitSession(user, session, out intErrorCode, out errorMessage, CStudioServerLib.OPs.LEAVE_SESSION);

                // Reports the code ProcessExitSession put in intErrorCode; the log in
                // finally gets that same code.
                return new ExitSessionResponse
                {
                    errorCode = intErrorCode,
                    errorMessage = errorMessage
                };
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception Encountered. Step: N/A ({0})", ex);
                intErrorCode = CErrorCodes.ExceptionEncountered;
            }
            finally
            {
                Log(CStudioServerLib.OPs.EXIT_SESSION, intErrorCode, errorMessage);   
            }

            // Reached only after the catch, so the response carries ExceptionEncountered and the
            // formatted exception text.
            return new ExitSessionResponse
            {
                errorCode = intErrorCode,
                errorMessage = errorMessage
            };
        }

        #endregion
    }
}
