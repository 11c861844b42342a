using System;
using System.Collections.Generic;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using Mirilix.Windows.Tabs.Studio.Workflows;
using Mirilix.Windows.Tabs.Studio.Workflows.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    public class ProjectFileRevisionModel : IProjectFileRevisionModel, IModel
    {
        public event Action<RevisionRefreshEventArgs> RevisionRefreshEvent;

        private readonly IProjectContext _mProjectContext;
        private readonly IProjectFile _mProjectFile;
        private IProjectFileRevisionRepository _mRepository;

        /// <summary>
        /// Construct.
        /// </summary>
        /// <param name="pProjectContext">The project context.</param>
        /// <param name="pProjectFile">The file.</param>
        public ProjectFileRevisionModel(IProjectContext pProjectContext, IProjectFile pProjectFile)
            : base()
        {
            _mProjectContext = pProjectContext;
            _mProjectFile = pProjectFile;
        }

        /// <summary>
        /// Gets the project context initialized from the constructor.
        /// </summary>
        public IProjectContext ProjectContext
        {
            get { return _mProjectContext; }
        }

        /// <summary>
        /// Gets or sets the IProjectFileRevisionRepository use to get the history
        /// of the file to restore.
        /// </summary>
        public IProjectFileRevisionRepository Repository
        {
            get
            {
                if (_mRepository == null)
                    _mRepository = new Models.ProjectFileRevisionRepository(_mProjectContext);

                return _mRepository;
            }
            set
            {
                if (value == null)
                    throw new InvalidOperationException();
                if (_mRepository != null)
                    throw new InvalidOperationException();

                _mRepository = value;
            }
        }

        /// <summary>
        /// Raises the refresh event.
        /// </summary>
        /// <param name="revisions">The revisions to report.</param>
        protected void RaiseRevisionRefreshEvent(IEnumerable<IProjectFileRevision> revisions)
        {
            if (this.RevisionRefreshEvent != null)
                this.RevisionRefreshEvent(new RevisionRefreshEventArgs(revisions));
        }

        /// <summary>
        /// Updates revisions.
        /// </summary>
        public void UpdateRevisions()
        {
            var history = Repository.GetHistoryInDescendingOrder(_mProjectFile);

            RaiseRevisionRefreshEvent(history);
        }

        /// <summary>
        /// Executes the open revision workflow.
        /// </summary>
        public void OpenRevision(IProjectFileRevision target)
        {
            IWorkflow openRevisionWorkflow = new OpenRevisionWorkflow(_mProjectContext, target);
            openRevisionWorkflow = new SafeWorkflowContext(openRevisionWorkflow);

            openRevisionWorkflow.Execute();

            UpdateRevisions();
        }

        /// <summary>
        /// Executes the restore revision workflow.
        /// </summary>
        public void RestoreRevision(IProjectFileRevision target)
        {
            IWorkflow restoreRevisionWorkflow = new RestoreRevisionWorkflow(_mProjectContext, target);
            restoreRevisionWorkflow = new SafeWorkflowContext(restoreRevisionWorkflow);

            restoreRevisionWorkflow.Execute();

            UpdateRevisions();
        }
    }
}
