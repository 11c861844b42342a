using System;
using System.Windows.Forms;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// A combo box that keeps the arrow cursor over its text: its text is never typed, only chosen from the list.
	/// </summary>
	public class CursorLockedComboBox : ComboBox
	{
		private const int WM_SETCURSOR = 0x0020;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_SETCURSOR)
			{
				Cursor.Current = Cursors.Arrow;
				m.Result = new IntPtr(1);
				return;
			}
			base.WndProc(ref m);
		}
	}
}
