using System;

using Cnp = DradeZa.APreferences;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents a workflow that resets the head revision of a project file to one of its prior versions.
    /// </summary>
    internal class RestoreRevisionWorkflow : IRestoreRevisionWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreRevisionWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pRevision"/>,
        /// this constructor resolves an executable instance of the <see cref="RestoreRevisionWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which the <paramref name="pRevision"/> belongs.
        /// </param>
        /// <param name="pRevision">
        /// The project file revision for which this specific workflow is based on.
        /// </param>
        public RestoreRevisionWorkflow(IProjectContext pProjectContext, IProjectFileRevision pRevision)
        {
            if (pProjectContext == null)
            {
                throw new ArgumentNullException(nameof(pProjectContext));
            }
            if (pRevision == null)
            {
                throw new ArgumentNullException(nameof(pRevision));
            }

            _projectContext = pProjectContext;
            _revision = pRevision;
        }

        /// <summary>
        /// Restores the project file's head revision to the version specified in the constructor's <paramref name="pRevision"/>.
        /// </summary>
        /// <returns><see langword="true"/> if the process of restoring was successful; otherwise, <see langword="false"/>.</returns>
        public bool ResetHeadRevision()
        {
            bool restoreSuccessful = false;

            // The closure writes restoreSuccessful, and the value is read after the dialog closes.
            // It is true only when RestoreRevision returned without throwing.
            GenericBusyTask model = new GenericBusyTask(Properties.Resources.StrPleaseWaitWhileWeRestoreTheRevision,
                () =>
                {
                    // First, close the head revision if open.
                    OpenFileTransition transition = new OpenFileTransition(_revision.FileNode());
                    // The head working copy is closed before the restore, so the open document
                    // does not hold the file that the restore replaces.
                    DMSStudioProjectDocument document = transition.SourceWorkingCopy();
                    if (document != null && document.Document != null)
                    {
                        // Closing the document must happen on the UI thread; Invoke waits until it
                        // is done, so the restore request starts only after the close.
                        Revu.Application.GetInvoker().Invoke((Action)(() => Revu.Application.CloseDocument(document.Document, true)));
                    }

                    // Then, send the request to replace the head revision
                    try
                    {
                        _projectContext.RestoreRevision(_revision);
                        restoreSuccessful = true;
                    }
                    catch
                    {
                        // The exception is rethrown unchanged, so the flag stays false; how it is
                        // presented depends on the busy task view.
                        throw;
                    }
                }
            );

            BusyTaskView view = new BusyTaskView(model);
            using (view)
            {
                // This blocks until the busy task finishes or the dialog is closed.
                view.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }

            // Return the restore state
            return restoreSuccessful;
        }

        /// <summary>
        /// Opens the project file's head revision in a document copy.
        /// </summary>
        public void OpenHeadRevision()
        {
            // Now, open the project file for editing
            var model = new OpenProjectFileModel(_projectContext, (IStudioProjectFile)_revision,
                            Cnp.Keg.DMSProjectsCheckoutOnOpen, true);
            // The third argument passes the checkout-on-open preference.
            using (ProgressTaskView dialog = new ProgressTaskView(model))
            {
                dialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            // The head is reopened only when the restore request succeeded.
            if (ResetHeadRevision())
            {
                OpenHeadRevision();
            }
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IProjectFileRevision _revision;

        #endregion Fields
    }
}
