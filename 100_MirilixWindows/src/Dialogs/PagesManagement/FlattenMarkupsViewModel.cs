/*
 * Drives a batch dialog that flattens, or unflattens, markups on the documents and pages held by a
 * FileSelectorViewModel. The constructor builds the markup-type list and the commands, then Init
 * loads the saved flatten options and popup settings from APreferences.Keg and fills the layer
 * list from the active document's optional-content order tree. Pressing OK runs OnOkExecute: it
 * validates the files, copies the dialog state back into FlattenMarkupOptions and the preferences
 * through RefreshOptions, and runs ProcessFlattenMarkups inside a progress dialog, which calls
 * ApplyFlatten.ApplyFlattenMarkups once per document. Page progress events tagged with FLATTEN_ID
 * are turned into overall progress. ShowUnflatten gathers layer groups, asks the user which to
 * use, clears _flattening and reuses the same OK path.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Collections.Specialized;
using System.Windows.Forms;
using System.Threading;

using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.OptionalContent;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Windows;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.PagesManagement.Flatten;
using Mirilix.Windows.View;
using Mirilix.Types.Core.Enums;
using Mirilix.Framework.Dialogs;
using UniqueID = DradeZa.UniqueID;
using DMSCheckInToken = Mirilix.Framework.DMS.DMSCheckInToken;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Overrides the OK and Cancel hooks of WindowViewModel, so the flatten run and the closing of
    /// the file selector happen through the dialog's standard buttons.
    /// </summary>
    public class FlattenMarkupsViewModel : WindowViewModel
    {
        /// <summary>
        /// Each value has one drop-down entry added in the constructor and one boolean flag in
        /// FlattenMarkupOptions, which Init reads and RefreshOptions writes. A new value needs all
        /// three places, because Init looks its entry up with First, and First throws
        /// InvalidOperationException when no entry matches.
        /// </summary>
        public enum FlattenMarkupFilters
        {
            Image,
            Ellipse,
            Stamp,
            Snapshot,
            Textbox,
            Ink,
            FileAttachment,
            Flag,
            Line,
            Area,
            Polyline,
            Polygon,
            Cloud9,
            Rectangle,
            Note,
            TextMarkup,
            Group,
            FormField
        }

        private delegate void AbortTransEvent(bool pUndoEdit);

        /// <summary>
        /// Key passed to FileSelectorViewModel.PromptForSaveMultipleFiles when checking the
        /// selected files for unsaved or outside changes.
        /// </summary>
        private const string KEY_FLAT_MULTI_MOD_MSG = "FlattenMuiltiModMsg";
        /// <summary>
        /// Key passed to DialogShowAgainManager for the warning about 2D markups on 3D content.
        /// </summary>
        private const string KEY_FLAT_2D_MARKUPS_IN_3D = "Flatten2DMarkupsIn3D";
        /// <summary>
        /// Static readonly, so it is fetched once for the type. It is passed to ApplyFlattenMarkups
        /// as the progress id, and Documents_OnProgressPage ignores every load-progress event that
        /// carries another id.
        /// </summary>
        private readonly static int FLATTEN_ID = UniqueID.Get();

        /// <summary>
        /// Progress dialog of the current run, created anew in each OnOkExecute call.
        /// </summary>
        private DialogProgressViewModel _dialogProgress;
        /// <summary>
        /// Share of the bar that one page takes, set to 1 divided by the total page count before
        /// each run.
        /// </summary>
        private float _progFactor = 0;
        /// <summary>
        /// Number of page changes seen in the current run, added to the per-page fraction in
        /// Documents_OnProgressPage.
        /// </summary>
        private int _progCounter = 0;
        /// <summary>
        /// Page of the most recent progress event. ProcessFlattenMarkups resets it to null, which
        /// marks the first event of a run.
        /// </summary>
        private Page _lastPage;
        private CancellationTokenSource _cancellationTokenSource;

        /// <summary>
        /// True means the run flattens. Only ShowUnflatten changes it, setting it to false just
        /// before it calls OnOkExecute, and that value is also copied into
        /// FlattenMarkupOptions.Flattening for every document.
        /// </summary>
        private bool _flattening = true;
        private FlattenMarkupOptions _flattenMarkupOptions;
        private bool _unflattenLayerNone = false; // Is None checked in the unflatten layers dialog?
        private bool _includePopupLayerOption = false; // Include layer option in popup?
        /// <summary>
        /// Popup property items, loaded from preferences in Init and replaced only when the popup
        /// options dialog closes with OK. They are passed to FlattenMarkupPopup when flattening.
        /// </summary>
        private Dictionary<string, FlattenMarkupPopupPropertiyItem> _popupProperties;
        private List<IOCGroup> _unflattenIOCGroups = null; // list of IOC grouops checked fo unflatten
        /// <summary>
        /// Null when the constructor got no layer list. Any non-null value, even an empty one,
        /// makes ProcessFlattenMarkups set SelectedLayerOnly.
        /// </summary>
        private List<string> _selectedLayerNames; // Selected layers to be flattened
        /// <summary>
        /// Failure messages keyed by document file name. A non-empty map after the run shows the
        /// error summary and leaves _succeeded false.
        /// </summary>
        private Dictionary<string, string> _errors;
        private readonly IWinDMSManager _dmsManager;
        /// <summary>
        /// Set only when ProcessFlattenMarkups finishes its loop. A cancelled run returns before
        /// this, so the field keeps its earlier value. It is passed to FileSelectorViewModel.Close.
        /// </summary>
        private bool _succeeded;
        private string _selectedLayerName;
        private bool _allowMarkupRecovery;
        private bool _assignLayer;
        private bool _canModifyLayerName;
        private bool _showPropertiesInPopup;
        private bool _flattenCaptureMediaAsAttachment;

        /// <summary>
        /// The constructor order matters: the file selector comes first because the commands'
        /// can-execute checks read its DocItems, and the commands must exist before AssignLayer is
        /// set or Init runs. Those property setters raise CanExecuteChanged on the commands.
        /// </summary>
        public FlattenMarkupsViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IWinDMSManager dmsManager, List<string> pLayerNames = null, bool isLayerComboboxEditable = true, bool isFlattenToLayerChecked = false)
        {
            _dmsManager = dmsManager;
            _errors = new Dictionary<string, string>();
            var rangeFlag = RangeGroups.Default;
            var fileValidator = new FlattenMarkupsFileValidator(BatchOperationEnu.FlattenMarkups);
            // The file validator and batch operation value tie the selector to the flatten-markups
            // batch, and Title supplies the selector's caption.
            this.FileSelectorViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, 
                rangeFlag, BatchOperationEnu.FlattenMarkups, _dmsManager, this.Title, null, fileValidator, true, false, true);
            // Keeps the enabled state of OK and Unflatten in step with the number of chosen files.
            this.FileSelectorViewModel.DocItems.CollectionChanged += this.DocItems_CollectionChanged;
			
			this.FlattenMarkupTypes = new RangeObservableCollection<DropDownItem<FlattenMarkupFilters>>();
            this.SelectedFlattenMarkupTypes = new RangeObservableCollection<DropDownItem<FlattenMarkupFilters>>();

            this.LayerNames = new RangeObservableCollection<string>();
            this.IsLayerComboboxEditable = isLayerComboboxEditable;

            // Notifications are suspended so the eighteen additions reach bound controls as one
            // change when ResumeNotification runs. The order of the additions is the order shown
            // to the user.
            this.FlattenMarkupTypes.SuspendNotification();
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Image, CoreLoc.Translated.StrCleanConverterImage));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Ellipse, CoreLoc.Translated.StrFlattenEllipse));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Stamp, CoreLoc.Translated.StrFlattenStamp));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Snapshot, CoreLoc.Translated.StrFlattenSnapshot));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Textbox, CoreLoc.Translated.StrFlattenTextBoxAndCallout));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Ink, CoreLoc.Translated.StrFlattenPenAndHighlighter));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.FileAttachment, CoreLoc.Translated.StrFileAttachment));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Flag, CoreLoc.Translated.StrFeatureFlag));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Line, CoreLoc.Translated.StrFlattenLineAndDimension));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Area, CoreLoc.Translated.StrFlattenAreaAndVolumeMeasurements));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Polyline, CoreLoc.Translated.StrFlattenPolyline));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Polygon, CoreLoc.Translated.StrFlattenPolygonAndCloud));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Cloud9, CoreLoc.Translated.StrFeatureCloud9));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Rectangle, CoreLoc.Translated.StrFlattenRectangle));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Note, CoreLoc.Translated.StrFlattenNote));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.TextMarkup, CoreLoc.Translated.StrFlattenUnderlineCrossOutAndCaret));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.Group, CoreLoc.Translated.StrAcroformRadioButtonGroupName));
            this.FlattenMarkupTypes.Add(new DropDownItem<FlattenMarkupFilters>(FlattenMarkupFilters.FormField, CoreLoc.Translated.StrFlattenFormFields));
            this.FlattenMarkupTypes.ResumeNotification();

            // Each options button is enabled only while its matching checkbox property is true.
            // The setters of those properties raise CanExecuteChanged to refresh the buttons.
            this.LayerOptionsCommand = new RelayCommand<object>(this.ShowLayerOptions, s => this.AssignLayer);
            this.PopupOptionsCommand = new RelayCommand<object>(this.ShowPopupOptions, s => this.ShowPropertiesInPopup);
            this.CaptureMediaOptionsCommand = new RelayCommand<object>(this.ShowCaptureMediaOptions, s => this.FlattenCaptureMediaAsAttachment);
            // Enabled only with at least one chosen file. If the selector or its list is null, the
            // lifted comparison is false, so the button stays disabled.
            this.UnflattenCommand = new RelayCommand<object>(e => this.ShowUnflatten(null, null), l => this.FileSelectorViewModel?.DocItems?.Count > 0);
            // Set here, after LayerOptionsCommand exists, because the AssignLayer setter calls
            // RaiseCanExecuteChanged on it.
            this.AssignLayer = isFlattenToLayerChecked;
            // Same cleanup as OnCancelExecute: it detaches the page-progress handler and closes
            // the selector's files with the success flag false. Then it closes the dialog as
            // Cancel without calling the base cancel handler.
            CleanupClosingCommand = new RelayCommand<object>(e =>
            {
                Redline.Core.Documents.OnProgressLoad -= Documents_OnProgressPage;
                FileSelectorViewModel.Close(false, null, Document.SaveTypeEnum.Auto);
                RequestClose(BBDialogResult.Cancel);
            });
            // Runs last so the preference values it applies go through the property setters after
            // every command is built.
            this.Init(pActiveDocument, pLayerNames);
        }

        public IBBCommand CleanupClosingCommand { get; private set; }

        /// <summary>
        /// Also called by ShowUnflatten when the user cancels the layer dialog, so cancelling there
        /// closes the files as if the whole dialog were cancelled.
        /// </summary>
        protected override void OnCancelExecute(object arg)
        {
            Redline.Core.Documents.OnProgressLoad -= Documents_OnProgressPage;
            this.FileSelectorViewModel.Close(false, null, Document.SaveTypeEnum.Auto);
            base.OnCancelExecute(arg);
        }

        /// <summary>
        /// Only Add, Remove and Reset can change the file count, which is what OnOkCanExecute and
        /// the Unflatten predicate test.
        /// </summary>
        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add ||
                e.Action == NotifyCollectionChangedAction.Remove ||
                e.Action == NotifyCollectionChangedAction.Reset)
            {
                this.OkCommand.RaiseCanExecuteChanged();
                this.UnflattenCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The same text is used as the file selector's caption and the error summary's title.
        /// </summary>
        public override string Title
        {
            get { return CoreLoc.Translated.StrFeatureBatchFlattenMarkups; }
        }

        #region Commands and Properties
        public IBBCommand LayerOptionsCommand { get; }
        public IBBCommand PopupOptionsCommand { get; }
        public IBBCommand CaptureMediaOptionsCommand { get; }
        public IBBCommand UnflattenCommand { get; }
        public FileSelectorViewModel FileSelectorViewModel { get; }

        public RangeObservableCollection<DropDownItem<FlattenMarkupFilters>> FlattenMarkupTypes { get; }
        public RangeObservableCollection<DropDownItem<FlattenMarkupFilters>> SelectedFlattenMarkupTypes { get; }
        public RangeObservableCollection<string> LayerNames { get; }
        public bool IsLayerComboboxEditable { get; }
        /// <summary>
        /// Raises no change notification. Init sets it from preferences, and RefreshOptions copies
        /// it back into the options before each run.
        /// </summary>
        public FlattenMarkupOptions.MarkupSetEnum MarkupSet { get; set; }

        /// <summary>
        /// A change re-evaluates OK, because OnOkCanExecute needs a non-empty name whenever
        /// AssignLayer is on.
        /// </summary>
        public string SelectedLayerName
        {
            get
            {
                return this._selectedLayerName;
            }
            set
            {
                if (this._selectedLayerName != value)
                {
                    this._selectedLayerName = value;
                    this.RaisePropertyChanged(nameof(this.SelectedLayerName));
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool AllowMarkupRecovery
        {
            get
            {
                return this._allowMarkupRecovery;
            }
            set
            {
                if (this._allowMarkupRecovery != value)
                {
                    this._allowMarkupRecovery = value;
                    this.RaisePropertyChanged(nameof(this.AllowMarkupRecovery));
                }
            }
        }

        /// <summary>
        /// Mirrors its value into CanModifyLayerName, so the layer name box is editable only while
        /// flattening to a layer. It refreshes the layer-options button and OK, which both depend
        /// on it.
        /// </summary>
        public bool AssignLayer
        {
            get
            {
                return this._assignLayer;
            }
            set
            {
                if (this._assignLayer != value)
                {
                    this._assignLayer = value;
                    this.CanModifyLayerName = value;
                    this.RaisePropertyChanged(nameof(this.AssignLayer));
                    this.LayerOptionsCommand.RaiseCanExecuteChanged();
                    this.OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool CanModifyLayerName
        {
            get
            {
                return this._canModifyLayerName;
            }
            set
            {
                if (this._canModifyLayerName != value)
                {
                    this._canModifyLayerName = value;
                    this.RaisePropertyChanged(nameof(this.CanModifyLayerName));
                }
            }
        }

        /// <summary>
        /// Refreshes the popup-options button, whose can-execute check reads this value.
        /// </summary>
        public bool ShowPropertiesInPopup
        {
            get
            {
                return this._showPropertiesInPopup;
            }
            set
            {
                if (this._showPropertiesInPopup != value)
                {
                    this._showPropertiesInPopup = value;
                    this.RaisePropertyChanged(nameof(this.ShowPropertiesInPopup));
                    this.PopupOptionsCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Refreshes the capture-media options button, whose can-execute check reads this value.
        /// </summary>
        public bool FlattenCaptureMediaAsAttachment
        {
            get
            {
                return this._flattenCaptureMediaAsAttachment;
            }
            set
            {
                if (this._flattenCaptureMediaAsAttachment != value)
                {
                    this._flattenCaptureMediaAsAttachment = value;
                    this.RaisePropertyChanged(nameof(this.FlattenCaptureMediaAsAttachment));
                    this.CaptureMediaOptionsCommand.RaiseCanExecuteChanged();
                }
            }
        }
        #endregion Commands and Properties

        #region Dialog Commands
        /// <summary>
        /// Opens the dialog on the current flatten options and ignores its result.
        /// </summary>
        private void ShowLayerOptions(object obj)
        {
            // Show layer and text options
            var aDialog = new DialogFlattenOverlayLayerTextOptions(this._flattenMarkupOptions);
            aDialog.ShowDialog();
        }

        private void ShowPopupOptions(object obj)
        {
            // The current flatten-to-layer state tells the dialog whether to offer the popup layer
            // option.
            var aDialog = new DialogFlattenPopupOptions(this._popupProperties, this.AssignLayer, this._includePopupLayerOption);

            // Only get the options if OK is pressed
            if (aDialog.ShowDialog() == DialogResult.OK)
            {
                this._popupProperties = aDialog.GetProperties();
                // The include-layer value is taken only while AssignLayer is on. Otherwise the
                // stored value stays as it was.
                if (this.AssignLayer)
                {
                    this._includePopupLayerOption = aDialog.IncludePopupLayerOption;
                }
            }
        }

        /// <summary>
        /// Nothing is passed to this dialog or read back from it here.
        /// </summary>
        private void ShowCaptureMediaOptions(object obj)
        {
            var aDialog = new DialogFlattenCaptureSummaryOptions();
            aDialog.ShowDialog();
        }
        #endregion Dialog Commands

        /// <summary>
        /// Collects the unflatten layer groups of every page of every chosen document, asks the
        /// user which to use, and then starts the run through OnOkExecute with _flattening cleared.
        /// It returns Cancel only when the user cancels the layer dialog. Otherwise it returns OK,
        /// even when OnOkExecute stops early at its own checks.
        /// </summary>
        public DialogResult ShowUnflatten(IWin32Window pOwner, string pLayerName)
        {
            bool aMultiDocs = this.FileSelectorViewModel.DocItems.Count > 1;

            bool hasOCConfig = false;
            this._unflattenIOCGroups = new List<IOCGroup>();

            foreach (IPageRangeDocItem aDocItem in this.FileSelectorViewModel.DocItems)
            {
                foreach (int pg in aDocItem.Pages)
                {
                    // All pages add to one shared group list, and the |= keeps hasOCConfig true
                    // once any page reports a configuration.
                    hasOCConfig |= aDocItem.Document.DocCatalog.Pages[pg].GetUnFlattenLayers(this._unflattenIOCGroups);
                }
            }

            DialogUnflattenLayers aDialog = new DialogUnflattenLayers();
            // When Init returns false, no dialog is shown and the run unflattens with layer "None"
            // selected and no group filter.
            if (aDialog.Init(aMultiDocs, this._unflattenIOCGroups, hasOCConfig, pLayerName))
            {
                if (aDialog.ShowDialog() == DialogResult.Cancel)
                {
                    this.OnCancelExecute(null);
                    return DialogResult.Cancel;
                }

                this._unflattenIOCGroups = aDialog.GetSelectedIOCGroups();
                this._unflattenLayerNone = aDialog.GetSelectedLayerNone();
            }
            else
            {
                this._unflattenLayerNone = true;
                this._unflattenIOCGroups = null;
            }
            
            this._flattening = false;            
			// Called directly, so OnOkCanExecute is not consulted on this path.
			this.OnOkExecute(null);
            return DialogResult.OK;
        }		

        /// <summary>
        /// Runs the checks and prompts in order, saves the options, runs the progress task, shows
        /// any errors, and closes the files with the success flag. Each early return leaves the
        /// dialog open and nothing changed.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
			if (!FileSelectorViewModel.CheckAndDisplayZeroPageFiles())
			{
				return;
			}

            // Check if any of our documents were modified outside of Redline and ask the user if they
            // don't ant to save their unsaved changes
            int aNumPages = 0;
            // The total page count sets the progress factor. For example, files with 3 and 5 pages
            // give 8 pages and a factor of 0.125.
            foreach (IPageRangeDocItem aDocItem in this.FileSelectorViewModel.DocItems)
            {
                aNumPages += aDocItem.Pages.Count;
            }
            
            // Stops when the user does not confirm the prompt about modified files.
            if(!FileSelectorViewModel.PromptForSaveMultipleFiles(KEY_FLAT_MULTI_MOD_MSG))
                return;
            
            // Check if there are any 2d markups on 3D Content.
            // Is there onlyt one doc item and is it the active document
            if (_flattening
                && this.FileSelectorViewModel.ActiveDocumentItem != null
                && CheckFor2DMarkupsIn3DContent())
            {
                Redline.Core.DialogShowAgainManager.ShowDialog(DialogQuestion.DialogQuestionEnum.OK,
                        DialogMessage.DialogMessageEnum.Msg, CoreLoc.Translated.StrMarkupsOn3DContentCanNotBeflattened, KEY_FLAT_2D_MARKUPS_IN_3D);
            }
            

            // if user wants to edit the popup properties click the popup edit button to set any defaults.
            if (ShowPropertiesInPopup && _popupProperties.Count == 0)
            {
                _popupProperties = DialogFlattenPopupOptions.GetDefaultProperties();
            }

			// Must come before the run, because ProcessFlattenMarkups reads the options object
			// that this fills from the dialog state. It also saves that state to preferences.
			this.RefreshOptions();
            // The check-in message is asked for before the run and used only in the final Close.
            DMSCheckInToken aCheckInToken = FileSelectorViewModel.PromptForCheckInMessage();

			this._dialogProgress = null;
			if (this._flattening)
			{
                this._dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrFlatteningMarkups, true, 0, 100);
			}
			else
			{
				this._dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrUnflatteningMarkups, true, 0, 100);
			}
            // These three handlers are removed again by CleanUpProgress after RunProgressTask
            // returns.
            this._dialogProgress.OnProgressProcess += this.ProcessFlattenMarkups;
			this._dialogProgress.OnProgressCancel += this.m_oDialogProgress_OnProgressCancel;
			Redline.Core.Documents.OnProgressLoad += this.Documents_OnProgressPage;
			// A run with zero pages gives a float division by zero here.
			this._progFactor = 1.0f / aNumPages;
			this._progCounter = 0;
			// A new token for each run, so a cancel from an earlier run does not stop this one.
			this._cancellationTokenSource = new CancellationTokenSource();
			
			// ProcessFlattenMarkups runs through the OnProgressProcess event. The steps below read
			// the _errors and _succeeded values it leaves behind.
			this._dialogProgress.RunProgressTask(false);	
			CleanUpProgress(this._dialogProgress);

            // Check if this had any errors and generate the correct summary table
            if (_errors.Count > 0)
            {
                DialogBatchErrorSummaryViewModel aErrorTable = new DialogBatchErrorSummaryViewModel(this._errors, this.Title, false, this._dmsManager, false);
                DialogService.ShowModal(aErrorTable, null);
            }
           
            // Closes the chosen files with the run's success flag and the check-in token, then
            // lets the base class finish the OK.
            FileSelectorViewModel.Close(_succeeded, aCheckInToken, Document.SaveTypeEnum.Auto);
			base.OnOkExecute(arg);
        }

        /// <summary>
        /// OK needs at least one file, and needs a non-empty layer name when AssignLayer is on. For
        /// example, two files with AssignLayer on and an empty name leave OK disabled.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
		{
            return this.FileSelectorViewModel?.DocItems?.Count > 0 && (!this.AssignLayer || !String.IsNullOrEmpty(this.SelectedLayerName));
		}
        
        #region Private Flatten Functions

        /// <summary>
        /// Applies the saved preferences to the dialog and fills the layer choices. pLayers, when
        /// given, preselects one layer or a multi-layer entry and turns AssignLayer on.
        /// </summary>
        private void Init(Document pActiveDocument, List<string> pLayers = null)
        {
            bool activeAnnots = false;
            DocumentContext activeContext = Redline.Core.FindDocumentContext(pActiveDocument);
            if (activeContext != null)
            {
                // True only when the active document has a context with at least one active
                // annotation. This decides whether a saved "Selected" markup set can be kept.
                activeAnnots = activeContext.ActiveAnnotations != null && activeContext.ActiveAnnotations.Count > 0;
            }
            
            this._flattenMarkupOptions = APreferences.Keg.GetFlattenOptions(Redline.Core.Documents);
            this._includePopupLayerOption = APreferences.Keg.FlattenPropertyIncludeLayerOption;
            this._popupProperties = APreferences.Keg.GetFlattenPopupProperties();
            this.ShowPropertiesInPopup = APreferences.Keg.FlattenShowPropertiesInPopup;
            
            // Set the flatten options from preferences
            this.AllowMarkupRecovery = this._flattenMarkupOptions.MakeRecoverable;
            // END is the upper bound. A stored value at or past it is treated as invalid and
            // replaced by All.
            if (this._flattenMarkupOptions.MarkupSet < FlattenMarkupOptions.MarkupSetEnum.END)
            {
                this.MarkupSet = this._flattenMarkupOptions.MarkupSet;
                // "Selected" without any active annotations would act on nothing, so it falls back
                // to All.
                if (this.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.Selected && !activeAnnots)
                {
                    this.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.All;
                }
            }
            else
            {
                this.MarkupSet = FlattenMarkupOptions.MarkupSetEnum.All;
            }

            // Each saved flag adds the matching entry from FlattenMarkupTypes, so the selected
            // items are the same object instances the drop-down holds.
            this.SelectedFlattenMarkupTypes.SuspendNotification();
            if (this._flattenMarkupOptions.FlattenBBImage)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Image));
            }
            if (this._flattenMarkupOptions.FlattenCircle)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Ellipse));
            }
            if (this._flattenMarkupOptions.FlattenTextStamp)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Stamp));
            }
            if (this._flattenMarkupOptions.FlattenSnapshot)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Snapshot));
            }
            if (this._flattenMarkupOptions.FlattenFreeText)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Textbox));
            }
            if (this._flattenMarkupOptions.FlattenInk)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Ink));
            }
            if (this._flattenMarkupOptions.FlattenFileAttachment)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.FileAttachment));
            }
            if (this._flattenMarkupOptions.FlattenFlag)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Flag));
            }
            if (this._flattenMarkupOptions.FlattenLine)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Line));
            }
            if (this._flattenMarkupOptions.FlattenMeasureArea)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Area));
            }
            if (this._flattenMarkupOptions.FlattenPolyLine)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Polyline));
            }
            if (this._flattenMarkupOptions.FlattenPolygon)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Polygon));
            }
            if (this._flattenMarkupOptions.FlattenCloud9)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Cloud9));
            }
            if (this._flattenMarkupOptions.FlattenSquare)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Rectangle));
            }
            if (this._flattenMarkupOptions.FlattenTextNote)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Note));
            }
            if (this._flattenMarkupOptions.FlattenTextMarkup)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.TextMarkup));
            }
            if (this._flattenMarkupOptions.FlattenGroups)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.Group));
            }
            if (this._flattenMarkupOptions.FlattenFormFields)
            {
                this.SelectedFlattenMarkupTypes.Add(this.FlattenMarkupTypes.First(e => e.Value == FlattenMarkupFilters.FormField));
			}
			this.SelectedFlattenMarkupTypes.ResumeNotification();
            this.FlattenCaptureMediaAsAttachment = this._flattenMarkupOptions.AttachCaptureMediaReport;
            
            // Get all the layers in the document and put the values in the combo box
            OCProperties aOCProps = pActiveDocument?.DocCatalog?.OCProperties;
            if (aOCProps != null)
            {
                List<string> aNames = new List<string>();
                this.BuildLayerList(aOCProps.ActiveConfiguration.Order, aNames);
                this.LayerNames.AddRange(aNames);
            }

            this._selectedLayerNames = pLayers;
            if (this._selectedLayerNames?.Count > 0)
            {
                // With several preselected layers, the regional "selected layers" entry is added
                // and chosen. GetLayerName later expands it back into _selectedLayerNames.
                if (this._selectedLayerNames.Count > 1)
                {
                    this.LayerNames.Add(CoreLoc.Regional.StrSelectedLayersKey);
                    this.SetLayerName(CoreLoc.Regional.StrSelectedLayersKey);
                }
                else
                {
                    this.SetLayerName(this._selectedLayerNames[0]);
                }                
            }
        }

        /// <summary>
        /// Turns AssignLayer on, then sets SelectedLayerName to pLayerName whether or not it is
        /// among LayerNames. This lets an editable combo box hold a name that is not in the list.
        /// </summary>
        private void SetLayerName(string pLayerName)
        {
            if (string.IsNullOrEmpty(pLayerName))
            {
                this.SelectedLayerName = string.Empty;
            }

            this.AssignLayer = true;
            for (int pos = 0; pos < this.LayerNames.Count; ++pos)
            {
                if (this.LayerNames[pos] == pLayerName)
                {
                    this.SelectedLayerName = pLayerName;
                    return;
                }
            }

            this.SelectedLayerName = pLayerName;
        }

        /// <summary>
        /// Walks the order tree in preorder, adding the group name of each node that has a group
        /// and visiting children even when a node has none. For example, root A with children B
        /// (holding C) and D yields A, B, C, D. Duplicate names are kept.
        /// </summary>
        private void BuildLayerList(OCOrder pOrder, List<string> pNames)
        {
            if (pOrder == null)
            {
                return;
            }

            if (pOrder.OCGroup != null)
            {
                pNames.Add(pOrder.OCGroup.Name);
            }

            if (pOrder.Children != null)
            {
                foreach (var aOrder in pOrder.Children)
                {
                    this.BuildLayerList(aOrder, pNames);
                }
            }
        }

        /// <summary>
        /// Writes the dialog state into the shared FlattenMarkupOptions, then saves the options and
        /// the popup settings to preferences. Each type flag becomes true exactly when
        /// SelectedFlattenMarkupTypes holds an item with that value.
        /// </summary>
        private void RefreshOptions()
        {
            this._flattenMarkupOptions.MakeRecoverable = this.AllowMarkupRecovery;

            this._flattenMarkupOptions.MarkupSet = this.MarkupSet;
            if (this.MarkupSet == FlattenMarkupOptions.MarkupSetEnum.Selected)
            {
                // The selected annotations are captured from the active document context at this
                // moment, not when the dialog opened.
                _flattenMarkupOptions.SelectedAnnots = Redline.Core.ActiveDocumentContext.ActiveAnnotations;
            }            

            // Get the flatten markup filters
            this._flattenMarkupOptions.FlattenCircle = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Ellipse) != null);
            this._flattenMarkupOptions.FlattenFileAttachment = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.FileAttachment) != null);
            this._flattenMarkupOptions.FlattenFlag = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Flag) != null);
            this._flattenMarkupOptions.FlattenFreeText = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Textbox) != null);
            this._flattenMarkupOptions.FlattenBBImage = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Image) != null);
            this._flattenMarkupOptions.FlattenInk = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Ink)  != null);
            this._flattenMarkupOptions.FlattenLine = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Line) != null);
            this._flattenMarkupOptions.FlattenMeasureArea = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Area) != null);            
            this._flattenMarkupOptions.FlattenPolygon = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Polygon) != null);
            this._flattenMarkupOptions.FlattenPolyLine = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Polyline) != null);
            this._flattenMarkupOptions.FlattenSquare = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Rectangle) != null);
            this._flattenMarkupOptions.FlattenTextNote = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Note) != null);
            this._flattenMarkupOptions.FlattenGroups = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Group) != null);
            this._flattenMarkupOptions.FlattenTextStamp = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Stamp) != null);
            this._flattenMarkupOptions.FlattenSnapshot = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Snapshot) != null);
            this._flattenMarkupOptions.FlattenTextMarkup = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.TextMarkup) != null);
            this._flattenMarkupOptions.FlattenFormFields = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.FormField) != null);
            this._flattenMarkupOptions.FlattenCloud9 = (this.SelectedFlattenMarkupTypes.FirstOrDefault(e => e.Value == FlattenMarkupFilters.Cloud9) != null);
            this._flattenMarkupOptions.AttachCaptureMediaReport = this.FlattenCaptureMediaAsAttachment;

            APreferences.Keg.SetFlattenOptions(this._flattenMarkupOptions);
            APreferences.Keg.FlattenPropertyIncludeLayerOption = this._includePopupLayerOption;
            APreferences.Keg.SetFlattenPopupProperties(this._popupProperties);
            APreferences.Keg.FlattenShowPropertiesInPopup = this.ShowPropertiesInPopup;
        }

        /// <summary>
        /// Scans only the active document item's chosen pages. It returns true at the first markup
        /// whose Annotation3D is set, and false when there is no active item or no such markup.
        /// </summary>
        private bool CheckFor2DMarkupsIn3DContent()
        {
            if (FileSelectorViewModel.ActiveDocumentItem != null)
            {
                // Check for 2d annotations on 3D Content. We don't flatten on 3D content in order to preserve the 3d content functionality.
                foreach (var aPage in FileSelectorViewModel.ActiveDocumentItem.Pages)
                {
                    foreach (var aAnnotRemote in FileSelectorViewModel.ActiveDocumentItem.Document.DocCatalog.Pages[aPage].Annotations.AnnotationsWithRemote)
                    {
                        if (aAnnotRemote is AnnotationMarkup
                            && (aAnnotRemote as AnnotationMarkup).Annotation3D != null)
                        {
                            return true;
                        }
                    }                    
                }
            }

            return false;
        }

        private List<string> GetLayerName()
        {
            // When called off the invoker's thread, it re-invokes itself there and returns that
            // result, so SelectedLayerName and the layer list are read on that thread.
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                return Redline.Core.GetInvoker().Invoke<List<string>>(GetLayerName);
            }

            // The "selected layers" entry stands for the whole preselected list. Any other value,
            // even null or empty, becomes a one-item list.
            if (this.SelectedLayerName == CoreLoc.Regional.StrSelectedLayersKey)
            {
                return this._selectedLayerNames;
            }

            return new List<string>() {this.SelectedLayerName};
        }
        
        /// <summary>
        /// Runs as the progress task: it applies the flatten or unflatten to each file in turn and
        /// records failures by file name. It sets _succeeded only if the loop is not cut short by a
        /// cancel.
        /// </summary>
        private void ProcessFlattenMarkups(DialogProgressViewModel pDialogProgress)
        {
            this._lastPage = null;
            // Read once before the loop and shared by every document.
            List<string> aLayerNames = this.GetLayerName();
            if (this._selectedLayerNames != null)
            {
                this._flattenMarkupOptions.SelectedLayerOnly = true;
            }
            
            this._flattenMarkupOptions.AttachCaptureMediaReport = FlattenCaptureMediaAsAttachment;
            float i = 0;
            foreach (IPageRangeDocItem aDocItem in this.FileSelectorViewModel.DocItems)
            {
                // The bar advances by document before empty files are skipped. For example, four
                // files set 0.25, 0.5, 0.75 and 1.0. Documents_OnProgressPage also writes Progress
                // from page events, so the two updates interleave.
                pDialogProgress.Progress = (++i) / (this.FileSelectorViewModel.DocItems.Count);

                if (aDocItem.Pages.Count == 0)
                {
                    continue;
                }

                // A new layer options object per document, built from the same values each time.
                var flattenLayerOptions = new FlattenLayerOptions(this.AssignLayer, aLayerNames, this._unflattenLayerNone, this._unflattenIOCGroups);
                this._flattenMarkupOptions.Flattening = this._flattening;

                FlattenMarkupPopup aPopupSettings = null;
                // Popup settings are built only when flattening. An unflatten run passes null.
                if (this._flattening)
                {                    
                    MarkupPropertyLookupHandler lookupHandler = null;
                    if (this.ShowPropertiesInPopup)
                    {
                        // The handler fetches a markup's column name and value for a property key
                        // from the "Markups" dock tab. It is installed only when popups should
                        // show properties.
                        lookupHandler = (AnnotationMarkup pMarkup, string pKey, out string pColumnName, out string pMarkupData) =>
                        {                            
                            (Redline.Core.DockTabs["Markups"] as Mirilix.Framework.Tabs.DockTabMarkup).GetData(pMarkup, pKey, true, out pColumnName, out pMarkupData);
                        };
                    }


                    aPopupSettings = new FlattenMarkupPopup(this.ShowPropertiesInPopup, this._popupProperties, this._includePopupLayerOption, lookupHandler);
                }

                string aErrorString;

                // The cancellation token lets a cancel from the progress dialog reach the work
                // running for the current document.
                if (!ApplyFlatten.ApplyFlattenMarkups(
                        aDocItem.Document, aDocItem.Pages, FLATTEN_ID,
                        this._flattenMarkupOptions,
                        flattenLayerOptions,
                        aPopupSettings,
                        out aErrorString, this._cancellationTokenSource.Token, true))                        
                {
                    // Add error for summary table
                    if (!string.IsNullOrEmpty(aErrorString))
                    {
                        _errors.Add(aDocItem.Document.FileName, aErrorString);
                    }

                    // After a cancel, the remaining files are skipped and _succeeded is not
                    // updated.
                    if (this._cancellationTokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                }
            }

            this._succeeded = this._errors.Count == 0; 
        }

        void m_oDialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            // Signals the token that ProcessFlattenMarkups passes to ApplyFlattenMarkups, and is
            // checked there after a failed file.
            this._cancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Detaches the same three handlers that OnOkExecute attached, so a later run or a cancel
        /// does not leave handlers on the shared document collection.
        /// </summary>
        void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= this.ProcessFlattenMarkups;
			pDialogProgress.OnProgressCancel -= this.m_oDialogProgress_OnProgressCancel;			
			Redline.Core.Documents.OnProgressLoad -= this.Documents_OnProgressPage;
        }


        /// <summary>
        /// Turns per-page progress into overall progress: the counter counts page changes, and the
        /// fraction of the current page is added to it. With a factor of 0.125, page P1 at 0.5
        /// gives 0.0625. The next page P2 at 0.2 raises the counter to 1 and gives 0.15. Events for
        /// other ids are ignored.
        /// </summary>
        private void Documents_OnProgressPage(Page pPage, float pProgress, int pProgressID)
		{
			if (pProgressID == FLATTEN_ID)
			{
				if (pPage != this._lastPage)
				{
					// The first event of a run restarts the count at zero, because _lastPage was
					// reset to null.
					if (this._lastPage == null)
					{
						this._progCounter = 0;
					}
					else
					{
						this._progCounter += 1;
					}
					
					this._lastPage = pPage;
				}
                
				this._dialogProgress.Progress = (pProgress + this._progCounter) * this._progFactor;
			}
		}
		#endregion Private Flatten Functions
	}
}
