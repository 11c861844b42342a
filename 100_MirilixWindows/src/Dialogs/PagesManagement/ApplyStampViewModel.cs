/*
 * Runs a dialog that applies a stamp file, chosen from a watched stamp folder, to the selected
 * pages of one or more documents. The constructor wires up a file selector, a stamp previewer, a
 * progress dialog and a FileSystemWatcher, then LoadDefaults restores the last saved preferences.
 * Choosing a stamp loads it into the previewer, which resets blend mode, opacity, scale and
 * rotation to the stamp's defaults and renders the preview bitmap. On OK the settings are written
 * to preferences and the progress dialog runs ProcessStampPages, which stamps each page inside one
 * batch-annotation group per document. Watcher and timer callbacks are posted through the invoker
 * before they touch the Stamps collection, and the _loading flag stops stamp reloads while the
 * list is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Threading;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GraphicsUtil;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Annotations;
using static DradeZa.Documents;
using DradeZa.Stamp;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.StampPreviewer;
using Mirilix.Windows.View;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    public class ApplyStampViewModel : StampViewModel
    {
        /// <summary>
        /// Message key passed to PromptForSaveMultipleFiles when several files will be modified.
        /// </summary>
        private const string KEY_STAMP_MULTI_MOD_MSG = "StampMuiltiModMsg";

        /// <summary>
        /// Guards _deletedFileCache, which the watcher thread adds to and the timer thread drains;
        /// being static, one lock is shared by every instance.
        /// </summary>
        readonly static object SYNC_ROOT = new object();
        private DialogProgressViewModel m_oDialogProgress;
        /// <summary>
        /// Created anew by each ProcessStampPages run and cancelled by the progress cancel handler;
        /// it stays null until the first run, which is why that handler checks for null.
        /// </summary>
        private CancellationTokenSource m_oCancellationTokenSource;
        private Mirilix.Windows.StampPreviewer.StampPreviewer _stampPreviewer;

        public ApplyStampViewModel(
            Document pActiveDocument,
            int pActivePage,
            List<int> pSelectedPages,
            IWinDMSManager dmsManager) : base()
        {
            // Page range choices offered by the file selector: defaults plus even/odd/orientation
            // and first/last groups.
            PageRangeFlags lPageFlags = RangeGroups.Default | RangeGroups.EvenOddOrientation | RangeGroups.FirstLast;
            var fileValidator = new StampFileValidator(BatchOperationEnu.Stamp);
            FileSelectorViewModel = new FileSelectorViewModel(
                pActiveDocument, pActivePage, pSelectedPages, lPageFlags,
                BatchOperationEnu.Stamp, dmsManager, this.Title, null, fileValidator);
            // OnOkCanExecute depends on the number of document items, so OK is re-evaluated on
            // every add, remove or reset.
            FileSelectorViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;
            _stampPreviewer = new Mirilix.Windows.StampPreviewer.StampPreviewer();
            _stampPreviewer.SetRenderService(Revu.Application.RenderService);

            Stamps = new ObservableCollection<string>();

            // Edit is only enabled while a stamp name is selected.
            EditStampCommand = new RelayCommand<object>(this.EditStamp, s => !string.IsNullOrEmpty(this.SelectedStamp));
            LocationBrowseCommand = new RelayCommand<object>(this.BrowseStamps);
            // Cleans up the watcher, previewer and file selector before the dialog closes with
            // Cancel.
            CleanupClosingCommand = new RelayCommand<object>(e =>
                {
                    CleanUp(false, null);
                    this.RequestClose(BBDialogResult.Cancel);
                }, null);

            // Starting from an empty location makes the first RefreshStampFolder see a different
            // folder and load its stamp list.
            StampLocation = string.Empty;
            _deletedFileCache = new List<string>();
            _loading = false;

            // Unsubscribed again in CleanUp.
            StampUtil.OnStampDirectoryChange += StampUtil_OnStampDirectoryChange;

            Opacity.ValueChanged += Opacity_ValueChanged;
            Rotation.ValueChanged += Rotation_ValueChanged;

            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrApplyStamp, true, 0f, 100f);
            // ProcessStampPages does the stamping when the progress dialog runs, and the cancel
            // handler signals its token.
            m_oDialogProgress.OnProgressProcess += ProcessStampPages;
            m_oDialogProgress.OnProgressCancel += m_oDialogProgress_OnProgressCancel;

            // Its Path is assigned in RefreshStampFolder, and events are only enabled once a
            // non-empty stamp folder is known.
            fileSystemWatcher = new FileSystemWatcher();

            fileSystemWatcher.Changed += OnFileUpdate;
            fileSystemWatcher.Created += OnFileUpdate;
            fileSystemWatcher.Deleted += OnFileUpdate;
            fileSystemWatcher.Renamed += OnFileRenamed;

            // Delete notifications are held for 500 ms so a burst of them is handled in one tick;
            // Elapsed is raised on a thread-pool thread.
            timerFileDeleted = new System.Timers.Timer(500);
            timerFileDeleted.Elapsed += new System.Timers.ElapsedEventHandler(this.timerFileDeleted_Tick);

            // Runs last because it needs the watcher, the previewer and the Stamps collection set
            // up above.
            LoadDefaults();
        }

        public override string Title
        {
            get { return CoreLoc.Translated.StrApplyStamp; }
        }

        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Replace and Move keep the item count unchanged, so they cannot change whether OK is
            // allowed.
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                OkCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The viewmodel that has all the document information.
        /// </summary>
        public FileSelectorViewModel FileSelectorViewModel { get; private set; }

        /// <summary>
        /// The command to execute when the user clicks the cancel button
        /// </summary>
        public IBBCommand CleanupClosingCommand { get; }

        /// <summary>
        /// The command to execute when the user presses the "Edit Stamp" button.
        /// </summary>
        public IBBCommand EditStampCommand { get; }

        /// <summary>
        /// The command to execute when the user presses the location's "..." button
        /// </summary>
        public IBBCommand LocationBrowseCommand { get; }


        /// <summary>
        /// Collection of stamps in a stamp folder
        /// </summary>
        public ObservableCollection<string> Stamps { get; private set; }

        private string _selectedStamp;
        /// <summary>
        /// The selected stamp to apply
        /// </summary>
        public string SelectedStamp
        {
            get { return _selectedStamp; }
            set
            {
                // Raises change notifications and refreshes both commands before loading, so the
                // buttons follow the new selection even when loading is skipped.
                if (_selectedStamp != value)
                {
                    _selectedStamp = value;
                    RaisePropertyChanged(nameof(SelectedStamp));
                    EditStampCommand?.RaiseCanExecuteChanged();
                    OkCommand.RaiseCanExecuteChanged();

                    // _loading is true while the stamp list is rebuilt, so clearing and restoring
                    // the selection there does not reload the previewer each time.
                    if (!_loading)
                    {
                        // LoadStamp must come first so the previewer holds the new stamp before
                        // the preview is rendered.
                        LoadStamp();
                        RefreshPreviewImage();
                    }
                }
            }
        }

        private string _stampLocation;
        /// <summary>
        /// Specifies the location of the stamp folder.
        /// </summary>
        public string StampLocation
        {
            get { return _stampLocation; }
            set
            {
                if (_stampLocation != value)
                {
                    _stampLocation = value;
                    RaisePropertyChanged(nameof(StampLocation));
                }
            }
        }

        private void Opacity_ValueChanged(object sender, System.EventArgs e)
        {
            // Opacity.Value is a percentage and the previewer takes a fraction, for example 75
            // becomes 0.75.
            _stampPreviewer.Opacity = Opacity.Value / 100.0f;
            RefreshPreviewImage();
        }

        private bool _stampLocked;
        /// <summary>
        /// Allow user to Lock the Stamp.
        /// </summary>
        public bool StampLocked
        {
            get { return _stampLocked; }
            set
            {
                if (_stampLocked != value)
                {
                    _stampLocked = value;
                    RaisePropertyChanged(nameof(StampLocked));
                }
            }
        }

        private void Rotation_ValueChanged(object sender, System.EventArgs e)
        {
            _stampPreviewer.Rotation = Rotation.Value;
            RefreshPreviewImage();
        }

        /// <summary>
        /// Percentage shown in the dialog; OnOkExecute divides it by 100 into _scale, and
        /// LoadDefaults multiplies the stored factor by 100.
        /// </summary>
        private float _stampScale;
        public float StampScale
        {
            get { return _stampScale; }
            set
            {
                if (_stampScale != value)
                {
                    _stampScale = value;
                    RaisePropertyChanged(nameof(StampScale));
                }
            }
        }

        private decimal _stampPositionX;
        /// <summary>
        /// StampX expressed in display units
        /// </summary>
        public decimal StampPositionX
        {
            get { return _stampPositionX; }
            set
            {
                if (_stampPositionX != value)
                {
                    _stampPositionX = value;
                    RaisePropertyChanged(nameof(StampPositionX));
                    // Keeps _stampX in points, the unit ProcessStampPages uses, while
                    // StampPositionX stays in display units.
                    _stampX = Redline.Core.UnitsManager.ConvertUnitsToPoints((float) _stampPositionX);
                }
            }
        }

        private decimal _stampPositionY;
        public decimal StampPositionY
        {
            get { return _stampPositionY; }
            set
            {
                if (_stampPositionY != value)
                {
                    _stampPositionY = value;
                    RaisePropertyChanged(nameof(StampPositionY));
                    // Keeps _stampY in points for ProcessStampPages, mirroring StampPositionX.
                    _stampY = Redline.Core.UnitsManager.ConvertUnitsToPoints((float) _stampPositionY);
                }
            }
        }

        public string DisplayUnits
        {
            get { return APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits); }
        }

        private AnchorPosition _selectedAnchorPosition;
        /// <summary>
        /// 9 position anchor
        /// </summary>
        public AnchorPosition SelectedAnchorPosition
        {
            get { return _selectedAnchorPosition; }
            set
            {
                if (_selectedAnchorPosition != value)
                {
                    _selectedAnchorPosition = value;
                    RaisePropertyChanged(nameof(SelectedAnchorPosition));
                }
            }
        }

        private System.Drawing.Image _previewImage;
        public System.Drawing.Image PreviewImage
        {
            get { return _previewImage; }

            set
            {
                // Compared by reference, so only a different bitmap instance raises a change.
                if (!object.ReferenceEquals(_previewImage, value))
                {
                    _previewImage = value;
                    RaisePropertyChanged(nameof(PreviewImage));
                }
            }
        }

        private double _previewImageWidth;
        public double PreviewImageWidth
        {
            get { return _previewImageWidth; }
            set
            {
                if (_previewImageWidth != value)
                {
                    _previewImageWidth = value;
                    // The previewer renders at the view's size; a refresh only happens once both
                    // sizes are nonzero, so setting the first dimension does not render at zero
                    // size.
                    _stampPreviewer.applyWidth = (int)value;
                    RaisePropertyChanged(nameof(PreviewImageWidth));
                    if (_previewImageWidth != 0 && PreviewImageHeight != 0)
                    {
                        RefreshPreviewImage();
                    }
                }
            }
        }

        private double _previewImageHeight;
        public double PreviewImageHeight
        {
            get { return _previewImageHeight; }
            set
            {
                if (_previewImageHeight != value)
                {
                    _previewImageHeight = value;
                    _stampPreviewer.applyHeight = (int)value;
                    RaisePropertyChanged(nameof(PreviewImageHeight));
                    if (PreviewImageWidth != 0 && _previewImageHeight != 0)
                    {
                        RefreshPreviewImage();
                    }
                }
            }
        }


        private void RefreshPreviewImage()
        {
            // With no stamp selected the preview is cleared rather than rendered.
            if (!string.IsNullOrEmpty(this.SelectedStamp))
            {
              PreviewImage = _stampPreviewer.GetGDIBitmap(true);
            }
            else
            {
              PreviewImage = null;
            }
        }

        private void EditStamp(object obj)
        {
            try
            {
                // The full path is rebuilt from the folder and the listed file name, which is how
                // Stamps stores entries.
                string fileName = StampLocation + "\\" + SelectedStamp;
                // PDF stamps are opened as documents in the application after the dialog closes
                // and cleans up; any other extension is started as a process by its file name.
                if (Path.GetExtension(fileName).ToLower() == ".pdf")
                {
                    this.RequestClose(BBDialogResult.Cancel);
                    CleanUp(false, null);
                    DocumentOpenResultEnu lResult;
                    Redline.Core.Documents.Open(fileName, out lResult, CancellationToken.None);
                }
                else
                {
                    System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo() { FileName = fileName });
                }
            }
            catch (Exception ex)
            {
                // Failures to open the stamp are reported silently instead of interrupting the
                // dialog.
                PDFUtil.Report.ErrSilent(ex);
            }
        }

        private void BrowseStamps(object obj)
        {
            OpenFolderClosedEventArgs res = DialogService.ShowOpenFolder(this.Title, StampLocation);
            if (res.Result == BBDialogResult.OK)
            {
                // Only the first chosen path is used as the new stamp folder.
                StampUtil.SetStampFolder(res.Paths[0]);
            }
        }

        #region Apply Stamp ProgressBar

        /// <summary>
        /// Written by ProcessStampPages and by the cancel handler, then read by OnOkExecute and
        /// passed to CleanUp as the outcome.
        /// </summary>
        private bool _success;
        /// <summary>
        /// Progress added per stamped page, one over the total page count; with 4 pages each page
        /// adds 0.25.
        /// </summary>
        private float _factor;
        private void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            if (m_oCancellationTokenSource != null)
            {
                m_oCancellationTokenSource.Cancel();
            }
            // Marks the run as failed so the current document's batch is cancelled rather than
            // ended.
            _success = false;
        }

        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            // Detaches this view model from the progress dialog after a run.
            pDialogProgress.OnProgressProcess -= ProcessStampPages;
            pDialogProgress.OnProgressCancel -= m_oDialogProgress_OnProgressCancel;
        }
        #endregion //Apply Stamp ProgressBar


        #region Standard Tool Framework Code
        /// <summary>
        /// Disposes the watcher, clears the selection and closes the previewer's stamp, then closes
        /// the file selector with the outcome and check-in token. It is called from the cancel
        /// command, OnCancelExecute, EditStamp and OnOkExecute.
        /// </summary>
        private void CleanUp(bool bSucceeded, DMSCheckInToken pToken)
        {
            fileSystemWatcher.Dispose();

            ClearSettings();

            this.FileSelectorViewModel.Close(bSucceeded, pToken);

            StampUtil.OnStampDirectoryChange -= StampUtil_OnStampDirectoryChange;

        }

        /// <summary>
        /// Loads the stamp folder, then restores the saved stamp only if it still lives in that
        /// folder and is listed there, followed by the saved anchor, position, rotation, scale,
        /// opacity, blend mode and lock.
        /// </summary>
        private void LoadDefaults()
        {
            RefreshStampFolder();
            
            var hasStamp = false;
            var fileName = APreferences.Keg.ApplyStampFileName;
            if(!string.IsNullOrEmpty(fileName))
            {
                var directory = Path.GetDirectoryName(fileName);
                // An exact string comparison: a saved file whose directory is C:\Stamps only
                // matches when StampLocation is exactly C:\Stamps, with no trailing separator or
                // difference in letter case.
                if (directory == StampLocation)
                {
                    var stamp = Path.GetFileName(fileName);
                    if (Stamps.Contains(stamp))
                    {
                        hasStamp = true;
                    }
                }
            }

            if(hasStamp)
            {
                // The SelectedStamp setter calls LoadStamp, which rebuilds _stampFileName from
                // StampLocation and the name.
                _stampFileName = fileName;
                SelectedStamp = Path.GetFileName(_stampFileName);
            }
            else
            {
                ClearSettings();
            }

            SelectedAnchorPosition = APreferences.Keg.ApplyStampAnchor;

            _stampX = APreferences.Keg.ApplyStampX;
            // The preference holds points; UpdatePositions converts it to display units for
            // StampPositionX, whose setter turns it back into points in _stampX.
            UpdatePositions(_stampX, true);

            _stampY = APreferences.Keg.ApplyStampY;
            UpdatePositions(_stampY, false);

            Rotation.Value = (int)(APreferences.Keg.ApplyStampRotation);
            // Stored as a factor and shown as a percentage, for example 1.5 is shown as 150.
            StampScale = APreferences.Keg.ApplyStampScale * 100.0f;
            // Stored as a fraction and shown as a percentage, for example 0.8 becomes 80.
            Opacity.Value = (int)(APreferences.Keg.ApplyStampOpacity * 100.0f);
            // If no option matches the saved blend mode, the selection becomes null.
            SelectedBlendMode = BlendModeOptions.FirstOrDefault(e => e.Value == APreferences.Keg.ApplyStampBlendMode);
            StampLocked = APreferences.Keg.ApplyStampLock;
		}

        private delegate void StampCollectionChangeHandler();

        private void RefreshStampFolder()
        {
            // Called off the UI thread, it posts itself with BeginInvoke and returns at once, so
            // the folder is reloaded later on the UI thread.
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().BeginInvoke(new StampCollectionChangeHandler(this.RefreshStampFolder));
            }
            else
            {
                try
                {
                    // Suppresses LoadStamp while LoadStampsCollection sets SelectedStamp to null.
                    _loading = true;
                    string lDir = StampUtil.GetStampFolder();
                    // Nothing is reloaded when the folder is unchanged.
                    if (lDir != StampLocation)
                    {
                        StampLocation = lDir;
                        fileSystemWatcher.Path = StampLocation;

                        // Events are enabled once, and only for a non-empty folder.
                        if (!fileSystemWatcher.EnableRaisingEvents && (!String.IsNullOrEmpty(lDir)))
                        {
                            fileSystemWatcher.EnableRaisingEvents = true;
                        }
                        LoadStampsCollection();
                    }
                }

                finally
                {
                    _loading = false;
                }
            }
        }

        private void LoadStampsCollection()
        {
            // Only bare file names are kept; LoadStamp and EditStamp join them back onto
            // StampLocation.
            Stamps.Clear();
            foreach (var lFile in StampUtil.GetStampList(StampLocation, true))
            {
                string lStampName = Path.GetFileName(lFile);
                Stamps.Add(lStampName);
            }
            // Clear selected stamp since previous selection could have been removed
            SelectedStamp = null;
        }

        /// <summary>
        /// Builds the stamp path and passes it to the previewer together with the active document's
        /// file name and its full local path, left empty for DMS or remote documents. A successful
        /// load resets the controls to the stamp's defaults and caches its size for
        /// ProcessStampPages.
        /// </summary>
        private void LoadStamp()
        {
            try
            {
                // Reset first so an empty selection or a failed load leaves it null, which
                // OnOkExecute rejects.
                _stampFileName = null;
                if (!string.IsNullOrEmpty(SelectedStamp))
                {
                    _stampFileName = StampLocation + "\\" + SelectedStamp;
                }

                var customerName = "";
                var currLocationPath = "";
                var currentDoc = FileSelectorViewModel?.ActiveDocumentItem?.Document;
                if (currentDoc != null)
                {
                    customerName = Path.GetFileName(currentDoc.FileName);

                    if (currentDoc.DMSDocument == null && !currentDoc.IsRemote)
                    {
                        currLocationPath = Path.GetFullPath(currentDoc.FileName);
                    }
                }
                // The password handler lets the previewer prompt for a protected stamp file.
                if (_stampPreviewer.LoadStamp(_stampFileName, new HandlerDocumentPassword(Revu.Application.DocumentsOnPromptPassword), customerName, currLocationPath))
                {
                    SelectedBlendMode = BlendModeOptions.FirstOrDefault(e => e.Value == _stampPreviewer.StampWrapper.DefaultBlendMode);
                    Opacity.Value = ((int)_stampPreviewer.StampWrapper.DefaultOpacity) * 100;
                    StampScale = 100.0f;
                    Rotation.Value = (int)_stampPreviewer.StampWrapper.DefaultRotation;
                    // Size used by each StampAppearance built in ProcessStampPages.
                    _stampSize = new BBSizeF((float)_stampPreviewer.StampWrapper.StampWidth, (float)_stampPreviewer.StampWrapper.StampHeight);
                }
                else if(!string.IsNullOrEmpty(SelectedStamp))
                {
                    ClearSettings();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Setting SelectedStamp to null also triggers LoadStamp and a cleared preview when not
        /// loading, before the previewer closes its stamp.
        /// </summary>
        private void ClearSettings()
        {
            SelectedStamp = null;
            this._stampPreviewer.CloseStamp();
        }

        /// <summary>
        /// Checks the stamp and page counts, confirms saving and gets the check-in token, saves the
        /// settings, then runs the progress task and cleans up with its outcome. Returning early at
        /// any prompt leaves the dialog open.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            // Null whenever no stamp is selected or the selected stamp failed to load.
            if (_stampFileName == null)
            {
                DialogService.ShowAlert(this.Title, CoreLoc.Translated.ErrStrPleaseChooseAStamp);
                return;
            }

            if (!this.FileSelectorViewModel.CheckAndDisplayZeroPageFiles())
            {
                return;
            }
            
            // Total pages across all documents, used to size each progress step.
            int nFrames = 0;
            foreach (var lDoc in FileSelectorViewModel.DocItems)
            {
                nFrames += lDoc.Pages.Count;
            }

            
            if (!this.FileSelectorViewModel.PromptForSaveMultipleFiles(KEY_STAMP_MULTI_MOD_MSG))
            {
                return;
            }

            // Passed to CleanUp, which hands it to FileSelectorViewModel.Close.
            DMSCheckInToken lstampCheckInToken = FileSelectorViewModel.PromptForCheckInMessage();

            // When saving to the last_used .ini, 
            // user friendly factor value should be saved.
            _scale = StampScale / 100.0f;
            // Percentage to fraction, for example 60 becomes 0.6, the form ProcessStampPages
            // passes to the stamp appearance.
            _internalOpacity = Opacity.Value / 100.0f;

            // Preferences are saved before the run, so they persist even when it is cancelled.
            APreferences.Keg.ApplyStampFileName = _stampFileName;
            APreferences.Keg.ApplyStampAnchor = SelectedAnchorPosition;
            APreferences.Keg.ApplyStampX = _stampX;
            APreferences.Keg.ApplyStampY = _stampY;
            APreferences.Keg.ApplyStampRotation = Rotation.Value;
            APreferences.Keg.ApplyStampScale = _scale;
            APreferences.Keg.ApplyStampOpacity = _internalOpacity;
            APreferences.Keg.ApplyStampBlendMode = SelectedBlendMode.Value;
            APreferences.Keg.ApplyStampLock = StampLocked;

            _success = false;
            // With 8 pages, each page adds 0.125 to the progress.
            _factor = 1.0f / nFrames;

            // CleanUpProgress and CleanUp read _success right after this call, so they rely on the
            // run having finished when it returns.
            m_oDialogProgress.RunProgressTask(false);
            CleanUpProgress(m_oDialogProgress);
            CleanUp(_success, lstampCheckInToken);

            base.OnOkExecute(arg);
        }

        protected override bool OnOkCanExecute(object arg)
        {
            // A null FileSelectorViewModel or DocItems makes the count null, and null > 0 is
            // false, so OK stays disabled.
            return this.FileSelectorViewModel?.DocItems?.Count > 0 && !(string.IsNullOrEmpty(SelectedStamp));
        }

        protected override void OnCancelExecute(object arg)
        {
            CleanUp(false, null);
            base.OnCancelExecute(arg);
        }
        #endregion //Standard Tool Framework Code

        #region Dynamic Stamp

        // Standard timer length is 500 ms.  Certain "slower" DMS can lag beyond this.
        private System.Timers.Timer timerFileDeleted;
        /// <summary>
        /// Full paths of deleted files waiting for the timer; always accessed under SYNC_ROOT.
        /// </summary>
        private List<string> _deletedFileCache;
        /// <summary>
        /// True while the stamp list is rebuilt; the SelectedStamp setter then skips LoadStamp and
        /// the preview refresh.
        /// </summary>
        private bool _loading;
        /// <summary>
        /// Full path of the loaded stamp, or null when none is loaded.
        /// </summary>
        private string _stampFileName;
        private BBSizeF _stampSize;
        /// <summary>
        /// Stamp offsets in points, kept in step with StampPositionX and StampPositionY by their
        /// setters.
        /// </summary>
        private float _stampX;
        private float _stampY;
        /// <summary>
        /// Scale factor and opacity fraction computed in OnOkExecute and read by ProcessStampPages.
        /// </summary>
        private float _scale;
        private float _internalOpacity;

        private FileSystemWatcher fileSystemWatcher;
        /// <summary>
        /// Lets watcher callbacks post a method taking a file name to the UI thread with
        /// BeginInvoke.
        /// </summary>
        private delegate void AdjustStampListThreadSafe(string pFileName);

        /// <summary>
        /// LoadDefaults calls this with pConvertToPoints false and a value already in points; it is
        /// converted to display units and assigned to StampPositionX or StampPositionY, whose
        /// setter recomputes the point field.
        /// </summary>
        private void UpdatePositions(float pValue, bool pIsX, bool pConvertToPoints = false)
        {
            float lValue = pValue;
            if (pConvertToPoints)
            {
                lValue = Redline.Core.UnitsManager.ConvertUnitsToPoints(pValue);
                if (pIsX)
                {
                    _stampX = lValue;
                }
                else
                {
                    _stampY = lValue;
                }
            }
            lValue = Redline.Core.UnitsManager.ConvertPointsToUnits(pValue);
            if (pIsX)
            {
                StampPositionX = (decimal)lValue;
            }
            else
            {
                StampPositionY = (decimal)lValue;
            }
        }
        #endregion

        #region Side effects due to Stamp.xaml

        /// <summary>
        /// Reloads the stamp folder when the stamp directory has changed.
        /// </summary>
        private void StampUtil_OnStampDirectoryChange(string pFileName)
        {
            RefreshStampFolder();
        }
        #endregion

        #region Watcher methods

        /// <summary>
        /// Runs on the watcher's thread. Each delete restarts the 500 ms timer, so deletes arriving
        /// within that window are handled together in one tick; creates and changes go straight to
        /// AdjustStampList by file name.
        /// </summary>
        private void OnFileUpdate(object sender, FileSystemEventArgs e)
        {
            try
            {
                if (e.ChangeType == WatcherChangeTypes.Deleted)
                {
                    /*
                     * Convoluted logic to wait 500 ms if there are 
                     * "Delete" notifications. Helps improve non-local locations.
                     */
                    timerFileDeleted.Stop();
                    // The timer thread may be reading the cache, so adds are locked.
                    lock (SYNC_ROOT)
                    {
                        _deletedFileCache.Add(e.FullPath);
                    }
                    timerFileDeleted.Start();
                }
                else
                {
                    // Need this to compare off since sometimes Created... sometimes Changed.
                    string lNewFileName = Path.GetFileName(e.FullPath);
                    AdjustStampList(lNewFileName);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// If the renamed file was the selected stamp, its new name is selected after the list is
        /// rebuilt; otherwise the current selection is restored. On the UI thread the list is
        /// rebuilt here with _loading set, and LoadStamp is then called explicitly.
        /// </summary>
        private void OnFileRenamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // The renamed event is called on a worker thread which messes with the UI referencing the observablecollection.
                // http://stackoverflow.com/questions/19723050/observablecollection-irritating-wpf-thread-model-changed
                var pFileName = SelectedStamp == e.OldName ? System.IO.Path.GetFileName(e.FullPath) : SelectedStamp;
                _loading = true;
                if (Redline.Core.GetInvoker().InvokeRequired)
                {
                    Redline.Core.GetInvoker().BeginInvoke(new AdjustStampListThreadSafe(this.FileRenameHelper), pFileName);
                }
                else
                {
                    LoadStampsCollection();
                    SelectedStamp = pFileName;
                    LoadStamp();
                }

            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Posts itself again if still off the UI thread; on the UI thread it rebuilds the list,
        /// restores the selection and reloads the stamp.
        /// </summary>
        private void FileRenameHelper(string pFileName)
        {
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().BeginInvoke(new AdjustStampListThreadSafe(this.FileRenameHelper), pFileName);
            }
            else
            {
                LoadStampsCollection();
                SelectedStamp = pFileName;
                LoadStamp();
            }
        }

        /// <summary>
        /// Stops the timer first so it does not fire again. Files that exist again by now are kept,
        /// and each listed name whose file is gone is removed.
        /// </summary>
        private void timerFileDeleted_Tick(object sender, System.EventArgs e)
        {
            try
            {
                timerFileDeleted.Stop();

                lock (SYNC_ROOT)
                {
                    foreach (string file in _deletedFileCache)
                    {
                        if (!File.Exists(file))
                        {
                            string lFileName = Path.GetFileName(file);
                            if (Stamps.Contains(lFileName))
                            {
                                // The tick runs on a thread-pool thread, so RemoveStamp only posts
                                // its work to the UI thread while the lock is held.
                                RemoveStamp(lFileName);
                            }
                        }
                    }
                    // Cleared under the lock so deletes queued during the tick are not dropped in
                    // the middle of the loop.
                    _deletedFileCache.Clear();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Rebuilds the stamp list with loading suppressed. Only when the changed file is the
        /// selected stamp is the selection set again; LoadStampsCollection has just cleared it, so
        /// the setter sees a change and reloads the preview from the updated file. Any other
        /// selection stays cleared.
        /// </summary>
        private void AdjustStampList(string pFileName)
        {
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                // Notifications come back on a worker thread which messes with the UI referencing the observablecollection.
                // http://stackoverflow.com/questions/19723050/observablecollection-irritating-wpf-thread-model-changed
                Redline.Core.GetInvoker().BeginInvoke(new AdjustStampListThreadSafe(AdjustStampList), pFileName);
            }
            else
            {
                string lSelectedStamp = SelectedStamp;
                bool lUpdateSelectedStampIndex = (lSelectedStamp == pFileName);

                try
                {
                    _loading = true;
                    LoadStampsCollection();
                }
                finally
                {
                    _loading = false;
                }

          // For some reason - setting SelectedStamp triggers a refresh of the previewstamp
          // But under DMS - a "Changed" notification could be received (even if we "created" an empty file prior)
          // Therefore need to put a sleep in here to allow the UI to catch up - 100ms appears to do that and preserve the stamp.
          if (lUpdateSelectedStampIndex)
                {
                    Thread.Sleep(100);
                    SelectedStamp = lSelectedStamp;
                }
            }
        }

        /// <summary>
        /// Removes one name and, if it was selected, selects the item that moved into its place,
        /// else the first item; for example, removing the selected C from A, B, C selects A, and
        /// removing the selected B selects C.
        /// </summary>
        private void RemoveStamp(string pFileName)
        {
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                // Notifications come back on a worker thread which messes with the UI referencing the observablecollection.
                // http://stackoverflow.com/questions/19723050/observablecollection-irritating-wpf-thread-model-changed
                Redline.Core.GetInvoker().BeginInvoke(new AdjustStampListThreadSafe(RemoveStamp), pFileName);
            }
            else
            {
                int lIndex = Stamps.IndexOf(pFileName);
                bool lRemoveIsSelectedStamp = (pFileName == SelectedStamp);

                // Remove the stamp from the list.
                Stamps.RemoveAt(lIndex);

                // Handle selection changed
                if (lRemoveIsSelectedStamp)
                {
                    // Select the next item in the list.
                    if (lIndex < Stamps.Count)
                    {
                        SelectedStamp = Stamps[lIndex];
                    }
                    // Select the first item
                    else if (Stamps.Count > 0)
                    {
                        SelectedStamp = Stamps[0];
                    }
                    // Refresh the folder
                    else
                    {
                        // Reached when the removed stamp was selected and the list is now empty.
                        RefreshStampFolder();
                    }
                }
            }
        }
        #endregion

        #region Dynamic/static stamps
        /// <summary>
        /// Stamps each document's pages in its own batch-annotation group, ending the group on
        /// success and cancelling it otherwise. The progress counter advances for every page, even
        /// after cancellation, but stamping stops. On the first document that does not succeed it
        /// returns, leaving earlier documents' ended batches in place and skipping the view
        /// refresh.
        /// </summary>
        private void ProcessStampPages(DialogProgressViewModel pDialogProgress)
        {
            m_oCancellationTokenSource = new CancellationTokenSource();

            int counter = 0;
            foreach (var lDoc in FileSelectorViewModel.DocItems)
            {
                // Documents without pages are skipped and open no batch.
                if (lDoc.Pages.Count == 0)
                {
                    continue;
                }
                Document lExecutionDoc = lDoc.Document;
                List<int> lPages = lDoc.Pages;
                // Reset per document so a cancellation or exception leaves it false and the
                // finally block cancels that batch.
                _success = false;
                //-------------------------------
                // Set up for undo history
                Redline.Core.BatchAnnotationManager.Begin(lExecutionDoc, CoreLoc.Translated.StrApplyStamp, true);
                try
                {
                    // then process the markup list //
                    lDoc.Document.ProcessPageList(lPages, delegate (Page p)
                    {
                        if (!m_oCancellationTokenSource.IsCancellationRequested)
                        {
                            // Annotations are loaded before the stamp is added to the page.
                            p.Annotations.Load(false);

                            // Built per page from the values fixed in OnOkExecute, while rotation,
                            // anchor and blend mode are read from the dialog at that point.
                            AnnotationBRXStamp.StampAppearance lAppearance = new AnnotationBRXStamp.StampAppearance(_stampSize, _stampX, _stampY, Rotation.Value, _scale, _internalOpacity, SelectedAnchorPosition, SelectedBlendMode.Value);
                            AnnotationBRXStamp.ApplyStamp(p, _stampFileName, lAppearance, StampLocked);
                        }
                        // With 4 pages, progress reads 0.75 after the third page.
                        m_oDialogProgress.Progress = (++counter) * _factor;
                    });

                    // Cancellation during any page of this document fails the whole document.
                    _success = !m_oCancellationTokenSource.IsCancellationRequested;
                }
                finally
                {
                    if (_success)
                    {
                        Redline.Core.BatchAnnotationManager.End(lExecutionDoc);
                    }
                    else
                    {
                        Redline.Core.BatchAnnotationManager.Cancel(lExecutionDoc);
                    }
                }
                if (!_success)
                {
                    //multi process= if one document fails must cancel
                    //we cannot support only partial concession
                    return;
                }
            }
            //needed to refresh any open documents.
            var lDocsAffected = FileSelectorViewModel.DocItems.Select(prdi => prdi.Document);
            ((IRefreshView)Redline.Core).DoViewRefresh(lDocsAffected, RefreshFlags.All);
            // Update the Redline markup list
            Redline.Core.GetInvoker().Invoke(new Handler(RebuildMarkupList));
        }

        /// <summary>
        /// Runs on the UI thread; nothing happens without an active document context or when the
        /// Markups tab is not a DockTabMarkup.
        /// </summary>
        private void RebuildMarkupList()
        {
            DocumentContext lpContext = Redline.Core.ActiveDocumentContext;
            if (lpContext != null)
            {
                (Redline.Core.DockTabs["Markups"] as Mirilix.Framework.Tabs.DockTabMarkup)?.RebuildMarkupList(lpContext);
            }
        }
        #endregion
    }
}
