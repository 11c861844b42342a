using System;
using System.Runtime.InteropServices;

namespace Mirilix.Admin
{
    /// <summary>
    /// The user32 function the administrator calls before it creates a window
    /// </summary>
    internal static class User32
    {
        /// <summary>
        /// Marks the process as aware of the system DPI, so Windows does not scale its windows; other systems do not
        /// scale them, and the call does nothing there
        /// </summary>
        internal static bool SetProcessDPIAware()
        {
            if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                return false;
            return NativeSetProcessDPIAware();
        }

        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        private static extern bool NativeSetProcessDPIAware();
    }
}
