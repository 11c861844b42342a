using Mirilix.Core.Utilities.Collaboration;

namespace Mirilix.Studio
{
    /// <summary>
    /// Keys of the request and event data the handlers read and send.
    /// </summary>
    public static class cHandlerParams
    {
        public const string USER_TOKEN = CCommands.KEY_USER_TOKEN;
        public const string SESSION_PUBLIC_ID = CCommands.KEY_SESSION_ID;
        public const string ATTENDEE_NAME = CCommands.KEY_ATTENDEE_NAME;
        public const string STATE = "Code";
        public const string USER_ID = CCommands.KEY_USER_ID;
        public const string CHAT_ID = CCommands.KEY_CHAT_ID;
        public const string TIME = CCommands.KEY_TIME_STAMP;
        public const string EVENT = CCommands.KEY_CHAT_TYPE;
        public const string CONTENT = CCommands.KEY_CHAT_MESSAGE;
        public const string DOCUMENT_ID = CCommands.KEY_DOCUMENT_ID;
        public const string PAGE_POSITION = CCommands.KEY_PAGE_POSITION;
        public const string THREED_POSITION = CCommands.KEY_3D_POSITION;
        public const string CURSOR_POSITION = CCommands.KEY_CURSOR_POSITION;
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
