using System;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// A class capable of building a <code>Revu.Controls.ContextMenus.StackingContextMenu</code> for Studio.
    /// </summary>
    public interface IContextMenuBuilder
    {
        /// <summary>
        /// Adds a separator to the ContextMenu under construction.
        /// </summary>
        void AddSeparator();

        /// <summary>
        /// Collects all of the created ToolStripMenuItems and returns them as an array.
        /// </summary>
        /// <returns>Array containing all of the ToolStripMenuItems for the ContextMenu under construction.</returns>
        ToolStripItem[] GetContextMenu();
    }
}
