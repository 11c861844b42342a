using System;
using System.Runtime.InteropServices;
namespace Mirilix.Core.Utilities.Interop;

public static class Dwmapi
{
    /// <summary>
    /// Field order must stay left, right, top, bottom to match the native layout.
    /// </summary>
    public struct MARGINS
    {
        public int cxLeftWidth;
        public int cxRightWidth;
        public int cyTopHeight;
        public int cyBottomHeight;
    }
    private const string DWMAPI_DLL = "dwmapi.dll";

    [DllImport(DWMAPI_DLL)]
    public static extern void DwmIsCompositionEnabled(ref bool pfEnabled);

    [DllImport(DWMAPI_DLL)]
    public static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMargins);

    /// <summary>
    /// Returns true when DWM handled the message; plResult then holds the value to return from the
    /// window procedure.
    /// </summary>
    [DllImport(DWMAPI_DLL)]
    public static extern bool DwmDefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, out IntPtr plResult);
}
