// The scroll bar entry points that 191's ScriptEditBox calls to read and set the script box's scroll
// positions. Plain Win32 declarations (names, signatures and values as in winuser.h), in the form of the
// User32 files beside this one. They run only on Windows: under Mono on Linux, user32.dll is not there
// and a call throws DllNotFoundException.
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>The bar a scroll call reads or moves (SB_HORZ, SB_VERT).</summary>
    public enum ScrollBarType
    {
        SBHORZ = 0,
        SBVERT = 1
    }

    public static partial class User32
    {
        [DllImport(USER32_DLL)]
        public static extern int GetScrollPos(int hWnd, int nBar);

        [DllImport(USER32_DLL)]
        public static extern int SetScrollPos(IntPtr hWnd, int nBar, int nPos, bool bRedraw);

        [DllImport(USER32_DLL)]
        public static extern bool PostMessageA(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);
    }
}
