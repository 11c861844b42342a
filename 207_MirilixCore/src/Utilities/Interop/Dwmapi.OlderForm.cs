/*
 * Declares Desktop Window Manager calls from dwmapi.dll: checking whether composition is on,
 * extending the window frame into the client area by margins, and letting DWM handle a window
 * message first.
 */
using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Dwmapi
	{
		private const string USER32_DLL = "dwmapi.dll";

		/// <summary>
		/// Field order must match the native MARGINS layout: left, right, top, then bottom.
		/// </summary>
		public struct MARGINS
		{
			public int cxLeftWidth;
			public int cxRightWidth;
			public int cyTopHeight;
			public int cyBottomHeight;
		}

		[DllImport(USER32_DLL, EntryPoint="DwmIsCompositionEnabled")]
		public static extern void DwmIsCompositionEnabled(ref bool pfEnabled);

		[DllImport(USER32_DLL, EntryPoint="DwmExtendFrameIntoClientArea")]
		public static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMargins);

		/// <summary>
		/// Returns true when DWM handled the message; plResult then holds the value to return from
		/// the window procedure.
		/// </summary>
		[DllImport(USER32_DLL, EntryPoint="DwmDefWindowProc")]
		public static extern bool DwmDefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, out IntPtr plResult);
	}
}
