using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    ///     Provide a textbox that has a default text (prompt text) that appears in gray that is
    ///     replaced when the user types text (most likely state that the user is supposed to
    ///     enter something within this textbox)
    /// </summary>
    public class TextBoxWithLabelDefault : TextBox
    {
        private IntPtr m_iHandle;
        private string _defaultText;

        /// <summary>
        ///     Constructor for the textbox that initializes everything
        /// </summary>
        public TextBoxWithLabelDefault()
        {
            // Set the default values
            m_iHandle = IntPtr.Zero;
        }

        /// <summary>
        ///     Get and Set the prompt text displayed while the textbox is empty
        /// </summary>
        [Browsable(true)]
        public String DefaultText
        {
            get { return _defaultText; }
            set
            {
                _defaultText = value;
                updateCue();
            }
        }

        /// <summary>
        /// The cue text can only be sent once a native handle exists; OnHandleCreated sends it
        /// again, so a value set earlier is not lost.
        /// </summary>
        private void updateCue()
        {
            if (IsHandleCreated)
            {
                // A non-zero wParam asks the native edit control to keep showing the prompt while
                // it has focus; null is sent as an empty prompt.
                SendMessage(Handle, 0x1501, (IntPtr) 1,
                    DefaultText ?? "");
            }
        }

        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
            Invalidate();
        }

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wp, string lp);

        /// <summary>
        ///     Called when the textbox control has its parent changed. Remembers the handle of
        ///     the textbox the first time a parent is set.
        /// </summary>
        /// <param name="e">EventArgs containing the parameters for this event</param>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e); // Call the default handling system
            // Reading Handle here forces the native handle to be created on the first parent
            // change, which in turn runs OnHandleCreated and applies the cue.
            if (m_iHandle == IntPtr.Zero)
                m_iHandle = Handle;
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            
            updateCue();
        }

        protected override void WndProc(ref Message m)
        {
            // Every paint message also requests a further repaint, so the prompt and the disabled
            // look are redrawn.
            if (m.Msg == 0xF)
            {
                Invalidate();
            }

            base.WndProc(ref m);
        }
    }
}
