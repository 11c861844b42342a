/*
 * Uploads cached analytics files to an HTTP event collector, then deletes them. TryUploadData runs
 * UploadData on a thread-pool task and only logs a failure. UploadData makes one client from the
 * factory and walks the files from the path provider. For each file it skips the one still being
 * written, sends its text through UploadFile and then deletes the file. A failure on one file is
 * logged inside the loop, so the remaining files are still processed; a failure creating the
 * client ends the whole run.
 */
using System;
using System.Threading.Tasks;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Core.Utilities.Analytics.Splunk
{
    public class SplunkAnalyticsUploader : IAnalyticsUploader
    {
        /// <summary>
        /// Size limit in bytes (1,048,576). A file above this limit, or an empty one, is deleted
        /// without being sent.
        /// </summary>
        public const int MAX_SIZE = 1024 * 1024;

        private readonly IAnalyticsPathProvider _pathProvider;
        private readonly ISplunkClientFactory _clientFactory;
        private readonly ILogger _logger;
        /// <summary>
        /// When true, each file about to be sent is first copied to a second path, unless a file
        /// already exists there.
        /// </summary>
        private readonly bool _prepareSecondaryCache;

        public SplunkAnalyticsUploader(
            IAnalyticsPathProvider pathProvider,
            ISplunkClientFactory clientFactory,
            ILogger logger = null,
            bool prepareSecondaryCache = false)
        {
            _pathProvider = pathProvider ?? throw new ArgumentNullException(nameof(pathProvider));
            _clientFactory = clientFactory ?? throw new ArgumentNullException(nameof(clientFactory));
            _logger = logger;
            _prepareSecondaryCache = prepareSecondaryCache;
        }

        public void TryUploadData(string activePath)
        {
            // The task is discarded, so the caller returns at once; exceptions must be caught
            // inside the lambda because nobody awaits this task.
            _ = Task.Run(async () =>
            {
                try
                {
                    await UploadData(activePath);
                }
                catch (Exception ex)
                {
                    _logger?.Err(nameof(SplunkAnalyticsUploader), nameof(UploadData), ex);
                }
            });
        }

        public async Task UploadData(string activePath = null)
        {
            using (var client = await _clientFactory.CreateClient())
            {
                var files = _pathProvider.GetFiles();
                foreach (var file in files)
                {
                    try
                    {
                        // A case-insensitive ordinal comparison excludes the active file. When
                        // activePath is null, no path matches and every file is processed.
                        if (string.Compare(file.FilePath, activePath, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            continue;
                        }

                        if (!file.FileExists())
                        {
                            continue;
                        }

                        var fileSize = file.GetFileSize();
                        // The delete below runs whether or not this branch uploads; for example, a
                        // 2 MB file is deleted unsent. If UploadFile throws, the catch skips the
                        // delete and the file stays for a later run.
                        if (fileSize > 0 && fileSize <= MAX_SIZE)
                        {
                            if (_prepareSecondaryCache)
                            {
                                // The replacement applies to the whole path string. When the
                                // segment is absent, newCachePath equals the source path; that
                                // path exists, so nothing is copied.
                                string newCachePath = file.FilePath.Replace("BbAnalyticsData", "BbAnalyticsAlt");
                                if (!System.IO.File.Exists(newCachePath)) {
                                    System.IO.File.Copy(file.FilePath, newCachePath);
                                }
                            }
                            await UploadFile(client, file);
                        }
                        file.DeleteFile();
                    }
                    catch (Exception ex)
                    {
                        _logger?.Err(nameof(SplunkAnalyticsUploader), $"path: \"{file.FilePath}\"", ex);
                    }
                }
            }
        }

        private static async Task UploadFile(ISplunkClient client, IFileSource fileSource)
        {
            // Opening with no sharing keeps other writers out while the text is read and the file
            // is cleared.
            using (var stream = fileSource.OpenFile(BBFileMode.Open, BBFileAccess.ReadWrite, BBFileShare.None))
            using (var reader = new System.IO.StreamReader(stream))
            {
                var allText = reader.ReadToEnd();
                if (allText.Length == 0)
                {
                    return;
                }

                await client.PostEvents(allText);
                // The file is truncated only after PostEvents returns without throwing. After a
                // failed post, the text stays in the file.
                stream.SetLength(0);
            }
        }
    }
}
