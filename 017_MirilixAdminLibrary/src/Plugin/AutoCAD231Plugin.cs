/*
 * Extends the shared plugin base for one host release. Init reads the release's registration under
 * the local-machine key, then decides whether the add-in is selected. It takes the ARX loader
 * values from the current user's hive, or from every user hive when running as SYSTEM, and checks
 * for the ribbon file in the roamable folder. Init also stores that roamable folder in
 * m_sAcadCurrUserPath, which UninstallMenus later passes on, so Init must run first. AddMenus and
 * DeleteMenus each do their work at most once per instance, gated by m_bCanProcess. The copy and
 * LOADER overrides point the host at add-in DLLs copied into the plugins folder.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
namespace Mirilix.Admin.Library.Plugin
{
    using System;
    using System.IO;
    using Mirilix.Core.Utilities;
    using System.Collections.Generic;

    #region CONSTANTS
    public class AutoCAD231Plugin : AutoCADPlugin
    {
        #region CONSTANTS
        /// <summary>
        /// File names copied from the ARX folder into the plugins folder by
        /// CopyFilesToAutocadPluginFolder; ADDIN_NAME is also the file the LOADER value points at.
        /// </summary>
        private const string ADDIN_NAME           = "PbPDF for Acad 231 Addin.dll";
        private const string AEC_ADDIN_NAME       = "PbPDF for Acad 231 AECObjectHandler.dll";
        private const string ACAD_231_TASKS_DLL_NAME = "PbPDF for Acad 231 Tasks.dll";


        /// <summary>
        /// AddMenus fills the {0} placeholder with m_sYear, and UpdateKeyPath then adjusts the
        /// result.
        /// </summary>
        private const string REG_KEY_ARX231_PATH = "SOFTWARE\\Mirilix Software\\{0}\\Plugins\\AutoCAD\\ARX231";
        /// <summary>
        /// LOADER holds the path of the add-in to load and Remove flags an uninstall; Init reads
        /// both through HandleRegKeySel, and only LOADER is written, by UpdateLoaderRegKey.
        /// </summary>
        private const string REG_KEY_ARX231_LOADER = "LOADER";
        private const string REG_KEY_ARX231_REMOVE = "Remove";

        private const string REG_KEY_ACAD_LOCATION_VALUE = "AcadLocation";            
        private const string REG_KEY_PRODUCT_NAME_VALUE = "ProductName";
        private const string REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE = "RoamableRootFolder";
        #endregion
        #region Members -----------------------------------------------
        /// <summary>
        /// Roamable root folder taken from the first user hive with a non-empty RoamableRootFolder
        /// value; it stays null if none has one and is passed as is to DoUninstallMenus.
        /// </summary>
        private string m_sAcadCurrUserPath;
        #endregion
        #region Constructors ------------------------------------------

        public AutoCAD231Plugin(string pAutoCadKeyPath)
            : base(pAutoCadKeyPath, "AutoCAD")
        {
            // Both constructors enable side-by-side processing; the second one also hands a year
            // to the base.
            m_bCanProcessSideBySide = true;
        }

        public AutoCAD231Plugin(string pAutoCadKeyPath, string pYear)
            : base(pAutoCadKeyPath, pYear, "AutoCAD")
        {
            m_bCanProcessSideBySide = true;
        }
        #endregion

        #region Public methods: Abstraction implementation ------------
        #region Initialization
        public override bool Init()
        {
            // Support data is keyed by class name; a missing entry or a year the support string
            // rejects makes Init return false before any logging or registry access.
            if(!autoCADPluginSupport.ContainsKey(typeof(AutoCAD231Plugin).Name))
                return false;
            
            string supportString = autoCADPluginSupport[typeof(AutoCAD231Plugin).Name];
            if(!IsPluginSupported(supportString, m_sYear))
                return false;

            try
            {
                AdminManager.log.Begin(GetType().Name + ".Init");

                IBBRegistryKey regKeyAcadApp = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (regKeyAcadApp != null)
                {
                    m_sAppFolder = (string)regKeyAcadApp.GetValue(REG_KEY_ACAD_LOCATION_VALUE);

                    // A missing, empty or "$empty$" location counts as not installed:
                    // m_bIsInitialized stays false and Init returns false, but the machine key is
                    // still closed.
                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)regKeyAcadApp.GetValue(REG_KEY_PRODUCT_NAME_VALUE);
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;

                        // Check the ARX loader registry key
                        IBBRegistryKey regKeyArxLoaderApp = null;
                        string regValueLoader = "";
                        bool regValueRemove = false;
                        // The same three variables go by ref to HandleRegKeySel for each key, so
                        // under SYSTEM each later hive sees the values the earlier hives left.
                        string regKeyArxSubPath = RegKeyArxSubPath("");

                        //Select from all user hives
                        string userHiveValueName = "";
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<IBBRegistryKey> pfKeys = OpenUserSubKey(m_sRegKeyPathCU + regKeyArxSubPath, false);

                            foreach (IBBRegistryKey pfKey in pfKeys)
                            {
                                HandleRegKeySel(pfKey, REG_KEY_ARX231_LOADER, REG_KEY_ARX231_REMOVE, REG_KEY_ARX_DESCRIPTION, ref regValueLoader, ref regValueRemove, ref userHiveValueName);
                            }
                        }
                        else
                        {
                            // Null when the user has no such key; it is passed to HandleRegKeySel
                            // as is and is not closed here.
                            regKeyArxLoaderApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + regKeyArxSubPath);
                            
                            HandleRegKeySel(regKeyArxLoaderApp, REG_KEY_ARX231_LOADER, REG_KEY_ARX231_REMOVE, REG_KEY_ARX_DESCRIPTION, ref regValueLoader, ref regValueRemove, ref userHiveValueName);
                        }

                        // Get the user's roamable root folder for the CUIX files.
                        //    The RoamableRootFolder registry setting reflects where the cuix file is installed.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            // Only the first hive with a non-empty RoamableRootFolder sets the
                            // field, but every opened key is closed.
                            List<IBBRegistryKey> pfKeys = OpenUserSubKey(m_sRegKeyPathCU, false);
                            bool bFound = false;
                            
                            foreach (IBBRegistryKey pfKey in pfKeys)
                            {
                                if (!bFound)
                                {
                                    m_sAcadCurrUserPath = (string)pfKey.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
                                    bFound = !string.IsNullOrEmpty(m_sAcadCurrUserPath);
                                }
                                pfKey.Close();
                            }
                        }
                        else
                        {
                            IBBRegistryKey regKeyAcadUser = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            if (regKeyAcadUser != null)
                            {
                                m_sAcadCurrUserPath = (string)regKeyAcadUser.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
                                regKeyAcadUser.Close();
                            }
                        }

                        // If no folder was found, the null field concatenates as empty, leaving a
                        // path with no folder part.
                        string ribbonTabPath = m_sAcadCurrUserPath + "\\Support\\PbPDF.cuix";

                        // Selected only when all five hold: the loader file exists, Remove is not
                        // set, the ribbon file exists, the plugin is enabled and the ARX subpath
                        // matches the year. For example, an existing loader with Remove set gives
                        // false even when both files exist.
                        m_bInitSelected = File.Exists(regValueLoader) && !regValueRemove &&
                                            File.Exists(ribbonTabPath) &&
                                            m_bIsEnabled && IsYearMatch(regKeyArxSubPath);
                        m_bNewSelected = m_bInitSelected;

                        // Set before CleanupRegistry, so an exception there is logged and Init
                        // still returns true.
                        m_bIsInitialized = true;

                        // Do registry cleanup if we are uninstalling and there are no other plugin users
                        CleanupRegistry(regValueRemove, regValueLoader);
                    }

                    regKeyAcadApp.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        /// <summary>
        /// Ignores the source key and writes, as LOADER in the destination key, the plugins-folder
        /// path joined with ADDIN_NAME.
        /// </summary>
        protected override void UpdateLoaderRegKey(IBBRegistryKey pRegSrc, IBBRegistryKey pRegDest)
        {
            // Point the LOADER path to the add-in in the Plugins folder
            string regValueLoader = AutoCADMirilixPluginsPath(false);
            regValueLoader = Path.Combine(regValueLoader, ADDIN_NAME);
            pRegDest.SetValue(REG_KEY_ARX231_LOADER, regValueLoader);
        }

        #endregion

        #region Menu Add and Remove
        public override bool AddMenus()
        {
            // After the first call m_bCanProcess is false, so later calls skip the work and report
            // success.
            if (!m_bCanProcess)
            {
                return true;
            }

            AdminManager.log.Begin(GetType().Name + ".AddMenus");
            string regKey = string.Format(REG_KEY_ARX231_PATH, m_sYear);

            UpdateKeyPath(ref regKey);
            var result = DoAddMenus(regKey);
            m_bCanProcess = false;
            return result;
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return true;
            }

            AdminManager.log.Begin(GetType().Name + ".DeleteMenus");
            // Uses the same one-shot gate as AddMenus and hands an empty string to the base
            // DoDeleteMenus.
            var result = DoDeleteMenus("");
            m_bCanProcess = false;
            return result;
        }
        public override void UninstallMenus()
        {
            DoUninstallMenus(m_sAcadCurrUserPath);
        }
        #endregion
        #endregion --------------------------------------------------------

        #region Member methods -------------------------------------

        /// <summary>
        /// Runs only when Remove was set and no loader path was found. It then deletes the menus
        /// with the side-by-side removal flag forced on and restores the previous flag value
        /// afterwards.
        /// </summary>
        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            // If there are no other plugins still loading our ARX, finish plugin uninstallation
            if (pRemove && string.IsNullOrEmpty(pLoader))
            {
                bool mem = m_bIsRemovingSideBySidePluginMenus;
                m_bIsRemovingSideBySidePluginMenus = true;
                DoDeleteMenus("");
                m_bIsRemovingSideBySidePluginMenus = mem;
            }
        }

        /// <summary>
        /// The four DLLs and the localized copies of two of them share one try block, so the first
        /// failure is logged and the remaining copies are skipped.
        /// </summary>
        protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            // Assume Addin dll is in the same config folder as the ARX itself.  
            string addinPath = GetAddinPath(pArxPath);
            string srcFolderPath = Path.GetDirectoryName(addinPath);

            string destFolderPath = AutoCADMirilixPluginsPath(true);
            try
            {
                CopyFile(ADDIN_NAME, srcFolderPath, destFolderPath);
                CopyFile(AEC_ADDIN_NAME, srcFolderPath, destFolderPath);
                CopyFile(ACAD_231_TASKS_DLL_NAME, srcFolderPath, destFolderPath);
                CopyFile(MIRILIX_INTEROP_ACAD, srcFolderPath, destFolderPath);

                CopyLocalizedFiles(ADDIN_NAME, srcFolderPath, destFolderPath);
                CopyLocalizedFiles(AEC_ADDIN_NAME, srcFolderPath, destFolderPath);

            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }

        }

        #endregion
    }
    #endregion
}
