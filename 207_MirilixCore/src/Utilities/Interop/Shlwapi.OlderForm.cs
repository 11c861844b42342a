/*
 * Declares PathCompactPath, which shortens the path in place, using ellipses, so that it fits dx
 * pixels in the given device context.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Shlwapi
	{
		const string SHLWAPI_DLL = "shlwapi.dll";

		[DllImport(SHLWAPI_DLL, CharSet = CharSet.Auto)]
		public static extern bool PathCompactPath(IntPtr hDC,
			[In] [Out] StringBuilder pszPath, int dx);
	}
}
