/*
 * Registers a Revit add-in by editing an .addin XML file in the shared Autodesk Revit Addins
 * folder for one Revit year. A Labs variant uses its own registry key, class name, file name and
 * install flag. The constructor records the Revit year as the product version. Init then fixes the
 * add-in file path and the DLL path read from the registry, and AddMenus and DeleteMenus pass
 * those two fields to RevitAddinsFileIO, so Init must run first. EnableLatestRemainingVersion can
 * point the file path at another year before the base class acts. IsRevitInstalled is a separate
 * static check of the Windows uninstall entries.
 */
using System;
using System.IO;
using SelviDex;
using Mirilix.Admin.Library.Plugin.RevitAddinsIO;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    public class RevitLabsPlugin : RevitPlugin
    {
        /// <summary>
        /// The base constructor has already run, so this overwrites its key path, class name,
        /// product name and log name. The name is rebuilt from "Revit &lt;year&gt;" because the
        /// base one already had the year appended. The version, short name and process list from
        /// the base are kept.
        /// </summary>
        public RevitLabsPlugin(string revitYear, string revuYear) : base(revitYear, revuYear)
        {
            PluginKeyPath = "SOFTWARE\\Mirilix Software\\" + revuYear + @"\Plugins\Plugins\Labs";
            IsLabs = true;
            _fullClassName = "CalvoNia.Main";
            m_sProductName = "Revit " + revitYear;
            AppendYear(ref m_sProductName);
            m_sProductName += " Labs";

            m_sDescription = m_sProductName;
            _logPluginName = "RevitLabsPlugin";
        }

        /// <summary>
        /// For year "2017" this gives &lt;Addins folder&gt;\mirilix.LabsAddin2017.addin, a file
        /// separate from the main add-in's.
        /// </summary>
        protected override string GetAutodeskAddinFilePath()
        {
            return Path.Combine(GetAutodeskAddinPath(), "mirilix.LabsAddin" + m_sYear + ".addin");
        }

        /// <summary>
        /// Unlike the base version, this reads from CurrentUser and uses the stored path as is,
        /// without the Plugin-to-Addin rewrite. The value name is "Revit" plus the Revit year, e.g.
        /// "Revit2019".
        /// </summary>
        protected override string GetAddinDllPathFromRegistry()
        {
            string addinDllPath = string.Empty;
            Microsoft.Win32.RegistryKey subkey = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(PluginKeyPath);

            if (subkey != null)
            {
                addinDllPath = (string)subkey.GetValue(REVIT + m_sProductVersion);
                subkey.Close();
            }
            return addinDllPath;
        }

        /// <summary>
        /// Passes only values of at most two characters on to the base, so a four-character year
        /// such as "2017" leaves this plugin unchanged.
        /// </summary>
        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            if (pLatestRemainingVersion.Length > 2)
                return;

            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }

        /// <summary>
        /// Uses the inherited INSTALL_FLAG_LABS_PLUGINS bit instead of the base's bit 16.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return ((pInstFlags & INSTALL_FLAG_LABS_PLUGINS) > 0);
        }
    }

    public class RevitPlugin : MirilixPlugin
    {
        protected const string REVIT = "Revit";

        /// <summary>
        /// The add-in class name that is looked up, registered and unregistered in the .addin file.
        /// </summary>
        protected string _fullClassName;
        /// <summary>
        /// Set by Init and possibly changed by EnableLatestRemainingVersion; AddMenus and
        /// DeleteMenus load and write this file.
        /// </summary>
        protected string _addinFilePath;
        /// <summary>
        /// Read once by Init from the registry and compared with the DLL path stored in the .addin
        /// entry.
        /// </summary>
        protected string _addinDllPath;
        protected string _logPluginName;

        /// <summary>
        /// revuYear goes to the base and into the registry key path. revitYear becomes
        /// m_sProductVersion, which names both the Addins subfolder and the registry value holding
        /// the DLL path.
        /// </summary>
        public RevitPlugin(string revitYear, string revuYear): base(null, revuYear)
        {
            PluginKeyPath = "SOFTWARE\\Mirilix Software\\" + revuYear + @"\Plugins\Plugins";
            _fullClassName = "Mirilix.WelvoDor.RevitAddin";
            m_sProductName = "Revit " + revitYear;
            m_sProductShortName = REVIT;
            m_sProductVersion = revitYear;
            AppendYear(ref m_sProductName);

            m_sDescription = m_sProductName;
            _logPluginName = REVIT + revitYear + "Plugin";
            m_bCanProcessSideBySide = true;
            m_oProcessList.Add(REVIT);
        }

        /// <summary>
        /// The file path and DLL path are resolved before the .addin file is read. The add-in
        /// counts as selected only if an entry with this class name and DLL path exists and the
        /// file's year matches. m_bIsInitialized becomes true only when every step succeeds;
        /// otherwise the exception is logged.
        /// </summary>
        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin(_logPluginName + ".Init");
                _addinFilePath = GetAutodeskAddinFilePath();

                m_sAppFolder = "";
                m_bInitSelected = false;

                _addinDllPath = GetAddinDllPathFromRegistry();

                RevitAddinsFileIO revitFile = RevitAddinsFileIO.LoadFromXMLFile(_addinFilePath);
                m_bInitSelected = revitFile.AddinExists(_fullClassName, _addinDllPath) && revitFile.IsYearMatch(m_sYear);
                m_bNewSelected = m_bInitSelected;
                m_bIsInitialized = true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return this.m_bIsInitialized;
        }

        protected virtual string GetAutodeskAddinFilePath()
        {
            // The new way (Autodesk qualified).  See FB 9104
            return Path.Combine(GetAutodeskAddinPath(), "mirilixAddin" + m_sYear + ".addin");
        }

        /// <summary>
        /// Returns &lt;CommonApplicationData&gt;\Autodesk\Revit\Addins\&lt;Revit year&gt;,
        /// typically C:\ProgramData\Autodesk\Revit\Addins\2019, and creates the folder if needed. A
        /// creation failure is logged and the path is still returned.
        /// </summary>
        protected virtual string GetAutodeskAddinPath()
        {
            string strCommonApp = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            var autodeskAddinFilePath = Path.Combine(strCommonApp, "Autodesk", REVIT, "Addins", m_sProductVersion);

            try
            {
                if (!Directory.Exists(autodeskAddinFilePath))
                {
                    Directory.CreateDirectory(autodeskAddinFilePath);
                }
            }
            catch(Exception e)
            {
                AdminManager.log.Log(null, "Failed to create folder : " + autodeskAddinFilePath);
                AdminManager.log.Err("", "", e);
            }

            return autodeskAddinFilePath;
        }

        protected virtual string GetAddinDllPathFromRegistry()
        {
            string addinDllPath = string.Empty;
            Microsoft.Win32.RegistryKey subkey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(PluginKeyPath);

            if (subkey != null)
            {
                try
                {
                    addinDllPath = (string)subkey.GetValue(REVIT + m_sProductVersion);

                    // FB28381 - switch the dll path in the registry
                    int revitIndex = addinDllPath.IndexOf(REVIT);
                    if (revitIndex >= 0)
                        addinDllPath = addinDllPath.Substring(0, revitIndex) + addinDllPath.Substring(revitIndex).Replace("Plugin", "Addin");
                }
                finally
                {
                    subkey.Close();
                }
            }
            return addinDllPath;
        }

        /// <summary>
        /// Writes the add-in entry, then checks again whether it exists to refresh both selection
        /// flags. m_bCanProcess is cleared even when RegisterAddin returns false, but not when an
        /// exception is thrown.
        /// </summary>
        public override bool AddMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin(_logPluginName + ".AddMenus");
                AdminManager.log.Log(null, "Opening Revit addin file : " + _addinFilePath);
                RevitAddinsFileIO revitFile = RevitAddinsFileIO.LoadFromXMLFile(_addinFilePath);

                bool retVal = revitFile.RegisterAddin(_fullClassName, _addinDllPath, m_sYear, IsLabs);
                
                 m_bInitSelected = revitFile.AddinExists(_fullClassName, _addinDllPath);
                m_bNewSelected = m_bInitSelected;
                m_bCanProcess = false;

				return retVal;
                
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }



        /// <summary>
        /// Removes the entry from the loaded file and then deletes the whole .addin file. The
        /// result is true only when the delete succeeds or the file is already missing.
        /// </summary>
        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;
            bool retVal = false;

            try
            {
                AdminManager.log.Begin(_logPluginName + ".DeleteMenus");
                AdminManager.log.Log(null, "Opening Revit addin file : " + _addinFilePath);
                RevitAddinsFileIO revitFile = RevitAddinsFileIO.LoadFromXMLFile(_addinFilePath);

                revitFile.UnregisterAddin(_fullClassName);

                // let's just get rid of the file
                try
                {
                    if (File.Exists(_addinFilePath))
                        File.Delete(_addinFilePath);

                    retVal = true;
                }
                catch (Exception eDel)
                {
                    AdminManager.log.Err("RevitPlugin::DeleteMenus", "", eDel);
                }
                // Cleared even if the file delete failed. An exception while loading or
                // unregistering skips this line and leaves m_bCanProcess set.
                m_bCanProcess = false;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(null);
            }

            return retVal;
        }

        /// <summary>
        /// Scans the 32-bit and native uninstall lists under LocalMachine for an entry whose
        /// DisplayName equals one of the listed names plus a space and the year, e.g. "Autodesk
        /// Revit LT 2019". The comparison is case-sensitive, and entries without an InstallLocation
        /// are ignored.
        /// </summary>
        public static bool IsRevitInstalled(string revitYear)
        {
            string[] sKeyPaths =
            {
                @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall",
                @"Software\Microsoft\Windows\CurrentVersion\Uninstall",
            };
            List<string> sDisplayNames = new List<string>
            {
                "Autodesk Revit",
                "Autodesk Revit MEP",
                "Autodesk Revit Architecture",
                "Autodesk Revit Structure",
                "Autodesk Revit LT"
            };

            bool bIsRevitInstalled = false;
            foreach (string keyPath in sKeyPaths)
            {
                Microsoft.Win32.RegistryKey pSubKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(keyPath);

                if (pSubKey == null)
                {
                    continue;
                }

                string[] pSubKeyNames = pSubKey.GetSubKeyNames();
                foreach (string keyName in pSubKeyNames)
                {
                    string keyValue;
                    Microsoft.Win32.RegistryKey pChildKey = pSubKey.OpenSubKey(keyName);

                    if (pChildKey == null)
                    {
                        continue;
                    }

                    keyValue = (string)pChildKey.GetValue("DisplayName");
                    string installLocation = (string)pChildKey.GetValue("InstallLocation");

                    // Search sDisplayNames for Revit with year matching this.
                    if (!string.IsNullOrEmpty(keyValue) && !string.IsNullOrEmpty(installLocation))
                    {
                        // The flag is reassigned for each entry that has both values, and both
                        // loops break the first time it is true, so a later non-matching entry
                        // never clears it.
                        bIsRevitInstalled = sDisplayNames.Any(rv => string.Compare(rv + " " + revitYear, keyValue) == 0);
                    }
                    pChildKey.Close();

                    if (bIsRevitInstalled)
                        break;  // Final result
                }

                pSubKey.Close();

                if (bIsRevitInstalled)
                    break;
            }
            return bIsRevitInstalled;
        }

        /// <summary>
        /// For a different year, swaps the year after "Addin" in the file name; for example,
        /// &lt;folder&gt;\mirilixAddin2017.addin with "2018" becomes
        /// &lt;folder&gt;\mirilixAddin2018.addin. The Labs name mirilix.LabsAddin2017.addin
        /// contains the same "Addin2017" text. The base method then runs with the same argument in
        /// either case.
        /// </summary>
        public override void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // Update the addin path if it is different and the file exists
            if (m_sYear != pLatestRemainingVersion && _addinFilePath.Contains("Addin" + m_sYear))
            {
                _addinFilePath = _addinFilePath.Replace("Addin" + m_sYear, "Addin" + pLatestRemainingVersion);
            }
            base.EnableLatestRemainingVersion(pLatestRemainingVersion);
        }

        /// <summary>
        /// Returns true when bit 16 is set. For example, flags 144 give 144 &amp; 16 = 16.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return ((pInstFlags & 16) > 0);
        }
    }
}
