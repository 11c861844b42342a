using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;

namespace Mirilix.Windows.Support.Frame
{
    /// <summary>
    /// Hooks a control so that the tool window's chrome under it keeps working: hit tests on the
    /// control's non-client parts (or on its resize grip) pass through to the form.
    /// </summary>
    public class NonClientControlHook : NativeWindow
    {
        /// <summary>
        /// Constructs a NonClientControlHook
        /// </summary>
        /// <param name="pControl">Control to Hook and deliver non-client messages to the form</param>
        /// <param name="pMode">The method of passthrough to the form.  By default it passes all non client messages, or through the grip</param>
        public NonClientControlHook(Control pControl, NonClientPassthroughMode pMode)
        {
            control = pControl;
            mode = pMode;

            // Subclasses the existing handle, so the control must already have a handle, or one is
            // created here.
            AssignHandle(control.Handle);
        }

        /// <summary>
        /// Hooks the windows messages and redirects them to the form.
        /// </summary>
        /// <param name="m">Message</param>
        protected override void WndProc(ref Message m)
        {
            // Returning -1 (HTTRANSPARENT) sends the hit test on to the window underneath, and so
            // up to the form's own hit testing.
            if (m.Msg == 132) // WM_NCHITTEST
            {
                int lParam = m.LParam.ToInt32();
                short x = (short)(lParam & 65535);
                short y = (short)(lParam >> 16 & 65535);
                switch (mode)
                {
                    // Controls that do not implement INonClientCapable are transparent everywhere;
                    // otherwise only where IsNonClient says so.
                    case NonClientPassthroughMode.All:
                        INonClientCapable nonClient = control as INonClientCapable;
                        if (nonClient == null || nonClient.IsNonClient(x, y))
                        {
                            m.Result = new IntPtr(-1);
                            return;
                        }
                        break;
                    case NonClientPassthroughMode.Grip:
                        // Transparent only in the 16x16 square at the bottom-right corner of the
                        // control, so the form can resize from there.
                        Rectangle rectangle = control.RectangleToScreen(control.Bounds);
                        if (x > rectangle.Right - 16 && x <= rectangle.Right && y > rectangle.Bottom - 16 && y <= rectangle.Bottom)
                        {
                            m.Result = new IntPtr(-1);
                            return;
                        }
                        break;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Method by which we pass non-client messages to the form to extend the calculated non-client region on the form.
        /// </summary>
        public enum NonClientPassthroughMode
        {
            /// <summary>
            /// Any message that is non-client will be forwarded to the form
            /// </summary>
            All,
            /// <summary>
            /// If the message is within the grip area of the form [16px from bottom-right corner] then that is forwarded.
            /// </summary>
            Grip,
        }

        /// <summary>
        /// The hooked Control
        /// </summary>
        private readonly Control control;

        /// <summary>
        /// The method by which messages are passed to the form.
        /// </summary>
        private readonly NonClientPassthroughMode mode;
    }
}
