/*
 * Discards local changes for one or more project files. The user is first asked to confirm, a
 * canceled prompt throws, and then each file is passed through a discard transition that updates
 * its active document. Execute runs these three steps in that order. The reminder service and the
 * discard transition are created lazily on first read, or injected once beforehand through their
 * setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;

using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    internal class DiscardChangesWorkflow : IDiscardChangesWorkflow
    {
        private readonly IProjectContext projectContext;
        private readonly IEnumerable<IStudioProjectFile> projectFiles;
        private IDiscardChangesFileTransition discardChangesAgent;
        private IRevuReminderService revuReminder;

        /// <summary>
        /// Same validation as checkout: a null context, a null or empty array, or a null entry
        /// throws.
        /// </summary>
        public DiscardChangesWorkflow(IProjectContext pProjectContext, params IStudioProjectFile[] pProjectFiles)
        {
            if (pProjectContext == null)
            {
                throw new ArgumentNullException("pProjectContext");
            }
            if (pProjectFiles == null)
            {
                throw new ArgumentNullException("pProjectFiles");
            }
            if (pProjectFiles.Count() < 1)
            {
                throw new ArgumentException("Requires at least one IStudioProjectFile.");
            }
            for (int i = 0; i < pProjectFiles.Count(); i++)
            {
                if (pProjectFiles[i] == null)
                {
                    throw new ArgumentException("Null IStudioProjectFile references are not supported.");
                }
            }

            this.projectContext = pProjectContext;
            this.projectFiles = pProjectFiles;
        }

        public IDiscardChangesFileTransition DiscardChangesAgent
        {
            get
            {
                // The default transition is bound to this workflow's project context.
                if (discardChangesAgent == null)
                    discardChangesAgent = new ActiveDiscardChangesFileTransition(this.projectContext);

                return discardChangesAgent;
            }

            set
            {
                // Once-only injection: a null value, or a set after the first read has created the
                // default, throws InvalidOperationException.
                if (value == null)
                    throw new InvalidOperationException();

                if (discardChangesAgent != null)
                    throw new InvalidOperationException();

                discardChangesAgent = value;
            }
        }

        public IRevuReminderService RevuReminder
        {
            get
            {
                if (revuReminder == null)
                    revuReminder = new RevuReminderService();

                return revuReminder;
            }

            set
            {
                if (value == null)
                    throw new InvalidOperationException();

                if (revuReminder != null)
                    throw new InvalidOperationException();

                revuReminder = value;
            }
        }
        
        public virtual void PromptToDiscardChanges()
        {
            RevuReminder.DiscardChangesPrompt();
        }
        
        public virtual void ThrowIfPromptToDiscardChangesCanceled()
        {
            // Called after PromptToDiscardChanges; the reminder service decides whether that
            // prompt was canceled.
            RevuReminder.ThrowIfDiscardChangesPromptCanceled();
        }
        
        public virtual void PerformDiscardChanges()
        {
            // Files are handled one after another. An exception on one file leaves the files
            // already processed discarded and skips the rest.
            foreach (var projectFile in projectFiles)
            {
                // Each file gets its own token, which is disposed as soon as its active document
                // has been updated.
                using (var transferProjectFile = CreateProjectFileToken(projectFile))
                {
                    DiscardChangesAgent.UpdateActiveDocument(transferProjectFile);
                }
            }
        }

        public virtual IProjectFileToken CreateProjectFileToken(IStudioProjectFile pProjectFile)
        {
            // The token wraps the node returned by the file's FileNode.
            return new ProjectFileToken(pProjectFile.FileNode());
        }

        public virtual void Execute()
        {
            // Nothing is discarded until the user has confirmed.
            this.PromptToDiscardChanges();
            this.ThrowIfPromptToDiscardChangesCanceled();

            this.PerformDiscardChanges();
        }
    }
}
