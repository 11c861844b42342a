/*
 * Contract exposing a SemaphoreSlim, an InitialRefresh task and an async Refresh method.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK
{
    public interface IRefresher
    {
        SemaphoreSlim SyncLock { get; }

        Task InitialRefresh { get; }

        Task Refresh();
    }
}
