// ButtonTabs.cs hooks ButtonBar_KeyDown/KeyUp/KeyPress onto its bar, clears m_contextX, and
// implements IMenuBar, whose MenuKeyDown/MenuKeyUp are missing. The key handlers pass the bar's
// keys on to the OnKeyDownExtra/OnKeyUpExtra/OnKeyPressExtra subscribers; the menu keys use the
// class's own mnemonic helpers: Alt alone arms the keyboard mode on release, Alt+letter (or a
// letter while armed) picks the tab whose title has that mnemonic, then a button of the active tab;
// Escape leaves the mode.
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.Bar
{
	public partial class ButtonTabs
	{
		private int m_contextX;

		private void ButtonBar_KeyDown(object sender, KeyEventArgs e)
		{
			m_OnKeyDownExtra?.Invoke(sender, e);
		}

		private void ButtonBar_KeyUp(object sender, KeyEventArgs e)
		{
			m_OnKeyUpExtra?.Invoke(sender, e);
		}

		private void ButtonBar_KeyPress(object sender, KeyPressEventArgs e)
		{
			m_OnKeyPressExtra?.Invoke(sender, e);
		}

		public bool MenuKeyDown(Keys pKeys, out bool pRevertToOS)
		{
			pRevertToOS = false;
			Keys key = pKeys & Keys.KeyCode;
			if (key == Keys.Menu)
			{
				m_bKeyboardActivated = true;
				return true;
			}
			m_bKeyboardActivated = false;
			if (!m_bKeyboardActive && (pKeys & Keys.Alt) != Keys.Alt)
			{
				pRevertToOS = true;
				return false;
			}
			if (key == Keys.Escape)
			{
				m_bKeyboardActive = false;
				Invalidate();
				m_ReleaseFocus?.Invoke();
				return true;
			}
			ButtonBar bar = _GetButtonBar();
			ButtonGroup group = _ValidateMemonics(pKeys);
			if (group != null)
			{
				bar.Active = group;
				m_bKeyboardActive = true;
				Invalidate();
				return true;
			}
			AButtonItem item = _ValidateMemonics(bar.Active, pKeys);
			if (item != null)
			{
				m_bKeyboardActive = false;
				Invalidate();
				item.Execute(AButtonItem.ExecuteModeEnum.Keyboard);
				return true;
			}
			pRevertToOS = !m_bKeyboardActive;
			return m_bKeyboardActive;
		}

		public bool MenuKeyUp(Keys pKeys)
		{
			if ((pKeys & Keys.KeyCode) == Keys.Menu && m_bKeyboardActivated)
			{
				m_bKeyboardActivated = false;
				m_bKeyboardActive = !m_bKeyboardActive;
				Invalidate();
				return true;
			}
			return false;
		}

		/// <summary>
		/// Leaves the keyboard mode (armed by Alt, showing the mnemonics) without picking anything, as a click
		/// elsewhere in the program does; the strip keeps its focus.
		/// </summary>
		public void CancelKeyboardAccelerators()
		{
			if (m_bKeyboardActive || m_bKeyboardActivated)
			{
				m_bKeyboardActive = m_bKeyboardActivated = false;
				Invalidate();
			}
		}
	}
}
