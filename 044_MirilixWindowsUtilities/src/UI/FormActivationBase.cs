using System.Windows.Forms;
using System;

namespace Mirilix.Windows.Utilities.UI
{
    public class FormActivationBase : Form
    {
        public const int BORDER_WIDTH = 3;
        private ActivationHelper m_oHelper;

        public FormActivationBase()
        {
            m_oHelper = new ActivationHelper(this, RealWndProc);
            this.Controls.Add(m_oHelper);
        }

        protected virtual void RealWndProc(ref Message m)
        {
            // Messages arriving after disposal are dropped rather than passed to the base
            // procedure.
            if (!this.IsDisposed) base.WndProc(ref m);
        }

        protected override void WndProc(ref Message m)
        {
            // The helper sees every message first; when it reports handled, the normal form
            // processing is skipped.
            if (!m_oHelper.HelperWndProc(ref m)) RealWndProc(ref m);
        }

        /// <summary>
        ///   Checks if the hit test for the given Message is on our top border dragging area.
        ///   If so, the hit test is answered as transparent and the resize from the top
        ///   won't even start. This keeps the form at its current size from the top position.
        /// </summary>
        public static bool TopBorderWndProc(Control pContol, ref Message m)
        {
            switch (m.Msg) {
                case Win32.WM_NCHITTEST:
                    // The high-order word specifies the y-coordinate of the cursor.
                    // The low-order word specifies the x-coordinate of the cursor.

                    // Will determine if it was on our prohibited area
                    // If so, the result will not be passed to the window proc, so no action will be performed
                    var nYPos = (short)(unchecked((int)m.LParam.ToInt64()) >> 16 & 0xffff);
                    // Bounds are in the parent's client coordinates, or already in screen
                    // coordinates when the control has no parent.
                    var screen_area = pContol.Parent == null ? pContol.Bounds : pContol.Parent.RectangleToScreen(pContol.Bounds);
                    if (nYPos < screen_area.Y + BORDER_WIDTH) {
                        // -1 is HTTRANSPARENT: the system passes the hit test on to the window
                        // underneath, so a top-edge resize never begins here.
                        m.Result = new IntPtr(-1);
                        return true;
                    }
                    break;
            }
            return false;
        }
    }
}
