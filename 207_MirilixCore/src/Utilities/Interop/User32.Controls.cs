// The user32.dll entry points, structures and constants that 129's Win32 control wrappers (Brewery GUI:
// BBControl, BBButton, BBComboBox, BBStatic) call through Mirilix.Core.Utilities.Interop. Plain Win32
// declarations (names, signatures and values as in the Windows SDK headers winuser.h, commctrl.h and
// wingdi.h), in the form of the User32 files beside this one. They run only on Windows: under Mono on
// Linux, user32.dll is not there and a call throws DllNotFoundException / EntryPointNotFoundException.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
    public static partial class User32
    {
        /// <summary>A window procedure (WNDPROC) installed with SetWindowLong(GWL_WNDPROC).</summary>
        public delegate int HookProc(IntPtr hwnd, uint msg, IntPtr wParam, IntPtr lParam);

        /// <summary>COMBOBOXEXITEMW (commctrl.h), sent with CBEM_INSERTITEMW.</summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        public struct COMBOBOXEXITEM
        {
            public uint mask;
            public IntPtr iItem;
            public string pszText;
            public int cchTextMax;
            public int iImage;
            public int iSelectedImage;
            public int iOverlay;
            public int iIndent;
            public IntPtr lParam;
        }

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, SetLastError = true, EntryPoint = "CreateWindowExW")]
        public static extern IntPtr CreateWindowEx(uint dwExStyle, string lpClassName, string lpWindowName, uint dwStyle,
            int x, int y, int nWidth, int nHeight, IntPtr hWndParent, IntPtr hMenu, IntPtr hInstance, IntPtr lpParam);

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern IntPtr GetDlgItem(IntPtr hDlg, uint nIDDlgItem);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, ref COMBOBOXEXITEM lParam);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, StringBuilder lParam);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, EntryPoint = "SendMessageW")]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, string lParam);

        /// <summary>
        /// A flag as wParam (WM_SETREDRAW's on/off): sent as 1 or 0 in the pointer-sized parameter.
        /// </summary>
        public static IntPtr SendMessage(IntPtr hWnd, uint Msg, bool wParam, IntPtr lParam)
        {
            return SendMessage(hWnd, Msg, new IntPtr(wParam ? 1 : 0), lParam);
        }

        [DllImport(USER32_DLL, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, HookProc dwNewLong);

        [DllImport(USER32_DLL, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport(USER32_DLL, CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int SetWindowLong(IntPtr hWnd, int nIndex, uint dwNewLong);

        [DllImport(USER32_DLL, CharSet = CharSet.Auto)]
        public static extern int CallWindowProc(IntPtr lpPrevWndFunc, IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);

        [DllImport(USER32_DLL, SetLastError = true)]
        public static extern int SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int X, int Y, int cx, int cy, uint uFlags);

        [DllImport(USER32_DLL)]
        public static extern bool RedrawWindow(IntPtr hWnd, IntPtr lprcUpdate, IntPtr hrgnUpdate, uint flags);

        [DllImport(USER32_DLL)]
        public static extern bool ScreenToClient(IntPtr hWnd, ref POINT lpPoint);

        [DllImport(USER32_DLL, CharSet = CharSet.Ansi, EntryPoint = "GetWindowTextA")]
        public static extern int GetWindowTextA(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport(USER32_DLL, CharSet = CharSet.Ansi, EntryPoint = "SetWindowTextA")]
        public static extern bool SetWindowTextA(IntPtr hWnd, string lpString);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, EntryPoint = "GetWindowTextW")]
        public static extern int GetWindowTextW(IntPtr hWnd, StringBuilder lpString, int nMaxCount);

        [DllImport(USER32_DLL, CharSet = CharSet.Unicode, EntryPoint = "SetWindowTextW")]
        public static extern bool SetWindowTextW(IntPtr hWnd, string lpString);

        [DllImport(USER32_DLL)]
        public static extern bool EnableWindow(IntPtr hWnd, bool bEnable);
    }

    /// <summary>Window styles (winuser.h WS_*) that 129's controls combine with their own uint class styles.</summary>
    public static class WindowStyles
    {
        public const uint WS_TABSTOP = 0x00010000u;
        public const uint WS_VSCROLL = 0x00200000u;
        public const uint WS_VISIBLE = 0x10000000u;
        public const uint WS_CHILD = 0x40000000u;
    }

    /// <summary>GetStockObject's object numbers (wingdi.h).</summary>
    public enum StockGDIObject
    {
        DEFAULT_GUI_FONT = 17,
    }
}
