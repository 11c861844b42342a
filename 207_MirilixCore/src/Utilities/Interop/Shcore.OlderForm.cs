/*
 * Declares GetDpiForMonitor, which returns a monitor's horizontal and vertical DPI for the chosen
 * DpiType; the IntPtr return carries the HRESULT.
 */
using System;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Shcore
	{
		const string SHCORE_DLL = "shcore.dll";
		
		[DllImport(SHCORE_DLL)]
		public static extern IntPtr GetDpiForMonitor([In]IntPtr hmonitor, [In]DpiType dpiType, out uint dpiX, out uint dpiY);
	}
}
