using System.Runtime.CompilerServices;

namespace Mirilix.Core.Utilities
{
    /// <summary>
    /// Timedout and Failed are separate values, so a caller can retry after a timeout and abandon
    /// after a failure.
    /// </summary>
    public enum MutexState
    {
        // Disabled
        Disabled    = 0x00,    // Disabled - IE using WaitOne as no need to be concerned about derelict state

        // EntryConditions
        Locked      = 0x01,     // Locked
        /// <summary>
        /// A timeout does not mean the holder is gone; the owning work may still be running.
        /// </summary>
        Timedout    = 0x02,     // Timedout - unable to grab ownership, but event is still going - IE command zoom is on another thread and taking a long time to redraw, not dead
        /// <summary>
        /// Returned when the lock could not be obtained at all.
        /// </summary>
        Failed      = 0x03,     // Failed - app-level lock failed, was a rogue thread that might not even joined

        // Not yet tried
        Uninitialized = 0x04    // Uninitialized - the state a caller holds before its first wait
    }
}
