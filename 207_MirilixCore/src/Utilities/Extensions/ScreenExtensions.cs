/*
 * Gets a screen's DPI by finding the monitor that holds the point one pixel inside its top-left
 * corner, falling back to the nearest monitor.
 */
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.Extensions
{
	public static class ScreenExtensions
	{
		public static void GetDpi(this Screen screen, DpiType dpiType, out uint dpiX, out uint dpiY)
		{
			var monitorHandle = User32.MonitorFromPoint(new System.Drawing.Point(screen.Bounds.Left + 1, screen.Bounds.Top + 1), MONITOR_DEFAULTTO.MONITOR_DEFAULTTONEAREST);
			Shcore.GetDpiForMonitor(monitorHandle, dpiType, out dpiX, out dpiY);
		}			
	}
}
