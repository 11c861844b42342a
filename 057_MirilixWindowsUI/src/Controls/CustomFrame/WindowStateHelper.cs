using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;

namespace Mirilix.Windows.UI.Controls.CustomFrame
{
    /// <summary>
    /// Keeps a window that draws its own frame inside the working area of its screen when it is
    /// maximized, so the maximized window does not cover the task bar. It answers
    /// WM_GETMINMAXINFO for the registered window.
    /// </summary>
    public class WindowStateHelper
    {
        private const int WM_GETMINMAXINFO = 0x0024;

        [StructLayout(LayoutKind.Sequential)]
        private struct POINT
        {
            public int x;
            public int y;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MINMAXINFO
        {
            public POINT ptReserved;
            public POINT ptMaxSize;
            public POINT ptMaxPosition;
            public POINT ptMinTrackSize;
            public POINT ptMaxTrackSize;
        }

        private Window m_oWindow;
        private HwndSource m_oSource;

        public void RegisterWindow(Window pWindow)
        {
            UnregisterWindow();
            m_oWindow = pWindow;

            IntPtr hWnd = new WindowInteropHelper(pWindow).Handle;
            if (hWnd != IntPtr.Zero)
            {
                AddHook(hWnd);
            }
            else
            {
                // The handle exists only once the window is shown; hook it then.
                pWindow.SourceInitialized += Window_SourceInitialized;
            }
        }

        public void UnregisterWindow()
        {
            if (m_oWindow != null)
            {
                m_oWindow.SourceInitialized -= Window_SourceInitialized;
                m_oWindow = null;
            }

            if (m_oSource != null)
            {
                m_oSource.RemoveHook(WndProc);
                m_oSource = null;
            }
        }

        private void Window_SourceInitialized(object sender, EventArgs e)
        {
            m_oWindow.SourceInitialized -= Window_SourceInitialized;
            AddHook(new WindowInteropHelper(m_oWindow).Handle);
        }

        private void AddHook(IntPtr hWnd)
        {
            m_oSource = HwndSource.FromHwnd(hWnd);
            if (m_oSource != null)
            {
                m_oSource.AddHook(WndProc);
            }
        }

        private IntPtr WndProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            if (msg == WM_GETMINMAXINFO)
            {
                System.Windows.Forms.Screen oScreen = System.Windows.Forms.Screen.FromHandle(hWnd);
                System.Drawing.Rectangle oWork = oScreen.WorkingArea;
                System.Drawing.Rectangle oBounds = oScreen.Bounds;

                MINMAXINFO oInfo = (MINMAXINFO)Marshal.PtrToStructure(lParam, typeof(MINMAXINFO));
                oInfo.ptMaxPosition.x = oWork.Left - oBounds.Left;
                oInfo.ptMaxPosition.y = oWork.Top - oBounds.Top;
                oInfo.ptMaxSize.x = oWork.Width;
                oInfo.ptMaxSize.y = oWork.Height;
                Marshal.StructureToPtr(oInfo, lParam, true);
            }

            return IntPtr.Zero;
        }
    }
}
