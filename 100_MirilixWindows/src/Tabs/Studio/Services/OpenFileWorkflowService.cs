/*
 * Opens one project file, optionally checking it out as part of the open, by running an
 * OpenProjectFileModel in a modal progress dialog after a readiness check.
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

    public class OpenFileWorkflowService : IOpenFileWorkflowService
    {
        private readonly IProjectContext m_oProjectContext = null;
        private readonly IProjectFile m_oProjectFile = null;
        private readonly bool m_blnCheckoutOnOpen;
        /// <summary>
        /// Taken from the file when the service is built, so later changes to IsOpen are not
        /// reflected here.
        /// </summary>
        private readonly bool m_blnIsOpen;

        public OpenFileWorkflowService(IProjectContext pProjectContext, IProjectFile pProjectFile, bool pCheckoutOnOpen)
        {
            this.m_oProjectContext = pProjectContext;
            this.m_oProjectFile = pProjectFile;
            this.m_blnCheckoutOnOpen = pCheckoutOnOpen;
            this.m_blnIsOpen = this.m_oProjectFile.IsOpen;
        }

        public void ThrowIfNotReady()
        {
            ProjectFileOpenReadySpecification readySpecification = new ProjectFileOpenReadySpecification(this.m_oProjectContext);

            if (!readySpecification.IsSpecifiedBy(this.m_oProjectFile))
            {
                // A file that fails the open-ready specification yields an
                // OperationCanceledException with no message, rather than an error naming the
                // file.
                throw new OperationCanceledException();
            }
        }

        public void PerformOpen()
        {
            OpenProjectFileModel openModel = new OpenProjectFileModel(this.m_oProjectContext, this.m_oProjectFile, this.m_blnCheckoutOnOpen);
            using (ProgressTaskView view = new ProgressTaskView(openModel))
            {
                view.ShowDialog(Revu.Application, StudioConfig.Instance.ShowDialogDelay);
            }

            // Runs after the dialog has been disposed, so any failure the model reports reaches
            // the caller only once the dialog has closed.
            openModel.ThrowIfFailed();
        }
    }
}
