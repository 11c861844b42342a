using System;

namespace Mirilix.Studio.Administration.Models.Commands
{
    /// <summary>
    /// Delay timespan
    /// </summary>
    public class WaitCommand : ICommand
    {
        /// <summary>
        /// Private timespan
        /// </summary>
        private TimeSpan _delay;

        /// <summary>
        /// Delay times
        /// </summary>
        public TimeSpan Delay
        {
            // Used for both directions, so the same pause applies when undoing.
            get { return _delay; }
            // A negative span other than infinite makes Thread.Sleep throw, and
            // Timeout.InfiniteTimeSpan blocks forever.
            set { _delay = value; }
        }

        /// <summary>
        /// Relies on previous command to initiate execution
        /// </summary>
        public string ExecuteDescription
        {get { return null; }}

        /// <summary>
        /// Relies on previous command to initiate undo execution
        /// </summary>
        public string UnExecuteDescription
        { get { return null; } }

        /// <summary>
        /// Delay the timespan
        /// </summary>
        public void Execute()
        {
            // Blocks the calling thread, so running this on the UI thread freezes the dialog for
            // the whole delay.
            System.Threading.Thread.Sleep(Delay);
        }

        /// <summary>
        /// Delay the timespan
        /// </summary>
        public void UnExecute()
        {
            // The pause is repeated on undo so that a following step still gets time to settle.
            System.Threading.Thread.Sleep(Delay);
        }
    }
}
