/*
 * Maps numeric error codes to message text shown to the user. Each code is a public integer
 * constant, and the private Codes table pairs the codes with CErrorCode entries holding localized
 * strings. IsValidErrorCode asks whether a code is a key in that table. Lookup returns the stored
 * message for a known code, or a generic unexpected-error text for any other. The table is built
 * once, at type initialization, so its messages are the CoreLoc strings current at that moment.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;

namespace Mirilix.Studio.Client.SDK
{
    /// <summary>
    /// Reading one of these constants does not build the table, because the compiler copies const
    /// values into the caller. The first call to IsValidErrorCode or Lookup builds it.
    /// </summary>
    public static class CErrorCodes
    {
        //
        // Generic Errors
        //

        /// <summary>
        /// The code of an answer that carries no error.
        /// </summary>
        public const int NoError = 0;

        /// <summary>
        /// This code's table entry has an empty message. Lookup tests the key, not the text, so it
        /// returns that empty string rather than the generic fallback. The same holds for 30, 3001
        /// and ERROR_C_PROJECT_ITEM_UPLOAD_FAILED.
        /// </summary>
        public const int ERROR_SEND_AND_WAIT_TIMEOUT			= 10;
        public const int ERROR_CONNECTION_FAILED				= 20;
        public const int ERROR_MISSING_CREDENTIALS				= 30;
        public const int ERROR_JOIN_PENDING_HOST_ONLINE         = 3001;
        /// <summary>
        /// Its table entry uses the same localized text as ERROR_C_SESSION_USER_PENDING (11004).
        /// Code that must tell these two cases apart has to compare the codes, since the messages
        /// are identical.
        /// </summary>
        public const int ERROR_JOIN_PENDING_HOST_OFFLINE        = 3002;


        /// <summary>
        /// The project item failed to upload successfully.
        /// </summary>
        public const int ERROR_C_PROJECT_ITEM_UPLOAD_FAILED = 0;

        //
        // Generic low level errors.
        //

        // generic sql error.
        public const int ERROR_C_SQL				= 99999;		
        public const int ERROR_C_EXCEPTION			= 99998;		// generic exception.
        public const int ERROR_C_OPERATION_FAILED	= 99997;		
        public const int ERROR_C_INVALID_ARGUMENT   = 99996;		

        // Error codes returned when invalid request or header values appear.
        public const int ERROR_C_INCOMPATIBLE_CLIENT			= 99995;
        public const int ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT = 99994;
        /// <summary>
        /// The low-level codes count down by one from 99999 to 99993. A new code here needs a value
        /// that is not already a table key, or building the table fails.
        /// </summary>
        public const int ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE   = 99993;

        //
        // Session related errors
        //
        public const int ERROR_C_SESSION_EXISTS				    = 11000;		
        /// <summary>
        /// 11001 has no constant and no table entry, so Lookup(11001) returns the generic
        /// unexpected-error text. The same applies to 12005 and to any other unlisted value.
        /// </summary>
        public const int ERROR_C_USER_NOSESSION_OWNERSHIP		= 11002;		
        public const int ERROR_C_NOSESSION					    = 11003;		
        public const int ERROR_C_SESSION_USER_PENDING			= 11004;		// waiting for access.
        public const int ERROR_C_SESSION_FINISHING              = 11005;        
        public const int ERROR_C_SESSION_ARCHIVED               = 11006;
        public const int ERROR_C_SESSION_USER_DENIED            = 11007;        
        public const int ERROR_C_SESSION_MAXATTENDEESLIMIT      = 11008;        
        public const int ERROR_C_SESSION_DELETED                = 11009;
        public const int ERROR_C_SESSION_INVALID                = 11010;
        public const int ERROR_C_SESSION_INCOMPATIBLE           = 11011;
        
        
        //
        // User related errors
        //
        public const int ERROR_C_USER_EXISTS				    = 12000;
        /// <summary>
        /// The exists code takes the block's round value, as in the session, attendee and document
        /// blocks.
        /// </summary>
        public const int ERROR_C_NOUSER						    = 12001;
        public const int ERROR_C_NOMATCH					    = 12002;		// user - bad email or password.
        public const int ERROR_C_RESTRICTED_USER_EXISTS		    = 12003;		// the invited user already exists.
        public const int ERROR_C_USER_EMAIL_VALIDATION_REQUIRED = 12004;		// validation of email required.
        public const int ERROR_C_USER_EMAILALREADYUSED          = 12006;        
        public const int ERROR_C_USER_NOTCLOSED                 = 12007;        
        public const int ERROR_C_USER_ACCOUNTSUSPENDED          = 12008;        
        public const int ERROR_C_USER_ACCOUNTCLOSED             = 12009;        
        public const int ERROR_C_USER_FOLLOW_CIRCULAR_ERROR     = 12010;
        public const int ERROR_C_USER_INVALID_TOKEN             = 12011;
        public const int ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED = 12012;       // Temporarily blocked because too many sign-in failures
        public const int ERROR_C_INVALID_PASSWORD                  = 12013;       // Password failed validation, maybe missing a digit, or not long enough
        public const int ERROR_C_INVALID_PASSWORD_RELAXED          = 12014;       // Password failed relaxed rules validation, maybe not long enough
        /// <summary>
        /// This is the last user code. A new code needs both a constant here and an entry in the
        /// user block of the table; without the entry, IsValidErrorCode returns false and Lookup
        /// falls back to the generic message.
        /// </summary>
        public const int ERROR_C_MISSING_DOMAIN_EMAIL              = 12015;
        //
        // Attendees
        //
        public const int ERROR_C_ATTENDEE_EXISTS				= 13000;		
        /// <summary>
        /// The attendee codes follow the exists-then-missing pattern at 13000 and 13001.
        /// </summary>
        public const int ERROR_C_NOATTENDEE						= 13001;		
	
        //
        // Document related errors
        //
        public const int ERROR_C_DOCUMENT_EXISTS					= 14000;		
        public const int ERROR_C_NODOCUMENT							= 14001;		
        /// <summary>
        /// This is separate from ERROR_C_NODOCUMENT. Its message says the document does not belong
        /// to the session, rather than that it is missing.
        /// </summary>
        public const int ERROR_C_DOCUMENT_SESSION_NOMATCH			= 14002;		

        //
        // Markup errors
        //
        public const int ERROR_C_NOMARKUP							= 15001;		
        public const int ERROR_C_MARKUP_NODOCUMENTOWNERSHIP			= 15002;		
        public const int ERROR_C_MARKUP_NODATA						= 15003;		
        /// <summary>
        /// Unlike the session, user and document blocks, the markup codes start at 15001 rather
        /// than at the round thousand.
        /// </summary>
        public const int ERROR_C_MARKUP_NOUSEROWNERSHIP				= 15004;		

        //
        // Markup Resource errors
        //
        public const int ERROR_C_PERMISSION_DENIED                  = 16000;
        /// <summary>
        /// Its table entry reuses the text of ERROR_C_NOMARKUP (15001), so the message alone does
        /// not show which of the two codes was returned. ERROR_C_PERMISSION_DENIED takes the
        /// block's round value, 16000.
        /// </summary>
        public const int ERROR_C_NOMARKUPRESOURCE					= 16001;		
        public const int ERROR_C_MARKUPRESOURCE_NODATA				= 16002;		
        public const int ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP		= 16003;		
        public const int ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP	= 16004;		

        // 
        // Email errors
        //
        public const int ERROR_C_NOEMAILTEMPLATE					= 17000;
        /// <summary>
        /// The two email codes are a whole thousand apart, at 17000 and 18000, rather than sharing
        /// one range.
        /// </summary>
        public const int ERROR_C_NOEMAIL							= 18000;

        //
        // Sequence errors
        //
        public const int ERROR_C_NOSEQUENCE							= 19001;
        public const int ERROR_C_SEQUENCE_NOUSEROWNERSHIP			= 19002;

        //
        // Trial
        //
        public const int ERROR_C_TRIAL_EXPIRED                      = 20000;

        // 
        // Group Errors
        //
        public const int ERROR_C_NOGROUP                            = 21000;
        /// <summary>
        /// The order is reversed here: the not-found code takes the round value 21000 and the
        /// exists code follows it. The session, user, attendee and document blocks put the exists
        /// code first.
        /// </summary>
        public const int ERROR_C_GROUP_EXISTS                       = 21001;

        //
        // Project related errors
        //
        public const int ERROR_C_NOPROJECT                          = 22000;
        public const int ERROR_C_PROJECT_INVALID_FOLDER             = 22001;
        public const int ERROR_C_PROJECT_INVALID_ITEM               = 22002;
        public const int ERROR_C_PROJECT_ITEM_LOCKED                = 22003;
        public const int ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER        = 22004;
        public const int ERROR_C_PROJECT_ITEM_DUPLICATE_NAME        = 22005;
        /// <summary>
        /// The project codes run without gaps from 22000 to 22006, and each has its own entry in
        /// the project block of the table.
        /// </summary>
        public const int ERROR_C_PROJECT_INSUFFICIENT_STORAGE       = 22006;

		//
		// Offline mode errors
		//
		public const int ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE          = 30000;
        /// <summary>
        /// ERROR_C_PROJECT_ITEM_PATH_TOO_LONG continues this block at 30002 despite its
        /// project-style name, and its table entry is in the offline block too.
        /// </summary>
        public const int ERROR_C_FIRST_TIME_SIGNIN_REQUIRED             = 30001;
        public const int ERROR_C_PROJECT_ITEM_PATH_TOO_LONG				= 30002;

        // 
        // ***** NOTE Do not add new codes under this comment!!! ***** 
        // 
        public const int ERROR_C_VALIDATED_EMAIL_REQUIRED = 803005;	// Set when marking an email address as 'in use' violates a database constraint.


        /// <summary>
        /// A code counts as valid when it is a key of the table, whatever its message.
        /// ERROR_C_PROJECT_ITEM_UPLOAD_FAILED gives 0 a key, so IsValidErrorCode(NoError) returns
        /// true. For -1 or 11001 it returns false.
        /// </summary>
        public static bool IsValidErrorCode(int pErrorCode)
		{
			// If building the table throws, for example on a duplicate key, this call fails with a
			// TypeInitializationException. Every later use of the class fails the same way.
			return Codes.ContainsKey(pErrorCode);
		}

		/// <summary>
		/// Looks up the message for the given error code.   If the 
		/// pErrorCode is not defined in the list (ie. it is not recognized) it will return a
		/// generic unexpected-error message.
		/// </summary>
		/// <param name="pErrorCode">int</param>
		/// <returns>string - the message.</returns>
		public static string Lookup(int pErrorCode)
		{
			// Checking membership first keeps unknown codes away from the indexer, which throws
			// KeyNotFoundException. For example, Lookup(22003) returns the locked-file text,
			// Lookup(0) returns the empty string stored for the upload code, and Lookup(-1)
			// reaches the fallback.
			if (IsValidErrorCode(pErrorCode))
				return Codes[pErrorCode].ErrorMessage;

            // The fallback is read from CoreLoc on every call, so it reflects the current text,
            // while the table messages stay as captured when the table was built.
            return Mirilix.Core.Localization.CoreLoc.Translated.ErrStrUnexpectedError;
		}
		
		/// <summary>
		/// The collection initializer calls Add for each pair, and Add throws on a key that is
		/// already present. Two constants sharing a value therefore cannot both have entries, and
		/// such a clash fails the whole table. Shared message text, as with 3002 and 11004, is
		/// allowed because only the keys must be unique.
		/// </summary>
		private static Dictionary<int, CErrorCode> Codes = new Dictionary<int, CErrorCode>
		{ 
            { ERROR_SEND_AND_WAIT_TIMEOUT,                  new CErrorCode(ERROR_SEND_AND_WAIT_TIMEOUT, "") },
			{ ERROR_CONNECTION_FAILED, 						new CErrorCode(ERROR_CONNECTION_FAILED, CoreLoc.Translated.StrUnableToConnect) },
            { ERROR_MISSING_CREDENTIALS,                    new CErrorCode(ERROR_MISSING_CREDENTIALS, "") },
			
            { ERROR_JOIN_PENDING_HOST_ONLINE,               new CErrorCode(ERROR_JOIN_PENDING_HOST_ONLINE, "") }, // Allowed to connect before being approved by host, check before adding string.
            { ERROR_JOIN_PENDING_HOST_OFFLINE,              new CErrorCode(ERROR_JOIN_PENDING_HOST_OFFLINE, CoreLoc.Translated.ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession) },

            { ERROR_C_SQL, 			                        new CErrorCode(ERROR_C_SQL,CoreLoc.Translated.ErrStrASQLErrorHasOccured) },
			{ ERROR_C_EXCEPTION, 	                        new CErrorCode(ERROR_C_EXCEPTION,CoreLoc.Translated.ErrStrAnUnknownErrorHasOccured) },
			{ ERROR_C_OPERATION_FAILED, 	                new CErrorCode(ERROR_C_OPERATION_FAILED,CoreLoc.Translated.ErrStrTheRequestedOperationFailed) },
            { ERROR_C_INVALID_ARGUMENT, 	                new CErrorCode(ERROR_C_INVALID_ARGUMENT,CoreLoc.Translated.ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid) },
            { ERROR_C_INCOMPATIBLE_CLIENT, 	                new CErrorCode(ERROR_C_INCOMPATIBLE_CLIENT,CoreLoc.Translated.ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware) },
            { ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT,       new CErrorCode(ERROR_C_SERVER_NOT_SUPPORTED_BY_CLIENT,CoreLoc.Translated.ErrStrServerNotSupportedByClient) },
            { ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE,         new CErrorCode(ERROR_C_ACTIVE_DIRECTORY_UNREACHABLE, CoreLoc.Translated.StrActiveDirectoryUnreachable) },

			//
			// Session related errors
			//
			{ ERROR_C_SESSION_EXISTS, 						new CErrorCode(ERROR_C_SESSION_EXISTS, CoreLoc.Translated.ErrStrCannotPerformStudioOperationTheSessionAlreadyExists) },
			{ ERROR_C_USER_NOSESSION_OWNERSHIP, 			new CErrorCode(ERROR_C_USER_NOSESSION_OWNERSHIP, CoreLoc.Translated.ErrStrCannotPerformStudioOperationUserIsNotTheSessionHost) },
			{ ERROR_C_NOSESSION, 							new CErrorCode(ERROR_C_NOSESSION, CoreLoc.Translated.ErrStrCannotPerformStudioOperationTheSessionDoesNotExist) },
			{ ERROR_C_SESSION_USER_PENDING, 				new CErrorCode(ERROR_C_SESSION_USER_PENDING, CoreLoc.Translated.ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession) },
            { ERROR_C_SESSION_FINISHING,                    new CErrorCode(ERROR_C_SESSION_FINISHING, CoreLoc.Translated.ErrStrTheHostIsFinishingTheSession) },
            { ERROR_C_SESSION_ARCHIVED, 		            new CErrorCode(ERROR_C_SESSION_ARCHIVED, CoreLoc.Translated.ErrStrTheSessionIsInactive) },
            { ERROR_C_SESSION_USER_DENIED, 		            new CErrorCode(ERROR_C_SESSION_USER_DENIED, CoreLoc.Translated.ErrStrYouDoNotHaveAccessToJoinTheSession) },
            { ERROR_C_SESSION_MAXATTENDEESLIMIT, 		    new CErrorCode(ERROR_C_SESSION_MAXATTENDEESLIMIT, CoreLoc.Translated.ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession) },
            { ERROR_C_SESSION_DELETED, 		                new CErrorCode(ERROR_C_SESSION_DELETED, CoreLoc.Translated.ErrStrTheSessionNoLongerExists) },
            { ERROR_C_SESSION_INVALID, 		                new CErrorCode(ERROR_C_SESSION_INVALID, CoreLoc.Translated.ErrStrTheSessionIsInvalid) },
            { ERROR_C_SESSION_INCOMPATIBLE, 		        new CErrorCode(ERROR_C_SESSION_INCOMPATIBLE, CoreLoc.Translated.ErrStrTheSessionDoesNotSupportTheRequestedOperation) },

			//
			// User related errors
			//
			{ ERROR_C_USER_EXISTS, 							new CErrorCode(ERROR_C_USER_EXISTS, CoreLoc.Translated.ErrStrCannotCreateAccountTheCredentialsAreAlreadyInUse) },
			{ ERROR_C_NOUSER, 								new CErrorCode(ERROR_C_NOUSER, CoreLoc.Translated.ErrStrTheAccountDoesNotExist) },
			{ ERROR_C_NOMATCH, 								new CErrorCode(ERROR_C_NOMATCH, CoreLoc.Translated.ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect) },
			{ ERROR_C_RESTRICTED_USER_EXISTS, 				new CErrorCode(ERROR_C_RESTRICTED_USER_EXISTS, CoreLoc.Translated.ErrStrTheAttendeeHasAlreadyBeenRestricted) },		// the invited user already exists.
			{ ERROR_C_USER_EMAIL_VALIDATION_REQUIRED, 		new CErrorCode(ERROR_C_USER_EMAIL_VALIDATION_REQUIRED, CoreLoc.Translated.ErrStrAValidatedEmailAddressIsRequiredToLogin) },		// validation of email required.
            { ERROR_C_USER_EMAILALREADYUSED, 		        new CErrorCode(ERROR_C_USER_EMAILALREADYUSED, CoreLoc.Translated.ErrStrCannotCreateAccountTheEmailAddressIsAlreadyInUse) },
            { ERROR_C_USER_NOTCLOSED, 		                new CErrorCode(ERROR_C_USER_NOTCLOSED, CoreLoc.Translated.ErrStrCannotRecoverAnAccountThatHasNotBeenClosed) },
            { ERROR_C_USER_ACCOUNTSUSPENDED, 		        new CErrorCode(ERROR_C_USER_ACCOUNTSUSPENDED, CoreLoc.Translated.ErrStrThisAccountHasBeenSuspended) },
            { ERROR_C_USER_ACCOUNTCLOSED, 		            new CErrorCode(ERROR_C_USER_ACCOUNTCLOSED, CoreLoc.Translated.ErrStrThisAccountHasBeenClosed) },
            { ERROR_C_USER_FOLLOW_CIRCULAR_ERROR,            new CErrorCode(ERROR_C_USER_FOLLOW_CIRCULAR_ERROR, CoreLoc.Translated.ErrStrCannotFollowSomeoneWhoIsAlreadyFollowingYou)},
            { ERROR_C_USER_INVALID_TOKEN,                    new CErrorCode(ERROR_C_USER_INVALID_TOKEN, CoreLoc.Translated.ErrStrTheCredentialsAreInvalid)},
            { ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED,      new CErrorCode(ERROR_C_USER_ACCOUNT_TEMPORARILY_BLOCKED, CoreLoc.Translated.StrUserAccountTemporarilyBlocked)},
            { ERROR_C_INVALID_PASSWORD,                      new CErrorCode(ERROR_C_INVALID_PASSWORD, CoreLoc.Translated.ErrStrInvalidPassword)},
            { ERROR_C_INVALID_PASSWORD_RELAXED,              new CErrorCode(ERROR_C_INVALID_PASSWORD_RELAXED, CoreLoc.Translated.ErrStrInvalidPasswordRelaxed)},
            { ERROR_C_MISSING_DOMAIN_EMAIL,                  new CErrorCode(ERROR_C_MISSING_DOMAIN_EMAIL, CoreLoc.Translated.ErrStrMissingDomainEmail)},

			//
			// Attendee related errors
			//
			{ ERROR_C_ATTENDEE_EXISTS, 						new CErrorCode(ERROR_C_ATTENDEE_EXISTS, CoreLoc.Translated.ErrStrAnAttendeeWithTheProvidedNameAlreadyExists) },
			{ ERROR_C_NOATTENDEE, 							new CErrorCode(ERROR_C_NOATTENDEE, CoreLoc.Translated.ErrStrTheAttendeeDoesNotExist) },		
	
			//
			// Document related errors
			//
			{ ERROR_C_DOCUMENT_EXISTS, 			            new CErrorCode(ERROR_C_DOCUMENT_EXISTS, CoreLoc.Translated.ErrStrTheDocumentAlreadyExists) },
			{ ERROR_C_NODOCUMENT, 			                new CErrorCode(ERROR_C_NODOCUMENT, CoreLoc.Translated.ErrStrTheDocumentDoesNotExist) },	
			{ ERROR_C_DOCUMENT_SESSION_NOMATCH, 			new CErrorCode(ERROR_C_DOCUMENT_SESSION_NOMATCH, CoreLoc.Translated.ErrStrTheDocumentDoesNotBelongToTheSession) },	

			//
			// Markup related errors
			//
			{ ERROR_C_NOMARKUP, 					        new CErrorCode(ERROR_C_NOMARKUP, CoreLoc.Translated.ErrStrTheMarkupDoesNotExist) },	
			{ ERROR_C_MARKUP_NODOCUMENTOWNERSHIP, 		    new CErrorCode(ERROR_C_MARKUP_NODOCUMENTOWNERSHIP, CoreLoc.Translated.ErrStrTheMarkupDoesNotBelongToTheDocument) },	
			{ ERROR_C_MARKUP_NODATA, 				        new CErrorCode(ERROR_C_MARKUP_NODATA, CoreLoc.Translated.ErrStrTheMarkupDataIsEmpty) },	
			{ ERROR_C_MARKUP_NOUSEROWNERSHIP, 			    new CErrorCode(ERROR_C_MARKUP_NOUSEROWNERSHIP, CoreLoc.Translated.ErrStrTheMarkupDoesNotBelongToTheAttendee) },	

			//
			// Markup Resource related errors
			//
            { ERROR_C_PERMISSION_DENIED,                    new CErrorCode(ERROR_C_PERMISSION_DENIED, CoreLoc.Translated.ErrStrPermissionDenied)},
            { ERROR_C_NOMARKUPRESOURCE, 				    new CErrorCode(ERROR_C_NOMARKUPRESOURCE, CoreLoc.Translated.ErrStrTheMarkupDoesNotExist) },	
			{ ERROR_C_MARKUPRESOURCE_NODATA, 			    new CErrorCode(ERROR_C_MARKUPRESOURCE_NODATA, CoreLoc.Translated.ErrStrTheMarkupResourceDataIsEmpty) },	
			{ ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP, 	    new CErrorCode(ERROR_C_MARKUPRESOURCE_NOUSEROWNERSHIP, CoreLoc.Translated.ErrStrTheMarkupResourceDoesNotBelongToAttendee) },	
			{ ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP,     new CErrorCode(ERROR_C_MARKUPRESOURCE_NOMARKUPOWNERSHIP, CoreLoc.Translated.ErrStrTheMarkupResourceDoesNotBelongToTheMarkup) },	

			// 
			// Email
			//
			{ ERROR_C_NOEMAILTEMPLATE, 					    new CErrorCode(ERROR_C_NOEMAILTEMPLATE, CoreLoc.Translated.ErrStrTheEmailTemplateDoesNotExist) },
			{ ERROR_C_NOEMAIL, 							    new CErrorCode(ERROR_C_NOEMAIL, CoreLoc.Translated.ErrStrTheEmailDoesNotExist) },

			//
			// Sequence related errors
			//
			{ ERROR_C_NOSEQUENCE, 					        new CErrorCode(ERROR_C_NOSEQUENCE, CoreLoc.Translated.ErrStrTheSequenceDoesNotExist) },

            { ERROR_C_SEQUENCE_NOUSEROWNERSHIP,             new CErrorCode(ERROR_C_SEQUENCE_NOUSEROWNERSHIP, CoreLoc.Translated.ErrStrTheSequenceDoesNotBelongToTheAttendee) },
            
			//
			// Trial Expired
			//
			{ ERROR_C_TRIAL_EXPIRED,                        new CErrorCode(ERROR_C_TRIAL_EXPIRED, CoreLoc.Translated.ErrStrTheMirilixStudioServerTrialHasExpired) },

            // 
			// Group Errors
            //
            { ERROR_C_NOGROUP,                              new CErrorCode(ERROR_C_NOGROUP, CoreLoc.Translated.ErrStrTheGroupDoesNotExist) },
            { ERROR_C_GROUP_EXISTS,                         new CErrorCode(ERROR_C_GROUP_EXISTS, CoreLoc.Translated.ErrStrAGroupWithThatNameAlreadyExists) },

			//
			// Project related errors
			//
			{ ERROR_C_NOPROJECT,					        new CErrorCode(ERROR_C_NOPROJECT, CoreLoc.Translated.ErrStrTheProjectDoesNotExist)},	
			{ ERROR_C_PROJECT_INVALID_FOLDER,				new CErrorCode(ERROR_C_PROJECT_INVALID_FOLDER, CoreLoc.Translated.ErrStrTheProjectDoesNotContainTheSpecifiedFolder)},	
			{ ERROR_C_PROJECT_INVALID_ITEM, 				new CErrorCode(ERROR_C_PROJECT_INVALID_ITEM, CoreLoc.Translated.ErrStrTheProjectDoesNotContainTheSpecifiedFile)},	
			{ ERROR_C_PROJECT_ITEM_LOCKED, 					new CErrorCode(ERROR_C_PROJECT_ITEM_LOCKED, CoreLoc.Translated.ErrStrTheProjectFileIsCurrentlyLockedForEditing)},	
			{ ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER,			new CErrorCode(ERROR_C_PROJECT_NOT_ITEM_LOCK_OWNER, CoreLoc.Translated.ErrStrYouDontCurrentlyHaveThisItemCheckedOut)},	
			{ ERROR_C_PROJECT_ITEM_DUPLICATE_NAME, 	        new CErrorCode(ERROR_C_PROJECT_ITEM_DUPLICATE_NAME, CoreLoc.Translated.ErrStrAProjectFileOrFolderByThatNameAlreadyExists)},	
			{ ERROR_C_PROJECT_INSUFFICIENT_STORAGE,			new CErrorCode(ERROR_C_PROJECT_INSUFFICIENT_STORAGE, CoreLoc.Translated.ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest)},	

			//
			// Offline mode errors
			//
			{ ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE,        new CErrorCode(ERROR_C_NOT_SUPPORTED_IN_OFFLINE_MODE, CoreLoc.Translated.ErrStrRequestIsNotSupportedInOfflineMode)},
            { ERROR_C_FIRST_TIME_SIGNIN_REQUIRED,           new CErrorCode(ERROR_C_FIRST_TIME_SIGNIN_REQUIRED, CoreLoc.Translated.ErrStrToWorkOfflineYouMustFirstSignInOnline)},
			{ ERROR_C_PROJECT_ITEM_PATH_TOO_LONG,           new CErrorCode(ERROR_C_PROJECT_ITEM_PATH_TOO_LONG, CoreLoc.Translated.ErrStrProjectItemPathTooLong)},
			{ ERROR_C_PROJECT_ITEM_UPLOAD_FAILED,           new CErrorCode(ERROR_C_PROJECT_ITEM_UPLOAD_FAILED, "")},

            // 
			// ***** NOTE Do not add new codes under this comment!!! ***** 
			// 
			{ ERROR_C_VALIDATED_EMAIL_REQUIRED,		new CErrorCode(ERROR_C_VALIDATED_EMAIL_REQUIRED, CoreLoc.Translated.StrOnceYouVerifyYourEmail) },
        };
    }

    /// <summary>
    /// An immutable pair of a code and its message. Each table entry repeats its key as ErrorCode,
    /// and Lookup reads only ErrorMessage.
    /// </summary>
    public class CErrorCode
    {
        /// <summary>
        /// Nothing checks that this equals the key it is stored under. The table keeps them equal
        /// by passing the same constant twice.
        /// </summary>
        public readonly int ErrorCode;
        /// <summary>
        /// This can be an empty string, as for codes 10, 30, 3001 and 0, and Lookup passes that
        /// empty text to the caller unchanged.
        /// </summary>
        public readonly string ErrorMessage;

        /// <summary>
        /// Stores both arguments as given, without validation. Both fields are readonly, so the
        /// pair cannot change after construction.
        /// </summary>
        public CErrorCode(int code, string message)
        {
            ErrorCode = code;
            ErrorMessage = message;
        }
    }
}
