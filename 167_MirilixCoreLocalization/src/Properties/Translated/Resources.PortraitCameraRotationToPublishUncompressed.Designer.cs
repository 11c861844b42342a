namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        public static string StrPortraitCameraRotationColon {
            get {
                return Resources.ResourceManager.GetString("StrPortraitCameraRotationColon", Resources.resourceCulture);
            }
        }

        public static string StrPortraitPages {
            get {
                return Resources.ResourceManager.GetString("StrPortraitPages", Resources.resourceCulture);
            }
        }

        public static string StrPosition {
            get {
                return Resources.ResourceManager.GetString("StrPosition", Resources.resourceCulture);
            }
        }

        public static string StrPositionColon {
            get {
                return Resources.ResourceManager.GetString("StrPositionColon", Resources.resourceCulture);
            }
        }

        public static string StrPostProcess {
            get {
                return Resources.ResourceManager.GetString("StrPostProcess", Resources.resourceCulture);
            }
        }

        public static string StrPowerPointPresentationFilter {
            get {
                return Resources.ResourceManager.GetString("StrPowerPointPresentationFilter", Resources.resourceCulture);
            }
        }

        public static string StrPowerPointShowFilter {
            get {
                return Resources.ResourceManager.GetString("StrPowerPointShowFilter", Resources.resourceCulture);
            }
        }

        public static string StrPowerPointTemplateFilter {
            get {
                return Resources.ResourceManager.GetString("StrPowerPointTemplateFilter", Resources.resourceCulture);
            }
        }

        public static string StrPowerSave {
            get {
                return Resources.ResourceManager.GetString("StrPowerSave", Resources.resourceCulture);
            }
        }

        public static string StrPrecision {
            get {
                return Resources.ResourceManager.GetString("StrPrecision", Resources.resourceCulture);
            }
        }

        public static string StrPrecisionColon {
            get {
                return Resources.ResourceManager.GetString("StrPrecisionColon", Resources.resourceCulture);
            }
        }

        public static string StrPreferenceDefaultModeColon {
            get {
                return Resources.ResourceManager.GetString("StrPreferenceDefaultModeColon", Resources.resourceCulture);
            }
        }

        public static string StrPreferenceModeLastUsed {
            get {
                return Resources.ResourceManager.GetString("StrPreferenceModeLastUsed", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanel3DRendering {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanel3DRendering", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelCategoryInterface {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelCategoryInterface", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelCategoryWindow {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelCategoryWindow", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelGridAndSnap {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelGridAndSnap", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelImportExport {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelImportExport", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelMarkupsList {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelMarkupsList", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelPresentation {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelPresentation", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelRendering {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelRendering", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelRoomExtraction {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelRoomExtraction", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelSetsCategories {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelSetsCategories", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelSetSettings {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelSetSettings", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelSketchToScale {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelSketchToScale", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelSpelling {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelSpelling", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelStartup {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelStartup", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePanelTablet {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePanelTablet", Resources.resourceCulture);
            }
        }

        public static string StrPreferencePhotoDragDropAttachPhoto {
            get {
                return Resources.ResourceManager.GetString("StrPreferencePhotoDragDropAttachPhoto", Resources.resourceCulture);
            }
        }

        public static string StrPreferenceSet {
            get {
                return Resources.ResourceManager.GetString("StrPreferenceSet", Resources.resourceCulture);
            }
        }

        public static string StrPreferencesMenuOption {
            get {
                return Resources.ResourceManager.GetString("StrPreferencesMenuOption", Resources.resourceCulture);
            }
        }

        public static string StrPreferencesXML {
            get {
                return Resources.ResourceManager.GetString("StrPreferencesXML", Resources.resourceCulture);
            }
        }

        public static string StrPreferenceTabletTouchPanZoomOff {
            get {
                return Resources.ResourceManager.GetString("StrPreferenceTabletTouchPanZoomOff", Resources.resourceCulture);
            }
        }

        public static string StrPreferenceTabletTouchPanZoomOn {
            get {
                return Resources.ResourceManager.GetString("StrPreferenceTabletTouchPanZoomOn", Resources.resourceCulture);
            }
        }

        public static string StrPrefix {
            get {
                return Resources.ResourceManager.GetString("StrPrefix", Resources.resourceCulture);
            }
        }

        public static string StrPrefix1 {
            get {
                return Resources.ResourceManager.GetString("StrPrefix1", Resources.resourceCulture);
            }
        }

        public static string StrPrefixColon {
            get {
                return Resources.ResourceManager.GetString("StrPrefixColon", Resources.resourceCulture);
            }
        }

        public static string StrPrependedPagesFormat {
            get {
                return Resources.ResourceManager.GetString("StrPrependedPagesFormat", Resources.resourceCulture);
            }
        }

        public static string StrPrependedWith {
            get {
                return Resources.ResourceManager.GetString("StrPrependedWith", Resources.resourceCulture);
            }
        }

        public static string StrPrependSetNameToTitle {
            get {
                return Resources.ResourceManager.GetString("StrPrependSetNameToTitle", Resources.resourceCulture);
            }
        }

        public static string StrPreProcessResults {
            get {
                return Resources.ResourceManager.GetString("StrPreProcessResults", Resources.resourceCulture);
            }
        }

        public static string StrPreset {
            get {
                return Resources.ResourceManager.GetString("StrPreset", Resources.resourceCulture);
            }
        }

        public static string StrPresetColon {
            get {
                return Resources.ResourceManager.GetString("StrPresetColon", Resources.resourceCulture);
            }
        }

        public static string StrPresets {
            get {
                return Resources.ResourceManager.GetString("StrPresets", Resources.resourceCulture);
            }
        }

        public static string StrPressEscapeKey {
            get {
                return Resources.ResourceManager.GetString("StrPressEscapeKey", Resources.resourceCulture);
            }
        }

        public static string StrPressFinishWhenTheScanJobIsComplete {
            get {
                return Resources.ResourceManager.GetString("StrPressFinishWhenTheScanJobIsComplete", Resources.resourceCulture);
            }
        }

        public static string StrPressureSensitive {
            get {
                return Resources.ResourceManager.GetString("StrPressureSensitive", Resources.resourceCulture);
            }
        }

        public static string StrPreview {
            get {
                return Resources.ResourceManager.GetString("StrPreview", Resources.resourceCulture);
            }
        }

        public static string StrPreviewColon {
            get {
                return Resources.ResourceManager.GetString("StrPreviewColon", Resources.resourceCulture);
            }
        }

        public static string StrPreviewFilenamepdf {
            get {
                return Resources.ResourceManager.GetString("StrPreviewFilenamepdf", Resources.resourceCulture);
            }
        }

        public static string StrPreviewTag {
            get {
                return Resources.ResourceManager.GetString("StrPreviewTag", Resources.resourceCulture);
            }
        }

        public static string StrPrevious {
            get {
                return Resources.ResourceManager.GetString("StrPrevious", Resources.resourceCulture);
            }
        }

        public static string StrPreviousRevisionColonSpace {
            get {
                return Resources.ResourceManager.GetString("StrPreviousRevisionColonSpace", Resources.resourceCulture);
            }
        }

        public static string StrPreviousRevisionsColon {
            get {
                return Resources.ResourceManager.GetString("StrPreviousRevisionsColon", Resources.resourceCulture);
            }
        }

        public static string StrPrimaryColor {
            get {
                return Resources.ResourceManager.GetString("StrPrimaryColor", Resources.resourceCulture);
            }
        }

        public static string StrPrimaryColors {
            get {
                return Resources.ResourceManager.GetString("StrPrimaryColors", Resources.resourceCulture);
            }
        }

        public static string StrPrimaryServeColon {
            get {
                return Resources.ResourceManager.GetString("StrPrimaryServeColon", Resources.resourceCulture);
            }
        }

        public static string StrPrintAll {
            get {
                return Resources.ResourceManager.GetString("StrPrintAll", Resources.resourceCulture);
            }
        }

        public static string StrPrintBorder {
            get {
                return Resources.ResourceManager.GetString("StrPrintBorder", Resources.resourceCulture);
            }
        }

        public static string StrPrintColon {
            get {
                return Resources.ResourceManager.GetString("StrPrintColon", Resources.resourceCulture);
            }
        }

        public static string StrPrintColorAsBlack {
            get {
                return Resources.ResourceManager.GetString("StrPrintColorAsBlack", Resources.resourceCulture);
            }
        }

        public static string StrPrintCurrentView {
            get {
                return Resources.ResourceManager.GetString("StrPrintCurrentView", Resources.resourceCulture);
            }
        }

        public static string StrPrintDataTypeColon {
            get {
                return Resources.ResourceManager.GetString("StrPrintDataTypeColon", Resources.resourceCulture);
            }
        }

        public static string StrPrintEllipsis {
            get {
                return Resources.ResourceManager.GetString("StrPrintEllipsis", Resources.resourceCulture);
            }
        }

        public static string StrPrinter {
            get {
                return Resources.ResourceManager.GetString("StrPrinter", Resources.resourceCulture);
            }
        }

        public static string StrPrinterCommunicationError {
            get {
                return Resources.ResourceManager.GetString("StrPrinterCommunicationError", Resources.resourceCulture);
            }
        }

        public static string StrPrinterDriverColon {
            get {
                return Resources.ResourceManager.GetString("StrPrinterDriverColon", Resources.resourceCulture);
            }
        }

        public static string StrPrinterLimit {
            get {
                return Resources.ResourceManager.GetString("StrPrinterLimit", Resources.resourceCulture);
            }
        }

        public static string StrPrinterMonitor {
            get {
                return Resources.ResourceManager.GetString("StrPrinterMonitor", Resources.resourceCulture);
            }
        }

        public static string StrPrinterOptions {
            get {
                return Resources.ResourceManager.GetString("StrPrinterOptions", Resources.resourceCulture);
            }
        }

        public static string StrPrinterPageManager {
            get {
                return Resources.ResourceManager.GetString("StrPrinterPageManager", Resources.resourceCulture);
            }
        }

        public static string StrPrinterSetup {
            get {
                return Resources.ResourceManager.GetString("StrPrinterSetup", Resources.resourceCulture);
            }
        }

        public static string StrPrintGrid {
            get {
                return Resources.ResourceManager.GetString("StrPrintGrid", Resources.resourceCulture);
            }
        }

        public static string StrPrintImage {
            get {
                return Resources.ResourceManager.GetString("StrPrintImage", Resources.resourceCulture);
            }
        }

        public static string StrPrintImageVectorGrid {
            get {
                return Resources.ResourceManager.GetString("StrPrintImageVectorGrid", Resources.resourceCulture);
            }
        }

        public static string StrPrinting {
            get {
                return Resources.ResourceManager.GetString("StrPrinting", Resources.resourceCulture);
            }
        }

        public static string StrPrintingColon {
            get {
                return Resources.ResourceManager.GetString("StrPrintingColon", Resources.resourceCulture);
            }
        }

        public static string StrPrintingDocument {
            get {
                return Resources.ResourceManager.GetString("StrPrintingDocument", Resources.resourceCulture);
            }
        }

        public static string StrPrintingDocument1Of1filename {
            get {
                return Resources.ResourceManager.GetString("StrPrintingDocument1Of1filename", Resources.resourceCulture);
            }
        }

        public static string StrPrintingEngineColon {
            get {
                return Resources.ResourceManager.GetString("StrPrintingEngineColon", Resources.resourceCulture);
            }
        }

        public static string StrPrintingPage {
            get {
                return Resources.ResourceManager.GetString("StrPrintingPage", Resources.resourceCulture);
            }
        }

        public static string StrPrintingPages {
            get {
                return Resources.ResourceManager.GetString("StrPrintingPages", Resources.resourceCulture);
            }
        }

        public static string StrPrintLatestRevisions {
            get {
                return Resources.ResourceManager.GetString("StrPrintLatestRevisions", Resources.resourceCulture);
            }
        }

        public static string StrPrintMarkupSummary {
            get {
                return Resources.ResourceManager.GetString("StrPrintMarkupSummary", Resources.resourceCulture);
            }
        }

        public static string StrPrintOptions {
            get {
                return Resources.ResourceManager.GetString("StrPrintOptions", Resources.resourceCulture);
            }
        }

        public static string StrPrintPopUps {
            get {
                return Resources.ResourceManager.GetString("StrPrintPopUps", Resources.resourceCulture);
            }
        }

        public static string StrPrintPreviewEllipsis {
            get {
                return Resources.ResourceManager.GetString("StrPrintPreviewEllipsis", Resources.resourceCulture);
            }
        }

        public static string StrPrintPreviousRevisions {
            get {
                return Resources.ResourceManager.GetString("StrPrintPreviousRevisions", Resources.resourceCulture);
            }
        }

        public static string StrPrintProcessing {
            get {
                return Resources.ResourceManager.GetString("StrPrintProcessing", Resources.resourceCulture);
            }
        }

        public static string StrPrintProcessing1 {
            get {
                return Resources.ResourceManager.GetString("StrPrintProcessing1", Resources.resourceCulture);
            }
        }

        public static string StrPrintProgress {
            get {
                return Resources.ResourceManager.GetString("StrPrintProgress", Resources.resourceCulture);
            }
        }

        public static string StrPrintQuality {
            get {
                return Resources.ResourceManager.GetString("StrPrintQuality", Resources.resourceCulture);
            }
        }

        public static string StrPrintRange150 {
            get {
                return Resources.ResourceManager.GetString("StrPrintRange150", Resources.resourceCulture);
            }
        }

        public static string StrPrintScalingColon {
            get {
                return Resources.ResourceManager.GetString("StrPrintScalingColon", Resources.resourceCulture);
            }
        }

        public static string StrPrintStyle {
            get {
                return Resources.ResourceManager.GetString("StrPrintStyle", Resources.resourceCulture);
            }
        }

        public static string StrPrintTarget {
            get {
                return Resources.ResourceManager.GetString("StrPrintTarget", Resources.resourceCulture);
            }
        }

        public static string StrPrintVector {
            get {
                return Resources.ResourceManager.GetString("StrPrintVector", Resources.resourceCulture);
            }
        }

        public static string StrPrintWindow {
            get {
                return Resources.ResourceManager.GetString("StrPrintWindow", Resources.resourceCulture);
            }
        }

        public static string StrPrintWithMarkup {
            get {
                return Resources.ResourceManager.GetString("StrPrintWithMarkup", Resources.resourceCulture);
            }
        }

        public static string StrPrintWorksheet {
            get {
                return Resources.ResourceManager.GetString("StrPrintWorksheet", Resources.resourceCulture);
            }
        }

        public static string StrPriority {
            get {
                return Resources.ResourceManager.GetString("StrPriority", Resources.resourceCulture);
            }
        }

        public static string StrPrivateData {
            get {
                return Resources.ResourceManager.GetString("StrPrivateData", Resources.resourceCulture);
            }
        }

        public static string StrProblemColon {
            get {
                return Resources.ResourceManager.GetString("StrProblemColon", Resources.resourceCulture);
            }
        }

        public static string StrProblemWithTipsXMLInvalidHeader {
            get {
                return Resources.ResourceManager.GetString("StrProblemWithTipsXMLInvalidHeader", Resources.resourceCulture);
            }
        }

        public static string StrProcess {
            get {
                return Resources.ResourceManager.GetString("StrProcess", Resources.resourceCulture);
            }
        }

        public static string StrProcessAllContent {
            get {
                return Resources.ResourceManager.GetString("StrProcessAllContent", Resources.resourceCulture);
            }
        }

        public static string StrProcessColor {
            get {
                return Resources.ResourceManager.GetString("StrProcessColor", Resources.resourceCulture);
            }
        }

        public static string StrProcessDone {
            get {
                return Resources.ResourceManager.GetString("StrProcessDone", Resources.resourceCulture);
            }
        }

        public static string StrProcessImages {
            get {
                return Resources.ResourceManager.GetString("StrProcessImages", Resources.resourceCulture);
            }
        }

        public static string StrProcessing {
            get {
                return Resources.ResourceManager.GetString("StrProcessing", Resources.resourceCulture);
            }
        }

        public static string StrProcessing1 {
            get {
                return Resources.ResourceManager.GetString("StrProcessing1", Resources.resourceCulture);
            }
        }

        public static string StrProcessingColors {
            get {
                return Resources.ResourceManager.GetString("StrProcessingColors", Resources.resourceCulture);
            }
        }

        public static string StrProcessingDefinitions {
            get {
                return Resources.ResourceManager.GetString("StrProcessingDefinitions", Resources.resourceCulture);
            }
        }

        public static string StrProcessingEdges {
            get {
                return Resources.ResourceManager.GetString("StrProcessingEdges", Resources.resourceCulture);
            }
        }

        public static string StrProcessingElement {
            get {
                return Resources.ResourceManager.GetString("StrProcessingElement", Resources.resourceCulture);
            }
        }

        public static string StrProcessingElement2 {
            get {
                return Resources.ResourceManager.GetString("StrProcessingElement2", Resources.resourceCulture);
            }
        }

        public static string StrProcessingFiles {
            get {
                return Resources.ResourceManager.GetString("StrProcessingFiles", Resources.resourceCulture);
            }
        }

        public static string StrProcessingFilesD2DMessage {
            get {
                return Resources.ResourceManager.GetString("StrProcessingFilesD2DMessage", Resources.resourceCulture);
            }
        }

        public static string StrProcessingGeometry {
            get {
                return Resources.ResourceManager.GetString("StrProcessingGeometry", Resources.resourceCulture);
            }
        }

        public static string StrProcessingItem {
            get {
                return Resources.ResourceManager.GetString("StrProcessingItem", Resources.resourceCulture);
            }
        }

        public static string StrProcessingLayers {
            get {
                return Resources.ResourceManager.GetString("StrProcessingLayers", Resources.resourceCulture);
            }
        }

        public static string StrProcessingMarkups {
            get {
                return Resources.ResourceManager.GetString("StrProcessingMarkups", Resources.resourceCulture);
            }
        }

        public static string StrProcessingMaterials {
            get {
                return Resources.ResourceManager.GetString("StrProcessingMaterials", Resources.resourceCulture);
            }
        }

        public static string StrProcessingSingleElement {
            get {
                return Resources.ResourceManager.GetString("StrProcessingSingleElement", Resources.resourceCulture);
            }
        }

        public static string StrProcessingTextures {
            get {
                return Resources.ResourceManager.GetString("StrProcessingTextures", Resources.resourceCulture);
            }
        }

        public static string StrProcessingXofY {
            get {
                return Resources.ResourceManager.GetString("StrProcessingXofY", Resources.resourceCulture);
            }
        }

        public static string StrProcessResultsForFile {
            get {
                return Resources.ResourceManager.GetString("StrProcessResultsForFile", Resources.resourceCulture);
            }
        }

        public static string StrProcessScannedContentOnly {
            get {
                return Resources.ResourceManager.GetString("StrProcessScannedContentOnly", Resources.resourceCulture);
            }
        }

        public static string StrProcessTime {
            get {
                return Resources.ResourceManager.GetString("StrProcessTime", Resources.resourceCulture);
            }
        }

        public static string StrProcessTypeColon {
            get {
                return Resources.ResourceManager.GetString("StrProcessTypeColon", Resources.resourceCulture);
            }
        }

        public static string StrProcessWipeoutsTextMasksAndOLEObjects {
            get {
                return Resources.ResourceManager.GetString("StrProcessWipeoutsTextMasksAndOLEObjects", Resources.resourceCulture);
            }
        }

        public static string StrProcessWipepoutsTextMasksAndOLEObjects {
            get {
                return Resources.ResourceManager.GetString("StrProcessWipepoutsTextMasksAndOLEObjects", Resources.resourceCulture);
            }
        }

        public static string StrProductColon {
            get {
                return Resources.ResourceManager.GetString("StrProductColon", Resources.resourceCulture);
            }
        }

        public static string StrProductx {
            get {
                return Resources.ResourceManager.GetString("StrProductx", Resources.resourceCulture);
            }
        }

        public static string StrProfile {
            get {
                return Resources.ResourceManager.GetString("StrProfile", Resources.resourceCulture);
            }
        }

        public static string StrProfileAlreadyExists {
            get {
                return Resources.ResourceManager.GetString("StrProfileAlreadyExists", Resources.resourceCulture);
            }
        }

        public static string StrProfileAlreadyExistsDoYouWantToOverwrite {
            get {
                return Resources.ResourceManager.GetString("StrProfileAlreadyExistsDoYouWantToOverwrite", Resources.resourceCulture);
            }
        }

        public static string StrProfileIsReadOnly {
            get {
                return Resources.ResourceManager.GetString("StrProfileIsReadOnly", Resources.resourceCulture);
            }
        }

        public static string StrProfileNameCannotBeBlank {
            get {
                return Resources.ResourceManager.GetString("StrProfileNameCannotBeBlank", Resources.resourceCulture);
            }
        }

        public static string StrProfileNameContainsInvalidCharacters {
            get {
                return Resources.ResourceManager.GetString("StrProfileNameContainsInvalidCharacters", Resources.resourceCulture);
            }
        }

        public static string StrProfiles {
            get {
                return Resources.ResourceManager.GetString("StrProfiles", Resources.resourceCulture);
            }
        }

        public static string StrProgress {
            get {
                return Resources.ResourceManager.GetString("StrProgress", Resources.resourceCulture);
            }
        }

        public static string StrProgress1 {
            get {
                return Resources.ResourceManager.GetString("StrProgress1", Resources.resourceCulture);
            }
        }

        public static string StrProgressClosingApplication {
            get {
                return Resources.ResourceManager.GetString("StrProgressClosingApplication", Resources.resourceCulture);
            }
        }

        public static string StrProgressClosingDocument {
            get {
                return Resources.ResourceManager.GetString("StrProgressClosingDocument", Resources.resourceCulture);
            }
        }

        public static string StrProgressColon {
            get {
                return Resources.ResourceManager.GetString("StrProgressColon", Resources.resourceCulture);
            }
        }

        public static string StrProgressConverting {
            get {
                return Resources.ResourceManager.GetString("StrProgressConverting", Resources.resourceCulture);
            }
        }

        public static string StrProgressExportingModel {
            get {
                return Resources.ResourceManager.GetString("StrProgressExportingModel", Resources.resourceCulture);
            }
        }

        public static string StrProgressInitializing {
            get {
                return Resources.ResourceManager.GetString("StrProgressInitializing", Resources.resourceCulture);
            }
        }

        public static string StrProgressLoadingApplication {
            get {
                return Resources.ResourceManager.GetString("StrProgressLoadingApplication", Resources.resourceCulture);
            }
        }

        public static string StrProgressLoadingPages {
            get {
                return Resources.ResourceManager.GetString("StrProgressLoadingPages", Resources.resourceCulture);
            }
        }

        public static string StrProgressSaving {
            get {
                return Resources.ResourceManager.GetString("StrProgressSaving", Resources.resourceCulture);
            }
        }

        public static string StrProgressValidating {
            get {
                return Resources.ResourceManager.GetString("StrProgressValidating", Resources.resourceCulture);
            }
        }

        public static string StrProject {
            get {
                return Resources.ResourceManager.GetString("StrProject", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivity {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivity", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityCopiedFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityCopiedFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityCopyingFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityCopyingFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityCreatedOn {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityCreatedOn", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityDeletedFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityDeletedFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityDeletedOn {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityDeletedOn", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityDeletingFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityDeletingFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityProjectCreatedOn {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityProjectCreatedOn", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityUploadedFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityUploadedFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectActivityUploadingFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectActivityUploadingFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectAndDrawing {
            get {
                return Resources.ResourceManager.GetString("StrProjectAndDrawing", Resources.resourceCulture);
            }
        }

        public static string StrProjectColon {
            get {
                return Resources.ResourceManager.GetString("StrProjectColon", Resources.resourceCulture);
            }
        }

        public static string StrProjectCopy {
            get {
                return Resources.ResourceManager.GetString("StrProjectCopy", Resources.resourceCulture);
            }
        }

        public static string StrProjectDeleteDescription {
            get {
                return Resources.ResourceManager.GetString("StrProjectDeleteDescription", Resources.resourceCulture);
            }
        }

        public static string StrProjectDeleteFile {
            get {
                return Resources.ResourceManager.GetString("StrProjectDeleteFile", Resources.resourceCulture);
            }
        }

        public static string StrProjectDeleteFolder {
            get {
                return Resources.ResourceManager.GetString("StrProjectDeleteFolder", Resources.resourceCulture);
            }
        }

        public static string StrProjectDescription {
            get {
                return Resources.ResourceManager.GetString("StrProjectDescription", Resources.resourceCulture);
            }
        }

        public static string StrProjectFileExists {
            get {
                return Resources.ResourceManager.GetString("StrProjectFileExists", Resources.resourceCulture);
            }
        }

        public static string StrProjectFiles {
            get {
                return Resources.ResourceManager.GetString("StrProjectFiles", Resources.resourceCulture);
            }
        }

        public static string StrProjectID {
            get {
                return Resources.ResourceManager.GetString("StrProjectID", Resources.resourceCulture);
            }
        }

        public static string StrProjectID1 {
            get {
                return Resources.ResourceManager.GetString("StrProjectID1", Resources.resourceCulture);
            }
        }

        public static string StrProjectIdColon {
            get {
                return Resources.ResourceManager.GetString("StrProjectIdColon", Resources.resourceCulture);
            }
        }

        public static string StrProjectInformation {
            get {
                return Resources.ResourceManager.GetString("StrProjectInformation", Resources.resourceCulture);
            }
        }

        public static string StrProjectInvitation {
            get {
                return Resources.ResourceManager.GetString("StrProjectInvitation", Resources.resourceCulture);
            }
        }

        public static string StrProjectInvitation1 {
            get {
                return Resources.ResourceManager.GetString("StrProjectInvitation1", Resources.resourceCulture);
            }
        }

        public static string StrProjectInvitationCopied {
            get {
                return Resources.ResourceManager.GetString("StrProjectInvitationCopied", Resources.resourceCulture);
            }
        }

        public static string StrProjectionColon {
            get {
                return Resources.ResourceManager.GetString("StrProjectionColon", Resources.resourceCulture);
            }
        }

        public static string StrProjectName {
            get {
                return Resources.ResourceManager.GetString("StrProjectName", Resources.resourceCulture);
            }
        }

        public static string StrProjectNameColon {
            get {
                return Resources.ResourceManager.GetString("StrProjectNameColon", Resources.resourceCulture);
            }
        }

        public static string StrProjectNameLengthExceeded {
            get {
                return Resources.ResourceManager.GetString("StrProjectNameLengthExceeded", Resources.resourceCulture);
            }
        }

        public static string StrProjectNumber {
            get {
                return Resources.ResourceManager.GetString("StrProjectNumber", Resources.resourceCulture);
            }
        }

        public static string StrProjectPath {
            get {
                return Resources.ResourceManager.GetString("StrProjectPath", Resources.resourceCulture);
            }
        }

        public static string StrProjectPathColon {
            get {
                return Resources.ResourceManager.GetString("StrProjectPathColon", Resources.resourceCulture);
            }
        }

        public static string StrProjectRoot {
            get {
                return Resources.ResourceManager.GetString("StrProjectRoot", Resources.resourceCulture);
            }
        }

        public static string StrProjects {
            get {
                return Resources.ResourceManager.GetString("StrProjects", Resources.resourceCulture);
            }
        }

        public static string StrProjectSettings {
            get {
                return Resources.ResourceManager.GetString("StrProjectSettings", Resources.resourceCulture);
            }
        }

        public static string StrProjectSizeColon {
            get {
                return Resources.ResourceManager.GetString("StrProjectSizeColon", Resources.resourceCulture);
            }
        }

        public static string StrProjectSplitViewPrompt {
            get {
                return Resources.ResourceManager.GetString("StrProjectSplitViewPrompt", Resources.resourceCulture);
            }
        }

        public static string StrProjectTemplates {
            get {
                return Resources.ResourceManager.GetString("StrProjectTemplates", Resources.resourceCulture);
            }
        }

        public static string StrProjectURL {
            get {
                return Resources.ResourceManager.GetString("StrProjectURL", Resources.resourceCulture);
            }
        }

        public static string StrProjectwiseDocumentsNotSupported {
            get {
                return Resources.ResourceManager.GetString("StrProjectwiseDocumentsNotSupported", Resources.resourceCulture);
            }
        }

        public static string StrProjectWiseInitializationTimedOut {
            get {
                return Resources.ResourceManager.GetString("StrProjectWiseInitializationTimedOut", Resources.resourceCulture);
            }
        }

        public static string StrProjectWiseOverwrite {
            get {
                return Resources.ResourceManager.GetString("StrProjectWiseOverwrite", Resources.resourceCulture);
            }
        }

        public static string StrProjectWiseProperties {
            get {
                return Resources.ResourceManager.GetString("StrProjectWiseProperties", Resources.resourceCulture);
            }
        }

        public static string StrProjectXYHasBeenDeleted {
            get {
                return Resources.ResourceManager.GetString("StrProjectXYHasBeenDeleted", Resources.resourceCulture);
            }
        }

        public static string StrPromptColon {
            get {
                return Resources.ResourceManager.GetString("StrPromptColon", Resources.resourceCulture);
            }
        }

        public static string StrPromptForCheckinComments {
            get {
                return Resources.ResourceManager.GetString("StrPromptForCheckinComments", Resources.resourceCulture);
            }
        }

        public static string StrPromptForCheckoutInIE {
            get {
                return Resources.ResourceManager.GetString("StrPromptForCheckoutInIE", Resources.resourceCulture);
            }
        }

        public static string StrPromptForFileName {
            get {
                return Resources.ResourceManager.GetString("StrPromptForFileName", Resources.resourceCulture);
            }
        }

        public static string StrPromptForPasswordsAtCreation {
            get {
                return Resources.ResourceManager.GetString("StrPromptForPasswordsAtCreation", Resources.resourceCulture);
            }
        }

        public static string StrPromptForTemplateSelection {
            get {
                return Resources.ResourceManager.GetString("StrPromptForTemplateSelection", Resources.resourceCulture);
            }
        }

        public static string StrPromptUserIfFileIsLocked {
            get {
                return Resources.ResourceManager.GetString("StrPromptUserIfFileIsLocked", Resources.resourceCulture);
            }
        }

        public static string StrPromptUserIfFileIsLocked1 {
            get {
                return Resources.ResourceManager.GetString("StrPromptUserIfFileIsLocked1", Resources.resourceCulture);
            }
        }

        public static string StrPropertiesEllipsis {
            get {
                return Resources.ResourceManager.GetString("StrPropertiesEllipsis", Resources.resourceCulture);
            }
        }

        public static string StrPropertiesMode {
            get {
                return Resources.ResourceManager.GetString("StrPropertiesMode", Resources.resourceCulture);
            }
        }

        public static string StrPropertiesToolbar {
            get {
                return Resources.ResourceManager.GetString("StrPropertiesToolbar", Resources.resourceCulture);
            }
        }

        public static string StrProperty {
            get {
                return Resources.ResourceManager.GetString("StrProperty", Resources.resourceCulture);
            }
        }

        public static string StrProportional {
            get {
                return Resources.ResourceManager.GetString("StrProportional", Resources.resourceCulture);
            }
        }

        public static string StrProtectedByPassword {
            get {
                return Resources.ResourceManager.GetString("StrProtectedByPassword", Resources.resourceCulture);
            }
        }

        public static string StrProvideMeaningFulTagName {
            get {
                return Resources.ResourceManager.GetString("StrProvideMeaningFulTagName", Resources.resourceCulture);
            }
        }

        public static string StrPROVIDER {
            get {
                return Resources.ResourceManager.GetString("StrPROVIDER", Resources.resourceCulture);
            }
        }

        public static string StrProviderColon {
            get {
                return Resources.ResourceManager.GetString("StrProviderColon", Resources.resourceCulture);
            }
        }

        public static string StrPublicID {
            get {
                return Resources.ResourceManager.GetString("StrPublicID", Resources.resourceCulture);
            }
        }

        public static string StrPublish {
            get {
                return Resources.ResourceManager.GetString("StrPublish", Resources.resourceCulture);
            }
        }

        public static string StrPublishCompressed15 {
            get {
                return Resources.ResourceManager.GetString("StrPublishCompressed15", Resources.resourceCulture);
            }
        }

        public static string StrPublishCompressed16 {
            get {
                return Resources.ResourceManager.GetString("StrPublishCompressed16", Resources.resourceCulture);
            }
        }

        public static string StrPublishCompressed17 {
            get {
                return Resources.ResourceManager.GetString("StrPublishCompressed17", Resources.resourceCulture);
            }
        }

        public static string StrPublished {
            get {
                return Resources.ResourceManager.GetString("StrPublished", Resources.resourceCulture);
            }
        }

        public static string StrPublishUncompressed {
            get {
                return Resources.ResourceManager.GetString("StrPublishUncompressed", Resources.resourceCulture);
            }
        }
    }
}
