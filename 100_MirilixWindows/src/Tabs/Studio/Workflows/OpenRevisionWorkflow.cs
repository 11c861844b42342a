using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents a workflow responsible for opening project file revision document copies.
    /// </summary>
    internal class OpenRevisionWorkflow : IOpenRevisionWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="OpenRevisionWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pRevision"/>,
        /// this constructor resolves an executable instance of the <see cref="OpenRevisionWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which both the <paramref name="pRevision"/> and the resulting document copies belong.
        /// </param>
        /// <param name="pRevision">
        /// The project file revision for which this specific document copy description is based on.
        /// </param>
        public OpenRevisionWorkflow(IProjectContext pProjectContext, IProjectFileRevision pRevision)
        {
            if (pProjectContext == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectContext));
            }
            if (pRevision == null)
            {
                throw new System.ArgumentNullException(nameof(pRevision));
            }

            _projectContext = pProjectContext;
            _revision = pRevision;
        }

        /// <summary>
        /// Throws an exception if the state of the container or the properties of the <paramref name="pRevision"/>
        /// is not consistent with the purpose of this workflow.
        /// </summary>
        /// <param name="pRevision">The targeted revision.</param>
        public void ThrowIfNotReady(IProjectFileRevision pRevision)
        {
            // Only an unavailable revision is rejected here; the choice of how to open it is made
            // later in CreateModel.
            if (!pRevision.RevisionAvailable)
            {
                throw new System.InvalidOperationException(Properties.Resources.ErrTheRevisionIsNotAvailable);
            }
        }

        /// <summary>
        /// A revision counts as latest only if it is flagged as latest and its CRC matches the
        /// current project file CRC. So a latest revision whose working content has changed is
        /// still opened as a revision.
        /// </summary>
        private bool IsLatestRevisionIn(IProjectFileRevision pRevision)
        {
            bool latest = true;
            latest = latest && pRevision.IsLatestRevision;
            // The cast requires the revision object to also implement IStudioProjectFile;
            // otherwise an InvalidCastException is thrown.
            latest = latest && ((IStudioProjectFile)pRevision).CRC == pRevision.RevisionCRC;
            
            return latest;
        }

        /// <summary>
        /// Opens the revision document copy.
        /// </summary>
        /// <param name="pRevision">The project file revision from which to use the available remote descriptor of a document copy.</param>
        public void OpenRevision(IProjectFileRevision pRevision)
        {
            // The file info is refreshed before the model is chosen, so the latest-revision and
            // CRC comparison uses current values.
            _projectContext.UpdateProjectFileInfo((IStudioProjectFile)pRevision);

            AbstractSingleProgressTask taskModel = CreateModel(pRevision);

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
                // This marshals to the UI thread and waits there until the dialog is closed.
                Revu.Application.GetInvoker().Invoke((System.Action<AbstractSingleProgressTask>)this.ShowProgressDialog, new object[] { model });
                return;
            }

            // Create the dialog form
            using (ProgressTaskView dialog = new ProgressTaskView(model))
            {
                dialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        /// <summary>
        /// Creates a specific instance of an <see cref="AbstractSingleProgressTask"/> for the provided <see cref="IProjectFileRevision"/>.
        /// </summary>
        /// <param name="pRevision">The project file revision.</param>
        /// <returns>A new instance of any object derived from <see cref="AbstractSingleProgressTask"/>.</returns>
        public virtual AbstractSingleProgressTask CreateModel(IProjectFileRevision pRevision)
        {
            AbstractSingleProgressTask model = null;

            // Determine whether or not to open as a project copy or specific revision
            if (IsLatestRevisionIn(pRevision))
            {
                // When the revision matches the head content, the ordinary project copy is opened
                // instead of a separate revision copy.
                model = new OpenProjectCopyModel(_projectContext, pRevision);
            }
            else if (pRevision.Type != ProjectItemHistoryRecordType.DirectEdit)
            {
                // Historical revisions from any record type other than a direct edit are opened as
                // revision documents.
                model = new OpenRevisionModel(_projectContext, pRevision);
            }
            else
            {
                // A historical direct-edit revision is opened through the project file model with
                // false as the third argument.
                model = new OpenProjectFileModel(_projectContext, (IStudioProjectFile)pRevision, false);
            }

            // Return the model object
            return model;
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            ThrowIfNotReady(_revision);
            OpenRevision(_revision);
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IProjectFileRevision _revision;

        #endregion Fields
    }
}
