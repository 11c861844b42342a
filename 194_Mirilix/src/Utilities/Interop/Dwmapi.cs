/*
 * Desktop Window Manager calls that check composition, extend the frame into the client area and
 * pre-handle window messages.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Utilities.Interop
{
	public static class Dwmapi
	{
		[DllImport("dwmapi.dll")]
		public static extern void DwmIsCompositionEnabled(ref bool pfEnabled);

		[DllImport("dwmapi.dll")]
		public static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd,
			ref MARGINS pMargins);

		[DllImport("dwmapi.dll")]
		public static extern bool DwmDefWindowProc(IntPtr hWnd, int msg,
			IntPtr wParam, IntPtr lParam, out IntPtr plResult);

		/// <summary>
		/// Field order must stay left, right, top, bottom to match the native struct.
		/// </summary>
		public struct MARGINS
		{
			public int cxLeftWidth;
			public int cxRightWidth;
			public int cyTopHeight;
			public int cyBottomHeight;
		}
	}
}
