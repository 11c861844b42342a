/*
 * Exposes localized interface text through a sealed partial class whose properties each forward,
 * with no logic of their own, to the member of the same name on Properties.Translated.Resources. A
 * caller holds a Translated instance and reads a property, and the getter evaluates that resource
 * member on every read and returns its value unchanged. Nothing is stored, cached, formatted or
 * validated here. The class therefore holds no state and needs no call order or setup of its own,
 * and any change in what a resource member returns shows up on the next read.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Being expression-bodied, the property has no backing field, and each get reads
        /// Properties.Translated.Resources.StrHiddenDesc afresh. Whatever that member returns, null
        /// included, passes straight through, because the getter supplies no fallback text. Every
        /// property below follows this one-line pattern, and each wrapper name equals the resource
        /// name it reads. Renaming the wrapper alone breaks its callers, and renaming the resource
        /// member alone breaks this line.
        /// </summary>
        public string StrHiddenDesc => Properties.Translated.Resources.StrHiddenDesc;

        public string StrHiddenLineViews => Properties.Translated.Resources.StrHiddenLineViews;

        public string StrHiddenWireframe => Properties.Translated.Resources.StrHiddenWireframe;

        public string StrHide3DHoverToolbar => Properties.Translated.Resources.StrHide3DHoverToolbar;

        public string StrHideAfterDelay => Properties.Translated.Resources.StrHideAfterDelay;

        public string StrHideAnnotationsDuringDynamicFill => Properties.Translated.Resources.StrHideAnnotationsDuringDynamicFill;

        public string StrHideChildLayersWhenHidingParentLayers => Properties.Translated.Resources.StrHideChildLayersWhenHidingParentLayers;

        public string StrHideCropBoundaries => Properties.Translated.Resources.StrHideCropBoundaries;

        public string StrHideCrossSection => Properties.Translated.Resources.StrHideCrossSection;

        public string StrHideFiles => Properties.Translated.Resources.StrHideFiles;

        public string StrHideMarkup => Properties.Translated.Resources.StrHideMarkup;

        /// <summary>
        /// StrHideMarkup and StrHideMarkups differ only by a trailing s, and C# treats them as two
        /// unrelated members backed by two separate resource entries. Picking the wrong one still
        /// compiles and only shows up at run time as different text.
        /// </summary>
        public string StrHideMarkups => Properties.Translated.Resources.StrHideMarkups;

        public string StrHideMenuBar => Properties.Translated.Resources.StrHideMenuBar;

        public string StrHideObjects => Properties.Translated.Resources.StrHideObjects;

        public string StrHideRefworkPlanes => Properties.Translated.Resources.StrHideRefworkPlanes;

        public string StrHideScopeBoxes => Properties.Translated.Resources.StrHideScopeBoxes;

        public string StrHideSectionBox => Properties.Translated.Resources.StrHideSectionBox;

        public string StrHideStructure => Properties.Translated.Resources.StrHideStructure;

        public string StrHideToolbar => Properties.Translated.Resources.StrHideToolbar;

        /// <summary>
        /// StrHideToolbar and StrHideToolBars differ in both letter case and plural form. C#
        /// identifiers are case sensitive, so both coexist and each reads its own resource member.
        /// </summary>
        public string StrHideToolBars => Properties.Translated.Resources.StrHideToolBars;

        public string StrHideUnreferencedViewTags => Properties.Translated.Resources.StrHideUnreferencedViewTags;

        public string StrHideWindowControls => Properties.Translated.Resources.StrHideWindowControls;

        /// <summary>
        /// The digits are only part of the identifier. The getter does no numeric work and returns
        /// the stored text as it is.
        /// </summary>
        public string StrHigh10 => Properties.Translated.Resources.StrHigh10;

        public string StrHighlight => Properties.Translated.Resources.StrHighlight;

        public string StrHighlightChecked => Properties.Translated.Resources.StrHighlightChecked;

        public string StrHighlightColorColon => Properties.Translated.Resources.StrHighlightColorColon;

        public string StrHighlightOpacityColon => Properties.Translated.Resources.StrHighlightOpacityColon;

        public string StrHighlightProperties => Properties.Translated.Resources.StrHighlightProperties;

        public string StrHighlightUnderlineSquigglyStrikethrough => Properties.Translated.Resources.StrHighlightUnderlineSquigglyStrikethrough;

        public string StrHighlightViewports => Properties.Translated.Resources.StrHighlightViewports;

        public string StrHighResolution => Properties.Translated.Resources.StrHighResolution;

        /// <summary>
        /// The trailing 1 makes this a separate member from StrHighResolution, with its own
        /// resource entry. No code here relates the two, so editing one text leaves the other as it
        /// was.
        /// </summary>
        public string StrHighResolution1 => Properties.Translated.Resources.StrHighResolution1;

        public string StrHistogramBitmapSpace => Properties.Translated.Resources.StrHistogramBitmapSpace;

        public string StrHistory => Properties.Translated.Resources.StrHistory;

        /// <summary>
        /// The name is kept as it stands. The getter returns the resource text without parsing or
        /// interpreting it, so whatever a caller does with that content happens outside this class.
        /// </summary>
        public string StrHMMssTt => Properties.Translated.Resources.StrHMMssTt;

        public string StrHMMTt => Properties.Translated.Resources.StrHMMTt;

        public string StrHome => Properties.Translated.Resources.StrHome;

        public string StrHomePages => Properties.Translated.Resources.StrHomePages;

        public string StrHorizontalReverse => Properties.Translated.Resources.StrHorizontalReverse;

        public string StrHorizontalReversed => Properties.Translated.Resources.StrHorizontalReversed;

        public string StrHorizontalScalingColon => Properties.Translated.Resources.StrHorizontalScalingColon;

        public string StrHost => Properties.Translated.Resources.StrHost;

        public string StrHostColon => Properties.Translated.Resources.StrHostColon;

        public string StrHour => Properties.Translated.Resources.StrHour;

        public string StrHueColon => Properties.Translated.Resources.StrHueColon;

        public string StrHyperlinkChecked => Properties.Translated.Resources.StrHyperlinkChecked;

        public string StrHyperlinkColon => Properties.Translated.Resources.StrHyperlinkColon;

        /// <summary>
        /// StrHyperLinkNotValid and StrHyperLinkRemoved capitalize Link, while the neighbouring
        /// Hyperlink members do not. Lookup here goes by compiled member name, so a caller must
        /// match that casing exactly or the build fails.
        /// </summary>
        public string StrHyperLinkNotValid => Properties.Translated.Resources.StrHyperLinkNotValid;

        public string StrHyperlinkProperties => Properties.Translated.Resources.StrHyperlinkProperties;

        public string StrHyperLinkRemoved => Properties.Translated.Resources.StrHyperLinkRemoved;

        public string StrHyperlinks => Properties.Translated.Resources.StrHyperlinks;

        public string StrHyperlinksAsBookmarks => Properties.Translated.Resources.StrHyperlinksAsBookmarks;

        public string StrHyperlinksCreated => Properties.Translated.Resources.StrHyperlinksCreated;

        public string StrHyperlinksDeleted => Properties.Translated.Resources.StrHyperlinksDeleted;

        public string StrHyperlinksInWorkbook => Properties.Translated.Resources.StrHyperlinksInWorkbook;

        public string StrIAgreeSpecifiedPortionsOfThisDocument => Properties.Translated.Resources.StrIAgreeSpecifiedPortionsOfThisDocument;

        /// <summary>
        /// Each of these sentences comes as a pair, with and without a trailing 1, read from two
        /// distinct resource members. Which one a caller reads decides the text shown, since
        /// nothing here chooses between them or falls back from one to the other.
        /// </summary>
        public string StrIAgreeSpecifiedPortionsOfThisDocument1 => Properties.Translated.Resources.StrIAgreeSpecifiedPortionsOfThisDocument1;

        public string StrIAgreeTheTermsDefinedByThePlacementOfMySignature => Properties.Translated.Resources.StrIAgreeTheTermsDefinedByThePlacementOfMySignature;

        public string StrIAgreeTheTermsDefinedByThePlacementOfMySignature1 => Properties.Translated.Resources.StrIAgreeTheTermsDefinedByThePlacementOfMySignature1;

        public string StrIAmApprovingThisDocument => Properties.Translated.Resources.StrIAmApprovingThisDocument;

        public string StrIAmApprovingThisDocument1 => Properties.Translated.Resources.StrIAmApprovingThisDocument1;

        public string StrIAmTheAuthorOfThisDocument => Properties.Translated.Resources.StrIAmTheAuthorOfThisDocument;

        public string StrIAmTheAuthorOfThisDocument1 => Properties.Translated.Resources.StrIAmTheAuthorOfThisDocument1;

        public string StrIAttestTheAccuracyAndIntegrityOfThisDocument => Properties.Translated.Resources.StrIAttestTheAccuracyAndIntegrityOfThisDocument;

        public string StrIAttestTheAccuracyAndIntegrityOfThisDocument1 => Properties.Translated.Resources.StrIAttestTheAccuracyAndIntegrityOfThisDocument1;

        public string StrIconColon => Properties.Translated.Resources.StrIconColon;

        public string StrIconIsTooBig => Properties.Translated.Resources.StrIconIsTooBig;

        public string StrIconIsTooSmall => Properties.Translated.Resources.StrIconIsTooSmall;

        public string StrIdentity => Properties.Translated.Resources.StrIdentity;

        public string StrIFCConverter => Properties.Translated.Resources.StrIFCConverter;

        /// <summary>
        /// Long names are used word for word on both sides of the arrow. Shortening the wrapper
        /// means changing every caller, and shortening the resource member means changing this line
        /// as well.
        /// </summary>
        public string StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon => Properties.Translated.Resources.StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon;

        public string StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe => Properties.Translated.Resources.StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe;

        public string StrIgnore => Properties.Translated.Resources.StrIgnore;

        public string StrIgnoreAll => Properties.Translated.Resources.StrIgnoreAll;

        public string StrIgnoreOnce => Properties.Translated.Resources.StrIgnoreOnce;

        public string StrIgnoreSelectedParts => Properties.Translated.Resources.StrIgnoreSelectedParts;

        public string StrIgnoreTinyLineSegments => Properties.Translated.Resources.StrIgnoreTinyLineSegments;

        public string StrIHaveReviewedThisDocument => Properties.Translated.Resources.StrIHaveReviewedThisDocument;

        public string StrIHaveReviewedThisDocument1 => Properties.Translated.Resources.StrIHaveReviewedThisDocument1;

        public string StrIllustration => Properties.Translated.Resources.StrIllustration;

        public string StrImageAntiAliasing => Properties.Translated.Resources.StrImageAntiAliasing;

        public string StrImageBandLimitColon => Properties.Translated.Resources.StrImageBandLimitColon;

        public string StrImageBandSizeColon => Properties.Translated.Resources.StrImageBandSizeColon;

        public string StrImageColon => Properties.Translated.Resources.StrImageColon;

        public string StrImageCompression => Properties.Translated.Resources.StrImageCompression;

        public string StrImageDragDropBehaviorColon => Properties.Translated.Resources.StrImageDragDropBehaviorColon;

        /// <summary>
        /// The filter text comes back exactly as stored, and this getter neither splits nor checks
        /// it. If the stored text is malformed, the problem appears only where a caller uses it.
        /// </summary>
        public string StrImageEditOpenDialogFileFilter => Properties.Translated.Resources.StrImageEditOpenDialogFileFilter;

        public string StrImageFromFile => Properties.Translated.Resources.StrImageFromFile;

        public string StrImagePreprocessing => Properties.Translated.Resources.StrImagePreprocessing;

        public string StrImageProperties => Properties.Translated.Resources.StrImageProperties;

        public string StrImageResolution => Properties.Translated.Resources.StrImageResolution;

        public string StrImageResolutionColon => Properties.Translated.Resources.StrImageResolutionColon;

        public string StrImageResolutions => Properties.Translated.Resources.StrImageResolutions;

        public string StrImages => Properties.Translated.Resources.StrImages;

        /// <summary>
        /// Ellipsis variants such as StrImagesEllipsis are stored as their own entries rather than
        /// built by appending to StrImages. This class never concatenates, so the two texts can
        /// drift apart if only one of them is edited.
        /// </summary>
        public string StrImagesEllipsis => Properties.Translated.Resources.StrImagesEllipsis;

        public string StrImageImportColorspaceColon => Properties.Translated.Resources.StrImageImportColorspaceColon;

        public string StrImageImportResolutionColon => Properties.Translated.Resources.StrImageImportResolutionColon;

        public string StrImageVectorGrid => Properties.Translated.Resources.StrImageVectorGrid;

        public string StrImportAutoCADLineStylesEllipsis => Properties.Translated.Resources.StrImportAutoCADLineStylesEllipsis;

        public string StrImportAutoCADPatternEllipsis => Properties.Translated.Resources.StrImportAutoCADPatternEllipsis;

        public string StrImportComments => Properties.Translated.Resources.StrImportComments;

        public string StrImportEllipsis => Properties.Translated.Resources.StrImportEllipsis;

        public string StrImportFDF => Properties.Translated.Resources.StrImportFDF;

        public string StrImportFields => Properties.Translated.Resources.StrImportFields;

        public string StrImportIEFavorites => Properties.Translated.Resources.StrImportIEFavorites;

        public string StrImportLayer => Properties.Translated.Resources.StrImportLayer;

        public string StrImportLayerFromPage => Properties.Translated.Resources.StrImportLayerFromPage;

        public string StrImportOptions => Properties.Translated.Resources.StrImportOptions;

        public string StrImportStamp => Properties.Translated.Resources.StrImportStamp;

        public string StrImportTemplateFiles => Properties.Translated.Resources.StrImportTemplateFiles;

        public string StrImportUserDefinedColumns => Properties.Translated.Resources.StrImportUserDefinedColumns;

        /// <summary>
        /// StrIn is easy to confuse with StrInch and StrInches, but each is a separate member
        /// reading a separate resource entry, and nothing links their texts.
        /// </summary>
        public string StrIn => Properties.Translated.Resources.StrIn;

        public string StrInactive => Properties.Translated.Resources.StrInactive;

        public string StrInactiveSession => Properties.Translated.Resources.StrInactiveSession;

        public string StrInboundCount => Properties.Translated.Resources.StrInboundCount;

        public string StrInch => Properties.Translated.Resources.StrInch;

        /// <summary>
        /// Unlike its neighbours, this member starts with a lower-case s, and so does the resource
        /// member it reads. Because C# is case sensitive, a caller writing StrInches gets a compile
        /// error rather than this text.
        /// </summary>
        public string strInches => Properties.Translated.Resources.strInches;

        public string StrInches6 => Properties.Translated.Resources.StrInches6;

        public string StrInclude => Properties.Translated.Resources.StrInclude;

        public string StrIncludeAnnotations => Properties.Translated.Resources.StrIncludeAnnotations;

        public string StrIncludeAppearanceProperties => Properties.Translated.Resources.StrIncludeAppearanceProperties;

        public string StrIncludeAttendeesList => Properties.Translated.Resources.StrIncludeAttendeesList;

        public string StrIncludeBookmarks => Properties.Translated.Resources.StrIncludeBookmarks;

        public string StrIncludeCaptureMediaAddendum => Properties.Translated.Resources.StrIncludeCaptureMediaAddendum;

        /// <summary>
        /// Colon variants such as StrIncludeColon are separate resource members from their plain
        /// forms such as StrInclude. No punctuation is added here, so each form must exist on
        /// Properties.Translated.Resources for this class to compile.
        /// </summary>
        public string StrIncludeColon => Properties.Translated.Resources.StrIncludeColon;

        public string StrIncludeColumnHeaders => Properties.Translated.Resources.StrIncludeColumnHeaders;

        public string StrIncludeComments => Properties.Translated.Resources.StrIncludeComments;

        public string StrIncludeDate => Properties.Translated.Resources.StrIncludeDate;

        public string StrIncludeDependencies => Properties.Translated.Resources.StrIncludeDependencies;

        public string StrIncludeDocumentsList => Properties.Translated.Resources.StrIncludeDocumentsList;

        public string StrIncludeEmptyFields => Properties.Translated.Resources.StrIncludeEmptyFields;

        public string StrIncludeFileAttachments => Properties.Translated.Resources.StrIncludeFileAttachments;

        public string StrIncludeFileExtension => Properties.Translated.Resources.StrIncludeFileExtension;

        public string StrIncludeFilteredRecordItems => Properties.Translated.Resources.StrIncludeFilteredRecordItems;

        public string StrIncludeFlattenedMarkups => Properties.Translated.Resources.StrIncludeFlattenedMarkups;

        /// <summary>
        /// StrSnapOnManualAlignment sits among the Include members. Member order inside a class has
        /// no effect on lookup or behaviour, so it can be moved without any change at run time.
        /// </summary>
        public string StrSnapOnManualAlignment => Properties.Translated.Resources.StrSnapOnManualAlignment;

        public string StrIncludeHyperlinks => Properties.Translated.Resources.StrIncludeHyperlinks;

        public string StrIncludeIDColumns => Properties.Translated.Resources.StrIncludeIDColumns;

        public string StrIncludeIncrementalChanges => Properties.Translated.Resources.StrIncludeIncrementalChanges;

        public string StrIncludeInTotals => Properties.Translated.Resources.StrIncludeInTotals;

        public string StrIncludeMarkupQuantityColon => Properties.Translated.Resources.StrIncludeMarkupQuantityColon;

        public string StrIncludeMarkups => Properties.Translated.Resources.StrIncludeMarkups;

        public string StrIncludeMarkupsInSnapshots => Properties.Translated.Resources.StrIncludeMarkupsInSnapshots;

        public string StrIncludeMarkupsInSnapshotsFromSpaces => Properties.Translated.Resources.StrIncludeMarkupsInSnapshotsFromSpaces;

        public string StrIncludeMeasurementUnits => Properties.Translated.Resources.StrIncludeMeasurementUnits;

        public string StrIncludeModelSpace => Properties.Translated.Resources.StrIncludeModelSpace;

        public string StrIncludeNestedBookmarks => Properties.Translated.Resources.StrIncludeNestedBookmarks;

        public string StrIncludeNonTableContent => Properties.Translated.Resources.StrIncludeNonTableContent;

        public string StrIncludeOptionToHideLayer => Properties.Translated.Resources.StrIncludeOptionToHideLayer;

        public string StrIncludePageContent => Properties.Translated.Resources.StrIncludePageContent;

        public string StrIncludePageNumbers => Properties.Translated.Resources.StrIncludePageNumbers;

        public string StrIncludeSelected => Properties.Translated.Resources.StrIncludeSelected;

        public string StrIncludeSheetPrefix => Properties.Translated.Resources.StrIncludeSheetPrefix;

        public string StrIncludeSubfolders => Properties.Translated.Resources.StrIncludeSubfolders;

        /// <summary>
        /// StrIncludeSubFolders_1 differs from StrIncludeSubfolders in both case and suffix. The
        /// two compile side by side and read different resource members.
        /// </summary>
        public string StrIncludeSubFolders_1 => Properties.Translated.Resources.StrIncludeSubFolders_1;

        public string StrIncludeTextFromOCRedFiles => Properties.Translated.Resources.StrIncludeTextFromOCRedFiles;

        public string StrIncludeTotals => Properties.Translated.Resources.StrIncludeTotals;

        public string StrIncludeUnitsColon => Properties.Translated.Resources.StrIncludeUnitsColon;

        public string StrIncludeUpperCaseWords => Properties.Translated.Resources.StrIncludeUpperCaseWords;

        /// <summary>
        /// The text is returned raw, here and in StrInsertingPagesFromX. If it holds a placeholder
        /// for a count or a name, this getter fills nothing in. Any substitution, for example
        /// through string.Format, must be done by the caller and must match the placeholders in the
        /// stored text.
        /// </summary>
        public string StrIncludingXImages => Properties.Translated.Resources.StrIncludingXImages;

        public string StrIncorrectPassword => Properties.Translated.Resources.StrIncorrectPassword;

        public string StrIncreaseIconSize => Properties.Translated.Resources.StrIncreaseIconSize;

        public string StrIncreaseThumbnailSize => Properties.Translated.Resources.StrIncreaseThumbnailSize;

        public string StrIncrementColon => Properties.Translated.Resources.StrIncrementColon;

        public string StrIndependentUnits => Properties.Translated.Resources.StrIndependentUnits;

        public string StrIndex => Properties.Translated.Resources.StrIndex;

        public string StrIndexStyle => Properties.Translated.Resources.StrIndexStyle;

        public string StrInherit => Properties.Translated.Resources.StrInherit;

        public string StrInheritDesc => Properties.Translated.Resources.StrInheritDesc;

        public string StrInheritZoom => Properties.Translated.Resources.StrInheritZoom;

        public string StrInitializeCustomColumns => Properties.Translated.Resources.StrInitializeCustomColumns;

        public string StrInitializeCustomStatus => Properties.Translated.Resources.StrInitializeCustomStatus;

        public string StrInitializing => Properties.Translated.Resources.StrInitializing;

        public string StrInlineImageColorIssues => Properties.Translated.Resources.StrInlineImageColorIssues;

        public string StrInlineImageInterpolationIssues => Properties.Translated.Resources.StrInlineImageInterpolationIssues;

        public string StrInProgress => Properties.Translated.Resources.StrInProgress;

        public string StrInputFolderLocation => Properties.Translated.Resources.StrInputFolderLocation;

        public string StrInputFolderLocationEllipsis => Properties.Translated.Resources.StrInputFolderLocationEllipsis;

        public string StrInputForm => Properties.Translated.Resources.StrInputForm;

        public string StrInputTextColon => Properties.Translated.Resources.StrInputTextColon;

        /// <summary>
        /// Reading the same property twice evaluates the resource member twice. For text needed
        /// repeatedly in a loop, a caller can keep the returned string in a local, since nothing
        /// here caches it.
        /// </summary>
        public string StrInsert => Properties.Translated.Resources.StrInsert;

        public string StrInsert3DPDFPage => Properties.Translated.Resources.StrInsert3DPDFPage;

        public string StrInsertBlankPage => Properties.Translated.Resources.StrInsertBlankPage;

        public string StrInsertColon => Properties.Translated.Resources.StrInsertColon;

        public string StrInsertedTextProperties => Properties.Translated.Resources.StrInsertedTextProperties;

        public string StrInsertFiles => Properties.Translated.Resources.StrInsertFiles;

        public string StrInsertingPages => Properties.Translated.Resources.StrInsertingPages;

        public string StrInsertingPagesFromX => Properties.Translated.Resources.StrInsertingPagesFromX;

        public string StrInsertLayeredPage => Properties.Translated.Resources.StrInsertLayeredPage;

        public string StrInsertNew => Properties.Translated.Resources.StrInsertNew;

        public string StrInsertPageBreakPer => Properties.Translated.Resources.StrInsertPageBreakPer;

        public string StrInsertPages => Properties.Translated.Resources.StrInsertPages;

        public string StrInsertPagesFromScanner => Properties.Translated.Resources.StrInsertPagesFromScanner;

        public string StrInsertReorderDeletePages => Properties.Translated.Resources.StrInsertReorderDeletePages;

        /// <summary>
        /// This is the second member of a numbered pair, next to StrInsertReorderDeletePages. Both
        /// are live, independent properties, and a caller has to pick the one whose stored text it
        /// wants.
        /// </summary>
        public string StrInsertReorderDeletePages1 => Properties.Translated.Resources.StrInsertReorderDeletePages1;

        /// <summary>
        /// This is the last member in this part of the class. A new entry can go anywhere inside
        /// the class body, provided its name is not used in another part of Translated and a
        /// matching member exists on Properties.Translated.Resources.
        /// </summary>
        public string StrInsertRevisedPagesAfterCurrentPages => Properties.Translated.Resources.StrInsertRevisedPagesAfterCurrentPages;
    }
}
