/*
 * Undoes or revokes the checkout of one or more project files. A flag passed to the prompt,
 * validation and perform methods selects revoke, which accepts files in CheckedOut or InSession
 * state, or a plain undo, which requires every file to be CheckedOutByMe. A revoke always prompts.
 * A plain undo prompts only if some file's working copy has a CRC different from the original CRC
 * stored with its pending change. The reminder service is created on first read unless set
 * beforehand, and can be set only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Projects;
using Mirilix.Windows.Tabs.Studio.Projects.PendingChanges;
using Mirilix.Windows.Tabs.Studio.Projects.Services;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Specifications;
using Mirilix.Windows.Tabs.Studio.Utilities;
using Mirilix.Windows.Tabs.Studio.Views;
using Mirilix.Windows.Properties;
using Mirilix.Studio.Client.Cache;

using Mirilix.Core.Utilities.IO;
using Mirilix.Studio.Client;

namespace Mirilix.Windows.Tabs.Studio.Workflows.Services
{
    using Redline = Mirilix.Framework.Redline;
    public class UndoCheckoutWorkflowService : IUndoCheckoutWorkflowService
    {
        private readonly IProjectContext mProjectContext;
        private readonly IEnumerable<IStudioProjectFile> mProjectFiles;
        private IRevuReminderService mRevuReminderService;

        public UndoCheckoutWorkflowService(IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles)
        {
            this.mProjectContext = pProjectContext;
            this.mProjectFiles = pProjectFiles;
        }

        /// <summary>
        /// Null, a second assignment, or any assignment after the default was created throws
        /// InvalidOperationException.
        /// </summary>
        public IRevuReminderService RevuReminderAgent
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

        public void PromptToDiscardChanges(bool pRevokeCheckout)
        {
            // Revoke always shows the revoke prompt. A plain undo shows the undo prompt only when
            // a file has changes; with no changes nothing is shown, so no cancel can be recorded.
            if (pRevokeCheckout)
            {
                this.RevuReminderAgent.RevokeCheckoutPrompt();
            }
            else if (HasChangesInAnyCheckedOutFile())
            {
                this.RevuReminderAgent.UndoCheckoutPrompt();
            }
        }

        private bool HasChangesInAnyCheckedOutFile()
        {
            IPendingChangesService pcService = this.mProjectContext.PendingChangesService;
            IStudioProjectFileSystem fs = this.mProjectContext.GetFileSystem();

            // A file counts as changed when it has a pending change whose stored original CRC
            // differs from the CRC of the current working copy. Files without a pending change are
            // skipped, and the loop returns at the first changed file, so later files are not
            // hashed.
            foreach (IStudioProjectFile projectFile in mProjectFiles)
            {
                // The path is looked up before the pending change, so it is computed even for a
                // file that turns out to have none.
                String workingCopyPath = fs.GetWorkingCopyPathFor(projectFile);
                Mirilix.Studio.Client.Cache.Metadata.PendingChangeItemMetadata pc = pcService.GetPendingChange(projectFile.ID);

                if (pc != null && pc.OriginalCRC != CRC32.CalculateCRC(workingCopyPath))
                {
                    return true;
                }
            }

            return false;
        }

        public void ThrowIfDiscardChangesCanceled()
        {
            // Queries the undo-checkout prompt's cancel state. This is the same call whether
            // PromptToDiscardChanges showed the undo prompt or the revoke prompt.
            this.RevuReminderAgent.ThrowIfUndoCheckoutPromptCanceled();
        }

        public void PerformUndoCheckout(bool pRevokeCheckout)
        {
            UndoCheckOutOnProjectFilesModel ocofpfm = new UndoCheckOutOnProjectFilesModel(this.mProjectContext, this.mProjectFiles, pRevokeCheckout);
            // More than one file uses the dual progress view, while one file or none uses the
            // plain view. The revoke flag goes to the model unchanged.
            if (this.mProjectFiles.Count() > 1)
            {
                using (DualProgressTaskView ptv = new DualProgressTaskView(ocofpfm))
                {
                    ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
            else
            {
                using (ProgressTaskView ptv = new ProgressTaskView(ocofpfm))
                {
                    ptv.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
        }

        public bool ValidateCheckout(bool pRevokeCheckout)
        {
            if (pRevokeCheckout)
            {
                // Revoke accepts CheckedOut and InSession. For example, one CheckedOut file and
                // one InSession file pass here but fail the plain undo branch, which needs every
                // file CheckedOutByMe.
                HashSet<ProjectFileState> validStates = new HashSet<ProjectFileState>();
                validStates.Add(ProjectFileState.CheckedOut);
                validStates.Add(ProjectFileState.InSession);

                bool result = true;
                // An empty sequence fails in both branches, because Any must be true before the
                // short-circuited All check runs.
                result = result && mProjectFiles.Any();
                result = result && mProjectFiles.All(p => validStates.Contains(p.State));

                return result;
            }
            else
            {
                bool result = true;
                result = result && mProjectFiles.Any();
                result = result && mProjectFiles.All(a => a.State == ProjectFileState.CheckedOutByMe);

                return result;
            }
        }
    }
}
