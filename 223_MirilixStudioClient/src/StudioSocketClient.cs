/*
 * Turns a CClient connection into typed calls and events for a shared collaboration session. The
 * constructor hooks one private handler per server-pushed command, plus a separate UDP handler for
 * position updates. Each handler reads the incoming string field map with CCommands getters, falls
 * back to a default for any absent field, fills an event-args object and raises the matching
 * public event through a protected Raise method. Outgoing request methods build a string-to-string
 * field map keyed by SocketFields constants, block on SendWaitForResponse and turn error replies
 * into StudioException. Notification methods send over the TCP Socket or to the UDP RemoteEndPoint
 * and return at once without a reply. The wrapped CClient is the only shared state, read for its
 * Socket and RemoteEndPoint at every send.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;
using Mirilix.Utilities.Collaboration;
using Mirilix.Core.Utilities.Collaboration;
using System.Globalization;
using CCommands = Mirilix.Core.Utilities.Collaboration.CCommands;
using StudioException = Mirilix.Core.Utilities.Collaboration.StudioException;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Holds no session state of its own. Every user token, public session ID and document ID is
    /// passed in by the caller on each call and written straight into the outgoing fields, so the
    /// caller must keep these values current and pass the same ones consistently.
    /// </summary>
    public class StudioSocketClient : IStudioSocketClient
    {
        #region Events

        /// <summary>
        /// Each event below is raised only through its protected Raise method, which a registered
        /// receive handler calls after parsing the incoming fields. AttendeePositionUpdate is the
        /// one event fed by two handlers, one for TCP and one for UDP.
        /// </summary>
        public event EventHandler<RealtimeChatEventArgs> ReceivedChatEvent;
        public event EventHandler<RealtimeAttendeeUpdateEventArgs> ReceivedAttendeeUpdateEvent;
        public event EventHandler<RealtimeDocumentUpdateEventArgs> ReceivedDocumentUpdateEvent;
        public event EventHandler<RealtimeSessionUpdateEventArgs> ReceivedSessionUpdateEvent;
        public event EventHandler<RealtimeAttendeePendingEventArgs> ReceivedAttendeePendingEvent;
        public event EventHandler<RealtimeAttendeeAccessChangedEventArgs> ReceivedAttendeeAccessChangedEvent;
        public event EventHandler<RealtimeAttendeePositionUpdateEventArgs> ReceivedAttendeePositionUpdateEvent;
        public event EventHandler<RealtimeFollowSubjectUpdateEventArgs> ReceivedFollowSubjectUpdateEvent;
        public event EventHandler<RealtimeAttendeeBootEventArgs> ReceivedAttendeeBootEvent;
        public event EventHandler<RealtimeServerShutdownEventArgs> ReceivedServerShutdownEvent;
        public event EventHandler<RealtimeBroadcastMessageEventArgs> ReceivedBroadcastMessageEvent;
        public event EventHandler<RealtimeMarkupNotificationEventArgs> ReceivedMarkupNotificationEvent;
        public event EventHandler<RealtimeMarkupBatchNotificationEventArgs> ReceivedMarkupBatchNotificationEvent;
        public event EventHandler<RealtimeMarkupOrderUpdateNotificationEventArgs> ReceivedMarkupOrderUpdateNotificationEvent;
        public event EventHandler<RealtimePopupUpdateNotificationEventArgs> ReceivedPopupUpdateNotificationEvent;
        public event EventHandler<RealtimeSequenceNotificationEventArgs> ReceivedSequenceNotificationEvent;
        public event EventHandler<RealtimeFollowRequestEventArgs> ReceivedFollowRequestEvent;
        public event EventHandler<RealtimeViewNotificationEventArgs> ReceivedViewNotificationEvent;
        public event EventHandler<RealtimeUpdate2DContextIn3DViewEventArgs> ReceivedUpdate2DContextIn3DViewEvent;

        #endregion

        /// <summary>
        /// The single transport for every call: Socket carries TCP commands and the blocking
        /// request/response pairs, RemoteEndPoint is the target for UDP sends, and its registration
        /// tables route incoming commands to the handlers hooked up in the constructor.
        /// </summary>
        private readonly CClient m_Client;

        /// <summary>
        /// Registration happens once here, so the handlers stay live for as long as the client
        /// delivers messages, with each server command key mapped to one private handler below.
        /// Subscribers should attach to the events before the client starts receiving, because a
        /// message that arrives while an event has no listeners is passed to a Raise method that
        /// does nothing.
        /// </summary>
        public StudioSocketClient(CClient client)
        {
            // Register the message handlers for everything we can receive
            m_Client = client;

            // Note: Two commands sometimes start with the same key (SASR and SAS), so be sure to validate the GET command (else you risk having two handlers react to one message)

            m_Client.RegisterCommand(SocketCommands.ServerChat, ReceivedServerChatCommand);
            // The AttendeeUpdate, DocumentUpdate, AttendeePending and Shutdown handlers ignore the
            // message fields and raise argument objects with nothing filled in, so those four
            // events act as bare signals.
            m_Client.RegisterCommand(SocketCommands.ServerAttendeeUpdate, ReceivedServerAttendeeUpdateCommand);
            m_Client.RegisterCommand(SocketCommands.ServerDocumentUpdate, ReceivedServerDocumentUpdateCommand);
            // ServerModelUpdate is routed to the session-update handler, which reads the session
            // name, the permissions and the two session flags.
            m_Client.RegisterCommand(SocketCommands.ServerModelUpdate, ReceivedServerSessionUpdateCommand);
            m_Client.RegisterCommand(SocketCommands.ServerAttendeePending, ReceivedServerAttendeePendingCommand);
            m_Client.RegisterCommand(SocketCommands.ServerAttendeeAccessChanged, ReceivedServerAttendeeAccessChangedCommand);
            // Position updates are registered here for TCP and again at the end of the constructor
            // for UDP, so the same event can arrive by either path.
            m_Client.RegisterCommand(SocketCommands.ServerAttendeePositionUpdate, ReceivedServerAttendeePositionUpdateCommand);
            m_Client.RegisterCommand(SocketCommands.ServerFollowSubjectUpdate, ReceivedServerFollowSubjectUpdateCommand);
            m_Client.RegisterCommand(SocketCommands.ServerAttendeeBoot, ReceivedServerAttendeeBootCommand);
            m_Client.RegisterCommand(SocketCommands.ServerMarkupNotify, ReceivedServerMarkupNotificationCommand);
            m_Client.RegisterCommand(SocketCommands.ServerMarkupNotifyBatch, ReceivedServerMarkupBatchNotificationCommand);
            m_Client.RegisterCommand(SocketCommands.ServerMarkupOrderUpdateNotify, ReceivedServerMarkupOrderUpdateNotificationCommand);
            m_Client.RegisterCommand(SocketCommands.ServerPopupUpdateNotify, ReceivedServerPopupUpdateNotificationCommand);
            m_Client.RegisterCommand(SocketCommands.ServerSequencesNotify, ReceivedServerSequencesNotificationCommand);
            m_Client.RegisterCommand(SocketCommands.ServerShutdown, ReceivedServerShutdownCommand);
            m_Client.RegisterCommand(SocketCommands.ServerBroadcastMessage, ReceivedServerBroadcastMessageCommand);
            m_Client.RegisterCommand(SocketCommands.ServerFollowRequest, ReceivedServerFollowRequestCommand);
            m_Client.RegisterCommand(SocketCommands.Server3DViewUpdate, ReceivedServer3DViewUpdateCommand);
            m_Client.RegisterCommand(SocketCommands.Server3DViewUpdate2DContext, ReceivedServer3DViewUpdate2DContextCommand);

            // UDP commands are registered in a table separate from the TCP one, so reusing the
            // ServerAttendeePositionUpdate key does not replace the TCP handler above. The UDP
            // handler builds the same event args as its TCP twin, so subscribers cannot tell which
            // transport delivered a position.
            m_Client.RegisterUdpCommand(SocketCommands.ServerAttendeePositionUpdate, ReceivedServerAttendeePositionUpdateUdpCommand);
        }


        #region Request SendRequest Methods

        /// <summary>
        /// Sends the email under the literal key "EM" and blocks for the reply. Success carries no
        /// data, so the returned object is empty and any failure surfaces only as a StudioException
        /// thrown from ValidateResponse.
        /// </summary>
        public LostPasswordResponse LostPasswordRequest(string userEmail)
        {
            var fields = new Dictionary<string, string>
            {
                {"EM", userEmail}
            };

            // Blocks until the reply tagged LostPasswordResponse comes back, then yields that
            // reply's fields as a string map.
            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.LostPassword, SocketCommands.LostPasswordResponse, fields); 
            ValidateResponse(response);

            return new LostPasswordResponse();
        }

        /// <summary>
        /// Unlike the other blocking requests, this one checks the reply itself instead of calling
        /// ValidateResponse, because one login-specific error code is remapped before the exception
        /// is thrown. On success the returned token, UDP key, user ID, default name and show-email
        /// flag fall back to DefaultInvalidID, empty strings or false when the reply omits them.
        /// </summary>
        public LoginResponse LoginRequest(string userEmail, string password, double version, string userAgent, string userToken = null)
        {
            // We are sending the doubles as strings, but we want to make sure that if we are in countries like France that use commas in their doubles, we still need to send a "2.2" inside of our message
            // and not a "2,2" which will actually be converted into a "2" with logic that correctly follows regional formats
            
            CultureInfo cultureInfoUSEnglish = new CultureInfo("en-US", false);

            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserEmail, userEmail},
                {SocketFields.UserPassword, password},
                {SocketFields.UserVersion, version.ToString(cultureInfoUSEnglish.NumberFormat)},
                {SocketFields.UserAgent, userAgent}
            };

            // The token is optional. Passing null leaves the UserToken field out of the message
            // entirely rather than sending an empty value.
            if(userToken != null)
                fields.Add(SocketFields.UserToken, userToken);

            // Login goes over the TCP Socket and waits for the LoginResponse command. An error
            // reply is caught in the block below before any success field is read.
            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.Login, SocketCommands.LoginResponse, fields);

            // Is this an error response?
            int errorCode;
            string errorMessage;
            // IsError reports whether the reply is an error and hands back its code and message.
            // When it returns false, both outputs are ignored and the reply is parsed as a
            // success.
            if (CCommands.IsError(response, out errorCode, out errorMessage))
            {
                // Is this a valid error code?
                if (CErrorCodes.IsValidErrorCode(errorCode))
                {
                    // Check to see if this is the special error condition for a login attempt that could be override by the user if they login again because of a 12002 callback that could be recieved from the ErrorCodes.UserNotAuthorizedForVersion
                    if (errorCode == (int)ErrorCodes.UserNotAuthorizedForVersionLoginAttempt)
                        throw new StudioException((int)ErrorCodes.UserNotAuthorizedForVersion);
                    else
                        throw new StudioException(errorCode);
                }
                else
                    throw new StudioException(errorCode, errorMessage);
            }

            // Return the response
            LoginResponse loginResponse = new LoginResponse
            {
                UserToken = CCommands.GetInt(response, SocketFields.UserToken, CClient.DefaultInvalidID),
                UDPKey = CCommands.GetString(response, SocketFields.UDPKey, string.Empty),
                UserID = CCommands.GetInt(response, SocketFields.UserID, CClient.DefaultInvalidID),
                DefaultName = CCommands.GetString(response, SocketFields.UserDefaultName, string.Empty),
                ShowEmail = CCommands.GetBool(response, SocketFields.UserShowEmail, false),
            };

            // A success reply without UserToken yields DefaultInvalidID rather than an exception,
            // so callers should check the token before using it. The token comes back as an int,
            // while the optional login argument is a string, so reusing it for a later login needs
            // a ToString call.
            return loginResponse;
        }
        

        /// <summary>
        /// Looks up a session's display name by its public ID. A success reply without the name
        /// field yields an empty string rather than an error.
        /// </summary>
        public GetSessionNameResponse GetSessionNameRequest(string sessionID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.SessionID, sessionID}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.GetSessionName, SocketCommands.GetSessionNameResponse, fields);
            ValidateResponse(response);

            return new GetSessionNameResponse { SessionName = CCommands.GetString(response, SocketFields.SessionName, string.Empty) };
        }

        /// <summary>
        /// Sends the login fields plus the default name and the language. The version is formatted
        /// with the invariant culture, which, like en-US, uses a period as the decimal separator,
        /// so 2.2 is sent as "2.2" on any machine. The response reads the same token, UDP key and
        /// user ID fields as a login, with the same fallbacks.
        /// </summary>
        public CreateAccountResponse CreateAccountRequest(string userEmail, string userPassword, string defaultUserName, string language, double version, string userAgent)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserEmail, userEmail},
                {SocketFields.UserPassword, userPassword},
                {SocketFields.UserDefaultName, defaultUserName},
                {SocketFields.UserShowEmail, true.ToString()},
                {SocketFields.UserLanguage, language},
                {SocketFields.UserVersion, version.ToString(CultureInfo.InvariantCulture)},
                {SocketFields.UserAgent, userAgent}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.CreateAccount, SocketCommands.CreateAccountResponse, fields);
            ValidateResponse(response);

            var createAccountResponse = new CreateAccountResponse
            {
                UserToken = CCommands.GetInt(response, SocketFields.UserToken, CClient.DefaultInvalidID),
                UDPKey = CCommands.GetString(response, SocketFields.UDPKey, string.Empty),
                UserID = CCommands.GetInt(response, SocketFields.UserID, CClient.DefaultInvalidID),
            };

            return createAccountResponse;
        }

        /// <summary>
        /// Booleans go over the wire as "True" or "False" from bool.ToString, and the token as its
        /// decimal text. The reply carries nothing beyond success or failure.
        /// </summary>
        public UpdateAccountResponse UpdateAccountRequest(int userToken, string defaultUserName, bool showEmail)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.UserDefaultName, defaultUserName},
                {SocketFields.UserShowEmail, showEmail.ToString()}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.UpdateAccount, SocketCommands.UpdateAccountResponse, fields);
            ValidateResponse(response);

            return new UpdateAccountResponse();
        }

        /// <summary>
        /// The old and the new password are sent together with the token and the email. The old one
        /// goes under UserPasswordOld, and the new one reuses the UserPassword key that login and
        /// account creation use.
        /// </summary>
        public ChangePasswordResponse ChangePasswordRequest(int userToken, string userEmail, string existingPassword, string newPassword)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.UserEmail, userEmail},
                {SocketFields.UserPasswordOld, existingPassword},
                {SocketFields.UserPassword, newPassword}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.ChangePassword, SocketCommands.ChangePasswordResponse, fields);
            ValidateResponse(response);

            return new ChangePasswordResponse();
        }

        /// <summary>
        /// Sends only the token. Success returns an empty object, and failure throws from
        /// ValidateResponse.
        /// </summary>
        public LogoutResponse LogoutRequest(int userToken)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.Logout, SocketCommands.LogoutResponse, fields);
            ValidateResponse(response);

            return new LogoutResponse();
        }

        /// <summary>
        /// Unlike FinishSessionRequest, this request carries no session ID, only the token.
        /// </summary>
        public ExitSessionResponse ExitSessionRequest(int userToken)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.ExitSession, SocketCommands.ExitSessionResponse, fields);
            ValidateResponse(response);

            return new ExitSessionResponse();
        }

        /// <summary>
        /// Carries both the token and the public session ID. Success returns an empty object, and
        /// an error reply throws from ValidateResponse.
        /// </summary>
        public FinishSessionResponse FinishSessionRequest(int userToken, string publicSessionID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.FinishSession, SocketCommands.FinishSessionResponse, fields);
            ValidateResponse(response);

            return new FinishSessionResponse();
        }

        /// <summary>
        /// Sends the name and both flags every time. Permissions are optional and are added only
        /// when a value is present, so null leaves that field out of the message.
        /// </summary>
        public UpdateSessionResponse UpdateSessionRequest(int userToken, string publicSessionID, string sessionName, bool restrictAttendees, bool emailNotifications, int? permissions)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.SessionName, sessionName},
                {SocketFields.SessionRestrictAttendees, restrictAttendees.ToString()},
                {SocketFields.SessionEmailNotifications, emailNotifications.ToString()}
            };

            if (permissions.HasValue)
                fields[SocketFields.SessionPermissions] = permissions.Value.ToString();

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.UpdateSession, SocketCommands.UpdateSessionResponse, fields);
            ValidateResponse(response);

            return new UpdateSessionResponse();
        }

        /// <summary>
        /// A narrow overload that uses the same UpdateSession command but sends only the restrict
        /// flag. The name, the notification flag and the permissions are absent from this message.
        /// </summary>
        public UpdateSessionResponse UpdateSessionRequest(int userToken, string publicSessionID, bool restrictAttendees)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.SessionRestrictAttendees, restrictAttendees.ToString()}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.UpdateSession, SocketCommands.UpdateSessionResponse, fields);
            ValidateResponse(response);

            return new UpdateSessionResponse();
        }

        /// <summary>
        /// Converts the int token to its decimal text and delegates, so both overloads produce the
        /// same message for the same token.
        /// </summary>
        public SetStatusMessageResponse SetStatusMessageRequest(int userToken, string publicSessionID, string status)
        { return SetStatusMessageRequest(userToken.ToString(), publicSessionID, status); }

        /// <summary>
        /// The string token is sent exactly as given, without parsing or validation.
        /// </summary>
        public SetStatusMessageResponse SetStatusMessageRequest(string userToken, string publicSessionID, string status)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.AttendeeStatus, status}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.SetStatusMessage, SocketCommands.SetStatusMessageResponse, fields);
            ValidateResponse(response);

            return new SetStatusMessageResponse();
        }

        /// <summary>
        /// Identifies the target attendee either by email or by user ID, and never by both in the
        /// same message.
        /// </summary>
        public UpdateAttendeeAccessResponse UpdateAttendeeAccessRequest(int userToken, string publicSessionID, int access, string email, int? userID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.AttendeeAccess, access.ToString()},
            };

            // A non-empty email always wins. The user ID is used only when the email is null or
            // empty and the ID is present and zero or greater. For example, an empty email with
            // userID 7 sends the ID, and an email with userID 7 sends only the email. A null email
            // with userID -1 sends neither, leaving just the token, session and access fields.
            if (!String.IsNullOrEmpty(email))
                fields["EM"] = email;
            else if(userID.HasValue && userID.Value >= 0)
                fields[SocketFields.UserID] = userID.Value.ToString();

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.UpdateAttendeeAccess, SocketCommands.UpdateAttendeeAccessResponse, fields);
            ValidateResponse(response);

            return new UpdateAttendeeAccessResponse();
        }

        /// <summary>
        /// Joins the addresses into one semicolon-separated string, then sends it with the message
        /// in a single blocking request.
        /// </summary>
        public InviteResponse InviteRequest(int userToken, string publicSessionID, List<string> emails, string message)
        {
            var strBuilder = new StringBuilder();
            // The separator is appended only between items: ["a","b","c"] becomes "a;b;c", a
            // one-item list has no ';', and an empty list sends an empty string. The list itself
            // must not be null, because emails.Count is read directly.
            for (var i = 0; i < emails.Count; i++)
            {
                strBuilder.Append(emails[i]);
                if (i < emails.Count - 1)
                    strBuilder.Append(';');
            }

            var emailListString = strBuilder.ToString();

            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.SessionEmailList, emailListString},
                {SocketFields.EmailMessage, message},
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.Invite, SocketCommands.InviteResponse, fields);
            ValidateResponse(response);

            return new InviteResponse();
        }

        /// <summary>
        /// Asks to follow another attendee. The reply's UserFollowSubject value is returned as
        /// ActualSubjectUserID instead of echoing subjectUserID, and it falls back to
        /// SubjectDoesNotExist when the reply omits it.
        /// </summary>
        public FollowSubjectResponse SendFollowSubjectRequest(int userToken, string publicSessionID, int subjectUserID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.UserFollowSubject, subjectUserID.ToString()}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.SendFollowSubject, SocketCommands.SendFollowSubjectResponse, fields);
            ValidateResponse(response);

            return new FollowSubjectResponse { ActualSubjectUserID = CCommands.GetInt(response, SocketFields.UserFollowSubject, (int)FollowSubjectOptions.SubjectDoesNotExist) };
        }

        /// <summary>
        /// Joins a session by its public ID under a chosen attendee name and returns the session
        /// description from the reply. Missing fields fall back to NoPermissions, Version1, false
        /// flags and empty strings. The attendee name is read back from the reply rather than
        /// reusing the argument.
        /// </summary>
        public JoinSessionInternalResponse JoinSessionRequest(int userToken, string publicSessionID, string attendeeName)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.AttendeeName, attendeeName}
            };

            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.JoinSession, SocketCommands.JoinSessionResponse, fields);
            ValidateResponse(response);

            // CreatedDate is read with GetDate, which takes no default argument, so the value
            // returned for a missing timestamp is decided inside CCommands.
            return new JoinSessionInternalResponse
            {
                SessionID = CCommands.GetString(response, SocketFields.SessionID, string.Empty),
                SessionName = CCommands.GetString(response, SocketFields.SessionName, string.Empty),
                Permissions = CCommands.GetInt(response, SocketFields.SessionPermissions, (int)SessionPermissions.NoPermissions),
                AttendeeName = CCommands.GetString(response, SocketFields.AttendeeName, string.Empty),
                RestrictAttendees = CCommands.GetBool(response, SocketFields.SessionRestrictAttendees, false),
                EmailNotifications =  CCommands.GetBool(response, SocketFields.SessionEmailNotifications, false),
                IsHost = CCommands.GetBool(response, SocketFields.UserIsHost, false),
                ContentHost = CCommands.GetString(response, SocketFields.SessionLocation, string.Empty),
                Version =  CCommands.GetInt(response, SocketFields.SessionVersion, (int)ProtocolVersion.Version1),
                CreatedDate = CCommands.GetDate(response, SocketFields.Timestamp),
            };
        }

        /// <summary>
        /// Always sends the protocol version alongside the name and flags. The response matches
        /// JoinSession's reply without IsHost, with the same fallbacks for every field except
        /// permissions.
        /// </summary>
        public CreateSessionResponse CreateSessionRequest(int userToken, string sessionName, bool restrictAttendees, bool sessionEmailNotifications, int version, int? sessionPermissions)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionName, sessionName},
                {SocketFields.SessionRestrictAttendees, restrictAttendees.ToString()},
                {SocketFields.SessionEmailNotifications, sessionEmailNotifications.ToString()},
                {SocketFields.SessionVersion, version.ToString()}
            };

            // Only set this message if the version is older
            if (version == (int)ProtocolVersion.Version1 && sessionPermissions.HasValue)
                fields[SocketFields.SessionPermissions] = sessionPermissions.Value.ToString();

            // Error replies are handled by the shared ValidateResponse, so a failed create throws
            // before any response field is read.
            var response = m_Client.SendWaitForResponse(m_Client.Socket, SocketCommands.CreateSession, SocketCommands.CreateSessionResponse, fields);
            ValidateResponse(response);

            return new CreateSessionResponse
            {
                SessionID = CCommands.GetString(response, SocketFields.SessionID, string.Empty),
                SessionName = CCommands.GetString(response, SocketFields.SessionName, string.Empty),
                AttendeeName = CCommands.GetString(response, SocketFields.AttendeeName, string.Empty),
                RestrictAttendees = CCommands.GetBool(response, SocketFields.SessionRestrictAttendees, false),
                EmailNotifications = CCommands.GetBool(response, SocketFields.SessionEmailNotifications, false),
                ContentHost = CCommands.GetString(response, SocketFields.SessionLocation, string.Empty),
                Version = CCommands.GetInt(response, SocketFields.SessionVersion, (int)ProtocolVersion.Version1),
                CreatedDate = CCommands.GetDate(response, SocketFields.Timestamp),

                // Optional social protocol value that we should get server side, but need to default to null if not there to allow older servers to be usable
                Permissions = CCommands.GetOptionalInt(response, SocketFields.SessionPermissions)
            };
        }
        #endregion


        #region Simple SendRequest Methods
        /// <summary>
        /// Fire-and-forget over TCP with no fields and no wait for a reply, so this call never goes
        /// through ValidateResponse and cannot raise a StudioException from a server reply.
        /// </summary>
        public void SendExitRequest()
        {
            m_Client.Send(m_Client.Socket, SocketCommands.Exit);
        }

        /// <summary>
        /// Goes out over UDP to RemoteEndPoint instead of the TCP socket. No reply is expected, so
        /// a lost datagram goes unnoticed here.
        /// </summary>
        public void SendKeepAliveRequest(int userToken)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()}
            };

            m_Client.SendUdp(m_Client.RemoteEndPoint, SocketCommands.KeepAlive, fields); 
        }

        /// <summary>
        /// The notify type travels under the literal key "MNBT", the same key that
        /// ReceivedServerMarkupBatchNotificationCommand reads back. Nothing is awaited.
        /// </summary>
        public void SendMarkupBatchNotificationRequest(int userToken, string publicSessionID, int notifyType, int documentID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {"MNBT", notifyType.ToString()},
                {SocketFields.DocumentID, documentID.ToString()}
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientMarkupNotifyBatch, fields);
        }

        /// <summary>
        /// Each field sent here matches one that the Server3DViewUpdate2DContext receive handler
        /// reads back, with show2DMode sent as "True" or "False" and the position strings passed
        /// through unchanged.
        /// </summary>
        public void SendView3DUpdate2DNotificationRequest(int userToken, int userID, string publicSessionID, int documentID, int pageIndex, int annotationID, int viewXRefID, int viewRemoteID, string pagePosition, string threeDPosition, string cursorPosition, bool show2DMode)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.UserID, userID.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.PageIndex, pageIndex.ToString()},
                {SocketFields.AnnotationID, annotationID.ToString()},
                {SocketFields.ViewXRefID, viewXRefID.ToString()},
                {SocketFields.ViewRemoteID, viewRemoteID.ToString()},
                {SocketFields.PagePosition, pagePosition},
                {SocketFields.ThreeDPosition, threeDPosition},
                {SocketFields.CursorPosition, cursorPosition},
                {SocketFields.Show2DMarkupMode, show2DMode.ToString()},
            };

            m_Client.Send(m_Client.Socket, SocketCommands.Client3DViewUpdate2DContext, fields);
        }

        /// <summary>
        /// The viewID argument is written under ViewRemoteID and the size under ViewSize.
        /// ReceivedServer3DViewUpdateCommand reads those keys back into ViewID and Size.
        /// </summary>
        public void Send3DViewNotificationRequest(int userToken, int userID, string publicSessionID, int documentID, int pageIndex, int annotationID, int viewID, int size)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.UserID, userID.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.PageIndex, pageIndex.ToString()},
                {SocketFields.AnnotationID, annotationID.ToString()},
                {SocketFields.ViewRemoteID, viewID.ToString()},
                {SocketFields.ViewSize, size.ToString()},
            };

            m_Client.Send(m_Client.Socket, SocketCommands.Client3DViewUpdate, fields);
        }

        /// <summary>
        /// Identifies only the session and the document, and the matching receive event carries
        /// just the document ID.
        /// </summary>
        public void SendSequencesNotificationRequest(int userToken, string publicSessionID, int documentID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()}
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientSequencesNotify, fields);
        }

        /// <summary>
        /// popupData is passed through as an opaque string. The receive side falls back to null,
        /// not an empty string, when the field is absent.
        /// </summary>
        public void SendPopupUpdateNotificationRequest(int userToken, string publicSessionID, int documentID, int markupID, int pageIndex, string popupData)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.MarkupID, markupID.ToString()},
                {SocketFields.PageIndex, pageIndex.ToString()},
                {SocketFields.Popup, popupData}
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientPopupUpdateNotify, fields);
        }

        /// <summary>
        /// Builds a page-level reorder message. The map from markup ID to a double order value is
        /// folded into the same field map under MarkupOrderCache, and the receive side reads it
        /// back with GetDictionaryIntDouble.
        /// </summary>
        public void SendMarkupOrderUpdateNotificationRequest(int userToken, string publicSessionID, int documentID, int pageIndex, Dictionary<int, double> orderCache)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.PageIndex, pageIndex.ToString()}
            };

            // This call must run before Send so that the order cache is part of the message that
            // goes out.
            CCommands.SetDictionary(fields, SocketFields.MarkupOrderCache, orderCache);

            m_Client.Send(m_Client.Socket, SocketCommands.ClientMarkupOrderUpdateNotify, fields);
        }

        /// <summary>
        /// Describes one markup change, from its IDs and page to its size, CRC, type, resource
        /// count and sort key. The sort key is formatted with en-US rules, so 1.5 is sent as "1.5"
        /// even where the local culture writes "1,5".
        /// </summary>
        public void SendMarkupNotificationRequest(int userToken, string publicSessionID, int notifyType, int markupID, int documentID, int pageNumber, int markupSize, string crc, string type, int resourceCount, double sortKey)
        {
            // Our double conversions need to consider the CultureInfo settings for whatever language the user is using to play nice with the server

            CultureInfo cultureInfoUSEnglish = new CultureInfo("en-US", false);

            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.MarkupNotifyType, notifyType.ToString()},
                {SocketFields.MarkupID, markupID.ToString()},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.PageNumber, pageNumber.ToString()},
                {SocketFields.MarkupSize, markupSize.ToString()},
                {SocketFields.MarkupCRC, crc},
                {SocketFields.MarkupType, type},
                {SocketFields.MarkupResourceCount, resourceCount.ToString()},
                {SocketFields.MarkupSortKey, sortKey.ToString(cultureInfoUSEnglish.NumberFormat)}
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientMarkupNotify, fields);
        }

        /// <summary>
        /// Sent over TCP with the ClientPositionUpdate command, with the document and every
        /// position field present but empty rather than omitted.
        /// </summary>
        public void SendCloseCurrentDocumentRequest(int userToken, string publicSessionID)
        {
            // This is the same format as the ServerRefreshPositionRequest
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, string.Empty},
                {SocketFields.PagePosition, string.Empty},
                {SocketFields.ThreeDPosition, string.Empty},
                {SocketFields.CursorPosition, string.Empty},
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientPositionUpdate, fields);
        }

        /// <summary>
        /// Sends only the token and the session, and waits for no reply.
        /// </summary>
        public void SendRefreshDocumentsRequest(int userToken, string publicSessionID)
        {
            var fields = new Dictionary<string, string>
            {
                { SocketFields.UserToken, userToken.ToString() },
                { SocketFields.SessionID, publicSessionID }
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientRefreshDocument, fields);
        }

        /// <summary>
        /// Sends only the token and the session as a TCP notification, and waits for no reply.
        /// </summary>
        public void SendFollowMeRequest(int userToken, string publicSessionID)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID}
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientFollowMe, fields);
        }

        /// <summary>
        /// Sends the same fields as the UDP variant below, but over the TCP socket, so the update
        /// is delivered in order with the other TCP traffic.
        /// </summary>
        public void SendRefreshPositionRequestTCP(int userToken, string publicSessionID, int documentID, string pagePosition, string threeDPosition, string cursorPosition)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.PagePosition, pagePosition},
                {SocketFields.ThreeDPosition, threeDPosition},
                {SocketFields.CursorPosition, cursorPosition}
            };

            m_Client.Send(m_Client.Socket, SocketCommands.ClientPositionUpdate, fields);
        }

        /// <summary>
        /// Sends fields identical to the TCP variant as a datagram to RemoteEndPoint. No delivery
        /// or ordering guarantee applies, and no reply is awaited.
        /// </summary>
        public void SendRefreshPositionRequestUDP(int userToken, string publicSessionID, int documentID, string pagePosition, string threeDPosition, string cursorPosition)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.DocumentID, documentID.ToString()},
                {SocketFields.PagePosition, pagePosition},
                {SocketFields.ThreeDPosition, threeDPosition},
                {SocketFields.CursorPosition, cursorPosition}
            };

            m_Client.SendUdp(m_Client.RemoteEndPoint, SocketCommands.ClientPositionUpdate, fields);
        }

        /// <summary>
        /// The token, session, chat type and message are always sent. The document, the positions
        /// and the markup list are added only when present.
        /// </summary>
        public void SendChatRequest(int userToken, string publicSessionID, int chatType, string message, int? documentID, string pagePosition, string threeDPosition, HashSet<int> markupIDs)
        {
            var fields = new Dictionary<string, string>
            {
                {SocketFields.UserToken, userToken.ToString()},
                {SocketFields.SessionID, publicSessionID},
                {SocketFields.ChatType, chatType.ToString()},
                {SocketFields.ChatMessage, message}
            };

            // A null documentID omits the field. Any value, including zero or a negative number,
            // is sent as its decimal text.
            if (documentID.HasValue)
                fields[SocketFields.DocumentID] = documentID.Value.ToString();

            // Null or empty positions are left out rather than sent as empty strings, unlike
            // SendCloseCurrentDocumentRequest, which sends them empty.
            if (!String.IsNullOrEmpty(pagePosition))
                fields[SocketFields.PagePosition] = pagePosition;

            if (!String.IsNullOrEmpty(threeDPosition))
                fields[SocketFields.ThreeDPosition] = threeDPosition;

            // Only a null set is skipped. An empty set still goes through SetArray with a
            // zero-length array, and the set's own iteration order decides the array order.
            if (markupIDs != null)
                CCommands.SetArray(fields, SocketFields.ChatMarkupArray, markupIDs.ToArray());

            m_Client.Send(m_Client.Socket, SocketCommands.Chat, fields);
        }

        #endregion

        #region Validation Methods

        /// <summary>
        /// The shared error check for every blocking request except login. It returns normally for
        /// a non-error reply and otherwise throws: a known code becomes StudioException(code)
        /// alone, while an unknown code also carries the server's message text.
        /// </summary>
        private void ValidateResponse(Dictionary<string, string> response)
        {
            // Is this an error response?
            int errorCode;
            string errorMessage;
            if (CCommands.IsError(response, out errorCode, out errorMessage))
            {
                // Is this a valid error code?
                if (CErrorCodes.IsValidErrorCode(errorCode))
                    throw new StudioException(errorCode);
                else
                    throw new StudioException(errorCode, errorMessage);
            }
        }
        #endregion

        #region Raise Events Methods
        /// <summary>
        /// Each Raise method checks for subscribers before invoking, so an event with no listeners
        /// does nothing. Because they are protected virtual, a subclass can intercept or extend any
        /// single event without touching the receive handlers.
        /// </summary>
        protected virtual void RaiseReceivedChatEvent(RealtimeChatEventArgs e) { if (ReceivedChatEvent != null) ReceivedChatEvent(this, e); }
        protected virtual void RaiseReceivedAttendeeUpdateEvent(RealtimeAttendeeUpdateEventArgs e) { if (ReceivedAttendeeUpdateEvent != null) ReceivedAttendeeUpdateEvent(this, e); }
        protected virtual void RaiseReceivedDocumentUpdateEvent(RealtimeDocumentUpdateEventArgs e) { if (ReceivedDocumentUpdateEvent != null) ReceivedDocumentUpdateEvent(this, e); }
        protected virtual void RaiseReceivedSessionUpdateEvent(RealtimeSessionUpdateEventArgs e) { if (ReceivedSessionUpdateEvent != null) ReceivedSessionUpdateEvent(this, e); }
        protected virtual void RaiseReceivedAttendeePendingEvent(RealtimeAttendeePendingEventArgs e) { if (ReceivedAttendeePendingEvent != null) ReceivedAttendeePendingEvent(this, e); }
        protected virtual void RaiseReceivedAttendeeAccessChangedEvent(RealtimeAttendeeAccessChangedEventArgs e) { if (ReceivedAttendeeAccessChangedEvent != null) ReceivedAttendeeAccessChangedEvent(this, e); }
        protected virtual void RaiseReceivedAttendeePositionUpdateEvent(RealtimeAttendeePositionUpdateEventArgs e) { if (ReceivedAttendeePositionUpdateEvent != null) ReceivedAttendeePositionUpdateEvent(this, e); }
        protected virtual void RaiseReceivedFollowSubjectUpdateEvent(RealtimeFollowSubjectUpdateEventArgs e) { if (ReceivedFollowSubjectUpdateEvent != null) ReceivedFollowSubjectUpdateEvent(this, e); }
        protected virtual void RaiseReceivedAttendeeBootEvent(RealtimeAttendeeBootEventArgs e) { if (ReceivedAttendeeBootEvent != null) ReceivedAttendeeBootEvent(this, e); }
        protected virtual void RaiseReceivedServerShutdownEvent(RealtimeServerShutdownEventArgs e) { if (ReceivedServerShutdownEvent != null) ReceivedServerShutdownEvent(this, e); }
        protected virtual void RaiseReceivedBroadcastMessageEvent(RealtimeBroadcastMessageEventArgs e) { if (ReceivedBroadcastMessageEvent != null) ReceivedBroadcastMessageEvent(this, e); }
        protected virtual void RaiseReceivedMarkupNotificationEvent(RealtimeMarkupNotificationEventArgs e) { if (ReceivedMarkupNotificationEvent != null) ReceivedMarkupNotificationEvent(this, e); }
        protected virtual void RaiseReceivedMarkupBatchNotificationEvent(RealtimeMarkupBatchNotificationEventArgs e) { if (ReceivedMarkupBatchNotificationEvent != null) ReceivedMarkupBatchNotificationEvent(this, e); }
        protected virtual void RaiseReceivedMarkupOrderUpdateNotificationEvent(RealtimeMarkupOrderUpdateNotificationEventArgs e) { if (ReceivedMarkupOrderUpdateNotificationEvent != null) ReceivedMarkupOrderUpdateNotificationEvent(this, e); }
        protected virtual void RaiseReceivedPopupUpdateNotificationEvent(RealtimePopupUpdateNotificationEventArgs e) { if (ReceivedPopupUpdateNotificationEvent != null) ReceivedPopupUpdateNotificationEvent(this, e); }
        protected virtual void RaiseReceivedSequenceNotificationEvent(RealtimeSequenceNotificationEventArgs e) { if (ReceivedSequenceNotificationEvent != null) ReceivedSequenceNotificationEvent(this, e); }
        protected virtual void RaiseReceivedFollowRequestEvent(RealtimeFollowRequestEventArgs e) { if (ReceivedFollowRequestEvent != null) ReceivedFollowRequestEvent(this, e); }
        protected virtual void RaiseReceivedViewNotificationEvent(RealtimeViewNotificationEventArgs e) { if (ReceivedViewNotificationEvent != null) ReceivedViewNotificationEvent(this, e); }
        protected virtual void RaiseReceivedUpdate2DContextIn3DViewEvent(RealtimeUpdate2DContextIn3DViewEventArgs e) { if (ReceivedUpdate2DContextIn3DViewEvent != null) ReceivedUpdate2DContextIn3DViewEvent(this, e); }

        
        #endregion

        #region Server Sent Command Receiving Methods

        /// <summary>
        /// Missing fields fall back as follows: the chat type to Session, both IDs to
        /// DefaultInvalidID and the text fields to empty strings. DocumentID is kept as a string
        /// here even though SendChatRequest takes an int?, so a chat without a document arrives as
        /// an empty string.
        /// </summary>
        private void ReceivedServerChatCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeChatEventArgs args = new RealtimeChatEventArgs
            {                
                ChatType = CCommands.GetInt(fields, SocketFields.ChatType, (int)ChatTypes.Session),
                Timestamp = CCommands.GetDate(fields, SocketFields.Timestamp),
                UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID),
                ChatID = CCommands.GetInt(fields, SocketFields.ChatID, CClient.DefaultInvalidID),
                Message = CCommands.GetString(fields, SocketFields.ChatMessage, string.Empty),
                DocumentID = CCommands.GetString(fields, SocketFields.DocumentID, string.Empty),
                PagePosition = CCommands.GetString(fields, SocketFields.PagePosition, string.Empty),
                ThreeDPosition = CCommands.GetString(fields, SocketFields.ThreeDPosition, string.Empty),
                MarkupIDs = CCommands.GetArrayInt(fields, SocketFields.ChatMarkupArray)
            };

            RaiseReceivedChatEvent(args);
        }

        /// <summary>
        /// Reads nothing from the message, so the event only signals that an attendee update
        /// arrived.
        /// </summary>
        private void ReceivedServerAttendeeUpdateCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeAttendeeUpdateEventArgs args = new RealtimeAttendeeUpdateEventArgs();
            RaiseReceivedAttendeeUpdateEvent(args);
        }

        /// <summary>
        /// Reads nothing from the message, so the event only signals that a document update
        /// arrived.
        /// </summary>
        private void ReceivedServerDocumentUpdateCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeDocumentUpdateEventArgs args = new RealtimeDocumentUpdateEventArgs();
            RaiseReceivedDocumentUpdateEvent(args);
        }

        /// <summary>
        /// RestrictedAttendees falls back to true when the field is absent, while JoinSession and
        /// CreateSession fall back to false. A session update without the flag therefore reads as
        /// restricted here.
        /// </summary>
        private void ReceivedServerSessionUpdateCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeSessionUpdateEventArgs args = new RealtimeSessionUpdateEventArgs
            {
                SessionName = CCommands.GetString(fields, SocketFields.SessionName, String.Empty),
                Permissions = CCommands.GetInt(fields, SocketFields.SessionPermissions, (int)SessionPermissions.NoPermissions),
                RestrictedAttendees = CCommands.GetBool(fields, SocketFields.SessionRestrictAttendees, true),
                EmailNotifications = CCommands.GetBool(fields, SocketFields.SessionEmailNotifications, false)
            };

            RaiseReceivedSessionUpdateEvent(args);
        }

        /// <summary>
        /// Reads nothing from the message, so the event only signals that an attendee is pending.
        /// </summary>
        private void ReceivedServerAttendeePendingCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeAttendeePendingEventArgs args = new RealtimeAttendeePendingEventArgs();
            RaiseReceivedAttendeePendingEvent(args);
        }

        /// <summary>
        /// An absent access value is treated as Blocked, so a message missing that field reads as a
        /// loss of access rather than a grant.
        /// </summary>
        private void ReceivedServerAttendeeAccessChangedCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeAttendeeAccessChangedEventArgs args = new RealtimeAttendeeAccessChangedEventArgs
            {
                SessionID = CCommands.GetString(fields, SocketFields.SessionID, String.Empty),
                Access = CCommands.GetInt(fields, SocketFields.AttendeeAccess, (int)AttendeeAccess.Blocked)
            };
            RaiseReceivedAttendeeAccessChangedEvent(args);
        }

        /// <summary>
        /// Falls back to SocketFields.DefaultIntValue for the user and document IDs instead of the
        /// CClient.DefaultInvalidID used by most other handlers. Subscribers must test against
        /// DefaultIntValue to detect a missing ID.
        /// </summary>
        private void ReceivedServerAttendeePositionUpdateCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeAttendeePositionUpdateEventArgs args = new RealtimeAttendeePositionUpdateEventArgs()
            {
                UserID = CCommands.GetInt(fields, SocketFields.UserID, SocketFields.DefaultIntValue),
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, SocketFields.DefaultIntValue),
                PagePosition = CCommands.GetString(fields, SocketFields.PagePosition, string.Empty),
                ThreeDPosition = CCommands.GetString(fields, SocketFields.ThreeDPosition, string.Empty),
                CursorPosition = CCommands.GetString(fields, SocketFields.CursorPosition, string.Empty)
            };

            RaiseReceivedAttendeePositionUpdateEvent(args);
        }

        /// <summary>
        /// Both IDs fall back to SocketFields.DefaultIntValue, the same fallback that the position
        /// handlers use.
        /// </summary>
        private void ReceivedServerFollowSubjectUpdateCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeFollowSubjectUpdateEventArgs args = new RealtimeFollowSubjectUpdateEventArgs()
            {
                UserID = CCommands.GetInt(fields, SocketFields.UserID, SocketFields.DefaultIntValue),
                FollowSubjectUserID = CCommands.GetInt(fields, SocketFields.UserFollowSubject, SocketFields.DefaultIntValue)
            };

            RaiseReceivedFollowSubjectUpdateEvent(args);
        }

        /// <summary>
        /// An absent boot type is treated as Kicked.
        /// </summary>
        private void ReceivedServerAttendeeBootCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeAttendeeBootEventArgs args = new RealtimeAttendeeBootEventArgs
            {
                BootType = CCommands.GetInt(fields, SocketFields.AttendeeBootType, (int)BootType.Kicked) 
            };
            RaiseReceivedAttendeeBootEvent(args);
        }

        /// <summary>
        /// The notify type falls back to Remove when absent, and the IDs, page number and size fall
        /// back to DefaultInvalidID.
        /// </summary>
        private void ReceivedServerMarkupNotificationCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeMarkupNotificationEventArgs args = new RealtimeMarkupNotificationEventArgs();
            args.MarkupNotifyType = CCommands.GetInt(fields, SocketFields.MarkupNotifyType, (int)MarkupNotifyType.Remove);
            args.MarkupID = CCommands.GetInt(fields, SocketFields.MarkupID, CClient.DefaultInvalidID);
            args.DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID);
            args.PageNumber = CCommands.GetInt(fields, SocketFields.PageNumber, CClient.DefaultInvalidID);
            args.MarkupSize = CCommands.GetInt(fields, SocketFields.MarkupSize, CClient.DefaultInvalidID);
            args.CRC = CCommands.GetString(fields, SocketFields.MarkupCRC, string.Empty);
            // The modification date arrives as text holding a tick count, which is parsed with
            // long.TryParse. A missing or non-numeric value leaves the timestamp at
            // DateTime.MinValue: "abc" yields MinValue, and "0" gives the same value. A parsed
            // number outside DateTime's tick range, such as "-1", makes the DateTime constructor
            // throw ArgumentOutOfRangeException.
            string markupModificationDate = CCommands.GetString(fields, SocketFields.MarkupModificationDate, string.Empty);
            DateTime parseFromStringDate = DateTime.MinValue;
            long temp;
            if(long.TryParse(markupModificationDate,out temp))
            {
                // Defensive programming against data being return differently than expected
                parseFromStringDate = new DateTime(temp);
            }
            args.Timestamp = parseFromStringDate;
            args.UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID);
            args.MarkupType = CCommands.GetString(fields, SocketFields.MarkupType, string.Empty);
            // ResourceCount falls back to 0 rather than the invalid ID, and SortKey falls back to
            // CClient.DefaultInvalidSortKey.
            args.ResourceCount = CCommands.GetInt(fields, SocketFields.MarkupResourceCount, 0);
            args.SortKey = CCommands.GetDouble(fields, SocketFields.MarkupSortKey, CClient.DefaultInvalidSortKey);

            RaiseReceivedMarkupNotificationEvent(args);
        }

        /// <summary>
        /// Reads the batch type from the literal "MNBT" key written by
        /// SendMarkupBatchNotificationRequest, falling back to BatchUpdate. The document and user
        /// IDs fall back to DefaultInvalidID.
        /// </summary>
        private void ReceivedServerMarkupBatchNotificationCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeMarkupBatchNotificationEventArgs args = new RealtimeMarkupBatchNotificationEventArgs
            {
                BatchNotifyType = CCommands.GetInt(fields, "MNBT", (int)MarkupNotifyType.BatchUpdate),
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID),
                UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID),
            };

            RaiseReceivedMarkupBatchNotificationEvent(args);
        }

        /// <summary>
        /// The order cache is rebuilt from the MarkupOrderCache field with GetDictionaryIntDouble,
        /// mirroring the SetDictionary call on the send side.
        /// </summary>
        private void ReceivedServerMarkupOrderUpdateNotificationCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeMarkupOrderUpdateNotificationEventArgs args = new RealtimeMarkupOrderUpdateNotificationEventArgs
            {
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID),
                PageIndex = CCommands.GetInt(fields, SocketFields.PageIndex, CClient.DefaultInvalidID),
                OrderCache = CCommands.GetDictionaryIntDouble(fields, SocketFields.MarkupOrderCache),
            };

            RaiseReceivedMarkupOrderUpdateNotificationEvent(args);
        }

        /// <summary>
        /// PopupData falls back to null, not an empty string, so subscribers can tell a missing
        /// popup from an empty one.
        /// </summary>
        private void ReceivedServerPopupUpdateNotificationCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimePopupUpdateNotificationEventArgs args = new RealtimePopupUpdateNotificationEventArgs
            {                
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID),
                MarkupID = CCommands.GetInt(fields, SocketFields.MarkupID, CClient.DefaultInvalidID),
                UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID),
                PageIndex = CCommands.GetInt(fields, SocketFields.PageIndex, CClient.DefaultInvalidID),
                PopupData = CCommands.GetString(fields, SocketFields.Popup, null),
            };

            RaiseReceivedPopupUpdateNotificationEvent(args);
        }

        /// <summary>
        /// Carries only the document ID, which falls back to DefaultInvalidID.
        /// </summary>
        private void ReceivedServerSequencesNotificationCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeSequenceNotificationEventArgs args = new RealtimeSequenceNotificationEventArgs
            {
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID)
            };

            RaiseReceivedSequenceNotificationEvent(args);
        }

        /// <summary>
        /// Reads nothing from the message, so the event only signals that a shutdown arrived.
        /// </summary>
        private void ReceivedServerShutdownCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeServerShutdownEventArgs args = new RealtimeServerShutdownEventArgs();
            RaiseReceivedServerShutdownEvent(args);
        }

        /// <summary>
        /// The broadcast text is read from the ChatMessage key, the same key that chat messages
        /// use.
        /// </summary>
        private void ReceivedServerBroadcastMessageCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeBroadcastMessageEventArgs args = new RealtimeBroadcastMessageEventArgs
            {
                Message = CCommands.GetString(fields, SocketFields.ChatMessage, string.Empty)
            };

            RaiseReceivedBroadcastMessageEvent(args);            
        }

        /// <summary>
        /// Carries only the requesting user's ID, which falls back to DefaultInvalidID.
        /// </summary>
        private void ReceivedServerFollowRequestCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeFollowRequestEventArgs args = new RealtimeFollowRequestEventArgs
            {
                UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID),
            };

            RaiseReceivedFollowRequestEvent(args);
        }

        /// <summary>
        /// ViewID is read from the ViewRemoteID key and Size from ViewSize, matching what
        /// Send3DViewNotificationRequest writes.
        /// </summary>
        private void ReceivedServer3DViewUpdateCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeViewNotificationEventArgs args = new RealtimeViewNotificationEventArgs
            {
                UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID),
                SessionID = CCommands.GetString(fields, SocketFields.SessionID, string.Empty),
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID),
                PageIndex = CCommands.GetInt(fields, SocketFields.PageIndex, CClient.DefaultInvalidID),
                AnnotationID = CCommands.GetInt(fields, SocketFields.AnnotationID, CClient.DefaultInvalidID),
                ViewID = CCommands.GetInt(fields, SocketFields.ViewRemoteID, CClient.DefaultInvalidID),
                Size = CCommands.GetInt(fields, SocketFields.ViewSize, CClient.DefaultInvalidID),
            };

            RaiseReceivedViewNotificationEvent(args);
        }

        /// <summary>
        /// Reads back every field that SendView3DUpdate2DNotificationRequest sends, including the
        /// XRef and the show-2D flag, which falls back to false.
        /// </summary>
        private void ReceivedServer3DViewUpdate2DContextCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeUpdate2DContextIn3DViewEventArgs args = new RealtimeUpdate2DContextIn3DViewEventArgs
            {
                UserID = CCommands.GetInt(fields, SocketFields.UserID, CClient.DefaultInvalidID),
                SessionID = CCommands.GetString(fields, SocketFields.SessionID, string.Empty),
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, CClient.DefaultInvalidID),
                PageIndex = CCommands.GetInt(fields, SocketFields.PageIndex, CClient.DefaultInvalidID),
                AnnotationID = CCommands.GetInt(fields, SocketFields.AnnotationID, CClient.DefaultInvalidID),
                XRef = CCommands.GetInt(fields, SocketFields.ViewXRefID, CClient.DefaultInvalidID),
                ViewRemoteID = CCommands.GetInt(fields, SocketFields.ViewRemoteID, CClient.DefaultInvalidID),
                PagePosition = CCommands.GetString(fields, SocketFields.PagePosition, string.Empty),
                ThreeDPosition = CCommands.GetString(fields, SocketFields.ThreeDPosition, string.Empty),
                CursorPosition = CCommands.GetString(fields, SocketFields.CursorPosition, string.Empty),
                Show2DMarkupMode = CCommands.GetBool(fields, SocketFields.Show2DMarkupMode, false),
            };

            RaiseReceivedUpdate2DContextIn3DViewEvent(args);

        }

        /// <summary>
        /// Performs the same field-by-field parse as the TCP position handler, with the same
        /// DefaultIntValue fallbacks, and raises the same event.
        /// </summary>
        private void ReceivedServerAttendeePositionUpdateUdpCommand(EndPoint endpoint, Dictionary<string, string> fields)
        {
            RealtimeAttendeePositionUpdateEventArgs args = new RealtimeAttendeePositionUpdateEventArgs
            {
                UserID = CCommands.GetInt(fields, SocketFields.UserID, SocketFields.DefaultIntValue),
                DocumentID = CCommands.GetInt(fields, SocketFields.DocumentID, SocketFields.DefaultIntValue),
                PagePosition = CCommands.GetString(fields, SocketFields.PagePosition, string.Empty),
                ThreeDPosition = CCommands.GetString(fields, SocketFields.ThreeDPosition, string.Empty),
                CursorPosition = CCommands.GetString(fields, SocketFields.CursorPosition, string.Empty)
            };

            RaiseReceivedAttendeePositionUpdateEvent(args);
        }

        #endregion


      
    }
}
