using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Mirilix.Core.Utilities;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;

namespace DradeZa.Util
{
    public static class StampUtil
    {
        public delegate void StampHandler(string pFileName);
        /// <summary>
        /// Fired if the default stamp directory changes
        /// </summary>
        public static event StampHandler OnStampDirectoryChange;

        /// <summary>
        /// The registry key includes the product year, so each year's settings are read and written
        /// separately.
        /// </summary>
        private static readonly string REG_TEXT_STAMP = "Software\\Mirilix Software\\" + UtilitiesFactory.Worker.GetBrand().ProductYear + "\\Plugins\\TextStampEx";

        private const string DEFAULT_STAMP = "ForReview.pdf";
        private static string DEFAULT_PATH = null;
        private static string LEGACY_PATH = null;
        private static string DEFAULT_SUMMARY_TEMPLATE_PATH = null;
        /// <summary>
        /// Order only affects which files are listed first. The result is a set, so a file is never
        /// listed twice.
        /// </summary>
        private static string[] SUPPORTED_EXTENSIONS = new string[] { ".brx", ".pdf" };
        private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        private const string KEY_SUMMARY_TEMPLATE_FOLDER = "SummaryTemplateFolder";
        private const string KEY_VERSION = "Version";


        private struct TemplateFolderInfo
        {
            public string TemplateFolder;
            public string Version;
        }

        /// <summary>
        /// Gets the legacy MY Documents stamp folder without accounting for custom stamp library folder or if it exists.
        /// </summary>
        private static string GetLegacyStampFolder()
        {
            // A found path, or the fallback after an exception, is cached for the process. If
            // nothing is found, the value stays null, so the search runs again on the next call.
            if (LEGACY_PATH == null)
            {
                try
                {
                    string PATH = System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mirilix Software\{0}{1}Stamps";
                    string temp = null;
                    const string PRODUCT_NAME = "Mirilix Revu\\";

                    var revuMajor = UtilitiesFactory.Worker.GetBrand().MajorVersion;
                    // The version is decremented before it is used, so the search starts one major
                    // version below the current one and stops after checking 10. The first folder
                    // that exists wins.
                    while (revuMajor > 10)
                    {
                        revuMajor--;

                        if (revuMajor > 19)
                        {
                            temp = string.Format(PATH, PRODUCT_NAME + string.Format("{0}\\", revuMajor), "");
                        }
                        else if (revuMajor > 15)
                        {
                            temp = string.Format(PATH, PRODUCT_NAME + string.Format("20{0}\\", revuMajor), "");
                        }
                        else
                        {
                            temp = string.Format(PATH, PRODUCT_NAME, "");
                        }

                        if (Directory.Exists(temp))
                        {
                            LEGACY_PATH = temp;
                            break;
                        }

                        // Versions below 16 also check two older folder layouts after the
                        // versioned one.
                        if (revuMajor < 16)
                        {
                            temp = string.Format(PATH, "", "");
                            if (Directory.Exists(temp))
                            {
                                LEGACY_PATH = temp;
                                break;
                            }

                            temp = string.Format(PATH, "Pushbutton PDF\\", "Samples\\");
                            if (Directory.Exists(temp))
                            {
                                LEGACY_PATH = temp;
                                break;
                            }
                        }
                    }

                    string code = LocalizationUtil.GetLanguageCode();
                    // A language subfolder is used only if it exists. Otherwise the base legacy
                    // folder is kept.
                    if (code != "en" && (!string.IsNullOrEmpty(LEGACY_PATH)))
                    {
                        temp = Path.Combine(LEGACY_PATH, code);
                        if (Directory.Exists(temp))
                        {
                            LEGACY_PATH = temp;
                        }
                    }
                }
                catch (Exception)
                {

                    LEGACY_PATH = @"C:\Stamps";

                }
            }
            return LEGACY_PATH;
        }

        /// <summary>
        /// Gets the default summary template folder 
        /// </summary>
        public static string GetDefaultTemplateFolder()
        {
            if (DEFAULT_SUMMARY_TEMPLATE_PATH == null)
            {
                // Cached on first call. The language code is resolved once, so a later change of
                // language has no effect until restart.
                DEFAULT_SUMMARY_TEMPLATE_PATH = Path.Combine(System.Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"Mirilix Software\Mirilix Revu\{0}\SummaryTemplates", UtilitiesFactory.Worker.GetBrand().ProductYear));

                string code = LocalizationUtil.GetLanguageCode();
                if (code != "en")
                {
                    DEFAULT_SUMMARY_TEMPLATE_PATH = Path.Combine(DEFAULT_SUMMARY_TEMPLATE_PATH, code);
                }
            }
            return DEFAULT_SUMMARY_TEMPLATE_PATH;
        }


        /// <summary>
        /// Gets the legacy stamp location from Registry.
        /// </summary>
        /// <returns>The stamp template folder path if previously client has set one</returns>
        private static TemplateFolderInfo GetLegacyStampTemplateFolderFromRegistry()
        {
            // Get Custom folder for stamps from registry (if applicable)
            TemplateFolderInfo folderInfo;
            folderInfo = new TemplateFolderInfo();
            // CreateSubKey opens the key or creates it, so an empty key can appear even when this
            // only reads.
            using (var key = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP))
            {
                if (key != null)
                {
                    folderInfo.TemplateFolder = (string)key.GetValue(KEY_TEMPLATE_FOLDER);
                    folderInfo.Version = (string)key.GetValue(KEY_VERSION);
                }
            }
            return folderInfo;
        }

        private static TemplateFolderInfo GetStampFolderFromPreferencesOrRegistry()
        {
            string path = APreferences.Keg.StampFolder;

            // A folder set in preferences is reported with version "2.1". Only when no folder is
            // set there does the registry entry decide, and its version can then be empty.
            if (string.IsNullOrWhiteSpace(path))
            {
                return GetLegacyStampTemplateFolderFromRegistry();
            }
            return new TemplateFolderInfo
            {
                TemplateFolder = path,
                Version = "2.1"
            };
        }

        private static void SetLegacyStampTemplateFolderVersionInRegistry(string version)
        {
            using (var key = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP))
            {
                if (key == null)
                {
                    return;
                }
                key.SetValue(KEY_VERSION, "2.0");
            }

        }

        /// <summary>
        /// Get the default Stamp location for the Toolchest.
        /// This includes Culture Specific Documents/Mirilix Revu/{StampYear}/Stamps folder
        /// All languages except english and having a language specific stamps folder should have their
        /// folder's stamps imported into the new default stamp folder. (unless they are existing pdf, brx files with the same name)
        /// </summary>
        public static string GetDefaultStampFolder()
        {
            if (DEFAULT_PATH == null)
            {
                // Same caching and language rule as the summary template folder: English uses the
                // base folder and other languages use a code subfolder.
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), string.Format(@"Mirilix Software\Mirilix Revu\{0}\Stamps", UtilitiesFactory.Worker.GetBrand().ProductYear));

                string code = LocalizationUtil.GetLanguageCode();
                if (code != "en")
                { // Don't add "localized/xx" to english version
                    folder = Path.Combine(folder, code);
                }
                DEFAULT_PATH = folder;
            }
            return DEFAULT_PATH;
        }


        /// <summary>
        /// Get the stamp folder for the toolchest.
        /// This does not enume stamps within the stamp folder but is the folder to be used by the toolchest or Custom Stamp button.
        /// By default this is the new default stamp folder.
        /// 
        /// Stamp folder will be reset to default folder in the following maner:
        /// No stamp folder in pref and no stamp folder in Keg.xml - default stamp folder
        /// No stamp folder in pref and existing legacy stamp folder - default stamp folder
        /// stamp folder has been set to anything other than the default - respect the set stamp folder.
        /// 
        /// There is no way of telling if the user has set the stamp folder to the legacy
        /// value so such a custom path is overwritten.
        /// </summary>
        public static string GetStampFolder()
        {
            string defaultPath = GetDefaultStampFolder();
            string legacyPath = GetLegacyStampFolder();
            bool folderWasReset = false;

            // An empty folder with no version means the folder was never set, so stamps are copied
            // across. An empty folder with a version still uses the default but copies nothing. A
            // folder equal to the legacy path, compared without case, is moved to the default.
            var temp = GetStampFolderFromPreferencesOrRegistry();
            string stampFolder = temp.TemplateFolder;
            if (string.IsNullOrEmpty(temp.TemplateFolder))
            {
                stampFolder = defaultPath;
                // This means it was never set in stamp location properties 
                // So make sure we copy over existing stamps
                if (string.IsNullOrEmpty(temp.Version))
                {
                    folderWasReset = true;
                }
            }
            else if (stampFolder.Equals(legacyPath, StringComparison.OrdinalIgnoreCase))
            {
                // current value was not set, set to default
                stampFolder = defaultPath;
                folderWasReset = true;
            }

            // If the chosen folder cannot be created, the default is used instead. A failure to
            // create the default is not caught and reaches the caller.
            if (!Directory.Exists(stampFolder))
            {
                try
                {
                    Directory.CreateDirectory(stampFolder);
                }
                catch (Exception)
                {
                    stampFolder = defaultPath;
                    if (!Directory.Exists(stampFolder))
                    {
                        Directory.CreateDirectory(stampFolder);
                    }
                }
            }

            if (folderWasReset)
            {
                // Regardless of how we got the stamp folder we need to update the version
                // so that we don't hijack some else client set stamp location.
                try
                {
                    // Make sure legacy and new stamp folders exist
                    if (Directory.Exists(legacyPath) && Directory.Exists(stampFolder))
                    {
                        // No straight-up copy method, filters by extension needed
                        var filesBRX = BBDirectory.GetFilesSafe(legacyPath, "*.brx");
                        // Both extension lists are merged so .brx and .pdf stamps are copied in
                        // one pass.
                        var filesPDF = BBDirectory.GetFilesSafe(legacyPath, "*.pdf");
                        var filesAll = new List<string>();
                        if (filesBRX != null && filesBRX.Length > 0)
                        {
                            filesAll.AddRange(filesBRX);
                        }
                        if (filesPDF != null && filesPDF.Length > 0)
                        {
                            filesAll.AddRange(filesPDF);
                        }
                        // Perform the file copy if file does not exist in new stamp location
                        foreach (var currFullSourcePath in filesAll)
                        {
                            // Build source and destination path
                            string dest = Path.Combine(stampFolder, Path.GetFileName(currFullSourcePath));
                            try
                            {
                                // Existing files in the new folder are never overwritten. Each
                                // copy fails on its own without stopping the rest.
                                if (!File.Exists(dest))
                                {
                                    File.Copy(currFullSourcePath, dest);
                                }
                            }
                            catch
                            {
                                // Do nothing if we can't copy existing stamps to new location
                            }
                        }
                    }
                }
                catch
                {
                    // Do nothing if we can't copy existing stamps to new location
                }

                // Lastly set legacy registry value/key version to "2.0"
                SetLegacyStampTemplateFolderVersionInRegistry("2.0");
            }

            return stampFolder;
        }

        /// <summary>
        /// Sets the users custom stamp and summary template folder
        /// </summary>
        /// <param name="pFolder"></param>
        public static void SetStampFolder(string pFolder)
        {
            // Any failure, including one from an event handler, is swallowed, so callers get no
            // error.
            try
            {
                // Save out custom folder for stamps to Preferences
                APreferences.Keg.StampFolder = pFolder;

                // Fire change event
                if (OnStampDirectoryChange != null)
                {
                    OnStampDirectoryChange(pFolder);
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Gets the template summary folder for the toolchest.
        /// This does not enume templates within the template folder but is the folder to be used by the toolchest or Export Summary button.
        /// By default this is the new default template folder.
        /// 
        /// Template folder will be reset to default folder in the following maner:
        /// No template folder in pref  - default template folder
        /// </summary>
        public static string GetTemplateFolder()
        {
            string defaultPath = GetDefaultTemplateFolder();
            // The summary template folder comes from the same setting as the stamp folder. Only a
            // null value falls back to the default, so an empty string is passed on to
            // Directory.Exists as it is.
            string path = GetStampFolderFromPreferencesOrRegistry().TemplateFolder;

            if (path == null)
            {
                path = defaultPath;
            }

            if (!Directory.Exists(path))
            {
                try
                {
                    Directory.CreateDirectory(path);
                }
                catch (Exception)
                {
                    // Can't create directory where user wants it? Create it at default.
                    path = defaultPath;
                    if (!Directory.Exists(path))
                    {
                        Directory.CreateDirectory(path);
                    }
                }
            }
            return path;
        }
        /// <summary>
        /// Gets the default stamp, ForReview.pdf.
        /// If ForReview.pdf doesn't exist, will take the first found. This should fix upgrade issues.
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultStamp()
        {
            // GetStampFolder may create folders and copy legacy stamps as a side effect.
            var stamp = Path.Combine(GetStampFolder(), DEFAULT_STAMP);
            if (File.Exists(stamp))
            {
                return stamp;
            }
            else
            {
                // If there are no stamps, this returns null. The set has no defined order, so
                // which stamp counts as first is not fixed.
                return GetStampList().FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the file paths for the stamps within the current stamp folder.
        /// </summary>
        /// <returns></returns>
        private static HashSet<string> GetStampList()
        {
            return GetStampList(GetStampFolder());
        }

        /// <summary>
        /// Gets file paths for the stamps within the specified folder.
        /// </summary>
        public static HashSet<string> GetStampList(string pPath, bool onlyPDFStamps = true)
        {
            // By default only .pdf files are returned. The extension is compared without case, so
            // ".pdf" and ".PDF" both match.
            var ret = new HashSet<string>();
            foreach (var ext in SUPPORTED_EXTENSIONS)
            {
                foreach (var path in BBDirectory.GetFilesSafe(pPath, "*" + ext))
                {
                    // Don't allow brx stamps, unless explicitly requested.
                    if (!onlyPDFStamps)
                    {
                        ret.Add(path);
                    }
                    else if (Path.GetExtension(path).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        ret.Add(path);
                    }
                }
            }
            return ret;
        }
    }
}
