using System;
using System.Runtime.InteropServices;
using System.Text;

namespace Mirilix.Windows.Utilities.Interop
{
    /// <summary>
    /// Internet Explorer's protected-mode functions (ieframe.dll): whether the process runs in
    /// protected mode, and the browser's save dialog and broker that write a file for it.
    /// Each returns the HRESULT, zero on success.
    /// </summary>
    public static class IEFrame
    {
        [DllImport("ieframe.dll", CharSet = CharSet.Unicode)]
        public static extern int IEIsProtectedModeProcess(ref bool pbResult);

        [DllImport("ieframe.dll", CharSet = CharSet.Unicode)]
        public static extern int IEShowSaveFileDialog(IntPtr hwnd, string lpwstrInitialFileName, string lpwstrInitialDir,
                                                      string lpwstrFilter, string lpwstrDefExt, int dwFilterIndex, int dwFlags,
                                                      out StringBuilder lppwstrDestinationFilePath, ref IntPtr phState);

        [DllImport("ieframe.dll", CharSet = CharSet.Unicode)]
        public static extern int IESaveFile(IntPtr hState, string lpwstrSourceFile);

        [DllImport("ieframe.dll", CharSet = CharSet.Unicode)]
        public static extern int IECancelSaveFile(IntPtr hState);
    }
}
