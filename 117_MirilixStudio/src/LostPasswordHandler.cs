/*
 * Reads an email from the request, runs the lost-password operation through StudioUtilities and
 * answers the caller with LOST_PASSWORD. It adds an error code and a looked-up message only when
 * the operation does not report SUCCESS. An exception sends no reply and is only logged, and the
 * finally block logs every path with the email as log data.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;

namespace Mirilix.Studio
{
    public class LostPasswordHandler : AStudioServiceOperation
    {
        public LostPasswordHandler(IServer server, System.Net.EndPoint pEndPoint, Dictionary<string, string> pData)
            : base(server, pEndPoint, pData)
        {
            return;
        }

        protected override void ExecuteInternal()
        {
            var errorCode = CErrorCodes.INTERNAL_ERROR;
            string errorMessage = null;
            string[] logData = null;

            try
            {
                // A missing email becomes an empty string, and surrounding spaces are trimmed
                // before the email is logged or passed on.
                string email = CCommands.GetString(Data, CCommands.STR_EMAIL, string.Empty).Trim();
                // The user agent is taken from the STR_REFERER field and falls back to the default
                // create-user agent when that field is absent.
                string userAgent = CCommands.GetString(Data, CCommands.STR_REFERER,
                    StudioDefaults.UserAgent.DefaultCreateUserUserAgent);
                logData = new[] { CCommands.STR_EMAIL, email };

                StudioOperationParams<LostPasswordRequest> operationParams = new StudioOperationParams<LostPasswordRequest>()
                {
                    Request = new LostPasswordRequest()
                    {
                        Email = email,
                    },
                    UserAgent = userAgent,
                };

                // The operation overwrites errorCode with its result, and that value alone decides
                // between the error reply and the plain reply.
                StudioUtilities.ExecuteOperationWithParams<StudioOperationLostPassword, StudioOperationParams<LostPasswordRequest>>(operationParams, out errorCode);

                if (errorCode != CErrorCodes.SUCCESS)
                {
                    errorMessage = errorMessage = CErrorCodes.Lookup(errorCode);
                    Server.Send(EndPoint, CResponses.LOST_PASSWORD, CCommands.STR_ERROR_CODE, errorCode.ToString(), CCommands.STR_ERROR_MSG, errorMessage);
                    return;
                }

                Server.Send(EndPoint, CResponses.LOST_PASSWORD);
            }
            catch (Exception ex)
            {
                errorMessage = string.Format(Strings.LogFmtException, ex);
                errorCode = CErrorCodes.INTERNAL_ERROR_LOG;
            }
            finally
            {
                Log(CCommands.STR_LOST_PASSWORD, errorCode, errorMessage, logData);
            }
        }
    }
}
