/*
 * Declares a revision context menu with one history item factory plus the inherited separator
 * support.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IProjectItemRevisionContextMenuBuilder : IContextMenuBuilder
	{
		ToolStripItem ShowHistory(EventHandler clickEventHandler);
	}
}
