/*
 * Runs the edit-offline workflow for one project file. The constructor makes a single
 * ProjectFileToken that every later call reuses. Three collaborators, for marshalling, reminders
 * and the transition itself, are created on first read and can be replaced once beforehand.
 * ThrowIfNotReady requires the project copy to be ready, and the conflict prompt and its cancel
 * check go to the reminder agent. PerformOfflineEdit asks the transition to edit offline and then
 * to update the active document.
 */
namespace Mirilix.Windows.Tabs.Studio.Services
{
    using System;
    using Mirilix.Windows.Properties;
    using Mirilix.Windows.Tabs.Studio.Models;
    using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
    using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

    public class EditOfflineWorkflowService : IEditOfflineWorkflowService
    {
        private readonly IProjectContext m_oProjectContext;
        private readonly IProjectFile m_oProjectFile;

        private IRevuReminderService m_oReminderAgent = null;
        private IEditOfflineFileTransition m_oEditOfflineAgent = null;
        private IProjectFileMarshallingService m_oMarhsallingAgent = null;
        /// <summary>
        /// Shared by both steps of PerformOfflineEdit, so any state the first call leaves on the
        /// token is seen by the second.
        /// </summary>
        private IProjectFileToken m_oProjectFileToken;

        public EditOfflineWorkflowService(IProjectContext pProjectContext, IProjectFile pProjectFile)
        {
            this.m_oProjectContext = pProjectContext;
            this.m_oProjectFile = pProjectFile;
            this.m_oProjectFileToken = new ProjectFileToken(this.m_oProjectFile);
        }

        /// <summary>
        /// All three agent properties follow one rule: the getter fills the field with a default on
        /// first read, and the setter throws on null or once the field is filled. A replacement
        /// must therefore be set before the first read, including any read made by the workflow
        /// methods below.
        /// </summary>
        public IProjectFileMarshallingService Marshal
        {
            get
            {
                if (this.m_oMarhsallingAgent == null)
                {
                    this.m_oMarhsallingAgent = new ProjectFileMarshallingService(this.m_oProjectContext);
                }

                return this.m_oMarhsallingAgent;
            }

            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (this.m_oMarhsallingAgent != null)
                {
                    throw new InvalidOperationException();
                }

                this.m_oMarhsallingAgent = value;
            }
        }

        public IRevuReminderService ReminderAgent
        {
            get
            {
                if (this.m_oReminderAgent == null)
                {
                    this.m_oReminderAgent = new RevuReminderService();
                }

                return this.m_oReminderAgent;
            }

            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (this.m_oReminderAgent != null)
                {
                    throw new InvalidOperationException();
                }

                this.m_oReminderAgent = value;
            }
        }

        public IEditOfflineFileTransition EditOfflineAgent
        {
            get
            {
                if (this.m_oEditOfflineAgent == null)
                {
                    // The default transition shares this service's project context.
                    this.m_oEditOfflineAgent = new ActiveEditOfflineFileTransition(this.m_oProjectContext);
                }

                return this.m_oEditOfflineAgent;
            }

            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (this.m_oEditOfflineAgent != null)
                {
                    throw new InvalidOperationException();
                }

                this.m_oEditOfflineAgent = value;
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
            // EditOffline runs before UpdateActiveDocument, on the same agent instance and with
            // the same token.
            this.EditOfflineAgent.EditOffline(this.m_oProjectFileToken);
            this.EditOfflineAgent.UpdateActiveDocument(this.m_oProjectFileToken);
        }

        public void ThrowIfNotReady()
        {
            // Only the project copy's readiness is checked, and a false result becomes an
            // InvalidOperationException carrying the file name.
            if (!this.Marshal.IsProjectCopyReady(this.m_oProjectFile))
            {
                throw new InvalidOperationException(
                        string.Format(
                            Resources.ErrUnableToEditXOffline,
                            this.m_oProjectFile.Name));
            }
        }
    }
}
