/*
 * Declares the abstract contract for a component that supplies ToolStripItem lists for a document
 * tab badge and for recent and pinned recent items, updates DMS feature availability on the
 * toolbar and document tab, and exposes a badge icon. The target Document goes to the base class,
 * and subclasses build the items.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using DradeZa.DocumentManagementSystems;
using Mirilix.Framework.View;

namespace DradeZa.DocComponents
{
    public abstract class AContextMenuBuilderDocComponent : ADocComponent
    {
        public abstract List<ToolStripItem> BuildDocumentTabBadgeMenu(DocumentContext pDocContext, UserControl pDocTab);
        public abstract List<ToolStripItem> BuildRecentItemBadgeMenu(object pItem);
        public abstract List<ToolStripItem> BuildRecentItemRightClickMenu(object pItem);
        public abstract List<ToolStripItem> BuildRecentPinnedItemRightClickMenu(object pItem);
        /// <summary>
        /// pLoggedIn carries the login state, while the tab variant takes no argument and must work
        /// out availability from its own state.
        /// </summary>
        public abstract void UpdateDMSToolbarFeatureAvailability(bool pLoggedIn);
        public abstract void UpdateDMSDocumentTabFeatureAvailability();

        public abstract Image BadgeIcon
        {
            get;
        }

        public AContextMenuBuilderDocComponent(Document pTarget) : base(pTarget)            
        {            
        }
    }
}
