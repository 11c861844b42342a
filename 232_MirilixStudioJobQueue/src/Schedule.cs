/*
 * Wraps a thread-pool timer that, after an initial delay and then every interval, publishes a
 * QueuedExecution carrying the operation's name and runtime type name to a message queue client.
 * The operation's Execute is not called here; a consumer of the queue is left to run it. A lock
 * makes callbacks run one at a time if a publish outlasts the interval. Exceptions are logged and
 * swallowed so the timer keeps firing.
 */
using System;
using System.Threading;
using Mirilix.Studio.Notifications;
using log4net;
using System.Reflection;

namespace Mirilix.Studio.JobQueue
{
    public class Schedule : IDisposable
    {
        #region Private Fields

        private readonly ILog _logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private readonly IMessageQueueClient _client;
        private readonly IScheduledOperation _operation;
        private readonly Timer _timer;
        private readonly object _lock = new object();
        private bool _disposed;

        #endregion

        #region Constructor

        public Schedule(IMessageQueueClient client, IScheduledOperation operation, TimeSpan delay, TimeSpan interval)
        {
            _logger.InfoFormat(Demeanor.StringEncryptor.Decrypt("ᒭᓎᓕᓊᓢᒉᓋᓎᓏᓘᓛᓎᒉᓜᓝᓊᓛᓝᓒᓗᓐᒉᓤᒙᓦᒣᒉᓤᒚᓦ"), operation.Name, delay);
            _logger.InfoFormat(Demeanor.StringEncryptor.Decrypt("ᒹᓘᓕᓕᓒᓗᓐᒉᓒᓗᓝᓎᓛᓟᓊᓕᒉᓏᓘᓛᒉᓤᒙᓦᒣᒉᓤᒚᓦ"), operation.Name, interval);

            _client = client;
            _operation = operation;
            // The timer starts counting as soon as it is constructed, so scheduling begins here
            // and not when the Scheduler adds it.
            _timer = new Timer(OnTimerElapsed, null, delay, interval);
            GC.KeepAlive(_timer);
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Exposed so Scheduler can dispose the timer with a wait handle and learn when callbacks
        /// are done.
        /// </summary>
        public Timer EventTimer
        {
            get { return _timer; }
        }

        #endregion

        #region Private Methods

        private void OnTimerElapsed(object state)
        {
            var lockTaken = false;
            try
            {
                // The ref lockTaken overload ensures the finally block releases the lock only if
                // it was actually acquired.
                System.Threading.Monitor.Enter(_lock, ref lockTaken);
                try
                {
                    _logger.InfoFormat(Demeanor.StringEncryptor.Decrypt("ᒼᓌᓑᓎᓍᓞᓕᓎᓍᒉᓤᒙᓦ"), _operation.Name);

                    var s = new QueuedExecution
                    {
                        Name = _operation.Name,
                        Runtime = Demeanor.StringEncryptor.Decrypt("ᒬᒵᒻ"),
                        Type = _operation.GetType().ToString(),
                        Input = string.Empty
                    };

                    _client.Publish(s);
                }
                catch (Exception ex)
                {
                    // Swallowing here keeps a failed publish from stopping later timer ticks.
                    _logger.Error(Demeanor.StringEncryptor.Decrypt("ᒾᓗᓑᓊᓗᓍᓕᓎᓍᒉᓎᓡᓌᓎᓙᓝᓒᓘᓗ"), ex);
                }
            }
            finally
            {
                if (lockTaken)
                {
                    System.Threading.Monitor.Exit(_lock);

                }
            }
        }

        #endregion

        #region Implements IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The finalizer path skips the timer, because another managed object may already be
        /// finalized at that point.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _timer.Dispose();
                }

                _disposed = true;
            }
        }

        #endregion

        #region Destructor

        ~Schedule()
        {
            Dispose(false);
        }

        #endregion
    }
}
