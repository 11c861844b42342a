using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// The requests the server answers, as the clients send them.
    /// </summary>
    public static class CCommandList
    {
        public const string CreateAccount = SocketCommands.CreateAccount;
        public const string UpdateAccount = SocketCommands.UpdateAccount;
        public const string ChangePassword = SocketCommands.ChangePassword;
        public const string Login = SocketCommands.Login;
        public const string Logout = CCommands.CMD_LOGOUT;
        public const string LogoutSync = SocketCommands.Logout;
        public const string Test = CCommands.CMD_TEST;
        public const string BroadcastMessage = CCommands.CMD_BROADCAST_MESSAGE;
        public const string CreateSession = SocketCommands.CreateSession;
        public const string JoinSession = SocketCommands.JoinSession;
        public const string ExitSession = CCommands.CMD_EXIT_SESSION;
        public const string ExitSessionSync = SocketCommands.ExitSession;
        public const string UpdateSession = SocketCommands.UpdateSession;
        public const string FinalizeSession = SocketCommands.FinishSession;
        public const string GetSessionName = SocketCommands.GetSessionName;
        public const string Chat = SocketCommands.Chat;
        public const string RefreshDocuments = SocketCommands.ClientRefreshDocument;
        public const string RefreshPosition = SocketCommands.ClientPositionUpdate;
        public const string SetFollowee = SocketCommands.SendFollowSubject;
        public const string FollowMe = SocketCommands.ClientFollowMe;
        public const string Invite = SocketCommands.Invite;
        public const string LoseMyPassword = SocketCommands.LostPassword;
        public const string UpdateAttendeeAccess = SocketCommands.UpdateAttendeeAccess;
        public const string SetAttendeeStatusMessage = SocketCommands.SetStatusMessage;
        public const string NotifyMarkup = SocketCommands.ClientMarkupNotify;
        public const string NotifyMarkupBatch = SocketCommands.ClientMarkupNotifyBatch;
        public const string NotifyMarkupOrderUpdate = SocketCommands.ClientMarkupOrderUpdateNotify;
        public const string Notify3DView = SocketCommands.Client3DViewUpdate;
        public const string NotifyView3DUpdate2D = SocketCommands.Client3DViewUpdate2DContext;
        public const string NotifyPopup = SocketCommands.ClientPopupUpdateNotify;
        public const string NotifySequences = SocketCommands.ClientSequencesNotify;
        public const string Error = CCommands.KEY_ERROR;
    }

    /// <summary>
    /// Request keys the server's dispatch itself reads.
    /// </summary>
    public static class CParamList
    {
        public const string UserToken = SocketFields.UserToken;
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
