/*
 * Exposes a block of localized message strings as read-only instance properties of CoreLocBind.
 * Most are error texts; the rest are EULA, file description, Fit, FTP, image option, page range,
 * job option and JScript_IDS strings. Each getter forwards to the same-named member of
 * Properties.Resources on every read, so this class stores, caches and alters no text. Callers
 * need a CoreLocBind instance only to reach the properties, because no getter uses any instance
 * state. Two instances therefore return the same result for the same property at the same moment.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property below has this shape: a get accessor with no backing field that evaluates
        /// the matching Properties.Resources member each time it is read. Because nothing is
        /// cached, each read returns whatever Resources yields at that moment. With no set
        /// accessor, assigning to any of these from C# is a compile error.
        /// </summary>
        public string ErrStrSharePointMustSaveLocally
        {
            // The member named on Resources must exist there, so renaming or deleting that key
            // breaks this line at compile time. Renaming the property instead breaks only the
            // callers that name it, and callers that reach it through a string, such as
            // reflection, fail only at run time. A null from Resources is passed straight through,
            // and any exception propagates because nothing here catches it.
            get { return Properties.Resources.ErrStrSharePointMustSaveLocally; }
        }
        /// <summary>
        /// ErrStrSharePointUploadFailed and its neighbours take no arguments and do no formatting.
        /// If the stored text needs values inserted, the caller must do that after reading the
        /// property.
        /// </summary>
        public string ErrStrSharePointUploadFailed
        {
            get { return Properties.Resources.ErrStrSharePointUploadFailed; }
        }
        public string ErrStrSharePointWrongSubSite
        {
            get { return Properties.Resources.ErrStrSharePointWrongSubSite; }
        }
        /// <summary>
        /// Only the message is supplied here. No certificate or revocation check happens in this
        /// class, so editing this text changes what is returned, not whether the condition is
        /// detected.
        /// </summary>
        public string ErrStrSignatureCertRevoked
        {
            get { return Properties.Resources.ErrStrSignatureCertRevoked; }
        }
        public string ErrStrSkippedPriorError
        {
            get { return Properties.Resources.ErrStrSkippedPriorError; }
        }
        public string ErrStrSlipSheetFailedCopyMarkups
        {
            get { return Properties.Resources.ErrStrSlipSheetFailedCopyMarkups; }
        }
        /// <summary>
        /// ErrStrSomeInvitationsCouldNotBeSent and
        /// ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater further down read separate
        /// keys. This class sends nothing and does not choose between them; the caller reads
        /// whichever one it needs.
        /// </summary>
        public string ErrStrSomeInvitationsCouldNotBeSent
        {
            get { return Properties.Resources.ErrStrSomeInvitationsCouldNotBeSent; }
        }
        /// <summary>
        /// Nothing here parses or removes servers. The property returns the stored string, and any
        /// list handling happens in code that reads it.
        /// </summary>
        public string ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved
        {
            get { return Properties.Resources.ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved; }
        }
        /// <summary>
        /// Names such as ErrStrSpaceCannotBeBlank, ErrStrStateNameMustBeUnique and
        /// ErrStrTheAuthorCannotBeBlank state rules that this class never checks. Blank or
        /// duplicate input has to be rejected elsewhere; each of these getters only returns a
        /// string.
        /// </summary>
        public string ErrStrSpaceCannotBeBlank
        {
            get { return Properties.Resources.ErrStrSpaceCannotBeBlank; }
        }
        public string ErrStrSpecifiedPathCannotBeMadeRelative
        {
            get { return Properties.Resources.ErrStrSpecifiedPathCannotBeMadeRelative; }
        }
        /// <summary>
        /// No getter takes a culture argument. The text returned depends only on what
        /// Properties.Resources yields for this key when it is called, so any language choice is
        /// made outside these getters.
        /// </summary>
        public string ErrStrSpellingCouldNotFindMatchingCulture
        {
            get { return Properties.Resources.ErrStrSpellingCouldNotFindMatchingCulture; }
        }
        public string ErrStrSpellingDictionaryAlreadyExists
        {
            get { return Properties.Resources.ErrStrSpellingDictionaryAlreadyExists; }
        }
        /// <summary>
        /// ErrStrStampError, ErrStrStampFileCorrupt and ErrStrStampFileProtected are three separate
        /// keys, and reading one never touches the others. Their texts can therefore change
        /// independently without any change to this code.
        /// </summary>
        public string ErrStrStampError
        {
            get { return Properties.Resources.ErrStrStampError; }
        }
        public string ErrStrStampFileCorrupt
        {
            get { return Properties.Resources.ErrStrStampFileCorrupt; }
        }
        public string ErrStrStampFileProtected
        {
            get { return Properties.Resources.ErrStrStampFileProtected; }
        }
        /// <summary>
        /// The one-state requirement in this name is not enforced by the getter. It returns the
        /// same text whether or not any state model exists.
        /// </summary>
        public string ErrStrStateModelsMustHaveOneState
        {
            get { return Properties.Resources.ErrStrStateModelsMustHaveOneState; }
        }
        public string ErrStrStateNameCannotBeBlank
        {
            get { return Properties.Resources.ErrStrStateNameCannotBeBlank; }
        }
        public string ErrStrStateNameMustBeUnique
        {
            get { return Properties.Resources.ErrStrStateNameMustBeUnique; }
        }
        public string ErrStrStudioMissingCredentials
        {
            get { return Properties.Resources.ErrStrStudioMissingCredentials; }
        }
        public string ErrStrStudioSessionConnectionLost
        {
            get { return Properties.Resources.ErrStrStudioSessionConnectionLost; }
        }
        public string ErrStrStudioSessionLostAccess
        {
            get { return Properties.Resources.ErrStrStudioSessionLostAccess; }
        }
        /// <summary>
        /// ErrStrStudioSessionLostAccess1 reads its own key, distinct from
        /// ErrStrStudioSessionLostAccess. This class links the two in no way, so editing one entry
        /// leaves the other untouched. The same holds for ErrStrTheDocumentAlreadyExists1 and
        /// ErrStrTheDocumentAlreadyExists.
        /// </summary>
        public string ErrStrStudioSessionLostAccess1
        {
            get { return Properties.Resources.ErrStrStudioSessionLostAccess1; }
        }
        public string ErrStrSubjectNameContainsInvalidCharacters
        {
            get { return Properties.Resources.ErrStrSubjectNameContainsInvalidCharacters; }
        }
        public string ErrStrTheAccountDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheAccountDoesNotExist; }
        }
        public string ErrStrTheAttendeeDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheAttendeeDoesNotExist; }
        }
        public string ErrStrTheAttendeeHasAlreadyBeenRestricted
        {
            get { return Properties.Resources.ErrStrTheAttendeeHasAlreadyBeenRestricted; }
        }
        public string ErrStrTheAuthorCannotBeBlank
        {
            get { return Properties.Resources.ErrStrTheAuthorCannotBeBlank; }
        }
        public string ErrStrTheMirilixStudioServerTrialHasExpired
        {
            get { return Properties.Resources.ErrStrTheMirilixStudioServerTrialHasExpired; }
        }
        public string ErrStrTheChosenNameContainsInvalidCharacters
        {
            get { return Properties.Resources.ErrStrTheChosenNameContainsInvalidCharacters; }
        }
        public string ErrStrTheCredentialsAreInvalid
        {
            get { return Properties.Resources.ErrStrTheCredentialsAreInvalid; }
        }
        public string ErrStrTheDocumentAlreadyExists
        {
            get { return Properties.Resources.ErrStrTheDocumentAlreadyExists; }
        }
        public string ErrStrTheDocumentAlreadyExists1
        {
            get { return Properties.Resources.ErrStrTheDocumentAlreadyExists1; }
        }
        public string ErrStrTheDocumentDoesNotBelongToTheSession
        {
            get { return Properties.Resources.ErrStrTheDocumentDoesNotBelongToTheSession; }
        }
        public string ErrStrTheDocumentDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheDocumentDoesNotExist; }
        }
        /// <summary>
        /// The getter takes no input, so it returns the same text whichever credential was wrong.
        /// Nothing here tells the email case apart from the password case.
        /// </summary>
        public string ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect
        {
            get { return Properties.Resources.ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect; }
        }
        public string ErrStrTheEmailDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheEmailDoesNotExist; }
        }
        public string ErrStrTheEmailTemplateDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheEmailTemplateDoesNotExist; }
        }
        public string ErrStrTheGroupDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheGroupDoesNotExist; }
        }
        public string ErrStrTheHostIsFinishingTheSession
        {
            get { return Properties.Resources.ErrStrTheHostIsFinishingTheSession; }
        }
        public string ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession
        {
            get { return Properties.Resources.ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession; }
        }
        public string ErrStrTheLocalCopyOfFileIsMissing
        {
            get { return Properties.Resources.ErrStrTheLocalCopyOfFileIsMissing; }
        }
        /// <summary>
        /// The markup and markup-resource properties from here down each map to their own key. None
        /// of them inspects markup data, so empty or mismatched markup is detected elsewhere and
        /// this class only returns text.
        /// </summary>
        public string ErrStrTheMarkupDataIsEmpty
        {
            get { return Properties.Resources.ErrStrTheMarkupDataIsEmpty; }
        }
        public string ErrStrTheMarkupDoesNotBelongToTheAttendee
        {
            get { return Properties.Resources.ErrStrTheMarkupDoesNotBelongToTheAttendee; }
        }
        public string ErrStrTheMarkupDoesNotBelongToTheDocument
        {
            get { return Properties.Resources.ErrStrTheMarkupDoesNotBelongToTheDocument; }
        }
        public string ErrStrTheMarkupDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheMarkupDoesNotExist; }
        }
        public string ErrStrTheMarkupResourceDataIsEmpty
        {
            get { return Properties.Resources.ErrStrTheMarkupResourceDataIsEmpty; }
        }
        public string ErrStrTheMarkupResourceDoesNotBelongToAttendee
        {
            get { return Properties.Resources.ErrStrTheMarkupResourceDoesNotBelongToAttendee; }
        }
        public string ErrStrTheMarkupResourceDoesNotBelongToTheMarkup
        {
            get { return Properties.Resources.ErrStrTheMarkupResourceDoesNotBelongToTheMarkup; }
        }
        public string ErrStrTheMarkupResourceDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheMarkupResourceDoesNotExist; }
        }
        /// <summary>
        /// No attendee count or limit lives in this class, and the same applies to
        /// ErrStudioFileLimitExceeded and ErrStudioMarkupLimitExceeded below. Any maximum is
        /// defined wherever the check runs; these getters return only the message.
        /// </summary>
        public string ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession
        {
            get { return Properties.Resources.ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession; }
        }
        public string ErrStrTheNameCannotBeBlank
        {
            get { return Properties.Resources.ErrStrTheNameCannotBeBlank; }
        }
        public string ErrStrTheNameMustBeUnique
        {
            get { return Properties.Resources.ErrStrTheNameMustBeUnique; }
        }
        /// <summary>
        /// The X is part of this property and key exactly as written. The getter returns the stored
        /// text unchanged and applies no length threshold, so the caller decides which name lengths
        /// lead to reading it.
        /// </summary>
        public string ErrStrTheNameXIsTooLongPleaseTryAShorterName
        {
            get { return Properties.Resources.ErrStrTheNameXIsTooLongPleaseTryAShorterName; }
        }
        public string ErrStrTheProjectDoesNotContainTheSpecifiedFile
        {
            get { return Properties.Resources.ErrStrTheProjectDoesNotContainTheSpecifiedFile; }
        }
        public string ErrStrTheProjectDoesNotContainTheSpecifiedFolder
        {
            get { return Properties.Resources.ErrStrTheProjectDoesNotContainTheSpecifiedFolder; }
        }
        public string ErrStrTheProjectDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheProjectDoesNotExist; }
        }
        public string ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest
        {
            get { return Properties.Resources.ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest; }
        }
        public string ErrStrTheProjectFileIsCurrentlyLockedForEditing
        {
            get { return Properties.Resources.ErrStrTheProjectFileIsCurrentlyLockedForEditing; }
        }
        /// <summary>
        /// ErrStrTheProjectFileXHasAConflict and ErrStrTheProjectFileXHasAnOfflineEdit use the
        /// ErrStr prefix, while ErrTheProjectFileXHasAPendingChange further down uses Err. Code
        /// that builds a key from a prefix needs the exact form each one uses.
        /// </summary>
        public string ErrStrTheProjectFileXHasAConflict
        {
            get { return Properties.Resources.ErrStrTheProjectFileXHasAConflict; }
        }
        public string ErrStrTheProjectFileXHasAnOfflineEdit
        {
            get { return Properties.Resources.ErrStrTheProjectFileXHasAnOfflineEdit; }
        }
        public string ErrStrTheProjectOwnerCannotBeSpecified
        {
            get { return Properties.Resources.ErrStrTheProjectOwnerCannotBeSpecified; }
        }
        public string ErrStrTheRequestedOperationFailed
        {
            get { return Properties.Resources.ErrStrTheRequestedOperationFailed; }
        }
        public string ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater
        {
            get { return Properties.Resources.ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater; }
        }
        public string ErrStrTheSequenceDoesNotBelongToTheAttendee
        {
            get { return Properties.Resources.ErrStrTheSequenceDoesNotBelongToTheAttendee; }
        }
        public string ErrStrTheSequenceDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheSequenceDoesNotExist; }
        }
        /// <summary>
        /// These session properties return fixed text per key and never look at a session object.
        /// Whether a session is inactive, invalid or gone is decided before one of them is read.
        /// </summary>
        public string ErrStrTheSessionDoesNotContainTheActiveDocument
        {
            get { return Properties.Resources.ErrStrTheSessionDoesNotContainTheActiveDocument; }
        }
        public string ErrStrTheSessionDoesNotSupportTheRequestedOperation
        {
            get { return Properties.Resources.ErrStrTheSessionDoesNotSupportTheRequestedOperation; }
        }
        public string ErrStrTheSessionHostCannotBeSpecified
        {
            get { return Properties.Resources.ErrStrTheSessionHostCannotBeSpecified; }
        }
        public string ErrStrTheSessionIsInactive
        {
            get { return Properties.Resources.ErrStrTheSessionIsInactive; }
        }
        public string ErrStrTheSessionIsInvalid
        {
            get { return Properties.Resources.ErrStrTheSessionIsInvalid; }
        }
        public string ErrStrTheSessionNoLongerExists
        {
            get { return Properties.Resources.ErrStrTheSessionNoLongerExists; }
        }
        public string ErrStrTheSubjectCannotBeBlank
        {
            get { return Properties.Resources.ErrStrTheSubjectCannotBeBlank; }
        }
        /// <summary>
        /// ErrStrTheTranslationServiceCouldNotBeReached and ErrStrTranslationRequiresNewVersion
        /// make no network or version call. Reading them can fail only if the Resources lookup
        /// itself throws, and nothing here would catch that.
        /// </summary>
        public string ErrStrTheTranslationServiceCouldNotBeReached
        {
            get { return Properties.Resources.ErrStrTheTranslationServiceCouldNotBeReached; }
        }
        public string ErrStrTheWorkingCopyForXDoesNotExist
        {
            get { return Properties.Resources.ErrStrTheWorkingCopyForXDoesNotExist; }
        }
        public string ErrStrThisAccountHasBeenClosed
        {
            get { return Properties.Resources.ErrStrThisAccountHasBeenClosed; }
        }
        public string ErrStrThisAccountHasBeenSuspended
        {
            get { return Properties.Resources.ErrStrThisAccountHasBeenSuspended; }
        }
        public string ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware
        {
            get { return Properties.Resources.ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware; }
        }
        public string ErrStrTitleIsRequired
        {
            get { return Properties.Resources.ErrStrTitleIsRequired; }
        }
        public string ErrStrTitleMustBeUnique
        {
            get { return Properties.Resources.ErrStrTitleMustBeUnique; }
        }
        /// <summary>
        /// ErrStrToWorkOfflineYouMustFirstSignInOnline and ErrStrWorkOfflineNoCacheProjectException
        /// read separate keys, and neither checks sign-in state or a cache. Although the second
        /// name ends in Exception, it is a string property, not an exception type.
        /// </summary>
        public string ErrStrToWorkOfflineYouMustFirstSignInOnline
        {
            get { return Properties.Resources.ErrStrToWorkOfflineYouMustFirstSignInOnline; }
        }
        public string ErrStrTranslationRequiresNewVersion
        {
            get { return Properties.Resources.ErrStrTranslationRequiresNewVersion; }
        }
        public string ErrStrUnableAccessDrive
        {
            get { return Properties.Resources.ErrStrUnableAccessDrive; }
        }
        public string ErrStrUnableToCopyMarkupsTo3D
        {
            get { return Properties.Resources.ErrStrUnableToCopyMarkupsTo3D; }
        }
        public string ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong
        {
            get { return Properties.Resources.ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong; }
        }
        /// <summary>
        /// This getter takes no ID, so it cannot include one in its result. Any identifier the text
        /// should mention has to be added by the caller.
        /// </summary>
        public string ErrStrUnableToFindAProjectOrSessionByThatID
        {
            get { return Properties.Resources.ErrStrUnableToFindAProjectOrSessionByThatID; }
        }
        public string ErrStrUnableToMigrateData
        {
            get { return Properties.Resources.ErrStrUnableToMigrateData; }
        }
        public string ErrStrUnableToPerformCheckIn
        {
            get { return Properties.Resources.ErrStrUnableToPerformCheckIn; }
        }
        public string ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound
        {
            get { return Properties.Resources.ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound; }
        }
        public string ErrStrUnableToRevokeCheckout
        {
            get { return Properties.Resources.ErrStrUnableToRevokeCheckout; }
        }
        public string ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit
        {
            get { return Properties.Resources.ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit; }
        }
        public string ErrStrUnableToUndoCheckout
        {
            get { return Properties.Resources.ErrStrUnableToUndoCheckout; }
        }
        /// <summary>
        /// ErrStrUnexpectedError is an ordinary key like the rest. No exception details are
        /// attached, and reading it has no side effect.
        /// </summary>
        public string ErrStrUnexpectedError
        {
            get { return Properties.Resources.ErrStrUnexpectedError; }
        }
        public string ErrStrUserDoesNotExistInSession
        {
            get { return Properties.Resources.ErrStrUserDoesNotExistInSession; }
        }
        public string ErrStrVectorData
        {
            get { return Properties.Resources.ErrStrVectorData; }
        }
        public string ErrStrViewTooSmallToSplit
        {
            get { return Properties.Resources.ErrStrViewTooSmallToSplit; }
        }
        public string ErrStrWorkOfflineNoCacheProjectException
        {
            get { return Properties.Resources.ErrStrWorkOfflineNoCacheProjectException; }
        }
        public string ErrStrYouDoNotHaveAccessToJoinTheSession
        {
            get { return Properties.Resources.ErrStrYouDoNotHaveAccessToJoinTheSession; }
        }
        public string ErrStrYouDontCurrentlyHaveThisItemCheckedOut
        {
            get { return Properties.Resources.ErrStrYouDontCurrentlyHaveThisItemCheckedOut; }
        }
        public string ErrStrYouNoLongerHaveTheAbilityToManagePermissions
        {
            get { return Properties.Resources.ErrStrYouNoLongerHaveTheAbilityToManagePermissions; }
        }
        public string ErrStrYourConnectionToMirilixStudioHasBeenLost
        {
            get { return Properties.Resources.ErrStrYourConnectionToMirilixStudioHasBeenLost; }
        }
        /// <summary>
        /// From here the prefixes shift from ErrStr to ErrStudio, ErrThe, ErrThis, ErrTitle and
        /// ErrUnable. Each property still reads the identically spelled Resources key, so the
        /// prefix is part of the key on both sides and cannot be changed on only one side.
        /// </summary>
        public string ErrStudioFileLimitExceeded
        {
            get { return Properties.Resources.ErrStudioFileLimitExceeded; }
        }
        public string ErrStudioMarkupLimitExceeded
        {
            get { return Properties.Resources.ErrStudioMarkupLimitExceeded; }
        }
        /// <summary>
        /// ErrTheDestinationFileAlreadyExistsInTheCache and
        /// ErrTheDestinationFileXAlreadyExistsInTheCache are two keys, as are the two source-file
        /// keys below. Neither getter takes a file name, so the caller's choice of property alone
        /// decides which stored text comes back.
        /// </summary>
        public string ErrTheDestinationFileAlreadyExistsInTheCache
        {
            get { return Properties.Resources.ErrTheDestinationFileAlreadyExistsInTheCache; }
        }
        public string ErrTheDestinationFileXAlreadyExistsInTheCache
        {
            get { return Properties.Resources.ErrTheDestinationFileXAlreadyExistsInTheCache; }
        }
        public string ErrTheProjectFileXHasAPendingChange
        {
            get { return Properties.Resources.ErrTheProjectFileXHasAPendingChange; }
        }
        public string ErrTheRevisionIsNotAvailable
        {
            get { return Properties.Resources.ErrTheRevisionIsNotAvailable; }
        }
        public string ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument
        {
            get { return Properties.Resources.ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument; }
        }
        public string ErrTheSourceFileDoesNotExistInTheCache
        {
            get { return Properties.Resources.ErrTheSourceFileDoesNotExistInTheCache; }
        }
        public string ErrTheSourceFileXDoesNotExistInTheCache
        {
            get { return Properties.Resources.ErrTheSourceFileXDoesNotExistInTheCache; }
        }
        public string ErrThisFileWasModifiedByAUserAfterItsPendingChangeWasCreated
        {
            get { return Properties.Resources.ErrThisFileWasModifiedByAUserAfterItsPendingChangeWasCreated; }
        }
        /// <summary>
        /// The ErrTitle properties return strings in the same way. Nothing here pairs a title with
        /// a message, so matching ErrTitleFileReadonly with any other text is left to the caller.
        /// </summary>
        public string ErrTitleAddPageSizeError
        {
            get { return Properties.Resources.ErrTitleAddPageSizeError; }
        }
        public string ErrTitleAppendPrepend
        {
            get { return Properties.Resources.ErrTitleAppendPrepend; }
        }
        public string ErrTitleDeleteFormName
        {
            get { return Properties.Resources.ErrTitleDeleteFormName; }
        }
        public string ErrTitleDirNotFound
        {
            get { return Properties.Resources.ErrTitleDirNotFound; }
        }
        public string ErrTitleEditPageSizeError
        {
            get { return Properties.Resources.ErrTitleEditPageSizeError; }
        }
        public string ErrTitleFileAccessDeny
        {
            get { return Properties.Resources.ErrTitleFileAccessDeny; }
        }
        public string ErrTitleFileReadonly
        {
            get { return Properties.Resources.ErrTitleFileReadonly; }
        }
        public string ErrTitleFormError
        {
            get { return Properties.Resources.ErrTitleFormError; }
        }
        public string ErrTitleSaveForms
        {
            get { return Properties.Resources.ErrTitleSaveForms; }
        }
        public string ErrUnableToCreateAPendingChangeForThisFileBecauseAPendingChangeAlreadyExists
        {
            get { return Properties.Resources.ErrUnableToCreateAPendingChangeForThisFileBecauseAPendingChangeAlreadyExists; }
        }
        public string ErrUnableToEditXOffline
        {
            get { return Properties.Resources.ErrUnableToEditXOffline; }
        }
        /// <summary>
        /// EULAShort, EULAShortPlugin and EULAShortReader are three independent keys. This class
        /// does not pick between them; the caller decides which one to read.
        /// </summary>
        public string EULAShort
        {
            get { return Properties.Resources.EULAShort; }
        }
        public string EULAShortPlugin
        {
            get { return Properties.Resources.EULAShortPlugin; }
        }
        public string EULAShortReader
        {
            get { return Properties.Resources.EULAShortReader; }
        }
        /// <summary>
        /// The FileDescription and FileTypeDesc sets each cover twelve formats, but two suffixes
        /// differ between them: FileDescriptionJPG pairs with FileTypeDescJPEG, and
        /// FileDescriptionPS with FileTypeDescPostscript. Code that builds one name from the other
        /// by swapping the prefix, for example FileTypeDesc plus JPG, would find no such property.
        /// </summary>
        public string FileDescriptionBMP
        {
            get { return Properties.Resources.FileDescriptionBMP; }
        }
        public string FileDescriptionDWF
        {
            get { return Properties.Resources.FileDescriptionDWF; }
        }
        public string FileDescriptionEPS
        {
            get { return Properties.Resources.FileDescriptionEPS; }
        }
        public string FileDescriptionEXIF
        {
            get { return Properties.Resources.FileDescriptionEXIF; }
        }
        public string FileDescriptionGIF
        {
            get { return Properties.Resources.FileDescriptionGIF; }
        }
        public string FileDescriptionHPGL
        {
            get { return Properties.Resources.FileDescriptionHPGL; }
        }
        public string FileDescriptionJPG
        {
            get { return Properties.Resources.FileDescriptionJPG; }
        }
        public string FileDescriptionPCX
        {
            get { return Properties.Resources.FileDescriptionPCX; }
        }
        public string FileDescriptionPNG
        {
            get { return Properties.Resources.FileDescriptionPNG; }
        }
        public string FileDescriptionPNM
        {
            get { return Properties.Resources.FileDescriptionPNM; }
        }
        public string FileDescriptionPS
        {
            get { return Properties.Resources.FileDescriptionPS; }
        }
        public string FileDescriptionTIFF
        {
            get { return Properties.Resources.FileDescriptionTIFF; }
        }
        /// <summary>
        /// The FileTypeDesc getters read keys separate from the FileDescription ones, so the two
        /// texts for a format can differ. This class neither links nor compares them.
        /// </summary>
        public string FileTypeDescBMP
        {
            get { return Properties.Resources.FileTypeDescBMP; }
        }
        public string FileTypeDescDWF
        {
            get { return Properties.Resources.FileTypeDescDWF; }
        }
        public string FileTypeDescEPS
        {
            get { return Properties.Resources.FileTypeDescEPS; }
        }
        public string FileTypeDescEXIF
        {
            get { return Properties.Resources.FileTypeDescEXIF; }
        }
        public string FileTypeDescGIF
        {
            get { return Properties.Resources.FileTypeDescGIF; }
        }
        public string FileTypeDescHPGL
        {
            get { return Properties.Resources.FileTypeDescHPGL; }
        }
        public string FileTypeDescJPEG
        {
            get { return Properties.Resources.FileTypeDescJPEG; }
        }
        public string FileTypeDescPCX
        {
            get { return Properties.Resources.FileTypeDescPCX; }
        }
        public string FileTypeDescPNG
        {
            get { return Properties.Resources.FileTypeDescPNG; }
        }
        public string FileTypeDescPNM
        {
            get { return Properties.Resources.FileTypeDescPNM; }
        }
        public string FileTypeDescPostscript
        {
            get { return Properties.Resources.FileTypeDescPostscript; }
        }
        public string FileTypeDescTIFF
        {
            get { return Properties.Resources.FileTypeDescTIFF; }
        }
        /// <summary>
        /// FitBox, FitBoxHorizontal, FitBoxVertical and FitLocationAndZoom return strings only. No
        /// fit or zoom calculation happens here.
        /// </summary>
        public string FitBox
        {
            get { return Properties.Resources.FitBox; }
        }
        public string FitBoxHorizontal
        {
            get { return Properties.Resources.FitBoxHorizontal; }
        }
        public string FitBoxVertical
        {
            get { return Properties.Resources.FitBoxVertical; }
        }
        public string FitLocationAndZoom
        {
            get { return Properties.Resources.FitLocationAndZoom; }
        }
        public string FTPMsgAnonymous
        {
            get { return Properties.Resources.FTPMsgAnonymous; }
        }
        public string FTPMsgButtonText
        {
            get { return Properties.Resources.FTPMsgButtonText; }
        }
        /// <summary>
        /// FTPMsgEnterFTPPassword returns prompt text only; no password value passes through this
        /// class. FTPQuestionAreYouSurePermDelete and FTPQuestionAreYouSureYouWantToDelete below
        /// are separate keys, and each getter returns only its own.
        /// </summary>
        public string FTPMsgEnterFTPPassword
        {
            get { return Properties.Resources.FTPMsgEnterFTPPassword; }
        }
        public string FTPMsgServer
        {
            get { return Properties.Resources.FTPMsgServer; }
        }
        public string FTPQuestionAreYouSurePermDelete
        {
            get { return Properties.Resources.FTPQuestionAreYouSurePermDelete; }
        }
        public string FTPQuestionAreYouSureYouWantToDelete
        {
            get { return Properties.Resources.FTPQuestionAreYouSureYouWantToDelete; }
        }
        /// <summary>
        /// ImageDPI and JPEGQuality read strings from the resource table, not numbers. Nothing here
        /// parses, stores or limits a DPI or quality value.
        /// </summary>
        public string ImageDPI
        {
            get { return Properties.Resources.ImageDPI; }
        }
        public string InvalidFolderFileName
        {
            get { return Properties.Resources.InvalidFolderFileName; }
        }
        /// <summary>
        /// InvalidPageRanges only returns text. No page range is parsed or validated in this class,
        /// so the rules for a valid range live with the caller.
        /// </summary>
        public string InvalidPageRanges
        {
            get { return Properties.Resources.InvalidPageRanges; }
        }
        /// <summary>
        /// jobOptsCaption and jobOptsDescription begin in lower case, unlike their neighbours. C#
        /// names are case-sensitive, so a caller or string lookup spelled JobOptsCaption would not
        /// reach this property.
        /// </summary>
        public string jobOptsCaption
        {
            get { return Properties.Resources.jobOptsCaption; }
        }
        public string jobOptsDescription
        {
            get { return Properties.Resources.jobOptsDescription; }
        }
        public string JPEGQuality
        {
            get { return Properties.Resources.JPEGQuality; }
        }
        /// <summary>
        /// The JScript_IDS_ properties keep the upper-case, underscore-separated key names exactly,
        /// because each getter names its Resources member verbatim. JScript_IDS_INVALID_DATE and
        /// JScript_IDS_INVALID_DATE2 are separate keys, and nothing here links them.
        /// </summary>
        public string JScript_IDS_AM
        {
            get { return Properties.Resources.JScript_IDS_AM; }
        }
        public string JScript_IDS_GREATER_THAN
        {
            get { return Properties.Resources.JScript_IDS_GREATER_THAN; }
        }
        public string JScript_IDS_GT_AND_LT
        {
            get { return Properties.Resources.JScript_IDS_GT_AND_LT; }
        }
        public string JScript_IDS_INVALID_DATE
        {
            get { return Properties.Resources.JScript_IDS_INVALID_DATE; }
        }
        public string JScript_IDS_INVALID_DATE2
        {
            get { return Properties.Resources.JScript_IDS_INVALID_DATE2; }
        }
        public string JScript_IDS_INVALID_MONTH
        {
            get { return Properties.Resources.JScript_IDS_INVALID_MONTH; }
        }
        public string JScript_IDS_INVALID_VALUE
        {
            get { return Properties.Resources.JScript_IDS_INVALID_VALUE; }
        }
        /// <summary>
        /// JScript_IDS_LESS_THAN closes the block. Like JScript_IDS_GREATER_THAN and
        /// JScript_IDS_GT_AND_LT, it supplies text only, with no comparison or bounds held in this
        /// class. Any values to insert into the text must come from the caller.
        /// </summary>
        public string JScript_IDS_LESS_THAN
        {
            get { return Properties.Resources.JScript_IDS_LESS_THAN; }
        }
    }
}
