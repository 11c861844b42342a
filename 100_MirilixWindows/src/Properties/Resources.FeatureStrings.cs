/*
 * Exposes localized UI text as static read-only properties on the partial Resources class, each a
 * thin accessor over a compiled resource table. Every getter passes a key literal identical to its
 * own property name, together with the resourceCulture field, to ResourceManager.GetString and
 * returns whatever that lookup yields. Nothing is cached in these properties: each read performs a
 * fresh lookup, so the text follows the current value of resourceCulture at the moment of the
 * call. The properties share only those two members, keep no other state and can be read in any
 * order from anywhere without creating an instance.
 */
namespace Mirilix.Windows.Properties {
    public partial class Resources {

        /// <summary>
        /// The accessors here all follow one rule: the literal passed to GetString must match the
        /// resource entry's name exactly, because the standard System.Resources.ResourceManager
        /// compares names case-sensitively unless its IgnoreCase flag is set. Renaming this
        /// property with a refactoring tool leaves the literal untouched, so the key has to be
        /// changed by hand, and the resource entry renamed with it, or the lookup stops finding its
        /// text.
        /// </summary>
        public static string StrFailedToVerifyThatViewXDownloadedCorrectly {
            get {
                // If no entry with this name exists for resourceCulture or any culture in its
                // fallback chain, the standard GetString returns null instead of throwing, so
                // callers that format, measure or concatenate the result should be ready for null.
                return ResourceManager.GetString("StrFailedToVerifyThatViewXDownloadedCorrectly", resourceCulture);
            }
        }

        /// <summary>
        /// StrFAILURE and StrFalse are two separate entries with a shared prefix; because the
        /// lookup is case-sensitive by default, the all-capital spelling in this literal is part of
        /// the key and must be kept as written.
        /// </summary>
        public static string StrFAILURE {
            get {
                // resourceCulture is read on every call rather than captured once, so assigning it
                // at runtime changes what later reads of this property return, while strings that
                // callers already fetched keep the old text because strings are immutable.
                return ResourceManager.GetString("StrFAILURE", resourceCulture);
            }
        }

        /// <summary>
        /// Only the localized text comes back here, not a bool. Code that compares user input or
        /// stored values against this text will behave differently once the culture changes,
        /// because the returned word changes with it.
        /// </summary>
        public static string StrFalse {
            get {
                // When resourceCulture is null, the standard ResourceManager resolves this lookup
                // against the calling thread's CurrentUICulture, so the same property can yield
                // different text on threads whose UI cultures differ.
                return ResourceManager.GetString("StrFalse", resourceCulture);
            }
        }

        /// <summary>
        /// The Favorites entries form Add and Edit pairs for two targets; each is its own resource
        /// entry, so translating one leaves the others untouched, and a missing translation falls
        /// back for that entry alone.
        /// </summary>
        public static string StrFavoritesAddFavorite {
            get {
                return ResourceManager.GetString("StrFavoritesAddFavorite", resourceCulture);
            }
        }

        public static string StrFavoritesAddHomepage {
            get {
                return ResourceManager.GetString("StrFavoritesAddHomepage", resourceCulture);
            }
        }

        /// <summary>
        /// The getter defines no setter, so the text cannot be assigned from code; changing it
        /// means editing the resource entry for the relevant culture and rebuilding the resources.
        /// </summary>
        public static string StrFavoritesEditFavorite {
            get {
                return ResourceManager.GetString("StrFavoritesEditFavorite", resourceCulture);
            }
        }

        public static string StrFavoritesEditHomepage {
            get {
                return ResourceManager.GetString("StrFavoritesEditHomepage", resourceCulture);
            }
        }

        /// <summary>
        /// Because this is a property and not a const, its value cannot appear where C# needs a
        /// compile-time constant, such as a const field, a switch case label or an attribute
        /// argument; those places need a literal or a lookup at runtime.
        /// </summary>
        public static string StrFeature3D {
            get {
                // Culture fallback works step by step: with resourceCulture set to fr-CA, the
                // standard manager looks in fr-CA resources first, then in the neutral fr
                // resources, then in the default resources, and returns the first entry found with
                // this name.
                return ResourceManager.GetString("StrFeature3D", resourceCulture);
            }
        }

        public static string StrFeatureActualSize {
            get {
                return ResourceManager.GetString("StrFeatureActualSize", resourceCulture);
            }
        }

        /// <summary>
        /// The Add family of keys below, from AddBookmark to AddToToolChest, are independent
        /// lookups; the shared prefix only groups them by name and has no effect at runtime.
        /// </summary>
        public static string StrFeatureAddBookmark {
            get {
                // The first lookup for a given culture loads that culture's resource set, possibly
                // from a satellite assembly; later reads of this or any sibling property for the
                // same culture reuse the loaded set inside the manager.
                return ResourceManager.GetString("StrFeatureAddBookmark", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureAddControlPoint and StrFeatureControlPointAdd, further down, are distinct
        /// keys; each returns the text stored under its own name, and nothing here links the two
        /// entries.
        /// </summary>
        public static string StrFeatureAddControlPoint {
            get {
                return ResourceManager.GetString("StrFeatureAddControlPoint", resourceCulture);
            }
        }

        public static string StrFeatureAddDestination {
            get {
                return ResourceManager.GetString("StrFeatureAddDestination", resourceCulture);
            }
        }

        public static string StrFeatureAddFlag {
            get {
                return ResourceManager.GetString("StrFeatureAddFlag", resourceCulture);
            }
        }

        /// <summary>
        /// Whatever text is stored for this key is returned verbatim; if the entry holds format
        /// placeholders, substituting them is the caller's job, since this getter performs no
        /// formatting.
        /// </summary>
        public static string StrFeatureAddHyperlink {
            get {
                return ResourceManager.GetString("StrFeatureAddHyperlink", resourceCulture);
            }
        }

        public static string StrFeatureAddLeader {
            get {
                return ResourceManager.GetString("StrFeatureAddLeader", resourceCulture);
            }
        }

        public static string StrFeatureAddNote {
            get {
                return ResourceManager.GetString("StrFeatureAddNote", resourceCulture);
            }
        }

        /// <summary>
        /// If the resource entry under this name holds a non-string object, such as an image, the
        /// standard GetString throws InvalidOperationException instead of returning text, so the
        /// entry must be a string resource.
        /// </summary>
        public static string StrFeatureAddSignatureField {
            get {
                return ResourceManager.GetString("StrFeatureAddSignatureField", resourceCulture);
            }
        }

        public static string StrFeatureAddSpace {
            get {
                return ResourceManager.GetString("StrFeatureAddSpace", resourceCulture);
            }
        }

        public static string StrFeatureAddToLegend {
            get {
                return ResourceManager.GetString("StrFeatureAddToLegend", resourceCulture);
            }
        }

        /// <summary>
        /// Long names are still plain keys: the literal must match the resource entry exactly,
        /// including every word and its capitalisation.
        /// </summary>
        public static string StrFeatureAddToOpenSessionOfStudio {
            get {
                return ResourceManager.GetString("StrFeatureAddToOpenSessionOfStudio", resourceCulture);
            }
        }

        public static string StrFeatureAddToToolChest {
            get {
                return ResourceManager.GetString("StrFeatureAddToToolChest", resourceCulture);
            }
        }

        /// <summary>
        /// If the assembly carries no neutral resources at all, the standard manager throws
        /// MissingManifestResourceException on the first lookup, and any property here can be the
        /// one that surfaces it.
        /// </summary>
        public static string StrFeatureAdministrator {
            get {
                return ResourceManager.GetString("StrFeatureAdministrator", resourceCulture);
            }
        }

        /// <summary>
        /// The Align entries are separate strings rather than one template with a parameter, so
        /// each label can be translated on its own terms in every culture.
        /// </summary>
        public static string StrFeatureAlignBottom {
            get {
                return ResourceManager.GetString("StrFeatureAlignBottom", resourceCulture);
            }
        }

        public static string StrFeatureAlignCenter {
            get {
                return ResourceManager.GetString("StrFeatureAlignCenter", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureAlignCenterDocument and StrFeatureAlignCenter are different keys; a caller
        /// that wants the longer label must read this property, as no text from the shorter entry
        /// is combined into it.
        /// </summary>
        public static string StrFeatureAlignCenterDocument {
            get {
                return ResourceManager.GetString("StrFeatureAlignCenterDocument", resourceCulture);
            }
        }

        public static string StrFeatureAlignDistributeHorizontally {
            get {
                return ResourceManager.GetString("StrFeatureAlignDistributeHorizontally", resourceCulture);
            }
        }

        public static string StrFeatureAlignDistributeVertically {
            get {
                return ResourceManager.GetString("StrFeatureAlignDistributeVertically", resourceCulture);
            }
        }

        public static string StrFeatureAlignHeight {
            get {
                return ResourceManager.GetString("StrFeatureAlignHeight", resourceCulture);
            }
        }

        public static string StrFeatureAlignLeft {
            get {
                return ResourceManager.GetString("StrFeatureAlignLeft", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureAlignment sits among the Align keys only by spelling; its lookup is the same
        /// single GetString call with its own literal.
        /// </summary>
        public static string StrFeatureAlignment {
            get {
                return ResourceManager.GetString("StrFeatureAlignment", resourceCulture);
            }
        }

        public static string StrFeatureAlignMiddle {
            get {
                return ResourceManager.GetString("StrFeatureAlignMiddle", resourceCulture);
            }
        }

        public static string StrFeatureAlignRight {
            get {
                return ResourceManager.GetString("StrFeatureAlignRight", resourceCulture);
            }
        }

        public static string StrFeatureAlignSize {
            get {
                return ResourceManager.GetString("StrFeatureAlignSize", resourceCulture);
            }
        }

        public static string StrFeatureAlignTop {
            get {
                return ResourceManager.GetString("StrFeatureAlignTop", resourceCulture);
            }
        }

        public static string StrFeatureAlignWidth {
            get {
                return ResourceManager.GetString("StrFeatureAlignWidth", resourceCulture);
            }
        }

        /// <summary>
        /// Each read returns a string reference; holding it in a UI element freezes the text at the
        /// value read, so a culture change is only visible after the property is read again.
        /// </summary>
        public static string StrFeatureAlwaysOnTop {
            get {
                return ResourceManager.GetString("StrFeatureAlwaysOnTop", resourceCulture);
            }
        }

        public static string StrFeatureAppClosedFilesOpen {
            get {
                return ResourceManager.GetString("StrFeatureAppClosedFilesOpen", resourceCulture);
            }
        }

        public static string StrFeatureApplyStamp {
            get {
                return ResourceManager.GetString("StrFeatureApplyStamp", resourceCulture);
            }
        }

        /// <summary>
        /// The literal uses a lowercase "to" while the neighbouring StrFeatureApplyToSelectedPages
        /// uses uppercase; since keys are matched case-sensitively by default, each literal must
        /// keep its own casing to match its entry.
        /// </summary>
        public static string StrFeatureApplytoAllPages {
            get {
                return ResourceManager.GetString("StrFeatureApplytoAllPages", resourceCulture);
            }
        }

        public static string StrFeatureApplyToSelectedPages {
            get {
                return ResourceManager.GetString("StrFeatureApplyToSelectedPages", resourceCulture);
            }
        }

        public static string StrFeatureArc {
            get {
                return ResourceManager.GetString("StrFeatureArc", resourceCulture);
            }
        }

        public static string StrFeatureArrow {
            get {
                return ResourceManager.GetString("StrFeatureArrow", resourceCulture);
            }
        }

        public static string StrFeatureAttach {
            get {
                return ResourceManager.GetString("StrFeatureAttach", resourceCulture);
            }
        }

        public static string StrFeatureAutoHideTabs {
            get {
                return ResourceManager.GetString("StrFeatureAutoHideTabs", resourceCulture);
            }
        }

        public static string StrFeatureAutoLabelPages {
            get {
                return ResourceManager.GetString("StrFeatureAutoLabelPages", resourceCulture);
            }
        }

        public static string StrFeatureAutosizeTextBox {
            get {
                return ResourceManager.GetString("StrFeatureAutosizeTextBox", resourceCulture);
            }
        }

        /// <summary>
        /// The Batch keys from here to BatchSplitDocuments are looked up one by one; reading
        /// several of them costs one lookup each, with no shared call or batching in these getters.
        /// </summary>
        public static string StrFeatureBatchApplyRedactions {
            get {
                return ResourceManager.GetString("StrFeatureBatchApplyRedactions", resourceCulture);
            }
        }

        public static string StrFeatureBatchApplyStamp {
            get {
                return ResourceManager.GetString("StrFeatureBatchApplyStamp", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureBatchCompareDocuments and StrFeatureCompareDocuments, further down, are
        /// separate entries, so their texts may differ and must be translated separately.
        /// </summary>
        public static string StrFeatureBatchCompareDocuments {
            get {
                return ResourceManager.GetString("StrFeatureBatchCompareDocuments", resourceCulture);
            }
        }

        public static string StrFeatureBatchCropAndPageSetup {
            get {
                return ResourceManager.GetString("StrFeatureBatchCropAndPageSetup", resourceCulture);
            }
        }

        /// <summary>
        /// This entry and StrFeatureFlattenMarkups are independent; a translation added for one
        /// does not fill in the other, which keeps falling back along its own culture chain.
        /// </summary>
        public static string StrFeatureBatchFlattenMarkups {
            get {
                return ResourceManager.GetString("StrFeatureBatchFlattenMarkups", resourceCulture);
            }
        }

        public static string StrFeatureBatchHeaderAndFooters {
            get {
                return ResourceManager.GetString("StrFeatureBatchHeaderAndFooters", resourceCulture);
            }
        }

        public static string StrFeatureBatchOverlayPages {
            get {
                return ResourceManager.GetString("StrFeatureBatchOverlayPages", resourceCulture);
            }
        }

        public static string StrFeatureBatchPrint {
            get {
                return ResourceManager.GetString("StrFeatureBatchPrint", resourceCulture);
            }
        }

        /// <summary>
        /// A lookup with a culture that has no satellite resources is not an error: the standard
        /// manager silently walks up to the default resources, so untranslated text appears instead
        /// of an exception.
        /// </summary>
        public static string StrFeatureBatchProcessing {
            get {
                return ResourceManager.GetString("StrFeatureBatchProcessing", resourceCulture);
            }
        }

        public static string StrFeatureBatchReduceFileSize {
            get {
                return ResourceManager.GetString("StrFeatureBatchReduceFileSize", resourceCulture);
            }
        }

        public static string StrFeatureBatchRepairPDF {
            get {
                return ResourceManager.GetString("StrFeatureBatchRepairPDF", resourceCulture);
            }
        }

        public static string StrFeatureBatchRotatePages {
            get {
                return ResourceManager.GetString("StrFeatureBatchRotatePages", resourceCulture);
            }
        }

        public static string StrFeatureBatchSlipsheetPages {
            get {
                return ResourceManager.GetString("StrFeatureBatchSlipsheetPages", resourceCulture);
            }
        }

        public static string StrFeatureBatchSplitDocuments {
            get {
                return ResourceManager.GetString("StrFeatureBatchSplitDocuments", resourceCulture);
            }
        }

        /// <summary>
        /// The uppercase run in this key is matched exactly as written; StrFeatureGIF,
        /// StrFeatureJPEG and StrFeatureHTML below follow the same case-sensitive rule.
        /// </summary>
        public static string StrFeatureBMP {
            get {
                return ResourceManager.GetString("StrFeatureBMP", resourceCulture);
            }
        }

        public static string StrFeatureBottom {
            get {
                return ResourceManager.GetString("StrFeatureBottom", resourceCulture);
            }
        }

        /// <summary>
        /// The property order in this class has no effect at runtime; a new accessor can be
        /// inserted anywhere, as long as its literal matches an entry in the resources.
        /// </summary>
        public static string StrFeatureBringForward {
            get {
                return ResourceManager.GetString("StrFeatureBringForward", resourceCulture);
            }
        }

        public static string StrFeatureBringToFront {
            get {
                return ResourceManager.GetString("StrFeatureBringToFront", resourceCulture);
            }
        }

        public static string StrFeatureCalibrate {
            get {
                return ResourceManager.GetString("StrFeatureCalibrate", resourceCulture);
            }
        }

        public static string StrFeatureCallout {
            get {
                return ResourceManager.GetString("StrFeatureCallout", resourceCulture);
            }
        }

        /// <summary>
        /// The returned text may be empty if the resource entry exists but holds an empty value;
        /// this getter passes it through unchanged rather than substituting a default.
        /// </summary>
        public static string StrFeatureCapture {
            get {
                return ResourceManager.GetString("StrFeatureCapture", resourceCulture);
            }
        }

        public static string StrFeatureCertifyDocument {
            get {
                return ResourceManager.GetString("StrFeatureCertifyDocument", resourceCulture);
            }
        }

        public static string StrFeatureChangeColors {
            get {
                return ResourceManager.GetString("StrFeatureChangeColors", resourceCulture);
            }
        }

        /// <summary>
        /// Each getter body is a single expression with no branching, so every outcome, whether
        /// text, null for a missing key or an exception from the manager, comes straight from
        /// GetString.
        /// </summary>
        public static string StrFeatureChangeSequenceNumber {
            get {
                return ResourceManager.GetString("StrFeatureChangeSequenceNumber", resourceCulture);
            }
        }

        public static string StrFeatureChangeTemplateFolder {
            get {
                return ResourceManager.GetString("StrFeatureChangeTemplateFolder", resourceCulture);
            }
        }

        public static string StrFeatureCheckSpellingInMarkups {
            get {
                return ResourceManager.GetString("StrFeatureCheckSpellingInMarkups", resourceCulture);
            }
        }

        /// <summary>
        /// The Clear keys through ClearSignature are four separate entries; none of them is derived
        /// from another, so a change to one translation leaves the rest as they were.
        /// </summary>
        public static string StrFeatureClearAllCheckmarks {
            get {
                return ResourceManager.GetString("StrFeatureClearAllCheckmarks", resourceCulture);
            }
        }

        public static string StrFeatureClearAllSignatures {
            get {
                return ResourceManager.GetString("StrFeatureClearAllSignatures", resourceCulture);
            }
        }

        public static string StrFeatureClearCertificate {
            get {
                return ResourceManager.GetString("StrFeatureClearCertificate", resourceCulture);
            }
        }

        public static string StrFeatureClearSignature {
            get {
                return ResourceManager.GetString("StrFeatureClearSignature", resourceCulture);
            }
        }

        public static string StrFeatureClipboard {
            get {
                return ResourceManager.GetString("StrFeatureClipboard", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureClockwise and StrFeatureCounterclockwise are looked up independently; nothing
        /// here pairs them, so each must be present in a culture for both to be translated.
        /// </summary>
        public static string StrFeatureClockwise {
            get {
                return ResourceManager.GetString("StrFeatureClockwise", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureClose, StrFeatureCloseAll and StrFeatureCloseOtherTabs are three keys rather
        /// than one base word plus suffixes, so word order can differ per language without code
        /// changes.
        /// </summary>
        public static string StrFeatureClose {
            get {
                return ResourceManager.GetString("StrFeatureClose", resourceCulture);
            }
        }

        public static string StrFeatureCloseAll {
            get {
                return ResourceManager.GetString("StrFeatureCloseAll", resourceCulture);
            }
        }

        public static string StrFeatureCloseOtherTabs {
            get {
                return ResourceManager.GetString("StrFeatureCloseOtherTabs", resourceCulture);
            }
        }

        public static string StrFeatureCloud {
            get {
                return ResourceManager.GetString("StrFeatureCloud", resourceCulture);
            }
        }

        /// <summary>
        /// The digit in this key is part of its name; StrFeatureCloud and StrFeatureCloud9 retrieve
        /// unrelated entries even though one name is a prefix of the other.
        /// </summary>
        public static string StrFeatureCloud9 {
            get {
                return ResourceManager.GetString("StrFeatureCloud9", resourceCulture);
            }
        }

        public static string StrFeatureCombinePDFs {
            get {
                return ResourceManager.GetString("StrFeatureCombinePDFs", resourceCulture);
            }
        }

        public static string StrFeatureCommandBar {
            get {
                return ResourceManager.GetString("StrFeatureCommandBar", resourceCulture);
            }
        }

        public static string StrFeatureCompareDocuments {
            get {
                return ResourceManager.GetString("StrFeatureCompareDocuments", resourceCulture);
            }
        }

        public static string StrFeatureComparison {
            get {
                return ResourceManager.GetString("StrFeatureComparison", resourceCulture);
            }
        }

        public static string StrFeatureContact {
            get {
                return ResourceManager.GetString("StrFeatureContact", resourceCulture);
            }
        }

        public static string StrFeatureContactTechnicalSupport {
            get {
                return ResourceManager.GetString("StrFeatureContactTechnicalSupport", resourceCulture);
            }
        }

        public static string StrFeatureContent {
            get {
                return ResourceManager.GetString("StrFeatureContent", resourceCulture);
            }
        }

        public static string StrFeatureContinuous {
            get {
                return ResourceManager.GetString("StrFeatureContinuous", resourceCulture);
            }
        }

        /// <summary>
        /// The lowercase "mode" in this literal has to match the entry's spelling exactly;
        /// StrFeatureContinuous, above, is a separate shorter key looked up on its own.
        /// </summary>
        public static string StrFeatureContinuousmode {
            get {
                return ResourceManager.GetString("StrFeatureContinuousmode", resourceCulture);
            }
        }

        public static string StrFeatureContinuousSideBySide {
            get {
                return ResourceManager.GetString("StrFeatureContinuousSideBySide", resourceCulture);
            }
        }

        /// <summary>
        /// This key spells "Sideby" differently from StrFeatureContinuousSideBySide above; each
        /// literal must match its own entry character for character, so neither can be replaced by
        /// the other.
        /// </summary>
        public static string StrFeatureContinuousSidebySideMode {
            get {
                return ResourceManager.GetString("StrFeatureContinuousSidebySideMode", resourceCulture);
            }
        }

        public static string StrFeatureControlPoint {
            get {
                return ResourceManager.GetString("StrFeatureControlPoint", resourceCulture);
            }
        }

        public static string StrFeatureControlPointAdd {
            get {
                return ResourceManager.GetString("StrFeatureControlPointAdd", resourceCulture);
            }
        }

        public static string StrFeatureControlPointConvert {
            get {
                return ResourceManager.GetString("StrFeatureControlPointConvert", resourceCulture);
            }
        }

        /// <summary>
        /// The literal is used exactly as the entry is named; changing its spelling here without
        /// renaming the resource entry makes the lookup miss and return null.
        /// </summary>
        public static string StrFeatureControlPointSubract {
            get {
                return ResourceManager.GetString("StrFeatureControlPointSubract", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureConvertControlPoint and StrFeatureControlPointConvert hold the same words in a
        /// different order but are two distinct keys with independent text.
        /// </summary>
        public static string StrFeatureConvertControlPoint {
            get {
                return ResourceManager.GetString("StrFeatureConvertControlPoint", resourceCulture);
            }
        }

        public static string StrFeatureConverttoArc {
            get {
                return ResourceManager.GetString("StrFeatureConverttoArc", resourceCulture);
            }
        }

        public static string StrFeatureCopy {
            get {
                return ResourceManager.GetString("StrFeatureCopy", resourceCulture);
            }
        }

        public static string StrFeatureCopyPages {
            get {
                return ResourceManager.GetString("StrFeatureCopyPages", resourceCulture);
            }
        }

        public static string StrFeatureCopyPathToClipboard {
            get {
                return ResourceManager.GetString("StrFeatureCopyPathToClipboard", resourceCulture);
            }
        }

        public static string StrFeatureCounterclockwise {
            get {
                return ResourceManager.GetString("StrFeatureCounterclockwise", resourceCulture);
            }
        }

        public static string StrFeatureCreateAreaMeasurementFromSpace {
            get {
                return ResourceManager.GetString("StrFeatureCreateAreaMeasurementFromSpace", resourceCulture);
            }
        }

        public static string StrFeatureCreateBookmarks {
            get {
                return ResourceManager.GetString("StrFeatureCreateBookmarks", resourceCulture);
            }
        }

        public static string StrFeatureCreateFile {
            get {
                return ResourceManager.GetString("StrFeatureCreateFile", resourceCulture);
            }
        }

        public static string StrFeatureCreateHyperlinksfromURLs {
            get {
                return ResourceManager.GetString("StrFeatureCreateHyperlinksfromURLs", resourceCulture);
            }
        }

        public static string StrFeatureCreateLayeredPDF {
            get {
                return ResourceManager.GetString("StrFeatureCreateLayeredPDF", resourceCulture);
            }
        }

        public static string StrFeatureCreateLegend {
            get {
                return ResourceManager.GetString("StrFeatureCreateLegend", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureCreatePDF and StrFeatureCreatePDF2 are separate entries; the trailing digit
        /// only keeps the names unique and implies no shared or derived text at runtime.
        /// </summary>
        public static string StrFeatureCreatePDF {
            get {
                return ResourceManager.GetString("StrFeatureCreatePDF", resourceCulture);
            }
        }

        public static string StrFeatureCreatePDF2 {
            get {
                return ResourceManager.GetString("StrFeatureCreatePDF2", resourceCulture);
            }
        }

        public static string StrFeatureCropImage {
            get {
                return ResourceManager.GetString("StrFeatureCropImage", resourceCulture);
            }
        }

        public static string StrFeatureCropPages {
            get {
                return ResourceManager.GetString("StrFeatureCropPages", resourceCulture);
            }
        }

        public static string StrFeatureCSVSummary {
            get {
                return ResourceManager.GetString("StrFeatureCSVSummary", resourceCulture);
            }
        }

        public static string StrFeatureCut {
            get {
                return ResourceManager.GetString("StrFeatureCut", resourceCulture);
            }
        }

        public static string StrFeatureCutContent {
            get {
                return ResourceManager.GetString("StrFeatureCutContent", resourceCulture);
            }
        }

        public static string StrFeatureCutout {
            get {
                return ResourceManager.GetString("StrFeatureCutout", resourceCulture);
            }
        }

        public static string StrFeatureCutPages {
            get {
                return ResourceManager.GetString("StrFeatureCutPages", resourceCulture);
            }
        }

        /// <summary>
        /// Reads from several threads at once are supported by the standard ResourceManager, and
        /// these getters keep no state of their own, so concurrent reads of any property are safe
        /// from races in this code.
        /// </summary>
        public static string StrFeatureDelete {
            get {
                return ResourceManager.GetString("StrFeatureDelete", resourceCulture);
            }
        }

        public static string StrFeatureDeleteAction {
            get {
                return ResourceManager.GetString("StrFeatureDeleteAction", resourceCulture);
            }
        }

        public static string StrFeatureDeleteCutout {
            get {
                return ResourceManager.GetString("StrFeatureDeleteCutout", resourceCulture);
            }
        }

        public static string StrFeatureDeleteItemFromGroup {
            get {
                return ResourceManager.GetString("StrFeatureDeleteItemFromGroup", resourceCulture);
            }
        }

        public static string StrFeatureDeleteLeader {
            get {
                return ResourceManager.GetString("StrFeatureDeleteLeader", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureDeletePages, StrFeatureCutPages, StrFeatureCopyPages and
        /// StrFeatureExtractPages are four independent keys; a caller building a menu reads each
        /// one separately.
        /// </summary>
        public static string StrFeatureDeletePages {
            get {
                return ResourceManager.GetString("StrFeatureDeletePages", resourceCulture);
            }
        }

        public static string StrFeatureDeleteTemplate {
            get {
                return ResourceManager.GetString("StrFeatureDeleteTemplate", resourceCulture);
            }
        }

        public static string StrFeatureDeselectAllText {
            get {
                return ResourceManager.GetString("StrFeatureDeselectAllText", resourceCulture);
            }
        }

        public static string StrFeatureDeskew {
            get {
                return ResourceManager.GetString("StrFeatureDeskew", resourceCulture);
            }
        }

        public static string StrFeatureDetach {
            get {
                return ResourceManager.GetString("StrFeatureDetach", resourceCulture);
            }
        }

        public static string StrFeatureDigitalIDs {
            get {
                return ResourceManager.GetString("StrFeatureDigitalIDs", resourceCulture);
            }
        }

        public static string StrFeatureDimension {
            get {
                return ResourceManager.GetString("StrFeatureDimension", resourceCulture);
            }
        }

        public static string StrFeatureDimmer {
            get {
                return ResourceManager.GetString("StrFeatureDimmer", resourceCulture);
            }
        }

        public static string StrFeatureDisableLineWeights {
            get {
                return ResourceManager.GetString("StrFeatureDisableLineWeights", resourceCulture);
            }
        }

        /// <summary>
        /// A caller needing this text in a culture other than resourceCulture cannot pass one
        /// through this property; it has to call ResourceManager.GetString with the same key and
        /// the wanted culture.
        /// </summary>
        public static string StrFeatureDocument {
            get {
                return ResourceManager.GetString("StrFeatureDocument", resourceCulture);
            }
        }

        public static string StrFeatureDocumentProperties {
            get {
                return ResourceManager.GetString("StrFeatureDocumentProperties", resourceCulture);
            }
        }

        public static string StrFeatureDocumentSecurity {
            get {
                return ResourceManager.GetString("StrFeatureDocumentSecurity", resourceCulture);
            }
        }

        public static string StrFeatureEdit {
            get {
                return ResourceManager.GetString("StrFeatureEdit", resourceCulture);
            }
        }

        public static string StrFeatureEditAction {
            get {
                return ResourceManager.GetString("StrFeatureEditAction", resourceCulture);
            }
        }

        public static string StrFeatureEditContents {
            get {
                return ResourceManager.GetString("StrFeatureEditContents", resourceCulture);
            }
        }

        public static string StrFeatureEditSpaces {
            get {
                return ResourceManager.GetString("StrFeatureEditSpaces", resourceCulture);
            }
        }

        public static string StrFeatureEditText {
            get {
                return ResourceManager.GetString("StrFeatureEditText", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureEllipse, StrFeatureEllipseCutout and StrFeatureEllipseSketchToScale share a
        /// prefix, yet each getter looks up only its own exact key; the manager does no prefix
        /// matching.
        /// </summary>
        public static string StrFeatureEllipse {
            get {
                return ResourceManager.GetString("StrFeatureEllipse", resourceCulture);
            }
        }

        public static string StrFeatureEllipseCutout {
            get {
                return ResourceManager.GetString("StrFeatureEllipseCutout", resourceCulture);
            }
        }

        public static string StrFeatureEllipseSketchToScale {
            get {
                return ResourceManager.GetString("StrFeatureEllipseSketchToScale", resourceCulture);
            }
        }

        public static string StrFeatureEmail {
            get {
                return ResourceManager.GetString("StrFeatureEmail", resourceCulture);
            }
        }

        public static string StrFeatureEmailPages {
            get {
                return ResourceManager.GetString("StrFeatureEmailPages", resourceCulture);
            }
        }

        public static string StrFeatureEraseContent {
            get {
                return ResourceManager.GetString("StrFeatureEraseContent", resourceCulture);
            }
        }

        public static string StrFeatureEraser {
            get {
                return ResourceManager.GetString("StrFeatureEraser", resourceCulture);
            }
        }

        public static string StrFeatureExcelWorkbook {
            get {
                return ResourceManager.GetString("StrFeatureExcelWorkbook", resourceCulture);
            }
        }

        /// <summary>
        /// The trailing digits make this a different key from StrFeatureExcelWorkbook; each returns
        /// its own entry, and a missing one does not borrow the other's text.
        /// </summary>
        public static string StrFeatureExcelWorkbook97 {
            get {
                return ResourceManager.GetString("StrFeatureExcelWorkbook97", resourceCulture);
            }
        }

        public static string StrFeatureExit {
            get {
                return ResourceManager.GetString("StrFeatureExit", resourceCulture);
            }
        }

        public static string StrFeatureExploreDocumentFolder {
            get {
                return ResourceManager.GetString("StrFeatureExploreDocumentFolder", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureExport and StrFeatureExportAs are separate entries even though one name is
        /// contained in the other, because keys are matched whole.
        /// </summary>
        public static string StrFeatureExport {
            get {
                return ResourceManager.GetString("StrFeatureExport", resourceCulture);
            }
        }

        public static string StrFeatureExportAs {
            get {
                return ResourceManager.GetString("StrFeatureExportAs", resourceCulture);
            }
        }

        public static string StrFeatureExportCaptureMedia {
            get {
                return ResourceManager.GetString("StrFeatureExportCaptureMedia", resourceCulture);
            }
        }

        public static string StrFeatureExportData {
            get {
                return ResourceManager.GetString("StrFeatureExportData", resourceCulture);
            }
        }

        public static string StrFeatureExportMarkups {
            get {
                return ResourceManager.GetString("StrFeatureExportMarkups", resourceCulture);
            }
        }

        public static string StrFeatureExtractPages {
            get {
                return ResourceManager.GetString("StrFeatureExtractPages", resourceCulture);
            }
        }

        public static string StrFeatureFile {
            get {
                return ResourceManager.GetString("StrFeatureFile", resourceCulture);
            }
        }

        public static string StrFeatureFileAttachment {
            get {
                return ResourceManager.GetString("StrFeatureFileAttachment", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureFirstPage and StrFeatureLastPage are looked up independently; a culture may
        /// translate one and fall back on the other, which then shows default text.
        /// </summary>
        public static string StrFeatureFirstPage {
            get {
                return ResourceManager.GetString("StrFeatureFirstPage", resourceCulture);
            }
        }

        public static string StrFeatureFitPage {
            get {
                return ResourceManager.GetString("StrFeatureFitPage", resourceCulture);
            }
        }

        public static string StrFeatureFitWidth {
            get {
                return ResourceManager.GetString("StrFeatureFitWidth", resourceCulture);
            }
        }

        public static string StrFeatureFlag {
            get {
                return ResourceManager.GetString("StrFeatureFlag", resourceCulture);
            }
        }

        public static string StrFeatureFlags {
            get {
                return ResourceManager.GetString("StrFeatureFlags", resourceCulture);
            }
        }

        public static string StrFeatureFlatten {
            get {
                return ResourceManager.GetString("StrFeatureFlatten", resourceCulture);
            }
        }

        public static string StrFeatureFlattenMarkups {
            get {
                return ResourceManager.GetString("StrFeatureFlattenMarkups", resourceCulture);
            }
        }

        /// <summary>
        /// The Flip keys are separate entries; the getter neither mirrors nor derives text between
        /// horizontal and vertical, so both must be present for each culture.
        /// </summary>
        public static string StrFeatureFlipHorizontal {
            get {
                return ResourceManager.GetString("StrFeatureFlipHorizontal", resourceCulture);
            }
        }

        public static string StrFeatureFlipText {
            get {
                return ResourceManager.GetString("StrFeatureFlipText", resourceCulture);
            }
        }

        public static string StrFeatureFlipVertical {
            get {
                return ResourceManager.GetString("StrFeatureFlipVertical", resourceCulture);
            }
        }

        public static string StrFeatureFormatPainter {
            get {
                return ResourceManager.GetString("StrFeatureFormatPainter", resourceCulture);
            }
        }

        public static string StrFeatureForms {
            get {
                return ResourceManager.GetString("StrFeatureForms", resourceCulture);
            }
        }

        public static string StrFeatureFromFile {
            get {
                return ResourceManager.GetString("StrFeatureFromFile", resourceCulture);
            }
        }

        public static string StrFeatureFromMultipleFiles {
            get {
                return ResourceManager.GetString("StrFeatureFromMultipleFiles", resourceCulture);
            }
        }

        public static string StrFeatureFromScannerorCamera {
            get {
                return ResourceManager.GetString("StrFeatureFromScannerorCamera", resourceCulture);
            }
        }

        public static string StrFeatureFullScreen {
            get {
                return ResourceManager.GetString("StrFeatureFullScreen", resourceCulture);
            }
        }

        public static string StrFeatureGIF {
            get {
                return ResourceManager.GetString("StrFeatureGIF", resourceCulture);
            }
        }

        public static string StrFeatureGoToPage {
            get {
                return ResourceManager.GetString("StrFeatureGoToPage", resourceCulture);
            }
        }

        public static string StrFeatureGroup {
            get {
                return ResourceManager.GetString("StrFeatureGroup", resourceCulture);
            }
        }

        public static string StrFeatureHatchPatternSets {
            get {
                return ResourceManager.GetString("StrFeatureHatchPatternSets", resourceCulture);
            }
        }

        /// <summary>
        /// The HeaderAndFooter base key and its Add and Edit variants are three lookups on three
        /// literals, so the base text is not reused when the variant entries are missing.
        /// </summary>
        public static string StrFeatureHeaderAndFooter {
            get {
                return ResourceManager.GetString("StrFeatureHeaderAndFooter", resourceCulture);
            }
        }

        public static string StrFeatureHeaderAndFooterAdd {
            get {
                return ResourceManager.GetString("StrFeatureHeaderAndFooterAdd", resourceCulture);
            }
        }

        public static string StrFeatureHeaderAndFooterEdit {
            get {
                return ResourceManager.GetString("StrFeatureHeaderAndFooterEdit", resourceCulture);
            }
        }

        public static string StrFeatureHelp {
            get {
                return ResourceManager.GetString("StrFeatureHelp", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureHelp2 is its own key, so its text can differ from StrFeatureHelp; a fallback
        /// for it comes from its own chain of cultures, not from the unsuffixed entry.
        /// </summary>
        public static string StrFeatureHelp2 {
            get {
                return ResourceManager.GetString("StrFeatureHelp2", resourceCulture);
            }
        }

        public static string StrFeatureHide {
            get {
                return ResourceManager.GetString("StrFeatureHide", resourceCulture);
            }
        }

        public static string StrFeatureHidePanels {
            get {
                return ResourceManager.GetString("StrFeatureHidePanels", resourceCulture);
            }
        }

        public static string StrFeatureHighlight {
            get {
                return ResourceManager.GetString("StrFeatureHighlight", resourceCulture);
            }
        }

        public static string StrFeatureHighlightFields {
            get {
                return ResourceManager.GetString("StrFeatureHighlightFields", resourceCulture);
            }
        }

        /// <summary>
        /// A trimmed or changed copy of this text is not reflected back: each read returns the
        /// stored entry again, and changes callers make to their copies never reach the resources.
        /// </summary>
        public static string StrFeatureHighlightSelectedText {
            get {
                return ResourceManager.GetString("StrFeatureHighlightSelectedText", resourceCulture);
            }
        }

        public static string StrFeatureHighlightSpaces {
            get {
                return ResourceManager.GetString("StrFeatureHighlightSpaces", resourceCulture);
            }
        }

        public static string StrFeatureHistory {
            get {
                return ResourceManager.GetString("StrFeatureHistory", resourceCulture);
            }
        }

        public static string StrFeatureHTML {
            get {
                return ResourceManager.GetString("StrFeatureHTML", resourceCulture);
            }
        }

        public static string StrFeatureHyperlink {
            get {
                return ResourceManager.GetString("StrFeatureHyperlink", resourceCulture);
            }
        }

        public static string StrFeatureImage {
            get {
                return ResourceManager.GetString("StrFeatureImage", resourceCulture);
            }
        }

        /// <summary>
        /// StrFeatureImageFromCamera and StrFeatureImageFromScanner are independent entries, as are
        /// StrFeatureFromScannerorCamera and StrFeatureInsertFromScanner; the manager matches whole
        /// names only.
        /// </summary>
        public static string StrFeatureImageFromCamera {
            get {
                return ResourceManager.GetString("StrFeatureImageFromCamera", resourceCulture);
            }
        }

        public static string StrFeatureImageFromScanner {
            get {
                return ResourceManager.GetString("StrFeatureImageFromScanner", resourceCulture);
            }
        }

        public static string StrFeatureImport {
            get {
                return ResourceManager.GetString("StrFeatureImport", resourceCulture);
            }
        }

        public static string StrFeatureImportData {
            get {
                return ResourceManager.GetString("StrFeatureImportData", resourceCulture);
            }
        }

        public static string StrFeatureImportTemplate {
            get {
                return ResourceManager.GetString("StrFeatureImportTemplate", resourceCulture);
            }
        }

        /// <summary>
        /// The Insert keys up to InsertTextAtCursor are each read with one GetString call; reading
        /// them in any order gives the same results for the same resourceCulture.
        /// </summary>
        public static string StrFeatureInsertBlankPage {
            get {
                return ResourceManager.GetString("StrFeatureInsertBlankPage", resourceCulture);
            }
        }

        public static string StrFeatureInsertFromScanner {
            get {
                return ResourceManager.GetString("StrFeatureInsertFromScanner", resourceCulture);
            }
        }

        public static string StrFeatureInsertLayeredPage {
            get {
                return ResourceManager.GetString("StrFeatureInsertLayeredPage", resourceCulture);
            }
        }

        public static string StrFeatureInsertPages {
            get {
                return ResourceManager.GetString("StrFeatureInsertPages", resourceCulture);
            }
        }

        public static string StrFeatureInsertTextAtCursor {
            get {
                return ResourceManager.GetString("StrFeatureInsertTextAtCursor", resourceCulture);
            }
        }

        public static string StrFeatureInterface {
            get {
                return ResourceManager.GetString("StrFeatureInterface", resourceCulture);
            }
        }

        public static string StrFeatureJPEG {
            get {
                return ResourceManager.GetString("StrFeatureJPEG", resourceCulture);
            }
        }

        /// <summary>
        /// If an entry for this key is added only to a satellite culture and not to the default
        /// resources, users in other cultures get null from this property, since fallback ends at
        /// the default resources.
        /// </summary>
        public static string StrFeatureKeyboardShortcuts {
            get {
                return ResourceManager.GetString("StrFeatureKeyboardShortcuts", resourceCulture);
            }
        }

        public static string StrFeatureLasso {
            get {
                return ResourceManager.GetString("StrFeatureLasso", resourceCulture);
            }
        }

        public static string StrFeatureLastPage {
            get {
                return ResourceManager.GetString("StrFeatureLastPage", resourceCulture);
            }
        }

        public static string StrFeatureLayer {
            get {
                return ResourceManager.GetString("StrFeatureLayer", resourceCulture);
            }
        }

        /// <summary>
        /// Unlike the Str accessors, this key carries an ErrStr prefix, but the lookup works the
        /// same way: the literal equals the property name and is resolved with resourceCulture,
        /// returning null if no entry with this exact name exists.
        /// </summary>
        public static string ErrStrTheSessionNoLongerContainsTheDocument {
            get {
                return ResourceManager.GetString("ErrStrTheSessionNoLongerContainsTheDocument", resourceCulture);
            }
        }
    }
}
