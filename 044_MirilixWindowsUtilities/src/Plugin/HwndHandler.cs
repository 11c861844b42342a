/*
 * Finds the window handle of a late-bound application object. GetHwndWord saves the current
 * Caption and GetHwndExcel saves an empty one. GetHwnd then sets a numbered caption through
 * reflection, enumerates top-level windows with Report as the callback, falls back to FindWindow
 * on the lookup class and that caption, and sets the saved caption back. CAPTION is static state
 * that GetHwnd writes and Report reads. GetHwndByWindowTitle looks only at the foreground window.
 */
using System;
using System.Text;
using System.Reflection;
using Mirilix.Windows.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows.Utilities.Plugin
{
    public class HwndHandler
    {
        /* Constants */
        private const string EXCEL_LOOKUP   = "XLMain";
        private const string WORD_LOOKUP    = "OpusApp";
        /// <summary>
        /// Incremented on each GetHwnd call, so successive calls set different captions.
        /// </summary>
        private static int APP_COUNTER      = 0;
        private static string CAPTION = "";

        public static IntPtr GetHwndByWindowTitle(Object pOfficeApp, String pLookupText)
        {
            try
            {
                IntPtr hWnd = User32.GetForegroundWindow();
                StringBuilder captionsb = new StringBuilder(255);
                User32.GetWindowText(hWnd, captionsb, 255);
                // Only the caption is lowercased, so pLookupText must be lowercase to match:
                // 'Report - Viewer' matches 'viewer' but not 'Viewer'. Any exception yields
                // IntPtr.Zero.
                if (captionsb.ToString().ToLower().Contains(pLookupText))
                {
                    return hWnd;
                }
                else
                {
                    return IntPtr.Zero;
                }

            }
            catch (Exception) { return IntPtr.Zero; }
        }

        private static IntPtr GetHwnd(ref Object pOfficeApp, String pLookup, string saveCaption)
        {
            String oldCaption = saveCaption;

            // Gives captions such as "Mirilix Office Plugin 0", then "... 1", and so on.
            CAPTION = "Mirilix Office Plugin " + APP_COUNTER++.ToString();
            // Set new caption to be our special snowflake caption
            pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, pOfficeApp, new Object[] { CAPTION });
            User32.EnumWindowsProc ewp = new User32.EnumWindowsProc(Report);
            IntPtr lParam = IntPtr.Zero;
            // Enum windows and use callback to get hWnd
            User32.EnumWindows(ewp, ref lParam);
            // Set caption back to old caption
            if (lParam != IntPtr.Zero)
            {
                pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, pOfficeApp, new Object[] { oldCaption });
                return lParam;
            }
            else
            {
                // No title contained the caption, so look for a window with the lookup class and
                // exactly that caption.
                lParam = User32.FindWindow(pLookup, CAPTION);
                pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, pOfficeApp, new Object[] { oldCaption });
                return lParam;
            }
            
        }
        
        public static IntPtr GetHwndWord(Object pOfficeApp, String pLookup)
        {
            Object oldCaption1 = pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, pOfficeApp, null);
            String titlebar = (String)oldCaption1;
            return GetHwnd(ref pOfficeApp, pLookup, titlebar);
        }

        public static IntPtr GetHwndExcel(Object pOfficeApp, String pLookup)
        {
            // The saved caption is empty, so the application's caption is set to an empty string
            // afterwards.
            return GetHwnd(ref pOfficeApp, pLookup, String.Empty);
        }

        /// <summary>
        /// Returning true lets EnumWindows continue. Returning false stops it once lParam holds the
        /// top-level ancestor of the first window whose title contains CAPTION. An empty CAPTION
        /// would match every title.
        /// </summary>
        public static bool Report(IntPtr hWnd, ref IntPtr lParam)
        {
            StringBuilder captionsb = new StringBuilder(255);
            User32.GetWindowText(hWnd, captionsb, 255);
            if (captionsb.ToString().IndexOf(CAPTION) == -1)
            {
                return true;
            }
            // Grab ancestor window
            for (IntPtr parent = hWnd; parent != IntPtr.Zero; parent = User32.GetParent(parent))
            {
                hWnd = parent;
            }
            lParam = hWnd;
            return false;
        }
    }
}
