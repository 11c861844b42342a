/*
 * Raises OnEnterKey, if anyone has subscribed, when Return comes through ProcessCmdKey in a
 * message with the checked id, and returns true so base processing of that key is skipped; every
 * other key goes to the base TextBox.
 */
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI
{
    public class TextBoxEnterKey : TextBox
    {
        public delegate void EnterKeyHandler(TextBoxEnterKey pTextBox);
        public event EnterKeyHandler OnEnterKey;

        protected override bool ProcessCmdKey(ref Message pMessage, Keys pKeys)
        {
            if (pMessage.Msg == 0x0100 && pKeys == Keys.Return)
            {
                if (OnEnterKey != null)
                    OnEnterKey(this);

                return true;
            }
            else
            {
                return base.ProcessCmdKey(ref pMessage, pKeys);
            }
        }
	}
}
