/*
 * Exposes the Windows SetProcessDpiAwareness call so the process can declare how it handles
 * display scaling.
 */
using System.Runtime.InteropServices;

namespace Mirilix.Windows.UI.Utilities.Interop
{
    public static class Shcore
    {
        /// <summary>
        /// Returns the native HRESULT.
        /// </summary>
        [DllImport("Shcore.dll")]
        public static extern int SetProcessDpiAwareness(_Process_DPI_Awareness value);

        public enum _Process_DPI_Awareness
        {
            Process_DPI_Unaware = 0,
            Process_System_DPI_Aware = 1,
            Process_Per_Monitor_DPI_Aware = 2
        }
    }
}
