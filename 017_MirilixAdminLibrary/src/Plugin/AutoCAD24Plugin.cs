/*
 * Registers one AutoCAD product line for the PDF add-in and tracks whether that add-in is selected
 * there. Init reads the install location from the machine registry, then reads the loader path,
 * remove flag and roaming folder from the current user, or from every user's hive when running as
 * SYSTEM. Those values decide the initial selection state. AddMenus and DeleteMenus act once per
 * pass, and UninstallMenus reuses the roaming folder that Init stored, so Init must run first.
 * CopyFilesToAutocadPluginFolder copies the add-in files into the plugins folder that
 * UpdateLoaderRegKey points AutoCAD to.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using Mirilix.Core.Utilities;
using SelviDex;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Admin.Library.Plugin
{
    public class AutoCAD24Plugin : AutoCADPlugin
    {
        /// <summary>
        /// ADDIN_NAME is the file AutoCAD loads through the LOADER value, and it is also copied.
        /// The other two names are only copied.
        /// </summary>
        private const string ADDIN_NAME = "PbPDF for Acad 24 Addin.dll";
        private const string AEC_ADDIN_NAME = "PbPDF for Acad 24 AECObjectHandler.dll";
        private const string ACAD_24_TASKS_DLL_NAME = "PbPDF for Acad 24 Tasks.dll";

        /// <summary>
        /// The {0} placeholder takes m_sYear in AddMenus before UpdateKeyPath adjusts the result.
        /// </summary>
        private const string REG_KEY_ARX24_PATH = @"SOFTWARE\Mirilix Software\{0}\Plugins\AutoCAD\ARX24";

        private const string REG_KEY_ARX24_LOADER = "LOADER";
        private const string REG_KEY_ARX24_REMOVE = "Remove";
        private const string REG_KEY_ACAD_LOCATION_VALUE = "AcadLocation";
        private const string REG_KEY_PRODUCT_NAME_VALUE = "ProductName";
        private const string REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE = "RoamableRootFolder";

        /// <summary>
        /// Init fills this from RoamableRootFolder and UninstallMenus passes it on. If Init never
        /// finds it, it stays null, and the string concatenation that builds the cuix path treats
        /// null as empty.
        /// </summary>
        private string m_sAcadCurrUserPath;

        public AutoCAD24Plugin(string pAutoCadKeyPath) : base(pAutoCadKeyPath, "AutoCAD")
        {
            // Both constructors mark the plugin as able to handle side-by-side installs.
            m_bCanProcessSideBySide = true;
        }

        public AutoCAD24Plugin(string pAutoCadKeyPath, string pYear) : base(pAutoCadKeyPath, pYear, "AutoCAD")
        {
            m_bCanProcessSideBySide = true;
        }

        public override bool Init()
        {
            // Init returns false before any logging when the support map has no entry for this
            // class name.
            if (!autoCADPluginSupport.ContainsKey(typeof(AutoCAD24Plugin).Name))
            {
                return false;
            }

            string regSupported = autoCADPluginSupport[typeof(AutoCAD24Plugin).Name];
            // A supported entry still has to cover this instance's year, or Init returns false.
            if (!IsPluginSupported(regSupported, m_sYear))
            {
                return false;
            }

            try
            {
                AdminManager.log.Begin(GetType().Name + ".Init");

                // If the machine key is missing, no state is set here, and the method returns
                // whatever m_bIsInitialized already holds.
                IBBRegistryKey registryKey = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);
                if (registryKey != null)
                {
                    //get product path
                    m_sAppFolder = (string)registryKey.GetValue(REG_KEY_ACAD_LOCATION_VALUE);
                    // Null, empty and the "$empty$" marker all count as no AutoCAD install, so
                    // initialization is skipped.
                    if (m_sAppFolder != null && m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)registryKey.GetValue(REG_KEY_PRODUCT_NAME_VALUE);
                        SetShortNameVersion(defaultShortName);

                        // AppendYear changes the product name through ref, so the description
                        // copies the name with the year added.
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;

                        string regKeyArxSubPath = RegKeyArxSubPath("");

                        IBBRegistryKey currUserKey;

                        #region Find Key The ARX Loader and Remove Key

                        string sLoader = "";
                        bool bRemove = false;
                        string initLocationRegKey = string.Empty;

                        // Under the SYSTEM account there is no single current user, so the loader
                        // key is read from each user's hive. Every HandleRegKeySel call shares the
                        // same ref variables, so the final values depend on how it merges results
                        // across users.
                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            List<IBBRegistryKey> listOfSubKeys = OpenUserSubKey(m_sRegKeyPathCU + regKeyArxSubPath, false);
                            foreach (var subKey in listOfSubKeys)
                            {
                                HandleRegKeySel(subKey, REG_KEY_ARX24_LOADER, REG_KEY_ARX24_REMOVE, REG_KEY_ARX_DESCRIPTION,
                                        ref sLoader, ref bRemove, ref initLocationRegKey);
                            }
                        }
                        else
                        {
                            currUserKey = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + regKeyArxSubPath);
                            HandleRegKeySel(currUserKey, REG_KEY_ARX24_LOADER, REG_KEY_ARX24_REMOVE, REG_KEY_ARX_DESCRIPTION,
                                        ref sLoader, ref bRemove, ref initLocationRegKey);
                        }
                        #endregion

                        #region Set IsInitSelected

                        if (EnvironmentUtil.IsUserSYSTEM)
                        {
                            // check our roaming directory
                            List<IBBRegistryKey> listOfSubKeys = OpenUserSubKey(m_sRegKeyPathCU, false);
                            // Only the first user with a non-empty roaming folder is kept, but
                            // each opened subkey is still closed.
                            bool bFound = false;
                            foreach (var subKey in listOfSubKeys)
                            {
                                if (!bFound)
                                {
                                    m_sAcadCurrUserPath = (string)subKey.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
                                    bFound = !string.IsNullOrEmpty(m_sAcadCurrUserPath);
                                }
                                subKey.Close();
                            }
                        }
                        else
                        {
                            currUserKey = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU);
                            if (currUserKey != null)
                            {
                                m_sAcadCurrUserPath = (string)currUserKey.GetValue(REG_KEY_ROAMABLE_ROOT_FOLDER_VALUE);
                                currUserKey.Close();
                            }
                        }

                        // With a roaming folder of R, the menu file checked is
                        // R\Support\PbPDF.cuix.
                        var pCUIFile = m_sAcadCurrUserPath + @"\Support\PbPDF.cuix";

                        // All five checks must hold, evaluated in order. A loader file that exists
                        // with Remove false, a present cuix, the plugin enabled and a matching
                        // year gives true. A deleted cuix alone makes it false.
                        m_bInitSelected =  File.Exists(sLoader)  
                            && !bRemove 
                            && File.Exists(pCUIFile)
                            && m_bIsEnabled 
                            && IsYearMatch(regKeyArxSubPath);

                        #endregion

                        // Starting the new state equal to the initial state means no change is
                        // pending until the user picks one.
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;

                        // Cleanup runs only after a valid install location was found, using the
                        // loader and remove values read above.
                        CleanupRegistry(bRemove, sLoader);
                    }
                    registryKey.Close();
                }
            }
            catch(Exception ex)
            {
                // Errors are logged and swallowed. The finally block logs the resulting
                // initialized flag either way.
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        /// <summary>
        /// Only the destination key is written. Its LOADER value points at the add-in inside the
        /// plugins folder, which is read with false, whereas the copy step uses true.
        /// </summary>
        protected override void UpdateLoaderRegKey(IBBRegistryKey pRegSrc, IBBRegistryKey pRegDest)
        {
            string addinPath = AutoCADMirilixPluginsPath(false);
            addinPath = Path.Combine(addinPath, ADDIN_NAME);

            pRegDest.SetValue(REG_KEY_ARX24_LOADER, addinPath);
        }

        public override bool AddMenus()
        {
            // Once a pass has cleared m_bCanProcess, later calls report success without touching
            // the registry.
            if (!m_bCanProcess)
            {
                return true; // done
            }

            AdminManager.log.Begin(GetType().Name + ".AddMenus");
            // With m_sYear as Y, the path becomes SOFTWARE\Mirilix
            // Software\Y\Plugins\AutoCAD\ARX24.
            string regPath = string.Format(REG_KEY_ARX24_PATH, m_sYear);
            UpdateKeyPath(ref regPath);
            bool success = DoAddMenus(regPath);
            // The flag is cleared whether or not DoAddMenus succeeded.
            m_bCanProcess = false;
            return success;
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return true; // done
            }

            AdminManager.log.Begin(GetType().Name + ".DeleteMenus");
            bool success = DoDeleteMenus("");
            m_bCanProcess = false;
            // The delete outcome is returned; m_bCanProcess is cleared after one pass.
            return success;
        }
        public override void UninstallMenus()
        {
            // This relies on Init having set the roaming folder. Otherwise null is passed.
            DoUninstallMenus(m_sAcadCurrUserPath);
        }

        private void CleanupRegistry(bool pRemove, string pLoader)
        {
            //In BB11 Beta, we leave the orbit subkey in the registry, but no longer set it to be loaded by Acad. Ideally we'd have
            //different tasks for tasks vs toolbars, but we don't so the twain must meet. Because we are still setting orbit.remove = 1,
            //we need to check the loader key. The presence of the path means that we *should* have the orbit tasks loaded. That said,
            //if orbit.remove is 1 and the loader key is not present, we remove the remaining toolbar keys in accordace with
            //the way we remove menus in inverted selection states.
            if (pRemove && string.IsNullOrEmpty(pLoader))
            {
                // The side-by-side flag is forced on only for this delete and then restored, so
                // the caller's state is unchanged. The delete's result is not used.
                bool temp = m_bIsRemovingSideBySidePluginMenus;
                m_bIsRemovingSideBySidePluginMenus = true;
                DoDeleteMenus("");
                m_bIsRemovingSideBySidePluginMenus = temp;
            }
        }
        protected override void CopyFilesToAutocadPluginFolder(string pArxPath)
        {
            // Sources are taken from the folder holding the add-in for the given ARX path. The
            // destination uses true, unlike the loader path.
            string addinPath = GetAddinPath(pArxPath);
            string directory = Path.GetDirectoryName(addinPath);
            string destination = AutoCADMirilixPluginsPath(true);
            try
            {
                // The copies run in sequence inside one try. If one throws, the remaining files
                // are skipped and the error is only logged.
                CopyFile(ADDIN_NAME, directory, destination);
                CopyFile(AEC_ADDIN_NAME, directory, destination);
                CopyFile(ACAD_24_TASKS_DLL_NAME, directory, destination);
                CopyFile(MIRILIX_INTEROP_ACAD, directory, destination);
                CopyLocalizedFiles(ADDIN_NAME, directory, destination);
                CopyLocalizedFiles(AEC_ADDIN_NAME, directory, destination);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
        }
    }
}
