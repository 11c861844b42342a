/*
 * Declares GetModuleFileNameEx, which writes a module's path for a process into a buffer of nSize
 * characters and returns the copied length, or zero on failure.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop
{
	public static class Psapi
	{
		private const string PSAPI_DLL = "psapi.dll";

		[DllImport(PSAPI_DLL, EntryPoint="GetModuleFileNameEx", SetLastError=true)]
		public static extern uint GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule,
			StringBuilder lpFilename, int nSize);
	}
}
