/*
 * Downloads one project file and then opens or activates it as a cancellable task with one
 * progress bar. The download and the document update are delegated to an Agent. By default this is
 * an ActiveOpenProjectCopyFileTransition built from the context. While the download runs, the
 * shared context's transfer events drive the progress and footnote text. A cancel request is fed
 * back into each transfer through TransferEventArgs.Cancel.
 */
using System.Threading;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;

    public class OpenProjectCopyModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;
        /// <summary>
        /// Created on first read of Agent unless a value was set before that.
        /// </summary>
        private IOpenProjectCopyFileTransition _agent;

        public OpenProjectCopyModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile)
        {
            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
        }

        public override string CancelTitle => Resources.StrCancelDownload;
        public override string CancelQuestion => Resources.StrAreYouSureYouWantToCancelDownloading;

        /// <summary>
        /// Stored so the transfer event handler, which gets no token of its own, can read the
        /// cancel state.
        /// </summary>
        protected CancellationToken CancelToken { get; private set; }

        public IOpenProjectCopyFileTransition Agent
        {
            get
            {
                // The context is cast to the Models.Abstractions interface, so the passed object
                // must implement it as well.
                return _agent ?? (_agent = new ActiveOpenProjectCopyFileTransition((Models.Abstractions.IProjectContext)_projectContext));
            }
            set
            {
                // The agent can be replaced only once, with a non-null value, and only before the
                // getter first runs, because the getter fills _agent.
                if (value == null)
                    throw new System.InvalidOperationException();
                if (_agent != null)
                    throw new System.InvalidOperationException();
                _agent = value;
            }
        }

        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;
            RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, _projectFile.Name));
            
            using (var projectFileToken = new ProjectFileToken(_projectFile.FileNode()))
            {
                // Progress comes from the shared context event, so this model takes transfer
                // events only while its download runs.
                _projectContext.DownloadProgressEvent += DownloadProgressEvent;
                try
                {
                    Agent.DownloadIfNecessary(projectFileToken);
                }
                finally
                {
                    _projectContext.DownloadProgressEvent -= DownloadProgressEvent;
                }
                // A cancelled download is turned into an OperationCanceledException here, so
                // UpdateActiveDocument is not reached.
                CancelToken.ThrowIfCancellationRequested();

                Agent.UpdateActiveDocument(projectFileToken);
            }
        }

        private void DownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            // Setting Cancel on each progress event lets the running transfer see a cancel request
            // made through the task's token.
            e.Cancel = CancelToken.IsCancellationRequested;
        }
    }
}
