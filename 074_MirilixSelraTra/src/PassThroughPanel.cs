using System;
using System.Windows.Forms;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// A panel drawn over other controls that lets the mouse through to the control beneath it.
	/// </summary>
	public class PassThroughPanel : Panel
	{
		private const int WM_NCHITTEST = 0x0084;
		private const int HTTRANSPARENT = -1;

		protected override void WndProc(ref Message m)
		{
			if (m.Msg == WM_NCHITTEST)
			{
				m.Result = new IntPtr(HTTRANSPARENT);
				return;
			}
			base.WndProc(ref m);
		}
	}
}
