/*
 * Exposes a run of localized text entries as read-only instance properties, each a one-line getter
 * that returns the Resources member of the same name, which the using directive brings into scope.
 * The instance holds no state and no getter calls another, so the members can be read in any
 * order, any number of times. The properties are sorted by name with case ignored, from
 * StrSelectedViewsSheets to StrShowAllPages, and new entries keep their place only if that order
 * is kept.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Each getter goes back to its Resources member on every read and keeps no copy, so a
        /// caller or binding always gets whatever that member yields at that moment. Nothing here
        /// adds a fallback, so an empty or null entry passes straight through. Each property name
        /// has to match an existing Resources member, and renaming that member without renaming the
        /// property stops the build. This entry comes before StrSelectEllipsis only because case is
        /// ignored when sorting: "selectedv" against "selectel" differs at 'd' versus 'l'.
        /// </summary>
        public string StrSelectedViewsSheets { get { return Resources.StrSelectedViewsSheets; } }
        /// <summary>
        /// The getter adds no characters, so any ellipsis, colon or other mark that the name points
        /// to has to be in the stored resource text itself.
        /// </summary>
        public string StrSelectEllipsis { get { return Resources.StrSelectEllipsis; } }
        public string StrSelectEmailAddress { get { return Resources.StrSelectEmailAddress; } }
        public string StrSelectFace { get { return Resources.StrSelectFace; } }
        public string StrSelectFields { get { return Resources.StrSelectFields; } }
        /// <summary>
        /// StrSelectFields1 reads its own resource key, separate from StrSelectFields. Nothing in
        /// this code ties the two together, so editing one entry's text leaves the other unchanged.
        /// </summary>
        public string StrSelectFields1 { get { return Resources.StrSelectFields1; } }
        public string StrSelectFieldsToReset { get { return Resources.StrSelectFieldsToReset; } }
        public string StrSelectFile { get { return Resources.StrSelectFile; } }
        public string StrSelectFile1 { get { return Resources.StrSelectFile1; } }
        public string StrSelectFilesForConversion { get { return Resources.StrSelectFilesForConversion; } }
        public string StrSelectFilesForLayeredPDF { get { return Resources.StrSelectFilesForLayeredPDF; } }
        public string StrSelectFilesLinkedToWorkbook { get { return Resources.StrSelectFilesLinkedToWorkbook; } }
        public string StrSelectFilesToAttach { get { return Resources.StrSelectFilesToAttach; } }
        public string StrSelectFilesToCombine { get { return Resources.StrSelectFilesToCombine; } }
        public string StrSelectFilesToCreatePDF { get { return Resources.StrSelectFilesToCreatePDF; } }
        public string StrSelectFilesToInsert { get { return Resources.StrSelectFilesToInsert; } }
        /// <summary>
        /// Like the other names ending in 1, this reads a separate key from StrSelectFilesToInsert
        /// and sorts straight after it, because the two names differ only in the added digit.
        /// </summary>
        public string StrSelectFilesToInsert1 { get { return Resources.StrSelectFilesToInsert1; } }
        public string StrSelectFilesToLink { get { return Resources.StrSelectFilesToLink; } }
        public string StrSelectFileToConvertToPDF { get { return Resources.StrSelectFileToConvertToPDF; } }
        public string StrSelectFolder { get { return Resources.StrSelectFolder; } }
        public string StrSelectFolders { get { return Resources.StrSelectFolders; } }
        public string StrSelectFolderSaveSession { get { return Resources.StrSelectFolderSaveSession; } }
        public string StrSelectFolderToExtractFilesTo { get { return Resources.StrSelectFolderToExtractFilesTo; } }
        public string StrSelectFolderToExtractFilesTo1 { get { return Resources.StrSelectFolderToExtractFilesTo1; } }
        public string StrSelectFolderToUpload { get { return Resources.StrSelectFolderToUpload; } }
        public string StrSelectFormFields { get { return Resources.StrSelectFormFields; } }
        public string StrSelectFromDisk { get { return Resources.StrSelectFromDisk; } }
        public string StrSelectFromDisk1 { get { return Resources.StrSelectFromDisk1; } }
        public string StrSelectGroups { get { return Resources.StrSelectGroups; } }
        public string StrSelectImageMsg { get { return Resources.StrSelectImageMsg; } }
        /// <summary>
        /// StrSelection is a prefix of the next four names, so it sorts first. Among the rest,
        /// StrSelectionColon comes before StrSelectionColor because 'n' sorts before 'r'.
        /// </summary>
        public string StrSelection { get { return Resources.StrSelection; } }
        public string StrSelectionChange { get { return Resources.StrSelectionChange; } }
        public string StrSelectionColon { get { return Resources.StrSelectionColon; } }
        public string StrSelectionColor { get { return Resources.StrSelectionColor; } }
        public string StrSelectionColorColon { get { return Resources.StrSelectionColorColon; } }
        public string StrSelectItemToInsert { get { return Resources.StrSelectItemToInsert; } }
        public string StrSelectLatestRevisions { get { return Resources.StrSelectLatestRevisions; } }
        public string StrSelectLine { get { return Resources.StrSelectLine; } }
        public string StrSelectMarkups { get { return Resources.StrSelectMarkups; } }
        public string StrSelectModel { get { return Resources.StrSelectModel; } }
        public string StrSelectMultiMarkupMsg { get { return Resources.StrSelectMultiMarkupMsg; } }
        /// <summary>
        /// None of these properties has a setter, so code can only read them. Assigning one fails
        /// to compile, and a binding against one can only carry the value out of this object.
        /// </summary>
        public string StrSelectNameForNewHatchPattern { get { return Resources.StrSelectNameForNewHatchPattern; } }
        public string StrSelectNameForNewLineStyle { get { return Resources.StrSelectNameForNewLineStyle; } }
        public string StrSelectNameForNewProfile { get { return Resources.StrSelectNameForNewProfile; } }
        public string StrSelectNameForNewRedactionCodeSet { get { return Resources.StrSelectNameForNewRedactionCodeSet; } }
        public string StrSelectNameForNewToolbar { get { return Resources.StrSelectNameForNewToolbar; } }
        public string StrSelectNameForNewViewport { get { return Resources.StrSelectNameForNewViewport; } }
        public string StrSelectNewNameFor { get { return Resources.StrSelectNewNameFor; } }
        public string StrSelectNewNameForRedaction { get { return Resources.StrSelectNewNameForRedaction; } }
        public string StrSelectNewValue { get { return Resources.StrSelectNewValue; } }
        public string StrSelectOrCreateCategoryColon { get { return Resources.StrSelectOrCreateCategoryColon; } }
        public string StrSelectPageNumberFormatColon { get { return Resources.StrSelectPageNumberFormatColon; } }
        /// <summary>
        /// This is an instance property like every other member here, so a CoreLocBind object is
        /// needed to read it even though the getter uses no instance data.
        /// </summary>
        public string StrSelectPages { get { return Resources.StrSelectPages; } }
        public string StrSelectPageSetup { get { return Resources.StrSelectPageSetup; } }
        public string StrSelectPoints { get { return Resources.StrSelectPoints; } }
        public string StrSelectPreviousRevisions { get { return Resources.StrSelectPreviousRevisions; } }
        public string StrSelectRectangle { get { return Resources.StrSelectRectangle; } }
        public string StrSelectRectThatContains { get { return Resources.StrSelectRectThatContains; } }
        public string StrSelectRegion { get { return Resources.StrSelectRegion; } }
        public string StrSelectRegionToDefineScale { get { return Resources.StrSelectRegionToDefineScale; } }
        public string StrSelectRegionToPlaceArc { get { return Resources.StrSelectRegionToPlaceArc; } }
        public string StrSelectRegionToPlaceElipse { get { return Resources.StrSelectRegionToPlaceElipse; } }
        public string StrSelectRegionToPlaceImage { get { return Resources.StrSelectRegionToPlaceImage; } }
        public string StrSelectSealColon { get { return Resources.StrSelectSealColon; } }
        /// <summary>
        /// The property name only has to match its resource key. The getter neither checks nor
        /// changes the text, however long the name is.
        /// </summary>
        public string StrSelectSkipAddTheFilesTheSetWithoutModifyingThe { get { return Resources.StrSelectSkipAddTheFilesTheSetWithoutModifyingThe; } }
        public string StrSelectSource { get { return Resources.StrSelectSource; } }
        public string StrSelectSpaceName { get { return Resources.StrSelectSpaceName; } }
        public string StrSelectTagField { get { return Resources.StrSelectTagField; } }
        public string StrSelectTemplate { get { return Resources.StrSelectTemplate; } }
        public string StrSelectTemplateFolder { get { return Resources.StrSelectTemplateFolder; } }
        public string StrSelectTextMsg { get { return Resources.StrSelectTextMsg; } }
        public string StrSelectTheLanguagesAddUsingTheCheckboxesBelow { get { return Resources.StrSelectTheLanguagesAddUsingTheCheckboxesBelow; } }
        public string StrSelectTheTagRegion { get { return Resources.StrSelectTheTagRegion; } }
        public string StrSelectToChangePageScale { get { return Resources.StrSelectToChangePageScale; } }
        public string StrSelectTwoPointsToCalibrateMeasureTool { get { return Resources.StrSelectTwoPointsToCalibrateMeasureTool; } }
        public string StrSelectUniqueTag { get { return Resources.StrSelectUniqueTag; } }
        public string StrSelectWindow { get { return Resources.StrSelectWindow; } }
        public string StrSend { get { return Resources.StrSend; } }
        public string StrSendFilesToSessions { get { return Resources.StrSendFilesToSessions; } }
        public string StrSendingInvitations { get { return Resources.StrSendingInvitations; } }
        public string StrSendInvitations { get { return Resources.StrSendInvitations; } }
        public string StrSensitivityColon { get { return Resources.StrSensitivityColon; } }
        public string StrSent { get { return Resources.StrSent; } }
        public string StrSeparateVerticalScale { get { return Resources.StrSeparateVerticalScale; } }
        public string StrSeparator { get { return Resources.StrSeparator; } }
        public string StrSeparatorStyleColon { get { return Resources.StrSeparatorStyleColon; } }
        public string StrSeqeunceRebuild { get { return Resources.StrSeqeunceRebuild; } }
        public string StrSequence { get { return Resources.StrSequence; } }
        public string StrSequenceAdd { get { return Resources.StrSequenceAdd; } }
        /// <summary>
        /// Text that asks a question is returned as a plain string. The getter shows no prompt and
        /// reads no answer; that is left to whatever displays the text.
        /// </summary>
        public string StrSequenceDoesNotExistWouldYouLikeToAdd { get { return Resources.StrSequenceDoesNotExistWouldYouLikeToAdd; } }
        public string StrSequenceNumber { get { return Resources.StrSequenceNumber; } }
        public string StrSequenceReset { get { return Resources.StrSequenceReset; } }
        public string StrSequenceWouldYouLikeToRebuild { get { return Resources.StrSequenceWouldYouLikeToRebuild; } }
        public string StrSerialNumber { get { return Resources.StrSerialNumber; } }
        public string StrServer { get { return Resources.StrServer; } }
        public string StrServerCheckinRequestComplete { get { return Resources.StrServerCheckinRequestComplete; } }
        public string StrServerColon { get { return Resources.StrServerColon; } }
        public string StrServerCouldNotBeReached { get { return Resources.StrServerCouldNotBeReached; } }
        public string StrServerProfiles { get { return Resources.StrServerProfiles; } }
        public string StrServerRequiresAuthentication { get { return Resources.StrServerRequiresAuthentication; } }
        public string StrServers { get { return Resources.StrServers; } }
        public string StrServerUnknown { get { return Resources.StrServerUnknown; } }
        public string StrServiceProviders { get { return Resources.StrServiceProviders; } }
        public string StrSession { get { return Resources.StrSession; } }
        /// <summary>
        /// The getter does no formatting. If the stored text holds composite-format placeholders,
        /// the caller must fill them, for example with string.Format, and must pass enough
        /// arguments, or that call throws a FormatException.
        /// </summary>
        public string StrSessionDASHX { get { return Resources.StrSessionDASHX; } }
        public string StrSessionDocumentProperties { get { return Resources.StrSessionDocumentProperties; } }
        public string StrSessionExpires { get { return Resources.StrSessionExpires; } }
        public string StrSessionHostHasFinalized { get { return Resources.StrSessionHostHasFinalized; } }
        public string StrSessionID { get { return Resources.StrSessionID; } }
        public string StrSessionIdColon { get { return Resources.StrSessionIdColon; } }
        public string StrSessionInformation { get { return Resources.StrSessionInformation; } }
        public string StrSessionInvitation { get { return Resources.StrSessionInvitation; } }
        public string StrSessionInvitation1 { get { return Resources.StrSessionInvitation1; } }
        public string StrSessionIsInactiveRenewQuestion { get { return Resources.StrSessionIsInactiveRenewQuestion; } }
        /// <summary>
        /// Any count that this text refers to is not supplied here; the caller has to insert it,
        /// because the property returns the entry exactly as stored.
        /// </summary>
        public string StrSessionLimitedToXAttendees { get { return Resources.StrSessionLimitedToXAttendees; } }
        public string StrSessionName { get { return Resources.StrSessionName; } }
        public string StrSessionNameAlreadyExists { get { return Resources.StrSessionNameAlreadyExists; } }
        public string StrSessionNameColon { get { return Resources.StrSessionNameColon; } }
        public string StrSessionNameSessionID { get { return Resources.StrSessionNameSessionID; } }
        public string StrSessionOwner { get { return Resources.StrSessionOwner; } }
        public string StrSessionOwnerCantSpecify { get { return Resources.StrSessionOwnerCantSpecify; } }
        public string StrSessionReport { get { return Resources.StrSessionReport; } }
        public string StrSessions { get { return Resources.StrSessions; } }
        public string StrSessionSettings { get { return Resources.StrSessionSettings; } }
        public string StrSessionSubfolder { get { return Resources.StrSessionSubfolder; } }
        public string StrSessionWillBeDeleteIn { get { return Resources.StrSessionWillBeDeleteIn; } }
        public string StrSessionWillBeMarkedInactiveIn { get { return Resources.StrSessionWillBeMarkedInactiveIn; } }
        /// <summary>
        /// The underscore decides this position. With case ignored, '_' (95) sorts before 'a' (97),
        /// so StrSet_LatestVersions comes before StrSetAFile, even though an uppercase 'A' (65)
        /// would sort before '_' if case were kept.
        /// </summary>
        public string StrSet_LatestVersions { get { return Resources.StrSet_LatestVersions; } }
        public string StrSetAFile { get { return Resources.StrSetAFile; } }
        public string StrSetBaselineScale { get { return Resources.StrSetBaselineScale; } }
        public string StrSetBFile { get { return Resources.StrSetBFile; } }
        public string StrSetBoundingBoxColor { get { return Resources.StrSetBoundingBoxColor; } }
        /// <summary>
        /// The getter joins nothing and inserts no values, so any pieces that this entry's text
        /// leaves open have to be combined by the caller.
        /// </summary>
        public string StrSetByOnAt { get { return Resources.StrSetByOnAt; } }
        public string StrSetCategoriesManageTemplates { get { return Resources.StrSetCategoriesManageTemplates; } }
        public string StrSetClosing { get { return Resources.StrSetClosing; } }
        public string StrSetClosingMessage { get { return Resources.StrSetClosingMessage; } }
        public string StrSetCouldNotFindFile { get { return Resources.StrSetCouldNotFindFile; } }
        public string StrSetDefault { get { return Resources.StrSetDefault; } }
        public string StrSetDefault3DView { get { return Resources.StrSetDefault3DView; } }
        public string StrSetFirst { get { return Resources.StrSetFirst; } }
        public string StrSetFolderEllipsis { get { return Resources.StrSetFolderEllipsis; } }
        public string StrSetMargins { get { return Resources.StrSetMargins; } }
        public string StrSetMarkupLayer { get { return Resources.StrSetMarkupLayer; } }
        public string StrSetNameColumnName { get { return Resources.StrSetNameColumnName; } }
        public string StrSetNamePrefix { get { return Resources.StrSetNamePrefix; } }
        public string StrSetNew { get { return Resources.StrSetNew; } }
        public string StrSetOpenInNewWindowOptionForHyperlinksAndActions { get { return Resources.StrSetOpenInNewWindowOptionForHyperlinksAndActions; } }
        public string StrSetOptions { get { return Resources.StrSetOptions; } }
        public string StrSetOutputFolder { get { return Resources.StrSetOutputFolder; } }
        public string StrSetPasswords { get { return Resources.StrSetPasswords; } }
        public string StrSetPermissions { get { return Resources.StrSetPermissions; } }
        public string StrSetProportional { get { return Resources.StrSetProportional; } }
        /// <summary>
        /// With case ignored, StrSetsAdvancedOptions and StrSetScale both begin "setsa" or "setsc",
        /// which places them between StrSetProportional and StrSetScale. A case-sensitive sort
        /// would keep the "Sets" and "SetS" names apart.
        /// </summary>
        public string StrSetsAdvancedOptions { get { return Resources.StrSetsAdvancedOptions; } }
        public string StrSetScale { get { return Resources.StrSetScale; } }
        public string StrSetsColon { get { return Resources.StrSetsColon; } }
        public string StrSetsEditTags { get { return Resources.StrSetsEditTags; } }
        public string StrSetSelectionColors { get { return Resources.StrSetSelectionColors; } }
        public string StrSetStateAs { get { return Resources.StrSetStateAs; } }
        /// <summary>
        /// As with other entries whose names end in X, nothing here puts a value into the text, so
        /// the status has to be inserted by the caller after the read.
        /// </summary>
        public string StrSetStatusToX { get { return Resources.StrSetStatusToX; } }
        public string StrSetsToggleThumbnails { get { return Resources.StrSetsToggleThumbnails; } }
        public string StrSetsUnitsForRulersGridAndLayout { get { return Resources.StrSetsUnitsForRulersGridAndLayout; } }
        public string StrSetsVersionWarningTitle { get { return Resources.StrSetsVersionWarningTitle; } }
        public string StrSetTemplateFolder { get { return Resources.StrSetTemplateFolder; } }
        public string StrSettingDetails { get { return Resources.StrSettingDetails; } }
        public string StrSettings { get { return Resources.StrSettings; } }
        /// <summary>
        /// The stored text is returned as is, including any characters in it that the display
        /// control may treat specially.
        /// </summary>
        public string StrSettingsAmp { get { return Resources.StrSettingsAmp; } }
        public string StrSettingsColon { get { return Resources.StrSettingsColon; } }
        public string StrSettingsEllipsis { get { return Resources.StrSettingsEllipsis; } }
        public string StrSetToCurrentView { get { return Resources.StrSetToCurrentView; } }
        /// <summary>
        /// The Shade names sort after every Set name because "sh" follows "se". Inside this group,
        /// StrShadePlotColon follows the Shaded entries because 'd' sorts before 'p' at the sixth
        /// letter.
        /// </summary>
        public string StrShadedIllustration { get { return Resources.StrShadedIllustration; } }
        public string StrShadedVertices { get { return Resources.StrShadedVertices; } }
        public string StrShadedViewportOptions { get { return Resources.StrShadedViewportOptions; } }
        public string StrShadedWireframe { get { return Resources.StrShadedWireframe; } }
        public string StrShadePlotColon { get { return Resources.StrShadePlotColon; } }
        public string StrShapeColon { get { return Resources.StrShapeColon; } }
        public string StrShapeProperties { get { return Resources.StrShapeProperties; } }
        public string StrShapes { get { return Resources.StrShapes; } }
        public string StrShareFile { get { return Resources.StrShareFile; } }
        public string StrShareFileForColon { get { return Resources.StrShareFileForColon; } }
        public string StrShareItems { get { return Resources.StrShareItems; } }
        public string StrShareLink { get { return Resources.StrShareLink; } }
        public string StrSharePoint { get { return Resources.StrSharePoint; } }
        public string StrSharePointCheckinComments { get { return Resources.StrSharePointCheckinComments; } }
        public string StrSharePointFileProperties { get { return Resources.StrSharePointFileProperties; } }
        public string StrSharePointLimitedPersonMatchesFormat { get { return Resources.StrSharePointLimitedPersonMatchesFormat; } }
        public string StrSharePointOpenFromWebBrowser { get { return Resources.StrSharePointOpenFromWebBrowser; } }
        public string StrSharePointOptions { get { return Resources.StrSharePointOptions; } }
        public string StrSharePointOptionsEllipsis { get { return Resources.StrSharePointOptionsEllipsis; } }
        public string StrSharePointOverwrite { get { return Resources.StrSharePointOverwrite; } }
        public string StrSharePointVersionHistory { get { return Resources.StrSharePointVersionHistory; } }
        public string StrShareSettings { get { return Resources.StrShareSettings; } }
        public string StrSheet { get { return Resources.StrSheet; } }
        public string StrSheetName { get { return Resources.StrSheetName; } }
        public string StrSheetNameAndSheetNumber { get { return Resources.StrSheetNameAndSheetNumber; } }
        public string StrSheetNameOnly { get { return Resources.StrSheetNameOnly; } }
        public string StrSheetNumber { get { return Resources.StrSheetNumber; } }
        public string StrSheetNumberOnly { get { return Resources.StrSheetNumberOnly; } }
        public string StrSheetNumberRevisionNumber { get { return Resources.StrSheetNumberRevisionNumber; } }
        /// <summary>
        /// StrSheets sits after the StrSheetNumber entries because 'n' sorts before 's'.
        /// StrSheetTab and StrSheetType follow it because 't' sorts after 's'.
        /// </summary>
        public string StrSheets { get { return Resources.StrSheets; } }
        public string StrSheetTab { get { return Resources.StrSheetTab; } }
        public string StrSheetType { get { return Resources.StrSheetType; } }
        public string StrShift { get { return Resources.StrShift; } }
        /// <summary>
        /// Only label text comes back here. No key handling or shortcut registration happens in
        /// this getter or its neighbours.
        /// </summary>
        public string StrShortcutAlt { get { return Resources.StrShortcutAlt; } }
        public string StrShortcutCtrl { get { return Resources.StrShortcutCtrl; } }
        public string StrShortcutDescVu { get { return Resources.StrShortcutDescVu; } }
        /// <summary>
        /// The Show3D entries come before StrShowAll because the digit '3' (51) sorts before 'a'
        /// (97).
        /// </summary>
        public string StrShow3DHoverBar { get { return Resources.StrShow3DHoverBar; } }
        public string StrShow3DModelTree { get { return Resources.StrShow3DModelTree; } }
        public string StrShow3DOrientationAxis { get { return Resources.StrShow3DOrientationAxis; } }
        public string StrShow3DRotationCenter { get { return Resources.StrShow3DRotationCenter; } }
        public string StrShowAll { get { return Resources.StrShowAll; } }
        public string StrShowAllBoxes { get { return Resources.StrShowAllBoxes; } }
        public string StrShowAllLayers { get { return Resources.StrShowAllLayers; } }
        /// <summary>
        /// StrShowAllPages is the last name in the sorted run. An entry added after it must sort
        /// after "StrShowAllPages" with case ignored to keep the order intact.
        /// </summary>
        public string StrShowAllPages { get { return Resources.StrShowAllPages; } }
    }
}
