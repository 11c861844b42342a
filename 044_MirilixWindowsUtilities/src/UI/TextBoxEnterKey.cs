using System.Windows.Forms;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// A TextBox that emits an event when a user presses "Enter".
    /// </summary>
    public class TextBoxEnterKey : TextBox
    {
        /// <summary>
        /// A delegate for the event.
        /// </summary>
        /// <param name="pTextBox">The source of the event.</param>
        public delegate void EnterKeyHandler(TextBoxEnterKey pTextBox);
        /// <summary>
        /// The event. Goes off when <see cref="ProcessCmdKey"/> is called with a Return as the
        /// Keys.
        /// </summary>
        public event EnterKeyHandler OnEnterKey;

        /// <summary>
        /// Raise the event if user presses enter.
        /// </summary>
        /// <param name="pMessage">The window message.</param>
        /// <param name="pKeys">The keys pressed.</param>
        protected override bool ProcessCmdKey(ref Message pMessage, Keys pKeys)
        {
            // Only key-down messages count, so key-up never raises the event.
            if (pMessage.Msg == 0x0100) // WM_KEYDOWN
            {
                // Keys.Enter and Keys.Return are the same value. A modifier such as Shift is part
                // of pKeys, so Shift+Enter does not match and passes through.
                if (pKeys == Keys.Enter || pKeys == Keys.Return)
                {
                    if (OnEnterKey != null)
                        OnEnterKey(this);
                    // Enter is reported as handled even with no subscribers, so later key
                    // processing never sees it.
                    return true;
                }
            }
            return base.ProcessCmdKey(ref pMessage, pKeys);
        }
    }
}
