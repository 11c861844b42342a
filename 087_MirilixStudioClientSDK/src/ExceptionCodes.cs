namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Named forms of the server error codes in CErrorCodes that the exceptions of Exceptions.cs carry.
    /// </summary>
    public static class Exceptions
    {
        public const int SQL = CErrorCodes.ERROR_C_SQL;
        public const int IncompatibleClient = CErrorCodes.ERROR_C_INCOMPATIBLE_CLIENT;
        public const int IncompatibleServer = CErrorCodes.ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT;

        public const int SessionExists = CErrorCodes.ERROR_C_SESSION_EXISTS;
        public const int OperationRequiresSessionOwnership = CErrorCodes.ERROR_C_USER_NOSESSION_OWNERSHIP;
        public const int SessionArchived = CErrorCodes.ERROR_C_SESSION_ARCHIVED;
        public const int SessionAccessDenied = CErrorCodes.ERROR_C_SESSION_USER_DENIED;
        public const int MaximumAttendeeLimit = CErrorCodes.ERROR_C_SESSION_MAXATTENDEESLIMIT;
        public const int SessionInvalid = CErrorCodes.ERROR_C_SESSION_INVALID;
        public const int IncompatibleSession = CErrorCodes.ERROR_C_SESSION_INCOMPATIBLE;

        public const int InvalidUserToken = CErrorCodes.ERROR_C_USER_INVALID_TOKEN;
        public const int InvalidPassword = CErrorCodes.ERROR_C_INVALID_PASSWORD;
        public const int InvalidRelaxedPassword = CErrorCodes.ERROR_C_INVALID_PASSWORD_RELAXED;
        public const int MissingDomainEmail = CErrorCodes.ERROR_C_MISSING_DOMAIN_EMAIL;

        public const int MarkupDoesNotBelongToDocument = CErrorCodes.ERROR_C_MARKUP_NODOCUMENTOWNERSHIP;
        public const int MarkupDataEmpty = CErrorCodes.ERROR_C_MARKUP_NODATA;
        public const int MarkupOwnership = CErrorCodes.ERROR_C_MARKUP_NOUSEROWNERSHIP;
        public const int MarkupResourceDataEmpty = CErrorCodes.ERROR_C_MARKUPRESOURCE_NODATA;
        public const int MarkupResourceDoesNotBelongToAttendee = CErrorCodes.ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP;
        public const int MarkupResourceDoesNotBelongToMarkup = CErrorCodes.ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP;

        public const int SequenceDoesNotExist = CErrorCodes.ERROR_C_NOSEQUENCE;
        public const int SequenceDoesNotBelongToAttendee = CErrorCodes.ERROR_C_SEQUENCE_NOUSEROWNERSHIP;
        public const int TrialExpired = CErrorCodes.ERROR_C_TRIAL_EXPIRED;
        public const int GroupDoesNotExist = CErrorCodes.ERROR_C_NOGROUP;
        public const int GroupExists = CErrorCodes.ERROR_C_GROUP_EXISTS;

        public const int ProjectDoesNotContainFolder = CErrorCodes.ERROR_C_PROJECT_INVALID_FOLDER;
        public const int InsufficientProjectStorage = CErrorCodes.ERROR_C_PROJECT_INSUFFICIENT_STORAGE;
    }
}
