// 057's ComboBoxTallItems and 100's windows (FormCustomFrame, Revu, DockTabModelTable) call them to hide a
// control's repainting while its children are moved. Plain WM_SETREDRAW wrappers over SendMessage beside them.
// They run only on Windows: under Mono on Linux, user32.dll is not there and a call throws DllNotFoundException.
using System;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.Interop
{
    public static partial class User32
    {
        private const uint WM_SETREDRAW = 0x000B;

        /// <summary>Stops the control from repainting until ResumeDrawing.</summary>
        public static void SuspendDrawing(Control pControl)
        {
            SendMessage(pControl.Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
        }

        /// <summary>Lets the control repaint again and repaints it with its children.</summary>
        public static void ResumeDrawing(Control pControl)
        {
            SendMessage(pControl.Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
            pControl.Refresh();
        }
    }
}
