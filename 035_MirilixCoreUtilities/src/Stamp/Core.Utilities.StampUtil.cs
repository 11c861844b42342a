using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Mirilix.Core.Utilities.Stamp
{
    public static class StampUtil
    {
        // Registry key folders.
        private static readonly string REG_TEXT_STAMP = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\TextStampEx";
        private static readonly string REG_STAMP_EDITOR = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\StampEditor";

        private static string DEFAULT_PATH = null;
        private static string LEGACY_PATH = null;
        private static string DEFAULT_SUMMARY_TEMPLATE_PATH = null;
        private static string[] SUPPORTED_EXTENSIONS = new string[] { ".brx", ".pdf" };

        // Registry keys.
        private const string DEFAULT_STAMP = @"ForReview.pdf";
        private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        private const string KEY_SUMMARY_TEMPLATE_FOLDER = "SummaryTemplateFolder";    // Summary Enterprise Template Folder
        private const string KEY_VERSION = "Version";
        private const string KEY_PATH = "Path";

        // Stamp Room Event can be used to notify subscribers that the stamp directory changes.
        public delegate void StampHandler(string pFileName);
        public static event StampHandler OnStampDirectoryChange;

        /// <summary>
        /// The path is computed once and cached for the life of the process. Language or brand
        /// changes made later are not picked up.
        /// </summary>
        public static string GetDefaultStampFolder()
        {
            if (DEFAULT_PATH == null)
            {
                RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software");
                if (revuKey != null)
                {
                    // The result of this Contains check is discarded. Only the registry open and
                    // close take place.
                    List<string> revuSubKeys = new List<string>(revuKey.GetSubKeyNames());
                    revuSubKeys.Contains(UtilitiesFactory.Worker.GetBrand().ProductYear);
                    revuKey.Close();
                }

                string strFolder = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    string.Format("Mirilix Software\\Mirilix Revu\\{0}\\Stamps", UtilitiesFactory.Worker.GetBrand().ProductYear));

                string strLanguageCode = LocalizationUtil.GetLanguageCode();
                // English stamps live directly in the year folder. Any other language gets its own
                // subfolder, for example "...\Stamps\de".
                if (strLanguageCode != "en")
                {
                    strFolder = Path.Combine(strFolder, strLanguageCode);
                }
                DEFAULT_PATH = strFolder;
            }

            return DEFAULT_PATH;
        }

        private static string GetLegacyStampFolder()
        {
            if (LEGACY_PATH == null)
            {
                try
                {
                    string strPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mirilix Software\{0}{1}Stamps";

                    string strTemp = null;
                    string strBasePath = "Mirilix Revu\\";

                    int versionNumber = UtilitiesFactory.Worker.GetBrand().MajorVersion;

                    // This walks down from the current major version and stops before 10. Versions
                    // above 15 check a year-named folder. For example, major 18 tries
                    // "...\Mirilix Revu\2017\Stamps" first. Lower versions try the unversioned
                    // folders.
                    while (versionNumber > 10)
                    {
                        versionNumber--;

                        if (versionNumber > 15)
                        {
                            // The legacy template uses a different vendor folder from the new
                            // default. With both placeholders filled, strPath becomes
                            // "...\Mirilix Software\Mirilix Revu\2017\Stamps".
                            strTemp = string.Format(strPath, strBasePath + string.Format(@"20{0}\", versionNumber), "");
                        }
                        else
                        {
                            strTemp = string.Format(strPath, strBasePath, "");
                        }

                        if (Directory.Exists(strTemp))
                        {
                            LEGACY_PATH = strTemp;
                            break;
                        }

                        if (versionNumber < 16)
                        {
                            strTemp = string.Format(strPath, "", "");
                            if (Directory.Exists(strTemp))
                            {
                                LEGACY_PATH = strTemp;
                                break;
                            }

                            // The last fallback fills both placeholders, giving "...\Mirilix
                            // Software\Pushbutton PDF\Samples\Stamps".
                            strTemp = string.Format(strPath, @"Pushbutton PDF\", @"Samples\");
                            if (Directory.Exists(strTemp))
                            {
                                LEGACY_PATH = strTemp;
                                break;
                            }
                        }
                    }

                    string strLanguageCode = LocalizationUtil.GetLanguageCode();
                    // The language subfolder is used only when it exists, so a missing localized
                    // folder keeps the base legacy path.
                    if (strLanguageCode != "en" && !string.IsNullOrEmpty(LEGACY_PATH))
                    {
                        strTemp = Path.Combine(LEGACY_PATH, strLanguageCode);
                        if (Directory.Exists(strTemp))
                        {
                            LEGACY_PATH = strTemp;
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure while probing gives a fixed path that is cached like a found
                    // one, so later calls do not probe again.
                    LEGACY_PATH = @"C:\Stamps";
                }
            }

            // When nothing matches, this returns null, and null is not cached, so the search runs
            // again on the next call.
            return LEGACY_PATH;
        }


        public static string GetDefaultTemplateFolder()
        {
            if (DEFAULT_SUMMARY_TEMPLATE_PATH == null)
            {
                RegistryKey revuKey = Registry.LocalMachine.OpenSubKey(@"Software\Mirilix Software");
                if (revuKey != null)
                {
                    List<string> revuSubKeys = new List<string>(revuKey.GetSubKeyNames());
                    revuSubKeys.Contains(UtilitiesFactory.Worker.GetBrand().ProductYear);
                    revuKey.Close();
                }

                DEFAULT_SUMMARY_TEMPLATE_PATH = System.IO.Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    string.Format("Mirilix Software\\Mirilix Revu\\{0}\\SummaryTemplates", UtilitiesFactory.Worker.GetBrand().ProductYear));

                string strLanguageCode = LocalizationUtil.GetLanguageCode();
                // As with the stamp folder, only non-English languages get a language subfolder.
                if (strLanguageCode != "en")
                {
                    DEFAULT_SUMMARY_TEMPLATE_PATH = Path.Combine(DEFAULT_SUMMARY_TEMPLATE_PATH, strLanguageCode);
                }

            }

            return DEFAULT_SUMMARY_TEMPLATE_PATH;
        }


        /// <summary>
        /// Method to retrieve the folder path currently saved to the registry.
        /// If one does not exist, the default is returned.
        /// </summary>
        /// <returns></returns>
        public static string GetStampFolder()
        {
            // CreateSubKey opens the key or creates it, and the key is written to further down, so
            // it is opened writable rather than with OpenSubKey.
            RegistryKey revuKey = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);

            string strPath = null;
            string strDefaultPath = GetDefaultStampFolder();
            string strLegacyPath = GetLegacyStampFolder();

            if (revuKey != null)
            {
                bool bCopy = false;

                strPath = (string)revuKey.GetValue(KEY_TEMPLATE_FOLDER, null);
                if (string.IsNullOrEmpty(strPath))
                {
                    strPath = strDefaultPath;

                    // With no folder saved, stamps are copied only when Version is also empty,
                    // which is the first run for this user.
                    if (string.IsNullOrEmpty((string)revuKey.GetValue(KEY_VERSION, null)))
                    {
                        bCopy = true;
                    }
                }
                else if (strPath.Equals(strLegacyPath, StringComparison.OrdinalIgnoreCase))
                {
                    // If still using legacy, we can any point out to the new default
                    // Base on InfoV4, we can also bring over the old stamps as well
                    strPath = strDefaultPath;
                    bCopy = true;
                }

                if (!Directory.Exists(strPath))
                {
                    try
                    {
                        Directory.CreateDirectory(strPath);
                    }
                    catch (Exception)
                    {
                        // This should not happen but in case we end up in the situation
                        // where we have no access, at least we try revert back to default.
                        strPath = strDefaultPath;
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                    }
                }

                // If it is a new folder, we copy everything up from the legacy location
                if (bCopy)
                {
                    try
                    {
                        if (Directory.Exists(strLegacyPath) && Directory.Exists(strPath))
                        {
                            // Both extensions are gathered here, unlike GetStampList's default,
                            // which keeps only .pdf files. A null result from either search is
                            // simply skipped.
                            string[] sNewFiles = BBDirectory.GetFilesSafe(strLegacyPath, "*.brx");
                            string[] sOldFiles = BBDirectory.GetFilesSafe(strLegacyPath, "*.pdf");

                            List<string> sFiles = new List<string>();

                            if (sNewFiles != null && sNewFiles.Length > 0)
                            {
                                sFiles.AddRange(sNewFiles);
                            }

                            if (sOldFiles != null && sOldFiles.Length > 0)
                            {
                                sFiles.AddRange(sOldFiles);
                            }

                            foreach (String strFile in sFiles)
                            {
                                String sTargetFile = Path.Combine(strPath, Path.GetFileName(strFile));
                                try
                                {
                                    // Files already in the target folder are never overwritten, so
                                    // a user's edited copy survives. A failure on one file is
                                    // swallowed so the rest still copy.
                                    if (!File.Exists(sTargetFile))
                                    {
                                        File.Copy(strFile, sTargetFile);
                                    }
                                }
                                catch
                                {
                                    // Skip any errors
                                }
                            }
                        }
                    }
                    catch
                    {
                        // Skip any errors
                    }

                    // Update the version key so it doesn't come here anymore.
                    revuKey.SetValue(KEY_VERSION, "2.0");
                }

                revuKey.Close();
            }

            return strPath;
        }

        public static void SetStampFolder(string pFolder)
        {
            try
            {
                RegistryKey revuKey = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);
                if (revuKey != null)
                {
                    revuKey.SetValue(KEY_TEMPLATE_FOLDER, pFolder);
                    revuKey.Close();
                }

                // Subscribers are told about the new folder only after it has been saved. Any
                // exception, including one thrown by a handler, is swallowed.
                if (OnStampDirectoryChange != null)
                {
                    OnStampDirectoryChange.Invoke(pFolder);
                }
            }
            catch (Exception)
            {
                return;
            }
        }

        /// <summary>
        /// Method to retrieve the folder path currently saved to the registry.
        /// If one does not exist, the default is returned.
        /// </summary>
        /// <returns></returns>
        public static string GetTemplateFolder()
        {
            RegistryKey revuKey = Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);

            string strPath = null;

            string strDefaultPath = GetDefaultTemplateFolder();

            if (revuKey != null)
            {
                strPath = (string)revuKey.GetValue(KEY_SUMMARY_TEMPLATE_FOLDER, null);
                // Only a missing value falls back to the default. An empty string stored in the
                // registry is kept as it is, unlike GetStampFolder, which also treats empty as
                // missing.
                if (strPath == null)
                {
                    strPath = strDefaultPath;
                }

                if (!Directory.Exists(strPath))
                {
                    try
                    {
                        Directory.CreateDirectory(strPath);
                    }
                    catch (Exception)
                    {
                        // This should not happen but in case we end up in the situation
                        // where we have no access, at least we try revert back to default.
                        strPath = strDefaultPath;
                        if (!Directory.Exists(strPath))
                        {
                            Directory.CreateDirectory(strPath);
                        }
                    }
                }
                revuKey.Close();
            }

            return strPath;
        }

        /// <summary>
        /// Gets a default stamp path. 
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultStamp()
        {
            string pPath = Path.Combine(GetStampFolder(), DEFAULT_STAMP);

            if (File.Exists(pPath))
            {
                return pPath;
            }

            // When ForReview.pdf is missing, this returns an arbitrary PDF stamp, because HashSet
            // order is not defined. It returns null when the folder holds no PDFs.
            return GetStampList().FirstOrDefault();
        }

        /// <summary>
        /// Gets a list of stamp files in the current stamp folder.
        /// </summary>
        /// <returns></returns>
        public static HashSet<string> GetStampList()
        {
            // This is the path to look at
            string pPath = GetStampFolder();

            return GetStampList(pPath);
        }

        /// <summary>
        /// Gets a list of stamp files in the provided directory.
        /// </summary>
        /// <returns></returns>
        public static HashSet<string> GetStampList(string pPath, bool onlyPDFStamps = true)
        {
            // Will filter out duplicates
            HashSet<string> sResult = new HashSet<string>();

            // Do the search based on our supported extensions
            foreach (string ext in SUPPORTED_EXTENSIONS)
            {
                // The loop assumes GetFilesSafe never returns null here, while GetStampFolder
                // checks for null.
                string[] files = BBDirectory.GetFilesSafe(pPath, "*" + ext);
                foreach (string file in files)
                {
                    if (!onlyPDFStamps)
                    {
                        sResult.Add(file);
                    }
                    else
                    {
                        string curFileExt = Path.GetExtension(file);
                        // The extension is compared without regard to case, so ".PDF" files count
                        // as PDF stamps.
                        if (curFileExt.Equals(".pdf", StringComparison.OrdinalIgnoreCase))
                        {
                            sResult.Add(file);
                        }
                    }
                }
            }

            return sResult;
        }
    }
}
