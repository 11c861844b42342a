/*
 * Logs a user into a collaboration session and builds the reply sent back to the client.
 * BuildResponse chains three studio operations: a token or identity login, a session data lookup
 * and a join request. It stops with an error response at the first nonzero status. Between these
 * steps it keeps the in-memory Cache in step, creating or rebinding the ServerUser for this
 * endpoint and adding the ServerSession if absent, and then notifies the other attendees. Each
 * call, including one that throws, is logged from the finally block with the last status, error
 * and argument list.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Studio.SignalR;
using System;
using System.Collections.Generic;
using System.Data.Entity.Infrastructure;
using System.Linq;
using System.Net;
using System.Security.Principal;
using System.Transactions;

namespace Mirilix.Studio
{
    /// <summary>
    /// Operation bound to one client endpoint with null request data, so every input reaches it
    /// through BuildResponse's parameters.
    /// </summary>
    public class LoginSignalR : AStudioServiceOperation
    {
        public LoginSignalR(IServer server, EndPoint pEndPoint)
            :base(server, pEndPoint, null)
        {
        }


        protected override void ExecuteInternal(){}



        /// <summary>
        /// Returns errorCode 0 with session and user details on success. Otherwise errorCode holds
        /// the status of the step that failed, or 99998 when an exception was caught.
        /// </summary>
        public LoginToSessionResponse BuildResponse(string userToken, string userAgent, string sessionPublicID, string attendeeName, IIdentity userIdentity)
        {
            // The finally block reads status and error, so each step's outcome must be written to
            // them before any return.
            int status = 0;
            string error = null;
            // Logged when the method ends. It is replaced once login succeeds, so later failures
            // log the session ID and attendee name instead of the token.
            var argList = new[] 
                { 
                    cHandlerParams.USER_TOKEN,userToken,
                    cHandlerParams.SESSION_PUBLIC_ID,sessionPublicID
                };

            try
            {
                // When an identity is supplied, the request's token is left null and the login
                // goes by that identity. userToken is then used only for logging.
                var loginResponse = StudioUtilities.ExecuteOperationWithParams<StudioOperationUserTokenLogin, StudioOperationParams<UserTokenLoginRequest>>(new StudioOperationParams<UserTokenLoginRequest>
                {
                    Request = new UserTokenLoginRequest { UserToken = userIdentity == null ? userToken : null },
                    UserAgent = userAgent,
                    Identity = userIdentity
                }, out status) as BasicStudioResponse<UserTokenLoginResponse>;

                if (status != 0 || loginResponse == null)
                {
                    // A login status of 12001 is reported to the client as 12002, and the message
                    // is looked up for the remapped code.
                    if (status == 12001)
                    {
                        status = 12002;
                    }

                    error = CErrorCodes.Lookup(status);
                    error = StudioUtilities.GetErrorMessage(status, error, "MSG_LOGIN_SIGNALR_SERVER_1");
                    return new LoginToSessionResponse() { errorCode = status, errorMessage = error };
                }

                var user = loginResponse.Value;
                // A user is matched by both user ID and session public ID, so the same account
                // joining a different session gets a separate ServerUser.
                var serverUser = Cache.ServerUsers
                    .FirstOrDefault(u => u.UserID == loginResponse.Value.UserID && u.Session_PublicID == sessionPublicID);
                string tempChatMessage = "";
                if (serverUser == null)
                {
                    serverUser = CreateServerUser(userAgent, user);
                }
                else
                {
                    // If the record belongs to another connection, the older endpoint is sent
                    // LOGOUT with state 1. The record is then moved to this endpoint and user
                    // agent, so later sends reach the new client.
                    if (serverUser.EndPoint != EndPoint.ToString())
                    {
                        // start fresh
                        const int CONNECTED = 1;
                        var endPoint = Encoder.ParseEndPoint(serverUser.EndPoint);
                        Server.Send(endPoint, cOperationNames.LOGOUT, cHandlerParams.STATE, CONNECTED.ToString());
                        // update and let them proceed through the login process
                        serverUser.EndPoint = EndPoint.ToString();
                        serverUser.UserAgent = userAgent;
                        Cache.SaveChanges();
                    }

                    // Any existing record counts as a reconnection, whether or not the endpoint
                    // changed. This text goes into the join request and into the chat message sent
                    // to other attendees.
                    tempChatMessage = ChatUpdateTypes.AttendeeReconnected;
                }

                // set API values
                var userToken2 = serverUser.Token;

                // A null or empty attendee name falls back to the account's default name returned
                // by login.
                if (string.IsNullOrEmpty(attendeeName))
                {
                    attendeeName = loginResponse.Value.DefaultName;
                }

                argList = new[] 
                    {
                        cHandlerParams.SESSION_PUBLIC_ID,sessionPublicID,
                        cHandlerParams.ATTENDEE_NAME,attendeeName
                    };

                // Uses the user agent stored on serverUser, which for a reused record was just set
                // to the current one.
                var sessionData = StudioUtilities.ExecuteOperationWithParams<StudioOperationGetSessionData, StudioOperationParams<GetSessionDataRequest>>(new StudioOperationParams<GetSessionDataRequest>
                {
                    Request = new GetSessionDataRequest { PublicSessionID = sessionPublicID, UserID = serverUser.UserID },
                    UserAgent = serverUser.UserAgent
                }, out status) as BasicStudioResponse<SessionData>;

                if (status != 0 || sessionData == null)
                {
                    return new LoginToSessionResponse() { errorCode = status, errorMessage = CErrorCodes.Lookup(status) };
                }
                var sessionInfo = sessionData.Value;

                // The cache finds sessions by public ID, and the first attendee to arrive creates
                // the entry from the session data.
                ServerSession session = Cache.ServerSessions.Find(sessionPublicID);
                if (session == null)
                {
                    try
                    {
                        session = new ServerSession()
                        {
                            SessionID = sessionInfo.SessionID,
                            PublicID = sessionPublicID,
                            SessionName = sessionInfo.Name,
                            Permissions = sessionInfo.Permission,
                            HostID = sessionInfo.UserID
                        };
                        Cache.ServerSessions.Add(session);
                        Cache.SaveChanges();
                    }
                    catch (DbUpdateException)
                    {
                        // When the insert fails to save, the entry is looked up again. Only if it
                        // is still absent is the exception rethrown, which reaches the outer catch
                        // and yields 99998.
                        session = Cache.ServerSessions.Find(sessionPublicID);
                        if (session == null)
                        {
                            throw;
                        }
                    }
                }


                var joinSessionResponse = StudioUtilities.ExecuteOperationWithParams<StudioOperationJoinSession, StudioOperationParams<JoinSessionRequest>>(new StudioOperationParams<JoinSessionRequest>
                {
                    Request = new JoinSessionRequest()
                    {
                        UserID = serverUser.UserID,
                        PublicSessionID = sessionInfo.PublicID,
                        AttendeeName = attendeeName,
                        ChatMessage = tempChatMessage
                    },
                    UserAgent = serverUser.UserAgent
                }, out status) as BasicStudioResponse<Data.JoinSessionResponse>;

                if (status != 0 || joinSessionResponse == null)
                {

                    error = CErrorCodes.Lookup(status);


                    // For status 11004 the user is marked as pending on this session, and the
                    // host, if found among the session's users, is sent USER_CONNECTION. The
                    // client then gets 3001 when a host was found or 3002 when none was, while the
                    // message stays the one looked up for 11004.
                    if (status == 11004)
                    {
                        serverUser.PendingSession_PublicID = sessionPublicID;
                        Cache.SaveChanges();

                        bool queued = false;
                        var host = session.Users.FirstOrDefault(u => u.UserID == session.HostID);
                        if (host != null)
                        {
                            queued = true;
                        }
                        if (host != null)
                        {
                            var hostEp = Encoder.ParseEndPoint(host.EndPoint);

                            Server.Send(
                                hostEp,
                                cOperationNames.USER_CONNECTION
                            );
                        }
                        status = queued ? 3001 : 3002;
                    }

                    return new LoginToSessionResponse() { errorCode = status, errorMessage = error };
                }

                // The name returned by the join step replaces the requested one, so the response
                // carries whatever the join settled on.
                attendeeName = joinSessionResponse.Value.AttendeeName;

                JoinSession(serverUser, session);

                #region Chat Message
                int chatID = joinSessionResponse.Value.ChatID;

                Dictionary<string, string> chatMessageParams = null;
                chatMessageParams = new Dictionary<string, string>();
                chatMessageParams[cHandlerParams.USER_ID] = serverUser.UserID.ToString();
                chatMessageParams[cHandlerParams.CHAT_ID] = chatID.ToString();
                CCommands.SetDate(chatMessageParams, cHandlerParams.TIME, DateTime.UtcNow);
                // The event type is ATTENDEE_RECONNECTED on every path. CONTENT is empty for a
                // first login and carries the reconnection text for a reused record.
                chatMessageParams[cHandlerParams.EVENT] = ((int)CChatUpdateType.EventType.ATTENDEE_RECONNECTED).ToString();
                chatMessageParams[cHandlerParams.CONTENT] = tempChatMessage;

                // The host is the user ID on the session data. Technicians who are not the host
                // skip every notification below and receive permissions 0 in the response.
                var isHost = serverUser.UserID == sessionInfo.UserID;
                // for now suppress for technicians
                if (!serverUser.Technician || isHost)
                {
                    // Notify the attendee previous to the new user of any attendees logged-in.
                    var currentAttendees = session.Users.ToList();
                    // Every attendee in the snapshot is sent USER_CONNECTION. Only attendees other
                    // than this user are described to the new client and receive the chat message.
                    foreach (var attendee in currentAttendees)
                    {
                        var attendeeEp = Encoder.ParseEndPoint(attendee.EndPoint);

                        // notify host of new user connection
                        Server.Send(
                           attendeeEp,
                            cOperationNames.USER_CONNECTION
                        );

                        // Notify the new user about the other attendee(s).
                        if (attendee != serverUser)
                        {
                            Server.Send(
                                EndPoint,
                                cOperationNames.ADD_ATTENDEE,
                                cHandlerParams.USER_ID, attendee.UserID.ToString(),
                                cHandlerParams.DOCUMENT_ID, attendee.DocumentID.ToString(),
                                cHandlerParams.PAGE_POSITION, attendee.PagePosition,
                                cHandlerParams.THREED_POSITION, attendee.ThreeDPosition,
                                cHandlerParams.CURSOR_POSITION, attendee.CursorPosition
                            );

                            // Notify the other attendee about new arrivals.
                            if (chatMessageParams != null)
                            {
                                Server.Send(attendeeEp, cOperationNames.RECEIVE_CHAT_MESSAGE, chatMessageParams);
                            }
                        }
                    }

                    int[] authorizedTokenID;
                    int[] requestTokenID;
                    // Pairs come from the attendees that have a Subject, so both arrays have the
                    // same length and matching indexes.
                    GetReconnectTokens(currentAttendees, out authorizedTokenID, out requestTokenID);
                    for (int idx = 0; idx < authorizedTokenID.Length; ++idx)
                    {
                        int requestingTokenID = authorizedTokenID[idx];
                        int authorizingTokenID = requestTokenID[idx];

                        // Sent to the connecting client once per pair: USER_ID carries the
                        // attendee's user ID and SUBJECT_TOKEN carries its subject's user ID.
                        Server.Send(
                            EndPoint,
                            cOperationNames.AUTHORIZED_TECHNICIAN_SESSION_RESUMPTION,
                            cHandlerParams.USER_ID,
                            requestingTokenID.ToString(),
                            cHandlerParams.SUBJECT_TOKEN, authorizingTokenID.ToString()

                        );
                    }

                }
                #endregion

                return new LoginToSessionResponse()
                    {
                        errorCode = 0,
                        AttendeeIsHost = isHost,
                        AttendeeName = attendeeName,
                        SessionContentHost = sessionInfo.ContentHost,
                        SessionCreated = sessionInfo.Created,
                        SessionName = sessionInfo.Name,
                        SessionPublicID = sessionInfo.PublicID,
                        SessionRestrictedAttendees = sessionInfo.Type == 1,
                        SessionV1Permissions = serverUser.Technician && !isHost ? 0 : sessionInfo.Permission,
                        SessionVersion = sessionInfo.Version,
                        SessionExpirationDate = sessionInfo.SessionEndDate,
                        Expired = sessionInfo.Expired,
                        UserID = serverUser.UserID,
                        UserToken = userToken2,
                        DefaultName = user.DefaultName,
                        ShowEmail = user.ShowEmail == 1,
                        UDPKey = Server.UdpEncryptionKey
                    };
            }
            catch (Exception ex)
            {
                // The message embeds the full exception text. Execution then falls through to the
                // error response after the finally block.
                error = String.Format("Error: A server error occurred: {0}.", ex);
                status = 99998;
            }
            finally
            {
                // Runs on every exit, early returns included, so each call is logged once with
                // whatever status and arguments were current.
                Log("Mirilix.Studio.Data.LoginSignalR.BuildResponse", status, error, argList);
            }

            return new LoginToSessionResponse() { errorCode = status, errorMessage = error };
        }

        /// <summary>
        /// Both arrays apply the same filter to the same list, so the first array holds each such
        /// attendee's user ID and the second holds its subject's user ID at the same index.
        /// </summary>
        private void GetReconnectTokens(List<ServerUser> list, out int[] authorizedTokenID, out int[] requestTokenID)
        {
            authorizedTokenID = list.Where(a => a.Subject != null).Select(a => a.UserID).ToArray();
            requestTokenID = list.Where(a => a.Subject != null).Select(a => a.Subject.UserID).ToArray();
        }

        /// <summary>
        /// Technician status is read from the database roles only when the record is created; a
        /// reused record keeps the value it already has. The record is saved to the cache at once,
        /// before the session steps run.
        /// </summary>
        private ServerUser CreateServerUser(string userAgent, UserTokenLoginResponse usr)
        {
            bool technician;

            using (var dbContext = StudioUtilities.CreateStudioDbContext())
            {
                technician = dbContext.UserRoles.FirstOrDefault(u => u.User.UserID == usr.UserID && u.Role.RoleName == CRoleConst.TECHNICIAN) != null;
            }

            var serverUser = new ServerUser()
            {
                EndPoint = EndPoint.ToString(),
                UserID = usr.UserID,
                Email = usr.UserEmail,
                Language = usr.Language,
                Token = GenerateToken(),
                UserAgent = userAgent,
                Technician = technician
            };
            Cache.ServerUsers.Add(serverUser);
            Cache.SaveChanges();

            return serverUser;
        }

        private void TryResumeTechnicianSession(ServerUser serverUser)
        {
            // start fresh
            const int CONNECTED = 1;
            var endPoint = Encoder.ParseEndPoint(serverUser.EndPoint);
            Server.Send(endPoint, cOperationNames.LOGOUT, cHandlerParams.STATE, CONNECTED.ToString());
            var session = serverUser.Session;
            if (session != null)
            {
                int chatID;
                string chatMessages;
                ProcessExitSession(serverUser, session, out chatID, out chatMessages, ChatUpdateTypes.AttendeeReconnected);
            }
            Cache.ServerUsers.Remove(serverUser);
            Cache.SaveChanges();

        }
    }
}
