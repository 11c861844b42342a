using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Redline;
using Mirilix.Core.Localization;

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// The administrator's Revu side: the default PDF viewer and its file associations, the Start menu shortcuts of
    /// side-by-side versions, the Revu settings backup and restore, and the /setup install that PbMngr5 runs.
    /// </summary>
    public partial class AdminManager
    {
        public bool IsRevuChecked { get; set; }

        // Until Load reads it, the 64-bit viewer is the one made default.
        public bool IsRevu64Bit { get; set; } = true;

        public bool ForceClearUserChoice
        {
            set => this.m_bForceClearUserChoice = value;
        }

        /// <summary>
        /// The rights-management client settings (tenant, client id, app name and version), made on first use.
        /// </summary>
        public ManageMipConfig ManageMipConfig
        {
            get { return m_oManageMipConfig ?? (m_oManageMipConfig = new ManageMipConfig(this)); }
        }
        private ManageMipConfig m_oManageMipConfig;

        private void InstallMediaFeaturePackIfMissing()
        {
            if (GenericRegistryValues.IsWindowsMediaInstalled())
                return;
            string pCmdArg = "/c dism /online /Get-Capabilities";
            string cmdAndReturnOutput = this.CallCmdAndReturnOutput(pCmdArg, 30);
            Match match = new Regex("Capability\\sIdentity\\s:\\sMedia.MediaFeaturePack~~~~0.0.1.0\\r?\\nState\\s:\\s(\\w*.\\s?\\w*.)\\r?\\n").Match(cmdAndReturnOutput);
            if (match.Value.IsNullOrEmpty())
            {
                AdminManager.log.Debug("AdminManager.InstallMediaFeaturePackIfMissing", "Installer was unable to turn on Media Feature Pack.  Certain features may be disabled initially.  Please contactyour IT department for further assistance if you encounter a message in Revu asking for Media Feature Pack to be installed.");
            }
            else
            {
                if (match.Groups[1].Value == "Installed")
                    return;
                pCmdArg = "/c dism /online /Add-Capability /capabilityname:Media.MediaFeaturePack~~~~0.0.1.0 /NoRestart";
                if (this.CallCmdAndReturnOutput(pCmdArg, 300).Contains("The operation completed successfully."))
                    return;
                AdminManager.log.Debug("AdminManager.InstallMediaFeaturePackIfMissing", "Windows DISM utility was unable to turn on Media Feature Pack");
            }
        }

        private string CallCmdAndReturnOutput(string pCmdArg, int pTimeout)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.UseShellExecute = false;
            processStartInfo.ErrorDialog = false;
            processStartInfo.FileName = "cmd.exe";
            processStartInfo.Arguments = pCmdArg;
            processStartInfo.CreateNoWindow = true;
            processStartInfo.RedirectStandardOutput = true;
            Process process = new Process();
            process.StartInfo = processStartInfo;
            process.Start();
            StreamReader standardOutput = process.StandardOutput;
            string end = standardOutput.ReadToEnd();
            int timeoutMs = pTimeout * 1000;
            process.WaitForExit(timeoutMs);
            return end;
        }


        public void ProcessInstall(
          int pInstFlags,
          bool pRevuDefault,
          bool pRevu64,
          string pDefaultPageSize,
          string pNetConfigPath,
          string pRevuPreferencesPath,
          bool pDisableAnalytics,
          bool pDesktopRevuShortcut,
          bool pDesktopStaplerShortcut,
          string pYear,
          int pQLinkDisable,
          bool pInstallMFP)
        {
            try
            {
                this.Silent = true;
                AdminManager.log.Begin("AdminManager.ProcessInstall");
                AdminManager.log.Log("Installing as " + Environment.UserName);
                GenericRegistryValues.SetDebugLoggingFlag(true);
                AdminManager.DisableAnalyticsForSystem(pDisableAnalytics);
                // The year being installed becomes dominant when the caller asks for it as the
                // default viewer, or when at most one version is installed.
                if (pRevuDefault || AdminManager.RevuVersions.Count <= 1)
                    this.PendingDominantRevuVersion = pYear;
                // This call reads and deletes the one-shot Upgrade_Flag2 marker. The returned
                // value is not used here, but the marker is still consumed.
                this.GetUpgradeFlag();
                try
                {
                    RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(AdminConst.REG_KEY_PLUGINS);
                    if (registryKey != null)
                    {
                        registryKey.SetValue("InstFlags", (object)pInstFlags);
                        registryKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err((string)null, (string)null, ex);
                }
                try
                {
                    RegistryKey registryKey = Registry.LocalMachine.CreateSubKey(AdminConst.OFFICE_PLUGINS_REG_KEY);
                    if (registryKey != null)
                    {
                        string name = "DisableQLink";
                        // A value of -1 removes DisableQLink. DeleteValue without the
                        // throwOnMissing flag throws when the value is absent, and that exception
                        // is caught and logged below.
                        if (pQLinkDisable == -1)
                        {
                            registryKey.DeleteValue(name);
                        }
                        else
                        {
                            if (pQLinkDisable == 1)
                                registryKey.SetValue(name, (object)"1");
                            else
                                int.TryParse((string)registryKey.GetValue(name, (object)pQLinkDisable.ToString()), out pQLinkDisable);
                        }
                        registryKey.Close();
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err((string)null, (string)null, ex);
                }
                if (pQLinkDisable > 0)
                    AdminManager.QuantityLinkDisable = 1;
                // Order matters here. Revu options set IsRevuChecked before Save applies the
                // pending dominant version and the viewer state. The per-user pass then runs with
                // the new settings.
                this.ProcessInstallRevuOptions(pRevuDefault, pRevu64, pRevuPreferencesPath);
                this.Save();
                this.ProcessInstallUser(pNetConfigPath, pYear);
                RootCertificates.Install();
                this.RemoveRunKeys(true);
                AdminManager.SetupInstallABBYYLicenses();
                this.InstallSharePointProtocolHandler();
                this.CreateDesktopShortcuts(pDesktopRevuShortcut, pDesktopStaplerShortcut);
                this.ModifyRevuIconIndices();
                if (!pInstallMFP)
                    return;
                this.InstallMediaFeaturePackIfMissing();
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


        public void ProcessInstallRevuOptions(bool pRevuDefault, bool pRevu64, string pPrefsPath)
        {
            try
            {
                this.IsRevuChecked = pRevuDefault;
                this.IsRevu64Bit = pRevu64;
                if (!string.IsNullOrEmpty(pPrefsPath))
                    this.DeployRevuPrefs(pPrefsPath);
                this.RevuDefaultPDFViewer = this.IsRevuChecked;
                if (!pRevuDefault)
                    this.SetViewerFileAssociations((string)null, (string)null);
                this.MoveOldShortcuts(true, false);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.ProcessInstallRevuOptions", (string)null, ex);
            }
        }

        public bool RevuDefaultPDFViewer
        {
            get
            {
                bool pOtherViewerEnabled;
                // Revu counts as the default only when the class root points .pdf at its ProgID,
                // and the user's choice either names Revu or names no other viewer.
                return AdminManager.IsRevuDefaultPDFViewer() && (AdminManager.IsRevuDefaultPDFUserChoice((string)null, out pOtherViewerEnabled) || !pOtherViewerEnabled);
            }
            set
            {
                bool revuDefaultPdfViewer = AdminManager.IsRevuDefaultPDFViewer();
                // There is nothing to undo when Revu is not the default and the request is to
                // clear it.
                if (!revuDefaultPdfViewer && !value)
                    return;
                // suppressErrorDialog is set in silent mode, or when the request
                // matches the current state.
                bool suppressErrorDialog = this.Silent || revuDefaultPdfViewer == value;
                try
                {
                    RegistryKey registryKey1 = (RegistryKey)null;
                    RegistryKey registryKey2 = (RegistryKey)null;
                    RegistryKey registryKey3 = (RegistryKey)null;
                    RegistryKey registryKey5 = (RegistryKey)null;
                    RegistryKey registryKey6 = (RegistryKey)null;
                    RegistryKey registryKey7 = (RegistryKey)null;
                    RegistryKey registryKey8 = (RegistryKey)null;
                    string empty1 = string.Empty;
                    string pDocIconPath;
                    string sViewerExePath = this.GetViewerExePath(empty1, out pDocIconPath);
                    string path = string.Format(AdminManager.SHORTCUTS_SUFFIX_FMT, (object)AdminManager.DominantRevuVersion);
                    string str5 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), path, "RevuFDF.ico,0");
                    // When the viewer executable is missing, no association is touched, so a
                    // broken install cannot be registered as the default.
                    if (!File.Exists(sViewerExePath))
                        return;
                    string str6 = (string)null;
                    string str7 = AdminManager.DominantRevuVersion;
                    // Version "2016" uses a fixed preview handler CLSID. Later versions build it
                    // from the year. For example, "17" gives a GUID ending in "DD2017}".
                    if (str7 == "2016")
                        str6 = AdminManager.PREV_HANDLER_GUID_CLSID_2016;
                    else
                        str6 = string.Format("{{117045B3-1040-416E-82BD-EC7474DD{0}}}", (object)AdminManager.DominantRevuYear);
                    RegistryKey registryKey9 = Registry.ClassesRoot.CreateSubKey(".pdf");
                    RegistryKey registryKey10 = Registry.ClassesRoot.CreateSubKey(".fdf");
                    bool associationChanged = false;
                    if (value)
                    {
                        bool pOtherViewerEnabled;
                        // The user choice is cleared when forced, or when the user choice is not
                        // being preserved and does not already name Revu. Either way, a shell
                        // refresh is then needed.
                        if (this.m_bForceClearUserChoice || !this.PreserveUserChoice && !AdminManager.IsRevuDefaultPDFUserChoice((string)null, out pOtherViewerEnabled))
                        {
                            this.ClearOrRestorePDFUserChoice(true, this.m_bForceClearUserChoice, this.Silent);
                            associationChanged = true;
                        }
                        else
                            associationChanged = !revuDefaultPdfViewer;
                        registryKey9.SetValue("Content Type", (object)"application/pdf");
                        RegistryKey registryKey11 = registryKey9.CreateSubKey(AdminManager.REVU_SHELL_KEY);
                        RegistryKey registryKey12 = registryKey11.CreateSubKey("ShellNew");
                        // The previous .pdf ProgID is saved as OldDefault only on the first switch
                        // to Revu. Otherwise a repeated call would record Revu's own ProgID as the
                        // one to restore.
                        if (!revuDefaultPdfViewer)
                        {
                            string str8 = (string)registryKey9.GetValue((string)null, (object)"");
                            if (str8 != "")
                                registryKey11.SetValue("OldDefault", (object)str8);
                        }
                        registryKey12.Close();
                        registryKey11.Close();
                        registryKey9.SetValue((string)null, (object)AdminManager.REVU_SHELL_KEY);
                        registryKey9.Close();
                        registryKey9 = Registry.ClassesRoot.CreateSubKey(AdminManager.REVU_SHELL_KEY);
                        registryKey9.SetValue((string)null, (object)"PDF Document");
                        registryKey9.SetValue("EditFlags", (object)new byte[4]
                        {
              (byte) 0,
              (byte) 0,
              (byte) 1,
              (byte) 0
                        }, RegistryValueKind.Binary);
                        registryKey1 = registryKey9.CreateSubKey("DefaultIcon");
                        registryKey1.SetValue((string)null, (object)pDocIconPath);
                        registryKey1.Close();
                        registryKey1 = registryKey9.CreateSubKey("shell");
                        registryKey1.SetValue((string)null, (object)"Open");
                        // Open passes the file and any extra arguments. Print uses /p, and PrintTo
                        // uses /pt with the printer, driver and port placeholders.
                        string str9 = "\"" + sViewerExePath + "\" \"%1\" %*";
                        registryKey2 = registryKey1.CreateSubKey("Open");
                        registryKey3 = registryKey2.CreateSubKey("Command");
                        registryKey3.SetValue((string)null, (object)str9);
                        registryKey3.Close();
                        registryKey2.Close();
                        string str10 = "\"" + sViewerExePath + "\" /p \"%1\"";
                        registryKey2 = registryKey1.CreateSubKey("Print");
                        registryKey3 = registryKey2.CreateSubKey("Command");
                        registryKey3.SetValue((string)null, (object)str10);
                        registryKey3.Close();
                        registryKey2.Close();
                        string str11 = "\"" + sViewerExePath + "\" /pt \"%1\" \"%2\" \"%3\" \"%4\"";
                        registryKey2 = registryKey1.CreateSubKey("PrintTo");
                        registryKey3 = registryKey2.CreateSubKey("Command");
                        registryKey3.SetValue((string)null, (object)str11);
                        registryKey3.Close();
                        registryKey2.Close();
                        registryKey1.Close();
                        registryKey1 = registryKey9.CreateSubKey("shellex");
                        registryKey2 = registryKey1.CreateSubKey("{8895B1C6-B41F-4C1C-A562-0D564250836F}");
                        registryKey2.SetValue((string)null, (object)str6);
                        registryKey2.Close();
                        registryKey1.Close();
                        registryKey9.Close();
                        string str12 = AdminManager.REG_KEY_APPLICATIONS_REVU;
                        registryKey9 = Registry.ClassesRoot.CreateSubKey(str12);
                        registryKey1 = registryKey9.CreateSubKey("shell");
                        registryKey2 = registryKey1.CreateSubKey("Open");
                        registryKey3 = registryKey2.CreateSubKey("Command");
                        registryKey3.SetValue((string)null, (object)str9);
                        registryKey3.Close();
                        registryKey2.Close();
                        registryKey1.Close();
                        registryKey9.Close();
                        try
                        {
                            string str13 = "Mirilix Revu Previewer";
                            registryKey9 = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\PreviewHandlers", true);
                            if (registryKey9 != null)
                            {
                                registryKey9.SetValue(str6, (object)str13);
                                registryKey9.Close();
                            }
                            // A 64-bit process also writes the value through the native registry
                            // API. The managed write above covers the normal view. The length is
                            // passed in bytes at two per UTF-16 character.
                            if (IntPtr.Size == 8)
                            {
                                IntPtr phkResult;
                                AdvApi32.SAREnum samDesired = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE;
                                int openResult = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\PreviewHandlers", 0U, samDesired, out phkResult);
                                if (openResult == 0 && phkResult != IntPtr.Zero)
                                {
                                    int lpData1 = AdvApi32.RegSetValueEx(phkResult, str6, 0, 1U, str13, str13.Length * 2);
                                    AdvApi32.RegCloseKey(phkResult);
                                }
                            }
                        }
                        catch
                        {
                        }
                        this.AddRemoveCapabilitiesKeys(false);
                        try
                        {
                            registryKey9 = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf", true);
                            if (registryKey9 != null)
                            {
                                string str14 = registryKey9.GetValue("Progid", (object)"") as string;
                                if (!string.IsNullOrEmpty(str14))
                                {
                                    // The Explorer FileExts ProgID is redirected only when one is
                                    // present, and the old one is saved once, on the first switch.
                                    if (!revuDefaultPdfViewer)
                                        registryKey9.SetValue("OldDefault", (object)str14);
                                    registryKey9.SetValue("Progid", (object)AdminManager.REVU_SHELL_KEY);
                                }
                                registryKey9.Close();
                            }
                        }
                        catch
                        {
                        }
                        // suppressErrorDialog is passed as the silent flag to the launcher fixup.
                        this.FixupRevuLauncherReg(suppressErrorDialog);
                        registryKey10.SetValue("Content Type", (object)"application/vnd.fdf");
                        RegistryKey registryKey13 = registryKey10.CreateSubKey(AdminManager.REVU_SHELL_FDF_KEY);
                        RegistryKey registryKey14 = registryKey13.CreateSubKey("ShellNew");
                        if (!revuDefaultPdfViewer)
                        {
                            string str15 = (string)registryKey10.GetValue((string)null, (object)"");
                            if (str15 != "")
                                registryKey13.SetValue("OldDefault", (object)str15);
                        }
                        registryKey14.Close();
                        registryKey13.Close();
                        registryKey10.SetValue((string)null, (object)AdminManager.REVU_SHELL_FDF_KEY);
                        registryKey10.Close();
                        registryKey10 = Registry.ClassesRoot.CreateSubKey(AdminManager.REVU_SHELL_FDF_KEY);
                        registryKey10.SetValue((string)null, (object)"FDF Document");
                        registryKey8 = registryKey10.CreateSubKey("DefaultIcon");
                        registryKey8.SetValue((string)null, (object)str5);
                        registryKey8.Close();
                        registryKey7 = registryKey10.CreateSubKey("shell");
                        registryKey7.SetValue((string)null, (object)"Open");
                        string str16 = "\"" + sViewerExePath + "\" \"%1\"";
                        registryKey6 = registryKey7.CreateSubKey("Open");
                        registryKey5 = registryKey6.CreateSubKey("Command");
                        registryKey5.SetValue((string)null, (object)str16);
                        registryKey5.Close();
                        registryKey6.Close();
                        registryKey7.Close();
                        registryKey10.Close();
                        // Custom extensions and URL protocols are re-pointed to the same viewer
                        // exe that was used for .pdf.
                        this.SetViewerFileAssociations(sViewerExePath, pDocIconPath);
                    }
                    else
                    {
                        associationChanged = revuDefaultPdfViewer;
                        RegistryKey registryKey15 = registryKey9.CreateSubKey(AdminManager.REVU_SHELL_KEY);
                        // When turning Revu off, the saved OldDefault is restored as the .pdf
                        // default, which may be empty, and then Revu's ProgID trees are removed.
                        string str = (string)(registryKey15.GetValue("OldDefault", (object)"") ?? (object)"");
                        registryKey15.Close();
                        registryKey9.SetValue((string)null, (object)str);
                        registryKey9.DeleteSubKeyTree(AdminManager.REVU_SHELL_KEY);
                        registryKey9.Close();
                        registryKey9 = Registry.ClassesRoot;
                        // This deletes the ProgID tree at the class root. DeleteSubKeyTree throws
                        // when the key is absent, and the outer catch logs that.
                        registryKey9.DeleteSubKeyTree(AdminManager.REVU_SHELL_KEY);
                        try
                        {
                            registryKey9 = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\PreviewHandlers", true);
                            if (registryKey9 != null)
                            {
                                registryKey9.DeleteValue(str6);
                                registryKey9.Close();
                            }
                        }
                        catch
                        {
                        }
                        this.UnFixRevuLauncherReg();
                        if (IntPtr.Size == 8)
                        {
                            IntPtr phkResult;
                            AdvApi32.SAREnum samDesired = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE;
                            int openResult = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, "Software\\Microsoft\\Windows\\CurrentVersion\\PreviewHandlers", 0U, samDesired, out phkResult);
                            if (openResult == 0 && phkResult != IntPtr.Zero)
                            {
                                int deleteResult = AdvApi32.RegDeleteValue(phkResult, str6);
                                AdvApi32.RegCloseKey(phkResult);
                            }
                        }
                        // When the user choice is preserved, for example while another installed
                        // version takes over, the per-user choices are left untouched.
                        if (!this.PreserveUserChoice)
                            this.ClearOrRestorePDFUserChoice(false, false, true);
                        try
                        {
                            registryKey9 = Registry.CurrentUser.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\Explorer\\FileExts\\.pdf", true);
                            if (registryKey9 != null)
                            {
                                string str17 = registryKey9.GetValue("Progid", (object)"") as string;
                                if (!string.IsNullOrEmpty(str17))
                                {
                                    // The FileExts ProgID is restored from the OldDefault value
                                    // saved when Revu took over, or set to empty when there is
                                    // none.
                                    str = (string)registryKey9.GetValue("OldDefault", (object)"");
                                    registryKey9.SetValue("Progid", (object)str);
                                }
                                registryKey9.Close();
                            }
                        }
                        catch
                        {
                        }
                        RegistryKey registryKey16 = registryKey10.CreateSubKey(AdminManager.REVU_SHELL_FDF_KEY);
                        string str18 = (string)registryKey16.GetValue("OldDefault", (object)"");
                        registryKey16.Close();
                        registryKey10.SetValue((string)null, (object)str18);
                        registryKey10.DeleteSubKeyTree(AdminManager.REVU_SHELL_FDF_KEY);
                        registryKey10.Close();
                        registryKey10 = Registry.ClassesRoot;
                        registryKey10.DeleteSubKeyTree(AdminManager.REVU_SHELL_FDF_KEY);
                    }
                    // Explorer is told about the association change only when something was
                    // actually switched.
                    if (!associationChanged)
                        return;
                    // 134217728 is SHCNE_ASSOCCHANGED.
                    Mirilix.Core.Utilities.Interop.Shell32.SHChangeNotify(134217728U, 0U, IntPtr.Zero, IntPtr.Zero);
                }
                catch (Exception ex)
                {
                    if (!suppressErrorDialog)
                        MessageBox.Show((IWin32Window)this.ParentForm, Properties.Resources.MsgErrorSettingDefaultViewer + "\r\n" + ex.Message, UtilitiesFactory.Worker.GetBrand().SubProductAdmin, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    AdminManager.log.Err("AdminManager.RevuDefaultPDFViewer", (string)null, ex);
                }
            }
        }

        private void FixupRevuLauncherReg(bool bSilent)
        {
            RegistryKey registryKey1 = (RegistryKey)null;
            RegistryKey registryKey2 = (RegistryKey)null;
            try
            {
                string str = (string)null;
                string dominantRevuVersion = AdminManager.DominantRevuVersion;
                // The launcher AppID follows the same rule as the preview handler: a fixed value
                // for "2016", and a year-based suffix for other versions.
                if (dominantRevuVersion == "2016")
                    str = AdminManager.SHAREPOINT_LAUNCHER_APPID_2016;
                else
                    str = string.Format("{{8A1F385F-E164-4CD9-B201-CACEF46A{0}}}", (object)AdminManager.DominantRevuYear);
                registryKey1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\AppID", true);
                if (registryKey1 != null)
                {
                    registryKey2 = registryKey1.CreateSubKey("RevuLauncher.DLL", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    registryKey2?.SetValue("AppID", (object)str);
                    registryKey2?.Close();
                    registryKey2 = (RegistryKey)null;
                }
                // On x64, the AppID is also written under the WOW6432Node view, so that 32-bit COM
                // lookups resolve the launcher.
                if (Win32Util.IsX64)
                {
                    registryKey1?.Close();
                    registryKey1 = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Wow6432Node\\AppID", true);
                    if (registryKey1 != null)
                    {
                        registryKey2 = registryKey1.CreateSubKey("RevuLauncher.DLL", RegistryKeyPermissionCheck.ReadWriteSubTree);
                        registryKey2.SetValue("AppID", (object)str);
                        registryKey2.Close();
                        registryKey2 = (RegistryKey)null;
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.FixupRevuLauncherReg", (string)null, ex);
            }
            finally
            {
                registryKey1?.Close();
                registryKey2?.Close();
            }
        }

        private void UnFixRevuLauncherReg()
        {
            AdminManager.delegateUnFixRevuLauncherReg deUfrLaunchRegKey = (AdminManager.delegateUnFixRevuLauncherReg)(regKey =>
            {
                RegistryKey registryKey = (RegistryKey)null;
                try
                {
                    registryKey = Registry.LocalMachine.OpenSubKey(regKey, true);
                    if (registryKey != null)
                        registryKey.DeleteSubKey("RevuLauncher.DLL");
                }
                catch (Exception ex)
                {
                }
                finally
                {
                    registryKey?.Close();
                }
            });
            deUfrLaunchRegKey("SOFTWARE\\Classes\\AppID");
            if (!Win32Util.IsX64)
                return;
            deUfrLaunchRegKey("SOFTWARE\\Classes\\Wow6432Node\\AppID");
        }

        private void ClearOrRestorePDFUserChoice(
          bool pRestore,
          bool pForceAllUsers = false,
          bool pSilent = true)
        {
            try
            {
                // Version 6.2 or later is treated as the newer Windows. There, the user choice is
                // not deleted directly. Instead, the Default Programs page may be opened.
                bool isWin10 = Environment.OSVersion.Version >= new Version(6, 2);
                bool anyHiveChanged = false;
                // The Default Programs page is shown at most once. The flag is passed by reference
                // so that the helper can turn it off after the first user.
                bool pShowWindowsTenDefaults = isWin10 && !pSilent;
                try
                {
                    // Every loaded hive under HKEY_USERS is visited, so the choice is cleared for
                    // each signed-in or loaded profile, not just the caller.
                    foreach (string subKeyName in Registry.Users.GetSubKeyNames())
                    {
                        if (this.ClearUserChoiceHelper(subKeyName, isWin10, pRestore, pForceAllUsers, ref pShowWindowsTenDefaults))
                            anyHiveChanged = true;
                    }
                    if (pForceAllUsers)
                    {
                        #region Modern clear user choice
                        // The profile root is found two levels above the desktop folder. Every
                        // sibling profile folder except the current user's is listed, so that each
                        // of them resets its choice at its next sign-in.
                        string withDirectorySeparator = Path.GetDirectoryName(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
                        string fileName = Path.GetFileName(withDirectorySeparator);
                        string directoryName = Path.GetDirectoryName(withDirectorySeparator);
                        string[] directories = Directory.GetDirectories(directoryName);
                        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(AdminManager.FILE_USERS_TO_SET_DEFAULT_VIEWER, (object)UtilitiesFactory.Worker.GetBrand().ProductYear));
                        if (File.Exists(path))
                            File.Delete(path);
                        using (Stream output = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.Read))
                        {
                            XmlWriterSettings settings = new XmlWriterSettings();
                            settings.Encoding = Encoding.UTF8;
                            using (XmlWriter xmlWriter = XmlWriter.Create(output, settings))
                            {
                                xmlWriter.WriteStartDocument();
                                xmlWriter.WriteStartElement("UserList");
                                foreach (string str in directories)
                                {
                                    string fileName2 = Path.GetFileName(str);
                                    if (!(fileName2 == fileName))
                                        xmlWriter.WriteElementString("User", fileName2);
                                }
                                xmlWriter.WriteEndElement();
                                xmlWriter.Flush();
                            }
                        }
                        #endregion Modern clear user choice
                    }
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err("AdminManager.ClearOrRestorePDFUserChoice", (string)null, ex);
                }
                // The current-user fallback runs only when no loaded hive reported a change.
                if (anyHiveChanged)
                    return;
                this.ClearUserChoiceHelper("", isWin10, pRestore, pForceAllUsers, ref pShowWindowsTenDefaults);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.ClearOrRestorePDFUserChoice", (string)null, ex);
            }
        }


        private string GetExePath(string revuVersion)
        {
            string specificInstallFolderPath = this.GetSpecificInstallFolderPath(revuVersion);
            return !string.IsNullOrEmpty(specificInstallFolderPath) ? Path.Combine(specificInstallFolderPath, "Revu", this.m_sExeName + ".exe") : string.Empty;
        }


        private string GetViewerExePath(string pInstallFolder, out string pDocIconPath)
        {
            if (string.IsNullOrEmpty(pInstallFolder))
            {
                pInstallFolder = this.GetInstallFolderPath();
                // The default folder is the install folder plus "Revu", which matches the
                // Revu\Revu.exe layout used elsewhere.
                pInstallFolder = Path.Combine(pInstallFolder, this.m_sExeName);
            }
            string str = Path.Combine(pInstallFolder, this.m_sExeName + ".exe");
            // The 32-bit exe is chosen only when 64-bit is not wanted and that exe exists.
            // Otherwise Revu.exe is used.
            if (!this.IsRevu64Bit && File.Exists(Path.Combine(pInstallFolder, this.m_sExe32Name + ".exe")))
                str = Path.Combine(pInstallFolder, this.m_sExe32Name + ".exe");
            // The document icon path carries the ",0" resource index that DefaultIcon values
            // expect.
            pDocIconPath = Path.Combine(pInstallFolder, "Blue\\RevuDoc.ico,0");
            return str;
        }

        private void SetViewerFileAssociations(string pExePath, string pIcoPath)
        {
            // A null exe path means the viewer exe and its icon are resolved here. The icon is
            // needed by the protocol entries below.
            if (string.IsNullOrEmpty(pExePath))
                pExePath = this.GetViewerExePath((string)null, out pIcoPath);
            string path = string.Format(AdminManager.SHORTCUTS_SUFFIX_FMT, (object)UtilitiesFactory.Worker.GetBrand().ProductYear);
            string str = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), path);
            this.RepairFileAssociation(".bax", Properties.Resources.StrBaxTitle, Path.Combine(str, "RevuExport.ico,0"), pExePath);
            this.RepairFileAssociation(".bex", Properties.Resources.StrBexTitle, Path.Combine(str, "Set.ico,0"), pExePath);
            this.RepairFileAssociation(".bfx", Properties.Resources.StrBfxTitle, Path.Combine(str, "RevuPackage.ico,0"), pExePath);
            this.RepairFileAssociation(".bhx", Properties.Resources.StrBhxTitle, Path.Combine(str, "RevuHatchPatternSet.ico,0"), pExePath);
            this.RepairFileAssociation(".blx", Properties.Resources.StrBlxTitle, Path.Combine(str, "RevuLineStyleSet.ico,0"), pExePath);
            this.RepairFileAssociation(".bpx", Properties.Resources.StrBpxTitle, Path.Combine(str, "RevuProfile.ico,0"), pExePath);
            this.RepairFileAssociation(".btx", Properties.Resources.StrBtxTitle, Path.Combine(str, "RevuToolSet.ico,0"), pExePath);
            RepairFileAssociation(".studio", Properties.Resources.StrDotStudioTitle, Path.Combine(str, "studio-document.ico,0"), pExePath);
            this.RepairFileAssociation("mirilix", "URL:Mirilix Protocol", pIcoPath, pExePath);
            this.RepairFileAssociation("studio", "URL:Mirilix Studio Protocol", pIcoPath, pExePath);
        }

        private void RepairFileAssociation(
          string pExtension,
          string pTitle,
          string pIconPath,
          string pRevuExePath)
        {
            try
            {
                bool useImportVerb = false;
                bool setEditFlags = false;
                bool pIsProtocol = false;
                // ".bax", ".bhx", ".blx", ".bpx" and ".btx" get an Import verb label. ".bfx" gets
                // EditFlags. "mirilix" and "studio" are URL protocols, with no extension key.
                switch (pExtension)
                {
                    case ".bax":
                    case ".bhx":
                    case ".blx":
                    case ".bpx":
                    case ".btx":
                        useImportVerb = true;
                        break;
                    case ".bfx":
                        setEditFlags = true;
                        break;
                    case "mirilix":
                    case "studio":
                        pIsProtocol = true;
                        break;
                }
                // The ProgID name is the extension without its dot plus "File", for example ".bax"
                // becomes "baxFile". Protocols use their own name instead.
                string name = string.Format("{0}File", (object)pExtension.Replace(".", ""));

                if (pIsProtocol)
                {
                    name = pExtension;
                }
                else
                {
                    RegistryKey registryKey = Registry.ClassesRoot.CreateSubKey(pExtension);
                    registryKey.SetValue((string)null, (object)name);
                    RegistryKey subKey = registryKey.CreateSubKey(name);
                    RegistryKey registryKey2 = subKey.CreateSubKey("ShellNew");
                    RegistryKey registryKey3 = registryKey.CreateSubKey("PersistentHandler");
                    registryKey3.SetValue((string)null, (object)"{5e941d80-bf96-11cd-b579-08002b30bfeb}");
                    registryKey3.Close();
                    registryKey2.Close();
                    subKey.Close();
                    registryKey.Close();
                }
                RegistryKey registryKey4 = Registry.ClassesRoot.CreateSubKey(name);
                registryKey4.SetValue((string)null, (object)pTitle);
                if (pIsProtocol)
                {
                    // These values mark the key as a URL protocol handler. The empty "URL
                    // Protocol" value is what Windows looks for.
                    registryKey4.SetValue("BrowserFlags", (object)8, RegistryValueKind.DWord);
                    registryKey4.SetValue("EditFlags", (object)2, RegistryValueKind.DWord);
                    registryKey4.SetValue("URL Protocol", (object)"");
                }
                else if (setEditFlags)
                    registryKey4.SetValue("EditFlags", (object)new byte[4]
                    {
            (byte) 0,
            (byte) 0,
            (byte) 1,
            (byte) 0
                    }, RegistryValueKind.Binary);
                RegistryKey registryKey5 = registryKey4.CreateSubKey("DefaultIcon");
                registryKey5.SetValue((string)null, (object)pIconPath);
                RegistryKey registryKey6 = registryKey4.CreateSubKey("shell");
                RegistryKey registryKey7 = registryKey6.CreateSubKey("Open");
                if (useImportVerb)
                    registryKey7.SetValue((string)null, (object)Properties.Resources.StrImport);
                RegistryKey registryKey8 = registryKey7.CreateSubKey("command");
                registryKey8.SetValue((string)null, (object)string.Format("\"{0}\" \"%1\"", (object)pRevuExePath));
                registryKey8.Close();
                registryKey7.Close();
                registryKey6.Close();
                registryKey5.Close();
                registryKey4.Close();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(AdminManager.CLASS_NAME + string.Format("RepairFileAssociation ({0})", (object)pExtension), (string)null, ex);
            }
        }

        public void FixSideBySideFileAssociations()
        {
            // A single installed version has nothing to hand over. Otherwise, the first remaining
            // version other than the current product year becomes dominant.
            if (AdminManager.RevuVersions.Count < 2)
                return;
            this.PendingDominantRevuVersion = AdminManager.LatestRemainingVersion();
            this.Save();
        }


        public static bool IsRevuDefaultPDFViewer()
        {
            bool isDefault = false;
            try
            {
                RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(".pdf");
                if (registryKey != null)
                {
                    string str = (string)registryKey.GetValue((string)null, (object)"");
                    isDefault = str == "RedlinePDFfile";
                    registryKey.Close();
                }
            }
            catch (Exception ex)
            {
            }
            return isDefault;
        }

        private bool IsRevuDefaultPDFViewer64()
        {
            bool is64Bit = Environment.Is64BitOperatingSystem;
            try
            {
                // The 64-bit state is inferred from the icon path. A path containing "(x86)" means
                // 32-bit. With no key or value, the answer is whether the OS is 64-bit.
                RegistryKey registryKey = Registry.ClassesRoot.OpenSubKey(Path.Combine("RedlinePDFfile", "DefaultIcon"));
                if (registryKey != null)
                {
                    string str = registryKey.GetValue((string)null) as string;
                    registryKey.Close();
                    if (str != null && Environment.Is64BitOperatingSystem)
                        return !str.Contains("(x86)");
                    return is64Bit;
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.IsRevuDefaultPDFViewer64", (string)null, ex);
            }
            return is64Bit;
        }

        public void MoveOldShortcuts(bool pInstalling, bool pDeleteMode = false)
        {
            try
            {
                string path1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Microsoft\\Windows\\Start Menu\\Programs\\Mirilix Software");
                string path2 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Cached Shortcuts");
                if (pInstalling)
                {
                    // Moving shortcuts on install applies only when more than one version is
                    // present and one of them is "2015".
                    if (AdminManager.RevuVersions.Count <= 1)
                        return;
                    string sourceDirName = string.Empty;
                    foreach (string str in AdminManager.RevuVersions)
                    {
                        if (str == "2015")
                            sourceDirName = string.Format("{0} {1}", (object)"Revu", (object)str);
                    }
                    if (string.IsNullOrEmpty(sourceDirName))
                        return;
                    AdminManager.log.Debug("MoveOldShortcuts", "Moving Revu 2015 shortcuts to new subfolder");
                    string destDirName = Path.Combine(path1, sourceDirName);
                    if (Directory.Exists(sourceDirName))
                        return;
                    string path3 = Path.Combine(destDirName, Properties.Resources.StrHelp);
                    string path = Path.Combine(path3, "eXtreme");
                    string[] filesSafe1 = BBDirectory.GetFilesSafe(path1, "*", SearchOption.TopDirectoryOnly);
                    Directory.CreateDirectory(destDirName);
                    foreach (string path4 in filesSafe1)
                    {
                        string fileName = Path.GetFileName(path4);
                        string destFileName = Path.Combine(destDirName, fileName);
                        // The Administrator shortcut is kept aside in the Cached Shortcuts folder
                        // instead of the version subfolder. The uninstall branch moves it back.
                        if (fileName == "Mirilix Administrator.lnk")
                        {
                            destFileName = Path.Combine(path2, "Mirilix Administrator.lnk");
                            if (!Directory.Exists(path2))
                                Directory.CreateDirectory(path2);
                        }
                        File.Move(path4, destFileName);
                    }
                    string path5 = Path.Combine(path1, Properties.Resources.StrHelp);
                    if (Directory.Exists(path5))
                    {
                        foreach (string str in BBDirectory.GetFilesSafe(path5, "*", SearchOption.AllDirectories))
                        {
                            string fileName = Path.GetFileName(str);
                            string destFileName = Path.Combine(destDirName, fileName);
                            // Help files keep their eXtreme or Help subfolder under the new
                            // version folder. All other files go to its root.
                            if (Path.GetDirectoryName(str).EndsWith("eXtreme"))
                            {
                                if (!Directory.Exists(path))
                                    Directory.CreateDirectory(path);
                                destFileName = Path.Combine(path, fileName);
                            }
                            else if (Path.GetDirectoryName(str).EndsWith(Properties.Resources.StrHelp))
                            {
                                if (!Directory.Exists(path3))
                                    Directory.CreateDirectory(path3);
                                destFileName = Path.Combine(path3, fileName);
                            }
                            File.Move(str, destFileName);
                        }
                    }
                    if (!Directory.Exists(Path.Combine(path1, Properties.Resources.StrHelp)))
                        return;
                    Directory.Delete(Path.Combine(path1, Properties.Resources.StrHelp), true);
                }
                else
                {
                    foreach (string str1 in Directory.GetDirectories(path1))
                    {
                        // The reverse branch processes only the "Revu 2015" folder, then stops
                        // after the first match.
                        if (!(Path.GetFileName(str1) != "Revu 2015"))
                        {
                            string str2 = Path.Combine(Path.GetDirectoryName(str1), Properties.Resources.StrHelp);
                            string str3 = Path.Combine(str2, "eXtreme");
                            foreach (string path6 in BBDirectory.GetFilesSafe(str1, "*", SearchOption.AllDirectories))
                            {
                                if (pDeleteMode)
                                {
                                    File.Delete(path6);
                                }
                                else
                                {
                                    string fileName = Path.GetFileName(path6);
                                    string destFileName = Path.Combine(path1, fileName);
                                    if (Path.GetDirectoryName(path6).EndsWith("eXtreme"))
                                    {
                                        if (!Directory.Exists(str3))
                                            Directory.CreateDirectory(str3);
                                        destFileName = Path.Combine(str3, fileName);
                                    }
                                    else if (Path.GetDirectoryName(path6).EndsWith(Properties.Resources.StrHelp))
                                    {
                                        if (!Directory.Exists(str2))
                                            Directory.CreateDirectory(str2);
                                        destFileName = Path.Combine(str2, fileName);
                                    }
                                    File.Move(path6, destFileName);
                                }
                            }
                            string path7 = Path.Combine(path2, "Mirilix Administrator.lnk");
                            if (File.Exists(path7))
                            {
                                if (pDeleteMode)
                                    File.Delete(path7);
                                else
                                    File.Move(path7, Path.Combine(path1, "Mirilix Administrator.lnk"));
                                // Directory.Delete without recursion throws when the cached folder
                                // still holds other files, and the outer catch logs that.
                                Directory.Delete(path2);
                            }
                            Directory.Delete(str1, true);
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(MoveOldShortcuts), "", ex);
            }
        }

        private void DeployRevuPrefs(string pRevuPrefsPath)
        {
            try
            {
                // Question marks stand in for spaces, as in the network config path.
                pRevuPrefsPath = pRevuPrefsPath.Replace("?", " ");
                if (string.IsNullOrEmpty(pRevuPrefsPath) || !File.Exists(pRevuPrefsPath))
                    return;
                string path = string.Format("Mirilix Software\\Mirilix Revu\\{0}\\Revu\\RevuPreferences.xml", (object)UtilitiesFactory.Worker.GetBrand().ProductYear);
                string str1 = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), path);
                string directoryName = Path.GetDirectoryName(str1);
                if (!Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);
                File.Copy(pRevuPrefsPath, str1, true);
                // The copied preferences file is made writable, so that Revu can later save over a
                // read-only source copy.
                new FileInfo(str1).IsReadOnly = false;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
            }
        }


        public void AddRemoveCapabilitiesKeys(bool pRemove = false)
        {
            RegistryKey capabilitiesKey = (RegistryKey)null;
            RegistryKey fileAssociationsKey = (RegistryKey)null;
            RegistryKey registeredAppsKey = (RegistryKey)null;
            try
            {
                string capabilitiesPath = string.Format("{0}\\{1}", (object)AdminManager.REG_KEY_PROD_YEAR_REVU, (object)REG_KEY_CAPABILITIES);
                string appName = AdminManager.PRODUCT_NAME_SHORT;
                registeredAppsKey = Registry.LocalMachine.OpenSubKey(AdminManager.REG_KEY_REGISTERED_APPLICATIONS, true);
                if (pRemove)
                {
                    capabilitiesKey = Registry.LocalMachine.OpenSubKey(Path.GetDirectoryName(capabilitiesPath));
                    capabilitiesKey?.DeleteSubKeyTree(REG_KEY_CAPABILITIES);
                    // Removing the registered app value throws when it is absent. The empty catch
                    // ignores that.
                    registeredAppsKey.DeleteValue(appName);
                }
                else
                {
                    capabilitiesKey = Registry.LocalMachine.CreateSubKey(capabilitiesPath);
                    if (capabilitiesKey != null)
                    {
                        capabilitiesKey.SetValue("ApplicationDescription", (object)Properties.Resources.StrApplicationDescriptionRevu, RegistryValueKind.String);
                        capabilitiesKey.SetValue("ApplicationName", (object)appName, RegistryValueKind.String);
                        fileAssociationsKey = capabilitiesKey.CreateSubKey(REG_KEY_FILE_ASSOCIATIONS);
                        if (fileAssociationsKey != null)
                        {
                            fileAssociationsKey.SetValue(".pdf", (object)AdminManager.REVU_SHELL_KEY);
                            fileAssociationsKey.SetValue(".fdf", (object)AdminManager.REVU_SHELL_FDF_KEY);
                        }
                    }
                    // RegisteredApplications points at the Capabilities path, which lists .pdf and
                    // .fdf, so Windows offers Revu in Default Programs.
                    registeredAppsKey.SetValue(appName, (object)capabilitiesPath);
                }
            }
            catch
            {
            }
            finally
            {
                fileAssociationsKey?.Close();
                capabilitiesKey?.Close();
                registeredAppsKey?.Close();
            }
        }


        public static void DisableAnalyticsForSystem(bool value)
        {
            try
            {
                string name1 = "HKEY_LOCAL_MACHINE\\" + AdminConst.REG_KEY_MIRILIX_BASE;
                string name2 = "HKEY_LOCAL_MACHINE\\" + AdminConst.REG_KEY_MIRILIX_WOW;
                // The stored value is the inverse: disabling analytics writes TrackingAllowed as
                // 0.
                Registry.SetValue(name1, "TrackingAllowed", (object)!value, RegistryValueKind.DWord);
                if (!Environment.Is64BitOperatingSystem)
                    return;
                Registry.SetValue(name2, "TrackingAllowed", (object)!value, RegistryValueKind.DWord);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("FormPbMngr.DisableAnalyticsForSystem", string.Empty, ex);
            }
        }


        public void BackupRevuSettings(string pZipPath)
        {
            Dictionary<string, List<string>> pFiles;
            this.BackupSettings(pZipPath, out pFiles, UtilitiesFactory.Worker.GetBrand().ProductYear);
        }

        private bool UpdatePathWithSubFolder(
          string pZipEntryName,
          ref string pPath,
          string subFolder)
        {
            bool succeeded = true;
            pPath = Path.Combine(pPath, subFolder);
            try
            {
                if (!Directory.Exists(pPath))
                    Directory.CreateDirectory(pPath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err((string)null, (string)null, ex);
                succeeded = false;
            }
            return succeeded;
        }

        private bool CheckIfContains(ZipEntry theEntry, string firstString, string secondString)
        {
            bool contains = false;
            if (theEntry.Name.Contains(firstString) || theEntry.Name.Contains(secondString))
                contains = true;
            return contains;
        }

        public void RestoreRevuSettings(string pZipPath)
        {
            AdminManager.log.Begin("AdminManager.RestoreRevuSettings");
            try
            {
                if (!File.Exists(pZipPath))
                    return;
                // A restore first resets, which backs up and deletes the current settings. When
                // the backup fails, nothing is restored.
                if (this.ResetRevuSettings(UtilitiesFactory.Worker.GetBrand().ProductYear, true))
                {
                    FileStream fileStream = new FileStream(pZipPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    ZipInputStream zipInputStream = new ZipInputStream((Stream)fileStream);
                    ZipEntry nextEntry;
                    while ((nextEntry = zipInputStream.GetNextEntry()) != null)
                    {
                        string pPath = PreferenceCan.GetPreferenceCanLocation();
                        // Each entry is placed by its folder marker, with either slash style
                        // accepted, under Categories, Templates or _BuiltIn. All other entries go
                        // to the root.
                        if (!this.CheckIfContains(nextEntry, "Categories/", "Categories\\") || this.UpdatePathWithSubFolder(nextEntry.Name, ref pPath, "Categories"))
                        {
                            if (!this.CheckIfContains(nextEntry, "Templates/", "Templates\\") || this.UpdatePathWithSubFolder(nextEntry.Name, ref pPath, "Templates"))
                            {
                                if (!this.CheckIfContains(nextEntry, "_BuiltIn/", "_BuiltIn\\") || this.UpdatePathWithSubFolder(nextEntry.Name, ref pPath, "_BuiltIn"))
                                {
                                    // Only the file name of the entry is kept, so nested paths
                                    // collapse into the chosen folder.
                                    string path = Path.Combine(pPath, Path.GetFileName(nextEntry.Name));
                                    if (!string.IsNullOrEmpty(path))
                                    {
                                        FileStream destination = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                                        byte[] buffer = new byte[4096];
                                        int count = 4096;
                                        while (true)
                                        {
                                            count = ((Stream)zipInputStream).Read(buffer, 0, buffer.Length);
                                            if (count > 0)
                                                destination.Write(buffer, 0, count);
                                            else
                                                break;
                                        }
                                        destination.Flush();
                                        destination.Close();
                                    }
                                    // Restored user preferences have their paths rewritten for the
                                    // current user and machine.
                                    if (nextEntry.Name == UtilitiesFactory.Worker.GetBrand().UserPreferences)
                                    {
                                        XmlReaderSettings settings = new XmlReaderSettings()
                                        {
                                            IgnoreWhitespace = true
                                        };
                                        try
                                        {
                                            string filename = Path.Combine(pPath, path);
                                            if (File.Exists(filename))
                                            {
                                                XmlDocument doc = new XmlDocument();
                                                doc.Load(filename);
                                                AdminManager.MigratePathsInUnzippedUserSettings(doc);
                                                doc.Save(filename);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            AdminManager.log.Err((string)null, (string)null, ex);
                                        }
                                    }
                                }
                            }
                        }
                    }
                    ((Stream)zipInputStream).Close();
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
        }

        public static void MigratePathsInUnzippedUserSettings(XmlDocument doc)
        {
            // Each node must exist, or an exception is thrown. RestoreRevuSettings catches and
            // logs that.
            XmlNode xmlNode1 = doc.SelectSingleNode("//Record[@Key='ProfileManager']/Path");
            XmlNode xmlNode2 = doc.SelectSingleNode("//Record[@Key='Search']/Folder");
            XmlNode xmlNode3 = doc.SelectSingleNode("//Record[@Key='FileManager']/Explorer/ValidPath");
            XmlNode xmlNode4 = doc.SelectSingleNode("//Record[@Key='Eula']/User");
            xmlNode1.InnerText = PreferenceCan.GetPreferenceCanLocation();
            xmlNode2.InnerText = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Documents";
            xmlNode3.InnerText = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Documents";
            xmlNode4.InnerText = Environment.UserName;
        }


        [DllImport("kernel32.dll")]
        private static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        private static extern bool AttachConsole(int pid);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool FreeConsole();

        public static void LaunchAdmin(string pArguments = null, bool pWaitForExit = false, bool pRequireElevation = false, bool pAdminUser = false)
        {
            string fileName = (string)null;
            // A 32-bit process asks for the 64-bit view, so the machine key is read the same way
            // from either bitness.
            AdvApi32.SAREnum samDesired = IntPtr.Size == 4 ? AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ;
            IntPtr phkResult;
            int openResult = AdvApi32.RegOpenKeyEx(AdvApi32.HkeyLocalMachine, AdminManager.REG_KEY_MIRILIX, 0U, samDesired, out phkResult);
            if (openResult == 0 && phkResult != IntPtr.Zero)
            {
                uint lpType = 0;
                int size = -1;
                // The first query gets the byte size, and the second fills a buffer of that size.
                AdvApi32.RegQueryValueEx(phkResult, INSTALL_FOLDER, 0, ref lpType, IntPtr.Zero, ref size);
                IntPtr folderBuffer = Marshal.AllocHGlobal(size);
                AdvApi32.RegQueryValueEx(phkResult, INSTALL_FOLDER, 0, ref lpType, folderBuffer, ref size);
                // pAdminUser starts the user-level admin program (it takes /instlabs and /uninstlabs) instead of the administrator.
                fileName = Marshal.PtrToStringAuto(folderBuffer) + (pAdminUser ? "\\Pushbutton PDF\\Mirilix Plugins Admin User.exe" : "\\Pushbutton PDF\\Mirilix Plugins Administrator.exe");
                Marshal.FreeHGlobal(folderBuffer);
                AdvApi32.RegCloseKey(phkResult);
            }
            if (string.IsNullOrEmpty(fileName))
                return;
            ProcessStartInfo processStartInfo = new ProcessStartInfo(fileName, pArguments);
            // The elevation verb is used only when required and the user is not already an
            // administrator. "runas" needs UseShellExecute.
            if (pRequireElevation && !new System.Security.Principal.WindowsPrincipal(System.Security.Principal.WindowsIdentity.GetCurrent()).IsInRole(System.Security.Principal.WindowsBuiltInRole.Administrator))
            {
                processStartInfo.UseShellExecute = true;
                processStartInfo.Verb = "runas";
            }
            Process process = Process.Start(processStartInfo);
            if (!pWaitForExit)
                return;
            process.WaitForExit();
        }

        public bool ResetRevuSettings()
        {
            return this.ResetRevuSettings(UtilitiesFactory.Worker.GetBrand().ProductYear);
        }

        public bool RelaunchRevu()
        {
            bool started = true;
            try
            {
                string revuLaunchFolder = GenericRegistryValues.RevuLaunchFolder;
                if (string.IsNullOrEmpty(revuLaunchFolder))
                {
                    AdminManager.log.Warn("AdminManager.RelaunchRevu", "Could not get revu path from registry.");
                    return false;
                }
                string str = Path.Combine(revuLaunchFolder, this.m_sExeName + ".exe");
                Process process = Process.Start(str);
                if (process == null || process.HasExited)
                {
                    AdminManager.log.Warn("AdminManager.RelaunchRevu", "Could not start the process using path: " + str);
                    started = false;
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.RelaunchRevu", "Could not start the process.", ex);
                started = false;
            }
            return started;
        }

        public static void SendToMirilixPluginsAdministrator(string[] args)
        {
            if (!EnvironmentUtil.IsLoggedInUserAdmin)
                AdminManager.SendMessageToConsole(CoreLoc.Translated.AdminPermissionsRequiredText, true);
            else
            {
                int result = 0;
                // The last two digits of the year select the plugins key, for example "2019"
                // becomes 19.
                int.TryParse(UtilitiesFactory.Worker.GetBrand().ProductYear.LastNCharacters(2), out result);
                string pbPushInstalledFolder = AdminManager.GetPbPushInstalledFolder(result.ToString());
                ProcessStartInfo startInfo = new ProcessStartInfo(pbPushInstalledFolder + "\\Mirilix Plugins Administrator.exe");
                startInfo.Verb = "runat";
                startInfo.UseShellExecute = false;
                // Arguments with spaces or quotes are wrapped in quotes, with inner quotes
                // escaped, so they reach the child intact.
                startInfo.Arguments = string.Join(" ", args.Select(arg => arg != null && arg.IndexOfAny(new char[] { ' ', '"' }) >= 0 ? "\"" + arg.Replace("\"", "\\\"") + "\"" : arg));
                startInfo.RedirectStandardOutput = true;
                startInfo.RedirectStandardError = true;
                Process process = Process.Start(startInfo);
                AdminManager.SendMessageToConsole("Mirilix Plugin Administrator.exe started." + Environment.NewLine);
                // Standard output is drained before standard error. A child that fills the error
                // pipe first can block until output ends.
                while (!process.StandardOutput.EndOfStream)
                {
                    string message = process.StandardOutput.ReadLine();
                    AdminManager.SendMessageToConsole(message);
                }
                while (!process.StandardError.EndOfStream)
                {
                    string message = process.StandardError.ReadLine();
                    AdminManager.SendMessageToConsole(message);
                }
                process.WaitForExit();
                AdminManager.SendMessageToConsole(Environment.NewLine + "Mirilix Plugin Administrator.exe closed.", true);
            }
        }

        private static void SendMessageToConsole(string message, bool freeConsole = false)
        {
            // The parent console is used when there is one. Otherwise a new console is made.
            if (!AdminManager.AttachConsole(-1))
                AdminManager.AllocConsole();
            Console.WriteLine(message);
            if (!freeConsole)
                return;
            AdminManager.FreeConsole();
        }

        private static string GetPbPushInstalledFolder(string revuYear)
        {
            string name = "HKEY_LOCAL_MACHINE\\" + string.Format(AdminConst.REG_KEY_PLUGINS_FMT, (object)revuYear);
            return (string)Registry.GetValue(name, INSTALL_FOLDER, (object)"");
        }

        private void InstallSharePointProtocolHandler()
        {
            AdminManager.log.Log(nameof(InstallSharePointProtocolHandler));
            try
            {
                // Any existing handler is removed first, so it always points at this version's
                // exe.
                AdminManager.DeleteSharePointProtocolHandler();
                AdminManager.CreateSharePointProtocolHandler(this.GetExePath(UtilitiesFactory.Worker.GetBrand().MajorVersion.ToString()));
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(nameof(AdminManager), nameof(InstallSharePointProtocolHandler), ex);
            }
        }

        private static void DeleteSharePointProtocolHandler()
        {
            Registry.ClassesRoot.DeleteSubKeyTree("OpenSPInRevu", false);
        }

        private static void CreateSharePointProtocolHandler(string revuPath)
        {
            // CreateSubKeyThrow is used so that a failed create raises an error, caught by the
            // callers, instead of returning null.
            using (RegistryKey key = Registry.ClassesRoot.CreateSubKeyThrow("OpenSPInRevu"))
            {
                key.SetValue("", (object)"URL:Revu Protocol");
                key.SetValue("URL Protocol", (object)"");
                using (RegistryKey subKeyThrow = key.CreateSubKeyThrow("DefaultIcon"))
                    subKeyThrow.SetValue("", (object)"Revu.exe,1");
                using (RegistryKey subKeyThrow = key.CreateSubKeyThrow("shell\\open\\command"))
                    subKeyThrow.SetValue("", (object)("\"" + revuPath + "\" \"%1\""));
            }
        }

        private const string REVU_SHELL_FDF_KEY = "RedlineFDFfile";
        private const string REG_KEY_APPLICATIONS_REVU = "Applications\\Revu.exe";
        private static readonly string REG_KEY_PROD_YEAR_REVU = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Revu";
        private const string REG_KEY_REGISTERED_APPLICATIONS = "Software\\RegisteredApplications";
        private const string REG_KEY_CAPABILITIES = "Capabilities";
        private const string REG_KEY_FILE_ASSOCIATIONS = "FileAssociations";
        private const string SHORTCUTS_SUFFIX_FMT = "Mirilix Software\\Mirilix Revu\\{0}\\Revu\\Icons";
        private const string PREV_HANDLER_GUID_CLSID_2016 = "{117045B3-1040-416E-82BD-EC7474DD429C}";
        private const string SHAREPOINT_LAUNCHER_APPID_2016 = "{8A1F385F-E164-4CD9-B201-CACEF46A1D58}";
        private string m_sExeName = "Revu";
        private string m_sExe32Name = "Revu32";
        private bool m_bForceClearUserChoice;

        private delegate void delegateUnFixRevuLauncherReg(string regKey);
    }
}
