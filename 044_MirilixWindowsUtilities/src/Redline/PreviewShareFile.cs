using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Windows.Utilities.Redline
{
    /// <summary>
    /// We use this struct to pass preivew information to Preview,
    /// while still leveraging IPC Channel's Shared File ID system.
    /// </summary>
    public struct PreviewFileData
    {
        public string ID;
        public string FileName;
        public DateTime DateStamp;

        /// <summary>
        /// The stored data has the form "ticks|file". Text without '|' is taken as a bare file name
        /// stamped with the current time. For example, "637000000000000000|C:\a.pdf" gives that
        /// tick count and "C:\a.pdf".
        /// </summary>
        public PreviewFileData(string pID,
            string pData)
        {
            ID = pID;
            if (pData.Contains('|'))
            {
                string[] pPieces = pData.Split('|');
                if (pPieces.Length >= 1)
                {
                    long lDate = 0;
                    // An unparsable tick count becomes 0, i.e. 1 January of year 1, so
                    // CheckPreview sees it as stale and deletes the entry.
                    Int64.TryParse(pPieces[0], out lDate);
                    DateStamp = new DateTime(lDate);
                }
                else { DateStamp = DateTime.Now; }
                if (pPieces.Length >= 2)
                {
                    // Only the second piece is the file name. Anything after a further '|' is
                    // dropped.
                    FileName = pPieces[1];
                }
                else { FileName = string.Empty; }
            }
            else
            {
                DateStamp = DateTime.Now;
                FileName = pData;
            }
        }//

        public string ProcessIDData
        {
            // This is the inverse of the constructor's parsing. It round-trips as long as FileName
            // contains no '|'.
            get { return DateStamp.Ticks.ToString() + "|" + FileName; }
        }//
    }// struct PreviewFileData

    /// <summary>
    /// Uses a registry system to lock preview files in place for preview
    /// and then local clean-up of stale entries.
    /// Feels like hacking around, but this seems like the best way.
    /// </summary>
    public class PreviewShareFile
    {
        private const string KEY_PREVIEW =
            "Software\\Mirilix Software\\Preview";

        /// <summary>
        /// Call from uninstall process to clean up any preview hosts that 
        /// may be keeping files open for Windows Explorer preview window.
        /// </summary>
        public static void ProcessUninstall()
        {
            try
            {
                RegistryKey pKey = Registry.CurrentUser.OpenSubKey(KEY_PREVIEW);
                if (pKey != null)
                {
                    HashSet<int> pProcessID = new HashSet<int>();

                    string[] pNames = pKey.GetValueNames();
                    if (pNames != null)
                    {
                        foreach (var pName in pNames)
                        {
                            // Names with no '+' or with '+' first are ignored. A non-numeric
                            // prefix makes int.Parse throw, and the outer catch then skips both
                            // the kills and the key deletion.
                            int index = pName.IndexOf('+');
                            if (index > 0)
                            {
                                int processID = int.Parse(pName.Substring(0, index));
                                if (!pProcessID.Contains(processID))
                                {
                                    pProcessID.Add(processID);
                                }//
                            }// if
                        }// foreach
                    }// if

                    foreach (var processID in pProcessID)
                    {
                        try
                        {
                            // Close the preview window
                            Process pPreviewHost = Process.GetProcessById(processID);
                            // Only processes named prevhost are killed, so a reused process ID
                            // belonging to another program is left running.
                            if ((pPreviewHost != null) &&
                                (pPreviewHost.ProcessName.ToLower() == "prevhost"))
                            {
                                pPreviewHost.Kill();
                                pPreviewHost.WaitForExit();
                            }// if
                        }
                        catch { }
                    }// foreach

                    // Clean up registry
                    pKey.Close();
                    // The whole Preview key is removed after the kills, even for entries that had
                    // no matching process.
                    Registry.CurrentUser.DeleteSubKeyTree(KEY_PREVIEW);
                }//
            }
            catch { }
        }//

        /// <summary>
        /// Store a file as a preview candidate.
        /// </summary>
        /// <param name="pID">ID of registry key to store</param>
        /// <param name="pFileSource">Source of the file to store</param>
        public static void AddPreview(string pID, IFileSource pFileSource)
        {
            try
            {
                PreviewFileData pData = new PreviewFileData(pID, pFileSource.FilePath);
                // CreateSubKey creates the key if needed and opens it writable. A value with the
                // same ID is overwritten.
                RegistryKey pKey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
                if (pKey != null)
                {
                    pKey.SetValue(pData.ID, pData.ProcessIDData);
                    pKey.Close();
                }//
            }
            catch { }
        }//

        /// <summary>
        /// Clear registry key.
        /// </summary>
        /// <param name="pID">ID of registry key to clear</param>
        /// <param name="pFileSource">Source of the stored file</param>
        public static void ClearPreview(string pID, IFileSource pFileSource)
        {
            try
            {
                PreviewFileData pData = new PreviewFileData(pID, pFileSource.FilePath);
                RegistryKey pKey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
                if (pKey != null)
                {
                    // A missing value is ignored (throwOnMissing is false). Only the ID is used
                    // here; the file path plays no part.
                    pKey.DeleteValue(pData.ID, false);
                    pKey.Close();
                }//
            }
            catch { }
        }//

        /// <summary>
        /// See if passed file path matches any processes waiting for preview.
        /// </summary>
        /// <param name="pFileName"></param>
        /// <returns>Entries whose file matches; empty if there is no match.</returns>
        public static List<PreviewFileData> CheckPreview(string pFileName)
        {
            List<PreviewFileData> pFileSource = new List<PreviewFileData>();
            try
            {
                // The key is opened writable so that stale entries can be deleted while scanning.
                RegistryKey pKey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
                if (pKey != null)
                {
                    string[] pNames = pKey.GetValueNames();
                    if (pNames != null)
                    {
                        foreach (var pName in pNames)
                        {
                            PreviewFileData pData = new PreviewFileData();
                            try
                            {
                                string sValue = pKey.GetValue(pName, string.Empty) as string;
                                pData = new PreviewFileData(pName, sValue);

                                // Clear entries older than a day.
                                if ((DateTime.Now - pData.DateStamp).TotalDays > 1)
                                {
                                    pKey.DeleteValue(pData.ID, false);
                                    continue;
                                }//
                                // File names are compared case-insensitively and must match
                                // exactly; there is no path normalisation.
                                if (string.Compare(pData.FileName, pFileName, true) == 0)
                                {
                                    pFileSource.Add(pData);
                                }// if 
                            }
                            catch
                            {
                                // An entry whose data cannot be read or parsed is removed, so it
                                // does not fail on every later check.
                                pKey.DeleteValue(pName, false);
                            }
                        }// foreach
                        pKey.Close();
                    }// if
                }// if
            }
            catch { }

            return pFileSource;
        }//
    }// PreviewShareFile
}//Mirilix.Windows.Utilities.Redline
