/*
 * Backs the print dialog. It holds one PDFPrintSetup that every bound property writes into.
 * RefreshDisplay copies that setup back out to the properties with _updating set, so the setters
 * don't write back or refresh again. Documents and page ranges come from a FileSelectorViewModel,
 * whose collection and range events re-pick the current item and reload the range dropdown. Each
 * refresh restarts a 250 ms timer that renders one sheet from a clone of the setup and skips the
 * draw when nothing changed since the last preview. ShowDialogWithRetryLoop shows the dialog,
 * reopens it after Retry, and on OK builds one print job per document and runs them under a
 * progress dialog.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Security;
using System.Text;
using System.Threading.Tasks;
using Mirilix.Admin.Library;
using Mirilix.Core.Application.Rendering.PDFPrinting;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Extensions;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.JavaScript;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFGraphicsWin;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFPrinting;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.DMS;
using Mirilix.Windows.View;
using Mirilix.Framework.Printing;

namespace Mirilix.Windows.Printing
{
    using Redline = Mirilix.Framework.Redline;
    using WinPreferences = Mirilix.Framework.Dependencies.WinPreferences;
    using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;
    using PageSize = Mirilix.Core.Application.Rendering.PDFPrinting.PageSize;
    using UniqueID = DradeZa.UniqueID;

    /// <summary>
    /// Most setters share one shape: return if the value is unchanged, raise PropertyChanged, and
    /// only when _updating is false and a setup exists, push the value into _currentPrintSetup and
    /// call RefreshDisplay. Properties that only mirror state, such as labels and window heights,
    /// skip the push.
    /// </summary>
    public class PrintViewModel : WindowViewModel
    {
        /// <summary>
        /// Window height limits applied by the constructor. Regular mode uses this one value for
        /// both minimum and maximum, so the window height is fixed.
        /// </summary>
        private const int HEIGHT_REGULAR_PRINT = 735;
        /// <summary>
        /// Batch mode lets the window height range between this minimum and MAX_HEIGHT_BATCH_PRINT.
        /// </summary>
        private const int MIN_HEIGHT_BATCH_PRINT = 915;
        private const int MAX_HEIGHT_BATCH_PRINT = 3000;

        /// <summary>
        /// True for the whole run of ShowDialogWithRetryLoop. A nested call while it is set returns
        /// None without showing a dialog, and the flag is static, so it covers every instance.
        /// </summary>
        private static bool IN_PRINTING;
        /// <summary>
        /// Clone of the setup taken by ApplySettings. When it is set, LoadPrintSetup clones it
        /// instead of reading the default printer and saved preferences, so later dialogs in the
        /// same process start from it.
        /// </summary>
        private static PDFPrintSetup SESSION_PRINT_SETUP;

        /// <summary>
        /// Folder suggested by the print-to-file save dialog. Print updates it after a save only
        /// when it was already non-null.
        /// </summary>
        private string _saveAsFileDirectory;
        private PDFPrintSetup _currentPrintSetup;
        /// <summary>
        /// Set to true after a Retry yields a view rectangle and reset at the start of each
        /// ShowDialogWithRetryLoop. While true, LoadPrintSetup returns at once.
        /// </summary>
        private bool _noReload;
        /// <summary>
        /// Re-entrancy guard. It is true while RefreshDisplay copies the setup into the properties,
        /// and every setter checks it before writing to the setup or refreshing.
        /// </summary>
        private bool _updating;
        /// <summary>
        /// False on every collated batch pass but the last, so Print reloads preferences into the
        /// live setup only after the final pass.
        /// </summary>
        private bool _canClearPrintSetup;
        /// <summary>
        /// Toggled by each completed draw. One draw sets it and updates CustomScale; the next
        /// clears it and calls RefreshDisplay instead.
        /// </summary>
        private bool _requestOneMoreRefresh;
        /// <summary>
        /// When true, the pages group header shows a plain label instead of the parsed page list.
        /// SelectedPrintingPageRange sets it when several selected items disagree.
        /// </summary>
        private bool _showSimplePagesGroupBoxLabel;
        /// <summary>
        /// Cleared while range text comes from the file selector or a selection change, so
        /// SelectedPrintingPageRange doesn't push that text back onto every selected item.
        /// </summary>
        private bool _allowUpdatingAllFileSelectorPageRanges;
        /// <summary>
        /// Pixel size of the latest preview image. It is seeded to 600 x 775 when the timer is
        /// first created and is used as the draw size when the view gives no size.
        /// </summary>
        private Size _previewSize;
        /// <summary>
        /// Debounce timer. Each StartRefreshPreview restarts it, and its handler stops it before
        /// drawing, so it fires once per burst of changes.
        /// </summary>
        private System.Timers.Timer _refreshPreviewTimer;
        /// <summary>
        /// Inputs of the last completed preview, which DrawThePreview compares to skip a redraw.
        /// This entry holds the setup clone that was drawn.
        /// </summary>
        private PDFPrintSetup _lastPreviewedPrintSetup;
        /// <summary>
        /// Page index of the last completed preview, -1 before the first draw.
        /// </summary>
        private int _lastPreviewedIndex;
        /// <summary>
        /// File name of the last previewed document, compared by DrawThePreview.
        /// </summary>
        private string _lastPreviewedDoc;
        /// <summary>
        /// Pixel size used by the last completed preview, compared by DrawThePreview.
        /// </summary>
        private Size _lastPreviewedSize;
        /// <summary>
        /// Task of the latest DrawThePreview call. The timer handler cancels it and waits for it
        /// under the lock before starting another draw.
        /// </summary>
        private Task _refreshPreviewTask;
        /// <summary>
        /// Job behind the on-screen preview. Cancelling it interrupts a draw in progress, and
        /// OnCancelExecute and StopRefreshPreview do so.
        /// </summary>
        private PDFPrintJob _previewJob;
        /// <summary>
        /// Progress view model that runs the print jobs. InitDialogProgress re-creates it when no
        /// process handler is assigned.
        /// </summary>
        private DialogProgressViewModel _dialogProgress;
        /// <summary>
        /// One job per document, built by Print and read by the progress handlers and the cancel
        /// handler.
        /// </summary>
        private List<PDFPrintJob> _printJobs;
        /// <summary>
        /// Job currently printing. The progress handlers ignore events while it is null.
        /// </summary>
        private PDFPrintJob _currentJob;
        /// <summary>
        /// Zero-based index of the running job, shown one-based in the progress text.
        /// </summary>
        private int _curJobIndex;
        /// <summary>
        /// Share of the progress bar per page, equal to 1 / total pages across all jobs, or 1 when
        /// there are no pages.
        /// </summary>
        private float _percentPerPage;
        /// <summary>
        /// Pages of jobs already finished, added to a page's position so progress runs across jobs.
        /// </summary>
        private int _totalPagesCompleted;
        /// <summary>
        /// Forces the next draw even when every input matches the last preview. It is cleared after
        /// a completed draw.
        /// </summary>
        private bool _forcePreviewRefresh;
        /// <summary>
        /// Draw task in flight for the preview page. ShowDialogWithRetryLoop waits on it before
        /// printing.
        /// </summary>
        private Task<bool> _previewDraw;
        /// <summary>
        /// Document management manager passed through to the file selector.
        /// </summary>
        private readonly IWinDMSManager _dmsManager;
        private int _windowMinHeight;
        private int _windowMaxHeight;
        private Image _previewImage;
        /// <summary>
        /// Size of the preview area set by the view. When both sides exceed 1, they replace
        /// _previewSize as the requested draw size.
        /// </summary>
        private double _previewImageWidth;
        private double _previewImageHeight;
        private IPageRangeDocItem _currentDocItem;
        private string _activePaperSize;
        private string _activePageLabel;
        private bool _printToFile;
        private string _printerStatus;
        private string _selectedPrinter;
        private string _pagesHeader;
        /// <summary>
        /// Re-entrancy guard for SelectedPrintingPageRange, whose setter calls RefreshDisplay and
        /// can be reached again from it.
        /// </summary>
        private bool _updatingSelectedPrintingPageRange;
        private string _selectedPrintingPageRange;
        private PageSize _selectedPaperSize;
        private bool _autoPaperSize;
        private PageOrientationModes _pageOrientation;
        private DropDownItem<PrintContentEnum> _selectedPrintMarkupOption;
        private int _copiesCount;
        private int _maximumCopies;
        private bool _collatePages;
        private bool _reversePageOrder;
        private DropDownItem<PrintRotationTypes> _selectedRotation;
        private DropDownItem<PageScalingEnum> _selectedScalingOption;
        private decimal _customScale;
        private bool _centered;
        private decimal _offsetX;
        private decimal _offsetY;
        private DropDownItem<PagesPerSheetEnum> _selectedPagesPerSheetOption;
        private decimal _pagesPerWidth;
        private decimal _pagesPerHeight;
        private DropDownItem<PagesPerSheetLayoutEnum> _selectedPagesPerLayout;
        private bool _printBorder;
        private bool _dimPageContent;
        private bool _dimFilteredMarkups;
        private bool _printSpaces;
        private bool _printVisibleHyperlinks;
        private bool _printInGrayScale;
        private bool _batchPrintMode;
        private int _pagePreviewRow;

        /// <summary>
        /// Serializes timer callbacks, so two elapsed events can't each start a draw at once.
        /// </summary>
        private readonly object _refreshPreviewSyncRoot = new object();
        /// <summary>
        /// Starts empty rather than null, so the first assignment of any name raises a change.
        /// </summary>
        private string _activeDocFilename = string.Empty;

        /// <summary>
        /// Options bound to the scaling dropdown. RefreshDisplay picks entries with First, so a
        /// setup value missing from this list makes First throw, and RefreshDisplay's catch reports
        /// it.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<PageScalingEnum>> _pageScalingOptions = new List<DropDownItem<PageScalingEnum>>
        {
            new DropDownItem<PageScalingEnum>(PageScalingEnum.None, CoreLoc.Translated.StrNone8),
            new DropDownItem<PageScalingEnum>(PageScalingEnum.FitToPaper, CoreLoc.Translated.PDFPrintSetupTypeFitToPaper),
            new DropDownItem<PageScalingEnum>(PageScalingEnum.ShrinkLargeImages, CoreLoc.Translated.PDFPrintSetupTypeShrinkLargeImages),
            new DropDownItem<PageScalingEnum>(PageScalingEnum.CustomScalePages, CoreLoc.Translated.PDFPrintSetupTypeCustomScale),
            new DropDownItem<PageScalingEnum>(PageScalingEnum.FitToMargins, CoreLoc.Translated.PDFPrintSetupTypeFitToMargins),
            new DropDownItem<PageScalingEnum>(PageScalingEnum.ShrinkLargeImagesToMargins, CoreLoc.Translated.PDFPrintSetupTypeShrinkLargeImagesMargins),
            new DropDownItem<PageScalingEnum>(PageScalingEnum.MultiplePagesPerSheet, CoreLoc.Translated.PDFPrintSetupTypeMultiplePagesPerSheet)
        };

        /// <summary>
        /// Options for the content dropdown. PrintContent is reset to DocumentAndMarkups for each
        /// dialog by InitCommon.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<PrintContentEnum>> _printContentOptions = new List<DropDownItem<PrintContentEnum>>
        {
            new DropDownItem<PrintContentEnum>(PrintContentEnum.DocumentAndMarkups, CoreLoc.Translated.StrDocumentMarkup),
            new DropDownItem<PrintContentEnum>(PrintContentEnum.DocumentOnly, CoreLoc.Translated.StrDocumentOnly),
            new DropDownItem<PrintContentEnum>(PrintContentEnum.MarkupsOnly, CoreLoc.Translated.StrMarkupsOnly)
        };

        /// <summary>
        /// The list order is the display order. RefreshDisplay maps RotateBy and AutoRotate back to
        /// exactly one of these entries.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<PrintRotationTypes>> _rotateModes = new List<DropDownItem<PrintRotationTypes>>
        {
            new DropDownItem<PrintRotationTypes>(PrintRotationTypes._270, CoreLoc.Regional.Str901),
            new DropDownItem<PrintRotationTypes>(PrintRotationTypes._0, CoreLoc.Regional.StrZero),
            new DropDownItem<PrintRotationTypes>(PrintRotationTypes._90, CoreLoc.Regional.Str90),
            new DropDownItem<PrintRotationTypes>(PrintRotationTypes._180, CoreLoc.Regional.Str180),
            new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Auto90, CoreLoc.Translated.StrAutoRotate901),
            new DropDownItem<PrintRotationTypes>(PrintRotationTypes.Auto270, CoreLoc.Translated.StrAutoRotate90)
        };

        /// <summary>
        /// Counts shown as plain digits. Custom enables the width and height boxes through
        /// PageGridEditable.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<PagesPerSheetEnum>> _pagesPerSheetOptions = new List<DropDownItem<PagesPerSheetEnum>>
        {
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num2, "2"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num3, "3"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num4, "4"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num5, "5"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num6, "6"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num8, "8"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num9, "9"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num10, "10"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num12, "12"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num15, "15"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num16, "16"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num20, "20"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num24, "24"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.num32, "32"),
            new DropDownItem<PagesPerSheetEnum>(PagesPerSheetEnum.Custom, CoreLoc.Translated.StrActionFormatCustom)
        };

        /// <summary>
        /// Orders in which pages fill the grid when several pages go on one sheet.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<PagesPerSheetLayoutEnum>> _multipleLayoutOrienationOptions = new List<DropDownItem<PagesPerSheetLayoutEnum>>
        {
            new DropDownItem<PagesPerSheetLayoutEnum>(PagesPerSheetLayoutEnum.Horizontal, CoreLoc.Translated.StrDirectionHorizontal),
            new DropDownItem<PagesPerSheetLayoutEnum>(PagesPerSheetLayoutEnum.HorizontalReverse, CoreLoc.Translated.StrHorizontalReverse),
            new DropDownItem<PagesPerSheetLayoutEnum>(PagesPerSheetLayoutEnum.Vertical, CoreLoc.Translated.StrDirectionVertical),
            new DropDownItem<PagesPerSheetLayoutEnum>(PagesPerSheetLayoutEnum.VerticalReverse, CoreLoc.Translated.StrVerticalReverse)
        };

        /// <summary>
        /// Progress ID given to every preview and print job created here. The progress handlers
        /// drop events that carry another ID.
        /// </summary>
        private static readonly int PRINT_ID = UniqueID.Get();

        /// <summary>
        /// Filter for the print-to-file save dialog in Print.
        /// </summary>
        private static readonly FileDialogFilter[] PRINT_TO_FILE_FILTER = FileDialogFilter.Create(CoreLoc.Translated.StrFilterPrintToFile);

        /// <summary>
        /// Lets UpdateNavigationEnabledStates post itself to the UI thread.
        /// </summary>
        private delegate void UpdateNavigationDelegate();

        /// <summary>
        /// Set to false by Init when the brand printer is needed but is still not installed after a
        /// repair attempt. CheckAndNotifyIfPrinterAvailable reads it.
        /// </summary>
        public bool IsPrinterAvailable { get; private set; }

        /// <summary>
        /// With pPrintingSet, the dialog opens with no document and asks the file selector to add a
        /// set; otherwise Init runs with the document, active page and selection. pBatch picks the
        /// window height limits, but Init sets BatchPrintMode again from whether a document was
        /// given.
        /// </summary>
        public PrintViewModel(Document pDocument, int pActivePage, List<int> pSelectedPages, bool pPrintingSet, IWinDMSManager dmsManager, bool pBatch = false)
        {
            _dmsManager = dmsManager;
            _percentPerPage = 1f;
            _totalPagesCompleted = 0;
            _currentPrintSetup = null;
            _requestOneMoreRefresh = false;
            _showSimplePagesGroupBoxLabel = false;
            _allowUpdatingAllFileSelectorPageRanges = true;
            _lastPreviewedPrintSetup = null;
            _lastPreviewedIndex = -1;
            _lastPreviewedDoc = null;
            _lastPreviewedSize = Size.Empty;
            _noReload = false;
            _updating = false;
            _canClearPrintSetup = true;
            _saveAsFileDirectory = null;
            _previewSize = Size.Empty;
            _dialogProgress = null;
            _printJobs = null;
            _currentJob = null;
            // Batch mode gets a resizable height range; regular mode pins both limits to one
            // value.
            WindowMinHeight = pBatch ? MIN_HEIGHT_BATCH_PRINT : HEIGHT_REGULAR_PRINT;
            WindowMaxHeight = pBatch ? MAX_HEIGHT_BATCH_PRINT : HEIGHT_REGULAR_PRINT;
            BatchPrintMode = pBatch;
            ActiveDocFileName = string.Empty;
            ActivePageLabel = string.Empty;
            ActivePaperSize = string.Empty;
            // The collections are created before InitCommon, because LoadPrintSetup fills Printers
            // through SetupFormFromPDFPrintSetup.
            Printers = new RangeObservableCollection<string>();
            PaperSizes = new RangeObservableCollection<PageSize>();
            // Starts as available; only Init can turn it off.
            IsPrinterAvailable = true;
            if (pPrintingSet)
            {
                // The set path skips the printer checks and the first RefreshDisplay, and passes
                // page 0 with no selection.
                InitCommon(0, null, null);
                FileSelectorViewModel.AddOpenSet();
                return;
            }
            Init(pDocument, pActivePage, pSelectedPages);
        }

        /// <summary>
        /// Makes sure the brand printer exists when it is or may be the default, trying to install
        /// it if not. It then builds the shared state, runs the auto settings and shows the first
        /// display.
        /// </summary>
        private void Init(Document pDocument, int pActivePage, List<int> pSelectedPages)
        {
            // Printer name from the brand settings, compared by exact string match below.
            string brandPrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;
            PDFPrintSetup defaultSetup = PDFPrintSetup.FromDefaultPrinter();
            // The brand printer counts as in use when there is no default setup, the default has
            // no name, or its name equals the brand name.
            bool usesBrandPrinter = defaultSetup == null || string.IsNullOrEmpty(defaultSetup.PrinterName) || string.Equals(defaultSetup.PrinterName, brandPrinterName);
            // Exact-name lookup among installed printers; a missing printer gives null.
            string installedPrinter = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().FirstOrDefault(p => p == brandPrinterName);
            if (usesBrandPrinter && string.IsNullOrEmpty(installedPrinter))
            {
                try
                {
                    // First attempt: launch the admin tool with the argument shown. A
                    // Win32Exception from the launch is reported, and the installed list is read
                    // again in either case.
                    AdminManager.LaunchAdmin("/sbsrepair", true, true, false);
                }
                catch (Win32Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
                installedPrinter = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().FirstOrDefault(p => p == brandPrinterName);
                if (string.IsNullOrEmpty(installedPrinter))
                {
                    // Still missing: alert, launch the admin tool with no arguments, and mark
                    // printing unavailable.
                    base.DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrCouldNotInstallPrinter, AlertButtons.Ok, AlertIcons.Error);
                    try
                    {
                        AdminManager.LaunchAdmin(null, false, false, false);
                    }
                    catch (Win32Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                    }
                    IsPrinterAvailable = false;
                }
            }
            if (usesBrandPrinter && IsPrinterAvailable)
            {
                // Runs only when the brand printer is expected and still available.
                AdminManager.CheckPrintMonitor(null);
            }
            // No document means batch mode. This replaces the value set from pBatch.
            BatchPrintMode = pDocument == null;
            InitCommon(pActivePage, pSelectedPages, pDocument);
            // UpdateAutoSettings runs on the loaded setup before RefreshDisplay reads it into the
            // form.
            _currentPrintSetup.UpdateAutoSettings();
            RefreshDisplay();
        }

        /// <summary>
        /// Loads the setup, resets content and copies, creates the file selector and wires its
        /// events, then builds the commands and menus. The order matters: setting CurrentDocItem
        /// needs FileSelectorViewModel and PrintingPageRanges, and the last step sets the saved
        /// range on the current item.
        /// </summary>
        private void InitCommon(int pActivePage, List<int> pSelectedPages, Document pDocument = null)
        {
            LoadPrintSetup();
            // Content and copy count are reset for every dialog and are not taken from the session
            // setup or preferences.
            _currentPrintSetup.PrintContent = PrintContentEnum.DocumentAndMarkups;
            _currentPrintSetup.NumberOfCopies = 1;
            // Range choices the file selector offers: the default groups, even/odd and
            // orientation, first/last, and current view.
            PageRangeFlags rangeFlags = RangeGroups.Default | RangeGroups.EvenOddOrientation | RangeGroups.FirstLast | PageRangeFlags.CurrentView;
            PrintFileValidator validator = new PrintFileValidator();
            FileSelectorViewModel = new FileSelectorViewModel(pDocument, pActivePage, pSelectedPages, rangeFlags, BatchOperationEnu.Print, _dmsManager, Title, null, validator, false, true, true, true, true, null);
            // Changes to the file list and selection keep CurrentDocItem, batch mode and the
            // preview in step.
            FileSelectorViewModel.DocItems.CollectionChanged += DocItemsCollectionChanged;
            FileSelectorViewModel.SelectedDocItems.CollectionChanged += SelectedDocItemsCollectionChanged;
            // Range edits made in the file selector reach the dropdown through
            // FileSelectorViewModelPageRangeUpdated.
            FileSelectorViewModel.PageRangeUpdated += FileSelectorViewModelPageRangeUpdated;
            PrintingPageRanges = new RangeObservableCollection<DropDownItem<PageRangeFlags>>();
            // Must follow PrintingPageRanges, because setting CurrentDocItem reloads that
            // collection.
            FixCurrentDocItem();
            GoPreviousDocumentCommand = new RelayCommand<object>(GoPreviousDocument, s => CanGoPreviousDocument());
            GoPreviousPageCommand = new RelayCommand<object>(GoPreviousPage, s => CanGoPrevious());
            GoNextDocumentCommand = new RelayCommand<object>(GoNextDocument, s => CanGoNextDocument());
            GoNextPageCommand = new RelayCommand<object>(GoNextPage, s => CanGoNext());
            PrinterPropertiesCommand = new RelayCommand<object>(ShowPrinterProperties, null);
            GetWindowCommand = new RelayCommand<object>(GetCurrentView, CanGetCurrentView);
            ApplyCommand = new RelayCommand<object>(ApplySettings, null);
            RestoreDefaultsCommand = new RelayCommand<object>(RestoreDefaults, CanRestoreDefaults);
            ShowAdvancedCommand = new RelayCommand<object>(ShowAdvanced, null);
            AddMenuItems = new ObservableCollection<MenuItemModel>();
            // Reuses the children of the file selector's first add menu, so its add actions appear
            // under this dialog's menu.
            AddMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrAddFiles, FileSelectorViewModel.AddMenuItems[0].Children, (System.Windows.Input.ICommand)null, null));
            // Closing the window by other means is treated as Cancel.
            CleanupClosingCommand = new RelayCommand<object>(e => base.RequestClose(BBDialogResult.Cancel), null);
            DefaultsMenuItems = new ObservableCollection<MenuItemModel>();
            ObservableCollection<MenuItemModel> defaultsChildren = new ObservableCollection<MenuItemModel>();
            defaultsChildren.Add(new MenuItemModel(CoreLoc.Translated.StrSaveSettings, null, ApplyCommand, null));
            defaultsChildren.Add(new MenuItemModel(CoreLoc.Translated.StrRestoreDefaults, null, RestoreDefaultsCommand, null));
            DefaultsMenuItems.Add(new MenuItemModel(CoreLoc.Translated.StrDefaults, defaultsChildren, (System.Windows.Input.ICommand)null, null));
            // Creates the progress view model that Print later runs.
            InitDialogProgress();
            // An item whose range came from a page selection keeps it; otherwise it takes the
            // range saved in preferences. ApplySettings saves All in place of selection and custom
            // ranges.
            if (CurrentDocItem != null && !CurrentDocItem.SelectedFlags.HasFlag(PageRangeFlags.Selection))
            {
                CurrentDocItem.SelectedFlags = WinPreferences.Keg.PrintPageRange;
            }
        }

        /// <summary>
        /// Echoes a range change from the file selector into the dropdown. Write-back is off during
        /// the set, so the text isn't copied onto every selected item.
        /// </summary>
        private void FileSelectorViewModelPageRangeUpdated(string pPageRange)
        {
            _allowUpdatingAllFileSelectorPageRanges = false;
            SelectedPrintingPageRange = pPageRange;
            _allowUpdatingAllFileSelectorPageRanges = true;
        }

        /// <summary>
        /// Bound to the view's close action, which closes with Cancel.
        /// </summary>
        public IBBCommand CleanupClosingCommand { get; private set; }

        /// <summary>
        /// Creates a progress view model when none exists or it reports no process handler. Print
        /// calls this after CleanUpProgress detaches the handlers.
        /// </summary>
        private void InitDialogProgress()
        {
            if (_dialogProgress == null || !_dialogProgress.IsOnProgressProcessAssigned)
            {
                _dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrPrintProgress, true, 0d, 100d);
                _dialogProgress.OnProgressProcess += DialogProgressOnProgressProcess;
                _dialogProgress.OnProgressCancel += DialogProgressOnProgressCancel;
            }
        }

        /// <summary>
        /// Keeps the current item, commands and preview in step with the selection. Several
        /// selected items clear the preview, and they are marked as in a multiselection only when
        /// the list holds more than one file; one selected item clears that mark and refreshes. The
        /// finally restores range write-back on every path.
        /// </summary>
        private void SelectedDocItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                _allowUpdatingAllFileSelectorPageRanges = false;
                // Picks the first selected item as current, which may already reload ranges and
                // the display.
                FixCurrentDocItem();
                GetWindowCommand.RaiseCanExecuteChanged();
                RaisePropertyChanged("SingleSelection");
                UpdateNavigationEnabledStates();
                // Several items share one range dropdown but no preview.
                if (FileSelectorViewModel.SelectedDocItems.Count > 1)
                {
                    ClearPreviewer();
                    if (FileSelectorViewModel.DocItems.Count > 1)
                    {
                        foreach (IPageRangeDocItem item in FileSelectorViewModel.SelectedDocItems)
                        {
                            ((PageRangeDocItemWPF)item).InMultiselection = true;
                        }
                    }
                    // Loads the choices of the first selected item, which FixCurrentDocItem made
                    // current.
                    RefreshPrintingPageRanges();
                    return;
                }
                // Zero selected items leave the display as it is.
                if (FileSelectorViewModel.SelectedDocItems.Count == 1)
                {
                    PageRangeDocItemWPF selectedItem = FileSelectorViewModel.SelectedDocItems[0] as PageRangeDocItemWPF;
                    if (selectedItem != null)
                    {
                        selectedItem.InMultiselection = false;
                    }
                    RefreshDisplay();
                    RefreshPrintingPageRanges();
                }
            }
            finally
            {
                _allowUpdatingAllFileSelectorPageRanges = true;
            }
        }

        /// <summary>
        /// Re-evaluates OK, the empty flag and the current item. An empty list stops the preview,
        /// and a second file switches to batch mode; nothing here turns batch mode off.
        /// </summary>
        private void DocItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OkCommand.RaiseCanExecuteChanged();
            RaisePropertyChanged("FileListNotEmpty");
            FixCurrentDocItem();
            if (FileSelectorViewModel.DocItems.Count == 0)
            {
                StopRefreshPreview();
                return;
            }
            if (FileSelectorViewModel.DocItems.Count > 1)
            {
                BatchPrintMode = true;
            }
        }

        /// <summary>
        /// The first selected item is chosen first, then the first item in the list, then none. The
        /// CurrentDocItem setter reloads ranges and the display only when the item changes.
        /// </summary>
        private void FixCurrentDocItem()
        {
            if (FileSelectorViewModel.SelectedDocItems.Count > 0)
            {
                CurrentDocItem = FileSelectorViewModel.SelectedDocItems[0];
                return;
            }
            if (FileSelectorViewModel.DocItems.Count > 0)
            {
                CurrentDocItem = FileSelectorViewModel.DocItems[0];
                return;
            }
            CurrentDocItem = null;
        }

        /// <summary>
        /// Title of the dialog, also used for its alerts.
        /// </summary>
        public override string Title
        {
            get { return CoreLoc.Translated.StrFeaturePrint; }
        }

        public FileSelectorViewModel FileSelectorViewModel { get; private set; }

        public int WindowMinHeight
        {
            get { return _windowMinHeight; }
            set
            {
                if (_windowMinHeight != value)
                {
                    _windowMinHeight = value;
                    RaisePropertyChanged("WindowMinHeight");
                }
            }
        }

        public int WindowMaxHeight
        {
            get { return _windowMaxHeight; }
            set
            {
                if (_windowMaxHeight != value)
                {
                    _windowMaxHeight = value;
                    RaisePropertyChanged("WindowMaxHeight");
                }
            }
        }

        public IBBCommand GoPreviousDocumentCommand { get; private set; }

        public IBBCommand GoPreviousPageCommand { get; private set; }

        public IBBCommand GoNextPageCommand { get; private set; }

        public IBBCommand GoNextDocumentCommand { get; private set; }

        /// <summary>
        /// Disposes the previous image before storing the new one, so an image must not be used
        /// after another replaces it. Setting null keeps _previewSize unchanged.
        /// </summary>
        public Image PreviewImage
        {
            get { return _previewImage; }
            private set
            {
                if (_previewImage != value)
                {
                    _previewImage?.Dispose();
                    _previewImage = value;
                    RaisePropertyChanged("PreviewImage");
                    if (_previewImage != null)
                    {
                        // Remembers the pixel size of the latest image for the next draw.
                        _previewSize = new Size(_previewImage.Width, _previewImage.Height);
                    }
                }
            }
        }

        /// <summary>
        /// Set by the view from its preview area and read by DrawThePreview as the requested size.
        /// </summary>
        public double PreviewImageWidth
        {
            get { return _previewImageWidth; }
            set
            {
                if (_previewImageWidth != value)
                {
                    _previewImageWidth = value;
                    RaisePropertyChanged("PreviewImageWidth");
                }
            }
        }

        public double PreviewImageHeight
        {
            get { return _previewImageHeight; }
            set
            {
                if (_previewImageHeight != value)
                {
                    _previewImageHeight = value;
                    RaisePropertyChanged("PreviewImageHeight");
                }
            }
        }

        /// <summary>
        /// Drives the OK command and empty-list visuals; DocItemsCollectionChanged raises its
        /// change.
        /// </summary>
        public bool FileListNotEmpty
        {
            get { return FileSelectorViewModel.DocItems.Count > 0; }
        }

        /// <summary>
        /// True with a current item and at most one selected item. Navigation and current-view
        /// capture need this.
        /// </summary>
        public bool SingleSelection
        {
            get { return CurrentDocItem != null && FileSelectorViewModel.SelectedDocItems.Count < 2; }
        }

        /// <summary>
        /// Current item for preview and range display. Changing it updates the file name, reloads
        /// range choices and refreshes.
        /// </summary>
        public IPageRangeDocItem CurrentDocItem
        {
            get { return _currentDocItem; }
            set
            {
                if (_currentDocItem != value)
                {
                    _currentDocItem = value;
                    // No item shows the generic preview caption.
                    ActiveDocFileName = _currentDocItem?.ShortFileName ?? CoreLoc.Translated.StrPreview;
                    RefreshPrintingPageRanges();
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Reloads the range dropdown from the current item. Blanking the field first makes the
        /// setter see a change even when the new text equals the old one, so the range is reapplied
        /// and the display refreshed.
        /// </summary>
        private void RefreshPrintingPageRanges()
        {
            if (CurrentDocItem != null)
            {
                PrintingPageRanges?.Clear();
                PrintingPageRanges?.AddRange(((PageRangeDocItemWPF)CurrentDocItem).PageRangeChoices);
                _selectedPrintingPageRange = string.Empty;
                SelectedPrintingPageRange = ((PageRangeDocItemWPF)CurrentDocItem).PageRange;
            }
        }

        public string ActiveDocFileName
        {
            get { return _activeDocFilename; }
            set
            {
                if (_activeDocFilename != value)
                {
                    _activeDocFilename = value;
                    RaisePropertyChanged("ActiveDocFileName");
                }
            }
        }

        public string ActivePaperSize
        {
            get { return _activePaperSize; }
            set
            {
                if (_activePaperSize != value)
                {
                    _activePaperSize = value;
                    RaisePropertyChanged("ActivePaperSize");
                }
            }
        }

        /// <summary>
        /// Beyond display, a label set from the view moves the preview. FindPageIndex maps the
        /// label to a page index, and the preview index becomes that page's position in the setup's
        /// list: with pages [2,5,9], a label for page index 5 sets PreviewPageIndex to 1. Writes
        /// made by RefreshDisplay are skipped through _updating.
        /// </summary>
        public string ActivePageLabel
        {
            get { return _activePageLabel; }
            set
            {
                if (_activePageLabel != value)
                {
                    _activePageLabel = value;
                    RaisePropertyChanged("ActivePageLabel");
                    if (!_updating && _currentPrintSetup != null && CurrentDocItem != null)
                    {
                        int pageIndex = CurrentDocItem.Document.Pages.FindPageIndex(_activePageLabel);
                        // A label that isn't found, or names a page outside the print range,
                        // leaves the preview index unchanged but still refreshes.
                        if (pageIndex != -1 && _currentPrintSetup.Pages.Contains(pageIndex))
                        {
                            CurrentDocItem.PreviewPageIndex = _currentPrintSetup.Pages.IndexOf(pageIndex);
                        }
                        RefreshDisplay();
                    }
                }
            }
        }

        public IBBCommand PrinterPropertiesCommand { get; private set; }

        /// <summary>
        /// Mirrors the setup's print-to-file flag; Print asks for an output file for each document
        /// when it is set.
        /// </summary>
        public bool PrintToFile
        {
            get { return _printToFile; }
            set
            {
                if (_printToFile != value)
                {
                    _printToFile = value;
                    RaisePropertyChanged("PrintToFile");
                    if (!_updating && _currentPrintSetup != null)
                    {
                        _currentPrintSetup.PrintToFile = value;
                    }
                }
            }
        }

        /// <summary>
        /// Status text from PDFPrintSetup.GetStatusAndType, set on each refresh.
        /// </summary>
        public string PrinterStatus
        {
            get { return _printerStatus; }
            set
            {
                if (_printerStatus != value)
                {
                    _printerStatus = value;
                    RaisePropertyChanged("PrinterStatus");
                }
            }
        }

        /// <summary>
        /// Sorted names of installed printers, rebuilt by SetupFormFromPDFPrintSetup.
        /// </summary>
        public RangeObservableCollection<string> Printers { get; }

        /// <summary>
        /// A new printer name goes into the setup. An OutOfMemoryException there shows an alert and
        /// puts the previous name back in the view. In every case the paper list is cleared for
        /// RefreshDisplay to refill, and the per-printer engine preferences are loaded for whatever
        /// printer the setup now holds.
        /// </summary>
        public string SelectedPrinter
        {
            get { return _selectedPrinter; }
            set
            {
                if (_selectedPrinter != value)
                {
                    string previousPrinter = _selectedPrinter;
                    _selectedPrinter = value;
                    RaisePropertyChanged("SelectedPrinter");
                    // Skipped when the setup already names this printer, which is the case when
                    // RefreshDisplay selects it.
                    if (!_updating && _currentPrintSetup != null && _currentPrintSetup.PrinterName != value)
                    {
                        if (value != null)
                        {
                            try
                            {
                                _currentPrintSetup.PrinterName = value;
                            }
                            catch (OutOfMemoryException)
                            {
                                base.DialogService.ShowAlert(CoreLoc.Translated.StrPrinterSetup, CoreLoc.Translated.StrInsufficientMemoryToLoadSelectedPrinter, AlertButtons.Ok, AlertIcons.Error);
                                _selectedPrinter = previousPrinter;
                                RaisePropertyChanged("SelectedPrinter");
                            }
                        }
                        // Cleared so the next RefreshDisplay reads sizes from the new printer.
                        PaperSizes.Clear();
                        LoadPreferencesDictionaryPrinter(_currentPrintSetup);
                        RefreshDisplay();
                    }
                }
            }
        }

        public IBBCommand GetWindowCommand { get; private set; }

        public string PagesHeader
        {
            get { return _pagesHeader; }
            set
            {
                if (_pagesHeader != value)
                {
                    _pagesHeader = value;
                    RaisePropertyChanged("PagesHeader");
                }
            }
        }

        /// <summary>
        /// Header for the pages group. With several items that disagree it is a plain label;
        /// otherwise it lists the current item's pages as ranges. It needs a current item, and
        /// RefreshDisplay calls it only when there is one.
        /// </summary>
        private void UpdatePageRangeHeader()
        {
            if (_showSimplePagesGroupBoxLabel)
            {
                PagesHeader = CoreLoc.Translated.StrPages;
                return;
            }
            string header = PageRangeHelper.ParsePageListToRanges(CurrentDocItem.Pages, CoreLoc.Translated.StrPages + " (", ")");
            // Headers over 40 characters are cut after the last comma found in the first 41 and
            // end with an ellipsis. If that span holds no comma, LastIndexOf gives -1 and only the
            // ellipsis is left.
            if (header.Length > 40)
            {
                int lastComma = header.LastIndexOf(',', 40);
                header = header.Substring(0, lastComma + 1) + "...";
            }
            PagesHeader = header;
        }

        /// <summary>
        /// Range choices of the current item, reloaded by RefreshPrintingPageRanges.
        /// </summary>
        public RangeObservableCollection<DropDownItem<PageRangeFlags>> PrintingPageRanges { get; private set; }

        /// <summary>
        /// Applies a chosen range to the selected items, or to the current item when none are
        /// selected. With several selected, it then compares their resulting flags and page lists
        /// and shows a summary text when they differ. That summary is written to the field
        /// directly, not passed through the setter, so it isn't applied to any item.
        /// </summary>
        public string SelectedPrintingPageRange
        {
            get { return _selectedPrintingPageRange; }
            set
            {
                if (!_updatingSelectedPrintingPageRange && _selectedPrintingPageRange != value)
                {
                    _updatingSelectedPrintingPageRange = true;
                    _selectedPrintingPageRange = value;
                    _showSimplePagesGroupBoxLabel = false;
                    // Empty text and echoes from the file selector update only the field, not the
                    // items.
                    bool updateItems = _allowUpdatingAllFileSelectorPageRanges && !string.IsNullOrEmpty(_selectedPrintingPageRange);
                    bool multipleSelected = FileSelectorViewModel.SelectedDocItems.Count > 1;
                    if (updateItems)
                    {
                        if (FileSelectorViewModel?.SelectedDocItems?.Count > 0)
                        {
                            foreach (PageRangeDocItemWPF item in FileSelectorViewModel.SelectedDocItems)
                            {
                                UpdateSelectedPageRangeHelper(item, _selectedPrintingPageRange);
                            }
                        }
                        else if (CurrentDocItem != null)
                        {
                            PageRangeDocItemWPF currentItem = CurrentDocItem as PageRangeDocItemWPF;
                            if (currentItem != null)
                            {
                                UpdateSelectedPageRangeHelper(currentItem, _selectedPrintingPageRange);
                            }
                        }
                    }
                    if (multipleSelected)
                    {
                        // The loop stops at the first flag mismatch. Page lists are compared by
                        // count, then by set difference, so [1,2,3] and [3,2,1] count as the same
                        // pages.
                        bool flagsDiffer = false;
                        bool pagesDiffer = false;
                        PageRangeFlags firstFlags = FileSelectorViewModel.SelectedDocItems[0].SelectedFlags;
                        List<int> firstPages = new List<int>(FileSelectorViewModel.SelectedDocItems[0].Pages);
                        for (int index = 1; index < FileSelectorViewModel.SelectedDocItems.Count; index++)
                        {
                            IPageRangeDocItem item = FileSelectorViewModel.SelectedDocItems[index];
                            if (item.SelectedFlags != firstFlags)
                            {
                                flagsDiffer = true;
                                break;
                            }
                            if (!pagesDiffer)
                            {
                                if (firstPages.Count != item.Pages.Count)
                                {
                                    pagesDiffer = true;
                                }
                                else if (firstPages.Except(item.Pages).Any())
                                {
                                    pagesDiffer = true;
                                }
                            }
                        }
                        // Different flags always show the custom-range text.
                        if (flagsDiffer)
                        {
                            _showSimplePagesGroupBoxLabel = true;
                            _selectedPrintingPageRange = CoreLoc.Translated.StrCustomRange;
                        }
                        else if (pagesDiffer)
                        {
                            _showSimplePagesGroupBoxLabel = true;
                            // Matching flags of any other kind keep the text just chosen.
                            if (firstFlags == PageRangeFlags.All)
                            {
                                _selectedPrintingPageRange = CoreLoc.Translated.StrAllPages;
                            }
                            else if (firstFlags == PageRangeFlags.Custom)
                            {
                                _selectedPrintingPageRange = CoreLoc.Translated.StrCustomRange;
                            }
                        }
                    }
                    RaisePropertyChanged("SelectedPrintingPageRange");
                    // Reversal depends on whether the range is the current view.
                    RaisePropertyChanged("CanReversePages");
                    RefreshDisplay();
                    // Cleared only after RefreshDisplay, so range updates made during the refresh
                    // are ignored.
                    _updatingSelectedPrintingPageRange = false;
                }
            }
        }

        /// <summary>
        /// Sets the item's range. When that moves it into or out of the current-view option, a
        /// redraw is forced, because the drawn area switches between a view rectangle and whole
        /// pages.
        /// </summary>
        private void UpdateSelectedPageRangeHelper(PageRangeDocItemWPF pDocItem, string pUpdatedRange)
        {
            bool wasCurrentView = pDocItem.SelectedPageRangeOption.Value == PageRangeFlags.CurrentView;
            pDocItem.PageRange = pUpdatedRange;
            bool isCurrentView = pDocItem.SelectedPageRangeOption.Value == PageRangeFlags.CurrentView;
            if (wasCurrentView != isCurrentView)
            {
                _forcePreviewRefresh = true;
                StartRefreshPreview();
            }
        }

        /// <summary>
        /// Paper sizes of the selected printer, filled by RefreshDisplay when empty.
        /// </summary>
        public RangeObservableCollection<PageSize> PaperSizes { get; }

        /// <summary>
        /// Equality uses CompareTo. With no stored size the test is null != 0, which is true, so
        /// any value is taken. A null value reaches the field but is not pushed into the setup.
        /// </summary>
        public PageSize SelectedPaperSize
        {
            get { return _selectedPaperSize; }
            set
            {
                if (_selectedPaperSize?.CompareTo(value) != 0)
                {
                    _selectedPaperSize = value;
                    RaisePropertyChanged("SelectedPaperSize");
                    if (!_updating && _currentPrintSetup != null && _selectedPaperSize != null)
                    {
                        _currentPrintSetup.PageSize = _selectedPaperSize;
                        RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Turning auto on stores PageSize.NONE in the setup. Turning it off uses the printer's
        /// default paper or its first listed size.
        /// </summary>
        public bool AutoPaperSize
        {
            get { return _autoPaperSize; }
            set
            {
                if (_autoPaperSize != value)
                {
                    _autoPaperSize = value;
                    RaisePropertyChanged("AutoPaperSize");
                    if (!_updating && _currentPrintSetup != null)
                    {
                        _currentPrintSetup.AutoPaperSize = _autoPaperSize;
                        _currentPrintSetup.PageSize = _autoPaperSize ? PageSize.NONE : GetDefaultPageSize();
                        RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Orientation maps to the setup's Landscape flag; any mode other than Landscape means
        /// portrait.
        /// </summary>
        public PageOrientationModes PageOrientation
        {
            get { return _pageOrientation; }
            set
            {
                if (_pageOrientation != value)
                {
                    _pageOrientation = value;
                    RaisePropertyChanged("PageOrientation");
                    if (!_updating && _currentPrintSetup != null)
                    {
                        _currentPrintSetup.Landscape = _pageOrientation == PageOrientationModes.Landscape;
                        RefreshDisplay();
                    }
                }
            }
        }

        public IEnumerable<DropDownItem<PrintContentEnum>> PrintMarkupOptions
        {
            get { return _printContentOptions; }
        }

        /// <summary>
        /// Chosen content option, written to the setup's PrintContent.
        /// </summary>
        public DropDownItem<PrintContentEnum> SelectedPrintMarkupOption
        {
            get { return _selectedPrintMarkupOption; }
            set
            {
                if (_selectedPrintMarkupOption != value)
                {
                    _selectedPrintMarkupOption = value;
                    RaisePropertyChanged("SelectedPrintMarkupOption");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PrintContent = _selectedPrintMarkupOption.Value;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// The count is stored in the setup as a short. The change also re-evaluates
        /// CanCollatePages, which needs more than one copy.
        /// </summary>
        public int CopiesCount
        {
            get { return _copiesCount; }
            set
            {
                if (_copiesCount != value)
                {
                    _copiesCount = value;
                    RaisePropertyChanged("CopiesCount");
                    RaisePropertyChanged("CanCollatePages");
                    if (!_updating && _currentPrintSetup != null)
                    {
                        _currentPrintSetup.NumberOfCopies = (short)_copiesCount;
                    }
                }
            }
        }

        /// <summary>
        /// Highest copy count the setup reports, read on each refresh.
        /// </summary>
        public int MaximumCopies
        {
            get { return _maximumCopies; }
            set
            {
                if (_maximumCopies != value)
                {
                    _maximumCopies = value;
                    RaisePropertyChanged("MaximumCopies");
                }
            }
        }

        /// <summary>
        /// Also decides in ShowDialogWithRetryLoop whether a batch prints the whole set once per
        /// copy.
        /// </summary>
        public bool CollatePages
        {
            get { return _collatePages; }
            set
            {
                if (_collatePages != value)
                {
                    _collatePages = value;
                    RaisePropertyChanged("CollatePages");
                    if (!_updating && _currentPrintSetup != null)
                    {
                        _currentPrintSetup.Collate = _collatePages;
                    }
                }
            }
        }

        /// <summary>
        /// True only with two or more copies and a setup that reports it can collate.
        /// </summary>
        public bool CanCollatePages
        {
            get
            {
                if (_copiesCount > 1)
                {
                    return _currentPrintSetup?.CanCollate ?? false;
                }
                return false;
            }
        }

        /// <summary>
        /// Stored on the current item rather than in the setup. RefreshDisplay reads it back from
        /// the item, or from the setup when there is no item.
        /// </summary>
        public bool ReversePageOrder
        {
            get { return _reversePageOrder; }
            set
            {
                if (_reversePageOrder != value)
                {
                    _reversePageOrder = value;
                    RaisePropertyChanged("ReversePageOrder");
                    if (!_updating && _currentPrintSetup != null && CurrentDocItem != null)
                    {
                        CurrentDocItem.PageReverse = _reversePageOrder;
                        RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Reversal is off for the current-view range, which RefreshDisplay narrows to the active
        /// page. Without a WPF item it is allowed.
        /// </summary>
        public bool CanReversePages
        {
            get
            {
                PageRangeDocItemWPF docItem = CurrentDocItem as PageRangeDocItemWPF;
                if (docItem != null)
                {
                    DropDownItem<PageRangeFlags> option = docItem.SelectedPageRangeOption;
                    bool isCurrentView = option != null && option.Value == PageRangeFlags.CurrentView;
                    return !isCurrentView;
                }
                return true;
            }
        }

        public IEnumerable<DropDownItem<PrintRotationTypes>> Rotations
        {
            get { return _rotateModes; }
        }

        /// <summary>
        /// Fixed angles clear auto-rotation. The two auto entries set only AutoRotate and leave
        /// RotateBy as it was. The 0 entry and any other value take the default branch, which sets
        /// 0.
        /// </summary>
        public DropDownItem<PrintRotationTypes> SelectedRotation
        {
            get { return _selectedRotation; }
            set
            {
                if (_selectedRotation != value)
                {
                    _selectedRotation = value;
                    RaisePropertyChanged("SelectedRotation");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    switch (_selectedRotation.Value)
                    {
                        case PrintRotationTypes._90:
                            _currentPrintSetup.RotateBy = 90;
                            _currentPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
                            break;
                        case PrintRotationTypes._180:
                            _currentPrintSetup.RotateBy = 180;
                            _currentPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
                            break;
                        case PrintRotationTypes._270:
                            _currentPrintSetup.RotateBy = 270;
                            _currentPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
                            break;
                        case PrintRotationTypes.Auto90:
                            _currentPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotate90;
                            break;
                        case PrintRotationTypes.Auto270:
                            _currentPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.AutoRotateNeg90;
                            break;
                        default:
                            _currentPrintSetup.RotateBy = 0;
                            _currentPrintSetup.AutoRotate = PDFPrintSetup.AutoRotationEnum.None;
                            break;
                    }
                    RefreshDisplay();
                }
            }
        }

        public IEnumerable<DropDownItem<PageScalingEnum>> ScalingOptions
        {
            get { return _pageScalingOptions; }
        }

        /// <summary>
        /// Raises the dependent enable flags and replaces the scaling container with a new one for
        /// the choice. It then re-sends CustomScale as a fraction, so 150 becomes 1.5.
        /// </summary>
        public DropDownItem<PageScalingEnum> SelectedScalingOption
        {
            get { return _selectedScalingOption; }
            set
            {
                if (_selectedScalingOption != value)
                {
                    _selectedScalingOption = value;
                    RaisePropertyChanged("SelectedScalingOption");
                    RaisePropertyChanged("CustomScaleEnabled");
                    RaisePropertyChanged("MultiplePagesPerSheet");
                    RaisePropertyChanged("OffsetXYEditable");
                    RaisePropertyChanged("PageGridEditable");
                    if (!_updating && _currentPrintSetup != null)
                    {
                        _currentPrintSetup.PageScaling = new PageScalingContainer(_selectedScalingOption.Value);
                        _currentPrintSetup.CustomScale = (float)CustomScale / 100f;
                        RefreshDisplay();
                    }
                }
            }
        }

        /// <summary>
        /// Needs a selected scaling option; RefreshDisplay sets one on each refresh.
        /// </summary>
        public bool CustomScaleEnabled
        {
            get { return SelectedScalingOption.Value == PageScalingEnum.CustomScalePages; }
        }

        /// <summary>
        /// Percent in the view, fraction in the setup: 125 becomes 1.25.
        /// </summary>
        public decimal CustomScale
        {
            get { return _customScale; }
            set
            {
                if (_customScale != value)
                {
                    _customScale = value;
                    RaisePropertyChanged("CustomScale");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.CustomScale = (float)_customScale / 100f;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Changing centering re-sends both offsets. Offsets are inches in the view and points in
        /// the setup, at 72 points to the inch, so 0.5 becomes 36.
        /// </summary>
        public bool Centered
        {
            get { return _centered; }
            set
            {
                if (_centered != value)
                {
                    _centered = value;
                    RaisePropertyChanged("Centered");
                    RaisePropertyChanged("OffsetXYEditable");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.Center = _centered;
                    _currentPrintSetup.XOffset = (float)_offsetX * 72f;
                    _currentPrintSetup.YOffset = (float)_offsetY * 72f;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Horizontal offset in inches, sent to the setup in points.
        /// </summary>
        public decimal OffsetX
        {
            get { return _offsetX; }
            set
            {
                if (_offsetX != value)
                {
                    _offsetX = value;
                    RaisePropertyChanged("OffsetX");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.XOffset = (float)_offsetX * 72f;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Vertical offset in inches, sent to the setup in points.
        /// </summary>
        public decimal OffsetY
        {
            get { return _offsetY; }
            set
            {
                if (_offsetY != value)
                {
                    _offsetY = value;
                    RaisePropertyChanged("OffsetY");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.YOffset = (float)_offsetY * 72f;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Offsets apply only when the page isn't centered and only one page goes on each sheet.
        /// </summary>
        public bool OffsetXYEditable
        {
            get { return !Centered && !MultiplePagesPerSheet; }
        }

        /// <summary>
        /// Needs a selected scaling option, like CustomScaleEnabled.
        /// </summary>
        public bool MultiplePagesPerSheet
        {
            get { return SelectedScalingOption.Value == PageScalingEnum.MultiplePagesPerSheet; }
        }

        /// <summary>
        /// The grid size boxes are editable only for a custom count of pages per sheet.
        /// </summary>
        public bool PageGridEditable
        {
            get { return MultiplePagesPerSheet && SelectedPagesPerSheetOption.Value == PagesPerSheetEnum.Custom; }
        }

        public IEnumerable<DropDownItem<PagesPerSheetEnum>> PagesPerSheetOptions
        {
            get { return _pagesPerSheetOptions; }
        }

        /// <summary>
        /// Chosen count of pages per sheet, written to the setup's PagesPerSheet.
        /// </summary>
        public DropDownItem<PagesPerSheetEnum> SelectedPagesPerSheetOption
        {
            get { return _selectedPagesPerSheetOption; }
            set
            {
                if (_selectedPagesPerSheetOption != value)
                {
                    _selectedPagesPerSheetOption = value;
                    RaisePropertyChanged("SelectedPagesPerSheetOption");
                    RaisePropertyChanged("PageGridEditable");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PagesPerSheet = _selectedPagesPerSheetOption.Value;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// The decimal from the spin box is truncated to int, so 2.9 becomes 2.
        /// </summary>
        public decimal PagesPerWidth
        {
            get { return _pagesPerWidth; }
            set
            {
                if (_pagesPerWidth != value)
                {
                    _pagesPerWidth = value;
                    RaisePropertyChanged("PagesPerWidth");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PagesPerSheetWidth = (int)_pagesPerWidth;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Also truncated to int when stored.
        /// </summary>
        public decimal PagesPerHeight
        {
            get { return _pagesPerHeight; }
            set
            {
                if (_pagesPerHeight != value)
                {
                    _pagesPerHeight = value;
                    RaisePropertyChanged("PagesPerHeight");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PagesPerSheetHeight = (int)_pagesPerHeight;
                    RefreshDisplay();
                }
            }
        }

        public IEnumerable<DropDownItem<PagesPerSheetLayoutEnum>> PagesPerLayoutOptions
        {
            get { return _multipleLayoutOrienationOptions; }
        }

        /// <summary>
        /// Chosen fill order for the page grid, written to the setup's PagesPerSheetLayout.
        /// </summary>
        public DropDownItem<PagesPerSheetLayoutEnum> SelectedPagesPerLayout
        {
            get { return _selectedPagesPerLayout; }
            set
            {
                if (_selectedPagesPerLayout != value)
                {
                    _selectedPagesPerLayout = value;
                    RaisePropertyChanged("SelectedPagesPerLayout");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PagesPerSheetLayout = _selectedPagesPerLayout.Value;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Border around each page when several go on one sheet.
        /// </summary>
        public bool PrintBorder
        {
            get { return _printBorder; }
            set
            {
                if (_printBorder != value)
                {
                    _printBorder = value;
                    RaisePropertyChanged("PrintBorder");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PagesPerSheetPrintBorder = _printBorder;
                    RefreshDisplay();
                }
            }
        }

        public bool DimPageContent
        {
            get { return _dimPageContent; }
            set
            {
                if (_dimPageContent != value)
                {
                    _dimPageContent = value;
                    RaisePropertyChanged("DimPageContent");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.DimPageContent = _dimPageContent;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Sent to the setup as AllowFilteredAnnotationDim.
        /// </summary>
        public bool DimFilteredMarkups
        {
            get { return _dimFilteredMarkups; }
            set
            {
                if (_dimFilteredMarkups != value)
                {
                    _dimFilteredMarkups = value;
                    RaisePropertyChanged("DimFilteredMarkups");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.AllowFilteredAnnotationDim = _dimFilteredMarkups;
                    RefreshDisplay();
                }
            }
        }

        public bool PrintSpaces
        {
            get { return _printSpaces; }
            set
            {
                if (_printSpaces != value)
                {
                    _printSpaces = value;
                    RaisePropertyChanged("PrintSpaces");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PrintSpaces = _printSpaces;
                    RefreshDisplay();
                }
            }
        }

        /// <summary>
        /// Sent to the setup as ShowHyperlinks.
        /// </summary>
        public bool PrintVisibleHyperlinks
        {
            get { return _printVisibleHyperlinks; }
            set
            {
                if (_printVisibleHyperlinks != value)
                {
                    _printVisibleHyperlinks = value;
                    RaisePropertyChanged("PrintVisibleHyperlinks");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.ShowHyperlinks = _printVisibleHyperlinks;
                    RefreshDisplay();
                }
            }
        }

        public bool PrintInGrayScale
        {
            get { return _printInGrayScale; }
            set
            {
                if (_printInGrayScale != value)
                {
                    _printInGrayScale = value;
                    RaisePropertyChanged("PrintInGrayScale");
                    if (_updating || _currentPrintSetup == null)
                    {
                        return;
                    }
                    _currentPrintSetup.PrintInGrayScale = _printInGrayScale;
                    RefreshDisplay();
                }
            }
        }

        public IBBCommand ApplyCommand { get; private set; }

        public IBBCommand RestoreDefaultsCommand { get; private set; }

        public IBBCommand ShowAdvancedCommand { get; private set; }

        public ObservableCollection<MenuItemModel> AddMenuItems { get; private set; }

        public ObservableCollection<MenuItemModel> DefaultsMenuItems { get; private set; }

        /// <summary>
        /// Set by the constructor and Init, and turned on when a second file is added. It also
        /// changes how collated copies print.
        /// </summary>
        public bool BatchPrintMode
        {
            get { return _batchPrintMode; }
            set
            {
                if (_batchPrintMode != value)
                {
                    _batchPrintMode = value;
                    RaisePropertyChanged("BatchPrintMode");
                }
            }
        }

        public int PagePreviewRow
        {
            get { return _pagePreviewRow; }
            set
            {
                if (_pagePreviewRow != value)
                {
                    _pagePreviewRow = value;
                    RaisePropertyChanged("PagePreviewRow");
                }
            }
        }

        /// <summary>
        /// Closes the modal with Retry. ShowDialogWithRetryLoop then asks for a rectangle on the
        /// active document and reopens the dialog.
        /// </summary>
        private void GetCurrentView(object obj)
        {
            if (_updating || CurrentDocItem == null)
            {
                return;
            }
            base.RequestClose(BBDialogResult.Retry);
        }

        /// <summary>
        /// Allowed with a single selection when the current item is the file selector's active item
        /// or its document is the application's active document.
        /// </summary>
        private bool CanGetCurrentView(object obj)
        {
            if (SingleSelection)
            {
                if (CurrentDocItem != FileSelectorViewModel.ActiveDocumentItem)
                {
                    return CurrentDocItem?.Document == Redline.Core.ActiveDocument;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares page numbers, not positions: next is allowed when the last page in the list is
        /// larger than the page at the preview index. With pages [3,7,9] at index 1, 9 &gt; 7, so
        /// it is allowed.
        /// </summary>
        private bool CanGoNext()
        {
            return _currentPrintSetup?.Pages?.Count > 0 && CurrentDocItem != null && _currentPrintSetup.Pages.Last() > _currentPrintSetup.Pages[CurrentDocItem.PreviewPageIndex] && SingleSelection;
        }

        /// <summary>
        /// Previous is allowed when the page at the preview index is larger than the first page in
        /// the list.
        /// </summary>
        private bool CanGoPrevious()
        {
            return _currentPrintSetup?.Pages?.Count > 0 && CurrentDocItem != null && _currentPrintSetup.Pages[CurrentDocItem.PreviewPageIndex] > _currentPrintSetup.Pages.First() && SingleSelection;
        }

        /// <summary>
        /// Covers moving within the current item and moving to a later item, so the button stays on
        /// for the last item while pages remain.
        /// </summary>
        private bool CanGoNextDocument()
        {
            return CanGoNext() || CurrentDocItem != null && FileSelectorViewModel.DocItems.Count > 0 && CurrentDocItem != FileSelectorViewModel.DocItems[FileSelectorViewModel.DocItems.Count - 1];
        }

        private bool CanGoPreviousDocument()
        {
            return CanGoPrevious() || CurrentDocItem != null && FileSelectorViewModel.DocItems.Count > 0 && CurrentDocItem != FileSelectorViewModel.DocItems[0];
        }

        /// <summary>
        /// Selecting the previous item makes it current through the selection handler, and the
        /// preview restarts at its first page. On the first item it only goes back to page one.
        /// </summary>
        private void GoPreviousDocument(object obj)
        {
            if (CurrentDocItem != FileSelectorViewModel.DocItems[0])
            {
                int index = FileSelectorViewModel.DocItems.IndexOf(CurrentDocItem);
                FileSelectorViewModel.SelectedDocItems.Clear();
                FileSelectorViewModel.SelectedDocItems.Add(FileSelectorViewModel.DocItems[index - 1]);
            }
            CurrentDocItem.PreviewPageIndex = 0;
            RefreshDisplay();
        }

        /// <summary>
        /// With several pages per sheet it steps back a whole sheet, clamped at 0: with 4 per
        /// sheet, index 6 goes to 2. Otherwise it steps one page.
        /// </summary>
        private void GoPreviousPage(object obj)
        {
            if (CurrentDocItem.PreviewPageIndex > 0)
            {
                if (_currentPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
                {
                    int pagesPerSheet = _currentPrintSetup.GetPagesPerSheetCount();
                    CurrentDocItem.PreviewPageIndex = Math.Max(0, CurrentDocItem.PreviewPageIndex - pagesPerSheet);
                }
                else
                {
                    CurrentDocItem.PreviewPageIndex--;
                }
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Steps forward a sheet, clamped at the last position: with 4 per sheet, 10 pages and
        /// index 8, min(9, 12) gives 9.
        /// </summary>
        private void GoNextPage(object obj)
        {
            if (CurrentDocItem.PreviewPageIndex < CurrentDocItem.Pages.Count - 1)
            {
                if (_currentPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
                {
                    int pagesPerSheet = _currentPrintSetup.GetPagesPerSheetCount();
                    CurrentDocItem.PreviewPageIndex = Math.Min(CurrentDocItem.Pages.Count - 1, CurrentDocItem.PreviewPageIndex + pagesPerSheet);
                }
                else
                {
                    CurrentDocItem.PreviewPageIndex++;
                }
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Moves to the next item, or on the last item jumps to its final page, then refreshes.
        /// </summary>
        private void GoNextDocument(object obj)
        {
            if (CurrentDocItem != FileSelectorViewModel.DocItems[FileSelectorViewModel.DocItems.Count - 1])
            {
                int index = FileSelectorViewModel.DocItems.IndexOf(CurrentDocItem);
                FileSelectorViewModel.SelectedDocItems.Clear();
                FileSelectorViewModel.SelectedDocItems.Add(FileSelectorViewModel.DocItems[index + 1]);
                // Runs after the selection change, so it resets the item that just became current.
                CurrentDocItem.PreviewPageIndex = 0;
            }
            else if (CurrentDocItem.PreviewPageIndex < CurrentDocItem.Pages.Count - 1)
            {
                CurrentDocItem.PreviewPageIndex = CurrentDocItem.Pages.Count - 1;
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Opens the printer's properties dialog, owned by the active WPF window when there is one.
        /// On OK the printer list and page size cache are reset and the form is reloaded from the
        /// setup. Failures are reported silently, and the display refreshes in every case.
        /// </summary>
        private void ShowPrinterProperties(object obj)
        {
            if (_updating || _currentPrintSetup == null)
            {
                return;
            }
            try
            {
                IntPtr ownerHandle = IntPtr.Zero;
                System.Windows.Window activeWindow = System.Windows.Application.Current.Windows.OfType<System.Windows.Window>().SingleOrDefault(x => x.IsActive);
                if (activeWindow != null)
                {
                    ownerHandle = new System.Windows.Interop.WindowInteropHelper(activeWindow).Handle;
                }
                if (_currentPrintSetup.AdvancedProperties(ownerHandle).ToBB() == BBDialogResult.OK)
                {
                    // Clearing Printers makes SetupFormFromPDFPrintSetup rebuild the list, since
                    // it returns early when the name is already listed.
                    Printers.Clear();
                    _currentPrintSetup.PageSizeCacheReset();
                    SetupFormFromPDFPrintSetup(_currentPrintSetup);
                    // Cleared so RefreshDisplay reloads paper sizes the printer may now report
                    // differently.
                    PaperSizes.Clear();
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Saves the setup to preferences, keeps a clone as the session setup, and saves the
        /// current item's range. Selection and custom ranges are saved as All.
        /// </summary>
        private void ApplySettings(object obj)
        {
            SavePreferencesDictionary(_currentPrintSetup);
            if (_currentPrintSetup != null)
            {
                SESSION_PRINT_SETUP = _currentPrintSetup.Clone();
            }
            if (CurrentDocItem != null)
            {
                if (CurrentDocItem.SelectedFlags.HasFlag(PageRangeFlags.Selection) || CurrentDocItem.SelectedFlags.HasFlag(PageRangeFlags.Custom))
                {
                    WinPreferences.Keg.PrintPageRange = PageRangeFlags.All;
                    return;
                }
                WinPreferences.Keg.PrintPageRange = CurrentDocItem.SelectedFlags;
            }
        }

        /// <summary>
        /// Overwrites the setup with the default preference values without saving them;
        /// ApplySettings or OK does that. The print-to-file folder is reset too.
        /// </summary>
        private void RestoreDefaults(object obj)
        {
            _saveAsFileDirectory = WinPreferences.Keg.PrintToFileDir_Default;
            _currentPrintSetup.CustomScale = WinPreferences.Keg.PrintCustomScale_Default;
            _currentPrintSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum)WinPreferences.Keg.PrintAutoRotate_Default;
            _currentPrintSetup.Center = WinPreferences.Keg.PrintCenter_Default;
            _currentPrintSetup.AutoPaperSize = WinPreferences.Keg.PrintAutoPaperSize_Default;
            _currentPrintSetup.AllowFilteredAnnotationDim = WinPreferences.Keg.PrintAllowAnnotDim_Default;
            _currentPrintSetup.DimPageContent = WinPreferences.Keg.PrintDimPageContent_Default;
            _currentPrintSetup.PageScaling = new PageScalingContainer((PageScalingEnum)WinPreferences.Keg.PrintScalingType_Default);
            _currentPrintSetup.RotateBy = WinPreferences.Keg.PrintRotation_Default;
            _currentPrintSetup.XOffset = WinPreferences.Keg.PrintOffsetX_Default;
            _currentPrintSetup.YOffset = WinPreferences.Keg.PrintOffsetY_Default;
            _currentPrintSetup.PagesPerSheet = WinPreferences.Keg.PrintPagesPerSheet_Default;
            _currentPrintSetup.PagesPerSheetWidth = WinPreferences.Keg.PrintPagesPerSheetWidth_Default;
            _currentPrintSetup.PagesPerSheetHeight = WinPreferences.Keg.PrintPagesPerSheetHeight_Default;
            _currentPrintSetup.PagesPerSheetLayout = WinPreferences.Keg.PrintPagesPerSheetLayout_Default;
            _currentPrintSetup.PagesPerSheetPrintBorder = WinPreferences.Keg.PrintPagesPerSheetPrintBorder_Default;
            _currentPrintSetup.PrintSpaces = WinPreferences.Keg.PrintSpaces_Default;
            _currentPrintSetup.ShowHyperlinks = WinPreferences.Keg.PrintVisibleHyperlinks_Default;
            _currentPrintSetup.PrintInGrayScale = WinPreferences.Keg.PrintInGrayScale_Default;
            // Follows the AutoPaperSize restored above, so it must come after that line.
            _currentPrintSetup.PageSize = _currentPrintSetup.AutoPaperSize ? PageSize.NONE : GetDefaultPageSize();
            _currentPrintSetup.Landscape = WinPreferences.Keg.PrintLandscape_Default;
            _currentPrintSetup.PrintContent = WinPreferences.Keg.PrintContent_Default;
            _currentPrintSetup.NumberOfCopies = WinPreferences.Keg.PrintNumberOfCopies_Default;
            _currentPrintSetup.Collate = WinPreferences.Keg.PrintCollate_Default;
            _currentPrintSetup.ReversePageOrder = WinPreferences.Keg.PrintReversePageOrder_Default;
            // Reloads the printer list only when the setup's printer isn't listed; the final
            // refresh shows the rest.
            SetupFormFromPDFPrintSetup(_currentPrintSetup);
            RefreshDisplay();
        }

        /// <summary>
        /// Uses the printer's default paper, or the first available size when none is reported, so
        /// at least one size must be available in that case.
        /// </summary>
        private PageSize GetDefaultPageSize()
        {
            return _currentPrintSetup.GetDefaultPaperSizeForPrinter(_currentPrintSetup.PrinterName) ?? _currentPrintSetup.AvailablePageSizes[0];
        }

        private bool CanRestoreDefaults(object obj)
        {
            return true;
        }

        /// <summary>
        /// Loads the per-printer engine preferences, shows the advanced dialog on the setup, and
        /// saves those preferences when it returns OK.
        /// </summary>
        private void ShowAdvanced(object obj)
        {
            LoadPreferencesDictionaryPrinter(_currentPrintSetup);
            PrintAdvancedDialog advancedDialog = new PrintAdvancedDialog();
            if (advancedDialog.ProcessShow(Redline.Core.ParentWindow, _currentPrintSetup) == System.Windows.Forms.DialogResult.OK)
            {
                SavePreferencesDictionaryPrinter(_currentPrintSetup);
            }
        }

        /// <summary>
        /// Keeps the dialog open when the file selector's zero-page check fails or when secured
        /// documents can't go to the chosen printer; otherwise it saves the settings. An exception
        /// in these steps is reported and the dialog still closes with OK.
        /// </summary>
        protected override void OnOkExecute(object arg)
        {
            try
            {
                if (!FileSelectorViewModel.CheckAndDisplayZeroPageFiles())
                {
                    return;
                }
                if (FileSelectorViewModel.DocItems.Any(d => d.Document.HasSecurity) && !PDFPrintSetup.IsSecurePrintingAllowd(_currentPrintSetup.PrinterName))
                {
                    base.DialogService.ShowAlert(Title, CoreLoc.Translated.ErrMsgSecureDocumentsCannotBePrinted, AlertButtons.Ok, AlertIcons.Error);
                    return;
                }
                ApplySettings(arg);
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// OK needs at least one file in the list.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return FileSelectorViewModel.DocItems.Count > 0;
        }

        /// <summary>
        /// Drops the setup, so RefreshDisplay and new preview draws return early, and cancels any
        /// preview job.
        /// </summary>
        protected override void OnCancelExecute(object arg)
        {
            try
            {
                _currentPrintSetup = null;
                _previewJob?.Cancel();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.ErrSilent(ex);
            }
            base.OnCancelExecute(arg);
        }

        /// <summary>
        /// Runs the whole print session: it shows the dialog modally, reopens it after each Retry,
        /// and prints on OK. During the session the document's optional content is set to its print
        /// override; finally restores that override, clears IN_PRINTING and cleans up. A nested
        /// call returns None and an exception returns Abort.
        /// </summary>
        public BBDialogResult ShowDialogWithRetryLoop()
        {
            try
            {
                if (!IN_PRINTING)
                {
                    OCProperties ocProperties = null;
                    OCOverrideEnum previousOverride = OCOverrideEnum.None;
                    try
                    {
                        IN_PRINTING = true;
                        // Only the current item's document gets the override.
                        ocProperties = CurrentDocItem?.Document?.DocCatalog?.OCProperties;
                        if (ocProperties != null)
                        {
                            previousOverride = ocProperties.Override;
                            ocProperties.Override = OCOverrideEnum.Print;
                        }
                        _noReload = false;
                        BBDialogResult result;
                        do
                        {
                            result = base.DialogService.ShowModal(this, null);
                            Page page;
                            BBRectangleF rectangle;
                            // Retry comes from GetCurrentView. If a rectangle is picked, the
                            // current item takes that view and page, its range choices are
                            // rebuilt, and a forced preview is queued. If not, the dialog simply
                            // reopens.
                            if (result == BBDialogResult.Retry && Revu.Application.GetRectangle(out page, out rectangle, false, -1, false))
                            {
                                _noReload = true;
                                CurrentDocItem.WindowRect = rectangle;
                                CurrentDocItem.PreviewPageIndex = page.Index;
                                PageRangeDocItemWPF docItem = CurrentDocItem as PageRangeDocItemWPF;
                                if (docItem != null)
                                {
                                    docItem.ResetPageRangeChoices(true);
                                    RefreshPrintingPageRanges();
                                    _forcePreviewRefresh = true;
                                    StartRefreshPreview();
                                }
                            }
                        }
                        while (result == BBDialogResult.Retry);
                        if (result == BBDialogResult.OK)
                        {
                            // Stops the preview and waits for any draw in flight before printing.
                            StopRefreshPreview();
                            _previewDraw?.Wait();
                            // A collated batch prints the whole set once per copy with the copy
                            // count set to 1. With 3 copies of files A and B, the order is
                            // A,B,A,B,A,B. Only the last pass lets Print reload preferences, and
                            // the count is restored afterwards.
                            if (BatchPrintMode && CanCollatePages && CollatePages && FileSelectorViewModel.DocItems.Count > 0)
                            {
                                short copies = _currentPrintSetup.NumberOfCopies;
                                _currentPrintSetup.NumberOfCopies = 1;
                                for (int copy = 0; copy < copies; copy++)
                                {
                                    _canClearPrintSetup = copy == copies - 1;
                                    Print();
                                }
                                _currentPrintSetup.NumberOfCopies = copies;
                            }
                            else
                            {
                                Print();
                            }
                        }
                        return result;
                    }
                    finally
                    {
                        IN_PRINTING = false;
                        _canClearPrintSetup = true;
                        if (ocProperties != null)
                        {
                            ocProperties.Override = previousOverride;
                        }
                        CleanUp();
                    }
                }
                return BBDialogResult.None;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return BBDialogResult.Abort;
            }
        }

        /// <summary>
        /// Prints without showing the dialog, to the named printer when one is given. A name that
        /// CheckAndNotifyIfPrinterAvailable rejects stops the print.
        /// </summary>
        public void PrintTo(string pPrintTo)
        {
            if (!string.IsNullOrEmpty(pPrintTo))
            {
                if (!CheckAndNotifyIfPrinterAvailable(pPrintTo))
                {
                    return;
                }
                _currentPrintSetup.PrinterName = pPrintTo;
            }
            RefreshDisplay();
            Print();
        }

        /// <summary>
        /// Maps script print parameters onto the current item and setup, then shows the dialog, or
        /// prints at once when the call is silent. Page numbers arrive zero-based and the custom
        /// range text is one-based, so 0 and 4 give "1-5". A printer check applies only to silent
        /// calls.
        /// </summary>
        public BBDialogResult JSShowDialog(JSPrintParams pJSPrintParams)
        {
            if (!string.IsNullOrEmpty(pJSPrintParams.PrinterName))
            {
                if (pJSPrintParams.Interactive == JSPrintParams.InteractionLevelEnum.silent && !CheckAndNotifyIfPrinterAvailable(pJSPrintParams.PrinterName))
                {
                    return BBDialogResult.Abort;
                }
                _currentPrintSetup.PrinterName = pJSPrintParams.PrinterName;
            }
            if (pJSPrintParams.FirstPage > -1)
            {
                if (pJSPrintParams.LastPage > -1)
                {
                    CurrentDocItem.PreviewPageIndex = pJSPrintParams.FirstPage;
                    CurrentDocItem.CustomSelectedPagesText = (pJSPrintParams.FirstPage + 1).ToString() + "-" + (pJSPrintParams.LastPage + 1).ToString();
                    CurrentDocItem.SelectedFlags = PageRangeFlags.Custom;
                }
                else
                {
                    CurrentDocItem.PreviewPageIndex = pJSPrintParams.FirstPage;
                    CurrentDocItem.SelectedFlags = PageRangeFlags.Current;
                }
            }
            else
            {
                CurrentDocItem.SelectedFlags = PageRangeFlags.All;
            }
            if (pJSPrintParams.ReversePages)
            {
                CurrentDocItem.PageReverse = true;
            }
            // Engine in use before this call. Finally writes it to the session setup, so a
            // print-as-image request is not kept for later dialogs.
            PrintEngineEnum previousEngine = _currentPrintSetup.PrintEngineType;
            if (pJSPrintParams.PrintAsImage)
            {
                _currentPrintSetup.PrintEngineType = PrintEngineEnum.Image;
            }
            JSPrintParams.ColorOverridesEnum colorOverride = pJSPrintParams.ColorOverride;
            // Gray and mono color overrides turn on page dimming.
            if (colorOverride == JSPrintParams.ColorOverridesEnum.gray || colorOverride == JSPrintParams.ColorOverridesEnum.mono)
            {
                _currentPrintSetup.DimPageContent = true;
            }
            // A file name turns on print-to-file with that name as the output.
            if (!string.IsNullOrEmpty(pJSPrintParams.FileName))
            {
                _currentPrintSetup.PrintToFile = true;
                _currentPrintSetup.PrintToFileJobName = pJSPrintParams.FileName;
            }
            // Fit, tile, n-up and booklet map to fit to paper, shrink maps to ShrinkLargeImages,
            // and anything else to no scaling. The existing scaling container is changed in place.
            switch (pJSPrintParams.PageHandling)
            {
                case JSPrintParams.HandlingEnum.fit:
                case JSPrintParams.HandlingEnum.tileAll:
                case JSPrintParams.HandlingEnum.tileLarge:
                case JSPrintParams.HandlingEnum.nUp:
                case JSPrintParams.HandlingEnum.booklet:
                    _currentPrintSetup.PageScaling.PageScale = PageScalingEnum.FitToPaper;
                    break;
                case JSPrintParams.HandlingEnum.shrink:
                    _currentPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
                    break;
                default:
                    _currentPrintSetup.PageScaling.PageScale = PageScalingEnum.None;
                    break;
            }
            // This switch sets SelectedFlags again in every case, to Even, Odd or All.
            switch (pJSPrintParams.PageSubset)
            {
                case JSPrintParams.SubsetsEnum.even:
                    CurrentDocItem.SelectedFlags = PageRangeFlags.Even;
                    break;
                case JSPrintParams.SubsetsEnum.odd:
                    CurrentDocItem.SelectedFlags = PageRangeFlags.Odd;
                    break;
                default:
                    CurrentDocItem.SelectedFlags = PageRangeFlags.All;
                    break;
            }
            // Explicit offsets apply only when one page goes on each sheet. Setting them through
            // the properties sends them to the setup in points.
            if (pJSPrintParams.overrideCenter && !MultiplePagesPerSheet)
            {
                Centered = false;
                OffsetX = pJSPrintParams.offsetX;
                OffsetY = pJSPrintParams.offsetY;
            }
            try
            {
                if (pJSPrintParams.Interactive != JSPrintParams.InteractionLevelEnum.silent)
                {
                    return ShowDialogWithRetryLoop();
                }
                RefreshDisplay();
                Print();
                return BBDialogResult.OK;
            }
            finally
            {
                if (SESSION_PRINT_SETUP != null)
                {
                    SESSION_PRINT_SETUP.PrintEngineType = previousEngine;
                }
            }
        }

        /// <summary>
        /// Positional variant with the same range, shrink, engine and reverse handling. Without UI
        /// it first checks availability with no printer name.
        /// </summary>
        public BBDialogResult JSShowDialog(bool pbUI, int pnStart, int pnEnd, bool pbShrinkToFit, bool pbPrintAsImage, bool pbReverse)
        {
            // When the brand printer is missing, its lookup is null, and CompareOrdinal(null,
            // null) is 0, so this check fails whenever printing was marked unavailable.
            if (!pbUI && !CheckAndNotifyIfPrinterAvailable(null))
            {
                return BBDialogResult.Abort;
            }
            if (pnStart > -1)
            {
                if (pnEnd > -1)
                {
                    CurrentDocItem.PreviewPageIndex = pnStart;
                    CurrentDocItem.CustomSelectedPagesText = (pnStart + 1).ToString() + "-" + (pnEnd + 1).ToString();
                    CurrentDocItem.SelectedFlags = PageRangeFlags.Custom;
                }
                else
                {
                    CurrentDocItem.PreviewPageIndex = pnStart;
                    CurrentDocItem.SelectedFlags = PageRangeFlags.Current;
                }
            }
            else
            {
                CurrentDocItem.SelectedFlags = PageRangeFlags.All;
            }
            if (pbShrinkToFit)
            {
                _currentPrintSetup.PageScaling.PageScale = PageScalingEnum.ShrinkLargeImages;
            }
            PrintEngineEnum previousEngine = _currentPrintSetup.PrintEngineType;
            if (pbPrintAsImage)
            {
                _currentPrintSetup.PrintEngineType = PrintEngineEnum.Image;
            }
            if (pbReverse)
            {
                CurrentDocItem.PageReverse = true;
            }
            try
            {
                if (pbUI)
                {
                    return ShowDialogWithRetryLoop();
                }
                RefreshDisplay();
                Print();
            }
            finally
            {
                if (SESSION_PRINT_SETUP != null)
                {
                    SESSION_PRINT_SETUP.PrintEngineType = previousEngine;
                }
            }
            return BBDialogResult.OK;
        }

        /// <summary>
        /// Matters only after Init marked printing unavailable. Then it fails, after an alert, when
        /// the desired name equals the brand printer name found among installed printers; names
        /// that differ pass.
        /// </summary>
        private bool CheckAndNotifyIfPrinterAvailable(string pDesiredPrinterName)
        {
            if (IsPrinterAvailable)
            {
                return true;
            }
            string brandPrinter = System.Drawing.Printing.PrinterSettings.InstalledPrinters.Cast<string>().FirstOrDefault(p => p == UtilitiesFactory.Worker.GetBrand().PrinterName);
            if (string.CompareOrdinal(brandPrinter, pDesiredPrinterName) == 0)
            {
                base.DialogService.ShowAlert(Title, CoreLoc.Translated.ErrStrCouldNotInstallPrinter, AlertButtons.Ok, AlertIcons.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Stops the preview and closes the file selector's documents.
        /// </summary>
        private void CleanUp()
        {
            StopRefreshPreview();
            FileSelectorViewModel?.Close(false, null, Document.SaveTypeEnum.Full);
        }

        /// <summary>
        /// Picks the starting setup: a clone of the session setup, or the default printer with
        /// saved preferences. An InvalidOperationException retries with the bare default printer.
        /// Any other failure alerts, then tries installed printers in name order and keeps the
        /// first that loads; if none loads, the dialog is cancelled.
        /// </summary>
        private void LoadPrintSetup()
        {
            if (_noReload)
            {
                // Set only after a Retry; InitCommon runs before that, so this return is not
                // reached there.
                return;
            }
            try
            {
                try
                {
                    if (SESSION_PRINT_SETUP == null)
                    {
                        _currentPrintSetup = PDFPrintSetup.FromDefaultPrinter();
                        LoadPreferencesDictionary(_currentPrintSetup);
                    }
                    else
                    {
                        _currentPrintSetup = SESSION_PRINT_SETUP.Clone();
                    }
                    SetupFormFromPDFPrintSetup(_currentPrintSetup);
                }
                catch (InvalidOperationException)
                {
                    _currentPrintSetup = PDFPrintSetup.FromDefaultPrinter();
                    // If this fallback throws, the outer catch handles it.
                    SetupFormFromPDFPrintSetup(_currentPrintSetup);
                }
            }
            catch (Exception ex)
            {
                base.DialogService.ShowAlert(Title, CoreLoc.Translated.StrDefaultPrinterCouldNotBeInit, AlertButtons.Ok, AlertIcons.Error);
                PDFUtil.Report.Err(ex);
                System.Drawing.Printing.PrinterSettings.StringCollection installed = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
                List<string> printerNames = new List<string>();
                // Copies the installed names to a list so they can be sorted.
                for (int count = installed.Count, index = 0; index < count; index++)
                {
                    printerNames.Add(installed[index]);
                }
                printerNames.Sort();
                foreach (string printerName in printerNames)
                {
                    try
                    {
                        _currentPrintSetup = PDFPrintSetup.FromName(printerName);
                        SetupFormFromPDFPrintSetup(_currentPrintSetup);
                        return;
                    }
                    catch
                    {
                    }
                }
                base.DialogService.ShowAlert(Title, CoreLoc.Regional.StrNoPrintersWhereFound, AlertButtons.Ok, AlertIcons.Error);
                OnCancelExecute(null);
            }
        }

        /// <summary>
        /// Adds the print-to-file folder to the shared preference load.
        /// </summary>
        private void LoadPreferencesDictionary(PDFPrintSetup pPrintSetup)
        {
            _saveAsFileDirectory = WinPreferences.Keg.PrintToFileDir;
            LoadPrintSetupPreferencesDictionary(pPrintSetup);
        }

        /// <summary>
        /// Public and static; it needs only the setup passed in. Per-printer engine settings load
        /// before scaling, offsets and page grid.
        /// </summary>
        public static void LoadPrintSetupPreferencesDictionary(PDFPrintSetup pPrintSetup)
        {
            pPrintSetup.CustomScale = WinPreferences.Keg.PrintCustomScale;
            pPrintSetup.AutoRotate = (PDFPrintSetup.AutoRotationEnum)WinPreferences.Keg.PrintAutoRotate;
            pPrintSetup.Center = WinPreferences.Keg.PrintCenter;
            pPrintSetup.AutoPaperSize = WinPreferences.Keg.PrintAutoPaperSize;
            pPrintSetup.AllowFilteredAnnotationDim = WinPreferences.Keg.PrintAllowAnnotDim;
            pPrintSetup.DimPageContent = WinPreferences.Keg.PrintDimPageContent;
            pPrintSetup.PrintSpaces = WinPreferences.Keg.PrintSpaces;
            pPrintSetup.ShowHyperlinks = WinPreferences.Keg.PrintVisibleHyperlinks;
            pPrintSetup.PrintInGrayScale = WinPreferences.Keg.PrintInGrayScale;
            LoadPreferencesDictionaryPrinter(pPrintSetup);
            pPrintSetup.PageScaling = new PageScalingContainer((PageScalingEnum)WinPreferences.Keg.PrintScalingType);
            pPrintSetup.RotateBy = WinPreferences.Keg.PrintRotation;
            pPrintSetup.XOffset = WinPreferences.Keg.PrintOffsetX;
            pPrintSetup.YOffset = WinPreferences.Keg.PrintOffsetY;
            pPrintSetup.PagesPerSheet = WinPreferences.Keg.PrintPagesPerSheet;
            pPrintSetup.PagesPerSheetWidth = WinPreferences.Keg.PrintPagesPerSheetWidth;
            pPrintSetup.PagesPerSheetHeight = WinPreferences.Keg.PrintPagesPerSheetHeight;
            pPrintSetup.PagesPerSheetLayout = WinPreferences.Keg.PrintPagesPerSheetLayout;
            pPrintSetup.PagesPerSheetPrintBorder = WinPreferences.Keg.PrintPagesPerSheetPrintBorder;
        }

        /// <summary>
        /// Mirror of the load path plus the print-to-file folder. Paper size, orientation, copies,
        /// collation, content and reversal are not written here.
        /// </summary>
        private void SavePreferencesDictionary(PDFPrintSetup pPrintSetup)
        {
            SavePreferencesDictionaryPrinter(pPrintSetup);
            WinPreferences.Keg.PrintToFileDir = _saveAsFileDirectory;
            WinPreferences.Keg.PrintCustomScale = pPrintSetup.CustomScale;
            WinPreferences.Keg.PrintAutoRotate = (int)pPrintSetup.AutoRotate;
            WinPreferences.Keg.PrintCenter = pPrintSetup.Center;
            WinPreferences.Keg.PrintAutoPaperSize = pPrintSetup.AutoPaperSize;
            WinPreferences.Keg.PrintAllowAnnotDim = pPrintSetup.AllowFilteredAnnotationDim;
            WinPreferences.Keg.PrintDimPageContent = pPrintSetup.DimPageContent;
            WinPreferences.Keg.PrintSpaces = pPrintSetup.PrintSpaces;
            WinPreferences.Keg.PrintVisibleHyperlinks = pPrintSetup.ShowHyperlinks;
            WinPreferences.Keg.PrintInGrayScale = pPrintSetup.PrintInGrayScale;
            WinPreferences.Keg.PrintScalingType = (int)pPrintSetup.PageScaling.PageScale;
            WinPreferences.Keg.PrintRotation = pPrintSetup.RotateBy;
            WinPreferences.Keg.PrintOffsetX = pPrintSetup.XOffset;
            WinPreferences.Keg.PrintOffsetY = pPrintSetup.YOffset;
            WinPreferences.Keg.PrintPagesPerSheet = pPrintSetup.PagesPerSheet;
            WinPreferences.Keg.PrintPagesPerSheetWidth = pPrintSetup.PagesPerSheetWidth;
            WinPreferences.Keg.PrintPagesPerSheetHeight = pPrintSetup.PagesPerSheetHeight;
            WinPreferences.Keg.PrintPagesPerSheetLayout = pPrintSetup.PagesPerSheetLayout;
            WinPreferences.Keg.PrintPagesPerSheetPrintBorder = pPrintSetup.PagesPerSheetPrintBorder;
        }

        /// <summary>
        /// Loads the settings stored under the setup's printer name, so each printer keeps its own
        /// engine, data type, banding, raster and grid values.
        /// </summary>
        private static void LoadPreferencesDictionaryPrinter(PDFPrintSetup pPrintSetup)
        {
            string printerName = pPrintSetup.PrinterName;
            try
            {
                string engineType = WinPreferences.Keg.PrintEngineTypeGet(printerName);
                // The engine type is stored per printer as text. Text that does not parse, or a
                // value above ImageVectorGridFlattener, falls back to ImageVectorGridFlattener.
                pPrintSetup.PrintEngineType = (PrintEngineEnum)Enum.Parse(typeof(PrintEngineEnum), engineType);
                if (pPrintSetup.PrintEngineType > PrintEngineEnum.ImageVectorGridFlattener)
                {
                    pPrintSetup.PrintEngineType = PrintEngineEnum.ImageVectorGridFlattener;
                }
            }
            catch
            {
                pPrintSetup.PrintEngineType = PrintEngineEnum.ImageVectorGridFlattener;
            }
            pPrintSetup.PrintDataType = WinPreferences.Keg.PrintDataTypeGet(printerName);
            pPrintSetup.ImageBandLimit = WinPreferences.Keg.PrintImageBandLimitGet(printerName);
            pPrintSetup.ImageBandSize = WinPreferences.Keg.PrintImageBandSizeGet(printerName);
            pPrintSetup.PrintRasterLevel = WinPreferences.Keg.PrintRasterLevelGet(printerName);
            pPrintSetup.PrintGridSize = WinPreferences.Keg.PrintGridSizeGet(printerName);
        }

        /// <summary>
        /// Saves the per-printer settings under the setup's current printer name.
        /// </summary>
        private void SavePreferencesDictionaryPrinter(PDFPrintSetup pPrintSetup)
        {
            string printerName = pPrintSetup.PrinterName;
            WinPreferences.Keg.PrintEngineTypeSet(printerName, pPrintSetup.PrintEngineType.ToString());
            WinPreferences.Keg.PrintDataTypeSet(printerName, pPrintSetup.PrintDataType);
            WinPreferences.Keg.PrintImageBandLimitSet(printerName, pPrintSetup.ImageBandLimit);
            WinPreferences.Keg.PrintImageBandSizeSet(printerName, pPrintSetup.ImageBandSize);
            WinPreferences.Keg.PrintRasterLevelSet(printerName, pPrintSetup.PrintRasterLevel);
            WinPreferences.Keg.PrintGridSizeSet(printerName, pPrintSetup.PrintGridSize);
        }

        /// <summary>
        /// Returns at once when the list already holds the setup's printer. Otherwise it rebuilds
        /// the sorted list of installed printers and selects the setup's printer. If that printer
        /// isn't installed, the setup switches to the system default name from a new PrintDocument
        /// and nothing is selected here.
        /// </summary>
        private void SetupFormFromPDFPrintSetup(PDFPrintSetup printSetup)
        {
            if (Printers.Contains(printSetup.PrinterName))
            {
                return;
            }
            Printers.Clear();
            System.Drawing.Printing.PrinterSettings.StringCollection installed = System.Drawing.Printing.PrinterSettings.InstalledPrinters;
            List<string> printerNames = new List<string>();
            for (int count = installed.Count, index = 0; index < count; index++)
            {
                printerNames.Add(installed[index]);
            }
            printerNames.Sort();
            Printers.AddRange(printerNames);
            if (Printers.Contains(printSetup.PrinterName))
            {
                // Outside RefreshDisplay, this setter can write to the setup and reload
                // per-printer preferences.
                SelectedPrinter = printSetup.PrinterName;
                return;
            }
            System.Drawing.Printing.PrintDocument printDocument = new System.Drawing.Printing.PrintDocument();
            printSetup.PrinterName = printDocument.PrinterSettings.PrinterName;
        }

        /// <summary>
        /// Copies the setup into every bound property with _updating set, so the setters only
        /// update themselves. With a loaded current item it first pulls the page list and range
        /// into the setup, builds the paper and page labels and creates the timer. It then selects
        /// the printer, paper and option entries and queues a preview. Access violations, which the
        /// attributes allow it to catch, are reported with the printer name and shown as a printer
        /// error; other exceptions are only reported.
        /// </summary>
        [HandleProcessCorruptedStateExceptions]
        [SecurityCritical]
        protected void RefreshDisplay()
        {
            if (_updating || _currentPrintSetup == null)
            {
                return;
            }
            try
            {
                _updating = true;
                if (CurrentDocItem?.Document?.DocCatalog != null)
                {
                    Page previewPage = CurrentDocItem.PreviewPage;
                    DocumentContext activeContext = Redline.Core.ActiveDocumentContext;
                    _currentPrintSetup.Pages = CurrentDocItem.Pages;
                    _currentPrintSetup.PrintRange = CurrentDocItem.SelectedFlags;
                    // For the current-view range the page list becomes just the active page. The
                    // rectangle comes from the item, or from the open canvas when the item's is
                    // empty.
                    if (_currentPrintSetup.PrintRange == PageRangeFlags.CurrentView)
                    {
                        if (activeContext != null && activeContext.Document == CurrentDocItem.Document)
                        {
                            _currentPrintSetup.Pages.Clear();
                            _currentPrintSetup.Pages.Add(activeContext.ActivePageIndex);
                            BBRectangleF windowRect = CurrentDocItem.WindowRect;
                            if (windowRect.IsEmpty)
                            {
                                _currentPrintSetup.PDFPageView = Redline.Core.ActiveDocumentCanvas.GetPDFPageViewRectangle();
                            }
                            else
                            {
                                _currentPrintSetup.PDFPageView = CurrentDocItem.WindowRect;
                            }
                        }
                    }
                    else
                    {
                        // Other ranges print whole pages, so any view rectangle is dropped.
                        _currentPrintSetup.PDFPageView = BBRectangleF.Empty;
                    }
                    // Set while _updating is true, so only the checkbox changes.
                    AutoPaperSize = _currentPrintSetup.AutoPaperSize;
                    _currentPrintSetup.ProcessAutoSettings(previewPage);
                    StringBuilder builder = new StringBuilder();
                    // Shows the paper size of the last previewed setup when one exists, otherwise
                    // the chosen size. Sizes are divided by 100 and multiplied by 72 to get
                    // points, so 850 gives 612, and then converted to the application's units.
                    PageSize shownSize = _lastPreviewedPrintSetup != null ? _lastPreviewedPrintSetup.PageSize : _currentPrintSetup.PageSize;
                    if (shownSize != null)
                    {
                        float width = Redline.Core.UnitsManager.ConvertPointsToUnits(shownSize.Width / 100f * 72f);
                        float height = Redline.Core.UnitsManager.ConvertPointsToUnits(shownSize.Height / 100f * 72f);
                        builder.Append(width.ToString("0.00"));
                        builder.Append("  x  ");
                        builder.Append(height.ToString("0.00"));
                        builder.Append(' ');
                        builder.Append(APreferences.UnitsEnuToString(APreferences.Keg.ApplicationUnits));
                        ActivePaperSize = builder.ToString();
                    }
                    else
                    {
                        ActivePaperSize = "0 x 0";
                    }
                    builder.Length = 0;
                    // The label is the page label, then the one-based page number in brackets when
                    // it differs, then the position in the list: "iv [4] (2 of 10)". With no
                    // preview page the number used is 1.
                    string pageLabel = previewPage != null ? previewPage.PageLabel(false) : "";
                    int pageCount = _currentPrintSetup.Pages.Count;
                    string pageNumber = (previewPage != null ? previewPage.Index + 1 : 1).ToString();
                    if (pageLabel != null)
                    {
                        builder.Append(pageLabel);
                        if (pageLabel != pageNumber)
                        {
                            builder.Append(" [");
                            builder.Append(pageNumber);
                            builder.Append(']');
                        }
                    }
                    else
                    {
                        builder.Append(pageNumber);
                    }
                    builder.Append(" (");
                    builder.Append(CurrentDocItem.PreviewPageIndex + 1);
                    builder.Append(' ');
                    builder.Append(CoreLoc.Translated.StrOf);
                    builder.Append(' ');
                    builder.Append(pageCount);
                    builder.Append(')');
                    ActivePageLabel = builder.ToString();
                    // Created on the first refresh that has a loaded item; until then
                    // StartRefreshPreview finds no timer to start.
                    if (_refreshPreviewTimer == null)
                    {
                        _refreshPreviewTimer = new System.Timers.Timer(250d);
                        _refreshPreviewTimer.Enabled = false;
                        _refreshPreviewTimer.Elapsed += RefreshPreviewTimerElapsed;
                        if (_previewSize == Size.Empty)
                        {
                            _previewSize = new Size(600, 775);
                        }
                    }
                    UpdatePageRangeHeader();
                    // Reads the item's own reverse flag; with no item the setup's flag is shown
                    // instead.
                    ReversePageOrder = CurrentDocItem.PageReverse;
                }
                else
                {
                    PagesHeader = CoreLoc.Translated.StrPages;
                    ReversePageOrder = _currentPrintSetup.ReversePageOrder;
                    AutoPaperSize = _currentPrintSetup.AutoPaperSize;
                }
                // No item, or several selected, means no single preview to show.
                if (CurrentDocItem == null || FileSelectorViewModel.SelectedDocItems.Count > 1)
                {
                    ClearPreviewer();
                }
                UpdateNavigationEnabledStates();
                // Keeps the setup's printer when it is listed, else shows the first listed
                // printer. _updating keeps this from changing the setup.
                SelectedPrinter = Printers.Contains(_currentPrintSetup.PrinterName) ? _currentPrintSetup.PrinterName : Printers.FirstOrDefault();
                string status;
                string printerType;
                PDFPrintSetup.GetStatusAndType(_currentPrintSetup.PrinterName, out status, out printerType);
                PrinterStatus = status;
                PrintToFile = _currentPrintSetup.PrintToFile;
                PageOrientation = _currentPrintSetup.Landscape ? PageOrientationModes.Landscape : PageOrientationModes.Portrait;
                // Filled only when empty; printer changes and the properties dialog clear it to
                // force a reload.
                if (PaperSizes.Count == 0)
                {
                    List<PageSize> availableSizes = _currentPrintSetup.AvailablePageSizes;
                    availableSizes.Sort();
                    PaperSizes.AddRange(availableSizes);
                }
                PageSize pageSize = _currentPrintSetup.PageSize;
                SelectedPaperSize = pageSize;
                // When no size ended up selected, a listed size with the same width and height is
                // looked for. Failing that, the setup takes the first listed size, which a later
                // refresh shows.
                if (SelectedPaperSize == null && PaperSizes.Count > 0)
                {
                    bool found = false;
                    if (pageSize != null)
                    {
                        foreach (PageSize paperSize in PaperSizes)
                        {
                            if (paperSize.Width == pageSize.Width && paperSize.Height == pageSize.Height)
                            {
                                found = true;
                                SelectedPaperSize = paperSize;
                                break;
                            }
                        }
                    }
                    if (pageSize == null || !found)
                    {
                        _currentPrintSetup.PageSize = PaperSizes[0];
                    }
                }
                MaximumCopies = _currentPrintSetup.MaxCopies;
                CopiesCount = _currentPrintSetup.NumberOfCopies;
                CollatePages = _currentPrintSetup.Collate;
                // First throws when the setup holds a value missing from these lists; the catch
                // below reports it, and the fields after it keep their old values.
                SelectedScalingOption = ScalingOptions.First(e => e.Value == _currentPrintSetup.PageScaling.PageScale);
                SelectedPagesPerSheetOption = PagesPerSheetOptions.First(e => e.Value == _currentPrintSetup.PagesPerSheet);
                PagesPerWidth = _currentPrintSetup.PagesPerSheetWidth;
                PagesPerHeight = _currentPrintSetup.PagesPerSheetHeight;
                SelectedPagesPerLayout = PagesPerLayoutOptions.First(e => e.Value == _currentPrintSetup.PagesPerSheetLayout);
                PrintBorder = _currentPrintSetup.PagesPerSheetPrintBorder;
                // With custom scaling the box shows the chosen percent; otherwise it shows the
                // percent the last preview drew at. Either way _updating keeps it out of the
                // setup.
                if (CustomScaleEnabled || _lastPreviewedPrintSetup == null)
                {
                    CustomScale = (decimal)(_currentPrintSetup.CustomScale * 100f);
                }
                else
                {
                    CustomScale = (decimal)_lastPreviewedPrintSetup.DrawScalePercent;
                }
                switch (_currentPrintSetup.AutoRotate)
                {
                    case PDFPrintSetup.AutoRotationEnum.None:
                        // Adding 360 before the modulo maps negative angles, so -90 becomes 270.
                        // Angles that aren't quarter turns leave the selection unchanged.
                        switch ((_currentPrintSetup.RotateBy + 360) % 360)
                        {
                            case 0:
                                SelectedRotation = Rotations.First(e => e.Value == PrintRotationTypes._0);
                                break;
                            case 90:
                                SelectedRotation = Rotations.First(e => e.Value == PrintRotationTypes._90);
                                break;
                            case 180:
                                SelectedRotation = Rotations.First(e => e.Value == PrintRotationTypes._180);
                                break;
                            case 270:
                                SelectedRotation = Rotations.First(e => e.Value == PrintRotationTypes._270);
                                break;
                        }
                        break;
                    case PDFPrintSetup.AutoRotationEnum.AutoRotate90:
                        SelectedRotation = Rotations.First(e => e.Value == PrintRotationTypes.Auto90);
                        break;
                    case PDFPrintSetup.AutoRotationEnum.AutoRotateNeg90:
                        SelectedRotation = Rotations.First(e => e.Value == PrintRotationTypes.Auto270);
                        break;
                }
                Centered = _currentPrintSetup.Center;
                // Setup offsets are points and are shown in inches, so 36 becomes 0.5.
                OffsetX = (decimal)(_currentPrintSetup.XOffset / 72f);
                OffsetY = (decimal)(_currentPrintSetup.YOffset / 72f);
                DimPageContent = _currentPrintSetup.DimPageContent;
                SelectedPrintMarkupOption = PrintMarkupOptions.First(e => e.Value == _currentPrintSetup.PrintContent);
                DimFilteredMarkups = _currentPrintSetup.AllowFilteredAnnotationDim;
                PrintSpaces = _currentPrintSetup.PrintSpaces;
                PrintVisibleHyperlinks = _currentPrintSetup.ShowHyperlinks;
                PrintInGrayScale = _currentPrintSetup.PrintInGrayScale;
                // Queues a preview, debounced by the timer.
                StartRefreshPreview();
            }
            catch (AccessViolationException ex)
            {
                string printerName = _currentPrintSetup?.PrinterName ?? string.Empty;
                string message = string.Concat("Printer: ", printerName);
                PDFUtil.Report.Err(ex, message);
                UtilitiesFactory.Worker?.GetAnalytics()?.HandledException(ex, null);
                message = string.Format(CoreLoc.Translated.StrPrinterCommunicationError, printerName);
                MessageBoxViewModel messageBox = new MessageBoxViewModel(CoreLoc.Translated.strError, message, AlertButtons.Ok, AlertIcons.Error, false, null, BBDialogResult.OK);
                ((ViewModel)messageBox).DialogService.ShowModal(messageBox, null);
            }
            catch (Exception ex)
            {
                string printerName = _currentPrintSetup?.PrinterName ?? string.Empty;
                string message = string.Concat("Printer: ", printerName);
                PDFUtil.Report.Err(ex, message);
                UtilitiesFactory.Worker?.GetAnalytics()?.HandledException(ex, null);
            }
            finally
            {
                _updating = false;
            }
        }

        /// <summary>
        /// Stops the preview, which disposes the image, and forces the next draw, since the
        /// last-preview cache no longer matches what is shown.
        /// </summary>
        private void ClearPreviewer()
        {
            StopRefreshPreview();
            _forcePreviewRefresh = true;
            ActiveDocFileName = CoreLoc.Translated.StrPreview;
            ActivePaperSize = "0 x 0";
            ActivePageLabel = string.Empty;
        }

        /// <summary>
        /// Command state must change on the UI thread. A call from a timer or draw thread re-posts
        /// itself through the invoker and returns.
        /// </summary>
        private void UpdateNavigationEnabledStates()
        {
            if (Redline.Core.GetInvoker().InvokeRequired)
            {
                Redline.Core.GetInvoker().BeginInvoke(new UpdateNavigationDelegate(UpdateNavigationEnabledStates), Array.Empty<object>());
                return;
            }
            GoPreviousDocumentCommand?.RaiseCanExecuteChanged();
            GoNextDocumentCommand?.RaiseCanExecuteChanged();
            GoNextPageCommand?.RaiseCanExecuteChanged();
            GoPreviousPageCommand?.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Restarts the 250 ms timer so a burst of changes draws once, cancelling any running
        /// preview job first. Nothing starts unless the current document is loaded and has a
        /// preview page.
        /// </summary>
        private void StartRefreshPreview()
        {
            _refreshPreviewTimer?.Stop();
            if (CurrentDocItem != null && Document.IsLoaded(CurrentDocItem.Document) && CurrentDocItem.PreviewPage != null)
            {
                _previewJob?.Cancel();
                _refreshPreviewTimer?.Start();
            }
        }

        /// <summary>
        /// Also disposes the shown image through PreviewImage.
        /// </summary>
        private void StopRefreshPreview()
        {
            _refreshPreviewTimer?.Stop();
            if (CurrentDocItem != null && Document.IsLoaded(CurrentDocItem.Document))
            {
                _previewJob?.Cancel();
            }
            PreviewImage = null;
        }

        /// <summary>
        /// Runs on a timer thread. Under the lock it cancels the previous draw and waits for it to
        /// end before starting the next one.
        /// </summary>
        private void RefreshPreviewTimerElapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _refreshPreviewTimer?.Stop();
            lock (_refreshPreviewSyncRoot)
            {
                if (_refreshPreviewTask != null)
                {
                    _previewJob?.Cancel();
                    _refreshPreviewTask.Wait();
                }
                _refreshPreviewTask = DrawThePreview();
            }
        }

        /// <summary>
        /// Renders the preview sheet from a clone of the setup, so edits made meanwhile don't
        /// change a draw in progress. It returns early without a single current item, setup, page
        /// or size. It skips drawing when page, file, size and setup all match the last preview,
        /// unless a redraw is forced. All exceptions are swallowed.
        /// </summary>
        private async Task DrawThePreview()
        {
            try
            {
                if (_currentPrintSetup == null || CurrentDocItem == null || FileSelectorViewModel.SelectedDocItems.Count > 1)
                {
                    return;
                }
                PDFPrintSetup copyPrintSetup = _currentPrintSetup.Clone();
                Page copyPage = CurrentDocItem.PreviewPage;
                List<int> pageList = CurrentDocItem.Pages;
                Size copySize = _previewSize;
                if (copySize.IsEmpty || copyPrintSetup == null || copyPage == null)
                {
                    return;
                }
                Document copyDocument = ((DocObject)copyPage).Document;
                if (_forcePreviewRefresh || _lastPreviewedPrintSetup == null || copyPage.Index != _lastPreviewedIndex || copyDocument.FileName != _lastPreviewedDoc || !_lastPreviewedSize.Equals(copySize) || !_lastPreviewedPrintSetup.Equals(copyPrintSetup))
                {
                    AnnotationContextDimInfo dimInfo = AnnotationContextDimInfo.CreateIfActive(copyDocument);
                    PDFPrintJob job = new PDFPrintJob(Revu.Application.RenderService, PRINT_ID, copyDocument, dimInfo, copyPrintSetup);
                    _previewJob = job;
                    Size requestedSize = copySize;
                    // The view's measured size wins over _previewSize when both sides exceed 1
                    // pixel. The job turns it into the bitmap size.
                    if (PreviewImageWidth > 1d && PreviewImageHeight > 1d)
                    {
                        requestedSize = new Size((int)PreviewImageWidth, (int)PreviewImageHeight);
                    }
                    Size imageSize = job.GetImageSize(requestedSize);
                    PDFBitmapGDI previewBitmap = new PDFBitmapGDI(imageSize.Width, imageSize.Height, PDFPixelFormat.Format32bppArgb);
                    PDFGraphicsGDI graphics = APDFGraphics.FromImage(previewBitmap, APDFGraphicsType.Normal, 1f) as PDFGraphicsGDI;
                    APDFGraphics canvas = graphics;
                    canvas.ResetTransform();
                    canvas.InitializeClip();
                    canvas.Clear(BBColor.Transparent);
                    bool drawn = false;
                    Rectangle clipRect = new Rectangle(0, 0, imageSize.Width, imageSize.Height);
                    int multiPageCount = 1;
                    // Position of the preview page in the list, or 0 when it isn't there.
                    int firstPageIndex = Math.Max(pageList.IndexOf(copyPage.Index), 0);
                    if (copyPrintSetup.PageScaling.PageScale == PageScalingEnum.MultiplePagesPerSheet)
                    {
                        int pagesPerSheet = copyPrintSetup.GetPagesPerSheetCount();
                        int pagePosition = pageList.IndexOf(copyPage.Index);
                        // Rounds down to the sheet's first page: with 4 per sheet and position 6
                        // the sheet starts at 4, and with 10 pages min(4, 6) = 4 pages are drawn.
                        // A page missing from the list gives -1, and -1 - (-1 % 4) is 0, so the
                        // first sheet is drawn.
                        firstPageIndex = pagePosition - pagePosition % pagesPerSheet;
                        multiPageCount = Math.Min(pagesPerSheet, pageList.Count - firstPageIndex);
                    }
                    for (int i = 0; i < multiPageCount; i++)
                    {
                        canvas.SmoothingMode = PDFSmoothingMode.AntiAlias;
                        canvas.InterpolationMode = PDFInterpolationMode.HighQualityBicubic;
                        canvas.PixelOffsetMode = PDFPixelOffsetMode.Half;
                        job.BeginPrint();
                        // Each page goes into its slot i on the same canvas; the last flag marks
                        // the page that completes the sheet.
                        _previewDraw = job.Draw(graphics, pageList[firstPageIndex + i], clipRect, i, i == multiPageCount - 1);
                        drawn = await _previewDraw;
                        _previewDraw = null;
                        if (!drawn)
                        {
                            break;
                        }
                        // Intermediate pages publish a clone, because PreviewImage disposes the
                        // image it replaces and the bitmap is still being drawn into. The final
                        // page hands over the bitmap itself.
                        if (i < multiPageCount - 1)
                        {
                            PreviewImage = previewBitmap.Bitmap.Clone() as Bitmap;
                        }
                        else
                        {
                            PreviewImage = previewBitmap.Bitmap;
                        }
                    }
                    // Only a completed draw updates the cache, so a cancelled draw is redone next
                    // time.
                    if (drawn)
                    {
                        _forcePreviewRefresh = false;
                        _lastPreviewedIndex = copyPage.Index;
                        _lastPreviewedDoc = copyDocument.FileName;
                        _lastPreviewedPrintSetup = copyPrintSetup;
                        _lastPreviewedSize = copySize;
                        if (_requestOneMoreRefresh)
                        {
                            _requestOneMoreRefresh = false;
                            RefreshDisplay();
                            return;
                        }
                        _requestOneMoreRefresh = true;
                        // Outside custom scaling, the scale box shows the percent the draw used.
                        // _updating is raised so this doesn't write to the setup or start another
                        // refresh.
                        if (!CustomScaleEnabled)
                        {
                            bool wasUpdating = _updating;
                            _updating = true;
                            CustomScale = (decimal)_lastPreviewedPrintSetup.DrawScalePercent;
                            _updating = wasUpdating;
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Sets two progress lines: the document number of the total with its file name, and the
        /// page's position in the job's list, such as "Page 3 of 12".
        /// </summary>
        private void UpdateProcessText(Page pPage)
        {
            List<int> pages = _currentJob.PDFPrintSetup.Pages;
            StringBuilder builder = new StringBuilder();
            builder.Append(CoreLoc.Translated.StrPrintingDocument);
            builder.Append(' ');
            builder.Append(_curJobIndex + 1);
            builder.Append(' ');
            builder.Append(CoreLoc.Translated.StrOf);
            builder.Append(' ');
            builder.Append(_printJobs.Count);
            builder.Append(" (");
            builder.Append(Path.GetFileName(_currentJob.Document.FileName));
            builder.Append(')');
            _dialogProgress.Message = builder.ToString();
            builder.Length = 0;
            builder.Append(CoreLoc.Translated.StrPage);
            builder.Append(' ');
            builder.Append(pages.IndexOf(pPage.Index) + 1);
            builder.Append(' ');
            builder.Append(CoreLoc.Translated.StrOf);
            builder.Append(' ');
            builder.Append(pages.Count);
            _dialogProgress.SecondaryMessage = builder.ToString();
        }

        /// <summary>
        /// Runs the jobs in order for the progress dialog. Each page is worth 1 / total pages of
        /// the bar, so 4 + 6 pages give 0.1 each. Pass counters are reset before each job, and a
        /// cancelled job stops the rest.
        /// </summary>
        private void DialogProgressOnProgressProcess(DialogProgressViewModel pDialogProgressProcess)
        {
            try
            {
                int totalPages = 0;
                foreach (PDFPrintJob job in _printJobs)
                {
                    totalPages += job.PDFPrintSetup.Pages.Count;
                }
                _percentPerPage = totalPages > 0 ? 1f / totalPages : 1f;
                _dialogProgress.Progress = 0d;
                _totalPagesCompleted = 0;
                _curJobIndex = 0;
                foreach (PDFPrintJob job in _printJobs)
                {
                    _currentJob = job;
                    job.PDFPrintSetup.PrintPagePassCount = 1;
                    job.PDFPrintSetup.PrintPagePassGridCount = 0;
                    if (job.IsCancelled)
                    {
                        break;
                    }
                    job.Print(Redline.Core.GetInvoker());
                    if (job.IsCancelled)
                    {
                        break;
                    }
                    // Completed pages carry over, so the next job's progress starts where this one
                    // ended.
                    _totalPagesCompleted += job.PDFPrintSetup.Pages.Count;
                    _curJobIndex++;
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Cancels every job, running or not yet started, so the loop above stops at its next
        /// check.
        /// </summary>
        private void DialogProgressOnProgressCancel(DialogProgressViewModel pDialogProgressProcess)
        {
            foreach (PDFPrintJob job in _printJobs)
            {
                job.Cancel();
            }
        }

        /// <summary>
        /// Detached after each run, which makes InitDialogProgress build a fresh view model.
        /// </summary>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgressProcess)
        {
            _dialogProgress.OnProgressProcess -= DialogProgressOnProgressProcess;
            _dialogProgress.OnProgressCancel -= DialogProgressOnProgressCancel;
        }

        /// <summary>
        /// Loading fills the first tenth of a page's share. With 10 pages in all, position 2 of the
        /// first job at progress 0.5 gives (0.05 + 2) * 0.1 = 0.205.
        /// </summary>
        private void DocumentsOnProgressLoad(Page pPage, float pProgress, int pProgressID)
        {
            if (_dialogProgress != null && _currentJob != null && pProgressID == PRINT_ID)
            {
                int pagesDone = _totalPagesCompleted + _currentJob.PDFPrintSetup.Pages.IndexOf(pPage.Index);
                _dialogProgress.Progress = (0.1f * pProgress + pagesDone) * _percentPerPage;
                UpdateProcessText(pPage);
            }
        }

        /// <summary>
        /// Drawing fills the next 0.9 of a page's share, split evenly over the passes. When grid
        /// passes exist it uses only 0.5, leaving 0.6 to 1.0 for flattening. With one pass, pass 0,
        /// progress 0.5 on the first of 10 pages: (0.45 + 0.1 + 0) * 0.1 = 0.055.
        /// </summary>
        private void DocumentsOnProgressDraw(Page pPage, float pProgress, int pProgressID)
        {
            if (_dialogProgress != null && _currentJob != null && pProgressID == PRINT_ID)
            {
                PDFPrintSetup printSetup = _currentJob.PDFPrintSetup;
                if (printSetup == null)
                {
                    return;
                }
                int pass = printSetup.PrintPagePass;
                float passFraction = 1f / printSetup.PrintPagePassCount;
                int gridCount = printSetup.PrintPagePassGridCount;
                int pagesDone = _totalPagesCompleted + printSetup.Pages.IndexOf(pPage.Index);
                if (gridCount > 0)
                {
                    _dialogProgress.Progress = (0.5f * passFraction * (pProgress + pass) + 0.1f + pagesDone) * _percentPerPage;
                }
                else
                {
                    _dialogProgress.Progress = (0.9f * passFraction * (pProgress + pass) + 0.1f + pagesDone) * _percentPerPage;
                }
                UpdateProcessText(pPage);
            }
        }

        /// <summary>
        /// Flattening fills from 0.6 to 1.0 of a page's share. Progress 0.5 on the first of 10
        /// pages gives (0.2 + 0.6) * 0.1 = 0.08.
        /// </summary>
        private void DocumentsOnProgressFlatten(Page pPage, float pProgress, int pProgressID)
        {
            if (_dialogProgress != null && _currentJob != null && pProgressID == PRINT_ID)
            {
                int pagesDone = _totalPagesCompleted + _currentJob.PDFPrintSetup.Pages.IndexOf(pPage.Index);
                _dialogProgress.Progress = (0.4f * pProgress + 0.6f + pagesDone) * _percentPerPage;
                UpdateProcessText(pPage);
            }
        }

        /// <summary>
        /// Builds one job per listed document from a clone of the setup, with that document's pages
        /// and its file name as the job name. It asks for an output file when printing to file,
        /// then runs all jobs under the progress dialog. Progress events are attached once per
        /// distinct Documents object and detached afterwards, and the progress view model is
        /// re-created for the next run.
        /// </summary>
        private void Print()
        {
            List<Documents> documentsList = new List<Documents>();
            _printJobs = new List<PDFPrintJob>();
            foreach (IPageRangeDocItem docItem in FileSelectorViewModel.DocItems)
            {
                PDFPrintSetup printSetup = _currentPrintSetup.Clone();
                printSetup.Pages = docItem.Pages;
                printSetup.JobName = Path.GetFileName(docItem.FileName);
                if (printSetup.PrintToFile)
                {
                    string outputPath;
                    // Repeats until the chosen file is new or can be opened exclusively; a locked
                    // file shows an alert and asks again. Cancelling closes the dialog with None
                    // and prints nothing.
                    while (true)
                    {
                        string suggestedPath = string.Empty;
                        if (_saveAsFileDirectory != null)
                        {
                            suggestedPath = _saveAsFileDirectory;
                        }
                        // Suggests the document's name with a .prn extension in the remembered
                        // folder.
                        string fileName = Path.GetFileName(Path.ChangeExtension(docItem.FileName, ".prn"));
                        suggestedPath = Path.Combine(suggestedPath, fileName);
                        var saveResult = base.DialogService.ShowSaveFile(Title, suggestedPath, PRINT_TO_FILE_FILTER);
                        if (saveResult.Result == BBDialogResult.OK)
                        {
                            outputPath = saveResult.Path;
                        }
                        else
                        {
                            base.RequestClose(BBDialogResult.None);
                            return;
                        }
                        if (_saveAsFileDirectory != null)
                        {
                            _saveAsFileDirectory = Path.GetDirectoryName(outputPath);
                        }
                        if (!File.Exists(outputPath))
                        {
                            break;
                        }
                        try
                        {
                            // Opening with FileShare.None and closing at once checks that no other
                            // program holds the file.
                            File.Open(outputPath, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Close();
                            break;
                        }
                        catch (Exception)
                        {
                            base.DialogService.ShowAlert(Title, outputPath + " " + CoreLoc.Translated.StrIsLockedByAnotherProgramUnableToSave, AlertButtons.Ok, AlertIcons.Error);
                        }
                    }
                    printSetup.PrintToFileJobName = outputPath;
                }
                // Documents shared by several files get their handlers only once.
                if (!documentsList.Contains(docItem.Document.Documents))
                {
                    documentsList.Add(docItem.Document.Documents);
                }
                AnnotationContextDimInfo dimInfo = AnnotationContextDimInfo.CreateIfActive(docItem.Document);
                PDFPrintJob job = new PDFPrintJob(Revu.Application.RenderService, PRINT_ID, docItem.Document, dimInfo, printSetup);
                _printJobs.Add(job);
            }
            try
            {
                // Resets the live setup to the saved preferences after the jobs took their clones.
                // It is skipped on collated passes before the last, so every pass clones the same
                // settings.
                if (_canClearPrintSetup)
                {
                    LoadPreferencesDictionary(_currentPrintSetup);
                }
                foreach (Documents documents in documentsList)
                {
                    documents.OnProgressDraw += DocumentsOnProgressDraw;
                    documents.OnProgressLoad += DocumentsOnProgressLoad;
                    documents.OnProgressFlatten += DocumentsOnProgressFlatten;
                }
                // Starts the progress dialog, whose process handler prints the jobs; the handlers
                // are detached once it returns.
                _dialogProgress.RunProgressTask(false);
                CleanUpProgress(_dialogProgress);
                foreach (Documents documents in documentsList)
                {
                    documents.OnProgressFlatten -= DocumentsOnProgressFlatten;
                    documents.OnProgressLoad -= DocumentsOnProgressLoad;
                    documents.OnProgressDraw -= DocumentsOnProgressDraw;
                }
                InitDialogProgress();
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }
    }
}
