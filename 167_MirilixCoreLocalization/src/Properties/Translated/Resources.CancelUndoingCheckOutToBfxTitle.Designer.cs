namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrAreYouSureYouWantToCancelUndoingYourCheckOut {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelUndoingYourCheckOut", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCancelUploading {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCancelUploading", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToClearTheToolSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToClearTheToolSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToClearYourAccountInformation {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToClearYourAccountInformation", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToClearYourRecentTools {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToClearYourRecentTools", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToCutPages {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToCutPages", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDeleteAllViewportsDocument {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDeleteAllViewportsDocument", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDeleteAllViewportsPage {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDeleteAllViewportsPage", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDeleteItems {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDeleteItems", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDeleteThisProcessCannotBeUndone", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDismissTheAlert {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDismissTheAlert", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToDismissTheseAlerts {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToDismissTheseAlerts", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToHideTheMenuBar {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToHideTheMenuBar", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingHatchSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingHatchSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingLineSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingLineSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingStructure {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingStructure", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteExistingToolSet {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteExistingToolSet", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToOverwriteStamp {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToOverwriteStamp", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToRemoveX {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToRemoveX", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToSkipMigration {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToSkipMigration", resourceCulture);
            }
        }
        
        public static string StrAreYouSureYouWantToStopTheSyncProcess {
            get {
                return ResourceManager.GetString("StrAreYouSureYouWantToStopTheSyncProcess", resourceCulture);
            }
        }
        
        public static string StrArrow {
            get {
                return ResourceManager.GetString("StrArrow", resourceCulture);
            }
        }
        
        public static string StrArrowProperties {
            get {
                return ResourceManager.GetString("StrArrowProperties", resourceCulture);
            }
        }
        
        public static string StrArtBox {
            get {
                return ResourceManager.GetString("StrArtBox", resourceCulture);
            }
        }
        
        public static string StrArtwork {
            get {
                return ResourceManager.GetString("StrArtwork", resourceCulture);
            }
        }
        
        public static string StrAscending {
            get {
                return ResourceManager.GetString("StrAscending", resourceCulture);
            }
        }
        
        public static string StrAsColon {
            get {
                return ResourceManager.GetString("StrAsColon", resourceCulture);
            }
        }
        
        public static string StrAsDisplayedOnSheet {
            get {
                return ResourceManager.GetString("StrAsDisplayedOnSheet", resourceCulture);
            }
        }
        
        public static string StrAServerWithThatAddressAlreadyExists {
            get {
                return ResourceManager.GetString("StrAServerWithThatAddressAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrAskAttachLogsSupport {
            get {
                return ResourceManager.GetString("StrAskAttachLogsSupport", resourceCulture);
            }
        }
        
        public static string StrAssemblingTheDocumentColon {
            get {
                return ResourceManager.GetString("StrAssemblingTheDocumentColon", resourceCulture);
            }
        }
        
        public static string StrAssemblyColon {
            get {
                return ResourceManager.GetString("StrAssemblyColon", resourceCulture);
            }
        }
        
        public static string StrAssemblyFilter {
            get {
                return ResourceManager.GetString("StrAssemblyFilter", resourceCulture);
            }
        }
        
        public static string StrAssignee {
            get {
                return ResourceManager.GetString("StrAssignee", resourceCulture);
            }
        }
        
        public static string StrAssignLayer {
            get {
                return ResourceManager.GetString("StrAssignLayer", resourceCulture);
            }
        }
        
        public static string StrAssignNumericValueColon {
            get {
                return ResourceManager.GetString("StrAssignNumericValueColon", resourceCulture);
            }
        }
        
        public static string StrAssignToCategoriesByColon {
            get {
                return ResourceManager.GetString("StrAssignToCategoriesByColon", resourceCulture);
            }
        }
        
        public static string StrAtEndOfSheet {
            get {
                return ResourceManager.GetString("StrAtEndOfSheet", resourceCulture);
            }
        }
        
        public static string StrAttachCurrentFiles {
            get {
                return ResourceManager.GetString("StrAttachCurrentFiles", resourceCulture);
            }
        }
        
        public static string StrAttachMediaAsLinkedFiles {
            get {
                return ResourceManager.GetString("StrAttachMediaAsLinkedFiles", resourceCulture);
            }
        }
        
        public static string StrAttachment {
            get {
                return ResourceManager.GetString("StrAttachment", resourceCulture);
            }
        }
        
        public static string StrAttachmentsPlusPage {
            get {
                return ResourceManager.GetString("StrAttachmentsPlusPage", resourceCulture);
            }
        }
        
        public static string StrAttemptAutoDetection {
            get {
                return ResourceManager.GetString("StrAttemptAutoDetection", resourceCulture);
            }
        }
        
        public static string StrAttemptToCheckOutFilesOnOpen {
            get {
                return ResourceManager.GetString("StrAttemptToCheckOutFilesOnOpen", resourceCulture);
            }
        }
        
        public static string StrAttendedProjects {
            get {
                return ResourceManager.GetString("StrAttendedProjects", resourceCulture);
            }
        }
        
        public static string StrAttendedSessions {
            get {
                return ResourceManager.GetString("StrAttendedSessions", resourceCulture);
            }
        }
        
        public static string StrAttendee {
            get {
                return ResourceManager.GetString("StrAttendee", resourceCulture);
            }
        }
        
        public static string StrAttendeeAccess {
            get {
                return ResourceManager.GetString("StrAttendeeAccess", resourceCulture);
            }
        }
        
        public static string StrAttendeeAccessMessage {
            get {
                return ResourceManager.GetString("StrAttendeeAccessMessage", resourceCulture);
            }
        }
        
        public static string StrAttendeeCantSpecify {
            get {
                return ResourceManager.GetString("StrAttendeeCantSpecify", resourceCulture);
            }
        }
        
        public static string StrAttendeePermissions {
            get {
                return ResourceManager.GetString("StrAttendeePermissions", resourceCulture);
            }
        }
        
        public static string StrAttendees {
            get {
                return ResourceManager.GetString("StrAttendees", resourceCulture);
            }
        }
        
        public static string StrAttendeesAreConnectedDoYouWishToContinue {
            get {
                return ResourceManager.GetString("StrAttendeesAreConnectedDoYouWishToContinue", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanMarkupAllSessionDocuments {
            get {
                return ResourceManager.GetString("StrAttendeesCanMarkupAllSessionDocuments", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanPrintAllSessionDocuments {
            get {
                return ResourceManager.GetString("StrAttendeesCanPrintAllSessionDocuments", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanSendMarkupAlerts {
            get {
                return ResourceManager.GetString("StrAttendeesCanSendMarkupAlerts", resourceCulture);
            }
        }
        
        public static string StrAttendeesCanUploadDocumentsToASession {
            get {
                return ResourceManager.GetString("StrAttendeesCanUploadDocumentsToASession", resourceCulture);
            }
        }
        
        public static string StrAttendeesConnected {
            get {
                return ResourceManager.GetString("StrAttendeesConnected", resourceCulture);
            }
        }
        
        public static string StrAttendeesHaveFullAdministrativeRights {
            get {
                return ResourceManager.GetString("StrAttendeesHaveFullAdministrativeRights", resourceCulture);
            }
        }
        
        public static string StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments {
            get {
                return ResourceManager.GetString("StrAttendeesHaveTheSaveAsOptionEnabledForAllSessionDocuments", resourceCulture);
            }
        }
        
        public static string StrAudio {
            get {
                return ResourceManager.GetString("StrAudio", resourceCulture);
            }
        }
        
        public static string StrAuditBookmarks {
            get {
                return ResourceManager.GetString("StrAuditBookmarks", resourceCulture);
            }
        }
        
        public static string StrAugust {
            get {
                return ResourceManager.GetString("StrAugust", resourceCulture);
            }
        }
        
        public static string StrAuthentication {
            get {
                return ResourceManager.GetString("StrAuthentication", resourceCulture);
            }
        }
        
        public static string StrAuthenticationColon {
            get {
                return ResourceManager.GetString("StrAuthenticationColon", resourceCulture);
            }
        }
        
        public static string StrAuthor {
            get {
                return ResourceManager.GetString("StrAuthor", resourceCulture);
            }
        }
        
        public static string StrAuthorColon {
            get {
                return ResourceManager.GetString("StrAuthorColon", resourceCulture);
            }
        }
        
        public static string StrAuthority {
            get {
                return ResourceManager.GetString("StrAuthority", resourceCulture);
            }
        }
        
        public static string StrAuthorityColon {
            get {
                return ResourceManager.GetString("StrAuthorityColon", resourceCulture);
            }
        }
        
        public static string StrAuthorityColonSpace {
            get {
                return ResourceManager.GetString("StrAuthorityColonSpace", resourceCulture);
            }
        }
        
        public static string StrAUTHORVALUE {
            get {
                return ResourceManager.GetString("StrAUTHORVALUE", resourceCulture);
            }
        }
        
        public static string StrAuto {
            get {
                return ResourceManager.GetString("StrAuto", resourceCulture);
            }
        }
        
        public static string StrAutoAdvance {
            get {
                return ResourceManager.GetString("StrAutoAdvance", resourceCulture);
            }
        }
        
        public static string StrAutoAdvanceEvery {
            get {
                return ResourceManager.GetString("StrAutoAdvanceEvery", resourceCulture);
            }
        }
        
        public static string StrAutoAlign {
            get {
                return ResourceManager.GetString("StrAutoAlign", resourceCulture);
            }
        }
        
        public static string StrAutoAlignmentError {
            get {
                return ResourceManager.GetString("StrAutoAlignmentError", resourceCulture);
            }
        }
        
        public static string StrAutoAlignmentFailed {
            get {
                return ResourceManager.GetString("StrAutoAlignmentFailed", resourceCulture);
            }
        }
        
        public static string StrAutoCADPageSizes {
            get {
                return ResourceManager.GetString("StrAutoCADPageSizes", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategoryEmail {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryEmail", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategoryLabel {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategoryLabel", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategorySearch {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySearch", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteCategorySubject {
            get {
                return ResourceManager.GetString("StrAutoCompleteCategorySubject", resourceCulture);
            }
        }
        
        public static string StrAutoCompleteList {
            get {
                return ResourceManager.GetString("StrAutoCompleteList", resourceCulture);
            }
        }
        
        public static string StrAutoDetect {
            get {
                return ResourceManager.GetString("StrAutoDetect", resourceCulture);
            }
        }
        
        public static string StrAutoDetectByPageSize {
            get {
                return ResourceManager.GetString("StrAutoDetectByPageSize", resourceCulture);
            }
        }
        
        public static string StrAutoDetectByPageSize1 {
            get {
                return ResourceManager.GetString("StrAutoDetectByPageSize1", resourceCulture);
            }
        }
        
        public static string StrAutoDetectFormFields {
            get {
                return ResourceManager.GetString("StrAutoDetectFormFields", resourceCulture);
            }
        }
        
        public static string StrAutoDetectSharePointLinks {
            get {
                return ResourceManager.GetString("StrAutoDetectSharePointLinks", resourceCulture);
            }
        }
        
        public static string StrAutoDetectSharePointNetworkPaths {
            get {
                return ResourceManager.GetString("StrAutoDetectSharePointNetworkPaths", resourceCulture);
            }
        }
        
        public static string StrAutoFormsAddingFields {
            get {
                return ResourceManager.GetString("StrAutoFormsAddingFields", resourceCulture);
            }
        }
        
        public static string StrAutoFormsAnalyzingTables {
            get {
                return ResourceManager.GetString("StrAutoFormsAnalyzingTables", resourceCulture);
            }
        }
        
        public static string StrAutoFormsAnalyzingText {
            get {
                return ResourceManager.GetString("StrAutoFormsAnalyzingText", resourceCulture);
            }
        }
        
        public static string StrAutoFormsScanningTables {
            get {
                return ResourceManager.GetString("StrAutoFormsScanningTables", resourceCulture);
            }
        }
        
        public static string StrAutohideOcclusions {
            get {
                return ResourceManager.GetString("StrAutohideOcclusions", resourceCulture);
            }
        }
        
        public static string StrAutohideSelectionOcclusions {
            get {
                return ResourceManager.GetString("StrAutohideSelectionOcclusions", resourceCulture);
            }
        }
        
        public static string StrAutoLabelingPages {
            get {
                return ResourceManager.GetString("StrAutoLabelingPages", resourceCulture);
            }
        }
        
        public static string StrAutomarkParsingText {
            get {
                return ResourceManager.GetString("StrAutomarkParsingText", resourceCulture);
            }
        }
        
        public static string StrAutomatchAddedFiles {
            get {
                return ResourceManager.GetString("StrAutomatchAddedFiles", resourceCulture);
            }
        }
        
        public static string StrAutomatic {
            get {
                return ResourceManager.GetString("StrAutomatic", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyCenteredOnSeal {
            get {
                return ResourceManager.GetString("StrAutomaticallyCenteredOnSeal", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyDetectNumbers {
            get {
                return ResourceManager.GetString("StrAutomaticallyDetectNumbers", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyExportWhenSavingSet {
            get {
                return ResourceManager.GetString("StrAutomaticallyExportWhenSavingSet", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyReduceBitDepthOfCompatibleImages {
            get {
                return ResourceManager.GetString("StrAutomaticallyReduceBitDepthOfCompatibleImages", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyReorderBookmarks {
            get {
                return ResourceManager.GetString("StrAutomaticallyReorderBookmarks", resourceCulture);
            }
        }
        
        public static string StrAutomaticallySplitCountMeasurementsBySpace {
            get {
                return ResourceManager.GetString("StrAutomaticallySplitCountMeasurementsBySpace", resourceCulture);
            }
        }
        
        public static string StrAutomaticallySplitCountMeasurementsBySpace1 {
            get {
                return ResourceManager.GetString("StrAutomaticallySplitCountMeasurementsBySpace1", resourceCulture);
            }
        }
        
        public static string StrAutomaticallySwitchtoNewWebTabsUponCreation {
            get {
                return ResourceManager.GetString("StrAutomaticallySwitchtoNewWebTabsUponCreation", resourceCulture);
            }
        }
        
        public static string StrAutomaticallyUploadFiles {
            get {
                return ResourceManager.GetString("StrAutomaticallyUploadFiles", resourceCulture);
            }
        }
        
        public static string StrAutoRecognizeText {
            get {
                return ResourceManager.GetString("StrAutoRecognizeText", resourceCulture);
            }
        }
        
        public static string StrAutoReorderBookmarks {
            get {
                return ResourceManager.GetString("StrAutoReorderBookmarks", resourceCulture);
            }
        }
        
        public static string StrAutoRotate90 {
            get {
                return ResourceManager.GetString("StrAutoRotate90", resourceCulture);
            }
        }
        
        public static string StrAutoRotate901 {
            get {
                return ResourceManager.GetString("StrAutoRotate901", resourceCulture);
            }
        }
        
        public static string StrAutoScale {
            get {
                return ResourceManager.GetString("StrAutoScale", resourceCulture);
            }
        }
        
        public static string StrAutoScan {
            get {
                return ResourceManager.GetString("StrAutoScan", resourceCulture);
            }
        }
        
        public static string StrAutoSelect {
            get {
                return ResourceManager.GetString("StrAutoSelect", resourceCulture);
            }
        }
        
        public static string StrAutoSelectPaperSize {
            get {
                return ResourceManager.GetString("StrAutoSelectPaperSize", resourceCulture);
            }
        }
        
        public static string StrAutoSize {
            get {
                return ResourceManager.GetString("StrAutoSize", resourceCulture);
            }
        }
        
        public static string StrAutosizeText {
            get {
                return ResourceManager.GetString("StrAutosizeText", resourceCulture);
            }
        }
        
        public static string StrAutosizeTextBox {
            get {
                return ResourceManager.GetString("StrAutosizeTextBox", resourceCulture);
            }
        }
        
        public static string StrAutosizeTextBoxAndCalloutMarkups {
            get {
                return ResourceManager.GetString("StrAutosizeTextBoxAndCalloutMarkups", resourceCulture);
            }
        }
        
        public static string StrAutosizeTextBoxStudio {
            get {
                return ResourceManager.GetString("StrAutosizeTextBoxStudio", resourceCulture);
            }
        }
        
        public static string StrAutosortAddedFiles {
            get {
                return ResourceManager.GetString("StrAutosortAddedFiles", resourceCulture);
            }
        }
        
        public static string StrAutoTagDisciplineBasedOnSheetNumber {
            get {
                return ResourceManager.GetString("StrAutoTagDisciplineBasedOnSheetNumber", resourceCulture);
            }
        }
        
        public static string StrAutoTagDisciplinePerSheetNumberAIAStandards {
            get {
                return ResourceManager.GetString("StrAutoTagDisciplinePerSheetNumberAIAStandards", resourceCulture);
            }
        }
        
        public static string StrAutoTagRevisionNumberBasedOnSheetNumber {
            get {
                return ResourceManager.GetString("StrAutoTagRevisionNumberBasedOnSheetNumber", resourceCulture);
            }
        }
        
        public static string StrAutoTagRevisionNumberPerSheetNumber {
            get {
                return ResourceManager.GetString("StrAutoTagRevisionNumberPerSheetNumber", resourceCulture);
            }
        }
        
        public static string StrAutoTagSheetTypeBasedOnSheetNumber {
            get {
                return ResourceManager.GetString("StrAutoTagSheetTypeBasedOnSheetNumber", resourceCulture);
            }
        }
        
        public static string StrAutoTagSheetTypePerSheetNumberAIAStandards {
            get {
                return ResourceManager.GetString("StrAutoTagSheetTypePerSheetNumberAIAStandards", resourceCulture);
            }
        }
        
        public static string StrAvailable {
            get {
                return ResourceManager.GetString("StrAvailable", resourceCulture);
            }
        }
        
        public static string StrAvailableForCheckout {
            get {
                return ResourceManager.GetString("StrAvailableForCheckout", resourceCulture);
            }
        }
        
        public static string StrAvailableScripts {
            get {
                return ResourceManager.GetString("StrAvailableScripts", resourceCulture);
            }
        }
        
        public static string StrAvailableSessions {
            get {
                return ResourceManager.GetString("StrAvailableSessions", resourceCulture);
            }
        }
        
        public static string StrAvailableViewssheets {
            get {
                return ResourceManager.GetString("StrAvailableViewssheets", resourceCulture);
            }
        }
        
        public static string StrAverage {
            get {
                return ResourceManager.GetString("StrAverage", resourceCulture);
            }
        }
        
        public static string StrAzureIdentityAuthentication {
            get {
                return ResourceManager.GetString("StrAzureIdentityAuthentication", resourceCulture);
            }
        }
        
        public static string StrBack {
            get {
                return ResourceManager.GetString("StrBack", resourceCulture);
            }
        }
        
        public static string StrBack1 {
            get {
                return ResourceManager.GetString("StrBack1", resourceCulture);
            }
        }
        
        public static string StrBackAmp {
            get {
                return ResourceManager.GetString("StrBackAmp", resourceCulture);
            }
        }
        
        public static string StrBackground {
            get {
                return ResourceManager.GetString("StrBackground", resourceCulture);
            }
        }
        
        public static string StrBackgroundColon {
            get {
                return ResourceManager.GetString("StrBackgroundColon", resourceCulture);
            }
        }
        
        public static string StrBackgroundColor {
            get {
                return ResourceManager.GetString("StrBackgroundColor", resourceCulture);
            }
        }
        
        public static string StrBackgroundColorColon {
            get {
                return ResourceManager.GetString("StrBackgroundColorColon", resourceCulture);
            }
        }
        
        public static string StrBackspace {
            get {
                return ResourceManager.GetString("StrBackspace", resourceCulture);
            }
        }
        
        public static string StrBackup {
            get {
                return ResourceManager.GetString("StrBackup", resourceCulture);
            }
        }
        
        public static string StrBackupSettings {
            get {
                return ResourceManager.GetString("StrBackupSettings", resourceCulture);
            }
        }
        
        public static string StrBackward {
            get {
                return ResourceManager.GetString("StrBackward", resourceCulture);
            }
        }
        
        public static string StrBaseLayer {
            get {
                return ResourceManager.GetString("StrBaseLayer", resourceCulture);
            }
        }
        
        public static string StrBaselineOffsetColon {
            get {
                return ResourceManager.GetString("StrBaselineOffsetColon", resourceCulture);
            }
        }
        
        public static string StrBaseURLColon {
            get {
                return ResourceManager.GetString("StrBaseURLColon", resourceCulture);
            }
        }
        
        public static string StrBasic {
            get {
                return ResourceManager.GetString("StrBasic", resourceCulture);
            }
        }
        
        public static string StrBatch {
            get {
                return ResourceManager.GetString("StrBatch", resourceCulture);
            }
        }
        
        public static string StrBatchGalviTropress {
            get {
                return ResourceManager.GetString("StrBatchGalviTropress", resourceCulture);
            }
        }
        
        public static string StrBatchCheckIn {
            get {
                return ResourceManager.GetString("StrBatchCheckIn", resourceCulture);
            }
        }
        
        public static string StrBatchColonHeaderAndFooter {
            get {
                return ResourceManager.GetString("StrBatchColonHeaderAndFooter", resourceCulture);
            }
        }
        
        public static string StrBatchCompareDocuments {
            get {
                return ResourceManager.GetString("StrBatchCompareDocuments", resourceCulture);
            }
        }
        
        public static string StrBatchCompareSummaryReport {
            get {
                return ResourceManager.GetString("StrBatchCompareSummaryReport", resourceCulture);
            }
        }
        
        public static string StrBatchComplete {
            get {
                return ResourceManager.GetString("StrBatchComplete", resourceCulture);
            }
        }
        
        public static string StrBatchConfigurationFile {
            get {
                return ResourceManager.GetString("StrBatchConfigurationFile", resourceCulture);
            }
        }
        
        public static string StrBatchConvertEllipsis {
            get {
                return ResourceManager.GetString("StrBatchConvertEllipsis", resourceCulture);
            }
        }
        
        public static string StrBatchCreateFileList {
            get {
                return ResourceManager.GetString("StrBatchCreateFileList", resourceCulture);
            }
        }
        
        public static string StrBatchCropAndPageSetup {
            get {
                return ResourceManager.GetString("StrBatchCropAndPageSetup", resourceCulture);
            }
        }
        
        public static string StrBatchErrorSummary {
            get {
                return ResourceManager.GetString("StrBatchErrorSummary", resourceCulture);
            }
        }
        
        public static string StrBatchFileReadonly {
            get {
                return ResourceManager.GetString("StrBatchFileReadonly", resourceCulture);
            }
        }
        
        public static string StrBatchLink {
            get {
                return ResourceManager.GetString("StrBatchLink", resourceCulture);
            }
        }
        
        public static string StrBatchLinkComplete {
            get {
                return ResourceManager.GetString("StrBatchLinkComplete", resourceCulture);
            }
        }
        
        public static string StrBatchLinkExceptionOccurredInTheseDocuments {
            get {
                return ResourceManager.GetString("StrBatchLinkExceptionOccurredInTheseDocuments", resourceCulture);
            }
        }
        
        public static string StrBatchLinkSearchesForTheTermsBelowAndLinksThemThe {
            get {
                return ResourceManager.GetString("StrBatchLinkSearchesForTheTermsBelowAndLinksThemThe", resourceCulture);
            }
        }
        
        public static string StrBatchLinkSummary {
            get {
                return ResourceManager.GetString("StrBatchLinkSummary", resourceCulture);
            }
        }
        
        public static string StrBatchMarkupUpload1Markup {
            get {
                return ResourceManager.GetString("StrBatchMarkupUpload1Markup", resourceCulture);
            }
        }
        
        public static string StrBatchMarkupUploadXMarkups {
            get {
                return ResourceManager.GetString("StrBatchMarkupUploadXMarkups", resourceCulture);
            }
        }
        
        public static string StrBatchMatchExtractedToPathFormat {
            get {
                return ResourceManager.GetString("StrBatchMatchExtractedToPathFormat", resourceCulture);
            }
        }
        
        public static string StrBatchOptions {
            get {
                return ResourceManager.GetString("StrBatchOptions", resourceCulture);
            }
        }
        
        public static string StrBatchOverlayPages {
            get {
                return ResourceManager.GetString("StrBatchOverlayPages", resourceCulture);
            }
        }
        
        public static string StrBatchOverlaySummaryReport {
            get {
                return ResourceManager.GetString("StrBatchOverlaySummaryReport", resourceCulture);
            }
        }
        
        public static string StrBatchPageRange {
            get {
                return ResourceManager.GetString("StrBatchPageRange", resourceCulture);
            }
        }
        
        public static string StrBatchPrint {
            get {
                return ResourceManager.GetString("StrBatchPrint", resourceCulture);
            }
        }
        
        public static string StrBatchProcess {
            get {
                return ResourceManager.GetString("StrBatchProcess", resourceCulture);
            }
        }
        
        public static string StrBatchSearchSummary {
            get {
                return ResourceManager.GetString("StrBatchSearchSummary", resourceCulture);
            }
        }
        
        public static string StrBatchSign {
            get {
                return ResourceManager.GetString("StrBatchSign", resourceCulture);
            }
        }
        
        public static string StrBatchSignSealSummary {
            get {
                return ResourceManager.GetString("StrBatchSignSealSummary", resourceCulture);
            }
        }
        
        public static string StrBatchSlipsheetPages {
            get {
                return ResourceManager.GetString("StrBatchSlipsheetPages", resourceCulture);
            }
        }
        
        public static string StrBatchSlipSheetSummaryReport {
            get {
                return ResourceManager.GetString("StrBatchSlipSheetSummaryReport", resourceCulture);
            }
        }
        
        public static string StrBatchStartup {
            get {
                return ResourceManager.GetString("StrBatchStartup", resourceCulture);
            }
        }
        
        public static string StrBatchSummary {
            get {
                return ResourceManager.GetString("StrBatchSummary", resourceCulture);
            }
        }
        
        public static string StrBatchSummaryConfigFilter {
            get {
                return ResourceManager.GetString("StrBatchSummaryConfigFilter", resourceCulture);
            }
        }
        
        public static string StrBatchWarning {
            get {
                return ResourceManager.GetString("StrBatchWarning", resourceCulture);
            }
        }
        
        public static string StrBatesNumber {
            get {
                return ResourceManager.GetString("StrBatesNumber", resourceCulture);
            }
        }
        
        public static string StrBatesNumberFormat {
            get {
                return ResourceManager.GetString("StrBatesNumberFormat", resourceCulture);
            }
        }
        
        public static string StrBaxTitle {
            get {
                return ResourceManager.GetString("StrBaxTitle", resourceCulture);
            }
        }
        
        public static string StrBccColon {
            get {
                return ResourceManager.GetString("StrBccColon", resourceCulture);
            }
        }
        
        public static string StrBCFFiles {
            get {
                return ResourceManager.GetString("StrBCFFiles", resourceCulture);
            }
        }
        
        public static string StrBCFFilesType {
            get {
                return ResourceManager.GetString("StrBCFFilesType", resourceCulture);
            }
        }
        
        public static string StrBCXFilesType {
            get {
                return ResourceManager.GetString("StrBCXFilesType", resourceCulture);
            }
        }
        
        public static string StrBefore {
            get {
                return ResourceManager.GetString("StrBefore", resourceCulture);
            }
        }
        
        public static string StrBeforeColon {
            get {
                return ResourceManager.GetString("StrBeforeColon", resourceCulture);
            }
        }
        
        public static string StrBeforeNoSpace {
            get {
                return ResourceManager.GetString("StrBeforeNoSpace", resourceCulture);
            }
        }
        
        public static string StrBeforeWithSpace {
            get {
                return ResourceManager.GetString("StrBeforeWithSpace", resourceCulture);
            }
        }
        
        public static string StrBehavior {
            get {
                return ResourceManager.GetString("StrBehavior", resourceCulture);
            }
        }
        
        public static string StrBehaviorColon {
            get {
                return ResourceManager.GetString("StrBehaviorColon", resourceCulture);
            }
        }
        
        public static string StrBentleyIMS {
            get {
                return ResourceManager.GetString("StrBentleyIMS", resourceCulture);
            }
        }
        
        public static string StrBeveled {
            get {
                return ResourceManager.GetString("StrBeveled", resourceCulture);
            }
        }
        
        public static string StrBexFileUnsavedQuestion {
            get {
                return ResourceManager.GetString("StrBexFileUnsavedQuestion", resourceCulture);
            }
        }
        
        public static string StrBFXFileExchange {
            get {
                return ResourceManager.GetString("StrBFXFileExchange", resourceCulture);
            }
        }
        
        public static string StrBfxTitle {
            get {
                return ResourceManager.GetString("StrBfxTitle", resourceCulture);
            }
        }
    }
}
