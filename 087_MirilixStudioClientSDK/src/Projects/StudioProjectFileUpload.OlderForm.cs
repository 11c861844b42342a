/*
 * Tracks the state of a single project file upload: its upload state, progress, error text and
 * cancellation, exposed as change-notifying properties. Each setter raises a notification only
 * when the value actually changes. RaisePropertyChanged is overridden to post the event to the
 * SynchronizationContext passed to the constructor, so handlers run on that context rather than on
 * whichever thread sets the property. Cancel signals the token returned by Cancellation, so any
 * code holding that token sees the request.
 */
using System.Threading;

using Mirilix.Core.Utilities.Eventing.Weak;

using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Mirilix.Studio.Client.SDK.Projects
{
    public class StudioProjectFileUpload : WeakPropertyChangedNotifier, IProjectFileUpload
    {
        /// <summary>
        /// Must not be null, because RaisePropertyChanged calls Post on it without a check, and
        /// every changed property value goes through that call.
        /// </summary>
        private readonly SynchronizationContext _threadContext;

        private ProjectUploadState _uploadState;
        private float _progress;
        private string _uploadError;
        /// <summary>
        /// The source is never replaced, so once Cancel is called the token stays cancelled for the
        /// life of this object.
        /// </summary>
        private CancellationTokenSource _cancellation;

        public StudioProjectFileUpload(IStudioProject project, string fileName, string sourcePath, SynchronizationContext synchronizationContext)
        {
            Project = project;
            FileName = fileName;
            SourcePath = sourcePath;
            _cancellation = new CancellationTokenSource();
            _threadContext = synchronizationContext;
        }

        public IStudioProject Project { get; }

        public string FileName { get; set; }

        public string SourcePath { get; set; }

        public ProjectUploadState UploadState
        {
            get { return _uploadState; }
            set
            {
                if (_uploadState != value)
                {
                    _uploadState = value;
                    RaisePropertyChanged();
                }
            }
        }

        public float Progress
        {
            get { return _progress; }
            set
            {
                // Floats are compared exactly, so repeated reports of the same progress value
                // raise no event, while any tiny difference does.
                if (_progress != value)
                {
                    _progress = value;
                    RaisePropertyChanged();
                }
            }
        }

        public string UploadError
        {
            get { return _uploadError; }
            set
            {
                if (_uploadError != value)
                {
                    _uploadError = value;
                    RaisePropertyChanged();
                }
            }
        }

        public CancellationToken Cancellation
        {
            get { return _cancellation.Token; }
        }

        public void Cancel()
        {
            _cancellation.Cancel();
        }


        /// <summary>
        /// Derived from UploadState, so it raises no notification of its own; listeners have to
        /// react to UploadState changes instead.
        /// </summary>
        public bool IsPaused
        {
            get { return _uploadState == ProjectUploadState.Paused; }
        }

        /// <summary>
        /// Post queues the callback, so the event fires after the setter has returned. A handler
        /// that reads the property may therefore see a later value if the property changed again in
        /// between; only the property name is captured.
        /// </summary>
        protected override void RaisePropertyChanged([CallerMemberName] string pPropertyName = null)
        {
            _threadContext.Post(
                o =>
                    _eventManager.InvokeEvent(nameof(PropertyChanged), this,
                        new PropertyChangedEventArgs(pPropertyName)), null);
        }
    }
}
