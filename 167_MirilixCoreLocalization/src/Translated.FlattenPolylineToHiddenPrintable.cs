/*
 * Exposes a run of string resources as read-only instance properties of the partial class
 * Translated, each forwarding on every read to the member of the same name on
 * Properties.Translated.Resources. No state is kept here, so no call order is needed and each read
 * returns whatever that member yields at that moment.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every property in this file follows this pattern: an expression-bodied getter with no
        /// setter and no backing field. Nothing is cached, so each access reaches
        /// Properties.Translated.Resources again. A null from that member passes straight through,
        /// because the getter does no check or substitution. Each property names its resource
        /// member directly, so renaming or removing the resource member breaks compilation here
        /// until the property is changed to match.
        /// </summary>
        public string StrFlattenPolyline => Properties.Translated.Resources.StrFlattenPolyline;

        public string StrFlattenRectangle => Properties.Translated.Resources.StrFlattenRectangle;

        public string StrFlattenSnapshot => Properties.Translated.Resources.StrFlattenSnapshot;

        public string StrFlattenStamp => Properties.Translated.Resources.StrFlattenStamp;

        public string StrFlattenTextBoxAndCallout => Properties.Translated.Resources.StrFlattenTextBoxAndCallout;

        public string StrFlattenToLayerOptions => Properties.Translated.Resources.StrFlattenToLayerOptions;

        public string StrFlattenUnderlineCrossOutAndCaret => Properties.Translated.Resources.StrFlattenUnderlineCrossOutAndCaret;

        public string StrFlipDimensionText => Properties.Translated.Resources.StrFlipDimensionText;

        public string StrFloorOrLevel => Properties.Translated.Resources.StrFloorOrLevel;

        public string StrFlow => Properties.Translated.Resources.StrFlow;

        public string StrFlowing => Properties.Translated.Resources.StrFlowing;

        public string StrFly => Properties.Translated.Resources.StrFly;

        public string StrFolder => Properties.Translated.Resources.StrFolder;

        /// <summary>
        /// StrFOLDER_1 and StrFolder are separate properties bound to separate resource members, so
        /// a change to one leaves the other unchanged. The upper-case spelling and the _1 suffix
        /// must match the resource member exactly, because C# member names are case-sensitive.
        /// </summary>
        public string StrFOLDER_1 => Properties.Translated.Resources.StrFOLDER_1;

        public string StrFolderAndSubfolders => Properties.Translated.Resources.StrFolderAndSubfolders;

        public string StrFolderColon => Properties.Translated.Resources.StrFolderColon;

        public string StrFolderExistsInSubfolder => Properties.Translated.Resources.StrFolderExistsInSubfolder;

        public string StrFolderNameColon => Properties.Translated.Resources.StrFolderNameColon;

        public string StrFolderOptions => Properties.Translated.Resources.StrFolderOptions;

        public string StrFolderOptionsEllipsis => Properties.Translated.Resources.StrFolderOptionsEllipsis;

        public string StrFolderPermissions => Properties.Translated.Resources.StrFolderPermissions;

        public string StrFolders => Properties.Translated.Resources.StrFolders;

        public string StrFollowing => Properties.Translated.Resources.StrFollowing;

        public string StrFollowingX => Properties.Translated.Resources.StrFollowingX;

        public string StrFollowRequestQuestion => Properties.Translated.Resources.StrFollowRequestQuestion;

        public string StrFollowUser => Properties.Translated.Resources.StrFollowUser;

        public string StrFont => Properties.Translated.Resources.StrFont;

        public string StrFontColon => Properties.Translated.Resources.StrFontColon;

        public string StrFontIssues => Properties.Translated.Resources.StrFontIssues;

        public string StrFonts => Properties.Translated.Resources.StrFonts;

        public string StrFontSize => Properties.Translated.Resources.StrFontSize;

        public string StrFontSizeColon => Properties.Translated.Resources.StrFontSizeColon;

        public string StrFontStyleColon => Properties.Translated.Resources.StrFontStyleColon;

        public string StrFooterColon => Properties.Translated.Resources.StrFooterColon;

        public string StrFooterLeft => Properties.Translated.Resources.StrFooterLeft;

        public string StrForceProxyUse => Properties.Translated.Resources.StrForceProxyUse;

        public string StrForever => Properties.Translated.Resources.StrForever;

        public string StrForm => Properties.Translated.Resources.StrForm;

        public string StrFormat => Properties.Translated.Resources.StrFormat;

        /// <summary>
        /// StrFormat1 maps to a different resource member than StrFormat, so callers that need one
        /// of them cannot use the other interchangeably.
        /// </summary>
        public string StrFormat1 => Properties.Translated.Resources.StrFormat1;

        public string StrFormatAccessDenied => Properties.Translated.Resources.StrFormatAccessDenied;

        public string StrFormatCannotSave => Properties.Translated.Resources.StrFormatCannotSave;

        public string StrFormatColon => Properties.Translated.Resources.StrFormatColon;

        public string StrFormatCouldNotSave => Properties.Translated.Resources.StrFormatCouldNotSave;

        public string StrFormatDirectoryNotFound => Properties.Translated.Resources.StrFormatDirectoryNotFound;

        public string StrFormatEllipsis => Properties.Translated.Resources.StrFormatEllipsis;

        public string StrFormatHiddenParagraphs => Properties.Translated.Resources.StrFormatHiddenParagraphs;

        public string StrFormatIsOffline => Properties.Translated.Resources.StrFormatIsOffline;

        public string StrFormatIsReadOnly => Properties.Translated.Resources.StrFormatIsReadOnly;

        public string StrFormatNumbers => Properties.Translated.Resources.StrFormatNumbers;

        public string StrFormatSharePointPropsDateTime => Properties.Translated.Resources.StrFormatSharePointPropsDateTime;

        public string StrFormatting => Properties.Translated.Resources.StrFormatting;

        public string StrFormatUnknownAccess => Properties.Translated.Resources.StrFormatUnknownAccess;

        public string StrFormCalculationWarning => Properties.Translated.Resources.StrFormCalculationWarning;

        public string StrFormEditorMsg => Properties.Translated.Resources.StrFormEditorMsg;

        public string StrFormField => Properties.Translated.Resources.StrFormField;

        public string StrFormFieldHasANeedAppearancesFlagOn => Properties.Translated.Resources.StrFormFieldHasANeedAppearancesFlagOn;

        public string StrFormFieldHighlightColorColon => Properties.Translated.Resources.StrFormFieldHighlightColorColon;

        public string StrFormFieldProperties => Properties.Translated.Resources.StrFormFieldProperties;

        public string StrFormFields => Properties.Translated.Resources.StrFormFields;

        public string StrFormFieldsDetected => Properties.Translated.Resources.StrFormFieldsDetected;

        public string StrFormFieldTypes => Properties.Translated.Resources.StrFormFieldTypes;

        public string StrFormHelp => Properties.Translated.Resources.StrFormHelp;

        public string StrFormName => Properties.Translated.Resources.StrFormName;

        public string StrFormNameColon => Properties.Translated.Resources.StrFormNameColon;

        public string StrFormSettings => Properties.Translated.Resources.StrFormSettings;

        public string StrFormTitle => Properties.Translated.Resources.StrFormTitle;

        public string StrFormula => Properties.Translated.Resources.StrFormula;

        public string StrFormulaAverage => Properties.Translated.Resources.StrFormulaAverage;

        public string StrFormulaProduct => Properties.Translated.Resources.StrFormulaProduct;

        public string StrFormulaSum => Properties.Translated.Resources.StrFormulaSum;

        public string StrForTextUsingAFontThatDoesNotHaveEditablePermissions => Properties.Translated.Resources.StrForTextUsingAFontThatDoesNotHaveEditablePermissions;

        public string StrForward => Properties.Translated.Resources.StrForward;

        public string StrFour => Properties.Translated.Resources.StrFour;

        public string StrFrameSlides => Properties.Translated.Resources.StrFrameSlides;

        public string StrFree => Properties.Translated.Resources.StrFree;

        public string StrFreeTextProperties => Properties.Translated.Resources.StrFreeTextProperties;

        public string StrFriday => Properties.Translated.Resources.StrFriday;

        /// <summary>
        /// This property starts with a lower-case f after the Str prefix, unlike most of its
        /// neighbours. Code that refers to StrFrom00To10 will not compile against it, because the
        /// exact casing is part of the member name on both sides.
        /// </summary>
        public string Strfrom00To10 => Properties.Translated.Resources.Strfrom00To10;

        public string StrFrom1 => Properties.Translated.Resources.StrFrom1;

        public string StrFromClipboard => Properties.Translated.Resources.StrFromClipboard;

        public string StrFromColon => Properties.Translated.Resources.StrFromColon;

        public string StrFromDisk => Properties.Translated.Resources.StrFromDisk;

        public string StrFromSession => Properties.Translated.Resources.StrFromSession;

        public string StrFront => Properties.Translated.Resources.StrFront;

        public string StrFTPConnections => Properties.Translated.Resources.StrFTPConnections;

        public string StrFullColor => Properties.Translated.Resources.StrFullColor;

        public string StrFullControl => Properties.Translated.Resources.StrFullControl;

        public string StrFullDocument => Properties.Translated.Resources.StrFullDocument;

        public string StrFunctions => Properties.Translated.Resources.StrFunctions;

        public string StrGatheringInformationAboutYourProject => Properties.Translated.Resources.StrGatheringInformationAboutYourProject;

        public string StrGatheringInformationAboutYourSession => Properties.Translated.Resources.StrGatheringInformationAboutYourSession;

        public string StrGB => Properties.Translated.Resources.StrGB;

        public string StrGeneral => Properties.Translated.Resources.StrGeneral;

        public string StrGeneralSettings => Properties.Translated.Resources.StrGeneralSettings;

        public string StrGenerate => Properties.Translated.Resources.StrGenerate;

        public string StrGenerateCategoriesProgress => Properties.Translated.Resources.StrGenerateCategoriesProgress;

        public string StrGenerateReport => Properties.Translated.Resources.StrGenerateReport;

        public string StrGenerateSearchTerms => Properties.Translated.Resources.StrGenerateSearchTerms;

        /// <summary>
        /// The lower-case str prefix is kept as it stands, so this name matches its resource member
        /// letter for letter. Callers must use the same casing, because StrGeneratingCategories
        /// does not exist as a member in this file.
        /// </summary>
        public string strGeneratingCategories => Properties.Translated.Resources.strGeneratingCategories;

        public string StrGeneratingCSVSummary => Properties.Translated.Resources.StrGeneratingCSVSummary;

        public string StrGeneratingPDFSummary => Properties.Translated.Resources.StrGeneratingPDFSummary;

        public string StrGeneratingPrintSummary => Properties.Translated.Resources.StrGeneratingPrintSummary;

        public string StrGeneratingReportFormat => Properties.Translated.Resources.StrGeneratingReportFormat;

        public string StrGeneratingReportFormatEllipses => Properties.Translated.Resources.StrGeneratingReportFormatEllipses;

        public string StrGeneratingSnippets => Properties.Translated.Resources.StrGeneratingSnippets;

        public string StrGeneratingSummary => Properties.Translated.Resources.StrGeneratingSummary;

        /// <summary>
        /// As with strGeneratingCategories, the lower-case prefix is part of the name and must be
        /// matched exactly by callers and by the resource member.
        /// </summary>
        public string strGeneratingU3DObjects => Properties.Translated.Resources.strGeneratingU3DObjects;

        public string StrGeneratingXMLSummary => Properties.Translated.Resources.StrGeneratingXMLSummary;

        public string StrGenericCategory => Properties.Translated.Resources.StrGenericCategory;

        public string StrGetLine => Properties.Translated.Resources.StrGetLine;

        public string StrGetPoint => Properties.Translated.Resources.StrGetPoint;

        public string StrGetRect => Properties.Translated.Resources.StrGetRect;

        public string StrGetRectangle => Properties.Translated.Resources.StrGetRectangle;

        public string StrGettingProjectWiseDocuments => Properties.Translated.Resources.StrGettingProjectWiseDocuments;

        public string StrGetToolSetLock => Properties.Translated.Resources.StrGetToolSetLock;

        public string StrGetWindow => Properties.Translated.Resources.StrGetWindow;

        /// <summary>
        /// StrGetWindow1 is distinct from StrGetWindow and reads its own resource member, so the
        /// two can hold different values.
        /// </summary>
        public string StrGetWindow1 => Properties.Translated.Resources.StrGetWindow1;

        public string StrGlitter => Properties.Translated.Resources.StrGlitter;

        public string StrGlobal => Properties.Translated.Resources.StrGlobal;

        public string StrGlobalBookmarkOptions => Properties.Translated.Resources.StrGlobalBookmarkOptions;

        public string StrGlobalJavaScript1 => Properties.Translated.Resources.StrGlobalJavaScript1;

        public string StrGlobalPageSetupColon => Properties.Translated.Resources.StrGlobalPageSetupColon;

        public string StrGlobalScripts => Properties.Translated.Resources.StrGlobalScripts;

        public string StrGlobalSettings => Properties.Translated.Resources.StrGlobalSettings;

        public string StrGlobalStampsEllipsis => Properties.Translated.Resources.StrGlobalStampsEllipsis;

        public string StrGo => Properties.Translated.Resources.StrGo;

        public string StrGoToBookmark => Properties.Translated.Resources.StrGoToBookmark;

        public string StrGoToDestination => Properties.Translated.Resources.StrGoToDestination;

        public string StrGoToFlag => Properties.Translated.Resources.StrGoToFlag;

        public string StrGoToLine => Properties.Translated.Resources.StrGoToLine;

        public string StrGoToPage => Properties.Translated.Resources.StrGoToPage;

        public string StrGrade => Properties.Translated.Resources.StrGrade;

        public string StrGraph => Properties.Translated.Resources.StrGraph;

        public string StrGraphic => Properties.Translated.Resources.StrGraphic;

        public string StrGraphicsColon => Properties.Translated.Resources.StrGraphicsColon;

        public string StrGraphicStateResourceIssues => Properties.Translated.Resources.StrGraphicStateResourceIssues;

        public string StrGraphicsZIP => Properties.Translated.Resources.StrGraphicsZIP;

        public string StrGrayOut => Properties.Translated.Resources.StrGrayOut;

        public string StrGrayscale => Properties.Translated.Resources.StrGrayscale;

        public string StrGrayscale8Bit => Properties.Translated.Resources.StrGrayscale8Bit;

        /// <summary>
        /// This name differs from StrGrayscale8Bit in the case of the b and in the _1 suffix. Both
        /// are separate members, and each must match its resource member exactly.
        /// </summary>
        public string StrGrayscale8bit_1 => Properties.Translated.Resources.StrGrayscale8bit_1;

        public string StrGrid => Properties.Translated.Resources.StrGrid;

        public string StrGridColon => Properties.Translated.Resources.StrGridColon;

        public string StrGridEngineering => Properties.Translated.Resources.StrGridEngineering;

        public string StrGridLightBlue12Cm => Properties.Translated.Resources.StrGridLightBlue12Cm;

        public string StrGridLightBlue14 => Properties.Translated.Resources.StrGridLightBlue14;

        public string StrGridLightBlue18 => Properties.Translated.Resources.StrGridLightBlue18;

        public string StrGridLightBlue1Cm => Properties.Translated.Resources.StrGridLightBlue1Cm;

        public string StrGridlines => Properties.Translated.Resources.StrGridlines;

        public string StrGridSizeColon => Properties.Translated.Resources.StrGridSizeColon;

        public string StrGridSpacingColon => Properties.Translated.Resources.StrGridSpacingColon;

        public string StrGroupAnnotation => Properties.Translated.Resources.StrGroupAnnotation;

        public string StrGroupExist => Properties.Translated.Resources.StrGroupExist;

        public string StrGroupMarkups => Properties.Translated.Resources.StrGroupMarkups;

        public string StrGroupMembershipManagement => Properties.Translated.Resources.StrGroupMembershipManagement;

        public string StrGroups => Properties.Translated.Resources.StrGroups;

        public string StrGutterColon => Properties.Translated.Resources.StrGutterColon;

        public string StrGutterPositionColon => Properties.Translated.Resources.StrGutterPositionColon;

        public string StrHalfInch => Properties.Translated.Resources.StrHalfInch;

        public string StrHandouts => Properties.Translated.Resources.StrHandouts;

        public string StrHardLight1 => Properties.Translated.Resources.StrHardLight1;

        public string StrHardwareAcceleratedDirectX => Properties.Translated.Resources.StrHardwareAcceleratedDirectX;

        public string StrHasNoEntries => Properties.Translated.Resources.StrHasNoEntries;

        public string StrHatchColon => Properties.Translated.Resources.StrHatchColon;

        public string StrHatchPattern => Properties.Translated.Resources.StrHatchPattern;

        public string StrHatchPatternEditor => Properties.Translated.Resources.StrHatchPatternEditor;

        public string StrHatchPatternImportDuplicate => Properties.Translated.Resources.StrHatchPatternImportDuplicate;

        public string StrHatchPatternImportFailure => Properties.Translated.Resources.StrHatchPatternImportFailure;

        public string StrHatchPatternsSets => Properties.Translated.Resources.StrHatchPatternsSets;

        public string StrHatchSetAlreadyExistsWouldYouLikeToOverwrite => Properties.Translated.Resources.StrHatchSetAlreadyExistsWouldYouLikeToOverwrite;

        public string StrHatchSetAlreadyLoaded => Properties.Translated.Resources.StrHatchSetAlreadyLoaded;

        public string StrHeaderAndFooterAdd => Properties.Translated.Resources.StrHeaderAndFooterAdd;

        public string StrHeaderAndFooterDelete => Properties.Translated.Resources.StrHeaderAndFooterDelete;

        public string StrHeaderColon => Properties.Translated.Resources.StrHeaderColon;

        public string StrHeaderFooterAreYouSureDelete => Properties.Translated.Resources.StrHeaderFooterAreYouSureDelete;

        public string StrHeaderFooterFileDataCreationDate => Properties.Translated.Resources.StrHeaderFooterFileDataCreationDate;

        public string StrHeaderFooterFileDataFileName => Properties.Translated.Resources.StrHeaderFooterFileDataFileName;

        public string StrHeaderFooterFileDataModDate => Properties.Translated.Resources.StrHeaderFooterFileDataModDate;

        public string StrHeaderFooterFileDataPageLabel => Properties.Translated.Resources.StrHeaderFooterFileDataPageLabel;

        public string StrHeaderFooterFileDataPath => Properties.Translated.Resources.StrHeaderFooterFileDataPath;

        public string StrHeaderFooterFileDataUserName => Properties.Translated.Resources.StrHeaderFooterFileDataUserName;

        public string StrHeaderFooterPageNumberFormat1ofn => Properties.Translated.Resources.StrHeaderFooterPageNumberFormat1ofn;

        public string StrHeaderFooterPageNumberFormatPage1 => Properties.Translated.Resources.StrHeaderFooterPageNumberFormatPage1;

        public string StrHeaderFooterPageNumberFormatPage1ofn => Properties.Translated.Resources.StrHeaderFooterPageNumberFormatPage1ofn;

        public string StrHeaderInitialize => Properties.Translated.Resources.StrHeaderInitialize;

        public string StrHeaderLeft => Properties.Translated.Resources.StrHeaderLeft;

        public string StrHeadersAndFooters => Properties.Translated.Resources.StrHeadersAndFooters;

        public string StrHeadersAndFooters1 => Properties.Translated.Resources.StrHeadersAndFooters1;

        public string StrHeadersAndFootersColon => Properties.Translated.Resources.StrHeadersAndFootersColon;

        public string StrHeadingAndSubheader => Properties.Translated.Resources.StrHeadingAndSubheader;

        public string StrHeadingsColon => Properties.Translated.Resources.StrHeadingsColon;

        public string StrHeadlamp => Properties.Translated.Resources.StrHeadlamp;

        public string StrHeidiDriverColon => Properties.Translated.Resources.StrHeidiDriverColon;

        public string StrHeight => Properties.Translated.Resources.StrHeight;

        public string StrHeightColon => Properties.Translated.Resources.StrHeightColon;

        public string StrHelp => Properties.Translated.Resources.StrHelp;

        /// <summary>
        /// Long names such as this one are still plain forwards. The name must match the resource
        /// member character for character, so shortening it here alone breaks the build.
        /// </summary>
        public string StrHelpMirilixImproveByAutomaticallySendingUsageData => Properties.Translated.Resources.StrHelpMirilixImproveByAutomaticallySendingUsageData;

        public string StrHelpEllipsis => Properties.Translated.Resources.StrHelpEllipsis;

        public string StrHelpWithBatchPlotting => Properties.Translated.Resources.StrHelpWithBatchPlotting;

        public string StrHexagon => Properties.Translated.Resources.StrHexagon;

        public string StrHHMM => Properties.Translated.Resources.StrHHMM;

        public string StrHHMMss => Properties.Translated.Resources.StrHHMMss;

        public string StrHidden => Properties.Translated.Resources.StrHidden;

        /// <summary>
        /// This is the last property in this part of the class. Any new entry added here must
        /// reference an existing member of Properties.Translated.Resources, or compilation fails.
        /// </summary>
        public string StrHiddenButPrintable => Properties.Translated.Resources.StrHiddenButPrintable;
    }
}
