/*
 * Finds the window handle of an Office application object reached by late binding. It gives the
 * application a unique temporary caption through reflection, scans every top-level window for a
 * title containing that caption, and climbs from the match to its root parent. If the scan finds
 * nothing, it falls back to FindWindow with the window class name and the caption, then restores
 * the original caption. The callback reads the caption from a static field, so one lookup must
 * finish before another starts.
 */
namespace Mirilix.Office.Library
{
    using System;
    using System.Text;
    using Mirilix.Core.Utilities.Interop; // User32 (EnumWindows, FindWindow, GetWindowText, GetParent)

    public class HwndHandler
    {
        private const string EXCEL_LOOKUP = "XLMain";
        private const string WORD_LOOKUP = "OpusApp";
        private const string PPT_LOOKUP = "PPTFrameClass";
        /// <summary>
        /// Appended to each temporary caption so every lookup searches for a distinct title, e.g.
        /// the first call uses "Mirilix Office Plugin 0".
        /// </summary>
        private static int APP_COUNTER = 0;
        private static string CAPTION = "";

        public static IntPtr GetHwndExcel(object pOfficeApp)
        {
            return GetHwnd(pOfficeApp, EXCEL_LOOKUP);
        }

        public static IntPtr GetHwndWord(object pOfficeApp)
        {
            return GetHwnd(pOfficeApp, WORD_LOOKUP);
        }

        public static IntPtr GetHwnPpt(object pOfficeApp)
        {
            return GetHwnd(pOfficeApp, PPT_LOOKUP);
        }

        private static IntPtr GetHwnd(object pOfficeApp, string pLookup)
        {
            CAPTION = "Mirilix Office Plugin " + APP_COUNTER++;
            string originalCaption = (string) pOfficeApp.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, pOfficeApp, null);
            pOfficeApp.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, pOfficeApp, new object[] { CAPTION });
            User32.EnumWindowsProc callback = new User32.EnumWindowsProc (Report);
            IntPtr lParam = IntPtr.Zero;
            // Report receives lParam by reference and writes the found handle into it; it stays
            // zero if no title matched.
            User32.EnumWindows(callback, ref lParam);
            if (lParam != IntPtr.Zero)
            {
                pOfficeApp.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, pOfficeApp, new object[] { originalCaption });
                return lParam;
            }
            lParam = User32.FindWindow(pLookup, CAPTION);
            pOfficeApp.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.SetProperty, null, pOfficeApp, new object[] { originalCaption });
            return lParam;
        }
        
        private static bool Report(IntPtr hwnd, ref IntPtr lParam)
        {
            StringBuilder windowTextBuilder = new StringBuilder(255);
            User32.GetWindowText(hwnd, windowTextBuilder, 255);
            // Substring match, so Office may add text around the caption; returning true keeps
            // enumerating.
            if (windowTextBuilder.ToString().IndexOf(CAPTION) == -1) return true;
            IntPtr hwndAncestor = hwnd; 
            // Walks GetParent until it returns zero, leaving hwnd on the last nonzero handle, the
            // root window.
            while (hwndAncestor != IntPtr.Zero)
            {
                hwnd = hwndAncestor;
                hwndAncestor = User32.GetParent(hwndAncestor);
            }
            lParam = hwnd;
            // Returning false stops EnumWindows after the first match.
            return false;
        }
    }
}
