/*
 * Builds the badge and right-click menus, the toolbar and document feature states, and the badge
 * icon for a document whose DMS document is a Studio project file. Each menu method creates a
 * ProjectItemContextMenuPolicy and wraps it in a ProjectItemCopyContextMenuPolicy when
 * TargetObject.DMSDocument is a DMSStudioProjectDocument. It hands that policy to a menu factory
 * and returns the factory's items as a list. The two Update methods write Enabled, Visible and
 * feature state into the shared feature manager by string key, from login state, project-copy
 * status and the policy's answers. BadgeIcon picks the badge image from the document state and the
 * project file's rogue-edit and checkout flags.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.Tabs.Studio.ContextMenus;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.User;
using static Mirilix.Windows.UI.Themes.BBTheme;
using Mirilix.Windows.View;
using Mirilix.Windows.View.DocumentTab;

namespace Mirilix.Windows.DocComponents
{
    using Redline = Mirilix.Framework.Redline;
    using BBTheme = Mirilix.Windows.UI.Themes.BBTheme;
    using DMSStudioProjectDocument = Mirilix.Windows.Tabs.Studio.Projects.DMS.DMSStudioProjectDocument;
    using ProjectItemContextMenuPolicy = Mirilix.Windows.Tabs.Studio.Policies.ProjectItemContextMenuPolicy;
    using ProjectItemCopyContextMenuPolicy = Mirilix.Windows.Tabs.Studio.Policies.ProjectItemCopyContextMenuPolicy;

    /// <summary>
    /// Every override reads TargetObject.DMSDocument at call time, so each menu or feature update
    /// follows the document's current DMS state rather than its state when the builder was created.
    /// </summary>
    public class StudioProjectFileContextMenuBuilder : AContextMenuBuilder
    {
        public StudioProjectFileContextMenuBuilder(Document pTarget) : base(pTarget)
        {
        }

        public override List<ToolStripItem> BuildWorkspaceTabHeaderBadgeMenu(DocumentContext pDocContext, UserControl pTabHeader)
        {
            try
            {
                // The plain policy is always the base. A project document adds the copy-aware
                // wrapper around it, and any other document type keeps the plain policy.
                IProjectItemContextMenuPolicy contextMenuPolicy = new ProjectItemContextMenuPolicy();

                if (TargetObject.DMSDocument is DMSStudioProjectDocument projectDoc)
                {
                    contextMenuPolicy = new ProjectItemCopyContextMenuPolicy(contextMenuPolicy, projectDoc);
                }

                // The header is cast with `as`, so a header that is not an
                // AWorkspaceTabHeaderControl reaches the factory as null.
                ProjectFileTabContextMenuFactory factory = new ProjectFileTabContextMenuFactory(contextMenuPolicy, pDocContext, pTabHeader as AWorkspaceTabHeaderControl);
                return factory.GetContextMenu().ToList();
            }
            catch
            {
                // Any exception thrown while building the policy, the factory or the items yields
                // an empty list, so the caller shows no menu instead of failing.
                return new List<ToolStripItem>();
            }
        }

        public override List<ToolStripItem> BuildRecentItemBadgeMenu(object pItem)
        {
            // An item that is not an IBaseItem becomes null here and is passed to the factory as
            // null.
            IBaseItem item = pItem as IBaseItem;

            try
            {
                IProjectItemContextMenuPolicy contextMenuPolicy = new ProjectItemContextMenuPolicy();

                if (TargetObject.DMSDocument is DMSStudioProjectDocument projectDoc)
                {
                    contextMenuPolicy = new ProjectItemCopyContextMenuPolicy(contextMenuPolicy, projectDoc);
                }

                RecentItemContextMenuFactory menuFactory = new RecentItemContextMenuFactory(contextMenuPolicy, item, TargetObject);
                ToolStripItem[] menuStrip = menuFactory.GetContextMenu();

                // The factory's menu is used as-is whenever it has at least one entry. Only an
                // empty result falls through to the Properties-only menu below.
                if (menuStrip.Any())
                {
                    return menuStrip.ToList();
                }
                else
                {
                    // The handler reads TargetObject.DMSDocument when the item is clicked, not
                    // when the menu is built. It opens that document's properties, so the badge
                    // never comes up empty after a successful build.
                    menuFactory.Builder.ShowProperties(new EventHandler((s, e) =>
                    {
                        TargetObject.DMSDocument.ShowProperties();
                    }));

                    return menuFactory.Builder.GetContextMenu().ToList();
                }
            }
            catch
            {
                return new List<ToolStripItem>();
            }
        }

        public override List<ToolStripItem> BuildRecentItemRightClickMenu(object pItem)
        {
            IBaseItem item = pItem as IBaseItem;

            try
            {
                IProjectItemContextMenuPolicy contextMenuPolicy = new ProjectItemContextMenuPolicy();

                if (TargetObject.DMSDocument is DMSStudioProjectDocument projectDoc)
                {
                    contextMenuPolicy = new ProjectItemCopyContextMenuPolicy(contextMenuPolicy, projectDoc);
                }

                // This right-click menu is built exactly like the pinned one below. Any difference
                // between pinned and unpinned entries has to come from the factory or the item
                // itself.
                RecentItemContextMenuFactory menuFactory = new RecentItemContextMenuFactory(contextMenuPolicy, item, TargetObject);
                return menuFactory.GetContextMenu().ToList();
            }
            catch
            {
                return new List<ToolStripItem>();
            }
        }

        public override List<ToolStripItem> BuildRecentPinnedItemRightClickMenu(object pItem)
        {
            IBaseItem item = pItem as IBaseItem;

            try
            {
                IProjectItemContextMenuPolicy contextMenuPolicy = new ProjectItemContextMenuPolicy();

                if (TargetObject.DMSDocument is DMSStudioProjectDocument projectDoc)
                {
                    contextMenuPolicy = new ProjectItemCopyContextMenuPolicy(contextMenuPolicy, projectDoc);
                }

                RecentItemContextMenuFactory menuFactory = new RecentItemContextMenuFactory(contextMenuPolicy, item, TargetObject);
                return menuFactory.GetContextMenu().ToList();
            }
            catch
            {
                return new List<ToolStripItem>();
            }
        }

        public override void UpdateDMSToolbarFeatureAvailability(bool pLoggedIn)
        {
            // Feature entries are looked up by string key on the application-wide feature manager.
            // Anything set here persists until another builder or update overwrites it.
            var FM = Redline.Core.FeatureManager;
            var projectDoc = TargetObject.DMSDocument as DMSStudioProjectDocument;

            // Project Copy
            if (projectDoc?.IsProjectCopy == true)
            {
                // For a project copy, Save As is always on and Check In is switched to its
                // "DMS.Checkin.Out" state and disabled. The early return skips all the
                // original-copy rules below.
                FM["DMS.SaveAs"].Enabled = true;

                FM["DMS.CheckIn"].SetFeatureState("DMS.Checkin.Out");
                FM["DMS.CheckIn"].Enabled = false;

                return;
            }

            // Original Copy
            FM["DMS.SaveAs"].Enabled = TargetObject.DocSecurityFlags.CanSaveAsRemote;

            // The view model is reached only through a project document. When it has a loaded
            // Project, Save As also needs the Project_CopyWork studio feature; otherwise the
            // security flag set just above decides alone. Example: CanSaveAsRemote true but the
            // feature unsupported leaves Save As disabled.
            IStudioProjectViewModel projectViewModel = projectDoc?.ProjectFile?.ViewModel;
            if (projectViewModel?.Project != null)
            {
                FM["DMS.SaveAs"].Enabled = StudioManager.Instance.IsFeatureSupported(Studio.Client.Feature.Project_CopyWork) && TargetObject.DocSecurityFlags.CanSaveAsRemote;
            }

            // Check In starts enabled only when the user is logged in and a DMS document exists.
            // The branch below may narrow this further.
            bool enableCheckinConditions = pLoggedIn && TargetObject?.DMSDocument != null;
            FM["DMS.CheckIn"].Enabled = enableCheckinConditions;

            if (enableCheckinConditions)
            {
                // If check-in is allowed, the feature goes back to its default state. Otherwise it
                // takes the "DMS.Checkin.Out" state, and when a view model exists, Enabled follows
                // whether CheckoutFileCommand can execute for this project file.
                if (TargetObject.DMSDocument.CanCheckIn(false))
                {
                    FM["DMS.CheckIn"].ResetFeatureState();
                }
                else
                {
                    FM["DMS.CheckIn"].SetFeatureState("DMS.Checkin.Out");

                    if (projectViewModel != null)
                    {
                        FM["DMS.CheckIn"].Enabled = projectViewModel.CheckoutFileCommand.CanExecute(projectDoc.ProjectFile);
                    }
                }
            }
            else
            {
                // Logged out or without a DMS document, the state is reset while Enabled stays
                // false from the assignment above.
                FM["DMS.CheckIn"].ResetFeatureState();
            }
        }

        public override void UpdateDMSDocumentFeatureAvailability()
        {
            var FM = Redline.Core.FeatureManager;

            // On Document Tab
            if (TargetObject.DMSDocument is DMSStudioProjectDocument projectDoc)
            {
                // Unlike the menu builders, this always applies the copy-aware wrapper, because
                // the type test above has already proved the document is a project document.
                IProjectItemContextMenuPolicy contextMenuPolicy = new ProjectItemContextMenuPolicy();
                contextMenuPolicy = new ProjectItemCopyContextMenuPolicy(contextMenuPolicy, projectDoc);

                if (StudioManager.Instance.StudioViewModel.IsLoggedIn)
                {
                    // Each Visible comes from the policy, asked about a one-item list holding this
                    // project file. Open Project Copy is shown per the policy but is enabled only
                    // when the open-ready specification is met for that file.
                    FM["Document.DMSOpenProjectCopy"].Visible = contextMenuPolicy.OpenProjectCopy(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    Mirilix.Windows.Tabs.Studio.Specifications.ProjectCopyFileOpenReadySpecification projectCopyFilesAreDownloadedSpecification = new Mirilix.Windows.Tabs.Studio.Specifications.ProjectCopyFileOpenReadySpecification();
                    FM["Document.DMSOpenProjectCopy"].Enabled = projectCopyFilesAreDownloadedSpecification.IsSpecifiedBy(projectDoc.ProjectFile);

                    FM["Document.DMSRevertChanges"].Visible = contextMenuPolicy.RevertChanges(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    FM["Document.DMSEditOffline"].Visible = contextMenuPolicy.EditOffline(projectDoc.ProjectFile);
                    FM["Document.DMSDiscardChanges"].Visible = contextMenuPolicy.DiscardChanges(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    FM["Document.DMSCheckIn"].Visible = contextMenuPolicy.CheckIn(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    FM["Document.DMSCheckOut"].Visible = contextMenuPolicy.CheckOut(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    FM["Document.DMSUndoCheckOut"].Visible = contextMenuPolicy.UndoCheckOut(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    FM["Document.DMSFree"].Visible = false; // Obsolete
                    FM["Document.DMSUpdateServerCopy"].Visible = contextMenuPolicy.UpdateServerCopy(new List<Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents.IProjectFileNode> { projectDoc.ProjectFile });
                    // Revision history needs both the DMS document's version-history switch and
                    // the policy's ShowHistory answer.
                    FM["Document.DMSRevisionHistory"].Visible = TargetObject.DMSDocument.EnableVersionHistory && contextMenuPolicy.ShowHistory(projectDoc.ProjectFile);
                    FM["Document.DMSVirsionHistory"].Visible = false;

                    // Returning here keeps the hide-everything block below from overwriting the
                    // values just set.
                    return;
                }
            }

            // Reached when the document is not a project document or the user is not logged in.
            // Every document DMS feature is hidden.
            FM["Document.DMSOpenProjectCopy"].Visible = false;

            FM["Document.DMSRevertChanges"].Visible = false;
            FM["Document.DMSEditOffline"].Visible = false;
            FM["Document.DMSDiscardChanges"].Visible = false;
            FM["Document.DMSCheckIn"].Visible = false;
            FM["Document.DMSCheckOut"].Visible = false;
            FM["Document.DMSUndoCheckOut"].Visible = false;
            FM["Document.DMSFree"].Visible = false; // Obsolete
            FM["Document.DMSUpdateServerCopy"].Visible = false;
            FM["Document.DMSRevisionHistory"].Visible = false;
            FM["Document.DMSVirsionHistory"].Visible = false;
        }

        public override Image BadgeIcon
        {
            get
            {
                DMSStudioProjectDocument DMSDoc = TargetObject.DMSDocument as DMSStudioProjectDocument;
                // Original and project copies share one rule: a rogue edit shows the rogue image,
                // otherwise a checked-out file shows the user-checkout image, else a lock.
                switch (DMSDoc.DocumentState)
                {
                    case DMSStudioProjectDocument.DocType.OriginalCopy:
                    case DMSStudioProjectDocument.DocType.ProjectCopy:
                        if (DMSDoc.ProjectFile.IsRogueEdit)
                        {
                            return BBTheme.Theme.Images.StudioRogue;
                        }
                        else
                        {
                            if (DMSDoc.ProjectFile.IsCheckedOut())
                            {
                                return BBTheme.Theme.Images.StudioUserCheckedOut;
                            }
                            else
                            {
                                return BBTheme.Theme.Images.Lock;
                            }
                        }
                    case DMSStudioProjectDocument.DocType.RogueEdit:
                        return BBTheme.Theme.Images.StudioRogue;
                    case DMSStudioProjectDocument.DocType.WorkingCopy:
                        return BBTheme.Theme.Images.DMSCheckOut;
                    case DMSStudioProjectDocument.DocType.ConflictedEdit:
                        return BBTheme.Theme.Images.PDFAWarning;
                    default:
                        // Any state not listed, such as RevisionCopy, throws instead of returning
                        // an image.
                        throw new NotImplementedException();
                }
            }
        }
    }
}
