using Mirilix.Core.Application.ViewModels.Studio;
using DradeZa;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Windows.DocComponents;
using Mirilix.Windows.Tabs.Studio.Policies;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.View.DocumentTab;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.Studio.ContextMenus
{
    /// <summary>
    /// Builds the badge menu of a workspace tab that shows a project document: the check-in set
    /// while the file can be checked in, check-out and offline editing otherwise, then its history
    /// and properties. The check-in family runs on the tab's document and repaints the tab header.
    /// </summary>
    public class ProjectFileTabContextMenuFactory
    {
        private readonly IProjectItemContextMenuPolicy m_oPolicy;
        private readonly DocumentContext m_oDocumentContext;
        private readonly AWorkspaceTabHeaderControl m_oTabHeader;
        private IProjectItemContextMenuBuilder m_oBuilder;

        public ProjectFileTabContextMenuFactory(IProjectItemContextMenuPolicy pPolicy, DocumentContext pDocumentContext, AWorkspaceTabHeaderControl pTabHeader)
        {
            m_oPolicy = pPolicy;
            m_oDocumentContext = pDocumentContext;
            m_oTabHeader = pTabHeader;
        }

        protected Document Document
        {
            get { return m_oDocumentContext.Document; }
        }

        protected DMSStudioProjectDocument DMSDocument
        {
            get { return Document.DMSDocument as DMSStudioProjectDocument; }
        }

        protected IProjectFileNode ProjectFile
        {
            get { return DMSDocument.ProjectFile; }
        }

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
        }

        public ToolStripItem[] GetContextMenu()
        {
            OpenProjectCopy();
            Builder.AddSeparator();

            if (DMSDocument.CanCheckIn(false))
            {
                CheckIn();
                UpdateServerCopy();
                UndoCheckout();
            }
            else
            {
                CheckOut();
                EditOffline();
            }

            RevertChanges();
            DiscardChanges();
            Builder.AddSeparator();
            ShowHistory();
            ShowProperties();

            return Builder.GetContextMenu();
        }

        private List<IProjectFileNode> Targets
        {
            get { return new List<IProjectFileNode> { ProjectFile }; }
        }

        private void OpenProjectCopy()
        {
            if (m_oPolicy.OpenProjectCopy(Targets))
            {
                var projectVM = ProjectFile.ViewModel as StudioProjectViewModel;
                string projectCopyPath = ProjectFile.ProjectFile.GetProjectCopyPath().ConfigureAwait(false).GetAwaiter().GetResult();

                Builder.OpenProjectCopy(projectCopyPath, (a, b) =>
                {
                    if (projectVM.OpenProjectCopyCommand.CanExecute(ProjectFile))
                    {
                        projectVM.OpenProjectCopyCommand.ExecuteAsync(ProjectFile);
                    }
                });
            }
        }

        private void CheckIn()
        {
            if (m_oPolicy.CheckIn(Targets))
            {
                Builder.CheckIn(TabBadgeContextMenuHandlers.DMSCheckIn(Document, m_oDocumentContext, m_oTabHeader));
            }
        }

        private void UpdateServerCopy()
        {
            if (m_oPolicy.UpdateServerCopy(Targets))
            {
                Builder.UpdateServerCopy(TabBadgeContextMenuHandlers.DMSUpdateServerCopy(Document, m_oDocumentContext, m_oTabHeader));
            }
        }

        private void UndoCheckout()
        {
            if (m_oPolicy.UndoCheckOut(Targets))
            {
                Builder.UndoCheckOut(TabBadgeContextMenuHandlers.DMSUndoCheckout(Document, m_oTabHeader));
            }
        }

        private void CheckOut()
        {
            if (m_oPolicy.CheckOut(Targets))
            {
                Builder.CheckOut(TabBadgeContextMenuHandlers.DMSCheckout(Document, m_oTabHeader));
            }
        }

        private void EditOffline()
        {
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

        private void RevertChanges()
        {
            if (m_oPolicy.RevertChanges(Targets))
            {
                Builder.RevertChanges((a, b) =>
                {
                    var vModel = ProjectFile.ViewModel as StudioProjectViewModel;
                    if (vModel.RevertChangesCommand.CanExecute(ProjectFile))
                    {
                        vModel.RevertChangesCommand.ExecuteAsync(new RevertChangesArgs(ProjectFile));
                    }
                });
            }
        }

        private void DiscardChanges()
        {
            if (m_oPolicy.DiscardChanges(Targets))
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

        private void ShowHistory()
        {
            if (m_oPolicy.ShowHistory(ProjectFile))
            {
                Builder.ShowHistory(TabBadgeContextMenuHandlers.DMSShowVersionHistory(Document));
            }
        }

        private void ShowProperties()
        {
            if (m_oPolicy.ShowProperties(ProjectFile))
            {
                Builder.ShowProperties(TabBadgeContextMenuHandlers.DMSProperties(Document, m_oTabHeader));
            }
        }
    }
}
