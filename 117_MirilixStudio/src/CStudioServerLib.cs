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
            public const string CREATE_SESSION = CCommands.CMD_CREATE_SESSION_RESPONSE;
            public const string JOIN_SESSION = CCommands.CMD_JOIN_SESSION_RESPONSE;
            public const string FINALIZE_SESSION = CCommands.CMD_FINISH_SESSION_RESPONSE;
            public const string SYNC_SESSION_EXIT = CCommands.CMD_EXIT_SESSION_SYNC_RESPONSE;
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
            public const string USER_NAME = CCommands.KEY_ATTENDEE_NAME;
            public const string SESSION_NAME = CCommands.KEY_SESSION_NAME;
            public const string SESSION_SECURE_FLAG = CCommands.KEY_SESSION_RESTRICT_ATTENDEES;
            public const string SESSION_PERMISSIONS = CCommands.KEY_SESSION_PERMISSIONS;
            public const string SESSION_FILTER_NOTIFY_EMAILS = CCommands.KEY_SESSION_EMAIL_NOTIFICATIONS;
            public const string SESSION_VERSION = CCommands.KEY_SESSION_VERSION;
            public const string OP_COMMENT_TIMESTAMP = CCommands.KEY_TIME_STAMP;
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
