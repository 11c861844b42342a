/*
 * Handles a password change: it validates the caller, checks that the email in the request belongs
 * to the authenticated user, runs the change-password operation and replies with "change password
 * response". Each path, including exceptions, sends that reply and then logs under "change
 * password". Success replies with an empty payload, while failures carry an error code and a
 * reason.
 */
namespace Mirilix.Studio
{
    using Mirilix.Core.Utilities.Collaboration;
    using Mirilix.Studio.Collaboration;
    using Mirilix.Studio.Data;
    using Mirilix.Studio.Data.CacheModel;
    using System;
    using System.Collections.Generic;
    using System.Net;

    public class ChangePasswordHandler : AStudioServiceOperation
    {
        public ChangePasswordHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string reason = null;
            string[] args = null;
            try
            {
                ServerUser user;
                if (!base.ValidateUser(base.EndPoint, base.Data, "change password response", out user, out errorCode, out reason))
                {
                    return;
                }
                string email = CCommands.GetString(base.Data, "email", string.Empty);
                // A request naming another account is rejected with error code 200 before any
                // password is read, so args stays null in the log for this case.
                if (email != user.Email)
                {
                    errorCode = 200;
                    reason = "User is authenticated with a different account";
                    base.Server.Send(base.EndPoint, "change password response", new string[] { "error-code", errorCode.ToString(), "reason", reason });
                }
                else
                {
                    // Only the email is logged; neither the new nor the old password goes into
                    // args.
                    args = new string[] { "email", email };
                    string newPassword = CCommands.GetString(base.Data, "password", string.Empty);
                    string oldPassword = CCommands.GetString(base.Data, "old-password", string.Empty);
                    StudioOperationParams<ChangePasswordRequest> p = new StudioOperationParams<ChangePasswordRequest>
                    {
                        Request = new ChangePasswordRequest
                        {
                            UserEmail = email,
                            OldPassword = oldPassword,
                            NewPassword = newPassword
                        },
                        UserAgent = user.UserAgent
                    };
                    StudioUtilities.ExecuteOperationWithParams<StudioOperationChangePassword, StudioOperationParams<ChangePasswordRequest>>(p, out errorCode, new object[0]);
                    // The reason is looked up for every result, including success, in the user's
                    // language, with "Change password failed" passed as the default text; it is
                    // always logged but sent only when errorCode is nonzero.
                    reason = StudioUtilities.GetErrorMessage(errorCode, "Change password failed", user.Language);
                    if (errorCode == 0)
                    {
                        base.Server.Send(base.EndPoint, "change password response", new string[0]);
                    }
                    else
                    {
                        base.Server.Send(base.EndPoint, "change password response", new string[] { "error-code", errorCode.ToString(), "reason", reason });
                    }
                }
            }
            catch (Exception exception)
            {
                reason = string.Format("Exception occurred on remote server: {0}", exception);
                errorCode = 0x1869e;
                // The client gets only the generic message, while the full exception text stays in
                // reason for the log.
                base.Server.Send(base.EndPoint, "change password response", new string[] { "error-code", errorCode.ToString(), "reason", "Change password failed" });
            }
            finally
            {
                base.Log("change password", errorCode, reason, args);
            }
        }
    }
}
