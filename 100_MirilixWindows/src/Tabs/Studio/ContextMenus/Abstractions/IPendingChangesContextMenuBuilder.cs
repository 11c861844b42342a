/*
 * Declares factories for the pending-changes context menu items: check in, check out, revert,
 * discard, undo checkout, open, open project copy, save as and properties. Each factory takes a
 * click handler and returns one ToolStripItem, and Open and OpenProjectCopy also take a path.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IPendingChangesContextMenuBuilder : IContextMenuBuilder
	{
		ToolStripItem CheckOut(EventHandler clickEventHandler);

		ToolStripItem CheckIn(EventHandler clickEventHandler);

		ToolStripItem RevertChanges(EventHandler clickEventHandler);

		ToolStripItem DiscardChanges(EventHandler clickEventHandler);

		ToolStripItem Open(string path, EventHandler clickEventHandler);

		ToolStripItem OpenProjectCopy(string path, EventHandler clickEventHandler);

		ToolStripItem SaveAs(EventHandler clickEventHandler);

		ToolStripItem ShowProperties(EventHandler clickEventHandler);

		ToolStripItem UndoCheckout(EventHandler clickEventHandler);
	}
}
