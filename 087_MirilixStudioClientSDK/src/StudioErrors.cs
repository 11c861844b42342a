namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Named forms of the server error codes in CErrorCodes that the typed exceptions carry.
    /// </summary>
    public static class StudioErrors
    {
        public const int ActiveDirectoryUnreachable = CErrorCodes.ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE;
        public const int AttendeeAccessPending = CErrorCodes.ERROR_C_SESSION_USER_PENDING;

        public const int AccountExists = CErrorCodes.ERROR_C_USER_EXISTS;
        public const int AttendeeIsRestricted = CErrorCodes.ERROR_C_RESTRICTED_USER_EXISTS;
        public const int EmailInUse = CErrorCodes.ERROR_C_USER_EMAILALREADYUSED;
        public const int AccountRecover = CErrorCodes.ERROR_C_USER_NOTCLOSED;
        public const int AccountSuspended = CErrorCodes.ERROR_C_USER_ACCOUNTSUSPENDED;
        public const int AccountClosed = CErrorCodes.ERROR_C_USER_ACCOUNTCLOSED;
        public const int CircularFollowException = CErrorCodes.ERROR_C_USER_FOLLOW_CIRCULAR_ERROR;
        public const int AccountTemporarilyBlocked = CErrorCodes.ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED;

        public const int AttendeeExists = CErrorCodes.ERROR_C_ATTENDEE_EXISTS;
        public const int AttendeeDoesNotExist = CErrorCodes.ERROR_C_NOATTENDEE;
        public const int DocumentDoesNotBelongToSession = CErrorCodes.ERROR_C_DOCUMENT_SESSION_NOMATCH;
        public const int EmailTemplateDoesNotExist = CErrorCodes.ERROR_C_NOEMAILTEMPLATE;
        public const int EmailDoesNotExist = CErrorCodes.ERROR_C_NOEMAIL;

        public const int FileShouldBeCheckedOut = CErrorCodes.ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER;
    }
}
