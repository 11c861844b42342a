/*
 * Contracts used by the job queue: agents run under a cancellation token, scheduled operations
 * carry a name and enabled flag, workers process queue messages.
 */
using System.Threading;
using Mirilix.Studio.Notifications;

namespace Mirilix.Studio.JobQueue
{
    public interface IAgent
    {
        void Work(CancellationToken token);
    }

    public interface IScheduledOperation
    {
        string Name { get; }
        bool Enabled { get; }

        void Execute();
    }

    public interface IWorker
    {
        bool SyncMode { get; set; }
        void ProcessWorkItem(IMessage message, CancellationToken token);
    }
}
