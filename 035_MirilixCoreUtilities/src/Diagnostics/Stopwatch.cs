using System.Collections.Generic;

namespace Mirilix.Core.Utilities.Diagnostics
{
    /// <summary>
    /// Named timers for measuring a piece of work: StartTime starts the timer of a name, StopTime stops it and writes
    /// the time it ran to the trace listeners. A name may be timed again once it was stopped.
    /// </summary>
    public static class Stopwatch
    {
        private static readonly Dictionary<string, System.Diagnostics.Stopwatch> _timers = new Dictionary<string, System.Diagnostics.Stopwatch>();

        public static void StartTime(string pName)
        {
            lock (_timers)
            {
                _timers[pName] = System.Diagnostics.Stopwatch.StartNew();
            }
        }

        /// <summary>
        /// Stops the timer of the name and returns the milliseconds it ran; -1 when it was not started.
        /// </summary>
        public static long StopTime(string pName)
        {
            System.Diagnostics.Stopwatch timer;
            lock (_timers)
            {
                if (!_timers.TryGetValue(pName, out timer))
                {
                    return -1;
                }
                _timers.Remove(pName);
            }
            timer.Stop();
            System.Diagnostics.Trace.WriteLine(pName + ": " + timer.ElapsedMilliseconds + " ms");
            return timer.ElapsedMilliseconds;
        }
    }
}
