/*
 * Turns a SolidWorks add-in on or off by writing registry keys that SolidWorks reads for its
 * add-ins. Init parses the SolidWorks year from the product string, rejects Revu and SolidWorks
 * year pairs that cannot work together, finds the add-in CLSID under the Mirilix key for the Revu
 * year, and reads from the SolidWorks startup key whether the add-in is on. AddMenus sets the
 * startup and machine AddIns values to 1 and then removes the older CLSIDs; DeleteMenus removes
 * the startup and AddIns keys for the current and older CLSIDs. When running as SYSTEM, the
 * per-user steps go through each user key returned by OpenUserSubKey or CreateUserSubKey instead
 * of the current user hive.
 */
using Mirilix.Core.Registration;
using Mirilix.Windows.Utilities;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    public class SolidWorksPlugin : MirilixPlugin
    {
        private const string SOLIDWORKS_VERSION_2018 = "2018";
        private const string REG_KEY_SW_LOCALMACHINE = @"SOFTWARE\Solidworks\";
        private const string REG_KEY_SW_CURRENT_USER = @"Software\SolidWorks\AddInsStartup\";
        private const string REG_KEY_ADDINS = @"\AddIns\";
        private const string REG_KEY_SW_APP_FMT = @"Software\Mirilix Software\{0}\Pushbutton PDF\SolidWorks";
        private const string REG_KEY_SW_APP_FMT_2018 = @"Software\Mirilix Software\{0}\Pushbutton PDF\SolidWorks2018";
        /// <summary>
        /// CLSIDs of older add-in builds that AddMenus and DeleteMenus clear alongside the current
        /// CLSID.
        /// </summary>
        private const string CLSID_2017 = "{EE5EBE48-D859-48CC-A956-24237A982017}";
        private const string CLSID_2016 = "{EE5EBE48-D859-48CC-A956-24237A987451}";
        private const string PROCESS_SOLIDWORKS = "sldworks";

        /// <summary>
        /// Set by Init from the Revu year once the compatibility check passes, and reopened by
        /// AddMenus and DeleteMenus to read the CLSID value.
        /// </summary>
        private string _regKeySwApp = "";
        /// <summary>
        /// Full SolidWorks product string, such as "SolidWorks 2018"; GetVersion takes the year
        /// from it, and it is also used as the product subkey name under SOFTWARE\Solidworks.
        /// </summary>
        private string _productName;

        /// <summary>
        /// m_sYear and _productName must be assigned before Init runs, because Init reads both.
        /// </summary>
        public SolidWorksPlugin(string pKeyPath, string pRevuYear, string solidWorksVersion) : base(pKeyPath)
        {
            m_sYear = pRevuYear;
            m_bCanProcessSideBySide = true;

            _productName = solidWorksVersion;
            this.Init();

            m_oProcessList.Add(PROCESS_SOLIDWORKS);
        }

        /// <summary>
        /// With version "2018" and Revu year "2019", "SolidWorks" becomes "SolidWorks 2018 - Revu
        /// 2019"; with no Revu year the string is left unchanged.
        /// </summary>
        private void AppendYearToProduct(ref string pStr)
        {
            if (!String.IsNullOrEmpty(m_sYear))
                pStr = pStr + " " + m_sProductVersion + " - Revu " + m_sYear;
        }

        public override bool Init()
        {
            try
            {
                AdminManager.log.Begin("SolidWorksPlugin.Init");
                m_sAppFolder = "";

                m_sProductName = "SolidWorks";
                m_sProductShortName = m_sProductName;
                // A product string without a trailing year gives "0", which the compatibility
                // check below rejects.
                m_sProductVersion = GetVersion(_productName);

                // Any version other than "2018", including "0" and later years, gets the 2014 -
                // 2017 description.
                if (m_sProductVersion != SOLIDWORKS_VERSION_2018)
                {
                    m_sDescription = "SolidWorks 2014 - 2017";
                }
                else
                {
                    m_sDescription = m_sProductName + " " + m_sProductVersion;
                }

                // An incompatible pair returns false with m_bIsInitialized unchanged; the finally
                // block still logs.
                bool bCan = CheckVersionCompatibility(m_sProductVersion, m_sYear);
                if (!bCan)
                    return false;

                AppendYearToProduct(ref m_sProductName);
                AppendYear(ref m_sDescription);

                // For SolidWorks 2018 with Revu year "2019" this yields Software\Mirilix
                // Software\2019\Pushbutton PDF\SolidWorks2018.
                string regKeyAppStr = m_sProductVersion == SOLIDWORKS_VERSION_2018 ? REG_KEY_SW_APP_FMT_2018 : REG_KEY_SW_APP_FMT;
                _regKeySwApp = String.Format(regKeyAppStr, m_sYear);
                RegistryKey regKeySwApp = Registry.LocalMachine.OpenSubKey(_regKeySwApp);
                if (regKeySwApp != null)
                {
                    string sKeyVal = (string)regKeySwApp.GetValue("CLSID");
                    RegistryKey regKeySwStartup;
                    if (EnvironmentUtil.IsUserSYSTEM)
                    {
                        try
                        {
                            List<RegistryKey> oKeyList = OpenUserSubKey(REG_KEY_SW_CURRENT_USER + sKeyVal, false);
                            // Once one user's key marks the add-in as selected, m_bNewSelected is
                            // true and later keys are only closed. A default value of 1 means
                            // selected, any other integer means not selected, a missing value
                            // means selected, and a non-integer leaves the flag unchanged.
                            foreach (RegistryKey regKeySwVal in oKeyList)
                            {
                                if (!m_bNewSelected)
                                {
                                    object value = regKeySwVal.GetValue("");
                                    if (value != null && value is Int32)
                                    {
                                        m_bInitSelected = (int)value == 1 ? true : false;
                                    }
                                    else if (value == null)
                                    {
                                        m_bInitSelected = true;
                                    }
                                    m_bNewSelected = m_bInitSelected;
                                }
                                regKeySwVal.Close();
                            }

                        }
                        catch (Exception ex)
                        {
                            AdminManager.log.Err("Init", null, ex);
                        }
                    }
                    else
                    {
                        // For the current user, a missing key or default value leaves
                        // m_bInitSelected as it was; unlike the SYSTEM branch, a missing value
                        // does not count as selected.
                        regKeySwStartup = Registry.CurrentUser.OpenSubKey(REG_KEY_SW_CURRENT_USER + sKeyVal);
                        if (regKeySwStartup != null)
                        {
                            object value = regKeySwStartup.GetValue("");
                            if (value != null && value is Int32)
                            {
                                m_bInitSelected = (int)value == 1;
                            }
                            m_bNewSelected = m_bInitSelected;
                            regKeySwStartup.Close();
                        }
                    }
                    regKeySwApp.Close();
                }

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

        /// <summary>
        /// Besides deciding the result, this overwrites m_sDescription for any Revu year before
        /// 2018, even when it then returns false. Examples: SolidWorks 2014 with Revu 2018 is
        /// rejected, SolidWorks 2018 with Revu 2017 is rejected, SolidWorks 2016 with Revu 2017 is
        /// accepted, and any unparsable or non-positive year is rejected.
        /// </summary>
        private bool CheckVersionCompatibility(string solidWorksVersion, string revuYear)
        {
            int swVersion = 0, revuVersion = 0;
            bool bSuccess = Int32.TryParse(solidWorksVersion, out swVersion);
            bSuccess = bSuccess && Int32.TryParse(revuYear, out revuVersion);
            if (!bSuccess)
                return false;
            if (swVersion <= 0 || revuVersion <= 0)
                return false;
            if (revuVersion < 2018)
            {
                m_sDescription = "SolidWorks 2014 - 2017";
            }
            if (swVersion <= 2014 && revuVersion > 2017)
                return false;
            //can't support Revu 2017 and below with SolidWorks 2018 version
            if (swVersion >= 2018 && revuVersion < 2018)
                return false;

            return true;
        }

        /// <summary>
        /// Split with no arguments breaks on whitespace, and the last token must be an integer with
        /// at least two tokens present. "SolidWorks 2017" gives "2017", while "SolidWorks",
        /// "SolidWorks Premium" or a string ending in a space gives "0". A null product throws
        /// inside the try, is logged and also gives "0".
        /// </summary>
        private string GetVersion(string product)
        {
            string version = "0";
            try
            {
                string[] versionArr = product.Split();
                int result;
                if (versionArr.Length >= 2 &&
                    Int32.TryParse(versionArr[versionArr.Length - 1], out result))
                {
                    version = result.ToString();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("GetVersion", "could not get the version. ", e);
            }
            return version;
        }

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
        /// Only bit 8 matters: flags 24 (16 + 8) give true, flags 16 give false.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return (pInstFlags & 8) > 0;
        }

        public override bool AddMenus()
        {
            // m_bCanProcess is cleared in the finally block, so a call that fails or finds no
            // Mirilix key still uses up the pending request.
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin("SolidWorksPlugin.AddMenus");

                RegistryKey regKeySwApp = Registry.LocalMachine.OpenSubKey(_regKeySwApp);
                if (regKeySwApp != null)
                {
                    string sKeyVal = (string)regKeySwApp.GetValue("CLSID");
                    regKeySwApp.Close();
                    RegistryKey regKeySwStartup;
                    if (EnvironmentUtil.IsUserSYSTEM)
                    {
                        try
                        {
                            List<RegistryKey> oKeyList = CreateUserSubKey(REG_KEY_SW_CURRENT_USER + sKeyVal);
                            foreach (RegistryKey regKeySwVal in oKeyList)
                            {
                                if (regKeySwVal != null)
                                {
                                    // Setting the default value to 1 is what Init later reads back
                                    // as selected.
                                    regKeySwVal.SetValue("", 1);
                                    regKeySwVal.Close();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            AdminManager.log.Err(null, null, ex);
                        }
                    }
                    else
                    {
                        regKeySwStartup = Registry.CurrentUser.CreateSubKey(REG_KEY_SW_CURRENT_USER + sKeyVal);
                        if (regKeySwStartup != null)
                        {
                            regKeySwStartup.SetValue("", 1);
                            regKeySwStartup.Close();
                        }
                    }

                    // For product "SolidWorks 2018" this writes SOFTWARE\Solidworks\SolidWorks
                    // 2018\AddIns\<CLSID> with default value 1. Because this runs before the
                    // cleanup and the cleanup targets the shared AddIns key rather than this
                    // product path, the entry just written survives.
                    regKeySwStartup = Registry.LocalMachine.CreateSubKey(REG_KEY_SW_LOCALMACHINE + _productName + REG_KEY_ADDINS + sKeyVal);
                    if (regKeySwStartup != null)
                    {
                        regKeySwStartup.SetValue("", 1);
                        regKeySwStartup.Close();
                    }
                    // After registering, the current and both older CLSIDs are removed from the
                    // shared machine AddIns key, and the older ones from the current user's startup
                    // key, so earlier versions do not load as well.
                    List<String> validClsIDLocations = new List<String> { sKeyVal, CLSID_2017, CLSID_2016};
                    validClsIDLocations.ForEach(keyValue =>
                                           {
                                               // The current CLSID is spared in the startup cleanup
                                               // because its startup key was just set above.
                                               RemoveDuplicateVersionKeys(keyValue);
                                               if (keyValue != sKeyVal)
                                                   RemoveDuplicateStartupKeys(keyValue);
                                           });
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                m_bCanProcess = false;
                AdminManager.log.End();
            }

            return true;
        }

        /// <summary>
        /// The shared AddIns key is opened writable here and closed by RemoveKey.
        /// </summary>
        private void RemoveDuplicateVersionKeys(string sClsID)
        {
            RegistryKey oRegKeyLM = Registry.LocalMachine.OpenSubKey(REG_KEY_SW_LOCALMACHINE + REG_KEY_ADDINS, true); 
            RemoveKey(oRegKeyLM, sClsID);
        }

        /// <summary>
        /// The per-user startup key is opened writable here and closed by RemoveKey.
        /// </summary>
        private void RemoveDuplicateStartupKeys(string sClsID)
         {
            RegistryKey oRegKeyCU = Registry.CurrentUser.OpenSubKey(REG_KEY_SW_CURRENT_USER, true);
            RemoveKey( oRegKeyCU, sClsID);
         }

        /// <summary>
        /// Deletes the whole subtree only when a direct child has exactly the given name, compared
        /// case-sensitively. The key passed in is always closed, so callers must not use it
        /// afterwards.
        /// </summary>
        private void RemoveKey (RegistryKey regKey, string pClsID)
          {
            if (regKey == null)
            {
                return;
            }

            try
            {
                var subKeys = regKey.GetSubKeyNames();
                if (subKeys.Contains(pClsID))
                {
                    regKey.DeleteSubKeyTree(pClsID);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }
            finally
            {
                regKey.Close();
            }
        }

        /// <summary>
        /// Checks that the child key exists by opening it writable, then deletes its subtree. The
        /// parent key is closed after every call, whether or not deletion succeeded.
        /// </summary>
        private void RemoveRegKey(RegistryKey pRegKey, string pClsID)
        {
            if (pRegKey == null)
                return;

            try
            {
                RegistryKey oSubKey = pRegKey.OpenSubKey(pClsID, true);
                if (oSubKey != null)
                {
                    oSubKey.Close();
                    pRegKey.DeleteSubKeyTree(pClsID);
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }

            pRegKey.Close();
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;

            try
            {
                AdminManager.log.Begin("SolidWorksPlugin.DeleteMenus");

                RegistryKey rKey = Registry.LocalMachine.OpenSubKey(_regKeySwApp);
                if (rKey != null)
                {
                    string sKeyVal = (string)rKey.GetValue("CLSID");
                    rKey.Close();

                    string subKey = REG_KEY_SW_CURRENT_USER;
                    // Only the current CLSID is removed from the startup keys; older CLSIDs are
                    // removed from the machine keys below.
                    if (EnvironmentUtil.IsUserSYSTEM)
                    {
                        List<Microsoft.Win32.RegistryKey> oKeyList = OpenUserSubKey(subKey, true);
                        foreach (RegistryKey regVal in oKeyList)
                        {
                            RemoveRegKey(regVal, sKeyVal);
                        }
                    }
                    else
                    {
                        // CreateSubKey opens the startup key or creates it if absent, so
                        // RemoveRegKey is handed a usable key.
                        RegistryKey oKeyReg = Registry.CurrentUser.CreateSubKey(subKey);
                        RemoveRegKey(oKeyReg, sKeyVal);
                    }
                    subKey = REG_KEY_SW_LOCALMACHINE + _productName + REG_KEY_ADDINS;
                    // This literal equals the shared AddIns path that RemoveDuplicateVersionKeys
                    // builds from the two constants.
                    var vectorKeyStorage = new List<String>{ "SOFTWARE\\Solidworks\\\\AddIns\\" };
                    List<String> validClsIDLocations = new List<String> {sKeyVal, CLSID_2017, CLSID_2016};
                    validClsIDLocations.ForEach(keyValue =>
                    {
                        // Both keys are reopened for each CLSID because RemoveRegKey closes the
                        // key it is given.
                        RegistryKey oRegKeyLM = Registry.LocalMachine.OpenSubKey(subKey, true);
                        RemoveRegKey(oRegKeyLM, keyValue);

                        RegistryKey oRegKeyInAddins = Registry.LocalMachine.OpenSubKey(vectorKeyStorage.First(), true);
                        RemoveRegKey(oRegKeyInAddins, keyValue);
                    });
                }
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                m_bCanProcess = false;
                AdminManager.log.End();
            }

            return true;
        }
    }
}
