/*
 * Gives a Studio project file revision document a fixed set of menus and feature states. Badge
 * menus for the tab header and for recent items both come from
 * ProjectItemRevisionContextMenuFactory, built from the document's own project file. Right-click
 * menus for recent items, pinned or not, are always empty. Both feature-update methods hide every
 * document DMS feature except revision history, which is always shown whatever the login state.
 * The badge icon is always the revision-history image.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Windows.DMS;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.User;
using Mirilix.Windows.Tabs.Studio;
using static Mirilix.Windows.UI.Themes.BBTheme;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab;

namespace Mirilix.Windows.DocComponents
{
    using Redline = Mirilix.Framework.Redline;
    using BBTheme = Mirilix.Windows.UI.Themes.BBTheme;
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;

    public class StudioProjectFileRevisionContextMenuBuilder : AContextMenuBuilder
    {
        public StudioProjectFileRevisionContextMenuBuilder(Document pTarget) : base(pTarget)
        {
        }

        /// <summary>
        /// A new factory is made on each call, and it is given only the project file node, so the
        /// menu depends on nothing else about the document.
        /// </summary>
        private List<ToolStripItem> GetContextMenu(IProjectFileNode pProjectFile)
        {
            ProjectItemRevisionContextMenuFactory factory = new ProjectItemRevisionContextMenuFactory(pProjectFile);
            return factory.GetContextMenu().ToList();
        }

        public override List<ToolStripItem> BuildWorkspaceTabHeaderBadgeMenu(DocumentContext pDocContext, UserControl pTabHeader)
        {
            // The hard cast throws InvalidCastException when DMSDocument is not a
            // DMSStudioProjectDocument. No try/catch here turns that into an empty menu.
            IProjectFileNode projectFile = ((DMSStudioProjectDocument) TargetObject.DMSDocument).ProjectFile;
            return GetContextMenu(projectFile);
        }

        public override List<ToolStripItem> BuildRecentItemBadgeMenu(object pItem)
        {
            // pItem is ignored, so the menu always describes this builder's own document rather
            // than the clicked entry.
            IProjectFileNode projectFile = ((DMSStudioProjectDocument) TargetObject.DMSDocument).ProjectFile;
            return GetContextMenu(projectFile);
        }

        public override List<ToolStripItem> BuildRecentItemRightClickMenu(object pItem)
        {
            return new List<ToolStripItem>();
        }

        public override List<ToolStripItem> BuildRecentPinnedItemRightClickMenu(object pItem)
        {
            return new List<ToolStripItem>();
        }

        public override void UpdateDMSToolbarFeatureAvailability(bool pLoggedIn)
        {
            // pLoggedIn is not read. The result is identical to
            // UpdateDMSDocumentFeatureAvailability below.
            var FM = Redline.Core.FeatureManager;

            FM["Document.DMSOpenProjectCopy"].Visible = false;
            FM["Document.DMSRevertChanges"].Visible = false;
            FM["Document.DMSEditOffline"].Visible = false;
            FM["Document.DMSDiscardChanges"].Visible = false;
            FM["Document.DMSCheckIn"].Visible = false;
            FM["Document.DMSCheckOut"].Visible = false;
            FM["Document.DMSUndoCheckOut"].Visible = false;
            FM["Document.DMSFree"].Visible = false;     // Obsolete
            FM["Document.DMSUpdateServerCopy"].Visible = false;

            // Revision history is the only document DMS feature left visible for a revision.
            FM["Document.DMSRevisionHistory"].Visible = true;

            FM["Document.DMSVirsionHistory"].Visible = false;
        }

        public override void UpdateDMSDocumentFeatureAvailability()
        {
            var FM = Redline.Core.FeatureManager;

            FM["Document.DMSOpenProjectCopy"].Visible = false;
            FM["Document.DMSRevertChanges"].Visible = false;
            FM["Document.DMSEditOffline"].Visible = false;
            FM["Document.DMSDiscardChanges"].Visible = false;
            FM["Document.DMSCheckIn"].Visible = false;
            FM["Document.DMSCheckOut"].Visible = false;
            FM["Document.DMSUndoCheckOut"].Visible = false;
            FM["Document.DMSFree"].Visible = false;     // Obsolete
            FM["Document.DMSUpdateServerCopy"].Visible = false;

            FM["Document.DMSRevisionHistory"].Visible = true;

            FM["Document.DMSVirsionHistory"].Visible = false;
        }

        public override Image BadgeIcon
        {
            get
            {
                return BBTheme.Theme.Images.RevisionHistory;
            }
        }
    }
}
