using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.ViewModels;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.APreferences;
using DradeZa.Util;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// View model for displaying and editting captures in the review view.
    /// </summary>
    public class CaptureViewerViewModel : BaseViewModel
    {
        #region Privates

        private List<FileAttachment> _supportedAttachmentsList = new List<FileAttachment>();
        private List<FileAttachment> _allAttachmentsList = new List<FileAttachment>();
        private int _currentIndex = 0;
        private AnnotationMarkup _markup;
        private CaptureViewModel _captureViewModel;
        private IBatchAnnotationManager _batchAnnotationManager;
        private CaptureDelegates.PresentSaveFileFunction _saveFileFunc;
        private CaptureDelegates.PresentSaveFolderFunction _saveFolderFunc;

        #endregion

        #region Constants

        /// <summary>
        /// List of supported file extensions.
        /// </summary>
        public static readonly List<string> SUPPORTED_EXTENSIONS = new List<string>
        {
            // Image file extensions
            ".jpg",
            ".png",
            ".gif",
            ".bmp",
            ".tif",
            ".tiff",
            ".jpeg",

            // Video file extensions
            ".mp4",
            ".m4a",
            ".mov"
        };

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CaptureViewerViewModel"/> class.
        /// </summary>
        /// <param name="pCaptureViewModel">View model generally responsible for capture.</param>
        /// <param name="pAnnotationWithAttachments">Annotation containing the attachments.</param>
        /// <param name="pSaveFileFunction">Function used to open the system's save file dialog.</param>
        /// <param name="pSaveFolderFunction">Function used to open the system's save folder dialog.</param>
        /// <param name="pBatchAnnotationManager">Batches commits on the markup.</param>
        public CaptureViewerViewModel(CaptureViewModel pCaptureViewModel, AnnotationMarkup pAnnotationWithAttachments,
            CaptureDelegates.PresentSaveFileFunction pSaveFileFunction, CaptureDelegates.PresentSaveFolderFunction pSaveFolderFunction,
            IBatchAnnotationManager pBatchAnnotationManager)
        {
            _captureViewModel = pCaptureViewModel;
            _saveFileFunc = pSaveFileFunction;
            _saveFolderFunc = pSaveFolderFunction;
            _batchAnnotationManager = pBatchAnnotationManager;
            _markup = pAnnotationWithAttachments;
            CurrentAttachmentIndex = 0;
            CreateCaptureAttachmentList();

            NextPhotoCommand = new RelayCommand(NextPhotoExecute, NextPhotoCanExecute, CommandManager);
            PreviousPhotoCommand = new RelayCommand(PreviousPhotoExecute, PreviousPhotoCanExecute, CommandManager);
            DeleteCaptureCommand = new RelayCommand(DeleteCaptureExecute, DeleteCaptureCanExecute, CommandManager);
            ExportCaptureCommand = new RelayCommand(ExportCaptureExecute, ExportCaptureCanExecute, CommandManager);
            ExportAllCaptureCommand = new RelayCommand(ExportAllCaptureExecute, ExportCaptureCanExecute, CommandManager);
            AddCaptureFromCameraCommand = new RelayCommand(AddCaptureFromCameraExecute, AddCaptureFromCameraCanExecute, CommandManager);
            AddCaptureFromFileCommand = new AsyncCommand(AddCaptureFromFileExecute, AddCaptureFromFileCanExecute, CommandManager);

            // The subscription keeps this object reachable from the capture view model, and
            // nothing shown here removes it.
            _captureViewModel.PropertyChanged += HandleCaptureViewModelPropertyChanged;
        }

        #region Public Properties

        public ICommand NextPhotoCommand
        {
            get;
            private set;
        }

        public ICommand PreviousPhotoCommand
        {
            get;
            private set;
        }

        public ICommand ExportCaptureCommand
        {
            get;
            private set;
        }

        public ICommand ExportAllCaptureCommand
        {
            get;
            private set;
        }

        public ICommand DeleteCaptureCommand
        {
            get;
            private set;
        }

        public ICommand AddCaptureFromCameraCommand
        {
            get;
            private set;
        }

        public IAsyncCommand AddCaptureFromFileCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Attachments in the currently selected annotation containing only image and video files.
        /// </summary>
        public List<FileAttachment> CaptureAttachmentList
        {
            get { return _supportedAttachmentsList; }
            private set
            {
                _supportedAttachmentsList = value;
                // Don't go off the end of the list
                if (_currentIndex >= _supportedAttachmentsList.Count && CaptureAttachmentList.Count > 0)
                {
                    _currentIndex = _supportedAttachmentsList.Count - 1;
                }
                NotifyPropertyChanged("CaptureAttachmentList");
            }
        }

        /// <summary>
        /// The current index that is bound by the captue list's currently selected index.
        /// </summary>
        public int CurrentAttachmentIndex
        {
            get { return _currentIndex; }
            set
            {
                _currentIndex = value;
                NotifyPropertyChanged("CurrentAttachmentIndex");
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Returns true if this markup has any capture attachments within it.
        /// </summary>
        public bool MarkupHasValidAttachments()
        {
            return _supportedAttachmentsList.Count > 0;
        }

        #endregion

        /// <summary>
        /// Populates the attachment list based on the working markup.
        /// </summary>
        /// <remarks>
        /// Only fetches attachments that are images or videos.
        /// </remarks>
        private void CreateCaptureAttachmentList()
        {
            if (_markup != null)
            {
                // The full list is kept alongside the filtered one because delete, rename and
                // export act on indices into the markup's full attachment list.
                _allAttachmentsList = _markup.Attachments.ToList();
                CaptureAttachmentList = _allAttachmentsList.FindAll((attachment) =>
                {
                    // Query only for the image and video files.
                    return SUPPORTED_EXTENSIONS.Contains(Path.GetExtension(attachment.FileName).ToLowerInvariant());
                });
            }
        }

        /// <summary>
        /// Gets the current index in the list of attachments at the current index in the list of only image/video attachments.
        /// </summary>
        private int GetCurrentAttachmentIndexInRawList()
        {
            // Find the current indexed attachment by name
            return _allAttachmentsList.FindIndex(attachment => attachment.FileName == _supportedAttachmentsList[_currentIndex].FileName);
        }

        /// <summary>
        /// Method invoked on purpose for the <see cref="PreviousPhotoCommand"/> PreviousPhotoCommand
        /// </summary>
        private void PreviousPhotoExecute(object pObject)
        {
            // Relies on PreviousPhotoCanExecute keeping the index above zero. The setter itself
            // does no bounds check.
            CurrentAttachmentIndex--;
        }

        /// <summary>
        /// Method invoked to verify whether the PreviousPhotoCommand can be executed or
        /// is always enabled with the view.
        /// </summary>
        private bool PreviousPhotoCanExecute(object pObject)
        {
            return CurrentAttachmentIndex > 0;
        }

        /// <summary>
        /// Method invoked on purpose for the <see cref="NextPhotoCommand"/>
        /// </summary>
        private void NextPhotoExecute(object pObject)
        {
            CurrentAttachmentIndex++;
        }

        /// <summary>
        /// Method invoked to verify whether the NextPhotoCommand can be executed or
        /// is always enabled with the view.
        /// </summary>
        private bool NextPhotoCanExecute(object pObject)
        {
            // Gives false on an empty list, because Count - 1 is then -1.
            return CurrentAttachmentIndex < CaptureAttachmentList.Count - 1;
        }

        /// <summary>
        /// Method invoked on the purpose for the <see cref="DeleteCaptureCommand"/>
        /// </summary>
        private void DeleteCaptureExecute(object pObject)
        {
            try
            {
                // The full list is rebuilt from the markup after the delete so that both lists and
                // the clamped index match the markup again.
                CaptureSupport.DeleteCaptureFromMarkup(_markup, GetCurrentAttachmentIndexInRawList(), _batchAnnotationManager);
                CreateCaptureAttachmentList();
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Method invoked to verify whether the DeleteCaptureCommand can be executed or
        /// is always enabled with the view
        /// </summary>
        private bool DeleteCaptureCanExecute(object pObject)
        {
            return CaptureAttachmentList.Count > 0 && CanEditAnnotationWithCapture();
        }

        /// <summary>
        /// Method invoked on the purpose for the <see cref="ExportCaptureCommand"/>
        /// </summary>
        private void ExportCaptureExecute(object pObject)
        {
            // Export is only enabled while the filtered list is non-empty, which keeps this lookup
            // valid.
            int nIndex = GetCurrentAttachmentIndexInRawList();
            FileAttachment oSelectedAttachment = _allAttachmentsList[nIndex];
            // The attachment is extracted to a temporary file first and then copied over the
            // chosen path. The temporary file is always deleted in the finally block, even when
            // extraction or the dialog fails.
            string sTempPath = System.IO.Path.GetTempFileName();
            try
            {
                if (oSelectedAttachment.ExtractFileTo(sTempPath))
                {
                    string sName = Path.GetFileNameWithoutExtension(oSelectedAttachment.FileName);
                    // The dialog takes extensions without the leading dot.
                    string sExtension = Path.GetExtension(oSelectedAttachment.FileName).Replace(".", string.Empty);
                    SaveDialogResult oSaveResult = _saveFileFunc(
                        sName,
                        new List<string> { sExtension },
                        Environment.GetFolderPath(Environment.SpecialFolder.UserProfile));

                    if (oSaveResult.OK)
                    {
                        // The final argument overwrites an existing file at the chosen path.
                        File.Copy(sTempPath, oSaveResult.FileName, true);
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            finally
            {
                if (File.Exists(sTempPath))
                {
                    File.Delete(sTempPath);
                }
            }
        }

        /// <summary>
        /// Method invoked to verify whether the ExportCaptureCommand can be executed
        /// </summary>
        private bool ExportCaptureCanExecute(object pObject)
        {
            return CaptureAttachmentList.Count > 0;
        }

        /// <summary>
        /// Method invoked for the ExportAllCaptureCommand
        /// </summary>
        private void ExportAllCaptureExecute(object pObject)
        {
            CaptureSupport.ExportAllCaptures(new List<AnnotationMarkup>() { _markup }, _saveFolderFunc);
        }

        /// <summary>
        /// Returns true if we can edit this markup.
        /// </summary>
        private bool CanEditAnnotationWithCapture()
        {
            // Editing needs comment permission on the document and a markup that is neither locked
            // nor read-only. A null markup disables every edit command.
            return _markup != null && _markup.Document.DocSecurityFlags.CanComment && !_markup.Locked && !_markup.ReadOnly;
        }

        /// <summary>
        /// Method invoked on purpose for the <see cref="AddCaptureFromCameraCommand"/>
        /// </summary>
        private void AddCaptureFromCameraExecute(object pObject)
        {
            // We don't pass the markup by here because this viewmodel will be loaded by the markup once it's saved.
            _captureViewModel.PresentCaptureFromCameraViewCommand.Execute(null);
        }

        /// <summary>
        /// Method invoked to verify whether the AddCaptureFromCameraCommand can be executed or
        /// is always enabled with the view
        /// </summary>
        private bool AddCaptureFromCameraCanExecute(object pObject)
        {
            return CanEditAnnotationWithCapture() && _captureViewModel.PresentCaptureFromCameraViewCommand.CanExecute(null);
        }

        /// <summary>
        /// Method invoked by the <see cref="AddCaptureFromFileCommand"/>
        /// </summary>
        private async Task AddCaptureFromFileExecute(object pProgressViewModel)
        {
            System.Action<float> progressHandler = null;
            System.Action completeHandler = null;

            var progVM = pProgressViewModel as ProgressDialogViewModel;
            var cancelTokenSource = new System.Threading.CancellationTokenSource();

            // if progress dialog is passed, we'll use it
            if (progVM != null)
            {
                // Progress and cancel are wired only when a progress dialog view model is passed
                // in. Without one, progressHandler stays null and the token can never be
                // cancelled.
                progressHandler = (progress) => { progVM.Increment = progress; };
                progVM.CancelPressedProgressDialogCommand = new RelayCommand((obj) => cancelTokenSource.Cancel(), this);
            }

            // The completion handler reloads the list and jumps to the newest capture, so files
            // added here show up in the viewer.
            completeHandler = () => 
            { 
                if (progVM != null)
                {
                    progVM.Finished = true;
                }
                ReloadCaptureListAfterCapture(); 
            };

            ISaveOpenUtilities pSaveOpenUtilities = UtilitiesFactory.Worker.GetSaveOpenUtilities();
            // The picker is limited to the same extensions that the viewer list filters on.
            OpenDialogResult openFileDiagRes = pSaveOpenUtilities.GetFilesToOpen(SUPPORTED_EXTENSIONS, null, true);
            if (openFileDiagRes.OK)
            {
                await CaptureSupport.AttachMediaFromFilesToMarkup(
                                _markup,
                                openFileDiagRes.FilePaths,
                                Keg.CaptureImageResolution,
                                _batchAnnotationManager,
                                cancelTokenSource.Token,
                                progressHandler,
                                completeHandler);
            }
        }

        /// <summary>
        /// Method invoked to verify whether the AddCaptureFromFileCommand can be executed or
        /// is always enabled with the view
        /// </summary>
        private bool AddCaptureFromFileCanExecute(object pObject)
        {
            return CanEditAnnotationWithCapture();
        }

        /// <summary>
        /// Handles capture view model updates.
        /// </summary>
        private void HandleCaptureViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "CurrentCaptureState":
                    // A return to the Viewer state reloads the list, which is how camera captures
                    // saved elsewhere become visible.
                    if (_captureViewModel.CurrentCaptureState == CaptureStateEnum.Viewer)
                    {
                        ReloadCaptureListAfterCapture();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reloads the capture list.
        /// </summary>
        public void ReloadCaptureListAfterCapture()
        {
            CreateCaptureAttachmentList();

            // As we add more captures to the list, we want to reload the list and 
            // redirect the index to the last capture.
            CurrentAttachmentIndex = CaptureAttachmentList.Count > 0 ? CaptureAttachmentList.Count - 1 : 0;
        }

        /// <summary>
        /// Issues the command to try rename the capture attachment at the current index.
        /// </summary>
        /// <param name="pNewName">The name to use.</param>
        /// <param name="pPresentErrorMessageAction">The action used to present any error message.</param>
        public bool RenameCapture(string pNewName, Action<string> pPresentErrorMessageAction)
        {
            int nIndex = GetCurrentAttachmentIndexInRawList();
            bool bSuccessfulRename = CaptureSupport.RenameCaptureAttachment(_markup, nIndex, pNewName, _batchAnnotationManager, pPresentErrorMessageAction);

            if (bSuccessfulRename)
            {
                // The lists are rebuilt only on success, so the name-based index lookup sees the
                // new name.
                CreateCaptureAttachmentList();
            }

            return bSuccessfulRename;
        }

        /// <summary>
        /// If the markup can be renamed.
        /// </summary>
        public bool CanRenameCapture()
        {
            return CanEditAnnotationWithCapture();
        }
    }
}
