/*
 * Creates an account from a request that needs no prior login, then registers the caller in the
 * server cache. Request fields are passed to the create-account operation. On success, a
 * ServerUser with a fresh token and the caller's endpoint is saved, and the token, user id and UDP
 * encryption key are sent in "create account response". Failure and exception paths reply with an
 * error code and a looked-up reason, and every path is logged under "create account".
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

    public class CreateAccountHandler : AStudioServiceOperation
    {
        public CreateAccountHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData)
        {
        }

        protected override void ExecuteInternal()
        {
            int errorCode = -1;
            string reason = null;
            string[] args = null;
            try
            {
                // The email is trimmed, so the account, the cache entry and the log all use the
                // same trimmed value.
                string email = CCommands.GetString(base.Data, "email", string.Empty).Trim();
                string password = CCommands.GetString(base.Data, "password", string.Empty);
                string defaultName = CCommands.GetString(base.Data, "email-default-name", string.Empty);
                bool showEmailAddress = CCommands.GetBool(base.Data, "email-show", false);
                // Language defaults to "en" when the request has no "lang" entry.
                string language = CCommands.GetString(base.Data, "lang", "en");
                CCommands.GetDouble(base.Data, "lat", 1.0);
                string userAgent = CCommands.GetString(base.Data, "user-agent", "");
                // The password is left out of the logged args.
                args = new string[] { "email", email, "email-default-name", defaultName, "email-show", showEmailAddress.ToString(), "lang", language };
                StudioOperationParams<CreateAccountRequest> p = new StudioOperationParams<CreateAccountRequest>
                {
                    Request = new CreateAccountRequest
                    {
                        Email = email,
                        Password = password,
                        DefaultName = defaultName,
                        ShowEmail = showEmailAddress,
                        Language = language
                    },
                    UserAgent = userAgent
                };
                BasicStudioResponse<int> response = StudioUtilities.ExecuteOperationWithParams<StudioOperationCreateAccount, StudioOperationParams<CreateAccountRequest>>(p, out errorCode, new object[0]) as BasicStudioResponse<int>;
                // A null response counts as a failure even when errorCode is 0, in which case the
                // reply carries code 0.
                if ((errorCode == 0) && (response != null))
                {
                    int userID = response.Value;
                    // The endpoint is stored in string form, which the other handlers turn back
                    // into an EndPoint with ParseEndPoint before sending.
                    ServerUser item = new ServerUser
                    {
                        EndPoint = base.EndPoint.ToString(),
                        UserID = userID,
                        Email = email,
                        Language = language,
                        Token = base.GenerateToken(),
                        UserAgent = userAgent
                    };
                    int token = item.Token;
                    base.Cache.ServerUsers.Add(item);
                    // The entry is saved before the reply, so the token reaches the client only
                    // after it is in the cache.
                    base.Cache.SaveChanges();
                    base.Server.Send(base.EndPoint, "create account response", new string[] { "token", token.ToString(), "user-id", userID.ToString(), "user-enc-key", base.Server.UdpEncryptionKey });
                }
                else
                {
                    reason = CErrorCodes.Lookup(errorCode);
                    base.Server.Send(base.EndPoint, "create account response", new string[] { "error-code", errorCode.ToString(), "reason", reason });
                }
            }
            catch (Exception exception)
            {
                reason = string.Format("Exception occurred on remote server: {0}", exception);
                errorCode = 0x1869e;
                // The client gets only the looked-up text for the exception code, while the full
                // exception goes to the log.
                base.Server.Send(base.EndPoint, "create account response", new string[] { "error-code", errorCode.ToString(), "reason", CErrorCodes.Lookup(errorCode) });
            }
            finally
            {
                base.Log("create account", errorCode, reason, args);
            }
        }
    }
}
