/*
 * Installs or removes a year-specific PDF export DLL in a SketchUp installation's Exporters
 * folder, finding both the SketchUp and Revu folders through the local machine registry. Init
 * accepts only years listed in the minimum-version table that also pass IsPluginSupported, then
 * sets the product names and marks the plugin selected when the DLL is already in place and passes
 * CheckVersion. AddMenus copies the DLL from the Revu folder, and DeleteMenus deletes it. Both
 * return false at once unless m_bCanProcess is set, and both clear it after acting, so each runs
 * once until the flag is set again.
 */
using System.Collections.Generic;

namespace Mirilix.Admin.Library.Plugin
{
    public class SketchupPlugin : MirilixPlugin
    {
        private const string SKETCHUP_PROCESS_NAME = "sketchup";
        private const string KEY_SKETCHUP = "Sketchup";

        private int m_iSketchupYear;
        /// <summary>
        /// Maps a SketchUp year to the minimum version string that Init passes to IsPluginSupported
        /// with the Revu year; a year missing from this table makes Init return false before any
        /// names are set.
        /// </summary>
        private Dictionary<int, string> sketchupPluginSupport = new Dictionary<int, string>()
        {
            { 2017, "17.0.0" },
            { 2018, "18.0.0" },
            { 2019, "19.1.20" },
            { 2020, "20.0.15" },
            { 2021, "20.2.0" }
        };

        /// <summary>
        /// m_sYear is set before Init because Init reads it; Init's result is ignored, so the
        /// process name is added even for an unsupported year.
        /// </summary>
        public SketchupPlugin(int pYear, string pRevuYear) :
            base((string)null, pRevuYear)
        {
            m_iSketchupYear = pYear;
            m_bCanProcessSideBySide = true;
            m_sYear = pRevuYear;
            Init();
            m_oProcessList.Add(SKETCHUP_PROCESS_NAME);
        }

        /// <summary>
        /// Only the three Revu product codes below return true; every other code falls through to
        /// false.
        /// </summary>
        public override bool SupportedLicenseCode(Core.Registration.ProductCodeEnum pProductCode)
        {
            switch (pProductCode)
            {
                case Core.Registration.ProductCodeEnum.eRevu:
                case Core.Registration.ProductCodeEnum.eRevuEDU:
                case Core.Registration.ProductCodeEnum.eRevuMAC:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Builds InstallLocation default value + "Exporters\" + DLL name, returning empty if the
        /// key or either folder is missing; for 2019 and an install folder "X\" the result is
        /// "X\Exporters\Mirilix.skp2pdf564.dll".
        /// </summary>
        private string GetPluginPath()
        {
            AdminManager.log.Begin("SketchupPlugin.GetPluginPath");
            string sKeyName = GetKeyName();
            if (string.IsNullOrEmpty(sKeyName))
                return string.Empty;

            var key = _registry.LocalMachine.OpenSubKey(sKeyName);
            string sFolder = (string)key.GetValue("");
            key.Close();

            if (System.IO.Directory.Exists(sFolder) == false)
            {
                AdminManager.log.Log("Folder Not Found: " + sFolder);
                return string.Empty;
            }

            // Appended with no separator, so the registry value must end in a backslash for this
            // folder check to pass.
            sFolder += @"Exporters\";
            if (System.IO.Directory.Exists(sFolder) == false)
            {
                AdminManager.log.Log("Plugin Folder Not Found: " + sFolder);
                return string.Empty;
            }

            sFolder += GetDllName(sKeyName);
            AdminManager.log.Log("Plugin Path: " + sFolder);
            return sFolder;
        }

        /// <summary>
        /// Tries the Wow6432Node path first, then the same path without that segment, and returns
        /// whichever opened (e.g. "Software\SketchUp\SketchUp 2019\InstallLocation"), or empty if
        /// neither did.
        /// </summary>
        private string GetKeyName()
        {
            string sKeyName = @"Software\Wow6432Node\SketchUp\SketchUp " + m_iSketchupYear.ToString() + @"\InstallLocation";
            bool bFound = false;
            var key = _registry.LocalMachine.OpenSubKey(sKeyName);
            bFound = key != null;
            if (bFound == false)
            {
                sKeyName = sKeyName.Replace(@"Wow6432Node\", "");
                key = _registry.LocalMachine.OpenSubKey(sKeyName);
                bFound = key != null;
            }

            if (bFound == false)
                sKeyName = string.Empty;

            if (key != null)
                key.Close();

            return sKeyName;
        }

        /// <summary>
        /// Returns false only when the target path cannot be resolved; a removal with no file
        /// present still returns true, and an install overwrites any existing DLL.
        /// </summary>
        private bool ProcessSketchupPlugin(string pSourcePath, bool pRemoving)
        {
            string sPluginPath = GetPluginPath();
            if (string.IsNullOrEmpty(sPluginPath))
            {
                AdminManager.log.Log("Plugin Path Not Resolved: " + sPluginPath);
                return false;
            }

            if (pRemoving && System.IO.File.Exists(sPluginPath))
            {
                System.IO.File.Delete(sPluginPath);
            }
            else if (pRemoving == false)
            {
                System.IO.File.Copy(pSourcePath, sPluginPath, true);
            }

            return true;
        }

        /// <summary>
        /// bResult starts false, so the result is always the single ProcessSketchupPlugin outcome.
        /// </summary>
        private bool ProcessSketchupYYYYPlugins(string pSourcePath, bool pRemoving)
        {
            bool bResult = false;

            bool bSuccess = ProcessSketchupPlugin(pSourcePath, pRemoving);
            if (bResult == false)
                bResult = bSuccess;

            return bResult;
        }

        private bool ProcessSketchupPlugins(string pSourcePath, bool pRemoving)
        {
            bool bResult = ProcessSketchupYYYYPlugins(pSourcePath, pRemoving);
            return bResult;
        }

        /// <summary>
        /// 2020 and 2021 share one DLL; any year outside 2017–2021 yields an empty name.
        /// </summary>
        private string GetDllName(string pKeyName)
        {
            string sDllName = string.Empty;
            switch (m_iSketchupYear)
            {
                case 2020:
                case 2021:
                    sDllName = "Mirilix.skp2pdf664.dll";
                    break;
                case 2019:
                    sDllName = "Mirilix.skp2pdf564.dll";
                    break;
                case 2018:
                    sDllName = "Mirilix.skp2pdf464.dll";
                    break;
                case 2017:
                    sDllName = "Mirilix.skp2pdf364.dll";
                    break;
                default:
                    break;
            }

            return sDllName;
        }

        /// <summary>
        /// Steps run in order: SketchUp key, year floor, Revu source DLL, then copy; only the year
        /// check and a completed copy attempt clear m_bCanProcess, so a missing key or source file
        /// leaves it set for a later retry.
        /// </summary>
        public override bool AddMenus()
        {
            if (m_bCanProcess == false)
                return false;

            AdminManager.log.Begin("SketchupPlugin.AddMenus");

            string sKeyName = GetKeyName();
            if (string.IsNullOrEmpty(sKeyName))
            {
                AdminManager.log.Log("Key is empty");
                return false;
            }

            // Years below 2017 also clear m_bCanProcess, so later calls stop at the first check.
            if (CheckIfVersionIsNotSupported())
            {
                m_bCanProcess = false;
                return false;
            }

            string sSourcePath = GetRevuInstallFolder(sKeyName);
            string sDllName = GetDllName(sKeyName);
            sSourcePath = System.IO.Path.Combine(sSourcePath, sDllName);
            if (System.IO.File.Exists(sSourcePath) == false)
            {
                AdminManager.log.Log("File Not Found: " + sSourcePath);
                return false;
            }

            bool bResult = ProcessSketchupPlugins(sSourcePath, false);
            m_bCanProcess = false;
            return bResult;
        }

        private bool CheckIfVersionIsNotSupported()
        {
            if (m_iSketchupYear >= 2017)
                return false;

            return true;
        }

        /// <summary>
        /// Reads InstallFolder under the Mirilix base key, with m_sYear appended as a subkey when
        /// it is not blank, and adds "Revu"; returns empty when the key does not open.
        /// </summary>
        string GetRevuInstallFolder(string keyName)
        {
            string sKeyName = AdminConst.REG_KEY_MIRILIX_BASE;
            if (string.IsNullOrWhiteSpace(m_sYear) == false)
                sKeyName = System.IO.Path.Combine(sKeyName, m_sYear);

            var key = _registry.LocalMachine.OpenSubKey(sKeyName);
            string sFolder = string.Empty;
            if (key != null)
            {
                sFolder = (string)key.GetValue(@"InstallFolder");
                sFolder = System.IO.Path.Combine(sFolder, "Revu");
                key.Close();
            }

            return sFolder;
        }

        public override bool DeleteMenus()
        {
            if (m_bCanProcess == false)
                return false;

            bool bResult = false;

            AdminManager.log.Begin("SketchupPlugin.DeleteMenus");

            // Removal never copies, so no source path is needed.
            bResult = ProcessSketchupPlugins(string.Empty, true);

            m_bCanProcess = false;
            return bResult;
        }

        /// <summary>
        /// Selected only when the DLL already exists at the target path and CheckVersion accepts
        /// it.
        /// </summary>
        private bool IsInitSelected(string pPluginPath)
        {
            if (System.IO.File.Exists(pPluginPath) == false)
            {
                return false;
            }

            return CheckVersion(pPluginPath);
        }

        private static readonly string PLUGINS_PLUGINS_KEY =
        @"Software\Mirilix Software\" + Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Plugins";
        private static readonly string PLUGINS_SKETCHUP_KEY =
            @"Software\Mirilix Software\" + Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\Sketchup";

        /// <summary>
        /// Clears the app folder and the selection first, so an early false return leaves the
        /// plugin unselected and m_bIsInitialized unchanged.
        /// </summary>
        public override bool Init()
        {
            AdminManager.log.Begin("SketchupPlugin.Init");
            m_sAppFolder = string.Empty;
            m_bInitSelected = false;
            if (!sketchupPluginSupport.ContainsKey(m_iSketchupYear))
                return false;

            var minVersion = sketchupPluginSupport[m_iSketchupYear];
            if (!IsPluginSupported(minVersion, m_sYear))
                return false;

            m_sProductName = "Sketchup " + m_iSketchupYear.ToString();
            m_sProductShortName = KEY_SKETCHUP;
            m_sProductVersion = m_iSketchupYear.ToString();
            AppendYear(ref m_sProductName);
            m_sDescription = m_sProductName;

            string sPluginPath = GetPluginPath();
            m_bInitSelected = IsInitSelected(sPluginPath);
            // The new selection starts equal to what is currently installed.
            m_bNewSelected = m_bInitSelected;
            m_bIsInitialized = true;

            return m_bIsInitialized;
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // True when any bit of INSTALL_FLAG_SKETCHUP is set in pInstFlags.
            return ((pInstFlags & INSTALL_FLAG_SKETCHUP) > 0);
        }
    }
}
