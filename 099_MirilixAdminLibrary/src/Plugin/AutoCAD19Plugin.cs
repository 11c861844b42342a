/*
 * Detects one installed release of the host application and works out whether the plugin's menus
 * are currently in place for it. Init reads the install folder and product name from the machine
 * key at m_sRegKeyPathLM. It then gathers the per-user LOADER and Remove values, from every user
 * profile when running as SYSTEM and otherwise from the current user. It compares that loader with
 * the machine-wide ARX19 LOADER and checks for PbPDF.cuix under the user's roamable root folder.
 * The outcome seeds both m_bInitSelected and m_bNewSelected. AddMenus, DeleteMenus and
 * UninstallMenus delegate to base helpers, and UninstallMenus uses a folder that only Init
 * records, so Init must run first.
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
    public class AutoCAD19Plugin : AutoCADPlugin
    {
        /// <summary>
        /// Machine-wide key that holds the reference LOADER value; it always goes through
        /// UpdateKeyPath before being opened, so this literal is only the starting path.
        /// </summary>
        private const string REG_KEY_ARX19_PATH = @"SOFTWARE\Mirilix Software\Pushbutton PDF\AutoCAD\ARX19";
        private const string REG_KEY_ARX19_LOADER = "LOADER";
        private const string REG_KEY_ARX19_REMOVE = "Remove";

        /// <summary>
        /// Roamable root folder read by Init; it stays null when no key or value is found, and a
        /// null concatenates as empty when the .cuix path is built.
        /// </summary>
        private string m_sAcadCurrUserPath;

        /// <summary>
        /// Passes the key path, the year and a fixed application name to the base, and turns on
        /// side-by-side processing for every instance of this class.
        /// </summary>
        public AutoCAD19Plugin(String pAutoCadKeyPath, String pYear) : base(pAutoCadKeyPath, pYear, "AutoCAD") { m_bCanProcessSideBySide = true; }

        /// <summary>
        /// Returns m_bIsInitialized, which is set only after every check below completes; a missing
        /// machine key, an install folder that is null, empty or "$empty$", or a logged exception
        /// leaves it unchanged.
        /// </summary>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD19Plugin.Init");

                RegistryKey autoCadRegKeyPathLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (autoCadRegKeyPathLM != null)
                {
                    m_sAppFolder = (string)autoCadRegKeyPathLM.GetValue("AcadLocation");

                    // "$empty$" is treated the same as a missing folder, so the release is skipped
                    // without being marked initialized.
                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)autoCadRegKeyPathLM.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;

                        RegistryKey autocadRegKeyPathCu;
                        String sLoader = "";
                        String sLoaderLM = "";
                        bool bRemove = false;
                        string pYear = string.Empty;

                        // Under SYSTEM, HandleRegKeySel is called once per user profile key with
                        // the same ref variables, so the final sLoader, bRemove and pYear depend
                        // on how it merges successive profiles.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<RegistryKey> autoCadRegKeyPathCuList = MirilixPlugin.OpenUserSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH);
                            foreach (var registry in autoCadRegKeyPathCuList)
                            {
                                HandleRegKeySel(registry, REG_KEY_ARX19_LOADER, REG_KEY_ARX19_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                            }
                        }
                        else
                        {
                            // OpenSubKey yields null when the per-user key is absent, and that
                            // null goes straight to HandleRegKeySel.
                            autocadRegKeyPathCu = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + REG_KEY_ARX_SUBPATH);
                            HandleRegKeySel(autocadRegKeyPathCu, REG_KEY_ARX19_LOADER, REG_KEY_ARX19_REMOVE, REG_KEY_ARX_DESCRIPTION, ref sLoader, ref bRemove, ref pYear);
                        }

                        string subKeyPath = REG_KEY_ARX19_PATH;
                        UpdateKeyPath(ref subKeyPath);

                        autocadRegKeyPathCu = Registry.LocalMachine.OpenSubKey(subKeyPath);

                        if (autocadRegKeyPathCu != null)
                        {
                            // sLoaderLM stays "" when the machine key is absent; GetValue returns
                            // null when only the value is missing.
                            sLoaderLM = (string)autocadRegKeyPathCu.GetValue(REG_KEY_ARX19_LOADER);
                            autocadRegKeyPathCu.Close();
                        }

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

                        // Selected only when the per-user and machine loaders are equal, Remove is
                        // unset and the .cuix file exists; for example, a user LOADER equal to the
                        // machine LOADER with Remove false and PbPDF.cuix present gives true,
                        // while differing loaders give false whatever the file state.
                        m_bInitSelected = (sLoader == sLoaderLM) && !bRemove && File.Exists(sPath);
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;
                    }

                    autoCadRegKeyPathLM.Close();
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers see only the returned flag.
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        /// <summary>
        /// Accepts exactly three product codes; any other code yields false.
        /// </summary>
        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            return (pProductCode == ProductCodeEnum.Acad
                 || pProductCode == ProductCodeEnum.AcadLT
                 || pProductCode == ProductCodeEnum.AcadBimLt);
        }

        public override bool AddMenus()
        {
            AdminManager.log.Begin("AutoCAD19Plugin.AddMenus");

            String regPath = REG_KEY_ARX19_PATH;
            // The same UpdateKeyPath adjustment as in Init, so menus are added against the machine
            // key that Init compared with.
            UpdateKeyPath(ref regPath);
            return DoAddMenus(regPath);
        }

        public override bool DeleteMenus()
        {
            AdminManager.log.Begin("AutoCAD19Plugin.DeleteMenus");

            return DoDeleteMenus("");
        }

        public override void UninstallMenus()
        {
            // Uses the folder recorded by Init; it is still null if Init never found one.
            DoUninstallMenus(m_sAcadCurrUserPath); 
        }

        /// <summary>
        /// Ignores pYear and always returns the shared sub-path, the same one Init appends directly
        /// to m_sRegKeyPathCU.
        /// </summary>
        protected override string RegKeyArxSubPath(string pYear = "") { return REG_KEY_ARX_SUBPATH; }
    }
}
