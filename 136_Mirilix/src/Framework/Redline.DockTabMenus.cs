using System.Windows.Forms;

namespace Mirilix.Framework
{
    public partial class Redline
    {
        /// <summary>
        /// The menu of a tab on a docked side's tab strip; its Tag holds the tab it was opened on.
        /// The dock container, which moves and floats the tabs, fills it.
        /// </summary>
        public ContextMenuStrip mDockTabContextMenu;

        /// <summary>
        /// The menu of a tab on an unpinned side; it acts on the tab held in the Tag of
        /// <see cref="mDockTabContextMenu"/>.
        /// </summary>
        public ContextMenuStrip mDockTabContextMenu2;

        /// <summary>
        /// Docks the menu's tab on the right side.
        /// </summary>
        public ToolStripMenuItem mDockTabToolStripRight;

        /// <summary>
        /// Floats the menu's tab in a dock dialog of its own.
        /// </summary>
        public ToolStripMenuItem mDockTabToolStripDetach;
    }
}
