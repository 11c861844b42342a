namespace Mirilix.Windows.Properties {
    
    
    public partial class Resources {
        
        public static string StrSendBackward {
            get {
                return ResourceManager.GetString("StrSendBackward", resourceCulture);
            }
        }
        
        public static string StrSendFilesToSessions {
            get {
                return ResourceManager.GetString("StrSendFilesToSessions", resourceCulture);
            }
        }

        public static string StrSendingInvitations {
            get {
                return ResourceManager.GetString("StrSendingInvitations", resourceCulture);
            }
        }
        
        public static string StrSendInvitations {
            get {
                return ResourceManager.GetString("StrSendInvitations", resourceCulture);
            }
        }
        
        public static string StrSendToBack {
            get {
                return ResourceManager.GetString("StrSendToBack", resourceCulture);
            }
        }
        
        public static string StrSent {
            get {
                return ResourceManager.GetString("StrSent", resourceCulture);
            }
        }
        
        public static string StrSeparator {
            get {
                return ResourceManager.GetString("StrSeparator", resourceCulture);
            }
        }
        
        public static string StrSeqeunceRebuild {
            get {
                return ResourceManager.GetString("StrSeqeunceRebuild", resourceCulture);
            }
        }
        
        public static string StrSequence {
            get {
                return ResourceManager.GetString("StrSequence", resourceCulture);
            }
        }
        
        public static string StrSequenceAdd {
            get {
                return ResourceManager.GetString("StrSequenceAdd", resourceCulture);
            }
        }
        
        public static string StrSequenceDoesNotExistWouldYouLikeToAdd {
            get {
                return ResourceManager.GetString("StrSequenceDoesNotExistWouldYouLikeToAdd", resourceCulture);
            }
        }
        
        public static string StrSequenceNumber {
            get {
                return ResourceManager.GetString("StrSequenceNumber", resourceCulture);
            }
        }
        
        public static string StrSequenceReset {
            get {
                return ResourceManager.GetString("StrSequenceReset", resourceCulture);
            }
        }
        
        public static string StrSequenceWouldYouLikeToRebuild {
            get {
                return ResourceManager.GetString("StrSequenceWouldYouLikeToRebuild", resourceCulture);
            }
        }
        
        public static string StrSerialNumber {
            get {
                return ResourceManager.GetString("StrSerialNumber", resourceCulture);
            }
        }
        
        public static string StrServerCheckinRequestComplete {
            get {
                return ResourceManager.GetString("StrServerCheckinRequestComplete", resourceCulture);
            }
        }
        
        public static string StrSession {
            get {
                return ResourceManager.GetString("StrSession", resourceCulture);
            }
        }
        
        public static string StrSessionDASHX {
            get {
                return ResourceManager.GetString("StrSessionDASHX", resourceCulture);
            }
        }
        
        public static string StrSessionExpirationTimeMustNotBeInThePast {
            get {
                return ResourceManager.GetString("StrSessionExpirationTimeMustNotBeInThePast", resourceCulture);
            }
        }
        
        public static string StrSessionHostHasFinalized {
            get {
                return ResourceManager.GetString("StrSessionHostHasFinalized", resourceCulture);
            }
        }
        
        public static string StrSessionID {
            get {
                return ResourceManager.GetString("StrSessionID", resourceCulture);
            }
        }
        
        public static string StrSessionIsInactiveRenewQuestion {
            get {
                return ResourceManager.GetString("StrSessionIsInactiveRenewQuestion", resourceCulture);
            }
        }
        
        public static string StrSessionLimitedToXAttendees {
            get {
                return ResourceManager.GetString("StrSessionLimitedToXAttendees", resourceCulture);
            }
        }
        
        public static string StrSessionName {
            get {
                return ResourceManager.GetString("StrSessionName", resourceCulture);
            }
        }
        
        public static string StrSessionNameAlreadyExists {
            get {
                return ResourceManager.GetString("StrSessionNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrSessionOwner {
            get {
                return ResourceManager.GetString("StrSessionOwner", resourceCulture);
            }
        }
        
        public static string StrSessions {
            get {
                return ResourceManager.GetString("StrSessions", resourceCulture);
            }
        }
        
        public static string StrSessionSettings {
            get {
                return ResourceManager.GetString("StrSessionSettings", resourceCulture);
            }
        }
        
        public static string StrSessionWillBeDeleteIn {
            get {
                return ResourceManager.GetString("StrSessionWillBeDeleteIn", resourceCulture);
            }
        }
        
        public static string StrSessionWillBeMarkedInactiveIn {
            get {
                return ResourceManager.GetString("StrSessionWillBeMarkedInactiveIn", resourceCulture);
            }
        }
        
        public static string StrSet {
            get {
                return ResourceManager.GetString("StrSet", resourceCulture);
            }
        }
        
        public static string StrSet_LatestVersions {
            get {
                return ResourceManager.GetString("StrSet_LatestVersions", resourceCulture);
            }
        }
        
        public static string StrSetAsDefault {
            get {
                return ResourceManager.GetString("StrSetAsDefault", resourceCulture);
            }
        }
        
        public static string StrSetBaselineScale {
            get {
                return ResourceManager.GetString("StrSetBaselineScale", resourceCulture);
            }
        }
        
        public static string StrSetBoundingBoxColor {
            get {
                return ResourceManager.GetString("StrSetBoundingBoxColor", resourceCulture);
            }
        }
        
        public static string StrSetByOnAt {
            get {
                return ResourceManager.GetString("StrSetByOnAt", resourceCulture);
            }
        }
        
        public static string StrSetClosing {
            get {
                return ResourceManager.GetString("StrSetClosing", resourceCulture);
            }
        }
        
        public static string StrSetClosingMessage {
            get {
                return ResourceManager.GetString("StrSetClosingMessage", resourceCulture);
            }
        }
        
        public static string StrSetCouldNotFindFile {
            get {
                return ResourceManager.GetString("StrSetCouldNotFindFile", resourceCulture);
            }
        }
        
        public static string StrSetDefault3DView {
            get {
                return ResourceManager.GetString("StrSetDefault3DView", resourceCulture);
            }
        }
        
        public static string StrSetFirst {
            get {
                return ResourceManager.GetString("StrSetFirst", resourceCulture);
            }
        }
        
        public static string StrSetMarkupLayer {
            get {
                return ResourceManager.GetString("StrSetMarkupLayer", resourceCulture);
            }
        }
        
        public static string StrSetNameColumnName {
            get {
                return ResourceManager.GetString("StrSetNameColumnName", resourceCulture);
            }
        }
        
        public static string StrSetNamePrefix {
            get {
                return ResourceManager.GetString("StrSetNamePrefix", resourceCulture);
            }
        }
        
        public static string StrSetScale {
            get {
                return ResourceManager.GetString("StrSetScale", resourceCulture);
            }
        }
        
        public static string StrSetsEditTags {
            get {
                return ResourceManager.GetString("StrSetsEditTags", resourceCulture);
            }
        }
        
        public static string StrSetSelectionColors {
            get {
                return ResourceManager.GetString("StrSetSelectionColors", resourceCulture);
            }
        }
        
        public static string StrSetStateAs {
            get {
                return ResourceManager.GetString("StrSetStateAs", resourceCulture);
            }
        }
        
        public static string StrSetStatusToX {
            get {
                return ResourceManager.GetString("StrSetStatusToX", resourceCulture);
            }
        }
        
        public static string StrSetsToggleThumbnails {
            get {
                return ResourceManager.GetString("StrSetsToggleThumbnails", resourceCulture);
            }
        }
        
        public static string StrSetsVersionWarningTitle {
            get {
                return ResourceManager.GetString("StrSetsVersionWarningTitle", resourceCulture);
            }
        }
        
        public static string StrSettings {
            get {
                return ResourceManager.GetString("StrSettings", resourceCulture);
            }
        }
        
        public static string StrSetToCurrentView {
            get {
                return ResourceManager.GetString("StrSetToCurrentView", resourceCulture);
            }
        }
        
        public static string StrShadedIllustration {
            get {
                return ResourceManager.GetString("StrShadedIllustration", resourceCulture);
            }
        }
        
        public static string StrShadedVertices {
            get {
                return ResourceManager.GetString("StrShadedVertices", resourceCulture);
            }
        }
        
        public static string StrShadedWireframe {
            get {
                return ResourceManager.GetString("StrShadedWireframe", resourceCulture);
            }
        }
        
        public static string StrShapeProperties {
            get {
                return ResourceManager.GetString("StrShapeProperties", resourceCulture);
            }
        }
        
        public static string StrShapes {
            get {
                return ResourceManager.GetString("StrShapes", resourceCulture);
            }
        }
        
        public static string StrShareItems {
            get {
                return ResourceManager.GetString("StrShareItems", resourceCulture);
            }
        }
        
        public static string StrShareLink {
            get {
                return ResourceManager.GetString("StrShareLink", resourceCulture);
            }
        }
        
        public static string StrSharePoint {
            get {
                return ResourceManager.GetString("StrSharePoint", resourceCulture);
            }
        }
        
        public static string StrSharepoint2007 {
            get {
                return ResourceManager.GetString("StrSharepoint2007", resourceCulture);
            }
        }
        
        public static string StrSharePointLimitedPersonMatchesFormat {
            get {
                return ResourceManager.GetString("StrSharePointLimitedPersonMatchesFormat", resourceCulture);
            }
        }
        
        public static string StrSharePointOverwrite {
            get {
                return ResourceManager.GetString("StrSharePointOverwrite", resourceCulture);
            }
        }
        
        public static string StrSheetNumber {
            get {
                return ResourceManager.GetString("StrSheetNumber", resourceCulture);
            }
        }
        
        public static string StrShift {
            get {
                return ResourceManager.GetString("StrShift", resourceCulture);
            }
        }
        
        public static string StrShortcutAlt {
            get {
                return ResourceManager.GetString("StrShortcutAlt", resourceCulture);
            }
        }
        
        public static string StrShortcutCtrl {
            get {
                return ResourceManager.GetString("StrShortcutCtrl", resourceCulture);
            }
        }
        
        public static string StrShortcutShift {
            get {
                return ResourceManager.GetString("StrShortcutShift", resourceCulture);
            }
        }
        
        public static string StrShow {
            get {
                return ResourceManager.GetString("StrShow", resourceCulture);
            }
        }
        
        public static string StrShow3DHoverToolbar {
            get {
                return ResourceManager.GetString("StrShow3DHoverToolbar", resourceCulture);
            }
        }
        
        public static string StrShowAll {
            get {
                return ResourceManager.GetString("StrShowAll", resourceCulture);
            }
        }
        
        public static string StrShowAllLayers {
            get {
                return ResourceManager.GetString("StrShowAllLayers", resourceCulture);
            }
        }
        
        public static string StrShowAllParts {
            get {
                return ResourceManager.GetString("StrShowAllParts", resourceCulture);
            }
        }
        
        public static string StrShowCheckoutReview {
            get {
                return ResourceManager.GetString("StrShowCheckoutReview", resourceCulture);
            }
        }
        
        public static string StrShowCoverPageInSideBySide {
            get {
                return ResourceManager.GetString("StrShowCoverPageInSideBySide", resourceCulture);
            }
        }
        
        public static string StrShowCrossSection {
            get {
                return ResourceManager.GetString("StrShowCrossSection", resourceCulture);
            }
        }
        
        public static string StrShowExportLayers {
            get {
                return ResourceManager.GetString("StrShowExportLayers", resourceCulture);
            }
        }
        
        public static string StrShowGrid {
            get {
                return ResourceManager.GetString("StrShowGrid", resourceCulture);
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
        
        public static string StrShowModelTree {
            get {
                return ResourceManager.GetString("StrShowModelTree", resourceCulture);
            }
        }
        
        public static string StrShowPageLabel {
            get {
                return ResourceManager.GetString("StrShowPageLabel", resourceCulture);
            }
        }
        
        public static string StrShowPrintLayers {
            get {
                return ResourceManager.GetString("StrShowPrintLayers", resourceCulture);
            }
        }
        
        public static string StrShowSectionBox {
            get {
                return ResourceManager.GetString("StrShowSectionBox", resourceCulture);
            }
        }
        
        public static string StrShowSessions {
            get {
                return ResourceManager.GetString("StrShowSessions", resourceCulture);
            }
        }
        
        public static string StrShowToolbar {
            get {
                return ResourceManager.GetString("StrShowToolbar", resourceCulture);
            }
        }
        
        public static string StrSignatureFieldProperties {
            get {
                return ResourceManager.GetString("StrSignatureFieldProperties", resourceCulture);
            }
        }
        
        public static string StrSignDocument {
            get {
                return ResourceManager.GetString("StrSignDocument", resourceCulture);
            }
        }
        
        public static string StrSignedByColonSpace {
            get {
                return ResourceManager.GetString("StrSignedByColonSpace", resourceCulture);
            }
        }
        
        public static string StrSigningTimeColonSpace {
            get {
                return ResourceManager.GetString("StrSigningTimeColonSpace", resourceCulture);
            }
        }
        
        public static string StrSignOut {
            get {
                return ResourceManager.GetString("StrSignOut", resourceCulture);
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
        
        public static string StrSingleColumnAndPageIndex {
            get {
                return ResourceManager.GetString("StrSingleColumnAndPageIndex", resourceCulture);
            }
        }
        
        public static string StrSite {
            get {
                return ResourceManager.GetString("StrSite", resourceCulture);
            }
        }
        
        public static string StrSiteColon {
            get {
                return ResourceManager.GetString("StrSiteColon", resourceCulture);
            }
        }
        
        public static string StrSize {
            get {
                return ResourceManager.GetString("StrSize", resourceCulture);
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
        
        public static string StrSkipMigration {
            get {
                return ResourceManager.GetString("StrSkipMigration", resourceCulture);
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
        
        public static string StrSlopeDegreeUnits {
            get {
                return ResourceManager.GetString("StrSlopeDegreeUnits", resourceCulture);
            }
        }
        
        public static string StrSlopeGradeUnits {
            get {
                return ResourceManager.GetString("StrSlopeGradeUnits", resourceCulture);
            }
        }
        
        public static string StrSlopePitchUnits {
            get {
                return ResourceManager.GetString("StrSlopePitchUnits", resourceCulture);
            }
        }
        
        public static string StrSmall {
            get {
                return ResourceManager.GetString("StrSmall", resourceCulture);
            }
        }
        
        public static string StrSnap {
            get {
                return ResourceManager.GetString("StrSnap", resourceCulture);
            }
        }
        
        public static string StrSnapshot {
            get {
                return ResourceManager.GetString("StrSnapshot", resourceCulture);
            }
        }
        
        public static string StrSnapshotProperties {
            get {
                return ResourceManager.GetString("StrSnapshotProperties", resourceCulture);
            }
        }
        
        public static string StrSnapshotViewNotDefinedYet {
            get {
                return ResourceManager.GetString("StrSnapshotViewNotDefinedYet", resourceCulture);
            }
        }
        
        public static string StrSnapTo {
            get {
                return ResourceManager.GetString("StrSnapTo", resourceCulture);
            }
        }
        
        public static string StrSoftLight {
            get {
                return ResourceManager.GetString("StrSoftLight", resourceCulture);
            }
        }
        
        public static string StrSolid {
            get {
                return ResourceManager.GetString("StrSolid", resourceCulture);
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
        
        public static string StrSomeProblemsEncounteredProcessing {
            get {
                return ResourceManager.GetString("StrSomeProblemsEncounteredProcessing", resourceCulture);
            }
        }
        
        public static string StrSortLayersAlphabetically {
            get {
                return ResourceManager.GetString("StrSortLayersAlphabetically", resourceCulture);
            }
        }
        
        public static string StrSpace {
            get {
                return ResourceManager.GetString("StrSpace", resourceCulture);
            }
        }
        
        public static string StrSpaceItems {
            get {
                return ResourceManager.GetString("StrSpaceItems", resourceCulture);
            }
        }
        
        public static string StrSpaceProperties {
            get {
                return ResourceManager.GetString("StrSpaceProperties", resourceCulture);
            }
        }
        
        public static string StrSpaces {
            get {
                return ResourceManager.GetString("StrSpaces", resourceCulture);
            }
        }
        
        public static string StrSpecifyServerURL {
            get {
                return ResourceManager.GetString("StrSpecifyServerURL", resourceCulture);
            }
        }
        
        public static string StrSpin {
            get {
                return ResourceManager.GetString("StrSpin", resourceCulture);
            }
        }
        
        public static string StrSplitByFileSize {
            get {
                return ResourceManager.GetString("StrSplitByFileSize", resourceCulture);
            }
        }
        
        public static string StrSplitByPageCount {
            get {
                return ResourceManager.GetString("StrSplitByPageCount", resourceCulture);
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
        
        public static string StrSplitZoom {
            get {
                return ResourceManager.GetString("StrSplitZoom", resourceCulture);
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
        
        public static string StrStamp {
            get {
                return ResourceManager.GetString("StrStamp", resourceCulture);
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
        
        public static string StrStampTemplateBlank {
            get {
                return ResourceManager.GetString("StrStampTemplateBlank", resourceCulture);
            }
        }
        
        public static string StrStampTemplateText {
            get {
                return ResourceManager.GetString("StrStampTemplateText", resourceCulture);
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
        
        public static string StrStandard {
            get {
                return ResourceManager.GetString("StrStandard", resourceCulture);
            }
        }
        
        public static string StrStar {
            get {
                return ResourceManager.GetString("StrStar", resourceCulture);
            }
        }
        
        public static string StrStart {
            get {
                return ResourceManager.GetString("StrStart", resourceCulture);
            }
        }
        
        public static string StrStartPage {
            get {
                return ResourceManager.GetString("StrStartPage", resourceCulture);
            }
        }
        
        public static string StrStartupBlankPDF {
            get {
                return ResourceManager.GetString("StrStartupBlankPDF", resourceCulture);
            }
        }
        
        public static string StrStartupHomePages {
            get {
                return ResourceManager.GetString("StrStartupHomePages", resourceCulture);
            }
        }
        
        public static string StrStartupStartPage {
            get {
                return ResourceManager.GetString("StrStartupStartPage", resourceCulture);
            }
        }
        
        public static string StrStatus {
            get {
                return ResourceManager.GetString("StrStatus", resourceCulture);
            }
        }
        
        public static string StrStoreScale {
            get {
                return ResourceManager.GetString("StrStoreScale", resourceCulture);
            }
        }
        
        public static string StrStudio {
            get {
                return ResourceManager.GetString("StrStudio", resourceCulture);
            }
        }
        
        public static string StrStudioDisabledByYourSystemAdmin {
            get {
                return ResourceManager.GetString("StrStudioDisabledByYourSystemAdmin", resourceCulture);
            }
        }
        
        public static string StrStudioDisconnectedInactivity {
            get {
                return ResourceManager.GetString("StrStudioDisconnectedInactivity", resourceCulture);
            }
        }
        
        public static string StrStudioDuplicateLoginMessage {
            get {
                return ResourceManager.GetString("StrStudioDuplicateLoginMessage", resourceCulture);
            }
        }
        
        public static string StrStudioFollowRequestMessage {
            get {
                return ResourceManager.GetString("StrStudioFollowRequestMessage", resourceCulture);
            }
        }
        
        public static string StrStudioInvitationSucessesMessage {
            get {
                return ResourceManager.GetString("StrStudioInvitationSucessesMessage", resourceCulture);
            }
        }
        
        public static string StrStudiolRecordDeletedDocument {
            get {
                return ResourceManager.GetString("StrStudiolRecordDeletedDocument", resourceCulture);
            }
        }
        
        public static string StrStudioMessage {
            get {
                return ResourceManager.GetString("StrStudioMessage", resourceCulture);
            }
        }
        
        public static string StrStudioProgressChangingPassword {
            get {
                return ResourceManager.GetString("StrStudioProgressChangingPassword", resourceCulture);
            }
        }
        
        public static string StrStudioProgressCommunicating {
            get {
                return ResourceManager.GetString("StrStudioProgressCommunicating", resourceCulture);
            }
        }
        
        public static string StrStudioProgressConnecting {
            get {
                return ResourceManager.GetString("StrStudioProgressConnecting", resourceCulture);
            }
        }
        
        public static string StrStudioProgressCreatingAccount {
            get {
                return ResourceManager.GetString("StrStudioProgressCreatingAccount", resourceCulture);
            }
        }
        
        public static string StrStudioProgressUpdatingAccount {
            get {
                return ResourceManager.GetString("StrStudioProgressUpdatingAccount", resourceCulture);
            }
        }
        
        public static string StrStudioRecordAddedDocument {
            get {
                return ResourceManager.GetString("StrStudioRecordAddedDocument", resourceCulture);
            }
        }
        
        public static string StrStudioRecordReplacedDocument {
            get {
                return ResourceManager.GetString("StrStudioRecordReplacedDocument", resourceCulture);
            }
        }
        
        public static string StrStudioReportTitleFormat {
            get {
                return ResourceManager.GetString("StrStudioReportTitleFormat", resourceCulture);
            }
        }
        
        public static string StrStudioSessionInviteMessage {
            get {
                return ResourceManager.GetString("StrStudioSessionInviteMessage", resourceCulture);
            }
        }
        
        public static string StrStudioShutdownForMaintenance {
            get {
                return ResourceManager.GetString("StrStudioShutdownForMaintenance", resourceCulture);
            }
        }
        
        public static string StrStudioUpgradeRequired {
            get {
                return ResourceManager.GetString("StrStudioUpgradeRequired", resourceCulture);
            }
        }
        
        public static string StrStudioWelcomeMessage {
            get {
                return ResourceManager.GetString("StrStudioWelcomeMessage", resourceCulture);
            }
        }
        
        public static string StrSubject {
            get {
                return ResourceManager.GetString("StrSubject", resourceCulture);
            }
        }
        
        public static string StrSubset {
            get {
                return ResourceManager.GetString("StrSubset", resourceCulture);
            }
        }
        
        public static string StrSubtractPointMsg {
            get {
                return ResourceManager.GetString("StrSubtractPointMsg", resourceCulture);
            }
        }
        
        public static string StrSuccess {
            get {
                return ResourceManager.GetString("StrSuccess", resourceCulture);
            }
        }
        
        public static string StrSuccessCaps {
            get {
                return ResourceManager.GetString("StrSuccessCaps", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyAddedHatchSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyAddedHatchSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyAddedLineStyleSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyAddedLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyAddedToolSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyAddedToolSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedHatchSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedHatchSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedLineStyleSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedLineStyleSet", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedProfile {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedProfile", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedStamp {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedStamp", resourceCulture);
            }
        }
        
        public static string StrSuccessfullyImportedToolSet {
            get {
                return ResourceManager.GetString("StrSuccessfullyImportedToolSet", resourceCulture);
            }
        }
        
        public static string StrSuffix {
            get {
                return ResourceManager.GetString("StrSuffix", resourceCulture);
            }
        }
        
        public static string StrSuffixColon {
            get {
                return ResourceManager.GetString("StrSuffixColon", resourceCulture);
            }
        }
        
        public static string StrSuggestionsFor {
            get {
                return ResourceManager.GetString("StrSuggestionsFor", resourceCulture);
            }
        }
        
        public static string StrSummary {
            get {
                return ResourceManager.GetString("StrSummary", resourceCulture);
            }
        }
        
        public static string StrSunday {
            get {
                return ResourceManager.GetString("StrSunday", resourceCulture);
            }
        }
        
        public static string StrSuperseded {
            get {
                return ResourceManager.GetString("StrSuperseded", resourceCulture);
            }
        }
        
        public static string StrSupersededColumnName {
            get {
                return ResourceManager.GetString("StrSupersededColumnName", resourceCulture);
            }
        }
        
        public static string StrSwitchServers {
            get {
                return ResourceManager.GetString("StrSwitchServers", resourceCulture);
            }
        }
        
        public static string StrSwitchToOrthogonal {
            get {
                return ResourceManager.GetString("StrSwitchToOrthogonal", resourceCulture);
            }
        }
        
        public static string StrSwitchToPerspective {
            get {
                return ResourceManager.GetString("StrSwitchToPerspective", resourceCulture);
            }
        }
        
        public static string StrSwitchUser {
            get {
                return ResourceManager.GetString("StrSwitchUser", resourceCulture);
            }
        }
        
        public static string StrSymbol {
            get {
                return ResourceManager.GetString("StrSymbol", resourceCulture);
            }
        }
        
        public static string StrSync {
            get {
                return ResourceManager.GetString("StrSync", resourceCulture);
            }
        }
        
        public static string StrSyncExclude {
            get {
                return ResourceManager.GetString("StrSyncExclude", resourceCulture);
            }
        }
        
        public static string StrSynchronizingXFiles {
            get {
                return ResourceManager.GetString("StrSynchronizingXFiles", resourceCulture);
            }
        }
        
        public static string StrSyncInclude {
            get {
                return ResourceManager.GetString("StrSyncInclude", resourceCulture);
            }
        }
        
        public static string StrSystem {
            get {
                return ResourceManager.GetString("StrSystem", resourceCulture);
            }
        }
        
        public static string StrSystemResolution {
            get {
                return ResourceManager.GetString("StrSystemResolution", resourceCulture);
            }
        }
        
        public static string StrTab3DModelTree {
            get {
                return ResourceManager.GetString("StrTab3DModelTree", resourceCulture);
            }
        }
        
        public static string StrTabAccess {
            get {
                return ResourceManager.GetString("StrTabAccess", resourceCulture);
            }
        }
        
        public static string StrTabBookmarks {
            get {
                return ResourceManager.GetString("StrTabBookmarks", resourceCulture);
            }
        }
        
        public static string StrTabFileAccess {
            get {
                return ResourceManager.GetString("StrTabFileAccess", resourceCulture);
            }
        }
        
        public static string StrTabJavaScriptConsole {
            get {
                return ResourceManager.GetString("StrTabJavaScriptConsole", resourceCulture);
            }
        }
        
        public static string StrTabLayers {
            get {
                return ResourceManager.GetString("StrTabLayers", resourceCulture);
            }
        }
        
        public static string StrTabletPC {
            get {
                return ResourceManager.GetString("StrTabletPC", resourceCulture);
            }
        }
        
        public static string StrTabLinks {
            get {
                return ResourceManager.GetString("StrTabLinks", resourceCulture);
            }
        }
        
        public static string StrTabMarkups {
            get {
                return ResourceManager.GetString("StrTabMarkups", resourceCulture);
            }
        }
        
        public static string StrTabMeasurements {
            get {
                return ResourceManager.GetString("StrTabMeasurements", resourceCulture);
            }
        }
        
        public static string StrTabPageSets {
            get {
                return ResourceManager.GetString("StrTabPageSets", resourceCulture);
            }
        }
        
        public static string StrTabProperties {
            get {
                return ResourceManager.GetString("StrTabProperties", resourceCulture);
            }
        }
        
        public static string StrTabs {
            get {
                return ResourceManager.GetString("StrTabs", resourceCulture);
            }
        }
        
        public static string StrTabSearch {
            get {
                return ResourceManager.GetString("StrTabSearch", resourceCulture);
            }
        }
        
        public static string StrTabSignatures {
            get {
                return ResourceManager.GetString("StrTabSignatures", resourceCulture);
            }
        }
        
        public static string StrTabSpaces {
            get {
                return ResourceManager.GetString("StrTabSpaces", resourceCulture);
            }
        }
        
        public static string StrTabStudio {
            get {
                return ResourceManager.GetString("StrTabStudio", resourceCulture);
            }
        }
        
        public static string StrTabThumbnails {
            get {
                return ResourceManager.GetString("StrTabThumbnails", resourceCulture);
            }
        }
        
        public static string StrTabToolChest {
            get {
                return ResourceManager.GetString("StrTabToolChest", resourceCulture);
            }
        }
        
        public static string StrTag {
            get {
                return ResourceManager.GetString("StrTag", resourceCulture);
            }
        }
        
        public static string StrTags {
            get {
                return ResourceManager.GetString("StrTags", resourceCulture);
            }
        }
        
        public static string StrTemplate {
            get {
                return ResourceManager.GetString("StrTemplate", resourceCulture);
            }
        }
    }
}
