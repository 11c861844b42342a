using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.Extensions
{
	public static class ControlExtensions
	{
		/// <summary>
		/// Whether the user can see the control now: it and its parents are shown, its window is not
		/// minimised, some of it lies inside each parent's client area, and that part is on a screen.
		/// </summary>
		public static bool IsControlVisibleToUser(this Control control)
		{
			if (control == null || !control.IsHandleCreated || !control.Visible)
				return false;

			Form form = control.FindForm();
			if (form != null && form.WindowState == FormWindowState.Minimized)
				return false;

			Rectangle bounds = control.RectangleToScreen(control.ClientRectangle);
			for (Control parent = control.Parent; parent != null && !bounds.IsEmpty; parent = parent.Parent)
			{
				bounds.Intersect(parent.RectangleToScreen(parent.ClientRectangle));
			}

			if (bounds.Width <= 0 || bounds.Height <= 0)
				return false;

			return Screen.AllScreens.Any(screen => screen.Bounds.IntersectsWith(bounds));
		}
	}
}
