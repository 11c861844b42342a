namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        public static string StrPasteToolchestMeasurement {
            get {
                return ResourceManager.GetString("StrPasteToolchestMeasurement", resourceCulture);
            }
        }
        
        public static string StrPastExpirationDate {
            get {
                return ResourceManager.GetString("StrPastExpirationDate", resourceCulture);
            }
        }
        
        public static string StrPastingDot3X {
            get {
                return ResourceManager.GetString("StrPastingDot3X", resourceCulture);
            }
        }
        
        public static string StrPastXDays {
            get {
                return ResourceManager.GetString("StrPastXDays", resourceCulture);
            }
        }
        
        public static string StrPath {
            get {
                return ResourceManager.GetString("StrPath", resourceCulture);
            }
        }
        
        public static string StrPathColon {
            get {
                return ResourceManager.GetString("StrPathColon", resourceCulture);
            }
        }
        
        public static string StrPathMapping {
            get {
                return ResourceManager.GetString("StrPathMapping", resourceCulture);
            }
        }
        
        public static string StrPATHPLACEHOLDER {
            get {
                return ResourceManager.GetString("StrPATHPLACEHOLDER", resourceCulture);
            }
        }
        
        public static string StrPatterns {
            get {
                return ResourceManager.GetString("StrPatterns", resourceCulture);
            }
        }
        
        public static string StrPause {
            get {
                return ResourceManager.GetString("StrPause", resourceCulture);
            }
        }
        
        public static string StrPaused {
            get {
                return ResourceManager.GetString("StrPaused", resourceCulture);
            }
        }
        
        public static string StrPC3FolderColon {
            get {
                return ResourceManager.GetString("StrPC3FolderColon", resourceCulture);
            }
        }
        
        public static string StrPDFAAnnotationHasTransparency {
            get {
                return ResourceManager.GetString("StrPDFAAnnotationHasTransparency", resourceCulture);
            }
        }
        
        public static string StrPDFAContainsFontEmbeddingRestrictions {
            get {
                return ResourceManager.GetString("StrPDFAContainsFontEmbeddingRestrictions", resourceCulture);
            }
        }
        
        public static string StrPDFACouldNotEmbedFont {
            get {
                return ResourceManager.GetString("StrPDFACouldNotEmbedFont", resourceCulture);
            }
        }
        
        public static string StrPDFACouldNotRepairFont {
            get {
                return ResourceManager.GetString("StrPDFACouldNotRepairFont", resourceCulture);
            }
        }
        
        public static string StrPDFAErrorCanNotConvertRemoteDocs {
            get {
                return ResourceManager.GetString("StrPDFAErrorCanNotConvertRemoteDocs", resourceCulture);
            }
        }
        
        public static string StrPDFAFontCannotCreateCharSet {
            get {
                return ResourceManager.GetString("StrPDFAFontCannotCreateCharSet", resourceCulture);
            }
        }
        
        public static string StrPDFAFontCannotCreateCIDSet {
            get {
                return ResourceManager.GetString("StrPDFAFontCannotCreateCIDSet", resourceCulture);
            }
        }
        
        public static string StrPDFAFontCannotCreateCIDToGIDMap {
            get {
                return ResourceManager.GetString("StrPDFAFontCannotCreateCIDToGIDMap", resourceCulture);
            }
        }
        
        public static string StrPDFAFontCannotEmbedCID {
            get {
                return ResourceManager.GetString("StrPDFAFontCannotEmbedCID", resourceCulture);
            }
        }
        
        public static string StrPDFAFontCannotEmbedNonstandardType1 {
            get {
                return ResourceManager.GetString("StrPDFAFontCannotEmbedNonstandardType1", resourceCulture);
            }
        }
        
        public static string StrPDFAFontContainsNonCompliantEncoding {
            get {
                return ResourceManager.GetString("StrPDFAFontContainsNonCompliantEncoding", resourceCulture);
            }
        }
        
        public static string StrPDFAFontCouldNotFindMatch {
            get {
                return ResourceManager.GetString("StrPDFAFontCouldNotFindMatch", resourceCulture);
            }
        }
        
        public static string StrPDFAFontEmbedded {
            get {
                return ResourceManager.GetString("StrPDFAFontEmbedded", resourceCulture);
            }
        }
        
        public static string StrPDFAFontMissingGlyphs {
            get {
                return ResourceManager.GetString("StrPDFAFontMissingGlyphs", resourceCulture);
            }
        }
        
        public static string StrPDFAFontNotEmbedded {
            get {
                return ResourceManager.GetString("StrPDFAFontNotEmbedded", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateCharWidthsNoMatch {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateCharWidthsNoMatch", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateEmbeddingRestrictions {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateEmbeddingRestrictions", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateMissingCharSet {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateMissingCharSet", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateMissingCIDSet {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateMissingCIDSet", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateMissingCIDToGIDMap {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateMissingCIDToGIDMap", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateMissingGlyphs {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateMissingGlyphs", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateNoMatch {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateNoMatch", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateNonCompliantEncoding {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateNonCompliantEncoding", resourceCulture);
            }
        }
        
        public static string StrPDFAFontValidateSymbolMultipleCMap {
            get {
                return ResourceManager.GetString("StrPDFAFontValidateSymbolMultipleCMap", resourceCulture);
            }
        }
        
        public static string StrPDFAImageColorSpaceNotRGB {
            get {
                return ResourceManager.GetString("StrPDFAImageColorSpaceNotRGB", resourceCulture);
            }
        }
        
        public static string StrPDFAImageColorSpaceNotRGBConverted {
            get {
                return ResourceManager.GetString("StrPDFAImageColorSpaceNotRGBConverted", resourceCulture);
            }
        }
        
        public static string StrPDFAImageComponentBitDepthTooHigh {
            get {
                return ResourceManager.GetString("StrPDFAImageComponentBitDepthTooHigh", resourceCulture);
            }
        }
        
        public static string StrPDFAImageHasSMask {
            get {
                return ResourceManager.GetString("StrPDFAImageHasSMask", resourceCulture);
            }
        }
        
        public static string StrPDFAImageRenderIntentInvalid {
            get {
                return ResourceManager.GetString("StrPDFAImageRenderIntentInvalid", resourceCulture);
            }
        }
        
        public static string StrPDFAndAllFilesFilter {
            get {
                return ResourceManager.GetString("StrPDFAndAllFilesFilter", resourceCulture);
            }
        }
        
        public static string StrPDFANotAllowed {
            get {
                return ResourceManager.GetString("StrPDFANotAllowed", resourceCulture);
            }
        }
        
        public static string StrPDFAOptions {
            get {
                return ResourceManager.GetString("StrPDFAOptions", resourceCulture);
            }
        }
        
        public static string StrPDFAOutlineActionInvalid {
            get {
                return ResourceManager.GetString("StrPDFAOutlineActionInvalid", resourceCulture);
            }
        }
        
        public static string StrPDFAOutlineActionRemoved {
            get {
                return ResourceManager.GetString("StrPDFAOutlineActionRemoved", resourceCulture);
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
        
        public static string StrPDFAXObjectOPIObjectRemove {
            get {
                return ResourceManager.GetString("StrPDFAXObjectOPIObjectRemove", resourceCulture);
            }
        }
        
        public static string StrPDFAXObjectOPIObjectRemoved {
            get {
                return ResourceManager.GetString("StrPDFAXObjectOPIObjectRemoved", resourceCulture);
            }
        }
        
        public static string StrPDFAXObjectOptionalContentIssues {
            get {
                return ResourceManager.GetString("StrPDFAXObjectOptionalContentIssues", resourceCulture);
            }
        }
        
        public static string StrPDFAXObjectOptionalContentRemoved {
            get {
                return ResourceManager.GetString("StrPDFAXObjectOptionalContentRemoved", resourceCulture);
            }
        }
        
        public static string StrPDFAXObjectTransparencyGroup {
            get {
                return ResourceManager.GetString("StrPDFAXObjectTransparencyGroup", resourceCulture);
            }
        }
        
        public static string StrPDFAXObjectTransparencyGroupRemoved {
            get {
                return ResourceManager.GetString("StrPDFAXObjectTransparencyGroupRemoved", resourceCulture);
            }
        }
        
        public static string StrPDFBookmarks {
            get {
                return ResourceManager.GetString("StrPDFBookmarks", resourceCulture);
            }
        }
        
        public static string StrPDFContainsDocumentSecurity {
            get {
                return ResourceManager.GetString("StrPDFContainsDocumentSecurity", resourceCulture);
            }
        }
        
        public static string StrPDFContainsEmbeddedFiles {
            get {
                return ResourceManager.GetString("StrPDFContainsEmbeddedFiles", resourceCulture);
            }
        }
        
        public static string StrPDFContainsEmbeddedPostscript {
            get {
                return ResourceManager.GetString("StrPDFContainsEmbeddedPostscript", resourceCulture);
            }
        }
        
        public static string StrPDFContainsSecurityRemoved {
            get {
                return ResourceManager.GetString("StrPDFContainsSecurityRemoved", resourceCulture);
            }
        }
        
        public static string StrPdfContent {
            get {
                return ResourceManager.GetString("StrPdfContent", resourceCulture);
            }
        }
        
        public static string StrPDFDocumentInfoMismatch {
            get {
                return ResourceManager.GetString("StrPDFDocumentInfoMismatch", resourceCulture);
            }
        }
        
        public static string StrPDFDoesNotHaveAnID {
            get {
                return ResourceManager.GetString("StrPDFDoesNotHaveAnID", resourceCulture);
            }
        }
        
        public static string StrPDFFiles {
            get {
                return ResourceManager.GetString("StrPDFFiles", resourceCulture);
            }
        }
        
        public static string StrPDFFilesExportDataFromColon {
            get {
                return ResourceManager.GetString("StrPDFFilesExportDataFromColon", resourceCulture);
            }
        }
        
        public static string StrPDFFilesFilter {
            get {
                return ResourceManager.GetString("StrPDFFilesFilter", resourceCulture);
            }
        }
        
        public static string StrPDFFilesWillBeDiscarded {
            get {
                return ResourceManager.GetString("StrPDFFilesWillBeDiscarded", resourceCulture);
            }
        }
        
        public static string StrPDFFilter {
            get {
                return ResourceManager.GetString("StrPDFFilter", resourceCulture);
            }
        }
        
        public static string StrPDFFlowReport {
            get {
                return ResourceManager.GetString("StrPDFFlowReport", resourceCulture);
            }
        }
        
        public static string StrPDFHeaderIsNotAtStart {
            get {
                return ResourceManager.GetString("StrPDFHeaderIsNotAtStart", resourceCulture);
            }
        }
        
        public static string StrPDFIconColor {
            get {
                return ResourceManager.GetString("StrPDFIconColor", resourceCulture);
            }
        }
        
        public static string StrPDFIndirectRefErrors {
            get {
                return ResourceManager.GetString("StrPDFIndirectRefErrors", resourceCulture);
            }
        }
        
        public static string StrPDFOptions {
            get {
                return ResourceManager.GetString("StrPDFOptions", resourceCulture);
            }
        }
        
        public static string StrPDFOptionsColon {
            get {
                return ResourceManager.GetString("StrPDFOptionsColon", resourceCulture);
            }
        }
        
        public static string StrPDFPackageReport {
            get {
                return ResourceManager.GetString("StrPDFPackageReport", resourceCulture);
            }
        }
        
        public static string StrPDFPackageRevuMessage {
            get {
                return ResourceManager.GetString("StrPDFPackageRevuMessage", resourceCulture);
            }
        }
        
        public static string StrPDFPageContents {
            get {
                return ResourceManager.GetString("StrPDFPageContents", resourceCulture);
            }
        }
        
        public static string StrPDFPostProcessSetting {
            get {
                return ResourceManager.GetString("StrPDFPostProcessSetting", resourceCulture);
            }
        }
        
        public static string StrPDFProducerColon {
            get {
                return ResourceManager.GetString("StrPDFProducerColon", resourceCulture);
            }
        }
        
        public static string StrPDFProstProcessSettings {
            get {
                return ResourceManager.GetString("StrPDFProstProcessSettings", resourceCulture);
            }
        }
        
        public static string StrPDFSecurity {
            get {
                return ResourceManager.GetString("StrPDFSecurity", resourceCulture);
            }
        }
        
        public static string StrPDFSettings {
            get {
                return ResourceManager.GetString("StrPDFSettings", resourceCulture);
            }
        }
        
        public static string StrPDFStreamErrors {
            get {
                return ResourceManager.GetString("StrPDFStreamErrors", resourceCulture);
            }
        }
        
        public static string StrPDFTypeColon {
            get {
                return ResourceManager.GetString("StrPDFTypeColon", resourceCulture);
            }
        }
        
        public static string StrPDFVersion {
            get {
                return ResourceManager.GetString("StrPDFVersion", resourceCulture);
            }
        }
        
        public static string StrPDFVersionColon {
            get {
                return ResourceManager.GetString("StrPDFVersionColon", resourceCulture);
            }
        }
        
        public static string StrPDFXObjectResourceIssues {
            get {
                return ResourceManager.GetString("StrPDFXObjectResourceIssues", resourceCulture);
            }
        }
        
        public static string StrPeaGreen {
            get {
                return ResourceManager.GetString("StrPeaGreen", resourceCulture);
            }
        }
        
        public static string StrPen {
            get {
                return ResourceManager.GetString("StrPen", resourceCulture);
            }
        }
        
        public static string StrPenAndHighlightCursorColon {
            get {
                return ResourceManager.GetString("StrPenAndHighlightCursorColon", resourceCulture);
            }
        }
        
        public static string StrPenCommitmentIntervalColon {
            get {
                return ResourceManager.GetString("StrPenCommitmentIntervalColon", resourceCulture);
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
        
        public static string StrPendingDeletion {
            get {
                return ResourceManager.GetString("StrPendingDeletion", resourceCulture);
            }
        }
        
        public static string StrPendingMediaFeaturePack {
            get {
                return ResourceManager.GetString("StrPendingMediaFeaturePack", resourceCulture);
            }
        }
        
        public static string StrPendingUpload {
            get {
                return ResourceManager.GetString("StrPendingUpload", resourceCulture);
            }
        }
        
        public static string StrPendingUpLoadingStudio {
            get {
                return ResourceManager.GetString("StrPendingUpLoadingStudio", resourceCulture);
            }
        }
        
        public static string StrPenInput {
            get {
                return ResourceManager.GetString("StrPenInput", resourceCulture);
            }
        }
        
        public static string StrPenProperties {
            get {
                return ResourceManager.GetString("StrPenProperties", resourceCulture);
            }
        }
        
        public static string StrPeopleLowercase {
            get {
                return ResourceManager.GetString("StrPeopleLowercase", resourceCulture);
            }
        }
        
        public static string StrPercent {
            get {
                return ResourceManager.GetString("StrPercent", resourceCulture);
            }
        }
        
        public static string StrPercentageOptions {
            get {
                return ResourceManager.GetString("StrPercentageOptions", resourceCulture);
            }
        }
        
        public static string StrPercentDecrease {
            get {
                return ResourceManager.GetString("StrPercentDecrease", resourceCulture);
            }
        }
        
        public static string StrPercentDecreaseColon {
            get {
                return ResourceManager.GetString("StrPercentDecreaseColon", resourceCulture);
            }
        }
        
        public static string StrPerimeterColon {
            get {
                return ResourceManager.GetString("StrPerimeterColon", resourceCulture);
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
        
        public static string StrPeriod {
            get {
                return ResourceManager.GetString("StrPeriod", resourceCulture);
            }
        }
        
        public static string StrPeriod2 {
            get {
                return ResourceManager.GetString("StrPeriod2", resourceCulture);
            }
        }
        
        public static string StrPermission {
            get {
                return ResourceManager.GetString("StrPermission", resourceCulture);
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
        
        public static string StrPermissionsColon {
            get {
                return ResourceManager.GetString("StrPermissionsColon", resourceCulture);
            }
        }
        
        public static string StrPermissionSetOnPDF {
            get {
                return ResourceManager.GetString("StrPermissionSetOnPDF", resourceCulture);
            }
        }
        
        public static string StrPermittedChangesAfterCertifyingColon {
            get {
                return ResourceManager.GetString("StrPermittedChangesAfterCertifyingColon", resourceCulture);
            }
        }
        
        public static string StrPermittedChangesColon {
            get {
                return ResourceManager.GetString("StrPermittedChangesColon", resourceCulture);
            }
        }
        
        public static string StrPersonLowercase {
            get {
                return ResourceManager.GetString("StrPersonLowercase", resourceCulture);
            }
        }
        
        public static string StrPerspective {
            get {
                return ResourceManager.GetString("StrPerspective", resourceCulture);
            }
        }
        
        public static string StrPerspectiveLeftTopFrontIso {
            get {
                return ResourceManager.GetString("StrPerspectiveLeftTopFrontIso", resourceCulture);
            }
        }
        
        public static string StrPerspectiveLeftTopFrontOrthogonalIso {
            get {
                return ResourceManager.GetString("StrPerspectiveLeftTopFrontOrthogonalIso", resourceCulture);
            }
        }
        
        public static string StrPhoneNumber {
            get {
                return ResourceManager.GetString("StrPhoneNumber", resourceCulture);
            }
        }
        
        public static string StrPhoto {
            get {
                return ResourceManager.GetString("StrPhoto", resourceCulture);
            }
        }
        
        public static string StrPhotographsJPEG {
            get {
                return ResourceManager.GetString("StrPhotographsJPEG", resourceCulture);
            }
        }
        
        public static string StrPhotoResolutionColon {
            get {
                return ResourceManager.GetString("StrPhotoResolutionColon", resourceCulture);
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
        
        public static string StrPicas {
            get {
                return ResourceManager.GetString("StrPicas", resourceCulture);
            }
        }
        
        public static string StrPicas1 {
            get {
                return ResourceManager.GetString("StrPicas1", resourceCulture);
            }
        }
        
        public static string StrPickCustomFolder {
            get {
                return ResourceManager.GetString("StrPickCustomFolder", resourceCulture);
            }
        }
        
        public static string StrPickPoints {
            get {
                return ResourceManager.GetString("StrPickPoints", resourceCulture);
            }
        }
        
        public static string StrPin {
            get {
                return ResourceManager.GetString("StrPin", resourceCulture);
            }
        }
        
        public static string StrPINColon {
            get {
                return ResourceManager.GetString("StrPINColon", resourceCulture);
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
        
        public static string StrPINInstructions {
            get {
                return ResourceManager.GetString("StrPINInstructions", resourceCulture);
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
        
        public static string StrPINNotMatch {
            get {
                return ResourceManager.GetString("StrPINNotMatch", resourceCulture);
            }
        }
        
        public static string StrPINSetupLocation {
            get {
                return ResourceManager.GetString("StrPINSetupLocation", resourceCulture);
            }
        }
        
        public static string StrPitch {
            get {
                return ResourceManager.GetString("StrPitch", resourceCulture);
            }
        }
        
        public static string StrPixelDensityColon {
            get {
                return ResourceManager.GetString("StrPixelDensityColon", resourceCulture);
            }
        }
        
        public static string StrPixelProximityAllowanceColon {
            get {
                return ResourceManager.GetString("StrPixelProximityAllowanceColon", resourceCulture);
            }
        }
        
        public static string StrPixels {
            get {
                return ResourceManager.GetString("StrPixels", resourceCulture);
            }
        }
        
        public static string StrPixelsinch {
            get {
                return ResourceManager.GetString("StrPixelsinch", resourceCulture);
            }
        }
        
        public static string StrPKCS12Options {
            get {
                return ResourceManager.GetString("StrPKCS12Options", resourceCulture);
            }
        }
        
        public static string StrPlace {
            get {
                return ResourceManager.GetString("StrPlace", resourceCulture);
            }
        }
        
        public static string StrPlaceInFile {
            get {
                return ResourceManager.GetString("StrPlaceInFile", resourceCulture);
            }
        }
        
        public static string StrPlacementColon {
            get {
                return ResourceManager.GetString("StrPlacementColon", resourceCulture);
            }
        }
        
        public static string StrPlaces {
            get {
                return ResourceManager.GetString("StrPlaces", resourceCulture);
            }
        }
        
        public static string StrPlaceSuggestionsInComment {
            get {
                return ResourceManager.GetString("StrPlaceSuggestionsInComment", resourceCulture);
            }
        }
        
        public static string StrPlan {
            get {
                return ResourceManager.GetString("StrPlan", resourceCulture);
            }
        }
        
        public static string StrPlaneColorColon {
            get {
                return ResourceManager.GetString("StrPlaneColorColon", resourceCulture);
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
        
        public static string StrPleaseChooseDifferentName {
            get {
                return ResourceManager.GetString("StrPleaseChooseDifferentName", resourceCulture);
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
        
        public static string StrPleaseEnableMediaFeaturePack {
            get {
                return ResourceManager.GetString("StrPleaseEnableMediaFeaturePack", resourceCulture);
            }
        }
        
        public static string StrPleaseEnterAUserName {
            get {
                return ResourceManager.GetString("StrPleaseEnterAUserName", resourceCulture);
            }
        }
        
        public static string StrPleaseEnterAValidName {
            get {
                return ResourceManager.GetString("StrPleaseEnterAValidName", resourceCulture);
            }
        }
        
        public static string StrPleaseEnterNewFolderNameColon {
            get {
                return ResourceManager.GetString("StrPleaseEnterNewFolderNameColon", resourceCulture);
            }
        }
        
        public static string StrPleaseEnterYourSharePointLoginCredentialsColon {
            get {
                return ResourceManager.GetString("StrPleaseEnterYourSharePointLoginCredentialsColon", resourceCulture);
            }
        }
        
        public static string StrPleaseLeaveYourCurrentProjectAndTryAgain {
            get {
                return ResourceManager.GetString("StrPleaseLeaveYourCurrentProjectAndTryAgain", resourceCulture);
            }
        }
        
        public static string StrPleaseNoteThatContentUsuallyCannotBeReduced {
            get {
                return ResourceManager.GetString("StrPleaseNoteThatContentUsuallyCannotBeReduced", resourceCulture);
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
        
        public static string StrPleaseSelectAUserProfileAndADesktopLookThatBest {
            get {
                return ResourceManager.GetString("StrPleaseSelectAUserProfileAndADesktopLookThatBest", resourceCulture);
            }
        }
        
        public static string StrPleaseSpecifySearchLocations {
            get {
                return ResourceManager.GetString("StrPleaseSpecifySearchLocations", resourceCulture);
            }
        }
        
        public static string StrPleaseVerifyYourEmail_IfIssuesEmailAtX {
            get {
                return ResourceManager.GetString("StrPleaseVerifyYourEmail_IfIssuesEmailAtX", resourceCulture);
            }
        }
        
        public static string StrPleaseVerifyYourEmailBeforeAddingPeople {
            get {
                return ResourceManager.GetString("StrPleaseVerifyYourEmailBeforeAddingPeople", resourceCulture);
            }
        }
        
        public static string StrPleaseWaitDot3X {
            get {
                return ResourceManager.GetString("StrPleaseWaitDot3X", resourceCulture);
            }
        }
        
        public static string StrPleaseWaitUntilAllFilesHaveFinishedDownloading {
            get {
                return ResourceManager.GetString("StrPleaseWaitUntilAllFilesHaveFinishedDownloading", resourceCulture);
            }
        }
        
        public static string StrPleaseWaitWhileSavingRemoteFilesEllipsis {
            get {
                return ResourceManager.GetString("StrPleaseWaitWhileSavingRemoteFilesEllipsis", resourceCulture);
            }
        }
        
        public static string StrPleaseWaitWhileWeRestoreTheRevision {
            get {
                return ResourceManager.GetString("StrPleaseWaitWhileWeRestoreTheRevision", resourceCulture);
            }
        }
        
        public static string StrPlotArea {
            get {
                return ResourceManager.GetString("StrPlotArea", resourceCulture);
            }
        }
        
        public static string StrPlotObjectLineweights {
            get {
                return ResourceManager.GetString("StrPlotObjectLineweights", resourceCulture);
            }
        }
        
        public static string StrPlotOffset {
            get {
                return ResourceManager.GetString("StrPlotOffset", resourceCulture);
            }
        }
        
        public static string StrPlotOptions {
            get {
                return ResourceManager.GetString("StrPlotOptions", resourceCulture);
            }
        }
        
        public static string StrPlotPaperspaceLast {
            get {
                return ResourceManager.GetString("StrPlotPaperspaceLast", resourceCulture);
            }
        }
        
        public static string StrPlotQuality {
            get {
                return ResourceManager.GetString("StrPlotQuality", resourceCulture);
            }
        }
        
        public static string StrPlotScale {
            get {
                return ResourceManager.GetString("StrPlotScale", resourceCulture);
            }
        }
        
        public static string StrPlotStyleTablepenAssignments {
            get {
                return ResourceManager.GetString("StrPlotStyleTablepenAssignments", resourceCulture);
            }
        }
        
        public static string StrPlotTransparency {
            get {
                return ResourceManager.GetString("StrPlotTransparency", resourceCulture);
            }
        }
        
        public static string StrPlotWithPlotStyles {
            get {
                return ResourceManager.GetString("StrPlotWithPlotStyles", resourceCulture);
            }
        }
        
        public static string StrPluginLogsColon {
            get {
                return ResourceManager.GetString("StrPluginLogsColon", resourceCulture);
            }
        }
        
        public static string StrPlugins {
            get {
                return ResourceManager.GetString("StrPlugins", resourceCulture);
            }
        }
        
        public static string StrPlugIntoApplicationsColon {
            get {
                return ResourceManager.GetString("StrPlugIntoApplicationsColon", resourceCulture);
            }
        }
        
        public static string StrPlus {
            get {
                return ResourceManager.GetString("StrPlus", resourceCulture);
            }
        }
        
        public static string StrPlusAddEmails {
            get {
                return ResourceManager.GetString("StrPlusAddEmails", resourceCulture);
            }
        }
        
        public static string StrPoints {
            get {
                return ResourceManager.GetString("StrPoints", resourceCulture);
            }
        }
        
        public static string StrPoints1 {
            get {
                return ResourceManager.GetString("StrPoints1", resourceCulture);
            }
        }
        
        public static string StrPolygon {
            get {
                return ResourceManager.GetString("StrPolygon", resourceCulture);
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
        
        public static string StrPolylengthColon {
            get {
                return ResourceManager.GetString("StrPolylengthColon", resourceCulture);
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
        
        public static string StrPolyline {
            get {
                return ResourceManager.GetString("StrPolyline", resourceCulture);
            }
        }
        
        public static string StrPolylineProperties {
            get {
                return ResourceManager.GetString("StrPolylineProperties", resourceCulture);
            }
        }
        
        public static string StrPolyLineSketchToScaleProperties {
            get {
                return ResourceManager.GetString("StrPolyLineSketchToScaleProperties", resourceCulture);
            }
        }
        
        public static string StrPopup {
            get {
                return ResourceManager.GetString("StrPopup", resourceCulture);
            }
        }
        
        public static string StrPopUpOpacityColon {
            get {
                return ResourceManager.GetString("StrPopUpOpacityColon", resourceCulture);
            }
        }
        
        public static string StrPopupOptions {
            get {
                return ResourceManager.GetString("StrPopupOptions", resourceCulture);
            }
        }
        
        public static string StrPortColon {
            get {
                return ResourceManager.GetString("StrPortColon", resourceCulture);
            }
        }
        
        public static string StrPortMonitor {
            get {
                return ResourceManager.GetString("StrPortMonitor", resourceCulture);
            }
        }
        
        public static string StrPortrait {
            get {
                return ResourceManager.GetString("StrPortrait", resourceCulture);
            }
        }
    }
}
