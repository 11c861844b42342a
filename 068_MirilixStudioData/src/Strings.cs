namespace Mirilix.Studio.Data
{
    /// <summary>
    /// Fixed texts the operations store and compare.
    /// </summary>
    internal static class Strings
    {
        internal const string USER_LOGIN_USERNAME_INVALID = "The user name is not valid.";
        internal const string USER_LOGIN_USERNAME_INVALID_ON_REQUEST_PASSWORD = "A new password was requested for an address that has no account: {0}";

        /// <summary>
        /// The e-mail template that carries a lost password's validation key, and the names of
        /// its replacements.
        /// </summary>
        internal const string EMAIL_TEMPLATE_LOST_PASSWORD = "LostPassword";
        internal const string PARAMETER_EMAIL = "email";
        internal const string PARAMETER_VALIDATION_KEY = "validationkey";

        /// <summary>
        /// Where a project keeps its files (Project.ContentHost); clients read "db" in any case
        /// as the server's database and anything else as cloud storage.
        /// </summary>
        internal static class ProjectContentHost
        {
            internal const string DB = "DB";
            internal const string S3 = "S3";
        }
    }
}
