/*
 * Exposes localized text as read-only instance properties on one shared object, reached through
 * the static Strings property. Strings creates that object on its first read and hands back the
 * same object on every later read. Every property getter forwards straight to the member of the
 * same name on Resources and returns that value unchanged, with no caching, formatting or fallback
 * in this class. Because nothing is stored per instance, a caller sees whatever Resources yields
 * at the moment of the read, and text a caller picked up earlier is not refreshed by later reads.
 */
using System.Resources;

using Mirilix.Plugins.Localization.Properties;

namespace Mirilix.Plugins.Localization
{
    /// <summary>
    /// The class holds no instance state. Its implicit public parameterless constructor is still
    /// available, so code can create further instances, and each one behaves exactly like the
    /// object from Strings because every getter reads the same static Resources members.
    /// </summary>
    public class PluginsLocBind
    {
        #region Singleton Constructor
        /// <summary>
        /// The static constructor does no work. In C#, having one at all keeps the type from being
        /// marked beforefieldinit, so the static field initializer below runs when the type is
        /// first accessed rather than at an earlier point the runtime is free to choose.
        /// </summary>
        static PluginsLocBind()
        {

        }

        /// <summary>
        /// Backing store for the shared instance. It stays null until the first read of Strings and
        /// is never reset afterwards, so from then on it refers to the same object for as long as
        /// the type stays loaded.
        /// </summary>
        private static PluginsLocBind _strings = null;

        /// <summary>
        /// Created lazily. Trace: the first read finds _strings null, constructs a PluginsLocBind,
        /// stores it and returns it. A second read finds the field set, skips construction and
        /// returns that same object, so comparing the references from two reads gives equal. The
        /// getter never returns null, because a null field is replaced before the return.
        /// </summary>
        public static PluginsLocBind Strings
        {
            get
            { 
                if (_strings == null)
                {
                    _strings = new PluginsLocBind();
                }

                return _strings;
            }
        }
        #endregion

        /// <summary>
        /// Like every property below, this is a get-only instance property that reads the matching
        /// Resources member on each access. With no setter, nothing can be assigned through this
        /// class, and a binding to it can only flow outward.
        /// </summary>
        public string DefaultPrinterPageSize
        {
            // The member is resolved at compile time, so if the Resources member is removed or
            // renamed, the build fails here instead of yielding nothing at run time.
            get { return Resources.DefaultPrinterPageSize; }
        }

        public string ErrorAutoCADRestart
        {
            get { return Resources.ErrorAutoCADRestart; }
        }

        public string ErrorCopyFiles
        {
            get { return Resources.ErrorCopyFiles; }
        }

        /// <summary>
        /// ErrorCopyFiles and this title are separate keys. Nothing here pairs them, so a caller
        /// that shows a message together with its caption must read each property itself.
        /// </summary>
        public string ErrorCopyFilesTitle
        {
            get { return Resources.ErrorCopyFilesTitle; }
        }

        public string ErrorGeneralException
        {
            get { return Resources.ErrorGeneralException; }
        }

        public string ErrorSettingFolder
        {
            get { return Resources.ErrorSettingFolder; }
        }

        public string ErrorSyncPageSizePerm
        {
            get { return Resources.ErrorSyncPageSizePerm; }
        }

        public string ErrorSyncPageSizePermTitle
        {
            get { return Resources.ErrorSyncPageSizePermTitle; }
        }

        public string ErrorTitle
        {
            get { return Resources.ErrorTitle; }
        }

        public string ErrorValidValues
        {
            get { return Resources.ErrorValidValues; }
        }

        /// <summary>
        /// ErrMsg and ErrorGeneralException are independent keys with no fallback between them.
        /// Each getter returns only its own key's value and never tries a neighbouring one.
        /// </summary>
        public string ErrMsg
        {
            get { return Resources.ErrMsg; }
        }

        public string ErrMsgUserCancel
        {
            get { return Resources.ErrMsgUserCancel; }
        }

        public string ErrStrDriveNotReady
        {
            get { return Resources.ErrStrDriveNotReady; }
        }

        public string ErrStrInvalidDirectory
        {
            get { return Resources.ErrStrInvalidDirectory; }
        }

        public string ErrStrInstalling
        {
            get { return Resources.ErrStrInstalling; }
        }

        public string ErrStrUnableAccessDrive
        {
            get { return Resources.ErrStrUnableAccessDrive; }
        }

        /// <summary>
        /// The upper-case naming here and in the STR_ group changes nothing about behaviour. Every
        /// property follows the same forward-to-Resources pattern whatever its naming style.
        /// </summary>
        public string MSG_ERR_APPLICATION_OPEN
        {
            get { return Resources.MSG_ERR_APPLICATION_OPEN; }
        }

        /// <summary>
        /// MsgBtnAbort through MsgBtnYes form one set, and StrCancel, StrIgnore, StrNo, StrRetry,
        /// StrYes and StrOK1 form another, with no link between the two. Changing the text behind
        /// one key leaves the matching key in the other set untouched.
        /// </summary>
        public string MsgBtnAbort
        {
            get { return Resources.MsgBtnAbort; }
        }

        public string MsgBtnCancel
        {
            get { return Resources.MsgBtnCancel; }
        }

        public string MsgBtnIgnore
        {
            get { return Resources.MsgBtnIgnore; }
        }

        public string MsgBtnNo
        {
            get { return Resources.MsgBtnNo; }
        }

        public string MsgBtnOK
        {
            get { return Resources.MsgBtnOK; }
        }

        public string MsgBtnRetry
        {
            get { return Resources.MsgBtnRetry; }
        }

        public string MsgBtnYes
        {
            get { return Resources.MsgBtnYes; }
        }

        public string MsgClosing
        {
            get { return Resources.MsgClosing; }
        }

        /// <summary>
        /// Because the getter re-reads on every access, a caller that stores this text once keeps
        /// that copy even if later reads return different text. Callers that need current text must
        /// read the property again.
        /// </summary>
        public string MsgComplete
        {
            get { return Resources.MsgComplete; }
        }

        public string MsgErrorSettingContextMenuHandler
        {
            get { return Resources.MsgErrorSettingContextMenuHandler; }
        }

        public string MsgInstallPrinterFailed
        {
            get { return Resources.MsgInstallPrinterFailed; }
        }

        public string MsgInstallPrinterSucceeded
        {
            get { return Resources.MsgInstallPrinterSucceeded; }
        }

        public string MsgPluginLoadText
        {
            get { return Resources.MsgPluginLoadText; }
        }

        public string MsgProcessNotResponding
        {
            get { return Resources.MsgProcessNotResponding; }
        }

        public string MsgProcessNotRunning
        {
            get { return Resources.MsgProcessNotRunning; }
        }

        public string MsgProcessResponding
        {
            get { return Resources.MsgProcessResponding; }
        }

        /// <summary>
        /// The property name mirrors the Resources member exactly, spelling included. Renaming
        /// either side means renaming both, along with every caller that uses the name.
        /// </summary>
        public string MsgProcessTermunated
        {
            get { return Resources.MsgProcessTermunated; }
        }

        public string MsgReinstallPrinter
        {
            get { return Resources.MsgReinstallPrinter; }
        }

        public string MsgReinstallPrinterFailed
        {
            get { return Resources.MsgReinstallPrinterFailed; }
        }

        public string MsgResetDefaults
        {
            get { return Resources.MsgResetDefaults; }
        }

        public string MsgSelectBBPC3Files
        {
            get { return Resources.MsgSelectBBPC3Files; }
        }

        public string MsgSelectFolderEmail
        {
            get { return Resources.MsgSelectFolderEmail; }
        }

        public string MsgSelectFolderNetConfig
        {
            get { return Resources.MsgSelectFolderNetConfig; }
        }

        public string MsgSelectFolderPageSetup
        {
            get { return Resources.MsgSelectFolderPageSetup; }
        }

        public string MsgSelectFolderPrinterPageSize
        {
            get { return Resources.MsgSelectFolderPrinterPageSize; }
        }

        public string MsgUninstallPrinterFailed
        {
            get { return Resources.MsgUninstallPrinterFailed; }
        }

        public string MsgUninstallPrinterSucceeded
        {
            get { return Resources.MsgUninstallPrinterSucceeded; }
        }

        public string MsgValAlreadyExists
        {
            get { return Resources.MsgValAlreadyExists; }
        }

        public string NA
        {
            get { return Resources.NA; }
        }

        /// <summary>
        /// ProcessCopyingFiles, ProgressCopyFiles, StrCopyFiles and ErrorCopyFiles are four
        /// distinct keys. None is built from another, so editing one resource affects only the
        /// property that reads it.
        /// </summary>
        public string ProcessCopyingFiles
        {
            get { return Resources.ProcessCopyingFiles; }
        }

        public string ProgressCopyAll
        {
            get { return Resources.ProgressCopyAll; }
        }

        public string ProgressCopyFiles
        {
            get { return Resources.ProgressCopyFiles; }
        }

        public string ProgressCopyPC3Files
        {
            get { return Resources.ProgressCopyPC3Files; }
        }

        public string QuestionPrinterConfigFileChanged
        {
            get { return Resources.QuestionPrinterConfigFileChanged; }
        }

        /// <summary>
        /// Each RegTrial key comes in a plain form and a _Beta form. This class exposes both and
        /// chooses neither, so the decision about which to show rests entirely with the caller.
        /// </summary>
        public string RegTrialExpiredInfo
        {
            get { return Resources.RegTrialExpiredInfo; }
        }

        public string RegTrialExpiredInfo_Beta
        {
            get { return Resources.RegTrialExpiredInfo_Beta; }
        }

        public string RegTrialLastInfo
        {
            get { return Resources.RegTrialLastInfo; }
        }

        public string RegTrialLastInfo_Beta
        {
            get { return Resources.RegTrialLastInfo_Beta; }
        }

        public string RegTrialNormalInfo
        {
            get { return Resources.RegTrialNormalInfo; }
        }

        public string RegTrialNormalInfo_Beta
        {
            get { return Resources.RegTrialNormalInfo_Beta; }
        }

        public string RegTrialSubtitle
        {
            get { return Resources.RegTrialSubtitle; }
        }

        public string RegTrialSubtitle_Beta
        {
            get { return Resources.RegTrialSubtitle_Beta; }
        }

        /// <summary>
        /// STR_Checked and STR_Unchecked are read independently. There is no helper here that turns
        /// a state into text, so a caller mapping a checked state to a label picks the property
        /// itself.
        /// </summary>
        public string STR_Checked
        {
            get { return Resources.STR_Checked; }
        }

        /// <summary>
        /// Names such as STR_DeskTop follow the Resources member's casing exactly. C# identifiers
        /// are case-sensitive, so a differently cased spelling would not resolve.
        /// </summary>
        public string STR_DeskTop
        {
            get { return Resources.STR_DeskTop; }
        }

        public string STR_EntireNetwork
        {
            get { return Resources.STR_EntireNetwork; }
        }

        public string STR_MicrosoftWinNet
        {
            get { return Resources.STR_MicrosoftWinNet; }
        }

        public string STR_MyComputer
        {
            get { return Resources.STR_MyComputer; }
        }

        public string STR_MyDocuments
        {
            get { return Resources.STR_MyDocuments; }
        }

        public string STR_MyNetwork
        {
            get { return Resources.STR_MyNetwork; }
        }

        public string STR_NetHood
        {
            get { return Resources.STR_NetHood; }
        }

        public string STR_Unchecked
        {
            get { return Resources.STR_Unchecked; }
        }

        public string StrA4
        {
            get { return Resources.StrA4; }
        }

        public string StrAboutAdministrator
        {
            get { return Resources.StrAboutAdministrator; }
        }

        public string StrAdd
        {
            get { return Resources.StrAdd; }
        }

        public string StrAddImageResolution
        {
            get { return Resources.StrAddImageResolution; }
        }

        public string StrAdministratorHelp
        {
            get { return Resources.StrAdministratorHelp; }
        }

        public string StrAll
        {
            get { return Resources.StrAll; }
        }

        /// <summary>
        /// Each StrAll entry has a ByName twin read from its own key. No text is composed from its
        /// twin, so editing one resource leaves the other as it was.
        /// </summary>
        public string StrAllLayouts
        {
            get { return Resources.StrAllLayouts; }
        }

        public string StrAllLayoutsByName
        {
            get { return Resources.StrAllLayoutsByName; }
        }

        public string StrAllPages
        {
            get { return Resources.StrAllPages; }
        }

        public string StrAllPagesByName
        {
            get { return Resources.StrAllPagesByName; }
        }

        public string StrAllSheets
        {
            get { return Resources.StrAllSheets; }
        }

        public string StrAllSheetsByName
        {
            get { return Resources.StrAllSheetsByName; }
        }

        public string StrAllSlides
        {
            get { return Resources.StrAllSlides; }
        }

        public string StrAllSlidesByName
        {
            get { return Resources.StrAllSlidesByName; }
        }

        public string StrAllViews
        {
            get { return Resources.StrAllViews; }
        }

        public string StrAllViewsByName
        {
            get { return Resources.StrAllViewsByName; }
        }

        public string StrANSI
        {
            get { return Resources.StrANSI; }
        }

        public string StrApplicationsNeedToBeRestarted
        {
            get { return Resources.StrApplicationsNeedToBeRestarted; }
        }

        public string StrApply
        {
            get { return Resources.StrApply; }
        }

        public string StrARCH
        {
            get { return Resources.StrARCH; }
        }

        public string StrAutoCADPageSizes
        {
            get { return Resources.StrAutoCADPageSizes; }
        }

        /// <summary>
        /// Declaration order has no effect, including this run placed between StrAutoCADPageSizes
        /// and StrBuiltIn. Each property stands alone, and moving or sorting them changes no
        /// behaviour.
        /// </summary>
        public string StrMirilixAutoCADPlugin
        {
            get { return Resources.StrMirilixAutoCADPlugin; }
        }

        public string StrMirilixConversionServer
        {
            get { return Resources.StrMirilixConversionServer; }
        }

        public string StrMirilixOfficePlugin
        {
            get { return Resources.StrMirilixOfficePlugin; }
        }

        public string StrMirilixPluginsAdministrator
        {
            get { return Resources.StrMirilixPluginsAdministrator; }
        }

        public string StrMirilixSolidWorksPlugin
        {
            get { return Resources.StrMirilixSolidWorksPlugin; }
        }

        public string StrMirilixStapler
        {
            get { return Resources.StrMirilixStapler; }
        }

        public string StrBuiltIn
        {
            get { return Resources.StrBuiltIn; }
        }

        public string StrCancel
        {
            get { return Resources.StrCancel; }
        }

        public string StrCDRom
        {
            get { return Resources.StrCDRom; }
        }

        public string StrCheckoutSharePointFilesOnOpen
        {
            get { return Resources.StrCheckoutSharePointFilesOnOpen; }
        }

        public string StrCleanTemp
        {
            get { return Resources.StrCleanTemp; }
        }

        public string StrClear
        {
            get { return Resources.StrClear; }
        }

        public string StrCommandLineOptionsEllipsis
        {
            get { return Resources.StrCommandLineOptionsEllipsis; }
        }

        public string StrCopyAll
        {
            get { return Resources.StrCopyAll; }
        }

        public string StrCopyFiles
        {
            get { return Resources.StrCopyFiles; }
        }

        public string StrCopyOrMergeFiles
        {
            get { return Resources.StrCopyOrMergeFiles; }
        }

        public string StrCopyToColon
        {
            get { return Resources.StrCopyToColon; }
        }

        public string StrCurrentAsterisks
        {
            get { return Resources.StrCurrentAsterisks; }
        }

        public string StrCustom
        {
            get { return Resources.StrCustom; }
        }

        public string StrDash
        {
            get { return Resources.StrDash; }
        }

        public string StrDefault
        {
            get { return Resources.StrDefault; }
        }

        /// <summary>
        /// Suffixes such as Colon and Ellipsis are part of the key names, and the class appends no
        /// punctuation. StrDefault and StrDefaultColon are two separate lookups, and neither is
        /// derived from the other.
        /// </summary>
        public string StrDefaultColon
        {
            get { return Resources.StrDefaultColon; }
        }

        public string StrDefaults
        {
            get { return Resources.StrDefaults; }
        }

        public string StrDelete
        {
            get { return Resources.StrDelete; }
        }

        public string StrDeleteTemporaryFiles
        {
            get { return Resources.StrDeleteTemporaryFiles; }
        }

        public string StrDeleteTemporaryPSFile
        {
            get { return Resources.StrDeleteTemporaryPSFile; }
        }

        public string StrDisplayPDFInInternetExplorer
        {
            get { return Resources.StrDisplayPDFInInternetExplorer; }
        }

        public string StrDoubleClickToExplore
        {
            get { return Resources.StrDoubleClickToExplore; }
        }

        public string StrDoubleClickToResetPath
        {
            get { return Resources.StrDoubleClickToResetPath; }
        }

        public string StrDpi
        {
            get { return Resources.StrDpi; }
        }

        public string StrDriverColon
        {
            get { return Resources.StrDriverColon; }
        }

        public string StrEllipsis
        {
            get { return Resources.StrEllipsis; }
        }

        public string StrEmailTemplatesColon
        {
            get { return Resources.StrEmailTemplatesColon; }
        }

        public string StrFile
        {
            get { return Resources.StrFile; }
        }

        public string StrFolderOptionsEllipsis
        {
            get { return Resources.StrFolderOptionsEllipsis; }
        }

        public string StrGlobal
        {
            get { return Resources.StrGlobal; }
        }

        public string StrGlobalPageSetupColon
        {
            get { return Resources.StrGlobalPageSetupColon; }
        }

        public string StrHeidi
        {
            get { return Resources.StrHeidi; }
        }

        public string StrHeidiDriverColon
        {
            get { return Resources.StrHeidiDriverColon; }
        }

        public string StrHelp
        {
            get { return Resources.StrHelp; }
        }

        public string StrIgnore
        {
            get { return Resources.StrIgnore; }
        }

        public string StrImageResolution
        {
            get { return Resources.StrImageResolution; }
        }

        public string StrImageResolutions
        {
            get { return Resources.StrImageResolutions; }
        }

        public string StrIndependentSettings
        {
            get { return Resources.StrIndependentSettings; }
        }

        public string StrInstallPrinter
        {
            get { return Resources.StrInstallPrinter; }
        }

        public string StrInternetExplorer
        {
            get { return Resources.StrInternetExplorer; }
        }

        public string StrISO
        {
            get { return Resources.StrISO; }
        }

        /// <summary>
        /// Singular, plural and Tab forms (Layout, Page, Sheet, Slide, View) are stored as separate
        /// keys, and nothing here chooses a form by count. A caller choosing between StrLayout and
        /// StrLayouts for a count of 1 versus 2 must make that choice itself.
        /// </summary>
        public string StrLayout
        {
            get { return Resources.StrLayout; }
        }

        public string StrLayouts
        {
            get { return Resources.StrLayouts; }
        }

        public string StrLayoutTab
        {
            get { return Resources.StrLayoutTab; }
        }

        public string StrLetter
        {
            get { return Resources.StrLetter; }
        }

        public string StrLocalDisk
        {
            get { return Resources.StrLocalDisk; }
        }

        public string StrManageAllNetworkSettingsInOnePlace
        {
            get { return Resources.StrManageAllNetworkSettingsInOnePlace; }
        }

        public string StrManagedLocationColon
        {
            get { return Resources.StrManagedLocationColon; }
        }

        public string StrManagedNetConfiguration
        {
            get { return Resources.StrManagedNetConfiguration; }
        }

        public string StrManagePagesEllipsis
        {
            get { return Resources.StrManagePagesEllipsis; }
        }

        public string StrMerge
        {
            get { return Resources.StrMerge; }
        }

        public string StrNameColon
        {
            get { return Resources.StrNameColon; }
        }

        public string StrNative
        {
            get { return Resources.StrNative; }
        }

        public string StrNetConfig
        {
            get { return Resources.StrNetConfig; }
        }

        public string StrNetwork
        {
            get { return Resources.StrNetwork; }
        }

        public string StrNo
        {
            get { return Resources.StrNo; }
        }

        public string StrNoCopy
        {
            get { return Resources.StrNoCopy; }
        }

        /// <summary>
        /// The numeric suffixes in StrNone8 and StrOK1 are part of the Resources member names. They
        /// must stay exactly as written for the forward to compile.
        /// </summary>
        public string StrNone8
        {
            get { return Resources.StrNone8; }
        }

        public string StrOK1
        {
            get { return Resources.StrOK1; }
        }

        public string StrOpenInViewer
        {
            get { return Resources.StrOpenInViewer; }
        }

        public string StrPage
        {
            get { return Resources.StrPage; }
        }

        public string StrPages
        {
            get { return Resources.StrPages; }
        }

        public string StrPageSizeFilter
        {
            get { return Resources.StrPageSizeFilter; }
        }

        public string StrPageTab
        {
            get { return Resources.StrPageTab; }
        }

        public string StrPC3FolderColon
        {
            get { return Resources.StrPC3FolderColon; }
        }

        public string StrPDFTypeColon
        {
            get { return Resources.StrPDFTypeColon; }
        }

        public string StrPlugins
        {
            get { return Resources.StrPlugins; }
        }

        public string StrPlugIntoApplicationsColon
        {
            get { return Resources.StrPlugIntoApplicationsColon; }
        }

        public string StrPortColon
        {
            get { return Resources.StrPortColon; }
        }

        public string StrPortMonitor
        {
            get { return Resources.StrPortMonitor; }
        }

        public string StrPrinter
        {
            get { return Resources.StrPrinter; }
        }

        public string StrPrinterDriverColon
        {
            get { return Resources.StrPrinterDriverColon; }
        }

        public string StrPrinterMonitor
        {
            get { return Resources.StrPrinterMonitor; }
        }

        public string StrPrinterOptions
        {
            get { return Resources.StrPrinterOptions; }
        }

        public string StrPrinterSetup
        {
            get { return Resources.StrPrinterSetup; }
        }

        public string StrPromptForFileName
        {
            get { return Resources.StrPromptForFileName; }
        }

        public string StrRamDrive
        {
            get { return Resources.StrRamDrive; }
        }

        public string StrRebuild
        {
            get { return Resources.StrRebuild; }
        }

        public string StrRebuildMedia
        {
            get { return Resources.StrRebuildMedia; }
        }

        public string StrRefresh
        {
            get { return Resources.StrRefresh; }
        }

        public string StrReinstallPrinter
        {
            get { return Resources.StrReinstallPrinter; }
        }

        public string StrRemovableDisk
        {
            get { return Resources.StrRemovableDisk; }
        }

        public string StrReset
        {
            get { return Resources.StrReset; }
        }

        /// <summary>
        /// StrResetAllValuesToDefault, StrReset, StrDefaults and MsgResetDefaults are separate
        /// keys. Reading any of them performs no reset or other action; the getter only returns
        /// text.
        /// </summary>
        public string StrResetAllValuesToDefault
        {
            get { return Resources.StrResetAllValuesToDefault; }
        }

        public string StrResolutionDPI
        {
            get { return Resources.StrResolutionDPI; }
        }

        public string StrRestart
        {
            get { return Resources.StrRestart; }
        }

        public string StrRetry
        {
            get { return Resources.StrRetry; }
        }

        public string StrRevu
        {
            get { return Resources.StrRevu; }
        }

        public string StrSaveAndExit
        {
            get { return Resources.StrSaveAndExit; }
        }

        public string StrSheet
        {
            get { return Resources.StrSheet; }
        }

        public string StrSheets
        {
            get { return Resources.StrSheets; }
        }

        public string StrSheetTab
        {
            get { return Resources.StrSheetTab; }
        }

        public string StrShowLog
        {
            get { return Resources.StrShowLog; }
        }

        public string StrSlide
        {
            get { return Resources.StrSlide; }
        }

        public string StrSlides
        {
            get { return Resources.StrSlides; }
        }

        public string StrSlideTab
        {
            get { return Resources.StrSlideTab; }
        }

        public string StrStaplerContextMenu
        {
            get { return Resources.StrStaplerContextMenu; }
        }

        public string StrStatus
        {
            get { return Resources.StrStatus; }
        }

        public string StrStop
        {
            get { return Resources.StrStop; }
        }

        public string StrUninstallPrinter
        {
            get { return Resources.StrUninstallPrinter; }
        }

        /// <summary>
        /// No getter substitutes StrUnknown or NA when another value is missing or empty. Those
        /// texts appear only when a caller reads these two properties directly.
        /// </summary>
        public string StrUnknown
        {
            get { return Resources.StrUnknown; }
        }

        public string StrUnmanaged
        {
            get { return Resources.StrUnmanaged; }
        }

        public string StrView
        {
            get { return Resources.StrView; }
        }

        public string StrViews
        {
            get { return Resources.StrViews; }
        }

        public string StrViewTab
        {
            get { return Resources.StrViewTab; }
        }

        public string StrWordSec
        {
            get { return Resources.StrWordSec; }
        }

        public string StrYes
        {
            get { return Resources.StrYes; }
        }

        /// <summary>
        /// This is the last of the forwards. Adding a key means adding a member to Resources and a
        /// matching property here, because nothing maps keys dynamically, and a key without a
        /// property stays out of reach through this class.
        /// </summary>
        public string StrZipFiles
        {
            get { return Resources.StrZipFiles; }
        }
    }
}
