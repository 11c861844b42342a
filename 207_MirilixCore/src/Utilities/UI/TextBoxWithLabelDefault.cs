using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.ComponentModel;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// TextBox with a Default Grey Label
    /// </summary>
    public class TextBoxWithLabelDefault : TextBox
    {
        /// <summary>
        /// Message to pass to window via SendMessage to cue banner style text - meaning the text is displayed and 
        /// disappears when focused.
        /// </summary>
        private const int EM_SETCUEBANNER = 0x1501;

        IntPtr m_iHandle;

        private string _defaultText;

        /// <summary>
        /// SendMessage function from user32.dll
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

        /// <summary>
        /// Add the property to the UserControl in the Designer
        /// </summary>
        [Browsable(true)]
        public string DefaultText
        {
            get { return _defaultText; }
            set
            {
                _defaultText = value;
                updateCue();
            }
        }

        /// <summary>
        /// Sends the cue text to the window once its handle exists
        /// </summary>
        private void updateCue()
        {
            // The cue can only be sent to an existing window. OnHandleCreated resends it whenever
            // the handle is created, so the cue survives if the handle is recreated. A wParam of 1
            // keeps the cue visible while focused. A null value is sent as an empty string, which
            // clears the cue.
            if (IsHandleCreated)
                SendMessage(this.Handle, EM_SETCUEBANNER, (IntPtr)1, DefaultText ?? "");
        }

        /// <summary>
        /// On Enabled Changed
        /// </summary>
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            // Forces a repaint as soon as the enabled state changes.
            this.Invalidate();
        }

        /// <summary>
        /// TextBoxWithLabelDefault Constructor
        /// </summary>
        public TextBoxWithLabelDefault()
        {
            m_iHandle = IntPtr.Zero;
        }

        /// <summary>
        /// On Parent Changed
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Reading Handle creates the window if it does not exist yet. That runs
            // OnHandleCreated, which sends the cue text as soon as the box gets a parent.
            if (m_iHandle == IntPtr.Zero)
                m_iHandle = Handle;
        }

        /// <summary>
        /// On Handle Created
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            updateCue();
        }

        /// <summary>
        /// On Paint
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_PAINT = 0x000F;

            if (m.Msg == WM_PAINT)
                this.Invalidate();

            base.WndProc(ref m);
        }
    }
}
