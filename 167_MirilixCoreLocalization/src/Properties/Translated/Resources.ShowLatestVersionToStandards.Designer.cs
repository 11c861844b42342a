namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrShowLatestVersionOnly {
            get {
                return ResourceManager.GetString("StrShowLatestVersionOnly", resourceCulture);
            }
        }
        
        public static string StrShowLayer {
            get {
                return ResourceManager.GetString("StrShowLayer", resourceCulture);
            }
        }
        
        public static string StrShowLayersOnPageOnly {
            get {
                return ResourceManager.GetString("StrShowLayersOnPageOnly", resourceCulture);
            }
        }
        
        public static string StrShowLog {
            get {
                return ResourceManager.GetString("StrShowLog", resourceCulture);
            }
        }
        
        public static string StrShowManualAlignPoints {
            get {
                return ResourceManager.GetString("StrShowManualAlignPoints", resourceCulture);
            }
        }
        
        public static string StrShowMeasurementTools {
            get {
                return ResourceManager.GetString("StrShowMeasurementTools", resourceCulture);
            }
        }
        
        public static string StrShowMeasurementValueForDominantMarkupOnly {
            get {
                return ResourceManager.GetString("StrShowMeasurementValueForDominantMarkupOnly", resourceCulture);
            }
        }
        
        public static string StrShowModelTree {
            get {
                return ResourceManager.GetString("StrShowModelTree", resourceCulture);
            }
        }
        
        public static string StrShowMoreHistory {
            get {
                return ResourceManager.GetString("StrShowMoreHistory", resourceCulture);
            }
        }
        
        public static string StrShowOnlyDominantMarkupMeasurementValueForSmartGroup {
            get {
                return ResourceManager.GetString("StrShowOnlyDominantMarkupMeasurementValueForSmartGroup", resourceCulture);
            }
        }
        
        public static string StrShowOnlyLatestVersion {
            get {
                return ResourceManager.GetString("StrShowOnlyLatestVersion", resourceCulture);
            }
        }
        
        public static string StrShowOnStartup {
            get {
                return ResourceManager.GetString("StrShowOnStartup", resourceCulture);
            }
        }
        
        public static string StrShowOverwriteDialog {
            get {
                return ResourceManager.GetString("StrShowOverwriteDialog", resourceCulture);
            }
        }
        
        public static string StrShowPageLabel {
            get {
                return ResourceManager.GetString("StrShowPageLabel", resourceCulture);
            }
        }
        
        public static string StrShowPaths {
            get {
                return ResourceManager.GetString("StrShowPaths", resourceCulture);
            }
        }
        
        public static string StrShowPreviewOfPDF {
            get {
                return ResourceManager.GetString("StrShowPreviewOfPDF", resourceCulture);
            }
        }
        
        public static string StrShowPrintLayers {
            get {
                return ResourceManager.GetString("StrShowPrintLayers", resourceCulture);
            }
        }
        
        public static string StrShowPropertiesInPopup {
            get {
                return ResourceManager.GetString("StrShowPropertiesInPopup", resourceCulture);
            }
        }
        
        public static string StrShowPropertiesOfSelectedFileOrFolder {
            get {
                return ResourceManager.GetString("StrShowPropertiesOfSelectedFileOrFolder", resourceCulture);
            }
        }
        
        public static string StrShowRecentFilesOnOpen {
            get {
                return ResourceManager.GetString("StrShowRecentFilesOnOpen", resourceCulture);
            }
        }
        
        public static string StrShowRecentFilesOnStartup {
            get {
                return ResourceManager.GetString("StrShowRecentFilesOnStartup", resourceCulture);
            }
        }
        
        public static string StrShowResultsInViewer {
            get {
                return ResourceManager.GetString("StrShowResultsInViewer", resourceCulture);
            }
        }
        
        public static string StrShowRevisionHistoryOfSelectedFile {
            get {
                return ResourceManager.GetString("StrShowRevisionHistoryOfSelectedFile", resourceCulture);
            }
        }
        
        public static string StrShowScriptErrors {
            get {
                return ResourceManager.GetString("StrShowScriptErrors", resourceCulture);
            }
        }
        
        public static string StrShowSectionBox {
            get {
                return ResourceManager.GetString("StrShowSectionBox", resourceCulture);
            }
        }
        
        public static string StrShowSegmentValues {
            get {
                return ResourceManager.GetString("StrShowSegmentValues", resourceCulture);
            }
        }
        
        public static string StrShowSessions {
            get {
                return ResourceManager.GetString("StrShowSessions", resourceCulture);
            }
        }
        
        public static string StrShowSpaces {
            get {
                return ResourceManager.GetString("StrShowSpaces", resourceCulture);
            }
        }
        
        public static string StrShowSplashScreen {
            get {
                return ResourceManager.GetString("StrShowSplashScreen", resourceCulture);
            }
        }
        
        public static string StrShowStartupDialog {
            get {
                return ResourceManager.GetString("StrShowStartupDialog", resourceCulture);
            }
        }
        
        public static string StrShowText {
            get {
                return ResourceManager.GetString("StrShowText", resourceCulture);
            }
        }
        
        public static string StrShowTextUpright {
            get {
                return ResourceManager.GetString("StrShowTextUpright", resourceCulture);
            }
        }
        
        public static string StrShowTitle {
            get {
                return ResourceManager.GetString("StrShowTitle", resourceCulture);
            }
        }
        
        public static string StrShowToolbar {
            get {
                return ResourceManager.GetString("StrShowToolbar", resourceCulture);
            }
        }
        
        public static string StrShowVerticalScrollbarOnLeft {
            get {
                return ResourceManager.GetString("StrShowVerticalScrollbarOnLeft", resourceCulture);
            }
        }
        
        public static string StrSHXFonts {
            get {
                return ResourceManager.GetString("StrSHXFonts", resourceCulture);
            }
        }
        
        public static string StrSideBySide {
            get {
                return ResourceManager.GetString("StrSideBySide", resourceCulture);
            }
        }
        
        public static string StrSign {
            get {
                return ResourceManager.GetString("StrSign", resourceCulture);
            }
        }
        
        public static string StrSignature {
            get {
                return ResourceManager.GetString("StrSignature", resourceCulture);
            }
        }
        
        public static string StrSignatureAppearance {
            get {
                return ResourceManager.GetString("StrSignatureAppearance", resourceCulture);
            }
        }
        
        public static string StrSignatureFieldProperties {
            get {
                return ResourceManager.GetString("StrSignatureFieldProperties", resourceCulture);
            }
        }
        
        public static string StrSignatureInvalid {
            get {
                return ResourceManager.GetString("StrSignatureInvalid", resourceCulture);
            }
        }
        
        public static string StrSignatureInvalidCertificateRevoked {
            get {
                return ResourceManager.GetString("StrSignatureInvalidCertificateRevoked", resourceCulture);
            }
        }
        
        public static string StrSignatureInvalidDocumentAltered {
            get {
                return ResourceManager.GetString("StrSignatureInvalidDocumentAltered", resourceCulture);
            }
        }
        
        public static string StrSignatureIsValid {
            get {
                return ResourceManager.GetString("StrSignatureIsValid", resourceCulture);
            }
        }
        
        public static string StrSignatureIsValidDocumentUdpated {
            get {
                return ResourceManager.GetString("StrSignatureIsValidDocumentUdpated", resourceCulture);
            }
        }
        
        public static string StrSignatureLockedOnSigning {
            get {
                return ResourceManager.GetString("StrSignatureLockedOnSigning", resourceCulture);
            }
        }
        
        public static string StrSignatureNotTrusted {
            get {
                return ResourceManager.GetString("StrSignatureNotTrusted", resourceCulture);
            }
        }
        
        public static string StrSignatureNotVerifiable {
            get {
                return ResourceManager.GetString("StrSignatureNotVerifiable", resourceCulture);
            }
        }
        
        public static string StrSignatureNotYetVerified {
            get {
                return ResourceManager.GetString("StrSignatureNotYetVerified", resourceCulture);
            }
        }
        
        public static string StrSignatureRectangleColon {
            get {
                return ResourceManager.GetString("StrSignatureRectangleColon", resourceCulture);
            }
        }
        
        public static string StrSignatureType {
            get {
                return ResourceManager.GetString("StrSignatureType", resourceCulture);
            }
        }
        
        public static string StrSignatureUpdatedSinceSigned {
            get {
                return ResourceManager.GetString("StrSignatureUpdatedSinceSigned", resourceCulture);
            }
        }
        
        public static string StrSignatureValid {
            get {
                return ResourceManager.GetString("StrSignatureValid", resourceCulture);
            }
        }
        
        public static string StrSignedByColonSpace {
            get {
                return ResourceManager.GetString("StrSignedByColonSpace", resourceCulture);
            }
        }
        
        public static string StrSignersIdentityUnknown {
            get {
                return ResourceManager.GetString("StrSignersIdentityUnknown", resourceCulture);
            }
        }
        
        public static string StrSignersIdentityUnknownDocumentUpdated {
            get {
                return ResourceManager.GetString("StrSignersIdentityUnknownDocumentUpdated", resourceCulture);
            }
        }
        
        public static string StrSignIn {
            get {
                return ResourceManager.GetString("StrSignIn", resourceCulture);
            }
        }
        
        public static string StrSigningDigitalSignatureFieldsColon {
            get {
                return ResourceManager.GetString("StrSigningDigitalSignatureFieldsColon", resourceCulture);
            }
        }
        
        public static string StrSigningTimeColonSpace {
            get {
                return ResourceManager.GetString("StrSigningTimeColonSpace", resourceCulture);
            }
        }
        
        public static string StrSignIntoMirilixCloud {
            get {
                return ResourceManager.GetString("StrSignIntoMirilixCloud", resourceCulture);
            }
        }
        
        public static string StrSignOut {
            get {
                return ResourceManager.GetString("StrSignOut", resourceCulture);
            }
        }
        
        public static string StrSignOutOfOtherAccount {
            get {
                return ResourceManager.GetString("StrSignOutOfOtherAccount", resourceCulture);
            }
        }
        
        public static string StrSignOutOfOtherAccountDetail {
            get {
                return ResourceManager.GetString("StrSignOutOfOtherAccountDetail", resourceCulture);
            }
        }
        
        public static string StrSignSeal {
            get {
                return ResourceManager.GetString("StrSignSeal", resourceCulture);
            }
        }
        
        public static string StrSignSealMenuItem {
            get {
                return ResourceManager.GetString("StrSignSealMenuItem", resourceCulture);
            }
        }
        
        public static string StrSilentProcessing {
            get {
                return ResourceManager.GetString("StrSilentProcessing", resourceCulture);
            }
        }
        
        public static string StrSilentUsingOutlook {
            get {
                return ResourceManager.GetString("StrSilentUsingOutlook", resourceCulture);
            }
        }
        
        public static string StrSimple {
            get {
                return ResourceManager.GetString("StrSimple", resourceCulture);
            }
        }
        
        public static string StrSimplifiedFieldNotation {
            get {
                return ResourceManager.GetString("StrSimplifiedFieldNotation", resourceCulture);
            }
        }
        
        public static string StrSimplifyClippingPaths {
            get {
                return ResourceManager.GetString("StrSimplifyClippingPaths", resourceCulture);
            }
        }
        
        public static string StrSingle {
            get {
                return ResourceManager.GetString("StrSingle", resourceCulture);
            }
        }
        
        public static string StrSingleGalviTropress {
            get {
                return ResourceManager.GetString("StrSingleGalviTropress", resourceCulture);
            }
        }
        
        public static string StrSingleColumnAndPageIndex {
            get {
                return ResourceManager.GetString("StrSingleColumnAndPageIndex", resourceCulture);
            }
        }
        
        public static string StrSingleConvert {
            get {
                return ResourceManager.GetString("StrSingleConvert", resourceCulture);
            }
        }
        
        public static string StrSingleDisplayColon {
            get {
                return ResourceManager.GetString("StrSingleDisplayColon", resourceCulture);
            }
        }
        
        public static string StrSinglePage {
            get {
                return ResourceManager.GetString("StrSinglePage", resourceCulture);
            }
        }
        
        public static string StrSinglePageModeColon {
            get {
                return ResourceManager.GetString("StrSinglePageModeColon", resourceCulture);
            }
        }
        
        public static string StrSingleWorksheet {
            get {
                return ResourceManager.GetString("StrSingleWorksheet", resourceCulture);
            }
        }
        
        public static string StrSite {
            get {
                return ResourceManager.GetString("StrSite", resourceCulture);
            }
        }
        
        public static string StrSite1 {
            get {
                return ResourceManager.GetString("StrSite1", resourceCulture);
            }
        }
        
        public static string StrSiteAddressColon {
            get {
                return ResourceManager.GetString("StrSiteAddressColon", resourceCulture);
            }
        }
        
        public static string StrSiteDisplayNameColon {
            get {
                return ResourceManager.GetString("StrSiteDisplayNameColon", resourceCulture);
            }
        }
        
        public static string StrSix {
            get {
                return ResourceManager.GetString("StrSix", resourceCulture);
            }
        }
        
        public static string StrSize {
            get {
                return ResourceManager.GetString("StrSize", resourceCulture);
            }
        }
        
        public static string Strsize_1 {
            get {
                return ResourceManager.GetString("Strsize_1", resourceCulture);
            }
        }
        
        public static string StrSize2 {
            get {
                return ResourceManager.GetString("StrSize2", resourceCulture);
            }
        }
        
        public static string StrSize3 {
            get {
                return ResourceManager.GetString("StrSize3", resourceCulture);
            }
        }
        
        public static string StrSizeColon {
            get {
                return ResourceManager.GetString("StrSizeColon", resourceCulture);
            }
        }
        
        public static string StrSIZEPLACEHOLDER {
            get {
                return ResourceManager.GetString("StrSIZEPLACEHOLDER", resourceCulture);
            }
        }
        
        public static string StrSIZEVALUE_1 {
            get {
                return ResourceManager.GetString("StrSIZEVALUE_1", resourceCulture);
            }
        }
        
        public static string StrSketchToScale {
            get {
                return ResourceManager.GetString("StrSketchToScale", resourceCulture);
            }
        }
        
        public static string StrSkip {
            get {
                return ResourceManager.GetString("StrSkip", resourceCulture);
            }
        }
        
        public static string StrSkipAmp {
            get {
                return ResourceManager.GetString("StrSkipAmp", resourceCulture);
            }
        }
        
        public static string StrSkipDocument {
            get {
                return ResourceManager.GetString("StrSkipDocument", resourceCulture);
            }
        }
        
        public static string StrSkipForNow {
            get {
                return ResourceManager.GetString("StrSkipForNow", resourceCulture);
            }
        }
        
        public static string StrSkipLogin {
            get {
                return ResourceManager.GetString("StrSkipLogin", resourceCulture);
            }
        }
        
        public static string StrSkipMigration {
            get {
                return ResourceManager.GetString("StrSkipMigration", resourceCulture);
            }
        }
        
        public static string StrSkipPage {
            get {
                return ResourceManager.GetString("StrSkipPage", resourceCulture);
            }
        }
        
        public static string StrSkippedX {
            get {
                return ResourceManager.GetString("StrSkippedX", resourceCulture);
            }
        }
        
        public static string StrSkipPINInstructions {
            get {
                return ResourceManager.GetString("StrSkipPINInstructions", resourceCulture);
            }
        }
        
        public static string StrSkipTag {
            get {
                return ResourceManager.GetString("StrSkipTag", resourceCulture);
            }
        }
        
        public static string StrSkipThisVersion {
            get {
                return ResourceManager.GetString("StrSkipThisVersion", resourceCulture);
            }
        }
        
        public static string StrSkipVectorPages {
            get {
                return ResourceManager.GetString("StrSkipVectorPages", resourceCulture);
            }
        }
        
        public static string StrSlash {
            get {
                return ResourceManager.GetString("StrSlash", resourceCulture);
            }
        }
        
        public static string StrSlide {
            get {
                return ResourceManager.GetString("StrSlide", resourceCulture);
            }
        }
        
        public static string StrSlides {
            get {
                return ResourceManager.GetString("StrSlides", resourceCulture);
            }
        }
        
        public static string StrSlidesPerPageColon {
            get {
                return ResourceManager.GetString("StrSlidesPerPageColon", resourceCulture);
            }
        }
        
        public static string StrSlideTab {
            get {
                return ResourceManager.GetString("StrSlideTab", resourceCulture);
            }
        }
        
        public static string StrSlipSheetColon {
            get {
                return ResourceManager.GetString("StrSlipSheetColon", resourceCulture);
            }
        }
        
        public static string StrSlipSheetedPagesColon {
            get {
                return ResourceManager.GetString("StrSlipSheetedPagesColon", resourceCulture);
            }
        }
        
        public static string StrSlipSheetedPagesFormat {
            get {
                return ResourceManager.GetString("StrSlipSheetedPagesFormat", resourceCulture);
            }
        }
        
        public static string StrSlope {
            get {
                return ResourceManager.GetString("StrSlope", resourceCulture);
            }
        }
        
        public static string StrSlopeColon {
            get {
                return ResourceManager.GetString("StrSlopeColon", resourceCulture);
            }
        }
        
        public static string StrSlopeGradeUnits {
            get {
                return ResourceManager.GetString("StrSlopeGradeUnits", resourceCulture);
            }
        }
        
        public static string StrSlow {
            get {
                return ResourceManager.GetString("StrSlow", resourceCulture);
            }
        }
        
        public static string StrSmall {
            get {
                return ResourceManager.GetString("StrSmall", resourceCulture);
            }
        }
        
        public static string StrSmallDot {
            get {
                return ResourceManager.GetString("StrSmallDot", resourceCulture);
            }
        }
        
        public static string StrSmallEraser {
            get {
                return ResourceManager.GetString("StrSmallEraser", resourceCulture);
            }
        }
        
        public static string StrSmallerPreview {
            get {
                return ResourceManager.GetString("StrSmallerPreview", resourceCulture);
            }
        }
        
        public static string StrSMTPServerColon {
            get {
                return ResourceManager.GetString("StrSMTPServerColon", resourceCulture);
            }
        }
        
        public static string StrSMTPSettings {
            get {
                return ResourceManager.GetString("StrSMTPSettings", resourceCulture);
            }
        }
        
        public static string StrSnap {
            get {
                return ResourceManager.GetString("StrSnap", resourceCulture);
            }
        }
        
        public static string StrSnapColorColon {
            get {
                return ResourceManager.GetString("StrSnapColorColon", resourceCulture);
            }
        }
        
        public static string StrSnapOnManualAlignment {
            get {
                return ResourceManager.GetString("StrSnapOnManualAlignment", resourceCulture);
            }
        }
        
        public static string StrSnapOrthogonal {
            get {
                return ResourceManager.GetString("StrSnapOrthogonal", resourceCulture);
            }
        }
        
        public static string StrSnapshot {
            get {
                return ResourceManager.GetString("StrSnapshot", resourceCulture);
            }
        }
        
        public static string StrSnapshotContent {
            get {
                return ResourceManager.GetString("StrSnapshotContent", resourceCulture);
            }
        }
        
        public static string StrSnapshotProperties {
            get {
                return ResourceManager.GetString("StrSnapshotProperties", resourceCulture);
            }
        }
        
        public static string StrSnapshotResolutionColon {
            get {
                return ResourceManager.GetString("StrSnapshotResolutionColon", resourceCulture);
            }
        }
        
        public static string StrSnapshotView {
            get {
                return ResourceManager.GetString("StrSnapshotView", resourceCulture);
            }
        }
        
        public static string StrSnapshotViewNotDefinedYet {
            get {
                return ResourceManager.GetString("StrSnapshotViewNotDefinedYet", resourceCulture);
            }
        }
        
        public static string StrSnapshotViewRectangleColon {
            get {
                return ResourceManager.GetString("StrSnapshotViewRectangleColon", resourceCulture);
            }
        }
        
        public static string StrSnapTo {
            get {
                return ResourceManager.GetString("StrSnapTo", resourceCulture);
            }
        }
        
        public static string StrSnapToCurves {
            get {
                return ResourceManager.GetString("StrSnapToCurves", resourceCulture);
            }
        }
        
        public static string StrSnapToEndPoints {
            get {
                return ResourceManager.GetString("StrSnapToEndPoints", resourceCulture);
            }
        }
        
        public static string StrSnapToFields {
            get {
                return ResourceManager.GetString("StrSnapToFields", resourceCulture);
            }
        }
        
        public static string StrSnapToIntersections {
            get {
                return ResourceManager.GetString("StrSnapToIntersections", resourceCulture);
            }
        }
        
        public static string StrSnapToLines {
            get {
                return ResourceManager.GetString("StrSnapToLines", resourceCulture);
            }
        }
        
        public static string StrSnapToMidPoints {
            get {
                return ResourceManager.GetString("StrSnapToMidPoints", resourceCulture);
            }
        }
        
        public static string StrSnapToPageBoundaries {
            get {
                return ResourceManager.GetString("StrSnapToPageBoundaries", resourceCulture);
            }
        }
        
        public static string StrSocialSecurityNumber {
            get {
                return ResourceManager.GetString("StrSocialSecurityNumber", resourceCulture);
            }
        }
        
        public static string StrSoftLight1 {
            get {
                return ResourceManager.GetString("StrSoftLight1", resourceCulture);
            }
        }
        
        public static string StrSoftware {
            get {
                return ResourceManager.GetString("StrSoftware", resourceCulture);
            }
        }
        
        public static string StrSoftwareAcceleratedDirectX {
            get {
                return ResourceManager.GetString("StrSoftwareAcceleratedDirectX", resourceCulture);
            }
        }
        
        public static string StrSolidOutline {
            get {
                return ResourceManager.GetString("StrSolidOutline", resourceCulture);
            }
        }
        
        public static string StrSolidWireframe {
            get {
                return ResourceManager.GetString("StrSolidWireframe", resourceCulture);
            }
        }
        
        public static string StrSolidWorksFilesFilter {
            get {
                return ResourceManager.GetString("StrSolidWorksFilesFilter", resourceCulture);
            }
        }
        
        public static string StrSomeFilesCannotBeAdded {
            get {
                return ResourceManager.GetString("StrSomeFilesCannotBeAdded", resourceCulture);
            }
        }
        
        public static string StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch {
            get {
                return ResourceManager.GetString("StrSomeFilesCouldNotBeAddedSelectSkipContinueTheBatch", resourceCulture);
            }
        }
        
        public static string StrSomeProblemsEncounteredProcessing {
            get {
                return ResourceManager.GetString("StrSomeProblemsEncounteredProcessing", resourceCulture);
            }
        }
        
        public static string StrSort {
            get {
                return ResourceManager.GetString("StrSort", resourceCulture);
            }
        }
        
        public static string StrSortAlphabetically {
            get {
                return ResourceManager.GetString("StrSortAlphabetically", resourceCulture);
            }
        }
        
        public static string StrSortBy {
            get {
                return ResourceManager.GetString("StrSortBy", resourceCulture);
            }
        }
        
        public static string StrSortByColon {
            get {
                return ResourceManager.GetString("StrSortByColon", resourceCulture);
            }
        }
        
        public static string StrSortByTagDrawingNumber {
            get {
                return ResourceManager.GetString("StrSortByTagDrawingNumber", resourceCulture);
            }
        }
        
        public static string StrSortByViewType {
            get {
                return ResourceManager.GetString("StrSortByViewType", resourceCulture);
            }
        }
        
        public static string StrSortColon {
            get {
                return ResourceManager.GetString("StrSortColon", resourceCulture);
            }
        }
        
        public static string StrSorting {
            get {
                return ResourceManager.GetString("StrSorting", resourceCulture);
            }
        }
        
        public static string StrSortItems {
            get {
                return ResourceManager.GetString("StrSortItems", resourceCulture);
            }
        }
        
        public static string StrSortLayersAlphabetically {
            get {
                return ResourceManager.GetString("StrSortLayersAlphabetically", resourceCulture);
            }
        }
        
        public static string StrSortOrderColon {
            get {
                return ResourceManager.GetString("StrSortOrderColon", resourceCulture);
            }
        }
        
        public static string StrSortTaggedPagesBySheetNumber {
            get {
                return ResourceManager.GetString("StrSortTaggedPagesBySheetNumber", resourceCulture);
            }
        }
        
        public static string StrSortTaggedSheetsBySheetNumber {
            get {
                return ResourceManager.GetString("StrSortTaggedSheetsBySheetNumber", resourceCulture);
            }
        }
        
        public static string StrSourceColon {
            get {
                return ResourceManager.GetString("StrSourceColon", resourceCulture);
            }
        }
        
        public static string StrSourceColorColon {
            get {
                return ResourceManager.GetString("StrSourceColorColon", resourceCulture);
            }
        }
        
        public static string StrSourceFileFolder {
            get {
                return ResourceManager.GetString("StrSourceFileFolder", resourceCulture);
            }
        }
        
        public static string StrSourceFilesMenuOption {
            get {
                return ResourceManager.GetString("StrSourceFilesMenuOption", resourceCulture);
            }
        }
        
        public static string StrSourceFolder {
            get {
                return ResourceManager.GetString("StrSourceFolder", resourceCulture);
            }
        }
        
        public static string StrSourcePagesColon {
            get {
                return ResourceManager.GetString("StrSourcePagesColon", resourceCulture);
            }
        }
        
        public static string StrSourceTemplate {
            get {
                return ResourceManager.GetString("StrSourceTemplate", resourceCulture);
            }
        }
        
        public static string StrSpace {
            get {
                return ResourceManager.GetString("StrSpace", resourceCulture);
            }
        }
        
        public static string StrSpace2 {
            get {
                return ResourceManager.GetString("StrSpace2", resourceCulture);
            }
        }
        
        public static string StrSpaceItems {
            get {
                return ResourceManager.GetString("StrSpaceItems", resourceCulture);
            }
        }
        
        public static string StrSpaces {
            get {
                return ResourceManager.GetString("StrSpaces", resourceCulture);
            }
        }
        
        public static string StrSpecial {
            get {
                return ResourceManager.GetString("StrSpecial", resourceCulture);
            }
        }
        
        public static string StrSpecialOptions {
            get {
                return ResourceManager.GetString("StrSpecialOptions", resourceCulture);
            }
        }
        
        public static string StrSpecificPages {
            get {
                return ResourceManager.GetString("StrSpecificPages", resourceCulture);
            }
        }
        
        public static string StrSpecifyAFilterModeAndFilterCharacterFirstFrom {
            get {
                return ResourceManager.GetString("StrSpecifyAFilterModeAndFilterCharacterFirstFrom", resourceCulture);
            }
        }
        
        public static string StrSpecifyServerURL {
            get {
                return ResourceManager.GetString("StrSpecifyServerURL", resourceCulture);
            }
        }
        
        public static string StrSpeed {
            get {
                return ResourceManager.GetString("StrSpeed", resourceCulture);
            }
        }
        
        public static string StrSpellCheckColorColon {
            get {
                return ResourceManager.GetString("StrSpellCheckColorColon", resourceCulture);
            }
        }
        
        public static string StrSpin {
            get {
                return ResourceManager.GetString("StrSpin", resourceCulture);
            }
        }
        
        public static string StrSplitByColon {
            get {
                return ResourceManager.GetString("StrSplitByColon", resourceCulture);
            }
        }
        
        public static string StrSplitByTopLevelBookmarks {
            get {
                return ResourceManager.GetString("StrSplitByTopLevelBookmarks", resourceCulture);
            }
        }
        
        public static string StrSplitDocument {
            get {
                return ResourceManager.GetString("StrSplitDocument", resourceCulture);
            }
        }
        
        public static string StrSplitDocumentByBookmarks {
            get {
                return ResourceManager.GetString("StrSplitDocumentByBookmarks", resourceCulture);
            }
        }
        
        public static string StrSplitDocumentByFileSize {
            get {
                return ResourceManager.GetString("StrSplitDocumentByFileSize", resourceCulture);
            }
        }
        
        public static string StrSplitDocumentByPageCount {
            get {
                return ResourceManager.GetString("StrSplitDocumentByPageCount", resourceCulture);
            }
        }
        
        public static string StrSplitDocumentComplete {
            get {
                return ResourceManager.GetString("StrSplitDocumentComplete", resourceCulture);
            }
        }
        
        public static string StrSplitHorizontal {
            get {
                return ResourceManager.GetString("StrSplitHorizontal", resourceCulture);
            }
        }
        
        public static string StrSplitNote {
            get {
                return ResourceManager.GetString("StrSplitNote", resourceCulture);
            }
        }
        
        public static string StrSplitPoly {
            get {
                return ResourceManager.GetString("StrSplitPoly", resourceCulture);
            }
        }
        
        public static string StrSplitPolyAll {
            get {
                return ResourceManager.GetString("StrSplitPolyAll", resourceCulture);
            }
        }
        
        public static string StrSplitscreenViewsynchronize {
            get {
                return ResourceManager.GetString("StrSplitscreenViewsynchronize", resourceCulture);
            }
        }
        
        public static string StrSplitVertical {
            get {
                return ResourceManager.GetString("StrSplitVertical", resourceCulture);
            }
        }
        
        public static string StrSplitZoom {
            get {
                return ResourceManager.GetString("StrSplitZoom", resourceCulture);
            }
        }
        
        public static string StrSquare {
            get {
                return ResourceManager.GetString("StrSquare", resourceCulture);
            }
        }
        
        public static string StrSquigglyChecked {
            get {
                return ResourceManager.GetString("StrSquigglyChecked", resourceCulture);
            }
        }
        
        public static string StrSquigglyMarkup {
            get {
                return ResourceManager.GetString("StrSquigglyMarkup", resourceCulture);
            }
        }
        
        public static string StrSquigglyProperties {
            get {
                return ResourceManager.GetString("StrSquigglyProperties", resourceCulture);
            }
        }
        
        public static string StrStack {
            get {
                return ResourceManager.GetString("StrStack", resourceCulture);
            }
        }
        
        public static string StrStackMultiPageDocuments {
            get {
                return ResourceManager.GetString("StrStackMultiPageDocuments", resourceCulture);
            }
        }
        
        public static string StrStackRevisionsByColon {
            get {
                return ResourceManager.GetString("StrStackRevisionsByColon", resourceCulture);
            }
        }
        
        public static string StrStampCurrentPagesSuperseded {
            get {
                return ResourceManager.GetString("StrStampCurrentPagesSuperseded", resourceCulture);
            }
        }
        
        public static string StrStampDate {
            get {
                return ResourceManager.GetString("StrStampDate", resourceCulture);
            }
        }
        
        public static string StrStampError {
            get {
                return ResourceManager.GetString("StrStampError", resourceCulture);
            }
        }
        
        public static string StrStampPosition {
            get {
                return ResourceManager.GetString("StrStampPosition", resourceCulture);
            }
        }
        
        public static string StrStampPreviousRevisionsAsSuperseded {
            get {
                return ResourceManager.GetString("StrStampPreviousRevisionsAsSuperseded", resourceCulture);
            }
        }
        
        public static string StrStampPreviousRevisionsSuperseded {
            get {
                return ResourceManager.GetString("StrStampPreviousRevisionsSuperseded", resourceCulture);
            }
        }
        
        public static string StrStampPreviousSupercededQuestion {
            get {
                return ResourceManager.GetString("StrStampPreviousSupercededQuestion", resourceCulture);
            }
        }
        
        public static string StrStampProperties {
            get {
                return ResourceManager.GetString("StrStampProperties", resourceCulture);
            }
        }
        
        public static string StrStamps {
            get {
                return ResourceManager.GetString("StrStamps", resourceCulture);
            }
        }
        
        public static string StrStampsColon {
            get {
                return ResourceManager.GetString("StrStampsColon", resourceCulture);
            }
        }
        
        public static string StrStampSelection {
            get {
                return ResourceManager.GetString("StrStampSelection", resourceCulture);
            }
        }
        
        public static string StrStampsEllipsis {
            get {
                return ResourceManager.GetString("StrStampsEllipsis", resourceCulture);
            }
        }
        
        public static string StrStampTemplateTextWidthDateAndBorder {
            get {
                return ResourceManager.GetString("StrStampTemplateTextWidthDateAndBorder", resourceCulture);
            }
        }
        
        public static string StrStampTemplateTextWithBorder {
            get {
                return ResourceManager.GetString("StrStampTemplateTextWithBorder", resourceCulture);
            }
        }
        
        public static string StrStampTemplateTextWithRoundedBorder {
            get {
                return ResourceManager.GetString("StrStampTemplateTextWithRoundedBorder", resourceCulture);
            }
        }
        
        public static string StrStampTime {
            get {
                return ResourceManager.GetString("StrStampTime", resourceCulture);
            }
        }
        
        public static string StrStandard {
            get {
                return ResourceManager.GetString("StrStandard", resourceCulture);
            }
        }
        
        public static string StrStandardGDIBased {
            get {
                return ResourceManager.GetString("StrStandardGDIBased", resourceCulture);
            }
        }
        
        public static string StrStandards {
            get {
                return ResourceManager.GetString("StrStandards", resourceCulture);
            }
        }
    }
}
