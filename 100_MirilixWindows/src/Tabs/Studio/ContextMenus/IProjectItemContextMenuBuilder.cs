using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// A <code>IContextMenuBuilder</code> capable of building a <code>Revu.Controls.ContextMenus.StackingContextMenu</code> for multiple Studio project items.
    /// </summary>
    public interface IProjectItemContextMenuBuilder : IContextMenuBuilder
    {
        /// <summary>
        /// Creates a ToolStripMenuItem for checking in and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem CheckIn(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for checking out and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem CheckOut(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for copying documents or folders and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Copy(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for cutting documents or folders and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Cut(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for deleting documents or folders and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Delete(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for discarding changes and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem DiscardChanges(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for downloading a document or folder contents and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem DownloadCopy(EventHandler clickEventHandler);
        /// <summary>
        /// Creates a ToolStripMenuItem for editing offline and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem EditOffline(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for joining a session and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="sessionName">The name of the session to join.</param>
        /// <param name="publicSessionID">The PublicSessionID of the session to join.</param>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem JoinSession(String sessionName, String publicSessionID, EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for creating a new folder and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem NewFolder(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for opening a document and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Open(String path, EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for opening a document's project copy and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem OpenProjectCopy(String path, EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for pasting clipboard contents and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Paste(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for refreshing a folder and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Refresh(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for renaming a document or folder and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem Rename(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for replacing a document and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ReplaceFile(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for reverting changes and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem RevertChanges(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem to revoke the checkout of a document and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem RevokeCheckOut(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for sending the files to an existing session and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="sessionName">The name of the session to add the files to.</param>
        /// <param name="publicSessionID">The PublicSessionID of the session to add the files to.</param>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem SendToExistingSession(String sessionName, String publicSessionID, EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for sending the files to an new session and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem SendToNewSession(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for sharing links and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ShareLink(EventHandler clickEventHandler);
        /// <summary>
        /// Creates a ToolStripMenuItem to show checkout review of a folder and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ShowCheckOutReview(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem to display the document's history and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ShowHistory(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for displaying properties and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ShowProperties(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem to show the sessions associated with the document and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ShowSessions(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for undoing the check out edits and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem UndoCheckOut(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for updating the server copy and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHander"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem UpdateServerCopy(EventHandler clickEventHander);

        /// <summary>
        /// Creates a ToolStripMenuItem for uploading files to the folder and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem UploadFiles(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for uploading a folder to studio and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem UploadFolder(EventHandler clickEventHandler);
    }
}
