using System.Windows.Forms;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// A list view that reports its scrolling, so that a control placed over one of its cells can be hidden.
	/// </summary>
	public class ScrollAwareListView : ListView
	{
		private const int WM_HSCROLL = 0x0114;
		private const int WM_VSCROLL = 0x0115;

		public event ScrollEventHandler Scroll;

		protected virtual void OnScroll(ScrollEventArgs e)
		{
			Scroll?.Invoke(this, e);
		}

		protected override void WndProc(ref Message m)
		{
			base.WndProc(ref m);
			// Raised after the list has moved; only the kind of scroll is passed on.
			if (m.Msg == WM_HSCROLL || m.Msg == WM_VSCROLL)
			{
				OnScroll(new ScrollEventArgs((ScrollEventType)(m.WParam.ToInt32() & 0xFFFF), 0));
			}
		}
	}
}
