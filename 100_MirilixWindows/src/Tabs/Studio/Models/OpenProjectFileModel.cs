/*
 * Downloads a project file when needed and then opens it, or switches to it if it is already open,
 * as a cancellable task. The download and open steps go through an IOpenFileTransition agent. By
 * default the agent is built with the check-out, force-refresh and override-documents settings
 * given to the constructor. Transfer progress from the shared context feeds the progress bar only
 * while the download runs. A cancel request reaches the transfer through TransferEventArgs.Cancel
 * and, once the download returns, stops the open step.
 */
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities;
using Mirilix.Framework;
using DradeZa.Dependencies;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Projects;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Tabs.Studio.Projects.DMS;
using Mirilix.Windows.Tabs.Studio.Projects.FileTransitions;
using Mirilix.Windows.Tabs.Studio.Services;
using Mirilix.Windows.Tabs.Studio.Models.Transitions;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    using IProjectContext = Mirilix.Studio.Client.IProjectContext;
    using TransferEventArgs = Mirilix.Studio.API.Client.Model.TransferEventArgs;
    using OpenFileTransition = Mirilix.Windows.Tabs.Studio.Projects.FileTransitions.OpenFileTransition;

    public class OpenProjectFileModel : AbstractSingleProgressTask
    {
        private readonly IProjectContext _projectContext;
        private readonly IStudioProjectFile _projectFile;
        private readonly bool _checkOutOnOpen;
        private readonly bool _forceRefresh;
        private DradeZa.Documents _overrideDocuments;
        private IOpenFileTransition _agent;

        /// <summary>
        /// This overload passes false for the force-refresh flag.
        /// </summary>
        public OpenProjectFileModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile,
            bool pCheckOutOnOpen, DradeZa.Documents pOverrideDocuments = null)
            : this(pProjectContext, pProjectFile, pCheckOutOnOpen, false, pOverrideDocuments)
        {
        }

        public OpenProjectFileModel(IProjectContext pProjectContext, IStudioProjectFile pProjectFile, bool pCheckOutOnOpen,
            bool pForceRefresh, DradeZa.Documents pOverrideDocuments = null)
        {
            _projectContext = pProjectContext;
            _projectFile = pProjectFile;
            _checkOutOnOpen = pCheckOutOnOpen;
            _forceRefresh = pForceRefresh;
            _overrideDocuments = pOverrideDocuments;
        }

        public IOpenFileTransition OpenFileAgent
        {
            get
            {
                // The constructor's flags and override documents are captured only when this
                // default agent is first created; an agent set earlier is used as given.
                return _agent ?? (_agent = new ActiveOpenFileTransition((Models.Abstractions.IProjectContext)_projectContext, _checkOutOnOpen, _forceRefresh, _overrideDocuments));
            }
            set
            {
                // A replacement is accepted once, must be non-null, and must come before the first
                // read, since reading creates the default agent.
                if (value == null)
                    throw new System.InvalidOperationException();
                if (_agent != null)
                    throw new System.InvalidOperationException();
                _agent = value;
            }
        }

        public override string CancelTitle => Resources.StrCancelDownload;
        public override string CancelQuestion => Resources.StrAreYouSureYouWantToCancelDownloading;

        protected CancellationToken CancelToken { get; private set; }

        protected override void Task(CancellationToken cancelToken)
        {
            CancelToken = cancelToken;

            RaiseBottomMessageUpdatedEvent(string.Format(Resources.StrDownloadingDot3X, _projectFile.Name));
            
            using (var projectFileToken = new ProjectFileToken(_projectFile.FileNode()))
            {
                // Progress is taken from the shared context event only while this download runs.
                _projectContext.DownloadProgressEvent += DownloadProgressEvent;
                try
                {
                    OpenFileAgent.DownloadIfNecessary(projectFileToken);
                }
                finally
                {
                    _projectContext.DownloadProgressEvent -= DownloadProgressEvent;
                }
                // Throws OperationCanceledException after a cancelled download, so a cancelled
                // file is neither opened nor activated.
                CancelToken.ThrowIfCancellationRequested();

                // A file that is not open yet goes to the agent; an open file is only brought
                // forward below.
                if (!_projectFile.IsOpen)
                {
                    OpenFileAgent.UpdateActiveDocument(projectFileToken);
                }
                else
                {
                    // The activation runs only when the caller is off the invoker's thread; when
                    // InvokeRequired is false this branch does nothing.
                    if (Revu.Application.GetInvoker().InvokeRequired)
                    {
                        MethodInvoker invoker = () =>
                        {
                            OpenFileTransition transition = new OpenFileTransition(_projectFile.FileNode());
                            DMSStudioProjectDocument doc = transition.SourceWorkingCopy();
                            // The working copy is preferred; the project copy is used only when no
                            // working copy is found.
                            if (doc == null) doc = transition.SourceProjectCopy();
                            var revuIntegration = new RevuIntegrationService();
                            revuIntegration.ActivateDocument(doc);
                        };

                        // Invoke blocks this task until the activation has finished on the
                        // invoker's thread.
                        Revu.Application.GetInvoker().Invoke(invoker);
                    }
                }
            }
        }

        private void DownloadProgressEvent(object sender, TransferEventArgs e)
        {
            RaiseBottomProgressUpdatedEvent(e.Percent());
            RaiseFootNoteMessageUpdatedEvent(e.Message());
            // Copies the task's cancel state onto the transfer at each progress event, so the
            // download can stop early.
            e.Cancel = CancelToken.IsCancellationRequested;
        }
    }
}
