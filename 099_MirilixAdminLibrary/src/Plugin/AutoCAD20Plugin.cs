/*
 * Detects one installed release of the host application, decides whether the plugin's menus are
 * active for it, and clears leftover menu state. Init reads the install folder and product name
 * from the machine key and gathers the per-user LOADER, Remove and year values through
 * HandleRegKeySel under the sub-path from RegKeyArxSubPath. It records the user's roamable root
 * folder, then selects the plugin only when the loader file and PbPDF.cuix exist, Remove is unset,
 * the plugin is enabled and the year matches; after that it calls CleanupRegistry. AddMenus and
 * DeleteMenus work only while m_bCanProcess is true and clear it afterwards. UpdateLoaderRegKey
 * decides which LOADER value a destination key receives.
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
    public class AutoCAD20Plugin : AutoCADPlugin
    {
        /// <summary>
        /// File name joined to the plugin folder when UpdateLoaderRegKey points LOADER at the
        /// add-in.
        /// </summary>
        private const string ADDIN_NAME = "PbPDF for Acad 20 Addin.dll";
        /// <summary>
        /// Starting path of the machine key; AddMenus passes it through UpdateKeyPath before use.
        /// </summary>
        private const string REG_KEY_ARX20_PATH = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX20";
        private const string REG_KEY_ARX20_LOADER = "LOADER";
        private const string REG_KEY_ARX20_REMOVE = "Remove";

        /// <summary>
        /// Roamable root folder recorded by Init and used later by UninstallMenus; null until Init
        /// finds a value.
        /// </summary>
        private string m_sAcadCurrUserPath;

        /// <summary>
        /// The one-argument form calls the base without a year; both forms turn on side-by-side
        /// processing.
        /// </summary>
        public AutoCAD20Plugin(String pAutoCadKeyPath) : base(pAutoCadKeyPath, "AutoCAD") { m_bCanProcessSideBySide =  true; }
        public AutoCAD20Plugin(String pAutoCadKeyPath, String pYear) : base(pAutoCadKeyPath, pYear, "AutoCAD") { m_bCanProcessSideBySide = true; }

        /// <summary>
        /// Returns true only once every check below has run; a missing machine key, an install
        /// folder that is null, empty or "$empty$", or a logged exception leaves m_bIsInitialized
        /// unchanged.
        /// </summary>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD20Plugin.Init");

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

                        // Resolved through the virtual RegKeyArxSubPath, so an override changes
                        // which per-user key is read.
                        string subKeyPath = RegKeyArxSubPath();

                        // Under SYSTEM, each user profile's key goes to HandleRegKeySel with the
                        // same ref variables, so the final values depend on how it merges
                        // successive profiles.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<RegistryKey> autoCadRegKeyPathCuList = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU + subKeyPath);
                            foreach (var registry in autoCadRegKeyPathCuList)
                            {
                                HandleRegKeySel(registry, REG_KEY_ARX20_LOADER, REG_KEY_ARX20_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                            }
                        }
                        else
                        {
                            autocadRegKeyPathCu = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + subKeyPath);
                            HandleRegKeySel(autocadRegKeyPathCu, REG_KEY_ARX20_LOADER, REG_KEY_ARX20_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                        }

                        // Under SYSTEM, the first profile with a non-empty RoamableRootFolder
                        // wins, and every profile key is still closed.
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

                        string sPath = m_sAcadCurrUserPath + @"\Support\PbPDF.cuix";

                        // File.Exists returns false for a null or empty path, so a missing LOADER
                        // always deselects; for example, an existing loader file and .cuix with
                        // Remove false and m_bIsEnabled true still give false when IsYearMatch
                        // rejects pYear.
                        m_bInitSelected = File.Exists(sLoader) && !bRemove && File.Exists(sPath) && m_bIsEnabled && IsYearMatch(pYear);
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;

                        // Runs after m_bIsInitialized is set, so an exception thrown here is
                        // logged but Init still returns true.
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

            // When the per-user key path contains "20.0", or the add-in DLL is absent from the
            // plugin folder, the source key's LOADER is copied unchanged; otherwise LOADER points
            // at the add-in in that folder. If the source has no LOADER value, GetValue returns
            // null and RegistryKey.SetValue throws ArgumentNullException.
            if (m_sRegKeyPathCU.Contains("20.0") || !File.Exists(addinPath))
                pRegDest.SetValue(REG_KEY_ARX20_LOADER, pRegSrc.GetValue(REG_KEY_ARX20_LOADER));
            else
                pRegDest.SetValue(REG_KEY_ARX20_LOADER, addinPath);
        }

        public override bool AddMenus()
        {
            if (!m_bCanProcess)
            {
                return true;
            }
            
            AdminManager.log.Begin("AutoCAD20Plugin.AddMenus");

            String regPath = REG_KEY_ARX20_PATH;
            UpdateKeyPath(ref regPath);
            bool ret = DoAddMenus(regPath);
            // Cleared even when DoAddMenus returns false, so later AddMenus or DeleteMenus calls
            // on this instance return true without doing anything until m_bCanProcess is set
            // again.
            m_bCanProcess = false;

            return ret;
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return true;
            }
            
            AdminManager.log.Begin("AutoCAD20Plugin.DeleteMenus");

            bool ret = DoDeleteMenus("");
            // The same one-shot rule as AddMenus; a DeleteMenus after an AddMenus on the same
            // instance is skipped.
            m_bCanProcess = false;

            return ret;
        }

        public override void UninstallMenus()
        {
            DoUninstallMenus(m_sAcadCurrUserPath); 
        }

        /// <summary>
        /// Called from Init with the gathered Remove flag and loader.
        /// </summary>
        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            //If Remove is Enabled and Loader is empty that means the key exists, then we need to remove it
            if (pRemove && String.IsNullOrEmpty(pLoader))
            {
                // The side-by-side removal flag is forced on only for this DoDeleteMenus call and
                // then restored, so later menu operations see the caller's setting.
                bool isSideBySideRemoved = m_bIsRemovingSideBySidePluginMenus;
                m_bIsRemovingSideBySidePluginMenus = true;
                DoDeleteMenus("");
                m_bIsRemovingSideBySidePluginMenus = isSideBySideRemoved;
            }
        }
    }
}
