/*
 * Manages the LT edition: finds its install, checks whether the product's menu group is registered
 * in a user's menu profile, and adds or removes menu files and registry entries. Init reads the
 * install location and product name, then sets the initial selection from RegMenuSelected. A
 * registration is a "Group"+number value under a profile Menus key whose data starts with
 * ACAD_MENU_NAME. AddRegMenu writes one at the next free number; RegMenuSelected and DeleteRegMenu
 * look for that prefix. Each registry lookup branches on IsUserSYSTEM: as SYSTEM, keys come from
 * every user through OpenUserSubKey; otherwise only from the current user. DoAddMenus and AddMenus
 * each act on the first usable key only and close the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Utilities;
using Microsoft.Win32;
using System.IO;

namespace Mirilix.Admin.Library.Plugin
{
    public class AutoCADLtPlugin : AutoCADPlugin
    {
        /// <summary>
        /// Appended to m_sRegKeyPathCU; AddMenus, RegMenuSelected, AddRegMenu and DeleteRegMenu use
        /// only this path, while DoAddMenus falls back to other paths.
        /// </summary>
        protected const string MENU_PROFILE_PATH = "\\Profiles\\<<Unnamed Profile>>\\Menus";
        private const string MENU_APPLICATION_PROFILE_PATH = "\\Profiles\\<<Unnamed Profile>>\\Application Menu";   // for 2012 and after
        /// <summary>
        /// Used by GetIntlMenuProfileKeyName to list the profile subkeys when the default-named
        /// profile is absent.
        /// </summary>
        protected const string PROFILES = "\\Profiles";   // for 2012 and after to find profile that has intl version of "Menus"

        /// <summary>
        /// The main cuix in the user Support folder; DoAddMenus copies it to the backup name before
        /// calling ProcessCUI on it.
        /// </summary>
        protected const string ACAD_MENU_CUI = "acadlt.cuix";
        protected const string ACAD_MENU_CUI_BB_BACKUP = "acadlt.bb.bakcuix";
        protected const string BB_LT_MENU_MNS = "PbPDFLt.mns";
        protected const string BB_LT_MENU_MNU = "PbPDFLt.mnu";
        protected const string BB_LT_MENU_MNC = "PbPDFLt.mnc";
        protected const string BB_LT_MENU_MNR = "PbPDFLt.mnr";
        protected const string ACAD_MENU_MNS = "aclt.mns";
        protected const string ACAD_MENU_MNU = "aclt.mnu";
        protected const string ACAD_MENU_MNR = "aclt.mnr";
        protected const string ACAD_MENU_MNC = "aclt.mnc";

        protected const string BB_LT_RIBBON_MENU_CUI = "pbpdflt.ribbon.cui";
        protected const string BB_LT_RIBBON_MENU_CUIX = "pbpdflt.ribbon.cuix";
        protected const string BB_LT_RIBBON_MENU_MNS = "PbPDFLt.ribbon.mns";
        protected const string BB_LT_RIBBON_MENU_MNU = "PbPDFLt.ribbon.mnu";
        protected const string BB_LT_RIBBON_MENU_MNR = "PbPDFLt.ribbon.mnr";
        protected const string BB_LT_RIBBON_MENU_MNC = "PbPDFLt.ribbon.mnc";

        /// <summary>
        /// Becomes the only entry in m_oProcessList.
        /// </summary>
        private const string ACAD_LT_PROCESS_NAME = "aclt";
        /// <summary>
        /// Value names look like "Group1", "Group2"; the text after the prefix must parse as an int
        /// in AddRegMenu.
        /// </summary>
        private const string ACAD_MENU_GROUP_PREFIX = "Group";
        /// <summary>
        /// Matched with StartsWith, so any Group value whose data begins with this text counts as
        /// the product's menu.
        /// </summary>
        private const string ACAD_MENU_NAME = "MIRILIX";


        /// <summary>
        /// Read by DoAddMenus to find the user Support folder; "Support\\" is appended with no
        /// separator, so the stored path must end with one.
        /// </summary>
        protected string m_sAcadCurrUserPath;
        /// <summary>
        /// Initializes a new instance of the <see cref="AutoCADLtPlugin"/> class.
        /// </summary>
        public AutoCADLtPlugin(string pAutoCADKeyPath)
            : base(pAutoCADKeyPath, "AutoCAD LT")
        {
            // Replaces whatever process names the base constructor added with the LT process
            // alone.
            m_oProcessList.Clear();
            m_oProcessList.Add(ACAD_LT_PROCESS_NAME);

            // This constructor takes no year argument, so the year is fixed here.
            m_sYear = "2018";
        }

        #region IPlugin Interface
        /// <summary>
        /// Init this Object settings.
        /// </summary>
        public override bool Init()
        {
            RegistryKey regKeyLM = null;
            try
            {
                AdminManager.log.Begin("AutoCADLtPlugin.Init");

                regKeyLM = Registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (regKeyLM != null)
                {

                    m_sAppFolder = (string)regKeyLM.GetValue("Location");
                    // Unlike AutoCAD22Plugin.Init, only empty and "$empty$" are checked here, not
                    // null.
                    if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)regKeyLM.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName; // show the year in our UI
                        regKeyLM.Close();

                        // The initial selection comes only from the menu group in the registry,
                        // not from files on disk.
                        m_bInitSelected = this.RegMenuSelected();
                        m_bNewSelected = m_bInitSelected;
                        m_bIsInitialized = true;
                    }

                    regKeyLM.Close();
                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
                if (regKeyLM != null)
                    regKeyLM.Close();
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
            switch (pProductCode)
            {
                case Mirilix.Core.Registration.ProductCodeEnum.StudioCreatorWinPBPDF:
                case Mirilix.Core.Registration.ProductCodeEnum.StudioCreatorWinPBPDFAEC:
                case Mirilix.Core.Registration.ProductCodeEnum.StudioCreatorWinPBPDFAPI:
                case Mirilix.Core.Registration.ProductCodeEnum.DradeZaRevuAEC:
                    return true;
                default:
                    return false;
            }
        }

        public override  bool CheckInstallFlags(int pInstFlags)
        {
            // Tests bit value 4: flags 5 (binary 101) give true, flags 3 (binary 011) give false.
            return ((pInstFlags & 4) > 0);
        }
        #endregion

        /// <summary>
        /// Opened read-only; returns null when no profile subkey exists or the built path does not
        /// open.
        /// </summary>
        private RegistryKey GetIntlMenuProfileKey(string menuKeyName)
        {
            RegistryKey menuProfileKey = null;

            //AcadLT may have the profile key path named with some unknown tongue characters
            string tempProfileKeyName = GetIntlMenuProfileKeyName(Registry.CurrentUser, menuKeyName);
            if (!string.IsNullOrEmpty(tempProfileKeyName))
            {
                menuProfileKey = Registry.CurrentUser.OpenSubKey(tempProfileKeyName);
            }

            return menuProfileKey;
        }

        /// <summary>
        /// Builds a path relative to pRegistryKey from the first subkey name that GetSubKeyNames
        /// returns. For example, a profile "P" with "\\Menus" gives m_sRegKeyPathCU +
        /// "\\Profiles\\P\\Menus". Whether that key exists is not checked here.
        /// </summary>
        private string GetIntlMenuProfileKeyName(RegistryKey pRegistryKey, string menuKeyName)
        {
            string res = string.Empty;

            //AcadLT may have the profile key path named with some unknown tongue characters
            RegistryKey profileKey = pRegistryKey.OpenSubKey(m_sRegKeyPathCU + PROFILES);
            if (profileKey == null) { return string.Empty; }

            //Get the firstsubkey under the profile 
            string[] aSubKeyNames = profileKey.GetSubKeyNames();
            // Only the subkey names are needed, so the key is closed before the path is built.
            profileKey.Close();

            int profileKeyCnt = aSubKeyNames.Count();
            if (profileKeyCnt > 0)
            {
                res = m_sRegKeyPathCU + PROFILES + "\\" + aSubKeyNames[0] + menuKeyName;
            }

            return res;
        }

        /// <summary>
        /// Walks each hive under HKEY_USERS and returns the first non-empty path. That path is
        /// relative, and OpenUserSubKey then applies it to every user.
        /// </summary>
        private string GetSystemIntlMenuProfileKeyName(string pMenuKeyName)
        {
            string res = string.Empty;

            string[] subKeyNames = Registry.Users.GetSubKeyNames();
            foreach (string subKeyName in subKeyNames)
            {
                RegistryKey subUserKey = Registry.Users.OpenSubKey(subKeyName, false);
                if (subUserKey != null)
                {
                    res = GetIntlMenuProfileKeyName(subUserKey, pMenuKeyName);
                    subUserKey.Close();
                }

                if (!string.IsNullOrEmpty(res))
                {
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// pLogLocation is used only as the log section label.
        /// </summary>
        protected bool DoAddMenus(string pLogLocation)
        {
            try
            {
                AdminManager.log.Begin(pLogLocation);

                List<RegistryKey> menuKeys = new List<RegistryKey>();
                if (EnvironmentUtil.IsUserSYSTEM == true)
                {
                    // Fallback order: default profile Menus, then first profile Menus, then
                    // default Application Menu, then first profile Application Menu. The first
                    // that yields any key wins.
                    menuKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);

                    //AcadLT may have the profile key path named with some unknown tongue characters
                    if (menuKeys.Count == 0)
                    {
                        //Use first keypath for this
                        menuKeys = OpenUserSubKey(GetSystemIntlMenuProfileKeyName("\\Menus"));
                    }

                    //There may also be an older keypath used for AcadLT 2012 and 2013
                    if (menuKeys.Count == 0)
                    {
                        menuKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_APPLICATION_PROFILE_PATH);
                    }

                    if (menuKeys.Count == 0)
                    {
                        menuKeys = OpenUserSubKey(GetSystemIntlMenuProfileKeyName("\\Application Menu"));
                    }
                }
                else
                {
                    // Same four-step fallback as the SYSTEM branch, limited to the current user.
                    RegistryKey menuKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);

                    //AcadLT may have the profile key path named with some unknown tongue characters
                    if (menuKey == null)
                    {
                        //Use first keypath for this
                        menuKey = GetIntlMenuProfileKey("\\Menus");
                    }

                    //There may also be an older keypath used for AcadLT 2012 and 2013
                    if (menuKey == null)
                    {
                        menuKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_APPLICATION_PROFILE_PATH);
                    }

                    if (menuKey == null)
                    {
                        menuKey = GetIntlMenuProfileKey("\\Application Menu");
                    }

                    if (menuKey != null) { menuKeys.Add(menuKey); };
                }

                // The key is closed at once because only its existence matters. The body returns
                // on the first key for which RegKeyAcadApp is non-null, so at most one key is
                // processed; a null result moves on to the next key.
                foreach (RegistryKey regKey in menuKeys)
                {
                    regKey.Close();

                    // Copy menu files.
                    RegistryKey regKeyCurrUser = RegKeyAcadApp();
                    if (regKeyCurrUser != null)
                    {
                        string sMenuSrcFolder = GetInstallFolder() + "\\Menus\\";
                        string sMenuDestFolder = m_sAcadCurrUserPath + "Support\\";

                        regKeyCurrUser.Close();

                        LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_LT_RIBBON_MENU_CUIX, sMenuDestFolder + BB_LT_RIBBON_MENU_CUIX, true);

                        // File.Delete does not throw for a missing file, so this catch only
                        // absorbs other failures such as a missing folder or denied access.
                        try
                        {
                            //We won't use these .mnr & .mnc files, remove if exist.
                            System.IO.File.Delete(sMenuDestFolder + BB_LT_RIBBON_MENU_MNR);
                            System.IO.File.Delete(sMenuDestFolder + BB_LT_RIBBON_MENU_MNC);
                        }
                        catch{}

                        string sBBLTMenuFileSrcPathName = sMenuDestFolder + BB_LT_RIBBON_MENU_CUIX;
                        string sAcadLTMenuProfileCuiPathName = sMenuDestFolder + ACAD_MENU_CUI;
                        // Overwrites any earlier backup; a missing main cuix throws, which is
                        // logged and makes DoAddMenus return false.
                        System.IO.File.Copy(sAcadLTMenuProfileCuiPathName, sMenuDestFolder + ACAD_MENU_CUI_BB_BACKUP, true);

                        this.ProcessCUI(sAcadLTMenuProfileCuiPathName, sBBLTMenuFileSrcPathName, true);

                        // The loop is left early, so the keys not yet reached are closed here.
                        for (int i = menuKeys.IndexOf(regKey) + 1; i < menuKeys.Count; i++)
                            menuKeys[i].Close();

                        return true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
            }
            finally
            {
                AdminManager.log.End();
            }

            // Reached when no key was found, RegKeyAcadApp was null for each key, or an exception
            // occurred.
            return false;
        }

        /// <summary>
        /// Uses only the default profile path, with no fallbacks. It copies bitmaps and the mns/mnu
        /// menu from the ProgramData folder into the install Support folder, then registers the
        /// group.
        /// </summary>
        public override bool AddMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCADLtPlugin.AddMenus");

                List<RegistryKey> menuKeys = new List<RegistryKey>();
                if (EnvironmentUtil.IsUserSYSTEM == true)
                {
                    menuKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);
                }
                else
                {
                    RegistryKey menuKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);
                    if (menuKey != null) { menuKeys.Add(menuKey); }
                }

                foreach (RegistryKey regKey in menuKeys)
                {
                    regKey.Close();

                    // Copy menu files.

                    //Mirilix's data folder.
                    // Issue 5372: Misinterpretation by LocalizationUtil on Win8 of COMMON_APPDATA c .\ProgramData\Mirilix\Pushbutton PDF
                    string sProgramDataPath = System.IO.Path.Combine(Win32Util.ProgramDataProductFolder, "Pushbutton PDF\\AutoCAD"); 
                    string sMenuSrcFolder = sProgramDataPath + "\\Menus\\";
                    // The destination is the install folder's Support directory, not the per-user
                    // folder that DoAddMenus uses.
                    string sMenuDestFolder = m_sAppFolder + "\\Support\\";

                    LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_PDF_SM_BMP, sMenuDestFolder + BB_PDF_SM_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_PDF_LG_BMP, sMenuDestFolder + BB_PDF_LG_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_SET_SM_BMP, sMenuDestFolder + BB_SET_SM_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_SET_LG_BMP, sMenuDestFolder + BB_SET_LG_BMP, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_LT_MENU_MNS, sMenuDestFolder + BB_LT_MENU_MNS, true);
                    LocalizationUtil.CopyLocalizedFile(sMenuSrcFolder + BB_LT_MENU_MNU, sMenuDestFolder + BB_LT_MENU_MNU, true);

                    // AddRegMenu reopens the Menus keys for writing; the key closed above only
                    // proved the path exists.
                    AddRegMenu(sMenuDestFolder);
                    for (int i = menuKeys.IndexOf(regKey) + 1; i < menuKeys.Count; i++)
                        menuKeys[i].Close();

                    // The result is a re-read of the registry, so true means the group value is
                    // really present.
                    return RegMenuSelected();
                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
            }
            finally
            {
                AdminManager.log.End();
            }

            return false;
        }

        /// <summary>
        /// A throw from any of the first six deletes makes this return false; mnr/mnc failures are
        /// ignored, and DeleteRegMenu logs its own errors without changing the result.
        /// </summary>
        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCADLtPlugin.DeleteMenus");

                string sMenuDestFolder = m_sAppFolder + "\\Support\\";

                // Delete menu files.
                System.IO.File.Delete(sMenuDestFolder + BB_PDF_SM_BMP);
                System.IO.File.Delete(sMenuDestFolder + BB_PDF_LG_BMP);
                System.IO.File.Delete(sMenuDestFolder + BB_SET_SM_BMP);
                System.IO.File.Delete(sMenuDestFolder + BB_SET_LG_BMP);
                System.IO.File.Delete(sMenuDestFolder + BB_LT_MENU_MNS);
                System.IO.File.Delete(sMenuDestFolder + BB_LT_MENU_MNU);

                try
                {
                    System.IO.File.Delete(sMenuDestFolder + BB_LT_MENU_MNR);
                    System.IO.File.Delete(sMenuDestFolder + BB_LT_MENU_MNC);
                }
                catch (Exception) { }

                DeleteRegMenu();
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }

            return true;
        }

        /// <summary>
        /// Strips USERPROFILE from acadCurrUserPath to get the part relative to the profile, then
        /// applies it to each sibling of the profile folder. For example, USERPROFILE "C:\Users\a"
        /// and "C:\Users\a\AppData\Roaming\R" give "\AppData\Roaming\R", which is then tried under
        /// "C:\Users\b". Replace is case-sensitive, and a null path throws, which is logged.
        /// </summary>
        public void DoUninstallMenus (string acadCurrUserPath)
        {
            try
            {
                string userProfile = Environment.GetEnvironmentVariable("USERPROFILE");
                string strSubfolders = acadCurrUserPath.Replace(userProfile, string.Empty);

                // Remove LT menu from all users profile folder
                DirectoryInfo userFolders = new DirectoryInfo(Environment.GetEnvironmentVariable("USERPROFILE")).Parent;
                DirectoryInfo[] subFolders = userFolders.GetDirectories();
                foreach (DirectoryInfo subFolder in subFolders)
                {
                    string strDestPathMenu = subFolder.FullName + strSubfolders + ACAD_DEST_FOLDER_MENUS;
                    // Only existing menu folders are touched, and File.Delete does nothing for a
                    // missing file.
                    if (Directory.Exists(strDestPathMenu))
                    {
                        File.Delete(System.IO.Path.Combine(strDestPathMenu, BB_LT_RIBBON_MENU_CUIX));
                    }
                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        /// <summary>
        /// Selected when any Group value in any Menus key starts with "MIRILIX"; the key is closed
        /// before returning early.
        /// </summary>
        protected bool RegMenuSelected()
        {
            // Check for the LT menu group.
            try
            {
                List<RegistryKey> menuKeys = new List<RegistryKey>();
                if (EnvironmentUtil.IsUserSYSTEM == true)
                {
                    // As SYSTEM, a match in any one user's key makes the result true.
                    menuKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);
                }
                else
                {
                    RegistryKey menuKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);
                    if (menuKey != null) { menuKeys.Add(menuKey); }
                }

                foreach (RegistryKey menuKey in menuKeys)
                {
                    string[] valueNames = menuKey.GetValueNames();
                    foreach (string valueName in valueNames)
                    {
                        if (valueName.StartsWith(ACAD_MENU_GROUP_PREFIX))
                        {
                            // We have a group #, so look for the right value.
                            string value = (string)menuKey.GetValue(valueName);
                            if (value.StartsWith(ACAD_MENU_NAME))
                            {
                                // Got us!
                                menuKey.Close();
                                // Returning early from inside the loop would leave the later keys
                                // open, so they are closed here.
                                for (int i = menuKeys.IndexOf(menuKey) + 1; i < menuKeys.Count; i++)
                                    menuKeys[i].Close();
                                return true;
                            }

                        }
                    }

                    menuKey.Close();
                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
            }

            return false;
        }

        /// <summary>
        /// Each key gets the number one above its highest existing Group number, starting at 1. For
        /// example, Group1 and Group3 give Group4. The value data is ACAD_MENU_NAME, a space, the
        /// folder and the mns file name without extension. A non-numeric suffix throws, and the
        /// catch stops the update.
        /// </summary>
        protected void AddRegMenu(string pMenuDestFolder)
        {
            List<RegistryKey> menuKeys = new List<RegistryKey>();
            try
            {
                // Find next legit group #.
                int nGroup = 1;

                if (EnvironmentUtil.IsUserSYSTEM == true)
                {
                    menuKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);
                }
                else
                {
                    RegistryKey menuKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);
                    if (menuKey != null) { menuKeys.Add(menuKey); }
                }

                foreach (RegistryKey menuKey in menuKeys)
                {
                    string[] valueNames = menuKey.GetValueNames();
                    foreach (string valueName in valueNames)
                    {
                        if (valueName.StartsWith(ACAD_MENU_GROUP_PREFIX))
                        {
                            // We have a group #, so see if its at least the group #.
                            int nCurGroup = int.Parse(valueName.Substring(ACAD_MENU_GROUP_PREFIX.Length).Trim());
                            if (nCurGroup >= nGroup)
                            {
                                nGroup = nCurGroup + 1;
                            }

                        }
                    }

                    // Add that value.
                    menuKey.SetValue(ACAD_MENU_GROUP_PREFIX + nGroup, ACAD_MENU_NAME + " " + pMenuDestFolder + System.IO.Path.GetFileNameWithoutExtension(BB_LT_MENU_MNS));

                    menuKey.Close();

                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
                // Failure can happen while keys are still open, so every key in the list is closed
                // here.
                foreach (RegistryKey menuKey in menuKeys)
                    menuKey.Close();
            }

        }

        protected void DeleteRegMenu()
        {
            // Check for the LT menu group.
            try
            {
                // Reset after each delete, so a match in one user key is not deleted again from
                // later ones.
                string sValueToDel = null;

                List<RegistryKey> menuKeys = new List<RegistryKey>();
                if (EnvironmentUtil.IsUserSYSTEM == true)
                {
                    menuKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);
                }
                else
                {
                    RegistryKey menuKey = Registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);
                    if (menuKey != null) { menuKeys.Add(menuKey); }
                }

                foreach (RegistryKey menuKey in menuKeys)
                {
                    string[] valueNames = menuKey.GetValueNames();
                    foreach (string valueName in valueNames)
                    {
                        if (valueName.StartsWith(ACAD_MENU_GROUP_PREFIX))
                        {
                            string value = (string)menuKey.GetValue(valueName);
                            if (value.StartsWith(ACAD_MENU_NAME))
                            {
                                // Got us!
                                sValueToDel = valueName;
                                // Only the first matching value in each key is deleted; any
                                // further matches in that key stay.
                                break;
                            }
                        }
                    }

                    if (sValueToDel != null)
                    {
                        menuKey.DeleteValue(sValueToDel);
                        sValueToDel = null;
                    }

                    menuKey.Close();
                }
            }
            catch (System.Exception ex)
            {
                AdminManager.log.Err(ex);
            }
        }

    }
}
