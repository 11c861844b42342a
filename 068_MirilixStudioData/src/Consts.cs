namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Names the operations hand to the e-mail queue: templates and their replacements.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// E-mail templates, by what they announce.
        /// </summary>
        public static class NotificationName
        {
            /// <summary>
            /// Invites an address, known to the server or not, to a project.
            /// </summary>
            public const string PROJECT_INVITE_UNKNOWN = "ProjectInvite";
        }

        /// <summary>
        /// The replacements a template's text names.
        /// </summary>
        public static class StudioVariable
        {
            public const string MESSAGE_SENDER = "sender";
            public const string INVITE_EMAIL = "email";
            public const string PROJECT_NAME = "projectname";
            public const string PROJECT_ID = "projectid";
            public const string MESSAGE = "message";
        }
    }
}
