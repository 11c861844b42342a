using System.Runtime.InteropServices;

namespace Mirilix.Admin
{
    /// <summary>
    /// The user32 function the administrator calls before it creates a window
    /// </summary>
    internal static class User32
    {
        /// <summary>
        /// Marks the process as aware of the system DPI, so Windows does not scale its windows
        /// </summary>
        [DllImport("user32.dll")]
        internal static extern bool SetProcessDPIAware();
    }
}
