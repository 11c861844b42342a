using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using Mirilix.Windows.Tabs.Studio.Specifications;
    /// <summary>
    /// Represents a workflow responsible for opening project document copies.
    /// </summary>
    internal class OpenProjectCopyFileWorkflow : IOpenProjectCopyFileWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenProjectCopyFileWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pProjectFile"/>,
        /// this constructor resolves an executable instance of the <see cref="OpenProjectCopyFileWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which both the <paramref name="pProjectFile"/> and the resulting document copies belong.
        /// </param>
        /// <param name="pProjectFile">
        /// The project file for which this specific document copy description is based on.
        /// </param>
        public OpenProjectCopyFileWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            if (pProjectContext == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectContext));
            }
            if (pProjectFile == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectFile));
            }

            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        /// <summary>
        /// Throws an exception if the current state of the executed workflow is unable to support its purpose.
        /// </summary>
        public virtual void ThrowIfNotReady()
        {
            // The file info is refreshed before the specification runs, so readiness is judged on
            // current state rather than on what was cached when the workflow was built.
            _projectContext.UpdateProjectFileInfo(_projectFile);

            // A derived class may return null here; this method dereferences the result without a
            // check.
            ISpecification<IStudioProjectFile> spec = CreateSpecification();
            if (!spec.IsSpecifiedBy(_projectFile))
            {
                // A failed readiness check ends the workflow as a cancellation, not as an error.
                throw new System.OperationCanceledException();
            }
        }

        /// <summary>
        /// When overridden in a derived class, this method returns an <see cref="ISpecification{T}"/> instance.
        /// This specification is based on the targeted <see cref="IStudioProjectFile"/> which is associated to this workflow.
        /// </summary>
        /// <returns>
        /// <para>An instance of a specification type implementation.</para>
        /// <para>-or-</para>
        /// <para><see langword="null"/> if no specification is necessary as input.</para>
        /// </returns>
        public virtual ISpecification<IStudioProjectFile> CreateSpecification()
        {
            return new ProjectCopyFileOpenReadySpecification(_projectContext);
        }

        /// <summary>
        /// When overridden in a derived class, this method performs the logic associated to the document copy of a project file.
        /// </summary>
        public virtual void PerformOpenProjectCopy()
        {
            // Create the progress task model
            AbstractSingleProgressTask taskModel = CreateModel();

            // Nothing is opened until the dialog closes, because the task runs inside the modal
            // progress dialog.
            ShowProgressDialog(taskModel);
        }

        /// <summary>
        /// Opens the generic progress dialog that encapsulates the specified <see cref="AbstractSingleProgressTask"/>.
        /// </summary>
        /// <param name="model">The task object that is displayed in the progress dialog and runs on its own background thread.</param>
        public virtual void ShowProgressDialog(AbstractSingleProgressTask model)
        {
            // This blocks the main thread.

            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                // When called off the UI thread, the call is marshalled back onto it and this
                // thread waits until the dialog closes; the return stops the dialog from being
                // shown twice.
                Revu.Application.GetInvoker().Invoke((System.Action<AbstractSingleProgressTask>)this.ShowProgressDialog, new object[] { model });
                return;
            }

            // Create the dialog form
            using (ProgressTaskView dialog = new ProgressTaskView(model))
            {
                // The dialog is owned by the main form and shown only after the configured delay,
                // so quick tasks may finish without a visible dialog.
                dialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        /// <summary>
        /// Creates a specific instance of an <see cref="AbstractSingleProgressTask"/> for the provided <see cref="IStudioProjectFile"/>.
        /// </summary>
        /// <returns>A new instance of any object derived from <see cref="AbstractSingleProgressTask"/>.</returns>
        public virtual AbstractSingleProgressTask CreateModel()
        {
            // The model captures the context and file given at construction; one workflow instance
            // always targets the same file.
            return new OpenProjectCopyModel(_projectContext, _projectFile);
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            // Readiness is checked first, so a file that fails the specification never reaches the
            // progress dialog.
            ThrowIfNotReady();
            PerformOpenProjectCopy();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;

        #endregion Fields
    }
}
