/*
 * Resolves the per-user stamp folder and summary-template folder from the current user's registry,
 * falling back to machine-wide defaults under CommonApplicationData. The default and legacy paths
 * are computed once and cached in static fields for the life of the process. GetStampFolder also
 * migrates .brx and .pdf files from a legacy stamp folder into the new one and then records
 * Version 2.0. SetStampFolder writes the user's choice and raises OnStampDirectoryChange.
 * GetStampList and GetDefaultStamp enumerate stamp files in the folder that GetStampFolder
 * resolves.
 */
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.Dependencies;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Stamp
{
    public static class StampUtil
    {

        #region Constants and Members

        /// <summary>
        /// Both key paths include the brand's ProductYear and are built once during type
        /// initialization, so UtilitiesFactory.Worker must be usable before any member of this
        /// class is first touched.
        /// </summary>
        private static readonly String REG_TEXT_STAMP = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\TextStampEx";
        private static readonly String REG_STAMP_EDITOR = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\StampEditor";
        private const string DEFAULT_STAMP = @"ForReview.pdf";
        private const string KEY_TEMPLATE_FOLDER = @"TemplateFolder";
        private const string KEY_SUMMARY_TEMPLATE_FOLDER = @"SummaryTemplateFolder";
        private const string KEY_VERSION = @"Version";
        private const string KEY_PATH = @"Path";
        /// <summary>
        /// Cached results. Null means not computed yet, and a language change after the first call
        /// is not reflected until the process restarts.
        /// </summary>
        private static String DEFAULT_PATH = null;
        private static String LEGACY_PATH = null;
        private static String DEFAULT_SUMMARY_TEMPLATE_PATH = null;
        /// <summary>
        /// Extensions enumerated by GetStampList, .brx first and then .pdf.
        /// </summary>
        private static String[] SUPPORTED_EXTENSIONS = new String[] { ".brx", ".pdf" };
        #endregion Constants and Members

        #region Event Handlers

        public delegate void StampHandler(String pFileName);
        /// <summary>
        /// Raised by SetStampFolder with the folder that was just written.
        /// </summary>
        public static event StampHandler OnStampDirectoryChange;

        #endregion Event Handlers


        /// <summary>
        /// Returns the machine-wide default, CommonApplicationData\Mirilix Software\Mirilix
        /// Revu\&lt;ProductYear&gt;\Stamps. Any language other than "en" adds a subfolder, e.g.
        /// ...\Stamps\de. The folder is not required to exist.
        /// </summary>
        public static string GetDefaultStampFolder()
        {
            if (DEFAULT_PATH == null)
            {
                RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software");
                if (revuKey != null)
                {
                    var names = new List<string>(revuKey.GetSubKeyNames());
                    names.Contains(UtilitiesFactory.Worker.GetBrand().ProductYear);
                    revuKey.Close();
                }

                // Example: with ProductYear "2021" the result ends in ...\2021\Stamps under
                // CommonApplicationData.
                string folder = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $@"Mirilix Software\Mirilix Revu\{UtilitiesFactory.Worker.GetBrand().ProductYear}\Stamps");

                string langCode = LocalizationUtil.GetLanguageCode();
                // The language subfolder is appended whether or not it exists, unlike the legacy
                // lookup, which uses it only when it exists.
                if (langCode != "en")
                {
                    folder = System.IO.Path.Combine(folder, langCode);
                }
                DEFAULT_PATH = folder;
            }

            return DEFAULT_PATH;
        }

        /// <summary>
        /// Searches older install locations from MajorVersion - 1 downward and caches the first
        /// existing folder. If nothing is found and nothing throws, LEGACY_PATH stays null, so the
        /// search runs again on the next call.
        /// </summary>
        private static string GetLegacyStampFolder()
        {
            if (!(LEGACY_PATH is null)) return LEGACY_PATH;

            try
            {
                // {0} is filled with a product subfolder and {1} with an optional Samples
                // subfolder before the final Stamps part.
                const string kBaseSpecificPath = @"{0}{1}Stamps";
                var kBasePath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Mirilix Software\\" + kBaseSpecificPath;
                string path = null;

                var productFolder = @"Mirilix Revu\";
                var majorVersion = UtilitiesFactory.Worker.GetBrand().MajorVersion;
                // Example with major version 21: this checks ...\Mirilix Revu\2020\Stamps, then
                // 2019, and so on down to 2016. From 15 down to 10 it checks the folder without a
                // year, then ...\Mirilix Software\Stamps, then Pushbutton PDF\Samples\Stamps.
                while (majorVersion > 10)
                {
                    --majorVersion;

                    // Versions above 15 use a year folder built by prefixing "20", so 19 becomes
                    // "2019\". Lower versions share the folder without a year.
                    if (majorVersion > 15)
                    {
                        path = string.Format(kBasePath, productFolder + $@"20{majorVersion}\", "");
                    }
                    else
                    {
                        path = string.Format(kBasePath, productFolder, "");
                    }

                    if (Directory.Exists(path))
                    {
                        LEGACY_PATH = path;
                        break;
                    }
                    else if (majorVersion < 16) // Pushbutton PDF
                    {
                        path = string.Format(kBasePath, "", "");
                        if (Directory.Exists(path))
                        {
                            LEGACY_PATH = path;
                            break;
                        }

                        path = string.Format(kBasePath, "Pushbutton PDF\\", "Samples\\");

                        if (Directory.Exists(path))
                        {
                            LEGACY_PATH = path;
                            break;
                        }
                    }
                }

                string langCode = LocalizationUtil.GetLanguageCode();
                // A language subfolder replaces the found path only when that subfolder exists;
                // otherwise the folder without a language part is kept.
                if (langCode != "en" && !string.IsNullOrEmpty(LEGACY_PATH))
                {
                    path = System.IO.Path.Combine(LEGACY_PATH, langCode);

                    if (Directory.Exists(path))
                    {
                        LEGACY_PATH = path;
                    }
                }
            }
            catch (Exception)
            {
                // Any exception during the search caches this fixed path, so later calls return it
                // without searching.
                LEGACY_PATH = @"C:\Stamps";
            }

            return LEGACY_PATH;
        }

        /// <summary>
        /// Same construction as the default stamp folder, with SummaryTemplates as the last part
        /// and the language subfolder appended unconditionally.
        /// </summary>
        public static string GetDefaultTemplateFolder()
        {
            if (DEFAULT_SUMMARY_TEMPLATE_PATH == null)
            {
                RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software");
                if (revuKey != null)
                {
                    var names = new List<string>(revuKey.GetSubKeyNames());
                    names.Contains(UtilitiesFactory.Worker.GetBrand().ProductYear);
                    revuKey.Close();
                }

                DEFAULT_SUMMARY_TEMPLATE_PATH = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), $@"Mirilix Software\Mirilix Revu\{UtilitiesFactory.Worker.GetBrand().ProductYear}\SummaryTemplates");

                string langCode = LocalizationUtil.GetLanguageCode();
                if (langCode != "en")
                {
                    DEFAULT_SUMMARY_TEMPLATE_PATH = System.IO.Path.Combine(DEFAULT_SUMMARY_TEMPLATE_PATH, langCode);
                }
            }

            return DEFAULT_SUMMARY_TEMPLATE_PATH;
        }

        /// <summary>
        /// Order: the registry value TemplateFolder wins, unless it is empty or matches the legacy
        /// folder, in which case the default folder is used. A missing folder is created; if that
        /// fails, the default folder is used, and if that cannot be created either, the key is
        /// closed and the exception rethrown. A pending upgrade then copies legacy stamps.
        /// </summary>
        public static string GetStampFolder()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);
            string ret = null;
            string defaultFolder = GetDefaultStampFolder();

            string legacyFolder = GetLegacyStampFolder();

            if (key != null)
            {
                bool needsUpgrade = false;

                ret = (string)key.GetValue(KEY_TEMPLATE_FOLDER, null);
                if (string.IsNullOrEmpty(ret))
                {
                    ret = defaultFolder;

                    // An empty TemplateFolder triggers the upgrade only when no Version value has
                    // been written yet, so the migration runs once for such users.
                    if (string.IsNullOrEmpty((string)key.GetValue(KEY_VERSION, null)))
                    {
                        needsUpgrade = true;
                    }
                }
                else if (string.Equals(ret, legacyFolder, StringComparison.OrdinalIgnoreCase))
                {
                    ret = defaultFolder;
                    // This branch sets the upgrade flag whatever Version holds, so it repeats on
                    // every call while the registry still names the legacy folder. Files that
                    // already exist are skipped on those later runs.
                    needsUpgrade = true;
                }

                // only create default stamp folder and copy files if needed
                if (!Directory.Exists(ret))
                {
                    try
                    {
                        Directory.CreateDirectory(ret);
                    }
                    catch (Exception)
                    {
                        // When ret was already the default folder, creating it is simply retried
                        // once.
                        ret = defaultFolder;
                        if (!Directory.Exists(ret))
                        {
                            try
                            {
                                Directory.CreateDirectory(ret);
                            }
                            catch
                            {
                                // Closed before rethrowing so that the registry handle is released
                                // on this exit path too.
                                key.Close();
                                throw;
                            }
                        }
                    }
                }

                if (needsUpgrade)
                {
                    try
                    {
                        // Skipped when there is no legacy folder, including when
                        // GetLegacyStampFolder returned null.
                        if (Directory.Exists(legacyFolder) && Directory.Exists(ret))
                        {
                            String[] settings_files = BBDirectory.GetFilesSafe(legacyFolder, @"*.brx");
                            String[] stamp_files = BBDirectory.GetFilesSafe(legacyFolder, @"*.pdf");
                            List<String> ls_files = new List<string>();
                            if (settings_files != null && settings_files.Length != 0)
                                ls_files.AddRange(settings_files);
                            if (stamp_files != null && stamp_files.Length != 0)
                                ls_files.AddRange(stamp_files);

                            foreach (String file in ls_files)
                            {
                                string stamp = System.IO.Path.Combine(ret, System.IO.Path.GetFileName(file));
                                try
                                {
                                    // Files already present in the new folder are never
                                    // overwritten, and a failure on one file does not stop the
                                    // others.
                                    if (!File.Exists(stamp))
                                    {
                                        File.Copy(file, stamp);
                                    }

                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    catch
                    {
                    }

                    // Written after the copy attempt whatever its outcome, so a failed migration
                    // is not retried through the empty-TemplateFolder branch.
                    key.SetValue(KEY_VERSION, @"2.0");
                }

                key.Close();
            }

            return ret;
        }

        /// <summary>
        /// The event is raised even when the key is null. Any exception, from the registry or from
        /// a handler, is swallowed, and a throwing handler stops the remaining subscribers from
        /// being called.
        /// </summary>
        public static void SetStampFolder(string pFolder)
        {
            try
            {
                RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);
                if (key != null)
                using (key)
                {
                    key.SetValue(KEY_TEMPLATE_FOLDER, pFolder);
                }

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
        /// Unlike the stamp folder, only a null registry value falls back to the default, and there
        /// is no migration. An empty string fails creation, because CreateDirectory rejects an
        /// empty path, and that failure leads to the default folder instead.
        /// </summary>
        public static string GetTemplateFolder()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);
            string ret = null;
            string defaultFolder = GetDefaultTemplateFolder();

            if (key != null)
            {
                ret = (string)key.GetValue(KEY_SUMMARY_TEMPLATE_FOLDER, null);
                if (ret == null)
                {
                    ret = defaultFolder;
                }

                if (!Directory.Exists(ret))
                {
                    try
                    {
                        Directory.CreateDirectory(ret);
                    }
                    catch(Exception)
                    {
                        ret = defaultFolder;
                        if (!Directory.Exists(ret))
                        {
                            try
                            {
                                Directory.CreateDirectory(ret);
                            }
                            catch
                            {
                                // Closed before rethrowing so that the registry handle is released
                                // on this exit path too.
                                key.Close();
                                throw;
                            }
                        }
                    }
                }

                key.Close();
            }

            return ret;
        }

        /// <summary>
        /// Prefers ForReview.pdf in the resolved stamp folder. Otherwise it returns any one PDF
        /// from GetStampList, whose HashSet order is unspecified, or null when the folder holds
        /// none.
        /// </summary>
        public static string GetDefaultStamp()
        {
            String fileName = System.IO.Path.Combine(GetStampFolder(), DEFAULT_STAMP);
            if (File.Exists(fileName))
            {
                return fileName;
            }
            else
            {
                return GetStampList().FirstOrDefault();
            }
        }

        public static HashSet<String> GetStampList()
        {
            // Only PDF stamps are listed, through the default argument of the overload below.
            return GetStampList(GetStampFolder());
        }

        /// <summary>
        /// Returns full paths of files with supported extensions. With onlyPDFStamps, which is the
        /// default, only ".pdf" is kept and the comparison ignores case, so "A.PDF" is kept too.
        /// </summary>
        public static HashSet<String> GetStampList(String pPath, Boolean onlyPDFStamps = true)
        {
            // A HashSet, so a path that both extension queries return is listed once.
            HashSet<String> ret = new HashSet<String>();
            foreach(var fileExt in SUPPORTED_EXTENSIONS)
            {
                foreach (var file in BBDirectory.GetFilesSafe(pPath, "*" + fileExt))
                {
                    // With onlyPDFStamps false, every path returned for either pattern is kept
                    // without any further extension check.
                    if (onlyPDFStamps == false)
                    {
                        ret.Add(file);
                    }
                    else if (System.IO.Path.GetExtension(file).Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                    {
                        ret.Add(file);
                    }
                }
            }
            return ret;
        }
    }
}
