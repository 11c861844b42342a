/*
 * Detects one installed release of the host application, decides whether the plugin's menus are
 * active for it, and deploys the add-in files including the AEC object handler. Init reads the
 * install folder and product name from the machine key, collects per-user LOADER, Remove and year
 * values through HandleRegKeySel, and records the user's roamable root folder. It selects the
 * plugin only when the loader file and PbPDF.cuix exist, Remove is unset, the plugin is enabled
 * and the year matches, then calls CleanupRegistry. UpdateLoaderRegKey always writes the add-in
 * path as LOADER. CopyFilesToAutocadPluginFolder copies the files that path needs. AddMenus and
 * DeleteMenus run once per m_bCanProcess setting.
 */
using System;
using System.Collections.Generic;
using Mirilix.Admin.Library;
using Microsoft.Win32;
using Mirilix.Core.Registration;
using Mirilix.Windows.Utilities;
using System.IO;

namespace Mirilix.Admin.Library.Plugin
{
    public class AutoCAD23Plugin : AutoCADPlugin
    {
        /// <summary>
        /// Joined to the plugin folder for the LOADER value and copied together with its localized
        /// files.
        /// </summary>
        private const string ADDIN_NAME = "PbPDF for Acad 23 Addin.dll";
        /// <summary>
        /// A second add-in DLL; it is copied along with its own localized files but is never
        /// written to LOADER.
        /// </summary>
        private const string AEC_ADDIN_NAME = "PbPDF for Acad 23 AECObjectHandler.dll";
        private const string ACAD_23_TASKS_DLL_NAME = "PbPDF for Acad 23 Tasks.dll";
        /// <summary>
        /// Starting path of the machine key, adjusted by UpdateKeyPath in AddMenus.
        /// </summary>
        private const string REG_KEY_ARX23_PATH = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX23";
        private const string REG_KEY_ARX23_LOADER = "LOADER";
        private const string REG_KEY_ARX23_REMOVE = "Remove";
        /// <summary>
        /// Names of the values read from the machine and per-user keys.
        /// </summary>
        private const string REG_KEY_ACAD_LOCATION_VALUE = "AcadLocation";
        private const string REG_KEY_PRODUCT_NAME_VALUE = "ProductName";
        private const string REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE = "RoamableRootFolder";

        /// <summary>
        /// Set only by Init and read by UninstallMenus; null until a non-empty value is found.
        /// </summary>
        private string m_sAcadCurrUserPath;

        /// <summary>
        /// The one-argument form calls the base without a year; both forms turn on side-by-side
        /// processing.
        /// </summary>
        public AutoCAD23Plugin(String pAutoCadKeyPath) : base(pAutoCadKeyPath, "AutoCAD") { m_bCanProcessSideBySide = true; }
        public AutoCAD23Plugin(String pAutoCadKeyPath, String pYear) : base(pAutoCadKeyPath, pYear, "AutoCAD") { m_bCanProcessSideBySide = true; }

        /// <summary>
        /// m_bIsInitialized becomes true only after all checks pass; a missing machine key, an
        /// install folder that is null, empty or "$empty$", or an exception logged below leaves it
        /// as it was.
        /// </summary>
        public override bool Init()
        {
            try
            {
                // The label comes from GetType().Name, so a derived class logs under its own name.
                AdminManager.log.Begin(GetType().Name + ".Init");

                RegistryKey autoCadRegKeyPathLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (autoCadRegKeyPathLM != null)
                {
                    m_sAppFolder = (string)autoCadRegKeyPathLM.GetValue(REG_KEY_ACAD_LOCATION_VALUE);

                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)autoCadRegKeyPathLM.GetValue(REG_KEY_PRODUCT_NAME_VALUE);
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;

                        RegistryKey autocadRegKeyPathCu;
                        String sLoader = "";
                        bool bRemove = false;
                        string pYear = String.Empty;

                        // Comes from the virtual RegKeyArxSubPath, so an override decides which
                        // per-user key is read.
                        string subKeyPath = RegKeyArxSubPath();

                        // Under SYSTEM, every profile key goes to HandleRegKeySel with the same
                        // ref variables, and the final values depend on how it combines them.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<RegistryKey> autoCadRegKeyPathCuList = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU + subKeyPath);
                            foreach (var registry in autoCadRegKeyPathCuList)
                            {
                                HandleRegKeySel(registry, REG_KEY_ARX23_LOADER, REG_KEY_ARX23_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                            }
                        }
                        else
                        {
                            autocadRegKeyPathCu = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + subKeyPath);
                            HandleRegKeySel(autocadRegKeyPathCu, REG_KEY_ARX23_LOADER, REG_KEY_ARX23_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                        }

                        // Under SYSTEM, the first profile with a non-empty roamable root folder
                        // supplies the path; later profiles are only closed.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<RegistryKey> autoCadRegKeyPathCu = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU);
                            bool bFound = false;
                            foreach (var registry in autoCadRegKeyPathCu)
                            {
                                if (!bFound)
                                {
                                    m_sAcadCurrUserPath = (string)registry.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
                                    bFound = !string.IsNullOrEmpty(m_sAcadCurrUserPath);
                                }
                                registry.Close();
                            }
                        }
                        else
                        {
                            RegistryKey currUserKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            if (currUserKey != null)
                            {
                                m_sAcadCurrUserPath = (string)currUserKey.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
                                currUserKey.Close();
                            }
                        }

                        string sPath = m_sAcadCurrUserPath + @"\Support\PbPDF.cuix";

                        // Every condition must hold; for example, an existing loader file, Remove
                        // false, PbPDF.cuix present and m_bIsEnabled true still give false when
                        // IsYearMatch rejects pYear, and a null loader always gives false because
                        // File.Exists returns false for null.
                        m_bInitSelected = File.Exists(sLoader) && !bRemove && File.Exists(sPath) && m_bIsEnabled && IsYearMatch(pYear);
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;

                        // Runs after m_bIsInitialized is set, so a failure here is logged while
                        // Init still returns true.
                        CleanupRegistry(bRemove, sLoader);
                    }

                    autoCadRegKeyPathLM.Close();
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        /// <summary>
        /// True for exactly three product codes.
        /// </summary>
        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            return (pProductCode == ProductCodeEnum.Acad
                 || pProductCode == ProductCodeEnum.AcadLT
                 || pProductCode == ProductCodeEnum.AcadBimLt);
        }

        protected override void UpdateLoaderRegKey(RegistryKey pRegSrc, RegistryKey pRegDest)
        {
            string addinPath = AutoCADMirilixPluginsPath(false);
            addinPath = Path.Combine(addinPath, ADDIN_NAME);

            // Always the add-in path under AutoCADMirilixPluginsPath(false), never a value copied
            // from pRegSrc.
            pRegDest.SetValue(REG_KEY_ARX23_LOADER, addinPath);
        }

        public override bool AddMenus()
        {
            // m_bCanProcess gates AddMenus and DeleteMenus together, so only the first call that
            // sees it true does any work; later calls return true.
            if (!m_bCanProcess)
            {
                return true; 
            }

            AdminManager.log.Begin(GetType().Name + ".AddMenus");

            string acadRegKey = REG_KEY_ARX23_PATH;
            UpdateKeyPath(ref acadRegKey);

            bool result = DoAddMenus(acadRegKey);
            // Cleared whatever DoAddMenus returned.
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

            bool ret = DoDeleteMenus("");
            // Cleared whatever DoDeleteMenus returned.
            m_bCanProcess = false;

            return ret;
        }

        public override void UninstallMenus()
        {
            // Uses the folder recorded by Init.
            DoUninstallMenus(m_sAcadCurrUserPath); 
        }

        /// <summary>
        /// When Remove is set but no loader was gathered, deletes the menus with the side-by-side
        /// removal flag forced on, then restores the caller's value of that flag.
        /// </summary>
        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            if (pRemove && String.IsNullOrEmpty(pLoader))
            {
                bool isSideBySideRemoved = m_bIsRemovingSideBySidePluginMenus;
                m_bIsRemovingSideBySidePluginMenus = true;
                DoDeleteMenus("");
                m_bIsRemovingSideBySidePluginMenus = isSideBySideRemoved;
            }
        }

        /// <summary>
        /// Copies both add-ins, the tasks DLL, the shared interop file, and the localized files of
        /// both add-ins from the add-in's folder into the plugin folder. Copies run in order, so an
        /// exception from one is logged and skips every later copy without reaching the caller.
        /// </summary>
        protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            // GetAddinPath derives the add-in path from pArxPath, and its directory is the source
            // folder.
            string arxPath = GetAddinPath(pArxPath);
            string sourcefolderPath = Path.GetDirectoryName(arxPath);
            // Passes true here, where UpdateLoaderRegKey passes false.
            string destfolderPath = AutoCADMirilixPluginsPath(true);

            try
            {
                CopyFile(ADDIN_NAME, sourcefolderPath, destfolderPath);
                CopyFile(AEC_ADDIN_NAME, sourcefolderPath, destfolderPath);
                CopyFile(ACAD_23_TASKS_DLL_NAME, sourcefolderPath, destfolderPath);
                CopyFile(MIRILIX_INTEROP_ACAD, sourcefolderPath, destfolderPath);
                CopyLocalizedFiles(ADDIN_NAME, sourcefolderPath, destfolderPath);
                CopyLocalizedFiles(AEC_ADDIN_NAME, sourcefolderPath, destfolderPath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
        }
    }
}
