/*
 * Declares the item factories for a project tree context menu: check in and out, clipboard,
 * delete, rename, new folder, upload and download, offline editing, history, properties, check-out
 * review and session commands. Every method takes the click handler last and returns one
 * ToolStripItem. Separators and the final GetContextMenu array come from the base interfaces.
 */
using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions
{
	public interface IProjectItemContextMenuBuilder : IContextMenuBuilder
	{
		ToolStripItem CheckIn(EventHandler clickEventHandler);

		ToolStripItem CheckOut(EventHandler clickEventHandler);

		ToolStripItem Copy(EventHandler clickEventHandler);

		ToolStripItem Cut(EventHandler clickEventHandler);

		ToolStripItem Delete(EventHandler clickEventHandler);

		ToolStripItem DiscardChanges(EventHandler clickEventHandler);

		ToolStripItem DownloadCopy(EventHandler clickEventHandler);

		ToolStripItem EditOffline(EventHandler clickEventHandler);

		/// <summary>
		/// JoinSession and SendToExistingSession also take a session name and a public session ID
		/// before the handler.
		/// </summary>
		ToolStripItem JoinSession(string sessionName, string publicSessionID, EventHandler clickEventHandler);

		ToolStripItem NewFolder(EventHandler clickEventHandler);

		/// <summary>
		/// Open and OpenProjectCopy take a path ahead of the handler.
		/// </summary>
		ToolStripItem Open(string path, EventHandler clickEventHandler);

		ToolStripItem OpenProjectCopy(string path, EventHandler clickEventHandler);

		ToolStripItem Paste(EventHandler clickEventHandler);

		ToolStripItem Refresh(EventHandler clickEventHandler);

		ToolStripItem Rename(EventHandler clickEventHandler);

		ToolStripItem ReplaceFile(EventHandler clickEventHandler);

		ToolStripItem RevertChanges(EventHandler clickEventHandler);

		ToolStripItem RevokeCheckOut(EventHandler clickEventHandler);

		ToolStripItem SendToExistingSession(string sessionName, string publicSessionID, EventHandler clickEventHandler);

		ToolStripItem SendToNewSession(EventHandler clickEventHandler);

		ToolStripItem ShowCheckOutReview(EventHandler clickEventHandler);

		ToolStripItem ShowHistory(EventHandler clickEventHandler);

		ToolStripItem ShowProperties(EventHandler clickEventHandler);

		ToolStripItem ShowSessions(EventHandler clickEventHandler);

		ToolStripItem UndoCheckOut(EventHandler clickEventHandler);

		ToolStripItem UpdateServerCopy(EventHandler clickEventHander);

		ToolStripItem UploadFiles(EventHandler clickEventHandler);

		ToolStripItem UploadFolder(EventHandler clickEventHandler);
	}
}
