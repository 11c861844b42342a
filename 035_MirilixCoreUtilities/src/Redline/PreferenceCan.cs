using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Microsoft.Win32;
using System.Collections;

using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.SharedUtilities;

namespace Mirilix.Core.Utilities.Redline
{
	/// <summary>
	/// Static store of user preferences. Paths and the discovery address are resolved lazily by
	/// Initialize, which the path getters call on first use. Load then fills the UI settings from
	/// the preference file or the machine-wide deployment file.
	/// </summary>
	public static class PreferenceCan
	{
		/// <summary>
		/// Location of the Preference XML
		/// </summary>
		public static string PREFERENCE_LOCATION = null;

		/// <summary>
		/// Evaluated once at type load, so the brand's major version is fixed for the life of the
		/// process. For major version 21 the suffix is "\Mirilix Software\Revu\21\".
		/// </summary>
		readonly private static string PREFERENCE_LOCATION_PATH_SUFFIX_REVU = "\\Mirilix Software\\Revu\\" + UtilitiesFactory.Worker.GetBrand().MajorVersion.ToString() + "\\";
		readonly private static string LOCAL_LOCATION_PATH_SUFFIX_REVU = "\\Mirilix\\Revu\\" + UtilitiesFactory.Worker.GetBrand().MajorVersion.ToString() + "\\";

		/// <summary>
		/// Location of the Preference XML backup
		/// </summary>
		public static string PREFERENCE_LOCATION_BACKUP = null;
		private const string PREFERENCE_LOCATION_BACKUP_SUFFIX = "UserPreferences.backup";

		/// <summary>
		/// Location of the Preference XML temporary file
		/// </summary>
		public static string PREFERENCE_LOCATION_TEMP = null;
		private const string PREFERENCE_LOCATION_TEMP_SUFFIX = "UserPreferences.tmp";

		/// <summary>
		/// Location of the Preference XML
		/// </summary>
		private static string s_sPREFERENCE_LOCATION_PATH = null;
		/// <summary>
		/// Reading this triggers Initialize, and with it the folder migration and preference load,
		/// if no earlier call has run it.
		/// </summary>
		public static string PREFERENCE_LOCATION_PATH
		{
			get
			{
				if (!Initialized)
				{
					Initialize();
				}
				return s_sPREFERENCE_LOCATION_PATH;
			}
		}

		/// <summary>
		/// Location of the Local Preference XML
		/// </summary>
		private static string s_sLOCAL_LOCATION_PATH = null;
		public static string LOCAL_LOCATION_PATH
		{
			get
			{
				if (!Initialized)
				{
					Initialize();
				}
				return s_sLOCAL_LOCATION_PATH;
			}
		}

		#region GDSREGISTRY
		/// <summary>
		/// Stays on the production address unless the Studio node of the loaded preferences
		/// switches it to dev or QA.
		/// </summary>
		private static string GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_PROD;

		public const string GLOBAL_DISCOVERY_URL_DEV = "https://discovery-dev.example/";
		public const string GLOBAL_DISCOVERY_URL_QA = "https://discovery-qa.example/";
		public const string GLOBAL_DISCOVERY_URL_PROD = "https://discovery.example";

		/// <summary>
		/// Initializing here matters because the dev or QA choice is only applied while Initialize
		/// loads the preferences.
		/// </summary>
		public static string GetGlobalDiscoveryUri 
		{ 
			get 
			{
				if (!Initialized)
				{
					Initialize();
				}
				return GlobalDiscoveryUri; 
			} 
		}

		#endregion //GDSREGISTRY

		/// <summary>
		/// Whether or not Preferences were initialized
		/// </summary>
		public static bool Initialized = false;

		/// <summary>
		/// Returns the preference folder for the current user
		/// </summary>
		public static string GetPreferenceCanLocation()
		{
			// Computed without Initialize, so this works before any preference has been loaded.
			string s = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + PREFERENCE_LOCATION_PATH_SUFFIX_REVU;

			return s;
		}

		public const string PREFERENCE_VERSION = "Version";
		public const double PREFERENCE_VERSION_VALUE = 3;
		public const string PREFERENCE_HEADER = "RevuUserPreferences";
		public const string PREFERENCE_RECORD = "Record";
		public const string PREFERENCE_KEY = "Key";
		
		/// <summary>
		/// Resolves every folder, migrates an older preference folder if the current one is
		/// missing, resets the UI settings to defaults, and returns the PreferencesDictionary
		/// record, or null when none was loaded.
		/// </summary>
		public static XElement Initialize()
		{
			// Mark us as preference initialized
			Initialized = true;

			// Get the application data path
			string dataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
			// The suffix begins and ends with a backslash, so file names are appended by plain
			// concatenation rather than Path.Combine.
			s_sPREFERENCE_LOCATION_PATH = dataPath + PREFERENCE_LOCATION_PATH_SUFFIX_REVU;

			string localDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			s_sLOCAL_LOCATION_PATH = localDataPath + LOCAL_LOCATION_PATH_SUFFIX_REVU;

			// Get the common files folder
			string commonProgramFilesPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonProgramFiles);
			// Cleared on every call so that a failed registry read falls through to the default
			// location below.
			COMMON_FILES_LOCATION = null;

			RegistryKey regKey = null;
			try
			{
				// Check for Redline Local Installation (we can't just rely on the environment
				// variables, because we've been changing the environment variables based on the
				// process architecture, which seems a lot more intuitive than the automatic
				// redirection of not doing that
				regKey = Registry.LocalMachine.OpenSubKey(COMMON_FILES_PATH_KEY);
				if (regKey != null)
				{
					string filesLocation = regKey.GetValue(COMMON_FILES_VALUE_KEY) as string;
					// Catch the common files location right off
					if (!string.IsNullOrEmpty(filesLocation))
					{
						// Revu legacy location, apppend
						COMMON_FILES_LOCATION = Path.Combine(filesLocation, Redline.PreferenceCan.SUFFIX_REVU);
					}

					// Not reached if GetValue throws, and the key is then left for finalization.
					regKey.Close();
				}
			}
			catch
			// disallow errors to prevent application crashes
			{
			}

			// If the common files location was not found in the registry, set default location
			if (String.IsNullOrEmpty(COMMON_FILES_LOCATION))
			{
				// Used when the installer's registry value is absent, empty or unreadable.
				COMMON_FILES_LOCATION = commonProgramFilesPath + String.Format(COMMON_FILES_SUFFIX_REVU, UtilitiesFactory.Worker.GetBrand().ProductYear);
			}

			// Migrate the preference folder from an earlier version
			if (!Directory.Exists(s_sPREFERENCE_LOCATION_PATH))
			{
				// Shares the current folder's layout without the version, so it must match
				// PREFERENCE_LOCATION_PATH_SUFFIX_REVU.
				string sTuringPath = "\\Mirilix Software\\Revu\\";
				bool bDoMigration = false;

				// Who do we want to migrate
				for (int iTurning = UtilitiesFactory.Worker.GetBrand().MajorVersion - 1; iTurning >= 10; iTurning--)
				{
					// Only the newest earlier version folder is copied. With major 21, folders 20
					// down to 10 are tried and the first one found wins.
					string sTurningPath = dataPath + sTuringPath + iTurning.ToString() + "\\";
					if (Directory.Exists(sTurningPath))
					{
						try
						{
							// Same-user copy, so absolute paths inside profiles are kept as they
							// are.
							CopyFolder(sTurningPath, s_sPREFERENCE_LOCATION_PATH, false);
						}
						catch // Who does not want to migrate...
						{
						}
						// Set even when the copy throws, so a partly failed migration still skips
						// the Redline fallback.
						bDoMigration = true;
						break;
					}
				}

				if (!bDoMigration)
				{
					// The Redline source may belong to another product layout, so its profiles get
					// deep migration to strip absolute paths.
					string sPathRedline = localDataPath + @"\Mirilix Software\Redline\";
					if (Directory.Exists(sPathRedline))
					{
						try
						{
							CopyFolder(sPathRedline, s_sPREFERENCE_LOCATION_PATH, true);
						}
						catch // Who does not want to migrate Redline 2013...
						{
						}
					}
				}
			}

			// Set the preference location
			PREFERENCE_LOCATION = s_sPREFERENCE_LOCATION_PATH + UtilitiesFactory.Worker.GetBrand().UserPreferences;
			PREFERENCE_LOCATION_BACKUP = s_sPREFERENCE_LOCATION_PATH + (PREFERENCE_LOCATION_BACKUP_SUFFIX);
			PREFERENCE_LOCATION_TEMP = s_sPREFERENCE_LOCATION_PATH + PREFERENCE_LOCATION_TEMP_SUFFIX;

			// Defaults are reset before Load so that settings missing from the file fall back to
			// them on a re-initialize.
			s_fUIBrightness = DEFAULT_UI_BRIGHTNESS;
			s_bUIUseLargeIcons = DEFAULT_UI_USE_LARGE_ICONS;
			s_iUIUseLargeCursors = DEFAULT_UI_USE_LARGE_CURSORS;
			GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_PROD;

			return Load();
		}

		//Gets the migrate path to its respective Redline/Revu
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

				int iMajor = UtilitiesFactory.Worker.GetBrand().MajorVersion;
				string sSearchPath;
				// Checks every major version from the current one minus one down to 10. Version 10
				// itself is tested after the decrement from 11.
				while (iMajor > 10)
				{
					iMajor--;
					string sMajorPath = SUFFIX_REVU;
					string sAppDataPath = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
					sSearchPath = sAppDataPath + "\\Mirilix Software\\" + sMajorPath + "\\" + iMajor.ToString() + "\\";
					if (Win32Util.ComparePaths(pSource, sSearchPath))
					{
						return s_sPREFERENCE_LOCATION_PATH;
					}
				}

				sSearchPath = System.Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + @"\Mirilix Software\Redline\";
				if (Win32Util.ComparePaths(pSource, sSearchPath))
				{
					return s_sPREFERENCE_LOCATION_PATH;
				}
			}
			catch
			// disallow errors to prevent application crashes
			{
			}

			return pSource;
		}


		/// <summary>
		/// Copies all files and folders from the source folder to the target folder
		/// </summary>
		/// <param name="pSource">The source folder</param>
		/// <param name="pTarget">The target folder</param>
		private static void CopyFolder(string pSource, string pTarget, bool pDeepMigration)
		{
			// The target is created if missing. Existing files of the same name are overwritten.
			CopyFolder(new DirectoryInfo(pSource), new DirectoryInfo(pTarget), pDeepMigration);
		}

		/// <summary>
		/// Copies all files and folders from the source folder to the target folder
		/// </summary>
		/// <param name="pSource">The source folder</param>
		/// <param name="pTarget">The target folder</param>
		private static void CopyFolder(DirectoryInfo pSource, DirectoryInfo pTarget, bool pDeepMigration)
		{
			if (!Directory.Exists(pTarget.FullName))
			{
				Directory.CreateDirectory(pTarget.FullName);
			}
			// Copy the files over
			FileInfo[] files = pSource.GetFiles();
			if (files != null)
			{
				foreach (FileInfo file in files)
				{
					// Only .bpx profiles that contain a HeaderFooter record are copied. All other
					// files are copied unconditionally.
					bool bUpgrade = (Path.GetExtension(file.Name).ToLower() == ".bpx");
					bool bProfile = true;
					if (bUpgrade)
					{
						// Always test for a Header, even if it is one of the Base profiles
						// they might be edited
						bProfile = false;
						try
						{
							XmlDocument xmlDesign = new XmlDocument();
							xmlDesign.Load(file.FullName);
							XmlNode xnProfile = xmlDesign.SelectSingleNode("RevuProfile");
							if (xnProfile != null)
							{
								XmlNodeList xnRecords = xnProfile.SelectNodes(PREFERENCE_RECORD);
								if (xnRecords != null)
								{
									foreach (XmlNode xn in xnRecords)
									{
										// A record without a Key attribute throws here. The catch
										// then leaves this profile uncopied.
										if (xn.Attributes.GetNamedItem(PREFERENCE_KEY).Value == "HeaderFooter")
										{
											bProfile = true;
											break;
										}
									}
								}
							}
						}
						catch
						// Ignore loading errors
						{
						}
					}
					else // Tests for user profiles
					{
						string sName = Path.GetFileName(file.Name).ToLower();
						// These two files get deep migration just as the .bpx profiles do.
						if (sName == "userpreferences.xml" || sName == "digitalids.xml")
						{
							bUpgrade = true;
						}
					}
					//Copy allowed file types
					if (bProfile)
					{
						string sTarget = Path.Combine(pTarget.FullName, file.Name);
						file.CopyTo(sTarget, true);
						// Non-short-circuit AND. Both operands are plain bools, so the result is
						// the same as with &&.
						if (pDeepMigration & bUpgrade)
						{
							DeepMigration(pSource, sTarget);
						}
					}
				}
			}
			// Copy the child folders over
			DirectoryInfo[] subFolders = pSource.GetDirectories();
			if (subFolders != null)
			{
				foreach (DirectoryInfo subFolder in subFolders)
				{
					// CreateSubdirectory succeeds when the folder already exists, so repeated
					// migrations merge into it.
					DirectoryInfo subFolderTarget = pTarget.CreateSubdirectory(subFolder.Name);
					CopyFolder(subFolder, subFolderTarget, pDeepMigration);
				}
			}
		}

		/// <summary>
		/// Deep migration of paths from 1 user to another user.
		/// This is strictly for when migration a profile to a different user.
		/// This is needed because there was a change in how user profiles
		/// are stored (absolute paths to just the file names)
		/// </summary>
		/// <param name="pProfilePath">The copied profile file</param>
		private static void DeepMigration(DirectoryInfo pMigrationFromFolder, string pProfilePath)
		{
			try
			{
				string sRefFile = null;
				string sFileName = Path.GetFileName(pProfilePath).ToLower();
				// Only the built-in profile names listed have a reference file. Others get only
				// the path rewrite.
				switch (sFileName)
				{
					case "standard.bpx":
						sRefFile = "Revu.bpx";
						break;
					case "cad.bpx":
						sRefFile = "Revu.bpx";
						break;
					case "tablet.bpx":
						sRefFile = "Revu.bpx";
						break;
					case "viewer.bpx":
						sRefFile = "Revu.bpx";
						break;
					case "estimation.bpx":
						sRefFile = "Revu.bpx";
						break;
					case "office.bpx":
						sRefFile = "Revu.bpx";
						break;
				}
				XmlNode xeOldRedline = null;
				if (!string.IsNullOrEmpty(sRefFile))
				{
					sRefFile = Path.Combine(Redline.PreferenceCan.COMMON_FILES_LOCATION, sRefFile);
					if (File.Exists(sRefFile))
					{
						XmlDocument oldRedline = new XmlDocument();
						oldRedline.Load(sRefFile);
						xeOldRedline = FindRedlineNode(oldRedline);
					}
				}
				XmlDocument docRedline = new XmlDocument();
				docRedline.Load(pProfilePath);
				bool bSave = false;
				XmlNode xeRedline = FindRedlineNode(docRedline);
				if (xeOldRedline != null && xeRedline != null)
				{
					bSave = true;
					// Remove all user made toolbars
					XmlNodeList toolbarList = xeRedline.SelectNodes("ToolStrip");
					// Nodes are gathered first because removing a child while enumerating a live
					// XmlNodeList would disturb the enumeration.
					List<XmlNode> removeList = new List<XmlNode>(toolbarList.Count);
					foreach (XmlNode toolStrip in toolbarList)
					{
						removeList.Add(toolStrip);
					}
					foreach (XmlNode toolStrip in removeList)
					{
						XmlNode xeTestName = toolStrip.SelectSingleNode("Name");
						// Only toolbars whose name starts with "toolStrip" are replaced. Toolbars
						// with other names are kept.
						if (xeTestName != null && xeTestName.FirstChild.Value.StartsWith("toolStrip"))
						{
							xeRedline.RemoveChild(toolStrip);
						}
					}
					// Add all user made toolbars
					foreach (XmlNode toolStrip in xeOldRedline.SelectNodes("ToolStrip"))
					{
						// Built in this document because a node cannot be appended to a different
						// XmlDocument.
						XmlNode newStrip = docRedline.CreateNode(toolStrip.NodeType, toolStrip.Name, toolStrip.NamespaceURI);
						newStrip.InnerXml = toolStrip.InnerXml;
						xeRedline.AppendChild(newStrip);
					}
					// Set the version
					XmlNode xeOldVersion = xeOldRedline.SelectSingleNode("Version");
					XmlNode xeNewVersion = xeRedline.SelectSingleNode("Version");
					if (xeOldVersion != null)
					{
						if (xeNewVersion != null)
						{
							xeNewVersion.FirstChild.Value = xeOldVersion.FirstChild.Value;
						}
						else
						{
							XmlNode nn = docRedline.CreateNode(xeOldVersion.NodeType, xeOldVersion.Name, xeOldVersion.NamespaceURI);
							nn.InnerXml = xeOldVersion.InnerXml;
							xeRedline.AppendChild(nn);
						}
					}
				}

				//update paths
				foreach (XmlNode node in docRedline.ChildNodes)
				{
					if (ProcessDeepMigratePath(pMigrationFromFolder, node))
					{
						bSave = true;
					}
				}

				//save modified profile to user profile.
				if (bSave)
				{
					docRedline.Save(pProfilePath);
				}
			}
			catch
			// Ignore all loading errors
			{
			}
		}

		/// <summary>
		/// Walks the whole subtree. A Path, DigitalIDsPath or TrustedIdentitiesPath that points
		/// into the source folder is cut to its file name. For example, "C:\Src\Redline\a.xml"
		/// becomes "a.xml". Returns true if any node changed.
		/// </summary>
		private static bool ProcessDeepMigratePath(DirectoryInfo pMigrationFromFolder, XmlNode pNode)
		{
			//is the node valid
			if (pNode == null)
			{
				return false;
			}

			//should the node be saved
			bool bSave = false;

			//process the path
			XmlNode xn = pNode.SelectSingleNode("Path");
			if (xn != null && xn.FirstChild != null)
			{
				string sPath = xn.FirstChild.Value;
				if (Win32Util.ComparePaths(Path.GetDirectoryName(sPath), pMigrationFromFolder.FullName))
				{
					sPath = Path.GetFileName(sPath);
					xn.FirstChild.Value = sPath;
					bSave = true;
				}
			}

			//process the digital IDs path
			xn = pNode.SelectSingleNode("DigitalIDsPath");
			if (xn != null && xn.FirstChild != null)
			{
				string sDigitalIDsPath = xn.FirstChild.Value;
				if (Win32Util.ComparePaths(Path.GetDirectoryName(sDigitalIDsPath), pMigrationFromFolder.FullName))
				{
					sDigitalIDsPath = Path.GetFileName(sDigitalIDsPath);
					xn.FirstChild.Value = sDigitalIDsPath;
					bSave = true;
				}
			}

			//process the trusted identities path
			xn = pNode.SelectSingleNode("TrustedIdentitiesPath");
			if (xn != null && xn.FirstChild != null)
			{
				string sTrustedIdentitiesPath = xn.FirstChild.Value;
				if (Win32Util.ComparePaths(Path.GetDirectoryName(sTrustedIdentitiesPath), pMigrationFromFolder.FullName))
				{
					sTrustedIdentitiesPath = Path.GetFileName(sTrustedIdentitiesPath);
					xn.FirstChild.Value = sTrustedIdentitiesPath;
					bSave = true;
				}
			}

			//process all the child nodes
			foreach (XmlNode xnWrok in pNode.ChildNodes)
			{
				if (ProcessDeepMigratePath(pMigrationFromFolder, xnWrok))
				{
					bSave = true;
				}
			}

			return bSave;
		}

		/// <summary>
		/// Returns the Record whose Key attribute is "Redline" under the RevuProfile root, or null.
		/// </summary>
		private static XmlNode FindRedlineNode(XmlDocument pDocument)
		{
			XmlNode xn = pDocument.SelectSingleNode("RevuProfile");
			if (xn != null)
			{
				XmlNodeList xnl = xn.SelectNodes(PREFERENCE_RECORD);
				foreach (XmlNode xnn in xnl)
				{
					XmlNode xnk = xnn.Attributes.GetNamedItem(PREFERENCE_KEY);
					if (xnk != null && xnk.FirstChild.Value == "Redline")
					{
						return xnn;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Calling this only forces the static field initializers to run.
		/// </summary>
		public static void Touch()
		{
		}

		public const string PREFERENCE_GENERAL_VALUE_LEGACY = "GeneralPreferences";
		public const string PREFERENCE_GENERAL_VALUE = "RevuGeneralPreferences";
		public const string PREFERENCE_GENERAL_HEADER = "RevuGeneralPreferences";
		public const string PREFERENCE_UI_PREFERENCES = "UIPreferences";

		// Registry value set by the installer
		readonly private static string COMMON_FILES_PATH_KEY = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear;
		private const string COMMON_FILES_VALUE_KEY = "CommonFilesFolder";
		private const string COMMON_FILES_SUFFIX_REVU = @"\Mirilix Software\Mirilix Revu\{0}\Revu";
		private const string SUFFIX_REVU = "Revu";

		// Legacy Location
		public static string COMMON_FILES_LOCATION = null;
		public static string PROGRAMDATA_FILES_LOCATION = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + String.Format(@"\Mirilix Software\Mirilix Revu\{0}\Revu", UtilitiesFactory.Worker.GetBrand().ProductYear);
		public const string REVU_PREFERENCES_FILENAME = "RevuPreferences.xml";
		public const string REVU_PREFERENCES_FOLDER = "\\Mirilix Software\\Mirilix Revu\\{0}\\Revu";

		public const string EXPORT_KEY_HEADER = "RevuPreferenceDictionary";
		public const string EXPORT_KEY_VERSION = "Version";
		public const string EXPORT_KEY_MERGE = "Merge";
		public const double EXPORT_VERSION = 1.0;

		private const string KEY_PREFERENCES_DICTIONARY = "PreferencesDictionary";
		public const string KEY_GENERAL = "General";
		public const string KEY_STUDIO = "Studio";
		public const string KEY_USE_DEV_GDS = "UseDevGDS";
		public const string KEY_USE_QA_GDS = "UseQaGDS";
		public const string KEY_DEPLOY_TIMESTAMP = "DeployTimeStamp";

		// General

		public const string KEY_UI_BRIGHTNESS = "UIBrightness";
		public const float DEFAULT_UI_BRIGHTNESS = 0.0f;
		private static float s_fUIBrightness;
		public static float UIBrightness { get { return s_fUIBrightness; } set { s_fUIBrightness = value; } }

		public const string KEY_UI_USE_LARGE_ICONS = "UIUseLargeICons";
		public static readonly bool DEFAULT_UI_USE_LARGE_ICONS = false;
		private static bool s_bUIUseLargeIcons;
		public static bool UIUseLargeIcons { get { return s_bUIUseLargeIcons; } set { s_bUIUseLargeIcons = value; } }
		public const string KEY_UI_USE_LARGE_CURSORS = "UIUseLargeCursors";
		public static readonly int DEFAULT_UI_USE_LARGE_CURSORS = 2;
		private static int s_iUIUseLargeCursors;
		public static int UIUseLargeCursors { get { return s_iUIUseLargeCursors; } set { s_iUIUseLargeCursors = value; } }

		/// <summary>
		/// A missing user file loads only the deployment file. A user file newer than
		/// PREFERENCE_VERSION_VALUE is ignored, so its values are not misread. Any parse error
		/// leaves the defaults in place.
		/// </summary>
		private static XElement Load()
		{
			try
			{
				string sDeployFile = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + String.Format(@"\Mirilix Software\Mirilix Revu\{0}\Revu", UtilitiesFactory.Worker.GetBrand().ProductYear), REVU_PREFERENCES_FILENAME);
				if (!File.Exists(PREFERENCE_LOCATION))
				{
					LoadDeployment(sDeployFile);
					return null;
				}
				XElement xePreferences = XDocument.Load(PREFERENCE_LOCATION).Element(PREFERENCE_HEADER);
				// A missing Version attribute throws, and the catch treats the whole file as not
				// loaded.
				if (xePreferences == null || double.Parse(xePreferences.Attribute(PREFERENCE_VERSION).Value, NumberUtil.NFI) > PREFERENCE_VERSION_VALUE)
				{
					return null;
				}

				IEnumerable<XElement> ieRecords = xePreferences.Elements(PREFERENCE_RECORD);
				if (ieRecords == null)
				{
					return null;
				}

				foreach (XElement xePref in ieRecords)
				{
					// Each record is expected to carry a Key attribute. A record without one
					// throws and ends the load.
					if (xePref.Attribute(PREFERENCE_KEY).Value == KEY_PREFERENCES_DICTIONARY)
					{
						// general
						XElement xner = xePref.Element(KEY_GENERAL);
						LoadGeneralNode(xner);
						// studio
						xner = xePref.Element(KEY_STUDIO);
						// Studio runs after General, and QA is applied after dev, so QA wins when
						// both are set.
						LoadStudioNode(xner);

						// Load Deploy
						if (File.Exists(sDeployFile))
						{
							DateTime dtLoaded = DateTime.MinValue;
							xner = xePref.Element(KEY_DEPLOY_TIMESTAMP);
							long lDT = 0;
							if (xner != null && long.TryParse(xner.Value, out lDT))
							{
								dtLoaded = new DateTime(lDT);
							}

							// The stored value is in ticks, as in DateTime.Ticks. A missing or
							// invalid stamp means MinValue, so any existing deployment file is
							// applied over the user's values.
							if (File.GetLastWriteTime(sDeployFile) > dtLoaded)
							{
								LoadDeployment(sDeployFile);
							}
						}

						return xePref;
					}
				}
			}
			catch
			// Ignore all loading errors
			{
			}
			return null;
		}

		/// <summary>
		/// Only the General node of a deployment file is applied, and only when its version is no
		/// higher than EXPORT_VERSION. Errors here propagate to the caller.
		/// </summary>
		private static void LoadDeployment(string pDeployFile)
		{
			if (File.Exists(pDeployFile))
			{
				// Load the element header
				XDocument xd = XDocument.Load(pDeployFile);
				if (xd != null)
				{
					XElement xeHeader = xd.Element(EXPORT_KEY_HEADER);
					if (xeHeader != null)
					{
						if (double.Parse(xeHeader.Attribute(EXPORT_KEY_VERSION).Value, NumberUtil.NFI) <= EXPORT_VERSION)
						{
							LoadGeneralNode(xeHeader.Element(KEY_GENERAL));
						}
					}
				}
			}
		}


		/// <summary>
		/// Each setting is optional. A malformed value throws, and the settings before it in this
		/// method remain applied.
		/// </summary>
		private static void LoadGeneralNode(XElement pXel)
		{
			if (pXel != null)
			{
				// UIBrightness
				XElement xel = pXel.Element(KEY_UI_BRIGHTNESS);
				if (xel != null)
				{
					s_fUIBrightness = float.Parse(xel.Value, NumberUtil.NFI);
				}
				// UIUseLargeIcons
				xel = pXel.Element(KEY_UI_USE_LARGE_ICONS);
				if (xel != null)
				{
					s_bUIUseLargeIcons = bool.Parse(xel.Value);
				}
				// UIUseLargeCursors
				xel = pXel.Element(KEY_UI_USE_LARGE_CURSORS);
				if (xel != null)
				{
					s_iUIUseLargeCursors = int.Parse(xel.Value);
				}
			}
		}
		private static void LoadStudioNode(XElement pXel)
		{
			if (pXel == null)
			{
				return;
			}

			XElement xel = pXel.Element(KEY_USE_DEV_GDS);
			if (xel != null && bool.TryParse(xel.Value, out bool bUse) && bUse)
			{
				GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_DEV;
			}

			xel = pXel.Element(KEY_USE_QA_GDS);
			if (xel != null && bool.TryParse(xel.Value, out bool bQAUse) && bQAUse)
			{
				GlobalDiscoveryUri = GLOBAL_DISCOVERY_URL_QA;
			}
		}
	}
}
