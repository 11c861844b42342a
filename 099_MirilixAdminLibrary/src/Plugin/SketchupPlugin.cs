/*
 * Installs or removes a PDF exporter DLL for one SketchUp release by copying it into, or deleting
 * it from, SketchUp's Exporters folder. GetKeyName finds SketchUp's InstallLocation key in the
 * 32-bit or native registry view, and the path it returns drives the rest: GetPluginPath turns it
 * into the target file, IsSketchup32Bit reads bitness from it, GetDllName picks the file name for
 * the year and bitness, and GetRevuInstallFolder finds the source folder under the Revu install.
 * Init reports the plugin as selected when the target file exists and passes CheckVersion.
 * AddMenus and DeleteMenus act only while m_bCanProcess is set.
 */
using Mirilix.Core.Registration;
using Microsoft.Win32;
using System;
using System.IO;

namespace Mirilix.Admin.Library.Plugin
{
    public class SketchupPlugin : MirilixPlugin
    {
        #region FIELDS
        private const string SKETCHUP_PROCESS_NAME = "sketchup";

        // keys to installed Revu
        private const string PUSHBUTTON_PDF_PLUGINS_KEY = @"Software\Mirilix Software\2018\Pushbutton PDF\Plugins";
        private const string PUSHBUTTON_PDF_SKETCHUP_KEY = @"Software\Mirilix Software\2018\Pushbutton PDF\Sketchup";

        private const string KEY_SKETCHUP = "Sketchup";
        private int m_iSketchupYear;
        #endregion FIELDS

        #region CONSTRUCTOR
        /// <summary>
        /// The constructor calls Init, which reads m_iSketchupYear and m_sYear, so both must be
        /// assigned before that call.
        /// </summary>
        public SketchupPlugin(int pYear, string pRevuYear)
            : base(null, pRevuYear)
        {
            m_iSketchupYear = pYear;
            m_bCanProcessSideBySide = true;
            m_sYear = pRevuYear;
            this.Init();
            m_oProcessList.Add(SKETCHUP_PROCESS_NAME);
        }

        /// <summary>
        /// Professional, Enterprise and FreeRevenue are accepted; every other product code returns
        /// false.
        /// </summary>
        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            switch (pProductCode)
            {
                case ProductCodeEnum.Professional:
                case ProductCodeEnum.Enterprise:
                    return true;
            }
            if (pProductCode == ProductCodeEnum.FreeRevenue)
                return true;

            return false;
        }
        #endregion CONSTRUCTOR

        #region PROCESS METHODS
        /// <summary>
        /// Returns the full target DLL path inside SketchUp's Exporters folder, or empty when the
        /// key, the install folder or Exporters is missing. "Exporters\" is appended without a
        /// separator, so the registry default value must end in a backslash: "C:\SketchUp 2018"
        /// would give "C:\SketchUp 2018Exporters\", fail the check and return empty.
        /// </summary>
        private string GetPluginPath()
        {
            AdminManager.log.Begin("SketchupPlugin.GetPluginPath");
            string keyName = GetKeyName();
            if (string.IsNullOrEmpty(keyName))
                return string.Empty;

            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(keyName);
            string sketchupFolder = (string)regKey.GetValue("");
            regKey.Close();

            if (!Directory.Exists(sketchupFolder))
            {
                AdminManager.log.Log("Folder Not Found: " + sketchupFolder);
                return string.Empty;
            }
            sketchupFolder += @"Exporters\";
            if (!Directory.Exists(sketchupFolder))
            {
                AdminManager.log.Log("Plugin Folder Not Found: " + sketchupFolder);
                return string.Empty;
            }
            sketchupFolder += GetDllName(keyName);
            AdminManager.log.Log("Plugin Path: " + sketchupFolder);
            return sketchupFolder;
        }

        /// <summary>
        /// Tries the Wow6432Node path first and then the same path without it, returning whichever
        /// key exists or empty if neither does. For year 2017 the first try is
        /// Software\Wow6432Node\SketchUp\SketchUp 2017\InstallLocation. The key is opened only to
        /// test that it exists and is closed before returning.
        /// </summary>
        private string GetKeyName()
        {
            //strip wow6432Node if found.
            string keyName = @"Software\Wow6432Node\SketchUp\SketchUp " + m_iSketchupYear.ToString() + @"\InstallLocation";
            RegistryKey regKey;
            bool bFound = false;
            regKey = Registry.LocalMachine.OpenSubKey(keyName);
            bFound = regKey != null;
            if (!bFound)
            {
                keyName = keyName.Replace(@"Wow6432Node\", "");
                regKey = Registry.LocalMachine.OpenSubKey(keyName);
                bFound = regKey != null;
            }
            if (!bFound)
            {
                keyName = string.Empty;
            }
            if (regKey != null)
            {
                regKey.Close();
            }

            return keyName;
        }

        /// <summary>
        /// Returns false only when no target path resolves; otherwise it returns true, even on
        /// removal when no file was there. Copy overwrites any existing file, and its exceptions
        /// reach the caller.
        /// </summary>
        private bool ProcessSketchupPlugin(string pSourcePath, bool pRemoving)
        {
            string sTargetFile = GetPluginPath();
            if (string.IsNullOrEmpty(sTargetFile))
            {
                AdminManager.log.Log("Plugin Path Not Resolved: " + sTargetFile);
                return false;
            }

            if (pRemoving)
            {

                if (File.Exists(sTargetFile))
                    File.Delete(sTargetFile);
            }
            else
            {
                File.Copy(pSourcePath, sTargetFile, true);
            }

            return true;
        }

        /// <summary>
        /// bAnySuccess starts false and takes the single call's result, so this returns exactly
        /// what ProcessSketchupPlugin returns.
        /// </summary>
        private bool ProcessSketchupYYYYPlugins(string pSourcePath, bool pRemoving)
        {
            bool bAnySuccess = false;
            bool bSuccess = ProcessSketchupPlugin(pSourcePath, pRemoving);
            if (!bAnySuccess)
                bAnySuccess = bSuccess;

            return bAnySuccess;
        }

        private bool ProcessSketchupPlugins(string pSourcePath, bool pRemoving)
        {
            bool bAnySuccess = ProcessSketchupYYYYPlugins(pSourcePath, pRemoving);
            return bAnySuccess;
        }

        /// <summary>
        /// SketchUp counts as 32-bit when its key was found under Wow6432Node or when the OS itself
        /// is 32-bit.
        /// </summary>
        private bool IsSketchup32Bit(string pKeyName)
        {
            return (pKeyName.Contains("Wow6432Node") || !Environment.Is64BitOperatingSystem);
        }

        /// <summary>
        /// Years 2018 and 2017 get one fixed name whatever the bitness; 2016 and every other year
        /// choose by bitness. For example, year 2015 on a 64-bit OS with the key found outside
        /// Wow6432Node takes the second name in the default case.
        /// </summary>
        private string GetDllName(string pKeyName)
        {
            string sDllName = string.Empty;
            switch (m_iSketchupYear)
            {
                case 2018:
                    sDllName = "Mirilix.skp2pdf464.dll";
                    break;
                case 2017:
                    sDllName = "Mirilix.skp2pdf364.dll";
                    break;
                case 2016:
                    sDllName = IsSketchup32Bit(pKeyName) ? "Mirilix.skp2pdf2.dll" : "Mirilix.skp2pdf264.dll";
                    break;
                default:
                    sDllName = IsSketchup32Bit(pKeyName) ? "Mirilix.skp2pdf.dll" : "Mirilix.skp2pdf64.dll";
                    break;
            }
            return sDllName;
        }

        public override bool AddMenus()
        {
            if (!m_bCanProcess)
                return false;

            AdminManager.log.Begin("SketchupPlugin.AddMenus");

            // An unresolved SketchUp key returns false before m_bCanProcess is cleared, as do the
            // missing source file case below, so a later call can retry.
            string keyName = GetKeyName();

            if (string.IsNullOrEmpty(keyName))
            {
                AdminManager.log.Log("Key is empty");
                return false;
            }

            string revuInstallFolder = GetRevuInstallFolder(keyName);
            string dllName = GetDllName(keyName);
            // The source DLL has the same name as the target and lives in the Revu subfolder of
            // the Revu install folder.
            revuInstallFolder = Path.Combine(revuInstallFolder, dllName);

            if (!File.Exists(revuInstallFolder))
            {
                AdminManager.log.Log("File Not Found: " + revuInstallFolder);
                return false;
            }

            bool bReturn = ProcessSketchupPlugins(revuInstallFolder, false);

            m_bCanProcess = false;
            return bReturn;
        }

        /// <summary>
        /// Reads InstallFolder from the Mirilix Software key and appends "Revu". A 32-bit SketchUp
        /// on a 64-bit OS reads the Wow6432Node branch. m_sYear, when set, selects the year subkey,
        /// and with no year a SketchUp release before 2015 falls back to "2018". For example,
        /// m_sYear "2019" with 64-bit SketchUp reads Software\Mirilix Software\2019. A missing key
        /// yields empty.
        /// </summary>
        private string GetRevuInstallFolder(string keyName)
        {
            string regKeyName = IsSketchup32Bit(keyName) && Environment.Is64BitOperatingSystem ?
                @"SOFTWARE\Wow6432Node\Mirilix Software" :
                @"Software\Mirilix Software\";

            if (!String.IsNullOrWhiteSpace(m_sYear))
            {
                regKeyName = Path.Combine(regKeyName, m_sYear);
            }
            else if(m_iSketchupYear< 2015)
            {
                regKeyName = Path.Combine(regKeyName, "2018");
            }
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regKeyName);
            string revuInstallFolder = string.Empty;

            if (regKey != null)
            {
                revuInstallFolder = (string)regKey.GetValue("InstallFolder");
                revuInstallFolder = Path.Combine(revuInstallFolder, "Revu");
                regKey.Close();

            }
            return revuInstallFolder;
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;
            bool bReturn = false;
            AdminManager.log.Begin("SketchupPlugin.DeleteMenus");

            // Removal needs no source, so an empty path is passed; m_bCanProcess is cleared
            // whether or not a target path resolved.
            bReturn = ProcessSketchupPlugins(String.Empty, true);

            m_bCanProcess = false;
            return bReturn;
        }

        /// <summary>
        /// A missing file means not selected; otherwise the answer comes from CheckVersion on that
        /// file.
        /// </summary>
        private bool IsInitSelected(string pPluginPath)
        {
            if (!File.Exists(pPluginPath))
                return false;

            return CheckVersion(pPluginPath);
        }

        #endregion PROCESS METHODS
        public override bool Init()
        {
            AdminManager.log.Begin("SketchupPlugin.Init");
            m_sAppFolder = string.Empty;

            m_bInitSelected = false;

            // For year 2017 the name starts as "Sketchup 2017" before AppendYear adds the Revu
            // year, and the description copies the extended name.
            m_sProductName = KEY_SKETCHUP + " " + m_iSketchupYear.ToString();
            m_sProductShortName = KEY_SKETCHUP;
            m_sProductVersion = m_iSketchupYear.ToString();

            AppendYear(ref m_sProductName);

            m_sDescription = m_sProductName;

            string sPluginFile = GetPluginPath();
            m_bInitSelected = IsInitSelected(sPluginFile);
            m_bNewSelected = m_bInitSelected;
            m_bIsInitialized = true;
            return m_bIsInitialized;
        }

        /// <summary>
        /// True when pInstFlags shares any bit with INSTALL_FLAG_SKETCHUP.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return (pInstFlags & INSTALL_FLAG_SKETCHUP) > 0;
        }
    }
}
