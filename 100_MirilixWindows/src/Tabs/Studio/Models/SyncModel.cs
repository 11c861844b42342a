using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    ///     Model of the task to drive the synchronization
    /// </summary>
    public class SyncModel : AbstractDualProgressTask
    {
        private readonly IProjectContext mProjectContext;
        /// <summary>
        /// Lazily created agent. It can be injected once, and only before Task first reads it.
        /// </summary>
        private ISyncFileTransition mAgent;
        private CancellationToken mCancelToken;

        /// <summary>
        ///     Creates a new instance of the <see cref="SyncModel" />
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance to sync
        /// </param>
        public SyncModel(IProjectContext pProjectContext)
        {
            mProjectContext = pProjectContext;
        }

        /// <summary>
        ///     Title of a cancellation dialog that would be shown if there is an attempt to cancel the action
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelSync; }
        }

        /// <summary>
        ///     Question to be shown via a cancellation dialog when there is an attempt to cancel the action
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToStopTheSyncProcess; }
        }

        /// <summary>
        ///     Cancellation Token to be used to stop the task
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return mCancelToken; }
            set { mCancelToken = value; }
        }

        /// <summary>
        ///     The ISyncFileTransition to use
        /// </summary>
        /// 
        /// <exception cref="InvalidOperationException">
        ///     Thrown if trying to set this property to null or after having gotten the value last
        /// </exception>
        public ISyncFileTransition Agent
        {
            get
            {
                // The first read fixes the agent to an ActiveSyncFileTransition. A set after that
                // throws.
                if (mAgent == null)
                {
                    mAgent = new ActiveSyncFileTransition(mProjectContext);
                }
                return mAgent;
            }
            set
            {
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (mAgent != null)
                {
                    throw new InvalidOperationException();
                }
                mAgent = value;
            }
        }

        /// <summary>
        ///     Performs the task. 
        /// </summary>
        /// <param name="cancelToken"> The token to cancel the task.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            // Subscribed only while the task runs, so downloads outside this task are not affected.
            mProjectContext.DownloadProgressEvent += DownloadProgressEvent;
            try
            {
                RaiseTopMessageUpdatedEvent(string.Format("{0}...", Resources.StrGatheringInformationAboutYourProject));
                RaiseTopProgressBarStyleUpdatedEvent(ProgressBarStyle.Marquee);
                RaiseBottomMessageUpdatedEvent(string.Format("{0}...", Resources.StrUpdatingProjectInformation));
                // The project info and hierarchy are refreshed before sync states are computed, so the
                // out-of-sync list reflects the server's current state.
                mProjectContext.UpdateProjectInfo();

                // Cancellation is checked between the coarse phases. The phases themselves cannot be
                // interrupted from here.
                CancelToken.ThrowIfCancellationRequested();
                RaiseBottomMessageUpdatedEvent(string.Format("{0}...", Resources.StrRefreshingHierarchy));
                // Folder 0 is the root passed to RefreshFolderContents and to DepthFirstTraversal
                // below.
                mProjectContext.RefreshFolderContents(mProjectContext.FindFolderByID(0), false, true);

                CancelToken.ThrowIfCancellationRequested();
                // Conflict detection starts before the files are compared.
                mProjectContext.StartDetectingConflicts();

                CancelToken.ThrowIfCancellationRequested();
                // The list is materialized once, so the count used for progress stays fixed even if
                // sync states change during the downloads.
                List<IStudioProjectFile> outOfSyncFiles = mProjectContext.DepthFirstTraversal(0).OfType<IStudioProjectFile>().Where(outOfSync).ToList();

                RaiseTopProgressBarStyleUpdatedEvent(ProgressBarStyle.Continuous);
                RaiseTopMessageUpdatedEvent(string.Format(string.Format("{0}...", Resources.StrSynchronizingXFiles), outOfSyncFiles.Count));
                RaiseTopProgressUpdatedEvent(0);
                // With zero files the loop never runs and progress jumps straight to 1, so there is no
                // division by zero.
                int totalFiles = outOfSyncFiles.Count;
                for (int fileIndex = 0; fileIndex < totalFiles; ++fileIndex)
                {
                    CancelToken.ThrowIfCancellationRequested();
                    using (ProjectFileToken projectFileToken = new ProjectFileToken(outOfSyncFiles[fileIndex]))
                    {
                        RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, projectFileToken.ProjectFile.Name));
                        Agent.DownloadIfNecessary(projectFileToken);
                        Agent.UpdateActiveDocument(projectFileToken);
                    }
                    // Fraction complete after each file. For example, with 4 files the values are
                    // 0.25, 0.5, 0.75 and 1.
                    RaiseTopProgressUpdatedEvent((fileIndex + 1) / (double)totalFiles);
                }

                RaiseTopProgressUpdatedEvent(1);
            }
            finally
            {
                mProjectContext.DownloadProgressEvent -= DownloadProgressEvent;
            }
        }

        /// <summary>
        ///     Event handler for the download progress event
        /// </summary>
        /// 
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The <see cref="TransferEventArgs" /> filled with information about the current upload progress</param>
        protected void DownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            // Setting e.Cancel tells the transfer to stop when the user cancels. This lets a
            // single large download be interrupted, not only the loop between files.
            e.Cancel = CancelToken.IsCancellationRequested;
        }

        /// <summary>
        ///     Determines if a file needs to be synchronized
        /// </summary>
        /// 
        /// <param name="pProjectFile">
        ///     The <see cref="IStudioProjectFile" /> instance to check
        /// </param>
        /// 
        /// <returns>True if the file is out of sync, otherwise false</returns>
        private bool outOfSync(IStudioProjectFile pProjectFile)
        {
            // Only UpdateNeeded counts. Other sync states are skipped.
            return pProjectFile.ComputeSyncState(mProjectContext) == SyncState.UpdateNeeded;
        }
    }
}
