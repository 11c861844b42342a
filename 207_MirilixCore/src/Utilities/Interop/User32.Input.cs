// User32.dll declarations that 194_Mirilix's GUI helpers call (mouse hover, keyboard state, system
// metrics). Plain Win32 entry points and constants, nothing more.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
    public static partial class User32
    {
        /// <summary>dwFlags values of TRACKMOUSEEVENT.</summary>
        public static class TRACKMOUSEFLAGS
        {
            public const uint TME_HOVER = 0x00000001;
            public const uint TME_LEAVE = 0x00000002;
            public const uint TME_NONCLIENT = 0x00000010;
            public const uint TME_QUERY = 0x40000000;
            public const uint TME_CANCEL = 0x80000000;
        }

        /// <summary>dwHoverTime value asking for the system's default hover time.</summary>
        public const uint HOVER_DEFAULT = 0xFFFFFFFF;

        public enum SystemMetric
        {
            SM_CXSCREEN = 0,
            SM_CYSCREEN = 1,
            SM_CXSMICON = 49,
            SM_CYSMICON = 50,
            SM_TABLETPC = 86,
            SM_DIGITIZER = 94,
            SM_MAXIMUMTOUCHES = 95,
        }

        [DllImport("user32.dll")]
        public static extern int GetSystemMetrics(SystemMetric nIndex);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetKeyboardState(byte[] lpKeyState);

        [DllImport("user32.dll")]
        public static extern int ToUnicode(uint wVirtKey, uint wScanCode, byte[] lpKeyState,
            [Out, MarshalAs(UnmanagedType.LPWStr, SizeParamIndex = 4)] StringBuilder pwszBuff, int cchBuff, uint wFlags);
    }
}

namespace Mirilix.Core.Utilities.Interop
{
    // Window placement entry points that 194_Mirilix's ComboBoxTallItems calls.
    public static partial class User32
    {
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, ref RECT lpRect);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool MoveWindow(IntPtr hWnd, int X, int Y, int nWidth, int nHeight, [MarshalAs(UnmanagedType.Bool)] bool bRepaint);
    }
}
