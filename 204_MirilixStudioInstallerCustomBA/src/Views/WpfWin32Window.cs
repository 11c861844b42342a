/*
 * Adapts a WPF Window to the WinForms IWin32Window interface, so WinForms dialogs can use it as
 * their owner; Handle is read from WindowInteropHelper on every access.
 */
using System.Windows;
using System.Windows.Interop;
using IWin32Window = System.Windows.Forms.IWin32Window;

namespace Mirilix.Studio.Installer.CustomBA.Views
{
    public class WpfWin32Window : IWin32Window
    {
        private readonly Window window;

        public WpfWin32Window(Window window)
        {
            this.window = window;
        }

        public System.IntPtr Handle
        {
            get { return new WindowInteropHelper(this.window).Handle; }
        }
    }
}
