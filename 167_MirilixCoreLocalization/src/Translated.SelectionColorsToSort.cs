/*
 * Exposes a flat set of read-only string properties on the sealed class Translated. Each one
 * forwards to the member with exactly the same name on Resources, from the Properties.Translated
 * namespace. No property stores, caches, checks or changes a value, so each read returns whatever
 * Resources gives at that moment. Calls may come in any order, because the class holds no state of
 * its own. Adding a string means adding a Resources member and a matching getter here.
 */
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization {
	/// <summary>
	/// Access to translatable strings
	/// </summary>
	public sealed partial class Translated {
		/// <summary>
		/// Each getter in this class works the same way: it reads the same-named Resources member
		/// on every access and returns it as is. If Resources yields null or a different value
		/// between two reads, the caller sees that directly, because there is no fallback or stored
		/// copy here.
		/// </summary>
		public string StrSetSelectionColors {
			get { return Resources.StrSetSelectionColors; }
		}

		/// <summary>
		/// The property name and the Resources member it reads match character for character.
		/// Renaming only one side breaks the build, and renaming both changes the public name for
		/// every caller.
		/// </summary>
		public string StrSetStateAs {
			get { return Resources.StrSetStateAs; }
		}

		public string StrSetStatusToX {
			get { return Resources.StrSetStatusToX; }
		}

		public string StrSetsToggleThumbnails {
			get { return Resources.StrSetsToggleThumbnails; }
		}

		public string StrSetsUnitsForRulersGridAndLayout {
			get { return Resources.StrSetsUnitsForRulersGridAndLayout; }
		}

		public string StrSetsVersionWarningTitle {
			get { return Resources.StrSetsVersionWarningTitle; }
		}

		public string StrSetTemplateFolder {
			get { return Resources.StrSetTemplateFolder; }
		}

		public string StrSettingDetails {
			get { return Resources.StrSettingDetails; }
		}

		/// <summary>
		/// These four settings-related properties each read their own Resources member. Editing the
		/// resource behind one of them leaves the other three unchanged.
		/// </summary>
		public string StrSettings {
			get { return Resources.StrSettings; }
		}

		public string StrSettingsAmp {
			get { return Resources.StrSettingsAmp; }
		}

		public string StrSettingsColon {
			get { return Resources.StrSettingsColon; }
		}

		public string StrSettingsEllipsis {
			get { return Resources.StrSettingsEllipsis; }
		}

		/// <summary>
		/// This is an instance property, so callers need a Translated object to read it. Because
		/// the class is sealed, no subclass can override or hide these getters.
		/// </summary>
		public string StrSetToCurrentView {
			get { return Resources.StrSetToCurrentView; }
		}

		public string StrShadedIllustration {
			get { return Resources.StrShadedIllustration; }
		}

		public string StrShadedVertices {
			get { return Resources.StrShadedVertices; }
		}

		public string StrShadedViewportOptions {
			get { return Resources.StrShadedViewportOptions; }
		}

		public string StrShadedWireframe {
			get { return Resources.StrShadedWireframe; }
		}

		public string StrShadePlotColon {
			get { return Resources.StrShadePlotColon; }
		}

		public string StrShapeColon {
			get { return Resources.StrShapeColon; }
		}

		public string StrShapeProperties {
			get { return Resources.StrShapeProperties; }
		}

		public string StrShapes {
			get { return Resources.StrShapes; }
		}

		public string StrShareFile {
			get { return Resources.StrShareFile; }
		}

		public string StrShareFileForColon {
			get { return Resources.StrShareFileForColon; }
		}

		public string StrShareItems {
			get { return Resources.StrShareItems; }
		}

		public string StrShareLink {
			get { return Resources.StrShareLink; }
		}

		/// <summary>
		/// Each property in this group is a separate Resources lookup. Nothing ties them together
		/// in this class, so any one of them can be removed without affecting the rest, unless
		/// callers use it.
		/// </summary>
		public string StrSharePointCheckinComments {
			get { return Resources.StrSharePointCheckinComments; }
		}

		public string StrSharePointFileProperties {
			get { return Resources.StrSharePointFileProperties; }
		}

		public string StrSharePointLimitedPersonMatchesFormat {
			get { return Resources.StrSharePointLimitedPersonMatchesFormat; }
		}

		public string StrSharePointOpenFromWebBrowser {
			get { return Resources.StrSharePointOpenFromWebBrowser; }
		}

		public string StrSharePointOptions {
			get { return Resources.StrSharePointOptions; }
		}

		public string StrSharePointOptionsEllipsis {
			get { return Resources.StrSharePointOptionsEllipsis; }
		}

		public string StrSharePointOverwrite {
			get { return Resources.StrSharePointOverwrite; }
		}

		public string StrSharePointVersionHistory {
			get { return Resources.StrSharePointVersionHistory; }
		}

		public string StrShareSettings {
			get { return Resources.StrShareSettings; }
		}

		public string StrSheet {
			get { return Resources.StrSheet; }
		}

		public string StrSheetName {
			get { return Resources.StrSheetName; }
		}

		/// <summary>
		/// The sheet name and number variants below are all distinct members with distinct
		/// resources, even where their names overlap. Callers choose the variant they need; nothing
		/// here picks one for them.
		/// </summary>
		public string StrSheetNameAndSheetNumber {
			get { return Resources.StrSheetNameAndSheetNumber; }
		}

		public string StrSheetNameOnly {
			get { return Resources.StrSheetNameOnly; }
		}

		public string StrSheetNumber {
			get { return Resources.StrSheetNumber; }
		}

		public string StrSheetNumberOnly {
			get { return Resources.StrSheetNumberOnly; }
		}

		public string StrSheetNumberRevisionNumber {
			get { return Resources.StrSheetNumberRevisionNumber; }
		}

		public string StrSheets {
			get { return Resources.StrSheets; }
		}

		public string StrSheetTab {
			get { return Resources.StrSheetTab; }
		}

		public string StrSheetType {
			get { return Resources.StrSheetType; }
		}

		public string StrShift {
			get { return Resources.StrShift; }
		}

		public string StrShortcutCtrl {
			get { return Resources.StrShortcutCtrl; }
		}

		public string StrShortcutDescVu {
			get { return Resources.StrShortcutDescVu; }
		}

		/// <summary>
		/// Each getter only reads a value and has no side effects, so calling it from several
		/// threads at once adds no shared state in this class.
		/// </summary>
		public string StrShow3DHoverBar {
			get { return Resources.StrShow3DHoverBar; }
		}

		public string StrShow3DModelTree {
			get { return Resources.StrShow3DModelTree; }
		}

		public string StrShow3DOrientationAxis {
			get { return Resources.StrShow3DOrientationAxis; }
		}

		public string StrShow3DRotationCenter {
			get { return Resources.StrShow3DRotationCenter; }
		}

		public string StrShowAll {
			get { return Resources.StrShowAll; }
		}

		public string StrShowAllBoxes {
			get { return Resources.StrShowAllBoxes; }
		}

		public string StrShowAllLayers {
			get { return Resources.StrShowAllLayers; }
		}

		public string StrShowAllPages {
			get { return Resources.StrShowAllPages; }
		}

		public string StrShowAllParts {
			get { return Resources.StrShowAllParts; }
		}

		public string StrShowAuthorAndDateInPopUps {
			get { return Resources.StrShowAuthorAndDateInPopUps; }
		}

		public string StrShowBatchCompleteDialog {
			get { return Resources.StrShowBatchCompleteDialog; }
		}

		public string StrShowBoundingBox {
			get { return Resources.StrShowBoundingBox; }
		}

		public string StrShowCaption {
			get { return Resources.StrShowCaption; }
		}

		public string StrShowCaptionLeaderLine {
			get { return Resources.StrShowCaptionLeaderLine; }
		}

		public string StrShowCentroid {
			get { return Resources.StrShowCentroid; }
		}

		public string StrShowCheckoutReview {
			get { return Resources.StrShowCheckoutReview; }
		}

		public string StrShowClippedAsTransparent {
			get { return Resources.StrShowClippedAsTransparent; }
		}

		public string StrShowColon {
			get { return Resources.StrShowColon; }
		}

		public string StrShowColumnHeaders {
			get { return Resources.StrShowColumnHeaders; }
		}

		public string StrShowCoverPageInSideBySide {
			get { return Resources.StrShowCoverPageInSideBySide; }
		}

		public string StrShowCrossSection {
			get { return Resources.StrShowCrossSection; }
		}

		public string StrShowEmptyColumns {
			get { return Resources.StrShowEmptyColumns; }
		}

		public string StrShowExportLayers {
			get { return Resources.StrShowExportLayers; }
		}

		public string StrShowFilename {
			get { return Resources.StrShowFilename; }
		}

		public string StrShowHyperlinksMarkups {
			get { return Resources.StrShowHyperlinksMarkups; }
		}

		public string StrShowInAllProfiles {
			get { return Resources.StrShowInAllProfiles; }
		}

		/// <summary>
		/// StrShowLatestVersionOnly here and StrShowOnlyLatestVersion further down are two separate
		/// members, each backed by its own resource. Merging them would break any caller that uses
		/// either name.
		/// </summary>
		public string StrShowLatestVersionOnly {
			get { return Resources.StrShowLatestVersionOnly; }
		}

		public string StrShowLayer {
			get { return Resources.StrShowLayer; }
		}

		public string StrShowLayersOnPageOnly {
			get { return Resources.StrShowLayersOnPageOnly; }
		}

		public string StrShowLog {
			get { return Resources.StrShowLog; }
		}

		public string StrShowMeasurementTools {
			get { return Resources.StrShowMeasurementTools; }
		}

		public string StrShowMeasurementValueForDominantMarkupOnly {
			get { return Resources.StrShowMeasurementValueForDominantMarkupOnly; }
		}

		public string StrShowModelTree {
			get { return Resources.StrShowModelTree; }
		}

		public string StrShowOnlyDominantMarkupMeasurementValueForSmartGroup {
			get { return Resources.StrShowOnlyDominantMarkupMeasurementValueForSmartGroup; }
		}

		public string StrShowOnlyLatestVersion {
			get { return Resources.StrShowOnlyLatestVersion; }
		}

		public string StrShowOnStartup {
			get { return Resources.StrShowOnStartup; }
		}

		public string StrShowOverwriteDialog {
			get { return Resources.StrShowOverwriteDialog; }
		}

		public string StrShowPageLabel {
			get { return Resources.StrShowPageLabel; }
		}

		/// <summary>
		/// Member order in this class has no effect on behaviour. Entries are not strictly
		/// alphabetical, for example StrShowFilePaths comes after StrShowPaths, so search by name
		/// rather than by position.
		/// </summary>
		public string StrShowPaths {
			get { return Resources.StrShowPaths; }
		}

		public string StrShowFilePaths {
			get { return Resources.StrShowFilePaths; }
		}

		public string StrShowFiles {
			get { return Resources.StrShowFiles; }
		}

		public string StrShowPreviewOfPDF {
			get { return Resources.StrShowPreviewOfPDF; }
		}

		public string StrShowPrintLayers {
			get { return Resources.StrShowPrintLayers; }
		}

		public string StrShowPropertiesInPopup {
			get { return Resources.StrShowPropertiesInPopup; }
		}

		public string StrShowRecentFilesOnOpen {
			get { return Resources.StrShowRecentFilesOnOpen; }
		}

		public string StrShowRecentFilesOnStartup {
			get { return Resources.StrShowRecentFilesOnStartup; }
		}

		public string StrShowResultsInViewer {
			get { return Resources.StrShowResultsInViewer; }
		}

		public string StrShowScriptErrors {
			get { return Resources.StrShowScriptErrors; }
		}

		public string StrShowSectionBox {
			get { return Resources.StrShowSectionBox; }
		}

		public string StrShowSegmentValues {
			get { return Resources.StrShowSegmentValues; }
		}

		public string StrShowSessions {
			get { return Resources.StrShowSessions; }
		}

		public string StrShowSpaces {
			get { return Resources.StrShowSpaces; }
		}

		public string StrShowSplashScreen {
			get { return Resources.StrShowSplashScreen; }
		}

		public string StrShowStartupDialog {
			get { return Resources.StrShowStartupDialog; }
		}

		public string StrShowText {
			get { return Resources.StrShowText; }
		}

		public string StrShowTextUpright {
			get { return Resources.StrShowTextUpright; }
		}

		public string StrShowTitle {
			get { return Resources.StrShowTitle; }
		}

		public string StrShowToolbar {
			get { return Resources.StrShowToolbar; }
		}

		public string StrShowVerticalScrollbarOnLeft {
			get { return Resources.StrShowVerticalScrollbarOnLeft; }
		}

		/// <summary>
		/// Member lookup in C# is case-sensitive, so the upper-case letters in this name must match
		/// the Resources member exactly.
		/// </summary>
		public string StrSHXFonts {
			get { return Resources.StrSHXFonts; }
		}

		public string StrSideBySide {
			get { return Resources.StrSideBySide; }
		}

		public string StrSign {
			get { return Resources.StrSign; }
		}

		public string StrSignatureAppearance {
			get { return Resources.StrSignatureAppearance; }
		}

		public string StrSignatureFieldProperties {
			get { return Resources.StrSignatureFieldProperties; }
		}

		public string StrSignatureInvalid {
			get { return Resources.StrSignatureInvalid; }
		}

		public string StrSignatureInvalidCertificateRevoked {
			get { return Resources.StrSignatureInvalidCertificateRevoked; }
		}

		public string StrSignatureInvalidDocumentAltered {
			get { return Resources.StrSignatureInvalidDocumentAltered; }
		}

		public string StrSignatureIsValid {
			get { return Resources.StrSignatureIsValid; }
		}

		/// <summary>
		/// This name must stay spelled exactly as it is on Resources. Changing the spelling on only
		/// one side stops the build, because Resources.StrSignatureIsValidDocumentUdpated would no
		/// longer resolve.
		/// </summary>
		public string StrSignatureIsValidDocumentUdpated {
			get { return Resources.StrSignatureIsValidDocumentUdpated; }
		}

		public string StrSignatureNotTrusted {
			get { return Resources.StrSignatureNotTrusted; }
		}

		public string StrSignatureNotVerifiable {
			get { return Resources.StrSignatureNotVerifiable; }
		}

		public string StrSignatureNotYetVerified {
			get { return Resources.StrSignatureNotYetVerified; }
		}

		public string StrSignatureRectangleColon {
			get { return Resources.StrSignatureRectangleColon; }
		}

		public string StrSignatureType {
			get { return Resources.StrSignatureType; }
		}

		public string StrSignatureValid {
			get { return Resources.StrSignatureValid; }
		}

		public string StrSignedByColonSpace {
			get { return Resources.StrSignedByColonSpace; }
		}

		public string StrSignersIdentityUnknown {
			get { return Resources.StrSignersIdentityUnknown; }
		}

		public string StrSignersIdentityUnknownDocumentUpdated {
			get { return Resources.StrSignersIdentityUnknownDocumentUpdated; }
		}

		public string StrSigningDigitalSignatureFieldsColon {
			get { return Resources.StrSigningDigitalSignatureFieldsColon; }
		}

		public string StrSigningTimeColonSpace {
			get { return Resources.StrSigningTimeColonSpace; }
		}

		/// <summary>
		/// Like every other getter here, this does no formatting or substitution. Any composition
		/// of the returned text happens in the caller.
		/// </summary>
		public string StrSignIntoMirilixCloud {
			get { return Resources.StrSignIntoMirilixCloud; }
		}

		public string StrSignOut {
			get { return Resources.StrSignOut; }
		}

		public string StrSignOutOfOtherAccount {
			get { return Resources.StrSignOutOfOtherAccount; }
		}

		public string StrSignOutOfOtherAccountDetail {
			get { return Resources.StrSignOutOfOtherAccountDetail; }
		}

		public string StrSignSeal {
			get { return Resources.StrSignSeal; }
		}

		public string StrSignSealMenuItem {
			get { return Resources.StrSignSealMenuItem; }
		}

		public string StrSilentProcessing {
			get { return Resources.StrSilentProcessing; }
		}

		public string StrSilentUsingOutlook {
			get { return Resources.StrSilentUsingOutlook; }
		}

		public string StrSimple {
			get { return Resources.StrSimple; }
		}

		public string StrSimplifiedFieldNotation {
			get { return Resources.StrSimplifiedFieldNotation; }
		}

		public string StrSimplifyClippingPaths {
			get { return Resources.StrSimplifyClippingPaths; }
		}

		public string StrSingle {
			get { return Resources.StrSingle; }
		}

		/// <summary>
		/// This entry sits out of alphabetical order among the StrSingle names. Since order does
		/// not matter to the compiler, it can stay where it is or be moved.
		/// </summary>
		public string StrSingleGalviTropress {
			get { return Resources.StrSingleGalviTropress; }
		}

		public string StrSingleColumnAndPageIndex {
			get { return Resources.StrSingleColumnAndPageIndex; }
		}

		public string StrSingleConvert {
			get { return Resources.StrSingleConvert; }
		}

		public string StrSingleDisplayColon {
			get { return Resources.StrSingleDisplayColon; }
		}

		public string StrSinglePage {
			get { return Resources.StrSinglePage; }
		}

		public string StrSinglePageModeColon {
			get { return Resources.StrSinglePageModeColon; }
		}

		public string StrSingleWorksheet {
			get { return Resources.StrSingleWorksheet; }
		}

		public string StrSite {
			get { return Resources.StrSite; }
		}

		/// <summary>
		/// StrSite and StrSite1 are different members reading different resources. Keep the numeric
		/// suffix when referring to the second one.
		/// </summary>
		public string StrSite1 {
			get { return Resources.StrSite1; }
		}

		public string StrSiteAddressColon {
			get { return Resources.StrSiteAddressColon; }
		}

		public string StrSiteDisplayNameColon {
			get { return Resources.StrSiteDisplayNameColon; }
		}

		public string StrSix {
			get { return Resources.StrSix; }
		}

		public string StrSize {
			get { return Resources.StrSize; }
		}

		/// <summary>
		/// The lower-case s and the _1 suffix are part of this member's name. It is unrelated to
		/// StrSize as far as this class is concerned, because each reads its own Resources member.
		/// </summary>
		public string Strsize_1 {
			get { return Resources.Strsize_1; }
		}

		public string StrSize2 {
			get { return Resources.StrSize2; }
		}

		public string StrSize3 {
			get { return Resources.StrSize3; }
		}

		public string StrSizeColon {
			get { return Resources.StrSizeColon; }
		}

		/// <summary>
		/// StrSIZEPLACEHOLDER and StrSIZEVALUE_1 keep their casing exactly as on Resources. As with
		/// all entries, this getter adds nothing to the stored text.
		/// </summary>
		public string StrSIZEPLACEHOLDER {
			get { return Resources.StrSIZEPLACEHOLDER; }
		}

		public string StrSIZEVALUE_1 {
			get { return Resources.StrSIZEVALUE_1; }
		}

		public string StrSketchToScale {
			get { return Resources.StrSketchToScale; }
		}

		public string StrSkip {
			get { return Resources.StrSkip; }
		}

		public string StrSkipAmp {
			get { return Resources.StrSkipAmp; }
		}

		public string StrSkipDocument {
			get { return Resources.StrSkipDocument; }
		}

		public string StrSkipLogin {
			get { return Resources.StrSkipLogin; }
		}

		public string StrSkipMigration {
			get { return Resources.StrSkipMigration; }
		}

		public string StrSkipPage {
			get { return Resources.StrSkipPage; }
		}

		public string StrSkippedX {
			get { return Resources.StrSkippedX; }
		}

		public string StrSkipTag {
			get { return Resources.StrSkipTag; }
		}

		public string StrSkipVectorPages {
			get { return Resources.StrSkipVectorPages; }
		}

		public string StrSlash {
			get { return Resources.StrSlash; }
		}

		public string StrSlide {
			get { return Resources.StrSlide; }
		}

		public string StrSlides {
			get { return Resources.StrSlides; }
		}

		public string StrSlidesPerPageColon {
			get { return Resources.StrSlidesPerPageColon; }
		}

		public string StrSlideTab {
			get { return Resources.StrSlideTab; }
		}

		public string StrSlipSheetColon {
			get { return Resources.StrSlipSheetColon; }
		}

		public string StrSlipSheetedPagesColon {
			get { return Resources.StrSlipSheetedPagesColon; }
		}

		/// <summary>
		/// This getter returns the resource unchanged. Whatever the caller does with it happens
		/// outside this class.
		/// </summary>
		public string StrSlipSheetedPagesFormat {
			get { return Resources.StrSlipSheetedPagesFormat; }
		}

		public string StrSlope {
			get { return Resources.StrSlope; }
		}

		public string StrSlopeColon {
			get { return Resources.StrSlopeColon; }
		}

		public string StrSlopeGradeUnits {
			get { return Resources.StrSlopeGradeUnits; }
		}

		public string StrSlow {
			get { return Resources.StrSlow; }
		}

		public string StrSmall {
			get { return Resources.StrSmall; }
		}

		public string StrSmallDot {
			get { return Resources.StrSmallDot; }
		}

		public string StrSmallerPreview {
			get { return Resources.StrSmallerPreview; }
		}

		public string StrSMTPServerColon {
			get { return Resources.StrSMTPServerColon; }
		}

		public string StrSMTPSettings {
			get { return Resources.StrSMTPSettings; }
		}

		public string StrSnap {
			get { return Resources.StrSnap; }
		}

		public string StrSnapColorColon {
			get { return Resources.StrSnapColorColon; }
		}

		public string StrSnapOrthogonal {
			get { return Resources.StrSnapOrthogonal; }
		}

		public string StrSnapshotProperties {
			get { return Resources.StrSnapshotProperties; }
		}

		public string StrSnapshotView {
			get { return Resources.StrSnapshotView; }
		}

		/// <summary>
		/// Reading this property repeatedly costs one Resources access per read, since nothing is
		/// stored after the first call.
		/// </summary>
		public string StrSnapshotViewNotDefinedYet {
			get { return Resources.StrSnapshotViewNotDefinedYet; }
		}

		public string StrSnapshotViewRectangleColon {
			get { return Resources.StrSnapshotViewRectangleColon; }
		}

		public string StrSnapshotResolutionColon {
			get { return Resources.StrSnapshotResolutionColon; }
		}

		public string StrSnapTo {
			get { return Resources.StrSnapTo; }
		}

		public string StrSnapToCurves {
			get { return Resources.StrSnapToCurves; }
		}

		public string StrSnapToEndPoints {
			get { return Resources.StrSnapToEndPoints; }
		}

		public string StrSnapToFields {
			get { return Resources.StrSnapToFields; }
		}

		public string StrSnapToIntersections {
			get { return Resources.StrSnapToIntersections; }
		}

		public string StrSnapToLines {
			get { return Resources.StrSnapToLines; }
		}

		public string StrSnapToMidPoints {
			get { return Resources.StrSnapToMidPoints; }
		}

		public string StrSnapToPageBoundaries {
			get { return Resources.StrSnapToPageBoundaries; }
		}

		public string StrSocialSecurityNumber {
			get { return Resources.StrSocialSecurityNumber; }
		}

		public string StrSoftLight1 {
			get { return Resources.StrSoftLight1; }
		}

		/// <summary>
		/// A new string is added by creating the Resources member first and then a getter in this
		/// same form. If the Resources member is missing, the reference fails at compile time
		/// rather than at run time.
		/// </summary>
		public string StrSort {
			get { return Resources.StrSort; }
		}
	}
}
