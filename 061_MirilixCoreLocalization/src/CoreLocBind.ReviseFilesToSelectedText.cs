/*
 * Exposes localized strings as read-only instance properties of the partial class CoreLocBind,
 * each returning the member of the same name on the Resources class from the Properties namespace.
 * A caller reads a property, and its getter forwards straight to Resources on every access. No
 * field is declared here, so nothing is cached and no state is shared between the properties. Each
 * property is independent of the others, so they can be read in any order and any number of times.
 * The members here run from StrReviseFiles to StrSelectedTextNotIsValid.
 */
using System.Resources;
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property below follows the same pattern: a getter with no setter that maps
        /// one-to-one onto the Resources member of the identical name. Assigning to any of them is
        /// a compile error. The text can only change when what the matching Resources member
        /// returns changes.
        /// </summary>
        public string StrReviseFiles {
            // The value is returned exactly as Resources yields it, with no check, trimming or
            // fallback. If that member produced null or an empty string, the caller would receive
            // that same value.
            get { return Resources.StrReviseFiles; }
        }
        /// <summary>
        /// The getter re-reads Resources on each call rather than storing the result. If the
        /// Resources member returns culture-dependent text, two reads made before and after a
        /// culture change can therefore differ. Code that keeps a value it read earlier keeps the
        /// old text.
        /// </summary>
        public string StrRevision {
            get { return Resources.StrRevision; }
        }
        public string StrRevisionAbbreviation {
            get { return Resources.StrRevisionAbbreviation; }
        }
        /// <summary>
        /// Names ending in Colon, such as StrRevisionActionColon, are separate properties from
        /// their plain counterparts, such as StrRevision. Each one forwards only to its own
        /// Resources member. Choosing the wrong one returns a different string rather than adding
        /// or removing anything.
        /// </summary>
        public string StrRevisionActionColon {
            get { return Resources.StrRevisionActionColon; }
        }
        public string StrRevisionDate {
            get { return Resources.StrRevisionDate; }
        }
        public string StrRevisionDescription {
            get { return Resources.StrRevisionDescription; }
        }
        public string StrRevisionFieldColon {
            get { return Resources.StrRevisionFieldColon; }
        }
        public string StrRevisionFilterColon {
            get { return Resources.StrRevisionFilterColon; }
        }
        public string StrRevisionHistory {
            get { return Resources.StrRevisionHistory; }
        }
        public string StrRevisionNumber {
            get { return Resources.StrRevisionNumber; }
        }
        public string StrRevitFront {
            get { return Resources.StrRevitFront; }
        }
        public string StrRevokeCheckout {
            get { return Resources.StrRevokeCheckout; }
        }
        /// <summary>
        /// StrRevokeCheckOut_1 differs from StrRevokeCheckout both in the casing of "Out" and in
        /// its suffix. C# names are case-sensitive, so these are two unrelated members, each bound
        /// to its own Resources entry. A caller must use the exact spelling of the one it wants.
        /// </summary>
        public string StrRevokeCheckOut_1 {
            get { return Resources.StrRevokeCheckOut_1; }
        }
        public string StrRevokeCheckoutOverwriteChanges {
            get { return Resources.StrRevokeCheckoutOverwriteChanges; }
        }
        public string StrRevu {
            get { return Resources.StrRevu; }
        }
        public string StrRevuHasDetectedThatTheFollowingFilesHaveLostChanges {
            get { return Resources.StrRevuHasDetectedThatTheFollowingFilesHaveLostChanges; }
        }
        public string StrRevuHelpFilename {
            get { return Resources.StrRevuHelpFilename; }
        }
        public string StrRevuMustCloseForReset {
            get { return Resources.StrRevuMustCloseForReset; }
        }
        public string StrRevuMustCloseForRestore {
            get { return Resources.StrRevuMustCloseForRestore; }
        }
        public string StrRevuVersionColon {
            get { return Resources.StrRevuVersionColon; }
        }
        public string StrRexFillSpeed {
            get { return Resources.StrRexFillSpeed; }
        }
        public string StrRexSettings {
            get { return Resources.StrRexSettings; }
        }
        public string StrRFSExceptionOccurred {
            get { return Resources.StrRFSExceptionOccurred; }
        }
        public string StrRFSHighMidQuality {
            get { return Resources.StrRFSHighMidQuality; }
        }
        public string StrRFSHighQuality {
            get { return Resources.StrRFSHighQuality; }
        }
        /// <summary>
        /// The RFS quality names with numeric suffixes, StrRFSLowQuality1 and StrRFSLowQuality2, as
        /// well as the MidLow pair, are distinct members. The digit is part of the name, so reading
        /// the property with 1 never returns the string for 2.
        /// </summary>
        public string StrRFSLowQuality1 {
            get { return Resources.StrRFSLowQuality1; }
        }
        public string StrRFSLowQuality2 {
            get { return Resources.StrRFSLowQuality2; }
        }
        public string StrRFSMidLowQuality1 {
            get { return Resources.StrRFSMidLowQuality1; }
        }
        public string StrRFSMidLowQuality2 {
            get { return Resources.StrRFSMidLowQuality2; }
        }
        public string StrRFSMidQuality {
            get { return Resources.StrRFSMidQuality; }
        }
        public string StrRightAlignment {
            get { return Resources.StrRightAlignment; }
        }
        public string StrRightArrow {
            get { return Resources.StrRightArrow; }
        }
        public string StrRightColon {
            get { return Resources.StrRightColon; }
        }
        public string StrRightPointer {
            get { return Resources.StrRightPointer; }
        }
        public string StrRightToLeft {
            get { return Resources.StrRightToLeft; }
        }
        public string StrRiseDrop {
            get { return Resources.StrRiseDrop; }
        }
        public string StrRiseDropColon {
            get { return Resources.StrRiseDropColon; }
        }
        public string StrRollover {
            get { return Resources.StrRollover; }
        }
        public string StrRotate {
            get { return Resources.StrRotate; }
        }
        public string StrRotateAllPagesByDefault {
            get { return Resources.StrRotateAllPagesByDefault; }
        }
        /// <summary>
        /// StrRotateAllPagesByDefault1 and StrRotateAllPagesByDefault point at two different
        /// Resources members. Swapping the suffix in a caller therefore returns the other entry's
        /// text. The compiler gives no warning because both names exist.
        /// </summary>
        public string StrRotateAllPagesByDefault1 {
            get { return Resources.StrRotateAllPagesByDefault1; }
        }
        public string StrRotateContentColon {
            get { return Resources.StrRotateContentColon; }
        }
        public string StrRotateRevolutionTimeColon {
            get { return Resources.StrRotateRevolutionTimeColon; }
        }
        public string StrRotateX {
            get { return Resources.StrRotateX; }
        }
        public string StrRotation {
            get { return Resources.StrRotation; }
        }
        public string StrRotationColon {
            get { return Resources.StrRotationColon; }
        }
        public string StrRotationInputColon {
            get { return Resources.StrRotationInputColon; }
        }
        public string StrRound {
            get { return Resources.StrRound; }
        }
        public string StrRun {
            get { return Resources.StrRun; }
        }
        /// <summary>
        /// StrRunAmp, like the other names ending in Amp, is a member separate from its plain form,
        /// here StrRun. Whatever the Amp variant returns comes only from Resources.StrRunAmp, never
        /// from StrRun.
        /// </summary>
        public string StrRunAmp {
            get { return Resources.StrRunAmp; }
        }
        public string StrRunCustomValidationScriptColon {
            get { return Resources.StrRunCustomValidationScriptColon; }
        }
        public string StrSameNameChoiceInUnison {
            get { return Resources.StrSameNameChoiceInUnison; }
        }
        public string StrSample {
            get { return Resources.StrSample; }
        }
        public string StrSampleColon {
            get { return Resources.StrSampleColon; }
        }
        public string StrSaturationColon {
            get { return Resources.StrSaturationColon; }
        }
        public string StrSaturationValue {
            get { return Resources.StrSaturationValue; }
        }
        public string StrSaturday {
            get { return Resources.StrSaturday; }
        }
        public string StrSave {
            get { return Resources.StrSave; }
        }
        public string StrSaveALocalCopy {
            get { return Resources.StrSaveALocalCopy; }
        }
        public string StrSaveAndExit {
            get { return Resources.StrSaveAndExit; }
        }
        public string StrSaveAsAmp {
            get { return Resources.StrSaveAsAmp; }
        }
        /// <summary>
        /// StrSaveAsEllipsis and StrSaveAsEllipsis1 are two separate properties. The first getter
        /// reads only Resources.StrSaveAsEllipsis and the second only Resources.StrSaveAsEllipsis1,
        /// so editing one resource leaves the other unchanged.
        /// </summary>
        public string StrSaveAsEllipsis {
            get { return Resources.StrSaveAsEllipsis; }
        }
        public string StrSaveAsEllipsis1 {
            get { return Resources.StrSaveAsEllipsis1; }
        }
        public string StrSaveAsFileType {
            get { return Resources.StrSaveAsFileType; }
        }
        public string StrSaveAttachment {
            get { return Resources.StrSaveAttachment; }
        }
        public string StrSaveBatch {
            get { return Resources.StrSaveBatch; }
        }
        public string StrSaveBatchConfigurationFile {
            get { return Resources.StrSaveBatchConfigurationFile; }
        }
        public string StrSaveBatchEllipsis {
            get { return Resources.StrSaveBatchEllipsis; }
        }
        public string StrSaveCategoryTemplate {
            get { return Resources.StrSaveCategoryTemplate; }
        }
        public string StrSaveChanges {
            get { return Resources.StrSaveChanges; }
        }
        public string StrSaveChangesTheFollowingPDFFiles {
            get { return Resources.StrSaveChangesTheFollowingPDFFiles; }
        }
        public string StrSaveCollapseState {
            get { return Resources.StrSaveCollapseState; }
        }
        public string StrSaveComparisonReport {
            get { return Resources.StrSaveComparisonReport; }
        }
        public string StrSaveComputerInfoAs {
            get { return Resources.StrSaveComputerInfoAs; }
        }
        public string StrSaveConfig {
            get { return Resources.StrSaveConfig; }
        }
        public string StrSaveConfiguration {
            get { return Resources.StrSaveConfiguration; }
        }
        public string StrSaveCopyOfComparisonDocument {
            get { return Resources.StrSaveCopyOfComparisonDocument; }
        }
        public string StrSaveCredentials {
            get { return Resources.StrSaveCredentials; }
        }
        /// <summary>
        /// StrSaved and StrSavedAsPDFA sit between StrSaveCredentials and StrSaveDocumentAs. Their
        /// getters are no different from the rest and forward only to their own Resources members.
        /// </summary>
        public string StrSaved {
            get { return Resources.StrSaved; }
        }
        public string StrSavedAsPDFA {
            get { return Resources.StrSavedAsPDFA; }
        }
        public string StrSaveDocumentAs {
            get { return Resources.StrSaveDocumentAs; }
        }
        public string StrSaveDocumentComparisonSettings {
            get { return Resources.StrSaveDocumentComparisonSettings; }
        }
        public string StrSaveDocumentComparisonSettingsAs {
            get { return Resources.StrSaveDocumentComparisonSettingsAs; }
        }
        public string StrSaveDocumentSecurityPolicy {
            get { return Resources.StrSaveDocumentSecurityPolicy; }
        }
        public string StrSaveDocumentSecurityPolicyAs {
            get { return Resources.StrSaveDocumentSecurityPolicyAs; }
        }
        public string StrSaveEllipsis {
            get { return Resources.StrSaveEllipsis; }
        }
        public string StrSaveEmailTemplate {
            get { return Resources.StrSaveEmailTemplate; }
        }
        public string StrSaveEmailTemplateAs {
            get { return Resources.StrSaveEmailTemplateAs; }
        }
        public string StrSaveEmbeddedCategories {
            get { return Resources.StrSaveEmbeddedCategories; }
        }
        public string StrSaveExtractedPagesAs {
            get { return Resources.StrSaveExtractedPagesAs; }
        }
        public string StrSaveFileAs {
            get { return Resources.StrSaveFileAs; }
        }
        public string StrSaveFilePrefixColon {
            get { return Resources.StrSaveFilePrefixColon; }
        }
        public string StrSaveFileToSharePointLibrary {
            get { return Resources.StrSaveFileToSharePointLibrary; }
        }
        public string StrSaveForEstimate {
            get { return Resources.StrSaveForEstimate; }
        }
        public string StrSaveHeaderFooterSettings {
            get { return Resources.StrSaveHeaderFooterSettings; }
        }
        public string StrSaveHeaderFooterSettingsAs {
            get { return Resources.StrSaveHeaderFooterSettingsAs; }
        }
        public string StrSaveInFolder {
            get { return Resources.StrSaveInFolder; }
        }
        public string StrSaveJob {
            get { return Resources.StrSaveJob; }
        }
        public string StrSaveJobBeforeExiting {
            get { return Resources.StrSaveJobBeforeExiting; }
        }
        public string StrSaveLayerConfiguration {
            get { return Resources.StrSaveLayerConfiguration; }
        }
        public string StrSaveLocalCopyOfX {
            get { return Resources.StrSaveLocalCopyOfX; }
        }
        public string StrSaveModeColon {
            get { return Resources.StrSaveModeColon; }
        }
        public string StrSaveMsg {
            get { return Resources.StrSaveMsg; }
        }
        public string StrSaveOptions {
            get { return Resources.StrSaveOptions; }
        }
        public string StrSaveOverwriteExisting {
            get { return Resources.StrSaveOverwriteExisting; }
        }
        public string StrSavePDFFile {
            get { return Resources.StrSavePDFFile; }
        }
        public string StrSavePictureAsEllipsis {
            get { return Resources.StrSavePictureAsEllipsis; }
        }
        public string StrSaveProfile {
            get { return Resources.StrSaveProfile; }
        }
        public string StrSaveProjectFile {
            get { return Resources.StrSaveProjectFile; }
        }
        public string StrSaveReportAs {
            get { return Resources.StrSaveReportAs; }
        }
        public string StrSaveRFSOptions {
            get { return Resources.StrSaveRFSOptions; }
        }
        public string StrSaveRFSOptionsAs {
            get { return Resources.StrSaveRFSOptionsAs; }
        }
        public string StrSaveSettings {
            get { return Resources.StrSaveSettings; }
        }
        public string StrSaveSettingsColon {
            get { return Resources.StrSaveSettingsColon; }
        }
        public string StrSaveTemplate {
            get { return Resources.StrSaveTemplate; }
        }
        public string StrSaveTheCertificateAFile {
            get { return Resources.StrSaveTheCertificateAFile; }
        }
        public string StrSaveTo {
            get { return Resources.StrSaveTo; }
        }
        /// <summary>
        /// StrSaveToColon, StrSaveToClipboard and StrSaveTo are three independent members that
        /// share a prefix. Each reads only the Resources entry that matches its own name.
        /// </summary>
        public string StrSaveToColon {
            get { return Resources.StrSaveToColon; }
        }
        public string StrSaveToClipboard {
            get { return Resources.StrSaveToClipboard; }
        }
        public string StrSaveToDisk {
            get { return Resources.StrSaveToDisk; }
        }
        /// <summary>
        /// StrSaveToDisk1 is separate from StrSaveToDisk. The digit selects a different Resources
        /// member, not a variant of the same text.
        /// </summary>
        public string StrSaveToDisk1 {
            get { return Resources.StrSaveToDisk1; }
        }
        public string StrSaveToolSet {
            get { return Resources.StrSaveToolSet; }
        }
        public string StrSaveToProfile {
            get { return Resources.StrSaveToProfile; }
        }
        public string StrSaveToSet {
            get { return Resources.StrSaveToSet; }
        }
        public string StrSaveU3DFile {
            get { return Resources.StrSaveU3DFile; }
        }
        public string StrSavingAndClosingRemoteFiles {
            get { return Resources.StrSavingAndClosingRemoteFiles; }
        }
        public string StrSavingDocumentX {
            get { return Resources.StrSavingDocumentX; }
        }
        public string StrSavingFileAsImage {
            get { return Resources.StrSavingFileAsImage; }
        }
        public string StrSavingFileCanNotCloseAtThisTime {
            get { return Resources.StrSavingFileCanNotCloseAtThisTime; }
        }
        public string StrSavingPage {
            get { return Resources.StrSavingPage; }
        }
        /// <summary>
        /// Both this property's name and the Resources member it reads start with a lowercase s, as
        /// does strSavingU3DFile below. Any caller must refer to it with that exact casing.
        /// Changing it to StrSavingPDFFile here would make every existing reference by the current
        /// name fail to resolve.
        /// </summary>
        public string strSavingPDFFile {
            get { return Resources.strSavingPDFFile; }
        }
        public string strSavingU3DFile {
            get { return Resources.strSavingU3DFile; }
        }
        public string StrScale {
            get { return Resources.StrScale; }
        }
        public string StrScaleAdjustment {
            get { return Resources.StrScaleAdjustment; }
        }
        public string StrScaleAppearancePropertiesForGroupedMarkups {
            get { return Resources.StrScaleAppearancePropertiesForGroupedMarkups; }
        }
        public string StrScaleColon {
            get { return Resources.StrScaleColon; }
        }
        public string StrScaleColor {
            get { return Resources.StrScaleColor; }
        }
        public string StrScaleEraserWithZoom {
            get { return Resources.StrScaleEraserWithZoom; }
        }
        public string StrScaleGroup {
            get { return Resources.StrScaleGroup; }
        }
        public string StrScaleGroupedMarkupsProperties {
            get { return Resources.StrScaleGroupedMarkupsProperties; }
        }
        public string StrScaleLineweights {
            get { return Resources.StrScaleLineweights; }
        }
        public string StrScaleToFit {
            get { return Resources.StrScaleToFit; }
        }
        public string StrScaleToFit1 {
            get { return Resources.StrScaleToFit1; }
        }
        public string StrScaleValue {
            get { return Resources.StrScaleValue; }
        }
        public string StrScaleWithLineThickness {
            get { return Resources.StrScaleWithLineThickness; }
        }
        public string StrScaleX {
            get { return Resources.StrScaleX; }
        }
        public string StrScannedColorImagesAsJPEG {
            get { return Resources.StrScannedColorImagesAsJPEG; }
        }
        public string StrScanNext {
            get { return Resources.StrScanNext; }
        }
        public string StrScanNextPage {
            get { return Resources.StrScanNextPage; }
        }
        public string StrScanPreview {
            get { return Resources.StrScanPreview; }
        }
        public string StrScanResultColon {
            get { return Resources.StrScanResultColon; }
        }
        public string StrScriptCode {
            get { return Resources.StrScriptCode; }
        }
        public string StrScriptEditor {
            get { return Resources.StrScriptEditor; }
        }
        public string StrScriptFailed {
            get { return Resources.StrScriptFailed; }
        }
        public string StrScriptHelp {
            get { return Resources.StrScriptHelp; }
        }
        public string StrScriptManager {
            get { return Resources.StrScriptManager; }
        }
        public string StrScriptReference {
            get { return Resources.StrScriptReference; }
        }
        public string StrScripts {
            get { return Resources.StrScripts; }
        }
        public string StrScroll {
            get { return Resources.StrScroll; }
        }
        public string StrScrollLongText {
            get { return Resources.StrScrollLongText; }
        }
        public string StrSeal {
            get { return Resources.StrSeal; }
        }
        public string StrSearchAndReplace {
            get { return Resources.StrSearchAndReplace; }
        }
        public string StrSearchAndReplaceWith {
            get { return Resources.StrSearchAndReplaceWith; }
        }
        public string StrSearchDot3X {
            get { return Resources.StrSearchDot3X; }
        }
        public string StrSearchFilenames {
            get { return Resources.StrSearchFilenames; }
        }
        public string StrSearchFileProperties {
            get { return Resources.StrSearchFileProperties; }
        }
        public string StrSearchForFineDetail {
            get { return Resources.StrSearchForFineDetail; }
        }
        public string StrSearchFormFields {
            get { return Resources.StrSearchFormFields; }
        }
        public string StrSearchInColon {
            get { return Resources.StrSearchInColon; }
        }
        public string StrSearchIndexColon {
            get { return Resources.StrSearchIndexColon; }
        }
        public string StrSearchingForMatchedPages {
            get { return Resources.StrSearchingForMatchedPages; }
        }
        public string StrSearchMarkups {
            get { return Resources.StrSearchMarkups; }
        }
        public string StrSearchMultipleRotations {
            get { return Resources.StrSearchMultipleRotations; }
        }
        public string StrSearchOptions {
            get { return Resources.StrSearchOptions; }
        }
        public string StrSearchPages {
            get { return Resources.StrSearchPages; }
        }
        public string StrSearchTermColon {
            get { return Resources.StrSearchTermColon; }
        }
        public string StrSearchTermsColon {
            get { return Resources.StrSearchTermsColon; }
        }
        public string StrSearchTermSettings {
            get { return Resources.StrSearchTermSettings; }
        }
        public string StrSearchUp {
            get { return Resources.StrSearchUp; }
        }
        public string StrSeconds {
            get { return Resources.StrSeconds; }
        }
        /// <summary>
        /// StrSeconds1 is bound to a different Resources entry than StrSeconds. The two may hold
        /// different text even though their names differ only by the digit.
        /// </summary>
        public string StrSeconds1 {
            get { return Resources.StrSeconds1; }
        }
        public string StrSectionBoxProperties {
            get { return Resources.StrSectionBoxProperties; }
        }
        public string StrSecureFileError {
            get { return Resources.StrSecureFileError; }
        }
        public string StrSecureSingleFileError {
            get { return Resources.StrSecureSingleFileError; }
        }
        public string StrSecurity {
            get { return Resources.StrSecurity; }
        }
        public string StrSecurityCtrlL {
            get { return Resources.StrSecurityCtrlL; }
        }
        public string StrSecurityWarning {
            get { return Resources.StrSecurityWarning; }
        }
        public string StrSelect3Points {
            get { return Resources.StrSelect3Points; }
        }
        public string StrSelectAmp {
            get { return Resources.StrSelectAmp; }
        }
        public string StrSelectAnOptionBelow {
            get { return Resources.StrSelectAnOptionBelow; }
        }
        public string StrSelectARegionForTheSummaryItemsColon {
            get { return Resources.StrSelectARegionForTheSummaryItemsColon; }
        }
        public string StrSelectBoxColon {
            get { return Resources.StrSelectBoxColon; }
        }
        public string StrSelectCategoriesTemplateColon {
            get { return Resources.StrSelectCategoriesTemplateColon; }
        }
        public string StrSelectColor {
            get { return Resources.StrSelectColor; }
        }
        public string StrSelectColorColon {
            get { return Resources.StrSelectColorColon; }
        }
        public string StrSelectCreateTemplateColon {
            get { return Resources.StrSelectCreateTemplateColon; }
        }
        /// <summary>
        /// StrSelectCreateTemplateColon1 is distinct from StrSelectCreateTemplateColon. Callers
        /// must pick the exact name, because each getter reads only its own Resources member.
        /// </summary>
        public string StrSelectCreateTemplateColon1 {
            get { return Resources.StrSelectCreateTemplateColon1; }
        }
        public string StrSelectCropBox {
            get { return Resources.StrSelectCropBox; }
        }
        public string StrSelectDateFormat {
            get { return Resources.StrSelectDateFormat; }
        }
        public string StrSelectDateFormatColon {
            get { return Resources.StrSelectDateFormatColon; }
        }
        public string StrSelectDeskewLine {
            get { return Resources.StrSelectDeskewLine; }
        }
        public string StrSelectDMSFolderToSaveFileTo {
            get { return Resources.StrSelectDMSFolderToSaveFileTo; }
        }
        public string StrSelectDMSToOpenFileFrom {
            get { return Resources.StrSelectDMSToOpenFileFrom; }
        }
        public string StrSelectDMSToSaveFileTo {
            get { return Resources.StrSelectDMSToSaveFileTo; }
        }
        public string StrSelected {
            get { return Resources.StrSelected; }
        }
        public string StrSelectedItems {
            get { return Resources.StrSelectedItems; }
        }
        public string StrSelectedLayersKey {
            get { return Resources.StrSelectedLayersKey; }
        }
        public string StrSelectedMarkups {
            get { return Resources.StrSelectedMarkups; }
        }
        public string StrSelectedMessagesAllInOneFile {
            get { return Resources.StrSelectedMessagesAllInOneFile; }
        }
        public string StrSelectedPages {
            get { return Resources.StrSelectedPages; }
        }
        /// <summary>
        /// StrSelectedStamp_s, StrSelectedStamps and StrSelectedStampsEllipsis are three distinct
        /// members. The underscore in the first is part of its identifier, so it resolves only to
        /// Resources.StrSelectedStamp_s.
        /// </summary>
        public string StrSelectedStamp_s {
            get { return Resources.StrSelectedStamp_s; }
        }
        public string StrSelectedStamps {
            get { return Resources.StrSelectedStamps; }
        }
        public string StrSelectedStampsEllipsis {
            get { return Resources.StrSelectedStampsEllipsis; }
        }
        /// <summary>
        /// These getters raise no change notification, so a consumer that caches this value will
        /// not be told when the underlying Resources text changes. Only a fresh read of the
        /// property picks up the new value.
        /// </summary>
        public string StrSelectedTextNotIsValid {
            get { return Resources.StrSelectedTextNotIsValid; }
        }
    }
}
