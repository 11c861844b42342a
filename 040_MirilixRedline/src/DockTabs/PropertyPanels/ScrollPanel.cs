using System.Windows.Forms;

namespace Mirilix.Redline.DockTabs.PropertyPanels
{
	public class ScrollPanel : Panel
	{
		public ScrollPanel()
		{
		}

		/// <summary>
		/// Wheel input is handled only when its client location lies inside the panel.
		/// </summary>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (ClientRectangle.Contains(e.Location))
			{
				base.OnMouseWheel(e);
			}
		}

		/// <summary>
		/// Lets other controls pass wheel events to this panel.
		/// </summary>
		internal void PerformMouseWheel(MouseEventArgs e)
		{
			OnMouseWheel(e);
		}
	}
}
