/*
 * Declares factories for a project file tab's context menu items. Besides check in and check out,
 * they cover offline editing, history, properties and server copy updates. Each factory returns
 * one ToolStripItem for the given click handler.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IProjectFileTabContextMenuBuilder : IContextMenuBuilder
	{
		ToolStripItem CheckIn(EventHandler clickEventHandler);

		ToolStripItem CheckOut(EventHandler clickEventHandler);

		ToolStripItem DiscardChanges(EventHandler clickEventHandler);

		ToolStripItem EditOffline(EventHandler clickEventHandler);

		/// <summary>
		/// Only this factory also takes a path ahead of the handler.
		/// </summary>
		ToolStripItem OpenProjectCopy(string path, EventHandler clickEventHandler);

		ToolStripItem RevertChanges(EventHandler clickEventHandler);

		ToolStripItem ShowHistory(EventHandler clickEventHandler);

		ToolStripItem ShowProperties(EventHandler clickEventHandler);

		ToolStripItem UndoCheckout(EventHandler clickEventHandler);

		ToolStripItem UpdateServerCopy(EventHandler clickEventHandler);
	}
}
