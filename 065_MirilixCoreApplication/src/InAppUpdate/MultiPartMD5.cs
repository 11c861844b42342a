/*
 * Checks a downloaded file against an expected MD5 hex string. The check is either a plain
 * whole-file MD5 or, when the expected value ends in a dash and a count N, the MD5 of N per-part
 * MD5 digests joined in order. For the multipart case, SetupParts fills a shared queue and result
 * array. Eight worker tasks then drain the queue under a lock, hash their slice of a read-only
 * memory-mapped file and store each digest at its part index. Errors are logged and end as a
 * mismatch instead of propagating.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;

namespace Mirilix.Core.Application.InAppUpdate
{
    public class MultiPartMD5
    {
        private ILogger _logger;
        /// <summary>
        /// Work queue shared by the hasher tasks; SetupParts fills it before any task starts, and
        /// after that it is only counted and dequeued under _queFilePartsLock.
        /// </summary>
        private readonly Queue<FileParts> _queFileParts = new Queue<FileParts>();
        private readonly object _queFilePartsLock = new object();
        private const int MAX_TASK_COUNT = 8;
        private const int ONE_MB = 1024 * 1024;

        /// <summary>
        /// One digest slot per part, indexed by _partIndex; each index is enqueued once, so each
        /// slot is written by a single task and the writes need no lock.
        /// </summary>
        private byte[][] _filePartsHashesArr;

        private class FileParts
        {
            public int _partIndex;
            public long _offset;
            public long _partLength;
        }

        public MultiPartMD5(ILogger logger)
        {
            _logger = logger;
        }

        /// <summary>
        /// Returns true when the computed hash equals compareToHash ignoring case; a missing file
        /// or malformed multipart suffix returns false at once, and these exits and a mismatch each
        /// record an analytics event when analytics is non-null.
        /// </summary>
        public async Task<bool> VerifyMd5Hash(string filePath, string compareToHash, IAnalytics analytics)
        {
            string newHash = "";

            try
            {
                if (string.IsNullOrEmpty(filePath) || !File.Exists(filePath))
                {
                    analytics?.EventTrack(AnalyticsCategory.InAppUpdates, "VerifyDownloadWrongFile");
                    return false;
                }

                var fileLength = new FileInfo(filePath).Length;

                // A dash marks the multipart form: an expected value ending in -3 means the text
                // before the dash is the digest of three parts.
                if (compareToHash.Contains('-'))
                {
                    var arr = compareToHash.Split('-');
                    // Zero, negative or non-numeric counts are rejected, so SetupParts always
                    // receives at least one part.
                    if (arr.Length < 2 || !int.TryParse(arr[1], out int parts) || parts <= 0)
                    {
                        analytics?.EventTrack(AnalyticsCategory.InAppUpdates, "VerifyDownloadHashIsWrongFormat");
                        return false;
                    }

                    compareToHash = arr[0];
                    newHash = await GetFileMultiPartMD5(filePath, fileLength, parts);
                }
                else
                {
                    newHash = await Task.Run(() => { return GetFileMD5(filePath); });
                }
            }
            catch (Exception exc)
            {
                // After a logged exception, newHash keeps its initial empty value and is compared
                // as such below.
                _logger.Err("VerifyMd5Hash", exc.Message, exc);
            }

            var isSame = newHash.Equals(compareToHash, StringComparison.OrdinalIgnoreCase);
            if (!isSame)
            {
                analytics?.EventTrack(AnalyticsCategory.InAppUpdates, "VerifyDownloadFailed");
            }
            return isSame;
        }

        private async Task<string> GetFileMultiPartMD5(string filePath, long fileLength, int parts)
        {
            string newHash = "";

            MemoryMappedFile memoryMappedFile = null;
            try
            {
                // Must run before the workers start, since it sizes _filePartsHashesArr and
                // enqueues every part they consume.
                SetupParts(fileLength, parts);

                using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (memoryMappedFile = MemoryMappedFile.CreateFromFile(fs, null, 0L, MemoryMappedFileAccess.Read, null, HandleInheritability.None, false))
                {
                    var tasks = new List<Task>();

                    // Eight workers start whatever the part count; any that find the queue empty
                    // exit at once.
                    for (var i = 0; i < MAX_TASK_COUNT; i++)
                    {
                        tasks.Add(Task.Run(() => FilePartHasher(memoryMappedFile)));
                    }

                    try
                    {
                        await Task.WhenAll(tasks);
                    }
                    catch (Exception exc)
                    {
                        _logger.Err("GetFileMultiPartMD5", exc.Message, exc);
                    }
                }

                // Digests are appended in part-index order, not completion order, so the result
                // does not depend on scheduling; with three parts, 48 bytes are hashed.
                IEnumerable<byte> md5Concat = new byte[0];
                foreach (var arr in _filePartsHashesArr)
                {
                    md5Concat = md5Concat.Concat(arr);
                }

                using (MD5 md5 = MD5.Create())
                {
                    var hash = md5.ComputeHash(md5Concat.ToArray());
                    // BitConverter gives dash-separated uppercase hex pairs; removing the dashes
                    // leaves the 32-character form that VerifyMd5Hash compares.
                    newHash = BitConverter.ToString(hash);
                    newHash = newHash.Replace("-", "");
                }
            }
            catch (Exception exc)
            {
                _logger.Err("GetFileMultiPartMD5", exc.Message, exc);
            }

            return newHash;
        }

        /// <summary>
        /// Worker loop that takes one part per pass under the lock and hashes it through a view
        /// limited to that part, using its own MD5 instance because HashAlgorithm objects are not
        /// meant to be shared across threads.
        /// </summary>
        private void FilePartHasher(MemoryMappedFile memoryMappedFile)
        {
            int cnt = 0;
            FileParts fileParts = null;
            var md5 = MD5.Create();

            do
            {
                lock (_queFilePartsLock)
                {
                    if (_queFileParts.Count > 0)
                    {
                        fileParts = _queFileParts.Dequeue();
                        // cnt holds how many parts remained after this dequeue; the loop ends when
                        // that was zero or the queue was already empty.
                        cnt = _queFileParts.Count;
                    }
                }
                if (fileParts == null)
                {
                    break;
                }

                using (var ms = memoryMappedFile.CreateViewStream(fileParts._offset, fileParts._partLength, MemoryMappedFileAccess.Read))
                {
                    try
                    {
                        var hash = md5.ComputeHash(ms);
                        _filePartsHashesArr[fileParts._partIndex] = hash;
                    }
                    catch(Exception exc)
                    {
                        _logger?.Err("FilePartHasher", exc.Message, exc);
                    }
                }

                fileParts = null;
            } while (cnt > 0);

            md5.Dispose();
        }

        /// <summary>
        /// Splits fileLength into slices of the per-part share rounded to whole megabytes, the last
        /// taking the remainder; e.g. 10 MB in 3 parts gives 3.33 MB rounded to 3 MB, so slices
        /// start at 0, 3 MB and 6 MB and the last is 4 MB long.
        /// </summary>
        private void SetupParts(long fileLength, int parts)
        {
            _filePartsHashesArr = new byte[parts][];

            var partLength = (long)Math.Round(((double)fileLength / (double)parts / ONE_MB)) * ONE_MB;
            var offset = 0L;
            FileParts fileParts;

            for (int i = 0; i < parts - 1; i++) 
            {
                fileParts = new FileParts();
                fileParts._offset = offset;
                fileParts._partLength = partLength;
                fileParts._partIndex = i;
                _queFileParts.Enqueue(fileParts);
                offset += partLength;
            }

            fileParts = new FileParts();
            fileParts._offset = offset;
            fileParts._partLength = fileLength - offset;
            fileParts._partIndex = parts - 1;
            _queFileParts.Enqueue(fileParts);
        }

        private string GetFileMD5(string filePath)
        {
            string hash = "";
            try
            {
                using (var fs = File.Open(filePath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (var mmf = MemoryMappedFile.CreateFromFile(fs, null, 0L, MemoryMappedFileAccess.Read, null, HandleInheritability.None, false))
                using (var ms = mmf.CreateViewStream())
                using (var md5 = MD5.Create())
                {
                    hash = BitConverter.ToString(md5.ComputeHash(ms)).Replace("-", "");
                }
            }
            catch (Exception exc)
            {
                _logger.Err("GetFileMD5", exc.Message, exc);
            }
            return hash;
        }
    }
}
