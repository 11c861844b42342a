namespace Mirilix.Core.Localization.Properties {
    public partial class Resources {

        public static string StrInvalidMixedUnits {
            get {
                return ResourceManager.GetString("StrInvalidMixedUnits", resourceCulture);
            }
        }
        
        public static string StrInvalidName {
            get {
                return ResourceManager.GetString("StrInvalidName", resourceCulture);
            }
        }
        
        public static string StrInvalidNameTitleCase {
            get {
                return ResourceManager.GetString("StrInvalidNameTitleCase", resourceCulture);
            }
        }
        
        public static string StrInvalidOpacity {
            get {
                return ResourceManager.GetString("StrInvalidOpacity", resourceCulture);
            }
        }
        
        public static string StrInvalidOpenAction {
            get {
                return ResourceManager.GetString("StrInvalidOpenAction", resourceCulture);
            }
        }
        
        public static string StrInvalidPageRange {
            get {
                return ResourceManager.GetString("StrInvalidPageRange", resourceCulture);
            }
        }
        
        public static string StrInvalidPIN {
            get {
                return ResourceManager.GetString("StrInvalidPIN", resourceCulture);
            }
        }
        
        public static string StrInvalidRotation {
            get {
                return ResourceManager.GetString("StrInvalidRotation", resourceCulture);
            }
        }
        
        public static string StrInvalidSearches {
            get {
                return ResourceManager.GetString("StrInvalidSearches", resourceCulture);
            }
        }
        
        public static string StrInvalidSearchLocations {
            get {
                return ResourceManager.GetString("StrInvalidSearchLocations", resourceCulture);
            }
        }
        
        public static string StrInvalidServerName {
            get {
                return ResourceManager.GetString("StrInvalidServerName", resourceCulture);
            }
        }
        
        public static string StrInvalidServerPath {
            get {
                return ResourceManager.GetString("StrInvalidServerPath", resourceCulture);
            }
        }
        
        public static string StrInvalidSessionOrProjectName {
            get {
                return ResourceManager.GetString("StrInvalidSessionOrProjectName", resourceCulture);
            }
        }
        
        public static string StrInvalidSubject {
            get {
                return ResourceManager.GetString("StrInvalidSubject", resourceCulture);
            }
        }
        
        public static string StrInvalidSyntax {
            get {
                return ResourceManager.GetString("StrInvalidSyntax", resourceCulture);
            }
        }
        
        public static string StrInvalidWidth {
            get {
                return ResourceManager.GetString("StrInvalidWidth", resourceCulture);
            }
        }
        
        public static string StrInvert {
            get {
                return ResourceManager.GetString("StrInvert", resourceCulture);
            }
        }
        
        public static string StrInvitation {
            get {
                return ResourceManager.GetString("StrInvitation", resourceCulture);
            }
        }
        
        public static string StrInvitationsHaveBeenSent {
            get {
                return ResourceManager.GetString("StrInvitationsHaveBeenSent", resourceCulture);
            }
        }
        
        public static string StrInvite {
            get {
                return ResourceManager.GetString("StrInvite", resourceCulture);
            }
        }
        
        public static string StrInvited {
            get {
                return ResourceManager.GetString("StrInvited", resourceCulture);
            }
        }
        
        public static string StrInvitees {
            get {
                return ResourceManager.GetString("StrInvitees", resourceCulture);
            }
        }
        
        public static string StrIOActive {
            get {
                return ResourceManager.GetString("StrIOActive", resourceCulture);
            }
        }
        
        public static string StrIProtectedPrompt {
            get {
                return ResourceManager.GetString("StrIProtectedPrompt", resourceCulture);
            }
        }
        
        public static string StrIsCurrentlyLockedBy {
            get {
                return ResourceManager.GetString("StrIsCurrentlyLockedBy", resourceCulture);
            }
        }
        
        public static string StrIsLockedByAnotherProgramUnableToSave {
            get {
                return ResourceManager.GetString("StrIsLockedByAnotherProgramUnableToSave", resourceCulture);
            }
        }
        
        public static string StrIsNotAValidEmail {
            get {
                return ResourceManager.GetString("StrIsNotAValidEmail", resourceCulture);
            }
        }
        
        public static string StrIsNotAValidRedactionCodeSet {
            get {
                return ResourceManager.GetString("StrIsNotAValidRedactionCodeSet", resourceCulture);
            }
        }
        
        public static string StrISO {
            get {
                return ResourceManager.GetString("StrISO", resourceCulture);
            }
        }
        
        public static string StrIso_1 {
            get {
                return ResourceManager.GetString("StrIso_1", resourceCulture);
            }
        }
        
        public static string StrIsOffline {
            get {
                return ResourceManager.GetString("StrIsOffline", resourceCulture);
            }
        }
        
        public static string StrIsolate {
            get {
                return ResourceManager.GetString("StrIsolate", resourceCulture);
            }
        }
        
        public static string StrIsolatePart {
            get {
                return ResourceManager.GetString("StrIsolatePart", resourceCulture);
            }
        }
        
        public static string StrIsometricGridLightBlue12 {
            get {
                return ResourceManager.GetString("StrIsometricGridLightBlue12", resourceCulture);
            }
        }
        
        public static string StrIsometricGridLightBlue1Cm {
            get {
                return ResourceManager.GetString("StrIsometricGridLightBlue1Cm", resourceCulture);
            }
        }
        
        public static string StrIsProtectedPleaseEnterAPassword {
            get {
                return ResourceManager.GetString("StrIsProtectedPleaseEnterAPassword", resourceCulture);
            }
        }
        
        public static string StrIsReadOnly {
            get {
                return ResourceManager.GetString("StrIsReadOnly", resourceCulture);
            }
        }
        
        public static string StrIsReadonlyYouWillNotBeAbleToLock {
            get {
                return ResourceManager.GetString("StrIsReadonlyYouWillNotBeAbleToLock", resourceCulture);
            }
        }
        
        public static string StrIssueDate {
            get {
                return ResourceManager.GetString("StrIssueDate", resourceCulture);
            }
        }
        
        public static string StrIssuedBy {
            get {
                return ResourceManager.GetString("StrIssuedBy", resourceCulture);
            }
        }
        
        public static string StrIssuedByColon {
            get {
                return ResourceManager.GetString("StrIssuedByColon", resourceCulture);
            }
        }
        
        public static string StrIssuedDate {
            get {
                return ResourceManager.GetString("StrIssuedDate", resourceCulture);
            }
        }
        
        public static string StrIssuedDateColon {
            get {
                return ResourceManager.GetString("StrIssuedDateColon", resourceCulture);
            }
        }
        
        public static string StrIssueDescription {
            get {
                return ResourceManager.GetString("StrIssueDescription", resourceCulture);
            }
        }
        
        public static string StrIssueId {
            get {
                return ResourceManager.GetString("StrIssueId", resourceCulture);
            }
        }
        
        public static string StrIssuer {
            get {
                return ResourceManager.GetString("StrIssuer", resourceCulture);
            }
        }
        
        public static string StrIssues {
            get {
                return ResourceManager.GetString("StrIssues", resourceCulture);
            }
        }
        
        public static string StrIssuesVerifingPDFA {
            get {
                return ResourceManager.GetString("StrIssuesVerifingPDFA", resourceCulture);
            }
        }
        
        public static string StrItalic {
            get {
                return ResourceManager.GetString("StrItalic", resourceCulture);
            }
        }
        
        public static string StrItalics {
            get {
                return ResourceManager.GetString("StrItalics", resourceCulture);
            }
        }
        
        public static string StrItem {
            get {
                return ResourceManager.GetString("StrItem", resourceCulture);
            }
        }
        
        public static string StrItemColon {
            get {
                return ResourceManager.GetString("StrItemColon", resourceCulture);
            }
        }
        
        public static string StrItemListColon {
            get {
                return ResourceManager.GetString("StrItemListColon", resourceCulture);
            }
        }
        
        public static string StrItemsColon {
            get {
                return ResourceManager.GetString("StrItemsColon", resourceCulture);
            }
        }
        
        public static string StrItemsInRecentColon {
            get {
                return ResourceManager.GetString("StrItemsInRecentColon", resourceCulture);
            }
        }
        
        public static string StrItemsInRecentFilesColon {
            get {
                return ResourceManager.GetString("StrItemsInRecentFilesColon", resourceCulture);
            }
        }
        
        public static string StrItemToInsertColon {
            get {
                return ResourceManager.GetString("StrItemToInsertColon", resourceCulture);
            }
        }
        
        public static string StrItemValueColon {
            get {
                return ResourceManager.GetString("StrItemValueColon", resourceCulture);
            }
        }
        
        public static string StrIterativeDrawDefault {
            get {
                return ResourceManager.GetString("StrIterativeDrawDefault", resourceCulture);
            }
        }
        
        public static string StrIterativeDrawWithSweetener {
            get {
                return ResourceManager.GetString("StrIterativeDrawWithSweetener", resourceCulture);
            }
        }
        
        public static string StrJanuary {
            get {
                return ResourceManager.GetString("StrJanuary", resourceCulture);
            }
        }
        
        public static string StrJavaScript {
            get {
                return ResourceManager.GetString("StrJavaScript", resourceCulture);
            }
        }
        
        public static string StrJavaScriptConsole {
            get {
                return ResourceManager.GetString("StrJavaScriptConsole", resourceCulture);
            }
        }
        
        public static string StrJavaScriptDisabled {
            get {
                return ResourceManager.GetString("StrJavaScriptDisabled", resourceCulture);
            }
        }
        
        public static string StrJavaScriptEditor {
            get {
                return ResourceManager.GetString("StrJavaScriptEditor", resourceCulture);
            }
        }
        
        public static string StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable {
            get {
                return ResourceManager.GetString("StrJavaScriptIsRequiredForCustomStatusWouldYouLikeToEnable", resourceCulture);
            }
        }
        
        public static string StrJBIG2 {
            get {
                return ResourceManager.GetString("StrJBIG2", resourceCulture);
            }
        }
        
        public static string StrJoin {
            get {
                return ResourceManager.GetString("StrJoin", resourceCulture);
            }
        }
        
        public static string StrJoinAmp {
            get {
                return ResourceManager.GetString("StrJoinAmp", resourceCulture);
            }
        }
        
        public static string StrJoined {
            get {
                return ResourceManager.GetString("StrJoined", resourceCulture);
            }
        }
        
        public static string StrJoinedSession {
            get {
                return ResourceManager.GetString("StrJoinedSession", resourceCulture);
            }
        }
        
        public static string StrJoinExistingSessionTemplate {
            get {
                return ResourceManager.GetString("StrJoinExistingSessionTemplate", resourceCulture);
            }
        }
        
        public static string StrJoiningSession {
            get {
                return ResourceManager.GetString("StrJoiningSession", resourceCulture);
            }
        }
        
        public static string StrJoiningSessionX {
            get {
                return ResourceManager.GetString("StrJoiningSessionX", resourceCulture);
            }
        }
        
        public static string StrJoiningX {
            get {
                return ResourceManager.GetString("StrJoiningX", resourceCulture);
            }
        }
        
        public static string StrJoinPending {
            get {
                return ResourceManager.GetString("StrJoinPending", resourceCulture);
            }
        }
        
        public static string StrJoinUrl {
            get {
                return ResourceManager.GetString("StrJoinUrl", resourceCulture);
            }
        }
        
        public static string StrJoinX {
            get {
                return ResourceManager.GetString("StrJoinX", resourceCulture);
            }
        }
        
        public static string StrJpeg {
            get {
                return ResourceManager.GetString("StrJpeg", resourceCulture);
            }
        }
        
        public static string StrJpeg2000 {
            get {
                return ResourceManager.GetString("StrJpeg2000", resourceCulture);
            }
        }
        
        public static string StrJPEG2000_1 {
            get {
                return ResourceManager.GetString("StrJPEG2000_1", resourceCulture);
            }
        }
        
        public static string StrJPEGQualityColon {
            get {
                return ResourceManager.GetString("StrJPEGQualityColon", resourceCulture);
            }
        }
        
        public static string StrJuly {
            get {
                return ResourceManager.GetString("StrJuly", resourceCulture);
            }
        }
        
        public static string StrJumpTo {
            get {
                return ResourceManager.GetString("StrJumpTo", resourceCulture);
            }
        }
        
        public static string StrJumpToPage {
            get {
                return ResourceManager.GetString("StrJumpToPage", resourceCulture);
            }
        }
        
        public static string StrJumpToPageColon {
            get {
                return ResourceManager.GetString("StrJumpToPageColon", resourceCulture);
            }
        }
        
        public static string StrJune {
            get {
                return ResourceManager.GetString("StrJune", resourceCulture);
            }
        }
        
        public static string StrK {
            get {
                return ResourceManager.GetString("StrK", resourceCulture);
            }
        }
        
        public static string StrKB {
            get {
                return ResourceManager.GetString("StrKB", resourceCulture);
            }
        }
        
        public static string StrKeepBoth {
            get {
                return ResourceManager.GetString("StrKeepBoth", resourceCulture);
            }
        }
        
        public static string StrKeepDocumentCheckedOutAfterCheckingInThisVersion {
            get {
                return ResourceManager.GetString("StrKeepDocumentCheckedOutAfterCheckingInThisVersion", resourceCulture);
            }
        }
        
        public static string StrKey {
            get {
                return ResourceManager.GetString("StrKey", resourceCulture);
            }
        }
        
        public static string StrKeyAlgorithmColon {
            get {
                return ResourceManager.GetString("StrKeyAlgorithmColon", resourceCulture);
            }
        }
        
        public static string StrKeyboardShortcutsFilename {
            get {
                return ResourceManager.GetString("StrKeyboardShortcutsFilename", resourceCulture);
            }
        }
        
        public static string StrKeyOem1 {
            get {
                return ResourceManager.GetString("StrKeyOem1", resourceCulture);
            }
        }
        
        public static string StrKeyOem3 {
            get {
                return ResourceManager.GetString("StrKeyOem3", resourceCulture);
            }
        }
        
        public static string StrKeyOem6 {
            get {
                return ResourceManager.GetString("StrKeyOem6", resourceCulture);
            }
        }
        
        public static string StrKeyOem7 {
            get {
                return ResourceManager.GetString("StrKeyOem7", resourceCulture);
            }
        }
        
        public static string StrKeyOemCloseBrackets {
            get {
                return ResourceManager.GetString("StrKeyOemCloseBrackets", resourceCulture);
            }
        }
        
        public static string StrKeyOemOpenBrackets {
            get {
                return ResourceManager.GetString("StrKeyOemOpenBrackets", resourceCulture);
            }
        }
        
        public static string StrKeywordsColon {
            get {
                return ResourceManager.GetString("StrKeywordsColon", resourceCulture);
            }
        }
        
        public static string StrKn {
            get {
                return ResourceManager.GetString("StrKn", resourceCulture);
            }
        }
        
        public static string StrKr {
            get {
                return ResourceManager.GetString("StrKr", resourceCulture);
            }
        }
        
        public static string StrLabel {
            get {
                return ResourceManager.GetString("StrLabel", resourceCulture);
            }
        }
        
        public static string StrLabel1 {
            get {
                return ResourceManager.GetString("StrLabel1", resourceCulture);
            }
        }
        
        public static string StrLabel2 {
            get {
                return ResourceManager.GetString("StrLabel2", resourceCulture);
            }
        }
        
        public static string StrLabel3 {
            get {
                return ResourceManager.GetString("StrLabel3", resourceCulture);
            }
        }
        
        public static string StrLabelBaseScale {
            get {
                return ResourceManager.GetString("StrLabelBaseScale", resourceCulture);
            }
        }
        
        public static string StrLabelCaption {
            get {
                return ResourceManager.GetString("StrLabelCaption", resourceCulture);
            }
        }
        
        public static string StrLabelColon {
            get {
                return ResourceManager.GetString("StrLabelColon", resourceCulture);
            }
        }
        
        public static string StrLabelCompver {
            get {
                return ResourceManager.GetString("StrLabelCompver", resourceCulture);
            }
        }
        
        public static string StrLabelName {
            get {
                return ResourceManager.GetString("StrLabelName", resourceCulture);
            }
        }
        
        public static string StrLabels {
            get {
                return ResourceManager.GetString("StrLabels", resourceCulture);
            }
        }
        
        public static string StrLabelSerialNumber {
            get {
                return ResourceManager.GetString("StrLabelSerialNumber", resourceCulture);
            }
        }
        
        public static string StrLabelVersion {
            get {
                return ResourceManager.GetString("StrLabelVersion", resourceCulture);
            }
        }
        
        public static string StrLandscape {
            get {
                return ResourceManager.GetString("StrLandscape", resourceCulture);
            }
        }
        
        public static string StrLandscapeAndPortraitPages {
            get {
                return ResourceManager.GetString("StrLandscapeAndPortraitPages", resourceCulture);
            }
        }
        
        public static string StrLandscapePages {
            get {
                return ResourceManager.GetString("StrLandscapePages", resourceCulture);
            }
        }
        
        public static string StrLanguage {
            get {
                return ResourceManager.GetString("StrLanguage", resourceCulture);
            }
        }
        
        public static string StrLanguageColon {
            get {
                return ResourceManager.GetString("StrLanguageColon", resourceCulture);
            }
        }
        
        public static string StrLanguages {
            get {
                return ResourceManager.GetString("StrLanguages", resourceCulture);
            }
        }
        
        public static string StrLarge {
            get {
                return ResourceManager.GetString("StrLarge", resourceCulture);
            }
        }
        
        public static string StrLargeDot {
            get {
                return ResourceManager.GetString("StrLargeDot", resourceCulture);
            }
        }
        
        public static string StrLargeEraser {
            get {
                return ResourceManager.GetString("StrLargeEraser", resourceCulture);
            }
        }
        
        public static string StrLargerPreview {
            get {
                return ResourceManager.GetString("StrLargerPreview", resourceCulture);
            }
        }
        
        public static string StrLastChecked {
            get {
                return ResourceManager.GetString("StrLastChecked", resourceCulture);
            }
        }
        
        public static string StrLastCheckedInBy {
            get {
                return ResourceManager.GetString("StrLastCheckedInBy", resourceCulture);
            }
        }
        
        public static string StrLastModified {
            get {
                return ResourceManager.GetString("StrLastModified", resourceCulture);
            }
        }
        
        public static string StrLastModifiedColon {
            get {
                return ResourceManager.GetString("StrLastModifiedColon", resourceCulture);
            }
        }
        
        public static string StrLastMonth {
            get {
                return ResourceManager.GetString("StrLastMonth", resourceCulture);
            }
        }
        
        public static string StrLastSavedFolder {
            get {
                return ResourceManager.GetString("StrLastSavedFolder", resourceCulture);
            }
        }
        
        public static string StrLastUpdatedColon {
            get {
                return ResourceManager.GetString("StrLastUpdatedColon", resourceCulture);
            }
        }
        
        public static string StrLater {
            get {
                return ResourceManager.GetString("StrLater", resourceCulture);
            }
        }
        
        public static string StrLatestVersions {
            get {
                return ResourceManager.GetString("StrLatestVersions", resourceCulture);
            }
        }
        
        public static string StrLayer {
            get {
                return ResourceManager.GetString("StrLayer", resourceCulture);
            }
        }
        
        public static string StrLayer1Colon {
            get {
                return ResourceManager.GetString("StrLayer1Colon", resourceCulture);
            }
        }
        
        public static string StrLayer2Colon {
            get {
                return ResourceManager.GetString("StrLayer2Colon", resourceCulture);
            }
        }
        
        public static string StrLayer3Colon {
            get {
                return ResourceManager.GetString("StrLayer3Colon", resourceCulture);
            }
        }
        
        public static string StrLayer4Colon {
            get {
                return ResourceManager.GetString("StrLayer4Colon", resourceCulture);
            }
        }
        
        public static string StrLayer5Colon {
            get {
                return ResourceManager.GetString("StrLayer5Colon", resourceCulture);
            }
        }
        
        public static string StrLayer6Colon {
            get {
                return ResourceManager.GetString("StrLayer6Colon", resourceCulture);
            }
        }
        
        public static string StrLayer7Colon {
            get {
                return ResourceManager.GetString("StrLayer7Colon", resourceCulture);
            }
        }
        
        public static string StrLayerColon {
            get {
                return ResourceManager.GetString("StrLayerColon", resourceCulture);
            }
        }
        
        public static string StrLayeredPagesEllipsis {
            get {
                return ResourceManager.GetString("StrLayeredPagesEllipsis", resourceCulture);
            }
        }
        
        public static string StrLayerPages {
            get {
                return ResourceManager.GetString("StrLayerPages", resourceCulture);
            }
        }
        
        public static string StrLayerProperties {
            get {
                return ResourceManager.GetString("StrLayerProperties", resourceCulture);
            }
        }
        
        public static string StrLayers {
            get {
                return ResourceManager.GetString("StrLayers", resourceCulture);
            }
        }
        
        public static string StrLayersBookmarks {
            get {
                return ResourceManager.GetString("StrLayersBookmarks", resourceCulture);
            }
        }
        
        public static string StrLayersColon {
            get {
                return ResourceManager.GetString("StrLayersColon", resourceCulture);
            }
        }
        
        public static string StrLayersFlattened {
            get {
                return ResourceManager.GetString("StrLayersFlattened", resourceCulture);
            }
        }
        
        public static string StrLayersPlusPage {
            get {
                return ResourceManager.GetString("StrLayersPlusPage", resourceCulture);
            }
        }
        
        public static string StrLayersUsed {
            get {
                return ResourceManager.GetString("StrLayersUsed", resourceCulture);
            }
        }
        
        public static string StrLayout {
            get {
                return ResourceManager.GetString("StrLayout", resourceCulture);
            }
        }
        
        public static string StrLayoutColon {
            get {
                return ResourceManager.GetString("StrLayoutColon", resourceCulture);
            }
        }
        
        public static string StrLayoutNameForCurrentTabsSelectedTabs {
            get {
                return ResourceManager.GetString("StrLayoutNameForCurrentTabsSelectedTabs", resourceCulture);
            }
        }
        
        public static string StrLayoutNameOnly {
            get {
                return ResourceManager.GetString("StrLayoutNameOnly", resourceCulture);
            }
        }
        
        public static string StrLayouts {
            get {
                return ResourceManager.GetString("StrLayouts", resourceCulture);
            }
        }
        
        public static string StrLayouts1 {
            get {
                return ResourceManager.GetString("StrLayouts1", resourceCulture);
            }
        }
        
        public static string StrLayoutsEllipsis {
            get {
                return ResourceManager.GetString("StrLayoutsEllipsis", resourceCulture);
            }
        }
        
        public static string StrLayoutTab {
            get {
                return ResourceManager.GetString("StrLayoutTab", resourceCulture);
            }
        }
        
        public static string StrLeafColorColon {
            get {
                return ResourceManager.GetString("StrLeafColorColon", resourceCulture);
            }
        }
        
        public static string StrLearnMore {
            get {
                return ResourceManager.GetString("StrLearnMore", resourceCulture);
            }
        }
        
        public static string StrLeave {
            get {
                return ResourceManager.GetString("StrLeave", resourceCulture);
            }
        }
        
        public static string StrLeaveMarkupsOnExistingLayer {
            get {
                return ResourceManager.GetString("StrLeaveMarkupsOnExistingLayer", resourceCulture);
            }
        }
        
        public static string StrLeaveSession {
            get {
                return ResourceManager.GetString("StrLeaveSession", resourceCulture);
            }
        }
        
        public static string StrLeaveSessionWhileUploading {
            get {
                return ResourceManager.GetString("StrLeaveSessionWhileUploading", resourceCulture);
            }
        }
        
        public static string StrLeftAlignment {
            get {
                return ResourceManager.GetString("StrLeftAlignment", resourceCulture);
            }
        }
        
        public static string StrLeftColon {
            get {
                return ResourceManager.GetString("StrLeftColon", resourceCulture);
            }
        }
        
        public static string StrLeftColon2 {
            get {
                return ResourceManager.GetString("StrLeftColon2", resourceCulture);
            }
        }
        
        public static string StrLeftSession {
            get {
                return ResourceManager.GetString("StrLeftSession", resourceCulture);
            }
        }
        
        public static string StrLegacyRendering {
            get {
                return ResourceManager.GetString("StrLegacyRendering", resourceCulture);
            }
        }
        
        public static string StrLegal {
            get {
                return ResourceManager.GetString("StrLegal", resourceCulture);
            }
        }
        
        public static string StrLegendColumn {
            get {
                return ResourceManager.GetString("StrLegendColumn", resourceCulture);
            }
        }
        
        public static string StrLei {
            get {
                return ResourceManager.GetString("StrLei", resourceCulture);
            }
        }
        
        public static string StrLength {
            get {
                return ResourceManager.GetString("StrLength", resourceCulture);
            }
        }
        
        public static string StrLengthColon {
            get {
                return ResourceManager.GetString("StrLengthColon", resourceCulture);
            }
        }
        
        public static string StrLengthFormatedIncorrectly {
            get {
                return ResourceManager.GetString("StrLengthFormatedIncorrectly", resourceCulture);
            }
        }
        
        public static string StrLengthMeasurementProperties {
            get {
                return ResourceManager.GetString("StrLengthMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrLetter {
            get {
                return ResourceManager.GetString("StrLetter", resourceCulture);
            }
        }
        
        public static string StrLibraryFolderColon {
            get {
                return ResourceManager.GetString("StrLibraryFolderColon", resourceCulture);
            }
        }
        
        public static string StrLibrarySiteColon {
            get {
                return ResourceManager.GetString("StrLibrarySiteColon", resourceCulture);
            }
        }
        
        public static string StrLicenseAgreement {
            get {
                return ResourceManager.GetString("StrLicenseAgreement", resourceCulture);
            }
        }
        
        public static string StrLicenseComputerNameMismatch {
            get {
                return ResourceManager.GetString("StrLicenseComputerNameMismatch", resourceCulture);
            }
        }
        
        public static string StrLicensingAndRegistrationSupportInquiry {
            get {
                return ResourceManager.GetString("StrLicensingAndRegistrationSupportInquiry", resourceCulture);
            }
        }
        
        public static string StrLifetimeOfProject {
            get {
                return ResourceManager.GetString("StrLifetimeOfProject", resourceCulture);
            }
        }
        
        public static string StrLight {
            get {
                return ResourceManager.GetString("StrLight", resourceCulture);
            }
        }
        
        public static string StrLightCyanBlue {
            get {
                return ResourceManager.GetString("StrLightCyanBlue", resourceCulture);
            }
        }
        
        public static string StrLighting {
            get {
                return ResourceManager.GetString("StrLighting", resourceCulture);
            }
        }
        
        public static string StrLightingColon {
            get {
                return ResourceManager.GetString("StrLightingColon", resourceCulture);
            }
        }
        
        public static string StrLightingFromFile {
            get {
                return ResourceManager.GetString("StrLightingFromFile", resourceCulture);
            }
        }
        
        public static string StrLightingSchemeColon {
            get {
                return ResourceManager.GetString("StrLightingSchemeColon", resourceCulture);
            }
        }
        
        public static string StrLightMagenta {
            get {
                return ResourceManager.GetString("StrLightMagenta", resourceCulture);
            }
        }
        
        public static string StrLightViolet {
            get {
                return ResourceManager.GetString("StrLightViolet", resourceCulture);
            }
        }
        
        public static string StrLightYellowOrange {
            get {
                return ResourceManager.GetString("StrLightYellowOrange", resourceCulture);
            }
        }
        
        public static string StrLimitBySelection {
            get {
                return ResourceManager.GetString("StrLimitBySelection", resourceCulture);
            }
        }
        
        public static string StrLimitOf {
            get {
                return ResourceManager.GetString("StrLimitOf", resourceCulture);
            }
        }
        
        public static string StrLine {
            get {
                return ResourceManager.GetString("StrLine", resourceCulture);
            }
        }
        
        public static string StrLineColon {
            get {
                return ResourceManager.GetString("StrLineColon", resourceCulture);
            }
        }
        
        public static string StrLineColor {
            get {
                return ResourceManager.GetString("StrLineColor", resourceCulture);
            }
        }
        
        public static string StrLineColorColon {
            get {
                return ResourceManager.GetString("StrLineColorColon", resourceCulture);
            }
        }
        
        public static string StrLineCompDash {
            get {
                return ResourceManager.GetString("StrLineCompDash", resourceCulture);
            }
        }
        
        public static string StrLineCompDot {
            get {
                return ResourceManager.GetString("StrLineCompDot", resourceCulture);
            }
        }
        
        public static string StrLineCompSpace {
            get {
                return ResourceManager.GetString("StrLineCompSpace", resourceCulture);
            }
        }
        
        public static string StrLineCompVector {
            get {
                return ResourceManager.GetString("StrLineCompVector", resourceCulture);
            }
        }
        
        public static string StrLineEnd {
            get {
                return ResourceManager.GetString("StrLineEnd", resourceCulture);
            }
        }
        
        public static string StrLineEndColor {
            get {
                return ResourceManager.GetString("StrLineEndColor", resourceCulture);
            }
        }
        
        public static string StrLineMerge {
            get {
                return ResourceManager.GetString("StrLineMerge", resourceCulture);
            }
        }
        
        public static string StrLineNumber {
            get {
                return ResourceManager.GetString("StrLineNumber", resourceCulture);
            }
        }
        
        public static string StrLineNumber1nColon {
            get {
                return ResourceManager.GetString("StrLineNumber1nColon", resourceCulture);
            }
        }
        
        public static string StrLineOpacity {
            get {
                return ResourceManager.GetString("StrLineOpacity", resourceCulture);
            }
        }
        
        public static string StrLinePreview {
            get {
                return ResourceManager.GetString("StrLinePreview", resourceCulture);
            }
        }
        
        public static string StrLineProperties {
            get {
                return ResourceManager.GetString("StrLineProperties", resourceCulture);
            }
        }
        
        public static string StrLines {
            get {
                return ResourceManager.GetString("StrLines", resourceCulture);
            }
        }
        
        public static string StrLineSetAlreadyExistsWouldYouLikeToOverwrite {
            get {
                return ResourceManager.GetString("StrLineSetAlreadyExistsWouldYouLikeToOverwrite", resourceCulture);
            }
        }
        
        public static string StrLineSetAlreadyLoaded {
            get {
                return ResourceManager.GetString("StrLineSetAlreadyLoaded", resourceCulture);
            }
        }
        
        public static string StrLineSpaceColon {
            get {
                return ResourceManager.GetString("StrLineSpaceColon", resourceCulture);
            }
        }
        
        public static string StrLineStart {
            get {
                return ResourceManager.GetString("StrLineStart", resourceCulture);
            }
        }
        
        public static string StrLineStyle {
            get {
                return ResourceManager.GetString("StrLineStyle", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed1 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed1", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed2 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed2", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed3 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed3", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed4 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed4", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed5 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed5", resourceCulture);
            }
        }
        
        public static string StrLineStyleDashed6 {
            get {
                return ResourceManager.GetString("StrLineStyleDashed6", resourceCulture);
            }
        }
        
        public static string StrLineStyleEditor {
            get {
                return ResourceManager.GetString("StrLineStyleEditor", resourceCulture);
            }
        }
        
        public static string StrLineStyles {
            get {
                return ResourceManager.GetString("StrLineStyles", resourceCulture);
            }
        }
        
        public static string StrLineStyleSolid {
            get {
                return ResourceManager.GetString("StrLineStyleSolid", resourceCulture);
            }
        }
        
        public static string StrLineThickness {
            get {
                return ResourceManager.GetString("StrLineThickness", resourceCulture);
            }
        }
        
        public static string StrLineWeight {
            get {
                return ResourceManager.GetString("StrLineWeight", resourceCulture);
            }
        }
        
        public static string StrLineWeights {
            get {
                return ResourceManager.GetString("StrLineWeights", resourceCulture);
            }
        }
        
        public static string StrLineWidth {
            get {
                return ResourceManager.GetString("StrLineWidth", resourceCulture);
            }
        }
        
        public static string StrLineWidthColon {
            get {
                return ResourceManager.GetString("StrLineWidthColon", resourceCulture);
            }
        }
        
        public static string StrLink {
            get {
                return ResourceManager.GetString("StrLink", resourceCulture);
            }
        }
        
        public static string StrLinkColon {
            get {
                return ResourceManager.GetString("StrLinkColon", resourceCulture);
            }
        }
    }
}
