/*
 * List view that paints double-buffered, enables notify messages and passes every one to the base
 * handler except WM_ERASEBKGND.
 */
using System.Windows.Forms;


namespace Mirilix.Core.Utilities.UI
{
	public class ListViewNF : ListView
	{
		public ListViewNF()
		{
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle( ControlStyles.EnableNotifyMessage, true );
		}

		protected override void OnNotifyMessage(Message m)
		{
			//Filter out the WM_ERASEBKGND message
			if(m.Msg != 0x14)
			{
				base.OnNotifyMessage(m);
			}
		}
	}
}
