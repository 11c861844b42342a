/*
 * Exposes the string members of the Resources class from the Properties namespace as read-only
 * instance properties of this partial CoreLocBind class, with one getter per resource member. Each
 * getter forwards straight to the same-named static member of Resources and holds no field of its
 * own, so no setup or call order is needed. Every CoreLocBind instance returns the same value as
 * any other at the same moment, and nothing is cached, so each read goes back to Resources for its
 * current value.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    /// <summary>
    /// This class is used to bind all core resources directly into the library.  This is used to avoid needlessly referencing the same resource files multiple
    /// times between projects
    /// </summary>
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property here follows one pattern: the property name is exactly the Resources
        /// member name, and the getter returns that member unchanged. Keep the names identical when
        /// adding or renaming an entry. If the Resources member is renamed or removed, the matching
        /// getter stops compiling. If only the property is renamed, callers see the new name while
        /// the value still comes from the old Resources member.
        /// </summary>
        public string StrViewProperties { get { return Resources.StrViewProperties; } }
        public string StrViews { get { return Resources.StrViews; } }
        public string StrViewsColon { get { return Resources.StrViewsColon; } }
        public string StrViewsFromFile { get { return Resources.StrViewsFromFile; } }
        public string StrViewSheetSet { get { return Resources.StrViewSheetSet; } }
        public string StrViewSource { get { return Resources.StrViewSource; } }
        public string StrViewTab { get { return Resources.StrViewTab; } }
        public string StrViewTransition { get { return Resources.StrViewTransition; } }
        public string StrViewTransitionsColon { get { return Resources.StrViewTransitionsColon; } }
        /// <summary>
        /// No property declares a setter, so callers can read the text but cannot replace it
        /// through this class. Any change to the wording has to be made where Resources gets its
        /// values.
        /// </summary>
        public string StrVisible { get { return Resources.StrVisible; } }
        public string StrVisibleButDoesntPrint { get { return Resources.StrVisibleButDoesntPrint; } }
        public string StrVisibleColon { get { return Resources.StrVisibleColon; } }
        public string StrVisual { get { return Resources.StrVisual; } }
        public string StrVolumeFirstLetter { get { return Resources.StrVolumeFirstLetter; } }
        public string StrVolumeMeasurement { get { return Resources.StrVolumeMeasurement; } }
        public string StrVolumeMeasurementProperties { get { return Resources.StrVolumeMeasurementProperties; } }
        public string StrVolumeUnit { get { return Resources.StrVolumeUnit; } }
        public string StrVS20 { get { return Resources.StrVS20; } }
        public string StrWaitForCompletion { get { return Resources.StrWaitForCompletion; } }
        public string StrWaitingDownload { get { return Resources.StrWaitingDownload; } }
        public string StrWaitingForAnnotationsToLoadDot3X { get { return Resources.StrWaitingForAnnotationsToLoadDot3X; } }
        public string StrWaitingForDocumentDot3X { get { return Resources.StrWaitingForDocumentDot3X; } }
        public string StrWaitingForDocumentToOpenDot3X { get { return Resources.StrWaitingForDocumentToOpenDot3X; } }
        public string StrWaitingUpload { get { return Resources.StrWaitingUpload; } }
        public string StrWalk { get { return Resources.StrWalk; } }
        public string StrWallArea { get { return Resources.StrWallArea; } }
        public string StrWallAreaFirstLetters { get { return Resources.StrWallAreaFirstLetters; } }
        public string StrWarmingUp { get { return Resources.StrWarmingUp; } }
        /// <summary>
        /// C# member names are case-sensitive, so this lowercase name must be used exactly as
        /// written by callers and must match the lowercase member in Resources. A StrWarning with a
        /// capital S would be a separate member.
        /// </summary>
        public string strWarning { get { return Resources.strWarning; } }
        public string StrWarningBookmarkInvalidCharactersSubstituted { get { return Resources.StrWarningBookmarkInvalidCharactersSubstituted; } }
        public string StrWarningColorProcessingTransparent { get { return Resources.StrWarningColorProcessingTransparent; } }
        public string StrWarningPageLabelInvalidCharactersSubstituted { get { return Resources.StrWarningPageLabelInvalidCharactersSubstituted; } }
        public string StrWarningRevertMsg { get { return Resources.StrWarningRevertMsg; } }
        public string StrWarningRevertTitle { get { return Resources.StrWarningRevertTitle; } }
        public string StrWarningTheFollowingDocumentsAreOpenAndMayHave { get { return Resources.StrWarningTheFollowingDocumentsAreOpenAndMayHave; } }
        public string StrWarnModificationsWillBeLost { get { return Resources.StrWarnModificationsWillBeLost; } }
        public string StrWarnOverwriteChanges { get { return Resources.StrWarnOverwriteChanges; } }
        public string StrWarnRenamingCalculationField { get { return Resources.StrWarnRenamingCalculationField; } }
        public string StrWarnRequestNotSupportedOffline { get { return Resources.StrWarnRequestNotSupportedOffline; } }
        public string StrWarnStaplerWizardOverwrite { get { return Resources.StrWarnStaplerWizardOverwrite; } }
        public string StrWarnXIsPDFAAndWasUnlocked { get { return Resources.StrWarnXIsPDFAAndWasUnlocked; } }
        public string StrWasIssued { get { return Resources.StrWasIssued; } }
        public string StrWaterMark { get { return Resources.StrWaterMark; } }
        /// <summary>
        /// The getter has no null check and no fallback, so whatever Resources yields, including
        /// null, is passed to the caller as it stands. Callers that need a non-empty string must
        /// check the result themselves.
        /// </summary>
        public string StrWeb { get { return Resources.StrWeb; } }
        public string StrWebBrowser { get { return Resources.StrWebBrowser; } }
        public string StrWebFavorites { get { return Resources.StrWebFavorites; } }
        public string StrWebLink { get { return Resources.StrWebLink; } }
        public string StrWednesday { get { return Resources.StrWednesday; } }
        public string StrWelcome { get { return Resources.StrWelcome; } }
        public string StrWelcomeProfileAdvnacedDescription { get { return Resources.StrWelcomeProfileAdvnacedDescription; } }
        public string StrWelcomeProfileConstructionDescription { get { return Resources.StrWelcomeProfileConstructionDescription; } }
        public string StrWelcomeProfileDesignReviewDescription { get { return Resources.StrWelcomeProfileDesignReviewDescription; } }
        public string StrWelcomeProfileOfficeDescription { get { return Resources.StrWelcomeProfileOfficeDescription; } }
        public string StrWelcomeProfileOilAndGasDescription { get { return Resources.StrWelcomeProfileOilAndGasDescription; } }
        public string StrWelcomeProfileSimpleDescription { get { return Resources.StrWelcomeProfileSimpleDescription; } }
        public string StrWelcomeProfileTabletDescription { get { return Resources.StrWelcomeProfileTabletDescription; } }
        public string StrWelcomeProfileTakeoffDescription { get { return Resources.StrWelcomeProfileTakeoffDescription; } }
        public string StrWelcomeToMirilixStudio { get { return Resources.StrWelcomeToMirilixStudio; } }
        public string StrWelcomeToRevu { get { return Resources.StrWelcomeToRevu; } }
        public string StrWhatToPlot { get { return Resources.StrWhatToPlot; } }
        /// <summary>
        /// Entries that differ only by a numeric or underscore suffix, such as this one and the one
        /// above, are separate Resources members with separate getters. This class does not relate
        /// them, so editing one leaves the other untouched.
        /// </summary>
        public string StrWhatToPlot1 { get { return Resources.StrWhatToPlot1; } }
        public string StrWhatToPlotColon { get { return Resources.StrWhatToPlotColon; } }
        public string StrWhatToPrint { get { return Resources.StrWhatToPrint; } }
        public string StrWhatWillBeReplacedColon { get { return Resources.StrWhatWillBeReplacedColon; } }
        public string StrWhenTheCategoriesModeIsSetAutoNewlyAddedFilesAre { get { return Resources.StrWhenTheCategoriesModeIsSetAutoNewlyAddedFilesAre; } }
        public string StrWhenTheListBoxSelectionChangesColon { get { return Resources.StrWhenTheListBoxSelectionChangesColon; } }
        public string StrWhenToScaleColon { get { return Resources.StrWhenToScaleColon; } }
        public string StrWhite { get { return Resources.StrWhite; } }
        public string StrWholeWordsOnly { get { return Resources.StrWholeWordsOnly; } }
        public string StrWidth { get { return Resources.StrWidth; } }
        public string StrWidthColon { get { return Resources.StrWidthColon; } }
        public string StrWidthFirstLetter { get { return Resources.StrWidthFirstLetter; } }
        public string StrWidthXHeight { get { return Resources.StrWidthXHeight; } }
        public string StrWikipediaLink { get { return Resources.StrWikipediaLink; } }
        public string StrWildcard { get { return Resources.StrWildcard; } }
        public string StrWildcardFilterColon { get { return Resources.StrWildcardFilterColon; } }
        public string StrWildcardHelp { get { return Resources.StrWildcardHelp; } }
        public string StrWildcardSyntax { get { return Resources.StrWildcardSyntax; } }
        public string StrWildcardSyntaxColon { get { return Resources.StrWildcardSyntaxColon; } }
        public string StrWindow { get { return Resources.StrWindow; } }
        public string StrWindowOptions { get { return Resources.StrWindowOptions; } }
        public string StrWindowsCertificateStore { get { return Resources.StrWindowsCertificateStore; } }
        public string StrWinTenSetDefaultViewer { get { return Resources.StrWinTenSetDefaultViewer; } }
        public string StrWipe { get { return Resources.StrWipe; } }
        public string StrWireframe { get { return Resources.StrWireframe; } }
        public string StrWizard { get { return Resources.StrWizard; } }
        public string StrWizardFrame { get { return Resources.StrWizardFrame; } }
        public string StrWord { get { return Resources.StrWord; } }
        public string StrWordProduct { get { return Resources.StrWordProduct; } }
        /// <summary>
        /// The compiler does not care about member order, so this entry works the same even though
        /// it comes after StrWordProduct. A new entry can go anywhere in the class body, but its
        /// name must be unique across every partial declaration of CoreLocBind, or the build fails
        /// with a duplicate member error.
        /// </summary>
        public string StrWordBookmarks { get { return Resources.StrWordBookmarks; } }
        public string StrWordDocumentEllipsis { get { return Resources.StrWordDocumentEllipsis; } }
        public string StrWordDocumentFilter { get { return Resources.StrWordDocumentFilter; } }
        public string StrWordHeadersAdd { get { return Resources.StrWordHeadersAdd; } }
        public string StrWordHeadersRemove { get { return Resources.StrWordHeadersRemove; } }
        public string StrWordHeadersRetain { get { return Resources.StrWordHeadersRetain; } }
        public string StrWordReconstructionContinuous { get { return Resources.StrWordReconstructionContinuous; } }
        public string StrWordReconstructionExact { get { return Resources.StrWordReconstructionExact; } }
        public string StrWordReconstructionFlowing { get { return Resources.StrWordReconstructionFlowing; } }
        public string StrWordSec { get { return Resources.StrWordSec; } }
        public string StrWordSpacingColon { get { return Resources.StrWordSpacingColon; } }
        public string StrWordTemplateFilter { get { return Resources.StrWordTemplateFilter; } }
        public string StrWorkbookSettings { get { return Resources.StrWorkbookSettings; } }
        public string StrWorkbookSettingsColon { get { return Resources.StrWorkbookSettingsColon; } }
        public string StrWorkflows { get { return Resources.StrWorkflows; } }
        public string StrWorkOffline { get { return Resources.StrWorkOffline; } }
        public string StrWorkOnline { get { return Resources.StrWorkOnline; } }
        public string StrWorkPack { get { return Resources.StrWorkPack; } }
        public string StrWorksheet { get { return Resources.StrWorksheet; } }
        public string StrWorksheetForEachPage { get { return Resources.StrWorksheetForEachPage; } }
        public string StrWorksheetPerPage { get { return Resources.StrWorksheetPerPage; } }
        public string StrWorksheetScale { get { return Resources.StrWorksheetScale; } }
        public string StrWorksheetScale1 { get { return Resources.StrWorksheetScale1; } }
        public string StrWouldYouLikeRecoverChanges { get { return Resources.StrWouldYouLikeRecoverChanges; } }
        public string StrWouldYouLikeToContinue { get { return Resources.StrWouldYouLikeToContinue; } }
        public string StrWouldYouLikeToSave { get { return Resources.StrWouldYouLikeToSave; } }
        public string StrWouldYouLikeToDeleteEmailTemplate { get { return Resources.StrWouldYouLikeToDeleteEmailTemplate; } }
        public string StrWouldYouLikeToOverwriteExistingFile { get { return Resources.StrWouldYouLikeToOverwriteExistingFile; } }
        public string StrWouldYouLikeToWorkOffline { get { return Resources.StrWouldYouLikeToWorkOffline; } }
        public string StrWrapCommentText { get { return Resources.StrWrapCommentText; } }
        public string StrWrapContentToPage { get { return Resources.StrWrapContentToPage; } }
        public string StrX { get { return Resources.StrX; } }
        public string StrX1 { get { return Resources.StrX1; } }
        public string StrX11 { get { return Resources.StrX11; } }
        public string StrX1Colon { get { return Resources.StrX1Colon; } }
        public string StrX2 { get { return Resources.StrX2; } }
        public string StrX2Colon { get { return Resources.StrX2Colon; } }
        public string StrX4 { get { return Resources.StrX4; } }
        public string StrXAlertedYouToY { get { return Resources.StrXAlertedYouToY; } }
        public string StrXByY { get { return Resources.StrXByY; } }
        public string StrXCachedFilesMigratedYSkipped { get { return Resources.StrXCachedFilesMigratedYSkipped; } }
        public string StrXCacheFilesMigrated { get { return Resources.StrXCacheFilesMigrated; } }
        public string StrXCheckedOutToY { get { return Resources.StrXCheckedOutToY; } }
        public string StrXColon { get { return Resources.StrXColon; } }
        public string StrXColon1 { get { return Resources.StrXColon1; } }
        public string StrXColon2 { get { return Resources.StrXColon2; } }
        public string StrXCopiedToY { get { return Resources.StrXCopiedToY; } }
        public string StrXFAFileError { get { return Resources.StrXFAFileError; } }
        public string StrXFDF { get { return Resources.StrXFDF; } }
        public string StrXFilesWillBeCheckedOut { get { return Resources.StrXFilesWillBeCheckedOut; } }
        public string StrXFilesWillBeCheckedOutBatch { get { return Resources.StrXFilesWillBeCheckedOutBatch; } }
        public string StrXFlipped { get { return Resources.StrXFlipped; } }
        public string StrXFound { get { return Resources.StrXFound; } }
        public string StrXImagesWouldHaveIncreased { get { return Resources.StrXImagesWouldHaveIncreased; } }
        public string StrXML { get { return Resources.StrXML; } }
        public string StrXMLExtension { get { return Resources.StrXMLExtension; } }
        public string StrXMLFiles { get { return Resources.StrXMLFiles; } }
        public string StrXMLFilter { get { return Resources.StrXMLFilter; } }
        /// <summary>
        /// This name mixes case and has an underscore suffix, and it stays exactly as Resources
        /// spells it. It is a different member from StrXMLFilter a few lines up, and each getter
        /// reads only its own entry.
        /// </summary>
        public string StrXmlFilter_1 { get { return Resources.StrXmlFilter_1; } }
        public string StrXMLOptions { get { return Resources.StrXMLOptions; } }
        public string StrXMLSuffix { get { return Resources.StrXMLSuffix; } }
        public string StrXPlane { get { return Resources.StrXPlane; } }
        public string StrXPosition { get { return Resources.StrXPosition; } }
        public string StrXReductionInSize { get { return Resources.StrXReductionInSize; } }
        public string StrXYScale { get { return Resources.StrXYScale; } }
        public string StrY { get { return Resources.StrY; } }
        public string StrY1 { get { return Resources.StrY1; } }
        public string StrY11 { get { return Resources.StrY11; } }
        public string StrY1Colon { get { return Resources.StrY1Colon; } }
        public string StrY2 { get { return Resources.StrY2; } }
        public string StrY21 { get { return Resources.StrY21; } }
        public string StrY2Colon { get { return Resources.StrY2Colon; } }
        public string StrY4 { get { return Resources.StrY4; } }
        public string StrYColon1 { get { return Resources.StrYColon1; } }
        public string StrYColon3 { get { return Resources.StrYColon3; } }
        public string StrYear { get { return Resources.StrYear; } }
        public string StrYearFourDigit { get { return Resources.StrYearFourDigit; } }
        public string StrYearTwoDigit { get { return Resources.StrYearTwoDigit; } }
        public string StrYes { get { return Resources.StrYes; } }
        public string StrYesAmp { get { return Resources.StrYesAmp; } }
        public string StrYesLower { get { return Resources.StrYesLower; } }
        public string StrYesOrNo { get { return Resources.StrYesOrNo; } }
        public string StrYesterday { get { return Resources.StrYesterday; } }
        public string StrYesToAll { get { return Resources.StrYesToAll; } }
        public string StrYFlipped { get { return Resources.StrYFlipped; } }
        public string StrYgjqp { get { return Resources.StrYgjqp; } }
        public string StrYouCannotDeleteAllPages { get { return Resources.StrYouCannotDeleteAllPages; } }
        public string StrYouCurrentlyDoNotHaveAlockOn { get { return Resources.StrYouCurrentlyDoNotHaveAlockOn; } }
        public string StrYouDoNotHaveAccessToJoinTheSession { get { return Resources.StrYouDoNotHaveAccessToJoinTheSession; } }
        public string StrYouDoNotHavePermissionToAccessX { get { return Resources.StrYouDoNotHavePermissionToAccessX; } }
        /// <summary>
        /// No getter formats, trims or substitutes anything, and that includes entries whose names
        /// contain digits. The text is returned exactly as Resources returns it, so filling values
        /// into it, for example with string.Format, is left to the caller.
        /// </summary>
        public string StrYouhavebeeninvitedby0toviewdocument1FileURL2 { get { return Resources.StrYouhavebeeninvitedby0toviewdocument1FileURL2; } }
        public string StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject { get { return Resources.StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject; } }
        public string StrYouMayEitherOpenTheFileAttachmentOrBrowseALocation { get { return Resources.StrYouMayEitherOpenTheFileAttachmentOrBrowseALocation; } }
        public string StrYouNeedPermissionFromTheHostToJoinThisSession { get { return Resources.StrYouNeedPermissionFromTheHostToJoinThisSession; } }
        public string StrYourSystemClockIsNotSetToTheCorrectTime { get { return Resources.StrYourSystemClockIsNotSetToTheCorrectTime; } }
        public string StrYPosition { get { return Resources.StrYPosition; } }
        public string StrYPlane { get { return Resources.StrYPlane; } }
        public string StrYymmdd { get { return Resources.StrYymmdd; } }
        public string StrYyyyM { get { return Resources.StrYyyyM; } }
        public string StrYyyyMd { get { return Resources.StrYyyyMd; } }
        public string StrYyyyMM { get { return Resources.StrYyyyMM; } }
        public string StrYyyyMMdd { get { return Resources.StrYyyyMMdd; } }
        public string StrYyyymmdd_1 { get { return Resources.StrYyyymmdd_1; } }
        public string StrYyyyMMddHHmm { get { return Resources.StrYyyyMMddHHmm; } }
        public string StrYyyyMMddTtHmm { get { return Resources.StrYyyyMMddTtHmm; } }
        public string StrYyyyMMMdd { get { return Resources.StrYyyyMMMdd; } }
        public string StrZ { get { return Resources.StrZ; } }
        public string StrZ1 { get { return Resources.StrZ1; } }
        public string StrZ2 { get { return Resources.StrZ2; } }
        public string StrZapfdingbats { get { return Resources.StrZapfdingbats; } }
        public string StrZColon { get { return Resources.StrZColon; } }
        public string StrZColon1 { get { return Resources.StrZColon1; } }
        public string StrZeroBytes { get { return Resources.StrZeroBytes; } }
        public string StrZFlipped { get { return Resources.StrZFlipped; } }
        public string StrZipAttachments { get { return Resources.StrZipAttachments; } }
        public string StrZipCode { get { return Resources.StrZipCode; } }
        public string StrZipCode4 { get { return Resources.StrZipCode4; } }
        public string StrZipSuffix { get { return Resources.StrZipSuffix; } }
        public string StrZoomColon { get { return Resources.StrZoomColon; } }
        public string StrZoomFitMarkupsWhenSelected { get { return Resources.StrZoomFitMarkupsWhenSelected; } }
        public string StrZoomOnSelection { get { return Resources.StrZoomOnSelection; } }
        public string StrZoomRectangleMsg { get { return Resources.StrZoomRectangleMsg; } }
        public string StrZoomToPart { get { return Resources.StrZoomToPart; } }
        public string StrZPlane { get { return Resources.StrZPlane; } }
        /// <summary>
        /// This last member has no Str prefix but follows the same pass-through rule, so its getter
        /// name must still equal the Resources member name exactly.
        /// </summary>
        public string StudioV2 { get { return Resources.StudioV2; } }
    }
}
