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

        /// <summary>
        /// Names of the organization's and users' stored configurations (the Configurations table's
        /// rows) that the studio configuration operation hands to clients.
        /// </summary>
        public static class UserConfigurationName
        {
            public const string ALLOW_ADMIN_NOTIFICATIONS = "ALLOW_ADMIN_NOTIFICATIONS";
            public const string ALLOW_ADMIN_OVERRIDE = "ALLOW_ADMIN_OVERRIDE";
            public const string ALLOW_ACTIVE_DIRECTORY_SEARCH = "ALLOW_ACTIVE_DIRECTORY_SEARCH";
            public const string ALLOW_PUBLIC_STUDIO_CREATION = "ALLOW_PUBLIC_STUDIO_CREATION";
            public const string ALLOW_STUDIO_THEMES = "ALLOW_STUDIO_THEMES";
            public const string NORMALIZE_NOTIFICATION_GROUPS = "NORMALIZE_NOTIFICATION_GROUPS";
            public const string CHAT_ENABLED = "CHAT_ENABLED";
            public const string ALLOW_CORE_RESTCALLS = "ALLOW_CORE_RESTCALLS";
            public const string ALLOW_ROOM_FILE_ACCESS = "ALLOW_ROOM_FILE_ACCESS";
            public const string SMART_PROJECT_PIN_RESUSE_COOLOFF_HOURS = "SMART_PROJECT_PIN_RESUSE_COOLOFF_HOURS";
            public const string SESSIONTIMEOUTINSECONDS = "SESSIONTIMEOUTINSECONDS";
            public const string SESSION_IMAGE_COMPRESSION = "SESSION_IMAGE_COMPRESSION";
            public const string UPLOAD_PER_FILE_HEALTH_THRESHOLD = "UPLOAD_PER_FILE_HEALTH_THRESHOLD";
            public const string UPLOAD_PER_SESSION_HEALTH_THRESHOLD = "UPLOAD_PER_SESSION_HEALTH_THRESHOLD";
            public const string DOWNLOAD_PER_FILE_HEALTH_THRESHOLD = "DOWNLOAD_PER_FILE_HEALTH_THRESHOLD";
            public const string DOWNLOAD_PER_SESSION_HEALTH_THRESHOLD = "DOWNLOAD_PER_SESSION_HEALTH_THRESHOLD";
            public const string ALLOW_SSA = "ALLOW_SSA";
            public const string ANON_PIN_COOLDOWN_IN_SECONDS = "ANON_PIN_COOLDOWN_IN_SECONDS";
            public const string ANON_PIN_EXPIRY_IN_SECONDS = "ANON_PIN_EXPIRY_IN_SECONDS";
        }
    }
}
