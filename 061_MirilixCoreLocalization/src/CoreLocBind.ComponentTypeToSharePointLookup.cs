/*
 * Exposes a block of localized error strings as read-only instance properties, each getter
 * returning the member of the same name on the Resources class from the imported Properties
 * namespace. No field, cache or shared state sits between them, so a read goes straight to
 * Resources and the caller sees whatever Resources yields at that moment. The properties run in
 * alphabetical order by name, ignoring case, from ErrStrChooseSelectAComponentType to
 * ErrStrSharePointLookupDataUnavailable, the two ends named in the file's path. No getter depends
 * on another, so they can be read in any order.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every getter in this block follows one pattern: read a member of Resources through the
        /// type name and return it unchanged. Nothing here touches instance state, so two
        /// CoreLocBind objects give the same text for the same property. The getter neither trims,
        /// formats nor substitutes a default, so a null or empty value from Resources reaches the
        /// caller as is.
        /// </summary>
        public string ErrStrChooseSelectAComponentType
        {
            // The member name after Resources must stay identical to the property name. If the
            // Resources member is renamed or removed, this line stops compiling; renaming only the
            // property breaks its callers instead.
            get { return Resources.ErrStrChooseSelectAComponentType; }
        }

        public string ErrStrCircularReference
        {
            get { return Resources.ErrStrCircularReference; }
        }

        public string ErrStrColumnNameIsRequired
        {
            get { return Resources.ErrStrColumnNameIsRequired; }
        }

        /// <summary>
        /// The ErrStrCompare entries sit together only because alphabetical order puts them there.
        /// Each is independent, and nothing in this class ties one comparison message to another or
        /// decides which one a caller should show.
        /// </summary>
        public string ErrStrCompareDocsCannotSaveAsRemote
        {
            get { return Resources.ErrStrCompareDocsCannotSaveAsRemote; }
        }

        public string ErrStrCompareDocumentCountsMismatch
        {
            get { return Resources.ErrStrCompareDocumentCountsMismatch; }
        }

        public string ErrStrCompareNullDoc
        {
            get { return Resources.ErrStrCompareNullDoc; }
        }

        public string ErrStrComparePageCountsMismatch
        {
            get { return Resources.ErrStrComparePageCountsMismatch; }
        }

        public string ErrStrCompareReportIllegalChars
        {
            get { return Resources.ErrStrCompareReportIllegalChars; }
        }

        public string ErrStrCompareReportNoTitle
        {
            get { return Resources.ErrStrCompareReportNoTitle; }
        }

        public string ErrStrCompareSubjectBlank
        {
            get { return Resources.ErrStrCompareSubjectBlank; }
        }

        public string ErrStrCompareSuffixBlank
        {
            get { return Resources.ErrStrCompareSuffixBlank; }
        }

        public string ErrStrCompareSuffixIllegal
        {
            get { return Resources.ErrStrCompareSuffixIllegal; }
        }

        /// <summary>
        /// ErrStrComparisonAborted follows ErrStrCompareSuffixIllegal because, after the shared
        /// "ErrStrCompar", the next letters are e and i, and e sorts first. A new entry goes
        /// wherever the same letter-by-letter comparison places it.
        /// </summary>
        public string ErrStrComparisonAborted
        {
            get { return Resources.ErrStrComparisonAborted; }
        }

        public string ErrStrComponentThatAdvancesLineRequired
        {
            get { return Resources.ErrStrComponentThatAdvancesLineRequired; }
        }

        /// <summary>
        /// No property in this block has a setter, so the text cannot be replaced through
        /// CoreLocBind. To change what a property returns, change the Resources member it reads.
        /// </summary>
        public string ErrStrCouldNotConnectToMirilixStudio
        {
            get { return Resources.ErrStrCouldNotConnectToMirilixStudio; }
        }

        public string ErrStrCouldNotFindFolder
        {
            get { return Resources.ErrStrCouldNotFindFolder; }
        }

        /// <summary>
        /// ErrStrCouldNotFindFolder and ErrStrCouldNotFindFolders are separate properties bound to
        /// separate Resources members. This class does not choose between the singular and plural
        /// name, so that choice rests with the caller.
        /// </summary>
        public string ErrStrCouldNotFindFolders
        {
            get { return Resources.ErrStrCouldNotFindFolders; }
        }

        public string ErrStrCouldNotInstallPrinter
        {
            get { return Resources.ErrStrCouldNotInstallPrinter; }
        }

        public string ErrStrCouldNotOpenFile
        {
            get { return Resources.ErrStrCouldNotOpenFile; }
        }

        /// <summary>
        /// ErrStrDefaultMustBeGreaterThanMinimum, ErrStrDefaultMustBeLessThanMaximum and, further
        /// down, ErrStrMinimumMustBeLessThanMaxmimum only return text. No value is compared
        /// anywhere in this class, so the caller has to run the check and then pick the matching
        /// property.
        /// </summary>
        public string ErrStrDefaultMustBeGreaterThanMinimum
        {
            get { return Resources.ErrStrDefaultMustBeGreaterThanMinimum; }
        }

        public string ErrStrDefaultMustBeLessThanMaximum
        {
            get { return Resources.ErrStrDefaultMustBeLessThanMaximum; }
        }

        public string ErrStrDestinationNameCannotBeBlank
        {
            get { return Resources.ErrStrDestinationNameCannotBeBlank; }
        }

        public string ErrStrDestinationNameMustBeUnique
        {
            get { return Resources.ErrStrDestinationNameMustBeUnique; }
        }

        /// <summary>
        /// The three ErrStrDevice getters are plain lookups with no knowledge of any device state.
        /// Reading one does not report, log or raise anything; it only returns the stored text.
        /// </summary>
        public string ErrStrDeviceFailed
        {
            get { return Resources.ErrStrDeviceFailed; }
        }

        public string ErrStrDeviceNotResponding
        {
            get { return Resources.ErrStrDeviceNotResponding; }
        }

        public string ErrStrDeviceUnavailable
        {
            get { return Resources.ErrStrDeviceUnavailable; }
        }

        public string ErrStrDigitalIDAlreadyExists
        {
            get { return Resources.ErrStrDigitalIDAlreadyExists; }
        }

        public string ErrStrDigitalIDUnavailable
        {
            get { return Resources.ErrStrDigitalIDUnavailable; }
        }

        /// <summary>
        /// ErrStrDMSOutputFolderNotAccessible comes after ErrStrDigitalIDUnavailable, which shows
        /// that the order ignores case. Compared as lower case, "dm" follows "di", whereas a
        /// case-sensitive ordinal sort would put the capital M (77) before the lowercase i (105).
        /// </summary>
        public string ErrStrDMSOutputFolderNotAccessible
        {
            get { return Resources.ErrStrDMSOutputFolderNotAccessible; }
        }

        public string ErrStrDocSecurityPreventsMarkups
        {
            get { return Resources.ErrStrDocSecurityPreventsMarkups; }
        }

        public string ErrStrDrawingLogEmptyTitle
        {
            get { return Resources.ErrStrDrawingLogEmptyTitle; }
        }

        public string ErrStrDriveNotReady
        {
            get { return Resources.ErrStrDriveNotReady; }
        }

        public string ErrStrDuplicateCategory
        {
            get { return Resources.ErrStrDuplicateCategory; }
        }

        public string ErrStrDuplicateCategoryFilter
        {
            get { return Resources.ErrStrDuplicateCategoryFilter; }
        }

        public string ErrStrEditTextVerticalWritingMode
        {
            get { return Resources.ErrStrEditTextVerticalWritingMode; }
        }

        public string ErrStrEmailIsRequired
        {
            get { return Resources.ErrStrEmailIsRequired; }
        }

        /// <summary>
        /// ErrStrEmptyBCXFile and ErrStrPleaseChooseBCXFile share part of their names but sit far
        /// apart, because the list is ordered by the whole name and not by topic. Searching by a
        /// name fragment is how related entries are found.
        /// </summary>
        public string ErrStrEmptyBCXFile
        {
            get { return Resources.ErrStrEmptyBCXFile; }
        }

        public string ErrStrEmptyCategory
        {
            get { return Resources.ErrStrEmptyCategory; }
        }

        public string ErrStrEmptyCategoryFilter
        {
            get { return Resources.ErrStrEmptyCategoryFilter; }
        }

        public string ErrStrErrorChangingPassword
        {
            get { return Resources.ErrStrErrorChangingPassword; }
        }

        public string ErrStrErrorExportingCertificate
        {
            get { return Resources.ErrStrErrorExportingCertificate; }
        }

        public string ErrStrErrorImportingPreferencesWrongVersion
        {
            get { return Resources.ErrStrErrorImportingPreferencesWrongVersion; }
        }

        public string ErrStrErrorLoadingDigitalIDs
        {
            get { return Resources.ErrStrErrorLoadingDigitalIDs; }
        }

        /// <summary>
        /// ErrStrErrorLoadingDigitalIDs1 is its own property reading its own Resources member and
        /// does not fall back to ErrStrErrorLoadingDigitalIDs. It sorts right after the plain name
        /// because that shorter name is a prefix of it.
        /// </summary>
        public string ErrStrErrorLoadingDigitalIDs1
        {
            get { return Resources.ErrStrErrorLoadingDigitalIDs1; }
        }

        public string ErrStrErrorLoadingTrustedIDs
        {
            get { return Resources.ErrStrErrorLoadingTrustedIDs; }
        }

        public string ErrStrErrorNoSealSelected
        {
            get { return Resources.ErrStrErrorNoSealSelected; }
        }

        public string ErrStrErrorOnlyPDF
        {
            get { return Resources.ErrStrErrorOnlyPDF; }
        }

        public string ErrStrErrorReport
        {
            get { return Resources.ErrStrErrorReport; }
        }

        public string ErrStrExceptionExportingPreferences
        {
            get { return Resources.ErrStrExceptionExportingPreferences; }
        }

        public string ErrStrExceptionImportingPreferences
        {
            get { return Resources.ErrStrExceptionImportingPreferences; }
        }

        public string ErrStrExceptionOccuredCheckLog
        {
            get { return Resources.ErrStrExceptionOccuredCheckLog; }
        }

        public string ErrStrExpectedTypeFound
        {
            get { return Resources.ErrStrExpectedTypeFound; }
        }

        public string ErrStrExportValueCannotBeEmpty
        {
            get { return Resources.ErrStrExportValueCannotBeEmpty; }
        }

        public string ErrStrExtractFailedOn
        {
            get { return Resources.ErrStrExtractFailedOn; }
        }

        /// <summary>
        /// In the ErrStrFailed run, the letters after the shared prefix decide the order: A, I, I,
        /// R, S, then T for the ErrStrFailedTo names, with ErrStrFailedImageTransformation before
        /// ErrStrFailedInsertPage because m precedes n. Keeping this order makes a duplicate easy
        /// to spot, and a duplicate property name in the class would not compile.
        /// </summary>
        public string ErrStrFailedApplyLayeredPage
        {
            get { return Resources.ErrStrFailedApplyLayeredPage; }
        }

        public string ErrStrFailedImageTransformation
        {
            get { return Resources.ErrStrFailedImageTransformation; }
        }

        public string ErrStrFailedInsertPage
        {
            get { return Resources.ErrStrFailedInsertPage; }
        }

        public string ErrStrFailedReplacePage
        {
            get { return Resources.ErrStrFailedReplacePage; }
        }

        public string ErrStrFailedSaveOutputFile
        {
            get { return Resources.ErrStrFailedSaveOutputFile; }
        }

        public string ErrStrFailedToCheckinFile
        {
            get { return Resources.ErrStrFailedToCheckinFile; }
        }

        public string ErrStrFailedToCheckoutFile
        {
            get { return Resources.ErrStrFailedToCheckoutFile; }
        }

        public string ErrStrFailedToDeleteProject
        {
            get { return Resources.ErrStrFailedToDeleteProject; }
        }

        public string ErrStrFailedToOpenFiles
        {
            get { return Resources.ErrStrFailedToOpenFiles; }
        }

        public string ErrStrFailedToReplacePages
        {
            get { return Resources.ErrStrFailedToReplacePages; }
        }

        public string ErrStrFavTitleBlank
        {
            get { return Resources.ErrStrFavTitleBlank; }
        }

        public string ErrStrFavUrlBlank
        {
            get { return Resources.ErrStrFavUrlBlank; }
        }

        public string ErrStrFileDoesntExist
        {
            get { return Resources.ErrStrFileDoesntExist; }
        }

        public string ErrStrFileExistsAndIsLocked
        {
            get { return Resources.ErrStrFileExistsAndIsLocked; }
        }

        public string ErrStrFileIsNotInOfflineCache
        {
            get { return Resources.ErrStrFileIsNotInOfflineCache; }
        }

        public string ErrStrFileModifiedByBatchCouldNotBeUploaded
        {
            get { return Resources.ErrStrFileModifiedByBatchCouldNotBeUploaded; }
        }

        /// <summary>
        /// ErrStrFilenameContainsInvalidCharacters lands between
        /// ErrStrFileModifiedByBatchCouldNotBeUploaded and ErrStrFileXHasBeenDeletedByAnotherUser.
        /// After "File", the letters M, n and X compare without case as m, n and x.
        /// </summary>
        public string ErrStrFilenameContainsInvalidCharacters
        {
            get { return Resources.ErrStrFilenameContainsInvalidCharacters; }
        }

        public string ErrStrFilenameIsRequired
        {
            get { return Resources.ErrStrFilenameIsRequired; }
        }

        public string ErrStrFileXHasBeenDeletedByAnotherUser
        {
            get { return Resources.ErrStrFileXHasBeenDeletedByAnotherUser; }
        }

        public string ErrStrFileXHasBeenMovedByAnotherUser
        {
            get { return Resources.ErrStrFileXHasBeenMovedByAnotherUser; }
        }

        public string ErrStrFileXIsAlreadyOpen
        {
            get { return Resources.ErrStrFileXIsAlreadyOpen; }
        }

        public string ErrStrFileXIsCurrentlyLockedByAnotherProcess
        {
            get { return Resources.ErrStrFileXIsCurrentlyLockedByAnotherProcess; }
        }

        public string ErrStrFilterNotSpecified
        {
            get { return Resources.ErrStrFilterNotSpecified; }
        }

        public string ErrStrFolderContainsNoFormDataFiles
        {
            get { return Resources.ErrStrFolderContainsNoFormDataFiles; }
        }

        public string ErrStrFolderContainsNoPDFFiles
        {
            get { return Resources.ErrStrFolderContainsNoPDFFiles; }
        }

        public string ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity
        {
            get { return Resources.ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity; }
        }

        /// <summary>
        /// Each getter adds no logic of its own, so any exception during a read can only come from
        /// Resources when its member is accessed.
        /// </summary>
        public string ErrStrImportError
        {
            get { return Resources.ErrStrImportError; }
        }

        public string ErrStrInstalling
        {
            get { return Resources.ErrStrInstalling; }
        }

        public string ErrStrInvalidDirectory
        {
            get { return Resources.ErrStrInvalidDirectory; }
        }

        public string ErrStrInvalidNumber
        {
            get { return Resources.ErrStrInvalidNumber; }
        }

        public string ErrStrInvalidPageCommitMarkups
        {
            get { return Resources.ErrStrInvalidPageCommitMarkups; }
        }

        public string ErrStrInvalidPageRange
        {
            get { return Resources.ErrStrInvalidPageRange; }
        }

        /// <summary>
        /// ErrStrInvalidPassword and ErrStrInvalidPasswordRelaxed are distinct entries. Nothing
        /// here decides which of the two applies, so the caller selects one.
        /// </summary>
        public string ErrStrInvalidPassword
        {
            get { return Resources.ErrStrInvalidPassword; }
        }

        public string ErrStrInvalidPasswordRelaxed
        {
            get { return Resources.ErrStrInvalidPasswordRelaxed; }
        }

        public string ErrStrInvalidSequenceNumber
        {
            get { return Resources.ErrStrInvalidSequenceNumber; }
        }

        public string ErrStrLayerNameCannotBeBlank
        {
            get { return Resources.ErrStrLayerNameCannotBeBlank; }
        }

        public string ErrStrLoadBatchSummaryConfig
        {
            get { return Resources.ErrStrLoadBatchSummaryConfig; }
        }

        /// <summary>
        /// ErrStrLoginSharePoint and ErrStrLoginSharePointBadSite read different Resources members.
        /// The longer name sorts second because the plain name is its prefix, the same rule that
        /// orders the names ending in 1.
        /// </summary>
        public string ErrStrLoginSharePoint
        {
            get { return Resources.ErrStrLoginSharePoint; }
        }

        public string ErrStrLoginSharePointBadSite
        {
            get { return Resources.ErrStrLoginSharePointBadSite; }
        }

        public string ErrStrMinimumMustBeLessThanMaxmimum
        {
            get { return Resources.ErrStrMinimumMustBeLessThanMaxmimum; }
        }

        public string ErrStrMissingDomainEmail
        {
            get { return Resources.ErrStrMissingDomainEmail; }
        }

        public string ErrStrMissingSharePointLibrary
        {
            get { return Resources.ErrStrMissingSharePointLibrary; }
        }

        public string ErrStrMissMatchedTagsFound
        {
            get { return Resources.ErrStrMissMatchedTagsFound; }
        }

        public string ErrStrModelNameCannotBeBlank
        {
            get { return Resources.ErrStrModelNameCannotBeBlank; }
        }

        public string ErrStrMustSpecifyMinOrMaxZoomFactor
        {
            get { return Resources.ErrStrMustSpecifyMinOrMaxZoomFactor; }
        }

        public string ErrStrNameIsRequired
        {
            get { return Resources.ErrStrNameIsRequired; }
        }

        public string ErrStrNoDataFoundToMerge
        {
            get { return Resources.ErrStrNoDataFoundToMerge; }
        }

        public string ErrStrNoPageNumbered
        {
            get { return Resources.ErrStrNoPageNumbered; }
        }

        public string ErrStrNoRedactionFilter
        {
            get { return Resources.ErrStrNoRedactionFilter; }
        }

        public string ErrStrNoSearchTermsDefined
        {
            get { return Resources.ErrStrNoSearchTermsDefined; }
        }

        public string ErrStrNoStampSelected
        {
            get { return Resources.ErrStrNoStampSelected; }
        }

        public string ErrStrNotAllFilesCouldBeMovedAtThisTime
        {
            get { return Resources.ErrStrNotAllFilesCouldBeMovedAtThisTime; }
        }

        public string ErrStrNoValidSharePointForBrowsing
        {
            get { return Resources.ErrStrNoValidSharePointForBrowsing; }
        }

        /// <summary>
        /// The four ErrStrOCRModule properties keep separate Resources members, so each can be
        /// translated or reworded on its own without affecting the others.
        /// </summary>
        public string ErrStrOCRModuleError
        {
            get { return Resources.ErrStrOCRModuleError; }
        }

        public string ErrStrOCRModuleFailed
        {
            get { return Resources.ErrStrOCRModuleFailed; }
        }

        public string ErrStrOCRModuleFailedToRespond
        {
            get { return Resources.ErrStrOCRModuleFailedToRespond; }
        }

        public string ErrStrOCRModuleNotResponding
        {
            get { return Resources.ErrStrOCRModuleNotResponding; }
        }

        public string ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid
        {
            get { return Resources.ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid; }
        }

        public string ErrStrOnlySelfSignDigitalIDsCanBeDeleted
        {
            get { return Resources.ErrStrOnlySelfSignDigitalIDsCanBeDeleted; }
        }

        public string ErrStrOpeningFileBusy
        {
            get { return Resources.ErrStrOpeningFileBusy; }
        }

        public string ErrStrOpenPasswordMustBesetToLockTheDocument
        {
            get { return Resources.ErrStrOpenPasswordMustBesetToLockTheDocument; }
        }

        public string ErrStrOpenPasswordsDoNotMatch
        {
            get { return Resources.ErrStrOpenPasswordsDoNotMatch; }
        }

        public string ErrStrPartWithNameXAlreadyExists
        {
            get { return Resources.ErrStrPartWithNameXAlreadyExists; }
        }

        public string ErrStrPasswordConfirmation
        {
            get { return Resources.ErrStrPasswordConfirmation; }
        }

        /// <summary>
        /// The 5 in ErrStrPasswordMustHave5Characters is only part of the identifier. No length is
        /// checked or stored in this class, so no code here ties a caller's length rule to this
        /// property.
        /// </summary>
        public string ErrStrPasswordMustHave5Characters
        {
            get { return Resources.ErrStrPasswordMustHave5Characters; }
        }

        public string ErrStrPasswordRequiredPCKS12
        {
            get { return Resources.ErrStrPasswordRequiredPCKS12; }
        }

        public string ErrStrPermissionDenied
        {
            get { return Resources.ErrStrPermissionDenied; }
        }

        public string ErrStrPleaseAddAtLeastOneLine
        {
            get { return Resources.ErrStrPleaseAddAtLeastOneLine; }
        }

        public string ErrStrPleaseCheckSearchResult
        {
            get { return Resources.ErrStrPleaseCheckSearchResult; }
        }

        /// <summary>
        /// ErrStrPleaseCheckSearchResult1 has no link to ErrStrPleaseCheckSearchResult beyond the
        /// shared prefix. Each reads a different member, and neither substitutes for the other when
        /// its value is empty.
        /// </summary>
        public string ErrStrPleaseCheckSearchResult1
        {
            get { return Resources.ErrStrPleaseCheckSearchResult1; }
        }

        public string ErrStrPleaseCheckYourServerNameAndTryAgain
        {
            get { return Resources.ErrStrPleaseCheckYourServerNameAndTryAgain; }
        }

        /// <summary>
        /// The ErrStrPleaseChoose entries run ADestination, AHyperlink, AnAction, AnEmailTemplate,
        /// ARectangleForSnapshotView, ASpace, AStamp, AValidFile, BCXFile. With case ignored, "an"
        /// sorts between "ah" and "ar", which is why the An forms sit inside the A forms.
        /// </summary>
        public string ErrStrPleaseChooseADestination
        {
            get { return Resources.ErrStrPleaseChooseADestination; }
        }

        public string ErrStrPleaseChooseAHyperlink
        {
            get { return Resources.ErrStrPleaseChooseAHyperlink; }
        }

        public string ErrStrPleaseChooseAnAction
        {
            get { return Resources.ErrStrPleaseChooseAnAction; }
        }

        public string ErrStrPleaseChooseAnEmailTemplate
        {
            get { return Resources.ErrStrPleaseChooseAnEmailTemplate; }
        }

        public string ErrStrPleaseChooseARectangleForSnapshotView
        {
            get { return Resources.ErrStrPleaseChooseARectangleForSnapshotView; }
        }

        public string ErrStrPleaseChooseASpace
        {
            get { return Resources.ErrStrPleaseChooseASpace; }
        }

        public string ErrStrPleaseChooseAStamp
        {
            get { return Resources.ErrStrPleaseChooseAStamp; }
        }

        public string ErrStrPleaseChooseAValidFile
        {
            get { return Resources.ErrStrPleaseChooseAValidFile; }
        }

        public string ErrStrPleaseChooseBCXFile
        {
            get { return Resources.ErrStrPleaseChooseBCXFile; }
        }

        public string ErrStrPleaseChooseRectangleWithText
        {
            get { return Resources.ErrStrPleaseChooseRectangleWithText; }
        }

        public string ErrStrPleaseChooseReplacementText
        {
            get { return Resources.ErrStrPleaseChooseReplacementText; }
        }

        public string ErrStrPleaseCreateDigitalID
        {
            get { return Resources.ErrStrPleaseCreateDigitalID; }
        }

        public string ErrStrPleaseEnterAUsersEmailAddress
        {
            get { return Resources.ErrStrPleaseEnterAUsersEmailAddress; }
        }

        public string ErrStrPleaseLogIn
        {
            get { return Resources.ErrStrPleaseLogIn; }
        }

        public string ErrStrPleaseSelectDigitalID
        {
            get { return Resources.ErrStrPleaseSelectDigitalID; }
        }

        public string ErrStrPleaseSelectExistingDateField
        {
            get { return Resources.ErrStrPleaseSelectExistingDateField; }
        }

        public string ErrStrPleaseSelectExistingSignature
        {
            get { return Resources.ErrStrPleaseSelectExistingSignature; }
        }

        public string ErrStrProblemCompareBatchList
        {
            get { return Resources.ErrStrProblemCompareBatchList; }
        }

        public string ErrStrProblemReopeningDoc
        {
            get { return Resources.ErrStrProblemReopeningDoc; }
        }

        public string ErrStrProblemWritingFolder
        {
            get { return Resources.ErrStrProblemWritingFolder; }
        }

        /// <summary>
        /// No version is read or compared here. ErrStrProfileRequiresNewerVersion only returns
        /// text, so whatever code detects the mismatch must pick this property itself.
        /// </summary>
        public string ErrStrProfileRequiresNewerVersion
        {
            get { return Resources.ErrStrProfileRequiresNewerVersion; }
        }

        public string ErrStrProjectItemPathTooLong
        {
            get { return Resources.ErrStrProjectItemPathTooLong; }
        }

        public string ErrStrReadingRecoveryFile
        {
            get { return Resources.ErrStrReadingRecoveryFile; }
        }

        public string ErrStrRemoteFileCannotBeOpened
        {
            get { return Resources.ErrStrRemoteFileCannotBeOpened; }
        }

        public string ErrStrReplacementTextMustBeDifferent
        {
            get { return Resources.ErrStrReplacementTextMustBeDifferent; }
        }

        public string ErrStrReportPathInvalid
        {
            get { return Resources.ErrStrReportPathInvalid; }
        }

        public string ErrStrRevuLimit
        {
            get { return Resources.ErrStrRevuLimit; }
        }

        public string ErrStrSaveAsFailedOn
        {
            get { return Resources.ErrStrSaveAsFailedOn; }
        }

        public string ErrStrScriptNoName
        {
            get { return Resources.ErrStrScriptNoName; }
        }

        public string ErrStrSecureDocumentsCannotBeUsedAsTemplates
        {
            get { return Resources.ErrStrSecureDocumentsCannotBeUsedAsTemplates; }
        }

        public string ErrStrSequenceAlreadyExists
        {
            get { return Resources.ErrStrSequenceAlreadyExists; }
        }

        public string ErrStrServerNotSupportedByClient
        {
            get { return Resources.ErrStrServerNotSupportedByClient; }
        }

        public string ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin
        {
            get { return Resources.ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin; }
        }

        /// <summary>
        /// ErrStrSessionFileLimitReached holds no limit and keeps no count. It is a lookup only, so
        /// it can be read any number of times without changing any state.
        /// </summary>
        public string ErrStrSessionFileLimitReached
        {
            get { return Resources.ErrStrSessionFileLimitReached; }
        }

        public string ErrStrSharePointCannotLocateFile
        {
            get { return Resources.ErrStrSharePointCannotLocateFile; }
        }

        public string ErrStrSharePointCannotSaveOverSelf
        {
            get { return Resources.ErrStrSharePointCannotSaveOverSelf; }
        }

        /// <summary>
        /// The ErrStrSharePointDocPropertiesNum group (Invalid, OutOfRange, TooHigh, TooLow)
        /// carries no bounds. Which one applies to a given number is decided outside these getters,
        /// which only hand back the stored text.
        /// </summary>
        public string ErrStrSharePointDocPropertiesNumInvalid
        {
            get { return Resources.ErrStrSharePointDocPropertiesNumInvalid; }
        }

        public string ErrStrSharePointDocPropertiesNumOutOfRange
        {
            get { return Resources.ErrStrSharePointDocPropertiesNumOutOfRange; }
        }

        public string ErrStrSharePointDocPropertiesNumTooHigh
        {
            get { return Resources.ErrStrSharePointDocPropertiesNumTooHigh; }
        }

        public string ErrStrSharePointDocPropertiesNumTooLow
        {
            get { return Resources.ErrStrSharePointDocPropertiesNumTooLow; }
        }

        public string ErrStrSharePointDocPropertiesUpdateFailed
        {
            get { return Resources.ErrStrSharePointDocPropertiesUpdateFailed; }
        }

        public string ErrStrSharePointEmptyRequiredMetadata
        {
            get { return Resources.ErrStrSharePointEmptyRequiredMetadata; }
        }

        public string ErrStrSharePointFailedToDownload
        {
            get { return Resources.ErrStrSharePointFailedToDownload; }
        }

        public string ErrStrSharePointFileLockedByAnotherUser
        {
            get { return Resources.ErrStrSharePointFileLockedByAnotherUser; }
        }

        public string ErrStrSharePointFileNotLocated
        {
            get { return Resources.ErrStrSharePointFileNotLocated; }
        }

        public string ErrStrSharePointFileTooLarge
        {
            get { return Resources.ErrStrSharePointFileTooLarge; }
        }

        public string ErrStrSharePointFormattedDownloadFailed
        {
            get { return Resources.ErrStrSharePointFormattedDownloadFailed; }
        }

        public string ErrStrSharePointFormattedInvalidFolder
        {
            get { return Resources.ErrStrSharePointFormattedInvalidFolder; }
        }

        public string ErrStrSharePointInitTimeout
        {
            get { return Resources.ErrStrSharePointInitTimeout; }
        }

        public string ErrStrSharePointInvalidSiteEntered
        {
            get { return Resources.ErrStrSharePointInvalidSiteEntered; }
        }

        /// <summary>
        /// ErrStrSharePointLookupDataUnavailable is the last name in this block. A new name that
        /// sorts after it falls outside the alphabetical span kept here, so placing it in this
        /// block would break the ordering the rest of the list follows.
        /// </summary>
        public string ErrStrSharePointLookupDataUnavailable
        {
            get { return Resources.ErrStrSharePointLookupDataUnavailable; }
        }
    }
}
