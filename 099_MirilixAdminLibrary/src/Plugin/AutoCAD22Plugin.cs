/*
 * Finds a version-22 plugin install of the host application in the registry and adds, removes or
 * uninstalls its menus and add-in files, mostly by handing off to AutoCADPlugin base members. Init
 * reads the machine-wide install location and product name, then the per-user loader path, remove
 * flag and year, and the roamable root folder. When running as SYSTEM it reads these from every
 * user hive; otherwise it reads only the current user. From these values Init decides whether the
 * plugin starts out selected. UninstallMenus passes on the folder that Init stored, so Init has to
 * run first. AddMenus and DeleteMenus each do their work once, then clear m_bCanProcess so that
 * later calls return true without doing anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Microsoft.Win32;

using Mirilix.Windows.Utilities;
using Mirilix.Windows.Registration;



namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Mirilix AutoCAD 22 Plugin class.
    /// </summary>
    public class AutoCAD22Plugin : AutoCADPlugin
    {
        /// <summary>
        /// Add-in files copied by CopyFilesToAutocadPluginFolder; ADDIN_NAME is also the file whose
        /// full path UpdateLoaderRegKey writes as the loader value.
        /// </summary>
        private const string ADDIN_NAME = "PbPDF for Acad 22 Addin.dll";
        private const string AEC_ADDIN_NAME = "PbPDF for Acad 22 AECObjectHandler.dll";
        private const string ACAD_22_TASKS_DLL_NAME = "PbPDF for Acad 22 Tasks.dll";
        /// <summary>
        /// Relative registry path that AddMenus passes through UpdateKeyPath and then hands to
        /// DoAddMenus.
        /// </summary>
        private const string REG_KEY_ARX22_PATH = "SOFTWARE\\Mirilix Software\\Pushbutton PDF\\AutoCAD\\ARX22";
        /// <summary>
        /// Value name read in Init through HandleRegKeySel and written by UpdateLoaderRegKey; the
        /// Remove name is read the same way in Init.
        /// </summary>
        private const string REG_KEY_ARX22_LOADER = "LOADER";
        private const string REG_KEY_ARX22_REMOVE = "Remove";

        /// <summary>
        /// Roamable root folder found by Init; used to build the cuix path and passed to
        /// DoUninstallMenus. If no key holds it, it stays null and string concatenation treats it
        /// as empty.
        /// </summary>
        private string m_sAcadCurrUserPath;

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCAD22Plugin"/> class.
        /// </summary>
        public AutoCAD22Plugin(string pAutoCadKeyPath)
            : base(pAutoCadKeyPath, "AutoCAD")
        {
            // Set in both constructors, so every instance allows side-by-side processing whichever
            // base constructor ran.
            m_bCanProcessSideBySide = true; // no known problems so far
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCAD22Plugin"/> class.
        /// </summary>
        public AutoCAD22Plugin(string pAutoCadKeyPath, string pYear)
            : base(pAutoCadKeyPath, pYear, "AutoCAD")
        {
            m_bCanProcessSideBySide = true; // no known problems so far
        }

        #region IPlugin Interface
        /// <summary>
        /// Init this Object settings.
        /// </summary>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("AutoCAD22Plugin.Init");

                // A missing machine key makes OpenSubKey return null; Init then skips all work and
                // returns false.
                RegistryKey regKeyLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (regKeyLM != null)
                {

                    m_sAppFolder = (string)regKeyLM.GetValue("AcadLocation");
                    // "$empty$" is treated like a null or empty location, so m_bIsInitialized
                    // stays false.
                    if ((m_sAppFolder != null) && (m_sAppFolder.Length > 0) && (m_sAppFolder != "$empty$"))
                    {
                        m_sProductName = (string)regKeyLM.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName; // show the year in our desc
                        RegistryKey regKeyCU;
                        string acadLoader = "";
                        bool bRemove = false;
                        string year = string.Empty;

                        string strCurrUserPath = RegKeyArxSubPath("");
                        

                        // All per-user keys feed the same ref variables, so the loader, remove
                        // flag and year that remain after the loop depend on how HandleRegKeySel
                        // merges successive keys.
                        if (EnvironmentUtil.IsUserSYSTEM == true)
                        {
                            List<RegistryKey> regKeys = OpenUserSubKey(m_sRegKeyPathCU + strCurrUserPath);
                            foreach (RegistryKey regKey in regKeys)
                            {
                                HandleRegKeySel(regKey, REG_KEY_ARX22_LOADER, REG_KEY_ARX22_REMOVE, REG_KEY_ARX_DESCRIPTION, ref acadLoader, ref bRemove, ref year);
                            }
                        }
                        else
                        {
                            regKeyCU = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + strCurrUserPath);
                            HandleRegKeySel(regKeyCU, REG_KEY_ARX22_LOADER, REG_KEY_ARX22_REMOVE, REG_KEY_ARX_DESCRIPTION, ref acadLoader, ref bRemove, ref year);
                        }

                        
                        // As SYSTEM, the first user key with a non-empty RoamableRootFolder wins,
                        // but every key is still closed.
                        if (EnvironmentUtil.IsUserSYSTEM == true)
                        {
                            List<RegistryKey> regKeys = OpenUserSubKey(m_sRegKeyPathCU);
                            bool bFound = false;
                            foreach (RegistryKey regKey in regKeys)
                            {
                                if (!bFound)
                                {
                                    m_sAcadCurrUserPath = (string)regKey.GetValue("RoamableRootFolder");
                                    bFound = !string.IsNullOrEmpty(m_sAcadCurrUserPath);
                                }
                                regKey.Close();
                            }
                        }
                        else
                        {
                            regKeyCU = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            if (regKeyCU != null)
                            {
                                m_sAcadCurrUserPath = (string)regKeyCU.GetValue("RoamableRootFolder");
                                regKeyCU.Close();
                            }
                        }

                        //check to see if the cui file was loaded
                        string cuiPath = m_sAcadCurrUserPath + "\\Support\\PbPDF.cuix";

                        // Selected only when all five hold: the loader file exists, no remove flag
                        // is set, the cuix exists in the user's Support folder, the plugin is
                        // enabled and the year matches. File.Exists returns false for a null or
                        // empty path, so an empty loader value means not selected.
                        m_bInitSelected = System.IO.File.Exists(acadLoader) && !bRemove && System.IO.File.Exists(cuiPath) && m_bIsEnabled && IsYearMatch(year);
                        // The new selection starts equal to the initial one, so no change is
                        // pending right after Init.
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;

                        // Runs after the selection is computed and acts only when the remove flag
                        // is set while the loader path is empty.
                        CleanupRegistry(bRemove, acadLoader);
                    }

                    regKeyLM.Close();
                }
            }
            catch (System.Exception ex)
            {
                // Exceptions are logged and swallowed; a throw before m_bIsInitialized is set
                // leaves Init returning false.
                AdminManager.log.Err(ex);
            }
            finally
            {
                AdminManager.log.End(this.m_bIsInitialized.ToString());
            }
            return this.m_bIsInitialized;
        }

        /// <summary>
        /// Determines whether [is supported license code] [the specified product code].
        /// </summary>
        /// <param name="pProductCode">The product code.</param>
        /// <returns></returns>
        public override bool SupportedLicenseCode(Mirilix.Core.Registration.ProductCodeEnum pProductCode)
        {
            // Accepts three product codes; unlike AutoCADLtPlugin, StudioCreatorWinPBPDFAPI is
            // rejected here.
            switch (pProductCode)
            {
                case Mirilix.Core.Registration.ProductCodeEnum.StudioCreatorWinPBPDF:
                case Mirilix.Core.Registration.ProductCodeEnum.StudioCreatorWinPBPDFAEC:
                case Mirilix.Core.Registration.ProductCodeEnum.DradeZaRevuAEC:
                    return true;
                default:
                    return false;
            }
        }
        #endregion

        protected override void UpdateLoaderRegKey(RegistryKey pRegSrc, RegistryKey pRegDest)
        {
            // pRegSrc is ignored; the destination always gets the plugins-folder path combined
            // with ADDIN_NAME.
            string destAddinPath = AutoCADMirilixPluginsPath(false);
            destAddinPath = System.IO.Path.Combine(destAddinPath, ADDIN_NAME);
            pRegDest.SetValue(REG_KEY_ARX22_LOADER, destAddinPath);
        }

        public override bool AddMenus()
        {
            // Returning true with no work makes a second call in the same run count as success.
            if (m_bCanProcess == false)
            {
                return true;
            }

            AdminManager.log.Begin("AutoCAD22Plugin.AddMenus");

            // Acad uses SideBySide test an alt key so only plugin see change is .ARX registery key value.
            string sRegSubKeyPath = REG_KEY_ARX22_PATH;
            UpdateKeyPath(ref sRegSubKeyPath);

            // Changes made here are in CurrentUser so no need to do via SID.
            bool bResult = DoAddMenus(sRegSubKeyPath);

            // Cleared even when DoAddMenus fails, so the add is not retried in this run.
            m_bCanProcess = false;
            return bResult;
        }

        public override bool DeleteMenus()
        {
            if (m_bCanProcess == false)
            {
                return true;
            }

            AdminManager.log.Begin("AutoCAD22Plugin.DeleteMenus");

            bool bResult = DoDeleteMenus("");

            m_bCanProcess = false;
            return bResult;
        }

        public override void UninstallMenus()
        {
            // Relies on the folder Init stored; it is null if Init did not find it.
            DoUninstallMenus(m_sAcadCurrUserPath);
        }

        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            // Acts only for a remove flag paired with an empty loader value; any other combination
            // leaves the registry untouched.
            if ((pRemove) && (string.IsNullOrEmpty(pLoader)))
            {
                // VD This code is here to clean up the registry for previous incorrect setback
                // This also gets called to Deactivate it then clean up the registry
                bool bSideBySide = m_bIsRemovingSideBySidePluginMenus;
                // The side-by-side removal flag is forced on only for this DoDeleteMenus call, and
                // the caller's previous value is put back afterwards.
                m_bIsRemovingSideBySidePluginMenus = true;
                DoDeleteMenus("");
                m_bIsRemovingSideBySidePluginMenus = bSideBySide;
            }
        }

        protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            string addInPath = GetAddinPath(pArxPath);
            string sSrcFolderPath = System.IO.Path.GetDirectoryName(addInPath);
            string dstPath = AutoCADMirilixPluginsPath(true);

            // The first copy that throws is logged and the later copies are skipped, so the
            // destination can be left with only some of the files.
            try
            {
                // Copy dlls from install folder to destination.
                CopyFile(ADDIN_NAME, sSrcFolderPath, dstPath);
                CopyFile(AEC_ADDIN_NAME,sSrcFolderPath, dstPath);
                CopyFile(ACAD_22_TASKS_DLL_NAME, sSrcFolderPath, dstPath);
                CopyFile(MIRILIX_INTEROP_ACAD, sSrcFolderPath, dstPath);
                CopyLocalizedFiles(ADDIN_NAME, sSrcFolderPath, dstPath);
                CopyLocalizedFiles(AEC_ADDIN_NAME, sSrcFolderPath, dstPath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(ex);
            }
        }
    } // end of AutoCAD22Plugin class
}
