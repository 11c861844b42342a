/*
 * Exposes string resources as get-only instance properties of CoreLocBind, each returning the
 * Resources member of the identical name from Mirilix.Core.Localization.Properties. The
 * declaration here holds only these pass-through getters, with no fields, constructors or other
 * logic. Control goes from a caller's property read straight to Resources on every access, so
 * nothing is cached or shared, and any instance yields the same text as any other. No call order
 * is needed; the one rule to keep is that each property name, including letter case and numeric or
 * underscore suffixes, matches its Resources member exactly.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization 
{
    public partial class CoreLocBind 
    {
        /// <summary>
        /// The getter runs each time the property is read and returns
        /// Resources.StrHeaderFooterFileDataCreationDate at that moment; with no backing field
        /// holding the text, a value that Resources reports differently later is seen on the next
        /// read rather than frozen at first use.
        /// </summary>
        public string StrHeaderFooterFileDataCreationDate 
        {
            get { return Resources.StrHeaderFooterFileDataCreationDate; }
        }

        /// <summary>
        /// The property name and the Resources member name are identical, here
        /// StrHeaderFooterFileDataFileName on both sides; a caller that locates the text by
        /// property name, such as a binding path, depends on that name, while the compiler checks
        /// only the Resources side.
        /// </summary>
        public string StrHeaderFooterFileDataFileName 
        {
            get { return Resources.StrHeaderFooterFileDataFileName; }
        }

        public string StrHeaderFooterFileDataModDate 
        {
            get { return Resources.StrHeaderFooterFileDataModDate; }
        }

        /// <summary>
        /// All these getters return string, so pointing one at a neighbouring Resources member, for
        /// example StrHeaderFooterFileDataPath instead of StrHeaderFooterFileDataPageLabel, still
        /// compiles and silently returns the wrong text; when editing a line, compare both names.
        /// </summary>
        public string StrHeaderFooterFileDataPageLabel 
        {
            get { return Resources.StrHeaderFooterFileDataPageLabel; }
        }

        public string StrHeaderFooterFileDataPath 
        {
            get { return Resources.StrHeaderFooterFileDataPath; }
        }

        public string StrHeaderFooterFileDataUserName 
        {
            get { return Resources.StrHeaderFooterFileDataUserName; }
        }

        /// <summary>
        /// The four page-number entries starting here differ only by their suffixes 1ofn, 1slashn,
        /// Page1 and Page1ofn, each part of the name on both sides; the getter returns the text as
        /// stored and substitutes no page numbers itself.
        /// </summary>
        public string StrHeaderFooterPageNumberFormat1ofn 
        {
            get { return Resources.StrHeaderFooterPageNumberFormat1ofn; }
        }

        public string StrHeaderFooterPageNumberFormat1slashn 
        {
            get { return Resources.StrHeaderFooterPageNumberFormat1slashn; }
        }

        public string StrHeaderFooterPageNumberFormatPage1 
        {
            get { return Resources.StrHeaderFooterPageNumberFormatPage1; }
        }

        public string StrHeaderFooterPageNumberFormatPage1ofn 
        {
            get { return Resources.StrHeaderFooterPageNumberFormatPage1ofn; }
        }

        /// <summary>
        /// Order in this file has no effect on behaviour because properties are resolved by name,
        /// so a new entry can go in its rough alphabetical slot, as this one sits between the
        /// StrHeaderFooter entries and StrHeaderLeft, without touching anything else.
        /// </summary>
        public string StrHeaderInitialize 
        {
            get { return Resources.StrHeaderInitialize; }
        }

        public string StrHeaderLeft 
        {
            get { return Resources.StrHeaderLeft; }
        }

        public string StrHeadersAndFooters 
        {
            get { return Resources.StrHeadersAndFooters; }
        }

        /// <summary>
        /// The trailing 1 makes this a separate member from StrHeadersAndFooters; dropping the
        /// digit on the Resources side would return the other entry's text with no compile error,
        /// while dropping it on the property side collides with StrHeadersAndFooters and does not
        /// compile.
        /// </summary>
        public string StrHeadersAndFooters1 
        {
            get { return Resources.StrHeadersAndFooters1; }
        }

        public string StrHeadersAndFootersColon 
        {
            get { return Resources.StrHeadersAndFootersColon; }
        }

        public string StrHeadingAndSubheader 
        {
            get { return Resources.StrHeadingAndSubheader; }
        }

        public string StrHeadingsColon 
        {
            get { return Resources.StrHeadingsColon; }
        }

        public string StrHeadlamp 
        {
            get { return Resources.StrHeadlamp; }
        }

        /// <summary>
        /// StrHeidi and StrHeidiDriverColon are separate keys; the second is read from its own
        /// Resources member and is not built from the first, so changing one resource text leaves
        /// the other as it was.
        /// </summary>
        public string StrHeidi 
        {
            get { return Resources.StrHeidi; }
        }

        public string StrHeidiDriverColon 
        {
            get { return Resources.StrHeidiDriverColon; }
        }

        /// <summary>
        /// StrHeight, StrHeightColon and StrHeightFirstLetter are three independent resources; no
        /// code here derives one from another by trimming or appending characters, so each text has
        /// to be supplied on its own in Resources.
        /// </summary>
        public string StrHeight 
        {
            get { return Resources.StrHeight; }
        }

        public string StrHeightColon 
        {
            get { return Resources.StrHeightColon; }
        }

        public string StrHeightFirstLetter 
        {
            get { return Resources.StrHeightFirstLetter; }
        }

        /// <summary>
        /// The getter returns the Resources value unchanged, with no null check, trimming or
        /// fallback text, so whatever Resources yields for StrHelp, null included if it produces
        /// one, reaches the caller as is.
        /// </summary>
        public string StrHelp 
        {
            get { return Resources.StrHelp; }
        }

        public string StrHelpMirilixImproveByAutomaticallySendingUsageData 
        {
            get { return Resources.StrHelpMirilixImproveByAutomaticallySendingUsageData; }
        }

        public string StrHelpEllipsis 
        {
            get { return Resources.StrHelpEllipsis; }
        }

        public string StrHelpWithBatchPlotting 
        {
            get { return Resources.StrHelpWithBatchPlotting; }
        }

        /// <summary>
        /// StrHHMM and StrHHMMss, like StrHMMssTt and StrHMMTt further down, are returned as plain
        /// strings; this class neither parses nor validates the text, so any interpretation of it
        /// happens in the caller.
        /// </summary>
        public string StrHHMM 
        {
            get { return Resources.StrHHMM; }
        }

        public string StrHHMMss 
        {
            get { return Resources.StrHHMMss; }
        }

        /// <summary>
        /// StrHidden and StrHiddenDesc are related by name only; no code links them, so a caller
        /// that shows both reads each property separately and gets two independent lookups.
        /// </summary>
        public string StrHidden 
        {
            get { return Resources.StrHidden; }
        }

        public string StrHiddenButPrintable 
        {
            get { return Resources.StrHiddenButPrintable; }
        }

        public string StrHiddenDesc 
        {
            get { return Resources.StrHiddenDesc; }
        }

        public string StrHiddenLineViews 
        {
            get { return Resources.StrHiddenLineViews; }
        }

        public string StrHiddenWireframe 
        {
            get { return Resources.StrHiddenWireframe; }
        }

        public string StrHide3DHoverToolbar 
        {
            get { return Resources.StrHide3DHoverToolbar; }
        }

        public string StrHideAfterDelay 
        {
            get { return Resources.StrHideAfterDelay; }
        }

        public string StrHideAnnotationsDuringDynamicFill 
        {
            get { return Resources.StrHideAnnotationsDuringDynamicFill; }
        }

        /// <summary>
        /// Long names such as StrHideChildLayersWhenHidingParentLayers are keys, not behaviour;
        /// reading this property performs no layer operation and only returns the matching
        /// Resources member.
        /// </summary>
        public string StrHideChildLayersWhenHidingParentLayers 
        {
            get { return Resources.StrHideChildLayersWhenHidingParentLayers; }
        }

        public string StrHideCropBoundaries 
        {
            get { return Resources.StrHideCropBoundaries; }
        }

        public string StrHideCrossSection 
        {
            get { return Resources.StrHideCrossSection; }
        }

        public string StrHideFiles 
        {
            get { return Resources.StrHideFiles; }
        }

        public string StrHideMarkup 
        {
            get { return Resources.StrHideMarkup; }
        }

        /// <summary>
        /// StrHideMarkups sits beside StrHideMarkup and differs by one letter; C# treats them as
        /// unrelated members, so each needs its own resource entry and neither falls back to the
        /// other.
        /// </summary>
        public string StrHideMarkups 
        {
            get { return Resources.StrHideMarkups; }
        }

        public string StrHideMenuBar 
        {
            get { return Resources.StrHideMenuBar; }
        }

        public string StrHideObjects 
        {
            get { return Resources.StrHideObjects; }
        }

        public string StrHideRefworkPlanes 
        {
            get { return Resources.StrHideRefworkPlanes; }
        }

        public string StrHideScopeBoxes 
        {
            get { return Resources.StrHideScopeBoxes; }
        }

        public string StrHideSectionBox 
        {
            get { return Resources.StrHideSectionBox; }
        }

        public string StrHideStructure 
        {
            get { return Resources.StrHideStructure; }
        }

        public string StrHideToolbar 
        {
            get { return Resources.StrHideToolbar; }
        }

        /// <summary>
        /// StrHideToolBars differs from StrHideToolbar above by the plural and by the capital B;
        /// member names are case-sensitive in C#, so the casing must match
        /// Resources.StrHideToolBars exactly or the file does not compile.
        /// </summary>
        public string StrHideToolBars 
        {
            get { return Resources.StrHideToolBars; }
        }

        public string StrHideUnreferencedViewTags 
        {
            get { return Resources.StrHideUnreferencedViewTags; }
        }

        public string StrHideWindowControls 
        {
            get { return Resources.StrHideWindowControls; }
        }

        /// <summary>
        /// Digits inside names, as in StrHigh10, are ordinary identifier characters; the property
        /// does no arithmetic and returns Resources.StrHigh10 as a single string.
        /// </summary>
        public string StrHigh10 
        {
            get { return Resources.StrHigh10; }
        }

        public string StrHighlight 
        {
            get { return Resources.StrHighlight; }
        }

        public string StrHighlightChecked 
        {
            get { return Resources.StrHighlightChecked; }
        }

        public string StrHighlightColorColon 
        {
            get { return Resources.StrHighlightColorColon; }
        }

        public string StrHighlightOpacityColon 
        {
            get { return Resources.StrHighlightOpacityColon; }
        }

        public string StrHighlightProperties 
        {
            get { return Resources.StrHighlightProperties; }
        }

        public string StrHighlightUnderlineSquigglyStrikethrough 
        {
            get { return Resources.StrHighlightUnderlineSquigglyStrikethrough; }
        }

        public string StrHighlightViewports 
        {
            get { return Resources.StrHighlightViewports; }
        }

        public string StrHighResolution 
        {
            get { return Resources.StrHighResolution; }
        }

        /// <summary>
        /// StrHighResolution1 is its own key, separate from StrHighResolution; the two resources
        /// can hold different text, and this getter never consults the unsuffixed one.
        /// </summary>
        public string StrHighResolution1 
        {
            get { return Resources.StrHighResolution1; }
        }

        public string StrHistogramBitmapSpace 
        {
            get { return Resources.StrHistogramBitmapSpace; }
        }

        public string StrHistory 
        {
            get { return Resources.StrHistory; }
        }

        public string StrHMMssTt 
        {
            get { return Resources.StrHMMssTt; }
        }

        public string StrHMMTt 
        {
            get { return Resources.StrHMMTt; }
        }

        /// <summary>
        /// No getter reads instance state, yet each property is an instance member, so code must
        /// hold a CoreLocBind object to reach the text; the object itself contributes nothing to
        /// the result.
        /// </summary>
        public string StrHome 
        {
            get { return Resources.StrHome; }
        }

        public string StrHomePages 
        {
            get { return Resources.StrHomePages; }
        }

        public string StrHorizontalReverse 
        {
            get { return Resources.StrHorizontalReverse; }
        }

        public string StrHorizontalReversed 
        {
            get { return Resources.StrHorizontalReversed; }
        }

        public string StrHorizontalScalingColon 
        {
            get { return Resources.StrHorizontalScalingColon; }
        }

        public string StrHost 
        {
            get { return Resources.StrHost; }
        }

        public string StrHostColon 
        {
            get { return Resources.StrHostColon; }
        }

        public string StrHour 
        {
            get { return Resources.StrHour; }
        }

        public string StrHueColon 
        {
            get { return Resources.StrHueColon; }
        }

        public string StrHueValue 
        {
            get { return Resources.StrHueValue; }
        }

        public string StrHyperlinkChecked 
        {
            get { return Resources.StrHyperlinkChecked; }
        }

        public string StrHyperlinkColon 
        {
            get { return Resources.StrHyperlinkColon; }
        }

        /// <summary>
        /// StrHyperLinkNotValid and StrHyperLinkRemoved use a capital L, unlike StrHyperlinkChecked
        /// and StrHyperlinkProperties around them; the casing is copied from the Resources members,
        /// so changing it means renaming the resource entry and every caller together.
        /// </summary>
        public string StrHyperLinkNotValid 
        {
            get { return Resources.StrHyperLinkNotValid; }
        }

        public string StrHyperlinkProperties 
        {
            get { return Resources.StrHyperlinkProperties; }
        }

        public string StrHyperLinkRemoved 
        {
            get { return Resources.StrHyperLinkRemoved; }
        }

        /// <summary>
        /// StrHyperlinks through StrHyperlinksInWorkbook share a prefix but are resolved one by
        /// one; adding another entry of this kind needs a Resources member and a matching getter,
        /// with no list or registry to update in this file.
        /// </summary>
        public string StrHyperlinks 
        {
            get { return Resources.StrHyperlinks; }
        }

        public string StrHyperlinksAsBookmarks 
        {
            get { return Resources.StrHyperlinksAsBookmarks; }
        }

        public string StrHyperlinksCreated 
        {
            get { return Resources.StrHyperlinksCreated; }
        }

        public string StrHyperlinksDeleted 
        {
            get { return Resources.StrHyperlinksDeleted; }
        }

        public string StrHyperlinksInWorkbook 
        {
            get { return Resources.StrHyperlinksInWorkbook; }
        }

        /// <summary>
        /// The statements from here on come in pairs whose second member ends in 1, for example
        /// StrIAmApprovingThisDocument and StrIAmApprovingThisDocument1; each maps to its own
        /// Resources entry, so editing one text leaves its twin untouched.
        /// </summary>
        public string StrIAgreeSpecifiedPortionsOfThisDocument 
        {
            get { return Resources.StrIAgreeSpecifiedPortionsOfThisDocument; }
        }

        public string StrIAgreeSpecifiedPortionsOfThisDocument1 
        {
            get { return Resources.StrIAgreeSpecifiedPortionsOfThisDocument1; }
        }

        public string StrIAgreeTheTermsDefinedByThePlacementOfMySignature 
        {
            get { return Resources.StrIAgreeTheTermsDefinedByThePlacementOfMySignature; }
        }

        public string StrIAgreeTheTermsDefinedByThePlacementOfMySignature1 
        {
            get { return Resources.StrIAgreeTheTermsDefinedByThePlacementOfMySignature1; }
        }

        public string StrIAmApprovingThisDocument 
        {
            get { return Resources.StrIAmApprovingThisDocument; }
        }

        public string StrIAmApprovingThisDocument1 
        {
            get { return Resources.StrIAmApprovingThisDocument1; }
        }

        public string StrIAmTheAuthorOfThisDocument 
        {
            get { return Resources.StrIAmTheAuthorOfThisDocument; }
        }

        public string StrIAmTheAuthorOfThisDocument1 
        {
            get { return Resources.StrIAmTheAuthorOfThisDocument1; }
        }

        public string StrIAttestTheAccuracyAndIntegrityOfThisDocument 
        {
            get { return Resources.StrIAttestTheAccuracyAndIntegrityOfThisDocument; }
        }

        public string StrIAttestTheAccuracyAndIntegrityOfThisDocument1 
        {
            get { return Resources.StrIAttestTheAccuracyAndIntegrityOfThisDocument1; }
        }

        public string StrIconColon 
        {
            get { return Resources.StrIconColon; }
        }

        public string StrIconIsTooBig 
        {
            get { return Resources.StrIconIsTooBig; }
        }

        public string StrIconIsTooSmall 
        {
            get { return Resources.StrIconIsTooSmall; }
        }

        public string StrID 
        {
            get { return Resources.StrID; }
        }

        public string StrIdentity 
        {
            get { return Resources.StrIdentity; }
        }

        public string StrIFCConverter 
        {
            get { return Resources.StrIFCConverter; }
        }

        /// <summary>
        /// Sentence-length keys such as this one are still single members; the getter returns the
        /// whole text from Resources in one read and joins no pieces together.
        /// </summary>
        public string StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon 
        {
            get { return Resources.StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon; }
        }

        public string StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe 
        {
            get { return Resources.StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe; }
        }

        public string StrIgnore 
        {
            get { return Resources.StrIgnore; }
        }

        public string StrIgnoreAll 
        {
            get { return Resources.StrIgnoreAll; }
        }

        public string StrIgnoreOnce 
        {
            get { return Resources.StrIgnoreOnce; }
        }

        public string StrIgnoreSelectedParts 
        {
            get { return Resources.StrIgnoreSelectedParts; }
        }

        public string StrIgnoreTinyLineSegments 
        {
            get { return Resources.StrIgnoreTinyLineSegments; }
        }

        public string StrIHaveReviewedThisDocument 
        {
            get { return Resources.StrIHaveReviewedThisDocument; }
        }

        public string StrIHaveReviewedThisDocument1 
        {
            get { return Resources.StrIHaveReviewedThisDocument1; }
        }

        /// <summary>
        /// StrIIIIIIEllipsis and StrIIiIiiEllipsis_1 differ by letter case and by the _1 suffix; C#
        /// keeps them apart only through that exact spelling, so references to them have to copy it
        /// character for character.
        /// </summary>
        public string StrIIIIIIEllipsis 
        {
            get { return Resources.StrIIIIIIEllipsis; }
        }

        public string StrIIiIiiEllipsis_1 
        {
            get { return Resources.StrIIiIiiEllipsis_1; }
        }

        public string StrIllustration 
        {
            get { return Resources.StrIllustration; }
        }

        public string StrImageAntiAliasing 
        {
            get { return Resources.StrImageAntiAliasing; }
        }

        public string StrImageBandLimitColon 
        {
            get { return Resources.StrImageBandLimitColon; }
        }

        public string StrImageBandSizeColon 
        {
            get { return Resources.StrImageBandSizeColon; }
        }

        public string StrImageColon 
        {
            get { return Resources.StrImageColon; }
        }

        public string StrImageCompression 
        {
            get { return Resources.StrImageCompression; }
        }

        public string StrImageDragDropBehaviorColon 
        {
            get { return Resources.StrImageDragDropBehaviorColon; }
        }

        /// <summary>
        /// Like the others, this getter passes the stored text through without inspection; if a
        /// caller hands StrImageEditOpenDialogFileFilter to a component that expects a particular
        /// syntax, any problem in the text shows up there, not here.
        /// </summary>
        public string StrImageEditOpenDialogFileFilter 
        {
            get { return Resources.StrImageEditOpenDialogFileFilter; }
        }

        public string StrImageFromFile 
        {
            get { return Resources.StrImageFromFile; }
        }

        public string StrImagePreprocessing 
        {
            get { return Resources.StrImagePreprocessing; }
        }

        public string StrImageProperties 
        {
            get { return Resources.StrImageProperties; }
        }

        public string StrImageResolution 
        {
            get { return Resources.StrImageResolution; }
        }

        public string StrImageResolutionColon 
        {
            get { return Resources.StrImageResolutionColon; }
        }

        public string StrImageResolutions 
        {
            get { return Resources.StrImageResolutions; }
        }

        public string StrImages 
        {
            get { return Resources.StrImages; }
        }

        public string StrImagesEllipsis 
        {
            get { return Resources.StrImagesEllipsis; }
        }

        /// <summary>
        /// StrImageImportColorspaceColon and StrImageImportResolutionColon follow
        /// StrImagesEllipsis, outside strict alphabetical order; placement is cosmetic, so such
        /// entries need no moving for the class to work.
        /// </summary>
        public string StrImageImportColorspaceColon 
        {
            get { return Resources.StrImageImportColorspaceColon; }
        }

        public string StrImageImportResolutionColon 
        {
            get { return Resources.StrImageImportResolutionColon; }
        }

        public string StrImageVectorGrid 
        {
            get { return Resources.StrImageVectorGrid; }
        }

        public string StrImportAutoCADLineStylesEllipsis 
        {
            get { return Resources.StrImportAutoCADLineStylesEllipsis; }
        }

        public string StrImportAutoCADPatternEllipsis 
        {
            get { return Resources.StrImportAutoCADPatternEllipsis; }
        }

        public string StrImportComments 
        {
            get { return Resources.StrImportComments; }
        }

        public string StrImportEllipsis 
        {
            get { return Resources.StrImportEllipsis; }
        }

        public string StrImportFDF 
        {
            get { return Resources.StrImportFDF; }
        }

        public string StrImportFields 
        {
            get { return Resources.StrImportFields; }
        }

        public string StrImportIEFavorites 
        {
            get { return Resources.StrImportIEFavorites; }
        }

        public string StrImportLayer 
        {
            get { return Resources.StrImportLayer; }
        }

        public string StrImportLayerFromPage 
        {
            get { return Resources.StrImportLayerFromPage; }
        }

        public string StrImportOptions 
        {
            get { return Resources.StrImportOptions; }
        }

        public string StrImportStamp 
        {
            get { return Resources.StrImportStamp; }
        }

        public string StrImportTemplateFiles 
        {
            get { return Resources.StrImportTemplateFiles; }
        }

        public string StrImportUserDefinedColumns 
        {
            get { return Resources.StrImportUserDefinedColumns; }
        }

        public string StrIn 
        {
            get { return Resources.StrIn; }
        }

        public string StrInactive 
        {
            get { return Resources.StrInactive; }
        }

        public string StrInactiveSession 
        {
            get { return Resources.StrInactiveSession; }
        }

        public string StrInboundCount 
        {
            get { return Resources.StrInboundCount; }
        }

        public string StrInch 
        {
            get { return Resources.StrInch; }
        }

        /// <summary>
        /// strInches is the only name in this file that starts with a lowercase s; it mirrors
        /// Resources.strInches, and a caller who writes StrInches to match nearby StrInch and
        /// StrInches6 gets a compile error rather than this text.
        /// </summary>
        public string strInches 
        {
            get { return Resources.strInches; }
        }

        /// <summary>
        /// StrInches6 is distinct from both strInches and StrInch; the digit belongs to the key,
        /// and the getter formats no number into the text.
        /// </summary>
        public string StrInches6 
        {
            get { return Resources.StrInches6; }
        }

        public string StrInclude 
        {
            get { return Resources.StrInclude; }
        }

        public string StrIncludeAnnotations 
        {
            get { return Resources.StrIncludeAnnotations; }
        }

        public string StrIncludeAppearanceProperties 
        {
            get { return Resources.StrIncludeAppearanceProperties; }
        }

        public string StrIncludeAttendeesList 
        {
            get { return Resources.StrIncludeAttendeesList; }
        }

        public string StrIncludeBookmarks 
        {
            get { return Resources.StrIncludeBookmarks; }
        }

        public string StrIncludeCaptureMediaAddendum 
        {
            get { return Resources.StrIncludeCaptureMediaAddendum; }
        }

        public string StrIncludeColon 
        {
            get { return Resources.StrIncludeColon; }
        }

        public string StrIncludeColumnHeaders 
        {
            get { return Resources.StrIncludeColumnHeaders; }
        }

        public string StrIncludeComments 
        {
            get { return Resources.StrIncludeComments; }
        }

        public string StrIncludeDate 
        {
            get { return Resources.StrIncludeDate; }
        }

        public string StrIncludeDependencies 
        {
            get { return Resources.StrIncludeDependencies; }
        }

        public string StrIncludeDocumentsList 
        {
            get { return Resources.StrIncludeDocumentsList; }
        }

        public string StrIncludeEmptyFields 
        {
            get { return Resources.StrIncludeEmptyFields; }
        }

        public string StrIncludeFileAttachments 
        {
            get { return Resources.StrIncludeFileAttachments; }
        }

        public string StrIncludeFileExtension 
        {
            get { return Resources.StrIncludeFileExtension; }
        }

        public string StrIncludeFilteredRecordItems 
        {
            get { return Resources.StrIncludeFilteredRecordItems; }
        }

        public string StrIncludeFlattenedMarkups 
        {
            get { return Resources.StrIncludeFlattenedMarkups; }
        }

        public string StrIncludeHyperlinks 
        {
            get { return Resources.StrIncludeHyperlinks; }
        }

        public string StrIncludeIDColumns 
        {
            get { return Resources.StrIncludeIDColumns; }
        }

        public string StrIncludeIncrementalChanges 
        {
            get { return Resources.StrIncludeIncrementalChanges; }
        }

        /// <summary>
        /// Despite the verb in names like StrIncludeInTotals, these getters hold no setting;
        /// reading one returns text rather than a bool and changes nothing.
        /// </summary>
        public string StrIncludeInTotals 
        {
            get { return Resources.StrIncludeInTotals; }
        }

        public string StrIncludeMarkupQuantityColon 
        {
            get { return Resources.StrIncludeMarkupQuantityColon; }
        }

        public string StrIncludeMarkups 
        {
            get { return Resources.StrIncludeMarkups; }
        }

        public string StrIncludeMarkupsInSnapshots 
        {
            get { return Resources.StrIncludeMarkupsInSnapshots; }
        }

        public string StrIncludeMarkupsInSnapshotsFromSpaces 
        {
            get { return Resources.StrIncludeMarkupsInSnapshotsFromSpaces; }
        }

        public string StrIncludeMeasurementUnits 
        {
            get { return Resources.StrIncludeMeasurementUnits; }
        }

        public string StrIncludeModelSpace 
        {
            get { return Resources.StrIncludeModelSpace; }
        }

        public string StrIncludeNestedBookmarks 
        {
            get { return Resources.StrIncludeNestedBookmarks; }
        }

        public string StrIncludeNonTableContent 
        {
            get { return Resources.StrIncludeNonTableContent; }
        }

        public string StrIncludeOptionToHideLayer 
        {
            get { return Resources.StrIncludeOptionToHideLayer; }
        }

        public string StrIncludePageContent 
        {
            get { return Resources.StrIncludePageContent; }
        }

        public string StrIncludePageNumbers 
        {
            get { return Resources.StrIncludePageNumbers; }
        }

        public string StrIncludeSelected 
        {
            get { return Resources.StrIncludeSelected; }
        }

        public string StrIncludeSheetPrefix 
        {
            get { return Resources.StrIncludeSheetPrefix; }
        }

        /// <summary>
        /// StrIncludeSubfolders and StrIncludeSubFolders_1 differ in the capital F and the _1
        /// suffix; both exist as separate Resources members, and swapping them in either getter
        /// would compile and return the other text.
        /// </summary>
        public string StrIncludeSubfolders 
        {
            get { return Resources.StrIncludeSubfolders; }
        }

        public string StrIncludeSubFolders_1 
        {
            get { return Resources.StrIncludeSubFolders_1; }
        }

        public string StrIncludeTextFromOCRedFiles 
        {
            get { return Resources.StrIncludeTextFromOCRedFiles; }
        }

        public string StrIncludeTotals 
        {
            get { return Resources.StrIncludeTotals; }
        }

        public string StrIncludeUnitsColon 
        {
            get { return Resources.StrIncludeUnitsColon; }
        }

        public string StrIncludeUpperCaseWords 
        {
            get { return Resources.StrIncludeUpperCaseWords; }
        }

        /// <summary>
        /// The X in StrIncludingXImages is part of the key; the getter inserts no count into the
        /// text, so any placeholder it may contain is left for the caller to fill.
        /// </summary>
        public string StrIncludingXImages 
        {
            get { return Resources.StrIncludingXImages; }
        }

        public string StrIncorrectPassword 
        {
            get { return Resources.StrIncorrectPassword; }
        }

        public string StrIncreaseIconSize 
        {
            get { return Resources.StrIncreaseIconSize; }
        }

        public string StrIncreaseThumbnailSize 
        {
            get { return Resources.StrIncreaseThumbnailSize; }
        }

        public string StrIncrementColon 
        {
            get { return Resources.StrIncrementColon; }
        }

        public string StrIndependentUnits 
        {
            get { return Resources.StrIndependentUnits; }
        }

        public string StrIndex 
        {
            get { return Resources.StrIndex; }
        }

        public string StrIndexStyle 
        {
            get { return Resources.StrIndexStyle; }
        }

        public string StrInherit 
        {
            get { return Resources.StrInherit; }
        }

        public string StrInheritDesc 
        {
            get { return Resources.StrInheritDesc; }
        }

        public string StrInheritZoom 
        {
            get { return Resources.StrInheritZoom; }
        }

        public string StrInitializeCustomColumns 
        {
            get { return Resources.StrInitializeCustomColumns; }
        }

        public string StrInitializeCustomStatus 
        {
            get { return Resources.StrInitializeCustomStatus; }
        }

        public string StrInitializing 
        {
            get { return Resources.StrInitializing; }
        }

        /// <summary>
        /// To retire an entry, remove both its getter and its Resources member; removing only the
        /// Resources member breaks compilation here, while removing only the getter leaves callers
        /// of the property failing, at compile time for C# code and at run time for lookups by
        /// name.
        /// </summary>
        public string StrInlineImageColorIssues 
        {
            get { return Resources.StrInlineImageColorIssues; }
        }
    }
}
