namespace Mirilix.Plugin.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string SaveAsDialogButtonHide {
            get {
                return ResourceManager.GetString("SaveAsDialogButtonHide", resourceCulture);
            }
        }
        
        public static string SaveAsDialogButtonPostProcessingManage {
            get {
                return ResourceManager.GetString("SaveAsDialogButtonPostProcessingManage", resourceCulture);
            }
        }
        
        public static string SaveAsDialogCheckBoxOpenFile {
            get {
                return ResourceManager.GetString("SaveAsDialogCheckBoxOpenFile", resourceCulture);
            }
        }
        
        public static string SaveAsDialogGroupBoxImageAntiAliasing {
            get {
                return ResourceManager.GetString("SaveAsDialogGroupBoxImageAntiAliasing", resourceCulture);
            }
        }
        
        public static string SaveAsDialogGroupBoxImageCompression {
            get {
                return ResourceManager.GetString("SaveAsDialogGroupBoxImageCompression", resourceCulture);
            }
        }
        
        public static string SaveAsDialogGroupBoxLineMerge {
            get {
                return ResourceManager.GetString("SaveAsDialogGroupBoxLineMerge", resourceCulture);
            }
        }
        
        public static string SaveAsDialogGroupBoxPageRotation {
            get {
                return ResourceManager.GetString("SaveAsDialogGroupBoxPageRotation", resourceCulture);
            }
        }
        
        public static string SaveAsDialogGroupBoxPostProcessing {
            get {
                return ResourceManager.GetString("SaveAsDialogGroupBoxPostProcessing", resourceCulture);
            }
        }
        
        public static string SaveAsDialogJPEGQualityHigh {
            get {
                return ResourceManager.GetString("SaveAsDialogJPEGQualityHigh", resourceCulture);
            }
        }
        
        public static string SaveAsDialogJPEGQualityLow {
            get {
                return ResourceManager.GetString("SaveAsDialogJPEGQualityLow", resourceCulture);
            }
        }
        
        public static string SaveAsDialogJPEGQualityMaximum {
            get {
                return ResourceManager.GetString("SaveAsDialogJPEGQualityMaximum", resourceCulture);
            }
        }
        
        public static string SaveAsDialogJPEGQualityMedium {
            get {
                return ResourceManager.GetString("SaveAsDialogJPEGQualityMedium", resourceCulture);
            }
        }
        
        public static string SaveAsDialogJPEGQualityMinimum {
            get {
                return ResourceManager.GetString("SaveAsDialogJPEGQualityMinimum", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelAppend {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelAppend", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelApplication {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelApplication", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelBlendMode {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelBlendMode", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelColorSetting {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelColorSetting", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelDpi {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelDpi", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelImageAntiAliasingGraphics {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelImageAntiAliasingGraphics", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelImageAntiAliasingText {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelImageAntiAliasingText", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelJPEGQuality {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelJPEGQuality", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelPageRotationClockwise {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelPageRotationClockwise", resourceCulture);
            }
        }
        
        public static string SaveAsDialogLabelResolutionLine {
            get {
                return ResourceManager.GetString("SaveAsDialogLabelResolutionLine", resourceCulture);
            }
        }
        
        public static string SaveAsDialogRadioButtonImageCompressionGraphicsZIP {
            get {
                return ResourceManager.GetString("SaveAsDialogRadioButtonImageCompressionGraphicsZIP", resourceCulture);
            }
        }
        
        public static string SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG {
            get {
                return ResourceManager.GetString("SaveAsDialogRadioButtonImageCompressionPhotographicsJPEG", resourceCulture);
            }
        }
        
        public static string SaveAsDialogRadioButtonResolutionDraft {
            get {
                return ResourceManager.GetString("SaveAsDialogRadioButtonResolutionDraft", resourceCulture);
            }
        }
        
        public static string SaveAsDialogTitle {
            get {
                return ResourceManager.GetString("SaveAsDialogTitle", resourceCulture);
            }
        }
        
        public static string SaveAsToolStripMenuItem {
            get {
                return ResourceManager.GetString("SaveAsToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string SaveFileDialogSettingsBackupFilter {
            get {
                return ResourceManager.GetString("SaveFileDialogSettingsBackupFilter", resourceCulture);
            }
        }
        
        public static string SaveJobsToolStripMenuItem {
            get {
                return ResourceManager.GetString("SaveJobsToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string SaveMode {
            get {
                return ResourceManager.GetString("SaveMode", resourceCulture);
            }
        }
        
        public static string SaveModeAppend {
            get {
                return ResourceManager.GetString("SaveModeAppend", resourceCulture);
            }
        }
        
        public static string SaveModeOverwrite {
            get {
                return ResourceManager.GetString("SaveModeOverwrite", resourceCulture);
            }
        }
        
        public static string SaveModePrepend {
            get {
                return ResourceManager.GetString("SaveModePrepend", resourceCulture);
            }
        }
        
        public static string ScreenTipAdditionalMenuItems {
            get {
                return ResourceManager.GetString("ScreenTipAdditionalMenuItems", resourceCulture);
            }
        }
        
        public static string ScreenTipOpenAbout {
            get {
                return ResourceManager.GetString("ScreenTipOpenAbout", resourceCulture);
            }
        }
        
        public static string ScreenTipOpenHelp {
            get {
                return ResourceManager.GetString("ScreenTipOpenHelp", resourceCulture);
            }
        }
        
        public static string ScreenTipOpenLog {
            get {
                return ResourceManager.GetString("ScreenTipOpenLog", resourceCulture);
            }
        }
        
        public static string SelectFolders {
            get {
                return ResourceManager.GetString("SelectFolders", resourceCulture);
            }
        }
        
        public static string SelectFoldersToolTip {
            get {
                return ResourceManager.GetString("SelectFoldersToolTip", resourceCulture);
            }
        }
        
        public static string SetCheckedItemsToTheTopToolStripMenuItem {
            get {
                return ResourceManager.GetString("SetCheckedItemsToTheTopToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string SettingsToolStripMenuItem {
            get {
                return ResourceManager.GetString("SettingsToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string ShowHelpToolStripMenuItem {
            get {
                return ResourceManager.GetString("ShowHelpToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string SortAlphabeticallyToolStripMenuItem {
            get {
                return ResourceManager.GetString("SortAlphabeticallyToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string SortOnViewTypeToolStripMenuItem {
            get {
                return ResourceManager.GetString("SortOnViewTypeToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string StapleToolStripMenuItem {
            get {
                return ResourceManager.GetString("StapleToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string StatementUnprotect {
            get {
                return ResourceManager.GetString("StatementUnprotect", resourceCulture);
            }
        }
        
        public static string STR_MIRILIX_WARNING {
            get {
                return ResourceManager.GetString("STR_MIRILIX_WARNING", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG1 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG1", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG10 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG10", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG11 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG11", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG2 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG2", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG3 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG3", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG4 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG4", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG6 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG6", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG7 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG7", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG8 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG8", resourceCulture);
            }
        }
        
        public static string STR_BSILIST_MSG9 {
            get {
                return ResourceManager.GetString("STR_BSILIST_MSG9", resourceCulture);
            }
        }
        
        public static string STR_COLLISION_TYPE {
            get {
                return ResourceManager.GetString("STR_COLLISION_TYPE", resourceCulture);
            }
        }
        
        public static string STR_COLOR_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_COLOR_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_COLOR_METHOD {
            get {
                return ResourceManager.GetString("STR_COLOR_METHOD", resourceCulture);
            }
        }
        
        public static string STR_CRITICAL_ERROR_MSG {
            get {
                return ResourceManager.GetString("STR_CRITICAL_ERROR_MSG", resourceCulture);
            }
        }
        
        public static string STR_CRITICAL_ERROR_TITLE {
            get {
                return ResourceManager.GetString("STR_CRITICAL_ERROR_TITLE", resourceCulture);
            }
        }
        
        public static string STR_CUSTOM {
            get {
                return ResourceManager.GetString("STR_CUSTOM", resourceCulture);
            }
        }
        
        public static string STR_ENTER_FILENAME {
            get {
                return ResourceManager.GetString("STR_ENTER_FILENAME", resourceCulture);
            }
        }
        
        public static string STR_GENERATING_U3D {
            get {
                return ResourceManager.GetString("STR_GENERATING_U3D", resourceCulture);
            }
        }
        
        public static string STR_LAYER {
            get {
                return ResourceManager.GetString("STR_LAYER", resourceCulture);
            }
        }
        
        public static string STR_LAYOUT_3D_EXPORT_DISALLOWED {
            get {
                return ResourceManager.GetString("STR_LAYOUT_3D_EXPORT_DISALLOWED", resourceCulture);
            }
        }
        
        public static string STR_MATERIAL {
            get {
                return ResourceManager.GetString("STR_MATERIAL", resourceCulture);
            }
        }
        
        public static string STR_MATERIAL_DESCRIPTION {
            get {
                return ResourceManager.GetString("STR_MATERIAL_DESCRIPTION", resourceCulture);
            }
        }
        
        public static string STR_MATERIAL_PROJECTION {
            get {
                return ResourceManager.GetString("STR_MATERIAL_PROJECTION", resourceCulture);
            }
        }
        
        public static string STR_MATERIALTYPE_GLOBAL {
            get {
                return ResourceManager.GetString("STR_MATERIALTYPE_GLOBAL", resourceCulture);
            }
        }
        
        public static string STR_PROPT_FOR_FILENAME {
            get {
                return ResourceManager.GetString("STR_PROPT_FOR_FILENAME", resourceCulture);
            }
        }
        
        public static string STR_SAVE_U3D_FILE {
            get {
                return ResourceManager.GetString("STR_SAVE_U3D_FILE", resourceCulture);
            }
        }
        
        public static string Str180 {
            get {
                return ResourceManager.GetString("Str180", resourceCulture);
            }
        }
        
        public static string Str270 {
            get {
                return ResourceManager.GetString("Str270", resourceCulture);
            }
        }
        
        public static string Str32bit {
            get {
                return ResourceManager.GetString("Str32bit", resourceCulture);
            }
        }
        
        public static string Str90 {
            get {
                return ResourceManager.GetString("Str90", resourceCulture);
            }
        }
        
        public static string StrAddFileAttachment {
            get {
                return ResourceManager.GetString("StrAddFileAttachment", resourceCulture);
            }
        }
        
        public static string StrAddingFiles {
            get {
                return ResourceManager.GetString("StrAddingFiles", resourceCulture);
            }
        }
        
        public static string StrAllCategoriesGenerated {
            get {
                return ResourceManager.GetString("StrAllCategoriesGenerated", resourceCulture);
            }
        }
        
        public static string StrAllElementsProcessed {
            get {
                return ResourceManager.GetString("StrAllElementsProcessed", resourceCulture);
            }
        }
        
        public static string StrAllFilesFilter {
            get {
                return ResourceManager.GetString("StrAllFilesFilter", resourceCulture);
            }
        }
        
        public static string StrAllLayouts {
            get {
                return ResourceManager.GetString("StrAllLayouts", resourceCulture);
            }
        }
        
        public static string StrAllLayoutsByName {
            get {
                return ResourceManager.GetString("StrAllLayoutsByName", resourceCulture);
            }
        }
        
        public static string StrAllow {
            get {
                return ResourceManager.GetString("StrAllow", resourceCulture);
            }
        }
        
        public static string StrAllPages {
            get {
                return ResourceManager.GetString("StrAllPages", resourceCulture);
            }
        }
        
        public static string StrAllPagesByName {
            get {
                return ResourceManager.GetString("StrAllPagesByName", resourceCulture);
            }
        }
        
        public static string StrAllSheetsByName {
            get {
                return ResourceManager.GetString("StrAllSheetsByName", resourceCulture);
            }
        }
        
        public static string StrAllSlidesByName {
            get {
                return ResourceManager.GetString("StrAllSlidesByName", resourceCulture);
            }
        }
        
        public static string StrAllViews {
            get {
                return ResourceManager.GetString("StrAllViews", resourceCulture);
            }
        }
        
        public static string StrAllViewsByName {
            get {
                return ResourceManager.GetString("StrAllViewsByName", resourceCulture);
            }
        }
        
        public static string StrAssemblyFilter {
            get {
                return ResourceManager.GetString("StrAssemblyFilter", resourceCulture);
            }
        }
        
        public static string StrAuto {
            get {
                return ResourceManager.GetString("StrAuto", resourceCulture);
            }
        }
        
        public static string StrBlendModeColor {
            get {
                return ResourceManager.GetString("StrBlendModeColor", resourceCulture);
            }
        }
        
        public static string StrBlendModeColorBurn {
            get {
                return ResourceManager.GetString("StrBlendModeColorBurn", resourceCulture);
            }
        }
        
        public static string StrBlendModeColorDodge {
            get {
                return ResourceManager.GetString("StrBlendModeColorDodge", resourceCulture);
            }
        }
        
        public static string StrBlendModeDarken {
            get {
                return ResourceManager.GetString("StrBlendModeDarken", resourceCulture);
            }
        }
        
        public static string StrBlendModeDifference {
            get {
                return ResourceManager.GetString("StrBlendModeDifference", resourceCulture);
            }
        }
        
        public static string StrBlendModeExclusion {
            get {
                return ResourceManager.GetString("StrBlendModeExclusion", resourceCulture);
            }
        }
        
        public static string StrBlendModeHardLight {
            get {
                return ResourceManager.GetString("StrBlendModeHardLight", resourceCulture);
            }
        }
        
        public static string StrBlendModeHue {
            get {
                return ResourceManager.GetString("StrBlendModeHue", resourceCulture);
            }
        }
        
        public static string StrBlendModeLighten {
            get {
                return ResourceManager.GetString("StrBlendModeLighten", resourceCulture);
            }
        }
        
        public static string StrBlendModeLuminosity {
            get {
                return ResourceManager.GetString("StrBlendModeLuminosity", resourceCulture);
            }
        }
        
        public static string StrBlendModeMultiply {
            get {
                return ResourceManager.GetString("StrBlendModeMultiply", resourceCulture);
            }
        }
        
        public static string StrBlendModeNormal {
            get {
                return ResourceManager.GetString("StrBlendModeNormal", resourceCulture);
            }
        }
        
        public static string StrBlendModeOverlay {
            get {
                return ResourceManager.GetString("StrBlendModeOverlay", resourceCulture);
            }
        }
        
        public static string StrBlendModeSaturation {
            get {
                return ResourceManager.GetString("StrBlendModeSaturation", resourceCulture);
            }
        }
        
        public static string StrBlendModeScreen {
            get {
                return ResourceManager.GetString("StrBlendModeScreen", resourceCulture);
            }
        }
        
        public static string StrBlendModeSoftLight {
            get {
                return ResourceManager.GetString("StrBlendModeSoftLight", resourceCulture);
            }
        }
        
        public static string StrBlock {
            get {
                return ResourceManager.GetString("StrBlock", resourceCulture);
            }
        }
        
        public static string StrMirilixStapler {
            get {
                return ResourceManager.GetString("StrMirilixStapler", resourceCulture);
            }
        }
        
        public static string StrByLayout {
            get {
                return ResourceManager.GetString("StrByLayout", resourceCulture);
            }
        }
        
        public static string StrCancelAmp {
            get {
                return ResourceManager.GetString("StrCancelAmp", resourceCulture);
            }
        }
        
        public static string StrCannotBeSaved {
            get {
                return ResourceManager.GetString("StrCannotBeSaved", resourceCulture);
            }
        }
        
        public static string StrCleanConverterAutoCAD {
            get {
                return ResourceManager.GetString("StrCleanConverterAutoCAD", resourceCulture);
            }
        }
        
        public static string StrCleanConverterCopy {
            get {
                return ResourceManager.GetString("StrCleanConverterCopy", resourceCulture);
            }
        }
        
        public static string StrCleanConverterDWF {
            get {
                return ResourceManager.GetString("StrCleanConverterDWF", resourceCulture);
            }
        }
        
        public static string StrCleanConverterExcel {
            get {
                return ResourceManager.GetString("StrCleanConverterExcel", resourceCulture);
            }
        }
        
        public static string StrCleanConverterImage {
            get {
                return ResourceManager.GetString("StrCleanConverterImage", resourceCulture);
            }
        }
        
        public static string StrCleanConverterMime {
            get {
                return ResourceManager.GetString("StrCleanConverterMime", resourceCulture);
            }
        }
        
        public static string StrCleanConverterPostScript {
            get {
                return ResourceManager.GetString("StrCleanConverterPostScript", resourceCulture);
            }
        }
        
        public static string StrCleanConverterPowerPoint {
            get {
                return ResourceManager.GetString("StrCleanConverterPowerPoint", resourceCulture);
            }
        }
        
        public static string StrCleanConverterRevit {
            get {
                return ResourceManager.GetString("StrCleanConverterRevit", resourceCulture);
            }
        }
        
        public static string StrCleanConverterSolidWorks {
            get {
                return ResourceManager.GetString("StrCleanConverterSolidWorks", resourceCulture);
            }
        }
        
        public static string StrCleanConverterWord {
            get {
                return ResourceManager.GetString("StrCleanConverterWord", resourceCulture);
            }
        }
        
        public static string StrCleanTemp {
            get {
                return ResourceManager.GetString("StrCleanTemp", resourceCulture);
            }
        }
        
        public static string StrCM {
            get {
                return ResourceManager.GetString("StrCM", resourceCulture);
            }
        }
        
        public static string StrColon {
            get {
                return ResourceManager.GetString("StrColon", resourceCulture);
            }
        }
        
        public static string StrColumnApplication {
            get {
                return ResourceManager.GetString("StrColumnApplication", resourceCulture);
            }
        }
        
        public static string StrColumnDate {
            get {
                return ResourceManager.GetString("StrColumnDate", resourceCulture);
            }
        }
        
        public static string StrColumnFilename {
            get {
                return ResourceManager.GetString("StrColumnFilename", resourceCulture);
            }
        }
        
        public static string StrColumnPath {
            get {
                return ResourceManager.GetString("StrColumnPath", resourceCulture);
            }
        }
        
        public static string StrConfirmClear {
            get {
                return ResourceManager.GetString("StrConfirmClear", resourceCulture);
            }
        }
        
        public static string StrContactInformation {
            get {
                return ResourceManager.GetString("StrContactInformation", resourceCulture);
            }
        }
        
        public static string StrConversionError {
            get {
                return ResourceManager.GetString("StrConversionError", resourceCulture);
            }
        }
        
        public static string StrConversionErrorMessage {
            get {
                return ResourceManager.GetString("StrConversionErrorMessage", resourceCulture);
            }
        }
        
        public static string StrConvertingU3D2PDF {
            get {
                return ResourceManager.GetString("StrConvertingU3D2PDF", resourceCulture);
            }
        }
        
        public static string StrCopyFiles {
            get {
                return ResourceManager.GetString("StrCopyFiles", resourceCulture);
            }
        }
        
        public static string StrCreateU3DFile {
            get {
                return ResourceManager.GetString("StrCreateU3DFile", resourceCulture);
            }
        }
        
        public static string StrCreatingIFCObjects {
            get {
                return ResourceManager.GetString("StrCreatingIFCObjects", resourceCulture);
            }
        }
        
        public static string StrCreatingU3DObjects {
            get {
                return ResourceManager.GetString("StrCreatingU3DObjects", resourceCulture);
            }
        }
        
        public static string StrCurrent {
            get {
                return ResourceManager.GetString("StrCurrent", resourceCulture);
            }
        }
        
        public static string StrCurrentAsterisks {
            get {
                return ResourceManager.GetString("StrCurrentAsterisks", resourceCulture);
            }
        }
        
        public static string StrCurrentTabOnly {
            get {
                return ResourceManager.GetString("StrCurrentTabOnly", resourceCulture);
            }
        }
        
        public static string StrDefault {
            get {
                return ResourceManager.GetString("StrDefault", resourceCulture);
            }
        }
        
        public static string StrDefaultPDF {
            get {
                return ResourceManager.GetString("StrDefaultPDF", resourceCulture);
            }
        }
        
        public static string StrDefaultPDFFileName {
            get {
                return ResourceManager.GetString("StrDefaultPDFFileName", resourceCulture);
            }
        }
        
        public static string StrDefaultU3DFile {
            get {
                return ResourceManager.GetString("StrDefaultU3DFile", resourceCulture);
            }
        }
        
        public static string StrDefaultU3DFileName {
            get {
                return ResourceManager.GetString("StrDefaultU3DFileName", resourceCulture);
            }
        }
        
        public static string StrDrawingFilter {
            get {
                return ResourceManager.GetString("StrDrawingFilter", resourceCulture);
            }
        }
        
        public static string StrElement {
            get {
                return ResourceManager.GetString("StrElement", resourceCulture);
            }
        }
        
        public static string StrElementID {
            get {
                return ResourceManager.GetString("StrElementID", resourceCulture);
            }
        }
        
        public static string StrEnterAURLForTheLinkColon {
            get {
                return ResourceManager.GetString("StrEnterAURLForTheLinkColon", resourceCulture);
            }
        }
        
        public static string StrErrCaptionCritical {
            get {
                return ResourceManager.GetString("StrErrCaptionCritical", resourceCulture);
            }
        }
        
        public static string StrErrCaptionPrinter {
            get {
                return ResourceManager.GetString("StrErrCaptionPrinter", resourceCulture);
            }
        }
        
        public static string StrErrCaptionUnhandled {
            get {
                return ResourceManager.GetString("StrErrCaptionUnhandled", resourceCulture);
            }
        }
        
        public static string StrErrClearJobs {
            get {
                return ResourceManager.GetString("StrErrClearJobs", resourceCulture);
            }
        }
        
        public static string StrErrCombining {
            get {
                return ResourceManager.GetString("StrErrCombining", resourceCulture);
            }
        }
        
        public static string StrErrConfigure {
            get {
                return ResourceManager.GetString("StrErrConfigure", resourceCulture);
            }
        }
        
        public static string StrErrConverting {
            get {
                return ResourceManager.GetString("StrErrConverting", resourceCulture);
            }
        }
        
        public static string StrErrConvertingAfter {
            get {
                return ResourceManager.GetString("StrErrConvertingAfter", resourceCulture);
            }
        }
        
        public static string StrErrConvertingBefore {
            get {
                return ResourceManager.GetString("StrErrConvertingBefore", resourceCulture);
            }
        }
        
        public static string StrErrConvertingFileNotFound {
            get {
                return ResourceManager.GetString("StrErrConvertingFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrCreatingDirectory {
            get {
                return ResourceManager.GetString("StrErrCreatingDirectory", resourceCulture);
            }
        }
        
        public static string StrErrDirectoryNotRooted {
            get {
                return ResourceManager.GetString("StrErrDirectoryNotRooted", resourceCulture);
            }
        }
        
        public static string StrErrDirectoryWizard {
            get {
                return ResourceManager.GetString("StrErrDirectoryWizard", resourceCulture);
            }
        }
        
        public static string StrErrDirectoryWizardFailed {
            get {
                return ResourceManager.GetString("StrErrDirectoryWizardFailed", resourceCulture);
            }
        }
        
        public static string StrErrDuplicateStapler {
            get {
                return ResourceManager.GetString("StrErrDuplicateStapler", resourceCulture);
            }
        }
        
        public static string StrErrDWFViewerNotAvailable {
            get {
                return ResourceManager.GetString("StrErrDWFViewerNotAvailable", resourceCulture);
            }
        }
        
        public static string StrErrDwgDwf {
            get {
                return ResourceManager.GetString("StrErrDwgDwf", resourceCulture);
            }
        }
        
        public static string StrErrEmptyFile {
            get {
                return ResourceManager.GetString("StrErrEmptyFile", resourceCulture);
            }
        }
        
        public static string StrErrEnterFilename {
            get {
                return ResourceManager.GetString("StrErrEnterFilename", resourceCulture);
            }
        }
        
        public static string StrErrEnterFiletype {
            get {
                return ResourceManager.GetString("StrErrEnterFiletype", resourceCulture);
            }
        }
        
        public static string StrErrGenericContinue {
            get {
                return ResourceManager.GetString("StrErrGenericContinue", resourceCulture);
            }
        }
        
        public static string StrErrInputFileMissing {
            get {
                return ResourceManager.GetString("StrErrInputFileMissing", resourceCulture);
            }
        }
        
        public static string StrErrInvalidFileTypes {
            get {
                return ResourceManager.GetString("StrErrInvalidFileTypes", resourceCulture);
            }
        }
        
        public static string StrErrInvalidPath {
            get {
                return ResourceManager.GetString("StrErrInvalidPath", resourceCulture);
            }
        }
        
        public static string StrErrMain {
            get {
                return ResourceManager.GetString("StrErrMain", resourceCulture);
            }
        }
        
        public static string StrErrModelPageSetup {
            get {
                return ResourceManager.GetString("StrErrModelPageSetup", resourceCulture);
            }
        }
        
        public static string StrErrOpenJobs {
            get {
                return ResourceManager.GetString("StrErrOpenJobs", resourceCulture);
            }
        }
        
        public static string StrError {
            get {
                return ResourceManager.GetString("StrError", resourceCulture);
            }
        }
        
        public static string StrErrorMessage {
            get {
                return ResourceManager.GetString("StrErrorMessage", resourceCulture);
            }
        }
        
        public static string StrErrors {
            get {
                return ResourceManager.GetString("StrErrors", resourceCulture);
            }
        }
        
        public static string StrErrorSpaces {
            get {
                return ResourceManager.GetString("StrErrorSpaces", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessFileLocked {
            get {
                return ResourceManager.GetString("StrErrPreProcessFileLocked", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessFileNotFound {
            get {
                return ResourceManager.GetString("StrErrPreProcessFileNotFound", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessFilePermissions {
            get {
                return ResourceManager.GetString("StrErrPreProcessFilePermissions", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessPasswordRequired {
            get {
                return ResourceManager.GetString("StrErrPreProcessPasswordRequired", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessUnknownError {
            get {
                return ResourceManager.GetString("StrErrPreProcessUnknownError", resourceCulture);
            }
        }
        
        public static string StrErrPreProcessXFAError {
            get {
                return ResourceManager.GetString("StrErrPreProcessXFAError", resourceCulture);
            }
        }
        
        public static string StrErrPrinting {
            get {
                return ResourceManager.GetString("StrErrPrinting", resourceCulture);
            }
        }
        
        public static string StrErrSavingJobs {
            get {
                return ResourceManager.GetString("StrErrSavingJobs", resourceCulture);
            }
        }
        
        public static string StrErrShowingError {
            get {
                return ResourceManager.GetString("StrErrShowingError", resourceCulture);
            }
        }
        
        public static string StrErrStapling {
            get {
                return ResourceManager.GetString("StrErrStapling", resourceCulture);
            }
        }
        
        public static string StrErrWizard {
            get {
                return ResourceManager.GetString("StrErrWizard", resourceCulture);
            }
        }
        
        public static string StrErrWritingOutput {
            get {
                return ResourceManager.GetString("StrErrWritingOutput", resourceCulture);
            }
        }
        
        public static string StrExcelTemplateFilter {
            get {
                return ResourceManager.GetString("StrExcelTemplateFilter", resourceCulture);
            }
        }
        
        public static string StrExcelWorkbookFilter {
            get {
                return ResourceManager.GetString("StrExcelWorkbookFilter", resourceCulture);
            }
        }
        
        public static string StrExistingFiles {
            get {
                return ResourceManager.GetString("StrExistingFiles", resourceCulture);
            }
        }
        
        public static string StrExtents {
            get {
                return ResourceManager.GetString("StrExtents", resourceCulture);
            }
        }
        
        public static string StrFailed {
            get {
                return ResourceManager.GetString("StrFailed", resourceCulture);
            }
        }
        
        public static string StrFailedCommWithRevit {
            get {
                return ResourceManager.GetString("StrFailedCommWithRevit", resourceCulture);
            }
        }
        
        public static string StrFilePropertiesCaption {
            get {
                return ResourceManager.GetString("StrFilePropertiesCaption", resourceCulture);
            }
        }
        
        public static string StrFilterBVL {
            get {
                return ResourceManager.GetString("StrFilterBVL", resourceCulture);
            }
        }
        
        public static string StrFolder {
            get {
                return ResourceManager.GetString("StrFolder", resourceCulture);
            }
        }
        
        public static string StrGenerateCategoriesProgress {
            get {
                return ResourceManager.GetString("StrGenerateCategoriesProgress", resourceCulture);
            }
        }
        
        public static string StrGeneratingCategories {
            get {
                return ResourceManager.GetString("StrGeneratingCategories", resourceCulture);
            }
        }
        
        public static string StrGenerationU3DObjects {
            get {
                return ResourceManager.GetString("StrGenerationU3DObjects", resourceCulture);
            }
        }
        
        public static string StrGenericCategory {
            get {
                return ResourceManager.GetString("StrGenericCategory", resourceCulture);
            }
        }
        
        public static string StrHyperlinksModelAndPaperSpace {
            get {
                return ResourceManager.GetString("StrHyperlinksModelAndPaperSpace", resourceCulture);
            }
        }
        
        public static string StrHyperlinksModelSpaceOnly {
            get {
                return ResourceManager.GetString("StrHyperlinksModelSpaceOnly", resourceCulture);
            }
        }
        
        public static string StrID {
            get {
                return ResourceManager.GetString("StrID", resourceCulture);
            }
        }
    }
}
