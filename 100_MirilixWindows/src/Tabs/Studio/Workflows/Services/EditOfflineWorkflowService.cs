/*
 * Switches one project file to offline editing. ThrowIfNotReady requires a ready project copy,
 * PromptUserOfPotentialConflicts and ThrowIfPotentialConflictsCanceled warn the user and stop on a
 * cancel, and PerformOfflineEdit runs the edit-offline transition and then updates the active
 * document. Both transition calls use a single file token built in the constructor from the file's
 * node. The reminder service and the transition are created on first read unless set beforehand,
 * and each can be set only once.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class EditOfflineWorkflowService : IEditOfflineWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;

        private IRevuReminderService mRevuReminderService;
        private IEditOfflineFileTransition mEditOfflineFileTransition;
        private IStudioProjectFileSystem mProjectFilesSystem;
        private IProjectFileToken mProjectFileToken;

        public EditOfflineWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFile = pProjectFile;
            // Built eagerly, so the file's node is read at construction time, and both transition
            // calls share this one token.
            this.mProjectFileToken = new ProjectFileToken(this.mProjectFile.FileNode());
        }

        /// <summary>
        /// Null, a second assignment, or any assignment after the default was created throws
        /// InvalidOperationException.
        /// </summary>
        public IRevuReminderService ReminderAgent
        {
            get
            {
                if (this.mRevuReminderService == null)
                {
                    this.mRevuReminderService = new RevuReminderService();
                }
                return this.mRevuReminderService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (this.mRevuReminderService != null)
                {
                    throw new InvalidOperationException();
                }
                this.mRevuReminderService = value;
            }
        }

        public IEditOfflineFileTransition EditOfflineAgent
        {
            get
            {
                if (this.mEditOfflineFileTransition == null)
                {
                    // The default transition needs the project context cast to the models' context
                    // interface. A context object that does not implement that interface makes
                    // this first read throw InvalidCastException.
                    this.mEditOfflineFileTransition = new ActiveEditOfflineFileTransition((Models.Abstractions.IProjectContext)mProjectContext);
                }
                return this.mEditOfflineFileTransition;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (this.mEditOfflineFileTransition != null)
                {
                    throw new InvalidOperationException();
                }
                this.mEditOfflineFileTransition = value;
            }
        }

        public void PromptUserOfPotentialConflicts()
        {
            this.ReminderAgent.PotentialConflictsPrompt();
        }

        public void ThrowIfPotentialConflictsCanceled()
        {
            this.ReminderAgent.ThrowIfPotentialConflictsPromptCanceled();
        }

        public void PerformOfflineEdit()
        {
            // The offline edit runs before the active-document update, so the update follows it.
            // An exception from EditOffline skips the update.
            this.EditOfflineAgent.EditOffline(this.mProjectFileToken);
            this.EditOfflineAgent.UpdateActiveDocument(this.mProjectFileToken);
        }

        public void ThrowIfNotReady()
        {
            IStudioProjectFileSystem fs = mProjectContext.GetFileSystem();
            // Only the project copy is checked here. The check-in workflow checks the working copy
            // instead.
            if (!fs.IsProjectCopyReady(this.mProjectFile))
            {
                throw new InvalidOperationException(string.Format(Resources.ErrUnableToEditXOffline, this.mProjectFile.Name));
            }
        }
    }
}
