/*
 * Shared base for Revit plugins that add or remove an add-in entry in a Revit .addin XML file
 * through RevitAddinsFileIO. Init builds the add-in DLL path from the InstallFolder value under
 * the Mirilix registry key and marks the plugin selected when the file already lists that DLL for
 * the current year. AddMenus and DeleteMenus then write or remove the entry; each acts only while
 * m_bCanProcess is set and clears it when it completes without an exception. Derived classes
 * supply the addin file name, DLL suffix, log name and year that these methods read, and
 * IsRevitInstalled separately scans the Windows uninstall registry for a Revit edition of a given
 * version.
 */
using Mirilix.Admin.Library.Plugin.GeneralIO;
using Mirilix.Admin.Library.Plugin.RevitAddinsIO;
using Mirilix.Core.Registration;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    public abstract class RevitPlugin : MirilixPlugin
    {
        protected const string REVIT_ADDIN = "Mirilix.WelvoDor.RevitAddin";
        protected const string REVIT_ADDIN_DLL = "WelvoDorAddin";

        /// <summary>
        /// Suffix appended to the InstallFolder registry value to form m_sDllFileName; it is
        /// expected to be set before Init runs.
        /// </summary>
        protected string m_sRevitAddinDllPath;
        protected string m_sAddinsFileName;
        protected string m_sDllFileName;
        protected string m_sLogPluginName;
        protected string m_sDebugAddinPath;

        /// <summary>
        /// Each path starts with a backslash and names mirilixAddin.addin under a per-year Revit
        /// Addins folder.
        /// </summary>
        public const string REVIT_ADDINFILE2013_PATH = @"\Autodesk\REVIT\Addins\2013\mirilixAddin.addin";
        public const string REVIT_ADDINFILE2014_PATH = @"\Autodesk\REVIT\Addins\2014\mirilixAddin.addin";
        public const string REVIT_ADDINFILE2015_PATH = @"\Autodesk\REVIT\Addins\2015\mirilixAddin.addin";
        public const string REVIT_ADDINFILE2016_PATH = @"\Autodesk\REVIT\Addins\2016\mirilixAddin.addin";
        public const string REVIT_ADDINFILE2017_PATH = @"\Autodesk\REVIT\Addins\2017\mirilixAddin.addin";
        public const string REVIT_ADDINFILE2018_PATH = @"\Autodesk\REVIT\Addins\2018\mirilixAddin.addin";
        public const string REVIT_ADDINFILE2019_PATH = @"\Autodesk\REVIT\Addins\2019\mirilixAddin.addin";

        private const string REG_KEY_REVIT_PATH = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
        protected const string REVIT_REG_KEY_MIRILIX = @"Software\Mirilix Software";
        protected const string REVIT_PROCESS_NAME = "revit";

        /// <summary>
        /// Registers the process name "revit" in m_oProcessList; the base is given null.
        /// </summary>
        public RevitPlugin()
            : base(null)
        {
            m_oProcessList.Add(REVIT_PROCESS_NAME);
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

        /// <summary>
        /// Only bit 16 matters: flags 24 (16 + 8) give true, flags 8 give false.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return (pInstFlags & 16) > 0;
        }

        /// <summary>
        /// Looks under both the 32-bit (Wow6432Node) and native uninstall keys of HKLM, and counts
        /// a package only when both DisplayName and InstallLocation are non-empty. DisplayName must
        /// equal an edition name plus a space plus version exactly: version "2018" matches
        /// "Autodesk Revit 2018" but not "Autodesk Revit 2018.1". The first match ends both loops.
        /// </summary>
        public static bool IsRevitInstalled(string version)
        {
            string[] uninstallkeys = { @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall", @"Software\Microsoft\Windows\CurrentVersion\Uninstall" };
            List<string> validRevitPackages = new List<string> { "Autodesk Revit", "Autodesk Revit MEP", "Autodesk Revit Architecture", "Autodesk Revit Structure", "Autodesk Revit LT" };
            bool revitInstalled = false;
            foreach (string uninstallkey in uninstallkeys)
            {
                RegistryKey packagesKey = Registry.LocalMachine.OpenSubKey(uninstallkey);
                if (packagesKey != null)
                {
                    string[] packageNames = packagesKey.GetSubKeyNames();
                    foreach (string packageName in packageNames)
                    {
                        RegistryKey packageKey = packagesKey.OpenSubKey(packageName);
                        if (packageKey != null)
                        {
                            string displayName = (string)packageKey.GetValue("DisplayName");
                            string platform  = (string)packageKey.GetValue("InstallLocation");
                            if(!string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(platform))
                            {
                                // The flag is reassigned for each qualifying package, so only the
                                // immediate break after a true result keeps a later non-matching
                                // package from resetting it.
                                revitInstalled = validRevitPackages.Any(rv => string.Compare(rv + " " + version, displayName) == 0 );
                            }
                            packageKey.Close();
                            if (revitInstalled)
                                break;
                        }
                    }
                    packagesKey.Close();
                    if (revitInstalled)
                        break;
                }
            }

            return revitInstalled;

        }

        /// <summary>
        /// m_bIsInitialized is set only when every step succeeds; after an exception it keeps its
        /// prior value, which is what the finally block logs and the method returns.
        /// </summary>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin(m_sLogPluginName + ".Init");
                m_sAppFolder = "";

                m_bInitSelected = false;

                string sRoot = REVIT_REG_KEY_MIRILIX;
                // Only from 2016 on is the year appended, giving for example Software\Mirilix
                // Software\2017; earlier years read the root key.
                if (Is2016OrAfter())
                {
                    sRoot += @"\" + m_sYear;
                }

                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(sRoot);
                if (rKey != null)
                {
                    m_sDllFileName = (string)rKey.GetValue("InstallFolder");
                    rKey.Close();

                    // If the key or the InstallFolder value is missing, concatenating onto a null
                    // string leaves only the suffix, so the later lookup searches for that bare
                    // suffix.
                    m_sDllFileName += m_sRevitAddinDllPath;

                }

                RevitAddinsFileIO raio = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // Selection needs both an entry for REVIT_ADDIN with this DLL path and a matching
                // year in the file.
                m_bInitSelected = raio.AddinExists(REVIT_ADDIN, m_sDllFileName) && raio.IsYearMatch(m_sYear);
                m_bNewSelected = m_bInitSelected;
                m_bIsInitialized = true;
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

        public override bool AddMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin(m_sLogPluginName + ".AddMenus");

                AdminManager.log.Log(null, "Opening Revit addin file : " + m_sAddinsFileName);
                RevitAddinsFileIO raio = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);


                bool bReturn = false;
                // The result returned to the caller is RegisterAddin's; the selection flags are
                // then refreshed from the file without the year check Init applies.
                bReturn = raio.RegisterAddin(REVIT_ADDIN, m_sDllFileName , m_sYear);

                m_bInitSelected = raio.AddinExists(REVIT_ADDIN, m_sDllFileName);
                m_bNewSelected = m_bInitSelected;

                // Cleared only on the success path; an exception leaves m_bCanProcess set, so a
                // later call can try again.
                m_bCanProcess = false;
                return bReturn;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin(m_sLogPluginName + ".DeleteMenus");

                AdminManager.log.Log(null, "Opening Revit addin file : " + m_sAddinsFileName);

                RevitAddinsFileIO raio = RevitAddinsFileIO.LoadFromXMLFile(m_sAddinsFileName);
                // The whole .addin file is deleted after unregistering; a failure to delete is
                // logged on its own and the method still returns true.
                raio.UnregisterAddin(REVIT_ADDIN);

                // Try to clean up the file
                try
                {
                    if (File.Exists(m_sAddinsFileName))
                        File.Delete(m_sAddinsFileName);
                }
                catch (Exception ex)
                {
                    AdminManager.log.Err("RevitPlugin::DeleteMenus", "", ex);
                }

                m_bCanProcess = false;
                return true;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }

        }
        /// <summary>
        /// Appends the year whenever m_sYear is non-empty, unlike Init, which does so only from
        /// 2016 on. Returns null when the key does not exist; the caller owns the returned key and
        /// must close it.
        /// </summary>
        protected RegistryKey RegKeyRevitPath()
        {
            string sRootKey = REVIT_REG_KEY_MIRILIX;
            if (!string.IsNullOrEmpty(m_sYear))
            {
                sRootKey += @"\" + m_sYear;
            }

            RegistryKey rKey = Registry.LocalMachine.OpenSubKey(sRootKey);
            return rKey;
        }
    }
}
