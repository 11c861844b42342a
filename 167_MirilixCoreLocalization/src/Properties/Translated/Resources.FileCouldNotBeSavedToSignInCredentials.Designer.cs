namespace Mirilix.Core.Localization.Properties.Translated
{
    public partial class Resources
    {
        public static string StrTheFileCouldNotBeSaved {
            get {
                return ResourceManager.GetString("StrTheFileCouldNotBeSaved", resourceCulture);
            }
        }
        public static string StrTheFileIsAlreadyInList {
            get {
                return ResourceManager.GetString("StrTheFileIsAlreadyInList", resourceCulture);
            }
        }
        public static string StrTheFileIsDirtyBatch {
            get {
                return ResourceManager.GetString("StrTheFileIsDirtyBatch", resourceCulture);
            }
        }
        public static string StrTheFileIsProtected {
            get {
                return ResourceManager.GetString("StrTheFileIsProtected", resourceCulture);
            }
        }
        public static string StrTheFileIsProtectedBatch {
            get {
                return ResourceManager.GetString("StrTheFileIsProtectedBatch", resourceCulture);
            }
        }
        public static string StrTheFollowingIssuesMayPreventStaplerFromSuccessfully {
            get {
                return ResourceManager.GetString("StrTheFollowingIssuesMayPreventStaplerFromSuccessfully", resourceCulture);
            }
        }
        public static string StrThemeColon {
            get {
                return ResourceManager.GetString("StrThemeColon", resourceCulture);
            }
        }
        public static string StrThenBy {
            get {
                return ResourceManager.GetString("StrThenBy", resourceCulture);
            }
        }
        public static string StrThereAreDifferencesBetweenTheMeasurementTotalsIn {
            get {
                return ResourceManager.GetString("StrThereAreDifferencesBetweenTheMeasurementTotalsIn", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToCreateBookmarks {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToCreateBookmarks", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToCreateHyperlinks {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToCreateHyperlinks", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToMarkupSpellingMistakes {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToMarkupSpellingMistakes", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToMigrateTypewrittenText {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToMigrateTypewrittenText", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToOCR {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToOCR", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToOperate {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToOperate", resourceCulture);
            }
        }
        public static string StrThereAreNoPagesToTranslate {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToTranslate", resourceCulture);
            }
        }
        public static string StrThereWasAProblemUpdatingQuickTip {
            get {
                return ResourceManager.GetString("StrThereWasAProblemUpdatingQuickTip", resourceCulture);
            }
        }
        public static string StrThereWasAProblemUploadingAnActionToTheServer {
            get {
                return ResourceManager.GetString("StrThereWasAProblemUploadingAnActionToTheServer", resourceCulture);
            }
        }
        public static string StrTheseFilesAreNoLongerConnectedThisWorkbookThey {
            get {
                return ResourceManager.GetString("StrTheseFilesAreNoLongerConnectedThisWorkbookThey", resourceCulture);
            }
        }
        public static string StrTheseFilesCannotBeProcessed {
            get {
                return ResourceManager.GetString("StrTheseFilesCannotBeProcessed", resourceCulture);
            }
        }
        public static string StrTheseFilesWillBeClosedWouldYouLiketoSaveChanges {
            get {
                return ResourceManager.GetString("StrTheseFilesWillBeClosedWouldYouLiketoSaveChanges", resourceCulture);
            }
        }
        public static string StrTheSpellingCheckIsComplete {
            get {
                return ResourceManager.GetString("StrTheSpellingCheckIsComplete", resourceCulture);
            }
        }
        public static string StrThick2Colon {
            get {
                return ResourceManager.GetString("StrThick2Colon", resourceCulture);
            }
        }
        public static string StrThick3Colon {
            get {
                return ResourceManager.GetString("StrThick3Colon", resourceCulture);
            }
        }
        public static string StrThick4Colon {
            get {
                return ResourceManager.GetString("StrThick4Colon", resourceCulture);
            }
        }
        public static string StrThick5Colon {
            get {
                return ResourceManager.GetString("StrThick5Colon", resourceCulture);
            }
        }
        public static string StrThick6Colon {
            get {
                return ResourceManager.GetString("StrThick6Colon", resourceCulture);
            }
        }
        public static string StrThickColon {
            get {
                return ResourceManager.GetString("StrThickColon", resourceCulture);
            }
        }
        public static string StrThinColon {
            get {
                return ResourceManager.GetString("StrThinColon", resourceCulture);
            }
        }
        public static string StrThisActionRequiresSwitchingAnotherStudioServerAt {
            get {
                return ResourceManager.GetString("StrThisActionRequiresSwitchingAnotherStudioServerAt", resourceCulture);
            }
        }
        public static string StrThisActionRequiresSwitchingServer {
            get {
                return ResourceManager.GetString("StrThisActionRequiresSwitchingServer", resourceCulture);
            }
        }
        public static string StrThisMayTakeAFew {
            get {
                return ResourceManager.GetString("StrThisMayTakeAFew", resourceCulture);
            }
        }
        public static string StrThisWillRemoveLayersFromPageContentAndAnnotations {
            get {
                return ResourceManager.GetString("StrThisWillRemoveLayersFromPageContentAndAnnotations", resourceCulture);
            }
        }
        public static string StrThousandsSeparator {
            get {
                return ResourceManager.GetString("StrThousandsSeparator", resourceCulture);
            }
        }
        public static string StrThousandsSeparatorColon {
            get {
                return ResourceManager.GetString("StrThousandsSeparatorColon", resourceCulture);
            }
        }
        public static string StrThree {
            get {
                return ResourceManager.GetString("StrThree", resourceCulture);
            }
        }
        public static string StrThreeWeeksAgo {
            get {
                return ResourceManager.GetString("StrThreeWeeksAgo", resourceCulture);
            }
        }
        public static string StrThreeWeeksAway {
            get {
                return ResourceManager.GetString("StrThreeWeeksAway", resourceCulture);
            }
        }
        public static string StrThumbnailColon {
            get {
                return ResourceManager.GetString("StrThumbnailColon", resourceCulture);
            }
        }
        public static string StrThursday {
            get {
                return ResourceManager.GetString("StrThursday", resourceCulture);
            }
        }
        public static string StrTIFFCompressionColon {
            get {
                return ResourceManager.GetString("StrTIFFCompressionColon", resourceCulture);
            }
        }
        public static string StrTiltX {
            get {
                return ResourceManager.GetString("StrTiltX", resourceCulture);
            }
        }
        public static string StrTiltY {
            get {
                return ResourceManager.GetString("StrTiltY", resourceCulture);
            }
        }
        public static string StrTime {
            get {
                return ResourceManager.GetString("StrTime", resourceCulture);
            }
        }
        public static string StrTimeColon {
            get {
                return ResourceManager.GetString("StrTimeColon", resourceCulture);
            }
        }
        public static string StrTimeOptions {
            get {
                return ResourceManager.GetString("StrTimeOptions", resourceCulture);
            }
        }
        public static string StrTimeRemaining {
            get {
                return ResourceManager.GetString("StrTimeRemaining", resourceCulture);
            }
        }
        public static string StrTimestampColonSpace {
            get {
                return ResourceManager.GetString("StrTimestampColonSpace", resourceCulture);
            }
        }
        public static string StrTipXMLFileIsMissing {
            get {
                return ResourceManager.GetString("StrTipXMLFileIsMissing", resourceCulture);
            }
        }
        public static string StrTitle2 {
            get {
                return ResourceManager.GetString("StrTitle2", resourceCulture);
            }
        }
        public static string StrTitle3 {
            get {
                return ResourceManager.GetString("StrTitle3", resourceCulture);
            }
        }
        public static string StrTitleAskAttachLogsSupport {
            get {
                return ResourceManager.GetString("StrTitleAskAttachLogsSupport", resourceCulture);
            }
        }
        public static string StrTitleBatchMatchAdvancedFormat {
            get {
                return ResourceManager.GetString("StrTitleBatchMatchAdvancedFormat", resourceCulture);
            }
        }
        public static string StrTitleColon {
            get {
                return ResourceManager.GetString("StrTitleColon", resourceCulture);
            }
        }
        public static string StrTitleConfirmOverwrite {
            get {
                return ResourceManager.GetString("StrTitleConfirmOverwrite", resourceCulture);
            }
        }
        public static string StrTo {
            get {
                return ResourceManager.GetString("StrTo", resourceCulture);
            }
        }
        public static string StrTo1 {
            get {
                return ResourceManager.GetString("StrTo1", resourceCulture);
            }
        }
        public static string StrToApplyAboveCustomColumnsNewPDFDocumentsClickSave {
            get {
                return ResourceManager.GetString("StrToApplyAboveCustomColumnsNewPDFDocumentsClickSave", resourceCulture);
            }
        }
        public static string StrToBackground {
            get {
                return ResourceManager.GetString("StrToBackground", resourceCulture);
            }
        }
        public static string StrToColon {
            get {
                return ResourceManager.GetString("StrToColon", resourceCulture);
            }
        }
        public static string StrToColon_LanguageContext {
            get {
                return ResourceManager.GetString("StrToColon_LanguageContext", resourceCulture);
            }
        }
        public static string StrToColon_RangeContext {
            get {
                return ResourceManager.GetString("StrToColon_RangeContext", resourceCulture);
            }
        }
        public static string StrToday {
            get {
                return ResourceManager.GetString("StrToday", resourceCulture);
            }
        }
        public static string StrToFile {
            get {
                return ResourceManager.GetString("StrToFile", resourceCulture);
            }
        }
        public static string StrToggleCrossSection {
            get {
                return ResourceManager.GetString("StrToggleCrossSection", resourceCulture);
            }
        }
        public static string StrToggleFullScreenWithViewMode {
            get {
                return ResourceManager.GetString("StrToggleFullScreenWithViewMode", resourceCulture);
            }
        }
        public static string StrToggleMode {
            get {
                return ResourceManager.GetString("StrToggleMode", resourceCulture);
            }
        }
        public static string StrToggleZoomTool {
            get {
                return ResourceManager.GetString("StrToggleZoomTool", resourceCulture);
            }
        }
        public static string StrTolerance {
            get {
                return ResourceManager.GetString("StrTolerance", resourceCulture);
            }
        }
        public static string StrToleranceColon {
            get {
                return ResourceManager.GetString("StrToleranceColon", resourceCulture);
            }
        }
        public static string StrTomorrow {
            get {
                return ResourceManager.GetString("StrTomorrow", resourceCulture);
            }
        }
        public static string StrTonerLow {
            get {
                return ResourceManager.GetString("StrTonerLow", resourceCulture);
            }
        }
        public static string StrToolbar {
            get {
                return ResourceManager.GetString("StrToolbar", resourceCulture);
            }
        }
        public static string StrToolbarColon {
            get {
                return ResourceManager.GetString("StrToolbarColon", resourceCulture);
            }
        }
        public static string StrToolbarIntegrationOnly {
            get {
                return ResourceManager.GetString("StrToolbarIntegrationOnly", resourceCulture);
            }
        }
        public static string StrToolbarIntegrationOnly1 {
            get {
                return ResourceManager.GetString("StrToolbarIntegrationOnly1", resourceCulture);
            }
        }
        public static string StrToolbars {
            get {
                return ResourceManager.GetString("StrToolbars", resourceCulture);
            }
        }
        public static string StrToolChestItemMove {
            get {
                return ResourceManager.GetString("StrToolChestItemMove", resourceCulture);
            }
        }
        public static string StrToolChestItemWouldYouLikeToMove {
            get {
                return ResourceManager.GetString("StrToolChestItemWouldYouLikeToMove", resourceCulture);
            }
        }
        public static string StrToolChestReadyInCloud {
            get {
                return ResourceManager.GetString("StrToolChestReadyInCloud", resourceCulture);
            }
        }
        public static string StrToolCommandName {
            get {
                return ResourceManager.GetString("StrToolCommandName", resourceCulture);
            }
        }
        public static string StrTools {
            get {
                return ResourceManager.GetString("StrTools", resourceCulture);
            }
        }
        public static string StrToolsAmp {
            get {
                return ResourceManager.GetString("StrToolsAmp", resourceCulture);
            }
        }
        public static string StrToolset {
            get {
                return ResourceManager.GetString("StrToolset", resourceCulture);
            }
        }
        public static string StrToolSetAlreadyExistsWouldYouLikeToOverwrite {
            get {
                return ResourceManager.GetString("StrToolSetAlreadyExistsWouldYouLikeToOverwrite", resourceCulture);
            }
        }
        public static string StrToolSetAlreadyLoaded {
            get {
                return ResourceManager.GetString("StrToolSetAlreadyLoaded", resourceCulture);
            }
        }
        public static string StrToolSetHasUnsavedChangesWouldYouLikeToSave {
            get {
                return ResourceManager.GetString("StrToolSetHasUnsavedChangesWouldYouLikeToSave", resourceCulture);
            }
        }
        public static string StrToolSetLoadingPleaseTryAgainAfterCompleted {
            get {
                return ResourceManager.GetString("StrToolSetLoadingPleaseTryAgainAfterCompleted", resourceCulture);
            }
        }
        public static string StrToolSetLock {
            get {
                return ResourceManager.GetString("StrToolSetLock", resourceCulture);
            }
        }
        public static string StrToolSetNotInitalizedTryAgainLater {
            get {
                return ResourceManager.GetString("StrToolSetNotInitalizedTryAgainLater", resourceCulture);
            }
        }
        public static string StrToolStripAdvancedText {
            get {
                return ResourceManager.GetString("StrToolStripAdvancedText", resourceCulture);
            }
        }
        public static string StrToolStripSketch {
            get {
                return ResourceManager.GetString("StrToolStripSketch", resourceCulture);
            }
        }
        public static string StrToolStripStudio {
            get {
                return ResourceManager.GetString("StrToolStripStudio", resourceCulture);
            }
        }
        public static string StrToolStripZoom {
            get {
                return ResourceManager.GetString("StrToolStripZoom", resourceCulture);
            }
        }
        public static string StrTooltipColon {
            get {
                return ResourceManager.GetString("StrTooltipColon", resourceCulture);
            }
        }
        public static string StrToolTipIncludeQuantity {
            get {
                return ResourceManager.GetString("StrToolTipIncludeQuantity", resourceCulture);
            }
        }
        public static string StrToolTipIncludeUnits {
            get {
                return ResourceManager.GetString("StrToolTipIncludeUnits", resourceCulture);
            }
        }
        public static string StrTop {
            get {
                return ResourceManager.GetString("StrTop", resourceCulture);
            }
        }
        public static string StrTopAlignment {
            get {
                return ResourceManager.GetString("StrTopAlignment", resourceCulture);
            }
        }
        public static string StrTopColon {
            get {
                return ResourceManager.GetString("StrTopColon", resourceCulture);
            }
        }
        public static string StrTopLevelBookmarks {
            get {
                return ResourceManager.GetString("StrTopLevelBookmarks", resourceCulture);
            }
        }
        public static string StrTopLevelBookmarksOnly {
            get {
                return ResourceManager.GetString("StrTopLevelBookmarksOnly", resourceCulture);
            }
        }
        public static string StrTopLevelOnlyBookmarks {
            get {
                return ResourceManager.GetString("StrTopLevelOnlyBookmarks", resourceCulture);
            }
        }
        public static string StrTotalColon {
            get {
                return ResourceManager.GetString("StrTotalColon", resourceCulture);
            }
        }
        public static string StrTotalFilesColon {
            get {
                return ResourceManager.GetString("StrTotalFilesColon", resourceCulture);
            }
        }
        public static string StrTotalFoldersColon {
            get {
                return ResourceManager.GetString("StrTotalFoldersColon", resourceCulture);
            }
        }
        public static string StrTotals {
            get {
                return ResourceManager.GetString("StrTotals", resourceCulture);
            }
        }
        public static string StrTotalsColon {
            get {
                return ResourceManager.GetString("StrTotalsColon", resourceCulture);
            }
        }
        public static string StrTotalSpaceColon {
            get {
                return ResourceManager.GetString("StrTotalSpaceColon", resourceCulture);
            }
        }
        public static string StrTotalTime {
            get {
                return ResourceManager.GetString("StrTotalTime", resourceCulture);
            }
        }
        public static string StrTotalUsersColon {
            get {
                return ResourceManager.GetString("StrTotalUsersColon", resourceCulture);
            }
        }
        public static string StrTouchInputColon {
            get {
                return ResourceManager.GetString("StrTouchInputColon", resourceCulture);
            }
        }
        public static string StrToWorkOffline {
            get {
                return ResourceManager.GetString("StrToWorkOffline", resourceCulture);
            }
        }
        public static string StrTransactionAddAction {
            get {
                return ResourceManager.GetString("StrTransactionAddAction", resourceCulture);
            }
        }
        public static string StrTransactionAddGlobalScript {
            get {
                return ResourceManager.GetString("StrTransactionAddGlobalScript", resourceCulture);
            }
        }
        public static string StrTransactionAddItem {
            get {
                return ResourceManager.GetString("StrTransactionAddItem", resourceCulture);
            }
        }
        public static string StrTransactionAssignMeasureToCount {
            get {
                return ResourceManager.GetString("StrTransactionAssignMeasureToCount", resourceCulture);
            }
        }
        public static string StrTransactionCalculationChanged {
            get {
                return ResourceManager.GetString("StrTransactionCalculationChanged", resourceCulture);
            }
        }
        public static string StrTransactionChangeCheckBoxExportValue {
            get {
                return ResourceManager.GetString("StrTransactionChangeCheckBoxExportValue", resourceCulture);
            }
        }
        public static string StrTransactionCountSplitByPage {
            get {
                return ResourceManager.GetString("StrTransactionCountSplitByPage", resourceCulture);
            }
        }
        public static string StrTransactionCountSplitBySpace {
            get {
                return ResourceManager.GetString("StrTransactionCountSplitBySpace", resourceCulture);
            }
        }
        public static string StrTransactionDeleteGlobalScript {
            get {
                return ResourceManager.GetString("StrTransactionDeleteGlobalScript", resourceCulture);
            }
        }
        public static string StrTransactionDeleteItem {
            get {
                return ResourceManager.GetString("StrTransactionDeleteItem", resourceCulture);
            }
        }
        public static string StrTransactionDetectFormFields {
            get {
                return ResourceManager.GetString("StrTransactionDetectFormFields", resourceCulture);
            }
        }
        public static string StrTransactionEditCount {
            get {
                return ResourceManager.GetString("StrTransactionEditCount", resourceCulture);
            }
        }
        public static string StrTransactionEditCustomCalculationField {
            get {
                return ResourceManager.GetString("StrTransactionEditCustomCalculationField", resourceCulture);
            }
        }
        public static string StrTransactionEditGlobalScript {
            get {
                return ResourceManager.GetString("StrTransactionEditGlobalScript", resourceCulture);
            }
        }
        public static string StrTransactionEditSimplifiedFieldNotation {
            get {
                return ResourceManager.GetString("StrTransactionEditSimplifiedFieldNotation", resourceCulture);
            }
        }
        public static string StrTransactionExportValueChanged {
            get {
                return ResourceManager.GetString("StrTransactionExportValueChanged", resourceCulture);
            }
        }
        public static string StrTransactionMoveActionDown {
            get {
                return ResourceManager.GetString("StrTransactionMoveActionDown", resourceCulture);
            }
        }
        public static string StrTransactionMoveActionUp {
            get {
                return ResourceManager.GetString("StrTransactionMoveActionUp", resourceCulture);
            }
        }
        public static string StrTransactionMoveItemDown {
            get {
                return ResourceManager.GetString("StrTransactionMoveItemDown", resourceCulture);
            }
        }
        public static string StrTransactionMoveItemUp {
            get {
                return ResourceManager.GetString("StrTransactionMoveItemUp", resourceCulture);
            }
        }
        public static string StrTransactionNewFormat {
            get {
                return ResourceManager.GetString("StrTransactionNewFormat", resourceCulture);
            }
        }
        public static string StrTransactionNoValidation {
            get {
                return ResourceManager.GetString("StrTransactionNoValidation", resourceCulture);
            }
        }
        public static string StrTransactionOrderColumn {
            get {
                return ResourceManager.GetString("StrTransactionOrderColumn", resourceCulture);
            }
        }
        public static string StrTransactionOrderRow {
            get {
                return ResourceManager.GetString("StrTransactionOrderRow", resourceCulture);
            }
        }
        public static string StrTransactionOrderUndefined {
            get {
                return ResourceManager.GetString("StrTransactionOrderUndefined", resourceCulture);
            }
        }
        public static string StrTransactionRenameFieldsInCalculation {
            get {
                return ResourceManager.GetString("StrTransactionRenameFieldsInCalculation", resourceCulture);
            }
        }
        public static string StrTransactionSelectIcon {
            get {
                return ResourceManager.GetString("StrTransactionSelectIcon", resourceCulture);
            }
        }
        public static string StrTransactionSelectIcon1 {
            get {
                return ResourceManager.GetString("StrTransactionSelectIcon1", resourceCulture);
            }
        }
        public static string StrTransactionSetCheckedByDefault {
            get {
                return ResourceManager.GetString("StrTransactionSetCheckedByDefault", resourceCulture);
            }
        }
        public static string StrTransactionSetRadioButtonInUnison {
            get {
                return ResourceManager.GetString("StrTransactionSetRadioButtonInUnison", resourceCulture);
            }
        }
        public static string StrTransactionSortFormFields {
            get {
                return ResourceManager.GetString("StrTransactionSortFormFields", resourceCulture);
            }
        }
        public static string StrTransactionUpdateRadioButtonChoice {
            get {
                return ResourceManager.GetString("StrTransactionUpdateRadioButtonChoice", resourceCulture);
            }
        }
        public static string StrTransactionUpdateSimpleCalculation {
            get {
                return ResourceManager.GetString("StrTransactionUpdateSimpleCalculation", resourceCulture);
            }
        }
        public static string StrTransactionValidationFromChanged {
            get {
                return ResourceManager.GetString("StrTransactionValidationFromChanged", resourceCulture);
            }
        }
        public static string StrTransactionValidationRange {
            get {
                return ResourceManager.GetString("StrTransactionValidationRange", resourceCulture);
            }
        }
        public static string StrTransactionValidationToChanged {
            get {
                return ResourceManager.GetString("StrTransactionValidationToChanged", resourceCulture);
            }
        }
        public static string StrTransferData {
            get {
                return ResourceManager.GetString("StrTransferData", resourceCulture);
            }
        }
        public static string StrTransferHyperlinksAndAttributes {
            get {
                return ResourceManager.GetString("StrTransferHyperlinksAndAttributes", resourceCulture);
            }
        }
        public static string StrTransform {
            get {
                return ResourceManager.GetString("StrTransform", resourceCulture);
            }
        }
        public static string StrTransition {
            get {
                return ResourceManager.GetString("StrTransition", resourceCulture);
            }
        }
        public static string StrTranslateMarkups {
            get {
                return ResourceManager.GetString("StrTranslateMarkups", resourceCulture);
            }
        }
        public static string StrTranslatingMarkups {
            get {
                return ResourceManager.GetString("StrTranslatingMarkups", resourceCulture);
            }
        }
        public static string StrTransparencyColon {
            get {
                return ResourceManager.GetString("StrTransparencyColon", resourceCulture);
            }
        }
        public static string StrTransparent {
            get {
                return ResourceManager.GetString("StrTransparent", resourceCulture);
            }
        }
        public static string StrTransparentBackground {
            get {
                return ResourceManager.GetString("StrTransparentBackground", resourceCulture);
            }
        }
        public static string StrTransparentBoundingBox {
            get {
                return ResourceManager.GetString("StrTransparentBoundingBox", resourceCulture);
            }
        }
        public static string StrTransparentBoundingBoxOutline {
            get {
                return ResourceManager.GetString("StrTransparentBoundingBoxOutline", resourceCulture);
            }
        }
        public static string StrTransparentWireframe {
            get {
                return ResourceManager.GetString("StrTransparentWireframe", resourceCulture);
            }
        }
        public static string StrTrappedColon {
            get {
                return ResourceManager.GetString("StrTrappedColon", resourceCulture);
            }
        }
        public static string StrTraverse {
            get {
                return ResourceManager.GetString("StrTraverse", resourceCulture);
            }
        }
        public static string StrTree {
            get {
                return ResourceManager.GetString("StrTree", resourceCulture);
            }
        }
        public static string StrTreeStyle {
            get {
                return ResourceManager.GetString("StrTreeStyle", resourceCulture);
            }
        }
        public static string StrTrialExpiredPleaseSubscribe {
            get {
                return ResourceManager.GetString("StrTrialExpiredPleaseSubscribe", resourceCulture);
            }
        }
        public static string StrTriangle {
            get {
                return ResourceManager.GetString("StrTriangle", resourceCulture);
            }
        }
        public static string StrTriggerColon {
            get {
                return ResourceManager.GetString("StrTriggerColon", resourceCulture);
            }
        }
        public static string StrTrimBox {
            get {
                return ResourceManager.GetString("StrTrimBox", resourceCulture);
            }
        }
        public static string StrTrue {
            get {
                return ResourceManager.GetString("StrTrue", resourceCulture);
            }
        }
        public static string StrTrueColor24bit {
            get {
                return ResourceManager.GetString("StrTrueColor24bit", resourceCulture);
            }
        }
        public static string StrTrust {
            get {
                return ResourceManager.GetString("StrTrust", resourceCulture);
            }
        }
        public static string StrTrustCertifiedDocuments {
            get {
                return ResourceManager.GetString("StrTrustCertifiedDocuments", resourceCulture);
            }
        }
        public static string StrTrustedIdentitiesColon {
            get {
                return ResourceManager.GetString("StrTrustedIdentitiesColon", resourceCulture);
            }
        }
        public static string StrTrustedPDFsAreAllowedExecuteSecureJavaScriptFunctionality {
            get {
                return ResourceManager.GetString("StrTrustedPDFsAreAllowedExecuteSecureJavaScriptFunctionality", resourceCulture);
            }
        }
        public static string StrTryAgain {
            get {
                return ResourceManager.GetString("StrTryAgain", resourceCulture);
            }
        }
        public static string StrTryNewMirilixProducts {
            get {
                return ResourceManager.GetString("StrTryNewMirilixProducts", resourceCulture);
            }
        }
        public static string StrTuesday {
            get {
                return ResourceManager.GetString("StrTuesday", resourceCulture);
            }
        }
        public static string StrTurnOnDimmer {
            get {
                return ResourceManager.GetString("StrTurnOnDimmer", resourceCulture);
            }
        }
        public static string StrTutorialsEllipsis {
            get {
                return ResourceManager.GetString("StrTutorialsEllipsis", resourceCulture);
            }
        }
        public static string StrTwo {
            get {
                return ResourceManager.GetString("StrTwo", resourceCulture);
            }
        }
        public static string StrTwoLayersSameDocumentAndPageSet {
            get {
                return ResourceManager.GetString("StrTwoLayersSameDocumentAndPageSet", resourceCulture);
            }
        }
        public static string StrTwoWeeksAgo {
            get {
                return ResourceManager.GetString("StrTwoWeeksAgo", resourceCulture);
            }
        }
        public static string StrTwoWeeksAway {
            get {
                return ResourceManager.GetString("StrTwoWeeksAway", resourceCulture);
            }
        }
        public static string StrType {
            get {
                return ResourceManager.GetString("StrType", resourceCulture);
            }
        }
        public static string StrTypeColon {
            get {
                return ResourceManager.GetString("StrTypeColon", resourceCulture);
            }
        }
        public static string StrTypeOrSelectYourStatusColon {
            get {
                return ResourceManager.GetString("StrTypeOrSelectYourStatusColon", resourceCulture);
            }
        }
        public static string StrTypePasteEmails {
            get {
                return ResourceManager.GetString("StrTypePasteEmails", resourceCulture);
            }
        }
        public static string StrTypePasteEmailsWatermarkNote {
            get {
                return ResourceManager.GetString("StrTypePasteEmailsWatermarkNote", resourceCulture);
            }
        }
        public static string StrTypewriter {
            get {
                return ResourceManager.GetString("StrTypewriter", resourceCulture);
            }
        }
        public static string StrTypewriterProperties {
            get {
                return ResourceManager.GetString("StrTypewriterProperties", resourceCulture);
            }
        }
        public static string StrU3DFilter1 {
            get {
                return ResourceManager.GetString("StrU3DFilter1", resourceCulture);
            }
        }
        public static string StrU3DProgress {
            get {
                return ResourceManager.GetString("StrU3DProgress", resourceCulture);
            }
        }
        public static string StrUnableEstablishSecureConnection {
            get {
                return ResourceManager.GetString("StrUnableEstablishSecureConnection", resourceCulture);
            }
        }
        public static string StrUnableToAccessFile {
            get {
                return ResourceManager.GetString("StrUnableToAccessFile", resourceCulture);
            }
        }
        public static string StrUnableToCompareTheSameSetOfPages {
            get {
                return ResourceManager.GetString("StrUnableToCompareTheSameSetOfPages", resourceCulture);
            }
        }
        public static string StrUnableToConnect {
            get {
                return ResourceManager.GetString("StrUnableToConnect", resourceCulture);
            }
        }
        public static string StrUnableToConnectMsg {
            get {
                return ResourceManager.GetString("StrUnableToConnectMsg", resourceCulture);
            }
        }
        public static string StrUnabletoCreateTableSummaryReport {
            get {
                return ResourceManager.GetString("StrUnabletoCreateTableSummaryReport", resourceCulture);
            }
        }
        public static string StrUnableToDeleteDrawingVersion {
            get {
                return ResourceManager.GetString("StrUnableToDeleteDrawingVersion", resourceCulture);
            }
        }
        public static string StrUnableToEditDrawingProperties {
            get {
                return ResourceManager.GetString("StrUnableToEditDrawingProperties", resourceCulture);
            }
        }
        public static string StrUnableToOpen {
            get {
                return ResourceManager.GetString("StrUnableToOpen", resourceCulture);
            }
        }
        public static string StrUnableToOpenDocument {
            get {
                return ResourceManager.GetString("StrUnableToOpenDocument", resourceCulture);
            }
        }
        public static string StrUnableToOpenFile {
            get {
                return ResourceManager.GetString("StrUnableToOpenFile", resourceCulture);
            }
        }
        public static string StrUnableToOpenNameWithRemove {
            get {
                return ResourceManager.GetString("StrUnableToOpenNameWithRemove", resourceCulture);
            }
        }
        public static string StrUnableToOverwriteOpenDocument {
            get {
                return ResourceManager.GetString("StrUnableToOverwriteOpenDocument", resourceCulture);
            }
        }
        public static string StrUnableToSaveCheckLoc {
            get {
                return ResourceManager.GetString("StrUnableToSaveCheckLoc", resourceCulture);
            }
        }
        public static string StrUnableToSendToolSet {
            get {
                return ResourceManager.GetString("StrUnableToSendToolSet", resourceCulture);
            }
        }
        public static string StrUnableToSendYourToolSets {
            get {
                return ResourceManager.GetString("StrUnableToSendYourToolSets", resourceCulture);
            }
        }
        public static string StrUnableToSignInCheckCredentials {
            get {
                return ResourceManager.GetString("StrUnableToSignInCheckCredentials", resourceCulture);
            }
        }
    }
}
