/*
 * Declares two context-menu contracts. IContextMenuFactory returns a finished array of
 * ToolStripItem entries. IPendingChangesContextMenuBuilder combines that with IContextMenuBuilder
 * and adds one method per pending-changes action, each taking a click handler and returning one
 * item.
 */
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    public interface IContextMenuFactory
    {
        ToolStripItem[] GetContextMenu();
    }

    public interface IPendingChangesContextMenuBuilder : IContextMenuBuilder, IContextMenuFactory
    {
        ToolStripItem CheckOut(System.EventHandler clickEventHandler);
        ToolStripItem CheckIn(System.EventHandler clickEventHandler);
        ToolStripItem RevertChanges(System.EventHandler clickEventHandler);
        ToolStripItem DiscardChanges(System.EventHandler clickEventHandler);
        /// <summary>
        /// Open and OpenProjectCopy also take a path, while the other item builders take only the
        /// click handler.
        /// </summary>
        ToolStripItem Open(string path, System.EventHandler clickEventHandler);
        ToolStripItem OpenProjectCopy(string path, System.EventHandler clickEventHandler);
        ToolStripItem SaveAs(System.EventHandler clickEventHandler);
        ToolStripItem ShowProperties(System.EventHandler clickEventHandler);
        
        ToolStripItem UndoCheckout(System.EventHandler clickEventHandler);
    }
}
