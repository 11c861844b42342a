/*
 * Builds a docked tab that lists the parts of the active 3D scene in a tree-list view, with fixed
 * name, color, visibility and render-mode columns and a dictionary ready for metadata columns. The
 * constructor creates the built-in columns, records their display order, hooks application,
 * document, preference and view events, and creates hidden editor controls for in-place cell
 * editing. Document and 3D events lead to RebuildPartList with the current document context.
 * Model-built events are first queued to the UI invoker and also record analytics and a
 * once-per-document PRC warning. Dispose unhooks the static and application-level events the
 * constructor hooked.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs
{
    public partial class DockTabModelTable : Mirilix.Windows.Dock.DockTab
    {
        internal const string FILTERS = "ModelTableFilters";
        internal const string METADATACOLUMNS = "ModelTableMetadataColumns";
        internal const string COLUMNDISPLAYORDER = "ModelTableColumnDisplayOrder";

        #region Variables & Constants
        #region Design
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Public Fields
        /// <summary>
        /// Keys of the four built-in columns; the constructor uses each both as the column key and
        /// as the key in _builtInColumns, so they must stay distinct because Dictionary.Add throws
        /// on a duplicate key.
        /// </summary>
        public const string KEY_NAME = "Name";
        public const string KEY_COLOR = "Color";
        public const string KEY_VISIBLE = "Visible";
        public const string KEY_RENDER_MODE = "PartRenderMode";

        #endregion

        #region Private Fields

        /// <summary>
        /// Scene node to tree row lookup; being a Dictionary, each scene node maps to at most one
        /// row here.
        /// </summary>
        private readonly Dictionary<DradeZa.PDFGraphics3D.Scene.SceneNode, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode> _nodeLookupDict = new Dictionary<DradeZa.PDFGraphics3D.Scene.SceneNode, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode>();
        /// <summary>
        /// Separate scene node to row lookup, kept apart from _nodeLookupDict so the same scene
        /// node can have one entry in each.
        /// </summary>
        private readonly Dictionary<DradeZa.PDFGraphics3D.Scene.SceneNode, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode> _groupNodeLookup = new Dictionary<DradeZa.PDFGraphics3D.Scene.SceneNode, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode>();
        /// <summary>
        /// Two-level map: an outer string key selects an inner map of string keys to flags, so
        /// state for one outer key never mixes with another's.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, bool>> _documentRootNodeExpansionState = new Dictionary<string, Dictionary<string, bool>>();

        private const int EXPORT_SPACING = 12;
        private const int FILTER_LIST_SPACING = 20;

        /// <summary>
        /// Both refresh flags are set to false explicitly in the constructor before any event can
        /// arrive.
        /// </summary>
        private bool _suspendRefresh;
        private bool _rebuildRequiredOnResume;

        private Mirilix.Windows.View.DocumentContext _documentContext;

        private readonly Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn _columnColor;
        private readonly Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn _columnVisible;

        /// <summary>
        /// Starts empty in the constructor, unlike _builtInColumns, which holds the four fixed
        /// columns keyed by the KEY_ constants.
        /// </summary>
        private Dictionary<string, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn> _metadataColumns;
        private readonly Dictionary<string, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn> _builtInColumns;
        /// <summary>
        /// Seeded in the constructor from TLView.TLColumns after the four built-in columns are
        /// added, so it starts in their insertion order.
        /// </summary>
        private List<string> _columnDisplayOrder;
        private bool _useRichText;

        /// <summary>
        /// DateTime.MinValue marks that no filter dropdown has closed yet, so any real close time
        /// compares later than it.
        /// </summary>
        private DateTime _cachedFilterDropDownClosedAt = DateTime.MinValue;
        private Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn _cachedFilterDropDownColumn;
        private Mirilix.Windows.Tabs.Markup.FilterSelectorFormsDropDown _filterSelectorDropdown;
        #endregion

        #region Design
        private Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip _contextMenuStripTree;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _copyTreeContextMenuToolStripMenuItem;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _expandTreeContextMenuToolStripMenuItem;
        #endregion

        /// <summary>
        /// Cache the filter dropdown
        /// </summary>
        private List<Mirilix.Windows.UI.WinForms.Controls.TreeListView.ATLSubItem> _cachedFilterDropDownSubItems;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _copyNodeMenuItem;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _expandCollapseNodeMenuItem;
        #region Design
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton _filterButton;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton _clearFilters;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripTextBox _searchBox;
        private ToolStripButton _clearSearchButton;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemColumns;
        private Mirilix.Windows.Tabs.Model3D.NorraReltripView3DDropDown _viewListComboBox;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripSplitButton _toolStripSplitButtonPlayPause;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton _homeView;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripDropDownButton _toolStripDropDown3DModelTree;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripDropDownButton _toolStripDropDownButtonNavigate;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton _toolStripButtonProjectionType;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripDropDownButton _toolStripDropDownButtonRenderMode;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripDropDownButton _toolStripDropDownButtonLighting;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripColorPicker _toolStripDropDownButtonBackgroundColor;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripSplitButton _toolStripSplitButtonCrossSectionToggle;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemCrossSectionToggle;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemSectionBoxToggle;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripButton _toolStripButtonTransformToggle;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemShowMarkupIndicators;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemAutohideOcclusions;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemZoomOnSelection;
        private Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem _toolStripMenuItemSummary;
        #endregion
        /// <summary>
        /// includes most recent search on a document tab.
        /// </summary>
        private string _lastSearch;
        private bool _inSearchTextChanged;

        private readonly Support.ProgressSpinner _spinner;
        /// <summary>
        /// A WinForms timer, so TimerLoadingTick runs on the UI thread; the constructor sets its
        /// interval to 80 ms.
        /// </summary>
        private readonly System.Windows.Forms.Timer _timerLoading;

        /// <summary>
        /// Hidden editor controls, created once in the constructor with Visible set to false; the
        /// five that are Controls are added to this tab and moved to child indices 0 to 4.
        /// </summary>
        private readonly Mirilix.Windows.UI.WinForms.Controls.BBTextBox _phantomTextBox;
        private readonly Mirilix.Windows.UI.WinForms.Controls.BBDropDown _phantomDropDown;
        private readonly Mirilix.Windows.UI.WinForms.Controls.BBDropDownEditable _phantomComboBox;
        private readonly Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown _phantomNumericUpDown;
        private readonly DateTimePicker _phantomDateTimePicker;
        /// <summary>
        /// Unlike the other hidden editors, this menu is not added to Controls; the constructor
        /// registers it with AnnotationStateManager instead.
        /// </summary>
        private readonly Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip _phantomStatusContextMenu;

        /// <summary>
        /// _editColumn of -1 and null _editNode and _colorNode are the constructor's starting
        /// values, set before any edit can begin.
        /// </summary>
        private int _editColumn;
        private Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode _editNode;
        private Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLNode _colorNode;

        private Mirilix.Core.Application.Rendering.BB3D.GlobalSceneContext _activeScene3D;

        private readonly IShowMessage _messageManager;
        private readonly Mirilix.Windows.DMS.IWinDMSManager _dmsManager;

        private Mirilix.Core.NORTEVEX.BBVector3 _pointToCenterTo;
        private string _copyFilename;
        private DradeZa.PDFGraphics3D.View3D _copyView;
        /// <summary>
        /// A regex character class that matches a single carriage return or line feed; the doubled
        /// backslashes leave \r and \n for the regex engine to read.
        /// </summary>
        private const string _noCarriageReturnsOrNewLines = "[\\r\\n]";
        #endregion

        /// <summary>
        /// Only UnlockEdit writes this, so it holds the result of the last UnlockEdit call.
        /// </summary>
        internal bool Editable { get; private set; }

        public void UnlockEdit(int pKey)
        {
            // The key is XORed with one fixed constant and compared with another; any other key
            // sets Editable to false, so each call replaces the previous result rather than only
            // ever granting.
            this.Editable = (pKey ^ 74731092) == 777777777;
        }

        public event Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView.TLSubItemMouseHandler OnBeforeContextMenuShow;
        /// <summary>
        /// The constructor subscribes the tab's own DTMOnCheckBoxCheckChanged to this event, so
        /// that handler runs alongside any outside subscribers whenever it is raised.
        /// </summary>
        public event Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView.TLSubItemCheckBoxHandler OnCheckBoxCheckChanged;

        /// <summary>
        /// Resolved from the factory on every access rather than cached in a field.
        /// </summary>
        private Mirilix.Core.Utilities.Interfaces.IAnalytics Analytics => Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.GetAnalytics();

        /// <summary>
        /// Component constructor
        /// </summary>
        public DockTabModelTable()
        {
            #region Messages

            // Both services come from Redline.Core; the later event subscriptions check that core
            // for null, but these two lines run first.
            _messageManager = Redline.Core;
            _dmsManager = Redline.Core.DMSManager;

            // Must run before the lines below, since it creates TLView and the tree context menu
            // that they configure.
            InitializeComponent();

            _copyTreeContextMenuToolStripMenuItem.ImageName = "Copy";

            // Each built-in column follows the same three steps: create it, add it to the view,
            // then register its key as sortable; the color column uses TLColumnColor instead of a
            // plain TLColumn.
            this.ColumnName = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn(KEY_NAME, Mirilix.Core.Localization.CoreLoc.Translated.StrFieldName, 200, true, false);
            this.TLView.AddColumn(this.ColumnName);
            this.TLView.AddSortableColumn(this.ColumnName.Key);
            _columnColor = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumnColor(KEY_COLOR, Mirilix.Core.Localization.CoreLoc.Translated.StrBlendModeColor, 100, true, false);
            this.TLView.AddColumn(_columnColor);
            this.TLView.AddSortableColumn(_columnColor.Key);
            _columnVisible = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn(KEY_VISIBLE, Mirilix.Core.Localization.CoreLoc.Translated.StrVisible, 50, true, false);
            this.TLView.AddColumn(_columnVisible);
            this.TLView.AddSortableColumn(_columnVisible.Key);
            this.ColumnRenderMode = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn(KEY_RENDER_MODE, Mirilix.Core.Localization.CoreLoc.Translated.StrPartRenderMode, 200, true, false);
            this.TLView.AddColumn(this.ColumnRenderMode);
            this.TLView.AddSortableColumn(this.ColumnRenderMode.Key);

            _builtInColumns = new Dictionary<string, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn>();
            _builtInColumns.Add(KEY_NAME, this.ColumnName);
            _builtInColumns.Add(KEY_COLOR, _columnColor);
            _builtInColumns.Add(KEY_VISIBLE, _columnVisible);
            _builtInColumns.Add(KEY_RENDER_MODE, this.ColumnRenderMode);

            _metadataColumns = new Dictionary<string, Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLColumn>();
            _columnDisplayOrder = new List<string>();

            // Reads the view's columns after all four AddColumn calls, so the recorded order
            // matches what the view holds at this point.
            foreach (var column in TLView.TLColumns)
            {
                _columnDisplayOrder.Add(column.Key);
            }

            this.TLView.ActiveColumn = this.ColumnName;

            this.TLView.GroupStyle = Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView.GroupStyleEnum.GROUPING_ENABLED_IN_VIEW;
            this.TLView.ShowTotals = true;
            this.TLView.AllowHeaderReorder = true;
            this.TLView.AllowTreeRightClick = true;
            this.TLView.UseBoldInTLTree = true;
            this.TLView.DrawTreeSeparators = true;

            // Refresh, rich-text and search state are reset here before any handler is attached,
            // so the first events see known values.
            DisableEvents = false;
            _suspendRefresh = false;
            _rebuildRequiredOnResume = false;
            _useRichText = false;

            _lastSearch = string.Empty;
            _inSearchTextChanged = false;

            this.TLView.OnKeyDownExtra += TLViewOnKeyDownExtra;
            this.TLView.OnKeyUpExtra += TLViewOnKeyUpExtra;
            this.TLView.OnBeforeMouseWheel += TLViewOnBeforeMouseWheel;
            this.TLView.Paint += this.TLViewPaint;
            _contextMenuStripTree.ImageScalingSize = Mirilix.Core.Utilities.UI.Support.FormsUtil.ImageScalingSize;

            // When there is no core, the guarded blocks are skipped, so the tab still builds but
            // receives no document, 3D or refresh events.
            var redline = Redline.Core;

            if (null != redline)
            {
                redline.OnDocumentContextSwitch += RedlineOnDocumentContextSwitch;
                redline.OnDocumentContextOpened += RedlineOnDocumentContextOpened;
                redline.OnBeforeDocumentContextClose += RedlineOnDocumentContextClose;
                redline.OnAnnotationsLoaded += RedlineOnAnnotationsLoaded;
                redline.OnAnnotation3DSwitch += RedlineOnAnnotation3DSwitch;

                // Hooked only when the core exists, yet Dispose removes it unconditionally;
                // removing a handler that was never added has no effect in C#.
                DradeZa.APreferences.Keg.OnUnitsChanged += UnitsManagerOnUnitsChanged;

                var documents = redline.Documents;
                documents.OnAnnotation3DModelBuilt += DocumentsOnOnAnnotation3DModelBuilt;
                documents.OnAnnotation3DUpdateView += DocumentsOnOnAnnotation3DUpdateView;
                documents.OnDocClosed += DocumentsOnDocClosed;
                documents.OnDocSaved += DocumentsOnDocSaved;

                redline.OnRedlineLoadComplete += RedlineOnRedlineLoadComplete;
                redline.OnSuspendRefresh += RedlineOnSuspendRefresh;
                redline.OnResumeRefresh += RedlineOnResumeRefresh;
            }

            this.TLView.OnSelectedNodesChanged += TLViewOnSelectedNodesChanged;
            this.TLView.OnSubItemMouseDown += TLViewOnSubItemMouseDown;
            this.TLView.OnSubItemCheckBoxCheckChanged += TLViewOnSubItemCheckBoxCheckChanged;
            this.TLView.OnNodeCollapseChanged += TLViewOnNodeCollapseChanged;
            this.TLView.OnDropDownButtonClick += TLViewOnDropDownButtonClick;
            this.TLView.OnGetColumnFilterText += GetColumnFilterText;
            this.TLView.OnColumnReorder += TLViewOnColumnReorder;

            // Unlike the units event, this preferences hook is added whether or not the core
            // exists.
            DradeZa.APreferences.Keg.OnPreferencesUpdated += PreferenceKegOnPreferencesUpdated;

            _spinner = new Support.ProgressSpinner();

            _timerLoading = new System.Windows.Forms.Timer();
            _timerLoading.Interval = 80;
            _timerLoading.Tick += TimerLoadingTick;

            // -1 is the starting value of the cached node location index, set before any node is
            // shown.
            this.CachedNodeLocationIndex = -1;

            _editNode = null;
            _colorNode = null;
            _editColumn = -1;

            // Editable is fixed by this fixed key for the tab's lifetime unless UnlockEdit is
            // called again.
            UnlockEdit(707771429);

            if (null != redline)
            {
                redline.OnAnnotationsSwitch += this.CoreOnAnnotationsSwitch;
                // OnDocumentContextSwitch now has two handlers from this tab,
                // RedlineOnDocumentContextSwitch from the first block and
                // CoreOnDocumentContextSwitch here; both run on each switch in subscription order.
                redline.OnDocumentContextSwitch += this.CoreOnDocumentContextSwitch;
                redline.OnBeforeCheckClosingDocuments += CoreOnBeforeCheckClosingDocuments;
            }

            this.OnCheckBoxCheckChanged += DTMOnCheckBoxCheckChanged;

            this.TLView.MouseDown += TLViewMouseDown;
            this.TLView.OnColumnResize += TLViewOnColumnResize;
            this.TLView.OnVorHScroll += TLViewOnVorHScroll;

            _phantomTextBox = new Mirilix.Windows.UI.WinForms.Controls.BBTextBox();
            _phantomTextBox.Visible = false;
            _phantomTextBox.KeyDown += TextBoxPhantomKeyDown;
            _phantomTextBox.Leave += TextBoxPhantomLeave;

            _phantomDropDown = new Mirilix.Windows.UI.WinForms.Controls.BBDropDown();
            _phantomDropDown.Visible = false;
            _phantomDropDown.SelectionChangeCommitted += PhantomDropDownSelectionChangeCommitted;
            _phantomDropDown.DropDownClosed += PhantomDropDownDropDownClosed;
            
            _phantomComboBox = new Mirilix.Windows.UI.WinForms.Controls.BBDropDownEditable();
            _phantomComboBox.Visible = false;
            _phantomComboBox.SelectionChangeCommitted += PhantomComboBoxSelectionChangeCommitted;
            _phantomComboBox.KeyDown += PhantomComboBoxKeyDown;

            _phantomNumericUpDown = new Mirilix.Windows.UI.WinForms.Controls.BBNumericUpDown();
            _phantomNumericUpDown.Visible = false;
            // Two decimal places with a step of one, so the arrows change a value such as 1.25 to
            // 2.25.
            _phantomNumericUpDown.DecimalPlaces = 2;
            _phantomNumericUpDown.Increment = decimal.One;
            _phantomNumericUpDown.Leave += PhantomNumericUpDownLeave;
            _phantomNumericUpDown.KeyDown += PhantomNumericUpDownKeyDown;

            _phantomDateTimePicker = new DateTimePicker();
            _phantomDateTimePicker.Visible = false;
            _phantomDateTimePicker.Format = DateTimePickerFormat.Custom;
            _phantomDateTimePicker.Leave += PhantomDateTimePickerLeave;
            _phantomDateTimePicker.CloseUp += PhantomDateTimePickerCloseUp;
            _phantomStatusContextMenu = new Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip();
            // The status menu is registered with AnnotationStateManager rather than parented to
            // the tab.
            Revu.Application.AnnotationStateManager.Register(_phantomStatusContextMenu);

            this.Controls.Add(this._phantomTextBox);
            this.Controls.Add(this._phantomComboBox);
            this.Controls.Add(this._phantomNumericUpDown);
            this.Controls.Add(this._phantomDateTimePicker);
            this.Controls.Add(this._phantomDropDown);
            // In WinForms a lower child index is drawn in front, so indices 0 to 4 put the hidden
            // editors above TLView, which InitializeComponent added first.
            this.Controls.SetChildIndex(this._phantomTextBox, 0);
            this.Controls.SetChildIndex(this._phantomComboBox, 1);
            this.Controls.SetChildIndex(this._phantomNumericUpDown, 2);
            this.Controls.SetChildIndex(this._phantomDateTimePicker, 3);
            this.Controls.SetChildIndex(this._phantomDropDown, 4);

            // Runs once after all columns, handlers and editors exist.
            RefreshDisplay();

            // A static event, so it holds a reference to this tab until Dispose removes the
            // handler.
            Mirilix.Core.Application.Rendering.BB3D.GlobalSceneContext.Annotation3DPreferenceChanged += RefreshDisplay;

            #endregion
        }

        private bool _metadataColumnsInitialized = false;

        /// <summary>
        /// The bool argument is ignored. The rebuild runs only when the updated annotation is the
        /// one in _activeScene3D; with no active scene the left side is null, so only a null
        /// annotation3D would still trigger a rebuild.
        /// </summary>
        private void DocumentsOnOnAnnotation3DUpdateView(DradeZa.Annotations.Annotation3D annotation3D, bool p2)
        {
            if (_activeScene3D?.Annotation3D == annotation3D)
            {
                RebuildPartList(_documentContext);
            }
        }

        private void DocumentsOnOnAnnotation3DModelBuilt(DradeZa.Annotations.Annotation3D annotation3D)
        {
            // BeginInvoke queues the work to the UI thread, and the active-scene check runs when
            // the work executes, so an event for a model that is no longer active by then is
            // dropped.
            Redline.Core.GetInvoker().BeginInvoke(new Action(() =>
            {
                // Compares against the document context's scene, not the _activeScene3D field used
                // by the update-view handler.
                if (_documentContext?.ActiveScene3D?.Annotation3D != annotation3D)
                {
                    return;
                }

                // Only U3D and PRC record analytics; any other subtype goes straight to the
                // rebuild.
                switch (annotation3D.Stream3D.SubType)
                {
                    case "U3D":
                    {
                        DradeZa.Util.PDFUtil.Report.Msg("U3D model loaded");
                        this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "Open3D_U3D");
                        break;
                    }
                    case "PRC":
                    {
                        DradeZa.Util.PDFUtil.Report.Msg("PRC model loaded");
                        this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "Open3D_PRC");

                        // The PRC content checks are independent, so one stream can record several
                        // events, for example both compressed and uncompressed tessellation.
                        if (annotation3D.Stream3D.ContainsUncompressedTessellation)
                            this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "PRC_has_uncompressed_tessellation");

                        if (annotation3D.Stream3D.ContainsCompressedTessellation)
                            this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "PRC_has_compressed_tessellation");

                        if (annotation3D.Stream3D.ContainsUncompressedCYRARIA)
                            this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "PRC_has_uncompressed_cyraria");

                        if (annotation3D.Stream3D.ContainsCompressedCYRARIA)
                            this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "PRC_has_compressed_cyraria");

                        if (annotation3D.Stream3D.ContainsTessellationLines)
                            this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "PRC_has_tessellation_line");

                        if (annotation3D.Stream3D.ContainsMarkups)
                            this.Analytics.EventTrack(Mirilix.Core.Utilities.Dependencies.AnalyticsCategory.Revu, "PRC_has_markup");

                        bool showedWarning;
                        // TryGetValue fails for a document not seen before. The flag is set to
                        // true before the dialog opens, so a second build of the same document's
                        // model never shows the warning again while this tab lives.
                        if (!_hasShownPRCWarningDict.TryGetValue(annotation3D.Document, out showedWarning) || !showedWarning)
                        {
                            _hasShownPRCWarningDict[annotation3D.Document] = true;
                            Redline.Core.DialogShowAgainManager.ShowDialog(Mirilix.Windows.Dialogs.DialogQuestion.DialogQuestionEnum.OK,
                                Mirilix.Windows.Dialogs.DialogMessage.DialogMessageEnum.Warn,
                                Mirilix.Core.Localization.CoreLoc.Translated.Str3DPRCWarningMessage, PRC_WARNING_SHOW_AGAIN_KEY);
                        }

                        break;
                    }
                }

                // Every annotation that passes the active-scene check is rebuilt, whatever its
                // subtype.
                RebuildPartList(_documentContext);
            }));
        }

        /// <summary>
        /// Passed to DialogShowAgainManager with the PRC warning; this class uses the string only
        /// there.
        /// </summary>
        private const string PRC_WARNING_SHOW_AGAIN_KEY = "PRC_Warning_Key";
        private readonly Dictionary<DradeZa.Document, bool> _hasShownPRCWarningDict = new Dictionary<DradeZa.Document, bool>();

        /// <summary>
        /// The base initialization runs first. If no document context is active, the tab keeps the
        /// state the constructor left it in; otherwise it switches to that context, rebuilds and
        /// then refreshes.
        /// </summary>
        public override void Initialize(string pKey, string pText)
        {
            base.Initialize(pKey, pText);
            var dc = Redline.Core.ActiveDocumentContext;
            if (dc != null)
            {
                this.ChangeDocumentContext(dc);
                RefreshDisplay();
            }
        }


        /// <summary>
        /// The rebuild reads the _documentContext field, not the argument, so it uses whatever the
        /// DocumentContext setter stored there.
        /// </summary>
        protected void ChangeDocumentContext(Mirilix.Windows.View.DocumentContext dc)
        {
            this.DocumentContext = dc;
            RebuildPartList(_documentContext);
        }

        protected override void Dispose(bool disposing)
        {
            // The static and preference events are removed before the core is checked, so they are
            // released even when no core exists.
            Mirilix.Core.Application.Rendering.BB3D.GlobalSceneContext.Annotation3DPreferenceChanged -= RefreshDisplay;
            DradeZa.APreferences.Keg.OnUnitsChanged -= UnitsManagerOnUnitsChanged;
            DradeZa.APreferences.Keg.OnPreferencesUpdated -= PreferenceKegOnPreferencesUpdated;

            var redline = Redline.Core;
            if (null != redline)
            {
                redline.OnDocumentContextSwitch -= RedlineOnDocumentContextSwitch;
                redline.OnDocumentContextOpened -= RedlineOnDocumentContextOpened;
                redline.OnBeforeDocumentContextClose -= RedlineOnDocumentContextClose;
                redline.OnAnnotationsLoaded -= RedlineOnAnnotationsLoaded;
                redline.OnAnnotation3DSwitch -= RedlineOnAnnotation3DSwitch;

                var documents = redline.Documents;
                if (null != documents)
                {
                    documents.OnAnnotation3DModelBuilt -= DocumentsOnOnAnnotation3DModelBuilt;
                    documents.OnAnnotation3DUpdateView -= DocumentsOnOnAnnotation3DUpdateView;
                    documents.OnDocClosed -= DocumentsOnDocClosed;
                    documents.OnDocSaved -= DocumentsOnDocSaved;
                }

                redline.OnRedlineLoadComplete -= RedlineOnRedlineLoadComplete;
                redline.OnSuspendRefresh -= RedlineOnSuspendRefresh;
                redline.OnResumeRefresh -= RedlineOnResumeRefresh;
                redline.OnAnnotationsSwitch -= this.CoreOnAnnotationsSwitch;
                redline.OnDocumentContextSwitch -= this.CoreOnDocumentContextSwitch;
                redline.OnBeforeCheckClosingDocuments -= CoreOnBeforeCheckClosingDocuments;
            }

            // The designer container is released only on an explicit dispose; the event removals
            // above run in both cases.
            if (disposing)
                components?.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required to be called from the Constructor in order to initialize the dock tab.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabMarkup));
            this.TLView = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView();
            this._contextMenuStripTree = new Mirilix.Windows.UI.WinForms.Controls.BBContextMenuStrip(this.components);
            this._copyTreeContextMenuToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._expandTreeContextMenuToolStripMenuItem = new Mirilix.Windows.UI.WinForms.Controls.NorraReltripMenuItem();
            this._contextMenuStripTree.SuspendLayout();
            this.SuspendLayout();
            // 
            // TLView
            // 
            resources.ApplyResources(this.TLView, "tlView");
            this.TLView.Name = "tlView";
            // 
            // _contextMenuStripTree
            // 
            this._contextMenuStripTree.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._copyTreeContextMenuToolStripMenuItem,
            this._expandTreeContextMenuToolStripMenuItem});
            this._contextMenuStripTree.Name = "contextMenuStripTree";
            resources.ApplyResources(this._contextMenuStripTree, "contextMenuStripTree");
            // 
            // _copoTreeContextMenuToolStripMenuItem
            // 
            this._copyTreeContextMenuToolStripMenuItem.Name = "_copoTreeContextMenuToolStripMenuItem";
            resources.ApplyResources(this._copyTreeContextMenuToolStripMenuItem, "_copoTreeContextMenuToolStripMenuItem");
            this._copyTreeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.CopyTreeContextMenuToolStripMenuItem_Click);
            // 
            // _expandTreeContextMenuToolStripMenuItem
            // 
            this._expandTreeContextMenuToolStripMenuItem.Name = "_expandTreeContextMenuToolStripMenuItem";
            resources.ApplyResources(this._expandTreeContextMenuToolStripMenuItem, "_expandTreeContextMenuToolStripMenuItem");
            this._expandTreeContextMenuToolStripMenuItem.Click += new System.EventHandler(this.ExpandTreeContextMenuToolStripMenuItem_Click);
            // 
            // DockTabMarkup
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.TLView);
            this.Name = "DockTabMarkup";
            this._contextMenuStripTree.ResumeLayout(false);
            this.ResumeLayout(false);

        }
    }
}
