using System;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    ///     Model of the task to revert changes on a <see cref="IStudioProjectFile" /> from the server
    /// </summary>
    public class RevertChangesModel : AbstractSingleProgressTask
    {
        /// <summary>
        /// The project context is handed to the default revert agent when the agent is created
        /// lazily.
        /// </summary>
        private readonly IProjectContext mProjectContext;
        private readonly IStudioProjectFile mProjectFile;
        /// <summary>
        /// Stays null until the first get or an explicit set. After that it never changes, so a
        /// test agent has to be injected before the task reads it.
        /// </summary>
        private IRevertChangesFileTransition mRevertChangesAgent;

        private CancellationToken mCancelToken;

        /// <summary>
        ///     Creates a new instance of the <see cref="RevertChangesModel" />
        /// </summary>
        /// 
        /// <param name="pProjectContext">
        ///     The <see cref="IProjectContext" /> instance, containing <paramref name="pProjectFile" />
        /// </param>
        /// 
        /// <param name="pProjectFile">
        ///     The <see cref="IStudioProjectFile " /> instance to revert changes on
        /// </param>
        public RevertChangesModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            mProjectContext = pProjectContext;
            mProjectFile = pProjectFile;
        }

        /// <summary>
        ///     The IRevertChangesFileTransition to use
        /// </summary>
        /// 
        /// <exception cref="InvalidOperationException">
        ///     Thrown if trying to set this property to null or after having gotten the value last
        /// </exception>
        public IRevertChangesFileTransition RevertChangesAgent
        {
            // The first read creates an ActiveRevertChangesFileTransition and fixes it for the
            // life of the model. Any later set throws.
            get
            {
                if (mRevertChangesAgent == null)
                {
                    mRevertChangesAgent = new ActiveRevertChangesFileTransition((Models.Abstractions.IProjectContext)mProjectContext);
                }
                return mRevertChangesAgent;
            }
            set
            {
                // Both null and a second assignment are rejected, so the agent can be set at most
                // once and only before it is first read.
                if (value == null)
                {
                    throw new InvalidOperationException();
                }
                if (mRevertChangesAgent != null)
                {
                    throw new InvalidOperationException();
                }
                mRevertChangesAgent = value;
            }
        }

        /// <summary>
        ///     Title of a cancellation dialog that would be shown if there is an attempt to cancel the action
        /// </summary>
        public override string CancelTitle
        {
            get { return Resources.StrCancelDownload; }
        }

        /// <summary>
        ///     Question to be shown via a cancellation dialog when there is an attempt to cancel the action
        /// </summary>
        public override string CancelQuestion
        {
            get { return Resources.StrAreYouSureYouWantToCancelDownloading; }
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
        ///     Performs the task. 
        /// </summary>
        /// <param name="cancelToken"> The token to cancel the task.</param>
        protected override void Task(CancellationToken cancelToken)
        {
            // Stored for use by subclasses. This task does not check the token itself, so
            // cancelling has no effect once the revert has started.
            CancelToken = cancelToken;
            RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, mProjectFile.Name));

            // One token covers both steps, so the download and the refresh of the active document
            // work on the same file handle. The token is disposed even if either step throws.
            using (var projectFileToken = new ProjectFileToken(mProjectFile.FileNode()))
            {
                RevertChangesAgent.DownloadIfNecessary(projectFileToken);
                // Runs only after DownloadIfNecessary returns, so the open document is refreshed
                // from the reverted local copy.
                RevertChangesAgent.UpdateActiveDocument(projectFileToken);
            }
        }
    }
}
