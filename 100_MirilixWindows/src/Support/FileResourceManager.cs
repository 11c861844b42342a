/*
 * Reads files, folder listings and write times from paths whose drive may be unreachable, keeping
 * a local copy under the temp folder to fall back on. Each Try method skips the live path if its
 * root was marked unavailable within the last minute; otherwise it asks
 * BBFileAccessChecker.IsLikelyAvailable, which also supplies the path to open and the checkDrive
 * flag. With checkDrive false, live reads are mirrored into the cache and a failure falls back to
 * the cached copy; with it true, only the live path is used. The static dictionary of failed roots
 * is shared by all three methods, and BuildCachePath decides every cache location.
 */
#region Imports

using System;

using System.Collections.Generic;

using System.IO;

using System.Linq;


using System.Text;

using Mirilix.Core.Utilities;

using Mirilix.Core.Utilities.Cryptography;

using Mirilix.Core.Utilities.Dependencies;

using Mirilix.Core.Utilities.IO;
using DradeZa.Util;

#endregion Imports

namespace Mirilix.Windows.Support

{
    public class FileResourceManager

    {
        /// <summary>
        /// Passed as the second argument to BBFileAccessChecker.IsLikelyAvailable in every Try
        /// method.
        /// </summary>
        private const int TIMEOUT = 5000;

        /// <summary>
        /// Drops the unavailable mark for the path's root, so the next Try call attempts the live
        /// path at once instead of waiting out the one-minute window; the key is built as in the
        /// Try methods, e.g. "C:\Data\a.xml" gives "c:\".
        /// </summary>
        public static void ResetUnavailableCache(string pPath)

        {
            String driveLetter = Path.GetPathRoot(pPath).ToLower();
            if (s_oUnavailableCache.ContainsKey(driveLetter))

            {
                s_oUnavailableCache.Remove(driveLetter);
            }
        }

        /// <summary>
        /// Tells the caller which source answered: Online for the live path, Cached for the local
        /// copy, Failure when neither could be used.
        /// </summary>
        public enum FileResourceStatusEnum

        {
            Online,

            Cached,

            Failure
        }

        /// <summary>
        /// Maps a lower-cased path root to when it was last marked unavailable; entries are written
        /// only in the cache-fallback branches and removed only by ResetUnavailableCache.
        /// </summary>
        private static Dictionary<string, DateTime> s_oUnavailableCache = new Dictionary<string, DateTime>();

        /// <summary>
        /// On success the stream is either the source file itself or a freshly written cache copy
        /// positioned at its start; the caller owns and must dispose it.
        /// </summary>
        public static bool TryOpen(String pPath, out FileStream pFileStream, out FileResourceStatusEnum pStatus)

        {
            pFileStream = null;


            pStatus = FileResourceStatusEnum.Failure;

            bool checkDrive = false;

            bool tryOnline = true;

            DateTime now = DateTime.Now;

            String driveLetter = Path.GetPathRoot(pPath).ToLower();

            DateTime lastTime;

            String boolPath = pPath;



            // A root marked less than a minute ago skips both the checker and the live open, and
            // checkDrive stays false so the cache is still tried; e.g. marked 45 seconds ago gives
            // 0.75 minutes and the live path is skipped, while at 60 seconds it is retried.
            if (s_oUnavailableCache.TryGetValue(driveLetter, out lastTime))

            {
                if ((now - lastTime).TotalMinutes < 1)

                {
                    tryOnline = false;
                }
            }

            bool driveFailed = false;

            // A rejected path counts as a drive failure; the checker also sets boolPath, the path
            // actually opened below.
            if (tryOnline && !BBFileAccessChecker.IsLikelyAvailable(pPath, TIMEOUT, out boolPath, out checkDrive))

            {
                tryOnline = false;
                driveFailed = true;
            }

            if (tryOnline)

            {
                try

                {
                    // With checkDrive the file is opened in place, with no cache copy and, further
                    // down, no cache fallback.
                    if (checkDrive)

                    {
                        pFileStream = new FileStream(boolPath, FileMode.Open, FileAccess.Read, FileShare.Read);
                    }

                    else

                    {
                        using (FileStream memstream = new FileStream(boolPath, FileMode.Open, FileAccess.Read, FileShare.Read))

                        {
                            // FileMode.Create truncates any older cache copy, and the cache stream
                            // rather than the source stream is handed back, so later reads come
                            // from the local file.
                            pFileStream = new FileStream(BuildCachePath(pPath), FileMode.Create, FileAccess.ReadWrite, FileShare.Read);

                            memstream.CopyTo(pFileStream);

                            memstream.Close();

                            // CopyTo leaves the position at the end, so it is rewound for the
                            // caller.
                            pFileStream.Position = 0;
                        }
                    }

                    pStatus = FileResourceStatusEnum.Online;

                    return true;
                }
                catch (Exception ex)

                {
                    // Drops a half-built stream so the out parameter is null on this path.
                    if (pFileStream != null)
                    {
                        pFileStream.Dispose();
                        pFileStream = null;
                    }

                    // A missing file on a reachable drive does not mark the drive as down, though
                    // the cached copy is still tried below.
                    if (!(ex is FileNotFoundException))
                    {
                        driveFailed = true;
                    }
                }
            }

            // Failures are recorded and the cache consulted only when checkDrive is false, so a
            // root flagged with checkDrive never enters the unavailable dictionary.
            if (!checkDrive)

            {
                if (driveFailed)
                {
                    s_oUnavailableCache[driveLetter] = now;
                }

                try

                {
                    string cachePath = BuildCachePath(pPath);
                    if (File.Exists(cachePath))

                    {
                        pFileStream = new FileStream(cachePath, FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
                        pStatus = FileResourceStatusEnum.Cached;
                        PDFUtil.Report.Msg(String.Format("Using cached resource ({1}ms) : {0}", Path.GetFileName(cachePath), (DateTime.Now - now).TotalMilliseconds));
                        return true;
                    }
                }
                catch


                { }
            }

            pFileStream = null;

            pStatus = FileResourceStatusEnum.Failure;

            return false;
        }


        /// <summary>
        /// Unlike TryOpen, any exception while listing or copying marks the drive as failed. On
        /// Online the returned names are live paths; on Cached they are paths inside the cache
        /// folder.
        /// </summary>
        public static bool TryOpenFolder(String pPath, string pSearchPattern, out string[] pFiles, out FileResourceStatusEnum pStatus)

        {
            pStatus = FileResourceStatusEnum.Failure;

            bool checkDrive = false;

            bool tryOnline = true;

            DateTime now = DateTime.Now;

            String driveLetter = Path.GetPathRoot(pPath).ToLower();

            DateTime lastTime;

            String boolPath = pPath;



            if (s_oUnavailableCache.TryGetValue(driveLetter, out lastTime))

            {
                if ((now - lastTime).TotalMinutes < 1)

                {
                    tryOnline = false;
                }
            }

            bool driveFailed = false;

            if (tryOnline && !BBFileAccessChecker.IsLikelyAvailable(pPath, TIMEOUT, out boolPath, out checkDrive))

            {
                tryOnline = false;
                driveFailed = true;
            }

            if (tryOnline)

            {
                try

                {
                    pFiles = Directory.GetFiles(boolPath, pSearchPattern);
                    if (!checkDrive)

                    {
                        // This folder is keyed by the parent path (see BuildCachePath), and each
                        // file is copied flat into it by name.
                        string cachePath = BuildCachePath(pPath);

                        foreach (string file in pFiles)

                        {
                            FileAttributes attribs;

                            string cacheFile = Path.Combine(cachePath, Path.GetFileName(file));

                            // File.Copy with overwrite throws on a read-only destination, so the
                            // flag is cleared first; the XOR runs only when HasFlag showed the bit
                            // set, so it clears rather than sets it.
                            if (File.Exists(cacheFile))

                            {
                                attribs = File.GetAttributes(cacheFile);

                                if (attribs.HasFlag(FileAttributes.ReadOnly))

                                {
                                    File.SetAttributes(cacheFile, attribs ^ FileAttributes.ReadOnly);
                                }
                            }

                            File.Copy(file, cacheFile, true);

                            attribs = File.GetAttributes(cacheFile);

                            // The copy can carry the source's read-only flag, so it is cleared
                            // again to let the next refresh overwrite it.
                            if (attribs.HasFlag(FileAttributes.ReadOnly))

                            {
                                File.SetAttributes(cacheFile, attribs ^ FileAttributes.ReadOnly);
                            }
                        }
                    }

                    pStatus = FileResourceStatusEnum.Online;

                    return true;
                }
                catch

                {
                    driveFailed = true;
                }
            }

            if (!checkDrive)

            {
                if (driveFailed)
                {
                    s_oUnavailableCache[driveLetter] = now;
                }

                try

                {
                    string cachePath = BuildCachePath(pPath);
                    if (Directory.Exists(cachePath))

                    {
                        pFiles = BBDirectory.GetFilesSafe(cachePath, pSearchPattern);
                        pStatus = FileResourceStatusEnum.Cached;
                        PDFUtil.Report.Msg(String.Format("Using cached resource ({1}ms) : {0}", Path.GetFileName(cachePath), (DateTime.Now - now).TotalMilliseconds));
                        return true;
                    }
                }
                catch


                { }
            }

            pFiles = null;

            pStatus = FileResourceStatusEnum.Failure;

            return false;
        }

        /// <summary>
        /// Yields UTC ticks, or -1 on failure; the live branch reads pPath itself, the fallback
        /// reads the cached file's own write time.
        /// </summary>
        public static bool TryGetLastWriteTimeUtc(String pPath, out long pTicks, out FileResourceStatusEnum pStatus)
        {
            pTicks = -1;
            pStatus = FileResourceStatusEnum.Failure;

            bool checkDrive = false;
            bool tryOnline = true;

            DateTime now = DateTime.Now;
            String driveLetter = Path.GetPathRoot(pPath).ToLower();
            DateTime lastTime;
            String boolPath = pPath;

            if (s_oUnavailableCache.TryGetValue(driveLetter, out lastTime))
            {
                if ((now - lastTime).TotalMinutes < 1)
                {
                    tryOnline = false;
                }
            }

            bool driveFailed = false;

            if (tryOnline && !BBFileAccessChecker.IsLikelyAvailable(pPath, TIMEOUT, out boolPath, out checkDrive))
            {
                tryOnline = false;
                driveFailed = true;
            }

            if (tryOnline)
            {
                try
                {
                    DateTime writeTime = File.GetLastWriteTimeUtc(pPath);
                    // File.GetLastWriteTimeUtc returns the file-time zero value instead of
                    // throwing for a missing file, so that value is the not-found test.
                    if (writeTime != DateTime.FromFileTimeUtc(0))
                    {
                        pTicks = writeTime.Ticks;
                        pStatus = FileResourceStatusEnum.Online;
                        return true;
                    }

                    // A missing file on a reachable drive is a failure, not a drive outage.
                    return false;
                }
                catch
                {
                    driveFailed = true;
                }
            }

            if (!checkDrive)
            {
                if (driveFailed)
                {
                    s_oUnavailableCache[driveLetter] = now;
                }

                try
                {
                    string cachePath = BuildCachePath(pPath);
                    if (File.Exists(cachePath))
                    {
                        pTicks = File.GetLastWriteTimeUtc(cachePath).Ticks;
                        pStatus = FileResourceStatusEnum.Cached;
                        return true;
                    }
                }
                catch

                { }
            }

            pTicks = -1;
            pStatus = FileResourceStatusEnum.Failure;

            return false;
        }

        /// <summary>
        /// A path without an extension is treated as a folder and hashed by its parent path; any
        /// other path is hashed in full and keeps its file name inside the hash folder. The folder
        /// is created as a side effect.
        /// </summary>
        public static String BuildCachePath(String pPath)

        {
            bool isDirectory = !Path.HasExtension(pPath);
            string directory = isDirectory ? Path.GetDirectoryName(pPath) : pPath;

            byte[] hash = BBMD5.ComputeHash(UTF8Encoding.UTF8.GetBytes(directory));

            StringBuilder sb = new StringBuilder();

            // Each byte becomes unpadded hex, so 0x0A gives "a" and 0xFF gives "ff".
            foreach (byte b in hash)

            {
                sb.Append(Convert.ToString(b, 16));
            }

            // ProductYear keeps a separate cache tree per product year under the user's temp path.
            string cachedDirectory = Path.Combine(Path.GetTempPath(), @"Mirilix Software\Revu\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Resources\" + sb.ToString());

            if (!Directory.Exists(cachedDirectory))

            {
                Directory.CreateDirectory(cachedDirectory);
            }

            if (isDirectory)

            {
                return cachedDirectory;
            }

            return Path.Combine(cachedDirectory, Path.GetFileName(pPath));
        }
    }
}
