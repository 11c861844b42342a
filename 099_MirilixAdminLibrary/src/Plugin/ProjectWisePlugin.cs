/*
 * Registers a plugin DLL with the host application and removes it again. Registration writes a
 * custom module key in the machine registry and copies the DLL into the host's bin folder. The
 * constructor stores the year and short name, then runs Init, which reads the host's install path,
 * name and version from m_sRegKeyPathLM and seeds the selected flags from CheckVersion on the DLL
 * there. AddMenus and DeleteMenus both find their target key through RegKeyPwPath and act only
 * while m_bCanProcess is set. A successful run clears that flag, so each instance adds or deletes
 * once.
 */
using System;
using System.IO;
using System.Globalization;

using Microsoft.Win32;
using Mirilix.Core.Registration;
using Mirilix.Windows.Utility.WinForms;
using Mirilix.Windows.Registration;

namespace Mirilix.Admin.Library.Plugin
{
    public class ProjectWisePlugin : MirilixPlugin
    {
        /// <summary>
        /// Base key whose InstallFolder value gives the source folder for the DLL copy; AddMenus
        /// inserts the year as a segment before "\Pushbutton PDF" when one is set.
        /// </summary>
        private const string REG_KEY_BB_PATH = @"SOFTWARE\Mirilix Software\Pushbutton PDF";
        /// <summary>
        /// Chosen over REG_KEY_PW_PATH by RegKeyPwPath when the process is 64-bit.
        /// </summary>
        private const string REG_KEY_PW_PATH_SYSWOW = @"SOFTWARE\Wow6432Node\Bentley\ProjectWise";
        private const string REG_KEY_PW_PATH = @"SOFTWARE\Bentley\ProjectWise";
        private const string PROJECTWISE_PROCESS_NAME = "pwc";
        private const string PROJECTWISE_PLUGIN_DLL = "MirilixPWPlugin.dll";


        public ProjectWisePlugin(string pPWKeyPath, string pRevuYear)
            : base(pPWKeyPath)
        {
            try
            {
                // The side-by-side flag, year and short name are stored before Init, which then
                // fills the remaining product fields from the registry.
                m_bCanProcessSideBySide = true;

                m_sYear = pRevuYear;

                m_sProductShortName = "Projectwise";
                Init();

                // Any exception in the constructor is logged and swallowed, which can leave the
                // object without this process entry.
                m_oProcessList.Add(PROJECTWISE_PROCESS_NAME);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err("ProjectWisePlugin", null, ex);
            }
        }

        public override bool Init()
        {
            RegistryKey pKey = null;
            try
            {
                AdminManager.log.Begin("ProjectWisePlugin.Init");
                // A missing key skips all setup, so m_bIsInitialized keeps whatever value it held
                // before the call.
                pKey = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (pKey != null)
                {
                    // "bin" is appended to the install path; a missing PathName value makes
                    // Path.Combine throw on null, and the catch below logs it.
                    m_sAppFolder = Path.Combine((string)pKey.GetValue("PathName"), "bin");
                    if (m_sAppFolder.Length > 0)
                    {
                        m_sProductName = (string)pKey.GetValue("Name");
                        AppendYear(ref m_sProductName);

                        // Removes the series suffix wherever it occurs in the name, after the year
                        // has been appended, and the result doubles as the description.
                        m_sProductName = m_sProductName.Replace(" (SELECTseries 4)", "");
                        m_sDescription = m_sProductName;

                        string sTmp = Path.Combine(m_sAppFolder, PROJECTWISE_PLUGIN_DLL);
                        // The selected state starts from CheckVersion on the plugin DLL in the bin
                        // folder, and the new selection is set equal to it.
                        m_bInitSelected = CheckVersion(sTmp);
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;

                        m_sProductShortName = "Projectwise";

                        m_sProductVersion = (string)pKey.GetValue("Version");
                    }
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                // The key is closed and the result logged on every path, including after an
                // exception.
                if (pKey != null)
                    pKey.Close();
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return (m_bIsInitialized);
        }

        private string RegKeyPwPath
        {
            get
            {
                // IntPtr.Size is 8 in a 64-bit process, which reads the Wow6432Node branch
                // instead.
                string regPath = IntPtr.Size == 8 ? REG_KEY_PW_PATH_SYSWOW : REG_KEY_PW_PATH;
                RegistryKey regKey = Registry.LocalMachine.OpenSubKey(regPath);
                if (regKey != null)
                {
                    // Every subkey name must parse as an invariant-culture float, otherwise
                    // float.Parse throws to the caller.
                    string[] sSubKeyNames = regKey.GetSubKeyNames();

                    // get the highest value PW Key.
                    int lastPWKey = 0;
                    // Keeps the index of the largest value seen. For names "8.11", "10.0", "9.5",
                    // 10.0 beats 8.11 at the first step and 9.5 does not beat 10.0, so index 1
                    // wins.
                    for (int nKeyNames = 0; nKeyNames < (sSubKeyNames.Length - 1); nKeyNames++)
                    {
                        float newKeyValue = float.Parse(sSubKeyNames[nKeyNames + 1], CultureInfo.InvariantCulture.NumberFormat);
                        float curKeyValue = float.Parse(sSubKeyNames[lastPWKey], CultureInfo.InvariantCulture.NumberFormat);
                        if (newKeyValue > curKeyValue)
                        {
                            lastPWKey = nKeyNames + 1;
                        }
                    }
                    // The chosen version's CustomModules key is returned only if it opens;
                    // otherwise, or when the base key is missing, the property yields an empty
                    // string.
                    string rightPWKey = regPath + @"\" + sSubKeyNames[lastPWKey] + @"\CustomModules";
                    regKey.Close();
                    RegistryKey pattern = Registry.LocalMachine.OpenSubKey(rightPWKey);
                    if (pattern != null)
                    {
                        pattern.Close();
                        return rightPWKey;
                    }
                }
                return "";
            }
        }

        public override bool AddMenus()
        {
            // After a successful run m_bCanProcess is cleared, so later calls return false without
            // touching the registry.
            if (!m_bCanProcess)
            {
                return (false);
            }

            try
            {
                AdminManager.log.Begin("ProjectWisePlugin.AddMenus");
                String regKey = RegKeyPwPath;
                RegistryKey pKey = Registry.LocalMachine.OpenSubKey(regKey);

                if (pKey != null)
                {
                    pKey.Close();
                    
                    // Creates the Mirilix module key under CustomModules, holding the entry
                    // function name and the library name of the DLL copied below.
                    RegistryKey regKeyBb = Registry.LocalMachine.CreateSubKey(regKey + @"\Mirilix");
                    regKeyBb.SetValue("Function", "CustomInitialize");
                    regKeyBb.SetValue("Library", PROJECTWISE_PLUGIN_DLL);
                    regKeyBb.Close();

                    string appFolder = "";
                    string regKeyPath = REG_KEY_BB_PATH;

                    // If this is now a year for Revu, update the registry key path.
                    if( !string.IsNullOrEmpty( m_sYear ) )
                    {
                        // With year "2018" the path becomes SOFTWARE\Mirilix
                        // Software\2018\Pushbutton PDF.
                        regKeyPath = regKeyPath.Replace( @"\Pushbutton PDF", @"\" + m_sYear + @"\Pushbutton PDF" );
                    }

                    RegistryKey Mirilix = Registry.LocalMachine.OpenSubKey(regKeyPath);
                    if (Mirilix != null)
                    {
                        // The source folder comes from InstallFolder under the possibly
                        // year-specific Pushbutton PDF key.
                        appFolder = (string)Mirilix.GetValue("InstallFolder");
                        Mirilix.Close();
                    }

                    string sourcePath = Path.Combine(appFolder + @"\ProjectWise", PROJECTWISE_PLUGIN_DLL);
                    string destPath = Path.Combine(m_sAppFolder, PROJECTWISE_PLUGIN_DLL);
                    
                    // Overwrites any existing copy in the bin folder. A failed copy is logged and
                    // returns false with m_bCanProcess still set, so the call can be retried.
                    File.Copy(sourcePath, destPath, true);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return (false);
            }
            finally
            {
                AdminManager.log.End();
            }

            // Also reached when the key from RegKeyPwPath does not open, so success is reported in
            // that case too.
            m_bCanProcess = false;
            return (true);
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
            {
                return (false);
            }

            try
            {
                AdminManager.log.Begin("ProjectWisePlugin.DeleteMenus");
                String regKey = RegKeyPwPath;
                RegistryKey pattern = Registry.LocalMachine.OpenSubKey(regKey);

                if (pattern != null)
                {
                    pattern.Close();

                    // DeleteSubKey with false does not throw if the module key is gone, so the
                    // library is still deleted.
                    Registry.LocalMachine.DeleteSubKey(regKey + @"\Mirilix", false);

                    // File.Delete raises no error for a missing file in an existing folder, so
                    // removing an already removed plugin still succeeds.
                    File.Delete(Path.Combine(m_sAppFolder, PROJECTWISE_PLUGIN_DLL));
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return (false);
            }
            finally
            {
                AdminManager.log.End();
            }

            // As in AddMenus, the flag is cleared only after success, so a failed delete can be
            // run again.
            m_bCanProcess = false;
            return (true);
        }

        public override bool SupportedLicenseCode(ProductCodeEnum pProductCode)
        {
            // Exactly these four product codes are accepted; any other returns false.
            return (pProductCode == ProductCodeEnum.PW_SS4
                || pProductCode == ProductCodeEnum.OP_PW_SS4
                || pProductCode == ProductCodeEnum.PROJECTWISE
                || pProductCode == ProductCodeEnum.REVU_PROJECTWISE);
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // True only when the PROJECTWISE bit is set in the install flags.
            return (pInstFlags & (int)InstallProduct.PROJECTWISE) > 0;
        }
    }
}
