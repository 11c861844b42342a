/*
 * Handles a token login request: it reads the token, client version and user agent from the
 * request data, runs the token login operation, and on success replaces any cached user with the
 * same email by a new cached user before replying. An earlier connection for that email is ejected
 * over UDP, its session is exited and it is removed from the cache. The technician flag comes from
 * the user's roles in the database. The reply carries the user ID, a newly generated session
 * token, the server's UDP key, the default name and the show-email flag. A failure status gets a
 * reply with the code and an English message, and every outcome is logged in the finally block.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.Core;
using Mirilix.Studio.Data.EntityModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    //-------------------------------------------------
    /// <summary>
    /// User logs in via token
    /// </summary>
    /// <param name="Data(StringData.UserToken)"> User Token</param>
    /// <param name="Data(StringData.Version)"> Receiving Clients Version</param>
    /// <param name="Data(StringData.UserAgent)"> User Agent</param>
    /// <remarks>Called By: Client.UserTokenLogin, Referenced By: Client.Server.OnUserTokenLoginServer</remarks>
    public class UserTokenLoginHandler : AStudioServiceOperation
    {
        /// <summary>
        /// The endpoint given here is the one the login reply is sent to and the one stored on the
        /// new cached user.
        /// </summary>
        public UserTokenLoginHandler(Studio.Collaboration.IServer server, EndPoint pEndPoint, Dictionary<String, String> pData)
            : base(server, pEndPoint, pData)
        { }

        protected override void ExecuteInternal()
        {
            int statusCode = 0;
            String statusText = null;
            String[] eventInfo = null;

            try
            {
                // Missing values fall back to an empty token, client version 2.0 and the default
                // HTTP user agent.
                String token = Data.GetString(StringData.UserToken, String.Empty);
                double clientVersion = Data.GetDouble(StringData.Version, 2.0);
                String userAgent = Data.GetString(StringData.UserAgent, HttpUtilities.DefaultUserAgent);

                // Set before the operation runs, so the log written in finally carries the token
                // even when a later step throws.
                eventInfo = new String[]
                {
                    TransactionHandlerData.Key.Token, token,
                };

                StudioOperationParams<UserTokenLoginRequest> operationParams = new StudioOperationParams<UserTokenLoginRequest>
                {
                    Request = new UserTokenLoginRequest
                    {
                        UserToken = token,
                        ClientVersion = clientVersion,
                    },
                    UserAgent = userAgent,
                };
                
                // The status code comes back through the out parameter; if the result is not a
                // BasicStudioResponse<UserTokenLoginResponse>, the cast yields null and the else
                // branch runs even when the code is 0.
                BasicStudioResponse<UserTokenLoginResponse> operationResponse = StudioUtilities.ExecuteOperationWithParams<StudioOperationUserTokenLogin, StudioOperationParams<UserTokenLoginRequest>>(operationParams, out statusCode) as BasicStudioResponse<UserTokenLoginResponse>;
                
                if (statusCode == 0 && operationResponse != null)
                {
                    #region User Belongs In Session Cache
                    
                    UserTokenLoginResponse usr = operationResponse.Value;

                    //Problem: Multiple people logged onto same email address.
                    //Possible scenarios:
                    // - Existing connection went away (current behavior). Connection will timeout anyway.
                    // - Users fight over given email (previous behavior). Users connected elsewhere via TCP.  
                    ServerUser connectedInstance = Cache.ServerUsers.FirstOrDefault(u => u.Email == usr.UserEmail);
                    // Only the first cached user with a matching email is ejected and removed.
                    if(connectedInstance != null)
                    {
                        EndPoint connectedEndpoint = connectedInstance.EndPoint.ParseEndPoint();
                        int undefinedReason = 1;
                        // Reason 1 is sent as the Result value so the old client learns it was
                        // ejected before its session and cache entry go away.
                        Server.Send(connectedEndpoint, UDPEvents.UDP_CLIENT_EJECTED, Key.Result, undefinedReason.ToString());

                        ServerSession connectedSession = connectedInstance.Session;
                        if (connectedSession != null)
                        {
                            int statusCodeSessionDeActivated;
                            string statusTextSessionDeActivated;

                            // The old session is exited while the old user is still in the cache,
                            // and only afterwards is the user removed.
                            ProcessExitSession(connectedInstance, connectedSession,
                              out statusCodeSessionDeActivated, out statusTextSessionDeActivated,
                              "Session Exited: UserTokenLoginHandler Continuous Login");
                        }

                        Cache.ServerUsers.Remove(connectedInstance);
                    }

                    //Figure out Tech status
                    Boolean technician;
                    using (StudioDbContext db = StudioUtilities.CreateStudioDbContext())
                    {
                        // True when any role row links this user ID to the TEC role name; the
                        // context is disposed right after this query.
                        technician = db.UserRoles.FirstOrDefault(ur => ur.User.UserID == usr.UserID && ur.Role.RoleName == RoleNames.TEC) != null;
                    }

                    //Add the user to the Session Cache
                    ServerUser user = new ServerUser
                    {
                        EndPoint = this.EndPoint.ToString(),
                        UserID = usr.UserID,
                        Email = usr.UserEmail,
                        Language = usr.Language,
                        Token = this.GenerateToken(),
                        UserAgent = userAgent,
                        Technician = technician,
                    };
                    Cache.ServerUsers.Add(user);
                    // Saved before the reply is sent, so the user and token already exist in the
                    // cache when the client acts on the reply.
                    Cache.SaveChanges();

                    Dictionary<String, String> response = new Dictionary<String, String>();
                    response[Key.UserID] = usr.UserID.ToString();
                    response[Key.Token] = user.Token.ToString();
                    response[Key.UDP_KEY] = Server.UdpEncryptionKey;
                    response[Key.DefaultName] = usr.DefaultName;
                    // Sent as the text "True" only when ShowEmail equals 1, otherwise "False".
                    response[Key.UserShowEmail] = (usr.ShowEmail == 1).ToString();

                    Server.Send(this.EndPoint, ServerEvents.UserTokenLoginReturn, response);

                    #endregion
                }
                else
                {
                    // The code is mapped to a default text first, then passed with that text to
                    // get the English message sent to the client.
                    statusText = CErrorCodes.Lookup(statusCode);
                    statusText = StudioUtilities.GetErrorMessage(statusCode, statusText, CLanguageCodes.English);
                    Server.Send(this.EndPoint, ServerEvents.UserTokenLoginReturn, Key.Result, statusCode.ToString(), Key.Message, statusText);
                }
            }
            catch (Exception ex)
            {
                statusText = String.Format(ExceptionConstants.ERROR_FORMAT, ex);
                // No reply is sent from here; the client only sees the failure through the logged
                // status 99998 and the exception text.
                statusCode = 99998;
            }
            finally
            {
                // Log event.
                this.Log(TransactionEvents.USER_TOKEN_LOGIN, statusCode, statusText, eventInfo);
            }
        }
    }
}
