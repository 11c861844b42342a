/*
 * Defines the integer result codes and English message strings for collaboration requests, grouped
 * into numeric ranges by subject. Sessions are in the 11000s, users in the 12000s, and attendees,
 * documents, markups, markup resources, e-mail templates, e-mails, sequences, trial, groups and
 * projects follow in steps of a thousand, with offline codes at 30000 to 30002. General errors
 * count down from 99999, and a few alias constants give second names to some of these values.
 * IsValidErrorCode says whether a code is one of an explicit list, and Lookup turns a code into
 * display text taken from the Resources class rather than from the MESSAGE_ constants here. The
 * two switches are separate lists of the same 66 codes, so a new code needs a case in each to be
 * accepted and to get its own text.
 */
using Mirilix.Core.Utilities.Properties;

// ReSharper disable once CheckNamespace
namespace Mirilix.Core.Utilities.Collaboration
{
    /// <summary>
    /// Holds only constants and static methods and has no instance state, so everything is reached
    /// through the type name. Every value is a const, and C# copies const values into the calling
    /// code at compile time. If a code is renumbered here, callers in other assemblies keep the old
    /// number until they are rebuilt.
    /// </summary>
    public class CErrorCodes
    {
        /// <summary>
        /// Codes 10, 20 and 30 appear in neither switch below, so IsValidErrorCode returns false
        /// for them and Lookup falls to its default branch and returns the unmapped text.
        /// </summary>
        public const int ERROR_SEND_AND_WAIT_TIMEOUT = 10;

        public const int ERROR_CONNECTION_FAILED = 20;

        public const int ERROR_MISSING_CREDENTIALS = 30;

        // --------------------------------------------------------------------------------
        #region Callback Errors
        // --------------------------------------------------------------------------------
        public const int ERROR_JOIN_PENDING_HOST_ONLINE = 3001;

        /// <summary>
        /// Unlike 3001 just above, 3002 is listed in IsValidErrorCode, and Lookup gives it the same
        /// resource text as ERROR_C_SESSION_USER_PENDING (11004). The two codes therefore cannot be
        /// told apart by the text Lookup returns.
        /// </summary>
        public const int ERROR_JOIN_PENDING_HOST_OFFLINE = 3002;
        #endregion

        // --------------------------------------------------------------------------------
        #region General Errors
        // --------------------------------------------------------------------------------
        public const int ERROR_C_SQL = 99999;

        /// <summary>
        /// Success (0) is listed in neither switch, so IsValidErrorCode(0) returns false and
        /// Lookup(0) returns the unmapped resource text. A result has to be compared with this
        /// constant directly to detect success.
        /// </summary>
        public const int Success = 0;
        /// <summary>
        /// Upper-case alias of Success; both names compile to 0, so a comparison against either
        /// gives the same answer.
        /// </summary>
        public const int SUCCESS = Success;
        /// <summary>
        /// UnknownError is -1 and, like Success, is absent from both switches, so
        /// IsValidErrorCode(-1) is false and Lookup(-1) takes the default branch.
        /// </summary>
        public const int UnknownError = -1;
        /// <summary>
        /// INTERNAL_ERROR is bound to UnknownError rather than to a literal, so both names stay at
        /// -1 together if UnknownError is changed.
        /// </summary>
        public const int INTERNAL_ERROR = UnknownError;
        /// <summary>
        /// ExceptionEncountered refers to ERROR_C_EXCEPTION, which is declared further down. C#
        /// resolves const references regardless of declaration order as long as no constants depend
        /// on each other in a cycle. The value is 99998, so Lookup gives it the exception resource
        /// text.
        /// </summary>
        public const int ExceptionEncountered = ERROR_C_EXCEPTION;
        /// <summary>
        /// INTERNAL_ERROR_LOG is also 99998, which gives that number three names. Passing any of
        /// them to IsValidErrorCode returns true through the single ERROR_C_EXCEPTION case.
        /// </summary>
        public const int INTERNAL_ERROR_LOG = ERROR_C_EXCEPTION;
        /// <summary>
        /// InvalidUserID is 12001, the same value as ERROR_C_NOUSER. Adding InvalidUserID as its
        /// own case label in a switch that already lists ERROR_C_NOUSER would fail to compile as a
        /// duplicate case value, and the existing label already covers it.
        /// </summary>
        public const int InvalidUserID = ERROR_C_NOUSER;
        /// <summary>
        /// NotInCollabSession is 11003, so IsValidErrorCode accepts it and Lookup returns the
        /// no-session text for it.
        /// </summary>
        public const int NotInCollabSession = ERROR_C_NOSESSION;
        /// <summary>
        /// ANNOT_FILE_ID_MISSING is 99996 and has no text of its own; Lookup returns the generic
        /// invalid-argument resource for it.
        /// </summary>
        public const int ANNOT_FILE_ID_MISSING = ERROR_C_INVALID_ARGUMENT;
        /// <summary>
        /// Lookup does not read the MESSAGE_ strings, which are plain constants. Editing one
        /// changes only code that names that constant, not the text Lookup returns for the matching
        /// code.
        /// </summary>
        public const string MESSAGE_C_SQL = "A SQL error has occurred.";

        /// <summary>
        /// The general-error codes run downward from 99999 (SQL) to 99992 and stay far above every
        /// subject range, the highest of which ends at 30002.
        /// </summary>
        public const int ERROR_C_EXCEPTION = 99998;
        /// <summary>
        /// Holds a {0} placeholder for string.Format. For example,
        /// string.Format(MESSAGE_C_EXCEPTION, "timeout") yields "An unknown error has occurred:
        /// timeout". Formatting it with no argument throws FormatException, and the _SIMPLE variant
        /// below has no placeholder for use when there is no detail to insert.
        /// </summary>
        public const string MESSAGE_C_EXCEPTION = "An unknown error has occurred: {0}";
        public const string MESSAGE_C_EXCEPTION_SIMPLE = "An unknown error has occurred.";

        /// <summary>
        /// 99997 continues the downward count and is listed in both switches, so it is accepted and
        /// has its own resource text.
        /// </summary>
        public const int ERROR_C_OPERATION_FAILED = 99997;
        public const string MESSAGE_C_OPERATION_FAILED = "The requested operation failed.";


        /// <summary>
        /// ANNOT_FILE_ID_MISSING above shares this value, so both names produce identical results
        /// from IsValidErrorCode and Lookup.
        /// </summary>
        public const int ERROR_C_INVALID_ARGUMENT = 99996;
        public const string MESSAGE_C_INVALID_ARGUMENT = "One or more of the request's arguments is invalid.";

        public const int ERROR_C_INCOMPATIBLE_CLIENT = 99995;
        public const string MESSAGE_C_INCOMPATIBLE_CLIENT = "This request is not permitted from this version of your client software.";

        /// <summary>
        /// This code is the last case label in both switches, but switch cases are matched by
        /// value, so where a label sits in the list makes no difference to the result.
        /// </summary>
        public const int ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT = 99994;
        public const string MESSAGE_C_SERVER_NOT_SUPPORTED_BY_CLIENT = "The server you are connecting to is not compatible with the version of your client. Please contact the administrator for assistance.";

        #region Domain Integration
        /// <summary>
        /// The two domain-integration codes sit inside the General Errors region and continue its
        /// downward count at 99993 and 99992. Both appear in both switches.
        /// </summary>
        public const int ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE = 99993;
        public const string MESSAGE_C_ACTIVE_DIRECTORY_UNREACHABLE = "Unable to reach Active Directory. Please contact your administrator or try again later.";

        public const int ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND = 99992;
        public const string MESSAGE_C_ACTIVE_DIRECTORY_USER_NOT_FOUND = "Access denied. Please check with your administrator to ensure you are part of the domain.";
        #endregion
        #endregion

        // --------------------------------------------------------------------------------
        #region Session Request Errors
        // --------------------------------------------------------------------------------
        public const int ERROR_C_SESSION_EXISTS = 11000;
        /// <summary>
        /// Session codes run from 11000 to 11011, and 11001 has no constant in this class.
        /// IsValidErrorCode(11001) therefore returns false and Lookup(11001) returns the unmapped
        /// text.
        /// </summary>
        public const string MESSAGE_C_SESSION_EXISTS = "Cannot perform Studio operation. The session already exists.";

        public const int ERROR_C_USER_NOSESSION_OWNERSHIP = 11002;
        public const string MESSAGE_C_USER_NOSESSION_OWNERSHIP = "Cannot perform Studio operation. User is not the session host.";

        /// <summary>
        /// NotInCollabSession is an alias for this value, so a check against either name matches
        /// the same result code.
        /// </summary>
        public const int ERROR_C_NOSESSION = 11003;
        public const string MESSAGE_C_NOSESSION = "Cannot perform Studio operation. The session does not exist.";

        public const int ERROR_C_SESSION_USER_PENDING = 11004;
        /// <summary>
        /// Lookup returns this code's resource text for ERROR_JOIN_PENDING_HOST_OFFLINE (3002) too,
        /// through stacked case labels.
        /// </summary>
        public const string MESSAGE_C_SESSION_USER_PENDING = "The host must grant you access before you may join the restricted session.";

        public const int ERROR_C_SESSION_FINISHING = 11005;
        public const string MESSAGE_C_SESSION_FINISHING = "The host is finishing the session.";

        public const int ERROR_C_SESSION_ARCHIVED = 11006;
        public const string MESSAGE_C_SESSION_ARCHIVED = "The session is inactive. The host must renew the session before you may join.";

        public const int ERROR_C_SESSION_USER_DENIED = 11007;
        public const string MESSAGE_C_SESSION_USER_DENIED = "You do not have access to join the session.";

        /// <summary>
        /// Capacity refusal (11008) has a number separate from a denied user (11007), so callers
        /// can tell the two apart by code alone without comparing text.
        /// </summary>
        public const int ERROR_C_SESSION_MAXATTENDEESLIMIT = 11008;
        public const string MESSAGE_C_SESSION_MAXATTENDEESLIMIT = "The maximum number of allowed attendees has been reached for the session.";

        public const int ERROR_C_SESSION_DELETED = 11009;
        public const string MESSAGE_C_SESSION_DELETED = "The session no longer exists.";

        public const int ERROR_C_SESSION_INVALID = 11010;
        /// <summary>
        /// 11010 and 11011 sit at the top of the session range; a new session code placed after
        /// them would take 11012 under the same pattern.
        /// </summary>
        public const string MESSAGE_C_SESSION_INVALID = "The session is invalid.";

        public const int ERROR_C_SESSION_INCOMPATIBLE = 11011;
        public const string MESSAGE_C_SESSION_INCOMPATIBLE = "The session does not support the requested operation.";
        #endregion

        // --------------------------------------------------------------------------------
        #region User Request Errors
        // --------------------------------------------------------------------------------

        public const int ERROR_C_USER_EXISTS = 12000;
        public const string MESSAGE_C_USER_EXISTS = "Cannot create account. The credentials are already in use.";

        /// <summary>
        /// Also reachable through the alias InvalidUserID, which has the same value.
        /// </summary>
        public const int ERROR_C_NOUSER = 12001;
        public const string MESSAGE_C_NOUSER = "The account does not exist.";

        public const int ERROR_C_NOMATCH = 12002;
        public const string MESSAGE_C_NOMATCH = "The e-mail address or password provided is incorrect.";

        public const int ERROR_C_RESTRICTED_USER_EXISTS = 12003;
        public const string MESSAGE_C_RESTRICTED_USER_EXISTS = "The attendee has already been restricted.";

        public const int ERROR_C_USER_EMAIL_VALIDATION_REQUIRED = 12004;
        /// <summary>
        /// The {0} placeholder receives the address the validation message was sent to, so
        /// formatting with one argument puts that value between the quotes. The _SIMPLE form on the
        /// next line has no placeholder and needs no argument.
        /// </summary>
        public const string MESSAGE_C_USER_EMAIL_VALIDATION_REQUIRED = "A validated e-mail address is required to login. A new validation e-mail has been sent to '{0}'.";
        public const string MESSAGE_C_USER_EMAIL_VALIDATION_REQUIRED_SIMPLE = "A validated e-mail address is required to login. A new validation e-mail has been sent.";

        /// <summary>
        /// User codes skip from 12004 to 12006, so 12005 is not defined here and gets false from
        /// IsValidErrorCode and the unmapped text from Lookup.
        /// </summary>
        public const int ERROR_C_USER_EMAILALREADYUSED = 12006;
        public const string MESSAGE_C_USER_EMAILALREADYUSED = "Cannot create account. The e-mail address is already in use.";

        public const int ERROR_C_USER_NOTCLOSED = 12007;
        public const string MESSAGE_C_USER_NOTCLOSED = "Cannot recover an account that has not been closed.";

        public const int ERROR_C_USER_ACCOUNTSUSPENDED = 12008;
        public const string MESSAGE_C_USER_ACCOUNTSUSPENDED = "This account has been suspended.";

        public const int ERROR_C_USER_ACCOUNTCLOSED = 12009;
        public const string MESSAGE_C_USER_ACCOUNTCLOSED = "This account has been closed. An e-mail has been sent with instructions on how to recover the account.";

        public const int ERROR_C_USER_FOLLOW_CIRCULAR_ERROR = 12010;
        public const string MESSAGE_C_USER_FOLLOW_CIRCULAR_ERROR = "Cannot follow someone who is already following you.";

        public const int ERROR_C_USER_INVALID_TOKEN = 12011;
        public const string MESSAGE_C_USER_INVALID_TOKEN = "The credentials are invalid.";

        public const int ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED = 12012;
        public const string MESSAGE_C_USER_ACCOUNT_TEMPORARILY_BLOCKED = "Access to your account is temporarily unavailable due to attempts to login with an incorrect password.";

        public const int ERROR_C_INVALID_PASSWORD = 12013;
        /// <summary>
        /// The 8 to 32 character length and the required character classes are stated only in this
        /// text; nothing in this class checks a password against them.
        /// </summary>
        public const string MESSAGE_C_INVALID_PASSWORD = "Invalid Password. Studio passwords must be between 8 and 32 characters and include a lowercase letter, an uppercase letter, one number and one special character (such as @, #, $, &, /, +).";

        public const int ERROR_C_INVALID_PASSWORD_RELAXED = 12014;
        public const string MESSAGE_C_INVALID_PASSWORD_RELAXED = "Invalid Password. Studio passwords must be 8 and 32 characters long.";

        public const int ERROR_C_MISSING_DOMAIN_EMAIL = 12015;
        /// <summary>
        /// 12015 is the highest user code, and both switches list it, so it is accepted and has its
        /// own resource text.
        /// </summary>
        public const string MESSAGE_C_MISSING_DOMAIN_EMAIL = "AD email address is empty. Please contact your Administrator.";
        #endregion

        // --------------------------------------------------------------------------------
        #region Attendee Request Errors
        // --------------------------------------------------------------------------------
        public const int ERROR_C_ATTENDEE_EXISTS = 13000;
        /// <summary>
        /// Attendee codes use 13000 and 13001 only; the document range starts next at 14000.
        /// </summary>
        public const string MESSAGE_C_ATTENDEE_EXISTS = "An attendee with the provided name already exists.";

        public const int ERROR_C_NOATTENDEE = 13001;
        public const string MESSAGE_C_NOATTENDEE = "The attendee does not exist.";
        #endregion

        // --------------------------------------------------------------------------------
        #region Document Request Errors
        // --------------------------------------------------------------------------------
        public const int ERROR_C_DOCUMENT_EXISTS = 14000;
        public const string MESSAGE_C_DOCUMENT_EXISTS = "The document already exists.";

        public const int ERROR_C_NODOCUMENT = 14001;
        public const string MESSAGE_C_NODOCUMENT = "The document does not exist.";

        public const int ERROR_C_DOCUMENT_SESSION_NOMATCH = 14002;
        /// <summary>
        /// 14002 reports a document that exists but belongs to a different session, which keeps it
        /// distinct from 14001 for a document that does not exist at all.
        /// </summary>
        public const string MESSAGE_C_DOCUMENT_SESSION_NOMATCH = "The document does not belong to the session.";
        #endregion

        // --------------------------------------------------------
        #region Markup Request Errors
        // --------------------------------------------------------
        public const int ERROR_C_NOMARKUP = 15001;
        /// <summary>
        /// Markup codes start at 15001, and no 15000 is defined. The markup-resource range below
        /// starts at 16000 with the permission-denied code.
        /// </summary>
        public const string MESSAGE_C_NOMARKUP = "The markup does not exist.";

        public const int ERROR_C_MARKUP_NODOCUMENTOWNERSHIP = 15002;
        public const string MESSAGE_C_MARKUP_NODOCUMENTOWNERSHIP = "The markup does not belong to the document.";

        public const int ERROR_C_MARKUP_NODATA = 15003;
        public const string MESSAGE_C_MARKUP_NODATA = "The markup data is empty.";

        public const int ERROR_C_MARKUP_NOUSEROWNERSHIP = 15004;
        public const string MESSAGE_C_MARKUP_NOUSEROWNERSHIP = "The markup does not belong to the attendee.";
        #endregion

        // --------------------------------------------------------
        #region Markup Resource Request Errors
        // ---------------------------------------------------------
        public const int ERROR_C_PERMISSION_DENIED = 16000;
        /// <summary>
        /// Grouped under markup resources by region, but its message names no object, and both
        /// switches treat it like every other listed code.
        /// </summary>
        public const string MESSAGE_C_PERMISSION_DENIED = "Permission denied.";

        public const int ERROR_C_NOMARKUPRESOURCE = 16001;
        public const string MESSAGE_C_NOMARKUPRESOURCE = "The markup resource does not exist.";

        public const int ERROR_C_MARKUPRESOURCE_NODATA = 16002;
        public const string MESSAGE_C_MARKUPRESOURCE_NODATA = "The markup resource data is empty.";

        public const int ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP = 16003;
        public const string MESSAGE_C_MARKUPRESOURCE_NOUSEROWNERSHIP = "The markup resource does not belong to attendee.";

        public const int ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP = 16004;
        public const string MESSAGE_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP = "The markup resource does not belong to the markup.";
        #endregion

        // --------------------------------------------------------
        #region Email Template Errors
        // --------------------------------------------------------
        public const int ERROR_C_NOEMAILTEMPLATE = 17000;
        public const string MESSAGE_C_NOEMAILTEMPLATE = "The e-mail template does not exist.";
        #endregion

        // --------------------------------------------------------
        #region Email Errors
        // --------------------------------------------------------
        public const int ERROR_C_NOEMAIL = 18000;
        public const string MESSAGE_C_NOEMAIL = "The e-mail does not exist.";
        #endregion


        // --------------------------------------------------------
        #region Sequence Errors
        // --------------------------------------------------------
        public const int ERROR_C_NOSEQUENCE = 19001;
        /// <summary>
        /// Sequence codes also start at 19001, leaving 19000 undefined in the same way as 15000.
        /// </summary>
        public const string MESSAGE_C_NOSEQUENCE = "The sequence does not exist.";

        public const int ERROR_C_SEQUENCE_NOUSEROWNERSHIP = 19002;
        public const string MESSAGE_C_SEQUENCE_NOUSEROWNERSHIP = "The sequence does not belong to the attendee.";
        #endregion

        // --------------------------------------------------------
        #region Trial Errors
        // --------------------------------------------------------
        public const int ERROR_C_TRIAL_EXPIRED = 20000;
        /// <summary>
        /// The only trial code; it appears in both switches.
        /// </summary>
        public const string MESSAGE_C_TRIAL_EXPIRED = "The Mirilix Studio Server trial has expired.";
        #endregion

        // --------------------------------------------------------
        #region Group Errors
        // --------------------------------------------------------
        public const int ERROR_C_NOGROUP = 21000;
        public const string MESSAGE_C_NOGROUP = "The group does not exist.";

        public const int ERROR_C_GROUP_EXISTS = 21001;
        public const string MESSAGE_C_GROUP_EXISTS = "A group with that name already exists.";
        #endregion

        #region Project Errors
        /// <summary>
        /// Project codes 22000 to 22006 are contiguous, and all seven appear in both switches.
        /// </summary>
        public const int ERROR_C_NOPROJECT = 22000;
        public const string MESSAGE_C_NOPROJECT = "The project does not exist.";

        public const int ERROR_C_PROJECT_INVALID_FOLDER = 22001;
        public const string MESSAGE_C_PROJECT_INVALID_FOLDER = "The project does not contain the specified folder.";

        public const int ERROR_C_PROJECT_INVALID_ITEM = 22002;
        public const string MESSAGE_C_PROJECT_INVALID_ITEM = " The project does not contain the specified file.";

        public const int ERROR_C_PROJECT_ITEM_LOCKED = 22003;
        /// <summary>
        /// 22003 reports a file locked for editing, while 22004 reports that the caller does not
        /// have the item checked out; the two are separate numbers with separate resource texts.
        /// </summary>
        public const string MESSAGE_C_PROJECT_ITEM_LOCKED = "The project file is currently locked for editing.";

        public const int ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER = 22004;
        public const string MESSAGE_C_PROJECT_NOT_ITEM_LOCK_OWNER = "You don't currently have this item checked-out.";

        public const int ERROR_C_PROJECT_ITEM_DUPLICATE_NAME = 22005;
        public const string MESSAGE_C_PROJECT_ITEM_DUPLICATE_NAME = "A project file or folder by that name already exists.";

        public const int ERROR_C_PROJECT_INSUFFICIENT_STORAGE = 22006;
        public const string MESSAGE_C_PROJECT_INSUFFICIENT_STORAGE = "The project does not have enough remaining storage space to accommodate your request.";
        #endregion

        #region Offline Errors

        /// <summary>
        /// Offline codes begin at 30000. ERROR_C_PROJECT_ITEM_PATH_TOO_LONG (30002) is numbered in
        /// this offline range even though its text concerns project file paths.
        /// </summary>
        public const int ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE = 30000;
        public const string MESSAGE_C_NOT_SUPPORTED_IN_OFFLINE_MODE = "Request is not supported in offline mode.";

        public const int ERROR_C_FIRST_TIME_SIGNIN_REQUIRED = 30001;
        public const string MESSAGE_C_FIRST_TIME_SIGNIN_REQUIRED = "To work offline, you must first sign-in online.";

        public const int ERROR_C_PROJECT_ITEM_PATH_TOO_LONG = 30002;
        public const string MESSAGE_C_PROJECT_ITEM_PATH_TOO_LONG = "The project file path is too long.";
        #endregion

        /// <summary>
        /// A simple method to see if the specified error code is a known one
        /// </summary>
        /// <param name="pErrorCode">Error Code</param>
        /// <returns></returns>
        public static bool IsValidErrorCode(int pErrorCode)
        {
            // Returns true only for values matched by one of the case labels below; any other
            // value leaves the switch and returns false. That includes 0, -1, 10, 20, 30, 3001,
            // 11001 and 12005. The alias constants need no labels of their own because they share
            // values with listed codes. For example, IsValidErrorCode(12001) is true through
            // ERROR_C_NOUSER.
            switch (pErrorCode)
            {
                // Case labels are constants matched by value, so their order does not matter. This
                // list holds the same 66 codes as the switch in Lookup, and the two are kept in
                // step only by editing both.
                case ERROR_C_SQL:
                case ERROR_C_EXCEPTION:
                case ERROR_C_OPERATION_FAILED:
                case ERROR_C_INVALID_ARGUMENT:
                case ERROR_C_INCOMPATIBLE_CLIENT:
                // 3002 is the only code below 10000 in this list.
                case ERROR_JOIN_PENDING_HOST_OFFLINE:
                case ERROR_C_SESSION_EXISTS:
                case ERROR_C_SESSION_USER_PENDING:
                case ERROR_C_NOSESSION:
                case ERROR_C_USER_NOSESSION_OWNERSHIP:
                case ERROR_C_SESSION_FINISHING:
                case ERROR_C_SESSION_ARCHIVED:
                case ERROR_C_SESSION_USER_DENIED:
                case ERROR_C_SESSION_MAXATTENDEESLIMIT:
                case ERROR_C_SESSION_DELETED:
                case ERROR_C_SESSION_INVALID:
                case ERROR_C_SESSION_INCOMPATIBLE:
                case ERROR_C_USER_EXISTS:
                case ERROR_C_NOUSER:
                case ERROR_C_NOMATCH:
                case ERROR_C_RESTRICTED_USER_EXISTS:
                case ERROR_C_USER_EMAILALREADYUSED:
                case ERROR_C_USER_NOTCLOSED:
                case ERROR_C_USER_ACCOUNTSUSPENDED:
                case ERROR_C_USER_ACCOUNTCLOSED:
                case ERROR_C_USER_FOLLOW_CIRCULAR_ERROR:
                case ERROR_C_USER_INVALID_TOKEN:
                case ERROR_C_USER_EMAIL_VALIDATION_REQUIRED:
                case ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED:
                case ERROR_C_INVALID_PASSWORD:
                case ERROR_C_INVALID_PASSWORD_RELAXED:
                case ERROR_C_ATTENDEE_EXISTS:
                case ERROR_C_NOATTENDEE:
                case ERROR_C_DOCUMENT_EXISTS:
                case ERROR_C_NODOCUMENT:
                case ERROR_C_DOCUMENT_SESSION_NOMATCH:
                case ERROR_C_NOMARKUP:
                case ERROR_C_MARKUP_NODOCUMENTOWNERSHIP:
                case ERROR_C_MARKUP_NODATA:
                case ERROR_C_MARKUP_NOUSEROWNERSHIP:
                case ERROR_C_PERMISSION_DENIED:
                case ERROR_C_NOMARKUPRESOURCE:
                case ERROR_C_MARKUPRESOURCE_NODATA:
                case ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP:
                case ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP:
                case ERROR_C_NOEMAILTEMPLATE:
                case ERROR_C_NOEMAIL:
                case ERROR_C_NOSEQUENCE:
                case ERROR_C_SEQUENCE_NOUSEROWNERSHIP:
                case ERROR_C_TRIAL_EXPIRED:
                case ERROR_C_NOGROUP:
                case ERROR_C_GROUP_EXISTS:
                case ERROR_C_NOPROJECT:
                case ERROR_C_PROJECT_INVALID_FOLDER:
                case ERROR_C_PROJECT_INVALID_ITEM:
                case ERROR_C_PROJECT_ITEM_LOCKED:
                case ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER:
                case ERROR_C_PROJECT_ITEM_DUPLICATE_NAME:
                case ERROR_C_PROJECT_INSUFFICIENT_STORAGE:
                case ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE:
                case ERROR_C_FIRST_TIME_SIGNIN_REQUIRED:
                case ERROR_C_PROJECT_ITEM_PATH_TOO_LONG:
                case ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE:
                case ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND:
                case ERROR_C_MISSING_DOMAIN_EMAIL:
                case ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT:
                    // Valid
                    return true;
            }
            // Invalid
            return false;
        }

        /// <summary>
        /// Retrieve the default user-friendly (English) version of the error message for a given code
        /// </summary>
        /// <param name="pErrorCode">Error Code</param>
        /// <returns>Default user-friendly (English) version of the error message</returns>
        public static string Lookup(int pErrorCode)
        {
            // Maps each listed code to a property of the Resources class, which supplies the
            // display text; the MESSAGE_ constants here are not consulted. For example,
            // Lookup(11003) returns the no-session resource, and Lookup(NotInCollabSession)
            // returns the same resource because that alias is also 11003.
            switch (pErrorCode)
            {
                case ERROR_C_SQL:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SQL;
                case ERROR_C_EXCEPTION:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_EXCEPTION;
                case ERROR_C_OPERATION_FAILED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_OPERATION_FAILED;
                case ERROR_C_INVALID_ARGUMENT:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_INVALID_ARGUMENT;
                case ERROR_C_INCOMPATIBLE_CLIENT:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_INCOMPATIBLE_CLIENT;
                case ERROR_C_SESSION_EXISTS:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_EXISTS;
                // These two labels share one return, so both 3002 and 11004 yield the
                // session-user-pending text. C# permits stacked labels only when the earlier label
                // has no statements of its own.
                case ERROR_JOIN_PENDING_HOST_OFFLINE:
                case ERROR_C_SESSION_USER_PENDING:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_USER_PENDING;
                case ERROR_C_NOSESSION:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOSESSION;
                case ERROR_C_USER_NOSESSION_OWNERSHIP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_NOSESSION_OWNERSHIP;
                case ERROR_C_SESSION_FINISHING:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_FINISHING;
                case ERROR_C_SESSION_ARCHIVED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_ARCHIVED;
                case ERROR_C_SESSION_USER_DENIED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_USER_DENIED;
                case ERROR_C_SESSION_MAXATTENDEESLIMIT:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_MAXATTENDEESLIMIT;
                case ERROR_C_SESSION_DELETED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_DELETED;
                case ERROR_C_SESSION_INVALID:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_INVALID;
                case ERROR_C_SESSION_INCOMPATIBLE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SESSION_INCOMPATIBLE;
                case ERROR_C_USER_EXISTS:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_EXISTS;
                case ERROR_C_USER_NOTCLOSED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_NOTCLOSED;
                case ERROR_C_NOUSER:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOUSER;
                case ERROR_C_NOMATCH:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOMATCH;
                case ERROR_C_RESTRICTED_USER_EXISTS:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_RESTRICTED_USER_EXISTS;
                case ERROR_C_USER_EMAIL_VALIDATION_REQUIRED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_EMAIL_VALIDATION_REQUIRED;
                case ERROR_C_USER_EMAILALREADYUSED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_EMAILALREADYUSED;
                case ERROR_C_USER_ACCOUNTSUSPENDED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_ACCOUNTSUSPENDED;
                case ERROR_C_USER_ACCOUNTCLOSED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_ACCOUNTCLOSED;
                case ERROR_C_USER_FOLLOW_CIRCULAR_ERROR:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_FOLLOW_CIRCULAR_ERROR;
                case ERROR_C_USER_INVALID_TOKEN:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_INVALID_TOKEN;
                case ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED;
                case ERROR_C_INVALID_PASSWORD:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_INVALID_PASSWORD;
                case ERROR_C_INVALID_PASSWORD_RELAXED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_INVALID_PASSWORD_RELAXED;
                case ERROR_C_MISSING_DOMAIN_EMAIL:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MISSING_DOMAIN_EMAIL;
                case ERROR_C_ATTENDEE_EXISTS:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_ATTENDEE_EXISTS;
                case ERROR_C_NOATTENDEE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOATTENDEE;
                case ERROR_C_DOCUMENT_EXISTS:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_DOCUMENT_EXISTS;
                case ERROR_C_NODOCUMENT:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NODOCUMENT;
                case ERROR_C_DOCUMENT_SESSION_NOMATCH:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_DOCUMENT_SESSION_NOMATCH;
                case ERROR_C_NOMARKUP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOMARKUP;
                case ERROR_C_MARKUP_NODOCUMENTOWNERSHIP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MARKUP_NODOCUMENTOWNERSHIP;
                case ERROR_C_MARKUP_NODATA:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MARKUP_NODATA;
                case ERROR_C_MARKUP_NOUSEROWNERSHIP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MARKUP_NOUSEROWNERSHIP;
                case ERROR_C_PERMISSION_DENIED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PERMISSION_DENIED;
                case ERROR_C_NOMARKUPRESOURCE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOMARKUPRESOURCE;
                case ERROR_C_MARKUPRESOURCE_NODATA:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MARKUPRESOURCE_NODATA;
                case ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP;
                case ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP;
                case ERROR_C_NOEMAILTEMPLATE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOEMAILTEMPLATE;
                case ERROR_C_NOEMAIL:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOEMAIL;
                case ERROR_C_NOSEQUENCE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOSEQUENCE;
                case ERROR_C_SEQUENCE_NOUSEROWNERSHIP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SEQUENCE_NOUSEROWNERSHIP;
                case ERROR_C_TRIAL_EXPIRED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_TRIAL_EXPIRED;
                case ERROR_C_NOGROUP:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOGROUP;
                case ERROR_C_GROUP_EXISTS:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_GROUP_EXISTS;
                case ERROR_C_NOPROJECT:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOPROJECT;
                case ERROR_C_PROJECT_INVALID_FOLDER:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_INVALID_FOLDER;
                case ERROR_C_PROJECT_INVALID_ITEM:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_INVALID_ITEM;
                case ERROR_C_PROJECT_ITEM_LOCKED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_ITEM_LOCKED;
                case ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER;
                case ERROR_C_PROJECT_ITEM_DUPLICATE_NAME:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_ITEM_DUPLICATE_NAME;
                case ERROR_C_PROJECT_INSUFFICIENT_STORAGE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_INSUFFICIENT_STORAGE;
                case ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE;
                case ERROR_C_FIRST_TIME_SIGNIN_REQUIRED:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_FIRST_TIME_SIGNIN_REQUIRED;
                case ERROR_C_PROJECT_ITEM_PATH_TOO_LONG:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_PROJECT_ITEM_PATH_TOO_LONG;
                case ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND;
                case ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE;
                case ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT;
                // Any value without a case above reaches this branch and gets the unmapped
                // resource text. That covers Success (0), UnknownError (-1), 10, 20, 30, 3001 and
                // any arbitrary integer. Every code IsValidErrorCode accepts has its own case, so
                // only codes it rejects end up here.
                default:
                    return Resources.Core_Utilities_Collaboration_CErrorCodes_ERROR_C_UNMAPPED;
            }
        }
    }
}
