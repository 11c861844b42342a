/*
 * Exposes localized text as static read-only string properties, each of which looks up one fixed
 * resource key through the shared ResourceManager member, using the shared resourceCulture value,
 * every time it is read. A caller reads a property, the getter passes its key literal and the
 * culture to GetString, and the result comes back unchanged. That result is the entry for the
 * requested culture, the nearest parent culture that has it, or null when no culture in the chain
 * has the key. No getter caches or changes anything, so a new resourceCulture value shows up on
 * the very next read. The only call-order need is that ResourceManager can be used before any
 * property is first read.
 */
using System.Resources;
using System.Text;

namespace Mirilix.Core.Localization.Properties.Translated {
    public partial class Resources {

        /// <summary>
        /// Each property pairs with a string literal that must match a resource entry name exactly.
        /// A refactoring tool that renames the property leaves the literal alone, which is
        /// harmless. Editing the literal without renaming the entry makes GetString return null for
        /// that property instead of throwing.
        /// </summary>
        public static string MSG_ERR_CANCEL_BLUEPRINT_ORDER {
            get {
                // Worked example, assuming resourceCulture is fr-CA. GetString tries the fr-CA
                // resources, then fr, then the neutral resources, and returns the first match for
                // this key. If none has the key, the result is null. If resourceCulture is null,
                // the lookup starts from the thread's current UI culture instead.
                return ResourceManager.GetString("MSG_ERR_CANCEL_BLUEPRINT_ORDER", resourceCulture);
            }
        }

        /// <summary>
        /// The lookup runs again on every read. ResourceManager keeps resource sets it has already
        /// loaded, so repeated reads cost a dictionary search rather than a reload, but callers in
        /// tight loops can still keep the value in a local.
        /// </summary>
        public static string MSG_ERR_COULD_NOT_SAVE_MODEL {
            get {
                return ResourceManager.GetString("MSG_ERR_COULD_NOT_SAVE_MODEL", resourceCulture);
            }
        }

        /// <summary>
        /// Keys that share a prefix, such as the two DIGSIG entries, are unrelated to GetString. It
        /// matches the whole name only, so one entry never stands in for another with a similar
        /// name.
        /// </summary>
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

        /// <summary>
        /// Adding a message to this group takes both a new getter like this one and an entry in the
        /// neutral resources. Without the neutral entry, every culture that lacks its own
        /// translation returns null.
        /// </summary>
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

        /// <summary>
        /// Each getter returns the raw stored text with nothing added to it. Any file name, folder
        /// or exception detail shown next to this message has to be joined on by the caller.
        /// </summary>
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

        /// <summary>
        /// This key is a leading part of the next key, the one ending in _FAILED. Exact-name
        /// matching keeps the two apart, so reading one never returns the other's text.
        /// </summary>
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

        /// <summary>
        /// Having no setter means callers cannot replace a message at runtime through this class.
        /// The only ways to change the text are the resource entries themselves or the culture the
        /// lookup uses.
        /// </summary>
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

        /// <summary>
        /// The MSG_ERR_FTP_ getters that follow all use the same culture value at the moment they
        /// are read. A dialog that reads several of them in a row gets text in one language, unless
        /// the culture changes between reads.
        /// </summary>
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

        /// <summary>
        /// The two UNIQUE_ keys here and below are separate entries. Translating one leaves the
        /// other at its neutral-culture text until it is translated too.
        /// </summary>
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

        /// <summary>
        /// The literal must stay spelled exactly as the resource entry name, letter for letter.
        /// Correcting the spelling in only the property, only the literal or only the entry makes
        /// the lookup miss and return null.
        /// </summary>
        public static string MSG_ERR_INAVLID_SOLDAZA_FILE {
            get {
                return ResourceManager.GetString("MSG_ERR_INAVLID_SOLDAZA_FILE", resourceCulture);
            }
        }

        /// <summary>
        /// The MGSPS keys, like every other, are looked up as opaque names. Nothing in these
        /// getters reads or depends on the parts of a key name.
        /// </summary>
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

        /// <summary>
        /// A missing translation for this or any other key does not raise an error at the call
        /// site. The fallback chain quietly supplies neutral-culture text, so untranslated entries
        /// show only when the screen is looked at in that language.
        /// </summary>
        public static string MSG_ERR_NO_LOG {
            get {
                return ResourceManager.GetString("MSG_ERR_NO_LOG", resourceCulture);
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

        /// <summary>
        /// MSG_ERR_PROTECTED_DOCUMENT, MSG_ERR_PROTECTED_DOCUMENT1 and the later
        /// MSG_WARN_PROTECTED_DOCUMENT are three independent keys. A digit suffix or a different
        /// prefix gives no fallback from one to another.
        /// </summary>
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

        /// <summary>
        /// This key uses SMPT while the next one uses SMTP, and each literal must go on matching
        /// its own resource entry exactly as written.
        /// </summary>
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

        /// <summary>
        /// MSG_ERR_UNKNOWN_ERROR and the numbered keys 1 to 5 make six separate entries. When, say,
        /// MSG_ERR_UNKNOWN_ERROR3 is missing in every culture, its getter returns null rather than
        /// falling back to the unnumbered entry.
        /// </summary>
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

        /// <summary>
        /// The INFO_ key and the ERR_ key for the blueprint order differ only in the middle of the
        /// name. They are separate entries, and choosing which one to show is left entirely to the
        /// caller.
        /// </summary>
        public static string MSG_INFO_CANCEL_BLUEPRINT_ORDER {
            get {
                return ResourceManager.GetString("MSG_INFO_CANCEL_BLUEPRINT_ORDER", resourceCulture);
            }
        }

        /// <summary>
        /// The MSG_WARN_ getters work exactly like the MSG_ERR_ ones. The prefix only sorts the
        /// names, and ResourceManager gives it no meaning.
        /// </summary>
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

        /// <summary>
        /// MSG_WARN_RESET_READER_SETTINGS and MSG_WARN_RESET_SETTINGS are separate lookups.
        /// Changing one entry's text does not change the other.
        /// </summary>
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

        /// <summary>
        /// The MsgBtn getters, Abort, Ignore, Retry and Yes, return null when their key is missing
        /// in every culture. Code that puts these values straight onto buttons gets no text from
        /// them in that case.
        /// </summary>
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

        public static string MsgBtnYes {
            get {
                return ResourceManager.GetString("MsgBtnYes", resourceCulture);
            }
        }

        /// <summary>
        /// From here on, the keys use mixed-case Msg names rather than upper-case MSG_ names.
        /// ResourceManager's default lookup is case-sensitive, so each literal's letter case must
        /// match its entry exactly.
        /// </summary>
        public static string MsgChangeLayerState {
            get {
                return ResourceManager.GetString("MsgChangeLayerState", resourceCulture);
            }
        }

        /// <summary>
        /// MsgClearSignatureQuestion and MsgClearSignatures are two entries. The property names
        /// suggest a pairing, but nothing here links them, and any pairing lies in caller code.
        /// </summary>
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

        public static string MsgContentsDiameter {
            get {
                return ResourceManager.GetString("MsgContentsDiameter", resourceCulture);
            }
        }

        public static string MsgDocumentContainsCertificates {
            get {
                return ResourceManager.GetString("MsgDocumentContainsCertificates", resourceCulture);
            }
        }

        public static string MsgErrorSettingContextMenuHandler {
            get {
                return ResourceManager.GetString("MsgErrorSettingContextMenuHandler", resourceCulture);
            }
        }

        public static string MsgErrorSettingDefaultViewer {
            get {
                return ResourceManager.GetString("MsgErrorSettingDefaultViewer", resourceCulture);
            }
        }

        /// <summary>
        /// The MsgFTP getters each return one fixed text per culture. Any directory or file name
        /// shown in such a status line comes from the caller, because none of these getters takes a
        /// parameter.
        /// </summary>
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

        /// <summary>
        /// Any progress figures have to be formatted into this text by the caller. The getter does
        /// no String.Format of its own, so the caller's arguments must match whatever placeholders
        /// the stored entry holds.
        /// </summary>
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

        /// <summary>
        /// MsgFTPOpeningFileC, like MsgFTPUploadingFileC below, is a key of its own, separate from
        /// the name without the trailing C. Removing either entry breaks only its own getter.
        /// </summary>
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

        public static string MsgIsReadOnly {
            get {
                return ResourceManager.GetString("MsgIsReadOnly", resourceCulture);
            }
        }

        /// <summary>
        /// Because the text is looked up on each read rather than stored when the type loads,
        /// reading this or any property early during startup still gets the culture in effect at
        /// that moment.
        /// </summary>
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

        /// <summary>
        /// MsgPlotProgress, MsgPlotting, MsgPlottingColon and MsgProgressPlottingRange are four
        /// distinct keys. The code adds no punctuation or spacing to any returned text, so any
        /// difference between them lies wholly in the resource entries.
        /// </summary>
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

        /// <summary>
        /// The three MsgProcess getters here, and MsgProcessTermunated after them, are plain
        /// lookups. Choosing among them by process state is left to the caller.
        /// </summary>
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

        /// <summary>
        /// The spelling in this key must match the resource entry name exactly. Correcting it on
        /// only one side makes GetString return null.
        /// </summary>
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

        public static string MsgResetDefaults {
            get {
                return ResourceManager.GetString("MsgResetDefaults", resourceCulture);
            }
        }

        /// <summary>
        /// The key text is used just as written. Its letters and digits are part of the entry name
        /// and are not read or parsed by this getter.
        /// </summary>
        public static string MsgSelectBBPC3Files {
            get {
                return ResourceManager.GetString("MsgSelectBBPC3Files", resourceCulture);
            }
        }

        /// <summary>
        /// The MsgSelectFolder getters form a group only by name. Each reads its own entry, and
        /// translators can fill or leave any one of them without affecting the others.
        /// </summary>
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

        /// <summary>
        /// The literal keeps the property's exact spelling, and lookup succeeds only while the
        /// resource entry uses that same spelling.
        /// </summary>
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

        /// <summary>
        /// The Indicator keys here, and for layer, PDFA, signature and XFA below, are read one at a
        /// time. A caller that builds a combined status line from several of them gets each in the
        /// same culture only if the culture is not changed between reads.
        /// </summary>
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

        /// <summary>
        /// The getter carries no logic to unlock, check or gate anything. It only supplies the
        /// stored text for whatever caller decides to show it.
        /// </summary>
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

        /// <summary>
        /// The underscores inside and at the end of MsgSubject_SetBy_ are part of the key. The
        /// literal must keep them to match the resource entry.
        /// </summary>
        public static string MsgSubject_SetBy_ {
            get {
                return ResourceManager.GetString("MsgSubject_SetBy_", resourceCulture);
            }
        }

        /// <summary>
        /// The MsgSubject getters each return the stored text alone. Any subject built from one of
        /// these plus values such as a count or a length is put together by the caller.
        /// </summary>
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

        /// <summary>
        /// MsgSubjectRe and MsgSubjectRedact begin with the same letters but are separate
        /// exact-name lookups. Neither one returns the other's entry.
        /// </summary>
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

        /// <summary>
        /// The name hints at two parameters, but the getter applies none. The caller must format
        /// the text with arguments that fit the placeholders in the stored entry, or String.Format
        /// throws a FormatException.
        /// </summary>
        public static string MsgTimeout2MsgParam {
            get {
                return ResourceManager.GetString("MsgTimeout2MsgParam", resourceCulture);
            }
        }

        public static string MsgUnregisteredLogPart {
            get {
                return ResourceManager.GetString("MsgUnregisteredLogPart", resourceCulture);
            }
        }

        /// <summary>
        /// This is only the stored text for the current culture. Nothing in the getter checks,
        /// opens or builds anything from that text.
        /// </summary>
        public static string MsgWebLink {
            get {
                return ResourceManager.GetString("MsgWebLink", resourceCulture);
            }
        }

        /// <summary>
        /// A short key like NA is still matched as a whole and case-sensitively, so an entry named
        /// na or N/A would not satisfy this lookup.
        /// </summary>
        public static string NA {
            get {
                return ResourceManager.GetString("NA", resourceCulture);
            }
        }

        /// <summary>
        /// The keys from here to the end mostly have no Msg or MSG_ prefix. ResourceManager treats
        /// all names alike, so prefixes matter only to how people read the resource file.
        /// </summary>
        public static string NewTemplateName {
            get {
                return ResourceManager.GetString("NewTemplateName", resourceCulture);
            }
        }

        public static string NoneFilters {
            get {
                return ResourceManager.GetString("NoneFilters", resourceCulture);
            }
        }

        public static string NumberOfEmployees {
            get {
                return ResourceManager.GetString("NumberOfEmployees", resourceCulture);
            }
        }

        /// <summary>
        /// NumberRangeFormat and NumberRangeFormatPlus are returned as stored. Putting the numbers
        /// into them is the caller's job.
        /// </summary>
        public static string NumberRangeFormat {
            get {
                return ResourceManager.GetString("NumberRangeFormat", resourceCulture);
            }
        }

        public static string NumberRangeFormatPlus {
            get {
                return ResourceManager.GetString("NumberRangeFormatPlus", resourceCulture);
            }
        }

        public static string OfficeSupportSlashAdministration {
            get {
                return ResourceManager.GetString("OfficeSupportSlashAdministration", resourceCulture);
            }
        }

        public static string OilGasAndChemical {
            get {
                return ResourceManager.GetString("OilGasAndChemical", resourceCulture);
            }
        }

        public static string Other {
            get {
                return ResourceManager.GetString("Other", resourceCulture);
            }
        }

        public static string Owner {
            get {
                return ResourceManager.GetString("Owner", resourceCulture);
            }
        }

        /// <summary>
        /// This key returns to the upper-case, underscore-separated style, which the case-sensitive
        /// lookup must match exactly, as with the MSG_ keys.
        /// </summary>
        public static string PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE {
            get {
                return ResourceManager.GetString("PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE", resourceCulture);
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

        /// <summary>
        /// The Paper getters here and below supply display text only. Nothing in them links a label
        /// to any page dimensions, so sizes have to come from elsewhere.
        /// </summary>
        public static string Paper35mmSlide {
            get {
                return ResourceManager.GetString("Paper35mmSlide", resourceCulture);
            }
        }

        public static string PaperBanner {
            get {
                return ResourceManager.GetString("PaperBanner", resourceCulture);
            }
        }

        public static string PaperOverheadSlide {
            get {
                return ResourceManager.GetString("PaperOverheadSlide", resourceCulture);
            }
        }

        /// <summary>
        /// This key starts with a lower-case letter. Under the default case-sensitive lookup, an
        /// entry named PaperSizeDescription would not be found and the getter would return null.
        /// </summary>
        public static string paperSizeDescription {
            get {
                return ResourceManager.GetString("paperSizeDescription", resourceCulture);
            }
        }

        public static string PaperStatement {
            get {
                return ResourceManager.GetString("PaperStatement", resourceCulture);
            }
        }

        public static string PdfPermissionsError {
            get {
                return ResourceManager.GetString("PdfPermissionsError", resourceCulture);
            }
        }

        /// <summary>
        /// The eight PDFPrintSetupType getters are looked up one by one and carry no order or
        /// numbering. Any list or mapping to print options that a caller builds comes only from
        /// that caller.
        /// </summary>
        public static string PDFPrintSetupTypeCustomScale {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeCustomScale", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeFitToMargins {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeFitToMargins", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeFitToPaper {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeFitToPaper", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeMultiplePagesPerSheet {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeMultiplePagesPerSheet", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeShrinkLargeImages {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeShrinkLargeImages", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeShrinkLargeImagesMargins {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeShrinkLargeImagesMargins", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeTileAllPages {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeTileAllPages", resourceCulture);
            }
        }

        public static string PDFPrintSetupTypeTileLargePages {
            get {
                return ResourceManager.GetString("PDFPrintSetupTypeTileLargePages", resourceCulture);
            }
        }

        /// <summary>
        /// The five Pending getters return null if their entry is missing in every culture. Callers
        /// that put one into a string by concatenation get an empty piece, while calling members on
        /// the null result throws.
        /// </summary>
        public static string Pending3DViewMessage {
            get {
                return ResourceManager.GetString("Pending3DViewMessage", resourceCulture);
            }
        }

        public static string PendingAlertMessage {
            get {
                return ResourceManager.GetString("PendingAlertMessage", resourceCulture);
            }
        }

        public static string PendingDocumentAddMessage {
            get {
                return ResourceManager.GetString("PendingDocumentAddMessage", resourceCulture);
            }
        }

        public static string PendingDocumentDeletionMessage {
            get {
                return ResourceManager.GetString("PendingDocumentDeletionMessage", resourceCulture);
            }
        }

        public static string PendingSequenceMessage {
            get {
                return ResourceManager.GetString("PendingSequenceMessage", resourceCulture);
            }
        }

        /// <summary>
        /// PleaseUpgrade and its variants are independent entries. Showing a feature-specific one
        /// falls back to the general one only if a caller codes that choice itself.
        /// </summary>
        public static string PleaseUpgrade {
            get {
                return ResourceManager.GetString("PleaseUpgrade", resourceCulture);
            }
        }

        public static string PleaseUpgradeAccessFeature {
            get {
                return ResourceManager.GetString("PleaseUpgradeAccessFeature", resourceCulture);
            }
        }

        public static string PleaseUpgradeFileType {
            get {
                return ResourceManager.GetString("PleaseUpgradeFileType", resourceCulture);
            }
        }

        public static string PleaseUpgradeScriptEditor {
            get {
                return ResourceManager.GetString("PleaseUpgradeScriptEditor", resourceCulture);
            }
        }

        public static string PleaseUpgradeStapler {
            get {
                return ResourceManager.GetString("PleaseUpgradeStapler", resourceCulture);
            }
        }

        /// <summary>
        /// Both Toolchest keys end in Format, yet the getter returns unformatted text, so supplying
        /// any arguments the entry needs is up to the caller.
        /// </summary>
        public static string PleaseUpgradeToolchestColorsFormat {
            get {
                return ResourceManager.GetString("PleaseUpgradeToolchestColorsFormat", resourceCulture);
            }
        }

        public static string PleaseUpgradeToolchestFormat {
            get {
                return ResourceManager.GetString("PleaseUpgradeToolchestFormat", resourceCulture);
            }
        }

        /// <summary>
        /// plotStyleCaption and plotStyleDescription, like paperSizeDescription, depend on exact
        /// lower-case first letters to match their entries.
        /// </summary>
        public static string plotStyleCaption {
            get {
                return ResourceManager.GetString("plotStyleCaption", resourceCulture);
            }
        }

        public static string plotStyleDescription {
            get {
                return ResourceManager.GetString("plotStyleDescription", resourceCulture);
            }
        }

        public static string PostProcessing {
            get {
                return ResourceManager.GetString("PostProcessing", resourceCulture);
            }
        }

        /// <summary>
        /// The literal must stay spelled exactly like the entry name. Joining this text to another
        /// error message is left entirely to the caller.
        /// </summary>
        public static string PrependErrorMessge {
            get {
                return ResourceManager.GetString("PrependErrorMessge", resourceCulture);
            }
        }

        public static string ProcessCopyingFiles {
            get {
                return ResourceManager.GetString("ProcessCopyingFiles", resourceCulture);
            }
        }

        /// <summary>
        /// Product or package names shown in the interface come from these entries per culture.
        /// Changing them needs no code change, only resource edits.
        /// </summary>
        public static string ProductNameLongStudioProjects {
            get {
                return ResourceManager.GetString("ProductNameLongStudioProjects", resourceCulture);
            }
        }

        public static string ProductPackages {
            get {
                return ResourceManager.GetString("ProductPackages", resourceCulture);
            }
        }

        /// <summary>
        /// ProgressCopyAll, ProgressCopyFiles and ProgressCopyPC3Files are separate entries. The
        /// caller picks one, and any counts or file names are added to the text afterwards.
        /// </summary>
        public static string ProgressCopyAll {
            get {
                return ResourceManager.GetString("ProgressCopyAll", resourceCulture);
            }
        }

        public static string ProgressCopyFiles {
            get {
                return ResourceManager.GetString("ProgressCopyFiles", resourceCulture);
            }
        }

        public static string ProgressCopyPC3Files {
            get {
                return ResourceManager.GetString("ProgressCopyPC3Files", resourceCulture);
            }
        }

        /// <summary>
        /// A new property added after this one needs the same three parts to behave like the rest:
        /// a static string getter, a key literal that matches its entry exactly, and the shared
        /// resourceCulture argument.
        /// </summary>
        public static string ProgressDonePlotting {
            get {
                return ResourceManager.GetString("ProgressDonePlotting", resourceCulture);
            }
        }
    }
}
