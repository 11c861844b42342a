/*
 * Exposes localized text as read-only instance properties, each returning the same-named static
 * member of the Resources class. No getter here transforms, caches or combines values. Every read
 * goes straight through to Resources, so a caller sees whatever that member yields at the moment
 * of access. Callers need no setup or call order beyond having an instance.
 */
using System;


using System.Resources;
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization{
	public partial class CoreLocBind{
		/// <summary>
		/// Every getter names its Resources member directly, with no string key or computed lookup.
		/// Renaming or removing a member of Resources makes this line fail at compile time rather
		/// than at run time. Each property name matches its Resources member name exactly, and new
		/// entries should follow that one-to-one pattern.
		/// </summary>
		public String StrTheFollowingIssuesMayPreventStaplerFromSuccessfully {
			get { return Resources.StrTheFollowingIssuesMayPreventStaplerFromSuccessfully; }
		}
		/// <summary>
		/// Names ending in Colon refer to separate Resources members from their base names, such as
		/// StrTheme here. Editing one entry leaves the other unchanged, so both may need updating
		/// together.
		/// </summary>
		public String StrThemeColon {
			get { return Resources.StrThemeColon; }
		}
		public String StrThenBy {
			get { return Resources.StrThenBy; }
		}
		public String StrThereAreDifferencesBetweenTheMeasurementTotalsIn {
			get { return Resources.StrThereAreDifferencesBetweenTheMeasurementTotalsIn; }
		}
		/// <summary>
		/// The StrThereAreNoPages family is a set of independent entries, one per property. No
		/// shared message is reused or formatted with an operation name. Adding a new operation
		/// therefore needs both a new Resources entry and a new property.
		/// </summary>
		public String StrThereAreNoPagesAddHeaders {
			get { return Resources.StrThereAreNoPagesAddHeaders; }
		}
		public String StrThereAreNoPagesCropAndPageSetup {
			get { return Resources.StrThereAreNoPagesCropAndPageSetup; }
		}
		public String StrThereAreNoPagesDeleteHeaders {
			get { return Resources.StrThereAreNoPagesDeleteHeaders; }
		}
		public String StrThereAreNoPagesToAdd {
			get { return Resources.StrThereAreNoPagesToAdd; }
		}
		public String StrThereAreNoPagesToCreateBookmarks {
			get { return Resources.StrThereAreNoPagesToCreateBookmarks; }
		}
		public String StrThereAreNoPagesToCreateHyperlinks {
			get { return Resources.StrThereAreNoPagesToCreateHyperlinks; }
		}
		public String StrThereAreNoPagesToDelete {
			get { return Resources.StrThereAreNoPagesToDelete; }
		}
		public String StrThereAreNoPagesToExtract {
			get { return Resources.StrThereAreNoPagesToExtract; }
		}
		public String StrThereAreNoPagesToFlatten {
			get { return Resources.StrThereAreNoPagesToFlatten; }
		}
		public String StrThereAreNoPagesToLabel {
			get { return Resources.StrThereAreNoPagesToLabel; }
		}
		public String StrThereAreNoPagesToMarkupSpellingMistakes {
			get { return Resources.StrThereAreNoPagesToMarkupSpellingMistakes; }
		}
		public String StrThereAreNoPagesToMigrateTypewrittenText {
			get { return Resources.StrThereAreNoPagesToMigrateTypewrittenText; }
		}
		public String StrThereAreNoPagesToOCR {
			get { return Resources.StrThereAreNoPagesToOCR; }
		}
		public String StrThereAreNoPagesToOperate {
			get { return Resources.StrThereAreNoPagesToOperate; }
		}
		public String StrThereAreNoPagesToRemove {
			get { return Resources.StrThereAreNoPagesToRemove; }
		}
		public String StrThereAreNoPagesToRepair {
			get { return Resources.StrThereAreNoPagesToRepair; }
		}
		public String StrThereAreNoPagesToRotate {
			get { return Resources.StrThereAreNoPagesToRotate; }
		}
		public String StrThereAreNoPagesToStamp {
			get { return Resources.StrThereAreNoPagesToStamp; }
		}
		public String StrThereAreNoPagesToTranslate {
			get { return Resources.StrThereAreNoPagesToTranslate; }
		}
		public String StrThereAreNoPagesToUnFlatten {
			get { return Resources.StrThereAreNoPagesToUnFlatten; }
		}
		public String StrThereWasAProblemUpdatingQuickTip {
			get { return Resources.StrThereWasAProblemUpdatingQuickTip; }
		}
		public String StrTheseFilesAreNoLongerConnectedThisWorkbookThey {
			get { return Resources.StrTheseFilesAreNoLongerConnectedThisWorkbookThey; }
		}
		public String StrTheseFilesWillBeClosedWouldYouLiketoSaveChanges {
			get { return Resources.StrTheseFilesWillBeClosedWouldYouLiketoSaveChanges; }
		}
		public String StrTheSpellingCheckIsComplete {
			get { return Resources.StrTheSpellingCheckIsComplete; }
		}
		/// <summary>
		/// The digits in StrThick2Colon through StrThick6Colon are part of each member's name, not
		/// an index. Nothing here lets a caller pick one by number. Mapping a value to a thickness
		/// label has to be done by naming the property itself.
		/// </summary>
		public String StrThick2Colon {
			get { return Resources.StrThick2Colon; }
		}
		public String StrThick3Colon {
			get { return Resources.StrThick3Colon; }
		}
		public String StrThick4Colon {
			get { return Resources.StrThick4Colon; }
		}
		public String StrThick5Colon {
			get { return Resources.StrThick5Colon; }
		}
		public String StrThick6Colon {
			get { return Resources.StrThick6Colon; }
		}
		public String StrThickColon {
			get { return Resources.StrThickColon; }
		}
		public String StrThinColon {
			get { return Resources.StrThinColon; }
		}
		public String StrThisActionRequiresSwitchingAnotherStudioServerAt {
			get { return Resources.StrThisActionRequiresSwitchingAnotherStudioServerAt; }
		}
		public String StrThisActionRequiresSwitchingServer {
			get { return Resources.StrThisActionRequiresSwitchingServer; }
		}
		public String StrThisWillRemoveLayersFromPageContentAndAnnotations {
			get { return Resources.StrThisWillRemoveLayersFromPageContentAndAnnotations; }
		}
		public String StrThousandsSeparator {
			get { return Resources.StrThousandsSeparator; }
		}
		public String StrThousandsSeparatorColon {
			get { return Resources.StrThousandsSeparatorColon; }
		}
		public String StrThree {
			get { return Resources.StrThree; }
		}
		public String StrThreeWeeksAgo {
			get { return Resources.StrThreeWeeksAgo; }
		}
		public String StrThreeWeeksAway {
			get { return Resources.StrThreeWeeksAway; }
		}
		public String StrThumbnailColon {
			get { return Resources.StrThumbnailColon; }
		}
		public String StrThursday {
			get { return Resources.StrThursday; }
		}
		public String StrTIFFCompressionColon {
			get { return Resources.StrTIFFCompressionColon; }
		}
		public String StrTiltX {
			get { return Resources.StrTiltX; }
		}
		public String StrTiltY {
			get { return Resources.StrTiltY; }
		}
		public String StrTime {
			get { return Resources.StrTime; }
		}
		public String StrTimeColon {
			get { return Resources.StrTimeColon; }
		}
		public String StrTimeOptions {
			get { return Resources.StrTimeOptions; }
		}
		public String StrTimes {
			get { return Resources.StrTimes; }
		}
		public String StrTimestampColonSpace {
			get { return Resources.StrTimestampColonSpace; }
		}
		public String StrTipsXMLDoesNotContainAnyTips {
			get { return Resources.StrTipsXMLDoesNotContainAnyTips; }
		}
		public String StrTipXMLFileIsMissing {
			get { return Resources.StrTipXMLFileIsMissing; }
		}
		public String StrTitle {
			get { return Resources.StrTitle; }
		}
		/// <summary>
		/// StrTitle2 and StrTitle are distinct members, and the trailing digit does not make one
		/// derive from the other.
		/// </summary>
		public String StrTitle2 {
			get { return Resources.StrTitle2; }
		}
		public String StrTitleAskAttachLogsSupport {
			get { return Resources.StrTitleAskAttachLogsSupport; }
		}
		public String StrTitleBatchMatchAdvancedFormat {
			get { return Resources.StrTitleBatchMatchAdvancedFormat; }
		}
		public String StrTitleColon {
			get { return Resources.StrTitleColon; }
		}
		public String StrTitleConfirmOverwrite {
			get { return Resources.StrTitleConfirmOverwrite; }
		}
		public String StrTL {
			get { return Resources.StrTL; }
		}
		public String StrTo {
			get { return Resources.StrTo; }
		}
		/// <summary>
		/// StrTo, StrTo1, StrToColon and its two suffixed variants are five unrelated lookups.
		/// Whichever property a caller binds to decides which entry it gets.
		/// </summary>
		public String StrTo1 {
			get { return Resources.StrTo1; }
		}
		public String StrToApplyAboveCustomColumnsNewPDFDocumentsClickSave {
			get { return Resources.StrToApplyAboveCustomColumnsNewPDFDocumentsClickSave; }
		}
		public String StrToBackground {
			get { return Resources.StrToBackground; }
		}
		public String StrToColon {
			get { return Resources.StrToColon; }
		}
		/// <summary>
		/// The _RangeContext and _LanguageContext suffixes give this entry and the next their own
		/// Resources members. The same base name can therefore hold different text per use site
		/// without the properties sharing a value.
		/// </summary>
		public String StrToColon_RangeContext {
			get { return Resources.StrToColon_RangeContext; }
		}
		public String StrToColon_LanguageContext {
			get { return Resources.StrToColon_LanguageContext; }
		}
		public String StrToday {
			get { return Resources.StrToday; }
		}
		public String StrToFile {
			get { return Resources.StrToFile; }
		}
		public String StrToggleCrossSection {
			get { return Resources.StrToggleCrossSection; }
		}
		public String StrToggleFullScreenWithViewMode {
			get { return Resources.StrToggleFullScreenWithViewMode; }
		}
		public String StrToggleMode {
			get { return Resources.StrToggleMode; }
		}
		public String StrTolerance {
			get { return Resources.StrTolerance; }
		}
		public String StrTomorrow {
			get { return Resources.StrTomorrow; }
		}
		public String StrTonerLow {
			get { return Resources.StrTonerLow; }
		}
		public String StrToolbar {
			get { return Resources.StrToolbar; }
		}
		public String StrToolbarColon {
			get { return Resources.StrToolbarColon; }
		}
		public String StrToolbarIntegrationOnly {
			get { return Resources.StrToolbarIntegrationOnly; }
		}
		public String StrToolbarIntegrationOnly1 {
			get { return Resources.StrToolbarIntegrationOnly1; }
		}
		public String StrToolbars {
			get { return Resources.StrToolbars; }
		}
		public String StrToolChestItemMove {
			get { return Resources.StrToolChestItemMove; }
		}
		public String StrToolChestItemWouldYouLikeToMove {
			get { return Resources.StrToolChestItemWouldYouLikeToMove; }
		}
		public String StrTools {
			get { return Resources.StrTools; }
		}
		public String StrToolsAmp {
			get { return Resources.StrToolsAmp; }
		}
		public String StrToolset {
			get { return Resources.StrToolset; }
		}
		public String StrToolSetAlreadyExistsWouldYouLikeToOverwrite {
			get { return Resources.StrToolSetAlreadyExistsWouldYouLikeToOverwrite; }
		}
		public String StrToolSetAlreadyLoaded {
			get { return Resources.StrToolSetAlreadyLoaded; }
		}
		public String StrToolSetHasUnsavedChangesWouldYouLikeToSave {
			get { return Resources.StrToolSetHasUnsavedChangesWouldYouLikeToSave; }
		}
		public String StrToolSetLoadingPleaseTryAgainAfterCompleted {
			get { return Resources.StrToolSetLoadingPleaseTryAgainAfterCompleted; }
		}
		public String StrToolSetLock {
			get { return Resources.StrToolSetLock; }
		}
		public String StrToolSetNotInitalizedTryAgainLater {
			get { return Resources.StrToolSetNotInitalizedTryAgainLater; }
		}
		public String StrToolStrip {
			get { return Resources.StrToolStrip; }
		}
		public String StrToolStrip1 {
			get { return Resources.StrToolStrip1; }
		}
		public String StrToolStripAdvancedText {
			get { return Resources.StrToolStripAdvancedText; }
		}
		/// <summary>
		/// Members sit in case-insensitive ordinal name order, which is why StrToolStripButton10,
		/// 11 and 121 come before StrToolStripButton2. The order has no effect on behavior and only
		/// helps in finding an entry. StrToolStripButton121 is its own member and does not imply
		/// any entries between 12 and 120.
		/// </summary>
		public String StrToolStripButton1 {
			get { return Resources.StrToolStripButton1; }
		}
		public String StrToolStripButton10 {
			get { return Resources.StrToolStripButton10; }
		}
		public String StrToolStripButton11 {
			get { return Resources.StrToolStripButton11; }
		}
		public String StrToolStripButton121 {
			get { return Resources.StrToolStripButton121; }
		}
		public String StrToolStripButton2 {
			get { return Resources.StrToolStripButton2; }
		}
		public String StrToolStripButton3 {
			get { return Resources.StrToolStripButton3; }
		}
		public String StrToolStripButton4 {
			get { return Resources.StrToolStripButton4; }
		}
		public String StrToolStripButton5 {
			get { return Resources.StrToolStripButton5; }
		}
		public String StrToolStripButton6 {
			get { return Resources.StrToolStripButton6; }
		}
		public String StrToolStripButton7 {
			get { return Resources.StrToolStripButton7; }
		}
		public String StrToolStripButton8 {
			get { return Resources.StrToolStripButton8; }
		}
		public String StrToolStripButton9 {
			get { return Resources.StrToolStripButton9; }
		}
		public String StrToolStripContainer {
			get { return Resources.StrToolStripContainer; }
		}
		public String StrToolStripDestinations {
			get { return Resources.StrToolStripDestinations; }
		}
		public String StrToolStripHyperlinks {
			get { return Resources.StrToolStripHyperlinks; }
		}
		public String StrToolStripMenuItemTargetPoint {
			get { return Resources.StrToolStripMenuItemTargetPoint; }
		}
		public String StrToolStripSketch {
			get { return Resources.StrToolStripSketch; }
		}
		public String StrToolStripStudio {
			get { return Resources.StrToolStripStudio; }
		}
		public String StrToolStripStyle {
			get { return Resources.StrToolStripStyle; }
		}
		public String StrToolStripZoom {
			get { return Resources.StrToolStripZoom; }
		}
		/// <summary>
		/// StrTooltipColon and the StrToolTip names below differ in letter case only in how the
		/// member names are written. C# names are case-sensitive, so each property must use exactly
		/// the spelling of its Resources member.
		/// </summary>
		public String StrTooltipColon {
			get { return Resources.StrTooltipColon; }
		}
		public String StrToolTipIncludeQuantity {
			get { return Resources.StrToolTipIncludeQuantity; }
		}
		public String StrToolTipIncludeUnits {
			get { return Resources.StrToolTipIncludeUnits; }
		}
		public String StrTop {
			get { return Resources.StrTop; }
		}
		public String StrTopAlignment {
			get { return Resources.StrTopAlignment; }
		}
		public String StrTopColon {
			get { return Resources.StrTopColon; }
		}
		public String StrTopLevelBookmarks {
			get { return Resources.StrTopLevelBookmarks; }
		}
		public String StrTopLevelBookmarksOnly {
			get { return Resources.StrTopLevelBookmarksOnly; }
		}
		public String StrTopLevelOnlyBookmarks {
			get { return Resources.StrTopLevelOnlyBookmarks; }
		}
		public String StrTotalColon {
			get { return Resources.StrTotalColon; }
		}
		public String StrTotalFiles {
			get { return Resources.StrTotalFiles; }
		}
		public String StrTotalFilesColon {
			get { return Resources.StrTotalFilesColon; }
		}
		public String StrTotalFolders {
			get { return Resources.StrTotalFolders; }
		}
		public String StrTotalFoldersColon {
			get { return Resources.StrTotalFoldersColon; }
		}
		public String StrTotals {
			get { return Resources.StrTotals; }
		}
		public String StrTotalsColon {
			get { return Resources.StrTotalsColon; }
		}
		public String StrTotalSpace {
			get { return Resources.StrTotalSpace; }
		}
		public String StrTotalSpaceColon {
			get { return Resources.StrTotalSpaceColon; }
		}
		public String StrTotalTime {
			get { return Resources.StrTotalTime; }
		}
		public String StrTotalUsers {
			get { return Resources.StrTotalUsers; }
		}
		public String StrTotalUsersColon {
			get { return Resources.StrTotalUsersColon; }
		}
		public String StrTouchInputColon {
			get { return Resources.StrTouchInputColon; }
		}
		public String StrToWorkOffline {
			get { return Resources.StrToWorkOffline; }
		}
		/// <summary>
		/// The StrTransaction entries are plain strings with no parameters. Any text that varies
		/// per use has to be composed by the caller from the returned value.
		/// </summary>
		public String StrTransactionAddAction {
			get { return Resources.StrTransactionAddAction; }
		}
		public String StrTransactionAddGlobalScript {
			get { return Resources.StrTransactionAddGlobalScript; }
		}
		public String StrTransactionAddItem {
			get { return Resources.StrTransactionAddItem; }
		}
		public String StrTransactionCalculationChanged {
			get { return Resources.StrTransactionCalculationChanged; }
		}
		public String StrTransactionChangeCheckBoxExportValue {
			get { return Resources.StrTransactionChangeCheckBoxExportValue; }
		}
		public String StrTransactionDeleteGlobalScript {
			get { return Resources.StrTransactionDeleteGlobalScript; }
		}
		public String StrTransactionDeleteItem {
			get { return Resources.StrTransactionDeleteItem; }
		}
		public String StrTransactionDetectFormFields {
			get { return Resources.StrTransactionDetectFormFields; }
		}
		public String StrTransactionEditCustomCalculationField {
			get { return Resources.StrTransactionEditCustomCalculationField; }
		}
		public String StrTransactionEditGlobalScript {
			get { return Resources.StrTransactionEditGlobalScript; }
		}
		public String StrTransactionEditSimplifiedFieldNotation {
			get { return Resources.StrTransactionEditSimplifiedFieldNotation; }
		}
		public String StrTransactionExportValueChanged {
			get { return Resources.StrTransactionExportValueChanged; }
		}
		public String StrTransactionMoveActionDown {
			get { return Resources.StrTransactionMoveActionDown; }
		}
		public String StrTransactionMoveActionUp {
			get { return Resources.StrTransactionMoveActionUp; }
		}
		public String StrTransactionMoveItemDown {
			get { return Resources.StrTransactionMoveItemDown; }
		}
		public String StrTransactionMoveItemUp {
			get { return Resources.StrTransactionMoveItemUp; }
		}
		public String StrTransactionNewFormat {
			get { return Resources.StrTransactionNewFormat; }
		}
		public String StrTransactionNoValidation {
			get { return Resources.StrTransactionNoValidation; }
		}
		public String StrTransactionOrderColumn {
			get { return Resources.StrTransactionOrderColumn; }
		}
		public String StrTransactionOrderRow {
			get { return Resources.StrTransactionOrderRow; }
		}
		public String StrTransactionOrderUndefined {
			get { return Resources.StrTransactionOrderUndefined; }
		}
		public String StrTransactionRenameFieldsInCalculation {
			get { return Resources.StrTransactionRenameFieldsInCalculation; }
		}
		public String StrTransactionSelectIcon {
			get { return Resources.StrTransactionSelectIcon; }
		}
		public String StrTransactionSelectIcon1 {
			get { return Resources.StrTransactionSelectIcon1; }
		}
		public String StrTransactionSetCheckedByDefault {
			get { return Resources.StrTransactionSetCheckedByDefault; }
		}
		public String StrTransactionSetRadioButtonInUnison {
			get { return Resources.StrTransactionSetRadioButtonInUnison; }
		}
		public String StrTransactionSortFormFields {
			get { return Resources.StrTransactionSortFormFields; }
		}
		public String StrTransactionUpdateRadioButtonChoice {
			get { return Resources.StrTransactionUpdateRadioButtonChoice; }
		}
		public String StrTransactionUpdateSimpleCalculation {
			get { return Resources.StrTransactionUpdateSimpleCalculation; }
		}
		public String StrTransactionValidationFromChanged {
			get { return Resources.StrTransactionValidationFromChanged; }
		}
		public String StrTransactionValidationRange {
			get { return Resources.StrTransactionValidationRange; }
		}
		public String StrTransactionValidationToChanged {
			get { return Resources.StrTransactionValidationToChanged; }
		}
		public String StrTransferData {
			get { return Resources.StrTransferData; }
		}
		public String StrTransferHyperlinksAndAttributes {
			get { return Resources.StrTransferHyperlinksAndAttributes; }
		}
		public String StrTransform {
			get { return Resources.StrTransform; }
		}
		public String StrTransition {
			get { return Resources.StrTransition; }
		}
		public String StrTranslateMarkups {
			get { return Resources.StrTranslateMarkups; }
		}
		public String StrTranslatingMarkups {
			get { return Resources.StrTranslatingMarkups; }
		}
		public String StrTransparencyColon {
			get { return Resources.StrTransparencyColon; }
		}
		public String StrTransparent {
			get { return Resources.StrTransparent; }
		}
		public String StrTransparentBackground {
			get { return Resources.StrTransparentBackground; }
		}
		public String StrTransparentBoundingBox {
			get { return Resources.StrTransparentBoundingBox; }
		}
		public String StrTransparentBoundingBoxOutline {
			get { return Resources.StrTransparentBoundingBoxOutline; }
		}
		public String StrTransparentWireframe {
			get { return Resources.StrTransparentWireframe; }
		}
		public String StrTrappedColon {
			get { return Resources.StrTrappedColon; }
		}
		public String StrTraverse {
			get { return Resources.StrTraverse; }
		}
		public String StrTree {
			get { return Resources.StrTree; }
		}
		public String StrTreeStyle {
			get { return Resources.StrTreeStyle; }
		}
		public String StrTriangle {
			get { return Resources.StrTriangle; }
		}
		public String StrTriggerColon {
			get { return Resources.StrTriggerColon; }
		}
		public String StrTrimBox {
			get { return Resources.StrTrimBox; }
		}
		/// <summary>
		/// StrTrue returns text from Resources, not a Boolean, and nothing here converts it.
		/// Comparing it with a parsed value gives results that depend on whatever the entry
		/// contains.
		/// </summary>
		public String StrTrue {
			get { return Resources.StrTrue; }
		}
		public String StrTrueColor24bit {
			get { return Resources.StrTrueColor24bit; }
		}
		public String StrTrust {
			get { return Resources.StrTrust; }
		}
		public String StrTrustCertifiedDocuments {
			get { return Resources.StrTrustCertifiedDocuments; }
		}
		public String StrTrustedIdentitiesColon {
			get { return Resources.StrTrustedIdentitiesColon; }
		}
		public String StrTrustedPDFsAreAllowedExecuteSecureJavaScriptFunctionality {
			get { return Resources.StrTrustedPDFsAreAllowedExecuteSecureJavaScriptFunctionality; }
		}
		public String StrTryingToUnzipArchiveButZipFileIsMissing {
			get { return Resources.StrTryingToUnzipArchiveButZipFileIsMissing; }
		}
		public String StrTuesday {
			get { return Resources.StrTuesday; }
		}
		public String StrTurnOnDimmer {
			get { return Resources.StrTurnOnDimmer; }
		}
		public String StrTwo {
			get { return Resources.StrTwo; }
		}
		public String StrTwoWeeksAgo {
			get { return Resources.StrTwoWeeksAgo; }
		}
		public String StrTwoWeeksAway {
			get { return Resources.StrTwoWeeksAway; }
		}
		public String StrType {
			get { return Resources.StrType; }
		}
		/// <summary>
		/// Any property can be read but none can be assigned, because every member shown has only a
		/// getter. Changing the text means changing the Resources entry, not this class.
		/// </summary>
		public String StrTypeColon {
			get { return Resources.StrTypeColon; }
		}
		
    }
}
