/*
 * Downloads one file over HTTP as four concurrent byte ranges written straight into a
 * preallocated, memory-mapped destination file, and can resume after a stop. DownloadFileAsync
 * either preallocates the file and splits it, or restores ranges from a comma-separated offset
 * string kept in GenericRegistryValues. It then runs four FilePartDownloader tasks beside one
 * UpdateProgress task. Workers advance their range's OffsetFrom as bytes land, queue byte and time
 * reports under a lock and signal an AutoResetEvent. The progress task drains the queue and stops
 * once every worker has posted TaskDone. Afterwards the remaining ranges are saved again, or
 * cleared when all are complete.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Localization;
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Web;

namespace Mirilix.Core.Application.InAppUpdate
{
    /// <summary>
    /// This class download any file in chunks using separate task for download parts concurrently
    /// </summary>
    public class ResumableStreamingDownloader
    {            
        private const string CLASS_NAME = nameof(ResumableStreamingDownloader);
        private readonly Uri _uri;
        private readonly string _destinationFilename;
        /// <summary>
        /// Timeout for the progress loop in milliseconds (10,000), so messages refresh at least
        /// that often even without reports.
        /// </summary>
        internal const int _waitSeconds = 10 * 1000;
        private const long ONE_MB = 1 * 1024 * 1024;
        private const long DOWNLOAD_CHUNK_SIZE = 4 * 1024; //4kb
        private const long ONE_HOUR_MS = 3600000; // 1 hour
        private const int MAX_TASK_COUNT = 4;

        /// <summary>
        /// Workers that have not yet posted TaskDone; reset before they start and decremented only
        /// by the progress loop, which exits at zero.
        /// </summary>
        private int _tasksRunning = 4;

        private readonly DownloadInfo _updateInfo;

        private HttpClient _client;
        private MemoryMappedFile _memoryMappedFile;
        private ILogger _logger;
        private readonly IProgressNoUIViewModel _progressStatus;
        private CancellationToken _cancellationToken => _progressStatus?.CancellationToken ?? CancellationToken.None;
        private readonly AutoResetEvent _eventDataAvailable = new AutoResetEvent(false);
        /// <summary>
        /// One inclusive byte range per worker; this array is also the resume state that
        /// CheckAndSetForResuming serialises.
        /// </summary>
        private DownloadPartsData[] _downloadPartsArray = new DownloadPartsData[MAX_TASK_COUNT];
        private readonly Queue<DownloadedReportData> _queDownloadsData = new Queue<DownloadedReportData>();
        private readonly object _queDownloadsDataLock = new object();
        private ProgressReportData _progressReportData;

        /// <summary>
        /// OffsetFrom is the next byte still to fetch and OffsetTo the inclusive last byte, so
        /// OffsetFrom past OffsetTo marks a finished range.
        /// </summary>
        internal struct DownloadPartsData
        {
            public DownloadPartsData(long offsetFrom, long offsetTo)
            {
                OffsetFrom = offsetFrom;
                OffsetTo = offsetTo;
            }

            public long OffsetFrom { get; set; }
            public long OffsetTo { get; set; }
        }

        /// <summary>
        /// A worker's report: bytes read, time spent in reads for them, and whether it has
        /// finished; default(DownloadedReportData) has zero time, unlike the constructor's 1000.
        /// </summary>
        internal struct DownloadedReportData
        {
            public DownloadedReportData(int bytesRead = 0, long downloadTimeMilliSeconds = 1000)
            {
                BytesRead = bytesRead;
                DownloadTimeMilliSeconds = downloadTimeMilliSeconds;
                TaskDone = false;
            }

            public bool TaskDone { get; set; }
            public long BytesRead { get; }
            public long DownloadTimeMilliSeconds { get; }
        }

        /// <summary>
        /// Running totals set during setup and then changed only by the progress loop;
        /// _downloadedTotalFileSize includes bytes from earlier sessions, the session field only
        /// this run's.
        /// </summary>
        internal struct ProgressReportData
        {
            public long _totalMilliseconds;
            public double _averageBPms;
            public double _averageSettledBPms;
            public long _downloadedTotalFileSize;
            public long _downloadedFileSizeBytesInThisSession;
        }

        public ResumableStreamingDownloader(ILogger logger, DownloadInfo info, IProgressNoUIViewModel progressStatus = null)
        {
            _logger = logger;

            _uri = new Uri(info.Url);
            _destinationFilename = info.InstallerFilePath;
            _progressStatus = progressStatus;
            _updateInfo = info;
        }

        /// <summary>
        /// Returns true only when every range is complete; after cancellation or a worker failure
        /// it returns false with the remaining ranges saved for the next attempt.
        /// </summary>
        public async Task<bool> DownloadFileAsync()
        {
            bool isDownloadComplete = false;
            try
            {
                var sw = new WinStopwatch();
                sw.Start();

                var handler = new HttpClientHandler()
                {
                    Proxy = WebRequest.DefaultWebProxy,
                    UseProxy = true,
                    UseDefaultCredentials = true
                };
                // A fresh client for each call, using the system proxy and the current user's
                // credentials; any client from an earlier call is disposed first.
                _client?.Dispose();
                _client = new HttpClient(handler);

                // A missing file means a fresh start; an existing one resumes from the saved
                // offsets, or restarts when they are absent or unreadable.
                if (!File.Exists(_destinationFilename))
                {
                    SetupNewDownloads();
                }
                else
                {
                    SetupResuming();
                }

                // Workers write into views of this mapping, so it stays open until every task, the
                // progress loop included, has ended.
                using (_memoryMappedFile = MemoryMappedFile.CreateFromFile(_destinationFilename, FileMode.Open))
                {
                    if (_progressStatus != null)
                        _progressStatus.Message = CoreLoc.Translated.StrDownloading1 + " "+ _updateInfo.ProductName;
                    // Reset before the tasks start so the progress loop cannot see zero early; the
                    // TaskDone reports count it down.
                    _tasksRunning = MAX_TASK_COUNT;
                    var tasks = new List<Task>();
                    for (int i = 0; i < MAX_TASK_COUNT; i++)
                    {
                        int j = i;
                        tasks.Add(Task.Run(() => FilePartDownloader(j, _cancellationToken), _cancellationToken));
                    }

                    tasks.Add(Task.Run(UpdateProgress, _cancellationToken));

                    try
                    {
                        await Task.WhenAll(tasks);
                    }
                    catch (Exception exc)
                    {
                        // Cancellation is not logged, other exceptions are; either way execution
                        // continues so resume state is still saved.
                        if (!(exc is OperationCanceledException) &&
                            !((exc is AggregateException) && (exc.InnerException is OperationCanceledException)))
                        {
                            string methodName = MethodBase.GetCurrentMethod().Name;
                            _logger.Err(nameof(ResumableStreamingDownloader) +"."+ methodName, exc.Message, exc);
                        }
                        //else just ignore the exception, since the user pressed cancel
                    }
                }

                isDownloadComplete =  CheckAndSetForResuming();

                sw.Stop();
                if (isDownloadComplete)
                {
                    var time = TimeSpan.FromMilliseconds(sw.ElapsedMilliseconds);
                    var timeStr = $"{time.Hours:D2}:{time.Minutes:D2}:{time.Seconds:D2}";
                    _logger.Log("DownloadFileInTask", "Total time taken to download: " + timeStr);
                }

            }
            catch (Exception exc)
            {
                _logger.Err("DownloadFileInTask", "", exc);
            }

            return isDownloadComplete;
        }

        /// <summary>
        /// Wakes on a worker signal or after _waitSeconds, folds in queued reports, and repeats
        /// until every worker has reported TaskDone; it blocks a pool thread while waiting.
        /// </summary>
        public Task UpdateProgress()
        {
            do
            {
                _eventDataAvailable.WaitOne(_waitSeconds);
                UpdateProgressAndTasksRunning();
            } while (_tasksRunning > 0);

            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes each range as from:to joined by commas; e.g. a finished [0,2499999] and
        /// [2500000,4999999] reached 3000000 give 2500000:2499999,3000000:4999999. When all four
        /// ranges are finished the saved string is cleared and true is returned.
        /// </summary>
        private bool CheckAndSetForResuming()
        {
            bool isDownloadComplete = false;
            var completeTasks = 0;
            var resumingDataStr = "";
            foreach (var arr in _downloadPartsArray)
            {
                if (arr.OffsetTo - arr.OffsetFrom >= 0)
                {
                    resumingDataStr += $"{arr.OffsetFrom}:{arr.OffsetTo},";
                }
                else
                {
                    resumingDataStr += $"{arr.OffsetTo + 1}:{arr.OffsetTo},"; //for zero length part, tricking value with: offsetFrom past offsetTo for completed task
                    completeTasks++;
                }
            }

            if (completeTasks < MAX_TASK_COUNT)
            {
                // Drops the trailing comma so that splitting in SetupResuming yields one entry per
                // range.
                resumingDataStr = resumingDataStr.Substring(0, resumingDataStr.Length - 1);
                GenericRegistryValues.InAppUpdtResumingFileOffsets = resumingDataStr;
            }
            else
            {
                GenericRegistryValues.InAppUpdtResumingFileOffsets = "";
                isDownloadComplete = true;
            }
            return isDownloadComplete;
        }

        /// <summary>
        /// Drains all queued reports in one pass; with an empty queue the default struct adds zero
        /// bytes and zero time, so a timeout wake-up only refreshes the messages.
        /// </summary>
        private void UpdateProgressAndTasksRunning()
        {
            var data = default(DownloadedReportData);
            int cnt = 0;
            do
            {
                lock(_queDownloadsDataLock)
                {
                    if (_queDownloadsData.Count > 0)
                    {
                        data = _queDownloadsData.Dequeue();
                        cnt = _queDownloadsData.Count;
                    }
                }

                if (data.TaskDone)
                {
                    _tasksRunning--;
                }

                _progressReportData._downloadedTotalFileSize += data.BytesRead;
                _progressReportData._downloadedFileSizeBytesInThisSession += data.BytesRead;

                _progressReportData._totalMilliseconds += data.DownloadTimeMilliSeconds;
            } while (cnt > 0);

            if (_tasksRunning > 0 && _progressStatus != null)
            {
                UpdateProgressMessages();
            }
        }

        /// <summary>
        /// Rate is session bytes over the summed per-worker read time, multiplied by the running
        /// workers; e.g. 4,194,304 bytes over 8,000 ms with 4 workers gives about 2,097 bytes/ms.
        /// The shown rate moves only on a change of 2 or more, which steadies the time estimate,
        /// and one hour is shown until a rate exists.
        /// </summary>
        private void UpdateProgressMessages()
        {
            try
            {
                string progressMessage2Display = string.Format(CoreLoc.Translated.StrDownloadedMBOfMB,
                    (_progressReportData._downloadedTotalFileSize / ONE_MB), (_updateInfo.FileSize / ONE_MB));
                _progressStatus.SecondaryMessage = progressMessage2Display;

                float percentageComplete = (float)_progressReportData._downloadedTotalFileSize / (float)_updateInfo.FileSize * 100;
                _progressStatus.Progress = percentageComplete;

                _progressReportData._averageBPms = _progressReportData._downloadedFileSizeBytesInThisSession / (_progressReportData._totalMilliseconds * 1.0) * _tasksRunning;
                //smoothing out averageBPms value
                if (Math.Abs(_progressReportData._averageSettledBPms - _progressReportData._averageBPms) >= 2)
                {
                    _progressReportData._averageSettledBPms = _progressReportData._averageBPms;
                }

                var bytesRemaining = _updateInfo.FileSize - _progressReportData._downloadedTotalFileSize;

                double estimatedMilliSecToComplete = ONE_HOUR_MS;
                if (_progressReportData._averageSettledBPms > 0)
                    estimatedMilliSecToComplete = bytesRemaining / _progressReportData._averageSettledBPms;
                var estimatedSecToComplete = TimeSpan.FromMilliseconds(estimatedMilliSecToComplete);
                string estTimeStr = string.Format(CoreLoc.Translated.StrTimeRemaining,
                    estimatedSecToComplete.Hours, estimatedSecToComplete.Minutes, estimatedSecToComplete.Seconds);

                _progressStatus.ProgressBarMessage = estTimeStr;
            }
            catch (Exception exc)
            {
                _logger.Err(nameof(UpdateProgressMessages), "", exc);
            }
        }

        /// <summary>
        /// Each retry calls DownloadFilePart again, which rereads the range, so only bytes not yet
        /// written are requested; the finally block always posts TaskDone so the progress loop's
        /// count reaches zero.
        /// </summary>
        private async Task FilePartDownloader(int downloadPartIndex, CancellationToken cancellationToken)
        {
            try
            {
                await RetryHelper.RetryOnExceptionAsync(5, 1, async () =>
                    await DownloadFilePart(downloadPartIndex, cancellationToken), _logger);
            }
            finally
            {
                var data = new DownloadedReportData(0, 1000) {TaskDone = true};
                lock (_queDownloadsDataLock)
                {
                    _queDownloadsData.Enqueue(data);
                }
                _eventDataAvailable.Set();
            }
        }

        private async Task DownloadFilePart(int downloadPartIndex, CancellationToken cancellationToken)
        {
            var downloadInfo = _downloadPartsArray[downloadPartIndex];

            if (downloadInfo.OffsetTo < downloadInfo.OffsetFrom) //probably reached completed state
                return;

            var request = new HttpRequestMessage() { RequestUri = _uri };
            // HTTP ranges include both ends, so the view size is to minus from plus one; 2500000
            // to 4999999 maps 2,500,000 bytes.
            request.Headers.Range = new RangeHeaderValue(downloadInfo.OffsetFrom, downloadInfo.OffsetTo);
            var memMapWriteSize = downloadInfo.OffsetTo - downloadInfo.OffsetFrom + 1;
            using (var stream = _memoryMappedFile.CreateViewStream(downloadInfo.OffsetFrom, memMapWriteSize))
            {
                // Completing on headers lets the body stream into the mapping instead of being
                // buffered whole.
                using (var response = await _client.SendAsync(request, HttpCompletionOption.ResponseHeadersRead, cancellationToken))
                {
                    // A non-success status writes nothing and throws nothing, so the range stays
                    // incomplete and is saved for resuming.
                    if (response.IsSuccessStatusCode)
                    {
                        await ReadAndWriteResponse(response, stream, downloadPartIndex, cancellationToken);
                    }
                }
            }
        }

        /// <summary>
        /// Copies the body in 4 KB reads, timing only the awaited reads, and posts a report after
        /// each megabyte or more.
        /// </summary>
        private async Task ReadAndWriteResponse(HttpResponseMessage response, MemoryMappedViewStream memMapStream, int downloadPartIndex, CancellationToken cancellationToken)
        {
            var sw = new WinStopwatch();
            int totalBytesReadInTask = 0;
            long totalMilliSeconds = 0;
            using (var responseStream = await response.Content.ReadAsStreamAsync())
            {
                int bytesRead;
                do
                {
                    byte[] buffer = new byte[DOWNLOAD_CHUNK_SIZE];
                    sw.Restart();
                    bytesRead = await responseStream.ReadAsync(buffer, 0, buffer.Length, cancellationToken);
                    sw.Stop();
                    if (bytesRead <= 0)
                        break;
                    memMapStream.Write(buffer, 0, bytesRead);
                    // Updates the array element itself, not a copy, and right after the write, so
                    // saved offsets never point past written data.
                    _downloadPartsArray[downloadPartIndex].OffsetFrom += bytesRead;

                    totalBytesReadInTask += bytesRead;
                    totalMilliSeconds += sw.ElapsedMilliseconds;

                    if (totalBytesReadInTask >= ONE_MB)
                    {
                        var data = new DownloadedReportData(totalBytesReadInTask, totalMilliSeconds);
                        lock (_queDownloadsDataLock)
                        {
                            _queDownloadsData.Enqueue(data);
                        }
                        _eventDataAvailable.Set();
                        totalBytesReadInTask = 0;
                        totalMilliSeconds = 0;
                    }
                } while (bytesRead > 0);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any existing file and SetLength preallocates the full size so
        /// every worker's view fits the mapping; old offsets are cleared since they no longer
        /// describe this file.
        /// </summary>
        private void SetupNewDownloads()
        {
            using (var fileStream = File.Open(_destinationFilename, FileMode.Create))
            {
                fileStream.SetLength(_updateInfo.FileSize);
            }
            SetupDownloadParts();
            GenericRegistryValues.InAppUpdtResumingFileOffsets = "";
        }

        /// <summary>
        /// Four equal ranges, the last taking the remainder; e.g. 10,000,003 bytes gives 2,500,000
        /// each for three ranges and the last ends at 10,000,002.
        /// </summary>
        private void SetupDownloadParts()
        {
            var offsetSize = (_updateInfo.FileSize / MAX_TASK_COUNT);
            long _offsetFrom = 0;
            for (int i = 0; i < MAX_TASK_COUNT; i++)
            {
                long _offsetTo = (i == MAX_TASK_COUNT - 1) ? _updateInfo.FileSize - 1 : _offsetFrom + offsetSize - 1;
                _downloadPartsArray[i] = new DownloadPartsData(_offsetFrom, _offsetTo);
                _offsetFrom += offsetSize;
            }

            _progressReportData._downloadedTotalFileSize = 0;
        }

        private void SetupResuming()
        {
            var offsetString = GenericRegistryValues.InAppUpdtResumingFileOffsets;
            if (string.IsNullOrEmpty(offsetString))
            {
                SetupNewDownloads();
                return;
            }
            SetupDownloadParts(); //after this step change offset from/to for various tasks, that's why setting up progress data down below

            var resumingIndex = 0;
            var offsetArr = offsetString.Split(',');
            bool hasErrorOccured = false;
            foreach (var offset in offsetArr)
            {
                var arr = offset.Split(':');
                if (arr.Length < 2)
                {
                    hasErrorOccured = true;
                    break;
                }

                long offsetFrom = 0, offsetTo = 0;
                hasErrorOccured = !long.TryParse(arr[0], out offsetFrom);
                hasErrorOccured = hasErrorOccured || !long.TryParse(arr[1], out offsetTo);
                if (hasErrorOccured)
                {
                    break;
                }

                // More than four saved entries cannot be mapped to workers, so the download
                // restarts.
                if (resumingIndex >= MAX_TASK_COUNT)
                {
                    hasErrorOccured = true;
                    break;
                }

                // Counts bytes already present; e.g. a range split at 2,500,000 with a saved from
                // of 3,000,000 adds 500,000.
                _progressReportData._downloadedTotalFileSize += offsetFrom - _downloadPartsArray[resumingIndex].OffsetFrom;
                _downloadPartsArray[resumingIndex].OffsetFrom = offsetFrom;
                _downloadPartsArray[resumingIndex].OffsetTo = offsetTo;
                resumingIndex++;
            }

            // Restarting recreates the file and resets the counter, discarding totals summed
            // before the error; fewer than four entries leave the other ranges as freshly split.
            if (hasErrorOccured)
            {
                SetupNewDownloads();
                return;
            }
        }
    }
}
