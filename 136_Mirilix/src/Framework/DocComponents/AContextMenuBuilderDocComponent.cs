/*
 * Abstract document component, built on AObjectComponent over a Document, that declares what a
 * subclass must supply: menus for document tab badges and for recent or pinned items, a badge
 * icon, and hooks that refresh DMS feature availability. Each menu builder returns a list of
 * ToolStripItem; this class only passes the target to the base constructor.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Framework.View;
using Mirilix.Windows.PDF.DocComponents;

namespace Mirilix.Framework.DocComponents
{
    /// <summary>
    /// Provides access to context menus for the next generation UI and badges
    /// </summary>
    public abstract class AContextMenuBuilderDocComponent : AObjectComponent<Document>, IContextMenuBuilderDocComponent
    {
        public AContextMenuBuilderDocComponent(Document pTarget) : base(pTarget) { }

        public abstract List<ToolStripItem> BuildDocumentTabBadgeMenu(DocumentContext pDocContext, UserControl pDocTab);
        public abstract List<ToolStripItem> BuildRecentItemBadgeMenu(object pItem);
        public abstract List<ToolStripItem> BuildRecentItemRightClickMenu(object pItem);
        public abstract List<ToolStripItem> BuildRecentPinnedItemRightClickMenu(object pItem);
        public abstract void UpdateDMSToolbarFeatureAvailability(bool pLoggedIn);
        public abstract void UpdateDMSDocumentTabFeatureAvailability();
        public abstract Image BadgeIcon { get; }
    }
}
