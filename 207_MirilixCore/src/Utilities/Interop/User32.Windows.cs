using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// user32.dll declarations for walking, describing and capturing windows: child windows,
    /// window information and the desktop window.
    /// </summary>
    public static partial class User32
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct WINDOWINFO
        {
            public int cbSize;
            public RECT rcWindow;
            public RECT rcClient;
            public int dwStyle;
            public int dwExStyle;
            public int dwWindowStatus;
            public int cxWindowBorders;
            public int cyWindowBorders;
            public short atomWindowType;
            public short wCreatorVersion;
        }

        [DllImport(USER32_DLL)]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, ref IntPtr lParam);

        [DllImport(USER32_DLL)]
        public static extern bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO pwi);

        [DllImport(USER32_DLL)]
        public static extern IntPtr GetDesktopWindow();

        [DllImport(USER32_DLL)]
        public static extern bool GetClientRect(IntPtr hWnd, out RECT lpRect);

        [DllImport(USER32_DLL)]
        public static extern bool InvalidateRect(IntPtr hWnd, ref System.Drawing.Rectangle lpRect, bool bErase);

        [DllImport(USER32_DLL)]
        public static extern bool UpdateWindow(IntPtr hWnd);
    }
}
