/*
 * Declares the state and constructor of a docked search tab that runs text and visual searches
 * over the current file or many files through a SearchManager, and shows the hits in a
 * single-column tree-list view. The constructor localizes captions, then subscribes to theme,
 * entitlement, document, page, batch, studio-tab and sign-out events. The SearchManager and the
 * core document hooks are set up only when Redline.Core exists. Most handlers here just call
 * RefreshDisplay or ClearResults, so the tab rebuilds its display from the current context instead
 * of patching it. OnLoad and the scroll handler fix up layout once controls have real sizes and
 * positions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Mirilix;
using Mirilix.Windows;
using Mirilix.Windows.UI;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.WinForms;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using Mirilix.Windows.Dock;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Tabs.Search;
using Mirilix.Core.Framework.Support.Annotations;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Fonts;
using DradeZa.Annotations;
using Mirilix.Core.Application.Rendering.VisualSearch;
using Mirilix.Core.Localization;
using Mirilix.Core.Graphics;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities.UI;
using Mirilix.Windows.Tabs.Studio;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interfaces;
using Rectangle = System.Drawing.Rectangle;

namespace Mirilix.Windows.Tabs
{
    using Redline = Mirilix.Framework.Redline;
    using Mirilix.Framework.Dock;
    using TLView = Mirilix.Utilities.GUI.TreeListView.TLView;
    using TLNode = Mirilix.Utilities.GUI.TreeListView.TLNode;
    using TLColumn = Mirilix.Utilities.GUI.TreeListView.TLColumn;
    /// <remarks>
    /// Communicate with the SearchManager for multi-file searching.
    /// </remarks>
    public partial class DockTabSearch2 : DockTab, ICollapsePanelContainer
    {
        private const int VISUAL_SEARCH_RESOLUTION = 250;

        #region Data

        /// <summary>
        /// Assigned only inside the constructor's Redline.Core check, so it stays null when no core
        /// exists; code that touches it must test for null, as the visual configuration step does.
        /// </summary>
        private readonly SearchManager m_oSearchManager;
        private int m_iCount;

        /// <summary>
        /// The constructor starts these as a current-file, text-mode search.
        /// </summary>
        private SearchManager.SearchModeItem.SearchModeEnum m_eDefaultMode;
        private bool m_bDefaultSearchIsText;
        private SearchManager.SearchResultDoc m_oLastSearchedDoc;
        private AAction m_oCachedHyperlinkAction;
        private AAction m_oCachedOriginalHyperlinkAction;
        private bool m_bCachedIsRelative;

        // view only
        private bool m_bIsViewMode;
        private string m_sSearchTerms;

        private ProcessModeEnum m_oReplaceProcessMode;
        private DialogProgressViewModel m_oDialogProgress;
        private string m_sReplaceText;
        private AFontItem m_oFallbackFont;
        private bool m_bUserCancel;

        /// <summary>
        /// Built with a 10 ms interval and wired to m_oDelayFocusTimer_Tick; the constructor does
        /// not start it.
        /// </summary>
        private readonly Timer m_oDelayFocusTimer;
        private bool m_bRefreshing;

        private bool m_bCachedSearchFileNames;

        /// <summary>
        /// Starts empty in the constructor and is never reassigned, being readonly.
        /// </summary>
        private readonly List<SearchProcessor> m_oProcessors;

        /// <summary>
        /// Visual search region state: the rectangle starts as BBRectangleF.Empty, and the page and
        /// preview bitmap start null, until a region is picked.
        /// </summary>
        private BBRectangleF m_rVisualSearchRect;
        private Page m_oVisualSearchPage;
        private Document m_oVisualSearchDocument;
        private Bitmap m_oVisualSearchPreview;
        /// <summary>
        /// Initialized to an empty list in the constructor; the public setter lets callers replace
        /// it, including with null.
        /// </summary>
        public List<VisualSearchSelection> VisualSearchSelections { get; set; }
        /// <summary>
        /// No access modifier, so private; the constructor hooks its CheckedChanged and Click and
        /// gives it 2 pixels of right padding.
        /// </summary>
        BBCheckBox toolStripCheckBox;
        private bool m_bCollapsePanelCollapsedLoading;
        /// <summary>
        /// Read from the entitlement service under the "Navigation.VisualSearch" key at
        /// construction, and read again on each EntitlementChanged before the display is refreshed.
        /// </summary>
        private bool _isVisualSearchFeatureEnabled;

        private readonly Dictionary<Page, List<BBPointF>> m_oActiveCountHash;
        /// <summary>
        /// Bound as the DataSource of comboBoxSearchIn, so adding or removing items here changes
        /// the drop-down's entries directly.
        /// </summary>
        private readonly BindingList<SearchInItem> m_oSearchInItems;
        private string m_sCountData;
        /// <summary>
        /// Dummy root row that the tool strip is positioned over; created in the constructor and
        /// added to the list view as a manual node.
        /// </summary>
        private TLNode _parentNode;
        /// <summary>
        /// Set to Redline.Core only when the core exists; otherwise it stays null.
        /// </summary>
        private readonly IShowMessage _messageManager;
        private readonly Mirilix.Windows.Tabs.Search.SearchActionsDropDownViewModel _searchActionsVM;
        // Not in vm - it cannot be MVVM due to the view being constructed with the vm.
        private Mirilix.Windows.Tabs.Search.SearchActionDropDown _searchActionsView;

        // Stores the state of a bunch of checkboxes and such in order to potentially restore their state for various actions
        private CachedSearchSettingsValues m_cachedValues;
        private readonly IAnalytics _analytics;
        private readonly IWinDMSManager _dmsManager;
        private readonly IEntitlementService _entitlementService;
        /// <summary>
        /// Expression-bodied, so each read fetches InputManager from Redline.Core again; it follows
        /// the current core and throws a NullReferenceException whenever Redline.Core is null.
        /// </summary>
        private InputManager _inputManager => Redline.Core.InputManager;

        #endregion

        #region Designer Controls

        private IContainer components;
        private NorraReltrip toolStrip;
        private CollapsePanel collapsePanelCriteria;
        private TLView tlView;
        private NorraReltripDropDownButton toolStripDropDownButtonCheckOptions;
        private NorraReltripButton toolStripButtonReplaceChecked;
        private BBCheckBox checkBoxIncludeSubFolders;
        private BBCheckBox checkBoxIncludeSubFoldersVisual;
        private BBButton buttonBrowse;
        private BBTextBox textBoxFolder;
        private BBDropDown comboBoxSearchIn;
        private BBTextBox textBoxSearchTerms;
        private Mirilix.Windows.Controls.ClearSearchButton buttonClearSearch;
        private BBButton buttonSearch;
        private BBButton buttonAdvanced;
        private BBCheckBox checkBoxWholeWordsOnly;
        private BBCheckBox checkBoxCaseSensitive;
        private BBCheckBox checkBoxSearchMarkups;
        private BBCheckBox checkBoxSearchPages;
        private BBLabel labelStatus;
        private CollapsePanel collapsePanelOptions;
        private NorraReltripButton toolStripButtonClearSearchResults;
        private BBCheckBox checkBoxSearchFormFields;
        private BBCheckBox checkBoxSearchFileProperties;
        private BBCheckBox checkBoxSearchFilenames;
        private BBButton buttonVisualSelect;
        private NorraReltripButton toolStripButtonVisual;
        private NorraReltripButton toolStripButtonText;
        private BBPanel panelVisualPreview;
        private CollapsePanel collapsePanelOptionsVisualSearch;
        private BBSlider trackBarSensitivity;
        private BBLabel labelSensitivity;
        private BBCheckBox checkBoxVisualSearch2;
        private BBCheckBox checkBoxSearchRotated;
        private BBCheckBox checkBoxFilterLargeObjects;
        private BBCheckBox checkBoxFilterColors;
        private BBButton buttonFineTune;
        private BBCheckBox checkBoxFineTune;
        private BBCheckBox checkBoxVisualSearchMarkups;
        private BBContextMenuStrip contextMenuStripBatchManage;
        private TableLayoutPanel criteriaTableLayoutPanel;
        private TableLayoutPanel innerTable;
        private CollapsePanel resultCollapsePanel;
        private BBTableLayout optionsLayout;
        private BBTableLayout visualOptionsLayout;

        #endregion


        #region Constructor

        /// <summary>
        /// Order matters: _dmsManager is read first because the SearchManager built later takes it,
        /// and InitializeComponent must run before any control below is touched.
        /// </summary>
        public DockTabSearch2()
        {
            // Null when there is no core; the core block later subscribes to OnDMSDocumentReleased
            // on this value.
            _dmsManager = Redline.Core != null ? Redline.Core.DMSManager : null;
            InitializeComponent();

            // Localized strings replace the designer captions; two controls in the same pair share
            // one string, such as both include-subfolders boxes.
            buttonAdvanced.Text = CoreLoc.Translated.StrAdvancedEllipses;
            buttonBrowse.Text = CoreLoc.Regional.StrEllipsis;
            buttonFineTune.Text = CoreLoc.Translated.StrRefineColors;
            buttonSearch.Text = CoreLoc.Translated.StrAutoCompleteCategorySearch;
            buttonVisualSelect.Text = CoreLoc.Translated.StrGetRectangle;
            checkBoxCaseSensitive.Text = CoreLoc.Translated.StrCaseSensitive;
            checkBoxFilterColors.Text = CoreLoc.Translated.StrFilterByColor;
            checkBoxFilterLargeObjects.Text = CoreLoc.Translated.StrLimitBySelection;
            checkBoxFineTune.Text = CoreLoc.Translated.StrSearchForFineDetail;
            checkBoxIncludeSubFolders.Text = CoreLoc.Translated.StrIncludeSubFolders_1;
            checkBoxIncludeSubFoldersVisual.Text = CoreLoc.Translated.StrIncludeSubFolders_1;
            checkBoxSearchFilenames.Text = CoreLoc.Translated.StrSearchFilenames;
            checkBoxSearchFileProperties.Text = CoreLoc.Translated.StrSearchFileProperties;
            checkBoxSearchFormFields.Text = CoreLoc.Translated.StrSearchFormFields;
            checkBoxSearchMarkups.Text = CoreLoc.Translated.StrSearchMarkups;
            checkBoxSearchPages.Text = CoreLoc.Translated.StrSearchPages;
            checkBoxSearchRotated.Text = CoreLoc.Translated.StrSearchMultipleRotations;
            checkBoxVisualSearch2.Text = CoreLoc.Regional.StrVS20;
            checkBoxVisualSearchMarkups.Text = CoreLoc.Translated.StrSearchMarkups;
            checkBoxWholeWordsOnly.Text = CoreLoc.Translated.StrWholeWordsOnly;
            collapsePanelCriteria.Text = CoreLoc.Translated.StrCriteria;
            collapsePanelOptions.Text = CoreLoc.Translated.StrOptions;
            resultCollapsePanel.Text = CoreLoc.Translated.StrResults;
            collapsePanelOptionsVisualSearch.Text = CoreLoc.Translated.StrOptions;
            labelSensitivity.Text = CoreLoc.Translated.StrSensitivityColon;
            toolStrip.Text = CoreLoc.Translated.StrAutoCompleteCategorySearch;
            toolStripButtonClearSearchResults.Text = CoreLoc.Translated.StrClearSearchResults;
            toolStripButtonReplaceChecked.Text = CoreLoc.Translated.StrReplaceChecked;
            toolStripDropDownButtonCheckOptions.Text = CoreLoc.Translated.StrCheckOptions;
            VisualSearchSelections = new List<VisualSearchSelection>();
            // Colors are applied once now and again on every theme change through
            // BBTheme_ThemeChanged.
            UpdateThemeColors();
            BBTheme.ThemeChanged += BBTheme_ThemeChanged;

            _entitlementService = UtilitiesFactory.Worker.GetEntitlementService();
            _entitlementService.EntitlementChanged += EntitlementService_EntitlementChanged;
            // On dispose, the theme and entitlement handlers are removed so those sources stop
            // calling into a disposed tab and do not keep it reachable.
            Disposed += (sender, args) =>
            {
                BBTheme.ThemeChanged -= BBTheme_ThemeChanged;
                _entitlementService.EntitlementChanged -= EntitlementService_EntitlementChanged;
            };

            m_eDefaultMode = SearchManager.SearchModeItem.SearchModeEnum.CurrentFile;
            m_bDefaultSearchIsText = true;
            m_oLastSearchedDoc = null;
            m_oCachedHyperlinkAction = null;
            m_oCachedOriginalHyperlinkAction = null;
            m_bCachedIsRelative = false;
            // The feature flag is read after the entitlement service is obtained, because
            // IsFeatureEnabled is called on that service.
            _isVisualSearchFeatureEnabled = _entitlementService.IsFeatureEnabled("Navigation.VisualSearch");

            // The border is turned off on the search box; the next step adds a scaled 5-pixel left
            // margin while keeping its top and bottom margins.
            textBoxSearchTerms.DrawBorder = false;
            // Provide a small separation from the left search icon
            textBoxSearchTerms.Margin = new System.Windows.Forms.Padding(5.ScaleUIHiRes(),
                                                                                          textBoxSearchTerms.Margin.Top,
                                                                                          0,
                                                                                          textBoxSearchTerms.Margin.Bottom);
            // Gaining and losing focus both go to the same handler, which must work out the new
            // state itself.
            textBoxSearchTerms.GotFocus += new EventHandler(SearchBox_FocusChanged);
            textBoxSearchTerms.LostFocus += new EventHandler(SearchBox_FocusChanged);
            // Binds the clear button to the search box so it can act on that text.
            buttonClearSearch.SetClearSearch(textBoxSearchTerms);

            // Moves the drop-down down by 2 scaled pixels and leaves its other margins as they
            // are.
            comboBoxSearchIn.Margin = new System.Windows.Forms.Padding(comboBoxSearchIn.Margin.Left,
                                                                       comboBoxSearchIn.Margin.Top + 2.ScaleUIHiRes(),
                                                                       comboBoxSearchIn.Margin.Right,
                                                                       comboBoxSearchIn.Margin.Bottom);

            criteriaTableLayoutPanel.Paint += criteriaTableLayoutPanel_Paint;


            // The default search folder is the user's Personal (Documents) folder.
            textBoxFolder.Text = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // Both items are tagged ViewModePolicy.ShowRestricted; SetViewMode later passes the
            // whole tool strip item collection to SetToolStripItemViewMode.
            toolStripDropDownButtonCheckOptions.Tag = ViewModePolicy.ShowRestricted;
            toolStripButtonReplaceChecked.Tag = ViewModePolicy.ShowRestricted;

            /* Set up the search results list view. */
            this.tlView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(tlView_OnBeforeMouseWheel);
            this.tlView.OnKeyDownExtra += new KeyEventHandler(tlView_OnKeyDownExtra);
            this.tlView.OnKeyUpExtra += new KeyEventHandler(tlView_OnKeyUpExtra);

            // The list is set up as one flat column named "Result", 200 wide, with no header, no
            // grouping and no tree selection; index 0 makes that column active.
            this.tlView.GroupStyle = TLView.GroupStyleEnum.NONE;
            this.tlView.AllowTreeSelection = false;
            this.tlView.ShowHeader = false;
            this.tlView.AddColumn(new TLColumn("Result", 200, true, false));
            this.tlView.ActiveColumnIndex = 0;

            this.m_oDelayFocusTimer = new Timer { Interval = 10 };
            this.m_oDelayFocusTimer.Tick += new EventHandler(m_oDelayFocusTimer_Tick);

            this.m_bRefreshing = false;

            m_oProcessors = new List<SearchProcessor>();

            this.m_rVisualSearchRect = BBRectangleF.Empty;
            this.m_oVisualSearchPage = null;
            this.m_oVisualSearchPreview = null;

            this.m_oActiveCountHash = new Dictionary<Page, List<BBPointF>>();

            m_oSearchInItems = new BindingList<SearchInItem>();

            // The binding is set while the list is still empty; items added later show up through
            // the BindingList's change notifications.
            comboBoxSearchIn.DataSource = m_oSearchInItems;

            // Everything that needs the core lives in this block: the SearchManager and its
            // events, document and page hooks, auto-complete and studio tab events, and the first
            // RefreshDisplay.
            if (Redline.Core != null)
            {
                this.m_oSearchManager = new SearchManager(_dmsManager);
                // Result, obsolete-result, completion, cancel, studio-begin and two progress
                // events all flow back into handlers on this tab.
                this.m_oSearchManager.OnSearchResults += new SearchManager.SearchResultsHandler(m_oSearchManager_OnSearchResults);
                this.m_oSearchManager.OnStudioSearchResults += new SearchManager.StudioSearchResultsHandler(m_oSearchManager_OnStudioSearchResults);
                this.m_oSearchManager.OnSearchResultObsolete += new SearchManager.SearchResultHandler(m_oSearchManager_OnSearchResultObsolete);
                this.m_oSearchManager.OnSearchResultObsoleteComplete += new SearchManager.SearchHandler(m_oSearchManager_OnSearchResultObsoleteComplete);
                this.m_oSearchManager.OnSearchComplete += new SearchManager.SearchHandler(m_oSearchManager_OnSearchComplete);
                this.m_oSearchManager.OnSearchCancel += new SearchManager.SearchHandler(m_oSearchManager_OnSearchCancel);
                this.m_oSearchManager.OnStudioSearchBegin += new SearchManager.SearchHandler(m_oSearchManager_OnStudioSearchBegin);
                this.m_oSearchManager.OnProgressUpdate += new SearchManager.SearchProgressHandler(m_oSearchManager_OnProgressUpdate);
                this.m_oSearchManager.OnProgressUpdateSnippetGeneration += new SearchManager.SearchProgressHandlerSnippetGeneration(m_oSearchManager_OnProgressUpdateSnippetGeneration);

                _messageManager = Redline.Core;

                Redline.Core.OnDocumentContextSwitch += new Mirilix.Framework.View.HandlerDocumentContext(m_oRedline_OnDocumentContextSwitch);
                Redline.Core.OnDocumentContextPageSwitch += new Mirilix.Framework.View.HandlerDocumentContext(Core_OnDocumentContextPageSwitch);
                // Releasing a DMS document goes to ADMSCancelSearch.
                _dmsManager.OnDMSDocumentReleased += ADMSCancelSearch;

                // Closing documents share the same handlers whether or not they were active, so
                // results for any closing document are handled alike.
                Redline.Core.Documents.OnDocClose += Documents_OnDocClose;
                Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
                Redline.Core.Documents.OnDocUnactivatedClose += Documents_OnDocClose;
                Redline.Core.Documents.OnDocUnactivatedClosed += Documents_OnDocClosed;
                Redline.Core.Documents.OnDocOpen += Documents_OnDocOpen;
                Redline.Core.Documents.OnDocRebuild += Documents_OnDocRebuild;
                Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;

                // The end of an annotation batch is hooked, alongside single annotation deletes
                // above.
                Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;

                Redline.Core.OnSelectedPagesUpdate += Core_OnSelectedPagesUpdate;

                Redline.Core.OnPageSetUpdate += Core_OnPageSetUpdate;

                // Make the search box match our auto-complete across the program.
                Redline.Core.AutoCompleteManager.RegisterTextBox(this.textBoxSearchTerms.TextBox, "Search");

                Revu.Application.OnStudioDashboardTabActivated += Application_OnStudioDashboardTabActivated;
                Revu.Application.OnStudioDashboardTabClosed += Application_OnStudioDashboardTabClosed;

                // The first display refresh happens only when the core exists.
                RefreshDisplay();
            }

            this.tlView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(tlView_OnSelectedNodesChanged);
            this.tlView.MouseUp += new MouseEventHandler(tlView_MouseUp);

            // Collapse-change handlers for both option panels are hooked after this flag is
            // cleared.
            m_bCollapsePanelCollapsedLoading = false;
            collapsePanelOptions.OnCollapseChanging += new CollapsePanel.CollapseChangedHandler(collapsePanelOptions_OnCollapseChanging);
            collapsePanelOptionsVisualSearch.OnCollapseChanging += new CollapsePanel.CollapseChangedHandler(collapsePanelOptionsVisualSearch_OnCollapseChanging);
            // Each options panel is sized to end 10 scaled pixels below its last check box: with
            // optionsLayout.Top 24 and checkBoxWholeWordsOnly.Bottom 120, the height is 24 + 120 +
            // 10 = 154 when scaling leaves 10 as 10.
            collapsePanelOptions.Height = optionsLayout.Top + checkBoxWholeWordsOnly.Bottom + 10.ScaleUIHiRes();
            collapsePanelOptionsVisualSearch.Height = visualOptionsLayout.Top + checkBoxFineTune.Bottom + 10.ScaleUIHiRes();

            // The visual search configuration starts from the designer's check box states, so the
            // first visual search uses what the user sees; without a SearchManager there is
            // nothing to set.
            if (this.m_oSearchManager != null)
            {
                this.m_oSearchManager.VisualSearchConfiguration.SearchRotatedSymbols = this.checkBoxSearchRotated.Checked;
                this.m_oSearchManager.VisualSearchConfiguration.FilterLargeObjects = this.checkBoxFilterLargeObjects.Checked;
                this.m_oSearchManager.VisualSearchConfiguration.FilterColors = this.checkBoxFilterColors.Checked;
            }

            // Signing out clears the results.
            StudioManager.Instance.SignOutEvent += Instance_SignOutEvent;

            // Mode toggles are handled on MouseUp, and any change to their Checked state re-runs
            // RefreshOptionsVisible so the text or visual option panels follow the selected mode.
            toolStripButtonVisual.MouseUp += toolStripButtonVisual_CheckClicked;
            toolStripButtonText.MouseUp += toolStripButtonText_CheckClicked;
            toolStripButtonVisual.CheckedChanged += (_, __) => RefreshOptionsVisible();
            toolStripButtonText.CheckedChanged += (_, __) => RefreshOptionsVisible();

            // The dummy node draws hierarchy lines, so results under it appear as a tree beneath
            // the tool strip row.
            _parentNode = new TLNode { IsDummy = true, DrawsHierarchy = true };

            tlView.AddManualNode(_parentNode);

            toolStripCheckBox.CheckedChanged += new EventHandler(ToolStripButtonCheckChanged);
            toolStripCheckBox.Click += ToolStripCheckBox_Click;
            toolStripCheckBox.Padding = new System.Windows.Forms.Padding(0, 0, 2, 0);

            // The tool strip becomes a child of the list view, sized to one node row and the
            // view's width, and indented three tree levels: with X 0 and StandardTreeOffset 16 it
            // sits at x 48, y 0.
            tlView.Controls.Add(toolStrip);
            tlView.OnVorHScroll += toolStrip_OnVorHScroll;
            toolStrip.Location = new Point(_parentNode.Rectangle.X + tlView.StandardTreeOffset * 3, 0);
            toolStrip.Height = _parentNode.StandardHeight;
            toolStrip.Width = tlView.Width;
            // BringToFront keeps the strip drawn above the rows; NodeYOffset then shifts node
            // drawing down by 5.
            toolStrip.BringToFront();
            tlView.NodeYOffset = 5;

            buttonBrowse.Height = textBoxFolder.Height;
            // Each tool strip item gets 1-pixel side margins and a scaled height of 24; drop-down
            // buttons get width 32 for their arrow, other items 24.
            foreach(System.Windows.Forms.ToolStripItem buttonItem in toolStrip.Items)
            {
                buttonItem.Margin = new System.Windows.Forms.Padding(1, 0, 1, 0);
                buttonItem.Width = buttonItem is NorraReltripDropDownButton ? 32.ScaleUIHiRes() : 24.ScaleUIHiRes();
                buttonItem.Height = 24.ScaleUIHiRes();
            }

            // Runs once here so the option panels match the initial toggle state before any toggle
            // event fires.
            RefreshOptionsVisible();

            _analytics = UtilitiesFactory.Worker.GetAnalytics();
            // Both include-subfolders boxes are checked before their sync handlers are attached,
            // so no syncing runs for these initial values.
            checkBoxIncludeSubFolders.Checked = true;
            checkBoxIncludeSubFoldersVisual.Checked = true;
            // The two boxes mirror each other; each handler writes only when the values differ, so
            // a change settles after one round: checking one sets the other, whose handler then
            // sees equal values and stops.
            checkBoxIncludeSubFolders.CheckedChanged += (sender, args) =>
            {
                if (checkBoxIncludeSubFoldersVisual.Checked != checkBoxIncludeSubFolders.Checked)
                {
                    checkBoxIncludeSubFoldersVisual.Checked = checkBoxIncludeSubFolders.Checked;
                }
            };
            checkBoxIncludeSubFoldersVisual.CheckedChanged += (sender, args) =>
            {
                if (checkBoxIncludeSubFolders.Checked != checkBoxIncludeSubFoldersVisual.Checked)
                {
                    checkBoxIncludeSubFolders.Checked = checkBoxIncludeSubFoldersVisual.Checked;
                }
            };
            // The view model gets this tab, and the drop-down view is built from that view model,
            // which is why the view cannot be made by binding.
            _searchActionsVM = new Search.SearchActionsDropDownViewModel(this);
            _searchActionsView = new Search.SearchActionDropDown(_searchActionsVM);
            this.toolStripDropDownButtonCheckOptions.DropDown = _searchActionsView;
            // Each time the drop-down opens, the context menu is rebuilt for
            // ProcessModeEnum.Checked, so its entries reflect the current results.
            toolStripDropDownButtonCheckOptions.DropDownOpening += ToolStripDropDownButtonCheckOptions_DropDownOpening;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs in OnLoad, after layout has a real font and size; if the preferred width is 90
            // and the label is 70, the label grows to 90 and the slider moves right by 20; a
            // smaller preferred width gives a negative shift and moves the slider left.
            var oPreferredWidth = labelSensitivity.PreferredSize.Width;
            var oRightMove = oPreferredWidth - labelSensitivity.Width;
            // Increase width of the label, and move to the right the slider by 
            // the same amount, before the preferred size increment.
            labelSensitivity.Width = oPreferredWidth;
            trackBarSensitivity.Left += oRightMove;
        }

        private void ToolStripDropDownButtonCheckOptions_DropDownOpening(object sender, EventArgs e)
        {
            RefreshContextMenu(ProcessModeEnum.Checked);
        }

        /// <summary>
        /// Only the three collapse panels and the slider track are themed here; other controls are
        /// left as they are.
        /// </summary>
        private void UpdateThemeColors()
        {
            collapsePanelCriteria.BackColor = BBTheme.Theme.UIBackgroundColor;
            collapsePanelOptions.BackColor = BBTheme.Theme.UIBackgroundColor;
            collapsePanelOptionsVisualSearch.BackColor = BBTheme.Theme.UIBackgroundColor;
            trackBarSensitivity.TrackOnColor = BBTheme.Theme.ControlFillColor;
        }

        private void BBTheme_ThemeChanged(object sender, EventArgs e)
        {
            UpdateThemeColors();
        }

        private void EntitlementService_EntitlementChanged(object sender, EventArgs args)
        {
            // Re-reads the flag before refreshing, so RefreshDisplay sees the new entitlement.
            _isVisualSearchFeatureEnabled = _entitlementService.IsFeatureEnabled("Navigation.VisualSearch");
            RefreshDisplay();
        }

        /// <summary>
        /// Items are updated first, then the flag is stored before RefreshDisplay reads it, and the
        /// list view is invalidated so its rows repaint for the new mode.
        /// </summary>
        public override void SetViewMode(bool isViewMode)
        {
            NorraReltripMenuItem.SetToolStripItemViewMode(toolStrip.Items, isViewMode);
            m_bIsViewMode = isViewMode;
            RefreshDisplay();
            tlView.Invalidate();
        }

        /// <summary>
        /// Activating or closing a studio dashboard tab only triggers a display refresh.
        /// </summary>
        void Application_OnStudioDashboardTabClosed(Mirilix.Windows.View.DocumentTab.StudioTab.StudioDashboardTabHeaderControl pTabHeader)
        {
            RefreshDisplay();
        }

        void Application_OnStudioDashboardTabActivated(Mirilix.Windows.View.DocumentTab.StudioTab.StudioDashboardTabHeaderControl pTabHeader)
        {
            RefreshDisplay();
        }

        void Instance_SignOutEvent(object sender, EventArgs e)
        {
            ClearResults();
        }

        /// <summary>
        /// Keeps the tool strip over the results' parent node row, indented three tree levels, when
        /// the list scrolls.
        /// </summary>
        private void toolStrip_OnVorHScroll()
        {
            // Both coordinates come from the parent node's current rectangle, so horizontal and
            // vertical scrolling both move the strip; the constructor's initial Y of 0 is replaced
            // on the first scroll.
            toolStrip.Location = new Point(_parentNode.Rectangle.X + tlView.StandardTreeOffset * 3, _parentNode.Rectangle.Y);
        }

        /// <summary>
        /// The base initialization runs first; the display is refreshed only when a document
        /// context is already active, since otherwise there is no context to show yet.
        /// </summary>
        public override void Initialize(string pKey, string pText)
        {
            base.Initialize(pKey, pText);

            if (Redline.Core.ActiveDocumentContext != null)
            {
                RefreshDisplay();
            }
        }

        #endregion
    }
}
