/*
 * Exposes localized interface text as instance properties, so that a view can bind to an object
 * instead of reaching the static accessor in the Properties namespace directly. Each get-only
 * property forwards to one static member of Resources, almost always the one with the same name,
 * and keeps no copy. Every read therefore asks Resources again and returns whatever it gives at
 * that moment. No member here takes arguments, formats text or depends on call order, so
 * properties can be read in any sequence and any number of times.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each getter is an expression-bodied accessor with no setter, so binding through it can
        /// only flow from the resource into the view. A property that names a Resources member
        /// which does not exist stops the build, so any entry added here needs its resource key in
        /// place first.
        /// </summary>
        public string StrTypeOrSelectYourStatusColon { get => Resources.StrTypeOrSelectYourStatusColon; }
        public string StrTypewriterProperties { get => Resources.StrTypewriterProperties; }
        public string StrU3DFilter1 { get => Resources.StrU3DFilter1; }
        public string StrU3DProgress { get => Resources.StrU3DProgress; }
        /// <summary>
        /// These failure messages are returned as stored text only. Whatever exception or condition
        /// leads to showing them is handled by the caller, not by this class.
        /// </summary>
        public string StrUnableToAccessFile { get => Resources.StrUnableToAccessFile; }
        public string StrUnableToOpen { get => Resources.StrUnableToOpen; }
        public string StrUnableToOverwriteOpenDocument { get => Resources.StrUnableToOverwriteOpenDocument; }
        public string StrUnappliedRedactions { get => Resources.StrUnappliedRedactions; }
        public string StrUnavailable { get => Resources.StrUnavailable; }
        public string StrUncategorized { get => Resources.StrUncategorized; }
        public string StrUnchanged { get => Resources.StrUnchanged; }
        public string StrUncheckAll { get => Resources.StrUncheckAll; }
        public string StrUncheckBlank { get => Resources.StrUncheckBlank; }
        public string StrUncompletedActionsColon { get => Resources.StrUncompletedActionsColon; }
        /// <summary>
        /// Like the other members whose names end in Format, this returns the raw resource string
        /// unchanged. Any substitution of values into it happens wherever the caller formats it,
        /// because this getter does none.
        /// </summary>
        public string StrUncompletedActionsFormat { get => Resources.StrUncompletedActionsFormat; }
        public string StrUncover { get => Resources.StrUncover; }
        public string StrUnderAdditionalItemsDeleteIsAListOfOtherItems { get => Resources.StrUnderAdditionalItemsDeleteIsAListOfOtherItems; }
        public string StrUnderline { get => Resources.StrUnderline; }
        public string StrUnderlineChecked { get => Resources.StrUnderlineChecked; }
        public string StrUnderlineProperties { get => Resources.StrUnderlineProperties; }
        public string StrUndo { get => Resources.StrUndo; }
        public string StrUndoCheckout { get => Resources.StrUndoCheckout; }
        /// <summary>
        /// C# names are case-sensitive, so this member and StrUndoCheckout above are separate
        /// properties with separate resource keys, even though their names differ only in letter
        /// case and the suffix. Binding paths must match the exact spelling to reach the intended
        /// entry.
        /// </summary>
        public string StrUndoCheckOut_1 { get => Resources.StrUndoCheckOut_1; }
        public string StrUndoCheckoutOverwriteChanges { get => Resources.StrUndoCheckoutOverwriteChanges; }
        public string StrUndoCheckouts { get => Resources.StrUndoCheckouts; }
        public string StrUndoCheckouts1 { get => Resources.StrUndoCheckouts1; }
        public string StrUndoEdit { get => Resources.StrUndoEdit; }
        public string StrUndoingCheckOutOnFiles { get => Resources.StrUndoingCheckOutOnFiles; }
        public string StrUnflatten { get => Resources.StrUnflatten; }
        public string StrUnflatteningMarkups { get => Resources.StrUnflatteningMarkups; }
        public string StrUnflattenMarkups { get => Resources.StrUnflattenMarkups; }
        public string StrUnflattenMarkupsBeforeCopy { get => Resources.StrUnflattenMarkupsBeforeCopy; }
        public string StrUnflattenMarkupsPriorToCopy { get => Resources.StrUnflattenMarkupsPriorToCopy; }
        public string StrUngroupMarkups { get => Resources.StrUngroupMarkups; }
        public string StrUngroupPenStrokes { get => Resources.StrUngroupPenStrokes; }
        public string StrUninstallPrinter { get => Resources.StrUninstallPrinter; }
        public string StrUnit { get => Resources.StrUnit; }
        public string StrUnits { get => Resources.StrUnits; }
        public string StrUnitsColon { get => Resources.StrUnitsColon; }
        /// <summary>
        /// Strunits_1, StrUNITS_2, StrUnits and StrUnit are four distinct members, each reading its
        /// own resource entry. Because the text each one returns may differ, pick the member by
        /// exact name rather than assuming the variants are interchangeable.
        /// </summary>
        public string Strunits_1 { get => Resources.Strunits_1; }
        public string StrUNITS_2 { get => Resources.StrUNITS_2; }
        public string StrUnknown { get => Resources.StrUnknown; }
        /// <summary>
        /// StrUnknown, StrUnknown1 and StrUnknown3 are independent keys. The numeric suffixes are
        /// part of the names as they stand, and no member in this class reads a StrUnknown2 entry.
        /// </summary>
        public string StrUnknown1 { get => Resources.StrUnknown1; }
        public string StrUnknown3 { get => Resources.StrUnknown3; }
        public string StrUnknownAccess { get => Resources.StrUnknownAccess; }
        public string StrUnknownError { get => Resources.StrUnknownError; }
        public string StrUnlimited { get => Resources.StrUnlimited; }
        public string StrUnlock { get => Resources.StrUnlock; }
        public string StrUnlocked { get => Resources.StrUnlocked; }
        public string StrUnmanaged { get => Resources.StrUnmanaged; }
        public string StrUnmatchedPages { get => Resources.StrUnmatchedPages; }
        public string StrUnmatchedPagesCurrentColon { get => Resources.StrUnmatchedPagesCurrentColon; }
        /// <summary>
        /// The new-revision and previous-revision Format entries are read separately, so a caller
        /// that shows both sides of a comparison fetches two strings and fills each one itself.
        /// </summary>
        public string StrUnmatchedPagesNewRevisionFormat { get => Resources.StrUnmatchedPagesNewRevisionFormat; }
        public string StrUnmatchedPagesPreviousRevisionFormat { get => Resources.StrUnmatchedPagesPreviousRevisionFormat; }
        public string StrUnmatchedPagesRevised { get => Resources.StrUnmatchedPagesRevised; }
        public string StrUnmatchedPagesRevisedColon { get => Resources.StrUnmatchedPagesRevisedColon; }
        public string StrUnpin { get => Resources.StrUnpin; }
        public string StrUnpinFile { get => Resources.StrUnpinFile; }
        public string StrUnpinFolder { get => Resources.StrUnpinFolder; }
        public string StrUnregister { get => Resources.StrUnregister; }
        public string StrUnregistered { get => Resources.StrUnregistered; }
        public string StrUnsetFirst { get => Resources.StrUnsetFirst; }
        public string StrUnsignedSignatureField { get => Resources.StrUnsignedSignatureField; }
        public string StrUnsupported3DSubType { get => Resources.StrUnsupported3DSubType; }
        public string StrUnsupportedAnnotationsColon { get => Resources.StrUnsupportedAnnotationsColon; }
        public string StrUnsupportedTool { get => Resources.StrUnsupportedTool; }
        public string StrUntitled { get => Resources.StrUntitled; }
        public string StrUntitledJob { get => Resources.StrUntitledJob; }
        public string StrUnused { get => Resources.StrUnused; }
        public string StrUpArrow { get => Resources.StrUpArrow; }
        public string StrUpdate { get => Resources.StrUpdate; }
        public string StrUpdateData { get => Resources.StrUpdateData; }
        public string StrUpdatedDocumentProperties { get => Resources.StrUpdatedDocumentProperties; }
        public string StrUpdatedDocumentSettings { get => Resources.StrUpdatedDocumentSettings; }
        /// <summary>
        /// This property reads Resources.StrUpdateAvailable, whose spelling differs from the
        /// property's own name. A text search for one name will not find the other, and renaming
        /// either side must keep this mapping intact so that bindings using the property name still
        /// resolve.
        /// </summary>
        public string StrUpdateAvialable { get => Resources.StrUpdateAvailable; }
        public string StrUpdateHeaderFooter { get => Resources.StrUpdateHeaderFooter; }
        public string StrUpdateHyperlinksWithRelativePaths { get => Resources.StrUpdateHyperlinksWithRelativePaths; }
        public string StrUpdateMarkupLegend { get => Resources.StrUpdateMarkupLegend; }
        public string StrUpdateMeasure { get => Resources.StrUpdateMeasure; }
        public string StrUpdateProjectCopy { get => Resources.StrUpdateProjectCopy; }
        public string StrUpdateSequences { get => Resources.StrUpdateSequences; }
        public string StrUpdateServerCopy { get => Resources.StrUpdateServerCopy; }
        public string StrUpdating3DViewsDot3X { get => Resources.StrUpdating3DViewsDot3X; }
        public string StrUpdatingDot3X { get => Resources.StrUpdatingDot3X; }
        public string StrUpdatingMarkupInformationDot3X { get => Resources.StrUpdatingMarkupInformationDot3X; }
        public string StrUpdatingProjectInformation { get => Resources.StrUpdatingProjectInformation; }
        public string StrUpdatingSequencesDot3X { get => Resources.StrUpdatingSequencesDot3X; }
        /// <summary>
        /// Entries are not strictly alphabetical at this point: StrUpdating follows the longer
        /// StrUpdatingSequencesDot3X. Order has no effect on behaviour, but look for a key by name,
        /// not by where it would sort.
        /// </summary>
        public string StrUpdating { get => Resources.StrUpdating; }
        public string StrUpdatingX { get => Resources.StrUpdatingX; }
        public string StrUpgradeRequired { get => Resources.StrUpgradeRequired; }
        public string StrUpLeftArrow { get => Resources.StrUpLeftArrow; }
        public string StrUpload { get => Resources.StrUpload; }
        public string StrUploadCanceled { get => Resources.StrUploadCanceled; }
        public string StrUploadEllipsis { get => Resources.StrUploadEllipsis; }
        public string StrUploadFailed { get => Resources.StrUploadFailed; }
        public string StrUploadFiles { get => Resources.StrUploadFiles; }
        public string StrUploadFolder { get => Resources.StrUploadFolder; }
        public string StrUploading { get => Resources.StrUploading; }
        public string StrUploadingDot3X { get => Resources.StrUploadingDot3X; }
        public string StrUploadingXDot3X { get => Resources.StrUploadingXDot3X; }
        public string StrUploadingXFiles { get => Resources.StrUploadingXFiles; }
        public string StrUploadMarkup { get => Resources.StrUploadMarkup; }
        public string StrUploadMarkupPopupUpdate { get => Resources.StrUploadMarkupPopupUpdate; }
        public string StrUploadMarkupResources { get => Resources.StrUploadMarkupResources; }
        public string StrUploadPendingView { get => Resources.StrUploadPendingView; }
        public string StrUpOneLevel { get => Resources.StrUpOneLevel; }
        public string StrURL { get => Resources.StrURL; }
        public string StrURLColon { get => Resources.StrURLColon; }
        public string StrUsage { get => Resources.StrUsage; }
        public string StrUsageColon { get => Resources.StrUsageColon; }
        public string StrUseADFS { get => Resources.StrUseADFS; }
        public string StrUseAsDefaultPDFViewer { get => Resources.StrUseAsDefaultPDFViewer; }
        public string StrUseBookmarkNames { get => Resources.StrUseBookmarkNames; }
        public string StrUseCurrentColumnWidths { get => Resources.StrUseCurrentColumnWidths; }
        public string StrUseDefault { get => Resources.StrUseDefault; }
        public string StrUseDefaultCredentials { get => Resources.StrUseDefaultCredentials; }
        public string StrUseDefaultTemplateForAllModelTypes { get => Resources.StrUseDefaultTemplateForAllModelTypes; }
        public string StrUseEmbeddedScale { get => Resources.StrUseEmbeddedScale; }
        public string StrUseExistingColon { get => Resources.StrUseExistingColon; }
        public string StrUseFilenameAsLayerName { get => Resources.StrUseFilenameAsLayerName; }
        public string StrUseFilenameAsPageLabel { get => Resources.StrUseFilenameAsPageLabel; }
        public string StrUseGpu { get => Resources.StrUseGpu; }
        public string StrUseIntegratedTIPTabletInputPanel { get => Resources.StrUseIntegratedTIPTabletInputPanel; }
        public string StrUseLayoutNameAsPageLabel { get => Resources.StrUseLayoutNameAsPageLabel; }
        public string StrUseLineWeights { get => Resources.StrUseLineWeights; }
        public string StrUseOpenID { get => Resources.StrUseOpenID; }
        public string StrUseOverlayText { get => Resources.StrUseOverlayText; }
        public string StrUsePageLabelNameFiles { get => Resources.StrUsePageLabelNameFiles; }
        public string StrUsePageLabelsNameFiles { get => Resources.StrUsePageLabelsNameFiles; }
        public string StrUsePageNumber { get => Resources.StrUsePageNumber; }
        public string StrUser { get => Resources.StrUser; }
        /// <summary>
        /// StrUSER_1 and StrUser are separate members that differ in case and suffix. Each one
        /// forwards to its own like-named resource entry, so changing the text of one leaves the
        /// other as it was.
        /// </summary>
        public string StrUSER_1 { get => Resources.StrUSER_1; }
        public string StrUserAccess { get => Resources.StrUserAccess; }
        public string StrUserAccountTemporarilyBlocked { get => Resources.StrUserAccountTemporarilyBlocked; }
        public string StrUserAlreadyAMember { get => Resources.StrUserAlreadyAMember; }
        public string StrUserColon { get => Resources.StrUserColon; }
        public string StrUserDefined { get => Resources.StrUserDefined; }
        public string StrUseRedText { get => Resources.StrUseRedText; }
        public string StrUseRelativePaths { get => Resources.StrUseRelativePaths; }
        /// <summary>
        /// StrUseRelativePaths, StrUseRelativePaths2 and StrUseRelativePathsForHyperlinksAndActions
        /// are three keys with no link between them in this class. Editing the resource text of one
        /// does not update the others.
        /// </summary>
        public string StrUseRelativePaths2 { get => Resources.StrUseRelativePaths2; }
        public string StrUseRelativePathsForHyperlinksAndActions { get => Resources.StrUseRelativePathsForHyperlinksAndActions; }
        public string StrUseRichTextForComments { get => Resources.StrUseRichTextForComments; }
        public string StrUserInterfaceOptions { get => Resources.StrUserInterfaceOptions; }
        public string StrUserIntervention { get => Resources.StrUserIntervention; }
        public string StrUsernameColon { get => Resources.StrUsernameColon; }
        public string StrUsersCanAddFilesOrFoldersToThisProject { get => Resources.StrUsersCanAddFilesOrFoldersToThisProject; }
        public string StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn { get => Resources.StrUsersCanCheckOutFilesModifyThemAndCheckThemBackIn; }
        public string StrUsersCanControlWhichUsersCanAccessThisProject { get => Resources.StrUsersCanControlWhichUsersCanAccessThisProject; }
        public string StrUsersCanCreateLinkstoShareProjectFiles { get => Resources.StrUsersCanCreateLinkstoShareProjectFiles; }
        public string StrUsersCanDeleteFilesOrFoldersInThisProject { get => Resources.StrUsersCanDeleteFilesOrFoldersInThisProject; }
        public string StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem { get => Resources.StrUsersCanDownloadCopiesOfProjectFilesOutFromTheirProjectTotheirLocalFileSystem; }
        public string StrUsersCanInviteOthersToThisProject { get => Resources.StrUsersCanInviteOthersToThisProject; }
        public string StrUsersCanModifyThePermissionsOfOthers { get => Resources.StrUsersCanModifyThePermissionsOfOthers; }
        public string StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves { get => Resources.StrUsersCanPerformAnUndoCheckoutOnFilesTheyDidntCheckoutThemseleves; }
        public string StrUsersCanRenameFilesOrFoldersInThisProject { get => Resources.StrUsersCanRenameFilesOrFoldersInThisProject; }
        public string StrUsersCanSendProjectFilesToNewOrExistingSessions { get => Resources.StrUsersCanSendProjectFilesToNewOrExistingSessions; }
        public string StrUsersGroups { get => Resources.StrUsersGroups; }
        public string StrUsersHaveFullAdministrativeRights { get => Resources.StrUsersHaveFullAdministrativeRights; }
        public string StrUseSectionBox { get => Resources.StrUseSectionBox; }
        public string StrUseSheetNameAsPageLabel { get => Resources.StrUseSheetNameAsPageLabel; }
        /// <summary>
        /// Same pattern as the units entries: StruseSourceFileFolder and StrUseSourceFileFolder_1
        /// are two distinct properties told apart by the case of one letter and a suffix. Each
        /// forwards to a resource key of exactly the same spelling.
        /// </summary>
        public string StruseSourceFileFolder { get => Resources.StruseSourceFileFolder; }
        public string StrUseSourceFileFolder_1 { get => Resources.StrUseSourceFileFolder_1; }
        public string StrUseSourceFolderTree { get => Resources.StrUseSourceFolderTree; }
        public string StrUseSourceLayers { get => Resources.StrUseSourceLayers; }
        public string StrUseStandardizedFavoritesColon { get => Resources.StrUseStandardizedFavoritesColon; }
        public string StrUseStandardMargins { get => Resources.StrUseStandardMargins; }
        public string StrUseViewsheetName { get => Resources.StrUseViewsheetName; }
        public string StrUseWindowsAuthentication { get => Resources.StrUseWindowsAuthentication; }
        /// <summary>
        /// These usage lines return unformatted text. Any sizes or amounts shown to the user are
        /// put in by the caller, since no arithmetic or unit conversion happens here.
        /// </summary>
        public string StrUsingXGBNOfYourProjectsYGB { get => Resources.StrUsingXGBNOfYourProjectsYGB; }
        public string StrUsingXOfThisProjectsYOfSpace { get => Resources.StrUsingXOfThisProjectsYOfSpace; }
        public string StrUsingXOfYourAccountsFreeYOfSpace { get => Resources.StrUsingXOfYourAccountsFreeYOfSpace; }
        public string StrValidatingX { get => Resources.StrValidatingX; }
        public string StrValidation { get => Resources.StrValidation; }
        public string StrValidationEditCustomScript { get => Resources.StrValidationEditCustomScript; }
        public string StrValue { get => Resources.StrValue; }
        public string StrValueColon { get => Resources.StrValueColon; }
        public string StrValueIsNotCalculated { get => Resources.StrValueIsNotCalculated; }
        public string StrVariables { get => Resources.StrVariables; }
        /// <summary>
        /// As with the other Format members, the caller supplies the values. If the caller passes
        /// fewer arguments than the string's placeholders expect, the error comes from its own
        /// formatting call, not from this getter.
        /// </summary>
        public string StrVariableUndefinedFormat { get => Resources.StrVariableUndefinedFormat; }
        public string StrVectorProcessingfaster { get => Resources.StrVectorProcessingfaster; }
        public string StrVerified { get => Resources.StrVerified; }
        public string StrVerifiedPDFA { get => Resources.StrVerifiedPDFA; }
        public string StrVerify { get => Resources.StrVerify; }
        public string StrVerifyingDot3X { get => Resources.StrVerifyingDot3X; }
        public string StrVerifyingLinkDestinations { get => Resources.StrVerifyingLinkDestinations; }
        public string StrVerifyPasswordColon { get => Resources.StrVerifyPasswordColon; }
        public string StrVersion { get => Resources.StrVersion; }
        public string StrVersions { get => Resources.StrVersions; }
        /// <summary>
        /// StrVersion100 and StrVersion3 are plain resource names as they stand. Neither getter
        /// computes or compares version numbers; each one only returns its stored string.
        /// </summary>
        public string StrVersion100 { get => Resources.StrVersion100; }
        public string StrVersion3 { get => Resources.StrVersion3; }
        public string StrVersionColon { get => Resources.StrVersionColon; }
        public string StrVersionHistory { get => Resources.StrVersionHistory; }
        public string StrVerticalReverse { get => Resources.StrVerticalReverse; }
        public string StrVerticalReversed { get => Resources.StrVerticalReversed; }
        public string StrVertices { get => Resources.StrVertices; }
        public string StrVideo { get => Resources.StrVideo; }
        public string StrVideoResolutionColon { get => Resources.StrVideoResolutionColon; }
        public string StrView { get => Resources.StrView; }
        public string StrViewColon { get => Resources.StrViewColon; }
        public string StrViewEllipsis { get => Resources.StrViewEllipsis; }
        public string StrViewLinksInBlue { get => Resources.StrViewLinksInBlue; }
        public string StrViewLogAmp { get => Resources.StrViewLogAmp; }
        public string StrViewLogFolder { get => Resources.StrViewLogFolder; }
        public string StrViewNameColon { get => Resources.StrViewNameColon; }
        public string StrViewOnly { get => Resources.StrViewOnly; }
        public string StrViewOptions { get => Resources.StrViewOptions; }
        /// <summary>
        /// StrViewport, StrViewportColon and StrViewports follow the same naming scheme as the rest
        /// of the class: a base key, a variant ending in Colon, and a plural. Each is a separate
        /// resource entry with its own text.
        /// </summary>
        public string StrViewport { get => Resources.StrViewport; }
        public string StrViewportColon { get => Resources.StrViewportColon; }
        public string StrViewports { get => Resources.StrViewports; }
    }
}
