namespace Mirilix.Windows.Properties {
    public partial class Resources {
        
        public static string StrTemplateOverwrite {
            get {
                return ResourceManager.GetString("StrTemplateOverwrite", resourceCulture);
            }
        }
        
        public static string StrText {
            get {
                return ResourceManager.GetString("StrText", resourceCulture);
            }
        }
        
        public static string StrTextColor {
            get {
                return ResourceManager.GetString("StrTextColor", resourceCulture);
            }
        }
        
        public static string StrTheDestinationFolderIsASubfolderOfTheSourceFolder {
            get {
                return ResourceManager.GetString("StrTheDestinationFolderIsASubfolderOfTheSourceFolder", resourceCulture);
            }
        }
        
        public static string StrTheDocumentNoLongerContainsTheMarkups {
            get {
                return ResourceManager.GetString("StrTheDocumentNoLongerContainsTheMarkups", resourceCulture);
            }
        }
        
        public static string StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges {
            get {
                return ResourceManager.GetString("StrTheDocumentYouAreAttemptingToEmailHasUnsavedChanges", resourceCulture);
            }
        }
        
        public static string StrTheFileAlreadyExists {
            get {
                return ResourceManager.GetString("StrTheFileAlreadyExists", resourceCulture);
            }
        }
        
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
        
        public static string StrThenBy {
            get {
                return ResourceManager.GetString("StrThenBy", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesAddHeaders {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesAddHeaders", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesCropAndPageSetup {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesCropAndPageSetup", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesDeleteHeaders {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesDeleteHeaders", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToAdd {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToAdd", resourceCulture);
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
        
        public static string StrThereAreNoPagesToDelete {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToDelete", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToExtract {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToExtract", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToFlatten {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToFlatten", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToLabel {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToLabel", resourceCulture);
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
        
        public static string StrThereAreNoPagesToRemove {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToRemove", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToRepair {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToRepair", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToRotate {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToRotate", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToStamp {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToStamp", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToTranslate {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToTranslate", resourceCulture);
            }
        }
        
        public static string StrThereAreNoPagesToUnFlatten {
            get {
                return ResourceManager.GetString("StrThereAreNoPagesToUnFlatten", resourceCulture);
            }
        }
        
        public static string StrThereWasAProblemUpdatingQuickTip {
            get {
                return ResourceManager.GetString("StrThereWasAProblemUpdatingQuickTip", resourceCulture);
            }
        }
        
        public static string StrTheSpellingCheckIsComplete {
            get {
                return ResourceManager.GetString("StrTheSpellingCheckIsComplete", resourceCulture);
            }
        }
        
        public static string StrThisActionRequiresSwitchingServer {
            get {
                return ResourceManager.GetString("StrThisActionRequiresSwitchingServer", resourceCulture);
            }
        }
        
        public static string StrThisActionRequiresSwitchingToAnotherServer {
            get {
                return ResourceManager.GetString("StrThisActionRequiresSwitchingToAnotherServer", resourceCulture);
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
        
        public static string StrThursday {
            get {
                return ResourceManager.GetString("StrThursday", resourceCulture);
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
        
        public static string StrTimestampColonSpace {
            get {
                return ResourceManager.GetString("StrTimestampColonSpace", resourceCulture);
            }
        }
        
        public static string StrTipsXMLDoesNotContainAnyTips {
            get {
                return ResourceManager.GetString("StrTipsXMLDoesNotContainAnyTips", resourceCulture);
            }
        }
        
        public static string StrTipXMLFileIsMissing {
            get {
                return ResourceManager.GetString("StrTipXMLFileIsMissing", resourceCulture);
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
        
        public static string StrTo {
            get {
                return ResourceManager.GetString("StrTo", resourceCulture);
            }
        }
        
        public static string StrToday {
            get {
                return ResourceManager.GetString("StrToday", resourceCulture);
            }
        }
        
        public static string StrToggleCrossSection {
            get {
                return ResourceManager.GetString("StrToggleCrossSection", resourceCulture);
            }
        }
        
        public static string StrTomorrow {
            get {
                return ResourceManager.GetString("StrTomorrow", resourceCulture);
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
        
        public static string StrTools {
            get {
                return ResourceManager.GetString("StrTools", resourceCulture);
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
        
        public static string StrToolSets {
            get {
                return ResourceManager.GetString("StrToolSets", resourceCulture);
            }
        }
        
        public static string StrToolStripAdvanced {
            get {
                return ResourceManager.GetString("StrToolStripAdvanced", resourceCulture);
            }
        }
        
        public static string StrToolStripAdvancedText {
            get {
                return ResourceManager.GetString("StrToolStripAdvancedText", resourceCulture);
            }
        }
        
        public static string StrToolStripAlignment {
            get {
                return ResourceManager.GetString("StrToolStripAlignment", resourceCulture);
            }
        }
        
        public static string StrToolStripAppearance {
            get {
                return ResourceManager.GetString("StrToolStripAppearance", resourceCulture);
            }
        }
        
        public static string StrToolStripControlPoint {
            get {
                return ResourceManager.GetString("StrToolStripControlPoint", resourceCulture);
            }
        }
        
        public static string StrToolStripDigitalSignature {
            get {
                return ResourceManager.GetString("StrToolStripDigitalSignature", resourceCulture);
            }
        }
        
        public static string StrToolStripDMS {
            get {
                return ResourceManager.GetString("StrToolStripDMS", resourceCulture);
            }
        }
        
        public static string StrToolStripDocument {
            get {
                return ResourceManager.GetString("StrToolStripDocument", resourceCulture);
            }
        }
        
        public static string StrToolStripEdit {
            get {
                return ResourceManager.GetString("StrToolStripEdit", resourceCulture);
            }
        }
        
        public static string StrToolStripFile {
            get {
                return ResourceManager.GetString("StrToolStripFile", resourceCulture);
            }
        }
        
        public static string StrToolStripFont {
            get {
                return ResourceManager.GetString("StrToolStripFont", resourceCulture);
            }
        }
        
        public static string StrToolStripLineStyle {
            get {
                return ResourceManager.GetString("StrToolStripLineStyle", resourceCulture);
            }
        }
        
        public static string StrToolStripMeasure {
            get {
                return ResourceManager.GetString("StrToolStripMeasure", resourceCulture);
            }
        }
        
        public static string StrToolStripNavigation {
            get {
                return ResourceManager.GetString("StrToolStripNavigation", resourceCulture);
            }
        }
        
        public static string StrToolStripOrder {
            get {
                return ResourceManager.GetString("StrToolStripOrder", resourceCulture);
            }
        }
        
        public static string StrToolStripRotation {
            get {
                return ResourceManager.GetString("StrToolStripRotation", resourceCulture);
            }
        }
        
        public static string StrToolStripShapes {
            get {
                return ResourceManager.GetString("StrToolStripShapes", resourceCulture);
            }
        }
        
        public static string StrToolStripSketch {
            get {
                return ResourceManager.GetString("StrToolStripSketch", resourceCulture);
            }
        }
        
        public static string StrToolStripText {
            get {
                return ResourceManager.GetString("StrToolStripText", resourceCulture);
            }
        }
        
        public static string StrToolStripZoom {
            get {
                return ResourceManager.GetString("StrToolStripZoom", resourceCulture);
            }
        }
        
        public static string StrTop {
            get {
                return ResourceManager.GetString("StrTop", resourceCulture);
            }
        }
        
        public static string StrTopLevelOnlyBookmarks {
            get {
                return ResourceManager.GetString("StrTopLevelOnlyBookmarks", resourceCulture);
            }
        }
        
        public static string StrTotal {
            get {
                return ResourceManager.GetString("StrTotal", resourceCulture);
            }
        }
        
        public static string StrTotals {
            get {
                return ResourceManager.GetString("StrTotals", resourceCulture);
            }
        }
        
        public static string StrTotalTime {
            get {
                return ResourceManager.GetString("StrTotalTime", resourceCulture);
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
        
        public static string StrTransactionDeleteAction {
            get {
                return ResourceManager.GetString("StrTransactionDeleteAction", resourceCulture);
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
        
        public static string StrTransactionEditAction {
            get {
                return ResourceManager.GetString("StrTransactionEditAction", resourceCulture);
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
        
        public static string StrTransform {
            get {
                return ResourceManager.GetString("StrTransform", resourceCulture);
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
        
        public static string StrTransparent {
            get {
                return ResourceManager.GetString("StrTransparent", resourceCulture);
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
        
        public static string StrTriangle {
            get {
                return ResourceManager.GetString("StrTriangle", resourceCulture);
            }
        }
        
        public static string StrTrue {
            get {
                return ResourceManager.GetString("StrTrue", resourceCulture);
            }
        }
        
        public static string StrTryingToUnzipArchiveButZipFileIsMissing {
            get {
                return ResourceManager.GetString("StrTryingToUnzipArchiveButZipFileIsMissing", resourceCulture);
            }
        }
        
        public static string StrTuesday {
            get {
                return ResourceManager.GetString("StrTuesday", resourceCulture);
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
        
        public static string StrTypewriterProperties {
            get {
                return ResourceManager.GetString("StrTypewriterProperties", resourceCulture);
            }
        }
        
        public static string StrU3DFilter {
            get {
                return ResourceManager.GetString("StrU3DFilter", resourceCulture);
            }
        }
        
        public static string StrUnableToDynamicFill {
            get {
                return ResourceManager.GetString("StrUnableToDynamicFill", resourceCulture);
            }
        }
        
        public static string StrUnableToOpen {
            get {
                return ResourceManager.GetString("StrUnableToOpen", resourceCulture);
            }
        }
        
        public static string StrUnableToOverwriteOpenDocument {
            get {
                return ResourceManager.GetString("StrUnableToOverwriteOpenDocument", resourceCulture);
            }
        }
        
        public static string StrUnappliedRedactions {
            get {
                return ResourceManager.GetString("StrUnappliedRedactions", resourceCulture);
            }
        }
        
        public static string StrUnavailable {
            get {
                return ResourceManager.GetString("StrUnavailable", resourceCulture);
            }
        }
        
        public static string StrUncategorized {
            get {
                return ResourceManager.GetString("StrUncategorized", resourceCulture);
            }
        }
        
        public static string StrUncheck {
            get {
                return ResourceManager.GetString("StrUncheck", resourceCulture);
            }
        }
        
        public static string StrUncheckBlank {
            get {
                return ResourceManager.GetString("StrUncheckBlank", resourceCulture);
            }
        }
        
        public static string StrUnchecked {
            get {
                return ResourceManager.GetString("StrUnchecked", resourceCulture);
            }
        }
        
        public static string StrUncompletedActionsFormat {
            get {
                return ResourceManager.GetString("StrUncompletedActionsFormat", resourceCulture);
            }
        }
        
        public static string StrUnderlineProperties {
            get {
                return ResourceManager.GetString("StrUnderlineProperties", resourceCulture);
            }
        }
        
        public static string StrUnderscoreDiff {
            get {
                return ResourceManager.GetString("StrUnderscoreDiff", resourceCulture);
            }
        }
        
        public static string StrUndo {
            get {
                return ResourceManager.GetString("StrUndo", resourceCulture);
            }
        }
        
        public static string StrUndoCheckout {
            get {
                return ResourceManager.GetString("StrUndoCheckout", resourceCulture);
            }
        }
        
        public static string StrUndoCheckouts {
            get {
                return ResourceManager.GetString("StrUndoCheckouts", resourceCulture);
            }
        }
        
        public static string StrUndoingCheckOutOnFiles {
            get {
                return ResourceManager.GetString("StrUndoingCheckOutOnFiles", resourceCulture);
            }
        }
        
        public static string StrUnflatteningMarkups {
            get {
                return ResourceManager.GetString("StrUnflatteningMarkups", resourceCulture);
            }
        }
        
        public static string StrUnflattenMarkups {
            get {
                return ResourceManager.GetString("StrUnflattenMarkups", resourceCulture);
            }
        }
        
        public static string StrUngroup {
            get {
                return ResourceManager.GetString("StrUngroup", resourceCulture);
            }
        }
        
        public static string StrUngroupMarkups {
            get {
                return ResourceManager.GetString("StrUngroupMarkups", resourceCulture);
            }
        }
        
        public static string StrUngroupPenStrokes {
            get {
                return ResourceManager.GetString("StrUngroupPenStrokes", resourceCulture);
            }
        }
        
        public static string StrUnit {
            get {
                return ResourceManager.GetString("StrUnit", resourceCulture);
            }
        }
        
        public static string StrUnknown {
            get {
                return ResourceManager.GetString("StrUnknown", resourceCulture);
            }
        }
        
        public static string StrUnknownAccess {
            get {
                return ResourceManager.GetString("StrUnknownAccess", resourceCulture);
            }
        }
        
        public static string StrUnknownError {
            get {
                return ResourceManager.GetString("StrUnknownError", resourceCulture);
            }
        }
        
        public static string StrUnlock {
            get {
                return ResourceManager.GetString("StrUnlock", resourceCulture);
            }
        }
        
        public static string StrUnlocked {
            get {
                return ResourceManager.GetString("StrUnlocked", resourceCulture);
            }
        }
        
        public static string StrUnmatchedPages {
            get {
                return ResourceManager.GetString("StrUnmatchedPages", resourceCulture);
            }
        }
        
        public static string StrUnmatchedPagesNewRevisionFormat {
            get {
                return ResourceManager.GetString("StrUnmatchedPagesNewRevisionFormat", resourceCulture);
            }
        }
        
        public static string StrUnmatchedPagesPreviousRevisionFormat {
            get {
                return ResourceManager.GetString("StrUnmatchedPagesPreviousRevisionFormat", resourceCulture);
            }
        }
        
        public static string StrUnpin {
            get {
                return ResourceManager.GetString("StrUnpin", resourceCulture);
            }
        }
        
        public static string StrUnpinFile {
            get {
                return ResourceManager.GetString("StrUnpinFile", resourceCulture);
            }
        }
        
        public static string StrUnpinFolder {
            get {
                return ResourceManager.GetString("StrUnpinFolder", resourceCulture);
            }
        }
        
        public static string StrUnregistered {
            get {
                return ResourceManager.GetString("StrUnregistered", resourceCulture);
            }
        }
        
        public static string StrUnsetFirst {
            get {
                return ResourceManager.GetString("StrUnsetFirst", resourceCulture);
            }
        }
        
        public static string StrUnsupported3DSubType {
            get {
                return ResourceManager.GetString("StrUnsupported3DSubType", resourceCulture);
            }
        }
        
        public static string StrUnsupportedTool {
            get {
                return ResourceManager.GetString("StrUnsupportedTool", resourceCulture);
            }
        }
        
        public static string StrUntitled {
            get {
                return ResourceManager.GetString("StrUntitled", resourceCulture);
            }
        }
        
        public static string StrUnused {
            get {
                return ResourceManager.GetString("StrUnused", resourceCulture);
            }
        }
        
        public static string StrUp {
            get {
                return ResourceManager.GetString("StrUp", resourceCulture);
            }
        }
        
        public static string StrUpArrow {
            get {
                return ResourceManager.GetString("StrUpArrow", resourceCulture);
            }
        }
        
        public static string StrUpdatedDocumentProperties {
            get {
                return ResourceManager.GetString("StrUpdatedDocumentProperties", resourceCulture);
            }
        }
        
        public static string StrUpdatedDocumentSettings {
            get {
                return ResourceManager.GetString("StrUpdatedDocumentSettings", resourceCulture);
            }
        }
        
        public static string StrUpdateHeaderFooter {
            get {
                return ResourceManager.GetString("StrUpdateHeaderFooter", resourceCulture);
            }
        }
        
        public static string StrUpdateMarkupLegend {
            get {
                return ResourceManager.GetString("StrUpdateMarkupLegend", resourceCulture);
            }
        }
        
        public static string StrUpdateMeasure {
            get {
                return ResourceManager.GetString("StrUpdateMeasure", resourceCulture);
            }
        }
        
        public static string StrUpdateProjectCopy {
            get {
                return ResourceManager.GetString("StrUpdateProjectCopy", resourceCulture);
            }
        }
        
        public static string StrUpdateServerCopy {
            get {
                return ResourceManager.GetString("StrUpdateServerCopy", resourceCulture);
            }
        }
        
        public static string StrUpdating3DViewsDot3X {
            get {
                return ResourceManager.GetString("StrUpdating3DViewsDot3X", resourceCulture);
            }
        }
        
        public static string StrUpdatingDot3X {
            get {
                return ResourceManager.GetString("StrUpdatingDot3X", resourceCulture);
            }
        }
        
        public static string StrUpdatingMarkupInformationDot3X {
            get {
                return ResourceManager.GetString("StrUpdatingMarkupInformationDot3X", resourceCulture);
            }
        }
        
        public static string StrUpdatingProjectInformation {
            get {
                return ResourceManager.GetString("StrUpdatingProjectInformation", resourceCulture);
            }
        }
        
        public static string StrUpdatingSequencesDot3X {
            get {
                return ResourceManager.GetString("StrUpdatingSequencesDot3X", resourceCulture);
            }
        }
        
        public static string StrUpdatingX {
            get {
                return ResourceManager.GetString("StrUpdatingX", resourceCulture);
            }
        }
        
        public static string StrUpgradeRequired {
            get {
                return ResourceManager.GetString("StrUpgradeRequired", resourceCulture);
            }
        }
        
        public static string StrUpLeftArrow {
            get {
                return ResourceManager.GetString("StrUpLeftArrow", resourceCulture);
            }
        }
        
        public static string StrUploadCanceled {
            get {
                return ResourceManager.GetString("StrUploadCanceled", resourceCulture);
            }
        }
        
        public static string StrUploadFailed {
            get {
                return ResourceManager.GetString("StrUploadFailed", resourceCulture);
            }
        }
        
        public static string StrUploadFiles {
            get {
                return ResourceManager.GetString("StrUploadFiles", resourceCulture);
            }
        }
        
        public static string StrUploadFolder {
            get {
                return ResourceManager.GetString("StrUploadFolder", resourceCulture);
            }
        }
        
        public static string StrUploading {
            get {
                return ResourceManager.GetString("StrUploading", resourceCulture);
            }
        }
        
        public static string StrUploadingDot3X {
            get {
                return ResourceManager.GetString("StrUploadingDot3X", resourceCulture);
            }
        }
        
        public static string StrUploadingXDot3X {
            get {
                return ResourceManager.GetString("StrUploadingXDot3X", resourceCulture);
            }
        }
        
        public static string StrUploadingXFiles {
            get {
                return ResourceManager.GetString("StrUploadingXFiles", resourceCulture);
            }
        }
        
        public static string StrUploadMarkup {
            get {
                return ResourceManager.GetString("StrUploadMarkup", resourceCulture);
            }
        }
        
        public static string StrUploadMarkupPopupUpdate {
            get {
                return ResourceManager.GetString("StrUploadMarkupPopupUpdate", resourceCulture);
            }
        }
        
        public static string StrUploadMarkupResources {
            get {
                return ResourceManager.GetString("StrUploadMarkupResources", resourceCulture);
            }
        }
        
        public static string StrUploadPendingView {
            get {
                return ResourceManager.GetString("StrUploadPendingView", resourceCulture);
            }
        }
        
        public static string StrUseADFS {
            get {
                return ResourceManager.GetString("StrUseADFS", resourceCulture);
            }
        }
        
        public static string StrUseBookmarksNames {
            get {
                return ResourceManager.GetString("StrUseBookmarksNames", resourceCulture);
            }
        }
        
        public static string StrUseOpenID {
            get {
                return ResourceManager.GetString("StrUseOpenID", resourceCulture);
            }
        }
        
        public static string StrUser {
            get {
                return ResourceManager.GetString("StrUser", resourceCulture);
            }
        }
        
        public static string StrUserAccess {
            get {
                return ResourceManager.GetString("StrUserAccess", resourceCulture);
            }
        }
        
        public static string StrUserHasAlreadyBeenSpecified {
            get {
                return ResourceManager.GetString("StrUserHasAlreadyBeenSpecified", resourceCulture);
            }
        }
        
        public static string StrUsersCanAddFilesOrFoldersToThisProject {
            get {
                return ResourceManager.GetString("StrUsersCanAddFilesOrFoldersToThisProject", resourceCulture);
            }
        }
        
        public static string StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn {
            get {
                return ResourceManager.GetString("StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn", resourceCulture);
            }
        }
        
        public static string StrUsersCanControlWhichUsersCanAccessThisProject {
            get {
                return ResourceManager.GetString("StrUsersCanControlWhichUsersCanAccessThisProject", resourceCulture);
            }
        }
        
        public static string StrUsersCanCreateLinkstoShareProjectFiles {
            get {
                return ResourceManager.GetString("StrUsersCanCreateLinkstoShareProjectFiles", resourceCulture);
            }
        }
        
        public static string StrUsersCanDeleteFilesOrFoldersInThisProject {
            get {
                return ResourceManager.GetString("StrUsersCanDeleteFilesOrFoldersInThisProject", resourceCulture);
            }
        }
    }
}
