/*
 * Hooks a plugin DLL into an installed Bentley ProjectWise client through the registry wrapper
 * held in _registry. The constructor runs Init, which reads the ProjectWise key at m_sRegKeyPathLM
 * for the bin folder, display name and version, and checks whether the plugin DLL in that folder
 * passes CheckVersion. AddMenus and DeleteMenus both find the CustomModules key through
 * RegKeyPwPath. That property picks its key from the major version that ProjectWiseVersion parses
 * out of the stored version. Each of the two methods refuses to run unless m_bCanProcess is set
 * and clears it only after finishing without an exception. Adding writes a Mirilix subkey and
 * copies the DLL from the Mirilix install folder into the bin folder; deleting removes both.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using System;
using System.IO;
using SelviDex;
using Mirilix.Core.Brand;

namespace Mirilix.Admin.Library.Plugin
{
    public class ProjectWisePlugin : MirilixPlugin
    {
        private static readonly string REG_KEY_BB_PATH = "SOFTWARE\\Mirilix Software\\Plugins";
        public static readonly string REG_KEY_PW_PATH_SYSWOW = "SOFTWARE\\Wow6432Node\\Bentley\\ProjectWise";
        public static readonly string REG_KEY_PW_PATH = "SOFTWARE\\Bentley\\ProjectWise";
        private static readonly string PROJECTWISE_PROCESS_NAME = "pwc";
        private static readonly string PROJECTWISE_PLUGIN_DLL = "MirilixPWPlugin.dll";


        /// <summary>
        /// Init is called here, so a new object is already filled from the registry. Any exception
        /// is logged and the partly set object is kept rather than thrown to the caller.
        /// </summary>
        public ProjectWisePlugin(string pPWKeyPath, string pRevuYear)
            : base(pPWKeyPath)
        {
            try
            {
                m_bCanProcessSideBySide = true;
                m_sYear = pRevuYear;
                m_sProductShortName = "Projectwise";
                Init();

                m_oProcessList.Add(ProjectWisePlugin.PROJECTWISE_PROCESS_NAME);
            }
            catch (Exception e)
            {
                AdminManager.log.Err("ProjectWisePlugin", null, e);
            }
        }

        /// <summary>
        /// Sets m_bIsInitialized only when the key opens and the reads up to that point succeed. A
        /// missing PathName value makes Path.Combine throw; that is logged and leaves
        /// m_bIsInitialized unchanged. The finally block always closes the key and logs the
        /// outcome.
        /// </summary>
        public override bool Init()
        {
            IBBRegistryKey subkey = null;
            try
            {
                AdminManager.log.Begin("ProjectWisePlugin.Init");
                subkey = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (subkey != null)
                {
                    // The app folder is <PathName>\bin. Init checks the plugin DLL in this folder,
                    // and AddMenus and DeleteMenus copy it into and delete it from here.
                    m_sAppFolder = Path.Combine((string)subkey.GetValue("PathName"), "bin");
                    if (m_sAppFolder.Length > 0)
                    {
                        m_sProductName = (string)subkey.GetValue("Name");
                        AppendYear(ref m_sProductName);

                        // this allows BestMatch to sort more pw plugins
                        // before selecting the latest one
                        m_sProductName = m_sProductName.Replace(" (SELECTseries 4)", "");
                        
                        m_sDescription = m_sProductName;
                        string pluginPath = Path.Combine(m_sAppFolder, PROJECTWISE_PLUGIN_DLL);
                        // The initial and pending selection both start from whether the DLL
                        // already in bin passes CheckVersion.
                        m_bInitSelected = CheckVersion(pluginPath);
                        m_bNewSelected = m_bInitSelected;

                        m_bIsInitialized = true;
                        m_sProductShortName = "Projectwise";
                        m_sProductVersion = 
						  (string)subkey.GetValue("Version");
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                if (subkey != null)
                    subkey.Close();
                AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return this.m_bIsInitialized;
        }

        /// <summary>
        /// Builds the CustomModules key path under the ProjectWise root. It returns "" if the root
        /// or the resulting key is missing. A 64-bit process (IntPtr.Size 8) reads the Wow6432Node
        /// root.
        /// </summary>
        private String RegKeyPwPath
        {
            get
            {
                string pName = String.Empty;
                string pwPath = (IntPtr.Size == 8 ? REG_KEY_PW_PATH_SYSWOW : REG_KEY_PW_PATH);
                IBBRegistryKey subkey = _registry.LocalMachine.OpenSubKey(pwPath);

                if (subkey != null)
                {
                    // From major version 23, CustomModules sits directly under the root; older
                    // clients keep it under a per-version subkey.
                    if(ProjectWiseVersion >= 23)
                    {
                        pName = pwPath + "\\CustomModules";
                    }
                    else
                    {
                        string[] vers = subkey.GetSubKeyNames();
                        int highestVersion = 0;
                        //Find the highest version key
                        for (int i = 0; i < vers.Length - 1; i++)
                        {
                            if (float.Parse(vers[i + 1], System.Globalization.CultureInfo.InvariantCulture.NumberFormat) > float.Parse(vers[highestVersion], System.Globalization.CultureInfo.InvariantCulture.NumberFormat))
                                highestVersion = i + 1;
                        }

                        pName = pwPath + "\\" + vers[highestVersion] + "\\CustomModules";

                    }
                    subkey.Close();
                    //double check to see if this key exists
                    IBBRegistryKey checkKey = _registry.LocalMachine.OpenSubKey(pName);
                    if (checkKey != null)
                    {
                        checkKey.Close();
                        return pName;
                    }
                }
                return "";
            }
        }

        /// <summary>
        /// Registers the DLL with ProjectWise and copies it into the bin folder. Any exception
        /// returns false and keeps m_bCanProcess set, so the call can be repeated. If the
        /// CustomModules key is absent, nothing is written but the call still returns true and
        /// clears m_bCanProcess.
        /// </summary>
        public override bool AddMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin("ProjectWisePlugin.AddMenus");
                string pName = RegKeyPwPath;
                IBBRegistryKey subkey = _registry.LocalMachine.OpenSubKey(pName);

                if (subkey != null)
                {
                    subkey.Close();

                    // Library and Function name the DLL file and its CustomInitialize function
                    // under a Mirilix subkey of CustomModules.
                    IBBRegistryKey subkey2 = _registry.LocalMachine.CreateSubKey(pName + "\\Mirilix");
                    subkey2.SetValue("Function", "CustomInitialize");
                    subkey2.SetValue("Library", PROJECTWISE_PLUGIN_DLL);
                    subkey2.Close();

                    //Copy the dll to the application bin directory
                    string sPath = "";
                    string pluginRegKeyPath = ProjectWisePlugin.REG_KEY_BB_PATH;

                    // A year adds one level to the path, e.g. "SOFTWARE\Mirilix
                    // Software\2017\Plugins".
                    if (!String.IsNullOrEmpty(m_sYear))
                    {
                        pluginRegKeyPath = pluginRegKeyPath.Replace(@"\Plugins", @"\" + m_sYear + @"\Plugins");
                    }
                    IBBRegistryKey subkey3 = _registry.LocalMachine.OpenSubKey(pluginRegKeyPath);
                    if (subkey3 != null)
                    {
                        sPath = (string)subkey3.GetValue("InstallFolder");
                        subkey3.Close();
                    }
                    // The DLL is taken from the ProjectWise subfolder of the Mirilix install
                    // folder found above. It overwrites any copy already in bin because the
                    // overwrite argument is true.
                    string sourcePath = Path.Combine(sPath + "\\ProjectWise", PROJECTWISE_PLUGIN_DLL);
                    string destPath = Path.Combine(m_sAppFolder, PROJECTWISE_PLUGIN_DLL); // AppFolder is Application bin folder
                    File.Copy(sourcePath, destPath, true);

                }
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

            m_bCanProcess = false;

            return true;
        }

        /// <summary>
        /// Reverses AddMenus by deleting the Mirilix subkey and the DLL in bin. File.Delete does
        /// not throw for a missing file, so a partly removed install still completes. As in
        /// AddMenus, an exception returns false and leaves m_bCanProcess set.
        /// </summary>
        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin("ProjectWisePlugin.DeleteMenus");
                string pName = RegKeyPwPath;
                IBBRegistryKey subkey = _registry.LocalMachine.OpenSubKey(pName);

                if (subkey != null)
                {
                    subkey.Close();

                    //delete the Mirilix menu from pw
                    _registry.LocalMachine.DeleteSubKey(pName + "\\Mirilix", false);

                    //Remove the Dll
                    File.Delete(Path.Combine(m_sAppFolder, PROJECTWISE_PLUGIN_DLL));

                }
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

            m_bCanProcess = false;
            return true;
        }

        /// <summary>
        /// Returns true when bit 64 is set. For example, flags 192 give 192 &amp; 64 = 64.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return ((pInstFlags & 64) > 0);
        }

        private Int32 ProjectWiseVersion
        {
            get
            {
                Int32 version = 0;
                int firstPeriod = this.ProductVersion.IndexOf(".");
                if (firstPeriod >= 0)
                {
                    string firstPart = this.ProductVersion.Substring(0, firstPeriod);
                    version = Int32.Parse(firstPart);
                }
                return version;
            }
        }
    }
}
