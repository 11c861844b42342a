namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string ErrStrDigitalIDAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrDigitalIDAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrStrDigitalIDUnavailable {
            get {
                return ResourceManager.GetString("ErrStrDigitalIDUnavailable", resourceCulture);
            }
        }
        
        public static string ErrStrDMSOutputFolderNotAccessible {
            get {
                return ResourceManager.GetString("ErrStrDMSOutputFolderNotAccessible", resourceCulture);
            }
        }
        
        public static string ErrStrDocSecurityPreventsMarkups {
            get {
                return ResourceManager.GetString("ErrStrDocSecurityPreventsMarkups", resourceCulture);
            }
        }
        
        public static string ErrStrDrawingLogEmptyTitle {
            get {
                return ResourceManager.GetString("ErrStrDrawingLogEmptyTitle", resourceCulture);
            }
        }
        
        public static string ErrStrDriveNotReady {
            get {
                return ResourceManager.GetString("ErrStrDriveNotReady", resourceCulture);
            }
        }
        
        public static string ErrStrDuplicateCategory {
            get {
                return ResourceManager.GetString("ErrStrDuplicateCategory", resourceCulture);
            }
        }
        
        public static string ErrStrDuplicateCategoryFilter {
            get {
                return ResourceManager.GetString("ErrStrDuplicateCategoryFilter", resourceCulture);
            }
        }
        
        public static string ErrStrDuplicateColumnNames {
            get {
                return ResourceManager.GetString("ErrStrDuplicateColumnNames", resourceCulture);
            }
        }
        
        public static string ErrStrEditTextVerticalWritingMode {
            get {
                return ResourceManager.GetString("ErrStrEditTextVerticalWritingMode", resourceCulture);
            }
        }
        
        public static string ErrStrEmailIsRequired {
            get {
                return ResourceManager.GetString("ErrStrEmailIsRequired", resourceCulture);
            }
        }
        
        public static string ErrStrEmptyBCXFile {
            get {
                return ResourceManager.GetString("ErrStrEmptyBCXFile", resourceCulture);
            }
        }
        
        public static string ErrStrEmptyCategory {
            get {
                return ResourceManager.GetString("ErrStrEmptyCategory", resourceCulture);
            }
        }
        
        public static string ErrStrEmptyCategoryFilter {
            get {
                return ResourceManager.GetString("ErrStrEmptyCategoryFilter", resourceCulture);
            }
        }
        
        public static string ErrStrErrorChangingPassword {
            get {
                return ResourceManager.GetString("ErrStrErrorChangingPassword", resourceCulture);
            }
        }
        
        public static string ErrStrErrorExportingCertificate {
            get {
                return ResourceManager.GetString("ErrStrErrorExportingCertificate", resourceCulture);
            }
        }
        
        public static string ErrStrErrorImportingPreferencesWrongVersion {
            get {
                return ResourceManager.GetString("ErrStrErrorImportingPreferencesWrongVersion", resourceCulture);
            }
        }
        
        public static string ErrStrErrorLoadingDigitalIDs {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingDigitalIDs", resourceCulture);
            }
        }
        
        public static string ErrStrErrorLoadingDigitalIDs1 {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingDigitalIDs1", resourceCulture);
            }
        }
        
        public static string ErrStrErrorLoadingTrustedIDs {
            get {
                return ResourceManager.GetString("ErrStrErrorLoadingTrustedIDs", resourceCulture);
            }
        }
        
        public static string ErrStrErrorNoSealSelected {
            get {
                return ResourceManager.GetString("ErrStrErrorNoSealSelected", resourceCulture);
            }
        }
        
        public static string ErrStrErrorOnlyPDF {
            get {
                return ResourceManager.GetString("ErrStrErrorOnlyPDF", resourceCulture);
            }
        }
        
        public static string ErrStrErrorReport {
            get {
                return ResourceManager.GetString("ErrStrErrorReport", resourceCulture);
            }
        }
        
        public static string ErrStrExceptionExportingPreferences {
            get {
                return ResourceManager.GetString("ErrStrExceptionExportingPreferences", resourceCulture);
            }
        }
        
        public static string ErrStrExceptionImportingPreferences {
            get {
                return ResourceManager.GetString("ErrStrExceptionImportingPreferences", resourceCulture);
            }
        }
        
        public static string ErrStrExceptionOccuredCheckLog {
            get {
                return ResourceManager.GetString("ErrStrExceptionOccuredCheckLog", resourceCulture);
            }
        }
        
        public static string ErrStrExpectedTypeFound {
            get {
                return ResourceManager.GetString("ErrStrExpectedTypeFound", resourceCulture);
            }
        }
        
        public static string ErrStrExportValueCannotBeEmpty {
            get {
                return ResourceManager.GetString("ErrStrExportValueCannotBeEmpty", resourceCulture);
            }
        }
        
        public static string ErrStrExtractFailedOn {
            get {
                return ResourceManager.GetString("ErrStrExtractFailedOn", resourceCulture);
            }
        }
        
        public static string ErrStrFailedApplyLayeredPage {
            get {
                return ResourceManager.GetString("ErrStrFailedApplyLayeredPage", resourceCulture);
            }
        }
        
        public static string ErrStrFailedImageTransformation {
            get {
                return ResourceManager.GetString("ErrStrFailedImageTransformation", resourceCulture);
            }
        }
        
        public static string ErrStrFailedInsertPage {
            get {
                return ResourceManager.GetString("ErrStrFailedInsertPage", resourceCulture);
            }
        }
        
        public static string ErrStrFailedReplacePage {
            get {
                return ResourceManager.GetString("ErrStrFailedReplacePage", resourceCulture);
            }
        }
        
        public static string ErrStrFailedSaveOutputFile {
            get {
                return ResourceManager.GetString("ErrStrFailedSaveOutputFile", resourceCulture);
            }
        }
        
        public static string ErrStrFailedToCheckinFile {
            get {
                return ResourceManager.GetString("ErrStrFailedToCheckinFile", resourceCulture);
            }
        }
        
        public static string ErrStrFailedToCheckoutFile {
            get {
                return ResourceManager.GetString("ErrStrFailedToCheckoutFile", resourceCulture);
            }
        }
        
        public static string ErrStrFailedToDeleteProject {
            get {
                return ResourceManager.GetString("ErrStrFailedToDeleteProject", resourceCulture);
            }
        }
        
        public static string ErrStrFailedToOpenFiles {
            get {
                return ResourceManager.GetString("ErrStrFailedToOpenFiles", resourceCulture);
            }
        }
        
        public static string ErrStrFailedToReplacePages {
            get {
                return ResourceManager.GetString("ErrStrFailedToReplacePages", resourceCulture);
            }
        }
        
        public static string ErrStrFileDoesntExist {
            get {
                return ResourceManager.GetString("ErrStrFileDoesntExist", resourceCulture);
            }
        }
        
        public static string ErrStrFileExistsAndIsLocked {
            get {
                return ResourceManager.GetString("ErrStrFileExistsAndIsLocked", resourceCulture);
            }
        }
        
        public static string ErrStrFileIsNotInOfflineCache {
            get {
                return ResourceManager.GetString("ErrStrFileIsNotInOfflineCache", resourceCulture);
            }
        }
        
        public static string ErrStrFileModifiedByBatchCouldNotBeUploaded {
            get {
                return ResourceManager.GetString("ErrStrFileModifiedByBatchCouldNotBeUploaded", resourceCulture);
            }
        }
        
        public static string ErrStrFilenameContainsInvalidCharacters {
            get {
                return ResourceManager.GetString("ErrStrFilenameContainsInvalidCharacters", resourceCulture);
            }
        }
        
        public static string ErrStrFilenameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrFilenameIsRequired", resourceCulture);
            }
        }
        
        public static string ErrStrFileXHasBeenDeletedByAnotherUser {
            get {
                return ResourceManager.GetString("ErrStrFileXHasBeenDeletedByAnotherUser", resourceCulture);
            }
        }
        
        public static string ErrStrFileXHasBeenMovedByAnotherUser {
            get {
                return ResourceManager.GetString("ErrStrFileXHasBeenMovedByAnotherUser", resourceCulture);
            }
        }
        
        public static string ErrStrFileXIsAlreadyOpen {
            get {
                return ResourceManager.GetString("ErrStrFileXIsAlreadyOpen", resourceCulture);
            }
        }
        
        public static string ErrStrFileXIsCurrentlyLockedByAnotherProcess {
            get {
                return ResourceManager.GetString("ErrStrFileXIsCurrentlyLockedByAnotherProcess", resourceCulture);
            }
        }
        
        public static string ErrStrFilterNotSpecified {
            get {
                return ResourceManager.GetString("ErrStrFilterNotSpecified", resourceCulture);
            }
        }
        
        public static string ErrStrFilterUnitsNotSpecified {
            get {
                return ResourceManager.GetString("ErrStrFilterUnitsNotSpecified", resourceCulture);
            }
        }
        
        public static string ErrStrFolderContainsNoFormDataFiles {
            get {
                return ResourceManager.GetString("ErrStrFolderContainsNoFormDataFiles", resourceCulture);
            }
        }
        
        public static string ErrStrFolderContainsNoPDFFiles {
            get {
                return ResourceManager.GetString("ErrStrFolderContainsNoPDFFiles", resourceCulture);
            }
        }
        
        public static string ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity {
            get {
                return ResourceManager.GetString("ErrStrFollowingCouldNotBeProcessedDueToPDFSecurity", resourceCulture);
            }
        }
        
        public static string ErrStrImportError {
            get {
                return ResourceManager.GetString("ErrStrImportError", resourceCulture);
            }
        }
        
        public static string ErrStrInstalling {
            get {
                return ResourceManager.GetString("ErrStrInstalling", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidDirectory {
            get {
                return ResourceManager.GetString("ErrStrInvalidDirectory", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidImageInFile {
            get {
                return ResourceManager.GetString("ErrStrInvalidImageInFile", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidNumber {
            get {
                return ResourceManager.GetString("ErrStrInvalidNumber", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidPageCommitMarkups {
            get {
                return ResourceManager.GetString("ErrStrInvalidPageCommitMarkups", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidPageRange {
            get {
                return ResourceManager.GetString("ErrStrInvalidPageRange", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidPassword {
            get {
                return ResourceManager.GetString("ErrStrInvalidPassword", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidPasswordRelaxed {
            get {
                return ResourceManager.GetString("ErrStrInvalidPasswordRelaxed", resourceCulture);
            }
        }
        
        public static string ErrStrInvalidSequenceNumber {
            get {
                return ResourceManager.GetString("ErrStrInvalidSequenceNumber", resourceCulture);
            }
        }
        
        public static string ErrStrLayerNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrLayerNameCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrLoadBatchSummaryConfig {
            get {
                return ResourceManager.GetString("ErrStrLoadBatchSummaryConfig", resourceCulture);
            }
        }
        
        public static string ErrStrLoadMipProtDetailsFromCache {
            get {
                return ResourceManager.GetString("ErrStrLoadMipProtDetailsFromCache", resourceCulture);
            }
        }
        
        public static string ErrStrLoginSharePoint {
            get {
                return ResourceManager.GetString("ErrStrLoginSharePoint", resourceCulture);
            }
        }
        
        public static string ErrStrLoginSharePointBadSite {
            get {
                return ResourceManager.GetString("ErrStrLoginSharePointBadSite", resourceCulture);
            }
        }
        
        public static string ErrStrMarkupListRebuild {
            get {
                return ResourceManager.GetString("ErrStrMarkupListRebuild", resourceCulture);
            }
        }
        
        public static string ErrStrMinimumMustBeLessThanMaxmimum {
            get {
                return ResourceManager.GetString("ErrStrMinimumMustBeLessThanMaxmimum", resourceCulture);
            }
        }
        
        public static string ErrStrMissingDomainEmail {
            get {
                return ResourceManager.GetString("ErrStrMissingDomainEmail", resourceCulture);
            }
        }
        
        public static string ErrStrMissingSharePointLibrary {
            get {
                return ResourceManager.GetString("ErrStrMissingSharePointLibrary", resourceCulture);
            }
        }
        
        public static string ErrStrMissMatchedTagsFound {
            get {
                return ResourceManager.GetString("ErrStrMissMatchedTagsFound", resourceCulture);
            }
        }
        
        public static string ErrStrModelNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrModelNameCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrMustSpecifyMinOrMaxZoomFactor {
            get {
                return ResourceManager.GetString("ErrStrMustSpecifyMinOrMaxZoomFactor", resourceCulture);
            }
        }
        
        public static string ErrStrNameIsRequired {
            get {
                return ResourceManager.GetString("ErrStrNameIsRequired", resourceCulture);
            }
        }
        
        public static string ErrStrNoDataFoundToMerge {
            get {
                return ResourceManager.GetString("ErrStrNoDataFoundToMerge", resourceCulture);
            }
        }
        
        public static string ErrStrNoPageNumbered {
            get {
                return ResourceManager.GetString("ErrStrNoPageNumbered", resourceCulture);
            }
        }
        
        public static string ErrStrNoRedactionFilter {
            get {
                return ResourceManager.GetString("ErrStrNoRedactionFilter", resourceCulture);
            }
        }
        
        public static string ErrStrNoSearchTermsDefined {
            get {
                return ResourceManager.GetString("ErrStrNoSearchTermsDefined", resourceCulture);
            }
        }
        
        public static string ErrStrNoStampSelected {
            get {
                return ResourceManager.GetString("ErrStrNoStampSelected", resourceCulture);
            }
        }
        
        public static string ErrStrNotAllFilesCouldBeMovedAtThisTime {
            get {
                return ResourceManager.GetString("ErrStrNotAllFilesCouldBeMovedAtThisTime", resourceCulture);
            }
        }
        
        public static string ErrStrNoValidDocuments {
            get {
                return ResourceManager.GetString("ErrStrNoValidDocuments", resourceCulture);
            }
        }
        
        public static string ErrStrNoValidSharePointForBrowsing {
            get {
                return ResourceManager.GetString("ErrStrNoValidSharePointForBrowsing", resourceCulture);
            }
        }
        
        public static string ErrStrOCRModuleError {
            get {
                return ResourceManager.GetString("ErrStrOCRModuleError", resourceCulture);
            }
        }
        
        public static string ErrStrOCRModuleFailed {
            get {
                return ResourceManager.GetString("ErrStrOCRModuleFailed", resourceCulture);
            }
        }
        
        public static string ErrStrOCRModuleFailedToRespond {
            get {
                return ResourceManager.GetString("ErrStrOCRModuleFailedToRespond", resourceCulture);
            }
        }
        
        public static string ErrStrOCRModuleNotResponding {
            get {
                return ResourceManager.GetString("ErrStrOCRModuleNotResponding", resourceCulture);
            }
        }
        
        public static string ErrStrOfflineExpiration {
            get {
                return ResourceManager.GetString("ErrStrOfflineExpiration", resourceCulture);
            }
        }
        
        public static string ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid {
            get {
                return ResourceManager.GetString("ErrStrOneOrMoreOfTheRequestsArgumentsIsInvalid", resourceCulture);
            }
        }
        
        public static string ErrStrOnlySelfSignDigitalIDsCanBeDeleted {
            get {
                return ResourceManager.GetString("ErrStrOnlySelfSignDigitalIDsCanBeDeleted", resourceCulture);
            }
        }
        
        public static string ErrStrOpenPasswordMustBesetToLockTheDocument {
            get {
                return ResourceManager.GetString("ErrStrOpenPasswordMustBesetToLockTheDocument", resourceCulture);
            }
        }
        
        public static string ErrStrOpenPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("ErrStrOpenPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        public static string ErrStrPartWithNameXAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrPartWithNameXAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrStrPasswordConfirmation {
            get {
                return ResourceManager.GetString("ErrStrPasswordConfirmation", resourceCulture);
            }
        }
        
        public static string ErrStrPasswordMustHave5Characters {
            get {
                return ResourceManager.GetString("ErrStrPasswordMustHave5Characters", resourceCulture);
            }
        }
        
        public static string ErrStrPasswordRequiredPCKS12 {
            get {
                return ResourceManager.GetString("ErrStrPasswordRequiredPCKS12", resourceCulture);
            }
        }
        
        public static string ErrStrPathTooLong {
            get {
                return ResourceManager.GetString("ErrStrPathTooLong", resourceCulture);
            }
        }
        
        public static string ErrStrPermissionDenied {
            get {
                return ResourceManager.GetString("ErrStrPermissionDenied", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseAddAtLeastOneLine {
            get {
                return ResourceManager.GetString("ErrStrPleaseAddAtLeastOneLine", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseCheckSearchResult {
            get {
                return ResourceManager.GetString("ErrStrPleaseCheckSearchResult", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseCheckSearchResult1 {
            get {
                return ResourceManager.GetString("ErrStrPleaseCheckSearchResult1", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseCheckYourServerNameAndTryAgain {
            get {
                return ResourceManager.GetString("ErrStrPleaseCheckYourServerNameAndTryAgain", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseADestination {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseADestination", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseAHyperlink {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseAHyperlink", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseAnAction {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseAnAction", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseAnEmailTemplate {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseAnEmailTemplate", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseARectangleForSnapshotView {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseARectangleForSnapshotView", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseASpace {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseASpace", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseAStamp {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseAStamp", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseAValidFile {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseAValidFile", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseBCXFile {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseBCXFile", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseRectangleWithText {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseRectangleWithText", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseChooseReplacementText {
            get {
                return ResourceManager.GetString("ErrStrPleaseChooseReplacementText", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseCreateDigitalID {
            get {
                return ResourceManager.GetString("ErrStrPleaseCreateDigitalID", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseEnterAUsersEmailAddress {
            get {
                return ResourceManager.GetString("ErrStrPleaseEnterAUsersEmailAddress", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseLogIn {
            get {
                return ResourceManager.GetString("ErrStrPleaseLogIn", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseSelectDigitalID {
            get {
                return ResourceManager.GetString("ErrStrPleaseSelectDigitalID", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseSelectExistingDateField {
            get {
                return ResourceManager.GetString("ErrStrPleaseSelectExistingDateField", resourceCulture);
            }
        }
        
        public static string ErrStrPleaseSelectExistingSignature {
            get {
                return ResourceManager.GetString("ErrStrPleaseSelectExistingSignature", resourceCulture);
            }
        }
        
        public static string ErrStrProblemCompareBatchList {
            get {
                return ResourceManager.GetString("ErrStrProblemCompareBatchList", resourceCulture);
            }
        }
        
        public static string ErrStrProblemReopeningDoc {
            get {
                return ResourceManager.GetString("ErrStrProblemReopeningDoc", resourceCulture);
            }
        }
        
        public static string ErrStrProblemWritingFolder {
            get {
                return ResourceManager.GetString("ErrStrProblemWritingFolder", resourceCulture);
            }
        }
        
        public static string ErrStrProfileRequiresNewerVersion {
            get {
                return ResourceManager.GetString("ErrStrProfileRequiresNewerVersion", resourceCulture);
            }
        }
        
        public static string ErrStrProjectItemPathTooLong {
            get {
                return ResourceManager.GetString("ErrStrProjectItemPathTooLong", resourceCulture);
            }
        }
        
        public static string ErrStrProjectNoLongerExists {
            get {
                return ResourceManager.GetString("ErrStrProjectNoLongerExists", resourceCulture);
            }
        }
        
        public static string ErrStrReadingRecoveryFile {
            get {
                return ResourceManager.GetString("ErrStrReadingRecoveryFile", resourceCulture);
            }
        }
        
        public static string ErrStrRemoteFileCannotBeOpened {
            get {
                return ResourceManager.GetString("ErrStrRemoteFileCannotBeOpened", resourceCulture);
            }
        }
        
        public static string ErrStrReplacementTextMustBeDifferent {
            get {
                return ResourceManager.GetString("ErrStrReplacementTextMustBeDifferent", resourceCulture);
            }
        }
        
        public static string ErrStrReportPathInvalid {
            get {
                return ResourceManager.GetString("ErrStrReportPathInvalid", resourceCulture);
            }
        }
        
        public static string ErrStrRequestIsNotSupportedInOfflineMode {
            get {
                return ResourceManager.GetString("ErrStrRequestIsNotSupportedInOfflineMode", resourceCulture);
            }
        }
        
        public static string ErrStrRevuLimit {
            get {
                return ResourceManager.GetString("ErrStrRevuLimit", resourceCulture);
            }
        }
        
        public static string ErrStrSaveAsFailedOn {
            get {
                return ResourceManager.GetString("ErrStrSaveAsFailedOn", resourceCulture);
            }
        }
        
        public static string ErrStrScriptNoName {
            get {
                return ResourceManager.GetString("ErrStrScriptNoName", resourceCulture);
            }
        }
        
        public static string ErrStrSecureDocumentsCannotBeUsedAsTemplates {
            get {
                return ResourceManager.GetString("ErrStrSecureDocumentsCannotBeUsedAsTemplates", resourceCulture);
            }
        }
        
        public static string ErrStrSequenceAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrSequenceAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrStrServerNotSupportedByClient {
            get {
                return ResourceManager.GetString("ErrStrServerNotSupportedByClient", resourceCulture);
            }
        }
        
        public static string ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin {
            get {
                return ResourceManager.GetString("ErrStrSessionDocumentXDisconnectedFromProjectCantServerCheckin", resourceCulture);
            }
        }
        
        public static string ErrStrSessionFileLimitReached {
            get {
                return ResourceManager.GetString("ErrStrSessionFileLimitReached", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointCannotLocateFile {
            get {
                return ResourceManager.GetString("ErrStrSharePointCannotLocateFile", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointCannotSaveOverSelf {
            get {
                return ResourceManager.GetString("ErrStrSharePointCannotSaveOverSelf", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumInvalid {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumInvalid", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumOutOfRange {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumOutOfRange", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumTooHigh {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumTooHigh", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesNumTooLow {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesNumTooLow", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointDocPropertiesUpdateFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointDocPropertiesUpdateFailed", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointEmptyRequiredMetadata {
            get {
                return ResourceManager.GetString("ErrStrSharePointEmptyRequiredMetadata", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointFailedToDownload {
            get {
                return ResourceManager.GetString("ErrStrSharePointFailedToDownload", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointFileLockedByAnotherUser {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileLockedByAnotherUser", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointFileNotLocated {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileNotLocated", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointFileTooLarge {
            get {
                return ResourceManager.GetString("ErrStrSharePointFileTooLarge", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointFormattedDownloadFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointFormattedDownloadFailed", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointFormattedInvalidFolder {
            get {
                return ResourceManager.GetString("ErrStrSharePointFormattedInvalidFolder", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointInitTimeout {
            get {
                return ResourceManager.GetString("ErrStrSharePointInitTimeout", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointLookupDataUnavailable {
            get {
                return ResourceManager.GetString("ErrStrSharePointLookupDataUnavailable", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointMustSaveLocally {
            get {
                return ResourceManager.GetString("ErrStrSharePointMustSaveLocally", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointUploadFailed {
            get {
                return ResourceManager.GetString("ErrStrSharePointUploadFailed", resourceCulture);
            }
        }
        
        public static string ErrStrSharePointWrongSubSite {
            get {
                return ResourceManager.GetString("ErrStrSharePointWrongSubSite", resourceCulture);
            }
        }
        
        public static string ErrStrSignatureCertRevoked {
            get {
                return ResourceManager.GetString("ErrStrSignatureCertRevoked", resourceCulture);
            }
        }
        
        public static string ErrStrSkippedPriorError {
            get {
                return ResourceManager.GetString("ErrStrSkippedPriorError", resourceCulture);
            }
        }
        
        public static string ErrStrSlipSheetFailedCopyMarkups {
            get {
                return ResourceManager.GetString("ErrStrSlipSheetFailedCopyMarkups", resourceCulture);
            }
        }
        
        public static string ErrStrSomeInvitationsCouldNotBeSent {
            get {
                return ResourceManager.GetString("ErrStrSomeInvitationsCouldNotBeSent", resourceCulture);
            }
        }
        
        public static string ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved {
            get {
                return ResourceManager.GetString("ErrStrSomeWhitelistedServersCouldNotBeParsedTheyWillBeRemoved", resourceCulture);
            }
        }
        
        public static string ErrStrSpaceCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrSpaceCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrSpecifiedPathCannotBeMadeRelative {
            get {
                return ResourceManager.GetString("ErrStrSpecifiedPathCannotBeMadeRelative", resourceCulture);
            }
        }
        
        public static string ErrStrSpellingCouldNotFindMatchingCulture {
            get {
                return ResourceManager.GetString("ErrStrSpellingCouldNotFindMatchingCulture", resourceCulture);
            }
        }
        
        public static string ErrStrSpellingDictionaryAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrSpellingDictionaryAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrStrStampError {
            get {
                return ResourceManager.GetString("ErrStrStampError", resourceCulture);
            }
        }
        
        public static string ErrStrStampFileCorrupt {
            get {
                return ResourceManager.GetString("ErrStrStampFileCorrupt", resourceCulture);
            }
        }
        
        public static string ErrStrStampFileProtected {
            get {
                return ResourceManager.GetString("ErrStrStampFileProtected", resourceCulture);
            }
        }
        
        public static string ErrStrStaplerSignIntoRevu {
            get {
                return ResourceManager.GetString("ErrStrStaplerSignIntoRevu", resourceCulture);
            }
        }
        
        public static string ErrStrStateModelsMustHaveOneState {
            get {
                return ResourceManager.GetString("ErrStrStateModelsMustHaveOneState", resourceCulture);
            }
        }
        
        public static string ErrStrStateNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrStateNameCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrStateNameMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrStateNameMustBeUnique", resourceCulture);
            }
        }
        
        public static string ErrStrStudioMissingCredentials {
            get {
                return ResourceManager.GetString("ErrStrStudioMissingCredentials", resourceCulture);
            }
        }
        
        public static string ErrStrStudioSessionConnectionLost {
            get {
                return ResourceManager.GetString("ErrStrStudioSessionConnectionLost", resourceCulture);
            }
        }
        
        public static string ErrStrStudioSessionLostAccess {
            get {
                return ResourceManager.GetString("ErrStrStudioSessionLostAccess", resourceCulture);
            }
        }
        
        public static string ErrStrStudioSessionLostAccess1 {
            get {
                return ResourceManager.GetString("ErrStrStudioSessionLostAccess1", resourceCulture);
            }
        }
        
        public static string ErrStrSubjectNameContainsInvalidCharacters {
            get {
                return ResourceManager.GetString("ErrStrSubjectNameContainsInvalidCharacters", resourceCulture);
            }
        }
        
        public static string ErrStrTheAccountDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheAccountDoesNotExist", resourceCulture);
            }
        }
    }
}
