/*
 * Builds the items of the pending-changes context menu. Each method makes one ToolStripMenuItem
 * from a localized label, an icon and the caller's click handler, hands it to the inherited
 * AddToCurrentGroup, and returns what that call returns. The builder keeps no fields, and
 * placement is left to AddToCurrentGroup.
 */
using System;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.Views.Services;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// The ToolStripMenuItem constructor used in every method attaches the given handler to the
    /// item's Click event, so callers need no separate subscription.
    /// </summary>
    public class PendingChangesContextMenuBuilder : AbstractContextMenuBuilder, IPendingChangesContextMenuBuilder
    {
        #region IContextMenuBuilder Members

        public ToolStripItem CheckIn(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrCheckIn, StudioIcons.CheckIn, clickEventHandler));
        }

        public ToolStripItem DiscardChanges(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrDiscardChanges, StudioIcons.DiscardChanges, clickEventHandler));
        }

        public ToolStripItem Open(string path, EventHandler clickEventHandler)
        {
            // Open and OpenProjectCopy use the path only to choose the icon through
            // StudioIcons.Find; the handler never receives it, so a handler that needs the path
            // must capture it.
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrOpen, StudioIcons.Find(path), clickEventHandler));
        }

        public ToolStripItem OpenProjectCopy(string path, EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrOpenProjectCopy, StudioIcons.Find(path), clickEventHandler));
        }

        public ToolStripItem SaveAs(EventHandler clickEventHandler)
        {
            // The label is the SaveAs resource with "..." appended, so "Save As" shows as "Save
            // As...".
            return AddToCurrentGroup(new ToolStripMenuItem(string.Format("{0}...", Resources.StrSaveAs), StudioIcons.SaveAs, clickEventHandler));
        }

        public ToolStripItem ShowProperties(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrProperties, StudioIcons.ProjectItemProperties, clickEventHandler));
        }

        public ToolStripItem UndoCheckout(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrUndoCheckout, StudioIcons.UndoCheckOut, clickEventHandler));
        }

        public ToolStripItem CheckOut(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrCheckout, StudioIcons.CheckOut, clickEventHandler));
        }

        public ToolStripItem RevertChanges(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new ToolStripMenuItem(Resources.StrRevertChanges, StudioIcons.RevertChanges, clickEventHandler));
        }
        #endregion
   }
}
