/*
 * Holds, as string constants, the names of the email templates the server uses. StringEncryptor's
 * session expiration keys refer to three of them.
 */
namespace Mirilix.Utilities.Collaboration
{
    public static class Templates
    {
        public const string EMAIL_VALIDATION = "EmailValidation";
        public const string EMAIL_CHANGE_VALIDATION = "EmailChangeValidation";
        public const string EMAIL_CHANGE_NOTIFICATION = "EmailChangeNotification";
        public const string EMAIL_INVITATION = "SessionInvitation";
        /// <summary>
        /// Has the same base name as EMAIL_INVITATION plus a ".12.5" suffix, so it is a distinct
        /// template name. Changing either one leaves the other untouched.
        /// </summary>
        public const string EMAIL_INVITATION_12_5 = "SessionInvitation.12.5";
        public const string EMAIL_PROJECT_INVITATION = "ProjectInvitation";
        public const string EMAIL_LOST_PASSWORD = "LostPassword";
        public const string EMAIL_RECOVER_ACCOUNT = "RecoverAccount";
        public const string EMAIL_DAILY_REPORT = "DailyReport";
        public const string EMAIL_PROJECT_REPORT = "DailyProjectReport";
        public const string EMAIL_ACTIVITY_REPORT = "ActivityReport";
        public const string EMAIL_SESSION_DELETING = "SessionDeleting";
        public const string EMAIL_SESSION_DELETED = "SessionDeleted";
        public const string EMAIL_SESSION_ARCHIVING = "SessionArchiving";
        public const string EMAIL_SESSION_ARCHIVED = "SessionArchived";
        /// <summary>
        /// This and the next two back StringEncryptor's reminder, ended and renewed keys, matching
        /// ExpirationEmailType's three kinds. Renaming a value here changes the key used there.
        /// </summary>
        public const string EMAIL_SESSION_EXPIRATION_REMINDER = "SessionExpirationReminder";
        public const string EMAIL_SESSION_ENDED = "SessionEnded";
        public const string EMAIL_SESSION_RENEWED = "SessionRenewed";
        public const string QDIO_FINALIZE_JOB_FAILED = "QdioFinalizeFailed";
    }

}
