/*
 * Exposes localized text as read-only instance properties of the partial class Translated, and
 * each property forwards to the member of the same name on Properties.Translated.Resources.
 * Nothing is stored or cached here: every read goes back to that resource member, so callers
 * always see whatever it returns at the moment of access. The properties are independent of each
 * other, none calls another, and they can be read in any order. Because the class is partial,
 * these properties merge with the other parts of Translated into one type.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Each property name matches its resource member name exactly, and the getter has no logic
        /// beyond that lookup. When adding or renaming an entry, the member it names must exist on
        /// Properties.Translated.Resources, or the code will not compile. Because the class is
        /// partial, a property name used here must not be declared again in any other part of
        /// Translated, or the merged type will not compile.
        /// </summary>
        public string StrCollapse { get { return Properties.Translated.Resources.StrCollapse; } }
        public string StrCollapseAll { get { return Properties.Translated.Resources.StrCollapseAll; } }
        public string StrCollate { get { return Properties.Translated.Resources.StrCollate; } }
        public string StrColor { get { return Properties.Translated.Resources.StrColor; } }
        public string StrColor8Bit { get { return Properties.Translated.Resources.StrColor8Bit; } }
        public string StrColorBurn1 { get { return Properties.Translated.Resources.StrColorBurn1; } }
        /// <summary>
        /// StrColorColon and StrColor read two separate resource members, so they are two
        /// independent values. Editing the text behind one leaves the other unchanged. The same
        /// holds for every pair here that differs only by a suffix such as Colon, Ellipsis or Amp.
        /// </summary>
        public string StrColorColon { get { return Properties.Translated.Resources.StrColorColon; } }
        public string StrColorDodge1 { get { return Properties.Translated.Resources.StrColorDodge1; } }
        public string StrColorGrayScale { get { return Properties.Translated.Resources.StrColorGrayScale; } }
        public string StrColorize { get { return Properties.Translated.Resources.StrColorize; } }
        public string StrColorProcessing { get { return Properties.Translated.Resources.StrColorProcessing; } }
        /// <summary>
        /// StrColorProcessing and StrColorProcessing1 are distinct keys that map to distinct
        /// resource members, and the trailing digit is part of the name on both sides. The same
        /// pattern recurs with StrContent and StrContent1, StrCorrectSkew and StrCorrectSkew1, and
        /// StrCount and StrCount1. In each pair, renaming or removing one property leaves its
        /// partner untouched.
        /// </summary>
        public string StrColorProcessing1 { get { return Properties.Translated.Resources.StrColorProcessing1; } }
        public string StrColors { get { return Properties.Translated.Resources.StrColors; } }
        public string StrColorsColon { get { return Properties.Translated.Resources.StrColorsColon; } }
        public string StrColorSensitivityColon { get { return Properties.Translated.Resources.StrColorSensitivityColon; } }
        public string StrColorSettings { get { return Properties.Translated.Resources.StrColorSettings; } }
        public string StrColorspaceColon { get { return Properties.Translated.Resources.StrColorspaceColon; } }
        public string StrColorspaces { get { return Properties.Translated.Resources.StrColorspaces; } }
        public string StrColorsVectorSpace { get { return Properties.Translated.Resources.StrColorsVectorSpace; } }
        public string StrColumnDate { get { return Properties.Translated.Resources.StrColumnDate; } }
        public string StrColumnDisplayOrder { get { return Properties.Translated.Resources.StrColumnDisplayOrder; } }
        public string StrColumnFilename { get { return Properties.Translated.Resources.StrColumnFilename; } }
        public string StrColumnPath { get { return Properties.Translated.Resources.StrColumnPath; } }
        public string StrColumns { get { return Properties.Translated.Resources.StrColumns; } }
        public string StrColumnTemplate { get { return Properties.Translated.Resources.StrColumnTemplate; } }
        public string StrComb { get { return Properties.Translated.Resources.StrComb; } }
        public string StrCombineAdjacentImages { get { return Properties.Translated.Resources.StrCombineAdjacentImages; } }
        public string StrCombineFilesReport { get { return Properties.Translated.Resources.StrCombineFilesReport; } }
        public string StrCombineIdenticalIndexedColorspaces { get { return Properties.Translated.Resources.StrCombineIdenticalIndexedColorspaces; } }
        public string StrCombinePDFFiles { get { return Properties.Translated.Resources.StrCombinePDFFiles; } }
        public string StrCombineTables { get { return Properties.Translated.Resources.StrCombineTables; } }
        public string StrCombiningColorspaces { get { return Properties.Translated.Resources.StrCombiningColorspaces; } }
        public string StrComboBox { get { return Properties.Translated.Resources.StrComboBox; } }
        public string StrCombOf { get { return Properties.Translated.Resources.StrCombOf; } }
        public string StrComma { get { return Properties.Translated.Resources.StrComma; } }
        public string StrCommand { get { return Properties.Translated.Resources.StrCommand; } }
        public string StrCommandBar { get { return Properties.Translated.Resources.StrCommandBar; } }
        public string StrCommandLineOptionsEllipsis { get { return Properties.Translated.Resources.StrCommandLineOptionsEllipsis; } }
        public string StrCommandsColon { get { return Properties.Translated.Resources.StrCommandsColon; } }
        public string StrComment { get { return Properties.Translated.Resources.StrComment; } }
        public string StrCommentColon { get { return Properties.Translated.Resources.StrCommentColon; } }
        public string StrComments { get { return Properties.Translated.Resources.StrComments; } }
        public string StrCommentsColon { get { return Properties.Translated.Resources.StrCommentsColon; } }
        public string StrCommitChangesAfterRunningScript { get { return Properties.Translated.Resources.StrCommitChangesAfterRunningScript; } }
        public string StrCommitSelectedValueImmediately { get { return Properties.Translated.Resources.StrCommitSelectedValueImmediately; } }
        /// <summary>
        /// C# member names are case-sensitive, so StrCOMPANY and StrCompanyColon are unrelated
        /// members. The exact capitalisation must be copied from the resource member, because a
        /// property with different casing would refer to a different, possibly missing, member.
        /// </summary>
        public string StrCOMPANY { get { return Properties.Translated.Resources.StrCOMPANY; } }
        public string StrCompanyColon { get { return Properties.Translated.Resources.StrCompanyColon; } }
        public string StrCompare { get { return Properties.Translated.Resources.StrCompare; } }
        public string StrCompareAborted { get { return Properties.Translated.Resources.StrCompareAborted; } }
        public string StrCompareCANCELLED { get { return Properties.Translated.Resources.StrCompareCANCELLED; } }
        public string StrCompareComparisonDocument { get { return Properties.Translated.Resources.StrCompareComparisonDocument; } }
        public string StrCompareConfigPrintedDifferent { get { return Properties.Translated.Resources.StrCompareConfigPrintedDifferent; } }
        public string StrCompareConfigPrintedSame { get { return Properties.Translated.Resources.StrCompareConfigPrintedSame; } }
        public string StrCompareConfigScanned { get { return Properties.Translated.Resources.StrCompareConfigScanned; } }
        public string StrCompareDifferencesFound { get { return Properties.Translated.Resources.StrCompareDifferencesFound; } }
        public string StrCompareDifferencesIdentified { get { return Properties.Translated.Resources.StrCompareDifferencesIdentified; } }
        public string StrCompareDocumentA { get { return Properties.Translated.Resources.StrCompareDocumentA; } }
        public string StrCompareDocumentB { get { return Properties.Translated.Resources.StrCompareDocumentB; } }
        public string StrCompareDocuments { get { return Properties.Translated.Resources.StrCompareDocuments; } }
        public string StrComparedPagesColon { get { return Properties.Translated.Resources.StrComparedPagesColon; } }
        public string StrComparedPagesFormat { get { return Properties.Translated.Resources.StrComparedPagesFormat; } }
        public string StrCompareFAILED { get { return Properties.Translated.Resources.StrCompareFAILED; } }
        public string StrComparePagesA { get { return Properties.Translated.Resources.StrComparePagesA; } }
        public string StrComparePagesB { get { return Properties.Translated.Resources.StrComparePagesB; } }
        public string StrComparePath { get { return Properties.Translated.Resources.StrComparePath; } }
        public string StrComparePathA { get { return Properties.Translated.Resources.StrComparePathA; } }
        public string StrComparePathB { get { return Properties.Translated.Resources.StrComparePathB; } }
        public string StrCompareReportTitle { get { return Properties.Translated.Resources.StrCompareReportTitle; } }
        public string StrCompareTotalDifferencesIdentified { get { return Properties.Translated.Resources.StrCompareTotalDifferencesIdentified; } }
        public string StrComparingDocuments { get { return Properties.Translated.Resources.StrComparingDocuments; } }
        public string StrComparisonColon { get { return Properties.Translated.Resources.StrComparisonColon; } }
        public string StrComparisonTypeColon { get { return Properties.Translated.Resources.StrComparisonTypeColon; } }
        public string StrComponentsColon { get { return Properties.Translated.Resources.StrComponentsColon; } }
        public string StrCompressAllStreams { get { return Properties.Translated.Resources.StrCompressAllStreams; } }
        public string StrCompressedSizeColon { get { return Properties.Translated.Resources.StrCompressedSizeColon; } }
        public string StrCompressingUncompressedStreams { get { return Properties.Translated.Resources.StrCompressingUncompressedStreams; } }
        public string StrCompression { get { return Properties.Translated.Resources.StrCompression; } }
        public string StrComputer { get { return Properties.Translated.Resources.StrComputer; } }
        public string StrConfigEllipsis { get { return Properties.Translated.Resources.StrConfigEllipsis; } }
        public string StrConfigurationColon { get { return Properties.Translated.Resources.StrConfigurationColon; } }
        public string StrConfigurationSpecific { get { return Properties.Translated.Resources.StrConfigurationSpecific; } }
        public string StrConfigure { get { return Properties.Translated.Resources.StrConfigure; } }
        public string StrConfigureAmp { get { return Properties.Translated.Resources.StrConfigureAmp; } }
        public string StrConfigureEllipsis { get { return Properties.Translated.Resources.StrConfigureEllipsis; } }
        public string StrConfigureJob { get { return Properties.Translated.Resources.StrConfigureJob; } }
        public string StrConfiguringForFullScreen { get { return Properties.Translated.Resources.StrConfiguringForFullScreen; } }
        public string StrConfirmClear { get { return Properties.Translated.Resources.StrConfirmClear; } }
        public string StrConfirmColon { get { return Properties.Translated.Resources.StrConfirmColon; } }
        public string StrConfirmDelete { get { return Properties.Translated.Resources.StrConfirmDelete; } }
        public string StrConfirmDiscardChanges { get { return Properties.Translated.Resources.StrConfirmDiscardChanges; } }
        public string StrConfirmEditOffline { get { return Properties.Translated.Resources.StrConfirmEditOffline; } }
        public string StrConfirmPasswordColon { get { return Properties.Translated.Resources.StrConfirmPasswordColon; } }
        public string StrConfirmPermissionUpgrade { get { return Properties.Translated.Resources.StrConfirmPermissionUpgrade; } }
        public string StrConfirmProjectPermissionUpgrade { get { return Properties.Translated.Resources.StrConfirmProjectPermissionUpgrade; } }
        public string StrConnectingToStudio { get { return Properties.Translated.Resources.StrConnectingToStudio; } }
        public string StrConnectionLost { get { return Properties.Translated.Resources.StrConnectionLost; } }
        public string StrConnectionTimedOut { get { return Properties.Translated.Resources.StrConnectionTimedOut; } }
        public string StrConstants { get { return Properties.Translated.Resources.StrConstants; } }
        public string StrConstruction { get { return Properties.Translated.Resources.StrConstruction; } }
        public string StrContactInfo { get { return Properties.Translated.Resources.StrContactInfo; } }
        public string StrContactInfoColon { get { return Properties.Translated.Resources.StrContactInfoColon; } }
        public string StrContactInformation { get { return Properties.Translated.Resources.StrContactInformation; } }
        public string StrContent { get { return Properties.Translated.Resources.StrContent; } }
        public string StrContent1 { get { return Properties.Translated.Resources.StrContent1; } }
        public string StrContentsAsBookmarks { get { return Properties.Translated.Resources.StrContentsAsBookmarks; } }
        public string StrContentTypeColon { get { return Properties.Translated.Resources.StrContentTypeColon; } }
        public string StrContinue { get { return Properties.Translated.Resources.StrContinue; } }
        public string StrContinueAnyway { get { return Properties.Translated.Resources.StrContinueAnyway; } }
        public string StrContinuous { get { return Properties.Translated.Resources.StrContinuous; } }
        public string StrContinuousDisplayColon { get { return Properties.Translated.Resources.StrContinuousDisplayColon; } }
        public string StrContinuousFacing { get { return Properties.Translated.Resources.StrContinuousFacing; } }
        public string StrContinuousModeColon { get { return Properties.Translated.Resources.StrContinuousModeColon; } }
        public string StrContinuousSideBySide { get { return Properties.Translated.Resources.StrContinuousSideBySide; } }
        public string StrConversionError { get { return Properties.Translated.Resources.StrConversionError; } }
        public string StrConversionErrorMessage { get { return Properties.Translated.Resources.StrConversionErrorMessage; } }
        public string StrConvertBatch { get { return Properties.Translated.Resources.StrConvertBatch; } }
        public string StrConvertCurrentFiles { get { return Properties.Translated.Resources.StrConvertCurrentFiles; } }
        public string StrConvertDatesToCanonicalForm { get { return Properties.Translated.Resources.StrConvertDatesToCanonicalForm; } }
        public string StrConvertDrawingViewsHighQuality { get { return Properties.Translated.Resources.StrConvertDrawingViewsHighQuality; } }
        public string StrConvertImageToPDF { get { return Properties.Translated.Resources.StrConvertImageToPDF; } }
        public string StrConverting { get { return Properties.Translated.Resources.StrConverting; } }
        public string StrConvertingImages { get { return Properties.Translated.Resources.StrConvertingImages; } }
        public string StrConvertingU3D2PDF { get { return Properties.Translated.Resources.StrConvertingU3D2PDF; } }
        public string StrConvertPointMsg { get { return Properties.Translated.Resources.StrConvertPointMsg; } }
        public string StrConvertSelected { get { return Properties.Translated.Resources.StrConvertSelected; } }
        public string StrConvertSelection { get { return Properties.Translated.Resources.StrConvertSelection; } }
        public string StrConvertSelectionEllipsis { get { return Properties.Translated.Resources.StrConvertSelectionEllipsis; } }
        public string StrConvertTo { get { return Properties.Translated.Resources.StrConvertTo; } }
        public string StrCopiesColon { get { return Properties.Translated.Resources.StrCopiesColon; } }
        public string StrCopy { get { return Properties.Translated.Resources.StrCopy; } }
        /// <summary>
        /// StrMultiply and StrMultiplyEllipses sit among the Copy entries, which breaks the
        /// otherwise alphabetical order of the list. Their position has no effect on lookup, so a
        /// search for them by position in the list will not find them.
        /// </summary>
        public string StrMultiply { get { return Properties.Translated.Resources.StrMultiply; } }
        public string StrMultiplyEllipses { get { return Properties.Translated.Resources.StrMultiplyEllipses; } }
        public string StrCopyAmp { get { return Properties.Translated.Resources.StrCopyAmp; } }
        public string StrCopyAsImage { get { return Properties.Translated.Resources.StrCopyAsImage; } }
        public string StrCopyImage { get { return Properties.Translated.Resources.StrCopyImage; } }
        public string StrCopyingContent { get { return Properties.Translated.Resources.StrCopyingContent; } }
        public string StrCopyingDot3X { get { return Properties.Translated.Resources.StrCopyingDot3X; } }
        public string StrCopyingOrExtractingContentColon { get { return Properties.Translated.Resources.StrCopyingOrExtractingContentColon; } }
        public string StrCopyInkForCompatibilityWithOtherTabletPCApplications { get { return Properties.Translated.Resources.StrCopyInkForCompatibilityWithOtherTabletPCApplications; } }
        public string StrCopyInvitation { get { return Properties.Translated.Resources.StrCopyInvitation; } }
        public string StrCopyLinkLocation { get { return Properties.Translated.Resources.StrCopyLinkLocation; } }
        public string StrCopyLinkToShare { get { return Properties.Translated.Resources.StrCopyLinkToShare; } }
        public string StrCopyMarkupsAndStampQuestion { get { return Properties.Translated.Resources.StrCopyMarkupsAndStampQuestion; } }
        public string StrCopyMarkupsFromCurrentPagesRevisedPages { get { return Properties.Translated.Resources.StrCopyMarkupsFromCurrentPagesRevisedPages; } }
        public string StrCopyMarkupsFromPreviousToCurrent { get { return Properties.Translated.Resources.StrCopyMarkupsFromPreviousToCurrent; } }
        public string StrCopyMarkupsNewlyAddedRevisions { get { return Properties.Translated.Resources.StrCopyMarkupsNewlyAddedRevisions; } }
        public string StrCopyMarkupsTitle { get { return Properties.Translated.Resources.StrCopyMarkupsTitle; } }
        public string StrCopyMarkupsToNewRevisionsQuestion { get { return Properties.Translated.Resources.StrCopyMarkupsToNewRevisionsQuestion; } }
        public string StrCopyMessage { get { return Properties.Translated.Resources.StrCopyMessage; } }
        public string StrCopyPageToSnapshot { get { return Properties.Translated.Resources.StrCopyPageToSnapshot; } }
        public string StrCopyPath { get { return Properties.Translated.Resources.StrCopyPath; } }
        public string StrCopyProjectID { get { return Properties.Translated.Resources.StrCopyProjectID; } }
        public string StrCopyrightInfoUrlColon { get { return Properties.Translated.Resources.StrCopyrightInfoUrlColon; } }
        public string StrCopyrightNoticeColon { get { return Properties.Translated.Resources.StrCopyrightNoticeColon; } }
        public string StrCopyrightStatusColon { get { return Properties.Translated.Resources.StrCopyrightStatusColon; } }
        public string StrCopySelectedTextIntoTextMarkups { get { return Properties.Translated.Resources.StrCopySelectedTextIntoTextMarkups; } }
        public string StrCopySessionID { get { return Properties.Translated.Resources.StrCopySessionID; } }
        public string StrCopySessionInvite { get { return Properties.Translated.Resources.StrCopySessionInvite; } }
        public string StrCopyText { get { return Properties.Translated.Resources.StrCopyText; } }
        public string StrCopyToClipboard { get { return Properties.Translated.Resources.StrCopyToClipboard; } }
        public string StrCorrectSkew { get { return Properties.Translated.Resources.StrCorrectSkew; } }
        public string StrCorrectSkew1 { get { return Properties.Translated.Resources.StrCorrectSkew1; } }
        public string StrCorruptLockFile { get { return Properties.Translated.Resources.StrCorruptLockFile; } }
        public string StrCouldNotCreateDefaultBPX { get { return Properties.Translated.Resources.StrCouldNotCreateDefaultBPX; } }
        public string StrCouldNotCreateProfileMoWritePermission { get { return Properties.Translated.Resources.StrCouldNotCreateProfileMoWritePermission; } }
        public string StrCouldNotDeleteDocumentPermissionDenied { get { return Properties.Translated.Resources.StrCouldNotDeleteDocumentPermissionDenied; } }
        public string StrCouldNotExportRedactionCodeSetTo { get { return Properties.Translated.Resources.StrCouldNotExportRedactionCodeSetTo; } }
        public string StrCouldNotFind { get { return Properties.Translated.Resources.StrCouldNotFind; } }
        public string StrCouldNotFindHatchSet { get { return Properties.Translated.Resources.StrCouldNotFindHatchSet; } }
        public string StrCouldNotFindLineStyleSet { get { return Properties.Translated.Resources.StrCouldNotFindLineStyleSet; } }
        public string StrCouldNotFindPath { get { return Properties.Translated.Resources.StrCouldNotFindPath; } }
        public string StrCouldNotFindProfile { get { return Properties.Translated.Resources.StrCouldNotFindProfile; } }
        public string StrCouldNotFindProfilePath { get { return Properties.Translated.Resources.StrCouldNotFindProfilePath; } }
        public string StrCouldNotFindToolSet { get { return Properties.Translated.Resources.StrCouldNotFindToolSet; } }
        public string StrCouldNotLoadToolSet { get { return Properties.Translated.Resources.StrCouldNotLoadToolSet; } }
        public string StrCouldNotSave { get { return Properties.Translated.Resources.StrCouldNotSave; } }
        public string StrCouldNotSaveFile { get { return Properties.Translated.Resources.StrCouldNotSaveFile; } }
        public string StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists { get { return Properties.Translated.Resources.StrCouldNotSelectSearchResultsBecauseThePageNoLongerExists; } }
        public string StrCouldntReachServer { get { return Properties.Translated.Resources.StrCouldntReachServer; } }
        public string StrCount { get { return Properties.Translated.Resources.StrCount; } }
        public string StrCount1 { get { return Properties.Translated.Resources.StrCount1; } }
        public string StrCountAtDPI { get { return Properties.Translated.Resources.StrCountAtDPI; } }
        public string StrCountNoun { get { return Properties.Translated.Resources.StrCountNoun; } }
        public string StrCounterclockwise90Degrees { get { return Properties.Translated.Resources.StrCounterclockwise90Degrees; } }
        public string StrCountMeasurementProperties { get { return Properties.Translated.Resources.StrCountMeasurementProperties; } }
        /// <summary>
        /// The StrCountryName entries carry two-letter suffixes and resolve exactly like the rest,
        /// one resource member per property. This part covers the suffixes from AD through BB,
        /// which matches the range named in the file name. The suffix is used only as part of the
        /// member name and is not interpreted anywhere in this code.
        /// </summary>
        public string StrCountryNameAD { get { return Properties.Translated.Resources.StrCountryNameAD; } }
        public string StrCountryNameAE { get { return Properties.Translated.Resources.StrCountryNameAE; } }
        public string StrCountryNameAF { get { return Properties.Translated.Resources.StrCountryNameAF; } }
        public string StrCountryNameAG { get { return Properties.Translated.Resources.StrCountryNameAG; } }
        public string StrCountryNameAI { get { return Properties.Translated.Resources.StrCountryNameAI; } }
        public string StrCountryNameAL { get { return Properties.Translated.Resources.StrCountryNameAL; } }
        public string StrCountryNameAM { get { return Properties.Translated.Resources.StrCountryNameAM; } }
        public string StrCountryNameAO { get { return Properties.Translated.Resources.StrCountryNameAO; } }
        public string StrCountryNameAQ { get { return Properties.Translated.Resources.StrCountryNameAQ; } }
        public string StrCountryNameAR { get { return Properties.Translated.Resources.StrCountryNameAR; } }
        public string StrCountryNameAS { get { return Properties.Translated.Resources.StrCountryNameAS; } }
        public string StrCountryNameAT { get { return Properties.Translated.Resources.StrCountryNameAT; } }
        public string StrCountryNameAU { get { return Properties.Translated.Resources.StrCountryNameAU; } }
        public string StrCountryNameAW { get { return Properties.Translated.Resources.StrCountryNameAW; } }
        public string StrCountryNameAX { get { return Properties.Translated.Resources.StrCountryNameAX; } }
        public string StrCountryNameAZ { get { return Properties.Translated.Resources.StrCountryNameAZ; } }
        public string StrCountryNameBA { get { return Properties.Translated.Resources.StrCountryNameBA; } }
        /// <summary>
        /// StrCountryNameBB is the last property declared in this part of Translated.
        /// </summary>
        public string StrCountryNameBB { get { return Properties.Translated.Resources.StrCountryNameBB; } }
    }
}
