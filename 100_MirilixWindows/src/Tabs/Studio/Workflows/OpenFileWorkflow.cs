/*
 * Opens one project file. It checks that the file is ready to open and, if so, runs an open task
 * in a progress dialog on the UI thread. The task receives the checkout-on-open flag and any
 * override documents as given. Execute runs the check and then the open.
 */
using System;

using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Studio.Client.Utilities;
using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    internal class OpenFileWorkflow : IOpenFileWorkflow
    {
        private readonly IProjectContext projectContext;
        private readonly IStudioProjectFile projectFile;
        private readonly bool checkoutOnOpen;
        /// <summary>
        /// Optional, and passed to the open model as given, including null.
        /// </summary>
        private Documents overrideDocuments;
        
        public OpenFileWorkflow(
            IProjectContext pProjectContext,
            IStudioProjectFile pProjectFile, 
            bool pCheckoutOnOpen,
            Documents pOverrideDocuments = null
            )
        {
            if (pProjectContext == null)
                throw new ArgumentNullException("pProjectContext");

            if (pProjectFile == null)
                throw new ArgumentNullException("pProjectFile");
            
            this.projectContext = pProjectContext;
            this.projectFile = pProjectFile;
            this.checkoutOnOpen = pCheckoutOnOpen;
            this.overrideDocuments = pOverrideDocuments;
        }

        public virtual void ThrowIfNotReady()
        {
            ISpecification<IStudioProjectFile> spec = CreateSpecification();

            // A file that is not ready is reported as a cancel, not as an error.
            if (!spec.IsSpecifiedBy(projectFile))
                throw new OperationCanceledException();
        }

        public virtual ISpecification<IStudioProjectFile> CreateSpecification()
        {
            return new ProjectFileOpenReadySpecification(this.projectContext);
        }
     
        public virtual void PerformOpen()
        {
            var model = CreateModel();
            ShowProgressDialog(model);
        }
        
        /// <summary>
        /// Virtual factory, so a subclass can replace the task that PerformOpen shows.
        /// </summary>
        public virtual AbstractSingleProgressTask CreateModel()
        {
            return new OpenProjectFileModel(this.projectContext, this.projectFile, this.checkoutOnOpen, this.overrideDocuments);
        }

        public virtual void ShowProgressDialog(AbstractSingleProgressTask model)
        {
            var invoker = Revu.Application.GetInvoker();

            if (invoker.InvokeRequired)
            {
                // Off the UI thread, the method re-invokes itself with the same model and returns
                // after that call completes.
                invoker.Invoke(new Action<AbstractSingleProgressTask>(this.ShowProgressDialog), new object[] { model });
                return;
            }

            using (var view = new ProgressTaskView(model))
            {
                // The progress view is hidden when the file's IsSet flag is true and shown
                // otherwise.
                view.IsVisible = !(this.projectFile.IsSet);
                view.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }
        
        public void Execute()
        {
            // The open task is built and shown only after the readiness check passes.
            this.ThrowIfNotReady();
            this.PerformOpen();
        }
    }

}
