/*
 * Declares the contract a studio client uses to talk to a realtime server. Nineteen events deliver
 * incoming notifications as typed event arguments, sixteen request methods each return a typed
 * response object, and fifteen void methods send notifications without a result. LoginRequest,
 * LostPasswordRequest, GetSessionNameRequest and SendExitRequest take no int token; every other
 * method takes an int userToken, so callers need that value first. Most session-related calls name
 * their target through a publicSessionID string, often with integer document, page or markup IDs.
 */
using System;
using System.Collections.Generic;
using Microsoft.AspNet.SignalR.Client;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using Mirilix.Utilities;

namespace Mirilix.Studio.Client
{
    #region Callback interfaces

    /// <summary>
    /// Each event uses the standard EventHandler pattern, so a subscriber gets the raising object
    /// as sender and the message data in the typed args.
    /// </summary>
    public interface IStudioSocketClient
    {
        // Event exposed to client
        event EventHandler<RealtimeChatEventArgs> ReceivedChatEvent;
        event EventHandler<RealtimeAttendeeUpdateEventArgs> ReceivedAttendeeUpdateEvent;
        event EventHandler<RealtimeDocumentUpdateEventArgs> ReceivedDocumentUpdateEvent;
        event EventHandler<RealtimeSessionUpdateEventArgs> ReceivedSessionUpdateEvent;
        event EventHandler<RealtimeAttendeePendingEventArgs> ReceivedAttendeePendingEvent;
        event EventHandler<RealtimeAttendeeAccessChangedEventArgs> ReceivedAttendeeAccessChangedEvent;
        event EventHandler<RealtimeAttendeePositionUpdateEventArgs> ReceivedAttendeePositionUpdateEvent;
        event EventHandler<RealtimeFollowSubjectUpdateEventArgs> ReceivedFollowSubjectUpdateEvent;
        event EventHandler<RealtimeAttendeeBootEventArgs> ReceivedAttendeeBootEvent;
        event EventHandler<RealtimeServerShutdownEventArgs> ReceivedServerShutdownEvent;
        event EventHandler<RealtimeBroadcastMessageEventArgs> ReceivedBroadcastMessageEvent;
        event EventHandler<RealtimeMarkupNotificationEventArgs> ReceivedMarkupNotificationEvent;
        event EventHandler<RealtimeMarkupBatchNotificationEventArgs> ReceivedMarkupBatchNotificationEvent;
        event EventHandler<RealtimeMarkupOrderUpdateNotificationEventArgs> ReceivedMarkupOrderUpdateNotificationEvent;
        event EventHandler<RealtimePopupUpdateNotificationEventArgs> ReceivedPopupUpdateNotificationEvent;
        event EventHandler<RealtimeSequenceNotificationEventArgs> ReceivedSequenceNotificationEvent;
        event EventHandler<RealtimeFollowRequestEventArgs> ReceivedFollowRequestEvent;
        event EventHandler<RealtimeViewNotificationEventArgs> ReceivedViewNotificationEvent;
        event EventHandler<RealtimeUpdate2DContextIn3DViewEventArgs> ReceivedUpdate2DContextIn3DViewEvent;

        // Functions exposed to client
        LoginResponse LoginRequest(string userEmail, string password, double version, string userAgent, string userToken = null);
        LogoutResponse LogoutRequest(int userToken);
        InviteResponse InviteRequest(int userToken, string publicSessionID, List<string> emails, string message);
        JoinSessionInternalResponse JoinSessionRequest(int userToken, string publicSessionID, string attendeeName);
        ExitSessionResponse ExitSessionRequest(int userToken);
        LostPasswordResponse LostPasswordRequest(string userEmail);
        FinishSessionResponse FinishSessionRequest(int userToken, string publicSessionID);
        UpdateAccountResponse UpdateAccountRequest(int userToken, string defaultUserName, bool showEmail);
        FollowSubjectResponse SendFollowSubjectRequest(int userToken, string publicSessionID, int subjectUserID);
        /// <summary>
        /// This overload takes only restrictAttendees besides the token and session ID. The next
        /// overload adds the session name, the email-notification flag and a nullable permissions
        /// value.
        /// </summary>
        UpdateSessionResponse UpdateSessionRequest(int userToken, string publicSessionID, bool restrictAttendees);
        UpdateSessionResponse UpdateSessionRequest(int userToken, string publicSessionID, string sessionName, bool restrictAttendees, bool emailNotifications, int? permissions);
        /// <summary>
        /// sessionPermissions is nullable, so a session can be created without passing any
        /// permissions value.
        /// </summary>
        CreateSessionResponse CreateSessionRequest(int userToken, string sessionName, bool restrictAttendees, bool sessionEmailNotifications, int version, int? sessionPermissions);
        GetSessionNameResponse GetSessionNameRequest(string sessionID);
        ChangePasswordResponse ChangePasswordRequest(int userToken, string userEmail, string existingPassword, string newPassword);
        SetStatusMessageResponse SetStatusMessageRequest(int userToken, string publicSessionID, string status);
        /// <summary>
        /// The attendee is passed as an email plus a nullable userID, so callers can leave out the
        /// numeric ID.
        /// </summary>
        UpdateAttendeeAccessResponse UpdateAttendeeAccessRequest(int userToken, string publicSessionID, int access, string email, int? userID);
        /// <summary>
        /// This is the only void method that takes neither a userToken nor a session ID.
        /// </summary>
        void SendExitRequest();

        /// <summary>
        /// It returns nothing, so the call itself gives the caller no confirmation that the
        /// keep-alive arrived.
        /// </summary>
        void SendKeepAliveRequest(int userToken);
        void SendMarkupBatchNotificationRequest(int userToken, string publicSessionID, int notifyType, int documentID);
        void SendView3DUpdate2DNotificationRequest(int userToken, int userID, string publicSessionID, int documentID, int pageIndex, int annotationID, int viewXRefID, int viewRemoteID, string pagePosition, String threeDPosition, string cursorPosition, bool show2DMode);
        void Send3DViewNotificationRequest(int userToken, int userID, string publicSessionID, int documentID, int pageIndex, int annotationID, int viewID, int size);
        void SendSequencesNotificationRequest(int userToken, string publicSessionID, int documentID);
        void SendPopupUpdateNotificationRequest(int userToken, string publicSessionID, int documentID, int markupID, int pageIndex, string popupData);
        /// <summary>
        /// orderCache maps int keys to double values, which is the same type as the sortKey that
        /// SendMarkupNotificationRequest sends for a single markup.
        /// </summary>
        void SendMarkupOrderUpdateNotificationRequest(int userToken, string publicSessionID, int documentID, int pageIndex, Dictionary<int, double> orderCache);
        /// <summary>
        /// crc and type are passed as strings alongside the numeric IDs, sizes and counts. The
        /// interface puts no format on their contents.
        /// </summary>
        void SendMarkupNotificationRequest(int userToken, string publicSessionID, int notifyType, int markupID, int documentID, int pageNumber, int markupSize, string crc, string type, int resourceCount, double sortKey);
        void SendCloseCurrentDocumentRequest(int userToken, string publicSessionID);
        void SendRefreshDocumentsRequest(int userToken, string publicSessionID);
        void SendFollowMeRequest(int userToken, string publicSessionID);
        /// <summary>
        /// Its parameter list is the same as SendRefreshPositionRequestUDP's, so switching between
        /// the two needs no change to the arguments.
        /// </summary>
        void SendRefreshPositionRequestTCP(int userToken, string publicSessionID, int documentID, string pagePosition, string threeDPosition, string cursorPosition);
        void SendRefreshPositionRequestUDP(int userToken, string publicSessionID, int documentID, string pagePosition, string threeDPosition, string cursorPosition);
        /// <summary>
        /// documentID is nullable and markupIDs is a HashSet, so a chat message may reference no
        /// document and lists each markup ID at most once.
        /// </summary>
        void SendChatRequest(int userToken, string publicSessionID, int chatType, string message, int? documentID, string pagePosition, string threeDPosition, HashSet<int> markupIDs);
    }

    #endregion
}
