/*
 * Creates the one entry of the project-item revision context menu: the revision history item,
 * added to the current group of the inherited builder.
 */
using Mirilix.Core.Localization;
using Mirilix.Windows.UI.WinForms.Controls;
using System;
using System.Windows.Forms;
using Mirilix.Windows.Tabs.Studio.ContextMenus.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    public class ProjectItemRevisionContextMenuBuilder : AbstractContextMenuBuilder, IProjectItemRevisionContextMenuBuilder
    {
        public ToolStripItem ShowHistory(EventHandler clickEventHandler)
        {
            return AddToCurrentGroup(new NorraReltripMenuItem(CoreLoc.Translated.StrRevisionHistory,
                "RevisionHistory", clickEventHandler));
        }
    }
}
