using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// A <code>IContextMenuBuilder</code> capable of building a <code>Revu.Controls.ContextMenus.StackingContextMenu</code> for Studio project file revisions.
    /// </summary>
    public interface IProjectItemRevisionContextMenuBuilder : IContextMenuBuilder
    {
        /// <summary>
        /// Creates a ToolStripMenuItem to display the document's history and adds it to the ContextMenu under construction.
        /// </summary>
        /// <param name="clickEventHandler"><code>System.EventHandler</code> for the constructed ToolStripMenuItem.</param>
        /// <returns>The constructed ToolStripMenuItem.</returns>
        ToolStripItem ShowHistory(EventHandler clickEventHandler);
    }
}
