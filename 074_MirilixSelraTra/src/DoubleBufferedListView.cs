using System.Windows.Forms;

namespace Mirilix.SelraTra
{
	/// <summary>
	/// An owner-drawn list view painted through a back buffer, so that its rows do not flicker when redrawn.
	/// </summary>
	public class DoubleBufferedListView : ListView
	{
		public DoubleBufferedListView()
		{
			SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			DoubleBuffered = true;
		}
	}
}
