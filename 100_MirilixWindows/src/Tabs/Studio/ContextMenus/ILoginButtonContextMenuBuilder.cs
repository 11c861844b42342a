using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// A <code>IContextMenuBuilder</code> capable of building a <code>Revu.Controls.ContextMenus.StackingContextMenu</code> for Studio login.
    /// </summary>
    public interface ILoginButtonContextMenuBuilder : IContextMenuBuilder
    {
        /// <summary>
        /// Creates a ToolStripMenuItem with the appropriate action for working offline and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem WorkOffline(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem with the appropriate action for working online and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem WorkOnline(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem with the appropriate action for switching users and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem SwitchUser(EventHandler clickEventHandler);

        /// <summary>
        /// Creates a ToolStripMenuItem with the appropriate action for signing out and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem SignOut(EventHandler clickEventHandler);
    }
}
