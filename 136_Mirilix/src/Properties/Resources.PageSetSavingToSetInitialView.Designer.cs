namespace Mirilix.Properties {
    public partial class Resources {
        
        public static string StrPageSetSaving {
            get {
                return ResourceManager.GetString("StrPageSetSaving", cgr);
            }
        }
        
        public static string StrPageSetUpdating {
            get {
                return ResourceManager.GetString("StrPageSetUpdating", cgr);
            }
        }
        
        public static string StrPagesPanelPlusPage {
            get {
                return ResourceManager.GetString("StrPagesPanelPlusPage", cgr);
            }
        }
        
        public static string StrPagesWithoutText {
            get {
                return ResourceManager.GetString("StrPagesWithoutText", cgr);
            }
        }
        
        public static string StrPageXofY {
            get {
                return ResourceManager.GetString("StrPageXofY", cgr);
            }
        }
        
        public static string StrPan {
            get {
                return ResourceManager.GetString("StrPan", cgr);
            }
        }
        
        public static string StrPartRenderMode {
            get {
                return ResourceManager.GetString("StrPartRenderMode", cgr);
            }
        }
        
        public static string StrPassword {
            get {
                return ResourceManager.GetString("StrPassword", cgr);
            }
        }
        
        public static string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff {
            get {
                return ResourceManager.GetString("StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff", cgr);
            }
        }
        
        public static string StrPaste {
            get {
                return ResourceManager.GetString("StrPaste", cgr);
            }
        }
        
        public static string StrPasteFormatted {
            get {
                return ResourceManager.GetString("StrPasteFormatted", cgr);
            }
        }
        
        public static string StrPDFA1B {
            get {
                return ResourceManager.GetString("StrPDFA1B", cgr);
            }
        }
        
        public static string StrPDFArchive1A {
            get {
                return ResourceManager.GetString("StrPDFArchive1A", cgr);
            }
        }
        
        public static string StrPDFArchive1B {
            get {
                return ResourceManager.GetString("StrPDFArchive1B", cgr);
            }
        }
        
        public static string StrPDFArchive2A {
            get {
                return ResourceManager.GetString("StrPDFArchive2A", cgr);
            }
        }
        
        public static string StrPDFArchive2B {
            get {
                return ResourceManager.GetString("StrPDFArchive2B", cgr);
            }
        }
        
        public static string StrPDFFlowReport {
            get {
                return ResourceManager.GetString("StrPDFFlowReport", cgr);
            }
        }
        
        public static string StrPDFSummary {
            get {
                return ResourceManager.GetString("StrPDFSummary", cgr);
            }
        }
        
        public static string StrPercentDecrease {
            get {
                return ResourceManager.GetString("StrPercentDecrease", cgr);
            }
        }
        
        public static string StrPhoto {
            get {
                return ResourceManager.GetString("StrPhoto", cgr);
            }
        }
        
        public static string StrPhysicalProperties {
            get {
                return ResourceManager.GetString("StrPhysicalProperties", cgr);
            }
        }
        
        public static string StrPlay {
            get {
                return ResourceManager.GetString("StrPlay", cgr);
            }
        }
        
        public static string StrPleaseDescribeYourProblemBelow {
            get {
                return ResourceManager.GetString("StrPleaseDescribeYourProblemBelow", cgr);
            }
        }
        
        public static string StrPlus {
            get {
                return ResourceManager.GetString("StrPlus", cgr);
            }
        }
        
        public static string StrPolyLine {
            get {
                return ResourceManager.GetString("StrPolyLine", cgr);
            }
        }
        
        public static string StrPreferencePanel3DRendering {
            get {
                return ResourceManager.GetString("StrPreferencePanel3DRendering", cgr);
            }
        }
        
        public static string StrPreferencePanelCamera {
            get {
                return ResourceManager.GetString("StrPreferencePanelCamera", cgr);
            }
        }
        
        public static string StrPreferencePanelDocument {
            get {
                return ResourceManager.GetString("StrPreferencePanelDocument", cgr);
            }
        }
        
        public static string StrPreferencePanelForms {
            get {
                return ResourceManager.GetString("StrPreferencePanelForms", cgr);
            }
        }
        
        public static string StrPreferencePanelGeneral {
            get {
                return ResourceManager.GetString("StrPreferencePanelGeneral", cgr);
            }
        }
        
        public static string StrPreferencePanelGridAndSnap {
            get {
                return ResourceManager.GetString("StrPreferencePanelGridAndSnap", cgr);
            }
        }
        
        public static string StrPreferencePanelHyperlinks {
            get {
                return ResourceManager.GetString("StrPreferencePanelHyperlinks", cgr);
            }
        }
        
        public static string StrPreferencePanelImportExport {
            get {
                return ResourceManager.GetString("StrPreferencePanelImportExport", cgr);
            }
        }
        
        public static string StrPreferencePanelJavaScript {
            get {
                return ResourceManager.GetString("StrPreferencePanelJavaScript", cgr);
            }
        }
        
        public static string StrPreferencePanelMarkup {
            get {
                return ResourceManager.GetString("StrPreferencePanelMarkup", cgr);
            }
        }
        
        public static string StrPreferencePanelMarkupsTab {
            get {
                return ResourceManager.GetString("StrPreferencePanelMarkupsTab", cgr);
            }
        }
        
        public static string StrPreferencePanelNavigation {
            get {
                return ResourceManager.GetString("StrPreferencePanelNavigation", cgr);
            }
        }
        
        public static string StrPreferencePanelPDFA {
            get {
                return ResourceManager.GetString("StrPreferencePanelPDFA", cgr);
            }
        }
        
        public static string StrPreferencePanelRendering {
            get {
                return ResourceManager.GetString("StrPreferencePanelRendering", cgr);
            }
        }
        
        public static string StrPreferencePanelSets {
            get {
                return ResourceManager.GetString("StrPreferencePanelSets", cgr);
            }
        }
        
        public static string StrPreferencePanelSetsCategories {
            get {
                return ResourceManager.GetString("StrPreferencePanelSetsCategories", cgr);
            }
        }
        
        public static string StrPreferencePanelSignature {
            get {
                return ResourceManager.GetString("StrPreferencePanelSignature", cgr);
            }
        }
        
        public static string StrPreferencePanelSketchToScale {
            get {
                return ResourceManager.GetString("StrPreferencePanelSketchToScale", cgr);
            }
        }
        
        public static string StrPreferencePanelSnapshot {
            get {
                return ResourceManager.GetString("StrPreferencePanelSnapshot", cgr);
            }
        }
        
        public static string StrPreferencePanelSpelling {
            get {
                return ResourceManager.GetString("StrPreferencePanelSpelling", cgr);
            }
        }
        
        public static string StrPreferencePanelTablet {
            get {
                return ResourceManager.GetString("StrPreferencePanelTablet", cgr);
            }
        }
        
        public static string StrPreferencePhotoDragDropAttachPhoto {
            get {
                return ResourceManager.GetString("StrPreferencePhotoDragDropAttachPhoto", cgr);
            }
        }
        
        public static string StrPreferencePhotoDragDropCreateLink {
            get {
                return ResourceManager.GetString("StrPreferencePhotoDragDropCreateLink", cgr);
            }
        }
        
        public static string StrPreferences {
            get {
                return ResourceManager.GetString("StrPreferences", cgr);
            }
        }
        
        public static string StrPreferenceTabletTouchPanZoomOff {
            get {
                return ResourceManager.GetString("StrPreferenceTabletTouchPanZoomOff", cgr);
            }
        }
        
        public static string StrPreferenceTabletTouchPanZoomOn {
            get {
                return ResourceManager.GetString("StrPreferenceTabletTouchPanZoomOn", cgr);
            }
        }
        
        public static string StrPreview {
            get {
                return ResourceManager.GetString("StrPreview", cgr);
            }
        }
        
        public static string StrPrevious {
            get {
                return ResourceManager.GetString("StrPrevious", cgr);
            }
        }
        
        public static string StrPrimaryColorLights {
            get {
                return ResourceManager.GetString("StrPrimaryColorLights", cgr);
            }
        }
        
        public static string StrPrintAll {
            get {
                return ResourceManager.GetString("StrPrintAll", cgr);
            }
        }
        
        public static string StrPrintGrid {
            get {
                return ResourceManager.GetString("StrPrintGrid", cgr);
            }
        }
        
        public static string StrPrintImage {
            get {
                return ResourceManager.GetString("StrPrintImage", cgr);
            }
        }
        
        public static string StrPrintImageVectorGrid {
            get {
                return ResourceManager.GetString("StrPrintImageVectorGrid", cgr);
            }
        }
        
        public static string StrPrinting {
            get {
                return ResourceManager.GetString("StrPrinting", cgr);
            }
        }
        
        public static string StrPrintingDocument {
            get {
                return ResourceManager.GetString("StrPrintingDocument", cgr);
            }
        }
        
        public static string StrPrintingPage {
            get {
                return ResourceManager.GetString("StrPrintingPage", cgr);
            }
        }
        
        public static string StrPrintingPages {
            get {
                return ResourceManager.GetString("StrPrintingPages", cgr);
            }
        }
        
        public static string StrPrintLatestRevisions {
            get {
                return ResourceManager.GetString("StrPrintLatestRevisions", cgr);
            }
        }
        
        public static string StrPrintMarkupSummary {
            get {
                return ResourceManager.GetString("StrPrintMarkupSummary", cgr);
            }
        }
        
        public static string StrPrintPreviousRevisions {
            get {
                return ResourceManager.GetString("StrPrintPreviousRevisions", cgr);
            }
        }
        
        public static string StrPrintProcessing {
            get {
                return ResourceManager.GetString("StrPrintProcessing", cgr);
            }
        }
        
        public static string StrPrintProgress {
            get {
                return ResourceManager.GetString("StrPrintProgress", cgr);
            }
        }
        
        public static string StrPrintVector {
            get {
                return ResourceManager.GetString("StrPrintVector", cgr);
            }
        }
        
        public static string StrProcessing {
            get {
                return ResourceManager.GetString("StrProcessing", cgr);
            }
        }
        
        public static string StrProduct {
            get {
                return ResourceManager.GetString("StrProduct", cgr);
            }
        }
        
        public static string StrProjectWiseInitializationTimedOut {
            get {
                return ResourceManager.GetString("StrProjectWiseInitializationTimedOut", cgr);
            }
        }
        
        public static string StrProjectWiseOverwrite {
            get {
                return ResourceManager.GetString("StrProjectWiseOverwrite", cgr);
            }
        }
        
        public static string StrProjectWiseProperties {
            get {
                return ResourceManager.GetString("StrProjectWiseProperties", cgr);
            }
        }
        
        public static string StrProjectWiseV8i {
            get {
                return ResourceManager.GetString("StrProjectWiseV8i", cgr);
            }
        }
        
        public static string StrProjectWiseV8XM {
            get {
                return ResourceManager.GetString("StrProjectWiseV8XM", cgr);
            }
        }
        
        public static string StrProperties {
            get {
                return ResourceManager.GetString("StrProperties", cgr);
            }
        }
        
        public static string StrPropertiesPlain {
            get {
                return ResourceManager.GetString("StrPropertiesPlain", cgr);
            }
        }
        
        public static string StrQuestionExportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrQuestionExportUserDefinedColumns", cgr);
            }
        }
        
        public static string StrQuestionImportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrQuestionImportUserDefinedColumns", cgr);
            }
        }
        
        public static string StrRarelyRaster {
            get {
                return ResourceManager.GetString("StrRarelyRaster", cgr);
            }
        }
        
        public static string StrReady {
            get {
                return ResourceManager.GetString("StrReady", cgr);
            }
        }
        
        public static string StrReason {
            get {
                return ResourceManager.GetString("StrReason", cgr);
            }
        }
        
        public static string StrReasonColon {
            get {
                return ResourceManager.GetString("StrReasonColon", cgr);
            }
        }
        
        public static string StrRebuildMarkups {
            get {
                return ResourceManager.GetString("StrRebuildMarkups", cgr);
            }
        }
        
        public static string StrRecoverPathNew {
            get {
                return ResourceManager.GetString("StrRecoverPathNew", cgr);
            }
        }
        
        public static string StrRecoverStatusClosed {
            get {
                return ResourceManager.GetString("StrRecoverStatusClosed", cgr);
            }
        }
        
        public static string StrRecoverStatusFound {
            get {
                return ResourceManager.GetString("StrRecoverStatusFound", cgr);
            }
        }
        
        public static string StrRecoverStatusInvalid {
            get {
                return ResourceManager.GetString("StrRecoverStatusInvalid", cgr);
            }
        }
        
        public static string StrRecoverStatusLater {
            get {
                return ResourceManager.GetString("StrRecoverStatusLater", cgr);
            }
        }
        
        public static string StrRecoverStatusNew {
            get {
                return ResourceManager.GetString("StrRecoverStatusNew", cgr);
            }
        }
        
        public static string StrRecoverStatusNone {
            get {
                return ResourceManager.GetString("StrRecoverStatusNone", cgr);
            }
        }
        
        public static string StrRecoverStatusNotFound {
            get {
                return ResourceManager.GetString("StrRecoverStatusNotFound", cgr);
            }
        }
        
        public static string StrRecoverStatusRemove {
            get {
                return ResourceManager.GetString("StrRecoverStatusRemove", cgr);
            }
        }
        
        public static string StrRedLights {
            get {
                return ResourceManager.GetString("StrRedLights", cgr);
            }
        }
        
        public static string StrRedo {
            get {
                return ResourceManager.GetString("StrRedo", cgr);
            }
        }
        
        public static string StrReduceFileSize {
            get {
                return ResourceManager.GetString("StrReduceFileSize", cgr);
            }
        }
        
        public static string StrReduceThumbnailSize {
            get {
                return ResourceManager.GetString("StrReduceThumbnailSize", cgr);
            }
        }
        
        public static string StrReducingFileSize {
            get {
                return ResourceManager.GetString("StrReducingFileSize", cgr);
            }
        }
        
        public static string StrRenameLayer {
            get {
                return ResourceManager.GetString("StrRenameLayer", cgr);
            }
        }
        
        public static string StrRenameLayerGroup {
            get {
                return ResourceManager.GetString("StrRenameLayerGroup", cgr);
            }
        }
        
        public static string StrRenamePhoto {
            get {
                return ResourceManager.GetString("StrRenamePhoto", cgr);
            }
        }
        
        public static string StrRenameView {
            get {
                return ResourceManager.GetString("StrRenameView", cgr);
            }
        }
        
        public static string StrRenderMode {
            get {
                return ResourceManager.GetString("StrRenderMode", cgr);
            }
        }
        
        public static string StrReorderFlags {
            get {
                return ResourceManager.GetString("StrReorderFlags", cgr);
            }
        }
        
        public static string StrRequestionInformationFromServer {
            get {
                return ResourceManager.GetString("StrRequestionInformationFromServer", cgr);
            }
        }
        
        public static string StrRequired {
            get {
                return ResourceManager.GetString("StrRequired", cgr);
            }
        }
        
        public static string StrResetAllParts {
            get {
                return ResourceManager.GetString("StrResetAllParts", cgr);
            }
        }
        
        public static string StrResetColumnDisplayOrder {
            get {
                return ResourceManager.GetString("StrResetColumnDisplayOrder", cgr);
            }
        }
        
        public static string StrResetForm {
            get {
                return ResourceManager.GetString("StrResetForm", cgr);
            }
        }
        
        public static string StrResetLayers {
            get {
                return ResourceManager.GetString("StrResetLayers", cgr);
            }
        }
        
        public static string StrResetSelectedParts {
            get {
                return ResourceManager.GetString("StrResetSelectedParts", cgr);
            }
        }
        
        public static string StrResolveCalculationOrder {
            get {
                return ResourceManager.GetString("StrResolveCalculationOrder", cgr);
            }
        }
        
        public static string StrRestoreVersion {
            get {
                return ResourceManager.GetString("StrRestoreVersion", cgr);
            }
        }
        
        public static string StrRestricted {
            get {
                return ResourceManager.GetString("StrRestricted", cgr);
            }
        }
        
        public static string StrResults {
            get {
                return ResourceManager.GetString("StrResults", cgr);
            }
        }
        
        public static string StrRetry {
            get {
                return ResourceManager.GetString("StrRetry", cgr);
            }
        }
        
        public static string StrRFSExceptionOccurred {
            get {
                return ResourceManager.GetString("StrRFSExceptionOccurred", cgr);
            }
        }
        
        public static string StrRight {
            get {
                return ResourceManager.GetString("StrRight", cgr);
            }
        }
        
        public static string StrRightToLeft {
            get {
                return ResourceManager.GetString("StrRightToLeft", cgr);
            }
        }
        
        public static string StrRotate {
            get {
                return ResourceManager.GetString("StrRotate", cgr);
            }
        }
        
        public static string StrSampleColon {
            get {
                return ResourceManager.GetString("StrSampleColon", cgr);
            }
        }
        
        public static string StrSaveAs {
            get {
                return ResourceManager.GetString("StrSaveAs", cgr);
            }
        }
        
        public static string StrSaveCategoryTemplate {
            get {
                return ResourceManager.GetString("StrSaveCategoryTemplate", cgr);
            }
        }
        
        public static string StrSaveChanges {
            get {
                return ResourceManager.GetString("StrSaveChanges", cgr);
            }
        }
        
        public static string StrSaved {
            get {
                return ResourceManager.GetString("StrSaved", cgr);
            }
        }
        
        public static string StrSavedAsPDFA {
            get {
                return ResourceManager.GetString("StrSavedAsPDFA", cgr);
            }
        }
        
        public static string StrSaveDocumentAs {
            get {
                return ResourceManager.GetString("StrSaveDocumentAs", cgr);
            }
        }
        
        public static string StrSaveEmbeddedCategories {
            get {
                return ResourceManager.GetString("StrSaveEmbeddedCategories", cgr);
            }
        }
        
        public static string StrSaveLayerConfiguration {
            get {
                return ResourceManager.GetString("StrSaveLayerConfiguration", cgr);
            }
        }
        
        public static string StrSaveMsg {
            get {
                return ResourceManager.GetString("StrSaveMsg", cgr);
            }
        }
        
        public static string StrSaveToDisk {
            get {
                return ResourceManager.GetString("StrSaveToDisk", cgr);
            }
        }
        
        public static string StrSavingFileAsImage {
            get {
                return ResourceManager.GetString("StrSavingFileAsImage", cgr);
            }
        }
        
        public static string StrSavingPage {
            get {
                return ResourceManager.GetString("StrSavingPage", cgr);
            }
        }
        
        public static string StrScreen {
            get {
                return ResourceManager.GetString("StrScreen", cgr);
            }
        }
        
        public static string StrScriptFailed {
            get {
                return ResourceManager.GetString("StrScriptFailed", cgr);
            }
        }
        
        public static string StrSecurityWarning {
            get {
                return ResourceManager.GetString("StrSecurityWarning", cgr);
            }
        }
        
        public static string StrSelect {
            get {
                return ResourceManager.GetString("StrSelect", cgr);
            }
        }
        
        public static string StrSelectAll {
            get {
                return ResourceManager.GetString("StrSelectAll", cgr);
            }
        }
        
        public static string StrSelectColor {
            get {
                return ResourceManager.GetString("StrSelectColor", cgr);
            }
        }
        
        public static string StrSelectDMSFolderToSaveFileTo {
            get {
                return ResourceManager.GetString("StrSelectDMSFolderToSaveFileTo", cgr);
            }
        }
        
        public static string StrSelectDMSToOpenFileFrom {
            get {
                return ResourceManager.GetString("StrSelectDMSToOpenFileFrom", cgr);
            }
        }
        
        public static string StrSelectDMSToSaveFileTo {
            get {
                return ResourceManager.GetString("StrSelectDMSToSaveFileTo", cgr);
            }
        }
        
        public static string StrSelected {
            get {
                return ResourceManager.GetString("StrSelected", cgr);
            }
        }
        
        public static string StrSelectedPages {
            get {
                return ResourceManager.GetString("StrSelectedPages", cgr);
            }
        }
        
        public static string StrSelectFilesToAttach {
            get {
                return ResourceManager.GetString("StrSelectFilesToAttach", cgr);
            }
        }
        
        public static string StrSelectFolder {
            get {
                return ResourceManager.GetString("StrSelectFolder", cgr);
            }
        }
        
        public static string StrSelectFolderToExtractFilesTo {
            get {
                return ResourceManager.GetString("StrSelectFolderToExtractFilesTo", cgr);
            }
        }
        
        public static string StrSelectFromDisk {
            get {
                return ResourceManager.GetString("StrSelectFromDisk", cgr);
            }
        }
        
        public static string StrSelectImageMsg {
            get {
                return ResourceManager.GetString("StrSelectImageMsg", cgr);
            }
        }
        
        public static string StrSelectionColor {
            get {
                return ResourceManager.GetString("StrSelectionColor", cgr);
            }
        }
        
        public static string StrSelectLatestRevisions {
            get {
                return ResourceManager.GetString("StrSelectLatestRevisions", cgr);
            }
        }
        
        public static string StrSelectMultiMarkupMsg {
            get {
                return ResourceManager.GetString("StrSelectMultiMarkupMsg", cgr);
            }
        }
        
        public static string StrSelectPoints {
            get {
                return ResourceManager.GetString("StrSelectPoints", cgr);
            }
        }
        
        public static string StrSelectPreviousRevisions {
            get {
                return ResourceManager.GetString("StrSelectPreviousRevisions", cgr);
            }
        }
        
        public static string StrSelectRectangle {
            get {
                return ResourceManager.GetString("StrSelectRectangle", cgr);
            }
        }
        
        public static string StrSelectRegion {
            get {
                return ResourceManager.GetString("StrSelectRegion", cgr);
            }
        }
        
        public static string StrSelectTextMsg {
            get {
                return ResourceManager.GetString("StrSelectTextMsg", cgr);
            }
        }
        
        public static string StrSequence {
            get {
                return ResourceManager.GetString("StrSequence", cgr);
            }
        }
        
        public static string StrSerialNumber {
            get {
                return ResourceManager.GetString("StrSerialNumber", cgr);
            }
        }
        
        public static string StrSetAsDefault {
            get {
                return ResourceManager.GetString("StrSetAsDefault", cgr);
            }
        }
        
        public static string StrSetBoundingBoxColor {
            get {
                return ResourceManager.GetString("StrSetBoundingBoxColor", cgr);
            }
        }
        
        public static string StrSetByOnAt {
            get {
                return ResourceManager.GetString("StrSetByOnAt", cgr);
            }
        }
        
        public static string StrSetClosing {
            get {
                return ResourceManager.GetString("StrSetClosing", cgr);
            }
        }
        
        public static string StrSetClosingMessage {
            get {
                return ResourceManager.GetString("StrSetClosingMessage", cgr);
            }
        }
        
        public static string StrSetCouldNotFindFile {
            get {
                return ResourceManager.GetString("StrSetCouldNotFindFile", cgr);
            }
        }
        
        public static string StrSetDefault3DView {
            get {
                return ResourceManager.GetString("StrSetDefault3DView", cgr);
            }
        }
        
        public static string StrSetMarkupLayer {
            get {
                return ResourceManager.GetString("StrSetMarkupLayer", cgr);
            }
        }
        
        public static string StrSetSelectionColors {
            get {
                return ResourceManager.GetString("StrSetSelectionColors", cgr);
            }
        }
        
        public static string StrSetsToggleThumbnails {
            get {
                return ResourceManager.GetString("StrSetsToggleThumbnails", cgr);
            }
        }
        
        public static string StrSetsVersionWarningTitle {
            get {
                return ResourceManager.GetString("StrSetsVersionWarningTitle", cgr);
            }
        }
        
        public static string StrShadedIllustration {
            get {
                return ResourceManager.GetString("StrShadedIllustration", cgr);
            }
        }
        
        public static string StrShadedVertices {
            get {
                return ResourceManager.GetString("StrShadedVertices", cgr);
            }
        }
        
        public static string StrShadedWireframe {
            get {
                return ResourceManager.GetString("StrShadedWireframe", cgr);
            }
        }
        
        public static string StrSharepoint2007 {
            get {
                return ResourceManager.GetString("StrSharepoint2007", cgr);
            }
        }
        
        public static string StrSharePointLimitedPersonMatchesFormat {
            get {
                return ResourceManager.GetString("StrSharePointLimitedPersonMatchesFormat", cgr);
            }
        }
        
        public static string StrSharePointOverwrite {
            get {
                return ResourceManager.GetString("StrSharePointOverwrite", cgr);
            }
        }
        
        public static string StrShortcutAlt {
            get {
                return ResourceManager.GetString("StrShortcutAlt", cgr);
            }
        }
        
        public static string StrShortcutCtrl {
            get {
                return ResourceManager.GetString("StrShortcutCtrl", cgr);
            }
        }
        
        public static string StrShortcutShift {
            get {
                return ResourceManager.GetString("StrShortcutShift", cgr);
            }
        }
        
        public static string StrShow {
            get {
                return ResourceManager.GetString("StrShow", cgr);
            }
        }
        
        public static string StrShow3DHoverToolbar {
            get {
                return ResourceManager.GetString("StrShow3DHoverToolbar", cgr);
            }
        }
        
        public static string StrShowAll {
            get {
                return ResourceManager.GetString("StrShowAll", cgr);
            }
        }
        
        public static string StrShowAllLayers {
            get {
                return ResourceManager.GetString("StrShowAllLayers", cgr);
            }
        }
        
        public static string StrShowAllParts {
            get {
                return ResourceManager.GetString("StrShowAllParts", cgr);
            }
        }
        
        public static string StrShowCoverPageInSideBySide {
            get {
                return ResourceManager.GetString("StrShowCoverPageInSideBySide", cgr);
            }
        }
        
        public static string StrShowCrossSection {
            get {
                return ResourceManager.GetString("StrShowCrossSection", cgr);
            }
        }
        
        public static string StrShowExportLayers {
            get {
                return ResourceManager.GetString("StrShowExportLayers", cgr);
            }
        }
        
        public static string StrShowLayer {
            get {
                return ResourceManager.GetString("StrShowLayer", cgr);
            }
        }
        
        public static string StrShowLayersOnPageOnly {
            get {
                return ResourceManager.GetString("StrShowLayersOnPageOnly", cgr);
            }
        }
        
        public static string StrShowModelTree {
            get {
                return ResourceManager.GetString("StrShowModelTree", cgr);
            }
        }
        
        public static string StrShowPageLabel {
            get {
                return ResourceManager.GetString("StrShowPageLabel", cgr);
            }
        }
        
        public static string StrShowPrintLayers {
            get {
                return ResourceManager.GetString("StrShowPrintLayers", cgr);
            }
        }
        
        public static string StrShowSectionBox {
            get {
                return ResourceManager.GetString("StrShowSectionBox", cgr);
            }
        }
        
        public static string StrShowToolbar {
            get {
                return ResourceManager.GetString("StrShowToolbar", cgr);
            }
        }
        
        public static string StrSignDocument {
            get {
                return ResourceManager.GetString("StrSignDocument", cgr);
            }
        }
        
        public static string StrSignedByColonSpace {
            get {
                return ResourceManager.GetString("StrSignedByColonSpace", cgr);
            }
        }
        
        public static string StrSigningTimeColonSpace {
            get {
                return ResourceManager.GetString("StrSigningTimeColonSpace", cgr);
            }
        }
        
        public static string StrSite {
            get {
                return ResourceManager.GetString("StrSite", cgr);
            }
        }
        
        public static string StrSize {
            get {
                return ResourceManager.GetString("StrSize", cgr);
            }
        }
        
        public static string StrSkip {
            get {
                return ResourceManager.GetString("StrSkip", cgr);
            }
        }
        
        public static string StrSmall {
            get {
                return ResourceManager.GetString("StrSmall", cgr);
            }
        }
        
        public static string StrSnapshot {
            get {
                return ResourceManager.GetString("StrSnapshot", cgr);
            }
        }
        
        public static string StrSolid {
            get {
                return ResourceManager.GetString("StrSolid", cgr);
            }
        }
        
        public static string StrSolidOutline {
            get {
                return ResourceManager.GetString("StrSolidOutline", cgr);
            }
        }
        
        public static string StrSolidWireframe {
            get {
                return ResourceManager.GetString("StrSolidWireframe", cgr);
            }
        }
        
        public static string StrSortLayersAlphabetically {
            get {
                return ResourceManager.GetString("StrSortLayersAlphabetically", cgr);
            }
        }
        
        public static string StrSpace {
            get {
                return ResourceManager.GetString("StrSpace", cgr);
            }
        }
        
        public static string StrSpaceItems {
            get {
                return ResourceManager.GetString("StrSpaceItems", cgr);
            }
        }
        
        public static string StrSpin {
            get {
                return ResourceManager.GetString("StrSpin", cgr);
            }
        }
        
        public static string StrStack {
            get {
                return ResourceManager.GetString("StrStack", cgr);
            }
        }
        
        public static string StrStart {
            get {
                return ResourceManager.GetString("StrStart", cgr);
            }
        }
        
        public static string StrStatus {
            get {
                return ResourceManager.GetString("StrStatus", cgr);
            }
        }
        
        public static string StrSubject {
            get {
                return ResourceManager.GetString("StrSubject", cgr);
            }
        }
        
        public static string StrSubset {
            get {
                return ResourceManager.GetString("StrSubset", cgr);
            }
        }
        
        public static string StrSuccess {
            get {
                return ResourceManager.GetString("StrSuccess", cgr);
            }
        }
        
        public static string StrSummary {
            get {
                return ResourceManager.GetString("StrSummary", cgr);
            }
        }
        
        public static string StrSwitchToOrthogonal {
            get {
                return ResourceManager.GetString("StrSwitchToOrthogonal", cgr);
            }
        }
        
        public static string StrSwitchToPerspective {
            get {
                return ResourceManager.GetString("StrSwitchToPerspective", cgr);
            }
        }
        
        public static string StrSystemResolution {
            get {
                return ResourceManager.GetString("StrSystemResolution", cgr);
            }
        }
        
        public static string StrTab3DModelTree {
            get {
                return ResourceManager.GetString("StrTab3DModelTree", cgr);
            }
        }
        
        public static string StrTabBookmarks {
            get {
                return ResourceManager.GetString("StrTabBookmarks", cgr);
            }
        }
        
        public static string StrTabJavaScriptConsole {
            get {
                return ResourceManager.GetString("StrTabJavaScriptConsole", cgr);
            }
        }
        
        public static string StrTabLayers {
            get {
                return ResourceManager.GetString("StrTabLayers", cgr);
            }
        }
        
        public static string StrTabletPC {
            get {
                return ResourceManager.GetString("StrTabletPC", cgr);
            }
        }
        
        public static string StrTabMarkups {
            get {
                return ResourceManager.GetString("StrTabMarkups", cgr);
            }
        }
        
        public static string StrTabPageSets {
            get {
                return ResourceManager.GetString("StrTabPageSets", cgr);
            }
        }
        
        public static string StrTabSignatures {
            get {
                return ResourceManager.GetString("StrTabSignatures", cgr);
            }
        }
        
        public static string StrTabSpaces {
            get {
                return ResourceManager.GetString("StrTabSpaces", cgr);
            }
        }
        
        public static string StrTabThumbnails {
            get {
                return ResourceManager.GetString("StrTabThumbnails", cgr);
            }
        }
        
        public static string StrTemplate {
            get {
                return ResourceManager.GetString("StrTemplate", cgr);
            }
        }
        
        public static string StrText {
            get {
                return ResourceManager.GetString("StrText", cgr);
            }
        }
        
        public static string StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges {
            get {
                return ResourceManager.GetString("StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges", cgr);
            }
        }
        
        public static string StrTheFileCouldNotBeSaved {
            get {
                return ResourceManager.GetString("StrTheFileCouldNotBeSaved", cgr);
            }
        }
        
        public static string StrTheFileIsAlreadyInList {
            get {
                return ResourceManager.GetString("StrTheFileIsAlreadyInList", cgr);
            }
        }
        
        public static string StrTheFileIsProtectedBatch {
            get {
                return ResourceManager.GetString("StrTheFileIsProtectedBatch", cgr);
            }
        }
        
        public static string StrTiltX {
            get {
                return ResourceManager.GetString("StrTiltX", cgr);
            }
        }
        
        public static string StrTiltY {
            get {
                return ResourceManager.GetString("StrTiltY", cgr);
            }
        }
        
        public static string StrTimestampColonSpace {
            get {
                return ResourceManager.GetString("StrTimestampColonSpace", cgr);
            }
        }
        
        public static string StrTitleAskAttachLogsSupport {
            get {
                return ResourceManager.GetString("StrTitleAskAttachLogsSupport", cgr);
            }
        }
        
        public static string StrTo {
            get {
                return ResourceManager.GetString("StrTo", cgr);
            }
        }
        
        public static string TransactionSetCustomProperty {
            get {
                return ResourceManager.GetString("TransactionSetCustomProperty", cgr);
            }
        }
        
        public static string TransactionSetInitialView {
            get {
                return ResourceManager.GetString("TransactionSetInitialView", cgr);
            }
        }
    }
}
