/*
 * Holds a deferred image-producing function, its cancellation token and the completion source for
 * its result, all fixed at construction.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Mirilix.Core.Utilities.Threading;

namespace Mirilix.Windows.Previewer
{
    public class PreviewTaskItem : ITaskQueueItem<byte[]>
    {
        public PreviewTaskItem(Func<Task<byte[]>> pTask, CancellationToken pToken,
            TaskCompletionSource<byte[]> pSource)
        {
            Task = pTask;
            Token = pToken;
            Source = pSource;
        }

        #region ITaskQueueItem

        /// <summary>
        /// Stored without being invoked, so no work starts until the queue calls it.
        /// </summary>
        public Func<Task<byte[]>> Task { get; }

        public CancellationToken Token { get; }

        public TaskCompletionSource<byte[]> Source { get; }

        #endregion
    }
}
