using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// A TextBox that has a default message and greys it out.
    /// </summary>
    public class TextBoxWithLabelDefault : TextBox {
        /// <summary>
        /// Filled in the first time the parent changes. Reading Handle there creates the window if
        /// it does not exist yet.
        /// </summary>
        private IntPtr m_iHandle;
        private string _defaultText;

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

        [Browsable(true)]
        public string DefaultText {
            get { return _defaultText; }
            // Before the window exists this only stores the text. OnHandleCreated sends it once
            // the window is there.
            set { _defaultText = value; updateCue(); }
        }

        /// <summary>
        /// Called to set the message after the Handle has been created, and anytime
        /// the message is changed.
        /// </summary>
        private void updateCue() {
            if (this.IsHandleCreated) {
                // A null DefaultText is sent as an empty string, so the native call always gets a
                // string.
                SendMessage(this.Handle, 0x1501, (IntPtr)1, DefaultText ?? "");
            }
        }

        /// <summary>
        /// Call Invalide when enabled changes.
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e) {
            base.OnEnabledChanged(e);
            // Repaints so the greyed hint follows the enabled state.
            Invalidate();
        }

        #region Constructors/Destructors
       
        /// <summary>
        /// Constructor.
        /// </summary>
        public TextBoxWithLabelDefault() : base() 
        {
            m_iHandle = IntPtr.Zero;
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Raise the event and do some initialization stuff.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected override void OnParentChanged(EventArgs e) 
        {
            base.OnParentChanged(e);
            
            if (m_iHandle == IntPtr.Zero)
            {
                m_iHandle = this.Handle;
            }
        }

        protected override void OnHandleCreated(EventArgs e) {
            base.OnHandleCreated(e);
            updateCue();
        }

        /// <summary>
        /// Invalidate on paint messages, then process the message.
        /// </summary>
        /// <param name="m">The window message.</param>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 0x0F/*WM_PAINT*/)
            {
                // Every paint message also marks the whole control dirty before the base handler
                // paints.
                Invalidate();
            }

            base.WndProc(ref m);
        }
        #endregion //Event Handlers
    }
}
