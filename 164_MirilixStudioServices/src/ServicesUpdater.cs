/*
 * Runs update passes over a grid of service caches, one pass at a time, started by explicit
 * requests or by an optional repeating timer. Requests are queued under a lock, and if no worker
 * is running AddRequest starts ThreadWork, which drains the queue in batches, updates each row of
 * caches in turn with the caches of a row in parallel, raises UpdateInitiated and UpdateCompleted,
 * and resolves awaiting requests. When the worker finds the queue empty it exits, and its
 * continuation re-arms the timer, so timed passes are spaced by the interval counted from the end
 * of the previous pass.
 */
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Core.Utilities.Threading;
using Mirilix.Studio.Services.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Services
{
    public class ServicesUpdater : IServicesUpdater
    {
        public event EventHandler<UpdateInitiatedEventArgs> UpdateInitiated
        {
            add { _weakEventManager.Subscribe<UpdateInitiatedEventArgs>(nameof(UpdateInitiated), value); }
            remove { _weakEventManager.Unsubscribe<UpdateInitiatedEventArgs>(nameof(UpdateInitiated), value); }
        }

        public event EventHandler<UpdateCompletedEventArgs> UpdateCompleted
        {
            add { _weakEventManager.Subscribe<UpdateCompletedEventArgs>(nameof(UpdateCompleted), value); }
            remove { _weakEventManager.Unsubscribe<UpdateCompletedEventArgs>(nameof(UpdateCompleted), value); }
        }

        /// <summary>
        /// Contains(null) checks only whole rows; a null cache inside a row passes this check and
        /// makes its task fault during a pass, turning that pass's result into Error.
        /// </summary>
        public ServicesUpdater(IServiceCache[][] caches, IStudioLogger logger = null)
        {
            if (caches == null)
            {
                throw new ArgumentNullException(nameof(caches));
            }

            if (caches.Contains(null))
            {
                throw new ArgumentException(nameof(caches));
            }

            _caches = caches;
            _logger = logger;
        }

        public bool IsUpdating { get; private set; }
        public DateTimeOffset LastUpdated { get; private set; }
        public UpdateInitiatedEventArgs LastInitiated { get; private set; }
        public UpdateCompletedEventArgs LastCompleted { get; private set; }

        public TimeSpan? TimerInterval
        {
            get
            {
                return _timerInterval;
            }
            // Setting null stops timed passes, and a changed value while no worker runs cancels
            // any pending delay and starts a fresh one. During a pass only the value is stored and
            // ThreadCompleted picks it up when the worker ends; setting the same value again
            // leaves the pending delay running.
            set
            {
                lock (_sync)
                {
                    if (_timerInterval != value)
                    {
                        _timerInterval = value;

                        if (_thread?.IsCompleted ?? true)
                        {
                            _timerCancel?.Cancel();
                            _timerCancel = new CancellationTokenSource();

                            if (_timerInterval != null)
                            {
                                StartTimer(_timerInterval.Value, _timerCancel.Token).Ignore();
                            }
                        }
                    }
                }
            }
        }

        public void RequestUpdate(object sender)
        {
            AddRequest(new RequestInfo(UpdateOriginType.Request, requester: sender));
        }

        /// <summary>
        /// The task completes with the result of the pass that consumed this request, after
        /// UpdateCompleted handlers have run; a request queued during a running pass is served by
        /// the next pass.
        /// </summary>
        public Task<UpdateResult> RequestUpdateAsync(object sender)
        {
            var source = new TaskCompletionSource<UpdateResult>();
            AddRequest(new RequestInfo(UpdateOriginType.Request, source, sender));
            return source.Task;
        }

        /// <summary>
        /// The new grid takes effect from the next pass, because ThreadWork copies the outer array
        /// under _cachesSync at the start of each pass.
        /// </summary>
        public void UpdateCacheList(IServiceCache[][] caches)
        {
            if (caches == null)
            {
                throw new ArgumentNullException(nameof(caches));
            }

            if (caches.Contains(null))
            {
                throw new ArgumentException(nameof(caches));
            }

            lock (_cachesSync)
            {
                _caches = caches;
            }
        }

        private void AddRequest(RequestInfo item)
        {
            // The lock is held across Task.Run and the assignment to _thread, and ThreadWork takes
            // the same lock before reading the queue, so the worker cannot find an empty queue and
            // clear _thread before it has been set.
            lock (_sync)
            {
                _requests.Add(item);

                if (_thread == null || _thread.IsCompleted)
                {
                    // Starting a worker cancels any pending timer delay, so a manual request
                    // replaces the scheduled pass instead of adding a second one; the new token
                    // goes to the continuation that re-arms the timer.
                    _timerCancel?.Cancel();
                    _timerCancel = new CancellationTokenSource();

                    _thread = Task.Run(ThreadWork);
                    var timerToken = _timerCancel.Token;
                    _thread.ContinueWith(_ => ThreadCompleted(timerToken));
                }
            }
        }

        private async Task ThreadWork()
        {
            while (true)
            {
                RequestInfo[] requestInfos;
                lock (_sync)
                {
                    // Taking and clearing the whole queue at once coalesces requests: three calls
                    // made during one pass are all answered by the single following pass.
                    requestInfos = _requests.ToArray();
                    _requests.Clear();

                    // Clearing _thread inside the lock means a request arriving after this point
                    // starts a new worker rather than waiting in a queue nobody drains.
                    if (requestInfos.Length == 0)
                    {
                        _thread = null;
                        break;
                    }
                }

                // The batch's origin type is that of the most recently queued request, and null
                // requesters, as from RequestUpdate(null), are dropped.
                var type = requestInfos.Last().Type;
                var requesters = requestInfos.Select(x => x.Requester).Where(x => x != null);
                var origin = new UpdateOrigin(type, requesters);

                var result = UpdateResult.Ok;
                var tasks = new List<Task>();

                IsUpdating = true;
                RaiseUpdateInitiated(new UpdateInitiatedEventArgs(origin));

                var sw = Stopwatch.StartNew();

                IEnumerable<IEnumerable<IServiceCache>> caches = null;
                lock (_cachesSync)
                {
                    caches = _caches.ToList();
                }

                foreach (var item in caches)
                {
                    var currentTasks = item.Select(x => Task.Run(() => x.Update(origin))).ToArray();
                    // Awaiting WhenAny over the one WhenAll task waits for every cache in the row
                    // but does not rethrow its faults or cancellations, so a failing row does not
                    // stop later rows; outcomes are read from the tasks afterwards.
                    await Task.WhenAny(Task.WhenAll(currentTasks));
                    tasks.AddRange(currentTasks);
                }

                LastUpdated = DateTimeOffset.UtcNow;

                sw.Stop();

                // Error outranks Cancel: one faulted and one canceled task give Error, and Ok
                // remains only when no task faulted or was canceled.
                if (tasks.Any(t => t.IsFaulted))
                {
                    result = UpdateResult.Error;
                }
                else if (tasks.Any(t => t.IsCanceled))
                {
                    result = UpdateResult.Cancel;
                }

                Report(tasks, sw.Elapsed);

                IsUpdating = false;

                AggregateException error = null;
                if (result == UpdateResult.Error)
                {
                    // Only the first faulted task's AggregateException is passed on; errors from
                    // other faulted tasks reach only the log.
                    error = tasks.FirstOrDefault(t => t.IsFaulted)?.Exception;
                }

                RaiseUpdateCompleted(new UpdateCompletedEventArgs(origin, result, error));

                foreach (var item in requestInfos)
                {
                    item.Source?.SetResult(result);
                }
            }
        }

        private void ThreadCompleted(CancellationToken timerToken)
        {
            lock (_sync)
            {
                // A canceled token means a newer worker or timer has replaced the one this
                // continuation belonged to, so it must not start another timer.
                if (_timerInterval == null || timerToken.IsCancellationRequested)
                {
                    return;
                }

                StartTimer(_timerInterval.Value, timerToken).Ignore();
            }
        }

        private async Task StartTimer(TimeSpan interval, CancellationToken token)
        {
            // The empty continuation absorbs the cancellation of Task.Delay, so a canceled delay
            // falls through to the token check below instead of faulting this task.
            await Task.Delay(interval, token).ContinueWith(_ => { });

            lock (_sync)
            {
                if (token.IsCancellationRequested)
                {
                    return;
                }

                // AddRequest takes _sync again on the same thread; C# locks are reentrant, so this
                // does not deadlock.
                AddRequest(new RequestInfo(UpdateOriginType.Timer, requester: this));
            }
        }

        private void RaiseUpdateInitiated(UpdateInitiatedEventArgs e)
        {
            LastInitiated = e;
            _weakEventManager.InvokeEvent(nameof(UpdateInitiated), this, e);
        }

        private void RaiseUpdateCompleted(UpdateCompletedEventArgs e)
        {
            LastCompleted = e;
            _weakEventManager.InvokeEvent(nameof(UpdateCompleted), this, e);
        }

        private void Report(List<Task> tasks, TimeSpan elapsedTime)
        {
            var canceledTasks = tasks.Where(t => t.IsCanceled).ToArray();
            var errors = tasks.Where(t => t.IsFaulted).ToArray();

            Debug($"Service Update Completed");
            Debug($"* elapsed time: {elapsedTime.TotalMilliseconds} ms");
            Debug($"* tasks: {tasks.Count}");
            Debug($"* canceled: {canceledTasks.Length}");
            Debug($"* faulted: {errors.Length}");

            foreach (var item in errors)
            {
                if (item.Exception != null)
                {
                    // A fault whose first inner exception is StudioOfflineException is logged at
                    // Debug level with just its message; any other fault is logged as an Error
                    // with the full exception text.
                    if (item.Exception.InnerException is StudioOfflineException exception)
                    {
                        Debug(exception.Message);
                    }
                    else
                    {
                        Error($"ThreadWork exception: {item.Exception.ToString()}");
                    }
                }
            }
        }

        private void Debug(string text)
        {
            _logger?.Debug(text);
        }
        private void Error(string text)
        {
            _logger?.Error(text);
        }

        private IServiceCache[][] _caches; // rows are sequential, cols are parallel
        private readonly IStudioLogger _logger;
        private readonly WeakEventManager _weakEventManager = new WeakEventManager();

        private Task _thread;
        private readonly object _sync = new object();
        private readonly object _cachesSync = new object();
        private readonly List<RequestInfo> _requests = new List<RequestInfo>();

        private TimeSpan? _timerInterval;
        /// <summary>
        /// Replaced whenever a worker or timer is started; cancelling it stops the pending delay
        /// and tells the matching ThreadCompleted not to re-arm.
        /// </summary>
        private CancellationTokenSource _timerCancel;

        /// <summary>
        /// Source is null for RequestUpdate, so only RequestUpdateAsync callers receive a result.
        /// </summary>
        private class RequestInfo
        {
            public RequestInfo(UpdateOriginType type, TaskCompletionSource<UpdateResult> source = null, object requester = null)
            {
                Type = type;
                Source = source;
                Requester = requester;
            }

            public UpdateOriginType Type { get; }
            public TaskCompletionSource<UpdateResult> Source { get; }
            public object Requester { get; }
        }
    }
}
