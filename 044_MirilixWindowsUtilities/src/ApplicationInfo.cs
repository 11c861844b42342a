/*
 * Reports whether a given window handle is the current foreground window, comparing it with the
 * handle User32.GetForegroundWindow returns.
 */
#region Using directives

using System;
using Mirilix.Windows.Utilities.Interop;
using Microsoft.Win32;
using Mirilix.Core.Utilities.Interop;

#endregion
namespace Mirilix.Windows.Utilities
{
	public class ApplicationInfo
    {
        public static bool IsWindowActivated(IntPtr pWindowPtr)
        {
            IntPtr ptr = User32.GetForegroundWindow();

            // A zero foreground handle returns false first, so passing IntPtr.Zero never counts as
            // active.
            if (ptr == IntPtr.Zero)
            {
                return false;
            }

            return (ptr == pWindowPtr);
        }
    }
}
