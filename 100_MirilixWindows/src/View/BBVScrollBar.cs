/*
 * Vertical scroll bar that swallows scroll and set-position messages while
 * DocumentCanvas.UsePointerApi is set and the bar lacks mouse capture.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.View;

internal class BBVScrollBar : VScrollBar
{
	private const int WM_REFLECT = 8192;

	private const int WM_VSCROLL = 277;

	private const int SBM_SETPOS = 224;

	protected override void WndProc(ref Message msg)
	{
		// 8469 is WM_REFLECT plus WM_VSCROLL (8192 + 277).
		if (!Capture && (msg.Msg == 8469 || msg.Msg == 277 || msg.Msg == 224) && DocumentCanvas.UsePointerApi)
		{
			return;
		}
		base.WndProc(ref msg);
	}
}
