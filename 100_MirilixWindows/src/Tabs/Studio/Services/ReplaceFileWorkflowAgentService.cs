/*
 * Drives the replace-file workflow for one project file by forwarding each step to two
 * collaborators: a reminder service for the confirmation prompt and a replace-file agent for
 * choosing the file and updating the open document. Each collaborator gets a default on first use
 * unless one was injected earlier, and each workflow method is a single call whose exceptions
 * reach the caller unchanged.
 */
using System;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;

namespace Mirilix.Windows.Tabs.Studio.Services
{
    public class ReplaceFileWorkflowAgentService : IReplaceFileWorkflowAgentService
    {
        private readonly ProjectContext mProjectContext;
        private readonly ProjectFile mProjectFile;

        private IRevuReminderService mReminderAgent;
        private IReplaceFileAgentService mReplaceFileAgent;

        public ReplaceFileWorkflowAgentService(ProjectContext pProjectContext, ProjectFile pProjectFile)
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        /// <summary>
        /// The setter throws on null or when an agent already exists; since the getter stores a
        /// default ActiveReplaceFileAgentService on first read, a custom agent must be set before
        /// any workflow method runs.
        /// </summary>
        public IReplaceFileAgentService ReplaceFileAgent
        {
            get
            {
                if (mReplaceFileAgent == null)
                {   //  Default
                    mReplaceFileAgent = new ActiveReplaceFileAgentService(mProjectContext, mProjectFile);
                }

                return mReplaceFileAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mReplaceFileAgent != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mReplaceFileAgent = value;
            }
        }

        /// <summary>
        /// Same set-once rule as ReplaceFileAgent; the default is a RevuReminderService.
        /// </summary>
        public IRevuReminderService ReminderAgent
        {
            get
            {
                if (mReminderAgent == null)
                {   //  Default
                    mReminderAgent = new RevuReminderService();
                }

                return mReminderAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }

                if (mReminderAgent != null)
                {   //  Cannot override existing
                    throw new InvalidOperationException();
                }

                mReminderAgent = value;
            }
        }

        public void PromptToReplaceFile()
        {
            ReminderAgent.ReplaceFilePrompt();
        }

        /// <summary>
        /// Forwards to the reminder agent, so whether a canceled prompt stops the workflow is
        /// decided there.
        /// </summary>
        public void ThrowIfPromptToReplaceFileCanceled()
        {
            ReminderAgent.ThrowIfReplaceFilePromptCanceled();
        }

        /// <summary>
        /// The actual replacement is done by the agent's UpdateActiveDocument.
        /// </summary>
        public void PerformReplaceFile()
        {
            ReplaceFileAgent.UpdateActiveDocument();
        }

        public void PromptUserToSpecifyFile()
        {
            ReplaceFileAgent.PromptUserToSpecifyFile();
        }

        public void ThrowIfPromptUserToSpecifyFileCanceled()
        {
            ReplaceFileAgent.ThrowIfPromptUserToSpecifyFileCanceled();
        }
    }
}
