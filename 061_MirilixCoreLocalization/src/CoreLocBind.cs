/*
 * Exposes localized text as read-only string properties, each answering with the matching entry
 * from Properties.Resources, and reached through a single lazily created shared instance returned
 * by Strings. Callers read Strings once to get the object, then read any property on it; every
 * getter goes back to Properties.Resources on each access, so this class stores no text of its
 * own. The only state it holds is the static reference to the shared instance, which starts out
 * null and is filled on the first read of Strings.
 */
namespace Mirilix.Core.Localization {
    public partial class CoreLocBind {
        /// <summary>
        /// Backing store for the shared instance; it stays null until Strings is first read, and
        /// after that it keeps pointing at the object created there for as long as nothing else
        /// assigns it.
        /// </summary>
        private static CoreLocBind _strings;

        /// <summary>
        /// Returns the shared instance, creating it on demand. First read: the field is null, so a
        /// new object is built, stored and returned. Second and later reads: the field is non-null,
        /// so the same stored object comes back, and two reads compare equal by reference. The text
        /// properties are instance members, so callers go through this getter or another instance
        /// to reach them.
        /// </summary>
        public static CoreLocBind Strings {
            get {
                // This null test is the only thing that decides whether a new object is built. If
                // the field were assigned unconditionally, each read of Strings would hand out a
                // different object.
                if (_strings == null) {
                    _strings = new CoreLocBind();
                }

                // Returned whether it was just created or already stored, so a caller never gets
                // null from this getter once the assignment above has run.
                return _strings;
            }
        }

        /// <summary>
        /// Each text property follows the same rule. It has only a getter, takes no arguments and
        /// returns the value of the static Properties.Resources member with the same name. Nothing
        /// is cached here, so if what Properties.Resources yields changes, the next get reflects
        /// it. Because the getter names a compile-time member, renaming or removing a resource
        /// entry without changing the property stops the build rather than failing at run time.
        /// </summary>
        public string AboutMsgSerialNumber {
            get { return Properties.Resources.AboutMsgSerialNumber; }
        }

        public string AboutMsgVersion {
            get { return Properties.Resources.AboutMsgVersion; }
        }

        /// <summary>
        /// The properties from here through AddToPubDocResultEnu_Unknown share one name prefix and
        /// map one-to-one onto resources of the same names. To add another case, add a resource
        /// entry and a property that returns it. The lookup is always by exact member name, never
        /// by prefix, so a property with no matching resource member does not compile.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail {
            get { return Properties.Resources.AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail; }
        }

        public string AddToPubDocResultEnu_pbAcadSetMediaFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbAcadSetMediaFailed; }
        }

        public string AddToPubDocResultEnu_pbAcadSetPlotterFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbAcadSetPlotterFailed; }
        }

        public string AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed; }
        }

        public string AddToPubDocResultEnu_pbAcadSetViewFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbAcadSetViewFailed; }
        }

        public string AddToPubDocResultEnu_pbAddPstoPubDocFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbAddPstoPubDocFailed; }
        }

        public string AddToPubDocResultEnu_pbCreateMirilixComponentsFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbCreateMirilixComponentsFailed; }
        }

        public string AddToPubDocResultEnu_pbLayoutNotExist {
            get { return Properties.Resources.AddToPubDocResultEnu_pbLayoutNotExist; }
        }

        public string AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed {
            get { return Properties.Resources.AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed; }
        }

        public string AddToPubDocResultEnu_pbNativeAppActiveXFailure {
            get { return Properties.Resources.AddToPubDocResultEnu_pbNativeAppActiveXFailure; }
        }

        public string AddToPubDocResultEnu_pbNativePlotSettingsNotExist {
            get { return Properties.Resources.AddToPubDocResultEnu_pbNativePlotSettingsNotExist; }
        }

        public string AddToPubDocResultEnu_pbRuntimeError {
            get { return Properties.Resources.AddToPubDocResultEnu_pbRuntimeError; }
        }

        public string AddToPubDocResultEnu_pbUserCancelled {
            get { return Properties.Resources.AddToPubDocResultEnu_pbUserCancelled; }
        }

        public string AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations {
            get { return Properties.Resources.AddToPubDocResultEnu_pbWarnAcadPlotTypeNotSupportAnnotations; }
        }

        public string AddToPubDocResultEnu_pbWarnMissingDependency {
            get { return Properties.Resources.AddToPubDocResultEnu_pbWarnMissingDependency; }
        }

        /// <summary>
        /// Same rule as the other cases in this group. It returns its own resource entry, and no
        /// other property here falls back to it automatically; any choice of this text for an
        /// unmatched case is made by the caller.
        /// </summary>
        public string AddToPubDocResultEnu_Unknown {
            get { return Properties.Resources.AddToPubDocResultEnu_Unknown; }
        }

        public string AlertAutomaticSplitCountBySpace {
            get { return Properties.Resources.AlertAutomaticSplitCountBySpace; }
        }

        public string AllColumnName {
            get { return Properties.Resources.AllColumnName; }
        }

        public string AntiAliasGraphics {
            get { return Properties.Resources.AntiAliasGraphics; }
        }

        public string AsposeLicensingError {
            get { return Properties.Resources.AsposeLicensingError; }
        }

        public string BadTargetFilename {
            get { return Properties.Resources.BadTargetFilename; }
        }

        /// <summary>
        /// The Str prefix is part of both this property's name and the resource member it returns,
        /// so the pair matches exactly like the others.
        /// </summary>
        public string StrBatchColonHeaderAndFooter {
            get { return Properties.Resources.StrBatchColonHeaderAndFooter; }
        }

        /// <summary>
        /// These BatchCommand_ properties are each separate resource lookups with no shared value.
        /// Changing the text for one leaves the others untouched.
        /// </summary>
        public string BatchCommand_Begin {
            get { return Properties.Resources.BatchCommand_Begin; }
        }

        public string BatchCommand_BeginDistillery {
            get { return Properties.Resources.BatchCommand_BeginDistillery; }
        }

        public string BatchCommand_ConvertDistillery {
            get { return Properties.Resources.BatchCommand_ConvertDistillery; }
        }

        public string BatchCommand_NoCommand {
            get { return Properties.Resources.BatchCommand_NoCommand; }
        }

        public string BatchCommand_SaveDistillery {
            get { return Properties.Resources.BatchCommand_SaveDistillery; }
        }

        public string BatchErrMsgCouldNotBeginSaveOfFile {
            get { return Properties.Resources.BatchErrMsgCouldNotBeginSaveOfFile; }
        }

        public string BatchErrMsgCouldNotCloseFile {
            get { return Properties.Resources.BatchErrMsgCouldNotCloseFile; }
        }

        public string BatchErrMsgCouldNotOpenFile {
            get { return Properties.Resources.BatchErrMsgCouldNotOpenFile; }
        }

        public string BatchErrMsgCouldNotProcessPageSetupSwitch {
            get { return Properties.Resources.BatchErrMsgCouldNotProcessPageSetupSwitch; }
        }

        public string BatchErrMsgCouldNotRestorePageSetup {
            get { return Properties.Resources.BatchErrMsgCouldNotRestorePageSetup; }
        }

        public string BatchErrMsgException {
            get { return Properties.Resources.BatchErrMsgException; }
        }

        public string BatchErrMsgFileNotFound {
            get { return Properties.Resources.BatchErrMsgFileNotFound; }
        }

        public string BatchErrMsgPlotFileAlreadyExistsInList {
            get { return Properties.Resources.BatchErrMsgPlotFileAlreadyExistsInList; }
        }

        public string BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected {
            get { return Properties.Resources.BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected; }
        }

        public string BatchErrMsgWizardFileAlreadyExists {
            get { return Properties.Resources.BatchErrMsgWizardFileAlreadyExists; }
        }

        public string BatchErrMsgWizardNoOutputFolderSelected {
            get { return Properties.Resources.BatchErrMsgWizardNoOutputFolderSelected; }
        }

        public string BatchErrMsgWizardSourceFileListIsBlack {
            get { return Properties.Resources.BatchErrMsgWizardSourceFileListIsBlack; }
        }

        public string BatchErrMsgWizardTitle {
            get { return Properties.Resources.BatchErrMsgWizardTitle; }
        }

        public string BatchMsgBatchCompletedSuccessfully {
            get { return Properties.Resources.BatchMsgBatchCompletedSuccessfully; }
        }

        public string BatchMsgBatchCompletedWithErrors {
            get { return Properties.Resources.BatchMsgBatchCompletedWithErrors; }
        }

        public string BatchMsgBatchCompletedWithWarnings {
            get { return Properties.Resources.BatchMsgBatchCompletedWithWarnings; }
        }

        public string BatchMsgBatchProcessAreYouSureYouWantToStopBatch {
            get { return Properties.Resources.BatchMsgBatchProcessAreYouSureYouWantToStopBatch; }
        }

        public string BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle {
            get { return Properties.Resources.BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle; }
        }

        public string BatchMsgBatchProcessItems {
            get { return Properties.Resources.BatchMsgBatchProcessItems; }
        }

        public string BatchMsgCloseDrawing {
            get { return Properties.Resources.BatchMsgCloseDrawing; }
        }

        public string BatchMsgLayoutPlotAll {
            get { return Properties.Resources.BatchMsgLayoutPlotAll; }
        }

        public string BatchMsgLayoutPlotSelected {
            get { return Properties.Resources.BatchMsgLayoutPlotSelected; }
        }

        public string BatchMsgLayoutShowAll {
            get { return Properties.Resources.BatchMsgLayoutShowAll; }
        }

        public string BatchMsgOpenCloseDrawing {
            get { return Properties.Resources.BatchMsgOpenCloseDrawing; }
        }

        public string BatchMsgOpenDrawing {
            get { return Properties.Resources.BatchMsgOpenDrawing; }
        }

        public string BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite {
            get { return Properties.Resources.BatchMsgOverwriteTipBlueLineIndicatesFileMayOverwrite; }
        }

        public string BatchMsgOverwriteTipeNoOverwrite {
            get { return Properties.Resources.BatchMsgOverwriteTipeNoOverwrite; }
        }

        public string BatchMsgOverwriteTipRedLineIndicatesFileOverwrite {
            get { return Properties.Resources.BatchMsgOverwriteTipRedLineIndicatesFileOverwrite; }
        }

        public string BatchMsgPleaseSelectAFolder {
            get { return Properties.Resources.BatchMsgPleaseSelectAFolder; }
        }

        public string BatchMsgSaveChangesTo {
            get { return Properties.Resources.BatchMsgSaveChangesTo; }
        }

        public string BatchMsgStatusBarText {
            get { return Properties.Resources.BatchMsgStatusBarText; }
        }

        /// <summary>
        /// The numeric suffixes here are part of distinct member names, not an index.
        /// BatchMsgStatusBarText, BatchMsgStatusBarText2 and BatchMsgStatusBarText3 each return
        /// their own resource entry, and callers choose among them by name because there is no
        /// indexed lookup.
        /// </summary>
        public string BatchMsgStatusBarText2 {
            get { return Properties.Resources.BatchMsgStatusBarText2; }
        }

        public string BatchMsgStatusBarText3 {
            get { return Properties.Resources.BatchMsgStatusBarText3; }
        }

        public string BatchMsgStatusLine {
            get { return Properties.Resources.BatchMsgStatusLine; }
        }

        public string BatchMsgTheBatchFile {
            get { return Properties.Resources.BatchMsgTheBatchFile; }
        }

        public string BatchSignSetupInstructions {
            get { return Properties.Resources.BatchSignSetupInstructions; }
        }

        public string BatchStrOneOutputFilePer {
            get { return Properties.Resources.BatchStrOneOutputFilePer; }
        }

        public string BatchSummaryColumnInstructions {
            get { return Properties.Resources.BatchSummaryColumnInstructions; }
        }

        public string BatchSummaryFilterInstructions {
            get { return Properties.Resources.BatchSummaryFilterInstructions; }
        }

        public string BatchSummaryOptionsInstructions {
            get { return Properties.Resources.BatchSummaryOptionsInstructions; }
        }

        /// <summary>
        /// The upper-case name is used as it stands and matches the resource member exactly. The
        /// getter forwards to it like every other property.
        /// </summary>
        public string MIRILIX_CONVERTER {
            get { return Properties.Resources.MIRILIX_CONVERTER; }
        }

        public string MirilixMsgClosing {
            get { return Properties.Resources.MirilixMsgClosing; }
        }

        public string MirilixMsgProcessTitle {
            get { return Properties.Resources.MirilixMsgProcessTitle; }
        }

        public string MirilixPermissionsError {
            get { return Properties.Resources.MirilixPermissionsError; }
        }

        public string BluePrintMsgConnectingToServer {
            get { return Properties.Resources.BluePrintMsgConnectingToServer; }
        }

        public string BluePrintMsgOpeningConnection {
            get { return Properties.Resources.BluePrintMsgOpeningConnection; }
        }

        public string BrewProducer {
            get { return Properties.Resources.BrewProducer; }
        }

        public string CannotCreatePDFA {
            get { return Properties.Resources.CannotCreatePDFA; }
        }

        /// <summary>
        /// This is the one property shown whose name differs from the resource member it returns.
        /// The property carries an extra StrCustom suffix that the resource name lacks. A search
        /// for the property name will not find the resource, and renaming the resource means
        /// editing this getter's body, not its name.
        /// </summary>
        public string CantChangeAnnotationColorWhenItHasACustomStatusInASessionStrCustom {
            get { return Properties.Resources.CantChangeAnnotationColorWhenItHasACustomStatusInASession; }
        }

        public string CantFindFile {
            get { return Properties.Resources.CantFindFile; }
        }

        public string CantSaveErrorMessage {
            get { return Properties.Resources.CantSaveErrorMessage; }
        }

        public string CantSaveGeneric {
            get { return Properties.Resources.CantSaveGeneric; }
        }

        public string CaptionUnprotect {
            get { return Properties.Resources.CaptionUnprotect; }
        }

        public string ColorDepthDesc16Color {
            get { return Properties.Resources.ColorDepthDesc16Color; }
        }

        public string ColorDepthDesc256Color {
            get { return Properties.Resources.ColorDepthDesc256Color; }
        }

        public string ColorDepthDescTrueColor {
            get { return Properties.Resources.ColorDepthDescTrueColor; }
        }

        public string ColorSetting {
            get { return Properties.Resources.ColorSetting; }
        }

        public string ColorSetting16 {
            get { return Properties.Resources.ColorSetting16; }
        }

        public string ColorSetting256 {
            get { return Properties.Resources.ColorSetting256; }
        }

        public string ColumnTypeBuiltIn {
            get { return Properties.Resources.ColumnTypeBuiltIn; }
        }

        public string ColumnTypeDocumentInfo {
            get { return Properties.Resources.ColumnTypeDocumentInfo; }
        }

        /// <summary>
        /// Like every getter here, it returns the resource value unchanged, with no trimming,
        /// formatting or checks in this class.
        /// </summary>
        public string CompanyNameLong {
            get { return Properties.Resources.CompanyNameLong; }
        }

        public string CompanyURL {
            get { return Properties.Resources.CompanyURL; }
        }

        public string ConvertFolder {
            get { return Properties.Resources.ConvertFolder; }
        }

        public string CustomUI {
            get { return Properties.Resources.CustomUI; }
        }

        public string CustomUIExcelLL {
            get { return Properties.Resources.CustomUIExcelLL; }
        }

        public string CustomUIOutlook {
            get { return Properties.Resources.CustomUIOutlook; }
        }

        public string DefaultWebFavorites {
            get { return Properties.Resources.DefaultWebFavorites; }
        }

        public string DeleteCommentsByUser {
            get { return Properties.Resources.DeleteCommentsByUser; }
        }

        public string DialogChangeServers_Message {
            get { return Properties.Resources.DialogChangeServers_Message; }
        }

        public string DisplayedSortOptions {
            get { return Properties.Resources.DisplayedSortOptions; }
        }

        public string EmailErrMsgFileNotFound {
            get { return Properties.Resources.EmailErrMsgFileNotFound; }
        }

        public string EmailMsgAddingAttachments {
            get { return Properties.Resources.EmailMsgAddingAttachments; }
        }

        public string EmailMsgEnterZipFileName {
            get { return Properties.Resources.EmailMsgEnterZipFileName; }
        }

        public string EmailMsgFinishing {
            get { return Properties.Resources.EmailMsgFinishing; }
        }

        public string EmailMsgLaunchingDefaultClient {
            get { return Properties.Resources.EmailMsgLaunchingDefaultClient; }
        }

        public string EmailMsgLaunchingOutlook {
            get { return Properties.Resources.EmailMsgLaunchingOutlook; }
        }

        public string EmailMsgSendingViaSMTP {
            get { return Properties.Resources.EmailMsgSendingViaSMTP; }
        }

        public string EmailMsgTitleEmailing {
            get { return Properties.Resources.EmailMsgTitleEmailing; }
        }

        public string EmailMsgZippingAttachments {
            get { return Properties.Resources.EmailMsgZippingAttachments; }
        }

        public string EmailQuestionAreYouSureYouWantToDelete {
            get { return Properties.Resources.EmailQuestionAreYouSureYouWantToDelete; }
        }

        /// <summary>
        /// Returns its resource entry with the same direct forwarding as the rest; nothing in this
        /// class ties it to any other property.
        /// </summary>
        public string EndOfInternet {
            get { return Properties.Resources.EndOfInternet; }
        }

        public string ERR_STR_OUT_OF_MEMORY {
            get { return Properties.Resources.ERR_STR_OUT_OF_MEMORY; }
        }

        /// <summary>
        /// The Err properties from here on follow the same one-to-one mapping. Any placeholder text
        /// inside the returned strings is not filled in by this class, and callers get the stored
        /// text exactly as Properties.Resources gives it.
        /// </summary>
        public string Err3DViewCannotBeBlank {
            get { return Properties.Resources.Err3DViewCannotBeBlank; }
        }

        public string Err3DViewNameAlreadyExists {
            get { return Properties.Resources.Err3DViewNameAlreadyExists; }
        }

        public string ErrAccessToFolderXIsDenied {
            get { return Properties.Resources.ErrAccessToFolderXIsDenied; }
        }

        public string ErrAppendFromPDFPackage {
            get { return Properties.Resources.ErrAppendFromPDFPackage; }
        }

        public string ErrAppendPrepend {
            get { return Properties.Resources.ErrAppendPrepend; }
        }

        public string ErrApplyingChanges {
            get { return Properties.Resources.ErrApplyingChanges; }
        }

        public string ErrCannotCreateFileAlreadyExists {
            get { return Properties.Resources.ErrCannotCreateFileAlreadyExists; }
        }

        public string ErrCanNotDeleteDefault3DView {
            get { return Properties.Resources.ErrCanNotDeleteDefault3DView; }
        }

        public string ErrCannotFinalizeBecauseTheFileXAlreadyExists {
            get { return Properties.Resources.ErrCannotFinalizeBecauseTheFileXAlreadyExists; }
        }

        public string ErrCertificationNotAllowed {
            get { return Properties.Resources.ErrCertificationNotAllowed; }
        }

        public string ErrConnectingToRecents {
            get { return Properties.Resources.ErrConnectingToRecents; }
        }

        public string ErrCreatingDMSSubFolder {
            get { return Properties.Resources.ErrCreatingDMSSubFolder; }
        }

        public string ErrCreatingReport {
            get { return Properties.Resources.ErrCreatingReport; }
        }

        public string ErrDestinationPathIsTooLongForX {
            get { return Properties.Resources.ErrDestinationPathIsTooLongForX; }
        }

        public string ErrDeviceIsInUse {
            get { return Properties.Resources.ErrDeviceIsInUse; }
        }

        public string ErrDidNotApply {
            get { return Properties.Resources.ErrDidNotApply; }
        }

        public string ErrExtractWithCertificates {
            get { return Properties.Resources.ErrExtractWithCertificates; }
        }

        public string ErrFailedToAcquireLockForX {
            get { return Properties.Resources.ErrFailedToAcquireLockForX; }
        }

        public string ErrFailedToCheckOutX {
            get { return Properties.Resources.ErrFailedToCheckOutX; }
        }

        public string ErrFailedToOpenXForProcessing {
            get { return Properties.Resources.ErrFailedToOpenXForProcessing; }
        }

        public string ErrFailedToPrepareXForFinalization {
            get { return Properties.Resources.ErrFailedToPrepareXForFinalization; }
        }

        public string ErrFailedToUploadMarkup {
            get { return Properties.Resources.ErrFailedToUploadMarkup; }
        }

        public string ErrFailedToUploadMarkupResource {
            get { return Properties.Resources.ErrFailedToUploadMarkupResource; }
        }

        public string ErrFailedToVerifyFileXBecauseItIsReadOnly {
            get { return Properties.Resources.ErrFailedToVerifyFileXBecauseItIsReadOnly; }
        }

        public string ErrFailedToVerifyFileXBecauseItPointsToADevice {
            get { return Properties.Resources.ErrFailedToVerifyFileXBecauseItPointsToADevice; }
        }

        public string ErrFailedToVerifyFileXBecauseItPoitnsToADirectory {
            get { return Properties.Resources.ErrFailedToVerifyFileXBecauseItPoitnsToADirectory; }
        }

        public string ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly {
            get { return Properties.Resources.ErrFailedToVerifyThatMarkupResourceXDownloadedCorrectly; }
        }

        public string ErrFailedToVerifyThatMarkupXDownloadedCorrectly {
            get { return Properties.Resources.ErrFailedToVerifyThatMarkupXDownloadedCorrectly; }
        }

        public string ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting {
            get { return Properties.Resources.ErrFailedToVerifyThatTheDirectoryXWasAvailableForWriting; }
        }

        public string ErrFailedToVerifyThatXYDownloadedCorrectly {
            get { return Properties.Resources.ErrFailedToVerifyThatXYDownloadedCorrectly; }
        }

        public string ErrFileFolderNotFoundAtPath {
            get { return Properties.Resources.ErrFileFolderNotFoundAtPath; }
        }

        public string ErrFileInUse {
            get { return Properties.Resources.ErrFileInUse; }
        }

        /// <summary>
        /// This is a different resource from ErrFileInUse, and the trailing 1 is part of its name.
        /// The two getters return separate entries, so editing one does not change the other.
        /// </summary>
        public string ErrFileInUse1 {
            get { return Properties.Resources.ErrFileInUse1; }
        }

        /// <summary>
        /// ErrFileNotFound, BatchErrMsgFileNotFound and EmailErrMsgFileNotFound are three
        /// independent properties, each bound to its own resource member of the same name. Updating
        /// one text leaves the other two as they were.
        /// </summary>
        public string ErrFileNotFound {
            get { return Properties.Resources.ErrFileNotFound; }
        }

        public string ErrInvalidFileName {
            get { return Properties.Resources.ErrInvalidFileName; }
        }

        public string ErrInvalidPassword {
            get { return Properties.Resources.ErrInvalidPassword; }
        }

        public string ErrJoinByIDWhileOffline {
            get { return Properties.Resources.ErrJoinByIDWhileOffline; }
        }

        public string ErrLicenseNotAvailableOk {
            get { return Properties.Resources.ErrLicenseNotAvailableOk; }
        }

        public string ErrLiceseKeysNotFound {
            get { return Properties.Resources.ErrLiceseKeysNotFound; }
        }

        public string ErrLoadingRegistryKey {
            get { return Properties.Resources.ErrLoadingRegistryKey; }
        }

        public string ErrMissingFile {
            get { return Properties.Resources.ErrMissingFile; }
        }

        public string ErrMsgAccessingFileNetworkProblem {
            get { return Properties.Resources.ErrMsgAccessingFileNetworkProblem; }
        }

        public string ErrMsgAddPageSizeAdminPermissions {
            get { return Properties.Resources.ErrMsgAddPageSizeAdminPermissions; }
        }

        public string ErrMsgAddPageSizeFormAlreadyExists {
            get { return Properties.Resources.ErrMsgAddPageSizeFormAlreadyExists; }
        }

        public string ErrMsgAppendPDFPackage {
            get { return Properties.Resources.ErrMsgAppendPDFPackage; }
        }

        public string ErrMsgAttemptingToUseGlyphThatwasDisposed {
            get { return Properties.Resources.ErrMsgAttemptingToUseGlyphThatwasDisposed; }
        }

        public string ErrMsgBEXCouldNotBeSaved {
            get { return Properties.Resources.ErrMsgBEXCouldNotBeSaved; }
        }

        public string ErrMsgBitmapeXORSizesDoNotMatch {
            get { return Properties.Resources.ErrMsgBitmapeXORSizesDoNotMatch; }
        }

        public string ErrMsgCalRBGMustContainWhitePointArray {
            get { return Properties.Resources.ErrMsgCalRBGMustContainWhitePointArray; }
        }

        public string ErrMsgCannotEditText {
            get { return Properties.Resources.ErrMsgCannotEditText; }
        }

        public string ErrMsgCannotSetSubsettedFont {
            get { return Properties.Resources.ErrMsgCannotSetSubsettedFont; }
        }

        public string ErrMsgCatalogTypeError {
            get { return Properties.Resources.ErrMsgCatalogTypeError; }
        }

        public string ErrMsgColumnsHaveNotYetBeenCreated {
            get { return Properties.Resources.ErrMsgColumnsHaveNotYetBeenCreated; }
        }

        public string ErrMsgCouldNotLoadCJKFonts {
            get { return Properties.Resources.ErrMsgCouldNotLoadCJKFonts; }
        }

        public string ErrMsgCouldNotOpenPrinterMsg {
            get { return Properties.Resources.ErrMsgCouldNotOpenPrinterMsg; }
        }

        public string ErrMsgDataCannotBeNull {
            get { return Properties.Resources.ErrMsgDataCannotBeNull; }
        }

        public string ErrMsgDeleteFormName {
            get { return Properties.Resources.ErrMsgDeleteFormName; }
        }

        public string ErrMsgDirNotFound {
            get { return Properties.Resources.ErrMsgDirNotFound; }
        }

        public string ErrMsgDisplayingPropertyDialog {
            get { return Properties.Resources.ErrMsgDisplayingPropertyDialog; }
        }

        public string ErrMsgDocCouldNotAttachFile {
            get { return Properties.Resources.ErrMsgDocCouldNotAttachFile; }
        }

        public string ErrMsgDocCouldNotBePublished {
            get { return Properties.Resources.ErrMsgDocCouldNotBePublished; }
        }

        public string ErrMsgDocCouldNotBeRetrievedFromOfflineStorage {
            get { return Properties.Resources.ErrMsgDocCouldNotBeRetrievedFromOfflineStorage; }
        }

        public string ErrMsgDocCouldNotBeReverted {
            get { return Properties.Resources.ErrMsgDocCouldNotBeReverted; }
        }

        public string ErrMsgDocCouldNotBeSaved {
            get { return Properties.Resources.ErrMsgDocCouldNotBeSaved; }
        }

        /// <summary>
        /// As with every property above, a new instance is not required to read this. Strings
        /// supplies the shared one, and the getter keeps no state between calls.
        /// </summary>
        public string ErrMsgDocCouldNotBeSavedAsText {
            get { return Properties.Resources.ErrMsgDocCouldNotBeSavedAsText; }
        }
    }
}
