namespace Mirilix.Plugin.Localization.Properties.Translated {
    public partial class Resources {
        
        public static string M_oCheckShowOnStartup {
            get {
                return ResourceManager.GetString("M_oCheckShowOnStartup", resourceCulture);
            }
        }
        
        public static string M_oCollapseToolTipText {
            get {
                return ResourceManager.GetString("M_oCollapseToolTipText", resourceCulture);
            }
        }
        
        public static string M_oExpandNodesToolTipText {
            get {
                return ResourceManager.GetString("M_oExpandNodesToolTipText", resourceCulture);
            }
        }
        
        public static string M_oLinkClear {
            get {
                return ResourceManager.GetString("M_oLinkClear", resourceCulture);
            }
        }
        
        public static string M_oMenuStrip {
            get {
                return ResourceManager.GetString("M_oMenuStrip", resourceCulture);
            }
        }
        
        public static string M_oOpenFileDialogListTitle {
            get {
                return ResourceManager.GetString("M_oOpenFileDialogListTitle", resourceCulture);
            }
        }
        
        public static string M_oRemappingGroupBox {
            get {
                return ResourceManager.GetString("M_oRemappingGroupBox", resourceCulture);
            }
        }
        
        public static string M_oReplaceWithLabel {
            get {
                return ResourceManager.GetString("M_oReplaceWithLabel", resourceCulture);
            }
        }
        
        public static string M_oSaveFileDialogListFilter {
            get {
                return ResourceManager.GetString("M_oSaveFileDialogListFilter", resourceCulture);
            }
        }
        
        public static string M_oStatusStrip {
            get {
                return ResourceManager.GetString("M_oStatusStrip", resourceCulture);
            }
        }
        
        public static string M_oToolStripOrganizer {
            get {
                return ResourceManager.GetString("M_oToolStripOrganizer", resourceCulture);
            }
        }
        
        public static string M_oWhatToReplaceLabel {
            get {
                return ResourceManager.GetString("M_oWhatToReplaceLabel", resourceCulture);
            }
        }
        
        public static string MenuAbout_Library {
            get {
                return ResourceManager.GetString("MenuAbout_Library", resourceCulture);
            }
        }
        
        public static string MenuBatch {
            get {
                return ResourceManager.GetString("MenuBatch", resourceCulture);
            }
        }
        
        public static string MenuChangeSettings_Library {
            get {
                return ResourceManager.GetString("MenuChangeSettings_Library", resourceCulture);
            }
        }
        
        public static string MenuCreatePDF_Library {
            get {
                return ResourceManager.GetString("MenuCreatePDF_Library", resourceCulture);
            }
        }
        
        public static string MenuHelp_Addin {
            get {
                return ResourceManager.GetString("MenuHelp_Addin", resourceCulture);
            }
        }
        
        public static string MenuItemAbout {
            get {
                return ResourceManager.GetString("MenuItemAbout", resourceCulture);
            }
        }
        
        public static string MenuItemAddDrawing {
            get {
                return ResourceManager.GetString("MenuItemAddDrawing", resourceCulture);
            }
        }
        
        public static string MenuItemAdminHelp {
            get {
                return ResourceManager.GetString("MenuItemAdminHelp", resourceCulture);
            }
        }
        
        public static string MenuItemAppendList {
            get {
                return ResourceManager.GetString("MenuItemAppendList", resourceCulture);
            }
        }
        
        public static string MenuItemAppendNew {
            get {
                return ResourceManager.GetString("MenuItemAppendNew", resourceCulture);
            }
        }
        
        public static string MenuItemBatchConvertToPDF {
            get {
                return ResourceManager.GetString("MenuItemBatchConvertToPDF", resourceCulture);
            }
        }
        
        public static string MenuItemBBStapler {
            get {
                return ResourceManager.GetString("MenuItemBBStapler", resourceCulture);
            }
        }
        
        public static string MenuItemBookmarks {
            get {
                return ResourceManager.GetString("MenuItemBookmarks", resourceCulture);
            }
        }
        
        public static string MenuItemCommandLineOptions {
            get {
                return ResourceManager.GetString("MenuItemCommandLineOptions", resourceCulture);
            }
        }
        
        public static string MenuItemDelete_EmailControl {
            get {
                return ResourceManager.GetString("MenuItemDelete_EmailControl", resourceCulture);
            }
        }
        
        public static string MenuItemEmailLogsToSupport_FormPbMngr {
            get {
                return ResourceManager.GetString("MenuItemEmailLogsToSupport_FormPbMngr", resourceCulture);
            }
        }
        
        public static string MenuItemExploreLogFolder {
            get {
                return ResourceManager.GetString("MenuItemExploreLogFolder", resourceCulture);
            }
        }
        
        public static string MenuItemFiles {
            get {
                return ResourceManager.GetString("MenuItemFiles", resourceCulture);
            }
        }
        
        public static string MenuItemHelpAutoCAD {
            get {
                return ResourceManager.GetString("MenuItemHelpAutoCAD", resourceCulture);
            }
        }
        
        public static string MenuItemHelpFENRATRA {
            get {
                return ResourceManager.GetString("MenuItemHelpFENRATRA", resourceCulture);
            }
        }
        
        public static string MenuItemHelpOffice {
            get {
                return ResourceManager.GetString("MenuItemHelpOffice", resourceCulture);
            }
        }
        
        public static string MenuItemHelpSolidWorks {
            get {
                return ResourceManager.GetString("MenuItemHelpSolidWorks", resourceCulture);
            }
        }
        
        public static string MenuItemInstallPrinter {
            get {
                return ResourceManager.GetString("MenuItemInstallPrinter", resourceCulture);
            }
        }
        
        public static string MenuItemLayouts {
            get {
                return ResourceManager.GetString("MenuItemLayouts", resourceCulture);
            }
        }
        
        public static string MenuItemNewList {
            get {
                return ResourceManager.GetString("MenuItemNewList", resourceCulture);
            }
        }
        
        public static string MenuItemNewPDF {
            get {
                return ResourceManager.GetString("MenuItemNewPDF", resourceCulture);
            }
        }
        
        public static string MenuItemOpenList {
            get {
                return ResourceManager.GetString("MenuItemOpenList", resourceCulture);
            }
        }
        
        public static string MenuItemPageSetup {
            get {
                return ResourceManager.GetString("MenuItemPageSetup", resourceCulture);
            }
        }
        
        public static string MenuItemPDFFileName {
            get {
                return ResourceManager.GetString("MenuItemPDFFileName", resourceCulture);
            }
        }
        
        public static string MenuItemPUDelete {
            get {
                return ResourceManager.GetString("MenuItemPUDelete", resourceCulture);
            }
        }
        
        public static string MenuItemPUOpenDrawing {
            get {
                return ResourceManager.GetString("MenuItemPUOpenDrawing", resourceCulture);
            }
        }
        
        public static string MenuItemPUPlotFileName {
            get {
                return ResourceManager.GetString("MenuItemPUPlotFileName", resourceCulture);
            }
        }
        
        public static string MenuItemPURename {
            get {
                return ResourceManager.GetString("MenuItemPURename", resourceCulture);
            }
        }
        
        public static string MenuItemPUSelectPageSetup {
            get {
                return ResourceManager.GetString("MenuItemPUSelectPageSetup", resourceCulture);
            }
        }
        
        public static string MenuItemPUSep2 {
            get {
                return ResourceManager.GetString("MenuItemPUSep2", resourceCulture);
            }
        }
        
        public static string MenuItemPUSingleConvertToPDF {
            get {
                return ResourceManager.GetString("MenuItemPUSingleConvertToPDF", resourceCulture);
            }
        }
        
        public static string MenuItemRecent {
            get {
                return ResourceManager.GetString("MenuItemRecent", resourceCulture);
            }
        }
        
        public static string MenuItemResetRevuSettings_FormPbMngr {
            get {
                return ResourceManager.GetString("MenuItemResetRevuSettings_FormPbMngr", resourceCulture);
            }
        }
        
        public static string MenuItemSave {
            get {
                return ResourceManager.GetString("MenuItemSave", resourceCulture);
            }
        }
        
        public static string MenuItemSaveAndExit {
            get {
                return ResourceManager.GetString("MenuItemSaveAndExit", resourceCulture);
            }
        }
        
        public static string MenuItemSaveListAs {
            get {
                return ResourceManager.GetString("MenuItemSaveListAs", resourceCulture);
            }
        }
        
        public static string MenuItemShowLog {
            get {
                return ResourceManager.GetString("MenuItemShowLog", resourceCulture);
            }
        }
        
        public static string MenuItemSingleConvertToPDF {
            get {
                return ResourceManager.GetString("MenuItemSingleConvertToPDF", resourceCulture);
            }
        }
        
        public static string MenuItemSortByDate2 {
            get {
                return ResourceManager.GetString("MenuItemSortByDate2", resourceCulture);
            }
        }
        
        public static string MenuItemSortByFullPath2 {
            get {
                return ResourceManager.GetString("MenuItemSortByFullPath2", resourceCulture);
            }
        }
        
        public static string MenuItemSortByName2 {
            get {
                return ResourceManager.GetString("MenuItemSortByName2", resourceCulture);
            }
        }
        
        public static string MenuItemUninstallPrinter {
            get {
                return ResourceManager.GetString("MenuItemUninstallPrinter", resourceCulture);
            }
        }
        
        public static string MenuItemViewOnly {
            get {
                return ResourceManager.GetString("MenuItemViewOnly", resourceCulture);
            }
        }
        
        public static string MenuLookupWindow {
            get {
                return ResourceManager.GetString("MenuLookupWindow", resourceCulture);
            }
        }
        
        public static string MenuMoreOptions {
            get {
                return ResourceManager.GetString("MenuMoreOptions", resourceCulture);
            }
        }
        
        public static string MenuSharePDF_Library {
            get {
                return ResourceManager.GetString("MenuSharePDF_Library", resourceCulture);
            }
        }
        
        public static string MenuShowLog_Library {
            get {
                return ResourceManager.GetString("MenuShowLog_Library", resourceCulture);
            }
        }
        
        public static string MSG_BATCH_LOCKED_FILES {
            get {
                return ResourceManager.GetString("MSG_BATCH_LOCKED_FILES", resourceCulture);
            }
        }
        
        public static string MSG_COMPLETE {
            get {
                return ResourceManager.GetString("MSG_COMPLETE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_3DError {
            get {
                return ResourceManager.GetString("MSG_ERR_3DError", resourceCulture);
            }
        }
        
        public static string MSG_ERR_ACAD2000_PLOTS {
            get {
                return ResourceManager.GetString("MSG_ERR_ACAD2000_PLOTS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_APPLICATION_OPEN {
            get {
                return ResourceManager.GetString("MSG_ERR_APPLICATION_OPEN", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BATCH_DELETE_FILES {
            get {
                return ResourceManager.GetString("MSG_ERR_BATCH_DELETE_FILES", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BOOKMARK_NOFILENAME {
            get {
                return ResourceManager.GetString("MSG_ERR_BOOKMARK_NOFILENAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BOOKMARK_NOTITLE {
            get {
                return ResourceManager.GetString("MSG_ERR_BOOKMARK_NOTITLE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BOOKMARK_NOURL {
            get {
                return ResourceManager.GetString("MSG_ERR_BOOKMARK_NOURL", resourceCulture);
            }
        }
        
        public static string MSG_ERR_COULD_NOT_SAVE_MODEL {
            get {
                return ResourceManager.GetString("MSG_ERR_COULD_NOT_SAVE_MODEL", resourceCulture);
            }
        }
        
        public static string MSG_ERR_EMAIL_INVALID_FOLDER {
            get {
                return ResourceManager.GetString("MSG_ERR_EMAIL_INVALID_FOLDER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_EMAIL_NO_TEMPLATE_NAME {
            get {
                return ResourceManager.GetString("MSG_ERR_EMAIL_NO_TEMPLATE_NAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_EMAIL_SAVE {
            get {
                return ResourceManager.GetString("MSG_ERR_EMAIL_SAVE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_EMPTY_FILE {
            get {
                return ResourceManager.GetString("MSG_ERR_EMPTY_FILE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FAILED_NO_PLOTTERS {
            get {
                return ResourceManager.GetString("MSG_ERR_FAILED_NO_PLOTTERS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FILE_ACCESS_ERROR {
            get {
                return ResourceManager.GetString("MSG_ERR_FILE_ACCESS_ERROR", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FILE_NOT_SAVED {
            get {
                return ResourceManager.GetString("MSG_ERR_FILE_NOT_SAVED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FILENAME_INVALID {
            get {
                return ResourceManager.GetString("MSG_ERR_FILENAME_INVALID", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY {
            get {
                return ResourceManager.GetString("MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED {
            get {
                return ResourceManager.GetString("MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED {
            get {
                return ResourceManager.GetString("MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FOLDER_OPTIONS_INVALID_PATH {
            get {
                return ResourceManager.GetString("MSG_ERR_FOLDER_OPTIONS_INVALID_PATH", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_INVALID_FOLDER {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_INVALID_FOLDER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_INVALID_PROJECT_INFO {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_INVALID_PROJECT_INFO", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_INVALID_SERVER_INFO {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_INVALID_SERVER_INFO", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_INVALID_XML_FILE {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_INVALID_XML_FILE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_INVALID_XML_FILENAME {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_INVALID_XML_FILENAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_SAVE_PROJECT {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_SAVE_PROJECT", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_UNIQUE_PROJECT_NAME {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_UNIQUE_PROJECT_NAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_FTP_UNIQUE_SERVER_NAME {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_UNIQUE_SERVER_NAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_INAVLID_SOLDAZA_FILE {
            get {
                return ResourceManager.GetString("MSG_ERR_INAVLID_SOLDAZA_FILE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_MEDIA_NO_EXIST {
            get {
                return ResourceManager.GetString("MSG_ERR_MEDIA_NO_EXIST", resourceCulture);
            }
        }
        
        public static string MSG_ERR_MGSPS_CONFIG_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_ERR_MGSPS_CONFIG_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string MSG_ERR_MGSPS_INVALID_NAME {
            get {
                return ResourceManager.GetString("MSG_ERR_MGSPS_INVALID_NAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_MGSPS_UNIQUE_NAME {
            get {
                return ResourceManager.GetString("MSG_ERR_MGSPS_UNIQUE_NAME", resourceCulture);
            }
        }
        
        public static string MSG_ERR_MISSING_VIEWS {
            get {
                return ResourceManager.GetString("MSG_ERR_MISSING_VIEWS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NO_PS_FILES {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_PS_FILES", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NO_RESET_PLOTTER_FOLDER {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_RESET_PLOTTER_FOLDER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NO_SHEETS_AVAILABLE {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_SHEETS_AVAILABLE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NO_VIEWS_SHEETS_SELECTED {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_VIEWS_SHEETS_SELECTED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NOFIND_BB_PLOT_FOLDER {
            get {
                return ResourceManager.GetString("MSG_ERR_NOFIND_BB_PLOT_FOLDER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NOSET_BB_PLOT_FOLDER {
            get {
                return ResourceManager.GetString("MSG_ERR_NOSET_BB_PLOT_FOLDER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NOTA3DView {
            get {
                return ResourceManager.GetString("MSG_ERR_NOTA3DView", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NOTHING_TO_CONVERT {
            get {
                return ResourceManager.GetString("MSG_ERR_NOTHING_TO_CONVERT", resourceCulture);
            }
        }
        
        public static string MSG_ERR_PASSWORD {
            get {
                return ResourceManager.GetString("MSG_ERR_PASSWORD", resourceCulture);
            }
        }
        
        public static string MSG_ERR_Perspective {
            get {
                return ResourceManager.GetString("MSG_ERR_Perspective", resourceCulture);
            }
        }
        
        public static string MSG_ERR_PLOT_ALL_VIEWS_FAILED {
            get {
                return ResourceManager.GetString("MSG_ERR_PLOT_ALL_VIEWS_FAILED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_PROTECTED_DOCUMENT {
            get {
                return ResourceManager.GetString("MSG_ERR_PROTECTED_DOCUMENT", resourceCulture);
            }
        }
        
        public static string MSG_ERR_PROTECTED_DOCUMENT1 {
            get {
                return ResourceManager.GetString("MSG_ERR_PROTECTED_DOCUMENT1", resourceCulture);
            }
        }
        
        public static string MSG_ERR_PS_DRIVER_NOT_FOUND {
            get {
                return ResourceManager.GetString("MSG_ERR_PS_DRIVER_NOT_FOUND", resourceCulture);
            }
        }
        
        public static string MSG_ERR_READER_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("MSG_ERR_READER_NOT_INSTALLED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_REVU_OPEN {
            get {
                return ResourceManager.GetString("MSG_ERR_REVU_OPEN", resourceCulture);
            }
        }
        
        public static string MSG_ERR_SDI_PROBLEM {
            get {
                return ResourceManager.GetString("MSG_ERR_SDI_PROBLEM", resourceCulture);
            }
        }
        
        public static string MSG_ERR_SDI_SWITCH_FAILED {
            get {
                return ResourceManager.GetString("MSG_ERR_SDI_SWITCH_FAILED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_SMPT_AUTHENTICATION {
            get {
                return ResourceManager.GetString("MSG_ERR_SMPT_AUTHENTICATION", resourceCulture);
            }
        }
        
        public static string MSG_ERR_SMTP_SETTINGS {
            get {
                return ResourceManager.GetString("MSG_ERR_SMTP_SETTINGS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_TEXT_EDITING_MODE {
            get {
                return ResourceManager.GetString("MSG_ERR_TEXT_EDITING_MODE", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNABLE_TO_APPLY_PAGE_SETUP {
            get {
                return ResourceManager.GetString("MSG_ERR_UNABLE_TO_APPLY_PAGE_SETUP", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_PbPDFDynamicAcad", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_PbPDFforRevit2019Plugin {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_PbPDFforRevit2019Plugin", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_PbPlusforExcelPlugin", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_PbPlusforOutlookPlugin {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_PbPlusforOutlookPlugin", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_PbPlusforPowerPointPlugin {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_PbPlusforPowerPointPlugin", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_PbPlusforWordPlugin", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR_Plugin {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR_Plugin", resourceCulture);
            }
        }
        
        public static string MSG_ERR_VIEW_NOT_EXIST {
            get {
                return ResourceManager.GetString("MSG_ERR_VIEW_NOT_EXIST", resourceCulture);
            }
        }
        
        public static string MSG_ERR_VIEW_NOT_LAYOUT {
            get {
                return ResourceManager.GetString("MSG_ERR_VIEW_NOT_LAYOUT", resourceCulture);
            }
        }
        
        public static string MSG_WARN_CUSTOM_PAGESIZE {
            get {
                return ResourceManager.GetString("MSG_WARN_CUSTOM_PAGESIZE", resourceCulture);
            }
        }
        
        public static string MSG_WARN_NOT_PROCESS_ANNOTATIONS {
            get {
                return ResourceManager.GetString("MSG_WARN_NOT_PROCESS_ANNOTATIONS", resourceCulture);
            }
        }
        
        public static string MSG_WARN_NOT_PROCESS_BOOKMARKS {
            get {
                return ResourceManager.GetString("MSG_WARN_NOT_PROCESS_BOOKMARKS", resourceCulture);
            }
        }
        
        public static string MSG_WARN_PAGE_SETUP_NOT_APPLIED {
            get {
                return ResourceManager.GetString("MSG_WARN_PAGE_SETUP_NOT_APPLIED", resourceCulture);
            }
        }
        
        public static string MSG_WARN_PROTECTED_DOCUMENT {
            get {
                return ResourceManager.GetString("MSG_WARN_PROTECTED_DOCUMENT", resourceCulture);
            }
        }
        
        public static string MSG_WARN_RESET_SETTINGS {
            get {
                return ResourceManager.GetString("MSG_WARN_RESET_SETTINGS", resourceCulture);
            }
        }
        
        public static string MsgClosing {
            get {
                return ResourceManager.GetString("MsgClosing", resourceCulture);
            }
        }
        
        public static string MsgComplete {
            get {
                return ResourceManager.GetString("MsgComplete", resourceCulture);
            }
        }
        
        public static string MsgDisplay {
            get {
                return ResourceManager.GetString("MsgDisplay", resourceCulture);
            }
        }
        
        public static string MsgDoYouWantToSaveChanges {
            get {
                return ResourceManager.GetString("MsgDoYouWantToSaveChanges", resourceCulture);
            }
        }
        
        public static string MsgErrorSettingContextMenuHandler {
            get {
                return ResourceManager.GetString("MsgErrorSettingContextMenuHandler", resourceCulture);
            }
        }
        
        public static string MsgInstallPrinterFailed {
            get {
                return ResourceManager.GetString("MsgInstallPrinterFailed", resourceCulture);
            }
        }
        
        public static string MsgInstallPrinterSucceeded {
            get {
                return ResourceManager.GetString("MsgInstallPrinterSucceeded", resourceCulture);
            }
        }
        
        public static string MsgLabelName {
            get {
                return ResourceManager.GetString("MsgLabelName", resourceCulture);
            }
        }
        
        public static string MsgNoVersion {
            get {
                return ResourceManager.GetString("MsgNoVersion", resourceCulture);
            }
        }
        
        public static string MsgPage {
            get {
                return ResourceManager.GetString("MsgPage", resourceCulture);
            }
        }
        
        public static string MsgPleaseCompleteOperationBeforeProceeding {
            get {
                return ResourceManager.GetString("MsgPleaseCompleteOperationBeforeProceeding", resourceCulture);
            }
        }
        
        public static string MsgPlotting {
            get {
                return ResourceManager.GetString("MsgPlotting", resourceCulture);
            }
        }
        
        public static string MsgPlottingColon {
            get {
                return ResourceManager.GetString("MsgPlottingColon", resourceCulture);
            }
        }
        
        public static string MsgPluginLoadText {
            get {
                return ResourceManager.GetString("MsgPluginLoadText", resourceCulture);
            }
        }
        
        public static string MsgProcessDrawing {
            get {
                return ResourceManager.GetString("MsgProcessDrawing", resourceCulture);
            }
        }
        
        public static string MsgProcessDrawingObjects {
            get {
                return ResourceManager.GetString("MsgProcessDrawingObjects", resourceCulture);
            }
        }
        
        public static string MsgProcessNotResponding {
            get {
                return ResourceManager.GetString("MsgProcessNotResponding", resourceCulture);
            }
        }
        
        public static string MsgProcessNotRunning {
            get {
                return ResourceManager.GetString("MsgProcessNotRunning", resourceCulture);
            }
        }
        
        public static string MsgProcessResponding {
            get {
                return ResourceManager.GetString("MsgProcessResponding", resourceCulture);
            }
        }
        
        public static string MsgProcessTermunated {
            get {
                return ResourceManager.GetString("MsgProcessTermunated", resourceCulture);
            }
        }
        
        public static string MsgProcessTransferData {
            get {
                return ResourceManager.GetString("MsgProcessTransferData", resourceCulture);
            }
        }
        
        public static string MsgProcessTransferHyperlinksAndBlocks {
            get {
                return ResourceManager.GetString("MsgProcessTransferHyperlinksAndBlocks", resourceCulture);
            }
        }
        
        public static string MsgProgressPlottingRange {
            get {
                return ResourceManager.GetString("MsgProgressPlottingRange", resourceCulture);
            }
        }
        
        public static string MsgReinstallPrinter {
            get {
                return ResourceManager.GetString("MsgReinstallPrinter", resourceCulture);
            }
        }
        
        public static string MsgReinstallPrinterFailed {
            get {
                return ResourceManager.GetString("MsgReinstallPrinterFailed", resourceCulture);
            }
        }
        
        public static string MsgResetDefaults {
            get {
                return ResourceManager.GetString("MsgResetDefaults", resourceCulture);
            }
        }
        
        public static string MsgSelectBBPC3Files {
            get {
                return ResourceManager.GetString("MsgSelectBBPC3Files", resourceCulture);
            }
        }
        
        public static string MsgSelectFolderEmail {
            get {
                return ResourceManager.GetString("MsgSelectFolderEmail", resourceCulture);
            }
        }
        
        public static string MsgSelectFolderNetConfig {
            get {
                return ResourceManager.GetString("MsgSelectFolderNetConfig", resourceCulture);
            }
        }
        
        public static string MsgSelectFolderPageSetup {
            get {
                return ResourceManager.GetString("MsgSelectFolderPageSetup", resourceCulture);
            }
        }
        
        public static string MsgSolidworks2004Required {
            get {
                return ResourceManager.GetString("MsgSolidworks2004Required", resourceCulture);
            }
        }
        
        public static string MsgUninstallPrinterFailed {
            get {
                return ResourceManager.GetString("MsgUninstallPrinterFailed", resourceCulture);
            }
        }
        
        public static string MsgUninstallPrinterSucceeded {
            get {
                return ResourceManager.GetString("MsgUninstallPrinterSucceeded", resourceCulture);
            }
        }
        
        public static string MsgValAlreadyExists {
            get {
                return ResourceManager.GetString("MsgValAlreadyExists", resourceCulture);
            }
        }
        
        public static string MsgView {
            get {
                return ResourceManager.GetString("MsgView", resourceCulture);
            }
        }
        
        public static string MsgWindow {
            get {
                return ResourceManager.GetString("MsgWindow", resourceCulture);
            }
        }
        
        public static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
        
        public static string NameToolStripMenuItem {
            get {
                return ResourceManager.GetString("NameToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string NewJobsToolStripMenuItem {
            get {
                return ResourceManager.GetString("NewJobsToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string OpenFileDialogTitle_BatchWizard {
            get {
                return ResourceManager.GetString("OpenFileDialogTitle_BatchWizard", resourceCulture);
            }
        }
        
        public static string OpenFileDialogTitle_StaplerForm {
            get {
                return ResourceManager.GetString("OpenFileDialogTitle_StaplerForm", resourceCulture);
            }
        }
        
        public static string OpenToolStripMenuItem {
            get {
                return ResourceManager.GetString("OpenToolStripMenuItem", resourceCulture);
            }
        }
        
        public static string OpenToolStripMenuItem1 {
            get {
                return ResourceManager.GetString("OpenToolStripMenuItem1", resourceCulture);
            }
        }
        
        public static string OptionsToolStripMenuItem1 {
            get {
                return ResourceManager.GetString("OptionsToolStripMenuItem1", resourceCulture);
            }
        }
        
        public static string PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE {
            get {
                return ResourceManager.GetString("PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE", resourceCulture);
            }
        }
        
        public static string PageSetupImportFilter {
            get {
                return ResourceManager.GetString("PageSetupImportFilter", resourceCulture);
            }
        }
        
        public static string PageSetupManMsgEnterName {
            get {
                return ResourceManager.GetString("PageSetupManMsgEnterName", resourceCulture);
            }
        }
        
        public static string PageSetupMsgReadOnly {
            get {
                return ResourceManager.GetString("PageSetupMsgReadOnly", resourceCulture);
            }
        }
    }
}
