using System.Diagnostics;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// The windows implementation of the IStopwatch interface.
    /// Wrapper class of the Windows Stopwatch.
    /// </summary>
    public class WinStopwatch : IStopwatch
    {
        /// <summary>
        /// A new stopwatch is stopped, and ElapsedMilliseconds reads 0 until Start.
        /// </summary>
        private Stopwatch _stopwatch;

        /// <summary>
        /// Constructor
        /// </summary>
        public WinStopwatch()
        {
            _stopwatch = new Stopwatch();
        }

        /// <summary>
        /// The milliseconds elapsed since this stopwatch was last Started.
        /// </summary>
        public long ElapsedMilliseconds
        {
            // Time accumulates across Stop/Start pairs, and only Reset or Restart sets it back to
            // zero.
            get { return _stopwatch.ElapsedMilliseconds; }
        }

        /// <summary>
        /// Wrapper method of the Stopwatch.Start() method.
        /// </summary>
        public void Start()
        {
            _stopwatch.Start();
        }

        /// <summary>
        /// Wrapper method of the Stopwatch.Stop() method.
        /// </summary>
        public void Stop()
        {
            _stopwatch.Stop();
        }

        /// <summary>
        /// Wrapper method of the Stopwatch.Reset() method.
        /// </summary>
        public void Reset()
        {
            // Reset stops the count and zeroes it, while Restart zeroes it and keeps running.
            _stopwatch.Reset();
        }

        /// <summary>
        /// Wrapper method of the Stopwatch.Restart() .Net 4 method.
        /// </summary>
        public void Restart()
        {
            _stopwatch.Restart();
        }

    }
}
