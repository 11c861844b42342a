/*
 * Brings every out-of-date file in the project up to date as a task with two progress levels. Task
 * subscribes the download handler, then refreshes project info and the folder hierarchy while the
 * task bar shows a marquee. It collects the files whose ComputeSyncState is OutOfDate and passes
 * each one to the sync agent, while a continuous task bar advances once per file. Meanwhile the
 * handler drives the operation bar and the note from byte counts. Cancellation is checked between
 * phases and before each file. The handler is unsubscribed in a finally block whether the run
 * completes, is cancelled or throws.
 */
#region Imports

using Mirilix.Studio.Client.Cache;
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
using System.Linq;
using System.Threading;
using System.Windows.Forms;

#endregion

namespace Mirilix.Windows.Tabs.Studio.UIModels
{
    [SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable", Justification = "Task is actually a member, this violation is false positive")]
    public class SyncModel : AbstractDualProgressTask
    {
        private readonly IProjectContext _projectContext;
        private ISyncFileTransition _agent;
        private CancellationToken _cancelToken;

        public SyncModel(IProjectContext pProjectContext)
        {
            _projectContext = pProjectContext;
        }

        #region AbstractModel<IStudioProgressPanel> Implementation

        public override string CancelTitle
        {
            get { return Resources.StrCancelSync; }
        }
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToStopTheSyncProcess; }
        }

        #endregion

        #region AbstractBusyTask<StudioProgressPanelModel> Implementation

        /// <summary>
        /// Set at the start of Task and read by DownloadEventHandler, which can fire while a
        /// download is in progress.
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return _cancelToken; }
            set { _cancelToken = value; }
        }

        /// <summary>
        /// Lazily creates an ActiveSyncFileTransition on the first read. An injected agent must be
        /// non-null and set before any read; otherwise the setter throws InvalidOperationException.
        /// </summary>
        public ISyncFileTransition Agent
        {
            get
            {
                if (_agent == null)
                {
                    _agent = new ActiveSyncFileTransition(_projectContext);
                }
                return _agent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (_agent != null)
                {
                    throw new InvalidOperationException();
                }
                _agent = value;
            }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;

            // Subscribed for the duration of this run; each download progress report from the
            // context reaches this handler.
            _projectContext.DownloadProgressEvent += DownloadEventHandler;
            try
            {
                RaiseTaskMessageUpdatedEvent(String.Format("{0}...", Resources.StrGatheringInformationAboutYourProject));
                // The marquee covers the phases with no countable work. It is switched to
                // Continuous once the file list, and so the count, is known.
                RaiseTaskProgressStyleUpdatedEvent(ProgressBarStyle.Marquee);

                // We only need to update if once, at the beginning
                RaiseOperationMessageUpdatedEvent(String.Format("{0}...", Resources.StrUpdatingProjectInformation));
                // Project info is refreshed once per run, before the hierarchy refresh and the
                // out-of-date query that follow.
                _projectContext.UpdateProjectInfo();

                // Refresh the project, this prevents a possible concurrency issues where a sync action is called...
                // ...and another client has deleted a project file.
                CancelToken.ThrowIfCancellationRequested();

                RaiseOperationMessageUpdatedEvent(String.Format("{0}...", Resources.StrRefreshingHierarchy));
                // Refreshes the contents of the folder with ID 0 before the traversal below starts
                // from that same ID, so the sync-state check sees the current file set.
                _projectContext.RefreshFolderContents(_projectContext.FindFolderByID(0), false, true);

                // Cancellation is honoured after each preparation phase. A cancel request surfaces
                // as OperationCanceledException, and the finally block still unsubscribes the
                // handler.
                CancelToken.ThrowIfCancellationRequested();

                // Query all files out of date
                var toSync =
                    _projectContext.DepthFirstTraversal(0).OfType<IProjectFile>()
                                   .Where(x => x.ComputeSyncState(_projectContext) == SyncState.OutOfDate).ToList();

                RaiseTaskProgressStyleUpdatedEvent(ProgressBarStyle.Continuous);
                // The inner Format appends "..." to the resource text, and the outer Format fills
                // in the file count. For example, 3 files give the resource text with 3
                // substituted, followed by "...".
                RaiseTaskMessageUpdatedEvent(String.Format(String.Format("{0}...", Resources.StrSynchronizingXFiles), toSync.Count));
                // Resets the task bar to 0 before the loop. With no files to sync, the loop is
                // skipped and the bar jumps straight to 1 below.
                RaiseTaskProgressUpdatedEvent(0);

                var max = toSync.Count;
                for (var i = 0; i < max; i++)
                {
                    CancelToken.ThrowIfCancellationRequested();

                    var item = toSync[i];

                    // Each file gets its own token, which is disposed in the finally block even if
                    // the download or the document update throws.
                    ProjectFileToken pToken = new ProjectFileToken(item);

                    try
                    {
                        RaiseOperationMessageUpdatedEvent(String.Format(Resources.StrDownloadingDot3X, pToken.ProjectFile.Name));

                        Agent.DownloadIfNecessary(pToken);
                        Agent.UpdateActiveDocument(pToken);
                    }
                    finally
                    {
                            if (pToken != null)
                            {
                                pToken.Dispose();
                            }
                    }

                    // Reports the fraction of files done after each one. With 4 files the values
                    // are 0.25, 0.5, 0.75 and 1.0.
                    RaiseTaskProgressUpdatedEvent((i + 1) / (double)max);
                }

                RaiseTaskProgressUpdatedEvent(1);
            }
            finally
            {
                // Detaching here keeps download reports from a later operation on the shared
                // context from reaching this finished model.
                _projectContext.DownloadProgressEvent -= DownloadEventHandler;
            }
        }

        #endregion

        #region File Upload Handlers

        protected void DownloadEventHandler(DownloadEventArgs pArgs)
        {
            // Math.Max keeps the divisor at least 1, so a zero-byte total yields 0 instead of a
            // division by zero. For example, 512 of 2048 bytes gives 0.25.
            var progress = (double)pArgs.TotalBytesDownloaded / Math.Max(1, pArgs.TotalBytesToDownload);
            var note = String.Format(Resources.StrXOfY, pArgs.TotalBytesDownloaded.ToByteString(), pArgs.TotalBytesToDownload.ToByteString());

            RaiseOperationProgressUpdatedEvent(progress);
            RaiseNoteMessageUpdatedEvent(note);
            // Copies the token's cancellation state back through the event args on every progress
            // report, so the raiser of the event can see a cancel request mid-download.
            pArgs.Cancel = CancelToken.IsCancellationRequested;
        }

        #endregion
    }
}
