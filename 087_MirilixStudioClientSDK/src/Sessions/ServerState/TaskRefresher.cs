using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Sessions.ServerState
{
    /// <summary>
    /// Runs a state's refresh under its sync lock, one refresh at a time. InitialRefresh finishes
    /// when the first refresh has run to its end, or faults with the first refresh's error.
    /// </summary>
    public class TaskRefresher : IRefresher
    {
        private readonly Func<Task> refresh;
        private readonly TaskCompletionSource<bool> initialRefresh = new TaskCompletionSource<bool>();

        public TaskRefresher(Func<Task> refresh)
        {
            this.refresh = refresh;
        }

        /// <summary>
        /// Held by a refresh while it runs, and by the owner's own changes, so a change never
        /// lands in the middle of a refresh.
        /// </summary>
        public SemaphoreSlim SyncLock { get; } = new SemaphoreSlim(1);

        public Task InitialRefresh => initialRefresh.Task;

        public async Task Refresh()
        {
            await SyncLock.WaitAsync();

            try
            {
                await refresh();
                initialRefresh.TrySetResult(true);
            }
            catch (Exception e)
            {
                initialRefresh.TrySetException(e);
                throw;
            }
            finally
            {
                SyncLock.Release();
            }
        }
    }
}
