/*
 * Gives document components their base classes. ADocComponent keeps the Document it is built with
 * in m_oTargetDoc for subclasses to use. AContextMenuBuilderDocComponent adds abstract members
 * that subclasses must supply: builders that return menu item lists for a document tab badge and
 * for recent and pinned items, two methods that update feature availability (one of them taking a
 * logged-in flag), and a badge icon.
 */
using System.Collections.Generic;
using System.Windows.Forms;

using Mirilix.Framework.Loader;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Annots;
using Mirilix.Framework.Host;

namespace Mirilix.Framework.DocComponents
{
    public class ADocComponent : IDocComponent
    {
        protected Document m_oTargetDoc;

        public ADocComponent(Document target)
        {
            m_oTargetDoc = target;
        }
    }

    public abstract class AContextMenuBuilderDocComponent : ADocComponent 
    {
        public AContextMenuBuilderDocComponent(Document pTarget) : base(pTarget)
        {
        }

        public abstract List<ToolStripItem> BuildDocumentTabBadgeMenu(DocumentContext pDocContext, UserControl pDocTab);
        public abstract List<ToolStripItem> BuildRecentItemBadgeMenu(object pItem);
        public abstract List<ToolStripItem> BuildRecentItemRightClickMenu(object pItem);
        public abstract List<ToolStripItem> BuildRecentPinnedItemRightClickMenu(object pItem);

        public abstract void UpdateDMSToolbarFeatureAvailability(bool pLoggedIn);
        public abstract void UpdateDMSDocumentTabFeatureAvailability();

        public abstract System.Drawing.Image BadgeIcon
        {
            get;
        }
    }
}
