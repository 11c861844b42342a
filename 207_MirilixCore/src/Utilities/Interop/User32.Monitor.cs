// User32.dll's MONITORINFO, which BBWindow (057 src/WPF/Controls/BBWindow.cs) passes to GetMonitorInfo to
// read the work area it clamps a maximised window's minimum size to, and which 100's
// FormCustomFrame/FormToolWindowFrame read too (rcMonitor, rcWork, dwFlags). The callers read RECT's edges
// in lower case (left, top, right, bottom) and its Width/Height, so those are given here as reads of the
// same four fields. Plain Win32 layout, nothing more.
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    public static partial class User32
    {
        public partial struct RECT
        {
            public int left => Left;
            public int top => Top;
            public int right => Right;
            public int bottom => Bottom;
            public int Width => Right - Left;
            public int Height => Bottom - Top;
        }

        /// <summary>
        /// GetMonitorInfo's out structure. A class, so callers pass it as it is (by reference);
        /// cbSize is set on creation as GetMonitorInfo requires.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public class MONITORINFO
        {
            public int cbSize = Marshal.SizeOf(typeof(MONITORINFO));
            public RECT rcMonitor;
            public RECT rcWork;
            public int dwFlags;
        }
    }
}
