namespace Mirilix.Core.Localization.Properties {
    public partial class Resources {
        
        public static string StrLinkInformation {
            get {
                return ResourceManager.GetString("StrLinkInformation", resourceCulture);
            }
        }
        
        public static string StrLinkIsToAnotherServer {
            get {
                return ResourceManager.GetString("StrLinkIsToAnotherServer", resourceCulture);
            }
        }
        
        public static string StrLinkOptions {
            get {
                return ResourceManager.GetString("StrLinkOptions", resourceCulture);
            }
        }
        
        public static string StrLinksConnected {
            get {
                return ResourceManager.GetString("StrLinksConnected", resourceCulture);
            }
        }
        
        public static string StrLinksSuspended {
            get {
                return ResourceManager.GetString("StrLinksSuspended", resourceCulture);
            }
        }
        
        public static string StrLinkTypeColon {
            get {
                return ResourceManager.GetString("StrLinkTypeColon", resourceCulture);
            }
        }
        
        public static string StrList {
            get {
                return ResourceManager.GetString("StrList", resourceCulture);
            }
        }
        
        public static string StrListAsTxt {
            get {
                return ResourceManager.GetString("StrListAsTxt", resourceCulture);
            }
        }
        
        public static string StrListBoxEditScript {
            get {
                return ResourceManager.GetString("StrListBoxEditScript", resourceCulture);
            }
        }
        
        public static string StrListOpenDocuments {
            get {
                return ResourceManager.GetString("StrListOpenDocuments", resourceCulture);
            }
        }
        
        public static string StrLiveLinkMenuTitle {
            get {
                return ResourceManager.GetString("StrLiveLinkMenuTitle", resourceCulture);
            }
        }
        
        public static string StrLoad {
            get {
                return ResourceManager.GetString("StrLoad", resourceCulture);
            }
        }
        
        public static string StrLoadBatch {
            get {
                return ResourceManager.GetString("StrLoadBatch", resourceCulture);
            }
        }
        
        public static string StrLoadBatchEllipsis {
            get {
                return ResourceManager.GetString("StrLoadBatchEllipsis", resourceCulture);
            }
        }
        
        public static string StrLoadConfig {
            get {
                return ResourceManager.GetString("StrLoadConfig", resourceCulture);
            }
        }
        
        public static string StrLoadEllipses {
            get {
                return ResourceManager.GetString("StrLoadEllipses", resourceCulture);
            }
        }
        
        public static string StrLoading {
            get {
                return ResourceManager.GetString("StrLoading", resourceCulture);
            }
        }
        
        public static string StrLoadingDocumentDot3X {
            get {
                return ResourceManager.GetString("StrLoadingDocumentDot3X", resourceCulture);
            }
        }
        
        public static string StrLoadingDocumentsForSigning {
            get {
                return ResourceManager.GetString("StrLoadingDocumentsForSigning", resourceCulture);
            }
        }
        
        public static string StrLoadingModel {
            get {
                return ResourceManager.GetString("StrLoadingModel", resourceCulture);
            }
        }
        
        public static string StrLoadingNoDots {
            get {
                return ResourceManager.GetString("StrLoadingNoDots", resourceCulture);
            }
        }
        
        public static string StrLoadingRecordDot3X {
            get {
                return ResourceManager.GetString("StrLoadingRecordDot3X", resourceCulture);
            }
        }
        
        public static string StrLoadMore {
            get {
                return ResourceManager.GetString("StrLoadMore", resourceCulture);
            }
        }
        
        public static string StrLoadSite {
            get {
                return ResourceManager.GetString("StrLoadSite", resourceCulture);
            }
        }
        
        public static string StrLoadXProfile {
            get {
                return ResourceManager.GetString("StrLoadXProfile", resourceCulture);
            }
        }
        
        public static string StrLocalDisk {
            get {
                return ResourceManager.GetString("StrLocalDisk", resourceCulture);
            }
        }
        
        public static string StrLocalFileCopyNotFound {
            get {
                return ResourceManager.GetString("StrLocalFileCopyNotFound", resourceCulture);
            }
        }
        
        public static string StrLocalFolderColon {
            get {
                return ResourceManager.GetString("StrLocalFolderColon", resourceCulture);
            }
        }
        
        public static string StrLocateFiles {
            get {
                return ResourceManager.GetString("StrLocateFiles", resourceCulture);
            }
        }
        
        public static string StrLocation {
            get {
                return ResourceManager.GetString("StrLocation", resourceCulture);
            }
        }
        
        public static string Strlocation_1 {
            get {
                return ResourceManager.GetString("Strlocation_1", resourceCulture);
            }
        }
        
        public static string StrLocationColon {
            get {
                return ResourceManager.GetString("StrLocationColon", resourceCulture);
            }
        }
        
        public static string StrLock {
            get {
                return ResourceManager.GetString("StrLock", resourceCulture);
            }
        }
        
        public static string StrLockColon {
            get {
                return ResourceManager.GetString("StrLockColon", resourceCulture);
            }
        }
        
        public static string StrLocked {
            get {
                return ResourceManager.GetString("StrLocked", resourceCulture);
            }
        }
        
        public static string StrLockedBy {
            get {
                return ResourceManager.GetString("StrLockedBy", resourceCulture);
            }
        }
        
        public static string StrLockedBy1 {
            get {
                return ResourceManager.GetString("StrLockedBy1", resourceCulture);
            }
        }
        
        public static string StrLockedByOtherUser {
            get {
                return ResourceManager.GetString("StrLockedByOtherUser", resourceCulture);
            }
        }
        
        public static string StrLockedBySession {
            get {
                return ResourceManager.GetString("StrLockedBySession", resourceCulture);
            }
        }
        
        public static string StrLockFileIsCorrupt {
            get {
                return ResourceManager.GetString("StrLockFileIsCorrupt", resourceCulture);
            }
        }
        
        public static string StrLockFileIsCorruptDelete {
            get {
                return ResourceManager.GetString("StrLockFileIsCorruptDelete", resourceCulture);
            }
        }
        
        public static string StrLockPanningInFitWidth {
            get {
                return ResourceManager.GetString("StrLockPanningInFitWidth", resourceCulture);
            }
        }
        
        public static string StrLog {
            get {
                return ResourceManager.GetString("StrLog", resourceCulture);
            }
        }
        
        public static string StrLogAmpEllipsis {
            get {
                return ResourceManager.GetString("StrLogAmpEllipsis", resourceCulture);
            }
        }
        
        public static string StrLogFolderColon {
            get {
                return ResourceManager.GetString("StrLogFolderColon", resourceCulture);
            }
        }
        
        public static string StrLoggedIn {
            get {
                return ResourceManager.GetString("StrLoggedIn", resourceCulture);
            }
        }
        
        public static string StrLoggedOut {
            get {
                return ResourceManager.GetString("StrLoggedOut", resourceCulture);
            }
        }
        
        public static string StrLogging {
            get {
                return ResourceManager.GetString("StrLogging", resourceCulture);
            }
        }
        
        public static string StrLogIn {
            get {
                return ResourceManager.GetString("StrLogIn", resourceCulture);
            }
        }
        
        public static string StrLogIn1 {
            get {
                return ResourceManager.GetString("StrLogIn1", resourceCulture);
            }
        }
        
        public static string StrLoginEllipsis {
            get {
                return ResourceManager.GetString("StrLoginEllipsis", resourceCulture);
            }
        }
        
        public static string StrLoginEmailColon {
            get {
                return ResourceManager.GetString("StrLoginEmailColon", resourceCulture);
            }
        }
        
        public static string StrLoginEmailColon1 {
            get {
                return ResourceManager.GetString("StrLoginEmailColon1", resourceCulture);
            }
        }
        
        public static string StrLoginNameColon {
            get {
                return ResourceManager.GetString("StrLoginNameColon", resourceCulture);
            }
        }
        
        public static string StrLoginToSeeTheNameDot3X {
            get {
                return ResourceManager.GetString("StrLoginToSeeTheNameDot3X", resourceCulture);
            }
        }
        
        public static string StrLoginToSharePoint {
            get {
                return ResourceManager.GetString("StrLoginToSharePoint", resourceCulture);
            }
        }
        
        public static string StrLoginWithExistingAccount {
            get {
                return ResourceManager.GetString("StrLoginWithExistingAccount", resourceCulture);
            }
        }
        
        public static string StrLogo {
            get {
                return ResourceManager.GetString("StrLogo", resourceCulture);
            }
        }
        
        public static string StrLogout {
            get {
                return ResourceManager.GetString("StrLogout", resourceCulture);
            }
        }
        
        public static string StrLoop {
            get {
                return ResourceManager.GetString("StrLoop", resourceCulture);
            }
        }
        
        public static string StrLoopAfterLastPage {
            get {
                return ResourceManager.GetString("StrLoopAfterLastPage", resourceCulture);
            }
        }
        
        public static string StrLostPassword {
            get {
                return ResourceManager.GetString("StrLostPassword", resourceCulture);
            }
        }
        
        public static string StrLostPasswordMessage {
            get {
                return ResourceManager.GetString("StrLostPasswordMessage", resourceCulture);
            }
        }
        
        public static string StrLow10 {
            get {
                return ResourceManager.GetString("StrLow10", resourceCulture);
            }
        }
        
        public static string StrLowResolution {
            get {
                return ResourceManager.GetString("StrLowResolution", resourceCulture);
            }
        }
        
        public static string StrLowResolution1 {
            get {
                return ResourceManager.GetString("StrLowResolution1", resourceCulture);
            }
        }
        
        public static string StrLs {
            get {
                return ResourceManager.GetString("StrLs", resourceCulture);
            }
        }
        
        public static string StrLt {
            get {
                return ResourceManager.GetString("StrLt", resourceCulture);
            }
        }
        
        public static string StrLuminosityColon {
            get {
                return ResourceManager.GetString("StrLuminosityColon", resourceCulture);
            }
        }
        
        public static string StrLuminositySaturationAndHue {
            get {
                return ResourceManager.GetString("StrLuminositySaturationAndHue", resourceCulture);
            }
        }
        
        public static string StrLuminosityValue {
            get {
                return ResourceManager.GetString("StrLuminosityValue", resourceCulture);
            }
        }
        
        public static string StrLZW {
            get {
                return ResourceManager.GetString("StrLZW", resourceCulture);
            }
        }
        
        public static string StrLZWCompressionUsed {
            get {
                return ResourceManager.GetString("StrLZWCompressionUsed", resourceCulture);
            }
        }
        
        public static string StrMagenta {
            get {
                return ResourceManager.GetString("StrMagenta", resourceCulture);
            }
        }
        
        public static string StrMagentaRed {
            get {
                return ResourceManager.GetString("StrMagentaRed", resourceCulture);
            }
        }
        
        public static string StrMagnificationColon {
            get {
                return ResourceManager.GetString("StrMagnificationColon", resourceCulture);
            }
        }
        
        public static string StrMain {
            get {
                return ResourceManager.GetString("StrMain", resourceCulture);
            }
        }
        
        public static string StrMaintainedCount {
            get {
                return ResourceManager.GetString("StrMaintainedCount", resourceCulture);
            }
        }
        
        public static string StrMaintainExisting {
            get {
                return ResourceManager.GetString("StrMaintainExisting", resourceCulture);
            }
        }
        
        public static string StrMaintainRevisions {
            get {
                return ResourceManager.GetString("StrMaintainRevisions", resourceCulture);
            }
        }
        
        public static string StrMajor {
            get {
                return ResourceManager.GetString("StrMajor", resourceCulture);
            }
        }
        
        public static string StrMakeAnnotation {
            get {
                return ResourceManager.GetString("StrMakeAnnotation", resourceCulture);
            }
        }
        
        public static string StrMakeAnnotationsFromMeasurements {
            get {
                return ResourceManager.GetString("StrMakeAnnotationsFromMeasurements", resourceCulture);
            }
        }
        
        public static string StrMakeASuggestion {
            get {
                return ResourceManager.GetString("StrMakeASuggestion", resourceCulture);
            }
        }
        
        public static string StrManage {
            get {
                return ResourceManager.GetString("StrManage", resourceCulture);
            }
        }
        
        public static string StrManageAppearances {
            get {
                return ResourceManager.GetString("StrManageAppearances", resourceCulture);
            }
        }
        
        public static string StrManageAppearancesEllipsis {
            get {
                return ResourceManager.GetString("StrManageAppearancesEllipsis", resourceCulture);
            }
        }
        
        public static string StrManageAutoCompleteList {
            get {
                return ResourceManager.GetString("StrManageAutoCompleteList", resourceCulture);
            }
        }
        
        public static string StrManageChoiceItem {
            get {
                return ResourceManager.GetString("StrManageChoiceItem", resourceCulture);
            }
        }
        
        public static string StrManageColumns {
            get {
                return ResourceManager.GetString("StrManageColumns", resourceCulture);
            }
        }
        
        public static string StrManageColumns1 {
            get {
                return ResourceManager.GetString("StrManageColumns1", resourceCulture);
            }
        }
        
        public static string StrManageDigitalIDs {
            get {
                return ResourceManager.GetString("StrManageDigitalIDs", resourceCulture);
            }
        }
        
        public static string StrManagedLocationColon {
            get {
                return ResourceManager.GetString("StrManagedLocationColon", resourceCulture);
            }
        }
        
        public static string StrManagedNetConfiguration {
            get {
                return ResourceManager.GetString("StrManagedNetConfiguration", resourceCulture);
            }
        }
        
        public static string StrManageDotDotDot {
            get {
                return ResourceManager.GetString("StrManageDotDotDot", resourceCulture);
            }
        }
        
        public static string StrManageDrawings {
            get {
                return ResourceManager.GetString("StrManageDrawings", resourceCulture);
            }
        }
        
        public static string StrManageEmailTemplates {
            get {
                return ResourceManager.GetString("StrManageEmailTemplates", resourceCulture);
            }
        }
        
        public static string StrManageEmailTemplates1 {
            get {
                return ResourceManager.GetString("StrManageEmailTemplates1", resourceCulture);
            }
        }
        
        public static string StrManageGroups {
            get {
                return ResourceManager.GetString("StrManageGroups", resourceCulture);
            }
        }
        
        public static string StrManageGroupsEllipsis {
            get {
                return ResourceManager.GetString("StrManageGroupsEllipsis", resourceCulture);
            }
        }
        
        public static string StrManageHatchPatternSets {
            get {
                return ResourceManager.GetString("StrManageHatchPatternSets", resourceCulture);
            }
        }
        
        public static string StrManageLineSets {
            get {
                return ResourceManager.GetString("StrManageLineSets", resourceCulture);
            }
        }
        
        public static string StrManageLinks {
            get {
                return ResourceManager.GetString("StrManageLinks", resourceCulture);
            }
        }
        
        public static string StrManageModelColumns {
            get {
                return ResourceManager.GetString("StrManageModelColumns", resourceCulture);
            }
        }
        
        public static string StrManageMultipleGlobalPageSetupsByUsingTheAddAndDelete {
            get {
                return ResourceManager.GetString("StrManageMultipleGlobalPageSetupsByUsingTheAddAndDelete", resourceCulture);
            }
        }
        
        public static string StrManageNotifications {
            get {
                return ResourceManager.GetString("StrManageNotifications", resourceCulture);
            }
        }
        
        public static string StrManagePagesEllipsis {
            get {
                return ResourceManager.GetString("StrManagePagesEllipsis", resourceCulture);
            }
        }
        
        public static string StrManageParticipants {
            get {
                return ResourceManager.GetString("StrManageParticipants", resourceCulture);
            }
        }
        
        public static string StrManagePermissions {
            get {
                return ResourceManager.GetString("StrManagePermissions", resourceCulture);
            }
        }
        
        public static string StrManagePermissionsColon {
            get {
                return ResourceManager.GetString("StrManagePermissionsColon", resourceCulture);
            }
        }
        
        public static string StrManageProfiles {
            get {
                return ResourceManager.GetString("StrManageProfiles", resourceCulture);
            }
        }
        
        public static string StrManageServers {
            get {
                return ResourceManager.GetString("StrManageServers", resourceCulture);
            }
        }
        
        public static string StrManageServersDot3X {
            get {
                return ResourceManager.GetString("StrManageServersDot3X", resourceCulture);
            }
        }
        
        public static string StrManageSharedLinks {
            get {
                return ResourceManager.GetString("StrManageSharedLinks", resourceCulture);
            }
        }
        
        public static string StrManageStates {
            get {
                return ResourceManager.GetString("StrManageStates", resourceCulture);
            }
        }
        
        public static string StrManageStatus {
            get {
                return ResourceManager.GetString("StrManageStatus", resourceCulture);
            }
        }
        
        public static string StrManageStructures {
            get {
                return ResourceManager.GetString("StrManageStructures", resourceCulture);
            }
        }
        
        public static string StrManageTemplatesEllipsis {
            get {
                return ResourceManager.GetString("StrManageTemplatesEllipsis", resourceCulture);
            }
        }
        
        public static string StrManageToolSets {
            get {
                return ResourceManager.GetString("StrManageToolSets", resourceCulture);
            }
        }
        
        public static string StrManageTrustedIdentities {
            get {
                return ResourceManager.GetString("StrManageTrustedIdentities", resourceCulture);
            }
        }
        
        public static string StrManageUserAccess {
            get {
                return ResourceManager.GetString("StrManageUserAccess", resourceCulture);
            }
        }
        
        public static string StrManageUserAccessColon {
            get {
                return ResourceManager.GetString("StrManageUserAccessColon", resourceCulture);
            }
        }
        
        public static string StrManageViews {
            get {
                return ResourceManager.GetString("StrManageViews", resourceCulture);
            }
        }
        
        public static string StrManual {
            get {
                return ResourceManager.GetString("StrManual", resourceCulture);
            }
        }
        
        public static string StrManualAlignInstructions {
            get {
                return ResourceManager.GetString("StrManualAlignInstructions", resourceCulture);
            }
        }
        
        public static string StrManualAlignmentColon {
            get {
                return ResourceManager.GetString("StrManualAlignmentColon", resourceCulture);
            }
        }
        
        public static string StrManualCompareInstructions {
            get {
                return ResourceManager.GetString("StrManualCompareInstructions", resourceCulture);
            }
        }
        
        public static string StrManualCorrelation {
            get {
                return ResourceManager.GetString("StrManualCorrelation", resourceCulture);
            }
        }
        
        public static string StrManualFeed {
            get {
                return ResourceManager.GetString("StrManualFeed", resourceCulture);
            }
        }
        
        public static string StrManualPlacement {
            get {
                return ResourceManager.GetString("StrManualPlacement", resourceCulture);
            }
        }
        
        public static string StrMarch {
            get {
                return ResourceManager.GetString("StrMarch", resourceCulture);
            }
        }
        
        public static string StrMarginColon {
            get {
                return ResourceManager.GetString("StrMarginColon", resourceCulture);
            }
        }
        
        public static string StrMargins {
            get {
                return ResourceManager.GetString("StrMargins", resourceCulture);
            }
        }
        
        public static string StrMargins1 {
            get {
                return ResourceManager.GetString("StrMargins1", resourceCulture);
            }
        }
        
        public static string StrMarginsInches {
            get {
                return ResourceManager.GetString("StrMarginsInches", resourceCulture);
            }
        }
        
        public static string StrMarkAsRead {
            get {
                return ResourceManager.GetString("StrMarkAsRead", resourceCulture);
            }
        }
        
        public static string StrMarkAsUnread {
            get {
                return ResourceManager.GetString("StrMarkAsUnread", resourceCulture);
            }
        }
        
        public static string StrMarkCheckedForRedaction {
            get {
                return ResourceManager.GetString("StrMarkCheckedForRedaction", resourceCulture);
            }
        }
        
        public static string StrMarkImageForRedaction {
            get {
                return ResourceManager.GetString("StrMarkImageForRedaction", resourceCulture);
            }
        }
        
        public static string StrMarkingUpSpellingMistakes {
            get {
                return ResourceManager.GetString("StrMarkingUpSpellingMistakes", resourceCulture);
            }
        }
        
        public static string StrMarkup {
            get {
                return ResourceManager.GetString("StrMarkup", resourceCulture);
            }
        }
        
        public static string StrMarkupAlert {
            get {
                return ResourceManager.GetString("StrMarkupAlert", resourceCulture);
            }
        }
        
        public static string StrMarkupAlertColon {
            get {
                return ResourceManager.GetString("StrMarkupAlertColon", resourceCulture);
            }
        }
        
        public static string StrMarkupAlertPermissionDenied {
            get {
                return ResourceManager.GetString("StrMarkupAlertPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrMarkupCaptureXofX {
            get {
                return ResourceManager.GetString("StrMarkupCaptureXofX", resourceCulture);
            }
        }
        
        public static string StrMarkupColon {
            get {
                return ResourceManager.GetString("StrMarkupColon", resourceCulture);
            }
        }
        
        public static string StrMarkupCommands {
            get {
                return ResourceManager.GetString("StrMarkupCommands", resourceCulture);
            }
        }
        
        public static string StrMarkupIndicators {
            get {
                return ResourceManager.GetString("StrMarkupIndicators", resourceCulture);
            }
        }
        
        public static string StrMarkupIndicatorSizeColon {
            get {
                return ResourceManager.GetString("StrMarkupIndicatorSizeColon", resourceCulture);
            }
        }
        
        public static string StrMarkupLayer {
            get {
                return ResourceManager.GetString("StrMarkupLayer", resourceCulture);
            }
        }
        
        public static string StrMarkupLegendProperties {
            get {
                return ResourceManager.GetString("StrMarkupLegendProperties", resourceCulture);
            }
        }
        
        public static string StrMarkupMode {
            get {
                return ResourceManager.GetString("StrMarkupMode", resourceCulture);
            }
        }
        
        public static string StrMarkupOnDeletedDocument {
            get {
                return ResourceManager.GetString("StrMarkupOnDeletedDocument", resourceCulture);
            }
        }
        
        public static string StrMarkupProperties {
            get {
                return ResourceManager.GetString("StrMarkupProperties", resourceCulture);
            }
        }
        
        public static string StrMarkups {
            get {
                return ResourceManager.GetString("StrMarkups", resourceCulture);
            }
        }
        
        public static string StrMarkupsAndFormFields {
            get {
                return ResourceManager.GetString("StrMarkupsAndFormFields", resourceCulture);
            }
        }
        
        public static string StrMarkupsAndTotals {
            get {
                return ResourceManager.GetString("StrMarkupsAndTotals", resourceCulture);
            }
        }
        
        public static string StrMarkupsColon {
            get {
                return ResourceManager.GetString("StrMarkupsColon", resourceCulture);
            }
        }
        
        public static string StrMarkupsFillInFormsAndDigitalSignatures {
            get {
                return ResourceManager.GetString("StrMarkupsFillInFormsAndDigitalSignatures", resourceCulture);
            }
        }
        
        public static string StrMarkupsFormsSignatures {
            get {
                return ResourceManager.GetString("StrMarkupsFormsSignatures", resourceCulture);
            }
        }
        
        public static string StrMarkupsOn3DContentCanNotBeflattened {
            get {
                return ResourceManager.GetString("StrMarkupsOn3DContentCanNotBeflattened", resourceCulture);
            }
        }
        
        public static string StrMarkupsOnly {
            get {
                return ResourceManager.GetString("StrMarkupsOnly", resourceCulture);
            }
        }
        
        public static string StrMarkupSpellingMistakes {
            get {
                return ResourceManager.GetString("StrMarkupSpellingMistakes", resourceCulture);
            }
        }
        
        public static string StrMarkupsTab {
            get {
                return ResourceManager.GetString("StrMarkupsTab", resourceCulture);
            }
        }
        
        public static string StrMarkupSummary {
            get {
                return ResourceManager.GetString("StrMarkupSummary", resourceCulture);
            }
        }
        
        public static string StrMarkupsWillBeLost {
            get {
                return ResourceManager.GetString("StrMarkupsWillBeLost", resourceCulture);
            }
        }
        
        public static string StrMarkupType {
            get {
                return ResourceManager.GetString("StrMarkupType", resourceCulture);
            }
        }
        
        public static string StrMarkupTypesColon {
            get {
                return ResourceManager.GetString("StrMarkupTypesColon", resourceCulture);
            }
        }
        
        public static string StrMarkupUploadPermissionDenied {
            get {
                return ResourceManager.GetString("StrMarkupUploadPermissionDenied", resourceCulture);
            }
        }
        
        public static string StrMarkupUploadPermissionDenied1 {
            get {
                return ResourceManager.GetString("StrMarkupUploadPermissionDenied1", resourceCulture);
            }
        }
        
        public static string StrMarkupUploadPermissionDeniedNoSave {
            get {
                return ResourceManager.GetString("StrMarkupUploadPermissionDeniedNoSave", resourceCulture);
            }
        }
        
        public static string StrMarkupView {
            get {
                return ResourceManager.GetString("StrMarkupView", resourceCulture);
            }
        }
        
        public static string StrMaskColon {
            get {
                return ResourceManager.GetString("StrMaskColon", resourceCulture);
            }
        }
        
        public static string StrMaskColor {
            get {
                return ResourceManager.GetString("StrMaskColor", resourceCulture);
            }
        }
        
        public static string StrMaskColorColon {
            get {
                return ResourceManager.GetString("StrMaskColorColon", resourceCulture);
            }
        }
        
        public static string StrMaskImages {
            get {
                return ResourceManager.GetString("StrMaskImages", resourceCulture);
            }
        }
        
        public static string StrMasterPasswordColon {
            get {
                return ResourceManager.GetString("StrMasterPasswordColon", resourceCulture);
            }
        }
        
        public static string StrMasterPasswordMustBeSetToChangePermissions {
            get {
                return ResourceManager.GetString("StrMasterPasswordMustBeSetToChangePermissions", resourceCulture);
            }
        }
        
        public static string StrMasterPasswordsDoNotMatch {
            get {
                return ResourceManager.GetString("StrMasterPasswordsDoNotMatch", resourceCulture);
            }
        }
        
        public static string StrMatch {
            get {
                return ResourceManager.GetString("StrMatch", resourceCulture);
            }
        }
        
        public static string StrMatchAmp {
            get {
                return ResourceManager.GetString("StrMatchAmp", resourceCulture);
            }
        }
        
        public static string StrMatchCase {
            get {
                return ResourceManager.GetString("StrMatchCase", resourceCulture);
            }
        }
        
        public static string StrMatchedPages {
            get {
                return ResourceManager.GetString("StrMatchedPages", resourceCulture);
            }
        }
        
        public static string StrMatchFieldColon {
            get {
                return ResourceManager.GetString("StrMatchFieldColon", resourceCulture);
            }
        }
        
        public static string StrMatchFilterColon {
            get {
                return ResourceManager.GetString("StrMatchFilterColon", resourceCulture);
            }
        }
        
        public static string StrMatchingPages {
            get {
                return ResourceManager.GetString("StrMatchingPages", resourceCulture);
            }
        }
        
        public static string StrMatchPages {
            get {
                return ResourceManager.GetString("StrMatchPages", resourceCulture);
            }
        }
        
        public static string StrMatchPagesByColon {
            get {
                return ResourceManager.GetString("StrMatchPagesByColon", resourceCulture);
            }
        }
        
        public static string StrMatchWholeWord {
            get {
                return ResourceManager.GetString("StrMatchWholeWord", resourceCulture);
            }
        }
        
        public static string StrMaxColon {
            get {
                return ResourceManager.GetString("StrMaxColon", resourceCulture);
            }
        }
        
        public static string StrMaxDPI {
            get {
                return ResourceManager.GetString("StrMaxDPI", resourceCulture);
            }
        }
        
        public static string StrMaximize {
            get {
                return ResourceManager.GetString("StrMaximize", resourceCulture);
            }
        }
        
        public static string StrMaximizeRestore {
            get {
                return ResourceManager.GetString("StrMaximizeRestore", resourceCulture);
            }
        }
        
        public static string StrMaximum {
            get {
                return ResourceManager.GetString("StrMaximum", resourceCulture);
            }
        }
        
        public static string StrMaximum1 {
            get {
                return ResourceManager.GetString("StrMaximum1", resourceCulture);
            }
        }
        
        public static string StrMaximumColon {
            get {
                return ResourceManager.GetString("StrMaximumColon", resourceCulture);
            }
        }
        
        public static string StrMaximumFrameRateColon {
            get {
                return ResourceManager.GetString("StrMaximumFrameRateColon", resourceCulture);
            }
        }
        
        public static string StrMaximumPrintDPIColon {
            get {
                return ResourceManager.GetString("StrMaximumPrintDPIColon", resourceCulture);
            }
        }
        
        public static string StrMaximumRecents {
            get {
                return ResourceManager.GetString("StrMaximumRecents", resourceCulture);
            }
        }
        
        public static string StrMaximumZoomColon {
            get {
                return ResourceManager.GetString("StrMaximumZoomColon", resourceCulture);
            }
        }
        
        public static string StrMaxVectorSize {
            get {
                return ResourceManager.GetString("StrMaxVectorSize", resourceCulture);
            }
        }
        
        public static string StrMay {
            get {
                return ResourceManager.GetString("StrMay", resourceCulture);
            }
        }
        
        public static string StrMayOverwrite {
            get {
                return ResourceManager.GetString("StrMayOverwrite", resourceCulture);
            }
        }
        
        public static string StrMB {
            get {
                return ResourceManager.GetString("StrMB", resourceCulture);
            }
        }
        
        public static string StrMd {
            get {
                return ResourceManager.GetString("StrMd", resourceCulture);
            }
        }
        
        public static string StrMd2 {
            get {
                return ResourceManager.GetString("StrMd2", resourceCulture);
            }
        }
        
        public static string StrMdyy {
            get {
                return ResourceManager.GetString("StrMdyy", resourceCulture);
            }
        }
        
        public static string StrMdyy2 {
            get {
                return ResourceManager.GetString("StrMdyy2", resourceCulture);
            }
        }
        
        public static string StrMdyyHHMM {
            get {
                return ResourceManager.GetString("StrMdyyHHMM", resourceCulture);
            }
        }
        
        public static string StrMdyyHMMTt {
            get {
                return ResourceManager.GetString("StrMdyyHMMTt", resourceCulture);
            }
        }
        
        public static string StrMdyyyy {
            get {
                return ResourceManager.GetString("StrMdyyyy", resourceCulture);
            }
        }
        
        public static string StrMdyyyy2 {
            get {
                return ResourceManager.GetString("StrMdyyyy2", resourceCulture);
            }
        }
        
        public static string StrMdyyyyHHMM {
            get {
                return ResourceManager.GetString("StrMdyyyyHHMM", resourceCulture);
            }
        }
        
        public static string StrMdyyyyHMMTt {
            get {
                return ResourceManager.GetString("StrMdyyyyHMMTt", resourceCulture);
            }
        }
        
        public static string StrMeasure {
            get {
                return ResourceManager.GetString("StrMeasure", resourceCulture);
            }
        }
        
        public static string StrMeasureAngleMsg {
            get {
                return ResourceManager.GetString("StrMeasureAngleMsg", resourceCulture);
            }
        }
        
        public static string StrMeasureAreaFormatDefault {
            get {
                return ResourceManager.GetString("StrMeasureAreaFormatDefault", resourceCulture);
            }
        }
        
        public static string StrMeasureAreaFormatFeet {
            get {
                return ResourceManager.GetString("StrMeasureAreaFormatFeet", resourceCulture);
            }
        }
        
        public static string StrMeasureAreaMsg {
            get {
                return ResourceManager.GetString("StrMeasureAreaMsg", resourceCulture);
            }
        }
        
        public static string StrMeasured {
            get {
                return ResourceManager.GetString("StrMeasured", resourceCulture);
            }
        }
        
        public static string StrMeasuredDistanceColon {
            get {
                return ResourceManager.GetString("StrMeasuredDistanceColon", resourceCulture);
            }
        }
        
        public static string StrMeasuredDistanceError {
            get {
                return ResourceManager.GetString("StrMeasuredDistanceError", resourceCulture);
            }
        }
        
        public static string StrMeasuredTemplate {
            get {
                return ResourceManager.GetString("StrMeasuredTemplate", resourceCulture);
            }
        }
        
        public static string StrMeasureLengthMsg {
            get {
                return ResourceManager.GetString("StrMeasureLengthMsg", resourceCulture);
            }
        }
        
        public static string StrMeasurement {
            get {
                return ResourceManager.GetString("StrMeasurement", resourceCulture);
            }
        }
        
        public static string StrMeasurementProperties {
            get {
                return ResourceManager.GetString("StrMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrMeasurements {
            get {
                return ResourceManager.GetString("StrMeasurements", resourceCulture);
            }
        }
        
        public static string StrMeasurePerimeterMsg {
            get {
                return ResourceManager.GetString("StrMeasurePerimeterMsg", resourceCulture);
            }
        }
        
        public static string StrMeasureRadiusMsg {
            get {
                return ResourceManager.GetString("StrMeasureRadiusMsg", resourceCulture);
            }
        }
    }
}
