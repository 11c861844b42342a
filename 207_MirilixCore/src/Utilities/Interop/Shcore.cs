using System;
using System.Runtime.InteropServices;
using Mirilix.Core.Utilities.Extensions;
namespace Mirilix.Core.Utilities.Interop;
public static class Shcore
{
    private const string SHCORE_DLL = "shcore.dll";
    /// <summary>
    /// The result is an HRESULT; 0 means dpiX and dpiY hold the monitor DPI.
    /// </summary>
    [DllImport(SHCORE_DLL)]
    public static extern IntPtr GetDpiForMonitor([In] IntPtr hmonitor, [In] DpiType dpiType, out uint dpiX, out uint dpiY);
}
