using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Mirilix.Core.Utilities;
using Mirilix.Core.SharedUtilities;

using Microsoft.Win32;
using System.Xml.Linq;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Utilities.Redline
{
    public static class PreferenceCan
    {

        /// <summary>
        /// The name of the preferences file.
        /// </summary>
        public const string PREFERENCE_LOCATION_SUFFIX = "UserPreferences.xml";

        /// <summary>
        /// The current path to current user preferences.
        /// </summary>
        public static string PREFERENCE_LOCATION;

        /// <summary>
        /// The name of the backup preferences file.
        /// </summary>
        private const string PREFERENCE_LOCATION_BACKUP_SUFFIX = "UserPreferences.backup";

        /// <summary>
        /// The path to backup preferences.
        /// </summary>
        public static string PREFERENCE_LOCATION_BACKUP;

        /// <summary>
        /// The name of the temp. preferences file.
        /// </summary>
        private const string PREFERENCE_LOCATION_TEMP_SUFFIX = "UserPreferences.tmp";

        /// <summary>
        /// The path to temp. preferences
        /// </summary>
        public static string PREFERENCE_LOCATION_TEMP;

        /// <summary>
        /// User profile path to preferences.
        /// </summary>        
        private static readonly string PREFERENCE_LOCATION_PATH_SUFFIX_REVU =
                "\\Mirilix Software\\Revu\\" + 19.ToString() + "\\";

        private static readonly string PREFERENCE_LOCATION_PATH_SUFFIX_REVU_FMT =
            "\\Mirilix Software\\Revu\\{0}\\";

        /// <summary>
        /// The path to the current user preferences folder.
        /// </summary>
        public static string s_sPREFERENCE_LOCATION_PATH;

        /// <summary>
        /// Set this attribute to know whether the static constructor of this object has been called.
        /// </summary>
        public static bool Initialized = false;

        /// <summary>
        /// Preference name for the version number.
        /// </summary>
        public const string PREFERENCE_VERSION = "Version";

        /// <summary>
        /// Valid version for this preferences file.
        /// </summary>
        public const double PREFERENCE_VERSION_VALUE = 3;

        /// <summary>
        /// Preference file header.
        /// </summary>
        public const string PREFERENCE_HEADER = "RevuUserPreferences";

        /// <summary>
        /// Preference file record node (may have multiple records).
        /// </summary>
        public const string PREFERENCE_RECORD = "Record";

        /// <summary>
        /// Preference file key node.
        /// </summary>
        public const string PREFERENCE_KEY = "Key";

        /// <summary>
        /// Registry path to common files.
        /// </summary>
        private const string COMMON_FILES_PATH_KEY = "Software\\Mirilix Software\\2019";

        /// <summary>
        /// Registry value for common files.
        /// </summary>
        private const string COMMON_FILES_VALUE_KEY = "CommonFilesFolder";

        /// <summary>
        /// The redline directory suffix to the Common Files directory. 
        /// This may be used for additional files which Redline requires access to.
        /// </summary>
        private const string COMMON_FILES_SUFFIX_REVU = "\\Mirilix Software\\Mirilix Revu\\{0}\\Revu";

        /// <summary>
        /// The product suffix to the registry value
        /// </summary>
        private const string SUFFIX_REVU = "Revu";

        /// <summary>
        /// Holds the location for the 'Common Files' folder.
        /// </summary>
        public static string COMMON_FILES_LOCATION;

        /// <summary>
        /// Holds the location for the 'ProgramData' folder.
        /// </summary>
        public static string PROGRAMDATA_FILES_LOCATION;

        public const string REVU_PREFERENCES_FILENAME = "RevuPreferences.xml";

        public const string REVU_PREFERENCES_FOLDER = "\\Mirilix Software\\Mirilix Revu\\{0}\\Revu";

        /// <summary>
        /// Preference dictionary header.
        /// </summary>
        public const string EXPORT_KEY_HEADER = "RevuPreferenceDictionary";

        /// <summary>
        /// Tag for the version number.
        /// </summary>
        public const string EXPORT_KEY_VERSION = "Version";

        /// <summary>
        /// Tag for if to import on top of existing settings.
        /// </summary>
        public const string EXPORT_KEY_MERGE = "Merge";

        /// <summary>
        /// Valid version for this profile.
        /// </summary>
        public const double EXPORT_VERSION = 1;

        #region keys

        /// <summary>
        /// Preferences dictionary key.
        /// WARNING: if you change this value, it will wipe out all users preferences by accident.
        /// </summary>
        private const string KEY_PREFERENCES_DICTIONARY = "PreferencesDictionary";

        public const string KEY_GENERAL = "General";

        /// <summary>
        /// Start time when the deployment was modified, to determine if local settings should be read again.
        /// </summary>
        public const string KEY_DEPLOY_TIMESTAMP = "DeployTimeStamp";

        /// <summary>
        /// User interface brightness.
        /// </summary>
        public const string KEY_UI_BRIGHTNESS = "UIBrightness";

        /// <summary>
        /// Default UI brightness.
        /// </summary>
        public const float DEFAULT_UI_BRIGHTNESS = 0;

        /// <summary>
        /// User interface classic mode.
        /// </summary>
        public const string KEY_UI_CLASSICMODE = "UIClassicMode";

        /// <summary>
        /// Default user interface classic mode.
        /// </summary>
        public const bool DEFAULT_UI_CLASSICMODE = false;

        /// <summary>
        /// User interface classic menu.
        /// </summary>
        public const string KEY_UI_CLASSICMENU = "UIClassicMenu";

        /// <summary>
        /// Default user interface classic menu.
        /// </summary>
        public const bool DEFAULT_UI_CLASSICMENU = false;

        /// <summary>
        /// User interface use large buttons (value is zero or 1).
        /// </summary>
        public const string KEY_UI_USE_LARGE_ICONS = "UIUseLargeICons";

        /// <summary>
        /// Default user interface use large buttons.
        /// </summary>
        public static readonly bool DEFAULT_UI_USE_LARGE_ICONS;


        public const string KEY_UI_USE_LARGE_CURSORS = "UIUseLargeCursors";

        public static readonly int DEFAULT_UI_USE_LARGE_CURSORS = 2;



        public const string KEY_SHOW_SPLASH_SCREEN = "ShowSplashScreen";

        public const bool DEFAULT_SHOW_SPLASH_SCREEN = true;

        public const string KEY_MULTI_REVU = "MultiRevu";

        public const bool DEFAULT_MULTI_REVU = true;
        #endregion

        #region data
        private static float s_fUIBrightness;
        private static bool s_bUIClassicMode;
        private static bool s_bUIClassicMenu;
        private static bool s_bUIUseLargeIcons;
        private static int s_iUIUseLargeCursors;

        private static bool s_bShowSplashScreen;
        private static bool s_bMultiRevu;
        #endregion

        public static string PREFERENCE_LOCATION_PATH
        {
            get
            {
                if (!Initialized) Initialize();
                return s_sPREFERENCE_LOCATION_PATH;
            }// get         
        }// PREFERENCE_LOCATION_PATH

        /// <summary>
        /// Static constructor to initialize preferences since this class has no instantiation.
        /// </summary>
        static PreferenceCan()
        {
            // Runs once, before first use of the class. Only the ProgramData location is set here;
            // every other path stays null until Initialize runs.
            PROGRAMDATA_FILES_LOCATION = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonApplicationData) + string.Format(REVU_PREFERENCES_FOLDER, "2019");
        }// static constructor

        public static string GetPreferenceCanLocation(string revuYear)
        {
            // Takes the last two characters of a four-digit year, e.g. "2019" gives "19" and the
            // folder "%AppData%\Mirilix Software\Revu\19\". Throws if revuYear is shorter than
            // two characters.
            string revuVersion = revuYear.Substring(2);
            string appData = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData);
            string folderName = string.Format(PREFERENCE_LOCATION_PATH_SUFFIX_REVU_FMT, revuVersion);
            return appData + folderName;
        }

        /// <summary>
        /// Initialize the preference locations and load the preferences.
        /// </summary>
        /// <returns>
        /// top/Preferences node.
        /// </returns>
        public static XElement Initialize()
        {
            // Set before anything else, so the PREFERENCE_LOCATION_PATH getter does not call
            // Initialize again while this method is still running.
            Initialized = true;

            // Setup preferences values
            string sAppData = Environment.GetFolderPath(
                Environment.SpecialFolder.ApplicationData);
            s_sPREFERENCE_LOCATION_PATH = sAppData +
                PREFERENCE_LOCATION_PATH_SUFFIX_REVU;
            string sCommonFiles = Environment.GetFolderPath(
                Environment.SpecialFolder.CommonProgramFiles);
            COMMON_FILES_LOCATION = null;
            RegistryKey oKey = null;
            try
            {
                // The install folder is read from the machine-wide registry key. A missing key, a
                // missing or empty value, or any registry error leaves COMMON_FILES_LOCATION null,
                // and the fallback below applies.
                oKey = Registry.LocalMachine.OpenSubKey(COMMON_FILES_PATH_KEY);
                if (oKey != null)
                {
                    string sValue = oKey.GetValue(COMMON_FILES_VALUE_KEY) as string;
                    if (!string.IsNullOrEmpty(sValue))
                    {
                        // The registry value is the shared install folder; "Revu" is appended,
                        // e.g. "D:\Shared" gives "D:\Shared\Revu".
                        COMMON_FILES_LOCATION = Path.Combine(sValue, SUFFIX_REVU);
                    }// if
                    oKey.Close();
                }// if
            }
            catch { }



            if (string.IsNullOrEmpty(COMMON_FILES_LOCATION))
            {
                // Fallback when the registry gives nothing: "Common Files\Mirilix
                // Software\Mirilix Revu\2019\Revu".
                COMMON_FILES_LOCATION = sCommonFiles + 
                    string.Format(REVU_PREFERENCES_FOLDER, "2019");
            }// if

            // Look for preferences directory
            // If no preferences found, migrate preferences from a previous version.
            if (!Directory.Exists(s_sPREFERENCE_LOCATION_PATH))
            {
                string sRedlinePath = "\\Mirilix Software\\Revu\\";
                bool bMigrated = false;

                // Previous versions, newest first
                for (int i = 19; i > 10;)
                {
                    // Decrementing before use means the folders checked are 18 down to 10, newest
                    // first. The current version (19) is never a source.
                    i--;
                    string sPreRevuPath = sAppData + sRedlinePath +
                        i.ToString() + "\\";
                    if (Directory.Exists(sPreRevuPath))
                    {
                        try
                        {
                            // Only copy preferences folder
                            CopyFolder(sPreRevuPath, s_sPREFERENCE_LOCATION_PATH, false);
                        }
                        catch { }
                        // Counted as migrated even if the copy threw, so a failed copy from a
                        // newer folder never falls through to an older one or to Redline.
                        bMigrated = true;
                        break;
                    }//
                }// for
                // Migrate Redline
                if (!bMigrated)
                {
                    // The Redline layout lives under LocalApplicationData, not roaming
                    // ApplicationData. It is tried only when no Revu folder from 10 to 18 exists.
                    string sPreRedlinePath = Environment.GetFolderPath(
                        Environment.SpecialFolder.LocalApplicationData) +
                        "\\Mirilix Software\\Redline\\";
                    if (Directory.Exists(sPreRedlinePath))
                    {
                        try
                        {
                            // Old file layout, deep migration
                            CopyFolder(sPreRedlinePath,
                                s_sPREFERENCE_LOCATION_PATH, true);
                        }
                        catch { }
                    }// if
                }// if
            }// if

            // These three paths are built only after migration, so they point into the current
            // folder whether or not anything was copied.
            PREFERENCE_LOCATION = s_sPREFERENCE_LOCATION_PATH +
                PREFERENCE_LOCATION_SUFFIX;
            PREFERENCE_LOCATION_BACKUP = s_sPREFERENCE_LOCATION_PATH +
                PREFERENCE_LOCATION_BACKUP_SUFFIX;
            PREFERENCE_LOCATION_TEMP = s_sPREFERENCE_LOCATION_PATH +
                PREFERENCE_LOCATION_TEMP_SUFFIX;

            // Load UI settings
            s_fUIBrightness = DEFAULT_UI_BRIGHTNESS;
            s_bUIClassicMode = DEFAULT_UI_CLASSICMODE;
            s_bUIClassicMenu = DEFAULT_UI_CLASSICMENU;
            s_bUIUseLargeIcons = DEFAULT_UI_USE_LARGE_ICONS;
            s_iUIUseLargeCursors = DEFAULT_UI_USE_LARGE_CURSORS;
            s_bShowSplashScreen = DEFAULT_SHOW_SPLASH_SCREEN;
            s_bMultiRevu = DEFAULT_MULTI_REVU;
          

            return Load();
        }// static Initialize

        /// <summary>
        /// Maps a path that points at an older Revu (10–18) or Redline preferences folder onto the
        /// current one. Null, empty and unmatched paths come back unchanged, as does any path when
        /// an exception occurs. It reads the field directly, so Initialize must already have run
        /// for a match to return a real path.
        /// </summary>
        public static string MigratePath(string pSource)
        {
            try
            {
                if (string.IsNullOrEmpty(pSource))
                {
                    return pSource;
                }
                if (Win32Util.ComparePaths(pSource, s_sPREFERENCE_LOCATION_PATH))
                {
                    return pSource;
                }

                // Previous versions, newest first
                for (int i = 19; i > 10;)
                {
                    i--;
                    string pMigrationFile = Environment.GetFolderPath(
                        Environment.SpecialFolder.ApplicationData) +
                        "\\Mirilix Software\\" + SUFFIX_REVU +
                        "\\" + i.ToString() + "\\";
                    if (Win32Util.ComparePaths(pSource, pMigrationFile))
                    {
                        return s_sPREFERENCE_LOCATION_PATH;
                    }// if
                }// for

                // Redline
                string sPreRedline = Environment.GetFolderPath(
                    Environment.SpecialFolder.LocalApplicationData) +
                    "\\Mirilix Software\\Redline\\";
                if (Win32Util.ComparePaths(pSource, sPreRedline))
                {
                    return s_sPREFERENCE_LOCATION_PATH;
                }// if
                return pSource;
            }
            catch { return pSource; }
        }

        /// <summary>
        /// Copy folder from pSource to pTarget optionally migrating xml settings.
        /// </summary>
        /// <param name="pSource"></param>
        /// <param name="pTarget"></param>
        /// <param name="pDeepMigration"></param>
        private static void CopyFolder(string pSource, string pTarget, bool pDeepMigration)
        {
            CopyFolder(new DirectoryInfo(pSource), new DirectoryInfo(pTarget), pDeepMigration);
        }// CopyFolder

        /// <summary>
        /// Copy folder from pSource to pTarget optionally migrating xml settings.
        /// </summary>
        /// <param name="pSource"></param>
        /// <param name="pTarget"></param>
        /// <param name="pDeepMigration"></param>
        private static void CopyFolder(DirectoryInfo pSource, DirectoryInfo pTarget, bool pDeepMigration)
        {
            // The target folder is created even when the source has no files, so the preferences
            // folder exists after any migration attempt.
            if (!Directory.Exists(pTarget.FullName))
            {
                Directory.CreateDirectory(pTarget.FullName);
            }// if

            {
                var pFiles = pSource.GetFiles();
                if (pFiles != null)
                {
                    foreach (var pFile in pFiles)
                    {
                        // Profile (.bpx) files are copied only when they hold a Record whose Key
                        // is "HeaderFooter". A file that fails to load or lacks the Key attribute
                        // is skipped silently.
                        bool bXml = Path.GetExtension(pFile.Name).ToLower() == ".bpx";
                        bool bCopy = true;
                        if (bXml)
                        {
                            bCopy = false;
                            try
                            {
                                XmlDocument pDoc =
                                    new XmlDocument();
                                pDoc.Load(pFile.FullName);
                                var pProfileNode = pDoc.SelectSingleNode("RevuProfile");
                                if (pProfileNode != null)
                                {
                                    var pRecords = pProfileNode.SelectNodes(PREFERENCE_RECORD);
                                    if (pRecords != null)
                                    {
                                        foreach (XmlNode pRecord in pRecords)
                                        {
                                            if (pRecord.Attributes.GetNamedItem(PREFERENCE_KEY).Value == "HeaderFooter")
                                            {
                                                bCopy = true;
                                                break;
                                            }// if
                                        }// foreach
                                    }// if
                                }// if
                            }
                            catch { }
                        }
                        else
                        {
                            // Here bXml marks the files that get deep migration: the user
                            // preferences file and digitalids.xml (matched case-insensitively).
                            // The name of the variable is historic to this code and not about the
                            // extension.
                            var name = Path.GetFileName(pFile.Name).ToLower();
                            if (name == PreferenceCan.PREFERENCE_LOCATION_SUFFIX.ToLower() ||
                                name == "digitalids.xml")
                            {
                                bXml = true;
                            }// if
                        }// if

                        if (bCopy)
                        {
                            string sDest = Path.Combine(
                                pTarget.FullName, pFile.Name);
                            // Overwrites an existing file of the same name in the target.
                            pFile.CopyTo(sDest, true);
                            if ((pDeepMigration) && (bXml))
                            {
                                // Deep migration runs on the copy at sDest. The source folder is
                                // passed along so that paths pointing into it can be rewritten.
                                DeepMigration(pSource, sDest);
                            }// if       
                        }// if
                    }// foreach
                }// if
            }

            {
                var pDirs = pSource.GetDirectories();
                if (pDirs != null)
                {
                    foreach (var pDir in pDirs)
                    {
                        // CreateSubdirectory also succeeds when the folder already exists, so
                        // copying into a partly filled target works.
                        DirectoryInfo pNext = pTarget.CreateSubdirectory(pDir.Name);
                        CopyFolder(pDir, pNext, pDeepMigration);
                    }// foreach
                }// if
            }
        }// static CopyFolder

        /// <summary>
        /// Migrate certain Revu settings between node versions.
        /// </summary>
        /// <param name="pMigrationFromFolder"></param>
        /// <param name="pProfilePath"></param>
        private static void DeepMigration(DirectoryInfo pMigrationFromFolder, string pProfilePath)
        {
            try
            {
                // Migrate toolbars
                string pProfileFile = null;
                // All six legacy profile names take their new toolbars from the same Revu.bpx in
                // the Common Files location. Any other file gets no toolbar migration and only has
                // its paths rewritten.
                switch (Path.GetFileName(pProfilePath).ToLower())
                {
                    case "standard.bpx":
                        pProfileFile = "Revu.bpx";
                        break;
                    case "cad.bpx":
                        pProfileFile = "Revu.bpx";
                        break;
                    case "tablet.bpx":
                        pProfileFile = "Revu.bpx";
                        break;
                    case "viewer.bpx":
                        pProfileFile = "Revu.bpx";
                        break;
                    case "estimation.bpx":
                        pProfileFile = "Revu.bpx";
                        break;
                    case "office.bpx":
                        pProfileFile = "Revu.bpx";
                        break;
                    default:
                        break;
                }// switch
                XmlNode pRedlineNode = null;
                if (!string.IsNullOrEmpty(pProfileFile))
                {
                    pProfileFile = Path.Combine(COMMON_FILES_LOCATION, pProfileFile);
                    if (File.Exists(pProfileFile))
                    {
                        XmlDocument pUpgradeProfile = new XmlDocument();
                        pUpgradeProfile.Load(pProfileFile);
                        pRedlineNode = FindRedlineNode(pUpgradeProfile);
                    }// if
                }// if

                XmlDocument pMigrationDoc = new XmlDocument();
                pMigrationDoc.Load(pProfilePath);
                bool bModified = false;
                XmlNode pMigrateRedline = FindRedlineNode(pMigrationDoc);
                if ((pRedlineNode != null) && (pMigrateRedline != null))
                {
                    bModified = true;

                    // Remove old toolstrips
                    XmlNodeList pRedlineToolstrips = pMigrateRedline.SelectNodes("ToolStrip");
                    // The live XmlNodeList is first copied into a list, because removing children
                    // while enumerating it would change the list during iteration.
                    List<XmlNode> pToolstrips = new List<XmlNode>(pRedlineToolstrips.Count);
                    foreach (XmlNode pToolstrip in pRedlineToolstrips)
                    {
                        pToolstrips.Add(pToolstrip);
                    }
                    foreach (XmlNode pToolstrip in pToolstrips)
                    {
                        XmlNode pToolstripName = pToolstrip.SelectSingleNode("Name");
                        // Only toolstrips whose Name begins with "toolStrip" are removed.
                        // Toolstrips with other names stay and sit alongside the new ones.
                        if ((pToolstripName != null) && (pToolstripName.FirstChild.Value.StartsWith("toolStrip")))
                        {
                            pMigrateRedline.RemoveChild(pToolstrip);
                        }// if
                    }// foreach

                    // Add new toolstrips
                    foreach (XmlNode pToolstrip in pRedlineNode.SelectNodes("ToolStrip"))
                    {
                        // A fresh node is created in the target document and its inner XML copied
                        // across. A node owned by the upgrade profile cannot be appended to
                        // another XmlDocument directly.
                        XmlNode pMigrationToolstrip = pMigrationDoc.CreateNode(
                            pToolstrip.NodeType, pToolstrip.Name, pToolstrip.NamespaceURI);
                        pMigrationToolstrip.InnerXml = pToolstrip.InnerXml;

                        pMigrateRedline.AppendChild(pMigrationToolstrip);
                    }// foreach

                    // Update version number
                    XmlNode pVersion = pRedlineNode.SelectSingleNode("Version");
                    XmlNode pMigrateVersion = pMigrateRedline.SelectSingleNode("Version");
                    if (pVersion != null)
                    {
                        if (pMigrateVersion != null)
                        {
                            // The existing version text is overwritten with the upgrade profile's
                            // version. It is appended only when the record has no Version at all.
                            pMigrateVersion.FirstChild.Value = pVersion.FirstChild.Value;
                        }// if
                        else
                        {
                            XmlNode pMigrationValue = pMigrationDoc.CreateNode(
                                pVersion.NodeType, pVersion.Name, pVersion.NamespaceURI);
                            pMigrationValue.InnerXml = pVersion.InnerXml;

                            pMigrateRedline.AppendChild(pMigrationValue);
                        }// if
                    }// if 
                }// if

                // Migrate absolute folder paths (we probably won't find a lot here)
                foreach (XmlNode pNode in pMigrationDoc.ChildNodes)
                {
                    if (ProcessDeepMigratePath(pMigrationFromFolder, pNode))
                    {
                        bModified = true;
                    }// if
                }// if

                if (bModified)
                {
                    // Saved only if toolbars were merged or a path was rewritten, so untouched
                    // files keep their copied bytes.
                    pMigrationDoc.Save(pProfilePath);
                }// if
            }
            catch { }
        }// DeepMigration

        /// <summary>
        /// Make paths that point into the migration folder relative.
        /// </summary>
        /// <param name="pMigrationFromFolder"></param>
        /// <param name="pNode"></param>
        /// <returns>True if modified anything.</returns>
        private static bool ProcessDeepMigratePath(DirectoryInfo pMigrationFromFolder, XmlNode pNode)
        {
            // Walks the whole subtree. Path, DigitalIDsPath and TrustedIdentitiesPath values whose
            // folder equals the migration source become bare file names. For example,
            // "C:\Users\x\AppData\Local\Mirilix Software\Redline\ids.xml" becomes "ids.xml".
            // Paths in other folders are left alone.
            if (pNode == null) { return false; }
            bool bModified = false;

            XmlNode pPath = pNode.SelectSingleNode("Path");
            if ((pPath != null) && (pPath.FirstChild != null))
            {
                string sPath = pPath.FirstChild.Value;
                if (Win32Util.ComparePaths(Path.GetDirectoryName(sPath), pMigrationFromFolder.FullName))
                {
                    sPath = Path.GetFileName(sPath);
                    pPath.FirstChild.Value = sPath;
                    bModified = true;
                }
            }//

            XmlNode pIDsPath = pNode.SelectSingleNode("DigitalIDsPath");
            if ((pIDsPath != null) && (pIDsPath.FirstChild != null))
            {
                string sPath = pIDsPath.FirstChild.Value;
                if (Win32Util.ComparePaths(Path.GetDirectoryName(sPath), pMigrationFromFolder.FullName))
                {
                    sPath = Path.GetFileName(sPath);
                    pIDsPath.FirstChild.Value = sPath;
                    bModified = true;
                }
            }//

            XmlNode pTrustedIdentitiesPath = pNode.SelectSingleNode("TrustedIdentitiesPath");
            if ((pTrustedIdentitiesPath != null) && (pTrustedIdentitiesPath.FirstChild != null))
            {
                string sPath = pTrustedIdentitiesPath.FirstChild.Value;
                if (Win32Util.ComparePaths(Path.GetDirectoryName(sPath), pMigrationFromFolder.FullName))
                {
                    sPath = Path.GetFileName(sPath);
                    pTrustedIdentitiesPath.FirstChild.Value = sPath;
                    bModified = true;
                }
            }//

            foreach (XmlNode pChild in pNode.ChildNodes)
            {
                // Recursion continues even after a match, so nested records are rewritten as well.
                if (ProcessDeepMigratePath(pMigrationFromFolder, pChild))
                {
                    bModified = true;
                }// if
            }// foreach

            return bModified;
        }// static ProcessDeepMigratePath

        /// <summary>
        /// Returns the first Record under RevuProfile whose Key is "Redline", or null if the root
        /// or the record is missing.
        /// </summary>
        private static XmlNode FindRedlineNode(XmlDocument pDocument)
        {
            XmlNode pProfileNode = pDocument.SelectSingleNode("RevuProfile");
            if (pProfileNode != null)
            {
                foreach (XmlNode pRecord in pProfileNode.SelectNodes(PREFERENCE_RECORD))
                {
                    XmlNode pKey = pRecord.Attributes.GetNamedItem(PREFERENCE_KEY);
                    if ((pKey != null) && (pKey.FirstChild.Value == "Redline"))
                    {
                        return pRecord;
                    }// if
                }// foreach
            }// if
            return null;
        }// FindRedlineNode

        /// <summary>
        /// Empty function to force type constructor.
        /// <seealso cref="PreferenceCan.Initialize"/>
        /// </summary>
        public static void Touch() { }// Touch

        #region Properties

        /// <summary>
        /// Current brightness factor for UI.
        /// </summary>
        public static float UIBrightness
        {
            set { s_fUIBrightness = value; }
            get { return s_fUIBrightness; }
        }// UIBrightness

        /// <summary>
        /// Whether current UI is using large icons.
        /// </summary>
        public static bool UIUseLargeIcons
        {
            set { s_bUIUseLargeIcons = value; }
            get { return s_bUIUseLargeIcons; }
        }// UIUseLargeIcons

        /// <summary>
        /// Whether current UI is using large cursors.
        /// </summary>
        public static int UIUseLargeCursors
        {
            set { s_iUIUseLargeCursors = value; }
            get { return s_iUIUseLargeCursors; }
        }

        public static bool ShowSplashScreen
        {
            set { s_bShowSplashScreen = value; }
            get { return s_bShowSplashScreen; }
        }

        public static bool MultiRevu
        {
            set { s_bMultiRevu = value; }
            get { return s_bMultiRevu; }
        }


        #endregion // Properties

        #region Load

        /// <summary>
        /// Load the preferences from disk.
        /// </summary>
        /// <returns>
        /// Preferences dictionary node, otherwise null.
        /// </returns>
        private static XElement Load()
        {
            try
            {
                var localDeploy = Path.Combine(
                Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + string.Format(REVU_PREFERENCES_FOLDER, "2019"),
                REVU_PREFERENCES_FILENAME);
                // With no user preferences file, only the deployment file is applied and the
                // result is null. Callers must treat null as "no stored dictionary", not as a
                // failure.
                if (!File.Exists(PREFERENCE_LOCATION))
                {
                    LoadDeployment(localDeploy);
                    return null;
                }

                XElement pRoot = XDocument.Load(PREFERENCE_LOCATION).Element(PREFERENCE_HEADER);
                if (pRoot == null) { return null; }

                // Files newer than version 3 are ignored entirely and return null, so settings
                // stay at their defaults. A missing Version attribute throws and is swallowed by
                // the catch below.
                double dVersion = double.Parse(
                    pRoot.Attribute(PREFERENCE_VERSION).Value, NumberUtil.NFI);
                if (dVersion <= PREFERENCE_VERSION_VALUE)
                {
                    var pRecords = pRoot.Elements(PREFERENCE_RECORD);
                    if (pRecords == null) { return null; }
                    foreach (var pRecord in pRecords)
                    {
                        // Only the first record keyed PreferencesDictionary is used. Changing that
                        // key makes existing user files look empty.
                        if (pRecord.Attribute(PREFERENCE_KEY).Value == KEY_PREFERENCES_DICTIONARY)
                        {
                            // Load General node
                            var pGeneral = pRecord.Element(KEY_GENERAL);
                            LoadGeneralNode(pGeneral);

                            // Download the deployment preferences (overriding local)
                            if (File.Exists(localDeploy))
                            {
                                // A missing or unparsable timestamp counts as DateTime.MinValue,
                                // so the deployment file is always applied in that case.
                                var datTimestamp = DateTime.MinValue;
                                pGeneral = pRecord.Element(KEY_DEPLOY_TIMESTAMP);
                                long lTimestamp;
                                if ((pGeneral != null) && (long.TryParse(pGeneral.Value, out lTimestamp)))
                                {
                                    datTimestamp = new DateTime(lTimestamp);
                                }// if
                                // The deployment overrides local values only when its write time
                                // (local time, compared by ticks) is later than the stored
                                // DeployTimeStamp. Nothing in this method stores a new timestamp.
                                if (File.GetLastWriteTime(localDeploy) > datTimestamp)
                                {
                                    LoadDeployment(localDeploy);
                                }// if
                            }// if

                            return pRecord;
                        }// if
                    }// foreach
                }// if
            }
            catch { }// try

            return null;
        }// static Load

        /// <summary>
        /// Load the deployment preferences.
        /// </summary>
        private static void LoadDeployment(string pDeployFile)
        {
            if (File.Exists(pDeployFile))
            {
                var root = XDocument.Load(pDeployFile).Element(EXPORT_KEY_HEADER);
                if (root != null)
                {
                    // Deployment files above version 1 are ignored. A missing Version attribute
                    // throws to the caller; within Load that lands in Load's catch.
                    double dVersion = double.Parse(
                        root.Attribute(EXPORT_KEY_VERSION).Value, NumberUtil.NFI);
                    if (dVersion <= EXPORT_VERSION)
                    {
                        LoadGeneralNode(root.Element(KEY_GENERAL));
                    }// if
                }// if
            }// if
        }// static LoadDeployment

        /// <summary>
        /// Load the general node into settings.
        /// </summary>
        private static void LoadGeneralNode(XElement pXel)
        {
            if (pXel != null)
            {
                XElement pValue = pXel.Element(KEY_UI_BRIGHTNESS);
                if (pValue != null)
                {
                    // Parsed with NumberUtil.NFI, not the current culture, so a value such as
                    // "0.5" reads the same on every machine.
                    s_fUIBrightness = float.Parse(
                        pValue.Value, NumberUtil.NFI);
                }// if

                pValue = pXel.Element(KEY_UI_CLASSICMODE);
                if (pValue != null)
                {
                    s_bUIClassicMode = bool.Parse(pValue.Value);
                }// if

                pValue = pXel.Element(KEY_UI_CLASSICMENU);
                if (pValue != null)
                {
                    s_bUIClassicMenu = bool.Parse(pValue.Value);
                }// if

                pValue = pXel.Element(KEY_UI_USE_LARGE_ICONS);
                if (pValue != null)
                {
                    s_bUIUseLargeIcons = bool.Parse(pValue.Value);
                }// if



                pValue = pXel.Element(KEY_UI_USE_LARGE_CURSORS);
                if (pValue != null)
                {
                    s_iUIUseLargeCursors = int.Parse(pValue.Value);
                }// if
            }// if
        }// static LoadGeneralNode
        #endregion // Load

    }//Redline.PreferenceCan class
}//Mirilix.Windows.Utilities.Redline
