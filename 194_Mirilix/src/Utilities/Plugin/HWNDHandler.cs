using Mirilix.Core.Utilities.Interop;
namespace Mirilix.Utilities.Plugin
{
    using System;
    using System.Reflection;
    using System.Text;

    using Mirilix.Utilities.Interop;

    /// <summary>
    /// Finds window handles of an automation application by temporarily
    /// changing its caption to a unique value.
    /// </summary>
    public class HwndHandler
    {
        /// <summary>
        /// Static state is shared by all callers, so concurrent GetHwnd calls would overwrite each
        /// other's ID.
        /// </summary>
        private static int indexUniqueness = 0;

        private static string uniqueID = "";

        /// <summary>
        /// Gets and HWnd with window title.
        /// </summary>
        /// <param name="pOfficeApp"> ACAD Application.</param>
        /// <param name="pLookupText"> Lookup Text.</param>
        /// <returns></returns>
        public static IntPtr GetHwndByWindowTitle(object pOfficeApp, string pLookupText)
        {
            try
            {
                IntPtr foregroundWindow = User32.GetForegroundWindow();
                StringBuilder apiText = new StringBuilder(255);
                User32.GetWindowText(foregroundWindow, apiText, 255);
                string strText = apiText.ToString();

                if (strText.ToLower().Contains(pLookupText))
                {
                    return foregroundWindow;
                }

                return IntPtr.Zero;
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>
        /// Returns the HWND for a given lookup string (generally class name).
        /// </summary>
        /// <param name="pOfficeApp">Office App.</param>
        /// <param name="pLookup">Lookup Text.</param>
        /// <returns>Return handle to ACAD.</returns>
        public static IntPtr GetHwnd(object pOfficeApp, string pLookup)
        {
            string uniquePrefix = LookupStrings.DecodeString("ᒫᓕᓞᓎᓋᓎᓊᓖᒉᒸᓏᓏᓒᓌᓎᒉᒹᓕᓞᓐᓒᓗᒉ");

            // Get a unique ID, including an incremented
            // number so that repeated calls differ
            HwndHandler.uniqueID = uniquePrefix + (HwndHandler.indexUniqueness++).ToString();

            // get the application's caption so that we can temporarily alter it
            string strCaption = (string)pOfficeApp.GetType().InvokeMember(
                        "Caption",
                        BindingFlags.GetProperty,
                        null,
                        pOfficeApp,
                        null);

            // give the caption a unique value so we can find it
            pOfficeApp.GetType().InvokeMember(
                        "Caption",
                        BindingFlags.SetProperty,
                        null,
                        pOfficeApp,
                        new object[] { HwndHandler.uniqueID });

            // get this instance's handle, which should have
            // been changed because we changed its title
            User32.EnumWindowsProc ewp = new User32.EnumWindowsProc(Report);
            IntPtr hWnd = IntPtr.Zero;
            // Report stops enumeration at the first match and writes the top-level handle through
            // hWnd.
            User32.EnumWindows(ewp, ref hWnd);

            if (hWnd != IntPtr.Zero)
            {
                // success in one easy step!
                // Now, reset the caption
                pOfficeApp.GetType().InvokeMember(
                        "Caption",
                        BindingFlags.SetProperty,
                        null,
                        pOfficeApp,
                        new object[] { strCaption });
                return hWnd;
            }

            // otherwise look the window up by class name and unique title
            hWnd = User32.FindWindow(pLookup, HwndHandler.uniqueID);

            pOfficeApp.GetType().InvokeMember(
                            "Caption",
                            BindingFlags.SetProperty,
                            null,
                            pOfficeApp,
                            new object[] { strCaption });

            return hWnd;
        }

        /// <summary>
        /// Identifies the top-level window whose title holds the unique ID
        /// </summary>
        /// <param name="hwnd"> Handle to window.</param>
        /// <param name="lParam">lParam.</param>
        /// <returns></returns>
        public static bool Report(IntPtr hwnd, ref IntPtr lParam)
        {
            StringBuilder apiText = new StringBuilder(255);
            User32.GetWindowText(hwnd, apiText, 255);
            string strText = apiText.ToString();

            // does title have our code in it?
            if (strText.IndexOf(HwndHandler.uniqueID) == -1)
            {
                return true;
            }

            // Walks up the parent chain so the result is the outermost window, not a child holding
            // the title.
            for (IntPtr ptr = hwnd; ptr != IntPtr.Zero; ptr = User32.GetParent(ptr))
            {
                hwnd = ptr;
            }

            lParam = hwnd;
            return false;
        }
    }
}
