/*
 * Manages installs, uninstalls and per-user setup of a desktop PDF viewer and its plug-ins. It
 * does most of this by reading and writing registry keys under the product's year-specific hive,
 * machine Run entries, shortcuts and files. StaticInit must run first to set up the shared
 * registry wrapper, logger and message box helper. Each instance then creates four sub-managers
 * that receive it, and Load, Save, ProcessInstall and ProcessUninstall call into them in a fixed
 * order. Static caches hold the edition, the installed version years and the dominant version, and
 * later steps such as Run entry checks, SendTo shortcuts and install folder lookups build their
 * paths from them. Most methods catch and log their own exceptions and fall back to a default
 * result rather than throwing.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Reflection;
using Microsoft.Win32;
using System.Xml;
using System.Windows.Forms;

using Mirilix.Admin.Library.Properties;
using Mirilix.Brewery;
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI;
using Mirilix.Core.Utilities.Extensions;
using SelviDex;
    
using BBWinAPI = Mirilix.Core.Utilities.Win32Util;
using BBIEPlugIn = Mirilix.Admin.Library.Plugin.IEPlugin2;
using BBOfficePlugIn = Mirilix.Admin.Library.Plugin.OfficePlugin;
using BBJobOptions = Mirilix.Brewery.Utilities;
using BBDirectory = Mirilix.Core.Utilities.IO.BBDirectory;
using BBCore = Mirilix.Core.SharedUtilities;
using BBError = Mirilix.Core.Utilities.GenericRegistryValues;
using BBResP = Mirilix.Plugin.Localization.CoreLoc;
using BBRegistry = SelviDex.BBRegistryFactory; using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; // what SelviDex.BBRegistryFactory returns (the Brewery and 207 hold other IBBRegistry copies)
using BBPref = Mirilix.Core.Utilities.Redline.PreferenceCan;
using BBPrevShare = Mirilix.Core.Utilities.Redline.PreviewShareFile;
using BBWebUtilInfo = Mirilix.Core.Utilities.WebUtilInfo; // 207's (the core has no Mirilix.Core.SharedUtilities.WebUtilInfo)
using BBEmail = Mirilix.Utilities.EmailAttachment; // 194's (035's Mirilix.Core.Utilities copy waits in the core for 087)
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace Mirilix.Admin.Library
{
    public partial class AdminManager
    {
        #region Fields (and field-related definitions)

        /// <summary>
        /// Value name under the machine's base key; DominantRevuVersion adopts its string only when
        /// RevuVersions also lists that exact string as installed.
        /// </summary>
        public const string ACTIVE_REVU_VERSION = "ActiveRevuVersion";
        /// <summary>
        /// Value names in the machine Run key; CheckAndUpdateInstallUser and
        /// CheckAndUpdatePrintMonitor keep them current, and RemoveRunKeys deletes them or their
        /// "_2016" variants.
        /// </summary>
        public const string BB_INSTALL_USER_KEY = "BbInstallUser";
        public const string BB_PRINT_MONITOR_KEY = "BbPrintMonitor";
        /// <summary>
        /// Executable name that is both written into the print monitor Run entry and searched for
        /// in it; CheckPrintMonitor and UpdateRunKeyBBPrintTo2016 combine it with an install
        /// folder.
        /// </summary>
        public const string BB_PRINT_MON_EXE = "BBPrint.exe";
        /// <summary>
        /// Prefix for names passed to log.Begin and some error logs, so that entries read as
        /// AdminManager.MethodName.
        /// </summary>
        private const string CLASS_NAME = "AdminManager.";

        /// <summary>
        /// Shared message box helper
        /// </summary>
        public static BBMsgBox bbMsgBox;

        /// <summary>
        /// Set at the start of ProcessUninstall; while it is true, CheckAndUpdate, Load and Save
        /// skip rewriting the Run entries, so an uninstall does not register the startup programs
        /// again.
        /// </summary>
        public bool inUninstalling;
        
        /// <summary>
        /// Product name w/o year
        /// </summary>
        public const string PRODUCT_NAME_SHORT = "Mirilix Revu";
        
		/// <summary>
		/// Company name w/o year
		/// </summary>
        public const string COMPANY_NAME_SHORT = "Mirilix";
        /// <summary>
        /// ProgId that marks this viewer in a .pdf UserChoice key; IsRevuDefaultPDFUserChoice
        /// compares the Progid value against it, and ClearUserChoiceHelper writes it back when
        /// restoring.
        /// </summary>
        private const string REVU_SHELL_KEY = "RedlinePDFfile";

        /// <summary>
        /// Value name under the user's base key that caches the last Hash seen in a UserChoice
        /// naming this viewer; the next three are the UserChoice subkey name and its Progid and
        /// Hash value names.
        /// </summary>
        private const string REG_HASH_CACHE = "UserChoiceHashCache";
        private const string REG_USER_CHOICE = "UserChoice";
        private const string REG_PROGID = "Progid";
        private const string REG_HASH = "Hash";
        private const string INSTALL_FOLDER = "InstallFolder";

        /// <summary>
        /// Registry key to for disabling the print to printer feature
        /// </summary>
        public const string REG_KEY_NO_INSTALL_PRINTER = "NoInstallPrinter";
        /// <summary>
        /// Value name under the Regstein machine key where CheckProxyRequiredInstall stores 1 or 0.
        /// </summary>
        public const string PROXY_REQUIRED = "ProxyRequired";

        /// <summary>
        /// Library logger
        /// </summary>
        public static ILogger log = null;

        public static bool BootSection = false;

        /// <summary>
        /// The ping task started while booting, if any; the user step waits for it before closing the log
        /// </summary>
        public static System.Threading.Tasks.Task BootPingTask = null;

        /// <summary>
        /// -1 means the edition has not been read yet; Edition keeps retrying the registry read on
        /// each access until the key can be opened.
        /// </summary>
        private static int m_iEdition = -1;
        /// <summary>
        /// Last value read or written by AutoCheckOutEnabled; the getter returns it unchanged when
        /// its registry read fails.
        /// </summary>
        private static bool _AutoCheckOutEnabled = false;

        /// <summary>
        /// Set from ProcessInstall's argument; BrowserPluginAdd does anything only while this is 0.
        /// </summary>
        public static int QuantityLinkDisable = 0;

        /// <summary>
        /// Log file name that StaticInit opens through the utilities factory.
        /// </summary>
        public const string LOG_PBADMIN = "Mirilix Plugins Administrator.log";
        /// <summary>
        /// Backing field of Silent; the constructor clears it, and ProcessInstall,
        /// ProcessInstallUser and ProcessUninstall set it to true.
        /// </summary>
        private bool m_bSilent;

        /// <summary>
        /// Determines whether the install flag Internet Explorer is checked
        /// </summary>
        public bool IsBrowserPluginChecked { get; set; }

        /// <summary>
        /// Bit tested in the install flags by BrowserPluginAdd. Flags 34 give 34 &amp; 32 = 32, so
        /// the shim is enabled; flags 2 give 0, so it is disabled.
        /// </summary>
        public const int INSTALL_FLAG_IE = 32;

        /// <summary>
        /// Shell notification values for SHChangeNotify after a user's .pdf association changes:
        /// "association changed", with both item pointers passed as zero.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 0x08000000;
        private const int SHCNF_IDLIST = 0x0000;

        #endregion

        #region StaticInit

        /// <summary>
        /// Registry wrapper shared by every static and instance member. It is assigned in
        /// StaticInit and again in each constructor, so one of them must run before Edition,
        /// AutoCheckOutEnabled, RevuVersions or DominantRevuVersion is read.
        /// </summary>
        private static IBBRegistry _registry;

        /// <summary>
        /// These static readonly paths are built during type initialization from the brand's
        /// product year, so the utilities factory must already work before StaticInit. For a year
        /// "2019", this one is Software\Mirilix Software\2019.
        /// </summary>
        public static readonly string REG_KEY_MIRILIX = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
        private static readonly string REG_KEY_MIRILIX_WOW = "SOFTWARE\\Wow6432Node\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
        public static readonly string REG_KEY_PLUGINS = "SOFTWARE\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";
        public static readonly string REGSTEIN_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Regstein";

        /// <summary>
        /// ABBYY_LICENSE_VERSION is a const, so its later position does not matter here; the result
        /// is ABBYY\SDK\11\Licenses, taken relative to the common application data folder.
        /// </summary>
        public static readonly string ABBYY_LICENSE_RELATIVE_DIR = "ABBYY\\SDK\\" + ABBYY_LICENSE_VERSION + "\\Licenses";
        /// <summary>
        /// Source folder of the license file, relative to the common program files folder;
        /// SetupInstallABBYYLicenses copies from here into the data folder above.
        /// </summary>
        public static readonly string ABBYY_BB_COMMON_FILES_RELATIVE_DIR = "Mirilix Software\\Mirilix Revu\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\" + ABBYY_LICENSE_RELATIVE_DIR;
        public const int ABBYY_LICENSE_VERSION = 11;
        public const string ABBYY_LICENSE_FILENAME = "XXXX-XXXX-XXXX-XXXX-XXXX-XXXX.ABBYY.LocalLicense";  

        /// <summary>
        /// Brewery key of the running product year and CheckPrintMonitor's default key;
        /// BREWERY_REG_KEY_FMT builds the same path for any other year.
        /// </summary>
        public static readonly string BREWERY_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45";

        /// <summary>
        /// Year-independent key. On the machine it holds the active version value, the year subkeys
        /// scanned by GetRevuVersionsFromRegistry and the NoInstallPrinter flag; for the user it
        /// holds the UserChoice hash cache.
        /// </summary>
        public const string REG_KEY_MIRILIX_BASE = "Software\\Mirilix Software";
        private const string REG_KEY_MIRILIX_WOW_BASE = "SOFTWARE\\Wow6432Node\\Mirilix Software";
        /// <summary>
        /// Cache of installed version subkey names, filled lazily by RevuVersions.
        /// </summary>
        private static List<string> sRevuVersions;
        /// <summary>
        /// Backing field of IsInstalling, which Save consults before turning the default viewer
        /// off.
        /// </summary>
        private bool _isInstalling;
        
        /// <summary>
        /// Call once before any static member or logging is used. The alternate system folder is
        /// set before the log is opened, so its error text is held and only written after OpenLog.
        /// Visual styles are enabled before any form or message box exists. The message box helper
        /// is built last because it takes the logger.
        /// </summary>
        public static void StaticInit()
        {
            _registry = BBRegistry.GetRegistry();

            log = UtilitiesFactory.Worker.GetLogger();

            // Errors from the registry value helpers are written to the same logger from here on.
            BBError.Logger = log;
            
            string error = BBWinAPI.SetAlternateSystem32DllFolder();
            Application.EnableVisualStyles();
            
            BBPref.Initialize();

            UtilitiesFactory.Worker.OpenLog(log, LOG_PBADMIN, "Mirilix Revu Plugins Administrator");

            if (!string.IsNullOrEmpty(error))
            {
                log.Log(error);
            }

            bbMsgBox = new BBMsgBox("Mirilix.Admin.Library.Properties.Resources", Assembly.GetExecutingAssembly(), null, AdminConst.APP_NAME, log);
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Form for callers with no owner window; ParentForm is then null and dialogs have no
        /// owner.
        /// </summary>
        public AdminManager() : this(null)
        {
        }

        /// <summary>
        /// Every instance reassigns the shared static registry wrapper. It passes itself to the
        /// four sub-managers, which all receive this same instance.
        /// </summary>
        public AdminManager(Form pParentForm)
        {
            _registry = BBRegistry.GetRegistry();
            ParentForm = pParentForm;
            m_bSilent = false;
            PendingDominantRevuVersion = null;
            PreserveUserChoice = false;
            IsBrowserPluginChecked = false;
            Silent = false;
            ManagePlugins = new ManagePlugins(this);
            ManageNetConfig = new ManageNetConfig(this);
            ManagePrinter = new ManagePrinter(this);
            ManageAcadPageSize = new ManageAcadPageSizes(this);
        }

        #endregion

        #region Class fields

        /// <summary>
        /// Localized general exception message
        /// </summary>
        public static string GeneralException
        {
            get
            {
                return BBResP.Translated.ErrorGeneralException;
            }
        }

        /// <summary>
        /// Created once in the constructor; Load and Save call the four sub-managers in the order
        /// plugins, network config, printer, page sizes.
        /// </summary>
        public ManagePlugins ManagePlugins { get; }

        public ManageNetConfig ManageNetConfig { get; }

        public ManagePrinter ManagePrinter { get; }

        public ManageAcadPageSizes ManageAcadPageSize { get; }

        /// <summary>
        /// Cache behind DominantRevuVersion. Save compares PendingDominantRevuVersion with this raw
        /// field, which stays null until DominantRevuVersion has been read once.
        /// </summary>
        private static string sDominantRevuVersion = null;

        /// <summary>
        /// Edition of the dominant version of Revu.
        /// </summary>
        public static int Edition
        {
            // Reads the Edition value from the product-year machine key once and caches it. A
            // missing value gives 0, while a missing key or a failed read leaves -1, so the next
            // access tries again.
            get
            {
                if (m_iEdition == -1)
                {
                    try
                    {
                        IBBRegistryKey key = _registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear);
                        if (key != null)
                        {
                            m_iEdition = (int)key.GetValue("Edition", 0);
                            key.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Err(null, null, e);
                    }
                }
                return m_iEdition;
            }
        }
        /// <summary>
        /// Manipulator for enabling/disabling the Auto CheckOut feature of Revu
        /// </summary>
        public static bool AutoCheckOutEnabled
        {
            // Reads the registry on every access rather than trusting the cache; a nonzero
            // AutoCheckOut DWORD means true. A missing key makes the read throw, which is logged,
            // and the last cached value is returned.
            get
            {
                IBBRegistryKey key = null;
                try
                {
                    key = _registry.CurrentUser.OpenSubKey(REG_KEY_MIRILIX);
                    _AutoCheckOutEnabled = Convert.ToBoolean((int)key.GetValue("AutoCheckOut", 0));
                }
                catch (Exception e)
                {
                    log.Err("AdminManager.AutoCheckOut", string.Empty, e);
                }
                finally
                {
                    if (key != null)
                        key.Close();
                }

                return _AutoCheckOutEnabled;
            }
            // Writes only when the value differs from the cache, first to the user's product-year
            // key and then, on 64-bit Windows, to the Wow6432Node copy, which is created if
            // absent. The cache changes only after all writes succeed, so a failure leaves it
            // stale and a later set tries again.
            set
            {
                if (value != _AutoCheckOutEnabled)
                {
                    try
                    {
                        IBBRegistryKey key = _registry.CurrentUser.OpenSubKey(REG_KEY_MIRILIX, true);
                        key.SetValue("AutoCheckOut", value, RegistryValueKind.DWord);
                        key.Close();
                        if (Environment.Is64BitOperatingSystem)
                        {
                            key = _registry.CurrentUser.CreateSubKey(REG_KEY_MIRILIX_WOW);
                            key.SetValue("AutoCheckOut", value, RegistryValueKind.DWord);
                            key.Close();
                        }
                        _AutoCheckOutEnabled = value;
                    }
                    catch (Exception e)
                    {
                        log.Err("AdminManager.AutoCheckOut", string.Empty, e);
                    }
                }
            }
        }

        /// <summary>
        /// Whether the Office plug-in converts with Aspose ("UseAspose" under Plugins\Office: "1", or no value, means yes)
        /// </summary>
        public static bool UseAspose
        {
            // A missing Office key, a missing value or the string "1" all mean true; any other
            // string, such as "0", is false. A read failure is logged and also yields true, and
            // finally closes the key even on these early returns.
            get
            {
                IBBRegistryKey key = null;
                try
                {
                    key = _registry.CurrentUser.OpenSubKey(REG_KEY_PLUGINS + "\\Office");
                    return key == null || key.GetValue("UseAspose") == null || (string)key.GetValue("UseAspose") == "1";
                }
                catch (Exception e)
                {
                    log.Err("AdminManager.UseAspose", string.Empty, e);
                    return true;
                }
                finally
                {
                    if (key != null)
                        key.Close();
                }
            }
            // Creates the Office key if needed and stores "1" or "0" as a string, matching the
            // string comparison in the getter.
            set
            {
                try
                {
                    IBBRegistryKey key = _registry.CurrentUser.CreateSubKey(REG_KEY_PLUGINS + "\\Office");
                    key.SetValue("UseAspose", value ? "1" : "0");
                    key.Close();
                }
                catch (Exception e)
                {
                    log.Err("AdminManager.UseAspose", string.Empty, e);
                }
            }
        }

        /// <summary>
        /// Get/set the NoInstallPrinter registry key
        /// </summary>
        /// <param name="pSetKey">if true, sets the key to 1</param>
        /// <returns>true if disabled</returns>
        public bool NoInstallPrinter(bool pSetKey = false)
        {
            // The base key is opened through CreateSubKey, so it is created when absent even for a
            // read. A read returns true only for the value 1, and a missing value counts as 0.
            // Setting only ever writes 1, so this method can turn the flag on but not off.
            // Failures log and return false, which ProcessInstall treats as "install the printer".
            IBBRegistryKey k = null;
            try
            {
                k = _registry.LocalMachine.CreateSubKey(REG_KEY_MIRILIX_BASE);
                if (k != null)
                {
                    if (pSetKey)
                    {
                        k.SetValue(REG_KEY_NO_INSTALL_PRINTER, 1, RegistryValueKind.DWord);
                        return true;
                    }
                    
                    var d = (int)k.GetValue(REG_KEY_NO_INSTALL_PRINTER, 0);
                    return (d == 1);                    
                }
                
                return false;
            }
            catch (Exception e)
            {
                log.Err(CLASS_NAME + "NoInstallPrinter", null, e);
                return false;
            }
            finally
            {
                if (null != k) k.Close();
            }
        }

        /// <summary>
        /// List of all the Revu versions currently installed
        /// </summary>
        public static List<string> RevuVersions
        {
            // Lazy. An empty list triggers a new scan just like null, so on a machine without
            // valid version subkeys every access scans the registry again.
            get
            {
                if (sRevuVersions == null || sRevuVersions.Count == 0)
                    GetRevuVersionsFromRegistry();
                return sRevuVersions;
            }
        }

        /// <summary>
        /// Gets the dominant revu version string YYYY for the
        /// current setup.
        /// </summary>
        public static string DominantRevuYear
        {
            // Expands a two-character version to a four-digit year by prefixing "20": "20" becomes
            // "2020", while "2019" passes through unchanged.
            get
            {
                if (DominantRevuVersion.Length == 2)
                    return string.Format("20{0}", DominantRevuVersion);
                return DominantRevuVersion;
            }
        }

        /// <summary>
        /// Gets the YY Year of the revu version that is considered dominant.
        /// This is the product year, or the active version set in the registry when that version is installed.
        /// </summary>
        public static string DominantRevuVersion
        {
            // Resolved once and then cached. It starts from the product year with anything after
            // the first dot removed, then takes the machine's active version value instead when
            // RevuVersions lists that string. A registry failure is logged and the product-year
            // value is kept.
            get
            {
                if (string.IsNullOrEmpty(sDominantRevuVersion))
                {
                    //use product year first.
                    sDominantRevuVersion = UtilitiesFactory.Worker.GetBrand().ProductYear;
                    //strip out build number
                    if (sDominantRevuVersion.Contains("."))
                        sDominantRevuVersion = sDominantRevuVersion.Substring(0,
                            sDominantRevuVersion.IndexOf("."));

                    //use the active version instead, if it is installed
                    try
                    {
                        var key = _registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX_BASE);
                        if (key != null)
                        {
                            var active = (string)key.GetValue(ACTIVE_REVU_VERSION);
                            //check if the active version is in fact installed
                            if (!String.IsNullOrEmpty(active) && RevuVersions.Contains(active))
                            {
                                sDominantRevuVersion = active;
                            }
                            key.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Err("DominantRevuVersion", null, e);
                    }
                }
                // Runs on every access and rewrites the cache. Only four-character values whose
                // third character is not '1' are cut to their last two: "2020" becomes "20", while
                // "2016" and "2019" stay, which is why CreateSendToShortcuts can compare against
                // "2016".
                if  (sDominantRevuVersion.Length == 4 && sDominantRevuVersion[2] != '1')
                    sDominantRevuVersion = sDominantRevuVersion.LastNCharacters(2);
                return sDominantRevuVersion;
            }
        }

        /// <summary>
        /// Queries the registry for revu versions
        /// </summary>
        /// <returns></returns>
        private static void GetRevuVersionsFromRegistry()
        {
            // Replaces the cache with a new list before scanning, so entries from an earlier scan
            // never survive. Only numeric subkey names count, and "0" is excluded. With subkeys
            // "0", "20", "2019" and "Plugins", only "20" and "2019" are checked further.
            sRevuVersions = new List<string>();
            IBBRegistryKey key = null;
            try
            {
                key = _registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX_BASE); 
                if (key != null)
                {
                    string[] subKeys = key.GetSubKeyNames();
                    foreach (string subKey in subKeys)
                    {
                        // Scan subkeys for revu versions, adding them if they pass validation
                        int subKeyAsInt;
                        if (int.TryParse(subKey, out subKeyAsInt))
                        {
                            if (subKeyAsInt == 0)
                                continue; //Version 0 used to store generic settings ignore, since it cannot be an actual installed version.
                            // A version is kept only when a non-empty build number is recorded for
                            // it; an empty or null result drops the subkey.
                            string viewerBuildNumber = BBError.GetRegistryRevuBuildNumber(subKey);
                            if (!string.IsNullOrEmpty(viewerBuildNumber))
                            {
                                sRevuVersions.Add(subKey);
                            }
                        }

                    }
                }

            }
            catch (Exception e)
            {
                // After a failure the partial list is kept when it already holds the product year;
                // otherwise it is reduced to the product year alone, so a failed scan still lists
                // the running version.
                log.Err("AdminManager.GetRevuVersionsFromRegistry", "", e);

                // For now, just set the base value
                var year = UtilitiesFactory.Worker.GetBrand().ProductYear;
                if (!sRevuVersions.Contains(year))
                {
                    sRevuVersions.Clear();
                    sRevuVersions.Add(year);
                }
            }
            finally
            {
                if (key != null) key.Close();
            }
        }

        #endregion

        #region Function/Methods





        #region Install/Uninstall/Upgrade Process
        


        /// <summary>
        /// Both SendTo shortcuts target Stapler.exe in the dominant version's brewery install
        /// folder; the printer shortcut adds the bbprintsendto argument. When that brewery key is
        /// missing, the target stays the bare file name. For the "2016" version the executable sits
        /// under Printer Support, and DominantRevuVersion keeps that value as four characters, so
        /// the comparison can match. Failures are only logged.
        /// </summary>
        private void CreateSendToShortcuts()
        {
            try
            {
                string brewKey = (string.Format(BREWERY_REG_KEY_FMT, DominantRevuVersion));
                IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(brewKey);
                string installFolder = "Stapler.exe";
                if (key != null)
                {
                    installFolder = (string)key.GetValue(INSTALL_FOLDER);
                    if (DominantRevuVersion == "2016")
                        installFolder += "\\Printer Support";
                    installFolder += "\\Stapler.exe";
                    key.Close();
                }

                // Send To shortcuts
                string sendToFolder = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
                Win32Util.CreateShortcut(BBResP.Translated.StrShortcutSendToStapler,
                    Path.Combine(sendToFolder, BBResP.Translated.StrShortcutNameStapler), installFolder);
                Win32Util.CreateShortcut(BBResP.Translated.StrShortcutSendToPrinter,
                    Path.Combine(sendToFolder, BBResP.Translated.StrShortcutNamePrinter), installFolder,
                    "bbprintsendto");
                
            }
            catch (Exception e)
            {
                log.Err("AdminManager.CreateSendToShortcuts", null, e);
            }
        }

        /// <summary>
        /// Deletes the two SendTo links by their localized names plus .lnk; a missing link is
        /// skipped, and any other failure is logged.
        /// </summary>
        private void RemoveSendToShortcuts()
        {
            try
            {
                string sendToFolder = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
                string stapler =
                    Path.Combine(sendToFolder, BBResP.Translated.StrShortcutNameStapler + ".lnk");
                string printer =
                    Path.Combine(sendToFolder, BBResP.Translated.StrShortcutNamePrinter + ".lnk");
                if (File.Exists(stapler)) File.Delete(stapler);
                if (File.Exists(printer)) File.Delete(printer);               
            }
            catch (Exception e)
            {
                log.Err("AdminManager.RemoveSendToShortcuts", null, e);
            }
        }

        /// <summary>
        /// Removing first lets CreateSendToShortcuts write fresh links aimed at the new dominant
        /// version's folder; Save calls this when the dominant version changes.
        /// </summary>
        private void SwitchSendToShortcuts()
        {
            RemoveSendToShortcuts();
            CreateSendToShortcuts();
        }
        /// <summary>
        /// Creates shortcuts on the common desktop, named with the product short name or the
        /// localized stapler name plus the product year. The viewer shortcut uses the edition as
        /// icon index when it is 1 or 2, and 0 otherwise. For edition 2 the icon location is
        /// "&lt;install folder&gt;\Revu\Revu.exe,2".
        /// </summary>
        private void CreateDesktopShortcuts(bool pDeskRevu, bool pDeskStapler)
        {
            try
            {
                //==============================
                // shortcuts
                //==============================
                string desktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                string installFolder = string.Empty;

                if (pDeskRevu)
                {
                    IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_MIRILIX);
                    if (key != null)
                    {
                        installFolder = (string)key.GetValue(INSTALL_FOLDER) + "\\Revu\\Revu.exe";
                        key.Close();
                    }
                    int iconResource = 0;

                    if ((Edition == 1) || (Edition == 2))
                        iconResource = Edition;

					Win32Util.CreateShortcut(BBResP.Translated.StrShortcutDescRevu,
                        Path.Combine(desktop,
                                     string.Format("{0} {1}", PRODUCT_NAME_SHORT, UtilitiesFactory.Worker.GetBrand().ProductYear))
                                     , installFolder
                                     , null
                                     , string.Format("{0},{1}", installFolder, iconResource));
                }

                if (pDeskStapler)
                {
                    IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(AdminConst.BREWERY_REG_KEY);
                    if (key != null)
                    {
                        installFolder = (string)key.GetValue(INSTALL_FOLDER) + "\\Stapler.exe";
                        key.Close();
                    }

                    Win32Util.CreateShortcut(BBResP.Translated.StrShortcutDescStapler,
                        Path.Combine(desktop,
                                     string.Format("{0} {1}", BBResP.Translated.StrShortcutNameStapler, UtilitiesFactory.Worker.GetBrand().ProductYear))
                        , installFolder);
                }
            }
            catch (Exception e)
            {
                log.Err("AdminManager.CreateDesktopShortcuts", null, e);
            }
        }

        /// <summary>
        /// Removes the SendTo links, then the two common-desktop links under the same names
        /// CreateDesktopShortcuts builds plus .lnk, then the taskbar pins. An exception stops the
        /// remaining steps and is logged.
        /// </summary>
        private void RemoveAllShortcuts()
        {
            try
            {
                //send to shortcuts
                RemoveSendToShortcuts();
                
                // desktop shortcuts
                string desktop = "";
                desktop = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);

                var desktopRevu = Path.Combine(desktop,
                                     string.Format("{0} {1}{2}", PRODUCT_NAME_SHORT, UtilitiesFactory.Worker.GetBrand().ProductYear, ".lnk"));
                var desktopStapler = Path.Combine(desktop,
                                     string.Format("{0} {1}{2}", BBResP.Translated.StrShortcutNameStapler, UtilitiesFactory.Worker.GetBrand().ProductYear, ".lnk"));
                if (File.Exists(desktopRevu)) File.Delete(desktopRevu);
                if (File.Exists(desktopStapler)) File.Delete(desktopStapler);

                RemoveTaskbarPinnedShortcuts();
            }
            catch (Exception e)
            {
                log.Err("AdminManager.CreateShortcuts", null, e);
            }
        }

        /// <summary>
        /// For editions 1 and 2, sets the icon index of the start menu links to the edition number;
        /// edition 0 returns at once, and any other value, including the unread -1, does nothing.
        /// Both the plain link name and the name with the localized 32-bit suffix are tried, and
        /// only links that exist are changed.
        /// </summary>
        private void ModifyRevuIconIndices()
        {
            if (Edition == 0)
                return;

            if ((Edition == 1) || (Edition == 2))
            {
                try
                {
                    string startMenuBase = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), string.Format("Programs\\Mirilix Software\\Revu {0}", UtilitiesFactory.Worker.GetBrand().ProductYear));
                    string installFolder = string.Empty;
                    IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_MIRILIX);
                    if (key != null)
                    {
                        installFolder = (string)key.GetValue(INSTALL_FOLDER) + "\\Revu\\Revu.exe";
                        key.Close();

                    }
                    List<string> startMenuFolders = new List<string>();
                    startMenuFolders.Add(string.Format("{0} {1}", PRODUCT_NAME_SHORT, UtilitiesFactory.Worker.GetBrand().ProductYear));
                    startMenuFolders.Add(string.Format("{0} {1} ({2})", PRODUCT_NAME_SHORT, UtilitiesFactory.Worker.GetBrand().ProductYear, BBResP.Translated.Str32bit));
                    foreach (string folder in startMenuFolders)
                    {
                        string path = Path.Combine(startMenuBase, folder + ".lnk");
                        if (File.Exists(path))
                        {
                            if (!Win32Util.ModifyShortcutIcon(path, string.Format("{0},{1}", installFolder, Edition)))
                            {
                                log.Debug("AdminManager.ModifyRevuIconIndices", "Unable to modify Revu start menu shortcut icon");
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    log.Err("AdminManager.ModifyRevuIconIndices", null, e);
                }
            }
        }

        /// <summary>
        /// Works through the Shell.Application COM object with late binding. For each Mirilix*.lnk
        /// directly in the user's pinned taskbar folder, it looks for a verb whose text, lowercased
        /// and with '&amp;' removed, equals the literal English "unpin from taskbar". It invokes
        /// that verb and then deletes the link file. A failure on one file is swallowed so the
        /// others are still tried; only setup failures are logged.
        /// </summary>
        private void RemoveTaskbarPinnedShortcuts()             // Bug 104627 and 104652
        {
            try
            {
                string pinnedFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                            "Microsoft\\Internet Explorer\\Quick Launch\\User Pinned\\TaskBar");
                if (System.IO.Directory.Exists(pinnedFolder))
                {
                    dynamic shellApp = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                    var files = System.IO.Directory.GetFiles(pinnedFolder, "Mirilix*.lnk", System.IO.SearchOption.TopDirectoryOnly);
                    if (files.Length > 0)
                    {
                        log.Debug("RemoveTaskbarPinnedShortcuts", "Identified at least one Mirilix shortcut pinned to taskbar, attempting removal ...");


                        foreach (var file in files)
                        {
                            try
                            {
                                string dir = System.IO.Path.GetDirectoryName(file);
                                string name = System.IO.Path.GetFileName(file);
                                var folderExplorer = shellApp.NameSpace(dir);
                                var fileExplorer = folderExplorer.ParseName(name);
                                var listVerbs = fileExplorer.Verbs();
                                for (int i = 0; i < listVerbs.Count(); i++)
                                {
                                    var verb = listVerbs.Item(i);
                                    if (((String)verb.Name.Replace("&", string.Empty).ToLower()).Equals("unpin from taskbar"))
                                    {
                                        verb.DoIt();
                                        log.Debug("", "Performed unpin action on: " + file);
                                        break;
                                    }
                                }

                                System.IO.File.Delete(file);
                                log.Debug("", "Removed taskbar shortcut: " + file);
                            } 
                            catch
                            {

                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
            }
        }

        
        
        
        /// <summary>
        /// Performs the complete install user section
        /// </summary>
        public void ProcessInstallUser(string pNetConfigPathDefault, string pYear)
        {
            // Compares the plug-in version strings in the machine key with those the user last
            // received. Only when a machine value is present and differs does it reinstall the
            // user plug-ins, apply the network config, copy the default page size, recreate the
            // SendTo shortcuts and record the machine versions for the user. Example: machine
            // Version "1.2" with no user Version runs the update, and a second call then returns
            // early. The early return also skips the debug-logging flag at the end, but finally
            // still closes the log section.
            try
            {
                m_bSilent = true;

                log.Begin(CLASS_NAME + "ProcessInstallUser");
                string instPlugVer = null;
                string instPlugVerACAD = null;
                string instPlugVerSW = null;
                string netConfigToUse = pNetConfigPathDefault;

                //Examine the machine and current user keys to determine if
                //we need to update the user section
                IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_PLUGINS, false);
                if (key != null)
                {
                    instPlugVer = (string)key.GetValue("Version");
                    instPlugVerACAD = (string)key.GetValue("VersionACAD");
                    instPlugVerSW = (string)key.GetValue("VersionSW");
                    // A default of "-" is kept as is. Any other default yields to the machine's
                    // NetConfigPath when that value is present, and the result is trimmed; a
                    // non-string value becomes null.
                    if (netConfigToUse != "-")
                    {
                        netConfigToUse = key.GetValue("NetConfigPath", pNetConfigPathDefault) as string;
                        if (netConfigToUse != null)
                        {
                            netConfigToUse = netConfigToUse.Trim();
                        }
                    }
                    key.Close();
                }

                string instUserVer = null;
                string instUserVerACAD = null;
                string instUserVerSW = null;
                key = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS, false);
                if (key != null)
                {
                    instUserVer = (string)key.GetValue("Version");
                    instUserVerACAD = (string)key.GetValue("VersionACAD");
                    instUserVerSW = (string)key.GetValue("VersionSW");
                    key.Close();
                }
                if (instPlugVer != null && instUserVer != instPlugVer
                  || instPlugVerACAD != null && instUserVerACAD != instPlugVerACAD
                  || instPlugVerSW != null && instUserVerSW != instPlugVerSW)
                {               
                    // Fallback flag set used when the machine key has no InstFlags value;
                    // ProcessInstall writes that value before it calls this method.
                    int instFlags = 2047;
                    try
                    {
                        key = _registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_PLUGINS);
                        if (key != null)
                        {
                            instFlags = (int)key.GetValue("InstFlags", instFlags);
                            key.Close();
                        }
                    }
                    catch (Exception e)
                    {
                        log.Err(null, null, e);
                    }

                    try
                    {
                        // Clears the user's media plug-in key before AddUserPlugins fills in the
                        // user plug-ins again; a missing key throws, and that is ignored.
                        _registry.CurrentUser.DeleteSubKeyTree(AdminConst.MEDIA_PLUGINS_REG_KEY);
                    }
                    catch 
                    {
                        //when the key does not exist some unmanaged exception gets thrown. Ignore it
                    }

                    ManagePlugins.AddUserPlugins(instFlags, pYear);
                    try
                    {
                        // "-" turns the net manager off and removes its settings. Any other
                        // non-empty path has '?' turned into spaces and is saved as the managed
                        // folder. Null or empty changes nothing, and failures here are dropped
                        // without logging.
                        if (!string.IsNullOrEmpty(netConfigToUse))
                        {
                            if (netConfigToUse == "-")
                            {
                                ManageNetConfig.UseNetManager = false;
                                ManageNetConfig.NetManagedLocation = null;
                                ManageNetConfig.Remove();
                            }
                            else
                            {
                                netConfigToUse = netConfigToUse.Replace("?", " ");
                                ManageNetConfig.SetManagedFolder(netConfigToUse, true);
                                ManageNetConfig.Save();
                            }
                        }
                    }
                    catch (Exception ) {}

                    //if a default page size is found in local machine, copy this default page size to current user
                    try
                    {
                        // Copies DefaultPageSize from the dominant version's printer driver key on
                        // the machine to the same path in the user hive, and only when it is
                        // non-empty. A missing machine key throws inside this try, and nothing is
                        // copied.
                        string APS = string.Format(@"Software\Mirilix Software\{0}\Brewery\V45\Printer Driver", DominantRevuVersion);
                        IBBRegistryKey machineAPS = _registry.LocalMachine.OpenSubKey(APS);
                        string strPageSize = (string)machineAPS.GetValue("DefaultPageSize");
                        machineAPS.Close();
                        if (strPageSize != null && strPageSize.Length > 0)
                        {
                            IBBRegistryKey userAPS = _registry.CurrentUser.CreateSubKey(APS);
                            userAPS.SetValue("DefaultPageSize", strPageSize);
                            userAPS.Close();
                        }
                    }
                    catch { }  //Get local machine or key create must not have worked
                    
                    //Send to shortcuts
                    CreateSendToShortcuts();
                }
                else
                {
                    return;
                }
                //Update the user version keys
                key = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS);
                if (key != null)
                {
                    if (instPlugVer != null)
                    {
                        key.SetValue("Version", instPlugVer);
                    }
                    if (instPlugVerACAD != null)
                    {
                        key.SetValue("VersionACAD", instPlugVerACAD);
                    }
                    if (instPlugVerSW != null)
                    {
                        key.SetValue("VersionSW", instPlugVerSW);
                    }

                    key.Close();
                }
                //This normally get set in Admin.Process.Install, however such a process is not
                //executed if this function if invoked from install user IPC call
                //So by calling it here we know we will always have this enabled at installation
                BBError.SetDebugLoggingFlag(true);
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            finally
            {
                log.End();
            }
        }

        /// <summary>
        /// Performs the complete install section
        /// </summary>
        public void ProcessInstall(int pInstFlags, bool pRevuDefault, bool pRevu64, string pDefaultPageSize, string pNetConfigPath
            , string pJobOptionsPath, string pRevuPreferencesPath, bool pRevuQuickLaunch, bool pAnalyticsEnabled
            , bool pDesktopRevuShortcut, bool pDesktopStaplerShortcut, string pYear, int pQLinkDisable)
        {
            // Order matters here. The pending dominant version is set before Save applies it,
            // InstFlags is written before ProcessInstallUser reads it back, and
            // QuantityLinkDisable is set before BrowserPluginAdd checks it. The printer is
            // uninstalled, then reinstalled after a one-second pause unless NoInstallPrinter is
            // set. An exception reaching this level skips every later step.
            try
            {
                m_bSilent = true;
                Silent = true;
                log.Begin(CLASS_NAME + "ProcessInstall");
                log.Log("Installing as " + Environment.UserName);
                //This is a a flag that needs to be made one off only on install
                BBError.SetDebugLoggingFlag(true);


                // The installing year becomes the pending dominant version when the caller asks
                // for it or when at most one version is listed; otherwise the current dominant
                // version stays.
                if (pRevuDefault || RevuVersions.Count <= 1)
                {
                    PendingDominantRevuVersion = pYear;
                }

                //before updating, check to see if this is a new install or an upgrade install
                bool upgrade = GetUpgradeFlag();

                // Printer removal and installation run only on NT-family platforms.
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {

                    // Republish enum for default page sizes
                    ManagePrinter.SetPageSize(pDefaultPageSize);

                    //uninstall printer to remove outdated files
                    log.Log(null, "Uninstalling Printer.");
                    ManagePrinter.PrinterUninstall(false);

                    //block until I/O complete to free driver files
                    System.Threading.Thread.Sleep(1000);

                    //install printer
                    if (!NoInstallPrinter())
                    {
                        log.Log(null, "Installing Printer.");
                        ManagePrinter.PrinterInstall(null); // no year: PrinterInstall takes the running product's
                        log.Log(null, "Printer Installed.");
                    }
                }

                //Update registry install flags
                try
                {
                    // CreateSubKey also creates the machine plug-in key on a first install, so the
                    // flags always have a place to go.
                    IBBRegistryKey key = _registry.LocalMachine.CreateSubKey(AdminConst.REG_KEY_PLUGINS);
                    if (key != null)
                    {
                        key.SetValue("InstFlags", pInstFlags);
                        key.Close();
                    }
                }
                catch (Exception e)
                {
                    log.Err(null, null, e);
                }

                QuantityLinkDisable = pQLinkDisable;

                //Office plugin install/update. (Installs into temp folder also)
                ManagePlugins.PluginAdd(pInstFlags, pYear);

                //post-install configuration
                ManagePrinter.ImageResDefault();
                ManagePrinter.SaveImageResDPIs();
                BrowserPluginAdd(pInstFlags);

                DeployJobOptions(pJobOptionsPath);

                //user configurable items
                Save();

                //user section items / network configuration
                ProcessInstallUser(pNetConfigPath, pYear);

                BBOfficePlugIn.ClearBBSISandbox();
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            finally
            {
                log.End();
            }
        }

        /// <summary>
        /// Copies the file named by ABBYY_LICENSE_FILENAME from the common program files location
        /// into the common application data folder. It creates the target folders and overwrites
        /// any existing copy. The log line is written only after a successful copy; failures are
        /// logged instead.
        /// </summary>
        public static void SetupInstallABBYYLicenses()
        {
            try
            {
                string commonFilesPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles),
                    ABBYY_BB_COMMON_FILES_RELATIVE_DIR);
                string abbyyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    ABBYY_LICENSE_RELATIVE_DIR);
                Directory.CreateDirectory(abbyyPath);
                string sourcePath = Path.Combine(commonFilesPath, ABBYY_LICENSE_FILENAME);
                string targetPath = Path.Combine(abbyyPath, ABBYY_LICENSE_FILENAME);
                File.Copy(sourcePath, targetPath, true);
                log.Log("AdminManager._SetupInstallABBYYLicenses", "Copying ABBYY file from: " + sourcePath + " to: " + targetPath);
            }
            catch (Exception ex)
            {
                log.Err("AdminManager._SetupInstallABBYYLicenses", null, ex);
            }
        }
        /// <summary>
        /// Acts only when fewer than two versions are installed, so a remaining version keeps its
        /// license. After deleting the file, it deletes the whole ABBYY folder under common
        /// application data recursively, including anything else inside it. A missing folder
        /// throws, and that is logged.
        /// </summary>
        public static void SetupUninstallABBYYLicenses(int installedRevusCount)
        {
            try
            {
                if (installedRevusCount < 2)
                {
                    string abbyyPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                        ABBYY_LICENSE_RELATIVE_DIR);
                    string deletePath = Path.Combine(abbyyPath, ABBYY_LICENSE_FILENAME);
                    File.Delete(deletePath);
                    //Also delete the associated empty folders
                    Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ABBYY"), true);
                }
            }
            catch (Exception ex)
            {
                log.Err("AdminManager._SetupUninstallABBYYLicenses", null, ex);
            }
        }

        /// <summary>
        /// One-shot read: returns true only when Upgrade_Flag2 under the machine plug-in key is the
        /// string "1", then deletes the value, so a second call returns false. The key is opened
        /// writable for that delete, and failures log and return false.
        /// </summary>
        public bool GetUpgradeFlag()
        {
            bool dataMigrationFlag = false;
            try
            {
                log.Log(null, "Checking Upgrade Flag.");
                IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(REG_KEY_PLUGINS, true);
                if (key != null)
                {
                    string installVersion = (string)key.GetValue("Upgrade_Flag2");
                    dataMigrationFlag = (installVersion == "1");
                    log.Log(null, "Upgrade Flag : " + dataMigrationFlag.ToString());
                    key.DeleteValue("Upgrade_Flag2", false);
                    key.Close();
                }
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            return dataMigrationFlag;
        }

        /// <summary>
        /// Works on the Regstein machine key, which is not created if missing; in that case the
        /// result is false. With pWriteValue it runs the live proxy check, stores 1 or 0 and
        /// returns that result. Otherwise it returns whether the stored value is 1, treating a
        /// missing value as -1, and with pDeleteValue it removes the value after reading it. Any
        /// failure returns false.
        /// </summary>
        public static bool CheckProxyRequiredInstall(bool pWriteValue, bool pDeleteValue)
        {
            IBBRegistryKey k = null;
            try
            {
                k = _registry.LocalMachine.OpenSubKey(REGSTEIN_REG_KEY, (pWriteValue || pDeleteValue));
                if (k != null)
                {
                    if (pWriteValue)
                    {
                        int p = 0;
                        bool b = BBWebUtilInfo.CheckProxyRequired();
                        if (b)
                            p = 1;
                        k.SetValue(PROXY_REQUIRED, p);
                        return (p == 1);
                    }
                    int val = -1;
                    var o = k.GetValue(PROXY_REQUIRED);
                    if (o != null)
                    {
                        val = (int)o;
                    }
                    if (pDeleteValue)
                    {
                        k.DeleteValue(PROXY_REQUIRED, false);
                    }
                    return (val == 1);
                }
                return false;
            }
            catch
            {
                return false;
            }
            finally
            {
                if (k != null)
                    k.Close();
            }
        }

        /// <summary>
        /// Significant for the Admin Applet: if other administrator processes are running, bring them to the top
        /// and return true so that this instance can be terminated. There is no way to really
        /// verify that the currently running admin process hasn't hung or something, so this is somewhat
        /// feeble.
        /// This absolutely must be called before Run() within Main() or a properly functioning
        /// Mirilix Plugins Administrator cannot be guaranteed
        /// </summary>
        /// <returns>true if there are other admin processes running</returns>
        public static bool CheckAdminProcesses()
        {
            // Lists processes with this process's name. If others exist, the first one whose
            // StartInfo has no arguments is shown with ShowWindow command 1 (SW_SHOWNORMAL) and
            // brought to the foreground, and true tells the caller to exit. When none qualifies or
            // anything fails, false lets this instance continue.
            try
            {
                List<Process> procsChecked = new List<Process>();

                Process current = Process.GetCurrentProcess();
                string procName = current.ProcessName;
                procsChecked.AddRange(Process.GetProcessesByName(procName));

                if (procsChecked.Count > 1)
                {
                    //Guaranteed that there are other admin processes too.
                    Process firstOtherProcess = null;
                    foreach (Process proc in procsChecked)
                    {

                        if (current.Id != proc.Id && proc.StartInfo.Arguments.Length == 0)
                        {
                            firstOtherProcess = proc;
                            break;
                        }
                    }
                    if (firstOtherProcess != null)
                    {
                        //bring that window to the front
                        User32.ShowWindow(firstOtherProcess.MainWindowHandle, 1);
                        User32.SetForegroundWindow(firstOtherProcess.MainWindowHandle);
                        return true;
                    }

                }
            }
            catch (Exception ex)
            {
                log.Err("CheckAdminProcesses", null, ex);
            }
            return false;
        }




        /// <summary>
        /// Makes sure the 'Run' entries for the install user process and the BBPrint folder monitor
        /// point to the dominant Revu version.
        /// </summary>
        public void CheckAndUpdate()
        {
            // Skipped entirely while uninstalling, so the Run entries are not put back.
            try
            {
                if (inUninstalling) return;
                CheckAndUpdateInstallUser();
                CheckAndUpdatePrintMonitor();
            }
            catch (Exception e)
            {
                log.Err("AdminManager.Save", null, e);
            }
        }

        /// <summary>
        /// Rewrites the install-user Run value when forced, or when the value lacks the executable
        /// name or the dominant version string. The new value is &lt;install folder&gt;\Pushbutton
        /// PDF\Mirilix Plugins Admin User.exe. A missing value reads as empty, which forces the
        /// rewrite. The key is closed on both paths.
        /// </summary>
        private void CheckAndUpdateInstallUser(bool bForceadd = false)
        {
            try
            {
                string dominantRevu = "";
                IBBRegistryKey k;
                bool newbuild = bForceadd;

                
                k = _registry.LocalMachine.OpenSubKey(REG_RUN_KEY, true);
                try
                {
                    string reg = k.GetValue(BB_INSTALL_USER_KEY, string.Empty) as string;
                    if (!reg.Contains("Mirilix Plugins Admin User.exe") || !reg.Contains(DominantRevuVersion))
                        newbuild = true;
                } catch (Exception )
                {
                    //do nothing, null value will just default to newbuild=true
                }

                if (!newbuild)
                {
                    k.Close();
                    return;
                }

                dominantRevu = "";
                // The folder comes from the dominant version, so after the dominant version
                // changes, the Run entry follows it.
                string revuLocation = GetInstallFolderPath();
                dominantRevu = Path.Combine(revuLocation, "Pushbutton PDF", "Mirilix Plugins Admin User.exe");
                k.SetValue(BB_INSTALL_USER_KEY, dominantRevu);
                k.Close();
            }
            catch (Exception ex)
            {
                log.Err("AdminManager.CheckAndUpdateInstallUser", null, ex);
            }
        }

        /// <summary>
        /// Applies the same rule to the print monitor entry, pointing it at &lt;install
        /// folder&gt;\Revu\BBPrint.exe. For example, with dominant version "2019", a value under a
        /// 2017 folder lacks "2019" and is rewritten.
        /// </summary>
        private void CheckAndUpdatePrintMonitor(bool bForceadd = false)
        {
            try
            {
                var key = _registry.LocalMachine.OpenSubKey(REG_RUN_KEY, true);
                bool newbuild = bForceadd;
                try
                {
                    var reg  = key.GetValue(BB_PRINT_MONITOR_KEY, string.Empty) as string;
                    if (!reg.Contains(BB_PRINT_MON_EXE) || !reg.Contains(DominantRevuVersion))
                        newbuild = true;
                } catch (Exception )
                {
                    //do nothing, null value will just default to newbuild=true
                }

                if (!newbuild)
                {
                    key.Close();
                    return;
                }

                string dominantRevu = "";
                string revuLocation = GetInstallFolderPath();
                dominantRevu = Path.Combine(revuLocation, "Revu", BB_PRINT_MON_EXE);
                key.SetValue(BB_PRINT_MONITOR_KEY, dominantRevu);
                key.Close();
            }
            catch (Exception ex)
            {
                log.Err("AdminManager.CheckAndUpdatePrintMonitor", null, ex);
            }

        }

        /// <summary>
        /// Returns true when any BBPrint process is already running. Otherwise it reads
        /// InstallFolder from the brewery key (the running year's when pKey is null or empty),
        /// starts BBPrint.exe there with -r and returns true once started. A missing key gives
        /// false without starting anything, and a start failure is logged and gives false.
        /// </summary>
        public static bool CheckPrintMonitor(string pKey)
        {
            if (string.IsNullOrEmpty(pKey))
                pKey = BREWERY_REG_KEY;

            bool bReturn = false;

            try
            {
                Process[] monitorsExisting = Process.GetProcessesByName("BBPrint");
                if (monitorsExisting != null && monitorsExisting.Length > 0)
                {
                    bReturn = true;
                }
                else
                {
                    IBBRegistryKey brewKey = _registry.LocalMachine.OpenSubKey(pKey);
                    if (brewKey != null)
                    {
                        string installPath = (string)brewKey.GetValue(INSTALL_FOLDER);
                        installPath = Path.Combine(installPath, BB_PRINT_MON_EXE);
                        brewKey.Close();

                        Process p = new Process();
                        p.StartInfo.FileName = installPath;
                        p.StartInfo.Arguments = "-r";
                        p.Start();
                        bReturn = true;
                    }
                }
            }
            catch (Exception e)
            {
                log.Err("AdminManager.CheckPrintMonitor", null, e);
                bReturn = false;
            }
            return bReturn;
        }
        
        private string GetInstallFolderPath()
        {
            //check both local machine and Wow6432Node keys in order to find the install folder, 
            //in an attempt to help support people who install 32 bit Revu PDF on 64 bit machines.
            string installFolder = "";
            // On 64-bit Windows with 32-bit Revu the Wow6432Node key is tried first; otherwise it
            // is skipped.
            installFolder = GetSpecificInstallFolderPath(DominantRevuVersion, Environment.Is64BitOperatingSystem && !IsRevu64Bit);
            // An empty lookup falls back to a folder under Program Files built from the dominant
            // version, for example ...\Mirilix Software\Mirilix Revu\2019.
            if (string.IsNullOrEmpty(installFolder))
            {
                //One last final check...
                //if for some odd reason we don't have an installfolder, just put it in the Program Files folder.
                installFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles),
                    "Mirilix Software\\Mirilix Revu\\", DominantRevuVersion);
            }

            return installFolder;
        }

        /// <summary>
        /// Reads the Wow6432Node key only when fromWOW is true and that key exists; in every other
        /// case it reads the native Software\Mirilix Software\&lt;year&gt; key. subKeyWOW ends up
        /// naming the key actually read, for the debug line. When neither key opens, the read
        /// throws and is logged, and an empty string is returned, which GetInstallFolderPath treats
        /// as missing.
        /// </summary>
        public string GetSpecificInstallFolderPath(string revuYear, bool fromWOW = false)
        {
            string installFolder = "";
            try
            {
                string subKey = "Software\\Mirilix Software\\" + revuYear;
                string subKeyWOW;
                subKeyWOW = subKeyWOW = "SOFTWARE\\Wow6432Node\\Mirilix Software\\" + revuYear;
                IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(subKeyWOW);
                if (key == null || fromWOW == false)
                {
                    if (key != null) key.Close();
                    subKeyWOW = subKey;
                    key = _registry.LocalMachine.OpenSubKey(subKey);
                }
               log.Debug("AdminManager::GetSpecificInstallFolderPath", "Attempting to open: " + subKeyWOW);
                installFolder = (string) key.GetValue(INSTALL_FOLDER);
                key.Close();

            }
            catch (Exception ex)
            {
                log.Err("GetSpecificInstallFolderPath", "Using installFolder: " + installFolder, ex);
            }

            return installFolder;
        }

        /// <summary>
        /// Defaults to %TEMP%\Mirilix Software\. When the year's brewery key exists, the result is
        /// the temp folder plus its TempFolder value plus a backslash; TempFolder "X" gives
        /// %TEMP%\X\. Any failure keeps the default.
        /// </summary>
        public string GetTempPath(string revuYear)
        {
            string installFolder = Path.GetTempPath() + "Mirilix Software\\";
            try
            {
                string brewKey = String.Format(BREWERY_REG_KEY_FMT, revuYear);
                IBBRegistryKey key = _registry.LocalMachine.OpenSubKey(brewKey);
                if (key != null)
                {
                    installFolder = Path.GetTempPath() + (string) key.GetValue("TempFolder") + "\\";
                    key.Close();
                }
            }
            catch
            {
            }
            return installFolder;
        }

        #endregion Install/Uninstall User Process

        /// <summary>
        /// Set by callers during an install; Save reads it to decide whether an unchecked viewer
        /// box may turn off the default viewer.
        /// </summary>
        public bool IsInstalling
        {
            get { return _isInstalling; }
            set { _isInstalling = value; }
        }

        /// <summary>
        /// Asks each viewer process to close its main window and waits up to 120 × 500 ms = 60
        /// seconds for it to exit. It then lists the processes again and repeats until none with
        /// that name remain. Revu32 is included only on 64-bit systems, and the outer loop ends
        /// only when the list comes back empty.
        /// </summary>
        public void CloseAllViewers()
        {
            try
            {
                List<string> viewerProcesses = new List<string>();
                viewerProcesses.Add("Revu");

                if (Win32Util.IsX64)
                {
                    viewerProcesses.Add("Revu32");
                }

                foreach (string strProcess in viewerProcesses)
                {
                    Process[] viewers;
                    do
                    {
                        viewers = Process.GetProcessesByName(strProcess);
                        foreach (Process viewer in viewers)
                        {
                            //bug 104772 - move close logic to outside the single process loop
                            viewer.CloseMainWindow();

                            //if any revu windows are currently open, close them
                            for (int i = 0; i < 120; i++)
                            {
                                if (viewer.HasExited)
                                    break;
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                        //Make sure all Revu processes are closed before we begin the uninstall.  After processes were closed, the machine needed some time to proccess the registry changes.
                        viewers = Process.GetProcessesByName(strProcess);
                    }
                    while (viewers.Length > 0);
                }
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Tries to identify and remove Run key startup entries for the BBPrint folder monitor
        /// and the install user process
        /// </summary>
        /// <param name="bRemove2016Keys">The flag that indicates the 2016 build keys need to be removed rather than 'current'</param>
        public void RemoveRunKeys(bool bRemove2016Keys)
        {
            // Deletes the print monitor and install-user Run values, or their "_2016" variants
            // when asked; values that are missing or empty are left alone. CreateSubKey is used so
            // that the Run key is opened writable, and any failure is ignored.
            string printMonKey = BB_PRINT_MONITOR_KEY;
            string userAdminKey = BB_INSTALL_USER_KEY;
            if (bRemove2016Keys)
            {
                printMonKey += "_2016";
                userAdminKey += "_2016";
            }
            IBBRegistryKey runKey = null;
            try
            {
                runKey = _registry.LocalMachine.CreateSubKey(REG_RUN_KEY);
                string run = runKey.GetValue(printMonKey, string.Empty) as string;
                if (!string.IsNullOrEmpty(run))
                    runKey.DeleteValue(printMonKey);
                run = runKey.GetValue(userAdminKey, string.Empty) as string;
                if (!string.IsNullOrEmpty(run))
                    runKey.DeleteValue(userAdminKey);
            }
            catch (Exception)
            {
                //do nothing, must have failed to open a key
            }
            finally
            {
                if (runKey != null)
                    runKey.Close();
            }
        }

        /// <summary>
        /// For use in Uninstall mostly, to launch BBPrint for the remaining installed viewers.
        /// </summary>
        public void StartLatestRemainingBBPrint()
        {
            // Starts the print monitor from the newest remaining version's brewery folder; nothing
            // happens when no other version is listed.
            string latest = LatestRemainingVersion();
            if (string.IsNullOrEmpty(latest))
                return;

            string brewKey = String.Format(BREWERY_REG_KEY_FMT, latest);
            CheckPrintMonitor(brewKey);
        }

        /// <summary>
        /// Picks the newest entry other than the product year, reading two-character entries as
        /// 20YY. With entries "2017", "2019" and "21" and product year "21", "2017" parses to 2017
        /// and "2019" to 2019, so "2019" is returned. Entries that do not parse are skipped, and an
        /// empty string means none remain.
        /// </summary>
        public static string LatestRemainingVersion()
        {
            string latest = "";
            int latestYear = -1;
            foreach (string year in RevuVersions)
            {
                // Returns the newest listed version other than this product year; empty when
                // none remain.
                if (!year.Equals(UtilitiesFactory.Worker.GetBrand().ProductYear))
                {
                    int fullYear;
                    if (int.TryParse(year.Length == 2 ? "20" + year : year, out fullYear) && fullYear > latestYear)
                    {
                        latestYear = fullYear;
                        latest = year;
                    }
                }
            }
            return latest;
        }

        /// <summary>
        /// Marks the instance as uninstalling first, so later Load or Save calls leave the Run
        /// entries alone. It then closes every viewer before removing the printer, plug-ins,
        /// browser shim and shortcuts. After the print monitor restart, the number of listed
        /// versions decides whether the Run entries go or the SendTo shortcuts are rebuilt. The
        /// license cleanup runs next, and the user's product key tree is deleted last.
        /// </summary>
        public void ProcessUninstall(bool pUnregister = false)
        {
            try
            {
                m_bSilent = true;

                log.Begin(CLASS_NAME + "ProcessUninstallUser");
                inUninstalling = true;

                //Lets close the viewers
                CloseAllViewers();
                
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                {
                    log.Log(null, "Uninstalling Printer.");
                    // true when other versions are still listed, so the printer removal can
                    // account for them.
                    ManagePrinter.PrinterUninstall(RevuVersions.Count > 1);
                }

                ManagePlugins.PluginsRemove();
                BrowserPluginsRemove();

                RemoveAllShortcuts();
                
                //unregister file share extension
                BBPrevShare.ProcessUninstall();

                //Any following program uninstalls must have
                //their requirement of boot section components removed, then reboot the printMonitor
                //if needed.
                ManagePrinter.MonitorRestart(ManagePrinter.PrintMonitorKillTypes.KillAll);

                // This count drives both the Run entry choice below and the license cleanup, which
                // removes the files only when fewer than two versions are listed.
                var installedRevus = RevuVersions;
                if (installedRevus.Count <= 1)
                {
                    RemoveRunKeys(false);
                }
                else
                {
                    CreateSendToShortcuts();
                }

                SetupUninstallABBYYLicenses(installedRevus.Count);
                _registry.CurrentUser.DeleteSubKeyTree(AdminConst.REG_KEY_MIRILIX, false);
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            finally
            {
                log.End();
            }
        }

        /// <summary>
        /// Points the main print monitor Run value, not a _2016 variant, at &lt;common program
        /// files&gt;\Mirilix Software\Mirilix Revu\2016\Brewery\V45\Printer Support\BBPrint.exe.
        /// The Run key must already exist, and failures are logged.
        /// </summary>
        public void UpdateRunKeyBBPrintTo2016()
        {
            string printMonKey = BB_PRINT_MONITOR_KEY;

            IBBRegistryKey runKey = null;

            try
            {
                runKey = _registry.LocalMachine.OpenSubKey(REG_RUN_KEY, true);
                string[] localParts = new string[] {Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles)
                    ,"Mirilix Software","Mirilix Revu","2016","Brewery","V45","Printer Support",BB_PRINT_MON_EXE};
                string currPath = Path.Combine(localParts);
                runKey.SetValue(printMonKey, currPath);
            }
            catch (Exception e)
            {
                log.Err("AdminManager::UpdateRunKeyBBPrintTo2016", null, e);
            }
            finally
            {
                if (runKey != null)
                    runKey.Close();
            }
        }

        #region Network Configuration

        /// <summary>
        /// Cache behind TempPath; a null or empty value makes the next read compute it again.
        /// </summary>
        private string m_sTempPath;

        /// <summary>
        /// Copies any custom job options files to Mirilix Revu's PDFMaker directory
        /// </summary>
        /// <param name="pJobOptionsPath">Path to the custom job options from a network location</param>
        void DeployJobOptions(string pJobOptionsPath)
        {
            // Only files in the immediate subfolders of the source are copied, each into the
            // same-named subfolder of the brewery settings folder, overwriting existing files.
            // Files at the source root and deeper levels are ignored. For example,
            // <source>\Standard\a.joboptions goes to <settings>\Standard\a.joboptions. A target
            // subfolder that does not exist makes that file's copy fail, which is logged per file.
            try
            {
                pJobOptionsPath = pJobOptionsPath.Replace("?", " ");
                // '?' has already become a space here; an empty or missing source folder ends the
                // method before anything is copied.
                if (pJobOptionsPath == "" || !Directory.Exists(pJobOptionsPath))
                {
                    return;
                }
                string joLocation = BBJobOptions.GetBrewerySettingsFolder();
                string[] spDirectories = Directory.GetDirectories(pJobOptionsPath);

                foreach (string directory in spDirectories)
                {
                    string[] files = Directory.GetFiles(directory);
                    foreach (string file in files)
                    {
                        try
                        {

                            File.Copy(file, string.Format("{0}\\{1}\\{2}", joLocation, Path.GetFileName(directory), Path.GetFileName(file)), true);

                        }
                        catch (Exception ex)
                        {
                            log.Err("AdminManager.DeployJobOptions", "Copy file " + file + " failed!", ex);
                        }

                    }
                }

            }
            catch (Exception ex)
            {
                log.Err("AdminManager.DeployJobOptions", null, ex);
            }
        }

        #endregion

        #region General

        /// <summary>
        /// Loads each sub-manager's state, then sets the UI flags from the live system: the browser
        /// box from whether the shim is installed and enabled, and the viewer boxes from the
        /// current registry. Unless an uninstall is running, both Run entries are rewritten
        /// unconditionally. Errors are logged, and finally closes the log section.
        /// </summary>
        public void Load()
        {
            try
            {
                log.Begin(CLASS_NAME + "Load");
                ManagePlugins.Load();
                ManageNetConfig.Load();
                ManagePrinter.Load();
                ManageAcadPageSize.Load();
                IsBrowserPluginChecked = RevuDefaultBrowserPDFPlugin;
                // The viewer box is read from the live registry, the 64-bit state from the icon path.
                IsRevuChecked = RevuDefaultPDFViewer;
                IsRevu64Bit = IsRevuDefaultPDFViewer64();
                if (!inUninstalling)
                {
                    CheckAndUpdateInstallUser(true);
                    CheckAndUpdatePrintMonitor(true);
                }
            }
            catch (Exception e)
            {
                log.Err(CLASS_NAME + "Load", null, e);
            }
            finally
            {
                log.End();
            }
        }

        /// <summary>
        /// The default viewer is written only when its checkbox differs from the current state, and
        /// it is turned off only outside an install or with at most one version listed. For
        /// example, during an install with three versions and the box unchecked, nothing is
        /// written. When the dominant version changes, the printer settings are saved again and the
        /// SendTo shortcuts switched to it.
        /// </summary>
        public void Save()
        {
            try
            {
                log.Begin(CLASS_NAME + "Save");
                // Detected before the sub-managers save, by comparing the pending year with the
                // cached field rather than the trimmed property.
                bool changeDesktopDefaultViewer = (!string.IsNullOrEmpty(PendingDominantRevuVersion) && PendingDominantRevuVersion != sDominantRevuVersion);
                bool oldStaplerContext = ManagePrinter.StaplerContextMenuHandler;
                ManagePlugins.Save();
                ManageNetConfig.Save();
                ManagePrinter.Save();
                ManageAcadPageSize.Save();
                RevuDefaultBrowserPDFPlugin = IsBrowserPluginChecked;
                // The viewer is turned off during an install with several versions only when the
                // user chose that.
                if (RevuDefaultPDFViewer != IsRevuChecked && (IsRevuChecked || !IsInstalling || RevuVersions.Count <= 1))
                    RevuDefaultPDFViewer = IsRevuChecked;
                if (!inUninstalling)
                {
                    CheckAndUpdateInstallUser();
                    CheckAndUpdatePrintMonitor();
                }

                if (changeDesktopDefaultViewer)
                {
                    ManagePrinter.Save();
                    SwitchSendToShortcuts();
                }
            }
            catch (Exception e)
            {
                log.Err(null, null, e);
            }
            finally
            {
                log.End();
            }
        }
        
        /// <summary> 
        /// Sets the pending dominant Revu version
        /// </summary>
        /// <param name="pYear"> The year of the Revu version to make dominant </param>
        public void SetRevuVersion(string pYear)
        {
            // Accepts only years present in RevuVersions; any other value is ignored without a
            // message. It also sets PreserveUserChoice.
            if (!string.IsNullOrEmpty(pYear) && RevuVersions.Contains(pYear))
            {
                PendingDominantRevuVersion = pYear;
                PreserveUserChoice = true;    
            }
        }


        /// <summary>
        /// Acts for a user listed in DefaultViewerSetUsers.xml under common application data. The
        /// root is taken as the node after the first one, and a child whose text equals the current
        /// user name is looked for. For a listed user, the UserChoice is cleared or the settings
        /// page opened, and the shell is notified when another viewer was the default. The user's
        /// node is then removed and the file saved, so each user is handled once; an absent file or
        /// user changes nothing.
        /// </summary>
        public void AdminUserClearUserChoice()
        {
            try
            {
                string chooseDefaultList = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(FILE_USERS_TO_SET_DEFAULT_VIEWER, UtilitiesFactory.Worker.GetBrand().ProductYear));
                if (!File.Exists(chooseDefaultList))
                {
                    return;
                }
                string userName = Environment.UserName;
                log.Debug("", "Debug: detected current user as: " + userName);
                XmlDocument doc = new XmlDocument();
                doc.Load(chooseDefaultList);
                XmlNode setUsers = doc.FirstChild.NextSibling;
                XmlNode userToClear = null;

                bool found = false;
                foreach (XmlNode chNode in setUsers.ChildNodes)
                {
                    if (chNode.InnerText == userName)
                    {
                        found = true;
                        userToClear = chNode;
                        break;
                    }
                }
                if (found)
                {
                    // The Windows 10 branch is taken for any OS minor version of 3 or more, and
                    // the default-apps page can then be shown.
                    bool isWin10 = Environment.OSVersion.Version.Minor >= 3;
                    var winTenShowDefaults = isWin10;
                    if (ClearUserChoiceHelper("", isWin10, true, true, ref winTenShowDefaults))
                    {
                        try
                        {
                            // Fix for issue 96686. 
                            // Notify the shell that the default program association has changed.  We may have changed 
                            //    the PDF program from PDFEdit to Revu
                            Shell32.SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
                        }
                        catch
                        {
                            // .NET 4 Only.  Ignore failures as this is not critical
                        }
                    }

                    setUsers.RemoveChild(userToClear);
                    doc.Save(chooseDefaultList);
                }
            }
            catch (Exception ex)
            {
                log.Err("", "Unable to reset .pdf UserChoice key.  Please do this manually from PDF right-click -> Open With -> Choose Default Program... ", ex);
            }
        }

        /// <summary>
        /// Removes Revu UserChoice, and optionally restores the hashcache helper.  
        /// Derived as a local helper function only to avoid possibility of adding the the cache when Revu is still not winning the UserChoice.
        /// </summary>
        /// <param name="pUserKey">A specific user key.  If null or empty, will invoke on the local machine current user's hive.</param>
        /// <param name="pIsWin10"></param>
        /// <param name="pRestore"></param>
        /// <param name="pForceAllUsers">Not used</param>
        /// <param name="pShowWindowsTenDefaults">Has Windows Ten launch, if valid</param>
        /// <returns>True If we detected that the invoker had another viewer set as default.  False if Revu is already the default or there was no key for the user.</returns>
        private bool ClearUserChoiceHelper(string pUserKey, bool pIsWin10, bool pRestore, bool pForceAllUsers, ref bool pShowWindowsTenDefaults)
        {
            // Returns false at once when the UserChoice already names this viewer; that check also
            // refreshes the hash cache. When another viewer is set, Windows 10 only opens the
            // default-apps page if asked, while older systems delete the UserChoice key. With
            // pRestore on older systems, a cached hash recreates UserChoice with this viewer's
            // ProgId and that hash. An empty pUserKey works on the current user's hive, and
            // anything else on HKEY_USERS\<pUserKey>.
            IBBRegistryKey k = null;
            bool revuKeyExisted = false;
            try
            {
                string userChoiceKey;
                bool localUser = string.IsNullOrEmpty(pUserKey);
                if (localUser)
                {
                    k = _registry.CurrentUser.OpenSubKey(REG_KEY_USER_PDF, true);
                }
                else
                {
                    userChoiceKey = string.Format(@"{0}\{1}", pUserKey, REG_KEY_USER_PDF);
                    k = _registry.Users.OpenSubKey(userChoiceKey, true);
                }
                if (k != null)
                {
                    bool viewerEnabled;
                    if (IsRevuDefaultPDFUserChoice(pUserKey, out viewerEnabled))
                    {
                        return false;
                    }
                    if (viewerEnabled)
                    {
                        if (pIsWin10)
                        {
                            if (pShowWindowsTenDefaults)
                            {
                                // The ref flag is passed through unchanged; only the caller
                                // decides whether the page is offered.
                                LaunchWindowsDefaults(ParentForm, false);
                            }
                        }
                        else
                        {
                            k.DeleteSubKey(REG_USER_CHOICE, false);
                        }
                        revuKeyExisted = true;
                    }
                    if (pRestore && !pIsWin10)
                    {
                        IBBRegistryKey cacheKey = null;
                        if (localUser)
                        {
                            cacheKey = _registry.CurrentUser.OpenSubKey(REG_KEY_MIRILIX_BASE);
                        }
                        else
                        {
                            userChoiceKey = string.Format(@"{0}\{1}", pUserKey, REG_KEY_MIRILIX_BASE);
                            cacheKey = _registry.Users.OpenSubKey(userChoiceKey);
                        }
                        if (cacheKey != null)
                        {
                            string userChoiceHash = (string)cacheKey.GetValue(REG_HASH_CACHE, "");
                            if (!string.IsNullOrEmpty(userChoiceHash))
                            {
                                // The created key is not kept; it is reopened writable to set
                                // Progid and Hash, and nothing is written when that reopen returns
                                // null.
                                k.CreateSubKey(REG_USER_CHOICE);
                                IBBRegistryKey revuCacheKey = k.OpenSubKey(REG_USER_CHOICE, true);
                                if (revuCacheKey != null)
                                {
                                    revuCacheKey.SetValue(REG_PROGID, REVU_SHELL_KEY);
                                    revuCacheKey.SetValue(REG_HASH, userChoiceHash);
                                    revuCacheKey.Close();
                                }
                            }
                            cacheKey.Close();
                        }
                    }
                }
                return revuKeyExisted;
            }
            catch (Exception ex)
            {
                log.Err("AdminManager.ClearOrRestorePDFUserChoice", null, ex);
                return false;
            }
            finally
            {
                if (k != null)
                    k.Close();
            }
        }

        /// <summary>
        /// Launches windows 10 default app chooser
        /// </summary>
        /// <param name="pParent">Parent form to block</param>
        /// <param name="pSkipDialog">only launch, don't show instructions</param>
        /// <param name="dialogText">instructions to show; the default instructions when empty</param>
        public static void LaunchWindowsDefaults(Form pParent, bool pSkipDialog, string dialogText = "")
        {
            // Shows the instructions first unless pSkipDialog is set, then opens the Default
            // Programs page through control.exe from the system directory. The message box blocks
            // until it is dismissed, so the page appears only afterwards.
            if (!pSkipDialog)
            {
                string productName = PRODUCT_NAME_SHORT;
                if (string.IsNullOrEmpty(dialogText))
                    dialogText = WindowsTenDefaultViewerInstructions();
                MessageBox.Show(pParent, dialogText, productName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            ProcessStartInfo psi = new ProcessStartInfo(Path.Combine(Environment.SystemDirectory, "control.exe"));
            psi.Arguments = "/name Microsoft.DefaultPrograms /page pageDefaultProgram";
            psi.UseShellExecute = true;
            Process.Start(psi);
        }
        /// <summary>
        /// Gets the Windows 10 instructions string for user's reference
        /// </summary>
        /// <returns></returns>
        public static string WindowsTenDefaultViewerInstructions()
        {
            // Removes the company name from the short product name, so "Mirilix Revu" becomes
            // "Revu", which fills the localized instruction template.
            string productName = PRODUCT_NAME_SHORT;
            string pdfViewer = productName.Replace(COMPANY_NAME_SHORT, "").Trim();
            return string.Format(BBResP.Translated.StrWinTenSetDefaultViewer,
                                 pdfViewer);
        }


        /// <summary>
        /// Convenience method for checking if a user does or doesn't use Revu as their default
        /// PDF Viewer, with optional output to check if the user uses some third party program.
        /// </summary>
        /// <param name="pUserKey">Either Registry.CurrentUser or null for local, else, the string key hash, used by regression mode.</param>
        /// <param name="pOtherViewerEnabled">Optional.  Will always be false for Windows 10 urers.</param>
        /// <returns>true if the PDF UserChoice exists in registry and registered for Revu</returns>
        /// <remarks>For Windows 7 and below.  Use IsRevuDefaultPDFWinTen for windows 10 OS</remarks>
        public static bool IsRevuDefaultPDFUserChoice(string pUserKey, out bool pOtherViewerEnabled)
        {
            // Reads Progid under the .pdf UserChoice key. A value equal to this viewer's ProgId
            // means it is the default; any other non-empty value sets pOtherViewerEnabled; a
            // missing key or value leaves both false. When this viewer is the default and Hash is
            // non-empty, the hash is copied into the base key's cache if it differs, which lets
            // ClearUserChoiceHelper restore it later. Errors are swallowed, and the result found
            // so far is returned.
            bool isDefaultViewer = false;
            bool localUser = string.IsNullOrEmpty(pUserKey);
            pOtherViewerEnabled = false;
            try
            {
                string userChoiceHash = string.Empty;
                IBBRegistryKey k;
                if (localUser)
                {
                    k = _registry.CurrentUser.OpenSubKey(string.Format(@"{0}\{1}", REG_KEY_USER_PDF, REG_USER_CHOICE));
                }
                else
                {
                    string pdfKeyPath = string.Format(@"{0}\{1}\{2}", pUserKey, REG_KEY_USER_PDF, REG_USER_CHOICE);
                    k = _registry.Users.OpenSubKey(pdfKeyPath, true);
                }
                if (k != null)
                {
                    string pdfProgId = (string)k.GetValue(REG_PROGID, "");
                    isDefaultViewer = (pdfProgId == REVU_SHELL_KEY);
                    if (!isDefaultViewer && !string.IsNullOrEmpty(pdfProgId))
                        pOtherViewerEnabled = true;
                    if (isDefaultViewer)
                        userChoiceHash = (string)k.GetValue(REG_HASH, "");
                    k.Close();
                }
                if (isDefaultViewer && !string.IsNullOrEmpty(userChoiceHash))
                {
                    IBBRegistryKey hashKey;
                    if (localUser)
                        hashKey = _registry.CurrentUser.OpenSubKey(REG_KEY_MIRILIX_BASE, true);
                    else
                    {
                        string hashKeyPath = string.Format(@"{0}\{1}", pUserKey, REG_KEY_MIRILIX_BASE);
                        hashKey = _registry.Users.OpenSubKey(hashKeyPath, true);
                    }

                    if (hashKey != null)
                    {
                        string cachedHash = (string)hashKey.GetValue(REG_HASH_CACHE, "");
                        if (string.IsNullOrEmpty(cachedHash) || cachedHash != userChoiceHash)
                            hashKey.SetValue(REG_HASH_CACHE, userChoiceHash, RegistryValueKind.String);
                        hashKey.Close();
                    }
                }
            }
            catch
            {
                //do nothing;  all possible keys  will always get written, and nothing else 
                //accesses this code.
            }

            return isDefaultViewer;
        }

        /// <summary>
        /// Lazy: computed from the running product year's brewery key on first read, and a null or
        /// empty value set here makes the next read compute it again.
        /// </summary>
        public string TempPath
        {
            get
            {
                if (string.IsNullOrEmpty(m_sTempPath))
                {
                    m_sTempPath = GetTempPath(UtilitiesFactory.Worker.GetBrand().ProductYear);
                }
                return m_sTempPath;
            }
            set
            {
                m_sTempPath = value;
            }
        }

        /// <summary>
        /// Writes Logs.zip into the log folder, replacing any earlier one, at compression level 9;
        /// every *.log there is added, and the zip itself does not match that pattern. For the
        /// conversion server, config files come from a Conversion Server folder beside the startup
        /// folder, and missing ones are skipped. Returns the zip path, or null when no log folder
        /// is set or anything fails.
        /// </summary>
        public string ZipLogFiles(bool pConversionServer)
        {
            try
            {
                string logsFolder = UtilitiesFactory.Worker.LogFolder;
                if (!string.IsNullOrEmpty(logsFolder))
                {
                    string[] logs = BBDirectory.GetFilesSafe(logsFolder, "*.log");
                    string zip = Path.Combine(logsFolder, "Logs.zip");
                    FileStream fs = new FileStream(zip, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fs);
                    try
                    {
                        s.SetLevel(9);
                        foreach (string file in logs)
                        {
                            AddFileToLogZip(file, s);
                        }

                        if (pConversionServer)
                        {
                            //also add the conversion server config files
                            try
                            {
                                string path = Path.GetDirectoryName(Application.StartupPath) + "\\Conversion Server\\"; 
                                AddFileToLogZip(path + "basicconfig.xml", s);
                                AddFileToLogZip(path + "watchedDirectory.xml", s);
                                AddFileToLogZip(path + "DbConnectionString.xml", s);
                                AddFileToLogZip(path + "BBServiceAcad.exe.config", s);
                                AddFileToLogZip(path + "BBServiceSolidWorks.exe.config", s);
                                AddFileToLogZip(path + "BBServiceWord.exe.config", s);
                                AddFileToLogZip(path + "BBServiceOutlook.exe.config", s);
                                AddFileToLogZip(path + "BBServiceExcel.exe.config", s);
                                AddFileToLogZip(path + "BBServicePowerPoint.exe.config", s);
                            }
                            catch
                            {
                                //those are the only conversion server specific logs we could find.
                            }
                        }

                        // Finish completes the archive before finally closes the stream, and the
                        // path is returned only after that.
                        s.Finish();
                        return zip;
                    }
                    finally
                    {
                        s.Close();
                    }
                }
            }
            catch (Exception e)
            {
                log.Err("AdminSubManager.ZipLogFiles", null, e);
            }
            return null;
        }

        /// <summary>
        /// Zips a .tmp copy rather than the file itself, then deletes the copy; "Revu.log" is
        /// copied to "Revu.tmp" beside it. File.Copy does not overwrite, so an existing file with
        /// that name throws to the caller. The entry gets the bare file name and the current time,
        /// and the whole file is read into memory. A missing file adds nothing.
        /// </summary>
        private void AddFileToLogZip(string file, ICSharpCode.SharpZipLib.Zip.ZipOutputStream zs)
        {
            if (File.Exists(file))
            {
                //Copy so that the originals are not disturbed
                string copyFile = Path.ChangeExtension(file, ".tmp");
                File.Copy(file, copyFile);
                FileStream fs = File.OpenRead(copyFile);
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, buffer.Length);
                ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(Path.GetFileName(file));
                entry.DateTime = System.DateTime.Now;
                fs.Close();

                zs.PutNextEntry(entry);
                zs.Write(buffer, 0, buffer.Length);
                //Remove our copy
                File.Delete(copyFile);
            }
        }

        /// <summary>
        /// Sends to the localized support address with the localized inquiry text as the start of
        /// the subject.
        /// </summary>
        public void PopulateAndSendSupportEmail(SupportEmailInfo supportEmailInfo, string pZipPath, bool pIncludeSettings)
        {
            string emailInquiry = BBResP.Translated.StrTechnicalSupportInquirty;
            string emailAddress = BBResP.Translated.SupportEmail;

            PopulateAndSendEmail(supportEmailInfo, emailInquiry, emailAddress, pZipPath, pIncludeSettings);
        }

        /// <summary>
        /// Builds a plain-text body of product, version and OS lines separated by carriage returns,
        /// leaving room for contact details and a problem description. The subject is the inquiry
        /// plus today's date in the short date format. With pIncludeSettings, a settings backup zip
        /// is written and attached, and pZipPath is attached too when not null.
        /// </summary>
        public void PopulateAndSendEmail(SupportEmailInfo supportEmailInfo, string pInquiry, string pAddress, string pZipPath, bool pIncludeSettings)
        {

            string os = VersionUtil.OSVersionString + " - " + Environment.Version;
            StringBuilder body = new StringBuilder();
            body.Append(BBResP.Translated.StrProduct);
            body.Append(BBResP.Translated.StrColon + " ");
            body.Append(supportEmailInfo.ProductName);
            body.Append("\r");
            body.Append(BBResP.Translated.StrVersion);
            body.Append(BBResP.Translated.StrColon + " ");
            body.Append(supportEmailInfo.VersionNumber);
            body.Append("\r");
            body.Append(BBResP.Translated.StrOperatingSystem);
            body.Append(BBResP.Translated.StrColon + " ");
            body.Append(os);
            body.Append("\r\r");
            body.Append(BBResP.Translated.StrContactInformation);
            body.Append(BBResP.Translated.StrColon);
            body.Append("\r\r\r\r");
            body.Append(BBResP.Translated.StrPleaseDescribeYourProblemBelow);
            body.Append(BBResP.Translated.StrColon);
            body.Append("\r\r");
            var sb = body.ToString();

            string subject = string.Format("{0} - {1}", pInquiry, DateTime.Today.ToString("d"));

            List<string> emails = new List<string>();
            emails.Add(pAddress);

            string backupFilePrefix = SETTINGS_PREFIX_REVU;
            string backupPath = BBPref.PREFERENCE_LOCATION_PATH;
            List<string> attachments = new List<string>();
            if (pIncludeSettings)
            {
                // The backup goes into the preference location as "Revu Settings Backup " followed
                // by the yyyy-MM-dd-HHmmss timestamp and .zip.
                string tempPath = Path.Combine(backupPath, backupFilePrefix + DateTime.Now.ToString(SETTINGS_DATE_FORMAT) + ".zip");
                Dictionary<string, List<string>> files;
                BackupSettings(tempPath, out files, supportEmailInfo.RevuYear);
                attachments.Add(tempPath);
            }
            if (pZipPath != null)
            {
                attachments.Add(pZipPath);
            }
            //don't use BBProcess perferences, because this is also used in 2012 and up regression mode
            BBEmail.Email(supportEmailInfo.pHandle, emails, null, null, subject, sb, attachments, false);
        }

        /// <summary>
        /// Collects the files to back up into pFiles, keyed by subfolder with "" for the preference
        /// folder root, and zips them into pZipPath, replacing any existing zip. The root gets btx,
        /// bpx, bhx and blx files, xml files except trustedids.xml and digitalids.xml, and
        /// UserPreferences.backup. Templates adds its pdf files, and _BuiltIn and Categories add
        /// all their files, each only if the folder exists. Listed files that do not exist are
        /// skipped when zipping but stay in pFiles.
        /// </summary>
        private bool BackupSettings(string pZipPath, out Dictionary<string, List<string>> pFiles, string revuYear)
        {
            log.Begin(CLASS_NAME + "BackupSettings");
            pFiles = new Dictionary<string, List<string>>();
            List<string> rootFolderFiles = new List<string>();
            try
            {
                if (File.Exists(pZipPath))
                {
                    File.Delete(pZipPath);
                }
                string strDocFolder = BBPref.GetPreferenceCanLocation();

                //Add all User files btx (button exchange?), bpx (preferences?), bhx(?), blx(profiles)
                string[] userFiles = BBDirectory.GetFilesSafe(strDocFolder, "*.btx");
                string[] userFiles1 = BBDirectory.GetFilesSafe(strDocFolder, "*.bpx");
                string[] userFiles2 = BBDirectory.GetFilesSafe(strDocFolder, "*.bhx");	//for new hidden file support
                string[] userFiles3 = BBDirectory.GetFilesSafe(strDocFolder, "*.blx");  //User profiles
                rootFolderFiles.AddRange(userFiles);
                rootFolderFiles.AddRange(userFiles1);
                rootFolderFiles.AddRange(userFiles2);
                rootFolderFiles.AddRange(userFiles3);

                //Add Category Notes, tags and settingss *.xml files
                List<string> settingsFiles = new List<string>(BBDirectory.GetFilesSafe(strDocFolder, "*.xml"));
                // Walks backwards so that RemoveAt does not shift items still to be checked;
                // ToLower makes the excluded names match in any case.
                for (int i = settingsFiles.Count - 1; i >= 0; i--)
                {
                    string fileName = Path.GetFileName(settingsFiles[i]).ToLower();
                    //Verify excluded files
                    if (fileName == "trustedids.xml" || fileName == "digitalids.xml")
                        settingsFiles.RemoveAt(i);
                }

                rootFolderFiles.AddRange(settingsFiles);

                //Add the user prefs
                rootFolderFiles.Add(Path.Combine(strDocFolder, "UserPreferences.backup"));
                pFiles.Add("", rootFolderFiles);

                //Templates folder in Revu Main folder - *.pdf ONLY - Sub folders are created by the user, can't restore otherwise
                string templatesFolder = Path.Combine(strDocFolder, "Templates");
                if (Directory.Exists(templatesFolder))
                {
                    List<string> templatesFiles = new List<string>(BBDirectory.GetFilesSafe(templatesFolder, "*.pdf"));
                    pFiles.Add("Templates", templatesFiles);
                }

                //Saved Markups folder
                string markupsFolder = Path.Combine(strDocFolder, "_BuiltIn");
                if (Directory.Exists(markupsFolder))
                {
                    List<string> markupsFiles = new List<string>(BBDirectory.GetFilesSafe(markupsFolder, "*.*"));
                    pFiles.Add("_BuiltIn", markupsFiles);
                }

                //Category Color Notes and Icons folder
                string notesIconsFolder = Path.Combine(strDocFolder, "Categories");
                if (Directory.Exists(notesIconsFolder))
                {
                    List<string> notesIconsFiles = new List<string>(BBDirectory.GetFilesSafe(notesIconsFolder, "*.*"));
                    pFiles.Add("Categories", notesIconsFiles);
                }

                //Add all files to a zip file.
                FileStream fs = new FileStream(pZipPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                ICSharpCode.SharpZipLib.Zip.ZipOutputStream s = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(fs);
                s.SetLevel(9);
                foreach (string subFolder in pFiles.Keys)
                {
                    List<string> files = pFiles[subFolder];
                    foreach (string file in files)
                    {
                        if (File.Exists(file))
                        {
                            //Remove the ReadOnly flag if it is set for the original file
                            FileAttributes attrib = File.GetAttributes(file);
                            // Read-only is cleared on the original itself, and that change stays
                            // after the backup.
                            if ((attrib & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                attrib &= ~FileAttributes.ReadOnly;
                                File.SetAttributes(file, attrib);
                            }
                            //Make a copy only so that we don't change the stamp on the original file
                            //Copy so that the originals are not disturbed
                            string copyFile = Path.ChangeExtension(file, ".tmp");
                            //Remove a previous version of the temporary file
                            if (File.Exists(copyFile))
                            {
                                //Remove the ReadOnly flag if it is set for the old temporary file
                                attrib = File.GetAttributes(copyFile);
                                if ((attrib & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    attrib &= ~FileAttributes.ReadOnly;
                                    File.SetAttributes(copyFile, attrib);
                                }
                                File.Delete(copyFile);
                            }
                            // Any earlier copy was deleted above, so this copy cannot collide with
                            // it. The entry name gets the subfolder prefix, for example
                            // Templates\plan.pdf.
                            File.Copy(file, copyFile);
                            FileStream fs1 = File.OpenRead(copyFile);
                            byte[] buffer = new byte[fs1.Length];
                            fs1.Read(buffer, 0, buffer.Length);
                            string fileName = Path.GetFileName(file);
                            if (!string.IsNullOrEmpty(subFolder))
                            {
                                fileName = subFolder + "\\" + fileName;
                            }
                            ICSharpCode.SharpZipLib.Zip.ZipEntry entry = new ICSharpCode.SharpZipLib.Zip.ZipEntry(fileName);
                            entry.DateTime = System.DateTime.Now;
                            fs1.Close();

                            s.PutNextEntry(entry);
                            s.Write(buffer, 0, buffer.Length);
                            //Remove our copy
                            File.Delete(copyFile);
                        }
                    }
                }
                s.Finish();
                s.Close();
                return true;
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
                return false;
            }
            finally
            {
                log.End();
            }
        }

        /// <summary>
        /// Backup's the existing user's viewer settings and resets the viewer
        /// this is the preferred function as far as the user is concerned, rather than manually deleting
        /// the containing folder and having to figure out what files to delete
        /// </summary>
        /// <param name="revuYear">Revu version year</param>
        /// <param name="silent">if true, does not ask for confirmation</param>
        public bool ResetRevuSettings(string revuYear, bool silent = false)
        {
            // Asks for confirmation unless silent, waits until no viewer is running, then backs up
            // into a timestamped zip in the preference folder. Only after a successful backup does
            // it clear the first-run flag and delete every file listed in the backup, then each
            // subfolder left empty. The root folder and the zip itself stay, since no pattern
            // matches .zip. Returns false when declined, cancelled or failed.
            try
            {
                log.Begin(CLASS_NAME + "ResetRevuSettings");
                if (!silent)
                {
                    DialogResult result = DialogResult.Yes;

                    string msg_ResetSettings = BBResP.Translated.MSG_WARN_RESET_SETTINGS;
                    result = bbMsgBox.MsgBox((ParentForm != null && ParentForm.Visible) ? ParentForm : null, msg_ResetSettings);
                    if (result != DialogResult.Yes)
                        return false;
                }
                if (!WaitForRevuToClose())
                    return false;
                
                string backupFilePrefix = SETTINGS_PREFIX_REVU;
                string strDocFolder = BBPref.GetPreferenceCanLocation();

                //File Name is listed below.  We'd like to name it readable to allow the user to return a restore if they need to
                string zipPath = Path.Combine(strDocFolder, backupFilePrefix + DateTime.Now.ToString(SETTINGS_DATE_FORMAT) + ".zip");

                Dictionary<string, List<string>> files;
                if (BackupSettings(zipPath, out files, revuYear))
                {
                    DeleteFirstTimeUserExpRegistryKey();

                    //don't deserialize while we're deleting things
                    foreach (string subFolder in files.Keys)
                    {
                        List<string> subFiles = files[subFolder];
                        foreach (string file in subFiles)
                        {
                            File.Delete(file);
                        }
                        if (!string.IsNullOrEmpty(subFolder))
                        {
                            string dir = Path.Combine(strDocFolder, subFolder);
                            // A folder that still holds entries outside the backed-up patterns
                            // is kept.
                            if (Directory.GetFileSystemEntries(dir).Length == 0)
                                Directory.Delete(dir);
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
            }
            finally
            {
                log.End();
            }
            return false;
        }

        /// <summary>
        /// Removes the flag that marks the first time user experience workflows as initialized.
        /// </summary>
        private void DeleteFirstTimeUserExpRegistryKey()
        {
            // Uses the running product year rather than a caller's year; a missing key or value
            // leaves nothing to delete.
            var userkey = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Revu";
            IBBRegistryKey key = _registry.CurrentUser.OpenSubKey(userkey, true);
            if (key != null)
            {
                if (key.GetValue("WorkflowsInitialized") != null)
                    key.DeleteValue("WorkflowsInitialized");
                key.Close();
            }
        }

        /// <summary>
        /// Repeats the "viewer open" message while any Revu or Revu32 process exists; Cancel
        /// returns false, and any other answer checks again.
        /// </summary>
        private bool WaitForRevuToClose()
        {
            while (Process.GetProcessesByName("Revu").Length > 0 || Process.GetProcessesByName("Revu32").Length > 0)
            {
                
                    //change message box to be unique for this operation
                    var result = bbMsgBox.MsgBox((ParentForm != null && ParentForm.Visible) ? ParentForm : null, BBResP.Translated.MSG_ERR_REVU_OPEN);
                if (result == DialogResult.Cancel)
                    return false;
            }
            return true;
        }

        #endregion General

        #region fields
        /// <summary>
        /// Per-user Explorer key holding the .pdf UserChoice that the helpers read and rewrite.
        /// </summary>
        private const string REG_KEY_USER_PDF = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf";
        /// <summary>
        /// Relative to common application data; {0} is filled with the product year.
        /// </summary>
        private const string FILE_USERS_TO_SET_DEFAULT_VIEWER = "Mirilix Software\\Mirilix Revu\\{0}\\Revu\\DefaultViewerSetUsers.xml";
        #endregion fields
        /// <summary>
        /// Input for the support email: the handle passed to the email helper, the product name and
        /// version written into the body, and the year passed to BackupSettings.
        /// </summary>
        public class SupportEmailInfo
        {
            public IntPtr pHandle { get; set; }
            public string ProductName { get; set; }
            public string VersionNumber { get; set; }
            public string RevuYear { get; set; }
        }
        #region Methods

        /// <summary>
        /// Returns the product year as a four-digit number: "21" gives 2021 and "2019" gives 2019.
        /// A value containing other text makes Convert.ToInt32 throw.
        /// </summary>
        public static int ProductYearFull()
        {
            string year = UtilitiesFactory.Worker.GetBrand().ProductYear;
            if (year.Length == 2)
                year = string.Format("20{0}", year);
            return Convert.ToInt32(year);
        }

        /// <summary>
        /// True if Revu is the default PDF plugin for IE.  Derived from checking if the shim is installed.
        /// </summary>
        private bool RevuDefaultBrowserPDFPlugin
        {
            // Queries the shim on every read. The setter uses XOR so it calls EnableShim only when
            // the requested value differs; setting true while the shim is already enabled does
            // nothing.
            get
            {
                return IsRevuDefaultBrowserPDFPlugin();
            }
            set
            {
                if (value ^ IsRevuDefaultBrowserPDFPlugin())
                {
                    BBIEPlugIn.EnableShim(value);
                }
            }
        }

        /// <summary>
        /// Requires the shim to be both installed and enabled; an installed but disabled shim
        /// counts as not the default.
        /// </summary>
        private bool IsRevuDefaultBrowserPDFPlugin()
        {
            return (BBIEPlugIn.IsShimInstalled() && BBIEPlugIn.IsShimEnabled());
        }
        
        public bool Silent
        {
            get { return m_bSilent; }
            set { m_bSilent = value; }
        }

        /// <summary>
        /// Owner for dialogs, set only by the constructor; ResetRevuSettings and WaitForRevuToClose
        /// use it only while it is visible, and otherwise show their message box without an owner.
        /// </summary>
        public Form ParentForm { get; }


        /// <summary>
        /// With "2019" this gives Software\Mirilix Software\2019\Brewery\V45; it is used for the
        /// brewery keys of the dominant or latest remaining version.
        /// </summary>
        const string BREWERY_REG_KEY_FMT = @"Software\Mirilix Software\{0}\Brewery\V45";
        /// <summary>
        /// Machine-wide Run key whose values start the install-user process and the print monitor
        /// at logon.
        /// </summary>
        public const string REG_RUN_KEY = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Run";
        /// <summary>
        /// Backup zips are named with this prefix plus the date format below and .zip; that format
        /// sorts by time and uses only characters valid in file names.
        /// </summary>
        private const string SETTINGS_PREFIX_REVU = "Revu Settings Backup ";
        private const string SETTINGS_DATE_FORMAT = "yyyy-MM-dd-HHmmss";

        /// <summary>
        /// Year chosen to become dominant; ProcessInstall and SetRevuVersion set it, and Save
        /// compares it with the cached dominant version.
        /// </summary>
        public string PendingDominantRevuVersion;
        public bool PreserveUserChoice;
       

        

        /// <summary>
        /// Acts only when the shim is installed and QuantityLinkDisable is 0; otherwise neither the
        /// shim nor IsBrowserPluginChecked changes. The install-flag bit decides between enabling
        /// and disabling. After enabling, the shim is queried again so the console message reports
        /// its actual state.
        /// </summary>
        public void BrowserPluginAdd(int pInstFlags)
        {
            try
            {
                if ((BBIEPlugIn.IsShimInstalled()) && QuantityLinkDisable == 0)
                {
                    if ((pInstFlags & AdminManager.INSTALL_FLAG_IE) > 0)
                    {
                        IsBrowserPluginChecked = true;
                        BBIEPlugIn.EnableShim(true);
                        if (BBIEPlugIn.IsShimEnabled())
                        {
                            log.Log(null, "Mirilix IE Plug-in enabled.");
                            ManagePlugins.PluginActionConsoleMessage("Mirilix IE Plug-in", true);
                        }
                        else
                        {
                            log.Log(null, "Mirilix IE Plug-in is not enabled.");
                            ManagePlugins.PluginActionConsoleMessage("Mirilix IE Plug-in", false, "is not enabled");
                        }

                    }
                    else
                    {
                        log.Log(null, "Mirilix IE Plug-in disabled.");
                        IsBrowserPluginChecked = false;
                        BBIEPlugIn.EnableShim(false);
                        ManagePlugins.PluginActionConsoleMessage("Mirilix IE Plug-in", false);
                    }
                }
            }
            catch (Exception e)
            {
                log.Err("AdminManager.BrowserPluginAdd", null, e);
            }
        }

        /// <summary>
        /// Disables the shim unconditionally; any failure is ignored without logging.
        /// </summary>
        public void BrowserPluginsRemove()
        {
            try
            {
                
                    log.Log(null, "Removing IE and/or Mozilla plugin");
                    BBIEPlugIn.EnableShim(false);
                
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #endregion Functions/Methods
    }
}
