namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string StrVerify {
            get {
                return ResourceManager.GetString("StrVerify", resourceCulture);
            }
        }
        
        public static string StrVerifyingAllSignaturesEllipsis {
            get {
                return ResourceManager.GetString("StrVerifyingAllSignaturesEllipsis", resourceCulture);
            }
        }
        
        public static string StrVerifyingDot3X {
            get {
                return ResourceManager.GetString("StrVerifyingDot3X", resourceCulture);
            }
        }
        
        public static string StrVerifyingLinkDestinations {
            get {
                return ResourceManager.GetString("StrVerifyingLinkDestinations", resourceCulture);
            }
        }
        
        public static string StrVerifyingThatDocumentsCanBeSavedToDestination {
            get {
                return ResourceManager.GetString("StrVerifyingThatDocumentsCanBeSavedToDestination", resourceCulture);
            }
        }
        
        public static string StrVerifyPasswordColon {
            get {
                return ResourceManager.GetString("StrVerifyPasswordColon", resourceCulture);
            }
        }
        
        public static string StrVersion {
            get {
                return ResourceManager.GetString("StrVersion", resourceCulture);
            }
        }
        
        public static string StrVersion100 {
            get {
                return ResourceManager.GetString("StrVersion100", resourceCulture);
            }
        }
        
        public static string StrVersionColon {
            get {
                return ResourceManager.GetString("StrVersionColon", resourceCulture);
            }
        }
        
        public static string StrVersionHistory {
            get {
                return ResourceManager.GetString("StrVersionHistory", resourceCulture);
            }
        }
        
        public static string StrVersions {
            get {
                return ResourceManager.GetString("StrVersions", resourceCulture);
            }
        }
        
        public static string StrVerticalReverse {
            get {
                return ResourceManager.GetString("StrVerticalReverse", resourceCulture);
            }
        }
        
        public static string StrVerticalReversed {
            get {
                return ResourceManager.GetString("StrVerticalReversed", resourceCulture);
            }
        }
        
        public static string StrVertices {
            get {
                return ResourceManager.GetString("StrVertices", resourceCulture);
            }
        }
        
        public static string StrVideo {
            get {
                return ResourceManager.GetString("StrVideo", resourceCulture);
            }
        }
        
        public static string StrVideoResolutionColon {
            get {
                return ResourceManager.GetString("StrVideoResolutionColon", resourceCulture);
            }
        }
        
        public static string StrView {
            get {
                return ResourceManager.GetString("StrView", resourceCulture);
            }
        }
        
        public static string StrViewColon {
            get {
                return ResourceManager.GetString("StrViewColon", resourceCulture);
            }
        }
        
        public static string StrViewEllipsis {
            get {
                return ResourceManager.GetString("StrViewEllipsis", resourceCulture);
            }
        }
        
        public static string StrViewLinksInBlue {
            get {
                return ResourceManager.GetString("StrViewLinksInBlue", resourceCulture);
            }
        }
        
        public static string StrViewLogAmp {
            get {
                return ResourceManager.GetString("StrViewLogAmp", resourceCulture);
            }
        }
        
        public static string StrViewLogFolder {
            get {
                return ResourceManager.GetString("StrViewLogFolder", resourceCulture);
            }
        }
        
        public static string StrViewMode {
            get {
                return ResourceManager.GetString("StrViewMode", resourceCulture);
            }
        }
        
        public static string StrViewModeMessage {
            get {
                return ResourceManager.GetString("StrViewModeMessage", resourceCulture);
            }
        }
        
        public static string StrViewNameColon {
            get {
                return ResourceManager.GetString("StrViewNameColon", resourceCulture);
            }
        }
        
        public static string StrViewOnly {
            get {
                return ResourceManager.GetString("StrViewOnly", resourceCulture);
            }
        }
        
        public static string StrViewOptions {
            get {
                return ResourceManager.GetString("StrViewOptions", resourceCulture);
            }
        }
        
        public static string StrViewport {
            get {
                return ResourceManager.GetString("StrViewport", resourceCulture);
            }
        }
        
        public static string StrViewportColon {
            get {
                return ResourceManager.GetString("StrViewportColon", resourceCulture);
            }
        }
        
        public static string StrViewports {
            get {
                return ResourceManager.GetString("StrViewports", resourceCulture);
            }
        }
        
        public static string StrViewportScaleIsProtected {
            get {
                return ResourceManager.GetString("StrViewportScaleIsProtected", resourceCulture);
            }
        }
        
        public static string StrViewportWarning {
            get {
                return ResourceManager.GetString("StrViewportWarning", resourceCulture);
            }
        }
        
        public static string StrViewProperties {
            get {
                return ResourceManager.GetString("StrViewProperties", resourceCulture);
            }
        }
        
        public static string StrViewRevuMacEULA {
            get {
                return ResourceManager.GetString("StrViewRevuMacEULA", resourceCulture);
            }
        }
        
        public static string StrViews {
            get {
                return ResourceManager.GetString("StrViews", resourceCulture);
            }
        }
        
        public static string StrViewsColon {
            get {
                return ResourceManager.GetString("StrViewsColon", resourceCulture);
            }
        }
        
        public static string StrViewsFromFile {
            get {
                return ResourceManager.GetString("StrViewsFromFile", resourceCulture);
            }
        }
        
        public static string StrViewSheetSet {
            get {
                return ResourceManager.GetString("StrViewSheetSet", resourceCulture);
            }
        }
        
        public static string StrViewSource {
            get {
                return ResourceManager.GetString("StrViewSource", resourceCulture);
            }
        }
        
        public static string StrViewTab {
            get {
                return ResourceManager.GetString("StrViewTab", resourceCulture);
            }
        }
        
        public static string StrViewTransition {
            get {
                return ResourceManager.GetString("StrViewTransition", resourceCulture);
            }
        }
        
        public static string StrViewTransitionsColon {
            get {
                return ResourceManager.GetString("StrViewTransitionsColon", resourceCulture);
            }
        }
        
        public static string StrViolet {
            get {
                return ResourceManager.GetString("StrViolet", resourceCulture);
            }
        }
        
        public static string StrVioletMagenta {
            get {
                return ResourceManager.GetString("StrVioletMagenta", resourceCulture);
            }
        }
        
        public static string StrVisible {
            get {
                return ResourceManager.GetString("StrVisible", resourceCulture);
            }
        }
        
        public static string StrVisibleButDoesntPrint {
            get {
                return ResourceManager.GetString("StrVisibleButDoesntPrint", resourceCulture);
            }
        }
        
        public static string StrVisibleColon {
            get {
                return ResourceManager.GetString("StrVisibleColon", resourceCulture);
            }
        }
        
        public static string StrVisual {
            get {
                return ResourceManager.GetString("StrVisual", resourceCulture);
            }
        }
        
        public static string StrVolume {
            get {
                return ResourceManager.GetString("StrVolume", resourceCulture);
            }
        }
        
        public static string StrVolumeColon {
            get {
                return ResourceManager.GetString("StrVolumeColon", resourceCulture);
            }
        }
        
        public static string StrVolumeMeasurement {
            get {
                return ResourceManager.GetString("StrVolumeMeasurement", resourceCulture);
            }
        }
        
        public static string StrVolumeMeasurementProperties {
            get {
                return ResourceManager.GetString("StrVolumeMeasurementProperties", resourceCulture);
            }
        }
        
        public static string StrVolumeUnit {
            get {
                return ResourceManager.GetString("StrVolumeUnit", resourceCulture);
            }
        }
        
        public static string StrWaitForCompletion {
            get {
                return ResourceManager.GetString("StrWaitForCompletion", resourceCulture);
            }
        }
        
        public static string StrWaiting {
            get {
                return ResourceManager.GetString("StrWaiting", resourceCulture);
            }
        }
        
        public static string StrWaitingDownload {
            get {
                return ResourceManager.GetString("StrWaitingDownload", resourceCulture);
            }
        }
        
        public static string StrWaitingForAnnotationsToLoadDot3X {
            get {
                return ResourceManager.GetString("StrWaitingForAnnotationsToLoadDot3X", resourceCulture);
            }
        }
        
        public static string StrWaitingForDocumentDot3X {
            get {
                return ResourceManager.GetString("StrWaitingForDocumentDot3X", resourceCulture);
            }
        }
        
        public static string StrWaitingForDocumentToOpenDot3X {
            get {
                return ResourceManager.GetString("StrWaitingForDocumentToOpenDot3X", resourceCulture);
            }
        }
        
        public static string StrWaitingUpload {
            get {
                return ResourceManager.GetString("StrWaitingUpload", resourceCulture);
            }
        }
        
        public static string StrWalk {
            get {
                return ResourceManager.GetString("StrWalk", resourceCulture);
            }
        }
        
        public static string StrWallArea {
            get {
                return ResourceManager.GetString("StrWallArea", resourceCulture);
            }
        }
        
        public static string StrWarmingUp {
            get {
                return ResourceManager.GetString("StrWarmingUp", resourceCulture);
            }
        }
        
        public static string StrWarnDeletedSessionDoucmentHasBeenModified {
            get {
                return ResourceManager.GetString("StrWarnDeletedSessionDoucmentHasBeenModified", resourceCulture);
            }
        }
        
        public static string strWarning {
            get {
                return ResourceManager.GetString("strWarning", resourceCulture);
            }
        }
        
        public static string StrWarningBookmarkInvalidCharactersSubstituted {
            get {
                return ResourceManager.GetString("StrWarningBookmarkInvalidCharactersSubstituted", resourceCulture);
            }
        }
        
        public static string StrWarningColorProcessingTransparent {
            get {
                return ResourceManager.GetString("StrWarningColorProcessingTransparent", resourceCulture);
            }
        }
        
        public static string StrWarningPageLabelInvalidCharactersSubstituted {
            get {
                return ResourceManager.GetString("StrWarningPageLabelInvalidCharactersSubstituted", resourceCulture);
            }
        }
        
        public static string StrWarningPleaseUpdateRevu {
            get {
                return ResourceManager.GetString("StrWarningPleaseUpdateRevu", resourceCulture);
            }
        }
        
        public static string StrWarningRevertMsg {
            get {
                return ResourceManager.GetString("StrWarningRevertMsg", resourceCulture);
            }
        }
        
        public static string StrWarningRevertTitle {
            get {
                return ResourceManager.GetString("StrWarningRevertTitle", resourceCulture);
            }
        }
        
        public static string StrWarningTheFollowingDocumentsAreOpenAndMayHave {
            get {
                return ResourceManager.GetString("StrWarningTheFollowingDocumentsAreOpenAndMayHave", resourceCulture);
            }
        }
        
        public static string StrWarnModificationsWillBeLost {
            get {
                return ResourceManager.GetString("StrWarnModificationsWillBeLost", resourceCulture);
            }
        }
        
        public static string StrWarnOverwriteChanges {
            get {
                return ResourceManager.GetString("StrWarnOverwriteChanges", resourceCulture);
            }
        }
        
        public static string StrWarnRecentHistoryLost {
            get {
                return ResourceManager.GetString("StrWarnRecentHistoryLost", resourceCulture);
            }
        }
        
        public static string StrWarnRenamingCalculationField {
            get {
                return ResourceManager.GetString("StrWarnRenamingCalculationField", resourceCulture);
            }
        }
        
        public static string StrWarnRequestNotSupportedOffline {
            get {
                return ResourceManager.GetString("StrWarnRequestNotSupportedOffline", resourceCulture);
            }
        }
        
        public static string StrWarnStaplerWizardOverwrite {
            get {
                return ResourceManager.GetString("StrWarnStaplerWizardOverwrite", resourceCulture);
            }
        }
        
        public static string StrWarnSubscriptionExpiration {
            get {
                return ResourceManager.GetString("StrWarnSubscriptionExpiration", resourceCulture);
            }
        }
        
        public static string StrWarnSubscriptionExpirationOneDay {
            get {
                return ResourceManager.GetString("StrWarnSubscriptionExpirationOneDay", resourceCulture);
            }
        }
        
        public static string StrWarnTrialExpiration {
            get {
                return ResourceManager.GetString("StrWarnTrialExpiration", resourceCulture);
            }
        }
        
        public static string StrWarnTrialExpirationOneDay {
            get {
                return ResourceManager.GetString("StrWarnTrialExpirationOneDay", resourceCulture);
            }
        }
        
        public static string StrWarnXIsPDFAAndWasUnlocked {
            get {
                return ResourceManager.GetString("StrWarnXIsPDFAAndWasUnlocked", resourceCulture);
            }
        }
        
        public static string StrWasIssued {
            get {
                return ResourceManager.GetString("StrWasIssued", resourceCulture);
            }
        }
        
        public static string StrWaterMark {
            get {
                return ResourceManager.GetString("StrWaterMark", resourceCulture);
            }
        }
        
        public static string StrWeave {
            get {
                return ResourceManager.GetString("StrWeave", resourceCulture);
            }
        }
        
        public static string StrWeb {
            get {
                return ResourceManager.GetString("StrWeb", resourceCulture);
            }
        }
        
        public static string StrWebBrowser {
            get {
                return ResourceManager.GetString("StrWebBrowser", resourceCulture);
            }
        }
        
        public static string StrWebFavorites {
            get {
                return ResourceManager.GetString("StrWebFavorites", resourceCulture);
            }
        }
        
        public static string StrWebLink {
            get {
                return ResourceManager.GetString("StrWebLink", resourceCulture);
            }
        }
        
        public static string StrWebLoginAuthentication {
            get {
                return ResourceManager.GetString("StrWebLoginAuthentication", resourceCulture);
            }
        }
        
        public static string StrWednesday {
            get {
                return ResourceManager.GetString("StrWednesday", resourceCulture);
            }
        }
        
        public static string StrWelcome {
            get {
                return ResourceManager.GetString("StrWelcome", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileAdvnacedDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileAdvnacedDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileConstructionDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileConstructionDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileDesignReviewDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileDesignReviewDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileOfficeDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileOfficeDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileOilAndGasDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileOilAndGasDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileSimpleDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileSimpleDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileTabletDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTabletDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeProfileTakeoffDescription {
            get {
                return ResourceManager.GetString("StrWelcomeProfileTakeoffDescription", resourceCulture);
            }
        }
        
        public static string StrWelcomeToMirilixStudio {
            get {
                return ResourceManager.GetString("StrWelcomeToMirilixStudio", resourceCulture);
            }
        }
        
        public static string StrWelcomeToRevu {
            get {
                return ResourceManager.GetString("StrWelcomeToRevu", resourceCulture);
            }
        }
        
        public static string StrWeveRequestedAccessFromHost {
            get {
                return ResourceManager.GetString("StrWeveRequestedAccessFromHost", resourceCulture);
            }
        }
        
        public static string StrWeWillIncludeProjectInformation {
            get {
                return ResourceManager.GetString("StrWeWillIncludeProjectInformation", resourceCulture);
            }
        }
        
        public static string StrWeWillIncludeSessionInformation {
            get {
                return ResourceManager.GetString("StrWeWillIncludeSessionInformation", resourceCulture);
            }
        }
        
        public static string StrWhatsNew {
            get {
                return ResourceManager.GetString("StrWhatsNew", resourceCulture);
            }
        }
        
        public static string StrWhatToPlot {
            get {
                return ResourceManager.GetString("StrWhatToPlot", resourceCulture);
            }
        }
        
        public static string StrWhatToPlot1 {
            get {
                return ResourceManager.GetString("StrWhatToPlot1", resourceCulture);
            }
        }
        
        public static string StrWhatToPlotColon {
            get {
                return ResourceManager.GetString("StrWhatToPlotColon", resourceCulture);
            }
        }
        
        public static string StrWhatToPrint {
            get {
                return ResourceManager.GetString("StrWhatToPrint", resourceCulture);
            }
        }
        
        public static string StrWhatWillBeReplacedColon {
            get {
                return ResourceManager.GetString("StrWhatWillBeReplacedColon", resourceCulture);
            }
        }
        
        public static string StrWhenTheCategoriesModeIsSetAutoNewlyAddedFilesAre {
            get {
                return ResourceManager.GetString("StrWhenTheCategoriesModeIsSetAutoNewlyAddedFilesAre", resourceCulture);
            }
        }
        
        public static string StrWhenTheListBoxSelectionChangesColon {
            get {
                return ResourceManager.GetString("StrWhenTheListBoxSelectionChangesColon", resourceCulture);
            }
        }
        
        public static string StrWhenToScaleColon {
            get {
                return ResourceManager.GetString("StrWhenToScaleColon", resourceCulture);
            }
        }
        
        public static string StrWhite {
            get {
                return ResourceManager.GetString("StrWhite", resourceCulture);
            }
        }
        
        public static string StrWholeWordsOnly {
            get {
                return ResourceManager.GetString("StrWholeWordsOnly", resourceCulture);
            }
        }
        
        public static string StrWidth {
            get {
                return ResourceManager.GetString("StrWidth", resourceCulture);
            }
        }
        
        public static string StrWidthColon {
            get {
                return ResourceManager.GetString("StrWidthColon", resourceCulture);
            }
        }
        
        public static string StrWidthXHeight {
            get {
                return ResourceManager.GetString("StrWidthXHeight", resourceCulture);
            }
        }
        
        public static string StrWikipediaLink {
            get {
                return ResourceManager.GetString("StrWikipediaLink", resourceCulture);
            }
        }
        
        public static string StrWildcard {
            get {
                return ResourceManager.GetString("StrWildcard", resourceCulture);
            }
        }
        
        public static string StrWildcardFilterColon {
            get {
                return ResourceManager.GetString("StrWildcardFilterColon", resourceCulture);
            }
        }
        
        public static string StrWildcardHelp {
            get {
                return ResourceManager.GetString("StrWildcardHelp", resourceCulture);
            }
        }
        
        public static string StrWildcardSyntax {
            get {
                return ResourceManager.GetString("StrWildcardSyntax", resourceCulture);
            }
        }
        
        public static string StrWildcardSyntaxColon {
            get {
                return ResourceManager.GetString("StrWildcardSyntaxColon", resourceCulture);
            }
        }
        
        public static string StrWindow {
            get {
                return ResourceManager.GetString("StrWindow", resourceCulture);
            }
        }
        
        public static string StrWindowOptions {
            get {
                return ResourceManager.GetString("StrWindowOptions", resourceCulture);
            }
        }
        
        public static string StrWindowsCertificateStore {
            get {
                return ResourceManager.GetString("StrWindowsCertificateStore", resourceCulture);
            }
        }
        
        public static string StrWindowsDomain {
            get {
                return ResourceManager.GetString("StrWindowsDomain", resourceCulture);
            }
        }
        
        public static string StrWindowsOptionalFeatures {
            get {
                return ResourceManager.GetString("StrWindowsOptionalFeatures", resourceCulture);
            }
        }
        
        public static string StrWinTenSetDefaultViewer {
            get {
                return ResourceManager.GetString("StrWinTenSetDefaultViewer", resourceCulture);
            }
        }
        
        public static string StrWipe {
            get {
                return ResourceManager.GetString("StrWipe", resourceCulture);
            }
        }
        
        public static string StrWireframe {
            get {
                return ResourceManager.GetString("StrWireframe", resourceCulture);
            }
        }
        
        public static string StrWizard {
            get {
                return ResourceManager.GetString("StrWizard", resourceCulture);
            }
        }
        
        public static string StrWord {
            get {
                return ResourceManager.GetString("StrWord", resourceCulture);
            }
        }
        
        public static string StrWordBookmarks {
            get {
                return ResourceManager.GetString("StrWordBookmarks", resourceCulture);
            }
        }
        
        public static string StrWordDocumentEllipsis {
            get {
                return ResourceManager.GetString("StrWordDocumentEllipsis", resourceCulture);
            }
        }
        
        public static string StrWordDocumentFilter {
            get {
                return ResourceManager.GetString("StrWordDocumentFilter", resourceCulture);
            }
        }
        
        public static string StrWordHeadersAdd {
            get {
                return ResourceManager.GetString("StrWordHeadersAdd", resourceCulture);
            }
        }
        
        public static string StrWordHeadersRemove {
            get {
                return ResourceManager.GetString("StrWordHeadersRemove", resourceCulture);
            }
        }
        
        public static string StrWordHeadersRetain {
            get {
                return ResourceManager.GetString("StrWordHeadersRetain", resourceCulture);
            }
        }
        
        public static string StrWordReconstructionContinuous {
            get {
                return ResourceManager.GetString("StrWordReconstructionContinuous", resourceCulture);
            }
        }
        
        public static string StrWordReconstructionExact {
            get {
                return ResourceManager.GetString("StrWordReconstructionExact", resourceCulture);
            }
        }
        
        public static string StrWordReconstructionFlowing {
            get {
                return ResourceManager.GetString("StrWordReconstructionFlowing", resourceCulture);
            }
        }
        
        public static string StrWordSec {
            get {
                return ResourceManager.GetString("StrWordSec", resourceCulture);
            }
        }
        
        public static string StrWordSpacingColon {
            get {
                return ResourceManager.GetString("StrWordSpacingColon", resourceCulture);
            }
        }
        
        public static string StrWordTemplateFilter {
            get {
                return ResourceManager.GetString("StrWordTemplateFilter", resourceCulture);
            }
        }
        
        public static string StrWorkbookSettings {
            get {
                return ResourceManager.GetString("StrWorkbookSettings", resourceCulture);
            }
        }
        
        public static string StrWorkbookSettingsColon {
            get {
                return ResourceManager.GetString("StrWorkbookSettingsColon", resourceCulture);
            }
        }
        
        public static string StrWorkflows {
            get {
                return ResourceManager.GetString("StrWorkflows", resourceCulture);
            }
        }
        
        public static string StrWorkflowWizard {
            get {
                return ResourceManager.GetString("StrWorkflowWizard", resourceCulture);
            }
        }
        
        public static string StrWorkflowWizardDescription {
            get {
                return ResourceManager.GetString("StrWorkflowWizardDescription", resourceCulture);
            }
        }
        
        public static string StrWorkOffline {
            get {
                return ResourceManager.GetString("StrWorkOffline", resourceCulture);
            }
        }
        
        public static string StrWorkOnline {
            get {
                return ResourceManager.GetString("StrWorkOnline", resourceCulture);
            }
        }
        
        public static string StrWorkPack {
            get {
                return ResourceManager.GetString("StrWorkPack", resourceCulture);
            }
        }
        
        public static string StrWorksheet {
            get {
                return ResourceManager.GetString("StrWorksheet", resourceCulture);
            }
        }
        
        public static string StrWorksheetForEachPage {
            get {
                return ResourceManager.GetString("StrWorksheetForEachPage", resourceCulture);
            }
        }
        
        public static string StrWorksheetPerPage {
            get {
                return ResourceManager.GetString("StrWorksheetPerPage", resourceCulture);
            }
        }
        
        public static string StrWorksheetScale {
            get {
                return ResourceManager.GetString("StrWorksheetScale", resourceCulture);
            }
        }
        
        public static string StrWorksheetScale1 {
            get {
                return ResourceManager.GetString("StrWorksheetScale1", resourceCulture);
            }
        }
        
        public static string StrWouldYouLikeRecoverChanges {
            get {
                return ResourceManager.GetString("StrWouldYouLikeRecoverChanges", resourceCulture);
            }
        }
        
        public static string StrWouldYouLikeToContinue {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToContinue", resourceCulture);
            }
        }
        
        public static string StrWouldYouLikeToDeleteEmailTemplate {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToDeleteEmailTemplate", resourceCulture);
            }
        }
        
        public static string StrWouldYouLikeToOverwriteExistingFile {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToOverwriteExistingFile", resourceCulture);
            }
        }
        
        public static string StrWouldYouLikeToSave {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToSave", resourceCulture);
            }
        }
        
        public static string StrWouldYouLiketoSaveChanges {
            get {
                return ResourceManager.GetString("StrWouldYouLiketoSaveChanges", resourceCulture);
            }
        }
        
        public static string StrWouldYouLikeToWorkOffline {
            get {
                return ResourceManager.GetString("StrWouldYouLikeToWorkOffline", resourceCulture);
            }
        }
        
        public static string StrWrapCommentText {
            get {
                return ResourceManager.GetString("StrWrapCommentText", resourceCulture);
            }
        }
        
        public static string StrWrapContentToPage {
            get {
                return ResourceManager.GetString("StrWrapContentToPage", resourceCulture);
            }
        }
        
        public static string StrXAlertedYouToY {
            get {
                return ResourceManager.GetString("StrXAlertedYouToY", resourceCulture);
            }
        }
        
        public static string StrXByY {
            get {
                return ResourceManager.GetString("StrXByY", resourceCulture);
            }
        }
        
        public static string StrXCachedFilesMigratedYSkipped {
            get {
                return ResourceManager.GetString("StrXCachedFilesMigratedYSkipped", resourceCulture);
            }
        }
        
        public static string StrXCacheFilesMigrated {
            get {
                return ResourceManager.GetString("StrXCacheFilesMigrated", resourceCulture);
            }
        }
        
        public static string StrXCenter {
            get {
                return ResourceManager.GetString("StrXCenter", resourceCulture);
            }
        }
        
        public static string StrXCheckedOutToY {
            get {
                return ResourceManager.GetString("StrXCheckedOutToY", resourceCulture);
            }
        }
        
        public static string StrXColon {
            get {
                return ResourceManager.GetString("StrXColon", resourceCulture);
            }
        }
        
        public static string StrXColon1 {
            get {
                return ResourceManager.GetString("StrXColon1", resourceCulture);
            }
        }
        
        public static string StrXColon2 {
            get {
                return ResourceManager.GetString("StrXColon2", resourceCulture);
            }
        }
        
        public static string StrXCopiedToY {
            get {
                return ResourceManager.GetString("StrXCopiedToY", resourceCulture);
            }
        }
        
        public static string StrXDomains {
            get {
                return ResourceManager.GetString("StrXDomains", resourceCulture);
            }
        }
        
        public static string StrXDomainsXParticipants {
            get {
                return ResourceManager.GetString("StrXDomainsXParticipants", resourceCulture);
            }
        }
        
        public static string StrXEmailErrorsFound {
            get {
                return ResourceManager.GetString("StrXEmailErrorsFound", resourceCulture);
            }
        }
        
        public static string StrXEmailsRemindingAttendeesToJoinYProjectSent {
            get {
                return ResourceManager.GetString("StrXEmailsRemindingAttendeesToJoinYProjectSent", resourceCulture);
            }
        }
        
        public static string StrXFAFileError {
            get {
                return ResourceManager.GetString("StrXFAFileError", resourceCulture);
            }
        }
        
        public static string StrXFilesWillBeCheckedOut {
            get {
                return ResourceManager.GetString("StrXFilesWillBeCheckedOut", resourceCulture);
            }
        }
        
        public static string StrXFilesWillBeCheckedOutBatch {
            get {
                return ResourceManager.GetString("StrXFilesWillBeCheckedOutBatch", resourceCulture);
            }
        }
        
        public static string StrXFlipped {
            get {
                return ResourceManager.GetString("StrXFlipped", resourceCulture);
            }
        }
        
        public static string StrXFound {
            get {
                return ResourceManager.GetString("StrXFound", resourceCulture);
            }
        }
        
        public static string StrXImagesWouldHaveIncreased {
            get {
                return ResourceManager.GetString("StrXImagesWouldHaveIncreased", resourceCulture);
            }
        }
        
        public static string StrXMLFilter {
            get {
                return ResourceManager.GetString("StrXMLFilter", resourceCulture);
            }
        }
        
        public static string StrXmlFilter_1 {
            get {
                return ResourceManager.GetString("StrXmlFilter_1", resourceCulture);
            }
        }
        
        public static string StrXMLOptions {
            get {
                return ResourceManager.GetString("StrXMLOptions", resourceCulture);
            }
        }
        
        public static string StrXNowEditableByY {
            get {
                return ResourceManager.GetString("StrXNowEditableByY", resourceCulture);
            }
        }
        
        public static string StrXofYCharactersRemaining {
            get {
                return ResourceManager.GetString("StrXofYCharactersRemaining", resourceCulture);
            }
        }
        
        public static string StrXParticipants {
            get {
                return ResourceManager.GetString("StrXParticipants", resourceCulture);
            }
        }
        
        public static string StrXParticipantsCapsP {
            get {
                return ResourceManager.GetString("StrXParticipantsCapsP", resourceCulture);
            }
        }
        
        public static string StrXPlane {
            get {
                return ResourceManager.GetString("StrXPlane", resourceCulture);
            }
        }
        
        public static string StrXPosition {
            get {
                return ResourceManager.GetString("StrXPosition", resourceCulture);
            }
        }
        
        public static string StrXReductionInSize {
            get {
                return ResourceManager.GetString("StrXReductionInSize", resourceCulture);
            }
        }
        
        public static string StrXScaleColon {
            get {
                return ResourceManager.GetString("StrXScaleColon", resourceCulture);
            }
        }
        
        public static string StrXYScale {
            get {
                return ResourceManager.GetString("StrXYScale", resourceCulture);
            }
        }
        
        public static string StrY {
            get {
                return ResourceManager.GetString("StrY", resourceCulture);
            }
        }
        
        public static string StrY1Colon {
            get {
                return ResourceManager.GetString("StrY1Colon", resourceCulture);
            }
        }
        
        public static string StrYCenter {
            get {
                return ResourceManager.GetString("StrYCenter", resourceCulture);
            }
        }
        
        public static string StrYColon1 {
            get {
                return ResourceManager.GetString("StrYColon1", resourceCulture);
            }
        }
        
        public static string StrYColon3 {
            get {
                return ResourceManager.GetString("StrYColon3", resourceCulture);
            }
        }
        
        public static string StrYear {
            get {
                return ResourceManager.GetString("StrYear", resourceCulture);
            }
        }
        
        public static string StrYearFourDigit {
            get {
                return ResourceManager.GetString("StrYearFourDigit", resourceCulture);
            }
        }
        
        public static string StrYearTwoDigit {
            get {
                return ResourceManager.GetString("StrYearTwoDigit", resourceCulture);
            }
        }
        
        public static string StrYellow {
            get {
                return ResourceManager.GetString("StrYellow", resourceCulture);
            }
        }
        
        public static string StrYes {
            get {
                return ResourceManager.GetString("StrYes", resourceCulture);
            }
        }
        
        public static string StrYesAmp {
            get {
                return ResourceManager.GetString("StrYesAmp", resourceCulture);
            }
        }
        
        public static string StrYesLower {
            get {
                return ResourceManager.GetString("StrYesLower", resourceCulture);
            }
        }
        
        public static string StrYesOrNo {
            get {
                return ResourceManager.GetString("StrYesOrNo", resourceCulture);
            }
        }
        
        public static string StrYesRemoveServer {
            get {
                return ResourceManager.GetString("StrYesRemoveServer", resourceCulture);
            }
        }
        
        public static string StrYesStopInviting {
            get {
                return ResourceManager.GetString("StrYesStopInviting", resourceCulture);
            }
        }
        
        public static string StrYesterday {
            get {
                return ResourceManager.GetString("StrYesterday", resourceCulture);
            }
        }
        
        public static string StrYesToAll {
            get {
                return ResourceManager.GetString("StrYesToAll", resourceCulture);
            }
        }
        
        public static string StrYFlipped {
            get {
                return ResourceManager.GetString("StrYFlipped", resourceCulture);
            }
        }
        
        public static string StrYouAlreadyJoinedProject {
            get {
                return ResourceManager.GetString("StrYouAlreadyJoinedProject", resourceCulture);
            }
        }
        
        public static string StrYouAlreadyJoinedSession {
            get {
                return ResourceManager.GetString("StrYouAlreadyJoinedSession", resourceCulture);
            }
        }
    }
}
