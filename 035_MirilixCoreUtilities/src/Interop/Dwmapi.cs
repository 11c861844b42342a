using System;
using System.Runtime.InteropServices;

namespace Mirilix.Core.Utilities.Interop
{
    /// <summary>
    /// DWM functions from dwmapi.dll. DwmIsCompositionEnabled takes a bool reference, which
    /// marshals by default as a 4-byte Win32 BOOL. When DwmDefWindowProc returns true, DWM has
    /// handled the message and plResult is the value the window procedure must return. When it
    /// returns false, normal processing has to continue. MARGINS uses four sequential ints in
    /// device pixels. A value of -1 on every side extends the frame over the whole client area.
    /// </summary>
    public static class Dwmapi
    { 
        /// <summary>
        /// Every import in this class resolves against the library named here, so changing the
        /// value moves all of them at once.
        /// </summary>
        private const string USER32_DLL = "dwmapi.dll";

        /// <summary>
        /// Determines whether Desktop Window Manager (DWM) composition is enabled. Applications can listen for composition state changes by handling the WM_DWMCOMPOSITIONCHANGED notification.
        /// http://msdn.microsoft.com/en-us/library/aa969508(VS.85).aspx
        /// </summary>
        /// <param name="pfEnabled">bool reference for return value.</param>
        [DllImport(USER32_DLL)]
        public static extern void DwmIsCompositionEnabled(ref bool pfEnabled);

        /// <summary>
        /// This function extends the window frame into the client area.
        /// </summary>
        [DllImport(USER32_DLL)]
        public static extern void DwmExtendFrameIntoClientArea(IntPtr hWnd, ref MARGINS pMargins);

        /// <summary>
        /// This function provides the default processing of the messages passed to it. DwmDefWindowProc replaces the functionality of DefWindowProc. The default window procedure provides default processing for any window messages that an application does not process. Therefore, it ensures that every message gets processed.
        /// </summary>
        /// <param name="hWnd">Handle to the window from which the messages are being sent.</param>
        /// <param name="msg">Specifies the message.</param>
        /// <param name="wParam">Additional message information. The contents of this parameter depend on the value of the Msg parameter.</param>
        /// <param name="lParam">Additional message information. The contents of this parameter depend on the value of the Msg parameter.</param>
        /// <param name="plResult">Value resulting from the message processing, which depends on the message sent.</param>
        /// <returns></returns>
        [DllImport(USER32_DLL)]
        public static extern bool DwmDefWindowProc(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam, out IntPtr plResult);

        /// <summary>
        /// Describes the margins to use when you extend the glass frame into the client area of a window.
        /// http://msdn.microsoft.com/en-us/library/bb773244(VS.85).aspx
        /// </summary>
        public struct MARGINS
        {
            /// <summary>
            /// Width of the left border that retains its size.
            /// </summary>
            public int cxLeftWidth;
            /// <summary>
            /// Width of the right border that retains its size.
            /// </summary>
            public int cxRightWidth;
            /// <summary>
            /// Height of the top border that retains its size.
            /// </summary>
            public int cyTopHeight;
            /// <summary>
            /// Height of the bottom border that retains its size.
            /// </summary>
            public int cyBottomHeight;
        }
    }
}
