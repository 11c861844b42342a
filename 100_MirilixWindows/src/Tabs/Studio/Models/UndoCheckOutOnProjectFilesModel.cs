using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Core.Localization;
using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    /// <summary>
    ///     Task that undoes checkout on a set of <see cref="IStudioProjectFile" />
    /// </summary>
    public class UndoCheckOutOnProjectFilesModel : AbstractDualProgressTask
    {
        private readonly IProjectContext mProjectContext;
        /// <summary>
        /// Enumerated twice, once by Count and once by foreach, so a lazy sequence is evaluated
        /// twice.
        /// </summary>
        private readonly IEnumerable<IStudioProjectFile> mProjectFilesToUndoCheckout;
        /// <summary>
        /// When true, server error 22004 is reported as a "not locked for edit" message instead of
        /// the raw exception.
        /// </summary>
        private readonly bool mRevokeCheckout;

        private CancellationToken mCancelToken;

        /// <summary>
        ///     Construcs a new <see cref="UndoCheckOutOnProjectFilesModel" /> instance
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance, containing the files to undo checkout on
        /// </param>
        /// 
        /// <param name="pProjectFiles">
        ///     The files to undo checkout on. These files must be part of the project represented by
        ///     <paramref name="pProjectContext" />
        /// </param>
        /// <param name="pRevokeCheckout">
        ///     True to let the user known checkout was revoked; otherwise false
        /// </param>
        public UndoCheckOutOnProjectFilesModel(IProjectContext pProjectContext, IEnumerable<IStudioProjectFile> pProjectFiles, bool pRevokeCheckout)
        {
            mProjectContext = pProjectContext;
            mProjectFilesToUndoCheckout = pProjectFiles;
            mRevokeCheckout = pRevokeCheckout;
        }

        /// <summary>
        ///     Construcs a new <see cref="UndoCheckOutOnProjectFilesModel" /> instance
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance, containing the file to undo checkout on
        /// </param>
        /// 
        /// <param name="pProjectFile">
        ///     The file to undo checkout on. This file must be part of the project represented by
        ///     <paramref name="pProjectContext" />
        /// </param>
        public UndoCheckOutOnProjectFilesModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            mProjectContext = pProjectContext;
            // This constructor leaves mRevokeCheckout false, so the single-file form never maps
            // error 22004.
            mProjectFilesToUndoCheckout = new List<IStudioProjectFile> { pProjectFile };
        }

        /// <summary>
        ///     Title of a cancellation dialog that would be shown if there is an attempt to cancel the action
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelUndoCheckOut; }
        }

        /// <summary>
        ///     Question to be shown via a cancellation dialog when there is an attempt to cancel the action
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelUndoingYourCheckOut; }
        }

        /// <summary>
        ///     Cancellation Token to be used to stop the task
        /// </summary>
        protected CancellationToken CancelToken
        {
            get { return mCancelToken; }
            private set { mCancelToken = value; }
        }

        /// <summary>
        ///     Performs the task. 
        /// </summary>
        /// <param name="cancelToken"> The token to cancel the task.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            // With an empty sequence this is 0 and progressPerFiles becomes infinity. The loop
            // then never runs, so nothing is reported.
            double filesToUndoCheckout = mProjectFilesToUndoCheckout.Count();
            // Each file adds an equal share. For example, 4 files add 0.25 each.
            double progressPerFiles = 1.0f / filesToUndoCheckout;
            double currentProgress = 0;

            CancelToken = cancelToken;
            RaiseTopMessageUpdatedEvent(string.Format("{0}...", Resources.StrUndoingCheckOutOnFiles));

            // Download progress is taken from the context only while the files are handled.
            mProjectContext.DownloadProgressEvent += projectContextDownloadProgressEvent;
            try
            {
                foreach (IStudioProjectFile projectFile in mProjectFilesToUndoCheckout)
                {
                    CancelToken.ThrowIfCancellationRequested();
                    RaiseBottomMessageUpdatedEvent(string.Format(string.Format("{0}...", Resources.StrValidatingX), projectFile.Name));
                    // A new agent is created for every file instead of being shared across files.
                    ActiveUndoCheckoutFileTransition agent = new ActiveUndoCheckoutFileTransition((Models.Abstractions.IProjectContext)mProjectContext);

                    try
                    {
                        using (ProjectFileToken projectFileToken = new ProjectFileToken(projectFile.FileNode()))
                        {
                            agent.UndoCheckout(projectFileToken);
                            agent.UpdateActiveDocument(projectFileToken);
                        }
                    }
                    catch (StudioException e)
                    {
                        // Error 22004 is translated only in revoke mode. Every other StudioException
                        // is rethrown with its original stack.
                        if (mRevokeCheckout && e.ErrorCode == 22004)
                        {
                            throw new InvalidOperationException(string.Format(CoreLoc.Translated.ErrStrUnableToRevokeCheckoutForXBecauseItIsNotCurrentlyLockedForEdit, projectFile.Name));
                        }
                        // Any failure stops the whole batch, and files processed earlier stay undone.
                        throw;
                    }
                    // Progress advances only after a file succeeds.
                    currentProgress += progressPerFiles;
                    RaiseTopProgressUpdatedEvent(currentProgress);
                }
            }
            finally
            {
                mProjectContext.DownloadProgressEvent -= projectContextDownloadProgressEvent;
            }
        }

        /// <summary>
        ///     Event handler for the a progress event from the <see cref="IProjectContext" /> instance
        /// </summary>
        /// 
        /// <param name="sender">The sender of the event</param>
        /// <param name="e">The TransferEventArgs filled with information about the current upload progress</param>
        private void projectContextDownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            // Setting e.Cancel aborts the transfer that is in progress when cancellation is
            // requested.
            e.Cancel = CancelToken.IsCancellationRequested;
        }
    }
}
