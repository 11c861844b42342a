/*
 * Provides a dock tab that lists the markup annotations of the active document in a tree-list view
 * (tlView) and keeps that list in step with the rest of the application. The constructor builds
 * the view: it adds the display columns, records their order, sets view options, and subscribes to
 * core, document, space, batch, preference and tree events. Those handlers, together with
 * Initialize, rebuild and refresh the list and share state through m_oDocContext, lMarkups, the
 * node dictionaries and the guard flags. BuildToolStrip creates the tab's toolbar, and
 * UpdateUIColor reapplies the theme colors to it, the menus and the tree. InitializeComponent must
 * run before anything touches tlView or the menus, because it is the only place they are created.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using Mirilix.Utilities;
using Mirilix.Framework.Support;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// Customizable Dock Markup Tab class derived from generic TabBase Dock class.
    /// </summary>
    public partial class DockTabMarkup : DockTab
    {
        #region Internal Member Variables

        /// <summary>
        /// Internal so code elsewhere in the assembly can reach the tree; it is null until
        /// InitializeComponent creates it at the start of the constructor.
        /// </summary>
        internal TLView tlView;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// These guard flags start false here and are set false again in the constructor, so each
        /// new tab starts with no delete, list update or selection change in progress.
        /// </summary>
        private bool bDeletingAnnot = false;
        private bool bUpdateMarkupList = false;
        private bool bSettingSelectedNodes = false;
        private Mirilix.Framework.View.DocumentContext m_oDocContext;

        /// <summary>
        /// The field initializers build these collections, and the constructor then replaces them
        /// with new empty ones, so each tab holds its own instances.
        /// </summary>
        private List<AnnotationMarkup> lMarkups = new List<AnnotationMarkup>();
        private Dictionary<string, int> dNodeIndex = new Dictionary<string, int>();
        private Dictionary<string, bool> dNodeCollapsed = new Dictionary<string, bool>();
        #region Columns

        /// <summary>
        /// Every column field is built by its initializer, which runs before the constructor body,
        /// so all columns exist by the time they are added to tlView.
        /// </summary>
        private TLColumn m_oSubject = new TLColumn("Subject",
            Properties.Resources.StrSubject, 200, true, false);

        private TLColumn m_oPage = new TLColumn("Page", 
            Properties.Resources.StrPage, 75, true, true);

        private TLColumn m_oPageIndex = new TLColumn("Page Index", 
            Properties.Resources.StrPageIndex, 75, false, true);

        private TLColumn m_oLock = new TLColumn("Lock", 
            Properties.Resources.StrLock, 75, true, false);

        private TLColumn m_oStatus = new TLColumn("Status", 
            Properties.Resources.StrStatus, 100, true, false);

        private TLColumn m_oCheckmark = new TLColumn("Checkmark", 
            Properties.Resources.StrCheckmark, 100, true, false);
        
        private TLColumn m_oAuthor = new TLColumn("Author", 
            Properties.Resources.StrAuthor, 150, true, false);
                
        private TLColumn m_oDate = new TLColumn("Date", 
            Properties.Resources.StrDate, 150, true, true);

        private TLColumn m_oCreationDate = new TLColumn("Creation Date",
            Properties.Resources.StrCreationDate, 160, false, true);
        
        /// <summary>
        /// This is a TLColumnColor held through the TLColumn type, so it can be passed to AddColumn
        /// like the plain columns.
        /// </summary>
        private TLColumn m_oColor = new TLColumnColor("Color", 
            Properties.Resources.StrColor, 100, true, false);

        /// <summary>
        /// The X and Y headers are literal strings, not resource lookups, so they are not localized
        /// the way the other headers are.
        /// </summary>
        private TLColumn m_oDisplayDateX = new TLColumn("X",
            "X", 50, false, true);

        private TLColumn m_oDisplayDateY = new TLColumn("Y",
            "Y", 50, false, true);

        private TLColumn m_oWidth = new TLColumn("Width", 
            Properties.Resources.StrWidth, 50, false, true);

        private TLColumn m_oHeight = new TLColumn("Height",
            Properties.Resources.StrHeight, 50, false, true);

        private TLColumn m_oComments = new TLColumn("Comments", 
            Properties.Resources.StrComments, 300, true, false);
                
        private TLColumn m_oLength = new TLColumn("Length", 
            Properties.Resources.StrLength, 50, false, true);

        private TLColumn m_oArea = new TLColumn("Area", 
            Properties.Resources.StrArea, 50, false, true);

        private TLColumn m_oVolume = new TLColumn("Volume", 
            Properties.Resources.StrVolume, 50, false, true);

        private TLColumn m_oCount = new TLColumn("Count", 
            Properties.Resources.StrCount, 50, false, true);        

        private TLColumn m_oMeasurement = new TLColumn("Measurement", 
            Properties.Resources.StrMeasurement, 50, false, true);

        private TLColumn m_oWallArea = new TLColumn("Wall Area",
            Properties.Resources.StrWallArea, 50, false, true);

        private TLColumn m_oDepth = new TLColumn("Depth", 
            Properties.Resources.StrDepth, 50, false, false);

        private TLColumn m_oLabel = new TLColumn("Label",
            Properties.Resources.StrLabel, 200, false, false);

        private TLColumn m_oSequence = new TLColumn("Sequence",
            Properties.Resources.StrSequence, 50, false, true);

        private TLColumn m_o3D = new TLColumn("View3D",
            Properties.Resources.Str3DView, 100, false, true);

        private TLColumn m_oLayer = new TLColumn("Layer",
            Properties.Resources.StrLayer, 120, false, false);

        private TLColumn m_oSpace = new TLColumn("Space",
            Properties.Resources.StrSpace, 100, false, true);

        private TLColumn m_oCapture = new TLColumn("Capture",
            Properties.Resources.StrCapture, 100, false, true);

        /// <summary>
        /// Columns the filters and the cell reader test; they are not added to tlView, so no cell
        /// holds them and their filters stay inactive.
        /// </summary>
        private TLColumn m_cmName = new TLColumn("Name",
            Properties.Resources.StrName, 150, false, false);

        private TLColumn m_cmLocation = new TLColumn("Location",
            Properties.Resources.StrLocation, 150, false, true);

        private TLColumn m_cmApproved = new TLColumn("Approved",
            "Approved", 75, false, false);

        private TLColumn m_cmExcludeFromList = new TLColumn("Exclude From List",
            "Exclude From List", 75, false, false);

        private TLColumn m_cmDocument = new TLColumn("Document",
            Properties.Resources.StrDocument, 150, false, true);

        private TLColumn m_cmAngle = new TLColumn("Angle",
            "Angle", 50, false, true);

        private TLColumn m_cmDiameter = new TLColumn("Diameter",
            "Diameter", 50, false, true);

        private TLColumn m_cmRadius = new TLColumn("Radius",
            "Radius", 50, false, true);

        private TLColumn m_cmStamp = new TLColumn("Stamp",
            "Stamp", 100, false, true);

        private TLColumn m_cmMarkupNumber = new TLColumn("Markup Number",
            "Markup Number", 50, false, true);

        private TLColumn m_cmAttachment = new TLColumn("Attachment",
            "Attachment", 100, false, true);

        private TLColumn m_cmHyperlink = new TLColumn("Hyperlink",
            "Hyperlink", 150, false, true);

        private TLColumn mColumnSummaryAuthor = new TLColumn("Summary Author",
            "Summary Author", 150, false, true);

        private TLColumn mColumnSummaryNote = new TLColumn("Summary Note",
            "Summary Note", 200, false, true);

        private TLColumn mColumnType = new TLColumn("Type",
            Properties.Resources.StrType, 100, false, true);

        private TLColumn mColumnTypeState = new TLColumn("Type State",
            "Type State", 100, false, true);

        private TLColumn mColumnAttachments = new TLColumn("Attachments",
            "Attachments", 75, false, true);

        /// <summary>
        /// Both lists start empty; columnOrder is filled in the constructor with one serialization
        /// key per column that tlView holds.
        /// </summary>
        private List<TLColumn> lastVisible = new List<TLColumn>();

        private List<string> columnOrder = new List<string>();
        #endregion

        private bool bResizingColumn;
        private TLColumn m_oActiveCol;

        private ContextMenuStrip contextMenuStrip;
        ToolStripMenuItem copyMenuItem;
        ToolStripMenuItem expandMenuItem;

        private List<ATLSubItem> lDragFillSubItems;

        // Toolstrip Buttons
        private ToolStripButton m_oExpandAll;
        private ToolStripButton m_oCollapseAll;
        private ToolStripButton m_oPrevious;
        private ToolStripButton m_oNext;
        private ToolStripButton m_oFilter;
        private ToolStripButton m_oClear;
        private ToolStripTextBox m_oSearchBox;
        private NorraReltripDropDownButton m_oColumnsBtn;
        private ToolStripMenuItem miClear;
        private ToolStripMenuItem miReset;
        private string sLastSearchBoxText = string.Empty;
        /// <summary>
        /// The field is readonly, so the set itself is never replaced, though its contents can
        /// change; as a HashSet it holds each annotation at most once.
        /// </summary>
        private readonly HashSet<AnnotationMarkup> m_oSearchFilteredAnnotations = new HashSet<AnnotationMarkup>();
        private bool bInSearchMode = false;

        private Support.ProgressSpinner spinner;
        private System.Windows.Forms.Timer spinnerTimer;

        private bool bSetCheckedMarkupNodeCollapseStates = false;
        private int iGhostCheckBoxColumnIndex = 0;
        #endregion

        #region Event Declarations

        /// <summary>
        /// Method handler for OnProcessDelete event
        /// </summary>
        public event DradeZa.Handler OnProcessDelete;

        /// <summary>
        /// Method handler for OnBeforeSelectedNodesChangedProcessed event
        /// </summary>
        public event DradeZa.Handler OnBeforeSelectedNodesChangedProcessed;

        /// <summary>
        /// Method handler for OnBeforeContextMenuShow event
        /// </summary>        
        public event TLView.TLSubItemMouseHandler OnBeforeContextMenuShow;

        /// <summary>
        /// Method handler for OnCheckBoxCheckChanged event
        /// </summary>        
        public event TLView.TLSubItemCheckBoxHandler OnCheckBoxCheckChanged;

        #endregion

        #region Constructors
        /// <summary>
        /// Main constructor for the DockTabMarkup.
        /// </summary>
        public DockTabMarkup()
        {
            // Must come first: tlView, contextMenuStrip and the menu items are created only here,
            // and the calls below would fail on null fields without it.
            InitializeComponent();
                                   
            //Add Columns
            tlView.AddColumn(m_oSubject);
            // The columns are added in this order, so this sequence is the initial left-to-right
            // layout that columnOrder captures below; the m_cm and mColumn fields are never added.
            tlView.AddColumn(m_oPage);
            tlView.AddColumn(m_oPageIndex);
            tlView.AddColumn(m_oLock);
            tlView.AddColumn(m_oStatus);
            tlView.AddColumn(m_oCheckmark);
            tlView.AddColumn(m_oAuthor);
            tlView.AddColumn(m_oDate);
            tlView.AddColumn(m_oCreationDate);
            tlView.AddColumn(m_oColor);
            tlView.AddColumn(m_oDisplayDateX);
            tlView.AddColumn(m_oDisplayDateY);
            tlView.AddColumn(m_oWidth);
            tlView.AddColumn(m_oHeight);
            tlView.AddColumn(m_oComments);
            tlView.AddColumn(m_oLength);
            tlView.AddColumn(m_oArea);
            tlView.AddColumn(m_oWallArea);
            tlView.AddColumn(m_oDepth);
            tlView.AddColumn(m_oVolume);
            tlView.AddColumn(m_oCount);
            tlView.AddColumn(m_oMeasurement);
            tlView.AddColumn(m_oLabel);
            tlView.AddColumn(m_oSequence);
            tlView.AddColumn(m_o3D);
            tlView.AddColumn(m_oLayer);
            tlView.AddColumn(m_oSpace);
            tlView.AddColumn(m_oCapture);
            
            // This runs before any handler is hooked up and before the user can drag headers, so
            // columnOrder records the layout exactly as the constructor built it.
            foreach (TLColumn column in tlView.TLColumns)
            {
                columnOrder.Add(column.SerializationKey);
            }

            // Set the active column
            tlView.ActiveColumn = m_oPage;

            // Make sure the sort icon is displayed for Date and Creation Date column
            tlView.AddSortableColumn(m_oDate);
            tlView.AddSortableColumn(m_oCreationDate);

            // These options are set before UpdateUITheme, so the theme is applied to a view that
            // is already configured.
            tlView.ShowTotals = true;
            tlView.AllowHeaderReorder = true;
            tlView.AllowTreeRightClick = true;
            tlView.DrawTreeSeparators = true;
            tlView.UseBoldInTLTree = true;
            tlView.UpdateUITheme();

            // Init
            bSettingSelectedNodes = false;
            bUpdateMarkupList = false;
            // These lines repeat the field initializers, so the collections start empty even if
            // something ran against the old ones before this point.
            lMarkups = new List<AnnotationMarkup>();
            bDeletingAnnot = false;
            dNodeIndex = new Dictionary<string, int>();
            dNodeCollapsed = new Dictionary<string, bool>();
            // Key and wheel events from the tree go through these forwarding handlers, so input
            // that lands in the list is also passed on.
            tlView.OnKeyDownExtra += new KeyEventHandler(ForwardKeyDown);
            tlView.OnKeyUpExtra += new KeyEventHandler(ForwardKeyUp);
            tlView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(ForwardMouseWheel);
            tlView.Paint += new PaintEventHandler(OnMarkupListPaint);

            // The context menu is given the shared image scaling, renderer and colors, so it
            // matches the other menus; UpdateUIColor repeats the color step when the theme
            // changes.
            contextMenuStrip.ImageScalingSize = FormsUtil.ImageScalingSize;
            contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
            ColorUtil.UpdateContextMenu(contextMenuStrip);

            // Register Events with the Redline core.
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += new DradeZa.Handler(UpdateUIColor);
                Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(OnActiveDocumentContextChanged);
                Redline.Core.OnDocumentContextOpened += new HandlerDocumentContextBool(OnDocumentContextOpened);            

                Redline.Core.OnBeforeDocumentContextClose += new Mirilix.Framework.View.HandlerDocumentContext(OnDocumentContextClosed);
                                
                Redline.Core.OnAnnotationsSwitch += new HandlerAnnotationList(OnAnnotationSelectedChanged);
                Redline.Core.OnViewRefresh += new HandlerDocumentView(OnDocumentViewChanged);

                Redline.Core.OnAnnotationsLoaded += new DradeZa.HandlerDocument(OnDocumentLoaded);                

                // The units handler is attached only when the core exists, but the preferences
                // handler further down is attached either way.
                APreferences.Keg.OnUnitsChanged += new APreferences.UnitsHandler(OnUnitsChanged);
                
                // Document Events
                Documents docs = Redline.Core.Documents;
                // The before-add event is passed to the columns-changed handler, so the columns
                // can be adjusted before the new annotation reaches the list.
                docs.OnAnnotationBeforeAdd += new HandlerPage(DocumentContextEvents_ColumnsChanged);
                docs.OnAnnotationAdd += new HandlerAnnotation(DocumentContextEvents_AnnotationAdded);
                docs.OnAnnotationDelete += new HandlerAnnotation(DocumentContextEvents_AnnotationRemoved);
                docs.OnAnnotationUpdate += new HandlerAnnotation(OnAnnotationUpdated);
                // Parent updates use the same handler as direct updates, so both kinds of change
                // take the same refresh path.
                docs.OnAnnotationParentUpdate += new HandlerAnnotation(OnAnnotationUpdated);
                docs.OnAnnotationPaste += new HandlerAnnotationList(OnAnnotationsPasted);
                docs.OnAnnotationInputSelection += new HandlerAnnotation(OnAnnotationSelectedForInput);
                docs.OnImportComments += new HandlerDocument(OnDocumentChanged);
                // Closing a document runs the redraw handler, while saving and importing comments
                // run OnDocumentChanged.
                docs.OnDocClosed += new DradeZa.HandlerDocumentBool(OnDocumentRedraw);
                docs.OnDocSaved += new DradeZa.HandlerDocument(OnDocumentChanged);

                // Space Events
                docs.OnSpaceAdded += new HandlerSpace(OnSpaceAdded);
                docs.OnSpaceDeleted += new HandlerSpace(OnSpaceDeleted);
                docs.OnSpaceEdited += new HandlerSpace(OnSpaceChanged);
                docs.OnSpacesBatchTransactionEnd += new HandlerPage(RefreshSpaces);

                // These suspend and resume events come in pairs, so BeginRebuild and EndRebuild
                // can hold back rebuilding while the documents make many changes.
                docs.OnMarkupTabRebuildSuspend += BeginRebuild;
                docs.OnMarkupTabRebuildResume += EndRebuild;

                // The list is scaled to the display once loading has completed.
                Redline.Core.OnRedlineLoadComplete += new DradeZa.Handler(UpdateDpi);
                // Each completed batch of annotations arrives here as one list, so the tab can
                // process the whole batch together.
                Redline.Core.BatchAnnotationManager.OnEndBatch += new Support.Annotations.BatchAnnotationManager.AnnotationListHandler(OnBatchAnnotationsProcessed);

                // The core's suspend and resume refresh pair controls markup rebuilding in the
                // same way as the document rebuild pair above.
                Redline.Core.OnSuspendRefresh += new DradeZa.Handler(SuspendMarkupRebuild);
                Redline.Core.OnResumeRefresh += new DradeZa.Handler(ResumeMarkupRebuild);

                Redline.Core.OnSpacesUpdate += new DradeZa.HandlerDocument(OnSpacesRenamed);
                // The lambda adapts the one-argument 3D edit event to OnView3DChanged, passing
                // null as its second argument.
                Redline.Core.Documents.OnAnnotation3DEditView += pAnnotation => OnView3DChanged(pAnnotation, null);

                // Ungrouping uses the paste handler, so ungrouped annotations are handled like a
                // pasted list.
                Redline.Core.Documents.OnAnnotationUngroup += new HandlerAnnotationList(OnAnnotationsPasted);               
            }
            
            // Tree View Events         
            tlView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(m_oTreeList_SubItemsSelectChanged);
            tlView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(m_oTreeList_RowMouseLeftDown);
            tlView.OnSubItemCheckBoxCheckChanged += new TLView.TLSubItemCheckBoxHandler(m_oTreeList_SubItemCheckboxCheckChanged);

            // Collapsing or expanding a node calls TreeListChanged, which lets collapse state be
            // tracked per node alongside dNodeCollapsed.
            tlView.OnNodeCollapseChanged += new TLView.TLNodeHandler(TreeListChanged);
            
            // Clicking a header's drop-down button opens the column filter handler, and a header
            // reorder calls UpdateDisplayOrderFromColumns.
            tlView.OnDropDownButtonClick +=new TLView.DropDownButtonHander(m_oTreeList_HeaderColumnFilterButtonDown);
            tlView.OnColumnReorder +=new TLView.TLHandler(UpdateDisplayOrderFromColumns);
            
            // Preference Events (not registered with Redline Core)
            APreferences.Keg.OnPreferencesUpdated += new DradeZa.Handler(OnPreferencesChanged);

            // Initialize the spinner progress indicator.
            spinner = new Support.ProgressSpinner();
            // The timer ticks every 80 ms, about 12.5 times per second, and each tick calls
            // OnSpinnerTimerTick; it is created here but not started.
            spinnerTimer = new System.Windows.Forms.Timer();
            spinnerTimer.Interval = 80;
            spinnerTimer.Tick += new EventHandler(OnSpinnerTimerTick);

            // This is set to -1 before the first RefreshDisplay below runs.
            CachedNodeLocationIndex = -1;

            // Preload the tree
            RefreshDisplay();
        }
        #endregion

        #region Dock Member Functions

        /// <summary>
        /// Initializes the tab and reloads the markup list of the active document.
        /// </summary>
        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {             
            // Initialize base
            base.Initialize(pKey, pText, pExtender);

            // Reload (if appropriate)
            View.DocumentContext oDocContext = Redline.Core.ActiveDocumentContext;
            // With no active document context nothing is rebuilt, and m_oDocContext keeps its
            // earlier value, which is null for a new tab.
            if (oDocContext != null)
            {
                // The context is stored before the rebuild, so any handler that reads
                // m_oDocContext during RebuildMarkupList already sees the new document.
                m_oDocContext = oDocContext;                
                // The markup list is rebuilt first, and the display is then refreshed from that
                // rebuilt list.
                RebuildMarkupList(m_oDocContext);
                RefreshDisplay();
            }
        }

        protected override void Dispose(bool disposing)
        {
            // contextMenuStrip was created with the components container, so disposing the
            // container disposes the menu; tlView is a child control and is disposed by the base
            // Dispose.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Each ApplyResources call sets localized properties from this type's resources under the
        /// given name, so those strings must match the resource keys; the menu's key is
        /// contextMenuStripTree, not the field name.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabMarkup));
            this.tlView = new TLView();
            this.contextMenuStrip = new ContextMenuStrip(this.components);
            this.copyMenuItem = new ToolStripMenuItem();
            this.expandMenuItem = new ToolStripMenuItem();
            this.contextMenuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // tlView
            // 
            this.tlView.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this.tlView, "tlView");
            this.tlView.Name = "tlView";
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                this.copyMenuItem,
                this.expandMenuItem});
            this.contextMenuStrip.Name = "contextMenuStripTree";
            resources.ApplyResources(this.contextMenuStrip, "contextMenuStripTree");
            // 
            // copyMenuItem
            // 
            this.copyMenuItem.Image = Properties.Resources.copy;
            this.copyMenuItem.Name = "copyTreeContextMenuToolStripMenuItem";
            resources.ApplyResources(this.copyMenuItem, "copyTreeContextMenuToolStripMenuItem");
            this.copyMenuItem.Click += new EventHandler(OnCopyClick);
            // 
            // expandMenuItem
            // 
            this.expandMenuItem.Name = "expandTreeContextMenuToolStripMenuItem";
            resources.ApplyResources(this.expandMenuItem, "expandTreeContextMenuToolStripMenuItem");
            this.expandMenuItem.Click += new EventHandler(OnExpandClick);
            // 
            // DockTabMarkup
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tlView);
            this.Name = "DockTabMarkup";
            this.contextMenuStrip.ResumeLayout(false);
            this.ResumeLayout(false);
        }
       
        #endregion

        #region Colors

        /// <summary>
        /// Applies the current color theme to the tool strip, menus and tree.
        /// </summary>
        private void UpdateUIColor()
        {
            // These lines apply the same drop-down and text colors that BuildToolStrip sets on the
            // new tool strip, so a theme change also reaches the existing toolbar.
            m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            m_oToolStrip.OverflowButton.DropDown.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_oToolStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;            

            // Update the context menu colors
            ColorUtil.UpdateContextMenu(contextMenuStrip);
            // Both the tab's own tree context menu and m_oContextMenu are recolored, along with
            // the Columns drop-down button.
            ColorUtil.UpdateContextMenu(m_oContextMenu);
            ColorUtil.UpdateDropDownButton(m_oColumnsBtn);

            // Update the tree view colors
            tlView.UpdateUITheme();
            foreach (TLNode tn in tlView.Nodes)
            {
                UpdateNodeImages(tn);
            }
        }

        #endregion

        #region EventHandlers: ToolStrip

        /// <summary> 
        /// Exposes TLMarkupTab for Redline onscreen display.
        /// </summary>
        /// <returns></returns>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            // Expand
            m_oExpandAll = new ToolStripButton(Properties.Resources.expand);
            // Each call creates new buttons and overwrites the fields, so the fields always point
            // at the buttons of the latest tool strip.
            m_oExpandAll.ToolTipText = Properties.Resources.StrExpandAll;
            m_oExpandAll.Click += new EventHandler(OnExpandAllClick);

            // Collapse
            m_oCollapseAll = new ToolStripButton(Properties.Resources.collapse);
            m_oCollapseAll.ToolTipText = Properties.Resources.StrCollapseAll;
            m_oCollapseAll.Click += new EventHandler(OnCollapseAllClick);

            // Previous
            m_oPrevious = new ToolStripButton(Properties.Resources.up);
            m_oPrevious.ToolTipText = Properties.Resources.StrPrevious;
            m_oPrevious.Click += OnPreviousClick;

            // Next
            m_oNext = new ToolStripButton(Properties.Resources.down);
            m_oNext.ToolTipText = Properties.Resources.StrNext;
            m_oNext.Click += OnNextClick;

            // Filter
            m_oFilter = new ToolStripButton(Properties.Resources.StrFilter,Properties.Resources.filter);
            m_oFilter.AutoToolTip = false;
            m_oFilter.Click += OnToggleFilterClick;

            //Clear
            m_oClear = new ToolStripButton(Properties.Resources.trashcan);
            m_oClear.ToolTipText = Properties.Resources.StrClearFilters;
            m_oClear.Click += OnClearFilterClick;
            
            m_oSearchBox = new ToolStripTextBox();
            // AutoSize is off, so the fixed 100-pixel width stays in place, and the font is 0.8
            // times the tab's font size, for example 10 pt becomes 8 pt.
            m_oSearchBox.AutoSize = false;
            m_oSearchBox.Font = new Font(Font.FontFamily, (float)Font.Size * 0.8f);
            m_oSearchBox.BackColor = System.Drawing.SystemColors.ControlLightLight;
            m_oSearchBox.Width = 100;
            // The handler is attached to the inner TextBox's ParentChanged event, so it runs when
            // the box is placed on or moved between strips, such as in and out of the overflow
            // menu.
            m_oSearchBox.TextBox.ParentChanged += new EventHandler(OnSearchBoxParentChanged);
            m_oSearchBox.TextChanged += new EventHandler(this.HandleTabClosing);   

            // Column
            m_oColumnsBtn = new NorraReltripDropDownButton(Properties.Resources.StrColumns, Properties.Resources.columns);
            // The Columns drop-down does not show its text as an automatic tooltip.
            m_oColumnsBtn.AutoToolTip = false;

            // Return
            ColorUtil.MirilixToolStrip tsRet = new ColorUtil.MirilixToolStrip(new ToolStripItem[] {
                m_oExpandAll,
                m_oCollapseAll,
                new ToolStripSeparator(),
                m_oPrevious,
                m_oNext,
                new ToolStripSeparator(),
                m_oFilter,
                m_oClear,
                Redline.Core.FeatureManager["Markup.Hide"].BuildToolbarButton(),
                m_oSearchBox,
                new ToolStripSeparator(),
                m_oColumnsBtn });
            // The toolbar renderer, overflow colors and fore color come from the shared color
            // table, and the grip is hidden so the strip cannot be dragged.
            tsRet.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            tsRet.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            tsRet.OverflowButton.DropDown.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            tsRet.GripStyle = ToolStripGripStyle.Hidden;
            tsRet.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            // Clicking the strip calls OnFocusMarkupList, so a click on the toolbar can move focus
            // to the list.
            tsRet.Click += new EventHandler(OnFocusMarkupList);

            return tsRet;
        }
        #endregion

        /// <summary>
        /// The annotation of the markup row last right-clicked; null when that row held none.
        /// </summary>
        public Annotation RightClickedNodeAnnot { get; set; }
    }
}
