/*
 * Returns a finished context menu as an array of ToolStripItem objects.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IContextMenuFactory
	{
		ToolStripItem[] GetContextMenu();
	}
}
