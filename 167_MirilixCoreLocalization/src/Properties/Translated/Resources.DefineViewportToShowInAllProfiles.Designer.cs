namespace Mirilix.Core.Localization.Properties.Translated {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
        
        public static string StrSelectRegionToDefineViewport {
            get {
                return ResourceManager.GetString("StrSelectRegionToDefineViewport", resourceCulture);
            }
        }
        
        public static string StrSelectRegionToPlaceArc {
            get {
                return ResourceManager.GetString("StrSelectRegionToPlaceArc", resourceCulture);
            }
        }
        
        public static string StrSelectRegionToPlaceElipse {
            get {
                return ResourceManager.GetString("StrSelectRegionToPlaceElipse", resourceCulture);
            }
        }
        
        public static string StrSelectRegionToPlaceImage {
            get {
                return ResourceManager.GetString("StrSelectRegionToPlaceImage", resourceCulture);
            }
        }
        
        public static string StrSelectSealColon {
            get {
                return ResourceManager.GetString("StrSelectSealColon", resourceCulture);
            }
        }
        
        public static string StrSelectSkipAddTheFilesTheSetWithoutModifyingThe {
            get {
                return ResourceManager.GetString("StrSelectSkipAddTheFilesTheSetWithoutModifyingThe", resourceCulture);
            }
        }
        
        public static string StrSelectSource {
            get {
                return ResourceManager.GetString("StrSelectSource", resourceCulture);
            }
        }
        
        public static string StrSelectSpaceName {
            get {
                return ResourceManager.GetString("StrSelectSpaceName", resourceCulture);
            }
        }
        
        public static string StrSelectTagField {
            get {
                return ResourceManager.GetString("StrSelectTagField", resourceCulture);
            }
        }
        
        public static string StrSelectTemplate {
            get {
                return ResourceManager.GetString("StrSelectTemplate", resourceCulture);
            }
        }
        
        public static string StrSelectTemplateFolder {
            get {
                return ResourceManager.GetString("StrSelectTemplateFolder", resourceCulture);
            }
        }
        
        public static string StrSelectTextMsg {
            get {
                return ResourceManager.GetString("StrSelectTextMsg", resourceCulture);
            }
        }
        
        public static string StrSelectTheLanguagesAddUsingTheCheckboxesBelow {
            get {
                return ResourceManager.GetString("StrSelectTheLanguagesAddUsingTheCheckboxesBelow", resourceCulture);
            }
        }
        
        public static string StrSelectTheTagRegion {
            get {
                return ResourceManager.GetString("StrSelectTheTagRegion", resourceCulture);
            }
        }
        
        public static string StrSelectToChangePageScale {
            get {
                return ResourceManager.GetString("StrSelectToChangePageScale", resourceCulture);
            }
        }
        
        public static string StrSelectToRemind {
            get {
                return ResourceManager.GetString("StrSelectToRemind", resourceCulture);
            }
        }
        
        public static string StrSelectTwoPointsToCalibrateMeasureTool {
            get {
                return ResourceManager.GetString("StrSelectTwoPointsToCalibrateMeasureTool", resourceCulture);
            }
        }
        
        public static string StrSelectUniqueTag {
            get {
                return ResourceManager.GetString("StrSelectUniqueTag", resourceCulture);
            }
        }
        
        public static string StrSelectWindow {
            get {
                return ResourceManager.GetString("StrSelectWindow", resourceCulture);
            }
        }
        
        public static string StrSend {
            get {
                return ResourceManager.GetString("StrSend", resourceCulture);
            }
        }
        
        public static string StrSendMirilixUsageData {
            get {
                return ResourceManager.GetString("StrSendMirilixUsageData", resourceCulture);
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
        
        public static string StrSendingToBBCloud {
            get {
                return ResourceManager.GetString("StrSendingToBBCloud", resourceCulture);
            }
        }
        
        public static string StrSendInvitations {
            get {
                return ResourceManager.GetString("StrSendInvitations", resourceCulture);
            }
        }
        
        public static string StrSendInvitationsColon {
            get {
                return ResourceManager.GetString("StrSendInvitationsColon", resourceCulture);
            }
        }
        
        public static string StrSendLogFiles {
            get {
                return ResourceManager.GetString("StrSendLogFiles", resourceCulture);
            }
        }
        
        public static string StrSendMyToolChest {
            get {
                return ResourceManager.GetString("StrSendMyToolChest", resourceCulture);
            }
        }
        
        public static string StrSendPDFsToSessionsColon {
            get {
                return ResourceManager.GetString("StrSendPDFsToSessionsColon", resourceCulture);
            }
        }
        
        public static string StrSendReminder {
            get {
                return ResourceManager.GetString("StrSendReminder", resourceCulture);
            }
        }
        
        public static string StrSendToolChestToMirilixCloud {
            get {
                return ResourceManager.GetString("StrSendToolChestToMirilixCloud", resourceCulture);
            }
        }
        
        public static string StrSensitivityColon {
            get {
                return ResourceManager.GetString("StrSensitivityColon", resourceCulture);
            }
        }
        
        public static string StrSent {
            get {
                return ResourceManager.GetString("StrSent", resourceCulture);
            }
        }
        
        public static string StrSeparateVerticalScale {
            get {
                return ResourceManager.GetString("StrSeparateVerticalScale", resourceCulture);
            }
        }
        
        public static string StrSeparateYScale {
            get {
                return ResourceManager.GetString("StrSeparateYScale", resourceCulture);
            }
        }
        
        public static string StrSeparator {
            get {
                return ResourceManager.GetString("StrSeparator", resourceCulture);
            }
        }
        
        public static string StrSeparatorStyleColon {
            get {
                return ResourceManager.GetString("StrSeparatorStyleColon", resourceCulture);
            }
        }
        
        public static string StrSeptember {
            get {
                return ResourceManager.GetString("StrSeptember", resourceCulture);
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
        
        public static string StrServer {
            get {
                return ResourceManager.GetString("StrServer", resourceCulture);
            }
        }
        
        public static string StrServerCheckinRequestComplete {
            get {
                return ResourceManager.GetString("StrServerCheckinRequestComplete", resourceCulture);
            }
        }
        
        public static string StrServerColon {
            get {
                return ResourceManager.GetString("StrServerColon", resourceCulture);
            }
        }
        
        public static string StrServerDoesNotSupportWindowsAuthentication {
            get {
                return ResourceManager.GetString("StrServerDoesNotSupportWindowsAuthentication", resourceCulture);
            }
        }
        
        public static string StrServerErrorColonMsg {
            get {
                return ResourceManager.GetString("StrServerErrorColonMsg", resourceCulture);
            }
        }
        
        public static string StrServerLocalFileConflict {
            get {
                return ResourceManager.GetString("StrServerLocalFileConflict", resourceCulture);
            }
        }
        
        public static string StrServerProfiles {
            get {
                return ResourceManager.GetString("StrServerProfiles", resourceCulture);
            }
        }
        
        public static string StrServerRequiresAuthentication {
            get {
                return ResourceManager.GetString("StrServerRequiresAuthentication", resourceCulture);
            }
        }
        
        public static string StrServers {
            get {
                return ResourceManager.GetString("StrServers", resourceCulture);
            }
        }
        
        public static string StrServerSwitchOnLink {
            get {
                return ResourceManager.GetString("StrServerSwitchOnLink", resourceCulture);
            }
        }
        
        public static string StrServerUnknown {
            get {
                return ResourceManager.GetString("StrServerUnknown", resourceCulture);
            }
        }
        
        public static string StrServerUnresponsive {
            get {
                return ResourceManager.GetString("StrServerUnresponsive", resourceCulture);
            }
        }
        
        public static string StrServerURLColon {
            get {
                return ResourceManager.GetString("StrServerURLColon", resourceCulture);
            }
        }
        
        public static string StrServiceProviders {
            get {
                return ResourceManager.GetString("StrServiceProviders", resourceCulture);
            }
        }
        
        public static string StrServices {
            get {
                return ResourceManager.GetString("StrServices", resourceCulture);
            }
        }
        
        public static string StrSession {
            get {
                return ResourceManager.GetString("StrSession", resourceCulture);
            }
        }
        
        public static string StrSessionColon {
            get {
                return ResourceManager.GetString("StrSessionColon", resourceCulture);
            }
        }
        
        public static string StrSessionDASHX {
            get {
                return ResourceManager.GetString("StrSessionDASHX", resourceCulture);
            }
        }
        
        public static string StrSessionDocumentHasEmbeddedScale {
            get {
                return ResourceManager.GetString("StrSessionDocumentHasEmbeddedScale", resourceCulture);
            }
        }
        
        public static string StrSessionDocumentProperties {
            get {
                return ResourceManager.GetString("StrSessionDocumentProperties", resourceCulture);
            }
        }
        
        public static string StrSessionExpires {
            get {
                return ResourceManager.GetString("StrSessionExpires", resourceCulture);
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
        
        public static string StrSessionIdColon {
            get {
                return ResourceManager.GetString("StrSessionIdColon", resourceCulture);
            }
        }
        
        public static string StrSessionInformation {
            get {
                return ResourceManager.GetString("StrSessionInformation", resourceCulture);
            }
        }
        
        public static string StrSessionInvitation {
            get {
                return ResourceManager.GetString("StrSessionInvitation", resourceCulture);
            }
        }
        
        public static string StrSessionInvitation1 {
            get {
                return ResourceManager.GetString("StrSessionInvitation1", resourceCulture);
            }
        }
        
        public static string StrSessionInvitationCopied {
            get {
                return ResourceManager.GetString("StrSessionInvitationCopied", resourceCulture);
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
        
        public static string StrSessionNameColon {
            get {
                return ResourceManager.GetString("StrSessionNameColon", resourceCulture);
            }
        }
        
        public static string StrSessionNameSessionID {
            get {
                return ResourceManager.GetString("StrSessionNameSessionID", resourceCulture);
            }
        }
        
        public static string StrSessionOwner {
            get {
                return ResourceManager.GetString("StrSessionOwner", resourceCulture);
            }
        }
        
        public static string StrSessionOwnerCantSpecify {
            get {
                return ResourceManager.GetString("StrSessionOwnerCantSpecify", resourceCulture);
            }
        }
        
        public static string StrSessionReport {
            get {
                return ResourceManager.GetString("StrSessionReport", resourceCulture);
            }
        }
        
        public static string StrSessionReset {
            get {
                return ResourceManager.GetString("StrSessionReset", resourceCulture);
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
        
        public static string StrSessionSubfolder {
            get {
                return ResourceManager.GetString("StrSessionSubfolder", resourceCulture);
            }
        }
        
        public static string StrSessionUploadIssue {
            get {
                return ResourceManager.GetString("StrSessionUploadIssue", resourceCulture);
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
        
        public static string StrSessionWillExpireIn {
            get {
                return ResourceManager.GetString("StrSessionWillExpireIn", resourceCulture);
            }
        }
        
        public static string StrSessionXYHasBeenDeleted {
            get {
                return ResourceManager.GetString("StrSessionXYHasBeenDeleted", resourceCulture);
            }
        }
        
        public static string StrSet_LatestVersions {
            get {
                return ResourceManager.GetString("StrSet_LatestVersions", resourceCulture);
            }
        }
        
        public static string StrSetAFile {
            get {
                return ResourceManager.GetString("StrSetAFile", resourceCulture);
            }
        }
        
        public static string StrSetBaselineScale {
            get {
                return ResourceManager.GetString("StrSetBaselineScale", resourceCulture);
            }
        }
        
        public static string StrSetBFile {
            get {
                return ResourceManager.GetString("StrSetBFile", resourceCulture);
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
        
        public static string StrSetCategoriesManageTemplates {
            get {
                return ResourceManager.GetString("StrSetCategoriesManageTemplates", resourceCulture);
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
        
        public static string StrSetDefault {
            get {
                return ResourceManager.GetString("StrSetDefault", resourceCulture);
            }
        }
        
        public static string StrSetDefault3DView {
            get {
                return ResourceManager.GetString("StrSetDefault3DView", resourceCulture);
            }
        }
        
        public static string StrSetDimmerPercentage {
            get {
                return ResourceManager.GetString("StrSetDimmerPercentage", resourceCulture);
            }
        }
        
        public static string StrSetFirst {
            get {
                return ResourceManager.GetString("StrSetFirst", resourceCulture);
            }
        }
        
        public static string StrSetFolderEllipsis {
            get {
                return ResourceManager.GetString("StrSetFolderEllipsis", resourceCulture);
            }
        }
        
        public static string StrSetMargins {
            get {
                return ResourceManager.GetString("StrSetMargins", resourceCulture);
            }
        }
        
        public static string StrSetMarginsEllipsis {
            get {
                return ResourceManager.GetString("StrSetMarginsEllipsis", resourceCulture);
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
        
        public static string StrSetNew {
            get {
                return ResourceManager.GetString("StrSetNew", resourceCulture);
            }
        }
        
        public static string StrSetOpenInNewWindowOptionForHyperlinksAndActions {
            get {
                return ResourceManager.GetString("StrSetOpenInNewWindowOptionForHyperlinksAndActions", resourceCulture);
            }
        }
        
        public static string StrSetOptions {
            get {
                return ResourceManager.GetString("StrSetOptions", resourceCulture);
            }
        }
        
        public static string StrSetOutputFolder {
            get {
                return ResourceManager.GetString("StrSetOutputFolder", resourceCulture);
            }
        }
        
        public static string StrSetPageScale {
            get {
                return ResourceManager.GetString("StrSetPageScale", resourceCulture);
            }
        }
        
        public static string StrSetPasswords {
            get {
                return ResourceManager.GetString("StrSetPasswords", resourceCulture);
            }
        }
        
        public static string StrSetPermissions {
            get {
                return ResourceManager.GetString("StrSetPermissions", resourceCulture);
            }
        }
        
        public static string StrSetPrecision {
            get {
                return ResourceManager.GetString("StrSetPrecision", resourceCulture);
            }
        }
        
        public static string StrSetProportional {
            get {
                return ResourceManager.GetString("StrSetProportional", resourceCulture);
            }
        }
        
        public static string StrSetsAdvancedOptions {
            get {
                return ResourceManager.GetString("StrSetsAdvancedOptions", resourceCulture);
            }
        }
        
        public static string StrSetScale {
            get {
                return ResourceManager.GetString("StrSetScale", resourceCulture);
            }
        }
        
        public static string StrSetScaleNoEllipses {
            get {
                return ResourceManager.GetString("StrSetScaleNoEllipses", resourceCulture);
            }
        }
        
        public static string StrSetScaleNote {
            get {
                return ResourceManager.GetString("StrSetScaleNote", resourceCulture);
            }
        }
        
        public static string StrSetScaleStudioDrawingNote {
            get {
                return ResourceManager.GetString("StrSetScaleStudioDrawingNote", resourceCulture);
            }
        }
        
        public static string StrSetScaleStudioSessionNote {
            get {
                return ResourceManager.GetString("StrSetScaleStudioSessionNote", resourceCulture);
            }
        }
        
        public static string StrSetScaleUsingKnownDimensionParenthesesRecommended {
            get {
                return ResourceManager.GetString("StrSetScaleUsingKnownDimensionParenthesesRecommended", resourceCulture);
            }
        }
        
        public static string StrSetsColon {
            get {
                return ResourceManager.GetString("StrSetsColon", resourceCulture);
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
        
        public static string StrSetsUnitsForRulersGridAndLayout {
            get {
                return ResourceManager.GetString("StrSetsUnitsForRulersGridAndLayout", resourceCulture);
            }
        }
        
        public static string StrSetsVersionWarningTitle {
            get {
                return ResourceManager.GetString("StrSetsVersionWarningTitle", resourceCulture);
            }
        }
        
        public static string StrSetTemplateFolder {
            get {
                return ResourceManager.GetString("StrSetTemplateFolder", resourceCulture);
            }
        }
        
        public static string StrSettingDetails {
            get {
                return ResourceManager.GetString("StrSettingDetails", resourceCulture);
            }
        }
        
        public static string StrSettings {
            get {
                return ResourceManager.GetString("StrSettings", resourceCulture);
            }
        }
        
        public static string StrSettingsAmp {
            get {
                return ResourceManager.GetString("StrSettingsAmp", resourceCulture);
            }
        }
        
        public static string StrSettingsBackupWarning {
            get {
                return ResourceManager.GetString("StrSettingsBackupWarning", resourceCulture);
            }
        }
        
        public static string StrSettingsColon {
            get {
                return ResourceManager.GetString("StrSettingsColon", resourceCulture);
            }
        }
        
        public static string StrSettingsEllipsis {
            get {
                return ResourceManager.GetString("StrSettingsEllipsis", resourceCulture);
            }
        }
        
        public static string StrSetToCurrentView {
            get {
                return ResourceManager.GetString("StrSetToCurrentView", resourceCulture);
            }
        }
        
        public static string StrSetToSync {
            get {
                return ResourceManager.GetString("StrSetToSync", resourceCulture);
            }
        }
        
        public static string StrSetUpPIN {
            get {
                return ResourceManager.GetString("StrSetUpPIN", resourceCulture);
            }
        }
        
        public static string StrSetVerb {
            get {
                return ResourceManager.GetString("StrSetVerb", resourceCulture);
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
        
        public static string StrShadedViewportOptions {
            get {
                return ResourceManager.GetString("StrShadedViewportOptions", resourceCulture);
            }
        }
        
        public static string StrShadedWireframe {
            get {
                return ResourceManager.GetString("StrShadedWireframe", resourceCulture);
            }
        }
        
        public static string StrShadePlotColon {
            get {
                return ResourceManager.GetString("StrShadePlotColon", resourceCulture);
            }
        }
        
        public static string StrShape {
            get {
                return ResourceManager.GetString("StrShape", resourceCulture);
            }
        }
        
        public static string StrShapeColon {
            get {
                return ResourceManager.GetString("StrShapeColon", resourceCulture);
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
        
        public static string StrShareFile {
            get {
                return ResourceManager.GetString("StrShareFile", resourceCulture);
            }
        }
        
        public static string StrShareFileForColon {
            get {
                return ResourceManager.GetString("StrShareFileForColon", resourceCulture);
            }
        }
        
        public static string StrShareFileLinksColon {
            get {
                return ResourceManager.GetString("StrShareFileLinksColon", resourceCulture);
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
        
        public static string StrShareLinkEllipsis {
            get {
                return ResourceManager.GetString("StrShareLinkEllipsis", resourceCulture);
            }
        }
        
        public static string StrShareLinkToSelectedFile {
            get {
                return ResourceManager.GetString("StrShareLinkToSelectedFile", resourceCulture);
            }
        }
        
        public static string StrSharePointCheckinComments {
            get {
                return ResourceManager.GetString("StrSharePointCheckinComments", resourceCulture);
            }
        }
        
        public static string StrSharePointFileProperties {
            get {
                return ResourceManager.GetString("StrSharePointFileProperties", resourceCulture);
            }
        }
        
        public static string StrSharePointLimitedPersonMatchesFormat {
            get {
                return ResourceManager.GetString("StrSharePointLimitedPersonMatchesFormat", resourceCulture);
            }
        }
        
        public static string StrSharePointOpenFromWebBrowser {
            get {
                return ResourceManager.GetString("StrSharePointOpenFromWebBrowser", resourceCulture);
            }
        }
        
        public static string StrSharePointOptions {
            get {
                return ResourceManager.GetString("StrSharePointOptions", resourceCulture);
            }
        }
        
        public static string StrSharePointOptionsEllipsis {
            get {
                return ResourceManager.GetString("StrSharePointOptionsEllipsis", resourceCulture);
            }
        }
        
        public static string StrSharePointOverwrite {
            get {
                return ResourceManager.GetString("StrSharePointOverwrite", resourceCulture);
            }
        }
        
        public static string StrSharePointVersionHistory {
            get {
                return ResourceManager.GetString("StrSharePointVersionHistory", resourceCulture);
            }
        }
        
        public static string StrShareSettings {
            get {
                return ResourceManager.GetString("StrShareSettings", resourceCulture);
            }
        }
        
        public static string StrSheet {
            get {
                return ResourceManager.GetString("StrSheet", resourceCulture);
            }
        }
        
        public static string StrSheetLink {
            get {
                return ResourceManager.GetString("StrSheetLink", resourceCulture);
            }
        }
        
        public static string StrSheetName {
            get {
                return ResourceManager.GetString("StrSheetName", resourceCulture);
            }
        }
        
        public static string StrSheetNameAndSheetNumber {
            get {
                return ResourceManager.GetString("StrSheetNameAndSheetNumber", resourceCulture);
            }
        }
        
        public static string StrSheetNameOnly {
            get {
                return ResourceManager.GetString("StrSheetNameOnly", resourceCulture);
            }
        }
        
        public static string StrSheetNumber {
            get {
                return ResourceManager.GetString("StrSheetNumber", resourceCulture);
            }
        }
        
        public static string StrSheetNumberDeletedOrMoved {
            get {
                return ResourceManager.GetString("StrSheetNumberDeletedOrMoved", resourceCulture);
            }
        }
        
        public static string StrSheetNumberOnly {
            get {
                return ResourceManager.GetString("StrSheetNumberOnly", resourceCulture);
            }
        }
        
        public static string StrSheetNumberRevisionNumber {
            get {
                return ResourceManager.GetString("StrSheetNumberRevisionNumber", resourceCulture);
            }
        }
        
        public static string StrSheets {
            get {
                return ResourceManager.GetString("StrSheets", resourceCulture);
            }
        }
        
        public static string StrSheetTab {
            get {
                return ResourceManager.GetString("StrSheetTab", resourceCulture);
            }
        }
        
        public static string StrSheetType {
            get {
                return ResourceManager.GetString("StrSheetType", resourceCulture);
            }
        }
        
        public static string StrShift {
            get {
                return ResourceManager.GetString("StrShift", resourceCulture);
            }
        }
        
        public static string StrShortcut {
            get {
                return ResourceManager.GetString("StrShortcut", resourceCulture);
            }
        }
        
        public static string StrShortcutColon {
            get {
                return ResourceManager.GetString("StrShortcutColon", resourceCulture);
            }
        }
        
        public static string StrShortcutCtrl {
            get {
                return ResourceManager.GetString("StrShortcutCtrl", resourceCulture);
            }
        }
        
        public static string StrShortcutDescVu {
            get {
                return ResourceManager.GetString("StrShortcutDescVu", resourceCulture);
            }
        }
        
        public static string StrShortcuts {
            get {
                return ResourceManager.GetString("StrShortcuts", resourceCulture);
            }
        }
        
        public static string StrShow2D {
            get {
                return ResourceManager.GetString("StrShow2D", resourceCulture);
            }
        }
        
        public static string StrShow360 {
            get {
                return ResourceManager.GetString("StrShow360", resourceCulture);
            }
        }
        
        public static string StrShow3DHoverBar {
            get {
                return ResourceManager.GetString("StrShow3DHoverBar", resourceCulture);
            }
        }
        
        public static string StrShow3DModelTree {
            get {
                return ResourceManager.GetString("StrShow3DModelTree", resourceCulture);
            }
        }
        
        public static string StrShow3DOrientationAxis {
            get {
                return ResourceManager.GetString("StrShow3DOrientationAxis", resourceCulture);
            }
        }
        
        public static string StrShow3DRotationCenter {
            get {
                return ResourceManager.GetString("StrShow3DRotationCenter", resourceCulture);
            }
        }
        
        public static string StrShowAll {
            get {
                return ResourceManager.GetString("StrShowAll", resourceCulture);
            }
        }
        
        public static string StrShowAllBoxes {
            get {
                return ResourceManager.GetString("StrShowAllBoxes", resourceCulture);
            }
        }
        
        public static string StrShowAllLayers {
            get {
                return ResourceManager.GetString("StrShowAllLayers", resourceCulture);
            }
        }
        
        public static string StrShowAllPages {
            get {
                return ResourceManager.GetString("StrShowAllPages", resourceCulture);
            }
        }
        
        public static string StrShowAllParts {
            get {
                return ResourceManager.GetString("StrShowAllParts", resourceCulture);
            }
        }
        
        public static string StrShowAuthorAndDateInPopUps {
            get {
                return ResourceManager.GetString("StrShowAuthorAndDateInPopUps", resourceCulture);
            }
        }
        
        public static string StrShowBatchCompleteDialog {
            get {
                return ResourceManager.GetString("StrShowBatchCompleteDialog", resourceCulture);
            }
        }
        
        public static string StrShowBoundingBox {
            get {
                return ResourceManager.GetString("StrShowBoundingBox", resourceCulture);
            }
        }
        
        public static string StrShowCaption {
            get {
                return ResourceManager.GetString("StrShowCaption", resourceCulture);
            }
        }
        
        public static string StrShowCaptionLeaderLine {
            get {
                return ResourceManager.GetString("StrShowCaptionLeaderLine", resourceCulture);
            }
        }
        
        public static string StrShowCentroid {
            get {
                return ResourceManager.GetString("StrShowCentroid", resourceCulture);
            }
        }
        
        public static string StrShowCheckoutReview {
            get {
                return ResourceManager.GetString("StrShowCheckoutReview", resourceCulture);
            }
        }
        
        public static string StrShowCheckoutReviewEllipsis {
            get {
                return ResourceManager.GetString("StrShowCheckoutReviewEllipsis", resourceCulture);
            }
        }
        
        public static string StrShowClippedAsTransparent {
            get {
                return ResourceManager.GetString("StrShowClippedAsTransparent", resourceCulture);
            }
        }
        
        public static string StrShowColon {
            get {
                return ResourceManager.GetString("StrShowColon", resourceCulture);
            }
        }
        
        public static string StrShowColumnHeaders {
            get {
                return ResourceManager.GetString("StrShowColumnHeaders", resourceCulture);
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
        
        public static string StrShowDocumentProperties {
            get {
                return ResourceManager.GetString("StrShowDocumentProperties", resourceCulture);
            }
        }
        
        public static string StrShowDrawingProgressInTab {
            get {
                return ResourceManager.GetString("StrShowDrawingProgressInTab", resourceCulture);
            }
        }
        
        public static string StrShowEmptyColumns {
            get {
                return ResourceManager.GetString("StrShowEmptyColumns", resourceCulture);
            }
        }
        
        public static string StrShowExportLayers {
            get {
                return ResourceManager.GetString("StrShowExportLayers", resourceCulture);
            }
        }
        
        public static string StrShowFilename {
            get {
                return ResourceManager.GetString("StrShowFilename", resourceCulture);
            }
        }
        
        public static string StrShowFilePaths {
            get {
                return ResourceManager.GetString("StrShowFilePaths", resourceCulture);
            }
        }
        
        public static string StrShowFiles {
            get {
                return ResourceManager.GetString("StrShowFiles", resourceCulture);
            }
        }
        
        public static string StrShowHyperlinksMarkups {
            get {
                return ResourceManager.GetString("StrShowHyperlinksMarkups", resourceCulture);
            }
        }
        
        public static string StrShowInAllProfiles {
            get {
                return ResourceManager.GetString("StrShowInAllProfiles", resourceCulture);
            }
        }
    }
}
