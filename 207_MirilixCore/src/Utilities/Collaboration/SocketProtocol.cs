namespace Mirilix.Core.Utilities.Collaboration
{
    /// <summary>
    /// The socket protocol's commands under the names the client uses; each is the command code of
    /// CCommands that the server's handlers answer or send.
    /// </summary>
    public static class SocketCommands
    {
        public const string Exit = CCommands.CMD_EXIT;
        public const string KeepAlive = CCommands.CMD_UDP_KEEPALIVE;

        public const string CreateAccount = CCommands.CMD_CREATE_ACCOUNT;
        public const string CreateAccountResponse = CCommands.CMD_CREATE_ACCOUNT_RESPONSE;
        public const string UpdateAccount = CCommands.CMD_UPDATE_ACCOUNT;
        public const string UpdateAccountResponse = CCommands.CMD_UPDATE_ACCOUNT_RESPONSE;
        public const string ChangePassword = CCommands.CMD_CHANGE_PASSWORD;
        public const string ChangePasswordResponse = CCommands.CMD_CHANGE_PASSWORD_RESPONSE;
        public const string Login = CCommands.CMD_LOGIN;
        public const string LoginResponse = CCommands.CMD_LOGIN_RESPONSE;
        public const string Logout = CCommands.CMD_LOGOUT_SYNC;
        public const string LogoutResponse = CCommands.CMD_LOGOUT_SYNC_RESPONSE;
        public const string LostPassword = CCommands.CMD_LOST_PASSWORD;
        public const string LostPasswordResponse = CCommands.CMD_LOST_PASSWORD_RESPONSE;

        public const string CreateSession = CCommands.CMD_CREATE_SESSION;
        public const string CreateSessionResponse = CCommands.CMD_CREATE_SESSION_RESPONSE;
        public const string JoinSession = CCommands.CMD_JOIN_SESSION;
        public const string JoinSessionResponse = CCommands.CMD_JOIN_SESSION_RESPONSE;
        public const string ExitSession = CCommands.CMD_EXIT_SESSION_SYNC;
        public const string ExitSessionResponse = CCommands.CMD_EXIT_SESSION_SYNC_RESPONSE;
        public const string GetSessionName = CCommands.CMD_GET_SESSION_NAME;
        public const string GetSessionNameResponse = CCommands.CMD_GET_SESSION_NAME_RESPONSE;
        public const string UpdateSession = CCommands.CMD_UPDATE_SESSION;
        public const string UpdateSessionResponse = CCommands.CMD_UPDATE_SESSION_RESPONSE;
        public const string FinishSession = CCommands.CMD_FINISH_SESSION;
        public const string FinishSessionResponse = CCommands.CMD_FINISH_SESSION_RESPONSE;
        public const string Invite = CCommands.CMD_INVITE;
        public const string InviteResponse = CCommands.CMD_INVITE_RESPONSE;
        public const string UpdateAttendeeAccess = CCommands.CMD_UPDATE_ATTENDEE_ACCESS;
        public const string UpdateAttendeeAccessResponse = CCommands.CMD_UPDATE_ATTENDEE_ACCESS_RESPONSE;
        public const string SetStatusMessage = CCommands.CMD_SET_ATTENDEE_STATUS_MESSAGE;
        public const string SetStatusMessageResponse = CCommands.CMD_SET_ATTENDEE_STATUS_MESSAGE_RESPONSE;
        public const string SendFollowSubject = CCommands.CMD_SET_FOLLOWEE;
        public const string SendFollowSubjectResponse = CCommands.CMD_SET_FOLLOWEE_RESPONSE;

        public const string Chat = CCommands.CMD_CHAT;
        public const string ClientRefreshDocument = CCommands.CMD_REFRESH_DOCUMENTS;
        public const string ClientPositionUpdate = CCommands.CMD_REFRESH_POSITION;
        public const string ClientFollowMe = CCommands.CMD_FOLLOW_ME;
        public const string ClientMarkupNotify = CCommands.CMD_NOTIFY_MARKUP;
        public const string ClientMarkupNotifyBatch = CCommands.CMD_NOTIFY_MARKUP_BATCH;
        public const string ClientMarkupOrderUpdateNotify = CCommands.CMD_NOTIFY_MARKUP_ORDER_UPDATE;
        public const string ClientPopupUpdateNotify = CCommands.CMD_NOTIFY_POPUP;
        public const string ClientSequencesNotify = CCommands.CMD_NOTIFY_SEQUENCES;
        public const string Client3DViewUpdate = CCommands.CMD_NOTIFY_3D_VIEW;
        public const string Client3DViewUpdate2DContext = CCommands.CMD_NOTIFY_VIEW_3D_UPDATE_2D;

        public const string ServerChat = CCommands.CMD_EVENT_CHAT;
        public const string ServerAttendeeUpdate = CCommands.CMD_EVENT_ATTENDEE_UPDATE;
        public const string ServerDocumentUpdate = CCommands.CMD_EVENT_DOCUMENT_UPDATE;
        public const string ServerModelUpdate = CCommands.CMD_EVENT_SESSION_UPDATE;
        public const string ServerAttendeePending = CCommands.CMD_EVENT_ATTENDEE_PENDING;
        public const string ServerAttendeeAccessChanged = CCommands.CMD_EVENT_ATTENDEE_ACCESS_CHANGED;
        public const string ServerAttendeePositionUpdate = CCommands.CMD_EVENT_ATTENDEE_POSITION_UPDATE;
        public const string ServerFollowSubjectUpdate = CCommands.CMD_EVENT_FOLLOWEE_UPDATE;
        public const string ServerFollowRequest = CCommands.CMD_EVENT_FOLLOW_REQUEST;
        public const string ServerAttendeeBoot = CCommands.CMD_EVENT_ATTENDEE_BOOT;
        public const string ServerMarkupNotify = CCommands.CMD_EVENT_MARKUP_NOTIFY;
        public const string ServerMarkupNotifyBatch = CCommands.CMD_EVENT_MARKUP_NOTIFY_BATCH;
        public const string ServerMarkupOrderUpdateNotify = CCommands.CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY;
        public const string ServerPopupUpdateNotify = CCommands.CMD_EVENT_POPUP_UPDATE_NOTIFY;
        public const string ServerShutdown = CCommands.CMD_EVENT_SERVER_SHUTDOWN;
        public const string ServerBroadcastMessage = CCommands.CMD_EVENT_BROADCAST_MESSAGE;
        public const string ServerSequencesNotify = CCommands.CMD_EVENT_SEQUENCES_NOTIFY;
        public const string Server3DViewUpdate = CCommands.CMD_EVENT_3D_VIEW_NOTIFY;
        public const string Server3DViewUpdate2DContext = CCommands.CMD_EVENT_VIEW_3D_UPDATE_2D;
    }

    /// <summary>
    /// The socket protocol's field keys under the names the client uses; each is the key of
    /// CCommands that the server's handlers read or write.
    /// </summary>
    public static class SocketFields
    {
        /// <summary>
        /// The value read for an integer field that a packet does not carry.
        /// </summary>
        public const int DefaultIntValue = -1;

        public const string UserID = CCommands.KEY_USER_ID;
        public const string UserToken = CCommands.KEY_USER_TOKEN;
        public const string UserEmail = CCommands.KEY_USER_EMAIL;
        public const string UserPassword = CCommands.KEY_USER_PASSWORD;
        public const string UserPasswordOld = CCommands.KEY_USER_PASSOWRD_OLD;
        public const string UserDefaultName = CCommands.KEY_USER_DEFAULT_NAME;
        public const string UserShowEmail = CCommands.KEY_USER_SHOW_EMAIL;
        public const string UserIsHost = CCommands.KEY_USER_IS_HOST;
        public const string UserLanguage = CCommands.KEY_USER_LANUAGE;
        public const string UserVersion = CCommands.KEY_USER_VERSION;
        public const string UserAgent = CCommands.KEY_USER_AGENT;
        public const string UserFollowSubject = CCommands.KEY_FOLLOWEE_ID;

        public const string SessionID = CCommands.KEY_SESSION_ID;
        public const string SessionName = CCommands.KEY_SESSION_NAME;
        public const string SessionRestrictAttendees = CCommands.KEY_SESSION_RESTRICT_ATTENDEES;
        public const string SessionPermissions = CCommands.KEY_SESSION_PERMISSIONS;
        public const string SessionEmailNotifications = CCommands.KEY_SESSION_EMAIL_NOTIFICATIONS;
        public const string SessionVersion = CCommands.KEY_SESSION_VERSION;
        public const string SessionLocation = CCommands.KEY_SESSION_CONTENT_HOST;
        public const string SessionEmailList = CCommands.KEY_EMAIL_LIST;

        public const string AttendeeName = CCommands.KEY_ATTENDEE_NAME;
        public const string AttendeeAccess = CCommands.KEY_ATTENDEE_ACCESS;
        public const string AttendeeBootType = CCommands.KEY_ATTENDEE_BOOT_TYPE;
        public const string AttendeeStatus = CCommands.KEY_ATTENDEE_STATUS_MESSAGE;

        public const string EmailMessage = CCommands.KEY_MESSAGE;
        public const string ChatID = CCommands.KEY_CHAT_ID;
        public const string ChatMessage = CCommands.KEY_CHAT_MESSAGE;
        public const string ChatType = CCommands.KEY_CHAT_TYPE;
        public const string ChatMarkupArray = CCommands.KEY_MARKUP_LIST;

        public const string DocumentID = CCommands.KEY_DOCUMENT_ID;
        public const string PagePosition = CCommands.KEY_PAGE_POSITION;
        public const string ThreeDPosition = CCommands.KEY_3D_POSITION;
        public const string PageIndex = CCommands.KEY_PAGE_NUMBER;
        public const string PageNumber = CCommands.KEY_PAGE_NUMBER;
        public const string CursorPosition = CCommands.KEY_CURSOR_POSITION;
        public const string AnnotationID = CCommands.KEY_ANNOTATION_ID;
        public const string ViewRemoteID = CCommands.KEY_VIEW_ID;
        public const string ViewXRefID = CCommands.KEY_XREF_ID;
        public const string ViewSize = CCommands.KEY_SIZE;
        public const string Show2DMarkupMode = CCommands.KEY_SHOW_2D_MARKUP_MODE;

        public const string MarkupNotifyType = CCommands.KEY_MARKUP_NOTIFY_TYPE;
        public const string MarkupID = CCommands.KEY_MARKUP_ID;
        public const string MarkupSize = CCommands.KEY_MARKUP_SIZE;
        public const string MarkupType = CCommands.KEY_MARKUP_TYPE;
        public const string MarkupResourceCount = CCommands.KEY_MARKUP_RES_COUNT;
        public const string MarkupSortKey = CCommands.KEY_MARKUP_SORT_KEY;
        public const string MarkupOrderCache = CCommands.KEY_MARKUP_ORDER_CACHE;
        public const string MarkupCRC = CCommands.KEY_CRC;
        public const string MarkupModificationDate = CCommands.KEY_MODIFIED;
        public const string Popup = CCommands.KEY_POPUP;

        public const string Timestamp = CCommands.KEY_TIME_STAMP;
        public const string UDPKey = CCommands.KEY_UDP_KEY;
    }
}
