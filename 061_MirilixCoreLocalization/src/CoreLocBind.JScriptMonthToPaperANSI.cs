/*
 * Exposes localized strings as read-only instance properties of CoreLocBind, each getter
 * forwarding to the static member of the same name on Resources from the Properties namespace.
 * Nothing is stored or transformed here: every read goes back to Resources, so whatever that
 * member returns at the moment of the call reaches the caller unchanged. The properties keep no
 * state of their own and do not depend on one another, so they can be read in any order and
 * through any instance with the same result.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
/// <summary>
/// Lists all resources that are to be localized
/// </summary>
public partial class CoreLocBind
{
    /// <summary>
    /// Every property copies its Resources member name exactly, character for character, and
    /// returns only that member. A rename therefore has to be made on both sides, and a key dropped
    /// from Resources makes the matching getter fail to compile, which gives a build-time check
    /// that each key here still exists.
    /// </summary>
    public string JScript_IDS_MONTH_INFO { get { return Resources.JScript_IDS_MONTH_INFO; } }
    public string JScript_IDS_PM { get { return Resources.JScript_IDS_PM; } }
    public string JScript_IDS_STARTUP_CONSOLE_MSG { get { return Resources.JScript_IDS_STARTUP_CONSOLE_MSG; } }
    /// <summary>
    /// The getter is re-evaluated on each access and no value is cached. If Resources yields a
    /// different string later, for example because it depends on something outside this class, the
    /// next read reflects it without any refresh step here.
    /// </summary>
    public string LicensingAndRegistrationSupportEmail { get { return Resources.LicensingAndRegistrationSupportEmail; } }
    public string MailToSuggestions { get { return Resources.MailToSuggestions; } }
    public string MailToSupport { get { return Resources.MailToSupport; } }
    /// <summary>
    /// These are get-only, so assigning to one is a compile error, and anything binding to them can
    /// only read. A string cannot be changed through this class. Any change has to be made where
    /// Resources gets its values.
    /// </summary>
    public string MenuBatch { get { return Resources.MenuBatch; } }
    public string MenuChangeSettings { get { return Resources.MenuChangeSettings; } }
    public string MenuCreatePDF { get { return Resources.MenuCreatePDF; } }
    public string MenuMoreOptions { get { return Resources.MenuMoreOptions; } }
    public string MenuSharePDF { get { return Resources.MenuSharePDF; } }
    public string MenuShowLog { get { return Resources.MenuShowLog; } }
    /// <summary>
    /// The entries are ordered case-insensitively, with underscore sorting before letters.
    /// MSG_ERR_ATTACH_INPUTS therefore follows MenuShowLog, because 'e' sorts before 's' once case
    /// is ignored. Keeping this order makes a new key easy to place and a duplicate easy to spot;
    /// the compiler itself does not depend on the order.
    /// </summary>
    public string MSG_BATCH_LOCKED_FILES { get { return Resources.MSG_BATCH_LOCKED_FILES; } }
    public string MSG_ERR_ATTACH_INPUTS { get { return Resources.MSG_ERR_ATTACH_INPUTS; } }
    public string MSG_ERR_BAD_ASPOSE_LICENSE { get { return Resources.MSG_ERR_BAD_ASPOSE_LICENSE; } }
    public string MSG_ERR_BATCH_DELETE_FILES { get { return Resources.MSG_ERR_BATCH_DELETE_FILES; } }
    public string MSG_ERR_BOOKMARK_NOFILENAME { get { return Resources.MSG_ERR_BOOKMARK_NOFILENAME; } }
    public string MSG_ERR_BOOKMARK_NOTITLE { get { return Resources.MSG_ERR_BOOKMARK_NOTITLE; } }
    public string MSG_ERR_BOOKMARK_NOURL { get { return Resources.MSG_ERR_BOOKMARK_NOURL; } }
    public string MSG_ERR_CANCEL_BLUEPRINT_ORDER { get { return Resources.MSG_ERR_CANCEL_BLUEPRINT_ORDER; } }
    public string MSG_ERR_COULD_NOT_SAVE_MODEL { get { return Resources.MSG_ERR_COULD_NOT_SAVE_MODEL; } }
    public string MSG_ERR_DIGSIG_EXISTS { get { return Resources.MSG_ERR_DIGSIG_EXISTS; } }
    public string MSG_ERR_DIGSIG_INPUTS { get { return Resources.MSG_ERR_DIGSIG_INPUTS; } }
    public string MSG_ERR_EMAIL_INVALID_FOLDER { get { return Resources.MSG_ERR_EMAIL_INVALID_FOLDER; } }
    public string MSG_ERR_EMAIL_NO_TEMPLATE_NAME { get { return Resources.MSG_ERR_EMAIL_NO_TEMPLATE_NAME; } }
    public string MSG_ERR_EMAIL_SAVE { get { return Resources.MSG_ERR_EMAIL_SAVE; } }
    public string MSG_ERR_EMAIL_TEMPLATE_EXISTS { get { return Resources.MSG_ERR_EMAIL_TEMPLATE_EXISTS; } }
    /// <summary>
    /// The value is returned as is, with no fallback. A null or empty string from Resources passes
    /// straight to the caller, so any default text has to be chosen by the code that reads the
    /// property.
    /// </summary>
    public string MSG_ERR_EMPTY_FILE { get { return Resources.MSG_ERR_EMPTY_FILE; } }
    public string MSG_ERR_FILE_ACCESS_ERROR { get { return Resources.MSG_ERR_FILE_ACCESS_ERROR; } }
    public string MSG_ERR_FILE_NOT_SAVED { get { return Resources.MSG_ERR_FILE_NOT_SAVED; } }
    public string MSG_ERR_FILENAME_INVALID { get { return Resources.MSG_ERR_FILENAME_INVALID; } }
    public string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY { get { return Resources.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY; } }
    public string MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED { get { return Resources.MSG_ERR_FOLDER_OPTIONS_CREATE_DIRECTORY_FAILED; } }
    public string MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED { get { return Resources.MSG_ERR_FOLDER_OPTIONS_DIRECTORY_NOT_ROOTED; } }
    public string MSG_ERR_FOLDER_OPTIONS_INVALID_PATH { get { return Resources.MSG_ERR_FOLDER_OPTIONS_INVALID_PATH; } }
    /// <summary>
    /// Any exception raised while Resources produces the value propagates unchanged through this
    /// getter, since there is no try or catch in the class.
    /// </summary>
    public string MSG_ERR_FTP_FAILED { get { return Resources.MSG_ERR_FTP_FAILED; } }
    public string MSG_ERR_FTP_INVALID_FOLDER { get { return Resources.MSG_ERR_FTP_INVALID_FOLDER; } }
    public string MSG_ERR_FTP_INVALID_PROJECT_INFO { get { return Resources.MSG_ERR_FTP_INVALID_PROJECT_INFO; } }
    public string MSG_ERR_FTP_INVALID_SERVER_INFO { get { return Resources.MSG_ERR_FTP_INVALID_SERVER_INFO; } }
    public string MSG_ERR_FTP_INVALID_XML_FILE { get { return Resources.MSG_ERR_FTP_INVALID_XML_FILE; } }
    public string MSG_ERR_FTP_INVALID_XML_FILENAME { get { return Resources.MSG_ERR_FTP_INVALID_XML_FILENAME; } }
    public string MSG_ERR_FTP_SAVE_PROJECT { get { return Resources.MSG_ERR_FTP_SAVE_PROJECT; } }
    public string MSG_ERR_FTP_UNIQUE_PROJECT_NAME { get { return Resources.MSG_ERR_FTP_UNIQUE_PROJECT_NAME; } }
    public string MSG_ERR_FTP_UNIQUE_SERVER_NAME { get { return Resources.MSG_ERR_FTP_UNIQUE_SERVER_NAME; } }
    public string MSG_ERR_INAVLID_SOLDAZA_FILE { get { return Resources.MSG_ERR_INAVLID_SOLDAZA_FILE; } }
    public string MSG_ERR_MGSPS_CONFIG_NOT_FOUND { get { return Resources.MSG_ERR_MGSPS_CONFIG_NOT_FOUND; } }
    public string MSG_ERR_MGSPS_INVALID_NAME { get { return Resources.MSG_ERR_MGSPS_INVALID_NAME; } }
    public string MSG_ERR_MGSPS_UNIQUE_NAME { get { return Resources.MSG_ERR_MGSPS_UNIQUE_NAME; } }
    public string MSG_ERR_MISSING_VIEWS { get { return Resources.MSG_ERR_MISSING_VIEWS; } }
    public string MSG_ERR_MODEL_PAGE_SETUP { get { return Resources.MSG_ERR_MODEL_PAGE_SETUP; } }
    public string MSG_ERR_NETWORK_FAILED { get { return Resources.MSG_ERR_NETWORK_FAILED; } }
    public string MSG_ERR_NO_LOG { get { return Resources.MSG_ERR_NO_LOG; } }
    public string MSG_ERR_NO_PS_FILES { get { return Resources.MSG_ERR_NO_PS_FILES; } }
    public string MSG_ERR_NO_SHEETS_AVAILABLE { get { return Resources.MSG_ERR_NO_SHEETS_AVAILABLE; } }
    public string MSG_ERR_NO_VIEWS_SHEETS_SELECTED { get { return Resources.MSG_ERR_NO_VIEWS_SHEETS_SELECTED; } }
    /// <summary>
    /// No formatting happens here. If a string carries placeholders, the caller must supply the
    /// arguments, and a mismatch surfaces at that call rather than in this class.
    /// </summary>
    public string MSG_ERR_NOTHING_TO_CONVERT { get { return Resources.MSG_ERR_NOTHING_TO_CONVERT; } }
    public string MSG_ERR_PASSWORD { get { return Resources.MSG_ERR_PASSWORD; } }
    public string MSG_ERR_PROTECTED_DOCUMENT { get { return Resources.MSG_ERR_PROTECTED_DOCUMENT; } }
    /// <summary>
    /// A trailing digit makes this a separate key with its own Resources member. Nothing in this
    /// class picks between MSG_ERR_PROTECTED_DOCUMENT and MSG_ERR_PROTECTED_DOCUMENT1; the caller
    /// names the one it wants.
    /// </summary>
    public string MSG_ERR_PROTECTED_DOCUMENT1 { get { return Resources.MSG_ERR_PROTECTED_DOCUMENT1; } }
    public string MSG_ERR_READER_NOT_INSTALLED { get { return Resources.MSG_ERR_READER_NOT_INSTALLED; } }
    public string MSG_ERR_READER_OPEN { get { return Resources.MSG_ERR_READER_OPEN; } }
    public string MSG_ERR_REVU_OPEN { get { return Resources.MSG_ERR_REVU_OPEN; } }
    public string MSG_ERR_SMPT_AUTHENTICATION { get { return Resources.MSG_ERR_SMPT_AUTHENTICATION; } }
    public string MSG_ERR_SMTP_SETTINGS { get { return Resources.MSG_ERR_SMTP_SETTINGS; } }
    public string MSG_ERR_TEXT_EDITING_MODE { get { return Resources.MSG_ERR_TEXT_EDITING_MODE; } }
    public string MSG_ERR_UNKNOWN_ERROR { get { return Resources.MSG_ERR_UNKNOWN_ERROR; } }
    /// <summary>
    /// UNKNOWN_ERROR through UNKNOWN_ERROR5 are six independent getters. Each returns only its own
    /// key, so adding a seventh variant means adding both a Resources member and a property here.
    /// </summary>
    public string MSG_ERR_UNKNOWN_ERROR1 { get { return Resources.MSG_ERR_UNKNOWN_ERROR1; } }
    public string MSG_ERR_UNKNOWN_ERROR2 { get { return Resources.MSG_ERR_UNKNOWN_ERROR2; } }
    public string MSG_ERR_UNKNOWN_ERROR3 { get { return Resources.MSG_ERR_UNKNOWN_ERROR3; } }
    public string MSG_ERR_UNKNOWN_ERROR4 { get { return Resources.MSG_ERR_UNKNOWN_ERROR4; } }
    public string MSG_ERR_UNKNOWN_ERROR5 { get { return Resources.MSG_ERR_UNKNOWN_ERROR5; } }
    /// <summary>
    /// The MSG_INFO_ and MSG_WARN_ entries follow the same pass-through rule as the MSG_ERR_ ones.
    /// The prefix only affects where a name sorts, not how the getter behaves.
    /// </summary>
    public string MSG_INFO_CANCEL_BLUEPRINT_ORDER { get { return Resources.MSG_INFO_CANCEL_BLUEPRINT_ORDER; } }
    public string MSG_WARN_BLOCKATTRIB { get { return Resources.MSG_WARN_BLOCKATTRIB; } }
    public string MSG_WARN_CUSTOM_PAGESIZE { get { return Resources.MSG_WARN_CUSTOM_PAGESIZE; } }
    public string MSG_WARN_NOT_PROCESS_ANNOTATIONS { get { return Resources.MSG_WARN_NOT_PROCESS_ANNOTATIONS; } }
    public string MSG_WARN_NOT_PROCESS_BOOKMARKS { get { return Resources.MSG_WARN_NOT_PROCESS_BOOKMARKS; } }
    public string MSG_WARN_PAGE_SETUP_NOT_APPLIED { get { return Resources.MSG_WARN_PAGE_SETUP_NOT_APPLIED; } }
    public string MSG_WARN_PROTECTED_DOCUMENT { get { return Resources.MSG_WARN_PROTECTED_DOCUMENT; } }
    public string MSG_WARN_RESET_READER_SETTINGS { get { return Resources.MSG_WARN_RESET_READER_SETTINGS; } }
    public string MSG_WARN_RESET_SETTINGS { get { return Resources.MSG_WARN_RESET_SETTINGS; } }
    /// <summary>
    /// In the sort, MsgBtnAbort comes after MSG_WARN_RESET_SETTINGS. Ignoring case, both start with
    /// msg, and the fourth character '_' (0x5F) sorts before 'b' (0x62), so every MSG_ key comes
    /// ahead of every Msg key without an underscore.
    /// </summary>
    public string MsgBtnAbort { get { return Resources.MsgBtnAbort; } }
    public string MsgBtnIgnore { get { return Resources.MsgBtnIgnore; } }
    public string MsgBtnRetry { get { return Resources.MsgBtnRetry; } }
    public string MsgChangeLayerState { get { return Resources.MsgChangeLayerState; } }
    public string MsgClearSignatureQuestion { get { return Resources.MsgClearSignatureQuestion; } }
    public string MsgClearSignatures { get { return Resources.MsgClearSignatures; } }
    public string MsgComplete { get { return Resources.MsgComplete; } }
    public string MsgContentsDiameter { get { return Resources.MsgContentsDiameter; } }
    public string MsgDisplayText3D { get { return Resources.MsgDisplayText3D; } }
    public string MsgDocumentContainsCertificates { get { return Resources.MsgDocumentContainsCertificates; } }
    public string MsgErrorSettingDefaultViewer { get { return Resources.MsgErrorSettingDefaultViewer; } }
    /// <summary>
    /// Removing a public property here breaks every caller that names it. References made by
    /// string, such as a binding path, are checked only at run time, so a search for the name is
    /// needed before deleting or renaming.
    /// </summary>
    public string MsgFTPChangingDir { get { return Resources.MsgFTPChangingDir; } }
    public string MsgFTPChangingDirToHome { get { return Resources.MsgFTPChangingDirToHome; } }
    public string MsgFTPConnected { get { return Resources.MsgFTPConnected; } }
    public string MsgFTPDeletingDir { get { return Resources.MsgFTPDeletingDir; } }
    public string MsgFTPDeletingFile { get { return Resources.MsgFTPDeletingFile; } }
    public string MsgFTPDownloadFile { get { return Resources.MsgFTPDownloadFile; } }
    public string MsgFTPDownloadingFile { get { return Resources.MsgFTPDownloadingFile; } }
    public string MsgFTPFileTransferProgress { get { return Resources.MsgFTPFileTransferProgress; } }
    public string MsgFTPGettingCurrentDir { get { return Resources.MsgFTPGettingCurrentDir; } }
    public string MsgFTPGettingDetailFileList { get { return Resources.MsgFTPGettingDetailFileList; } }
    public string MsgFTPGettingFileList { get { return Resources.MsgFTPGettingFileList; } }
    public string MsgFTPGettingHelp { get { return Resources.MsgFTPGettingHelp; } }
    public string MsgFTPNewDir { get { return Resources.MsgFTPNewDir; } }
    public string MsgFTPOpeningFile { get { return Resources.MsgFTPOpeningFile; } }
    /// <summary>
    /// A suffix letter makes a name distinct from its shorter neighbour, so MsgFTPOpeningFile and
    /// MsgFTPOpeningFileC each read their own Resources member. The shorter name sorts first
    /// because a prefix precedes any longer string that starts with it.
    /// </summary>
    public string MsgFTPOpeningFileC { get { return Resources.MsgFTPOpeningFileC; } }
    public string MsgFTPRenamingFile { get { return Resources.MsgFTPRenamingFile; } }
    public string MsgFTPUploadingFile { get { return Resources.MsgFTPUploadingFile; } }
    public string MsgFTPUploadingFileC { get { return Resources.MsgFTPUploadingFileC; } }
    /// <summary>
    /// The getters touch no instance fields, so reads from several threads share no state in this
    /// class. Whether concurrent reads are safe depends only on the Resources members being read.
    /// </summary>
    public string MsgInstallPrinterFailed { get { return Resources.MsgInstallPrinterFailed; } }
    public string MsgInstallPrinterSucceeded { get { return Resources.MsgInstallPrinterSucceeded; } }
    public string MsgIsReadOnly { get { return Resources.MsgIsReadOnly; } }
    public string MsgNoVersion { get { return Resources.MsgNoVersion; } }
    public string MsgPageInDoc { get { return Resources.MsgPageInDoc; } }
    public string MsgPDFIsEncrypted { get { return Resources.MsgPDFIsEncrypted; } }
    public string MsgPerimeter { get { return Resources.MsgPerimeter; } }
    public string MsgPleaseCompleteOperationBeforeProceeding { get { return Resources.MsgPleaseCompleteOperationBeforeProceeding; } }
    public string MsgPlotProgress { get { return Resources.MsgPlotProgress; } }
    public string MsgPlotting { get { return Resources.MsgPlotting; } }
    public string MsgPlottingColon { get { return Resources.MsgPlottingColon; } }
    public string MsgPluginLoadText { get { return Resources.MsgPluginLoadText; } }
    public string MsgProcessNotResponding { get { return Resources.MsgProcessNotResponding; } }
    public string MsgProcessNotRunning { get { return Resources.MsgProcessNotRunning; } }
    public string MsgProcessResponding { get { return Resources.MsgProcessResponding; } }
    public string MsgProcessTermunated { get { return Resources.MsgProcessTermunated; } }
    public string MsgProgressPlottingRange { get { return Resources.MsgProgressPlottingRange; } }
    public string MsgReinstallPrinter { get { return Resources.MsgReinstallPrinter; } }
    public string MsgReinstallPrinterFailed { get { return Resources.MsgReinstallPrinterFailed; } }
    public string MsgResetDefaults { get { return Resources.MsgResetDefaults; } }
    /// <summary>
    /// Separate instances of CoreLocBind return identical strings, since nothing here is per
    /// instance. The instance exists only to carry these members as instance properties.
    /// </summary>
    public string MsgSelectBBPC3Files { get { return Resources.MsgSelectBBPC3Files; } }
    public string MsgSelectFolderEmail { get { return Resources.MsgSelectFolderEmail; } }
    public string MsgSelectFolderFTP { get { return Resources.MsgSelectFolderFTP; } }
    public string MsgSelectFolderNetConfig { get { return Resources.MsgSelectFolderNetConfig; } }
    public string MsgSelectFolderPageSetup { get { return Resources.MsgSelectFolderPageSetup; } }
    public string MsgSelectFolderPrinterPageSize { get { return Resources.MsgSelectFolderPrinterPageSize; } }
    public string MsgSelectFolderStamps { get { return Resources.MsgSelectFolderStamps; } }
    /// <summary>
    /// Each name is used exactly as declared in Resources, so a lookup by name must use the same
    /// spelling and casing shown here.
    /// </summary>
    public string MsgStrAcrtiveMarkupLayer { get { return Resources.MsgStrAcrtiveMarkupLayer; } }
    public string MsgStrCannotRebuildLegend { get { return Resources.MsgStrCannotRebuildLegend; } }
    public string MsgStrCertificateIndicator { get { return Resources.MsgStrCertificateIndicator; } }
    public string MsgStrLayerIndicator { get { return Resources.MsgStrLayerIndicator; } }
    public string MsgStrOCRModuleUserCanceled { get { return Resources.MsgStrOCRModuleUserCanceled; } }
    public string MsgStrPDFAIndicator { get { return Resources.MsgStrPDFAIndicator; } }
    public string MsgStrPDFAUnlockMessage { get { return Resources.MsgStrPDFAUnlockMessage; } }
    public string MsgStrPleaseEnterPasswordDigitalID { get { return Resources.MsgStrPleaseEnterPasswordDigitalID; } }
    public string MsgStrRebuildingLegend { get { return Resources.MsgStrRebuildingLegend; } }
    public string MsgStrSignatureIndicator { get { return Resources.MsgStrSignatureIndicator; } }
    public string MsgStrUntitledViewportQuestion { get { return Resources.MsgStrUntitledViewportQuestion; } }
    public string MsgStrXFAIndicator { get { return Resources.MsgStrXFAIndicator; } }
    /// <summary>
    /// In MsgSubject_SetBy_ the underscores are part of the key. That is why it sorts before
    /// MsgSubjectCount: after msgsubject, '_' comes before 'c'.
    /// </summary>
    public string MsgSubject_SetBy_ { get { return Resources.MsgSubject_SetBy_; } }
    public string MsgSubjectCount { get { return Resources.MsgSubjectCount; } }
    public string MsgSubjectDiameterMeasurement { get { return Resources.MsgSubjectDiameterMeasurement; } }
    public string MsgSubjectInsertedText { get { return Resources.MsgSubjectInsertedText; } }
    public string MsgSubjectLengthMeasurement { get { return Resources.MsgSubjectLengthMeasurement; } }
    public string MsgSubjectMeasureAngle { get { return Resources.MsgSubjectMeasureAngle; } }
    public string MsgSubjectMeasureRadius { get { return Resources.MsgSubjectMeasureRadius; } }
    public string MsgSubjectPolyline { get { return Resources.MsgSubjectPolyline; } }
    public string MsgSubjectRe { get { return Resources.MsgSubjectRe; } }
    public string MsgSubjectRedact { get { return Resources.MsgSubjectRedact; } }
    public string MsgSubjectReplacementText { get { return Resources.MsgSubjectReplacementText; } }
    public string MsgSubjectSetTo { get { return Resources.MsgSubjectSetTo; } }
    public string MsgSubjectTypewriter { get { return Resources.MsgSubjectTypewriter; } }
    /// <summary>
    /// A digit inside a name is a literal part of the key and is not parsed or used as a count
    /// anywhere in this class.
    /// </summary>
    public string MsgTimeout2MsgParam { get { return Resources.MsgTimeout2MsgParam; } }
    public string MsgUninstallPrinterFailed { get { return Resources.MsgUninstallPrinterFailed; } }
    public string MsgUninstallPrinterSucceeded { get { return Resources.MsgUninstallPrinterSucceeded; } }
    public string MsgUnregisteredLogPart { get { return Resources.MsgUnregisteredLogPart; } }
    public string MsgValAlreadyExists { get { return Resources.MsgValAlreadyExists; } }
    public string MsgWebLink { get { return Resources.MsgWebLink; } }
    /// <summary>
    /// Short names like NA follow the same one-to-one mapping. They sort ahead of NewTemplateName
    /// because 'a' precedes 'e' in the second position.
    /// </summary>
    public string NA { get { return Resources.NA; } }
    public string NewTemplateName { get { return Resources.NewTemplateName; } }
    public string NoneFilters { get { return Resources.NoneFilters; } }
    public string OfficeMenuTag { get { return Resources.OfficeMenuTag; } }
    /// <summary>
    /// PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE sorts before PageSetupManMsgEnterName because, ignoring
    /// case, both start with page, and '_' then sorts before 's'.
    /// </summary>
    public string PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE { get { return Resources.PAGE_SETUP_INVALID_CUSTOM_PAGE_SIZE; } }
    public string PageSetupManMsgEnterName { get { return Resources.PageSetupManMsgEnterName; } }
    public string PageSetupMsgReadOnly { get { return Resources.PageSetupMsgReadOnly; } }
    /// <summary>
    /// The Paper entries compare character by character, not as numbers. Paper10x11, Paper10x14,
    /// Paper15x11, Paper35mmSlide and Paper9x11 follow each other because '1' &lt; '3' &lt; '9' in
    /// the sixth position, whatever the numeric values.
    /// </summary>
    public string Paper10x11 { get { return Resources.Paper10x11; } }
    public string Paper10x14 { get { return Resources.Paper10x14; } }
    public string Paper15x11 { get { return Resources.Paper15x11; } }
    public string Paper35mmSlide { get { return Resources.Paper35mmSlide; } }
    public string Paper9x11 { get { return Resources.Paper9x11; } }
    /// <summary>
    /// PaperANSI_A_H follows Paper9x11 because the letter 'A' sorts after any digit. PaperANSI_C
    /// precedes PaperANSI_C_Sheet because it is a prefix of that name.
    /// </summary>
    public string PaperANSI_A_H { get { return Resources.PaperANSI_A_H; } }
    public string PaperANSI_C { get { return Resources.PaperANSI_C; } }
    public string PaperANSI_C_Sheet { get { return Resources.PaperANSI_C_Sheet; } }
    /// <summary>
    /// A new key added after this point must still follow the same sort rule, and it needs both its
    /// Resources member and a matching getter here before callers can reach it through CoreLocBind.
    /// </summary>
    public string PaperANSI_D { get { return Resources.PaperANSI_D; } }
}
}
