namespace Mirilix.Core.Localization.Properties {
    public partial class Resources {
        
        public static string FTPMsgButtonText {
            get {
                return ResourceManager.GetString("FTPMsgButtonText", resourceCulture);
            }
        }
        
        public static string FTPMsgEnterFTPPassword {
            get {
                return ResourceManager.GetString("FTPMsgEnterFTPPassword", resourceCulture);
            }
        }
        
        public static string FTPMsgServer {
            get {
                return ResourceManager.GetString("FTPMsgServer", resourceCulture);
            }
        }
        
        public static string FTPQuestionAreYouSurePermDelete {
            get {
                return ResourceManager.GetString("FTPQuestionAreYouSurePermDelete", resourceCulture);
            }
        }
        
        public static string FTPQuestionAreYouSureYouWantToDelete {
            get {
                return ResourceManager.GetString("FTPQuestionAreYouSureYouWantToDelete", resourceCulture);
            }
        }
        
        public static string ImageDPI {
            get {
                return ResourceManager.GetString("ImageDPI", resourceCulture);
            }
        }
        
        public static string InvalidFolderFileName {
            get {
                return ResourceManager.GetString("InvalidFolderFileName", resourceCulture);
            }
        }
        
        public static string InvalidPageRanges {
            get {
                return ResourceManager.GetString("InvalidPageRanges", resourceCulture);
            }
        }
        
        public static string jobOptsCaption {
            get {
                return ResourceManager.GetString("jobOptsCaption", resourceCulture);
            }
        }
        
        public static string jobOptsDescription {
            get {
                return ResourceManager.GetString("jobOptsDescription", resourceCulture);
            }
        }
        
        public static string JPEGQuality {
            get {
                return ResourceManager.GetString("JPEGQuality", resourceCulture);
            }
        }
        
        public static string JScript_IDS_AM {
            get {
                return ResourceManager.GetString("JScript_IDS_AM", resourceCulture);
            }
        }
        
        public static string JScript_IDS_GREATER_THAN {
            get {
                return ResourceManager.GetString("JScript_IDS_GREATER_THAN", resourceCulture);
            }
        }
        
        public static string JScript_IDS_GT_AND_LT {
            get {
                return ResourceManager.GetString("JScript_IDS_GT_AND_LT", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_DATE {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_DATE", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_DATE2 {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_DATE2", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_MONTH {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_MONTH", resourceCulture);
            }
        }
        
        public static string JScript_IDS_INVALID_VALUE {
            get {
                return ResourceManager.GetString("JScript_IDS_INVALID_VALUE", resourceCulture);
            }
        }
        
        public static string JScript_IDS_LESS_THAN {
            get {
                return ResourceManager.GetString("JScript_IDS_LESS_THAN", resourceCulture);
            }
        }
        
        public static string JScript_IDS_MONTH_INFO {
            get {
                return ResourceManager.GetString("JScript_IDS_MONTH_INFO", resourceCulture);
            }
        }
        
        public static string JScript_IDS_PM {
            get {
                return ResourceManager.GetString("JScript_IDS_PM", resourceCulture);
            }
        }
        
        public static string JScript_IDS_STARTUP_CONSOLE_MSG {
            get {
                return ResourceManager.GetString("JScript_IDS_STARTUP_CONSOLE_MSG", resourceCulture);
            }
        }
        
        public static string LicensingAndRegistrationSupportEmail {
            get {
                return ResourceManager.GetString("LicensingAndRegistrationSupportEmail", resourceCulture);
            }
        }
        
        public static string MailToSuggestions {
            get {
                return ResourceManager.GetString("MailToSuggestions", resourceCulture);
            }
        }
        
        public static string MailToSupport {
            get {
                return ResourceManager.GetString("MailToSupport", resourceCulture);
            }
        }
        
        public static string MenuBatch {
            get {
                return ResourceManager.GetString("MenuBatch", resourceCulture);
            }
        }
        
        public static string MenuChangeSettings {
            get {
                return ResourceManager.GetString("MenuChangeSettings", resourceCulture);
            }
        }
        
        public static string MenuCreatePDF {
            get {
                return ResourceManager.GetString("MenuCreatePDF", resourceCulture);
            }
        }
        
        public static string MenuMoreOptions {
            get {
                return ResourceManager.GetString("MenuMoreOptions", resourceCulture);
            }
        }
        
        public static string MenuSharePDF {
            get {
                return ResourceManager.GetString("MenuSharePDF", resourceCulture);
            }
        }
        
        public static string MenuShowLog {
            get {
                return ResourceManager.GetString("MenuShowLog", resourceCulture);
            }
        }
        
        public static string MSG_BATCH_LOCKED_FILES {
            get {
                return ResourceManager.GetString("MSG_BATCH_LOCKED_FILES", resourceCulture);
            }
        }
        
        public static string MSG_ERR_ATTACH_INPUTS {
            get {
                return ResourceManager.GetString("MSG_ERR_ATTACH_INPUTS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_BAD_ASPOSE_LICENSE {
            get {
                return ResourceManager.GetString("MSG_ERR_BAD_ASPOSE_LICENSE", resourceCulture);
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
        
        public static string MSG_ERR_CANCEL_BLUEPRINT_ORDER {
            get {
                return ResourceManager.GetString("MSG_ERR_CANCEL_BLUEPRINT_ORDER", resourceCulture);
            }
        }
        
        public static string MSG_ERR_COULD_NOT_SAVE_MODEL {
            get {
                return ResourceManager.GetString("MSG_ERR_COULD_NOT_SAVE_MODEL", resourceCulture);
            }
        }
        
        public static string MSG_ERR_DIGSIG_EXISTS {
            get {
                return ResourceManager.GetString("MSG_ERR_DIGSIG_EXISTS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_DIGSIG_INPUTS {
            get {
                return ResourceManager.GetString("MSG_ERR_DIGSIG_INPUTS", resourceCulture);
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
        
        public static string MSG_ERR_EMAIL_TEMPLATE_EXISTS {
            get {
                return ResourceManager.GetString("MSG_ERR_EMAIL_TEMPLATE_EXISTS", resourceCulture);
            }
        }
        
        public static string MSG_ERR_EMPTY_FILE {
            get {
                return ResourceManager.GetString("MSG_ERR_EMPTY_FILE", resourceCulture);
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
        
        public static string MSG_ERR_FTP_FAILED {
            get {
                return ResourceManager.GetString("MSG_ERR_FTP_FAILED", resourceCulture);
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
        
        public static string MSG_ERR_MODEL_PAGE_SETUP {
            get {
                return ResourceManager.GetString("MSG_ERR_MODEL_PAGE_SETUP", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NETWORK_FAILED {
            get {
                return ResourceManager.GetString("MSG_ERR_NETWORK_FAILED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NO_LOG {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_LOG", resourceCulture);
            }
        }
        
        public static string MSG_ERR_NO_PS_FILES {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_PS_FILES", resourceCulture);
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
        
        public static string MSG_ERR_READER_NOT_INSTALLED {
            get {
                return ResourceManager.GetString("MSG_ERR_READER_NOT_INSTALLED", resourceCulture);
            }
        }
        
        public static string MSG_ERR_READER_OPEN {
            get {
                return ResourceManager.GetString("MSG_ERR_READER_OPEN", resourceCulture);
            }
        }
        
        public static string MSG_ERR_REVU_OPEN {
            get {
                return ResourceManager.GetString("MSG_ERR_REVU_OPEN", resourceCulture);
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
        
        public static string MSG_ERR_UNKNOWN_ERROR {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR1 {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR1", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR2 {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR2", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR3 {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR3", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR4 {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR4", resourceCulture);
            }
        }
        
        public static string MSG_ERR_UNKNOWN_ERROR5 {
            get {
                return ResourceManager.GetString("MSG_ERR_UNKNOWN_ERROR5", resourceCulture);
            }
        }
        
        public static string MSG_INFO_CANCEL_BLUEPRINT_ORDER {
            get {
                return ResourceManager.GetString("MSG_INFO_CANCEL_BLUEPRINT_ORDER", resourceCulture);
            }
        }
        
        public static string MSG_WARN_BLOCKATTRIB {
            get {
                return ResourceManager.GetString("MSG_WARN_BLOCKATTRIB", resourceCulture);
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
        
        public static string MSG_WARN_RESET_READER_SETTINGS {
            get {
                return ResourceManager.GetString("MSG_WARN_RESET_READER_SETTINGS", resourceCulture);
            }
        }
        
        public static string MSG_WARN_RESET_SETTINGS {
            get {
                return ResourceManager.GetString("MSG_WARN_RESET_SETTINGS", resourceCulture);
            }
        }
        
        public static string MsgBtnAbort {
            get {
                return ResourceManager.GetString("MsgBtnAbort", resourceCulture);
            }
        }
        
        public static string MsgBtnIgnore {
            get {
                return ResourceManager.GetString("MsgBtnIgnore", resourceCulture);
            }
        }
        
        public static string MsgBtnRetry {
            get {
                return ResourceManager.GetString("MsgBtnRetry", resourceCulture);
            }
        }
        
        public static string MsgChangeLayerState {
            get {
                return ResourceManager.GetString("MsgChangeLayerState", resourceCulture);
            }
        }
        
        public static string MsgClearSignatureQuestion {
            get {
                return ResourceManager.GetString("MsgClearSignatureQuestion", resourceCulture);
            }
        }
        
        public static string MsgClearSignatures {
            get {
                return ResourceManager.GetString("MsgClearSignatures", resourceCulture);
            }
        }
        
        public static string MsgComplete {
            get {
                return ResourceManager.GetString("MsgComplete", resourceCulture);
            }
        }
        
        public static string MsgContentsDiameter {
            get {
                return ResourceManager.GetString("MsgContentsDiameter", resourceCulture);
            }
        }
        
        public static string MsgDisplayText3D {
            get {
                return ResourceManager.GetString("MsgDisplayText3D", resourceCulture);
            }
        }
        
        public static string MsgDocumentContainsCertificates {
            get {
                return ResourceManager.GetString("MsgDocumentContainsCertificates", resourceCulture);
            }
        }
        
        public static string MsgErrorSettingDefaultViewer {
            get {
                return ResourceManager.GetString("MsgErrorSettingDefaultViewer", resourceCulture);
            }
        }
        
        public static string MsgFTPChangingDir {
            get {
                return ResourceManager.GetString("MsgFTPChangingDir", resourceCulture);
            }
        }
        
        public static string MsgFTPChangingDirToHome {
            get {
                return ResourceManager.GetString("MsgFTPChangingDirToHome", resourceCulture);
            }
        }
        
        public static string MsgFTPConnected {
            get {
                return ResourceManager.GetString("MsgFTPConnected", resourceCulture);
            }
        }
        
        public static string MsgFTPDeletingDir {
            get {
                return ResourceManager.GetString("MsgFTPDeletingDir", resourceCulture);
            }
        }
        
        public static string MsgFTPDeletingFile {
            get {
                return ResourceManager.GetString("MsgFTPDeletingFile", resourceCulture);
            }
        }
        
        public static string MsgFTPDownloadFile {
            get {
                return ResourceManager.GetString("MsgFTPDownloadFile", resourceCulture);
            }
        }
        
        public static string MsgFTPDownloadingFile {
            get {
                return ResourceManager.GetString("MsgFTPDownloadingFile", resourceCulture);
            }
        }
        
        public static string MsgFTPFileTransferProgress {
            get {
                return ResourceManager.GetString("MsgFTPFileTransferProgress", resourceCulture);
            }
        }
        
        public static string MsgFTPGettingCurrentDir {
            get {
                return ResourceManager.GetString("MsgFTPGettingCurrentDir", resourceCulture);
            }
        }
        
        public static string MsgFTPGettingDetailFileList {
            get {
                return ResourceManager.GetString("MsgFTPGettingDetailFileList", resourceCulture);
            }
        }
        
        public static string MsgFTPGettingFileList {
            get {
                return ResourceManager.GetString("MsgFTPGettingFileList", resourceCulture);
            }
        }
        
        public static string MsgFTPGettingHelp {
            get {
                return ResourceManager.GetString("MsgFTPGettingHelp", resourceCulture);
            }
        }
        
        public static string MsgFTPNewDir {
            get {
                return ResourceManager.GetString("MsgFTPNewDir", resourceCulture);
            }
        }
        
        public static string MsgFTPOpeningFile {
            get {
                return ResourceManager.GetString("MsgFTPOpeningFile", resourceCulture);
            }
        }
        
        public static string MsgFTPOpeningFileC {
            get {
                return ResourceManager.GetString("MsgFTPOpeningFileC", resourceCulture);
            }
        }
        
        public static string MsgFTPRenamingFile {
            get {
                return ResourceManager.GetString("MsgFTPRenamingFile", resourceCulture);
            }
        }
        
        public static string MsgFTPUploadingFile {
            get {
                return ResourceManager.GetString("MsgFTPUploadingFile", resourceCulture);
            }
        }
        
        public static string MsgFTPUploadingFileC {
            get {
                return ResourceManager.GetString("MsgFTPUploadingFileC", resourceCulture);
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
        
        public static string MsgIsReadOnly {
            get {
                return ResourceManager.GetString("MsgIsReadOnly", resourceCulture);
            }
        }
        
        public static string MsgNoVersion {
            get {
                return ResourceManager.GetString("MsgNoVersion", resourceCulture);
            }
        }
        
        public static string MsgPageInDoc {
            get {
                return ResourceManager.GetString("MsgPageInDoc", resourceCulture);
            }
        }
        
        public static string MsgPDFIsEncrypted {
            get {
                return ResourceManager.GetString("MsgPDFIsEncrypted", resourceCulture);
            }
        }
        
        public static string MsgPerimeter {
            get {
                return ResourceManager.GetString("MsgPerimeter", resourceCulture);
            }
        }
        
        public static string MsgPleaseCompleteOperationBeforeProceeding {
            get {
                return ResourceManager.GetString("MsgPleaseCompleteOperationBeforeProceeding", resourceCulture);
            }
        }
        
        public static string MsgPlotProgress {
            get {
                return ResourceManager.GetString("MsgPlotProgress", resourceCulture);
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
        
        public static string MsgSelectFolderFTP {
            get {
                return ResourceManager.GetString("MsgSelectFolderFTP", resourceCulture);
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
        
        public static string MsgSelectFolderPrinterPageSize {
            get {
                return ResourceManager.GetString("MsgSelectFolderPrinterPageSize", resourceCulture);
            }
        }
        
        public static string MsgSelectFolderStamps {
            get {
                return ResourceManager.GetString("MsgSelectFolderStamps", resourceCulture);
            }
        }
        
        public static string MsgStrAcrtiveMarkupLayer {
            get {
                return ResourceManager.GetString("MsgStrAcrtiveMarkupLayer", resourceCulture);
            }
        }
        
        public static string MsgStrCannotRebuildLegend {
            get {
                return ResourceManager.GetString("MsgStrCannotRebuildLegend", resourceCulture);
            }
        }
        
        public static string MsgStrCertificateIndicator {
            get {
                return ResourceManager.GetString("MsgStrCertificateIndicator", resourceCulture);
            }
        }
        
        public static string MsgStrLayerIndicator {
            get {
                return ResourceManager.GetString("MsgStrLayerIndicator", resourceCulture);
            }
        }
        
        public static string MsgStrOCRModuleUserCanceled {
            get {
                return ResourceManager.GetString("MsgStrOCRModuleUserCanceled", resourceCulture);
            }
        }
        
        public static string MsgStrPDFAIndicator {
            get {
                return ResourceManager.GetString("MsgStrPDFAIndicator", resourceCulture);
            }
        }
        
        public static string MsgStrPDFAUnlockMessage {
            get {
                return ResourceManager.GetString("MsgStrPDFAUnlockMessage", resourceCulture);
            }
        }
        
        public static string MsgStrPleaseEnterPasswordDigitalID {
            get {
                return ResourceManager.GetString("MsgStrPleaseEnterPasswordDigitalID", resourceCulture);
            }
        }
        
        public static string MsgStrRebuildingLegend {
            get {
                return ResourceManager.GetString("MsgStrRebuildingLegend", resourceCulture);
            }
        }
        
        public static string MsgStrSignatureIndicator {
            get {
                return ResourceManager.GetString("MsgStrSignatureIndicator", resourceCulture);
            }
        }
        
        public static string MsgStrUntitledViewportQuestion {
            get {
                return ResourceManager.GetString("MsgStrUntitledViewportQuestion", resourceCulture);
            }
        }
        
        public static string MsgStrXFAIndicator {
            get {
                return ResourceManager.GetString("MsgStrXFAIndicator", resourceCulture);
            }
        }
        
        public static string MsgSubject_SetBy_ {
            get {
                return ResourceManager.GetString("MsgSubject_SetBy_", resourceCulture);
            }
        }
        
        public static string MsgSubjectCount {
            get {
                return ResourceManager.GetString("MsgSubjectCount", resourceCulture);
            }
        }
        
        public static string MsgSubjectDiameterMeasurement {
            get {
                return ResourceManager.GetString("MsgSubjectDiameterMeasurement", resourceCulture);
            }
        }
        
        public static string MsgSubjectInsertedText {
            get {
                return ResourceManager.GetString("MsgSubjectInsertedText", resourceCulture);
            }
        }
        
        public static string MsgSubjectLengthMeasurement {
            get {
                return ResourceManager.GetString("MsgSubjectLengthMeasurement", resourceCulture);
            }
        }
        
        public static string MsgSubjectMeasureAngle {
            get {
                return ResourceManager.GetString("MsgSubjectMeasureAngle", resourceCulture);
            }
        }
        
        public static string MsgSubjectMeasureRadius {
            get {
                return ResourceManager.GetString("MsgSubjectMeasureRadius", resourceCulture);
            }
        }
        
        public static string MsgSubjectPolyline {
            get {
                return ResourceManager.GetString("MsgSubjectPolyline", resourceCulture);
            }
        }
        
        public static string MsgSubjectRe {
            get {
                return ResourceManager.GetString("MsgSubjectRe", resourceCulture);
            }
        }
        
        public static string MsgSubjectRedact {
            get {
                return ResourceManager.GetString("MsgSubjectRedact", resourceCulture);
            }
        }
        
        public static string MsgSubjectReplacementText {
            get {
                return ResourceManager.GetString("MsgSubjectReplacementText", resourceCulture);
            }
        }
        
        public static string MsgSubjectSetTo {
            get {
                return ResourceManager.GetString("MsgSubjectSetTo", resourceCulture);
            }
        }
        
        public static string MsgSubjectTypewriter {
            get {
                return ResourceManager.GetString("MsgSubjectTypewriter", resourceCulture);
            }
        }
        
        public static string MsgThisActionRequiresAConnection {
            get {
                return ResourceManager.GetString("MsgThisActionRequiresAConnection", resourceCulture);
            }
        }
        
        public static string MsgTimeout2MsgParam {
            get {
                return ResourceManager.GetString("MsgTimeout2MsgParam", resourceCulture);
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
        
        public static string MsgUnregisteredLogPart {
            get {
                return ResourceManager.GetString("MsgUnregisteredLogPart", resourceCulture);
            }
        }
        
        public static string MsgValAlreadyExists {
            get {
                return ResourceManager.GetString("MsgValAlreadyExists", resourceCulture);
            }
        }
        
        public static string MsgWebLink {
            get {
                return ResourceManager.GetString("MsgWebLink", resourceCulture);
            }
        }
        
        public static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }
    }
}
