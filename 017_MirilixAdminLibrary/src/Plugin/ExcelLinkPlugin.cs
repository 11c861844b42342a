/*
 * Registers or removes an Excel add-in by writing an installed flag under a plugin registry key
 * and creating or deleting Excel\Addins keys under one or two Office registry roots. Init reads
 * that flag ("1" means installed) to set the starting selection. AddMenus writes "1" and adds the
 * add-in keys, and DeleteMenus writes "0" and removes them. Both run only while m_bCanProcess is
 * true and clear it after a successful pass. RegKeyOffice adds the year to the add-in key name.
 * For Office versions below 15, DisablePreviousVersion clears the year for one Init plus
 * DeleteMenus pass, so the year-less keys are removed.
 */
using System;
using System.IO;
using System.Text;
using System.Xml;
using Microsoft.Win32;
using System.Security.AccessControl;
using Mirilix.Core.Utilities;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Plugin support class for the Excel Quantity Link add-in
    /// </summary>
    public class ExcelLinkPlugin : MirilixPlugin
    {
        #region Fields

        /// <summary>
        /// Base add-in key name. RegKeyOffice inserts m_sYear before ".Addin" whenever a year is
        /// set, so each year gets its own key.
        /// </summary>
        private const string REG_KEY_OFFICE_EXCEL_LINK = "SelraTra.Addin";

        /// <summary>
        /// Value name under the plugin key: "1" after AddMenus, "0" after DeleteMenus. Init treats
        /// only the exact string "1" as installed.
        /// </summary>
        private const string KEY_MIRILIX_OFFICE = "INSTALL";
        private const string KEY_MIRILIX_PBPLUS_PATH = "InstallFolder";

        /// <summary>
        /// The 32-bit view of the Office registry root on 64-bit Windows. AddMenus and
        /// DeletePluginKeys use it for both the machine root and the user root.
        /// </summary>
        private const string REG_MICROSOFT_OFFICE_WOW32 = @"Software\Wow6432Node\Microsoft\Office";
        /// <summary>
        /// Value under an Office registry key that InstallXMLConfigFiles reads as the Office
        /// install folder.
        /// </summary>
        private const string KEY_MICROSOFT_OFFICE_PATH = "Path";

        /// <summary>
        /// Built once, when the type is first used, from the product year that GetBrand returns.
        /// </summary>
        private static readonly string REG_MIRILIX_PBPLUS_PATH = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins";
        private static readonly string REG_KEY_INSTALL_FOLDER = @"Software\Mirilix Software\" + Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear;

        private const string PROCESS_EXCEL = "excel";

        /// <summary>
        /// Office version number. At 14.0 and above, 64-bit processes touch both registry views; at
        /// 15.0 and above, side-by-side use and year suffixes on the names are turned on.
        /// </summary>
        public float Version { get; set; }
        #endregion

        #region Constructors
        /// <summary>
        /// The order matters: Version and m_sYear must be set before Init, because Init formats
        /// Version into m_sProductVersion. Init also resets the product name and description, so
        /// AppendYear has to run after it. Example: pVersion 16.0 allows side-by-side and appends
        /// the year to both names; with 14.0 neither happens.
        /// </summary>
        public ExcelLinkPlugin(String pAutoCADKeyPath, float pVersion, String pYear)
            :base(pAutoCADKeyPath)
        {
            // Starts empty; Init calls UpdatePushbuttonPDFKey before opening the registry with
            // this path.
            m_sPushbuttonPDFKey = string.Empty;
            m_sYear = pYear;
            Version = pVersion;

            // Set properties
            Init();
            // A virtual call inside a constructor runs a derived override before that derived
            // class's constructor body has run.
            UpdateProcessList();

            m_bCanProcessSideBySide = pVersion >= 15.0f;
            if (pVersion >= 15.0f)
            {
                AppendYear(ref m_sProductName);
                AppendYear(ref m_sDescription);
            }
            AdminManager.log.Log("Version:  " + this.Version.ToString("0.0"));
        }
        #endregion

        #region Methods

        /// <summary>
        /// Update the process list
        /// </summary>
        protected virtual void UpdateProcessList()
        {
            // Adds the process name to m_oProcessList.
            m_oProcessList.Add(PROCESS_EXCEL);
        }

        /// <summary>
        /// Call right after the constructor.  Sets up estimating values (what does this plugin apply to and does this plugin apply to this machine)
        /// </summary>
        public override bool Init()
        {
            // Init can run again, from DisablePreviousVersion, and then resets the names and the
            // selection. It only runs there when Version is below 15, where no year is ever
            // appended, so nothing is lost. On an exception the error is logged and
            // m_bIsInitialized is returned unchanged.
            try
            {
                AdminManager.log.Begin("ExcelLinkPlugin.Init");

                m_sProductName = "Microsoft Excel - Quantity Link";
                m_sDescription = "Microsoft Excel 2010 - 2016";
                m_sAppFolder = "";
                m_bInitSelected = false;

                m_sProductShortName = m_sProductName;
                m_sProductVersion = Version.ToString("0.0");

                // The flag is read from the key this call sets up; if that key does not exist,
                // m_bNewSelected keeps its earlier value.
                UpdatePushbuttonPDFKey();

                // Check if plugin currently installed and set if selected
                RegistryKey key = Registry.LocalMachine.OpenSubKey(m_sPushbuttonPDFKey);
                if (key != null)
                {
                    // If the value is stored as a non-string type such as a DWORD, the cast
                    // throws. The catch below logs it, and the plugin stays uninitialized.
                    m_bInitSelected = ((string)key.GetValue(KEY_MIRILIX_OFFICE) == "1");
                    m_bNewSelected = m_bInitSelected;

                    key.Close();
                }

                m_bIsInitialized = true;
            }
            catch (Exception evt)
            {
                AdminManager.log.Err(null, null, evt);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        protected override string GetPluginKey()
        {
            return "Excel";
        }

        /// <summary>
        /// Bit 0 selects this plugin: flags 5 (binary 101) returns true, flags 4 (binary 100)
        /// returns false.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return ((pInstFlags & 1) > 0);
        }

        /// <summary>
        /// Normal attributes are set first so that a read-only file can still be deleted. Any
        /// failure, including a bad path, is swallowed.
        /// </summary>
        private void DeleteFile(string pPath, string pFileName)
        {
            try
            {
                pFileName = Path.Combine(pPath, pFileName);
                if (File.Exists(pFileName))
                {
                    File.SetAttributes(pFileName, System.IO.FileAttributes.Normal);
                    File.Delete(pFileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Reads the Office folder from the Path value under HKLM\pRegPath. The hook runs only if
        /// that folder exists; a missing value gives null, and Directory.Exists(null) is false.
        /// Errors are swallowed.
        /// </summary>
        private void InstallXMLConfigFiles(String pRegPath)
        {
            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(pRegPath);
                if (key != null)
                {
                    string sMicrosoftRegPath = (string)key.GetValue(KEY_MICROSOFT_OFFICE_PATH);
                    key.Close();
                    if (Directory.Exists(sMicrosoftRegPath))
                    {
                        DoInstallXMLConfigFiles(sMicrosoftRegPath);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Empty here. Overriding it is the way to act on the Office folder found by
        /// InstallXMLConfigFiles, for example by calling InstallXMLConfigFilesPerApp for each
        /// executable.
        /// </summary>
        protected virtual void DoInstallXMLConfigFiles(String pInstallFolder)
        {
        }

        /// <summary>
        /// Writes APP.EXE.CONFIG only when APP.EXE exists in the folder. Example: folder C:\Office
        /// and app "EXCEL" give C:\Office\EXCEL.EXE.CONFIG. An existing config is moved to .BACKUP
        /// only while no backup exists, so the first original is kept. Every failure is swallowed.
        /// </summary>
        protected void InstallXMLConfigFilesPerApp(String pInstallFolder, String pAppName)
        {
            try
            {
                string sApp = pAppName + ".EXE";
                string sAppConfig = sApp + ".CONFIG";
                string sFilePath = Path.Combine(pInstallFolder, sApp);
                string sConfigPath = Path.Combine(pInstallFolder, sAppConfig);
                if (File.Exists(sFilePath))
                {
                    if (File.Exists(sConfigPath))
                    {
                        try
                        {
                            string sBackupOffice = sConfigPath + ".BACKUP";
                            if (!File.Exists(sBackupOffice))
                            {
                                File.Move(sConfigPath, sBackupOffice);
                            }
                        }
                        catch
                        {
                        }
                    }
                    
                    // XmlTextWriter creates the file or truncates it. When a backup already
                    // existed, the current config is overwritten here.
                    XmlTextWriter xmlWriter = new XmlTextWriter(sConfigPath, System.Text.Encoding.UTF8);
        
                    xmlWriter.WriteStartDocument();
                    xmlWriter.WriteStartElement("configuration");

                    xmlWriter.WriteStartElement("startup");

                    xmlWriter.WriteStartElement("supportedRuntime");
                    // Pins supportedRuntime to the running CLR. Example: Environment.Version
                    // 4.0.30319 gives "v4.0.30319".
                    StringBuilder sbVersion = new StringBuilder();
                    sbVersion.Append('v');
                    sbVersion.Append(Environment.Version.Major.ToString());
                    sbVersion.Append('.');
                    sbVersion.Append(Environment.Version.Minor.ToString());
                    sbVersion.Append('.');
                    sbVersion.Append(Environment.Version.Build.ToString());
                    xmlWriter.WriteAttributeString("version", sbVersion.ToString());
                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();

                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndDocument();

                    xmlWriter.Close();
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns false without doing anything unless m_bCanProcess is set, and clears it after
        /// success, so a second call does nothing. On an exception the error is logged, false is
        /// returned and m_bCanProcess stays true.
        /// </summary>
        public override bool AddMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin("ExcelLinkPlugin.AddMenus");

                /*
                 * write change to registry to show that the Pushbutton PDF is installed
                 */
                RegistryKey key = Registry.LocalMachine.CreateSubKey(m_sPushbuttonPDFKey);
                // CreateSubKey opens the plugin key or creates it if missing, so the flag can
                // always be written.
                if (key != null)
                {
                    key.SetValue(KEY_MIRILIX_OFFICE, "1");
                    key.Close();
                }

                if (Version >= 14.0f)
                {
                    // IntPtr.Size is 8 only in a 64-bit process. For Version 14.0 or higher it
                    // writes both the native roots and Wow6432Node. Below 14.0 it writes only
                    // Wow6432Node. A 32-bit process always writes the native roots.
                    if (IntPtr.Size == 8)
                    {
                        AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
                        AddPluginKeyToOffice(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
                    }
                    else
                    {
                        AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
                    }
                }
                else if (IntPtr.Size == 8)
                {
                    AddPluginKeyToOffice(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
                }
                else
                {
                    AddPluginKeyToOffice(m_sRegKeyPathLM, m_sRegKeyPathCU);
                }

                m_bCanProcess = false;

                return true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        /// <summary>
        /// Returns the name unchanged when m_sYear is null or empty. Replace is case-sensitive and
        /// changes every ".Addin" in the name.
        /// </summary>
        private string RegKeyOffice(String pRegKeyOffice)
        {
            string sKey = pRegKeyOffice;
            if (!string.IsNullOrEmpty(m_sYear))
            {
                // Side-by-side installs need a key per year. For example, year "2017" turns
                // "SelraTra.Addin" into "SelraTra2017.Addin".
                sKey = sKey.Replace(".Addin", m_sYear + ".Addin");
            }
            return sKey;
        }

        /// <summary>
        /// Any exception here reaches the caller; AddMenus catches it and returns false.
        /// </summary>
        protected virtual void AddPluginKeyToOffice(String pAppAddinPathLM, String pAppAddinPathCU)
        {
            AdminManager.log.Begin("AddLiveLinkAddinKeyToExcel");
            /* --------
             * For Excel, write the following to the registry
             * Key = HKLM   \Microsoft\Office\Excel\Addins\EXCEL_PLUGIN.ADDIN   Field
             *              -----------------------------
             *              Description                                       Mirilix Excel Live Link Add-In
             *              FriendlyName                                      GalviTrocelLinkAddIn
             *              LoadBehavior                                      3
             *              CommandLineSafe                                   0
             */
            string sLMPath = string.Empty;
            string sCUPath = string.Empty;

            RegistryKey keyConfig = null;
            String sRegAddin = RegKeyOffice(REG_KEY_OFFICE_EXCEL_LINK);

            // Example: with year "2017" this becomes the given root +
            // "\Excel\Addins\SelraTra2017.Addin".
            sLMPath = pAppAddinPathLM + "\\Excel\\Addins\\" + sRegAddin;
            sCUPath = pAppAddinPathCU + "\\Excel\\Addins\\" + sRegAddin;

            AdminManager.log.Log("LMPath: " + sLMPath);
            AdminManager.log.Log("CUPath: " + sCUPath);
            AdminManager.log.Log("");

            /* --------
             * Create Excel Plugin Keys
             * --------
             */
            AdminManager.log.Begin("AddExcelLinkPluginKeyToOffice");
            // The per-user copy of the key is deleted first, and a missing key is not an error, so
            // only the HKLM key below remains.
            Registry.CurrentUser.DeleteSubKey(sCUPath, false);
           
            // create/get the folder key
            keyConfig = Registry.LocalMachine.CreateSubKey(sLMPath);

            // Integer values are stored as DWORD and strings as REG_SZ. LoadBehavior 3 is the
            // Office setting for an add-in that loads at startup.
            keyConfig.SetValue("CommandLineSafe", 0);
            keyConfig.SetValue("Description", "Mirilix Excel Live Link Add-In");
            keyConfig.SetValue("FriendlyName", "GalviTrocelLinkAddIn");
            keyConfig.SetValue("LoadBehavior", 3);

            keyConfig.Close();
        }

        /// <summary>
        /// Returns false when m_bCanProcess is unset, and also when the flag already read "0",
        /// although the keys are still deleted in that case. A missing flag reads as "" and so
        /// counts as removed now.
        /// </summary>
        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;

            bool bMenusRemoved = true;

            try
            {
                AdminManager.log.Begin("ExcelLinkPlugin.DeleteMenus");

                // CreateSubKey makes sure the key exists. On a key that has just been created the
                // value is null, which reads as an empty string.
                RegistryKey key = Registry.LocalMachine.CreateSubKey(m_sPushbuttonPDFKey);
                if (key != null)
                {
                    // grab the value so we remember if we already did this job

                    String sInstalled = Convert.ToString(key.GetValue(KEY_MIRILIX_OFFICE));

                    if (sInstalled == "0")
                    {
                        bMenusRemoved = false;
                    }

                    // write to reg
                    key.SetValue(KEY_MIRILIX_OFFICE, "0");

                    key.Close();
                }

                // Uses the same choice of registry roots as AddMenus, so every key AddMenus wrote
                // is deleted.
                if (Version >= 14.0f)
                {
                    if (IntPtr.Size == 8)
                    {
                        DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
                        DeletePluginKeys(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
                    } 
                    else
                    {
                        DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
                    }
                }
                else if (IntPtr.Size == 8)
                {
                    DeletePluginKeys(REG_MICROSOFT_OFFICE_WOW32, REG_MICROSOFT_OFFICE_WOW32);
                }
                else
                {
                    DeletePluginKeys(m_sRegKeyPathLM, m_sRegKeyPathCU);
                }

                m_bCanProcess = false;
            }
            catch (Exception evt)
            {
                AdminManager.log.Err(null, null, evt);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }

            // bMenusRemoved is false when the add-in was already marked as removed.
            return bMenusRemoved;
        }

        private void SetRegKeyDeletionRights(RegistryKey pKey)
        {
            try
            {
                String sCurrentUser = System.Environment.UserDomainName + "\\" + System.Environment.UserName;
                RegistrySecurity rSecurity = new RegistrySecurity();
                RegistryAccessRule regRule = new RegistryAccessRule(sCurrentUser, RegistryRights.Delete, AccessControlType.Allow);
                rSecurity.AddAccessRule(regRule);
                pKey.SetAccessControl(rSecurity);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("ExcelLinkPlugin.SetRegKeyDeletionRights", "Exception", ex);
            }
        }

        protected virtual void DeletePluginKeys(String pAppAddinPathLM, String pAppAddinPathCU)
        {
            /* --------
             * For Excel, delete the following from the registry
             * Key = HKLM   \Microsoft\Office\Excel\Addins\EXCELLINK.ADDIN   Field
             *              -----------------------------
             */
            string sLMPath = string.Empty;
            string sCUPath = string.Empty;

            String sRegAddin = RegKeyOffice(REG_KEY_OFFICE_EXCEL_LINK);

            sLMPath = pAppAddinPathLM + "\\Excel\\Addins\\" + sRegAddin;
            sCUPath = pAppAddinPathCU + "\\Excel\\Addins\\" + sRegAddin;

            // Passing false makes a missing key a no-op. The user key is removed before the
            // machine key.
            Registry.CurrentUser.DeleteSubKey(sCUPath, false);
            Registry.LocalMachine.DeleteSubKey(sLMPath, false);
        }

        /// <summary>
        /// Nothing happens at 15.0 or higher, where each year has its own keys. Below 15.0 it
        /// clears m_sYear so RegKeyOffice builds the year-less name, reruns Init, and forces
        /// m_bCanProcess on so DeleteMenus runs. It then restores both values; Init and DeleteMenus
        /// each catch their own errors, so the restore is always reached.
        /// </summary>
        public override void DisablePreviousVersion()
        {
            if (Version >= 15.0f)
            {
                return;
            }

            // Use no year for this install until they've moved to a revu that supports side by side
            string sYear = m_sYear;
            m_sYear = string.Empty;

            Init();
            if (m_bIsInitialized)
            {
                bool bCanProcess = m_bCanProcess;
                m_bCanProcess = true;
                DeleteMenus();
                m_bCanProcess = bCanProcess;
            }
            m_sYear = sYear;
        }

        #endregion
    }
}
