namespace Mirilix.Windows.Properties {
    public partial class Resources {

        public static string StrRedo {
            get {
                return ResourceManager.GetString("StrRedo", resourceCulture);
            }
        }

        public static string StrReduceFileSize {
            get {
                return ResourceManager.GetString("StrReduceFileSize", resourceCulture);
            }
        }

        public static string StrReduceFileSizeCustomSettings {
            get {
                return ResourceManager.GetString("StrReduceFileSizeCustomSettings", resourceCulture);
            }
        }

        public static string StrReduceFileSizeMantainRevisionsQuestion {
            get {
                return ResourceManager.GetString("StrReduceFileSizeMantainRevisionsQuestion", resourceCulture);
            }
        }

        public static string StrReduceFileSizeResults {
            get {
                return ResourceManager.GetString("StrReduceFileSizeResults", resourceCulture);
            }
        }

        public static string StrReduceThumbnailSize {
            get {
                return ResourceManager.GetString("StrReduceThumbnailSize", resourceCulture);
            }
        }

        public static string StrReducingFileSize {
            get {
                return ResourceManager.GetString("StrReducingFileSize", resourceCulture);
            }
        }

        public static string StrRefresh {
            get {
                return ResourceManager.GetString("StrRefresh", resourceCulture);
            }
        }

        public static string StrRefreshingHierarchy {
            get {
                return ResourceManager.GetString("StrRefreshingHierarchy", resourceCulture);
            }
        }

        public static string StrRefreshingSessionDocumentsDot3X {
            get {
                return ResourceManager.GetString("StrRefreshingSessionDocumentsDot3X", resourceCulture);
            }
        }

        public static string StrRegion {
            get {
                return ResourceManager.GetString("StrRegion", resourceCulture);
            }
        }

        public static string StrRelativePath {
            get {
                return ResourceManager.GetString("StrRelativePath", resourceCulture);
            }
        }

        public static string StrRemoteFileDownload {
            get {
                return ResourceManager.GetString("StrRemoteFileDownload", resourceCulture);
            }
        }

        public static string StrRemoteFileDownloadFileName {
            get {
                return ResourceManager.GetString("StrRemoteFileDownloadFileName", resourceCulture);
            }
        }

        public static string StrRemoteFileSaveProgress {
            get {
                return ResourceManager.GetString("StrRemoteFileSaveProgress", resourceCulture);
            }
        }

        public static string StrRemotePackageCancelled {
            get {
                return ResourceManager.GetString("StrRemotePackageCancelled", resourceCulture);
            }
        }

        public static string StrRemotePackageClosed {
            get {
                return ResourceManager.GetString("StrRemotePackageClosed", resourceCulture);
            }
        }

        public static string StrRemotePackageDownload {
            get {
                return ResourceManager.GetString("StrRemotePackageDownload", resourceCulture);
            }
        }

        public static string StrRemotePackageFailedPassword {
            get {
                return ResourceManager.GetString("StrRemotePackageFailedPassword", resourceCulture);
            }
        }

        public static string StrRemotePackageFailedURL {
            get {
                return ResourceManager.GetString("StrRemotePackageFailedURL", resourceCulture);
            }
        }

        public static string StrRemotePackageOpen {
            get {
                return ResourceManager.GetString("StrRemotePackageOpen", resourceCulture);
            }
        }

        public static string StrRemotePackagePosting {
            get {
                return ResourceManager.GetString("StrRemotePackagePosting", resourceCulture);
            }
        }

        public static string StrRemotePackageSaveCancelled {
            get {
                return ResourceManager.GetString("StrRemotePackageSaveCancelled", resourceCulture);
            }
        }

        public static string StrRemotePackageUnknownSize {
            get {
                return ResourceManager.GetString("StrRemotePackageUnknownSize", resourceCulture);
            }
        }

        public static string StrRemotePackageWaiting {
            get {
                return ResourceManager.GetString("StrRemotePackageWaiting", resourceCulture);
            }
        }

        public static string StrRemove {
            get {
                return ResourceManager.GetString("StrRemove", resourceCulture);
            }
        }

        public static string StrRemoveFileFromSession {
            get {
                return ResourceManager.GetString("StrRemoveFileFromSession", resourceCulture);
            }
        }

        public static string StrRemoveFromList {
            get {
                return ResourceManager.GetString("StrRemoveFromList", resourceCulture);
            }
        }

        public static string StrRemoveScale {
            get {
                return ResourceManager.GetString("StrRemoveScale", resourceCulture);
            }
        }

        public static string StrRename {
            get {
                return ResourceManager.GetString("StrRename", resourceCulture);
            }
        }

        public static string StrRenameFilesAndFolders {
            get {
                return ResourceManager.GetString("StrRenameFilesAndFolders", resourceCulture);
            }
        }

        public static string StrRenameGroup {
            get {
                return ResourceManager.GetString("StrRenameGroup", resourceCulture);
            }
        }

        public static string StrRenameItems {
            get {
                return ResourceManager.GetString("StrRenameItems", resourceCulture);
            }
        }

        public static string StrRenameLayer {
            get {
                return ResourceManager.GetString("StrRenameLayer", resourceCulture);
            }
        }

        public static string StrRenameLayerGroup {
            get {
                return ResourceManager.GetString("StrRenameLayerGroup", resourceCulture);
            }
        }

        public static string StrRenamePhoto {
            get {
                return ResourceManager.GetString("StrRenamePhoto", resourceCulture);
            }
        }

        public static string StrRenameView {
            get {
                return ResourceManager.GetString("StrRenameView", resourceCulture);
            }
        }

        public static string StrRenderMode {
            get {
                return ResourceManager.GetString("StrRenderMode", resourceCulture);
            }
        }

        public static string StrReorder3DViews {
            get {
                return ResourceManager.GetString("StrReorder3DViews", resourceCulture);
            }
        }

        public static string StrReorderBookmarks {
            get {
                return ResourceManager.GetString("StrReorderBookmarks", resourceCulture);
            }
        }

        public static string StrReorderFlags {
            get {
                return ResourceManager.GetString("StrReorderFlags", resourceCulture);
            }
        }

        public static string StrReorderLayers {
            get {
                return ResourceManager.GetString("StrReorderLayers", resourceCulture);
            }
        }

        public static string StrReorderPages {
            get {
                return ResourceManager.GetString("StrReorderPages", resourceCulture);
            }
        }

        public static string StrRepair {
            get {
                return ResourceManager.GetString("StrRepair", resourceCulture);
            }
        }

        public static string StrRepairFontsOnOpen {
            get {
                return ResourceManager.GetString("StrRepairFontsOnOpen", resourceCulture);
            }
        }

        public static string StrRepairPageContent {
            get {
                return ResourceManager.GetString("StrRepairPageContent", resourceCulture);
            }
        }

        public static string StrRepairPDF {
            get {
                return ResourceManager.GetString("StrRepairPDF", resourceCulture);
            }
        }

        public static string StrRepairPDFReportDescription {
            get {
                return ResourceManager.GetString("StrRepairPDFReportDescription", resourceCulture);
            }
        }

        public static string StrRepairPDFReportQuestion {
            get {
                return ResourceManager.GetString("StrRepairPDFReportQuestion", resourceCulture);
            }
        }

        public static string StrRepairPDFSaveBackup {
            get {
                return ResourceManager.GetString("StrRepairPDFSaveBackup", resourceCulture);
            }
        }

        public static string StrReplace {
            get {
                return ResourceManager.GetString("StrReplace", resourceCulture);
            }
        }

        public static string StrReplaceContentOnlyMsg {
            get {
                return ResourceManager.GetString("StrReplaceContentOnlyMsg", resourceCulture);
            }
        }

        public static string StrReplacedPagesFormat {
            get {
                return ResourceManager.GetString("StrReplacedPagesFormat", resourceCulture);
            }
        }

        public static string StrReplacedWith {
            get {
                return ResourceManager.GetString("StrReplacedWith", resourceCulture);
            }
        }

        public static string StrReplaceFile {
            get {
                return ResourceManager.GetString("StrReplaceFile", resourceCulture);
            }
        }

        public static string StrReplaceFileInSession {
            get {
                return ResourceManager.GetString("StrReplaceFileInSession", resourceCulture);
            }
        }

        public static string StrReplacePages {
            get {
                return ResourceManager.GetString("StrReplacePages", resourceCulture);
            }
        }

        public static string StrReplaceXWithY {
            get {
                return ResourceManager.GetString("StrReplaceXWithY", resourceCulture);
            }
        }

        public static string StrReplacingPagesIn {
            get {
                return ResourceManager.GetString("StrReplacingPagesIn", resourceCulture);
            }
        }

        public static string StrReplacingText {
            get {
                return ResourceManager.GetString("StrReplacingText", resourceCulture);
            }
        }

        public static string StrReplies {
            get {
                return ResourceManager.GetString("StrReplies", resourceCulture);
            }
        }

        public static string StrReply {
            get {
                return ResourceManager.GetString("StrReply", resourceCulture);
            }
        }

        public static string StrReport {
            get {
                return ResourceManager.GetString("StrReport", resourceCulture);
            }
        }

        public static string StrRequestAttendeesFollowMe {
            get {
                return ResourceManager.GetString("StrRequestAttendeesFollowMe", resourceCulture);
            }
        }

        public static string StrRequestionInformationFromServer {
            get {
                return ResourceManager.GetString("StrRequestionInformationFromServer", resourceCulture);
            }
        }

        public static string StrRequestReceived {
            get {
                return ResourceManager.GetString("StrRequestReceived", resourceCulture);
            }
        }

        public static string StrRequired {
            get {
                return ResourceManager.GetString("StrRequired", resourceCulture);
            }
        }

        public static string StrReselect {
            get {
                return ResourceManager.GetString("StrReselect", resourceCulture);
            }
        }

        public static string StrResetAllParts {
            get {
                return ResourceManager.GetString("StrResetAllParts", resourceCulture);
            }
        }

        public static string StrResetCaptionPosition {
            get {
                return ResourceManager.GetString("StrResetCaptionPosition", resourceCulture);
            }
        }

        public static string StrResetColumnDisplayOrder {
            get {
                return ResourceManager.GetString("StrResetColumnDisplayOrder", resourceCulture);
            }
        }

        public static string StrResetExtensionLength {
            get {
                return ResourceManager.GetString("StrResetExtensionLength", resourceCulture);
            }
        }

        public static string StrResetForm {
            get {
                return ResourceManager.GetString("StrResetForm", resourceCulture);
            }
        }

        public static string StrResetLayers {
            get {
                return ResourceManager.GetString("StrResetLayers", resourceCulture);
            }
        }

        public static string StrResetSelectedParts {
            get {
                return ResourceManager.GetString("StrResetSelectedParts", resourceCulture);
            }
        }

        public static string StrResizeStamp {
            get {
                return ResourceManager.GetString("StrResizeStamp", resourceCulture);
            }
        }

        public static string StrResolveCalculationOrder {
            get {
                return ResourceManager.GetString("StrResolveCalculationOrder", resourceCulture);
            }
        }

        public static string StrRestoreVersion {
            get {
                return ResourceManager.GetString("StrRestoreVersion", resourceCulture);
            }
        }

        public static string StrRestricted {
            get {
                return ResourceManager.GetString("StrRestricted", resourceCulture);
            }
        }

        public static string StrRestrictedSigCert {
            get {
                return ResourceManager.GetString("StrRestrictedSigCert", resourceCulture);
            }
        }

        public static string StrRestrictedUser {
            get {
                return ResourceManager.GetString("StrRestrictedUser", resourceCulture);
            }
        }

        public static string StrResultCancelled {
            get {
                return ResourceManager.GetString("StrResultCancelled", resourceCulture);
            }
        }

        public static string StrResults {
            get {
                return ResourceManager.GetString("StrResults", resourceCulture);
            }
        }

        public static string StrResultsCompleted {
            get {
                return ResourceManager.GetString("StrResultsCompleted", resourceCulture);
            }
        }

        public static string StrRetry {
            get {
                return ResourceManager.GetString("StrRetry", resourceCulture);
            }
        }

        public static string StrRetryDownload {
            get {
                return ResourceManager.GetString("StrRetryDownload", resourceCulture);
            }
        }

        public static string StrRetryUpload {
            get {
                return ResourceManager.GetString("StrRetryUpload", resourceCulture);
            }
        }

        public static string StrReuse {
            get {
                return ResourceManager.GetString("StrReuse", resourceCulture);
            }
        }

        public static string StrRevertChanges {
            get {
                return ResourceManager.GetString("StrRevertChanges", resourceCulture);
            }
        }

        public static string StrReviewing {
            get {
                return ResourceManager.GetString("StrReviewing", resourceCulture);
            }
        }

        public static string StrReviewText {
            get {
                return ResourceManager.GetString("StrReviewText", resourceCulture);
            }
        }

        public static string StrReviewTextMsg {
            get {
                return ResourceManager.GetString("StrReviewTextMsg", resourceCulture);
            }
        }

        public static string StrRevisedPage {
            get {
                return ResourceManager.GetString("StrRevisedPage", resourceCulture);
            }
        }

        public static string StrRevisedPageOnly {
            get {
                return ResourceManager.GetString("StrRevisedPageOnly", resourceCulture);
            }
        }

        public static string StrReviseFiles {
            get {
                return ResourceManager.GetString("StrReviseFiles", resourceCulture);
            }
        }

        public static string StrRevision {
            get {
                return ResourceManager.GetString("StrRevision", resourceCulture);
            }
        }

        public static string StrRevisionHistory {
            get {
                return ResourceManager.GetString("StrRevisionHistory", resourceCulture);
            }
        }

        public static string StrRevokeCheckOut {
            get {
                return ResourceManager.GetString("StrRevokeCheckOut", resourceCulture);
            }
        }

        public static string StrRexFillSpeed {
            get {
                return ResourceManager.GetString("StrRexFillSpeed", resourceCulture);
            }
        }

        public static string StrRexSettings {
            get {
                return ResourceManager.GetString("StrRexSettings", resourceCulture);
            }
        }

        public static string StrRexToolSize {
            get {
                return ResourceManager.GetString("StrRexToolSize", resourceCulture);
            }
        }

        public static string StrRFSExceptionOccurred {
            get {
                return ResourceManager.GetString("StrRFSExceptionOccurred", resourceCulture);
            }
        }

        public static string StrRFSHighMidQuality {
            get {
                return ResourceManager.GetString("StrRFSHighMidQuality", resourceCulture);
            }
        }

        public static string StrRFSHighQuality {
            get {
                return ResourceManager.GetString("StrRFSHighQuality", resourceCulture);
            }
        }

        public static string StrRFSLowQuality1 {
            get {
                return ResourceManager.GetString("StrRFSLowQuality1", resourceCulture);
            }
        }

        public static string StrRFSLowQuality2 {
            get {
                return ResourceManager.GetString("StrRFSLowQuality2", resourceCulture);
            }
        }

        public static string StrRFSMidLowQuality1 {
            get {
                return ResourceManager.GetString("StrRFSMidLowQuality1", resourceCulture);
            }
        }

        public static string StrRFSMidLowQuality2 {
            get {
                return ResourceManager.GetString("StrRFSMidLowQuality2", resourceCulture);
            }
        }

        public static string StrRFSMidQuality {
            get {
                return ResourceManager.GetString("StrRFSMidQuality", resourceCulture);
            }
        }

        public static string StrRight {
            get {
                return ResourceManager.GetString("StrRight", resourceCulture);
            }
        }

        public static string StrRightArrow {
            get {
                return ResourceManager.GetString("StrRightArrow", resourceCulture);
            }
        }

        public static string StrRightPointer {
            get {
                return ResourceManager.GetString("StrRightPointer", resourceCulture);
            }
        }

        public static string StrRightToLeft {
            get {
                return ResourceManager.GetString("StrRightToLeft", resourceCulture);
            }
        }

        public static string StrRiseDrop {
            get {
                return ResourceManager.GetString("StrRiseDrop", resourceCulture);
            }
        }

        public static string StrRollover {
            get {
                return ResourceManager.GetString("StrRollover", resourceCulture);
            }
        }

        public static string StrRoomExtraction {
            get {
                return ResourceManager.GetString("StrRoomExtraction", resourceCulture);
            }
        }

        public static string StrRotate {
            get {
                return ResourceManager.GetString("StrRotate", resourceCulture);
            }
        }

        public static string StrRotatePages {
            get {
                return ResourceManager.GetString("StrRotatePages", resourceCulture);
            }
        }

        public static string StrRotateX {
            get {
                return ResourceManager.GetString("StrRotateX", resourceCulture);
            }
        }

        public static string StrRotation {
            get {
                return ResourceManager.GetString("StrRotation", resourceCulture);
            }
        }

        public static string StrSampleColon {
            get {
                return ResourceManager.GetString("StrSampleColon", resourceCulture);
            }
        }

        public static string StrSaturation {
            get {
                return ResourceManager.GetString("StrSaturation", resourceCulture);
            }
        }

        public static string StrSaturday {
            get {
                return ResourceManager.GetString("StrSaturday", resourceCulture);
            }
        }

        public static string StrSave {
            get {
                return ResourceManager.GetString("StrSave", resourceCulture);
            }
        }

        public static string StrSaveALocalCopy {
            get {
                return ResourceManager.GetString("StrSaveALocalCopy", resourceCulture);
            }
        }

        public static string StrSaveAs {
            get {
                return ResourceManager.GetString("StrSaveAs", resourceCulture);
            }
        }

        public static string StrSaveBCXTitle {
            get {
                return ResourceManager.GetString("StrSaveBCXTitle", resourceCulture);
            }
        }

        public static string StrSaveCategoryTemplate {
            get {
                return ResourceManager.GetString("StrSaveCategoryTemplate", resourceCulture);
            }
        }

        public static string StrSaveChanges {
            get {
                return ResourceManager.GetString("StrSaveChanges", resourceCulture);
            }
        }

        public static string StrSaveCollapseState {
            get {
                return ResourceManager.GetString("StrSaveCollapseState", resourceCulture);
            }
        }

        public static string StrSaveConfiguration {
            get {
                return ResourceManager.GetString("StrSaveConfiguration", resourceCulture);
            }
        }

        public static string StrSaved {
            get {
                return ResourceManager.GetString("StrSaved", resourceCulture);
            }
        }

        public static string StrSavedAsPDFA {
            get {
                return ResourceManager.GetString("StrSavedAsPDFA", resourceCulture);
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

        public static string StrSaveLayerConfiguration {
            get {
                return ResourceManager.GetString("StrSaveLayerConfiguration", resourceCulture);
            }
        }

        public static string StrSaveMsg {
            get {
                return ResourceManager.GetString("StrSaveMsg", resourceCulture);
            }
        }

        public static string StrSaveProfile {
            get {
                return ResourceManager.GetString("StrSaveProfile", resourceCulture);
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

        public static string StrSaveTemplate {
            get {
                return ResourceManager.GetString("StrSaveTemplate", resourceCulture);
            }
        }

        public static string StrSaveToDisk {
            get {
                return ResourceManager.GetString("StrSaveToDisk", resourceCulture);
            }
        }

        public static string StrSaveToolSet {
            get {
                return ResourceManager.GetString("StrSaveToolSet", resourceCulture);
            }
        }

        public static string StrSaveToSet {
            get {
                return ResourceManager.GetString("StrSaveToSet", resourceCulture);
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

        public static string StrScale {
            get {
                return ResourceManager.GetString("StrScale", resourceCulture);
            }
        }

        public static string StrScaleGroup {
            get {
                return ResourceManager.GetString("StrScaleGroup", resourceCulture);
            }
        }

        public static string StrScaleValue {
            get {
                return ResourceManager.GetString("StrScaleValue", resourceCulture);
            }
        }

        public static string StrScaleX {
            get {
                return ResourceManager.GetString("StrScaleX", resourceCulture);
            }
        }

        public static string StrScreen {
            get {
                return ResourceManager.GetString("StrScreen", resourceCulture);
            }
        }

        public static string StrScriptFailed {
            get {
                return ResourceManager.GetString("StrScriptFailed", resourceCulture);
            }
        }

        public static string StrScroll {
            get {
                return ResourceManager.GetString("StrScroll", resourceCulture);
            }
        }

        public static string StrSearch {
            get {
                return ResourceManager.GetString("StrSearch", resourceCulture);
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

        public static string StrSearchingForMatchedPages {
            get {
                return ResourceManager.GetString("StrSearchingForMatchedPages", resourceCulture);
            }
        }

        public static string StrSeconds {
            get {
                return ResourceManager.GetString("StrSeconds", resourceCulture);
            }
        }

        public static string StrSecurity {
            get {
                return ResourceManager.GetString("StrSecurity", resourceCulture);
            }
        }

        public static string StrSecurityWarning {
            get {
                return ResourceManager.GetString("StrSecurityWarning", resourceCulture);
            }
        }

        public static string StrSelect {
            get {
                return ResourceManager.GetString("StrSelect", resourceCulture);
            }
        }

        public static string StrSelectAll {
            get {
                return ResourceManager.GetString("StrSelectAll", resourceCulture);
            }
        }

        public static string StrSelectColor {
            get {
                return ResourceManager.GetString("StrSelectColor", resourceCulture);
            }
        }

        public static string StrSelectCropBox {
            get {
                return ResourceManager.GetString("StrSelectCropBox", resourceCulture);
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

        public static string StrSelectedLayersKey {
            get {
                return ResourceManager.GetString("StrSelectedLayersKey", resourceCulture);
            }
        }

        public static string StrSelectedPages {
            get {
                return ResourceManager.GetString("StrSelectedPages", resourceCulture);
            }
        }

        public static string StrSelectedTextNotIsValid {
            get {
                return ResourceManager.GetString("StrSelectedTextNotIsValid", resourceCulture);
            }
        }

        public static string StrSelectEmailAddress {
            get {
                return ResourceManager.GetString("StrSelectEmailAddress", resourceCulture);
            }
        }

        public static string StrSelectFilesForLayeredPDF {
            get {
                return ResourceManager.GetString("StrSelectFilesForLayeredPDF", resourceCulture);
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

        public static string StrSelectFolderToExtractFilesToColon {
            get {
                return ResourceManager.GetString("StrSelectFolderToExtractFilesToColon", resourceCulture);
            }
        }

        public static string StrSelectFolderToUpload {
            get {
                return ResourceManager.GetString("StrSelectFolderToUpload", resourceCulture);
            }
        }

        public static string StrSelectFromDisk {
            get {
                return ResourceManager.GetString("StrSelectFromDisk", resourceCulture);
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

        public static string StrSelectionColor {
            get {
                return ResourceManager.GetString("StrSelectionColor", resourceCulture);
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

        public static string StrSelectPages {
            get {
                return ResourceManager.GetString("StrSelectPages", resourceCulture);
            }
        }

        public static string StrSelectPoints {
            get {
                return ResourceManager.GetString("StrSelectPoints", resourceCulture);
            }
        }

        public static string StrSelectPreviousRevisions {
            get {
                return ResourceManager.GetString("StrSelectPreviousRevisions", resourceCulture);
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

        public static string StrSelectRegionToDefineScale {
            get {
                return ResourceManager.GetString("StrSelectRegionToDefineScale", resourceCulture);
            }
        }

        public static string StrSelectRegionToPlaceArc {
            get {
                return ResourceManager.GetString("StrSelectRegionToPlaceArc", resourceCulture);
            }
        }

        public static string StrSelectRegionToPlaceElipse {
            get {
                return ResourceManager.GetString("StrSelectRegionToPlaceElipse", resourceCulture);
            }
        }

        public static string StrSelectRegionToPlaceImage {
            get {
                return ResourceManager.GetString("StrSelectRegionToPlaceImage", resourceCulture);
            }
        }

        public static string StrSelectSpaceName {
            get {
                return ResourceManager.GetString("StrSelectSpaceName", resourceCulture);
            }
        }

        public static string StrSelectTemplateFolder {
            get {
                return ResourceManager.GetString("StrSelectTemplateFolder", resourceCulture);
            }
        }

        public static string StrSelectTextMsg {
            get {
                return ResourceManager.GetString("StrSelectTextMsg", resourceCulture);
            }
        }

        public static string StrSelectTheTagRegion {
            get {
                return ResourceManager.GetString("StrSelectTheTagRegion", resourceCulture);
            }
        }

        public static string StrSelectTwoPointsToCalibrateMeasureTool {
            get {
                return ResourceManager.GetString("StrSelectTwoPointsToCalibrateMeasureTool", resourceCulture);
            }
        }

        public static string StrSelectUniqueTag {
            get {
                return ResourceManager.GetString("StrSelectUniqueTag", resourceCulture);
            }
        }
    }
}
