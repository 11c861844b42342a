/*
 * Provides the shared base for application plugins that are listed in a CheckedListBox and
 * installed or removed per Revu year. Each instance tracks two selection flags: the state last
 * applied (m_bInitSelected) and the state wanted (m_bNewSelected). Update calls the subclass's
 * AddMenus or DeleteMenus when the two differ. Subclasses supply Init, AddMenus, DeleteMenus and
 * CheckInstallFlags. The base builds year-specific registry paths, reads plugin file versions, and
 * walks every hive under the Users root to open, create or delete subkeys through the IBBRegistry
 * wrapper obtained from BBRegistryFactory.
 */
using IBBRegistry = SelviDex.IBBRegistry; using IBBRegistryKey = SelviDex.IBBRegistryKey; using BBRegistryFactory = SelviDex.BBRegistryFactory; // the registry wrapper of 151 (SelviDex); Microsoft.Win32 (151), the core and the Brewery hold other IBBRegistry copies
using SelviDex;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace Mirilix.Admin.Library.Plugin
{
    public abstract class MirilixPlugin
    {
        /// <summary>
        /// Bit flags passed to CheckInstallFlags; a subclass tests its own bit with a bitwise AND
        /// against the caller's mask.
        /// </summary>
        public const int INSTALL_FLAG_OFFICE = 0x0001;
        public const int INSTALL_FLAG_AUTOCAD = 0x0002;
        public const int INSTALL_FLAG_AUTOCADLT = 0x0004;
        public const int INSTALL_FLAG_SOLIDWORKS = 0x0008;
        public const int INSTALL_FLAG_REVIT = 0x0010;
        public const int INSTALL_FLAG_IE = 0x0020;
        public const int INSTALL_FLAG_PROJECTWISE = 0x0040;
        public const int INSTALL_FLAG_OUTLOOK = 0x0080;
        public const int INSTALL_FLAG_NAVISWORKS = 0x0200;
        public const int INSTALL_FLAG_LABS_PLUGINS = 0x0400;
        /// <summary>
        /// 0x7FF sets bits 0 through 10, so ANDing it with any flag above gives a nonzero result
        /// and every such test passes.
        /// </summary>
        public const int INSTALL_FLAG_All = 0x7FF; // 1024 + 512 + 128 + 64 + 32 + 16 + 8 + 4 + 2 + 1

        /// <summary>
        /// The LM path is kept exactly as passed; InitCommon derives the CU path from it with any
        /// Wow6432Node segment removed.
        /// </summary>
        protected string m_sRegKeyPathLM;
        protected string m_sRegKeyPathCU;
        protected string m_sProductName;
        protected string m_sDescription;
        protected string m_sProductShortName;
        protected string m_sProductVersion;
        protected string m_sAppFolder;       // Plugin/Office
        protected string m_sYear; // Revu year ("2013", "2014", etc.)
        /// <summary>
        /// Wanted selection versus the selection last applied; a difference between them is a
        /// pending change, as tested by Update, GetProcessNames and StateChanged.
        /// </summary>
        protected bool m_bNewSelected;
        protected bool m_bInitSelected;
        protected bool m_bIsInitialized;
        protected bool m_bIsEnabled; // Set to true after the initial installation is discovered.
        protected bool m_bIsRemovingSideBySidePluginMenus;
        /// <summary>
        /// Subclass AddMenus checks this before doing any work; NavisworksLabsPlugin clears it
        /// after a run, so a repeat call does nothing until it is set again.
        /// </summary>
        protected bool m_bCanProcess;
        protected bool m_bCanProcessSideBySide; // To be TRUE, a plugin must NOT be Initialized (ie a newer version is installed). 
                                                // If also TRUE, we can install remaining older versions.
                                                // This is to support handling the plugins in side by side options.

        protected string m_sPushbuttonPDFKey;

        protected string PluginKeyPath;

        protected int m_index;     // The current position inside the checked list control
        protected List<string> m_oProcessList;     // List of processes that is running when the plugin is using it.

        internal IBBRegistry _registry;

        public abstract bool Init();
        public abstract bool AddMenus();
        public abstract bool DeleteMenus();
        public abstract bool CheckInstallFlags(int pInstFlags);

        /// <summary>
        /// InitCommon clears m_sYear, so the year has to be assigned after that call, as it is
        /// here.
        /// </summary>
        public MirilixPlugin(string pRegKeyPath, string pYear)
        {
            _registry = BBRegistryFactory.GetRegistry();

            InitCommon(pRegKeyPath);

            m_sYear = pYear;
        }

        /// <summary>
        /// Leaves m_sYear empty, which makes CheckYear match any year and CheckVersion accept only
        /// files whose major version is 15 or lower.
        /// </summary>
        public MirilixPlugin(string pRegKeyPath)
        {
            _registry = BBRegistryFactory.GetRegistry();

            InitCommon(pRegKeyPath);
        }

        private void InitCommon(string pRegKeyPath)
        {
            m_oProcessList = new List<string>();

            m_sRegKeyPathLM = "";
            m_sRegKeyPathCU = "";
            m_sProductName = "";
            m_sAppFolder = "";
            m_sYear = string.Empty;

            m_bInitSelected = false;
            m_bNewSelected = false;
            m_bIsInitialized = false;
            m_bIsEnabled = true;
            m_bIsRemovingSideBySidePluginMenus = false;
            m_bCanProcess = true;
            m_bCanProcessSideBySide = false;

            m_index = 0;
            m_sProductShortName = "";
            m_sProductVersion = "0";

            m_sRegKeyPathLM = pRegKeyPath;
            m_sRegKeyPathCU = pRegKeyPath;

            // Windows should always use a 32bit registry
            if (m_sRegKeyPathCU != null && m_sRegKeyPathCU.IndexOf("\\wow6432node", StringComparison.CurrentCultureIgnoreCase) > -1)
            {
                // ToLower runs first so the case-sensitive Replace finds the segment whatever its
                // original case, and the whole CU path ends up lowercase; for example
                // "SOFTWARE\\Wow6432Node\\X" becomes "software\\x".
                m_sRegKeyPathCU = m_sRegKeyPathCU.ToLower().Replace("\\wow6432node", "");
            }
                        
            m_sDescription = "";

            IsLabs = false;
        }

        public virtual bool IsLabs { get; set; }

        public virtual void UninstallMenus()
        {
        }

        public virtual bool CheckYear(string pYear)
        {
            // An empty year means the plugin is bound to no single Revu year, so any year passes;
            // otherwise the match is an exact, case-sensitive string comparison.
            if (string.IsNullOrEmpty(m_sYear))
                return true;
            else
            {
                return pYear == m_sYear;
            }
        }

        protected virtual void UpdatePushbuttonPDFKey()
        {
            int iYear = 0;
            // An unparsable year is logged and m_sPushbuttonPDFKey keeps its previous value.
            if (!int.TryParse(m_sYear, out iYear))
            {
                AdminManager.log.Err(new FormatException("Could not parse plugin year!"));
                return;
            }

            // Year 2018 gives "Software\\Mirilix Software\\2018\\Pushbutton PDF\\" plus the plugin
            // key, and any other year uses "\\Plugins\\" instead. With the base GetPluginKey the
            // path ends in a bare backslash.
            if (iYear == 2018)
            {
                m_sPushbuttonPDFKey = "Software\\Mirilix Software\\" + m_sYear + "\\Pushbutton PDF\\" + GetPluginKey();
            }
            else
            {
                m_sPushbuttonPDFKey = "Software\\Mirilix Software\\" + m_sYear + "\\Plugins\\" + GetPluginKey();
            }
        }

        protected virtual string GetPluginKey()
        {
            // The base returns an empty key name; subclasses override this to name their own
            // registry subkey.
            return string.Empty;
        }

        public virtual void EnableLatestRemainingVersion(string pLatestRemainingVersion)
        {
            // Does nothing when the year is unchanged. Otherwise it re-runs Init for the new year
            // and adds menus only if Init left the plugin initialized.
            if(this.m_sYear != pLatestRemainingVersion)
            {
                this.m_sYear = pLatestRemainingVersion;
                this.Init();

                if(this.m_bIsInitialized)
                {
                    // CanProcess is forced on for this one AddMenus call, so a plugin locked after
                    // an earlier add can still install the remaining version. The caller's setting
                    // is put back afterwards.
                    bool bOriginalCanProcess = m_bCanProcess;
                    m_bCanProcess = true;

                    AddMenus();

                    m_bCanProcess = bOriginalCanProcess;
                }
            }
        }

        public virtual void DisablePreviousVersion()
        {
            // Not supported on plugins that do not have side-by-side installations.
        }

        protected bool CheckVersion(string pPluginPath)
        {
            if (!File.Exists(pPluginPath))
                return false;

            bool result = false;

            FileVersionInfo info = FileVersionInfo.GetVersionInfo(pPluginPath);
            // The file's major version is read as the product year. With no year set, the file
            // must be 15 or lower. Otherwise two-digit majors are widened (17 becomes 2017 and is
            // compared with m_sYear "2017"), while a major of 2019 is compared unchanged.
            int fileYear = info.FileMajorPart;
            if (string.IsNullOrEmpty(m_sYear))
            {
                result = (fileYear <= 15);
            }
            else
            {
                if (fileYear < 20)
                    fileYear += 2000;
                result = (m_sYear == fileYear.ToString()); 
            }

            return result;
        }
        public bool Selected {
            get { return m_bNewSelected; }
            set { m_bNewSelected = value; }
        }

        public bool isInitSelected { get { return m_bInitSelected; } }

        public bool IsInitialized { get { return m_bIsInitialized; } protected set { m_bIsInitialized = value; } }

        public bool IsEnabled
        {
            get
            {
                return m_bIsEnabled;
            }
            set
            {
                m_bIsEnabled = value;
                if (!value)
                {
                    // Disabling also clears the wanted selection, so a disabled plugin is not left
                    // selected; enabling leaves the selection as it was.
                    m_bNewSelected = value;
                }
            }
        }

        public bool IsRemovingSideBySidePluginMenus
        {
            get
            {
                return m_bIsRemovingSideBySidePluginMenus;
            }
            set
            {
                m_bIsRemovingSideBySidePluginMenus = value;
            }
        }

        public bool CanProcess
        {
            get
            {
                return m_bCanProcess;
            }
            set
            {
                m_bCanProcess = value; 
            }
        }

        public bool CanProcessSideBySide { get { return m_bCanProcessSideBySide; } }

        public string ProductName 
        { 
            get { return m_sProductName; }
            set
            {
                m_sProductName = value;
            }
        }

        public string ProductShortName { get { return m_sProductShortName; } }

        public string ProductVersion { get { return m_sProductVersion; } }

        public string Description { get { return m_sDescription; } }

        public string DescriptionWithoutYear
        {
            get
            {
                string result = m_sDescription;
                // Strips the suffix that AppendYear adds; for example "Office - Revu 2017" becomes
                // "Office" when m_sYear is "2017".
                if (!string.IsNullOrEmpty(m_sYear))
                {
                    string sYearMark = " - Revu " + m_sYear;
                    result = m_sDescription.Replace(sYearMark, string.Empty);
                }
                return result;
            }
        }
        public virtual void AddTo(CheckedListBox pList)
        {
            // Only initialized plugins are added to the list, and m_index records their row so the
            // check state matches this plugin.
            if (pList != null && m_bIsInitialized)
            {
                m_index = pList.Items.Add(m_sProductName);
                pList.SetItemChecked(m_index, m_bNewSelected);
            }
        }

        /// <summary>
        /// The applied state is recorded only after AddMenus or DeleteMenus succeeds, so a failed
        /// attempt is retried on the next Update. Returns false when nothing changed.
        /// </summary>
        public virtual bool Update()
        {
            try
            {
                AdminManager.log.Begin("MirilixPlugin.Update");

                if (m_bInitSelected != m_bNewSelected)  // Update the plugin
                {
                    bool bResult = m_bNewSelected ? AddMenus() : DeleteMenus();
                    if (bResult)
                        m_bInitSelected = m_bNewSelected;
                    return bResult;
                }

                return false;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);

                return false;
            }
            finally
            {
                // End runs on every path, including the no-change return and the exception path,
                // so each Begin is matched.
                AdminManager.log.End(null);
            }
        }

        public List<string> GetProcessNames(bool pCheckUpdated)
        {
            try
            {
                // With pCheckUpdated set, the list is returned only while a selection change is
                // pending, and null otherwise. Without it the list is returned directly. Callers
                // receive the field's own list, so changing it changes this plugin's list.
                if (pCheckUpdated)
                {
                    if (m_bInitSelected != m_bNewSelected)  // Update the plugin
                    {
                        return m_oProcessList;
                    }
                }
                else
                {
                    return m_oProcessList;
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("MirilixPlugin.GetProcessNames", null, e);
            }

            return null;
        }

        /// <summary>
        /// Helper method for append file
        /// </summary>
        /// <param name="File1"></param>
        /// <param name="File2"></param>
        /// <returns></returns>
        public bool FileAppend(string File1, string File2)
        {
            try
            {
                AdminManager.log.Begin("MirilixPlugin.FileAppend");

                // AppendText creates File1 if it does not exist, and all of File2 is read into
                // memory and written at the end of File1. Any I/O error is logged and returns
                // false.
                using (StreamWriter w1 = File.AppendText(File1))
                using (StreamReader r2 = new StreamReader(File.OpenRead(File2)))
                {
                    w1.Write(r2.ReadToEnd());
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

            return true;
        }

        public string GetCurrentUserAppDataPath()
        {
            return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
        }

        /// <summary>
        /// Helper that iterates through all of the registry Users keys and attempts to open one
        /// each with the specified subpath string.
        /// </summary>
        /// <param name="pSubPath"></param>
        /// <returns>A set of open IBBRegistryKeys</returns>
        internal static List<IBBRegistryKey> OpenUserSubKey(string pSubPath, bool pWriteable = false)
        {
            // A null or empty path gives an empty list. Each user hive key is closed once its
            // child is opened, but the returned child keys stay open and the caller must close
            // them.
            List<IBBRegistryKey> ret = new List<IBBRegistryKey>();

            if (string.IsNullOrEmpty(pSubPath))
            {
                return ret;
            }

            IBBRegistryKey registryKey = null;
            // Being static, this gets its own registry wrapper from the factory instead of using
            // an instance's _registry.
            IBBRegistry registry = BBRegistryFactory.GetRegistry();

            string[] rgSubkeys = registry.Users.GetSubKeyNames();

            foreach (string subkey in rgSubkeys)
            {
                IBBRegistryKey key = registry.Users.OpenSubKey(subkey, pWriteable);

                if (key != null)
                {
                    registryKey = key.OpenSubKey(pSubPath, pWriteable);

                    if (registryKey != null)
                    {
                        ret.Add(registryKey);
                    }
                    key.Close();
                }
            }

            return ret;
        }

        protected List<IBBRegistryKey> CreateUserSubKey(string pSubKeyPath)
        {
            List<IBBRegistryKey> result = new List<IBBRegistryKey>();
            IBBRegistryKey newKey = null;

            string[] subkeys = this._registry.Users.GetSubKeyNames();
            foreach (string subkey in subkeys)
            {
                // Each hive is opened writable so the subkey can be created in it. The hive key is
                // then closed, while each created key is returned open for the caller to use and
                // close.
                IBBRegistryKey userKey = this._registry.Users.OpenSubKey(subkey, true);
                if (userKey != null)
                {
                    newKey = userKey.CreateSubKey(pSubKeyPath);
                    userKey.Close();

                    result.Add(newKey);
                }
            }
            return result;
        }

        protected void DeleteUserSubKey(string pSubKeyPath)
        {
            string[] subkeys = this._registry.Users.GetSubKeyNames();
            foreach (string subkey in subkeys)
            {
                IBBRegistryKey userKey = this._registry.Users.OpenSubKey(subkey, true);
                if (userKey != null)
                {
                    userKey.DeleteSubKey(pSubKeyPath, false);
                    userKey.Close();
                }
            }
        }

        protected void AppendYear(ref string pStr)
        {
            // Adds the " - Revu " plus year suffix that DescriptionWithoutYear later removes; with
            // no year the string is unchanged.
            if (!string.IsNullOrEmpty(m_sYear))
                pStr += " - Revu " + m_sYear;
        }

        protected void UpdateKeyPath(ref string pKeyPath)
        {
            // Only for 2018 is the Plugins segment renamed, so "...\\2018\\Plugins\\Office"
            // becomes "...\\2018\\Pushbutton PDF\\Office"; every other year keeps the path.
            if (Convert.ToInt32(m_sYear) == 2018)
            {
                pKeyPath = pKeyPath.Replace("\\Plugins", "\\Pushbutton PDF");
            }
        }

        public void MarkStateChanged()
        {
            // Accepts the wanted selection as applied without calling AddMenus or DeleteMenus, so
            // StateChanged and Update then see no pending change.
            m_bInitSelected = m_bNewSelected;
        }

        public bool StateChanged()
        {
            return m_bInitSelected != m_bNewSelected;
        }

        /// <summary>
        /// Helper function to lookup the Revu year for this plugin.
        /// </summary>
        public string PluginProductYear { get { return m_sYear; } }

        /// <summary>
        /// This method attempts to determine if the installed Revu supports this plugin. 
        /// We specify the oldest Revu version that supports the method needed by the plugin.
        /// </summary>
        /// <param name="revuSupportedVersion">The minimum version of Revu to determine if the plugin can run</param>
        /// <param name="revuYear">Get the version of Revu that we are querying</param>
        /// <returns>True if the plugin should be enabled for interaction</returns>
        public bool IsPluginSupported(string revuSupportedVersion, string revuYear)
        {
            bool result = false;
            try
            {
                string subKey;
                int revOrYear = 0;
                // An unparsable revuYear leaves 0, which gives the path "SOFTWARE\\Mirilix
                // Software\\0\\Plugins".
                int.TryParse(revuYear, out revOrYear);
                if (revOrYear == 2018)
                {
                    subKey = string.Format($"SOFTWARE\\Mirilix Software\\{revOrYear}\\Pushbutton PDF");
                }
                else
                {
                    subKey = string.Format($"SOFTWARE\\Mirilix Software\\{revOrYear}\\Plugins");
                }

                IBBRegistryKey viewerPluginKey = this._registry.LocalMachine.OpenSubKey(subKey);
                if (viewerPluginKey != null)
                {
                    try
                    {
                        string storedVersionPlugin = (string)viewerPluginKey.GetValue("VersionPlugin");
                        // Versions compare numerically part by part, so a stored "3.2.1" against a
                        // required "3.0" gives true. A missing or malformed value makes
                        // Version.Parse throw. The finally closes the key, then the outer catch
                        // logs the error and the result stays false.
                        result = (Version.Parse(storedVersionPlugin) >= Version.Parse(revuSupportedVersion));
                    }
                    finally
                    {
                        // always remember to close registrykey
                        viewerPluginKey.Close();
                    }
                }
            }
            catch (Exception e)
            {
                AdminManager.log.Err("ManagePlugins.IsPluginVersionInstalled", null, e);
            }

            return result;
        }
    }
}
