/*
 * Keeps one user's locations for a network-managed configuration: an on/off flag, a root folder
 * and six content folders held in fields. Load reads them from the current-user registry hive and
 * falls back to defaults built from the program-data product folder or the user's Documents
 * folder. Save writes back only the values that differ from those defaults, and Remove deletes
 * every value. SetManagedFolder points all six folders under one new root; for each folder
 * NetSetFolder can copy the old files across by passing the work, through shared fields, to
 * DoProcessNetCopy under a progress form. NetConfigCache records each old value first, so
 * RestoreOldConfigValues can undo the move in memory.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
#region Using Statements
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Text;
using System.Windows.Forms;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Stamp;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Windows.Utilities.UI; // FormProgress (044)
using Mirilix.Plugin.Localization;
using Mirilix.Admin.Library.Plugin;
using SelviDex;
#endregion Using Statements

namespace Mirilix.Admin.Library
{
    /// <summary>
    /// Owned by one AdminManager, which supplies the parent form for dialogs, the Silent switch and
    /// the page-size manager. Only the internal constructor creates it, and it touches the registry
    /// only inside Load, Save and Remove.
    /// </summary>
    public class ManageNetConfig
    {
        #region Constructors
        #region Fields

        private const string CLASS_NAME = "ManageNetConfig.";
        private AdminManager m_oAdminManager;
        /// <summary>
        /// IDs 1 to 7 choose which folder field GetNetFolder reads and NetSetFolder writes, and
        /// they key the undo cache. Any other number matches no case, so GetNetFolder returns null
        /// and NetSetFolder changes no field.
        /// </summary>
        public const int NET_MANAGED_LOCATION_ID = 1;
        public const int NET_HEIDI_DRIVER_ID = 2;
        public const int NET_PRINTER_DRIVER_ID = 3;
        public const int NET_EMAIL_TEMPLATES_ID = 4;
        public const int NET_FTP_PROJECTS_ID = 5;
        public const int NET_GLOBAL_PAGESETUP_ID = 6;
        public const int NET_TEXT_STAMPLOCATION_ID = 7;
        /// <summary>
        /// Stored in the registry as the string "1" or "0", not as a number.
        /// </summary>
        private bool m_bUseNetManaged;
        private string m_sNetManagedLocation;
        private string m_sNetHeidiDriver;
        private string m_sNetPrinterDriver;
        private string m_sNetEmailTemplates;
        private string m_sNetFTPProjects;
        private string m_sNetGlobalPageSetup;
        private string m_sNetTextStampLocation;
        /// <summary>
        /// Taken once from the factory in the constructor; every read and write below goes through
        /// its CurrentUser hive.
        /// </summary>
        private IBBRegistry _registry;
        //Copy Class Vars - needed for the delegate method DoProcessNetCopy
        private CopyFilesEnum m_eCopy ;
        private string[] m_sNetCopyfiles;
        private string m_sNetCopyDest;
        /// <summary>
        /// Stays null until the first NetConfigCache call, and RestoreOldConfigValues does nothing
        /// to the folders while it is null.
        /// </summary>
        private Dictionary<int, string> m_oNetConfigDict;
        #endregion Fields

        /// <summary>
        /// Only fills in blanks: the folders start as empty strings and the flag as false until
        /// Load or the setters give real values.
        /// </summary>
        internal ManageNetConfig(AdminManager pAdminManager)
        {
            _registry = BBRegistryFactory.GetRegistry();
            m_oAdminManager = pAdminManager;
            m_bUseNetManaged = false;
            m_sNetManagedLocation = "";
            m_sNetHeidiDriver = "";
            m_sNetPrinterDriver = "";
            m_sNetEmailTemplates = "";
            m_sNetFTPProjects ="";
            m_sNetGlobalPageSetup = "";
            m_sNetTextStampLocation = "";
            // With NoCopy, a run of DoProcessNetCopy before NetSetFolder has set a mode matches no
            // copy case.
            m_eCopy = CopyFilesEnum.NoCopy;
        }
        #endregion Constructors
        #region Properties

        /// <summary>
        /// This property and the ones below store the value as given, with no checks and no
        /// registry write until Save is called.
        /// </summary>
        public bool UseNetManager
        {
            set
            {
                m_bUseNetManaged = value;
            }
            get
            {
                return m_bUseNetManaged;
            }
        }

        public string NetManagedLocation
        {
            set
            {
                m_sNetManagedLocation = value;
            }
            get
            {
                return m_sNetManagedLocation;
            }
        }

        public string NetHeidiDriver
        {
            set
            {
                m_sNetHeidiDriver = value;
            }
            get
            {
                return m_sNetHeidiDriver;
            }
        }

        public string NetPrinterDriver
        {
            set
            {
                m_sNetPrinterDriver = value;
            }
            get
            {
                return m_sNetPrinterDriver;
            }
        }

        public string NetEmailTemplates
        {
            set
            {
                m_sNetEmailTemplates = value;
            }
            get
            {
                return m_sNetEmailTemplates;
            }
        }

        public string NetFTPProjects
        {
            set
            {
                m_sNetFTPProjects = value;
            }
            get
            {
                return m_sNetFTPProjects;
            }
        }

        public string NetGlobalPageSetup
        {
            set
            {
                m_sNetGlobalPageSetup = value;
            }
            get
            {
                return m_sNetGlobalPageSetup;
            }
        }

        public string NetTextStampLocation
        {
            set
            {
                m_sNetTextStampLocation = value;
            }
            get
            {
                return m_sNetTextStampLocation;
            }
        }
        #endregion Properties
        #region Methods

        /// <summary>
        /// Each folder gets its computed default first, and then the registry value replaces it
        /// only if the subkey exists. GetValue is given that default, so a missing value name also
        /// keeps it. Any exception is logged and swallowed, so fields read before the failure hold
        /// new values and the rest keep what they had.
        /// </summary>
        public void Load()
        {
            try
            {
                //The locations need to be saved and updated for each user to use
                AdminManager.log.Begin("ManageNetConfig.Load");
                IBBRegistryKey oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS);
                if (oBBPushPluginsKey != null)
                {
                    // True only when the stored string is exactly "1"; a missing value reads as
                    // "0", which gives false.
                    m_bUseNetManaged = ((string)oBBPushPluginsKey.GetValue("ManageNetConfig", "0") == "1");
                    // No default is passed here, so a missing value leaves the managed location
                    // null rather than empty.
                    m_sNetManagedLocation = (string) oBBPushPluginsKey.GetValue("ManageNetConfigPath");
                    oBBPushPluginsKey.Close();
                }
                // The Documents-based root is used for the e-mail and FTP defaults and the
                // program-data root for the rest. Save rebuilds both the same way, so any change
                // to a default has to be made in both methods or Save will stop recognising it.
                string sUserMyDocs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Mirilix");
                string sProgData = Win32Util.ProgramDataProductFolder;
                //The PC3 Path
                m_sNetHeidiDriver = Path.Combine(sProgData, @"Pushbutton PDF\AutoCAD\PC3");
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\AutoCAD");
                if (oBBPushPluginsKey != null)
                {
                    // The default is passed again so that an existing subkey without this value
                    // name keeps the program-data path.
                    m_sNetHeidiDriver = (string)oBBPushPluginsKey.GetValue("PC3Path", m_sNetHeidiDriver);
                    oBBPushPluginsKey.Close();
                }
                //The Printer Paper Path
                m_sNetPrinterDriver = Path.Combine(sProgData, @"Brewery\V45\Printer Support");
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.BREWERY_REG_KEY);
                if (oBBPushPluginsKey != null)
                {
                    m_sNetPrinterDriver = (string)oBBPushPluginsKey.GetValue("PageSizeConfigFile", m_sNetPrinterDriver);
                    oBBPushPluginsKey.Close();
                }
                //The Email Template Path
                m_sNetEmailTemplates = Path.Combine(sUserMyDocs, "E-mail");
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\Email");
                if (oBBPushPluginsKey != null)
                {
                    m_sNetEmailTemplates = (string)oBBPushPluginsKey.GetValue("TemplateFolder", m_sNetEmailTemplates);
                    oBBPushPluginsKey.Close();
                }
                //The FTP Projects
                m_sNetFTPProjects = Path.Combine(sUserMyDocs, "FTP");
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\FTP");
                if (oBBPushPluginsKey != null)
                {
                    // The FTP and e-mail folders share the value name TemplateFolder, but they
                    // live under different subkeys, so they don't overwrite each other.
                    m_sNetFTPProjects = (string)oBBPushPluginsKey.GetValue("TemplateFolder", m_sNetFTPProjects);
                    oBBPushPluginsKey.Close();
                }
                //The PageSetup Folder
                m_sNetGlobalPageSetup = Path.Combine(sProgData, @"Pushbutton PDF\Page Setup");
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\PageSetup");
                if (oBBPushPluginsKey != null)
                {
                    m_sNetGlobalPageSetup = (string)oBBPushPluginsKey.GetValue("ConfigFolder", m_sNetGlobalPageSetup);
                    oBBPushPluginsKey.Close();
                }
                //The TextStamps
                m_sNetTextStampLocation = StampUtil.GetDefaultStampFolder();
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\TextStampEx");
                if (oBBPushPluginsKey != null)
                {
                    m_sNetTextStampLocation = (string)oBBPushPluginsKey.GetValue("TemplateFolder", m_sNetTextStampLocation);
                    oBBPushPluginsKey.Close();
                }
                return;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("ManageNetConfig.Load",null, ex);
            }
        }

        /// <summary>
        /// Deletes every value that Load reads, with each key opened writable. The false argument
        /// means a value that is already absent raises no error. The fields are left untouched, so
        /// the in-memory settings survive until the next Load, which will then yield the defaults
        /// and a false flag.
        /// </summary>
        public void Remove()
        {
            //Note because the values could be none if they are its default value we should remove the default value
            IBBRegistryKey oBBPushPluginsKey = null;
            try
            {
                //The locations need to be saved and updated for each user to use
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS, true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("ManageNetConfig", false);
                    oBBPushPluginsKey.DeleteValue("ManageNetConfigPath", false);
                    oBBPushPluginsKey.Close();
                }
                //The PC3 Path
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\AutoCAD", true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("PC3Path", false);
                    oBBPushPluginsKey.Close();
                }
                //The Printer Paper Path
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.BREWERY_REG_KEY, true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("PageSizeConfigFile", false);
                    oBBPushPluginsKey.Close();
                }
                //The Email Template Path
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\Email", true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("TemplateFolder", false);
                    oBBPushPluginsKey.Close();
                }
                //The FTP Projects
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\FTP", true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("TemplateFolder", false);
                    oBBPushPluginsKey.Close();
                }
                //The TextStamps
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\TextStampEx", true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("TemplateFolder", false);
                    oBBPushPluginsKey.Close();
                }
                //The PageSetup Folder
                oBBPushPluginsKey = _registry.CurrentUser.OpenSubKey(AdminConst.REG_KEY_PLUGINS + "\\PageSetup", true);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.DeleteValue("ConfigFolder", false);
                    oBBPushPluginsKey.Close();
                }
                
                return;
            }
            catch (Exception ex)
            {
                //Close key if it has been opened
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.Close();
                }
                AdminManager.log.Err("ManageNetConfig.Remove", null, ex);
            }
        }

        /// <summary>
        /// CreateSubKey opens each key for writing and creates it if it is absent. The flag and
        /// root path are always written. Each folder is written only when it differs from its
        /// default; otherwise its value is deleted so that Load falls back to the default again.
        /// </summary>
        public void Save()
        {
            try
            {
                //The locations need to be saved and updated for each user to use
                IBBRegistryKey oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS);
                if (oBBPushPluginsKey != null)
                {
                    oBBPushPluginsKey.SetValue("ManageNetConfig", m_bUseNetManaged == true ? "1" : "0");
                    // A null root is written as an empty string, so a later Load returns ""
                    // instead of null.
                    oBBPushPluginsKey.SetValue("ManageNetConfigPath", m_sNetManagedLocation == null ? "" : m_sNetManagedLocation);
                    oBBPushPluginsKey.Close();
                }
                string sUserMyDocs = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Mirilix");
                string sProgData = Win32Util.ProgramDataProductFolder;
                string sdefault = "";
                //The PC3 Path
                sdefault = Path.Combine(sProgData, @"Pushbutton PDF\AutoCAD\PC3");
                oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS + "\\AutoCAD");
                if (oBBPushPluginsKey != null)
                {
                    // For the PC3 folder, null and empty also count as default and delete the
                    // value. The other folders below are compared only with their defaults. The
                    // comparison is exact and case-sensitive, so "X:\cfg\PC3" and "X:\cfg\PC3\"
                    // differ, and the second would be stored as a custom path.
                    if (m_sNetHeidiDriver != null && m_sNetHeidiDriver.Length > 0 && sdefault != m_sNetHeidiDriver)
                    {
                        oBBPushPluginsKey.SetValue("PC3Path", m_sNetHeidiDriver);
                    }
                    else
                    {
                        oBBPushPluginsKey.DeleteValue("PC3Path", false);
                    }

                    oBBPushPluginsKey.Close();
                }
                //The Printer Paper Path
                sdefault = Path.Combine(sProgData, @"Brewery\V45\Printer Support");
                oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.BREWERY_REG_KEY);
                if (oBBPushPluginsKey != null)
                {
                    if (sdefault != m_sNetPrinterDriver)
                    {
                        oBBPushPluginsKey.SetValue("PageSizeConfigFile", m_sNetPrinterDriver);
                    }
                    else
                    {
                        oBBPushPluginsKey.DeleteValue("PageSizeConfigFile", false);
                    }
                    oBBPushPluginsKey.Close();
                }
                //The Email Template Path
                sdefault = Path.Combine(sUserMyDocs, "E-mail");
                oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS + "\\Email");
                if (oBBPushPluginsKey != null)
                {
                    if (sdefault != m_sNetEmailTemplates)
                    {
                        oBBPushPluginsKey.SetValue("TemplateFolder", m_sNetEmailTemplates);
                    }
                    else
                    {
                        oBBPushPluginsKey.DeleteValue("TemplateFolder", false);
                    }
                    oBBPushPluginsKey.Close();
                }
                //The FTP Projects
                sdefault = Path.Combine(sUserMyDocs, "FTP");
                oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS + "\\FTP");
                if (oBBPushPluginsKey != null)
                {
                    if (sdefault != m_sNetFTPProjects)
                    {
                        oBBPushPluginsKey.SetValue("TemplateFolder", m_sNetFTPProjects);
                    }
                    else
                    {
                        oBBPushPluginsKey.DeleteValue("TemplateFolder", false);
                    }
                    oBBPushPluginsKey.Close();
                }
                //The TextStamps
                sdefault = StampUtil.GetDefaultStampFolder();
                oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS + "\\TextStampEx");
                if (oBBPushPluginsKey != null)
                {
                    if (sdefault != m_sNetTextStampLocation)
                    {
                        oBBPushPluginsKey.SetValue("TemplateFolder", m_sNetTextStampLocation);
                    }
                    else
                    {
                        oBBPushPluginsKey.DeleteValue("TemplateFolder", false);
                    }
                    oBBPushPluginsKey.Close();
                }
                //The PageSetup Folder
                sdefault = Path.Combine(sProgData, @"Pushbutton PDF\Page Setup");
                oBBPushPluginsKey = _registry.CurrentUser.CreateSubKey(AdminConst.REG_KEY_PLUGINS + "\\PageSetup");
                if (oBBPushPluginsKey != null)
                {
                    if (sdefault != m_sNetGlobalPageSetup)
                    {
                        oBBPushPluginsKey.SetValue("ConfigFolder", m_sNetGlobalPageSetup);
                    }
                    else
                    {
                        oBBPushPluginsKey.DeleteValue("ConfigFolder", false);
                    }
                    oBBPushPluginsKey.Close();
                }
                return;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("ManageNetConfig.Save", null, ex);
            }
        }

        /// <summary>
        /// Moves every managed folder under sNewFolder. It asks once how to copy, applies that
        /// choice to the printer, page-setup, stamp, e-mail and FTP folders, copies the PC3 files
        /// through the plugin helper, and, after a full copy, writes a registry file into the new
        /// root. It marks the configuration as managed in memory only, so Save must follow to
        /// persist it.
        /// </summary>
        public void SetManagedFolder(string sNewFolder, bool pSilent)
        {
            CopyFilesEnum pCopyFiles = CopyFilesEnum.NoCopy;
            //Copy the current files to the new folder
            if (sNewFolder.TrimEnd('\\') != m_sNetManagedLocation?.TrimEnd('\\') && !pSilent)
            {
                pCopyFiles = FormCopyFiles.ProcessShow(m_oAdminManager.ParentForm, sNewFolder);
            }
            //Set the values
            string sNewConfigFile = sNewFolder + (sNewFolder.EndsWith("\\") == true ? "" : "\\");
            // The root itself is only recorded and never copied, hence NoCopy and the empty mask.
            NetSetFolder(
                NET_MANAGED_LOCATION_ID,
                sNewConfigFile, CopyFilesEnum.NoCopy, new string[] { "" });
            // Only prtPages.xml is copied from the old printer folder. NetSetFolder caches the old
            // printer path before it replaces it.
            NetSetFolder(
                NET_PRINTER_DRIVER_ID,
                sNewConfigFile + "PtrPageSizes\\", pCopyFiles, new string[] { "prtPages.xml" });
            // The PC3 folder is not moved through NetSetFolder, so its old value is cached here
            // before it is overwritten further down.
            NetConfigCache(NET_HEIDI_DRIVER_ID, this.m_sNetHeidiDriver);
            try
            {
                // The destination folder is created before the helper is called. A failure here is
                // shown unless AdminManager is silent, but it is not logged, and the method
                // carries on with the remaining folders.
                if (pCopyFiles != CopyFilesEnum.NoCopy)
                {
                    //The PC3 Folder is a special case
                    if (!System.IO.Directory.Exists(sNewConfigFile + "PC3"))
                    {
                        System.IO.Directory.CreateDirectory(sNewConfigFile + "PC3");
                    }
                    AutoCADPlugin.CopyPC3FilesToFolder(m_oAdminManager.ParentForm, sNewConfigFile + "PC3", pCopyFiles);
                }
            }
            catch (Exception ex)
            {
                string sMsg = string.Format(CoreLoc.Translated.ErrorSettingFolder, ex.Message);
                if (!m_oAdminManager.Silent)
                {
                    MessageBox.Show(m_oAdminManager.ParentForm, sMsg, CoreLoc.Translated.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
            // Set whether or not the copy ran or failed. Unlike the other folders it has no
            // trailing backslash, and it is passed to ManageAcadPageSize so that the page-size
            // code uses the new path.
            m_sNetHeidiDriver = sNewConfigFile + "PC3";
            m_oAdminManager.ManageAcadPageSize.PC3Path = m_sNetHeidiDriver;
            // The bool that NetSetFolder returns is ignored here and in the calls below. A failed
            // copy is reported inside NetSetFolder but doesn't stop the later folders or the flag
            // from being set.
            NetSetFolder(
                NET_GLOBAL_PAGESETUP_ID,
                sNewConfigFile + "Page Setup\\", pCopyFiles, new string[] { "*.xml" });
            NetSetFolder(
                NET_TEXT_STAMPLOCATION_ID,
                sNewConfigFile + @"Stamps\", pCopyFiles, new string[] { "*.brx", "*.pdf" });
            NetSetFolder(
                NET_EMAIL_TEMPLATES_ID,
                sNewConfigFile + @"E-mail\", pCopyFiles, new string[] { "*.xml" });
            NetSetFolder(
                NET_FTP_PROJECTS_ID,
                sNewConfigFile + @"FTP\", pCopyFiles, new string[] { "*.xml" });

            // Only a full copy writes the registry file, not Merge or NoCopy. It runs last so that
            // the file holds every folder's new path.
            if (pCopyFiles == CopyFilesEnum.All)
            {
                NetWriteRegFile();
            }
            m_bUseNetManaged = true;
        }

        /// <summary>
        /// Process Copy the required files to a new directory
        /// </summary>
        /// <param name="status"></param>
        internal void DoProcessNetCopy(object status)
        {
            // Pumps pending window messages before the copy loop starts.
            Application.DoEvents();
            IProgressCallback progress = status as IProgressCallback;
            try
            {
                if (progress != null)
                {
                    // Each file is worth 10 units and every pass adds 10, whether or not the file
                    // was copied, so the bar ends full. For example, three files give a range of 0
                    // to 30.
                    progress.Begin(0, m_sNetCopyfiles.Length * 10);
                }
                foreach (string item in m_sNetCopyfiles)
                {
                    switch (m_eCopy)
                    {
                        // Merge copies only files whose names are not yet in the destination, and
                        // existing files there are kept.
                        case CopyFilesEnum.Merge:
                            string file = Path.GetFileName(item);
                            // The target path is plain concatenation, so m_sNetCopyDest must end
                            // with a separator; SetManagedFolder always passes paths that end in
                            // "\".
                            string fileName = m_sNetCopyDest + file;
                            if (!File.Exists(fileName))
                            {
                                FormProgress.SetText(progress, CoreLoc.Translated.ProgressCopyFiles + file);
                                File.Copy(
                                    item,
                                    m_sNetCopyDest + file, true);
                            }
                            break;
                        // All replaces files. The old file is deleted first and a failed delete is
                        // ignored, because Copy with overwrite true replaces the file anyway.
                        case CopyFilesEnum.All:
                            file = Path.GetFileName(item);
                            fileName = m_sNetCopyDest + file;
                            FormProgress.SetText(progress, CoreLoc.Translated.ProgressCopyFiles + file);
                            try
                            {
                                if (File.Exists(fileName) == true)
                                {
                                    File.Delete(fileName);
                                }
                            }
                            catch { }//Ignore and hope copy does not fail
                            File.Copy(
                                item,
                                m_sNetCopyDest + file, true);
                            break;
                    }

                     FormProgress.Inc(progress, 10);
                }
                // Result 0 signals success to NetSetFolder, which compares the form's Result with
                // 0.
                progress.Result = 0;
                Thread.Sleep(100);
            }
            catch (Exception ex)
            {
                // The first exception stops the remaining files and sets Result to 2; files
                // already copied stay in the destination.
                progress.Result = 2;
                if (!m_oAdminManager.Silent)
                {
                    MessageBox.Show(m_oAdminManager.ParentForm,
                        CoreLoc.Translated.ErrorCopyFiles + ex.Message, CoreLoc.Translated.ErrorCopyFilesTitle,
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                AdminManager.log.Err("DoProcessAndSave", null, ex);
             
            }
            finally
            {
                // Runs on success and on failure, so the next NetSetFolder starts with no leftover
                // destination, file list or mode.
                m_sNetCopyDest = null;
                m_sNetCopyfiles = null;
                m_eCopy = CopyFilesEnum.NoCopy;
                if (progress != null)
                {
                    progress.End();
                }
            }
            Application.DoEvents();
        }

        /// <summary>
        /// Caches the folder's current value, points the field at pDestPath, and then, unless pCopy
        /// is NoCopy, creates the destination and copies the files that match the masks from the
        /// old folder. It returns true when nothing needed copying or the copy reported Result 0,
        /// and false when the copy failed or an exception was caught. For an unknown key the old
        /// folder is null, Directory.Exists returns false for null, and so nothing is copied.
        /// </summary>
        public bool NetSetFolder(int pTextItemKey, string pDestPath, CopyFilesEnum pCopy, params string[] pFileMask)
        {
            string sOldFolder;

            try
            {

                sOldFolder = GetNetFolder(pTextItemKey);
                // The cache entry is overwritten on every call, so after two moves of the same
                // folder it holds the middle value, not the first one.
                NetConfigCache(pTextItemKey, sOldFolder);

                switch (pTextItemKey)
                {
                    case NET_MANAGED_LOCATION_ID:
                        m_sNetManagedLocation = pDestPath;
                        break;
                    case NET_HEIDI_DRIVER_ID:
                        m_sNetHeidiDriver = pDestPath;
                        break;
                    case NET_PRINTER_DRIVER_ID:
                        m_sNetPrinterDriver = pDestPath;
                        break;
                    case NET_EMAIL_TEMPLATES_ID:
                        m_sNetEmailTemplates = pDestPath;
                        break;
                    case NET_FTP_PROJECTS_ID:
                        m_sNetFTPProjects = pDestPath;
                        break;
                    case NET_GLOBAL_PAGESETUP_ID:
                        m_sNetGlobalPageSetup = pDestPath;
                        break;
                    case NET_TEXT_STAMPLOCATION_ID:
                        m_sNetTextStampLocation = pDestPath;
                        break;
                }

                bool bRet = true;
                if (pCopy != CopyFilesEnum.NoCopy)
                {
                    m_sNetCopyDest = pDestPath;
                    if (!Directory.Exists(pDestPath))
                    {
                        Directory.CreateDirectory(pDestPath);
                    }
                    // When the old folder doesn't exist, the destination is still created, nothing
                    // is copied and the result stays true.
                    if (Directory.Exists(sOldFolder))
                    {
                        // One mask is listed directly. Several masks are listed one after another
                        // in mask order and joined into a single array.
                        if (pFileMask.Length == 1)
                        {
                            m_sNetCopyfiles = Directory.GetFiles(sOldFolder, pFileMask[0]);
                        }
                        else
                        {
                            List<string> fileList = new List<string>();
                            foreach (string mask in pFileMask)
                            {
                                string[] fileMask = Directory.GetFiles(sOldFolder, mask);
                                fileList.AddRange(fileMask);
                            }
                            m_sNetCopyfiles = fileList.ToArray();
                        }
                        m_eCopy = pCopy;
                        // The progress form runs DoProcessNetCopy, which reads the copy fields set
                        // just above. The result below comes from the Result value that the
                        // callback sets.
                        FormProgress fp = FormProgress.ProgressShow(
                            m_oAdminManager.ParentForm,
                            new WaitCallback(DoProcessNetCopy),
                            CoreLoc.Translated.ProcessCopyingFiles);
                        Application.DoEvents();
                        bRet = (fp.Result == 0);
                    }
                }
                return bRet;
            }
            catch (Exception ex)
            {
                // The localized message gets the exception text. The error is shown unless
                // AdminManager is silent, always logged, and then reported as false.
                string sMsg = string.Format(CoreLoc.Translated.ErrorSettingFolder, ex.Message);
                if (!m_oAdminManager.Silent)
                {
                    MessageBox.Show(m_oAdminManager.ParentForm, sMsg, CoreLoc.Translated.ErrorTitle, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
                AdminManager.log.Err("FormPbMngr.CopyFiles", null, ex);
                return false;
            }
        }

        /// <summary>
        /// Writes Netcfg.Reg into the managed root as a registry-import file in UTF-16. The flag is
        /// forced to "1" and every folder is written, even one that equals its default, unlike
        /// Save. Backslashes are doubled because string values in .reg files escape them, so
        /// "X:\cfg\" is written as "X:\\cfg\\". An exception is logged and swallowed.
        /// </summary>
        private void NetWriteRegFile()
        {
            try
            {
                string sRegFile = Path.Combine(m_sNetManagedLocation, "Netcfg.Reg");
                StreamWriter regStream = new StreamWriter(sRegFile, false, Encoding.Unicode);
                regStream.WriteLine("Windows Registry Editor Version 5.00");
                regStream.WriteLine();
                // Key paths here are built from the brand's ProductYear and literal names, not
                // from the AdminConst constants that Load, Save and Remove use.
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins]");
                regStream.WriteLine(@"""ManageNetConfig""=""1""");
                regStream.WriteLine(@"""ManageNetConfigPath""=""" + m_sNetManagedLocation.Replace("\\", "\\\\") + "\"");
                regStream.WriteLine();
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45]");
                regStream.WriteLine(@"""PageSizeConfigFile""=""" + m_sNetPrinterDriver.Replace("\\", "\\\\") + "\"");
                regStream.WriteLine();
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD]");
                regStream.WriteLine(@"""PC3Path""=""" + m_sNetHeidiDriver.Replace("\\", "\\\\") + "\"");
                regStream.WriteLine();
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Email]");
                regStream.WriteLine(@"""TemplateFolder""=""" + m_sNetEmailTemplates.Replace("\\", "\\\\") + @"""");
                regStream.WriteLine();
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\FTP]");
                regStream.WriteLine(@"""TemplateFolder""=""" + m_sNetFTPProjects.Replace("\\", "\\\\") + @"""");
                regStream.WriteLine();
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\TextStampEx]");
                regStream.WriteLine(@"""TemplateFolder""=""" + m_sNetTextStampLocation.Replace("\\", "\\\\") + @"""");
                regStream.WriteLine();
                regStream.WriteLine(@"[HKEY_CURRENT_USER\Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\PageSetup]");
                regStream.WriteLine(@"""ConfigFolder""=""" + m_sNetGlobalPageSetup.Replace("\\", "\\\\") + "\"");
                regStream.Close();
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("FormPbMngr.NetWriteRegFile", null, ex);
            }
        }

        /// <summary>
        /// Creates the dictionary on first use; assigning through the indexer replaces any earlier
        /// entry for the same key instead of throwing.
        /// </summary>
        private void NetConfigCache(int pKey, string pValue)
        {
            if (m_oNetConfigDict == null)
            {
                m_oNetConfigDict = new Dictionary<int, string>();
            }
            m_oNetConfigDict[pKey] = pValue;
        }

        /// <summary>
        /// Puts back the six content folders from the cache and passes the PC3 path to
        /// ManageAcadPageSize again. The root location (ID 1) is not restored. Each lookup throws
        /// if its key was never cached; a full SetManagedFolder call caches all six. The flag is
        /// cleared even when nothing was cached.
        /// </summary>
        public void RestoreOldConfigValues()
        {
            if (m_oNetConfigDict != null)
            {
                m_sNetGlobalPageSetup = m_oNetConfigDict[NET_GLOBAL_PAGESETUP_ID];
                m_sNetTextStampLocation = m_oNetConfigDict[NET_TEXT_STAMPLOCATION_ID];
                m_sNetEmailTemplates = m_oNetConfigDict[NET_EMAIL_TEMPLATES_ID];
                m_sNetFTPProjects = m_oNetConfigDict[NET_FTP_PROJECTS_ID];
                m_sNetPrinterDriver = m_oNetConfigDict[NET_PRINTER_DRIVER_ID];
                m_sNetHeidiDriver = m_oNetConfigDict[NET_HEIDI_DRIVER_ID];
                m_oAdminManager.ManageAcadPageSize.PC3Path = m_sNetHeidiDriver;
            }
            m_bUseNetManaged = false;
        }

        /// <summary>
        /// Returns null for an unknown ID, and also for the root location when Load found no stored
        /// value.
        /// </summary>
        public string GetNetFolder(int pTextItemID)
        {
            string sNetFolder = null;
            switch (pTextItemID)
            {
                case NET_MANAGED_LOCATION_ID:
                    sNetFolder = m_sNetManagedLocation;
                    break;
                case NET_HEIDI_DRIVER_ID:
                    sNetFolder = m_sNetHeidiDriver;
                    break;
                case NET_PRINTER_DRIVER_ID:
                    sNetFolder = m_sNetPrinterDriver;
                    break;
                case NET_EMAIL_TEMPLATES_ID:
                    sNetFolder = m_sNetEmailTemplates;
                    break;
                case NET_FTP_PROJECTS_ID:
                    sNetFolder = m_sNetFTPProjects;
                    break;
                case NET_GLOBAL_PAGESETUP_ID:
                    sNetFolder = m_sNetGlobalPageSetup;
                    break;
                case NET_TEXT_STAMPLOCATION_ID:
                    sNetFolder = m_sNetTextStampLocation;
                    break;
            }
            return sNetFolder;
        }
        #endregion Methods


    }
}
