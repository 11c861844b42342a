/*
 * Exposes localized text as static, read-only string properties. Each getter asks the class's
 * ResourceManager for one named entry, passing resourceCulture, and returns the result unchanged.
 * Nothing is cached or computed here, so every read performs a fresh lookup, and the text depends
 * only on the resource entries and on what resourceCulture holds at that moment. The key literal
 * in every getter is spelled exactly like its property name. Callers read the properties directly,
 * with no required order, and the only state the getters share is ResourceManager and
 * resourceCulture.
 */
namespace Mirilix.Plugin.Localization.Properties.Translated {
    
    
    public partial class Resources {
        
        /// <summary>
        /// The key literal, not the property name, is what the lookup uses. Renaming the property
        /// leaves lookups working, but any edit to the string must be matched by a resource entry
        /// with the same key.
        /// </summary>
        public static string StrMethodColon {
            get {
                return ResourceManager.GetString("StrMethodColon", resourceCulture);
            }
        }
        
        /// <summary>
        /// With the standard ResourceManager, a key found in no culture of the fallback chain makes
        /// GetString return null. Code that concatenates or formats this value gets null rather
        /// than an exception from this getter.
        /// </summary>
        public static string StrMissingBBPrtMon {
            get {
                return ResourceManager.GetString("StrMissingBBPrtMon", resourceCulture);
            }
        }
        
        /// <summary>
        /// ResourceManager lookups are case-sensitive unless IgnoreCase is set, so "StrMODEL" names
        /// its own entry, separate from any key that differs only in letter case.
        /// </summary>
        public static string StrMODEL {
            get {
                return ResourceManager.GetString("StrMODEL", resourceCulture);
            }
        }
        
        /// <summary>
        /// resourceCulture is read on every call, so changing it between two reads can make the
        /// same property return text for a different culture. When it is null, the standard
        /// ResourceManager resolves against the current thread's UI culture instead.
        /// </summary>
        public static string StrNameAlreadyExists {
            get {
                return ResourceManager.GetString("StrNameAlreadyExists", resourceCulture);
            }
        }
        
        public static string StrNameNonEmpty {
            get {
                return ResourceManager.GetString("StrNameNonEmpty", resourceCulture);
            }
        }
        
        public static string StrNative {
            get {
                return ResourceManager.GetString("StrNative", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrNew and StrNewSet below are independent entries. Neither is built from the other, and
        /// each can be translated or left missing on its own.
        /// </summary>
        public static string StrNew {
            get {
                return ResourceManager.GetString("StrNew", resourceCulture);
            }
        }
        
        public static string StrNewSet {
            get {
                return ResourceManager.GetString("StrNewSet", resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing here substitutes a default, so an untranslated entry falls back only through the
        /// resource culture chain, for example from a specific culture to its neutral parent and
        /// then to the invariant resources.
        /// </summary>
        public static string StrNone {
            get {
                return ResourceManager.GetString("StrNone", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each property performs exactly one GetString call with no side effects, so reading it
        /// repeatedly, or from several places, returns whatever the resource set holds each time.
        /// </summary>
        public static string StrNoObjectsSelected {
            get {
                return ResourceManager.GetString("StrNoObjectsSelected", resourceCulture);
            }
        }
        
        public static string StrNoSubject {
            get {
                return ResourceManager.GetString("StrNoSubject", resourceCulture);
            }
        }
        
        public static string StrNotLicensedForSubscription {
            get {
                return ResourceManager.GetString("StrNotLicensedForSubscription", resourceCulture);
            }
        }
        
        public static string StrNoU3DObjectsGenerated {
            get {
                return ResourceManager.GetString("StrNoU3DObjectsGenerated", resourceCulture);
            }
        }
        
        public static string StrObject {
            get {
                return ResourceManager.GetString("StrObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// The getter performs no trimming or case change. Any surrounding spaces or punctuation in
        /// the stored entry reach the caller as they are.
        /// </summary>
        public static string StrOK {
            get {
                return ResourceManager.GetString("StrOK", resourceCulture);
            }
        }
        
        public static string StrOpenFileInViewer {
            get {
                return ResourceManager.GetString("StrOpenFileInViewer", resourceCulture);
            }
        }
        
        public static string StrOpenJobFilter {
            get {
                return ResourceManager.GetString("StrOpenJobFilter", resourceCulture);
            }
        }
        
        public static string StrOperatingSystem {
            get {
                return ResourceManager.GetString("StrOperatingSystem", resourceCulture);
            }
        }
        
        public static string StrPages {
            get {
                return ResourceManager.GetString("StrPages", resourceCulture);
            }
        }
        
        public static string StrPageTab {
            get {
                return ResourceManager.GetString("StrPageTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// The four StrParensOnePer… properties and StrParensSourceFolder look up five separate
        /// keys. Any shared wording among them lives only in the resource entries, not in this
        /// code.
        /// </summary>
        public static string StrParensOnePerCADFilename {
            get {
                return ResourceManager.GetString("StrParensOnePerCADFilename", resourceCulture);
            }
        }
        
        public static string StrParensOnePerCADLayout {
            get {
                return ResourceManager.GetString("StrParensOnePerCADLayout", resourceCulture);
            }
        }
        
        public static string StrParensOnePerFilename {
            get {
                return ResourceManager.GetString("StrParensOnePerFilename", resourceCulture);
            }
        }
        
        public static string StrParensOnePerSheet {
            get {
                return ResourceManager.GetString("StrParensOnePerSheet", resourceCulture);
            }
        }
        
        public static string StrParensSourceFolder {
            get {
                return ResourceManager.GetString("StrParensSourceFolder", resourceCulture);
            }
        }
        
        /// <summary>
        /// Being static properties, these can be read before any instance of Resources exists. Only
        /// the state of ResourceManager and resourceCulture at call time matters.
        /// </summary>
        public static string StrParsing {
            get {
                return ResourceManager.GetString("StrParsing", resourceCulture);
            }
        }
        
        public static string StrPartFilter {
            get {
                return ResourceManager.GetString("StrPartFilter", resourceCulture);
            }
        }
        
        public static string StrPassword {
            get {
                return ResourceManager.GetString("StrPassword", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key is a long literal matching the property name character for character. A resource
        /// entry saved under any shorter or altered key would not be found by this getter.
        /// </summary>
        public static string StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff {
            get {
                return ResourceManager.GetString("StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff", resourceCulture);
            }
        }
        
        public static string StrPDFFilter {
            get {
                return ResourceManager.GetString("StrPDFFilter", resourceCulture);
            }
        }
        
        public static string StrPLAN {
            get {
                return ResourceManager.GetString("StrPLAN", resourceCulture);
            }
        }
        
        public static string StrPleaseDescribeYourProblemBelow {
            get {
                return ResourceManager.GetString("StrPleaseDescribeYourProblemBelow", resourceCulture);
            }
        }
        
        public static string StrPowerPointPresentationFilter {
            get {
                return ResourceManager.GetString("StrPowerPointPresentationFilter", resourceCulture);
            }
        }
        
        public static string StrPowerPointShowFilter {
            get {
                return ResourceManager.GetString("StrPowerPointShowFilter", resourceCulture);
            }
        }
        
        public static string StrPowerPointTemplateFilter {
            get {
                return ResourceManager.GetString("StrPowerPointTemplateFilter", resourceCulture);
            }
        }
        
        public static string StrPreparingElements {
            get {
                return ResourceManager.GetString("StrPreparingElements", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrPreparingElementsEllipsis is not derived from StrPreparingElements by appending
        /// characters; each is its own entry and may differ per culture.
        /// </summary>
        public static string StrPreparingElementsEllipsis {
            get {
                return ResourceManager.GetString("StrPreparingElementsEllipsis", resourceCulture);
            }
        }
        
        public static string StrProcessing {
            get {
                return ResourceManager.GetString("StrProcessing", resourceCulture);
            }
        }
        
        public static string StrProcessingElement {
            get {
                return ResourceManager.GetString("StrProcessingElement", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrProcessingElement, StrProcessingElement2 and StrProcessingSingleElement are three
        /// distinct keys, each resolved independently on every read.
        /// </summary>
        public static string StrProcessingElement2 {
            get {
                return ResourceManager.GetString("StrProcessingElement2", resourceCulture);
            }
        }
        
        public static string StrProcessingSingleElement {
            get {
                return ResourceManager.GetString("StrProcessingSingleElement", resourceCulture);
            }
        }
        
        /// <summary>
        /// The raw entry is returned unformatted. If the stored text contains placeholders, filling
        /// them in is left to the caller, and a caller's format call would fail on null if the
        /// entry is missing.
        /// </summary>
        public static string StrProcessingXofY {
            get {
                return ResourceManager.GetString("StrProcessingXofY", resourceCulture);
            }
        }
        
        public static string StrProduct {
            get {
                return ResourceManager.GetString("StrProduct", resourceCulture);
            }
        }
        
        public static string StrProgressInitializing {
            get {
                return ResourceManager.GetString("StrProgressInitializing", resourceCulture);
            }
        }
        
        public static string StrRebuildMedia {
            get {
                return ResourceManager.GetString("StrRebuildMedia", resourceCulture);
            }
        }
        
        public static string StrRename {
            get {
                return ResourceManager.GetString("StrRename", resourceCulture);
            }
        }
        
        /// <summary>
        /// Short keys such as this one follow the same rule as every other property: a single
        /// lookup by exact key with the current resourceCulture.
        /// </summary>
        public static string StrRevu {
            get {
                return ResourceManager.GetString("StrRevu", resourceCulture);
            }
        }
        
        public static string StrRTFFilter {
            get {
                return ResourceManager.GetString("StrRTFFilter", resourceCulture);
            }
        }
        
        public static string StrSaveJobBeforeExiting {
            get {
                return ResourceManager.GetString("StrSaveJobBeforeExiting", resourceCulture);
            }
        }
        
        public static string StrSavePDFFile {
            get {
                return ResourceManager.GetString("StrSavePDFFile", resourceCulture);
            }
        }
        
        public static string StrSaveToClipboard {
            get {
                return ResourceManager.GetString("StrSaveToClipboard", resourceCulture);
            }
        }
        
        public static string StrSaveU3DFile {
            get {
                return ResourceManager.GetString("StrSaveU3DFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// StrSecureFileError and StrSecureSingleFileError are separate keys. Choosing between them
        /// happens wherever they are read, not here.
        /// </summary>
        public static string StrSecureFileError {
            get {
                return ResourceManager.GetString("StrSecureFileError", resourceCulture);
            }
        }
        
        public static string StrSecureSingleFileError {
            get {
                return ResourceManager.GetString("StrSecureSingleFileError", resourceCulture);
            }
        }
        
        public static string StrSend {
            get {
                return ResourceManager.GetString("StrSend", resourceCulture);
            }
        }
        
        public static string StrSettings {
            get {
                return ResourceManager.GetString("StrSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Upper-case keys such as StrSETVAR, StrTXTEXP, StrUNDO and StrZOOM resolve exactly as
        /// spelled, with no transformation of the key before lookup.
        /// </summary>
        public static string StrSETVAR {
            get {
                return ResourceManager.GetString("StrSETVAR", resourceCulture);
            }
        }
        
        public static string StrSheets {
            get {
                return ResourceManager.GetString("StrSheets", resourceCulture);
            }
        }
        
        public static string StrSheetTab {
            get {
                return ResourceManager.GetString("StrSheetTab", resourceCulture);
            }
        }
        
        /// <summary>
        /// The StrShortcut… group holds paired description and name entries. Each getter returns
        /// one entry, and no pairing between them is enforced by this code.
        /// </summary>
        public static string StrShortcutDescRevu {
            get {
                return ResourceManager.GetString("StrShortcutDescRevu", resourceCulture);
            }
        }
        
        public static string StrShortcutDescStapler {
            get {
                return ResourceManager.GetString("StrShortcutDescStapler", resourceCulture);
            }
        }
        
        public static string StrShortcutNamePrinter {
            get {
                return ResourceManager.GetString("StrShortcutNamePrinter", resourceCulture);
            }
        }
        
        public static string StrShortcutNameStapler {
            get {
                return ResourceManager.GetString("StrShortcutNameStapler", resourceCulture);
            }
        }
        
        public static string StrShortcutSendToPrinter {
            get {
                return ResourceManager.GetString("StrShortcutSendToPrinter", resourceCulture);
            }
        }
        
        public static string StrShortcutSendToStapler {
            get {
                return ResourceManager.GetString("StrShortcutSendToStapler", resourceCulture);
            }
        }
        
        public static string StrSignIn {
            get {
                return ResourceManager.GetString("StrSignIn", resourceCulture);
            }
        }
        
        public static string StrSignOut {
            get {
                return ResourceManager.GetString("StrSignOut", resourceCulture);
            }
        }
        
        public static string StrSkip {
            get {
                return ResourceManager.GetString("StrSkip", resourceCulture);
            }
        }
        
        public static string StrSlide {
            get {
                return ResourceManager.GetString("StrSlide", resourceCulture);
            }
        }
        
        public static string StrSlideTab {
            get {
                return ResourceManager.GetString("StrSlideTab", resourceCulture);
            }
        }
        
        public static string StrSolidWorksFilesFilter {
            get {
                return ResourceManager.GetString("StrSolidWorksFilesFilter", resourceCulture);
            }
        }
        
        public static string StrStartPortMonitor {
            get {
                return ResourceManager.GetString("StrStartPortMonitor", resourceCulture);
            }
        }
        
        public static string StrSuccess {
            get {
                return ResourceManager.GetString("StrSuccess", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key literal keeps exactly the spelling of the property name. Correcting either one
        /// alone would break the match between the code and the stored entry.
        /// </summary>
        public static string StrTechnicalSupportInquirty {
            get {
                return ResourceManager.GetString("StrTechnicalSupportInquirty", resourceCulture);
            }
        }
        
        public static string StrTermsEllipses {
            get {
                return ResourceManager.GetString("StrTermsEllipses", resourceCulture);
            }
        }
        
        /// <summary>
        /// This value comes from the resources like any label, so it can differ per culture and
        /// falls back through the same chain. Nothing checks its form before returning it.
        /// </summary>
        public static string StrTermsUrl {
            get {
                return ResourceManager.GetString("StrTermsUrl", resourceCulture);
            }
        }
        
        public static string StrTitleConfigureJob {
            get {
                return ResourceManager.GetString("StrTitleConfigureJob", resourceCulture);
            }
        }
        
        public static string StrTitleConfirmOverwrite {
            get {
                return ResourceManager.GetString("StrTitleConfirmOverwrite", resourceCulture);
            }
        }
        
        public static string StrTXTEXP {
            get {
                return ResourceManager.GetString("StrTXTEXP", resourceCulture);
            }
        }
        
        public static string StrU3DFilter {
            get {
                return ResourceManager.GetString("StrU3DFilter", resourceCulture);
            }
        }
        
        public static string StrU3DProgress {
            get {
                return ResourceManager.GetString("StrU3DProgress", resourceCulture);
            }
        }
        
        public static string StrUNDO {
            get {
                return ResourceManager.GetString("StrUNDO", resourceCulture);
            }
        }
        
        public static string StrUntitledJob {
            get {
                return ResourceManager.GetString("StrUntitledJob", resourceCulture);
            }
        }
        
        public static string StrVersion {
            get {
                return ResourceManager.GetString("StrVersion", resourceCulture);
            }
        }
        
        public static string StrViews {
            get {
                return ResourceManager.GetString("StrViews", resourceCulture);
            }
        }
        
        public static string StrViewTab {
            get {
                return ResourceManager.GetString("StrViewTab", resourceCulture);
            }
        }
        
        public static string StrWarnBlockAttrib {
            get {
                return ResourceManager.GetString("StrWarnBlockAttrib", resourceCulture);
            }
        }
        
        public static string StrWarning {
            get {
                return ResourceManager.GetString("StrWarning", resourceCulture);
            }
        }
        
        public static string StrWarnStaplerWizardOverwrite {
            get {
                return ResourceManager.GetString("StrWarnStaplerWizardOverwrite", resourceCulture);
            }
        }
        
        public static string StrWinTenSetDefaultViewer {
            get {
                return ResourceManager.GetString("StrWinTenSetDefaultViewer", resourceCulture);
            }
        }
        
        public static string StrWordDocumentFilter {
            get {
                return ResourceManager.GetString("StrWordDocumentFilter", resourceCulture);
            }
        }
        
        public static string StrWordSec {
            get {
                return ResourceManager.GetString("StrWordSec", resourceCulture);
            }
        }
        
        public static string StrWordTemplateFilter {
            get {
                return ResourceManager.GetString("StrWordTemplateFilter", resourceCulture);
            }
        }
        
        public static string StrWorksheetScale {
            get {
                return ResourceManager.GetString("StrWorksheetScale", resourceCulture);
            }
        }
        
        public static string StrXFAFileError {
            get {
                return ResourceManager.GetString("StrXFAFileError", resourceCulture);
            }
        }
        
        public static string StrXMLFilter {
            get {
                return ResourceManager.GetString("StrXMLFilter", resourceCulture);
            }
        }
        
        public static string StrYesLower {
            get {
                return ResourceManager.GetString("StrYesLower", resourceCulture);
            }
        }
        
        public static string StrZero {
            get {
                return ResourceManager.GetString("StrZero", resourceCulture);
            }
        }
        
        public static string StrZOOM {
            get {
                return ResourceManager.GetString("StrZOOM", resourceCulture);
            }
        }
        
        /// <summary>
        /// The underscore is part of the key. "StrZOOM_PREV" is looked up verbatim, separate from
        /// StrZOOM above.
        /// </summary>
        public static string StrZOOM_PREV {
            get {
                return ResourceManager.GetString("StrZOOM_PREV", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SubProduct… properties are plain lookups with no shared state beyond the resource
        /// manager. Their values are not combined or checked against each other here.
        /// </summary>
        public static string SubProductExcel {
            get {
                return ResourceManager.GetString("SubProductExcel", resourceCulture);
            }
        }
        
        public static string SubProductOutlook {
            get {
                return ResourceManager.GetString("SubProductOutlook", resourceCulture);
            }
        }
        
        public static string SubProductPlugin {
            get {
                return ResourceManager.GetString("SubProductPlugin", resourceCulture);
            }
        }
        
        public static string SubProductPowerPoint {
            get {
                return ResourceManager.GetString("SubProductPowerPoint", resourceCulture);
            }
        }
        
        public static string SubProductPSEngine {
            get {
                return ResourceManager.GetString("SubProductPSEngine", resourceCulture);
            }
        }
        
        public static string SubProductRevitPlugin {
            get {
                return ResourceManager.GetString("SubProductRevitPlugin", resourceCulture);
            }
        }
        
        public static string SubProductWord {
            get {
                return ResourceManager.GetString("SubProductWord", resourceCulture);
            }
        }
        
        public static string SuperTipAbout {
            get {
                return ResourceManager.GetString("SuperTipAbout", resourceCulture);
            }
        }
        
        public static string SuperTipBatch {
            get {
                return ResourceManager.GetString("SuperTipBatch", resourceCulture);
            }
        }
        
        public static string SuperTipChangeSettings {
            get {
                return ResourceManager.GetString("SuperTipChangeSettings", resourceCulture);
            }
        }
        
        public static string SuperTipCreatePDF {
            get {
                return ResourceManager.GetString("SuperTipCreatePDF", resourceCulture);
            }
        }
        
        public static string SuperTipExpress {
            get {
                return ResourceManager.GetString("SuperTipExpress", resourceCulture);
            }
        }
        
        public static string SuperTipHelp {
            get {
                return ResourceManager.GetString("SuperTipHelp", resourceCulture);
            }
        }
        
        public static string SuperTipShowLog {
            get {
                return ResourceManager.GetString("SuperTipShowLog", resourceCulture);
            }
        }
        
        /// <summary>
        /// Returned as stored in the resources, so it may differ per culture. No validation of its
        /// content happens in this getter.
        /// </summary>
        public static string SupportEmail {
            get {
                return ResourceManager.GetString("SupportEmail", resourceCulture);
            }
        }
        
        /// <summary>
        /// The SW_… keys use upper-case words with underscores, and each is matched exactly, with
        /// the same case-sensitive lookup as the rest.
        /// </summary>
        public static string SW_AUTOMATION_ERROR {
            get {
                return ResourceManager.GetString("SW_AUTOMATION_ERROR", resourceCulture);
            }
        }
        
        public static string SW_FILE_PROPERTIES_BLANK_NAME_ERROR {
            get {
                return ResourceManager.GetString("SW_FILE_PROPERTIES_BLANK_NAME_ERROR", resourceCulture);
            }
        }
        
        public static string SW_FILE_PROPERTIES_FILE_EXISTS {
            get {
                return ResourceManager.GetString("SW_FILE_PROPERTIES_FILE_EXISTS", resourceCulture);
            }
        }
        
        public static string SW_FILE_PROPERTIES_IMPORT_WARNING {
            get {
                return ResourceManager.GetString("SW_FILE_PROPERTIES_IMPORT_WARNING", resourceCulture);
            }
        }
        
        public static string SW_FILE_PROPERTIES_INVALID_FILENAME {
            get {
                return ResourceManager.GetString("SW_FILE_PROPERTIES_INVALID_FILENAME", resourceCulture);
            }
        }
        
        public static string SW_FILE_PROPERTIES_REQUIRED_FIELDS {
            get {
                return ResourceManager.GetString("SW_FILE_PROPERTIES_REQUIRED_FIELDS", resourceCulture);
            }
        }
        
        public static string SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR {
            get {
                return ResourceManager.GetString("SW_FILE_PROPERTIES_UNIQUE_NAME_ERROR", resourceCulture);
            }
        }
        
        public static string SW_PAGE_SETUP_INVALID_LINEWEIGHTS {
            get {
                return ResourceManager.GetString("SW_PAGE_SETUP_INVALID_LINEWEIGHTS", resourceCulture);
            }
        }
        
        /// <summary>
        /// The TabPage… entries are ordinary strings. Any binding to controls happens where they
        /// are read, not in this class.
        /// </summary>
        public static string TabPageNetConfig {
            get {
                return ResourceManager.GetString("TabPageNetConfig", resourceCulture);
            }
        }
        
        public static string TabPagePageSizes {
            get {
                return ResourceManager.GetString("TabPagePageSizes", resourceCulture);
            }
        }
        
        public static string TabPagePlugin {
            get {
                return ResourceManager.GetString("TabPagePlugin", resourceCulture);
            }
        }
        
        public static string TabPagePrinter {
            get {
                return ResourceManager.GetString("TabPagePrinter", resourceCulture);
            }
        }
        
        public static string TEMP_FILE_DELETION {
            get {
                return ResourceManager.GetString("TEMP_FILE_DELETION", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Text_… properties each return one stored caption string. The suffix after Text_ is
        /// part of the key and creates no link to any type.
        /// </summary>
        public static string Text_AboutForm {
            get {
                return ResourceManager.GetString("Text_AboutForm", resourceCulture);
            }
        }
        
        public static string Text_AdvancedSettingsForm {
            get {
                return ResourceManager.GetString("Text_AdvancedSettingsForm", resourceCulture);
            }
        }
        
        public static string Text_BatchCompleteForm {
            get {
                return ResourceManager.GetString("Text_BatchCompleteForm", resourceCulture);
            }
        }
        
        public static string Text_BatchOptionsForm {
            get {
                return ResourceManager.GetString("Text_BatchOptionsForm", resourceCulture);
            }
        }
        
        public static string Text_BatchOverwriteForm {
            get {
                return ResourceManager.GetString("Text_BatchOverwriteForm", resourceCulture);
            }
        }
        
        public static string Text_BatchPlotFormRedux {
            get {
                return ResourceManager.GetString("Text_BatchPlotFormRedux", resourceCulture);
            }
        }
        
        public static string Text_BatchProcessForm {
            get {
                return ResourceManager.GetString("Text_BatchProcessForm", resourceCulture);
            }
        }
        
        public static string Text_BatchStartupFormRedux {
            get {
                return ResourceManager.GetString("Text_BatchStartupFormRedux", resourceCulture);
            }
        }
        
        public static string Text_BatchWizard {
            get {
                return ResourceManager.GetString("Text_BatchWizard", resourceCulture);
            }
        }
        
        public static string Text_BBPostProcessDialog {
            get {
                return ResourceManager.GetString("Text_BBPostProcessDialog", resourceCulture);
            }
        }
        
        public static string Text_ConfigureEmail {
            get {
                return ResourceManager.GetString("Text_ConfigureEmail", resourceCulture);
            }
        }
        
        public static string Text_CustomBookmark {
            get {
                return ResourceManager.GetString("Text_CustomBookmark", resourceCulture);
            }
        }
        
        public static string Text_Dialog3DSettings {
            get {
                return ResourceManager.GetString("Text_Dialog3DSettings", resourceCulture);
            }
        }
        
        public static string Text_EmailTempateNameForm {
            get {
                return ResourceManager.GetString("Text_EmailTempateNameForm", resourceCulture);
            }
        }
        
        public static string Text_EnterPassword {
            get {
                return ResourceManager.GetString("Text_EnterPassword", resourceCulture);
            }
        }
        
        public static string Text_FailedToConvertDialog {
            get {
                return ResourceManager.GetString("Text_FailedToConvertDialog", resourceCulture);
            }
        }
        
        public static string Text_FolderOptionsForm {
            get {
                return ResourceManager.GetString("Text_FolderOptionsForm", resourceCulture);
            }
        }
        
        public static string Text_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("Text_FormCustomizeFileProperties", resourceCulture);
            }
        }
        
        public static string Text_FormDynamicText {
            get {
                return ResourceManager.GetString("Text_FormDynamicText", resourceCulture);
            }
        }
        
        public static string Text_FormGlobalSettings {
            get {
                return ResourceManager.GetString("Text_FormGlobalSettings", resourceCulture);
            }
        }
        
        public static string Text_FormImageResAdd {
            get {
                return ResourceManager.GetString("Text_FormImageResAdd", resourceCulture);
            }
        }
        
        public static string Text_FormManagePageAdd {
            get {
                return ResourceManager.GetString("Text_FormManagePageAdd", resourceCulture);
            }
        }
        
        public static string Text_FormManagePageSizes {
            get {
                return ResourceManager.GetString("Text_FormManagePageSizes", resourceCulture);
            }
        }
        
        public static string Text_FormPbMngr {
            get {
                return ResourceManager.GetString("Text_FormPbMngr", resourceCulture);
            }
        }
        
        public static string Text_FormWarnBatch {
            get {
                return ResourceManager.GetString("Text_FormWarnBatch", resourceCulture);
            }
        }
        
        public static string Text_GUITapForm {
            get {
                return ResourceManager.GetString("Text_GUITapForm", resourceCulture);
            }
        }
        
        public static string Text_GUITapSingleForm {
            get {
                return ResourceManager.GetString("Text_GUITapSingleForm", resourceCulture);
            }
        }
        
        public static string Text_IFCConversionDialog {
            get {
                return ResourceManager.GetString("Text_IFCConversionDialog", resourceCulture);
            }
        }
        
        public static string Text_InputForm {
            get {
                return ResourceManager.GetString("Text_InputForm", resourceCulture);
            }
        }
        
        public static string Text_LayoutsForm {
            get {
                return ResourceManager.GetString("Text_LayoutsForm", resourceCulture);
            }
        }
        
        public static string Text_NewJob {
            get {
                return ResourceManager.GetString("Text_NewJob", resourceCulture);
            }
        }
        
        public static string Text_OnePDFPerPageDialog {
            get {
                return ResourceManager.GetString("Text_OnePDFPerPageDialog", resourceCulture);
            }
        }
        
        public static string Text_PageSetupManagementForm {
            get {
                return ResourceManager.GetString("Text_PageSetupManagementForm", resourceCulture);
            }
        }
        
        public static string Text_PostProcessDialog {
            get {
                return ResourceManager.GetString("Text_PostProcessDialog", resourceCulture);
            }
        }
        
        public static string Text_PromptForPassword {
            get {
                return ResourceManager.GetString("Text_PromptForPassword", resourceCulture);
            }
        }
        
        public static string Text_SelectViewsDialog {
            get {
                return ResourceManager.GetString("Text_SelectViewsDialog", resourceCulture);
            }
        }
        
        public static string Text_Settings {
            get {
                return ResourceManager.GetString("Text_Settings", resourceCulture);
            }
        }
        
        public static string Text_StaplerPreProcessErrors {
            get {
                return ResourceManager.GetString("Text_StaplerPreProcessErrors", resourceCulture);
            }
        }
        
        public static string Text_StaplerProgress {
            get {
                return ResourceManager.GetString("Text_StaplerProgress", resourceCulture);
            }
        }
        
        public static string Text_TextInput {
            get {
                return ResourceManager.GetString("Text_TextInput", resourceCulture);
            }
        }
        
        public static string Text_WhatToPlotForm {
            get {
                return ResourceManager.GetString("Text_WhatToPlotForm", resourceCulture);
            }
        }
        
        /// <summary>
        /// Tooltip entries are fetched the same way as labels. An empty stored string is returned
        /// as empty, not replaced with a fallback.
        /// </summary>
        public static string TextBoxNetPrinterDriverToolTip {
            get {
                return ResourceManager.GetString("TextBoxNetPrinterDriverToolTip", resourceCulture);
            }
        }
        
        public static string TextBoxOffsetFromCornerY {
            get {
                return ResourceManager.GetString("TextBoxOffsetFromCornerY", resourceCulture);
            }
        }
        
        public static string TextBoxPC3FolderToolTip {
            get {
                return ResourceManager.GetString("TextBoxPC3FolderToolTip", resourceCulture);
            }
        }
        
        public static string TextBoxPDFDir {
            get {
                return ResourceManager.GetString("TextBoxPDFDir", resourceCulture);
            }
        }
        
        public static string TextBoxPDFFile {
            get {
                return ResourceManager.GetString("TextBoxPDFFile", resourceCulture);
            }
        }
        
        public static string ToolbarBatch {
            get {
                return ResourceManager.GetString("ToolbarBatch", resourceCulture);
            }
        }
        
        public static string ToolbarBatchPDFToolTip {
            get {
                return ResourceManager.GetString("ToolbarBatchPDFToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// Each numbered button has a text entry and a separate …Tag entry. The two are looked up
        /// independently, so one can exist in a culture without the other.
        /// </summary>
        public static string ToolBarButton1 {
            get {
                return ResourceManager.GetString("ToolBarButton1", resourceCulture);
            }
        }
        
        public static string ToolBarButton1Tag {
            get {
                return ResourceManager.GetString("ToolBarButton1Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButton2 {
            get {
                return ResourceManager.GetString("ToolBarButton2", resourceCulture);
            }
        }
        
        public static string ToolBarButton2Tag {
            get {
                return ResourceManager.GetString("ToolBarButton2Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButton3 {
            get {
                return ResourceManager.GetString("ToolBarButton3", resourceCulture);
            }
        }
        
        public static string ToolBarButton3Tag {
            get {
                return ResourceManager.GetString("ToolBarButton3Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButton4 {
            get {
                return ResourceManager.GetString("ToolBarButton4", resourceCulture);
            }
        }
        
        public static string ToolBarButton4Tag {
            get {
                return ResourceManager.GetString("ToolBarButton4Tag", resourceCulture);
            }
        }
        
        /// <summary>
        /// This sequence has only the Tag entry for number 5. No ToolBarButton5 property sits
        /// beside it, while numbers 1 to 4 and 6 to 8 each have both.
        /// </summary>
        public static string ToolBarButton5Tag {
            get {
                return ResourceManager.GetString("ToolBarButton5Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButton6 {
            get {
                return ResourceManager.GetString("ToolBarButton6", resourceCulture);
            }
        }
        
        public static string ToolBarButton6Tag {
            get {
                return ResourceManager.GetString("ToolBarButton6Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButton7 {
            get {
                return ResourceManager.GetString("ToolBarButton7", resourceCulture);
            }
        }
        
        public static string ToolBarButton7Tag {
            get {
                return ResourceManager.GetString("ToolBarButton7Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButton8 {
            get {
                return ResourceManager.GetString("ToolBarButton8", resourceCulture);
            }
        }
        
        public static string ToolBarButton8Tag {
            get {
                return ResourceManager.GetString("ToolBarButton8Tag", resourceCulture);
            }
        }
        
        public static string ToolBarButtonAddDrawingToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonAddDrawingToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonBookmarks {
            get {
                return ResourceManager.GetString("ToolBarButtonBookmarks", resourceCulture);
            }
        }
        
        public static string ToolBarButtonBookmarksToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonBookmarksToolTipText", resourceCulture);
            }
        }
        
        /// <summary>
        /// The _FormCustomizeFileProperties suffix makes these keys distinct from the similarly
        /// named ToolBarButtonOrg… entries, so each set can carry different text.
        /// </summary>
        public static string ToolBarButtonDeleteToolTipText_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("ToolBarButtonDeleteToolTipText_FormCustomizeFileProperties", resourceCulture);
            }
        }
        
        public static string ToolBarButtonDownToolTipText_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("ToolBarButtonDownToolTipText_FormCustomizeFileProperties", resourceCulture);
            }
        }
        
        public static string ToolBarButtonLayouts {
            get {
                return ResourceManager.GetString("ToolBarButtonLayouts", resourceCulture);
            }
        }
        
        public static string ToolBarButtonLayoutsToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonLayoutsToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonLogging {
            get {
                return ResourceManager.GetString("ToolBarButtonLogging", resourceCulture);
            }
        }
        
        public static string ToolBarButtonLoggingToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonLoggingToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonOrgDelete {
            get {
                return ResourceManager.GetString("ToolBarButtonOrgDelete", resourceCulture);
            }
        }
        
        public static string ToolBarButtonOrgDeleteToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonOrgDeleteToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonOrgDownToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonOrgDownToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonOrgUp {
            get {
                return ResourceManager.GetString("ToolBarButtonOrgUp", resourceCulture);
            }
        }
        
        public static string ToolBarButtonOrgUpToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonOrgUpToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonPageSetup {
            get {
                return ResourceManager.GetString("ToolBarButtonPageSetup", resourceCulture);
            }
        }
        
        public static string ToolBarButtonPageSetupToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonPageSetupToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonPlotFileName {
            get {
                return ResourceManager.GetString("ToolBarButtonPlotFileName", resourceCulture);
            }
        }
        
        public static string ToolBarButtonPlotFileNameToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonPlotFileNameToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonPrintPDFBatch {
            get {
                return ResourceManager.GetString("ToolBarButtonPrintPDFBatch", resourceCulture);
            }
        }
        
        public static string ToolBarButtonPrintPDFBatchToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonPrintPDFBatchToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonSaveList {
            get {
                return ResourceManager.GetString("ToolBarButtonSaveList", resourceCulture);
            }
        }
        
        public static string ToolBarButtonSaveListToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonSaveListToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonSortToolTipText {
            get {
                return ResourceManager.GetString("ToolBarButtonSortToolTipText", resourceCulture);
            }
        }
        
        public static string ToolBarButtonUpToolTipText_FormCustomizeFileProperties {
            get {
                return ResourceManager.GetString("ToolBarButtonUpToolTipText_FormCustomizeFileProperties", resourceCulture);
            }
        }
        
        /// <summary>
        /// Property names here use both "Toolbar" and "ToolBar". C# identifiers and these keys are
        /// case-sensitive, so ToolbarChangeSettings and any ToolBar… name are unrelated members.
        /// </summary>
        public static string ToolbarChangeSettings {
            get {
                return ResourceManager.GetString("ToolbarChangeSettings", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every other getter in this class, it makes one lookup per read with no caching. The
        /// caller sees a change to resourceCulture on the next access.
        /// </summary>
        public static string ToolbarChangeSettingsToolTip {
            get {
                return ResourceManager.GetString("ToolbarChangeSettingsToolTip", resourceCulture);
            }
        }
    }
}
