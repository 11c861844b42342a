/*
 * Text box that raises OnEnterKey when Enter is pressed and keeps that key from reaching the base
 * control.
 */
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    public class TextBoxEnterKey : TextBox
    {
        public delegate void EnterKeyHandler(TextBoxEnterKey pTextBox);
        public event EnterKeyHandler OnEnterKey;

        /// <summary>
        /// Process the command key.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message pMessage, Keys pKeys)
        {
            if (pMessage.Msg == 256 && pKeys == Keys.Enter)
            {
                if (OnEnterKey != null)
                    OnEnterKey(this);

                // Returning true marks the key as handled, so the base text box never processes
                // Enter, even when nothing subscribes.
                return true;
            }

            return base.ProcessCmdKey(ref pMessage, pKeys);
        }
    }
}
