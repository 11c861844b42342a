using System.Text;
using System.Reflection;
using System;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.Plugin
{
	/// <summary>
	/// Finds the top-level window of an Office host application from its automation object.
	/// </summary>
	public class HwndHandler
	{
		#region Constants
        /// <summary>
        /// The window class to lookup for Excel
        /// </summary>
        private const string EXCEL_LOOKUP = "XLMain";

        /// <summary>
        /// The window class to lookup for Word
        /// </summary>
        private const string WORD_LOOKUP = "OpusApp";
        #endregion
        #region Static Funtions

        /// <summary>
        /// This function will retrieve the Handle to the calling applications window.
        /// </summary>
        /// <param name="pOfficeApp">Object</param>
        /// <param name="pLookupText">string</param>
        /// <returns>IntPtr. Returns HWND if function was able to get the handle.
        /// Otherwise, IntPtr.Zero value is returned</returns>
        public static System.IntPtr GetHwndByWindowTitle(object pOfficeApp, string pLookupText)
        {
            IntPtr hWnd;

            try
            {
                //Get the foreground window
                hWnd = User32.GetForegroundWindow();
                //Convert to string and compare text
                System.Text.StringBuilder sb = new StringBuilder(255);
                User32.GetWindowText(hWnd, sb, 255);
                // The title is lower-cased before the match, so pLookupText must be lower case to
                // match.
                if (sb.ToString().ToLower().Contains(pLookupText)) { return hWnd; } 
            }
            catch (System.Exception)
            {
            }

            return System.IntPtr.Zero;
        }

        /// <summary>
        /// This fuction will retrieve the specified handle for the calling application.
        /// </summary>
        /// <param name="pOfficeApp">ref object</param>
        /// <param name="pLookup">string</param>
        /// <param name="saveCaption">string</param>
        /// <returns>IntPtr</returns>
        private static IntPtr GetHwnd(ref Object pOfficeApp, string pLookup, string saveCaption)
        {
            // Sets a unique temporary caption on the host so its window can be found by title,
            // then puts the given caption back.
            string titleStr = "Mirilix Office Plugin ";
            // The counter makes each caption unique within this process, e.g. "Mirilix Office
            // Plugin 3".
            CAPTION = titleStr + ((APP_COUNTER++).ToString());
            pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, pOfficeApp, new Object[] { CAPTION });
            User32.EnumWindowsProc ewp = Report;
            IntPtr winHwnd = System.IntPtr.Zero;

            // Report stops the enumeration at the first matching window and writes its top-level
            // ancestor into winHwnd.
            User32.EnumWindows(ewp, ref winHwnd);
            if (System.IntPtr.Zero != winHwnd)
            {
                pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, pOfficeApp, new Object[] { saveCaption });
                return winHwnd;
            }

            // Falls back to an exact class and title match when enumeration found nothing.
            winHwnd = User32.FindWindow(pLookup, CAPTION);
            pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.SetProperty, null, pOfficeApp, new Object[] { saveCaption });

            return winHwnd;
        }
        #endregion
        #region Public Funtions
        /// <summary>
        /// This function will retrieve the MS Word Application Handle for the calling application.
        /// </summary>
        /// <param name="pOfficeApp">object</param>
        /// <returns>IntPtr. Otherwise, IntPtr.Zero is returned.</returns>
        public static System.IntPtr GetHwndWord(System.Object pOfficeApp, string pLookup)
        {
            string nameStr = (string)pOfficeApp.GetType().InvokeMember("Caption", BindingFlags.GetProperty, null, pOfficeApp, null);

            System.IntPtr winHwnd = GetHwnd(ref pOfficeApp, pLookup, nameStr);
            return winHwnd;
        }

        /// <summary>
        /// This function will retrive the MS Excel Application Handle for the calling application
        /// </summary>
        /// <param name="pOfficeApp">object</param>
        /// <returns>IntPtr. Otherwise, IntPtr.Zero is returned.</returns>
        public static System.IntPtr GetHwndExcel(object pOfficeApp, string pLookup)
        {
            // Passes an empty caption, so the Excel caption is reset to empty rather than
            // restored.
            return GetHwnd(ref pOfficeApp, pLookup, string.Empty);
        }
        #endregion
        #region Event Functions
        /// <summary>
        /// Callback for EnumWindow
        /// </summary>
        /// <param name="hwnd"></param>
        /// <param name="lParam"></param>
        /// <returns></returns>
        public static bool Report(IntPtr hwnd, ref IntPtr lParam)
        {
            System.Text.StringBuilder name = new StringBuilder(255);
            User32.GetWindowText(hwnd, name, 255);
            // A substring match, so another window whose title contains the caption also matches.
            if (name.ToString().IndexOf(CAPTION) == -1)
                return true;

            IntPtr parent;
            // Walk up the parent chain to find the top-level window
            while ((parent = User32.GetParent(hwnd)) != System.IntPtr.Zero)
            {
                hwnd = parent;
            }

            lParam = hwnd;

            // Returning false stops EnumWindows.
            return false;
        }
        #endregion
        #region Inner Data

        /// <summary>
        /// Counter for the number of apps
        /// </summary>
        static int APP_COUNTER = 0;

        /// <summary>
        /// Caption
        /// </summary>
        static String CAPTION = "";
        #endregion
    }
}
