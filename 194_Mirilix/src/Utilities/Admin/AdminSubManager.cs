/*
 * Runs install, uninstall and settings tasks for the viewer from an admin tool, mostly by reading
 * and writing registry keys under HKLM, HKCR and HKCU and by zipping files from the preference
 * folder. StaticInit must run first. It sets the shared logger and the static s_IsReader flag,
 * which every instance reads; the constructor picks its process names from that flag. An
 * instance's m_ fields hold the admin's choices: Load fills them from the system and Save writes
 * them back through private properties such as RevuDefaultPDFViewer and RevuQuickLaunchEnabled.
 * Backup, reset, restore and the support email all go through one private BackupRevuSettings,
 * which writes the zip and also returns the files it gathered.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using ICSharpCode.SharpZipLib.Zip;
using ICSharpCode.SharpZipLib.Zip.Compression.Streams;

using Microsoft.Win32;

using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI;
using Mirilix.Utilities.Brand;
using Mirilix.Utilities.GUI;
using Mirilix.Utilities.Interop;
using Mirilix.Utilities.Redline;

/// <summary>
/// Utilities and functions used by the installer
/// </summary>
namespace Mirilix.Utilities.Admin
{
    /// <summary>
    /// Admin SubManager
    /// </summary>
    public class AdminSubManager
    {
        /// <summary>
        /// Cached short product name. It stays null until APP_NAME is first read and is then
        /// reused. Because it is public, a caller can preset it, or clear it to force a fresh read.
        /// </summary>
        public static String s_sAppName;
        public static String APP_NAME
        {
            get
            {
                // Lazy fill: BrandManager is asked only on the first read, so a later change to
                // its value is not seen through APP_NAME.
                if (s_sAppName == null)
                {
                    s_sAppName = Mirilix.Utilities.Brand.BrandManager.ProductNameShortReader;
                }
                return s_sAppName;
            }
        }

        #region Constants
        /// <summary>Log Admin app log file name</summary>
        public const String LOG_PBADMIN = "PbMngr5.log";
        /// <summary>Log Reader Admin app log file name</summary>
        public const String LOG_READER_ADMIN = "Mirilix Vu Admin.log";
        /// <summary>Log Revu log file name</summary>
        public const String LOG_REVU = "Revu.log";
        /// <summary>Log Reader log file name</summary>
        public const String LOG_READER = "Vu.log";
        /// <summary>IE install flag</summary>
        public const Int32 INSTALL_FLAG_IE = 32;
        /// <summary>Vendor name under which the IE plug-in's elevation policy is kept</summary>
        public const String VENDOR = "Mirilix Software Inc.";
        /// <summary>COM class of the IE PDF plug-in, the key and value name of its elevation policy</summary>
        public const String IE_COM_GUID = "{98143D56-C24E-4AE2-BFD3-DC686E6DEE68}";
        /// <summary>Prefix for Revu settings zip backup file</summary>
        public const String SETTINGS_PREFIX_REVU = "Revu Settings Backup ";
        /// <summary>Prefix for Vu settings zip backup file</summary>
        public const String SETTINGS_PREVIX_READER = "Vu Settings Backup ";
        /// <summary>Date format for settings backup file</summary>
        public const String SETTINGS_DATE_FORMAT = "yyyy-MM-dd-HHmmss";

        /// <summary>
        /// The location in the registry where Pushbutton PDF admin is stored 
        /// </summary>
        public const String ADMIN_PBPDF_REG_KEY = @"Software\Mirilix Software\Pushbutton PDF\Administrator";
        /// <summary>
        /// The location in the registry where we keep all of our keys
        /// </summary>
        public const String REG_KEY_MIRILIX = @"SOFTWARE\Mirilix Software";

        /// <summary>Shell notification: file association changed</summary>
        private const uint SHCNE_ASSOCCHANGED = 0x08000000;
        /// <summary>Shell notification flag: item id list</summary>
        private const uint SHCNF_IDLIST = 0;
        #endregion

        /// <summary>
        /// The general exception message.
        /// </summary>
        public static readonly String GENERAL_EXCEPTION = Mirilix.Utilities.Properties.Resources.DistressBeaconMessageI;
        /// <summary>
        /// The log.
        /// </summary>
        private static ILogger s_Log = null;
        /// <summary>
        /// Falls back to the Factory worker's logger on first read when nothing was assigned.
        /// StaticInit normally assigns it. Assigning null makes the next read fetch the factory
        /// logger again.
        /// </summary>
        public static ILogger log
        {
            get
            {
                if (s_Log == null)
                {
                    s_Log = Factory.Worker.GetLogger();
                }
                return s_Log;
            }
            set
            {
                s_Log = value; 
            }
        }

        /// <summary>
        /// StaticInit assigns this only in the reader case. Otherwise it stays null unless it is
        /// set from outside, yet ResetRevuSettings and RevuQuickLaunch call MsgBox on it whenever
        /// they prompt.
        /// </summary>
        public static BBMsgBox bbMsgBox;

        /// <summary>
        /// Static, so every instance shares it; only StaticInit sets it. It selects the reader or
        /// full-product process names, prompt strings, backup file prefixes and which subfolders
        /// are backed up.
        /// </summary>
        private static bool s_IsReader;
        /// <summary>
        /// Choice fields edited through the public properties. They stay plain state until Load
        /// reads them from the system, or until ProcessInstallRevuOptions or Save applies them.
        /// </summary>
        private Form m_ParentForm;
        private bool m_Silent;
        private String m_TempPath;
        private bool m_RevuChecked;
        private bool m_Revu64Bit;
        private bool m_ForceClearUserChoice;
        private bool m_RevuQuickLaunch;
        private bool m_RevuBlue;
        private bool m_BrowserPluginChecked;
        private LocalizationUtil.LanguageItem m_Language;
        /// <summary>
        /// Base process names without extension. The default-viewer and quick-launch setters also
        /// use them as the program subfolder under the install Location and as the executable file
        /// name.
        /// </summary>
        private String m_ProcessName;
        private String m_ProcessName64;

        /// <summary>
        /// The common desktop folder.
        /// </summary>
        public String CommonDesktopFolder;

        /// <summary>
        /// The static init.
        /// </summary>
        /// <param name="pRevuProduct"></param>
        /// <param name="pLog"></param>
        public static void StaticInit(bool pRevuProduct, ILogger pLog)
        {
            // The logger is set before anything else, so the later steps here and every instance
            // afterward log through the caller's logger rather than the factory default.
            log = pLog;

            // WinForms applies visual styles only to controls created after this call, so it
            // belongs before any form or message box is made.
            Application.EnableVisualStyles();

            // Reader mode is the inverse of pRevuProduct. PreferenceCan is initialized with the
            // same flag before any instance uses its paths.
            s_IsReader = !pRevuProduct;
            PreferenceCan.Initialize(s_IsReader);

            // Only the reader edition opens its own named log and creates the message box helper;
            // the full product leaves bbMsgBox as it was.
            if (!pRevuProduct)
            {
                UtilitiesFactory.Worker.OpenLog(log, "VuAdministrator", "Reader");

                bbMsgBox = new BBMsgBox("VuAdministrator.log", Assembly.GetExecutingAssembly(), null, APP_NAME, log);
            }
            
        }
        /// <summary>
        /// The check proxy required install.
        /// </summary>
        /// <param name="pWriteValue"></param>
        /// <param name="pDeleteValue"></param>
        /// <returns></returns>
        public static bool CheckProxyRequiredInstall(bool pWriteValue, bool pDeleteValue)
        {
            // Three modes. With pWriteValue, it probes the proxy, stores 1 or 0 under ProxyInstall
            // and returns whether it stored 1. Otherwise it returns the stored value, removing it
            // afterward when pDeleteValue is set. A missing key gives false.
            RegistryKey lKey = null;

            try
            {
                // Writable access is requested when either flag is set, because both writing and
                // deleting need it. A plain read opens the key read-only.
                lKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer", pWriteValue ? true : pDeleteValue);

                if (lKey != null)
                {
                    Int32 lValue;

                    if (pWriteValue)
                    {
                        // Starts at 0 so a value is always written, which also replaces an earlier
                        // 1 when no proxy is needed now.
                        lValue = 0;
                        if (WebUtilInfo.CheckProxyRequired())
                        {
                            lValue = 1;
                        }
                        lKey.SetValue("ProxyInstall", lValue);
                        return (lValue == 1);
                    }

                    // If ProxyInstall is absent, GetValue returns null and the unboxing cast
                    // throws. The empty catch turns that into false, and the delete step is then
                    // skipped.
                    lValue = (Int32)lKey.GetValue("ProxyInstall");

                    // The value is read before it is deleted, so a read-and-delete call still
                    // returns what was stored.
                    if (pDeleteValue)
                    {
                        lKey.DeleteValue("ProxyInstall", false);
                    }

                    return (lValue == 1);
                }
            }
            catch { }
            finally
            {
                // The close sits in finally, so the key is released on the early returns inside
                // the try as well as on exceptions.
                if (lKey != null)
                {
                    lKey.Close();
                }
            }

            return false;
        }

        /// <summary>
        /// Instantiates AdminSubManager.
        /// </summary>
        /// <param name="pParentForm">The parent form.</param>
        public AdminSubManager(Form pParentForm)
        {
            // s_IsReader is read below, so StaticInit must run before the first instance.
            // Otherwise the static bool is still false and the full-product names are chosen.
            m_ParentForm = pParentForm;
            m_Silent = false;
            m_TempPath = String.Empty;

            if (s_IsReader)
            {
                m_ProcessName = "Vu";
                m_ProcessName64 = "Vu-64";
            }
            else
            {
                m_ProcessName = "Revu";
                m_ProcessName64 = "Revu-64";
            }

            m_RevuChecked = false;
            // 64-bit is the default. The default-viewer and quick-launch setters use this flag in
            // a 64-bit process to choose between the native and the WOW6432Node installer key.
            m_Revu64Bit = true;
            m_ForceClearUserChoice = false;
            m_RevuQuickLaunch = false;

            // These go through property setters that only assign the backing fields. No registry
            // work happens at construction.
            IsRevuBlue = true;
            IsBrowserPluginChecked = false;

            log.Log("AdminSubManager object created.", "Created new AdminSubManager object");
        }

        /// <summary>
        /// Is this a silent operation?
        /// </summary>
        public bool Silent
        {
            get { return m_Silent; }
            set { m_Silent = value; }
        }
        /// <summary>
        /// Parent Form
        /// </summary>
        public Form ParentForm
        {
            get { return m_ParentForm; }
        }
        /// <summary>
        /// Temp Path
        /// </summary>
        public String TempPath
        {
            get
            {
                // Computed once and cached. A null or empty value, including one assigned through
                // the setter, triggers a new lookup on the next read.
                if (String.IsNullOrEmpty(m_TempPath))
                {

                    try
                    {
                        // The AdminUI key's Folder value names a subfolder of the system temp
                        // path. The result ends with a backslash, and a missing Folder value
                        // contributes nothing but that backslash.
                        RegistryKey lKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\" + "AdminUI");
                        if (lKey != null)
                        {
                            m_TempPath = Path.GetTempPath() + (String) lKey.GetValue("Folder") + "\\";
                            lKey.Close();
                        }
                        else
                        {
                            // This fallback has no trailing backslash, unlike the registry case.
                            // ZipLogFiles combines names with Path.Combine and Directory.GetFiles,
                            // so both forms work there.
                            m_TempPath = Path.GetTempPath() + "AdminUI";
                        }
                    }
                    catch
                    {
                        // Any registry error falls back to the same default folder as a missing
                        // key.
                        m_TempPath = Path.GetTempPath() + "AdminUI";
                    }
                }

                return m_TempPath;
            }
            set { m_TempPath = value; }
        }
        /// <summary>
        /// Is Revu Checked?
        /// </summary>
        public bool IsRevuChecked
        {
            get { return m_RevuChecked; }
            set { m_RevuChecked = value; }
        }
        /// <summary>
        /// Is Revu the 64 bit version?
        /// </summary>
        public bool IsRevu64Bit
        {
            get { return m_Revu64Bit; }
            set { m_Revu64Bit = value; }
        }
        /// <summary>
        /// Force clearing the user choice when Revu is made the default viewer
        /// </summary>
        public bool ForceClearUserChoice
        {
            // Write-only. When RevuDefaultPDFViewer takes the default, this value is passed to
            // ClearOpenWithProgIdsForPdfExt, where true removes the per-user entry whatever the OS
            // minor version.
            set { m_ForceClearUserChoice = value; }
        }
        /// <summary>
        /// Is Revu quick launch?
        /// </summary>
        public bool IsRevuQuickLaunch
        {
            get { return m_RevuQuickLaunch; }
            set { m_RevuQuickLaunch = value; }
        }
        /// <summary>
        /// the viewer color ... blue or gray
        /// </summary>
        public bool IsRevuBlue
        {
            get { return m_RevuBlue; }
            set { m_RevuBlue = value; }
        }
        /// <summary>
        /// Whether we want to add IE plugin - browser agnostic
        /// </summary>
        public bool IsBrowserPluginChecked
        {
            get { return m_BrowserPluginChecked; }
            set { m_BrowserPluginChecked = value; }
        }


        /// <summary>
        /// Language selection
        /// </summary>
        public LocalizationUtil.LanguageItem Language
        {
            get { return m_Language; }
            set { m_Language = value; }
        }
        /// <summary>
        /// Gets the version string.
        /// </summary>
        /// <value>The version string.</value>
        public String VersionString
        {
            get
            {
                return Mirilix.Utilities.Properties.Resources.VersionNumberI;
            }
        }

        /// <summary>
        /// -1 marks a value that has not been read yet.
        /// </summary>
        private static Int32 s_Edition = -1;
        /// <summary>
        /// The edition of the product
        /// </summary>
        public static Int32 Edition
        {
            get
            {
                // Once a value is read, it is cached for the life of the process. If the installer
                // key is missing or the read throws, it stays -1 and the registry is queried again
                // on the next access.
                if (s_Edition == -1)
                {
                    try
                    {
                        RegistryKey lKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer");
                        if (lKey != null)
                        {
                            // A missing Edition value gives 0. A value that is not a DWORD makes
                            // the cast throw, which is logged and leaves the cache at -1.
                            s_Edition = (Int32)lKey.GetValue("Edition", 0);
                            lKey.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Err(null, null, ex);
                    }
                }
                return s_Edition;
            }
        }

        /// <summary>
        /// Processes the options when installing revu.
        /// </summary>
        /// <param name="pBrowserPluginChecked">The p browser plugin checked.</param>
        /// <param name="pRevuQuickLaunch">The p revu quick launch.</param>
        /// <param name="pRevuDefault">The p revu default.</param>
        /// <param name="pRevu64">The p revu64.</param>
        /// <param name="pRevuBlue">if set to <c>true</c> [p revu blue].</param>
        /// <param name="pPrefsPath">The p prefs path.</param>
        /// <param name="pDeskVuShortcut">if set to <c>true</c> [p Reader shortcut].</param>
        public void ProcessInstallRevuOptions(bool pBrowserPluginChecked, bool pRevuQuickLaunch, bool pRevuDefault,
                                                bool pRevu64, bool pRevuBlue, String pPrefsPath, bool pDeskVuShortcut)
        {
            // All options are stored first because the steps below read the fields, not the
            // parameters. The default-viewer setter reads m_Revu64Bit and m_RevuBlue through
            // IsRevuBlue, and the quick-launch setter reads m_Revu64Bit.
            this.m_BrowserPluginChecked = pBrowserPluginChecked;
            this.m_RevuQuickLaunch = pRevuQuickLaunch;
            this.m_RevuChecked = pRevuDefault;
            this.m_Revu64Bit = pRevu64;
            this.m_RevuBlue = pRevuBlue;

            // A null or empty path skips copying the preference file.
            if (!String.IsNullOrEmpty(pPrefsPath))
            {
                CopyPrefs(pPrefsPath);
            }

            // Only enabling is done here. An unchecked option does not disable a shim that is
            // already enabled, because BrowserPluginAdd is not called at all.
            if (m_BrowserPluginChecked)
            {
                BrowserPluginAdd(INSTALL_FLAG_IE);
            }

            // Writes or removes the Quick Launch value under the Administrator key to match the
            // option.
            this.RevuQuickLaunchEnabled = m_RevuQuickLaunch;

            // Setting false when the product is not the default returns at once inside the setter,
            // so an unchecked option leaves the associations alone.
            RevuDefaultPDFViewer = m_RevuChecked;

            if (pDeskVuShortcut)
            {
                CreateDesktopShortcut();
            }
        }

        /// <summary>
        /// Clears the installing flag.
        /// </summary>
        public void ClearInstallingFlag()
        {
            // Removes InstallInProgress, the value IsInstalling reads, from the native installer
            // key and, in a 64-bit process, also from the WOW6432Node copy.
            RegistryKey lKey = null;

            //32-bit registry
            try
            {
                lKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer", true);
                if (lKey != null)
                {
                    // DeleteValue without the false argument throws when the value is absent. The
                    // exception is logged below, and the WOW6432Node step is then skipped.
                    lKey.DeleteValue("InstallInProgress");
                    lKey.Close();
                }

                //If 64-bit OS also updates registry keys in the proper location
                if (IntPtr.Size == 8)
                {
                    lKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Mirilix Software\\PBPDF Installer", true);
                    if (lKey != null)
                    {
                        lKey.DeleteValue("InstallInProgress");
                        lKey.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                log.Err("ClearInstallingFlag Error", "An error has occurred while deleting installing flag:\n\n", ex);
            }
        }

        /// <summary>
        /// Determines whether [is installing].
        /// </summary>
        /// <returns><c>true</c> if [is installing]; otherwise, <c>false</c>.</returns>
        public static Boolean IsInstalling
        {
            get
            {
                // True only when InstallInProgress holds the integer 1. A missing key, a missing
                // value (default 0) or a value of another type all give false.
                RegistryKey lKey = null;

                try
                {
                    lKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer");
                    if (lKey != null)
                    {
                        int lValue = (Int32)lKey.GetValue("InstallInProgress", 0);
                        return (lValue == 1);
                    }

                    return false;
                }
                catch
                {
                    return false;
                }
                finally
                {
                    // Runs after the return value is computed, so the key is closed on every path,
                    // including the early returns.
                    if (lKey != null)
                    {
                        lKey.Close();
                    }
                }
            }
        }

        /// <summary>
        /// creates the shortcut.
        /// </summary>
        private void CreateDesktopShortcut()
        {
            try
            {
                // If the installer key is missing, the target stays empty and the shortcut is
                // still created with that empty target.
                String lRoot = String.Empty;

                RegistryKey iLKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer");
                if (iLKey != null)
                {
                    // Location is the install folder. A null Location concatenates as empty and
                    // leaves only the executable part.
                    lRoot = (String)iLKey.GetValue("Location") + "\\PbPDF.exe";
                    iLKey.Close();
                }

                // The shortcut name is appended to CommonDesktopFolder by plain concatenation, so
                // the caller must set that field, with a trailing separator, before this runs.
                Win32Util.CreateShortcut(Mirilix.Utilities.Properties.Resources.VuI, CommonDesktopFolder + LookupStrings.DecodeString("ᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒿᓞ"), lRoot);
            }
            catch (Exception ex)
            {
                log.Err("createShortCut Error", null, ex);
            }
        }

        /// <summary>
        /// Processes the uninstall.
        /// </summary>
        public void ProcessUninstall()
        {
            try
            {
                // Silent makes RevuDefaultPDFViewer log errors instead of showing a message box
                // during the steps below.
                Silent = true;

                log.Begin("AdminSubManager.ProcessUninstall");

                // Called for its side effect of reading and deleting the UpgradeHappening value;
                // the result is not used here.
                GetUpgradeFlag();

                // Integrations are removed before the viewers are closed: the shim is turned off,
                // the default-viewer registration is reverted and the Quick Launch value is
                // removed.
                BrowserPluginsRemove();
                RevuDefaultPDFViewer = false;
                DisableQuickLaunch();
                // Only logged. Uninstall goes on even when the quick-launch instance is still
                // detected.
                if (QuickLaunchUtil.IsRevuInQuickLaunch(true, true))
                {
                    log.Log(null, "Vu quick launch process was not terminated.");
                }
                // false selects the reader process names.
                CloseAllViewers(false);
                PreviewShareFile.ProcessUninstall();
                // The shortcut path is built by concatenation onto CommonDesktopFolder, as in
                // CreateDesktopShortcut. A file that does not exist is skipped.
                String lShortCutFile = CommonDesktopFolder + LookupStrings.DecodeString("ᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒿᓞᒗᓕᓗᓔ");
                if (File.Exists(lShortCutFile))
                {
                    File.Delete(lShortCutFile);
                }
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
            }
            finally
            {
                // Paired with Begin above and placed in finally, so the log scope closes even when
                // a step throws.
                log.End(null);
            }
        }

        /// <summary>
        /// Closes all revu or Reader viewers.
        /// </summary>
        /// <param name="pRevu"><c>true</c> to close Revu preferences app.</param>
        public void CloseAllViewers(bool pRevu)
        {
            try
            {
                // pRevu picks one name set: true gives the full-product names and false the reader
                // names. The 64-bit name is added only when Win32Util.IsX64 reports a 64-bit OS.
                List<String> lClosing = new List<String>();
                if (pRevu)
                {
                    lClosing.Add("Revu");
                }
                if (!pRevu)
                {
                    lClosing.Add("Vu");
                }
                if (Win32Util.IsX64)
                {
                    if (pRevu)
                    {
                        lClosing.Add("Revu-64");
                    }
                    if (!pRevu)
                    {
                        lClosing.Add("Vu-64");
                    }
                }
                Process[] lProcesses;
                foreach (String lS in lClosing)
                {
                    // For each name, every matching process is asked to close and is polled up to
                    // 120 times at 500 ms intervals, 60 seconds at most. The list is then read
                    // again, and the round repeats. The outer loop ends only when
                    // GetProcessesByName returns no process for that name.
                    do
                    {
                        lProcesses = Process.GetProcessesByName(lS);
                        foreach (Process lP in lProcesses)
                        {
                            // CloseMainWindow only posts a close request to the main window and
                            // returns without waiting, which is why HasExited is polled afterward.
                            lP.CloseMainWindow();
                            for (Int32 lI = 0; lI < 120; lI++)
                            {
                                if (lP.HasExited)
                                {
                                    break;
                                }
                                System.Threading.Thread.Sleep(500);
                            }
                        }
                        lProcesses = Process.GetProcessesByName(lS);
                    }
                    while (lProcesses.Length != 0);
                }
            }
            catch (Exception lEx)
            {
                log.Err(null, null, lEx);
            }
        }

        /// <summary>
        /// Copies the prefs.
        /// </summary>
        /// <param name="pFile">The p file.</param>
        private void CopyPrefs(String pFile)
        {
            try
            {
                pFile = pFile.Replace("/", " ");

                // A missing source file is ignored without logging, and nothing is created in the
                // target folder.
                if (String.IsNullOrEmpty(pFile) || !File.Exists(pFile))
                {
                    return;
                }

                // lFileName is the full target file path, whose last part is Preferences, under
                // the common application data folder. lDir is its parent folder, created when
                // absent.
                String lPath = "Blue-Beam Software\\Mirilix Software\\Basic Defaults\\Preferences";
                String lFileName = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), lPath);
                String lDir = Path.GetDirectoryName(lFileName);

                if (!Directory.Exists(lDir))
                {
                    Directory.CreateDirectory(lDir);
                }

                // Overwrites any existing target. File.Copy carries the source attributes over, so
                // the read-only flag is then cleared on the copy.
                File.Copy(pFile, lFileName, true);
                FileInfo lFI = new FileInfo(lFileName);
                lFI.IsReadOnly = false;
            }
            catch (Exception lEx)
            {
                log.Err(null, null, lEx);
            }
        }

        /// <summary>
        /// Gets the upgrade flag.
        /// </summary>
        /// <returns>Bool if the app was uninstalled during an upgrade.</returns>
        public bool GetUpgradeFlag()
        {
            // Read-once: the value is deleted after it is read, so a second call returns false.
            // Only the string "1" counts as true. A value stored as an integer makes the string
            // cast throw; that is logged, and the value is left in place.
            bool lIsUpgrade = false;

            try
            {
                log.Log(null, "Checking UpgradeHappening flag...");
                RegistryKey lKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\PBPDF Installer\\UninstallStats", true);
                if (lKey != null)
                {
                    lIsUpgrade = (String) lKey.GetValue("UpgradeHappening") == "1";
                    log.Log(null, "UpgradeHappening flag value is " + lIsUpgrade.ToString());
                    lKey.DeleteValue("UpgradeHappening", false);
                    lKey.Close();
                }
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
            }

            return lIsUpgrade;
        }

        /// <summary>
        /// Checks the admin processes.
        /// </summary>
        /// <returns><c>true</c> if [check admin processes]; otherwise, <c>false</c>.</returns>
        public static bool CheckAdminProcesses()
        {
            try
            {
                // Returns true when another process with this executable's process name exists and
                // its main window was shown and brought to the front. It returns false when this
                // is the only instance or an error occurred.
                List<Process> lInstances = new List<Process>();
                Process lMyProcess = Process.GetCurrentProcess();
                String lProcName = lMyProcess.ProcessName;
                lInstances.AddRange(Process.GetProcessesByName(lProcName));

                if (lInstances.Count > 1)
                {
                    Process lFoundProcess = null;

                    foreach (Process lProcess in lInstances)
                    {
                        // The first process with a different Id whose start arguments are empty is
                        // chosen. When no other process passes this test, nothing is shown and
                        // false is returned.
                        if (lMyProcess.Id != lProcess.Id && lProcess.StartInfo.Arguments.Length == 0)
                        {
                            lFoundProcess = lProcess;
                            break;
                        }
                    }

                    if (lFoundProcess != null)
                    {
                        // Command 1 of the Win32 ShowWindow API shows the window in its normal
                        // state, restoring it if it was minimized, before it is made the
                        // foreground window.
                        User32.ShowWindow(lFoundProcess.MainWindowHandle, 1);
                        User32.SetForegroundWindow(lFoundProcess.MainWindowHandle);

                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                log.Err("AMCheckAdmin Error", null, ex);
            }

            return false;
        }

        /// <summary>
        /// This function stores revu prefs and certain license files in a zip, this zip
        /// will ask for a directory from where it will look for these files.  The zip
        /// will be created in this directory.
        /// </summary>
        /// <param name="pZipPath">The zip path.</param>
        public void BackupRevuSettings(String pZipPath)
        {
            // The file map is discarded. pAutoReset true makes the private overload first deal
            // with running viewers through RevuQuickLaunch, and it returns early if the user
            // cancels.
            Dictionary<String, List<String>> lFiles;
            BackupRevuSettings(pZipPath, out lFiles, true);
        }

        /// <summary>
        /// Make sure that the directory we store the license keys in is available
        /// </summary>
        /// <param name="pFileName"></param>
        /// <param name="pLocation"></param>
        /// <returns></returns>
        private bool CheckKeyDir(String pFileName, ref String pLocation)
        {
            // pLocation is changed in place to its LicenseKeys subfolder, so the caller's variable
            // points there afterward whether or not creation worked. The result is false only when
            // creating the folder throws.
            Boolean lCreate = true;
            pLocation = Path.Combine(pLocation, "LicenseKeys");
            try
            {
                if (!Directory.Exists(pLocation))
                {
                    Directory.CreateDirectory(pLocation);
                }
            }
            catch (Exception lEx)
            {
                AdminSubManager.log.Err(null, null, lEx);
                lCreate = false;
            }
            return lCreate;
        }
        /// <summary>
        /// This function takes the selected zip and puts the contents inside in the apropriate folders.
        /// </summary>
        /// <param name="pZipPath">The zip path.</param>
        public void RestoreRevuSettings(String pZipPath)
        {
            // Restoring first calls ResetRevuSettings(true), which backs up and deletes the
            // current settings without asking. Entries are extracted only when that call returns
            // true.
            log.Begin("AdminSubManager.RestoreRevuSettings");

            try
            {
                // A missing zip returns before any reset, so the current settings are kept.
                if (!File.Exists(pZipPath))
                {
                    return;
                }

                if (ResetRevuSettings(true))
                {
                    FileStream lFS = new FileStream(pZipPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    ZipInputStream lZIP = new ICSharpCode.SharpZipLib.Zip.ZipInputStream(lFS);
                    ZipEntry lEntry;

                    while ((lEntry = lZIP.GetNextEntry()) != null)
                    {
                        // Each entry lands flat in the preference folder, or in its LicenseKeys
                        // subfolder when the entry name contains LicenseKeys\. GetFileName drops
                        // any other folder part. Example: an entry named Lists\a.txt is written as
                        // a.txt directly in the preference folder.
                        String lDir = PreferenceCan.PREFERENCE_LOCATION_PATH;

                        if (lEntry.Name.Contains("LicenseKeys\\"))
                        {
                            if (!CheckKeyDir(lEntry.Name, ref lDir))
                            {
                                continue; //File is not created if the directory doesn't exist
                            }
                        }

                        String lName = Path.Combine(lDir, Path.GetFileName(lEntry.Name));

                        if (string.IsNullOrEmpty(lName))
                        {
                            continue;
                        }

                        // FileMode.Create overwrites an existing file of the same name.
                        FileStream lFS2 = new FileStream(lName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                        // Copies the current entry in 4096-byte chunks. ZipInputStream.Read
                        // returns 0 at the end of the current entry, not of the whole archive, so
                        // GetNextEntry then moves on.
                        int lInt = 4096;
                        byte[] lByte = new byte[4096];

                        while (true)
                        {
                            lInt = lZIP.Read(lByte, 0, lByte.Length);
                            if (lInt <= 0)
                            {
                                break;
                            }
                            lFS2.Write(lByte, 0, lInt);
                        }

                        lFS2.Flush();
                        lFS2.Close();
                    }

                    lZIP.Close();
                }
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
            }
            finally
            {
                log.End(null);
            }
        }

        /// <summary>
        /// This is used to reset revu prefs
        /// </summary>
        /// <param name="pSilent"></param>
        /// <returns></returns>
        public bool ResetRevuSettings(bool pSilent)
        {
            // Records whether the quick-launch instance was found, so the finally can call
            // QuickLaunchUtil.DoQuickLaunch after the files have been handled.
            bool lQuickLaunch = false;

            try
            {
                log.Begin("AdminSubManager.ResetRevuSettings");

                // Yes is preset, so a silent call skips the prompt and goes on as if the user had
                // confirmed.
                DialogResult lResult = DialogResult.Yes;
                if (!pSilent)
                {
                    Form lParentForm = ParentForm;
                    // A visible parent form becomes the message box owner; otherwise the box has
                    // no owner.
                    IWin32Window lMsgBoxParent = lParentForm != null && lParentForm.Visible ? lParentForm : null;
                    String lMessage = LookupStrings.DecodeString("ᒶᒼᒰᓈᓀᒪᒻᒷᓈᒻᒮᒼᒮᒽᓈᒼᒮᒽᒽᒲᒷᒰᒼ");
                    if (s_IsReader)
                        lMessage = LookupStrings.DecodeString("ᒶᒼᒰᓈᓀᒪᒻᒷᓈᒻᒮᒼᒮᒽᓈᒻᒮᒪᒭᒮᒻᓈᒼᒮᒽᒽᒲᒷᒰᒼ");
                    lResult = bbMsgBox.MsgBox(lMsgBoxParent, lMessage);
                }

                if (lResult == DialogResult.Yes)
                {

                    try
                    {
                        // Returns false, leaving all settings in place, when the user cancels the
                        // prompt about running viewers.
                        if (!RevuQuickLaunch(out lQuickLaunch))
                        {
                            return false;
                        }

                        String lFileName = LookupStrings.DecodeString("ᒻᓎᓟᓞᒉᒼᓎᓝᓝᓒᓗᓐᓜᒉᒫᓊᓌᓔᓞᓙᒉ");
                        if (s_IsReader)
                            lFileName = LookupStrings.DecodeString("ᒿᓞᒉᒼᓎᓝᓝᓒᓗᓐᓜᒉᒫᓊᓌᓔᓞᓙᒉ");
                        String lLocation = PreferenceCan.PREFERENCE_LOCATION_PATH;
                        // The backup goes into the preference folder as prefix, timestamp and
                        // .zip. The pattern matches SETTINGS_DATE_FORMAT: a four-digit year,
                        // month, day, then 24-hour hours, minutes and seconds. Two resets within
                        // the same second give the same name, and the backup replaces the earlier
                        // zip.
                        String lZipPath = Path.Combine(lLocation, lFileName + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".zip");

                        Dictionary<String, List<String>> lFiles;

                        // pAutoReset is false because the running-viewer check already ran above.
                        // Files are deleted only after the zip has been written, so a failed
                        // backup deletes nothing.
                        if (BackupRevuSettings(lZipPath, out lFiles, false))
                        {
                            // Each map key is a subfolder relative to the preference folder. The
                            // empty key stands for the folder itself, whose files are deleted but
                            // which is never removed.
                            foreach (String lKey in lFiles.Keys)
                            {
                                List<String> lField = lFiles[lKey];
                                foreach (String lValue in lField)
                                {
                                    // File.Delete does not throw for a file that does not exist.
                                    // This matters because the root list always names
                                    // AutoUpdate.dat, even when that file is absent.
                                    File.Delete(lValue);
                                }
                                if (!String.IsNullOrEmpty(lKey))
                                {
                                    String lPath = Path.Combine(lLocation, lKey);
                                    // A folder that still holds files not in the list is kept.
                                    if (Directory.GetFileSystemEntries(lPath).Length == 0)
                                    {
                                        Directory.Delete(lPath);
                                    }
                                }
                            }
                            return true;
                        }
                    }
                    finally
                    {
                        // Runs on every exit from the confirmed branch, including the early return
                        // and exceptions, so the quick-launch call is never skipped once a
                        // quick-launch instance was detected.
                        if (lQuickLaunch)
                        {
                            QuickLaunchUtil.DoQuickLaunch(false, s_IsReader);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
            }
            finally
            {
                log.End(null);
            }

            // Reached on a declined prompt, a failed backup or a caught exception.
            return false;
        }

        /// <summary>
        /// Revus the quick launch.
        /// </summary>
        /// <param name="pQuickLaunch">if set to <c>true</c> [p quick launch].</param>
        /// <returns><c>true</c> if [is revu running] [the specified p unknown]; otherwise, <c>false</c>.</returns>
        private bool RevuQuickLaunch(out Boolean pQuickLaunch)
        {
            // Loops while any process with either configured name runs. If the quick-launch
            // instance is detected, it returns true at once with pQuickLaunch set, without closing
            // anything. Otherwise the user is prompted each round and Cancel returns false; any
            // other answer re-checks the processes. The loop therefore ends only when they are
            // gone, the quick-launch case applies or the user cancels.
            pQuickLaunch = false;

            while (Process.GetProcessesByName(this.m_ProcessName).Length > 0 || Process.GetProcessesByName(this.m_ProcessName64).Length > 0)
            {
                Boolean lIsRevuInQuickLaunch = QuickLaunchUtil.IsRevuInQuickLaunch(true, s_IsReader);
                if (lIsRevuInQuickLaunch)
                {
                    pQuickLaunch = true;
                    return true;
                }

                Form lParentForm = ParentForm;
                // Same owner rule as in ResetRevuSettings: only a visible parent form owns the
                // prompt.
                IWin32Window lMsgBoxParent = lParentForm != null && lParentForm.Visible ? lParentForm : null;
                String lMessage = LookupStrings.DecodeString("ᒶᒼᒰᓈᒮᒻᒻᓈᒻᒮᒿᒾᓈᒸᒹᒮᒷ");
                if (s_IsReader)
                    lMessage = LookupStrings.DecodeString("ᒶᒼᒰᓈᒮᒻᒻᓈᒻᒮᒪᒭᒮᒻᓈᒸᒹᒮᒷ");
                DialogResult lResult = bbMsgBox.MsgBox(lMsgBoxParent, lMessage);
                if (lResult == DialogResult.Cancel)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Does the actual file work of backing up the revu preferences into the zip file
        /// at the given path.
        /// </summary>
        /// <param name="pZipPath"></param>
        /// <param name="pFiles"></param>
        /// <param name="pAutoReset"></param>
        /// <returns></returns>
        private bool BackupRevuSettings(String pZipPath, out Dictionary<String, List<String>> pFiles, bool pAutoReset)
        {
            log.Begin("AdminSubManager.Backup");

            // pFiles is assigned before the try, so the out parameter is valid on every return,
            // including failures. It lists what was gathered, keyed by subfolder relative to the
            // preference folder, with the empty key for the folder itself.
            pFiles = new Dictionary<string, List<string>>();
            List<String> lList = new List<string>();

            Boolean lQuickLaunch = false;

            try
            {

                // Short-circuit: RevuQuickLaunch runs only for calls with pAutoReset set. A cancel
                // there returns false, and the finally still runs.
                if (pAutoReset && !RevuQuickLaunch(out lQuickLaunch))
                {
                    return false;
                }

                // An existing zip with the same name is replaced rather than appended to.
                if (File.Exists(pZipPath))
                {
                    File.Delete(pZipPath);
                }

                String lLocation = PreferenceCan.PREFERENCE_LOCATION_PATH;

                // Top-level files are gathered with four search patterns from LookupStrings, then
                // with *.dat below. Only the preference folder itself is searched, not its
                // subfolders.
                String[] lFiles = Directory.GetFiles(lLocation, LookupStrings.DecodeString("ᒓᒗᓋᓝᓡ"));
                String[] lFiles1 = Directory.GetFiles(lLocation, LookupStrings.DecodeString("ᒓᒗᓋᓙᓡ"));
                String[] lFiles2 = Directory.GetFiles(lLocation, LookupStrings.DecodeString("ᒓᒗᓋᓑᓡ"));
                String[] lFiles3 = Directory.GetFiles(lLocation, LookupStrings.DecodeString("ᒓᒗᓋᓕᓡ"));

                lList.AddRange(lFiles);
                lList.AddRange(lFiles1);
                lList.AddRange(lFiles2);
                lList.AddRange(lFiles3);

                List<String> lFiles4 = new List<string>(Directory.GetFiles(lLocation, "*.dat"));

                // Walks backward so RemoveAt does not shift entries that have not been visited
                // yet. The file name is lower-cased first, so bbdebug.dat is excluded whatever its
                // case.
                for (Int32 lI = lFiles4.Count - 1; lI >= 0; lI--)
                {
                    String lFilename = Path.GetFileName(lFiles4[lI]).ToLower();

                    switch (lFilename)
                    {
                        case "bbdebug.dat":
                        case "bbdebug64.dat":
                            lFiles4.RemoveAt(lI);
                            break;
                    }
                }

                lList.AddRange(lFiles4);

                // Added by name even when absent; the zip loop below skips names that do not
                // exist.
                lList.Add(Path.Combine(lLocation, "AutoUpdate.dat"));

                // Dictionary.Add throws on a duplicate key. Each key is added once here, and the
                // subfolder keys are added only when the folder exists.
                pFiles.Add("", lList);

                // The Buttons folder is backed up only for the full product, never for the reader.
                if (!s_IsReader)
                {
                    String lSubLoc = Path.Combine(lLocation, "Buttons");
                    if (Directory.Exists(lSubLoc))
                    {
                        List<String> lPushFiles = new List<string>(Directory.GetFiles(lSubLoc, "*.box"));
                        pFiles.Add("Buttons", lPushFiles);
                    }
                }

                String lSubLoc1 = Path.Combine(lLocation, "Lists");
                if (Directory.Exists(lSubLoc1))
                {
                    List<String> lLstFiles = new List<string>(Directory.GetFiles(lSubLoc1, LookupStrings.DecodeString("ᒓᒗᒓ")));
                    pFiles.Add("Lists", lLstFiles);
                }

                String lSubLoc2 = Path.Combine(lLocation, "LicenseKeys");
                if (Directory.Exists(lSubLoc2))
                {
                    List<String> lKeyFiles = new List<string>(Directory.GetFiles(lSubLoc2, LookupStrings.DecodeString("ᒓᒗᒓ")));
                    pFiles.Add("LicenseKeys", lKeyFiles);
                }

                FileStream lFS = new FileStream(pZipPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                ZipOutputStream lZIP = new ZipOutputStream(lFS);
                // Level 9 is SharpZipLib's highest compression level.
                lZIP.SetLevel(9);

                foreach (String lKey in pFiles.Keys)
                {
                    List<String> lField = pFiles[lKey];

                    foreach (String lValue in lField)
                    {
                        if (File.Exists(lValue))
                        {
                            FileAttributes lAttr = File.GetAttributes(lValue);
                            // Read-only is cleared on the original file itself, which also lets
                            // ResetRevuSettings delete it afterward. XOR removes the bit only
                            // because it was just checked to be set.
                            if ((lAttr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                lAttr = lAttr ^ FileAttributes.ReadOnly;
                                File.SetAttributes(lValue, lAttr);
                            }

                            // Each file is read through a .temp sibling. For example, Settings.xml
                            // is copied to Settings.temp. A leftover .temp file is made writable
                            // and deleted first, because File.Copy without overwrite throws when
                            // the target exists.
                            String lTempFileName = Path.ChangeExtension(lValue, "temp");

                            if (File.Exists(lTempFileName))
                            {
                                lAttr = File.GetAttributes(lTempFileName);
                                if ((lAttr & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                {
                                    lAttr = lAttr ^ FileAttributes.ReadOnly;
                                    File.SetAttributes(lTempFileName, lAttr);
                                }
                                File.Delete(lTempFileName);
                            }

                            File.Copy(lValue, lTempFileName);

                            FileStream lTempFS = File.OpenRead(lTempFileName);
                            byte[] lTempByteArray = new byte[lTempFS.Length];
                            lTempFS.Read(lTempByteArray, 0, lTempByteArray.Length);

                            // Files under a subfolder key are stored as key\name, for example
                            // LicenseKeys\x. RestoreRevuSettings matches that prefix to put
                            // license files back in their folder.
                            String lFileName = Path.GetFileName(lValue);
                            if (!String.IsNullOrEmpty(lKey))
                            {
                                lFileName = lKey + "\\" + lFileName;
                            }
                            ZipEntry lEntry = new ZipEntry(lFileName);
                            // The entry time is the moment of backup, not the file's own
                            // modification time.
                            lEntry.DateTime = DateTime.Now;
                            lTempFS.Close();
                            lZIP.PutNextEntry(lEntry);
                            lZIP.Write(lTempByteArray, 0, lTempByteArray.Length);
                            File.Delete(lTempFileName);
                        }
                    }
                }

                // Finish writes the zip's central directory. Close then also closes the underlying
                // FileStream, which SharpZipLib owns by default.
                lZIP.Finish();
                lZIP.Close();

                return true;
            }
            catch (Exception ex)
            {
                log.Err(null, null, ex);
                // Any failure returns false, so ResetRevuSettings deletes nothing. Files already
                // listed in pFiles stay listed.
                return false;
            }
            finally
            {
                log.End(null);

                // The quick-launch call happens only when RevuQuickLaunch found that instance,
                // which happens only on the auto-reset path.
                if (lQuickLaunch)
                {
                    QuickLaunchUtil.DoQuickLaunch(false, s_IsReader);
                }
            }

        }

        /// <summary>
        /// Populates the and send support email.
        /// </summary>
        /// <param name="pHandle"></param>
        /// <param name="pZipPath">The zip path.</param>
        /// <param name="pProductName"></param>
        /// <param name="pVersionNumber"></param>
        /// <param name="pSerialNumber"></param>
        public void PopulateAndSendSupportEmail(IntPtr pHandle, String pZipPath, String pProductName, String pVersionNumber, String pSerialNumber)
        {
            // Attachments are included by default.
            PopulateAndSendSupportEmail(pHandle, pZipPath, pProductName, pVersionNumber, pSerialNumber, true);
        }

        /// <summary>
        /// Populates the and send support email.
        /// </summary>
        /// <param name="pHandle"></param>
        /// <param name="pZipPath">The zip path.</param>
        /// <param name="pProductName"></param>
        /// <param name="pVersionNumber"></param>
        /// <param name="pSerialNumber"></param>
        /// <param name="pIncludeFiles"></param>
        public void PopulateAndSendSupportEmail(IntPtr pHandle, String pZipPath, String pProductName, String pVersionNumber, String pSerialNumber, Boolean pIncludeFiles)
        {
            // The OS platform and version and the CLR version go into the body.
            String lOsInfo = Environment.OSVersion.Platform + LookupStrings.DecodeString("ᒗ") + Environment.OSVersion.Version +
                             " Dot Net Version: " + Environment.Version;

            StringBuilder lBody = new StringBuilder();
            lBody.Append(Mirilix.Utilities.Properties.Resources.SoftwareVersionI);
            lBody.Append(Mirilix.Utilities.Properties.Resources.ColonI + " ");
            lBody.Append(pProductName);
            lBody.Append("\n");
            lBody.Append(Mirilix.Utilities.Properties.Resources.VersionNumberI);
            lBody.Append(Mirilix.Utilities.Properties.Resources.ColonI + " ");
            lBody.Append(pVersionNumber);
            lBody.Append("\n");
            // The serial line is written only for the full product and only for a non-empty serial
            // number.
            if (!(String.IsNullOrEmpty(pSerialNumber) || s_IsReader))
            {
                lBody.Append(Mirilix.Utilities.Properties.Resources.SerialNumberI);
                lBody.Append(" ");
                lBody.Append(pSerialNumber);
                lBody.Append("\n");
            }
            lBody.Append(Mirilix.Utilities.Properties.Resources.OsInfoI);
            lBody.Append(Mirilix.Utilities.Properties.Resources.ColonI + " ");
            lBody.Append(lOsInfo);
            lBody.Append("\n\n");
            // The install date and description labels are followed by blank lines, with no values
            // filled in.
            lBody.Append(Mirilix.Utilities.Properties.Resources.InstallDateI);
            lBody.Append(Mirilix.Utilities.Properties.Resources.ColonI);
            lBody.Append("\n\n\n\n");
            lBody.Append(Mirilix.Utilities.Properties.Resources.DescriptionI);
            lBody.Append(Mirilix.Utilities.Properties.Resources.ColonI);
            lBody.Append("\n\n");
            String lMessage = lBody.ToString();

            // Formatted from the support label, the serial number and today's date in the current
            // culture's short date pattern ("d").
            String lSubject = String.Format(LookupStrings.DecodeString("ᓤᒙᓦᒉᒖᒉᒼᒷᓤᒚᓦᒉᒖᒉᓤᒛᓦ"), Mirilix.Utilities.Properties.Resources.SupportI, pSerialNumber, DateTime.Today.ToString("d"));

            List<String> lTo = new List<string>();
            lTo.Add(BrandManager.SupportEmail);
            
            String lFileName = LookupStrings.DecodeString("ᒻᓎᓟᓞᒉᒼᓎᓝᓝᓒᓗᓐᓜᒉᒫᓊᓌᓔᓞᓙᒉ");
            if (s_IsReader)
                lFileName = LookupStrings.DecodeString("ᒿᓞᒉᒼᓎᓝᓝᓒᓗᓐᓜᒉᒫᓊᓌᓔᓞᓙᒉ");
            String lLocation = PreferenceCan.PREFERENCE_LOCATION_PATH;
            // Named like the reset backup: prefix, timestamp and .zip in the preference folder.
            String lRevuSettingsPath = Path.Combine(lLocation, lFileName + DateTime.Now.ToString("yyyy-MM-dd-HHmmss") + ".zip");

            Dictionary<String, List<String>> lFiles;
            // Settings are zipped even when pIncludeFiles is false and nothing is attached. The
            // returned file map is not used.
            BackupRevuSettings(lRevuSettingsPath, out lFiles, false);

            List<String> lAttachments = new List<string>();
            if (pIncludeFiles)
            {
                lAttachments.Add(pZipPath);
                lAttachments.Add(lRevuSettingsPath);
            }

            // The recipient list holds only the brand's support address. The cc and bcc lists are
            // null.
            EmailAttachment.Email(pHandle, lTo, null, null, lSubject, lMessage, lAttachments, false);
        }

        /// <summary>
        /// Zips the log files.
        /// </summary>
        /// <param name="pConversionServer"></param>
        /// <returns>String the zipfilename location.</returns>
        public String ZipLogFiles(Boolean pConversionServer)
        {
            try
            {
                // Gathers every *.txt file in TempPath into mirilixservice.zip in the same folder,
                // replacing an earlier zip of that name.
                if (!String.IsNullOrEmpty(TempPath))
                {
                    string[] lFiles = Directory.GetFiles(TempPath, "*.txt");
                    String lZFileName = Path.Combine(TempPath, "mirilixservice.zip");
                    FileStream lFS = new FileStream(lZFileName, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    ZipOutputStream lZIP = new ZipOutputStream(lFS);
                    lZIP.SetLevel(9);

                    try
                    {
                        foreach (string lFile in lFiles)
                        {
                            AddZipEntry(lFile, lZIP);
                        }
                    }
                    catch
                    {
                        // Closes the zip stream before rethrowing so the file is released. The
                        // outer catch logs the error and the method returns null.
                        lZIP.Close();
                        throw;
                    }

                    // Extra files come from Binaries\ConversionServer under the parent of the
                    // startup folder. For example, a startup path of C:\App\Bin gives
                    // C:\App\Binaries\ConversionServer\. A failure here is ignored, and the zip is
                    // still finished.
                    if (pConversionServer)
                    {
                        try
                        {
                            String lCSBin = Path.GetDirectoryName(Application.StartupPath) + "\\Binaries\\ConversionServer\\";
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᓋᓊᓜᓒᓌᓌᓘᓗᓏᓒᓐᒗᓡᓖᓕ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᓠᓊᓝᓌᓑᓎᓍᒭᓒᓛᓎᓌᓝᓘᓛᓢᒗᓡᓖᓕ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒭᓋᒬᓘᓗᓗᓎᓌᓝᓒᓘᓗᒼᓝᓛᓒᓗᓐᒗᓡᓖᓕ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒪᓌᓊᓍᒗᓎᓡᓎᒗᓌᓘᓗᓏᓒᓐ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒼᓘᓕᓒᓍᓀᓘᓛᓔᓜᒗᓎᓡᓎᒗᓌᓘᓗᓏᓒᓐ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᓀᓘᓛᓍᒗᓎᓡᓎᒗᓌᓘᓗᓏᓒᓐ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒸᓞᓝᓕᓘᓘᓔᒗᓎᓡᓎᒗᓌᓘᓗᓏᓒᓐ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒮᓡᓌᓎᓕᒗᓎᓡᓎᒗᓌᓘᓗᓏᓒᓐ"), lZIP);
                            AddZipEntry(lCSBin + LookupStrings.DecodeString("ᒫᒫᒼᓎᓛᓟᓒᓌᓎᒹᓘᓠᓎᓛᒹᓘᓒᓗᓝᒗᓎᓡᓎᒗᓌᓘᓗᓏᓒᓐ"), lZIP);
                        }
                        catch { }
                    }
                    lZIP.Finish();
                    lZIP.Close();

                    // Returns the zip path. null means an error occurred.
                    return lZFileName;
                }
            }
            catch (Exception ex)
            {
                log.Err("ZipLogFiles Error", null, ex);
            }

            return null;
        }

        /// <summary>
        /// Adds the zip entry.
        /// </summary>
        /// <param name="pFile">The p file.</param>
        /// <param name="pZIP">The p ZIP.</param>
        private static void AddZipEntry(string pFile, ZipOutputStream pZIP)
        {
            // Files that do not exist are skipped without error. The rest are read through a .temp
            // copy, as in the backup, and stored under their bare file name with no folder.
            if (File.Exists(pFile))
            {
                string lTempFile = Path.ChangeExtension(pFile, "temp");
                File.Copy(pFile, lTempFile);
                FileStream lTempFS = File.OpenRead(lTempFile);
                byte[] lTempByteArray = new byte[lTempFS.Length];
                lTempFS.Read(lTempByteArray, 0, lTempByteArray.Length);

                ZipEntry lEntry = new ZipEntry(Path.GetFileName(pFile));
                lEntry.DateTime = DateTime.Now;
                lTempFS.Close();
                pZIP.PutNextEntry(lEntry);
                pZIP.Write(lTempByteArray, 0, lTempByteArray.Length);
                File.Delete(lTempFile);
            }
        }

        #region Browser Plugins

        private bool BrowserShimEnabled
        {
            // The shim counts as enabled only when it is both installed and enabled.
            get
            {
                return IsRevuUsingShim();
            }
            set
            {
                // EnableShim is called only when the requested state differs from the current one,
                // which is what the XOR tests. Setting true while already enabled does nothing.
                if (value ^ IsRevuUsingShim())
                {
                    IEPlugin2.EnableShim(value);
                }
            }
        }

        private bool IsRevuUsingShim()
        {
            return IEPlugin2.IsShimInstalled() && IEPlugin2.IsShimEnabled();
        }

        /// <summary>
        /// Browsers the plugin add.
        /// </summary>
        /// <param name="pInstFlags"></param>
        public void BrowserPluginAdd(Int32 pInstFlags)
        {
            try
            {
                // Nothing happens when the shim is not installed. The IE bit (32) in pInstFlags
                // enables the shim; flags without that bit disable it. The result of enabling is
                // checked and only logged.
                if (IEPlugin2.IsShimInstalled())
                {
                    if ((pInstFlags & INSTALL_FLAG_IE) > 0)
                    {
                        IEPlugin2.EnableShim(true);
                        if (IEPlugin2.IsShimEnabled())
                        {
                            log.Log(null, "Revu IE-10 shim enabled successfully.");
                        }
                        else
                        {
                            log.Log(null, "Revu IE-10 shim enablement failed.");
                        }
                    }
                    else
                    {
                        log.Log(null, "Revu IE-10 shim is being disabled.");
                        IEPlugin2.EnableShim(false);
                    }
                }
            }
            catch (Exception lEx)
            {
                log.Err("Browser Plugin Add Error", null, lEx);
            }
        }
        /// <summary>
        /// Browsers the plugin remove.
        /// </summary>
        public void BrowserPluginsRemove()
        {
            // Asks to disable the shim whether or not it is installed. Errors are swallowed so
            // uninstall can go on.
            try
            {
                log.Log(null, "Disabling browser shims if installed.");
                IEPlugin2.EnableShim(false);
            }
            catch (Exception)
            {
            }
        }

        #endregion

        #region Default PDF

        /// <summary>
        /// Gets or sets a value indicating whether Revu is default PDF viewer [revu default PDF viewer].
        /// </summary>
        /// <value><c>true</c> if [revu default PDF viewer]; otherwise, <c>false</c>.</value>
        public bool RevuDefaultPDFViewer
        {
            get
            {
                // Reads the default value of .pdf in HKCR and compares it with the product's class
                // name.
                return IsRevuDefaultPDFHandler();
            }
            set
            {
                bool lIsDefault = this.IsRevuDefaultPDFHandler();

                // Nothing to undo when the product is not the default and the request is to clear.
                if (!lIsDefault && !value)
                {
                    return;
                }

                // Error boxes are suppressed in silent mode and when the request matches the
                // current state, as when an existing default is registered again.
                var lSuppress = m_Silent || lIsDefault == value;

                try
                {
                    RegistryKey lPdfKey = null;
                    RegistryKey lSubKey = null;
                    RegistryKey lVerbKey = null;
                    RegistryKey lCommandKey = null;
                    RegistryKey lFdfKey = null;
                    RegistryKey lFdfSubKey = null;
                    RegistryKey lFdfVerbKey = null;
                    RegistryKey lFdfCommandKey = null;

                    String lLocation = "";
                    // For 32-bit installer running on 64-bit OS, or 32-bit installer on 32-bit OS, or 64-bit installer on 64-bit OS
                    if (IntPtr.Size != 8 || m_Revu64Bit == true)
                    {
                        RegistryKey lSOFTWARE = Registry.LocalMachine.CreateSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer");
                        lLocation = Path.Combine((String)lSOFTWARE.GetValue("Location"), m_ProcessName);
                        lSOFTWARE.Close();
                    }
                    else
                    {
                        RegistryKey lSOFTWARE_WOW6432Node = Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mirilix Software\\PBPDF Installer");
                        lLocation = Path.Combine((String)lSOFTWARE_WOW6432Node.GetValue("Location"), m_ProcessName);
                        lSOFTWARE_WOW6432Node.Close();
                    }

                    String lExe = Path.Combine(lLocation, m_ProcessName + ".exe");
                    // When the 64-bit option is off, the 64-bit executable is still used if it
                    // exists in that folder.
                    if (!m_Revu64Bit && File.Exists(Path.Combine(lLocation, m_ProcessName64 + ".exe")))
                    {
                        lExe = Path.Combine(lLocation, m_ProcessName64 + ".exe");
                    }

                    String lIcon = null;

                    // IsRevuBlue chooses between two icon files for the class's QuickAssociations
                    // value.
                    Boolean lBlue = IsRevuBlue;
                    if (lBlue == true)
                    {
                        lIcon = Path.Combine(lLocation, LookupStrings.DecodeString("ᒫᓕᓞᓎᓅᒻᓎᓟᓞᒭᓘᓌᒗᓒᓌᓘᒕᒙ"));
                    }
                    else
                    {
                        lIcon = Path.Combine(lLocation, LookupStrings.DecodeString("ᒻᓎᓍᓅᒻᓎᓟᓞᒭᓘᓌᒗᓒᓌᓘᒕᒙ"));
                    }
                    String lFdfIcon = Path.Combine(lLocation, "BbTask.exe");

                    // Returns without touching the registry, and without any message, when the
                    // chosen executable does not exist.
                    if (!File.Exists(lExe))
                    {
                        return;
                    }

                    lPdfKey = Registry.ClassesRoot.CreateSubKey(".pdf");
                    lFdfKey = Registry.ClassesRoot.CreateSubKey(LookupStrings.DecodeString("ᒗᓏᓍᓏ"));

                    Boolean lChanged = false;

                    // Set branch: register the class, point .pdf and the second extension at it
                    // while saving the previous handlers, then write the shell verbs, the Explorer
                    // OpenWithList entry and the per-user choice.
                    if (value)
                    {
                        // lChanged controls the shell change notification at the end. It is true
                        // only when the default actually changes.
                        lChanged = !lIsDefault;
                        lPdfKey.SetValue(LookupStrings.DecodeString("ᒬᓘᓗᓝᓎᓗᓝᒉᒽᓢᓙᓎ"), LookupStrings.DecodeString("ᓊᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒘᓙᓍᓏ"));
                        RegistryKey lProgIdKey = lPdfKey.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                        RegistryKey lShellNewKey = lProgIdKey.CreateSubKey(LookupStrings.DecodeString("ᒼᓑᓎᓕᓕᒷᓎᓠ"));
                        // The previous default class is saved only when taking over. Registering
                        // again therefore does not overwrite the saved value with the product's
                        // own class.
                        if (!lIsDefault)
                        {
                            String lPrevious = (String)lPdfKey.GetValue(null, "");
                            if (lPrevious != "")
                            {
                                lProgIdKey.SetValue("PreviousPdfViewerProgId", lPrevious);
                            }
                        }
                        lShellNewKey.Close();
                        lProgIdKey.Close();
                        lPdfKey.SetValue(null, LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                        lPdfKey.Close();

                        lPdfKey = Registry.ClassesRoot.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                        lPdfKey.SetValue(null, LookupStrings.DecodeString("ᒹᒭᒯᒉᒭᓘᓌᓞᓖᓎᓗᓝ"));
                        byte[] lEditFlags = new byte[4];
                        lEditFlags[2] = 1;
                        lPdfKey.SetValue(LookupStrings.DecodeString("ᒮᓍᓒᓝᒯᓕᓊᓐᓜ"), lEditFlags, RegistryValueKind.Binary);

                        lSubKey = lPdfKey.CreateSubKey("QuickAssociations");
                        lSubKey.SetValue(null, lIcon);
                        lSubKey.Close();

                        lSubKey = lPdfKey.CreateSubKey(LookupStrings.DecodeString("ᓜᓑᓎᓕᓕ"));
                        lSubKey.SetValue(null, LookupStrings.DecodeString("ᒸᓙᓎᓗ"));

                        // Each verb command quotes the executable path and appends its arguments.
                        // Open, print and print-to are built the same way and use the same lExe.
                        String lOpenCommand = LookupStrings.DecodeString("ᒋ") + lExe + LookupStrings.DecodeString("ᒋᒉᒋᒎᒚᒋᒉᒎᒓ");
                        lVerbKey = lSubKey.CreateSubKey(LookupStrings.DecodeString("ᒸᓙᓎᓗ"));
                        lCommandKey = lVerbKey.CreateSubKey(LookupStrings.DecodeString("ᒬᓘᓖᓖᓊᓗᓍ"));
                        lCommandKey.SetValue(null, lOpenCommand);
                        lCommandKey.Close();
                        lVerbKey.Close();

                        String lPrintCommand = LookupStrings.DecodeString("ᒋ") + lExe + LookupStrings.DecodeString("ᒋᒉᒘᓙᒉᒋᒎᒚᒋ");
                        lVerbKey = lSubKey.CreateSubKey(LookupStrings.DecodeString("ᒹᓛᓒᓗᓝ"));
                        lCommandKey = lVerbKey.CreateSubKey(LookupStrings.DecodeString("ᒬᓘᓖᓖᓊᓗᓍ"));
                        lCommandKey.SetValue(null, lPrintCommand);
                        lCommandKey.Close();
                        lVerbKey.Close();

                        String lPrintToCommand = LookupStrings.DecodeString("ᒋ") + lExe + LookupStrings.DecodeString("ᒋᒉᒘᓙᓝᒉᒋᒎᒚᒋᒉᒋᒎᒛᒋᒉᒋᒎᒜᒋᒉᒋᒎᒝᒋ");
                        lVerbKey = lSubKey.CreateSubKey(LookupStrings.DecodeString("ᒹᓛᓒᓗᓝᒽᓘ"));
                        lCommandKey = lVerbKey.CreateSubKey(LookupStrings.DecodeString("ᒬᓘᓖᓖᓊᓗᓍ"));
                        lCommandKey.SetValue(null, lPrintToCommand);
                        lCommandKey.Close();
                        lVerbKey.Close();
                        lSubKey.Close();

                        // Major version 6 and later covers Windows Vista onward. The ShellEx
                        // handler and the OpenWithList entries are written only there.
                        Boolean lNotWin2kOrXpOrV = System.Environment.OSVersion.Version.Major >= 6;
                        if (lNotWin2kOrXpOrV)
                        {
                            lSubKey = lPdfKey.CreateSubKey("ShellEx");
                            lVerbKey = lSubKey.CreateSubKey("{CCE50171-B88F-48B2-802E-318E5A77BE32}");
                            lVerbKey.SetValue(null, LookupStrings.DecodeString("ᓤᒯᒫᒪᒡᒙᒠᒚᒪᒖᒞᒫᒞᒝᒖᒝᒟᒠᒟᒖᒢᒪᒙᒜᒖᒚᒛᒟᒢᒚᒭᒞᒛᒪᒬᒚᒛᓦ"));
                            lVerbKey.Close();
                            lSubKey.Close();
                        }

                        lPdfKey.Close();

                        String lApplication = LookupStrings.DecodeString("ᒪᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᓜᓅᒻᓎᓟᓞᒗᓎᓡᓎ");

                        if (s_IsReader)
                            lApplication = LookupStrings.DecodeString("ᒪᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᓜᓅᒿᓞᒗᓎᓡᓎ");

                        lPdfKey = Registry.ClassesRoot.CreateSubKey(lApplication);
                        lSubKey = lPdfKey.CreateSubKey(LookupStrings.DecodeString("ᓜᓑᓎᓕᓕ"));
                        lVerbKey = lSubKey.CreateSubKey(LookupStrings.DecodeString("ᒸᓙᓎᓗ"));
                        lCommandKey = lVerbKey.CreateSubKey(LookupStrings.DecodeString("ᒬᓘᓖᓖᓊᓗᓍ"));
                        lCommandKey.SetValue(null, lOpenCommand);
                        lCommandKey.Close();
                        lVerbKey.Close();
                        lSubKey.Close();
                        lPdfKey.Close();

                        if (lNotWin2kOrXpOrV)
                        {
                            try
                            {
                                String lPreviewerName = LookupStrings.DecodeString("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒻᓎᓟᓞᒉᒹᓛᓎᓟᓒᓎᓠᓎᓛ");
                                lPdfKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.pdf\OpenWithList", true);
                                if (lPdfKey != null)
                                {
                                    lPdfKey.SetValue(LookupStrings.DecodeString("ᓤᒯᒫᒪᒡᒙᒠᒚᒪᒖᒞᒫᒞᒝᒖᒝᒟᒠᒟᒖᒢᒪᒙᒜᒖᒚᒛᒟᒢᒚᒭᒞᒛᒪᒬᒚᒛᓦ"), lPreviewerName);
                                    lPdfKey.Close();
                                }

                                // A 64-bit process also writes the 32-bit registry view, through
                                // RegOpenKeyEx with KEY_WOW64_32KEY, because the RegistryKey calls
                                // above open only the native view. Type 1 is REG_SZ, and the size
                                // is the UTF-16 byte count, two bytes per character, with no
                                // terminating null counted.
                                if (IntPtr.Size == 8)
                                {
                                    AdvApi32.SAREnum lWOW64_32_FULLACCESS = AdvApi32.SAREnum.KEY_EXECUTE | AdvApi32.SAREnum.KEY_WOW64_32KEY | AdvApi32.SAREnum.KEY_WRITE;
                                    IntPtr lWOW64_PEBKeyPaths;
                                    int lWOW64_PEBKeyPathsResult = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.pdf\OpenWithList", 0u, lWOW64_32_FULLACCESS, out lWOW64_PEBKeyPaths);
                                    if (lWOW64_PEBKeyPathsResult == 0 && lWOW64_PEBKeyPaths != System.IntPtr.Zero)
                                    {
                                        lWOW64_PEBKeyPathsResult = AdvApi32.RegSetValueEx(lWOW64_PEBKeyPaths, LookupStrings.DecodeString("ᓤᒯᒫᒪᒡᒙᒠᒚᒪᒖᒞᒫᒞᒝᒖᒝᒟᒠᒟᒖᒢᒪᒙᒜᒖᒚᒛᒟᒢᒚᒭᒞᒛᒪᒬᒚᒛᓦ"), 0, 1u, lPreviewerName, lPreviewerName.Length * 2);
                                        AdvApi32.RegCloseKey(lWOW64_PEBKeyPaths);
                                    }
                                }
                            }
                            catch
                            { }

                            // ForceClearUserChoice takes effect only here, when taking the
                            // default.
                            this.ClearOpenWithProgIdsForPdfExt(m_ForceClearUserChoice);
                        }

                        try
                        {
                            // The per-user choice is changed only when it already holds a ProgId.
                            // The old one is saved only when taking over, as for the class key.
                            lPdfKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\PDF\UserChoice", true);
                            if (lPdfKey != null)
                            {
                                String lUserChoice = lPdfKey.GetValue("ProgId", "") as String;
                                if (!String.IsNullOrEmpty(lUserChoice))
                                {
                                    if (!lIsDefault)
                                    {
                                        lPdfKey.SetValue("PreviousPdfViewerProgId", lUserChoice);
                                    }
                                    lPdfKey.SetValue("ProgId", LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                                }

                                lPdfKey.Close();
                            }
                        }
                        catch
                        { }

                        // The second extension gets the same treatment with its own class,
                        // BbTask.exe as its icon and an open verb only.
                        lFdfKey.SetValue(LookupStrings.DecodeString("ᒬᓘᓗᓝᓎᓗᓝᒉᒽᓢᓙᓎ"), LookupStrings.DecodeString("ᓊᓙᓙᓕᓒᓌᓊᓝᓒᓘᓗᒘᓟᓗᓍᒗᓏᓍᓏ"));
                        RegistryKey lFdfProgIdKey = lFdfKey.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒯᒭᒯᓏᓒᓕᓎ"));
                        RegistryKey lFdfShellNewKey = lFdfProgIdKey.CreateSubKey(LookupStrings.DecodeString("ᒼᓑᓎᓕᓕᒷᓎᓠ"));
                        if (!lIsDefault)
                        {
                            String lFdfPrevious = (String)lFdfKey.GetValue(null, "");
                            if (lFdfPrevious != "")
                            {
                                lFdfProgIdKey.SetValue("PreviousPdfViewerProgId", lFdfPrevious);
                            }
                        }
                        lFdfShellNewKey.Close();
                        lFdfProgIdKey.Close();
                        lFdfKey.SetValue(null, LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒯᒭᒯᓏᓒᓕᓎ"));
                        lFdfKey.Close();

                        lFdfKey = Registry.ClassesRoot.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒯᒭᒯᓏᓒᓕᓎ"));
                        lFdfKey.SetValue(null, LookupStrings.DecodeString("ᒯᒭᒯᒉᒭᓘᓌᓞᓖᓎᓗᓝ"));
                        lFdfSubKey = lFdfKey.CreateSubKey("QuickAssociations");
                        lFdfSubKey.SetValue(null, lFdfIcon);
                        lFdfSubKey.Close();

                        lFdfSubKey = lFdfKey.CreateSubKey(LookupStrings.DecodeString("ᓜᓑᓎᓕᓕ"));
                        lFdfSubKey.SetValue(null, LookupStrings.DecodeString("ᒸᓙᓎᓗ"));
                        lOpenCommand = LookupStrings.DecodeString("ᒋ") + lExe + LookupStrings.DecodeString("ᒋᒉᒋᒎᒚᒋ");
                        lFdfVerbKey = lFdfSubKey.CreateSubKey(LookupStrings.DecodeString("ᒸᓙᓎᓗ"));
                        lFdfCommandKey = lFdfVerbKey.CreateSubKey(LookupStrings.DecodeString("ᒬᓘᓖᓖᓊᓗᓍ"));
                        lFdfCommandKey.SetValue(null, lOpenCommand);
                        lFdfCommandKey.Close();
                        lFdfVerbKey.Close();
                        lFdfSubKey.Close();
                        lFdfKey.Close();
                    }
                    else
                    {
                        // Clear branch: the .pdf default is restored from the saved
                        // PreviousPdfViewerProgId, or set to an empty string if none was saved.
                        // Then the product's class is deleted from below .pdf and from HKCR.
                        // DeleteSubKeyTree throws when a key is absent, which ends the remaining
                        // steps in the catch below.
                        lChanged = lIsDefault;

                        RegistryKey lProgIdKey = lPdfKey.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                        String lPrevious = (String)lProgIdKey.GetValue("PreviousPdfViewerProgId", "");
                        lProgIdKey.Close();
                        lPdfKey.SetValue(null, lPrevious);
                        lPdfKey.DeleteSubKeyTree(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                        lPdfKey.Close();

                        lPdfKey = Registry.ClassesRoot;
                        lPdfKey.DeleteSubKeyTree(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));

                        Boolean lNotWin2kOrXpOrV = System.Environment.OSVersion.Version.Major >= 6;
                        if (lNotWin2kOrXpOrV)
                        {
                            try
                            {
                                lPdfKey = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.pdf\OpenWithList", true);
                                if (lPdfKey != null)
                                {
                                    lPdfKey.DeleteValue(LookupStrings.DecodeString("ᓤᒯᒫᒪᒡᒙᒠᒚᒪᒖᒞᒫᒞᒝᒖᒝᒟᒠᒟᒖᒢᒪᒙᒜᒖᒚᒛᒟᒢᒚᒭᒞᒛᒪᒬᒚᒛᓦ"));
                                    lPdfKey.Close();
                                }
                            }
                            catch
                            { }

                            // The 32-bit view entry is removed with the same native calls that the
                            // set branch uses to write it.
                            if (IntPtr.Size == 8)
                            {
                                AdvApi32.SAREnum lWOW64_32_FULLACCESS = AdvApi32.SAREnum.KEY_EXECUTE | AdvApi32.SAREnum.KEY_WOW64_32KEY | AdvApi32.SAREnum.KEY_WRITE;
                                IntPtr lWOW64_PEBKeyPaths;
                                int lWOW64_PEBKeyPathsResult = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, @"SOFTWARE\Microsoft\Windows\CurrentVersion\Explorer\FileExts\.pdf\OpenWithList", 0u, lWOW64_32_FULLACCESS, out lWOW64_PEBKeyPaths);
                                if (lWOW64_PEBKeyPathsResult == 0 && lWOW64_PEBKeyPaths != System.IntPtr.Zero)
                                {
                                    AdvApi32.RegDeleteValue(lWOW64_PEBKeyPaths, LookupStrings.DecodeString("ᓤᒯᒫᒪᒡᒙᒠᒚᒪᒖᒞᒫᒞᒝᒖᒝᒟᒠᒟᒖᒢᒪᒙᒜᒖᒚᒛᒟᒢᒚᒭᒞᒛᒪᒬᒚᒛᓦ"));
                                    AdvApi32.RegCloseKey(lWOW64_PEBKeyPaths);
                                }
                            }

                            // Clearing never forces removal; only the OS-version rule inside
                            // ClearOpenWithProgIdsForPdfExt applies.
                            this.ClearOpenWithProgIdsForPdfExt(false);
                        }
                        
                        try
                        {
                            lPdfKey = Registry.CurrentUser.OpenSubKey(@"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\PDF\UserChoice", true);
                            if (lPdfKey != null)
                            {
                                // When a ProgId is present, it is reset to the saved previous one,
                                // or to an empty string when none was saved.
                                var lProgValue = lPdfKey.GetValue("ProgId", "") as string;

                                if (!String.IsNullOrEmpty(lProgValue))
                                {
                                    lPrevious = (String) lPdfKey.GetValue("PreviousPdfViewerProgId", "");
                                    lPdfKey.SetValue("ProgId", lPrevious);
                                }

                                lPdfKey.Close();
                            }
                        }
                        catch
                        { }

                        RegistryKey lFdfProgIdKey = lFdfKey.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒯᒭᒯᓏᓒᓕᓎ"));
                        String lFdfPrevious = (String) lFdfProgIdKey.GetValue("PreviousPdfViewerProgId", "");
                        lFdfProgIdKey.Close();
                        lFdfKey.SetValue(null, lFdfPrevious);
                        lFdfKey.DeleteSubKeyTree(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒯᒭᒯᓏᓒᓕᓎ"));
                        lFdfKey.Close();

                        lFdfKey = Registry.ClassesRoot;
                        lFdfKey.DeleteSubKeyTree(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒯᒭᒯᓏᓒᓕᓎ"));
                    }

                    // SHCNE_ASSOCCHANGED tells the shell that file associations changed so it
                    // reloads them. It is skipped when nothing changed.
                    if (lChanged)
                    {
                        Mirilix.Core.Utilities.Interop.Shell32.SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                catch (Exception ex)
                {
                    // The message box uses m_ParentForm directly as owner. The error is always
                    // logged, whether or not it is shown.
                    if (!lSuppress)
                    {
                        MessageBox.Show(m_ParentForm, Mirilix.Utilities.Properties.Resources.PDFSettingsI + Environment.NewLine + ex.Message,
                                        BrandManager.SubProductAdmin, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    log.Err("DefaultPDFViewer Error", null, ex);
                }
            }
        }

        /// <summary>
        /// Removes the per-user PDF association entry.
        /// </summary>
        /// <param name="pForce">Remove the entry regardless of the OS version.</param>
        private void ClearOpenWithProgIdsForPdfExt(Boolean pForce = false)
        {
            try
            {
                // Runs when the OS minor version is at least 2, or when forced. Only Minor is
                // tested, so 6.2 qualifies, 6.1 does not, and a version reported as 10.0 has minor
                // 0 and runs only when forced.
                if (Environment.OSVersion.Version.Minor >= 2 || pForce)
                {
                    String lOpenWithProgIdsFile = @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\PDF\UserChoice";
                    String lRootFileName = LookupStrings.DecodeString("ᒾᓜᓎᓛᒬᓑᓘᓒᓌᓎ");
                    // Under the SYSTEM account, HKCU is SYSTEM's own hive, so every hive loaded
                    // under HKEY_USERS is visited instead. A failure on one hive is ignored, and
                    // the loop goes on.
                    if (IEPlugin2.IsUserSYSTEM)
                    {
                        try
                        {
                            String[] lNames = Registry.Users.GetSubKeyNames();
                            foreach (String lName in lNames)
                            {
                                try
                                {
                                    String lRootFile = String.Format(@"{0}\{1}", lName, lOpenWithProgIdsFile);
                                    RegistryKey lKey = Registry.Users.OpenSubKey(lRootFile, true);
                                    if (lKey != null)
                                    {
                                        // With false, a missing subkey is not treated as an error.
                                        lKey.DeleteSubKey(lRootFileName, false);
                                        lKey.Close();
                                    }
                                }
                                catch
                                { }
                            }
                        }
                        catch
                        {
                        }
                    }
                    else
                    {
                        RegistryKey lKey = Registry.CurrentUser.OpenSubKey(lOpenWithProgIdsFile, true);
                        if (lKey != null)
                        {
                            lKey.DeleteSubKey(lRootFileName, false);
                            lKey.Close();
                        }
                    }
                }
            }
            catch
            { }
        }

        /// <summary>
        /// True only when the .pdf default value equals the product class name exactly, using an
        /// ordinal, case-sensitive compare. A missing key or a read error gives false.
        /// </summary>
        bool IsRevuDefaultPDFHandler()
        {
            bool lDefault = false;

            try
            {
                RegistryKey lKey = Registry.ClassesRoot.OpenSubKey(@".pdf");
                if (lKey != null)
                {
                    String lStringValue = (String)lKey.GetValue(null, "");
                    lDefault = (lStringValue == LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                    lKey.Close();
                }
            }
            catch (Exception ex)
            {
                log.Err("isRevuDefaultPDF Error", null, ex);
            }

            return lDefault;
        }

        /// <summary>
        /// Checks the class's QuickAssociations icon path. A missing default value counts as true;
        /// a present one is true unless it contains a marker string from LookupStrings. A missing
        /// key gives false.
        /// </summary>
        private bool IsReaderDefaultPDFHandler()
        {
            bool lDefault = false;

            try
            {
                RegistryKey lKey = Registry.ClassesRoot.OpenSubKey(Path.Combine(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"), @"QuickAssociations"));
                if (lKey != null)
                {
                    String lStringValue = lKey.GetValue(null) as String;
                    lKey.Close();
                    if (lStringValue != null)
                        return !lStringValue.Contains(LookupStrings.DecodeString("ᒑᓡᒡᒟᒒ"));
                    return true;
                }
            }
            catch (Exception ex)
            {
                log.Err("isReaderDefaultPDF Error", null, ex);
            }

            return lDefault;
        }

        #endregion


        #region Quicklaunch / editions

        /// <summary>
        /// Disables the quick launch.
        /// </summary>
        public void DisableQuickLaunch()
        {
            // The field is cleared too, so a later Save keeps quick launch off.
            m_RevuQuickLaunch = false;
            RevuQuickLaunchEnabled = m_RevuQuickLaunch;
        }

        /// <summary>
        /// is the app quick launching?
        /// </summary>
        private Boolean RevuQuickLaunchEnabled
        {
            get
            {
                try
                {
                    // Enabled means the Administrator key holds a non-empty Quick Launch string. A
                    // missing key leaves lASK null so the call throws; that is logged and reported
                    // as false.
                    RegistryKey lASK = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Mirilix Software\\Pushbutton PDF\\Administrator");
                    String lOut = lASK.GetValue("Quick Launch", String.Empty) as String;
                    lASK.Close();

                    return !String.IsNullOrEmpty(lOut);
                }
                catch (Exception ex)
                {
                    log.Err("IQL Error", null, ex);
                    return false;
                }
            }
            set
            {
                try
                {
                    String lLoc = String.Empty;

                    // Uses the same installer key view rule as the default-viewer setter:
                    // WOW6432Node only for a 64-bit process with the 64-bit option off.
                    if (IntPtr.Size != 8 || m_Revu64Bit == true)
                    {
                        RegistryKey lRootKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mirilix Software\\PBPDF Installer");
                        lLoc = Path.Combine((String)lRootKey.GetValue("Location"), m_ProcessName);
                        lRootKey.Close();
                    }
                    else
                    {
                        RegistryKey lRootKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\WOW6432Node\\Mirilix Software\\PBPDF Installer");
                        lLoc = Path.Combine((String)lRootKey.GetValue("Location"), m_ProcessName);
                        lRootKey.Close();
                    }

                    // The stored value is the full path of the quick-launch executable inside the
                    // program folder.
                    String lFullLoc = Path.Combine(lLoc, LookupStrings.DecodeString("ᒻᓎᓟᓞᒗᒺᓞᓒᓌᓔᒵᓊᓞᓗᓌᓑᒗᓎᓡᓎ"));

                    RegistryKey lKey = Registry.LocalMachine.CreateSubKey("SOFTWARE\\Mirilix Software\\Pushbutton PDF\\Administrator");

                    if (value)
                    {
                        lKey.SetValue("Quick Launch", lFullLoc as object);
                    }
                    else
                    {
                        // The name list is checked first because DeleteValue without the throw
                        // flag fails on a missing value.
                        String[] lNames = lKey.GetValueNames();
                        String lKeyName = Array.Find(lNames, delegate(String lO)
                        {
                            if (lO == "Quick Launch")
                                return true;
                            return false;
                        });

                        if (!String.IsNullOrEmpty(lKeyName))
                        {
                            lKey.DeleteValue("Quick Launch");
                        }
                    }

                    lKey.Close();
                }
                catch (Exception ex)
                {
                    log.Err("SQL Error", null, ex);
                }
            }
        }

        /// <summary>
        /// Whether the light blue look is used.
        /// </summary>
        private bool RevuLightBlue
        {
            get
            {
                // Defaults to true when the key or the value is missing. Only the integer 1 means
                // blue.
                bool lBlue = true;
                try
                {
                    RegistryKey lKey = Registry.LocalMachine.OpenSubKey(REG_KEY_MIRILIX + "\\ProductEditionKey");
                    if (lKey != null)
                    {
                        lBlue = (Int32)lKey.GetValue("LightBlue", 1) == 1;
                        lKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    log.Err(LookupStrings.DecodeString("ᒪᓍᓖᓒᓗᒼᓞᓋᒶᓊᓗᓊᓐᓎᓛᒗᒲᓜᒻᓎᓟᓞᒫᓕᓞᓎ"), null, ex);
                }
                return lBlue;
            }
            set
            {
                try
                {
                    // Does nothing when the value is unchanged or when the product is not the
                    // default handler. In those cases the LightBlue flag is not stored either, so
                    // a later read still returns the old value.
                    if (RevuLightBlue == value)
                    {
                        return;
                    }

                    if (!IsRevuDefaultPDFHandler())
                    {
                        return;
                    }

                    String lLoc = null;
                    String lIcon = String.Empty;

                    RegistryKey lRootKey = Registry.LocalMachine.CreateSubKey(REG_KEY_MIRILIX + "\\ProductEditionKey");
                    if (lRootKey != null)
                    {
                        lRootKey.SetValue("LightBlue", (value) ? 1 : 0);
                        lRootKey.Close();
                    }

                    lRootKey = Registry.LocalMachine.CreateSubKey(REG_KEY_MIRILIX + "\\" + "PBPDF Installer");
                    if (lRootKey != null)
                    {
                        lLoc = (String)lRootKey.GetValue("Location");
                        // Always uses the Revu folder under the native installer key, unlike the
                        // default-viewer setter, which follows m_ProcessName and the 64-bit
                        // option.
                        lLoc = Path.Combine(lLoc, "Revu");
                        lRootKey.Close();
                    }

                    if (lLoc != null)
                    {
                        if (value)
                        {
                            lIcon = Path.Combine(lLoc, LookupStrings.DecodeString("ᒫᓕᓞᓎᓅᒻᓎᓟᓞᒭᓘᓌᒗᓒᓌᓘᒕᒙ"));
                        }
                        else
                        {
                            lIcon = Path.Combine(lLoc, LookupStrings.DecodeString("ᒻᓎᓍᓅᒻᓎᓟᓞᒭᓘᓌᒗᓒᓌᓘᒕᒙ"));
                        }

                        RegistryKey lClassesRoot = Registry.ClassesRoot.CreateSubKey(LookupStrings.DecodeString("ᒻᓎᓍᓕᓒᓗᓎᒹᒭᒯᓏᓒᓕᓎ"));
                        RegistryKey lClass = lClassesRoot.CreateSubKey("QuickAssociations");
                        lClass.SetValue(null, lIcon);
                        lClass.Close();
                        lClassesRoot.Close();

                        // Notifies the shell after the icon is rewritten so the new icon appears
                        // without logging off.
                        Mirilix.Core.Utilities.Interop.Shell32.SHChangeNotify(SHCNE_ASSOCCHANGED, SHCNF_IDLIST, IntPtr.Zero, IntPtr.Zero);
                    }
                }
                catch (Exception ex)
                {
                    log.Err(LookupStrings.DecodeString("ᒪᓍᓖᓒᓗᒼᓞᓋᒶᓊᓗᓊᓐᓎᓛᒗᒲᓜᒻᓎᓟᓞᒫᓕᓞᓎ"), null, ex);
                }
            }
        }

        #endregion

        #region Other

        private LocalizationUtil.LanguageItem CurrentLanguage
        {
            get
            {
                // Wraps the shared static LocalizationUtil setting, so a change affects the whole
                // process, not just this instance.
                return LocalizationUtil.CurrentLanguage;
            }
            set
            {
                LocalizationUtil.CurrentLanguage = value;
            }
        }

        /// <summary>
        /// Loads this instance.
        /// </summary>
        public void Load()
        {
            try
            {
                // Each read logs its own errors and returns a fallback. An exception that escapes
                // one step skips the remaining steps and leaves those fields unchanged.
                m_RevuChecked = RevuDefaultPDFViewer;
                m_Revu64Bit = IsReaderDefaultPDFHandler();
                m_RevuQuickLaunch = RevuQuickLaunchEnabled;
                m_RevuBlue = RevuLightBlue;
                m_BrowserPluginChecked = BrowserShimEnabled;

                m_Language = CurrentLanguage;
            }
            catch (Exception lEx)
            {
                log.Err("AMLoad Error", null, lEx);
            }
        }
        /// <summary>
        /// Saves this instance.
        /// </summary>
        public void Save()
        {
            try
            {
                // Order matters. The colour is applied first, while the default-handler check
                // still reflects the old state; if the product becomes the default only in this
                // Save, the LightBlue flag is not stored. The icon written by the default-viewer
                // setter still follows m_RevuBlue. Quick launch, the shim and the language follow.
                RevuLightBlue = m_RevuBlue;
                this.RevuDefaultPDFViewer = m_RevuChecked;
                this.RevuQuickLaunchEnabled = m_RevuQuickLaunch;
                this.BrowserShimEnabled = m_BrowserPluginChecked;

                this.CurrentLanguage = m_Language;
            }
            catch (Exception lEx)
            {
                log.Err("AMSave Error", null, lEx);
            }
        }

        #endregion
    }
}
