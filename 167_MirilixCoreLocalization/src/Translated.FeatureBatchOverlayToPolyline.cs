/*
 * Exposes localized user-interface strings as read-only instance properties on the sealed partial
 * class Translated, where every property forwards to the static member of the same name on
 * Mirilix.Core.Localization.Properties.Translated.Resources. No value is stored here; each get
 * goes back to that Resources class, so callers see whatever text it returns at the moment of the
 * call. Data only flows one way, from the Resources class out through these getters, and there is
 * no shared state and no required call order. Code holding a Translated instance reads the strings
 * through that object rather than naming the static Resources class directly.
 */
namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// The property name and the Resources member name are identical on both sides of the
        /// arrow, and the rest of the file keeps the same one-to-one match. Renaming a resource key
        /// therefore means changing the name after Resources here too, and keeping the left-hand
        /// name stable avoids breaking callers.
        /// </summary>
        public string StrFeatureBatchOverlayPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchOverlayPages;

        /// <summary>
        /// The body is an expression-bodied getter with no backing field, so nothing is cached. Two
        /// reads of this property can return different text if the Resources class returns a
        /// different value between them.
        /// </summary>
        public string StrFeatureBatchProcessing => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchProcessing;

        public string StrFeatureBatchReduceFileSize => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchReduceFileSize;

        public string StrFeatureBatchRotatePages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchRotatePages;

        /// <summary>
        /// Adding a new string follows the pattern shown here: create the resource entry, then add
        /// one line whose property name repeats the resource key exactly. The forwarding line only
        /// compiles once the Resources class has a member of that name.
        /// </summary>
        public string StrFeatureBatchScript => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchScript;

        public string StrFeatureBatchSlipsheetPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchSlipsheetPages;

        public string StrFeatureBatchSplitDocuments => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchSplitDocuments;

        /// <summary>
        /// The getter forwards the value untouched, exactly as the Resources member returns it,
        /// with no trimming, formatting or fallback text applied in this class.
        /// </summary>
        public string StrFeatureMirilixUniversity => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMirilixUniversity;

        public string StrFeatureCalibrate => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCalibrate;

        public string StrFeatureCallout => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCallout;

        public string StrFeatureCapture => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCapture;

        public string StrFeatureCertifyDocument => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCertifyDocument;

        /// <summary>
        /// Every getter in this file returns a plain string with no arguments. If the resource text
        /// holds format placeholders, filling them is left to the caller, since nothing here calls
        /// string.Format.
        /// </summary>
        public string StrFeatureChangeSequenceNumber => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureChangeSequenceNumber;

        public string StrFeatureChangeTemplateFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureChangeTemplateFolder;

        public string StrFeatureCheckSpellingInMarkups => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCheckSpellingInMarkups;

        public string StrFeatureClearCertificate => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureClearCertificate;

        public string StrFeatureClipboard => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureClipboard;

        public string StrFeatureClockwise => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureClockwise;

        public string StrFeatureCloseAll => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCloseAll;

        public string StrFeatureCloseOtherTabs => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCloseOtherTabs;

        public string StrFeatureCloud => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCloud;

        /// <summary>
        /// StrFeatureCloud and StrFeatureCloud9 read two separate resource keys. Editing the text
        /// of one leaves the other unchanged, because each property points at its own member.
        /// </summary>
        public string StrFeatureCloud9 => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCloud9;

        public string StrFeatureCombinePDFs => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCombinePDFs;

        public string StrFeatureCommandBar => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCommandBar;

        public string StrFeatureCompareDocuments => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCompareDocuments;

        public string StrFeatureComparison => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureComparison;

        public string StrFeatureContact => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureContact;

        public string StrFeatureContactTechnicalSupport => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureContactTechnicalSupport;

        public string StrFeatureContinuous => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureContinuous;

        public string StrFeatureContinuousmode => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureContinuousmode;

        public string StrFeatureContinuousSidebySideMode => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureContinuousSidebySideMode;

        public string StrFeatureControlPoint => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureControlPoint;

        public string StrFeatureControlPointConvert => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureControlPointConvert;

        /// <summary>
        /// The name is used as it stands, with the same spelling on both sides. Any change to the
        /// spelling has to be made in the resource key, in this property and in every caller
        /// together.
        /// </summary>
        public string StrFeatureControlPointSubract => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureControlPointSubract;

        public string StrFeatureConvertControlPoint => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureConvertControlPoint;

        public string StrFeatureConverttoArc => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureConverttoArc;

        public string StrFeatureCopyPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCopyPages;

        public string StrFeatureCounterclockwise => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCounterclockwise;

        public string StrFeatureCreateBookmarks => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCreateBookmarks;

        public string StrFeatureCreateHyperlinksfromURLs => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCreateHyperlinksfromURLs;

        public string StrFeatureCreateLayeredPDF => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCreateLayeredPDF;

        public string StrFeatureCreateLegend => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCreateLegend;

        public string StrFeatureCreatePDF => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCreatePDF;

        /// <summary>
        /// StrFeatureCreatePDF2 forwards to its own key, separate from StrFeatureCreatePDF. The two
        /// properties share no value, so they can hold different text.
        /// </summary>
        public string StrFeatureCreatePDF2 => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCreatePDF2;

        public string StrFeatureCropPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCropPages;

        public string StrFeatureCut => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCut;

        public string StrFeatureCutContent => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureCutContent;

        public string StrFeatureData => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureData;

        /// <summary>
        /// These properties are not kept in strict alphabetical order;
        /// StrFeatureDeleteItemFromGroup sits before StrFeatureDebug. When searching for a member,
        /// look it up by name rather than by its position.
        /// </summary>
        public string StrFeatureDeleteItemFromGroup => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDeleteItemFromGroup;

        public string StrFeatureDebug => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDebug;

        public string StrFeatureDeletePages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDeletePages;

        public string StrFeatureDeselectAllText => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDeselectAllText;

        public string StrFeatureDeskew => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDeskew;

        public string StrFeatureDetach => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDetach;

        public string StrFeatureDigitalIDs => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDigitalIDs;

        public string StrFeatureDisableLineWeights => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDisableLineWeights;

        public string StrFeatureDocument => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDocument;

        public string StrFeatureDocumentProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDocumentProperties;

        public string StrFeatureDocumentSecurity => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureDocumentSecurity;

        public string StrFeatureEditAction => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEditAction;

        public string StrFeatureEditContents => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEditContents;

        public string StrFeatureEditSpaces => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEditSpaces;

        public string StrFeatureEllipse => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEllipse;

        public string StrFeatureEllipseSketchToScale => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEllipseSketchToScale;

        public string StrFeatureEmail => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEmail;

        public string StrFeatureEmailPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEmailPages;

        public string StrFeatureEraser => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureEraser;

        public string StrFeatureExcelWorkbook => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExcelWorkbook;

        /// <summary>
        /// StrFeatureExcelWorkbook97 and StrFeatureExcelWorkbook are separate keys, following the
        /// same one-property-per-key rule as the rest of the file.
        /// </summary>
        public string StrFeatureExcelWorkbook97 => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExcelWorkbook97;

        public string StrFeatureExploreDocumentFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExploreDocumentFolder;

        public string StrFeatureExportAs => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExportAs;

        public string StrFeatureExportCaptureMedia => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExportCaptureMedia;

        public string StrFeatureExportData => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExportData;

        public string StrFeatureExportMarkups => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExportMarkups;

        public string StrFeatureExtractPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureExtractPages;

        public string StrFeatureFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFile;

        public string StrFeatureFirstPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFirstPage;

        public string StrFeatureFitPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFitPage;

        public string StrFeatureFitWidth => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFitWidth;

        public string StrFeatureFlag => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlag;

        /// <summary>
        /// Singular and plural forms such as StrFeatureFlag and StrFeatureFlags are separate
        /// resources. Neither property is built from the other, so each must be translated on its
        /// own.
        /// </summary>
        public string StrFeatureFlags => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlags;

        public string StrFeatureFlatten => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlatten;

        public string StrFeatureFlattenMarkups => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlattenMarkups;

        public string StrFeatureFlipHorizontal => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlipHorizontal;

        public string StrFeatureFlipText => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlipText;

        public string StrFeatureFlipVertical => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFlipVertical;

        public string StrFeatureForm => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureForm;

        public string StrFeatureFormatPainter => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFormatPainter;

        public string StrFeatureForms => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureForms;

        public string StrFeatureFromFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFromFile;

        public string StrFeatureFromMultipleFiles => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFromMultipleFiles;

        public string StrFeatureFromScannerorCamera => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFromScannerorCamera;

        public string StrFeatureFullScreen => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureFullScreen;

        public string StrFeatureGoToPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureGoToPage;

        public string StrFeatureGroup => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureGroup;

        public string StrFeatureHatchPatternSets => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHatchPatternSets;

        public string StrFeatureHeaderAndFooter => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHeaderAndFooter;

        public string StrFeatureHelp => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHelp;

        public string StrFeatureHide => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHide;

        public string StrFeatureHidePanels => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHidePanels;

        public string StrFeatureHighlight => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHighlight;

        public string StrFeatureHighlightSelectedText => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHighlightSelectedText;

        public string StrFeatureHighlightSpaces => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHighlightSpaces;

        public string StrFeatureHistory => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHistory;

        public string StrFeatureHyperlink => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureHyperlink;

        public string StrFeatureImage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureImage;

        public string StrFeatureImageFromScanner => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureImageFromScanner;

        public string StrFeatureImport => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureImport;

        public string StrFeatureImportData => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureImportData;

        public string StrFeatureImportTemplate => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureImportTemplate;

        public string StrFeatureInsert => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInsert;

        public string StrFeatureInsertBlankPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInsertBlankPage;

        public string StrFeatureInsertFromScanner => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInsertFromScanner;

        public string StrFeatureInsertLayeredPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInsertLayeredPage;

        public string StrFeatureInsertPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInsertPages;

        public string StrFeatureInsertTextAtCursor => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInsertTextAtCursor;

        public string StrFeatureInterface => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureInterface;

        public string StrFeatureKeyboardShortcuts => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureKeyboardShortcuts;

        public string StrFeatureLasso => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLasso;

        public string StrFeatureLastPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLastPage;

        public string StrFeatureLayer => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLayer;

        public string StrFeatureLicensingAndRegistrationSupport => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLicensingAndRegistrationSupport;

        /// <summary>
        /// StrFeatureLine and StrFeatureLines follow the same rule: they are two independent
        /// lookups, and the text of one is never derived from the other.
        /// </summary>
        public string StrFeatureLine => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLine;

        public string StrFeatureLines => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLines;

        public string StrFeatureLineStyleSets => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLineStyleSets;

        public string StrFeatureLock => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLock;

        public string StrFeatureLookUp => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureLookUp;

        public string StrFeatureMakeASuggestion => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMakeASuggestion;

        public string StrFeatureManageSettings => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureManageSettings;

        public string StrFeatureMarkForRedaction => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMarkForRedaction;

        public string StrFeatureMarkTextForRedaction => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMarkTextForRedaction;

        public string StrFeatureMarkup => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMarkup;

        public string StrFeatureMarkupLegend => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMarkupLegend;

        public string StrFeatureMarkups => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMarkups;

        public string StrFeatureMarkupSpellingMistakes => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMarkupSpellingMistakes;

        public string StrFeatureMeasure => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasure;

        public string StrFeatureMeasureArea => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasureArea;

        public string StrFeatureMeasureGeometric => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasureGeometric;

        public string StrFeatureMeasureLength => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasureLength;

        public string StrFeatureMeasurePerimeter => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasurePerimeter;

        public string StrFeatureMeasurePolylength => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasurePolylength;

        public string StrFeatureMeasureRadius => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasureRadius;

        public string StrFeatureMeasureTool => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasureTool;

        public string StrFeatureMeasureVolume => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMeasureVolume;

        public string StrFeatureMenuBar => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMenuBar;

        public string StrFeatureMergeCounts => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMergeCounts;

        public string StrFeatureMergeData => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMergeData;

        public string StrFeatureMigrateTypewrittenText => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureMigrateTypewrittenText;

        public string StrFeatureNavigate => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNavigate;

        public string StrFeatureNavigation => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNavigation;

        public string StrFeatureNavigationBar => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNavigationBar;

        /// <summary>
        /// Str3DNavigation lacks the StrFeature prefix used by its neighbours. It still forwards to
        /// the Resources member of exactly its own name, so code looking for it must use
        /// Str3DNavigation.
        /// </summary>
        public string Str3DNavigation => Mirilix.Core.Localization.Properties.Translated.Resources.Str3DNavigation;

        public string StrFeatureNew => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNew;

        public string StrFeatureNewStudioDashboardTab => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNewStudioDashboardTab;

        public string StrFeatureNextDocument => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNextDocument;

        public string StrFeatureNextMeasurement => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNextMeasurement;

        public string StrFeatureNextPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNextPage;

        public string StrFeatureNextView => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNextView;

        public string StrFeatureNote => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNote;

        public string StrFeatureNumberPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureNumberPages;

        public string StrFeatureOCR => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureOCR;

        public string StrFeatureOneFullPage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureOneFullPage;

        public string StrFeatureOpen => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureOpen;

        public string StrFeatureOpenPopUpNote => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureOpenPopUpNote;

        public string StrFeatureOpenStudioProjectTab => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureOpenStudioProjectTab;

        public string StrFeatureOrder => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureOrder;

        public string StrFeaturePageDown => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePageDown;

        public string StrFeaturePageLabelRename => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePageLabelRename;

        public string StrFeaturePageLabelReset => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePageLabelReset;

        public string StrFeaturePageLayout => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePageLayout;

        public string StrFeaturePages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePages;

        public string StrFeaturePageSetup => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePageSetup;

        public string StrFeaturePageUp => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePageUp;

        public string StrFeaturePaint => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePaint;

        public string StrFeaturePan => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePan;

        public string StrFeaturePaste => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePaste;

        public string StrFeaturePasteInPlace => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePasteInPlace;

        public string StrFeaturePastePages => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePastePages;

        public string StrFeaturePDFArchive => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFArchive;

        /// <summary>
        /// StrFeaturePDFCompressed15, StrFeaturePDFCompressed16 and StrFeaturePDFCompressed17 are
        /// three distinct keys read independently. Adding another one in this series needs both a
        /// new resource entry and a new forwarding line.
        /// </summary>
        public string StrFeaturePDFCompressed15 => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFCompressed15;

        public string StrFeaturePDFCompressed16 => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFCompressed16;

        public string StrFeaturePDFCompressed17 => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFCompressed17;

        public string StrFeaturePDFPackage => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFPackage;

        public string StrFeaturePDFSummary => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFSummary;

        public string StrFeaturePDFUncompressed => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePDFUncompressed;

        public string StrFeaturePen => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePen;

        public string StrFeaturePhotoFromCamera => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePhotoFromCamera;

        public string StrFeaturePhotoFromFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePhotoFromFile;

        public string StrFeaturePolygon => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePolygon;

        public string StrFeaturePolygonCutout => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePolygonCutout;

        public string StrFeaturePolygonSketchToScale => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePolygonSketchToScale;

        /// <summary>
        /// This is the last forwarding property in this part of the class, and it follows the same
        /// single-expression pattern, reading StrFeaturePolyline from Resources on each get.
        /// </summary>
        public string StrFeaturePolyline => Mirilix.Core.Localization.Properties.Translated.Resources.StrFeaturePolyline;
    }
}
