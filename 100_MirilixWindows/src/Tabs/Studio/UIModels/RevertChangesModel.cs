/*
 * Reverts one project file as a cancellable task with a single progress bar. Task stores the
 * cancellation token and posts a downloading message with the file's name. Inside one
 * ProjectFileToken, it then asks the revert agent to download the file if necessary and to update
 * the active document. The agent is created from the project context on first use unless one was
 * injected before that. CancelTitle and CancelQuestion supply the wording of the cancel prompt.
 */
#region Imports

using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Extensions;
using Mirilix.Windows.Tabs.Studio.Models;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Windows.Tabs.Studio.StudioEventArgs;
using Mirilix.Windows.Tabs.Studio.UIModels.Abstractions;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;

#endregion

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task is actually a member, this violation is false positive")]
    public class RevertChangesModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _projectContext;
        private readonly IProjectFile _projectFile;
        private IRevertChangesFileTransition _revertChangesAgent;
        private CancellationToken _cancelToken;

        public RevertChangesModel(IProjectContext pProjectContext, IProjectFile pProjectFile)
        {
            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        #region Dependencies

        /// <summary>
        /// Lazily creates an ActiveRevertChangesFileTransition from the project context on the
        /// first read. The setter takes exactly one non-null agent, and only before any read: once
        /// the getter has filled the field, a later set throws InvalidOperationException. Setting
        /// null throws too.
        /// </summary>
        public IRevertChangesFileTransition RevertChangesAgent
        {
            get
            {
                if (_revertChangesAgent == null)
                {
                    _revertChangesAgent = new ActiveRevertChangesFileTransition(_projectContext);
                }
                return _revertChangesAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (_revertChangesAgent != null)
                {
                    throw new InvalidOperationException();
                }
                _revertChangesAgent = value;
            }
        }

        #endregion

        #region AbstractModel<IStudioProgressPanel> Implementation

        public override string CancelTitle
        {
            get { return Resources.StrCancelDownload; }
        }

        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelDownloading; }
        }

        #endregion

        #region AbstractBusyTask<StudioProgressPanelModel> Implementation

        protected CancellationToken CancelToken
        {
            get { return _cancelToken; }
            set { _cancelToken = value; }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            // Stored in a property so that members other than Task can read this run's
            // cancellation state.
            CancelToken = cancelToken;

            RaiseOperationMessageUpdatedEvent(String.Format(Resources.StrDownloadingDot3X, _projectFile.Name));

            // Both agent calls share this one token. It is disposed after both return, or as soon
            // as either one throws.
            using (var token = new ProjectFileToken(_projectFile))
            {
                // The order is download first, then document update. If DownloadIfNecessary
                // throws, UpdateActiveDocument is never reached.
                RevertChangesAgent.DownloadIfNecessary(token);
                RevertChangesAgent.UpdateActiveDocument(token);
            }
        }

        #endregion

        #region File Upload Handlers

        private void DownloadEventHandler(DownloadEventArgs pArgs)
        {
            var progress = pArgs.TotalBytesDownloaded / Math.Max(1, (double)pArgs.TotalBytesToDownload);
            var note = String.Format(Resources.StrXOfY, pArgs.TotalBytesDownloaded.ToByteString(),
                                     pArgs.TotalBytesToDownload.ToByteString());

            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);
            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion
    }
}
