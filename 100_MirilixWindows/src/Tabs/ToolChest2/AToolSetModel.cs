/*
 * Models one tool set as a bindable list of tool-set items, with its own selection, search
 * filtering, loading, saving, locking, scale and layout logic, while subclasses supply item
 * creation, cloning, title, version and scale storage. Items live in _toolSetItems, which
 * ResetItemsCollections and SortToolSetExecute replace while moving the collection-changed handler
 * to the new list; a lazily built ListCollectionView shows only items whose IsFiltered is false.
 * Loading and saving go through an AToolSetFileSource created on first use, and IsLoaded gates
 * ToolSetItems, ToolSetItemsFiltered and most notifications, though recents sets skip the file
 * source and count as loaded. UI actions arrive as relay commands built in the constructor, and
 * property-change notifications keep bound views in step with each state change.
 */
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Windows.Dialogs.ToolSet;
using Mirilix.Windows.Support;
using Mirilix.Windows.Tabs.ToolChest;
using static Mirilix.Windows.Tabs.ToolChest.ToolChestView;
using Mirilix.Windows.Tabs.ToolChest2.BTA;
using Mirilix.Windows.Tabs.ToolChest2.BTX;
using Mirilix.Windows.UI.Themes.Interfaces;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.View.Input;
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using System.Windows.Input;
using Mirilix.Framework.Support;

namespace Mirilix.Windows.Tabs.ToolChest2
{
    using Redline = Mirilix.Framework.Redline;

    // An individual collection of markup items
    public abstract class AToolSetModel : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier, IToolSetModel
    {
        /// <summary>
        /// File names that mark a tool set as My Tools; CheckMytools relativises a path against the
        /// configuration folder and compares the whole result with both names ignoring case, so
        /// either extension qualifies but any leftover folder prefix makes the comparison fail.
        /// </summary>
        public const string MY_TOOLS_FILENAME_BTX = "My Tools.btx";
        public const string MY_TOOLS_FILENAME_BTA = "My Tools.bta";
        /// <summary>
        /// View over _toolSetItems that uses the Filter predicate; it is set to null whenever
        /// _toolSetItems is replaced, so the next read of ToolSetItemsFiltered builds a fresh view
        /// over the current list instead of one bound to a discarded list.
        /// </summary>
        protected ListCollectionView _toolSetItemsFiltered;
        /// <summary>
        /// Backing item list; ToolSetItems_CollectionChanged has to be attached to whichever
        /// instance is current, which ResetItemsCollections and SortToolSetExecute take care of
        /// when they swap it.
        /// </summary>
        protected RangeObservableCollection<AToolSetItemModel> _toolSetItems;
        /// <summary>
        /// Selection typed as object for binding; the code here casts each entry to
        /// AToolSetItemModel, so only items belong in it. Changes to it make this the active tool
        /// set through SelectedItems_CollectionChanged.
        /// </summary>
        private RangeObservableCollection<object> _selectedItems;
        private string _path;
        private bool _hidden;
        /// <summary>
        /// Holds the expanded state; profiles and params store the opposite flag (Collapsed), so it
        /// is negated whenever it is read from them.
        /// </summary>
        private bool _expaned;
        private bool _fromTopLevel;
        private bool _viewSymbol;
        private bool _numbered;
        private bool _myTools;
        private bool _popupOpen;
        /// <summary>
        /// True when a non-empty search hides every item; combined with _hidden in
        /// HiddenOrFiltered.
        /// </summary>
        private bool _isAllFiltered;
        private Image _iconImage;

        protected ToolSetManager _toolSetManager;
        /// <summary>
        /// Offscreen document context created on the first read of Context and dropped by
        /// ResetItemsCollections when its document already holds annotations, so a later read
        /// creates a new one.
        /// </summary>
        private BBCopyItemContext _annotationHostingContext;
        /// <summary>
        /// Loader and saver for the file behind this set; it stays null until LoadFromFile or
        /// SaveToFile creates it, and the dirty, lock, cache and load-status properties read
        /// through it.
        /// </summary>
        protected AToolSetFileSource _toolSetFileSource;
        /// <summary>
        /// Flyout button and its drop down, both built once by the ToolStripDropDownButtonFlyout
        /// getter and reused afterwards.
        /// </summary>
        protected NorraReltripDropDownButton _toolStripDropDownButtonFlyout;
        protected ToolSetToolStripDropDown _toolSetFlyoutDropDown;

        /// <summary>
        /// Subclasses build an item of their own kind from the copy item; name may be left null.
        /// </summary>
        internal abstract AToolSetItemModel CreateToolSetItemModel(BBCopyItem ci, string name = null);
        /// <summary>
        /// Subclasses return a copy; the protected copy constructor below carries over only the
        /// manager, path and a params snapshot.
        /// </summary>
        internal abstract AToolSetModel Clone();

        // Header height based on tileSymbolsView.xaml header height plus toolSetHeader border plus 6 padding bottom
        private const int HEADER_HEIGHT = 39;
        /// <summary>
        /// Pixel constants shared by GetHeight and GetSelectedItemOffset; TITLE_HEIGHT and
        /// DETAIL_PADDING are used only in the detail (non-symbol) layout, TILE_PADDING only for
        /// symbol tiles and the loading row.
        /// </summary>
        private const int TITLE_HEIGHT = 20;
        private const int TILE_PADDING = 6;

        // Tile Size of the tileDetailView.xaml plus 4 padding bottom
        private const int DETAIL_PADDING = 4;

        // Padding between tool sets
        private const int TOOLSET_PADDING = 2;




        /// <summary>
        /// Both the constructor and Restore reset this to 1.0.
        /// </summary>
        public abstract double Version { get; set; }
        public abstract Guid CloudGuid { get; internal set; }
        public abstract bool IsCloudToolSet { get; }
        public abstract string Title { get; set; }
        public abstract bool EnableMarkupScale { get; set; }

        /// <summary>
        /// A null measure means no scale; IsScaleSet and CanRemoveScale test for that, and
        /// RemoveScaleExecute clears it by calling SetScaleMeasure(null).
        /// </summary>
        public abstract DradeZa.Measurement.Measure MeasureScale { get; set; }

        public abstract void SetScaleMeasure(DradeZa.Measurement.Measure pMeasure);

        /// <summary>
        /// Raised by DoToolChestItemAdded and DoToolChestItemUpdated; DuplicateSelectedItems raises
        /// the added event for each clone it inserts.
        /// </summary>
        internal event Action<AToolSetItemModel> ToolChestItemAdded;
        internal event Action<AToolSetItemModel> ToolChestItemUpdated;


        /// <summary>
        /// Copies display flags from the params, marks the set as My Tools from its path,
        /// subscribes to document context events and builds every command; the file source is not
        /// created here, so loading waits for an explicit LoadFromFile call.
        /// </summary>
        public AToolSetModel(ToolSetManager pToolSetManager, string pPath, ToolSetParams pParams)
        {
            _toolSetManager = pToolSetManager;
            // This goes through the abstract setter, so a subclass override runs before the
            // subclass constructor body has initialised its own fields.
            Version = 1.0;
            _path = pPath;
            _myTools = CheckMytools(pPath);
            _numbered = pParams.IsNumbered;
            _hidden = pParams.Hidden;
            _expaned = !pParams.Collapsed;
            _fromTopLevel = pParams.FromTopLevel;
            _viewSymbol = pParams.ViewSymbol;
            _toolSetFileSource = null;
            _isAllFiltered = false;
            _popupOpen = false;

            // Both document events only re-raise IsLegendDocument, whose value depends on which
            // document is active.
            Redline.Core.OnDocumentContextSwitch += OnDocumentContextSwitch;
            Redline.Core.OnDocumentContextClosed += Core_OnDocumentContextClosed;

            EditToolSetCommand = new RelayCommand<object>(EditToolSetExecute, null);
            SetSymbolModeCommand = new RelayCommand<object>(SetSymbolModeExecute, null);
            SetDetailModeCommand = new RelayCommand<object>(SetDetailModeExecute, null);
            ClearSelectionCommand = new RelayCommand<object>(ClearSelectionExecute, null);
            // The scale command is the asynchronous kind because SetScaleExecute awaits the scale
            // dialog helper.
            SetScaleCommand = new RelayCommandAsync<object>(SetScaleExecute, CanSetScale);
            RemoveScaleCommand = new RelayCommand<object>(RemoveScaleExecute, CanRemoveScale);
            ExportToolSetCommand = new RelayCommand<object>(ExportToolSetExecute, null);
            SaveToolSetCommand = new RelayCommand<object>(SaveToolSetExecute, SaveToolSetCanExecute);

            ClearToolSetCommand = new RelayCommand<object>(ClearToolSetExecute, null);
            HideToolSetCommand = new RelayCommand<object>(HideToolSetExecute, null);
            // Conversion is offered only for non-cloud, non-recents sets when the entitlement
            // service reports a non-empty BBID; the entitlement handler below makes this test run
            // again whenever entitlements change.
            ConvertToBTACommand = new RelayCommand<object>(ConvertToBTAExecute, (obj) => !IsCloudToolSet && !IsRecents && !string.IsNullOrEmpty(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService().BBID));
            SetLayerCommand = new RelayCommand<object>(SetLayerExecute, SetLayerCanExecute);
            DeleteSelectedItemsCommand = new RelayCommand<object>(DeleteSelectedItemsExecute, null);
            AddToMyToolsCommand = new RelayCommand<object>(AddToMyToolsExecute, null);
            EditToggleCommand = new RelayCommand<object>(EditToggleExecute, EditToggleCanExecute);
            SortToolSetCommand = new RelayCommand<ToolSetColumnEnum>(SortToolSetExecute, null);
            SetNumberingCommand = new RelayCommand<object>(SetNumberingExecute, SetNumberingCanExecute);
            ToggleLockCommand = new RelayCommand<object>(ToggleLockExecute, null);
            CancelLockCommand = new RelayCommand<object>(CancelLockExecute, null);
            // The mirror of the conversion rule: deleting is offered only for cloud sets, again
            // only with a non-empty BBID.
            DeleteBetaCommand = new RelayCommand<object>(DeleteBetaExecute, (obj) => IsCloudToolSet && !string.IsNullOrEmpty(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService().BBID));

            // Subscribed through a WeakEventListener wrapper; each entitlement change makes the
            // two commands whose CanExecute reads BBID re-evaluate.
            Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService().EntitlementChanged += new EventHandler(new Mirilix.Core.Utilities.Eventing.Weak.WeakEventListener<EventArgs>(
                (o, args) =>
                {
                    ConvertToBTACommand.RaiseCanExecuteChanged();
                    DeleteBetaCommand.RaiseCanExecuteChanged();
                }).HandleEvent);
        }
        /// <summary>
        /// Overwrites the display flags from a saved profile entry without raising property
        /// changes, so bound views refresh only when something else notifies them; title and custom
        /// icon are taken only for ordinary sets, because My Tools and recents keep their own.
        /// </summary>
        public virtual void ApplyConfig(ToolSetProfileConfigItem toolSetProfileConfigItem)
        {
            _numbered = toolSetProfileConfigItem.IsNumbered;
            _hidden = toolSetProfileConfigItem.Hidden;
            _expaned = !toolSetProfileConfigItem.Collapsed;
            _fromTopLevel = toolSetProfileConfigItem.FromTopLevel;
            _viewSymbol = toolSetProfileConfigItem.ViewSymbol;

            if (!IsMyTools && !IsRecents)
            {
                Title = toolSetProfileConfigItem.Title;
                CustomIcon = toolSetProfileConfigItem.CustomIcon;
            }
        }


        /// <summary>
        /// Runs from the constructor, so the value is fixed by the initial path; Restore copies it,
        /// but changing FilePath later does not recompute it.
        /// </summary>
        bool CheckMytools(string path)
        {
            path = ProcessRelative(true, path);
            return string.Compare(path, MY_TOOLS_FILENAME_BTX, true) == 0 || string.Compare(path, MY_TOOLS_FILENAME_BTA, true) == 0;
        }

        /// <summary>
        /// Starts a fresh model from another set's manager, path and a params snapshot; items, the
        /// file source and the selection are not carried over.
        /// </summary>
        protected AToolSetModel(AToolSetModel pFrom) : this(pFrom.ToolSetManager, pFrom._path, pFrom.Params)
        {

        }

        /// <summary>
        /// Replaces the item and selection collections, marshalling to the main thread when a list
        /// already exists and the caller is off it. The old list is cleared before its handler is
        /// detached, the filtered view is dropped so it is rebuilt over the new list, and each
        /// swapped collection raises its property so bindings re-read it.
        /// </summary>
        internal void ResetItemsCollections(RangeObservableCollection<AToolSetItemModel> pToolSetItems = null)
        {
            var mainThreadInvoker = Redline.Core.GetInvoker();
            // The first call, made while no list exists yet, runs on whatever thread calls it.
            if (_toolSetItems != null && mainThreadInvoker != null && mainThreadInvoker.InvokeRequired)
            {
                mainThreadInvoker.Invoke(() => ResetItemsCollections(pToolSetItems));
                return;
            }
            // need to check _annotationHostingContext isn't empty else event tracker breaks
            if (_annotationHostingContext?.Document?.Annotations?.Any() == true)
            {
                _annotationHostingContext = null;
            }

            if (_toolSetItems != null)
            {
                _toolSetItems.Clear();
                _toolSetItems.CollectionChanged -= ToolSetItems_CollectionChanged;
            }

            // A null argument yields a new empty list; a passed list is assigned directly, so the
            // caller and this model then share the same instance.
            _toolSetItems = pToolSetItems ?? new RangeObservableCollection<AToolSetItemModel>();
            _toolSetItems.CollectionChanged += ToolSetItems_CollectionChanged;

            RaisePropertyChanged(nameof(ToolSetItems));

            _toolSetItemsFiltered = null;
            RaisePropertyChanged(nameof(ToolSetItemsFiltered));


            if (_selectedItems != null)
            {
                _selectedItems.Clear();
                _selectedItems.CollectionChanged -= SelectedItems_CollectionChanged;
            }
            // The selection is always a new empty collection, even when an item list is passed in,
            // so callers have to reselect afterwards if needed.
            _selectedItems = new RangeObservableCollection<object>();
            _selectedItems.CollectionChanged += SelectedItems_CollectionChanged;

            RaisePropertyChanged(nameof(SelectedItems));
        }

        /// <summary>
        /// Same feature-flag and 64-bit checks that ConvertToBTAExecute repeats before converting.
        /// </summary>
        public bool IsBTAAllowed
        {
            get => Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.ToolSetHasImages] && RuntimeInformation.ProcessArchitecture == Architecture.X64;
        }


        /// <summary>
        /// Predicate for the filtered view: keeps an entry unless it is an item whose IsFiltered is
        /// true, so nulls and non-item objects stay visible.
        /// </summary>
        private bool Filter(object obj)
        {
            return !((obj as AToolSetItemModel)?.IsFiltered ?? false);
        }

        /// <summary>
        /// Ignored until the set counts as loaded, so items added while it is still loading neither
        /// mark it dirty nor notify. Add and Remove mark it dirty; Move also renumbers every item;
        /// Replace only notifies the new items; Reset does nothing. LayerFeatureTitle is re-raised
        /// after every change seen while loaded.
        /// </summary>
        private void ToolSetItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (IsLoaded)
            {
                switch (e.Action)
                {
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                        SetDirty();
                        if (e.NewItems != null)
                            foreach (AToolSetItemModel item in e.NewItems)
                            {
                                item.NotifyToolSetsChanged();
                            }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                        HandleMoveEvent(e);
                        // Numbers follow position (SelectDown treats ItemNumber minus one as a
                        // list index), so after a move every item, not only the moved one, is told
                        // its number may have changed.
                        ApplyToAll(x => x.NotifyNumberChanged());
                        SetDirty();
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                        if (e.NewItems != null)
                            foreach (AToolSetItemModel item in e.NewItems)
                            {
                                item.NotifyToolSetsChanged();
                            }
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                        if (e.OldItems != null)
                            foreach (AToolSetItemModel item in e.OldItems)
                            {
                                item.NotifyToolSetsChanged();
                            }
                        SetDirty();
                        break;
                    case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    default:
                        break;
                }
                RaisePropertyChanged(nameof(LayerFeatureTitle));
            }
        }
        // Overriden to handle move events without an exception
        protected virtual void HandleMoveEvent(System.Collections.Specialized.NotifyCollectionChangedEventArgs args) { }

        /// <summary>
        /// Re-raised because the legend state depends on the newly active document.
        /// </summary>
        private void OnDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            RaisePropertyChanged(nameof(IsLegendDocument));
        }

        private void Core_OnDocumentContextClosed(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            RaisePropertyChanged(nameof(IsLegendDocument));
        }

        #region Set

        /// <summary>
        /// Copies another set's state into this one; its item list is adopted through
        /// ResetItemsCollections, so both models reference the same list afterwards, and the
        /// selection starts empty. The custom icon, file source, filter state and scale are not
        /// copied.
        /// </summary>
        internal void Restore(AToolSetModel pSourceToolSet)
        {
            _toolSetManager = pSourceToolSet.ToolSetManager;
            ResetItemsCollections(pSourceToolSet._toolSetItems);

            Version = 1.0;
            Title = pSourceToolSet.Title;
            _path = pSourceToolSet._path;
            _numbered = pSourceToolSet._numbered;
            _myTools = pSourceToolSet._myTools;

            _hidden = pSourceToolSet._hidden;
            _expaned = pSourceToolSet._expaned;
            _fromTopLevel = pSourceToolSet._fromTopLevel;
            _viewSymbol = pSourceToolSet._viewSymbol;

            // A null property name asks bindings to re-read every property of this object.
            RaisePropertyChanged(null);
        }

        #endregion Set

        #region Properties

        /// <summary>
        /// Both timings fall back to zero when no file source exists yet.
        /// </summary>
        public TimeSpan LoadTime => _toolSetFileSource?.LoadTime ?? TimeSpan.Zero;
        public TimeSpan FileOpenTime => _toolSetFileSource?.FileOpenTime ?? TimeSpan.Zero;

        /// <summary>
        /// Key hashed from the file path, or from the title when there is no path, then encoded as
        /// Base64; two path-less sets with the same title therefore share a key, and renaming such
        /// a set changes it.
        /// </summary>
        public string KeyID
        {
            get
            {
                var src = string.Empty;
                if (!string.IsNullOrEmpty(_path))
                {
                    src = _path;
                }
                else
                {
                    src = this.Title;
                }
                return Convert.ToBase64String(Mirilix.Utilities.Cryptography.BBMD5.ComputeHash(DradeZa.Util.PDFUtil.StrToByte(src)));
            }
        }

        /// <summary>
        /// Loading takes precedence over the offline (cached) suffix; a set that is neither shows
        /// the bare title.
        /// </summary>
        public string TitleAndStatus
        {
            get
            {
                if (IsLoading)
                {
                    return $"{Title} ({Core.Localization.CoreLoc.Translated.StrLoading})";
                }
                else if (IsCached)
                {
                    return $"{Title} ({Core.Localization.CoreLoc.Translated.StrOffline})";
                }
                return Title;
            }
        }

        /// <summary>
        /// Recents sets and sets whose load succeeded or never started show no status; only loading
        /// and error states produce text.
        /// </summary>
        public string Status
        {
            get
            {
                if (!IsRecents)
                {
                    switch (_toolSetFileSource.LoadStatus)
                    {
                        case ToolSetLoadStatus.Loading:
                            return Core.Localization.CoreLoc.Translated.StrLoading;
                        case ToolSetLoadStatus.Error:
                            return Core.Localization.CoreLoc.Translated.StrErrorLoadingToolSet;
                        case ToolSetLoadStatus.Success:
                        case ToolSetLoadStatus.None:
                        default:
                            return string.Empty;
                    }
                }
                return string.Empty;
            }
        }
        public ToolSetLoadStatus StatusEnum => _toolSetFileSource.LoadStatus;

        /// <summary>
        /// Offline suffix only, without the loading check of TitleAndStatus, and it also copes with
        /// a missing file source.
        /// </summary>
        public string GetDisplayTitle()
        {
            if (_toolSetFileSource?.IsCached ?? false)
            {
                return $"{Title} ({Core.Localization.CoreLoc.Translated.StrOffline})";
            }
            return Title;
        }

        public virtual string IconImageName
        {
            get
            {
                if (IsMyTools)
                    return "MyTools";
                return "ToolSet";
            }
        }

        /// <summary>
        /// Recents sets bypass the file source, so they always count as loaded and never as loading
        /// or failed; every other set reads the file source status.
        /// </summary>
        public bool IsLoading => !IsRecents && _toolSetFileSource.LoadStatus == ToolSetLoadStatus.Loading;
        public bool IsLoaded => IsRecents || _toolSetFileSource.LoadStatus == ToolSetLoadStatus.Success;
        public bool IsLoadError => !IsRecents && _toolSetFileSource.LoadStatus == ToolSetLoadStatus.Error;


        /// <summary>
        /// Base versions read false and discard every write; only an overriding subclass gives
        /// these settings meaning.
        /// </summary>
        public virtual bool RecentsPropertiesMode { get => false; set { return; } }
        public virtual bool RecentsMax12 { get => false; set { return; } }
        public virtual bool RecentsMax18 { get => false; set { return; } }
        public virtual bool RecentsMax24 { get => false; set { return; } }
        public virtual bool RecentsMax30 { get => false; set { return; } }

        /// <summary>
        /// Setting the icon raises no change notification, so bound images refresh only when
        /// something else notifies.
        /// </summary>
        public Image CustomIcon
        {
            get => _iconImage;
            set
            {
                _iconImage = value;
            }
        }

        /// <summary>
        /// Every item in the backing list is notified, whether or not the set is loaded, because
        /// item display depends on the numbered flag; SetNumberingExecute keeps at most one set
        /// numbered by switching all others off.
        /// </summary>
        public bool IsNumbered
        {
            get => _numbered;
            set
            {
                if (_numbered != value)
                {
                    _numbered = value;
                    RaisePropertyChanged(nameof(IsNumbered));
                    if (_toolSetItems != null)
                        foreach (var item in _toolSetItems)
                        {
                            item.NotifyToolSetsChanged();
                        }
                }
            }
        }

        /// <summary>
        /// Analytics record every change of the popup state, closing as well as opening.
        /// </summary>
        public bool PopupOpen
        {
            get => _popupOpen;
            set
            {
                if (_popupOpen != value)
                {
                    _popupOpen = value;
                    RaisePropertyChanged(nameof(PopupOpen));
                    _toolSetManager?.Analytics.EventTrack(AnalyticsCategory.Revu, "ToolSetFlyout");
                }

            }
        }

        public bool HiddenOrFiltered => _hidden || _isAllFiltered;

        /// <summary>
        /// The test _hidden == value means the requested visibility differs from the current one.
        /// Showing a set that has neither loaded nor started loading starts an asynchronous load,
        /// the manager is told of every real change, and hiding a numbered set turns numbering off
        /// and asks the chest view model to check numbering across sets.
        /// </summary>
        public bool ShowToolSet
        {
            get => !_hidden;
            set
            {
                if (_hidden == value)
                {
                    _hidden = !value;
                    RaisePropertyChanged(nameof(ShowToolSet));
                    RaisePropertyChanged(nameof(HiddenOrFiltered));
                    if (!_hidden && !IsLoaded && !IsLoading)
                    {
                        // LoadFromFile in its default asynchronous mode hands back an unstarted
                        // task, so it is started here.
                        LoadFromFile()?.Start();
                    }
                    _toolSetManager.ToolSetVisiblityChanged(this);
                    if (_hidden && IsNumbered)
                    {
                        IsNumbered = false;
                        _toolSetManager.DockTabToolChestViewModel.CheckOneIsNumbered();
                    }
                }
            }
        }

        /// <summary>
        /// The flyout is offered only while the set is collapsed.
        /// </summary>
        public virtual bool ShowFlyout => !IsExpanded;

        /// <summary>
        /// Besides its own change, ShowToolSet and HiddenOrFiltered are raised so views that hide
        /// fully filtered sets update.
        /// </summary>
        public bool IsAllFiltered
        {
            get => _isAllFiltered;
            set
            {
                if (_isAllFiltered != value)
                {
                    _isAllFiltered = value;
                    RaisePropertyChanged(nameof(IsAllFiltered));
                    RaisePropertyChanged(nameof(ShowToolSet));
                    RaisePropertyChanged(nameof(HiddenOrFiltered));
                }
            }
        }


        /// <summary>
        /// Expanding closes an open popup, since the items are then shown inline, and lets each
        /// item re-check its annotation image for the new layout.
        /// </summary>
        public bool IsExpanded
        {
            get => _expaned;
            set
            {
                if (_expaned != value)
                {
                    _expaned = value;
                    RaisePropertyChanged(nameof(IsExpanded));
                    RaisePropertyChanged(nameof(ShowFlyout));
                    if (_expaned && _popupOpen)
                        PopupOpen = false;
                    CheckAnnotImage();
                }
            }
        }

        /// <summary>
        /// Only loaded sets ask their items to re-check images, so nothing runs for a list that is
        /// still filling.
        /// </summary>
        private void CheckAnnotImage()
        {
            if (_toolSetItems != null && IsLoaded)
            {
                foreach (var item in _toolSetItems)
                {
                    item.CheckAnnotImage();
                }
            }
        }

        /// <summary>
        /// Recents and My Tools always report true; the setter only stores the flag for ordinary
        /// sets.
        /// </summary>
        public bool FromTopLevel
        {
            get => _fromTopLevel || IsRecents || IsMyTools;
            set
            {
                if (_fromTopLevel != value)
                {
                    _fromTopLevel = value;
                    RaisePropertyChanged(nameof(FromTopLevel));
                    RaisePropertyChanged(nameof(InTopLevelStr));
                }
            }
        }

        /// <summary>
        /// Localized "yes" for top-level, recents and My Tools sets, otherwise an empty string for
        /// the grid cell.
        /// </summary>
        public string InTopLevelStr => InTopLevel || IsRecents || IsMyTools ? Core.Localization.CoreLoc.Translated.StrYes : string.Empty;

        /// <summary>
        /// The value is stored by the application tool set manager, not in this object; the setter
        /// always raises changes, even when the value is unchanged, and clearing it also clears
        /// _fromTopLevel.
        /// </summary>
        public bool InTopLevel
        {
            get => Revu.Application.ToolSetManager.GetInTopLevel(this);
            set
            {
                Revu.Application.ToolSetManager.SetInTopLevel(this, value);
                if (!value)
                    _fromTopLevel = false;
                RaisePropertyChanged(nameof(InTopLevel));
                RaisePropertyChanged(nameof(InTopLevelStr));
                
            }
        }

        /// <summary>
        /// Switches between symbol tiles and the detail grid; image sizes, the selection and each
        /// item's selection state are re-announced so the newly shown layout draws the current
        /// selection.
        /// </summary>
        public bool ViewSymbol
        {
            get => _viewSymbol;
            set
            {
                if (_viewSymbol != value)
                {
                    _viewSymbol = value;
                    RaisePropertyChanged(nameof(ViewSymbol));
                    NotifyImageSizeUpdate();
                    RaisePropertyChanged(nameof(SelectedItems));
                    if (IsLoaded && ToolSetItems != null)
                        foreach (var item in ToolSetItems)
                        {
                            item.NotifySelectionChanged();
                        }
                }
            }
        }

        /// <summary>
        /// Sizes come from the shared chest view model, so all tool sets use the same tile
        /// dimensions.
        /// </summary>
        public int ImageSize => _toolSetManager.DockTabToolChestViewModel.ImageSize;
        public int ImageSize3 => _toolSetManager.DockTabToolChestViewModel.ImageSize3;
        public int ImageSizeSmall => _toolSetManager.DockTabToolChestViewModel.ImageSizeSmall;
        public int MinRowHeight => _toolSetManager.DockTabToolChestViewModel.MinRowHeight;

        /// <summary>
        /// Nothing is raised for a set that is not loaded yet, because it has no tiles to resize.
        /// </summary>
        public void NotifyImageSizeUpdate()
        {
            if (IsLoaded)
            {
                RaisePropertyChanged(nameof(ImageSize));
                RaisePropertyChanged(nameof(ImageSizeSmall));
                RaisePropertyChanged(nameof(MinRowHeight));
                CheckAnnotImage();
            }
        }

        /// <summary>
        /// Only visible, loaded sets refresh their column headers and every item's cells; hidden
        /// sets pick up column changes when they are next shown.
        /// </summary>
        internal void NotifyDetailColumnUpdate()
        {
            if (ShowToolSet && IsLoaded)
            { 
                RaisePropertyChanged(nameof(Column1));
                RaisePropertyChanged(nameof(Column2));
                RaisePropertyChanged(nameof(Column3));
                RaisePropertyChanged(nameof(Column4));

                if (_toolSetItems != null)
                    foreach (var item in _toolSetItems)
                    {
                        item.NotifyDetailCellsUpdate(ToolSetColumnEnum.All);
                    }
            }
        }

        /// <summary>
        /// Lets views re-read the lock state after it changes in the file source.
        /// </summary>
        internal void NotifyIsLockedUpdated()
        {
            RaisePropertyChanged(nameof(IsLockedByMe));
        }

        /// <summary>
        /// Column definitions are shared by every set through the chest view model.
        /// </summary>
        public ToolSetColumnModel Column1 => _toolSetManager.DockTabToolChestViewModel.Column1;
        public ToolSetColumnModel Column2 => _toolSetManager.DockTabToolChestViewModel.Column2;
        public ToolSetColumnModel Column3 => _toolSetManager.DockTabToolChestViewModel.Column3;
        public ToolSetColumnModel Column4 => _toolSetManager.DockTabToolChestViewModel.Column4;

        public ITheme ToolSetItemTheme => _toolSetManager.DockTabToolChestViewModel.ToolSetItemTheme;

        // Commands

        public RelayCommand<object> EditToolSetCommand { get; }
        public RelayCommand<object> SetSymbolModeCommand { get; }
        public RelayCommand<object> SetDetailModeCommand { get; }
        public RelayCommand<object> ClearSelectionCommand { get; }
        public RelayCommandAsync<object> SetScaleCommand { get; }
        public RelayCommand<object> RemoveScaleCommand { get; }
        public RelayCommand<object> ExportToolSetCommand { get; }
        public RelayCommand<object> SaveToolSetCommand { get; }
        public RelayCommand<object> ClearToolSetCommand { get; }
        public RelayCommand<object> HideToolSetCommand { get; }
        public RelayCommand<object> ConvertToBTACommand { get; }
        public RelayCommand<object> DeleteBetaCommand { get; }
        public RelayCommand<object> SetLayerCommand { get; }
        public RelayCommand<object> DeleteSelectedItemsCommand { get; }
        public RelayCommand<object> AddToMyToolsCommand { get; }
        public RelayCommand<object> EditToggleCommand { get; }
        public RelayCommand<object> SetNumberingCommand { get; }
        public RelayCommand<ToolSetColumnEnum> SortToolSetCommand { get; }
        public RelayCommand<object> ToggleLockCommand { get; }
        public RelayCommand<object> CancelLockCommand { get; }

        public RangeObservableCollection<object> SelectedItems
        {
            get => _selectedItems;
            set
            {
                if (_selectedItems != value)
                {
                    _selectedItems = value;
                    RaisePropertyChanged(nameof(SelectedItems));
                }
            }
        }

        /// <summary>
        /// The selection is copied before clearing so each formerly selected item can refresh after
        /// it is already out of the selection; the clear itself fires
        /// SelectedItems_CollectionChanged, making this the active set.
        /// </summary>
        internal void ClearSelection()
        {
            if (SelectedItems?.Count > 0)
            {
                var selected = _selectedItems.ToArray();
                _selectedItems.Clear();

                foreach (AToolSetItemModel item in selected)
                {
                    item.NotifySelectionChanged();
                }
            }
        }

        /// <summary>
        /// The selection is copied into a typed list first, so deleting is driven from a list that
        /// later changes to the selection cannot disturb.
        /// </summary>
        public void DeleteSelectedItems()
        {
            if (SelectedItems?.Count > 0)
            {
                List<AToolSetItemModel> items = new List<AToolSetItemModel>(_selectedItems.Count);

                foreach (AToolSetItemModel item in _selectedItems)
                {
                    items.Add(item);
                }
                DeleteItems(items);
            }
        }

        /// <summary>
        /// Null or empty lists return without asking. After a Yes answer the current interaction is
        /// reset and the canvas refreshed before any item is deleted; deletions are batched with
        /// item notifications suspended, then the filter is reapplied, the default interaction
        /// restored without stealing focus, and the set marked dirty.
        /// </summary>
        public void DeleteItems(List<AToolSetItemModel> pToolSetItems)
        {
            if (pToolSetItems?.Count > 0)
            {
                var alert = new Mirilix.Revu.ViewModel.Core.MessageBoxViewModel(Core.Localization.CoreLoc.Translated.StrDeleteToolSetItems, Core.Localization.CoreLoc.Translated.StrAreYouSureToolSetItems, Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.YesNo, Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Question);

                if (_toolSetManager?.DockTabToolChestViewModel?.DialogService.ShowModal(alert) == Core.Utilities.GUI.BBDialogResult.Yes)
                {
                    Redline.Core.InputManager.CurrentInteraction.Reset();
                    Redline.Core.ActiveDocumentCanvas.Refresh();

                    _toolSetItems.SuspendNotification();
                    foreach (AToolSetItemModel item in pToolSetItems)
                    {
                        item.DeleteItem();
                    }
                    _toolSetItems.ResumeNotification();

                    RefreshToolSetItemsFilter();

                    Redline.Core.InputManager.SetSkipFocusOnInteractionChange();
                    Redline.Core.InputManager.SetDefaultInteraction();

                    SetDirty();
                    RaisePropertyChanged(nameof(ShowFlyout));
                }
            }
        }


        /// <summary>
        /// Any selection change makes this the active tool set and re-evaluates the edit toggle
        /// command through the main-thread invoker.
        /// </summary>
        private void SelectedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            _toolSetManager.DockTabToolChestViewModel.SetActiveToolSet(this);
            EditToggleCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
        }

        /// <summary>
        /// Re-adds the current selection in its existing order, with reports errors logged. Locks
        /// are taken selection first, then items, the same order SelectItem uses, so the two
        /// methods cannot deadlock against each other.
        /// </summary>
        internal void Reselect()
        {
            if ((_toolSetItems == null) || (_selectedItems == null) || (_selectedItems.Count == 0)) return;

            lock (_selectedItems)
            {
                lock (_toolSetItems)
                {
                    try
                    {
                        _selectedItems.SuspendNotification();

                        var selectedItemsBackup = _selectedItems.ToList();
                        _selectedItems?.Clear();
                        _selectedItems.AddRange(selectedItemsBackup);
                    }
                    catch (Exception e)
                    {
                        DradeZa.Util.PDFUtil.Report.Err(e);
                    }
                    finally
                    {
                        _selectedItems.ResumeNotification();
                    }
                }
            }
        }

        /// <summary>
        /// Applies click-style selection from the live keyboard state: a plain click replaces the
        /// selection (a right-click on an already selected item keeps it), Ctrl toggles the clicked
        /// item, and Shift selects the range from the last selected entry to the clicked one. Each
        /// newly added item gets Editable from the lock state. deselectedItems begins as a snapshot
        /// of the old selection, and every entry left in it is notified at the end.
        /// </summary>
        public void SelectItem(AToolSetItemModel pToolSetItem, bool pRightClick = false)
        {
            try
            {
                if (_toolSetItems == null) return;

                bool isCtrlPressed = (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl));
                bool isShiftPressed = (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));

                lock (_selectedItems)
                {
                    lock (_toolSetItems)
                    {
                        try
                        {
                            _selectedItems.SuspendNotification();

                            var deselectedItems = _selectedItems.ToList();
                            if (!isCtrlPressed && !isShiftPressed) // clear all if not shift or control held
                            {
                                // Keeping the selection on a right-click over a selected item lets
                                // a context menu act on the whole multi-selection.
                                if (!pRightClick || !_selectedItems.Contains(pToolSetItem))
                                    _selectedItems?.Clear();
                            }

                            // When Shift and Ctrl are both held, this Shift branch wins and Ctrl
                            // is ignored.
                            if (isShiftPressed)
                            {
                                if (_selectedItems.Count > 0) // if previous items are selected then add top down 
                                {
                                    var lastItem = _selectedItems.Last() as AToolSetItemModel;
                                    var lastItemIndex = _toolSetItems.IndexOf(lastItem);
                                    var pToolSetItemIndex = _toolSetItems.IndexOf(pToolSetItem);

                                    var step = lastItemIndex < pToolSetItemIndex
                                        ? 1
                                        : -1;
                                    // Walks from the last selected index to the clicked one
                                    // inclusive. Example: last at 5 and clicked at 2 gives step -1
                                    // and visits 5, 4, 3, 2, stopping at 1; when both indices are
                                    // equal the body runs exactly once.
                                    for (int idx = lastItemIndex; idx != pToolSetItemIndex + step; idx += step)
                                    {
                                        var pAnnotItem = _toolSetItems[idx];
                                        if (!_selectedItems.Contains(pAnnotItem))
                                        {
                                            pAnnotItem.Editable = IsLockedByMe;
                                            // use 0 instead of trying to use the correct index.
                                            // When dragging up, index of should be 0 + idx, but that offset cause
                                            // an ordering mismatch from the actual presentation order in datagrid.
                                            // See SELTOOLSET-253
                                            _selectedItems.Insert(0, pAnnotItem);
                                            // Items entering the range are notified here; items
                                            // already selected inside it are only taken out of the
                                            // deselection snapshot.
                                            pAnnotItem?.NotifySelectionChanged();
                                        }

                                        deselectedItems.Remove(pAnnotItem);
                                    }

                                    // Whatever remains in the snapshot lies outside the range, so
                                    // a Shift-click trims the selection to exactly that range.
                                    foreach (AToolSetItemModel deselectItem in deselectedItems)
                                    {
                                        _selectedItems.Remove(deselectItem);
                                        deselectItem.NotifySelectionChanged();
                                    }
                                }
                                else
                                {
                                    // Shift with nothing selected yet simply selects the clicked
                                    // item.
                                    pToolSetItem.Editable = IsLockedByMe;
                                    _selectedItems.Add(pToolSetItem);
                                }
                            }
                            else if (isCtrlPressed)
                            {
                                // Ctrl toggles; a removed item is added to the deselection list so
                                // it is notified with the others.
                                if (_selectedItems.Contains(pToolSetItem))
                                {
                                    deselectedItems.Add(pToolSetItem);
                                    _selectedItems.Remove(pToolSetItem);
                                }
                                else
                                {
                                    pToolSetItem.Editable = IsLockedByMe;
                                    _selectedItems.Add(pToolSetItem);
                                }
                            }
                            else
                            {
                                // A plain click adds the item unless it is already present, which
                                // only happens in the right-click case above.
                                if (!_selectedItems.Contains(pToolSetItem))
                                {
                                    pToolSetItem.Editable = IsLockedByMe;
                                    _selectedItems.Add(pToolSetItem);
                                }
                            }

                            // The clicked item is notified in every branch, whether it ended up
                            // selected or not.
                            pToolSetItem?.NotifySelectionChanged();
                            foreach (var deselectItem in deselectedItems)
                            {
                                (deselectItem as AToolSetItemModel)?.NotifySelectionChanged();
                            }
                        }
                        finally
                        {
                            _selectedItems.ResumeNotification();
                        }
                    }
                }
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Base sets are never recents; the flag is virtual so a subclass can change it.
        /// </summary>
        public virtual bool IsRecents => false;

        public virtual bool IsMyTools => _myTools;

        /// <summary>
        /// When the set is registered as top level, the registration is cleared under the old path
        /// and set again after the change, so it follows the new path; otherwise only the path
        /// changes.
        /// </summary>
        public string FilePath
        {
            get => _path;
            set
            {
                if (_path != value)
                {
                    bool topLevel = Revu.Application.ToolSetManager.GetInTopLevel(this);
                    if (topLevel)
                    {
                        Revu.Application.ToolSetManager.SetInTopLevel(this, false); // clean up old value
                    }

                    _path = value;

                    if (topLevel) // resave out new path
                    {
                        Revu.Application.ToolSetManager.SetInTopLevel(this, true);
                    }
                    RaisePropertyChanged(nameof(FilePath));
                }
            }
        }

        /// <summary>
        /// My Tools resolves against the preference location and every other set against the
        /// configuration folder; RelativePath and ProcessRelative always use the configuration
        /// folder, even for My Tools.
        /// </summary>
        public string FullPath => _myTools ? Win32Util.GetFullPath(Mirilix.Core.Utilities.Redline.PreferenceCan.PREFERENCE_LOCATION_PATH, _path) : Win32Util.GetFullPath(Revu.Application.ConfigurationPath, _path);
        public bool IsPathRelative => !Path.IsPathRooted(_path);
        public string RelativePath => Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, _path);
        /// <summary>
        /// Converts FilePath, or the override path when given, to a path relative to the
        /// configuration folder or to a full path under it.
        /// </summary>
        public string ProcessRelative(bool pRelative, string pOverridePath = null)
        {
            if (pRelative)
            {
                return Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, pOverridePath ?? FilePath);
            }
            else
            {
                return Win32Util.GetFullPath(Revu.Application.ConfigurationPath, pOverridePath ?? FilePath);
            }
        }

        /// <summary>
        /// Removes invalid file name characters from the title one at a time, appends the override
        /// extension, else the file source's extension, else the default, and places the result in
        /// the configuration folder. Example: "Plan: A/B" becomes "Plan AB" plus the extension; a
        /// title made only of invalid characters leaves just the extension.
        /// </summary>
        public string BuildPathFromTitle(bool pRelative, string pOverrideExt = null)
        {
            string title = Title;
            var invalidFileNameChars = Path.GetInvalidFileNameChars();
            int invalidIndex = -1;
            while ((invalidIndex = title.IndexOfAny(invalidFileNameChars)) >= 0)
            {
                title = title.Remove(invalidIndex, 1);
            }

            string newPath = Path.Combine(Revu.Application.ConfigurationPath, title + (pOverrideExt ?? _toolSetFileSource?.Extension ?? AToolSetFileSource.DefaultExtation));
            newPath = ProcessRelative(pRelative, newPath);
            return newPath;
        }

        /// <summary>
        /// Any non-null measure counts as set.
        /// </summary>
        public bool IsScaleSet => MeasureScale != null;

        /// <summary>
        /// Null until the set is loaded, so loops through ToolSetItems (ApplyToAll, RegisterItems,
        /// the filter methods) do nothing before then, while methods that use _toolSetItems
        /// directly still see the raw list.
        /// </summary>
        public RangeObservableCollection<AToolSetItemModel> ToolSetItems => IsLoaded ? _toolSetItems : null;

        /// <summary>
        /// Built on first read once the set is loaded and cached until the list is replaced; before
        /// loading it returns null so bindings show nothing.
        /// </summary>
        public ListCollectionView ToolSetItemsFiltered
        {
            get
            {
                if (IsLoaded && _toolSetItems != null)
                {
                    if (_toolSetItemsFiltered == null)
                    {
                        _toolSetItemsFiltered = new ListCollectionView(_toolSetItems);
                        _toolSetItemsFiltered.Filter = Filter;
                    }

                    return _toolSetItemsFiltered;
                }
                return null;
            }
        }

        /// <summary>
        /// Created on first read, so the title and path at that moment decide the temporary
        /// document's name and identifier.
        /// </summary>
        public BBCopyItemContext Context
        {
            get
            {
                if (_annotationHostingContext == null)
                {
                    _annotationHostingContext = CreateAnnotationHostingContext(Title, _path);
                }

                return _annotationHostingContext;
            }
        }

        public bool IsCached => _toolSetFileSource?.IsCached ?? false;


        public ToolSetManager ToolSetManager => _toolSetManager;

        /// <summary>
        /// Dirty and lock states come from the file source and read false when none exists.
        /// </summary>
        public bool IsDirty => _toolSetFileSource?.IsDirty ?? false;
        public bool IsLockable => _toolSetFileSource?.IsLockable ?? false;
        public virtual bool IsLockedByMe
        {
            get => _toolSetFileSource?.IsLockedByMe ?? false;
            set
            {
                if (_toolSetFileSource != null && IsLockedByMe != value)
                {
                    _toolSetFileSource.IsLockedByMe = value;
                    RaisePropertyChanged(nameof(IsLockedByMe));
                }
            }
        }

        /// <summary>
        /// The lock control appears once the set has loaded, for lockable files and for cached
        /// (offline) ones, where ToggleLockExecute reloads instead of locking.
        /// </summary>
        public bool ShowLock => (IsLockable || IsCached) && IsLoaded;

        #endregion Properties

        /// <summary>
        /// Without a file source the answer is true, so item insertion proceeds without locking.
        /// </summary>
        public bool AskForLock() => _toolSetFileSource?.AskForLock() ?? true;

        /// <summary>
        /// The save command is re-evaluated through the main-thread invoker because
        /// SaveToolSetCanExecute reads IsDirty.
        /// </summary>
        public void SetDirty()
        {
            _toolSetFileSource?.SetDirty();
            SaveToolSetCommand?.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
        }

        public void ResetDirty()
        {
            _toolSetFileSource?.ResetDirty();
            SaveToolSetCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
        }

        /// <summary>
        /// Hidden sets are skipped and report false, as do sets without a file source; otherwise
        /// the file source's answer is returned.
        /// </summary>
        internal virtual bool UpdateTimeStamp()
        {
            if (_hidden)
                return false; // Don't check if hidden

            return _toolSetFileSource?.UpdateTimeStamp() ?? false;
        }


        /// <summary>
        /// Recents sets return null. The file source is created on first use and its Load task
        /// returned. In asynchronous mode the task comes back unstarted and callers start it;
        /// otherwise it is started here and awaited, for at most pMaxSyncWait milliseconds when
        /// positive or until it finishes, and a timed-out wait returns the still-running task.
        /// </summary>
        public Task LoadFromFile(bool pAsyncLoad = true, bool pForceReload = false, int pMaxSyncWait = 0)
        {
            if (IsRecents)
                return null;

            if (_toolSetFileSource == null)
            {
                _toolSetFileSource = AToolSetFileSource.Create(this, false);
            }
            var task = _toolSetFileSource?.Load(pForceReload);

            if (!pAsyncLoad)
            {
                task.Start();
                if (pMaxSyncWait > 0)
                {
                    task.Wait(pMaxSyncWait);
                }
                else
                {
                    Task.WaitAll(task);
                }
            }
            return task;
        }

        /// <summary>
        /// Unloaded sets register nothing, because their items are not available yet.
        /// </summary>
        internal void RegisterItems(ToolSetItemLookupTable pLookupTable)
        {
            if (!IsLoaded) return;

            foreach (AToolSetItemModel item in ToolSetItems)
            {
                pLookupTable.RegisterItems(item);
            }
        }

        internal void DoToolChestItemAdded(AToolSetItemModel obj)
        {
            ToolChestItemAdded?.Invoke(obj);
        }

        /// <summary>
        /// The virtual hook runs after the event so subclasses see listeners' changes.
        /// </summary>
        internal void DoToolChestItemUpdated(AToolSetItemModel obj)
        {
            ToolChestItemUpdated?.Invoke(obj);
            DoToolChestItemUpdateExt(obj);
        }

        protected virtual void DoToolChestItemUpdateExt(AToolSetItemModel obj) { }

        /// <summary>
        /// Refreshes every title, status and lock binding in one go; IsCached is raised only when
        /// it is true.
        /// </summary>
        internal void RefreshToolSetTitle()
        {
            RaisePropertyChanged(nameof(Title));
            RaisePropertyChanged(nameof(TitleAndStatus));
            RaisePropertyChanged(nameof(Status));
            RaisePropertyChanged(nameof(IsLoaded));
            RaisePropertyChanged(nameof(ShowLock));
            RaisePropertyChanged(nameof(IsLockable));
            RaisePropertyChanged(nameof(IsLockedByMe));
            RaisePropertyChanged(nameof(ToolSetItems));
            if (IsCached)
                RaisePropertyChanged(nameof(IsCached));
        }

        /// <summary>
        /// Refreshes titles, the export command, the filtered view and every scale binding, then
        /// tells the manager; the filtered view refresh is queued on the main-thread invoker with
        /// BeginInvoke, so it runs later on that thread.
        /// </summary>
        public void LoadComplete()
        {
            var invoker = Redline.Core.GetInvoker();

            RefreshToolSetTitle();

            ExportToolSetCommand.RaiseCanExecuteChanged(invoker);
            if (_toolSetItemsFiltered != null)
            {
                invoker.BeginInvoke(() => _toolSetItemsFiltered?.Refresh());
            }
            RaisePropertyChanged(nameof(ToolSetItemsFiltered));
            RaisePropertyChanged(nameof(IsScaleSet));
            RaisePropertyChanged(nameof(EnableMarkupScale));
            RaisePropertyChanged(nameof(MeasureScale));
            RaisePropertyChanged(nameof(IsRemoveScaleVisible));
            SetScaleCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
            RemoveScaleCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());

            _toolSetManager.DoLoadComplete(this);
        }


        /// <summary>
        /// Recents sets are never saved. The file source is created with the flag set to true here,
        /// whereas LoadFromFile passes false, and the task from Save is discarded, so this method
        /// does not wait for the write.
        /// </summary>
        public void SaveToFile(bool pUnlock, bool pPromptUser)
        {
            if (IsRecents) return;

            if (_toolSetFileSource == null)
            {
                _toolSetFileSource = AToolSetFileSource.Create(this, true);
            }
            _ = _toolSetFileSource?.Save(pUnlock, pPromptUser);
        }

        /// <summary>
        /// Does nothing before the set is loaded, because ToolSetItems is null then.
        /// </summary>
        public void ApplyToAll(Action<AToolSetItemModel> pAction)
        {
            if (ToolSetItems != null)
            {
                foreach (var item in ToolSetItems)
                {
                    pAction(item as AToolSetItemModel);
                }
            }
        }


        /// <summary>
        /// Finds the first '=' (or -1 when there is none) and lets ParseRatioDescription split the
        /// text into two halves. The left half is parsed against base units and the right against
        /// target units; any failure returns false, and pMeasure is populated only when both halves
        /// parse.
        /// </summary>
        internal bool ParseDisplayRatio(DradeZa.Measurement.Measure pMeasure, string pDisplayRatio, Mirilix.Types.Core.Measurements.APrecision pPrecision)
        {
            string stringA, stringB;
            var ratio = pDisplayRatio.IndexOf('=', 0);

            if (Types.Core.Measurements.MeasureUnitHelper.ParseRatioDescription(pDisplayRatio, ratio, out stringA, out stringB))
            {
                if (!TryParseMeasureText(false, stringA, out float valueA, out var unitA))
                {
                    return false;
                }

                if (!TryParseMeasureText(true, stringB, out float valueB, out var unitB))
                {
                    return false;
                }

                // Casting through decimal gives plain digits; for example 1E-05f becomes "0.00001"
                // instead of the float's exponent form.
                var scale = new DradeZa.Measurement.MeasureDefinition(unitA, unitB, ((decimal)valueA).ToString(), ((decimal)valueB).ToString(), pPrecision);

                return DradeZa.Measurement.Measure.PopulateMeasure(pMeasure, scale, null, null, null, null);
            }
            return false;
        }

        /// <summary>
        /// pTarget selects target units for the right side of a ratio and base units for the left.
        /// </summary>
        private bool TryParseMeasureText(bool pTarget, string pMeasureText, out float pValue, out Types.Core.Measurements.MeasureUnit pUnit)
        {
            var units = pTarget ? Types.Core.Measurements.MeasureUnitHelper.TargetMeasureUnits : Types.Core.Measurements.MeasureUnitHelper.BaseMeasureUnits;

            return DradeZa.Measurement.MeasureParser.TryParseMeasureText(units, pMeasureText, out pValue, out pUnit);
        }

        #region Item Utilities

        /// <summary>
        /// The item is appended in every branch; the middle one only switches it to properties
        /// display first, which needs the recents preference, a recents set and an ink, line,
        /// shape, redact or cloud markup that is not an image. Unlike AddItemAfter and InsertItem,
        /// no lock is requested and dirty is not set directly, though the change handler marks a
        /// loaded set dirty.
        /// </summary>
        internal virtual bool AddItem(AToolSetItemModel pToolSetItem)
        {
            if (_toolSetItems == null) return false;

            var annot = pToolSetItem.PrimaryAnnotation;
            // Cloud detection looks at every annotation in the copy item, so a multi-annotation
            // cloud takes the single-item path below.
            var isCloud = Mirilix.Windows.View.Input.Edit.EditCloud9.IsCloud9Markup(pToolSetItem.CopyItem.CopyItemItems.ConvertAll(x => x.Annotation), Redline.Core.InputManager);
            if (pToolSetItem.CopyItem.CopyItemItems.Count > 1 && !isCloud) //Not Single or Cloud
            {
                _toolSetItems.Add(pToolSetItem);
            }
            else if (DradeZa.APreferences.Keg.ToolSetRecentsProperiesMode && IsRecents && (
               annot is DradeZa.Annotations.AnnotationInk ||
               annot is DradeZa.Annotations.AnnotationLine ||
               annot is DradeZa.Annotations.AnnotationShapeBase ||
               annot is DradeZa.Annotations.AnnotationRedact ||
               isCloud) && !(annot is DradeZa.Annotations.AnnotationBBImage))
            {
                pToolSetItem.DisplayMode = ToolChestItemDisplayMode.properties;
                _toolSetItems.Add(pToolSetItem);
            }
            else
            {
                _toolSetItems.Add(pToolSetItem);
            }

            // An item moved in from another set is re-parented so it refers to this one.
            if (pToolSetItem.ToolSetModel != this)
            {
                pToolSetItem.SetParent(this);
            }

            RefreshToolSetItemsFilter();
            return true;
        }

        /// <summary>
        /// Inserts right after pInsertAfterItem, or appends when that item is not in the list.
        /// Example: after the item at index 2 the new one lands at 3. A refused lock returns false
        /// with nothing changed, and any exception is reported and also returns false.
        /// </summary>
        internal virtual bool AddItemAfter(AToolSetItemModel pToolSetItem, AToolSetItemModel pInsertAfterItem)
        {
            if (_toolSetItems == null) return false;

            try
            {
                if (!AskForLock()) return false;

                int index = _toolSetItems.IndexOf(pInsertAfterItem);
                if (index < 0) index = _toolSetItems.Count; else index++;

                _toolSetItems.Insert(index, pToolSetItem);

                if (pToolSetItem.ToolSetModel != this)
                {
                    pToolSetItem.SetParent(this);
                }

                SetDirty();

                RefreshToolSetItemsFilter();
                return true;
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.Err(e);
            }

            return false;
        }

        /// <summary>
        /// A negative index means append; as with AddItemAfter, a refused lock or any exception
        /// returns false after the exception is reported.
        /// </summary>
        internal bool InsertItem(int pIndex, AToolSetItemModel pToolSetItem)
        {
            if (_toolSetItems == null) return false;

            try
            {
                if (!AskForLock()) return false;

                if (pIndex < 0) pIndex = _toolSetItems.Count;
                _toolSetItems.Insert(pIndex, pToolSetItem);
                
                if (pToolSetItem.ToolSetModel != this)
                {
                    pToolSetItem.SetParent(this);
                }

                SetDirty();

                RefreshToolSetItemsFilter();
                return true;
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.Err(e);
            }
            return false;
        }

        /// <summary>
        /// The temporary document is activated in the annotation model source's document list
        /// before being wrapped.
        /// </summary>
        private BBCopyItemContext CreateAnnotationHostingContext(string pTitle, string pPath)
        {
            // Create an offscreen document that will host all copyitem AnnotationModels.
            // This is added here so that Annotations can properly start/stop their thumbnail lifecycle, which relies
            // on a PDF Document context. See notes in BBCopyItem.SafeDispose() for more context.

            var documents = _toolSetManager.DockTabToolChestViewModel.AnnotationModelSource.Documents;
            var document = documents.CreateTempDocument(GetContextFileName(pTitle, pPath));
            documents.ActivateNewDocument(document);

            return new BBCopyItemContext(document);
        }

        /// <summary>
        /// Only the path is sanitised; the title is used as given.
        /// </summary>
        private static string GetContextFileName(string title, string path)
        {
            // In addition to being the filename for the temp PDF, this will be the DocumentContext.Identifier. 
            // This needs to be something unique that we can use to get the ToolSet from the viewmodel index and also
            // called appropriately whenever an Annotation has its RenderTargetChanged event raised.

            if (String.IsNullOrEmpty(title) && String.IsNullOrEmpty(path))
            {
                return "Filename.pdf";
            }

            if (String.IsNullOrEmpty(path))
            {
                return $"{title}.pdf";
            }

            // Characters other than letters, digits, space and hyphen become underscores. Example:
            // title "Walls" and path "C:\Sets\A.btx" give "C__Sets_A_btx", then
            // "Walls_C__Sets_A_btx.pdf"; with no title it is "C__Sets_A_btx.pdf".
            var r = new Regex("[^a-zA-Z0-9 -]");
            var filename = r.Replace(path, "_");

            if (!String.IsNullOrEmpty(title))
            {
                filename = $"{title}_{filename}";
            }

            return $"{filename}.pdf";
        }

        /// <summary>
        /// Always writes the BTX form through a new BTX file source built for this set, whatever
        /// type this set is, to the given file name.
        /// </summary>
        internal bool Export(string pExportFileName)
        {
            return new Mirilix.Windows.Tabs.ToolChest2.BTX.ToolSetFileSourceBTX(this, true).Save(false, false, pExportFileName);
        }


        /// <summary>
        /// Reapplies the chest's current search text to each item. allFiltered starts true only for
        /// non-empty text and drops to false once any item survives, so an empty search never hides
        /// the set, while a non-empty search over an empty or unloaded set marks it all filtered.
        /// Every item is visited, with no early exit, before the view refreshes.
        /// </summary>
        public void RefreshToolSetItemsFilter()
        {
            var filterString = _toolSetManager?.DockTabToolChestViewModel?.SearchText;
            bool allFiltered = !string.IsNullOrEmpty(filterString);

            if (_toolSetItems != null && IsLoaded)
            {
                foreach (var item in ToolSetItems)
                {
                    if (!item.Filter(filterString))
                        allFiltered = false;
                }
            }
            IsAllFiltered = allFiltered;
            _toolSetItemsFiltered?.Refresh();
        }

        /// <summary>
        /// Same logic as RefreshToolSetItemsFilter, but with explicit text rather than the chest's
        /// search box.
        /// </summary>
        public void Filter(string pText)
        {
            bool allFiltered = !string.IsNullOrEmpty(pText);
            if (_toolSetItems != null && IsLoaded)
            {
                foreach (var item in ToolSetItems)
                {
                    if (!item.Filter(pText))
                        allFiltered = false;
                }
            }
            IsAllFiltered = allFiltered;
            _toolSetItemsFiltered?.Refresh();
        }

        /// <summary>
        /// The item leaves the selection first, which fires the selection handler, and then the
        /// list; dirty is set and the filter re-run only when the item was actually present.
        /// </summary>
        internal void Remove(AToolSetItemModel pToolSetItem)
        {
            if (_toolSetItems?.Contains(pToolSetItem) == true)
            {
                _selectedItems.Remove(pToolSetItem);
            }
            if (_toolSetItems?.Contains(pToolSetItem) == true)
            {
                try
                {
                    _toolSetItems.SuspendNotification();
                    _toolSetItems.Remove(pToolSetItem);
                    SetDirty();
                }
                finally
                {
                    _toolSetItems.ResumeNotification();
                }
                RefreshToolSetItemsFilter();
            }
        }

        /// <summary>
        /// Keeps only the base and target values and units of the measure; any exception, including
        /// a value float.Parse rejects, yields false with scale set to null.
        /// </summary>
        private bool TryGetScaleFromMeasure(DradeZa.Measurement.Measure measure, out Mirilix.Types.Core.Measurements.Scale scale)
        {
            try
            {
                DradeZa.Measurement.MeasureParser.ParseMeasure(measure, out var baseUnit, out var targetUnit, out var baseValue, out var targetValue, out var ratioBaseUnit, out var ratioTargetUnit, out var ratioBaseValue, out var ratioTargetValue, out var precision, out var specialBaseUnit, out var specialRatioBaseUnit, out var specialTargetUnit);
                scale = new Types.Core.Measurements.Scale(float.Parse(baseValue), baseUnit, float.Parse(targetValue), targetUnit, false);

                return true;
            }
            catch
            {
                scale = null;
                return false;
            }
        }

        #endregion Item Utilities

        #region Command Logic
        /// <summary>
        /// Recents sets cannot be edited.
        /// </summary>
        private void EditToolSetExecute(object obj)
        {
            if (!IsRecents)
                _toolSetManager.DockTabToolChestViewModel.ShowEditToolSet(this);
        }

        /// <summary>
        /// Conditions are checked again because the command's CanExecute can be stale; the set is
        /// removed from the chest's list on the main thread.
        /// </summary>
        private void DeleteBetaExecute(object param)
        {
            if (IsCloudToolSet && !string.IsNullOrEmpty(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService().BBID))
            {
                (this as Mirilix.Windows.Tabs.ToolChest2.BTA.ToolSetModelBTA).Delete();
                Redline.Core.GetInvoker().Invoke(() => ToolSetManager.DockTabToolChestViewModel.ToolSets.Remove(this));
            }
        }

        /// <summary>
        /// Needs at least one selected item that can take a layer, and is never available for
        /// recents or in view mode.
        /// </summary>
        bool SetLayerCanExecute(object obj)
        {
            if (IsRecents || Revu.Application.IsInViewMode)
            {
                return false;
            }

            return SelectedItems.Any(o => o is AToolSetItemModel ts && ts.CanSetLayer);
        }

        /// <summary>
        /// Items that cannot take a layer are left out before the chest view model assigns the
        /// layer.
        /// </summary>
        void SetLayerExecute(object obj)
        {
            var items = new List<AToolSetItemModel>();
            foreach (AToolSetItemModel tsi in SelectedItems)
            {
                if (tsi.CanSetLayer)
                {
                    items.Add(tsi);
                }
            }

            ToolSetManager.DockTabToolChestViewModel.SetLayer(items.ToArray());
            SetDirty();
            RaisePropertyChanged(nameof(LayerFeatureTitle));
        }

        /// <summary>
        /// Uses the first selected item's layer name, with an empty name for none. Example: all on
        /// "Walls" gives the label followed by 'Walls'; mixed layers give the bare label; an empty
        /// selection gives the label with ''.
        /// </summary>
        public string LayerFeatureTitle
        {
            get
            {
                var layerName = (SelectedItems.FirstOrDefault() as AToolSetItemModel)?.PrimaryAnnotation?.GetOptionalContentGroup()?.ToString() ?? String.Empty;
                if (SelectedItems.Any(o => o is AToolSetItemModel ts && (ts.PrimaryAnnotation?.GetOptionalContentGroup()?.ToString() ?? String.Empty) != layerName))
                {
                    return Core.Localization.CoreLoc.Translated.StrFeatureLayer;
                }
                return $"{Core.Localization.CoreLoc.Translated.StrFeatureLayer} '{layerName}'";
            }
        }

        private void DeleteSelectedItemsExecute(object obj)
        {
            DeleteSelectedItems();
            SetDirty();
        }

        private void AddToMyToolsExecute(object obj)
        {
            _toolSetManager.DockTabToolChestViewModel.AddSelectedItemsToMyTools(false);
        }

        /// <summary>
        /// Enabled when any selected item supports properties mode.
        /// </summary>
        private bool EditToggleCanExecute(object obj)
        {
            return SelectedItems.Any(tsi => (tsi as AToolSetItemModel)?.SupportsPropertiesMode ?? false);
        }

        /// <summary>
        /// Iterates a copy so toggling cannot disturb the loop; after toggling, the set is marked
        /// dirty and the menu caption refreshes.
        /// </summary>
        private void EditToggleExecute(object obj)
        {
            if (SelectedItems.Count > 0)
            {
                foreach (AToolSetItemModel item in SelectedItems.ToArray())
                {
                    item.ToggleDisplayMode();
                }
                SetDirty();
                RaisePropertyChanged(nameof(ToggleSwitchModeStr));
            }
        }

        /// <summary>
        /// Builds a list ordered by the chosen column, with unknown columns sorting by display
        /// name, using a comparer that trims both strings. The handler is moved from the old list
        /// to the new one, so the swap raises no Move events; the file source is marked dirty
        /// directly and both collections re-announced.
        /// </summary>
        private void SortToolSetExecute(ToolSetColumnEnum pSort)
        {
            if (_toolSetItems != null)
            {
                _toolSetItems.CollectionChanged -= ToolSetItems_CollectionChanged;
            }
            var orderedToolSetItems = new RangeObservableCollection<AToolSetItemModel>
                (_toolSetItems.OrderBy(x =>
                {
                    switch (pSort)
                    {
                        case ToolSetColumnEnum.Subject:
                            return x.DisplayName;
                        case ToolSetColumnEnum.Comment:
                            return x.Comment;
                        case ToolSetColumnEnum.Label:
                            return x.Label;
                        case ToolSetColumnEnum.Layer:
                            return x.Layer;
                    }
                    return x.DisplayName;
                }, new AlphaNumericStringComparer())
               );

            if (orderedToolSetItems.Count == _toolSetItems.Count)
            {
                var isequal = true;
                for (int i = 0; i < orderedToolSetItems.Count && isequal; i++)
                {
                    isequal = ReferenceEquals(orderedToolSetItems[i], _toolSetItems[i]);
                }

                if (isequal)
                {
                    // When the sorted order already matches the current one, the reverse is used,
                    // so repeating a sort toggles direction. Example: A, B, C sorted by subject
                    // becomes C, B, A; the next call yields A, B, C again.
                    orderedToolSetItems = new RangeObservableCollection<AToolSetItemModel>(orderedToolSetItems.Reverse());
                }
            }
            _toolSetFileSource?.SetDirty();
            _toolSetItems = orderedToolSetItems;
            _toolSetItems.CollectionChanged += ToolSetItems_CollectionChanged;
            RaisePropertyChanged(nameof(ToolSetItems));

            _toolSetItemsFiltered = null;
            RaisePropertyChanged(nameof(ToolSetItemsFiltered));

            // Hook that lets subclasses react after the reorder.
            ReorderToolSetEx();
        }

        protected virtual void ReorderToolSetEx() { }

        bool SetNumberingCanExecute(object obj)
        {
            return !IsRecents;
        }

        /// <summary>
        /// Turns numbering on here and off for every other set, so at most one set is numbered.
        /// </summary>
        void SetNumberingExecute(object obj)
        {
            foreach (var ts in _toolSetManager.DockTabToolChestViewModel.ToolSets)
            {
                if (ts == this)
                    ts.IsNumbered = true;
                else
                    ts.IsNumbered = false;
            }
        }

        /// <summary>
        /// For a cached (offline) set, the unavailable-cache entry for its full path is reset, the
        /// list cleared and a forced asynchronous reload started. Otherwise a lockable set flips
        /// its lock, every selected item's editability follows the resulting lock state, and the
        /// properties panel refreshes.
        /// </summary>
        private void ToggleLockExecute(object obj)
        {
            if (IsCached)
            {
                FileResourceManager.ResetUnavailableCache(FullPath);
                _toolSetItems.Clear();
                LoadFromFile(pForceReload: true)?.Start();
            }
            else
            {
                if (IsLockable)
                {
                    IsLockedByMe = !IsLockedByMe;
                }

                foreach (AToolSetItemModel item in _selectedItems)
                {
                    item.Editable = IsLockedByMe;
                }
                _toolSetManager.RefreshPropertiesPanel();
            }
        }

        /// <summary>
        /// With unsaved edits, dirty is reset before the lock is released and the set is
        /// force-reloaded from its file; otherwise only the lock is released. The properties panel
        /// refreshes in both cases.
        /// </summary>
        private void CancelLockExecute(object obj)
        {
            if (IsDirty)
            {
                ResetDirty();
                IsLockedByMe = false;
                _toolSetFileSource.Load(true).Start();
            }
            else
            {
                IsLockedByMe = false;
            }
            _toolSetManager.RefreshPropertiesPanel();
        }

        public bool ToggleModeSupported => SelectedItems.Any(o => o is AToolSetItemModel ts && ts.SupportsPropertiesMode);
        /// <summary>
        /// All properties mode offers drawing mode, all drawing mode offers properties mode, and
        /// mixed or empty selections offer the generic toggle.
        /// </summary>
        public string ToggleSwitchModeStr
        {
            get
            {
                bool isProperties = SelectedItems.Any(o => o is AToolSetItemModel ts && ts.DisplayMode == ToolChestItemDisplayMode.properties);
                bool isDrawing = SelectedItems.Any(o => o is AToolSetItemModel ts && ts.DisplayMode == ToolChestItemDisplayMode.drawing);

                if (isProperties && !isDrawing)
                {
                    return Core.Localization.CoreLoc.Translated.StrDrawingMode;
                }

                if (!isProperties && isDrawing)
                {
                    return Core.Localization.CoreLoc.Translated.StrPropertiesMode;
                }

                return Core.Localization.CoreLoc.Translated.StrToggleMode;
            }
        }

        private void SetDetailModeExecute(object obj)
        {
            ViewSymbol = false;
        }

        private void SetSymbolModeExecute(object obj)
        {
            ViewSymbol = true;
        }

        private void ClearSelectionExecute(object obj)
        {
            ClearSelection();
            SetDirty();
            RaisePropertyChanged(nameof(ShowFlyout));
        }

        /// <summary>
        /// Visibility mirrors the command rules, so the menu and command cannot disagree.
        /// </summary>
        public bool IsSetScaleVisible => CanSetScale(null);
        public bool IsRemoveScaleVisible => CanRemoveScale(null);

        /// <summary>
        /// Needs the calibrate-tool-sets entitlement and never applies to recents sets.
        /// </summary>
        private bool CanSetScale(object obj)
        {
            bool isEntitled = _toolSetManager.EntitlementService.IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets");
            return !IsRecents && isEntitled;
        }

        /// <summary>
        /// The starting scale is this set's own scale when it parses, then the active page's
        /// whole-page measure, then the default preset. Calibration is offered only when an active
        /// document context exists. After the helper finishes, the remove command, scale bindings
        /// and dirty state are refreshed.
        /// </summary>
        private async Task SetScaleExecute(object obj)
        {
            if (IsRecents) return;

            Types.Core.Measurements.Scale pMeasure = null;
            // Empty branches: TryGetScaleFromMeasure fills pMeasure through its out parameter, and
            // a failed attempt leaves it null and falls through to the next source.
            if (MeasureScale != null && TryGetScaleFromMeasure(MeasureScale, out pMeasure))
            {

            }
            else if (Redline.Core.ActivePage?.ViewPortWholePage?.Measure != null && TryGetScaleFromMeasure(Redline.Core.ActivePage.ViewPortWholePage.Measure, out pMeasure))
            {

            }
            else
            {
                pMeasure = Mirilix.Revu.Model.Core.Measurements.DefaultPresetScales.DefaultScale;
            }
            var analytics = _toolSetManager.Analytics;
            var inputManager = Redline.Core.InputManager;
            var documentContextModel = Redline.Core.RevuContextModel.ActiveDocumentContextModel;

            var scaleWindowViewModel = new Mirilix.Revu.ViewModel.Core.Measurements.ToolSetScaleViewModel(pMeasure, Title) { CanCalibrate = documentContextModel != null };

            var helper = new Mirilix.Windows.Helpers.ToolSetScale2Helper(
                new Mirilix.Windows.Helpers.CalibrationHelper(inputManager),
                documentContextModel,
                analytics,
                scaleWindowViewModel,
                this);

            await helper.CheckScale();
            RemoveScaleCommand?.RaiseCanExecuteChanged(Redline.Core.GetInvoker());

            RaisePropertyChanged(nameof(IsScaleSet));
            RaisePropertyChanged(nameof(EnableMarkupScale));
            RaisePropertyChanged(nameof(IsRemoveScaleVisible));
            SetDirty();
        }

        /// <summary>
        /// Clears the scale, records analytics and refreshes the same bindings as setting one.
        /// </summary>
        private void RemoveScaleExecute(object obj)
        {
            SetScaleMeasure(null);
            _toolSetManager.Analytics.EventTrack(AnalyticsCategory.Revu, "DynamicScaleRemoved");
            RemoveScaleCommand?.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
            RaisePropertyChanged(nameof(IsScaleSet));
            RaisePropertyChanged(nameof(EnableMarkupScale));
            RaisePropertyChanged(nameof(IsRemoveScaleVisible));
            SetDirty();
        }

        /// <summary>
        /// Same entitlement as setting a scale, and a scale has to be present.
        /// </summary>
        private bool CanRemoveScale(object obj)
        {
            bool isEntitled = _toolSetManager.EntitlementService.IsFeatureEnabled("SpecialtyMarkup.CalibrateToolSets");
            return !IsRecents && isEntitled && MeasureScale != null;
        }

        /// <summary>
        /// True only with an active document that is not a Studio remote document and with the
        /// create-legends entitlement.
        /// </summary>
        public bool IsLegendDocument
        {
            get
            {
                var currentContext = Redline.Core.ActiveDocument;
                bool isStudioDoc = (currentContext?.RemoteDocument as DradeZa.Remote.StudioRemoteDocument) != null;
                return currentContext != null && !isStudioDoc && _toolSetManager.EntitlementService.IsFeatureEnabled("SpecialtyMarkup.CreateLegends");
            }
        }

        public List<LegendMenuItem> GetDocumemtLegendMenuItems() => Revu.Application.LegendWizard.BuildLegendMenuItems(this);

        /// <summary>
        /// Cloud sets are never saved through this command; others need unsaved changes.
        /// </summary>
        private bool SaveToolSetCanExecute(object obj)
        {
            return IsDirty && !IsCloudToolSet;
        }

        /// <summary>
        /// Saves with unlock and prompt both set; the task is discarded, so the command is
        /// re-evaluated immediately rather than after the write.
        /// </summary>
        private void SaveToolSetExecute(object obj)
        {
            _ = this._toolSetFileSource.Save(true, true);
            SaveToolSetCommand?.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
        }

        private void ExportToolSetExecute(object obj)
        {
            if (!IsRecents)
                _toolSetManager.DockTabToolChestViewModel.ExportToolSet(this);
        }

        /// <summary>
        /// Uses the recents prompt strings. After a Yes, all items are removed in one suspended
        /// batch, then the set is marked dirty and the filter and flyout bindings refreshed.
        /// </summary>
        private void ClearToolSetExecute(object obj)
        {
            if (_toolSetItems?.Count > 0)
            {
                var alert = new Mirilix.Revu.ViewModel.Core.MessageBoxViewModel(Core.Localization.CoreLoc.Translated.StrClearRecents, Core.Localization.CoreLoc.Translated.StrAreYouSureClearRecents, Mirilix.Revu.ViewModel.Core.Interfaces.AlertButtons.YesNo, Mirilix.Revu.ViewModel.Core.Interfaces.AlertIcons.Question);
                if (_toolSetManager?.DockTabToolChestViewModel?.DialogService.ShowModal(alert) == Core.Utilities.GUI.BBDialogResult.Yes)
                {
                    try
                    {
                        _toolSetItems.SuspendNotification();
                        _toolSetItems.Clear();
                    }
                    finally
                    {
                        _toolSetItems.ResumeNotification();
                    }

                    SetDirty();

                    RefreshToolSetItemsFilter();
                    RaisePropertyChanged(nameof(ShowFlyout));
                }
            }
        }

        private void HideToolSetExecute(object obj)
        {
            ShowToolSet = false;
        }

        /// <summary>
        /// Runs only when images are enabled, the process is 64-bit, a BBID exists, the set is
        /// neither cloud nor recents and an exchange is available, and only for BTX models. The
        /// converted set is loaded synchronously and added to the chest on the main thread, the
        /// original stays in place, and errors are logged.
        /// </summary>
        private async void ConvertToBTAExecute(object obj)
        {
            if(Mirilix.FeatureFlags.Core.FeatureFlagsCollection.Current[Mirilix.FeatureFlags.Core.FeatureFlagDefinition.ToolSetHasImages] 
                && RuntimeInformation.ProcessArchitecture == Architecture.X64
                && !string.IsNullOrEmpty(Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetEntitlementService().BBID) && !IsCloudToolSet && !IsRecents
                && ToolSetManager.ToolSetExchange != null)
            {
                try
                {
                    if (this is Mirilix.Windows.Tabs.ToolChest2.BTX.ToolSetModelBTX toolset)
                    {
                        Mirilix.Windows.Tabs.ToolChest2.BTA.ToolSetModelBTA toolSetModel = await Mirilix.Windows.Tabs.ToolChest2.BTA.ToolSetModelBTA.ConvertFromBtx(toolset);
                        await toolSetModel.LoadFromFile(false);
                        Redline.Core.GetInvoker().Invoke(() => ToolSetManager.DockTabToolChestViewModel.ToolSets.Add(toolSetModel));
                    }
                }
                catch(Exception e)
                {
                    Mirilix.Windows.Tabs.ToolChest2.BTA.ToolSetModelBTA.LogError("Error converting to BTA", e);
                }
            }
        }

        #endregion Command Logic


        #region SymbolToolSet

        /// <summary>
        /// Takes one-based numbers, with zero or negatives mapping to the first item. It falls back
        /// to the retry number when the first is out of range. Example: with 3 items, (5, 2) misses
        /// index 4 and returns index 1. It returns the item without selecting it.
        /// </summary>
        internal AToolSetItemModel SelectItemNumber(int pNumber, int pRetryNum = 1)
        {
            if (_toolSetItems == null) return null;

            pNumber = pNumber > 0 ? pNumber - 1 : 0;
            pRetryNum = pRetryNum > 0 ? pRetryNum - 1 : 0;
            if (_toolSetItems.Count > pNumber)
            {
                return _toolSetItems[pNumber];
            }
            else if (_toolSetItems.Count > pRetryNum)
            {
                return ToolSetItems[pRetryNum];
            }

            return null;
        }

        #endregion SymbolToolSet

        public override string ToString()
        {
            return Title;
        }

        /// <summary>
        /// Each selected item is cloned and inserted right after its source; successful inserts
        /// raise the added event and register the clone, while the clone's image check runs either
        /// way.
        /// </summary>
        internal void DuplicateSelectedItems()
        {
            foreach (AToolSetItemModel item in _selectedItems)
            {
                AToolSetItemModel newItem = item.Clone(false);
                if (AddItemAfter(newItem, item))
                {
                    DoToolChestItemAdded(newItem);
                    ToolSetManager.DockTabToolChestViewModel.RegisterItem(newItem);
                }
                newItem.CheckAnnotImage();
            }
            SetDirty();
        }

        /// <summary>
        /// pIndex is the current item's list index; filtered items are skipped recursively.
        /// Example: from index 3 with item 4 filtered and item 5 visible, item 5 is returned; past
        /// the end gives null.
        /// </summary>
        AToolSetItemModel GetNextItem(int pIndex)
        {
            pIndex++;
            if (pIndex < 0)
                return null;
            if (_toolSetItems == null || pIndex >= _toolSetItems.Count)
                return null;

            var item = _toolSetItems[pIndex];
            if (item.IsFiltered) return GetNextItem(pIndex);
            return item;
        }

        /// <summary>
        /// Mirror of GetNextItem going backwards; reaching before index 0 gives null.
        /// </summary>
        AToolSetItemModel GetPrevItem(int pIndex)
        {
            pIndex--;
            if (pIndex < 0)
                return null;
            if (_toolSetItems == null || pIndex >= _toolSetItems.Count)
                return null;

            var item = _toolSetItems[pIndex];
            if (item.IsFiltered) return GetPrevItem(pIndex);
            return item;
        }

        /// <summary>
        /// Symbol view moves one row, numCells items ahead, where numCells is the width over
        /// ImageSize plus one. Example: width 200 and ImageSize 39 give 5, so the selection jumps
        /// five visible items, or as far as possible. It starts from the highest ItemNumber, an
        /// empty selection picks the first item, and nothing after hands off to the next set.
        /// </summary>
        internal void SelectDown(double pViewWidth)
        {
            int cellWidth = ImageSize + 1;
            int numCells = ViewSymbol ? (int)(pViewWidth / cellWidth) : 1;

            AToolSetItemModel nextItem;
            if ((SelectedItems?.Count ?? 0) == 0)
            {
                SelectItem(_toolSetItems.FirstOrDefault());
                return;
            }
            int lastIndex = SelectedItems.Max(x => (x as AToolSetItemModel).ItemNumber) - 1;
            nextItem = GetNextItem(lastIndex);

            if (nextItem != null)
            {
                for (int i = 1; i < numCells; i++)
                {
                    var extraIndex = GetNextItem(nextItem.Index);
                    if (extraIndex == null) break;
                    nextItem = extraIndex;
                }
            }

            if (nextItem != null)
            {
                SelectItem(nextItem);
            }
            else
            {
                _toolSetManager.DockTabToolChestViewModel.NextToolSet()?.SelectDown(pViewWidth);
            }
            _toolSetManager.FocusToolChest();
        }

        /// <summary>
        /// Mirror of SelectDown: starts from the lowest ItemNumber, an empty selection picks the
        /// last item, and nothing before it hands off to the previous set's SelectUp.
        /// </summary>
        internal void SelectUp(double pViewWidth)
        {
            int cellWidth = ImageSize + 1;
            int numCells = ViewSymbol ? (int)(pViewWidth / cellWidth) : 1;

            AToolSetItemModel prevItem;
            if ((SelectedItems?.Count ?? 0) == 0)
            {
                SelectItem(_toolSetItems.LastOrDefault());
                return;
            }
            int firstIndex = SelectedItems.Min(x => (x as AToolSetItemModel).ItemNumber) - 1;
            prevItem = GetPrevItem(firstIndex);

            if (prevItem != null)
            {
                for (int i = 1; i < numCells; i++)
                {
                    var extraIndex = GetPrevItem(prevItem.Index);
                    if (extraIndex == null) break;
                    prevItem = extraIndex;
                }
            }

            if (prevItem != null)
            {
                SelectItem(prevItem);
            }
            else
            {
                _toolSetManager.DockTabToolChestViewModel.PrevToolSet()?.SelectUp(pViewWidth);
            }
            _toolSetManager.FocusToolChest();
        }

        /// <summary>
        /// Only symbol view moves sideways, one visible item at a time; past the last item it hands
        /// off to the next set's SelectDown.
        /// </summary>
        internal void SelectRight(double pViewWidth)
        {
            if (ViewSymbol)
            {
                AToolSetItemModel nextItem;
                if ((SelectedItems?.Count ?? 0) == 0)
                {
                    SelectItem(_toolSetItems.FirstOrDefault());
                    return;
                }
                int lastIndex = SelectedItems.Max(x => (x as AToolSetItemModel).ItemNumber) - 1;
                nextItem = GetNextItem(lastIndex);

                if (nextItem != null)
                {
                    SelectItem(nextItem);
                }
                else
                {
                    _toolSetManager.DockTabToolChestViewModel.NextToolSet()?.SelectDown(pViewWidth);
                }
                _toolSetManager.FocusToolChest();
            }
        }

        /// <summary>
        /// Mirror of SelectRight, handing off to the previous set's SelectUp past the first item.
        /// </summary>
        internal void SelectLeft(double pViewWidth)
        {
            if (ViewSymbol)
            {
                AToolSetItemModel prevItem;
                if ((SelectedItems?.Count ?? 0) == 0)
                {
                    SelectItem(_toolSetItems.LastOrDefault());
                    return;
                }
                int firstIndex = SelectedItems.Min(x => (x as AToolSetItemModel).ItemNumber) - 1;
                prevItem = GetPrevItem(firstIndex);

                if (prevItem != null)
                {
                    SelectItem(prevItem);
                }
                else
                {
                    _toolSetManager.DockTabToolChestViewModel.PrevToolSet()?.SelectUp(pViewWidth);
                }
                _toolSetManager.FocusToolChest();
            }
        }


        /// <summary>
        /// Built on first read; the drop down is created once for this model and the opening
        /// handler attached only on that first build, so it is never subscribed twice.
        /// </summary>
        public ToolStripDropDownButton ToolStripDropDownButtonFlyout
        {
            get
            {
                if (_toolStripDropDownButtonFlyout == null)
                {
                    _toolStripDropDownButtonFlyout = new NorraReltripDropDownButton(Title, IconImageName, "");
                    if (_toolSetFlyoutDropDown == null)
                    {
                        _toolSetFlyoutDropDown = new ToolSetToolStripDropDown(this);
                        _toolStripDropDownButtonFlyout.DropDown = _toolSetFlyoutDropDown;
                    }

                    _toolStripDropDownButtonFlyout.DropDownOpening += ToolStripDropDownButtonFlyout_DropDownOpening;
                }
                return _toolStripDropDownButtonFlyout;
            }
        }

        public AToolSetFileSource FileSource => _toolSetFileSource;

        /// <summary>
        /// Builds a new params object from this model on every read.
        /// </summary>
        public ToolSetParams Params => new ToolSetParams(this);

        /// <summary>
        /// For a hidden set, _hidden is cleared while the calling thread sleeps in 50 ms steps
        /// until any load in progress ends, then restored in the finally block. After that the drop
        /// down is closed with an application focus change reason and the opening is recorded in
        /// analytics.
        /// </summary>
        private void ToolStripDropDownButtonFlyout_DropDownOpening(object sender, EventArgs e)
        {
            if (_hidden)
            {
                try
                {
                    _hidden = false;
                    while (IsLoading)
                    {
                        System.Threading.Thread.Sleep(50);
                    }
                }
                catch (Exception ex)
                {
                    DradeZa.Util.PDFUtil.Report.Err(ex);
                }
                finally
                {
                    _hidden = true;
                }
            }
            _toolSetFlyoutDropDown.Close(ToolStripDropDownCloseReason.AppFocusChange);
            _toolSetManager.Analytics.EventTrack(AnalyticsCategory.Revu, "ToolSetPinOpen");
        }

        /// <summary>
        /// Hidden sets take 0 and collapsed ones the 39-pixel header. Symbol view uses rows =
        /// ceil(count / per row), with per row at least 1. Example: ImageSize and MinImageSize 32,
        /// width 200, 13 items give 6 per row, 3 rows and 39 + 3 × 38 = 153. Detail view adds 20
        /// plus count × (4 + ImageSizeSmall).
        /// </summary>
        internal int GetHeight()
        {
            if (!ShowToolSet)
            {
                return 0;
            }

            int tileHeight = ImageSize + TILE_PADDING;
            int count = (ToolSetItems?.Count ?? 0);
            if (IsExpanded)
            {
                // Loading or empty sets reserve one tile row so the header is not shown alone.
                if (IsLoading || count == 0)
                {
                    // Show one row if loading
                    return HEADER_HEIGHT + tileHeight;
                }
                else if (ViewSymbol)
                {
                    var tileSize = Math.Max(ImageSize, _toolSetManager.DockTabToolChestViewModel.MinImageSize);
                    var numSymbolsPerRow = Math.Max((int)ToolSetManager.DockTabToolChestViewModel.ViewWidth / tileSize, 1);
                    int numRows = (count / numSymbolsPerRow) + ((count % numSymbolsPerRow) > 0 ? 1 : 0);
                    return HEADER_HEIGHT + numRows * tileHeight;
                }
                else
                {
                    tileHeight = DETAIL_PADDING + ImageSizeSmall;
                    return HEADER_HEIGHT + TITLE_HEIGHT + (count * tileHeight);
                }
            }
            else
            {
                return HEADER_HEIGHT;
            }
        }

        /// <summary>
        /// Gives the first selected item's row rectangle below pStartOffset plus the header.
        /// Example: 6 per row and index 7 give position 8, row ceil(8 / 6) − 1 = 1, so y is start +
        /// 39 + 38. Detail view adds 20 and index × row height, and collapsed sets return a
        /// zero-size rectangle at the header bottom.
        /// </summary>
        internal Rectangle GetSelectedItemOffset(int pStartOffset)
        {
            int tileHeight = ImageSize + TILE_PADDING;
            pStartOffset += HEADER_HEIGHT;

            if (IsExpanded)
            {
                var selectedIndex = SelectedItems?.Count > 0 ? ToolSetItems.IndexOf(SelectedItems[0] as AToolSetItemModel) : 0;
                if (ViewSymbol)
                {
                    // What row is the item on
                    selectedIndex++;
                    var tileSize = Math.Max(ImageSize, _toolSetManager.DockTabToolChestViewModel.MinImageSize);
                    var numSymbolsPerRow = Math.Max((int)ToolSetManager.DockTabToolChestViewModel.ViewWidth / tileSize, 1);
                    int currRow = (selectedIndex / numSymbolsPerRow) + ((selectedIndex % numSymbolsPerRow) > 0 ? 1 : 0) - 1;
                    return new Rectangle(0, pStartOffset + (currRow * tileHeight), tileHeight, tileHeight);
                }
                else
                {
                    tileHeight = DETAIL_PADDING + ImageSizeSmall;
                    pStartOffset += TITLE_HEIGHT;
                    return new Rectangle(0, pStartOffset + (selectedIndex * tileHeight), tileHeight, tileHeight);
                }
            }
            return new Rectangle(0, pStartOffset, 0, 0);
        }

        /// <summary>
        /// Trims both strings (nulls stay null) before the shared alphanumeric comparison, so
        /// leading or trailing spaces do not affect sort order.
        /// </summary>
        private class AlphaNumericStringComparer : IComparer<string>
        {
            public int Compare(string x, string y)
            {
                x = x?.Trim();
                y = y?.Trim();
                return _alphaNumericComparer.Compare(x, y);
            }

            private Mirilix.Core.Utilities.Text.AlphanumericComparer _alphaNumericComparer = new Mirilix.Core.Utilities.Text.AlphanumericComparer();
        }
    }
}
