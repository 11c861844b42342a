using System;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Dependencies; using Mirilix.Core.Utilities.GUI;

namespace Mirilix.Utilities
{
    /// <summary>
    /// Simple wrapper for passing windows handles into .NET code
    /// </summary>
    public class WinWrapper : IWin32Window, IWindow, IControl
    {
        private IntPtr _hwnd;
        public WinWrapper(IntPtr handle)
        {
            _hwnd = handle;
        }
        public IntPtr Handle { get {return _hwnd;}}
    }
}
