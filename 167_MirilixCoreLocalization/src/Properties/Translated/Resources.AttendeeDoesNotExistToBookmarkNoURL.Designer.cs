namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string ErrStrTheAttendeeDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheAttendeeDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheAttendeeHasAlreadyBeenRestricted {
            get {
                return ResourceManager.GetString("ErrStrTheAttendeeHasAlreadyBeenRestricted", resourceCulture);
            }
        }
        
        public static string ErrStrTheAuthorCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrTheAuthorCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrTheMirilixStudioServerTrialHasExpired {
            get {
                return ResourceManager.GetString("ErrStrTheMirilixStudioServerTrialHasExpired", resourceCulture);
            }
        }
        
        public static string ErrStrTheChosenNameContainsInvalidCharacters {
            get {
                return ResourceManager.GetString("ErrStrTheChosenNameContainsInvalidCharacters", resourceCulture);
            }
        }
        
        public static string ErrStrTheCredentialsAreInvalid {
            get {
                return ResourceManager.GetString("ErrStrTheCredentialsAreInvalid", resourceCulture);
            }
        }
        
        public static string ErrStrTheDocumentAlreadyExists {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrStrTheDocumentAlreadyExists1 {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentAlreadyExists1", resourceCulture);
            }
        }
        
        public static string ErrStrTheDocumentDoesNotBelongToTheSession {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentDoesNotBelongToTheSession", resourceCulture);
            }
        }
        
        public static string ErrStrTheDocumentDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheDocumentDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect {
            get {
                return ResourceManager.GetString("ErrStrTheEmailAddressOrPasswordProvidedIsIncorrect", resourceCulture);
            }
        }
        
        public static string ErrStrTheEmailDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheEmailDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheEmailTemplateDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheEmailTemplateDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheGroupDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheGroupDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheHostIsFinishingTheSession {
            get {
                return ResourceManager.GetString("ErrStrTheHostIsFinishingTheSession", resourceCulture);
            }
        }
        
        public static string ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession {
            get {
                return ResourceManager.GetString("ErrStrTheHostMustGrantYouAccessBeforeYouMayJoinTheRestrictedSession", resourceCulture);
            }
        }
        
        public static string ErrStrTheLocalCopyOfFileIsMissing {
            get {
                return ResourceManager.GetString("ErrStrTheLocalCopyOfFileIsMissing", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupDataIsEmpty {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDataIsEmpty", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupDoesNotBelongToTheAttendee {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDoesNotBelongToTheAttendee", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupDoesNotBelongToTheDocument {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDoesNotBelongToTheDocument", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupResourceDataIsEmpty {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDataIsEmpty", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupResourceDoesNotBelongToAttendee {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDoesNotBelongToAttendee", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupResourceDoesNotBelongToTheMarkup {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDoesNotBelongToTheMarkup", resourceCulture);
            }
        }
        
        public static string ErrStrTheMarkupResourceDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheMarkupResourceDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession {
            get {
                return ResourceManager.GetString("ErrStrTheMaximumNumberOfAllowedAttendeesHasBeenReachedForTheSession", resourceCulture);
            }
        }
        
        public static string ErrStrTheNameCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrTheNameCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrTheNameMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrTheNameMustBeUnique", resourceCulture);
            }
        }
        
        public static string ErrStrTheNameXIsTooLongPleaseTryAShorterName {
            get {
                return ResourceManager.GetString("ErrStrTheNameXIsTooLongPleaseTryAShorterName", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectDoesNotContainTheSpecifiedFile {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotContainTheSpecifiedFile", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectDoesNotContainTheSpecifiedFolder {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotContainTheSpecifiedFolder", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest {
            get {
                return ResourceManager.GetString("ErrStrTheProjectDoesNotHaveEnoughRemainingStorageSpaceToAcoomodateYourRequest", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectFileIsCurrentlyLockedForEditing {
            get {
                return ResourceManager.GetString("ErrStrTheProjectFileIsCurrentlyLockedForEditing", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectFileXHasAConflict {
            get {
                return ResourceManager.GetString("ErrStrTheProjectFileXHasAConflict", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectFileXHasAnOfflineEdit {
            get {
                return ResourceManager.GetString("ErrStrTheProjectFileXHasAnOfflineEdit", resourceCulture);
            }
        }
        
        public static string ErrStrTheProjectOwnerCannotBeSpecified {
            get {
                return ResourceManager.GetString("ErrStrTheProjectOwnerCannotBeSpecified", resourceCulture);
            }
        }
        
        public static string ErrStrTheRequestedOperationFailed {
            get {
                return ResourceManager.GetString("ErrStrTheRequestedOperationFailed", resourceCulture);
            }
        }
        
        public static string ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater {
            get {
                return ResourceManager.GetString("ErrStrThereWasAnErrorSendingInvitationsPleaseTryAgainLater", resourceCulture);
            }
        }
        
        public static string ErrStrTheSequenceDoesNotBelongToTheAttendee {
            get {
                return ResourceManager.GetString("ErrStrTheSequenceDoesNotBelongToTheAttendee", resourceCulture);
            }
        }
        
        public static string ErrStrTheSequenceDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheSequenceDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrTheSessionDoesNotContainTheActiveDocument {
            get {
                return ResourceManager.GetString("ErrStrTheSessionDoesNotContainTheActiveDocument", resourceCulture);
            }
        }
        
        public static string ErrStrTheSessionDoesNotSupportTheRequestedOperation {
            get {
                return ResourceManager.GetString("ErrStrTheSessionDoesNotSupportTheRequestedOperation", resourceCulture);
            }
        }
        
        public static string ErrStrTheSessionHostCannotBeSpecified {
            get {
                return ResourceManager.GetString("ErrStrTheSessionHostCannotBeSpecified", resourceCulture);
            }
        }
        
        public static string ErrStrTheSessionIsInactive {
            get {
                return ResourceManager.GetString("ErrStrTheSessionIsInactive", resourceCulture);
            }
        }
        
        public static string ErrStrTheSessionIsInvalid {
            get {
                return ResourceManager.GetString("ErrStrTheSessionIsInvalid", resourceCulture);
            }
        }
        
        public static string ErrStrTheSessionNoLongerExists {
            get {
                return ResourceManager.GetString("ErrStrTheSessionNoLongerExists", resourceCulture);
            }
        }
        
        public static string ErrStrTheSubjectCannotBeBlank {
            get {
                return ResourceManager.GetString("ErrStrTheSubjectCannotBeBlank", resourceCulture);
            }
        }
        
        public static string ErrStrTheTranslationServiceCouldNotBeReached {
            get {
                return ResourceManager.GetString("ErrStrTheTranslationServiceCouldNotBeReached", resourceCulture);
            }
        }
        
        public static string ErrStrTheWorkingCopyForXDoesNotExist {
            get {
                return ResourceManager.GetString("ErrStrTheWorkingCopyForXDoesNotExist", resourceCulture);
            }
        }
        
        public static string ErrStrThisAccountHasBeenClosed {
            get {
                return ResourceManager.GetString("ErrStrThisAccountHasBeenClosed", resourceCulture);
            }
        }
        
        public static string ErrStrThisAccountHasBeenSuspended {
            get {
                return ResourceManager.GetString("ErrStrThisAccountHasBeenSuspended", resourceCulture);
            }
        }
        
        public static string ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware {
            get {
                return ResourceManager.GetString("ErrStrThisRequestIsNotPermittedFromThisVersionOfYourClientSoftware", resourceCulture);
            }
        }
        
        public static string ErrStrTitleIsRequired {
            get {
                return ResourceManager.GetString("ErrStrTitleIsRequired", resourceCulture);
            }
        }
        
        public static string ErrStrTitleMustBeUnique {
            get {
                return ResourceManager.GetString("ErrStrTitleMustBeUnique", resourceCulture);
            }
        }
        
        public static string ErrStrToWorkOfflineYouMustFirstSignInOnline {
            get {
                return ResourceManager.GetString("ErrStrToWorkOfflineYouMustFirstSignInOnline", resourceCulture);
            }
        }
        
        public static string ErrStrTranslationRequiresNewVersion {
            get {
                return ResourceManager.GetString("ErrStrTranslationRequiresNewVersion", resourceCulture);
            }
        }
        
        public static string ErrStrUnableAccessDrive {
            get {
                return ResourceManager.GetString("ErrStrUnableAccessDrive", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToCopyMarkupsTo3D {
            get {
                return ResourceManager.GetString("ErrStrUnableToCopyMarkupsTo3D", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong {
            get {
                return ResourceManager.GetString("ErrStrUnableToCopyXBecauseTheDestinationNameIsTooLong", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToFindAProjectOrSessionByThatID {
            get {
                return ResourceManager.GetString("ErrStrUnableToFindAProjectOrSessionByThatID", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToMigrateData {
            get {
                return ResourceManager.GetString("ErrStrUnableToMigrateData", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToPerformCheckIn {
            get {
                return ResourceManager.GetString("ErrStrUnableToPerformCheckIn", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound {
            get {
                return ResourceManager.GetString("ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToRevokeCheckout {
            get {
                return ResourceManager.GetString("ErrStrUnableToRevokeCheckout", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit {
            get {
                return ResourceManager.GetString("ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToSaveMarkupsIntoX {
            get {
                return ResourceManager.GetString("ErrStrUnableToSaveMarkupsIntoX", resourceCulture);
            }
        }
        
        public static string ErrStrUnableToUndoCheckout {
            get {
                return ResourceManager.GetString("ErrStrUnableToUndoCheckout", resourceCulture);
            }
        }
        
        public static string ErrStrUnexpectedError {
            get {
                return ResourceManager.GetString("ErrStrUnexpectedError", resourceCulture);
            }
        }
        
        public static string ErrStrUploadTimeout {
            get {
                return ResourceManager.GetString("ErrStrUploadTimeout", resourceCulture);
            }
        }
        
        public static string ErrStrUserDoesNotExistInSession {
            get {
                return ResourceManager.GetString("ErrStrUserDoesNotExistInSession", resourceCulture);
            }
        }
        
        public static string ErrStrVectorData {
            get {
                return ResourceManager.GetString("ErrStrVectorData", resourceCulture);
            }
        }
        
        public static string ErrStrViewTooSmallToSplit {
            get {
                return ResourceManager.GetString("ErrStrViewTooSmallToSplit", resourceCulture);
            }
        }
        
        public static string ErrStrWorkOfflineNoCacheProjectException {
            get {
                return ResourceManager.GetString("ErrStrWorkOfflineNoCacheProjectException", resourceCulture);
            }
        }
        
        public static string ErrStrWorkOfflineNoCacheSessionException {
            get {
                return ResourceManager.GetString("ErrStrWorkOfflineNoCacheSessionException", resourceCulture);
            }
        }
        
        public static string ErrStrYouDoNotHaveAccessToJoinTheSession {
            get {
                return ResourceManager.GetString("ErrStrYouDoNotHaveAccessToJoinTheSession", resourceCulture);
            }
        }
        
        public static string ErrStrYouDontCurrentlyHaveThisItemCheckedOut {
            get {
                return ResourceManager.GetString("ErrStrYouDontCurrentlyHaveThisItemCheckedOut", resourceCulture);
            }
        }
        
        public static string ErrStrYouNoLongerHaveTheAbilityToManagePermissions {
            get {
                return ResourceManager.GetString("ErrStrYouNoLongerHaveTheAbilityToManagePermissions", resourceCulture);
            }
        }
        
        public static string ErrStrYourConnectionToMirilixStudioHasBeenLost {
            get {
                return ResourceManager.GetString("ErrStrYourConnectionToMirilixStudioHasBeenLost", resourceCulture);
            }
        }
        
        public static string ErrStudioFileLimitExceeded {
            get {
                return ResourceManager.GetString("ErrStudioFileLimitExceeded", resourceCulture);
            }
        }
        
        public static string ErrStudioMarkupLimitExceeded {
            get {
                return ResourceManager.GetString("ErrStudioMarkupLimitExceeded", resourceCulture);
            }
        }
        
        public static string ErrTempFolderAccessRequired {
            get {
                return ResourceManager.GetString("ErrTempFolderAccessRequired", resourceCulture);
            }
        }
        
        public static string ErrTheDestinationFileAlreadyExistsInTheCache {
            get {
                return ResourceManager.GetString("ErrTheDestinationFileAlreadyExistsInTheCache", resourceCulture);
            }
        }
        
        public static string ErrTheDestinationFileXAlreadyExistsInTheCache {
            get {
                return ResourceManager.GetString("ErrTheDestinationFileXAlreadyExistsInTheCache", resourceCulture);
            }
        }
        
        public static string ErrTheProjectFileXHasAPendingChange {
            get {
                return ResourceManager.GetString("ErrTheProjectFileXHasAPendingChange", resourceCulture);
            }
        }
        
        public static string ErrTheRevisionIsNotAvailable {
            get {
                return ResourceManager.GetString("ErrTheRevisionIsNotAvailable", resourceCulture);
            }
        }
        
        public static string ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument {
            get {
                return ResourceManager.GetString("ErrTheSessionDocumentXHasBeenDisconnectedFromItsSourceStudioProjectDocument", resourceCulture);
            }
        }
        
        public static string ErrTheSourceFileDoesNotExistInTheCache {
            get {
                return ResourceManager.GetString("ErrTheSourceFileDoesNotExistInTheCache", resourceCulture);
            }
        }
        
        public static string ErrTheSourceFileXDoesNotExistInTheCache {
            get {
                return ResourceManager.GetString("ErrTheSourceFileXDoesNotExistInTheCache", resourceCulture);
            }
        }
        
        public static string ErrThisFileWasModifiedByAUserAfterItsPendingChangeWasCreated {
            get {
                return ResourceManager.GetString("ErrThisFileWasModifiedByAUserAfterItsPendingChangeWasCreated", resourceCulture);
            }
        }
        
        public static string ErrTitleAddPageSizeError {
            get {
                return ResourceManager.GetString("ErrTitleAddPageSizeError", resourceCulture);
            }
        }
        
        public static string ErrTitleAppendPrepend {
            get {
                return ResourceManager.GetString("ErrTitleAppendPrepend", resourceCulture);
            }
        }
        
        public static string ErrTitleDeleteFormName {
            get {
                return ResourceManager.GetString("ErrTitleDeleteFormName", resourceCulture);
            }
        }
        
        public static string ErrTitleEditPageSizeError {
            get {
                return ResourceManager.GetString("ErrTitleEditPageSizeError", resourceCulture);
            }
        }
        
        public static string ErrTitleFileAccessDeny {
            get {
                return ResourceManager.GetString("ErrTitleFileAccessDeny", resourceCulture);
            }
        }
        
        public static string ErrTitleFileNameLength {
            get {
                return ResourceManager.GetString("ErrTitleFileNameLength", resourceCulture);
            }
        }
        
        public static string ErrTitleFileReadonly {
            get {
                return ResourceManager.GetString("ErrTitleFileReadonly", resourceCulture);
            }
        }
        
        public static string ErrTitleFormError {
            get {
                return ResourceManager.GetString("ErrTitleFormError", resourceCulture);
            }
        }
        
        public static string ErrTitleSaveForms {
            get {
                return ResourceManager.GetString("ErrTitleSaveForms", resourceCulture);
            }
        }
        
        public static string ErrUnableToCreateAPendingChangeForThisFileBecauseAPendingChangeAlreadyExists {
            get {
                return ResourceManager.GetString("ErrUnableToCreateAPendingChangeForThisFileBecauseAPendingChangeAlreadyExists", resourceCulture);
            }
        }
        
        public static string ErrUnableToEditXOffline {
            get {
                return ResourceManager.GetString("ErrUnableToEditXOffline", resourceCulture);
            }
        }
        
        public static string Estimator {
            get {
                return ResourceManager.GetString("Estimator", resourceCulture);
            }
        }
        
        public static string ExecutiveSlashDirector {
            get {
                return ResourceManager.GetString("ExecutiveSlashDirector", resourceCulture);
            }
        }
        
        public static string FieldPersonnel {
            get {
                return ResourceManager.GetString("FieldPersonnel", resourceCulture);
            }
        }
        
        public static string FileDescriptionBMP {
            get {
                return ResourceManager.GetString("FileDescriptionBMP", resourceCulture);
            }
        }
        
        public static string FileDescriptionDWF {
            get {
                return ResourceManager.GetString("FileDescriptionDWF", resourceCulture);
            }
        }
        
        public static string FileDescriptionEPS {
            get {
                return ResourceManager.GetString("FileDescriptionEPS", resourceCulture);
            }
        }
        
        public static string FileDescriptionEXIF {
            get {
                return ResourceManager.GetString("FileDescriptionEXIF", resourceCulture);
            }
        }
        
        public static string FileDescriptionGIF {
            get {
                return ResourceManager.GetString("FileDescriptionGIF", resourceCulture);
            }
        }
        
        public static string FileDescriptionHPGL {
            get {
                return ResourceManager.GetString("FileDescriptionHPGL", resourceCulture);
            }
        }
        
        public static string FileDescriptionJPG {
            get {
                return ResourceManager.GetString("FileDescriptionJPG", resourceCulture);
            }
        }
        
        public static string FileDescriptionPCX {
            get {
                return ResourceManager.GetString("FileDescriptionPCX", resourceCulture);
            }
        }
        
        public static string FileDescriptionPNG {
            get {
                return ResourceManager.GetString("FileDescriptionPNG", resourceCulture);
            }
        }
        
        public static string FileDescriptionPNM {
            get {
                return ResourceManager.GetString("FileDescriptionPNM", resourceCulture);
            }
        }
        
        public static string FileDescriptionPS {
            get {
                return ResourceManager.GetString("FileDescriptionPS", resourceCulture);
            }
        }
        
        public static string FileDescriptionTIFF {
            get {
                return ResourceManager.GetString("FileDescriptionTIFF", resourceCulture);
            }
        }
        
        public static string FileTypeDescBMP {
            get {
                return ResourceManager.GetString("FileTypeDescBMP", resourceCulture);
            }
        }
        
        public static string FileTypeDescDWF {
            get {
                return ResourceManager.GetString("FileTypeDescDWF", resourceCulture);
            }
        }
        
        public static string FileTypeDescEPS {
            get {
                return ResourceManager.GetString("FileTypeDescEPS", resourceCulture);
            }
        }
        
        public static string FileTypeDescEXIF {
            get {
                return ResourceManager.GetString("FileTypeDescEXIF", resourceCulture);
            }
        }
        
        public static string FileTypeDescGIF {
            get {
                return ResourceManager.GetString("FileTypeDescGIF", resourceCulture);
            }
        }
        
        public static string FileTypeDescHPGL {
            get {
                return ResourceManager.GetString("FileTypeDescHPGL", resourceCulture);
            }
        }
        
        public static string FileTypeDescJPEG {
            get {
                return ResourceManager.GetString("FileTypeDescJPEG", resourceCulture);
            }
        }
        
        public static string FileTypeDescPCX {
            get {
                return ResourceManager.GetString("FileTypeDescPCX", resourceCulture);
            }
        }
        
        public static string FileTypeDescPNG {
            get {
                return ResourceManager.GetString("FileTypeDescPNG", resourceCulture);
            }
        }
        
        public static string FileTypeDescPNM {
            get {
                return ResourceManager.GetString("FileTypeDescPNM", resourceCulture);
            }
        }
        
        public static string FileTypeDescPostscript {
            get {
                return ResourceManager.GetString("FileTypeDescPostscript", resourceCulture);
            }
        }
        
        public static string FileTypeDescTIFF {
            get {
                return ResourceManager.GetString("FileTypeDescTIFF", resourceCulture);
            }
        }
        
        public static string FilterBlank {
            get {
                return ResourceManager.GetString("FilterBlank", resourceCulture);
            }
        }
        
        public static string FilterConfigurationCreatedWithALaterVersionOfRevuWarning {
            get {
                return ResourceManager.GetString("FilterConfigurationCreatedWithALaterVersionOfRevuWarning", resourceCulture);
            }
        }
        
        public static string FilterConfigurationCreatedWithAnEarlierVersionOfRevuWarning {
            get {
                return ResourceManager.GetString("FilterConfigurationCreatedWithAnEarlierVersionOfRevuWarning", resourceCulture);
            }
        }
        
        public static string FilterHasDate {
            get {
                return ResourceManager.GetString("FilterHasDate", resourceCulture);
            }
        }
        
        public static string FitBox {
            get {
                return ResourceManager.GetString("FitBox", resourceCulture);
            }
        }
        
        public static string FitBoxHorizontal {
            get {
                return ResourceManager.GetString("FitBoxHorizontal", resourceCulture);
            }
        }
        
        public static string FitBoxVertical {
            get {
                return ResourceManager.GetString("FitBoxVertical", resourceCulture);
            }
        }
        
        public static string FitLocationAndZoom {
            get {
                return ResourceManager.GetString("FitLocationAndZoom", resourceCulture);
            }
        }
        
        public static string FTPMsgAnonymous {
            get {
                return ResourceManager.GetString("FTPMsgAnonymous", resourceCulture);
            }
        }
        
        public static string FTPMsgButtonText {
            get {
                return ResourceManager.GetString("FTPMsgButtonText", resourceCulture);
            }
        }
        
        public static string FTPMsgEnterFTPPassword {
            get {
                return ResourceManager.GetString("FTPMsgEnterFTPPassword", resourceCulture);
            }
        }
        
        public static string FTPMsgServer {
            get {
                return ResourceManager.GetString("FTPMsgServer", resourceCulture);
            }
        }
        
        public static string FTPQuestionAreYouSurePermDelete {
            get {
                return ResourceManager.GetString("FTPQuestionAreYouSurePermDelete", resourceCulture);
            }
        }
        
        public static string FTPQuestionAreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("FTPQuestionAreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        public static string GovernmentHypenFederal {
            get {
                return ResourceManager.GetString("GovernmentHypenFederal", resourceCulture);
            }
        }
        
        public static string GovernmentHyphenCityStateLocal {
            get {
                return ResourceManager.GetString("GovernmentHyphenCityStateLocal", resourceCulture);
            }
        }
        
        public static string HelpMakeRevuBetter {
            get {
                return ResourceManager.GetString("HelpMakeRevuBetter", resourceCulture);
            }
        }
        
        public static string ImageDPI {
            get {
                return ResourceManager.GetString("ImageDPI", resourceCulture);
            }
        }
        
        public static string Industry {
            get {
                return ResourceManager.GetString("Industry", resourceCulture);
            }
        }
        
        public static string InvalidFolderFileName {
            get {
                return ResourceManager.GetString("InvalidFolderFileName", resourceCulture);
            }
        }
        
        public static string InvalidPageRanges {
            get {
                return ResourceManager.GetString("InvalidPageRanges", resourceCulture);
            }
        }
        
        public static string ITManagerSlashTechnology {
            get {
                return ResourceManager.GetString("ITManagerSlashTechnology", resourceCulture);
            }
        }
        
        public static string jobOptsCaption {
            get {
                return ResourceManager.GetString("jobOptsCaption", resourceCulture);
            }
        }
        
        public static string jobOptsDescription {
            get {
                return ResourceManager.GetString("jobOptsDescription", resourceCulture);
            }
        }
        
        public static string JPEGQuality {
            get {
                return ResourceManager.GetString("JPEGQuality", resourceCulture);
            }
        }
        
        public static string JScript_IDS_GREATER_THAN {
            get {
                return ResourceManager.GetString("JScript_IDS_GREATER_THAN", resourceCulture);
            }
        }
        
        public static string JScript_IDS_GT_AND_LT {
            get {
                return ResourceManager.GetString("JScript_IDS_GT_AND_LT", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_DATE {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_DATE", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_DATE2 {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_DATE2", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_MONTH {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_MONTH", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_VALUE {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_VALUE", resourceCulture);
            }
        }
        
        public static string JScript_IDS_LESS_THAN {
            get {
                return ResourceManager.GetString("JScript_IDS_LESS_THAN", resourceCulture);
            }
        }
        
        public static string JScript_IDS_MONTH_INFO {
            get {
                return ResourceManager.GetString("JScript_IDS_MONTH_INFO", resourceCulture);
            }
        }
        
        public static string JScript_IDS_STARTUP_CONSOLE_MSG {
            get {
                return ResourceManager.GetString("JScript_IDS_STARTUP_CONSOLE_MSG", resourceCulture);
            }
        }
        
        public static string LegacyAuthenticationSettings {
            get {
                return ResourceManager.GetString("LegacyAuthenticationSettings", resourceCulture);
            }
        }
        
        public static string Manufacturing {
            get {
                return ResourceManager.GetString("Manufacturing", resourceCulture);
            }
        }
        
        public static string MarketingSlashSales {
            get {
                return ResourceManager.GetString("MarketingSlashSales", resourceCulture);
            }
        }
        
        public static string MenuBatch {
            get {
                return ResourceManager.GetString("MenuBatch", resourceCulture);
            }
        }
        
        public static string MenuChangeSettings {
            get {
                return ResourceManager.GetString("MenuChangeSettings", resourceCulture);
            }
        }
        
        public static string MenuCreatePDF {
            get {
                return ResourceManager.GetString("MenuCreatePDF", resourceCulture);
            }
        }
        
        public static string MenuMoreOptions {
            get {
                return ResourceManager.GetString("MenuMoreOptions", resourceCulture);
            }
        }
        
        public static string MenuSharePDF {
            get {
                return ResourceManager.GetString("MenuSharePDF", resourceCulture);
            }
        }
        
        public static string MenuShowLog {
            get {
                return ResourceManager.GetString("MenuShowLog", resourceCulture);
            }
        }
        
        public static string MSG_BATCH_LOCKED_FILES {
            get {
                return ResourceManager.GetString("MSG_BATCH_LOCKED_FILES", resourceCulture);
            }
        }
        
        public static string MSG_ERR_APPLICATION_OPEN {
            get {
                return ResourceManager.GetString("MSG_ERR_APPLICATION_OPEN", resourceCulture);
            }
        }
        
        public static string MSG_ERR_ATTACH_INPUTS {
            get {
                return ResourceManager.GetString("MSG_ERR_ATTACH_INPUTS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BAD_ASPOSE_LICENSE {
            get {
                return ResourceManager.GetString("MSG_ERR_BAD_ASPOSE_LICENSE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BATCH_DELETE_FILES {
            get {
                return ResourceManager.GetString("MSG_ERR_BATCH_DELETE_FILES", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BOOKMARK_NOFILENAME {
            get {
                return ResourceManager.GetString("MSG_ERR_BOOKMARK_NOFILENAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BOOKMARK_NOTITLE {
            get {
                return ResourceManager.GetString("MSG_ERR_BOOKMARK_NOTITLE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BOOKMARK_NOURL {
            get {
                return ResourceManager.GetString("MSG_ERR_BOOKMARK_NOURL", resourceCulture);
            }
        }
    }
}
