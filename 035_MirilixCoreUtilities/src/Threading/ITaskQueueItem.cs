/*
 * Bundles a task factory with the completion source for its result and a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Threading
{
    public interface ITaskQueueItem<T>
    {
        Func<Task<T>> Task { get; }
        TaskCompletionSource<T> Source { get; }
        CancellationToken Token { get; }
    }
}
