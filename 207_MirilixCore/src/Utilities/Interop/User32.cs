using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// user32.dll declarations that the core utilities call (windows, messages, pointer and gesture
    /// input), each one the plain Win32 entry point or structure.
    /// </summary>
    public static partial class User32
    {
        private const string USER32_DLL = "user32.dll";

        [StructLayout(LayoutKind.Sequential)]
        public partial struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }

        public const int WM_NOTIFY = 0x004E;
        public const int WM_REFLECT = 0x2000;
        public const int NM_DBLCLK = -3;

        public delegate bool EnumWindowsProc(IntPtr hWnd, ref IntPtr lParam);

        [StructLayout(LayoutKind.Sequential)]
        public struct NMHDR
        {
            public IntPtr hwndFrom;
            public IntPtr idFrom;
            public int code;
        }

        [StructLayout(LayoutKind.Sequential)]
        public struct TRACKMOUSEEVENT
        {
            public uint cbSize;
            public uint dwFlags;
            public IntPtr hwndTrack;
            public uint dwHoverTime;
        }

        [DllImport(USER32_DLL)]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, ref IntPtr lParam);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, SetLastError = true)]
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);

        [DllImport(USER32_DLL)]
        public static extern IntPtr GetForegroundWindow();

        [DllImport(USER32_DLL, CharSet = CharSet.Auto)]
        public static extern IntPtr LoadCursorFromFile(string lpFileName);

        [DllImport(USER32_DLL)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Marks the process as aware of the system DPI, so Windows does not scale its windows; other systems do not
        /// scale them, and the call does nothing there
        /// </summary>
        public static bool SetProcessDPIAware()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            return NativeSetProcessDPIAware();
        }

        [DllImport(USER32_DLL, EntryPoint = "SetProcessDPIAware")]
        private static extern bool NativeSetProcessDPIAware();

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode)]
        public static extern int GetWindowText(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport(USER32_DLL)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern int GetWindowThreadProcessId(IntPtr hWnd, ref int lpdwProcessId);

        [DllImport(USER32_DLL)]
        public static extern bool AttachThreadInput(int idAttach, int idAttachTo, bool fAttach);

        [DllImport(USER32_DLL)]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern bool IsWindowEnabled(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        [DllImport(USER32_DLL)]
        public static extern IntPtr SendMessageW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(USER32_DLL)]
        public static extern bool PostMessageW(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

        [DllImport(USER32_DLL)]
        public static extern IntPtr GetDC(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport(USER32_DLL)]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport(USER32_DLL)]
        public static extern bool TrackMouseEvent(ref TRACKMOUSEEVENT lpEventTrack);

        [DllImport(USER32_DLL)]
        public static extern IntPtr MonitorFromPoint(System.Drawing.Point pt, MONITOR_DEFAULTTO dwFlags);
    }

    /// <summary>What MonitorFromPoint returns when the point is on no monitor.</summary>
    public enum MONITOR_DEFAULTTO : uint
    {
        MONITOR_DEFAULTTONULL = 0,
        MONITOR_DEFAULTTOPRIMARY = 1,
        MONITOR_DEFAULTTONEAREST = 2,
    }
}
