using System;
using System.Collections.Generic;
using System.IO;

using Mirilix.Core.Analytics;
using Mirilix.Core.Utilities.Analytics; // WinAnalyticsRegistryHelper: 207's copy is built (192's repeats it)
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Analytics Class to log any plugin Analytics by appending it to a BBTrack.csv file,
    /// a generic class where one can add any type of analytics to log into this file
    /// and those logs are read by Revu with native code equivalent of this class.
    /// </summary>
    public static class PluginAnalytics
    {
        /// <summary>
        /// Initializes the <see cref="PluginAnalytics"/> class.
        /// </summary>
        static PluginAnalytics()
        {
            // Starts false so that a registry read which throws leaves tracking off.
            Tracking = false;

            try
            {
                var registryHelper = new WinAnalyticsRegistryHelper(
                 "HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\",
                 "HKEY_CURRENT_USER\\Software\\Mirilix Software\\",
                 new BBRegistry());

                Tracking = registryHelper.AnalyticsEnabled;
            }
            catch (Exception)
            {
                // not important enough to affect the Revu or Robot user so just ignore.
            }
        }

        #region Public Properties

        /// <summary>
        /// Determines weather Analytics is on in the machine.
        /// </summary>
        public static bool Tracking { get; private set; }

        #endregion

        #region Public Methods

        /// <summary>
        /// Logs PluginEntryPoint as well as common detail relating to the product and machine Analytics.
        /// </summary>
        /// <param name="pluginEntry">The entry point to get log.</param>
        public static void LogAnalyticsToFile(String pluginEntry)
        {
            // Nothing is written at all when analytics are disabled.
            if (!Tracking)
            {
                return;
            }

            try
            {
                String fileToWrite = GetAnalyticsFileToWrite();
                // Each call appends one line; the caller must pass a row already formatted to
                // match the four header columns.
                File.AppendAllLines(fileToWrite, new String[] { pluginEntry });
            }
            catch (Exception)
            {
                // not important enough to affect the Revu or Robot user so just ignore.
            }
        }

        /// <summary>
        /// Get the Analytics file to write into. If it doesnt exist, then it initializes it with headers info.
        /// </summary>
        /// <returns> the Analytics file to write into.</returns>
        public static String GetAnalyticsFileToWrite()
        {
            String fileToWrite = "";
            try
            {
                fileToWrite = GetAnalyticsFilename();

                // The header row is written only when the file is first created, so later appends
                // never repeat it.
                if (Tracking && !File.Exists(fileToWrite))
                {
                    String headerLine = String.Format("{0}, {1}, {2}, {3}", "ProductName", "ProductVersion", "RevuYear", "Action");
                    File.AppendAllLines(fileToWrite, new String[] { headerLine });
                }
            }
            catch (Exception)
            {
                // not important enough to affect the Revu or Robot user so just ignore.
            }

            return fileToWrite;
        }

        /// <summary>
        /// Gets the Analytics filename that the plugins write into.
        /// </summary>
        /// <returns> the Analytics filename.</returns>
        public static String GetAnalyticsFilename()
        {
            String fileName = "BBTrack.csv";
            String filePath = fileName;

            try
            {
                String folder = LocalDirectorySource.GetSpecialFolderPath(BBFolders.BBProgramData) /* the common "Mirilix Software\Revu\[year]" folder: BBFolders has no CommonAppDataMirilixSoftwareRevu */;
                // The folder is created only when tracking is on, so a disabled machine gets no
                // new directories.
                if (Tracking && !Directory.Exists(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // If the folder lookup throws, the bare file name is returned instead and resolves
                // against the current directory.
                filePath = Path.Combine(folder, fileName);
            }
            catch (Exception)
            {
                // not important enough to affect the Revu or Robot user so just ignore.
            }

            return filePath;
        }

        /// <summary>
        /// Gets the Plugin Analytics log.
        /// </summary>
        /// <param name="pluginFormattedLogs"> the Plugin analytics log.</param>
        public static void GetPluginAnalyticsLog(ref List<String> pluginFormattedLogs)
        {
            String fileName = "nofile";
            try
            {
                fileName = GetAnalyticsFilename();

                // Returning here leaves the caller's list untouched, though the finally block may
                // still delete an existing file.
                if (!Tracking) return;
                if (!File.Exists(fileName)) return;

                Char[] columnSplitter = { ',' };
                String[] lines = File.ReadAllLines(fileName);

                // The caller's list is replaced rather than added to, so any earlier entries are
                // dropped.
                pluginFormattedLogs = new List<String>();

                if (lines.Length > 1)
                {
                    // Row 0 is the header row, so reading starts at 1.
                    for (int rowIndex = 1; rowIndex < lines.Length; rowIndex++)
                    {
                        String[] eachColumn = lines[rowIndex].Split(columnSplitter);

                        // Rows with fewer than four fields are skipped; fields are not trimmed, so
                        // the space written after each comma in the header stays part of the
                        // value.
                        if (eachColumn.Length >= 4)
                        {
                            String productName = eachColumn[0];
                            String productVer = eachColumn[1];
                            String productYear = eachColumn[2];
                            String action = eachColumn[3];

                            // Fields "Revu, 1.0, 2024, Open" give "Revu_ 1.0_ Open_on_Revu_ 2024",
                            // spaces included.
                            String formattedEntry = productName + "_" + productVer + "_" + action + "_on_Revu_" + productYear;

                            pluginFormattedLogs.Add(formattedEntry);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // not important enough to affect the Revu user so just ignore.
                return;
            }
            finally
            {
                // delete the file so that the log is not copied to server again in the next analytics upload.
                try
                {
                    // Runs even after a parse error, so the file is cleared whether or not its
                    // rows were read.
                    if (File.Exists(fileName))
                        File.Delete(fileName);
                }
                catch (Exception) { }
            }
        }

        #endregion
    }
}
