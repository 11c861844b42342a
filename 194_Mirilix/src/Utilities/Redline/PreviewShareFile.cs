/*
 * Tracks open previews in per-user registry values under one Cleanup key, each value named by an
 * ID and holding a tick count and a file name joined by a bar. AddPreview writes an entry and
 * ClearPreview removes one. CheckPreview returns the fresh entries for a file while pruning stale
 * or unreadable ones. ProcessUninstall ends the processes whose IDs lead the value names, then
 * deletes the whole key. Every registry step sits in a try block whose catch swallows the failure.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;

namespace Mirilix.Utilities.Redline
{
    public struct PreviewFileData
    {
        public string ID;
        public string FileName;
        public DateTime DateStamp;
        public PreviewFileData(string pID, string pData)
        {
            ID = pID;
            // Text with a bar is read as ticks then file name, so 5|a.txt gives 5 ticks and a.txt.
            // Text without a bar is taken whole as the file name and stamped with the current
            // time, which is how AddPreview and ClearPreview pass a plain file name.
            if (pData.Contains('|'))
            {
                string[] data = pData.Split('|');
                if (data.Length >= 1)
                {
                    long timeStamp = 0;
                    // An unparsable stamp leaves 0, which gives the earliest DateTime value, so
                    // CheckPreview treats such an entry as stale and deletes it.
                    long.TryParse(data[0], out timeStamp);
                    DateStamp = new DateTime(timeStamp);
                }
                else
                    DateStamp = DateTime.Now;
                if (data.Length >= 2)
                {
                    FileName = data[1];
                }
                else
                    FileName = string.Empty;
            }
            else
            {
                DateStamp = DateTime.Now;
                FileName = pData;
            }
        }
        /// <summary>
        /// Produces the ticks|name form the constructor parses back, so a round trip keeps both
        /// fields.
        /// </summary>
        public string ProcessIDData { get { return $"{DateStamp.Ticks}|{FileName}"; } }
    }
    public class PreviewShareFile
    {
        public static void ProcessUninstall()
        {
            try
            {
                RegistryKey regBase = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\Mirilix Software\Preview for Windows\Cleanup");
                if (regBase != null)
                {
                    HashSet<int> procIDs = new HashSet<int>();
                    string[] names = regBase.GetValueNames();
                    if (names != null)
                    {
                        foreach (string name in names)
                        {
                            // Only names with text before a plus sign count, and that leading part
                            // is read as a process ID. The set keeps each ID once even when
                            // several entries share it. A prefix that is not an integer throws to
                            // the outer catch, which ends the pass without deleting the key.
                            int index = name.IndexOf('+');
                            if (index > 0)
                            {
                                int id = int.Parse(name.Substring(0, index));
                                if (!procIDs.Contains(id))
                                {
                                    procIDs.Add(id);
                                }
                            }
                        }
                    }
                    foreach (int id in procIDs)
                    {
                        try
                        {
                            Process proc = Process.GetProcessById(id);
                            // Only a process named preview, in any letter case, is ended, and the
                            // wait lets it exit before the key is removed. An ID with no running
                            // process throws, and the inner catch skips it.
                            if (proc != null && proc.ProcessName.ToLower() == "preview")
                            {
                                proc.Kill();
                                proc.WaitForExit();
                            }
                        }
                        catch
                        {
                        }
                    }
                    // The key is closed before its tree is deleted, and the deletion removes every
                    // entry at once.
                    regBase.Close();
                    Registry.CurrentUser.DeleteSubKeyTree(@"SOFTWARE\Mirilix Software\Preview for Windows\Cleanup");
                }
            }
            catch
            {
            }
        }
        public static void AddPreview(string pID, string pFileName)
        {
            try
            {
                PreviewFileData data = new PreviewFileData(pID, pFileName);
                // CreateSubKey opens the key or makes it if absent. The value is stored under the
                // ID, replacing any earlier value of that name.
                RegistryKey regBase = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Mirilix Software\Preview for Windows\Cleanup");
                if (regBase != null)
                {
                    regBase.SetValue(data.ID, data.ProcessIDData);
                    regBase.Close();
                }
            }
            catch
            {
            }
        }
        public static void ClearPreview(string pID, string pFileName)
        {
            try
            {
                PreviewFileData data = new PreviewFileData(pID, pFileName);
                RegistryKey regBase = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Mirilix Software\Preview for Windows\Cleanup");
                if (regBase != null)
                {
                    // Passing false makes a missing value be ignored instead of throwing.
                    regBase.DeleteValue(data.ID, false);
                    regBase.Close();
                }
            }
            catch
            {
            }
        }
        public static List<PreviewFileData> CheckPreview(string pFileName)
        {
            List<PreviewFileData> result = new List<PreviewFileData>();
            try
            {
                RegistryKey regBase = Registry.CurrentUser.CreateSubKey(@"SOFTWARE\Mirilix Software\Preview for Windows\Cleanup");
                if (regBase != null)
                {
                    string[] names = regBase.GetValueNames();
                    foreach (string name in names)
                    {
                        PreviewFileData data = new PreviewFileData();
                        try
                        {
                            // A value that is not a string throws on the cast, and the catch below
                            // deletes that entry.
                            string value = (string)regBase.GetValue(name, string.Empty);
                            data = new PreviewFileData(name, value);
                            // Entries more than a day old are deleted instead of returned.
                            if ((DateTime.Now - data.DateStamp).TotalDays > 1)
                            {
                                regBase.DeleteValue(data.ID, false);
                            }
                            else
                            {
                                // File names are compared ignoring case.
                                if (string.Compare(data.FileName, pFileName, true) == 0)
                                {
                                    result.Add(data);
                                }
                            }
                        }
                        catch
                        {
                            regBase.DeleteValue(name, false);
                        }
                    }
                    regBase.Close();
                }
            }
            catch
            {
            }
            // A failure opening the key yields an empty list.
            return result;
        }
    }

}
