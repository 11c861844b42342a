/*
 * Win32 helpers for parenting WinForms dialogs to the host application's window.
 * GetMainWindowHandle finds a top-level window of the current process, SetOwner makes that window
 * the owner of a form, and WindowWrapper exposes a raw handle as an IWin32Window for APIs taking
 * an owner.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace CalvoNia.Utils
{
    public class WindowWrapper : IWin32Window
    {
        private IntPtr _hwnd;

        public WindowWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }

        public IntPtr Handle
        {
            get { return _hwnd; }
        }
    }

    public static class WindowHandleUtil
    {
        /// <summary>
        /// With SetWindowLong, index -8 sets a top-level window's owner.
        /// </summary>
        private const int GWL_HWNDPARENT = -8;

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SetWindowLong(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", SetLastError = true)]
        private static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

        [DllImport("user32.dll", ExactSpelling = true, CharSet = CharSet.Auto)]
        private static extern IntPtr GetParent(IntPtr hWnd);


        public static void SetOwner(IntPtr ownerHandle, Form childForm)
        {
            SetWindowLong(childForm.Handle, GWL_HWNDPARENT, ownerHandle);
        }


        [DllImport("user32.DLL")]
        static extern bool EnumWindows(EnumWindowsProc enumFunc, int lParam);

        private delegate bool EnumWindowsProc(IntPtr hWnd, int lParam);

        public static IntPtr GetMainWindowHandle()
        {
            IntPtr mainWindowHandle = IntPtr.Zero;

            var currentProcess = Process.GetCurrentProcess();
            uint processId = (uint)currentProcess.Id;

            EnumWindows(delegate (IntPtr hWnd, int lParam)
            {
                uint windowProcessId;
                GetWindowThreadProcessId(hWnd, out windowProcessId);

                // Takes a window belonging to this process with no parent; the first in
                // enumeration order wins, and returning false ends EnumWindows.
                if (windowProcessId == processId && GetParent(hWnd) == IntPtr.Zero)
                {
                    mainWindowHandle = hWnd;
                    return false; // Stop enumeration
                }

                return true; // Continue enumeration
            }, 0);

            // Stays IntPtr.Zero when no window qualifies.
            return mainWindowHandle;
        }
    }
}
