/*
 * Shows the revision history of one project file in a dialog. ThrowIfNotReady refreshes the file's
 * info, and PerformShowVersionHistory builds the revision model from the project context and the
 * file and shows it owned by the parent form. The using aliases bind the context, file and
 * repository interface names to the client library's types.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using IProjectContext = Mirilix.Studio.Client.IProjectContext;
using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
using Mirilix.Windows.Tabs.Studio.Projects.Repositories;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Studio.Client;
using IProjectFileRevisionRepository = Mirilix.Studio.Client.IProjectFileRevisionRepository;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class ShowVersionHistoryWorkflowService : IShowVersionHistoryWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;
        private IProjectFileRevisionRepository mProjectFileRevisionRepository;

        public ShowVersionHistoryWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
        }

        /// <summary>
        /// Created on first read unless set beforehand. Null, a second assignment, or any
        /// assignment after that first read throws InvalidOperationException. The dialog below
        /// receives the revision model, not this repository.
        /// </summary>
        public IProjectFileRevisionRepository ProjectItemHistoryRepository
        {
            get
            {
                if (this.mProjectFileRevisionRepository == null)
                {
                    this.mProjectFileRevisionRepository = new ProjectFileRevisionRepository();
                }
                return this.mProjectFileRevisionRepository;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (this.mProjectFileRevisionRepository != null)
                {
                    throw new InvalidOperationException();
                }
                this.mProjectFileRevisionRepository = value;
            }
        }

        public void ThrowIfNotReady()
        {
            // Only refreshes the file's info; it has no failure path of its own.
            this.mProjectContext.UpdateProjectFileInfo(this.mProjectFile);
        }

        public void PerformShowVersionHistory()
        {
            ProjectFileRevisionModel pfrm = new ProjectFileRevisionModel(this.mProjectContext, this.mProjectFile);

            // Only the dialog is inside the using block, so it is disposed on close while the
            // model is not.
            using (Dialogs.DialogProjectFileRevision dpfr = new Dialogs.DialogProjectFileRevision(pfrm))
            {
                dpfr.ShowDialog(Redline.Core.DMSManager.ParentForm);
            }
        }
    }
}
