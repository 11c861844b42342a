/*
 * Opens the project copy of one file. ThrowIfNotReady refreshes the file's info and tests it
 * against the project-copy readiness specification, and PerformOpenProjectCopy runs the open model
 * behind a progress dialog owned by the parent form.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class OpenProjectCopyFileWorkflowService : IOpenProjectCopyFileWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;

        public OpenProjectCopyFileWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
        }

        public void ThrowIfNotReady()
        {
            // The refresh comes first so the specification judges current file info rather than
            // stale values. A failing file cancels with OperationCanceledException and carries no
            // message.
            this.mProjectContext.UpdateProjectFileInfo(this.mProjectFile);
            ProjectCopyFileOpenReadySpecification openReadySpecification = new ProjectCopyFileOpenReadySpecification(this.mProjectContext);
            if (!openReadySpecification.IsSpecifiedBy(this.mProjectFile))
            {
                throw new OperationCanceledException();
            }
        }

        public void PerformOpenProjectCopy()
        {
            OpenProjectCopyModel opcm = new OpenProjectCopyModel(this.mProjectContext, this.mProjectFile);

            using (ProgressTaskView ptv = new ProgressTaskView(opcm))
            {
                ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }
    }
}
