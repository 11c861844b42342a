/*
 * Exposes localized strings as read-only instance properties, each of which forwards straight to
 * the member of the same name on Properties.Resources. Nothing is stored or cached here: every get
 * reads the resource again, so a caller sees whatever Properties.Resources yields at the moment of
 * the read. The properties touch no instance state, yet as instance members they can only be
 * reached through an object of this class. No call order is required and no state is shared beyond
 * what Properties.Resources itself holds.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// Every property below follows this pattern: a getter with no setter and no backing field.
        /// Its name must match the Properties.Resources member exactly, because the body refers to
        /// that member by name. Renaming either side alone stops the build.
        /// </summary>
        public string StrOverlayText { get { return Properties.Resources.StrOverlayText; } }
        public string StrOverlayVerb { get { return Properties.Resources.StrOverlayVerb; } }
        /// <summary>
        /// Changing the spelling of a name like this one on both sides still breaks callers that
        /// use the old name. That includes any code that looks properties up by their name as text
        /// at run time, which the compiler cannot check.
        /// </summary>
        public string StrOverriteSettingsQuestion { get { return Properties.Resources.StrOverriteSettingsQuestion; } }
        public string StrOverwrite { get { return Properties.Resources.StrOverwrite; } }
        public string StrOverwriteExisting { get { return Properties.Resources.StrOverwriteExisting; } }
        public string StrOverwriteExistingFile { get { return Properties.Resources.StrOverwriteExistingFile; } }
        public string StrOverwriteExistingFiles { get { return Properties.Resources.StrOverwriteExistingFiles; } }
        public string StrOverwriteExistingFiles2 { get { return Properties.Resources.StrOverwriteExistingFiles2; } }
        public string StrOverwriteExitingFileQuestion { get { return Properties.Resources.StrOverwriteExitingFileQuestion; } }
        public string StrOverwriteExitingFileQuestionSharePoint { get { return Properties.Resources.StrOverwriteExitingFileQuestionSharePoint; } }
        public string StrOverwriteExitingFileQuestionSharePoint2 { get { return Properties.Resources.StrOverwriteExitingFileQuestionSharePoint2; } }
        public string StrOverwriteFile { get { return Properties.Resources.StrOverwriteFile; } }
        public string StrOverwriteHatchSet { get { return Properties.Resources.StrOverwriteHatchSet; } }
        public string StrOverwriteLineSet { get { return Properties.Resources.StrOverwriteLineSet; } }
        public string StrOverwriteLocalPDF { get { return Properties.Resources.StrOverwriteLocalPDF; } }
        public string StrOverwriteProfile { get { return Properties.Resources.StrOverwriteProfile; } }
        public string StrOverwriteStamp { get { return Properties.Resources.StrOverwriteStamp; } }
        public string StrOverwriteStructure { get { return Properties.Resources.StrOverwriteStructure; } }
        public string StrOverwriteToolSet { get { return Properties.Resources.StrOverwriteToolSet; } }
        public string StrOwnerEmail { get { return Properties.Resources.StrOwnerEmail; } }
        public string StrP { get { return Properties.Resources.StrP; } }
        public string StrPackageMessage { get { return Properties.Resources.StrPackageMessage; } }
        public string StrPackageMoveFiles { get { return Properties.Resources.StrPackageMoveFiles; } }
        public string StrPackageUpdateFile { get { return Properties.Resources.StrPackageUpdateFile; } }
        public string StrPadding { get { return Properties.Resources.StrPadding; } }
        public string StrPaddingColon { get { return Properties.Resources.StrPaddingColon; } }
        public string StrPage { get { return Properties.Resources.StrPage; } }
        /// <summary>
        /// A numbered name like this is a separate resource entry from StrPage, with its own text.
        /// The suffix is part of the key rather than an index or argument, so a caller picks
        /// whichever entry holds the text it needs.
        /// </summary>
        public string StrPage001 { get { return Properties.Resources.StrPage001; } }
        public string StrPageChunkSize { get { return Properties.Resources.StrPageChunkSize; } }
        public string StrPageColon { get { return Properties.Resources.StrPageColon; } }
        public string StrPageColorIssues { get { return Properties.Resources.StrPageColorIssues; } }
        public string StrPageCount { get { return Properties.Resources.StrPageCount; } }
        /// <summary>
        /// StrPageCount1 and StrPageCount are two independent lookups. Editing the resource text
        /// behind one leaves the other unchanged.
        /// </summary>
        public string StrPageCount1 { get { return Properties.Resources.StrPageCount1; } }
        public string StrPageDimPercentColon { get { return Properties.Resources.StrPageDimPercentColon; } }
        public string StrPageFilter { get { return Properties.Resources.StrPageFilter; } }
        public string StrPageHandling { get { return Properties.Resources.StrPageHandling; } }
        public string StrPageImpositionColon { get { return Properties.Resources.StrPageImpositionColon; } }
        public string StrPageIn { get { return Properties.Resources.StrPageIn; } }
        public string StrPageIndex { get { return Properties.Resources.StrPageIndex; } }
        public string StrPageIndex1 { get { return Properties.Resources.StrPageIndex1; } }
        public string StrPageInfo { get { return Properties.Resources.StrPageInfo; } }
        public string StrPageLabel { get { return Properties.Resources.StrPageLabel; } }
        public string StrPageLabelOnly { get { return Properties.Resources.StrPageLabelOnly; } }
        public string StrPageLabels { get { return Properties.Resources.StrPageLabels; } }
        public string StrPageLayout { get { return Properties.Resources.StrPageLayout; } }
        public string StrPageLayoutColon { get { return Properties.Resources.StrPageLayoutColon; } }
        public string StrPageLayoutColon1 { get { return Properties.Resources.StrPageLayoutColon1; } }
        public string StrPageNumber { get { return Properties.Resources.StrPageNumber; } }
        public string StrPageNumberColon { get { return Properties.Resources.StrPageNumberColon; } }
        public string StrPageNumberColumnValue { get { return Properties.Resources.StrPageNumberColumnValue; } }
        public string StrPageNumberFormat { get { return Properties.Resources.StrPageNumberFormat; } }
        public string StrPageNumberingAndLabeling { get { return Properties.Resources.StrPageNumberingAndLabeling; } }
        public string StrPageNumberTooBig { get { return Properties.Resources.StrPageNumberTooBig; } }
        public string StrPageOf { get { return Properties.Resources.StrPageOf; } }
        public string StrPageOnly { get { return Properties.Resources.StrPageOnly; } }
        public string StrPageOptionalContentIssues { get { return Properties.Resources.StrPageOptionalContentIssues; } }
        public string StrPageOptionalContentRemoved { get { return Properties.Resources.StrPageOptionalContentRemoved; } }
        public string StrPagePunt { get { return Properties.Resources.StrPagePunt; } }
        public string StrPageRange { get { return Properties.Resources.StrPageRange; } }
        public string StrPageRange1 { get { return Properties.Resources.StrPageRange1; } }
        public string StrPageRangeColon { get { return Properties.Resources.StrPageRangeColon; } }
        public string StrPageRangeNoBatch { get { return Properties.Resources.StrPageRangeNoBatch; } }
        public string StrPageRangeToApplyRedactions { get { return Properties.Resources.StrPageRangeToApplyRedactions; } }
        public string StrPageRegion { get { return Properties.Resources.StrPageRegion; } }
        public string StrPageRotation { get { return Properties.Resources.StrPageRotation; } }
        public string StrPages { get { return Properties.Resources.StrPages; } }
        public string StrPages1Of1 { get { return Properties.Resources.StrPages1Of1; } }
        public string StrPageScale { get { return Properties.Resources.StrPageScale; } }
        public string StrPageScaleColon { get { return Properties.Resources.StrPageScaleColon; } }
        public string StrPageScalingColon { get { return Properties.Resources.StrPageScalingColon; } }
        public string StrPagesColon { get { return Properties.Resources.StrPagesColon; } }
        public string StrPageSet { get { return Properties.Resources.StrPageSet; } }
        public string StrPageSetAddFiles { get { return Properties.Resources.StrPageSetAddFiles; } }
        public string StrPageSetArchive { get { return Properties.Resources.StrPageSetArchive; } }
        public string StrPageSetArchiveCombine { get { return Properties.Resources.StrPageSetArchiveCombine; } }
        public string StrPageSetClose { get { return Properties.Resources.StrPageSetClose; } }
        public string StrPageSetFileExt { get { return Properties.Resources.StrPageSetFileExt; } }
        public string StrPageSetOpen { get { return Properties.Resources.StrPageSetOpen; } }
        public string StrPageSetOpening { get { return Properties.Resources.StrPageSetOpening; } }
        public string StrPageSetPrint { get { return Properties.Resources.StrPageSetPrint; } }
        public string StrPageSetRemoveFiles { get { return Properties.Resources.StrPageSetRemoveFiles; } }
        public string StrPageSetRemoveFilesQuestion { get { return Properties.Resources.StrPageSetRemoveFilesQuestion; } }
        public string StrPageSets { get { return Properties.Resources.StrPageSets; } }
        public string StrPageSetSave { get { return Properties.Resources.StrPageSetSave; } }
        public string StrPageSetSaveAs { get { return Properties.Resources.StrPageSetSaveAs; } }
        public string StrPageSetSaving { get { return Properties.Resources.StrPageSetSaving; } }
        public string StrPageSetSearch { get { return Properties.Resources.StrPageSetSearch; } }
        public string StrPageSetup { get { return Properties.Resources.StrPageSetup; } }
        public string StrPageSetupColon { get { return Properties.Resources.StrPageSetupColon; } }
        public string StrPageSetUpdating { get { return Properties.Resources.StrPageSetUpdating; } }
        public string StrPageSetupEllipsis { get { return Properties.Resources.StrPageSetupEllipsis; } }
        public string StrPageSetupManagement { get { return Properties.Resources.StrPageSetupManagement; } }
        public string StrPageSetups { get { return Properties.Resources.StrPageSetups; } }
        public string StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings { get { return Properties.Resources.StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings; } }
        public string StrPagesFrom { get { return Properties.Resources.StrPagesFrom; } }
        public string StrPageShaderErrors { get { return Properties.Resources.StrPageShaderErrors; } }
        public string StrPageSize { get { return Properties.Resources.StrPageSize; } }
        public string StrPageSizeColon { get { return Properties.Resources.StrPageSizeColon; } }
        public string StrPageSizeFilter { get { return Properties.Resources.StrPageSizeFilter; } }
        public string StrPageSizes { get { return Properties.Resources.StrPageSizes; } }
        public string StrPagesMatchedXofY { get { return Properties.Resources.StrPagesMatchedXofY; } }
        public string StrPagesPanelPlusPage { get { return Properties.Resources.StrPagesPanelPlusPage; } }
        public string StrPagesPerColon { get { return Properties.Resources.StrPagesPerColon; } }
        public string StrPageStage { get { return Properties.Resources.StrPageStage; } }
        public string StrPageSuccess { get { return Properties.Resources.StrPageSuccess; } }
        public string StrPagesWereSkipped { get { return Properties.Resources.StrPagesWereSkipped; } }
        public string StrPagesWideBy { get { return Properties.Resources.StrPagesWideBy; } }
        public string StrPagesWithoutText { get { return Properties.Resources.StrPagesWithoutText; } }
        public string StrPageTab { get { return Properties.Resources.StrPageTab; } }
        public string StrPageTags { get { return Properties.Resources.StrPageTags; } }
        public string StrPageTransitionColon { get { return Properties.Resources.StrPageTransitionColon; } }
        public string StrPageUnsupportedShaderErrors { get { return Properties.Resources.StrPageUnsupportedShaderErrors; } }
        public string StrPageX { get { return Properties.Resources.StrPageX; } }
        public string StrPageXofY { get { return Properties.Resources.StrPageXofY; } }
        public string StrPaintFormat { get { return Properties.Resources.StrPaintFormat; } }
        public string StrPanel { get { return Properties.Resources.StrPanel; } }
        public string StrPaper { get { return Properties.Resources.StrPaper; } }
        public string StrPaperclip { get { return Properties.Resources.StrPaperclip; } }
        public string StrPaperColon { get { return Properties.Resources.StrPaperColon; } }
        public string StrPaperJam { get { return Properties.Resources.StrPaperJam; } }
        public string StrPaperMargins { get { return Properties.Resources.StrPaperMargins; } }
        public string StrPaperOut { get { return Properties.Resources.StrPaperOut; } }
        public string StrPaperPlacement { get { return Properties.Resources.StrPaperPlacement; } }
        public string StrPaperProblem { get { return Properties.Resources.StrPaperProblem; } }
        public string StrPaperSize { get { return Properties.Resources.StrPaperSize; } }
        public string StrPaperSizeAndOrientation { get { return Properties.Resources.StrPaperSizeAndOrientation; } }
        public string StrPaperSizeColon { get { return Properties.Resources.StrPaperSizeColon; } }
        public string StrParagraph { get { return Properties.Resources.StrParagraph; } }
        public string StrParenRecommended { get { return Properties.Resources.StrParenRecommended; } }
        public string StrParensOnePerCADFilename { get { return Properties.Resources.StrParensOnePerCADFilename; } }
        public string StrParensOnePerCADLayout { get { return Properties.Resources.StrParensOnePerCADLayout; } }
        public string StrParensOnePerFilename { get { return Properties.Resources.StrParensOnePerFilename; } }
        public string StrParensOnePerSheet { get { return Properties.Resources.StrParensOnePerSheet; } }
        public string StrParensSourceFolder { get { return Properties.Resources.StrParensSourceFolder; } }
        public string StrParentheses { get { return Properties.Resources.StrParentheses; } }
        public string StrParsing { get { return Properties.Resources.StrParsing; } }
        public string StrParsingSearchPathsForActions { get { return Properties.Resources.StrParsingSearchPathsForActions; } }
        public string StrPart { get { return Properties.Resources.StrPart; } }
        public string StrPartColon { get { return Properties.Resources.StrPartColon; } }
        public string StrPartFilter { get { return Properties.Resources.StrPartFilter; } }
        public string StrPartRenderMode { get { return Properties.Resources.StrPartRenderMode; } }
        public string StrPartsAssemblies { get { return Properties.Resources.StrPartsAssemblies; } }
        public string StrPassMismatch { get { return Properties.Resources.StrPassMismatch; } }
        public string StrPassword { get { return Properties.Resources.StrPassword; } }
        public string StrPasswordColon { get { return Properties.Resources.StrPasswordColon; } }
        public string StrPasswordFailed { get { return Properties.Resources.StrPasswordFailed; } }
        public string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff { get { return Properties.Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff; } }
        public string StrPasswordNotLongEnough { get { return Properties.Resources.StrPasswordNotLongEnough; } }
        public string StrPasswordRequired { get { return Properties.Resources.StrPasswordRequired; } }
        public string StrPasswordRequiredToOpenPDF { get { return Properties.Resources.StrPasswordRequiredToOpenPDF; } }
        public string StrPasswordTimeoutColon { get { return Properties.Resources.StrPasswordTimeoutColon; } }
        public string StrPaste { get { return Properties.Resources.StrPaste; } }
        public string StrPastingDot3X { get { return Properties.Resources.StrPastingDot3X; } }
        public string StrPasteFormatted { get { return Properties.Resources.StrPasteFormatted; } }
        public string StrPastExpirationDate { get { return Properties.Resources.StrPastExpirationDate; } }
        public string StrPath { get { return Properties.Resources.StrPath; } }
        public string StrPathColon { get { return Properties.Resources.StrPathColon; } }
        public string StrPathMapping { get { return Properties.Resources.StrPathMapping; } }
        /// <summary>
        /// C# member names are case-sensitive, so callers and the resource entry must use this
        /// all-capital spelling exactly as written.
        /// </summary>
        public string StrPATHPLACEHOLDER { get { return Properties.Resources.StrPATHPLACEHOLDER; } }
        public string StrPathToSavePDFFileNotExist { get { return Properties.Resources.StrPathToSavePDFFileNotExist; } }
        public string StrPathToSavePDFFilesNotSet { get { return Properties.Resources.StrPathToSavePDFFilesNotSet; } }
        public string StrPatterns { get { return Properties.Resources.StrPatterns; } }
        public string StrPause { get { return Properties.Resources.StrPause; } }
        public string StrPaused { get { return Properties.Resources.StrPaused; } }
        public string StrPC3FolderColon { get { return Properties.Resources.StrPC3FolderColon; } }
        /// <summary>
        /// Two properties with the same name in this class do not compile. A new entry therefore
        /// needs a name not already used, even when the text it returns would be the same as an
        /// existing entry's.
        /// </summary>
        public string StrPDF { get { return Properties.Resources.StrPDF; } }
        public string StrPDFA1 { get { return Properties.Resources.StrPDFA1; } }
        public string StrPDFA1b { get { return Properties.Resources.StrPDFA1b; } }
        public string StrPDFA2 { get { return Properties.Resources.StrPDFA2; } }
        public string StrPDFAAnnotationHasTransparency { get { return Properties.Resources.StrPDFAAnnotationHasTransparency; } }
        public string StrPDFAContainsFontEmbeddingRestrictions { get { return Properties.Resources.StrPDFAContainsFontEmbeddingRestrictions; } }
        public string StrPDFACouldNotEmbedFont { get { return Properties.Resources.StrPDFACouldNotEmbedFont; } }
        public string StrPDFACouldNotRepairFont { get { return Properties.Resources.StrPDFACouldNotRepairFont; } }
        public string StrPDFAErrorCanNotConvertRemoteDocs { get { return Properties.Resources.StrPDFAErrorCanNotConvertRemoteDocs; } }
        public string StrPDFAFontCannotCreateCharSet { get { return Properties.Resources.StrPDFAFontCannotCreateCharSet; } }
        public string StrPDFAFontCannotCreateCIDSet { get { return Properties.Resources.StrPDFAFontCannotCreateCIDSet; } }
        public string StrPDFAFontCannotCreateCIDToGIDMap { get { return Properties.Resources.StrPDFAFontCannotCreateCIDToGIDMap; } }
        public string StrPDFAFontCannotEmbedCID { get { return Properties.Resources.StrPDFAFontCannotEmbedCID; } }
        public string StrPDFAFontCannotEmbedNonstandardType1 { get { return Properties.Resources.StrPDFAFontCannotEmbedNonstandardType1; } }
        public string StrPDFAFontContainsNonCompliantEncoding { get { return Properties.Resources.StrPDFAFontContainsNonCompliantEncoding; } }
        public string StrPDFAFontCouldNotFindMatch { get { return Properties.Resources.StrPDFAFontCouldNotFindMatch; } }
        public string StrPDFAFontEmbedded { get { return Properties.Resources.StrPDFAFontEmbedded; } }
        public string StrPDFAFontMissingGlyphs { get { return Properties.Resources.StrPDFAFontMissingGlyphs; } }
        public string StrPDFAFontNotEmbedded { get { return Properties.Resources.StrPDFAFontNotEmbedded; } }
        public string StrPDFAFontValidateCharWidthsNoMatch { get { return Properties.Resources.StrPDFAFontValidateCharWidthsNoMatch; } }
        public string StrPDFAFontValidateEmbeddingRestrictions { get { return Properties.Resources.StrPDFAFontValidateEmbeddingRestrictions; } }
        public string StrPDFAFontValidateMissingCharSet { get { return Properties.Resources.StrPDFAFontValidateMissingCharSet; } }
        public string StrPDFAFontValidateMissingCIDSet { get { return Properties.Resources.StrPDFAFontValidateMissingCIDSet; } }
        public string StrPDFAFontValidateMissingCIDToGIDMap { get { return Properties.Resources.StrPDFAFontValidateMissingCIDToGIDMap; } }
        public string StrPDFAFontValidateMissingGlyphs { get { return Properties.Resources.StrPDFAFontValidateMissingGlyphs; } }
        public string StrPDFAFontValidateNoMatch { get { return Properties.Resources.StrPDFAFontValidateNoMatch; } }
        public string StrPDFAFontValidateNonCompliantEncoding { get { return Properties.Resources.StrPDFAFontValidateNonCompliantEncoding; } }
        public string StrPDFAFontValidateSymbolMultipleCMap { get { return Properties.Resources.StrPDFAFontValidateSymbolMultipleCMap; } }
        public string StrPDFAImageColorSpaceNotRGB { get { return Properties.Resources.StrPDFAImageColorSpaceNotRGB; } }
        public string StrPDFAImageColorSpaceNotRGBConverted { get { return Properties.Resources.StrPDFAImageColorSpaceNotRGBConverted; } }
        public string StrPDFAImageComponentBitDepthTooHigh { get { return Properties.Resources.StrPDFAImageComponentBitDepthTooHigh; } }
        public string StrPDFAImageHasSMask { get { return Properties.Resources.StrPDFAImageHasSMask; } }
        public string StrPDFAImageRenderIntentInvalid { get { return Properties.Resources.StrPDFAImageRenderIntentInvalid; } }
        public string StrPDFAndAllFilesFilter { get { return Properties.Resources.StrPDFAndAllFilesFilter; } }
        public string StrPDFANotAllowed { get { return Properties.Resources.StrPDFANotAllowed; } }
        public string StrPDFAOptions { get { return Properties.Resources.StrPDFAOptions; } }
        public string StrPDFAOutlineActionInvalid { get { return Properties.Resources.StrPDFAOutlineActionInvalid; } }
        public string StrPDFAOutlineActionRemoved { get { return Properties.Resources.StrPDFAOutlineActionRemoved; } }
        public string StrPDFArchive1A { get { return Properties.Resources.StrPDFArchive1A; } }
        public string StrPDFArchive1B { get { return Properties.Resources.StrPDFArchive1B; } }
        public string StrPDFArchive2A { get { return Properties.Resources.StrPDFArchive2A; } }
        public string StrPDFAXObjectOPIObjectRemove { get { return Properties.Resources.StrPDFAXObjectOPIObjectRemove; } }
        public string StrPDFAXObjectOPIObjectRemoved { get { return Properties.Resources.StrPDFAXObjectOPIObjectRemoved; } }
        public string StrPDFAXObjectOptionalContentIssues { get { return Properties.Resources.StrPDFAXObjectOptionalContentIssues; } }
        /// <summary>
        /// Because nothing is cached, each read makes its own call into Properties.Resources. A
        /// caller that needs the same text many times, for example in a loop, can read the property
        /// once and reuse the returned string.
        /// </summary>
        public string StrPDFAXObjectOptionalContentRemoved { get { return Properties.Resources.StrPDFAXObjectOptionalContentRemoved; } }
    }
}
