using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
    /// <summary>
    /// A <see cref="Form"/> that passes its window messages to an
    /// <see cref="ActivationHelper"/> before the standard message processing.
    /// </summary>
    public class FormActivationBase : Form
    {
        #region Fields

        /// <summary>
        /// The width of the border that will be subtracted from the top border of the
        /// window for drag purpose.
        /// </summary>
        public const int BORDER_WIDTH = 3; 

        /// <summary>
        /// Win32 message sent to find which part of the window lies under the cursor.
        /// </summary>
        private const int WM_NCHITTEST = 0x0084;

        private ActivationHelper m_activationHelper;

        #endregion

        #region Constructors

        /// <summary>
        /// Construct a new instance of <see cref="FormActivationBase"/>.
        /// </summary>
        public FormActivationBase()
        {
			// The helper receives RealWndProc so it can forward messages into the normal pipeline
			// itself; it is also added as a child control.
			this.m_activationHelper = new ActivationHelper(this, this.RealWndProc);
            this.Controls.Add(this.m_activationHelper);
        }

        #endregion

        #region Methods
        /// <summary>
        /// This function defines part of the window message pipeline after the stage
        /// of <see cref="WndProc"/> and before the standard pipeline processing.
        /// The derived classes can override this function
        /// to insert custom message processing after <see cref="WndProc"/> stage.
        /// </summary>
        /// <param name="m">The <see cref="Message"/> gets processed.</param>
        protected virtual void RealWndProc(ref Message m)
        {
            // Messages can still arrive after disposal; passing them to base processing then is
            // skipped.
            if (!this.IsDisposed)
            {
                base.WndProc(ref m);
            }
        }

        /// <summary>
        /// This function defines part of the window message pipeline before
        /// control goes to regular window message processing such as WM_NCHITTEST.
        /// The derived classes can override this function
        /// to insert custom mesage processing during the <see cref="WndProc"/> stage.
        /// </summary>
        /// <param name="m">The <see cref="Message"/> to process.</param>
        protected override void WndProc(ref Message m)
        {
            // A message is processed normally only when the helper reports it did not consume it.
            if (!this.m_activationHelper.ProcessMessage(ref m))
            {
                this.RealWndProc(ref m);
            }
        }

        /// <summary>
        /// This function handles the WM_NCHITTEST message whose Y <see cref="Message.LParam"/>
        /// falls within <see cref=" BORDER_WIDTH"/> distance of the top
        /// border of <see cref="Form"/>.
        /// </summary>
        /// <param name="pContol">The current <see cref="Control"/></param>
        /// <param name="m">The <see cref="Message"/> to process.</param>
        /// <returns><c>true</c> if handled or <c>false</c> otherwise</returns>
        public static bool TopBorderWndProc(Control pContol, ref Message m)
        {
            switch (m.Msg)
            {
                case WM_NCHITTEST:
                    {
                        int intLParam = unchecked((int)m.LParam.ToInt64());
                        // The Y screen coordinate is the signed high word of LParam; the short
                        // cast keeps negative values on multi-monitor layouts, for example 0xFFF6
                        // becomes -10.
                        int intY = unchecked((short)((int)(((uint)(intLParam)) >> 16) & 0xFFFF));
                        // Bounds are in the parent's client coordinates, or already in screen
                        // coordinates when the control has no parent.
                        Rectangle rectScreen = pContol.Parent == null ? pContol.Bounds : pContol.Parent.RectangleToScreen(pContol.Bounds);
                        // Ignore the events from the taskbar not part of the
                        // window.
                        if (intY < rectScreen.Y + BORDER_WIDTH)
                        {
                            // Do not handle NCHITTEST
                            m.Result = new IntPtr(-1);
                            // Discard message.
                            return true;
                        }
                    }
                    break;
            }
            // Every other message, and hits below the strip, are left for normal processing.
            return false;
        }
        #endregion
    }
}
