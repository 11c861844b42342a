/*
 * Registers and unregisters an add-in for one release of the host CAD application through registry
 * keys. The constructor takes the host product name and a year, and Init checks them against a
 * support table and a compatibility matrix, then reads the add-in's CLSID from a per-year Plugins
 * key under HKLM. It then loads the add-in's enabled state, either from the keys returned by
 * OpenUserSubKey when running as SYSTEM or from the release's AddIns key. AddMenus writes the
 * enabled value and a description into the startup and AddIns keys and removes keys under older
 * CLSIDs, while DeleteMenus removes them. Both run only while m_bCanProcess is set and clear it on
 * exit, so each does its work at most once until the flag is set again.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using Mirilix.Core.Utilities;
using Mirilix.Core.Brand;
using Mirilix.Plugin.Localization;
using SelviDex;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    public class SolidWorksPlugin : MirilixPlugin
    {
        /// <summary>
        /// Used only in Init's fallback when an AddIns key has no Description value.
        /// </summary>
        private const string SOLIDWORKS_VERSION_2018 = "2018";
        /// <summary>
        /// Joined with _productName, REG_KEY_ADDINS and a CLSID into a machine AddIns path such as
        /// SOFTWARE\Solidworks\SOLIDWORKS 2020\AddIns\ followed by the CLSID.
        /// </summary>
        public const string REG_KEY_SW_LOCALMACHINE = @"SOFTWARE\Solidworks\";
        public const string REG_KEY_SW_CURRENT_USER = @"Software\SolidWorks\AddInsStartup\";
        /// <summary>
        /// The placeholder takes _productName, and the CLSID is appended after formatting.
        /// </summary>
        public const string REG_KEY_SW_LOCALMACHINE_SWVER = @"SOFTWARE\Solidworks\{0}\AddIns\";
        public const string REG_KEY_ADDINS = @"\AddIns\";
        /// <summary>
        /// The placeholder takes the year in m_sYear; the key it names holds the add-in's CLSID
        /// value.
        /// </summary>
        public const string REG_KEY_SW_APP_FMT = @"Software\Mirilix Software\{0}\Plugins\SolidWorks";
        /// <summary>
        /// CLSIDs of earlier add-in builds; both add and delete remove keys under these alongside
        /// the current one.
        /// </summary>
        private const string CLSID_2017 = "{EE5EBE48-D859-48CC-A956-24237A982017}";
        private const string CLSID_2016 = "{EE5EBE48-D859-48CC-A956-24237A987451}";
        /// <summary>
        /// Acts both as the description threshold in Init and as the 2020 release and year in the
        /// compatibility checks.
        /// </summary>
        private const int INIT_SOLIDWORKS_SUPP_YEAR = 2020;
        private const string PROCESS_SOLIDWORKS = "sldworks";

        /// <summary>
        /// Upper-cased so it must equal a table key exactly; "SolidWorks 2020" becomes "SOLIDWORKS
        /// 2020".
        /// </summary>
        private string _productName;
        private string _regKeySwApp = "";
        /// <summary>
        /// Maps each supported product name to the version passed to IsPluginSupported; a name not
        /// listed makes Init return false at once.
        /// </summary>
        private Dictionary<string, string> solidworksPluginSupport = new Dictionary<string, string>
        {
            { "SOLIDWORKS 2017", "17.0.0"},
            { "SOLIDWORKS 2018", "18.0.0"},
            { "SOLIDWORKS 2019", "19.0.0"},
            { "SOLIDWORKS 2020", "19.1.20"},
            { "SOLIDWORKS 2021", "20.1.0" }
        };

        /// <summary>
        /// m_sYear and _productName are set before Init because Init reads both; Init's result is
        /// not kept, and m_bIsInitialized records it.
        /// </summary>
        public SolidWorksPlugin(string pKeyPath, string pRevuYear, string solidWorksVersion) : base(pKeyPath)
        {
            m_sYear = pRevuYear;
            m_bCanProcessSideBySide = true;
            _productName = solidWorksVersion.ToUpper();

            Init();

            m_oProcessList.Add(PROCESS_SOLIDWORKS);
        }

        /// <summary>
        /// Example: with product version "2020" and year "2021", "SolidWorks" becomes "SolidWorks
        /// 2020 - Revu 2021"; an empty year leaves the string unchanged.
        /// </summary>
        private void AppendYearToProduct(ref string pStr)
        {
            if (!string.IsNullOrEmpty(m_sYear))
            {
                pStr += (" " + m_sProductVersion + " - Revu " + m_sYear);
            }
        }

        /// <summary>
        /// The default value 1 is what Init reads back as enabled, and the Description text is what
        /// its manifest check searches for PluginProductYear.
        /// </summary>
        private void WritePluginKey(IBBRegistryKey regKey)
        {
            if (regKey == null)
                return;

            regKey.SetValue("", 1);
            regKey.SetValue("Description", "SOLIDWORKS Revu " + PluginProductYear);
        }
        

        /// <summary>
        /// Initialize this module.
        /// </summary>
        /// <returns></returns>
        public override bool Init()
        {
            // These early returns happen before any logging and leave m_bIsInitialized unchanged.
            if (!solidworksPluginSupport.ContainsKey(_productName))
            {
                return false;
            }

            string pluginVersion = solidworksPluginSupport[_productName];

            if (!IsPluginSupported(pluginVersion, m_sYear))
                return false;

            try
            {
                AdminManager.log.Begin("SolidWorksPlugin.Init");

                m_sAppFolder = "";              
                m_sProductName = "SolidWorks";
                m_sProductShortName = m_sProductName;
                // GetVersion yields the trailing year of the product name, or "0" when there is
                // none.
                m_sProductVersion = GetVersion(_productName);
                int year = 2014;
                // TryParse sets year to 0 on failure, so the initial 2014 never survives a failed
                // parse.
                int.TryParse(m_sProductVersion, out year);

                if (year < INIT_SOLIDWORKS_SUPP_YEAR)
                    m_sDescription = "SolidWorks 2014 - 2017";
                else
                    m_sDescription = m_sProductName + " " + m_sProductVersion;

                // A rejected combination returns before any registry access and leaves the add-in
                // uninitialized.
                bool isValidCombo = CheckVersionCompatibility(m_sProductVersion, m_sYear);
                if (!isValidCombo)
                {
                    return false;
                }

                AppendYearToProduct(ref m_sProductName);
                AppendYear(ref m_sDescription);

                _regKeySwApp = string.Format(REG_KEY_SW_APP_FMT, m_sYear);
                // When this key is missing, Init still reports success with the selection flags
                // left as they were.
                IBBRegistryKey regKeySwApp = _registry.LocalMachine.OpenSubKey(_regKeySwApp);
                if (regKeySwApp != null)
                {
                    string clsId = (string)regKeySwApp.GetValue("CLSID");
                    
                    IBBRegistryKey subKey = null;
                    // Keys are examined in turn until one shows the add-in enabled. A missing
                    // default value counts as enabled, and a non-integer one leaves
                    // m_bInitSelected unchanged; every key is closed either way.
                    if (EnvironmentUtil.IsUserSYSTEM)
                    {
                        try
                        {
                            List<IBBRegistryKey> keys = MirilixPlugin.OpenUserSubKey(REG_KEY_SW_CURRENT_USER + clsId, false);
                            foreach (var key in keys)
                            {
                                if (!m_bNewSelected)
                                {
                                    object oval = key.GetValue("");
                                    if (oval != null && oval is Int32)
                                        m_bInitSelected = ((int)oval == 1);
                                    else if (oval == null)
                                        m_bInitSelected = true;

                                    m_bNewSelected = m_bInitSelected;
                                }
                                key.Close();
                            }
                            // Both exits from the SYSTEM branch jump past the machine-key block,
                            // so regKeySwApp is closed here before the jump.
                            regKeySwApp.Close();
                            goto DONE;
                        }
                        catch (Exception exc)
                        {
                            AdminManager.log.Err("Init", null, exc);
                            regKeySwApp.Close();
                            goto DONE;
                        }
                    }
                    
                    {
                        // Example: SOFTWARE\Solidworks\SOLIDWORKS 2020\AddIns\ followed by the
                        // CLSID.
                        var addInKeyFmt = string.Format(REG_KEY_SW_LOCALMACHINE_SWVER, _productName) + clsId;
                        subKey = _registry.LocalMachine.OpenSubKey(addInKeyFmt);
                        if (subKey != null)
                        {
                            var manifestYear = "2017"; // dll in these locations are always 2017 version
                            // A Description containing PluginProductYear, as WritePluginKey writes
                            // it, marks the key as this add-in's. Any other Description gives an
                            // empty year that never matches. Without a Description, the year is
                            // 2018 for product version 2018 and 2017 otherwise.
                            object key = subKey.GetValue("Description", null);
                            if (key != null)
                            {
                                manifestYear = key.ToString().Contains(PluginProductYear) ? PluginProductYear : "";
                            }
                            else
                            {
                                manifestYear = m_sProductVersion == SOLIDWORKS_VERSION_2018 ? SOLIDWORKS_VERSION_2018 : "2017";
                            }

                            if (PluginProductYear == manifestYear)
                            {
                                // Unlike the SYSTEM branch, a missing or non-integer default value
                                // here leaves m_bInitSelected unchanged.
                                object oval = subKey.GetValue("");
                                if (oval != null && oval is Int32)
                                {
                                    m_bInitSelected = ((int)oval == 1);
                                }
                                m_bNewSelected = m_bInitSelected;
                            }
                            subKey.Close();
                        }
                        regKeySwApp.Close();
                    }
                    DONE:;
                }
                // Also reached through DONE from both SYSTEM exits and when the Plugins key is
                // missing.
                m_bIsInitialized = true;
            }
            catch (Exception exc)
            {
                // Any exception skips the flag assignment above, so Init returns false unless the
                // flag was already set.
                AdminManager.log.Err(null, null, exc);
            }
            finally
            {
                // The closing log entry records whether initialization succeeded.
                AdminManager.log.End(m_bIsInitialized.ToString());
            }
            return m_bIsInitialized;
        }

        /// <summary>
        /// Checks if the Revu plugin can integrate with the SolidWorks year version.
        /// </summary>
        /// <param name="solidWorksVersion">Solidworks installed version.</param>
        /// <param name="revuYear">Revu year.</param>
        /// <returns>True, if this Revu year and Solidworks version work together otherwise false.</returns>
        private bool CheckVersionCompatibility(string solidWorksVersion, string revuYear)
        {
            // Example: version 2016 with year 2018 fails; 2021 with 2019 fails but with 2020
            // passes. A version not named below, such as 2017 or 2022, passes with any positive
            // year.
            int intPluginYr = 0;
            // A two-digit Revu year is assumed to be in the 2000s
            if (revuYear.Length == 2)
                revuYear = "20" + revuYear;

            // The "0" that GetVersion returns on failure parses, so it is rejected by the check
            // below rather than this one.
            bool parsed = Int32.TryParse(solidWorksVersion, out int intSwVersion);
            parsed = parsed && Int32.TryParse(revuYear, out intPluginYr);
            if (!parsed)
            {
                return false;
            }

            if (intSwVersion <= 0 || intPluginYr <= 0)
            {
                return false;
            }

            m_sDescription = "SolidWorks";

            // SW2016 64-bit doesn't work with 2018
            if (intSwVersion <= 2016)
            {
                if (intPluginYr > 2017)
                {
                    return false;
                }
            }

            // SW2018 64-bit does work with 2019
            if (intSwVersion == 2018)
            {
                if (intPluginYr < 2018)
                {
                    return false;
                }
            }

            // SW2019 64-bit does work with 2019
            if (intSwVersion == 2019)
            {
                if (intPluginYr < 2019)
                {
                    return false;
                }
            }

            // SW2020 64-bit does work with 2019
            if (intSwVersion == INIT_SOLIDWORKS_SUPP_YEAR)
            {
                if (intPluginYr < 2019)
                {
                    return false;
                }
            }

            // SW2021 64-bit does NOT work with 2019 - it freezes - but does work with 2020
            if (intSwVersion == 2021)
            {
                if (intPluginYr < INIT_SOLIDWORKS_SUPP_YEAR)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Get the version.
        /// </summary>
        /// <param name="product">The input product string.</param>
        /// <returns></returns>
        private string GetVersion(string product)
        {
            // Split() with no arguments splits on whitespace, and the last token must be an
            // integer. "SOLIDWORKS 2020" gives "2020", while "SOLIDWORKS" gives "0".
            string version = "0";
            try
            {
                string[] pl = product.Split();
                int prodVer;
                if (pl.Length >= 2 && Int32.TryParse(pl[pl.Length -1], out prodVer))
                {
                    version = prodVer.ToString();
                }
            }
            catch (Exception exc)
            {
                AdminManager.log.Err("GetVersion", "could not get the version. " , exc);
            }

            return version;
        }

        /// <summary>
        /// Checks the install flags.
        /// </summary>
        /// <param name="pInstFlags">The input install flags.</param>
        /// <returns></returns>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            // True when the SolidWorks flag bit is set in pInstFlags.
            return ((pInstFlags & INSTALL_FLAG_SOLIDWORKS) > 0); // the base's SolidWorks install flag (no InstallFlags enum stands)
        }

        /// <summary>
        /// Add the menus.
        /// </summary>
        /// <returns></returns>
        public override bool AddMenus()
        {
            // The finally below clears m_bCanProcess even on failure, so a second call returns
            // false without touching the registry.
            if (!m_bCanProcess) return false;

            try
            {
                AdminManager.log.Begin("SolidWorksPlugin.AddMenus");

                // Depends on _regKeySwApp having been built by Init; when the key is absent the
                // method writes nothing and still returns true.
                IBBRegistryKey regKeySwApp = _registry.LocalMachine.OpenSubKey(_regKeySwApp);
                if (regKeySwApp != null)
                {
                    string clsId = (string)regKeySwApp.GetValue("CLSID");
                    regKeySwApp.Close();

                    IBBRegistryKey subKey = null;
                    // As SYSTEM, each key from CreateUserSubKey is written and the current-user
                    // write is skipped. Both paths then write the machine AddIns key.
                    if (EnvironmentUtil.IsUserSYSTEM)
                    {
                        try
                        {
                            List<IBBRegistryKey> keys = CreateUserSubKey(REG_KEY_SW_CURRENT_USER + clsId);
                            foreach (var key in keys)
                            {
                                if (key != null)
                                {
                                    WritePluginKey(key);
                                    key.Close();
                                }
                            }
                            goto DONE;
                        }
                        catch (Exception exc)
                        {
                            AdminManager.log.Err(null, null, exc);
                            goto DONE;
                        }
                    }
                    
                    subKey = _registry.CurrentUser.CreateSubKey(REG_KEY_SW_CURRENT_USER + clsId);
                    if (subKey != null)
                    {
                        WritePluginKey(subKey);
                        subKey.Close();
                    }

                    DONE:;
                    subKey = _registry.LocalMachine.CreateSubKey(REG_KEY_SW_LOCALMACHINE + _productName + REG_KEY_ADDINS + clsId);
                    if (subKey != null)
                    {
                        WritePluginKey(subKey);
                        subKey.Close();
                    }

                    // ensure no old plugin dlls are installed for upgrade and install.
                    List<string> clsIds = new List<string>() { clsId, CLSID_2017, CLSID_2016 };
                    clsIds.ForEach(keyValue =>
                    {
                        // The current clsId is in the list too, but only the version-independent
                        // AddIns and startup entries are removed, not the product-specific key,
                        // the per-user keys written for SYSTEM, or the startup key just written.
                        RemoveDuplicateVersionKeys(keyValue);
                        if (keyValue != clsId)
                            RemoveDuplicateStartupKeys(keyValue);
                    });
                }
            }
            catch (Exception exc)
            {
                // Keys already written before the exception stay in place.
                AdminManager.log.Err(null, null, exc);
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
        /// Deletes the AddIns Version Plugin Registry if it exists.
        /// </summary>
        /// <param name="sClsID">Selection of ClsID is used to control the plugin Keys.</param>
        private void RemoveDuplicateVersionKeys(string sClsID)
        {
            // Opened writable because RemoveKey deletes from it; RemoveKey also closes it.
            IBBRegistryKey regKey = _registry.LocalMachine.OpenSubKey(REG_KEY_SW_LOCALMACHINE + REG_KEY_ADDINS, true);
            RemoveKey(regKey, sClsID);
        }

        /// <summary>
        /// Deletes the Startup AddIns Plugin Registry if it exists.
        /// </summary>
        /// <param name="sClsID">Selection of ClsID is used to control the plugin Keys.</param>
        private void RemoveDuplicateStartupKeys(string sClsID)
        {
            IBBRegistryKey regKey = _registry.CurrentUser.OpenSubKey(REG_KEY_SW_CURRENT_USER, true);
            RemoveKey(regKey, sClsID);
        }

        private void RemoveKey(IBBRegistryKey regKey, string pClsID)
        {
            if (regKey == null)
                return;
            try
            {
                // Enumerable.Contains compares ordinally, so only a subkey name with exactly this
                // case is deleted.
                string[] startupKeyNames = regKey.GetSubKeyNames();
                if (startupKeyNames.Contains(pClsID))
                {
                    regKey.DeleteSubKeyTree(pClsID);
                }

            }
            catch (Exception exc)
            {
                AdminManager.log.Err(null, null, exc);
            }
            finally
            {
                // The key is closed on every path, so callers must not use the handle afterwards.
                regKey.Close();
            }
        }

        /// <summary>
        /// Same as RemoveKey, but presence is tested by opening the subkey, and that opened handle
        /// is closed before deletion. pRegKey is closed after the attempt.
        /// </summary>
        private void RemoveRegKey(IBBRegistryKey pRegKey, string pClsID)
        {
            if (pRegKey == null)
                return;

            try
            {
                IBBRegistryKey clsKey = pRegKey.OpenSubKey(pClsID, true);
                if (clsKey != null)
                {
                    clsKey.Close();
                    pRegKey.DeleteSubKeyTree(pClsID);
                }
            }
            catch (Exception exc)
            {
                AdminManager.log.Err(null, null, exc);
            }

            pRegKey.Close();
        }

        /// <summary>
        /// Deletes the menus.
        /// </summary>
        /// <returns></returns>
        public override bool DeleteMenus()
        {
            string subKey;
            string subKeyAddins;

            // Shares the one-shot m_bCanProcess gate with AddMenus and clears it in the finally.
            if (!m_bCanProcess)
                return false;
            try
            {
                AdminManager.log.Begin("SolidWorksPlugin.DeleteMenus");

                IBBRegistryKey regKeySwApp = _registry.LocalMachine.OpenSubKey(_regKeySwApp);
                if (regKeySwApp != null)
                {
                    string clsId = (string)regKeySwApp.GetValue("CLSID");

                    regKeySwApp.Close();
                    subKey = REG_KEY_SW_CURRENT_USER;
                    // As SYSTEM, the CLSID is removed under each key from OpenUserSubKey.
                    // Otherwise the current-user startup key is created if absent and the CLSID
                    // removed from it.
                    if (EnvironmentUtil.IsUserSYSTEM)
                    {
                        List<IBBRegistryKey> keys = MirilixPlugin.OpenUserSubKey(subKey, true);
                        foreach (var key in keys)
                        {
                            RemoveRegKey(key, clsId);
                        }
                    }
                    else
                    {
                        IBBRegistryKey cuKey = _registry.CurrentUser.CreateSubKey(subKey);
                        RemoveRegKey(cuKey, clsId);
                    }
                    
                    // Only the current CLSID is removed from the startup keys, while all three
                    // CLSIDs are removed from both machine AddIns keys below.
                    subKey = REG_KEY_SW_LOCALMACHINE + _productName + REG_KEY_ADDINS;
                    subKeyAddins = REG_KEY_SW_LOCALMACHINE + REG_KEY_ADDINS;

                    // ensure all plugin dlls are uninstalled.
                    List<string> clsIds = new List<string>() { clsId, CLSID_2017, CLSID_2016 };
                    clsIds.ForEach(keyValue =>
                    {
                        // Both keys are reopened on each pass because RemoveRegKey closes the
                        // handle it is given.
                        IBBRegistryKey addinKey = _registry.LocalMachine.OpenSubKey(subKey, true);
                        RemoveRegKey(addinKey, keyValue);

                        IBBRegistryKey addinsKey = _registry.LocalMachine.OpenSubKey(subKeyAddins, true);
                        RemoveRegKey(addinsKey, keyValue);
                    });
                }

            }
            catch (Exception exc)
            {
                AdminManager.log.Err(null, null, exc);
                // On an exception the method returns false; removals done before it stay done.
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
