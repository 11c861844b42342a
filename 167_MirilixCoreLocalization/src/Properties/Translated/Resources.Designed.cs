/*
 * Exposes localized text as static, read-only string properties on the Resources class, one
 * property per resource key. Each getter calls ResourceManager.GetString with a key literal
 * identical to the property's own name, together with the class's resourceCulture, and returns the
 * result without caching, checking or changing it. The only state involved is held in those two
 * members, so a change to resourceCulture changes what every later read returns. No call order is
 * required beyond those members being usable when a getter runs. Keys are matched as whole
 * strings, so suffixes, casing and word order each select a different entry.
 */
namespace Mirilix.Core.Localization.Properties.Translated
{
    public partial class Resources
    {
        /// <summary>
        /// Each getter in this class follows one rule: it passes a key literal identical to the
        /// property name. Reading StrFeatureMirilixUniversity queries the entry
        /// "StrFeatureMirilixUniversity". Renaming the property without editing the literal keeps
        /// the old key, and editing only the literal points the property at a different entry.
        /// </summary>
        public static string StrFeatureMirilixUniversity
        {
            // Only a getter is declared, so the text cannot be assigned through the property.
            // Changing what it yields means changing the resource entry or the culture used for
            // the lookup.
            get
            {
                // The getter adds no null check, default or formatting, so whatever GetString
                // produces is handed straight back. With the standard ResourceManager, a null
                // culture argument makes that call use the current thread's UI culture.
                return ResourceManager.GetString("StrFeatureMirilixUniversity", resourceCulture);
            }
        }
        /// <summary>
        /// Nothing is cached in the getter. Two consecutive reads perform two separate lookups,
        /// which is what lets a later change of resourceCulture take effect without any change to
        /// this property.
        /// </summary>
        public static string StrFeatureCalibrate
        {
            get
            {
                // Every getter here passes the same resourceCulture member, so setting it once
                // switches the language of all these properties together. No property has a
                // culture of its own.
                return ResourceManager.GetString("StrFeatureCalibrate", resourceCulture);
            }
        }
        /// <summary>
        /// Culture fallback happens inside GetString, not in this getter. With the standard
        /// ResourceManager, a request for fr-CA that finds no "StrFeatureCallout" entry for that
        /// culture tries fr next, and then the neutral resources.
        /// </summary>
        public static string StrFeatureCallout
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCallout", resourceCulture);
            }
        }
        /// <summary>
        /// Two failure shapes reach the caller unchanged. If a resource set is found but has no
        /// "StrFeatureCapture" entry, the standard GetString returns null. If no usable resources
        /// exist even for the neutral culture, it throws MissingManifestResourceException instead.
        /// </summary>
        public static string StrFeatureCapture
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCapture", resourceCulture);
            }
        }
        /// <summary>
        /// Code that reads this property is checked by the compiler, but the key literal inside is
        /// only checked at runtime. A key with no entry still compiles, and the gap only shows when
        /// the property is read.
        /// </summary>
        public static string StrFeatureCertifyDocument
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCertifyDocument", resourceCulture);
            }
        }
        /// <summary>
        /// The standard GetString requires the stored value to be a string. If the entry under
        /// "StrFeatureChangeSequenceNumber" held another type, the read would throw
        /// InvalidOperationException rather than return a converted value.
        /// </summary>
        public static string StrFeatureChangeSequenceNumber
        {
            get
            {
                return ResourceManager.GetString("StrFeatureChangeSequenceNumber", resourceCulture);
            }
        }
        public static string StrFeatureChangeTemplateFolder
        {
            get
            {
                return ResourceManager.GetString("StrFeatureChangeTemplateFolder", resourceCulture);
            }
        }
        /// <summary>
        /// Reading this property only fetches text. The getter performs no spell checking or other
        /// action that the key name suggests, so it can be read at any time, for example while
        /// building a menu.
        /// </summary>
        public static string StrFeatureCheckSpellingInMarkups
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCheckSpellingInMarkups", resourceCulture);
            }
        }
        public static string StrFeatureClearCertificate
        {
            get
            {
                return ResourceManager.GetString("StrFeatureClearCertificate", resourceCulture);
            }
        }
        public static string StrFeatureClipboard
        {
            get
            {
                return ResourceManager.GetString("StrFeatureClipboard", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureClockwise and StrFeatureCounterclockwise are unrelated as far as lookup goes.
        /// Neither text is derived from the other, so each culture needs its own entry for both
        /// keys.
        /// </summary>
        public static string StrFeatureClockwise
        {
            get
            {
                return ResourceManager.GetString("StrFeatureClockwise", resourceCulture);
            }
        }
        public static string StrFeatureCloseAll
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCloseAll", resourceCulture);
            }
        }
        public static string StrFeatureCloseOtherTabs
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCloseOtherTabs", resourceCulture);
            }
        }
        /// <summary>
        /// Lookup matches whole keys. "StrFeatureCloud" never picks up the entry for
        /// "StrFeatureCloud9", or the reverse, even though one key is a prefix of the other.
        /// </summary>
        public static string StrFeatureCloud
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCloud", resourceCulture);
            }
        }
        /// <summary>
        /// The trailing digit is simply part of the key string. This getter reads its own entry and
        /// shares nothing with StrFeatureCloud.
        /// </summary>
        public static string StrFeatureCloud9
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCloud9", resourceCulture);
            }
        }
        public static string StrFeatureCombinePDFs
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCombinePDFs", resourceCulture);
            }
        }
        public static string StrFeatureCommandBar
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCommandBar", resourceCulture);
            }
        }
        public static string StrFeatureCompareDocuments
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCompareDocuments", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureComparison and StrFeatureCompareDocuments read separate entries. Editing the
        /// text of one leaves the other as it was.
        /// </summary>
        public static string StrFeatureComparison
        {
            get
            {
                return ResourceManager.GetString("StrFeatureComparison", resourceCulture);
            }
        }
        public static string StrFeatureContact
        {
            get
            {
                return ResourceManager.GetString("StrFeatureContact", resourceCulture);
            }
        }
        public static string StrFeatureContactTechnicalSupport
        {
            get
            {
                return ResourceManager.GetString("StrFeatureContactTechnicalSupport", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureContinuous, StrFeatureContinuousmode and StrFeatureContinuousSidebySideMode
        /// share a stem but are three independent keys, each resolved on its own.
        /// </summary>
        public static string StrFeatureContinuous
        {
            get
            {
                return ResourceManager.GetString("StrFeatureContinuous", resourceCulture);
            }
        }
        /// <summary>
        /// The standard ResourceManager matches keys case-sensitively unless its IgnoreCase
        /// property is set. This entry must therefore be stored as "StrFeatureContinuousmode" with
        /// a lowercase m; an entry named "StrFeatureContinuousMode" would not match.
        /// </summary>
        public static string StrFeatureContinuousmode
        {
            get
            {
                return ResourceManager.GetString("StrFeatureContinuousmode", resourceCulture);
            }
        }
        /// <summary>
        /// The same casing rule covers "Sideby" inside this key, which is matched letter for letter
        /// as written.
        /// </summary>
        public static string StrFeatureContinuousSidebySideMode
        {
            get
            {
                return ResourceManager.GetString("StrFeatureContinuousSidebySideMode", resourceCulture);
            }
        }
        public static string StrFeatureControlPoint
        {
            get
            {
                return ResourceManager.GetString("StrFeatureControlPoint", resourceCulture);
            }
        }
        /// <summary>
        /// Word order is part of the key. "StrFeatureControlPointConvert" and
        /// "StrFeatureConvertControlPoint" are two entries, and translating one does not fill the
        /// other.
        /// </summary>
        public static string StrFeatureControlPointConvert
        {
            get
            {
                return ResourceManager.GetString("StrFeatureControlPointConvert", resourceCulture);
            }
        }
        /// <summary>
        /// The property name and the key literal are spelled identically. Changing the spelling of
        /// only one of them makes this property read a different entry, which may not exist.
        /// </summary>
        public static string StrFeatureControlPointSubract
        {
            get
            {
                return ResourceManager.GetString("StrFeatureControlPointSubract", resourceCulture);
            }
        }
        public static string StrFeatureConvertControlPoint
        {
            get
            {
                return ResourceManager.GetString("StrFeatureConvertControlPoint", resourceCulture);
            }
        }
        public static string StrFeatureConverttoArc
        {
            get
            {
                return ResourceManager.GetString("StrFeatureConverttoArc", resourceCulture);
            }
        }
        public static string StrFeatureCopyPages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCopyPages", resourceCulture);
            }
        }
        public static string StrFeatureCounterclockwise
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCounterclockwise", resourceCulture);
            }
        }
        public static string StrFeatureCreateBookmarks
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCreateBookmarks", resourceCulture);
            }
        }
        public static string StrFeatureCreateHyperlinksfromURLs
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCreateHyperlinksfromURLs", resourceCulture);
            }
        }
        public static string StrFeatureCreateLayeredPDF
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCreateLayeredPDF", resourceCulture);
            }
        }
        public static string StrFeatureCreateLegend
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCreateLegend", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureCreatePDF and StrFeatureCreatePDF2 are distinct keys. The suffix 2 is not an
        /// index into anything; it only makes the key string different.
        /// </summary>
        public static string StrFeatureCreatePDF
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCreatePDF", resourceCulture);
            }
        }
        public static string StrFeatureCreatePDF2
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCreatePDF2", resourceCulture);
            }
        }
        public static string StrFeatureCropPages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCropPages", resourceCulture);
            }
        }
        public static string StrFeatureCut
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCut", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureCutContent is looked up independently of StrFeatureCut. A culture that
        /// translates only one of them returns fallback text for the other.
        /// </summary>
        public static string StrFeatureCutContent
        {
            get
            {
                return ResourceManager.GetString("StrFeatureCutContent", resourceCulture);
            }
        }
        public static string StrFeatureData
        {
            get
            {
                return ResourceManager.GetString("StrFeatureData", resourceCulture);
            }
        }
        /// <summary>
        /// No conditional compilation surrounds this property, so it exists and performs its lookup
        /// in every build configuration, like the rest.
        /// </summary>
        public static string StrFeatureDebug
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDebug", resourceCulture);
            }
        }
        public static string StrFeatureDeleteItemFromGroup
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDeleteItemFromGroup", resourceCulture);
            }
        }
        public static string StrFeatureDeletePages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDeletePages", resourceCulture);
            }
        }
        public static string StrFeatureDeselectAllText
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDeselectAllText", resourceCulture);
            }
        }
        public static string StrFeatureDeskew
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDeskew", resourceCulture);
            }
        }
        public static string StrFeatureDetach
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDetach", resourceCulture);
            }
        }
        public static string StrFeatureDigitalIDs
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDigitalIDs", resourceCulture);
            }
        }
        public static string StrFeatureDisableLineWeights
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDisableLineWeights", resourceCulture);
            }
        }
        /// <summary>
        /// Entries are not grouped by prefix. StrFeatureDocument, StrFeatureDocumentProperties and
        /// StrFeatureDocumentSecurity each need their own entry in every culture that should
        /// translate them.
        /// </summary>
        public static string StrFeatureDocument
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDocument", resourceCulture);
            }
        }
        public static string StrFeatureDocumentProperties
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDocumentProperties", resourceCulture);
            }
        }
        public static string StrFeatureDocumentSecurity
        {
            get
            {
                return ResourceManager.GetString("StrFeatureDocumentSecurity", resourceCulture);
            }
        }
        public static string StrFeatureEdit
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEdit", resourceCulture);
            }
        }
        public static string StrFeatureEditAction
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEditAction", resourceCulture);
            }
        }
        public static string StrFeatureEditContents
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEditContents", resourceCulture);
            }
        }
        public static string StrFeatureEditSpaces
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEditSpaces", resourceCulture);
            }
        }
        public static string StrFeatureEllipse
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEllipse", resourceCulture);
            }
        }
        public static string StrFeatureEllipseSketchToScale
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEllipseSketchToScale", resourceCulture);
            }
        }
        public static string StrFeatureEmail
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEmail", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureEmailPages shares no text with StrFeatureEmail. Each getter issues its own
        /// GetString call with its own literal.
        /// </summary>
        public static string StrFeatureEmailPages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEmailPages", resourceCulture);
            }
        }
        public static string StrFeatureEraser
        {
            get
            {
                return ResourceManager.GetString("StrFeatureEraser", resourceCulture);
            }
        }
        public static string StrFeatureExcelWorkbook
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExcelWorkbook", resourceCulture);
            }
        }
        /// <summary>
        /// The digits in "StrFeatureExcelWorkbook97" are part of the key and are not parsed. The
        /// property always reads that fixed entry, never the one for StrFeatureExcelWorkbook.
        /// </summary>
        public static string StrFeatureExcelWorkbook97
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExcelWorkbook97", resourceCulture);
            }
        }
        public static string StrFeatureExploreDocumentFolder
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExploreDocumentFolder", resourceCulture);
            }
        }
        public static string StrFeatureExportAs
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExportAs", resourceCulture);
            }
        }
        public static string StrFeatureExportCaptureMedia
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExportCaptureMedia", resourceCulture);
            }
        }
        public static string StrFeatureExportData
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExportData", resourceCulture);
            }
        }
        public static string StrFeatureExportMarkups
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExportMarkups", resourceCulture);
            }
        }
        public static string StrFeatureExtractPages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureExtractPages", resourceCulture);
            }
        }
        public static string StrFeatureFile
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFile", resourceCulture);
            }
        }
        public static string StrFeatureFirstPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFirstPage", resourceCulture);
            }
        }
        public static string StrFeatureFitPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFitPage", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureFitPage1 looks up "StrFeatureFitPage1" and never "StrFeatureFitPage". The two
        /// can hold different text in any culture.
        /// </summary>
        public static string StrFeatureFitPage1
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFitPage1", resourceCulture);
            }
        }
        public static string StrFeatureFitWidth
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFitWidth", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureFitWidth1 pairs with StrFeatureFitWidth the same way: two keys, two lookups,
        /// with no link between their values.
        /// </summary>
        public static string StrFeatureFitWidth1
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFitWidth1", resourceCulture);
            }
        }
        public static string StrFeatureFlag
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlag", resourceCulture);
            }
        }
        /// <summary>
        /// Singular and plural forms are separate keys. StrFeatureFlags can be translated while
        /// StrFeatureFlag falls back, or the reverse.
        /// </summary>
        public static string StrFeatureFlags
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlags", resourceCulture);
            }
        }
        public static string StrFeatureFlatten
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlatten", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureFlatten, StrFeatureFlattenAs and StrFeatureFlattenMarkups are three flat keys.
        /// Nothing here composes one text from another.
        /// </summary>
        public static string StrFeatureFlattenAs
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlattenAs", resourceCulture);
            }
        }
        public static string StrFeatureFlattenMarkups
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlattenMarkups", resourceCulture);
            }
        }
        public static string StrFeatureFlipHorizontal
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlipHorizontal", resourceCulture);
            }
        }
        public static string StrFeatureFlipText
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlipText", resourceCulture);
            }
        }
        public static string StrFeatureFlipVertical
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFlipVertical", resourceCulture);
            }
        }
        public static string StrFeatureForm
        {
            get
            {
                return ResourceManager.GetString("StrFeatureForm", resourceCulture);
            }
        }
        public static string StrFeatureFormatPainter
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFormatPainter", resourceCulture);
            }
        }
        /// <summary>
        /// Declaration order has no effect on lookup. StrFeatureForms is declared after
        /// StrFeatureFormatPainter and is still read purely by its own key.
        /// </summary>
        public static string StrFeatureForms
        {
            get
            {
                return ResourceManager.GetString("StrFeatureForms", resourceCulture);
            }
        }
        public static string StrFeatureFromFile
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFromFile", resourceCulture);
            }
        }
        public static string StrFeatureFromMultipleFiles
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFromMultipleFiles", resourceCulture);
            }
        }
        public static string StrFeatureFromScannerorCamera
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFromScannerorCamera", resourceCulture);
            }
        }
        public static string StrFeatureFullScreen
        {
            get
            {
                return ResourceManager.GetString("StrFeatureFullScreen", resourceCulture);
            }
        }
        public static string StrFeatureGoToPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureGoToPage", resourceCulture);
            }
        }
        public static string StrFeatureGroup
        {
            get
            {
                return ResourceManager.GetString("StrFeatureGroup", resourceCulture);
            }
        }
        public static string StrFeatureHatchPatternSets
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHatchPatternSets", resourceCulture);
            }
        }
        public static string StrFeatureHeaderAndFooter
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHeaderAndFooter", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureHelp, StrFeatureHelpKeyShortcuts, StrFeatureHelpReportIssue and
        /// StrFeatureHelpTutorials are independent keys. StrFeatureHelp does not supply a prefix or
        /// parent text for the others.
        /// </summary>
        public static string StrFeatureHelp
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHelp", resourceCulture);
            }
        }
        public static string StrFeatureHelpKeyShortcuts
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHelpKeyShortcuts", resourceCulture);
            }
        }
        public static string StrFeatureHelpReportIssue
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHelpReportIssue", resourceCulture);
            }
        }
        public static string StrFeatureHelpTutorials
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHelpTutorials", resourceCulture);
            }
        }
        public static string StrFeatureHide
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHide", resourceCulture);
            }
        }
        public static string StrFeatureHidePanels
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHidePanels", resourceCulture);
            }
        }
        public static string StrFeatureHighlight
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHighlight", resourceCulture);
            }
        }
        public static string StrFeatureHighlightSelectedText
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHighlightSelectedText", resourceCulture);
            }
        }
        public static string StrFeatureHighlightSpaces
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHighlightSpaces", resourceCulture);
            }
        }
        public static string StrFeatureHistory
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHistory", resourceCulture);
            }
        }
        public static string StrFeatureHyperlink
        {
            get
            {
                return ResourceManager.GetString("StrFeatureHyperlink", resourceCulture);
            }
        }
        public static string StrFeatureImage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureImage", resourceCulture);
            }
        }
        public static string StrFeatureImageFromScanner
        {
            get
            {
                return ResourceManager.GetString("StrFeatureImageFromScanner", resourceCulture);
            }
        }
        public static string StrFeatureImport
        {
            get
            {
                return ResourceManager.GetString("StrFeatureImport", resourceCulture);
            }
        }
        public static string StrFeatureImportData
        {
            get
            {
                return ResourceManager.GetString("StrFeatureImportData", resourceCulture);
            }
        }
        public static string StrFeatureImportTemplate
        {
            get
            {
                return ResourceManager.GetString("StrFeatureImportTemplate", resourceCulture);
            }
        }
        public static string StrFeatureInsert
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInsert", resourceCulture);
            }
        }
        public static string StrFeatureInsertBlankPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInsertBlankPage", resourceCulture);
            }
        }
        public static string StrFeatureInsertFromScanner
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInsertFromScanner", resourceCulture);
            }
        }
        public static string StrFeatureInsertLayeredPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInsertLayeredPage", resourceCulture);
            }
        }
        public static string StrFeatureInsertPages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInsertPages", resourceCulture);
            }
        }
        public static string StrFeatureInsertTextAtCursor
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInsertTextAtCursor", resourceCulture);
            }
        }
        public static string StrFeatureInterface
        {
            get
            {
                return ResourceManager.GetString("StrFeatureInterface", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureKeyboardShortcuts and StrFeatureHelpKeyShortcuts are different keys, so each
        /// culture needs entries for both.
        /// </summary>
        public static string StrFeatureKeyboardShortcuts
        {
            get
            {
                return ResourceManager.GetString("StrFeatureKeyboardShortcuts", resourceCulture);
            }
        }
        public static string StrFeatureLasso
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLasso", resourceCulture);
            }
        }
        public static string StrFeatureLastPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLastPage", resourceCulture);
            }
        }
        public static string StrFeatureLayer
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLayer", resourceCulture);
            }
        }
        public static string StrFeatureLicensingAndRegistrationSupport
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLicensingAndRegistrationSupport", resourceCulture);
            }
        }
        public static string StrFeatureLine
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLine", resourceCulture);
            }
        }
        public static string StrFeatureLines
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLines", resourceCulture);
            }
        }
        public static string StrFeatureLineStyleSets
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLineStyleSets", resourceCulture);
            }
        }
        public static string StrFeatureLock
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLock", resourceCulture);
            }
        }
        public static string StrFeatureLookUp
        {
            get
            {
                return ResourceManager.GetString("StrFeatureLookUp", resourceCulture);
            }
        }
        public static string StrFeatureMakeASuggestion
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMakeASuggestion", resourceCulture);
            }
        }
        public static string StrFeatureManageSettings
        {
            get
            {
                return ResourceManager.GetString("StrFeatureManageSettings", resourceCulture);
            }
        }
        public static string StrFeatureMarkForRedaction
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMarkForRedaction", resourceCulture);
            }
        }
        public static string StrFeatureMarkTextForRedaction
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMarkTextForRedaction", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureMarkup, StrFeatureMarkups and StrFeatureMarkupLegend are looked up separately,
        /// and so is StrFeatureMarkupSpellingMistakes.
        /// </summary>
        public static string StrFeatureMarkup
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMarkup", resourceCulture);
            }
        }
        public static string StrFeatureMarkupLegend
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMarkupLegend", resourceCulture);
            }
        }
        public static string StrFeatureMarkups
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMarkups", resourceCulture);
            }
        }
        public static string StrFeatureMarkupSpellingMistakes
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMarkupSpellingMistakes", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureMeasure and each StrFeatureMeasure-prefixed property below read their own
        /// fixed key. No measurement is computed; only text is returned.
        /// </summary>
        public static string StrFeatureMeasure
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasure", resourceCulture);
            }
        }
        public static string StrFeatureMeasureArea
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureArea", resourceCulture);
            }
        }
        public static string StrFeatureMeasureGeometric
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureGeometric", resourceCulture);
            }
        }
        public static string StrFeatureMeasureLength
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureLength", resourceCulture);
            }
        }
        public static string StrFeatureMeasureLinear
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureLinear", resourceCulture);
            }
        }
        public static string StrFeatureMeasurePerimeter
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasurePerimeter", resourceCulture);
            }
        }
        public static string StrFeatureMeasurePolylength
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasurePolylength", resourceCulture);
            }
        }
        public static string StrFeatureMeasureRadius
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureRadius", resourceCulture);
            }
        }
        public static string StrFeatureMeasureTool
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureTool", resourceCulture);
            }
        }
        public static string StrFeatureMeasureVolume
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMeasureVolume", resourceCulture);
            }
        }
        public static string StrFeatureMenuBar
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMenuBar", resourceCulture);
            }
        }
        public static string StrFeatureMergeCounts
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMergeCounts", resourceCulture);
            }
        }
        public static string StrFeatureMergeData
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMergeData", resourceCulture);
            }
        }
        public static string StrFeatureMigrateTypewrittenText
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMigrateTypewrittenText", resourceCulture);
            }
        }
        /// <summary>
        /// The run of capitals in "StrFeatureMIPDocument" is matched exactly as written, under the
        /// same case rule as every other key.
        /// </summary>
        public static string StrFeatureMIPDocument
        {
            get
            {
                return ResourceManager.GetString("StrFeatureMIPDocument", resourceCulture);
            }
        }
        public static string StrFeatureNavigate
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNavigate", resourceCulture);
            }
        }
        public static string StrFeatureNavigation
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNavigation", resourceCulture);
            }
        }
        public static string StrFeatureNavigationBar
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNavigationBar", resourceCulture);
            }
        }
        public static string StrFeatureNew
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNew", resourceCulture);
            }
        }
        public static string StrFeatureNewStudioDashboardTab
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNewStudioDashboardTab", resourceCulture);
            }
        }
        public static string StrFeatureNextDocument
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNextDocument", resourceCulture);
            }
        }
        public static string StrFeatureNextMeasurement
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNextMeasurement", resourceCulture);
            }
        }
        public static string StrFeatureNextPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNextPage", resourceCulture);
            }
        }
        public static string StrFeatureNextView
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNextView", resourceCulture);
            }
        }
        public static string StrFeatureNote
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNote", resourceCulture);
            }
        }
        public static string StrFeatureNumberPages
        {
            get
            {
                return ResourceManager.GetString("StrFeatureNumberPages", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeatureOCR reads only its stored text and triggers nothing else.
        /// </summary>
        public static string StrFeatureOCR
        {
            get
            {
                return ResourceManager.GetString("StrFeatureOCR", resourceCulture);
            }
        }
        public static string StrFeatureOneFullPage
        {
            get
            {
                return ResourceManager.GetString("StrFeatureOneFullPage", resourceCulture);
            }
        }
        public static string StrFeatureOpen
        {
            get
            {
                return ResourceManager.GetString("StrFeatureOpen", resourceCulture);
            }
        }
        public static string StrFeatureOpenPopUpNote
        {
            get
            {
                return ResourceManager.GetString("StrFeatureOpenPopUpNote", resourceCulture);
            }
        }
        public static string StrFeatureOpenStudioProjectTab
        {
            get
            {
                return ResourceManager.GetString("StrFeatureOpenStudioProjectTab", resourceCulture);
            }
        }
        public static string StrFeatureOrder
        {
            get
            {
                return ResourceManager.GetString("StrFeatureOrder", resourceCulture);
            }
        }
        public static string StrFeaturePageDown
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePageDown", resourceCulture);
            }
        }
        public static string StrFeaturePageLabelRename
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePageLabelRename", resourceCulture);
            }
        }
        public static string StrFeaturePageLabelReset
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePageLabelReset", resourceCulture);
            }
        }
        public static string StrFeaturePageLayout
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePageLayout", resourceCulture);
            }
        }
        public static string StrFeaturePages
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePages", resourceCulture);
            }
        }
        public static string StrFeaturePageSetup
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePageSetup", resourceCulture);
            }
        }
        public static string StrFeaturePageUp
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePageUp", resourceCulture);
            }
        }
        public static string StrFeaturePaint
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePaint", resourceCulture);
            }
        }
        public static string StrFeaturePan
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePan", resourceCulture);
            }
        }
        public static string StrFeaturePaste
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePaste", resourceCulture);
            }
        }
        public static string StrFeaturePasteInPlace
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePasteInPlace", resourceCulture);
            }
        }
        public static string StrFeaturePastePages
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePastePages", resourceCulture);
            }
        }
        public static string StrFeaturePDFArchive
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFArchive", resourceCulture);
            }
        }
        /// <summary>
        /// The digits 15, 16 and 17 end three separate keys. Nothing is parsed or calculated from
        /// them, so each of the three properties returns a fixed entry of its own.
        /// </summary>
        public static string StrFeaturePDFCompressed15
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFCompressed15", resourceCulture);
            }
        }
        public static string StrFeaturePDFCompressed16
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFCompressed16", resourceCulture);
            }
        }
        public static string StrFeaturePDFCompressed17
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFCompressed17", resourceCulture);
            }
        }
        public static string StrFeaturePDFPackage
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFPackage", resourceCulture);
            }
        }
        public static string StrFeaturePDFSummary
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFSummary", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeaturePDFUncompressed is unrelated in lookup to the three compressed keys above it
        /// and needs its own entry per culture.
        /// </summary>
        public static string StrFeaturePDFUncompressed
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePDFUncompressed", resourceCulture);
            }
        }
        public static string StrFeaturePen
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePen", resourceCulture);
            }
        }
        public static string StrFeaturePhotoFromCamera
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePhotoFromCamera", resourceCulture);
            }
        }
        public static string StrFeaturePhotoFromFile
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePhotoFromFile", resourceCulture);
            }
        }
        public static string StrFeaturePolygon
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePolygon", resourceCulture);
            }
        }
        public static string StrFeaturePolygonCutout
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePolygonCutout", resourceCulture);
            }
        }
        public static string StrFeaturePolygonSketchToScale
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePolygonSketchToScale", resourceCulture);
            }
        }
        public static string StrFeaturePolyline
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePolyline", resourceCulture);
            }
        }
        public static string StrFeaturePolylineSketchToScale
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePolylineSketchToScale", resourceCulture);
            }
        }
        public static string StrFeaturePowerPointPresentation
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePowerPointPresentation", resourceCulture);
            }
        }
        public static string StrFeaturePreferences
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePreferences", resourceCulture);
            }
        }
        public static string StrFeaturePreviousDocument
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePreviousDocument", resourceCulture);
            }
        }
        public static string StrFeaturePreviousPage
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePreviousPage", resourceCulture);
            }
        }
        public static string StrFeaturePreviousView
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePreviousView", resourceCulture);
            }
        }
        public static string StrFeaturePrint
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePrint", resourceCulture);
            }
        }
        /// <summary>
        /// Suppose a culture's resources hold "StrFeaturePrint" but lack "StrFeaturePrintPages".
        /// Standard fallback then returns translated Print text next to neutral PrintPages text, so
        /// a missed key in such a group shows up as mixed languages.
        /// </summary>
        public static string StrFeaturePrintPages
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePrintPages", resourceCulture);
            }
        }
        public static string StrFeaturePrintSummary
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePrintSummary", resourceCulture);
            }
        }
        public static string StrFeatureProcess
        {
            get
            {
                return ResourceManager.GetString("StrFeatureProcess", resourceCulture);
            }
        }
        public static string StrFeatureProductUpdates
        {
            get
            {
                return ResourceManager.GetString("StrFeatureProductUpdates", resourceCulture);
            }
        }
        public static string StrFeatureProfiles
        {
            get
            {
                return ResourceManager.GetString("StrFeatureProfiles", resourceCulture);
            }
        }
        public static string StrFeaturePublishAs
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePublishAs", resourceCulture);
            }
        }
        /// <summary>
        /// StrFeaturePublishAsFlattened and StrFeaturePublishAs are separate entries, even though
        /// one name extends the other.
        /// </summary>
        public static string StrFeaturePublishAsFlattened
        {
            get
            {
                return ResourceManager.GetString("StrFeaturePublishAsFlattened", resourceCulture);
            }
        }
        public static string StrFeatureQuickStartGuide
        {
            get
            {
                return ResourceManager.GetString("StrFeatureQuickStartGuide", resourceCulture);
            }
        }
        public static string StrFeatureRecentFiles
        {
            get
            {
                return ResourceManager.GetString("StrFeatureRecentFiles", resourceCulture);
            }
        }
        public static string StrFeatureRectangle
        {
            get
            {
                return ResourceManager.GetString("StrFeatureRectangle", resourceCulture);
            }
        }
        public static string StrFeatureRectangleSketchToScale
        {
            get
            {
                return ResourceManager.GetString("StrFeatureRectangleSketchToScale", resourceCulture);
            }
        }
        public static string StrFeatureRedaction
        {
            get
            {
                return ResourceManager.GetString("StrFeatureRedaction", resourceCulture);
            }
        }
        /// <summary>
        /// As with every getter here, the culture used is whatever resourceCulture holds at the
        /// moment of the read. A caller that stored an earlier result keeps that text in the old
        /// language; only fresh reads see a new culture.
        /// </summary>
        public static string StrFeatureRedo
        {
            get
            {
                return ResourceManager.GetString("StrFeatureRedo", resourceCulture);
            }
        }
    }
}
