/*
 * Administers the installed Revu versions on one machine, mostly by reading and writing registry
 * values under HKLM, HKCU and HKU and by creating or deleting files, shortcuts and Run entries.
 * Static caches for the version list, the dominant version, the edition and the logger are shared
 * by all instances, while each instance holds one admin session's choices such as the pending
 * version and the default-viewer checkbox. The normal order is StaticInit once, then Load to read
 * the current state, SetRevuVersion to queue a version switch, and Save to apply it;
 * ProcessInstallUser handles per-user setup and ProcessUninstall tears down one version while
 * keeping the remaining ones working. ProcessUninstall sets inUninstalling, which stops
 * CheckAndUpdate, Load and Save from re-creating the Run entries. Many methods catch and log
 * exceptions and return a default value instead of throwing, so callers often get false, an empty
 * string or null on failure.
 */
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Utilities.UI;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Members declared static here (version list, dominant version, edition, auto check-out cache,
    /// logger) are shared by every AdminManager in the process, so a Save on one instance changes
    /// what every other instance reads through DominantRevuVersion.
    /// </summary>
    public class AdminManager
    {
        private const string CLASS_NAME = "AdminManager.";
        /// <summary>
        /// Reads fall back to the factory logger whenever nothing has been assigned, and the result
        /// is cached in the static logger field; StaticInit later replaces it with a DiskLogger, so
        /// only messages written before StaticInit go to the factory logger.
        /// </summary>
        public static Mirilix.Core.Logger.ILogger log
        {
            get => AdminManager.logger == null ? AdminManager.logger = UtilitiesFactory.Worker.GetLogger() : AdminManager.logger;
            set => AdminManager.logger = value;
        }

        /// <summary>
        /// Stays null until StaticInit runs, and WaitForRevuToClose calls MsgBox on it without a
        /// null check, so StaticInit has to come before that method is used.
        /// </summary>
        public static Mirilix.Core.Utilities.UI.BBMsgBox bbMsgBox = (Mirilix.Core.Utilities.UI.BBMsgBox)null;

        public bool IsBrowserPluginChecked { get; set; }

        /// <summary>
        /// One-time process setup whose order matters: the logger is created and handed to
        /// GenericRegistryValues first, visual styles are enabled before any form is shown,
        /// PreferenceCan is initialized before the log is opened, and the message box is built last
        /// so it can receive the finished logger.
        /// </summary>
        public static void StaticInit()
        {
            AdminManager.log = (Mirilix.Core.Logger.ILogger)new DiskLogger();
            GenericRegistryValues.Logger = AdminManager.log;
            string AltDll32DllFolder = Win32Util.SetAlternateSystem32DllFolder();
            Application.EnableVisualStyles();
            PreferenceCan.Initialize();
            UtilitiesFactory.Worker.OpenLog(AdminManager.log, "PbMngr5.log", "Mirilix Revu Administrator 5", false);
            // The alternate DLL folder message is held back until OpenLog has run, so it lands in
            // the opened log file; an empty or null result from SetAlternateSystem32DllFolder
            // writes nothing.
            if (!string.IsNullOrEmpty(AltDll32DllFolder))
                AdminManager.log.Log(AltDll32DllFolder);
            AdminManager.bbMsgBox = new Mirilix.Core.Utilities.UI.BBMsgBox("Mirilix.Admin.Library.Properties.Resources", Assembly.GetExecutingAssembly(), (string)null, AdminConst.APP_NAME, AdminManager.log);
        }

        /// <summary>
        /// Exposes the localized general-error text from this assembly's resources so callers can
        /// show a common message.
        /// </summary>
        public static string GeneralException => Properties.Resources.ErrorGeneralException;

        public AdminManager()
          : this((Form)null)
        {
        }

        /// <summary>
        /// Starts from fixed defaults: Revu.exe and Revu32.exe as process names, IsRevu64Bit true
        /// and no pending version switch. Load later overwrites IsRevuChecked and IsRevu64Bit with
        /// values read from the system. The three sub-managers receive this instance, so they can
        /// reach its state.
        /// </summary>
        public AdminManager(Form pParentForm)
        {
            this.ParentForm = pParentForm;
            this.Silent = false;
            AdminManager.log.Log("AdminManager.Constructor", "Creating form!");
            this.Silent = false;
            this.m_sTempPath = "";
            this.m_sExeName = "Revu";
            this.m_sExe32Name = "Revu32";
            this.IsRevuChecked = false;
            this.IsRevu64Bit = true;
            this.m_bForceClearUserChoice = false;
            this.PendingDominantRevuVersion = (string)null;
            this.PreserveUserChoice = false;
            this.ManageNetConfig = new ManageNetConfig(this);
            this.ManagePrinter = new ManagePrinter(this);
            this.ManageMipConfig = new ManageMipConfig(this);
        }

        public Form ParentForm { get; }

        public ManageNetConfig ManageNetConfig { get; }

        public ManageMipConfig ManageMipConfig { get; }

        public ManagePrinter ManagePrinter { get; }

        public bool Silent { get; set; }

        /// <summary>
        /// Widens a two-character version into a year by prefixing "20", so "21" becomes "2021",
        /// while values that are already four characters, such as "2017", pass through unchanged.
        /// </summary>
        public static string DominantRevuYear
        {
            get
            {
                if (AdminManager.DominantRevuVersion.Length == 2)
                    return string.Format("20{0}", (object)AdminManager.DominantRevuVersion);
                return AdminManager.DominantRevuVersion;
            }
        }

        /// <summary>
        /// Computes the dominant version once and caches it in sDominantRevuVersion. It starts from
        /// the brand's ProductYear, cut at the first dot, lets an ActiveRevuVersion value under the
        /// vendor root key replace it when that value names a registered version, and finally
        /// shortens later years to two characters. Example: a ProductYear of "2024.1" becomes
        /// "2024" and then "24", while a registry value of "2017" that is in RevuVersions is
        /// returned as "2017".
        /// </summary>
        public static string DominantRevuVersion
        {
            get
            {
                if (string.IsNullOrEmpty(AdminManager.sDominantRevuVersion))
                {
                    AdminManager.sDominantRevuVersion = UtilitiesFactory.Worker.GetBrand().ProductYear;
                    // Drops everything from the first dot onward, so "2019.3" becomes "2019"
                    // before the shortening rule below is applied.
                    if (AdminManager.sDominantRevuVersion.Contains("."))
                        AdminManager.sDominantRevuVersion = AdminManager.sDominantRevuVersion.Substring(0, AdminManager.sDominantRevuVersion.IndexOf("."));
                    try
                    {
                        RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminManager.REG_KEY_MIRILIX_BASE);
                        if (registryKey != null)
                        {
                            string str = (string)registryKey.GetValue(AdminManager.ACTIVE_REVU_VERSION);
                            // The registry override is accepted only when it is non-empty and
                            // present in RevuVersions, so a stale ActiveRevuVersion naming an
                            // uninstalled version leaves the brand year in place.
                            if (!string.IsNullOrEmpty(str) && AdminManager.RevuVersions.Contains(str))
                                AdminManager.sDominantRevuVersion = str;
                            registryKey.Close();
                        }
                    }
                    catch (Exception ex)
                    {
                        AdminManager.log.Err(nameof(DominantRevuVersion), (string)null, ex);
                    }
                }
                // Runs on every read, not only on the first computation. Four-character years
                // whose third character is '1' (the 2010s, such as "2016" or "2019") keep their
                // full form, while others such as "2020" or "2023" become "20" and "23". It also
                // applies to a value that Save stored, and a second pass changes nothing because
                // the result is then only two characters long.
                if (AdminManager.sDominantRevuVersion.Length == 4 && AdminManager.sDominantRevuVersion[2] != '1')
                    AdminManager.sDominantRevuVersion = AdminManager.sDominantRevuVersion.LastNCharacters(2);
                return AdminManager.sDominantRevuVersion;
            }
        }

        /// <summary>
        /// Fills the cache lazily from the registry. An empty list counts the same as a missing
        /// one, so when no versions are found the registry is scanned again on every access.
        /// </summary>
        public static List<string> RevuVersions
        {
            get
            {
                if (AdminManager.sRevuVersions == null || AdminManager.sRevuVersions.Count == 0)
                    AdminManager.GetRevuVersionsFromRegistry();
                return AdminManager.sRevuVersions;
            }
        }

        /// <summary>
        /// Uses -1 as the "not read yet" marker and reads the Edition value from the brand year's
        /// HKLM key only while it is still -1. A missing value yields 0 and is cached. A missing
        /// key or a read error leaves -1, so the registry is tried again on the next access and
        /// callers comparing with 0, 1 or 2 see neither.
        /// </summary>
        public static int Edition
        {
            get
            {
                if (AdminManager.m_iEdition == -1)
                {
                    try
                    {
                        using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear))
                        {
                            if (registryKey != null)
                            {
                                // The cast only succeeds for a DWORD value; a value of another
                                // registry type throws, is logged, and leaves the edition at -1.
                                AdminManager.m_iEdition = (int)registryKey.GetValue("Edition", (object)0);
                                registryKey.Close();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        AdminManager.log.Err((string)null, (string)null, ex);
                    }
                }
                return AdminManager.m_iEdition;
            }
        }

        /// <summary>
        /// Unlike Edition, the getter reads the registry every time and refreshes
        /// _AutoCheckOutEnabled. If the HKCU key is missing, the call on the null key throws, the
        /// error is logged, and the last cached value is returned, which starts as false.
        /// </summary>
        public static bool AutoCheckOutEnabled
        {
            get
            {
                RegistryKey registryKey = (RegistryKey)null;
                try
                {
                    registryKey = Registry.CurrentUser.OpenSubKey(AdminManager.REG_KEY_MIRILIX);
                    // A stored 0 reads as false and any other DWORD reads as true, and a missing
                    // value counts as 0.
                    AdminManager._AutoCheckOutEnabled = Convert.ToBoolean((int)registryKey.GetValue("AutoCheckOut", (object)0));
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err("AdminManager.AutoCheckOut", string.Empty, ex);
                }
                finally
                {
                    registryKey?.Close();
                }
                return AdminManager._AutoCheckOutEnabled;
            }
            // Skips the write when the new value equals the cached one. The cache may be stale if
            // nothing has read the getter yet, so setting false on a fresh process writes nothing.
            set
            {
                if (value == AdminManager._AutoCheckOutEnabled)
                    return;
                try
                {
                    // The HKCU product key is opened and not created, so if it does not exist the
                    // SetValue call throws, the error is logged, and the cache keeps its old
                    // value.
                    RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(AdminManager.REG_KEY_MIRILIX, true);
                    registryKey.SetValue("AutoCheckOut", (object)value, RegistryValueKind.DWord);
                    registryKey.Close();
                    // On 64-bit Windows the same value is also written under the Wow6432Node copy
                    // of the product key, which is created if needed, so 32-bit readers of that
                    // path see the same setting.
                    if (Environment.Is64BitOperatingSystem)
                    {
                        registryKey = Registry.CurrentUser.CreateSubKey(AdminManager.REG_KEY_MIRILIX_WOW);
                        registryKey.SetValue("AutoCheckOut", (object)value, RegistryValueKind.DWord);
                        registryKey.Close();
                    }
                    // The cache changes only after every write above has succeeded; a failure
                    // part-way leaves the native key updated but the cached value unchanged.
                    AdminManager._AutoCheckOutEnabled = value;
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err("AdminManager.AutoCheckOut", string.Empty, ex);
                }
            }
        }

        /// <summary>
        /// Works as a setter when pSetKey is true (it stores 1 and returns true) and as a query
        /// otherwise, returning true only when the stored DWORD equals 1. The vendor root key under
        /// HKLM is opened through CreateSubKey, which needs write access even for a query, so a
        /// process without that access logs the error and gets false. No path here writes 0.
        /// </summary>
        public bool NoInstallPrinter(bool pSetKey = false)
        {
            RegistryKey registryKey = (RegistryKey)null;
            try
            {
                registryKey = Registry.LocalMachine.CreateSubKey("Software\\Mirilix Software");
                if (registryKey != null)
                {
                    if (pSetKey)
                    {
                        registryKey.SetValue(AdminManager.REG_KEY_NO_INSTALL_PRINTER, (object)1, RegistryValueKind.DWord);
                        return true;
                    }
                    return (int)registryKey.GetValue(AdminManager.REG_KEY_NO_INSTALL_PRINTER, (object)0) == 1;
                }
                return false;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.NoInstallPrinter", (string)null, ex);
                return false;
            }
            finally
            {
                registryKey?.Close();
            }
        }

        /// <summary>
        /// Rebuilds sRevuVersions from the subkeys of the vendor root key under HKLM. A subkey
        /// counts as a version only when its name parses as a non-zero integer and
        /// GenericRegistryValues reports a build number for it. Example: subkeys "2017", "21", "0"
        /// and "Shared" give "2017" and "21" at most, since "0" is skipped and "Shared" does not
        /// parse.
        /// </summary>
        private static void GetRevuVersionsFromRegistry()
        {
            AdminManager.sRevuVersions = new List<string>();
            RegistryKey registryKey = (RegistryKey)null;
            try
            {
                registryKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software");
                if (registryKey != null)
                {
                    string[] subKeyNames = registryKey.GetSubKeyNames();
                    foreach (string name in subKeyNames)
                    {
                        int result;
                        if (int.TryParse(name, out result) && result != 0)
                        {
                            string registryRevuBuildNumber = GenericRegistryValues.GetRegistryRevuBuildNumber(name);
                            if (!string.IsNullOrEmpty(registryRevuBuildNumber))
                                AdminManager.sRevuVersions.Add(name);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After a failure the list may hold only the versions found before the exception.
                // The brand year is forced in as the single entry only when it is missing, so a
                // partial list that already contains it is kept as it is.
                AdminManager.log.Err("AdminSubManager.GetRevuVersionsFromRegistry", "", ex);
                string productYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
                if (!AdminManager.sRevuVersions.Contains(productYear))
                {
                    AdminManager.sRevuVersions.Clear();
                    AdminManager.sRevuVersions.Add(productYear);
                }
            }
            finally
            {
                registryKey?.Close();
            }
        }

        /// <summary>
        /// Creates the two SendTo shortcuts, both pointing at Stapler.exe of the dominant version.
        /// When that version's brewery key is missing, the target stays the bare name
        /// "Stapler.exe".
        /// </summary>
        private void CreateSendToShortcuts()
        {
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(string.Format(AdminConst.BREWERY_REG_KEY_FMT, (object)AdminManager.DominantRevuVersion));
                string str = "Stapler.exe";
                if (registryKey != null)
                {
                    str = (string)registryKey.GetValue(INSTALL_FOLDER);
                    // The "2016" layout keeps Stapler.exe in a "Printer Support" subfolder;
                    // DominantRevuVersion keeps 2010s years at four characters, so "2016" is
                    // compared in its full form.
                    if (AdminManager.DominantRevuVersion == "2016")
                        str += "\\Printer Support";
                    str += "\\Stapler.exe";
                    registryKey.Close();
                }
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
                Win32Util.CreateShortcut(Properties.Resources.StrShortcutSendToStapler, Path.Combine(folderPath, Properties.Resources.StrShortcutNameStapler), str);
                // Both shortcuts target the same executable; the printer shortcut differs only by
                // the extra "bbprintsendto" string passed to CreateShortcut.
                Win32Util.CreateShortcut(Properties.Resources.StrShortcutSendToPrinter, Path.Combine(folderPath, Properties.Resources.StrShortcutNamePrinter), str, "bbprintsendto");
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.CreateSendToShortcuts", (string)null, ex);
            }
        }

        /// <summary>
        /// Deletes the two SendTo shortcuts by their resource names plus ".lnk"; a missing file is
        /// simply skipped.
        /// </summary>
        private void RemoveSendToShortcuts()
        {
            try
            {
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.SendTo);
                string path1 = Path.Combine(folderPath, Properties.Resources.StrShortcutNameStapler + ".lnk");
                string path2 = Path.Combine(folderPath, Properties.Resources.StrShortcutNamePrinter + ".lnk");
                if (File.Exists(path1))
                    File.Delete(path1);
                if (!File.Exists(path2))
                    return;
                File.Delete(path2);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.RemoveSendToShortcuts", (string)null, ex);
            }
        }

        /// <summary>
        /// Removal comes first so that shortcuts with the same names are re-created pointing at the
        /// current dominant version; Save calls this after the dominant version changes.
        /// </summary>
        private void SwitchSendToShortcuts()
        {
            this.RemoveSendToShortcuts();
            this.CreateSendToShortcuts();
        }

        /// <summary>
        /// Creates shortcuts on the all-users desktop. The Revu shortcut targets Revu\Revu.exe
        /// under the product's install folder, and the Stapler shortcut targets Stapler.exe from
        /// the brewery key; both names end with the brand year.
        /// </summary>
        private void CreateDesktopShortcuts(bool pDeskRevu, bool pDeskStapler)
        {
            try
            {
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                string pLinkPath = string.Empty;
                if (pDeskRevu)
                {
                    RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_MIRILIX);
                    if (registryKey != null)
                    {
                        pLinkPath = (string)registryKey.GetValue(INSTALL_FOLDER) + "\\Revu\\Revu.exe";
                        registryKey.Close();
                    }
                    // The icon index follows the edition only for editions 1 and 2 and is 0
                    // otherwise, including the -1 "unknown" value. Example: edition 2 gives the
                    // icon location "<InstallFolder>\Revu\Revu.exe,2".
                    int num = 0;
                    if (AdminManager.Edition > 0 && AdminManager.Edition < 3)
                        num = AdminManager.Edition;
                    Win32Util.CreateShortcut(Properties.Resources.StrShortcutDescRevu, Path.Combine(folderPath, string.Format("{0} {1}", (object)"Mirilix Revu", (object)UtilitiesFactory.Worker.GetBrand().ProductYear)), pLinkPath, (string)null, string.Format("{0},{1}", (object)pLinkPath, (object)num));
                }
                if (pDeskStapler)
                {
                    using (RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminConst.BREWERY_REG_KEY))
                    {
                        if (registryKey != null)
                        {
                            pLinkPath = (string)registryKey.GetValue(INSTALL_FOLDER) + "\\Stapler.exe";
                        }
                    }
                    Win32Util.CreateShortcut(Properties.Resources.StrShortcutDescStapler, Path.Combine(folderPath, string.Format("{0} {1}", (object)Properties.Resources.StrShortcutNameStapler, (object)UtilitiesFactory.Worker.GetBrand().ProductYear)), pLinkPath);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.CreateDesktopShortcuts", (string)null, ex);
            }
        }

        /// <summary>
        /// Undoes CreateDesktopShortcuts and CreateSendToShortcuts and also unpins taskbar
        /// shortcuts. The desktop file names are rebuilt the same way as when they were created,
        /// with ".lnk" appended, so they have to stay in step with that method.
        /// </summary>
        private void RemoveAllShortcuts()
        {
            try
            {
                this.RemoveSendToShortcuts();
                string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDesktopDirectory);
                string path1 = Path.Combine(folderPath, string.Format("{0} {1}{2}", (object)"Mirilix Revu", (object)UtilitiesFactory.Worker.GetBrand().ProductYear, (object)".lnk"));
                string path2 = Path.Combine(folderPath, string.Format("{0} {1}{2}", (object)Properties.Resources.StrShortcutNameStapler, (object)UtilitiesFactory.Worker.GetBrand().ProductYear, (object)".lnk"));
                if (File.Exists(path1))
                    File.Delete(path1);
                if (File.Exists(path2))
                    File.Delete(path2);
                this.RemoveTaskbarPinnedShortcuts();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.CreateShortcuts", (string)null, ex);
            }
        }

        /// <summary>
        /// Rewrites the icon of the Start menu shortcuts so that it shows the edition's icon. Only
        /// editions 1 and 2 are handled; 0 returns at once, and any other value, including -1,
        /// falls through and does nothing.
        /// </summary>
        private void ModifyRevuIconIndices()
        {
            if (AdminManager.Edition == 0)
                return;
            if (AdminManager.Edition == 1 || AdminManager.Edition == 2)
            {
                try
                {
                    string path1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonStartMenu), string.Format("Programs\\Mirilix Software\\Revu {0}", (object)UtilitiesFactory.Worker.GetBrand().ProductYear));
                    string fileName = string.Empty;
                    RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_MIRILIX);
                    if (registryKey != null)
                    {
                        fileName = (string)registryKey.GetValue(INSTALL_FOLDER) + "\\Revu\\Revu.exe";
                        registryKey.Close();
                    }
                    List<string> stringList = new List<string>();
                    stringList.Add(string.Format("{0} {1}", (object)"Mirilix Revu", (object)UtilitiesFactory.Worker.GetBrand().ProductYear));
                    // Two shortcut names are tried, the plain one and the one with the 32-bit
                    // suffix, and a shortcut that does not exist is skipped without a log entry.
                    stringList.Add(string.Format("{0} {1} ({2})", (object)"Mirilix Revu", (object)UtilitiesFactory.Worker.GetBrand().ProductYear, (object)Properties.Resources.Str32bit));
                    foreach (string path2 in stringList)
                    {
                        string path = Path.Combine(path1, path2 + ".lnk");
                        if (File.Exists(path) && !Mirilix.Core.Utilities.Win32Util.ModifyShortcutIcon(path, string.Format("{0},{1}", (object)fileName, (object)AdminManager.Edition)))
                            AdminManager.log.Debug("AdminManager.ModifyRevuIconIndices", "Unable to modify Revu start menu shortcut icon");
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err("AdminManager.ModifyRevuIconIndices", (string)null, ex);
                }
            }
        }

        /// <summary>
        /// Unpins and deletes the current user's taskbar shortcuts whose file names match the
        /// vendor-name pattern in the taskbar's User Pinned folder.
        /// </summary>
        public void RemoveTaskbarPinnedShortcuts()
        {
            try
            {
                string path1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Microsoft\\Internet Explorer\\Quick Launch\\User Pinned\\TaskBar");
                if (!Directory.Exists(path1))
                    return;
                // The Shell.Application COM object is used late-bound through dynamic, so member
                // names such as NameSpace, ParseName, Verbs and DoIt are resolved only at run
                // time.
                dynamic instance = Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application"));
                string[] filesSafe = BBDirectory.GetFilesSafe(path1, "Mirilix*.lnk", SearchOption.TopDirectoryOnly);
                if (filesSafe.Length == 0)
                    return;
                AdminManager.log.Debug(nameof(RemoveTaskbarPinnedShortcuts), "Identified at least one Mirilix shortcut pinned to taskbar, attempting removal ...");
                foreach (string str in filesSafe)
                {
                    // Each shortcut has its own try with an empty catch, so a failure on one file
                    // does not stop the others from being processed.
                    try
                    {
                        string directoryName = Path.GetDirectoryName(str);
                        string fileName = Path.GetFileName(str);
                        dynamic folder = instance.NameSpace(directoryName);
                        dynamic item = folder.ParseName(fileName);
                        dynamic verbs = item.Verbs();
                        for (int num = 0; num < verbs.Count(); num++)
                        {
                            dynamic verb = verbs.Item(num);
                            // Verb labels contain '&' accelerator markers, so those are removed
                            // and the text lowercased before comparing. The match is against the
                            // displayed label text, and only the first matching verb is run.
                            string name = verb.Name.Replace("&", string.Empty).ToLower();
                            if (name.Equals("unpin from taskbar"))
                            {
                                verb.DoIt();
                                AdminManager.log.Debug("", "Performed unpin action on: " + str);
                                break;
                            }
                        }
                        // The .lnk file is deleted whether or not a matching unpin verb was found.
                        File.Delete(str);
                        AdminManager.log.Debug("", "Removed taskbar shortcut: " + str);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
        }

        /// <summary>
        /// Per-user setup that runs only when the machine's plugin versions differ from the ones
        /// this user last saw. It then clears the user's media plugin key, applies or removes the
        /// network config, re-creates the SendTo shortcuts, records the machine versions for the
        /// user, removes an Applications entry for Revu whose executable no longer exists, and
        /// turns on debug logging. Silent is set to true for the rest of the session.
        /// </summary>
        public void ProcessInstallUser(string pNetConfigPathDefault, string pYear)
        {
            try
            {
                this.Silent = true;
                AdminManager.log.Begin("AdminManager.ProcessInstallUser");
                string pStr1 = (string)null;
                string pStr2 = (string)null;
                string pStr3 = (string)null;
                string str1 = (string)null;
                string str2 = (string)null;
                string str3 = (string)null;
                string path = pNetConfigPathDefault;
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminConst.REG_KEY_PLUGINS, false);
                if (registryKey != null)
                {
                    pStr1 = (string)registryKey.GetValue("Version");
                    pStr2 = (string)registryKey.GetValue("VersionACAD");
                    pStr3 = (string)registryKey.GetValue("VersionSW");
                    // "-" is a sentinel meaning "remove the network config"; when the caller
                    // passes it, the machine's NetConfigPath value is not read, so the sentinel
                    // survives to the branch below. A stored value of "-" has the same effect.
                    if (path != "-")
                    {
                        path = registryKey.GetValue("NetConfigPath", (object)pNetConfigPathDefault) as string;
                        if (path != null)
                            path = path.Trim();
                    }
                    registryKey.Close();
                }
                registryKey = Registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS, false);
                if (registryKey != null)
                {
                    str1 = (string)registryKey.GetValue("Version");
                    str2 = (string)registryKey.GetValue("VersionACAD");
                    str3 = (string)registryKey.GetValue("VersionSW");
                    registryKey.Close();
                }
                // Returns early when every machine version is either absent or equal to the user's
                // copy. Example: machine Version "5" and user Version "4" differ, so setup
                // continues; machine values that are all null return at once.
                if ((pStr1 == null || !(str1 != pStr1)) && (pStr2 == null || !(str2 != pStr2)) && (pStr3 == null || !(str3 != pStr3)))
                    return;
                try
                {
                    // The media plugin tree is removed with errors ignored, since a missing key
                    // must not stop the rest of the setup.
                    Registry.CurrentUser.DeleteSubKeyTree(AdminConst.MEDIA_PLUGINS_REG_KEY);
                }
                catch
                {
                }
                try
                {
                    if (!string.IsNullOrEmpty(path))
                    {
                        if (path == "-")
                        {
                            this.ManageNetConfig.UseNetManager = false;
                            this.ManageNetConfig.NetManagedLocation = (string)null;
                            this.ManageNetConfig.Remove();
                        }
                        else
                        {
                            // A '?' in the stored path is turned into a space before the path is
                            // applied, so stored paths can use '?' where a space is meant.
                            path = path.Replace("?", " ");
                            this.ManageNetConfig.SetManagedFolder(path, true);
                            this.ManageNetConfig.Save();
                        }
                    }
                }
                catch (Exception ex)
                {
                }
                // Shortcuts are created before the versions are recorded below, so if this step
                // throws, the outer catch skips the recording and the next run retries the whole
                // setup.
                this.CreateSendToShortcuts();
                // Copying the machine versions into the user's key is what makes the early-return
                // check above succeed on later runs.
                registryKey = Registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS);
                if (registryKey != null)
                {
                    if (pStr1 != null)
                        registryKey.SetValue("Version", (object)pStr1);
                    if (pStr2 != null)
                        registryKey.SetValue("VersionACAD", (object)pStr2);
                    if (pStr3 != null)
                        registryKey.SetValue("VersionSW", (object)pStr3);
                    registryKey.Close();
                }
                try
                {
                    registryKey = Registry.ClassesRoot.OpenSubKey(AdminConst.REG_KEY_APPLICATIONS_REVU);
                    if (registryKey != null)
                    {
                        string str4 = registryKey.GetValue((string)null).ToString();
                        char[] chArray1 = new char[1] { '"' };
                        string[] strArray1 = str4.Split(chArray1);
                        // The default command is split on double quotes and element 1 is taken as
                        // the executable. Example: "\"C:\\A\\Revu.exe\" \"%1\"" splits into "",
                        // "C:\\A\\Revu.exe", " ", "%1" and "", so element 1 is the path.
                        string path2 = strArray1[1];
                        if (!File.Exists(path2))
                        {
                            registryKey.Close();
                            char[] chArray2 = new char[1] { '\\' };
                            // REG_KEY_APPLICATIONS_REVU is split on backslashes, and elements 0
                            // and 1 are used as the parent and child key, so the constant has to
                            // have exactly the form "parent\\child".
                            string[] strArray2 = AdminConst.REG_KEY_APPLICATIONS_REVU.Split(chArray2);
                            registryKey = Registry.ClassesRoot.OpenSubKey(strArray2[0], true);
                            registryKey?.DeleteSubKeyTree(strArray2[1]);
                        }
                        registryKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err((string)null, (string)null, ex);
                }
                // Debug logging is switched on only after a full per-user setup pass; an early
                // return above leaves the flag alone.
                GenericRegistryValues.SetDebugLoggingFlag(true);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
            finally
            {
                AdminManager.log.End((string)null);
            }
        }

        /// <summary>
        /// Probes major versions from 16 down to 12 and returns the first one found, which is the
        /// highest installed, or 0 when none matches. The loop counter is unsigned, but the loop
        /// stops at 12, so it never wraps below zero.
        /// </summary>
        private uint GetInstalledOfficeVersion(string officeProduct = "")
        {
            uint num = 0;
            for (uint index = 16; index >= 12U; --index)
            {
                if (this.OfficeProductExists(index, officeProduct))
                {
                    num = index;
                    break;
                }
            }
            return num;
        }

        /// <summary>
        /// Builds the key "Software\\Microsoft\\Office\\&lt;n&gt;.0\\" and checks the native view
        /// first. On 64-bit Windows it then checks the Wow6432Node copy, so a 32-bit install on a
        /// 64-bit system is also found.
        /// </summary>
        private bool OfficeProductExists(uint officeVersion, string officeProduct)
        {
            bool flag = false;
            string str = "\\" + officeVersion.ToString() + ".0\\";
            string officeRegKey = "Software\\Microsoft\\Office" + str;
            flag = this.IsOfficeInstalled(officeRegKey, officeProduct);
            if (!flag && Environment.Is64BitOperatingSystem)
            {
                officeRegKey = "Software\\Wow6432Node\\Microsoft\\Office" + str;
                flag = this.IsOfficeInstalled(officeRegKey, officeProduct);
            }
            return flag;
        }

        /// <summary>
        /// Opens the version key and checks for an InstallRoot subkey under one product. A named
        /// product is checked alone, for example "Word" checks "Word\\InstallRoot". With no product
        /// given, "word", "excel" and "powerpoint" are tried in that order until one matches. A
        /// missing version key, or any error opening it, gives false.
        /// </summary>
        private bool IsOfficeInstalled(string officeRegKey, string officeProduct = "")
        {
            bool flag = false;

            // The helper treats any exception as "not installed" and logs it with the product
            // name, so one unreadable product subkey does not stop the next product from being
            // checked.
            DelegateCheckOfficeKey checkOfficeKey = (officeVerKey, officeProductKey) =>
              {
                  bool flag2 = false;
                  try
                  {
                      using (RegistryKey registryKey = officeVerKey.OpenSubKey(officeProductKey + AdminManager.officeRegKeyOnInstall))
                      {
                          if (registryKey != null)
                          {
                              flag2 = true;
                              registryKey.Close();
                          }
                      }
                  }
                  catch (Exception ex)
                  {
                      AdminManager.log.Err("ManagePlugins::CheckOfficeKey", " for " + officeProductKey, ex);
                  }
                  return flag2;
              };
            RegistryKey officeVerKey1;
            try
            {
                officeVerKey1 = Registry.LocalMachine.OpenSubKey(officeRegKey);
                if (officeVerKey1 == null)
                    return false;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("ManagePlugins::CheckOfficeKey", " for version key " + officeRegKey, ex);
                return false;
            }
            if (!string.IsNullOrEmpty(officeProduct))
            {
                flag = checkOfficeKey(officeVerKey1, officeProduct);
                officeVerKey1.Close();
                return flag;
            }
            flag = checkOfficeKey(officeVerKey1, "word");
            if (!flag)
                flag = checkOfficeKey(officeVerKey1, "excel");
            if (!flag)
                flag = checkOfficeKey(officeVerKey1, "powerpoint");
            if (officeVerKey1 != null)
                officeVerKey1.Close();
            return flag;
        }

        /// <summary>
        /// Clears or restores one user's .pdf UserChoice. An empty pUserKey targets the current
        /// user through HKCU; otherwise pUserKey names a hive under HKU. It returns true only when
        /// another viewer was the choice and was cleared (or, on Windows 10, when the Default
        /// Programs page was the route). Restoring works only before Windows 10 and needs the hash
        /// cached earlier by IsRevuDefaultPDFUserChoice.
        /// </summary>
        private bool ClearUserChoiceHelper(
          string pUserKey,
          bool pIsWin10,
          bool pRestore,
          bool pForceAllUsers,
          ref bool pShowWindowsTenDefaults)
        {
            RegistryKey registryKey1 = (RegistryKey)null;
            bool flag = false;
            try
            {
                bool flag1 = string.IsNullOrEmpty(pUserKey);
                if (flag1)
                {
                    registryKey1 = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf", true);
                }
                else
                {
                    string name = string.Format("{0}\\{1}", (object)pUserKey, (object)AdminManager.REG_KEY_USER_PDF);
                    registryKey1 = Registry.Users.OpenSubKey(name, true);
                }
                if (registryKey1 != null)
                {
                    bool pOtherViewerEnabled;
                    // When Revu already owns the UserChoice there is nothing to clear or restore,
                    // so the method returns false at once. The check also refreshes the cached
                    // hash as a side effect.
                    if (AdminManager.IsRevuDefaultPDFUserChoice(pUserKey, out pOtherViewerEnabled))
                        return false;
                    if (pOtherViewerEnabled)
                    {
                        // With the Windows 10 flag set, the UserChoice key is not deleted; the
                        // user is sent to the Default Programs page instead, and only when
                        // pShowWindowsTenDefaults is true. Either way the method reports a change.
                        if (pIsWin10)
                        {
                            if (pShowWindowsTenDefaults)
                                AdminManager.LaunchWindowsDefaults(this.ParentForm, false, "");
                        }
                        else
                            registryKey1.DeleteSubKey("UserChoice", false);
                        flag = true;
                    }
                    // Restoring writes a UserChoice with Revu's Progid and the hash saved in
                    // UserChoiceHashCache; an empty cache skips the restore, so a user whose hash
                    // was never cached keeps no UserChoice.
                    if (pRestore && !pIsWin10)
                    {
                        RegistryKey registryKey2 = (RegistryKey)null;
                        if (flag1)
                        {
                            registryKey2 = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software");
                        }
                        else
                        {
                            string name = string.Format("{0}\\{1}", (object)pUserKey, (object)AdminManager.REG_KEY_MIRILIX_BASE);
                            registryKey2 = Registry.Users.OpenSubKey(name);
                        }
                        if (registryKey2 != null)
                        {
                            string str = (string)registryKey2.GetValue("UserChoiceHashCache", (object)"");
                            if (!string.IsNullOrEmpty(str))
                            {
                                registryKey1.CreateSubKey("UserChoice", RegistryKeyPermissionCheck.Default);
                                RegistryKey registryKey3 = registryKey1.OpenSubKey("UserChoice", true);
                                if (registryKey3 != null)
                                {
                                    registryKey3.SetValue("Progid", (object)AdminManager.REVU_SHELL_KEY);
                                    registryKey3.SetValue("Hash", (object)str);
                                    registryKey3.Close();
                                }
                            }
                            registryKey2.Close();
                        }
                    }
                }
                return flag;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.ClearOrRestorePDFUserChoice", (string)null, ex);
                return false;
            }
            finally
            {
                registryKey1?.Close();
            }
        }

        /// <summary>
        /// Optionally shows an information box (with the Windows 10 instructions when no text is
        /// given) and then opens the Default Programs control panel page. The message box blocks
        /// until dismissed, so the panel opens only after the user clicks OK.
        /// </summary>
        public static void LaunchWindowsDefaults(
          Form pParent,
          bool pSkipDialog,
          string dialogText = "")
        {
            if (!pSkipDialog)
            {
                string caption = AdminManager.PRODUCT_NAME_SHORT;
                if (string.IsNullOrEmpty(dialogText))
                    dialogText = AdminManager.WindowsTenDefaultViewerInstructions();
                int num = (int)MessageBox.Show((IWin32Window)pParent, dialogText, caption, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
            Process.Start(new ProcessStartInfo(Path.Combine(Environment.SystemDirectory, "control.exe"))
            {
                Arguments = "/name Microsoft.DefaultPrograms /page pageDefaultProgram",
                UseShellExecute = true
            });
        }

        /// <summary>
        /// Fills the localized instruction template with the short product name, so changing either
        /// constant changes the text shown by LaunchWindowsDefaults.
        /// </summary>
        public static string WindowsTenDefaultViewerInstructions()
        {
            // The company name is stripped from the short product name for the message, so
            // "Mirilix Revu" becomes "Revu".
            return string.Format(Properties.Resources.StrWinTenSetDefaultViewer, (object)(AdminManager.PRODUCT_NAME_SHORT.Replace(AdminManager.COMPANY_NAME_SHORT, "").Trim()));
        }

        /// <summary>
        /// On 64-bit Windows the 32-bit build is looked up under the Wow6432Node key and named
        /// Revu32.exe; on 32-bit Windows the native key and Revu.exe are used. Example: a 64-bit
        /// system with InstallFolder "C:\\P" gives "C:\\P\\Revu\\Revu32.exe". An empty string means
        /// the key or value was not found.
        /// </summary>
        public string Get32BitExePath(string revuYear)
        {
            bool environmentIs64 = Environment.Is64BitOperatingSystem;
            string installFolderPath = GetSpecificInstallFolderPath(revuYear, environmentIs64);
            if (string.IsNullOrEmpty(installFolderPath))
            {
                return string.Empty;
            }

            string exeName = Path.Combine(installFolderPath, "Revu", (environmentIs64 ? m_sExe32Name : m_sExeName) + ".exe");

            return exeName;
        }

        /// <summary>
        /// Returns empty on 32-bit Windows, because there is no 64-bit build there, and also when
        /// the native key has no install folder.
        /// </summary>
        public string Get64BitExePath(string revuYear)
        {
            if (!Environment.Is64BitOperatingSystem)
            {
                return string.Empty;
            }

            string installFolderPath = GetSpecificInstallFolderPath(revuYear);
            if (string.IsNullOrEmpty(installFolderPath))
            {
                return string.Empty;
            }

            string exeName = Path.Combine(installFolderPath, "Revu", m_sExeName + ".exe");

            return exeName;
        }

        /// <summary>
        /// Returns true when the .pdf UserChoice Progid is "RedlinePDFfile", the same literal as
        /// REVU_SHELL_KEY. A different non-empty Progid sets pOtherViewerEnabled; a missing key or
        /// empty Progid leaves both false. An empty pUserKey reads HKCU, and any other value is
        /// treated as a hive name under HKU.
        /// </summary>
        public static bool IsRevuDefaultPDFUserChoice(string pUserKey, out bool pOtherViewerEnabled)
        {
            bool flag = false;
            bool flag1 = string.IsNullOrEmpty(pUserKey);
            pOtherViewerEnabled = false;
            try
            {
                string str = string.Empty;
                RegistryKey registryKey;
                if (flag1)
                {
                    registryKey = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf\\UserChoice");
                }
                else
                {
                    string name = pUserKey + "\\Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf\\UserChoice";
                    registryKey = Registry.Users.OpenSubKey(name, true);
                }
                if (registryKey != null)
                {
                    string valueOrDefault = (string)registryKey.GetValue("Progid", (object)"");
                    flag = valueOrDefault == "RedlinePDFfile";
                    if (!flag && !string.IsNullOrEmpty(valueOrDefault))
                        pOtherViewerEnabled = true;
                    if (flag)
                        str = (string)registryKey.GetValue("Hash", (object)"");
                    registryKey.Close();
                }
                // When Revu owns the choice, its Hash is copied into UserChoiceHashCache under the
                // vendor key, and written only when it differs. ClearUserChoiceHelper reads this
                // cache to rebuild the UserChoice later.
                if (flag && !string.IsNullOrEmpty(str))
                {
                    RegistryKey registryKey1;
                    if (flag1)
                    {
                        registryKey1 = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software", true);
                    }
                    else
                    {
                        string name = pUserKey + "\\Software\\Mirilix Software";
                        registryKey1 = Registry.Users.OpenSubKey(name, true);
                    }
                    if (registryKey1 != null)
                    {
                        string valueOrDefault = (string)registryKey1.GetValue("UserChoiceHashCache", (object)"");
                        if (string.IsNullOrEmpty(valueOrDefault) || valueOrDefault != str)
                            registryKey1.SetValue("UserChoiceHashCache", (object)str, RegistryValueKind.String);
                        registryKey1.Close();
                    }
                }
            }
            catch (Exception ex)
            {
            }
            // Any exception is swallowed without logging, so the result is whatever flag held when
            // the failure happened; a failure while caching the hash still returns true.
            return flag;
        }

        /// <summary>
        /// Copies the OCR license file from the product's Common Files folder into the shared
        /// license folder under CommonApplicationData, overwriting any copy already there. The
        /// target folder is created first so the copy has somewhere to land, and the log line is
        /// written only after the copy succeeds.
        /// </summary>
        public static void SetupInstallABBYYLicenses()
        {
            try
            {
                string str1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), AdminManager.ABBYY_BB_COMMON_FILES_RELATIVE_DIR);
                string str2 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AdminManager.ABBYY_LICENSE_RELATIVE_DIR);
                Directory.CreateDirectory(str2);
                string str3 = Path.Combine(str1, AdminManager.ABBYY_LICENSE_FILENAME);
                string str4 = Path.Combine(str2, AdminManager.ABBYY_LICENSE_FILENAME);
                File.Copy(str3, str4, true);
                AdminManager.log.Log(nameof(AdminManager) + "._" + nameof(SetupInstallABBYYLicenses), "Copying ABBYY file from: " + str3 + " to: " + str4);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(AdminManager) + "._" + nameof(SetupInstallABBYYLicenses), (string)null, ex);
            }
        }

        /// <summary>
        /// Removes the shared license only when fewer than two versions are installed, since the
        /// license folder is shared between versions.
        /// </summary>
        public static void SetupUninstallABBYYLicenses(int installedRevusCount)
        {
            try
            {
                if (installedRevusCount >= 2)
                    return;
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), AdminManager.ABBYY_LICENSE_RELATIVE_DIR);
                File.Delete(Path.Combine(path, AdminManager.ABBYY_LICENSE_FILENAME));
                // Deletes the whole top-level vendor folder under CommonApplicationData
                // recursively, with everything in it, not only the license subfolder.
                Directory.Delete(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ABBYY"), true);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(AdminManager) + "._" + nameof(SetupUninstallABBYYLicenses), (string)null, ex);
            }
        }

        private void SwitchABYYLicenses()
        {
        }

        /// <summary>
        /// Acts as a read-once flag: the string value "1" means true, and the value is deleted
        /// right after reading, so a second call returns false. The plugins key is opened for
        /// writing, so without write access to HKLM the call logs the error and returns false.
        /// </summary>
        public bool GetUpgradeFlag()
        {
            bool flag = false;
            try
            {
                AdminManager.log.Log((string)null, "Checking Upgrade Flag.");
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminManager.REG_KEY_PLUGINS, true);
                if (registryKey != null)
                {
                    flag = (string)registryKey.GetValue("Upgrade_Flag2") == "1";
                    AdminManager.log.Log((string)null, "Upgrade Flag : " + flag.ToString());
                    registryKey.DeleteValue("Upgrade_Flag2", false);
                    registryKey.Close();
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
            return flag;
        }

        /// <summary>
        /// Looks for another process with this process's name. If one is found whose
        /// StartInfo.Arguments is empty, its main window is shown and brought to the foreground and
        /// true is returned. A lone instance, or one where only processes with arguments are found,
        /// returns false.
        /// </summary>
        public static bool CheckAdminProcesses()
        {
            try
            {
                List<Process> processList = new List<Process>();
                Process currentProcess = Process.GetCurrentProcess();
                string processName = currentProcess.ProcessName;
                processList.AddRange((IEnumerable<Process>)Process.GetProcessesByName(processName));
                if (processList.Count > 1)
                {
                    Process otherProcess = (Process)null;
                    foreach (Process process in processList)
                    {
                        if (currentProcess.Id != process.Id && process.StartInfo.Arguments.Length == 0)
                        {
                            otherProcess = process;
                            break;
                        }
                    }
                    if (otherProcess != null)
                    {
                        User32.ShowWindow(otherProcess.MainWindowHandle, 1);
                        User32.SetForegroundWindow(otherProcess.MainWindowHandle);
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(CheckAdminProcesses), (string)null, ex);
            }
            return false;
        }

        /// <summary>
        /// Refreshes both Run entries without forcing, and does nothing while an uninstall is in
        /// progress.
        /// </summary>
        public void CheckAndUpdate()
        {
            try
            {
                if (this.inUninstalling)
                    return;
                this.CheckAndUpdateInstallUser(false);
                this.CheckAndUpdatePrintMonitor(false);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.Save", (string)null, ex);
            }
        }

        /// <summary>
        /// Rewrites the BbInstallUser Run value to "&lt;install folder&gt;\\Mirilix Admin User.exe"
        /// when forced, when the value does not name that executable, or when it does not contain
        /// the dominant version string. A missing value reads as empty and so is always rewritten.
        /// </summary>
        private void CheckAndUpdateInstallUser(bool bForceadd = false)
        {
            try
            {
                string installFolder = "";
                bool flag = bForceadd;
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminManager.REG_RUN_KEY, true);
                try
                {
                    string str = registryKey.GetValue(BB_INSTALL_USER_KEY, (object)string.Empty) as string;
                    // The version test is a plain substring check. Example: with dominant version
                    // "21", a value under "...\\2017\\..." lacks "21" and is rewritten, while any
                    // path containing "2021" passes.
                    if (!str.Contains("Mirilix Admin User.exe") || !str.Contains(AdminManager.DominantRevuVersion))
                        flag = true;
                }
                catch (Exception ex)
                {
                }
                if (!flag)
                {
                    registryKey.Close();
                    return;
                }
                installFolder = this.GetInstallFolderPath();
                string path = Path.Combine(installFolder, "Mirilix Admin User.exe");
                registryKey.SetValue(BB_INSTALL_USER_KEY, (object)path);
                registryKey.Close();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.CheckAndUpdateInstallUser", (string)null, ex);
            }
        }

        /// <summary>
        /// Works like CheckAndUpdateInstallUser for the BbPrintMonitor Run value, except that the
        /// target is BBPrint.exe inside the Revu subfolder of the install folder.
        /// </summary>
        private void CheckAndUpdatePrintMonitor(bool bForceadd = false)
        {
            try
            {
                bool flag = bForceadd;
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(AdminManager.REG_RUN_KEY, true);
                try
                {
                    string str = registryKey.GetValue(BB_PRINT_MONITOR_KEY, (object)string.Empty) as string;
                    if (!str.Contains(BB_PRINT_MON_EXE) || !str.Contains(AdminManager.DominantRevuVersion))
                        flag = true;
                }
                catch (Exception ex)
                {
                }
                if (!flag)
                {
                    registryKey.Close();
                    return;
                }
                string installFolder = this.GetInstallFolderPath();
                string path = Path.Combine(installFolder, "Revu", BB_PRINT_MON_EXE);
                registryKey.SetValue(BB_PRINT_MONITOR_KEY, (object)path);
                registryKey.Close();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.CheckAndUpdatePrintMonitor", (string)null, ex);
            }
        }

        /// <summary>
        /// Reports whether the print monitor is running or could be started. A running BBPrint
        /// process gives true at once. Otherwise BBPrint.exe is started with "-r" from the
        /// InstallFolder of pKey, which defaults to this brand year's brewery key. A missing key
        /// gives false, and true only means the start call did not throw.
        /// </summary>
        public static bool CheckPrintMonitor(string pKey)
        {
            if (string.IsNullOrEmpty(pKey))
                pKey = AdminManager.BREWERY_REG_KEY;
            bool flag = false;
            try
            {
                Process[] processesByName = Process.GetProcessesByName("BBPrint");
                if (processesByName != null && processesByName.Length != 0)
                {
                    flag = true;
                }
                else
                {
                    RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(pKey);
                    if (registryKey != null)
                    {
                        string path = (string)registryKey.GetValue(INSTALL_FOLDER);
                        path = Path.Combine(path, BB_PRINT_MON_EXE);
                        registryKey.Close();
                        Process process = new Process();
                        process.StartInfo.FileName = path;
                        process.StartInfo.Arguments = "-r";
                        process.Start();
                        flag = true;
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.CheckPrintMonitor", (string)null, ex);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Picks the install folder of the dominant version, reading the Wow6432Node key when the
        /// OS is 64-bit and Revu is not marked as 64-bit. If no folder is registered, it builds the
        /// default path under Program Files ending in the dominant version, for example
        /// "...\\Mirilix Revu\\21".
        /// </summary>
        private string GetInstallFolderPath()
        {
            string path = this.GetSpecificInstallFolderPath(AdminManager.DominantRevuVersion, Environment.Is64BitOperatingSystem && !this.IsRevu64Bit);
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), "Mirilix Software\\Mirilix Revu\\", AdminManager.DominantRevuVersion);
            return path;
        }

        /// <summary>
        /// Reads InstallFolder from the version's HKLM key, or from its Wow6432Node copy when
        /// fromWOW is true. A missing key throws on the null key, is logged, and yields the empty
        /// string, so callers test for empty and not for null.
        /// </summary>
        public string GetSpecificInstallFolderPath(string revuYear, bool fromWOW = false)
        {
            string installFolder = "";
            try
            {
                string keyName = "Software\\Mirilix Software\\" + revuYear;
                string wowKeyName = AdminManager.REG_KEY_MIRILIX_WOW_BASE + "\\" + revuYear;
                string name = keyName;
                if (fromWOW)
                    name = wowKeyName;
                AdminManager.log.Debug("AdminSubManager::GetSpecificInstallFolderPath", "Attempting to open: " + name);
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(name);
                installFolder = (string)registryKey.GetValue(INSTALL_FOLDER);
                registryKey.Close();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(GetSpecificInstallFolderPath), "Using installFolder: " + installFolder, ex);
            }
            return installFolder;
        }

        /// <summary>
        /// Builds a path under the system temp folder, using the brewery key's TempFolder value for
        /// the given version when the key exists and the vendor folder name otherwise. Errors are
        /// ignored and give the default path, which always ends with a backslash.
        /// </summary>
        public string GetTempPath(string revuYear)
        {
            string tempPath = Path.GetTempPath() + "Mirilix Software\\";
            try
            {
                RegistryKey registryKey = Registry.LocalMachine.OpenSubKey(string.Format(AdminManager.BREWERY_REG_KEY_FMT, (object)revuYear));
                if (registryKey != null)
                {
                    tempPath = Path.GetTempPath() + (string)registryKey.GetValue("TempFolder") + "\\";
                    registryKey.Close();
                }
            }
            catch
            {
            }
            return tempPath;
        }

        public bool IsInstalling
        {
            get => this._isInstalling;
            set => this._isInstalling = value;
        }

        /// <summary>
        /// Asks every Revu process (and Revu32 on x64) to close its main window and waits up to 120
        /// × 500 ms = 60 seconds for each to exit. The outer loop repeats until no process of that
        /// name remains, so it only returns once they are all gone or an exception stops it.
        /// </summary>
        public void CloseAllViewers()
        {
            try
            {
                List<string> processNames = new List<string>();
                processNames.Add("Revu");
                if (Win32Util.IsX64)
                    processNames.Add("Revu32");
                foreach (string processName in processNames)
                {
                    Process[] processes;
                    do
                    {
                        processes = Process.GetProcessesByName(processName);
                        foreach (Process process in processes)
                        {
                            process.CloseMainWindow();
                            for (int index = 0; index < 120 && !process.HasExited; ++index)
                                Thread.Sleep(500);
                        }
                        processes = Process.GetProcessesByName(processName);
                    }
                    while (processes.Length != 0);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
        }

        /// <summary>
        /// Deletes the print monitor and install-user Run values, only when they are non-empty.
        /// With bRemove2016Keys the "_2016"-suffixed names are removed instead, so "BbPrintMonitor"
        /// becomes "BbPrintMonitor_2016". Errors are swallowed.
        /// </summary>
        public void RemoveRunKeys(bool bRemove2016Keys)
        {
            string printMonitorKey = BB_PRINT_MONITOR_KEY;
            string installUserKey = BB_INSTALL_USER_KEY;
            if (bRemove2016Keys)
            {
                printMonitorKey += "_2016";
                installUserKey += "_2016";
            }
            RegistryKey registryKey = (RegistryKey)null;
            try
            {
                registryKey = Registry.LocalMachine.CreateSubKey(AdminManager.REG_RUN_KEY);
                string str = registryKey.GetValue(printMonitorKey, (object)string.Empty) as string;
                if (!string.IsNullOrEmpty(str))
                    registryKey.DeleteValue(printMonitorKey);
                str = registryKey.GetValue(installUserKey, (object)string.Empty) as string;
                if (!string.IsNullOrEmpty(str))
                    registryKey.DeleteValue(installUserKey);
            }
            catch (Exception ex)
            {
            }
            finally
            {
                registryKey?.Close();
            }
        }

        /// <summary>
        /// Starts the print monitor of the newest version other than this brand's year, using that
        /// version's brewery key; with no other version it does nothing.
        /// </summary>
        public void StartLatestRemainingBBPrint()
        {
            string version = AdminManager.LatestRemainingVersion();
            if (string.IsNullOrEmpty(version))
                return;
            AdminManager.CheckPrintMonitor(string.Format(AdminConst.BREWERY_REG_KEY_FMT, (object)version));
        }

        /// <summary>
        /// Compares versions as full years but returns them in their stored form, and skips the one
        /// equal to the brand year exactly. Example: versions "2017", "21" and "24" with brand year
        /// "24" compare 2017 against 2021 and return "21". The result is empty when no other
        /// version parses.
        /// </summary>
        public static string LatestRemainingVersion()
        {
            string version = "";
            int latestYear = -1;
            foreach (string revuVersion in AdminManager.RevuVersions)
            {
                if (!revuVersion.Equals(UtilitiesFactory.Worker.GetBrand().ProductYear))
                {
                    int fullYear;
                    if (int.TryParse(revuVersion.Length == 2 ? "20" + revuVersion : revuVersion, out fullYear) && fullYear > latestYear)
                    {
                        latestYear = fullYear;
                        version = revuVersion;
                    }
                }
            }
            return version;
        }

        /// <summary>
        /// Tears down this version in an order that keeps the remaining versions usable. It stops
        /// background and open viewers, removes shortcuts, moves the default PDF viewer away and
        /// back, removes the capabilities keys and the context menu handler, and keeps Run entries
        /// and SendTo shortcuts when other versions remain. Last, it removes the license files, the
        /// SharePoint handler and the HKCU product key.
        /// </summary>
        public void ProcessUninstall()
        {
            try
            {
                this.Silent = true;
                AdminManager.log.Begin("AdminManager.ProcessUninstallUser");
                // Setting this first stops CheckAndUpdate, Load and Save from writing the Run
                // entries back while the uninstall is running.
                this.inUninstalling = true;
                if (this.IsRevuInQuickLaunch(true))
                    AdminManager.log.Log((string)null, "Shutdown Revu in QuickLaunch");
                this.CloseAllViewers();
                this.RemoveAllShortcuts();
                bool restoreDefaultViewer = false;
                // With two or more registered versions, whether Revu is the default viewer is
                // remembered and the user choice is preserved, so the default can be set back
                // after the side-by-side associations are fixed.
                if (AdminManager.RevuVersions.Count >= 2)
                {
                    this.PreserveUserChoice = true;
                    restoreDefaultViewer = this.RevuDefaultPDFViewer;
                }
                this.RevuDefaultPDFViewer = false;
                this.MoveOldShortcuts(false, false);
                PreviewShareFile.ProcessUninstall();
                this.FixSideBySideFileAssociations();
                if (restoreDefaultViewer)
                    this.RevuDefaultPDFViewer = true;
                this.AddRemoveCapabilitiesKeys(true);
                this.RemoveContextMenuHandler();
                List<string> revuVersions = AdminManager.RevuVersions;
                // One version or none means the Run entries go; otherwise the SendTo shortcuts
                // removed above are re-created for the dominant version.
                if (revuVersions.Count <= 1)
                    this.RemoveRunKeys(false);
                else
                    this.CreateSendToShortcuts();
                AdminManager.SetupUninstallABBYYLicenses(revuVersions.Count);
                this.UninstallSharePointProtocolHandler();
                // The HKCU product key is deleted last, and deleting a missing key does not throw
                // because throwOnMissingSubKey is false.
                Registry.CurrentUser.DeleteSubKeyTree(AdminConst.REG_KEY_MIRILIX, false);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
            finally
            {
                AdminManager.log.End((string)null);
            }
        }

        /// <summary>
        /// Treats Revu as running in the background when exactly one Revu process (or, if there is
        /// none, exactly one Revu32 process) exists and it has no main window. That process is
        /// killed and awaited when pKill is true, with errors ignored. Two or more instances, or
        /// one with a window, give false.
        /// </summary>
        private bool IsRevuInQuickLaunch(bool pKill = true)
        {
            Process[] processes = Process.GetProcessesByName(this.m_sExeName);
            if (processes == null || processes.Length == 0)
                processes = Process.GetProcessesByName(this.m_sExe32Name);
            if (processes != null && processes.Length == 1)
            {
                Process process = processes[0];
                if (process.MainWindowHandle == IntPtr.Zero)
                {
                    if (pKill)
                    {
                        try
                        {
                            process.Kill();
                            process.WaitForExit();
                        }
                        catch
                        {
                        }
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Moves the DLL aside to ".old.dll", replacing an older leftover, queues that file for
        /// deletion at the next reboot, and deletes the ".bak" copy. The original name is freed at
        /// once while the renamed file waits for the reboot. Example: "Handler.dll" becomes
        /// "Handler.old.dll", and "Handler.bak" is removed.
        /// </summary>
        private void RemoveContextMenuHandlerDll(string pBbContextMenuHandlerDllPath)
        {
            string oldDllPath = pBbContextMenuHandlerDllPath.Replace(".dll", ".old.dll");
            Kernel32.MoveFileEx(pBbContextMenuHandlerDllPath, oldDllPath, Kernel32.MoveFileFlags.MOVEFILE_REPLACE_EXISTING);
            Kernel32.MoveFileEx(oldDllPath, (string)null, Kernel32.MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
            string backupPath = pBbContextMenuHandlerDllPath.Replace(".dll", ".bak");
            if (File.Exists(backupPath))
                File.Delete(backupPath);
        }

        /// <summary>
        /// Unregisters this brand year's context menu handler assembly and moves its DLL aside. If
        /// exactly one other version remains, that version's handler is registered instead, so the
        /// shell keeps a working menu. The version count is taken before the list is changed; only
        /// when this was the last version is the handler's CLSID removed from the shell's
        /// ContextMenuHandlers.
        /// </summary>
        private void RemoveContextMenuHandler()
        {
            int versionCount = AdminManager.RevuVersions.Count;
            RegistrationServices registrationServices = new RegistrationServices();
            List<string> remainingVersions = new List<string>((IEnumerable<string>)AdminManager.RevuVersions);
            string handlerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), string.Format("Mirilix Software\\Mirilix Revu\\{0}\\Revu\\Mirilix.ContextMenuHandler.dll", (object)UtilitiesFactory.Worker.GetBrand().ProductYear));
            Assembly assembly = Assembly.LoadFrom(handlerPath);
            if (registrationServices.UnregisterAssembly(assembly))
                AdminManager.log.Debug(nameof(RemoveContextMenuHandler), "Unregistered " + UtilitiesFactory.Worker.GetBrand().ProductYear + " context menu handler  ");
            this.RemoveContextMenuHandlerDll(handlerPath);
            int parentLevels = 3;
            remainingVersions.Remove(UtilitiesFactory.Worker.GetBrand().ProductYear);
            if (remainingVersions.Count == 1)
            {
                try
                {
                    string remainingHandlerPath = "";
                    // The "2016" handler lives under Common Files in the brewery tree, while later
                    // versions keep it under Program Files beside Revu.
                    if (remainingVersions[0] == "2016")
                        remainingHandlerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Mirilix Software\\Mirilix Revu\\2016\\Brewery\\V45\\Printer Support\\Mirilix.ContextMenuHandler.dll");
                    else
                        remainingHandlerPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), string.Format("Mirilix Software\\Mirilix Revu\\{0}\\Revu\\Mirilix.ContextMenuHandler.dll", (object)remainingVersions[0]));
                    Assembly remainingAssembly = Assembly.LoadFrom(remainingHandlerPath);
                    if (registrationServices.RegisterAssembly(remainingAssembly, AssemblyRegistrationFlags.SetCodeBase))
                        AdminManager.log.Debug(nameof(RemoveContextMenuHandler), "Unregistered " + remainingVersions[0] + " context menu handler  ");
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err((string)null, (string)null, ex);
                }
            }
            string folder = handlerPath;
            // The handler folder and its parents are queued for deletion at reboot. This covers
            // four levels, from Revu up to Mirilix Software. The OS deletes only folders that are
            // empty by then.
            for (int index = 0; index <= parentLevels; ++index)
            {
                folder = Path.GetDirectoryName(folder);
                Kernel32.MoveFileEx(folder, (string)null, Kernel32.MoveFileFlags.MOVEFILE_DELAY_UNTIL_REBOOT);
            }
            // versionCount still includes the version being removed, so 1 means no other version
            // remains and the shell registration can be deleted.
            if (versionCount != 1)
                return;
            RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey("*\\shellex\\ContextMenuHandlers", true);
            if (registryKey != null)
            {
                registryKey.DeleteSubKey("{A52DE6E9-9E32-433C-A2FE-2ED5A54E6990}", false);
                registryKey.Close();
            }
        }

        /// <summary>
        /// Runs the default-viewer reset once for each listed user. The XML file for this brand
        /// year lists user names; if the current user is listed, the user's .pdf UserChoice is
        /// cleared or restored, and the user is then removed from the file so the next run skips
        /// them. A missing file or an unlisted user does nothing.
        /// </summary>
        public void AdminUserClearUserChoice()
        {
            try
            {
                string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(AdminManager.FILE_USERS_TO_SET_DEFAULT_VIEWER, (object)UtilitiesFactory.Worker.GetBrand().ProductYear));
                if (!File.Exists(path))
                    return;
                string userName = Environment.UserName;
                AdminManager.log.Debug("", "Debug: detected current user as: " + userName);
                XmlDocument document = new XmlDocument();
                document.Load(path);
                // The user list is taken as the second top-level node, for example the root
                // element that follows an XML declaration, so the file must keep that layout.
                XmlNode userList = document.FirstChild.NextSibling;
                XmlNode userNode = (XmlNode)null;
                bool found = false;
                foreach (XmlNode node in userList.ChildNodes)
                {
                    // The match is an exact, case-sensitive comparison of the node's text with
                    // Environment.UserName.
                    if (node.InnerText == userName)
                    {
                        found = true;
                        userNode = node;
                        break;
                    }
                }
                if (!found)
                    return;
                // The flag named for Windows 10 is set when the OS minor version is 3 or higher,
                // and it also decides whether the Default Programs page may be shown.
                bool isWin10 = Environment.OSVersion.Version.Minor >= 3;
                bool pShowWindowsTenDefaults = isWin10;
                if (this.ClearUserChoiceHelper("", isWin10, true, true, ref pShowWindowsTenDefaults))
                {
                    try
                    {
                        // The value matches the SHCNE_ASSOCCHANGED constant below; the shell is
                        // told about the association change only when the helper reports that
                        // something changed.
                        Mirilix.Core.Utilities.Interop.Shell32.SHChangeNotify(134217728U, 0U, IntPtr.Zero, IntPtr.Zero);
                    }
                    catch
                    {
                    }
                }
                // The user is removed even when nothing was changed, so each user is processed
                // only once.
                userList.RemoveChild(userNode);
                document.Save(path);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("", "Unable to reset .pdf UserChoice key.  Please do this manually from PDF right-click -> Open With -> Choose Default Program... ", ex);
            }
        }

        /// <summary>
        /// Reads the current state into the session: the network config, whether Revu is the
        /// default viewer, and whether it is the 64-bit build. Unless an uninstall is running, it
        /// then forces both Run entries to be rewritten for the dominant version.
        /// </summary>
        public void Load()
        {
            try
            {
                AdminManager.log.Begin("AdminManager.Load");
                this.ManageNetConfig.Load();
                this.IsRevuChecked = this.RevuDefaultPDFViewer;
                this.IsRevu64Bit = this.IsRevuDefaultPDFViewer64();
                if (this.inUninstalling)
                    return;
                this.CheckAndUpdateInstallUser(true);
                this.CheckAndUpdatePrintMonitor(true);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.Load", (string)null, ex);
            }
            finally
            {
                AdminManager.log.End((string)null);
            }
        }

        /// <summary>
        /// Reads the HKCU Debug DWORD for the given version and treats 1 as true. A missing value
        /// defaults to 0; a missing key makes Registry.GetValue return null, the cast throws, and
        /// the logged error gives false.
        /// </summary>
        public bool GetRevuDebugLoggingFlag4OldVersion(string revuYear)
        {
            bool flag = false;
            try
            {
                string name = "HKEY_CURRENT_USER\\Software\\Mirilix Software\\" + revuYear;
                flag = (int)Registry.GetValue(name, "Debug", (object)0) == 1;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.GetRevuDebugLoggingFlag4OldVersion", (string)null, ex);
            }
            return flag;
        }

        /// <summary>
        /// Registry.SetValue creates the key if needed and stores the bool as a DWORD.
        /// </summary>
        public void SetRevuDebugLoggingFlag4OldVersion(string revuYear, bool debugFlag)
        {
            try
            {
                string name = "HKEY_CURRENT_USER\\Software\\Mirilix Software\\" + revuYear;
                Registry.SetValue(name, "Debug", (object)debugFlag, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.SetRevuDebugLoggingFlag4OldVersion", (string)null, ex);
            }
        }

        /// <summary>
        /// Only queues the switch: an unregistered or empty year is ignored, and nothing changes
        /// until Save applies PendingDominantRevuVersion.
        /// </summary>
        public void SetRevuVersion(string pYear)
        {
            if (string.IsNullOrEmpty(pYear) || !AdminManager.RevuVersions.Contains(pYear))
                return;
            this.PendingDominantRevuVersion = pYear;
            this.PreserveUserChoice = true;
        }

        /// <summary>
        /// Applies the session's choices. It saves the network config, switches the dominant
        /// version if one is pending, syncs the default viewer to IsRevuChecked, refreshes the Run
        /// entries, and re-points the SendTo shortcuts after a switch.
        /// </summary>
        public void Save()
        {
            try
            {
                AdminManager.log.Begin("AdminManager.Save");
                // The pending value is compared with the cached field, not the property, so if the
                // dominant version was never read in this process, any non-empty pending value
                // counts as a change.
                bool flag = !string.IsNullOrEmpty(this.PendingDominantRevuVersion) && this.PendingDominantRevuVersion != AdminManager.sDominantRevuVersion;
                this.ManageNetConfig.Save();
                if (flag)
                {
                    // When Revu is meant to be the default, the old version's association is
                    // turned off before the switch. The comparison below then finds false against
                    // true and turns it back on under the new dominant version.
                    if (this.IsRevuChecked)
                        this.RevuDefaultPDFViewer = false;
                    AdminManager.sDominantRevuVersion = this.PendingDominantRevuVersion;
                    try
                    {
                        RegistryKey registryKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software", true);
                        if (registryKey != null)
                        {
                            // ActiveRevuVersion is what DominantRevuVersion reads back in later
                            // processes; errors writing it are ignored, so the switch can hold
                            // only for this process.
                            registryKey.SetValue("ActiveRevuVersion", (object)AdminManager.sDominantRevuVersion);
                            registryKey.Close();
                        }
                    }
                    catch
                    {
                    }
                    this.SwitchABYYLicenses();
                }
                // Unchecking is skipped during an install when more than one version exists.
                // Example: IsRevuChecked false, the current default true, IsInstalling true and
                // two versions leave the association alone; with one version the association is
                // removed.
                if (this.RevuDefaultPDFViewer != this.IsRevuChecked && (this.IsRevuChecked || !this.IsInstalling || AdminManager.RevuVersions.Count <= 1))
                    this.RevuDefaultPDFViewer = this.IsRevuChecked;
                this.PreserveUserChoice = false;
                if (!this.inUninstalling)
                {
                    // After a switch, the Run values no longer contain the new dominant version,
                    // so these non-forced checks rewrite them.
                    this.CheckAndUpdateInstallUser();
                    this.CheckAndUpdatePrintMonitor();
                }
                if (!flag)
                    return;
                this.SwitchSendToShortcuts();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
            finally
            {
                AdminManager.log.End((string)null);
            }
        }

        /// <summary>
        /// Writes the tracking DWORD into the 2017 HKLM key and, on 64-bit Windows, into the
        /// AdminConst WOW path too; Registry.SetValue creates either key if it is missing.
        /// </summary>
        public static void SetRevuAnalytics2017(string trackingValueName, bool value)
        {
            try
            {
                string name1 = "HKEY_LOCAL_MACHINE\\" + AdminConst.REG_KEY_MIRILIX_BASE + "\\2017";
                string name2 = "HKEY_LOCAL_MACHINE\\" + AdminConst.REG_KEY_MIRILIX_WOW + "\\2017";
                Registry.SetValue(name1, trackingValueName, (object)value, RegistryValueKind.DWord);
                if (!Environment.Is64BitOperatingSystem)
                    return;
                Registry.SetValue(name2, trackingValueName, (object)value, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("FormPbMngr.SetRevuAnalytics2017", string.Empty, ex);
            }
        }

        /// <summary>
        /// Fills the support details from the brand and entitlement services. SerialNumber is
        /// always empty here, so PopulateAndSendEmail leaves the serial line out.
        /// </summary>
        public AdminManager.SupportEmailInfo GetSupportEmailInfo(IntPtr handle)
        {
            IBrandManager brand = UtilitiesFactory.Worker.GetBrand();
            IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            return new AdminManager.SupportEmailInfo()
            {
                pHandle = handle,
                ProductName = string.Format(brand.ProductNameLongFormat, (object)entitlementService.ProductPackageName),
                VersionNumber = brand.BuildVersion,
                SerialNumber = string.Empty,
                RevuYear = brand.ProductYear
            };
        }

        /// <summary>
        /// Finds the administrator executable through the InstallFolder value of this brand year's
        /// HKLM key and starts it. Elevation is requested only when asked for and the current user
        /// is not an administrator, and the caller can wait for it to exit. Without an install
        /// folder nothing is started.
        /// </summary>
        public static void LaunchAdmin(
          string pArguments = null,
          bool pWaitForExit = false,
          bool pRequireElevation = false)
        {
            string fileName = (string)null;
            // A 32-bit process (pointer size 4) adds KEY_WOW64_64KEY so that it reads the 64-bit
            // registry view, the same one a 64-bit process reads by default.
            AdvApi32.SAREnum samDesired = IntPtr.Size == 4 ? AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ;
            IntPtr phkResult;
            int num = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, AdminManager.REG_KEY_MIRILIX, 0U, samDesired, out phkResult);
            if (num == 0 && phkResult != IntPtr.Zero)
            {
                uint lpType = 0;
                int size = -1;
                // The first query passes no buffer to learn the value size in bytes, and the
                // second reads the value into a buffer of that size.
                AdvApi32.RegQueryValueEx(phkResult, INSTALL_FOLDER, 0, ref lpType, IntPtr.Zero, ref size);
                IntPtr num1 = Marshal.AllocHGlobal(size);
                AdvApi32.RegQueryValueEx(phkResult, INSTALL_FOLDER, 0, ref lpType, num1, ref size);
                fileName = Marshal.PtrToStringAuto(num1) + "\\Pushbutton PDF\\Mirilix Plugins Administrator.exe";
                Marshal.FreeHGlobal(num1);
                AdvApi32.RegCloseKey(phkResult);
            }
            if (string.IsNullOrEmpty(fileName))
                return;
            ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName, pArguments);
            // The runas verb works only through shell execute, which is why UseShellExecute is
            // switched on together with it.
            if (pRequireElevation && !new WindowsPrincipal(WindowsIdentity.GetCurrent()).IsInRole(WindowsBuiltInRole.Administrator))
            {
                processStartInfo.UseShellExecute = true;
                processStartInfo.Verb = "runas";
            }
            Process process = Process.Start(processStartInfo);
            if (!pWaitForExit)
                return;
            process.WaitForExit();
        }

        /// <summary>
        /// Backs up the user's settings into a timestamped zip in the preference folder, and only
        /// if that succeeds deletes the files it listed and clears the WorkflowsInitialized value.
        /// The zip itself is not in the list, so it survives the reset. Returns false when the
        /// backup fails or an error occurs.
        /// </summary>
        public bool ResetRevuSettings()
        {
            try
            {
                AdminManager.log.Begin("AdminManager.ResetRevuSettings");
                string path1 = SETTINGS_PREFIX_REVU;
                string preferenceCanLocation = PreferenceCan.GetPreferenceCanLocation();
                string pZipPath = Path.Combine(preferenceCanLocation, path1 + DateTime.Now.ToString(AdminManager.SETTINGS_DATE_FORMAT) + ".zip");
                Dictionary<string, List<string>> pFiles;
                if (this.BackupSettings(pZipPath, out pFiles))
                {
                    this.DeleteFirstTimeUserExpRegistryKey();
                    foreach (string key in pFiles.Keys)
                    {
                        List<string> stringList = pFiles[key];
                        foreach (string path2 in stringList)
                            File.Delete(path2);
                        // The root entry has an empty key, so only the Templates, _BuiltIn and
                        // Categories subfolders are candidates for removal, and each is removed
                        // only when it is now empty.
                        if (!string.IsNullOrEmpty(key))
                        {
                            string path3 = Path.Combine(preferenceCanLocation, key);
                            if (Directory.GetFileSystemEntries(path3).Length == 0)
                                Directory.Delete(path3);
                        }
                    }
                    return true;
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
            finally
            {
                AdminManager.log.End((string)null);
            }
            return false;
        }

        /// <summary>
        /// Removes the WorkflowsInitialized value from the brand year's HKCU Revu key when present,
        /// so the next start treats the user as new; a missing key returns without changes.
        /// </summary>
        private void DeleteFirstTimeUserExpRegistryKey()
        {
            RegistryKey registryKey = Registry.CurrentUser.OpenSubKey("Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Revu", true);
            if (registryKey == null)
                return;
            if (registryKey.GetValue("WorkflowsInitialized") != null)
                registryKey.DeleteValue("WorkflowsInitialized");
            registryKey.Close();
        }

        /// <summary>
        /// Keeps asking until no Revu or Revu32 process remains. A lone background instance is
        /// killed and ends the wait with true, and choosing Cancel in the prompt returns false. The
        /// prompt is owned by ParentForm only while that form is visible.
        /// </summary>
        private bool WaitForRevuToClose()
        {
            while (Process.GetProcessesByName(this.m_sExeName).Length != 0 || Process.GetProcessesByName(this.m_sExe32Name).Length != 0)
            {
                if (this.IsRevuInQuickLaunch())
                    return true;
                Form parentForm = this.ParentForm;
                IWin32Window owner = parentForm != null && parentForm.Visible ? (IWin32Window)parentForm : (IWin32Window)null;
                if (AdminManager.bbMsgBox.MsgBox(owner, Properties.Resources.MSG_ERR_REVU_OPEN) == DialogResult.Cancel)
                    return false;
            }
            
            return true;
        }

        /// <summary>
        /// Collects the settings files into pFiles, keyed by subfolder (an empty key for the root),
        /// and writes them into pZipPath at compression level 9. The dictionary keeps whatever was
        /// collected even when the method fails and returns false, so callers check the result
        /// before acting on it.
        /// </summary>
        private bool BackupSettings(
          string pZipPath,
          out Dictionary<string, List<string>> pFiles)
        {
            AdminManager.log.Begin("AdminManager.BackupSettings");
            pFiles = new Dictionary<string, List<string>>();
            List<string> stringList1 = new List<string>();
            try
            {
                if (File.Exists(pZipPath))
                    File.Delete(pZipPath);
                string preferenceCanLocation = PreferenceCan.GetPreferenceCanLocation();
                string[] filesSafe1 = BBDirectory.GetFilesSafe(preferenceCanLocation, "*.btx");
                string[] filesSafe2 = BBDirectory.GetFilesSafe(preferenceCanLocation, "*.bpx");
                string[] filesSafe3 = BBDirectory.GetFilesSafe(preferenceCanLocation, "*.bhx");
                string[] filesSafe4 = BBDirectory.GetFilesSafe(preferenceCanLocation, "*.blx");
                stringList1.AddRange((IEnumerable<string>)filesSafe1);
                stringList1.AddRange((IEnumerable<string>)filesSafe2);
                stringList1.AddRange((IEnumerable<string>)filesSafe3);
                stringList1.AddRange((IEnumerable<string>)filesSafe4);
                List<string> list = new List<string>((IEnumerable<string>)BBDirectory.GetFilesSafe(preferenceCanLocation, "*.xml"));
                // Walking backwards lets RemoveAt run without skipping items; trustedids.xml and
                // digitalids.xml are matched case-insensitively and kept out of the backup.
                for (int index = list.Count - 1; index >= 0; --index)
                {
                    string lower = Path.GetFileName(list[index]).ToLower();
                    if (lower == "trustedids.xml" || lower == "digitalids.xml")
                        list.RemoveAt(index);
                }
                stringList1.AddRange((IEnumerable<string>)list);
                // UserPreferences.backup is listed even if absent; the File.Exists check below
                // skips it in the zip, and File.Delete in ResetRevuSettings ignores a missing
                // file.
                stringList1.Add(Path.Combine(preferenceCanLocation, "UserPreferences.backup"));
                pFiles.Add("", stringList1);
                string path = Path.Combine(preferenceCanLocation, "Templates");
                if (Directory.Exists(path))
                {
                    List<string> stringList2 = new List<string>((IEnumerable<string>)BBDirectory.GetFilesSafe(path, "*.pdf"));
                    pFiles.Add("Templates", stringList2);
                }
                string path1 = Path.Combine(preferenceCanLocation, "_BuiltIn");
                if (Directory.Exists(path1))
                {
                    List<string> stringList2 = new List<string>((IEnumerable<string>)BBDirectory.GetFilesSafe(path1, "*.*"));
                    pFiles.Add("_BuiltIn", stringList2);
                }
                string path2 = Path.Combine(preferenceCanLocation, "Categories");
                if (Directory.Exists(path2))
                {
                    List<string> stringList2 = new List<string>((IEnumerable<string>)BBDirectory.GetFilesSafe(path2, "*.*"));
                    pFiles.Add("Categories", stringList2);
                }
                FileStream fileStream = new FileStream(pZipPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                ZipOutputStream zipOutputStream = new ZipOutputStream((Stream)fileStream);
                zipOutputStream.SetLevel(9);
                foreach (string str1 in pFiles.Keys)
                {
                    List<string> stringList2 = pFiles[str1];
                    foreach (string str2 in stringList2)
                    {
                        if (File.Exists(str2))
                        {
                            FileAttributes attributes = File.GetAttributes(str2);
                            // The read-only flag is cleared on the source file itself, which also
                            // lets ResetRevuSettings delete it later, since File.Delete refuses
                            // read-only files.
                            if ((attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                            {
                                File.SetAttributes(str2, attributes ^ FileAttributes.ReadOnly);
                            }
                            // Each file is read through a ".tmp" copy. Files sharing a base name,
                            // such as "a.btx" and "a.bpx", map to the same "a.tmp", which is why
                            // an existing copy is unlocked and deleted first.
                            string path3 = Path.ChangeExtension(str2, ".tmp");
                            if (File.Exists(path3))
                            {
                                FileAttributes attributes1 = File.GetAttributes(path3);
                                if ((attributes1 & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                                    File.SetAttributes(path3, attributes1 ^ FileAttributes.ReadOnly);
                                File.Delete(path3);
                            }
                            File.Copy(str2, path3);
                            FileStream input = File.OpenRead(path3);
                            byte[] buffer = new byte[input.Length];
                            input.Read(buffer, 0, buffer.Length);
                            string entryName = Path.GetFileName(str2);
                            // Subfolder files get a folder prefix in the entry name, so
                            // "Templates\\x.pdf" keeps its place when the archive is extracted.
                            if (!string.IsNullOrEmpty(str1))
                                entryName = str1 + "\\" + entryName;
                            ZipEntry entry = new ZipEntry(entryName);
                            entry.DateTime = DateTime.Now;
                            input.Close();
                            zipOutputStream.PutNextEntry(entry);
                            zipOutputStream.Write(buffer, 0, buffer.Length);
                            File.Delete(path3);
                        }
                    }
                }
                zipOutputStream.Finish();
                zipOutputStream.Close();
                return true;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
            finally
            {
                AdminManager.log.End((string)null);
            }
            return false;
        }

        /// <summary>
        /// Sends the technical support inquiry to the regional support address.
        /// </summary>
        public void PopulateAndSendSupportEmail(
          AdminManager.SupportEmailInfo supportEmailInfo,
          string pZipPath,
          bool pIncludeSettings)
        {
            string pInquiry = Mirilix.Core.Localization.CoreLoc.Translated.StrTechnicalSupportInquirty;
            string supportEmail = Mirilix.Core.Localization.CoreLoc.Regional.SupportEmail;
            this.PopulateAndSendEmail(supportEmailInfo, pInquiry, supportEmail, pZipPath, pIncludeSettings);
        }

        /// <summary>
        /// Sends the licensing inquiry to the brand's licensing and registration address.
        /// </summary>
        public void PopulateAndSendLicensingAndRegistrationEmail(
          AdminManager.SupportEmailInfo supportEmailInfo,
          string pZipPath,
          bool pIncludeSettings)
        {
            string pInquiry = Mirilix.Core.Localization.CoreLoc.Translated.StrLicensingAndRegistrationSupportInquiry;
            string licensingAndRegistrationSupportEmail = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().LicensingAndRegistrationSupportEmail;
            this.PopulateAndSendEmail(supportEmailInfo, pInquiry, licensingAndRegistrationSupportEmail, pZipPath, pIncludeSettings);
        }

        /// <summary>
        /// Joins the OS version text with the CLR version.
        /// </summary>
        public static string GetOsVersion() => VersionUtil.OSVersionString + " - " + Environment.Version.ToString();

        /// <summary>
        /// Builds a plain-text body of product, version, optional serial number, OS, a blank
        /// contact section and a case number line, with lines separated by carriage returns. It
        /// then hands one address, the body and the attachments to EmailAttachment.Email. A
        /// settings backup is attached when requested, and pZipPath is added when it is not null.
        /// </summary>
        public void PopulateAndSendEmail(
          AdminManager.SupportEmailInfo supportEmailInfo,
          string pInquiry,
          string pAddress,
          string pZipPath,
          bool pIncludeSettings)
        {
            string osVersion = AdminManager.GetOsVersion();
            StringBuilder stringBuilder = new StringBuilder();
            stringBuilder.Append(Properties.Resources.StrProduct);
            stringBuilder.Append(Properties.Resources.StrColon + " ");
            stringBuilder.Append(supportEmailInfo.ProductName);
            stringBuilder.Append("\r");
            stringBuilder.Append(Properties.Resources.StrVersion);
            stringBuilder.Append(Properties.Resources.StrColon + " ");
            stringBuilder.Append(supportEmailInfo.VersionNumber);
            stringBuilder.Append("\r");
            if (!string.IsNullOrEmpty(supportEmailInfo.SerialNumber))
            {
                stringBuilder.Append(Properties.Resources.StrSerialNumber);
                stringBuilder.Append(" ");
                stringBuilder.Append(supportEmailInfo.SerialNumber);
                stringBuilder.Append("\r");
            }
            stringBuilder.Append(Properties.Resources.StrOperatingSystem);
            stringBuilder.Append(Properties.Resources.StrColon + " ");
            stringBuilder.Append(osVersion);
            stringBuilder.Append("\r\r");
            stringBuilder.Append(Properties.Resources.StrContactInformation);
            stringBuilder.Append(Properties.Resources.StrColon);
            stringBuilder.Append("\r\r\r\r");
            stringBuilder.Append(Mirilix.Core.Localization.CoreLoc.Translated.StrCaseNumberColon);
            stringBuilder.Append("\r\r");
            string str1 = stringBuilder.ToString();
            List<string> pAddresses = new List<string>();
            pAddresses.Add(pAddress);
            string path2 = SETTINGS_PREFIX_REVU;
            string versionBackupLocation = PreferenceCan.PREFERENCE_LOCATION_PATH;
            List<string> pAttachments = new List<string>();
            if (pIncludeSettings)
            {
                // The backup zip goes to PreferenceCan.PREFERENCE_LOCATION_PATH and is attached
                // even if BackupSettings returned false.
                string pZipPath1 = Path.Combine(versionBackupLocation, path2 + DateTime.Now.ToString(AdminManager.SETTINGS_DATE_FORMAT) + ".zip");
                Dictionary<string, List<string>> pFiles;
                this.BackupSettings(pZipPath1, out pFiles);
                pAttachments.Add(pZipPath1);
            }
            if (pZipPath != null)
                pAttachments.Add(pZipPath);
            EmailAttachment.Email(supportEmailInfo.pHandle, pAddresses, (List<string>)null, (List<string>)null, (string)null, str1, pAttachments, false);
        }

        /// <summary>
        /// Zips every *.log file in the log folder into Logs.zip in that folder and returns its
        /// path, or null when there is no log folder or an error occurs. Logs.zip does not match
        /// the *.log pattern, so the archive never includes itself.
        /// </summary>
        public string ZipLogFiles(bool pConversionServer)
        {
            try
            {
                string logFolder = UtilitiesFactory.Worker.LogFolder;
                if (!string.IsNullOrEmpty(logFolder))
                {
                    string[] filesSafe = BBDirectory.GetFilesSafe(logFolder, "*.log");
                    string path = Path.Combine(logFolder, "Logs.zip");
                    FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                    ZipOutputStream zs = new ZipOutputStream((Stream)fileStream);
                    try
                    {
                        zs.SetLevel(9);
                        foreach (string file in filesSafe)
                            this.AddFileToLogZip(file, zs);
                        if (pConversionServer)
                        {
                            try
                            {
                                // The conversion server files are looked up in the parent of the
                                // startup folder; each missing file is skipped by AddFileToLogZip,
                                // and any other error drops only this group.
                                string str = Path.GetDirectoryName(Application.StartupPath) + "\\Conversion Server\\";
                                this.AddFileToLogZip(str + "basicconfig.xml", zs);
                                this.AddFileToLogZip(str + "watchedDirectory.xml", zs);
                                this.AddFileToLogZip(str + "DbConnectionString.xml", zs);
                                this.AddFileToLogZip(str + "BBServiceAcad.exe.config", zs);
                                this.AddFileToLogZip(str + "BBServiceSolidWorks.exe.config", zs);
                                this.AddFileToLogZip(str + "BBServiceWord.exe.config", zs);
                                this.AddFileToLogZip(str + "BBServiceOutlook.exe.config", zs);
                                this.AddFileToLogZip(str + "BBServiceExcel.exe.config", zs);
                                this.AddFileToLogZip(str + "BBServicePowerPoint.exe.config", zs);
                            }
                            catch
                            {
                            }
                        }
                        zs.Finish();
                        return path;
                    }
                    finally
                    {
                        zs.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminSubManager.ZipLogFiles", (string)null, ex);
            }
            return (string)null;
        }

        /// <summary>
        /// Computed lazily from the brand year's brewery key on first read; setting an empty value
        /// makes the next read compute it again.
        /// </summary>
        public string TempPath
        {
            get
            {
                if (string.IsNullOrEmpty(this.m_sTempPath))
                    this.m_sTempPath = this.GetTempPath(UtilitiesFactory.Worker.GetBrand().ProductYear);
                return this.m_sTempPath;
            }
            set => this.m_sTempPath = value;
        }

        /// <summary>
        /// Copies the file to a ".tmp" sibling, reads that copy fully into memory, and stores it as
        /// a flat entry named after the original file. Missing files are skipped.
        /// </summary>
        private void AddFileToLogZip(string file, ZipOutputStream zs)
        {
            if (!File.Exists(file))
                return;
            string path = Path.ChangeExtension(file, ".tmp");
            File.Copy(file, path);
            FileStream fileStream = File.OpenRead(path);
            byte[] numArray = new byte[fileStream.Length];
            fileStream.Read(numArray, 0, numArray.Length);
            ZipEntry entry = new ZipEntry(Path.GetFileName(file));
            entry.DateTime = DateTime.Now;
            fileStream.Close();
            zs.PutNextEntry(entry);
            zs.Write(numArray, 0, numArray.Length);
            File.Delete(path);
        }

        /// <summary>
        /// Starts Revu.exe from GenericRegistryValues.RevuLaunchFolder. Returns false when the
        /// folder is unknown, when no process comes back, when the process has already exited, or
        /// when starting throws.
        /// </summary>
        public bool RelaunchRevu()
        {
            bool flag = true;
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                string revuLaunchFolder = Mirilix.Core.Utilities.GenericRegistryValues.RevuLaunchFolder;
                if (string.IsNullOrEmpty(revuLaunchFolder))
                {
                    AdminManager.log.Warn(MethodBase.GetCurrentMethod().Name, "Could not get revu path from registry.");
                    return false;
                }
                string str = Path.Combine(revuLaunchFolder, this.m_sExeName + ".exe");
                Process process = Process.Start(str);
                if (process == null || process.HasExited)
                {
                    AdminManager.log.Warn(MethodBase.GetCurrentMethod().Name, "Could not start the process using path: " + str);
                    flag = false;
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(MethodBase.GetCurrentMethod().Name, "Could not start the process.", ex);
                flag = false;
            }
            return flag;
        }

        /// <summary>
        /// Removes the SharePoint protocol handler and re-creates it for the newest remaining
        /// version, only when that version has two characters such as "21"; a four-character
        /// remaining version such as "2017", or none, leaves no handler.
        /// </summary>
        private void UninstallSharePointProtocolHandler()
        {
            AdminManager.log.Log(nameof(UninstallSharePointProtocolHandler));
            try
            {
                AdminManager.DeleteSharePointProtocolHandler();
                string str = AdminManager.LatestRemainingVersion();
                if (str == null || str.Length != 2)
                    return;
                string exePath = this.GetExePath(str);
                AdminManager.CreateSharePointProtocolHandler(exePath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(AdminManager), nameof(UninstallSharePointProtocolHandler), ex);
            }
        }

        /// <summary>
        /// These static fields call UtilitiesFactory.Worker.GetBrand() when the type initializes,
        /// so the factory must be usable before any static member of AdminManager is first touched.
        /// They always name this brand's year, not the dominant version.
        /// </summary>
        public static readonly string REG_KEY_MIRILIX = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
        private static readonly string REG_KEY_PLUGINS = "SOFTWARE\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins";
        private static readonly string REGSTEIN_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Regstein";
        private static readonly string BREWERY_REG_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Brewery\\V45";
        private static readonly string REG_KEY_MIRILIX_WOW_BASE = "SOFTWARE\\Wow6432Node\\Mirilix Software";
        private static readonly string REG_KEY_MIRILIX_WOW = "SOFTWARE\\Wow6432Node\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
        /// <summary>
        /// {0} takes a version string, such as a DominantRevuVersion or LatestRemainingVersion
        /// result, to reach that version's brewery key.
        /// </summary>
        private static readonly string BREWERY_REG_KEY_FMT = "Software\\Mirilix Software\\{0}\\Brewery\\V45";
        private static readonly string REG_RUN_KEY = "SOFTWARE\\Microsoft\\Windows\\CurrentVersion\\Run";
        private static readonly string REG_KEY_USER_PDF = "Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf";
        public static readonly string DEBUG_REVU_FOLDER = "Source\\Mirilix Software.NET\\Applications\\Mirilix Revu\\bin\\Debug";
        private static readonly string FILE_USERS_TO_SET_DEFAULT_VIEWER = "Mirilix Software\\Mirilix Revu\\{0}\\Revu\\DefaultViewerSetUsers.xml";

        private static readonly string REG_KEY_NO_INSTALL_PRINTER = "NoInstallPrinter";
        private static readonly string REG_KEY_OPEN_SHARE_POINT_IN_REVU = "OpenSPInRevu";
        /// <summary>
        /// Appended to a product subkey by IsOfficeInstalled; the two constants below hold the same
        /// bounds, 12 and 16, that GetInstalledOfficeVersion writes as literals.
        /// </summary>
        private const string officeRegKeyOnInstall = "\\InstallRoot";
        private const int minOfficeVersion = 12;
        private const int maxOfficeVersion = 16;

        private string m_sTempPath;
        private static Mirilix.Core.Logger.ILogger logger = (Mirilix.Core.Logger.ILogger)null;
        public static bool QuantityLinkDisable = false;
        private const string ACTIVE_REVU_VERSION = "ActiveRevuVersion";
        private const string BB_INSTALL_USER_KEY = "BbInstallUser";
        private const string BB_PRINT_MONITOR_KEY = "BbPrintMonitor";
        private const string BB_PRINT_MON_EXE = "BBPrint.exe";
        private const string INSTALL_FOLDER = "InstallFolder";
        private const string PROXY_REQUIRED = "ProxyRequired";
        public const string LOG_PBADMIN = "PbMngr5.log";
        /// <summary>
        /// -1 marks "not read yet" for the Edition property, and it stays -1 after a failed read.
        /// </summary>
        private static int m_iEdition = -1;
        /// <summary>
        /// Last value seen or written by AutoCheckOutEnabled, returned when the registry read
        /// fails.
        /// </summary>
        private static bool _AutoCheckOutEnabled = false;
        private const string REG_SHELL = "shell";
        private const string REG_OPEN = "Open";
        /// <summary>
        /// Written as the Progid when a UserChoice is restored, and the same literal
        /// IsRevuDefaultPDFUserChoice compares against.
        /// </summary>
        private const string REVU_SHELL_KEY = "RedlinePDFfile";
        private const string REG_DEFAULT_ICON = "DefaultIcon";
        private const string KEY_USER_LIST = "UserList";
        private const string KEY_USER = "User";
        private const string REG_USER_CHOICE = "UserChoice";
        private const string REG_PROGID = "Progid";
        private const string REG_HASH = "Hash";
        private const string REG_HASH_CACHE = "UserChoiceHashCache";
        private const string REG_SHELL_NEW = "ShellNew";
        private const string REG_PERSISTENT_HANDLER = "PersistentHandler";
        private const string PERSISTENT_HANDLER_GUID = "{5e941d80-bf96-11cd-b579-08002b30bfeb}";
        private const string REG_COMMAND = "command";
        public const string SETTINGS_PREFIX_REVU = "Revu Settings Backup ";
        public const string SETTINGS_DATE_FORMAT = "yyyy-MM-dd-HHmmss";
        public const string PRODUCT_NAME_SHORT = "Mirilix Revu";
        public const string COMPANY_NAME_SHORT = "Mirilix";
        private const string REG_KEY_MIRILIX_BASE = "Software\\Mirilix Software";
        /// <summary>
        /// Passed as a raw number to SHChangeNotify in AdminUserClearUserChoice.
        /// </summary>
        private const int SHCNE_ASSOCCHANGED = 134217728;
        private const int SHCNF_IDLIST = 0;
        private const string START_MENU_SUFFIX = "Microsoft\\Windows\\Start Menu\\Programs\\Mirilix Software";
        private const string HIDE_ADMIN_PATH_SUFFIX = "Mirilix Software\\Cached Shortcuts";
        private const string BB_ADMIN = "Mirilix Administrator.lnk";
        private const string EXTREME_FOLDER = "eXtreme";

        private const string PREV_HANDLER_GUID_CLSID_LEGACY = "{FBA8071A-5B54-4676-9A03-12691D52AC12}";

        /// <summary>
        /// Doubled braces are literal braces in string.Format, so {0} fills the end of the last
        /// group and the result keeps its outer braces.
        /// </summary>
        private const string PREV_HANDLER_GUID_CLSID_FMT = "{{117045B3-1040-416E-82BD-EC7474DD{0}}}";
        private const string SHAREPOINT_LAUNCHER_APPID_FMT = "{{8A1F385F-E164-4CD9-B201-CACEF46A{0}}}";
        private const string HKLM_APPID = "SOFTWARE\\Classes\\AppID";
        private const string HKLM_APPID_WOW = "SOFTWARE\\Classes\\Wow6432Node\\AppID";
        private const string REVULAUNCHER_KEY = "RevuLauncher.DLL";
        private const string REVULAUNCHER_APPID_VALUE_NAME = "AppID";

        public const int ABBYY_LICENSE_VERSION = 12;
        public const string ABBYY_LICENSE_FILENAME = "LICENSE-SERIAL-PLACEHOLDER.ABBYY.LocalLicense";
        /// <summary>
        /// The literal 12 matches ABBYY_LICENSE_VERSION. Static initializers run in textual order,
        /// so this field has to stay above the one that appends it.
        /// </summary>
        public static readonly string ABBYY_LICENSE_RELATIVE_DIR = "ABBYY\\SDK\\" + 12.ToString() + "\\Licenses";
        public static readonly string ABBYY_BB_COMMON_FILES_RELATIVE_DIR = "Mirilix Software\\Mirilix Revu\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\" + AdminManager.ABBYY_LICENSE_RELATIVE_DIR;
        /// <summary>
        /// Cache behind DominantRevuVersion; Save overwrites it directly when a version switch is
        /// applied.
        /// </summary>
        private static string sDominantRevuVersion = (string)null;
        /// <summary>
        /// Cache behind RevuVersions, rebuilt by GetRevuVersionsFromRegistry whenever it is null or
        /// empty.
        /// </summary>
        private static List<string> sRevuVersions = (List<string>)null;
        private bool _isInstalling;
        /// <summary>
        /// Set by SetRevuVersion and compared against the cached dominant version in Save to decide
        /// whether a switch happens.
        /// </summary>
        public string PendingDominantRevuVersion;
        public bool PreserveUserChoice;
        /// <summary>
        /// True from the start of ProcessUninstall; checked by CheckAndUpdate, Load and Save before
        /// touching the Run entries.
        /// </summary>
        public bool inUninstalling;
        /// <summary>
        /// Signature of the per-product check built inside IsOfficeInstalled: version key plus
        /// product subkey name, giving whether an InstallRoot exists.
        /// </summary>
        private delegate bool DelegateCheckOfficeKey(RegistryKey officeVerKey, string officeProductKey);

        /// <summary>
        /// Carries the details that PopulateAndSendEmail writes into the message body, plus the
        /// window handle passed to EmailAttachment.Email.
        /// </summary>
        public class SupportEmailInfo
        {
            public IntPtr pHandle { get; set; }

            public string ProductName { get; set; }

            public string VersionNumber { get; set; }

            public string SerialNumber { get; set; }

            public string RevuYear { get; set; }
        }
    }
}
