using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    /// <summary>
    /// Represents a workflow responsible for showing the revision history of a project file.
    /// </summary>
    internal class ShowVersionHistoryWorkflow : IShowVersionHistoryWorkflow, IWorkflow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ShowVersionHistoryWorkflow"/> class.
        /// Based on the provided <paramref name="pProjectContext"/> and <paramref name="pProjectFile"/>,
        /// this constructor resolves an executable instance of the <see cref="IShowVersionHistoryWorkflow"/>.
        /// </summary>
        /// <param name="pProjectContext">
        /// The project to which the <paramref name="pProjectFile"/> belongs.
        /// </param>
        /// <param name="pProjectFile">
        /// The project file for which this specific workflow is based on.
        /// </param>
        public ShowVersionHistoryWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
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
        /// Gets or sets the <see cref="IProjectFileRevisionRepository"/> that supports the retrieval of
        /// revision descriptions associated with a project file.
        /// </summary>
        public IProjectFileRevisionRepository ProjectItemHistoryRepository
        {
            get
            {
                if (_repository == null)
                {
                    _repository = new ProjectFileRevisionRepository();
                }
                return _repository;
            }
            set
            {
                // Unlike the other injectable services in this code, a null value throws
                // InvalidOperationException, not ArgumentNullException.
                if (value == null)
                {
                    throw new System.InvalidOperationException();
                }
                if (_repository != null)
                {
                    throw new System.InvalidOperationException();
                }
                _repository = value;
            }
        }

        /// <summary>
        /// Throws an exception if the current state of the executed workflow is unable to support its purpose.
        /// </summary>
        public void ThrowIfNotReady()
        {
            // The file info is refreshed before the history dialog builds its model.
            _projectContext.UpdateProjectFileInfo(_projectFile);
        }

        /// <summary>
        /// Perform the logic responsible for showing a revision history of a project file.
        /// </summary>
        public void PerformShowVersionHistory()
        {
            // The model is built from the context and the file; the repository property is not
            // passed to it.
            ProjectFileRevisionModel model = new ProjectFileRevisionModel(_projectContext, _projectFile);
            using (DialogProjectFileRevision dialog = new DialogProjectFileRevision(model))
            {
                dialog.ShowDialog(Framework.Redline.Core.DMSManager.ParentForm);
            }
        }

        #region IWorkflow implementation

        /// <summary>
        /// Executes the task associated to the instance of this <see cref="IWorkflow"/>.
        /// </summary>
        public void Execute()
        {
            ThrowIfNotReady();
            PerformShowVersionHistory();
        }

        #endregion IWorkflow implementation

        #region Fields

        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;
        private IProjectFileRevisionRepository _repository;

        #endregion Fields
    }
}
