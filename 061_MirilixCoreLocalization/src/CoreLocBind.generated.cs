/*
 * Exposes localized user-interface text as read-only instance string properties, each of which
 * returns the member of the same name on Properties.Resources. The class holds no state and caches
 * nothing, so every read looks the text up again and returns whatever Properties.Resources gives
 * at that moment. Nothing has to be called first and the properties can be read in any order. Each
 * property name matches its resource member name, so the compiler rejects any getter whose
 * resource member has been renamed or removed.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every getter has the same shape and no null check, fallback or transformation, so the
        /// caller receives exactly what the resource member returns. Reading a property twice
        /// performs two lookups rather than reusing a stored value.
        /// </summary>
        public string StrRefreshingSessionDocumentsDot3X { get { return Properties.Resources.StrRefreshingSessionDocumentsDot3X; } }
        public string StrRegion { get { return Properties.Resources.StrRegion; } }
        public string StrRegister { get { return Properties.Resources.StrRegister; } }
        public string StrRegisterAmp { get { return Properties.Resources.StrRegisterAmp; } }
        public string StrReinstallPrinter { get { return Properties.Resources.StrReinstallPrinter; } }
        public string StrRelative { get { return Properties.Resources.StrRelative; } }
        public string StrRelativePath { get { return Properties.Resources.StrRelativePath; } }
        public string StrRelativeToTargetPage { get { return Properties.Resources.StrRelativeToTargetPage; } }
        public string StrReleaseCheckout { get { return Properties.Resources.StrReleaseCheckout; } }
        public string StrRememberLastPage { get { return Properties.Resources.StrRememberLastPage; } }
        public string StrRememberPassword { get { return Properties.Resources.StrRememberPassword; } }
        /// <summary>
        /// StrRememberPassword1 is a separate resource member from StrRememberPassword above. The
        /// shared stem does not show that the two texts are equal, so a call site should not switch
        /// from one to the other.
        /// </summary>
        public string StrRememberPassword1 { get { return Properties.Resources.StrRememberPassword1; } }
        public string StrRememberSelection { get { return Properties.Resources.StrRememberSelection; } }
        public string StrRemoteDirColon { get { return Properties.Resources.StrRemoteDirColon; } }
        /// <summary>
        /// The StrRemoteDocument properties, through StrRemoteDocumentSaveFailedWebError, follow
        /// the same one-wrapper-per-member pattern. To add a message here, add the resource first
        /// and then a property of the same name, because the getter refers to the resource member
        /// by name and will not compile without it.
        /// </summary>
        public string StrRemoteDocumentCannotOpenBFXInvalidProvider { get { return Properties.Resources.StrRemoteDocumentCannotOpenBFXInvalidProvider; } }
        public string StrRemoteDocumentInvalidBFXVersion { get { return Properties.Resources.StrRemoteDocumentInvalidBFXVersion; } }
        public string StrRemoteDocumentInvalidFileResponse { get { return Properties.Resources.StrRemoteDocumentInvalidFileResponse; } }
        public string StrRemoteDocumentInvalidFileResponseVersion { get { return Properties.Resources.StrRemoteDocumentInvalidFileResponseVersion; } }
        public string StrRemoteDocumentInvalidFileUrl { get { return Properties.Resources.StrRemoteDocumentInvalidFileUrl; } }
        public string StrRemoteDocumentInvalidLoggingResponse { get { return Properties.Resources.StrRemoteDocumentInvalidLoggingResponse; } }
        public string StrRemoteDocumentInvalidLoggingResponseNoResult { get { return Properties.Resources.StrRemoteDocumentInvalidLoggingResponseNoResult; } }
        public string StrRemoteDocumentInvalidLoggingResponseVersion { get { return Properties.Resources.StrRemoteDocumentInvalidLoggingResponseVersion; } }
        public string StrRemoteDocumentInvalidPostResponse { get { return Properties.Resources.StrRemoteDocumentInvalidPostResponse; } }
        public string StrRemoteDocumentInvalidPostResponseNoResult { get { return Properties.Resources.StrRemoteDocumentInvalidPostResponseNoResult; } }
        public string StrRemoteDocumentInvalidPostResponseVersion { get { return Properties.Resources.StrRemoteDocumentInvalidPostResponseVersion; } }
        public string StrRemoteDocumentInvalidRemotePackage { get { return Properties.Resources.StrRemoteDocumentInvalidRemotePackage; } }
        public string StrRemoteDocumentInvalidRemotePackageID { get { return Properties.Resources.StrRemoteDocumentInvalidRemotePackageID; } }
        public string StrRemoteDocumentInvalidRemotePackageVersion { get { return Properties.Resources.StrRemoteDocumentInvalidRemotePackageVersion; } }
        public string StrRemoteDocumentSaveFailedFileClosed { get { return Properties.Resources.StrRemoteDocumentSaveFailedFileClosed; } }
        public string StrRemoteDocumentSaveFailedUserCancelled { get { return Properties.Resources.StrRemoteDocumentSaveFailedUserCancelled; } }
        public string StrRemoteDocumentSaveFailedWebError { get { return Properties.Resources.StrRemoteDocumentSaveFailedWebError; } }
        public string StrRemoteFileDownload { get { return Properties.Resources.StrRemoteFileDownload; } }
        /// <summary>
        /// The text is returned exactly as stored. Filling in a file name or any other value, if
        /// the text calls for one, is left entirely to the caller.
        /// </summary>
        public string StrRemoteFileDownloadFileName { get { return Properties.Resources.StrRemoteFileDownloadFileName; } }
        public string StrRemoteFileSaveProgress { get { return Properties.Resources.StrRemoteFileSaveProgress; } }
        public string StrRemotePackageFailedPassword { get { return Properties.Resources.StrRemotePackageFailedPassword; } }
        public string StrRemotePackageFailedURL { get { return Properties.Resources.StrRemotePackageFailedURL; } }
        public string StrRemotePackagePosting { get { return Properties.Resources.StrRemotePackagePosting; } }
        public string StrRemotePackageSaveCancelled { get { return Properties.Resources.StrRemotePackageSaveCancelled; } }
        /// <summary>
        /// StrRemotePackageUnknownSize and StrRemotePackageWaiting are plain pass-throughs, with no
        /// size or state logic of their own; choosing which one to show happens wherever they are
        /// read.
        /// </summary>
        public string StrRemotePackageUnknownSize { get { return Properties.Resources.StrRemotePackageUnknownSize; } }
        public string StrRemotePackageWaiting { get { return Properties.Resources.StrRemotePackageWaiting; } }
        public string StrRemovableDisk { get { return Properties.Resources.StrRemovableDisk; } }
        public string StrRemove { get { return Properties.Resources.StrRemove; } }
        public string StrRemoveCaption { get { return Properties.Resources.StrRemoveCaption; } }
        public string StrRemoveConfirm { get { return Properties.Resources.StrRemoveConfirm; } }
        public string StrRemoveFileFromSession { get { return Properties.Resources.StrRemoveFileFromSession; } }
        public string StrRemoveFromBatchJob { get { return Properties.Resources.StrRemoveFromBatchJob; } }
        public string StrRemoveFromList { get { return Properties.Resources.StrRemoveFromList; } }
        public string StrRemoveHiddenContent { get { return Properties.Resources.StrRemoveHiddenContent; } }
        public string StrRemoveICCColorProfiles { get { return Properties.Resources.StrRemoveICCColorProfiles; } }
        public string StrRemoveLinesUsingColon { get { return Properties.Resources.StrRemoveLinesUsingColon; } }
        public string StrRemoveLink { get { return Properties.Resources.StrRemoveLink; } }
        public string StrRemovePagesColon { get { return Properties.Resources.StrRemovePagesColon; } }
        public string StrRemoveScale { get { return Properties.Resources.StrRemoveScale; } }
        public string StrRemoveTextClipping { get { return Properties.Resources.StrRemoveTextClipping; } }
        /// <summary>
        /// StrRemoveTextClipping1 and StrRemoveTextClipping are distinct members even though their
        /// names differ only by the trailing digit. Treat them as separate texts.
        /// </summary>
        public string StrRemoveTextClipping1 { get { return Properties.Resources.StrRemoveTextClipping1; } }
        public string StrRemovingDefaultDecodeParams { get { return Properties.Resources.StrRemovingDefaultDecodeParams; } }
        public string StrRemovingFreeXRefs { get { return Properties.Resources.StrRemovingFreeXRefs; } }
        public string StrRemovingICC { get { return Properties.Resources.StrRemovingICC; } }
        /// <summary>
        /// strRename begins with a lowercase letter, unlike its neighbours. C# names are
        /// case-sensitive, so callers must use this exact spelling. Changing the case of either
        /// this property or its resource member breaks every compiled reference to the old name.
        /// </summary>
        public string strRename { get { return Properties.Resources.strRename; } }
        public string StrRenameFieldMsg { get { return Properties.Resources.StrRenameFieldMsg; } }
        public string StrRenameFilesAndFolders { get { return Properties.Resources.StrRenameFilesAndFolders; } }
        public string StrRenameGroup { get { return Properties.Resources.StrRenameGroup; } }
        public string StrRenameItems { get { return Properties.Resources.StrRenameItems; } }
        public string StrRenameLayer { get { return Properties.Resources.StrRenameLayer; } }
        public string StrRenameLayerGroup { get { return Properties.Resources.StrRenameLayerGroup; } }
        public string StrRenameOutputFileEllipsis { get { return Properties.Resources.StrRenameOutputFileEllipsis; } }
        public string StrRenamePhoto { get { return Properties.Resources.StrRenamePhoto; } }
        public string StrRenameView { get { return Properties.Resources.StrRenameView; } }
        public string StrRenameViewport { get { return Properties.Resources.StrRenameViewport; } }
        public string StrRenderingColon { get { return Properties.Resources.StrRenderingColon; } }
        public string StrRenderingEngineColon { get { return Properties.Resources.StrRenderingEngineColon; } }
        public string StrRenderingIntentUnknown { get { return Properties.Resources.StrRenderingIntentUnknown; } }
        public string StrRenderingIntentUnknownAndRemoved { get { return Properties.Resources.StrRenderingIntentUnknownAndRemoved; } }
        /// <summary>
        /// Names ending in Colon are separate members from their counterparts without it. For
        /// example, StrRenderModeColon and StrRenderMode below each read their own resource, so a
        /// caller chooses one by name rather than appending punctuation itself.
        /// </summary>
        public string StrRenderingModeColon { get { return Properties.Resources.StrRenderingModeColon; } }
        public string StrRenderingRateColon { get { return Properties.Resources.StrRenderingRateColon; } }
        public string StrRenderingSpeedColon { get { return Properties.Resources.StrRenderingSpeedColon; } }
        public string StrRenderingStyleColon { get { return Properties.Resources.StrRenderingStyleColon; } }
        public string StrRenderMode { get { return Properties.Resources.StrRenderMode; } }
        public string StrRenderModeColon { get { return Properties.Resources.StrRenderModeColon; } }
        public string StrRenderOptions { get { return Properties.Resources.StrRenderOptions; } }
        public string StrRenderProgressDialog { get { return Properties.Resources.StrRenderProgressDialog; } }
        public string StrRenumberWhenMarkupsDeleted { get { return Properties.Resources.StrRenumberWhenMarkupsDeleted; } }
        public string StrReopenFilesFromLastSession { get { return Properties.Resources.StrReopenFilesFromLastSession; } }
        public string StrReopenFilesFromLastSessionOnStartup { get { return Properties.Resources.StrReopenFilesFromLastSessionOnStartup; } }
        public string StrReorder3DViews { get { return Properties.Resources.StrReorder3DViews; } }
        public string StrReorderBookmarks { get { return Properties.Resources.StrReorderBookmarks; } }
        public string StrReorderCalculationFields { get { return Properties.Resources.StrReorderCalculationFields; } }
        public string StrReorderFlags { get { return Properties.Resources.StrReorderFlags; } }
        public string StrReorderFormCalculationFields { get { return Properties.Resources.StrReorderFormCalculationFields; } }
        public string StrReorderFormFields { get { return Properties.Resources.StrReorderFormFields; } }
        public string StrReorderLayers { get { return Properties.Resources.StrReorderLayers; } }
        public string StrReorderPages { get { return Properties.Resources.StrReorderPages; } }
        public string StrRepair { get { return Properties.Resources.StrRepair; } }
        public string StrRepairFonts { get { return Properties.Resources.StrRepairFonts; } }
        public string StrRepairFontsOnOpen { get { return Properties.Resources.StrRepairFontsOnOpen; } }
        public string StrRepairPageContent { get { return Properties.Resources.StrRepairPageContent; } }
        /// <summary>
        /// The StrRepairPDF and StrRepairReport properties keep their names exactly as the resource
        /// members spell them. Changing the spelling on only one side stops the getter from
        /// compiling, so both sides must be renamed together.
        /// </summary>
        public string StrRepairPDFReportDescription { get { return Properties.Resources.StrRepairPDFReportDescription; } }
        public string StrRepairPDFReportQuestion { get { return Properties.Resources.StrRepairPDFReportQuestion; } }
        public string StrRepairPDFSaveBackup { get { return Properties.Resources.StrRepairPDFSaveBackup; } }
        public string StrRepairReportCombineImages { get { return Properties.Resources.StrRepairReportCombineImages; } }
        /// <summary>
        /// The name is used as it stands; any caller must match it character for character.
        /// </summary>
        public string StrRepairReportDuplcateParentMessage { get { return Properties.Resources.StrRepairReportDuplcateParentMessage; } }
        public string StrRepairReportFixedStripedImagesTransparency { get { return Properties.Resources.StrRepairReportFixedStripedImagesTransparency; } }
        public string StrRepairReportFoundSimilarMarkup { get { return Properties.Resources.StrRepairReportFoundSimilarMarkup; } }
        public string StrRepairReportOptimizedSolidColorImages { get { return Properties.Resources.StrRepairReportOptimizedSolidColorImages; } }
        public string StrRepairReportRemovedInvalidImageMask { get { return Properties.Resources.StrRepairReportRemovedInvalidImageMask; } }
        public string StrRepairReportRemovedTextClipping { get { return Properties.Resources.StrRepairReportRemovedTextClipping; } }
        public string StrRepairReportRemoveRemoteUserID { get { return Properties.Resources.StrRepairReportRemoveRemoteUserID; } }
        public string StrRepairReportRepairedCJKMarkups { get { return Properties.Resources.StrRepairReportRepairedCJKMarkups; } }
        public string StrRepairReportRepairedWipeouts { get { return Properties.Resources.StrRepairReportRepairedWipeouts; } }
        public string StrRepairReportSimplifiedClipping { get { return Properties.Resources.StrRepairReportSimplifiedClipping; } }
        /// <summary>
        /// The same matching rule applies here: the property and the resource member must keep one
        /// shared spelling.
        /// </summary>
        public string StrRepairReportSuccessfullyRemovedDupicate { get { return Properties.Resources.StrRepairReportSuccessfullyRemovedDupicate; } }
        public string StrRepeatText { get { return Properties.Resources.StrRepeatText; } }
        public string StrReplace { get { return Properties.Resources.StrReplace; } }
        public string StrReplaceChecked { get { return Properties.Resources.StrReplaceChecked; } }
        public string StrReplaceContentOnlyMsg { get { return Properties.Resources.StrReplaceContentOnlyMsg; } }
        public string StrReplaceCurrentPagesWithRevisedPages { get { return Properties.Resources.StrReplaceCurrentPagesWithRevisedPages; } }
        /// <summary>
        /// Despite Format in the name, this getter does no formatting; it returns the stored string
        /// untouched, and any String.Format call, with its placeholders, belongs to the caller.
        /// </summary>
        public string StrReplacedPagesFormat { get { return Properties.Resources.StrReplacedPagesFormat; } }
        public string StrReplacedWith { get { return Properties.Resources.StrReplacedWith; } }
        public string StrReplaceEntirePath { get { return Properties.Resources.StrReplaceEntirePath; } }
        public string StrReplaceFile { get { return Properties.Resources.StrReplaceFile; } }
        public string StrReplaceFileInSession { get { return Properties.Resources.StrReplaceFileInSession; } }
        public string StrReplaceHalftoneWithThinLines { get { return Properties.Resources.StrReplaceHalftoneWithThinLines; } }
        public string StrReplacePage { get { return Properties.Resources.StrReplacePage; } }
        public string StrReplacePageContentOnly { get { return Properties.Resources.StrReplacePageContentOnly; } }
        public string StrReplacePages { get { return Properties.Resources.StrReplacePages; } }
        public string StrReplacePagesSelectNewFile { get { return Properties.Resources.StrReplacePagesSelectNewFile; } }
        public string StrReplaceWith { get { return Properties.Resources.StrReplaceWith; } }
        public string StrReplaceWithColon { get { return Properties.Resources.StrReplaceWithColon; } }
        /// <summary>
        /// StrReplaceWithColon2 is a third distinct member alongside StrReplaceWith and
        /// StrReplaceWithColon. Each reads its own resource, and none is derived from another here.
        /// </summary>
        public string StrReplaceWithColon2 { get { return Properties.Resources.StrReplaceWithColon2; } }
        /// <summary>
        /// As with the other texts, no substitution happens in this getter; whatever stands for the
        /// two replaced values in the stored text reaches the caller unchanged.
        /// </summary>
        public string StrReplaceXWithY { get { return Properties.Resources.StrReplaceXWithY; } }
        public string StrReplacingPagesIn { get { return Properties.Resources.StrReplacingPagesIn; } }
        public string StrReplacingText { get { return Properties.Resources.StrReplacingText; } }
        public string StrReplies { get { return Properties.Resources.StrReplies; } }
        public string StrReport { get { return Properties.Resources.StrReport; } }
        public string StrReportFinished { get { return Properties.Resources.StrReportFinished; } }
        public string StrReportItemError { get { return Properties.Resources.StrReportItemError; } }
        public string StrReportOptions { get { return Properties.Resources.StrReportOptions; } }
        /// <summary>
        /// A long name such as this one is still one ordinary pass-through; the length of the name
        /// has no effect on the lookup.
        /// </summary>
        public string StrRepresentsZeroOrMoreCharactersRepresentsASeries { get { return Properties.Resources.StrRepresentsZeroOrMoreCharactersRepresentsASeries; } }
        public string StrRequestAttendeesFollowMe { get { return Properties.Resources.StrRequestAttendeesFollowMe; } }
        public string StrRequestionInformationFromServer { get { return Properties.Resources.StrRequestionInformationFromServer; } }
        public string StrRequestReceived { get { return Properties.Resources.StrRequestReceived; } }
        public string StrRequired { get { return Properties.Resources.StrRequired; } }
        /// <summary>
        /// StrRequired1 reads a different resource member from StrRequired, so the two may hold
        /// different text even though their names differ only by the trailing digit.
        /// </summary>
        public string StrRequired1 { get { return Properties.Resources.StrRequired1; } }
        public string StrRequirePassword { get { return Properties.Resources.StrRequirePassword; } }
        public string StrRequirePasswordOpenTheDocument { get { return Properties.Resources.StrRequirePasswordOpenTheDocument; } }
        public string StrReselect { get { return Properties.Resources.StrReselect; } }
        public string StrReset { get { return Properties.Resources.StrReset; } }
        public string StrResetAllParts { get { return Properties.Resources.StrResetAllParts; } }
        public string StrResetColumnDisplayOrder { get { return Properties.Resources.StrResetColumnDisplayOrder; } }
        public string StrResetForm { get { return Properties.Resources.StrResetForm; } }
        public string StrResetHiddenMessages { get { return Properties.Resources.StrResetHiddenMessages; } }
        public string StrResetLayers { get { return Properties.Resources.StrResetLayers; } }
        public string StrResetPageLabels { get { return Properties.Resources.StrResetPageLabels; } }
        /// <summary>
        /// StrResetPageLabelsWarning and StrResetPageLabelsTitleWarning are two independent
        /// members. A caller that shows both must read each one, because neither property builds on
        /// the other.
        /// </summary>
        public string StrResetPageLabelsWarning { get { return Properties.Resources.StrResetPageLabelsWarning; } }
        public string StrResetPageLabelsTitleWarning { get { return Properties.Resources.StrResetPageLabelsTitleWarning; } }
        public string StrResetSelectedParts { get { return Properties.Resources.StrResetSelectedParts; } }
        public string StrResetSequencePerColon { get { return Properties.Resources.StrResetSequencePerColon; } }
        public string StrResetSettings { get { return Properties.Resources.StrResetSettings; } }
        public string StrResetTemplateFolder { get { return Properties.Resources.StrResetTemplateFolder; } }
        public string StrResizeStamp { get { return Properties.Resources.StrResizeStamp; } }
        public string StrResizeWindowToInitialPage { get { return Properties.Resources.StrResizeWindowToInitialPage; } }
        public string StrResolution { get { return Properties.Resources.StrResolution; } }
        public string StrResolutionColon { get { return Properties.Resources.StrResolutionColon; } }
        /// <summary>
        /// This property sits among the Res names out of alphabetical order. Member order in a C#
        /// class has no effect on lookup or binding by name, so moving it changes nothing at run
        /// time.
        /// </summary>
        public string StrExportPDFAsImageResolutionColon { get { return Properties.Resources.StrExportPDFAsImageResolutionColon; } }
        public string StrResolutionDPI { get { return Properties.Resources.StrResolutionDPI; } }
        public string StrResolveCalculationOrder { get { return Properties.Resources.StrResolveCalculationOrder; } }
        public string StrResourceIssues { get { return Properties.Resources.StrResourceIssues; } }
        public string StrRestart { get { return Properties.Resources.StrRestart; } }
        public string StrRestore { get { return Properties.Resources.StrRestore; } }
        public string StrRestoreDefaults { get { return Properties.Resources.StrRestoreDefaults; } }
        public string StrRestoreRevision { get { return Properties.Resources.StrRestoreRevision; } }
        public string StrRestoreSettings { get { return Properties.Resources.StrRestoreSettings; } }
        public string StrRestoreVersion { get { return Properties.Resources.StrRestoreVersion; } }
        public string StrRestoringFileVersion { get { return Properties.Resources.StrRestoringFileVersion; } }
        public string StrRestrictAttendees { get { return Properties.Resources.StrRestrictAttendees; } }
        public string StrRestrictAttendeesByEmailAddress { get { return Properties.Resources.StrRestrictAttendeesByEmailAddress; } }
        public string StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures { get { return Properties.Resources.StrRestrictChangesDocumentsWhichInvalidateDigitalSignatures; } }
        public string StrRestricted { get { return Properties.Resources.StrRestricted; } }
        public string StrRestrictedSigCert { get { return Properties.Resources.StrRestrictedSigCert; } }
        public string StrRestrictedUser { get { return Properties.Resources.StrRestrictedUser; } }
        public string StrRestrictUsers { get { return Properties.Resources.StrRestrictUsers; } }
        public string StrResult { get { return Properties.Resources.StrResult; } }
        /// <summary>
        /// StrResultCancelled and the other Result texts are plain pass-throughs; deciding which
        /// outcome text to show happens at the call site, not in these getters.
        /// </summary>
        public string StrResultCancelled { get { return Properties.Resources.StrResultCancelled; } }
        public string StrResults { get { return Properties.Resources.StrResults; } }
        public string StrResultsCompleted { get { return Properties.Resources.StrResultsCompleted; } }
        public string StrRetain { get { return Properties.Resources.StrRetain; } }
        public string StrRetainLayerInformationWhenCopyingMarkups { get { return Properties.Resources.StrRetainLayerInformationWhenCopyingMarkups; } }
        public string StrRetry { get { return Properties.Resources.StrRetry; } }
        public string StrRetryDownload { get { return Properties.Resources.StrRetryDownload; } }
        public string StrRetryUpload { get { return Properties.Resources.StrRetryUpload; } }
        public string StrReuse { get { return Properties.Resources.StrReuse; } }
        public string StrReuseTools { get { return Properties.Resources.StrReuseTools; } }
        public string StrReverse { get { return Properties.Resources.StrReverse; } }
        public string StrReverseMouseWheelWhenZooming { get { return Properties.Resources.StrReverseMouseWheelWhenZooming; } }
        public string StrRevert { get { return Properties.Resources.StrRevert; } }
        public string StrRevertAllBoxes { get { return Properties.Resources.StrRevertAllBoxes; } }
        public string StrRevertChanges { get { return Properties.Resources.StrRevertChanges; } }
        /// <summary>
        /// StrRevertChangesUndoChanges is separate from StrRevertChanges and is not built from it
        /// or from any other property here.
        /// </summary>
        public string StrRevertChangesUndoChanges { get { return Properties.Resources.StrRevertChangesUndoChanges; } }
        public string StrReviewAndPublish { get { return Properties.Resources.StrReviewAndPublish; } }
        public string StrReviewing { get { return Properties.Resources.StrReviewing; } }
        public string StrReviewText { get { return Properties.Resources.StrReviewText; } }
        public string StrReviewTextMsg { get { return Properties.Resources.StrReviewTextMsg; } }
        public string StrRevisedFile { get { return Properties.Resources.StrRevisedFile; } }
        public string StrRevisedFiles { get { return Properties.Resources.StrRevisedFiles; } }
        public string StrRevisedPage { get { return Properties.Resources.StrRevisedPage; } }
        public string StrRevisedPageOnly { get { return Properties.Resources.StrRevisedPageOnly; } }
        /// <summary>
        /// The last property follows the same rule as all the rest: a getter only, no setter, so
        /// the text can be changed only through the resources and never through an instance of this
        /// class.
        /// </summary>
        public string StrRevisedPages { get { return Properties.Resources.StrRevisedPages; } }
    }
}
