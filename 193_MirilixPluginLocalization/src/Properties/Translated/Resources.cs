/*
 * Exposes localized interface text as static read-only string properties of the partial Resources
 * class, each one fetching its text by key from the class's shared ResourceManager with the shared
 * resourceCulture. Nothing is cached or computed here, so every read performs a new lookup and the
 * text follows whatever resourceCulture holds at that moment. In every property the key passed to
 * GetString is a string literal spelled the same as the property name, so the link to a resource
 * entry rests on those literals rather than on the identifiers. The properties share no state
 * besides those two members, so they can be read in any order.
 */
namespace Mirilix.Plugin.Localization.Properties.Translated {
    public partial class Resources {
        
        /// <summary>
        /// Like every property in this class part, this one has a getter and no setter or backing
        /// field, so callers can only read the text. A fresh lookup runs on each read, which means
        /// code that stored the string earlier keeps the old text if resourceCulture changes
        /// afterwards.
        /// </summary>
        public static string GroupBoxAdd3DContent {
            get {
                // The literal key is what binds this property to a resource entry. Renaming the
                // property with a refactoring tool leaves the literal as it is, so the lookup is
                // unchanged, while editing only the literal points the property at another entry
                // that must exist under that exact name.
                return ResourceManager.GetString("GroupBoxAdd3DContent", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter writes no state and takes no arguments, so repeated reads under the same
        /// resourceCulture go to the same entry.
        /// </summary>
        public static string GroupBoxAddDrawingDefaults {
            get {
                return ResourceManager.GetString("GroupBoxAddDrawingDefaults", resourceCulture);
            }
        }
        
        public static string GroupBoxAppearance {
            get {
                return ResourceManager.GetString("GroupBoxAppearance", resourceCulture);
            }
        }
        
        public static string GroupBoxAuthentication {
            get {
                return ResourceManager.GetString("GroupBoxAuthentication", resourceCulture);
            }
        }
        
        public static string GroupBoxAutoCheckoutSP {
            get {
                return ResourceManager.GetString("GroupBoxAutoCheckoutSP", resourceCulture);
            }
        }
        
        public static string GroupBoxBookmarkOptions {
            get {
                return ResourceManager.GetString("GroupBoxBookmarkOptions", resourceCulture);
            }
        }
        
        public static string GroupBoxBookmarkStructure {
            get {
                return ResourceManager.GetString("GroupBoxBookmarkStructure", resourceCulture);
            }
        }
        
        public static string GroupBoxColorSettings {
            get {
                return ResourceManager.GetString("GroupBoxColorSettings", resourceCulture);
            }
        }
        
        public static string GroupBoxDefaultTemplates {
            get {
                return ResourceManager.GetString("GroupBoxDefaultTemplates", resourceCulture);
            }
        }
        
        /// <summary>
        /// The part after the underscore belongs to the key itself, so
        /// GroupBoxDrawingColor_SwPageSetupTab and any key without that suffix are separate entries
        /// with separate text.
        /// </summary>
        public static string GroupBoxDrawingColor_SwPageSetupTab {
            get {
                return ResourceManager.GetString("GroupBoxDrawingColor_SwPageSetupTab", resourceCulture);
            }
        }
        
        public static string GroupBoxDrawings {
            get {
                return ResourceManager.GetString("GroupBoxDrawings", resourceCulture);
            }
        }
        
        public static string GroupBoxEmail {
            get {
                return ResourceManager.GetString("GroupBoxEmail", resourceCulture);
            }
        }
        
        public static string GroupBoxFieldOptions {
            get {
                return ResourceManager.GetString("GroupBoxFieldOptions", resourceCulture);
            }
        }
        
        public static string GroupBoxFileType {
            get {
                return ResourceManager.GetString("GroupBoxFileType", resourceCulture);
            }
        }
        
        public static string GroupBoxGeneral {
            get {
                return ResourceManager.GetString("GroupBoxGeneral", resourceCulture);
            }
        }
        
        public static string GroupBoxHiddenLineViews {
            get {
                return ResourceManager.GetString("GroupBoxHiddenLineViews", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupBoxImageResolution and LabelImageResolution further down differ only in their
        /// prefix, yet they are two independent keys, so translating one leaves the other
        /// unchanged.
        /// </summary>
        public static string GroupBoxImageResolution {
            get {
                return ResourceManager.GetString("GroupBoxImageResolution", resourceCulture);
            }
        }
        
        public static string GroupBoxLayoutName {
            get {
                return ResourceManager.GetString("GroupBoxLayoutName", resourceCulture);
            }
        }
        
        public static string GroupBoxLineWeights {
            get {
                return ResourceManager.GetString("GroupBoxLineWeights", resourceCulture);
            }
        }
        
        public static string GroupBoxLocation {
            get {
                return ResourceManager.GetString("GroupBoxLocation", resourceCulture);
            }
        }
        
        public static string GroupBoxMiscSettings {
            get {
                return ResourceManager.GetString("GroupBoxMiscSettings", resourceCulture);
            }
        }
        
        public static string GroupBoxMonitor {
            get {
                return ResourceManager.GetString("GroupBoxMonitor", resourceCulture);
            }
        }
        
        public static string GroupBoxOptions {
            get {
                return ResourceManager.GetString("GroupBoxOptions", resourceCulture);
            }
        }
        
        public static string GroupBoxOutputFolder {
            get {
                return ResourceManager.GetString("GroupBoxOutputFolder", resourceCulture);
            }
        }
        
        public static string GroupBoxPageSetups {
            get {
                return ResourceManager.GetString("GroupBoxPageSetups", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupBoxPageSizes, GroupBoxPaperSize and LabelPageSizeAcad look alike but each reads its
        /// own entry; changing the text of one has no effect on the others.
        /// </summary>
        public static string GroupBoxPageSizes {
            get {
                return ResourceManager.GetString("GroupBoxPageSizes", resourceCulture);
            }
        }
        
        public static string GroupBoxPaperMargins {
            get {
                return ResourceManager.GetString("GroupBoxPaperMargins", resourceCulture);
            }
        }
        
        public static string GroupBoxPaperPlacement {
            get {
                return ResourceManager.GetString("GroupBoxPaperPlacement", resourceCulture);
            }
        }
        
        public static string GroupBoxPaperSize {
            get {
                return ResourceManager.GetString("GroupBoxPaperSize", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the one after it share the stem GroupBoxPaperSizeAndOrientation and differ
        /// only in the suffix after the underscore. They are therefore two entries that can hold
        /// different wording, and a translator has to supply both.
        /// </summary>
        public static string GroupBoxPaperSizeAndOrientation_AcadPageSetupTab {
            get {
                return ResourceManager.GetString("GroupBoxPaperSizeAndOrientation_AcadPageSetupTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// Swapping the suffix in this literal for the one used just above would make the two
        /// properties read the same entry and return identical text.
        /// </summary>
        public static string GroupBoxPaperSizeAndOrientation_RevitPageSetupTab {
            get {
                return ResourceManager.GetString("GroupBoxPaperSizeAndOrientation_RevitPageSetupTab", resourceCulture);
            }
        }
        
        public static string GroupBoxPartsAssemblies {
            get {
                return ResourceManager.GetString("GroupBoxPartsAssemblies", resourceCulture);
            }
        }
        
        public static string GroupBoxPDFBookmarks {
            get {
                return ResourceManager.GetString("GroupBoxPDFBookmarks", resourceCulture);
            }
        }
        
        public static string GroupBoxPDFFile {
            get {
                return ResourceManager.GetString("GroupBoxPDFFile", resourceCulture);
            }
        }
        
        public static string GroupBoxPDFPrinter {
            get {
                return ResourceManager.GetString("GroupBoxPDFPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        /// The quality group text is tied to the suffixed key
        /// GroupBoxPDFQuality_AcadConversionSettingsTab, so a lookup for the bare stem
        /// GroupBoxPDFQuality would be a different entry.
        /// </summary>
        public static string GroupBoxPDFQuality_AcadConversionSettingsTab {
            get {
                return ResourceManager.GetString("GroupBoxPDFQuality_AcadConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string GroupBoxPDFSecurity {
            get {
                return ResourceManager.GetString("GroupBoxPDFSecurity", resourceCulture);
            }
        }
        
        public static string GroupBoxPlotArea {
            get {
                return ResourceManager.GetString("GroupBoxPlotArea", resourceCulture);
            }
        }
        
        public static string GroupBoxPlotOffset {
            get {
                return ResourceManager.GetString("GroupBoxPlotOffset", resourceCulture);
            }
        }
        
        public static string GroupBoxPlotOptions {
            get {
                return ResourceManager.GetString("GroupBoxPlotOptions", resourceCulture);
            }
        }
        
        public static string GroupBoxPlotQuality {
            get {
                return ResourceManager.GetString("GroupBoxPlotQuality", resourceCulture);
            }
        }
        
        public static string GroupBoxPlotScale {
            get {
                return ResourceManager.GetString("GroupBoxPlotScale", resourceCulture);
            }
        }
        
        public static string GroupBoxPlotStyleTable {
            get {
                return ResourceManager.GetString("GroupBoxPlotStyleTable", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupBoxPostProcess comes in two suffixed forms, here and in the next property, so the
        /// same stem can carry different text in each place it is shown.
        /// </summary>
        public static string GroupBoxPostProcess_AdvancedSettingsForm {
            get {
                return ResourceManager.GetString("GroupBoxPostProcess_AdvancedSettingsForm", resourceCulture);
            }
        }
        
        public static string GroupBoxPostProcess_BBPostProcessDialog {
            get {
                return ResourceManager.GetString("GroupBoxPostProcess_BBPostProcessDialog", resourceCulture);
            }
        }
        
        public static string GroupBoxPrintStyle {
            get {
                return ResourceManager.GetString("GroupBoxPrintStyle", resourceCulture);
            }
        }
        
        public static string GroupBoxPrintWorksheet {
            get {
                return ResourceManager.GetString("GroupBoxPrintWorksheet", resourceCulture);
            }
        }
        
        public static string GroupBoxScale {
            get {
                return ResourceManager.GetString("GroupBoxScale", resourceCulture);
            }
        }
        
        public static string GroupBoxSetPermissions {
            get {
                return ResourceManager.GetString("GroupBoxSetPermissions", resourceCulture);
            }
        }
        
        public static string GroupBoxShaded {
            get {
                return ResourceManager.GetString("GroupBoxShaded", resourceCulture);
            }
        }
        
        public static string GroupBoxShow {
            get {
                return ResourceManager.GetString("GroupBoxShow", resourceCulture);
            }
        }
        
        public static string GroupBoxSMTPSettings {
            get {
                return ResourceManager.GetString("GroupBoxSMTPSettings", resourceCulture);
            }
        }
        
        public static string GroupBoxSource {
            get {
                return ResourceManager.GetString("GroupBoxSource", resourceCulture);
            }
        }
        
        /// <summary>
        /// Steps one and two carry the _CustomBookmark suffix in their keys, while GroupBoxStep3
        /// below is looked up under the plain key GroupBoxStep3, exactly as its literal reads.
        /// </summary>
        public static string GroupBoxStep1_CustomBookmark {
            get {
                return ResourceManager.GetString("GroupBoxStep1_CustomBookmark", resourceCulture);
            }
        }
        
        public static string GroupBoxStep2_CustomBookmark {
            get {
                return ResourceManager.GetString("GroupBoxStep2_CustomBookmark", resourceCulture);
            }
        }
        
        public static string GroupBoxStep3 {
            get {
                return ResourceManager.GetString("GroupBoxStep3", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupBoxTemplates appears with two suffixes, here and in the next property; each suffix
        /// selects its own entry, so the two labels can diverge.
        /// </summary>
        public static string GroupBoxTemplates_EmailControl {
            get {
                return ResourceManager.GetString("GroupBoxTemplates_EmailControl", resourceCulture);
            }
        }
        
        public static string GroupBoxTemplates_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("GroupBoxTemplates_FormCustomizeFileProperties", resourceCulture);
            }
        }
        
        public static string GroupBoxTransfer {
            get {
                return ResourceManager.GetString("GroupBoxTransfer", resourceCulture);
            }
        }
        
        public static string GroupBoxViewsAcad {
            get {
                return ResourceManager.GetString("GroupBoxViewsAcad", resourceCulture);
            }
        }
        
        /// <summary>
        /// GroupBoxWhatToPlot has two suffixed keys, here and next, and LabelWhatToPlot near the
        /// end is a third, unrelated key with the same core words.
        /// </summary>
        public static string GroupBoxWhatToPlot_AcadConversionSettingsTab {
            get {
                return ResourceManager.GetString("GroupBoxWhatToPlot_AcadConversionSettingsTab", resourceCulture);
            }
        }
        
        public static string GroupBoxWhatToPlot_ExcelConversionSettingsTab {
            get {
                return ResourceManager.GetString("GroupBoxWhatToPlot_ExcelConversionSettingsTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// Height is a short key with no prefix; LabelHeightAcad further down contains the same
        /// word but is a separate entry, so editing one never changes the other.
        /// </summary>
        public static string Height {
            get {
                return ResourceManager.GetString("Height", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps the upper case with underscores of the property name, since the literal
        /// always repeats the identifier character for character.
        /// </summary>
        public static string HOME_VIEW_NAME {
            get {
                return ResourceManager.GetString("HOME_VIEW_NAME", resourceCulture);
            }
        }
        
        /// <summary>
        /// ImageDPI, LabelDPI and LabelShadeDPI are three independent keys. A caller that needs the
        /// same wording in all three places depends on the entries being kept in step.
        /// </summary>
        public static string ImageDPI {
            get {
                return ResourceManager.GetString("ImageDPI", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and the next differ only by a trailing 1, which is part of the key, so the two
        /// menu texts come from two entries.
        /// </summary>
        public static string InputFolderLocationToolStripMenuItem {
            get {
                return ResourceManager.GetString("InputFolderLocationToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string InputFolderLocationToolStripMenuItem1 {
            get {
                return ResourceManager.GetString("InputFolderLocationToolStripMenuItem1", resourceCulture);
            }
        }
        
        /// <summary>
        /// InvalidPageRanges has no control-type prefix in its key; the lookup works the same way
        /// as for the label and group keys around it.
        /// </summary>
        public static string InvalidPageRanges {
            get {
                return ResourceManager.GetString("InvalidPageRanges", resourceCulture);
            }
        }
        
        public static string ItemAbout {
            get {
                return ResourceManager.GetString("ItemAbout", resourceCulture);
            }
        }
        
        public static string ItemHelp {
            get {
                return ResourceManager.GetString("ItemHelp", resourceCulture);
            }
        }
        
        /// <summary>
        /// JobOptsCaption and JobOptsDescription share a stem but are looked up separately, so one
        /// can be translated without the other.
        /// </summary>
        public static string JobOptsCaption {
            get {
                return ResourceManager.GetString("JobOptsCaption", resourceCulture);
            }
        }
        
        public static string JobOptsDescription {
            get {
                return ResourceManager.GetString("JobOptsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label1 exists only in suffixed forms, one per suffix in the next few properties, so each
        /// of those keys returns its own text and no bare Label1 key is read here.
        /// </summary>
        public static string Label1_AboutForm {
            get {
                return ResourceManager.GetString("Label1_AboutForm", resourceCulture);
            }
        }
        
        public static string Label1_BatchStartupFormRedux {
            get {
                return ResourceManager.GetString("Label1_BatchStartupFormRedux", resourceCulture);
            }
        }
        
        public static string Label1_ExcelPageSetupTab {
            get {
                return ResourceManager.GetString("Label1_ExcelPageSetupTab", resourceCulture);
            }
        }
        
        public static string Label1_FormPbMngr {
            get {
                return ResourceManager.GetString("Label1_FormPbMngr", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label2 likewise has two suffixed keys, here and next, each bound to its own entry.
        /// </summary>
        public static string Label2_ExcelPageSetupTab {
            get {
                return ResourceManager.GetString("Label2_ExcelPageSetupTab", resourceCulture);
            }
        }
        
        public static string Label2_RevitPageSetupTab {
            get {
                return ResourceManager.GetString("Label2_RevitPageSetupTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// Label4 through Label9 are bare numbered keys, each fixed in its own property. Nothing
        /// here builds a key from a number, so exposing a Label10 would need a new property and a
        /// matching entry.
        /// </summary>
        public static string Label4 {
            get {
                return ResourceManager.GetString("Label4", resourceCulture);
            }
        }
        
        public static string Label5 {
            get {
                return ResourceManager.GetString("Label5", resourceCulture);
            }
        }
        
        public static string Label6 {
            get {
                return ResourceManager.GetString("Label6", resourceCulture);
            }
        }
        
        public static string Label7 {
            get {
                return ResourceManager.GetString("Label7", resourceCulture);
            }
        }
        
        public static string Label8 {
            get {
                return ResourceManager.GetString("Label8", resourceCulture);
            }
        }
        
        public static string Label9 {
            get {
                return ResourceManager.GetString("Label9", resourceCulture);
            }
        }
        
        public static string LabelAddViewsAcad {
            get {
                return ResourceManager.GetString("LabelAddViewsAcad", resourceCulture);
            }
        }
        
        public static string LabelAdjustTo {
            get {
                return ResourceManager.GetString("LabelAdjustTo", resourceCulture);
            }
        }
        
        public static string LabelApps {
            get {
                return ResourceManager.GetString("LabelApps", resourceCulture);
            }
        }
        
        public static string LabelAttachments {
            get {
                return ResourceManager.GetString("LabelAttachments", resourceCulture);
            }
        }
        
        public static string LabelBcc {
            get {
                return ResourceManager.GetString("LabelBcc", resourceCulture);
            }
        }
        
        public static string LabelBlendAlpha {
            get {
                return ResourceManager.GetString("LabelBlendAlpha", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the suffixed form LabelBlendMode_SubConfigurationForm is read here; the unsuffixed
        /// stem is never looked up.
        /// </summary>
        public static string LabelBlendMode_SubConfigurationForm {
            get {
                return ResourceManager.GetString("LabelBlendMode_SubConfigurationForm", resourceCulture);
            }
        }
        
        public static string LabelBottom {
            get {
                return ResourceManager.GetString("LabelBottom", resourceCulture);
            }
        }
        
        public static string LabelBrowseTemplate {
            get {
                return ResourceManager.GetString("LabelBrowseTemplate", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelCaption has two suffixed keys, here and next, one per suffix, so the two captions
        /// are translated independently.
        /// </summary>
        public static string LabelCaption_PromptForPassword {
            get {
                return ResourceManager.GetString("LabelCaption_PromptForPassword", resourceCulture);
            }
        }
        
        public static string LabelCaption_SelectionForm {
            get {
                return ResourceManager.GetString("LabelCaption_SelectionForm", resourceCulture);
            }
        }
        
        public static string LabelCc {
            get {
                return ResourceManager.GetString("LabelCc", resourceCulture);
            }
        }
        
        public static string LabelCellErrorsAs {
            get {
                return ResourceManager.GetString("LabelCellErrorsAs", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelCenterThePlotX and LabelCenterThePlotY below differ only in their last letter and
        /// read separate entries.
        /// </summary>
        public static string LabelCenterThePlotX {
            get {
                return ResourceManager.GetString("LabelCenterThePlotX", resourceCulture);
            }
        }
        
        public static string LabelCenterThePlotY {
            get {
                return ResourceManager.GetString("LabelCenterThePlotY", resourceCulture);
            }
        }
        
        public static string LabelColor {
            get {
                return ResourceManager.GetString("LabelColor", resourceCulture);
            }
        }
        
        public static string LabelComments {
            get {
                return ResourceManager.GetString("LabelComments", resourceCulture);
            }
        }
        
        public static string LabelCompver {
            get {
                return ResourceManager.GetString("LabelCompver", resourceCulture);
            }
        }
        
        public static string LabelConfiguration {
            get {
                return ResourceManager.GetString("LabelConfiguration", resourceCulture);
            }
        }
        
        public static string LabelConfirmOpen {
            get {
                return ResourceManager.GetString("LabelConfirmOpen", resourceCulture);
            }
        }
        
        public static string LabelCurrentDefault {
            get {
                return ResourceManager.GetString("LabelCurrentDefault", resourceCulture);
            }
        }
        
        public static string LabelCustom {
            get {
                return ResourceManager.GetString("LabelCustom", resourceCulture);
            }
        }
        
        public static string LabelDefaultBackgroundColorsAcad {
            get {
                return ResourceManager.GetString("LabelDefaultBackgroundColorsAcad", resourceCulture);
            }
        }
        
        public static string LabelDefaultColorDepth {
            get {
                return ResourceManager.GetString("LabelDefaultColorDepth", resourceCulture);
            }
        }
        
        public static string LabelDefaultForAll {
            get {
                return ResourceManager.GetString("LabelDefaultForAll", resourceCulture);
            }
        }
        
        public static string LabelDefaultLighting {
            get {
                return ResourceManager.GetString("LabelDefaultLighting", resourceCulture);
            }
        }
        
        public static string LabelDefaultPage {
            get {
                return ResourceManager.GetString("LabelDefaultPage", resourceCulture);
            }
        }
        
        public static string LabelDefaultRenderingModeAcad {
            get {
                return ResourceManager.GetString("LabelDefaultRenderingModeAcad", resourceCulture);
            }
        }
        
        public static string LabelDefaultSaveAsType {
            get {
                return ResourceManager.GetString("LabelDefaultSaveAsType", resourceCulture);
            }
        }
        
        public static string LabelDelimiter {
            get {
                return ResourceManager.GetString("LabelDelimiter", resourceCulture);
            }
        }
        
        public static string LabelDesc {
            get {
                return ResourceManager.GetString("LabelDesc", resourceCulture);
            }
        }
        
        public static string LabelDiplayPageSizeFilter {
            get {
                return ResourceManager.GetString("LabelDiplayPageSizeFilter", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading LabelDPI performs its own lookup, separate from ImageDPI above and LabelShadeDPI
        /// below, even where the text may be the same.
        /// </summary>
        public static string LabelDPI {
            get {
                return ResourceManager.GetString("LabelDPI", resourceCulture);
            }
        }
        
        public static string LabelDragMessage {
            get {
                return ResourceManager.GetString("LabelDragMessage", resourceCulture);
            }
        }
        
        public static string LabelDrawingUnits {
            get {
                return ResourceManager.GetString("LabelDrawingUnits", resourceCulture);
            }
        }
        
        public static string LabelEmail {
            get {
                return ResourceManager.GetString("LabelEmail", resourceCulture);
            }
        }
        
        public static string LabelEquals {
            get {
                return ResourceManager.GetString("LabelEquals", resourceCulture);
            }
        }
        
        public static string LabelFileName {
            get {
                return ResourceManager.GetString("LabelFileName", resourceCulture);
            }
        }
        
        public static string LabelFooter {
            get {
                return ResourceManager.GetString("LabelFooter", resourceCulture);
            }
        }
        
        public static string LabelFormName {
            get {
                return ResourceManager.GetString("LabelFormName", resourceCulture);
            }
        }
        
        public static string LabelGutter {
            get {
                return ResourceManager.GetString("LabelGutter", resourceCulture);
            }
        }
        
        public static string LabelGutterPosition {
            get {
                return ResourceManager.GetString("LabelGutterPosition", resourceCulture);
            }
        }
        
        public static string LabelHeader {
            get {
                return ResourceManager.GetString("LabelHeader", resourceCulture);
            }
        }
        
        public static string LabelHeightAcad {
            get {
                return ResourceManager.GetString("LabelHeightAcad", resourceCulture);
            }
        }
        
        public static string LabelHyperlink {
            get {
                return ResourceManager.GetString("LabelHyperlink", resourceCulture);
            }
        }
        
        public static string LabelImage {
            get {
                return ResourceManager.GetString("LabelImage", resourceCulture);
            }
        }
        
        public static string LabelImageCompression {
            get {
                return ResourceManager.GetString("LabelImageCompression", resourceCulture);
            }
        }
        
        public static string LabelImageResolution {
            get {
                return ResourceManager.GetString("LabelImageResolution", resourceCulture);
            }
        }
        
        public static string LabelInfo {
            get {
                return ResourceManager.GetString("LabelInfo", resourceCulture);
            }
        }
        
        public static string LabelInsert {
            get {
                return ResourceManager.GetString("LabelInsert", resourceCulture);
            }
        }
        
        public static string LabelJpegQuality {
            get {
                return ResourceManager.GetString("LabelJpegQuality", resourceCulture);
            }
        }
        
        public static string LabelJumpToPage {
            get {
                return ResourceManager.GetString("LabelJumpToPage", resourceCulture);
            }
        }
        
        public static string LabelLayout {
            get {
                return ResourceManager.GetString("LabelLayout", resourceCulture);
            }
        }
        
        public static string LabelLayoutTab {
            get {
                return ResourceManager.GetString("LabelLayoutTab", resourceCulture);
            }
        }
        
        public static string LabelLeft {
            get {
                return ResourceManager.GetString("LabelLeft", resourceCulture);
            }
        }
        
        /// <summary>
        /// The three password-related keys, LabelMasterPassword, LabelOpenPassword and
        /// LabelPermissionsPassword, are read independently, so their texts can differ per culture.
        /// </summary>
        public static string LabelMasterPassword {
            get {
                return ResourceManager.GetString("LabelMasterPassword", resourceCulture);
            }
        }
        
        public static string LabelMayOverwrite {
            get {
                return ResourceManager.GetString("LabelMayOverwrite", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelMessage has two suffixed keys, here and next, each returning text for its own
        /// suffix.
        /// </summary>
        public static string LabelMessage_DialogFileOpenProgress {
            get {
                return ResourceManager.GetString("LabelMessage_DialogFileOpenProgress", resourceCulture);
            }
        }
        
        public static string LabelMessage_EmailControl {
            get {
                return ResourceManager.GetString("LabelMessage_EmailControl", resourceCulture);
            }
        }
        
        public static string LabelName {
            get {
                return ResourceManager.GetString("LabelName", resourceCulture);
            }
        }
        
        /// <summary>
        /// The LabelNet keys in this run are read one by one, each with its literal spelled exactly
        /// as the property name, odd spellings included, so an entry must use the same spelling to
        /// be found.
        /// </summary>
        public static string LabelNetEmailTemplates {
            get {
                return ResourceManager.GetString("LabelNetEmailTemplates", resourceCulture);
            }
        }
        
        public static string LabelNetGlobalPageSetup {
            get {
                return ResourceManager.GetString("LabelNetGlobalPageSetup", resourceCulture);
            }
        }
        
        public static string LabelNetHeidiPriver {
            get {
                return ResourceManager.GetString("LabelNetHeidiPriver", resourceCulture);
            }
        }
        
        public static string LabelNetManagedLocation {
            get {
                return ResourceManager.GetString("LabelNetManagedLocation", resourceCulture);
            }
        }
        
        public static string LabelNetPrinterDriver {
            get {
                return ResourceManager.GetString("LabelNetPrinterDriver", resourceCulture);
            }
        }
        
        public static string LabelNetPrinterSetup {
            get {
                return ResourceManager.GetString("LabelNetPrinterSetup", resourceCulture);
            }
        }
        
        public static string LabelNoOverwrite {
            get {
                return ResourceManager.GetString("LabelNoOverwrite", resourceCulture);
            }
        }
        
        public static string LabelNormal {
            get {
                return ResourceManager.GetString("LabelNormal", resourceCulture);
            }
        }
        
        public static string LabelNotice {
            get {
                return ResourceManager.GetString("LabelNotice", resourceCulture);
            }
        }
        
        public static string LabelOpacity {
            get {
                return ResourceManager.GetString("LabelOpacity", resourceCulture);
            }
        }
        
        public static string LabelOpenFile {
            get {
                return ResourceManager.GetString("LabelOpenFile", resourceCulture);
            }
        }
        
        public static string LabelOpenPassword {
            get {
                return ResourceManager.GetString("LabelOpenPassword", resourceCulture);
            }
        }
        
        public static string LabelOrder {
            get {
                return ResourceManager.GetString("LabelOrder", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelOverwriteToolTip and LabelPC3FolderToolTip further down are tooltip keys handled
        /// the same way as the plain label keys: one lookup per read and no caching.
        /// </summary>
        public static string LabelOverwriteToolTip {
            get {
                return ResourceManager.GetString("LabelOverwriteToolTip", resourceCulture);
            }
        }
        
        public static string LabelPage {
            get {
                return ResourceManager.GetString("LabelPage", resourceCulture);
            }
        }
        
        public static string LabelPageSetupSelect {
            get {
                return ResourceManager.GetString("LabelPageSetupSelect", resourceCulture);
            }
        }
        
        public static string LabelPageSizeAcad {
            get {
                return ResourceManager.GetString("LabelPageSizeAcad", resourceCulture);
            }
        }
        
        public static string LabelPaperSize_RevitPageSetupTab {
            get {
                return ResourceManager.GetString("LabelPaperSize_RevitPageSetupTab", resourceCulture);
            }
        }
        
        public static string LabelPartsAssembliesPercentSign {
            get {
                return ResourceManager.GetString("LabelPartsAssembliesPercentSign", resourceCulture);
            }
        }
        
        public static string LabelPath {
            get {
                return ResourceManager.GetString("LabelPath", resourceCulture);
            }
        }
        
        public static string LabelPC3Folder {
            get {
                return ResourceManager.GetString("LabelPC3Folder", resourceCulture);
            }
        }
        
        public static string LabelPC3FolderToolTip {
            get {
                return ResourceManager.GetString("LabelPC3FolderToolTip", resourceCulture);
            }
        }
        
        public static string LabelPDFType {
            get {
                return ResourceManager.GetString("LabelPDFType", resourceCulture);
            }
        }
        
        public static string LabelPDFVersion {
            get {
                return ResourceManager.GetString("LabelPDFVersion", resourceCulture);
            }
        }
        
        public static string LabelPermissionsPassword {
            get {
                return ResourceManager.GetString("LabelPermissionsPassword", resourceCulture);
            }
        }
        
        public static string LabelPlotScaleScale {
            get {
                return ResourceManager.GetString("LabelPlotScaleScale", resourceCulture);
            }
        }
        
        public static string LabelPort {
            get {
                return ResourceManager.GetString("LabelPort", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelPrefix has two suffixed keys, here and next, and LabelSuffix repeats the same
        /// pairing further down, giving four separate entries in all.
        /// </summary>
        public static string LabelPrefix_BatchOverwriteForm {
            get {
                return ResourceManager.GetString("LabelPrefix_BatchOverwriteForm", resourceCulture);
            }
        }
        
        public static string LabelPrefix_OnePDFPerPageDialog {
            get {
                return ResourceManager.GetString("LabelPrefix_OnePDFPerPageDialog", resourceCulture);
            }
        }
        
        public static string LabelPrinterDriver {
            get {
                return ResourceManager.GetString("LabelPrinterDriver", resourceCulture);
            }
        }
        
        public static string LabelPrinterMonitor {
            get {
                return ResourceManager.GetString("LabelPrinterMonitor", resourceCulture);
            }
        }
        
        public static string LabelProgress {
            get {
                return ResourceManager.GetString("LabelProgress", resourceCulture);
            }
        }
        
        public static string LabelQuality {
            get {
                return ResourceManager.GetString("LabelQuality", resourceCulture);
            }
        }
        
        public static string LabelRight {
            get {
                return ResourceManager.GetString("LabelRight", resourceCulture);
            }
        }
        
        public static string LabelSelectCreateTemplate {
            get {
                return ResourceManager.GetString("LabelSelectCreateTemplate", resourceCulture);
            }
        }
        
        public static string LabelSelectTemplate {
            get {
                return ResourceManager.GetString("LabelSelectTemplate", resourceCulture);
            }
        }
        
        public static string LabelSerialNumber {
            get {
                return ResourceManager.GetString("LabelSerialNumber", resourceCulture);
            }
        }
        
        public static string LabelServer {
            get {
                return ResourceManager.GetString("LabelServer", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelShadeDPI and LabelShadePlot share the LabelShade start but are unrelated keys.
        /// </summary>
        public static string LabelShadeDPI {
            get {
                return ResourceManager.GetString("LabelShadeDPI", resourceCulture);
            }
        }
        
        public static string LabelShadePlot {
            get {
                return ResourceManager.GetString("LabelShadePlot", resourceCulture);
            }
        }
        
        public static string LabelShowMarkup {
            get {
                return ResourceManager.GetString("LabelShowMarkup", resourceCulture);
            }
        }
        
        public static string LabelSlidesPerPage {
            get {
                return ResourceManager.GetString("LabelSlidesPerPage", resourceCulture);
            }
        }
        
        public static string LabelSnapshotView {
            get {
                return ResourceManager.GetString("LabelSnapshotView", resourceCulture);
            }
        }
        
        public static string LabelSort {
            get {
                return ResourceManager.GetString("LabelSort", resourceCulture);
            }
        }
        
        public static string LabelStep {
            get {
                return ResourceManager.GetString("LabelStep", resourceCulture);
            }
        }
        
        public static string LabelStyle {
            get {
                return ResourceManager.GetString("LabelStyle", resourceCulture);
            }
        }
        
        public static string LabelSubject_EmailControl {
            get {
                return ResourceManager.GetString("LabelSubject_EmailControl", resourceCulture);
            }
        }
        
        public static string LabelSuffix_BatchOverwriteForm {
            get {
                return ResourceManager.GetString("LabelSuffix_BatchOverwriteForm", resourceCulture);
            }
        }
        
        public static string LabelSuffix_OnePDFPerPageDialog {
            get {
                return ResourceManager.GetString("LabelSuffix_OnePDFPerPageDialog", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelThick has no number while the keys after it run from LabelThick2 to LabelThick6.
        /// The unnumbered key is its own entry; a lookup for LabelThick1 would find nothing through
        /// this class.
        /// </summary>
        public static string LabelThick {
            get {
                return ResourceManager.GetString("LabelThick", resourceCulture);
            }
        }
        
        public static string LabelThick2 {
            get {
                return ResourceManager.GetString("LabelThick2", resourceCulture);
            }
        }
        
        public static string LabelThick3 {
            get {
                return ResourceManager.GetString("LabelThick3", resourceCulture);
            }
        }
        
        public static string LabelThick4 {
            get {
                return ResourceManager.GetString("LabelThick4", resourceCulture);
            }
        }
        
        public static string LabelThick5 {
            get {
                return ResourceManager.GetString("LabelThick5", resourceCulture);
            }
        }
        
        public static string LabelThick6 {
            get {
                return ResourceManager.GetString("LabelThick6", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelThin stands apart from the numbered LabelThick series and is read under its own
        /// key.
        /// </summary>
        public static string LabelThin {
            get {
                return ResourceManager.GetString("LabelThin", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelTitle appears with two suffixes, here and next, each returning the text of its own
        /// entry.
        /// </summary>
        public static string LabelTitle_CustomBookmark {
            get {
                return ResourceManager.GetString("LabelTitle_CustomBookmark", resourceCulture);
            }
        }
        
        public static string LabelTitle_FormCopyFiles {
            get {
                return ResourceManager.GetString("LabelTitle_FormCopyFiles", resourceCulture);
            }
        }
        
        public static string LabelTo {
            get {
                return ResourceManager.GetString("LabelTo", resourceCulture);
            }
        }
        
        public static string LabelTop {
            get {
                return ResourceManager.GetString("LabelTop", resourceCulture);
            }
        }
        
        public static string LabelTopLevelNode {
            get {
                return ResourceManager.GetString("LabelTopLevelNode", resourceCulture);
            }
        }
        
        public static string LabelType {
            get {
                return ResourceManager.GetString("LabelType", resourceCulture);
            }
        }
        
        public static string LabelUnitsWidth {
            get {
                return ResourceManager.GetString("LabelUnitsWidth", resourceCulture);
            }
        }
        
        public static string LabelUsername {
            get {
                return ResourceManager.GetString("LabelUsername", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelVersion has two suffixed keys, here and next, so the two version labels come from
        /// different entries.
        /// </summary>
        public static string LabelVersion_AboutForm {
            get {
                return ResourceManager.GetString("LabelVersion_AboutForm", resourceCulture);
            }
        }
        
        public static string LabelVersion_PostProcessDialog {
            get {
                return ResourceManager.GetString("LabelVersion_PostProcessDialog", resourceCulture);
            }
        }
        
        public static string LabelWarning {
            get {
                return ResourceManager.GetString("LabelWarning", resourceCulture);
            }
        }
        
        public static string LabelWhatToPlot {
            get {
                return ResourceManager.GetString("LabelWhatToPlot", resourceCulture);
            }
        }
        
        public static string LabelWidthAcad {
            get {
                return ResourceManager.GetString("LabelWidthAcad", resourceCulture);
            }
        }
        
        /// <summary>
        /// LabelX1, LabelX2, LabelY1 and LabelY2 are four independent keys; reading LabelX1 never
        /// touches the entry behind LabelX2.
        /// </summary>
        public static string LabelX1 {
            get {
                return ResourceManager.GetString("LabelX1", resourceCulture);
            }
        }
        
        public static string LabelX2 {
            get {
                return ResourceManager.GetString("LabelX2", resourceCulture);
            }
        }
        
        public static string LabelY1 {
            get {
                return ResourceManager.GetString("LabelY1", resourceCulture);
            }
        }
        
        public static string LabelY2 {
            get {
                return ResourceManager.GetString("LabelY2", resourceCulture);
            }
        }
        
        /// <summary>
        /// These keys use the Lbl prefix instead of Label, and the prefix is part of the key, so a
        /// key spelled LabelContinue would be a different entry.
        /// </summary>
        public static string LblContinue {
            get {
                return ResourceManager.GetString("LblContinue", resourceCulture);
            }
        }
        
        public static string LblIssues {
            get {
                return ResourceManager.GetString("LblIssues", resourceCulture);
            }
        }
        
        public static string LinkLabelWizard {
            get {
                return ResourceManager.GetString("LinkLabelWizard", resourceCulture);
            }
        }
        
        /// <summary>
        /// The M_o prefix with its underscore is kept inside the key literal, so the entry has to
        /// carry the same prefix to be found.
        /// </summary>
        public static string M_oButtonNewBatch {
            get {
                return ResourceManager.GetString("M_oButtonNewBatch", resourceCulture);
            }
        }
        
        public static string M_oButtonOK {
            get {
                return ResourceManager.GetString("M_oButtonOK", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last property in this class part; like the others, its text depends only on
        /// this key and the current value of resourceCulture.
        /// </summary>
        public static string M_oButtonOpenExisting {
            get {
                return ResourceManager.GetString("M_oButtonOpenExisting", resourceCulture);
            }
        }
    }
}
