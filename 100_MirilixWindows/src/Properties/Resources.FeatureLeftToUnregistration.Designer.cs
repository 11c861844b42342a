namespace Mirilix.Windows.Properties {
    public partial class Resources {
        
        public static string StrFeatureLeft {
            get {
                return ResourceManager.GetString("StrFeatureLeft", resourceCulture);
            }
        }
        
        public static string StrFeatureLicensingAndRegistrationSupport {
            get {
                return ResourceManager.GetString("StrFeatureLicensingAndRegistrationSupport", resourceCulture);
            }
        }
        
        public static string StrFeatureLine {
            get {
                return ResourceManager.GetString("StrFeatureLine", resourceCulture);
            }
        }
        
        public static string StrFeatureLines {
            get {
                return ResourceManager.GetString("StrFeatureLines", resourceCulture);
            }
        }
        
        public static string StrFeatureLineStyleSets {
            get {
                return ResourceManager.GetString("StrFeatureLineStyleSets", resourceCulture);
            }
        }
        
        public static string StrFeatureLock {
            get {
                return ResourceManager.GetString("StrFeatureLock", resourceCulture);
            }
        }
        
        public static string StrFeatureLookUp {
            get {
                return ResourceManager.GetString("StrFeatureLookUp", resourceCulture);
            }
        }
        
        public static string StrFeatureMakeASuggestion {
            get {
                return ResourceManager.GetString("StrFeatureMakeASuggestion", resourceCulture);
            }
        }
        
        public static string StrFeatureManageSettings {
            get {
                return ResourceManager.GetString("StrFeatureManageSettings", resourceCulture);
            }
        }
        
        public static string StrFeatureMarkup {
            get {
                return ResourceManager.GetString("StrFeatureMarkup", resourceCulture);
            }
        }
        
        public static string StrFeatureMarkupLegend {
            get {
                return ResourceManager.GetString("StrFeatureMarkupLegend", resourceCulture);
            }
        }
        
        public static string StrFeatureMarkups {
            get {
                return ResourceManager.GetString("StrFeatureMarkups", resourceCulture);
            }
        }
        
        public static string StrFeatureMarkupSpellingMistakes {
            get {
                return ResourceManager.GetString("StrFeatureMarkupSpellingMistakes", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasure {
            get {
                return ResourceManager.GetString("StrFeatureMeasure", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureAngle {
            get {
                return ResourceManager.GetString("StrFeatureMeasureAngle", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureArea {
            get {
                return ResourceManager.GetString("StrFeatureMeasureArea", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureCount {
            get {
                return ResourceManager.GetString("StrFeatureMeasureCount", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureDiameter {
            get {
                return ResourceManager.GetString("StrFeatureMeasureDiameter", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureGeometric {
            get {
                return ResourceManager.GetString("StrFeatureMeasureGeometric", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureLength {
            get {
                return ResourceManager.GetString("StrFeatureMeasureLength", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasurePerimeter {
            get {
                return ResourceManager.GetString("StrFeatureMeasurePerimeter", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasurePolylength {
            get {
                return ResourceManager.GetString("StrFeatureMeasurePolylength", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureRadius {
            get {
                return ResourceManager.GetString("StrFeatureMeasureRadius", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureTool {
            get {
                return ResourceManager.GetString("StrFeatureMeasureTool", resourceCulture);
            }
        }
        
        public static string StrFeatureMeasureVolume {
            get {
                return ResourceManager.GetString("StrFeatureMeasureVolume", resourceCulture);
            }
        }
        
        public static string StrFeatureMenuBar {
            get {
                return ResourceManager.GetString("StrFeatureMenuBar", resourceCulture);
            }
        }
        
        public static string StrFeatureMergeCounts {
            get {
                return ResourceManager.GetString("StrFeatureMergeCounts", resourceCulture);
            }
        }
        
        public static string StrFeatureMergeData {
            get {
                return ResourceManager.GetString("StrFeatureMergeData", resourceCulture);
            }
        }
        
        public static string StrFeatureMigrateTypewrittenText {
            get {
                return ResourceManager.GetString("StrFeatureMigrateTypewrittenText", resourceCulture);
            }
        }
        
        public static string StrFeatureNavigate {
            get {
                return ResourceManager.GetString("StrFeatureNavigate", resourceCulture);
            }
        }
        
        public static string StrFeatureNavigation {
            get {
                return ResourceManager.GetString("StrFeatureNavigation", resourceCulture);
            }
        }
        
        public static string StrFeatureNavigationBar {
            get {
                return ResourceManager.GetString("StrFeatureNavigationBar", resourceCulture);
            }
        }
        
        public static string StrFeatureNew {
            get {
                return ResourceManager.GetString("StrFeatureNew", resourceCulture);
            }
        }
        
        public static string StrFeatureNewStudioDashboardTab {
            get {
                return ResourceManager.GetString("StrFeatureNewStudioDashboardTab", resourceCulture);
            }
        }
        
        public static string StrFeatureNewWebTab {
            get {
                return ResourceManager.GetString("StrFeatureNewWebTab", resourceCulture);
            }
        }
        
        public static string StrFeatureNextDocument {
            get {
                return ResourceManager.GetString("StrFeatureNextDocument", resourceCulture);
            }
        }
        
        public static string StrFeatureNextMeasurement {
            get {
                return ResourceManager.GetString("StrFeatureNextMeasurement", resourceCulture);
            }
        }
        
        public static string StrFeatureNextPage {
            get {
                return ResourceManager.GetString("StrFeatureNextPage", resourceCulture);
            }
        }
        
        public static string StrFeatureNextView {
            get {
                return ResourceManager.GetString("StrFeatureNextView", resourceCulture);
            }
        }
        
        public static string StrFeatureNote {
            get {
                return ResourceManager.GetString("StrFeatureNote", resourceCulture);
            }
        }
        
        public static string StrFeatureNumberPages {
            get {
                return ResourceManager.GetString("StrFeatureNumberPages", resourceCulture);
            }
        }
        
        public static string StrFeatureOneFullPage {
            get {
                return ResourceManager.GetString("StrFeatureOneFullPage", resourceCulture);
            }
        }
        
        public static string StrFeatureOpen {
            get {
                return ResourceManager.GetString("StrFeatureOpen", resourceCulture);
            }
        }
        
        public static string StrFeatureOpenPopUpNote {
            get {
                return ResourceManager.GetString("StrFeatureOpenPopUpNote", resourceCulture);
            }
        }
        
        public static string StrFeatureOrder {
            get {
                return ResourceManager.GetString("StrFeatureOrder", resourceCulture);
            }
        }
        
        public static string StrFeaturePageDown {
            get {
                return ResourceManager.GetString("StrFeaturePageDown", resourceCulture);
            }
        }
        
        public static string StrFeaturePageLabelRename {
            get {
                return ResourceManager.GetString("StrFeaturePageLabelRename", resourceCulture);
            }
        }
        
        public static string StrFeaturePageLayout {
            get {
                return ResourceManager.GetString("StrFeaturePageLayout", resourceCulture);
            }
        }
        
        public static string StrFeaturePages {
            get {
                return ResourceManager.GetString("StrFeaturePages", resourceCulture);
            }
        }
        
        public static string StrFeaturePageSetup {
            get {
                return ResourceManager.GetString("StrFeaturePageSetup", resourceCulture);
            }
        }
        
        public static string StrFeaturePageUp {
            get {
                return ResourceManager.GetString("StrFeaturePageUp", resourceCulture);
            }
        }
        
        public static string StrFeaturePaint {
            get {
                return ResourceManager.GetString("StrFeaturePaint", resourceCulture);
            }
        }
        
        public static string StrFeaturePan {
            get {
                return ResourceManager.GetString("StrFeaturePan", resourceCulture);
            }
        }
        
        public static string StrFeaturePaste {
            get {
                return ResourceManager.GetString("StrFeaturePaste", resourceCulture);
            }
        }
        
        public static string StrFeaturePasteInPlace {
            get {
                return ResourceManager.GetString("StrFeaturePasteInPlace", resourceCulture);
            }
        }
        
        public static string StrFeaturePastePages {
            get {
                return ResourceManager.GetString("StrFeaturePastePages", resourceCulture);
            }
        }
        
        public static string StrFeaturePDF {
            get {
                return ResourceManager.GetString("StrFeaturePDF", resourceCulture);
            }
        }
        
        public static string StrFeaturePDFArchive {
            get {
                return ResourceManager.GetString("StrFeaturePDFArchive", resourceCulture);
            }
        }
        
        public static string StrFeaturePDFCompressed15 {
            get {
                return ResourceManager.GetString("StrFeaturePDFCompressed15", resourceCulture);
            }
        }
        
        public static string StrFeaturePDFPackage {
            get {
                return ResourceManager.GetString("StrFeaturePDFPackage", resourceCulture);
            }
        }
        
        public static string StrFeaturePDFSummary {
            get {
                return ResourceManager.GetString("StrFeaturePDFSummary", resourceCulture);
            }
        }
        
        public static string StrFeaturePDFUncompressed {
            get {
                return ResourceManager.GetString("StrFeaturePDFUncompressed", resourceCulture);
            }
        }
        
        public static string StrFeaturePen {
            get {
                return ResourceManager.GetString("StrFeaturePen", resourceCulture);
            }
        }
        
        public static string StrFeaturePhotoFromCamera {
            get {
                return ResourceManager.GetString("StrFeaturePhotoFromCamera", resourceCulture);
            }
        }
        
        public static string StrFeaturePhotoFromFile {
            get {
                return ResourceManager.GetString("StrFeaturePhotoFromFile", resourceCulture);
            }
        }
        
        public static string StrFeaturePNG {
            get {
                return ResourceManager.GetString("StrFeaturePNG", resourceCulture);
            }
        }
        
        public static string StrFeaturePolygon {
            get {
                return ResourceManager.GetString("StrFeaturePolygon", resourceCulture);
            }
        }
        
        public static string StrFeaturePolygonCutout {
            get {
                return ResourceManager.GetString("StrFeaturePolygonCutout", resourceCulture);
            }
        }
        
        public static string StrFeaturePolygonSketchToScale {
            get {
                return ResourceManager.GetString("StrFeaturePolygonSketchToScale", resourceCulture);
            }
        }
        
        public static string StrFeaturePolyline {
            get {
                return ResourceManager.GetString("StrFeaturePolyline", resourceCulture);
            }
        }
        
        public static string StrFeaturePolylineSketchToScale {
            get {
                return ResourceManager.GetString("StrFeaturePolylineSketchToScale", resourceCulture);
            }
        }
        
        public static string StrFeaturePowerPointPresentation {
            get {
                return ResourceManager.GetString("StrFeaturePowerPointPresentation", resourceCulture);
            }
        }
        
        public static string StrFeaturePreferences {
            get {
                return ResourceManager.GetString("StrFeaturePreferences", resourceCulture);
            }
        }
        
        public static string StrFeaturePreviousDocument {
            get {
                return ResourceManager.GetString("StrFeaturePreviousDocument", resourceCulture);
            }
        }
        
        public static string StrFeaturePreviousPage {
            get {
                return ResourceManager.GetString("StrFeaturePreviousPage", resourceCulture);
            }
        }
        
        public static string StrFeaturePreviousView {
            get {
                return ResourceManager.GetString("StrFeaturePreviousView", resourceCulture);
            }
        }
        
        public static string StrFeaturePrint {
            get {
                return ResourceManager.GetString("StrFeaturePrint", resourceCulture);
            }
        }
        
        public static string StrFeaturePrintPages {
            get {
                return ResourceManager.GetString("StrFeaturePrintPages", resourceCulture);
            }
        }
        
        public static string StrFeaturePrintSummary {
            get {
                return ResourceManager.GetString("StrFeaturePrintSummary", resourceCulture);
            }
        }
        
        public static string StrFeatureProcess {
            get {
                return ResourceManager.GetString("StrFeatureProcess", resourceCulture);
            }
        }
        
        public static string StrFeatureProductUpdates {
            get {
                return ResourceManager.GetString("StrFeatureProductUpdates", resourceCulture);
            }
        }
        
        public static string StrFeatureProfiles {
            get {
                return ResourceManager.GetString("StrFeatureProfiles", resourceCulture);
            }
        }
        
        public static string StrFeatureProperties {
            get {
                return ResourceManager.GetString("StrFeatureProperties", resourceCulture);
            }
        }
        
        public static string StrFeaturePublishAs {
            get {
                return ResourceManager.GetString("StrFeaturePublishAs", resourceCulture);
            }
        }
        
        public static string StrFeatureQuickStartGuide {
            get {
                return ResourceManager.GetString("StrFeatureQuickStartGuide", resourceCulture);
            }
        }
        
        public static string StrFeatureRecentFiles {
            get {
                return ResourceManager.GetString("StrFeatureRecentFiles", resourceCulture);
            }
        }
        
        public static string StrFeatureRectangle {
            get {
                return ResourceManager.GetString("StrFeatureRectangle", resourceCulture);
            }
        }
        
        public static string StrFeatureRectangleSketchToScale {
            get {
                return ResourceManager.GetString("StrFeatureRectangleSketchToScale", resourceCulture);
            }
        }
        
        public static string StrFeatureRedo {
            get {
                return ResourceManager.GetString("StrFeatureRedo", resourceCulture);
            }
        }
        
        public static string StrFeatureReDock {
            get {
                return ResourceManager.GetString("StrFeatureReDock", resourceCulture);
            }
        }
        
        public static string StrFeatureReduceFileSize {
            get {
                return ResourceManager.GetString("StrFeatureReduceFileSize", resourceCulture);
            }
        }
        
        public static string StrFeatureRefresh {
            get {
                return ResourceManager.GetString("StrFeatureRefresh", resourceCulture);
            }
        }
        
        public static string StrFeatureRefresh2 {
            get {
                return ResourceManager.GetString("StrFeatureRefresh2", resourceCulture);
            }
        }
        
        public static string StrFeatureRefreshDocument {
            get {
                return ResourceManager.GetString("StrFeatureRefreshDocument", resourceCulture);
            }
        }
        
        public static string StrFeatureRegistration {
            get {
                return ResourceManager.GetString("StrFeatureRegistration", resourceCulture);
            }
        }
        
        public static string StrFeatureRemoteFilesBFX {
            get {
                return ResourceManager.GetString("StrFeatureRemoteFilesBFX", resourceCulture);
            }
        }
        
        public static string StrFeatureRemoveFromGroup {
            get {
                return ResourceManager.GetString("StrFeatureRemoveFromGroup", resourceCulture);
            }
        }
        
        public static string StrFeatureRemoveGroupNesting {
            get {
                return ResourceManager.GetString("StrFeatureRemoveGroupNesting", resourceCulture);
            }
        }
        
        public static string StrFeatureRepairPDF {
            get {
                return ResourceManager.GetString("StrFeatureRepairPDF", resourceCulture);
            }
        }
        
        public static string StrFeatureReplacePages {
            get {
                return ResourceManager.GetString("StrFeatureReplacePages", resourceCulture);
            }
        }
        
        public static string StrFeatureReplaceSelectedText {
            get {
                return ResourceManager.GetString("StrFeatureReplaceSelectedText", resourceCulture);
            }
        }
        
        public static string StrFeatureReply {
            get {
                return ResourceManager.GetString("StrFeatureReply", resourceCulture);
            }
        }
        
        public static string StrFeatureResetCaptionPosition {
            get {
                return ResourceManager.GetString("StrFeatureResetCaptionPosition", resourceCulture);
            }
        }
        
        public static string StrFeatureResetExtensionLength {
            get {
                return ResourceManager.GetString("StrFeatureResetExtensionLength", resourceCulture);
            }
        }
        
        public static string StrFeatureResetForm {
            get {
                return ResourceManager.GetString("StrFeatureResetForm", resourceCulture);
            }
        }
        
        public static string StrFeatureResources {
            get {
                return ResourceManager.GetString("StrFeatureResources", resourceCulture);
            }
        }
        
        public static string StrFeatureResumeCount {
            get {
                return ResourceManager.GetString("StrFeatureResumeCount", resourceCulture);
            }
        }
        
        public static string StrFeatureResumePoly {
            get {
                return ResourceManager.GetString("StrFeatureResumePoly", resourceCulture);
            }
        }
        
        public static string StrFeatureResumeSequence {
            get {
                return ResourceManager.GetString("StrFeatureResumeSequence", resourceCulture);
            }
        }
        
        public static string StrFeatureRevertAs {
            get {
                return ResourceManager.GetString("StrFeatureRevertAs", resourceCulture);
            }
        }
        
        public static string StrFeatureReview {
            get {
                return ResourceManager.GetString("StrFeatureReview", resourceCulture);
            }
        }
        
        public static string StrFeatureReviewText {
            get {
                return ResourceManager.GetString("StrFeatureReviewText", resourceCulture);
            }
        }
        
        public static string StrFeatureRight {
            get {
                return ResourceManager.GetString("StrFeatureRight", resourceCulture);
            }
        }
        
        public static string StrFeatureRoomExtraction {
            get {
                return ResourceManager.GetString("StrFeatureRoomExtraction", resourceCulture);
            }
        }
        
        public static string StrFeatureRotateClockwise {
            get {
                return ResourceManager.GetString("StrFeatureRotateClockwise", resourceCulture);
            }
        }
        
        public static string StrFeatureRotateCounterclockwise {
            get {
                return ResourceManager.GetString("StrFeatureRotateCounterclockwise", resourceCulture);
            }
        }
        
        public static string StrFeatureRotatePages {
            get {
                return ResourceManager.GetString("StrFeatureRotatePages", resourceCulture);
            }
        }
        
        public static string StrFeatureRotateView {
            get {
                return ResourceManager.GetString("StrFeatureRotateView", resourceCulture);
            }
        }
        
        public static string StrFeatureRotateViewClockwise {
            get {
                return ResourceManager.GetString("StrFeatureRotateViewClockwise", resourceCulture);
            }
        }
        
        public static string StrFeatureRotateViewCounterclockwise {
            get {
                return ResourceManager.GetString("StrFeatureRotateViewCounterclockwise", resourceCulture);
            }
        }
        
        public static string StrFeatureRTF {
            get {
                return ResourceManager.GetString("StrFeatureRTF", resourceCulture);
            }
        }
        
        public static string StrFeatureRulers {
            get {
                return ResourceManager.GetString("StrFeatureRulers", resourceCulture);
            }
        }
        
        public static string StrFeatureSave {
            get {
                return ResourceManager.GetString("StrFeatureSave", resourceCulture);
            }
        }
        
        public static string StrFeatureSaveAll {
            get {
                return ResourceManager.GetString("StrFeatureSaveAll", resourceCulture);
            }
        }
        
        public static string StrFeatureSaveAs {
            get {
                return ResourceManager.GetString("StrFeatureSaveAs", resourceCulture);
            }
        }
        
        public static string StrFeatureSaveAsPDFA {
            get {
                return ResourceManager.GetString("StrFeatureSaveAsPDFA", resourceCulture);
            }
        }
        
        public static string StrFeatureSaveAsTemplate {
            get {
                return ResourceManager.GetString("StrFeatureSaveAsTemplate", resourceCulture);
            }
        }
        
        public static string StrFeatureScan {
            get {
                return ResourceManager.GetString("StrFeatureScan", resourceCulture);
            }
        }
        
        public static string StrFeatureScrollingPages {
            get {
                return ResourceManager.GetString("StrFeatureScrollingPages", resourceCulture);
            }
        }
        
        public static string StrFeatureSearch {
            get {
                return ResourceManager.GetString("StrFeatureSearch", resourceCulture);
            }
        }
        
        public static string StrFeatureSearchHotWord {
            get {
                return ResourceManager.GetString("StrFeatureSearchHotWord", resourceCulture);
            }
        }
        
        public static string StrFeatureSearchMarkups {
            get {
                return ResourceManager.GetString("StrFeatureSearchMarkups", resourceCulture);
            }
        }
        
        public static string StrFeatureSearchNextResult {
            get {
                return ResourceManager.GetString("StrFeatureSearchNextResult", resourceCulture);
            }
        }
        
        public static string StrFeatureSearchPreviousResult {
            get {
                return ResourceManager.GetString("StrFeatureSearchPreviousResult", resourceCulture);
            }
        }
        
        public static string StrFeatureSearchResults {
            get {
                return ResourceManager.GetString("StrFeatureSearchResults", resourceCulture);
            }
        }
        
        public static string StrFeatureSecurity {
            get {
                return ResourceManager.GetString("StrFeatureSecurity", resourceCulture);
            }
        }
        
        public static string StrFeatureSelect {
            get {
                return ResourceManager.GetString("StrFeatureSelect", resourceCulture);
            }
        }
        
        public static string StrFeatureSelectAll {
            get {
                return ResourceManager.GetString("StrFeatureSelectAll", resourceCulture);
            }
        }
        
        public static string StrFeatureSelectAllText {
            get {
                return ResourceManager.GetString("StrFeatureSelectAllText", resourceCulture);
            }
        }
        
        public static string StrFeatureSelectPageRegion {
            get {
                return ResourceManager.GetString("StrFeatureSelectPageRegion", resourceCulture);
            }
        }
        
        public static string StrFeatureSelectSequence {
            get {
                return ResourceManager.GetString("StrFeatureSelectSequence", resourceCulture);
            }
        }
        
        public static string StrFeatureSelectText {
            get {
                return ResourceManager.GetString("StrFeatureSelectText", resourceCulture);
            }
        }
        
        public static string StrFeatureSendBackward {
            get {
                return ResourceManager.GetString("StrFeatureSendBackward", resourceCulture);
            }
        }
        
        public static string StrFeatureSendToBack {
            get {
                return ResourceManager.GetString("StrFeatureSendToBack", resourceCulture);
            }
        }
        
        public static string StrFeatureSetAsDefault {
            get {
                return ResourceManager.GetString("StrFeatureSetAsDefault", resourceCulture);
            }
        }
        
        public static string StrFeatureSetStatus {
            get {
                return ResourceManager.GetString("StrFeatureSetStatus", resourceCulture);
            }
        }
        
        public static string StrFeatureSettings {
            get {
                return ResourceManager.GetString("StrFeatureSettings", resourceCulture);
            }
        }
        
        public static string StrFeatureShapes {
            get {
                return ResourceManager.GetString("StrFeatureShapes", resourceCulture);
            }
        }
        
        public static string StrFeatureShow {
            get {
                return ResourceManager.GetString("StrFeatureShow", resourceCulture);
            }
        }
        
        public static string StrFeatureShowContextMenu {
            get {
                return ResourceManager.GetString("StrFeatureShowContextMenu", resourceCulture);
            }
        }
        
        public static string StrFeatureShowGrid {
            get {
                return ResourceManager.GetString("StrFeatureShowGrid", resourceCulture);
            }
        }
        
        public static string StrFeatureShowMarkupsTab {
            get {
                return ResourceManager.GetString("StrFeatureShowMarkupsTab", resourceCulture);
            }
        }
        
        public static string StrFeatureShowPanels {
            get {
                return ResourceManager.GetString("StrFeatureShowPanels", resourceCulture);
            }
        }
        
        public static string StrFeatureSideBySide {
            get {
                return ResourceManager.GetString("StrFeatureSideBySide", resourceCulture);
            }
        }
        
        public static string StrFeatureSideBySideMode {
            get {
                return ResourceManager.GetString("StrFeatureSideBySideMode", resourceCulture);
            }
        }
        
        public static string StrFeatureSignatures {
            get {
                return ResourceManager.GetString("StrFeatureSignatures", resourceCulture);
            }
        }
        
        public static string StrFeatureSignDocument {
            get {
                return ResourceManager.GetString("StrFeatureSignDocument", resourceCulture);
            }
        }
        
        public static string StrFeatureSingle {
            get {
                return ResourceManager.GetString("StrFeatureSingle", resourceCulture);
            }
        }
        
        public static string StrFeatureSinglePageMode {
            get {
                return ResourceManager.GetString("StrFeatureSinglePageMode", resourceCulture);
            }
        }
        
        public static string StrFeatureSketchToScale {
            get {
                return ResourceManager.GetString("StrFeatureSketchToScale", resourceCulture);
            }
        }
        
        public static string StrFeatureSnapshot {
            get {
                return ResourceManager.GetString("StrFeatureSnapshot", resourceCulture);
            }
        }
        
        public static string StrFeatureSnapshotLegend {
            get {
                return ResourceManager.GetString("StrFeatureSnapshotLegend", resourceCulture);
            }
        }
        
        public static string StrFeatureSnapToContent {
            get {
                return ResourceManager.GetString("StrFeatureSnapToContent", resourceCulture);
            }
        }
        
        public static string StrFeatureSnapToGrid {
            get {
                return ResourceManager.GetString("StrFeatureSnapToGrid", resourceCulture);
            }
        }
        
        public static string StrFeatureSnapToMarkup {
            get {
                return ResourceManager.GetString("StrFeatureSnapToMarkup", resourceCulture);
            }
        }
        
        public static string StrFeatureSnapToSpace {
            get {
                return ResourceManager.GetString("StrFeatureSnapToSpace", resourceCulture);
            }
        }
        
        public static string StrFeatureSpaceProperties {
            get {
                return ResourceManager.GetString("StrFeatureSpaceProperties", resourceCulture);
            }
        }
        
        public static string StrFeatureSpelling {
            get {
                return ResourceManager.GetString("StrFeatureSpelling", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitAll {
            get {
                return ResourceManager.GetString("StrFeatureSplitAll", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitCounts {
            get {
                return ResourceManager.GetString("StrFeatureSplitCounts", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitDocument {
            get {
                return ResourceManager.GetString("StrFeatureSplitDocument", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitPoly {
            get {
                return ResourceManager.GetString("StrFeatureSplitPoly", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitPolyAll {
            get {
                return ResourceManager.GetString("StrFeatureSplitPolyAll", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitView {
            get {
                return ResourceManager.GetString("StrFeatureSplitView", resourceCulture);
            }
        }
        
        public static string StrFeatureSplitViewHorizontal {
            get {
                return ResourceManager.GetString("StrFeatureSplitViewHorizontal", resourceCulture);
            }
        }
        
        public static string StrFeatureSquiggly {
            get {
                return ResourceManager.GetString("StrFeatureSquiggly", resourceCulture);
            }
        }
        
        public static string StrFeatureSquigglySelectedText {
            get {
                return ResourceManager.GetString("StrFeatureSquigglySelectedText", resourceCulture);
            }
        }
        
        public static string StrFeatureStamp {
            get {
                return ResourceManager.GetString("StrFeatureStamp", resourceCulture);
            }
        }
        
        public static string StrFeatureStamp2 {
            get {
                return ResourceManager.GetString("StrFeatureStamp2", resourceCulture);
            }
        }
        
        public static string StrFeatureStartPage {
            get {
                return ResourceManager.GetString("StrFeatureStartPage", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusAccepted {
            get {
                return ResourceManager.GetString("StrFeatureStatusAccepted", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusBar {
            get {
                return ResourceManager.GetString("StrFeatureStatusBar", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusCancelled {
            get {
                return ResourceManager.GetString("StrFeatureStatusCancelled", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusCheck {
            get {
                return ResourceManager.GetString("StrFeatureStatusCheck", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusCompleted {
            get {
                return ResourceManager.GetString("StrFeatureStatusCompleted", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusNone {
            get {
                return ResourceManager.GetString("StrFeatureStatusNone", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusRejected {
            get {
                return ResourceManager.GetString("StrFeatureStatusRejected", resourceCulture);
            }
        }
        
        public static string StrFeatureStatusUncheck {
            get {
                return ResourceManager.GetString("StrFeatureStatusUncheck", resourceCulture);
            }
        }
        
        public static string StrFeatureStrikethrough {
            get {
                return ResourceManager.GetString("StrFeatureStrikethrough", resourceCulture);
            }
        }
        
        public static string StrFeatureStrikethroughSelectedText {
            get {
                return ResourceManager.GetString("StrFeatureStrikethroughSelectedText", resourceCulture);
            }
        }
        
        public static string StrFeatureStudio {
            get {
                return ResourceManager.GetString("StrFeatureStudio", resourceCulture);
            }
        }
        
        public static string StrFeatureSubtractControlPoint {
            get {
                return ResourceManager.GetString("StrFeatureSubtractControlPoint", resourceCulture);
            }
        }
        
        public static string StrFeatureSummary {
            get {
                return ResourceManager.GetString("StrFeatureSummary", resourceCulture);
            }
        }
        
        public static string StrFeatureSwitch {
            get {
                return ResourceManager.GetString("StrFeatureSwitch", resourceCulture);
            }
        }
        
        public static string StrFeatureTabs {
            get {
                return ResourceManager.GetString("StrFeatureTabs", resourceCulture);
            }
        }
        
        public static string StrFeatureText {
            get {
                return ResourceManager.GetString("StrFeatureText", resourceCulture);
            }
        }
        
        public static string StrFeatureTextBox {
            get {
                return ResourceManager.GetString("StrFeatureTextBox", resourceCulture);
            }
        }
        
        public static string StrFeatureTIFF {
            get {
                return ResourceManager.GetString("StrFeatureTIFF", resourceCulture);
            }
        }
        
        public static string StrFeatureToggleCrosshair {
            get {
                return ResourceManager.GetString("StrFeatureToggleCrosshair", resourceCulture);
            }
        }
        
        public static string StrFeatureToggleReuse {
            get {
                return ResourceManager.GetString("StrFeatureToggleReuse", resourceCulture);
            }
        }
        
        public static string StrFeatureToggleSplitOrientation {
            get {
                return ResourceManager.GetString("StrFeatureToggleSplitOrientation", resourceCulture);
            }
        }
        
        public static string StrFeatureToggleSync {
            get {
                return ResourceManager.GetString("StrFeatureToggleSync", resourceCulture);
            }
        }
        
        public static string StrFeatureToolbars {
            get {
                return ResourceManager.GetString("StrFeatureToolbars", resourceCulture);
            }
        }
        
        public static string StrFeatureToolSets {
            get {
                return ResourceManager.GetString("StrFeatureToolSets", resourceCulture);
            }
        }
        
        public static string StrFeatureTranslateMarkups {
            get {
                return ResourceManager.GetString("StrFeatureTranslateMarkups", resourceCulture);
            }
        }
        
        public static string StrFeatureTrustedIdentities {
            get {
                return ResourceManager.GetString("StrFeatureTrustedIdentities", resourceCulture);
            }
        }
        
        public static string StrFeatureTutorials {
            get {
                return ResourceManager.GetString("StrFeatureTutorials", resourceCulture);
            }
        }
        
        public static string StrFeatureTypewriter {
            get {
                return ResourceManager.GetString("StrFeatureTypewriter", resourceCulture);
            }
        }
        
        public static string StrFeatureUnderline {
            get {
                return ResourceManager.GetString("StrFeatureUnderline", resourceCulture);
            }
        }
        
        public static string StrFeatureUnderlineSelectedText {
            get {
                return ResourceManager.GetString("StrFeatureUnderlineSelectedText", resourceCulture);
            }
        }
        
        public static string StrFeatureUndo {
            get {
                return ResourceManager.GetString("StrFeatureUndo", resourceCulture);
            }
        }
        
        public static string StrFeatureUnflattenMarkups {
            get {
                return ResourceManager.GetString("StrFeatureUnflattenMarkups", resourceCulture);
            }
        }
        
        public static string StrFeatureUngroup {
            get {
                return ResourceManager.GetString("StrFeatureUngroup", resourceCulture);
            }
        }
        
        public static string StrFeatureUnregistration {
            get {
                return ResourceManager.GetString("StrFeatureUnregistration", resourceCulture);
            }
        }
    }
}
