using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// Keys of the request and event data the handlers read and send.
    /// </summary>
    public static class cHandlerParams
    {
        public const string USER_TOKEN = SocketFields.UserToken;
        public const string SESSION_PUBLIC_ID = SocketFields.SessionID;
        public const string ATTENDEE_NAME = SocketFields.AttendeeName;
        public const string STATE = "Code";
        public const string USER_ID = SocketFields.UserID;
        public const string CHAT_ID = SocketFields.ChatID;
        public const string TIME = SocketFields.Timestamp;
        public const string EVENT = SocketFields.ChatType;
        public const string CONTENT = SocketFields.ChatMessage;
        public const string DOCUMENT_ID = SocketFields.DocumentID;
        public const string PAGE_POSITION = SocketFields.PagePosition;
        public const string THREED_POSITION = SocketFields.ThreeDPosition;
        public const string CURSOR_POSITION = SocketFields.CursorPosition;
        public const string SUBJECT_TOKEN = "SUBJECT_TOKEN";
        public const string NAME = "NAME";
        public const string TIMESTAMP = "TIMESTAMP";
        public const string RESULT = "RESULT";
        public const string DESCRIPTION = "DESCRIPTION";
    }

    /// <summary>
    /// Names of the results written to the log.
    /// </summary>
    public static class cResultParams
    {
        public const string USER_EMAIL = "user email";
    }

    /// <summary>
    /// Reasons given for a mobile client's exit.
    /// </summary>
    public static class CMobileDevice
    {
        public const string STR_LOGOUT = CCommands.STR_LOGOUT;
    }

    public static class StudioDefaults
    {
        public static class UserAgent
        {
            /// <summary>
            /// Sent for requests that name no client of their own.
            /// </summary>
            public const string DefaultCreateUserUserAgent = "Mirilix Studio Server";
        }
    }
}
