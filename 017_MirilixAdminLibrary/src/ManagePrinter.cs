using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
#region Using Directives
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.Win32;
using Mirilix.Core.Logger;
using SelviDex.GUI;
using SDKFolderOptionsForm = SelviDex.GUI.FolderOptionsForm;
using SelviDex;
using Mirilix.Brewery;
using System.Diagnostics;
using System.Security.Principal;
using System.Threading;
using Mirilix.Core.Utilities;
using GDI = System.Drawing;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Brand;
using Mirilix.Plugin.Localization;
#endregion
namespace Mirilix.Admin.Library
{
    /// <summary>
    /// This class manages the printer.
    /// </summary>
    public class ManagePrinter
    {
        #region Private Constants
        private const string CLASS_NAME = "ManageNetConfig.";
        private const string CONTEXT_MENU_HANDLER_NAME = "Mirilix.ContextMenuHandler.dll";
        private const string BACKUP_CONTEXT_MENU_HANDLER_NAME = "Mirilix.ContextMenuHandler.bak";
        private const string INSTALL_PRINTER_DLL = "InstallPrinter6.dll";
        private const string REVU_FOLDER = "Mirilix Software\\Mirilix Revu\\{0}\\Revu";
        private const string PRINTER_DRIVER_KEY_FORMAT = "Software\\Mirilix Software\\{0}\\Brewery\\V45\\Printer Driver";
        #endregion

        #region Private Fields
        /// <summary>
        /// The Admin Manager.
        /// </summary>
        private AdminManager m_oAdminManager = null;
        /// <summary>
        /// The Brewery Utilities.
        /// </summary>
        private Mirilix.Admin.Library.Brewery.BrewUtilities m_oBrewUtil; // 099's Brewery/Utilities.cs is BrewUtilities (built in the core)
        /// <summary>
        /// The System Image Resolution & DPIs.
        /// </summary>
        private List<ImageResDPI> m_oImageResDPIs;
        private bool m_bImageResPDIRefresh;
        private IBBRegistry _registry;
        #endregion
        #region Private Printer
        private bool m_bPromptFileName;
        private bool m_bDeleteTempPS;
        private bool m_bOpenInViewer;
        /// <summary>
        /// The Stapler Context Menu Handler.
        /// </summary>
        private bool m_bStaplerContextMenuHandler;
        private string m_sUseLastFolder;
        private string m_sProjectsFolder;
        private string m_sDefaultPage;
        private string m_sMonitorExe;
        private string m_sPrinterPortName;
        private string m_sPrinterDriverName;
        private string m_sPrinterName;
        /// <summary>
        /// The EPS Print Monitor Application.
        /// </summary>
        private Process m_oMicroBrewProcess;
        #endregion

        /// <summary>
        /// This class' constructor.
        /// </summary>
        /// <param name="pAdminManager">
        /// Admin manager.
        /// </param>
        internal ManagePrinter(AdminManager pAdminManager)
        {
            // The registry wrapper comes from a factory, so every read and write in this class
            // goes through IBBRegistry rather than Microsoft.Win32 directly, except where
            // Registry.LocalMachine is used by name.
            this._registry = BBRegistryFactory.GetRegistry();
            this.m_oAdminManager = pAdminManager;
            m_oBrewUtil = new Mirilix.Admin.Library.Brewery.BrewUtilities();
            m_bPromptFileName = false;
            m_bDeleteTempPS = false;
            m_bOpenInViewer = false;
            m_bStaplerContextMenuHandler = true;
            m_sUseLastFolder = "";
            m_sProjectsFolder = "";
            m_sDefaultPage = "";
            m_sMonitorExe = "";
            // The port name is the only printer field fixed here; driver and printer names stay
            // empty until PrinterLoadValues runs.
            m_sPrinterPortName = "DRADEZAPORT";
            m_sPrinterDriverName = "";
            m_sPrinterName = "";
            m_oImageResDPIs = null;
            m_bImageResPDIRefresh = false;
            m_oMicroBrewProcess = null;
        }
        #region Public Properties

        /// <summary>
        /// Image resolutions and DPIs.
        /// </summary>
        public List<ImageResDPI> ImageResDPIs { get { return m_oImageResDPIs; } }
        /// <summary>
        /// Should the Image Resolutions be refreshed.
        /// </summary>
        public bool ImageResPDIRefresh
        {
            get { return m_bImageResPDIRefresh; }
            set { m_bImageResPDIRefresh = value; }
        }
        /// <summary>
        /// Prompt for filename.
        /// </summary>
        public bool PromptFileName
        {
            get { return m_bPromptFileName; }
            set { m_bPromptFileName = value; }
        }
        /// <summary>
        /// Delete temporary PS Files.
        /// </summary>
        public bool DeleteTempPS
        {
            get { return m_bDeleteTempPS; }
            set { m_bDeleteTempPS = value; }
        }
        /// <summary>
        /// Open in viewer.
        /// </summary>
        public bool OpenInViewer
        {
            get { return m_bOpenInViewer; }
            set { m_bOpenInViewer = value; }
        }
        /// <summary>
        /// Stapler Context menu handler.
        /// </summary>
        public bool StaplerContextMenuHandler
        {
            get { return m_bStaplerContextMenuHandler; }
            set { m_bStaplerContextMenuHandler = value; }
        }
        /// <summary>
        /// Default page.
        /// </summary>
        public string DefaultPage
        {
            get { return m_sDefaultPage; }
            set { m_sDefaultPage = value; }
        }
        /// <summary>
        /// Monitor application.
        /// </summary>
        public string MonitorExe
        {
            get { return m_sMonitorExe; }
            set { m_sMonitorExe = value; }
        }
        /// <summary>
        /// This printer port name.
        /// </summary>
        public string PrinterPortName
        {
            get { return m_sPrinterPortName; }
        }
        /// <summary>
        /// This printer driver name.
        /// </summary>
        public string PrinterDriverName
        {
            get { return m_sPrinterDriverName; }
        }
        /// <summary>
        /// This printer name.
        /// </summary>
        public string PrinterName
        {
            get { return m_sPrinterName; }
        }
        /// <summary>
        /// The EPS Print Monitor/Print Spooler Process.
        /// </summary>
        public Process MicroBrewProcess
        {
            get
            {
                // A cached process that has exited is dropped and a fresh search is made, so
                // callers never get back a process this getter has just seen exit; the result can
                // still be null.
                if (m_oMicroBrewProcess != null)
                {
                    if (m_oMicroBrewProcess.HasExited)
                    {
                        m_oMicroBrewProcess = null;
                        RefreshMonitorProcess();
                    }
                }
                return m_oMicroBrewProcess;
            }
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// This method loads all of the application's settings from the current user's registry.
        /// </summary>
        /// <returns>
        /// Returns true if the application's setting were loaded successfully, otherwise false is returned.
        /// </returns>
        public bool Load()
        {
            const string METHOD_NAME = CLASS_NAME + "Load";
            bool lReturnValue = true;

            try
            {
                AdminManager.log.Begin(METHOD_NAME);
                IBBRegistryKey lPrinterDriverKey = null;
                IBBRegistryKey lPrinterDriverKeyLM = null;

                try
                {
                    string lPrinterDriverKeyPath = string.Format(PRINTER_DRIVER_KEY_FORMAT, AdminManager.DominantRevuVersion);
                    // CreateSubKey on the user hive makes the key if it is absent, so a first run
                    // reads every default below instead of failing.
                    lPrinterDriverKey = this._registry.CurrentUser.CreateSubKey(lPrinterDriverKeyPath);
                    // OpenSubKey on the machine hive returns no key when it is absent; the
                    // context-menu flag then takes its default.
                    lPrinterDriverKeyLM = this._registry.LocalMachine.OpenSubKey(lPrinterDriverKeyPath);
                    // Each flag is true only for the exact string "1"; a missing value defaults to
                    // "1", so a fresh user sees all three options on.
                    m_bPromptFileName = ("1" == (string)lPrinterDriverKey.GetValue("PromptForFileName", "1"));
                    m_bDeleteTempPS = ("1" == (string)lPrinterDriverKey.GetValue("DeleteTargetPs", "1"));
                    m_bOpenInViewer = ("1" == (string)lPrinterDriverKey.GetValue("OpenInViewer", "1"));
                    // The context-menu flag is read from the machine hive, not the user hive,
                    // because the shell extension is shared by every user.
                    m_bStaplerContextMenuHandler = ("1" ==
                        (string)(lPrinterDriverKeyLM != null ? lPrinterDriverKeyLM.GetValue("StaplerContextMenuHandler", "1") : "1"));
                    m_sUseLastFolder = (string)lPrinterDriverKey.GetValue("UseLastFolder", "0");
                    m_sProjectsFolder = (string)lPrinterDriverKey.GetValue("ProjectsFolder", AdminConst.BREW_DEFAULT_PROJECTS_FOLDER);
                    m_sDefaultPage = (string)lPrinterDriverKey.GetValue("DefaultPageSize", AdminConst.BREW_DEFAULT_DEFAULT_PAGE_SIZE);
                    lPrinterDriverKey.Close();
                    if (lPrinterDriverKeyLM != null)
                        lPrinterDriverKeyLM.Close();
                }
                catch (Exception e)
                {
                    AdminManager.log.Err(null, null, e);
                }

                // This part runs even when the inner block failed, so the monitor path and
                // resolution list still load with default flags.
                IBBRegistryKey lBreweryKeyLocal = this._registry.LocalMachine.OpenSubKey(AdminConst.BREWERY_REG_KEY);
                if (lBreweryKeyLocal != null)
                {
                    string lInstallDir = (string)lBreweryKeyLocal.GetValue("InstallFolder");
                    lBreweryKeyLocal.Close();
                    // With no InstallFolder value the path becomes "\BBPrint.exe", since
                    // concatenating null yields an empty string.
                    m_sMonitorExe = lInstallDir + "\\BBPrint.exe";
                }
                // Passing true forces the list to be rebuilt from the registry, discarding any
                // unsaved edits.
                ReloadImageResDPIs(true);
                PrinterLoadValues();
                RefreshMonitorProcess();
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
            return lReturnValue;
        }
        /// <summary>
        /// This method refreshes the Printer's Name and Driver Name.
        /// </summary>
        /// <returns>
        /// Returns true if the printer settings were loaded, otherwise false is returned.
        /// </returns>
        public bool PrinterLoadValues()
        {
            try
            {
                m_sPrinterDriverName = m_oBrewUtil.Printer.DriverName;
                m_sPrinterName = m_oBrewUtil.Printer.Name;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "Load", null, e);
                return false;
            }
            return true;
        }
        /// <summary>
        /// This method refreshes the EPS Print Monitor Process.
        /// </summary>
        /// <returns>
        /// Returns true if the EPS Print Monitor Process was refreshed successfully, otherwise false is returned.
        /// </returns>
        public bool RefreshMonitorProcess()
        {
            try
            {
                // Only a monitor in the caller's own session is kept, so under fast user switching
                // another user's BBPrint is not picked up; if several match, the last one
                // enumerated wins.
                int lCurrentSessionId = Process.GetCurrentProcess().SessionId;
                Process[] lPrintMonitors = Process.GetProcessesByName("BBPrint");
                foreach (Process lProcess in lPrintMonitors)
                {
                    // The field is only assigned, never cleared, so when no match is found the
                    // previous value stays.
                    if (lProcess.ProcessName == "BBPrint" && lProcess.SessionId == lCurrentSessionId)
                        m_oMicroBrewProcess = lProcess;
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "RefreshMonitorProcess", null, e);
                return false;
            }
            return true;
        }
        #endregion
        #region Private Methods
        /// <summary>
        /// This method enables or disables the shell extension.
        /// </summary>
        /// <param name="pEnable">True if the shell extension should be enabled, otherwise false should be passed in.</param>
        private void EnableDisableShellExtension(bool pEnable)
        {
            string revuFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles), string.Format(REVU_FOLDER, AdminManager.DominantRevuVersion));

            // Enabling renames the .bak file back to the .dll; disabling renames the .dll to .bak,
            // which keeps the shell from loading it while keeping the file.
            string fromFileName = pEnable ? BACKUP_CONTEXT_MENU_HANDLER_NAME : CONTEXT_MENU_HANDLER_NAME;
            fromFileName = revuFolder + "\\" + fromFileName;
            string toFileName = pEnable ? CONTEXT_MENU_HANDLER_NAME : BACKUP_CONTEXT_MENU_HANDLER_NAME;
            toFileName = revuFolder + "\\" + toFileName;

            // When the source is absent nothing happens, so calling this twice in the same
            // direction is harmless; File.Move throws if the target already exists.
            if (File.Exists(fromFileName))
            {
                File.Move(fromFileName, toFileName);
            }
        }

        /// <summary>
        /// Returns false on any failure, so an error reading the identity is treated as no admin
        /// rights.
        /// </summary>
        private bool IsUserAdministrator()
        {
            bool isAdmin;
            try
            {
                WindowsIdentity user = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(user);
                isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
            catch (UnauthorizedAccessException)
            {
                isAdmin = false;
            }
            catch (Exception)
            {
                isAdmin = false;
            }
            return isAdmin;
        }

        /// <summary>
        /// This method determines if the shell extension needs to be updated, and then updates it, if it does.
        /// </summary>
        private void UpdateContextMenuHandler()
        {
            // determine if the shell extension needs to be updated.
            string printerDriverKeyPath = string.Format(PRINTER_DRIVER_KEY_FORMAT, AdminManager.DominantRevuVersion);
            RegistryKey lPrinterDriverKey = Registry.LocalMachine.OpenSubKey(printerDriverKeyPath);
            // get the state of the enabled flag stored in the registry.
            // have to query the state in the registry instead of
            // depending on the value of the form's checkbox to
            // fix bug #31722.
            bool stateRegKeyEnabled =
                ("1" == (string)(lPrinterDriverKey != null ? lPrinterDriverKey.GetValue("StaplerContextMenuHandler", "1") : "1"));
            // A non-admin cannot write the machine key, so only a changed value is reported and
            // nothing is written or renamed.
            if (!IsUserAdministrator())
            {
                if (this.m_bStaplerContextMenuHandler != stateRegKeyEnabled)
                {
                    MessageBox.Show(CoreLoc.Translated.MsgErrorSettingContextMenuHandler, UtilitiesFactory.Worker.GetBrand().SubProductAdmin, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                if (lPrinterDriverKey != null)
                    lPrinterDriverKey.Close();
                return;
            }
            if (lPrinterDriverKey != null)
                lPrinterDriverKey.Close();
            // Reopened with CreateSubKey because the key from OpenSubKey is read-only and SetValue
            // would fail.
            lPrinterDriverKey = Registry.LocalMachine.CreateSubKey(printerDriverKeyPath);
            lPrinterDriverKey.SetValue("StaplerContextMenuHandler", (this.m_bStaplerContextMenuHandler ? "1" : "0"));
            lPrinterDriverKey.Close();
            // The file is renamed only when the new choice differs from the value read before the
            // write, so the rename happens once per change.
            if (this.m_bStaplerContextMenuHandler != stateRegKeyEnabled)
            {
                this.EnableDisableShellExtension(this.m_bStaplerContextMenuHandler);
            }
        }
        #endregion

        /// <summary>
        /// This method saves all of the application's settings into the current user's registry as well
        /// as Local Machine.
        /// </summary>
        public bool Save()
        {
            try
            {
                string printerDriverKeyPath = string.Format(PRINTER_DRIVER_KEY_FORMAT, AdminManager.DominantRevuVersion);
                // DefaultPageSize is not written here; SetPageSize writes it itself, to both
                // hives.
                IBBRegistryKey lPrinterDriverKey = this._registry.CurrentUser.CreateSubKey(printerDriverKeyPath);
                lPrinterDriverKey.SetValue("PromptForFileName", (m_bPromptFileName ? "1" : "0"));
                lPrinterDriverKey.SetValue("DeleteTargetPs", (m_bDeleteTempPS ? "1" : "0"));
                lPrinterDriverKey.SetValue("OpenInViewer", (m_bOpenInViewer ? "1" : "0"));
                lPrinterDriverKey.SetValue("UseLastFolder", this.m_sUseLastFolder);
                lPrinterDriverKey.SetValue("ProjectsFolder", this.m_sProjectsFolder);

                lPrinterDriverKey.Close();

                // Resolutions are saved before the context-menu step so that a message box or
                // failure there does not stop them being stored.
                SaveImageResDPIs();

                UpdateContextMenuHandler();
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                // This End has no matching Begin in this method.
                AdminManager.log.End(null);
            }
            return true;
        }
        /// <summary>
        /// This method sets the default page size to Letter.
        /// </summary>
        public void SetPageSize()
        {
            SetPageSize("Letter");
        }
        /// <summary>
        /// This method sets the printer's default page size
        /// </summary>
        /// <param name="pPageSize">The paper size ("A4" or "Letter")</param>
        public void SetPageSize(string pPageSize)
        {
            try
            {
                string printerDriverKeyPath = string.Format(PRINTER_DRIVER_KEY_FORMAT, AdminManager.DominantRevuVersion);
                IBBRegistryKey breweryKey = _registry.LocalMachine.OpenSubKey(AdminConst.BREWERY_REG_KEY);
                if (breweryKey != null)
                {
                    string installDir = (string)breweryKey.GetValue("InstallFolder");
                    if (string.IsNullOrEmpty(installDir))
                    {
                        installDir = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ProgramFiles), string.Format(REVU_FOLDER, AdminManager.DominantRevuVersion));
                    }
                    // The PPD files live in a per-platform subfolder, e.g. "<install>\Win64\" on a
                    // 64-bit system; the trailing backslash lets file names be appended directly.
                    string platformDir = Win32Util.IsX64 ? "Win64\\" : "Win2000\\";
                    string sharedDir = Path.Combine(installDir, platformDir);
                    breweryKey.Close();
                    // copy <platformDir>BbPs2Pdf_<Size>.ppd to <platformDir>BbPs2Pdf.ppd
                    if (pPageSize == "A4")
                    {
                        File.Copy(sharedDir + "BbPs2Pdf_A4.ppd", sharedDir + "BbPs2Pdf.ppd", true);
                    }
                    else
                    {
                        File.Copy(sharedDir + "BbPs2Pdf_Letter.ppd", sharedDir + "BbPs2Pdf.ppd", true);
                    }
                    // <platformDir>BbPs2Pdf.ppd timestamp should most-recent of all printer driver files
                    File.SetLastWriteTime(sharedDir + "BbPs2Pdf.ppd", DateTime.Now);
                    // set DefaultPageSize for BbPs2Pdf_<Size>.ppd
                    IBBRegistryKey printerDriverKey = this._registry.CurrentUser.CreateSubKey(printerDriverKeyPath);
                    printerDriverKey.SetValue("DefaultPageSize", pPageSize);
                    printerDriverKey.Close();
                    // The same value goes to both hives so the user setting and the machine
                    // default agree.
                    printerDriverKey = this._registry.LocalMachine.CreateSubKey(printerDriverKeyPath);
                    printerDriverKey.SetValue("DefaultPageSize", pPageSize);
                    printerDriverKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
        }
        /// <summary>
        /// Reloads the Image Resolution and DPIs from the registry, if pReloadFromReg is true.
        /// </summary>
        /// <param name="pReloadFromReg">Reload from the registry.</param>
        public void ReloadImageResDPIs(bool pReloadFromReg)
        {
            try
            {
                // The non-short-circuit | evaluates both sides; the result matches ||. With false
                // and an existing list, the list is kept and only re-sorted.
                if (m_oImageResDPIs == null | pReloadFromReg)
                {
                    m_oImageResDPIs = new List<ImageResDPI>();
                    IBBRegistryKey imageResKey = this._registry.LocalMachine.OpenSubKey(AdminConst.BREWERY_IMAGERES_REG_KEY);
                    if (imageResKey != null)
                    {
                        string[] valuenames = imageResKey.GetValueNames();
                        foreach (string imageDPI in valuenames)
                        {
                            // One entry per registry value name; the ImageResDPI constructor reads
                            // that value from the open key.
                            m_oImageResDPIs.Add(new ImageResDPI(imageResKey, imageDPI));
                        }
                        imageResKey.Close();
                    }
                }
                m_oImageResDPIs.Sort();
                // The flag tells callers the list changed and displays should be rebuilt; it is
                // set even when nothing was reloaded.
                m_bImageResPDIRefresh = true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "ReloadImageResDPIs", null, e);
            }
        }
        /// <summary>
        /// Saves resolution image and DPIs into the Local Machine registry.
        /// </summary>
        public void SaveImageResDPIs()
        {
            try
            {
                if (m_oImageResDPIs != null)
                {
                    List<string> lstRegPath = new List<string>();
                    lstRegPath.Add(AdminConst.BREWERY_IMAGERES_REG_KEY);
                    // On 64-bit Windows the list is also written to the 32-bit registry view so
                    // both kinds of reader see the same resolutions.
                    if (Win32Util.IsX64)
                    {
                        lstRegPath.Add(AdminConst.BREWERY_IMAGERES_REG_KEY_WOW32);
                    }

                    foreach (string path in lstRegPath)
                    {
                        IBBRegistryKey imageResKey = this._registry.LocalMachine.CreateSubKey(path);

                        foreach (ImageResDPI imageResDpi in m_oImageResDPIs)
                        {
                            imageResDpi.Save(imageResKey);
                        }

                        // Delete any in the registry that do not exist in the oImageResDPIs list
                        string[] valuenames = imageResKey.GetValueNames();
                        foreach (string valuename in valuenames)
                        {
                            if (!ImageResExists(valuename))
                            {
                                imageResKey.DeleteValue(valuename);
                            }
                        }

                        imageResKey.Close();
                    }
                }
                // Reached even when the list is null; the resulting exception is caught and
                // logged.
                m_oImageResDPIs.Sort();
                m_bImageResPDIRefresh = true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err("FormPbMngr.SaveResolutionImageDPIs", null, e);
            }
        }
        /// <summary>
        /// This method determines if the specified image resolution exists, by comparing
        /// it with the text of each image resolution in the list.
        /// </summary>
        /// <param name="pImageRes">The image resolution.</param>
        /// <returns>Returns true if the image resolution exists, otherwise false is returned.</returns>
        public bool ImageResExists(string pImageRes)
        {
            // Throws when the list has not been loaded, since the list is null before Load or
            // ImageResDefault.
            foreach (ImageResDPI imageResDpi in m_oImageResDPIs)
            {
                if (imageResDpi.ToString() == pImageRes)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This method puts the image resolution and DPIs back to their defaults.
        /// </summary>
        public void ImageResDefault()
        {
            try
            {
                m_oImageResDPIs = new List<ImageResDPI>();
                // The defaults are created as not deletable, unlike entries added through
                // IMageResAdd, so ImageResDelete refuses them.
                m_oImageResDPIs.Add(new ImageResDPI("72", false));
                m_oImageResDPIs.Add(new ImageResDPI("96", false));
                m_oImageResDPIs.Add(new ImageResDPI("120", false));
                m_oImageResDPIs.Add(new ImageResDPI("150", false));
                m_oImageResDPIs.Add(new ImageResDPI("200", false));
                m_oImageResDPIs.Add(new ImageResDPI("250", false));
                m_oImageResDPIs.Add(new ImageResDPI("300", false));
                m_oImageResDPIs.Add(new ImageResDPI("350", false));
                m_oImageResDPIs.Add(new ImageResDPI("400", false));
                m_oImageResDPIs.Add(new ImageResDPI("450", false));
                m_oImageResDPIs.Add(new ImageResDPI("600", false));
                m_oImageResDPIs.Add(new ImageResDPI("900", false));
                m_oImageResDPIs.Add(new ImageResDPI("1200", false));
                // False keeps the list just built and only sorts it; the registry is untouched
                // until SaveImageResDPIs.
                ReloadImageResDPIs(false);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// This method displays the printer's name.
        /// </summary>
        public void ShowPrinterName(IWin32Window pOwner)
        {
            MessageBox.Show(pOwner, "Printer Name : " + m_oBrewUtil.Printer.Name, AdminConst.APP_NAME);
        }
        /// <summary>
        /// This method sets the current printers DPI 
        /// </summary>
        /// <param name="pDPI">The Printer's DPI</param>
        public void SetPrinterDPI(int pDPI)
        {
            // The driver is set first and outside the try, so a failure there throws to the caller
            // and nothing is stored.
            m_oBrewUtil.Printer.SetDPI(pDPI);
            try
            {
                string printerDriverKeyPath = string.Format(PRINTER_DRIVER_KEY_FORMAT, AdminManager.DominantRevuVersion);
                RegistryKey printerDriverKey = Registry.LocalMachine.CreateSubKey(printerDriverKeyPath);
                if (printerDriverKey != null)
                {
                    // Stored as an integer, unlike the other values in this key, which are
                    // strings.
                    printerDriverKey.SetValue("DefaultDPI", pDPI);
                    printerDriverKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(CLASS_NAME + "SetPrinterDPI", null, e);
            }
        }
        /// <summary>
        /// This method shows the folder options.
        /// </summary>
        public void ShowFolderOptions(IWin32Window pOwner)
        {
            DataHash dataHash = new DataHash();
            dataHash.SetString("UseLastFolder", m_sUseLastFolder);
            dataHash.SetString("ProjectsFolder", m_sProjectsFolder);
            // The dialog edits the hash in place; fields change only on OK, and are written to the
            // registry only by Save.
            SDKFolderOptionsForm frm = new SDKFolderOptionsForm(dataHash, "UseLastFolder");
            if (frm.ShowDialog(pOwner) == DialogResult.OK)
            {
                m_sUseLastFolder = dataHash.GetString("UseLastFolder");
                m_sProjectsFolder = dataHash.GetString("ProjectsFolder");
            }
            frm.Dispose();
        }
        /// <summary>
        /// This method restarts the EPS Print Monitor
        /// </summary>
        public void MonitorRestart(PrintMonitorKillTypes pKillType)
        {
            const string METHOD_NAME = CLASS_NAME + "MonitorRestart";
            try
            {
                AdminManager.log.Begin(METHOD_NAME + " " + pKillType.ToString());
                IBBRegistryKey lBreweryKeyLocal = this._registry.LocalMachine.OpenSubKey(AdminConst.BREWERY_REG_KEY);
                if (lBreweryKeyLocal != null)
                {
                    String lInstallDir = lBreweryKeyLocal.GetValue("InstallFolder")?.ToString();
                    string lMonitorExe = lInstallDir + "\\BBPrint.exe";
                    lBreweryKeyLocal.Close();
                    Process lMonitorProcess = new Process();
                    lMonitorProcess.StartInfo.FileName = lMonitorExe;
                    switch (pKillType)
                    {
                        case PrintMonitorKillTypes.Kill:
                            // "-x", "-X" and "-r" are passed to BBPrint.exe for the three kill
                            // types.
                            lMonitorProcess.StartInfo.Arguments = "-x";
                            break;
                        case PrintMonitorKillTypes.KillAll:
                            lMonitorProcess.StartInfo.Arguments = "-X";
                            break;
                        case PrintMonitorKillTypes.Restart:
                            lMonitorProcess.StartInfo.Arguments = "-r";
                            break;
                    }
                    // Start up the Print Monitor process.
                    lMonitorProcess.Start();

                    // Wait for the process to make a clean exit.
                    try
                    {
                        if (m_oMicroBrewProcess != null)
                        {
                            // The cached process gets five seconds to exit after the command, then
                            // is killed; for Restart this is the old monitor being replaced.
                            m_oMicroBrewProcess.WaitForExit(5000);
                            if (!m_oMicroBrewProcess.HasExited)
                            {
                                m_oMicroBrewProcess.Kill();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        AdminManager.log.Err(null, null, e);
                    }

                    if (pKillType == PrintMonitorKillTypes.KillAll)
                    {
                        // restartType == RestartType.Kill means kill only the current user's
                        // spooler processes. restartType == RestartType.KillAll means kill
                        // the current user's spooler processes as well as any other user
                        // spooler processes.
                        try
                        {
                            // This kills every BBPrint regardless of session, including any
                            // started above; one failed Kill stops the rest.
                            Process[] lDeathStarSpoolers = Process.GetProcessesByName("BBPrint");
                            if (lDeathStarSpoolers != null)
                            {
                                foreach (Process lProcess in lDeathStarSpoolers)
                                {
                                    lProcess.Kill();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            AdminManager.log.Err(null, null, e);
                        }
                    }

                    // Clear the process descriptor no matter how we got here,
                    // we may or may not still have one - the loop
                    // below will update it if we do
                    m_oMicroBrewProcess = null;

                    try
                    {
                        // At most two one-second polls for the new monitor.
                        int lTimeOutTime = 2;
                        while (m_oMicroBrewProcess == null && lTimeOutTime > 0)
                        {
                            lTimeOutTime--;
                            Thread.Sleep(1000);

                            // Cache the new process
                            int lCurrentSessionId = Process.GetCurrentProcess().SessionId;
                            Process[] lPrintMonitors = Process.GetProcessesByName("BBPrint");
                            foreach (Process lProcess in lPrintMonitors)
                            {
                                if (lProcess.ProcessName == "BBPrint" && lProcess.SessionId == lCurrentSessionId)
                                    m_oMicroBrewProcess = lProcess;
                            }

                            if (pKillType == PrintMonitorKillTypes.Restart)
                            {
                                // If we weren't able to find the spooler process the long way, 
                                // try creating another one
                                if (m_oMicroBrewProcess == null && lTimeOutTime > 0)
                                {
                                    lMonitorProcess = new Process();
                                    lMonitorProcess.StartInfo.FileName = lMonitorExe;
                                    lMonitorProcess.Start();
                                }
                            }
                            else
                            {
                                // The process is kill we don't need to restart. This will also
                                // break the timeout loop.
                                lTimeOutTime = 0;
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        AdminManager.log.Err(CLASS_NAME + "MonitorRestart", null, e);
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }
        /// <summary>
        /// This method installs the printer using admin's installed revu version.
        /// </summary>
        public bool PrinterInstall(string revuYear)
        {
            // With no year given, the year of the running product is used.
            if (string.IsNullOrEmpty(revuYear))
            {
                revuYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
            }
            bool lSuccess = false;
            // Copy InstallPrinter6.dll from the brewery installation Folder to %System%
            string lSourceFileName = Path.Combine(Win32Util.GetAlternateSystem32DllFolder(revuYear), INSTALL_PRINTER_DLL);

            // The 2016 product keeps the DLL under a fixed common files path instead of the folder
            // the general helper returns.
            if (string.Compare(revuYear, "2016") == 0)
            {
                string[] revu2016InstallDllFolder = { Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles), "Mirilix Software", "Mirilix Revu", "2016", "System32", INSTALL_PRINTER_DLL };
                lSourceFileName = Path.Combine(revu2016InstallDllFolder);
            }

            string lDestFileName = Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.System), INSTALL_PRINTER_DLL);
            try
            {
                // The DLL is copied into the system folder only for the install call and deleted
                // afterwards; a failed copy is ignored and the install still runs.
                File.Copy(lSourceFileName, lDestFileName, true);
            }
            catch (Exception e)
            {
            }
            // Install the printer.
            lSuccess = m_oBrewUtil.Printer.Install();
            try
            {
                File.Delete(lDestFileName);
            }
            catch (Exception)
            {
            }
            return lSuccess;
        }

        /// <summary>
        ///  <para>This method uninstalls the printer for all Revu versions, and then installs it for the secondary installed version</para>
        ///  <para>This intentional behavior is for the case where the printer was missing after upgrading through the uninstaller.</para>
        /// </summary>
        /// <param name="shouldInstallOtherSxSRevu">
        /// <para>A boolean.</para>
        /// <para><code>true</code> to uninstall both SxS printers and install the other SxS printer in the registry.</para>
        /// <para><code>false (default)</code> to uninstall both SxS printers only.</para>
        /// </param> 
        public bool PrinterUninstall(bool shouldInstallOtherSxSRevu = false)
        {
            // Uninstall runs first and unconditionally; its result is combined with the reinstall
            // result, so either failing gives false.
            bool success = m_oBrewUtil.Printer.Uninstall();
            bool lSuccess = true;

            // The non-short-circuit & means both sides are evaluated; with fewer than two versions
            // nothing is reinstalled.
            if ((AdminManager.RevuVersions.Count > 1) & shouldInstallOtherSxSRevu)
            {
                string lRevuVersionToInstall = AdminManager.RevuVersions[0];
                // Versions are matched by their last two characters, so "2019" matches a year
                // ending "19"; the other installed version is the one reinstalled.
                if (string.Compare(lRevuVersionToInstall.LastNCharacters(2), UtilitiesFactory.Worker.GetBrand().ProductYear.LastNCharacters(2)) == 0)
                {
                    lRevuVersionToInstall = AdminManager.RevuVersions[1];
                }
                lSuccess = PrinterInstall(lRevuVersionToInstall);
            }

            return (success & lSuccess);
        }
        /// <summary>
        /// This method adds the specified image resolution.
        /// </summary>
        public bool IMageResAdd(string pImageResPDI)
        {
            // Duplicates are detected by text only; new entries are deletable, and the list is
            // re-sorted and flagged.
            if (!ImageResExists(pImageResPDI))
            {
                m_oImageResDPIs.Add(new ImageResDPI(pImageResPDI, true));
                ReloadImageResDPIs(false);
                return true;
            }
            return false;
        }
        /// <summary>
        /// This method deletes the specified image resolution.
        /// </summary>
        /// <param name="imageResDPI">The image resolution to delete.</param>
        public bool ImageResDelete(ImageResDPI imageResDPI)
        {
            // Non-deletable entries such as the defaults stay; the registry changes only on
            // SaveImageResDPIs.
            if (imageResDPI.IsDeletable)
            {
                m_oImageResDPIs.Remove(imageResDPI);
                ReloadImageResDPIs(false);
                return true;
            }
            return false;
        }
        public enum PrintMonitorKillTypes
        {
            Kill,
            KillAll,
            Restart
        }
    }
}
