/*
 * Base class for LT releases, driving the host's menu registration through the registry and its
 * support folders. The menu counts as selected when a Group value whose data starts with MIRILIX
 * sits under the default profile's Menus key. RegMenuSelected, AddRegMenu and DeleteRegMenu read,
 * append and remove that value, in the current user's hive or, under SYSTEM, in every user hive
 * via OpenUserSubKey. AddMenus copies legacy menu and bitmap files into the install folder and
 * registers a Group value. DoAddMenus instead copies a localized ribbon partial file into the
 * roamable Support folder and merges it through ProcessCUI. The roamable folder is not set here,
 * so derived classes must fill it first.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Plugin.Localization;
using SelviDex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Admin.Library.Plugin
{
    #region CONSTANTS
    public class AutoCADLtPlugin : AutoCADPlugin
    {
        #region CONSTANTS
        /// <summary>
        /// Points at the default unnamed profile; a renamed or localized profile is found through
        /// the first-profile lookup in GetIntlMenuProfileKeyName.
        /// </summary>
        protected const string MENU_PROFILE_PATH = "\\Profiles\\<<Unnamed Profile>>\\Menus";
        private const string MENU_APPLICATION_PROFILE_PATH = "\\Profiles\\<<Unnamed Profile>>\\Application Menu";
        protected const string PROFILES = "\\Profiles";
        /// <summary>
        /// The main customization file, and the name of the backup copy that DoAddMenus writes
        /// before merging.
        /// </summary>
        protected const string ACAD_MENU_CUI = "acadlt.cuix";
        protected const string ACAD_MENU_CUI_BB_BACKUP = "acadlt.bb.bakcuix";
        /// <summary>
        /// Legacy menu files that AddMenus installs into the install folder's Support; the .mnr and
        /// .mnc names are only ever deleted.
        /// </summary>
        protected const string BB_LT_MENU_MNS = "PbPDFLt.mns";
        protected const string BB_LT_MENU_MNU = "PbPDFLt.mnu";
        protected const string BB_LT_MENU_MNC = "PbPDFLt.mnc";
        protected const string BB_LT_MENU_MNR = "PbPDFLt.mnr";
        protected const string ACAD_MENU_MNS = "aclt.mns";
        protected const string ACAD_MENU_MNU = "aclt.mnu";
        protected const string ACAD_MENU_MNR = "aclt.mnr";
        protected const string ACAD_MENU_MNC = "aclt.mnc";
        /// <summary>
        /// Ribbon partial file copied by DoAddMenus into the roamable Support folder and removed by
        /// DoUninstallMenus from every user folder; the ribbon .mns to .mnc names are only deleted.
        /// </summary>
        protected const string BB_LT_RIBBON_MENU_CUI  = "pbpdflt.ribbon.cui";
        protected const string BB_LT_RIBBON_MENU_CUIX = "pbpdflt.ribbon.cuix";
        protected const string BB_LT_RIBBON_MENU_MNS = "PbPDFLt.ribbon.mns";
        protected const string BB_LT_RIBBON_MENU_MNU = "PbPDFLt.ribbon.mnu";
        protected const string BB_LT_RIBBON_MENU_MNR = "PbPDFLt.ribbon.mnr";
        protected const string BB_LT_RIBBON_MENU_MNC = "PbPDFLt.ribbon.mnc";
        private const string ACAD_LT_PROCESS_NAME = "aclt";
        /// <summary>
        /// AddRegMenu writes values named Group1, Group2 and so on, and strips this five-letter
        /// prefix with Substring(5) to get the number.
        /// </summary>
        private const string ACAD_MENU_GROUP_PREFIX = "Group";
        private const string ACAD_MENU_NAME = "MIRILIX";
        #endregion

        #region Members -----------------------------------------------
        /// <summary>
        /// Roamable root folder, filled by derived classes; code here appends "Support\\" with no
        /// separator, so the value is expected to end in a backslash.
        /// </summary>
        protected string m_sAcadCurrUserPath;
        #endregion

        #region Constructors ------------------------------------------

        public AutoCADLtPlugin(string pAutoCADKeyPath)
            : base(pAutoCADKeyPath, "AutoCAD LT")
        {
            // Replaces any inherited process names with the single LT process name.
            m_oProcessList.Clear();
            m_oProcessList.Add(ACAD_LT_PROCESS_NAME);
            // m_sYear comes from the brand, not from the registry key path.
            m_sYear = UtilitiesFactory.Worker.GetBrand().ProductYear;
        }

        #endregion
        #region Public methods: Implement virtual ---------------------

        public override bool Init()
        {
            IBBRegistryKey regKeyAcadApp = null;
            try
            {
                AdminManager.log.Begin("AutoCADLtPlugin.Init");

                regKeyAcadApp = _registry.LocalMachine.OpenSubKey(m_sRegKeyPathLM);

                if (regKeyAcadApp != null)
                {
                    m_sAppFolder = (string)regKeyAcadApp.GetValue("Location");
                    // An empty location or "$empty$" counts as not installed, and Init then
                    // returns false.
                    if (m_sAppFolder.Length > 0 && m_sAppFolder != "$empty$")
                    {
                        m_sProductName = (string)regKeyAcadApp.GetValue("ProductName");
                        SetShortNameVersion(defaultShortName);
                        AppendYear(ref m_sProductName);
                        m_sDescription = m_sProductName;
                        regKeyAcadApp.Close();

                        // Selection here comes from the registry Group entry, not from files.
                        m_bInitSelected = RegMenuSelected();
                        m_bNewSelected = m_bInitSelected;

                        m_bIsInitialized = true;
                    }

                    regKeyAcadApp.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                if (regKeyAcadApp != null)
                    regKeyAcadApp.Close();
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        // Mask to determine valid product selections
        protected const int INSTAPP_ACADLT = 0x0004;

        /// <summary>
        /// Tests a single bit: flags 0x0006 give 0x0004 and true, while flags 0x0003 give 0 and
        /// false.
        /// </summary>
        public override bool CheckInstallFlags(int pInstFlags)
        {
            return (pInstFlags & INSTAPP_ACADLT) > 0;
        }

        /// <summary>
        /// Returns null when no profile exists under Profiles; the caller owns the returned key and
        /// must close it.
        /// </summary>
        private IBBRegistryKey GetIntlMenuProfileKey(string menuKeyName)
        {
            IBBRegistryKey regKeyProfileApp = null;
            string menuProfilesKey = GetIntlMenuProfileKeyName(_registry.CurrentUser, menuKeyName);
            if (!String.IsNullOrEmpty(menuProfilesKey))
            {
                regKeyProfileApp = _registry.CurrentUser.OpenSubKey(menuProfilesKey);
            }

            return regKeyProfileApp;
        }

        /// <summary>
        /// Builds a path relative to pRegistryKey from the first subkey GetSubKeyNames lists under
        /// Profiles. A profile P gives m_sRegKeyPathCU\Profiles\P plus menuKeyName. Returns empty
        /// when Profiles is absent or has no subkeys.
        /// </summary>
        private string GetIntlMenuProfileKeyName(IBBRegistryKey pRegistryKey, string menuKeyName)
        {
            string menuProfilesKey = String.Empty;
            var regKeyProfileApp = pRegistryKey.OpenSubKey(m_sRegKeyPathCU + PROFILES);
            if (regKeyProfileApp == null)
                return String.Empty;

            String[] menuProfiles = regKeyProfileApp.GetSubKeyNames();
            regKeyProfileApp.Close();
            if (menuProfiles.Count() > 0)
            {
                //Use the first profile
                menuProfilesKey = m_sRegKeyPathCU + PROFILES + "\\" + menuProfiles[0] + menuKeyName;
            }
            return menuProfilesKey;
        }

        /// <summary>
        /// Walks every SID key under the users root and returns the first profile path found, or
        /// empty when no hive has one. The path is relative to a user hive, which is why DoAddMenus
        /// hands it to OpenUserSubKey.
        /// </summary>
        private string GetSystemIntlMenuProfileKeyName(string pMenuKeyName)
        {
            string intMenuProfilesKey = String.Empty;
            var userSIDs = _registry.Users.GetSubKeyNames();
            foreach (var key in userSIDs)
            {
                var regKey = _registry.Users.OpenSubKey(key, false);
                if (regKey != null)
                {
                    intMenuProfilesKey = GetIntlMenuProfileKeyName(regKey, pMenuKeyName);
                    regKey.Close();
                }
                if (!String.IsNullOrEmpty(intMenuProfilesKey))
                {
                    break;
                }
            }
            return intMenuProfilesKey;
        }

        protected bool DoAddMenus(string pLogLocation)
        {
            try
            {
                AdminManager.log.Begin(pLogLocation);

                List<IBBRegistryKey> pfKeys = new List<IBBRegistryKey>();

                // Lookups are tried in turn until one yields a key: default profile Menus, first
                // profile Menus, default profile Application Menu, then first profile Application
                // Menu.
                if (EnvironmentUtil.IsUserSYSTEM)
                {
                    pfKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, false);

                    if (pfKeys.Count == 0)
                    {
                        //If menu profile is localized, we have to find it first in general languages keys, than in user keys because we do not know what is a user id
                        pfKeys = OpenUserSubKey(GetSystemIntlMenuProfileKeyName("\\Menus"), false);
                    }

                    if (pfKeys.Count == 0)
                    {
                        pfKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_APPLICATION_PROFILE_PATH, false);
                    }

                    if (pfKeys.Count == 0)
                    {
                        //If application menu profile is localized, we have to find it first in general languages keys, than in user keys because we do not know what is a user id
                        pfKeys = OpenUserSubKey(GetSystemIntlMenuProfileKeyName("\\Application Menu"), false);
                    }
                }
                else
                {
                    IBBRegistryKey regKeyProfleApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);

                    if (regKeyProfleApp == null)
                    {
                        //If menu profile is localized, we have to find it first in general languages keys, than in user keys because we do not know what is a user id
                        regKeyProfleApp = GetIntlMenuProfileKey("\\Menus");
                    }

                    if (regKeyProfleApp == null)
                    {
                        regKeyProfleApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_APPLICATION_PROFILE_PATH);
                    }

                    if (regKeyProfleApp == null)
                    {
                        //If application menu profile is localized, we have to find it first in general languages keys, than in user keys because we do not know what is a user id
                        regKeyProfleApp = GetIntlMenuProfileKey("\\Application Menu");
                    }

                    if (regKeyProfleApp != null)
                    {
                        pfKeys.Add(regKeyProfleApp);
                    }
                }

                // Each profile key is closed at once, since it only shows that a profile exists.
                // The work runs for the first key whose application key opens, and true is
                // returned; with no profile key or no application key the method returns false.
                foreach (IBBRegistryKey pfKey in pfKeys)
                {
                    pfKey.Close();

                    IBBRegistryKey regKeyAcadApp = RegKeyAcadApp();
                    if (regKeyAcadApp != null)
                    {
                        string sMenusSrcFolder = GetInstallFolder();                            // Common folder for plugin

                        // Empty for English or unknown languages, which makes the localized source
                        // the Menus folder itself, with a doubled separator.
                        string lang = GetLanguageFolder();

                        string sMenusSrcFolderLocalized = sMenusSrcFolder + "\\Menus\\";

                        sMenusSrcFolderLocalized += lang + @"\";

                        string sAcadSupportFolder = m_sAcadCurrUserPath + "Support\\";

                        regKeyAcadApp.Close();

                        // Puts the localized partial file into the roamable Support folder before
                        // the merge below needs it.
                        global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenusSrcFolderLocalized +
                                                    BB_LT_RIBBON_MENU_CUIX,
                                                    sAcadSupportFolder +
                                                    BB_LT_RIBBON_MENU_CUIX,
                                                    true);

                        try
                        {
                            // The list of menus was supposed to go away in AutoCAD R.16 but was retained: on install menu it's also
                            // added to list of menus but copying of bitmap icon files is currently by-passed (BB files left in \support folder).
                            // Just delete them if found.
                            File.Delete(sAcadSupportFolder + BB_LT_RIBBON_MENU_MNR);
                            File.Delete(sAcadSupportFolder + BB_LT_RIBBON_MENU_MNC);
                        }
                        catch
                        {
                            // Ignore, file won't be there if there are currently no toolbars installed
                        }

                        string partialPDFCuiFile = sAcadSupportFolder + BB_LT_RIBBON_MENU_CUIX;
                        string acadMenuFile = sAcadSupportFolder + ACAD_MENU_CUI;

                        // Backs up the main customization file, overwriting any earlier backup,
                        // before ProcessCUI changes it; a missing main file throws here and the
                        // method returns false.
                        File.Copy(acadMenuFile, sAcadSupportFolder + ACAD_MENU_CUI_BB_BACKUP, true);

                        ProcessCUI(acadMenuFile, partialPDFCuiFile, true);

                        // Closes the keys after the used one, because the early return leaves them
                        // unvisited by the loop.
                        for (int i = pfKeys.IndexOf(pfKey) + 1; i < pfKeys.Count; i++)
                            pfKeys[i].Close();

                        return true;
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End();
            }

            return false;
        }

        /// <summary>
        /// Legacy path that checks only the default profile's Menus key, with no localized
        /// fallback. Files go to the install folder's Support, not the roamable one, and the result
        /// is whatever RegMenuSelected reports afterwards.
        /// </summary>
        public override bool AddMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCADLtPlugin.AddMenus");

                List<IBBRegistryKey> pfKeys = new List<IBBRegistryKey>();

                if (EnvironmentUtil.IsUserSYSTEM)
                {
                    pfKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, false);
                }
                else
                {
                    IBBRegistryKey regKeyProfleApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);

                    if (regKeyProfleApp != null)
                    {
                        pfKeys.Add(regKeyProfleApp);
                    }
                }

                foreach (IBBRegistryKey pfKey in pfKeys)
                {
                    pfKey.Close();

                    string sLocMsgFolder = Path.Combine(Win32Util.ProgramDataProductFolder, @"Pushbutton PDF\AutoCAD");
                    string sMenuSrcFolder = sLocMsgFolder + "\\Menus\\";
                    string sMenuDestFolder = m_sAppFolder + "\\Support\\";

                    global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenuSrcFolder + BB_PDF_SM_BMP, sMenuDestFolder + BB_PDF_SM_BMP, true);
                    global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenuSrcFolder + BB_PDF_LG_BMP, sMenuDestFolder + BB_PDF_LG_BMP, true);
                    global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenuSrcFolder + BB_SET_SM_BMP, sMenuDestFolder + BB_SET_SM_BMP, true);
                    global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenuSrcFolder + BB_SET_LG_BMP, sMenuDestFolder + BB_SET_LG_BMP, true);
                    global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenuSrcFolder + BB_LT_MENU_MNS, sMenuDestFolder + BB_LT_MENU_MNS, true);
                    global::Mirilix.Plugin.Localization.Utilities.CopyLocalizedFile(sMenuSrcFolder + BB_LT_MENU_MNU, sMenuDestFolder + BB_LT_MENU_MNU, true);

                    // AddRegMenu reopens the profile keys writable on its own, since pfKey is
                    // already closed.
                    AddRegMenu(sMenuDestFolder);
                    for (int i = pfKeys.IndexOf(pfKey) + 1; i < pfKeys.Count; i++)
                        pfKeys[i].Close();
                    return RegMenuSelected();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End();
            }

            return false;
        }

        /// <summary>
        /// Removes the legacy files from the install Support folder, then the Group value. A
        /// failure in the first six deletes skips DeleteRegMenu and returns false.
        /// </summary>
        public override bool DeleteMenus()
        {
            try
            {
                AdminManager.log.Begin("AutoCADLtPlugin.DeleteMenus");

                string sAcadSupportFolder = m_sAppFolder + "\\Support\\";

                File.Delete(sAcadSupportFolder + BB_PDF_SM_BMP);
                File.Delete(sAcadSupportFolder + BB_PDF_LG_BMP);
                File.Delete(sAcadSupportFolder + BB_SET_SM_BMP);
                File.Delete(sAcadSupportFolder + BB_SET_LG_BMP);
                File.Delete(sAcadSupportFolder + BB_LT_MENU_MNS);
                File.Delete(sAcadSupportFolder + BB_LT_MENU_MNU);

                try
                {
                    File.Delete(sAcadSupportFolder + BB_LT_MENU_MNR);
                    File.Delete(sAcadSupportFolder + BB_LT_MENU_MNC);
                }
                catch (Exception)
                {
                    // Ignore, file won't be there if there are currently no toolbars installed
                }

                DeleteRegMenu();
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }

            return true;
        }

        public void DoUninstallMenus(string acadCurrUserPath)
        {
            try
            {
                //We have to delete all ribbontabs for all available user folders. 
                //Get users root folder
                string userFolder = System.Environment.GetEnvironmentVariable("USERPROFILE");

                //Get user part of the ribbontab folder
                string sPartUserFolder = acadCurrUserPath.Replace(userFolder, String.Empty);

                //Get set of user folders
                var userFolders = new DirectoryInfo(System.Environment.GetEnvironmentVariable("USERPROFILE")).Parent.GetDirectories();
                // String.Replace is case-sensitive, so a path differing from USERPROFILE only in
                // case stays whole and matches no profile folder; a null path makes Replace throw,
                // and the error is logged.
                foreach (var folder in userFolders)
                {
                    string ribbonTabFolder = folder.FullName + sPartUserFolder + ACAD_DEST_FOLDER_MENUS;
                    // Only existing folders are touched, so profiles without the host folder are
                    // skipped.
                    if (System.IO.Directory.Exists(ribbonTabFolder))
                    {
                        System.IO.File.Delete(System.IO.Path.Combine(ribbonTabFolder, BB_LT_RIBBON_MENU_CUIX));
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End();
            }
        }
        #endregion --------------------------------------------------------

        #region Member methods ------------------------------------

        /// <summary>
        /// Returns true on the first Group value starting with MIRILIX in any opened profile key,
        /// closing that key and every later one; it returns false when nothing matches or on an
        /// error.
        /// </summary>
        protected bool RegMenuSelected()
        {
            try
            {
                List<IBBRegistryKey> pfKeys = new List<IBBRegistryKey>();

                if (EnvironmentUtil.IsUserSYSTEM)
                {
                    pfKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, false);
                }
                else
                {
                    IBBRegistryKey regKeyProfleApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH);

                    if (regKeyProfleApp != null)
                    {
                        pfKeys.Add(regKeyProfleApp);
                    }
                }

                foreach (IBBRegistryKey pfKey in pfKeys)
                {
                    // Iterate through the list of menu values and check for Mirilix
                    string[] menu = pfKey.GetValueNames();
                    foreach (string entry in menu)
                    {
                        // Only values named Group* are checked, and their data must start with
                        // MIRILIX. A Group value that is not a string makes the cast or
                        // StartsWith throw. That is logged, and the method returns false.
                        if (entry.StartsWith(ACAD_MENU_GROUP_PREFIX))
                        {
                            string data = (string)pfKey.GetValue(entry);
                            if (data.StartsWith(ACAD_MENU_NAME))
                            {
                                pfKey.Close();
                                for (int i = pfKeys.IndexOf(pfKey) + 1; i < pfKeys.Count; i++)
                                    pfKeys[i].Close();
                                return true;
                            }
                        }
                    }
                    pfKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            return false;
        }

        protected void AddRegMenu(string pMenuDestFolder)
        {
            List<IBBRegistryKey> pfKeys = new List<IBBRegistryKey>();
            try
            {
                // Starts at 1 and is not reset between hives, so under SYSTEM each hive gets at
                // least the number the previous one used. Group1 and Group3 give Group4, and a
                // next hive holding only Group1 also gets Group4.
                int nIndex = 1;

                if (EnvironmentUtil.IsUserSYSTEM)
                {
                    pfKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);
                }
                else
                {
                    IBBRegistryKey regKeyProfleApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);

                    if (regKeyProfleApp != null)
                    {
                        pfKeys.Add(regKeyProfleApp);
                    }
                }

                foreach (IBBRegistryKey pfKey in pfKeys)
                {
                    string[] menu = pfKey.GetValueNames();
                    foreach (string entry in menu)
                    {
                        if (entry.StartsWith(ACAD_MENU_GROUP_PREFIX))
                        {
                            // A Group name whose remainder is not an integer makes int.Parse
                            // throw; the catch then logs, and no value is written to this hive or
                            // later ones.
                            int nNum = int.Parse(entry.Substring(5).Trim());
                            if (nNum >= nIndex)
                            {
                                nIndex = nNum + 1;
                            }
                        }
                    }

                    // For example, the data becomes "MIRILIX <folder>\Support\PbPDFLt". No
                    // existing MIRILIX entry is removed first, so repeated installs add
                    // duplicates.
                    pfKey.SetValue(ACAD_MENU_GROUP_PREFIX + nIndex.ToString(), ACAD_MENU_NAME + " " + pMenuDestFolder + Path.GetFileNameWithoutExtension(BB_LT_MENU_MNS));

                    pfKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
                foreach (IBBRegistryKey pfKey in pfKeys)
                    pfKey.Close();
            }
        }

        /// <summary>
        /// Removes at most one matching Group value per hive: the first one GetValueNames lists.
        /// </summary>
        protected void DeleteRegMenu()
        {
            try
            {
                List<IBBRegistryKey> pfKeys = new List<IBBRegistryKey>();
                string entryToDelete = null;

                if (EnvironmentUtil.IsUserSYSTEM)
                {
                    pfKeys = OpenUserSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);
                }
                else
                {
                    IBBRegistryKey regKeyProfleApp = _registry.CurrentUser.OpenSubKey(m_sRegKeyPathCU + MENU_PROFILE_PATH, true);

                    if (regKeyProfleApp != null)
                    {
                        pfKeys.Add(regKeyProfleApp);
                    }
                }

                foreach (IBBRegistryKey pfKey in pfKeys)
                {
                    string[] menu = pfKey.GetValueNames();
                    foreach (string entry in menu)
                    {
                        if (entry.StartsWith(ACAD_MENU_GROUP_PREFIX))
                        {
                            string data = (string)pfKey.GetValue(entry);
                            if (data.StartsWith(ACAD_MENU_NAME))
                            {
                                entryToDelete = entry;
                                break;
                            }
                        }
                    }
                    // The variable is reset after each delete, so a match in an earlier hive is
                    // not deleted again from later hives.
                    if (entryToDelete != null)
                    {
                        pfKey.DeleteValue(entryToDelete);
                        entryToDelete = null;
                    }
                    pfKey.Close();
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
        }

        /// <summary>
        /// Maps the last segment of the roamable folder to a two-letter culture folder; DEU gives
        /// de, while ENU and any unlisted name give empty.
        /// </summary>
        private string GetLanguageFolder()
        {
            // Possible paths to handle
            //         C:\Users\user\appdata\Roaming\Autodesk\AutoCAD LT 2014\R19.1\ENU
            //         C:\Users\user\appdata\Roaming\Autodesk\AutoCAD LT 2014\R19.1\DEU
            
            DirectoryInfo dir = new DirectoryInfo(m_sAcadCurrUserPath);
            string res = dir.Name;

            switch (res.ToLower())
            {
                case "deu" :
                    res = "de"; // German
                    break;
                case "esp":
                    res = "es"; // Spanish
                    break;
                case "fra":
                    res = "fr"; // French
                    break;
                case "ita":
                    res = "it"; // Italian
                    break;
                case "jpn":
                    res = "ja"; // Japanese
                    break;
                case "kor":
                    res = "ko"; // Korean
                    break;
                default:
                    res = string.Empty;
                    break;
            }

            return res;
        }
        #endregion

    }
    #endregion
}
