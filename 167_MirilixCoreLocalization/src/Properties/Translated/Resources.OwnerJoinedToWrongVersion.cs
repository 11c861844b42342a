/*
 * Serves localized text as read-only static string properties, looking each one up by key every
 * time it is read. Each getter passes a literal key, spelled exactly like its own property name,
 * together with resourceCulture to ResourceManager.GetString and returns the result unchanged. The
 * text a caller gets therefore depends only on the stored entries and on the culture that
 * resourceCulture holds at the moment of the read. The properties share no state beyond those two
 * members and never call one another, so they can be read in any order and in any combination.
 */
namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {
        
        /// <summary>
        /// No backing field caches the result, so every read repeats the lookup. If resourceCulture
        /// is changed at runtime, the next read already returns text for the new culture. The cost
        /// is one lookup per access, so code that reads the same string many times in a loop can
        /// hold it in a local.
        /// </summary>
        public static string StrYouAndOwnerXAlreadyJoinedProject {
            get {
                // The compiler does not check the key literal against the resource entries.
                // Renaming the property leaves lookup intact only while this literal stays as it
                // is. Editing the literal alone still compiles but looks up a different entry at
                // runtime.
                return ResourceManager.GetString("StrYouAndOwnerXAlreadyJoinedProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// This getter reads a different key from the Project variant above it, so the two never
        /// share an entry. Editing the text of one leaves the other unchanged in every culture.
        /// </summary>
        public static string StrYouAndOwnerXAlreadyJoinedSession {
            get {
                return ResourceManager.GetString("StrYouAndOwnerXAlreadyJoinedSession", resourceCulture);
            }
        }
        
        public static string StrYouCanContinueToWaitHere {
            get {
                return ResourceManager.GetString("StrYouCanContinueToWaitHere", resourceCulture);
            }
        }
        
        public static string StrYouCannotDeleteAllPages {
            get {
                return ResourceManager.GetString("StrYouCannotDeleteAllPages", resourceCulture);
            }
        }
        
        /// <summary>
        /// A getter whose name describes a condition checks nothing itself. It only returns the
        /// entry text, and deciding when the condition holds is left to whoever reads it.
        /// </summary>
        public static string StrYouCurrentlyDoNotHaveAlockOn {
            get {
                return ResourceManager.GetString("StrYouCurrentlyDoNotHaveAlockOn", resourceCulture);
            }
        }
        
        public static string StrYouDoNotHaveAccessToJoinTheSession {
            get {
                return ResourceManager.GetString("StrYouDoNotHaveAccessToJoinTheSession", resourceCulture);
            }
        }
        
        public static string StrYouDoNotHavePermissionToAccessX {
            get {
                return ResourceManager.GetString("StrYouDoNotHavePermissionToAccessX", resourceCulture);
            }
        }
        
        /// <summary>
        /// The key keeps this exact mix of lower case, upper case and digits. Resource names are
        /// matched as written, so normalising the casing of the literal would look for a name that
        /// the entries need not contain.
        /// </summary>
        public static string StrYouhavebeeninvitedby0toviewdocument1FileURL2 {
            get {
                return ResourceManager.GetString("StrYouhavebeeninvitedby0toviewdocument1FileURL2", resourceCulture);
            }
        }
        
        public static string StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject {
            get {
                return ResourceManager.GetString("StrYouHaveBeenInvitedByXToJoinAMirilixStudioProject", resourceCulture);
            }
        }
        
        public static string StrYouMayEitherOpenTheFileAttachmentOrBrowseALocation {
            get {
                return ResourceManager.GetString("StrYouMayEitherOpenTheFileAttachmentOrBrowseALocation", resourceCulture);
            }
        }
        
        public static string StrYouMustBeSignedInToRevuToAccessThisResource {
            get {
                return ResourceManager.GetString("StrYouMustBeSignedInToRevuToAccessThisResource", resourceCulture);
            }
        }
        
        public static string StrYouNeedPermissionFromTheHostToJoinThisSession {
            get {
                return ResourceManager.GetString("StrYouNeedPermissionFromTheHostToJoinThisSession", resourceCulture);
            }
        }
        
        public static string StrYouNoLongerHaveAccessToDocumentsInProject {
            get {
                return ResourceManager.GetString("StrYouNoLongerHaveAccessToDocumentsInProject", resourceCulture);
            }
        }
        
        public static string StrYouNoLongerHaveAccessToDocumentsInSession {
            get {
                return ResourceManager.GetString("StrYouNoLongerHaveAccessToDocumentsInSession", resourceCulture);
            }
        }
        
        public static string StrYourSystemClockIsNotSetToTheCorrectTime {
            get {
                return ResourceManager.GetString("StrYourSystemClockIsNotSetToTheCorrectTime", resourceCulture);
            }
        }
        
        public static string StrYPlane {
            get {
                return ResourceManager.GetString("StrYPlane", resourceCulture);
            }
        }
        
        public static string StrYPosition {
            get {
                return ResourceManager.GetString("StrYPosition", resourceCulture);
            }
        }
        
        public static string StrYScaleColon {
            get {
                return ResourceManager.GetString("StrYScaleColon", resourceCulture);
            }
        }
        
        public static string StrYymmdd {
            get {
                return ResourceManager.GetString("StrYymmdd", resourceCulture);
            }
        }
        
        public static string StrZ {
            get {
                return ResourceManager.GetString("StrZ", resourceCulture);
            }
        }
        
        public static string StrZColon {
            get {
                return ResourceManager.GetString("StrZColon", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is separate from StrZColon even though it differs only by a trailing digit.
        /// Each entry can hold its own text per culture, so merging the two getters would change
        /// what the readers of one of them display.
        /// </summary>
        public static string StrZColon1 {
            get {
                return ResourceManager.GetString("StrZColon1", resourceCulture);
            }
        }
        
        public static string StrZeroBytes {
            get {
                return ResourceManager.GetString("StrZeroBytes", resourceCulture);
            }
        }
        
        public static string StrZeroOffsetMessage {
            get {
                return ResourceManager.GetString("StrZeroOffsetMessage", resourceCulture);
            }
        }
        
        public static string StrZFlipped {
            get {
                return ResourceManager.GetString("StrZFlipped", resourceCulture);
            }
        }
        
        public static string StrZipAttachments {
            get {
                return ResourceManager.GetString("StrZipAttachments", resourceCulture);
            }
        }
        
        public static string StrZipCode {
            get {
                return ResourceManager.GetString("StrZipCode", resourceCulture);
            }
        }
        
        /// <summary>
        /// The digit belongs to the key and is not an index. Nothing here parses it or relates this
        /// entry to StrZipCode.
        /// </summary>
        public static string StrZipCode4 {
            get {
                return ResourceManager.GetString("StrZipCode4", resourceCulture);
            }
        }
        
        public static string StrZipFiles {
            get {
                return ResourceManager.GetString("StrZipFiles", resourceCulture);
            }
        }
        
        public static string StrZoomColon {
            get {
                return ResourceManager.GetString("StrZoomColon", resourceCulture);
            }
        }
        
        public static string StrZoomFitMarkupsWhenSelected {
            get {
                return ResourceManager.GetString("StrZoomFitMarkupsWhenSelected", resourceCulture);
            }
        }
        
        public static string StrZoomOnSelection {
            get {
                return ResourceManager.GetString("StrZoomOnSelection", resourceCulture);
            }
        }
        
        public static string StrZoomRectangleMsg {
            get {
                return ResourceManager.GetString("StrZoomRectangleMsg", resourceCulture);
            }
        }
        
        public static string StrZoomToPart {
            get {
                return ResourceManager.GetString("StrZoomToPart", resourceCulture);
            }
        }
        
        public static string StrZPlane {
            get {
                return ResourceManager.GetString("StrZPlane", resourceCulture);
            }
        }
        
        /// <summary>
        /// The prefix of a property name has no effect on how it works. This getter behaves exactly
        /// like the Str ones, and the literal alone selects the entry.
        /// </summary>
        public static string StudioUnableModifyCloudServerConfig {
            get {
                return ResourceManager.GetString("StudioUnableModifyCloudServerConfig", resourceCulture);
            }
        }
        
        public static string Submit {
            get {
                return ResourceManager.GetString("Submit", resourceCulture);
            }
        }
        
        /// <summary>
        /// Nothing here, such as a table or enum, ties the SubProduct entries together. Adding
        /// another product text therefore needs both a new resource entry and a new getter whose
        /// literal matches it.
        /// </summary>
        public static string SubProduct3DConverter {
            get {
                return ResourceManager.GetString("SubProduct3DConverter", resourceCulture);
            }
        }
        
        public static string SubProductCopyConverter {
            get {
                return ResourceManager.GetString("SubProductCopyConverter", resourceCulture);
            }
        }
        
        public static string SubProductDWFConverter {
            get {
                return ResourceManager.GetString("SubProductDWFConverter", resourceCulture);
            }
        }
        
        public static string SubProductExcel {
            get {
                return ResourceManager.GetString("SubProductExcel", resourceCulture);
            }
        }
        
        public static string SubProductImageConverter {
            get {
                return ResourceManager.GetString("SubProductImageConverter", resourceCulture);
            }
        }
        
        public static string SubProductMIMEConverter {
            get {
                return ResourceManager.GetString("SubProductMIMEConverter", resourceCulture);
            }
        }
        
        public static string SubProductNavisworksPlugin {
            get {
                return ResourceManager.GetString("SubProductNavisworksPlugin", resourceCulture);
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
        
        /// <summary>
        /// Declaration order does not affect lookup, so this property can sit outside the
        /// alphabetical run or be moved without changing behaviour.
        /// </summary>
        public static string SubProductDirectConverter {
            get {
                return ResourceManager.GetString("SubProductDirectConverter", resourceCulture);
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
        
        public static string SubProductScriptEngine {
            get {
                return ResourceManager.GetString("SubProductScriptEngine", resourceCulture);
            }
        }
        
        public static string SubProductWord {
            get {
                return ResourceManager.GetString("SubProductWord", resourceCulture);
            }
        }
        
        public static string Superintendent {
            get {
                return ResourceManager.GetString("Superintendent", resourceCulture);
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
        /// Keys in upper case with underscores go through the same call. The literal must keep
        /// every underscore and the casing exactly as the entry is named.
        /// </summary>
        public static string SW_AUTOMATION_ERROR {
            get {
                return ResourceManager.GetString("SW_AUTOMATION_ERROR", resourceCulture);
            }
        }
        
        public static string SW_FILE_ATTACH_INVALID_SELECTION {
            get {
                return ResourceManager.GetString("SW_FILE_ATTACH_INVALID_SELECTION", resourceCulture);
            }
        }
        
        public static string SW_FILE_ATTACH_NO_DEPENDANCIES {
            get {
                return ResourceManager.GetString("SW_FILE_ATTACH_NO_DEPENDANCIES", resourceCulture);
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
        
        public static string TellUsAboutYourselfWithEllipsis {
            get {
                return ResourceManager.GetString("TellUsAboutYourselfWithEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        /// These three stamp messages are three independent entries. No getter here picks between
        /// them or falls back from one to another.
        /// </summary>
        public static string TEXT_STAMP_EX_NO_STAMP_SELECTED {
            get {
                return ResourceManager.GetString("TEXT_STAMP_EX_NO_STAMP_SELECTED", resourceCulture);
            }
        }
        
        public static string TEXT_STAMP_EX_STAMP_NOT_FOUND {
            get {
                return ResourceManager.GetString("TEXT_STAMP_EX_STAMP_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT {
            get {
                return ResourceManager.GetString("TEXT_STAMP_EX_STAMP_NOT_FOUND_IN_PLOT", resourceCulture);
            }
        }
        
        public static string ToolbarBatch {
            get {
                return ResourceManager.GetString("ToolbarBatch", resourceCulture);
            }
        }
        
        public static string ToolbarChangeSettings {
            get {
                return ResourceManager.GetString("ToolbarChangeSettings", resourceCulture);
            }
        }
        
        public static string ToolbarSharePDF {
            get {
                return ResourceManager.GetString("ToolbarSharePDF", resourceCulture);
            }
        }
        
        /// <summary>
        /// The trailing double underscore is part of the key. Trimming it from the literal would
        /// look up a different name.
        /// </summary>
        public static string ToolTipFileCheckedOutTo__ {
            get {
                return ResourceManager.GetString("ToolTipFileCheckedOutTo__", resourceCulture);
            }
        }
        
        public static string ToolTipFileCheckedOutToYou {
            get {
                return ResourceManager.GetString("ToolTipFileCheckedOutToYou", resourceCulture);
            }
        }
        
        public static string ToolTipStamp {
            get {
                return ResourceManager.GetString("ToolTipStamp", resourceCulture);
            }
        }
        
        public static string UnableToOverwrite {
            get {
                return ResourceManager.GetString("UnableToOverwrite", resourceCulture);
            }
        }
        
        public static string UNCPathAccessDeniedMessage {
            get {
                return ResourceManager.GetString("UNCPathAccessDeniedMessage", resourceCulture);
            }
        }
        
        public static string UnitsAcre {
            get {
                return ResourceManager.GetString("UnitsAcre", resourceCulture);
            }
        }
        
        public static string UnitsFtFraction {
            get {
                return ResourceManager.GetString("UnitsFtFraction", resourceCulture);
            }
        }
        
        public static string UnitsFtIn {
            get {
                return ResourceManager.GetString("UnitsFtIn", resourceCulture);
            }
        }
        
        public static string UnitsYd {
            get {
                return ResourceManager.GetString("UnitsYd", resourceCulture);
            }
        }
        
        public static string UnknownConversionError {
            get {
                return ResourceManager.GetString("UnknownConversionError", resourceCulture);
            }
        }
        
        public static string UnknownPostprocessingError {
            get {
                return ResourceManager.GetString("UnknownPostprocessingError", resourceCulture);
            }
        }
        
        public static string UnsupportedFunctionality {
            get {
                return ResourceManager.GetString("UnsupportedFunctionality", resourceCulture);
            }
        }
        
        /// <summary>
        /// The entry is returned exactly as stored, with no check here that it forms a usable
        /// address. Any parsing or validation is up to the caller.
        /// </summary>
        public static string URLProductResources {
            get {
                return ResourceManager.GetString("URLProductResources", resourceCulture);
            }
        }
        
        /// <summary>
        /// Despite a name that reads like a setting, reading this property changes no
        /// authentication behaviour. It only performs the same string lookup as the others.
        /// </summary>
        public static string UseLegacyAuthentication {
            get {
                return ResourceManager.GetString("UseLegacyAuthentication", resourceCulture);
            }
        }
        
        public static string UtilMsgUnitsPixels {
            get {
                return ResourceManager.GetString("UtilMsgUnitsPixels", resourceCulture);
            }
        }
        
        public static string VDCSlashBIMManager {
            get {
                return ResourceManager.GetString("VDCSlashBIMManager", resourceCulture);
            }
        }
        
        public static string ViewTheLogQuery {
            get {
                return ResourceManager.GetString("ViewTheLogQuery", resourceCulture);
            }
        }
        
        /// <summary>
        /// Property names that start in lower case are legal C# and keep the key identical to the
        /// name. Switching them to Pascal case would require the resource entries to be renamed to
        /// the same spelling.
        /// </summary>
        public static string vtAreaPlan {
            get {
                return ResourceManager.GetString("vtAreaPlan", resourceCulture);
            }
        }
        
        public static string vtCeilingPlan {
            get {
                return ResourceManager.GetString("vtCeilingPlan", resourceCulture);
            }
        }
        
        public static string vtColumnSchedule {
            get {
                return ResourceManager.GetString("vtColumnSchedule", resourceCulture);
            }
        }
        
        public static string vtCostReport {
            get {
                return ResourceManager.GetString("vtCostReport", resourceCulture);
            }
        }
        
        public static string vtDraftingView {
            get {
                return ResourceManager.GetString("vtDraftingView", resourceCulture);
            }
        }
        
        public static string vtElevation {
            get {
                return ResourceManager.GetString("vtElevation", resourceCulture);
            }
        }
        
        public static string vtEngineeringPlan {
            get {
                return ResourceManager.GetString("vtEngineeringPlan", resourceCulture);
            }
        }
        
        public static string vtFloorPlan {
            get {
                return ResourceManager.GetString("vtFloorPlan", resourceCulture);
            }
        }
        
        public static string vtLoadsReport {
            get {
                return ResourceManager.GetString("vtLoadsReport", resourceCulture);
            }
        }
        
        public static string vtPanelSchedule {
            get {
                return ResourceManager.GetString("vtPanelSchedule", resourceCulture);
            }
        }
        
        public static string vtPresureLossReport {
            get {
                return ResourceManager.GetString("vtPresureLossReport", resourceCulture);
            }
        }
        
        public static string vtSchedule {
            get {
                return ResourceManager.GetString("vtSchedule", resourceCulture);
            }
        }
        
        public static string vtSection {
            get {
                return ResourceManager.GetString("vtSection", resourceCulture);
            }
        }
        
        public static string vtWalkthrough {
            get {
                return ResourceManager.GetString("vtWalkthrough", resourceCulture);
            }
        }
        
        /// <summary>
        /// Only the text is returned here; no duplicate detection takes place in this getter.
        /// </summary>
        public static string WARN_ADD_DUPLICATE {
            get {
                return ResourceManager.GetString("WARN_ADD_DUPLICATE", resourceCulture);
            }
        }
        
        public static string WarnAlignPoints {
            get {
                return ResourceManager.GetString("WarnAlignPoints", resourceCulture);
            }
        }
        
        public static string WarnBetaIsOver {
            get {
                return ResourceManager.GetString("WarnBetaIsOver", resourceCulture);
            }
        }
        
        public static string WarnCompareOpenInRevu {
            get {
                return ResourceManager.GetString("WarnCompareOpenInRevu", resourceCulture);
            }
        }
        
        public static string WarnCompareSaveReadOnly {
            get {
                return ResourceManager.GetString("WarnCompareSaveReadOnly", resourceCulture);
            }
        }
        
        public static string WarnCompareSelectTwoDocs {
            get {
                return ResourceManager.GetString("WarnCompareSelectTwoDocs", resourceCulture);
            }
        }
        
        public static string WarnFileCheckedOutOnDifferentMachine {
            get {
                return ResourceManager.GetString("WarnFileCheckedOutOnDifferentMachine", resourceCulture);
            }
        }
        
        public static string WarnMissingOCRAutomarkMsg {
            get {
                return ResourceManager.GetString("WarnMissingOCRAutomarkMsg", resourceCulture);
            }
        }
        
        public static string WarnMissingOCRMsg {
            get {
                return ResourceManager.GetString("WarnMissingOCRMsg", resourceCulture);
            }
        }
        
        public static string WarnMissingOCRTitle {
            get {
                return ResourceManager.GetString("WarnMissingOCRTitle", resourceCulture);
            }
        }
        
        public static string WarnNewSet {
            get {
                return ResourceManager.GetString("WarnNewSet", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key is distinct from WarnNewSet. The getter neither combines the two nor uses one
        /// when the other is empty.
        /// </summary>
        public static string WarnNewSet2 {
            get {
                return ResourceManager.GetString("WarnNewSet2", resourceCulture);
            }
        }
        
        public static string WarnNoCofigColumnMatch {
            get {
                return ResourceManager.GetString("WarnNoCofigColumnMatch", resourceCulture);
            }
        }
        
        public static string WarnNoColumnsSelected {
            get {
                return ResourceManager.GetString("WarnNoColumnsSelected", resourceCulture);
            }
        }
        
        public static string WarnNoColumnsSelected1 {
            get {
                return ResourceManager.GetString("WarnNoColumnsSelected1", resourceCulture);
            }
        }
        
        /// <summary>
        /// WarnOldSetLine1 and the two Line2 getters below each return a single entry. None of them
        /// joins a first line to a second, so any combining happens where they are read.
        /// </summary>
        public static string WarnOldSetLine1 {
            get {
                return ResourceManager.GetString("WarnOldSetLine1", resourceCulture);
            }
        }
        
        public static string WarnOldSetOpenLine2 {
            get {
                return ResourceManager.GetString("WarnOldSetOpenLine2", resourceCulture);
            }
        }
        
        public static string WarnOldSetSaveLine2 {
            get {
                return ResourceManager.GetString("WarnOldSetSaveLine2", resourceCulture);
            }
        }
        
        public static string WarnOnlyEmptySelected {
            get {
                return ResourceManager.GetString("WarnOnlyEmptySelected", resourceCulture);
            }
        }
        
        public static string WarnPermissionsWillNotTakeEffect {
            get {
                return ResourceManager.GetString("WarnPermissionsWillNotTakeEffect", resourceCulture);
            }
        }
        
        public static string WarnSelectReportFilename {
            get {
                return ResourceManager.GetString("WarnSelectReportFilename", resourceCulture);
            }
        }
        
        public static string WarnSomeFilesCouldNotBeAddedD2D {
            get {
                return ResourceManager.GetString("WarnSomeFilesCouldNotBeAddedD2D", resourceCulture);
            }
        }
        
        public static string WarnStartOnlyOpenTrustedSourceFiles {
            get {
                return ResourceManager.GetString("WarnStartOnlyOpenTrustedSourceFiles", resourceCulture);
            }
        }
        
        public static string WarnStrBadScaleFormat {
            get {
                return ResourceManager.GetString("WarnStrBadScaleFormat", resourceCulture);
            }
        }
        
        public static string WarnStrBatchSummaryFileOpenOther {
            get {
                return ResourceManager.GetString("WarnStrBatchSummaryFileOpenOther", resourceCulture);
            }
        }
        
        public static string WarnStrBatchSummaryFileOpenRevu {
            get {
                return ResourceManager.GetString("WarnStrBatchSummaryFileOpenRevu", resourceCulture);
            }
        }
        
        public static string WarnStrBatchSummaryNewFiles {
            get {
                return ResourceManager.GetString("WarnStrBatchSummaryNewFiles", resourceCulture);
            }
        }
        
        public static string WarnStrBatchSummaryNoAnnoFilename {
            get {
                return ResourceManager.GetString("WarnStrBatchSummaryNoAnnoFilename", resourceCulture);
            }
        }
        
        public static string WarnStrBatchSummaryNoAnnotations {
            get {
                return ResourceManager.GetString("WarnStrBatchSummaryNoAnnotations", resourceCulture);
            }
        }
        
        public static string WarnStrBatchSummaryNoMarkup {
            get {
                return ResourceManager.GetString("WarnStrBatchSummaryNoMarkup", resourceCulture);
            }
        }
        
        public static string WarnStrBrokenBookmarks {
            get {
                return ResourceManager.GetString("WarnStrBrokenBookmarks", resourceCulture);
            }
        }
        
        public static string WarnStrByChoosingNotToMigratePendingChangesMayBeLost {
            get {
                return ResourceManager.GetString("WarnStrByChoosingNotToMigratePendingChangesMayBeLost", resourceCulture);
            }
        }
        
        public static string WarnStrCanNotFillDynamicXFAFormFiles {
            get {
                return ResourceManager.GetString("WarnStrCanNotFillDynamicXFAFormFiles", resourceCulture);
            }
        }
        
        public static string WarnStrChangedCategorizeBy {
            get {
                return ResourceManager.GetString("WarnStrChangedCategorizeBy", resourceCulture);
            }
        }
        
        public static string WarnStrChoiceItemDuplicateImport {
            get {
                return ResourceManager.GetString("WarnStrChoiceItemDuplicateImport", resourceCulture);
            }
        }
        
        public static string WarnStrCouldNotAddPFXToTrustedIDs {
            get {
                return ResourceManager.GetString("WarnStrCouldNotAddPFXToTrustedIDs", resourceCulture);
            }
        }
        
        public static string WarnStrDeleteUnavailableDigitalID {
            get {
                return ResourceManager.GetString("WarnStrDeleteUnavailableDigitalID", resourceCulture);
            }
        }
        
        public static string WarnStrDeleteVersion {
            get {
                return ResourceManager.GetString("WarnStrDeleteVersion", resourceCulture);
            }
        }
        
        public static string WarnStrDocTryingToPrint {
            get {
                return ResourceManager.GetString("WarnStrDocTryingToPrint", resourceCulture);
            }
        }
        
        public static string WarnStrEmptySharePointSite {
            get {
                return ResourceManager.GetString("WarnStrEmptySharePointSite", resourceCulture);
            }
        }
        
        public static string WarnStrEnableDynamicXFA {
            get {
                return ResourceManager.GetString("WarnStrEnableDynamicXFA", resourceCulture);
            }
        }
        
        public static string WarnStrExtremeFeaturesMissing {
            get {
                return ResourceManager.GetString("WarnStrExtremeFeaturesMissing", resourceCulture);
            }
        }
        
        public static string WarnStrFollowingCouldNotProcessedDueToFontLicensing {
            get {
                return ResourceManager.GetString("WarnStrFollowingCouldNotProcessedDueToFontLicensing", resourceCulture);
            }
        }
        
        public static string WarnStrGpuChange {
            get {
                return ResourceManager.GetString("WarnStrGpuChange", resourceCulture);
            }
        }
        
        public static string WarnStrInstallMediaFoundationVideo {
            get {
                return ResourceManager.GetString("WarnStrInstallMediaFoundationVideo", resourceCulture);
            }
        }
        
        public static string WarnStrInvalidManualCategory {
            get {
                return ResourceManager.GetString("WarnStrInvalidManualCategory", resourceCulture);
            }
        }
        
        public static string WarnStrJavaScriptDisabled {
            get {
                return ResourceManager.GetString("WarnStrJavaScriptDisabled", resourceCulture);
            }
        }
        
        public static string WarnStrLanguageChange {
            get {
                return ResourceManager.GetString("WarnStrLanguageChange", resourceCulture);
            }
        }
        
        public static string WarnStrLaunchURL {
            get {
                return ResourceManager.GetString("WarnStrLaunchURL", resourceCulture);
            }
        }
        
        /// <summary>
        /// The license-expiry entries below are plain lookups as well. Which of the expired,
        /// one-day, less-than-one-day or in-days texts applies is not decided here, and each getter
        /// returns only its own entry.
        /// </summary>
        public static string PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense {
            get {
                return ResourceManager.GetString("PleaseContactYourSystemAdminOrOrgAccountOwnerForANewLicense", resourceCulture);
            }
        }
        
        public static string StrMachineLicenseExpired {
            get {
                return ResourceManager.GetString("StrMachineLicenseExpired", resourceCulture);
            }
        }
        
        public static string StrMachineLicenseExpiring {
            get {
                return ResourceManager.GetString("StrMachineLicenseExpiring", resourceCulture);
            }
        }
        
        public static string WarnStrMachineLicenseExpired {
            get {
                return ResourceManager.GetString("WarnStrMachineLicenseExpired", resourceCulture);
            }
        }
        
        public static string WarnStrMachineLicenseWillExpire1Day {
            get {
                return ResourceManager.GetString("WarnStrMachineLicenseWillExpire1Day", resourceCulture);
            }
        }
        
        public static string WarnStrMachineLicenseWillExpireInDays {
            get {
                return ResourceManager.GetString("WarnStrMachineLicenseWillExpireInDays", resourceCulture);
            }
        }
        
        public static string WarnStrMachineLicenseWillExpireLessThan1Day {
            get {
                return ResourceManager.GetString("WarnStrMachineLicenseWillExpireLessThan1Day", resourceCulture);
            }
        }
        
        public static string ErrStrStitchManualFallback {
            get {
                return ResourceManager.GetString("ErrStrStitchManualFallback", resourceCulture);
            }
        }
        
        public static string ErrStrStitchSpaceConflict {
            get {
                return ResourceManager.GetString("ErrStrStitchSpaceConflict", resourceCulture);
            }
        }
        
        public static string ErrorStrXMatchlinesHaveSameName {
            get {
                return ResourceManager.GetString("ErrorStrXMatchlinesHaveSameName", resourceCulture);
            }
        }
        
        public static string StrAddMatchline {
            get {
                return ResourceManager.GetString("StrAddMatchline", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Msg1 and Msg2 entries are fetched separately and are never concatenated here. Each
        /// read returns one entry for the current resourceCulture.
        /// </summary>
        public static string StrAddMatchlineMsg1 {
            get {
                return ResourceManager.GetString("StrAddMatchlineMsg1", resourceCulture);
            }
        }
        
        public static string StrAddMatchlineMsg2 {
            get {
                return ResourceManager.GetString("StrAddMatchlineMsg2", resourceCulture);
            }
        }
        
        public static string StrAddMatchlineMsgName {
            get {
                return ResourceManager.GetString("StrAddMatchlineMsgName", resourceCulture);
            }
        }
        
        public static string StrAddMatchlineMsgNamePrompt {
            get {
                return ResourceManager.GetString("StrAddMatchlineMsgNamePrompt", resourceCulture);
            }
        }
        
        public static string StrAddStitchSpaceMsg {
            get {
                return ResourceManager.GetString("StrAddStitchSpaceMsg", resourceCulture);
            }
        }
        
        public static string StrAfterStitchingMsg {
            get {
                return ResourceManager.GetString("StrAfterStitchingMsg", resourceCulture);
            }
        }
        
        public static string StrClearMatchlines {
            get {
                return ResourceManager.GetString("StrClearMatchlines", resourceCulture);
            }
        }
        
        public static string StrExportMatchlinesAndSpacesFromX {
            get {
                return ResourceManager.GetString("StrExportMatchlinesAndSpacesFromX", resourceCulture);
            }
        }
        
        public static string StrFilterMatchlineAndSpaceJSON {
            get {
                return ResourceManager.GetString("StrFilterMatchlineAndSpaceJSON", resourceCulture);
            }
        }
        
        public static string StrImportMatchlines {
            get {
                return ResourceManager.GetString("StrImportMatchlines", resourceCulture);
            }
        }
        
        public static string StrImportMatchlinesAndSpacesIntoX {
            get {
                return ResourceManager.GetString("StrImportMatchlinesAndSpacesIntoX", resourceCulture);
            }
        }
        
        public static string StrNewMatchlineNoSpaceMsg {
            get {
                return ResourceManager.GetString("StrNewMatchlineNoSpaceMsg", resourceCulture);
            }
        }
        
        public static string StrNewMatchlineWithSpaceMsg {
            get {
                return ResourceManager.GetString("StrNewMatchlineWithSpaceMsg", resourceCulture);
            }
        }
        
        public static string StrNewSpaceNoMatchlinesMsg {
            get {
                return ResourceManager.GetString("StrNewSpaceNoMatchlinesMsg", resourceCulture);
            }
        }
        
        public static string StrNewSpaceWithMatchlinesMsg {
            get {
                return ResourceManager.GetString("StrNewSpaceWithMatchlinesMsg", resourceCulture);
            }
        }
        
        public static string StrStitchInitialMsg {
            get {
                return ResourceManager.GetString("StrStitchInitialMsg", resourceCulture);
            }
        }
        
        public static string StrStitchReadyMsg {
            get {
                return ResourceManager.GetString("StrStitchReadyMsg", resourceCulture);
            }
        }
        
        public static string StrStitchWarningDisconnected {
            get {
                return ResourceManager.GetString("StrStitchWarningDisconnected", resourceCulture);
            }
        }
        
        public static string StrStitchWarningExtraInstances {
            get {
                return ResourceManager.GetString("StrStitchWarningExtraInstances", resourceCulture);
            }
        }
        
        public static string StrStitching {
            get {
                return ResourceManager.GetString("StrStitching", resourceCulture);
            }
        }
        
        public static string StrStitchingDot3X {
            get {
                return ResourceManager.GetString("StrStitchingDot3X", resourceCulture);
            }
        }
        
        public static string StrStitchingFailedX {
            get {
                return ResourceManager.GetString("StrStitchingFailedX", resourceCulture);
            }
        }
        
        public static string StrStitchingResult {
            get {
                return ResourceManager.GetString("StrStitchingResult", resourceCulture);
            }
        }
        
        public static string StrStitchingXSpacesProgressMsg {
            get {
                return ResourceManager.GetString("StrStitchingXSpacesProgressMsg", resourceCulture);
            }
        }
        
        public static string StrSwitchDirection {
            get {
                return ResourceManager.GetString("StrSwitchDirection", resourceCulture);
            }
        }
        
        public static string WarnStrMarkForRedaction {
            get {
                return ResourceManager.GetString("WarnStrMarkForRedaction", resourceCulture);
            }
        }
        
        public static string WarnStrMultiByteFontToSingleByte {
            get {
                return ResourceManager.GetString("WarnStrMultiByteFontToSingleByte", resourceCulture);
            }
        }
        
        public static string WarnStrMustApplyColumnTempateBeforeContinuing {
            get {
                return ResourceManager.GetString("WarnStrMustApplyColumnTempateBeforeContinuing", resourceCulture);
            }
        }
        
        public static string WarnStrNoMarkupsToExport {
            get {
                return ResourceManager.GetString("WarnStrNoMarkupsToExport", resourceCulture);
            }
        }
        
        public static string WarnStrNoSharePointConfiguredYet {
            get {
                return ResourceManager.GetString("WarnStrNoSharePointConfiguredYet", resourceCulture);
            }
        }
        
        public static string WarnStrOneDocMissingPoints {
            get {
                return ResourceManager.GetString("WarnStrOneDocMissingPoints", resourceCulture);
            }
        }
        
        public static string WarnStrOneDocMissingRegion {
            get {
                return ResourceManager.GetString("WarnStrOneDocMissingRegion", resourceCulture);
            }
        }
        
        public static string WarnStrOpenActionHarmful {
            get {
                return ResourceManager.GetString("WarnStrOpenActionHarmful", resourceCulture);
            }
        }
        
        public static string WarnStrPlaceRename {
            get {
                return ResourceManager.GetString("WarnStrPlaceRename", resourceCulture);
            }
        }
        
        public static string WarnStrRedactAnnotSave {
            get {
                return ResourceManager.GetString("WarnStrRedactAnnotSave", resourceCulture);
            }
        }
        
        public static string WarnStrReservedShortcut {
            get {
                return ResourceManager.GetString("WarnStrReservedShortcut", resourceCulture);
            }
        }
        
        public static string WarnStrResetColumnsBackToDefaultOrder {
            get {
                return ResourceManager.GetString("WarnStrResetColumnsBackToDefaultOrder", resourceCulture);
            }
        }
        
        public static string WarnStrRestoreVersion {
            get {
                return ResourceManager.GetString("WarnStrRestoreVersion", resourceCulture);
            }
        }
        
        public static string WarnStrRiseDrop {
            get {
                return ResourceManager.GetString("WarnStrRiseDrop", resourceCulture);
            }
        }
        
        public static string WarnStrSaveDocBeforeCompare {
            get {
                return ResourceManager.GetString("WarnStrSaveDocBeforeCompare", resourceCulture);
            }
        }
        
        public static string WarnStrSaveToolsetBeforeExport {
            get {
                return ResourceManager.GetString("WarnStrSaveToolsetBeforeExport", resourceCulture);
            }
        }
        
        public static string WarnStrSelectCustomSaveLocation {
            get {
                return ResourceManager.GetString("WarnStrSelectCustomSaveLocation", resourceCulture);
            }
        }
        
        public static string WarnStrServerCheckinInProgress {
            get {
                return ResourceManager.GetString("WarnStrServerCheckinInProgress", resourceCulture);
            }
        }
        
        public static string WarnStrSetAutoCategoryChanged {
            get {
                return ResourceManager.GetString("WarnStrSetAutoCategoryChanged", resourceCulture);
            }
        }
        
        public static string WarnStrSetsFileVersion {
            get {
                return ResourceManager.GetString("WarnStrSetsFileVersion", resourceCulture);
            }
        }
        
        public static string WarnStrSignatureOCSPError {
            get {
                return ResourceManager.GetString("WarnStrSignatureOCSPError", resourceCulture);
            }
        }
        
        public static string WarnStrStampFileProtected {
            get {
                return ResourceManager.GetString("WarnStrStampFileProtected", resourceCulture);
            }
        }
        
        public static string WarnStrStudioSlow {
            get {
                return ResourceManager.GetString("WarnStrStudioSlow", resourceCulture);
            }
        }
        
        public static string WarnStrTheSelectedFolderCantBeUsed {
            get {
                return ResourceManager.GetString("WarnStrTheSelectedFolderCantBeUsed", resourceCulture);
            }
        }
        
        public static string WarnStrThisActionRequiresAScale {
            get {
                return ResourceManager.GetString("WarnStrThisActionRequiresAScale", resourceCulture);
            }
        }
        
        public static string WarnStrTrialHasExpired {
            get {
                return ResourceManager.GetString("WarnStrTrialHasExpired", resourceCulture);
            }
        }
        
        /// <summary>
        /// The Beta variant has its own key. The getter does not fall back to
        /// WarnStrTrialHasExpired, or the reverse, when one entry is empty in a culture.
        /// </summary>
        public static string WarnStrTrialHasExpired_Beta {
            get {
                return ResourceManager.GetString("WarnStrTrialHasExpired_Beta", resourceCulture);
            }
        }
        
        public static string WarnStrWebTabDebuggingMessages {
            get {
                return ResourceManager.GetString("WarnStrWebTabDebuggingMessages", resourceCulture);
            }
        }
        
        public static string WarnStrYouOriginallyCheckedOutXOnADifferentMachine {
            get {
                return ResourceManager.GetString("WarnStrYouOriginallyCheckedOutXOnADifferentMachine", resourceCulture);
            }
        }
        
        public static string WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect {
            get {
                return ResourceManager.GetString("WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect", resourceCulture);
            }
        }
        
        public static string WarnTooltipColumnCalculationOrder {
            get {
                return ResourceManager.GetString("WarnTooltipColumnCalculationOrder", resourceCulture);
            }
        }
        
        public static string WarnZipFileNoProfile {
            get {
                return ResourceManager.GetString("WarnZipFileNoProfile", resourceCulture);
            }
        }
        
        public static string WORD_PAGE_SETUP_INVALID_MARGINS {
            get {
                return ResourceManager.GetString("WORD_PAGE_SETUP_INVALID_MARGINS", resourceCulture);
            }
        }
        
        /// <summary>
        /// Reading this property has no side effect and performs no version comparison. It returns
        /// the stored entry text and nothing more.
        /// </summary>
        public static string WrongVersion {
            get {
                return ResourceManager.GetString("WrongVersion", resourceCulture);
            }
        }
    }
}
