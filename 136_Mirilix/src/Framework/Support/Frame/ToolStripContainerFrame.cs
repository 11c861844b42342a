/*
 * Exposes the protected OnMouseDown so that callers can raise MouseDown on the container.
 */
using System.Windows.Forms;

namespace Mirilix.Framework.Support.Frame
{
	public class ToolStripContainerFrame : ToolStripContainer
	{
		public void FireMouseDown(MouseEventArgs e)
		{
			OnMouseDown(e);
		}
	}
}
