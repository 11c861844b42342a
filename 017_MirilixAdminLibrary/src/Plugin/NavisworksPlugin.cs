using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Win32;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Installs one Navisworks ribbon add-in year by copying its files into the per-user roaming
    /// Plugins folder. Versions of the add-in that belong to different Revu years are told apart by
    /// empty marker files named after the year.
    /// </summary>
    public class NavisworksPlugin : MirilixPlugin
    {
        protected const string NAVISWORKS_PROCESS_NAME = "roamer";
        protected string NavisworksRoamingFolder;
        protected string _navisworksYear;
        protected string _displayName;
        protected string _navisworksPluginImplDll;

        public NavisworksPlugin(string navisworksYear, string displayName, string revuYear)
            : base(null, revuYear)
        {
            _navisworksYear = navisworksYear;
            _displayName = displayName;

            // -------------------------------------------------------------------------------------
            // Set product name
            // -------------------------------------------------------------------------------------
            if (displayName.ToLower().Contains("manage"))
            {
                // The trailing space matters because the year is appended directly to this name
                // below. For example, "Navisworks Manage " plus "2022" gives "Navisworks Manage
                // 2022".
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

            // The short name is taken before the year is appended, so it keeps the trailing space
            // and has no year.
            m_sProductShortName = m_sProductName;
            m_sProductVersion = navisworksYear;
            m_sProductName += navisworksYear;
            AppendYear(ref m_sProductName);

            m_sDescription = m_sProductName;

            m_bCanProcessSideBySide = true;
            // This is the per-Revu-year HKLM key that AddMenus reads "InstallFolder" from. Init
            // may still rewrite it through UpdateKeyPath.
            PluginKeyPath = @"SOFTWARE\Mirilix Software\" + revuYear + @"\Plugins\Navisworks\" + navisworksYear;

            // The folder name is also the main DLL's base name. For 2022 the DLL becomes
            // "Mirilix.NavisworksRibbon2022.dll" inside a folder of the same name.
            NavisworksRoamingFolder = "Mirilix.NavisworksRibbon" + navisworksYear;
            _navisworksPluginImplDll = "Mirilix.NavisworksRibbonImpl" + navisworksYear + ".dll";
        }

        public override bool Init()
        {
            AdminManager.log.Begin(Description + @" Plugin.Init");
            // Call this before anything reads PluginKeyPath, because the constructor only sets the
            // unadjusted path.
            UpdateKeyPath(ref PluginKeyPath);

            // -------------------------------------------------------------------------------------
            // Set lists
            // -------------------------------------------------------------------------------------
            m_oProcessList.Add(NAVISWORKS_PROCESS_NAME);

            try
            {
                m_bInitSelected = false;
                m_bNewSelected = false;

                // -------------------------------------------------------------------------------------
                // Check if plugin currently installed and update plugin selected
                // -------------------------------------------------------------------------------------
                string versionFileFullPath = string.Empty;
                string navisworksPluginFile = string.Empty;
                // Both outputs point to the same add-in folder. The marker files live next to the
                // DLL.
                GetUserDirectory(ref navisworksPluginFile, ref versionFileFullPath);
                navisworksPluginFile = Path.Combine(navisworksPluginFile, NavisworksRoamingFolder + ".dll");
                m_bInitSelected = File.Exists(navisworksPluginFile);
                if (m_bInitSelected)
                {
                    // Having the DLL present is not enough, because uninstalling another year
                    // leaves the DLL in place. The marker file decides whether this year shows as
                    // selected.
                    m_bInitSelected = CheckVersionFile(versionFileFullPath);
                }
                m_bNewSelected = m_bInitSelected;

                m_bIsInitialized = true;
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            finally
            {
                AdminManager.log.End(m_bIsInitialized.ToString());
            }

            return m_bIsInitialized;
        }

        public override bool AddMenus()
        {
            if (!m_bCanProcess)
                return false;

            AdminManager.log.Begin(this.Description + " Plugin.AddMenus");

            try
            {
                string destinationFilePath = string.Empty;
                string implFilePath = string.Empty;
                string versionFileFullPath = string.Empty;
                string sourceFilePath = string.Empty;
                string sourceImplFilePath = string.Empty;
                // If the key or value is missing, both source paths stay empty and RegisterPlugin
                // returns false without copying anything.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(PluginKeyPath);
                if (key != null)
                {
                    sourceFilePath = (string) key.GetValue("InstallFolder");
                    // The InstallFolder value points to the Impl DLL. Removing "Impl" from the
                    // name gives the main ribbon DLL in the same folder.
                    sourceImplFilePath = sourceFilePath.Replace("Mirilix.NavisworksRibbonImpl", "Mirilix.NavisworksRibbon");
                    key.Close();
                }

                bool success = false;
                GetUserDirectory(ref destinationFilePath, ref versionFileFullPath);
                implFilePath = destinationFilePath;
                destinationFilePath = Path.Combine(destinationFilePath, NavisworksRoamingFolder + ".dll");
                implFilePath = Path.Combine(implFilePath, _navisworksPluginImplDll);
                // The argument pairs are crossed on purpose. The main DLL goes to
                // destinationFilePath, and the file named in InstallFolder goes to the Impl file
                // name.
                success = RegisterPlugin(sourceImplFilePath, destinationFilePath, sourceFilePath, implFilePath);
                // The marker is written even when the copy failed. This only happens when m_sYear
                // is set.
                AddVersionFile(versionFileFullPath);

                m_bInitSelected = File.Exists(destinationFilePath);
                m_bNewSelected = m_bInitSelected;
                m_bCanProcess = false;

                return success;
            }
            catch (Exception evt) 
            {
                AdminManager.log.Err(null, null, evt);
                return false;
            }
            finally
            {
                AdminManager.log.End();
            }
        }

        /// <summary>
        /// This deletes the whole destination folder first, so File.Copy never meets an existing
        /// file. That also means any earlier marker files are wiped before AddVersionFile recreates
        /// the marker for this year.
        /// </summary>
        private static bool RegisterPlugin(string sourceFilePath, string destinationFilePath, string sourceImplFilePath, string implFilePath)
        {
            bool success = false;

            // Remove any old installs first
            try
            {
                UnregisterPlugin(destinationFilePath);
            }
            catch
            {
                // swallow
            }

            // This check comes after the old folder is removed, so a failed lookup still leaves
            // the add-in uninstalled.
            if (string.IsNullOrEmpty(sourceFilePath))
            {
                return false;
            }

            try
            {
                string sourceDir = Path.GetDirectoryName(sourceFilePath);
                string pluginFolder = Path.GetDirectoryName(destinationFilePath);

                // Create desired directories
                Directory.CreateDirectory(pluginFolder);

                File.Copy(sourceFilePath, destinationFilePath);
                File.Copy(sourceImplFilePath, implFilePath);

                // Only the first level of subfolders is copied, and only the files in them. Deeper
                // nesting and DLLs that sit beside the main one in the source folder are not
                // carried over.
                string[] folderPaths = Directory.GetDirectories(sourceDir);
                if (folderPaths != null)
                {
                    // Copy the directories over - we don't want to copy any DLLs that live at the top level directory with the main plugin folder
                    foreach(var folderPath in folderPaths)
                    {
                        FileInfo tempFileInfo = new FileInfo(folderPath);
                        string subFolderPath = Path.Combine(pluginFolder, tempFileInfo.Name);

                        // Create the directory
                        Directory.CreateDirectory(subFolderPath);

                        // Copy all the files (not folders) over
                        string[] filePaths = Directory.GetFiles(folderPath);
                        if (filePaths != null)
                        {
                            foreach (var fileInPath in filePaths)
                            {
                                string fileOutPath = Path.Combine(subFolderPath, Path.GetFileName(fileInPath));
                                File.Copy(fileInPath, fileOutPath);
                            }
                        }
                    }

                    // Gather language files into the current culture folder, copying the current language first

                    // Get current culture and pull language part from the name
                    string currentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture.Name;
                    // This assumes the culture name is at least two characters long. The invariant
                    // culture has an empty name, so Substring would throw, the catch would swallow
                    // it, and success would stay false.
                    string language = currentCulture.Substring(0, 2);

                    // Generate directories we want to look through
                    string currentCultureDirectory = Path.Combine(pluginFolder, currentCulture);
                    string currentLanguageDirectory = Path.Combine(pluginFolder, language);

                    // Shared hash to track files that were copied
                    HashSet<string> filesCopied = new HashSet<string>();
                    // For a culture like "de-DE", files from "de" are copied first so they win
                    // over the English fallback. The shared set makes later copies skip any file
                    // name that is already present.
                    // Files already shipped in the culture folder are recorded first so they are kept as they are
                    CopyFilesFromFolder(currentCultureDirectory, currentCultureDirectory, filesCopied);
                    CopyFilesFromFolder(currentLanguageDirectory, currentCultureDirectory, filesCopied); // It is possible language and culture directory are the same - use hash to prevent duplicates

                    // Always copy English as a fallback
                    string englishCultureDirectory = Path.Combine(pluginFolder, "en-US");
                    CopyFilesFromFolder(englishCultureDirectory, currentCultureDirectory, filesCopied);
                }

                success = File.Exists(destinationFilePath);
            }
            catch (Exception e)
            {
                AdminManager.log.Err(null, null, e);
            }
            
            return success;
        }

        /// <summary>
        /// Returns how many non-DLL files were handled, counting copies that failed quietly. A
        /// missing source folder gives 0.
        /// </summary>
        protected static int CopyFilesFromFolder(string sourceFolder, string destinationFolder, HashSet<string> filesCopied)
        {
            int copiedFiles = 0;

            if (!Directory.Exists(sourceFolder))
            {
                return copiedFiles;
            }

            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }

            string[] filePaths = Directory.GetFiles(sourceFolder);
            if (filePaths != null)
            {
                foreach (var fileInPath in filePaths)
                {
                    // DLLs are already copied - We are looking for language files here
                    if (Path.GetExtension(fileInPath).ToLower() == ".dll")
                    {
                        continue;
                    }

                    string fileOutPath = Path.Combine(destinationFolder, Path.GetFileName(fileInPath));

                    // Check to see if this file has been copied - We want to copy the current culture language first and then look for language dlls
                    if (filesCopied.Contains(fileOutPath))
                    {
                        continue;
                    }

                    // Don't try to copy file onto itself
                    if (fileInPath != fileOutPath)
                    {
                        try
                        {
                            if (File.Exists(fileOutPath))
                            {
                                File.Delete(fileOutPath);
                            }

                            File.Copy(fileInPath, fileOutPath);
                        }
                        catch
                        {
                            // swallow
                        }
                    }

                    filesCopied.Add(fileOutPath);
                    copiedFiles++;
                }
            }

            return copiedFiles;
        }

        /// <summary>
        /// With a year, only that year's marker counts. Without a year, the plugin is deselected if
        /// any marker from 2015 through the current product year exists, so a later year's install
        /// takes priority.
        /// </summary>
        protected bool CheckVersionFile(string versionFileFullPath)
        {
            bool pluginSelected = true;
            if (!string.IsNullOrEmpty(m_sYear))
            {
                // There is a problem simply checking that the version file is there since the plugin doesn't get removed, just the version file
                // therefore when you install 2015 TSR 6, then install 2016, the install page will show 2015 checked since the version file is there
                // Only the most recently updated plugin should be checked to fix this
                pluginSelected = File.Exists(Path.Combine(versionFileFullPath, m_sYear));
            }
            else
            {
                // Check the latest revu to see if there are any other years of the same plugin installed, if so, we don't want this one checked
                for(int i = 2015; i <= AdminManager.ProductYearFull(); ++i)
                {
                    if (File.Exists(Path.Combine(versionFileFullPath, i.ToString())))
                    {
                        pluginSelected = false;
                        break;
                    }
                }
            }

            return pluginSelected;
        }

        protected void AddVersionFile(string versionFileFullPath)
        {
            // Without a year, no marker is written. That keeps the no-year case in
            // CheckVersionFile reporting this plugin as selected.
            if (!string.IsNullOrEmpty(m_sYear))
            {
                // This file was added specifically for the new installer to see what versions of this plugin are installed, the dll continues to be installed in the old location
                versionFileFullPath = Path.Combine(versionFileFullPath, m_sYear);
                FileStream fs = File.Create(versionFileFullPath);
                fs.Close();
            }
        }

        protected void GetUserDirectory(ref string userDirectory, ref string versionFileFullPath)
        {
            string application = "Navisworks";

            if (_displayName.ToLower().Contains("manage"))
            {
                application += " Manage";
            }
            else if (_displayName.ToLower().Contains("simulate"))
            {
                application += " Simulate";
            }

            // Everything before 2022 is "Autodesk Navisworks 2016" and the patch version is included in the name, in and after 2022 is "Autodesk/Navisworks 2022" and the patch version is not included in the name
            string pluginsFolderName;

            int parsedYear;
            // A year that can't be parsed falls back to the older folder layout. For example,
            // "2022" gives "Autodesk\Navisworks Manage 2022\Plugins", and "2016" gives "Autodesk
            // Navisworks Manage 2016\Plugins".
            if (int.TryParse(_navisworksYear, out parsedYear) && parsedYear > 2021)
            {
                pluginsFolderName = Path.Combine("Autodesk", application + " " + _navisworksYear, "Plugins");
            }
            else
            {
                pluginsFolderName = Path.Combine("Autodesk " + application + " " + _navisworksYear, "Plugins");
            }
            
            // "ApplicationData" maps to the roaming folder
            string roamingFolder = System.Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
            userDirectory = Path.Combine(roamingFolder, pluginsFolderName, NavisworksRoamingFolder);
            versionFileFullPath = Path.Combine(roamingFolder, pluginsFolderName, NavisworksRoamingFolder);
        }

        public override bool DeleteMenus()
        {
            if (!m_bCanProcess)
                return false;

            AdminManager.log.Begin(this.Description + " Plugin.DeleteMenus");

            try
            {
                bool success = false;
                string versionFileFullPath = string.Empty;
                string navisworksPluginFile = string.Empty;
                GetUserDirectory(ref navisworksPluginFile, ref versionFileFullPath);
                navisworksPluginFile = Path.Combine(navisworksPluginFile, NavisworksRoamingFolder + ".dll");
                // If this year's marker is absent, the folder belongs to another year. The method
                // reports success without deleting anything, and m_bCanProcess stays set.
                if (!CheckVersionFile(versionFileFullPath))
                {
                    return true;
                }
                success = UnregisterPlugin(navisworksPluginFile);

                m_bCanProcess = false;

                return success;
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
        }

        /// <summary>
        /// Returns false when the folder doesn't exist or the delete fails. Errors never escape
        /// this method.
        /// </summary>
        public static bool UnregisterPlugin(string pluginFilePath)
        {
            bool success = false;

            try
            {
                // We can just delete the entire directory - the main DLL, foreign folders, and localized folders
                string dirPath = Path.GetDirectoryName(pluginFilePath);
                if (Directory.Exists(dirPath))
                {
                    FileSystemInfo fileInfo = new DirectoryInfo(dirPath);
                    DeleteFileSystemInfo(fileInfo);
                    success = true;
                }
            }
            catch (Exception)
            {
                // swallow
            }

            return success;
        }

        private static void DeleteFileSystemInfo(FileSystemInfo fsi)
        {
            // Read-only attributes are cleared first because Delete would otherwise fail on
            // read-only files. Directories are emptied depth-first, because DirectoryInfo.Delete
            // without recursion needs an empty folder.
            fsi.Attributes = FileAttributes.Normal;
            var di = fsi as DirectoryInfo;

            if (di != null)
            {
                foreach (FileSystemInfo dirInfo in di.GetFileSystemInfos())
                {
                    DeleteFileSystemInfo(dirInfo);
                }
            }

            fsi.Delete();
        }

        /// <summary>
        /// Maps each install folder that contains roamer.exe to its lowercased display name. Only
        /// Manage and Simulate entries match, and the version is matched as a substring. Both the
        /// native and the WOW64 uninstall hives are searched, and a duplicate folder is kept only
        /// once.
        /// </summary>
        public static Dictionary<string, string> GetNavisworksInstallFolders(string version)
        {
            string[] uninstallRegKeys = { @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall", @"SOFTWARE\Wow6432Node\Microsoft\Windows\CurrentVersion\Uninstall" };
            RegistryKey key;

            Dictionary<string, string> navisworksFolders = new Dictionary<string, string>();

            foreach (string regKeyPath in uninstallRegKeys)
            {
                //open the uninstall key for the local machine
                key = Registry.LocalMachine.OpenSubKey(regKeyPath);
                if (key != null)
                {
                    string[] subKeyNames = key.GetSubKeyNames();
                    foreach (string subKeyName in subKeyNames)
                    {
                        RegistryKey subKey = key.OpenSubKey(subKeyName);
                        if (subKey != null)
                        {
                            string displayName = (string)subKey.GetValue("DisplayName");
                            string installLocation = (string)subKey.GetValue("InstallLocation");

                            if (!string.IsNullOrEmpty(displayName) && !string.IsNullOrEmpty(installLocation))
                            {
                                displayName = displayName.ToLower();

                                if (displayName.Contains("navisworks") &&
                                    (displayName.Contains("manage") || displayName.Contains("simulate")) &&
                                    displayName.Contains(version))
                                {
                                    string navisworksInstallFolder = installLocation;

                                    // The trailing backslash keeps dictionary keys in one form, so
                                    // the same folder listed in both hives counts once.
                                    if (!installLocation.EndsWith("\\"))
                                    {
                                        navisworksInstallFolder += "\\";
                                    }

                                    if (File.Exists(navisworksInstallFolder + "roamer.exe") && !navisworksFolders.ContainsKey(navisworksInstallFolder))
                                    {
                                        navisworksFolders.Add(navisworksInstallFolder, displayName);
                                    }
                                }
                            }

                            subKey.Close();
                        }
                    }

                    key.Close();
                }
            }

            return navisworksFolders;
        }


        protected static void CopyFilesForDebugMode(string navPluginFolder, string navDestFolder)
        {
            
        }

        public override bool CheckInstallFlags(int pInstFlags)
        {
            return ((pInstFlags & INSTALL_FLAG_NAVISWORKS) > 0);
        }
    }
}
