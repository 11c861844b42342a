/*
 * Finalizes a session at the request of one of its members. After ValidateUserAndSession resolves
 * the user and session, a finalize operation runs through StudioUtilities, and on failure the
 * caller gets an error reply under FINALIZE_SESSION. On success, every other cached member of the
 * session is sent a comment-timestamp notice and has its session cleared. The caller then gets a
 * bare FINALIZE_SESSION reply, and the finally block logs the last code.
 */
using System;
using System.Net;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public class FinalizeSessionHandler : AStudioServiceOperation
    {
        public FinalizeSessionHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        { }

        #region AStudioServiceOperation Members

        protected override void ExecuteInternal()
        {
            int intErrorCode = CErrorCodes.UnknownError;
            string errorMessage = null;
            
            try
            {
                // Validate
                ServerUser user;
                ServerSession session;
                // ValidateUserAndSession sets the error code and message itself, so a failed check
                // just returns and is logged.
                if (!ValidateUserAndSession(EndPoint, this.Data, CStudioServerLib.Commands.FINALIZE_SESSION, out user, out session, out intErrorCode, out errorMessage))
                {
                    return;
                }

                var finalizeOp = new StudioOperationParams<FinalizeSessionRequest>
                {
                    Request = new FinalizeSessionRequest
                    {
                        UserEmail = user.Email,
                        PublicSessionID = session.PublicID
                    },
                    UserAgent = user.UserAgent
                };

                StudioUtilities.ExecuteOperationWithParams<StudioOperationFinalizeSession, StudioOperationParams<FinalizeSessionRequest>>(finalizeOp, out intErrorCode);
                if (intErrorCode != CErrorCodes.Success)
                {
                    errorMessage = errorMessage = CErrorCodes.Lookup(intErrorCode);
                    Server.Send(EndPoint, CStudioServerLib.Commands.FINALIZE_SESSION, new string[]
                    {
                        CStudioServerLib.Params.ERROR_CODE, intErrorCode.ToString(),
                        CStudioServerLib.Params.ERROR_MESSAGE, errorMessage
                    });
                    return;
                }

                // ToList takes a snapshot, so ClearUserSession can change the session's users
                // without disturbing the loop.
                var rUsers = session.Users.ToList();
                // This value is never changed in the loop, so every notice carries the timestamp
                // value "0".
                var intTokenId = 0;
                foreach (var rUser in rUsers)
                {
                    if (rUser != user)   // don't notify self
                    {
                        // notify others
                        var ep = Encoder.ParseEndPoint(rUser.EndPoint);

                        Server.Send(ep, CStudioServerLib.Commands.NOTIFY_IGNORE_COMMENT_OP_TIME_STAMP, new string[]
                            {
                                CStudioServerLib.Params.OP_COMMENT_TIMESTAMP, intTokenId.ToString(),
                            });

                        // Only the other members' sessions are cleared here, not the caller's own.
                        ClearUserSession(rUser);
                    }
                }

                Server.Send(EndPoint, CStudioServerLib.Commands.FINALIZE_SESSION);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format("Exception Encountered. Step: N/A ({0})", ex);
                intErrorCode = CErrorCodes.ExceptionEncountered;
            }
            finally
            {
                Log(CStudioServerLib.OPs.FINALIZE_SESSION, intErrorCode, errorMessage);
            }
        }

        #endregion
    }
}
