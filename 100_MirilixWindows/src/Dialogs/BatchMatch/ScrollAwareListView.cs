/*
 * Adds a Scroll event to ListView, raised after the base control handles either of two window
 * messages.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Dialogs.BatchMatch
{
	public class ScrollAwareListView : ListView
	{
		public event ScrollEventHandler Scroll;

		protected virtual void OnScroll(ScrollEventArgs e)
		{
			ScrollEventHandler scrollEventHandler = Scroll;
			if (scrollEventHandler != null)
			{
				scrollEventHandler(this, e);
			}
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			if (m.Msg == 276 || m.Msg == 277)
			{
				// The low 16 bits of WParam give the scroll type; the new value is always passed
				// as 0.
				OnScroll(new ScrollEventArgs((ScrollEventType)(m.WParam.ToInt32() & 0xFFFF), 0));
			}
		}
	}
}
