using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// Keys of the data the server sends about sessions and attendees.
    /// </summary>
    public static class CProtocol
    {
        public const string UserID = CCommands.KEY_USER_ID;
        public const string FromID = CCommands.KEY_FOLLOWEE_ID;
        public const string SessionID = CCommands.KEY_SESSION_ID;
        public const string Name = CCommands.KEY_SESSION_NAME;
        public const string Permission = CCommands.KEY_SESSION_PERMISSIONS;
        public const string IsPrivate = CCommands.KEY_SESSION_RESTRICT_ATTENDEES;
        public const string Notifications = CCommands.KEY_SESSION_EMAIL_NOTIFICATIONS;
        public const string Version = CCommands.KEY_SESSION_VERSION;
        public const string Security = CCommands.KEY_SESSION_CONTENT_HOST;
        public const string Time = CCommands.KEY_TIME_STAMP;
        public const string Action = CCommands.KEY_ATTENDEE_BOOT_TYPE;
        public const string Reason = CCommands.KEY_MESSAGE;
        public const string ErrorCode = CCommands.KEY_ERROR_CODE;
        public const string ErrorMessage = CCommands.KEY_ERROR;
    }

    /// <summary>
    /// Events the server sends to the attendees of a session.
    /// </summary>
    public static class CCommandResponses
    {
        public const string ExitSession = CCommands.CMD_EXIT_SESSION;
        public const string SetFollow = CCommands.CMD_EVENT_FOLLOWEE_UPDATE;
        public const string UserOut = CCommands.CMD_EVENT_ATTENDEE_UPDATE;
    }

    /// <summary>
    /// Events the server sends for notifications that attendees pass on to each other.
    /// </summary>
    public static class CEvents
    {
        public const string NOTIFY_MARKUP = CCommands.CMD_EVENT_MARKUP_NOTIFY;
        public const string NOTIFY_MARKUP_BATCH = CCommands.CMD_EVENT_MARKUP_NOTIFY_BATCH;
        public const string NOTIFY_MARKUP_ORDER_UPDATE = CCommands.CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY;
        public const string NOTIFY_POPUP = CCommands.CMD_EVENT_POPUP_UPDATE_NOTIFY;
        public const string NOTIFY_3D_VIEW = CCommands.CMD_EVENT_3D_VIEW_NOTIFY;
    }

    /// <summary>
    /// Replies to account requests.
    /// </summary>
    public static class CResponses
    {
        public const string LOG_OUT = CCommands.CMD_LOGOUT_SYNC_RESPONSE;
        public const string LOST_PASSWORD = CCommands.CMD_LOST_PASSWORD_RESPONSE;
    }

    public static class CLanguageCodes
    {
        public const string English = "en";
    }

    /// <summary>
    /// Handler names written to the log.
    /// </summary>
    public static class THandlerName
    {
        public const string refresh_docs = "refresh docs";
        public const string notify_seq = "notify seq";
        public const string notify_vw3d_2d = "notify vw3d 2d";
        public const string set_doc_presenter = "set doc presenter";
        public const string set_attendee_status_message = "set attendee status message";
        public const string signalr_reconnect = "signalr reconnect";
    }

    internal static class Strings
    {
        public const string LogFmtException = "Exception occurred on remote server: {0}";
        public const string NotifyMarkup_MissingFileID = "The markup notification has no file id.";
    }
}
