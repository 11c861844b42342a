using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.IO;
using System;
using System.Collections.Generic;
using System.IO;

namespace Mirilix.Admin.Library.Plugin
{
    /// <summary>
    /// Appends plugin usage rows to a local CSV only while the analytics registry setting is on,
    /// and turns the rows into summary lines that are read once and then the file is deleted.
    /// </summary>
    public static class PluginAnalytics
    {
        public static bool Tracking { get; private set; }

        /// <summary>
        /// Read once per process, so turning tracking on or off takes effect only after a restart.
        /// </summary>
        static PluginAnalytics()
        {
            Tracking = false;
            try
            {
                WinAnalyticsRegistryHelper regHelper = new WinAnalyticsRegistryHelper("HKEY_LOCAL_MACHINE\\Software\\Mirilix Software\\", "HKEY_CURRENT_USER\\Software\\Mirilix Software\\", new BBRegistry());
                Tracking = regHelper.AnalyticsEnabled;
            }
            catch (Exception) { }
        }

        public static void LogAnalyticsToFile(string pluginEntry)
        {
            if (!Tracking)
                return;

            try
            {
                string filename = GetAnalyticsFileToWrite();
                // A failed write is dropped on purpose, since the logger may not exist yet this
                // early.
                File.AppendAllLines(filename, new string[] { pluginEntry });
            }
            catch (Exception)
            {
                //No logging in this method as logs in Revu are not ready
            }
        }

        public static string GetAnalyticsFileToWrite()
        {
            string filename = "";
            try
            {
                filename = GetAnalyticsFilename();
                // The header is written only when the file is first created, and its columns match
                // the fields split apart in GetPluginAnalyticsLog.
                if (Tracking && !File.Exists(filename))
                {
                    string head = "ProductName, ProductVersion, RevuYear, Action";
                    File.AppendAllLines(filename, new[] { head });
                }

            }
            catch (Exception)
            {
                //No logging in this method as it will be called before the logger can be started
            }
            return filename;
        }

        /// <summary>
        /// If the data folder lookup fails, the bare file name is returned, which resolves against
        /// the working directory.
        /// </summary>
        public static string GetAnalyticsFilename()
        {
            string filename = "BBTrack.csv";
            string path = filename;

            try
            {
                string bfolder = LocalDirectorySource.GetSpecialFolderPath(BBFolders.MirilixData);
                if (Tracking && !Directory.Exists(bfolder))
                    Directory.CreateDirectory(bfolder);

                path = Path.Combine(bfolder, filename);
            }
            catch (Exception)
            {
                //No logging in this method as it will be called before the logger can be started
            }
            return path;
        }

        /// <summary>
        /// The list is replaced only when the file exists and tracking is on; otherwise the
        /// caller's list stays as it was.
        /// </summary>
        public static void GetPluginAnalyticsLog(ref List<string> pluginFormattedLogs)
        {
            string filename = "nofile";

            try
            {
                //construct filename
                filename = GetAnalyticsFilename();
                if (!Tracking)
                    return;

                if (!File.Exists(filename))
                    return;

                //read csv file into individual lines
                string[] fileLines = File.ReadAllLines(filename);

                // one string per entry
                pluginFormattedLogs = new List<string>();    

                //skip first line because its just the csv header
                if (fileLines.Length > 1)
                {
                    for (int i = 1; i < fileLines.Length; i++)
                    {
                        //convert each line back into csv array of values
                        //convention of output string = PluginName_PluginVersion_Action_on_Revu_RevuYear
                        string[] csvdata = fileLines[i].Split(',');
                        // Rows with fewer than four fields are skipped, and a field that itself
                        // holds a comma shifts the columns.
                        if (csvdata.Length >= 4)
                        {
                            string pluginName = csvdata[0];
                            string pluginVer = csvdata[1];
                            string revuVer = csvdata[2];
                            string action = csvdata[3];

                            // For example "Stamp,2.1,2024,Load" becomes
                            // Stamp_2.1_Load_on_Revu_2024.
                            string outputstr = pluginName + "_" + pluginVer + "_" + action + "_on_Revu_" + revuVer;

                            pluginFormattedLogs.Add(outputstr);
                        }
                    }
                }

                return;
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                //remove files if it exists
                try
                {
                    // The file is deleted in every case once its path is known, even after a read
                    // error, so unread rows are lost.
                    if (File.Exists(filename))
                        File.Delete(filename);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
