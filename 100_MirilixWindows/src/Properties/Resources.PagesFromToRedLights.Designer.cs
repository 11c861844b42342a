namespace Mirilix.Windows.Properties {
    public partial class Resources {
        
        public static string StrPagesFrom {
            get {
                return ResourceManager.GetString("StrPagesFrom", resourceCulture);
            }
        }
        
        public static string StrPagesMatchedXofY {
            get {
                return ResourceManager.GetString("StrPagesMatchedXofY", resourceCulture);
            }
        }
        
        public static string StrPagesPanelPlusPage {
            get {
                return ResourceManager.GetString("StrPagesPanelPlusPage", resourceCulture);
            }
        }
        
        public static string StrPagesWithoutText {
            get {
                return ResourceManager.GetString("StrPagesWithoutText", resourceCulture);
            }
        }
        
        public static string StrPageX {
            get {
                return ResourceManager.GetString("StrPageX", resourceCulture);
            }
        }
        
        public static string StrPageXofY {
            get {
                return ResourceManager.GetString("StrPageXofY", resourceCulture);
            }
        }
        
        public static string StrPan {
            get {
                return ResourceManager.GetString("StrPan", resourceCulture);
            }
        }
        
        public static string StrPanel {
            get {
                return ResourceManager.GetString("StrPanel", resourceCulture);
            }
        }
        
        public static string StrPaperclip {
            get {
                return ResourceManager.GetString("StrPaperclip", resourceCulture);
            }
        }
        
        public static string StrParagraph {
            get {
                return ResourceManager.GetString("StrParagraph", resourceCulture);
            }
        }
        
        public static string StrParenRecommended {
            get {
                return ResourceManager.GetString("StrParenRecommended", resourceCulture);
            }
        }
        
        public static string StrParsingSearchPathsForActions {
            get {
                return ResourceManager.GetString("StrParsingSearchPathsForActions", resourceCulture);
            }
        }
        
        public static string StrPartRenderMode {
            get {
                return ResourceManager.GetString("StrPartRenderMode", resourceCulture);
            }
        }
        
        public static string StrPassword {
            get {
                return ResourceManager.GetString("StrPassword", resourceCulture);
            }
        }
        
        public static string StrPasswordDoesNotMatch {
            get {
                return ResourceManager.GetString("StrPasswordDoesNotMatch", resourceCulture);
            }
        }
        
        public static string StrPasswordFailed {
            get {
                return ResourceManager.GetString("StrPasswordFailed", resourceCulture);
            }
        }
        
        public static string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff {
            get {
                return ResourceManager.GetString("StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff", resourceCulture);
            }
        }
        
        public static string StrPasswordNotLongEnough {
            get {
                return ResourceManager.GetString("StrPasswordNotLongEnough", resourceCulture);
            }
        }
        
        public static string StrPasswordRequired {
            get {
                return ResourceManager.GetString("StrPasswordRequired", resourceCulture);
            }
        }
        
        public static string StrPasswordRequiredToOpenPDF {
            get {
                return ResourceManager.GetString("StrPasswordRequiredToOpenPDF", resourceCulture);
            }
        }
        
        public static string StrPaste {
            get {
                return ResourceManager.GetString("StrPaste", resourceCulture);
            }
        }
        
        public static string StrPasteFormatted {
            get {
                return ResourceManager.GetString("StrPasteFormatted", resourceCulture);
            }
        }
        
        public static string StrPastePages {
            get {
                return ResourceManager.GetString("StrPastePages", resourceCulture);
            }
        }
        
        public static string StrPathToSavePDFFileNotExist {
            get {
                return ResourceManager.GetString("StrPathToSavePDFFileNotExist", resourceCulture);
            }
        }
        
        public static string StrPathToSavePDFFilesNotSet {
            get {
                return ResourceManager.GetString("StrPathToSavePDFFilesNotSet", resourceCulture);
            }
        }
        
        public static string StrPDFA1B {
            get {
                return ResourceManager.GetString("StrPDFA1B", resourceCulture);
            }
        }
        
        public static string StrPDFAndAllFilesFilter {
            get {
                return ResourceManager.GetString("StrPDFAndAllFilesFilter", resourceCulture);
            }
        }
        
        public static string StrPDFArchive1A {
            get {
                return ResourceManager.GetString("StrPDFArchive1A", resourceCulture);
            }
        }
        
        public static string StrPDFArchive1B {
            get {
                return ResourceManager.GetString("StrPDFArchive1B", resourceCulture);
            }
        }
        
        public static string StrPDFArchive2A {
            get {
                return ResourceManager.GetString("StrPDFArchive2A", resourceCulture);
            }
        }
        
        public static string StrPDFArchive2B {
            get {
                return ResourceManager.GetString("StrPDFArchive2B", resourceCulture);
            }
        }
        
        public static string StrPDFFilesFilter {
            get {
                return ResourceManager.GetString("StrPDFFilesFilter", resourceCulture);
            }
        }
        
        public static string StrPDFFilesType {
            get {
                return ResourceManager.GetString("StrPDFFilesType", resourceCulture);
            }
        }
        
        public static string StrPDFFilesWillBeDiscarded {
            get {
                return ResourceManager.GetString("StrPDFFilesWillBeDiscarded", resourceCulture);
            }
        }
        
        public static string StrPDFFlowReport {
            get {
                return ResourceManager.GetString("StrPDFFlowReport", resourceCulture);
            }
        }
        
        public static string StrPDFOptions {
            get {
                return ResourceManager.GetString("StrPDFOptions", resourceCulture);
            }
        }
        
        public static string StrPDFPackage {
            get {
                return ResourceManager.GetString("StrPDFPackage", resourceCulture);
            }
        }
        
        public static string StrPDFSuffix {
            get {
                return ResourceManager.GetString("StrPDFSuffix", resourceCulture);
            }
        }
        
        public static string StrPDFSummary {
            get {
                return ResourceManager.GetString("StrPDFSummary", resourceCulture);
            }
        }
        
        public static string StrPending {
            get {
                return ResourceManager.GetString("StrPending", resourceCulture);
            }
        }
        
        public static string StrPendingActivityConfirmation {
            get {
                return ResourceManager.GetString("StrPendingActivityConfirmation", resourceCulture);
            }
        }
        
        public static string StrPendingChanges {
            get {
                return ResourceManager.GetString("StrPendingChanges", resourceCulture);
            }
        }
        
        public static string StrPenProperties {
            get {
                return ResourceManager.GetString("StrPenProperties", resourceCulture);
            }
        }
        
        public static string StrPercentDecrease {
            get {
                return ResourceManager.GetString("StrPercentDecrease", resourceCulture);
            }
        }
        
        public static string StrPerimeter {
            get {
                return ResourceManager.GetString("StrPerimeter", resourceCulture);
            }
        }
        
        public static string StrPerimeterMeasurement {
            get {
                return ResourceManager.GetString("StrPerimeterMeasurement", resourceCulture);
            }
        }
        
        public static string StrPerimeterMeasurementProperties {
            get {
                return ResourceManager.GetString("StrPerimeterMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrPermissionDenied {
            get {
                return ResourceManager.GetString("StrPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrPermissions {
            get {
                return ResourceManager.GetString("StrPermissions", resourceCulture);
            }
        }
        
        public static string StrPermissionSetOnPDF {
            get {
                return ResourceManager.GetString("StrPermissionSetOnPDF", resourceCulture);
            }
        }
        
        public static string StrPhoto {
            get {
                return ResourceManager.GetString("StrPhoto", resourceCulture);
            }
        }
        
        public static string StrPhotoVideoAudio {
            get {
                return ResourceManager.GetString("StrPhotoVideoAudio", resourceCulture);
            }
        }
        
        public static string StrPhysicalProperties {
            get {
                return ResourceManager.GetString("StrPhysicalProperties", resourceCulture);
            }
        }
        
        public static string StrPin {
            get {
                return ResourceManager.GetString("StrPin", resourceCulture);
            }
        }
        
        public static string StrPinFile {
            get {
                return ResourceManager.GetString("StrPinFile", resourceCulture);
            }
        }
        
        public static string StrPinFolder {
            get {
                return ResourceManager.GetString("StrPinFolder", resourceCulture);
            }
        }
        
        public static string StrPinned {
            get {
                return ResourceManager.GetString("StrPinned", resourceCulture);
            }
        }
        
        public static string StrPinnedCategory {
            get {
                return ResourceManager.GetString("StrPinnedCategory", resourceCulture);
            }
        }
        
        public static string StrPixels {
            get {
                return ResourceManager.GetString("StrPixels", resourceCulture);
            }
        }
        
        public static string StrPlay {
            get {
                return ResourceManager.GetString("StrPlay", resourceCulture);
            }
        }
        
        public static string StrPleaseChooseAValidTitle {
            get {
                return ResourceManager.GetString("StrPleaseChooseAValidTitle", resourceCulture);
            }
        }
        
        public static string StrPleaseCloseTheFileAndTryAgain {
            get {
                return ResourceManager.GetString("StrPleaseCloseTheFileAndTryAgain", resourceCulture);
            }
        }
        
        public static string StrPleaseDescribeYourProblemBelow {
            get {
                return ResourceManager.GetString("StrPleaseDescribeYourProblemBelow", resourceCulture);
            }
        }
        
        public static string StrPleaseEnterAGroupName {
            get {
                return ResourceManager.GetString("StrPleaseEnterAGroupName", resourceCulture);
            }
        }
        
        public static string StrPleaseLeaveYourCurrentProjectAndTryAgain {
            get {
                return ResourceManager.GetString("StrPleaseLeaveYourCurrentProjectAndTryAgain", resourceCulture);
            }
        }
        
        public static string StrPleaseSelectADownloadFolder {
            get {
                return ResourceManager.GetString("StrPleaseSelectADownloadFolder", resourceCulture);
            }
        }
        
        public static string StrPleaseSelectAFile {
            get {
                return ResourceManager.GetString("StrPleaseSelectAFile", resourceCulture);
            }
        }
        
        public static string StrPleaseSpecifySearchLocations {
            get {
                return ResourceManager.GetString("StrPleaseSpecifySearchLocations", resourceCulture);
            }
        }
        
        public static string StrPleaseWaitUntilAllFilesHaveFinishedDownloading {
            get {
                return ResourceManager.GetString("StrPleaseWaitUntilAllFilesHaveFinishedDownloading", resourceCulture);
            }
        }
        
        public static string StrPleaseWaitWhileWeRestoreTheRevision {
            get {
                return ResourceManager.GetString("StrPleaseWaitWhileWeRestoreTheRevision", resourceCulture);
            }
        }
        
        public static string StrPlus {
            get {
                return ResourceManager.GetString("StrPlus", resourceCulture);
            }
        }
        
        public static string StrPolygonCutout {
            get {
                return ResourceManager.GetString("StrPolygonCutout", resourceCulture);
            }
        }
        
        public static string StrPolygonMarkup {
            get {
                return ResourceManager.GetString("StrPolygonMarkup", resourceCulture);
            }
        }
        
        public static string StrPolygonProperties {
            get {
                return ResourceManager.GetString("StrPolygonProperties", resourceCulture);
            }
        }
        
        public static string StrPolygonSketchToScaleProperties {
            get {
                return ResourceManager.GetString("StrPolygonSketchToScaleProperties", resourceCulture);
            }
        }
        
        public static string StrPolylength {
            get {
                return ResourceManager.GetString("StrPolylength", resourceCulture);
            }
        }
        
        public static string StrPolylengthMeasurement {
            get {
                return ResourceManager.GetString("StrPolylengthMeasurement", resourceCulture);
            }
        }
        
        public static string StrPolylengthMeasurementProperties {
            get {
                return ResourceManager.GetString("StrPolylengthMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrPolyLine {
            get {
                return ResourceManager.GetString("StrPolyLine", resourceCulture);
            }
        }
        
        public static string StrPreferencePanel3DRendering {
            get {
                return ResourceManager.GetString("StrPreferencePanel3DRendering", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelCamera {
            get {
                return ResourceManager.GetString("StrPreferencePanelCamera", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelDocument {
            get {
                return ResourceManager.GetString("StrPreferencePanelDocument", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelFileManager {
            get {
                return ResourceManager.GetString("StrPreferencePanelFileManager", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelForms {
            get {
                return ResourceManager.GetString("StrPreferencePanelForms", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelGeneral {
            get {
                return ResourceManager.GetString("StrPreferencePanelGeneral", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelGridAndSnap {
            get {
                return ResourceManager.GetString("StrPreferencePanelGridAndSnap", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelHyperlinks {
            get {
                return ResourceManager.GetString("StrPreferencePanelHyperlinks", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelImportExport {
            get {
                return ResourceManager.GetString("StrPreferencePanelImportExport", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelJavaScript {
            get {
                return ResourceManager.GetString("StrPreferencePanelJavaScript", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelMarkup {
            get {
                return ResourceManager.GetString("StrPreferencePanelMarkup", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelMarkupsTab {
            get {
                return ResourceManager.GetString("StrPreferencePanelMarkupsTab", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelNavigation {
            get {
                return ResourceManager.GetString("StrPreferencePanelNavigation", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelPDFA {
            get {
                return ResourceManager.GetString("StrPreferencePanelPDFA", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelPresentation {
            get {
                return ResourceManager.GetString("StrPreferencePanelPresentation", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelRendering {
            get {
                return ResourceManager.GetString("StrPreferencePanelRendering", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSets {
            get {
                return ResourceManager.GetString("StrPreferencePanelSets", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSetsCategories {
            get {
                return ResourceManager.GetString("StrPreferencePanelSetsCategories", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSignature {
            get {
                return ResourceManager.GetString("StrPreferencePanelSignature", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSketchToScale {
            get {
                return ResourceManager.GetString("StrPreferencePanelSketchToScale", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSnapshot {
            get {
                return ResourceManager.GetString("StrPreferencePanelSnapshot", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelSpelling {
            get {
                return ResourceManager.GetString("StrPreferencePanelSpelling", resourceCulture);
            }
        }
        
        public static string StrPreferencePanelStartup {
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
        
        public static string StrPreferencePhotoDragDropCreateLink {
            get {
                return ResourceManager.GetString("StrPreferencePhotoDragDropCreateLink", resourceCulture);
            }
        }
        
        public static string StrPreferences {
            get {
                return ResourceManager.GetString("StrPreferences", resourceCulture);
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
        
        public static string StrPresentation {
            get {
                return ResourceManager.GetString("StrPresentation", resourceCulture);
            }
        }
        
        public static string StrPressEscapeKey {
            get {
                return ResourceManager.GetString("StrPressEscapeKey", resourceCulture);
            }
        }
        
        public static string StrPreview {
            get {
                return ResourceManager.GetString("StrPreview", resourceCulture);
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
        
        public static string StrPrimaryColorLights {
            get {
                return ResourceManager.GetString("StrPrimaryColorLights", resourceCulture);
            }
        }
        
        public static string StrPrint {
            get {
                return ResourceManager.GetString("StrPrint", resourceCulture);
            }
        }
        
        public static string StrPrintAll {
            get {
                return ResourceManager.GetString("StrPrintAll", resourceCulture);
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
        
        public static string StrPrintingDocument {
            get {
                return ResourceManager.GetString("StrPrintingDocument", resourceCulture);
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
        
        public static string StrPrintProgress {
            get {
                return ResourceManager.GetString("StrPrintProgress", resourceCulture);
            }
        }
        
        public static string StrPrintVector {
            get {
                return ResourceManager.GetString("StrPrintVector", resourceCulture);
            }
        }
        
        public static string StrProblemWithTipsXMLInvalidHeader {
            get {
                return ResourceManager.GetString("StrProblemWithTipsXMLInvalidHeader", resourceCulture);
            }
        }
        
        public static string StrProcessApplyStamp {
            get {
                return ResourceManager.GetString("StrProcessApplyStamp", resourceCulture);
            }
        }
        
        public static string StrProcessColor {
            get {
                return ResourceManager.GetString("StrProcessColor", resourceCulture);
            }
        }
        
        public static string StrProcessing {
            get {
                return ResourceManager.GetString("StrProcessing", resourceCulture);
            }
        }
        
        public static string StrProcessingColors {
            get {
                return ResourceManager.GetString("StrProcessingColors", resourceCulture);
            }
        }
        
        public static string StrProcessingItem {
            get {
                return ResourceManager.GetString("StrProcessingItem", resourceCulture);
            }
        }
        
        public static string StrProduct {
            get {
                return ResourceManager.GetString("StrProduct", resourceCulture);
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
        
        public static string StrProgressLoadingPages {
            get {
                return ResourceManager.GetString("StrProgressLoadingPages", resourceCulture);
            }
        }
        
        public static string StrProject {
            get {
                return ResourceManager.GetString("StrProject", resourceCulture);
            }
        }
        
        public static string StrProjectCopy {
            get {
                return ResourceManager.GetString("StrProjectCopy", resourceCulture);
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
        
        public static string StrProjectIDColon {
            get {
                return ResourceManager.GetString("StrProjectIDColon", resourceCulture);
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
        
        public static string StrProjectName {
            get {
                return ResourceManager.GetString("StrProjectName", resourceCulture);
            }
        }
        
        public static string StrProjectNameColon {
            get {
                return ResourceManager.GetString("StrProjectNameColon", resourceCulture);
            }
        }
        
        public static string StrProjectPath {
            get {
                return ResourceManager.GetString("StrProjectPath", resourceCulture);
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
        
        public static string StrProperties {
            get {
                return ResourceManager.GetString("StrProperties", resourceCulture);
            }
        }
        
        public static string StrPropertiesMode {
            get {
                return ResourceManager.GetString("StrPropertiesMode", resourceCulture);
            }
        }
        
        public static string StrPropertiesPlain {
            get {
                return ResourceManager.GetString("StrPropertiesPlain", resourceCulture);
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
        
        public static string StrQuantity {
            get {
                return ResourceManager.GetString("StrQuantity", resourceCulture);
            }
        }
        
        public static string StrQuarterInch {
            get {
                return ResourceManager.GetString("StrQuarterInch", resourceCulture);
            }
        }
        
        public static string StrQueryNotUnique {
            get {
                return ResourceManager.GetString("StrQueryNotUnique", resourceCulture);
            }
        }
        
        public static string StrQuestionExportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrQuestionExportUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrQuestionImportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrQuestionImportUserDefinedColumns", resourceCulture);
            }
        }
        
        public static string StrQuestionRemoveRecentFile {
            get {
                return ResourceManager.GetString("StrQuestionRemoveRecentFile", resourceCulture);
            }
        }
        
        public static string StrQueuedX {
            get {
                return ResourceManager.GetString("StrQueuedX", resourceCulture);
            }
        }
        
        public static string StrRadius {
            get {
                return ResourceManager.GetString("StrRadius", resourceCulture);
            }
        }
        
        public static string StrRadiusCenter {
            get {
                return ResourceManager.GetString("StrRadiusCenter", resourceCulture);
            }
        }
        
        public static string StrRadiusMeasurementProperties {
            get {
                return ResourceManager.GetString("StrRadiusMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrRadiusThreePoint {
            get {
                return ResourceManager.GetString("StrRadiusThreePoint", resourceCulture);
            }
        }
        
        public static string StrRarelyRaster {
            get {
                return ResourceManager.GetString("StrRarelyRaster", resourceCulture);
            }
        }
        
        public static string StrRead {
            get {
                return ResourceManager.GetString("StrRead", resourceCulture);
            }
        }
        
        public static string StrReadDesc {
            get {
                return ResourceManager.GetString("StrReadDesc", resourceCulture);
            }
        }
        
        public static string StrReadingTags {
            get {
                return ResourceManager.GetString("StrReadingTags", resourceCulture);
            }
        }
        
        public static string StrReadOnly {
            get {
                return ResourceManager.GetString("StrReadOnly", resourceCulture);
            }
        }
        
        public static string StrReadWrite {
            get {
                return ResourceManager.GetString("StrReadWrite", resourceCulture);
            }
        }
        
        public static string StrReadWriteDelete {
            get {
                return ResourceManager.GetString("StrReadWriteDelete", resourceCulture);
            }
        }
        
        public static string StrReadWriteDeleteDesc {
            get {
                return ResourceManager.GetString("StrReadWriteDeleteDesc", resourceCulture);
            }
        }
        
        public static string StrReadWriteDesc {
            get {
                return ResourceManager.GetString("StrReadWriteDesc", resourceCulture);
            }
        }
        
        public static string StrReady {
            get {
                return ResourceManager.GetString("StrReady", resourceCulture);
            }
        }
        
        public static string StrReason {
            get {
                return ResourceManager.GetString("StrReason", resourceCulture);
            }
        }
        
        public static string StrReasonColon {
            get {
                return ResourceManager.GetString("StrReasonColon", resourceCulture);
            }
        }
        
        public static string StrReasonFormat {
            get {
                return ResourceManager.GetString("StrReasonFormat", resourceCulture);
            }
        }
        
        public static string StrRebuild {
            get {
                return ResourceManager.GetString("StrRebuild", resourceCulture);
            }
        }
        
        public static string StrRebuildMarkups {
            get {
                return ResourceManager.GetString("StrRebuildMarkups", resourceCulture);
            }
        }
        
        public static string StrRecalculateMeasurements {
            get {
                return ResourceManager.GetString("StrRecalculateMeasurements", resourceCulture);
            }
        }
        
        public static string StrRecentFiles {
            get {
                return ResourceManager.GetString("StrRecentFiles", resourceCulture);
            }
        }
        
        public static string StrRecents {
            get {
                return ResourceManager.GetString("StrRecents", resourceCulture);
            }
        }
        
        public static string StrRecentTools {
            get {
                return ResourceManager.GetString("StrRecentTools", resourceCulture);
            }
        }
        
        public static string StrReconnected {
            get {
                return ResourceManager.GetString("StrReconnected", resourceCulture);
            }
        }
        
        public static string StrRecord {
            get {
                return ResourceManager.GetString("StrRecord", resourceCulture);
            }
        }
        
        public static string StrRecoverPathNew {
            get {
                return ResourceManager.GetString("StrRecoverPathNew", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusClosed {
            get {
                return ResourceManager.GetString("StrRecoverStatusClosed", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusFound {
            get {
                return ResourceManager.GetString("StrRecoverStatusFound", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusInvalid {
            get {
                return ResourceManager.GetString("StrRecoverStatusInvalid", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusLater {
            get {
                return ResourceManager.GetString("StrRecoverStatusLater", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusNew {
            get {
                return ResourceManager.GetString("StrRecoverStatusNew", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusNone {
            get {
                return ResourceManager.GetString("StrRecoverStatusNone", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusNotFound {
            get {
                return ResourceManager.GetString("StrRecoverStatusNotFound", resourceCulture);
            }
        }
        
        public static string StrRecoverStatusRemove {
            get {
                return ResourceManager.GetString("StrRecoverStatusRemove", resourceCulture);
            }
        }
        
        public static string StrRectangle {
            get {
                return ResourceManager.GetString("StrRectangle", resourceCulture);
            }
        }
        
        public static string StrRectangleProperties {
            get {
                return ResourceManager.GetString("StrRectangleProperties", resourceCulture);
            }
        }
        
        public static string StrRectangleSketchToScaleProperties {
            get {
                return ResourceManager.GetString("StrRectangleSketchToScaleProperties", resourceCulture);
            }
        }
        
        public static string StrRedLights {
            get {
                return ResourceManager.GetString("StrRedLights", resourceCulture);
            }
        }
    }
}
