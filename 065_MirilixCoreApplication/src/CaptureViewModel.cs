using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Core.Utilities;
using static DradeZa.APreferences;
using DradeZa.Annotations;
using System;
using System.Linq;
using System.Windows.Input;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// View model which controls camera capture
    /// </summary>
    public class CaptureViewModel : BaseViewModel
    {
        #region Events

        /// <summary>
        /// Event fired when an capture is completed by the user.
        /// </summary>
        public event CaptureDelegates.CameraMediaCaptured OnImageCaptured;
        /// <summary>
        /// Event fired when a video capture is completed by the user.
        /// </summary>
        public event CaptureDelegates.CameraMediaCaptured OnVideoCaptured;

        #endregion

        #region Privates

        private CaptureStateEnum _currentCaptureState;
        private readonly AnnotationMarkup _annotation;
        private string _capturedMediaFilePath;
        private ICaptureSession _captureSession;

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureViewModel"/> class.
        /// </summary>
        /// <param name="pInitialCaptureState">Initial capture state.</param>
        /// <param name="pCaptureSession">The session of how we're going to capture.</param>
        /// <param name="pAnnotation">Markup that will embed the captures, if any.</param>
		public CaptureViewModel(CaptureStateEnum pInitialCaptureState, ICaptureSession pCaptureSession, AnnotationMarkup pAnnotation = null)
        {
            _annotation = pAnnotation;
            _captureSession = pCaptureSession;

            AddCaptureCommand = new RelayCommand(AddCaptureExecute, CommandManager);
            RetakeCommand = new RelayCommand(RetakeExecute, CommandManager);
            PresentCaptureFromCameraViewCommand = new RelayCommand(PresentCaptureFromCameraExecute, PresentCaptureFromCameraCanExecute, CommandManager);
            ReviewPhotoCommand = new RelayCommand(ReviewPhotoExecute, CommandManager);
            ReviewVideoCommand = new RelayCommand(ReviewVideoExecute, CommandManager);
            PresentViewerCommand = new RelayCommand(PresentViewerExecute, CommandManager);

            // The initial state is set after the commands are created, so listeners fired by the
            // notification can already use them.
            CurrentCaptureState = pInitialCaptureState;

        }

        #region Public Properties

        public ICommand AddCaptureCommand
        {
            get;
            private set;
        }

        public ICommand RetakeCommand
        {
            get;
            private set;
        }

        public ICommand PresentCaptureFromCameraViewCommand
        {
            get;
            private set;
        }

        public ICommand ReviewPhotoCommand
        {
            get;
            private set;
        }

        public ICommand ReviewVideoCommand
        {
            get;
            private set;
        }

        public ICommand PresentViewerCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// The current state of the top level capture view model.
        /// </summary>
        public CaptureStateEnum CurrentCaptureState
        {
            get
            {
                return _currentCaptureState;
            }
            private set
            {
                _currentCaptureState = value;
                NotifyPropertyChanged("CurrentCaptureState");
            }
        }

        /// <summary>
        /// File path of the captured media.
        /// </summary>
        public string CapturedMediaFilePath
        {
            get
            {
                return _capturedMediaFilePath;
            }
            private set
            {
                _capturedMediaFilePath = value;
            }
        }

        /// <summary>
        /// The capture session.
        /// </summary>
        public ICaptureSession CaptureSession
        {
            get
            {
                return _captureSession;
            }
        }

        #endregion

        /// <summary>
        /// Executed when the user wants to acknowledge and save the captured media.
        /// </summary>
        private void AddCaptureExecute(object pObject)
        {
            string pFilePath = pObject as string;

            // Ignore anything that is not a file path
            if (pFilePath == null)
            {
                return;
            }

            // In any state other than the two review states, the path is ignored and neither event
            // fires.
            if (_currentCaptureState == CaptureStateEnum.ReviewPhoto)
            {
                if (OnImageCaptured != null)
                {
                    OnImageCaptured(pFilePath);
                }
                // Remembers the last used mode so the next camera open without a state starts in
                // it. Keg.CameraMode is set only from the review states.
                Keg.CameraMode = (int)CaptureStateEnum.AddPhoto;
            }
            else if (_currentCaptureState == CaptureStateEnum.ReviewVideo)
            {
                if (OnVideoCaptured != null)
                {
                    OnVideoCaptured(pFilePath);
                }
                Keg.CameraMode = (int)CaptureStateEnum.AddVideo;
            }
            
        }

        /// <summary>
        /// Executed when the user does not want to save the captured media.
        /// </summary>
        private void RetakeExecute(object pObject)
        {
            switch (CurrentCaptureState)
            {
                case CaptureStateEnum.ReviewVideo:
                    CurrentCaptureState = CaptureStateEnum.AddVideo;
                    break;
                default:
                    // Retake from any state other than ReviewVideo goes to AddPhoto, including
                    // from Viewer.
                    CurrentCaptureState = CaptureStateEnum.AddPhoto;
                    break;
            }
        }

        /// <summary>
        /// Executed to set the state to capture state.
        /// </summary>
        private void PresentCaptureFromCameraExecute(object pObject)
        {
            // This cast throws if the argument is not a boxed int or null.
            int? pCaptureState = (int?)pObject;
            
            if(pCaptureState == null)
            {
                // Load their last used setting in terms of camera mode.
                pCaptureState = Keg.CameraMode;
            }
            else if(pCaptureState != (int)CaptureStateEnum.AddPhoto && pCaptureState != (int)CaptureStateEnum.AddVideo)
            {
                pCaptureState = (int)CaptureStateEnum.AddPhoto;
            }

            // The command returns early if the state is the same. We will run into this problem when we
            // save a capture from camera and then go right into the camera capture on this view. 
            // I.E. Take pic, save, take pic, save, take pic, save, take pic, etc.
            if (pCaptureState.Value == (int)CurrentCaptureState)
            {
                return;
            }

            CurrentCaptureState = (CaptureStateEnum)pCaptureState.Value;
        }

        /// <summary>
        /// Whether capture from the camera can be presented.
        /// </summary>
        private bool PresentCaptureFromCameraCanExecute(object pObject)
        {
            // Needs a markup to attach to and a session that can capture from the camera.
            return _annotation != null && _captureSession.CanCaptureFromCamera();
        }

        /// <summary>
        /// Go to review media state with a given image.
        /// </summary>
        private void ReviewPhotoExecute(object pObject)
        {
            if(pObject is string)
            {
                // The path is set before the state changes, so listeners of CurrentCaptureState
                // already see the new file. Arguments that are not strings are ignored.
                _capturedMediaFilePath = pObject as string;
                CurrentCaptureState = CaptureStateEnum.ReviewPhoto;
            }
        }

        /// <summary>
        /// Go to review video with a given video.
        /// </summary>
        private void ReviewVideoExecute(object pObject)
        {
            if (pObject is string)
            {
                _capturedMediaFilePath = pObject as string;
                CurrentCaptureState = CaptureStateEnum.ReviewVideo;
            }
        }

        /// <summary>
        /// Go to the Attachment Viewer.
        /// </summary>
        private void PresentViewerExecute(object pObject)
        {
            // This raises the state change that makes the viewer view model reload its list.
            CurrentCaptureState = CaptureStateEnum.Viewer;
        }

        /// <summary>
        /// Called when this view should close.
        /// </summary>
        public Action OnCaptureClosed;
    }
}
