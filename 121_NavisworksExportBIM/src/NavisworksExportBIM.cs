using System;
using System.Runtime.InteropServices;

namespace NavisworksExportBIM
{
    /// <summary>
    /// The BIM export add-in's calls into the window system.
    /// </summary>
    public class NavisworksExportBIM
    {
        /// <summary>
        /// Repaints the window's invalid area at once, before the next message is handled.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool UpdateWindow(IntPtr hWnd);
    }
}
