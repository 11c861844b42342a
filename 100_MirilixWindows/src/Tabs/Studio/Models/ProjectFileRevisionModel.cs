/*
 * Lists the revision history of one project file and lets the caller open or restore a chosen
 * revision. Revision lists come from a repository, which by default is a
 * ProjectFileRevisionRepository. Each list, newest first, goes to subscribers through
 * RevisionRefreshEvent. Opening or restoring wraps the matching workflow in a SafeWorkflowContext,
 * runs it, and then reloads the history, so subscribers see the list after the action.
 */
using System;
using System.Collections.Generic;
using Mirilix.Studio.Client;
using Mirilix.Windows.Tabs.Studio.Workflows;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    public class ProjectFileRevisionModel : IProjectFileRevisionModel
    {
        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;

        private IProjectFileRevisionRepository _repository;
        
        public ProjectFileRevisionModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        public IProjectContext ProjectContext { get { return _projectContext; } }
        public IProjectFileRevisionRepository Repository
        {
            get
            {
                // Created on first read unless a repository was set earlier.
                return _repository ?? (_repository = new ProjectFileRevisionRepository());
            }
            set
            {
                // The setter accepts a single non-null repository, and only before the first read
                // creates the default one.
                if (value == null)
                    throw new InvalidOperationException();
                if (_repository != null)
                    throw new InvalidOperationException();
                _repository = value;
            }
        }

        public event EventHandler<RevisionRefreshEventArgs> RevisionRefreshEvent;

        protected virtual void RaiseRevisionRefreshEvent(IEnumerable<IProjectFileRevision> revisions)
        {
            // The handler is copied to a local first, so a subscriber that leaves between the null
            // check and the call cannot cause a null invocation.
            var tmp = RevisionRefreshEvent;
            if (tmp != null)
            {
                tmp(this, new RevisionRefreshEventArgs(revisions));
            }
        }

        public void UpdateRevisions()
        {
            var revisions = Repository.GetHistoryInDescendingOrder(_projectFile);
            RaiseRevisionRefreshEvent(revisions);
        }

        public void OpenRevision(IProjectFileRevision target)
        {
            IWorkflow workflow = new OpenRevisionWorkflow(_projectContext, target);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
            // The history is reloaded and sent to subscribers after the workflow's Execute call
            // returns.
            UpdateRevisions();
        }

        public void RestoreRevision(IProjectFileRevision target)
        {
            IWorkflow workflow = new RestoreRevisionWorkflow(_projectContext, target);
            workflow = new SafeWorkflowContext(workflow);
            workflow.Execute();
            UpdateRevisions();
        }
    }
}
