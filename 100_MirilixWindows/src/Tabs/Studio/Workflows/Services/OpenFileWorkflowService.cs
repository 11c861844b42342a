/*
 * Opens one project file. ThrowIfNotReady checks the open-readiness specification, and PerformOpen
 * runs the open model behind a progress dialog, passing on whether the file is to be checked out
 * as it opens.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class OpenFileWorkflowService : IOpenFileWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;
        private readonly bool mCheckoutOnOpen;
        /// <summary>
        /// Captures whether the file was already open when this service was built. Later changes to
        /// IsOpen do not update it.
        /// </summary>
        private readonly bool mIsOpeningOnlyMetadata;

        public OpenFileWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, bool pCheckoutOnOpen)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
            this.mCheckoutOnOpen = pCheckoutOnOpen;
            this.mIsOpeningOnlyMetadata = mProjectFile.IsOpen;
        }

        public void ThrowIfNotReady()
        {
            ProjectFileOpenReadySpecification openReadySpecification = new ProjectFileOpenReadySpecification(this.mProjectContext);
            if (!openReadySpecification.IsSpecifiedBy(this.mProjectFile))
            {
                // A file that fails the specification cancels quietly with
                // OperationCanceledException and no message. The other workflows throw
                // InvalidOperationException with a message instead.
                throw new OperationCanceledException();
            }
        }

        public void PerformOpen()
        {
            OpenProjectFileModel opfm = new OpenProjectFileModel(this.mProjectContext, this.mProjectFile, mCheckoutOnOpen);

            using (ProgressTaskView ptv = new ProgressTaskView(opfm))
            {
                ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }
    }
}
