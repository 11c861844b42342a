/*
 * Holds the application's display options (brightness, classic mode and menu, icon size, tablet
 * overrides, splash screen and multi-instance flag) in static fields and works out the per-user
 * and shared folders the settings files live in. Initialize builds the folder paths from special
 * folders and an installation directory read from the registry. When the per-user settings folder
 * does not exist yet, it copies in an older folder. It then resets every option and calls _Load,
 * which reads UserPreferences.xml and overlays a deployment file through _CheckDeployPref when
 * that file is newer. CopyAll and SetPaths carry out the copy: they keep only XML files that hold
 * a UISettings record and shorten absolute file paths inside them to bare file names. All state is
 * static and shared, and the path fields stay null until Initialize has run.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Mirilix.Core.Utilities;
using System.IO;
using Mirilix.Utilities;
using System.Security.Permissions;
using Microsoft.Win32;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Utilities.Redline
{
    #region PrefernceCan
    /// <summary>
    /// Purely static, with no instance state. The properties read and write static fields that
    /// Initialize resets and the loaders overwrite. No method here writes the option values back to
    /// disk.
    /// </summary>
    public static class PreferenceCan
    {
        #region Constants
        public const string PREFERENCE_LOCATION_SUFFIX = @"UserPreferences.xml";
        public const string PREFERENCE_VERSION = @"Version";
        /// <summary>
        /// _Load reads a user file only when its header Version attribute parses to a number at or
        /// below this value. For example, 2.0 and 1.5 are read, but 2.1 is ignored and _Load
        /// returns null with the defaults left in place.
        /// </summary>
        public const double PREFERENCE_VERSION_VALUE = 2.0;
        public const string PREFERENCE_HEADER = @"RevuUserPreferences";
        public const string PREFERENCE_RECORD = @"Record";
        public const string PREFERENCE_KEY = @"Key";

        public const string REVU_PREFERENCES_FILENAME = @"RevuPreferences.xml";

        public const string REVU_PREFERENCES_FOLDER = @"\Mirilix Software\Mirilix Revu\Revu";

        public const string EXPORT_KEY_HEADER = @"RevuPreferenceDictionary";
		public const string EXPORT_KEY_VERSION = @"Version";
		public const string EXPORT_KEY_MERGE = @"Merge";
		public const double EXPORT_VERSION = 1.0;

        /// <summary>
        /// These KEY_ values match the element names _CheckDeployPref looks up. That method uses
        /// its own string literals, though, so changing a value here does not change what gets
        /// read.
        /// </summary>
        public const string KEY_GENERAL = @"General";
        public const string KEY_DEPLOY_TIMESTAMP = @"DeployTimeStamp";
        public const string KEY_UI_BRIGHTNESS = @"UIBrightness";
        public const float DEFAULT_UI_BRIGHTNESS = 0.0f;
        public const string KEY_UI_CLASSICMODE = @"UIClassicMode";
        public const bool DEFAULT_UI_CLASSICMODE = false;
        public const string KEY_UI_CLASSICMENU = @"UIClassicMenu";
        public const bool DEFAULT_UI_CLASSICMENU = false;
        /// <summary>
        /// The spelling with a capital C is the element name itself, and XML lookups are case
        /// sensitive, so files must spell it the same way.
        /// </summary>
        public const string KEY_UI_USE_LARGE_ICONS = @"UIUseLargeICons";
        public const string KEY_UI_FORCE_LARGE_ICONS_TABLET = @"UIForceLargeIconsTablet";
        public const string KEY_UI_FORCE_FULLSCREEN_TABLET = @"UIForceFullScreenTablet";
        public const string KEY_SHOW_SPLASH_SCREEN = @"ShowSplashScreen";
        public const bool DEFAULT_SHOW_SPLASH_SCREEN = true;
        public const string KEY_MULTI_REVU = @"MultiRevu";
        public const bool DEFAULT_MULTI_REVU = true;
        #endregion

        #region Properties and fields

        /// <summary>
        /// The three file paths are null until Initialize sets them, all in the settings folder. Of
        /// the three, only PREFERENCE_LOCATION is read in this class.
        /// </summary>
        public static string PREFERENCE_LOCATION;
        public static string PREFERENCE_LOCATION_BACKUP;
        public static string PREFERENCE_LOCATION_TEMP;
        /// <summary>
        /// Built once in the static constructor with a separator at both ends. Appending it to the
        /// ApplicationData folder therefore yields a folder path ending in a separator, and
        /// Initialize appends file names directly to that path.
        /// </summary>
        private static readonly string s_sPREFERENCE_LOCATION_SUFFIX;

        /// <summary>
        /// A public field that skips the lazy initialization of the property below, so reading it
        /// before Initialize gives null. MigratePath reads this field, not the property.
        /// </summary>
        public static string s_sPREFERENCE_LOCATION_PATH;
        public static string PREFERENCE_LOCATION_PATH
        {
            get
            {
                // Lazily runs Initialize with the non-reader layout and discards the node it
                // returns. As a side effect, the first read also resets every option and reloads
                // it from disk.
                if (!Initialized) Initialize(false);
                return s_sPREFERENCE_LOCATION_PATH;
            }
        }

        /// <summary>
        /// Initialize sets this to true before doing any work, so the lazy property never re-enters
        /// Initialize. Because the field is public, setting it back to false makes the next
        /// property read run Initialize again.
        /// </summary>
        public static bool Initialized = false;
        /// <summary>
        /// Both stay null until Initialize assigns them. Initialize assigns COMMON_FILES_LOCATION
        /// before the migration copy, so SetPaths can read it during that copy.
        /// </summary>
        public static string COMMON_FILES_LOCATION = null;
        public static string PROGRAMDATA_FILES_LOCATION = null;

        /// <summary>
        /// Device-dependent defaults, fixed once by the static constructor and copied into the
        /// option fields by every Initialize call.
        /// </summary>
        public static readonly bool DEFAULT_UI_USE_LARGE_ICONS;
        public static readonly bool DEFAULT_UI_FORCE_LARGE_ICONS_TABLET;
        public static readonly bool DEFAULT_UI_FORCE_FULLSCREEN_TABLET;

        #endregion

        #region constructor

        /// <summary>
        /// Runs once, before the first use of the class. The tablet and large-icon defaults become
        /// true only on an NT platform at OS version 6.2 or later whose digitizer reports
        /// integrated touch; on every other path they end up false.
        /// </summary>
        static PreferenceCan()
        {
            // Yields a suffix ending in \15\, so the settings folder is the same whichever layout
            // pReader selects.
            s_sPREFERENCE_LOCATION_SUFFIX = @"\Mirilix Software\Mirilix Revu\" + 15.ToString() + "\\";

            Initialized = false;

            DEFAULT_UI_FORCE_LARGE_ICONS_TABLET = true;
            DEFAULT_UI_FORCE_FULLSCREEN_TABLET = true;

            // Version comparison is component-wise: for example, 6.1 fails, while 6.2 and 10.0
            // pass.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT && Environment.OSVersion.Version >= new Version(6, 2))
            {
                // GetSystemMetrics returns a bit mask. The test below needs the integrated-touch
                // bit set and ignores any other bits.
                User32.Digitizer oDigitizer = (User32.Digitizer)User32.GetSystemMetrics(User32.SystemMetrics.SM_DIGITIZER);
                if ((oDigitizer & User32.Digitizer.NID_INTEGRATED_TOUCH) == User32.Digitizer.NID_INTEGRATED_TOUCH)
                {
                    DEFAULT_UI_FORCE_LARGE_ICONS_TABLET = true;
                    DEFAULT_UI_FORCE_FULLSCREEN_TABLET = true;
                    DEFAULT_UI_USE_LARGE_ICONS = true;
                    // Returning here skips the false assignments below, which are the result for
                    // every non-touch or older system.
                    return;
                }
            }

            DEFAULT_UI_FORCE_LARGE_ICONS_TABLET = false;
            DEFAULT_UI_FORCE_FULLSCREEN_TABLET = false;
            DEFAULT_UI_USE_LARGE_ICONS = false;
        }

        #endregion

        #region Fields

        /// <summary>
        /// These properties simply wrap their fields. A value set through them lasts only until the
        /// next Initialize, which resets it.
        /// </summary>
        private static float s_fUIBrightness = 0.0f;
        public static float UIBrightness
        {
            get { return s_fUIBrightness; }
            set { s_fUIBrightness = value; }
        }

        private static bool s_bUIClassicMode = false;
        public static bool UIClassicMode
        {
            get { return s_bUIClassicMode; }
            set { s_bUIClassicMode = value; }
        }

        private static bool s_bUIClassicMenu = false;
        public static bool UIClassicMenu
        {
            get { return s_bUIClassicMenu; }
            set { s_bUIClassicMenu = value; }
        }

        /// <summary>
        /// Has no initializer, so it reads false until Initialize copies the device default in. The
        /// same holds for the other tablet fields below.
        /// </summary>
        private static bool s_bUIUseLargeIcons;
        public static bool UIUseLargeIcons
        {
            get { return s_bUIUseLargeIcons; }
            set { s_bUIUseLargeIcons = value; }
        }

        private static bool s_bUIForceLargeIconTablet;
        public static bool UIForceLargeIconTablet
        {
            get { return s_bUIForceLargeIconTablet; }
            set { s_bUIForceLargeIconTablet = value; }
        }

        private static bool s_bUIForceFullScreenTablet;
        public static bool UIForceFullScreenTablet
        {
            get { return s_bUIForceFullScreenTablet; }
            set { s_bUIForceFullScreenTablet = value; }
        }

        private static bool s_bShowSplashScreen;
        public static bool ShowSplashScreen
        {
            get { return s_bShowSplashScreen; }
            set { s_bShowSplashScreen = value; }
        }

        private static bool s_bMultiRevu;
		public static bool MultiRevu
		{
			get { return s_bMultiRevu; }
			set { s_bMultiRevu = value; }
		}
        #endregion

        #region Loading and Saving preferences

        /// <summary>
        /// Resets all display options to their defaults and then reloads them. It must run before
        /// PREFERENCE_LOCATION and the COMMON_FILES_LOCATION fields are used, because they are only
        /// assigned here. pReader selects the alternate folder layout, "15" instead of "revu15",
        /// for every folder but the settings folder, which is ...\Mirilix Revu\15\ either way.
        /// </summary>
        public static XmlNode Initialize(bool pReader )
        {
            // Set before any work is done, so the class counts as initialized even if a later step
            // fails.
            Initialized = true;

            string sAPPDATA = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            // Unlike the folders below, this path does not depend on pReader.
            s_sPREFERENCE_LOCATION_PATH = sAPPDATA + s_sPREFERENCE_LOCATION_SUFFIX;

            // Despite the variable name, this is the Common Program Files folder. It is used only
            // as the fallback when the registry gives no installation directory.
            string sCOMMONAPPDATA = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
            // Cleared so that a repeated call cannot keep a registry result from an earlier call.
            COMMON_FILES_LOCATION = null;
            RegistryKey rk = null;
            try
            {
                // OpenSubKey returns null when the key is missing. Any exception, for example from
                // access rights, is swallowed, which leaves COMMON_FILES_LOCATION null and
                // triggers the fallback.
                rk = Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Mirilix Software\MultiConfigurationInstaller\Installation\15");
                if (rk != null)
                {
                    string sInstDir = rk.GetValue("InstallationDir") as string;
                    if (!string.IsNullOrEmpty(sInstDir))
                    {
                        // For example, an InstallationDir of D:\Apps\X gives D:\Apps\X plus the
                        // install subfolder, or with pReader D:\Apps\X\.., which Path.Combine
                        // leaves unresolved and so names the parent folder.
                        COMMON_FILES_LOCATION = Path.Combine(sInstDir, pReader ? @".." : @"revu15");
                    }
                    rk.Close();
                }
            }
            catch
            {
            }

            // Reached when the key is missing, the value is empty or not a string, or the registry
            // read threw.
            if (string.IsNullOrEmpty(COMMON_FILES_LOCATION))
            {
                COMMON_FILES_LOCATION = sCOMMONAPPDATA + (pReader ? @"\Mirilix Software\Mirilix Revu\15" : @"\Mirilix Software\Mirilix Revu\revu15");
            }

            string sPROGRAMDATA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            // Only the pReader form ends in a separator, so code that appends a file name to this
            // path should use Path.Combine.
            PROGRAMDATA_FILES_LOCATION = sPROGRAMDATA + (pReader ? @"\Mirilix Software\Mirilix Revu\15\" : @"\Mirilix Software\Mirilix Revu\revu15");

            // Migration happens only while the settings folder is missing. Once it exists, older
            // folders are never consulted again.
            if (!Directory.Exists(s_sPREFERENCE_LOCATION_PATH))
            {
                string sFACTORSUFFIX;
                if (pReader)
                {
                    sFACTORSUFFIX = @"\Mirilix Software\Mirilix Revu\15\";
                }
                else
                {
                    sFACTORSUFFIX = @"\Mirilix Software\Mirilix Revu\revu15\";
                }
                bool bCopied = false;
                // Counts down, so only the highest-numbered older folder that exists is copied.
                // For example, if folders 12 and 11 both exist, only 12 is used.
                for (int i = 14; i >= 10; i--)
                {
                    // The older folders sit under the layout subfolder chosen by pReader, for
                    // example ...\<layout>\12\. The current settings folder does not use that
                    // subfolder.
                    string sFolder = sAPPDATA + sFACTORSUFFIX + i.ToString() + "\\";
                    if (Directory.Exists(sFolder))
                    {
                        try
                        {
                            // With fixPath false, files are copied as they are, with no path
                            // values rewritten.
                            CopyAll(sFolder, s_sPREFERENCE_LOCATION_PATH,false);
                        }
                        catch
                        {
                        }
                        // bCopied becomes true even when the copy threw partway, so the
                        // local-folder fallback is skipped whenever any numbered folder existed.
                        bCopied = true;
                        break;
                    }
                }
                // The variable is named roaming but holds LocalApplicationData. This copy passes
                // fixPath true, so paths inside copied files that pointed into the old folder are
                // shortened to bare file names.
                if (!pReader && !bCopied)
                {
                    string sRoaming = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    string sOldSettingFolder = sRoaming + @"\Mirilix Software\Mirilix Revu\revu15\";
                    if (Directory.Exists(sOldSettingFolder))
                    {
                        try
                        {
                            CopyAll(sOldSettingFolder, s_sPREFERENCE_LOCATION_PATH, true);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            // File names are appended directly, relying on the separator at the end of the suffix.
            PREFERENCE_LOCATION = s_sPREFERENCE_LOCATION_PATH + @"UserPreferences.xml";
            PREFERENCE_LOCATION_BACKUP = s_sPREFERENCE_LOCATION_PATH + @"UserPreferences_backup.xml";
            PREFERENCE_LOCATION_TEMP = s_sPREFERENCE_LOCATION_PATH + @"UserPreferences_new.xml";


            // Hard-coded values and device defaults are applied first. _Load then overwrites only
            // the options that a file actually contains.
            s_fUIBrightness = 0f;
            s_bUIClassicMode = false;
            s_bUIClassicMenu = false;
            s_bUIUseLargeIcons = DEFAULT_UI_USE_LARGE_ICONS;
            s_bUIForceLargeIconTablet = DEFAULT_UI_FORCE_LARGE_ICONS_TABLET;
            s_bUIForceFullScreenTablet = DEFAULT_UI_FORCE_FULLSCREEN_TABLET;
            s_bShowSplashScreen = true;
            s_bMultiRevu = true;

            // Returns the user's preferences container record. It returns null when the file is
            // missing, unreadable or too new, or when it lacks that record.
            return _Load();
        }


        /// <summary>
        /// Maps a preference folder of an earlier version to s_sPREFERENCE_LOCATION_PATH.
        /// If s_sPREFERENCE_LOCATION_PATH is equal to pSource, or no earlier folder matches, pSource is returned.
        /// </summary>
        public static string MigratePath(string pSource, bool pReader)
        {
            try
            {
                // Null or empty input is returned unchanged, before any folder is computed.
                if (string.IsNullOrEmpty(pSource)) return pSource;
                // Reads the field directly, so it does not trigger Initialize and relies on
                // Initialize having run.
                if (Win32Util.ComparePaths(pSource,s_sPREFERENCE_LOCATION_PATH))
                {
                    return pSource;
                }
                // Unlike Initialize, every numbered folder from 14 to 10 is checked, not only the
                // newest one that exists. A path naming any of them is mapped to the current
                // folder.
                for (int i = 14; i >= 10; i--)
                {
                    string sFACTORSUFFIX = pReader ? @"\Mirilix Software\Mirilix Revu\15\" : @"\Mirilix Software\Mirilix Revu\revu15\";
                    string sAPPDATA = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
                    // The search folder is built the same way as the one Initialize copies from.
                    string sFolder = sAPPDATA + sFACTORSUFFIX + i.ToString() + "\\";
                    if (Win32Util.ComparePaths(pSource, sFolder))
                    {
                        return s_sPREFERENCE_LOCATION_PATH;
                    }
                }
                // This local-folder check runs for both layouts, while Initialize copies from the
                // local folder only when pReader is false.
                string sRoaming = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                string sOldSettingFolder = sRoaming + @"\Mirilix Software\Mirilix Revu\revu15\";
                if (Win32Util.ComparePaths(pSource, sOldSettingFolder))
                {
                    return s_sPREFERENCE_LOCATION_PATH;
                }
                return pSource;
            }
            catch { return pSource; }
        }

        private static void CopyAll(string SourcePath, string DestinationPath, bool fixPath)
        {
            // Wraps the paths as DirectoryInfo objects and starts the recursive copy.
            CopyAll(new DirectoryInfo(SourcePath), new DirectoryInfo(DestinationPath), fixPath);
        }
        /// <summary>
        /// Recursively mirrors source into target, creating each folder and overwriting existing
        /// files. Non-XML files are always copied. XML files are copied only when their header
        /// Record holds a child Record whose Key is UISettings. Every subfolder is created and
        /// walked, even when it ends up empty.
        /// </summary>
        private static void CopyAll(DirectoryInfo source, DirectoryInfo target, bool fixPath)
        {
            if (!Directory.Exists(target.FullName))
            {
                Directory.CreateDirectory(target.FullName);
            }

            // Copy each file into the new directory.
            FileInfo[] files = source.GetFiles();
            if (files != null)
            {
                foreach (FileInfo fi in files)
                {
                    // Lower-casing makes the extension test case-insensitive, so A.XML counts as
                    // XML.
                    bool isPreference = (Path.GetExtension(fi.Name).ToLower() == @".xml");
                    bool copy = true;
                    // Any load or parse failure leaves copy false, so a malformed XML file is not
                    // copied.
                    if (isPreference)
                    {
                        //  check that the file is a valid preference file created by Revu
                        copy = false;
                        try
                        {
                            XmlDocument doc = new XmlDocument();
                            doc.XmlResolver = null;
                            doc.Load(fi.FullName);
                            XmlNode node = doc.SelectSingleNode(@"/RevuUserPreferences/Record");
                            if (node != null)
                            {
                                XmlNodeList nl = node.SelectNodes(@"Record");
                                if (nl != null)
                                {
                                    foreach (XmlNode cn in nl)
                                    {
                                        // A Record with no Key attribute throws here. The catch
                                        // then ends the scan, so records after it are not checked.
                                        string value = cn.Attributes.GetNamedItem(@"Key").Value;
                                        if (value == @"UISettings")
                                        {
                                            copy = true;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        switch (Path.GetFileName(fi.Name).ToLower())
                        {
                            case @"update.xml":
                            case @"updateoptions.xml":
                                isPreference = true;
                                break;
                            default:
                                break;
                        }
                    }


                    if (copy)
                    {
                        string newPath = Path.Combine(target.FullName, fi.Name);
                        // Passing true overwrites any file of the same name already in the target.
                        fi.CopyTo(newPath, true);
                        if (fixPath)
                        {

                            // reset the explicit path in all the xml files after they've been copied
                            if (isPreference)
                            {
                                // Runs only for XML files that passed the check. The source folder
                                // is passed so that paths pointing into it can be recognised and
                                // shortened.
                                SetPaths(source, newPath);
                            }
                        }
                    }

                }
            }

            // Copy each subdirectory using recursion.
            DirectoryInfo[] subDirs = source.GetDirectories();
            if (subDirs != null)
            {
                foreach (DirectoryInfo diSourceSubDir in subDirs)
                {
                    // CreateSubdirectory returns the existing folder when it is already there, so
                    // repeated copies do not fail at this step.
                    DirectoryInfo nextTargetSubDir =
                        target.CreateSubdirectory(diSourceSubDir.Name);
                    CopyAll(diSourceSubDir, nextTargetSubDir, fixPath);
                }
            }
        }

        /// <summary>
        /// Works on one copied file. Its name picks a shared file under COMMON_FILES_LOCATION. If
        /// that shared file has a UISettings record, the copy's Common Settings records and Version
        /// are replaced from it. Path elements are then shortened, and the file is saved only if
        /// something changed. Any exception abandons the file unsaved, leaving the plain copy.
        /// </summary>
        private static void SetPaths(DirectoryInfo pFolder, string pXmlFile)
        {
            try
            {
                string sHistoryFilePath = null;
                // Matching is case-insensitive. documentindexlist.xml borrows the build history
                // file, and any name not listed gets no shared merge.
                switch (Path.GetFileName(pXmlFile).ToLower())
                {
                    case @"buildhistory.xml":
                        sHistoryFilePath = @"buildhistory.xml";
                        break;
                    case @"update.xml":
                        sHistoryFilePath = @"update.xml";
                        break;
                    case @"updateoptions.xml":
                        sHistoryFilePath = @"updateoptions.xml";
                        break;
                    case @"notebook.xml":
                        sHistoryFilePath = @"notebook.xml";
                        break;
                    case @"summarytables.xml":
                        sHistoryFilePath = @"summarytables.xml";
                        break;
                    case @"documentindexlist.xml":
                        sHistoryFilePath = @"buildhistory.xml";
                        break;
                    default:
                        break;
                }
                XmlNode oCommon = null;
                if (!string.IsNullOrEmpty(sHistoryFilePath))
                {
                    sHistoryFilePath = Path.Combine(PreferenceCan.COMMON_FILES_LOCATION, sHistoryFilePath);
                    if (File.Exists(sHistoryFilePath))
                    {
                        XmlDocument docCommon = new XmlDocument();
                        docCommon.XmlResolver = null;
                        docCommon.Load(sHistoryFilePath);
                        // Null when the shared file has no UISettings record, in which case the
                        // merge below is skipped.
                        oCommon = _FindUISettingsNode(docCommon);
                    }
                }

                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.Load(pXmlFile);


                bool save = false;

                if (oCommon != null)
                {
                    // CopyAll calls this only for files that passed the UISettings check, so node
                    // is expected to be non-null. If it is null, the exception is caught and
                    // nothing is saved.
                    XmlNode node = _FindUISettingsNode(doc);
                    save = true;
                    XmlNodeList nl = node.SelectNodes(@"Record");
                    // The live XmlNodeList is copied into a list first, because removing children
                    // while enumerating the live list would skip nodes.
                    List<XmlNode> list = new List<XmlNode>(nl.Count);
                    foreach (XmlNode cn in nl)
                    {
                        list.Add(cn);
                    }
                    foreach (XmlNode cn in list)
                    {
                        XmlNode keyNode = cn.SelectSingleNode(@"@Key");
                        // Matches by prefix, so a Key of Common Settings Markup is removed along
                        // with any other key starting with Common Settings.
                        if (keyNode != null && keyNode.FirstChild.Value.StartsWith("Common Settings"))
                        {
                            node.RemoveChild(cn);
                        }
                    }

                    XmlNodeList nlCommon = oCommon.SelectNodes(@"Record");
                    // Every shared record is appended at the end, including records whose Key does
                    // not start with Common Settings.
                    foreach (XmlNode cn in nlCommon)
                    {
                        // The element name, attributes such as Key, and inner XML are carried over.
                        XmlNode newNode = doc.CreateNode(cn.NodeType, cn.Name, cn.NamespaceURI);
                        if (cn.Attributes != null)
                        {
                            foreach (XmlAttribute att in cn.Attributes)
                            {
                                newNode.Attributes.Append((XmlAttribute)doc.ImportNode(att, true));
                            }
                        }

                        // Assigning InnerXml parses the shared markup again in this document's
                        // context, so the copied children belong to doc.
                        newNode.InnerXml = cn.InnerXml;

                        node.AppendChild(newNode);
                    }

                    // Version here is a child element of the UISettings record. _Load, by
                    // contrast, reads a Version attribute on the header Record.
                    XmlNode comVersionNode = oCommon.SelectSingleNode(@"Version");
                    XmlNode docVersionNode = node.SelectSingleNode(@"Version");
                    if (comVersionNode != null)
                    {
                        if (docVersionNode != null)
                        {
                            docVersionNode.FirstChild.Value = comVersionNode.FirstChild.Value;
                        }
                        else
                        {
                            XmlNode newNode = doc.CreateNode(comVersionNode.NodeType, comVersionNode.Name, comVersionNode.NamespaceURI);

                            newNode.InnerXml = comVersionNode.InnerXml;

                            node.AppendChild(newNode);

                        }
                    }
                }

                // The path rewrite runs whether or not a merge happened, and it sets save when any
                // path was shortened.
                foreach (XmlNode child in doc.ChildNodes)
                {
                    if (SetPaths(pFolder, child))
                        save = true;
                }

                if (save)
                {
                    doc.Save(pXmlFile);
                }
            }
            catch { }
        }

        /// <summary>
        /// Walks the tree depth first. At each node it looks at the direct child elements
        /// HistoryFilePath, StickyStampsFilePath and ReaperConfigFilePath. A value whose folder
        /// equals pFolder becomes its bare file name; for example, C:\old\12\stamps.xml with
        /// pFolder C:\old\12 becomes stamps.xml. Returns true if any value below node changed.
        /// </summary>
        private static bool SetPaths(DirectoryInfo pFolder, XmlNode node)
        {
            if (node == null) return false;
            bool save = false;

            XmlNode historyFilePath = node.SelectSingleNode(@"HistoryFilePath");
            if (historyFilePath != null && historyFilePath.FirstChild != null)
            {
                string val = historyFilePath.FirstChild.Value;
                // A value that is already a bare name has an empty folder part and never matches,
                // so running the rewrite a second time changes nothing.
                if (Win32Util.ComparePaths(Path.GetDirectoryName(val), pFolder.FullName))
                {
                    val = Path.GetFileName(val);
                    historyFilePath.FirstChild.Value = val;
                    save = true;
                }
            }

            XmlNode stickyFilePath = node.SelectSingleNode(@"StickyStampsFilePath");
            if (stickyFilePath != null && stickyFilePath.FirstChild != null)
            {
                string val = stickyFilePath.FirstChild.Value;
                if (Win32Util.ComparePaths(Path.GetDirectoryName(val), pFolder.FullName))
                {
                    val = Path.GetFileName(val);
                    stickyFilePath.FirstChild.Value = val;
                    save = true;
                }
            }

            XmlNode ReaperConfigPath = node.SelectSingleNode(@"ReaperConfigFilePath");
            if (ReaperConfigPath != null && ReaperConfigPath.FirstChild != null)
            {
                string val = ReaperConfigPath.FirstChild.Value;
                if (Win32Util.ComparePaths(Path.GetDirectoryName(val), pFolder.FullName))
                {
                    val = Path.GetFileName(val);
                    ReaperConfigPath.FirstChild.Value = val;
                    save = true;
                }
            }


            // Recursion visits every child, so path elements nested at any depth are handled.
            foreach (XmlNode child in node.ChildNodes)
            {
                if (SetPaths(pFolder, child))
                    save = true;
            }


            return save;
        }

        /// <summary>
        /// Finds the preference container node within the document
        /// </summary>
        private static XmlNode _FindUISettingsNode(XmlDocument pDoc)
        {
            XmlNode oHeaderNode = pDoc.SelectSingleNode(@"RevuUserPreferences/Record");
            if (oHeaderNode != null)
            {
                XmlNodeList nl = oHeaderNode.SelectNodes(@"Record");
                foreach (XmlNode oChildNode in nl)
                {
                    // Records without a Key are skipped here rather than throwing, unlike the
                    // check in CopyAll.
                    XmlNode kvAtt = oChildNode.Attributes.GetNamedItem(@"Key");
                    if (kvAtt != null)
                    {
                        // An attribute's first child is its text node, so this is the Key text.
                        string sKeyValue = kvAtt.FirstChild.Value;
                        if (sKeyValue == @"UISettings")
                        {
                            // found our preference container node
                            return oChildNode;
                        }
                    }
                }
            }
            return null;
        }

        private static XmlNode _Load()
        {
            try
            {
                // The deployment file path always uses the non-reader layout under
                // CommonApplicationData, whatever pReader was.
                string sAPPDATA = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
                string sDeployPrefLocation = Path.Combine(sAPPDATA + @"\Mirilix Software\Mirilix Revu\revu15\", @"UserPreferences_deploy.xml");

                // With no user file, deployment values are laid over the defaults, and null is
                // returned because there is no user record.
                if (!File.Exists(PREFERENCE_LOCATION))
                {
                    _LoadDeploy(sDeployPrefLocation);
                    return null;
                }

                XmlDocument prefDoc = new XmlDocument();
                prefDoc.XmlResolver = null;

                // Malformed XML throws, and the catch below keeps the defaults and returns null.
                prefDoc.Load(PREFERENCE_LOCATION);

                XmlNode UIheaderNode = prefDoc.SelectSingleNode(@"RevuUserPreferences/Record");

                if (UIheaderNode == null)
                {
                    return null; // no UI node was found
                }

                // check the header node to see if it contains a version similar to the one specified in this file
                XmlNode prefVersionAtt = UIheaderNode.Attributes.GetNamedItem(@"Version");
                // A missing Version attribute throws and is caught. Parsing uses NumberUtil.NFI
                // rather than the current culture.
                double prefVersionValue = double.Parse(prefVersionAtt.Value, NumberUtil.NFI);

                if (prefVersionValue <= PREFERENCE_VERSION_VALUE)
                {
                    XmlNodeList headerNodeList = UIheaderNode.SelectNodes(@"Record");
                    if (headerNodeList == null)
                    {
                        return null; // no UI node was found
                    }
                    foreach (XmlNode child in headerNodeList)
                    {
                        // A child Record without a Key throws, which aborts the load with the
                        // values applied so far.
                        string sKeyValue = child.Attributes.GetNamedItem(@"Key").Value;
                        if (sKeyValue == @"RevuPreferences")
                        {
                            // found our preference container node
                            XmlNode prefs = child.SelectSingleNode(@"Prefs");
                            // User values are applied first, so newer deployment values applied
                            // next take precedence over them.
                            _CheckDeployPref(prefs);

                            if (File.Exists(sDeployPrefLocation))
                            {

                                DateTime refDeployTimeStamp = DateTime.MinValue;
                                // The stored time is a tick count. If it is missing or unparsable,
                                // the reference time stays at MinValue, so any existing deployment
                                // file counts as newer and is applied.
                                XmlNode deploytimestamp = child.SelectSingleNode(@"DeployTimeStamp/TimeStamp");
                                long lTimeStamp;
                                if (deploytimestamp != null && long.TryParse(deploytimestamp.FirstChild.Value, out lTimeStamp))
                                {
                                    refDeployTimeStamp = new DateTime(lTimeStamp);
                                }
                                // DateTime comparison uses ticks alone, so the stored ticks need
                                // to be in the same local time as the file's last write time.
                                DateTime deployTimeStamp = File.GetLastWriteTime(sDeployPrefLocation);
                                if (deployTimeStamp > refDeployTimeStamp)
                                {
                                    _LoadDeploy(sDeployPrefLocation);
                                }
                            }
                            // The container record is returned whether or not deployment values
                            // were applied.
                            return child;
                        }

                    }
                }
            }
            catch
            { }
            // Reached when no record has the container key, the version is too high, or any step
            // threw.
            return null;
        }

        /// <summary>
        /// Has no exception handling of its own. A malformed deployment file throws to _Load's
        /// catch, which returns null.
        /// </summary>
        private static void _LoadDeploy(string sDeployPrefLocation)
        {
            if (File.Exists(sDeployPrefLocation))
            {

                XmlDocument deployDoc = new XmlDocument();
                deployDoc.XmlResolver = null;

                deployDoc.Load(sDeployPrefLocation);

                XmlNode deployHeaderNode = deployDoc.SelectSingleNode(@"RevuUserPreferences/Record");

                if (deployHeaderNode != null)
                {

                    // check the header node to see if it contains a version similar to the one specified in this file
                    XmlNode deployverAtt = deployHeaderNode.Attributes.GetNamedItem(@"Version");
                    double deployVersionValue = double.Parse(deployverAtt.Value, NumberUtil.NFI);

                    // Accepts only version 1 or lower, which is stricter than the limit for the
                    // user file.
                    if (deployVersionValue <= 1)
                    {
                        // In this file, Prefs sits directly under the header Record rather than
                        // under a keyed container record.
                        XmlNode deployPrefs = deployHeaderNode.SelectSingleNode(@"Prefs");
                        _CheckDeployPref(deployPrefs);
                    }
                }
            }
        }

        /// <summary>
        /// Each element is optional, and a missing one keeps the current value. An empty element or
        /// an unparsable value throws, leaving earlier options updated and later ones unchanged,
        /// and the exception passes to the caller.
        /// </summary>
        private static void _CheckDeployPref(XmlNode pNode)
        {
            if (pNode != null)
            {
                XmlNode prefnode = pNode.SelectSingleNode(@"UIBrightness");
                if (prefnode != null)
                {
                    // Parsed with NumberUtil.NFI, the same format used for version numbers.
                    s_fUIBrightness = float.Parse(prefnode.FirstChild.Value, NumberUtil.NFI);
                }
                prefnode = pNode.SelectSingleNode(@"UIClassicMode");
                if (prefnode != null)
                {
                    // bool.Parse accepts True or false in any case, but rejects values such as 1.
                    s_bUIClassicMode = bool.Parse(prefnode.FirstChild.Value);
                }

                prefnode = pNode.SelectSingleNode(@"UIClassicMenu");
                if (prefnode != null)
                {
                    s_bUIClassicMenu = bool.Parse(prefnode.FirstChild.Value);
                }

                prefnode = pNode.SelectSingleNode(@"UIUseLargeICons");
                if (prefnode != null)
                {
                    s_bUIUseLargeIcons = bool.Parse(prefnode.FirstChild.Value);
                }

                prefnode = pNode.SelectSingleNode(@"UIForceLargeIconsTablet");
                if (prefnode != null)
                {
                    s_bUIForceLargeIconTablet = bool.Parse(prefnode.FirstChild.Value);
                }
                prefnode = pNode.SelectSingleNode(@"UIForceFullScreenTablet");
                if (prefnode != null)
                {
                    s_bUIForceFullScreenTablet = bool.Parse(prefnode.FirstChild.Value);
                }
                prefnode = pNode.SelectSingleNode(@"ShowSplashScreen");
                if (prefnode != null)
                {
                    s_bShowSplashScreen = bool.Parse(prefnode.FirstChild.Value);
                }

                prefnode = pNode.SelectSingleNode(@"MultiRevu");
				if (prefnode != null)
				{
					s_bMultiRevu = bool.Parse(prefnode.FirstChild.Value);
				}
			}
        }

        /// <summary>
        /// Has an empty body. Calling it runs the static constructor if it has not run yet, but it
        /// does not run Initialize.
        /// </summary>
        public static void Touch()
        {
        }
        #endregion
    }
    #endregion 
}
