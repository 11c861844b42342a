using System.Collections.Generic;
using System.Linq;
using Mirilix.Studio.Client;
using Lps = Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Views;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents a workflow responsible for working copy progression.
    /// </summary>
    internal class SyncWorkflow : ISyncWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SyncWorkflow"/> class.
        /// </summary>
        /// <param name="pProjectContext">A non-null <see cref="IProjectContext"/> from which the workflow object graph should be initialized.</param>
        public SyncWorkflow(IProjectContext pProjectContext)
        {
            if (pProjectContext == null)
            {
                throw new System.ArgumentNullException(nameof(pProjectContext));
            }
            _projectContext = pProjectContext;
        }

        /// <summary>
        /// Gets or sets the <see cref="Lps.IProjectDialogPromptService"/> that supports displaying an dialog that queries the user.
        /// </summary>
        public Lps.IProjectDialogPromptService ProjectDialogPromptAgent
        {
            get
            {
                if (_agent == null)
                {
                    _agent = new Lps.ProjectDialogPromptService(_projectContext);
                }
                return _agent;
            }

            set
            {
                if (value == null)
                {
                    throw new System.InvalidOperationException();
                }
                if (_agent != null)
                {
                    throw new System.InvalidOperationException();
                }
                _agent = value;
            }
        }

        /// <summary>
        /// Performs the logic of displaying and completing the sync action.
        /// </summary>
        public void PerformSync()
        {
            SyncModel model = new SyncModel(_projectContext);

            DualProgressTaskView view = new DualProgressTaskView(model);

            using (view)
            {
                view.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
            }
        }

        /// <summary>
        /// Queries the user concerning whether or not pending changes are to be saved when a synchronization is declared.
        /// </summary>
        public void PromptToSave()
        {
            // Support sync saving of all file types by capturing all open project copy documents
            List<IStudioProjectFile> save = Framework.Redline.Core.Documents
                .Where(a => a.DMSDocument != null)
                .Where(a => a.DMSDocument is DMSStudioProjectDocument)
                .Select(a => a.DMSDocument as DMSStudioProjectDocument)
                .Where(a => a.IsProjectCopy)
                .Select(a => a.ProjectFile)
                .ToList();
            this.ProjectDialogPromptAgent.PromptToSave(save);
        }

        /// <summary>
        /// Throw at the apprporiate point to indicate a user-cancelation of the save dialog.
        /// </summary>
        public void ThrowIfPromptToSaveCanceled()
        {
            this.ProjectDialogPromptAgent.ThrowIfPromptToSaveCanceled();
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            this.PromptToSave();
            // A cancelled save prompt throws here, so the sync runs only after the prompt is
            // accepted.
            this.ThrowIfPromptToSaveCanceled();

            this.PerformSync();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private Lps.IProjectDialogPromptService _agent;

        #endregion Fields
    }
}
