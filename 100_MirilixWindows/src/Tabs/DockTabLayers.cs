using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using DradeZa;
using Mirilix.Windows.View;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using DradeZa.OptionalContent;
using OCOrder = DradeZa.OptionalContent.OCOrder;
using OCGroup = DradeZa.OptionalContent.OCGroup;
using DradeZa.APreferences;
using DradeZa.Annotations;
using Mirilix.Core.Localization;
using DradeZa.Util;
using Mirilix.Windows.Dock;
using System.Drawing.Drawing2D;
using Mirilix.Windows.Dialogs;
using Mirilix.Windows.Dialogs.Layers;
using System.Threading;
using Mirilix.Windows.Tabs.Layers;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;
using DradeZa.Security;
using System.Xml;
using Mirilix.Windows.UI.WinForms.Controls.Utilities;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Interfaces;
using Mirilix.Core.Application;
using Mirilix.Util;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.Enums;
using Mirilix.Windows.UI.WPF;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Framework.Support.Annotations;
using System.Linq;
using Mirilix.Windows.UI.Themes;
using System.Xml.Linq;

namespace Mirilix.Windows.Tabs
{
    public class DockTabLayers : DockTab
    {
        #region Init Code

        /// <summary>
        /// Progress identifier unique to this class. ExtractPagesLayers is given it, and
        /// Documents_OnProgressDoc forwards a progress report to the dialog only when the report
        /// carries this same ID, so progress from other document operations does not move this bar.
        /// </summary>
        private static readonly int EXTRACTION_ID = UniqueID.Get();

        /// <summary>
        /// Height in pixels of the band at the top and bottom of the tree where a layer drag starts
        /// auto-scrolling. tlView_DragOver also divides by the literal 25f, so the scroll speed
        /// grows from zero at the inner edge of the band to its full value at the outer edge.
        /// </summary>
        private const int SCROLL_DMZ = 25;

        /// <summary>
        /// Index values for TLView.HighlightColumnIndex; -1 highlights no column.
        /// </summary>
        private const int tlColumnIndex_None = -1;
        /// <summary>
        /// Column 2 is Print because the constructor adds the Layer column first (index 0) and
        /// InitColumns then adds Lock, Print and Export as 1, 2 and 3. Reordering those AddColumn
        /// calls would make these highlights point at the wrong column.
        /// </summary>
        private const int tlColumnIndex_Print = 2;
        private const int tlColumnIndex_Export = 3;

        /// <summary>
        /// Toolbar and context-menu items are kept as fields so RefreshDisplay and
        /// RefreshDisplayContextMenu can change their Enabled and Checked state later; the
        /// context-menu ones stay null until BuildContextMenu runs.
        /// </summary>
        private NorraReltripDropDownButton m_oToolStripDropDownSaveConfiguration;
        private NorraReltripMenuItem m_oToolStripMenuItemSaveConfiguration;
        private NorraReltripMenuItem m_oToolStripMenuItemNewConfiguration;
        private NorraReltripMenuItem m_oToolStripMenuItemDeleteConfiguration;
        private NorraReltripDropDownButton m_oToolStripDropDownAddLayerFromPage;
        private NorraReltripDropDownButton m_oToolStripDropDownAddBlankLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemLayerProperties;
        private NorraReltripMenuItem m_oToolStripMenuItemActivateLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemAddPageLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemAddBlankLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemAddLayerGroup;
        private NorraReltripMenuItem m_oToolStripMenuItemDeleteLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemExportAsPage;
        private NorraReltripMenuItem m_oToolStripMenuItemImportFromPage;
        private NorraReltripMenuItem m_oToolStripMenuItemRenameLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemFlattenLayer;
        private NorraReltripMenuItem m_oToolStripMenuItemUnflattenLayer;

        /// <summary>
        /// State for one export-to-page run. ExportLayerAsPage fills these before starting the
        /// progress task, ProcessExportLayersAsPage reads them, and CleanUpProgress clears the page
        /// and group set afterwards; the file name is kept so the exported file can be opened.
        /// </summary>
        private DialogProgressViewModel m_oDialogProgress;
        private HashSet<OCGroup> m_oDialogProgressOCGroups;
        private Page m_oDialogProgressPage;
        private String m_sDialogProgressFileName;

        /// <summary>
        /// Set by ProcessExportLayersAsPage from the extraction result, forced to false by a
        /// cancel, and checked by ExportLayerAsPage to choose between the error message and opening
        /// the new file.
        /// </summary>
        private bool m_bDialogProgressSuccess;

        /// <summary>
        /// True from the moment tlView_MouseMove starts an internal layer drag until the finally
        /// block of tlView_DragDrop; the drag handlers treat a drop or a Move effect as a layer
        /// reorder only while this is set.
        /// </summary>
        private bool m_bDragging;
        /// <summary>
        /// Node under the pointer that currently carries a drag-target marker. tlView_DragOver sets
        /// it, and DragLeave and DragDrop use it to clear the marker.
        /// </summary>
        private TLNode m_oDropTargetNode;
        /// <summary>
        /// One-shot timer that expands a collapsed drop target after the pointer has hovered over
        /// it for the interval set in the constructor.
        /// </summary>
        private readonly System.Windows.Forms.Timer m_oHoverTimer;
        private readonly System.Windows.Forms.Timer m_oAutoScrollTimer;
        /// <summary>
        /// Signed pixel step applied by each auto-scroll tick; negative values scroll up, positive
        /// values scroll down.
        /// </summary>
        private int m_iAutoScollBy;
        /// <summary>
        /// Created only when DocumentCanvas.IsWin8Tablet is true and null otherwise; FireDoDragDrop
        /// uses it only under the same condition.
        /// </summary>
        private readonly Mirilix.Core.Utilities.UI.Support.CustomDragDrop m_oCustomDragDrop;

        /// <summary>
        /// Re-entrancy guard for RefreshLayerState(Page); tlView_OnSubItemCheckBoxCheckChanged also
        /// ignores checkbox events while it is set.
        /// </summary>
        private bool m_bRefreshingLayerState;
        /// <summary>
        /// True only while Rebuild repopulates the tree and the configuration combo box, so
        /// toolStripComboBoxConfiguration_SelectedIndexChanged does not apply a configuration and
        /// Documents_OnOptionalContentChanged does not change the combo selection in the middle of
        /// it.
        /// </summary>
        private bool m_bLoading;

        private BBDropDown _mOToolStripComboBoxConfiguration;
        private NorraReltripMenuItem m_oToolStripMenuItemShowPrintLayers;
        private NorraReltripMenuItem m_oToolStripMenuItemShowExportLayers;
        private NorraReltripMenuItem m_oToolStripMenuItemShowAllLayers;
        private NorraReltripMenuItem m_oToolStripMenuItemShowPageOnly;
        private NorraReltripMenuItem m_oToolStripMenuItemSortAlphabetically;
        protected NorraReltripMenuItem m_oToolStripMenuItemShowLayer;

        /// <summary>
        /// Snapshot taken by Documents_OnDocSave and consumed by Documents_OnDocSaved; closing a
        /// document or switching or closing a context sets both fields back to null so a snapshot
        /// is never applied to a different document.
        /// </summary>
        private List<LayerSaveState> m_oSavedLayersStates;
        private String m_sSavedConfigName;

        private readonly IAnalytics _analytics;

        /// <summary>
        /// The layer tree. Every node's Tag holds its OCOrder, and sub-item 0 is the layer or
        /// layer-group cell that most handlers read.
        /// </summary>
        private TLView tlView;
        /// <summary>
        /// Text box laid over a layer row for in-place renaming; its Tag holds the layer being
        /// edited while it is visible.
        /// </summary>
        private TextBox textBoxPhantom;

        /// <summary>
        /// Per-layer On and Locked flags keyed by OCGroup.ID; only groups with a non-null ID are
        /// stored, so they can be found again with LookupOCGroup after the save.
        /// </summary>
        private struct LayerSaveState
        {
            public int ID;
            public bool On;
            public bool Locked;
        }

        /// <summary>
        /// Sets up the tree columns, subscribes to core document events (only when Redline.Core
        /// exists) and to the view's own events, and creates the drag timers. Both the custom
        /// tablet drag source and the standard TLView drag events are routed to the same four
        /// handlers.
        /// </summary>
        internal DockTabLayers(IAnalytics pAnalytics)
        {
            // EditTextBox refuses to open the rename box while this is false; AllowEdits near the
            // end of the constructor turns it on.
            m_bAllowEdits = false;

            InitializeComponent();

            m_bMouseDown = false;
            m_oMouseDownPoint = Point.Empty;

            textBoxPhantom.Visible = false;

            tlView.GroupStyle = TLView.GroupStyleEnum.Style_Layers;
            tlView.AllowTreeSelection = false;
            // Sorting follows the stored preference, so the alphabetical choice survives between
            // sessions; SortLayersAlphabetically flips both together.
            tlView.SortItems = Keg.LayersSortAlphabetically;
            tlView.ShowHeader = true;
            // The Layer column must be added first so it becomes index 0 and the tlColumnIndex
            // constants and the width loop in InitColumns line up.
            tlView.AddColumn(new TLColumn("Layer", CoreLoc.Translated.StrFeatureLayer, 200, true, false));
            tlView.HighlightColumnIndex = tlColumnIndex_None;

            m_bRefreshingLayerState = false;
            m_bLoading = false;
       

            tlView.OnBeforeMouseWheel += tlView_OnBeforeMouseWheel;
            // _messageManager is readonly and is assigned only here, so it stays null when there
            // is no core; CreateNewLayer uses it to report a blank name.
            if (Redline.Core != null)
            {
                _messageManager = Redline.Core;
                Redline.Core.Documents.OnOptionalContentChanged += Documents_OnOptionalContentChanged;
                Redline.Core.Documents.OnOptionalContentAdded += Documents_OnOptionalContentAdded;
                Redline.Core.Documents.OnDocSave += Documents_OnDocSave;
                Redline.Core.Documents.OnDocSaved += Documents_OnDocSaved;

                Redline.Core.Documents.OnDocClosed += Documents_OnDocClosed;
                Redline.Core.Documents.OnPageLoaded += Documents_OnPageLoaded;
                Redline.Core.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
                Redline.Core.Documents.OnAnnotationDelete += Documents_OnAnnotationDelete;
                Redline.Core.BatchAnnotationManager.OnEndBatch += BatchAnnotationManager_OnEndBatch;
                Redline.Core.OnDocumentContextSwitch += m_oRedline_OnDocumentContextSwitch;
                Redline.Core.OnDocumentContextClosed += m_oRedline_OnDocumentContextClosed;
                Redline.Core.OnDocumentContextPageSwitch += m_oRedline_OnDocumentContextPageSwitch;
                Redline.Core.OnAnnotationsRebuild += Core_OnAnnotationsRebuild;
            }

            // Checkbox toggles, double-click renames and right-click menus all come from the
            // view's sub-item events, and the column resize and scroll events move the rename box
            // along with its row.
            tlView.OnSubItemCheckBoxCheckChanged += this.tlView_OnSubItemCheckBoxCheckChanged;
            tlView.OnSubItemMouseDown += this.tlView_OnSubItemMouseDown;
            tlView.OnColumnResize += this.tlView_ResizeTextBox;
            tlView.OnVorHScroll += this.tlView_ResizeTextBox;
            tlView.OnSelectedNodesChanged += this.tlView_OnSelectedNodesChanged;
            tlView.MouseDown += this.tlView_MouseDown;
            tlView.MouseMove += this.tlView_MouseMove;
            tlView.MouseUp += this.tlView_MouseUp;

            // Called after the Layer column is added, so Lock, Print and Export become columns 1
            // to 3.
            this.InitColumns();
            this.UpdateColors();

            _analytics = pAnalytics;

            // * Drag and drop for the layer panel

            // nothing currently being dragged
            m_bDragging = false;
            m_oDropTargetNode = null;

            // initialize timer but disable at beginning
            m_oHoverTimer = new System.Windows.Forms.Timer();
            // Timer intervals are in milliseconds, so a collapsed node under a drag opens after
            // two seconds of hovering.
            m_oHoverTimer.Interval = 2000;
            m_oHoverTimer.Tick += m_oHoverTimer_Tick;
            m_oHoverTimer.Enabled = false;

            m_oAutoScrollTimer = new System.Windows.Forms.Timer();
            // Auto-scroll runs at 50 ms per tick for as long as the pointer stays in a scroll
            // band.
            m_oAutoScrollTimer.Interval = 50;
            m_oAutoScrollTimer.Tick += m_oAutoScrollTimer_Tick;
            m_oAutoScrollTimer.Enabled = false;

            m_iAutoScollBy = 0;

            _analytics = UtilitiesFactory.Worker.GetAnalytics();

            AllowEdits();            

            // On tablets the CustomDragDrop helper raises the drag events. The standard TLView
            // drag events below are attached either way, so both paths call the same handlers.
            if (DocumentCanvas.IsWin8Tablet)
            {
                m_oCustomDragDrop = new CustomDragDrop(TLView);
                m_oCustomDragDrop.DragEnter += tlView_DragEnter;
                m_oCustomDragDrop.DragOver += tlView_DragOver;
                m_oCustomDragDrop.DragLeave += tlView_DragLeave;
                m_oCustomDragDrop.DragDrop += tlView_DragDrop;
            }

            TLView.DragEnter += tlView_DragEnter;
            TLView.DragOver += tlView_DragOver;
            TLView.DragLeave += tlView_DragLeave;
            TLView.DragDrop += tlView_DragDrop;
        }

        

        /// <summary>
        /// Creates the tree view and the hidden rename text box, applies their layout from the
        /// class resources and hooks the text box's key and focus-loss events that end a rename.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabLayers));
            this.tlView = new Mirilix.Windows.UI.WinForms.Controls.TreeListView.TLView();
            this.textBoxPhantom = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tlView
            // 
            this.tlView.AllowDrop = true;
            this.tlView.BackColor = System.Drawing.SystemColors.Window;
            this.tlView.ChildrenSortComparison = null;
            resources.ApplyResources(this.tlView, "tlView");
            this.tlView.Name = "tlView";
            this.tlView.ShowNodesWithNoChildren = false;
            this.tlView.SortChildren = false;
            this.tlView.SortItems = false;
            // 
            // textBoxPhantom
            // 
            resources.ApplyResources(this.textBoxPhantom, "textBoxPhantom");
            this.textBoxPhantom.Name = "textBoxPhantom";
            this.textBoxPhantom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.textBoxPhantom_KeyDown);
            this.textBoxPhantom.Leave += new System.EventHandler(this.textBoxPhantom_Leave);
            // 
            // DockTabLayers
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.textBoxPhantom);
            this.Controls.Add(this.tlView);
            this.Name = "DockTabLayers";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        /// <summary>
        /// Selection changes refresh the toolbar, because several items depend on whether anything
        /// is selected.
        /// </summary>
        private void TLView_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
        {
            RefreshDisplay();
        }     
               
        /// <summary>
        /// Also attached to OnDocumentContextClosed in BuildToolStrip, so closing a context
        /// refreshes the toolbar the same way a switch does.
        /// </summary>
        private void Core_OnDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Builds the full toolbar on top of BuildBasicToolStrip and hooks the extra key handlers.
        /// BuildBasicToolStrip returns [Layers, combo]; inserting at 1, 2 and 3 gives [Layers,
        /// AddBlank, AddFromPage, separator, combo], and inserting at 5, which equals the item
        /// count, appends Save Configuration last.
        /// </summary>
        public override NorraReltrip BuildToolStrip()
        {
            TLView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(TLView_OnSelectedNodesChanged);
            Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(Core_OnDocumentContextSwitch);
            Redline.Core.OnDocumentContextClosed += new HandlerDocumentContext(Core_OnDocumentContextSwitch);


            // * Save Configuration menu item
            m_oToolStripDropDownSaveConfiguration = new NorraReltripDropDownButton(CoreLoc.Translated.StrSaveConfiguration, "Preferences", "");
            m_oToolStripMenuItemSaveConfiguration = new NorraReltripMenuItem(CoreLoc.Translated.StrSaveConfiguration, "LayersSaveConfig", new EventHandler(this.SaveConfiguration));
            m_oToolStripMenuItemNewConfiguration = new NorraReltripMenuItem(CoreLoc.Translated.StrNewConfiguration, "LayersAddConfig", new EventHandler(this.NewConfiguration));
            m_oToolStripMenuItemDeleteConfiguration = new NorraReltripMenuItem(CoreLoc.Translated.StrDeleteConfiguration, "LayersDeleteConfig", new EventHandler(this.DeleteConfiguration));

            m_oToolStripDropDownSaveConfiguration.DropDown.Items.AddRange(new ToolStripItem[] {
                m_oToolStripMenuItemSaveConfiguration,
                m_oToolStripMenuItemNewConfiguration,
                m_oToolStripMenuItemDeleteConfiguration});

            // * Add Layer menu item
            m_oToolStripDropDownAddBlankLayer = new NorraReltripDropDownButton(CoreLoc.Translated.StrAddNewLayer, "LayersCreate", "");
            ToolStripDropDownItem createOcgBefore = new NorraReltripMenuItem(CoreLoc.Translated.StrAddBefore, null, new EventHandler(this.AddBlankLayerBefore));
            ToolStripDropDownItem createOcgAfter = new NorraReltripMenuItem(CoreLoc.Translated.StrAddAfter, null, new EventHandler(this.AddBlankLayerAfter));
            ToolStripDropDownItem createOcgChild = new NorraReltripMenuItem(CoreLoc.Translated.StrAddChild, null, new EventHandler(this.AddBlankLayerChild));

            m_oToolStripDropDownAddBlankLayer.DropDown.Items.AddRange(new ToolStripItem[] {
                createOcgBefore,
                createOcgAfter,
                createOcgChild});

            m_oToolStripDropDownAddLayerFromPage = new NorraReltripDropDownButton(CoreLoc.Translated.StrAddLayerFromPage, "LayersAdd", "");

            ToolStripDropDownItem beforeOcgMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrAddBefore, null, new EventHandler(this.AddLayerBefore));
            ToolStripDropDownItem afterOcgMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrAddAfter, null, new EventHandler(this.AddLayerAfter));
            ToolStripDropDownItem childOcgMenuItem = new NorraReltripMenuItem(CoreLoc.Translated.StrAddChild, null, new EventHandler(this.AddLayerChild));

            m_oToolStripDropDownAddLayerFromPage.DropDown.Items.AddRange(new ToolStripItem[] {
                beforeOcgMenuItem,
                afterOcgMenuItem,
                childOcgMenuItem});

            // Subscribe to event so it can determine if the drop down items should be selectable based on TLView selection
            m_oToolStripDropDownAddBlankLayer.DropDownOpening += ToolStripDropDownAddBlankLayerDropDownOpening;
            m_oToolStripDropDownAddLayerFromPage.DropDownOpening += ToolStripDropDownAddLayerFromPageDropDownOpening;

            NorraReltrip retVal = BuildBasicToolStrip();
            // Tags these drop-downs with ViewModePolicy.AvailableInHandMode for whatever reads
            // item Tags elsewhere.
            m_oToolStripDropDownAddBlankLayer.Tag = ViewModePolicy.AvailableInHandMode;
            m_oToolStripDropDownAddLayerFromPage.Tag = ViewModePolicy.AvailableInHandMode;
            m_oToolStripDropDownSaveConfiguration.Tag = ViewModePolicy.AvailableInHandMode;
            retVal.SuspendLayout();
            retVal.Items.Insert(1, m_oToolStripDropDownAddBlankLayer);
            retVal.Items.Insert(2, m_oToolStripDropDownAddLayerFromPage);
            retVal.Items.Insert(3, new NorraReltripSeparator());
            retVal.Items.Insert(5, m_oToolStripDropDownSaveConfiguration);
            retVal.ResumeLayout();

            // Delete and F2 reach the tab through these extra handlers; every other key is passed
            // on to _inputManager.
            TLView.OnKeyDownExtra += new KeyEventHandler(this.TLView_OnKeyDownExtra);
            TLView.OnKeyUpExtra += new KeyEventHandler(this.TLView_OnKeyUpExtra);

            // RefreshDisplay sets Enabled on the toolbar items created above, so it can run only
            // once they exist.
            RefreshDisplay();
            return retVal;
        }       

        /// <summary>
        /// Add Child (index 2) stays disabled with no selection, because AddLayerChild needs a
        /// parent node and otherwise leaves the tree unchanged.
        /// </summary>
        private void ToolStripDropDownAddLayerFromPageDropDownOpening(object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            Boolean enable = selectedNodes != null && selectedNodes.Count > 0;
            m_oToolStripDropDownAddLayerFromPage.DropDownItems[2].Enabled = enable;
        }
          

        /// <summary>
        /// Same rule as the Add Layer From Page drop-down: Add Child as a blank layer needs a
        /// selected parent.
        /// </summary>
        private void ToolStripDropDownAddBlankLayerDropDownOpening(object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            Boolean enable = selectedNodes != null && selectedNodes.Count > 0;
            m_oToolStripDropDownAddBlankLayer.DropDownItems[2].Enabled = enable;
        }

        /// <summary>
        /// Delete and F2 are acted on in the key-down handler, so their key-up is suppressed here
        /// and not passed to _inputManager; other keys are passed on unchanged.
        /// </summary>
        private void TLView_OnKeyUpExtra(object sender, KeyEventArgs e)
        {
            Keys k = e.KeyData;
            if (k == Keys.Delete || k == Keys.F2)
            {
                e.SuppressKeyPress = true;
                return;
            }
            _inputManager.KeyUp(e);
        }

        /// <summary>
        /// Delete and F2 act only with edit rights and at least one selected node. When those
        /// checks fail the key is still consumed and not sent to _inputManager; every other key
        /// goes there.
        /// </summary>
        private void TLView_OnKeyDownExtra(object sender, KeyEventArgs e)
        {
            Keys k = e.KeyData;
            switch (k)
            {
                case Keys.Delete:
                    Document doc = Redline.Core.ActiveDocument;
                    List<TLNode> selectedNodes = TLView.SelectedNodes;
                    if (doc != null && doc.DocSecurityFlags.CanEdit && selectedNodes != null && selectedNodes.Count > 0)
                    {
                        DeleteLayer(null, e);
                        break;
                    }
                    break;
                case Keys.F2:
                    Document doc1 = Redline.Core.ActiveDocument;
                    List<TLNode> selectedNodes1 = TLView.SelectedNodes;
                    if (doc1 != null && doc1.DocSecurityFlags.CanEdit && selectedNodes1 != null && selectedNodes1.Count > 0)
                    {
                        RenameLayer(null, e);
                        break;
                    }
                    break;
                default:
                    _inputManager.KeyDown(e);
                    break;
            }
        }

        /// <summary>
        /// Appends the layer-editing items to the basic Show, Isolate and Show All menu. The inline
        /// assignments keep each item in its field so RefreshDisplayContextMenu and RefreshDisplay
        /// can enable or disable it before the menu is shown.
        /// </summary>
        public override BBContextMenuStrip BuildContextMenu()
        {
            // * Layer Properties
            m_oToolStripMenuItemLayerProperties = new NorraReltripMenuItem(CoreLoc.Translated.StrLayerProperties + "...", null, new EventHandler(this.ShowProperties));
            m_oToolStripMenuItemActivateLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrMarkupLayer, null, new EventHandler(this.SetActiveLayer));

            BBContextMenuStrip retVal = BuildBasicContextMenu();
            retVal.Items.AddRange(new ToolStripItem[] {
                new NorraReltripSeparator(),
                m_oToolStripMenuItemActivateLayer,
                m_oToolStripMenuItemAddPageLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrAddLayerFromPage, null,
                    new NorraReltripMenuItem(CoreLoc.Translated.StrAddBefore, null, new EventHandler(this.AddLayerBefore)),
                    new NorraReltripMenuItem(CoreLoc.Translated.StrAddAfter, null, new EventHandler(this.AddLayerAfter)),
                    new NorraReltripMenuItem(CoreLoc.Translated.StrAddChild, null, new EventHandler(this.AddLayerChild))),
                 m_oToolStripMenuItemAddBlankLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrAddNewLayer, null,
                    new NorraReltripMenuItem(CoreLoc.Translated.StrAddBefore, null, new EventHandler(this.AddBlankLayerBefore)),
                    new NorraReltripMenuItem(CoreLoc.Translated.StrAddAfter, null, new EventHandler(this.AddBlankLayerAfter)),
                    new NorraReltripMenuItem(CoreLoc.Translated.StrAddChild, null, new EventHandler(this.AddBlankLayerChild))),
                m_oToolStripMenuItemAddLayerGroup = new NorraReltripMenuItem(CoreLoc.Translated.StrNewLayerGroup, null, new EventHandler(this.AddNewLayerGroup)),
                m_oToolStripMenuItemRenameLayer = new NorraReltripMenuItem(CoreLoc.Translated.strRename, null, new EventHandler(this.RenameLayer)),
                m_oToolStripMenuItemDeleteLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrDelete, null, new EventHandler(this.DeleteLayer)),
                new NorraReltripSeparator(),
                m_oToolStripMenuItemExportAsPage = new NorraReltripMenuItem(CoreLoc.Translated.StrExportLayerToPage, null, new EventHandler(this.ExportLayerAsPage)),
                m_oToolStripMenuItemImportFromPage = new NorraReltripMenuItem(CoreLoc.Translated.StrImportLayerFromPage, null, new EventHandler(this.ImportLayerAsPage)),
                new NorraReltripSeparator(),
                m_oToolStripMenuItemFlattenLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureBatchFlattenMarkups + "...", null, new EventHandler(this.FlattenMarkups)),
                m_oToolStripMenuItemUnflattenLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrUnflattenMarkups + "...", null, new EventHandler(this.UnflattenMarkups)),
                new NorraReltripSeparator(),
                m_oToolStripMenuItemLayerProperties });
            return retVal;


        }        

        /// <summary>
        /// Opens the rename box on the first selected node's sub-item 0; EditTextBox itself checks
        /// edit rights and the layer's lock.
        /// </summary>
        private void RenameLayer(Object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {
                ITLSubItemLayer pLayer = selectedNodes[0].GetSubItem(0) as ITLSubItemLayer;
                EditTextBox(pLayer, Point.Empty);
            }
        }

        /// <summary>
        /// Moves the nodes of newly added layers next to pSelectedNode, in the model and in the
        /// tree. The anchor is looked up again with FindNode, and each group's OCOrder in the
        /// active configuration is placed with AddSibling before or after it. The matching tree
        /// node is then moved to the same place, so no full rebuild is needed. Nothing changes when
        /// the group list is empty or there is no anchor node.
        /// </summary>
        private void AddLayer(List<OCGroup> pOCGroups, TLNode pSelectedNode, Boolean pBefore)
        {
            var context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                if (pOCGroups != null && pOCGroups.Count > 0 && pSelectedNode != null)
                {

                    // FindOrders maps the groups to their OCOrders in the active configuration;
                    // those orders are what get moved.
                    List<OCOrder> ocOrders = context.Document.DocCatalog.OCProperties.ActiveConfiguration.FindOrders(pOCGroups);
                    ITLSubItemLayer pAfterLayer = null;
                    pAfterLayer = pSelectedNode.GetSubItem(0) as ITLSubItemLayer;

                    // FindNode matches layers by OCGroup ID and layer groups by title, so the
                    // anchor becomes the first node in the tree that matches the selected node's
                    // order.
                    TLNode afterNode = FindNode(pAfterLayer.OCOrder, null);
                    pAfterLayer = afterNode.GetSubItem(0) as ITLSubItemLayer;
                    OCOrder afterOcOrder = pAfterLayer.OCOrder;

                    List<TLNode> tlNodes = new List<TLNode>();

                    context.Document.TransactionStart(CoreLoc.Translated.StrAddLayer, DocTransRebuildEnum.REBUILD_ALL);
                    try
                    {
                        foreach (OCOrder ocOrder in ocOrders)
                        {

                            // The node for the new layer is looked up in the current tree, so that
                            // layer must already be present as a node when this runs.
                            TLNode addNode = FindNode(ocOrder, null);
                            if (afterOcOrder != null)
                            {
                                if (afterNode.Parent != null)
                                {
                                    List<TLNode> siblings = afterNode.Parent.Children;
                                    int index = siblings.IndexOf(afterNode);
                                    // If the new node already sits directly after the anchor under
                                    // the same parent, the loop ends and nothing further is moved.
                                    if (index < siblings.Count - 1 && (addNode == siblings[index + 1]))
                                        break;
                                }
                                // Reorders the model first; the final true argument is passed
                                // through to AddSibling as given.
                                afterOcOrder.OCConfiguration.AddSibling(afterOcOrder, ocOrder, pBefore, true);

                                // A top-level node is a manual node of the view and has to be
                                // removed through the view; a nested one is removed from its
                                // parent's child list.
                                if (addNode.Parent == null)
                                {
                                    TLView.RemoveManualNode(addNode, false);
                                }
                                else
                                {
                                    addNode.Parent.RemoveChild(addNode);
                                }

                                // ChildIndex is read after the removal, so it already reflects the
                                // shortened list. Example: with the anchor at index 2 and pBefore
                                // false, the node goes in at index 3; with pBefore true it goes in
                                // at index 2 and pushes the anchor to 3.
                                if (afterNode.Parent == null)
                                {
                                    TLView.InsertManualNode(afterNode.ChildIndex + (pBefore ? 0 : 1), addNode);
                                }
                                else
                                {
                                    afterNode.Parent.InsertChild(afterNode.ChildIndex + (pBefore ? 0 : 1), addNode);
                                }
                            }
                        }
                    }

                    finally
                    {
                        // The transaction is closed in finally, so an exception during the moves
                        // still ends it.
                        context.Document.TransactionEnd();
                    }
                    RefreshDisplay();
                    // RebuildLocations recomputes row positions after nodes were moved by hand;
                    // without it, rows are drawn at their old positions.
                    TLView.RebuildLocations(true);
                    TLView.UpdateSelectedNodes(tlNodes, true);
                }
                // Runs whenever there is an active context, even when nothing was added.
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Lets the application add the layer content from a page, then places the groups it
        /// returns before the anchor node.
        /// </summary>
        private void AddLayerBefore(Object sender, EventArgs e)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                List<OCGroup> ocGroups;
                TLNode addLayer = TLView.SelectedNode;
                // Use the first node when none is selected
                if (addLayer == null && TLView.Nodes.Count > 0)
                {
                    addLayer = TLView.Nodes[0];
                }
                Revu.Application.DocumentAddLayer(context.Document, context.ActivePage, context.GetSelectedPages(true), out ocGroups);
                AddLayer(ocGroups, addLayer, true);
            }
        }

        /// <summary>
        /// Places the added groups after the selected node. There is no first-node fallback here,
        /// so with no selection AddLayer receives a null anchor and leaves the tree as it is.
        /// </summary>
        private void AddLayerAfter(Object sender, EventArgs e)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                List<OCGroup> ocGroups;
                TLNode addLayer = TLView.SelectedNode;
                Revu.Application.DocumentAddLayer(context.Document, context.ActivePage, context.GetSelectedPages(true), out ocGroups);
                AddLayer(ocGroups, addLayer, false);
            }
        }

        /// <summary>
        /// Adds layer content from a page through the application, then nests the returned groups
        /// as children of the selected node.
        /// </summary>
        private void AddLayerChild(Object sender, EventArgs e)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                List<OCGroup> ocGroups;
                TLNode addLayer = TLView.SelectedNode;
                Revu.Application.DocumentAddLayer(context.Document, context.ActivePage, context.GetSelectedPages(true), out ocGroups);
                AddLayerChild(ocGroups, addLayer);
            }
        }

        /// <summary>
        /// Moves the new layers' orders and nodes in as the first children of pSelectedNode. A node
        /// that is already a direct child is left where it is. With no existing children the order
        /// is added with AddChild and the node appended; otherwise it goes in as a sibling before
        /// the current first child and at tree index 0. The parent is then expanded so the new
        /// child can be seen.
        /// </summary>
        private void AddLayerChild(List<OCGroup> pOCGroups, TLNode pSelectedNode)
        {
            var context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                if (pOCGroups != null && pOCGroups.Count > 0 && pSelectedNode != null)
                {
                    List<OCOrder> ocOrders = context.Document.DocCatalog.OCProperties.ActiveConfiguration.FindOrders(pOCGroups);
                    ITLSubItemLayer pAfterLayer = null;
                    pAfterLayer = pSelectedNode.GetSubItem(0) as ITLSubItemLayer;

                    TLNode afterNode = FindNode(pAfterLayer.OCOrder, null);
                    pAfterLayer = afterNode.GetSubItem(0) as ITLSubItemLayer;
                    OCOrder afterOcOrder = pAfterLayer.OCOrder;

                    List<TLNode> tlNodes = new List<TLNode>();

                    context.Document.TransactionStart(CoreLoc.Translated.StrAddLayer, DocTransRebuildEnum.REBUILD_ALL);
                    try
                    {
                        foreach (OCOrder ocOrder in ocOrders)
                        {
                            TLNode addNode = FindNode(ocOrder, null);
                            if (afterOcOrder != null)
                            {                                
                                Boolean isChild = false;
                                foreach (TLNode layer in afterNode.Children)
                                {
                                    if (layer == addNode)
                                    {
                                        isChild = true;
                                        break;
                                    }                                   
                                }

                                if (!isChild)
                                {
                                    if (addNode.Parent == null)
                                    {
                                        TLView.RemoveManualNode(addNode, false);
                                    }
                                    else
                                    {
                                        addNode.Parent.RemoveChild(addNode);
                                    }

                                    // First is the anchor's current first child order, or null
                                    // when it has none.
                                    OCOrder first = afterOcOrder.First;
                                    if (first == null)
                                    {
                                        afterOcOrder.OCConfiguration.AddChild(afterOcOrder, ocOrder, true);
                                        afterNode.AddChild(addNode);
                                    }
                                    else
                                    {
                                        first.OCConfiguration.AddSibling(first, ocOrder, true, true);
                                        afterNode.InsertChild(0, addNode);
                                    }

                                    // Expands the parent so the newly nested node is visible right
                                    // away.
                                    afterNode.SetCollapse(false);
                                }                                
                            }
                        }
                    }
                    finally
                    {
                        context.Document.TransactionEnd();
                    }
                    RefreshDisplay();
                    TLView.RebuildLocations(true);
                    TLView.UpdateSelectedNodes(tlNodes, true);
                }
                Redline.Core.RefreshDisplay();
            }
        }

        /// <summary>
        /// Prompts for a name through CreateNewLayer and, if a group was created, places it before
        /// the selected node or before the first top-level node when nothing is selected.
        /// </summary>
        private void AddBlankLayerBefore(Object sender, EventArgs e)
        {
            OCGroup ocGroup = null;
            TLNode addLayer = TLView.SelectedNode;

            // Use the first node when none is selected
            if (addLayer == null && TLView.Nodes.Count > 0)
            {
                addLayer = TLView.Nodes[0];
            }

            // ocGroup comes back null when the dialog is cancelled or the creation throws, and
            // then nothing is placed.
            CreateNewLayer(false, out ocGroup);
            if (ocGroup != null)
            {
                List<OCGroup> ocGroups = new List<OCGroup>() { ocGroup };
                AddLayer(ocGroups, addLayer, true);
            }
        }

        /// <summary>
        /// Same as AddBlankLayerBefore but places the new group after the selected node, with no
        /// fallback when nothing is selected.
        /// </summary>
        private void AddBlankLayerAfter(Object sender, EventArgs e)
        {
            OCGroup ocGroup = null;
            TLNode addLayer = TLView.SelectedNode;
            CreateNewLayer(false, out ocGroup);
            if (ocGroup != null)
            {
                List<OCGroup> ocGroups = new List<OCGroup>() { ocGroup };
                AddLayer(ocGroups, addLayer, false);
            }
        }

        /// <summary>
        /// Creates a blank layer and nests it as the first child of the selected node.
        /// </summary>
        private void AddBlankLayerChild(Object sender, EventArgs e)
        {
            OCGroup ocGroup = null;
            TLNode addLayer = TLView.SelectedNode;

            CreateNewLayer(false, out ocGroup);
            if (ocGroup != null)
            {
                List<OCGroup> ocGroups = new List<OCGroup>() { ocGroup }; 
                AddLayerChild(ocGroups, addLayer);
            }
        }

        //Make a new Empty Group
        private void AddNewLayerGroup(Object sender, EventArgs e)
        {
            // Inserts an empty layer group right after the first selected node, under the same
            // parent, with a unique title. The tree is rebuilt inside the transaction so FindNode
            // can locate the new node, and the rename box opens on it. An exception is reported
            // and the transaction is cancelled only if it had been started.
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {
                OCOrder ocOrder = selectedNodes[0].Tag as OCOrder;
                if (ocOrder != null)
                {
                    Document doc = ocOrder.OCConfiguration.OCProperties.Document;
                    Boolean inTransaction = false;
                    try
                    {                        
                        doc.TransactionStart(CoreLoc.Translated.StrNewLayerGroup, DocTransRebuildEnum.REBUILD_ALL);
                        inTransaction = true;
                        // The new order takes the configuration and parent of the selected order,
                        // so it becomes a sibling of it.
                        var ocGroup = new OCOrder(ocOrder.OCConfiguration, ocOrder.Parent, GetUniqueLayerName(ocOrder.OCConfiguration, CoreLoc.Translated.StrNewLayerGroup));
                        ocOrder.OCConfiguration.AddSibling(ocOrder, ocGroup, false, true);
                        // A full rebuild is used here, not a hand-made node, so the new group's
                        // node exists before FindNode looks for it.
                        Rebuild(Redline.Core.ActiveDocumentContext);

                        var node = FindNode(ocGroup, null);
                        if (node != null)
                        {
                            var layer = node.GetSubItem(0) as ITLSubItemLayer;

                            if (layer != null)
                            {
                                EditTextBox(layer, Point.Empty);
                            }
                        }
                        doc.TransactionEnd();
                        inTransaction = false;
                    }
                    catch(Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        if (inTransaction)
                        {
                            doc.TransactionCancel(true);
                        }
                    }
                }
            }
        }

        // Appends a number to the base name until no order in the configuration uses it
        private String GetUniqueLayerName(OCConfiguration pOCConfiguration, String pBaseName)
        {
            // Tries the base name, then base+"1", base+"2" and so on until FindOrder finds no
            // match. Example: if "Group" and "Group1" are taken but "Group2" is free, the loop
            // stops with i = 2 and returns "Group2". With a null configuration the base name is
            // returned as it is.
            if (pOCConfiguration != null)
            {
                int i = 0;
                OCOrder ocOrder = pOCConfiguration.FindOrder(pBaseName);
                while (ocOrder != null)
                {
                    ++i;
                    ocOrder = pOCConfiguration.FindOrder(pBaseName + i.ToString());
                }
                if (i > 0)
                {
                    pBaseName += i.ToString();
                }
            }
            return pBaseName;
        }

        private void DeleteLayer(Object sender, EventArgs e)
        {
            // Gathers every OCOrder under each selected node into a set, so selecting a parent and
            // one of its children still lists each order once. The dialog is shown only when Init
            // accepts the set, and the document is refreshed only after OK.
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {
                HashSet<OCOrder> pOCOrders = new HashSet<OCOrder>();
                foreach (TLNode selectedNode in selectedNodes)
                {
                    OCOrder pOCOrder = selectedNode.Tag as OCOrder;
                    if (pOCOrder != null)
                    {
                        pOCOrders.UnionWith(pOCOrder.GetOCOrders());
                    }
                }

                if (pOCOrders.Count > 0)
                {
                    DialogDeleteLayer ddl = new DialogDeleteLayer();
                    if (ddl.Init(pOCOrders) && ddl.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                    {
                        Redline.Core.RefreshDocument();
                    }
                }
            }
        }

        /// <summary>
        /// Collects the distinct group names of the selected nodes (duplicates by name are dropped)
        /// and asks the application to flatten their markups on the active page and the selected
        /// pages.
        /// </summary>
        private void FlattenMarkups(Object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {
                List<String> ocGroupIds = new List<String>();

                foreach (TLNode node in selectedNodes)
                {
                    OCGroup ocGroup = (node.Tag as OCOrder).OCGroup;
                    if (ocGroup != null && !ocGroupIds.Contains(ocGroup.Name))
                    {
                        ocGroupIds.Add(ocGroup.Name);
                    }
                }

                if (ocGroupIds.Count > 0)
                {
                    DocumentContext context = Redline.Core.ActiveDocumentContext;
                    Revu.Application.DocumentFlattenMarkups(Redline.Core.ActivePage, context?.GetSelectedPages(true), ocGroupIds, false, true);
                }
            }
        }

        private void ExportLayerAsPage(Object sender, EventArgs e)
        {
            Page page = Redline.Core.ActivePage;
            if (page != null)
            {
                List<TLNode> selectedNodes = TLView.SelectedNodes;
                if (selectedNodes != null && selectedNodes.Count > 0)
                {
                    HashSet<OCGroup> pOCGroups = new HashSet<OCGroup>();
                    // Groups not used on the active page are dropped, so nodes whose content is
                    // elsewhere in the document contribute nothing to the export.
                    HashSet<OCGroup> docOCGroups = page.GetOCGroups();
                    foreach (TLNode pNode in selectedNodes)
                    {
                        OCOrder pNodeOrder = pNode.Tag as OCOrder;
                        if (pNodeOrder != null)
                        {
                            foreach (OCGroup ocgroup in pNodeOrder.GetOCGroups())
                            {
                                if (ocgroup != null && docOCGroups.Contains(ocgroup))
                                {
                                    pOCGroups.Add(ocgroup);
                                }
                            }
                        }
                    }

                    if (pOCGroups.Count > 0)
                    {
                        SaveFileDialog dlg = new SaveFileDialog();
                        dlg.Title = CoreLoc.Translated.StrExportLayerToPage;
                        dlg.Filter = CoreLoc.Translated.StrFilterPDF;
                        dlg.DefaultExt = "pdf";
                        if (Path.IsPathRooted(page.Document.FileName))
                        {
                            dlg.InitialDirectory = Path.GetDirectoryName(page.Document.FileName);
                        }
                        else
                        {
                            dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                        }

                        dlg.FileName = String.Format(@"{0}_{1}.pdf", Path.GetFileNameWithoutExtension(page.Document.FileName), CoreLoc.Translated.StrFeatureLayer);
                        if (dlg.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK)
                        {
                            m_sDialogProgressFileName = dlg.FileName;


                            // The range 0 to 100 is set here; Documents_OnProgressDoc copies
                            // pProgress into the dialog unchanged.
                            m_oDialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrExtractingPages, true, 0, 100) { };
                            m_oDialogProgress.OnProgressProcess += ProcessExportLayersAsPage;
                            m_oDialogProgress.OnProgressCancel += DialogProgress_OnProgressCancel;
                            // A new delegate instance is attached; CleanUpProgress can remove it
                            // with another new instance because delegates with the same target and
                            // method compare equal.
                            Redline.Core.Documents.OnProgressDoc += new HandlerDocumentProgress(Documents_OnProgressDoc);

                            m_bDialogProgressSuccess = false;

                            m_oDialogProgressOCGroups = pOCGroups;
                            m_oDialogProgressPage = page;


                            //Exports Layer as Page
                            m_oDialogProgress.RunProgressTask(false);

                            CleanUpProgress(m_oDialogProgress);
                            m_oDialogProgress = null;

                            if (!m_bDialogProgressSuccess)
                            {
                                Redline.DoErrorMessageStatic(CoreLoc.Translated.StrFailedToExtractLayerToPage, null);
                
                            }
                            else
                            {
                                Documents.DocumentOpenResultEnu result;
                                // Opens the exported file as a document; the success flag is then
                                // overwritten with whether the open returned DOCUMENT_OPEN_OK.
                                Redline.Core.Documents.Open(m_sDialogProgressFileName, out result, CancellationToken.None);
                                m_bDialogProgressSuccess = result == Documents.DocumentOpenResultEnu.DOCUMENT_OPEN_OK;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Imports layer content through the application and places the returned groups after the
        /// selected node.
        /// </summary>
        private void ImportLayerAsPage(Object sender, EventArgs e)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                List<OCGroup> ocGroups;
                Revu.Application.DocumentImportLayer(context.Document, context.ActivePage, context.GetSelectedPages(true), out ocGroups);
                AddLayer(ocGroups, TLView.SelectedNode, false);
            }
        }

        /// <summary>
        /// Detaches all three progress handlers and drops the page and group references; the file
        /// name is left in place because ExportLayerAsPage still needs it to open the result.
        /// </summary>
        private void CleanUpProgress(DialogProgressViewModel pDialogProgress)
        {
            pDialogProgress.OnProgressProcess -= ProcessExportLayersAsPage;
            pDialogProgress.OnProgressCancel -= DialogProgress_OnProgressCancel;
            Redline.Core.Documents.OnProgressDoc -= new HandlerDocumentProgress(Documents_OnProgressDoc);

            m_oDialogProgressPage = null;
            m_oDialogProgressOCGroups = null;
        }

        /// <summary>
        /// A cancel marks the run as failed, which makes ExportLayerAsPage show the failure
        /// message.
        /// </summary>
        private void DialogProgress_OnProgressCancel(DialogProgressViewModel pDialogProgress)
        {
            m_bDialogProgressSuccess = false;
        }

        /// <summary>
        /// Progress reports from any document operation arrive here; only those carrying
        /// EXTRACTION_ID update the dialog.
        /// </summary>
        private void Documents_OnProgressDoc(Document pDoc, float pProgress, int pProgressID)
        {
            if (pProgressID == EXTRACTION_ID)
            {
                m_oDialogProgress.Progress = pProgress;
            }
        }

        /// <summary>
        /// Runs as the progress dialog's process step: extracts the chosen groups of the one stored
        /// page into the chosen file, tagged with EXTRACTION_ID so progress comes back to
        /// Documents_OnProgressDoc.
        /// </summary>
        private void ProcessExportLayersAsPage(DialogProgressViewModel pDialogProgress)
        {
            List<int> pageIndexes = new List<int>();
            pageIndexes.Add(m_oDialogProgressPage.Index);
         
            m_bDialogProgressSuccess = Revu.Application.ExtractPagesLayers(
                 m_oDialogProgressPage.Document,
                 pageIndexes,
                 m_oDialogProgressOCGroups,
                 m_sDialogProgressFileName,
                 EXTRACTION_ID);
        }

        /// <summary>
        /// Unflattens only the first selected node's group, by name, on the active page and the
        /// selected pages.
        /// </summary>
        private void UnflattenMarkups(Object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {
                OCGroup ocGroup = (selectedNodes[0].Tag as OCOrder).OCGroup;
                if (ocGroup != null)
                {
                    DocumentContext context = Redline.Core.ActiveDocumentContext;
                    Revu.Application.DocumentUnflattenMarkups(Redline.Core.ActivePage, context?.GetSelectedPages(true), ocGroup.Name);
                }
            }
        }

        private void ShowProperties(Object sender, EventArgs e)
        {
            ShowLayerProperties();
        }

        /// <summary>
        /// Toggles the active markup layer. If the first selected node is a layer whose group is
        /// not already active, that group becomes active and a message with the "ActiveMarkupLayer"
        /// show-again key is shown. In every other case, including choosing the item on the already
        /// active layer, the active group is cleared.
        /// </summary>
        private void SetActiveLayer(Object sender, EventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                List<TLNode> selectedNodes = TLView.SelectedNodes;
                if (selectedNodes != null && selectedNodes.Count > 0 && selectedNodes[0].Tag is OCOrder && (selectedNodes[0].Tag as OCOrder).OCGroup != doc.ActiveOCGroup)
                {
                    OCGroup selectedGroup = (selectedNodes[0].Tag as OCOrder).OCGroup;
                    doc.ActiveOCGroup = selectedGroup;

                    Redline.Core.DialogShowAgainManager.ShowDialog(
                        Mirilix.Windows.Dialogs.DialogQuestion.DialogQuestionEnum.OK,
                        Mirilix.Windows.Dialogs.DialogMessage.DialogMessageEnum.Msg,
                        String.Format(CoreLoc.Translated.MsgStrAcrtiveMarkupLayer, doc.ActiveOCGroup),
                        "ActiveMarkupLayer");
                }
                else
                {
                    doc.ActiveOCGroup = null;
                }
                // Repaints the tree so the active-layer marking follows the change.
                TLView.Invalidate();
            }
        }

        /// <summary>
        /// Opens the properties dialog for the groups of all selected layer nodes; layer-group
        /// nodes without an OCGroup are left out. The OCProperties come from the first node. Only a
        /// true dialog result rebuilds the tree, refreshes the document view and re-reads the layer
        /// states.
        /// </summary>
        private void ShowLayerProperties()
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {                
                OCProperties ocProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                List<OCGroup> ocGroups = new List<OCGroup>();                               
                foreach (TLNode selectedNode in selectedNodes)
                {
                    OCOrder ocOrder = selectedNode.Tag as OCOrder;
                    if (ocOrder != null && ocOrder.OCGroup != null)
                    {                        
                            ocGroups.Add(ocOrder.OCGroup);
                        
                    }
                }

                if (new DialogLayerProperties(ocProperties, ocGroups).ShowDialog(Redline.Core.ParentWindow) == true)
                {
                    DocumentContext context = Redline.Core.FindDocumentContext(ocProperties.Document);
                    if (context != null)
                    {
                        Rebuild(context);
                        ((IRefreshView)Redline.Core).DoViewRefresh(ocProperties.Document, GraphicsUtil.RefreshFlags.ALL);

                        RefreshLayerState();
                    }
                }
            }
        }

        #region Drag and Drop support        
        /// <summary>
        /// Handles a drop on the tree. DockParent.DragDropData gets the first chance and, when it
        /// returns true, the layer reordering is skipped. Otherwise an internal drag is applied
        /// according to the target mode set in tlView_DragOver: Phantom moves the node to the very
        /// top, Child makes it the first child, and Sibling puts it right after the target. The
        /// model and the tree are changed the same way inside one transaction. The finally block
        /// always resets the drag state, even when the drop was handled elsewhere.
        /// </summary>
        private void tlView_DragDrop(Object sender, DragEventArgs e)
        {
            try
            {
                Document doc = Redline.Core.ActiveDocument;
                if (DockParent.DragDropData(sender, e, doc == null))
                {
                    return;
                }

                // Reorder layers by drag and drop
                if (m_bDragging && m_oDropTargetNode != null)
                {
                    TLNode tlNode = SelectedNode;
                    TLNode tlTargetNode = m_oDropTargetNode;

                    ITLSubItemLayer dragLayer = tlNode.GetSubItem(0) as ITLSubItemLayer;
                    ITLSubItemLayer dropTargetLayer = tlTargetNode.GetSubItem(0) as ITLSubItemLayer;
                    OCOrder dragOrder = dragLayer.OCOrder;
                    OCOrder dropTargetOrder = dropTargetLayer.OCOrder;
                    TLNode originalNode = tlNode;
                    // A mode of None means tlView_DragOver rejected this position, so nothing is
                    // moved.
                    if (dropTargetLayer.DragTarget != LayerDragTargetEnum.None)
                    {
                        try
                        {
                            doc.TransactionStart(CoreLoc.Translated.StrReorderLayers, DocTransRebuildEnum.REBUILD_ALL);
                            switch (dropTargetLayer.DragTarget)
                            {
                                // Phantom comes from dropping in the band above the first row; the
                                // target is the first top-level node, so the dragged order goes
                                // before it in the model and the node goes in at top-level index
                                // 0.
                                case LayerDragTargetEnum.Phantom:
                                    dropTargetOrder.OCConfiguration.AddSibling(dropTargetOrder, dragOrder, true, true);
                                    if (tlNode.Parent != null)
                                    {
                                        tlNode.Parent.RemoveChild(tlNode);
                                    }
                                    else
                                    {
                                        TLView.RemoveManualNode(tlNode, false);
                                    }
                                    TLView.InsertManualNode(0, tlNode);
                                    break;
                                case LayerDragTargetEnum.Child:
                                    // Already the first child of the target, so nothing moves.
                                    if (tlTargetNode.Children.Count > 0 && tlNode == tlTargetNode.Children[0])
                                    {
                                        break;
                                    }

                                    if (tlNode.Parent != null)
                                    {
                                        tlNode.Parent.RemoveChild(tlNode);
                                    }
                                    else
                                    {
                                        TLView.RemoveManualNode(tlNode, false);
                                    }

                                    // With no existing children the order is added with AddChild;
                                    // otherwise it goes in as a sibling before the current first
                                    // child so it still ends up first.
                                    OCOrder first = dropTargetOrder.First;
                                    if (first == null)
                                    {
                                        dropTargetOrder.OCConfiguration.AddChild(dropTargetOrder, dragOrder, true);
                                        tlTargetNode.AddChild(tlNode);
                                    }
                                    else
                                    {
                                        first.OCConfiguration.AddSibling(first, dragOrder, true, true);
                                        tlTargetNode.InsertChild(0, tlNode);
                                    }

                                    tlTargetNode.SetCollapse(false);
                                    break;
                                case LayerDragTargetEnum.Sibling:
                                    if (tlTargetNode.Parent != null)
                                    {
                                        List<TLNode> siblings = tlTargetNode.Parent.Children;
                                        int index = siblings.IndexOf(tlTargetNode);
                                        // Already directly after the target under the same parent,
                                        // so nothing moves.
                                        if (index < siblings.Count - 1 && (tlNode == siblings[index + 1]))
                                            break;
                                    }

                                    dropTargetOrder.OCConfiguration.AddSibling(
                                        dropTargetOrder,
                                        dragOrder,
                                        false,
                                        true);

                                    if (tlNode.Parent == null)
                                    {
                                        TLView.RemoveManualNode(tlNode, false);
                                    }
                                    else
                                    {
                                        tlNode.Parent.RemoveChild(tlNode);
                                    }

                                    // The target's ChildIndex is read after the dragged node was
                                    // removed, so +1 lands right after the target even when the
                                    // dragged node used to be above it. Example: siblings [A, B,
                                    // C], drag A onto C as Sibling; after removal C is at index 1,
                                    // so A goes in at 2 giving [B, C, A].
                                    if (tlTargetNode.Parent == null)
                                    {
                                        TLView.InsertManualNode(tlTargetNode.ChildIndex + 1, tlNode);
                                    }
                                    else
                                    {
                                        tlTargetNode.Parent.InsertChild(tlTargetNode.ChildIndex + 1, tlNode);
                                    }
                                    break;
                            }
                        }
                        finally
                        {
                            doc.TransactionEnd();
                        }

                        // Clears the marker so the target row is not drawn with a drop indicator
                        // after the move.
                        dropTargetLayer.DragTarget = LayerDragTargetEnum.None;

                        Redline.Core.RefreshDisplay();

                        RefreshDisplay();
                        TLView.RebuildLocations(true);
                        // Selects the moved node again, because the selection may be lost while
                        // the node is removed and reinserted.
                        TLView.SelectedNode = originalNode;
                    }
                }
            }
            finally
            {
                m_bDragging = false;
                ClearMouseDown();
                m_oDropTargetNode = null;
                // PostPaint was turned on when the drag started, presumably for drawing drag
                // markers, and is turned off for every outcome.
                TLView.PostPaint = false;
            }
        }

        /// <summary>
        /// Lets DockParent handle outside data first; for an internal layer drag it shows the Move
        /// cursor, and in other cases leaves the effect as it was.
        /// </summary>
        private void tlView_DragEnter(Object sender, DragEventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (DockParent.DragEnterData(sender, e, doc == null))
            {
                return;
            }

            if (m_bDragging)
            {
                e.Effect = DragDropEffects.Move;
            }
        }

        /// <summary>
        /// Removes the marker from the last target when the pointer leaves the tree, repainting
        /// only when a marker was actually shown.
        /// </summary>
        private void tlView_DragLeave(Object sender, EventArgs e)
        {
            if (m_oDropTargetNode != null)
            {
                ITLSubItemLayer targetLayer = m_oDropTargetNode.GetSubItem(0) as ITLSubItemLayer;
                if (targetLayer.DragTarget != LayerDragTargetEnum.None)
                {
                    targetLayer.DragTarget = LayerDragTargetEnum.None;
                    TLView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Tracks an internal drag. It works out the target node and mode, updates the target
        /// markers, rejects drops on the dragged node or its descendants, and drives auto-scroll
        /// and hover-expansion. The early returns that reject a position leave the try block, so
        /// the auto-scroll and hover code at the end is skipped for those positions.
        /// </summary>
        private void tlView_DragOver(Object sender, DragEventArgs e)
        {
            if (m_bDragging)
            {
                // Drag coordinates are in screen space and are converted to tree client
                // coordinates before any hit-testing.
                Point p = TLView.PointToClient(new Point(e.X, e.Y));

                // Get Target Node
                TLView.MouseNodePositionEnum position;
                TLNode pTargetNode = TLView.FindNodeFromPoint(p, out position);
                pTargetNode = FindDropNode(pTargetNode, position, p.Y);

                ITLSubItemLayer dropTargetLayer = null;
                bool refreshDisplay = true;
                try
                {
                    // Modify highlights
                    if (m_oDropTargetNode != null && m_oDropTargetNode != pTargetNode)
                    {
                        m_oHoverTimer.Enabled = false;

                        dropTargetLayer = m_oDropTargetNode.GetSubItem(0) as ITLSubItemLayer;
                        if (dropTargetLayer.DragTarget != LayerDragTargetEnum.None)
                        {
                            dropTargetLayer.DragTarget = LayerDragTargetEnum.None;
                            refreshDisplay = true;
                        }
                    }

                    bool phantomLayer = false;
                    // No node under the pointer: the top half-row just below the header counts as
                    // the Phantom slot above the first node. Example: with StandardTextHeight 20
                    // and FullHeaderHeight 24, y below 34 targets the top; anything lower is
                    // rejected.
                    if (pTargetNode == null)
                    {
                        if (p.Y < (TLView.StandardTextHeight / 2 + TLView.FullHeaderHeight))
                        {
                            phantomLayer = true;
                            pTargetNode = TLView.Nodes[0];
                        }
                        else
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                    }

                    dropTargetLayer = pTargetNode.GetSubItem(0) as ITLSubItemLayer;
                    TLNode pSelectedNode = SelectedNode;
                    TLNode pCurrNode = pTargetNode;
                    // Walks from the target up through its parents; meeting the dragged node means
                    // the drop would place a node inside itself or its own subtree, so it is
                    // refused.
                    while (pCurrNode != null)
                    {
                        if (pCurrNode == pSelectedNode)
                        {
                            e.Effect = DragDropEffects.None;
                            return;
                        }
                        pCurrNode = pCurrNode.Parent;
                    }

                    m_oDropTargetNode = pTargetNode;

                    LayerDragTargetEnum pDragMode = LayerDragTargetEnum.None;
                    if (phantomLayer)
                    {
                        pDragMode = LayerDragTargetEnum.Phantom;
                    }
                    else if (position == TLView.MouseNodePositionEnum.Below)
                    {
                        pDragMode = LayerDragTargetEnum.Sibling;
                    }
                    else
                    {
                        // Over a row, a pointer more than 60 pixels right of the layer cell's left
                        // edge means Child; nearer the left edge it means Sibling. Example: cell X
                        // of 10 and pointer X of 80 gives Child, pointer X of 50 gives Sibling.
                        pDragMode = (dropTargetLayer.Rectangle.X + 60 < p.X) ? LayerDragTargetEnum.Child : LayerDragTargetEnum.Sibling;
                    }

                    if (dropTargetLayer.DragTarget != pDragMode)
                    {
                        dropTargetLayer.DragTarget = pDragMode;
                        refreshDisplay = true;
                    }

                    e.Effect = DragDropEffects.Move;
                }
                finally
                {
                    // refreshDisplay starts as true, so every pass that reaches this finally
                    // repaints the tree.
                    if (refreshDisplay)
                    {
                        TLView.Invalidate();
                    }
                }

                if (p.Y < SCROLL_DMZ)
                {
                    m_oAutoScrollTimer.Enabled = true;
                    // Speed grows with depth into the top band. Example: p.Y = 5 and SmallChange =
                    // 20 give (25 - 5) / 25 * -20 = -16, then times 3 = -48 pixels per tick,
                    // scrolling up.
                    m_iAutoScollBy = (int)((SCROLL_DMZ - p.Y) / 25f * -TLView.VScrollBar.SmallChange) * 3;
                }
                else if (TLView.Height - p.Y < SCROLL_DMZ)
                {
                    m_oAutoScrollTimer.Enabled = true;
                    // Same formula measured from the bottom edge, with a positive sign so the view
                    // scrolls down.
                    m_iAutoScollBy = (int)((SCROLL_DMZ - (TLView.Height - p.Y)) / 25f * TLView.VScrollBar.SmallChange) * 3;
                }
                else
                {
                    m_oAutoScrollTimer.Enabled = false;
                }

                // Hover timer for expansion
                if (m_oDropTargetNode != null && m_oDropTargetNode.Collapsed && !m_oHoverTimer.Enabled)
                {
                    m_oHoverTimer.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Applies one auto-scroll step. The view keeps its offset as a negative number, so the
        /// scroll position is its negation. The new value is clamped to Minimum or to Maximum -
        /// LargeChange, and the timer stops at either end. The scroll bar and offset are changed
        /// only while the bar is visible.
        /// </summary>
        private void m_oAutoScrollTimer_Tick(Object sender, EventArgs e)
        {
            int oldValue = -TLView.VScrollOffset;
            int newValue = oldValue + m_iAutoScollBy;

            ScrollBar vBar = TLView.VScrollBar;
            if (newValue < vBar.Minimum)
            {
                newValue = vBar.Minimum;
                m_oAutoScrollTimer.Enabled = false;
            }
            else if (newValue > (vBar.Maximum - vBar.LargeChange))
            {
                newValue = vBar.Maximum - vBar.LargeChange;
                m_oAutoScrollTimer.Enabled = false;
            }

            if (vBar.Visible)
            {
                vBar.Value = newValue;
                TLView.VScrollOffset = -newValue;
            }
        }

        /// <summary>
        /// Maps a hit-test result to a drop target. Below the rows it returns the last top-level
        /// node, or null when the list is empty or the pointer is in the top half-row band. Above a
        /// row it returns that node's PrevNode, so dropping between two rows targets the upper one.
        /// Middle returns the node itself, and any other position returns null.
        /// </summary>
        private TLNode FindDropNode(TLNode pNode, TLView.MouseNodePositionEnum pMousePosition, int pCurrHeight)
        {
            switch (pMousePosition)
            {
                case TLView.MouseNodePositionEnum.Below:
                    // Outside the list 
                    int iTopLayerIndex = TLView.Nodes.Count;
                    if (iTopLayerIndex == 0 || pCurrHeight < (TLView.StandardTextHeight / 2 + TLView.FullHeaderHeight))
                    {
                        return null;
                    }

                    return TLView.Nodes[iTopLayerIndex - 1];
                default:
                    if (pNode == null)
                    {
                        return null;
                    }

                    switch (pMousePosition)
                    {
                        case TLView.MouseNodePositionEnum.Above:
                            return pNode.PrevNode;

                        case TLView.MouseNodePositionEnum.Middle:
                            return pNode;

                        default:
                            return null;
                    }
            }
        }

        /// <summary>
        /// Starts an internal layer drag once the pointer has moved more than 8 pixels on either
        /// axis from the mouse-down point. It needs an open document with CanAssembleDocument. The
        /// node under the original press point is selected either way, but no drag starts while
        /// alphabetical sorting or page-only display is on.
        /// </summary>
        private void tlView_MouseMove(Object sender, MouseEventArgs e)
        {
            if (!m_bDragging && IsMouseDown)
            {
                if (Math.Abs(e.X - MouseDownPoint.X) > 8 || Math.Abs(e.Y - MouseDownPoint.Y) > 8)
                {
                    Document doc = Redline.Core.ActiveDocument;
                    if (doc == null) return;
                    if (!doc.DocSecurityFlags.CanAssembleDocument) return;

                    TLView.MouseNodePositionEnum position;
                    TLNode pClickedNode = TLView.FindNodeFromPoint(MouseDownPoint, out position);
                    if (pClickedNode != null)
                    {
                        TLView.SelectedNode = pClickedNode;
                        // Disable dragndrop when sorting alphabetical order
                        if (!Keg.LayersSortAlphabetically && !Keg.LayersOnPageOnly)
                        {
                            m_oDropTargetNode = null;
                            m_bDragging = true;
                            TLView.PostPaint = true;

                            FireDoDragDrop(SelectedNode, DragDropEffects.Move);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Starts the drag through the custom helper on tablets and through the standard control
        /// otherwise; the helper exists only under that same tablet check.
        /// </summary>
        private void FireDoDragDrop(TLNode pSelectedNode, DragDropEffects pDragEffect)
        {
            if (DocumentCanvas.IsWin8Tablet)
            {
                m_oCustomDragDrop.DoDragDrop(pSelectedNode, pDragEffect);
            }
            else
            {
                TLView.DoDragDrop(pSelectedNode, pDragEffect);
            }
        }

        /// <summary>
        /// Stops itself on the first tick, so each hover expands at most once, and opens the target
        /// if it is still collapsed.
        /// </summary>
        private void m_oHoverTimer_Tick(Object sender, EventArgs e)
        {
            m_oHoverTimer.Enabled = false;
            if (m_oDropTargetNode != null && m_oDropTargetNode.Collapsed)
            {
                m_oDropTargetNode.Collapsed = false;
            }
        }
        #endregion

        private bool m_bAllowEdits;

        public void AllowEdits()
        {
            m_bAllowEdits = true;
        }

        public TLView TLView
        {
            get
            {
                return tlView;
            }
        }

        public override DockSideEnu DefaultDockSide
        {
            get
            {
                return DockSideEnu.Left;
            }
        }

        #region Tool Strip
        /// <summary>
        /// Creates the basic toolbar: a bold Layers drop-down with reset, override and display
        /// options, plus the configuration combo box. The radial-controller Dial submenu is added
        /// only when that controller is supported. The returned strip has Layers at index 0 and the
        /// combo host at 1, and BuildToolStrip inserts its items relative to those positions.
        /// </summary>
        public NorraReltrip BuildBasicToolStrip()
        {
            _mOToolStripComboBoxConfiguration = new BBDropDown();
            // DropDownList lets the user pick only existing configurations; the items come from
            // RebuildTLView.
            _mOToolStripComboBoxConfiguration.DropDownStyle = ComboBoxStyle.DropDownList;
            _mOToolStripComboBoxConfiguration.SelectedIndexChanged += new EventHandler(this.toolStripComboBoxConfiguration_SelectedIndexChanged);
            _mOToolStripComboBoxConfiguration.Font = new System.Drawing.Font(_mOToolStripComboBoxConfiguration.Font.FontFamily, _mOToolStripComboBoxConfiguration.Font.Size);


            // *Status Menu Items
            m_oToolStripMenuItemShowPrintLayers = new NorraReltripMenuItem(CoreLoc.Translated.StrShowPrintLayers, null, new EventHandler(this.ShowPrintLayers));
            m_oToolStripMenuItemShowExportLayers = new NorraReltripMenuItem(CoreLoc.Translated.StrShowExportLayers, null, new EventHandler(this.ShowExportLayers));
            m_oToolStripMenuItemShowAllLayers = new NorraReltripMenuItem(CoreLoc.Translated.StrShowAllLayers, null, new EventHandler(this.ShowAllLayers));
            m_oToolStripMenuItemShowPageOnly = new NorraReltripMenuItem(CoreLoc.Translated.StrShowLayersOnPageOnly, null, new EventHandler(this.ShowLayersOnPageOnly));
            m_oToolStripMenuItemSortAlphabetically = new NorraReltripMenuItem(CoreLoc.Translated.StrSortLayersAlphabetically, null, new EventHandler(this.SortLayersAlphabetically));
            _toolStripMenuItemWheel = new NorraReltripMenuItem(CoreLoc.Translated.StrDial);
            _toolStripMenuItemIsolate = new NorraReltripMenuItem(CoreLoc.Translated.StrIsolate, null, new EventHandler(this.IsolateMode));
            _toolStripMenuItemBuild = new NorraReltripMenuItem(CoreLoc.Translated.StrBuild, null, new EventHandler(this.BuildMode));
            _toolStripMenuItemSelect = new NorraReltripMenuItem(CoreLoc.Translated.StrFeatureSelect, null, new EventHandler(this.SelectMode));
            // Besides setting the mode, each wheel item closes the whole menu chain through
            // ToolStripMenuWheelItemOnClick.
            _toolStripMenuItemIsolate.Click += new EventHandler(ToolStripMenuWheelItemOnClick);
            _toolStripMenuItemBuild.Click += new EventHandler(ToolStripMenuWheelItemOnClick);
            _toolStripMenuItemSelect.Click += new EventHandler(ToolStripMenuWheelItemOnClick);
            _toolStripMenuItemWheel.DropDownItems.AddRange(
                new ToolStripItem[]
                {
                    _toolStripMenuItemIsolate,
                    _toolStripMenuItemBuild,
                    _toolStripMenuItemSelect
                }
            );

            NorraReltrip retVal = new NorraReltrip();
            retVal.Renderer = new NorraReltripRenderer(BBTheme.Theme);
            retVal.GripStyle = ToolStripGripStyle.Hidden;
            NorraReltripDropDownButton layers = new NorraReltripDropDownButton(CoreLoc.Translated.StrLayers)
            {
                UseBoldFont = true
            };
            layers.DropDownItems.AddRange(new ToolStripItem[]
            {
                new NorraReltripMenuItem(CoreLoc.Translated.StrResetLayers, null, new EventHandler(this.ResetLayers)),
                m_oToolStripMenuItemShowPrintLayers,
                m_oToolStripMenuItemShowExportLayers,
                m_oToolStripMenuItemShowAllLayers,
                new NorraReltripSeparator(),
                m_oToolStripMenuItemShowPageOnly,
                m_oToolStripMenuItemSortAlphabetically
            });

            if (CompatibilityUtil.IsRadialControllerSupported())
            {
                layers.DropDownItems.AddRange(new ToolStripItem[]
                {
                    new NorraReltripSeparator(),
                    _toolStripMenuItemWheel
                });
            }

            retVal.Items.AddRange(new ToolStripItem[]
            {
                layers,
                new ToolStripControlHost(_mOToolStripComboBoxConfiguration)
            });
            // The strip is added to this tab's controls; ResizeTextBox and the context menu shift
            // their positions down by its height.
            this.Controls.Add(retVal);
            return retVal;
        }
        #endregion

        #region Tree list view
        /// <summary>
        /// Adds the Lock, Print and Export columns after the Layer column and sizes columns 1 to 3
        /// to their preferred widths; the Layer column keeps its width of 200.
        /// </summary>
        private void InitColumns()
        {
            TLColumn lockColumn = new TLColumn("Lock", CoreLoc.Translated.StrLock, 200, true, false);
            tlView.AddColumn(lockColumn);
            TLColumn printColumn = new TLColumn("Print", CoreLoc.Translated.StrFeaturePrint, 200, true, false);
            tlView.AddColumn(printColumn);
            TLColumn exportColumn = new TLColumn("Export", CoreLoc.Translated.StrExport, 200, true, false);
            tlView.AddColumn(exportColumn);

            for (int i = 1; i < 4; ++i)
            {
                tlView.TLColumns[i].Width = tlView.GetPreferredWidth(i);
            }
        }
        #endregion

        #region Context Menu
        /// <summary>
        /// The clicked mode item's OwnerItem is the Dial item and its OwnerItem is the Layers
        /// drop-down; closing that drop-down dismisses the whole cascade after a mode is picked.
        /// </summary>
        private void ToolStripMenuWheelItemOnClick(object sender, EventArgs eventArgs)
        {
            ((sender as ToolStripMenuItem).OwnerItem.OwnerItem as ToolStripDropDownItem).DropDown.Close();
        }

        // This method is called once after the dock is added to the window
        public override void Initialize(String pKey, String pText)
        {
            // Builds the tree right away when a document is already open, because the content
            // events that normally cause a rebuild may already have fired.
            base.Initialize(pKey, pText);
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context != null)
            {
                Rebuild(context);
            }
        }

        /// <summary>
        /// Builds the menu items shared by every layer menu: Show Layer, whose check state
        /// RefreshDisplayContextMenu sets, plus Isolate and Show All.
        /// </summary>
        public BBContextMenuStrip BuildBasicContextMenu()
        {
            // *Context Menu
            m_oToolStripMenuItemShowLayer = new NorraReltripMenuItem(CoreLoc.Translated.StrShowLayer, null, new EventHandler(this.ShowLayer));
            BBContextMenuStrip retVal = new BBContextMenuStrip();

            retVal.Items.AddRange(
                new ToolStripItem[] {
                    m_oToolStripMenuItemShowLayer,
                    new NorraReltripMenuItem(CoreLoc.Translated.StrIsolate, null, new EventHandler(this.IsolateLayers)),
                    new NorraReltripMenuItem(CoreLoc.Translated.StrShowAll, null, new EventHandler(this.ShowAllLayersContext))
               });
            return retVal;
        }
       

        /// <summary>
        /// Toggles visibility of every group under the selected nodes, including groups inside
        /// selected layer groups. The new state is the opposite of the item's Checked. A
        /// ToolStripMenuItem reports Checked as true for Indeterminate as well, so a mixed
        /// selection turns all of them off. The view is refreshed even when nothing is selected.
        /// </summary>
        private void ShowLayer(Object sender, EventArgs e)
        {
            Boolean showLayers = !(sender as ToolStripMenuItem).Checked;
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            Document doc = null;
            if (selectedNodes.Count > 0)
            {
                List<OCGroup> ocGroups = new List<OCGroup>();

                OCProperties ocProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                doc = ocProperties.Document;
                foreach (TLNode node in selectedNodes)
                {
                    OCOrder ocOrder = node.Tag as OCOrder;
                    if (ocOrder != null)
                    {
                        ocGroups.AddRange(ocOrder.GetOCGroups());
                    }
                }

                ocProperties.SetOCGroupState(ocGroups, showLayers);
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
        }

        /// <summary>
        /// Turns off every group of the document that is not under the selected nodes, then turns
        /// on all those that are; the view refresh runs even with no selection.
        /// </summary>
        private void IsolateLayers(Object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            Document doc = null;
            if (selectedNodes.Count > 0)
            {
                OCProperties ocProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                doc = ocProperties.Document;
                List<OCGroup> ocGroups = new List<OCGroup>();
                List<OCGroup> offOCGroups = new List<OCGroup>();
               foreach (TLNode node in selectedNodes)
                {
                    OCOrder ocOrder = node.Tag as OCOrder;
                    if (ocOrder != null)
                    {
                        ocGroups.AddRange(ocOrder.GetOCGroups());
                    }                  
                }
                foreach (OCGroup ocGroup in ocProperties.GetOCGroups())
                {
                    if (ocGroup != null && !ocGroups.Contains(ocGroup))
                    {
                        offOCGroups.Add(ocGroup);
                    }
                }
                ocProperties.SetOCGroupState(offOCGroups, false);
                ocProperties.SetOCGroupState(ocGroups, true);
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
        }


        /// <summary>
        /// Turns every group of the document on. The selection is used only to reach the
        /// OCProperties, so with nothing selected no state changes.
        /// </summary>
        private void ShowAllLayersContext(Object sender, EventArgs e)
        {
            List<TLNode> selectedNodes = TLView.SelectedNodes;
            Document doc = null;
            if (selectedNodes.Count > 0)
            {
                OCProperties ocProperties = (selectedNodes[0].Tag as OCOrder).OCConfiguration.OCProperties;
                doc = ocProperties.Document;
                List<OCGroup> ocGroups = new List<OCGroup>();
                foreach (OCGroup ocGroup in ocProperties.GetOCGroups())
                {
                    if (ocGroup != null)
                    {
                        ocGroups.Add(ocGroup);
                    }
                }
                ocProperties.SetOCGroupState(ocGroups, true);
            }
            ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
        }
        #endregion

        #region Overrides and Dock Methods
        /// <summary>
        /// Sets the context menu's enabled and checked states just before it is shown. Show Layer
        /// becomes Checked, Unchecked or Indeterminate from the selected layers' visibility and is
        /// disabled when any of them is locked. Export to Page needs CanCopy, at least one selected
        /// group on the active page, and every such group set to export. Most other items need
        /// CanEdit and a selection.
        /// </summary>
        protected void RefreshDisplayContextMenu()
        {
            var doc = Redline.Core.ActiveDocument;

            if (doc == null) return;

            List<TLNode> selectedNodes = TLView.SelectedNodes;
            if (selectedNodes.Count > 0)
            {
                Boolean bFirst = false;
                Boolean bCheckedMarkValue = false;
                Boolean bHasLockedLayer = false;
                CheckState pState = CheckState.Unchecked;
                foreach (TLNode node in selectedNodes)
                {
                    TLSubItemLayer layer = node.GetSubItem(0) as TLSubItemLayer;

                    if (layer != null)
                    {
                        // The first layer sets the reference value and any later mismatch makes
                        // the state Indeterminate for good. Example: selected layers checked,
                        // unchecked, checked give Indeterminate; all unchecked gives Unchecked.
                        // Only TLSubItemLayer cells count, so layer-group nodes are ignored.
                        if (pState != CheckState.Indeterminate)
                        {
                            Boolean bValue = layer.Checked;
                            if (!bFirst)
                            {
                                bCheckedMarkValue = bValue;
                                bFirst = true;
                            }
                            else if (bValue != bCheckedMarkValue)
                            {
                                pState = CheckState.Indeterminate;
                            }
                        }

                        if (layer.Locked)
                        {
                            bHasLockedLayer = true;
                        }
                    }
                }

                if (pState != CheckState.Indeterminate)
                {
                    pState = bCheckedMarkValue ? CheckState.Checked : CheckState.Unchecked;
                }

                m_oToolStripMenuItemShowLayer.Enabled = !bHasLockedLayer;
                m_oToolStripMenuItemShowLayer.CheckState = pState;
            }

            Boolean pHasSelectedGroups = (selectedNodes != null && selectedNodes.Count > 0);
            // True only when the first selected node is a layer with an OCGroup, as opposed to a
            // layer group.
            Boolean pHasSelectedOCOrders = (pHasSelectedGroups && selectedNodes[0].Tag is OCOrder && (selectedNodes[0].Tag as OCOrder).OCGroup != null);
            Boolean pHasSelectedMarkupGroups = false;
            Boolean pHasSelectedOCGroups = false;

            DocSecurityFlags docSecurityFlags = doc.DocSecurityFlags;
            m_oToolStripMenuItemActivateLayer.Checked = (pHasSelectedOCOrders && (selectedNodes[0].Tag as OCOrder).OCGroup == doc.ActiveOCGroup);
            m_oToolStripMenuItemActivateLayer.Enabled = (docSecurityFlags.CanEdit && pHasSelectedOCOrders);
            m_oToolStripMenuItemAddPageLayer.Enabled = (docSecurityFlags.CanEdit);
            m_oToolStripMenuItemAddBlankLayer.Enabled = (docSecurityFlags.CanEdit);
            m_oToolStripMenuItemAddLayerGroup.Enabled = (docSecurityFlags.CanEdit);
            m_oToolStripMenuItemDeleteLayer.Enabled = (docSecurityFlags.CanEdit) && pHasSelectedGroups;

            if (pHasSelectedOCOrders)
            {
                // For a layer, Rename also needs its group to be unlocked.
                m_oToolStripMenuItemRenameLayer.Enabled = (docSecurityFlags.CanEdit) && !((OCOrder)selectedNodes[0].Tag).OCGroup.Locked;
            }
            else
            {
                m_oToolStripMenuItemRenameLayer.Enabled = (docSecurityFlags.CanEdit) && pHasSelectedGroups;
            }

            m_oToolStripMenuItemFlattenLayer.Enabled = (docSecurityFlags.CanEdit && pHasSelectedGroups && pHasSelectedOCOrders);
            m_oToolStripMenuItemUnflattenLayer.Enabled = (docSecurityFlags.CanEdit && pHasSelectedGroups && pHasSelectedOCOrders);
            m_oToolStripMenuItemImportFromPage.Enabled = (docSecurityFlags.CanEdit && pHasSelectedGroups);
            var pIsExportEnabled = true;
            if (pHasSelectedGroups)
            {
                HashSet<OCGroup> docOCGroups = Redline.Core.ActivePage.GetOCGroups();
                foreach (TLNode selectedNode in selectedNodes)
                {
                    OCOrder nodeOrder = selectedNode.Tag as OCOrder;
                    if (nodeOrder != null)
                    {
                        if (nodeOrder.OCGroup != null)
                        {
                            pHasSelectedMarkupGroups = true;
                        }

                        foreach (OCGroup ocgroup in nodeOrder.GetOCGroups())
                        {
                            if (ocgroup != null && docOCGroups.Contains(ocgroup))
                            {
                                pHasSelectedOCGroups = true;
                                // A group counts as exported when its usage holds an explicit
                                // export state of "ON", or, without one, when its default state in
                                // the selected configuration is ON. Example: two selected groups,
                                // one with an explicit "OFF", disable the item.
                                pIsExportEnabled &= ocgroup.Usage.HasExport ? ocgroup.Usage.ExportState == "ON" : CurrentConfig.GetDefaultState(ocgroup) == OCStateEnum.ON;
                            }
                        }
                    }
                }
                m_oToolStripMenuItemExportAsPage.Enabled = (docSecurityFlags.CanCopy && pHasSelectedOCGroups && pIsExportEnabled);
            }
            else
            {
                m_oToolStripMenuItemExportAsPage.Enabled = false;
            }
            m_oToolStripMenuItemLayerProperties.Enabled = (docSecurityFlags.CanEdit && pHasSelectedGroups && pHasSelectedMarkupGroups);
        }

        /// <summary>
        /// The configuration selected in the combo box, or null when the combo box is empty or its
        /// selection is not an OCConfiguration.
        /// </summary>
        public OCConfiguration CurrentConfig
        {
            get { return _mOToolStripComboBoxConfiguration.SelectedItem as OCConfiguration; }
        }

        /// <summary>
        /// Decides who handles a wheel event from the tree. Inside this tab's client area it
        /// returns true. Outside it the event is sent to _inputManager and false is returned. The
        /// event location is converted from tree coordinates to screen coordinates and then to this
        /// tab's coordinates before the test.
        /// </summary>
        private Boolean tlView_OnBeforeMouseWheel(Object sender, MouseEventArgs e)
        {
            //Convert into Screen coordinates
            Point pos = tlView.PointToScreen(e.Location);

            //Screen into DockTab coordinates
            pos = PointToClient(pos);

            if (ClientRectangle.Contains(pos))
            {
                return true;
            }
            else
            {
                _inputManager.MouseWheel(tlView, e);
                return false;
            }
         }

        /// <summary>
        /// Wheel events from other controls are first converted into tree client coordinates so the
        /// tree scrolls as if the event had happened over it.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control c = sender as Control;
            if(c != null)
            {
                Point pos = c.PointToScreen(e.Location);
                Point target = tlView.PointToClient(pos);
                e = new MouseEventArgs(e.Button, e.Clicks, target.X, target.Y, e.Delta);
            }
            tlView.DoMouseWheel(tlView, e);
        }

        /// <summary>
        /// Left empty, so the base key handling does not run for this tab; layer keys arrive
        /// through the TLView OnKeyDownExtra and OnKeyUpExtra handlers instead.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
        }

        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        /// <summary>
        /// While a batch is queuing, single adds are ignored; BatchAnnotationManager_OnEndBatch
        /// refreshes once at the end. Outside a batch only annotations on the active document's
        /// active page cause a refresh.
        /// </summary>
        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
            {
                return;
            }

            if (pAnnotation != null && pAnnotation.Page.Document == Redline.Core.ActiveDocument &&
                pAnnotation.Page == Redline.Core.ActivePage)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Same rule as adds, except that only the page is compared with the active page.
        /// </summary>
        private void Documents_OnAnnotationDelete(Annotation pAnnotation)
        {
            if (Redline.Core.BatchAnnotationManager.AnyQueing)
            {
                return;
            }

            if (pAnnotation != null && pAnnotation.Page == Redline.Core.ActivePage)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Refreshes once after a non-silent batch, and only if the batch added or removed at least
        /// one annotation on the active page; the scan stops at the first such item.
        /// </summary>
        private void BatchAnnotationManager_OnEndBatch(List<AnnEventItem> pAnnots, String pText, Boolean pSilent, Boolean pCancelled, Boolean pRemoteLoading)
        {
            if (pSilent)
            {
                return;
            }

            Page pPage = Redline.Core.ActivePage;
            if (pPage == null)
            {
                return;
            }

            Boolean updateLayerState = false;
            foreach (AnnEventItem annotEvent in pAnnots)
            {
                AnnEventEnum type = annotEvent.ItemType;
                if (type == AnnEventEnum.Add || type == AnnEventEnum.Remove)
                {
                    if (annotEvent.Annotation.Page == pPage)
                    {
                        updateLayerState = true;
                    }
                }

                if (updateLayerState)
                {
                    break;
                }
            }

            if (updateLayerState)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// A page that finishes loading in the active context may add groups to that page, so only
        /// the layer states are refreshed; the toolbar is left as it is.
        /// </summary>
        private void Documents_OnPageLoaded(Page pPage)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;

            if (context == null)
            {
                return;
            }

            if (context.IsPageActive(pPage))
            {
                RefreshLayerState();
            }

        }

        /// <summary>
        /// Refreshes states and toolbar when the rebuilt annotations belong to the active document.
        /// </summary>
        private void Core_OnAnnotationsRebuild(Document pDocument, String pString)
        {
            if (pDocument != null)
            {
                Document doc = Redline.Core.ActiveDocument;
                if (doc == pDocument)
                {
                    RefreshLayerState();
                    RefreshDisplay();
                }
            }
        }


        /// <summary>
        /// A page switch changes which groups count as on the page, so the active and hidden states
        /// are refreshed for the new page.
        /// </summary>
        private void m_oRedline_OnDocumentContextPageSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            if (pDocumentContext != null && Redline.Core.ActiveDocumentContext == pDocumentContext)
            {
                RefreshLayerState();
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Drops any save snapshot. Once the last document has closed, and the application is not
        /// exiting, it rebuilds an empty tree, posting the rebuild to the main thread when the
        /// event came from another thread.
        /// </summary>
        private void Documents_OnDocClosed(Document pDocument, Boolean pExiting)
        {
            IMainThreadInvoker invoker = Revu.Application.GetInvoker();
            m_oSavedLayersStates = null;
            m_sSavedConfigName = null;
            // Only rebuild once the last document has been closed
            if (!pExiting && Redline.Core.Documents.Count == 0)
            {
                if (invoker.InvokeRequired)
                {
                    invoker.BeginInvoke(
                        new Action(() =>
                        {
                            Rebuild(null);
                        }
                    ));
                }
                else
                {
                    Rebuild(null);

                }
            }
        }

        /// <summary>
        /// Keeps the combo box on the document's active configuration and refreshes states and
        /// toolbar. Calls from other threads are posted back to the UI thread with the same
        /// arguments.
        /// </summary>
        private void Documents_OnOptionalContentChanged(Document pDocument, OCChangedModeEnum pChangeMode)
        {
            // Marshal to the UI thread
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerDocumentOCGChangeMode(Documents_OnOptionalContentChanged), new Object[] { pDocument, pChangeMode });
                return;
            }

            if (!m_bLoading)
            {
                // Select the document's active configuration in the combo box
                int i = 0;
                while (i < _mOToolStripComboBoxConfiguration.Items.Count)
                {
                    // Items are compared by reference with the active configuration. If the index
                    // actually changes, toolStripComboBoxConfiguration_SelectedIndexChanged runs
                    // and applies that configuration, since m_bLoading is false here.
                    if (_mOToolStripComboBoxConfiguration.Items[i] == pDocument.DocCatalog?.OCProperties?.ActiveConfiguration)
                    {
                        _mOToolStripComboBoxConfiguration.SelectedIndex = i;
                        break;
                    }
                    i++;
                }
            }
            // Refresh
            RefreshLayerState();
            RefreshDisplay();
        }

        /// <summary>
        /// Rebuilds the tree when content is added to the document of the active context. Unlike
        /// the other handlers it uses Invoke, so a call from another thread waits until the rebuild
        /// has run on the main thread.
        /// </summary>
        private void Documents_OnOptionalContentAdded(Document pDocument)
        {
            IMainThreadInvoker invoker = Redline.Core.GetInvoker();
            DocumentContext context = Redline.Core.FindDocumentContext(pDocument);
            if (context != null && context == Redline.Core.ActiveDocumentContext)
            {
                if (invoker.InvokeRequired)
                {
                    invoker.Invoke(new HandlerDocumentContext(this.Rebuild), context);
                }
                else
                {
                    Rebuild(context);
                }
            }
        }

        /// <summary>
        /// Before the active document is saved, records the active configuration's name and every
        /// identified group's On and Locked state so Documents_OnDocSaved can restore them.
        /// Exceptions are reported and not rethrown, so the save itself goes on.
        /// </summary>
        private void Documents_OnDocSave(Document pDocument)
        {
            if (Redline.Core.ActiveDocument == pDocument)
            {
                try
                {
                    if (pDocument.DocCatalog.OCProperties != null)
                    {
                        OCProperties pOcProperties = pDocument.DocCatalog.OCProperties;
                        m_sSavedConfigName = pOcProperties.ActiveConfiguration.Name;

                        List<OCGroup> pOCGroups = pOcProperties.GetOCGroups();
                        if (pOCGroups != null && pOCGroups.Count > 0)
                        {
                            m_oSavedLayersStates = new List<LayerSaveState>();
                            foreach (OCGroup pOCGroup in pOCGroups)
                            {
                                if (pOCGroup != null)
                                {
                                    int? pId = pOCGroup.ID;
                                    if (pId != null)
                                    {
                                        LayerSaveState layerSaveState;
                                        layerSaveState.ID = pId.Value;
                                        layerSaveState.On = pOCGroup.On;
                                        layerSaveState.Locked = pOCGroup.Locked;
                                        m_oSavedLayersStates.Add(layerSaveState);
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// After the active document is saved, re-applies the configuration recorded before the
        /// save. It looks the name up among the alternate configurations and uses the default
        /// configuration when no name was recorded. It then puts back each recorded group's locked
        /// and on state and posts a tree rebuild. The snapshot is used once and then cleared.
        /// </summary>
        private void Documents_OnDocSaved(Document pDocument)
        {
            if (pDocument != null && Redline.Core.ActiveDocument == pDocument)
            {
                try
                {
                    DocumentContext pDocumentContext = Redline.Core.FindDocumentContext(pDocument);
                    if (pDocumentContext == Redline.Core.ActiveDocumentContext)
                    {
                        if (pDocument.DocCatalog.OCProperties != null)
                        {
                            OCProperties pOcProperties = pDocument.DocCatalog.OCProperties;
                            if (!String.IsNullOrEmpty(m_sSavedConfigName))
                            {
                                foreach (OCConfiguration pOCConfiguration in pOcProperties.AlternateConfigurations)
                                {
                                    if (pOCConfiguration.Name == m_sSavedConfigName)
                                    {
                                        pOcProperties.ApplyConfiguration(pOCConfiguration);
                                        break;
                                    }
                                }
                            }
                            else
                            {
                                pOcProperties.ApplyConfiguration(pOcProperties.DefaultConfiguration);
                            }


                            // Groups are matched by ID; one no longer found after the save is
                            // skipped.
                            if (m_oSavedLayersStates != null)
                            {
                                foreach (LayerSaveState layerState in m_oSavedLayersStates)
                                {
                                    OCGroup ocGroup = pOcProperties.LookupOCGroup(layerState.ID) as OCGroup;
                                    if (ocGroup != null)
                                    {
                                        ocGroup.SetLockedState(layerState.Locked);
                                        ocGroup.SetOnState(layerState.On);
                                    }
                                }
                                m_oSavedLayersStates = null;
                            }

                            // BeginInvoke needs a window handle, so the rebuild is posted only
                            // once the handle exists.
                            if (IsHandleCreated)
                            {
                                BeginInvoke(new HandlerDocumentContext(Rebuild), pDocumentContext);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
        }

        /// <summary>
        /// The snapshot belongs to the context being closed, so it is dropped before the toolbar
        /// refresh.
        /// </summary>
        private void m_oRedline_OnDocumentContextClosed(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            m_oSavedLayersStates = null;
            m_sSavedConfigName = null;
            RefreshDisplay();
        }

        /// <summary>
        /// Any context switch drops the save snapshot and rebuilds the tree for the new context, or
        /// an empty tree when there is none.
        /// </summary>
        private void m_oRedline_OnDocumentContextSwitch(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            m_oSavedLayersStates = null;
            m_sSavedConfigName = null;
            if (pDocumentContext != null)
            {
                Rebuild(pDocumentContext);
            }
            else
            {
                Rebuild(null);
            }
        }

        /// <summary>
        /// Applies a checkbox toggle to the model. Layer toggles visibility, except when the group
        /// has an override, in which case the change is cancelled. Lock, Print and Export are
        /// changed inside a transaction after CreateUsage makes sure the group has usage data.
        /// Programmatic changes made while m_bRefreshingLayerState is set are ignored.
        /// </summary>
        public void tlView_OnSubItemCheckBoxCheckChanged(TLSubItemCheckbox pCheckBox, TLSubItemCheckbox.TLSubItemCheckBoxEventArgs e)
        {
            if (m_bRefreshingLayerState)
            {
                return;
            }

            OCOrder ocOrder = pCheckBox.Parent.Tag as OCOrder;
            if (ocOrder != null)
            {
                String pColKey = pCheckBox.Column.Key;
                OCGroup pGroup = ocOrder.OCGroup;
                if (pGroup != null)
                {
                    Document doc = pGroup.OCProperties.Document;

                    if (pColKey == "Layer")
                    {
                        if (pGroup.HasOverride)
                        {
                            e.Cancel = true;
                        }
                        else
                        {
                            pGroup.OCProperties.SetOCGroupState(pGroup, pCheckBox.Checked);
                        }
                    }
                    else
                    {
                        try
                        {
                    
                            doc.TransactionStart(CoreLoc.Translated.StrEditLayerProperties, DocTransRebuildEnum.REBUILD_ALL);
                            pGroup.CreateUsage();
                        
                            switch (pColKey)
                            {

                                case "Lock":
                                    pGroup.OCProperties.ActiveConfiguration.SetLocked(pGroup, pCheckBox.Checked);
                                    break;

                                case "Print":
                                    // If the document is currently in the print override, the
                                    // override is applied to the group again so its display
                                    // follows the new print setting.
                                    pGroup.Usage.SetPrintState(pCheckBox.Checked);
                                    if (pGroup.OCProperties.Override == OCOverrideEnum.PRINT)
                                    {
                                        pGroup.SetOverrideAndOptionalContent(OCOverrideEnum.PRINT);
                                    }

                                    // Makes sure the group is listed in the configuration's Print
                                    // usage application, adding it once, so the print state set
                                    // above is part of that application.
                                    OCUsageApplication uap = pGroup.OCProperties.ActiveConfiguration.CreateUsageApplication(OCEventTypeEnum.Print, "Print");
                                    if (!uap.OCGs.Contains(pGroup))
                                    {
                                        uap.OCGs.Add(pGroup);
                                    }
                                    break;

                                case "Export":
                                    pGroup.Usage.SetExportState(pCheckBox.Checked);
                                    if (pGroup.OCProperties.Override == OCOverrideEnum.EXPORT)
                                    {
                                        pGroup.SetOverrideAndOptionalContent(OCOverrideEnum.EXPORT);
                                    }

                                    // Same as Print: the group is listed once in the Export usage
                                    // application.
                                    OCUsageApplication exap = pGroup.OCProperties.ActiveConfiguration.CreateUsageApplication(OCEventTypeEnum.Export, "Export");
                                    if (!exap.OCGs.Contains(pGroup))
                                    {
                                        exap.OCGs.Add(pGroup);
                                    }
                                    break;      
                            }

                            // Rebuilds the OCProperties inside the transaction, after the state
                            // change.
                            pGroup.OCProperties.Rebuild();
                        }
                        finally
                        {
                                doc.TransactionEnd();
                        }
                    }

                    ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
                }
            }
        }

        /// <summary>
        /// Routes mouse presses on cells. A right press with a selection refreshes the context
        /// menu's states and shows it, shifted down by the toolbar height. A left double-click on a
        /// layer cell opens the rename box, except when it hits the layer's own checkbox area.
        /// Cells whose document is gone are ignored.
        /// </summary>
        private void tlView_OnSubItemMouseDown(ATLSubItem pSender, MouseEventArgs e)
        {
            if ((pSender.Parent.Tag as OCOrder).OCConfiguration.OCProperties.Document == null)
            {
                return;
            }

            if (e.Button == MouseButtons.Right)
            {

                if (tlView.SelectedNodes.Count > 0)
                {
                    RefreshDisplayContextMenu();
                
                    if (m_oContextMenu != null)
                    {
                        m_oContextMenu.Show(this, e.X, e.Y + m_oToolStrip.Height);
                    }
                }
            }
            else if (e.Button == MouseButtons.Left && e.Clicks == 2 && ((pSender as ITLSubItemLayer) != null))
            {
                if ((pSender as TLSubItemLayer) != null)
                {
                    if (((pSender as TLSubItemLayer).CheckRectangle).Contains(e.Location) != true)
                    {
                        EditTextBox(pSender as TLSubItemLayer, e.Location);
                    }
                }
                else
                {
                    EditTextBox(pSender as ITLSubItemLayer, e.Location);
                }
            }
        }

        /// <summary>
        /// Column resizes and scrolling move the layer cell, so an open rename box is moved and
        /// resized to stay over its row.
        /// </summary>
        private void tlView_ResizeTextBox()
        {
            if(textBoxPhantom.Visible)
                ResizeTextBox();
        }

        private void tlView_OnSelectedNodesChanged(List<TLNode> pNodes, TLView.ChangeMethodEnum pMethod)
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Records the press point for drag detection on single clicks only, so the second press of
        /// a double-click does not reset it or start a drag.
        /// </summary>
        private void tlView_MouseDown(Object sender, MouseEventArgs e)
        {
            if (e.Clicks == 1)
            {
                m_bDragging = false;

                m_bMouseDown = true;
                m_oMouseDownPoint = e.Location;
            }
        }

        private void tlView_MouseUp(Object sender, MouseEventArgs e)
        {
            m_bMouseDown = false;
        }
        /// <summary>
        /// Updates toolbar checked and enabled states from the active document's OCProperties, the
        /// stored display preferences and the edit rights. Calls from other threads are posted to
        /// the UI thread. The context-menu items are null-checked because BuildContextMenu may not
        /// have run yet. Without OCProperties the configuration items are disabled, but the
        /// add-layer drop-downs stay enabled with edit rights, since CreateNewLayer creates the
        /// OCProperties when needed.
        /// </summary>
        public void RefreshDisplay()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Handler(RefreshDisplay));
                return;
            }

            Document doc = Redline.Core.ActiveDocument;
            OCProperties ocProperties = doc?.DocCatalog?.OCProperties;
            if (ocProperties != null)
            {
                _mOToolStripComboBoxConfiguration.Enabled = (ocProperties.Override == OCOverrideEnum.NONE);

                // The three override items act like option buttons; at most one matches the
                // current override.
                m_oToolStripMenuItemShowPrintLayers.Checked = (ocProperties.Override == OCOverrideEnum.PRINT);
                m_oToolStripMenuItemShowExportLayers.Checked = (ocProperties.Override == OCOverrideEnum.EXPORT);
                m_oToolStripMenuItemShowAllLayers.Checked = (ocProperties.Override == OCOverrideEnum.ALL);
                m_oToolStripMenuItemShowPageOnly.Checked = Keg.LayersOnPageOnly;
                m_oToolStripMenuItemSortAlphabetically.Checked = Keg.LayersSortAlphabetically;
                _mOToolStripComboBoxConfiguration.Enabled = true;
            }
            else
            {
                _mOToolStripComboBoxConfiguration.Enabled = false;
            }

            // Wheel Modes
            _wheelMode = Keg.WheelMode;
            _toolStripMenuItemIsolate.Checked = _wheelMode == WheelModeEnum.Isolate;
            _toolStripMenuItemBuild.Checked = _wheelMode == WheelModeEnum.Build;
            _toolStripMenuItemSelect.Checked = _wheelMode == WheelModeEnum.Select;

            if (ocProperties != null)
            {
                List<TLNode> selectedNodes = TLView.SelectedNodes;
                Boolean pHasSelectedGroups = (selectedNodes != null && selectedNodes.Count > 0);
                DocSecurityFlags docSecurityFlags = doc.DocSecurityFlags;

                // Set enabled-ness for main menu items
                m_oToolStripDropDownSaveConfiguration.Enabled = (docSecurityFlags.CanEdit);
                m_oToolStripMenuItemNewConfiguration.Enabled = (docSecurityFlags.CanEdit);
                m_oToolStripMenuItemSaveConfiguration.Enabled = (docSecurityFlags.CanEdit);
                // The default configuration cannot be deleted, matching the check in
                // DeleteConfiguration.
                m_oToolStripMenuItemDeleteConfiguration.Enabled = (ocProperties.ActiveConfiguration != ocProperties.DefaultConfiguration) && (docSecurityFlags.CanEdit);
                m_oToolStripDropDownAddBlankLayer.Enabled = (docSecurityFlags.CanEdit) ;
                m_oToolStripDropDownAddLayerFromPage.Enabled = (docSecurityFlags.CanEdit);

                // Set enabled-ness for context menu items
                if (m_oToolStripMenuItemRenameLayer != null)
                    m_oToolStripMenuItemRenameLayer.Enabled = (docSecurityFlags.CanEdit) && pHasSelectedGroups;

                if (m_oToolStripMenuItemLayerProperties != null)
                    m_oToolStripMenuItemLayerProperties.Enabled = (docSecurityFlags.CanEdit) && pHasSelectedGroups;
            }
            else
            {
                m_oToolStripDropDownSaveConfiguration.Enabled = false;
                m_oToolStripMenuItemNewConfiguration.Enabled = false;
                m_oToolStripMenuItemSaveConfiguration.Enabled = false;
                m_oToolStripMenuItemDeleteConfiguration.Enabled = false;
                m_oToolStripDropDownAddBlankLayer.Enabled = (doc != null && (doc.DocSecurityFlags.CanEdit));
                m_oToolStripDropDownAddLayerFromPage.Enabled = (doc != null && (doc.DocSecurityFlags.CanEdit));
            }
        }

        /// <summary>
        /// Recreates the whole tree and the configuration list for a context, then re-reads layer
        /// states when there is a context. m_bLoading is set for the duration so the combo box
        /// selection made during the rebuild is not applied as a configuration change.
        /// </summary>
        public void Rebuild(Mirilix.Core.Framework.DocumentView.IDocumentContextCore pDocumentContext)
        {
            try
            {
                m_bLoading = true;
                RebuildTLView(pDocumentContext as DocumentContext, tlView, _mOToolStripComboBoxConfiguration, false, false, tlColumnIndex_None);

                if (pDocumentContext != null)
                {
                    RefreshLayerState();
                }
            }
            finally
            {
                m_bLoading = false;
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Clears and refills a tree and a configuration combo box from a context's OCProperties;
        /// it is static so other views can use it. The combo box gets the default configuration
        /// first, then the alternates, with the active one selected. With pHasCheckMark it also
        /// works out check marks from the context's active annotations and returns a selection
        /// summary. The result is NotNone when pHasCheckMark is false and None when the document
        /// has no OCProperties.
        /// </summary>
        public static LayerSelectionType RebuildTLView(DocumentContext pDocumentContext, TLView pTLView, ComboBox pComboBoxConfigs, Boolean pReadOnly, Boolean pHasCheckMark, Int32 pRowHeight)
        {
            pTLView.ClearManualNodes(false);
            pComboBoxConfigs.Items.Clear();

            LayerSelectionType status = LayerSelectionType.NotNone;
            if (pDocumentContext != null && pDocumentContext.Document != null && pDocumentContext.Document.DocCatalog != null)
            {
                OCProperties ocProperties = pDocumentContext.Document.DocCatalog.OCProperties;
                if (ocProperties != null)
                {
                    pComboBoxConfigs.Items.Add(ocProperties.DefaultConfiguration);

                    if (ocProperties.AlternateConfigurations != null)
                    {
                        foreach (OCConfiguration ocConfig in ocProperties.AlternateConfigurations)
                        {
                            pComboBoxConfigs.Items.Add(ocConfig);
                        }
                    }

                    OCConfiguration ocConfiguration = ocProperties.ActiveConfiguration;
                    pComboBoxConfigs.SelectedItem = ocConfiguration;

                    HashSet<OCGroup> selectedOCGroups = new HashSet<OCGroup>();
                    Boolean selectedOCGroupSimple = true;

                    Boolean selectedOCGroupUnselectable = false;
                    Boolean selectedOcEmpty = true;
                    // selectedOcEmpty stays true only while every annotation after the first has
                    // the same group set as the first. Example: annotations on X then X leave {X}
                    // with count 1 and keep it true; a third on Y adds Y and makes it false. An
                    // annotation without a group marks the selection as containing an unselectable
                    // item.
                    if (pHasCheckMark)
                    {
                        foreach (Annotation annotation in pDocumentContext.ActiveAnnotations)
                        {
                            IOCGroup ocGroup = annotation.GetOptionalContentGroup();

                            if (ocGroup is OCGroup)
                            {
                                if (selectedOCGroupSimple)
                                {
                                    selectedOCGroups.Add(ocGroup as OCGroup);
                                }
                                else if (selectedOCGroups.Contains(ocGroup as OCGroup))
                                {
                                    selectedOcEmpty &= (selectedOCGroups.Count == 1);
                                }
                                else
                                {
                                    selectedOCGroups.Add(ocGroup as OCGroup);
                                    selectedOcEmpty = false;
                                }
                            }
                            else if (ocGroup is OCMembership)
                            {
                                if (selectedOCGroupSimple)
                                {
                                    foreach (OCGroup ocMGroup in (ocGroup as OCMembership).OCGroups)
                                    {
                                        if (!selectedOCGroups.Contains(ocMGroup))
                                        {
                                            selectedOCGroups.Add(ocMGroup);
                                        }
                                    }
                                }
                                else
                                {
                                    selectedOcEmpty &= (selectedOCGroups.Count == (ocGroup as OCMembership).OCGroups.Count);
                                    foreach (OCGroup ocMGroup in (ocGroup as OCMembership).OCGroups)
                                    {
                                        if (!selectedOCGroups.Contains(ocMGroup))
                                        {
                                            selectedOCGroups.Add(ocMGroup);
                                            selectedOcEmpty = false;
                                        }
                                    }
                                }
                            }
                            else if (ocGroup == null)
                            {
                                selectedOCGroupUnselectable = true;
                                if (!selectedOCGroupSimple)
                                {
                                    selectedOcEmpty &= (selectedOCGroups.Count == 0);
                                }
                            }

                            // From here on every annotation is compared with the set built from
                            // the first one.
                            selectedOCGroupSimple = false;
                        }

                        if (selectedOcEmpty)
                        {
                            // With a uniform set the result is None when some annotation had no
                            // group, and NoneButNotUnselectable otherwise; a mixed set gives
                            // OneOrMoreOneUnselectable or NoneButNotUnselectable in the same way.
                            status = (selectedOCGroupUnselectable) ? LayerSelectionType.None : LayerSelectionType.NoneButNotUnselectable;
                        }
                        else
                        {
                            status = (selectedOCGroupUnselectable) ? LayerSelectionType.OneOrMoreOneUnselectable : LayerSelectionType.NoneButNotUnselectable;
                        }
                    }

                    // Start with the list of OCOrders
                    OCOrder rootOrder = ocConfiguration.Order;
                    if (rootOrder != null)
                    {
                        List<OCOrder> ocOrders = rootOrder.Children;
                        if (ocOrders != null)
                        {
                            foreach (OCOrder ocOrder in ocOrders)
                            {
                                // Create a node based on OCOrder
                                TLNode node = BuildNode(ocOrder, pReadOnly, pHasCheckMark, selectedOCGroups, selectedOcEmpty, pRowHeight, pTLView);

                                // Create the sub items of the remaining columns
                                if (ocOrder.OCGroup != null)
                                {
                                    // Top-level layers get one checkbox per extra column; layer
                                    // groups get null cells so every row has the same number of
                                    // sub-items. Nested rows get their cells inside BuildNode.
                                    for (int i = 1; i < pTLView.TLColumns.Count; ++i)
                                    {
                                        TLSubItemCheckbox subItem = new TLSubItemCheckbox(false);
                                        node.AddSubItem(subItem);

                                        InitColumnSubItems(ocOrder, subItem, pTLView.TLColumns[i]);
                                    }
                                }
                                else
                                {
                                    for (int i = 1; i < pTLView.TLColumns.Count; ++i)
                                    {
                                        TLSubItemNull subItemNull = new TLSubItemNull();
                                        node.AddSubItem(subItemNull);
                                    }
                                }

                                // Node is centrally controlled as the display model doesn't hold the structure but the
                                // OCOrders do. Use pTLView.ClearManualNodes to clear them between refreshes.
                                pTLView.AddManualNode(node);
                            }
                        }
                    }
                }
                else
                {
                    status = LayerSelectionType.None;
                }
            }
            

            // Lays out and sorts the freshly added nodes; nothing is shown until this runs.
            pTLView.Rebuild(true);

            return status;
        }

        /// <summary>
        /// Sets one checkbox from the layer's data: Lock from Locked, Layer from On, and Print and
        /// Export from the explicit usage state "ON" or, without one, from the configuration's
        /// default state. Layer groups are left unchanged, and missing usage data is created first
        /// so the Usage reads below do not hit null.
        /// </summary>
        private static void InitColumnSubItems(OCOrder ocOrder, TLSubItemCheckbox pCheckBox, TLColumn column)
        {
            String key = column.Key;

            // Nothing to do for Group types
            if (ocOrder.OrderType == OCOrder.OrderTypeEnum.LayerGroup)
            {
                return;
            }

            OCGroup ocGroup = ocOrder.OCGroup;

            if (ocGroup.Usage == null)
            {
                ocGroup.CreateUsage();
            }

            switch (key)
            {
                case "Lock":
                    pCheckBox.Checked = ocGroup.Locked;
                    break;

                case "Print":
                    if (ocGroup.Usage.HasPrint)
                    {
                        pCheckBox.Checked = ocGroup.Usage.PrintState == "ON";
                    }
                    else
                    {
                        pCheckBox.Checked = ocOrder.OCConfiguration.GetDefaultState(ocGroup) == OCStateEnum.ON;
                    }
                    break;

                case "Export":
                    if (ocGroup.Usage.HasExport)
                    {
                        pCheckBox.Checked = ocGroup.Usage.ExportState == "ON";
                    }
                    else
                    {
                        pCheckBox.Checked = ocOrder.OCConfiguration.GetDefaultState(ocGroup) == OCStateEnum.ON;
                    }
                    break;

                case "Layer":
                    pCheckBox.Checked = ocGroup.On;
                    break;
            }
        }

        /// <summary>
        /// Builds a node for an order and, recursively, for all its children. Each node's Tag is
        /// set to its OCOrder. Layers get a TLSubItemLayer, with a check mark when their group is
        /// in the selected set, and layer groups get a TLSubItemLayerGroup. Each child layer
        /// receives its checkbox cells for the extra columns before it is attached to its parent.
        /// </summary>
        private static TLNode BuildNode(OCOrder pOrder, Boolean pReadOnly, Boolean pHasCheckMark, HashSet<OCGroup> pSelectedOCGroups, Boolean pSelectedOCGroupSimple, Int32 pRowHeight, TLView pTLView)
        {
            TLNode node = new TLNode(false, false);
            switch (pOrder.OrderType)
            {
                case OCOrder.OrderTypeEnum.OCGroup:
                    TLSubItemLayer layer = new TLSubItemLayer(pOrder, pHasCheckMark, pReadOnly, pRowHeight);
                    if (pHasCheckMark)
                    {
                        layer.CheckMark = pSelectedOCGroups.Contains(pOrder.OCGroup);
                        layer.CheckMarkSimple = pSelectedOCGroupSimple;
                    }
                    node.AddSubItem(layer);
                    break;
                case OCOrder.OrderTypeEnum.LayerGroup:
                    node.AddSubItem(new TLSubItemLayerGroup(pOrder));
                    break;
            }
            node.Tag = pOrder;

            List<OCOrder> pChildList = pOrder.Children;
            if (pChildList != null)
            {
                foreach (OCOrder pChild in pChildList)
                {
                    TLNode pChildNode = BuildNode(pChild, pReadOnly, pHasCheckMark, pSelectedOCGroups, pSelectedOCGroupSimple, pRowHeight, pTLView);

                    if (pChild.OCGroup != null)
                    {
                        for (int i = 1; i < pTLView.TLColumns.Count; ++i)
                        {
                            TLSubItemCheckbox subItem = new TLSubItemCheckbox(false);
                            pChildNode.AddSubItem(subItem);

                            InitColumnSubItems(pChild, subItem, pTLView.TLColumns[i]);
                        }
                    }

                    node.AddChild(pChildNode);
                }
            }

            return node;
        }

        /// <summary>
        /// Refreshes layer states against the active page.
        /// </summary>
        public void RefreshLayerState()
        {
            RefreshLayerState(Redline.Core.ActivePage);
        }

        /// <summary>
        /// Raised with a null sender after every in-place state refresh applied on the UI thread,
        /// including when that refresh threw.
        /// </summary>
        public static event EventHandler OnLayerStateChange;

        //==============================================
        // This is called when the main intent is to update 
        // the On/Off state of the layers without rebuilding the total tlView
        //==============================================

        private void RefreshLayerState(Page pPage)
        {
            // Guards against nested refreshes and moves the call to the UI thread. The work is
            // handed to the static version, which only queues a thread-pool job, so the flag is
            // cleared again before the states are actually applied. With no page only a repaint
            // happens.
            if (m_bRefreshingLayerState) return;

            if (InvokeRequired)
            {
                BeginInvoke(new HandlerPage(RefreshLayerState), pPage);
                return;
            }

            try
            {
                m_bRefreshingLayerState = true;
                if (pPage == null)
                {
                    return;
                }

                RefreshLayerState(tlView, pPage);
            }          
            finally
            {
                tlView.Invalidate();
                m_bRefreshingLayerState = false;
            }
        }

        /// <summary>
        /// Queues the page lookup on the thread pool so reading the page's groups does not block
        /// the UI thread.
        /// </summary>
        public static void RefreshLayerState(TLView pTLView, Page pPage)
        {
            ThreadPool.QueueUserWorkItem(new WaitCallback(RefreshLayerState_Thread), new object[] { pTLView, pPage });
        }

        /// <summary>
        /// Runs on a pool thread: reads the page's group IDs (null without a page) and posts the
        /// result back through the main-thread invoker, where the tree is updated. Exceptions are
        /// reported and swallowed.
        /// </summary>
        public static void RefreshLayerState_Thread(Object pArg)
        {
            try
            {
                if (pArg is object[])
                {
                    TLView pTLView = (pArg as object[])[0] as TLView;
                    Page pPage = (pArg as object[])[1] as Page;

                    HashSet<int?> activeGroups = null;
                    if (pPage != null)
                    {
                        activeGroups = pPage.GetOCGroupIDs();                            
                    }
                    Redline.Core.GetInvoker().BeginInvoke(
                        new Action<TLView, Page, HashSet<int?>>(RefreshLayerState),                             
                        pTLView, 
                        pPage, 
                        activeGroups
                    );
                }
            }
            catch(Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        /// <summary>
        /// Runs on the UI thread. With a set of page group IDs, every node is refreshed against it;
        /// with no page, every layer counts as active. A page whose lookup returned null leaves the
        /// nodes untouched. In page-only mode the row positions are rebuilt so hidden rows drop out
        /// of the layout.
        /// </summary>
        private static void RefreshLayerState(TLView pTLView, Page pPage, HashSet<int?> pActiveGroups)
        {
            try
            {                
                if (pActiveGroups != null)
                { 
                    foreach (TLNode node in pTLView.Nodes)
                    {
                        RefreshLayerState(node, pActiveGroups);
                    }                    
                }
                else if (pPage == null)
                {
                    foreach (TLNode node in pTLView.Nodes)
                    {
                        RefreshLayerState(node, null);
                    }
                }

                //Only refresh layout when we want to hide layers
                if (Keg.LayersOnPageOnly)
                {
                    pTLView.RebuildLocations(false);
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);                
            }
            finally
            {
                pTLView.Invalidate();
                if (OnLayerStateChange != null)
                {
                    OnLayerStateChange(null, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Updates one node and its subtree and returns whether the node ends up hidden. A layer
        /// row gets its visibility check, its active flag (on the page, or true without a page set)
        /// and its enabled flag, which is false under the print or export override; its Print and
        /// Export checkboxes are re-read. A node is hidden only when page-only mode is on, it is
        /// not active itself, and every child is hidden too.
        /// </summary>
        private static Boolean RefreshLayerState(TLNode pNode, HashSet<int?> pActiveGroups)
        {
            Boolean refreshLayerStateFromThumbnail = true;
            OCOrder order;
            if ((order = pNode.Tag as OCOrder) != null)
            {
                OCGroup group;
                switch (order.OrderType)
                {
                    case OCOrder.OrderTypeEnum.OCGroup:
                        if ((group = order.OCGroup) != null)
                        {
                            // A null set means no page filter, so every layer is treated as
                            // active.
                            Boolean active = pActiveGroups == null || pActiveGroups.Contains(group.ID);
                            TLSubItemLayer pLayer = pNode.GetSubItem(0) as TLSubItemLayer;
                            pLayer.Checked = group.On;
                            pLayer.Active = active;
                            
                            OCProperties prop = group.OCProperties.Document.DocCatalog?.OCProperties;
                            // Without OCProperties the method returns false at once and neither
                            // visits the children nor changes Hidden.
                            if (prop == null) return false;
                            Boolean enabled = ((prop.Override != OCOverrideEnum.PRINT) && (prop.Override != OCOverrideEnum.EXPORT));
                            pLayer.Enabled = enabled;

                            refreshLayerStateFromThumbnail = Keg.LayersOnPageOnly && !active;

                            foreach (ATLSubItem pSubItem in pNode.SubItems)
                            {
                                TLSubItemCheckbox checkBox = pSubItem as TLSubItemCheckbox;
                                if (checkBox != null)
                                {
                                    switch (checkBox.Column.Key)
                                    {
                                        case "Print":
                                            if (group.Usage.HasPrint)
                                            {
                                                checkBox.Checked = group.Usage.PrintState == "ON";
                                            }
                                            else
                                            {
                                                checkBox.Checked = group.OCProperties.ActiveConfiguration.GetDefaultState(group) == OCStateEnum.ON;
                                            }
                                            break;
                                        case "Export":
                                            if (group.Usage.HasExport)
                                            {
                                                checkBox.Checked = group.Usage.ExportState == "ON";
                                            }
                                            else
                                            {
                                                checkBox.Checked = group.OCProperties.ActiveConfiguration.GetDefaultState(group) == OCStateEnum.ON;
                                            }
                                            break;
                                    }
                                }
                            }
                        }
                        break;
                    case OCOrder.OrderTypeEnum.LayerGroup:
                        List<OCGroup> childOcGroups = new List<OCGroup>(order.GetOCGroups());
                        // A layer group is active when it contains no groups at all or when any
                        // group beneath it is on the page. Example: a group holding X and Y with
                        // only Y on the page is active, so it stays visible in page-only mode.
                        Boolean groupIsActive = childOcGroups.Count == 0;
                        foreach (OCGroup ocGroup in childOcGroups)
                        {
                            groupIsActive |= pActiveGroups != null && pActiveGroups.Contains(ocGroup.ID);
                        }
                        refreshLayerStateFromThumbnail = Keg.LayersOnPageOnly && !groupIsActive;
                        break;
                }
            }

            // The node's result is ANDed with each child's, so one visible child keeps its parent
            // visible. A node whose Tag is not an OCOrder starts as hidden and stays hidden unless
            // a child is visible.
            foreach (TLNode pChildNode in pNode.Children)
            {
                refreshLayerStateFromThumbnail &= RefreshLayerState(pChildNode, pActiveGroups);
            }

            pNode.Hidden = refreshLayerStateFromThumbnail;
                                                        
            return refreshLayerStateFromThumbnail;
        }

        /// <summary>
        /// Applies the chosen configuration and refreshes the document view, then puts focus back
        /// on the tree; changes made by Rebuild are skipped through m_bLoading.
        /// </summary>
        private void toolStripComboBoxConfiguration_SelectedIndexChanged(Object sender, EventArgs e)
        {
            if (m_bLoading)
            {
                return;
            }

            OCConfiguration ocConfiguration = _mOToolStripComboBoxConfiguration.SelectedItem as OCConfiguration;

            ocConfiguration.OCProperties.ApplyConfiguration(ocConfiguration);

            ((IRefreshView)Redline.Core).DoViewRefresh(ocConfiguration.OCProperties.Document, GraphicsUtil.RefreshFlags.ALL);

            tlView.Focus();
        }

        /// <summary>
        /// Writes the current settings into the selected configuration inside a transaction and
        /// records an analytics event.
        /// </summary>
        public void SaveConfiguration(Object sender, EventArgs e)
        {
            OCConfiguration ocConfiguration = CurrentConfig;
            if (ocConfiguration != null)
            {
                Document doc = ocConfiguration.OCProperties.Document;
                try
                {
                    doc.TransactionStart(CoreLoc.Translated.StrSaveLayerConfiguration, DocTransRebuildEnum.REBUILD_ALL);
                    ocConfiguration.OCProperties.SaveConfiguration(ocConfiguration);
                    _analytics.EventTrack(AnalyticsCategory.Document, "SaveConfiguration");
                }
                finally
                {
                    doc.TransactionEnd();
                }
            }
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Asks for a name, creates a configuration from the selected one's OCProperties in a
        /// transaction, then adds it to the combo box and selects it. Selecting it raises
        /// SelectedIndexChanged, which applies the new configuration.
        /// </summary>
        public void NewConfiguration(Object sender, EventArgs e)
        {
            DialogInputBox dlg = new DialogInputBox(CoreLoc.Translated.StrNewConfiguration, "", CoreLoc.Translated.StrFieldName + CoreLoc.Regional.StrColon);
            if (dlg.ShowDialog(this) == DialogResult.OK)
            {
                OCConfiguration ocConfiguration = CurrentConfig;
                Document doc = ocConfiguration.OCProperties.Document;
                OCConfiguration pNewConfig = null;
                try
                {
                    doc.TransactionStart(CoreLoc.Translated.StrNewLayerConfiguration, DocTransRebuildEnum.REBUILD_ALL);
                    pNewConfig = ocConfiguration.OCProperties.CreateConfiguration(dlg.Value);
                }
                finally
                {
                    doc.TransactionEnd();
                }

                _mOToolStripComboBoxConfiguration.Items.Add(pNewConfig);
                _mOToolStripComboBoxConfiguration.SelectedItem = pNewConfig;

            }
            Redline.Core.RefreshDisplay();
            _analytics.EventTrack(AnalyticsCategory.Document, "CreateConfiguration");
        }

        /// <summary>
        /// Deletes the selected configuration, unless it is the default one, then selects the
        /// default in the combo box; that selection applies the default configuration through the
        /// SelectedIndexChanged handler.
        /// </summary>
        public void DeleteConfiguration(Object sender, EventArgs e)
        {
            OCConfiguration ocConfiguration = CurrentConfig;
            OCConfiguration pDefault = ocConfiguration.OCProperties.DefaultConfiguration;
            if (ocConfiguration != pDefault)
            {
                Document doc = ocConfiguration.OCProperties.Document;
                try
                {
                    doc.TransactionStart(CoreLoc.Translated.StrDeleteLayerConfiguration, DocTransRebuildEnum.REBUILD_ALL);
                    ocConfiguration.OCProperties.DeleteConfiguration(ocConfiguration);
                }
                finally
                {
                    doc.TransactionEnd();
                }
                _mOToolStripComboBoxConfiguration.Items.Remove(ocConfiguration);
                _mOToolStripComboBoxConfiguration.SelectedItem = pDefault;
            }
            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Removes any print, export or all-layers override, re-applies the configuration selected
        /// in the combo box and clears the column highlight.
        /// </summary>
        private void ResetLayers(Object sender, EventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                OCProperties list = doc.DocCatalog.OCProperties;
                if (list != null)
                {
                    list.Override = OCOverrideEnum.NONE;
                    OCConfiguration ocConfiguration = _mOToolStripComboBoxConfiguration.SelectedItem as OCConfiguration;
                    if (ocConfiguration != null)
                    {
                        list.ApplyConfiguration(ocConfiguration);
                    }
                    tlView.HighlightColumnIndex = tlColumnIndex_None;
                    ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
                }
            }
        }

        /// <summary>
        /// Toggles the print override. A second click returns to no override, and choosing it while
        /// another override is on switches straight to print. The Print column is highlighted only
        /// while the override is on.
        /// </summary>
        private void ShowPrintLayers(Object sender, EventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                OCProperties list = doc.DocCatalog.OCProperties;
                if (list != null)
                {
                    int highlightOverride = tlColumnIndex_None;
                    if (list.Override == OCOverrideEnum.PRINT)
                    {
                        list.Override = OCOverrideEnum.NONE;
                    }
                    else
                    {
                        list.Override = OCOverrideEnum.PRINT;
                        highlightOverride = tlColumnIndex_Print;
                    }
                    tlView.HighlightColumnIndex = highlightOverride;
                    ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
                }
            }
        }

        /// <summary>
        /// Same toggle for the export override, highlighting the Export column while it is on.
        /// </summary>
        private void ShowExportLayers(Object sender, EventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                OCProperties list = doc.DocCatalog.OCProperties;
                if (list != null)
                {
                    int highlightOverride = tlColumnIndex_None;
                    if (list.Override == OCOverrideEnum.EXPORT)
                    {
                        list.Override = OCOverrideEnum.NONE;
                    }
                    else
                    {
                        list.Override = OCOverrideEnum.EXPORT;
                        highlightOverride = tlColumnIndex_Export;
                    }
                    tlView.HighlightColumnIndex = highlightOverride;
                    ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
                }
            }
        }

        /// <summary>
        /// Toggles the all-layers override; no column is highlighted for it.
        /// </summary>
        private void ShowAllLayers(Object sender, EventArgs e)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                OCProperties list = doc.DocCatalog.OCProperties;
                if (list != null)
                {
                    if (list.Override == OCOverrideEnum.ALL)
                    {
                        list.Override = OCOverrideEnum.NONE;
                    }
                    else
                    {
                        list.Override = OCOverrideEnum.ALL;
                    }
                    tlView.HighlightColumnIndex = tlColumnIndex_None;
                    ((IRefreshView)Redline.Core).DoViewRefresh(doc, GraphicsUtil.RefreshFlags.ALL);
                }
            }
        }

        private void ShowLayersOnPageOnly(Object sender, EventArgs e)
        {
            Keg.LayersOnPageOnly = !Keg.LayersOnPageOnly;

            // Rebuild the layer tree, otherwise hidden layers with markups will be
            // lost in the tree view after the next refresh, for example when the
            // document is saved.
            if (Keg.LayersOnPageOnly == false)
            {
                Rebuild(Redline.Core.ActiveDocumentContext);
            }
            else
            {
                RefreshLayerState();
            }
            RefreshDisplay();             
        }

        /// <summary>
        /// Toggles alphabetical sorting. SortItems has to be set before Rebuild so the rebuilt
        /// nodes come out in the new order; the toolbar then shows the new checked state.
        /// </summary>
        private void SortLayersAlphabetically(Object sender, EventArgs e)
        {
            RefreshLayerState();
            Keg.LayersSortAlphabetically = !Keg.LayersSortAlphabetically;
            tlView.SortItems = Keg.LayersSortAlphabetically;
            Rebuild(Redline.Core.ActiveDocumentContext);
            RefreshDisplay();
        }

        /// <summary>
        /// Return ends a single-line rename, and suppressing the key press keeps the box from
        /// handling the Return itself. Escape goes through the same EndTextEdit(false) call, so it
        /// keeps a changed name as well.
        /// </summary>
        private void textBoxPhantom_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Return)
            {
                e.SuppressKeyPress = true;
                if (textBoxPhantom.Multiline == false)
                {
                    EndTextEdit(false);
                    e.Handled = true;
                }
            }
            else if (e.KeyCode == Keys.Escape)
            {
                EndTextEdit(false);
            }
        }

        /// <summary>
        /// Losing focus ends the rename with the same call as Return, so clicking elsewhere keeps
        /// the typed name.
        /// </summary>
        private void textBoxPhantom_Leave(object sender, EventArgs e)
        {
            EndTextEdit(false);
        }

        /// <summary>
        /// Selects the whole name so typing replaces it.
        /// </summary>
        private void FocusTextBox()
        {
            textBoxPhantom.SelectionStart = 0;
            textBoxPhantom.SelectionLength = textBoxPhantom.Text.Length;
            textBoxPhantom.Focus();
        }

        /// <summary>
        /// Opens the rename box over a layer row when edits are allowed, the active document can be
        /// edited, the cell has an OCOrder and the layer is not locked. The box is filled with the
        /// order's current title, and the method returns true only when the box was shown.
        /// </summary>
        public Boolean EditTextBox(ITLSubItemLayer pLayer, Point pLocation)
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc == null) return false;

            DocSecurityFlags flags = doc.DocSecurityFlags;
            if (!m_bAllowEdits || !flags.CanEdit)
            {
                return false;
            }

            OCOrder ocOrder = pLayer.OCOrder;
            if (ocOrder == null)
            {
                return false;
            }

            if (!pLayer.Locked)
            {
                // The layer is stored in the Tag for ResizeTextBox, which positions the box from
                // it, and for EndTextEdit, which writes the name back to it.
                textBoxPhantom.Tag = pLayer;

                ResizeTextBox();

                textBoxPhantom.Text = ocOrder.Title;

                textBoxPhantom.Visible = true;

                FocusTextBox();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Places the box over the layer's text, from the cell location plus its text offset. It is
        /// shifted down by the toolbar height, the same offset used for the context menu, and sized
        /// to the cell minus that offset.
        /// </summary>
        private void ResizeTextBox()
        {
            ITLSubItemLayer pLayer = textBoxPhantom.Tag as ITLSubItemLayer;
            if (pLayer != null)
            {
                Point pLocation = pLayer.Location;
                textBoxPhantom.Location = new Point(pLocation.X + pLayer.TextOffset, pLocation.Y + m_oToolStrip.Height);
                textBoxPhantom.Width = pLayer.Width - pLayer.TextOffset;
                textBoxPhantom.Height = pLayer.Height;
            }
        }

        /// <summary>
        /// Closes the rename box and, unless pForced, commits a non-empty changed name in a
        /// transaction. A layer's group is renamed; a layer group's order gets a new title.
        /// Measurements whose labels reference the "Layer" column are updated too. The Markups
        /// tab's tree is repainted so it shows the new name. The box is always hidden and cleared
        /// at the end, even when nothing was committed.
        /// </summary>
        private void EndTextEdit(Boolean pForced)
        {
            if (textBoxPhantom.Visible)
            {
                ITLSubItemLayer pLayer = textBoxPhantom.Tag as ITLSubItemLayer;

                if (pLayer != null && !pForced)
                {
                    OCOrder ocOrder = pLayer.OCOrder;

                    if (ocOrder != null && !String.IsNullOrEmpty(textBoxPhantom.Text) && (textBoxPhantom.Text != ocOrder.Title))
                    {
                        Boolean updateMeasurements = false;
                        Document doc = ocOrder.OCConfiguration.OCProperties.Document;
                        try
                        {
                            switch (ocOrder.OrderType)
                            {
                                case OCOrder.OrderTypeEnum.OCGroup:
                                    OCGroup group = ocOrder.OCGroup;

                                    if (group != null)
                                    {
                                        doc.TransactionStart(CoreLoc.Translated.StrRenameLayer, DocTransRebuildEnum.REBUILD_ALL);

                                        group.Name = textBoxPhantom.Text;
                                        group.Rebuild();
                                        // Labels that show the layer name need a measurement
                                        // refresh, which is done after the transaction with the
                                        // MEASUREMENTS flag.
                                        if (MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(Redline.Core.ActiveDocument, "Layer"))
                                        {
                                            updateMeasurements = true;
                                        }
                                    }
                                    break;

                                case OCOrder.OrderTypeEnum.LayerGroup:
                                    doc.TransactionStart(CoreLoc.Translated.StrRenameLayerGroup, DocTransRebuildEnum.REBUILD_ALL);
                                    ocOrder.SetTitle(textBoxPhantom.Text);
                                    ocOrder.OCConfiguration.Rebuild();
                                    if (MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(Redline.Core.ActiveDocument, "Layer"))
                                    {
                                        updateMeasurements = true;
                                    }
                                    break;
                            }
                        }
                        finally
                        {
                            doc.TransactionEnd();
                        }

                        Redline.Core.RefreshDisplay();
                        DockTabMarkup markup = Redline.Core.DockTabs["Markups"] as DockTabMarkup;
                        if (markup != null)
                        {
                            markup.TLView.Invalidate();
                        }

                        if (updateMeasurements)
                        {
                            ((IRefreshView)Redline.Core).DoViewRefresh(Redline.Core.ActiveDocument, GraphicsUtil.RefreshFlags.MEASUREMENTS);
                        }
                    }
                }
            }
            textBoxPhantom.Visible = false;
            textBoxPhantom.Tag = null;
            textBoxPhantom.Text = "";
        }

        /// <summary>
        /// Builds the layer picker for annotations; documents without comment rights get null.
        /// Choosing a layer assigns it to the selected annotations, and creating one prompts for a
        /// name and assigns it.
        /// </summary>
        public LayersDropDown BuildContextMenuDropDown(Int32 pItemHeight)
        {
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context.Document.DocSecurityFlags.CanComment)
            {
                LayersDropDown dropDown = new LayersDropDown();
                dropDown.Init(context, pItemHeight);
                dropDown.OnCreateNewLayer += CreateNewLayerAndApplyToAnnotations;
                dropDown.OnItemSelected += this.dropDown_OnItemSelected;

                return dropDown;
            }

            return null;
        }

        /// <summary>
        /// Creates a layer, or reuses an existing one with the same name since pLookupExisting is
        /// true, and assigns it to the selected annotations. Both steps run inside one outer
        /// transaction; an exception is reported and the transaction cancelled.
        /// </summary>
        private void CreateNewLayerAndApplyToAnnotations()
        {
            Document doc = Redline.Core.ActiveDocument;
            if (doc != null && doc.DocCatalog != null)
            {
                try
                {
                    doc.TransactionStart(CoreLoc.Translated.StrNewLayer, DocTransRebuildEnum.REBUILD_ALL);

                    OCGroup ocGroup;
                    CreateNewLayer(true, out ocGroup);
                    if (ocGroup != null)
                    {
                        dropDown_OnItemSelected(ocGroup);
                    }

                    doc.TransactionEnd();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    doc.TransactionCancel(true);
                }
            }

            Redline.Core.RefreshDisplay();
        }

        /// <summary>
        /// Prompts for a layer name until a non-empty name is given or the dialog is cancelled. It
        /// makes sure the document has OCProperties and creates the group in its own transaction.
        /// pOCGroup stays null after a cancel, a failure or with no document; a failure cancels the
        /// transaction and is reported.
        /// </summary>
        public void CreateNewLayer(Boolean pLookupExisting, out OCGroup pOCGroup)
        {
            pOCGroup = null;
            DialogInputBox inputDialog = new DialogInputBox(CoreLoc.Translated.StrAddLayer, CoreLoc.Translated.StrEnterLayerName, CoreLoc.Translated.StrFeatureLayer + CoreLoc.Regional.StrColon);

            Boolean repeat;
            do
            {
                repeat = false;
                if (inputDialog.ShowDialog(this) == DialogResult.OK)
                {
                    if (String.IsNullOrEmpty(inputDialog.Value))
                    {
                        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrLayerNameCannotBeBlank);
                        repeat = true;
                    }
                    else
                    {
                        Document doc = Redline.Core.ActiveDocument;
                        if (doc != null && doc.DocCatalog != null)
                        {
                            try
                            {
                                doc.TransactionStart(CoreLoc.Translated.StrNewLayer, DocTransRebuildEnum.REBUILD_ALL);
                                doc.DocCatalog.CreateOCProperties();
                                // pLookupExisting is passed through so CreateOCGroup can return an
                                // existing group of that name when asked to.
                                pOCGroup = doc.DocCatalog.OCProperties.CreateOCGroup(inputDialog.Value, true, true, false, pLookupExisting);
                                doc.TransactionEnd();
                                _analytics.EventTrack(AnalyticsCategory.Document, "CreateLayer");
                            }
                            catch (Exception ex)
                            {
                                PDFUtil.Report.Err(ex);
                                doc.TransactionCancel(true);
                            }
                        }
                        RefreshDisplay();
                    }
                }
            } while (repeat);
        }

        /// <summary>
        /// Assigns a group to every selected annotation inside one annotation batch. Markups whose
        /// labels reference the "Layer" column are edited, reformatted and rebuilt so their labels
        /// show the new layer. The batch is ended on success and cancelled after an exception; the
        /// document view is refreshed either way.
        /// </summary>
        private void dropDown_OnItemSelected(OCGroup pOCGroup)
        {
            DocumentContext pDocumentContext = Redline.Core.ActiveDocumentContext;
            if (pDocumentContext != null)
            {
                List<Annotation> selectedAnnotations = pDocumentContext.ActiveAnnotations;
                if (selectedAnnotations != null && selectedAnnotations.Count > 0)
                {
                    Boolean pSuccess = true;
                    try
                    {
                        Redline.Core.BatchAnnotationManager.Begin(pDocumentContext.Document, CoreLoc.Translated.StrSetMarkupLayer, pDocumentContext.GetPagePosition());

                        foreach (Annotation pAnnot in selectedAnnotations)
                        {
                            pAnnot.SetOptionalContentGroup(pOCGroup);
                            AnnotationMarkup markupAnnot = pAnnot as AnnotationMarkup;
                            if (markupAnnot != null && markupAnnot.LabelReferencesColumn("Layer"))
                            {
                                markupAnnot.Edit();
                                markupAnnot.ReformatMeasure(false);
                                markupAnnot.Rebuild();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        pSuccess = false;
                    }
                    finally
                    {
                        if (pSuccess)
                        {
                            Redline.Core.BatchAnnotationManager.End(pDocumentContext.Document);
                        }
                        else
                        {
                            Redline.Core.BatchAnnotationManager.Cancel(pDocumentContext.Document);
                        }
                    }
                }
                ((IRefreshView)Redline.Core).DoViewRefresh(pDocumentContext.Document, GraphicsUtil.RefreshFlags.ALL);
            }
        }
        #endregion

        /// <summary>
        /// Depth-first search from the given parent, or from the top-level nodes when it is null;
        /// each node is tested before its children. A layer matches by identical order or by equal
        /// OCGroup ID, and a layer group matches by equal title, so with two groups of the same
        /// title the first one found wins. Returns null for a null order or when nothing matches.
        /// </summary>
        public TLNode FindNode(OCOrder pOrder, TLNode pParentNode)
        {
            if (pOrder == null)
            {
                return null;
            }

            List<TLNode> searchList = null;

            if (pParentNode != null)
            {
                searchList = pParentNode.Children;
            }
            else
            {
               searchList = tlView.Nodes;
            }
            foreach (TLNode node in searchList)
            {
                OCOrder nodeOrder = null;
                if (node.Tag is OCOrder)
                {
                    nodeOrder = node.Tag as OCOrder;
                }
                
                if (nodeOrder != null)
                {
                    switch (nodeOrder.OrderType)
                    {
                        case OCOrder.OrderTypeEnum.OCGroup:
                            if (nodeOrder == pOrder || (nodeOrder.OCGroup != null && pOrder.OCGroup != null && nodeOrder.OCGroup.ID == pOrder.OCGroup.ID))
                            {
                                return node;
                            }
                            break;
                        case OCOrder.OrderTypeEnum.LayerGroup:
                            if (nodeOrder.Title == pOrder.Title)
                            {
                                return node;
                            }
                            break;
                    }
                }

                if (node.Children != null)
                {
                    TLNode childNode = FindNode(pOrder, node);
                    if (childNode != null)
                    {
                        return childNode;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Restores column widths saved by SaveUserSettings. Each stored width is scaled back up
        /// for high-DPI displays and applied to the column with the same serialization key; unknown
        /// keys are ignored. Row positions are recomputed afterwards for the new widths.
        /// </summary>
        public override void LoadUserSettings(XElement pXel)
        {
            XElement columnsElement = pXel.Element("Columns");
            if (columnsElement != null)
            {
                Dictionary<String, TLColumn> columns = new Dictionary<String, TLColumn>();
                foreach (TLColumn column in tlView.TLColumns)
                {
                    columns[column.SerializationKey] = column;
                }

                foreach (XElement columnElement in columnsElement.Elements("Column"))
                {
                    String key = columnElement.Attribute("Key").Value;
                    XElement widthElement = columnElement.Element("Width");
                    int width = FormsUtil.ScaleUIHiRes(int.Parse(widthElement.Value));
                    TLColumn tlColumn;
                    if (columns.TryGetValue(key, out tlColumn))
                    {
                        tlColumn.Width = width;
                    }
                }
            }
            base.LoadUserSettings(pXel);
            tlView.RebuildLocations(true);
        }

        /// <summary>
        /// Writes each column's width under its serialization key, divided by the high-DPI scale
        /// factor so the stored value is independent of display scaling. Example: 300 pixels at a
        /// factor of 1.5 is stored as 200 and scaled back to 300 on load.
        /// </summary>
        public override void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteStartElement("Columns");
            foreach (TLColumn column in tlView.TLColumns)
            {
                String key = column.SerializationKey;
                int width;
                if (FormsUtil.IsHiRes)
                {
                    width = (int)(column.Width / FormsUtil.ScaleFactorHiRes);
                }
                else
                {
                    width = column.Width;
                }
                pXmlTextWriter.WriteStartElement("Column");
                pXmlTextWriter.WriteAttributeString("Key", key);
                pXmlTextWriter.WriteElementString("Width", width.ToString());
                pXmlTextWriter.WriteEndElement();
            }
            pXmlTextWriter.WriteEndElement();
            base.SaveUserSettings(pXmlTextWriter);
        }

        /// <summary>
        /// Applies the theme colors to the tab and, when it exists, to the tree, using the primary
        /// text color for the tree's text.
        /// </summary>
        protected override void UpdateColors()
        {
            BackColor = BBTheme.Theme.UIBackgroundColor;
            ForeColor = BBTheme.Theme.UIForegroundColor;
            if (tlView != null)
            {
                tlView.BackColor = BBTheme.Theme.UIBackgroundColor;
                tlView.ForeColor = BBTheme.Theme.PrimaryTextColor;
            }
        }

        /// <summary>
        /// Set only in the constructor, and only when Redline.Core exists.
        /// </summary>
        private readonly IShowMessage _messageManager;
        public TLNode SelectedNode
        {
            get { return TLView.SelectedNode; }
        }

        /// <summary>
        /// Mouse-down state read by tlView_MouseMove to detect the start of a drag; ClearMouseDown
        /// resets it after a drop.
        /// </summary>
        public Boolean IsMouseDown
        {
            get { return m_bMouseDown; }
        }
        public void ClearMouseDown()
        {
            m_bMouseDown = false;
        }
        public Point MouseDownPoint
        {
            get { return m_oMouseDownPoint; }

        }
        private Boolean m_bMouseDown;
        private Point m_oMouseDownPoint;

        #region Wheel
        private ToolStripMenuItem _toolStripMenuItemWheel;
        private ToolStripMenuItem _toolStripMenuItemIsolate;
        private ToolStripMenuItem _toolStripMenuItemBuild;
        private ToolStripMenuItem _toolStripMenuItemSelect;
        /// <summary>
        /// Initialised from the stored preference and updated on every RefreshDisplay, so a mode
        /// picked in the menu takes effect after that refresh.
        /// </summary>
        private WheelModeEnum _wheelMode = Keg.WheelMode;
        /// <summary>
        /// Each mode item stores the choice and refreshes so the cached mode and the check marks
        /// follow it.
        /// </summary>
        private void IsolateMode(Object sender, EventArgs e)
        {
            Keg.WheelMode = WheelModeEnum.Isolate;
            RefreshDisplay();
        }
        private void BuildMode(Object sender, EventArgs e)
        {
            Keg.WheelMode = WheelModeEnum.Build;
            RefreshDisplay();
        }
        private void SelectMode(Object sender, EventArgs e)
        {
            Keg.WheelMode = WheelModeEnum.Select;
            RefreshDisplay();
        }

        public override void WheelPrevious()
        {
            SelectPrevious();
        }

        public override void WheelNext()
        {
            SelectNext();
        }

        /// <summary>
        /// Isolate moves to the next node and shows only it. Build adds the next top-level node
        /// after the last selected one to the selection, or selects the first node when nothing is
        /// selected, then shows only the selection. Select just moves the selection.
        /// </summary>
        public void SelectNext()
        {
            switch (_wheelMode)
            {
                case WheelModeEnum.Isolate:
                    NextNode();
                    IsolateLayers(null, null);
                    break;
                case WheelModeEnum.Build:
                    List<TLNode> nodes = tlView.SelectedNodes;
                    
                    if (nodes.Count == 0 && tlView.Nodes.Count > 0)
                    {
                        tlView.SelectedNode = tlView.Nodes[0];
                    }
                    else
                    {
                        // IndexOf searches only the top-level nodes; when the last selected node
                        // is nested it returns -1, so the node at index 0 is added. Example: with
                        // three top-level nodes and the second last selected, the third is added.
                        Int32 index = tlView.Nodes.IndexOf(nodes[nodes.Count - 1]);
                        if (index < tlView.Nodes.Count - 1)
                        {
                            TLNode n = tlView.Nodes[index + 1];
                            nodes.Add(n);
                            tlView.UpdateSelectedNodes(nodes, true);
                        }
                    }
                    IsolateLayers(null, null);                   
                    break;
                case WheelModeEnum.Select:
                    NextNode();
                    break;
            }
        }

        /// <summary>
        /// Mirrors SelectNext: Isolate and Select move back one node, and Build removes the last
        /// node from the selection before isolating again.
        /// </summary>
        public void SelectPrevious()
        {
            switch (_wheelMode)
            {
                case WheelModeEnum.Isolate:
                    PreviousNode();
                    IsolateLayers(null, null);
                    break;
                case WheelModeEnum.Build:
                    List<TLNode> nodes = tlView.SelectedNodes;
                    if (nodes.Count > 0)
                    {
                        nodes.Remove(nodes[nodes.Count - 1]);
                        tlView.UpdateSelectedNodes(nodes, true);
                    }
                    IsolateLayers(null, null);
                    break;
                case WheelModeEnum.Select:
                    PreviousNode();
                    break;
            }
        }

        /// <summary>
        /// In Select mode a press toggles visibility of the selected layer, unless its group has an
        /// override; other modes ignore the press.
        /// </summary>
        public override void WheelPress()
        {
            switch (_wheelMode)
            {
                case WheelModeEnum.Select:
                    TLNode tlNode = tlView.SelectedNode;
                    if (tlNode != null)
                    {
                        OCOrder order = tlNode.Tag as OCOrder;
                        if (order != null)
                        {
                            OCGroup group = order.OCGroup;
                            if (group != null && !group.HasOverride)
                            {
                                group.OCProperties.SetOCGroupState(group, !group.On);
                                ((IRefreshView)Redline.Core).DoViewRefresh(group.OCProperties.Document, GraphicsUtil.RefreshFlags.ALL);
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Starts at the first top-level node when nothing is selected, otherwise lets the tree
        /// move to the next node.
        /// </summary>
        private void NextNode()
        {
            if (tlView.SelectedNode == null)
            {
                if (tlView.Nodes.Count > 0)
                {
                    tlView.SelectedNode = tlView.Nodes[0];
                }
            }
            else
            {
                tlView.Next();
            }
        }

        /// <summary>
        /// Starts at the last top-level node when nothing is selected, otherwise lets the tree move
        /// to the previous node.
        /// </summary>
        private void PreviousNode()
        {
            if (tlView.SelectedNode == null)
            {
                if (tlView.Nodes.Count > 0)
                {
                    tlView.SelectedNode = tlView.Nodes[tlView.Nodes.Count - 1];
                }
            }
            else
            {
                tlView.Previous();
            }
        }
        #endregion
    }

    /// <summary>
    /// Summary of which layers the active annotations use, returned by RebuildTLView. NotNone is
    /// -1, so the remaining values count up from 0 in declaration order.
    /// </summary>
    public enum LayerSelectionType
    {
        NotNone = -1,
        None,
        NoneButNotUnselectable,
        OneOrMoreOneUnselectable,
        OneOrMore
    }
}
