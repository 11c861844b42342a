/*
 * Replaces the content of one project file. The user is reminded and may cancel, then asked to
 * specify the replacement file and may cancel again, and PerformReplaceFile updates the active
 * document through the replace transition. Every transition call takes the same token, built from
 * the file's node in the constructor. The transition and the reminder service are created on first
 * read unless set beforehand, and each can be set only once.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    public class ReplaceFileWorkflowService : IReplaceFileWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        /// <summary>
        /// Only the token is kept, not the file, and the file's node is read once when the service
        /// is constructed.
        /// </summary>
        private readonly IProjectFileToken mProjectFileToken;

        private IRevuReminderService mRevuReminderService;
        private IReplaceFileTransition mReplaceFileTransition;

        public ReplaceFileWorkflowService(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFileToken = new ProjectFileToken(pProjectFile.FileNode());
        }

        public IReplaceFileTransition ReplaceFileAgent
        {
            get
            {
                if (this.mReplaceFileTransition == null)
                {
                    // The default transition needs the project context cast to the models' context
                    // interface. A context that lacks that interface throws InvalidCastException
                    // here.
                    this.mReplaceFileTransition = new ActiveReplaceFileTransition((Models.Abstractions.IProjectContext)mProjectContext);
                }
                return this.mReplaceFileTransition;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (this.mReplaceFileTransition != null)
                {
                    throw new InvalidOperationException();
                }
                this.mReplaceFileTransition = value;
            }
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

        public void PromptToReplaceFile()
        {
            this.ReminderAgent.ReplaceFilePrompt();
        }

        public void ThrowIfPromptToReplaceFileCanceled()
        {
            this.ReminderAgent.ThrowIfReplaceFilePromptCanceled();
        }

        public void PerformReplaceFile()
        {
            // Performs no prompt itself. It passes the same token that the specify-file prompt and
            // its cancel check receive.
            this.ReplaceFileAgent.UpdateActiveDocument(this.mProjectFileToken);
        }


        public void PromptUserToSpecifyFile()
        {
            this.ReplaceFileAgent.PromptUserToSpecifyFile(this.mProjectFileToken);
        }

        public void ThrowIfPromptUserToSpecifyFileCanceled()
        {
            // Unlike the reminder's cancel checks, which take no argument, this check is given the
            // file token.
            this.ReplaceFileAgent.ThrowIfPromptUserToSpecifyFileCanceled(this.mProjectFileToken);
        }
    }
}
