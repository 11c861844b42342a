/*
 * Undoes the check-out of one or more project files, with a task bar that advances per file. Task
 * subscribes the download handler for the run and reports a validating message for each file. It
 * then uses a fresh undo-checkout agent inside a ProjectFileToken to undo the check-out and update
 * the active document. When revoke mode is on, a StudioException with error code 22004 is turned
 * into an InvalidOperationException naming the file; any other StudioException is rethrown
 * unchanged. Cancellation is checked before each file, and the handler is detached in a finally
 * block.
 */
#region Imports

using Mirilix.Utilities.Collaboration;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;

#endregion

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task is actually a member, this violation is false positive")]
    public class UndoCheckOutOnProjectFilesModel : AbstractDualProgressTask
    {
        private readonly IProjectContext _projectContext;
        private readonly System.Collections.Generic.IEnumerable<IProjectFile> _projectFiles;
        /// <summary>
        /// Only when this is true does the 22004 error code get the file-specific revoke message.
        /// </summary>
        private readonly bool _revokeCheckout;
        private CancellationToken _cancelToken;

        public UndoCheckOutOnProjectFilesModel(IProjectContext pProjectContext,
                                               System.Collections.Generic.IEnumerable<IProjectFile> pProjectFiles,
                                               bool pRevokeCheckout)
        {
            _projectContext = pProjectContext;
            _projectFiles = pProjectFiles;
            _revokeCheckout = pRevokeCheckout;
        }

        /// <summary>
        /// Wraps the single file in a one-element list. The revoke flag is not assigned here, so it
        /// keeps its default of false.
        /// </summary>
        public UndoCheckOutOnProjectFilesModel(IProjectContext pProjectContext, IProjectFile pProjectFile)
        {
            _projectContext = pProjectContext;
            _projectFiles = new System.Collections.Generic.List<IProjectFile> { pProjectFile };
        }

        #region AbstractModel<IStudioProgressPanel> Implementation

        public override string CancelTitle
        {
            get { return Resources.StrCancelUndoCheckOut; }
        }

        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUndoingYourCheckOut; }
        }

        #endregion

        #region AbstractBusyTask<StudioProgressPanelModel> Implementation

        protected CancellationToken CancelToken
        {
            get { return _cancelToken; }
            private set { _cancelToken = value; }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            // Count enumerates the file sequence, and the foreach below enumerates it again.
            var totalCount = _projectFiles.Count();
            // Each file advances the task bar by an equal share. With 4 files the increment is
            // 0.25, so the reports are 0.25, 0.5, 0.75 and 1.0. With no files the increment is
            // infinite, but the loop never runs.
            var increment = 1 / (double)totalCount;
            var current = 0.0;
            CancelToken = cancelToken;

            // The handler is attached only while the task runs.
            _projectContext.DownloadProgressEvent += DownloadEventHandler;
            try
            {
                RaiseTaskMessageUpdatedEvent(String.Format("{0}...", Resources.StrUndoingCheckOutOnFiles));

                foreach (var file in _projectFiles)
                {
                    CancelToken.ThrowIfCancellationRequested();

                    RaiseOperationMessageUpdatedEvent(String.Format("{0}...", String.Format(Resources.StrValidatingX, file.Name)));

                    // A new agent is created for every file, so no agent state carries from one
                    // file to the next.
                    var agent = new ActiveUndoCheckoutFileTransition(_projectContext);

                    try
                    {
                        // The token is disposed before the catch below runs, including when
                        // UndoCheckout or UpdateActiveDocument throws.
                        using (var token = new ProjectFileToken(file))
                        {
                            agent.UndoCheckout(token);
                            agent.UpdateActiveDocument(token);
                        }
                    }
                    catch (StudioException ex)
                    {
                        // The original exception is not attached, so the caller sees only the
                        // file-specific message.
                        if (_revokeCheckout && ex.ErrorCode == 22004)
                        {
                            throw new InvalidOperationException(String.Format(Resources.ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit, file.Name));
                        }
                        // A bare throw keeps the original stack trace. Any exception stops the
                        // remaining files, and the finally block still detaches the handler.
                        throw;
                    }

                    current += increment;
                    RaiseTaskProgressUpdatedEvent(current);
                }
            }
            finally
            {
                // Runs on success, on cancellation and on any exception, so the shared context
                // stops calling this model once the run ends.
                _projectContext.DownloadProgressEvent -= DownloadEventHandler;
            }
        }

        #endregion

        #region File Upload Handlers

        /// <summary>
        /// Converts byte counts from the context into an operation-bar fraction and an "X of Y"
        /// note. The Max with 1 avoids dividing by zero when the total is 0.
        /// </summary>
        private void DownloadEventHandler(DownloadEventArgs pArgs)
        {
            var progress = pArgs.TotalBytesDownloaded / Math.Max(1, (double)pArgs.TotalBytesToDownload);
            var note = String.Format(Resources.StrXOfY, pArgs.TotalBytesDownloaded.ToByteString(),
                                     pArgs.TotalBytesToDownload.ToByteString());

            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);
            // Passes the token's cancellation state back through the event args on each report.
            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion
    }
}
