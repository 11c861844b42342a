namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrErrorImportingStamp {
            get {
                return ResourceManager.GetString("StrErrorImportingStamp", resourceCulture);
            }
        }
        
        public static string StrErrorImportingStructure {
            get {
                return ResourceManager.GetString("StrErrorImportingStructure", resourceCulture);
            }
        }
        
        public static string StrErrorImportingToolSet {
            get {
                return ResourceManager.GetString("StrErrorImportingToolSet", resourceCulture);
            }
        }
        
        public static string StrErrorImportingWorkflow {
            get {
                return ResourceManager.GetString("StrErrorImportingWorkflow", resourceCulture);
            }
        }
        
        public static string StrErrorInvalidUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrErrorInvalidUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrErrorLoading {
            get {
                return ResourceManager.GetString("StrErrorLoading", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingBatchLinkConfig {
            get {
                return ResourceManager.GetString("StrErrorLoadingBatchLinkConfig", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingHatchPatternSet {
            get {
                return ResourceManager.GetString("StrErrorLoadingHatchPatternSet", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingHatchPatternSetFileNotFound {
            get {
                return ResourceManager.GetString("StrErrorLoadingHatchPatternSetFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingLineSetFileNotFound {
            get {
                return ResourceManager.GetString("StrErrorLoadingLineSetFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingLineStyleSet {
            get {
                return ResourceManager.GetString("StrErrorLoadingLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingPreview {
            get {
                return ResourceManager.GetString("StrErrorLoadingPreview", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingProfile {
            get {
                return ResourceManager.GetString("StrErrorLoadingProfile", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingProfileColon {
            get {
                return ResourceManager.GetString("StrErrorLoadingProfileColon", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingStructure {
            get {
                return ResourceManager.GetString("StrErrorLoadingStructure", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingStructureFileNotFound {
            get {
                return ResourceManager.GetString("StrErrorLoadingStructureFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingToolSet {
            get {
                return ResourceManager.GetString("StrErrorLoadingToolSet", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingToolSetFileNotFound {
            get {
                return ResourceManager.GetString("StrErrorLoadingToolSetFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingToolSetInvalidFile {
            get {
                return ResourceManager.GetString("StrErrorLoadingToolSetInvalidFile", resourceCulture);
            }
        }
        
        public static string StrErrorLoadingUserPreferences {
            get {
                return ResourceManager.GetString("StrErrorLoadingUserPreferences", resourceCulture);
            }
        }
        
        public static string strErrorMessage {
            get {
                return ResourceManager.GetString("strErrorMessage", resourceCulture);
            }
        }
        
        public static string StrErrorNotABEXFile {
            get {
                return ResourceManager.GetString("StrErrorNotABEXFile", resourceCulture);
            }
        }
        
        public static string StrErrorOpeningDocumentTitle {
            get {
                return ResourceManager.GetString("StrErrorOpeningDocumentTitle", resourceCulture);
            }
        }
        
        public static string StrErrorProcessingImages {
            get {
                return ResourceManager.GetString("StrErrorProcessingImages", resourceCulture);
            }
        }
        
        public static string StrErrorReport {
            get {
                return ResourceManager.GetString("StrErrorReport", resourceCulture);
            }
        }
        
        public static string StrErrorRestoringDefaultShortcuts {
            get {
                return ResourceManager.GetString("StrErrorRestoringDefaultShortcuts", resourceCulture);
            }
        }
        
        public static string StrErrorSavingAsPDFA {
            get {
                return ResourceManager.GetString("StrErrorSavingAsPDFA", resourceCulture);
            }
        }
        
        public static string StrErrorSavingStructure {
            get {
                return ResourceManager.GetString("StrErrorSavingStructure", resourceCulture);
            }
        }
        
        public static string StrErrorSavingUserPreference {
            get {
                return ResourceManager.GetString("StrErrorSavingUserPreference", resourceCulture);
            }
        }
        
        public static string StrErrorSavingUserPreferenceColon {
            get {
                return ResourceManager.GetString("StrErrorSavingUserPreferenceColon", resourceCulture);
            }
        }
        
        public static string StrErrorServerConfiguredWithLDAP {
            get {
                return ResourceManager.GetString("StrErrorServerConfiguredWithLDAP", resourceCulture);
            }
        }
        
        public static string StrErrorSettingProfilePath {
            get {
                return ResourceManager.GetString("StrErrorSettingProfilePath", resourceCulture);
            }
        }
        
        public static string StrErrorsOccurredWhileDownloadingTheseFiles {
            get {
                return ResourceManager.GetString("StrErrorsOccurredWhileDownloadingTheseFiles", resourceCulture);
            }
        }
        
        public static string StrErrorSpaces {
            get {
                return ResourceManager.GetString("StrErrorSpaces", resourceCulture);
            }
        }
        
        public static string StrErrorUploading {
            get {
                return ResourceManager.GetString("StrErrorUploading", resourceCulture);
            }
        }
        
        public static string StrErrorUploadingFileToMirilixCloud {
            get {
                return ResourceManager.GetString("StrErrorUploadingFileToMirilixCloud", resourceCulture);
            }
        }
        
        public static string StrErrorValidatingAnnotations {
            get {
                return ResourceManager.GetString("StrErrorValidatingAnnotations", resourceCulture);
            }
        }
        
        public static string StrErrorValidatingIndirectRefs {
            get {
                return ResourceManager.GetString("StrErrorValidatingIndirectRefs", resourceCulture);
            }
        }
        
        public static string StrErrorValidatingPageContents {
            get {
                return ResourceManager.GetString("StrErrorValidatingPageContents", resourceCulture);
            }
        }
        
        public static string StrErrorValidatingResources {
            get {
                return ResourceManager.GetString("StrErrorValidatingResources", resourceCulture);
            }
        }
        
        public static string StrErrorValidatingStreams {
            get {
                return ResourceManager.GetString("StrErrorValidatingStreams", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessFileLocked {
            get {
                return ResourceManager.GetString("StrErrPreProcessFileLocked", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessFileNotFound {
            get {
                return ResourceManager.GetString("StrErrPreProcessFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessFilePermissions {
            get {
                return ResourceManager.GetString("StrErrPreProcessFilePermissions", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessPasswordRequired {
            get {
                return ResourceManager.GetString("StrErrPreProcessPasswordRequired", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessUnknownError {
            get {
                return ResourceManager.GetString("StrErrPreProcessUnknownError", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessXFAError {
            get {
                return ResourceManager.GetString("StrErrPreProcessXFAError", resourceCulture);
            }
        }
        
        public static string StrErrPrinting {
            get {
                return ResourceManager.GetString("StrErrPrinting", resourceCulture);
            }
        }
        
        public static string StrErrProjectWiseV10NotFound {
            get {
                return ResourceManager.GetString("StrErrProjectWiseV10NotFound", resourceCulture);
            }
        }
        
        public static string StrErrRoomExtraction {
            get {
                return ResourceManager.GetString("StrErrRoomExtraction", resourceCulture);
            }
        }
        
        public static string StrErrSavingJobs {
            get {
                return ResourceManager.GetString("StrErrSavingJobs", resourceCulture);
            }
        }
        
        public static string StrErrShowingError {
            get {
                return ResourceManager.GetString("StrErrShowingError", resourceCulture);
            }
        }
        
        public static string StrErrStapling {
            get {
                return ResourceManager.GetString("StrErrStapling", resourceCulture);
            }
        }
        
        public static string StrErrValidatingPDFDocInfo {
            get {
                return ResourceManager.GetString("StrErrValidatingPDFDocInfo", resourceCulture);
            }
        }
        
        public static string StrErrWizard {
            get {
                return ResourceManager.GetString("StrErrWizard", resourceCulture);
            }
        }
        
        public static string StrErrWritingOutput {
            get {
                return ResourceManager.GetString("StrErrWritingOutput", resourceCulture);
            }
        }
        
        public static string StrESC {
            get {
                return ResourceManager.GetString("StrESC", resourceCulture);
            }
        }
        
        public static string StrEstimated {
            get {
                return ResourceManager.GetString("StrEstimated", resourceCulture);
            }
        }
        
        public static string StrEstimatedColon {
            get {
                return ResourceManager.GetString("StrEstimatedColon", resourceCulture);
            }
        }
        
        public static string StrEstimatedReducedSizeColon {
            get {
                return ResourceManager.GetString("StrEstimatedReducedSizeColon", resourceCulture);
            }
        }
        
        public static string StrEstimatedReducedSizeTemplate {
            get {
                return ResourceManager.GetString("StrEstimatedReducedSizeTemplate", resourceCulture);
            }
        }
        
        public static string StrEULAAmpEllipsis {
            get {
                return ResourceManager.GetString("StrEULAAmpEllipsis", resourceCulture);
            }
        }
        
        public static string StrEULAEllipsis {
            get {
                return ResourceManager.GetString("StrEULAEllipsis", resourceCulture);
            }
        }
        
        public static string StrEven {
            get {
                return ResourceManager.GetString("StrEven", resourceCulture);
            }
        }
        
        public static string StrEvenAndOddPages {
            get {
                return ResourceManager.GetString("StrEvenAndOddPages", resourceCulture);
            }
        }
        
        public static string StrEvenPagesOnly {
            get {
                return ResourceManager.GetString("StrEvenPagesOnly", resourceCulture);
            }
        }
        
        public static string StrEveryone {
            get {
                return ResourceManager.GetString("StrEveryone", resourceCulture);
            }
        }
        
        public static string StrExact {
            get {
                return ResourceManager.GetString("StrExact", resourceCulture);
            }
        }
        
        public static string Strexample {
            get {
                return ResourceManager.GetString("Strexample", resourceCulture);
            }
        }
        
        public static string StrExcelTemplateFilter {
            get {
                return ResourceManager.GetString("StrExcelTemplateFilter", resourceCulture);
            }
        }
        
        public static string StrExcelWorkbookEllipsis {
            get {
                return ResourceManager.GetString("StrExcelWorkbookEllipsis", resourceCulture);
            }
        }
        
        public static string StrExcelWorkbookFilter {
            get {
                return ResourceManager.GetString("StrExcelWorkbookFilter", resourceCulture);
            }
        }
        
        public static string StrExcludeATTDEFElements {
            get {
                return ResourceManager.GetString("StrExcludeATTDEFElements", resourceCulture);
            }
        }
        
        public static string StrExcludeFilteredMarkups {
            get {
                return ResourceManager.GetString("StrExcludeFilteredMarkups", resourceCulture);
            }
        }
        
        public static string StrExcludeFilteredMarkupsOnExport {
            get {
                return ResourceManager.GetString("StrExcludeFilteredMarkupsOnExport", resourceCulture);
            }
        }
        
        public static string StrExcludeHiddenColumns {
            get {
                return ResourceManager.GetString("StrExcludeHiddenColumns", resourceCulture);
            }
        }
        
        public static string StrExcludeLayersThatDoNotIncludeMarkups {
            get {
                return ResourceManager.GetString("StrExcludeLayersThatDoNotIncludeMarkups", resourceCulture);
            }
        }
        
        public static string StrExcludeSelected {
            get {
                return ResourceManager.GetString("StrExcludeSelected", resourceCulture);
            }
        }
        
        public static string StrExcludeSupersededSheets {
            get {
                return ResourceManager.GetString("StrExcludeSupersededSheets", resourceCulture);
            }
        }
        
        public static string StrExecute {
            get {
                return ResourceManager.GetString("StrExecute", resourceCulture);
            }
        }
        
        public static string StrExecuteScriptColon {
            get {
                return ResourceManager.GetString("StrExecuteScriptColon", resourceCulture);
            }
        }
        
        public static string StrExisting {
            get {
                return ResourceManager.GetString("StrExisting", resourceCulture);
            }
        }
        
        public static string StrExistingDateField {
            get {
                return ResourceManager.GetString("StrExistingDateField", resourceCulture);
            }
        }
        
        public static string strExistingFiles {
            get {
                return ResourceManager.GetString("strExistingFiles", resourceCulture);
            }
        }
        
        public static string StrExistingSignatureField {
            get {
                return ResourceManager.GetString("StrExistingSignatureField", resourceCulture);
            }
        }
        
        public static string StrExit {
            get {
                return ResourceManager.GetString("StrExit", resourceCulture);
            }
        }
        
        public static string StrExit1 {
            get {
                return ResourceManager.GetString("StrExit1", resourceCulture);
            }
        }
        
        public static string StrExitAmp {
            get {
                return ResourceManager.GetString("StrExitAmp", resourceCulture);
            }
        }
        
        public static string StrExitFullScreen {
            get {
                return ResourceManager.GetString("StrExitFullScreen", resourceCulture);
            }
        }
        
        public static string StrExpand {
            get {
                return ResourceManager.GetString("StrExpand", resourceCulture);
            }
        }
        
        public static string StrExpandAll {
            get {
                return ResourceManager.GetString("StrExpandAll", resourceCulture);
            }
        }
        
        public static string StrExpirationColon {
            get {
                return ResourceManager.GetString("StrExpirationColon", resourceCulture);
            }
        }
        
        public static string StrExpireAccessColon {
            get {
                return ResourceManager.GetString("StrExpireAccessColon", resourceCulture);
            }
        }
        
        public static string StrExpired {
            get {
                return ResourceManager.GetString("StrExpired", resourceCulture);
            }
        }
        
        public static string StrExpires {
            get {
                return ResourceManager.GetString("StrExpires", resourceCulture);
            }
        }
        
        public static string StrExpiresColon {
            get {
                return ResourceManager.GetString("StrExpiresColon", resourceCulture);
            }
        }
        
        public static string StrExplore {
            get {
                return ResourceManager.GetString("StrExplore", resourceCulture);
            }
        }
        
        public static string StrExploreLogFolder {
            get {
                return ResourceManager.GetString("StrExploreLogFolder", resourceCulture);
            }
        }
        
        public static string StrExport {
            get {
                return ResourceManager.GetString("StrExport", resourceCulture);
            }
        }
        
        public static string StrExportAll {
            get {
                return ResourceManager.GetString("StrExportAll", resourceCulture);
            }
        }
        
        public static string StrExportAsColon {
            get {
                return ResourceManager.GetString("StrExportAsColon", resourceCulture);
            }
        }
        
        public static string StrExportAsExcelWorkbookOptions {
            get {
                return ResourceManager.GetString("StrExportAsExcelWorkbookOptions", resourceCulture);
            }
        }
        
        public static string StrExportAsImageDPIError {
            get {
                return ResourceManager.GetString("StrExportAsImageDPIError", resourceCulture);
            }
        }
        
        public static string StrExportAsImageOptions {
            get {
                return ResourceManager.GetString("StrExportAsImageOptions", resourceCulture);
            }
        }
        
        public static string StrExportAsImageRendering {
            get {
                return ResourceManager.GetString("StrExportAsImageRendering", resourceCulture);
            }
        }
        
        public static string StrExportAsPowerPointOptions {
            get {
                return ResourceManager.GetString("StrExportAsPowerPointOptions", resourceCulture);
            }
        }
        
        public static string StrExportAsStandardFavorites {
            get {
                return ResourceManager.GetString("StrExportAsStandardFavorites", resourceCulture);
            }
        }
        
        public static string StrExportAsWordDocumentOptions {
            get {
                return ResourceManager.GetString("StrExportAsWordDocumentOptions", resourceCulture);
            }
        }
        
        public static string StrExportBookmarks {
            get {
                return ResourceManager.GetString("StrExportBookmarks", resourceCulture);
            }
        }
        
        public static string StrExportColon {
            get {
                return ResourceManager.GetString("StrExportColon", resourceCulture);
            }
        }
        
        public static string StrExportCurrent {
            get {
                return ResourceManager.GetString("StrExportCurrent", resourceCulture);
            }
        }
        
        public static string StrExportDigitalID {
            get {
                return ResourceManager.GetString("StrExportDigitalID", resourceCulture);
            }
        }
        
        public static string StrExportDrawingEmail {
            get {
                return ResourceManager.GetString("StrExportDrawingEmail", resourceCulture);
            }
        }
        
        public static string StrExportDrawingLog {
            get {
                return ResourceManager.GetString("StrExportDrawingLog", resourceCulture);
            }
        }
        
        public static string StrExportEllipsis {
            get {
                return ResourceManager.GetString("StrExportEllipsis", resourceCulture);
            }
        }
        
        public static string StrExportFormat {
            get {
                return ResourceManager.GetString("StrExportFormat", resourceCulture);
            }
        }
        
        public static string StrExporting {
            get {
                return ResourceManager.GetString("StrExporting", resourceCulture);
            }
        }
        
        public static string StrExportLayerToPage {
            get {
                return ResourceManager.GetString("StrExportLayerToPage", resourceCulture);
            }
        }
        
        public static string StrExportLinkedModels {
            get {
                return ResourceManager.GetString("StrExportLinkedModels", resourceCulture);
            }
        }
        
        public static string StrExportLog {
            get {
                return ResourceManager.GetString("StrExportLog", resourceCulture);
            }
        }
        
        public static string StrExportOptions {
            get {
                return ResourceManager.GetString("StrExportOptions", resourceCulture);
            }
        }
        
        public static string StrExportPages {
            get {
                return ResourceManager.GetString("StrExportPages", resourceCulture);
            }
        }
        
        public static string StrExportPDFAsImageResolutionColon {
            get {
                return ResourceManager.GetString("StrExportPDFAsImageResolutionColon", resourceCulture);
            }
        }
        
        public static string StrExportPolyLines {
            get {
                return ResourceManager.GetString("StrExportPolyLines", resourceCulture);
            }
        }
        
        public static string StrExportProperties {
            get {
                return ResourceManager.GetString("StrExportProperties", resourceCulture);
            }
        }
        
        public static string StrExportProperties1 {
            get {
                return ResourceManager.GetString("StrExportProperties1", resourceCulture);
            }
        }
        
        public static string StrExportRoomsToAreaMeasurements {
            get {
                return ResourceManager.GetString("StrExportRoomsToAreaMeasurements", resourceCulture);
            }
        }
        
        public static string StrExportRoomsToSpaces {
            get {
                return ResourceManager.GetString("StrExportRoomsToSpaces", resourceCulture);
            }
        }
        
        public static string StrExportSheetPropertiesAsTags {
            get {
                return ResourceManager.GetString("StrExportSheetPropertiesAsTags", resourceCulture);
            }
        }
        
        public static string StrExportSummary {
            get {
                return ResourceManager.GetString("StrExportSummary", resourceCulture);
            }
        }
        
        public static string StrExportToColon {
            get {
                return ResourceManager.GetString("StrExportToColon", resourceCulture);
            }
        }
        
        public static string StrExportToCSV {
            get {
                return ResourceManager.GetString("StrExportToCSV", resourceCulture);
            }
        }
        
        public static string StrExportToDoc {
            get {
                return ResourceManager.GetString("StrExportToDoc", resourceCulture);
            }
        }
        
        public static string StrExportToPDF {
            get {
                return ResourceManager.GetString("StrExportToPDF", resourceCulture);
            }
        }
        
        public static string StrExportToPDF1 {
            get {
                return ResourceManager.GetString("StrExportToPDF1", resourceCulture);
            }
        }
        
        public static string StrExportToPDF2 {
            get {
                return ResourceManager.GetString("StrExportToPDF2", resourceCulture);
            }
        }
        
        public static string StrExportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrExportUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrExportValueColon {
            get {
                return ResourceManager.GetString("StrExportValueColon", resourceCulture);
            }
        }
        
        public static string StrExportValueColon1 {
            get {
                return ResourceManager.GetString("StrExportValueColon1", resourceCulture);
            }
        }
        
        public static string StrExpressionColon {
            get {
                return ResourceManager.GetString("StrExpressionColon", resourceCulture);
            }
        }
        
        public static string StrExpressionUndefined {
            get {
                return ResourceManager.GetString("StrExpressionUndefined", resourceCulture);
            }
        }
        
        public static string StrExtendedDebugging {
            get {
                return ResourceManager.GetString("StrExtendedDebugging", resourceCulture);
            }
        }
        
        public static string StrExtendedDebuggingOn {
            get {
                return ResourceManager.GetString("StrExtendedDebuggingOn", resourceCulture);
            }
        }
        
        public static string StrExtractEllipsis {
            get {
                return ResourceManager.GetString("StrExtractEllipsis", resourceCulture);
            }
        }
        
        public static string StrExtractingContentForAccessibilityColon {
            get {
                return ResourceManager.GetString("StrExtractingContentForAccessibilityColon", resourceCulture);
            }
        }
        
        public static string StrExtractingPages {
            get {
                return ResourceManager.GetString("StrExtractingPages", resourceCulture);
            }
        }
        
        public static string StrExtractingPagesTo {
            get {
                return ResourceManager.GetString("StrExtractingPagesTo", resourceCulture);
            }
        }
        
        public static string StrExtractingText {
            get {
                return ResourceManager.GetString("StrExtractingText", resourceCulture);
            }
        }
        
        public static string StrExtractPages {
            get {
                return ResourceManager.GetString("StrExtractPages", resourceCulture);
            }
        }
        
        public static string StrExtractPagesAmp {
            get {
                return ResourceManager.GetString("StrExtractPagesAmp", resourceCulture);
            }
        }
        
        public static string StrExtractPagesAsSeparateFiles {
            get {
                return ResourceManager.GetString("StrExtractPagesAsSeparateFiles", resourceCulture);
            }
        }
        
        public static string StrExtractPagesAsSeparateFiles1 {
            get {
                return ResourceManager.GetString("StrExtractPagesAsSeparateFiles1", resourceCulture);
            }
        }
        
        public static string StrExtractPagesComplete {
            get {
                return ResourceManager.GetString("StrExtractPagesComplete", resourceCulture);
            }
        }
        
        public static string StrExtractRoom {
            get {
                return ResourceManager.GetString("StrExtractRoom", resourceCulture);
            }
        }
        
        public static string StrEyedropper {
            get {
                return ResourceManager.GetString("StrEyedropper", resourceCulture);
            }
        }
        
        public static string StrFacing {
            get {
                return ResourceManager.GetString("StrFacing", resourceCulture);
            }
        }
        
        public static string StrFade {
            get {
                return ResourceManager.GetString("StrFade", resourceCulture);
            }
        }
        
        public static string StrFailed {
            get {
                return ResourceManager.GetString("StrFailed", resourceCulture);
            }
        }
        
        public static string StrFailedCommWithRevit {
            get {
                return ResourceManager.GetString("StrFailedCommWithRevit", resourceCulture);
            }
        }
        
        public static string StrFailedToExtractLayerToPage {
            get {
                return ResourceManager.GetString("StrFailedToExtractLayerToPage", resourceCulture);
            }
        }
        
        public static string StrFailedToOpenDocumentRegionSelection {
            get {
                return ResourceManager.GetString("StrFailedToOpenDocumentRegionSelection", resourceCulture);
            }
        }
        
        public static string StrFailedToOpenXFinalization {
            get {
                return ResourceManager.GetString("StrFailedToOpenXFinalization", resourceCulture);
            }
        }
        
        public static string StrFailedToSaveXFinalization {
            get {
                return ResourceManager.GetString("StrFailedToSaveXFinalization", resourceCulture);
            }
        }
        
        public static string StrFailedToVerify {
            get {
                return ResourceManager.GetString("StrFailedToVerify", resourceCulture);
            }
        }
        
        public static string StrFailedToVerifyThatViewXDownloadedCorrectly {
            get {
                return ResourceManager.GetString("StrFailedToVerifyThatViewXDownloadedCorrectly", resourceCulture);
            }
        }
        
        public static string StrFAILURE {
            get {
                return ResourceManager.GetString("StrFAILURE", resourceCulture);
            }
        }
        
        public static string StrFalse {
            get {
                return ResourceManager.GetString("StrFalse", resourceCulture);
            }
        }
        
        public static string StrFast {
            get {
                return ResourceManager.GetString("StrFast", resourceCulture);
            }
        }
        
        public static string StrFastWebViewColon {
            get {
                return ResourceManager.GetString("StrFastWebViewColon", resourceCulture);
            }
        }
        
        public static string StrFavorites {
            get {
                return ResourceManager.GetString("StrFavorites", resourceCulture);
            }
        }
        
        public static string StrFavoritesAddFavorite {
            get {
                return ResourceManager.GetString("StrFavoritesAddFavorite", resourceCulture);
            }
        }
        
        public static string StrFavoritesAddHomepage {
            get {
                return ResourceManager.GetString("StrFavoritesAddHomepage", resourceCulture);
            }
        }
        
        public static string StrFavoritesEditFavorite {
            get {
                return ResourceManager.GetString("StrFavoritesEditFavorite", resourceCulture);
            }
        }
        
        public static string StrFavoritesEditHomepage {
            get {
                return ResourceManager.GetString("StrFavoritesEditHomepage", resourceCulture);
            }
        }
        
        public static string StrFDFReturnStatus {
            get {
                return ResourceManager.GetString("StrFDFReturnStatus", resourceCulture);
            }
        }
        
        public static string StrFeature3D {
            get {
                return ResourceManager.GetString("StrFeature3D", resourceCulture);
            }
        }
        
        public static string StrFeatureAcroforms {
            get {
                return ResourceManager.GetString("StrFeatureAcroforms", resourceCulture);
            }
        }
        
        public static string StrFeatureActualSize {
            get {
                return ResourceManager.GetString("StrFeatureActualSize", resourceCulture);
            }
        }
        
        public static string StrFeatureActualSize1 {
            get {
                return ResourceManager.GetString("StrFeatureActualSize1", resourceCulture);
            }
        }
        
        public static string StrFeatureAddBookmark {
            get {
                return ResourceManager.GetString("StrFeatureAddBookmark", resourceCulture);
            }
        }
        
        public static string StrFeatureAddControlPoint {
            get {
                return ResourceManager.GetString("StrFeatureAddControlPoint", resourceCulture);
            }
        }
        
        public static string StrFeatureAddNote {
            get {
                return ResourceManager.GetString("StrFeatureAddNote", resourceCulture);
            }
        }
        
        public static string StrFeatureAddRadioButton {
            get {
                return ResourceManager.GetString("StrFeatureAddRadioButton", resourceCulture);
            }
        }
        
        public static string StrFeatureAddTextBox {
            get {
                return ResourceManager.GetString("StrFeatureAddTextBox", resourceCulture);
            }
        }
        
        public static string StrFeatureAddToLegend {
            get {
                return ResourceManager.GetString("StrFeatureAddToLegend", resourceCulture);
            }
        }
        
        public static string StrFeatureAddToOpenSessionOfStudio {
            get {
                return ResourceManager.GetString("StrFeatureAddToOpenSessionOfStudio", resourceCulture);
            }
        }
        
        public static string StrFeatureAddToToolChest {
            get {
                return ResourceManager.GetString("StrFeatureAddToToolChest", resourceCulture);
            }
        }
        
        public static string StrFeatureAdministrator {
            get {
                return ResourceManager.GetString("StrFeatureAdministrator", resourceCulture);
            }
        }
        
        public static string StrFeatureAlignDistributeHorizontally {
            get {
                return ResourceManager.GetString("StrFeatureAlignDistributeHorizontally", resourceCulture);
            }
        }
        
        public static string StrFeatureAlignDistributeVertically {
            get {
                return ResourceManager.GetString("StrFeatureAlignDistributeVertically", resourceCulture);
            }
        }
        
        public static string StrFeatureAlwaysOnTop {
            get {
                return ResourceManager.GetString("StrFeatureAlwaysOnTop", resourceCulture);
            }
        }
        
        public static string StrFeatureAlwaysShowReplyIndicators {
            get {
                return ResourceManager.GetString("StrFeatureAlwaysShowReplyIndicators", resourceCulture);
            }
        }
        
        public static string StrFeatureAppClosedFilesOpen {
            get {
                return ResourceManager.GetString("StrFeatureAppClosedFilesOpen", resourceCulture);
            }
        }
        
        public static string StrFeatureApplyRedactions {
            get {
                return ResourceManager.GetString("StrFeatureApplyRedactions", resourceCulture);
            }
        }
        
        public static string StrFeatureApplyStamp {
            get {
                return ResourceManager.GetString("StrFeatureApplyStamp", resourceCulture);
            }
        }
        
        public static string StrFeatureApplytoAllPages {
            get {
                return ResourceManager.GetString("StrFeatureApplytoAllPages", resourceCulture);
            }
        }
        
        public static string StrFeatureApplyToPages {
            get {
                return ResourceManager.GetString("StrFeatureApplyToPages", resourceCulture);
            }
        }
        
        public static string StrFeatureApplyToSelectedPages {
            get {
                return ResourceManager.GetString("StrFeatureApplyToSelectedPages", resourceCulture);
            }
        }
        
        public static string StrFeatureArrow {
            get {
                return ResourceManager.GetString("StrFeatureArrow", resourceCulture);
            }
        }
        
        public static string StrFeatureAttach {
            get {
                return ResourceManager.GetString("StrFeatureAttach", resourceCulture);
            }
        }
        
        public static string StrFeatureAutoCreate {
            get {
                return ResourceManager.GetString("StrFeatureAutoCreate", resourceCulture);
            }
        }
        
        public static string StrFeatureAutoHidePanelAccess {
            get {
                return ResourceManager.GetString("StrFeatureAutoHidePanelAccess", resourceCulture);
            }
        }
        
        public static string StrFeatureAutoHideTabs {
            get {
                return ResourceManager.GetString("StrFeatureAutoHideTabs", resourceCulture);
            }
        }
        
        public static string StrFeatureBatch {
            get {
                return ResourceManager.GetString("StrFeatureBatch", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchCropAndPageSetup {
            get {
                return ResourceManager.GetString("StrFeatureBatchCropAndPageSetup", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchFlattenMarkups {
            get {
                return ResourceManager.GetString("StrFeatureBatchFlattenMarkups", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchHeaderAndFooters {
            get {
                return ResourceManager.GetString("StrFeatureBatchHeaderAndFooters", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchOverlayPages {
            get {
                return ResourceManager.GetString("StrFeatureBatchOverlayPages", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchProcessing {
            get {
                return ResourceManager.GetString("StrFeatureBatchProcessing", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchReduceFileSize {
            get {
                return ResourceManager.GetString("StrFeatureBatchReduceFileSize", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchRotatePages {
            get {
                return ResourceManager.GetString("StrFeatureBatchRotatePages", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchScript {
            get {
                return ResourceManager.GetString("StrFeatureBatchScript", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchSlipsheetPages {
            get {
                return ResourceManager.GetString("StrFeatureBatchSlipsheetPages", resourceCulture);
            }
        }
        
        public static string StrFeatureBatchSplitDocuments {
            get {
                return ResourceManager.GetString("StrFeatureBatchSplitDocuments", resourceCulture);
            }
        }
    }
}
