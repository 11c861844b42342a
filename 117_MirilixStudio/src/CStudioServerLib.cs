using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// The server's own names for the session commands it answers, the parameters it reads and
    /// writes, and the labels of its log lines.
    /// </summary>
    public static class CStudioServerLib
    {
        /// <summary>
        /// Replies sent back to the client.
        /// </summary>
        public static class Commands
        {
            public const string CREATE_SESSION = SocketCommands.CreateSessionResponse;
            public const string JOIN_SESSION = SocketCommands.JoinSessionResponse;
            public const string FINALIZE_SESSION = SocketCommands.FinishSessionResponse;
            public const string SYNC_SESSION_EXIT = SocketCommands.ExitSessionResponse;
            public const string NOTIFY_IGNORE_COMMENT_OP_TIME_STAMP = "NICOTS";
        }

        /// <summary>
        /// Keys of the request and reply data.
        /// </summary>
        public static class Params
        {
            public const string ERROR = CCommands.KEY_ERROR;
            public const string ERROR_CODE = CCommands.KEY_ERROR_CODE;
            public const string ERROR_MESSAGE = CCommands.KEY_ERROR;
            public const string USER_NAME = SocketFields.AttendeeName;
            public const string SESSION_NAME = SocketFields.SessionName;
            public const string SESSION_SECURE_FLAG = SocketFields.SessionRestrictAttendees;
            public const string SESSION_PERMISSIONS = SocketFields.SessionPermissions;
            public const string SESSION_FILTER_NOTIFY_EMAILS = SocketFields.SessionEmailNotifications;
            public const string SESSION_VERSION = SocketFields.SessionVersion;
            public const string OP_COMMENT_TIMESTAMP = SocketFields.Timestamp;
        }

        /// <summary>
        /// Names of the values written to the log.
        /// </summary>
        public static class LogParams
        {
            public const string TOKEN = "token";
            public const string EMAIL = "email";
            public const string HOST_NAME = "host name";
            public const string HOST_EMAIL = "host email";
            public const string SESSION_NAME = "session name";
            public const string SESSION_TYPE = "session type";
            public const string SESSION_PERMISSIONS = "session permissions";
            public const string SESSION_FILTER_NOTIFY_EMAILS = "session filter notify emails";
        }

        /// <summary>
        /// Names of the operations in the log; LEAVE_SESSION is also the reason given to the
        /// other attendees when a user leaves.
        /// </summary>
        public static class OPs
        {
            public const string ERROR = "error";
            public const string CREATE_SESSION = "create session";
            public const string EXIT_SESSION = "exit session";
            public const string LEAVE_SESSION = "leave session";
            public const string FINALIZE_SESSION = "finalize session";
            public const string DISCONNECTED_SIGNALR_CLIENT = "disconnected signalr client";
        }
    }
}
