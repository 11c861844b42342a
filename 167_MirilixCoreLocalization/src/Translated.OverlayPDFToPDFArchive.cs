/*
 * Exposes a block of display strings as read-only properties of the sealed partial Translated
 * class, running alphabetically from StrOverlayPDF to StrPDFArchive1B with one slip after
 * StrPastingDot3X. Each getter forwards straight to the member of the same name on Resources,
 * which comes from the Properties.Translated namespace imported here. No field, cache or other
 * state is kept, so each read returns whatever Resources yields at that moment. The properties are
 * instance members, so a caller needs a Translated object even though no getter reads anything
 * from that object. No property needs another to be read first.
 */
using Mirilix.Core.Localization.Properties.Translated;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every getter in this block has the same shape: a single return of the Resources member
        /// whose name matches the property exactly. The match is by spelling alone, so renaming one
        /// side without the other stops the build rather than failing at run time. A new entry
        /// therefore needs both a Resources member and a property here.
        /// </summary>
        public string StrOverlayPDF { get { return Resources.StrOverlayPDF; } }
        public string StrOverlayPosition { get { return Resources.StrOverlayPosition; } }
        public string StrOverlayText { get { return Resources.StrOverlayText; } }
        public string StrOverlayVerb { get { return Resources.StrOverlayVerb; } }
        /// <summary>
        /// The property name is kept exactly as the Resources member is spelled. Correcting the
        /// spelling here alone would no longer compile, and callers bound to this name would also
        /// need changing.
        /// </summary>
        public string StrOverriteSettingsQuestion { get { return Resources.StrOverriteSettingsQuestion; } }
        public string StrOverwrite { get { return Resources.StrOverwrite; } }
        public string StrOverwriteExisting { get { return Resources.StrOverwriteExisting; } }
        public string StrOverwriteExistingFile { get { return Resources.StrOverwriteExistingFile; } }
        public string StrOverwriteExistingFiles { get { return Resources.StrOverwriteExistingFiles; } }
        /// <summary>
        /// StrOverwriteExistingFiles and StrOverwriteExistingFiles2 read two separate Resources
        /// members. The trailing 2 only makes the names distinct, and neither getter falls back to
        /// the other.
        /// </summary>
        public string StrOverwriteExistingFiles2 { get { return Resources.StrOverwriteExistingFiles2; } }
        public string StrOverwriteExitingFileQuestion { get { return Resources.StrOverwriteExitingFileQuestion; } }
        /// <summary>
        /// The two SharePoint variants follow the same pattern. Each reads its own entry, so
        /// editing the text behind one leaves the other unchanged.
        /// </summary>
        public string StrOverwriteExitingFileQuestionSharePoint { get { return Resources.StrOverwriteExitingFileQuestionSharePoint; } }
        public string StrOverwriteExitingFileQuestionSharePoint2 { get { return Resources.StrOverwriteExitingFileQuestionSharePoint2; } }
        public string StrOverwriteFile { get { return Resources.StrOverwriteFile; } }
        public string StrOverwriteHatchSet { get { return Resources.StrOverwriteHatchSet; } }
        public string StrOverwriteLineSet { get { return Resources.StrOverwriteLineSet; } }
        public string StrOverwriteLocalPDF { get { return Resources.StrOverwriteLocalPDF; } }
        public string StrOverwriteProfile { get { return Resources.StrOverwriteProfile; } }
        public string StrOverwriteStamp { get { return Resources.StrOverwriteStamp; } }
        public string StrOverwriteStructure { get { return Resources.StrOverwriteStructure; } }
        public string StrOverwriteToolSet { get { return Resources.StrOverwriteToolSet; } }
        public string StrOwnerEmail { get { return Resources.StrOwnerEmail; } }
        public string StrPackageMessage { get { return Resources.StrPackageMessage; } }
        public string StrPackageMoveFiles { get { return Resources.StrPackageMoveFiles; } }
        public string StrPackageUpdateFile { get { return Resources.StrPackageUpdateFile; } }
        public string StrPadding { get { return Resources.StrPadding; } }
        public string StrPaddingColon { get { return Resources.StrPaddingColon; } }
        public string StrPage { get { return Resources.StrPage; } }
        /// <summary>
        /// StrPage001 is an ordinary pass-through like its neighbours. Its digits are part of the
        /// name only, and this code does no page numbering or formatting with them.
        /// </summary>
        public string StrPage001 { get { return Resources.StrPage001; } }
        public string StrPageChunkSize { get { return Resources.StrPageChunkSize; } }
        public string StrPageColon { get { return Resources.StrPageColon; } }
        public string StrPageColorIssues { get { return Resources.StrPageColorIssues; } }
        public string StrPageCount { get { return Resources.StrPageCount; } }
        /// <summary>
        /// StrPageCount1, StrPageIndex1, StrPageLayoutColon1 and StrPageRange1 each sit beside a
        /// same-named entry without the 1. Every one is a distinct lookup, so callers must pick the
        /// exact name whose text they want.
        /// </summary>
        public string StrPageCount1 { get { return Resources.StrPageCount1; } }
        public string StrPageDimPercentColon { get { return Resources.StrPageDimPercentColon; } }
        public string StrPageFilter { get { return Resources.StrPageFilter; } }
        public string StrPageHandling { get { return Resources.StrPageHandling; } }
        public string StrPageImpositionColon { get { return Resources.StrPageImpositionColon; } }
        public string StrPageIn { get { return Resources.StrPageIn; } }
        public string StrPageIndex { get { return Resources.StrPageIndex; } }
        public string StrPageIndex1 { get { return Resources.StrPageIndex1; } }
        public string StrPageLabel { get { return Resources.StrPageLabel; } }
        public string StrPageLabelOnly { get { return Resources.StrPageLabelOnly; } }
        public string StrPageLabels { get { return Resources.StrPageLabels; } }
        public string StrPageLayout { get { return Resources.StrPageLayout; } }
        public string StrPageLayoutColon { get { return Resources.StrPageLayoutColon; } }
        public string StrPageLayoutColon1 { get { return Resources.StrPageLayoutColon1; } }
        public string StrPageNumber { get { return Resources.StrPageNumber; } }
        public string StrPageNumberColon { get { return Resources.StrPageNumberColon; } }
        public string StrPageNumberColumnValue { get { return Resources.StrPageNumberColumnValue; } }
        /// <summary>
        /// Strings such as this, StrPageOf and StrPageXofY are only returned here, never formatted.
        /// Any placeholder filling is done by the caller with the raw text this getter hands back.
        /// </summary>
        public string StrPageNumberFormat { get { return Resources.StrPageNumberFormat; } }
        public string StrPageNumberingAndLabeling { get { return Resources.StrPageNumberingAndLabeling; } }
        public string StrPageNumberTooBig { get { return Resources.StrPageNumberTooBig; } }
        public string StrPageOf { get { return Resources.StrPageOf; } }
        public string StrPageOnly { get { return Resources.StrPageOnly; } }
        public string StrPageOptionalContentIssues { get { return Resources.StrPageOptionalContentIssues; } }
        public string StrPageOptionalContentRemoved { get { return Resources.StrPageOptionalContentRemoved; } }
        public string StrPagePunt { get { return Resources.StrPagePunt; } }
        public string StrPageRange { get { return Resources.StrPageRange; } }
        public string StrPageRange1 { get { return Resources.StrPageRange1; } }
        public string StrPageRangeColon { get { return Resources.StrPageRangeColon; } }
        public string StrPageRangeExample { get { return Resources.StrPageRangeExample; } }
        public string StrPageRangeNoBatch { get { return Resources.StrPageRangeNoBatch; } }
        public string StrPageRangeToApplyRedactions { get { return Resources.StrPageRangeToApplyRedactions; } }
        public string StrPageRegion { get { return Resources.StrPageRegion; } }
        public string StrPageRotation { get { return Resources.StrPageRotation; } }
        public string StrPages { get { return Resources.StrPages; } }
        public string StrPages1Of1 { get { return Resources.StrPages1Of1; } }
        public string StrPageScale { get { return Resources.StrPageScale; } }
        public string StrPageScaleColon { get { return Resources.StrPageScaleColon; } }
        public string StrPageScalingColon { get { return Resources.StrPageScalingColon; } }
        public string StrPagesColon { get { return Resources.StrPagesColon; } }
        public string StrPageSet { get { return Resources.StrPageSet; } }
        public string StrPageSetAddFiles { get { return Resources.StrPageSetAddFiles; } }
        public string StrPageSetArchive { get { return Resources.StrPageSetArchive; } }
        public string StrPageSetArchiveCombine { get { return Resources.StrPageSetArchiveCombine; } }
        public string StrPageSetClose { get { return Resources.StrPageSetClose; } }
        public string StrPageSetOpen { get { return Resources.StrPageSetOpen; } }
        public string StrPageSetOpening { get { return Resources.StrPageSetOpening; } }
        public string StrPageSetPrint { get { return Resources.StrPageSetPrint; } }
        public string StrPageSetRemoveFiles { get { return Resources.StrPageSetRemoveFiles; } }
        public string StrPageSetRemoveFilesQuestion { get { return Resources.StrPageSetRemoveFilesQuestion; } }
        public string StrPageSetSave { get { return Resources.StrPageSetSave; } }
        public string StrPageSetSaveAs { get { return Resources.StrPageSetSaveAs; } }
        public string StrPageSetSaving { get { return Resources.StrPageSetSaving; } }
        public string StrPageSetSearch { get { return Resources.StrPageSetSearch; } }
        public string StrPageSetup { get { return Resources.StrPageSetup; } }
        public string StrPageSetupColon { get { return Resources.StrPageSetupColon; } }
        public string StrPageSetUpdating { get { return Resources.StrPageSetUpdating; } }
        public string StrPageSetupEllipsis { get { return Resources.StrPageSetupEllipsis; } }
        public string StrPageSetupManagement { get { return Resources.StrPageSetupManagement; } }
        public string StrPageSetups { get { return Resources.StrPageSetups; } }
        /// <summary>
        /// Long, sentence-like names such as this one behave like every other member: a single
        /// lookup with no composition, truncation or argument handling.
        /// </summary>
        public string StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings { get { return Resources.StrPagesExtractedFromASecureFileWillLoseThereSecuritySettings; } }
        public string StrPagesFrom { get { return Resources.StrPagesFrom; } }
        public string StrPageShaderErrors { get { return Resources.StrPageShaderErrors; } }
        public string StrPageSize { get { return Resources.StrPageSize; } }
        public string StrPageSizeColon { get { return Resources.StrPageSizeColon; } }
        public string StrPageSizeFilter { get { return Resources.StrPageSizeFilter; } }
        public string StrPageSizes { get { return Resources.StrPageSizes; } }
        public string StrPagesMatchedXofY { get { return Resources.StrPagesMatchedXofY; } }
        public string StrPagesPanelPlusPage { get { return Resources.StrPagesPanelPlusPage; } }
        public string StrPagesPerColon { get { return Resources.StrPagesPerColon; } }
        public string StrPageStage { get { return Resources.StrPageStage; } }
        public string StrPageSuccess { get { return Resources.StrPageSuccess; } }
        public string StrPagesWereSkipped { get { return Resources.StrPagesWereSkipped; } }
        public string StrPagesWideBy { get { return Resources.StrPagesWideBy; } }
        public string StrPagesWithoutText { get { return Resources.StrPagesWithoutText; } }
        public string StrPageTab { get { return Resources.StrPageTab; } }
        public string StrPageTags { get { return Resources.StrPageTags; } }
        public string StrPageTransitionColon { get { return Resources.StrPageTransitionColon; } }
        public string StrPageUnsupportedShaderErrors { get { return Resources.StrPageUnsupportedShaderErrors; } }
        public string StrPageX { get { return Resources.StrPageX; } }
        /// <summary>
        /// StrPageXofY and StrPagesMatchedXofY are returned unmodified. No values are inserted, so
        /// a caller that shows them must supply its own arguments to whatever formatting it
        /// applies.
        /// </summary>
        public string StrPageXofY { get { return Resources.StrPageXofY; } }
        public string StrPaintFormat { get { return Resources.StrPaintFormat; } }
        public string StrPanel { get { return Resources.StrPanel; } }
        public string StrPaper { get { return Resources.StrPaper; } }
        public string StrPaperclip { get { return Resources.StrPaperclip; } }
        public string StrPaperColon { get { return Resources.StrPaperColon; } }
        public string StrPaperJam { get { return Resources.StrPaperJam; } }
        public string StrPaperMargins { get { return Resources.StrPaperMargins; } }
        public string StrPaperOut { get { return Resources.StrPaperOut; } }
        public string StrPaperPlacement { get { return Resources.StrPaperPlacement; } }
        public string StrPaperProblem { get { return Resources.StrPaperProblem; } }
        public string StrPaperSize { get { return Resources.StrPaperSize; } }
        public string StrPaperSizeAndOrientation { get { return Resources.StrPaperSizeAndOrientation; } }
        public string StrPaperSizeColon { get { return Resources.StrPaperSizeColon; } }
        public string StrParagraph { get { return Resources.StrParagraph; } }
        public string StrParenRecommended { get { return Resources.StrParenRecommended; } }
        public string StrParensOnePerCADFilename { get { return Resources.StrParensOnePerCADFilename; } }
        public string StrParensOnePerCADLayout { get { return Resources.StrParensOnePerCADLayout; } }
        public string StrParensOnePerFilename { get { return Resources.StrParensOnePerFilename; } }
        public string StrParensOnePerSheet { get { return Resources.StrParensOnePerSheet; } }
        public string StrParensSourceFolder { get { return Resources.StrParensSourceFolder; } }
        public string StrParentheses { get { return Resources.StrParentheses; } }
        public string StrParsing { get { return Resources.StrParsing; } }
        public string StrParsingSearchPathsForActions { get { return Resources.StrParsingSearchPathsForActions; } }
        public string StrPart { get { return Resources.StrPart; } }
        public string StrPartColon { get { return Resources.StrPartColon; } }
        public string StrPartFilter { get { return Resources.StrPartFilter; } }
        public string StrPartRenderMode { get { return Resources.StrPartRenderMode; } }
        public string StrPartsAssemblies { get { return Resources.StrPartsAssemblies; } }
        public string StrPassword { get { return Resources.StrPassword; } }
        public string StrPasswordColon { get { return Resources.StrPasswordColon; } }
        public string StrPasswordFailed { get { return Resources.StrPasswordFailed; } }
        public string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff { get { return Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff; } }
        public string StrPasswordNotLongEnough { get { return Resources.StrPasswordNotLongEnough; } }
        public string StrPasswordRequired { get { return Resources.StrPasswordRequired; } }
        public string StrPasswordRequiredToOpenPDF { get { return Resources.StrPasswordRequiredToOpenPDF; } }
        public string StrPasswordTimeoutColon { get { return Resources.StrPasswordTimeoutColon; } }
        public string StrPaste { get { return Resources.StrPaste; } }
        /// <summary>
        /// StrPastingDot3X breaks the alphabetical run of the surrounding members. Position in the
        /// class does not affect lookup, since each getter binds by name alone.
        /// </summary>
        public string StrPastingDot3X { get { return Resources.StrPastingDot3X; } }
        public string StrPasteFormatted { get { return Resources.StrPasteFormatted; } }
        public string StrPastExpirationDate { get { return Resources.StrPastExpirationDate; } }
        public string StrPastXDays { get { return Resources.StrPastXDays; } }
        public string StrPath { get { return Resources.StrPath; } }
        public string StrPathColon { get { return Resources.StrPathColon; } }
        public string StrPathMapping { get { return Resources.StrPathMapping; } }
        /// <summary>
        /// StrPATHPLACEHOLDER keeps the upper-case segment of its Resources counterpart. C# member
        /// names are case-sensitive, so the casing must stay identical on both sides.
        /// </summary>
        public string StrPATHPLACEHOLDER { get { return Resources.StrPATHPLACEHOLDER; } }
        public string StrPatterns { get { return Resources.StrPatterns; } }
        public string StrPause { get { return Resources.StrPause; } }
        public string StrPaused { get { return Resources.StrPaused; } }
        public string StrPC3FolderColon { get { return Resources.StrPC3FolderColon; } }
        /// <summary>
        /// The StrPDFA group, from here to StrPDFAImageRenderIntentInvalid, is made of plain
        /// pass-throughs. This code performs no validation of its own, and which message is shown
        /// is decided wherever these properties are read.
        /// </summary>
        public string StrPDFAAnnotationHasTransparency { get { return Resources.StrPDFAAnnotationHasTransparency; } }
        public string StrPDFAContainsFontEmbeddingRestrictions { get { return Resources.StrPDFAContainsFontEmbeddingRestrictions; } }
        public string StrPDFACouldNotEmbedFont { get { return Resources.StrPDFACouldNotEmbedFont; } }
        public string StrPDFACouldNotRepairFont { get { return Resources.StrPDFACouldNotRepairFont; } }
        public string StrPDFAErrorCanNotConvertRemoteDocs { get { return Resources.StrPDFAErrorCanNotConvertRemoteDocs; } }
        public string StrPDFAFontCannotCreateCharSet { get { return Resources.StrPDFAFontCannotCreateCharSet; } }
        public string StrPDFAFontCannotCreateCIDSet { get { return Resources.StrPDFAFontCannotCreateCIDSet; } }
        public string StrPDFAFontCannotCreateCIDToGIDMap { get { return Resources.StrPDFAFontCannotCreateCIDToGIDMap; } }
        public string StrPDFAFontCannotEmbedCID { get { return Resources.StrPDFAFontCannotEmbedCID; } }
        public string StrPDFAFontCannotEmbedNonstandardType1 { get { return Resources.StrPDFAFontCannotEmbedNonstandardType1; } }
        public string StrPDFAFontContainsNonCompliantEncoding { get { return Resources.StrPDFAFontContainsNonCompliantEncoding; } }
        public string StrPDFAFontCouldNotFindMatch { get { return Resources.StrPDFAFontCouldNotFindMatch; } }
        public string StrPDFAFontEmbedded { get { return Resources.StrPDFAFontEmbedded; } }
        public string StrPDFAFontMissingGlyphs { get { return Resources.StrPDFAFontMissingGlyphs; } }
        public string StrPDFAFontNotEmbedded { get { return Resources.StrPDFAFontNotEmbedded; } }
        public string StrPDFAFontValidateCharWidthsNoMatch { get { return Resources.StrPDFAFontValidateCharWidthsNoMatch; } }
        public string StrPDFAFontValidateEmbeddingRestrictions { get { return Resources.StrPDFAFontValidateEmbeddingRestrictions; } }
        public string StrPDFAFontValidateMissingCharSet { get { return Resources.StrPDFAFontValidateMissingCharSet; } }
        public string StrPDFAFontValidateMissingCIDSet { get { return Resources.StrPDFAFontValidateMissingCIDSet; } }
        public string StrPDFAFontValidateMissingCIDToGIDMap { get { return Resources.StrPDFAFontValidateMissingCIDToGIDMap; } }
        public string StrPDFAFontValidateMissingGlyphs { get { return Resources.StrPDFAFontValidateMissingGlyphs; } }
        public string StrPDFAFontValidateNoMatch { get { return Resources.StrPDFAFontValidateNoMatch; } }
        public string StrPDFAFontValidateNonCompliantEncoding { get { return Resources.StrPDFAFontValidateNonCompliantEncoding; } }
        public string StrPDFAFontValidateSymbolMultipleCMap { get { return Resources.StrPDFAFontValidateSymbolMultipleCMap; } }
        public string StrPDFAImageColorSpaceNotRGB { get { return Resources.StrPDFAImageColorSpaceNotRGB; } }
        public string StrPDFAImageColorSpaceNotRGBConverted { get { return Resources.StrPDFAImageColorSpaceNotRGBConverted; } }
        public string StrPDFAImageComponentBitDepthTooHigh { get { return Resources.StrPDFAImageComponentBitDepthTooHigh; } }
        public string StrPDFAImageHasSMask { get { return Resources.StrPDFAImageHasSMask; } }
        public string StrPDFAImageRenderIntentInvalid { get { return Resources.StrPDFAImageRenderIntentInvalid; } }
        /// <summary>
        /// StrPDFAndAllFilesFilter is read like every other entry, as a single string. Any
        /// splitting of its text into parts is left to the code that consumes it.
        /// </summary>
        public string StrPDFAndAllFilesFilter { get { return Resources.StrPDFAndAllFilesFilter; } }
        public string StrPDFANotAllowed { get { return Resources.StrPDFANotAllowed; } }
        public string StrPDFAOptions { get { return Resources.StrPDFAOptions; } }
        public string StrPDFAOutlineActionInvalid { get { return Resources.StrPDFAOutlineActionInvalid; } }
        public string StrPDFAOutlineActionRemoved { get { return Resources.StrPDFAOutlineActionRemoved; } }
        /// <summary>
        /// StrPDFArchive1A and StrPDFArchive1B are two independent lookups. Nothing here ties one
        /// to the other, so each must exist in Resources on its own.
        /// </summary>
        public string StrPDFArchive1A { get { return Resources.StrPDFArchive1A; } }
        /// <summary>
        /// StrPDFArchive1B ends this block. Because the getters share no state, members can be
        /// added, removed or reordered freely as long as each keeps a matching Resources entry.
        /// </summary>
        public string StrPDFArchive1B { get { return Resources.StrPDFArchive1B; } }
    }
}
