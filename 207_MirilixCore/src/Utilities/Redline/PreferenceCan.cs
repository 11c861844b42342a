/*
 * Works out where per-user preference files live, from the roaming and local application data
 * folders plus the brand's major version, and finds the shared common-files folder through the
 * registry, falling back to Common Program Files. On first run with no current folder, it copies
 * an older version's folder or a legacy folder into place. It then reads UI settings and the
 * discovery-service endpoint from the preferences XML, and re-applies a machine-wide deployment
 * file when that file is newer. Every path property calls Initialize lazily. Preview entries are
 * kept as registry values under the current user, encoded by PreviewFileData as ticks, a pipe and
 * a file name. SolidFrameworkUtil only holds export option key constants.
 */
using System;
using Mirilix.Core.SharedUtilities;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.Win32;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using System.Collections.Generic;
using Environment = System.Environment;
using System.Diagnostics;

namespace Mirilix.Core.Utilities.Redline {
  /// <summary>
  /// Purely static state. The path properties run Initialize on first read, but the public
  /// PREFERENCE_LOCATION fields and COMMON_FILES_LOCATION stay null until Initialize has run.
  /// </summary>
  public static class PreferenceCan {
    /// <summary>
    /// These three are assigned in Initialize as the preference folder plus a file name, so they
    /// are null before then.
    /// </summary>
    public static string PREFERENCE_LOCATION;
    private const string PREFERENCE_LOCATION_BACKUP_SUFFIX = @"UserPreferences.backup";
    public static string PREFERENCE_LOCATION_BACKUP;
    private const string PREFERENCE_LOCATION_TEMP_SUFFIX = @"UserPreferences.tmp";
    public static string PREFERENCE_LOCATION_TEMP;

    /// <summary>
    /// Both suffixes are built once from GetBrand().MajorVersion when the type's static fields are
    /// initialised, and they end in a backslash so file names can be appended directly.
    /// </summary>
    private static readonly string PREFERENCE_LOCATION_PATH_SUFFIX_REVU = @"\Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().MajorVersion.ToString() + @"\";
    private static readonly string LOCAL_LOCATION_PATH_SUFFIX_REVU = @"\Mirilix\Revu\" + UtilitiesFactory.Worker.GetBrand().MajorVersion.ToString() + @"\";
    private static string s_sPREFERENCE_LOCATION_PATH;
    private static string s_sLOCAL_LOCATION_PATH;

    /// <summary>
    /// Starts as the production endpoint. Initialize resets it to that value before Load, and
    /// LoadStudioNode may then replace it.
    /// </summary>
    private static string GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_PROD;
    /// <summary>
    /// A format string whose {0} LoadStudioNode fills with the local port.
    /// </summary>
    public const string GLOBAL_DISCOVERY_URL_LOCAL = "http://localhost:{0}";
    public const string GLOBAL_DISCOVERY_URL_DEV = "https://gds.mirilix-dev.example/";
    public const string GLOBAL_DISCOVERY_URL_QA = "https://gds.mirilix-qa.example/";
    public const string GLOBAL_DISCOVERY_URL_STAGE = "https://gds.mirilix-staging.example/";
    public const string GLOBAL_DISCOVERY_URL_PROD = "https://gds.mirilix.example";
    public static string MirilixRootDomain {
      get {
        if (_mirilixRootDomain != null)
          return _mirilixRootDomain;

        try {
          var uri = new Uri(GLOBAL_DISCOVERY_URL_PROD);
          var hosts = uri.Host.Split('.');
          // Keeps the last two host labels, so gds.mirilix.example gives mirilix.example. It
          // always comes from the production URL, not the active one. With fewer than two labels
          // the result stays null and is recomputed on each read.
          if (hosts.Length >= 2) {
            _mirilixRootDomain = hosts[hosts.Length - 2] + "." + hosts[hosts.Length - 1];
          }
        }
        catch { }

        return _mirilixRootDomain;
      }
    }

    private static string _mirilixRootDomain = null;

    /// <summary>
    /// Reading this before anything else triggers Initialize, so the value reflects the Studio
    /// record of the preferences file.
    /// </summary>
    public static string GetGlobalDiscoveryUri {
      get {
        if (!Initialized)
          Initialize();
        return GlobalDiscoveryUri;
      }
    }

    public static string PREFERENCE_LOCATION_PATH { get {
      if (!Initialized)
        Initialize();
      return s_sPREFERENCE_LOCATION_PATH;
    } }

    public static string LOCAL_LOCATION_PATH {
      get {
        if (!Initialized)
          Initialize();
        return s_sLOCAL_LOCATION_PATH;
      }
    }

    /// <summary>
    /// Set at the very start of Initialize, so property reads made while it runs do not call it
    /// again. A second load only happens through an explicit Initialize call.
    /// </summary>
    public static bool Initialized = false;
    public const string PREFERENCE_VERSION = "Version";
    /// <summary>
    /// Load accepts a preferences file only when its Version attribute parses to at most this
    /// value. For example 2.5 is read, while 3.1 makes Load return null with the defaults left in
    /// place.
    /// </summary>
    public const double PREFERENCE_VERSION_VALUE = 3.0;
    public const string PREFERENCE_HEADER = "RevuUserPreferences";
    public const string PREFERENCE_RECORD = "Record";
    public const string PREFERENCE_KEY = "Key";
    /// <summary>
    /// Registry path under HKLM, keyed by the product year, whose CommonFilesFolder value overrides
    /// the default common-files location.
    /// </summary>
    private static readonly string COMMON_FILES_PATH_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
    private const string COMMON_FILES_VALUE_KEY = "CommonFilesFolder";
    private const string COMMON_FILES_SUFFIX_REVU = @"\Mirilix Software\Mirilix Revu\{0}\Revu";
    private const string SUFFIX_REVU = "Revu";
    public static string COMMON_FILES_LOCATION;

    /// <summary>
    /// Load builds the same deployment folder inline and appends REVU_PREFERENCES_FILENAME to it.
    /// </summary>
    public static string PROGRAMDATA_FILES_LOCATION = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + String.Format(@"\Mirilix Software\Mirilix Revu\{0}\Revu", UtilitiesFactory.Worker.GetBrand().ProductYear);
    public const string REVU_PREFERENCES_FILENAME = @"RevuPreferences.xml";
    public const string REVU_PREFERENCES_FOLDER = @"\Mirilix Software\Mirilix Revu\{0}\Revu";

    #region Key
    /// <summary>
    /// Describe the deployment file: root element RevuPreferenceDictionary with a Version attribute
    /// no higher than EXPORT_VERSION.
    /// </summary>
    public const string EXPORT_KEY_HEADER = "RevuPreferenceDictionary";
    public const string EXPORT_KEY_VERSION = "Version";
    public const string EXPORT_KEY_MERGE = "Merge";
    public const double EXPORT_VERSION = 1.0;

    /// <summary>
    /// Value of a Record's Key attribute that marks the record Load reads settings from.
    /// </summary>
    private const string KEY_PREFERENCES_DICTIONARY = "PreferencesDictionary";

    public const string KEY_GENERAL = "General";
    public const string KEY_RENDERING = "Rendering";
    public const string KEY_STUDIO = "Studio";

    /// <summary>
    /// Booleans in the Studio element that pick the discovery endpoint. LoadStudioNode checks them
    /// in a fixed order, so a later true value overrides an earlier one.
    /// </summary>
    public const string KEY_USE_DEV_GDS = "UseDevGDS";
    public const string KEY_USE_QA_GDS = "UseQaGDS";
    public const string KEY_USE_STAGE_GDS = "UseStageGDS";
    public const string KEY_USE_LOCAL_GDS = "UseLocalGDS";
    public const string KEY_USE_LOCAL_GDS_PORT = "UseLocalGDSPort";

    /// <summary>
    /// Holds DateTime ticks in the preferences record. Load compares it with the deployment file's
    /// last write time.
    /// </summary>
    public const string KEY_DEPLOY_TIMESTAMP = "DeployTimeStamp";

    public const string KEY_UI_BRIGHTNESS = "UIBrightness";
    /// <summary>
    /// Initialize resets brightness with a literal 0, which equals this default.
    /// </summary>
    public const float DEFAULT_UI_BRIGHTNESS = 0f;
    public const string KEY_UI_USE_LARGE_ICONS = "UIUseLargeICons";
    public static readonly bool DEFAULT_UI_USE_LARGE_ICONS = false;
    public const string KEY_UI_USE_LARGE_CURSORS = "UIUseLargeCursors";
    public static readonly int DEFAULT_UI_USE_LARGE_CURSORS = 2;

    public const string KEY_RENDER_INVERT_COLORS = "InvertColors";
    public static readonly bool DEFAULT_RENDER_INVERT_COLORS = false;

    public const string KEY_WPF_SAFEMODE = "WPFSafeMode";
    public static readonly bool DEFAULT_WPF_SAFEMODE = false;

    #endregion
    #region Fields
    /// <summary>
    /// In-memory settings. Initialize resets them to their defaults and the Load helpers overwrite
    /// them from XML.
    /// </summary>
    private static float              s_fUIBrightness;
    private static bool               s_bUIUseLargeIcons;
    private static int                s_iUIUseLargeCursors;
    private static bool               s_bWPFSafeMode;
    private static bool               s_bInvertColors;
    #endregion

    #region Properties
    /// <summary>
    /// The setters change only the static fields. Nothing in this class writes these values back to
    /// a file.
    /// </summary>
    public static float UIBrightness {
      get { return s_fUIBrightness; }
      set { s_fUIBrightness = value; }
    }
    public static bool UIUseLargeIcons {
      get { return s_bUIUseLargeIcons; }
      set { s_bUIUseLargeIcons = value; }
    }
    public static int UIUseLargeCursors {
      get { return s_iUIUseLargeCursors; }
      set { s_iUIUseLargeCursors = value; }
    }
    public static bool WPFSafeMode {
      get { return s_bWPFSafeMode; }
      set { s_bWPFSafeMode = value; }
    }

    /// <summary>
    /// Reflects whether Revu is in invert colors (dark) mode.
    /// </summary>
    public static bool InvertColors {
      get { return s_bInvertColors; }
    }

    #endregion

    /// <summary>
    /// Gives the same roaming path Initialize computes, but without triggering Initialize or
    /// setting any field.
    /// </summary>
    public static string GetPreferenceCanLocation() {
      return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + PREFERENCE_LOCATION_PATH_SUFFIX_REVU;
    }

    /// <summary>
    /// Order matters: the folders are resolved first, then common files, then migration into a
    /// missing folder, then the file paths, then a reset of the defaults, and Load last. It returns
    /// the preferences dictionary Record, or null when none was read.
    /// </summary>
    public static XElement Initialize() {
      Initialized = true;
      var appDataLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
      s_sPREFERENCE_LOCATION_PATH = appDataLocation + PREFERENCE_LOCATION_PATH_SUFFIX_REVU;
      var localAppDataLocation = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
      s_sLOCAL_LOCATION_PATH = localAppDataLocation + LOCAL_LOCATION_PATH_SUFFIX_REVU;

      var commonProgramFilesLoc = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
      // Cleared so that only this run's registry lookup decides. Any registry failure is swallowed
      // and leads to the fallback below.
      COMMON_FILES_LOCATION = null;
      try {
        RegistryKey lSubKey = Registry.LocalMachine.OpenSubKey(COMMON_FILES_PATH_KEY);
        if (lSubKey != null) {
          string lsPath = lSubKey.GetValue(COMMON_FILES_VALUE_KEY) as string;
          if (!string.IsNullOrEmpty(lsPath))
            COMMON_FILES_LOCATION = System.IO.Path.Combine(lsPath, SUFFIX_REVU);
          lSubKey.Close();
        }
      }
      catch { }

      // The fallback joins Common Program Files with the product-year path, so a ProductYear of
      // 2020 gives a location ending in \2020\Revu.
      if (String.IsNullOrEmpty(COMMON_FILES_LOCATION))
        COMMON_FILES_LOCATION = commonProgramFilesLoc + String.Format(@"\Mirilix Software\Mirilix Revu\{0}\Revu", UtilitiesFactory.Worker.GetBrand().ProductYear);

      // Migration runs only when the current folder is missing. The loop walks versions downward
      // from the current major version: for 13 it probes 12, then 11, then 10, and stops at the
      // first folder that exists.
      if (!Directory.Exists(s_sPREFERENCE_LOCATION_PATH)) {
        var suffix0 = String.Format(@"\Mirilix Software\Revu\", UtilitiesFactory.Worker.GetBrand().ProductYear);
        var revuDirFound = false;
        var version = UtilitiesFactory.Worker.GetBrand().MajorVersion;
        while (version > 10) {
          version --;
          var prevDir = appDataLocation + suffix0 + version.ToString() + @"\";
          if (Directory.Exists(prevDir)) {
            try {
              // A shallow copy: files are copied and no paths inside them are rewritten. Even if
              // the copy throws, revuDirFound is still set, so the legacy folder below is not
              // tried.
              CopyFolder(prevDir, s_sPREFERENCE_LOCATION_PATH, false);
            }
            catch { }
            revuDirFound = true;
            break;
          }
        }

        // The legacy folder lives under LocalApplicationData. It is copied with deep migration,
        // which also rewrites absolute paths in the copied profiles.
        if (!revuDirFound) {
          var prevRedlineDir = localAppDataLocation + @"\Mirilix Software\Redline\";
          if (Directory.Exists(prevRedlineDir)) {
            try {
              CopyFolder(prevRedlineDir, s_sPREFERENCE_LOCATION_PATH, true);
            }
            catch { }
          }
        }
      }

      // Plain string concatenation, which relies on s_sPREFERENCE_LOCATION_PATH ending in a
      // backslash.
      PREFERENCE_LOCATION = s_sPREFERENCE_LOCATION_PATH + UtilitiesFactory.Worker.GetBrand().UserPreferences;
      PREFERENCE_LOCATION_BACKUP = s_sPREFERENCE_LOCATION_PATH + PREFERENCE_LOCATION_BACKUP_SUFFIX;
      PREFERENCE_LOCATION_TEMP = s_sPREFERENCE_LOCATION_PATH + PREFERENCE_LOCATION_TEMP_SUFFIX;

      // Reset before Load so that keys missing from the files fall back to defaults.
      GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_PROD;
      s_fUIBrightness = 0;
      s_bUIUseLargeIcons = DEFAULT_UI_USE_LARGE_ICONS;
      s_iUIUseLargeCursors = DEFAULT_UI_USE_LARGE_CURSORS;
      s_bWPFSafeMode = DEFAULT_WPF_SAFEMODE;
      s_bInvertColors = DEFAULT_RENDER_INVERT_COLORS;

      return Load();
    }

    /// <summary>
    /// Maps a folder path that points at an older version's preference folder, or at the legacy
    /// folder, to the current preference folder. Any other path, null or empty comes back
    /// unchanged. It reads s_sPREFERENCE_LOCATION_PATH directly rather than through the property,
    /// so Initialize must already have run.
    /// </summary>
    public static string MigratePath(string pSource) {
      try {
        if (String.IsNullOrEmpty(pSource))
          return pSource;

        if (Win32Util.ComparePaths(pSource, s_sPREFERENCE_LOCATION_PATH))
          return pSource;

        var version = UtilitiesFactory.Worker.GetBrand().MajorVersion;
        // Uses the same downward version walk as Initialize, so from major version 13 it compares
        // against the folders for 12, 11 and 10.
        while (version > 10) {
          version--;
          var suffix1 = SUFFIX_REVU;
          var appDataLocation = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
          var prevDir = appDataLocation + @"\Mirilix Software\" + suffix1 + @"\" + version.ToString() + @"\";
          if (Win32Util.ComparePaths(pSource, prevDir))
            return s_sPREFERENCE_LOCATION_PATH;
        }

        var prevRedline = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Mirilix Software\Redline\";
        if (Win32Util.ComparePaths(pSource, prevRedline))
          return s_sPREFERENCE_LOCATION_PATH;

        return pSource;
      }
      catch {
        return pSource;
      }
    }

    private static void CopyFolder(string pSource, string pTarget, bool pDeepMigration) {
      CopyFolder(new DirectoryInfo(pSource), new DirectoryInfo(pTarget), pDeepMigration);
    }

    /// <summary>
    /// Copies recursively, overwriting existing files, and creates the target folder first. Every
    /// file that is not .bpx is copied. A .bpx profile is copied only when one of its Record
    /// elements has the Key HeaderFooter; one that fails to parse is skipped. lbProfile marks the
    /// files that get DeepMigration: copied .bpx profiles plus userpreferences.xml and
    /// digitalids.xml.
    /// </summary>
    private static void CopyFolder(DirectoryInfo pSource, DirectoryInfo pTarget, bool pDeepMigration) {
      if (!Directory.Exists(pTarget.FullName)) {
        Directory.CreateDirectory(pTarget.FullName);
      }

      var lSourceFiles = pSource.GetFiles();
      if (lSourceFiles != null) {
        foreach (var lSourceFile in lSourceFiles) {
          var lbMigrate = true;
          // The extension is lower-cased, so .BPX counts too.
          var lbProfile = System.IO.Path.GetExtension(lSourceFile.Name).ToLower() == ".bpx";
          if (lbProfile) {
            lbMigrate = false;    // Only migrate the header/footer profile for now
            try {
              var lXmlDoc = new XmlDocument();
              lXmlDoc.Load(lSourceFile.FullName);
              var lRootNode = lXmlDoc.SelectSingleNode("RevuProfile");
              if (lRootNode != null) {
                var lRecNodes = lRootNode.SelectNodes(PREFERENCE_RECORD);
                if (lRecNodes != null) {
                  foreach (XmlNode lRecNode in lRecNodes) {
                    var lNameNode = lRecNode.Attributes.GetNamedItem(PREFERENCE_KEY);
                    if (lNameNode.Value == "HeaderFooter") {
                      lbMigrate = true;
                      break;
                    }
                  }
                }
              }
            }
            catch { }
          }
          else {
            // Compared in lower case, so UserPreferences.xml and DigitalIDs.xml match.
            var lsFile = System.IO.Path.GetFileName(lSourceFile.Name).ToLower();
            if (lsFile == "userpreferences.xml" ||
                 lsFile == "digitalids.xml") {
              lbProfile = true;
            }
          }

          if (lbMigrate) {
            var lsDestFile = System.IO.Path.Combine(pTarget.FullName, lSourceFile.Name);
            lSourceFile.CopyTo(lsDestFile, true);

            // Deep migration edits the copy in the target folder. It receives the source folder so
            // that paths pointing into it can be recognised.
            if (pDeepMigration && lbProfile)
              DeepMigration(pSource, lsDestFile);
          }
        }
      }

      // Each subfolder is recreated under the target and processed with the same flag. Nested
      // files therefore pass their own nested source folder to DeepMigration.
      var lSourceDirs = pSource.GetDirectories();
      if (lSourceDirs != null) {
        foreach (var lSourceDir in lSourceDirs) {
          var lNextDir = pTarget.CreateSubdirectory(lSourceDir.Name);
          CopyFolder(lSourceDir, lNextDir, pDeepMigration);
        }
      }
    }

    /// <summary>
    /// Each of the six listed profile names maps to the same base profile, Revu.bpx, in
    /// COMMON_FILES_LOCATION. Other names get no base and only have their paths remapped. When both
    /// documents have a Redline record, the copy loses its toolStrip-named ToolStrip entries,
    /// receives every ToolStrip of the base, and takes the base's Version. The file is saved only
    /// if something changed, and any exception leaves the copied file as it was.
    /// </summary>
    private static void DeepMigration(DirectoryInfo pMigrationFromFolder, string pProfilePath) {
      try {
        String lsFolder = null;
        switch (System.IO.Path.GetFileName(pProfilePath).ToLower()) {
          case "standard.bpx":
            lsFolder = @"Revu.bpx";
            break;
          case "cad.bpx":
            lsFolder = @"Revu.bpx";
            break;
          case "tablet.bpx":
            lsFolder = @"Revu.bpx";
            break;
          case "viewer.bpx":
            lsFolder = @"Revu.bpx";
            break;
          case "estimation.bpx":
            lsFolder = @"Revu.bpx";
            break;
          case "office.bpx":
            lsFolder = @"Revu.bpx";
            break;
        }

        // Find existing profile settings to use as a base...
        XmlNode lRedlineNodeSource = null;
        if (!String.IsNullOrEmpty(lsFolder)) {
          lsFolder = System.IO.Path.Combine(COMMON_FILES_LOCATION, lsFolder);
          if (File.Exists(lsFolder)) {
            var lXmlSource = new XmlDocument();
            lXmlSource.Load(lsFolder);
            lRedlineNodeSource = FindRedlineNode(lXmlSource);
          }
        }

        var lXmlDest = new XmlDocument();
        lXmlDest.Load(pProfilePath);

        var lbChanged = false;
        var lRedlineNodeDest = FindRedlineNode(lXmlDest);
        if (lRedlineNodeSource != null && lRedlineNodeDest != null) {
          // Set as soon as both records exist, so the file is rewritten even if the base adds
          // nothing new.
          lbChanged = true;

          // Remove save toolbar data
          var lAllToolbarNodes = lRedlineNodeDest.SelectNodes("ToolStrip");
          // The nodes are copied into a list first, so removing children does not disturb
          // iteration over the selected nodes.
          var lToolbarList = new List<XmlNode>(lAllToolbarNodes.Count);
          foreach (XmlNode lNextNode in lAllToolbarNodes) {
            lToolbarList.Add(lNextNode);
          }

          foreach (var lNextNode in lToolbarList) {
            var lNameNode = lNextNode.SelectSingleNode("Name");
            if (lNameNode != null && lNameNode.FirstChild.Value.StartsWith("toolStrip")) {
              lRedlineNodeDest.RemoveChild(lNextNode);
            }
          }


          // Copy default toolbar strip configurations from source
          foreach (XmlNode lNextNode in lRedlineNodeSource.SelectNodes("ToolStrip")) {
            XmlNode lNodeClone = lXmlDest.CreateNode(lNextNode.NodeType, lNextNode.Name, lNextNode.NamespaceURI);
            lNodeClone.InnerXml = lNextNode.InnerXml;    // InnerXml property seems to be the easiest way to deep copy
            lRedlineNodeDest.AppendChild(lNodeClone);
          }

          // Update profile version
          var lSourceVersionNode = lRedlineNodeSource.SelectSingleNode("Version");
          var lDestVersionNode = lRedlineNodeDest.SelectSingleNode("Version");
          if (lSourceVersionNode != null) {
            if (lDestVersionNode != null) {
              lDestVersionNode.FirstChild.Value = lSourceVersionNode.FirstChild.Value;
            } else {
              XmlNode lNodeClone = lXmlDest.CreateNode(lSourceVersionNode.NodeType, lSourceVersionNode.Name, lSourceVersionNode.NamespaceURI);
              lNodeClone.InnerXml = lSourceVersionNode.InnerXml;    // InnerXml property seems to be the easiest way to deep copy
              lRedlineNodeDest.AppendChild(lNodeClone);
            }
          }
        }

        // Remap paths to new environment
        foreach (XmlNode lNextNode in lXmlDest.ChildNodes) {
          if (ProcessDeepMigratePath(pMigrationFromFolder, lNextNode))
            lbChanged = true;
        }

        if (lbChanged) {
          lXmlDest.Save(pProfilePath);
        }
      }
      catch { }
    }

    /// <summary>
    /// At each node it looks at the direct child elements Path, DigitalIDsPath and
    /// TrustedIdentitiesPath. When the directory of one of their texts equals the migration source
    /// folder, only the file name is kept: X:\old\ids.xml with source X:\old becomes ids.xml. It
    /// returns true if anything in the subtree was remapped.
    /// </summary>
    private static bool ProcessDeepMigratePath (DirectoryInfo pMigrationFromFolder, XmlNode pNode) {
      if (pNode == null)
        return false;
      var lbRemapped = false;

      var lPathNode = pNode.SelectSingleNode("Path");
      if (lPathNode != null && lPathNode.FirstChild != null) {
        var lsPath = lPathNode.FirstChild.Value;
        if (Win32Util.ComparePaths(System.IO.Path.GetDirectoryName(lsPath), pMigrationFromFolder.FullName)) {
          lsPath = System.IO.Path.GetFileName(lsPath);
          lPathNode.FirstChild.Value = lsPath;
          lbRemapped = true;
        }
      }

      var lDigIDNode = pNode.SelectSingleNode("DigitalIDsPath");
      if (lDigIDNode != null && lDigIDNode.FirstChild != null) {
        var lsPath = lDigIDNode.FirstChild.Value;
        if (Win32Util.ComparePaths(System.IO.Path.GetDirectoryName(lsPath), pMigrationFromFolder.FullName)) {
          lsPath = System.IO.Path.GetFileName(lsPath);
          lDigIDNode.FirstChild.Value = lsPath;
          lbRemapped = true;
        }
      }

      var lTrustedIDNode = pNode.SelectSingleNode("TrustedIdentitiesPath");
      if (lTrustedIDNode != null && lTrustedIDNode.FirstChild != null) {
        var lsPath = lTrustedIDNode.FirstChild.Value;
        if (Win32Util.ComparePaths(System.IO.Path.GetDirectoryName(lsPath), pMigrationFromFolder.FullName)) {
          lsPath = System.IO.Path.GetFileName(lsPath);
          lTrustedIDNode.FirstChild.Value = lsPath;
          lbRemapped = true;
        }
      }

      foreach (XmlNode lNextNode in pNode.ChildNodes) {
        if (ProcessDeepMigratePath(pMigrationFromFolder, lNextNode))
          lbRemapped = true;
      }
      return lbRemapped;
    }

    /// <summary>
    /// Returns the first Record under the RevuProfile root whose Key attribute text is Redline, or
    /// null when there is no root or no such record.
    /// </summary>
    private static XmlNode FindRedlineNode(XmlDocument pDocument) {
      var lProfileNode = pDocument.SelectSingleNode("RevuProfile");
      if (lProfileNode != null) {
        foreach (XmlNode lRecNode in lProfileNode.SelectNodes(PREFERENCE_RECORD)) {
          var lNameNode = lRecNode.Attributes.GetNamedItem(PREFERENCE_KEY);
          if (lNameNode != null && lNameNode.FirstChild.Value == "Redline")
            return lRecNode;
        }
      }
      return null;
    }

    /// <summary>
    /// The body is empty, so a call changes no preference state.
    /// </summary>
    public static void Touch() {
    }

    /// <summary>
    /// Loads the user preferences file and applies the deployment preferences when they are newer.
    /// </summary>
    /// <returns>The preferences dictionary record, or null if none was found.</returns>
    private static XElement Load() {
      try {
        // The same folder as PROGRAMDATA_FILES_LOCATION, combined with RevuPreferences.xml.
        String lsDeployFile = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + String.Format(@"\Mirilix Software\Mirilix Revu\{0}\Revu", UtilitiesFactory.Worker.GetBrand().ProductYear), REVU_PREFERENCES_FILENAME);

        // With no user file, only the deployment's General settings are applied, over the
        // defaults, and null is returned.
        if (!File.Exists(PREFERENCE_LOCATION)) {
          LoadDeployment(lsDeployFile);
          return null;
        }

        var lPref = XDocument.Load(PREFERENCE_LOCATION).Element(PREFERENCE_HEADER);
        if (lPref == null)
          return null;

        // Version is parsed with NumberUtil.NFI, so the decimal separator does not follow the
        // current culture.
        if (Double.Parse(lPref.Attribute(PREFERENCE_VERSION).Value, NumberUtil.NFI) <= PREFERENCE_VERSION_VALUE) {
          var lItems = lPref.Elements(PREFERENCE_RECORD);
          if (lItems == null)
            return null;
          foreach (var lItem in lItems) {
            // The first Record keyed PreferencesDictionary wins, and any later Record is never
            // read.
            if (lItem.Attribute(PREFERENCE_KEY).Value == KEY_PREFERENCES_DICTIONARY) {
              XElement lXel = lItem.Element(KEY_GENERAL);
              LoadGeneralNode(lXel);

              lXel = lItem.Element(KEY_RENDERING);
              LoadRenderingNode(lXel);

              lXel = lItem.Element(KEY_STUDIO);
              LoadStudioNode(lXel);

              // A missing or unparsable DeployTimeStamp leaves DateTime.MinValue, so any existing
              // deployment file counts as newer and is applied.
              if (File.Exists(lsDeployFile)) {
                var ldDeployStamp = DateTime.MinValue;
                lXel = lItem.Element(KEY_DEPLOY_TIMESTAMP);
                if (lXel != null) {
                  Int64 liTicks;
                  if (Int64.TryParse(lXel.Value, out liTicks)) {
                    ldDeployStamp = new DateTime(liTicks);
                  }
                }

                // Applied after the user's values, so newer deployment General settings override
                // the user's in memory. Load itself does not update the stored stamp.
                if (File.GetLastWriteTime(lsDeployFile) > ldDeployStamp) {
                  LoadDeployment(lsDeployFile);
                }
              }


              return lItem;
            }
          }
        }
      }
      catch { }
      return null;
    }

    /// <summary>
    /// Only the General element of the deployment file is read. A higher Version or a different
    /// root element is ignored, and parse exceptions propagate to Load's catch.
    /// </summary>
    private static void LoadDeployment (string pDeployFile) {
      if (File.Exists(pDeployFile)) {
        var lPref = XDocument.Load(pDeployFile).Element(EXPORT_KEY_HEADER);
        if (lPref != null && Double.Parse(lPref.Attribute(EXPORT_KEY_VERSION).Value, NumberUtil.NFI) <= EXPORT_VERSION) {
          LoadGeneralNode(lPref.Element(KEY_GENERAL));
        }
      }
    }

    /// <summary>
    /// Each of the four elements is optional, and a missing one keeps the current value. A
    /// malformed value throws from Parse, which skips the remaining elements and leaves handling to
    /// the caller. Boolean.Parse accepts true or False in any case, while Int32.Parse uses the
    /// current culture.
    /// </summary>
    private static void LoadGeneralNode (XElement pXel) {
      if (pXel != null) {
        XElement lXel;
        lXel = pXel.Element(KEY_UI_BRIGHTNESS);
        if (lXel != null) {
          s_fUIBrightness = Single.Parse(lXel.Value, NumberUtil.NFI);
        }
        lXel = pXel.Element(KEY_UI_USE_LARGE_ICONS);
        if (lXel != null) {
          s_bUIUseLargeIcons = Boolean.Parse(lXel.Value);
        }
        lXel = pXel.Element(KEY_UI_USE_LARGE_CURSORS);
        if (lXel != null) {
          s_iUIUseLargeCursors = Int32.Parse(lXel.Value);
        }
        lXel = pXel.Element(KEY_WPF_SAFEMODE);
        if (lXel != null) {
          s_bWPFSafeMode = Boolean.Parse(lXel.Value);
        }
      }
    }

    private static void LoadRenderingNode(XElement pXel) {
      if (pXel != null) {
        XElement lXel;
        lXel = pXel.Element(KEY_RENDER_INVERT_COLORS);
        if (lXel != null) {
          s_bInvertColors = Boolean.Parse(lXel.Value);
        }
      }
    }

    /// <summary>
    /// Checks Stage, then QA, then Dev, then Local, and each true value overrides the previous
    /// choice: with UseStageGDS and UseDevGDS both true, Dev wins. TryParse means malformed values
    /// are simply ignored here.
    /// </summary>
    private static void LoadStudioNode(XElement pXel) {
      if (pXel == null)
        return;

      XElement lXel = pXel.Element(KEY_USE_STAGE_GDS);
      bool lbUseStageGDS;
      if (lXel != null && bool.TryParse(lXel.Value, out lbUseStageGDS) && lbUseStageGDS) {
        GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_STAGE;
      }

      lXel = pXel.Element(KEY_USE_QA_GDS);
      bool lbUseQaGDS;
      if (lXel != null && bool.TryParse(lXel.Value, out lbUseQaGDS) && lbUseQaGDS) {
        GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_QA;
      }

      lXel = pXel.Element(KEY_USE_DEV_GDS);
      bool lbUseDevGDS;
      if (lXel != null && bool.TryParse(lXel.Value, out lbUseDevGDS) && lbUseDevGDS) {
        GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_DEV;
      }

      lXel = pXel.Element(KEY_USE_LOCAL_GDS);
      bool lbUseLocalGDS;
      if (lXel != null && bool.TryParse(lXel.Value, out lbUseLocalGDS) && lbUseLocalGDS) {
        // Local takes effect only when a port also parses. Otherwise the earlier choice stays.
        lXel = pXel.Element(KEY_USE_LOCAL_GDS_PORT);
        int liUseLocalGDSPort;
        if (lXel != null && int.TryParse(lXel.Value, out liUseLocalGDSPort)) {
          GlobalDiscoveryUri = String.Format(GLOBAL_DISCOVERY_URL_LOCAL, liUseLocalGDSPort);
        }
      }
    }
  }

  /// <summary>
  /// The registry form of a preview entry: the value name is the ID and the data is ticks, a pipe
  /// and a file name.
  /// </summary>
  public struct PreviewFileData {
    public String ID;
    public String FileName;
    public DateTime DateStamp;

    /// <summary>
    /// With a pipe, the first token is read as ticks and the second as the file name, so
    /// 637000000000000000|a.pdf gives that stamp and a.pdf. Unparsable ticks leave 0, which is
    /// DateTime.MinValue. Without a pipe, as when AddPreview passes a plain file path, the whole
    /// string is the file name and the stamp is now.
    /// </summary>
    public PreviewFileData(String pID, String pData) {
      ID = pID;
      if (pData.Contains("|")) {
        var lTokens = pData.Split('|');
        if (lTokens.Length >= 1)  {
          long liTicks = 0;
          long.TryParse(lTokens[0], out liTicks);
          DateStamp = new DateTime(liTicks);
        }
        else {
          DateStamp = DateTime.Now;
        }
        if (lTokens.Length >= 2) {
          FileName = lTokens[1];
        }
        else {
          FileName = String.Empty;
        }
      }
      else {
        // Original Preview implementation didn't add the validation data.
        DateStamp = DateTime.Now;
        FileName = pData;
      }
    }

    /// <summary>
    /// The inverse of the constructor. Feeding this string back in restores the same stamp and name
    /// as long as the name contains no pipe.
    /// </summary>
    public String ProcessIDData {
      get { return DateStamp.Ticks.ToString() + "|" + FileName; }
    }
  }

  /// <summary>
  /// All entries sit as values under one key in HKCU. AddPreview writes them, ClearPreview removes
  /// one, CheckPreview reads and prunes, and ProcessUninstall removes the whole key.
  /// </summary>
  public class PreviewShareFile {
    private const String KEY_PREVIEW = @"Software\Mirilix Software\Preview";

    /// <summary>
    /// A value name of the form 1234+x yields process ID 1234. Names with no plus sign, or one at
    /// position 0, are skipped. A non-numeric prefix makes int.Parse throw, and the outer catch
    /// then ends the method before any process is touched or the key is deleted.
    /// </summary>
    public static void ProcessUninstall() {
      try {
        var lKey = Registry.CurrentUser.OpenSubKey(KEY_PREVIEW);
        if (lKey != null) {
          var lProcessIDs = new HashSet<int>();
          var lNames = lKey.GetValueNames();
          if (lNames != null) {
            foreach (var lsName in lNames) {
              var liIdx = lsName.IndexOf('+');
              if (liIdx > 0) {
                var liProcessID = int.Parse(lsName.Substring(0, liIdx));
                if (!lProcessIDs.Contains(liProcessID)) {
                  lProcessIDs.Add(liProcessID);
                }
              }
            }
          }

          foreach (int liProcessID in lProcessIDs) {
            try {
              var lProcess = Process.GetProcessById(liProcessID);
              // Only processes named prevhost, in any case, are stopped. Each one is waited on,
              // and a process that has already exited makes GetProcessById throw, which is caught
              // per ID.
              if (lProcess != null && lProcess.ProcessName.ToLower() == "prevhost") {
                lProcess.Kill();
                lProcess.WaitForExit();
              }
            }
            catch { }
          }

          lKey.Close();
          // The key is closed first, then deleted together with all its values.
          Registry.CurrentUser.DeleteSubKeyTree(KEY_PREVIEW);
        }        
      }
      catch { }
    }

    /// <summary>
    /// Stores the current time and the file path under the ID, overwriting any earlier entry with
    /// the same ID. CreateSubKey creates the key when it is missing.
    /// </summary>
    public static void AddPreview(String pID, IO.IFileSource pFileSource) {
      try {
        var lData = new PreviewFileData(pID, pFileSource.FilePath);
        var lKey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
        if (lKey != null) {
          lKey.SetValue(lData.ID, lData.ProcessIDData);
          lKey.Close();
        }
      }
      catch { }
    }

    public static void ClearPreview(string pID, IO.IFileSource pFileSource) {
      try {
        var lData = new PreviewFileData(pID, pFileSource.FilePath);
        var lKey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
        if (lKey != null) {
          // Passing false means an ID that is not present causes no exception.
          lKey.DeleteValue(lData.ID, false);
          lKey.Close();
        }
      }
      catch { }
    }

    /// <summary>
    /// Returns the entries whose file name matches pFileName, ignoring case. Entries whose stamp is
    /// more than a day old are deleted instead: one stamped 30 hours ago is 1.25 days old and is
    /// removed. A value that is not a string fails the cast and is deleted too. Any failure opening
    /// the key gives an empty list.
    /// </summary>
    public static List<PreviewFileData> CheckPreview(string pFileName) {      
      var llData = new List<PreviewFileData>();
      try {
        // Opened writable through CreateSubKey because stale entries are deleted while scanning.
        var lKey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
        if (lKey != null) {                
          foreach (var lsID in lKey.GetValueNames()) {
            var lData = new PreviewFileData();
            try {
              var lsValue = (string)lKey.GetValue(lsID, string.Empty);
              lData = new PreviewFileData(lsID, lsValue);
              
              // Remove old IDs that are over a day old (probably app was killed and didn't get a chance to clean up)...
              if ((DateTime.Now - lData.DateStamp).TotalDays > 1.0) {
                lKey.DeleteValue(lData.ID, false);
              }
              else if (string.Compare(lData.FileName, pFileName, true) == 0) {
                llData.Add(lData);
              }
            }
            catch {
              lKey.DeleteValue(lsID, false);
            }
          }
          lKey.Close();
        }              
      }
      catch { }
      return llData;
    }
  }

  /// <summary>
  /// Holds only short option-key constants, and an instance carries no state.
  /// </summary>
  public class SolidFrameworkUtil {
    public SolidFrameworkUtil() { }

    #region Export Options
    public const String EXCEL_WORKSHEET_MODE           = "E_WM";
    public const String EXCEL_INCLUDE_NON_TABLE_CONTENT= "E_INTC";
    public const String EXCEL_COMBINE_TABLES           = "E_CT";
    public const String EXCEL_THOUSANDS_SEPARATOR      = "E_TS";
    public const String EXCEL_DECIMAL_SYMBOL           = "E_DS";
    public const String EXCEL_AUTO_DETECT_SEPARATOR    = "E_ADS";
    public const String PPT_DETECT_LISTS               = "P_DT";
    public const String PPT_INCLUDE_MARKUPS            = "P_IM";
    public const String WORD_RECONSTRUCTION_MODE       = "W_RM";
    public const String WORD_HEADERS_FOOTERS           = "W_HF";
    public const String WORD_DETECT_LISTS              = "W_DL";
    public const String WORD_IMAGE_ANCHORING           = "W_IA";
    public const String WORD_INCLUDE_MARKUPS           = "W_IM";

    public const String REGION_INFO                    = "R_INFO";

    public const String OCR_NSE                        = "O_NSE";
    public const String OCR_USAGE                      = "O_U";
    public const String OCR_KEEP_INVISIBLE_TEXT        = "O_KIT";

    #endregion
  }
}
