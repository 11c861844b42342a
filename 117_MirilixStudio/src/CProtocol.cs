using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// Keys of the data the server sends about sessions and attendees.
    /// </summary>
    public static class CProtocol
    {
        public const string UserID = SocketFields.UserID;
        public const string FromID = SocketFields.UserFollowSubject;
        public const string SessionID = SocketFields.SessionID;
        public const string Name = SocketFields.SessionName;
        public const string Permission = SocketFields.SessionPermissions;
        public const string IsPrivate = SocketFields.SessionRestrictAttendees;
        public const string Notifications = SocketFields.SessionEmailNotifications;
        public const string Version = SocketFields.SessionVersion;
        public const string Security = SocketFields.SessionLocation;
        public const string Time = SocketFields.Timestamp;
        public const string Action = SocketFields.AttendeeBootType;
        public const string Reason = SocketFields.EmailMessage;
        public const string ErrorCode = CCommands.KEY_ERROR_CODE;
        public const string ErrorMessage = CCommands.KEY_ERROR;
    }

    /// <summary>
    /// Events the server sends to the attendees of a session.
    /// </summary>
    public static class CCommandResponses
    {
        public const string ExitSession = CCommands.CMD_EXIT_SESSION;
        public const string SetFollow = SocketCommands.ServerFollowSubjectUpdate;
        public const string UserOut = SocketCommands.ServerAttendeeUpdate;
    }

    /// <summary>
    /// Events the server sends for notifications that attendees pass on to each other.
    /// </summary>
    public static class CEvents
    {
        public const string NOTIFY_MARKUP = SocketCommands.ServerMarkupNotify;
        public const string NOTIFY_MARKUP_BATCH = SocketCommands.ServerMarkupNotifyBatch;
        public const string NOTIFY_MARKUP_ORDER_UPDATE = SocketCommands.ServerMarkupOrderUpdateNotify;
        public const string NOTIFY_POPUP = SocketCommands.ServerPopupUpdateNotify;
        public const string NOTIFY_3D_VIEW = SocketCommands.Server3DViewUpdate;
    }

    /// <summary>
    /// Replies to account requests.
    /// </summary>
    public static class CResponses
    {
        public const string LOG_OUT = SocketCommands.LogoutResponse;
        public const string LOST_PASSWORD = SocketCommands.LostPasswordResponse;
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
