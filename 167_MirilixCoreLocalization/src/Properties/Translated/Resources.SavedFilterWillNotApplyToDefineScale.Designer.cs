namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrSavedFilterWillNotApply {
            get {
                return ResourceManager.GetString("StrSavedFilterWillNotApply", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentAs", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentComparisonSettings {
            get {
                return ResourceManager.GetString("StrSaveDocumentComparisonSettings", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentComparisonSettingsAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentComparisonSettingsAs", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentSecurityPolicy {
            get {
                return ResourceManager.GetString("StrSaveDocumentSecurityPolicy", resourceCulture);
            }
        }
        
        public static string StrSaveDocumentSecurityPolicyAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentSecurityPolicyAs", resourceCulture);
            }
        }
        
        public static string StrSaveEllipsis {
            get {
                return ResourceManager.GetString("StrSaveEllipsis", resourceCulture);
            }
        }
        
        public static string StrSaveEmailTemplate {
            get {
                return ResourceManager.GetString("StrSaveEmailTemplate", resourceCulture);
            }
        }
        
        public static string StrSaveEmailTemplateAs {
            get {
                return ResourceManager.GetString("StrSaveEmailTemplateAs", resourceCulture);
            }
        }
        
        public static string StrSaveEmbeddedCategories {
            get {
                return ResourceManager.GetString("StrSaveEmbeddedCategories", resourceCulture);
            }
        }
        
        public static string StrSaveExtractedPagesAs {
            get {
                return ResourceManager.GetString("StrSaveExtractedPagesAs", resourceCulture);
            }
        }
        
        public static string StrSaveFileAs {
            get {
                return ResourceManager.GetString("StrSaveFileAs", resourceCulture);
            }
        }
        
        public static string StrSaveFilePrefixColon {
            get {
                return ResourceManager.GetString("StrSaveFilePrefixColon", resourceCulture);
            }
        }
        
        public static string StrSaveFileToSharePointLibrary {
            get {
                return ResourceManager.GetString("StrSaveFileToSharePointLibrary", resourceCulture);
            }
        }
        
        public static string StrSaveFilter {
            get {
                return ResourceManager.GetString("StrSaveFilter", resourceCulture);
            }
        }
        
        public static string StrSaveForEstimate {
            get {
                return ResourceManager.GetString("StrSaveForEstimate", resourceCulture);
            }
        }
        
        public static string StrSaveHeaderFooterSettings {
            get {
                return ResourceManager.GetString("StrSaveHeaderFooterSettings", resourceCulture);
            }
        }
        
        public static string StrSaveHeaderFooterSettingsAs {
            get {
                return ResourceManager.GetString("StrSaveHeaderFooterSettingsAs", resourceCulture);
            }
        }
        
        public static string StrSaveInFolder {
            get {
                return ResourceManager.GetString("StrSaveInFolder", resourceCulture);
            }
        }
        
        public static string StrSaveJob {
            get {
                return ResourceManager.GetString("StrSaveJob", resourceCulture);
            }
        }
        
        public static string StrSaveJobBeforeExiting {
            get {
                return ResourceManager.GetString("StrSaveJobBeforeExiting", resourceCulture);
            }
        }
        
        public static string StrSaveLanguageSettingIntoDocuments {
            get {
                return ResourceManager.GetString("StrSaveLanguageSettingIntoDocuments", resourceCulture);
            }
        }
        
        public static string StrSaveLayerConfiguration {
            get {
                return ResourceManager.GetString("StrSaveLayerConfiguration", resourceCulture);
            }
        }
        
        public static string StrSaveLocalCopyOfX {
            get {
                return ResourceManager.GetString("StrSaveLocalCopyOfX", resourceCulture);
            }
        }
        
        public static string StrSaveMessage {
            get {
                return ResourceManager.GetString("StrSaveMessage", resourceCulture);
            }
        }
        
        public static string StrSaveModeColon {
            get {
                return ResourceManager.GetString("StrSaveModeColon", resourceCulture);
            }
        }
        
        public static string StrSaveMsg {
            get {
                return ResourceManager.GetString("StrSaveMsg", resourceCulture);
            }
        }
        
        public static string StrSaveOptions {
            get {
                return ResourceManager.GetString("StrSaveOptions", resourceCulture);
            }
        }
        
        public static string StrSaveOverwriteExisting {
            get {
                return ResourceManager.GetString("StrSaveOverwriteExisting", resourceCulture);
            }
        }
        
        public static string StrSavePDFFile {
            get {
                return ResourceManager.GetString("StrSavePDFFile", resourceCulture);
            }
        }
        
        public static string StrSavePictureAsEllipsis {
            get {
                return ResourceManager.GetString("StrSavePictureAsEllipsis", resourceCulture);
            }
        }
        
        public static string StrSaveProfile {
            get {
                return ResourceManager.GetString("StrSaveProfile", resourceCulture);
            }
        }
        
        public static string StrSaveProjectFile {
            get {
                return ResourceManager.GetString("StrSaveProjectFile", resourceCulture);
            }
        }
        
        public static string StrSaveReportAs {
            get {
                return ResourceManager.GetString("StrSaveReportAs", resourceCulture);
            }
        }
        
        public static string StrSaveRFSOptions {
            get {
                return ResourceManager.GetString("StrSaveRFSOptions", resourceCulture);
            }
        }
        
        public static string StrSaveRFSOptionsAs {
            get {
                return ResourceManager.GetString("StrSaveRFSOptionsAs", resourceCulture);
            }
        }
        
        public static string StrSaveScaleInPage {
            get {
                return ResourceManager.GetString("StrSaveScaleInPage", resourceCulture);
            }
        }
        
        public static string StrSaveScaleInPageNote {
            get {
                return ResourceManager.GetString("StrSaveScaleInPageNote", resourceCulture);
            }
        }
        
        public static string StrSaveSettings {
            get {
                return ResourceManager.GetString("StrSaveSettings", resourceCulture);
            }
        }
        
        public static string StrSaveSettingsColon {
            get {
                return ResourceManager.GetString("StrSaveSettingsColon", resourceCulture);
            }
        }
        
        public static string StrSaveTemplate {
            get {
                return ResourceManager.GetString("StrSaveTemplate", resourceCulture);
            }
        }
        
        public static string StrSaveTheCertificateAFile {
            get {
                return ResourceManager.GetString("StrSaveTheCertificateAFile", resourceCulture);
            }
        }
        
        public static string StrSaveTo {
            get {
                return ResourceManager.GetString("StrSaveTo", resourceCulture);
            }
        }
        
        public static string StrSaveToClipboard {
            get {
                return ResourceManager.GetString("StrSaveToClipboard", resourceCulture);
            }
        }
        
        public static string StrSaveToColon {
            get {
                return ResourceManager.GetString("StrSaveToColon", resourceCulture);
            }
        }
        
        public static string StrSaveToDisk {
            get {
                return ResourceManager.GetString("StrSaveToDisk", resourceCulture);
            }
        }
        
        public static string StrSaveToDisk1 {
            get {
                return ResourceManager.GetString("StrSaveToDisk1", resourceCulture);
            }
        }
        
        public static string StrSaveToolSet {
            get {
                return ResourceManager.GetString("StrSaveToolSet", resourceCulture);
            }
        }
        
        public static string StrSaveToProfile {
            get {
                return ResourceManager.GetString("StrSaveToProfile", resourceCulture);
            }
        }
        
        public static string StrSaveToSet {
            get {
                return ResourceManager.GetString("StrSaveToSet", resourceCulture);
            }
        }
        
        public static string StrSaveU3DFile {
            get {
                return ResourceManager.GetString("StrSaveU3DFile", resourceCulture);
            }
        }
        
        public static string StrSavingAndClosingRemoteFiles {
            get {
                return ResourceManager.GetString("StrSavingAndClosingRemoteFiles", resourceCulture);
            }
        }
        
        public static string StrSavingDocumentX {
            get {
                return ResourceManager.GetString("StrSavingDocumentX", resourceCulture);
            }
        }
        
        public static string StrSavingFileAsImage {
            get {
                return ResourceManager.GetString("StrSavingFileAsImage", resourceCulture);
            }
        }
        
        public static string StrSavingFileCanNotCloseAtThisTime {
            get {
                return ResourceManager.GetString("StrSavingFileCanNotCloseAtThisTime", resourceCulture);
            }
        }
        
        public static string StrSavingPage {
            get {
                return ResourceManager.GetString("StrSavingPage", resourceCulture);
            }
        }
        
        public static string strSavingPDFFile {
            get {
                return ResourceManager.GetString("strSavingPDFFile", resourceCulture);
            }
        }
        
        public static string strSavingU3DFile {
            get {
                return ResourceManager.GetString("strSavingU3DFile", resourceCulture);
            }
        }
        
        public static string StrScale {
            get {
                return ResourceManager.GetString("StrScale", resourceCulture);
            }
        }
        
        public static string StrScaleAdjustment {
            get {
                return ResourceManager.GetString("StrScaleAdjustment", resourceCulture);
            }
        }
        
        public static string StrScaleAppearancePropertiesForGroupedMarkups {
            get {
                return ResourceManager.GetString("StrScaleAppearancePropertiesForGroupedMarkups", resourceCulture);
            }
        }
        
        public static string StrScaleColon {
            get {
                return ResourceManager.GetString("StrScaleColon", resourceCulture);
            }
        }
        
        public static string StrScaleColor {
            get {
                return ResourceManager.GetString("StrScaleColor", resourceCulture);
            }
        }
        
        public static string StrScaleEraserWithZoom {
            get {
                return ResourceManager.GetString("StrScaleEraserWithZoom", resourceCulture);
            }
        }
        
        public static string StrScaleGroup {
            get {
                return ResourceManager.GetString("StrScaleGroup", resourceCulture);
            }
        }
        
        public static string StrScaleGroupedMarkupsProperties {
            get {
                return ResourceManager.GetString("StrScaleGroupedMarkupsProperties", resourceCulture);
            }
        }
        
        public static string StrScaleLineweights {
            get {
                return ResourceManager.GetString("StrScaleLineweights", resourceCulture);
            }
        }
        
        public static string StrScaleNotSet {
            get {
                return ResourceManager.GetString("StrScaleNotSet", resourceCulture);
            }
        }
        
        public static string StrScaleNotSetOnPage {
            get {
                return ResourceManager.GetString("StrScaleNotSetOnPage", resourceCulture);
            }
        }
        
        public static string StrScaleNotSetPageScaleReadOnlyWarning {
            get {
                return ResourceManager.GetString("StrScaleNotSetPageScaleReadOnlyWarning", resourceCulture);
            }
        }
        
        public static string StrScaleToFit {
            get {
                return ResourceManager.GetString("StrScaleToFit", resourceCulture);
            }
        }
        
        public static string StrScaleToFit1 {
            get {
                return ResourceManager.GetString("StrScaleToFit1", resourceCulture);
            }
        }
        
        public static string StrScaleVerb {
            get {
                return ResourceManager.GetString("StrScaleVerb", resourceCulture);
            }
        }
        
        public static string StrScaleWithLineThickness {
            get {
                return ResourceManager.GetString("StrScaleWithLineThickness", resourceCulture);
            }
        }
        
        public static string StrScaleX {
            get {
                return ResourceManager.GetString("StrScaleX", resourceCulture);
            }
        }
        
        public static string StrScannedColorImagesAsJPEG {
            get {
                return ResourceManager.GetString("StrScannedColorImagesAsJPEG", resourceCulture);
            }
        }
        
        public static string StrScanNext {
            get {
                return ResourceManager.GetString("StrScanNext", resourceCulture);
            }
        }
        
        public static string StrScanNextPage {
            get {
                return ResourceManager.GetString("StrScanNextPage", resourceCulture);
            }
        }
        
        public static string StrScanPreview {
            get {
                return ResourceManager.GetString("StrScanPreview", resourceCulture);
            }
        }
        
        public static string StrScanResultColon {
            get {
                return ResourceManager.GetString("StrScanResultColon", resourceCulture);
            }
        }
        
        public static string StrScriptCode {
            get {
                return ResourceManager.GetString("StrScriptCode", resourceCulture);
            }
        }
        
        public static string StrScriptEditor {
            get {
                return ResourceManager.GetString("StrScriptEditor", resourceCulture);
            }
        }
        
        public static string StrScriptFailed {
            get {
                return ResourceManager.GetString("StrScriptFailed", resourceCulture);
            }
        }
        
        public static string StrScriptHelp {
            get {
                return ResourceManager.GetString("StrScriptHelp", resourceCulture);
            }
        }
        
        public static string StrScriptManager {
            get {
                return ResourceManager.GetString("StrScriptManager", resourceCulture);
            }
        }
        
        public static string StrScriptReference {
            get {
                return ResourceManager.GetString("StrScriptReference", resourceCulture);
            }
        }
        
        public static string StrScripts {
            get {
                return ResourceManager.GetString("StrScripts", resourceCulture);
            }
        }
        
        public static string StrScroll {
            get {
                return ResourceManager.GetString("StrScroll", resourceCulture);
            }
        }
        
        public static string StrScrollLongText {
            get {
                return ResourceManager.GetString("StrScrollLongText", resourceCulture);
            }
        }
        
        public static string StrSeal {
            get {
                return ResourceManager.GetString("StrSeal", resourceCulture);
            }
        }
        
        public static string StrSearchAndReplace {
            get {
                return ResourceManager.GetString("StrSearchAndReplace", resourceCulture);
            }
        }
        
        public static string StrSearchAndReplaceWith {
            get {
                return ResourceManager.GetString("StrSearchAndReplaceWith", resourceCulture);
            }
        }
        
        public static string StrSearchDot3X {
            get {
                return ResourceManager.GetString("StrSearchDot3X", resourceCulture);
            }
        }
        
        public static string StrSearchFilenames {
            get {
                return ResourceManager.GetString("StrSearchFilenames", resourceCulture);
            }
        }
        
        public static string StrSearchFileProperties {
            get {
                return ResourceManager.GetString("StrSearchFileProperties", resourceCulture);
            }
        }
        
        public static string StrSearchForFineDetail {
            get {
                return ResourceManager.GetString("StrSearchForFineDetail", resourceCulture);
            }
        }
        
        public static string StrSearchFormFields {
            get {
                return ResourceManager.GetString("StrSearchFormFields", resourceCulture);
            }
        }
        
        public static string StrSearchInColon {
            get {
                return ResourceManager.GetString("StrSearchInColon", resourceCulture);
            }
        }
        
        public static string StrSearchIndexColon {
            get {
                return ResourceManager.GetString("StrSearchIndexColon", resourceCulture);
            }
        }
        
        public static string StrSearchingForMatchedPages {
            get {
                return ResourceManager.GetString("StrSearchingForMatchedPages", resourceCulture);
            }
        }
        
        public static string StrSearchJoinedAttendees {
            get {
                return ResourceManager.GetString("StrSearchJoinedAttendees", resourceCulture);
            }
        }
        
        public static string StrSearchMarkups {
            get {
                return ResourceManager.GetString("StrSearchMarkups", resourceCulture);
            }
        }
        
        public static string StrSearchMultipleRotations {
            get {
                return ResourceManager.GetString("StrSearchMultipleRotations", resourceCulture);
            }
        }
        
        public static string StrSearchNoun {
            get {
                return ResourceManager.GetString("StrSearchNoun", resourceCulture);
            }
        }
        
        public static string StrSearchOptions {
            get {
                return ResourceManager.GetString("StrSearchOptions", resourceCulture);
            }
        }
        
        public static string StrSearchPageInFile {
            get {
                return ResourceManager.GetString("StrSearchPageInFile", resourceCulture);
            }
        }
        
        public static string StrSearchPages {
            get {
                return ResourceManager.GetString("StrSearchPages", resourceCulture);
            }
        }
        
        public static string StrSearchTermColon {
            get {
                return ResourceManager.GetString("StrSearchTermColon", resourceCulture);
            }
        }
        
        public static string StrSearchTermsColon {
            get {
                return ResourceManager.GetString("StrSearchTermsColon", resourceCulture);
            }
        }
        
        public static string StrSearchTermSettings {
            get {
                return ResourceManager.GetString("StrSearchTermSettings", resourceCulture);
            }
        }
        
        public static string StrSearchUp {
            get {
                return ResourceManager.GetString("StrSearchUp", resourceCulture);
            }
        }
        
        public static string StrSeconds {
            get {
                return ResourceManager.GetString("StrSeconds", resourceCulture);
            }
        }
        
        public static string StrSeconds1 {
            get {
                return ResourceManager.GetString("StrSeconds1", resourceCulture);
            }
        }
        
        public static string StrSectionBoxProperties {
            get {
                return ResourceManager.GetString("StrSectionBoxProperties", resourceCulture);
            }
        }
        
        public static string StrSecureFileError {
            get {
                return ResourceManager.GetString("StrSecureFileError", resourceCulture);
            }
        }
        
        public static string StrSecureSingleFileError {
            get {
                return ResourceManager.GetString("StrSecureSingleFileError", resourceCulture);
            }
        }
        
        public static string StrSecurity {
            get {
                return ResourceManager.GetString("StrSecurity", resourceCulture);
            }
        }
        
        public static string StrSecurityCtrlL {
            get {
                return ResourceManager.GetString("StrSecurityCtrlL", resourceCulture);
            }
        }
        
        public static string StrSecurityWarning {
            get {
                return ResourceManager.GetString("StrSecurityWarning", resourceCulture);
            }
        }
        
        public static string StrSegment {
            get {
                return ResourceManager.GetString("StrSegment", resourceCulture);
            }
        }
        
        public static string StrSelect3Points {
            get {
                return ResourceManager.GetString("StrSelect3Points", resourceCulture);
            }
        }
        
        public static string StrSelectAllText {
            get {
                return ResourceManager.GetString("StrSelectAllText", resourceCulture);
            }
        }
        
        public static string StrSelectAmp {
            get {
                return ResourceManager.GetString("StrSelectAmp", resourceCulture);
            }
        }
        
        public static string StrSelectAnOptionBelow {
            get {
                return ResourceManager.GetString("StrSelectAnOptionBelow", resourceCulture);
            }
        }
        
        public static string StrSelectARegionForTheSummaryItemsColon {
            get {
                return ResourceManager.GetString("StrSelectARegionForTheSummaryItemsColon", resourceCulture);
            }
        }
        
        public static string StrSelectBoxColon {
            get {
                return ResourceManager.GetString("StrSelectBoxColon", resourceCulture);
            }
        }
        
        public static string StrSelectCategoriesTemplateColon {
            get {
                return ResourceManager.GetString("StrSelectCategoriesTemplateColon", resourceCulture);
            }
        }
        
        public static string StrSelectColon {
            get {
                return ResourceManager.GetString("StrSelectColon", resourceCulture);
            }
        }
        
        public static string StrSelectColor {
            get {
                return ResourceManager.GetString("StrSelectColor", resourceCulture);
            }
        }
        
        public static string StrSelectColorColon {
            get {
                return ResourceManager.GetString("StrSelectColorColon", resourceCulture);
            }
        }
        
        public static string StrSelectCreateTemplateColon {
            get {
                return ResourceManager.GetString("StrSelectCreateTemplateColon", resourceCulture);
            }
        }
        
        public static string StrSelectCreateTemplateColon1 {
            get {
                return ResourceManager.GetString("StrSelectCreateTemplateColon1", resourceCulture);
            }
        }
        
        public static string StrSelectCropBox {
            get {
                return ResourceManager.GetString("StrSelectCropBox", resourceCulture);
            }
        }
        
        public static string StrSelectDateFormat {
            get {
                return ResourceManager.GetString("StrSelectDateFormat", resourceCulture);
            }
        }
        
        public static string StrSelectDateFormatColon {
            get {
                return ResourceManager.GetString("StrSelectDateFormatColon", resourceCulture);
            }
        }
        
        public static string StrSelectDeskewLine {
            get {
                return ResourceManager.GetString("StrSelectDeskewLine", resourceCulture);
            }
        }
        
        public static string StrSelectDMSFolderToSaveFileTo {
            get {
                return ResourceManager.GetString("StrSelectDMSFolderToSaveFileTo", resourceCulture);
            }
        }
        
        public static string StrSelectDMSToOpenFileFrom {
            get {
                return ResourceManager.GetString("StrSelectDMSToOpenFileFrom", resourceCulture);
            }
        }
        
        public static string StrSelectDMSToSaveFileTo {
            get {
                return ResourceManager.GetString("StrSelectDMSToSaveFileTo", resourceCulture);
            }
        }
        
        public static string StrSelected {
            get {
                return ResourceManager.GetString("StrSelected", resourceCulture);
            }
        }
        
        public static string StrSelectedItems {
            get {
                return ResourceManager.GetString("StrSelectedItems", resourceCulture);
            }
        }
        
        public static string StrSelectedMarkups {
            get {
                return ResourceManager.GetString("StrSelectedMarkups", resourceCulture);
            }
        }
        
        public static string StrSelectedMessagesAllInOneFile {
            get {
                return ResourceManager.GetString("StrSelectedMessagesAllInOneFile", resourceCulture);
            }
        }
        
        public static string StrSelectedPagedDontMatch {
            get {
                return ResourceManager.GetString("StrSelectedPagedDontMatch", resourceCulture);
            }
        }
        
        public static string StrSelectedPages {
            get {
                return ResourceManager.GetString("StrSelectedPages", resourceCulture);
            }
        }
        
        public static string StrSelectedStamp_s {
            get {
                return ResourceManager.GetString("StrSelectedStamp_s", resourceCulture);
            }
        }
        
        public static string StrSelectedStamps {
            get {
                return ResourceManager.GetString("StrSelectedStamps", resourceCulture);
            }
        }
        
        public static string StrSelectedStampsEllipsis {
            get {
                return ResourceManager.GetString("StrSelectedStampsEllipsis", resourceCulture);
            }
        }
        
        public static string StrSelectedTextNotIsValid {
            get {
                return ResourceManager.GetString("StrSelectedTextNotIsValid", resourceCulture);
            }
        }
        
        public static string StrSelectedViewsSheets {
            get {
                return ResourceManager.GetString("StrSelectedViewsSheets", resourceCulture);
            }
        }
        
        public static string StrSelectEllipsis {
            get {
                return ResourceManager.GetString("StrSelectEllipsis", resourceCulture);
            }
        }
        
        public static string StrSelectEmailAddress {
            get {
                return ResourceManager.GetString("StrSelectEmailAddress", resourceCulture);
            }
        }
        
        public static string StrSelectEnterOrCalibrate {
            get {
                return ResourceManager.GetString("StrSelectEnterOrCalibrate", resourceCulture);
            }
        }
        
        public static string StrSelectFace {
            get {
                return ResourceManager.GetString("StrSelectFace", resourceCulture);
            }
        }
        
        public static string StrSelectFields {
            get {
                return ResourceManager.GetString("StrSelectFields", resourceCulture);
            }
        }
        
        public static string StrSelectFields1 {
            get {
                return ResourceManager.GetString("StrSelectFields1", resourceCulture);
            }
        }
        
        public static string StrSelectFieldsToReset {
            get {
                return ResourceManager.GetString("StrSelectFieldsToReset", resourceCulture);
            }
        }
        
        public static string StrSelectFile {
            get {
                return ResourceManager.GetString("StrSelectFile", resourceCulture);
            }
        }
        
        public static string StrSelectFile1 {
            get {
                return ResourceManager.GetString("StrSelectFile1", resourceCulture);
            }
        }
        
        public static string StrSelectFilesForConversion {
            get {
                return ResourceManager.GetString("StrSelectFilesForConversion", resourceCulture);
            }
        }
        
        public static string StrSelectFilesForLayeredPDF {
            get {
                return ResourceManager.GetString("StrSelectFilesForLayeredPDF", resourceCulture);
            }
        }
        
        public static string StrSelectFilesLinkedToWorkbook {
            get {
                return ResourceManager.GetString("StrSelectFilesLinkedToWorkbook", resourceCulture);
            }
        }
        
        public static string StrSelectFilesToAttach {
            get {
                return ResourceManager.GetString("StrSelectFilesToAttach", resourceCulture);
            }
        }
        
        public static string StrSelectFilesToCombine {
            get {
                return ResourceManager.GetString("StrSelectFilesToCombine", resourceCulture);
            }
        }
        
        public static string StrSelectFilesToCreatePDF {
            get {
                return ResourceManager.GetString("StrSelectFilesToCreatePDF", resourceCulture);
            }
        }
        
        public static string StrSelectFilesToInsert {
            get {
                return ResourceManager.GetString("StrSelectFilesToInsert", resourceCulture);
            }
        }
        
        public static string StrSelectFilesToInsert1 {
            get {
                return ResourceManager.GetString("StrSelectFilesToInsert1", resourceCulture);
            }
        }
        
        public static string StrSelectFilesToLink {
            get {
                return ResourceManager.GetString("StrSelectFilesToLink", resourceCulture);
            }
        }
        
        public static string StrSelectFileToConvertToPDF {
            get {
                return ResourceManager.GetString("StrSelectFileToConvertToPDF", resourceCulture);
            }
        }
        
        public static string StrSelectFolder {
            get {
                return ResourceManager.GetString("StrSelectFolder", resourceCulture);
            }
        }
        
        public static string StrSelectFolders {
            get {
                return ResourceManager.GetString("StrSelectFolders", resourceCulture);
            }
        }
        
        public static string StrSelectFolderSaveSession {
            get {
                return ResourceManager.GetString("StrSelectFolderSaveSession", resourceCulture);
            }
        }
        
        public static string StrSelectFolderToExtractFilesTo {
            get {
                return ResourceManager.GetString("StrSelectFolderToExtractFilesTo", resourceCulture);
            }
        }
        
        public static string StrSelectFolderToExtractFilesTo1 {
            get {
                return ResourceManager.GetString("StrSelectFolderToExtractFilesTo1", resourceCulture);
            }
        }
        
        public static string StrSelectFolderToUpload {
            get {
                return ResourceManager.GetString("StrSelectFolderToUpload", resourceCulture);
            }
        }
        
        public static string StrSelectFormFields {
            get {
                return ResourceManager.GetString("StrSelectFormFields", resourceCulture);
            }
        }
        
        public static string StrSelectFromDisk {
            get {
                return ResourceManager.GetString("StrSelectFromDisk", resourceCulture);
            }
        }
        
        public static string StrSelectFromDisk1 {
            get {
                return ResourceManager.GetString("StrSelectFromDisk1", resourceCulture);
            }
        }
        
        public static string StrSelectGroups {
            get {
                return ResourceManager.GetString("StrSelectGroups", resourceCulture);
            }
        }
        
        public static string StrSelectImageMsg {
            get {
                return ResourceManager.GetString("StrSelectImageMsg", resourceCulture);
            }
        }
        
        public static string StrSelection {
            get {
                return ResourceManager.GetString("StrSelection", resourceCulture);
            }
        }
        
        public static string StrSelectionChange {
            get {
                return ResourceManager.GetString("StrSelectionChange", resourceCulture);
            }
        }
        
        public static string StrSelectionColon {
            get {
                return ResourceManager.GetString("StrSelectionColon", resourceCulture);
            }
        }
        
        public static string StrSelectionColor {
            get {
                return ResourceManager.GetString("StrSelectionColor", resourceCulture);
            }
        }
        
        public static string StrSelectionColorColon {
            get {
                return ResourceManager.GetString("StrSelectionColorColon", resourceCulture);
            }
        }
        
        public static string StrSelectItem {
            get {
                return ResourceManager.GetString("StrSelectItem", resourceCulture);
            }
        }
        
        public static string StrSelectItemToInsert {
            get {
                return ResourceManager.GetString("StrSelectItemToInsert", resourceCulture);
            }
        }
        
        public static string StrSelectLatestRevisions {
            get {
                return ResourceManager.GetString("StrSelectLatestRevisions", resourceCulture);
            }
        }
        
        public static string StrSelectLine {
            get {
                return ResourceManager.GetString("StrSelectLine", resourceCulture);
            }
        }
        
        public static string StrSelectMarkups {
            get {
                return ResourceManager.GetString("StrSelectMarkups", resourceCulture);
            }
        }
        
        public static string StrSelectModel {
            get {
                return ResourceManager.GetString("StrSelectModel", resourceCulture);
            }
        }
        
        public static string StrSelectMultiMarkupMsg {
            get {
                return ResourceManager.GetString("StrSelectMultiMarkupMsg", resourceCulture);
            }
        }
        
        public static string StrSelectNameForNewHatchPattern {
            get {
                return ResourceManager.GetString("StrSelectNameForNewHatchPattern", resourceCulture);
            }
        }
        
        public static string StrSelectNameForNewLineStyle {
            get {
                return ResourceManager.GetString("StrSelectNameForNewLineStyle", resourceCulture);
            }
        }
        
        public static string StrSelectNameForNewProfile {
            get {
                return ResourceManager.GetString("StrSelectNameForNewProfile", resourceCulture);
            }
        }
        
        public static string StrSelectNameForNewRedactionCodeSet {
            get {
                return ResourceManager.GetString("StrSelectNameForNewRedactionCodeSet", resourceCulture);
            }
        }
        
        public static string StrSelectNameForNewToolbar {
            get {
                return ResourceManager.GetString("StrSelectNameForNewToolbar", resourceCulture);
            }
        }
        
        public static string StrSelectNameForNewViewport {
            get {
                return ResourceManager.GetString("StrSelectNameForNewViewport", resourceCulture);
            }
        }
        
        public static string StrSelectNewNameFor {
            get {
                return ResourceManager.GetString("StrSelectNewNameFor", resourceCulture);
            }
        }
        
        public static string StrSelectNewNameForRedaction {
            get {
                return ResourceManager.GetString("StrSelectNewNameForRedaction", resourceCulture);
            }
        }
        
        public static string StrSelectNewValue {
            get {
                return ResourceManager.GetString("StrSelectNewValue", resourceCulture);
            }
        }
        
        public static string StrSelectOrCreateCategoryColon {
            get {
                return ResourceManager.GetString("StrSelectOrCreateCategoryColon", resourceCulture);
            }
        }
        
        public static string StrSelectOrEnterScale {
            get {
                return ResourceManager.GetString("StrSelectOrEnterScale", resourceCulture);
            }
        }
        
        public static string StrSelectPageNumberFormatColon {
            get {
                return ResourceManager.GetString("StrSelectPageNumberFormatColon", resourceCulture);
            }
        }
        
        public static string StrSelectPages {
            get {
                return ResourceManager.GetString("StrSelectPages", resourceCulture);
            }
        }
        
        public static string StrSelectPageSetup {
            get {
                return ResourceManager.GetString("StrSelectPageSetup", resourceCulture);
            }
        }
        
        public static string StrSelectPoints {
            get {
                return ResourceManager.GetString("StrSelectPoints", resourceCulture);
            }
        }
        
        public static string StrSelectPresetOrCustomScale {
            get {
                return ResourceManager.GetString("StrSelectPresetOrCustomScale", resourceCulture);
            }
        }
        
        public static string StrSelectPreviousRevisions {
            get {
                return ResourceManager.GetString("StrSelectPreviousRevisions", resourceCulture);
            }
        }
        
        public static string StrSelectPrintWindow {
            get {
                return ResourceManager.GetString("StrSelectPrintWindow", resourceCulture);
            }
        }
        
        public static string StrSelectProjectDocument {
            get {
                return ResourceManager.GetString("StrSelectProjectDocument", resourceCulture);
            }
        }
        
        public static string StrSelectProjectDocuments {
            get {
                return ResourceManager.GetString("StrSelectProjectDocuments", resourceCulture);
            }
        }
        
        public static string StrSelectReassign {
            get {
                return ResourceManager.GetString("StrSelectReassign", resourceCulture);
            }
        }
        
        public static string StrSelectRectangle {
            get {
                return ResourceManager.GetString("StrSelectRectangle", resourceCulture);
            }
        }
        
        public static string StrSelectRectThatContains {
            get {
                return ResourceManager.GetString("StrSelectRectThatContains", resourceCulture);
            }
        }
        
        public static string StrSelectRegion {
            get {
                return ResourceManager.GetString("StrSelectRegion", resourceCulture);
            }
        }
        
        public static string StrSelectRegionForLogin {
            get {
                return ResourceManager.GetString("StrSelectRegionForLogin", resourceCulture);
            }
        }
        
        public static string StrSelectRegionInstructions {
            get {
                return ResourceManager.GetString("StrSelectRegionInstructions", resourceCulture);
            }
        }
        
        public static string StrSelectRegionToDefineScale {
            get {
                return ResourceManager.GetString("StrSelectRegionToDefineScale", resourceCulture);
            }
        }
    }
}
