/*
 * Exposes localized text entries as read-only instance properties of the sealed class Translated,
 * each forwarding straight to the same-named member reached through
 * Properties.Translated.Resources. No state is held: every getter evaluates that static path on
 * each read, so all instances return the same value at a given moment and the order of calls does
 * not matter. Text flows one way, from the resource source through an unchanged pass-through to
 * the caller, with no formatting, trimming, caching or fallback added. Each property compiles only
 * while its source member exists, so adding, renaming or removing entries must be done on both
 * sides together.
 */
namespace Mirilix.Core.Localization
{
    /// <summary>
    /// Wrapper for <see cref="Properties.Translated.Resources"/>
    /// </summary>
    public sealed partial class Translated
    {
        /// <summary>
        /// The stored text is handed back exactly as the source holds it; no arguments are
        /// substituted here, so any placeholders it contains stay in place and filling them is left
        /// to the code that reads this property.
        /// </summary>
        public string StrBatchMatchExtractedToPathFormat => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchMatchExtractedToPathFormat;

        /// <summary>
        /// No backing field exists for this or any other entry, so an instance carries no data
        /// however many entries the class gains; each property is pure code that forwards to the
        /// source.
        /// </summary>
        public string StrBatchOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchOptions;

        /// <summary>
        /// StrBatchOverlayPages and StrBatchOverlaySummaryReport read two separate source keys, so
        /// changing the stored text of one does not change the other.
        /// </summary>
        public string StrBatchOverlayPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchOverlayPages;

        public string StrBatchOverlaySummaryReport => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchOverlaySummaryReport;

        public string StrBatchPageRange => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchPageRange;

        public string StrBatchPrint => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchPrint;

        /// <summary>
        /// The getters do not depend on one another, so reading StrBatchProcess never triggers or
        /// requires a read of any neighbouring entry such as StrBatchPrint or
        /// StrBatchSearchSummary.
        /// </summary>
        public string StrBatchProcess => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchProcess;

        public string StrBatchSearchSummary => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSearchSummary;

        public string StrBatchSign => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSign;

        public string StrBatchSignSealSummary => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSignSealSummary;

        /// <summary>
        /// StrBatchSlipsheetPages and StrBatchSlipSheetSummaryReport differ in the casing of Sheet;
        /// C# identifiers are case-sensitive, so callers must use the exact casing shown, and the
        /// source member must match it letter for letter or this line fails to compile.
        /// </summary>
        public string StrBatchSlipsheetPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSlipsheetPages;

        public string StrBatchSlipSheetSummaryReport => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSlipSheetSummaryReport;

        public string StrBatchStartup => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchStartup;

        public string StrBatchSummary => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSummary;

        public string StrBatchSummaryConfigFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchSummaryConfigFilter;

        public string StrBatchWarning => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatchWarning;

        public string StrBatesNumber => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatesNumber;

        /// <summary>
        /// Like StrBatchMatchExtractedToPathFormat, this entry is not checked here for being a
        /// valid composite format string, so a malformed stored value only surfaces when a caller
        /// passes it to a formatting call.
        /// </summary>
        public string StrBatesNumberFormat => Mirilix.Core.Localization.Properties.Translated.Resources.StrBatesNumberFormat;

        public string StrBaxTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrBaxTitle;

        /// <summary>
        /// Entries whose names end in Colon are distinct source keys, not the base text with a
        /// colon appended at run time; this wrapper never adds punctuation, so any colon comes from
        /// the stored value.
        /// </summary>
        public string StrBccColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBccColon;

        /// <summary>
        /// Acronym casing in names such as StrBCFFilesType and StrBCXFilesType is kept identical on
        /// both sides of the arrow; changing it here without changing the source member breaks
        /// compilation.
        /// </summary>
        public string StrBCFFilesType => Mirilix.Core.Localization.Properties.Translated.Resources.StrBCFFilesType;

        public string StrBCXFilesType => Mirilix.Core.Localization.Properties.Translated.Resources.StrBCXFilesType;

        /// <summary>
        /// StrBefore, StrBeforeColon, StrBeforeNoSpace and StrBeforeWithSpace are four independent
        /// reads; no trimming or padding is done here, so any spacing difference among them exists
        /// only in the stored text and is returned unchanged.
        /// </summary>
        public string StrBefore => Mirilix.Core.Localization.Properties.Translated.Resources.StrBefore;

        public string StrBeforeColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBeforeColon;

        public string StrBeforeNoSpace => Mirilix.Core.Localization.Properties.Translated.Resources.StrBeforeNoSpace;

        public string StrBeforeWithSpace => Mirilix.Core.Localization.Properties.Translated.Resources.StrBeforeWithSpace;

        /// <summary>
        /// When a caller needs both StrBehavior and StrBehaviorColon, the source path is evaluated
        /// twice; the wrapper keeps no shared result between the two getters.
        /// </summary>
        public string StrBehavior => Mirilix.Core.Localization.Properties.Translated.Resources.StrBehavior;

        public string StrBehaviorColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBehaviorColon;

        public string StrBeveled => Mirilix.Core.Localization.Properties.Translated.Resources.StrBeveled;

        /// <summary>
        /// A question-style message is returned as a plain string; nothing here shows a dialog or
        /// interprets an answer, so any prompting lies with the caller.
        /// </summary>
        public string StrBexFileUnsavedQuestion => Mirilix.Core.Localization.Properties.Translated.Resources.StrBexFileUnsavedQuestion;

        public string StrBFXFileExchange => Mirilix.Core.Localization.Properties.Translated.Resources.StrBFXFileExchange;

        public string StrBfxTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrBfxTitle;

        public string StrBhxTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrBhxTitle;

        public string StrBindingColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBindingColon;

        public string StrBindPrintJobs => Mirilix.Core.Localization.Properties.Translated.Resources.StrBindPrintJobs;

        public string StrBitDepth => Mirilix.Core.Localization.Properties.Translated.Resources.StrBitDepth;

        public string StrBlackAndWhite => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlackAndWhite;

        public string StrBlackLines => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlackLines;

        /// <summary>
        /// StrBlank and StrBlank_1 reach different source members, so they may hold different text;
        /// code that needs one must name it explicitly and cannot treat the two as interchangeable.
        /// </summary>
        public string StrBlank => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlank;

        public string StrBlank_1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlank_1;

        public string StrBlankSettings => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlankSettings;

        public string StrBleedBox => Mirilix.Core.Localization.Properties.Translated.Resources.StrBleedBox;

        public string StrBlendColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendColon;

        /// <summary>
        /// StrBlendMode, StrBlendModeColon and StrBlendModes are separate entries from the per-mode
        /// labels that follow; choosing between the heading variants is up to the caller.
        /// </summary>
        public string StrBlendMode => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendMode;

        public string StrBlendModeColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeColon;

        /// <summary>
        /// The per-mode labels from here through StrBlendModeSoftLight return display text only;
        /// nothing in this class maps a label to an actual blending operation, so code that pairs a
        /// label with a mode must keep that pairing itself.
        /// </summary>
        public string StrBlendModeColor => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeColor;

        public string StrBlendModeColorBurn => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeColorBurn;

        public string StrBlendModeColorDodge => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeColorDodge;

        public string StrBlendModeDarken => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeDarken;

        public string StrBlendModeDifference => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeDifference;

        public string StrBlendModeExclusion => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeExclusion;

        public string StrBlendModeHardLight => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeHardLight;

        public string StrBlendModeHue => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeHue;

        public string StrBlendModeLighten => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeLighten;

        public string StrBlendModeLuminosity => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeLuminosity;

        public string StrBlendModeMultiply => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeMultiply;

        /// <summary>
        /// StrBlendModeNone and StrBlendModeNormal are separate keys that can hold different text,
        /// so code showing either one must not substitute the other.
        /// </summary>
        public string StrBlendModeNone => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeNone;

        public string StrBlendModeNormal => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeNormal;

        public string StrBlendModeOverlay => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeOverlay;

        public string StrBlendModes => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModes;

        public string StrBlendModeSaturation => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeSaturation;

        public string StrBlendModeScreen => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeScreen;

        public string StrBlendModeSoftLight => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModeSoftLight;

        /// <summary>
        /// StrBlendModesRemoved sits after StrBlendModeSoftLight rather than beside StrBlendModes;
        /// declaration order inside the class has no effect on behaviour, so entries can be
        /// reordered freely.
        /// </summary>
        public string StrBlendModesRemoved => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlendModesRemoved;

        public string StrBlinds => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlinds;

        public string StrBlock => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlock;

        public string StrBlockAttributeData => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlockAttributeData;

        public string StrBlue => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlue;

        /// <summary>
        /// The alphabetical run breaks here with a block of entries sharing one prefix; these
        /// getters follow exactly the same forwarding pattern as the rest and gain nothing from
        /// their position.
        /// </summary>
        public string StrMirilixAdministrator => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixAdministrator;

        public string StrMirilixAutoCADPlugin => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixAutoCADPlugin;

        public string StrMirilixBatch => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixBatch;

        public string StrMirilixConversionServer => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixConversionServer;

        public string StrMirilixConversionSettings => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixConversionSettings;

        /// <summary>
        /// Long sentence-style entries are returned whole; the wrapper neither truncates nor splits
        /// them, so any line wrapping depends on whatever displays the string.
        /// </summary>
        public string StrMirilixDoesNotDiscloseOrProvideAnyInformationAbout => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixDoesNotDiscloseOrProvideAnyInformationAbout;

        public string StrMirilixEngineLog => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixEngineLog;

        /// <summary>
        /// StrZenneTraOptions sits inside this block yet follows the same pass-through pattern as
        /// every neighbouring property.
        /// </summary>
        public string StrZenneTraOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrZenneTraOptions;

        public string StrMirilixOfficePlugin => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixOfficePlugin;

        public string StrMirilixRevu => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixRevu;

        public string StrMirilixsGoalIsSimplifyYourWorkflowByGivingYou => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixsGoalIsSimplifyYourWorkflowByGivingYou;

        public string StrMirilixSolidWorksPlugin => Mirilix.Core.Localization.Properties.Translated.Resources.StrMirilixSolidWorksPlugin;

        /// <summary>
        /// The B entries resume after the prefixed block; nothing depends on their position, so
        /// moving that block would not alter any returned value.
        /// </summary>
        public string StrBlueprintConnectsYouANetworkOfProfessionalPrinters => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlueprintConnectsYouANetworkOfProfessionalPrinters;

        public string StrBlxTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrBlxTitle;

        public string StrBold => Mirilix.Core.Localization.Properties.Translated.Resources.StrBold;

        public string StrBoldItalics => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoldItalics;

        public string StrBookmarkProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrBookmarkProperties;

        public string StrBookmarks => Mirilix.Core.Localization.Properties.Translated.Resources.StrBookmarks;

        public string StrBookmarksEllipsis => Mirilix.Core.Localization.Properties.Translated.Resources.StrBookmarksEllipsis;

        public string StrBookmarksPlusPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrBookmarksPlusPage;

        public string StrBookmarkStructure => Mirilix.Core.Localization.Properties.Translated.Resources.StrBookmarkStructure;

        public string StrBookmarkSummary => Mirilix.Core.Localization.Properties.Translated.Resources.StrBookmarkSummary;

        /// <summary>
        /// StrBoolOR returns text only; it performs no logical operation and has no link to any
        /// boolean evaluation in code.
        /// </summary>
        public string StrBoolOR => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoolOR;

        public string StrBothDocumentsAAndB => Mirilix.Core.Localization.Properties.Translated.Resources.StrBothDocumentsAAndB;

        public string StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF => Mirilix.Core.Localization.Properties.Translated.Resources.StrBothPasswordRequiredToOpenAndPermissionsSetOnPDF;

        public string StrBottom => Mirilix.Core.Localization.Properties.Translated.Resources.StrBottom;

        public string StrBottomAlignment => Mirilix.Core.Localization.Properties.Translated.Resources.StrBottomAlignment;

        /// <summary>
        /// StrBottomColon and StrBottomColon2 are separate keys; the code attaches no meaning to
        /// the numeric suffix, and the two may carry different text.
        /// </summary>
        public string StrBottomColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBottomColon;

        public string StrBottomColon2 => Mirilix.Core.Localization.Properties.Translated.Resources.StrBottomColon2;

        /// <summary>
        /// Size and color entries here are label text only; no measurement, unit or color value is
        /// produced by reading them.
        /// </summary>
        public string StrBoundaryColorColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoundaryColorColon;

        public string StrBoundarySize => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoundarySize;

        public string StrBoundarySizeColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoundarySizeColon;

        public string StrBoundingBox => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoundingBox;

        public string StrBoundingBoxColorColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoundingBoxColorColon;

        public string StrBox => Mirilix.Core.Localization.Properties.Translated.Resources.StrBox;

        public string StrBoxSize => Mirilix.Core.Localization.Properties.Translated.Resources.StrBoxSize;

        public string StrBpxTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrBpxTitle;

        public string StrBright => Mirilix.Core.Localization.Properties.Translated.Resources.StrBright;

        public string StrBrightnessColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrBrightnessColon;

        /// <summary>
        /// StrBringForward and StrBringToFront are separate strings; this class reorders nothing,
        /// it only supplies the words for such commands.
        /// </summary>
        public string StrBringForward => Mirilix.Core.Localization.Properties.Translated.Resources.StrBringForward;

        public string StrBringToFront => Mirilix.Core.Localization.Properties.Translated.Resources.StrBringToFront;

        public string StrBroken => Mirilix.Core.Localization.Properties.Translated.Resources.StrBroken;

        /// <summary>
        /// Error-style messages like this one are returned without any exception being raised;
        /// showing or logging them is the caller's decision.
        /// </summary>
        public string StrBrokenOrMissingExcelLink => Mirilix.Core.Localization.Properties.Translated.Resources.StrBrokenOrMissingExcelLink;

        public string StrBrowse => Mirilix.Core.Localization.Properties.Translated.Resources.StrBrowse;

        public string StrBrowseEllipsis => Mirilix.Core.Localization.Properties.Translated.Resources.StrBrowseEllipsis;

        public string StrBrowseForExistingDigitalIDFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrBrowseForExistingDigitalIDFile;

        public string StrBtxTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrBtxTitle;

        public string StrBuild => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuild;

        public string StrBuildAction => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuildAction;

        public string StrBuildingColumnData => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuildingColumnData;

        /// <summary>
        /// StrBuildingDocumentX is returned with its text untouched; any placeholder it may contain
        /// is not replaced here, so callers must fill it before display.
        /// </summary>
        public string StrBuildingDocumentX => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuildingDocumentX;

        public string StrBuildingXRefTree => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuildingXRefTree;

        public string StrBuiltIn => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuiltIn;

        public string StrBusy => Mirilix.Core.Localization.Properties.Translated.Resources.StrBusy;

        public string StrButt => Mirilix.Core.Localization.Properties.Translated.Resources.StrButt;

        public string StrButtonClose => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonClose;

        /// <summary>
        /// The button layout entries from here through StrButtonLayoutLabelTopIconBottom are label
        /// text only; no icon or label arrangement happens in this class, and each option's string
        /// is read independently.
        /// </summary>
        public string StrButtonLayoutIconLeftLabelRight => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutIconLeftLabelRight;

        public string StrButtonLayoutIconOnly => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutIconOnly;

        public string StrButtonLayoutIconTopLabelBottom => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutIconTopLabelBottom;

        public string StrButtonLayoutLabelLeftIconRight => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutLabelLeftIconRight;

        public string StrButtonLayoutLabelOnly => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutLabelOnly;

        public string StrButtonLayoutLabelOverIcon => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutLabelOverIcon;

        public string StrButtonLayoutLabelTopIconBottom => Mirilix.Core.Localization.Properties.Translated.Resources.StrButtonLayoutLabelTopIconBottom;

        public string StrBuyNow => Mirilix.Core.Localization.Properties.Translated.Resources.StrBuyNow;

        /// <summary>
        /// StrBy and StrBy1 read different source members; as with the other numbered pairs such as
        /// StrByDate and StrByDate1 or StrByName and StrByName1, the code assigns no meaning to the
        /// suffix.
        /// </summary>
        public string StrBy => Mirilix.Core.Localization.Properties.Translated.Resources.StrBy;

        public string StrBy1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrBy1;

        public string StrByAlpha => Mirilix.Core.Localization.Properties.Translated.Resources.StrByAlpha;

        public string StrByApplication => Mirilix.Core.Localization.Properties.Translated.Resources.StrByApplication;

        public string StrByDate => Mirilix.Core.Localization.Properties.Translated.Resources.StrByDate;

        public string StrByDate1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrByDate1;

        /// <summary>
        /// The By entries return captions only; no sorting or grouping of any collection takes
        /// place in this class.
        /// </summary>
        public string StrByDirectory => Mirilix.Core.Localization.Properties.Translated.Resources.StrByDirectory;

        public string StrByEmail => Mirilix.Core.Localization.Properties.Translated.Resources.StrByEmail;

        public string StrByEndPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrByEndPage;

        public string StrByFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrByFile;

        public string StrByFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrByFolder;

        public string StrByFullPath => Mirilix.Core.Localization.Properties.Translated.Resources.StrByFullPath;

        public string StrByID => Mirilix.Core.Localization.Properties.Translated.Resources.StrByID;

        public string StrByLayout => Mirilix.Core.Localization.Properties.Translated.Resources.StrByLayout;

        public string StrByName => Mirilix.Core.Localization.Properties.Translated.Resources.StrByName;

        public string StrByName1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrByName1;

        public string StrByPath => Mirilix.Core.Localization.Properties.Translated.Resources.StrByPath;

        public string StrByServer => Mirilix.Core.Localization.Properties.Translated.Resources.StrByServer;

        public string StrBySize => Mirilix.Core.Localization.Properties.Translated.Resources.StrBySize;

        public string StrByStartPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrByStartPage;

        /// <summary>
        /// StrBytes is a unit label with no number attached; composing a size from a count and this
        /// word, including any pluralisation, is left to the caller.
        /// </summary>
        public string StrBytes => Mirilix.Core.Localization.Properties.Translated.Resources.StrBytes;

        public string StrByType => Mirilix.Core.Localization.Properties.Translated.Resources.StrByType;

        public string StrCacheFilesLocally => Mirilix.Core.Localization.Properties.Translated.Resources.StrCacheFilesLocally;

        public string StrCADOptimized => Mirilix.Core.Localization.Properties.Translated.Resources.StrCADOptimized;

        public string StrCalculate => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalculate;

        public string StrCalculatedFields => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalculatedFields;

        public string StrCalculationField => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalculationField;

        public string StrCalibrate => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalibrate;

        /// <summary>
        /// StrCalibrateX and StrCalibrateY are separate keys; no calibration values are computed or
        /// stored here, only the two strings are returned.
        /// </summary>
        public string StrCalibrateX => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalibrateX;

        public string StrCalibrateY => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalibrateY;

        public string StrCalibration => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalibration;

        public string StrCalloutProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrCalloutProperties;

        public string StrCamera => Mirilix.Core.Localization.Properties.Translated.Resources.StrCamera;

        public string StrCameraButtonDiscard => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraButtonDiscard;

        public string StrCameraButtonKeep => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraButtonKeep;

        public string StrCameraButtonNext => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraButtonNext;

        public string StrCameraPortraitRotationInverted => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraPortraitRotationInverted;

        public string StrCameraProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraProperties;

        /// <summary>
        /// The resolution labels StrCameraResHigh, StrCameraResLow, StrCameraResMedium and
        /// StrCameraResOriginal are declared alphabetically; code building a choice list in any
        /// other order must arrange them itself.
        /// </summary>
        public string StrCameraResHigh => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraResHigh;

        public string StrCameraResLow => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraResLow;

        public string StrCameraResMedium => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraResMedium;

        public string StrCameraResOriginal => Mirilix.Core.Localization.Properties.Translated.Resources.StrCameraResOriginal;

        /// <summary>
        /// StrCancel and StrCancelAmp are distinct entries read independently, so their stored
        /// texts may differ even though the names share a prefix.
        /// </summary>
        public string StrCancel => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancel;

        public string StrCancelAmp => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelAmp;

        public string StrCancelChanges => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelChanges;

        public string StrCancelCheckOut => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelCheckOut;

        public string StrCancelCopy => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelCopy;

        public string StrCancelDownload => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelDownload;

        public string StrCancelFinalization => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelFinalization;

        public string StrCanceling => Mirilix.Core.Localization.Properties.Translated.Resources.StrCanceling;

        /// <summary>
        /// Warning messages such as this are plain strings; this class takes no action on any
        /// session, it only returns the words.
        /// </summary>
        public string StrCancelingSaveWillLoseSessionMarkups => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelingSaveWillLoseSessionMarkups;

        public string StrCancelledByUser => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelledByUser;

        public string StrCancelMigration => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelMigration;

        public string StrCancelMove => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelMove;

        public string StrCancelSync => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelSync;

        public string StrCancelUndoCheckOut => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelUndoCheckOut;

        public string StrCancelUpload => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelUpload;

        /// <summary>
        /// All cancel-related captions are independent reads, so changing one stored text never
        /// affects another entry that shares the Cancel prefix.
        /// </summary>
        public string StrCancelVerification => Mirilix.Core.Localization.Properties.Translated.Resources.StrCancelVerification;

        public string StrCanMarkupColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrCanMarkupColon;

        public string StrCannotAddBatchLinkConfig => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotAddBatchLinkConfig;

        /// <summary>
        /// StrCanNot and StrCannot prefixes appear side by side; because identifiers are
        /// case-sensitive, StrCanNotAddPackageFiles and a StrCannot entry with the same remaining
        /// name would be different members, so callers must spell each exactly.
        /// </summary>
        public string StrCanNotAddPackageFilesToSet => Mirilix.Core.Localization.Properties.Translated.Resources.StrCanNotAddPackageFilesToSet;

        public string StrCanNotAddPackageToSession => Mirilix.Core.Localization.Properties.Translated.Resources.StrCanNotAddPackageToSession;

        public string StrCanNotAddPackageFiles => Mirilix.Core.Localization.Properties.Translated.Resources.StrCanNotAddPackageFiles;

        /// <summary>
        /// StrCannotAddThePDFADocumentXToASession is returned raw; if its text holds a slot for a
        /// document, filling it is the caller's job.
        /// </summary>
        public string StrCannotAddThePDFADocumentXToASession => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotAddThePDFADocumentXToASession;

        public string StrCannotBeSaved => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotBeSaved;

        public string StrCannotCallMethodOnSeparator => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotCallMethodOnSeparator;

        /// <summary>
        /// The security messages here are chosen by whichever caller detects the matching
        /// condition; the wrapper contains no logic deciding which one applies.
        /// </summary>
        public string StrCannotChangeSecurityOnFileOpen => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotChangeSecurityOnFileOpen;

        public string StrCannotChangeSecurityOnSingedDoc => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotChangeSecurityOnSingedDoc;

        public string StrCannotChangeSecurityOnXFADoc => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotChangeSecurityOnXFADoc;

        public string StrCannotCheckInFileToSave => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotCheckInFileToSave;

        /// <summary>
        /// StrCannotCheckOutFileForEdits and StrCannotCheckOutForEditing are different keys;
        /// nothing here prefers one over the other.
        /// </summary>
        public string StrCannotCheckOutFileForEdits => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotCheckOutFileForEdits;

        /// <summary>
        /// New entries can be appended after this one or placed anywhere in the class; placement
        /// changes neither which source member is read nor the returned value.
        /// </summary>
        public string StrCannotCheckOutForEditing => Mirilix.Core.Localization.Properties.Translated.Resources.StrCannotCheckOutForEditing;
    }
}
