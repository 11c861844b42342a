/*
 * Exposes a fixed set of localized user-interface strings as read-only instance properties of
 * CoreLocBind. Each property forwards to the Properties.Resources member of the same name, except
 * ErrorTempFolderAccessRequired, which reads ErrTempFolderAccessRequired. No string is stored,
 * cached or changed here: every get calls the matching Resources member again and returns its
 * result as is. Callers need a CoreLocBind instance to reach the strings, but all instances give
 * the same values, since this class declaration holds no state. The regions only group the
 * properties and have no effect at run time.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        #region Localized Strings
        /// <summary>
        /// Every getter in this class declaration has the same shape: no backing field, no setter
        /// and no null check. Whatever Resources returns, null included, reaches the caller
        /// untouched. Nothing here raises a change notification, so a consumer that copied a value
        /// earlier keeps that copy until it reads the property again.
        /// </summary>
        public string StrShowPropertiesOfSelectedFileOrFolder { get { return Properties.Resources.StrShowPropertiesOfSelectedFileOrFolder; } }
        public string StrShowRevisionHistoryOfSelectedFile { get { return Properties.Resources.StrShowRevisionHistoryOfSelectedFile; } }
        public string StrUndoCheckoutForCurrentSelection { get { return Properties.Resources.StrUndoCheckoutForCurrentSelection; } }
        public string StrUpdateServerWithCurrentCopy { get { return Properties.Resources.StrUpdateServerWithCurrentCopy; } }
        public string StrUploadAFolderIntoTheCurrentFolder { get { return Properties.Resources.StrUploadAFolderIntoTheCurrentFolder; } }
        public string StrUploadFilesIntoCurrentFolder { get { return Properties.Resources.StrUploadFilesIntoCurrentFolder; } }
        /// <summary>
        /// Error texts such as this one come back exactly as Resources supplies them. This class
        /// adds no prefix, no error code and no formatting, so the call site must compose any
        /// fuller message.
        /// </summary>
        public string StrMeasuredDistanceError { get { return Properties.Resources.StrMeasuredDistanceError; } }
        public string StrNegativeScaleError { get { return Properties.Resources.StrNegativeScaleError; } }
        public string StrSetScaleNote { get { return Properties.Resources.StrSetScaleNote; } }
        public string StrSetScaleStudioSessionNote{ get { return Properties.Resources.StrSetScaleStudioSessionNote; } }
        public string StrScaleNotSetOnPage { get { return Properties.Resources.StrScaleNotSetOnPage; } }
        public string StrNoteColon { get { return Properties.Resources.StrNoteColon; } }
        /// <summary>
        /// Whatever suffix a member's name carries, the getter never substitutes an argument or
        /// appends punctuation. A caller that needs a value inside the text must insert it into the
        /// returned string itself.
        /// </summary>
        public string StrOfflineAccessDot3X { get { return Properties.Resources.StrOfflineAccessDot3X; } }
        public string StrAnalyzingStatusMsg { get { return Properties.Resources.StrAnalyzingStatusMsg; } }
        public string StrApplyHeadersAndFooters { get { return Properties.Resources.StrApplyHeadersAndFooters; } }
        public string StrCheckmarkColon { get { return Properties.Resources.StrCheckmarkColon; } }
        public string StrCloseFile { get { return Properties.Resources.StrCloseFile; } }
        public string StrConnectingtoXEllipses { get { return Properties.Resources.StrConnectingtoXEllipses; } }
        public string StrUnabletoCreateTableSummaryReport { get { return Properties.Resources.StrUnabletoCreateTableSummaryReport; } }
        public string StrCouldNotResolveDestination { get { return Properties.Resources.StrCouldNotResolveDestination; } }
        public string StrCreationDateColon { get { return Properties.Resources.StrCreationDateColon; } }
        public string StrDrawingTableElements { get { return Properties.Resources.StrDrawingTableElements; } }
        public string StrServerLocalFileConflict { get { return Properties.Resources.StrServerLocalFileConflict; } }
        public string StrFinishingReport { get { return Properties.Resources.StrFinishingReport; } }
        public string StrInvalidCharacters { get { return Properties.Resources.StrInvalidCharacters; } }
        public string StrInvalidFile { get { return Properties.Resources.StrInvalidFile; } }
        public string StrMoveX { get { return Properties.Resources.StrMoveX; } }
        public string StrMySignatures { get { return Properties.Resources.StrMySignatures; } }
        public string StrOnDevice { get { return Properties.Resources.StrOnDevice; } }
        public string StrProcessingMarkups { get { return Properties.Resources.StrProcessingMarkups; } }
        public string StrServerErrorColonMsg { get { return Properties.Resources.StrServerErrorColonMsg; } }
        public string StrSetVerb { get { return Properties.Resources.StrSetVerb; } }
        public string StrStampError { get { return Properties.Resources.StrStampError; } }
        public string StrTableSummaryError { get { return Properties.Resources.StrTableSummaryError; } }
        public string StrServerSwitchOnLink { get { return Properties.Resources.StrServerSwitchOnLink; } }
        public string StrCustomColumnImportNoPermissionMsg { get { return Properties.Resources.StrCustomColumnImportNoPermissionMsg; } }
        public string StrCustomColumnImportNoPermission { get { return Properties.Resources.StrCustomColumnImportNoPermission; } }
        public string StrErrMsgUnableToPlaceStampFile { get { return Properties.Resources.StrErrMsgUnableToPlaceStampFile; } }
        /// <summary>
        /// A new string needs two things: a member in Properties.Resources and a getter here with
        /// the identical name. The Resources reference is resolved at compile time, so a getter
        /// that names a member Resources does not declare fails the build rather than failing at
        /// run time.
        /// </summary>
        public string StrWarnRecentHistoryLost { get { return Properties.Resources.StrWarnRecentHistoryLost; } }
        public string StrAnalyzing { get { return Properties.Resources.StrAnalyzing; } }
        public string StrUpdateDocumentProperties { get { return Properties.Resources.StrUpdateDocumentProperties; } }
        public string StrSaveScaleInPageNote { get { return Properties.Resources.StrSaveScaleInPageNote; } }
        #endregion Localized Strings
        #region Info.plist binding for building without MacOSX
        /// <summary>
        /// In this region, as in the others, each property name repeats the Resources member name
        /// character for character. Renaming one side without the other breaks the build, so both
        /// must change together.
        /// </summary>
        public string StrAbort { get { return Properties.Resources.StrAbort; } }
		public string StrAboutRevu { get { return Properties.Resources.StrAboutRevu; } }
		public string StrAddChildBookmark { get { return Properties.Resources.StrAddChildBookmark; } }
		public string StrAddToExistingSessionTemplate { get { return Properties.Resources.StrAddToExistingSessionTemplate; } }
		public string StrAddToNewSessionDotDotDot { get { return Properties.Resources.StrAddToNewSessionDotDotDot; } }
		public string StrApplyToAll { get { return Properties.Resources.StrApplyToAll; } }
		/// <summary>
		/// These are instance properties. A static reference such as CoreLocBind.StrBringAllToFront
		/// does not compile; the caller must go through an object of the class.
		/// </summary>
		public string StrBringAllToFront { get { return Properties.Resources.StrBringAllToFront; } }
		public string StrCannotAddMarkup { get { return Properties.Resources.StrCannotAddMarkup; } }
		public string StrCannotOpenTheSelectedFile { get { return Properties.Resources.StrCannotOpenTheSelectedFile; } }
		public string StrCenterContent { get { return Properties.Resources.StrCenterContent; } }
		public string StrCheckForUpdates { get { return Properties.Resources.StrCheckForUpdates; } }
		public string StrClearViewports { get { return Properties.Resources.StrClearViewports; } }
		public string StrComparison { get { return Properties.Resources.StrComparison; } }
		public string StrCopyX { get { return Properties.Resources.StrCopyX; } }
		public string StrCreatingOverlay { get { return Properties.Resources.StrCreatingOverlay; } }
		public string StrCustomPosition { get { return Properties.Resources.StrCustomPosition; } }
		public string StrDeleteBookmark { get { return Properties.Resources.StrDeleteBookmark; } }
		public string StrEditStampDots { get { return Properties.Resources.StrEditStampDots; } }
		public string StrEmailLog { get { return Properties.Resources.StrEmailLog; } }
		public string StrEnterFullScreen { get { return Properties.Resources.StrEnterFullScreen; } }
		public string StrEnterPageRange { get { return Properties.Resources.StrEnterPageRange; } }
		public string StrErrorDeplpyingProfiles { get { return Properties.Resources.StrErrorDeplpyingProfiles; } }
		public string StrErrorOpeningDocumentTitle { get { return Properties.Resources.StrErrorOpeningDocumentTitle; } }
		public string StrExitFullScreen { get { return Properties.Resources.StrExitFullScreen; } }
		public string StrFeatureFlattenAs { get { return Properties.Resources.StrFeatureFlattenAs; } }
		public string StrFeatureMeasureLinear { get { return Properties.Resources.StrFeatureMeasureLinear; } }
		public string StrFeatureShowInFinder { get { return Properties.Resources.StrFeatureShowInFinder; } }
		public string StrFeatureSpellingMistakes { get { return Properties.Resources.StrFeatureSpellingMistakes; } }
		public string StrFeatureSubControlPoint { get { return Properties.Resources.StrFeatureSubControlPoint; } }
		public string StrFileAccessError { get { return Properties.Resources.StrFileAccessError; } }
		public string StrFileEditedOutsideRevu { get { return Properties.Resources.StrFileEditedOutsideRevu; } }
		public string StrFileError { get { return Properties.Resources.StrFileError; } }
		public string StrFillPaper { get { return Properties.Resources.StrFillPaper; } }
		public string StrFollow { get { return Properties.Resources.StrFollow; } }
		public string StrFullscreen { get { return Properties.Resources.StrFullscreen; } }
		public string StrGeneralProperties { get { return Properties.Resources.StrGeneralProperties; } }
		public string StrHideCommandBar { get { return Properties.Resources.StrHideCommandBar; } }
		public string StrHideOthers { get { return Properties.Resources.StrHideOthers; } }
		public string StrHideRevu { get { return Properties.Resources.StrHideRevu; } }
		public string StrJoinExistingSessionTemplate { get { return Properties.Resources.StrJoinExistingSessionTemplate; } }
		public string StrKeepBoth { get { return Properties.Resources.StrKeepBoth; } }
		public string StrMakeASuggestion { get { return Properties.Resources.StrMakeASuggestion; } }
		public string StrNeedToCloseTitle { get { return Properties.Resources.StrNeedToCloseTitle; } }
		public string StrNewFolderEllipsis { get { return Properties.Resources.StrNewFolderEllipsis; } }
		public string StrNoNameSpecified { get { return Properties.Resources.StrNoNameSpecified; } }
		public string StrOperatingSystemColon { get { return Properties.Resources.StrOperatingSystemColon; } }
		public string StrPageNotPresent { get { return Properties.Resources.StrPageNotPresent; } }
		public string StrPleaseEnterAValidName { get { return Properties.Resources.StrPleaseEnterAValidName; } }
		public string StrPrecisionColon { get { return Properties.Resources.StrPrecisionColon; } }
		/// <summary>
		/// The getters share no mutable state. Concurrent reads from several threads do not
		/// interfere with one another inside this class; any shared state belongs to Resources.
		/// </summary>
		public string StrProductColon { get { return Properties.Resources.StrProductColon; } }
		public string StrProjectNameLengthExceeded { get { return Properties.Resources.StrProjectNameLengthExceeded; } }
		public string StrPublishCompressed { get { return Properties.Resources.StrPublishCompressed; } }
		public string StrPublishUncompressed { get { return Properties.Resources.StrPublishUncompressed; } }
		public string StrQuitRevu { get { return Properties.Resources.StrQuitRevu; } }
		public string StrReLabel { get { return Properties.Resources.StrReLabel; } }
		public string StrRenameEllipsis { get { return Properties.Resources.StrRenameEllipsis; } }
		public string StrResetDefaultStampFolder { get { return Properties.Resources.StrResetDefaultStampFolder; } }
		public string StrRevuHelp { get { return Properties.Resources.StrRevuHelp; } }
		public string StrRevuPrintSettings { get { return Properties.Resources.StrRevuPrintSettings; } }
		public string StrRotatePageClockwise { get { return Properties.Resources.StrRotatePageClockwise; } }
		public string StrRotatePageCounterClockwise { get { return Properties.Resources.StrRotatePageCounterClockwise; } }
		public string StrServices { get { return Properties.Resources.StrServices; } }
		public string StrShareLinkEllipsis { get { return Properties.Resources.StrShareLinkEllipsis; } }
		public string StrShowCheckoutReviewEllipsis { get { return Properties.Resources.StrShowCheckoutReviewEllipsis; } }
		public string StrSplitHorizontal { get { return Properties.Resources.StrSplitHorizontal; } }
		public string StrSplitVertical { get { return Properties.Resources.StrSplitVertical; } }
		public string StrTechnicalSupprt { get { return Properties.Resources.StrTechnicalSupprt; } }
		public string StrUnableToOpenDocument { get { return Properties.Resources.StrUnableToOpenDocument; } }
		public string StrUnableToOpenFile { get { return Properties.Resources.StrUnableToOpenFile; } }
		public string StrUnableToOpenNameWithRemove { get { return Properties.Resources.StrUnableToOpenNameWithRemove; } }
		public string StrUnsplit { get { return Properties.Resources.StrUnsplit; } }
		public string StrUploadFilesEllipsis { get { return Properties.Resources.StrUploadFilesEllipsis; } }
		public string StrUploadFolderEllipsis { get { return Properties.Resources.StrUploadFolderEllipsis; } }
		public string StrViewportWarning { get { return Properties.Resources.StrViewportWarning; } }
		public string StrViewRevuMacEULA { get { return Properties.Resources.StrViewRevuMacEULA; } }
		/// <summary>
		/// The _1 suffix is part of the Resources member's name and must be kept on both sides. The
		/// getter does nothing to choose among variants of a string.
		/// </summary>
		public string StrAppendToCurrentPDF_1 { get { return Properties.Resources.StrAppendToCurrentPDF_1; } }
		public string StrClipboard { get { return Properties.Resources.StrClipboard; } }
		public string StrErrorLoadingProfileColon { get { return Properties.Resources.StrErrorLoadingProfileColon; } }
		public string StrErrorSavingUserPreferenceColon { get { return Properties.Resources.StrErrorSavingUserPreferenceColon; } }
		public string StrGeometric { get { return Properties.Resources.StrGeometric; } }
		public string StrInherit_1 { get { return Properties.Resources.StrInherit_1; } }
		public string StrInto_1 { get { return Properties.Resources.StrInto_1; } }
		public string StrInvalidNameTitleCase { get { return Properties.Resources.StrInvalidNameTitleCase; } }
		public string StrMeasureTool { get { return Properties.Resources.StrMeasureTool; } }
		public string StrNavigate { get { return Properties.Resources.StrNavigate; } }
		public string StrNumberPages_1 { get { return Properties.Resources.StrNumberPages_1; } }
		public string StrReplaceFileEllipsis { get { return Properties.Resources.StrReplaceFileEllipsis; } }
		public string StrRoateView { get { return Properties.Resources.StrRoateView; } }
        public string StrSelectAllText { get { return Properties.Resources.StrSelectAllText; } }
        public string StrEditLayer { get { return Properties.Resources.StrEditLayer; } }
        /// <summary>
        /// This getter returns the Resources value without any check, like every other one. It adds
        /// nothing beyond making that value reachable through a CoreLocBind instance.
        /// </summary>
        public string StrDummyString { get { return Properties.Resources.StrDummyString; } }
        public string StrSetScaleNoEllipses { get { return Properties.Resources.StrSetScaleNoEllipses; } }
        public string StrLengthColon { get { return Properties.Resources.StrLengthColon; } }
        public string StrAreaColon { get { return Properties.Resources.StrAreaColon; } }
        public string StrVolumeColon { get { return Properties.Resources.StrVolumeColon; } }
        public string StrPasteToolchestMeasurement { get { return Properties.Resources.StrPasteToolchestMeasurement; } }
        public string StrPasteMeasurement { get { return Properties.Resources.StrPasteMeasurement; } }
        public string StrMoveMeasurement { get { return Properties.Resources.StrMoveMeasurement; } }
        public string StrOpenVersion { get { return Properties.Resources.StrOpenVersion; } }
        #endregion Info.plist binding for building without MacOSX
        #region Error Dialog binding for building without MacOSX
        /// <summary>
        /// This is the only getter in this class declaration whose name differs from the Resources
        /// member it reads. A search for ErrTempFolderAccessRequired will not find this property,
        /// and a rename must update the two names separately.
        /// </summary>
        public string ErrorTempFolderAccessRequired { get { return Properties.Resources.ErrTempFolderAccessRequired; } }
        #endregion Error Dialog binding for building without MacOSX
        #region Transmittal Strings
        /// <summary>
        /// Transmittal strings follow the same pattern. The getters know nothing of any upload in
        /// progress and return the same text whatever the upload state.
        /// </summary>
        public string StrSessionUploadIssue { get { return Properties.Resources.StrSessionUploadIssue; } }
        public string StrUploadingNFilesToN { get { return Properties.Resources.StrUploadingNFilesToN; } }
        /// <summary>
        /// No counts are applied here; the stored text comes back unchanged. A caller that needs
        /// numbers in it must format the returned string with its own values.
        /// </summary>
        public string StrNOfN { get { return Properties.Resources.StrNOfN; } }
        public string StrUploadDrawings { get { return Properties.Resources.StrUploadDrawings; } }
        public string StrUploadSuccessful { get { return Properties.Resources.StrUploadSuccessful; } }
        public string StrErrorUploading { get { return Properties.Resources.StrErrorUploading; } }
        public string StrDrawingsUploadSuccess { get { return Properties.Resources.StrDrawingsUploadSuccess; } }
        public string StrServerUnresponsive { get { return Properties.Resources.StrServerUnresponsive; } }
        public string StrDrawingsUploadPermissionError { get { return Properties.Resources.StrDrawingsUploadPermissionError; } }
        #endregion

        #region Scaling Localized Strings
        /// <summary>
        /// Each read of a scaling prompt is a new call into Resources. Reading the same property
        /// twice makes two calls, so a caller that reads one repeatedly in a loop can hold the
        /// result in a local instead.
        /// </summary>
        public string StrSetPageScale { get { return Properties.Resources.StrSetPageScale; } }
        public string StrXScaleColon { get { return Properties.Resources.StrXScaleColon; } }
        public string StrYScaleColon { get { return Properties.Resources.StrYScaleColon; } }
        public string StrScaleNotSet { get { return Properties.Resources.StrScaleNotSet; } }
        public string StrSelectPresetOrCustomScale { get { return Properties.Resources.StrSelectPresetOrCustomScale; } }
        public string StrCalibrateMeasurementToolsToDrawing { get { return Properties.Resources.StrCalibrateMeasurementToolsToDrawing; } }
        public string StrApplyAScaleManually { get { return Properties.Resources.StrApplyAScaleManually; } }
        public string StrEnterNameForViewport { get { return Properties.Resources.StrEnterNameForViewport; } }
        public string StrSelectRegionToDefineViewport { get { return Properties.Resources.StrSelectRegionToDefineViewport; } }
        public string StrEnterKnownLengthCorrespondingToMeasuredDistance { get { return Properties.Resources.StrEnterKnownLengthCorrespondingToMeasuredDistance; } }
        public string StrRecalibrate { get { return Properties.Resources.StrRecalibrate; } }
        public string StrRecommendRobotoFontReinstall { get { return Properties.Resources.StrRecommendRobotoFontReinstall; } }
        public string StrSetPrecision { get { return Properties.Resources.StrSetPrecision; } }
        public string StrClearAllFromPage { get { return Properties.Resources.StrClearAllFromPage; } }
        public string StrClearAllFromDocument { get { return Properties.Resources.StrClearAllFromDocument; } }
        public string StrApplyToPageRange { get { return Properties.Resources.StrApplyToPageRange; } }
        public string StrFill { get { return Properties.Resources.StrFill; } }
        public string StrReuseMeasurementProperties { get { return Properties.Resources.StrReuseMeasurementProperties; } }
        /// <summary>
        /// The protection-related texts here do not check whether any scale is actually protected.
        /// Deciding when to show which of them belongs to the caller.
        /// </summary>
        public string StrPageScaleIsProtected { get { return Properties.Resources.StrPageScaleIsProtected; } }
        public string StrNotePageScaleIsProtected { get { return Properties.Resources.StrNotePageScaleIsProtected; } }
        public string StrGpuDriverError { get { return Properties.Resources.StrGpuDriverError; } }
        public string StrGpuDriverErrorHeader { get { return Properties.Resources.StrGpuDriverErrorHeader; } }
        public string StrReenable { get { return Properties.Resources.StrReenable; } }
        public string StrUseLegacyPersistBehavior { get { return Properties.Resources.StrUseLegacyPersistBehavior; } }
        public string StrSetScaleUsingKnownDimensionParenthesesRecommended { get { return Properties.Resources.StrSetScaleUsingKnownDimensionParenthesesRecommended; } }
        public string StrApplyPresetOrCustomScale { get { return Properties.Resources.StrApplyPresetOrCustomScale; } }
        public string StrInput { get { return Properties.Resources.StrInput; } }
        public string StrPreset { get { return Properties.Resources.StrPreset; } }
        public string StrNameViewportAndApplyScale { get { return Properties.Resources.StrNameViewportAndApplyScale; } }
        public string StrNameViewportAndEnterDistance { get { return Properties.Resources.StrNameViewportAndEnterDistance; } }
        public string StrEnterDistanceOnDrawingBetweenTwoPoints { get { return Properties.Resources.StrEnterDistanceOnDrawingBetweenTwoPoints; } }
        public string StrScaleVerb { get { return Properties.Resources.StrScaleVerb; } }
        public string StrApplyPresetOrCustomScaleToSetBaselineScale { get { return Properties.Resources.StrApplyPresetOrCustomScaleToSetBaselineScale; } }
        public string StrRecalculatePageWarning { get { return Properties.Resources.StrRecalculatePageWarning; } }
        public string StrRecalculateViewportWarning { get { return Properties.Resources.StrRecalculateViewportWarning; } }
        public string StrDocumentScaleIsProtected { get { return Properties.Resources.StrDocumentScaleIsProtected; } }
        public string StrViewportScaleIsProtected { get { return Properties.Resources.StrViewportScaleIsProtected; } }
        public string StrRecalculateScaleChangesMessage { get { return Properties.Resources.StrRecalculateScaleChangesMessage; } }
        public string StrScaleNotSetPageScaleReadOnlyWarning { get { return Properties.Resources.StrScaleNotSetPageScaleReadOnlyWarning; } }
        #endregion

        #region Cloud Service Limits
        /// <summary>
        /// These getters take no arguments, so they cannot include a quota figure. Any figure must
        /// be combined with the text by the caller.
        /// </summary>
        public string StrApproachingLimit { get { return Properties.Resources.StrApproachingLimit; } }
        public string StrContactAdminToIncreaseLimit { get { return Properties.Resources.StrContactAdminToIncreaseLimit; } }
        public string StrReachedLimit { get { return Properties.Resources.StrReachedLimit; } }
        public string StrContactAdminForAccess { get { return Properties.Resources.StrContactAdminForAccess; } }
        #endregion

        #region Insert/Delete Pages
        /// <summary>
        /// These getters return message text only. Raising or reporting the failure, and choosing
        /// which of the two delete messages applies, is left to the caller.
        /// </summary>
        public string StrErrInsertBlankPage { get { return Properties.Resources.StrErrInsertBlankPage; } }
        public string StrErrDeletingPages { get { return Properties.Resources.StrErrDeletingPages; } }
        public string StrErrDeletingKnownPages { get { return Properties.Resources.StrErrDeletingKnownPages; } }
        #endregion

        #region Print Server Errors
        /// <summary>
        /// Print server texts are returned the same way. Nothing here depends on the printer or on
        /// the outcome of any request.
        /// </summary>
        public string StrPrinterCommunicationError { get { return Properties.Resources.StrPrinterCommunicationError; } }
        public string StrRateLimit { get { return Properties.Resources.StrRateLimit; } }
        #endregion
        #region Studio API Strings
        /// <summary>
        /// A region with a single member behaves exactly like the larger ones. Region boundaries
        /// are ignored by the compiler and only group members for readers.
        /// </summary>
        public string StrInvalidMixedUnits { get { return Properties.Resources.StrInvalidMixedUnits; } }
        #endregion
        #region Cloud API Strings
        /// <summary>
        /// Both cloud texts are plain passthroughs. No check of a document's scale happens in these
        /// getters.
        /// </summary>
        public string StrSessionDocumentHasEmbeddedScale { get { return Properties.Resources.StrSessionDocumentHasEmbeddedScale; } }
        public string StrDocumentHasProtectedScale { get { return Properties.Resources.StrDocumentHasProtectedScale; } }

        #endregion
        #region Sever Sync Update Measurement Prompt Messages
        /// <summary>
        /// This prompt text is returned on its own. Whether existing markups are then updated is
        /// decided elsewhere and is not affected by reading this property.
        /// </summary>
        public string StrUpdateExistingMarkupsUseRecalculate { get { return Properties.Resources.StrUpdateExistingMarkupsUseRecalculate; } }
        #endregion
        #region Slip Sheet Strings
        /// <summary>
        /// The last getter follows the same rule as all the others. Adding members after it needs
        /// nothing beyond a matching Resources member and a name that no other part of the partial
        /// class already uses.
        /// </summary>
        public string StrRedirectLinksBookmarksSlipSheet { get { return Properties.Resources.StrRedirectLinksBookmarksSlipSheet; } }
        #endregion

    }
}
