// The strongly-typed resource class Mirilix.Plugins.Localization.Properties.Resources, with the texts
// PluginsLocBind reads, looked up in Resources.resx beside this file.
namespace Mirilix.Plugins.Localization.Properties {
    public class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (resourceMan == null) {
                    resourceMan = new global::System.Resources.ResourceManager("Mirilix.Plugins.Localization.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string DefaultPrinterPageSize => ResourceManager.GetString("DefaultPrinterPageSize", resourceCulture);

        public static string ErrMsg => ResourceManager.GetString("ErrMsg", resourceCulture);

        public static string ErrMsgUserCancel => ResourceManager.GetString("ErrMsgUserCancel", resourceCulture);

        public static string ErrStrDriveNotReady => ResourceManager.GetString("ErrStrDriveNotReady", resourceCulture);

        public static string ErrStrInstalling => ResourceManager.GetString("ErrStrInstalling", resourceCulture);

        public static string ErrStrInvalidDirectory => ResourceManager.GetString("ErrStrInvalidDirectory", resourceCulture);

        public static string ErrStrUnableAccessDrive => ResourceManager.GetString("ErrStrUnableAccessDrive", resourceCulture);

        public static string ErrorAutoCADRestart => ResourceManager.GetString("ErrorAutoCADRestart", resourceCulture);

        public static string ErrorCopyFiles => ResourceManager.GetString("ErrorCopyFiles", resourceCulture);

        public static string ErrorCopyFilesTitle => ResourceManager.GetString("ErrorCopyFilesTitle", resourceCulture);

        public static string ErrorGeneralException => ResourceManager.GetString("ErrorGeneralException", resourceCulture);

        public static string ErrorSettingFolder => ResourceManager.GetString("ErrorSettingFolder", resourceCulture);

        public static string ErrorSyncPageSizePerm => ResourceManager.GetString("ErrorSyncPageSizePerm", resourceCulture);

        public static string ErrorSyncPageSizePermTitle => ResourceManager.GetString("ErrorSyncPageSizePermTitle", resourceCulture);

        public static string ErrorTitle => ResourceManager.GetString("ErrorTitle", resourceCulture);

        public static string ErrorValidValues => ResourceManager.GetString("ErrorValidValues", resourceCulture);

        public static string MSG_ERR_APPLICATION_OPEN => ResourceManager.GetString("MSG_ERR_APPLICATION_OPEN", resourceCulture);

        public static string MsgBtnAbort => ResourceManager.GetString("MsgBtnAbort", resourceCulture);

        public static string MsgBtnCancel => ResourceManager.GetString("MsgBtnCancel", resourceCulture);

        public static string MsgBtnIgnore => ResourceManager.GetString("MsgBtnIgnore", resourceCulture);

        public static string MsgBtnNo => ResourceManager.GetString("MsgBtnNo", resourceCulture);

        public static string MsgBtnOK => ResourceManager.GetString("MsgBtnOK", resourceCulture);

        public static string MsgBtnRetry => ResourceManager.GetString("MsgBtnRetry", resourceCulture);

        public static string MsgBtnYes => ResourceManager.GetString("MsgBtnYes", resourceCulture);

        public static string MsgClosing => ResourceManager.GetString("MsgClosing", resourceCulture);

        public static string MsgComplete => ResourceManager.GetString("MsgComplete", resourceCulture);

        public static string MsgErrorSettingContextMenuHandler => ResourceManager.GetString("MsgErrorSettingContextMenuHandler", resourceCulture);

        public static string MsgInstallPrinterFailed => ResourceManager.GetString("MsgInstallPrinterFailed", resourceCulture);

        public static string MsgInstallPrinterSucceeded => ResourceManager.GetString("MsgInstallPrinterSucceeded", resourceCulture);

        public static string MsgPluginLoadText => ResourceManager.GetString("MsgPluginLoadText", resourceCulture);

        public static string MsgProcessNotResponding => ResourceManager.GetString("MsgProcessNotResponding", resourceCulture);

        public static string MsgProcessNotRunning => ResourceManager.GetString("MsgProcessNotRunning", resourceCulture);

        public static string MsgProcessResponding => ResourceManager.GetString("MsgProcessResponding", resourceCulture);

        public static string MsgProcessTermunated => ResourceManager.GetString("MsgProcessTermunated", resourceCulture);

        public static string MsgReinstallPrinter => ResourceManager.GetString("MsgReinstallPrinter", resourceCulture);

        public static string MsgReinstallPrinterFailed => ResourceManager.GetString("MsgReinstallPrinterFailed", resourceCulture);

        public static string MsgResetDefaults => ResourceManager.GetString("MsgResetDefaults", resourceCulture);

        public static string MsgSelectBBPC3Files => ResourceManager.GetString("MsgSelectBBPC3Files", resourceCulture);

        public static string MsgSelectFolderEmail => ResourceManager.GetString("MsgSelectFolderEmail", resourceCulture);

        public static string MsgSelectFolderNetConfig => ResourceManager.GetString("MsgSelectFolderNetConfig", resourceCulture);

        public static string MsgSelectFolderPageSetup => ResourceManager.GetString("MsgSelectFolderPageSetup", resourceCulture);

        public static string MsgSelectFolderPrinterPageSize => ResourceManager.GetString("MsgSelectFolderPrinterPageSize", resourceCulture);

        public static string MsgUninstallPrinterFailed => ResourceManager.GetString("MsgUninstallPrinterFailed", resourceCulture);

        public static string MsgUninstallPrinterSucceeded => ResourceManager.GetString("MsgUninstallPrinterSucceeded", resourceCulture);

        public static string MsgValAlreadyExists => ResourceManager.GetString("MsgValAlreadyExists", resourceCulture);

        public static string NA => ResourceManager.GetString("NA", resourceCulture);

        public static string ProcessCopyingFiles => ResourceManager.GetString("ProcessCopyingFiles", resourceCulture);

        public static string ProgressCopyAll => ResourceManager.GetString("ProgressCopyAll", resourceCulture);

        public static string ProgressCopyFiles => ResourceManager.GetString("ProgressCopyFiles", resourceCulture);

        public static string ProgressCopyPC3Files => ResourceManager.GetString("ProgressCopyPC3Files", resourceCulture);

        public static string QuestionPrinterConfigFileChanged => ResourceManager.GetString("QuestionPrinterConfigFileChanged", resourceCulture);

        public static string RegTrialExpiredInfo => ResourceManager.GetString("RegTrialExpiredInfo", resourceCulture);

        public static string RegTrialExpiredInfo_Beta => ResourceManager.GetString("RegTrialExpiredInfo_Beta", resourceCulture);

        public static string RegTrialLastInfo => ResourceManager.GetString("RegTrialLastInfo", resourceCulture);

        public static string RegTrialLastInfo_Beta => ResourceManager.GetString("RegTrialLastInfo_Beta", resourceCulture);

        public static string RegTrialNormalInfo => ResourceManager.GetString("RegTrialNormalInfo", resourceCulture);

        public static string RegTrialNormalInfo_Beta => ResourceManager.GetString("RegTrialNormalInfo_Beta", resourceCulture);

        public static string RegTrialSubtitle => ResourceManager.GetString("RegTrialSubtitle", resourceCulture);

        public static string RegTrialSubtitle_Beta => ResourceManager.GetString("RegTrialSubtitle_Beta", resourceCulture);

        public static string STR_Checked => ResourceManager.GetString("STR_Checked", resourceCulture);

        public static string STR_DeskTop => ResourceManager.GetString("STR_DeskTop", resourceCulture);

        public static string STR_EntireNetwork => ResourceManager.GetString("STR_EntireNetwork", resourceCulture);

        public static string STR_MicrosoftWinNet => ResourceManager.GetString("STR_MicrosoftWinNet", resourceCulture);

        public static string STR_MyComputer => ResourceManager.GetString("STR_MyComputer", resourceCulture);

        public static string STR_MyDocuments => ResourceManager.GetString("STR_MyDocuments", resourceCulture);

        public static string STR_MyNetwork => ResourceManager.GetString("STR_MyNetwork", resourceCulture);

        public static string STR_NetHood => ResourceManager.GetString("STR_NetHood", resourceCulture);

        public static string STR_Unchecked => ResourceManager.GetString("STR_Unchecked", resourceCulture);

        public static string StrA4 => ResourceManager.GetString("StrA4", resourceCulture);

        public static string StrANSI => ResourceManager.GetString("StrANSI", resourceCulture);

        public static string StrARCH => ResourceManager.GetString("StrARCH", resourceCulture);

        public static string StrAboutAdministrator => ResourceManager.GetString("StrAboutAdministrator", resourceCulture);

        public static string StrAdd => ResourceManager.GetString("StrAdd", resourceCulture);

        public static string StrAddImageResolution => ResourceManager.GetString("StrAddImageResolution", resourceCulture);

        public static string StrAdministratorHelp => ResourceManager.GetString("StrAdministratorHelp", resourceCulture);

        public static string StrAll => ResourceManager.GetString("StrAll", resourceCulture);

        public static string StrAllLayouts => ResourceManager.GetString("StrAllLayouts", resourceCulture);

        public static string StrAllLayoutsByName => ResourceManager.GetString("StrAllLayoutsByName", resourceCulture);

        public static string StrAllPages => ResourceManager.GetString("StrAllPages", resourceCulture);

        public static string StrAllPagesByName => ResourceManager.GetString("StrAllPagesByName", resourceCulture);

        public static string StrAllSheets => ResourceManager.GetString("StrAllSheets", resourceCulture);

        public static string StrAllSheetsByName => ResourceManager.GetString("StrAllSheetsByName", resourceCulture);

        public static string StrAllSlides => ResourceManager.GetString("StrAllSlides", resourceCulture);

        public static string StrAllSlidesByName => ResourceManager.GetString("StrAllSlidesByName", resourceCulture);

        public static string StrAllViews => ResourceManager.GetString("StrAllViews", resourceCulture);

        public static string StrAllViewsByName => ResourceManager.GetString("StrAllViewsByName", resourceCulture);

        public static string StrApplicationsNeedToBeRestarted => ResourceManager.GetString("StrApplicationsNeedToBeRestarted", resourceCulture);

        public static string StrApply => ResourceManager.GetString("StrApply", resourceCulture);

        public static string StrAutoCADPageSizes => ResourceManager.GetString("StrAutoCADPageSizes", resourceCulture);

        public static string StrBuiltIn => ResourceManager.GetString("StrBuiltIn", resourceCulture);

        public static string StrCDRom => ResourceManager.GetString("StrCDRom", resourceCulture);

        public static string StrCancel => ResourceManager.GetString("StrCancel", resourceCulture);

        public static string StrCheckoutSharePointFilesOnOpen => ResourceManager.GetString("StrCheckoutSharePointFilesOnOpen", resourceCulture);

        public static string StrCleanTemp => ResourceManager.GetString("StrCleanTemp", resourceCulture);

        public static string StrClear => ResourceManager.GetString("StrClear", resourceCulture);

        public static string StrCommandLineOptionsEllipsis => ResourceManager.GetString("StrCommandLineOptionsEllipsis", resourceCulture);

        public static string StrCopyAll => ResourceManager.GetString("StrCopyAll", resourceCulture);

        public static string StrCopyFiles => ResourceManager.GetString("StrCopyFiles", resourceCulture);

        public static string StrCopyOrMergeFiles => ResourceManager.GetString("StrCopyOrMergeFiles", resourceCulture);

        public static string StrCopyToColon => ResourceManager.GetString("StrCopyToColon", resourceCulture);

        public static string StrCurrentAsterisks => ResourceManager.GetString("StrCurrentAsterisks", resourceCulture);

        public static string StrCustom => ResourceManager.GetString("StrCustom", resourceCulture);

        public static string StrDash => ResourceManager.GetString("StrDash", resourceCulture);

        public static string StrDefault => ResourceManager.GetString("StrDefault", resourceCulture);

        public static string StrDefaultColon => ResourceManager.GetString("StrDefaultColon", resourceCulture);

        public static string StrDefaults => ResourceManager.GetString("StrDefaults", resourceCulture);

        public static string StrDelete => ResourceManager.GetString("StrDelete", resourceCulture);

        public static string StrDeleteTemporaryFiles => ResourceManager.GetString("StrDeleteTemporaryFiles", resourceCulture);

        public static string StrDeleteTemporaryPSFile => ResourceManager.GetString("StrDeleteTemporaryPSFile", resourceCulture);

        public static string StrDisplayPDFInInternetExplorer => ResourceManager.GetString("StrDisplayPDFInInternetExplorer", resourceCulture);

        public static string StrDoubleClickToExplore => ResourceManager.GetString("StrDoubleClickToExplore", resourceCulture);

        public static string StrDoubleClickToResetPath => ResourceManager.GetString("StrDoubleClickToResetPath", resourceCulture);

        public static string StrDpi => ResourceManager.GetString("StrDpi", resourceCulture);

        public static string StrDriverColon => ResourceManager.GetString("StrDriverColon", resourceCulture);

        public static string StrEllipsis => ResourceManager.GetString("StrEllipsis", resourceCulture);

        public static string StrEmailTemplatesColon => ResourceManager.GetString("StrEmailTemplatesColon", resourceCulture);

        public static string StrFile => ResourceManager.GetString("StrFile", resourceCulture);

        public static string StrFolderOptionsEllipsis => ResourceManager.GetString("StrFolderOptionsEllipsis", resourceCulture);

        public static string StrGlobal => ResourceManager.GetString("StrGlobal", resourceCulture);

        public static string StrGlobalPageSetupColon => ResourceManager.GetString("StrGlobalPageSetupColon", resourceCulture);

        public static string StrHeidi => ResourceManager.GetString("StrHeidi", resourceCulture);

        public static string StrHeidiDriverColon => ResourceManager.GetString("StrHeidiDriverColon", resourceCulture);

        public static string StrHelp => ResourceManager.GetString("StrHelp", resourceCulture);

        public static string StrISO => ResourceManager.GetString("StrISO", resourceCulture);

        public static string StrIgnore => ResourceManager.GetString("StrIgnore", resourceCulture);

        public static string StrImageResolution => ResourceManager.GetString("StrImageResolution", resourceCulture);

        public static string StrImageResolutions => ResourceManager.GetString("StrImageResolutions", resourceCulture);

        public static string StrIndependentSettings => ResourceManager.GetString("StrIndependentSettings", resourceCulture);

        public static string StrInstallPrinter => ResourceManager.GetString("StrInstallPrinter", resourceCulture);

        public static string StrInternetExplorer => ResourceManager.GetString("StrInternetExplorer", resourceCulture);

        public static string StrLayout => ResourceManager.GetString("StrLayout", resourceCulture);

        public static string StrLayoutTab => ResourceManager.GetString("StrLayoutTab", resourceCulture);

        public static string StrLayouts => ResourceManager.GetString("StrLayouts", resourceCulture);

        public static string StrLetter => ResourceManager.GetString("StrLetter", resourceCulture);

        public static string StrLocalDisk => ResourceManager.GetString("StrLocalDisk", resourceCulture);

        public static string StrManageAllNetworkSettingsInOnePlace => ResourceManager.GetString("StrManageAllNetworkSettingsInOnePlace", resourceCulture);

        public static string StrManagePagesEllipsis => ResourceManager.GetString("StrManagePagesEllipsis", resourceCulture);

        public static string StrManagedLocationColon => ResourceManager.GetString("StrManagedLocationColon", resourceCulture);

        public static string StrManagedNetConfiguration => ResourceManager.GetString("StrManagedNetConfiguration", resourceCulture);

        public static string StrMerge => ResourceManager.GetString("StrMerge", resourceCulture);

        public static string StrMirilixAutoCADPlugin => ResourceManager.GetString("StrMirilixAutoCADPlugin", resourceCulture);

        public static string StrMirilixConversionServer => ResourceManager.GetString("StrMirilixConversionServer", resourceCulture);

        public static string StrMirilixOfficePlugin => ResourceManager.GetString("StrMirilixOfficePlugin", resourceCulture);

        public static string StrMirilixPluginsAdministrator => ResourceManager.GetString("StrMirilixPluginsAdministrator", resourceCulture);

        public static string StrMirilixSolidWorksPlugin => ResourceManager.GetString("StrMirilixSolidWorksPlugin", resourceCulture);

        public static string StrMirilixStapler => ResourceManager.GetString("StrMirilixStapler", resourceCulture);

        public static string StrNameColon => ResourceManager.GetString("StrNameColon", resourceCulture);

        public static string StrNative => ResourceManager.GetString("StrNative", resourceCulture);

        public static string StrNetConfig => ResourceManager.GetString("StrNetConfig", resourceCulture);

        public static string StrNetwork => ResourceManager.GetString("StrNetwork", resourceCulture);

        public static string StrNo => ResourceManager.GetString("StrNo", resourceCulture);

        public static string StrNoCopy => ResourceManager.GetString("StrNoCopy", resourceCulture);

        public static string StrNone8 => ResourceManager.GetString("StrNone8", resourceCulture);

        public static string StrOK1 => ResourceManager.GetString("StrOK1", resourceCulture);

        public static string StrOpenInViewer => ResourceManager.GetString("StrOpenInViewer", resourceCulture);

        public static string StrPC3FolderColon => ResourceManager.GetString("StrPC3FolderColon", resourceCulture);

        public static string StrPDFTypeColon => ResourceManager.GetString("StrPDFTypeColon", resourceCulture);

        public static string StrPage => ResourceManager.GetString("StrPage", resourceCulture);

        public static string StrPageSizeFilter => ResourceManager.GetString("StrPageSizeFilter", resourceCulture);

        public static string StrPageTab => ResourceManager.GetString("StrPageTab", resourceCulture);

        public static string StrPages => ResourceManager.GetString("StrPages", resourceCulture);

        public static string StrPlugIntoApplicationsColon => ResourceManager.GetString("StrPlugIntoApplicationsColon", resourceCulture);

        public static string StrPlugins => ResourceManager.GetString("StrPlugins", resourceCulture);

        public static string StrPortColon => ResourceManager.GetString("StrPortColon", resourceCulture);

        public static string StrPortMonitor => ResourceManager.GetString("StrPortMonitor", resourceCulture);

        public static string StrPrinter => ResourceManager.GetString("StrPrinter", resourceCulture);

        public static string StrPrinterDriverColon => ResourceManager.GetString("StrPrinterDriverColon", resourceCulture);

        public static string StrPrinterMonitor => ResourceManager.GetString("StrPrinterMonitor", resourceCulture);

        public static string StrPrinterOptions => ResourceManager.GetString("StrPrinterOptions", resourceCulture);

        public static string StrPrinterSetup => ResourceManager.GetString("StrPrinterSetup", resourceCulture);

        public static string StrPromptForFileName => ResourceManager.GetString("StrPromptForFileName", resourceCulture);

        public static string StrRamDrive => ResourceManager.GetString("StrRamDrive", resourceCulture);

        public static string StrRebuild => ResourceManager.GetString("StrRebuild", resourceCulture);

        public static string StrRebuildMedia => ResourceManager.GetString("StrRebuildMedia", resourceCulture);

        public static string StrRefresh => ResourceManager.GetString("StrRefresh", resourceCulture);

        public static string StrReinstallPrinter => ResourceManager.GetString("StrReinstallPrinter", resourceCulture);

        public static string StrRemovableDisk => ResourceManager.GetString("StrRemovableDisk", resourceCulture);

        public static string StrReset => ResourceManager.GetString("StrReset", resourceCulture);

        public static string StrResetAllValuesToDefault => ResourceManager.GetString("StrResetAllValuesToDefault", resourceCulture);

        public static string StrResolutionDPI => ResourceManager.GetString("StrResolutionDPI", resourceCulture);

        public static string StrRestart => ResourceManager.GetString("StrRestart", resourceCulture);

        public static string StrRetry => ResourceManager.GetString("StrRetry", resourceCulture);

        public static string StrRevu => ResourceManager.GetString("StrRevu", resourceCulture);

        public static string StrSaveAndExit => ResourceManager.GetString("StrSaveAndExit", resourceCulture);

        public static string StrSheet => ResourceManager.GetString("StrSheet", resourceCulture);

        public static string StrSheetTab => ResourceManager.GetString("StrSheetTab", resourceCulture);

        public static string StrSheets => ResourceManager.GetString("StrSheets", resourceCulture);

        public static string StrShowLog => ResourceManager.GetString("StrShowLog", resourceCulture);

        public static string StrSlide => ResourceManager.GetString("StrSlide", resourceCulture);

        public static string StrSlideTab => ResourceManager.GetString("StrSlideTab", resourceCulture);

        public static string StrSlides => ResourceManager.GetString("StrSlides", resourceCulture);

        public static string StrStaplerContextMenu => ResourceManager.GetString("StrStaplerContextMenu", resourceCulture);

        public static string StrStatus => ResourceManager.GetString("StrStatus", resourceCulture);

        public static string StrStop => ResourceManager.GetString("StrStop", resourceCulture);

        public static string StrUninstallPrinter => ResourceManager.GetString("StrUninstallPrinter", resourceCulture);

        public static string StrUnknown => ResourceManager.GetString("StrUnknown", resourceCulture);

        public static string StrUnmanaged => ResourceManager.GetString("StrUnmanaged", resourceCulture);

        public static string StrView => ResourceManager.GetString("StrView", resourceCulture);

        public static string StrViewTab => ResourceManager.GetString("StrViewTab", resourceCulture);

        public static string StrViews => ResourceManager.GetString("StrViews", resourceCulture);

        public static string StrWordSec => ResourceManager.GetString("StrWordSec", resourceCulture);

        public static string StrYes => ResourceManager.GetString("StrYes", resourceCulture);

        public static string StrZipFiles => ResourceManager.GetString("StrZipFiles", resourceCulture);
    }
}
