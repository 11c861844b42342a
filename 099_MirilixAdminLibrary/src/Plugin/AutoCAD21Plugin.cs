/*
 * Detects one installed release of the host application, decides whether the plugin's menus are
 * active for it, and deploys the add-in files. Init reads the machine key for the install folder
 * and product name, collects the per-user LOADER, Remove and year values through HandleRegKeySel,
 * and records the roamable root folder. It selects the plugin only when the loader file and
 * PbPDF.cuix exist, Remove is unset, the plugin is enabled and the year matches, then runs
 * CleanupRegistry. UpdateLoaderRegKey always points LOADER at the add-in in the plugin folder,
 * CopyFilesToAutocadPluginFolder fills that folder, and AddMenus and DeleteMenus each act once per
 * m_bCanProcess setting.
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
    public class AutoCAD21Plugin : AutoCADPlugin
    {
        /// <summary>
        /// The add-in file name, used both for the LOADER value and for copying; it must match the
        /// file that CopyFilesToAutocadPluginFolder places in the plugin folder.
        /// </summary>
        private const string ADDIN_NAME = "PbPDF for Acad 21 Addin.dll";
        private const string ACAD_21_TASKS_DLL_NAME = "PbPDF for Acad 21 Tasks.dll";
        /// <summary>
        /// Starting path of the machine key; AddMenus adjusts it with UpdateKeyPath.
        /// </summary>
        private const string REG_KEY_ARX21_PATH = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX21";
        private const string REG_KEY_ARX21_LOADER = "LOADER";
        private const string REG_KEY_ARX21_REMOVE = "Remove";

        /// <summary>
        /// Set only by Init and read by UninstallMenus; null until a non-empty value is found.
        /// </summary>
        private string m_sAcadCurrUserPath;

        /// <summary>
        /// The one-argument form calls the base without a year; both forms turn on side-by-side
        /// processing.
        /// </summary>
        public AutoCAD21Plugin(String pAutoCadKeyPath) : base(pAutoCadKeyPath, "AutoCAD") { m_bCanProcessSideBySide = true; }
        public AutoCAD21Plugin(String pAutoCadKeyPath, String pYear) : base(pAutoCadKeyPath, pYear, "AutoCAD") { m_bCanProcessSideBySide = true; }

        /// <summary>
        /// m_bIsInitialized becomes true only after all checks pass; a missing machine key, an
        /// install folder that is null, empty or "$empty$", or an exception caught and logged below
        /// leaves it as it was.
        /// </summary>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD21Plugin.Init");

                RegistryKey autoCadRegKeyPathLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (autoCadRegKeyPathLM != null)
                {
                    m_sAppFolder = (string)autoCadRegKeyPathLM.GetValue("AcadLocation");

                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)autoCadRegKeyPathLM.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;

                        RegistryKey autocadRegKeyPathCu;
                        String sLoader = "";
                        bool bRemove = false;
                        string pYear = string.Empty;

                        // Taken from the virtual RegKeyArxSubPath, so an override decides which
                        // per-user key is examined.
                        string subKeyPath = RegKeyArxSubPath();

                        // Each profile key under SYSTEM is fed to HandleRegKeySel with the same
                        // ref variables, so the result depends on how it combines successive
                        // profiles.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<RegistryKey> autoCadRegKeyPathCuList = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU + subKeyPath);
                            foreach (var registry in autoCadRegKeyPathCuList)
                            {
                                HandleRegKeySel(registry, REG_KEY_ARX21_LOADER, REG_KEY_ARX21_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                            }
                        }
                        else
                        {
                            autocadRegKeyPathCu = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + subKeyPath);
                            HandleRegKeySel(autocadRegKeyPathCu, REG_KEY_ARX21_LOADER, REG_KEY_ARX21_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                        }

                        // Under SYSTEM the first user with a non-empty roamable root folder wins.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<RegistryKey> autoCadRegKeyPathCu = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU);
                            bool bFound = false;
                            foreach (var registry in autoCadRegKeyPathCu)
                            {
                                if (!bFound)
                                {
                                    m_sAcadCurrUserPath = (string)registry.GetValue("RoamableRootFolder");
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
                                m_sAcadCurrUserPath = (string)currUserKey.GetValue("RoamableRootFolder");
                                currUserKey.Close();
                            }
                        }

                        // With no folder found, the null concatenates as empty, leaving only the
                        // Support suffix to check.
                        string sPath = m_sAcadCurrUserPath + @"\Support\PbPDF.cuix";

                        // Every condition must hold; for example, a LOADER naming an existing DLL,
                        // Remove false, PbPDF.cuix present and m_bIsEnabled true still give false
                        // when IsYearMatch rejects pYear, and a null LOADER always gives false
                        // because File.Exists returns false for null.
                        m_bInitSelected = File.Exists(sLoader) && !bRemove && File.Exists(sPath) && m_bIsEnabled && IsYearMatch(pYear);
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;

                        // Called after m_bIsInitialized is set, so a failure inside it is logged
                        // while Init still reports true.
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

            // Unlike a copy from pRegSrc, the value is always the add-in path under
            // AutoCADMirilixPluginsPath(false), whether or not the file is there yet.
            pRegDest.SetValue(REG_KEY_ARX21_LOADER, addinPath);
        }

        public override bool AddMenus()
        {
            // m_bCanProcess gates both AddMenus and DeleteMenus, so only the first of them to run
            // does any work.
            if (!m_bCanProcess)
            {
                return true; 
            }

            AdminManager.log.Begin("AutoCAD21Plugin.AddMenus");

            String regPath = REG_KEY_ARX21_PATH;
            UpdateKeyPath(ref regPath);
            bool ret = DoAddMenus(regPath);
            // Cleared regardless of the DoAddMenus result.
            m_bCanProcess = false;

            return ret;
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return true; 
            }

            AdminManager.log.Begin("AutoCAD21Plugin.DeleteMenus");

            bool ret = DoDeleteMenus("");
            // Cleared regardless of the result, so a repeat call returns true without touching the
            // menus.
            m_bCanProcess = false;

            return ret;
        }

        public override void UninstallMenus()
        {
            // Depends on the folder recorded by Init.
            DoUninstallMenus(m_sAcadCurrUserPath); 
        }

        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            //If Remove is Enabled and Loader is empty that means the key exists, then we need to remove it
            if (pRemove && String.IsNullOrEmpty(pLoader))
            {
                // Saves the caller's side-by-side flag, forces it on for this DoDeleteMenus call,
                // then restores it.
                bool isSideBySideRemoved = m_bIsRemovingSideBySidePluginMenus;
                m_bIsRemovingSideBySidePluginMenus = true;
                DoDeleteMenus("");
                m_bIsRemovingSideBySidePluginMenus = isSideBySideRemoved;
            }
        }

        /// <summary>
        /// Copies the add-in, the tasks DLL, the shared interop file and the add-in's localized
        /// files from the folder that holds the add-in into the plugin folder. Copies run in order,
        /// so an exception from one is logged and skips every later copy instead of reaching the
        /// caller.
        /// </summary>
        protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            // GetAddinPath derives the add-in path from pArxPath, and the source folder is that
            // path's directory.
            string arxPath = GetAddinPath(pArxPath);
            string sourcefolderPath = Path.GetDirectoryName(arxPath);
            // Passes true here, where UpdateLoaderRegKey passes false.
            string destfolderPath = AutoCADMirilixPluginsPath(true);

            try
            {
                CopyFile(ADDIN_NAME, sourcefolderPath, destfolderPath);
                CopyFile(ACAD_21_TASKS_DLL_NAME, sourcefolderPath, destfolderPath);
                CopyFile(MIRILIX_INTEROP_ACAD, sourcefolderPath, destfolderPath);
                CopyLocalizedFiles(ADDIN_NAME, sourcefolderPath, destfolderPath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
        }
    }
}
