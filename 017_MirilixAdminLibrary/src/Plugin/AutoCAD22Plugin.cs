/*
 * Decides whether the PbPDF add-in is currently active for one AutoCAD release, and adds, deletes
 * or uninstalls its menus. Init reads the machine-wide AutoCAD key for the install folder and
 * product name. It then reads the plugin subkey for the loader path and remove flag, from the
 * current user or, under SYSTEM, from each user's hive. It also reads the roamable root folder
 * that must hold the cuix file, and combines these into the selection state. AddMenus and
 * DeleteMenus share m_bCanProcess, so only the first call on an instance does work. UninstallMenus
 * relies on m_sAcadCurrUserPath from Init, and file copying includes a separate AEC object handler
 * add-in.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;
using Mirilix.Core.Registration;
using Mirilix.PbPub;
using SelviDex;
using Mirilix.Core.Utilities;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// AutoCAD 22 Plugin
    /// </summary>
    public class AutoCAD22Plugin : AutoCADPlugin
    {
        // constants
        const string ADDIN_NAME = @"PbPDF for Acad 22 Addin.dll";
        /// <summary>
        /// The AEC handler, like the main add-in, is copied with its localized files by
        /// CopyFilesToAutocadPluginFolder, while only ADDIN_NAME goes into the LOADER value.
        /// </summary>
        const string AEC_ADDIN_NAME = @"PbPDF for Acad 22 AECObjectHandler.dll";
        const string ACAD_22_TASKS_DLL_NAME = @"PbPDF for Acad 22 Tasks.dll";

        /// <summary>
        /// AddMenus fills {0} with m_sYear. For year Y the key is SOFTWARE\Mirilix
        /// Software\Y\Plugins\AutoCAD\ARX22 before UpdateKeyPath adjusts it.
        /// </summary>
        const string REG_KEY_ARX22_PATH = @"SOFTWARE\Mirilix Software\{0}\Plugins\AutoCAD\ARX22";
        /// <summary>
        /// The LOADER value holds the add-in file path that Init checks with File.Exists and
        /// UpdateLoaderRegKey rewrites. The Remove value feeds the remove flag.
        /// </summary>
        const string REG_KEY_ARX22_LOADER = "LOADER";
        const string REG_KEY_ARX22_REMOVE = "Remove";

        // helper fields
        string m_sAcadCurrUserPath;

        /// <summary>
        /// constructor
        /// </summary>
        public AutoCAD22Plugin(string pAutoCadKeyPath)
            : base(pAutoCadKeyPath, "AutoCAD")
        {
            m_bCanProcessSideBySide = true;
        }
        /// <summary>
        /// Same as the single-argument constructor, but also hands the year to the base class for
        /// the IsPluginSupported and IsYearMatch checks in Init.
        /// </summary>
        public AutoCAD22Plugin(string pAutoCadKeyPath, string pYear)
            : base(pAutoCadKeyPath, pYear, "AutoCAD")
        {
            m_bCanProcessSideBySide = true;
        }

        /// <summary>
        /// initialize, determines initial select status
        /// </summary>
        public override bool Init()
        {
            // The support table is keyed by the class name, "AutoCAD22Plugin". A missing entry
            // returns false before logging or touching any state.
            if (!autoCADPluginSupport.ContainsKey(typeof(AutoCAD22Plugin).Name)) { return false; }
            string supportedVersions = autoCADPluginSupport[typeof(AutoCAD22Plugin).Name];
            // An unsupported year also returns false before any registry access, leaving
            // m_bIsInitialized as it was.
            if (!IsPluginSupported(supportedVersions, m_sYear))
            {
                return false;
            }
            try
            {
                // Begin is paired with End in the finally block, so the outcome is logged even
                // when an exception ends Init early.
                AdminManager.log.Begin("AutoCAD22Plugin.Init");
                // A null key means AutoCAD is not registered at this path, and nothing is set up.
                IBBRegistryKey regKey = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (regKey != null)
                {
                    m_sAppFolder = (string)regKey.GetValue("AcadLocation");
                    // A missing, empty or "$empty$" AcadLocation skips all setup, leaving the
                    // plugin uninitialized.
                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)regKey.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        // AppendYear adjusts the product name before m_sDescription copies it.
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;
                        // These values are passed by ref into HandleRegKeySel. With no key found
                        // they stay at an empty loader and a cleared remove flag.
                        string sAcadLoader = "";
                        bool bIsRemove = false;
                        String strDescription = String.Empty;

                        // the version one (LOADER) is about whether the interop has been registered
                        // which is necessary regardless of whether the bbpdf.cuix should be enabled
                        string regPath = RegKeyArxSubPath("");
                        // Under SYSTEM, OpenUserSubKey returns a list of per-user keys, and each
                        // one goes through HandleRegKeySel with the same shared ref variables.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            // New Installer 
                            List<IBBRegistryKey> userSubKeys = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU + regPath);
                            foreach (IBBRegistryKey userSubKey in userSubKeys)
                            {
                                HandleRegKeySel(userSubKey, REG_KEY_ARX22_LOADER, REG_KEY_ARX22_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sAcadLoader, ref bIsRemove, ref strDescription);
                            }
                        }
                        else
                        {
                            // Old installer
                            IBBRegistryKey pRegKey = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + regPath);
                            // When the subkey is missing, pRegKey is null as it is handed to
                            // HandleRegKeySel.
                            HandleRegKeySel(pRegKey, REG_KEY_ARX22_LOADER, REG_KEY_ARX22_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sAcadLoader, ref bIsRemove, ref strDescription);
                        }

                        // The first user key with a non-empty RoamableRootFolder supplies the
                        // path. Every key in the list is closed, including those after the match.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            // only applies in new installer
                            List<IBBRegistryKey> userSubKeys = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU);
                            bool bFound = false;
                            foreach (IBBRegistryKey userSubKey in userSubKeys)
                            {
                                if (!bFound)
                                {
                                    m_sAcadCurrUserPath = (string)userSubKey.GetValue("RoamableRootFolder");
                                    // If no key has a value, m_sAcadCurrUserPath ends as the last
                                    // value read, which is null or empty.
                                    bFound = !string.IsNullOrEmpty(m_sAcadCurrUserPath);
                                }
                                userSubKey.Close();
                            }
                        }
                        else
                        {
                            // Old Installer
                            IBBRegistryKey cuKey = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            // Without the key, m_sAcadCurrUserPath keeps the value it already had.
                            if (cuKey != null)
                            {
                                m_sAcadCurrUserPath = (string)cuKey.GetValue("RoamableRootFolder");
                                cuKey.Close();
                            }
                        }

                        // check if the cuix fils is in root\Support
                        string cuixFilePath = m_sAcadCurrUserPath + @"\Support\PbPDF.cuix";
                        // The plugin starts selected only if all of these hold: the loader file
                        // exists, Remove is not set, and PbPDF.cuix is in the roaming root's
                        // Support folder. The plugin must also be enabled, and IsYearMatch must
                        // accept regPath. File.Exists returns false for an empty or null path, so
                        // a missing LOADER value leaves it unselected.
                        m_bInitSelected = File.Exists(sAcadLoader) && !bIsRemove && File.Exists(cuixFilePath) && m_bIsEnabled && IsYearMatch(regPath);

                        // set m_bInitSelected and m_bNewSelected the save for Autocad select status is selected
                        m_bNewSelected = m_bInitSelected;

                        // plugin initialized
                        m_bIsInitialized = true;
                        // Runs after the plugin is marked initialized, so an exception thrown here
                        // is logged and Init still returns true.
                        CleanupRegistry(bIsRemove, sAcadLoader);
                    }
                    regKey.Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, and the return value is m_bIsInitialized as
                // it stood at the failure.
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            // Accepts the AutoCADArchitecture, AutodeskELearning and AutoCAD product codes; every
            // other code returns false.
            switch (pProductCode)
            {
                // AutoCAD Architecture or Autodesk eLearning
                case ProductCodeEnum.AutoCADArchitecture:
                case ProductCodeEnum.AutodeskELearning:
                    return true;
                // DEBUG AutoCAD or AutoCAD
                case ProductCodeEnum.AutoCAD:
                    return true;
                default:
                    return false;
            }
        }

        protected override void UpdateLoaderRegKey(IBBRegistryKey pRegSrc, IBBRegistryKey pRegDest)
        {
            // Renew loader path, previous pRegDest Loader may be pointing to different location, cuix file
            string sourcePath = AutoCADMirilixPluginsPath(false);
            // If AutoCADMirilixPluginsPath(false) returns folder P, LOADER becomes P\PbPDF for
            // Acad 22 Addin.dll. The AEC handler is not written to the registry.
            sourcePath = Path.Combine(sourcePath, ADDIN_NAME);
            pRegDest.SetValue(REG_KEY_ARX22_LOADER, sourcePath);
        }

        /// <summary>
        /// Add menus
        /// </summary>
        public override bool AddMenus()
        {
            // guard against multiple CAD apps calling into this plugin; first one wins
           if (!m_bCanProcess)
               return true;

            AdminManager.log.Begin("AutoCAD22Plugin.AddMenus");
            // The year-specific ARX22 key is the one DoAddMenus works on.
            string sKeyPath = string.Format(REG_KEY_ARX22_PATH, m_sYear);
            UpdateKeyPath(ref sKeyPath);

            // The DoAddMenus result is returned unchanged. The flag is cleared whether it
            // succeeded or not, so a later call on this instance returns true without work.
            bool sRtnVal = DoAddMenus(sKeyPath);

            // guard against multiple CAD apps calling into this plugin; first one wins
            m_bCanProcess = false;

            return sRtnVal;
        }

        /// <summary>
        /// Remove menus
        /// </summary>
        public override bool DeleteMenus()
        {
            // guard against multiple CAD apps calling into this plugin; first one wins
            if (!m_bCanProcess)
                return true;

            AdminManager.log.Begin("AutoCAD22Plugin.DeleteMenus");

            // The empty argument matches the one CleanupRegistry passes.
            bool sRtnVal = DoDeleteMenus(string.Empty);

            // guard against multiple CAD apps calling into this plugin; first one wins
            m_bCanProcess = false;

            return sRtnVal;
        }

        /// <summary>
        /// Uninstall menus
        /// </summary>
        public override void UninstallMenus()
        {
            // If Init never ran or found no roaming root, this passes null or an empty string.
            DoUninstallMenus(m_sAcadCurrUserPath);
        }

        //
        // Helpers
        //

        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            // Deletion happens only when Remove is set and no loader path was found; a Remove flag
            // with a loader path does nothing.
            if (pRemove && string.IsNullOrEmpty(pLoader))
            {
                // The side-by-side removal flag is forced true only for the DoDeleteMenus call,
                // then restored, so the caller's setting is kept.
                bool sIsRemovingSideBySidePluginMenusCache = m_bIsRemovingSideBySidePluginMenus;
                m_bIsRemovingSideBySidePluginMenus = true;

                // 'static registry'
                DoDeleteMenus(string.Empty);

                m_bIsRemovingSideBySidePluginMenus = sIsRemovingSideBySidePluginMenusCache;
            }
        }

        //
        // AutoCADPlugin override
        //
        protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            // The source folder is the directory of the path GetAddinPath returns for pArxPath,
            // and the destination comes from AutoCADMirilixPluginsPath(true).
            string config = GetAddinPath(pArxPath);
            string srcPath = Path.GetDirectoryName(config);
            string destPath = AutoCADMirilixPluginsPath(true);

            // The four copies and two localization steps run in order inside one try. The first
            // exception is logged, and every step after it is skipped.
            try
            {
                CopyFile(ADDIN_NAME, srcPath, destPath);
                CopyFile(AEC_ADDIN_NAME, srcPath, destPath);
                CopyFile(ACAD_22_TASKS_DLL_NAME, srcPath, destPath);
                CopyFile(MIRILIX_INTEROP_ACAD, srcPath, destPath);

                // If localization files exist in Bin\Localization\   copy to  Bin\Plugins\Localization\ 
                CopyLocalizedFiles(ADDIN_NAME, srcPath, destPath);
                // The AEC handler gets its own localization pass, separate from the main add-in's.
                CopyLocalizedFiles(AEC_ADDIN_NAME, srcPath, destPath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
        }
    }
}
