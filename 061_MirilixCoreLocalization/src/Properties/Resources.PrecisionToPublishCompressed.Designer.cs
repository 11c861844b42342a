namespace Mirilix.Core.Localization.Properties {
    public partial class Resources {

        public static string StrPrecisionColon {
            get {
                return ResourceManager.GetString("StrPrecisionColon", resourceCulture);
            }
        }
        
        public static string StrPreferenceDefaultModeColon {
            get {
                return ResourceManager.GetString("StrPreferenceDefaultModeColon", resourceCulture);
            }
        }
        
        public static string StrPreferenceModeLastUsed {
            get {
                return ResourceManager.GetString("StrPreferenceModeLastUsed", resourceCulture);
            }
        }

        public static string StrPreferencePanel3DRendering
        {
            get
            {
                return ResourceManager.GetString("StrPreferencePanel3DRendering", resourceCulture);
            }
        }

        public static string StrPreferencePanelCategoryInterface
        {
            get
            {
                return ResourceManager.GetString("StrPreferencePanelCategoryInterface", resourceCulture);
            }
        }

        public static string StrPreferencePanelCategoryWindow
        {
            get
            {
                return ResourceManager.GetString("StrPreferencePanelCategoryWindow", resourceCulture);
            }
        }

        public static string StrPreferencePanelGridAndSnap
        {
            get
            {
                return ResourceManager.GetString("StrPreferencePanelGridAndSnap", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelImportExport
        {
            get
            {
                return ResourceManager.GetString("StrPreferencePanelImportExport", resourceCulture);
            }
        }

        public static string StrPreferencePanelMarkupsList
        {
            get {
                return ResourceManager.GetString("StrPreferencePanelMarkupsList", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelPresentation
        {
            get {
                return ResourceManager.GetString("StrPreferencePanelPresentation", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelRendering
        {
            get {
                return ResourceManager.GetString("StrPreferencePanelRendering", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelRoomExtraction
        {
            get {
                return ResourceManager.GetString("StrPreferencePanelRoomExtraction", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSetsCategories {
            get {
                return ResourceManager.GetString("StrPreferencePanelSetsCategories", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSetSettings {
            get {
                return ResourceManager.GetString("StrPreferencePanelSetSettings", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSketchToScale {
            get {
                return ResourceManager.GetString("StrPreferencePanelSketchToScale", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSpelling {
            get {
                return ResourceManager.GetString("StrPreferencePanelSpelling", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelStartup
        {
            get {
                return ResourceManager.GetString("StrPreferencePanelStartup", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelStudio {
            get {
                return ResourceManager.GetString("StrPreferencePanelStudio", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelTablet {
            get {
                return ResourceManager.GetString("StrPreferencePanelTablet", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelWebTab {
            get {
                return ResourceManager.GetString("StrPreferencePanelWebTab", resourceCulture);
            }
        }

        public static string StrPreferencePhotoDragDropAttachPhoto {
            get {
                return ResourceManager.GetString("StrPreferencePhotoDragDropAttachPhoto", resourceCulture);
            }
        }
        
        public static string StrPreferenceSet {
            get {
                return ResourceManager.GetString("StrPreferenceSet", resourceCulture);
            }
        }
        
        public static string StrPreferencesMenuOption {
            get {
                return ResourceManager.GetString("StrPreferencesMenuOption", resourceCulture);
            }
        }
        
        public static string StrPreferencesXML {
            get {
                return ResourceManager.GetString("StrPreferencesXML", resourceCulture);
            }
        }
        
        public static string StrPreferenceTabletTouchPanZoomOff {
            get {
                return ResourceManager.GetString("StrPreferenceTabletTouchPanZoomOff", resourceCulture);
            }
        }
        
        public static string StrPreferenceTabletTouchPanZoomOn {
            get {
                return ResourceManager.GetString("StrPreferenceTabletTouchPanZoomOn", resourceCulture);
            }
        }
        
        public static string StrPrefix {
            get {
                return ResourceManager.GetString("StrPrefix", resourceCulture);
            }
        }
        
        public static string StrPrefix1 {
            get {
                return ResourceManager.GetString("StrPrefix1", resourceCulture);
            }
        }
        
        public static string StrPrefixColon {
            get {
                return ResourceManager.GetString("StrPrefixColon", resourceCulture);
            }
        }
        
        public static string StrPrependedPagesFormat {
            get {
                return ResourceManager.GetString("StrPrependedPagesFormat", resourceCulture);
            }
        }
        
        public static string StrPrependedWith {
            get {
                return ResourceManager.GetString("StrPrependedWith", resourceCulture);
            }
        }
        
        public static string StrPrependSetNameToTitle {
            get {
                return ResourceManager.GetString("StrPrependSetNameToTitle", resourceCulture);
            }
        }
        
        public static string StrPreProcessResults {
            get {
                return ResourceManager.GetString("StrPreProcessResults", resourceCulture);
            }
        }
        
        public static string StrPreset {
            get {
                return ResourceManager.GetString("StrPreset", resourceCulture);
            }
        }
        
        public static string StrPresetColon {
            get {
                return ResourceManager.GetString("StrPresetColon", resourceCulture);
            }
        }
        
        public static string StrPresetDescriptionBlahBlahBlahBlahBlahBlahBlahBlah {
            get {
                return ResourceManager.GetString("StrPresetDescriptionBlahBlahBlahBlahBlahBlahBlahBlah", resourceCulture);
            }
        }
        
        public static string StrPresets {
            get {
                return ResourceManager.GetString("StrPresets", resourceCulture);
            }
        }
        
        public static string StrPressEscapeKey {
            get {
                return ResourceManager.GetString("StrPressEscapeKey", resourceCulture);
            }
        }
        
        public static string StrPressFinishWhenTheScanJobIsComplete {
            get {
                return ResourceManager.GetString("StrPressFinishWhenTheScanJobIsComplete", resourceCulture);
            }
        }
        
        public static string StrPressureSensitive {
            get {
                return ResourceManager.GetString("StrPressureSensitive", resourceCulture);
            }
        }
        
        public static string StrPreview {
            get {
                return ResourceManager.GetString("StrPreview", resourceCulture);
            }
        }
        
        public static string StrPreviewColon {
            get {
                return ResourceManager.GetString("StrPreviewColon", resourceCulture);
            }
        }
        
        public static string StrPreviewFilenamepdf {
            get {
                return ResourceManager.GetString("StrPreviewFilenamepdf", resourceCulture);
            }
        }
        
        public static string StrPreviewTag {
            get {
                return ResourceManager.GetString("StrPreviewTag", resourceCulture);
            }
        }
        
        public static string StrPrevious {
            get {
                return ResourceManager.GetString("StrPrevious", resourceCulture);
            }
        }
        
        public static string StrPreviousRevisionColonSpace {
            get {
                return ResourceManager.GetString("StrPreviousRevisionColonSpace", resourceCulture);
            }
        }
        
        public static string StrPreviousRevisionsColon {
            get {
                return ResourceManager.GetString("StrPreviousRevisionsColon", resourceCulture);
            }
        }
        
        public static string StrPrimaryColor {
            get {
                return ResourceManager.GetString("StrPrimaryColor", resourceCulture);
            }
        }
        
        public static string StrPrimaryColors {
            get {
                return ResourceManager.GetString("StrPrimaryColors", resourceCulture);
            }
        }
        
        public static string StrPrimaryServeColon {
            get {
                return ResourceManager.GetString("StrPrimaryServeColon", resourceCulture);
            }
        }
        
        public static string StrPrintAll {
            get {
                return ResourceManager.GetString("StrPrintAll", resourceCulture);
            }
        }
        
        public static string StrPrintBorder {
            get {
                return ResourceManager.GetString("StrPrintBorder", resourceCulture);
            }
        }
        
        public static string StrPrintColon {
            get {
                return ResourceManager.GetString("StrPrintColon", resourceCulture);
            }
        }
        
        public static string StrPrintColorAsBlack {
            get {
                return ResourceManager.GetString("StrPrintColorAsBlack", resourceCulture);
            }
        }
        
        public static string StrPrintCurrentView {
            get {
                return ResourceManager.GetString("StrPrintCurrentView", resourceCulture);
            }
        }
        
        public static string StrPrintDataTypeColon {
            get {
                return ResourceManager.GetString("StrPrintDataTypeColon", resourceCulture);
            }
        }
        
        public static string StrPrintEllipsis {
            get {
                return ResourceManager.GetString("StrPrintEllipsis", resourceCulture);
            }
        }
        
        public static string StrPrinter {
            get {
                return ResourceManager.GetString("StrPrinter", resourceCulture);
            }
        }
        
        public static string StrPrinterCommunicationError {
            get {
                return ResourceManager.GetString("StrPrinterCommunicationError", resourceCulture);
            }
        }
        
        public static string StrPrinterDriverColon {
            get {
                return ResourceManager.GetString("StrPrinterDriverColon", resourceCulture);
            }
        }
        
        public static string StrPrinterLimit {
            get {
                return ResourceManager.GetString("StrPrinterLimit", resourceCulture);
            }
        }
        
        public static string StrPrinterMonitor {
            get {
                return ResourceManager.GetString("StrPrinterMonitor", resourceCulture);
            }
        }
        
        public static string StrPrinterOptions {
            get {
                return ResourceManager.GetString("StrPrinterOptions", resourceCulture);
            }
        }
        
        public static string StrPrinterPageManager {
            get {
                return ResourceManager.GetString("StrPrinterPageManager", resourceCulture);
            }
        }
        
        public static string StrPrinterSetup {
            get {
                return ResourceManager.GetString("StrPrinterSetup", resourceCulture);
            }
        }
        
        public static string StrPrintGrid {
            get {
                return ResourceManager.GetString("StrPrintGrid", resourceCulture);
            }
        }
        
        public static string StrPrintImage {
            get {
                return ResourceManager.GetString("StrPrintImage", resourceCulture);
            }
        }
        
        public static string StrPrintImageVectorGrid {
            get {
                return ResourceManager.GetString("StrPrintImageVectorGrid", resourceCulture);
            }
        }
        
        public static string StrPrinting {
            get {
                return ResourceManager.GetString("StrPrinting", resourceCulture);
            }
        }
        
        public static string StrPrintingColon {
            get {
                return ResourceManager.GetString("StrPrintingColon", resourceCulture);
            }
        }
        
        public static string StrPrintingDocument {
            get {
                return ResourceManager.GetString("StrPrintingDocument", resourceCulture);
            }
        }
        
        public static string StrPrintingDocument1Of1filename {
            get {
                return ResourceManager.GetString("StrPrintingDocument1Of1filename", resourceCulture);
            }
        }
        
        public static string StrPrintingEngineColon {
            get {
                return ResourceManager.GetString("StrPrintingEngineColon", resourceCulture);
            }
        }
        
        public static string StrPrintingPage {
            get {
                return ResourceManager.GetString("StrPrintingPage", resourceCulture);
            }
        }
        
        public static string StrPrintingPages {
            get {
                return ResourceManager.GetString("StrPrintingPages", resourceCulture);
            }
        }
        
        public static string StrPrintLatestRevisions {
            get {
                return ResourceManager.GetString("StrPrintLatestRevisions", resourceCulture);
            }
        }
        
        public static string StrPrintMarkupSummary {
            get {
                return ResourceManager.GetString("StrPrintMarkupSummary", resourceCulture);
            }
        }
        
        public static string StrPrintOptions {
            get {
                return ResourceManager.GetString("StrPrintOptions", resourceCulture);
            }
        }
        
        public static string StrPrintPopUps {
            get {
                return ResourceManager.GetString("StrPrintPopUps", resourceCulture);
            }
        }
        
        public static string StrPrintPreviewEllipsis {
            get {
                return ResourceManager.GetString("StrPrintPreviewEllipsis", resourceCulture);
            }
        }
        
        public static string StrPrintPreviousRevisions {
            get {
                return ResourceManager.GetString("StrPrintPreviousRevisions", resourceCulture);
            }
        }
        
        public static string StrPrintProcessing {
            get {
                return ResourceManager.GetString("StrPrintProcessing", resourceCulture);
            }
        }
        
        public static string StrPrintProcessing1 {
            get {
                return ResourceManager.GetString("StrPrintProcessing1", resourceCulture);
            }
        }
        
        public static string StrPrintProgress {
            get {
                return ResourceManager.GetString("StrPrintProgress", resourceCulture);
            }
        }
        
        public static string StrPrintQuality {
            get {
                return ResourceManager.GetString("StrPrintQuality", resourceCulture);
            }
        }
        
        public static string StrPrintRange150 {
            get {
                return ResourceManager.GetString("StrPrintRange150", resourceCulture);
            }
        }
        
        public static string StrPrintScalingColon {
            get {
                return ResourceManager.GetString("StrPrintScalingColon", resourceCulture);
            }
        }
        
        public static string StrPrintStyle {
            get {
                return ResourceManager.GetString("StrPrintStyle", resourceCulture);
            }
        }
        
        public static string StrPrintTarget {
            get {
                return ResourceManager.GetString("StrPrintTarget", resourceCulture);
            }
        }
        
        public static string StrPrintVector {
            get {
                return ResourceManager.GetString("StrPrintVector", resourceCulture);
            }
        }
        
        public static string StrPrintWindow {
            get {
                return ResourceManager.GetString("StrPrintWindow", resourceCulture);
            }
        }
        
        public static string StrPrintWithMarkup {
            get {
                return ResourceManager.GetString("StrPrintWithMarkup", resourceCulture);
            }
        }
        
        public static string StrPrintWorksheet {
            get {
                return ResourceManager.GetString("StrPrintWorksheet", resourceCulture);
            }
        }
        
        public static string StrPriority {
            get {
                return ResourceManager.GetString("StrPriority", resourceCulture);
            }
        }
        
        public static string StrPrivateData {
            get {
                return ResourceManager.GetString("StrPrivateData", resourceCulture);
            }
        }
        
        public static string StrProblemColon {
            get {
                return ResourceManager.GetString("StrProblemColon", resourceCulture);
            }
        }
        
        public static string StrProblemWithTipsXMLInvalidHeader {
            get {
                return ResourceManager.GetString("StrProblemWithTipsXMLInvalidHeader", resourceCulture);
            }
        }
        
        public static string StrProcess {
            get {
                return ResourceManager.GetString("StrProcess", resourceCulture);
            }
        }
        
        public static string StrProcessAllContent {
            get {
                return ResourceManager.GetString("StrProcessAllContent", resourceCulture);
            }
        }
        
        public static string StrProcessColor {
            get {
                return ResourceManager.GetString("StrProcessColor", resourceCulture);
            }
        }
        
        public static string StrProcessDone {
            get {
                return ResourceManager.GetString("StrProcessDone", resourceCulture);
            }
        }
        
        public static string StrProcessImages {
            get {
                return ResourceManager.GetString("StrProcessImages", resourceCulture);
            }
        }
        
        public static string StrProcessing {
            get {
                return ResourceManager.GetString("StrProcessing", resourceCulture);
            }
        }
        
        public static string StrProcessing1 {
            get {
                return ResourceManager.GetString("StrProcessing1", resourceCulture);
            }
        }
        
        public static string StrProcessingColors {
            get {
                return ResourceManager.GetString("StrProcessingColors", resourceCulture);
            }
        }
        
        public static string StrProcessingDefinitions {
            get {
                return ResourceManager.GetString("StrProcessingDefinitions", resourceCulture);
            }
        }
        
        public static string StrProcessingEdges {
            get {
                return ResourceManager.GetString("StrProcessingEdges", resourceCulture);
            }
        }
        
        public static string StrProcessingElement {
            get {
                return ResourceManager.GetString("StrProcessingElement", resourceCulture);
            }
        }
        
        public static string StrProcessingElement2 {
            get {
                return ResourceManager.GetString("StrProcessingElement2", resourceCulture);
            }
        }
        
        public static string StrProcessingFiles {
            get {
                return ResourceManager.GetString("StrProcessingFiles", resourceCulture);
            }
        }
        
        public static string StrProcessingFilesD2DMessage {
            get {
                return ResourceManager.GetString("StrProcessingFilesD2DMessage", resourceCulture);
            }
        }
        
        public static string StrProcessingGeometry {
            get {
                return ResourceManager.GetString("StrProcessingGeometry", resourceCulture);
            }
        }
        
        public static string StrProcessingItem {
            get {
                return ResourceManager.GetString("StrProcessingItem", resourceCulture);
            }
        }
        
        public static string StrProcessingLayers {
            get {
                return ResourceManager.GetString("StrProcessingLayers", resourceCulture);
            }
        }
        
        public static string StrProcessingMarkups {
            get {
                return ResourceManager.GetString("StrProcessingMarkups", resourceCulture);
            }
        }
        
        public static string StrProcessingMaterials {
            get {
                return ResourceManager.GetString("StrProcessingMaterials", resourceCulture);
            }
        }
        
        public static string StrProcessingSingleElement {
            get {
                return ResourceManager.GetString("StrProcessingSingleElement", resourceCulture);
            }
        }
        
        public static string StrProcessingTextures {
            get {
                return ResourceManager.GetString("StrProcessingTextures", resourceCulture);
            }
        }
        
        public static string StrProcessingXofY {
            get {
                return ResourceManager.GetString("StrProcessingXofY", resourceCulture);
            }
        }
        
        public static string StrProcessResultsForFile {
            get {
                return ResourceManager.GetString("StrProcessResultsForFile", resourceCulture);
            }
        }
        
        public static string StrProcessScannedContentOnly {
            get {
                return ResourceManager.GetString("StrProcessScannedContentOnly", resourceCulture);
            }
        }
        
        public static string StrProcessTime {
            get {
                return ResourceManager.GetString("StrProcessTime", resourceCulture);
            }
        }
        
        public static string StrProcessTypeColon {
            get {
                return ResourceManager.GetString("StrProcessTypeColon", resourceCulture);
            }
        }
        
        public static string StrProcessWipeoutsTextMasksAndOLEObjects {
            get {
                return ResourceManager.GetString("StrProcessWipeoutsTextMasksAndOLEObjects", resourceCulture);
            }
        }
        
        public static string StrProcessWipepoutsTextMasksAndOLEObjects {
            get {
                return ResourceManager.GetString("StrProcessWipepoutsTextMasksAndOLEObjects", resourceCulture);
            }
        }
        
        public static string StrProductColon {
            get {
                return ResourceManager.GetString("StrProductColon", resourceCulture);
            }
        }
        
        public static string StrProductx {
            get {
                return ResourceManager.GetString("StrProductx", resourceCulture);
            }
        }
        
        public static string StrProfile {
            get {
                return ResourceManager.GetString("StrProfile", resourceCulture);
            }
        }
        
        public static string StrProfileAlreadyExists {
            get {
                return ResourceManager.GetString("StrProfileAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrProfileAlreadyExistsDoYouWantToOverwrite {
            get {
                return ResourceManager.GetString("StrProfileAlreadyExistsDoYouWantToOverwrite", resourceCulture);
            }
        }
        
        public static string StrProfileIsReadOnly {
            get {
                return ResourceManager.GetString("StrProfileIsReadOnly", resourceCulture);
            }
        }
        
        public static string StrProfileNameCannotBeBlank {
            get {
                return ResourceManager.GetString("StrProfileNameCannotBeBlank", resourceCulture);
            }
        }
        
        public static string StrProfileNameContainsInvalidCharacters {
            get {
                return ResourceManager.GetString("StrProfileNameContainsInvalidCharacters", resourceCulture);
            }
        }
        
        public static string StrProfiles {
            get {
                return ResourceManager.GetString("StrProfiles", resourceCulture);
            }
        }
        
        public static string StrProgress {
            get {
                return ResourceManager.GetString("StrProgress", resourceCulture);
            }
        }
        
        public static string StrProgress1 {
            get {
                return ResourceManager.GetString("StrProgress1", resourceCulture);
            }
        }
        
        public static string StrProgressClosingApplication {
            get {
                return ResourceManager.GetString("StrProgressClosingApplication", resourceCulture);
            }
        }
        
        public static string StrProgressClosingDocument {
            get {
                return ResourceManager.GetString("StrProgressClosingDocument", resourceCulture);
            }
        }
        
        public static string StrProgressColon {
            get {
                return ResourceManager.GetString("StrProgressColon", resourceCulture);
            }
        }
        
        public static string StrProgressConverting {
            get {
                return ResourceManager.GetString("StrProgressConverting", resourceCulture);
            }
        }
        
        public static string StrProgressExportingModel {
            get {
                return ResourceManager.GetString("StrProgressExportingModel", resourceCulture);
            }
        }
        
        public static string StrProgressInitializing {
            get {
                return ResourceManager.GetString("StrProgressInitializing", resourceCulture);
            }
        }
        
        public static string StrProgressLoadingApplication {
            get {
                return ResourceManager.GetString("StrProgressLoadingApplication", resourceCulture);
            }
        }
        
        public static string StrProgressLoadingPages {
            get {
                return ResourceManager.GetString("StrProgressLoadingPages", resourceCulture);
            }
        }
        
        public static string StrProgressSaving {
            get {
                return ResourceManager.GetString("StrProgressSaving", resourceCulture);
            }
        }
        
        public static string StrProgressValidating {
            get {
                return ResourceManager.GetString("StrProgressValidating", resourceCulture);
            }
        }
        
        public static string StrProject {
            get {
                return ResourceManager.GetString("StrProject", resourceCulture);
            }
        }
        
        public static string StrProjectActivity {
            get {
                return ResourceManager.GetString("StrProjectActivity", resourceCulture);
            }
        }
        
        public static string StrProjectActivityCopiedFiles {
            get {
                return ResourceManager.GetString("StrProjectActivityCopiedFiles", resourceCulture);
            }
        }
        
        public static string StrProjectActivityCopyingFiles {
            get {
                return ResourceManager.GetString("StrProjectActivityCopyingFiles", resourceCulture);
            }
        }
        
        public static string StrProjectActivityCreatedOn {
            get {
                return ResourceManager.GetString("StrProjectActivityCreatedOn", resourceCulture);
            }
        }
        
        public static string StrProjectActivityDeletedFiles {
            get {
                return ResourceManager.GetString("StrProjectActivityDeletedFiles", resourceCulture);
            }
        }
        
        public static string StrProjectActivityDeletedOn {
            get {
                return ResourceManager.GetString("StrProjectActivityDeletedOn", resourceCulture);
            }
        }
        
        public static string StrProjectActivityDeletingFiles {
            get {
                return ResourceManager.GetString("StrProjectActivityDeletingFiles", resourceCulture);
            }
        }
        
        public static string StrProjectActivityProjectCreatedOn {
            get {
                return ResourceManager.GetString("StrProjectActivityProjectCreatedOn", resourceCulture);
            }
        }
        
        public static string StrProjectActivityUploadedFiles {
            get {
                return ResourceManager.GetString("StrProjectActivityUploadedFiles", resourceCulture);
            }
        }
        
        public static string StrProjectActivityUploadingFiles {
            get {
                return ResourceManager.GetString("StrProjectActivityUploadingFiles", resourceCulture);
            }
        }
        
        public static string StrProjectAndDrawing {
            get {
                return ResourceManager.GetString("StrProjectAndDrawing", resourceCulture);
            }
        }
        
        public static string StrProjectColon {
            get {
                return ResourceManager.GetString("StrProjectColon", resourceCulture);
            }
        }
        
        public static string StrProjectCopy {
            get {
                return ResourceManager.GetString("StrProjectCopy", resourceCulture);
            }
        }
        
        public static string StrProjectDeleteDescription {
            get {
                return ResourceManager.GetString("StrProjectDeleteDescription", resourceCulture);
            }
        }
        
        public static string StrProjectDeleteFile {
            get {
                return ResourceManager.GetString("StrProjectDeleteFile", resourceCulture);
            }
        }
        
        public static string StrProjectDeleteFolder {
            get {
                return ResourceManager.GetString("StrProjectDeleteFolder", resourceCulture);
            }
        }
        
        public static string StrProjectDescription {
            get {
                return ResourceManager.GetString("StrProjectDescription", resourceCulture);
            }
        }
        
        public static string StrProjectFileExists {
            get {
                return ResourceManager.GetString("StrProjectFileExists", resourceCulture);
            }
        }
        
        public static string StrProjectFiles {
            get {
                return ResourceManager.GetString("StrProjectFiles", resourceCulture);
            }
        }
        
        public static string StrProjectID {
            get {
                return ResourceManager.GetString("StrProjectID", resourceCulture);
            }
        }
        
        public static string StrProjectID1 {
            get {
                return ResourceManager.GetString("StrProjectID1", resourceCulture);
            }
        }
        
        public static string StrProjectID2 {
            get {
                return ResourceManager.GetString("StrProjectID2", resourceCulture);
            }
        }
        
        public static string StrProjectIdColon {
            get {
                return ResourceManager.GetString("StrProjectIdColon", resourceCulture);
            }
        }
        
        public static string StrProjectInformation {
            get {
                return ResourceManager.GetString("StrProjectInformation", resourceCulture);
            }
        }
        
        public static string StrProjectInvitation {
            get {
                return ResourceManager.GetString("StrProjectInvitation", resourceCulture);
            }
        }
        
        public static string StrProjectInvitation1 {
            get {
                return ResourceManager.GetString("StrProjectInvitation1", resourceCulture);
            }
        }
        
        public static string StrProjectionColon {
            get {
                return ResourceManager.GetString("StrProjectionColon", resourceCulture);
            }
        }
        
        public static string StrProjectName {
            get {
                return ResourceManager.GetString("StrProjectName", resourceCulture);
            }
        }
        
        public static string StrProjectName1 {
            get {
                return ResourceManager.GetString("StrProjectName1", resourceCulture);
            }
        }
        
        public static string StrProjectName2 {
            get {
                return ResourceManager.GetString("StrProjectName2", resourceCulture);
            }
        }
        
        public static string StrProjectNameColon {
            get {
                return ResourceManager.GetString("StrProjectNameColon", resourceCulture);
            }
        }
        
        public static string StrProjectNameLengthExceeded {
            get {
                return ResourceManager.GetString("StrProjectNameLengthExceeded", resourceCulture);
            }
        }
        
        public static string StrProjectNumber {
            get {
                return ResourceManager.GetString("StrProjectNumber", resourceCulture);
            }
        }
        
        public static string StrProjectPath {
            get {
                return ResourceManager.GetString("StrProjectPath", resourceCulture);
            }
        }
        
        public static string StrProjectPathColon {
            get {
                return ResourceManager.GetString("StrProjectPathColon", resourceCulture);
            }
        }
        
        public static string StrProjectRoot {
            get {
                return ResourceManager.GetString("StrProjectRoot", resourceCulture);
            }
        }
        
        public static string StrProjects {
            get {
                return ResourceManager.GetString("StrProjects", resourceCulture);
            }
        }
        
        public static string StrProjectSettings {
            get {
                return ResourceManager.GetString("StrProjectSettings", resourceCulture);
            }
        }
        
        public static string StrProjectSize {
            get {
                return ResourceManager.GetString("StrProjectSize", resourceCulture);
            }
        }
        
        public static string StrProjectSizeColon {
            get {
                return ResourceManager.GetString("StrProjectSizeColon", resourceCulture);
            }
        }
        
        public static string StrProjectSplitViewPrompt {
            get {
                return ResourceManager.GetString("StrProjectSplitViewPrompt", resourceCulture);
            }
        }
        
        public static string StrProjectTemplates {
            get {
                return ResourceManager.GetString("StrProjectTemplates", resourceCulture);
            }
        }
        
        public static string StrProjectURL {
            get {
                return ResourceManager.GetString("StrProjectURL", resourceCulture);
            }
        }
        
        public static string StrProjectWise {
            get {
                return ResourceManager.GetString("StrProjectWise", resourceCulture);
            }
        }
        
        public static string StrProjectwiseDocumentsNotSupported {
            get {
                return ResourceManager.GetString("StrProjectwiseDocumentsNotSupported", resourceCulture);
            }
        }
        
        public static string StrProjectWiseInitializationTimedOut {
            get {
                return ResourceManager.GetString("StrProjectWiseInitializationTimedOut", resourceCulture);
            }
        }
        
        public static string StrProjectWiseOverwrite {
            get {
                return ResourceManager.GetString("StrProjectWiseOverwrite", resourceCulture);
            }
        }
        
        public static string StrProjectWiseProperties {
            get {
                return ResourceManager.GetString("StrProjectWiseProperties", resourceCulture);
            }
        }
        
        public static string StrProjectWiseV10 {
            get {
                return ResourceManager.GetString("StrProjectWiseV10", resourceCulture);
            }
        }
        
        public static string StrProjectWiseV8I {
            get {
                return ResourceManager.GetString("StrProjectWiseV8I", resourceCulture);
            }
        }
        
        public static string StrProjectWiseV8i_1 {
            get {
                return ResourceManager.GetString("StrProjectWiseV8i_1", resourceCulture);
            }
        }
        
        public static string StrProjectWiseV8Xm {
            get {
                return ResourceManager.GetString("StrProjectWiseV8Xm", resourceCulture);
            }
        }
        
        public static string StrProjectWiseV8XM_1 {
            get {
                return ResourceManager.GetString("StrProjectWiseV8XM_1", resourceCulture);
            }
        }
        
        public static string StrPromptColon {
            get {
                return ResourceManager.GetString("StrPromptColon", resourceCulture);
            }
        }
        
        public static string StrPromptForCheckinComments {
            get {
                return ResourceManager.GetString("StrPromptForCheckinComments", resourceCulture);
            }
        }
        
        public static string StrPromptForCheckoutInIE {
            get {
                return ResourceManager.GetString("StrPromptForCheckoutInIE", resourceCulture);
            }
        }
        
        public static string StrPromptForFileName {
            get {
                return ResourceManager.GetString("StrPromptForFileName", resourceCulture);
            }
        }
        
        public static string StrPromptForPasswordsAtCreation {
            get {
                return ResourceManager.GetString("StrPromptForPasswordsAtCreation", resourceCulture);
            }
        }
        
        public static string StrPromptForTemplateSelection {
            get {
                return ResourceManager.GetString("StrPromptForTemplateSelection", resourceCulture);
            }
        }
        
        public static string StrPromptUserIfFileIsLocked {
            get {
                return ResourceManager.GetString("StrPromptUserIfFileIsLocked", resourceCulture);
            }
        }
        
        public static string StrPromptUserIfFileIsLocked1 {
            get {
                return ResourceManager.GetString("StrPromptUserIfFileIsLocked1", resourceCulture);
            }
        }
        
        public static string StrPropertiesEllipsis {
            get {
                return ResourceManager.GetString("StrPropertiesEllipsis", resourceCulture);
            }
        }
        
        public static string StrPropertiesMode {
            get {
                return ResourceManager.GetString("StrPropertiesMode", resourceCulture);
            }
        }
        
        public static string StrPropertiesToolbar {
            get {
                return ResourceManager.GetString("StrPropertiesToolbar", resourceCulture);
            }
        }
        
        public static string StrProperty {
            get {
                return ResourceManager.GetString("StrProperty", resourceCulture);
            }
        }
        
        public static string StrProportional {
            get {
                return ResourceManager.GetString("StrProportional", resourceCulture);
            }
        }
        
        public static string StrProtectedByPassword {
            get {
                return ResourceManager.GetString("StrProtectedByPassword", resourceCulture);
            }
        }
        
        public static string StrProvideMeaningFulTagName {
            get {
                return ResourceManager.GetString("StrProvideMeaningFulTagName", resourceCulture);
            }
        }
        
        public static string StrPROVIDER {
            get {
                return ResourceManager.GetString("StrPROVIDER", resourceCulture);
            }
        }
        
        public static string StrProviderColon {
            get {
                return ResourceManager.GetString("StrProviderColon", resourceCulture);
            }
        }
        
        public static string StrPt {
            get {
                return ResourceManager.GetString("StrPt", resourceCulture);
            }
        }
        
        public static string StrPublicID {
            get {
                return ResourceManager.GetString("StrPublicID", resourceCulture);
            }
        }
        
        public static string StrPublish {
            get {
                return ResourceManager.GetString("StrPublish", resourceCulture);
            }
        }
        
        public static string StrPublishCompressed {
            get {
                return ResourceManager.GetString("StrPublishCompressed", resourceCulture);
            }
        }

        public static string StrPublishCompressed15
        {
            get
            {
                return ResourceManager.GetString("StrPublishCompressed15", resourceCulture);
            }
        }
    }
}
