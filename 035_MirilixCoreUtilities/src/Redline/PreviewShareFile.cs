/*
 * Records in the current user's registry which preview ID shows which file, finds the live
 * previews of a file, and removes all of it on uninstall. Each value is named by a preview ID and
 * holds "ticks|path": ProcessIDData writes that form and the PreviewFileData constructor reads it
 * back. CheckPreview deletes stale or unreadable entries as it scans. ProcessUninstall takes
 * process IDs from value names, kills the matching prevhost processes, then deletes the whole key.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using System.Diagnostics;

using Mirilix.Core.SharedUtilities.IO;

namespace Mirilix.Core.Utilities.Redline
{
	/// <summary>
	/// Hold the data for our preview.
	/// </summary>
	public struct PreviewFileData
	{
		/// <summary>
		/// ID for preview window.
		/// </summary>
		public string ID;

		/// <summary>
		/// File Name to preview.
		/// </summary>
		public string FileName;

		/// <summary>
		/// Timestamp for the preview.
		/// </summary>
		public DateTime DateStamp;

		/// <summary>
		/// This is our constructor.
		/// </summary>
		public PreviewFileData(string pID, string pData)
		{
			ID = pID;
			// Data without '|' is read as a bare file name stamped with the current time, so a
			// plain path passed to AddPreview is stored as fresh.
			if (pData.Contains('|'))
			{
				string[] asplit = pData.Split('|');
				if (asplit.Length >= 1)
				{
					long lTicks = 0;
					// Unparsable ticks leave 0, which gives DateTime.MinValue; CheckPreview then
					// sees the entry as more than a day old and deletes it.
					long.TryParse(asplit[0], out lTicks);
					DateStamp = new DateTime(lTicks);
				}
				else
				{
					DateStamp = DateTime.Now;
				}
				if (asplit.Length >= 2)
				{
					FileName = asplit[1];
				}
				else
				{
					FileName = String.Empty;
				}
			}
			else
			{
				DateStamp = DateTime.Now;
				FileName = pData;
			}
		}

		/// <summary>
		/// For the component.
		/// </summary>
		public string ProcessIDData
		{
			get
			{
				// Ticks 638000000000000000 with C:\a.pdf give "638000000000000000|C:\a.pdf", which
				// the constructor splits back into the same stamp and name.
				return (DateStamp.Ticks.ToString() + "|" + FileName);
			}
		}

	} // class

	public class PreviewShareFile
	{
		private const string KEY_PREVIEW = @"Software\Mirilix Software\Preview";
		public static void ProcessUninstall()
		{
			// kill the parent of our child. (prevHost.exe)
			try
			{
				RegistryKey localKey = Registry.CurrentUser.OpenSubKey(KEY_PREVIEW);
				if (localKey != null)
				{
					HashSet<int> iPids = new HashSet<int>();
					string[] sValues = localKey.GetValueNames();
					if (sValues != null)
					{
						foreach (string s in sValues)
						{
							int iPlus = s.IndexOf('+');
							// Requiring iPlus > 0 skips names with no '+' or with '+' first, so
							// only names with at least one character before '+' give a process ID.
							if (iPlus > 0)
							{
								int iPid = int.Parse(s.Substring(0, iPlus));
								if (!iPids.Contains(iPid))
								{
									iPids.Add(iPid);
								}
							}
						}
					}
					foreach (int iPid in iPids)
					{
						try
						{
							Process prevHost = Process.GetProcessById(iPid);
							// Checking the process name means an ID now held by some other program
							// is not killed.
							if (prevHost != null && prevHost.ProcessName.ToLower() == "prevhost")
							{
								prevHost.Kill();
								prevHost.WaitForExit();
							}
						}
						catch
						{
						}
					}
					localKey.Close();
					Registry.CurrentUser.DeleteSubKeyTree(KEY_PREVIEW);
				}
			}
			catch
			{
			}
		}

		public static void AddPreview(string pID, IFileSource pFileSource)
		{
			try
			{
				PreviewFileData pf = new PreviewFileData(pID, pFileSource.FilePath);
				RegistryKey rkey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
				if (rkey != null)
				{
					rkey.SetValue(pf.ID, pf.ProcessIDData);
					rkey.Close();
				}
			}
			catch
			{
			}
		}

		public static void ClearPreview(string pID, IFileSource pFileSource)
		{
			try
			{
				PreviewFileData pf = new PreviewFileData(pID, pFileSource.FilePath);
				RegistryKey rkey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
				if (rkey != null)
				{
					// Deletion goes by ID alone, and passing false means a value that is already
					// gone raises no error.
					rkey.DeleteValue(pf.ID, false);
					rkey.Close();
				}
			}
			catch
			{
			}
		}

		public static List<PreviewFileData> CheckPreview(string pFileName)
		{
			List<PreviewFileData> lpfd = new List<PreviewFileData>();
			try
			{
				RegistryKey lkey = Registry.CurrentUser.CreateSubKey(KEY_PREVIEW);
				if (lkey != null)
				{
					// GetValueNames returns an array taken before the loop, so deleting values
					// inside it does not disturb the iteration.
					foreach (string s in lkey.GetValueNames())
					{
						PreviewFileData pfd = new PreviewFileData();
						try
						{
							string sval = (string)lkey.GetValue(s, string.Empty);
							pfd = new PreviewFileData(s, sval);
							// An entry stamped 25 hours ago gives about 1.04 days and is deleted
							// rather than returned; the file name match below ignores case.
							if ((DateTime.Now - pfd.DateStamp).TotalDays > 1)
							{
								// over a day, blast away.
								lkey.DeleteValue(pfd.ID, false);
							}
							else if (string.Compare(pfd.FileName, pFileName, true) == 0)
							{
								lpfd.Add(pfd);
							}
						}
						catch
						{
							// An entry that cannot be read or parsed is removed.
							lkey.DeleteValue(s, false);
						}
					}
					lkey.Close();
				}
			}
			catch
			{
			}
			return lpfd;
		}

	} // class
}
