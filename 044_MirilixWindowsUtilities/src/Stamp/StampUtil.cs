/*
 * Works out and caches the folders that hold stamps and summary templates, using registry values,
 * the common application data folder and the UI language code. GetStampFolder does the main work:
 * it reads a per-user override and otherwise uses the default folder. It creates the folder if it
 * is missing and, in upgrade cases, copies .brx and .pdf files from a legacy folder into it.
 * SetStampFolder stores the override and raises OnStampDirectoryChange. The list functions
 * enumerate the supported extensions in the folder that was found. Default and legacy paths are
 * cached in static fields with no locking.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Localization;
using Microsoft.Win32;
using Mirilix.Core.Utilities;

namespace Mirilix.Windows.Utilities.Stamp
{
    public static class StampUtil
    {
        public delegate void StampHandler(string pFileName);
        /// <summary>
        /// SetStampFolder raises this with the new folder path, but only after the registry write
        /// succeeds.
        /// </summary>
        public static event StampHandler OnStampDirectoryChange;

        #region Static Members

        /// <summary>
        /// GetStampList searches for each of these extensions in turn.
        /// </summary>
        private static readonly string[]  SUPPORTED_EXTENSIONS = new string[] { ".brx", ".pdf" };

        /// <summary>
        /// The result is cached in DEFAULT_PATH on the first call, so a later language change has
        /// no effect. Example: language "de" gives the Stamps folder plus "\de", while "en" adds no
        /// subfolder.
        /// </summary>
        public static string GetDefaultStampFolder()
        {
            if (DEFAULT_PATH == null)
            {
                var oCompanyKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software");
                if (oCompanyKey != null)
                {
                    var oList = new List<string>(oCompanyKey.GetSubKeyNames());
                    var bHasCurrentVersion = oList.Contains("2019");
                    oCompanyKey.Close();
                }
               
                string sFolder = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    string.Format("Mirilix Software\\Mirilix Revu\\{0}\\Stamps", "2019"));

                string sLang = LocalizationUtil.GetLanguageCode();
                if (sLang != "en")
                {
                    sFolder = Path.Combine(sFolder, sLang);
                }
                DEFAULT_PATH = sFolder;
            }
            return DEFAULT_PATH;
        }

        /// <summary>
        /// This is the pre 11.0 default stamp folder and is only used in upgrade cases.
        /// </summary>
        private static string GetLegacyStampFolder()
        {
            // Null means no legacy folder has been found yet. Because a search that finds nothing
            // leaves it null, the search runs again on every call.
            if (LEGACY_PATH == null)
            {
                try
                {
                    var pFormat = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + @"\Mirilix Software\{0}{1}Stamps";
                    string oPath = null;
                    string sVersion = @"Mirilix Revu\";

                    // Each pass decrements the counter before using it, so the values tried are 18
                    // down to 10.
                    int iVersion = 19;
                    while (iVersion > 10)
                    {
                        --iVersion;
                        if (iVersion > 15) //check for versions 16+ which do not support RevuNext so the folder doesn't include the version
                        {
                            // For 18 to 16 the folder segment is "20" followed by the number, for
                            // example 17 gives "2017".
                            oPath = string.Format(pFormat, sVersion + string.Format(@"20{0}\", iVersion), "");
                        }
                        else //check for versions previous to 16
                        {
                            // For 15 and below the path is the same every time: the product folder
                            // with no version segment.
                            oPath = string.Format(pFormat, sVersion, "");
                        }

                        if (Directory.Exists(oPath))
                        {
                            LEGACY_PATH = oPath;
                            break;
                        }

                        // The vendor-root Stamps folder and the Samples folder do not depend on
                        // the counter, so they are checked again on each pass from 15 to 10.
                        if (iVersion < 16)
                        {
                            oPath = string.Format(pFormat, @"", "");
                            if (Directory.Exists(oPath))
                            {
                                LEGACY_PATH = oPath;
                                break;
                            }

                            oPath = string.Format(pFormat, @"Pushbutton PDF\", "Samples\\");
                            if (Directory.Exists(oPath))
                            {
                                LEGACY_PATH = oPath;
                                break;
                            }
                        }
                    }

                    string sLang = LocalizationUtil.GetLanguageCode();
                    // The language subfolder is used only if it exists on disk; otherwise the base
                    // legacy folder is kept.
                    if ((sLang != "en") && !string.IsNullOrEmpty(LEGACY_PATH))
                    {
                        oPath = Path.Combine(LEGACY_PATH, sLang);
                        if (Directory.Exists(oPath))
                        {
                            // Use laguage specific path if it exists
                            LEGACY_PATH = oPath;
                        }
                    }
                }
                // To avoid a crash, catch the exception and give it a default placeholder path assignment.
                catch (Exception)
                {
                    // This fixed path is cached like a found path, so later calls return it
                    // without searching again.
                    LEGACY_PATH = "C:\\Stamps";
                }
            }
            return LEGACY_PATH;
        }

        /// <summary>
        /// Built the same way as the default stamp folder but ends in SummaryTemplates; it is
        /// cached in DEFAULT_SUMMARY_TEMPLATE_PATH.
        /// </summary>
        public static string GetDefaultTemplateFolder()
        {
            if (DEFAULT_SUMMARY_TEMPLATE_PATH == null)
            {
                var oCompanyKey = Registry.LocalMachine.OpenSubKey("Software\\Mirilix Software");
                if (oCompanyKey != null)
                {
                    var oList = new List<string>(oCompanyKey.GetSubKeyNames());
                    var bHasCurrentVersion = oList.Contains("2019");
                    oCompanyKey.Close();
                }

                DEFAULT_SUMMARY_TEMPLATE_PATH = Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    string.Format("Mirilix Software\\Mirilix Revu\\{0}\\SummaryTemplates", "2019"));

                var sLang = LocalizationUtil.GetLanguageCode();
                if (sLang != "en")
                {
                    DEFAULT_SUMMARY_TEMPLATE_PATH = Path.Combine(DEFAULT_SUMMARY_TEMPLATE_PATH, sLang);
                }
            }
            return DEFAULT_SUMMARY_TEMPLATE_PATH;
        }

        // BB-27146
        public static string GetStampFolder()
        {
            // CreateSubKey opens the per-user key for writing, creating it if needed, because the
            // upgrade step below writes the version value. Both default and legacy paths are
            // worked out first because the override is compared with them.
            var oKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);
            string sFolder = null;
            var sDefaultPath = GetDefaultStampFolder();
            var sLegacyStampPath = GetLegacyStampFolder();

            if (oKey != null)
            {
                bool bUpgrade = false;
                // Path string: Software\Mirilix Software\2019\Plugins\TextStampEx 
                // Value Name: TemplateFolder 
                sFolder = (string)oKey.GetValue(KEY_TEMPLATE_FOLDER, null);

                // With no stored override, an empty version value marks a first run, and the
                // legacy files are copied into the default folder.
                if (sFolder == null)
                {
                    sFolder = sDefaultPath;
                    if (string.IsNullOrEmpty((string)oKey.GetValue(KEY_VERSION, null)))
                    {
                        // pre 11.0 ga save folder, trigger upgrade
                        bUpgrade = true;
                    }
                }
                else if (sFolder.Equals(sLegacyStampPath, StringComparison.OrdinalIgnoreCase))
                {
                    // The stored override is not rewritten, so each call that finds the legacy
                    // path there switches to the default folder and runs the copy again.
                    sFolder = sDefaultPath;
                    bUpgrade = true;
                }

                // If the chosen folder cannot be created, the default folder is tried. If that
                // also fails, the exception is rethrown after the key is closed.
                if (!Directory.Exists(sFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(sFolder);
                    }
                    catch (Exception)
                    {
                        // set to default location of defined folder cannot be created.
                        sFolder = sDefaultPath;

                        if (!Directory.Exists(sFolder))
                        {
                            // throw an except this time around if we can't create it.
                            try
                            {
                                Directory.CreateDirectory(sFolder);
                            }
                            catch
                            {
                                oKey.Close();
                                throw;
                            }
                        }
                    }
                }

                if (bUpgrade)
                {
                    try
                    {
                        // Nothing is copied unless both folders exist, and GetFilesSafe results
                        // may be null or empty.
                        if (Directory.Exists(sLegacyStampPath) && Directory.Exists(sFolder))
                        {
                            var pBrxFiles = BBDirectory.GetFilesSafe(sLegacyStampPath, @"*.brx");
                            var pPdfFiles = BBDirectory.GetFilesSafe(sLegacyStampPath, @"*.pdf");

                            var pPathsToMove = new List<string>();
                            if (pBrxFiles != null && pBrxFiles.Length > 0)
                            {
                                pPathsToMove.AddRange(pBrxFiles);
                            }
                            if (pPdfFiles != null && pPdfFiles.Length > 0)
                            {
                                pPathsToMove.AddRange(pPdfFiles);
                            }

                            // Only files missing from the target are copied, and errors on single
                            // files are ignored. Example: legacy a.brx and b.pdf with b.pdf
                            // already present copies only a.brx.
                            foreach (var sFile in pPathsToMove)
                            {
                                var sNewPath = Path.Combine(sFolder, Path.GetFileName(sFile));
                                try
                                {
                                    // just to bring over everything don't worry about moving existing.
                                    if (!File.Exists(sNewPath))
                                    {
                                        File.Copy(sFile, sNewPath);
                                    }
                                }
                                catch { }
                            }
                        }
                    }
                    catch { }
                    // Always mark as upgraded even if that is not the case.
                    oKey.SetValue(KEY_VERSION, "2.0");
                }

                oKey.Close();
            }
            
            // Returns null only when the registry key could not be opened; otherwise it returns a
            // folder path, which may be the default path.
            return sFolder;
        }

        /// <summary>
        /// The event is raised only after the write, so a failed write raises no event. Exceptions
        /// from the registry or from event handlers are ignored.
        /// </summary>
        public static void SetStampFolder(string pFolder)
        {
            try
            {
                var oKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);

                if (oKey != null)
                using (oKey)
                {
                    oKey.SetValue(KEY_TEMPLATE_FOLDER, pFolder);
                }

                // Let anyone interested know that the stamp directory has changed.
                if (OnStampDirectoryChange != null)
                {
                    OnStampDirectoryChange(pFolder);
                }
            }
            // To avoid a crash, catch the exception and just ignore.
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Follows GetStampFolder's steps (override, default, create, fall back, rethrow) for the
        /// SummaryTemplateFolder value, but copies no legacy files.
        /// </summary>
        public static string GetTemplateFolder()
        {
            var oKey = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(REG_TEXT_STAMP);
            string sFolder = null;
            var sDefaultPath = GetDefaultTemplateFolder();

            if (oKey != null)
            {
                // Path string: Software\Mirilix Software\2019\Plugins\TextStampEx 
                // Value Name: SummaryTemplateFolder 
                sFolder = (string)oKey.GetValue(KEY_SUMMARY_TEMPLATE_FOLDER, null);

                if (sFolder == null)
                {
                    sFolder = sDefaultPath;
                }

                if (!Directory.Exists(sFolder))
                {
                    try
                    {
                        Directory.CreateDirectory(sFolder);
                    }
                    catch (Exception)
                    {
                        // set to default location of defined folder cannot be created.
                        sFolder = sDefaultPath;

                        if (!Directory.Exists(sFolder))
                        {
                            // throw an except this time around if we can't create it.
                            try
                            {
                                Directory.CreateDirectory(sFolder);
                            }
                            catch
                            {
                                oKey.Close();
                                throw;
                            }
                        }
                    }
                }

                oKey.Close();
            }

            return sFolder;
        }

        [Obsolete]
        public static string GetStampEditorPath()
        {
            // The key is opened read-only; the result is null when the key or its Path value is
            // missing.
            var oKey = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(REG_STAMP_EDITOR);
            string sPath = null;

            if (oKey != null)
            {
                // Path string: Software\Mirilix Software\2019\Plugins\StampEditor 
                // Value Name: Path 
                sPath = (string)oKey.GetValue(KEY_PATH, null);
                oKey.Close();
            }

            return sPath;
        }

        /// <summary>
        /// Returns DEFAULT_STAMP from the stamp folder if it exists; otherwise the first element
        /// the set enumerates, or null when there are no stamps. Each path calls GetStampFolder,
        /// which may create folders or copy files.
        /// </summary>
        public static string GetDefaultStamp()
        {
            //BB_DATA_PATH is no longer valid for root folder in Dev so must look in registry key
            var oCustom = Path.Combine(GetStampFolder(), DEFAULT_STAMP);
            if (File.Exists(oCustom))
            {
                return oCustom;
            }

            var oPaths = GetStampList();

            return oPaths.FirstOrDefault();
        }

        public static HashSet<string> GetStampList()
        {
            return GetStampList(GetStampFolder());
        }

        /// <summary>
        /// Returns full file paths; the set keeps a path only once even if more than one pattern
        /// matches it.
        /// </summary>
        public static HashSet<string> GetStampList(string pPath)
        {
            var oStampSet = new HashSet<string>();
            foreach (var pExtension in SUPPORTED_EXTENSIONS)
            {
                foreach (var pStamp in BBDirectory.GetFilesSafe(pPath, @"*" + pExtension))
                {
                    oStampSet.Add(pStamp);
                }
            }

            return oStampSet;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// GetDefaultStamp looks for this file name in the stamp folder before anything else.
        /// </summary>
        private const string DEFAULT_STAMP = "ForReview.pdf";

        #region Registry keys for default stamp and template paths

        /// <summary>
        /// A per-user key that holds the stamp override, the template override and the upgrade
        /// marker.
        /// </summary>
        private const string REG_TEXT_STAMP = "Software\\Mirilix Software\\2019\\Plugins\\TextStampEx";
        private const string KEY_TEMPLATE_FOLDER = "TemplateFolder";
        private const string KEY_SUMMARY_TEMPLATE_FOLDER = "SummaryTemplateFolder";
        private const string KEY_VERSION = "Version";
        private const string REG_STAMP_EDITOR = "Software\\Mirilix Software\\2019\\Plugins\\StampEditor";
        private const string KEY_PATH = "Path";

        /// <summary>
        /// Null means the value has not been computed yet.
        /// </summary>
        private static string DEFAULT_PATH = null;
        private static string LEGACY_PATH = null;
        private static string DEFAULT_SUMMARY_TEMPLATE_PATH = null;
        
        #endregion

        #endregion
    }
}
