using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// The requests the server answers, as the clients send them.
    /// </summary>
    public static class CCommandList
    {
        public const string CreateAccount = CCommands.CMD_CREATE_ACCOUNT;
        public const string UpdateAccount = CCommands.CMD_UPDATE_ACCOUNT;
        public const string ChangePassword = CCommands.CMD_CHANGE_PASSWORD;
        public const string Login = CCommands.CMD_LOGIN;
        public const string Logout = CCommands.CMD_LOGOUT;
        public const string LogoutSync = CCommands.CMD_LOGOUT_SYNC;
        public const string Test = CCommands.CMD_TEST;
        public const string BroadcastMessage = CCommands.CMD_BROADCAST_MESSAGE;
        public const string CreateSession = CCommands.CMD_CREATE_SESSION;
        public const string JoinSession = CCommands.CMD_JOIN_SESSION;
        public const string ExitSession = CCommands.CMD_EXIT_SESSION;
        public const string ExitSessionSync = CCommands.CMD_EXIT_SESSION_SYNC;
        public const string UpdateSession = CCommands.CMD_UPDATE_SESSION;
        public const string FinalizeSession = CCommands.CMD_FINISH_SESSION;
        public const string GetSessionName = CCommands.CMD_GET_SESSION_NAME;
        public const string Chat = CCommands.CMD_CHAT;
        public const string RefreshDocuments = CCommands.CMD_REFRESH_DOCUMENTS;
        public const string RefreshPosition = CCommands.CMD_REFRESH_POSITION;
        public const string SetFollowee = CCommands.CMD_SET_FOLLOWEE;
        public const string FollowMe = CCommands.CMD_FOLLOW_ME;
        public const string Invite = CCommands.CMD_INVITE;
        public const string LoseMyPassword = CCommands.CMD_LOST_PASSWORD;
        public const string UpdateAttendeeAccess = CCommands.CMD_UPDATE_ATTENDEE_ACCESS;
        public const string SetAttendeeStatusMessage = CCommands.CMD_SET_ATTENDEE_STATUS_MESSAGE;
        public const string NotifyMarkup = CCommands.CMD_NOTIFY_MARKUP;
        public const string NotifyMarkupBatch = CCommands.CMD_NOTIFY_MARKUP_BATCH;
        public const string NotifyMarkupOrderUpdate = CCommands.CMD_NOTIFY_MARKUP_ORDER_UPDATE;
        public const string Notify3DView = CCommands.CMD_NOTIFY_3D_VIEW;
        public const string NotifyView3DUpdate2D = CCommands.CMD_NOTIFY_VIEW_3D_UPDATE_2D;
        public const string NotifyPopup = CCommands.CMD_NOTIFY_POPUP;
        public const string NotifySequences = CCommands.CMD_NOTIFY_SEQUENCES;
        public const string Error = CCommands.KEY_ERROR;
    }

    /// <summary>
    /// Request keys the server's dispatch itself reads.
    /// </summary>
    public static class CParamList
    {
        public const string UserToken = CCommands.KEY_USER_TOKEN;
        public const string Error = CCommands.KEY_ERROR;
    }

    /// <summary>
    /// The events the data layer fires at the server (RealtimeEventForwarder.FireEvent).
    /// </summary>
    public static class CEventList
    {
        public const string UserJoinedSession = "UserJoinedSession";
        public const string UpdateSession = "Session";
        public const string ExitSession = "UserLeftSession";
        public const string UpdateAttendeeAccess = "UpdateAttendeeAccess";
        public const string MarkupOrderUpdate = "markupupdate";
        public const string FinalizeSession = "SessionFinalized";
        public const string AttendeeStatusUpdate = "AttendeeStatusMessageUpdate";
        public const string ChatMessage = "Chats";
        public const string FollowMe = "HostParticipatedInFollowMe";
        public const string Notification = "Notification";
        public const string BatchMarkup = "DocumentMarkupModifyEvent";
        public const string Markup = "UpdatedMarkup";
        public const string SessionExpired = "SessionExpired";
    }
}
