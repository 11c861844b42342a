using Mirilix.Core.Utilities.Cryptography;
using DradeZa.Util;
using Mirilix.Utilities;
using Mirilix.Utilities.Cryptography;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Mirilix.Framework.Support
{
    /// <summary>
    /// Opens remote files and folders and copies them into a cache under the temp folder. A root
    /// found unreachable is skipped for one minute and read from that cache.
    /// </summary>
    public class FileResourceManager
    {
        public enum FileResourceStatusEnum
        {
            /// <summary>
            /// The resource is local or can be accessed quickly.
            /// </summary>
            Online,
            /// <summary>
            /// The resource is un-available.  A locally cached version has been loaded.
            /// </summary>
            Cached,
            /// <summary>
            /// The resource is un-available and no cached version exists.
            /// </summary>
            Failure,
        }

        /// <summary>
        /// Keep track of remote paths that are currently unavailable
        /// </summary>
        private static Dictionary<string, DateTime> sUnavailableToggle = new Dictionary<string, DateTime>();

        /// <summary>
        /// remove a path from the unavailable device list.
        /// </summary>
        public static void ResetUnavailableCache(String pPath)
        {
            // Must build the key the same way as the Try methods, lowercased path root, so any
            // path on the same root clears the entry.
            String lAvailablePath = Path.GetPathRoot(pPath).ToLower();
            if (sUnavailableToggle.ContainsKey(lAvailablePath))
                sUnavailableToggle.Remove(lAvailablePath);
        }

        /// <summary>
        /// Try to open the specified file for read only access as efficiently as possible. If the file
        /// is un-available, return a locally cached version and return status if the access was online or cached.
        /// Also try to update the locally cached version on a successful open.
        /// </summary>
        public static Boolean TryOpen(String pPath, out FileStream pFileStream, out FileResourceStatusEnum pStatus)
        {
            pFileStream = null;
            pStatus = FileResourceStatusEnum.Failure;

            Boolean lIsLocal = false;
            Boolean lCheckCacheFirst = true;

            DateTime lStartTime = DateTime.Now;

            String lPathRoot = Path.GetPathRoot(pPath).ToLower();
            DateTime lLastAvailabilityCheck;
            String lAvailablePath = pPath;
            Boolean lDriveFailed = false;
            // Within a minute of a recorded failure the probe is skipped. lIsLocal stays false, so
            // the call goes straight to the cache.
            if (sUnavailableToggle.TryGetValue(lPathRoot, out lLastAvailabilityCheck) && (lStartTime - lLastAvailabilityCheck).TotalMinutes < 1)
            {
                lCheckCacheFirst = false;
            }
            else if (!BBFileAccess.IsLikelyAvailable(pPath, 5000, out lAvailablePath, out lIsLocal))
            {
                lCheckCacheFirst = false;
                lDriveFailed = true;
            }

            if (lCheckCacheFirst)
            {
                try
                {
                    if (lIsLocal)
                    {
                        // Local files are opened in place and never cached.
                        pFileStream = new FileStream(lAvailablePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }
                    else
                    {
                        FileStream lTargetStream = new FileStream(lAvailablePath, FileMode.Open, FileAccess.Read, FileShare.Read);
                        using (lTargetStream)
                        {
                            // FileMode.Create overwrites any earlier copy. The caller receives the
                            // cache stream, not the remote one.
                            pFileStream = new FileStream(BuildCachePath(pPath), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                            lTargetStream.CopyTo(pFileStream);
                            lTargetStream.Close();
                            // Rewound so the caller reads from the start of the copy.
                            pFileStream.Position = 0;
                        }
                    }
                    pStatus = FileResourceStatusEnum.Online;
                    return true;
                }
                catch (Exception ex)
                {
                    if (pFileStream != null)
                    {
                        pFileStream.Dispose();
                        pFileStream = null;
                    }
                    // A missing file does not make the whole root unavailable.
                    lDriveFailed = !(ex is FileNotFoundException);
                }
            }

            // A local file that fails to open returns Failure without trying the cache.
            if (!lIsLocal)
            {
                // take note of the unavailable path.
                if (lDriveFailed)
                    sUnavailableToggle[lPathRoot] = lStartTime;
                try
                {
                    // use the locally cached version?
                    String lCachedPath = BuildCachePath(pPath);
                    if (File.Exists(lCachedPath))
                    {
                        pFileStream = new FileStream(lCachedPath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                        pStatus = FileResourceStatusEnum.Cached;
                        PDFUtil.Report.MsgSilent(String.Format("Using cached resource ({1}ms) : {0}", Path.GetFileName(lCachedPath), (DateTime.Now - lStartTime).TotalMilliseconds));
                        return true;
                    }
                }
                catch { }
            }
            pFileStream = null;
            pStatus = FileResourceStatusEnum.Failure;
            return false;
        }

        /// <summary>
        /// Try to open the specified folder for read only access as efficiently as possible. If the folder
        /// is un-available, return a locally cached version and return status if the access was online or cached.
        /// Also try to update the locally cached version on a successful open.
        /// No sub-directories of the target folder will be accessed.
        /// </summary>
        /// <param name="pSearchPattern">search string to match against the names of targeted file resources.</param>
        public static Boolean TryOpenFolder(String pPath, String pSearchPattern, out String[] pFiles, out FileResourceStatusEnum pStatus)
        {
            pStatus = FileResourceStatusEnum.Failure;

            Boolean lIsLocal = false;
            Boolean lCheckCacheFirst = true;

            DateTime lStartTime = DateTime.Now;

            String lPathRoot = Path.GetPathRoot(pPath).ToLower();
            DateTime lLastAvailabilityCheck;
            String lAvailablePath = pPath;
            Boolean lDriveFailed = false;
            if (sUnavailableToggle.TryGetValue(lPathRoot, out lLastAvailabilityCheck) && (lStartTime - lLastAvailabilityCheck).TotalMinutes < 1)
            {
                lCheckCacheFirst = false;
            }
            else if (!BBFileAccess.IsLikelyAvailable(pPath, 5000, out lAvailablePath, out lIsLocal))
            {
                lCheckCacheFirst = false;
                lDriveFailed = true;
            }
            if (lCheckCacheFirst)
            {
                try
                {
                    // When online, pFiles holds the remote paths. From the cache branch it holds
                    // cache paths.
                    pFiles = Directory.GetFiles(lAvailablePath, pSearchPattern);
                    if (!lIsLocal)
                    {
                        String lCachedPath = BuildCachePath(pPath);
                        foreach (String lSource in pFiles)
                        {
                            String lTarget = Path.Combine(lCachedPath, Path.GetFileName(lSource));
                            // File.Copy cannot overwrite a read-only target, so the flag is
                            // cleared first. Clearing it again afterwards lets the next refresh
                            // overwrite the copy. XOR only runs when the flag is set, so it always
                            // clears.
                            if (File.Exists(lTarget))
                                if(File.GetAttributes(lTarget).HasFlag(FileAttributes.ReadOnly))
                                    File.SetAttributes(lTarget, File.GetAttributes(lTarget) ^ FileAttributes.ReadOnly);
                            File.Copy(lSource, lTarget, true);
                            if(File.GetAttributes(lTarget).HasFlag(FileAttributes.ReadOnly))
                                File.SetAttributes(lTarget, File.GetAttributes(lTarget) ^ FileAttributes.ReadOnly);

                        }
                    }
                    
                    pStatus = FileResourceStatusEnum.Online;
                    return true;
                }
                catch { lDriveFailed = true; }
            }

            if (!lIsLocal)
            {
                // take note of the unavailable path.
                if (lDriveFailed)
                    sUnavailableToggle[lPathRoot] = lStartTime;
                try
                {
                    // use the locally cached version?
                    String lCachedPath = BuildCachePath(pPath);
                    if(Directory.Exists(lCachedPath))
                    {
                        pFiles = Directory.GetFiles(lCachedPath, pSearchPattern);
                        pStatus = FileResourceStatusEnum.Cached;
                        PDFUtil.Report.MsgSilent(String.Format("Using cached resource ({1}ms) : {0}", Path.GetFileName(lCachedPath), (DateTime.Now - lStartTime).TotalMilliseconds));
                        return true;
                    }
                }
                catch { }
            }
            pFiles = null;
            pStatus = FileResourceStatusEnum.Failure;
            return false;
        }


        /// <summary>
        /// Try to retrieve the last write time using as efficiently as possible. if the file
        /// is un-available, then see if there is a locally cached version and return status if the access was online or cached.
        /// </summary>
        public static Boolean TryGetLastWriteTimeUtc(String pPath, out Int64 pTicks, out FileResourceStatusEnum pStatus)
        {
            pTicks = -1;
            pStatus = FileResourceStatusEnum.Failure;

            Boolean lIsLocal = false;
            Boolean lCheckCacheFirst = true;

            DateTime lStartTime = DateTime.Now;

            String lPathRoot = Path.GetPathRoot(pPath).ToLower();
            DateTime lLastAvailabilityCheck;
            String lAvailablePath = pPath;
            Boolean lDriveFailed = false;
            if (sUnavailableToggle.TryGetValue(lPathRoot, out lLastAvailabilityCheck) && (lStartTime - lLastAvailabilityCheck).TotalMinutes < 1)
            {
                lCheckCacheFirst = false;
            }
            else if (!BBFileAccess.IsLikelyAvailable(pPath, 5000, out lAvailablePath, out lIsLocal))
            {
                lCheckCacheFirst = false;
                lDriveFailed = true;
            }
            if (lCheckCacheFirst)
            {
                try
                {
                    // A missing file does not throw here. It yields the 1601-01-01 placeholder
                    // time, reported as Failure.
                    DateTime lWriteTime = File.GetLastWriteTimeUtc(pPath);
                    if (lWriteTime == DateTime.FromFileTimeUtc(0))
                        return false;
                    pTicks = lWriteTime.Ticks;
                    pStatus = FileResourceStatusEnum.Online;
                    return true;
                }
                catch { lDriveFailed = true; }
            }

            if (!lIsLocal)
            {
                // take note of the unavailable path.
                if (lDriveFailed)
                    sUnavailableToggle[lPathRoot] = lStartTime;
                try
                {
                    // use the locally cached version?
                    String lCachedPath = BuildCachePath(pPath);
                    if (File.Exists(lCachedPath))
                    {
                        // For a copy written by TryOpen, this is when the copy was written.
                        pTicks = File.GetLastWriteTimeUtc(lCachedPath).Ticks;
                        pStatus = FileResourceStatusEnum.Cached;
                        return true;
                    }
                }
                catch { }
            }
            pTicks = -1;
            pStatus = FileResourceStatusEnum.Failure;
            return false;
        }

        /// <summary>
        /// Build a path for the locally cached version of a file resource based on its original path.
        /// </summary>
        public static string BuildCachePath(string pPath)
        {
            // A folder is recognised only by having no extension. A folder name with a dot counts
            // as a file, and a file without an extension counts as a folder.
            Boolean isFolder = !Path.HasExtension(pPath);

            // Create the root directory from the tail end of the path          
            String htmlCacheBase = (isFolder) ? Path.GetDirectoryName(pPath) : pPath;
            // The hash is case-sensitive, unlike the lowercased unavailable-root key, so paths
            // differing only in case get separate caches.
            Byte[] md5hash = BBMD5.ComputeHash(Encoding.UTF8.GetBytes(htmlCacheBase));

            StringBuilder sb = new StringBuilder();
            foreach (Byte hashByte in md5hash)
                sb.Append(Convert.ToString(hashByte, 16));

            // The directory is created as a side effect, even when the result is only used to
            // check for an existing copy.
            String htmlCacheRoot = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\Resources\" + sb.ToString());
            // ensure that the path for the md5 exists.
            if (!Directory.Exists(htmlCacheRoot))
                Directory.CreateDirectory(htmlCacheRoot);

            if (isFolder)
                return htmlCacheRoot;
            else
                return Path.Combine(htmlCacheRoot, Path.GetFileName(pPath));
        }

    }
}
