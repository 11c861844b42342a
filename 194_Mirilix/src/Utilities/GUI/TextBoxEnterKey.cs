/*
 * Raises OnEnterKey when Enter arrives as message 0x100 and returns true even with no handler
 * attached, so the base TextBox never processes that key; all other keys go to the base.
 */
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI
{
	public class TextBoxEnterKey : TextBox
	{
		public delegate void EnterKeyHandler(TextBoxEnterKey pTextBox);
		private EnterKeyHandler enterKeyHandler;

		public event EnterKeyHandler OnEnterKey
		{
			add
			{
				enterKeyHandler += value;
			}
			remove
			{
				enterKeyHandler -= value;
			}
		}

		protected override bool ProcessCmdKey(ref Message pMessage, Keys pKeys)
		{
			if (pMessage.Msg == 0x100)
			{
				if (pKeys == Keys.Enter)
				{
					if (enterKeyHandler != null)
					{
						enterKeyHandler(this);
					}
					return true;
				}
			}

			return base.ProcessCmdKey(ref pMessage, pKeys);
		}
	}
}
