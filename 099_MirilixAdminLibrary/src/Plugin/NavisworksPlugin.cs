/*
 * Installs and removes a per-user Navisworks ribbon plugin. The constructor derives the product
 * names, the plugin folder and dll names, and an HKLM key from the Navisworks and product years.
 * DoInit, DoAddMenus and DoDeleteMenus each resolve the same folder under roaming application data
 * through GetUserDirectory, and they share the m_bInitSelected, m_bNewSelected and m_bCanProcess
 * flags with the base class. Adding reads the source path from the HKLM key, replaces the
 * destination folder through RegisterPlugin and then writes a year marker file; deleting removes
 * the whole folder. GetNavisworksInstallFolders separately scans the uninstall registry entries
 * for matching installs.
 */
using System;
using System.Collections.Generic;
using Microsoft.Win32;
using System.IO;
using System.Threading;

using Mirilix.Admin.Library;

namespace Mirilix.Admin.Library.Plugin
{
    public abstract class NavisworksPlugin : MirilixPlugin
    {
        // Plugin Constants
        protected const string NAVISWORKS_PLUGIN_INSTALL_FMT = "SOFTWARE\\Mirilix Software\\{0}\\Pushbutton PDF\\Navisworks\\{1}";
        protected const string NAVISWORKS_PLUGIN_FOLDER_FMT = "Mirilix.NavisworksRibbon{0}";
        protected const string NAVISWORKS_PLUGIN_DLL_FMT = "Mirilix.NavisworksRibbon{0}.dll";
        /// <summary>
        /// Added to the base process list by the constructor; GetNavisworksInstallFolders also
        /// accepts a folder only when it holds this name plus ".exe".
        /// </summary>
        protected const string NAVISWORKS_PROCESS_NAME = "roamer";
        /// <summary>
        /// Registry value under m_sNavisworksPluginInstallKey that DoAddMenus passes to
        /// RegisterPlugin as the source dll path.
        /// </summary>
        protected const string NAVISWORKS_PLUGIN_INSTALL_FOLDER = "InstallFolder";


        // Member variables
        protected string m_sNavisworksPluginFolder;
        protected string m_sNavisworksPluginDll;
        protected string m_sNavisworksPluginInstallKey;
        protected string m_sNavisworksVersionYear;

        protected string m_sInstallFolder = string.Empty;
        /// <summary>
        /// Kept so that GetUserDirectory can pick the Manage, Simulate or plain Navisworks settings
        /// folder.
        /// </summary>
        protected string _displayName;

        /// <summary>
        /// displayName must not be null, because it is lowercased straight away.
        /// </summary>
        public NavisworksPlugin(string navisVerYear, string installFolder, string displayName, String revuYear) : base(null, revuYear)
        {
            m_sNavisworksVersionYear = navisVerYear;
            m_sInstallFolder = installFolder;
            _displayName = displayName;

            // Manage is tested before Simulate, so a name containing both counts as Manage. For
            // example, "Autodesk Navisworks Simulate 2019" with navisVerYear "2019" gives
            // "Navisworks Simulate 2019" before AppendYear runs.
            if (displayName.ToLower().Contains("manage"))
            {
                m_sProductName = "Navisworks Manage ";
            }
            else if (displayName.ToLower().Contains("simulate"))
            {
                m_sProductName = "Navisworks Simulate ";
            }
            else
            {
                m_sProductName = "Navisworks ";
            }

            // The short name and the version are taken before the year is appended, so the short
            // name keeps its trailing space.
            m_sProductShortName = m_sProductName;
            m_sProductVersion = navisVerYear;
            m_sProductName += navisVerYear;
            AppendYear(ref m_sProductName);
            m_sDescription = m_sProductName;
            m_bCanProcessSideBySide = true;

            // With navisVerYear "2019" the folder is "Mirilix.NavisworksRibbon2019" and the dll
            // "Mirilix.NavisworksRibbon2019.dll".
            m_sNavisworksPluginFolder = string.Format(NAVISWORKS_PLUGIN_FOLDER_FMT, navisVerYear);
            m_sNavisworksPluginDll = string.Format(NAVISWORKS_PLUGIN_DLL_FMT, navisVerYear);
            // With revuYear "2018" and navisVerYear "2019" this is "SOFTWARE\Mirilix
            // Software\2018\Pushbutton PDF\Navisworks\2019".
            m_sNavisworksPluginInstallKey = string.Format(NAVISWORKS_PLUGIN_INSTALL_FMT, revuYear, navisVerYear);

            m_oProcessList.Add(NAVISWORKS_PROCESS_NAME);
        }

        #region MirilixPlugin members

        /// <summary>
        /// Accepts exactly the three Navisworks-related product codes and rejects every other code.
        /// </summary>
        public override bool SupportedLicenseCode(Mirilix.Core.Registration.ProductCodeEnum pProductCode)
        {
            switch (pProductCode)
            {
                case Mirilix.Core.Registration.ProductCodeEnum.NavisworksFull:
                case Mirilix.Core.Registration.ProductCodeEnum.RevuSnNavisworks:
                case Mirilix.Core.Registration.ProductCodeEnum.NavisworksPlugin:
                    return true;
            }

            return false;
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            // Tests only the bit with value 16: flags 17 give true, and flags 15 give false.
            return ((pInstFlags & 16) > 0);
        }

        #endregion

        #region Plugin helper functions

        /// <summary>
        /// Copies the non-dll files of one folder into another and records each destination path in
        /// filesCopied. Because that set is shared across calls, a file name claimed by an earlier
        /// source folder is never overwritten by a later one. Returns how many new destination
        /// names this call claimed.
        /// </summary>
        protected static int CopyFilesFromFolder(string sourceFolder, string destinationFolder, HashSet<string> filesCopied)
        {
            int pluginFileCount = 0;

            // A missing source folder returns 0 and creates no destination folder.
            if (!Directory.Exists(sourceFolder))
            {
                return pluginFileCount;
            }

            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }

            string[] files = Directory.GetFiles(sourceFolder);
            if (files != null)
            {
                foreach (string file in files)
                {
                    // The extension is lowercased before the check, so ".DLL" files are skipped as
                    // well.
                    if (Path.GetExtension(file).ToLower() != ".dll")
                    {
                        string destPath = destinationFolder + "\\" + Path.GetFileName(file);
                        if (!filesCopied.Contains(destPath))
                        {
                            // When the source and destination folders are the same, nothing is
                            // copied, but the name is still recorded and counted so that later
                            // sources cannot replace it.
                            if (file != destPath)
                            {
                                // The existing file is deleted first because File.Copy without the
                                // overwrite flag throws when the target exists. Any failure is
                                // swallowed, and the name is still recorded and counted.
                                try
                                {
                                    if (File.Exists(destPath))
                                    {
                                        File.Delete(destPath);
                                    }

                                    File.Copy(file, destPath);
                                }
                                catch {  }
                            }
                            filesCopied.Add(destPath);
                            ++pluginFileCount;
                        }
                    }
                }
            }

            return pluginFileCount;
        }

        /// <summary>
        /// Replaces the destination plugin folder with a fresh copy of the source dll and of its
        /// immediate resource subfolders. It then fills the folder for the current UI culture from
        /// the language folder and the en-US folder.
        /// </summary>
        public static bool RegisterPlugin(string sourceFilePath, string destinationFilePath)
        {
            bool success = false;

            try
            {
                // first unregister any existing versions.
                UnregisterPlugin(destinationFilePath);
            }
            catch  { }

            // The old destination has already been removed at this point, so an empty source
            // leaves no plugin installed and returns false.
            if (string.IsNullOrEmpty(sourceFilePath))
                return false;

            try
            {
                // get the source portions of the paths.
                string sourcePluginFolder = Path.GetDirectoryName(sourceFilePath);
                string destPluginFolder = Path.GetDirectoryName(destinationFilePath);

                DirectoryInfo pluginDir = Directory.CreateDirectory(destPluginFolder);

                // copy the dll
                File.Copy(sourceFilePath, destinationFilePath);

                // copy all the resource files.
                string[] resourceFolders = Directory.GetDirectories(sourcePluginFolder);
                if (resourceFolders != null)
                {
                    foreach (string resourceFolder in resourceFolders)
                    {
                        DirectoryInfo src = new DirectoryInfo(resourceFolder);
                        string destResFolder = destPluginFolder + "\\" + src.Name;
                        Directory.CreateDirectory(destResFolder);
                        string[] pluginResourceFiles = Directory.GetFiles(resourceFolder);
                        if (pluginResourceFiles != null)
                        {
                            foreach (string resourceFile in pluginResourceFiles)
                            {
                                string destResFile = destResFolder + "\\" + Path.GetFileName(resourceFile);
                                File.Copy(resourceFile, destResFile);
                            }
                        }
                    }

                    // now check if the plugin live in a culture specific sub folder, if so, than we need to copy
                    // all the plugin files out of those folders into our destination roor folder.
                    string currentCultureName = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                    // get the culture name without the region name.
                    string currentLanguageName = currentCultureName.Substring(0, 2);
                    // For culture "de-DE" this reads the "de-DE", "de" and "en-US" folders, all
                    // already copied under the destination, and fills "de-DE". A name that exists
                    // in several of them is taken from the first.
                    string destCultureResFolder = destPluginFolder + "\\" + currentCultureName;
                    string destLanguageResFolder = destPluginFolder + "\\" + currentLanguageName;
                    var filesCopied = new HashSet<string>();

                    // Files already shipped in the culture folder are kept; language files then go
                    // into it so they take priority over English fallbacks below.
                    int pluginFilesCopied = CopyFilesFromFolder(destCultureResFolder, destCultureResFolder, filesCopied);
                    pluginFilesCopied = CopyFilesFromFolder(destLanguageResFolder, destCultureResFolder, filesCopied);

                    // the last thing we do is copy the english files over. This forces
                    // all plugins to minimally have english.  
                    string destEnglishResFolder = destPluginFolder + "\\" + "en-US";
                    pluginFilesCopied = CopyFilesFromFolder(destEnglishResFolder, destCultureResFolder, filesCopied);
                }

                // The result depends only on whether the dll arrived. A resource copy that throws
                // jumps to the catch and leaves the result false.
                success = File.Exists(destinationFilePath);
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
            }

            return success;
        }

        /// <summary>
        /// Deletes the whole folder that contains the plugin file, not just the file. Returns true
        /// only when that folder existed and the deletion threw nothing; exceptions are swallowed
        /// and give false.
        /// </summary>
        public static bool UnregisterPlugin(string pluginFilePath)
        {
            bool success = false;

            try
            {
                string pluginFolder = Path.GetDirectoryName(pluginFilePath);

                if (Directory.Exists(pluginFolder))
                {
                    FileSystemInfo pluginDir = new DirectoryInfo(pluginFolder);
                    DeleteFileSystemInfo(pluginDir);
                    success = true;
                }
            }
            catch (Exception ) 
            { }

            return success;
        }

        /// <summary>
        /// Works depth first: each entry's attributes are reset to Normal so that read-only items
        /// can be removed, and the children are deleted before their parent, because a
        /// non-recursive directory delete needs an empty directory.
        /// </summary>
        private static void DeleteFileSystemInfo(FileSystemInfo fsi)
        {
            fsi.Attributes = FileAttributes.Normal;
            if (fsi is DirectoryInfo)
            {
                foreach (FileSystemInfo child in ((DirectoryInfo)fsi).GetFileSystemInfos())
                {
                    DeleteFileSystemInfo(child);
                }
            }
            fsi.Delete();
        }

        /// <summary>
        /// Scans both the native and the Wow6432Node uninstall keys under HKLM and maps each
        /// install folder to its lowercased display name. The display name must contain
        /// "navisworks", either "manage" or "simulate", and version, and the folder must contain
        /// the roamer executable. Returns an empty dictionary when nothing matches.
        /// </summary>
        public static Dictionary<string, string> GetNavisworksInstallFolders(string version)
        {
            string[] registryOptions = new[]
            {
				"Software\\Microsoft\\Windows\\CurrentVersion\\Uninstall",
				"Software\\Wow6432Node\\Microsoft\\Windows\\CurrentVersion\\Uninstall"
			};

            Dictionary<string, string> folderMapping = new Dictionary<string, string>();
            foreach (string registryOption in registryOptions)
            {
                var registryMain = Registry.LocalMachine.OpenSubKey(registryOption);
                if (registryMain != null)
                {
                    string[] registryNameOptions = registryMain.GetSubKeyNames();
                    foreach (string registryName in registryNameOptions)
                    {
                        RegistryKey reviKey = registryMain.OpenSubKey(registryName);
                        if (reviKey != null)
                        {
                            string displayName = (string)reviKey.GetValue("DisplayName");
                            string installDir = (string)reviKey.GetValue("InstallLocation");

                            if (!String.IsNullOrEmpty(displayName) && !String.IsNullOrEmpty(installDir))
                            {
                                // The version is compared against this lowercased text, so it
                                // matches only when its letters, if any, are lowercase; digit-only
                                // years match as given.
                                displayName = displayName.ToLower();
                                if (displayName.Contains("navisworks"))
                                {
                                    if (displayName.Contains("manage") || displayName.Contains("simulate"))
                                    {
                                        if (displayName.Contains(version))
                                        {
                                            string folder = installDir;
                                            // The trailing backslash lets the executable name and
                                            // the dictionary key be built by plain concatenation.
                                            if (!installDir.EndsWith("\\"))
                                            {
                                                folder += "\\";
                                            }

                                            if (File.Exists(folder + NAVISWORKS_PROCESS_NAME + ".exe"))
                                            {
                                                // Both registry views can list the same folder, and
                                                // the first entry found is kept.
                                                if (!folderMapping.ContainsKey(folder))
                                                {
                                                    folderMapping.Add(folder, displayName);
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            reviKey.Close();
                        }
                    }
                    registryMain.Close();
                }
            }

            return folderMapping;
        }

        /// <summary>
        /// The marker path is the plugin folder path with a year appended. With m_sYear set, the
        /// result is true only when that year's marker exists. With no year, the result is true
        /// unless a marker exists for any year from 2015 through ProductYear().
        /// </summary>
        protected bool CheckVersionFile(string versionFileFullPath)
        {
            bool initSelected = true;

            if (!string.IsNullOrEmpty(m_sYear))
            {
                // Marker files are the folder path plus the year, e.g.
                // "...\\Mirilix.NavisworksRibbon2019\\2019".
                initSelected = File.Exists(versionFileFullPath + m_sYear);
            }
            else
            {
                // Check for legacy version...
                for (int i = 2015; i <= ProductYear(); i++)
                {
                    if (File.Exists(versionFileFullPath + i.ToString()))
                    {
                        initSelected = false;
                        break;
                    }
                }
            }

            return initSelected;
        }

        /// <summary>
        /// Resets both selection flags, then counts the plugin as installed only when its dll is in
        /// the user folder and CheckVersionFile agrees. m_bNewSelected starts equal to
        /// m_bInitSelected.
        /// </summary>
        protected bool DoInit()
        {
            try
            {
                m_bInitSelected = false;
                m_bNewSelected = false;

                string versionFileFullPath = string.Empty;
                string userDirectory = string.Empty;
                GetUserDirectory(ref userDirectory, ref versionFileFullPath);

                userDirectory += m_sNavisworksPluginDll;
                m_bInitSelected = File.Exists(userDirectory);
                if (m_bInitSelected)
                {
                    m_bInitSelected = CheckVersionFile(versionFileFullPath);
                }
                m_bNewSelected = m_bInitSelected;
                // This is reached only when nothing above threw; on an exception the flag keeps
                // its earlier value, and that value is logged and returned.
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
        /// Creates an empty marker file named as the plugin folder path plus m_sYear; it does
        /// nothing when no year is set.
        /// </summary>
        private void AddVersionFile(string versionFileFullPath)
        {
            if (!String.IsNullOrEmpty(m_sYear))
            {
                versionFileFullPath += m_sYear;
                FileStream fs = File.Create(versionFileFullPath);
                fs.Close();
            }
        }

        /// <summary>
        /// Registers the plugin from the source path stored in HKLM, writes the year marker, then
        /// refreshes the selection flags from whether the dll now exists.
        /// </summary>
        protected bool DoAddMenus(string pLogMessage)
        {
            // When processing is not allowed the method returns before log.Begin, so no log scope
            // is opened.
            if (!m_bCanProcess)
                return false;

            AdminManager.log.Begin(pLogMessage);

            try
            {
                string pluginFileDest = string.Empty;
                string versionFileFullPath = string.Empty;
                string pluginFileSource = string.Empty;
                // When the key or the value is missing, the source stays empty and RegisterPlugin
                // only removes the existing install.
                RegistryKey pluginInstallKey = Registry.LocalMachine.OpenSubKey(m_sNavisworksPluginInstallKey);
                if (pluginInstallKey != null)
                {
                    pluginFileSource = (string)pluginInstallKey.GetValue(NAVISWORKS_PLUGIN_INSTALL_FOLDER);
                    pluginInstallKey.Close();
                }

                bool result = false;
                GetUserDirectory(ref pluginFileDest, ref versionFileFullPath);

                pluginFileDest += m_sNavisworksPluginDll;
                result = RegisterPlugin(pluginFileSource, pluginFileDest);
                // The marker is written after registration because RegisterPlugin deletes and
                // recreates the folder that holds it.
                AddVersionFile(versionFileFullPath);

                m_bInitSelected = File.Exists(pluginFileDest);
                m_bNewSelected = m_bInitSelected;
                // Clearing this flag makes later add or delete calls on this instance return false
                // until the base class sets it again.
                m_bCanProcess = false;

                return result;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }

        /// <summary>
        /// Both outputs are the same folder, e.g. "%AppData%\\Autodesk Navisworks Manage
        /// 2019\\Plugins\\Mirilix.NavisworksRibbon2019\\".
        /// </summary>
        private void GetUserDirectory(ref string userDirectory, ref string versionFileFullPath)
        {
            string appDataDirectory = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            string autodeskFolder = string.Empty;
            string displayName = string.Empty;
            // Uses the same Manage-before-Simulate rule as the constructor, so the folder matches
            // m_sProductName.
            if (_displayName.ToLower().Contains("manage"))
            {
                displayName = "Navisworks Manage";
            }
            else if (_displayName.ToLower().Contains("simulate"))
            {
                displayName = "Navisworks Simulate";
            }
            else
            {
                displayName = "Navisworks";
            }
            autodeskFolder = "\\Autodesk " + displayName + " " + m_sNavisworksVersionYear + "\\Plugins\\";
            userDirectory = appDataDirectory + autodeskFolder + m_sNavisworksPluginFolder + "\\";
            versionFileFullPath = appDataDirectory + autodeskFolder + m_sNavisworksPluginFolder + "\\";
        }

        /// <summary>
        /// Deletes the plugin folder only when CheckVersionFile reports a marker state that counts
        /// as installed. It clears m_bCanProcess only on that path.
        /// </summary>
        protected bool DoDeleteMenus(string pLogMessage)
        {
            if (!m_bCanProcess)
                return false;

            AdminManager.log.Begin(pLogMessage);

            try
            {
                bool pluginFileDeleted = false;
                string versionFileFullPath = string.Empty;
                string pluginFileDest = string.Empty;
                GetUserDirectory(ref pluginFileDest, ref versionFileFullPath);

                pluginFileDest += m_sNavisworksPluginDll;
                // If the version file doesn't exists, then there isn't installed plugins
                if (!CheckVersionFile(versionFileFullPath))
                {
                    // This early return leaves m_bCanProcess set, so the instance can still
                    // process a later call.
                    return true;
                }
                // Removes the whole plugin folder, including the marker files; the result is false
                // when that folder is already absent.
                pluginFileDeleted = UnregisterPlugin(pluginFileDest);

                m_bCanProcess = false;

                return pluginFileDeleted;
            }
            catch (Exception ex)
            {
                AdminManager.log.Err(null, null, ex);
                return false;
            }
            finally
            {
                AdminManager.log.End(null);
            }
        }
        #endregion
    }
}
