/*
 * Runs drawing downloads on a fixed pool of background workers that share one priority queue.
 * EnqueueDownload wraps each request in a DownloadOperation with a TaskCompletionSource, queues
 * it, and starts a worker in the first empty slot. Each worker keeps dequeuing until the queue is
 * empty. For each item it streams the body to a staging file, moves that file over the
 * destination, and completes the caller's task with true or false. The queue, the
 * request-to-operation lookup and the worker slots are only touched under the _sync lock.
 * ChangePriority reorders a waiting request by re-queuing it and marking the old entry as skipped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.DataStructures;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.API.Client.Model;
using Mirilix.Core.Utilities.IO;

namespace Mirilix.Studio.Client.SDK.Drawings
{
    /// <summary>
    /// Its reference is the key in the downloader's lookup, so ChangePriority must be given the
    /// same instance that was passed to EnqueueDownload.
    /// </summary>
    public class DownloadRequest
    {
        /// <summary>
        /// Invoked on the worker thread with the downloader as sender. The first call is (0, 0,
        /// length) once headers arrive, then one call per chunk written; length is 0 when the
        /// response has no Content-Length.
        /// </summary>
        public EventHandler<TransferEventArgs> OnProgress = null;

        /// <summary>
        /// With no fallback, MakeContentRequest returns the first response whatever its status, and
        /// a non-success status makes the download return false.
        /// </summary>
        public DownloadRequest(DownloadPriority priority, string label, Uri originalUrl, IFileSource dest, CancellationToken token)
            : this(priority, label, originalUrl, null, dest, token) { }

        /// <param name="priority"></param>
        /// <param name="label">A label for locating this download</param>
        /// <param name="originalUrl">The address to download from</param>
        /// <param name="dest">The location on disk to write the data to</param>
        /// <param name="token">Used to cancel this download</param>
        /// <param name="getFallbackUrl">A function to try to get a new url if the original one fails </param>
        public DownloadRequest(DownloadPriority priority, string label, Uri originalUrl, Func<Task<Uri>> getFallbackUrl, IFileSource dest, CancellationToken token)
        {
            Priority = priority;
            Label = label;
            OriginalUrl = originalUrl;
            GetFallbackUrl = getFallbackUrl;
            Destination = dest;
            CancellationToken = token;
        }

        /// <summary>
        /// The queue captures the priority when the entry is enqueued, so calling SetPriority
        /// directly does not move an entry that is already waiting; ChangePriority calls it and
        /// re-queues.
        /// </summary>
        public DownloadPriority Priority { get; private set; }
        public string Label { get; }
        public Uri OriginalUrl { get; }
        public Func<Task<Uri>> GetFallbackUrl { get; }
        public IFileSource Destination { get; }
        public CancellationToken CancellationToken { get; }

        public void SetPriority(DownloadPriority newPriority)
        {
            Priority = newPriority;
        }
    }

    /// <summary>
    /// OnDownloadComplete is only completed through SetResult with Download's result: true once the
    /// file is in place, false on cancellation, a failed response or a caught exception.
    /// </summary>
    public class DownloadResponse
    {
        public DownloadResponse(DownloadRequest request, Task<bool> completion)
        {
            Request = request;
            OnDownloadComplete = completion;
        }

        public DownloadRequest Request { get; }
        public Task<bool> OnDownloadComplete { get; }
    }

    /// <summary>
    /// A queue entry. Skip marks an entry replaced by ChangePriority; the replacement shares the
    /// same OnCompletion, so the caller's task still completes exactly once.
    /// </summary>
    public class DownloadOperation
    {
        public bool Skip = false;
        public DownloadRequest Request = null;
        public TaskCompletionSource<bool> OnCompletion = null;
    }

    /// <summary>
    /// The downloader for drawings 
    /// </summary>
    public class DrawingDownloader : IDrawingDownloader
    {
        #region Private fields / services
        // This could be pulled into Settings / Profile Settings / etc.
        private const string TEST_CONFIG = "tester-playground.config";
        /// <summary>
        /// Appended to the destination path to name the staging file the body is written to before
        /// the final move.
        /// </summary>
        private const string DOWNLOAD_EXT = ".download";
        private readonly IStudioLogger _logger;

        /// <summary>
        /// Can hold stale entries with Skip set; they stay queued until a worker dequeues and
        /// discards them.
        /// </summary>
        private readonly PriorityQueue<DownloadPriority, DownloadOperation> _downloadQueue = new PriorityQueue<DownloadPriority, DownloadOperation>();
        /// <summary>
        /// Maps each waiting request to its live (non-skipped) operation, which ChangePriority
        /// needs to find and supersede it.
        /// </summary>
        private readonly Dictionary<DownloadRequest, DownloadOperation> _queuedLookup = new Dictionary<DownloadRequest, DownloadOperation>();

        private readonly IFileSourceFactory _fileSourceFactory;
        private readonly int _maxThreads;
        /// <summary>
        /// A null slot means no worker is running there. The task in a slot always uses the
        /// HttpClient at the same index in _threadClients.
        /// </summary>
        private readonly Task[] _downloadTasks;
        private readonly HttpClient[] _threadClients;
        /// <summary>
        /// Used only as a monitor object for lock statements, not through Wait/Release.
        /// </summary>
        private readonly SemaphoreSlim _sync = new SemaphoreSlim(1);
        /// <summary>
        /// Milliseconds to pause before writing each chunk; 0 disables the pause.
        /// </summary>
        private int _testThrottle;
        #endregion

        public DrawingDownloader(IStudioLogger logger, Func<HttpClient> createHttpClient, int maxThreads = 8)
        {
            if (logger != null)
            {
                _logger = logger.GetSubsystemLogger("Drawings Downloader");
            }

            _fileSourceFactory = UtilitiesFactory.Worker.CreateFileSourceFactory();

            if (createHttpClient == null)
                throw new ArgumentNullException(nameof(createHttpClient));

            _maxThreads = maxThreads;
            _downloadTasks = new Task[maxThreads];
            _threadClients = new HttpClient[maxThreads];
            // One client per worker slot, reused for every download that worker performs.
            for (var i = 0; i < _threadClients.Count(); i++)
            {
                _threadClients[i] = createHttpClient();
            }
            // The throttle is read once here, so changing the config file later has no effect on
            // this instance.
            CheckForTestThrottle();
        }

        /// <summary>
        /// Change the priority of a download request. This either moves it up or down in the waiting queue
        /// </summary>
        /// <param name="request"></param>
        /// <param name="priority"></param>
        public void ChangePriority(DownloadRequest request, DownloadPriority priority)
        {
            // Does nothing for requests that are not in the lookup, i.e. never enqueued or already
            // taken by a worker. For example, a request waiting at one priority and moved to
            // another ends up with two queue entries: the old one is flagged Skip and the new one
            // is live.
            lock (_sync)
            {
                // If it's in the waiting queue, rearrange
                if (_queuedLookup.TryGetValue(request, out var op))
                {
                    // Invalidate existing request (necessary if dequeue already happened)
                    op.Skip = true;
                    op.Request.SetPriority(priority);

                    // Re-queue
                    var requeued = new DownloadOperation
                    {
                        Request = op.Request,
                        OnCompletion = op.OnCompletion
                    };
                    // The new entry is ordered by the new priority, while the old entry stays in
                    // the queue until a worker reaches and discards it.
                    _downloadQueue.Enqueue(priority, requeued);
                    // Points the lookup at the replacement so a later ChangePriority supersedes
                    // the current entry rather than the stale one.
                    _queuedLookup[request] = requeued;
                }
            }
        }

        /// <summary>
        /// Request a download to be completed
        /// </summary>
        /// <param name="request">The request information containing the url and destination</param>
        /// <returns></returns>
        public DownloadResponse EnqueueDownload(DownloadRequest request)
        {
            // The completion source exists before the entry is queued, so a worker that dequeues
            // it at once can already complete it.
            DownloadOperation operation = new DownloadOperation
            {
                Request = request,
                OnCompletion = new TaskCompletionSource<bool>()
            };
            lock (_sync)
            {
                // Queue the request, assuming there are no free download threads the request will just wait its turn
                _downloadQueue.Enqueue(request.Priority, operation);
                // Dictionary.Add throws ArgumentException if this same request instance is still
                // in the lookup.
                _queuedLookup.Add(request, operation);

                // Get a download thread going now
                var freeTaskIndex = Array.FindIndex(_downloadTasks, t => t == null);
                // When every slot is busy no worker is started. A running worker still picks up
                // this entry, because a worker only empties its slot under this same lock, after
                // it has seen an empty queue.
                if (freeTaskIndex != -1)
                {
                    var client = _threadClients[freeTaskIndex];
                    // The new task must take _sync before it touches the queue, and this method
                    // holds _sync, so the slot is assigned before the worker can clear it.
                    // freeTaskIndex is a per-call local, so the closure keeps its own index.
                    _downloadTasks[freeTaskIndex] = Task.Run(() =>
                    {
                        DownloadThread(client, freeTaskIndex);
                    });
                    // Raised while _sync is held, so a handler blocks every other queue operation
                    // until it returns.
                    DownloadThreadBegan?.Invoke(_downloadTasks[freeTaskIndex]);
                }
            }
            return new DownloadResponse(request, operation.OnCompletion.Task);
        }

        internal int ActiveDownloadThreads
        {
            get
            {
                lock (_sync)
                {
                    // Counts occupied slots, which is the number of workers that have not yet
                    // found the queue empty.
                    return _downloadTasks.Count(x => x != null);
                }
            }
        }

        /// <summary>
        /// Used to test implementation of download thread management
        /// </summary>
        internal delegate void DownloadThreadStartHandler(Task taskId);
        internal event DownloadThreadStartHandler DownloadThreadBegan;

        /// <summary>
        /// Used to test priority implementation
        /// </summary>
        internal delegate void DownloadOperationStartHandler(DownloadOperation operationId);
        internal event DownloadOperationStartHandler DownloadOperationBegan;

        /// <summary>
        /// Worker loop. It dequeues one entry under the lock, then runs Download outside the lock
        /// so that other workers and enqueuers are not blocked during the transfer.
        /// </summary>
        private void DownloadThread(HttpClient c, int taskIndex)
        {
            while (true)
            {
                DownloadOperation request = null;

                // Get the next item in the queue if there is one
                lock (_sync)
                {
                    // A null Peek is treated as an empty queue.
                    if (_downloadQueue.Peek() != null)
                    {
                        request = _downloadQueue.Dequeue();
                        // A skipped entry's request is left in the lookup, because the lookup now
                        // points at its replacement, which is still waiting.
                        if (!request.Skip)
                            _queuedLookup.Remove(request.Request);
                        DownloadOperationBegan?.Invoke(request);
                    }
                    else
                    {
                        // The slot is cleared in the same locked block that saw the empty queue,
                        // so any later EnqueueDownload finds this slot free and starts a new
                        // worker.
                        _downloadTasks[taskIndex] = null;
                        break;
                    }
                }

                // If the request hasn't been skipped, continue
                if (!request.Skip)
                {
                    // Process the request
                    request.OnCompletion.SetResult(Download(request.Request, c));
                }
            }
        }

        /// <summary>
        /// Blocks on the async calls. ResponseHeadersRead returns once the headers arrive, so the
        /// body can be streamed in chunks by Download.
        /// </summary>
        private HttpResponseMessage MakeContentRequest(DownloadRequest request, HttpClient client)
        {
            HttpResponseMessage result = null;
            try
            {
                result = client.GetAsync(request.OriginalUrl, HttpCompletionOption.ResponseHeadersRead).Result;

                // A success is returned at once. A failed status is also returned as it is when
                // there is no fallback, and the caller then sees IsSuccessStatusCode false.
                if (result.IsSuccessStatusCode || request.GetFallbackUrl == null)
                    return result;
            }
            catch (Exception e)
            {
                _logger?.Debug("Exception was thrown while requesting drawing download. Trying fallback url.");
                _logger?.Debug(e.ToString());
            }

            // Disposes the failed first response before a second request is made on the same
            // client.
            result?.Dispose();
            // Blocks on the fallback lookup. A null Uri ends the attempt with null, which makes
            // Download return false.
            var newAddress = request.GetFallbackUrl()?.Result;
            if (newAddress == null)
                return null;

            // The fallback response is returned whatever its status; Download decides success from
            // it.
            return client.GetAsync(newAddress, HttpCompletionOption.ResponseHeadersRead).Result;
        }

        /// <summary>
        /// Returns true only after the body is fully written to the staging file and moved onto the
        /// destination. Any exception is logged and turned into false, and the staging file is
        /// removed in every exit path.
        /// </summary>
        private bool Download(DownloadRequest request, HttpClient client)
        {
            IFileSource dlFile = null;
            try
            {
                _logger?.Debug($"Downloading {request.Label}");

                var token = request.CancellationToken;
                // Checked before any network call, so a request cancelled while it waited in the
                // queue makes no request.
                if (token.IsCancellationRequested) return false;

                using (var response = MakeContentRequest(request, client))
                {
                    if (null == response || token.IsCancellationRequested) return false;

                    // The initial progress event reports the expected total before any bytes
                    // arrive.
                    request.OnProgress?.Invoke(this, new TransferEventArgs(0, 0, response.Content.Headers.ContentLength ?? 0));
                    long totalBytesRead = 0;
                    if (response.IsSuccessStatusCode)
                    {
                        int bytesRead;
                        var buffer = new byte[81920];
                        // For a destination of "C:\cache\a.pdf" the body goes to
                        // "C:\cache\a.pdf.download", so the destination only appears once the move
                        // succeeds.
                        dlFile = _fileSourceFactory.Create(request.Destination.FilePath + DOWNLOAD_EXT);

                        var dir = dlFile.GetDirectorySource();
                        if (!dir.Exists())
                            dir.CreateDirectory();


                        // Download to a staging location
                        using (var dest = dlFile.OpenFile(BBFileMode.Create, BBFileAccess.Write))
                        using (var stream = response.Content.ReadAsStreamAsync().Result)
                        {
                            // Reads 81920-byte chunks until Read returns 0, and reports a progress
                            // event after each chunk is written.
                            while ((bytesRead = stream.Read(buffer, 0, buffer.Length)) > 0)
                            {
                                if (_testThrottle > 0)
                                    Task.Delay(_testThrottle).Wait();

                                dest.WriteAsync(buffer, 0, bytesRead, token).Wait();
                                totalBytesRead += bytesRead;
                                var eventArgs = new TransferEventArgs(bytesRead, totalBytesRead, response.Content.Headers.ContentLength ?? 0);
                                request.OnProgress?.Invoke(this, eventArgs);

                                // Cancellation is checked after each chunk. Returning here leaves
                                // a partial staging file, which the finally block deletes.
                                if (token.IsCancellationRequested) return false;
                            }

                            dest.Flush();
                            dest.Position = 0;
                        }

                        // The signal of a completed download, once the file shows up the worker will delete the zip file after processing it.
                        if (request.Destination.FileExists())
                            request.Destination.DeleteFile();
                        // Any existing destination is deleted first so the move can take its
                        // place.
                        dlFile.MoveFile(request.Destination);
                    }
                    else
                        return false;
                }
            }
            catch (Exception e)
            {
                // Failures from the request, the fallback, the file system or a cancelled write
                // all end here as false.
                _logger?.ErrorException($"Download failed {request.Label}", e);
                return false;
            }
            finally
            {
                // Removes a staging file left by cancellation, failure or an exception; it runs
                // after the move on success as well, where it only deletes if a staging file still
                // exists.
                if (dlFile != null && dlFile.FileExists())
                {
                    dlFile?.DeleteFile();
                }
            }

            return true;
        }

        /// <summary>
        /// Looks for the config file under the common application data folder. If the file's whole
        /// text parses as an int, for example "250", each chunk is delayed 250 ms; a missing file
        /// or unparsable text leaves 0.
        /// </summary>
        private void CheckForTestThrottle()
        {
            // This is a test configure file that, if it exists, contains a wait time in milliseconds. I could easily added more but this is for my testing
            var configFile = System.IO.Path.Combine(LocalDirectorySource.GetSpecialFolderPath(BBFolders.CommonApplicationData), TEST_CONFIG);
            var configFileSource = _fileSourceFactory.Create(configFile);
            _testThrottle = 0;
            if (null != configFileSource && configFileSource.FileExists())
            {
                var writeTime = 0;
                var parsed = int.TryParse(configFileSource.ReadAllText(), out writeTime);
                if (parsed) _testThrottle = writeTime;
            }
        }
    }
}
