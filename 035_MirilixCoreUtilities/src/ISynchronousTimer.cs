using System;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Timer that performs it's action in the thread created in. Delegated events may be async.
    /// </summary>
    public interface ISynchronousTimer : IDisposable
    {
        /// <summary>
        /// Fires at the interval set in <see cref="Interval" />.
        /// </summary>
        event EventHandler Tick;

        /// <summary>
        /// The interval which the timer will trigger.
        /// </summary>
        int Interval { set; get; }

        /// <summary>
        /// Sender-specific information able to be passed around via the event.
        /// </summary>
        object Tag { set; get; }

        /// <summary>
        /// Retrieves whether or not the timer is running.  This property can be set to stop / start the timer.
        /// </summary>
        bool Enabled { set; get; }

        /// <summary>
        /// Start the timer. Deprecated in favor of Enabled. Use that instead.
        /// </summary>
        void Start();

        /// <summary>
        /// Stop the timer. Deprecated in favor of Enabled. Use that instead.
        /// </summary>
        void Stop();
    }
}
