/*
 * Sends finished analytics log files to Splunk and removes them. TryUploadData starts UploadData
 * on a thread-pool task without waiting and logs any exception it raises. UploadData creates one
 * client for the whole run and walks the provider's files. It skips the active file, matched by
 * path ignoring case, and any file that no longer exists. It uploads files from 1 byte up to
 * MAX_SIZE, first copying each to a secondary path if asked to, then deletes the file whatever its
 * size. An error on one file is logged, and the loop goes on to the next.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.SharedUtilities.IO;
using System;
using System.IO;
using System.Threading.Tasks;

namespace Mirilix.Core.Analytics
{
    public class SplunkAnalyticsUploader : IAnalyticsUploader
    {
        /// <summary>
        /// 1 048 576 bytes. A larger file, for example one of 2 000 000 bytes, is deleted without
        /// being sent.
        /// </summary>
        public const int MAX_SIZE = 1024 * 1024;

        private readonly IAnalyticsPathProvider _pathProvider;
        private readonly ISplunkClientFactory _clientFactory;
        private readonly ILogger _logger;
        /// <summary>
        /// When true, each file is copied to an alternate name before it is uploaded.
        /// </summary>
        private readonly bool _prepareSecondaryCache;

        public SplunkAnalyticsUploader(IAnalyticsPathProvider pathProvider, ISplunkClientFactory clientFactory, ILogger logger = null, bool prepareSecondaryCache = false)
        {
            _pathProvider = pathProvider ?? throw new ArgumentNullException(nameof(pathProvider));
            _clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            _logger = logger;
            _prepareSecondaryCache = prepareSecondaryCache;
        }

        /// <summary>
        /// Uploads files from collector path to splunk and performs desired operations.
        /// </summary>
        public void TryUploadData(string activePath)
        {
#pragma warning disable 4014, CS4014
            // ReSharper disable once SuspiciousTypeConversion.Global - async function actually has a return type (Task)
            Task.Run(async () =>
            {
                try
                {
                    // Nothing awaits the Task.Run result, so exceptions are caught and logged here
                    // rather than left unobserved.
                    await UploadData(activePath);
                }
                catch (Exception e)
                {
                    _logger?.Err(nameof(SplunkAnalyticsUploader), nameof(UploadData), e);
                }
            });
#pragma warning restore 4014, CS4014
        }

        public async Task UploadData(string activePath = null)
        {
            // If creating the client fails, for example because discovery returns no URL, the
            // exception leaves UploadData and no file is touched.
            using (var client = await _clientFactory.CreateClient())
            {
                foreach (var file in _pathProvider.GetFiles())
                {
                    try
                    {
                        // When activePath is null, a non-null FilePath never compares equal, so no
                        // file is skipped here.
                        if (string.Compare(file.FilePath, activePath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            continue;
                        }

                        if (!file.FileExists())
                        {
                            continue;
                        }

                        var size = file.GetFileSize();

                        // Zero-byte and oversized files skip the upload but still reach DeleteFile
                        // below.
                        if (size > 0 && size <= MAX_SIZE)//after max size we trash the file
                        {

                            if (_prepareSecondaryCache)
                            {
                                // The primary prefix in the full path is replaced by the alternate
                                // one. A path without it maps to itself, File.Exists is then true,
                                // and nothing is copied.
                                string filename = file.FilePath.Replace("BbAnalyticsData", "BbAnalyticsAlt");

                                if (!File.Exists(filename))
                                {
                                    // Copied only when the alternate file is absent, so an
                                    // existing copy is never overwritten.
                                    File.Copy(file.FilePath, filename);
                                }
                            }

                            await UploadFile(client, file);
                        }

                        // Reached only if the copy and the upload did not throw; after a failed
                        // post the file stays for a later run.
                        file.DeleteFile(); //delete files in any case to avoid huge lists if something goes wrong
                    }
                    catch (Exception e)
                    {
                        _logger?.Err(nameof(SplunkAnalyticsUploader), "path: \"" + file.FilePath + "\"", e);
                    }
                }
            }
        }

        private static async Task UploadFile(ISplunkClient client, IFileSource fileSource)
        {
            // Opened for read and write, so the same stream can be truncated after a successful
            // post.
            using (var stream = fileSource.OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite, BBFileShare.None))
            using (var reader = new StreamReader(stream))
            {
                var text = reader.ReadToEnd();
                // Empty text returns without posting, and the caller still deletes the file.
                if (text.Length == 0)
                {
                    return;
                }

                await client.PostEvents(text);

                // Emptied after the post succeeds, so if DeleteFile then fails the next run sees
                // size 0 and deletes the file without sending it again.
                stream.SetLength(0);
            }
        }
    }
}
