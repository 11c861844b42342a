using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents a workflow that allows a user to select and open a new file that will replace the contents of the project file.
    /// </summary>
    /// <remarks>
    /// <para>The replace file workflow supports the overriding of the process by which the</para>
    /// <para>user is presented with a reminder about which action will be conducted. In</para>
    /// <para>addition to this, it supports the overriding of the prompt in which the user</para>
    /// <para>will be asked to choose a file.</para>
    /// </remarks>
    internal class ReplaceFileWorkflow : IReplaceFileWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReplaceFileWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pProjectFile"/>,
        /// this constructor resolves an executable instance of the <see cref="ReplaceFileWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which both the <paramref name="pProjectFile"/> and the resulting document copies belong.
        /// </param>
        /// <param name="pProjectFile">
        /// The project file for which this specific document copy description is based on.
        /// </param>
        public ReplaceFileWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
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
            // The token is built once and shared by the prompt, the cancel check and the update,
            // so all three steps refer to the same selection.
            _token = new ProjectFileToken(_projectFile.FileNode());
        }

        /// <summary>
        /// Gets or sets the <see cref="IReplaceFileTransition"/> that is responsible for replacing an opened
        /// document with a document specified by the input received from the user.
        /// </summary>
        public IReplaceFileTransition Transition
        {
            // The default transition is created on first use; after that the setter can no longer
            // replace it.
            get
            {
                if (_replaceTransition == null)
                {
                    _replaceTransition = new ActiveReplaceFileTransition((Models.Abstractions.IProjectContext)_projectContext);
                }
                return _replaceTransition;
            }
            // The setter may be used only once and only before any get; otherwise it throws
            // InvalidOperationException. A null value throws ArgumentNullException.
            set
            {
                if (value == null)
                {
                    throw new System.ArgumentNullException();
                }
                if (_replaceTransition != null)
                {
                    throw new System.InvalidOperationException();
                }
                _replaceTransition = value;
            }
        }

        /// <summary>
        /// Gets or sets the <see cref="IRevuReminderService"/> that supports the presentation
        /// of reminders that appear before potentially destructive actions.
        /// </summary>
        public IRevuReminderService Reminder
        {
            // The default reminder service is created lazily, so it must be injected before first
            // use.
            get
            {
                if (_reminderService == null)
                {
                    _reminderService = new RevuReminderService();
                }
                return _reminderService;
            }
            // Injection works only before first access; a second set or a set after a get throws.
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
        /// Prompts the user with an additional warning before performing the task associated to this workflow.
        /// </summary>
        public void PromptToReplaceFile()
        {
            Reminder.ReplaceFilePrompt();
        }

        /// <summary>
        /// Throws a <see cref="System.OperationCanceledException"/> if the reminder prompt is canceled.
        /// </summary>
        public void ThrowIfPromptToReplaceFileCanceled()
        {
            Reminder.ThrowIfReplaceFilePromptCanceled();
        }

        /// <summary>
        /// Performs the task associated to replacing the working copy of a document with a user-specified file.
        /// </summary>
        public void PerformReplaceFile()
        {
            Transition.UpdateActiveDocument(_token);
        }

        /// <summary>
        /// Prompts the user to specify what file will be used to replace the working copy of a project file.
        /// </summary>
        public void PromptUserToSpecifyFile()
        {
            Transition.PromptUserToSpecifyFile(_token);
        }

        /// <summary>
        /// Throws a <see cref="System.OperationCanceledException"/> if <see cref="PromptUserToSpecifyFile"/> was canceled.
        /// </summary>
        public void ThrowIfPromptUserToSpecifyFileCanceled()
        {
            Transition.ThrowIfPromptUserToSpecifyFileCanceled(_token);
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            // The order matters: confirm the warning, choose the file, then replace. Each cancel
            // check throws OperationCanceledException, which stops the later steps from running.
            PromptToReplaceFile();
            ThrowIfPromptToReplaceFileCanceled();

            PromptUserToSpecifyFile();
            ThrowIfPromptUserToSpecifyFileCanceled();

            // The active document is changed only after both prompts have completed without
            // cancellation.
            PerformReplaceFile();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;
        private readonly IProjectFileToken _token;
        private IReplaceFileTransition _replaceTransition;
        private IRevuReminderService _reminderService;

        #endregion Fields
    }
}
