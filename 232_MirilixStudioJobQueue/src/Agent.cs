using System;
using System.Reflection;
using System.Threading;
using Mirilix.Studio.Notifications;
using log4net;

namespace Mirilix.Studio.JobQueue
{
    /// <summary>
    /// Implements a simple agent
    /// </summary>
    public class Agent : IAgent
    {
        readonly IMessageQueueClient _client;
        readonly IWorker _worker;

        /// <summary>
        /// The amount of time to wait before polling again when no message is available
        /// </summary>
        public TimeSpan Timeout { get; set; }

        readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="client">the <see cref="IMessageQueueClient"/>. (not created here)</param>
        /// <param name="worker">the <see cref="IWorker"/>. (not created here)</param>
        public Agent(IMessageQueueClient client, IWorker worker)
        {
            // Default idle wait when the queue is empty; can be changed through Timeout after
            // construction.
            Timeout = TimeSpan.FromSeconds(10);
            _client = client;
            _worker = worker;
        }

        /// <summary>
        /// Work on the messages
        /// </summary>
        /// <param name="token">The cancellation token</param>
        public void Work(CancellationToken token)
        {
            // Cancellation is checked only between passes, so a pass already in ProcessWorkItem
            // finishes unless the worker itself observes the token.
            while (!token.IsCancellationRequested)
            {
                WorkInternal(token);
            }
        }

        public void WorkInternal(CancellationToken token)
        {
            try
            {
                var message = _client.Get();
                if (message == null)
                {
                    // Waits on the token's handle rather than sleeping, so a cancellation ends the
                    // idle wait at once instead of after the full Timeout.
                    token.WaitHandle.WaitOne(Timeout);
                    return;
                }
                _worker.ProcessWorkItem(message, token);
            }
            catch (Exception ex)
            {
                // Every exception is logged and swallowed, so a failing message or client never
                // stops the loop; Work simply polls again on its next pass.
                Logger.Error("Unexpected exception occurred in Work Agent", ex);
            }
        }
    }
}
