namespace Mirilix.Core.Localization
{

    public sealed partial class Translated
    {
        public string ErrStrDocSecurityPreventsMarkups
        {
            get
            {
                return Properties.Translated.Resources.ErrStrDocSecurityPreventsMarkups;
            }
        }
        public string ErrStrDrawingLogEmptyTitle
        {
            get
            {
                return Properties.Translated.Resources.ErrStrDrawingLogEmptyTitle;
            }
        }
        public string ErrStrDriveNotReady
        {
            get
            {
                return Properties.Translated.Resources.ErrStrDriveNotReady;
            }
        }
        public string ErrStrDuplicateCategory
        {
            get
            {
                return Properties.Translated.Resources.ErrStrDuplicateCategory;
            }
        }
        public string ErrStrDuplicateCategoryFilter
        {
            get
            {
                return Properties.Translated.Resources.ErrStrDuplicateCategoryFilter;
            }
        }
        public string ErrStrDuplicateColumnNames
        {
            get
            {
                return Properties.Translated.Resources.ErrStrDuplicateColumnNames;
            }
        }
        public string ErrStrEditTextVerticalWritingMode
        {
            get
            {
                return Properties.Translated.Resources.ErrStrEditTextVerticalWritingMode;
            }
        }
        public string ErrStrEmailIsRequired
        {
            get
            {
                return Properties.Translated.Resources.ErrStrEmailIsRequired;
            }
        }
        public string ErrStrEmptyBCXFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrEmptyBCXFile;
            }
        }
        public string ErrStrEmptyCategory
        {
            get
            {
                return Properties.Translated.Resources.ErrStrEmptyCategory;
            }
        }
        public string ErrStrEmptyCategoryFilter
        {
            get
            {
                return Properties.Translated.Resources.ErrStrEmptyCategoryFilter;
            }
        }
        public string ErrStrErrorChangingPassword
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorChangingPassword;
            }
        }
        public string ErrStrErrorExportingCertificate
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorExportingCertificate;
            }
        }
        public string ErrStrErrorImportingPreferencesWrongVersion
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorImportingPreferencesWrongVersion;
            }
        }
        public string ErrStrErrorLoadingDigitalIDs
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorLoadingDigitalIDs;
            }
        }
        public string ErrStrErrorLoadingDigitalIDs1
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorLoadingDigitalIDs1;
            }
        }
        public string ErrStrErrorLoadingTrustedIDs
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorLoadingTrustedIDs;
            }
        }
        public string ErrStrErrorNoSealSelected
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorNoSealSelected;
            }
        }
        public string ErrStrErrorOnlyPDF
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorOnlyPDF;
            }
        }
        public string ErrStrErrorReport
        {
            get
            {
                return Properties.Translated.Resources.ErrStrErrorReport;
            }
        }
        public string ErrStrExceptionExportingPreferences
        {
            get
            {
                return Properties.Translated.Resources.ErrStrExceptionExportingPreferences;
            }
        }
        public string ErrStrExceptionImportingPreferences
        {
            get
            {
                return Properties.Translated.Resources.ErrStrExceptionImportingPreferences;
            }
        }
        public string ErrStrExceptionOccuredCheckLog
        {
            get
            {
                return Properties.Translated.Resources.ErrStrExceptionOccuredCheckLog;
            }
        }
        public string ErrStrExpectedTypeFound
        {
            get
            {
                return Properties.Translated.Resources.ErrStrExpectedTypeFound;
            }
        }
        public string ErrStrExportValueCannotBeEmpty
        {
            get
            {
                return Properties.Translated.Resources.ErrStrExportValueCannotBeEmpty;
            }
        }
        public string ErrStrExtractFailedOn
        {
            get
            {
                return Properties.Translated.Resources.ErrStrExtractFailedOn;
            }
        }
        public string ErrStrFailedApplyLayeredPage
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedApplyLayeredPage;
            }
        }
        public string ErrStrFailedImageTransformation
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedImageTransformation;
            }
        }
        public string ErrStrFailedInsertPage
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedInsertPage;
            }
        }
        public string ErrStrFailedReplacePage
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedReplacePage;
            }
        }
        public string ErrStrFailedSaveOutputFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedSaveOutputFile;
            }
        }
        public string ErrStrFailedToCheckinFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedToCheckinFile;
            }
        }
        public string ErrStrFailedToCheckoutFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedToCheckoutFile;
            }
        }
        public string ErrStrFailedToDeleteProject
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedToDeleteProject;
            }
        }
        public string ErrStrFailedToOpenFiles
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedToOpenFiles;
            }
        }
        public string ErrStrFailedToReplacePages
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFailedToReplacePages;
            }
        }
        public string ErrStrFileDoesntExist
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileDoesntExist;
            }
        }
        public string ErrStrFileExistsAndIsLocked
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileExistsAndIsLocked;
            }
        }
        public string ErrStrFileIsNotInOfflineCache
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileIsNotInOfflineCache;
            }
        }
        public string ErrStrFileModifiedByBatchCouldNotBeUploaded
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileModifiedByBatchCouldNotBeUploaded;
            }
        }
        public string ErrStrFilenameContainsInvalidCharacters
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFilenameContainsInvalidCharacters;
            }
        }
        public string ErrStrFilenameIsRequired
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFilenameIsRequired;
            }
        }
        public string ErrStrFileXHasBeenDeletedByAnotherUser
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileXHasBeenDeletedByAnotherUser;
            }
        }
        public string ErrStrFileXHasBeenMovedByAnotherUser
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileXHasBeenMovedByAnotherUser;
            }
        }
        public string ErrStrFileXIsAlreadyOpen
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileXIsAlreadyOpen;
            }
        }
        public string ErrStrFileXIsCurrentlyLockedByAnotherProcess
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFileXIsCurrentlyLockedByAnotherProcess;
            }
        }
        public string ErrStrFilterNotSpecified
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFilterNotSpecified;
            }
        }
        public string ErrStrFilterUnitsNotSpecified
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFilterUnitsNotSpecified;
            }
        }
        public string ErrStrFolderContainsNoFormDataFiles
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFolderContainsNoFormDataFiles;
            }
        }
        public string ErrStrFolderContainsNoPDFFiles
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFolderContainsNoPDFFiles;
            }
        }
        public string ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity
        {
            get
            {
                return Properties.Translated.Resources.ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity;
            }
        }
        public string ErrStrImportError
        {
            get
            {
                return Properties.Translated.Resources.ErrStrImportError;
            }
        }
        public string ErrStrInstalling
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInstalling;
            }
        }
        public string ErrStrInvalidDirectory
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidDirectory;
            }
        }
        public string ErrStrInvalidNumber
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidNumber;
            }
        }
        public string ErrStrInvalidPageCommitMarkups
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidPageCommitMarkups;
            }
        }
        public string ErrStrInvalidPageRange
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidPageRange;
            }
        }
        public string ErrStrInvalidPassword
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidPassword;
            }
        }
        public string ErrStrInvalidPasswordRelaxed
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidPasswordRelaxed;
            }
        }
        public string ErrStrInvalidSequenceNumber
        {
            get
            {
                return Properties.Translated.Resources.ErrStrInvalidSequenceNumber;
            }
        }
        public string ErrStrLayerNameCannotBeBlank
        {
            get
            {
                return Properties.Translated.Resources.ErrStrLayerNameCannotBeBlank;
            }
        }
        public string ErrStrLoadBatchSummaryConfig
        {
            get
            {
                return Properties.Translated.Resources.ErrStrLoadBatchSummaryConfig;
            }
        }
        public string ErrStrLoginSharePoint
        {
            get
            {
                return Properties.Translated.Resources.ErrStrLoginSharePoint;
            }
        }
        public string ErrStrLoginSharePointBadSite
        {
            get
            {
                return Properties.Translated.Resources.ErrStrLoginSharePointBadSite;
            }
        }
        public string ErrStrMinimumMustBeLessThanMaxmimum
        {
            get
            {
                return Properties.Translated.Resources.ErrStrMinimumMustBeLessThanMaxmimum;
            }
        }
        public string ErrStrMissingDomainEmail
        {
            get
            {
                return Properties.Translated.Resources.ErrStrMissingDomainEmail;
            }
        }
        public string ErrStrMissingSharePointLibrary
        {
            get
            {
                return Properties.Translated.Resources.ErrStrMissingSharePointLibrary;
            }
        }
        public string ErrStrMissMatchedTagsFound
        {
            get
            {
                return Properties.Translated.Resources.ErrStrMissMatchedTagsFound;
            }
        }
        public string ErrStrModelNameCannotBeBlank
        {
            get
            {
                return Properties.Translated.Resources.ErrStrModelNameCannotBeBlank;
            }
        }
        public string ErrStrMustSpecifyMinOrMaxZoomFactor
        {
            get
            {
                return Properties.Translated.Resources.ErrStrMustSpecifyMinOrMaxZoomFactor;
            }
        }

        public string ErrStrNameIsRequired
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNameIsRequired;
            }
        }
        public string ErrStrNoDataFoundToMerge
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNoDataFoundToMerge;
            }
        }
        public string ErrStrNoPageNumbered
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNoPageNumbered;
            }
        }
        public string ErrStrNoRedactionFilter
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNoRedactionFilter;
            }
        }
        public string ErrStrNoSearchTermsDefined
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNoSearchTermsDefined;
            }
        }
        public string ErrStrNoStampSelected
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNoStampSelected;
            }
        }
        public string ErrStrNotAllFilesCouldBeMovedAtThisTime
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNotAllFilesCouldBeMovedAtThisTime;
            }
        }
        public string ErrStrNoValidSharePointForBrowsing
        {
            get
            {
                return Properties.Translated.Resources.ErrStrNoValidSharePointForBrowsing;
            }
        }
        public string ErrStrOCRModuleError
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOCRModuleError;
            }
        }
        public string ErrStrOCRModuleFailed
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOCRModuleFailed;
            }
        }
        public string ErrStrOCRModuleFailedToRespond
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOCRModuleFailedToRespond;
            }
        }
        public string ErrStrOCRModuleNotResponding
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOCRModuleNotResponding;
            }
        }
        public string ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid;
            }
        }
        public string ErrStrOnlySelfSignDigitalIDsCanBeDeleted
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOnlySelfSignDigitalIDsCanBeDeleted;
            }
        }
        public string ErrStrOpenPasswordMustBesetToLockTheDocument
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOpenPasswordMustBesetToLockTheDocument;
            }
        }
        public string ErrStrOpenPasswordsDoNotMatch
        {
            get
            {
                return Properties.Translated.Resources.ErrStrOpenPasswordsDoNotMatch;
            }
        }
        public string ErrStrPartWithNameXAlreadyExists
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPartWithNameXAlreadyExists;
            }
        }
        public string ErrStrPasswordConfirmation
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPasswordConfirmation;
            }
        }
        public string ErrStrPasswordMustHave5Characters
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPasswordMustHave5Characters;
            }
        }
        public string ErrStrPasswordRequiredPCKS12
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPasswordRequiredPCKS12;
            }
        }
        public string ErrStrPermissionDenied
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPermissionDenied;
            }
        }
        public string ErrStrPleaseAddAtLeastOneLine
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseAddAtLeastOneLine;
            }
        }
        public string ErrStrPleaseCheckSearchResult
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseCheckSearchResult;
            }
        }
        public string ErrStrPleaseCheckSearchResult1
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseCheckSearchResult1;
            }
        }
        public string ErrStrPleaseCheckYourServerNameAndTryAgain
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseCheckYourServerNameAndTryAgain;
            }
        }
        public string ErrStrPleaseChooseADestination
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseADestination;
            }
        }
        public string ErrStrPleaseChooseAHyperlink
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseAHyperlink;
            }
        }
        public string ErrStrPleaseChooseAnAction
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseAnAction;
            }
        }
        public string ErrStrPleaseChooseAnEmailTemplate
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseAnEmailTemplate;
            }
        }
        public string ErrStrPleaseChooseARectangleForSnapshotView
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseARectangleForSnapshotView;
            }
        }
        public string ErrStrPleaseChooseASpace
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseASpace;
            }
        }
        public string ErrStrPleaseChooseAStamp
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseAStamp;
            }
        }
        public string ErrStrPleaseChooseAValidFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseAValidFile;
            }
        }
        public string ErrStrPleaseChooseBCXFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseBCXFile;
            }
        }
        public string ErrStrPleaseChooseRectangleWithText
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseRectangleWithText;
            }
        }
        public string ErrStrPleaseChooseReplacementText
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseChooseReplacementText;
            }
        }
        public string ErrStrPleaseCreateDigitalID
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseCreateDigitalID;
            }
        }
        public string ErrStrPleaseEnterAUsersEmailAddress
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseEnterAUsersEmailAddress;
            }
        }
        public string ErrStrPleaseLogIn
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseLogIn;
            }
        }
        public string ErrStrPleaseSelectDigitalID
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseSelectDigitalID;
            }
        }
        public string ErrStrPleaseSelectExistingDateField
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseSelectExistingDateField;
            }
        }
        public string ErrStrPleaseSelectExistingSignature
        {
            get
            {
                return Properties.Translated.Resources.ErrStrPleaseSelectExistingSignature;
            }
        }
        public string ErrStrProblemCompareBatchList
        {
            get
            {
                return Properties.Translated.Resources.ErrStrProblemCompareBatchList;
            }
        }
        public string ErrStrProblemReopeningDoc
        {
            get
            {
                return Properties.Translated.Resources.ErrStrProblemReopeningDoc;
            }
        }
        public string ErrStrProblemWritingFolder
        {
            get
            {
                return Properties.Translated.Resources.ErrStrProblemWritingFolder;
            }
        }
        public string ErrStrProfileRequiresNewerVersion
        {
            get
            {
                return Properties.Translated.Resources.ErrStrProfileRequiresNewerVersion;
            }
        }
        public string ErrStrProjectItemPathTooLong
        {
            get
            {
                return Properties.Translated.Resources.ErrStrProjectItemPathTooLong;
            }
        }
        public string ErrStrReadingRecoveryFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrReadingRecoveryFile;
            }
        }
        public string ErrStrRemoteFileCannotBeOpened
        {
            get
            {
                return Properties.Translated.Resources.ErrStrRemoteFileCannotBeOpened;
            }
        }
        public string ErrStrReplacementTextMustBeDifferent
        {
            get
            {
                return Properties.Translated.Resources.ErrStrReplacementTextMustBeDifferent;
            }
        }
        public string ErrStrReportPathInvalid
        {
            get
            {
                return Properties.Translated.Resources.ErrStrReportPathInvalid;
            }
        }
        public string ErrStrRevuLimit
        {
            get
            {
                return Properties.Translated.Resources.ErrStrRevuLimit;
            }
        }
        public string ErrStrSaveAsFailedOn
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSaveAsFailedOn;
            }
        }
        public string ErrStrScriptNoName
        {
            get
            {
                return Properties.Translated.Resources.ErrStrScriptNoName;
            }
        }
        public string ErrStrSecureDocumentsCannotBeUsedAsTemplates
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSecureDocumentsCannotBeUsedAsTemplates;
            }
        }
        public string ErrStrSequenceAlreadyExists
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSequenceAlreadyExists;
            }
        }
        public string ErrStrServerNotSupportedByClient
        {
            get
            {
                return Properties.Translated.Resources.ErrStrServerNotSupportedByClient;
            }
        }
        public string ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin;
            }
        }
        public string ErrStrSessionFileLimitReached
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSessionFileLimitReached;
            }
        }
        public string ErrStrSharePointCannotLocateFile
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointCannotLocateFile;
            }
        }
        public string ErrStrSharePointCannotSaveOverSelf
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointCannotSaveOverSelf;
            }
        }
        public string ErrStrSharePointDocPropertiesNumInvalid
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointDocPropertiesNumInvalid;
            }
        }
        public string ErrStrSharePointDocPropertiesNumOutOfRange
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointDocPropertiesNumOutOfRange;
            }
        }
        public string ErrStrSharePointDocPropertiesNumTooHigh
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointDocPropertiesNumTooHigh;
            }
        }
        public string ErrStrSharePointDocPropertiesNumTooLow
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointDocPropertiesNumTooLow;
            }
        }
        public string ErrStrSharePointDocPropertiesUpdateFailed
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointDocPropertiesUpdateFailed;
            }
        }
        public string ErrStrSharePointEmptyRequiredMetadata
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointEmptyRequiredMetadata;
            }
        }
        public string ErrStrSharePointFailedToDownload
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointFailedToDownload;
            }
        }
        public string ErrStrSharePointFileLockedByAnotherUser
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointFileLockedByAnotherUser;
            }
        }
        public string ErrStrSharePointFileNotLocated
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointFileNotLocated;
            }
        }
        public string ErrStrSharePointFileTooLarge
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointFileTooLarge;
            }
        }
        public string ErrStrSharePointFormattedDownloadFailed
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointFormattedDownloadFailed;
            }
        }
        public string ErrStrSharePointFormattedInvalidFolder
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointFormattedInvalidFolder;
            }
        }
        public string ErrStrSharePointInitTimeout
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointInitTimeout;
            }
        }
        public string ErrStrSharePointLookupDataUnavailable
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointLookupDataUnavailable;
            }
        }
        public string ErrStrSharePointMustSaveLocally
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointMustSaveLocally;
            }
        }
        public string ErrStrSharePointUploadFailed
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointUploadFailed;
            }
        }
        public string ErrStrSharePointWrongSubSite
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSharePointWrongSubSite;
            }
        }
        public string ErrStrSignatureCertRevoked
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSignatureCertRevoked;
            }
        }
        public string ErrStrSkippedPriorError
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSkippedPriorError;
            }
        }
        public string ErrStrSlipSheetFailedCopyMarkups
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSlipSheetFailedCopyMarkups;
            }
        }
        public string ErrStrSomeInvitationsCouldNotBeSent
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSomeInvitationsCouldNotBeSent;
            }
        }
        public string ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved;
            }
        }
        public string ErrStrSpaceCannotBeBlank
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSpaceCannotBeBlank;
            }
        }
        public string ErrStrSpecifiedPathCannotBeMadeRelative
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSpecifiedPathCannotBeMadeRelative;
            }
        }
        public string ErrStrSpellingCouldNotFindMatchingCulture
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSpellingCouldNotFindMatchingCulture;
            }
        }
        public string ErrStrSpellingDictionaryAlreadyExists
        {
            get
            {
                return Properties.Translated.Resources.ErrStrSpellingDictionaryAlreadyExists;
            }
        }
        public string ErrStrStampError
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStampError;
            }
        }
        public string ErrStrStampFileCorrupt
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStampFileCorrupt;
            }
        }
        public string ErrStrStampFileProtected
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStampFileProtected;
            }
        }
        public string ErrStrStateModelsMustHaveOneState
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStateModelsMustHaveOneState;
            }
        }
        public string ErrStrStateNameCannotBeBlank
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStateNameCannotBeBlank;
            }
        }
        public string ErrStrStateNameMustBeUnique
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStateNameMustBeUnique;
            }
        }
        public string ErrStrStudioMissingCredentials
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStudioMissingCredentials;
            }
        }
        public string ErrStrStudioSessionConnectionLost
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStudioSessionConnectionLost;
            }
        }
        public string ErrStrStudioSessionLostAccess
        {
            get
            {
                return Properties.Translated.Resources.ErrStrStudioSessionLostAccess;
            }
        }

    }
}
