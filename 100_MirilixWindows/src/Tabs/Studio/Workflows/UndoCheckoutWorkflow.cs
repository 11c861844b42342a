using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Utilities;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Tabs.Studio.Dialogs;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects;

namespace Mirilix.Windows.Tabs.Studio.Workflows
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using IStudioProjectFile = Mirilix.Studio.Client.IStudioProjectFile;
    using Redline = Mirilix.Framework.Redline;
    /// <summary>
    /// Workflow that undoes or revokes the checkout of one or more project files, optionally
    /// warning first when a local working copy differs from the checked-out original.
    /// </summary>
    class UndoCheckoutWorkflow : IUndoCheckoutWorkflow
    {
        private readonly IProjectContext _projectContext;
        private readonly IEnumerable<IStudioProjectFile> _projectFiles;
        private readonly bool _revokeCheckout;
        private bool? _enableSilentCheckout;
        private IRevuReminderService _revuReminderService;

        #region Constructor

        /// <summary>
        /// Requires a non-null context and at least one file, with no null entries. The same revoke
        /// flag passed here is what Execute uses.
        /// </summary>
        public UndoCheckoutWorkflow(IProjectContext pProjectContext, bool pRevokeCheckout, params IStudioProjectFile[] pProjectFiles)
        {
            if (pProjectContext == null)
            {
                throw new ArgumentNullException("pProjectContext");
            }
            if (pProjectFiles == null)
            {
                throw new ArgumentNullException("pProjectFiles");
            }
            // An empty params call yields a zero-length array rather than null, so it needs its
            // own check.
            if (pProjectFiles.Count() < 1)
            {
                throw new ArgumentException("Requires at least one IStudioProjectFile.");
            }
            else
            {
                for (int index = 0; index < pProjectFiles.Count(); index++)
                {
                    if (pProjectFiles[index] == null)
                    {
                        throw new ArgumentException("Null IStudioProjectFile references are not supported.");
                    }
                }
            }

            _projectContext = pProjectContext;
            _projectFiles = pProjectFiles;
            _revokeCheckout = pRevokeCheckout;
        }

        #endregion

        #region IUndoCheckoutWorkflow

        /// <summary>
        /// Sets whether to suppress any prompts about discarding changes upon
        /// check-in. This flag should only be set through unit tests.
        /// </summary>
        public bool EnableSilentCheckout
        {
            get
            {
                // Reading the value fixes it at false, so a later set throws. Tests must set it
                // before anything reads it.
                if (!_enableSilentCheckout.HasValue)
                {
                    _enableSilentCheckout = false;
                }
                return _enableSilentCheckout.Value;
            }
            set
            {
                // The flag can be assigned only once. A second set, or a set after a read, throws.
                if (_enableSilentCheckout.HasValue)
                {
                    throw new InvalidOperationException();
                }
                _enableSilentCheckout = value;
            }
        }

        /// <summary>
        /// Gets or sets the Revu Reminder Service object. This must be
        /// set prior to calling the PromptToDiscardChanges method.
        /// This object is optional. If it is not set, then the workflow
        /// will create a new revu reminder service object.
        /// This property should only be set in the unit test scenario.
        /// </summary>
        public IRevuReminderService RevuReminderAgent
        {
            get
            {
                // Lazily creates the real service on first read. After that the setter rejects any
                // replacement, so a test double must be assigned before the first read.
                if (_revuReminderService == null)
                {
                    _revuReminderService = new RevuReminderService();
                }
                return _revuReminderService;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (_revuReminderService != null)
                {
                    throw new InvalidOperationException();
                }
                _revuReminderService = value;
            }
        }

        /// <summary>
        /// Shows a reminder message to the user and prompts the user to exit.
        /// If the user chooses to exit, then the application will
        /// shut down and the code that invoked this command will
        /// not continue execution.
        /// </summary>
        /// <param name="pRevokeCheckout">If revoking the checkout of the file, a different message is shown.</param>
        public void PromptToDiscardChanges(bool pRevokeCheckout)
        {
            // A revoke always shows its prompt. An undo prompts only when some working copy has
            // changed.
            if (pRevokeCheckout)
            {
                RevuReminderAgent.RevokeCheckoutPrompt();
            }
            else if (AnyFilesRequiringPromptToDiscard())
            {
                RevuReminderAgent.UndoCheckoutPrompt();
            }
        }

        /// <summary>
        /// True when any file with a pending change has a working copy whose CRC no longer matches
        /// the CRC recorded at checkout. Files with no pending change are skipped.
        /// </summary>
        private bool AnyFilesRequiringPromptToDiscard()
        {
            var pendingChangesService = _projectContext.PendingChangesService;
            var fileSystem = _projectContext.GetFileSystem();

            foreach (var file in _projectFiles)
            {
                var localPath = fileSystem.GetWorkingCopyPathFor(file);
                var pendingChange = pendingChangesService.GetPendingChange(file.ID);
                if (pendingChange == null)
                {
                    continue;
                }
                // A CRC mismatch means local edits would be lost by undoing, so the first mismatch
                // is enough and stops the scan.
                if (pendingChange.OriginalCRC != CRC32.CalculateCRC(localPath))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// If the reminder service is in the middle of prompting the user
        /// for exiting, this function will wait for the user to make a decision.
        /// If the user does not choose to exit, then this function throws
        /// an OperationCanceledException.
        /// </summary>
        public void ThrowIfDiscardChangesCanceled()
        {
            RevuReminderAgent.ThrowIfUndoCheckoutPromptCanceled();
        }

        /// <summary>
        /// Performs the Undo Checkout or Revoke Checkout command on the project files.
        /// </summary>
        /// <param name="pRevokeCheckout">True to revoke the checkout; False to undo the check out</param>
        public void PerformUndoCheckout(bool pRevokeCheckout)
        {
            UndoCheckOutOnProjectFilesModel model = new UndoCheckOutOnProjectFilesModel(_projectContext, _projectFiles, pRevokeCheckout);

            // More than one file gets the dual progress view with details. A single file gets the
            // simpler view. Both run the same model.
            if (_projectFiles.Count() > 1)
            {
                // multiple-project-files scenario (displays dual progress bars with DetailsView button)
                using (DualProgressTaskView progressTaskView = new DualProgressTaskView(model))
                {
                    progressTaskView.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
            else
            {
                // single-project-file scenario (displays a single progress bar)
                using (ProgressTaskView progressTaskView = new ProgressTaskView(model))
                {
                    progressTaskView.ShowDialog(Redline.Core.DMSManager.ParentForm, StudioConfig.Instance.ShowDialogDelay);
                }
            }
        }

        /// <summary>
        /// Prior to performing the undo checkout, this function can be
        /// called to validate that the work can be performed.
        /// </summary>
        /// <returns>True if the checkout of the project files can be undone or revoked, false otherwise.</returns>
        public bool ValidateCheckout(bool pRevokeCheckout)
        {
            bool isAllowed = false;
            // Both branches require a non-empty set where every file is in an allowed state. A
            // single file in another state blocks the whole operation.
            if (pRevokeCheckout)
            {
                //Allowed to revoke if all of the files are CheckedOutByOthers or LocalCheckout
                var validStates = new HashSet<ProjectFileState>();
                validStates.Add(ProjectFileState.CheckedOut);
                validStates.Add(ProjectFileState.LocalCheckout);

                isAllowed = true;
                // Any() is checked explicitly because All() returns true on an empty sequence.
                isAllowed = isAllowed && _projectFiles.Any();
                isAllowed = isAllowed && _projectFiles.All(p => validStates.Contains(p.State));
            }
            else
            { 
                isAllowed = true;
                isAllowed = isAllowed && _projectFiles.Any();
                isAllowed = isAllowed && _projectFiles.All(a => (a.State == ProjectFileState.CheckedOutByMe));
            }
            return isAllowed;
        }

        public void Execute()
        {
            if (!ValidateCheckout(_revokeCheckout))
            {
                // Files in the wrong state end the workflow silently, before any prompt is shown.
                return; // nothing to do
            }

            // The order matters here. The prompt may be left pending, and the throw waits for the
            // user's answer, so the undo runs only if the user did not cancel.
            if (!EnableSilentCheckout)
            {
                PromptToDiscardChanges(_revokeCheckout);
                ThrowIfDiscardChangesCanceled();
            }
            PerformUndoCheckout(_revokeCheckout);
        }

        #endregion
    }
}
