/*
 * A MenuStrip used as the frame's menu bar. FormActivationBase.TopBorderWndProc sees each message
 * first, and MenuStrip's own handling runs only for messages it does not report handled.
 */
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Bar;

namespace Mirilix.Framework.Support.Frame
{
	public class MenuStripFrame : MenuStrip, IMenuBar
	{
		public event System.Action OnReleaseFocus;

		public MenuStripFrame()
		{
		}

		protected override void WndProc(ref Message m)
		{
			bool handled = Mirilix.Utilities.GUI.FormActivationBase.TopBorderWndProc(this, ref m);
			if (!handled)
			{
				base.WndProc(ref m);
			}
		}
		
		public bool ExtendMenuControl
		{
			get { return false; }
		}

		public Control MenuControl
		{
			get { return this; }
		}

		public bool ManualkeyboardAccelerators
		{
			get { return false; }
		}

		public bool MenuKeyDown(Keys pKeys, out bool pRevertToOS)
		{
			// Declines every key and leaves handling to the OS.
			pRevertToOS = true;
			return false;
		}

		public bool MenuKeyUp(Keys pKeys)
		{
			return false;
		}

		public bool SolidMenuColor
		{
			get { return true; }
		}
	}
}
