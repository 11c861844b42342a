/*
 * Handles a client's request to leave its current session. ValidateUser resolves the cached user
 * from the endpoint and the request data, and if that user has a session, ProcessExitSession
 * performs the exit under the LEAVE_SESSION op. Nothing is sent from here, and the finally block
 * logs under EXIT_SESSION with the code from the last step reached.
 */
using System;
using System.Net;
using System.Collections.Generic;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class ExitSessionHandler : AStudioServiceOperation
    {
        public ExitSessionHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        { }
            
        #region AStudioServiceOperation Members
        
        protected override void ExecuteInternal()
        {
            int intErrorCode = CErrorCodes.UnknownError;
            string errorMessage = null;
            
            try
            {
                // Validate user
                ServerUser user;
                if (!ValidateUser(EndPoint, this.Data, null, out user, out intErrorCode, out errorMessage))
                {
                    return;
                }

                // Validate session
                var session = user.Session;
                if (session == null)
                {
                    // A user with no session ends here with the code and message that ValidateUser
                    // left in intErrorCode and errorMessage.
                    return;
                }

                ProcessExitSession(user, session, out intErrorCode, out errorMessage, CStudioServerLib.OPs.LEAVE_SESSION);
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
        }
        #endregion
    }
}
