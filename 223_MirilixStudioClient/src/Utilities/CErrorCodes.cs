/*
 * Turns numeric error codes into user-facing text and related facts. IsValidErrorCode tells
 * whether a code is in the recognised set. Lookup returns a resource string for a code, or a
 * generic unexpected-error string when it does not know the code. LookupHttpError gives the HTTP
 * status that a code carries. The class holds no state, only constants and static methods, so the
 * calls need no order. Most ERROR_ constants sit beside a MESSAGE_ constant with fixed English
 * wording, apart from the resource strings Lookup returns.
 */
using Mirilix.Studio.Client.Properties;
using System.Linq;

namespace Mirilix.Studio.Client.Utilities
{
    /// <summary>
    /// Has only static members and constants, so callers write CErrorCodes.Lookup(code) or
    /// CErrorCodes.ERROR_C_NOPROJECT without making an instance.
    /// </summary>
    public class CErrorCodes
    {
        // This logic is here and not in common lib due to content resource management
        public static bool IsValidErrorCode(int pErrorCode)
        {
            // The accepted set is exactly the set of case labels in Lookup, so a new code must go
            // into both places or the two methods will disagree. ERROR_SEND_AND_WAIT_TIMEOUT (10),
            // ERROR_CONNECTION_FAILED (20), ERROR_MISSING_CREDENTIALS (30) and
            // ERROR_JOIN_PENDING_HOST_ONLINE (3001) are not listed and return false, while 3002 is
            // listed. The chain stops at the first equal constant, so 11003 stops at
            // ERROR_C_NOSESSION.
            if (pErrorCode == ERROR_C_SQL ||
                pErrorCode == ERROR_C_EXCEPTION ||
                pErrorCode == ERROR_C_OPERATION_FAILED ||
                pErrorCode == ERROR_C_INVALID_ARGUMENT ||
                pErrorCode == ERROR_C_SESSION_EXISTS || //session
                pErrorCode == ERROR_C_USER_NOSESSION_OWNERSHIP ||
                pErrorCode == ERROR_C_NOSESSION ||
                pErrorCode == ERROR_C_SESSION_USER_PENDING ||
                pErrorCode == ERROR_C_SESSION_FINISHING ||
                pErrorCode == ERROR_C_SESSION_ARCHIVED ||
                pErrorCode == ERROR_C_SESSION_USER_DENIED ||
                pErrorCode == ERROR_C_SESSION_MAXATTENDEESLIMIT ||
                pErrorCode == ERROR_C_SESSION_DELETED ||
                pErrorCode == ERROR_C_SESSION_INVALID ||
                pErrorCode == ERROR_C_USER_EXISTS ||//user account
                pErrorCode == ERROR_C_NOUSER ||
                pErrorCode == ERROR_C_NOMATCH ||
                pErrorCode == ERROR_C_RESTRICTED_USER_EXISTS ||
                pErrorCode == ERROR_C_USER_EMAIL_VALIDATION_REQUIRED ||
                pErrorCode == ERROR_C_USER_EMAILALREADYUSED ||
                pErrorCode == ERROR_C_USER_NOTCLOSED ||
                pErrorCode == ERROR_C_USER_ACCOUNTSUSPENDED ||
                pErrorCode == ERROR_C_USER_ACCOUNTCLOSED ||
                pErrorCode == ERROR_C_USER_FOLLOW_CIRCULAR_ERROR ||
                pErrorCode == ERROR_C_USER_INVALID_TOKEN ||
                pErrorCode == ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED ||
                pErrorCode == ERROR_C_INVALID_PASSWORD ||
                pErrorCode == ERROR_C_INVALID_PASSWORD_RELAXED ||
                pErrorCode == ERROR_C_ATTENDEE_EXISTS || //attendee
                pErrorCode == ERROR_C_NOATTENDEE ||
                pErrorCode == ERROR_C_DOCUMENT_EXISTS || //document
                pErrorCode == ERROR_C_NODOCUMENT ||
                pErrorCode == ERROR_C_DOCUMENT_SESSION_NOMATCH ||
                pErrorCode == ERROR_C_NOMARKUP || //markup
                pErrorCode == ERROR_C_MARKUP_NODOCUMENTOWNERSHIP ||
                pErrorCode == ERROR_C_MARKUP_NODATA ||
                pErrorCode == ERROR_C_MARKUP_NOUSEROWNERSHIP ||
                pErrorCode == ERROR_C_PERMISSION_DENIED || //permisions
                pErrorCode == ERROR_C_NOMARKUPRESOURCE || //markupresource
                pErrorCode == ERROR_C_MARKUPRESOURCE_NODATA ||
                pErrorCode == ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP ||
                pErrorCode == ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP ||
                pErrorCode == ERROR_C_NOEMAILTEMPLATE || //email templates
                pErrorCode == ERROR_C_NOEMAIL || //email
                pErrorCode == ERROR_C_NOSEQUENCE ||
                pErrorCode == ERROR_C_SEQUENCE_NOUSEROWNERSHIP ||
                pErrorCode == ERROR_C_TRIAL_EXPIRED ||
                pErrorCode == ERROR_C_NOGROUP || // Group
                pErrorCode == ERROR_C_GROUP_EXISTS ||
                pErrorCode == ERROR_C_NOPROJECT ||
                pErrorCode == ERROR_C_PROJECT_INVALID_FOLDER ||
                pErrorCode == ERROR_C_PROJECT_INVALID_ITEM ||
                pErrorCode == ERROR_C_PROJECT_ITEM_LOCKED ||
                pErrorCode == ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER ||
                pErrorCode == ERROR_C_PROJECT_INSUFFICIENT_STORAGE ||
                pErrorCode == ERROR_C_PROJECT_ITEM_DUPLICATE_NAME ||
                pErrorCode == ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT ||
                pErrorCode == ERROR_C_INCOMPATIBLE_CLIENT ||
                pErrorCode == ERROR_C_SESSION_INCOMPATIBLE ||
                pErrorCode == ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE ||
                pErrorCode == ERROR_C_FIRST_TIME_SIGNIN_REQUIRED ||
                pErrorCode == ERROR_C_PROJECT_ITEM_PATH_TOO_LONG ||
                pErrorCode == ERROR_JOIN_PENDING_HOST_OFFLINE ||
                pErrorCode == ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE ||
                pErrorCode == ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND ||
                pErrorCode == ERROR_C_MISSING_DOMAIN_EMAIL)
            {
                // Reached only on an exact match. There is no range test, so a value inside a band
                // that no constant uses, such as 11001 or 12005, is still rejected.
                return true;
            }

            // Zero, negative numbers and any unlisted value end here; IsValidErrorCode(0) and
            // IsValidErrorCode(3001) are both false.
            return false;
        }

        /// <summary>
        /// Lookup gives no sign that it fell back to the generic string. A caller that must tell a
        /// known code from an unknown one has to ask IsValidErrorCode, whose accepted set matches
        /// these case labels one for one.
        /// </summary>
        public static string Lookup(int pErrorCode)
        {
            // Case labels must be distinct compile-time constants, so giving a new ERROR_ constant
            // a value that is already listed makes the build fail. The order of the cases has no
            // effect on which branch runs.
            switch (pErrorCode)
            {
                // The generic codes count down from 99999. These four return resource text with no
                // detail slot, unlike MESSAGE_C_EXCEPTION, which has a {0} placeholder.
                case ERROR_C_SQL:
                    {
                        return Resources.ErrStrASQLErrorHasOccured;
                    }
                case ERROR_C_EXCEPTION:
                    {
                        return Resources.ErrStrAnUnknownErrorHasOccured;
                    }
                case ERROR_C_OPERATION_FAILED:
                    {
                        return Resources.ErrStrTheRequestedOperationFailed;
                    }
                case ERROR_C_INVALID_ARGUMENT:
                    {
                        return Resources.ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid;
                    }
                // Session codes from the 11000 band start here; the returned text names no
                // session, because only the code is passed in.
                case ERROR_C_SESSION_EXISTS:
                    {
                        return Resources.ErrStrCannotPerformStudioOperationTheSessionAlreadyExists;
                    }
                case ERROR_C_USER_NOSESSION_OWNERSHIP:
                    {
                        return Resources.ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost;
                    }
                case ERROR_C_NOSESSION:
                    {
                        return Resources.ErrStrCannotPerformStudioOperationTheSessionDoesNotExist;
                    }
                // ERROR_JOIN_PENDING_HOST_OFFLINE further down returns this same resource string,
                // so the user sees the same text for 11004 and 3002.
                case ERROR_C_SESSION_USER_PENDING:
                    {
                        return Resources.ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession;
                    }
                case ERROR_C_SESSION_FINISHING:
                    {
                        return Resources.ErrStrTheHostIsFinishingTheSession;
                    }
                case ERROR_C_SESSION_ARCHIVED:
                    {
                        return Resources.ErrStrTheSessionIsInactive;
                    }
                case ERROR_C_SESSION_USER_DENIED:
                    {
                        return Resources.ErrStrYouDoNotHaveAccessToJoinTheSession;
                    }
                case ERROR_C_SESSION_MAXATTENDEESLIMIT:
                    {
                        return Resources.ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession;
                    }
                case ERROR_C_SESSION_DELETED:
                    {
                        return Resources.ErrStrTheSessionNoLongerExists;
                    }
                case ERROR_C_SESSION_INVALID:
                    {
                        return Resources.ErrStrTheSessionIsInvalid;
                    }
                // User-account codes from the 12000 band, running from 12000 to 12015 with 12005
                // unused.
                case ERROR_C_USER_EXISTS:
                    {
                        return Resources.ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse;
                    }
                case ERROR_C_NOUSER:
                    {
                        return Resources.ErrStrTheAccountDoesNotExist;
                    }
                case ERROR_C_NOMATCH:
                    {
                        return Resources.ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect;
                    }
                case ERROR_C_RESTRICTED_USER_EXISTS:
                    {
                        return Resources.ErrStrTheAttendeeHasAlreadyBeenRestricted;
                    }
                // Only the resource string comes back. MESSAGE_C_USER_EMAIL_VALIDATION_REQUIRED
                // has a {0} slot for an address, but Lookup takes only the code, so no address is
                // filled in here.
                case ERROR_C_USER_EMAIL_VALIDATION_REQUIRED:
                    {
                        return Resources.ErrStrAValidatedEmailAddressIsRequiredToLogin;
                    }
                // 12015 is placed between 12004 and 12006 here; each label is matched exactly, so
                // where it sits does not change the result.
                case ERROR_C_MISSING_DOMAIN_EMAIL:
                    {
                        return Resources.ErrStrMissingDomainEmail;
                    }
                case ERROR_C_USER_EMAILALREADYUSED:
                    {
                        return Resources.ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse;
                    }
                case ERROR_C_USER_NOTCLOSED:
                    {
                        return Resources.ErrStrCannotRecoverAnAccountThatHasNotBeenClosed;
                    }
                case ERROR_C_USER_ACCOUNTSUSPENDED:
                    {
                        return Resources.ErrStrThisAccountHasBeenSuspended;
                    }
                case ERROR_C_USER_ACCOUNTCLOSED:
                    {
                        return Resources.ErrStrThisAccountHasBeenClosed;
                    }
                case ERROR_C_USER_FOLLOW_CIRCULAR_ERROR:
                    {
                        return Resources.ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou;
                    }
                case ERROR_C_USER_INVALID_TOKEN:
                    {
                        return Resources.ErrStrTheCredentialsAreInvalid;
                    }
                case ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED:
                    {
                        return Resources.StrUserAccountTemporarilyBlocked;
                    }
                // Two password codes give separate texts: 12013 for the full complexity rule and
                // 12014 for the length-only rule, in line with the two MESSAGE_ constants below.
                case ERROR_C_INVALID_PASSWORD:
                    {
                        return Resources.ErrStrInvalidPassword;
                    }
                case ERROR_C_INVALID_PASSWORD_RELAXED:
                    {
                        return Resources.ErrStrInvalidPasswordRelaxed;
                    }
                // Attendee codes 13000 and 13001.
                case ERROR_C_ATTENDEE_EXISTS:
                    {
                        return Resources.ErrStrAnAttendeeWithTheProvidedNameAlreadyExists;
                    }
                case ERROR_C_NOATTENDEE:
                    {
                        return Resources.ErrStrTheAttendeeDoesNotExist;
                    }
                // Document codes 14000 to 14002.
                case ERROR_C_DOCUMENT_EXISTS:
                    {
                        return Resources.ErrStrTheDocumentAlreadyExists;
                    }
                case ERROR_C_NODOCUMENT:
                    {
                        return Resources.ErrStrTheDocumentDoesNotExist;
                    }
                case ERROR_C_DOCUMENT_SESSION_NOMATCH:
                    {
                        return Resources.ErrStrTheDocumentDoesNotBelongToTheSession;
                    }
                // Markup codes 15001 to 15004; no constant uses 15000.
                case ERROR_C_NOMARKUP:
                    {
                        return Resources.ErrStrTheMarkupDoesNotExist;
                    }
                case ERROR_C_MARKUP_NODOCUMENTOWNERSHIP:
                    {
                        return Resources.ErrStrTheMarkupDoesNotBelongToTheDocument;
                    }
                case ERROR_C_MARKUP_NODATA:
                    {
                        return Resources.ErrStrTheMarkupDataIsEmpty;
                    }
                case ERROR_C_MARKUP_NOUSEROWNERSHIP:
                    {
                        return Resources.ErrStrTheMarkupDoesNotBelongToTheAttendee;
                    }
                // 16000 is the general permission code; it shares the 16000 band with the
                // markup-resource codes 16001 to 16004 that follow.
                case ERROR_C_PERMISSION_DENIED:
                    {
                        return Resources.ErrStrPermissionDenied;
                    }
                case ERROR_C_NOMARKUPRESOURCE:
                    {
                        return Resources.ErrStrTheMarkupDoesNotExist;
                    }
                case ERROR_C_MARKUPRESOURCE_NODATA:
                    {
                        return Resources.ErrStrTheMarkupResourceDataIsEmpty;
                    }
                case ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP:
                    {
                        return Resources.ErrStrTheMarkupResourceDoesNotBelongToAttendee;
                    }
                case ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP:
                    {
                        return Resources.ErrStrTheMarkupResourceDoesNotBelongToTheMarkup;
                    }
                // E-mail template (17000) and e-mail (18000) each have a single code.
                case ERROR_C_NOEMAILTEMPLATE:
                    {
                        return Resources.ErrStrTheEmailTemplateDoesNotExist;
                    }
                case ERROR_C_NOEMAIL:
                    {
                        return Resources.ErrStrTheEmailDoesNotExist;
                    }
                // Sequence codes 19001 and 19002; no constant uses 19000.
                case ERROR_C_NOSEQUENCE:
                    {
                        return Resources.ErrStrTheSequenceDoesNotExist;
                    }
                case ERROR_C_SEQUENCE_NOUSEROWNERSHIP:
                    {
                        return Resources.ErrStrTheSequenceDoesNotBelongToTheAttendee;
                    }
                // 20000 stands alone in its band.
                case ERROR_C_TRIAL_EXPIRED:
                    {
                        return Resources.ErrStrTheMirilixStudioServerTrialHasExpired;
                    }
                // Group codes 21000 and 21001.
                case ERROR_C_NOGROUP:
                    {
                        return Resources.ErrStrTheGroupDoesNotExist;
                    }
                case ERROR_C_GROUP_EXISTS:
                    {
                        return Resources.ErrStrAGroupWithThatNameAlreadyExists;
                    }
                // Project codes 22000 to 22006. Storage (22006) is listed before duplicate name
                // (22005), which is harmless since matching is exact.
                case ERROR_C_NOPROJECT:
                    {
                        return Resources.ErrStrTheProjectDoesNotExist;
                    }
                case ERROR_C_PROJECT_INVALID_FOLDER:
                    {
                        return Resources.ErrStrTheProjectDoesNotContainTheSpecifiedFolder;
                    }
                case ERROR_C_PROJECT_INVALID_ITEM:
                    {
                        return Resources.ErrStrTheProjectDoesNotContainTheSpecifiedFile;
                    }
                case ERROR_C_PROJECT_ITEM_LOCKED:
                    {
                        return Resources.ErrStrTheProjectFileIsCurrentlyLockedForEditing;
                    }
                case ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER:
                    {
                        return Resources.ErrStrYouDontCurrentlyHaveThisItemCheckedOut;
                    }
                case ERROR_C_PROJECT_INSUFFICIENT_STORAGE:
                    {
                        return Resources.ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest;
                    }
                case ERROR_C_PROJECT_ITEM_DUPLICATE_NAME:
                    {
                        return Resources.ErrStrAProjectFileOrFolderByThatNameAlreadyExists;
                    }
                // 99995 for the client plus 11011 for the session, which is kept here rather than
                // with the other session cases.
                case ERROR_C_INCOMPATIBLE_CLIENT:
                    {
                        return Resources.ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware;
                    }
                case ERROR_C_SESSION_INCOMPATIBLE:
                    {
                        return Resources.ErrStrTheSessionDoesNotSupportTheRequestedOperation;
                    }
                // Offline band 30000 to 30002, handled through to the path-length case.
                case ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE:
                    {
                        return Resources.ErrStrRequestIsNotSupportedInOfflineMode;
                    }
                case ERROR_C_FIRST_TIME_SIGNIN_REQUIRED:
                    {
                        return Resources.ErrStrToWorkOfflineYouMustFirstSignInOnline;
                    }
                case ERROR_C_PROJECT_ITEM_PATH_TOO_LONG:
                    {
                        return Resources.ErrStrProjectItemPathTooLong;
                    }

                // 99994 is accepted by IsValidErrorCode and is placed after the offline cases; the
                // position has no effect.
                case ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT:
                    {
                        return Resources.ErrStrServerNotSupportedByClient;
                    }

                // 3002 is the only code below 10000 that gets a specific string; 10, 20, 30 and
                // 3001 all fall to the default branch.
                case ERROR_JOIN_PENDING_HOST_OFFLINE:
                    {
                        return Resources.ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession;
                    }

                // Directory codes 99993 and 99992 complete the generic band that counts down from
                // 99999.
                case ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE:
                    {
                        return Resources.StrActiveDirectoryUnreachable;
                    }

                case ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND:
                    {
                        return Resources.ErrStrActiveDirectoryUserNotFound;
                    }

                // Catches every code not listed above, including any server value this client does
                // not know; Lookup(11001) and Lookup(3001) both return ErrStrUnexpectedError.
                default:
                    {
                        return Resources.ErrStrUnexpectedError;
                    }
            }
        }

        /// <summary>
        /// Some error codes can be overlayed with a Studio HttpStatusCode. This returns that status code given the error code.
        /// </summary>
        /// <param name="pErrorCode"></param>
        /// <returns></returns>
        public static int LookupHttpError(int pErrorCode)
        {
            // Exact match on 22002 only, so LookupHttpError(22002) is 404 (HTTP Not Found), while
            // LookupHttpError(22000) for a missing project is 0.
            if( pErrorCode == ERROR_C_PROJECT_INVALID_ITEM )
            {
                return 404;
            }

            // Every other code, known or not, gets 0. Since 0 is not an HTTP status, it means
            // there is no status to overlay.
            return 0;
        }

        /// <summary>
        /// The three low codes 10, 20 and 30 have no MESSAGE_ constant. IsValidErrorCode rejects
        /// them and Lookup gives them only the generic string.
        /// </summary>
        public const int ERROR_SEND_AND_WAIT_TIMEOUT = 10;

        public const int ERROR_CONNECTION_FAILED = 20;

        public const int ERROR_MISSING_CREDENTIALS = 30;

        /// <summary>
        /// Of this pair only 3002 is accepted by IsValidErrorCode and mapped by Lookup. 3001 gets
        /// false and the unexpected-error string.
        /// </summary>
        public const int ERROR_JOIN_PENDING_HOST_ONLINE = 3001;

        public const int ERROR_JOIN_PENDING_HOST_OFFLINE = 3002;

        /// <summary>
        /// The generic band counts down from 99999 to 99992. A new code here needs a value not yet
        /// taken, or the switch in Lookup will not compile.
        /// </summary>
        public const int ERROR_C_SQL = 99999;

        public const string MESSAGE_C_SQL = "A SQL error has occurred.";

        public const int ERROR_C_EXCEPTION = 99998;

        /// <summary>
        /// {0} is a composite-format placeholder for string.Format, and the _SIMPLE constant below
        /// has the same wording without it. Formatting this constant with no argument throws a
        /// FormatException.
        /// </summary>
        public const string MESSAGE_C_EXCEPTION = "An unknown error has occurred: {0}";

        public const string MESSAGE_C_EXCEPTION_SIMPLE = "An unknown error has occurred.";

        public const int ERROR_C_OPERATION_FAILED = 99997;

        public const string MESSAGE_C_OPERATION_FAILED = "The requested operation failed.";

        public const int ERROR_C_INVALID_ARGUMENT = 99996;

        public const string MESSAGE_C_INVALID_ARGUMENT = "One or more of the request's arguments is invalid.";

        public const int ERROR_C_INCOMPATIBLE_CLIENT = 99995;

        public const string MESSAGE_C_INCOMPATIBLE_CLIENT = "This request is not permitted from this version of your client software.";

        public const int ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT = 99994;

        public const string MESSAGE_C_SERVER_NOT_SUPPORTED_BY_CLIENT = "The server you are connecting to is not compatible with the version of your client. Please contact the administrator for assistance.";

        public const int ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE = 99993;

        public const string MESSAGE_C_ACTIVE_DIRECTORY_UNREACHABLE = "Unable to reach Active Directory. Please contact your administrator or try again later.";

        public const int ERROR_C_ACTIVE_DIRECTORY_USER_NOT_FOUND = 99992;

        public const string MESSAGE_C_ACTIVE_DIRECTORY_USER_NOT_FOUND = "Access denied. Please check with your administrator to ensure you are part of the domain.";

        /// <summary>
        /// Session band: 11000 and 11002 to 11011, with 11001 unused.
        /// </summary>
        public const int ERROR_C_SESSION_EXISTS = 11000;

        public const string MESSAGE_C_SESSION_EXISTS = "Cannot perform Studio operation. The session already exists.";

        public const int ERROR_C_USER_NOSESSION_OWNERSHIP = 11002;

        public const string MESSAGE_C_USER_NOSESSION_OWNERSHIP = "Cannot perform Studio operation. User is not the session host.";

        public const int ERROR_C_NOSESSION = 11003;

        public const string MESSAGE_C_NOSESSION = "Cannot perform Studio operation. The session does not exist.";

        /// <summary>
        /// The wording matches the text Lookup returns for 3002 as well.
        /// </summary>
        public const int ERROR_C_SESSION_USER_PENDING = 11004;

        public const string MESSAGE_C_SESSION_USER_PENDING = "The host must grant you access before you may join the restricted session.";

        public const int ERROR_C_SESSION_FINISHING = 11005;

        public const string MESSAGE_C_SESSION_FINISHING = "The host is finishing the session.";

        public const int ERROR_C_SESSION_ARCHIVED = 11006;

        public const string MESSAGE_C_SESSION_ARCHIVED = "The session is inactive. The host must renew the session before you may join.";

        public const int ERROR_C_SESSION_USER_DENIED = 11007;

        public const string MESSAGE_C_SESSION_USER_DENIED = "You do not have access to join the session.";

        public const int ERROR_C_SESSION_MAXATTENDEESLIMIT = 11008;

        public const string MESSAGE_C_SESSION_MAXATTENDEESLIMIT = "The maximum number of allowed attendees has been reached for the session.";

        public const int ERROR_C_SESSION_DELETED = 11009;

        public const string MESSAGE_C_SESSION_DELETED = "The session no longer exists.";

        public const int ERROR_C_SESSION_INVALID = 11010;

        public const string MESSAGE_C_SESSION_INVALID = "The session is invalid.";

        /// <summary>
        /// This is the last session code. Lookup lists it among the compatibility cases, but it is
        /// still matched exactly.
        /// </summary>
        public const int ERROR_C_SESSION_INCOMPATIBLE = 11011;

        public const string MESSAGE_C_SESSION_INCOMPATIBLE = "The session does not support the requested operation.";

        /// <summary>
        /// User band: 12000 to 12004 and 12006 to 12015, with 12005 unused.
        /// </summary>
        public const int ERROR_C_USER_EXISTS = 12000;

        public const string MESSAGE_C_USER_EXISTS = "Cannot create account. The credentials are already in use.";

        public const int ERROR_C_NOUSER = 12001;

        public const string MESSAGE_C_NOUSER = "The account does not exist.";

        public const int ERROR_C_NOMATCH = 12002;

        public const string MESSAGE_C_NOMATCH = "The e-mail address or password provided is incorrect.";

        public const int ERROR_C_RESTRICTED_USER_EXISTS = 12003;

        public const string MESSAGE_C_RESTRICTED_USER_EXISTS = "The attendee has already been restricted.";

        public const int ERROR_C_USER_EMAIL_VALIDATION_REQUIRED = 12004;

        /// <summary>
        /// The {0} slot takes the address the validation mail was sent to and appears inside single
        /// quotes. The _SIMPLE variant below leaves out the address.
        /// </summary>
        public const string MESSAGE_C_USER_EMAIL_VALIDATION_REQUIRED = "A validated e-mail address is required to login. A new validation e-mail has been sent to '{0}'.";

        public const string MESSAGE_C_USER_EMAIL_VALIDATION_REQUIRED_SIMPLE = "A validated e-mail address is required to login. A new validation e-mail has been sent.";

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

        /// <summary>
        /// IsValidErrorCode accepts both password codes and Lookup maps each one to its own
        /// resource string.
        /// </summary>
        public const int ERROR_C_INVALID_PASSWORD = 12013;

        public const string MESSAGE_C_INVALID_PASSWORD = "Invalid Password. Studio passwords must be between 8 and 32 characters and include a lowercase letter, an uppercase letter, one number and one special character (such as @, #, $, &, /, +).";

        /// <summary>
        /// The relaxed wording keeps only the length part of the 12013 rule.
        /// </summary>
        public const int ERROR_C_INVALID_PASSWORD_RELAXED = 12014;

        public const string MESSAGE_C_INVALID_PASSWORD_RELAXED = "Invalid Password. Studio passwords must be 8 and 32 characters long.";

        /// <summary>
        /// 12015 is the highest user-band value and the last entry in the IsValidErrorCode chain.
        /// </summary>
        public const int ERROR_C_MISSING_DOMAIN_EMAIL = 12015;

        public const string MESSAGE_C_MISSING_DOMAIN_EMAIL = "AD email address is empty. Please contact your Administrator.";

        /// <summary>
        /// Attendee band: 13000 and 13001.
        /// </summary>
        public const int ERROR_C_ATTENDEE_EXISTS = 13000;

        public const string MESSAGE_C_ATTENDEE_EXISTS = "An attendee with the provided name already exists.";

        public const int ERROR_C_NOATTENDEE = 13001;

        public const string MESSAGE_C_NOATTENDEE = "The attendee does not exist.";

        /// <summary>
        /// Document band: 14000 to 14002.
        /// </summary>
        public const int ERROR_C_DOCUMENT_EXISTS = 14000;

        public const string MESSAGE_C_DOCUMENT_EXISTS = "The document already exists.";

        public const int ERROR_C_NODOCUMENT = 14001;

        public const string MESSAGE_C_NODOCUMENT = "The document does not exist.";

        public const int ERROR_C_DOCUMENT_SESSION_NOMATCH = 14002;

        public const string MESSAGE_C_DOCUMENT_SESSION_NOMATCH = "The document does not belong to the session.";

        /// <summary>
        /// Markup band: 15001 to 15004.
        /// </summary>
        public const int ERROR_C_NOMARKUP = 15001;

        public const string MESSAGE_C_NOMARKUP = "The markup does not exist.";

        public const int ERROR_C_MARKUP_NODOCUMENTOWNERSHIP = 15002;

        public const string MESSAGE_C_MARKUP_NODOCUMENTOWNERSHIP = "The markup does not belong to the document.";

        public const int ERROR_C_MARKUP_NODATA = 15003;

        public const string MESSAGE_C_MARKUP_NODATA = "The markup data is empty.";

        public const int ERROR_C_MARKUP_NOUSEROWNERSHIP = 15004;

        public const string MESSAGE_C_MARKUP_NOUSEROWNERSHIP = "The markup does not belong to the attendee.";

        /// <summary>
        /// 16000 is the general permission code; the markup-resource codes continue from 16001.
        /// </summary>
        public const int ERROR_C_PERMISSION_DENIED = 16000;

        public const string MESSAGE_C_PERMISSION_DENIED = "Permission denied.";

        public const int ERROR_C_NOMARKUPRESOURCE = 16001;

        public const string MESSAGE_C_NOMARKUPRESOURCE = "The markup resource does not exist.";

        public const int ERROR_C_MARKUPRESOURCE_NODATA = 16002;

        public const string MESSAGE_C_MARKUPRESOURCE_NODATA = "The markup resource data is empty.";

        public const int ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP = 16003;

        public const string MESSAGE_C_MARKUPRESOURCE_NOUSEROWNERSHIP = "The markup resource does not belong to attendee.";

        public const int ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP = 16004;

        public const string MESSAGE_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP = "The markup resource does not belong to the markup.";

        /// <summary>
        /// 17000 and 18000 each hold a single code.
        /// </summary>
        public const int ERROR_C_NOEMAILTEMPLATE = 17000;

        public const string MESSAGE_C_NOEMAILTEMPLATE = "The e-mail template does not exist.";

        public const int ERROR_C_NOEMAIL = 18000;

        public const string MESSAGE_C_NOEMAIL = "The e-mail does not exist.";

        /// <summary>
        /// Sequence band: 19001 and 19002.
        /// </summary>
        public const int ERROR_C_NOSEQUENCE = 19001;

        public const string MESSAGE_C_NOSEQUENCE = "The sequence does not exist.";

        public const int ERROR_C_SEQUENCE_NOUSEROWNERSHIP = 19002;

        public const string MESSAGE_C_SEQUENCE_NOUSEROWNERSHIP = "The sequence does not belong to the attendee.";

        /// <summary>
        /// 20000 is the only code in its band.
        /// </summary>
        public const int ERROR_C_TRIAL_EXPIRED = 20000;

        public const string MESSAGE_C_TRIAL_EXPIRED = "The Mirilix Studio Server trial has expired.";

        /// <summary>
        /// Group band: 21000 and 21001.
        /// </summary>
        public const int ERROR_C_NOGROUP = 21000;

        public const string MESSAGE_C_NOGROUP = "The group does not exist.";

        public const int ERROR_C_GROUP_EXISTS = 21001;

        public const string MESSAGE_C_GROUP_EXISTS = "A group with that name already exists.";

        /// <summary>
        /// Project band: 22000 to 22006, with no gaps.
        /// </summary>
        public const int ERROR_C_NOPROJECT = 22000;

        public const string MESSAGE_C_NOPROJECT = "The project does not exist.";

        public const int ERROR_C_PROJECT_INVALID_FOLDER = 22001;

        public const string MESSAGE_C_PROJECT_INVALID_FOLDER = "The project does not contain the specified folder.";

        /// <summary>
        /// 22002 is the only code for which LookupHttpError returns a status other than 0 (404).
        /// </summary>
        public const int ERROR_C_PROJECT_INVALID_ITEM = 22002;

        public const string MESSAGE_C_PROJECT_INVALID_ITEM = "The project does not contain the specified file.";

        public const int ERROR_C_PROJECT_ITEM_LOCKED = 22003;

        public const string MESSAGE_C_PROJECT_ITEM_LOCKED = "The project file is currently locked for editing.";

        public const int ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER = 22004;

        public const string MESSAGE_C_PROJECT_NOT_ITEM_LOCK_OWNER = "You don't currently have this item checked-out.";

        public const int ERROR_C_PROJECT_ITEM_DUPLICATE_NAME = 22005;

        public const string MESSAGE_C_PROJECT_ITEM_DUPLICATE_NAME = "A project file or folder by that name already exists.";

        public const int ERROR_C_PROJECT_INSUFFICIENT_STORAGE = 22006;

        public const string MESSAGE_C_PROJECT_INSUFFICIENT_STORAGE = "The project does not have enough remaining storage space to accommodate your request.";

        /// <summary>
        /// Offline band starting at 30000; this is separate from ERROR_MISSING_CREDENTIALS, whose
        /// value is 30.
        /// </summary>
        public const int ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE = 30000;

        public const string MESSAGE_C_NOT_SUPPORTED_IN_OFFLINE_MODE = "Request is not supported in offline mode.";

        public const int ERROR_C_FIRST_TIME_SIGNIN_REQUIRED = 30001;

        public const string MESSAGE_C_FIRST_TIME_SIGNIN_REQUIRED = "To work offline, you must first sign-in online.";

        /// <summary>
        /// Comes right after the two offline codes by value; IsValidErrorCode and Lookup both
        /// handle it.
        /// </summary>
        public const int ERROR_C_PROJECT_ITEM_PATH_TOO_LONG = 30002;

        public const string MESSAGE_C_PROJECT_ITEM_PATH_TOO_LONG = "The project file path is too long.";
    }
}
