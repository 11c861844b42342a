using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Core.Utilities.Interop;
public static class Psapi
{
    private const string PSAPI_DLL = "psapi.dll";

    /// <summary>
    /// Returns the number of characters copied, or 0 on failure; nSize is the buffer capacity in
    /// characters.
    /// </summary>
    [DllImport(PSAPI_DLL, SetLastError = true)]
    public static extern uint GetModuleFileNameEx(IntPtr hProcess, IntPtr hModule, StringBuilder lpFilename,
        int nSize);

}
