using System.Collections.Generic;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Dependencies.DocComponents;
using Mirilix.Framework.DocComponents;

namespace Mirilix.Windows.DocComponents
{
    /// <summary>
    /// The context-menu builder of a document, handed out both as its document source's builder
    /// (Document.ContextMenuBuilder) and as its document component: the badge and right-click
    /// menus of its workspace tab header and recent-file entries, its badge icon, and which
    /// document-management features the toolbar and the open document offer. The framework's
    /// component base names the tab header's menu and the document's update after the older
    /// document tab; both run the workspace versions.
    /// </summary>
    public abstract class AContextMenuBuilder : AContextMenuBuilderDocComponent, IDocumentContextMenuBuilder
    {
        protected AContextMenuBuilder(Document pTarget) : base(pTarget)
        {
        }

        public abstract List<ToolStripItem> BuildWorkspaceTabHeaderBadgeMenu(DocumentContext pDocContext, UserControl pTabHeader);

        public abstract void UpdateDMSDocumentFeatureAvailability();

        public sealed override List<ToolStripItem> BuildDocumentTabBadgeMenu(DocumentContext pDocContext, UserControl pDocTab)
        {
            return BuildWorkspaceTabHeaderBadgeMenu(pDocContext, pDocTab);
        }

        public sealed override void UpdateDMSDocumentTabFeatureAvailability()
        {
            UpdateDMSDocumentFeatureAvailability();
        }
    }
}
