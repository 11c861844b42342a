using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// A <code>IContextMenuBuilder</code> capable of building a <code>Revu.Controls.ContextMenus.StackingContextMenu</code> for multiple Studio project files.
    /// </summary>
    public interface IProjectFileTabContextMenuBuilder : IContextMenuBuilder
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
        /// Creates a ToolStripMenuItem for discarding changes and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem DiscardChanges(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for editing offline and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem EditOffline(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for opening a project copy and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem OpenProjectCopy(String path, EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for reverting changes and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem RevertChanges(EventHandler clickEventHandler);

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
        /// Creates a ToolStripMenuItem for undoing the check out edits and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem UndoCheckout(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem for updating the server copy and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem UpdateServerCopy(EventHandler clickEventHandler);
    }
}
