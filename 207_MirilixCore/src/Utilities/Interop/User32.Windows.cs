using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// user32.dll declarations for walking, describing and capturing windows: child windows,
    /// class name, window information, the desktop window and a size in pixels.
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

        [StructLayout(LayoutKind.Sequential)]
        public struct SIZE
        {
            public int cx;
            public int cy;
        }

        [DllImport(USER32_DLL)]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowsProc lpEnumFunc, ref IntPtr lParam);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport(USER32_DLL)]
        public static extern bool GetWindowInfo(IntPtr hWnd, ref WINDOWINFO pwi);

        [DllImport(USER32_DLL)]
        public static extern IntPtr GetDesktopWindow();
    }
}
