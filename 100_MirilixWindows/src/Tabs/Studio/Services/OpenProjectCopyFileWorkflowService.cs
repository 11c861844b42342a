/*
 * Opens the project copy of one file: ThrowIfNotReady checks it against the project-copy open
 * specification, and PerformOpenProjectCopy runs an OpenProjectCopyModel in a modal progress
 * dialog.
 */
namespace Mirilix.Windows.Tabs.Studio.Services
{
    using System;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Specifications;
    using Mirilix.Windows.Tabs.Studio.UIModels;
    using Mirilix.Windows.Tabs.Studio.Utilities;
    using Mirilix.Windows.Tabs.Studio.Views;

    public class OpenProjectCopyFileWorkflowService : IOpenProjectCopyFileWorkflowService
    {
        private readonly IProjectContext m_oProjectContext;
        private readonly IProjectFile m_oProjectFile;

        public OpenProjectCopyFileWorkflowService(IProjectContext pProjectContext, IProjectFile pProjectFile)
        {
            this.m_oProjectContext = pProjectContext;
            this.m_oProjectFile = pProjectFile;
        }

        public void ThrowIfNotReady()
        {
            ProjectCopyFileOpenReadySpecification readySpecification = new ProjectCopyFileOpenReadySpecification(this.m_oProjectContext);

            if (!readySpecification.IsSpecifiedBy(this.m_oProjectFile))
            {
                // Failing the specification is reported as an OperationCanceledException without a
                // message.
                throw new OperationCanceledException();
            }
        }

        public void PerformOpenProjectCopy()
        {
            // A new model is built on each call from the stored context and file, and the view is
            // disposed as soon as ShowDialog returns.
            OpenProjectCopyModel openModel = new OpenProjectCopyModel(this.m_oProjectContext, this.m_oProjectFile);
            using(ProgressTaskView view = new ProgressTaskView(openModel))
            {
                view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
            }
        }
    }
}
