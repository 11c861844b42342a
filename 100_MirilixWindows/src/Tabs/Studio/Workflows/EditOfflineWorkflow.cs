/*
 * Switches one project file to offline editing. It checks that a project copy of the file exists,
 * warns the user about possible conflicts, stops if that warning is canceled, and then runs the
 * edit-offline transition and updates the active document. Execute calls these steps in that
 * order. A single file token, built from the file's node in the constructor, is shared by both
 * transition calls.
 */
using System;

using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    internal class EditOfflineWorkflow : IEditOfflineWorkflow
    {
        private readonly IProjectContext projectContext;
        private readonly IStudioProjectFile projectFile;
        private readonly IProjectFileToken projectFileToken;
        private IRevuReminderService reminder;
        private IEditOfflineFileTransition transition;

        public EditOfflineWorkflow(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            if (pProjectContext == null)
            {
                throw new ArgumentNullException("pProjectContext");
            }
            if (pProjectFile == null)
            {
                throw new ArgumentNullException("pProjectFile");
            }

            this.projectContext = pProjectContext;
            this.projectFile = pProjectFile;
            // The token is made once here, so the node is read at construction and not again when
            // PerformOfflineEdit runs.
            this.projectFileToken = new ProjectFileToken(this.projectFile.FileNode());
        }

        public IRevuReminderService Reminder
        {
            get
            {
                if (reminder == null)
                    reminder = new RevuReminderService();

                return reminder;
            }

            set
            {
                // Once-only injection: the getter creates a default on first read, after which a
                // set throws.
                if (value == null) 
                    throw new ArgumentNullException();

                if (this.reminder != null)
                    throw new InvalidOperationException();

                this.reminder = value;
            }
        }

        public IEditOfflineFileTransition Transition
        {
            get
            {
                if (transition == null)
                    transition = new ActiveEditOfflineFileTransition((Models.Abstractions.IProjectContext)this.projectContext);

                return transition;
            }

            set
            {
                if (value == null)
                    throw new ArgumentNullException();

                if (this.transition != null)
                    throw new InvalidOperationException();

                this.transition = value;
            }
        }

        public virtual void PromptUserOfPotentialConflicts()
        {
            this.Reminder.PotentialConflictsPrompt();
        }

        public virtual void ThrowIfPotentialConflictsCanceled()
        {
            this.Reminder.ThrowIfPotentialConflictsPromptCanceled();
        }

        public void PerformOfflineEdit()
        {
            // The edit-offline step runs first, and the active-document update that follows reuses
            // the same token.
            this.Transition.EditOffline(this.projectFileToken);
            this.Transition.UpdateActiveDocument(this.projectFileToken);
        }

        public virtual void ThrowIfNotReady()
        {
            IStudioProjectFileSystem fileSystem = this.projectContext.GetFileSystem();

            // Only the project copy is checked here, and the error message names the file.
            if (!fileSystem.IsProjectCopyReady(this.projectFile))
            {
                throw new InvalidOperationException(
                    string.Format(Properties.Resources.ErrUnableToEditXOffline, projectFile.Name));
            }
        }

        public virtual void Execute()
        {
            // Readiness is checked before the conflict warning, so an unready file never shows
            // that warning.
            this.ThrowIfNotReady();

            this.PromptUserOfPotentialConflicts();
            this.ThrowIfPotentialConflictsCanceled();

            this.PerformOfflineEdit();
        }
    }
}
