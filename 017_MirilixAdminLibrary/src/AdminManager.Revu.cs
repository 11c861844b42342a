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
                    RegistryKey commandKey = (RegistryKey)null;
                    RegistryKey fdfCommandKey = (RegistryKey)null;
                    RegistryKey fdfOpenKey = (RegistryKey)null;
                    RegistryKey fdfShellKey = (RegistryKey)null;
                    RegistryKey fdfIconKey = (RegistryKey)null;
                    string installFolder = string.Empty;
                    string pDocIconPath;
                    string sViewerExePath = this.GetViewerExePath(installFolder, out pDocIconPath);
                    string path = string.Format(AdminManager.SHORTCUTS_SUFFIX_FMT, (object)AdminManager.DominantRevuVersion);
                    string fdfIconPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), path, "RevuFDF.ico,0");
                    // When the viewer executable is missing, no association is touched, so a
                    // broken install cannot be registered as the default.
                    if (!File.Exists(sViewerExePath))
                        return;
                    string previewHandlerClsid = (string)null;
                    string dominantVersion = AdminManager.DominantRevuVersion;
                    // Version "2016" uses a fixed preview handler CLSID. Later versions build it
                    // from the year. For example, "17" gives a GUID ending in "DD2017}".
                    if (dominantVersion == "2016")
                        previewHandlerClsid = AdminManager.PREV_HANDLER_GUID_CLSID_2016;
                    else
                        previewHandlerClsid = string.Format("{{117045B3-1040-416E-82BD-EC7474DD{0}}}", (object)AdminManager.DominantRevuYear);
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
                        RegistryKey pdfRevuShellKey = registryKey9.CreateSubKey(AdminManager.REVU_SHELL_KEY);
                        RegistryKey pdfShellNewKey = pdfRevuShellKey.CreateSubKey("ShellNew");
                        // The previous .pdf ProgID is saved as OldDefault only on the first switch
                        // to Revu. Otherwise a repeated call would record Revu's own ProgID as the
                        // one to restore.
                        if (!revuDefaultPdfViewer)
                        {
                            string oldPdfProgId = (string)registryKey9.GetValue((string)null, (object)"");
                            if (oldPdfProgId != "")
                                pdfRevuShellKey.SetValue("OldDefault", (object)oldPdfProgId);
                        }
                        pdfShellNewKey.Close();
                        pdfRevuShellKey.Close();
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
                        string openCommand = "\"" + sViewerExePath + "\" \"%1\" %*";
                        registryKey2 = registryKey1.CreateSubKey("Open");
                        commandKey = registryKey2.CreateSubKey("Command");
                        commandKey.SetValue((string)null, (object)openCommand);
                        commandKey.Close();
                        registryKey2.Close();
                        string printCommand = "\"" + sViewerExePath + "\" /p \"%1\"";
                        registryKey2 = registryKey1.CreateSubKey("Print");
                        commandKey = registryKey2.CreateSubKey("Command");
                        commandKey.SetValue((string)null, (object)printCommand);
                        commandKey.Close();
                        registryKey2.Close();
                        string printToCommand = "\"" + sViewerExePath + "\" /pt \"%1\" \"%2\" \"%3\" \"%4\"";
                        registryKey2 = registryKey1.CreateSubKey("PrintTo");
                        commandKey = registryKey2.CreateSubKey("Command");
                        commandKey.SetValue((string)null, (object)printToCommand);
                        commandKey.Close();
                        registryKey2.Close();
                        registryKey1.Close();
                        registryKey1 = registryKey9.CreateSubKey("shellex");
                        registryKey2 = registryKey1.CreateSubKey("{8895B1C6-B41F-4C1C-A562-0D564250836F}");
                        registryKey2.SetValue((string)null, (object)previewHandlerClsid);
                        registryKey2.Close();
                        registryKey1.Close();
                        registryKey9.Close();
                        string applicationsKeyName = AdminManager.REG_KEY_APPLICATIONS_REVU;
                        registryKey9 = Registry.ClassesRoot.CreateSubKey(applicationsKeyName);
                        registryKey1 = registryKey9.CreateSubKey("shell");
                        registryKey2 = registryKey1.CreateSubKey("Open");
                        commandKey = registryKey2.CreateSubKey("Command");
                        commandKey.SetValue((string)null, (object)openCommand);
                        commandKey.Close();
                        registryKey2.Close();
                        registryKey1.Close();
                        registryKey9.Close();
                        try
                        {
                            string previewerName = "Mirilix Revu Previewer";
                            registryKey9 = Registry.LocalMachine.OpenSubKey("Software\\Microsoft\\Windows\\CurrentVersion\\PreviewHandlers", true);
                            if (registryKey9 != null)
                            {
                                registryKey9.SetValue(previewHandlerClsid, (object)previewerName);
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
                                    int setResult = AdvApi32.RegSetValueEx(phkResult, previewHandlerClsid, 0, 1U, previewerName, previewerName.Length * 2);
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
                                string userProgId = registryKey9.GetValue("Progid", (object)"") as string;
                                if (!string.IsNullOrEmpty(userProgId))
                                {
                                    // The Explorer FileExts ProgID is redirected only when one is
                                    // present, and the old one is saved once, on the first switch.
                                    if (!revuDefaultPdfViewer)
                                        registryKey9.SetValue("OldDefault", (object)userProgId);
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
                        RegistryKey fdfRevuShellKey = registryKey10.CreateSubKey(AdminManager.REVU_SHELL_FDF_KEY);
                        RegistryKey fdfShellNewKey = fdfRevuShellKey.CreateSubKey("ShellNew");
                        if (!revuDefaultPdfViewer)
                        {
                            string oldFdfProgId = (string)registryKey10.GetValue((string)null, (object)"");
                            if (oldFdfProgId != "")
                                fdfRevuShellKey.SetValue("OldDefault", (object)oldFdfProgId);
                        }
                        fdfShellNewKey.Close();
                        fdfRevuShellKey.Close();
                        registryKey10.SetValue((string)null, (object)AdminManager.REVU_SHELL_FDF_KEY);
                        registryKey10.Close();
                        registryKey10 = Registry.ClassesRoot.CreateSubKey(AdminManager.REVU_SHELL_FDF_KEY);
                        registryKey10.SetValue((string)null, (object)"FDF Document");
                        fdfIconKey = registryKey10.CreateSubKey("DefaultIcon");
                        fdfIconKey.SetValue((string)null, (object)fdfIconPath);
                        fdfIconKey.Close();
                        fdfShellKey = registryKey10.CreateSubKey("shell");
                        fdfShellKey.SetValue((string)null, (object)"Open");
                        string fdfOpenCommand = "\"" + sViewerExePath + "\" \"%1\"";
                        fdfOpenKey = fdfShellKey.CreateSubKey("Open");
                        fdfCommandKey = fdfOpenKey.CreateSubKey("Command");
                        fdfCommandKey.SetValue((string)null, (object)fdfOpenCommand);
                        fdfCommandKey.Close();
                        fdfOpenKey.Close();
                        fdfShellKey.Close();
                        registryKey10.Close();
                        // Custom extensions and URL protocols are re-pointed to the same viewer
                        // exe that was used for .pdf.
                        this.SetViewerFileAssociations(sViewerExePath, pDocIconPath);
                    }
                    else
                    {
                        associationChanged = revuDefaultPdfViewer;
                        RegistryKey pdfRevuShellKey = registryKey9.CreateSubKey(AdminManager.REVU_SHELL_KEY);
                        // When turning Revu off, the saved OldDefault is restored as the .pdf
                        // default, which may be empty, and then Revu's ProgID trees are removed.
                        string oldDefault = (string)(pdfRevuShellKey.GetValue("OldDefault", (object)"") ?? (object)"");
                        pdfRevuShellKey.Close();
                        registryKey9.SetValue((string)null, (object)oldDefault);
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
                                registryKey9.DeleteValue(previewHandlerClsid);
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
                                int deleteResult = AdvApi32.RegDeleteValue(phkResult, previewHandlerClsid);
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
                                string userProgId = registryKey9.GetValue("Progid", (object)"") as string;
                                if (!string.IsNullOrEmpty(userProgId))
                                {
                                    // The FileExts ProgID is restored from the OldDefault value
                                    // saved when Revu took over, or set to empty when there is
                                    // none.
                                    oldDefault = (string)registryKey9.GetValue("OldDefault", (object)"");
                                    registryKey9.SetValue("Progid", (object)oldDefault);
                                }
                                registryKey9.Close();
                            }
                        }
                        catch
                        {
                        }
                        RegistryKey fdfRevuShellKey = registryKey10.CreateSubKey(AdminManager.REVU_SHELL_FDF_KEY);
                        string oldFdfDefault = (string)fdfRevuShellKey.GetValue("OldDefault", (object)"");
                        fdfRevuShellKey.Close();
                        registryKey10.SetValue((string)null, (object)oldFdfDefault);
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
            RegistryKey appIdKey = (RegistryKey)null;
            RegistryKey launcherKey = (RegistryKey)null;
            try
            {
                string launcherAppId = (string)null;
                string dominantRevuVersion = AdminManager.DominantRevuVersion;
                // The launcher AppID follows the same rule as the preview handler: a fixed value
                // for "2016", and a year-based suffix for other versions.
                if (dominantRevuVersion == "2016")
                    launcherAppId = AdminManager.SHAREPOINT_LAUNCHER_APPID_2016;
                else
                    launcherAppId = string.Format("{{8A1F385F-E164-4CD9-B201-CACEF46A{0}}}", (object)AdminManager.DominantRevuYear);
                appIdKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\AppID", true);
                if (appIdKey != null)
                {
                    launcherKey = appIdKey.CreateSubKey("RevuLauncher.DLL", RegistryKeyPermissionCheck.ReadWriteSubTree);
                    launcherKey?.SetValue("AppID", (object)launcherAppId);
                    launcherKey?.Close();
                    launcherKey = (RegistryKey)null;
                }
                // On x64, the AppID is also written under the WOW6432Node view, so that 32-bit COM
                // lookups resolve the launcher.
                if (Win32Util.IsX64)
                {
                    appIdKey?.Close();
                    appIdKey = Registry.LocalMachine.OpenSubKey("SOFTWARE\\Classes\\Wow6432Node\\AppID", true);
                    if (appIdKey != null)
                    {
                        launcherKey = appIdKey.CreateSubKey("RevuLauncher.DLL", RegistryKeyPermissionCheck.ReadWriteSubTree);
                        launcherKey.SetValue("AppID", (object)launcherAppId);
                        launcherKey.Close();
                        launcherKey = (RegistryKey)null;
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("AdminManager.FixupRevuLauncherReg", (string)null, ex);
            }
            finally
            {
                appIdKey?.Close();
                launcherKey?.Close();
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
            string exePath = Path.Combine(pInstallFolder, this.m_sExeName + ".exe");
            // The 32-bit exe is chosen only when 64-bit is not wanted and that exe exists.
            // Otherwise Revu.exe is used.
            if (!this.IsRevu64Bit && File.Exists(Path.Combine(pInstallFolder, this.m_sExe32Name + ".exe")))
                exePath = Path.Combine(pInstallFolder, this.m_sExe32Name + ".exe");
            // The document icon path carries the ",0" resource index that DefaultIcon values
            // expect.
            pDocIconPath = Path.Combine(pInstallFolder, "Blue\\RevuDoc.ico,0");
            return exePath;
        }

        private void SetViewerFileAssociations(string pExePath, string pIcoPath)
        {
            // A null exe path means the viewer exe and its icon are resolved here. The icon is
            // needed by the protocol entries below.
            if (string.IsNullOrEmpty(pExePath))
                pExePath = this.GetViewerExePath((string)null, out pIcoPath);
            string path = string.Format(AdminManager.SHORTCUTS_SUFFIX_FMT, (object)UtilitiesFactory.Worker.GetBrand().ProductYear);
            string iconFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), path);
            this.RepairFileAssociation(".bax", Properties.Resources.StrBaxTitle, Path.Combine(iconFolder, "RevuExport.ico,0"), pExePath);
            this.RepairFileAssociation(".bex", Properties.Resources.StrBexTitle, Path.Combine(iconFolder, "Set.ico,0"), pExePath);
            this.RepairFileAssociation(".bfx", Properties.Resources.StrBfxTitle, Path.Combine(iconFolder, "RevuPackage.ico,0"), pExePath);
            this.RepairFileAssociation(".bhx", Properties.Resources.StrBhxTitle, Path.Combine(iconFolder, "RevuHatchPatternSet.ico,0"), pExePath);
            this.RepairFileAssociation(".blx", Properties.Resources.StrBlxTitle, Path.Combine(iconFolder, "RevuLineStyleSet.ico,0"), pExePath);
            this.RepairFileAssociation(".bpx", Properties.Resources.StrBpxTitle, Path.Combine(iconFolder, "RevuProfile.ico,0"), pExePath);
            this.RepairFileAssociation(".btx", Properties.Resources.StrBtxTitle, Path.Combine(iconFolder, "RevuToolSet.ico,0"), pExePath);
            RepairFileAssociation(".studio", Properties.Resources.StrDotStudioTitle, Path.Combine(iconFolder, "studio-document.ico,0"), pExePath);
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
                    RegistryKey extensionKey = Registry.ClassesRoot.CreateSubKey(pExtension);
                    extensionKey.SetValue((string)null, (object)name);
                    RegistryKey subKey = extensionKey.CreateSubKey(name);
                    RegistryKey shellNewKey = subKey.CreateSubKey("ShellNew");
                    RegistryKey persistentHandlerKey = extensionKey.CreateSubKey("PersistentHandler");
                    persistentHandlerKey.SetValue((string)null, (object)"{5e941d80-bf96-11cd-b579-08002b30bfeb}");
                    persistentHandlerKey.Close();
                    shellNewKey.Close();
                    subKey.Close();
                    extensionKey.Close();
                }
                RegistryKey progIdKey = Registry.ClassesRoot.CreateSubKey(name);
                progIdKey.SetValue((string)null, (object)pTitle);
                if (pIsProtocol)
                {
                    // These values mark the key as a URL protocol handler. The empty "URL
                    // Protocol" value is what Windows looks for.
                    progIdKey.SetValue("BrowserFlags", (object)8, RegistryValueKind.DWord);
                    progIdKey.SetValue("EditFlags", (object)2, RegistryValueKind.DWord);
                    progIdKey.SetValue("URL Protocol", (object)"");
                }
                else if (setEditFlags)
                    progIdKey.SetValue("EditFlags", (object)new byte[4]
                    {
            (byte) 0,
            (byte) 0,
            (byte) 1,
            (byte) 0
                    }, RegistryValueKind.Binary);
                RegistryKey iconKey = progIdKey.CreateSubKey("DefaultIcon");
                iconKey.SetValue((string)null, (object)pIconPath);
                RegistryKey shellKey = progIdKey.CreateSubKey("shell");
                RegistryKey openKey = shellKey.CreateSubKey("Open");
                if (useImportVerb)
                    openKey.SetValue((string)null, (object)Properties.Resources.StrImport);
                RegistryKey commandKey = openKey.CreateSubKey("command");
                commandKey.SetValue((string)null, (object)string.Format("\"{0}\" \"%1\"", (object)pRevuExePath));
                commandKey.Close();
                openKey.Close();
                shellKey.Close();
                iconKey.Close();
                progIdKey.Close();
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
                    string progId = (string)registryKey.GetValue((string)null, (object)"");
                    isDefault = progId == "RedlinePDFfile";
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
                    string iconPath = registryKey.GetValue((string)null) as string;
                    registryKey.Close();
                    if (iconPath != null && Environment.Is64BitOperatingSystem)
                        return !iconPath.Contains("(x86)");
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
                string startMenuFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Microsoft\\Windows\\Start Menu\\Programs\\Mirilix Software");
                string cachedShortcutsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Mirilix Software\\Cached Shortcuts");
                if (pInstalling)
                {
                    // Moving shortcuts on install applies only when more than one version is
                    // present and one of them is "2015".
                    if (AdminManager.RevuVersions.Count <= 1)
                        return;
                    string sourceDirName = string.Empty;
                    foreach (string version in AdminManager.RevuVersions)
                    {
                        if (version == "2015")
                            sourceDirName = string.Format("{0} {1}", (object)"Revu", (object)version);
                    }
                    if (string.IsNullOrEmpty(sourceDirName))
                        return;
                    AdminManager.log.Debug("MoveOldShortcuts", "Moving Revu 2015 shortcuts to new subfolder");
                    string destDirName = Path.Combine(startMenuFolder, sourceDirName);
                    if (Directory.Exists(sourceDirName))
                        return;
                    string helpFolder = Path.Combine(destDirName, Properties.Resources.StrHelp);
                    string extremeFolder = Path.Combine(helpFolder, "eXtreme");
                    string[] shortcutFiles = BBDirectory.GetFilesSafe(startMenuFolder, "*", SearchOption.TopDirectoryOnly);
                    Directory.CreateDirectory(destDirName);
                    foreach (string shortcutFile in shortcutFiles)
                    {
                        string fileName = Path.GetFileName(shortcutFile);
                        string destFileName = Path.Combine(destDirName, fileName);
                        // The Administrator shortcut is kept aside in the Cached Shortcuts folder
                        // instead of the version subfolder. The uninstall branch moves it back.
                        if (fileName == "Mirilix Administrator.lnk")
                        {
                            destFileName = Path.Combine(cachedShortcutsFolder, "Mirilix Administrator.lnk");
                            if (!Directory.Exists(cachedShortcutsFolder))
                                Directory.CreateDirectory(cachedShortcutsFolder);
                        }
                        File.Move(shortcutFile, destFileName);
                    }
                    string oldHelpFolder = Path.Combine(startMenuFolder, Properties.Resources.StrHelp);
                    if (Directory.Exists(oldHelpFolder))
                    {
                        foreach (string helpFile in BBDirectory.GetFilesSafe(oldHelpFolder, "*", SearchOption.AllDirectories))
                        {
                            string fileName = Path.GetFileName(helpFile);
                            string destFileName = Path.Combine(destDirName, fileName);
                            // Help files keep their eXtreme or Help subfolder under the new
                            // version folder. All other files go to its root.
                            if (Path.GetDirectoryName(helpFile).EndsWith("eXtreme"))
                            {
                                if (!Directory.Exists(extremeFolder))
                                    Directory.CreateDirectory(extremeFolder);
                                destFileName = Path.Combine(extremeFolder, fileName);
                            }
                            else if (Path.GetDirectoryName(helpFile).EndsWith(Properties.Resources.StrHelp))
                            {
                                if (!Directory.Exists(helpFolder))
                                    Directory.CreateDirectory(helpFolder);
                                destFileName = Path.Combine(helpFolder, fileName);
                            }
                            File.Move(helpFile, destFileName);
                        }
                    }
                    if (!Directory.Exists(Path.Combine(startMenuFolder, Properties.Resources.StrHelp)))
                        return;
                    Directory.Delete(Path.Combine(startMenuFolder, Properties.Resources.StrHelp), true);
                }
                else
                {
                    foreach (string versionFolder in Directory.GetDirectories(startMenuFolder))
                    {
                        // The reverse branch processes only the "Revu 2015" folder, then stops
                        // after the first match.
                        if (!(Path.GetFileName(versionFolder) != "Revu 2015"))
                        {
                            string rootHelpFolder = Path.Combine(Path.GetDirectoryName(versionFolder), Properties.Resources.StrHelp);
                            string rootExtremeFolder = Path.Combine(rootHelpFolder, "eXtreme");
                            foreach (string versionFile in BBDirectory.GetFilesSafe(versionFolder, "*", SearchOption.AllDirectories))
                            {
                                if (pDeleteMode)
                                {
                                    File.Delete(versionFile);
                                }
                                else
                                {
                                    string fileName = Path.GetFileName(versionFile);
                                    string destFileName = Path.Combine(startMenuFolder, fileName);
                                    if (Path.GetDirectoryName(versionFile).EndsWith("eXtreme"))
                                    {
                                        if (!Directory.Exists(rootExtremeFolder))
                                            Directory.CreateDirectory(rootExtremeFolder);
                                        destFileName = Path.Combine(rootExtremeFolder, fileName);
                                    }
                                    else if (Path.GetDirectoryName(versionFile).EndsWith(Properties.Resources.StrHelp))
                                    {
                                        if (!Directory.Exists(rootHelpFolder))
                                            Directory.CreateDirectory(rootHelpFolder);
                                        destFileName = Path.Combine(rootHelpFolder, fileName);
                                    }
                                    File.Move(versionFile, destFileName);
                                }
                            }
                            string adminShortcutPath = Path.Combine(cachedShortcutsFolder, "Mirilix Administrator.lnk");
                            if (File.Exists(adminShortcutPath))
                            {
                                if (pDeleteMode)
                                    File.Delete(adminShortcutPath);
                                else
                                    File.Move(adminShortcutPath, Path.Combine(startMenuFolder, "Mirilix Administrator.lnk"));
                                // Directory.Delete without recursion throws when the cached folder
                                // still holds other files, and the outer catch logs that.
                                Directory.Delete(cachedShortcutsFolder);
                            }
                            Directory.Delete(versionFolder, true);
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
                string prefsFilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), path);
                string directoryName = Path.GetDirectoryName(prefsFilePath);
                if (!Directory.Exists(directoryName))
                    Directory.CreateDirectory(directoryName);
                File.Copy(pRevuPrefsPath, prefsFilePath, true);
                // The copied preferences file is made writable, so that Revu can later save over a
                // read-only source copy.
                new FileInfo(prefsFilePath).IsReadOnly = false;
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
                string baseKeyName = "HKEY_LOCAL_MACHINE\\" + AdminConst.REG_KEY_MIRILIX_BASE;
                string wowKeyName = "HKEY_LOCAL_MACHINE\\" + AdminConst.REG_KEY_MIRILIX_WOW;
                // The stored value is the inverse: disabling analytics writes TrackingAllowed as
                // 0.
                Registry.SetValue(baseKeyName, "TrackingAllowed", (object)!value, RegistryValueKind.DWord);
                if (!Environment.Is64BitOperatingSystem)
                    return;
                Registry.SetValue(wowKeyName, "TrackingAllowed", (object)!value, RegistryValueKind.DWord);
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
            XmlNode profileManagerPathNode = doc.SelectSingleNode("//Record[@Key='ProfileManager']/Path");
            XmlNode searchFolderNode = doc.SelectSingleNode("//Record[@Key='Search']/Folder");
            XmlNode explorerValidPathNode = doc.SelectSingleNode("//Record[@Key='FileManager']/Explorer/ValidPath");
            XmlNode eulaUserNode = doc.SelectSingleNode("//Record[@Key='Eula']/User");
            profileManagerPathNode.InnerText = PreferenceCan.GetPreferenceCanLocation();
            searchFolderNode.InnerText = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Documents";
            explorerValidPathNode.InnerText = Environment.GetEnvironmentVariable("USERPROFILE") + "\\Documents";
            eulaUserNode.InnerText = Environment.UserName;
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
                string exePath = Path.Combine(revuLaunchFolder, this.m_sExeName + ".exe");
                Process process = Process.Start(exePath);
                if (process == null || process.HasExited)
                {
                    AdminManager.log.Warn("AdminManager.RelaunchRevu", "Could not start the process using path: " + exePath);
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
