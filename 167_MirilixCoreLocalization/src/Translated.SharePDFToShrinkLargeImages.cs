#pragma warning disable 1591

namespace Mirilix.Core.Localization
{
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public sealed partial class Translated {
        
        /// <summary>
        /// With no setter and no backing field, callers can only read this text and cannot override
        /// it per instance; two Translated instances always report the same value at the same
        /// moment.
        /// </summary>
        public string MenuSharePDF {
            get {
                // The fully qualified name keeps the lookup from depending on what the simple
                // names Properties or Translated would bind to inside a class that is itself
                // called Translated.
                return Mirilix.Core.Localization.Properties.Translated.Resources.MenuSharePDF;
            }
        }
        
        public string MenuShowLog {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MenuShowLog;
            }
        }
        
        /// <summary>
        /// The upper-case MSG_ names are kept character for character equal to the resource member
        /// names, because each getter refers to its member by that exact identifier; renaming
        /// either side alone makes the reference fail to compile.
        /// </summary>
        public string MSG_BATCH_LOCKED_FILES {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_BATCH_LOCKED_FILES;
            }
        }
        
        /// <summary>
        /// The getter returns the resource text unchanged, so any substitution or formatting of
        /// this message is left to the caller.
        /// </summary>
        public string MSG_ERR_ATTACH_INPUTS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_ATTACH_INPUTS;
            }
        }
        
        public string MSG_ERR_BAD_ASPOSE_LICENSE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_BAD_ASPOSE_LICENSE;
            }
        }
        
        /// <summary>
        /// Each error entry reads its own resource member, and none falls back to another when its
        /// text is empty or null; a null from the resource member is passed straight through.
        /// </summary>
        public string MSG_ERR_BATCH_DELETE_FILES {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_BATCH_DELETE_FILES;
            }
        }
        
        public string MSG_ERR_BOOKMARK_NOFILENAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_BOOKMARK_NOFILENAME;
            }
        }
        
        public string MSG_ERR_BOOKMARK_NOTITLE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_BOOKMARK_NOTITLE;
            }
        }
        
        public string MSG_ERR_BOOKMARK_NOURL {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_BOOKMARK_NOURL;
            }
        }
        
        public string MSG_ERR_CANCEL_BLUEPRINT_ORDER {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_CANCEL_BLUEPRINT_ORDER;
            }
        }
        
        public string MSG_ERR_COULD_NOT_SAVE_MODEL {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_COULD_NOT_SAVE_MODEL;
            }
        }
        
        public string MSG_ERR_DIGSIG_EXISTS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_DIGSIG_EXISTS;
            }
        }
        
        public string MSG_ERR_DIGSIG_INPUTS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_DIGSIG_INPUTS;
            }
        }
        
        /// <summary>
        /// The EMAIL entries are independent lookups, one resource member per property, so adding a
        /// message for the same area means adding both the resource member and a matching property
        /// here.
        /// </summary>
        public string MSG_ERR_EMAIL_INVALID_FOLDER {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_EMAIL_INVALID_FOLDER;
            }
        }
        
        public string MSG_ERR_EMAIL_NO_TEMPLATE_NAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_EMAIL_NO_TEMPLATE_NAME;
            }
        }
        
        public string MSG_ERR_EMAIL_SAVE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_EMAIL_SAVE;
            }
        }
        
        public string MSG_ERR_EMAIL_TEMPLATE_EXISTS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_EMAIL_TEMPLATE_EXISTS;
            }
        }
        
        public string MSG_ERR_EMPTY_FILE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_EMPTY_FILE;
            }
        }
        
        public string MSG_ERR_FILE_ACCESS_ERROR {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FILE_ACCESS_ERROR;
            }
        }
        
        public string MSG_ERR_FILE_NOT_SAVED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FILE_NOT_SAVED;
            }
        }
        
        public string MSG_ERR_FILENAME_INVALID {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FILENAME_INVALID;
            }
        }
        
        /// <summary>
        /// The FOLDER_OPTIONS entries follow the same one-to-one rule; the _FAILED variant is a
        /// separate resource member, not a suffix appended at run time to the text of the entry
        /// above it.
        /// </summary>
        public string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED;
            }
        }
        
        public string MSG_ERR_FOLDER_OPTIONS_INVALID_PATH {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FOLDER_OPTIONS_INVALID_PATH;
            }
        }
        
        /// <summary>
        /// The FTP error entries start here and run through MSG_ERR_FTP_UNIQUE_SERVER_NAME; each
        /// one reads a fixed member, so which message is chosen is decided entirely by the code
        /// that calls the property.
        /// </summary>
        public string MSG_ERR_FTP_FAILED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_FAILED;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_FOLDER {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_INVALID_FOLDER;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_PROJECT_INFO {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_INVALID_PROJECT_INFO;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_SERVER_INFO {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_INVALID_SERVER_INFO;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_XML_FILE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_INVALID_XML_FILE;
            }
        }
        
        public string MSG_ERR_FTP_INVALID_XML_FILENAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_INVALID_XML_FILENAME;
            }
        }
        
        public string MSG_ERR_FTP_SAVE_PROJECT {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_SAVE_PROJECT;
            }
        }
        
        public string MSG_ERR_FTP_UNIQUE_PROJECT_NAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_UNIQUE_PROJECT_NAME;
            }
        }
        
        public string MSG_ERR_FTP_UNIQUE_SERVER_NAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_FTP_UNIQUE_SERVER_NAME;
            }
        }
        
        /// <summary>
        /// The identifier is used exactly as the resource member spells it, since the property must
        /// match that member name for the reference to resolve.
        /// </summary>
        public string MSG_ERR_INAVLID_SOLDAZA_FILE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_INAVLID_SOLDAZA_FILE;
            }
        }
        
        /// <summary>
        /// The MGSPS entries are three separate properties; there is no parameterized lookup here,
        /// so a caller picks the property directly instead of passing a key.
        /// </summary>
        public string MSG_ERR_MGSPS_CONFIG_NOT_FOUND {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_MGSPS_CONFIG_NOT_FOUND;
            }
        }
        
        public string MSG_ERR_MGSPS_INVALID_NAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_MGSPS_INVALID_NAME;
            }
        }
        
        public string MSG_ERR_MGSPS_UNIQUE_NAME {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_MGSPS_UNIQUE_NAME;
            }
        }
        
        public string MSG_ERR_MISSING_VIEWS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_MISSING_VIEWS;
            }
        }
        
        public string MSG_ERR_MODEL_PAGE_SETUP {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_MODEL_PAGE_SETUP;
            }
        }
        
        public string MSG_ERR_NETWORK_FAILED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_NETWORK_FAILED;
            }
        }
        
        public string MSG_ERR_NO_LOG {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_NO_LOG;
            }
        }
        
        public string MSG_ERR_NOTHING_TO_CONVERT {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_NOTHING_TO_CONVERT;
            }
        }
        
        public string MSG_ERR_PASSWORD {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_PASSWORD;
            }
        }
        
        public string MSG_ERR_PROTECTED_DOCUMENT {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_PROTECTED_DOCUMENT;
            }
        }
        
        /// <summary>
        /// The trailing digit makes this a distinct resource member from
        /// MSG_ERR_PROTECTED_DOCUMENT, so the two can carry different text and changing one does
        /// not affect the other.
        /// </summary>
        public string MSG_ERR_PROTECTED_DOCUMENT1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_PROTECTED_DOCUMENT1;
            }
        }
        
        public string MSG_ERR_READER_NOT_INSTALLED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_READER_NOT_INSTALLED;
            }
        }
        
        public string MSG_ERR_READER_OPEN {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_READER_OPEN;
            }
        }
        
        public string MSG_ERR_REVU_OPEN {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_REVU_OPEN;
            }
        }
        
        public string MSG_ERR_SMPT_AUTHENTICATION {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_SMPT_AUTHENTICATION;
            }
        }
        
        public string MSG_ERR_SMTP_SETTINGS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_SMTP_SETTINGS;
            }
        }
        
        public string MSG_ERR_TEXT_EDITING_MODE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_TEXT_EDITING_MODE;
            }
        }
        
        /// <summary>
        /// MSG_ERR_UNKNOWN_ERROR and the numbered entries after it, 1 through 5, are six separate
        /// properties reading six separate resource members; nothing here picks among them by
        /// number, so a caller must name the exact property it needs.
        /// </summary>
        public string MSG_ERR_UNKNOWN_ERROR {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR1 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR1;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR2 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR2;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR3 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR3;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR4 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR4;
            }
        }
        
        public string MSG_ERR_UNKNOWN_ERROR5 {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_ERR_UNKNOWN_ERROR5;
            }
        }
        
        /// <summary>
        /// This INFO entry and the matching MSG_ERR_CANCEL_BLUEPRINT_ORDER entry read different
        /// resource members, so their texts are kept apart even though the rest of their names is
        /// the same.
        /// </summary>
        public string MSG_INFO_CANCEL_BLUEPRINT_ORDER {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_INFO_CANCEL_BLUEPRINT_ORDER;
            }
        }
        
        /// <summary>
        /// The WARN entries continue the same pattern of one getter per resource member, with no
        /// shared logic between them.
        /// </summary>
        public string MSG_WARN_BLOCKATTRIB {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_BLOCKATTRIB;
            }
        }
        
        public string MSG_WARN_CUSTOM_PAGESIZE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_CUSTOM_PAGESIZE;
            }
        }
        
        public string MSG_WARN_NOT_PROCESS_ANNOTATIONS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_NOT_PROCESS_ANNOTATIONS;
            }
        }
        
        public string MSG_WARN_NOT_PROCESS_BOOKMARKS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_NOT_PROCESS_BOOKMARKS;
            }
        }
        
        public string MSG_WARN_PAGE_SETUP_NOT_APPLIED {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_PAGE_SETUP_NOT_APPLIED;
            }
        }
        
        public string MSG_WARN_PROTECTED_DOCUMENT {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_PROTECTED_DOCUMENT;
            }
        }
        
        public string MSG_WARN_RESET_READER_SETTINGS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_RESET_READER_SETTINGS;
            }
        }
        
        public string MSG_WARN_RESET_SETTINGS {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MSG_WARN_RESET_SETTINGS;
            }
        }
        
        /// <summary>
        /// The MsgBtn entries use mixed case, unlike the MSG_ block above; since C# identifiers are
        /// case-sensitive, each property's case must match its resource member exactly.
        /// </summary>
        public string MsgBtnAbort {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgBtnAbort;
            }
        }
        
        public string MsgBtnIgnore {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgBtnIgnore;
            }
        }
        
        public string MsgBtnRetry {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgBtnRetry;
            }
        }
        
        public string MsgChangeLayerState {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgChangeLayerState;
            }
        }
        
        public string MsgClearSignatureQuestion {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgClearSignatureQuestion;
            }
        }
        
        public string MsgClearSignatures {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgClearSignatures;
            }
        }
        
        public string MsgComplete {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgComplete;
            }
        }
        
        public string MsgContentsDiameter {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgContentsDiameter;
            }
        }
        
        public string MsgDocumentContainsCertificates {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgDocumentContainsCertificates;
            }
        }
        
        public string MsgErrorSettingDefaultViewer {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgErrorSettingDefaultViewer;
            }
        }
        
        /// <summary>
        /// The MsgFTP entries start here; each reads a fixed member, and the class keeps no
        /// connection state or progress value, so it only supplies text and never tracks any
        /// transfer.
        /// </summary>
        public string MsgFTPChangingDir {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPChangingDir;
            }
        }
        
        public string MsgFTPChangingDirToHome {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPChangingDirToHome;
            }
        }
        
        public string MsgFTPConnected {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPConnected;
            }
        }
        
        public string MsgFTPDeletingDir {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPDeletingDir;
            }
        }
        
        public string MsgFTPDeletingFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPDeletingFile;
            }
        }
        
        public string MsgFTPDownloadFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPDownloadFile;
            }
        }
        
        public string MsgFTPDownloadingFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPDownloadingFile;
            }
        }
        
        public string MsgFTPFileTransferProgress {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPFileTransferProgress;
            }
        }
        
        public string MsgFTPGettingCurrentDir {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPGettingCurrentDir;
            }
        }
        
        public string MsgFTPGettingDetailFileList {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPGettingDetailFileList;
            }
        }
        
        public string MsgFTPGettingFileList {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPGettingFileList;
            }
        }
        
        public string MsgFTPGettingHelp {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPGettingHelp;
            }
        }
        
        public string MsgFTPNewDir {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPNewDir;
            }
        }
        
        public string MsgFTPOpeningFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPOpeningFile;
            }
        }
        
        /// <summary>
        /// The trailing C makes this a separate member from MsgFTPOpeningFile, not a variant
        /// produced at run time, so each can be edited on its own.
        /// </summary>
        public string MsgFTPOpeningFileC {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPOpeningFileC;
            }
        }
        
        public string MsgFTPRenamingFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPRenamingFile;
            }
        }
        
        public string MsgFTPUploadingFile {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPUploadingFile;
            }
        }
        
        /// <summary>
        /// As with the opening pair, MsgFTPUploadingFileC and MsgFTPUploadingFile are looked up
        /// independently.
        /// </summary>
        public string MsgFTPUploadingFileC {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgFTPUploadingFileC;
            }
        }
        
        public string MsgIsReadOnly {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgIsReadOnly;
            }
        }
        
        public string MsgNoVersion {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgNoVersion;
            }
        }
        
        public string MsgPageInDoc {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPageInDoc;
            }
        }
        
        public string MsgPDFIsEncrypted {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPDFIsEncrypted;
            }
        }
        
        public string MsgPerimeter {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPerimeter;
            }
        }
        
        public string MsgPleaseCompleteOperationBeforeProceeding {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPleaseCompleteOperationBeforeProceeding;
            }
        }
        
        /// <summary>
        /// The plotting entries MsgPlotProgress, MsgPlotting, MsgPlottingColon and
        /// MsgProgressPlottingRange each map to their own resource member; any counts or ranges
        /// shown alongside them are supplied by callers, since these getters take no arguments.
        /// </summary>
        public string MsgPlotProgress {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPlotProgress;
            }
        }
        
        public string MsgPlotting {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPlotting;
            }
        }
        
        public string MsgPlottingColon {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPlottingColon;
            }
        }
        
        public string MsgPluginLoadText {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgPluginLoadText;
            }
        }
        
        /// <summary>
        /// The process entries are plain lookups; which state message is shown is chosen entirely
        /// by the calling code.
        /// </summary>
        public string MsgProcessNotResponding {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgProcessNotResponding;
            }
        }
        
        public string MsgProcessNotRunning {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgProcessNotRunning;
            }
        }
        
        public string MsgProcessResponding {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgProcessResponding;
            }
        }
        
        /// <summary>
        /// The property keeps the resource member's identifier as it stands, because the getter
        /// refers to it by that exact name.
        /// </summary>
        public string MsgProcessTermunated {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgProcessTermunated;
            }
        }
        
        public string MsgProgressPlottingRange {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgProgressPlottingRange;
            }
        }
        
        public string MsgReinstallPrinter {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgReinstallPrinter;
            }
        }
        
        public string MsgResetDefaults {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgResetDefaults;
            }
        }
        
        public string MsgSelectBBPC3Files {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectBBPC3Files;
            }
        }
        
        /// <summary>
        /// The MsgSelectFolder entries are separate members for each area, so changing the text for
        /// one area leaves the others unchanged.
        /// </summary>
        public string MsgSelectFolderEmail {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectFolderEmail;
            }
        }
        
        public string MsgSelectFolderFTP {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectFolderFTP;
            }
        }
        
        public string MsgSelectFolderNetConfig {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectFolderNetConfig;
            }
        }
        
        public string MsgSelectFolderPageSetup {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectFolderPageSetup;
            }
        }
        
        public string MsgSelectFolderPrinterPageSize {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectFolderPrinterPageSize;
            }
        }
        
        public string MsgSelectFolderStamps {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSelectFolderStamps;
            }
        }
        
        /// <summary>
        /// The MsgStr entries keep their resource identifiers exactly, including this one, since a
        /// property whose name differed would no longer match the member it reads.
        /// </summary>
        public string MsgStrAcrtiveMarkupLayer {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrAcrtiveMarkupLayer;
            }
        }
        
        public string MsgStrCannotRebuildLegend {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrCannotRebuildLegend;
            }
        }
        
        public string MsgStrCertificateIndicator {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrCertificateIndicator;
            }
        }
        
        public string MsgStrLayerIndicator {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrLayerIndicator;
            }
        }
        
        public string MsgStrOCRModuleUserCanceled {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrOCRModuleUserCanceled;
            }
        }
        
        public string MsgStrPDFAIndicator {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrPDFAIndicator;
            }
        }
        
        public string MsgStrPDFAUnlockMessage {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrPDFAUnlockMessage;
            }
        }
        
        public string MsgStrPleaseEnterPasswordDigitalID {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrPleaseEnterPasswordDigitalID;
            }
        }
        
        public string MsgStrRebuildingLegend {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrRebuildingLegend;
            }
        }
        
        public string MsgStrSignatureIndicator {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrSignatureIndicator;
            }
        }
        
        public string MsgStrUntitledViewportQuestion {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrUntitledViewportQuestion;
            }
        }
        
        public string MsgStrXFAIndicator {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgStrXFAIndicator;
            }
        }
        
        /// <summary>
        /// The underscores are part of the identifier on both sides, so this property reads the
        /// resource member with the same underscored name, not MsgSubjectSetBy.
        /// </summary>
        public string MsgSubject_SetBy_ {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubject_SetBy_;
            }
        }
        
        /// <summary>
        /// The MsgSubject entries run from here through MsgSubjectTypewriter, each a direct read of
        /// its own member with no shared prefix handling.
        /// </summary>
        public string MsgSubjectCount {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectCount;
            }
        }
        
        public string MsgSubjectDiameterMeasurement {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectDiameterMeasurement;
            }
        }
        
        public string MsgSubjectInsertedText {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectInsertedText;
            }
        }
        
        public string MsgSubjectLengthMeasurement {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectLengthMeasurement;
            }
        }
        
        public string MsgSubjectMeasureAngle {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectMeasureAngle;
            }
        }
        
        public string MsgSubjectMeasureRadius {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectMeasureRadius;
            }
        }
        
        public string MsgSubjectPolyline {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectPolyline;
            }
        }
        
        public string MsgSubjectRe {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectRe;
            }
        }
        
        public string MsgSubjectRedact {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectRedact;
            }
        }
        
        public string MsgSubjectReplacementText {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectReplacementText;
            }
        }
        
        public string MsgSubjectSetTo {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectSetTo;
            }
        }
        
        public string MsgSubjectTypewriter {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgSubjectTypewriter;
            }
        }
        
        /// <summary>
        /// The name is used as it stands; the getter takes no parameters, so whatever the text
        /// expects to be filled in is the caller's responsibility.
        /// </summary>
        public string MsgTimeout2MsgParam {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgTimeout2MsgParam;
            }
        }
        
        public string MsgUnregisteredLogPart {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgUnregisteredLogPart;
            }
        }
        
        public string MsgWebLink {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.MsgWebLink;
            }
        }
        
        /// <summary>
        /// The short name NA is still a full lookup of the member with that exact name, not a
        /// constant defined in this class.
        /// </summary>
        public string NA {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.NA;
            }
        }
        
        public string NewTemplateName {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.NewTemplateName;
            }
        }
        
        public string NoneFilters {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.NoneFilters;
            }
        }
        
        public string NumberOfEmployees {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.NumberOfEmployees;
            }
        }
        
        /// <summary>
        /// NumberRangeFormat and NumberRangeFormatPlus read two separate members; this class
        /// applies neither to any numbers, it only returns their text.
        /// </summary>
        public string NumberRangeFormat {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.NumberRangeFormat;
            }
        }
        
        public string NumberRangeFormatPlus {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.NumberRangeFormatPlus;
            }
        }
        
        public string OfficeSupportSlashAdministration {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.OfficeSupportSlashAdministration;
            }
        }
        
        public string OilGasAndChemical {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.OilGasAndChemical;
            }
        }
        
        public string Other {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Other;
            }
        }
        
        public string Owner {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Owner;
            }
        }
        
        /// <summary>
        /// This upper-case entry sits among mixed-case names because each property copies its
        /// resource member's name, and the members are listed in this class in the same order.
        /// </summary>
        public string PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE;
            }
        }
        
        public string PageSetupManMsgEnterName {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PageSetupManMsgEnterName;
            }
        }
        
        public string PageSetupMsgReadOnly {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PageSetupMsgReadOnly;
            }
        }
        
        /// <summary>
        /// The Paper entries are independent lookups, so adding a paper name requires a matching
        /// resource member first.
        /// </summary>
        public string Paper35mmSlide {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Paper35mmSlide;
            }
        }
        
        public string PaperBanner {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PaperBanner;
            }
        }
        
        public string PaperOverheadSlide {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PaperOverheadSlide;
            }
        }
        
        /// <summary>
        /// This is the only property here starting with a lower-case letter, matching its resource
        /// member; because C# is case-sensitive, PaperSizeDescription would not refer to the same
        /// member.
        /// </summary>
        public string paperSizeDescription {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.paperSizeDescription;
            }
        }
        
        public string PaperStatement {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PaperStatement;
            }
        }
        
        /// <summary>
        /// PdfPermissionsError and the PDFPrintSetupType entries below differ in the case of their
        /// prefix, and each keeps its resource member's exact case.
        /// </summary>
        public string PdfPermissionsError {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PdfPermissionsError;
            }
        }
        
        /// <summary>
        /// The PDFPrintSetupType entries run from here to the end of the class; they only return
        /// text, and mapping that text to any print setting is done elsewhere.
        /// </summary>
        public string PDFPrintSetupTypeCustomScale {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeCustomScale;
            }
        }
        
        public string PDFPrintSetupTypeFitToMargins {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeFitToMargins;
            }
        }
        
        public string PDFPrintSetupTypeFitToPaper {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeFitToPaper;
            }
        }
        
        public string PDFPrintSetupTypeMultiplePagesPerSheet {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeMultiplePagesPerSheet;
            }
        }
        
        /// <summary>
        /// PDFPrintSetupTypeShrinkLargeImages and the Margins entry that follows are separate
        /// members, so each can be translated independently.
        /// </summary>
        public string PDFPrintSetupTypeShrinkLargeImages {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeShrinkLargeImages;
            }
        }
        
        /// <summary>
        /// Being the last property before the class closes, this entry is followed by the restore
        /// directive, which re-enables warning 1591 for any code after this file's declarations.
        /// </summary>
        public string PDFPrintSetupTypeShrinkLargeImagesMargins {
            get {
                return Mirilix.Core.Localization.Properties.Translated.Resources.PDFPrintSetupTypeShrinkLargeImagesMargins;
            }
        }
    }
}

#pragma warning restore 1591
