namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrBhxTitle {
            get {
                return ResourceManager.GetString("StrBhxTitle", resourceCulture);
            }
        }
        
        public static string StrBindingColon {
            get {
                return ResourceManager.GetString("StrBindingColon", resourceCulture);
            }
        }
        
        public static string StrBindPrintJobs {
            get {
                return ResourceManager.GetString("StrBindPrintJobs", resourceCulture);
            }
        }
        
        public static string StrBitDepth {
            get {
                return ResourceManager.GetString("StrBitDepth", resourceCulture);
            }
        }
        
        public static string StrBlack {
            get {
                return ResourceManager.GetString("StrBlack", resourceCulture);
            }
        }
        
        public static string StrBlackAndWhite {
            get {
                return ResourceManager.GetString("StrBlackAndWhite", resourceCulture);
            }
        }
        
        public static string StrBlackLines {
            get {
                return ResourceManager.GetString("StrBlackLines", resourceCulture);
            }
        }
        
        public static string StrBlank {
            get {
                return ResourceManager.GetString("StrBlank", resourceCulture);
            }
        }
        
        public static string StrBlank_1 {
            get {
                return ResourceManager.GetString("StrBlank_1", resourceCulture);
            }
        }
        
        public static string StrBlankNone {
            get {
                return ResourceManager.GetString("StrBlankNone", resourceCulture);
            }
        }
        
        public static string StrBlankPage {
            get {
                return ResourceManager.GetString("StrBlankPage", resourceCulture);
            }
        }
        
        public static string StrBlankPageEllipsis {
            get {
                return ResourceManager.GetString("StrBlankPageEllipsis", resourceCulture);
            }
        }
        
        public static string StrBlankSettings {
            get {
                return ResourceManager.GetString("StrBlankSettings", resourceCulture);
            }
        }
        
        public static string StrBleedBox {
            get {
                return ResourceManager.GetString("StrBleedBox", resourceCulture);
            }
        }
        
        public static string StrBlendColon {
            get {
                return ResourceManager.GetString("StrBlendColon", resourceCulture);
            }
        }
        
        public static string StrBlendMode {
            get {
                return ResourceManager.GetString("StrBlendMode", resourceCulture);
            }
        }
        
        public static string StrBlendModeColon {
            get {
                return ResourceManager.GetString("StrBlendModeColon", resourceCulture);
            }
        }
        
        public static string StrBlendModeColor {
            get {
                return ResourceManager.GetString("StrBlendModeColor", resourceCulture);
            }
        }
        
        public static string StrBlendModeColorBurn {
            get {
                return ResourceManager.GetString("StrBlendModeColorBurn", resourceCulture);
            }
        }
        
        public static string StrBlendModeColorDodge {
            get {
                return ResourceManager.GetString("StrBlendModeColorDodge", resourceCulture);
            }
        }
        
        public static string StrBlendModeDarken {
            get {
                return ResourceManager.GetString("StrBlendModeDarken", resourceCulture);
            }
        }
        
        public static string StrBlendModeDifference {
            get {
                return ResourceManager.GetString("StrBlendModeDifference", resourceCulture);
            }
        }
        
        public static string StrBlendModeExclusion {
            get {
                return ResourceManager.GetString("StrBlendModeExclusion", resourceCulture);
            }
        }
        
        public static string StrBlendModeHardLight {
            get {
                return ResourceManager.GetString("StrBlendModeHardLight", resourceCulture);
            }
        }
        
        public static string StrBlendModeHue {
            get {
                return ResourceManager.GetString("StrBlendModeHue", resourceCulture);
            }
        }
        
        public static string StrBlendModeLighten {
            get {
                return ResourceManager.GetString("StrBlendModeLighten", resourceCulture);
            }
        }
        
        public static string StrBlendModeLuminosity {
            get {
                return ResourceManager.GetString("StrBlendModeLuminosity", resourceCulture);
            }
        }
        
        public static string StrBlendModeMultiply {
            get {
                return ResourceManager.GetString("StrBlendModeMultiply", resourceCulture);
            }
        }
        
        public static string StrBlendModeNone {
            get {
                return ResourceManager.GetString("StrBlendModeNone", resourceCulture);
            }
        }
        
        public static string StrBlendModeNormal {
            get {
                return ResourceManager.GetString("StrBlendModeNormal", resourceCulture);
            }
        }
        
        public static string StrBlendModeOverlay {
            get {
                return ResourceManager.GetString("StrBlendModeOverlay", resourceCulture);
            }
        }
        
        public static string StrBlendModes {
            get {
                return ResourceManager.GetString("StrBlendModes", resourceCulture);
            }
        }
        
        public static string StrBlendModeSaturation {
            get {
                return ResourceManager.GetString("StrBlendModeSaturation", resourceCulture);
            }
        }
        
        public static string StrBlendModeScreen {
            get {
                return ResourceManager.GetString("StrBlendModeScreen", resourceCulture);
            }
        }
        
        public static string StrBlendModeSoftLight {
            get {
                return ResourceManager.GetString("StrBlendModeSoftLight", resourceCulture);
            }
        }
        
        public static string StrBlendModesRemoved {
            get {
                return ResourceManager.GetString("StrBlendModesRemoved", resourceCulture);
            }
        }
        
        public static string StrBlinds {
            get {
                return ResourceManager.GetString("StrBlinds", resourceCulture);
            }
        }
        
        public static string StrBlock {
            get {
                return ResourceManager.GetString("StrBlock", resourceCulture);
            }
        }
        
        public static string StrBlockAttributeData {
            get {
                return ResourceManager.GetString("StrBlockAttributeData", resourceCulture);
            }
        }
        
        public static string StrBlue {
            get {
                return ResourceManager.GetString("StrBlue", resourceCulture);
            }
        }
        
        public static string StrMirilixAccount {
            get {
                return ResourceManager.GetString("StrMirilixAccount", resourceCulture);
            }
        }
        
        public static string StrMirilixAdministrator {
            get {
                return ResourceManager.GetString("StrMirilixAdministrator", resourceCulture);
            }
        }
        
        public static string StrMirilixAutoCADPlugin {
            get {
                return ResourceManager.GetString("StrMirilixAutoCADPlugin", resourceCulture);
            }
        }
        
        public static string StrMirilixBatch {
            get {
                return ResourceManager.GetString("StrMirilixBatch", resourceCulture);
            }
        }
        
        public static string StrMirilixConversionServer {
            get {
                return ResourceManager.GetString("StrMirilixConversionServer", resourceCulture);
            }
        }
        
        public static string StrMirilixConversionSettings {
            get {
                return ResourceManager.GetString("StrMirilixConversionSettings", resourceCulture);
            }
        }
        
        public static string StrMirilixDoesNotDiscloseOrProvideAnyInformationAbout {
            get {
                return ResourceManager.GetString("StrMirilixDoesNotDiscloseOrProvideAnyInformationAbout", resourceCulture);
            }
        }
        
        public static string StrMirilixEngineLog {
            get {
                return ResourceManager.GetString("StrMirilixEngineLog", resourceCulture);
            }
        }
        
        public static string StrZenneTraOptions {
            get {
                return ResourceManager.GetString("StrZenneTraOptions", resourceCulture);
            }
        }
        
        public static string StrMirilixOfficePlugin {
            get {
                return ResourceManager.GetString("StrMirilixOfficePlugin", resourceCulture);
            }
        }
        
        public static string StrMirilixRevu {
            get {
                return ResourceManager.GetString("StrMirilixRevu", resourceCulture);
            }
        }
        
        public static string StrMirilixsGoalIsSimplifyYourWorkflowByGivingYou {
            get {
                return ResourceManager.GetString("StrMirilixsGoalIsSimplifyYourWorkflowByGivingYou", resourceCulture);
            }
        }
        
        public static string StrMirilixSolidWorksPlugin {
            get {
                return ResourceManager.GetString("StrMirilixSolidWorksPlugin", resourceCulture);
            }
        }
        
        public static string StrMirilixSubscription {
            get {
                return ResourceManager.GetString("StrMirilixSubscription", resourceCulture);
            }
        }
        
        public static string StrBlueprintConnectsYouANetworkOfProfessionalPrinters {
            get {
                return ResourceManager.GetString("StrBlueprintConnectsYouANetworkOfProfessionalPrinters", resourceCulture);
            }
        }
        
        public static string StrBlueViolet {
            get {
                return ResourceManager.GetString("StrBlueViolet", resourceCulture);
            }
        }
        
        public static string StrBlxTitle {
            get {
                return ResourceManager.GetString("StrBlxTitle", resourceCulture);
            }
        }
        
        public static string StrBold {
            get {
                return ResourceManager.GetString("StrBold", resourceCulture);
            }
        }
        
        public static string StrBoldItalics {
            get {
                return ResourceManager.GetString("StrBoldItalics", resourceCulture);
            }
        }
        
        public static string StrBookmarkProperties {
            get {
                return ResourceManager.GetString("StrBookmarkProperties", resourceCulture);
            }
        }
        
        public static string StrBookmarks {
            get {
                return ResourceManager.GetString("StrBookmarks", resourceCulture);
            }
        }
        
        public static string StrBookmarksEllipsis {
            get {
                return ResourceManager.GetString("StrBookmarksEllipsis", resourceCulture);
            }
        }
        
        public static string StrBookmarksPlusPage {
            get {
                return ResourceManager.GetString("StrBookmarksPlusPage", resourceCulture);
            }
        }
        
        public static string StrBookmarkStructure {
            get {
                return ResourceManager.GetString("StrBookmarkStructure", resourceCulture);
            }
        }
        
        public static string StrBookmarkSummary {
            get {
                return ResourceManager.GetString("StrBookmarkSummary", resourceCulture);
            }
        }
        
        public static string StrBoolOR {
            get {
                return ResourceManager.GetString("StrBoolOR", resourceCulture);
            }
        }
        
        public static string StrBothDocumentsAAndB {
            get {
                return ResourceManager.GetString("StrBothDocumentsAAndB", resourceCulture);
            }
        }
        
        public static string StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF {
            get {
                return ResourceManager.GetString("StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF", resourceCulture);
            }
        }
        
        public static string StrBottom {
            get {
                return ResourceManager.GetString("StrBottom", resourceCulture);
            }
        }
        
        public static string StrBottomAlignment {
            get {
                return ResourceManager.GetString("StrBottomAlignment", resourceCulture);
            }
        }
        
        public static string StrBottomColon {
            get {
                return ResourceManager.GetString("StrBottomColon", resourceCulture);
            }
        }
        
        public static string StrBottomColon2 {
            get {
                return ResourceManager.GetString("StrBottomColon2", resourceCulture);
            }
        }
        
        public static string StrBoundaryColorColon {
            get {
                return ResourceManager.GetString("StrBoundaryColorColon", resourceCulture);
            }
        }
        
        public static string StrBoundarySize {
            get {
                return ResourceManager.GetString("StrBoundarySize", resourceCulture);
            }
        }
        
        public static string StrBoundarySizeColon {
            get {
                return ResourceManager.GetString("StrBoundarySizeColon", resourceCulture);
            }
        }
        
        public static string StrBoundingBox {
            get {
                return ResourceManager.GetString("StrBoundingBox", resourceCulture);
            }
        }
        
        public static string StrBoundingBoxColorColon {
            get {
                return ResourceManager.GetString("StrBoundingBoxColorColon", resourceCulture);
            }
        }
        
        public static string StrBox {
            get {
                return ResourceManager.GetString("StrBox", resourceCulture);
            }
        }
        
        public static string StrBoxSize {
            get {
                return ResourceManager.GetString("StrBoxSize", resourceCulture);
            }
        }
        
        public static string StrBpxTitle {
            get {
                return ResourceManager.GetString("StrBpxTitle", resourceCulture);
            }
        }
        
        public static string StrBrick {
            get {
                return ResourceManager.GetString("StrBrick", resourceCulture);
            }
        }
        
        public static string StrBright {
            get {
                return ResourceManager.GetString("StrBright", resourceCulture);
            }
        }
        
        public static string StrBrightnessColon {
            get {
                return ResourceManager.GetString("StrBrightnessColon", resourceCulture);
            }
        }
        
        public static string StrBringAllToFront {
            get {
                return ResourceManager.GetString("StrBringAllToFront", resourceCulture);
            }
        }
        
        public static string StrBringForward {
            get {
                return ResourceManager.GetString("StrBringForward", resourceCulture);
            }
        }
        
        public static string StrBringToFront {
            get {
                return ResourceManager.GetString("StrBringToFront", resourceCulture);
            }
        }
        
        public static string StrBroken {
            get {
                return ResourceManager.GetString("StrBroken", resourceCulture);
            }
        }
        
        public static string StrBrokenOrMissingExcelLink {
            get {
                return ResourceManager.GetString("StrBrokenOrMissingExcelLink", resourceCulture);
            }
        }
        
        public static string StrBrowse {
            get {
                return ResourceManager.GetString("StrBrowse", resourceCulture);
            }
        }
        
        public static string StrBrowseEllipsis {
            get {
                return ResourceManager.GetString("StrBrowseEllipsis", resourceCulture);
            }
        }
        
        public static string StrBrowseForExistingDigitalIDFile {
            get {
                return ResourceManager.GetString("StrBrowseForExistingDigitalIDFile", resourceCulture);
            }
        }
        
        public static string StrBtxTitle {
            get {
                return ResourceManager.GetString("StrBtxTitle", resourceCulture);
            }
        }
        
        public static string StrBuild {
            get {
                return ResourceManager.GetString("StrBuild", resourceCulture);
            }
        }
        
        public static string StrBuildAction {
            get {
                return ResourceManager.GetString("StrBuildAction", resourceCulture);
            }
        }
        
        public static string StrBuildingColumnData {
            get {
                return ResourceManager.GetString("StrBuildingColumnData", resourceCulture);
            }
        }
        
        public static string StrBuildingDocumentX {
            get {
                return ResourceManager.GetString("StrBuildingDocumentX", resourceCulture);
            }
        }
        
        public static string StrBuildingXRefTree {
            get {
                return ResourceManager.GetString("StrBuildingXRefTree", resourceCulture);
            }
        }
        
        public static string StrBuiltIn {
            get {
                return ResourceManager.GetString("StrBuiltIn", resourceCulture);
            }
        }
        
        public static string StrBusy {
            get {
                return ResourceManager.GetString("StrBusy", resourceCulture);
            }
        }
        
        public static string StrButt {
            get {
                return ResourceManager.GetString("StrButt", resourceCulture);
            }
        }
        
        public static string StrButtonClose {
            get {
                return ResourceManager.GetString("StrButtonClose", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutIconLeftLabelRight {
            get {
                return ResourceManager.GetString("StrButtonLayoutIconLeftLabelRight", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutIconOnly {
            get {
                return ResourceManager.GetString("StrButtonLayoutIconOnly", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutIconTopLabelBottom {
            get {
                return ResourceManager.GetString("StrButtonLayoutIconTopLabelBottom", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelLeftIconRight {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelLeftIconRight", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelOnly {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelOnly", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelOverIcon {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelOverIcon", resourceCulture);
            }
        }
        
        public static string StrButtonLayoutLabelTopIconBottom {
            get {
                return ResourceManager.GetString("StrButtonLayoutLabelTopIconBottom", resourceCulture);
            }
        }
        
        public static string StrBuyNow {
            get {
                return ResourceManager.GetString("StrBuyNow", resourceCulture);
            }
        }
        
        public static string StrBy {
            get {
                return ResourceManager.GetString("StrBy", resourceCulture);
            }
        }
        
        public static string StrBy1 {
            get {
                return ResourceManager.GetString("StrBy1", resourceCulture);
            }
        }
        
        public static string StrByAlpha {
            get {
                return ResourceManager.GetString("StrByAlpha", resourceCulture);
            }
        }
        
        public static string StrByApplication {
            get {
                return ResourceManager.GetString("StrByApplication", resourceCulture);
            }
        }
        
        public static string StrByDate {
            get {
                return ResourceManager.GetString("StrByDate", resourceCulture);
            }
        }
        
        public static string StrByDate1 {
            get {
                return ResourceManager.GetString("StrByDate1", resourceCulture);
            }
        }
        
        public static string StrByDirectory {
            get {
                return ResourceManager.GetString("StrByDirectory", resourceCulture);
            }
        }
        
        public static string StrByEmail {
            get {
                return ResourceManager.GetString("StrByEmail", resourceCulture);
            }
        }
        
        public static string StrByEndPage {
            get {
                return ResourceManager.GetString("StrByEndPage", resourceCulture);
            }
        }
        
        public static string StrByFile {
            get {
                return ResourceManager.GetString("StrByFile", resourceCulture);
            }
        }
        
        public static string StrByFolder {
            get {
                return ResourceManager.GetString("StrByFolder", resourceCulture);
            }
        }
        
        public static string StrByFullPath {
            get {
                return ResourceManager.GetString("StrByFullPath", resourceCulture);
            }
        }
        
        public static string StrByID {
            get {
                return ResourceManager.GetString("StrByID", resourceCulture);
            }
        }
        
        public static string StrByLayout {
            get {
                return ResourceManager.GetString("StrByLayout", resourceCulture);
            }
        }
        
        public static string StrByName {
            get {
                return ResourceManager.GetString("StrByName", resourceCulture);
            }
        }
        
        public static string StrByName1 {
            get {
                return ResourceManager.GetString("StrByName1", resourceCulture);
            }
        }
        
        public static string StrByPath {
            get {
                return ResourceManager.GetString("StrByPath", resourceCulture);
            }
        }
        
        public static string StrByServer {
            get {
                return ResourceManager.GetString("StrByServer", resourceCulture);
            }
        }
        
        public static string StrBySize {
            get {
                return ResourceManager.GetString("StrBySize", resourceCulture);
            }
        }
        
        public static string StrByStartPage {
            get {
                return ResourceManager.GetString("StrByStartPage", resourceCulture);
            }
        }
        
        public static string StrBytes {
            get {
                return ResourceManager.GetString("StrBytes", resourceCulture);
            }
        }
        
        public static string StrByType {
            get {
                return ResourceManager.GetString("StrByType", resourceCulture);
            }
        }
        
        public static string StrCacheFilesLocally {
            get {
                return ResourceManager.GetString("StrCacheFilesLocally", resourceCulture);
            }
        }
        
        public static string StrCADOptimized {
            get {
                return ResourceManager.GetString("StrCADOptimized", resourceCulture);
            }
        }
        
        public static string StrCalculate {
            get {
                return ResourceManager.GetString("StrCalculate", resourceCulture);
            }
        }
        
        public static string StrCalculatedFields {
            get {
                return ResourceManager.GetString("StrCalculatedFields", resourceCulture);
            }
        }
        
        public static string StrCalculationField {
            get {
                return ResourceManager.GetString("StrCalculationField", resourceCulture);
            }
        }
        
        public static string StrCalibrate {
            get {
                return ResourceManager.GetString("StrCalibrate", resourceCulture);
            }
        }
        
        public static string StrCalibrateMeasurementToolsToDrawing {
            get {
                return ResourceManager.GetString("StrCalibrateMeasurementToolsToDrawing", resourceCulture);
            }
        }
        
        public static string StrCalibrateX {
            get {
                return ResourceManager.GetString("StrCalibrateX", resourceCulture);
            }
        }
        
        public static string StrCalibrateY {
            get {
                return ResourceManager.GetString("StrCalibrateY", resourceCulture);
            }
        }
        
        public static string StrCalibration {
            get {
                return ResourceManager.GetString("StrCalibration", resourceCulture);
            }
        }
        
        public static string StrCalloutProperties {
            get {
                return ResourceManager.GetString("StrCalloutProperties", resourceCulture);
            }
        }
        
        public static string StrCamera {
            get {
                return ResourceManager.GetString("StrCamera", resourceCulture);
            }
        }
        
        public static string StrCameraButtonDiscard {
            get {
                return ResourceManager.GetString("StrCameraButtonDiscard", resourceCulture);
            }
        }
        
        public static string StrCameraButtonKeep {
            get {
                return ResourceManager.GetString("StrCameraButtonKeep", resourceCulture);
            }
        }
        
        public static string StrCameraButtonNext {
            get {
                return ResourceManager.GetString("StrCameraButtonNext", resourceCulture);
            }
        }
        
        public static string StrCameraPortraitRotationInverted {
            get {
                return ResourceManager.GetString("StrCameraPortraitRotationInverted", resourceCulture);
            }
        }
        
        public static string StrCameraProperties {
            get {
                return ResourceManager.GetString("StrCameraProperties", resourceCulture);
            }
        }
        
        public static string StrCameraResHigh {
            get {
                return ResourceManager.GetString("StrCameraResHigh", resourceCulture);
            }
        }
        
        public static string StrCameraResLow {
            get {
                return ResourceManager.GetString("StrCameraResLow", resourceCulture);
            }
        }
        
        public static string StrCameraResMedium {
            get {
                return ResourceManager.GetString("StrCameraResMedium", resourceCulture);
            }
        }
        
        public static string StrCameraResOriginal {
            get {
                return ResourceManager.GetString("StrCameraResOriginal", resourceCulture);
            }
        }
        
        public static string StrCancel {
            get {
                return ResourceManager.GetString("StrCancel", resourceCulture);
            }
        }
        
        public static string StrCancelAccessText {
            get {
                return ResourceManager.GetString("StrCancelAccessText", resourceCulture);
            }
        }
        
        public static string StrCancelAmp {
            get {
                return ResourceManager.GetString("StrCancelAmp", resourceCulture);
            }
        }
        
        public static string StrCancelChanges {
            get {
                return ResourceManager.GetString("StrCancelChanges", resourceCulture);
            }
        }
        
        public static string StrCancelCheckOut {
            get {
                return ResourceManager.GetString("StrCancelCheckOut", resourceCulture);
            }
        }
        
        public static string StrCancelCopy {
            get {
                return ResourceManager.GetString("StrCancelCopy", resourceCulture);
            }
        }
        
        public static string StrCancelDownload {
            get {
                return ResourceManager.GetString("StrCancelDownload", resourceCulture);
            }
        }
        
        public static string StrCancelFinalization {
            get {
                return ResourceManager.GetString("StrCancelFinalization", resourceCulture);
            }
        }
        
        public static string StrCanceling {
            get {
                return ResourceManager.GetString("StrCanceling", resourceCulture);
            }
        }
        
        public static string StrCancelingSaveWillLoseSessionMarkups {
            get {
                return ResourceManager.GetString("StrCancelingSaveWillLoseSessionMarkups", resourceCulture);
            }
        }
        
        public static string StrCancelledByUser {
            get {
                return ResourceManager.GetString("StrCancelledByUser", resourceCulture);
            }
        }
        
        public static string StrCancelMigration {
            get {
                return ResourceManager.GetString("StrCancelMigration", resourceCulture);
            }
        }
        
        public static string StrCancelMove {
            get {
                return ResourceManager.GetString("StrCancelMove", resourceCulture);
            }
        }
        
        public static string StrCancelSync {
            get {
                return ResourceManager.GetString("StrCancelSync", resourceCulture);
            }
        }
        
        public static string StrCancelUndoCheckOut {
            get {
                return ResourceManager.GetString("StrCancelUndoCheckOut", resourceCulture);
            }
        }
        
        public static string StrCancelUpload {
            get {
                return ResourceManager.GetString("StrCancelUpload", resourceCulture);
            }
        }
        
        public static string StrCancelVerification {
            get {
                return ResourceManager.GetString("StrCancelVerification", resourceCulture);
            }
        }
        
        public static string StrCanMarkupColon {
            get {
                return ResourceManager.GetString("StrCanMarkupColon", resourceCulture);
            }
        }
        
        public static string StrCannotAddBatchLinkConfig {
            get {
                return ResourceManager.GetString("StrCannotAddBatchLinkConfig", resourceCulture);
            }
        }
        
        public static string StrCannotAddMarkup {
            get {
                return ResourceManager.GetString("StrCannotAddMarkup", resourceCulture);
            }
        }
        
        public static string StrCanNotAddPackageFiles {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageFiles", resourceCulture);
            }
        }
        
        public static string StrCanNotAddPackageFilesToSet {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageFilesToSet", resourceCulture);
            }
        }
        
        public static string StrCanNotAddPackageToSession {
            get {
                return ResourceManager.GetString("StrCanNotAddPackageToSession", resourceCulture);
            }
        }
        
        public static string StrCannotAddThePDFADocumentXToASession {
            get {
                return ResourceManager.GetString("StrCannotAddThePDFADocumentXToASession", resourceCulture);
            }
        }
        
        public static string StrCannotBeSaved {
            get {
                return ResourceManager.GetString("StrCannotBeSaved", resourceCulture);
            }
        }
        
        public static string StrCannotCallMethodOnSeparator {
            get {
                return ResourceManager.GetString("StrCannotCallMethodOnSeparator", resourceCulture);
            }
        }
        
        public static string StrCannotChangeSecurityOnFileOpen {
            get {
                return ResourceManager.GetString("StrCannotChangeSecurityOnFileOpen", resourceCulture);
            }
        }
        
        public static string StrCannotChangeSecurityOnSingedDoc {
            get {
                return ResourceManager.GetString("StrCannotChangeSecurityOnSingedDoc", resourceCulture);
            }
        }
        
        public static string StrCannotChangeSecurityOnXFADoc {
            get {
                return ResourceManager.GetString("StrCannotChangeSecurityOnXFADoc", resourceCulture);
            }
        }
        
        public static string StrCannotCheckInFileToSave {
            get {
                return ResourceManager.GetString("StrCannotCheckInFileToSave", resourceCulture);
            }
        }
        
        public static string StrCannotCheckOutFileForEdits {
            get {
                return ResourceManager.GetString("StrCannotCheckOutFileForEdits", resourceCulture);
            }
        }
        
        public static string StrCannotCheckOutForEditing {
            get {
                return ResourceManager.GetString("StrCannotCheckOutForEditing", resourceCulture);
            }
        }
        
        public static string StrCannotCreateAServerWithoutAnAddress {
            get {
                return ResourceManager.GetString("StrCannotCreateAServerWithoutAnAddress", resourceCulture);
            }
        }
        
        public static string StrCanNotDeleteAllPages {
            get {
                return ResourceManager.GetString("StrCanNotDeleteAllPages", resourceCulture);
            }
        }
        
        public static string StrCanNotExportToSourceLocation {
            get {
                return ResourceManager.GetString("StrCanNotExportToSourceLocation", resourceCulture);
            }
        }
        
        public static string StrCannotFindSession {
            get {
                return ResourceManager.GetString("StrCannotFindSession", resourceCulture);
            }
        }
        
        public static string StrCannotFindTheDocument {
            get {
                return ResourceManager.GetString("StrCannotFindTheDocument", resourceCulture);
            }
        }
        
        public static string StrCannotFindTheMarkup {
            get {
                return ResourceManager.GetString("StrCannotFindTheMarkup", resourceCulture);
            }
        }
        
        public static string StrCannotFinishSessionWhileUploading {
            get {
                return ResourceManager.GetString("StrCannotFinishSessionWhileUploading", resourceCulture);
            }
        }
        
        public static string StrCannotFollowFollowee {
            get {
                return ResourceManager.GetString("StrCannotFollowFollowee", resourceCulture);
            }
        }
        
        public static string StrCannotHyperlinkSessionDoc {
            get {
                return ResourceManager.GetString("StrCannotHyperlinkSessionDoc", resourceCulture);
            }
        }
        
        public static string StrCannotImportBecauseItAlreadyIsTheActiveProfile {
            get {
                return ResourceManager.GetString("StrCannotImportBecauseItAlreadyIsTheActiveProfile", resourceCulture);
            }
        }
        
        public static string StrCannotJoinProjectOrSessionOfflineErrorBody {
            get {
                return ResourceManager.GetString("StrCannotJoinProjectOrSessionOfflineErrorBody", resourceCulture);
            }
        }
        
        public static string StrCannotJoinProjectOrSessionOfflineErrorTitle {
            get {
                return ResourceManager.GetString("StrCannotJoinProjectOrSessionOfflineErrorTitle", resourceCulture);
            }
        }
        
        public static string StrCannotLoadDestination {
            get {
                return ResourceManager.GetString("StrCannotLoadDestination", resourceCulture);
            }
        }
        
        public static string StrCannotLock {
            get {
                return ResourceManager.GetString("StrCannotLock", resourceCulture);
            }
        }
        
        public static string StrCanNotMarkupFile {
            get {
                return ResourceManager.GetString("StrCanNotMarkupFile", resourceCulture);
            }
        }
        
        public static string StrCannotOpenTheSelectedFile {
            get {
                return ResourceManager.GetString("StrCannotOpenTheSelectedFile", resourceCulture);
            }
        }
        
        public static string StrCannotOverlayPagesFromFileBecauseOfSecuritySettings {
            get {
                return ResourceManager.GetString("StrCannotOverlayPagesFromFileBecauseOfSecuritySettings", resourceCulture);
            }
        }
        
        public static string StrCannotOverwriteAFileThatHasAPendingChange {
            get {
                return ResourceManager.GetString("StrCannotOverwriteAFileThatHasAPendingChange", resourceCulture);
            }
        }
        
        public static string StrCannotProcessBatchWithNewFile {
            get {
                return ResourceManager.GetString("StrCannotProcessBatchWithNewFile", resourceCulture);
            }
        }
        
        public static string StrCannotProcessNewUnsavedFile {
            get {
                return ResourceManager.GetString("StrCannotProcessNewUnsavedFile", resourceCulture);
            }
        }
        
        public static string StrCannotRecoverMultipleFoundDocuments {
            get {
                return ResourceManager.GetString("StrCannotRecoverMultipleFoundDocuments", resourceCulture);
            }
        }
        
        public static string StrCannotSave {
            get {
                return ResourceManager.GetString("StrCannotSave", resourceCulture);
            }
        }
        
        public static string StrCannotSaveYouDoNotHaveALockOnTheToolSet {
            get {
                return ResourceManager.GetString("StrCannotSaveYouDoNotHaveALockOnTheToolSet", resourceCulture);
            }
        }
        
        public static string StrCanPrintColon {
            get {
                return ResourceManager.GetString("StrCanPrintColon", resourceCulture);
            }
        }
        
        public static string StrCanSaveColon {
            get {
                return ResourceManager.GetString("StrCanSaveColon", resourceCulture);
            }
        }
        
        public static string StrCantUploadDocumentsPermissionDenied {
            get {
                return ResourceManager.GetString("StrCantUploadDocumentsPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrCapsLock {
            get {
                return ResourceManager.GetString("StrCapsLock", resourceCulture);
            }
        }
        
        public static string StrCapsSensitive {
            get {
                return ResourceManager.GetString("StrCapsSensitive", resourceCulture);
            }
        }
        
        public static string StrCaption {
            get {
                return ResourceManager.GetString("StrCaption", resourceCulture);
            }
        }
        
        public static string StrCapture {
            get {
                return ResourceManager.GetString("StrCapture", resourceCulture);
            }
        }
        
        public static string StrCaptureIndexOfTotal {
            get {
                return ResourceManager.GetString("StrCaptureIndexOfTotal", resourceCulture);
            }
        }
        
        public static string StrCaptureMediaReportMsg {
            get {
                return ResourceManager.GetString("StrCaptureMediaReportMsg", resourceCulture);
            }
        }
        
        public static string StrCaptureMediaSummary {
            get {
                return ResourceManager.GetString("StrCaptureMediaSummary", resourceCulture);
            }
        }
        
        public static string StrCaptureSummary {
            get {
                return ResourceManager.GetString("StrCaptureSummary", resourceCulture);
            }
        }
        
        public static string StrCaseNumberColon {
            get {
                return ResourceManager.GetString("StrCaseNumberColon", resourceCulture);
            }
        }
        
        public static string StrCaseSensitive {
            get {
                return ResourceManager.GetString("StrCaseSensitive", resourceCulture);
            }
        }
        
        public static string StrCategories {
            get {
                return ResourceManager.GetString("StrCategories", resourceCulture);
            }
        }
    }
}
