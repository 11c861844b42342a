// FormsDialogService wraps a WPF Window parent in it so a WinForms form can take that window as its owner
// (Form.ShowDialog/Show take an IWin32Window); it gives the window's native handle.
using System;
using System.Windows;
using System.Windows.Interop;

namespace Mirilix.Windows.UI.WPF
{
    public class Wpf32Window : System.Windows.Forms.IWin32Window
    {
        public Wpf32Window(Window window)
        {
            Handle = new WindowInteropHelper(window).Handle;
        }

        public IntPtr Handle { get; }
    }
}
