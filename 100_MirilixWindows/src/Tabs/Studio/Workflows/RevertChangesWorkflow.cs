using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Specifications;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using Mirilix.Windows.Tabs.Studio.Specifications;
    /// <summary>
    /// Represents a workflow responsible for reverting changes made to a project document.
    /// </summary>
    internal class RevertChangesWorkflow : IRevertChangesWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RevertChangesWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pProjectFile"/>,
        /// this constructor resolves an executable instance of the <see cref="RevertChangesWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which both the <paramref name="pProjectFile"/> and the resulting document copies belong.
        /// </param>
        /// <param name="pProjectFile">
        /// The project file for which this specific document copy description is based on.
        /// </param>
        public RevertChangesWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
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
        /// Gets or sets the <see cref="IRevuReminderService"/> that supports the presentation
        /// of reminders that appear before potentially destructive actions.
        /// </summary>
        public IRevuReminderService Reminder
        {
            get
            {
                // Lazily created; an injected service must be set before the first access.
                if (_reminderService == null)
                {
                    _reminderService = new RevuReminderService();
                }
                return _reminderService;
            }
            // This is a one-time injection: null throws ArgumentNullException, and a second set or
            // a set after a get throws InvalidOperationException.
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }
                if (_reminderService != null)
                {
                    throw new System.InvalidOperationException();
                }
                _reminderService = value;
            }
        }

        /// <summary>
        /// Throws an exception if the state of the resources responsible for reverting document changes are not ready.
        /// </summary>
        public virtual void ThrowIfNotReady()
        {
            // A derived class that returns null here causes a NullReferenceException rather than a
            // readiness error.
            ISpecification<IStudioProjectFile> spec = CreateSpecification();
            if (!spec.IsSpecifiedBy(_projectFile))
            {
                // The message names the file whose original copy could not be found. This is an
                // InvalidOperationException, so the wrapping context shows it as an error instead
                // of ignoring it like a cancel.
                throw new System.InvalidOperationException(string.Format(Properties.Resources.ErrStrUnableToRevertChangesBecauseTheOriginalCopyForXCouldNotBeFound, _projectFile.Name));
            }
        }

        /// <summary>
        /// When overridden in a derived class, this method returns an <see cref="ISpecification{T}"/> instance.
        /// This specification is based on the targeted <see cref="IStudioProjectFile"/> which is associated to this workflow.
        /// </summary>
        /// <returns>An instance of a <see cref="RevertChangesReadySpecification"/>.</returns>
        public virtual ISpecification<IStudioProjectFile> CreateSpecification()
        {
            return new RevertChangesReadySpecification(_projectContext);
        }

        /// <summary>
        /// When overridden in a derived class, this method prompts the user to ensure they wish to
        /// continue with applying the logic of the current task.
        /// </summary>
        public virtual void PromptToDiscardChanges()
        {
            // The prompt result is stored in the reminder service and read by the next cancel
            // check, so both calls must use the same service instance.
            Reminder.RevertChangesPrompt();
        }

        /// <summary>
        /// When overridden in a derived class, this method throws an exception if the preceding call
        /// to <see cref="PromptToDiscardChanges"/> was canceled.
        /// </summary>
        public virtual void ThrowIfDiscardChangesCanceled()
        {
            Reminder.ThrowIfRevertChangesPromptCanceled();
        }

        /// <summary>
        /// When overridden in a derived class, this method executes the logic associated to reverting the changes made to a project file.
        /// </summary>
        public virtual void PerformRevertChanges()
        {
            // Create progress task
            AbstractSingleProgressTask taskModel = CreateModel();

            // Show progress dialog
            ShowProgressDialog(taskModel);
        }

        /// <summary>
        /// When overridden in a derived class, this method returns an <see cref="AbstractSingleProgressTask"/>
        /// object that executes the specific logic associated to reverting the changes on the document.
        /// </summary>
        /// <returns>A non-null model instance for performing the revert changes task.</returns>
        public virtual AbstractSingleProgressTask CreateModel()
        {
            // The returned model must not be null, because the progress dialog is built around it.
            return new RevertChangesModel(_projectContext, _projectFile);
        }

        /// <summary>
        /// When overridden in a derived class, this method shows the progress dialog to display
        /// the status of the task associated to the specified <see cref="AbstractSingleProgressTask"/>.
        /// </summary>
        /// <param name="model">The <see cref="AbstractSingleProgressTask"/> for showing the progress dialog.</param>
        public virtual void ShowProgressDialog(AbstractSingleProgressTask model)
        {
            // This blocks the main thread.

            if (Revu.Application.GetInvoker().InvokeRequired)
            {
                // This marshals to the UI thread and waits until the dialog closes.
                Revu.Application.GetInvoker().Invoke((System.Action<AbstractSingleProgressTask>)this.ShowProgressDialog, new object[] { model });
                return;
            }

            // Create the dialog form
            using (ProgressTaskView dialog = new ProgressTaskView(model))
            {
                dialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
            }
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public virtual void Execute()
        {
            // Readiness is checked before asking the user, so no discard prompt appears when
            // reverting cannot be done.
            ThrowIfNotReady();
            PromptToDiscardChanges();
            // A cancel throws OperationCanceledException, so changes are reverted only after the
            // user confirms.
            ThrowIfDiscardChangesCanceled();
            PerformRevertChanges();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;
        private IRevuReminderService _reminderService;

        #endregion Fields
    }
}
