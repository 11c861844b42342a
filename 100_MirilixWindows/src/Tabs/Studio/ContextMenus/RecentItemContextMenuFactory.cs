/*
 * Builds the context menu for an entry in the recent items list that is backed by a Studio project
 * document. GetContextMenu picks one of two layouts, depending on whether the DMS document reports
 * that it can be checked in. Both layouts begin with the open-project-copy entry and a separator
 * and end with revert and discard. Between them comes either check in, update server copy and undo
 * checkout, or check out and edit offline. The policy must approve each entry for the single
 * project file before it is added. The check-in group takes its click handlers from BaseItem
 * factories keyed by the item's full path, and the other entries run commands on the file's view
 * model.
 */
using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Windows.Tabs.FileManager;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.UI.WinForms.Dialogs;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows.Tabs.Studio.Specifications;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    public class RecentItemContextMenuFactory
    {
        private readonly IProjectItemContextMenuPolicy m_oPolicy;
        private readonly IBaseItem m_oBaseItem;
        private readonly Document m_oDocument;
        private IProjectItemContextMenuBuilder m_oBuilder;

        public RecentItemContextMenuFactory(IProjectItemContextMenuPolicy pPolicy, IBaseItem pBaseItem, Document pDocument)
        {
            m_oPolicy = pPolicy;
            m_oBaseItem = pBaseItem;
            m_oDocument = pDocument;
        }

        /// <summary>
        /// Evaluated on every access, so ProjectFile and CanCheckIn always read the document's
        /// current DMS document through this cast.
        /// </summary>
        protected DMSStudioProjectDocument DMSDocument
        {
            get { return m_oDocument.DMSDocument as DMSStudioProjectDocument; }
        }
        protected IProjectFileNode ProjectFile
        {
            get { return DMSDocument.ProjectFile; }
        }

        protected bool CanCheckIn
        {
            get { return DMSDocument.CanCheckIn(false); }
        }

        /// <summary>
        /// Created lazily as a ProjectItemContextMenuBuilder. A replacement can be set only once,
        /// must not be null, and must be set before anything reads Builder; otherwise the setter
        /// throws InvalidOperationException.
        /// </summary>
        public IProjectItemContextMenuBuilder Builder
        {
            get
            {
                if (m_oBuilder == null)
                {
                    m_oBuilder = new ProjectItemContextMenuBuilder();
                }
                return m_oBuilder;
            }
            set
            {
                if (null == value)
                {
                    throw new InvalidOperationException();
                }
                if (null != m_oBuilder)
                {
                    throw new InvalidOperationException();
                }
                m_oBuilder = value;
            }
        }

        public ToolStripItem[] GetContextMenu()
        {
            // Example: a file that can be checked in gets open project copy, a separator, check
            // in, update server copy, undo checkout, revert and discard, with each entry still
            // subject to its policy check.
            if (CanCheckIn)
                BuildContextMenuCanCheckIn();
            else
                BuildContextMenuWhenAvailable();

            return Builder.GetContextMenu();
        }

        private void BuildContextMenuWhenAvailable()
        {
            OpenProjectCopy();
            Builder.AddSeparator();
            CheckOut();
            EditOffline();
            RevertChanges();
            DiscardChanges();
        }

        private void BuildContextMenuCanCheckIn()
        {
            OpenProjectCopy();
            Builder.AddSeparator();
            CheckIn();
            UpdateServerCopy();
            UndoCheckout();
            RevertChanges();
            DiscardChanges();
        }

        private void OpenProjectCopy()
        {
            // The policy is asked with a single-element list, the same form used by every check in
            // this class except EditOffline.
            if (m_oPolicy.OpenProjectCopy(new List<IProjectFileNode> { ProjectFile }))
            {
                // The view model is captured when the menu is built, whereas the other handlers
                // look it up again when clicked.
                var projectVM = ProjectFile.ViewModel as StudioProjectViewModel;

                // Blocks on the asynchronous lookup of the copy path. The path is used only to
                // choose the entry's icon by its extension.
                string projectCopyPath = ProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();

                ToolStripItem oToolStripItem = Builder.OpenProjectCopy(projectCopyPath, (a, b) =>
                {
                    if (projectVM.OpenProjectCopyCommand.CanExecute(ProjectFile))
                    {
                        projectVM.OpenProjectCopyCommand.ExecuteAsync(ProjectFile);
                    }
                });

                // The entry is added even when the copy is not ready to open, but it is then
                // disabled.
                oToolStripItem.Enabled = new ProjectCopyFileOpenReadySpecification().IsSpecifiedBy(ProjectFile);
            }
        }

        private void RevertChanges()
        {
            if (m_oPolicy.RevertChanges(new List<IProjectFileNode> { ProjectFile }))
            {
                Builder.RevertChanges((a, b) =>
                {
                    var vModel = ProjectFile.ViewModel as StudioProjectViewModel;

                    if (vModel.RevertChangesCommand.CanExecute(ProjectFile))
                    {
                        // CanExecute is checked against the file itself, while the command is
                        // executed with the file wrapped in RevertChangesArgs.
                        vModel.RevertChangesCommand.ExecuteAsync(
                            new RevertChangesArgs(ProjectFile));
                    }
                });
            }
        }

        private void DiscardChanges()
        {
            if (m_oPolicy.DiscardChanges(new List<IProjectFileNode> { ProjectFile }))
            {
                Builder.DiscardChanges((a, b) =>
                {
                    var vModel = ProjectFile.ViewModel as StudioProjectViewModel;

                    if (vModel.DiscardChangesCommand.CanExecute(ProjectFile))
                    {
                        vModel.DiscardChangesCommand.ExecuteAsync(ProjectFile);
                    }
                });
            }
        }

        private void EditOffline()
        {
            // This policy method receives the node directly instead of a list. Unlike the other
            // handlers, the click handler also checks for a missing view model.
            if (m_oPolicy.EditOffline(ProjectFile))
            {
                Builder.EditOffline((a, b) =>
                {
                    var vModel = ProjectFile.ViewModel as StudioProjectViewModel;

                    if (vModel != null && vModel.EditOfflineCommand.CanExecute(ProjectFile))
                    {
                        vModel.EditOfflineCommand.ExecuteAsync(ProjectFile);
                    }
                });
            }
        }

        private void CheckOut()
        {
            if (m_oPolicy.CheckOut(new List<IProjectFileNode> { ProjectFile }))
            {
                // Check out is the only handler factory that also receives the base item itself,
                // along with its full path.
                Builder.CheckOut(BaseItem.MenuItemCheckout(m_oBaseItem.FullPath, m_oBaseItem));
            }
        }

        private void CheckIn()
        {
            if (m_oPolicy.CheckIn(new List<IProjectFileNode> { ProjectFile }))
            {
                Builder.CheckIn(BaseItem.MenuItemCheckin(m_oBaseItem.FullPath));
            }
        }

        private void UpdateServerCopy()
        {
            if (m_oPolicy.UpdateServerCopy(new List<IProjectFileNode> { ProjectFile }))
            {
                Builder.UpdateServerCopy(BaseItem.MenuItemUpdateServerCopy(m_oBaseItem.FullPath));
            }
        }

        private void UndoCheckout()
        {
            if (m_oPolicy.UndoCheckOut(new List<IProjectFileNode> { ProjectFile }))
            {
                Builder.UndoCheckOut(BaseItem.MenuItemUndoCheckout(m_oBaseItem.FullPath));
            }
        }
    }
}
