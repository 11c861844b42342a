using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Core.Utilities.UI
{
	/// <summary>
	/// Every window message goes to the ActivationHelper child first. Only messages it does not
	/// handle reach normal Form processing.
	/// </summary>
	public class FormActivationBase : Form
	{

		private readonly ActivationHelper _activationHelper;

		public FormActivationBase()
		{
			_activationHelper = new ActivationHelper(this, new ActivationHelper.RealParentWndProcDelegate(RealWndProc));
			this.Controls.Add(_activationHelper);
		}

		/// <summary>
		/// Messages arriving after disposal are dropped instead of reaching the base window
		/// procedure.
		/// </summary>
		protected virtual void RealWndProc(ref Message m)
		{
			if (this.IsDisposed)
				return;
			base.WndProc(ref m);
		}

		protected override void WndProc(ref Message m)
		{
			if (_activationHelper.HelperWndProc(ref m) == false)
			{
				this.RealWndProc(ref m);
			}
		}

		public const int BORDER_WIDTH = 3;

		/// <summary>
		/// Answers a hit test within BORDER_WIDTH pixels of the control's top edge on screen
		/// with -1 (HTTRANSPARENT). The y coordinate is
		/// the signed high word of LParam, so negative multi-monitor positions keep their sign.
		/// </summary>
		public static bool TopBorderWndProc(Control control, ref Message m)
		{
			const int WM_NCHITTEST = 0x084;

			if (m.Msg == WM_NCHITTEST)
			{
				short yPos = (short)((unchecked((int)m.LParam.ToInt64()) >> 0x10) & 0xffff);
				Rectangle screenRect = control.Parent == null ? control.Bounds : control.Parent.RectangleToScreen(control.Bounds);

				if (yPos < screenRect.Y + BORDER_WIDTH)
				{
					m.Result = new System.IntPtr(-1);
					return true;
				}
			}

			return false;
		}
	}
}
