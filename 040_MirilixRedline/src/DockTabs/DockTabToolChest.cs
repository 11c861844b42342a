/*
 * Hosts an ordered list of tool chest views in a dock tab: a "My Tools" tool set, a recents view,
 * and any tool sets loaded from files. It lays them out side by side or stacked depending on the
 * dock side, scrolls them with one vertical scrollbar and paints them itself. After SetRedline
 * subscribes it to document and annotation events, new and updated markup annotations are captured
 * into the recents view. A dictionary maps annotation name IDs to the items that copy them; a lock
 * guards it because a thread-pool timer also writes to it. Selecting an item switches the
 * application's interaction mode to the matching tool, and dragging an item moves or copies it
 * inside the tab or forwards the mouse to the document view. RefreshTab computes layout and then
 * calls RefreshDisplay, which updates toolbar states, rebuilds menus and repaints.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Dock;
using Mirilix.Redline.View;
using Mirilix.Redline.View.Input;
using Mirilix.Redline.View.Input.Add;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Annotations;
using System.Collections.Generic;
using Mirilix.Redline.DockTabs.ToolChest;
using Mirilix.Redline.Dialogs;
using System.ComponentModel;
using Mirilix.Redline.Dialogs.ToolSet;
using Mirilix.Redline.View.DocumentTab;
using DradeZa;
using Mirilix.Utilities;
using Mirilix.Utilities.Redline;
using Mirilix.Redline.Properties;
using System.Xml;
using System.IO;
using DradeZa.Util;
using System.Timers;
using Mirilix.Redline.Support.Annotations;
using Mirilix.Redline.View.DocumentTab.PDFTab;
#pragma warning disable 1591


namespace Mirilix.Redline.DockTabs
{
    /// <summary>
    /// The order of m_toolChestViews drives layout, painting and hit testing: the first view that
    /// matches a point or holds a selection wins.
    /// </summary>
    public class DockTabToolChest : DockTab
    {
        /// <summary>
        /// Shared icon size for tool chest items. SetupSharedThings replaces this default when the
        /// application finishes loading: 90 divided by Redline.BaseScaleY, so a scale of 1 gives 90
        /// and a scale of 2 gives 45.
        /// </summary>
        internal static int m_toolChestIconSize = 80;
        /// <summary>
        /// Recomputed in SetupSharedThings as 10 / BaseScaleY, so a scale of 1 gives 10.
        /// </summary>
        internal static float m_toolChestFontSize = 6f;
        /// <summary>
        /// Replaced in SetupSharedThings by the shared font's height plus 2.
        /// </summary>
        internal static float m_toolFontHeight = 8f;
        /// <summary>
        /// Stays null until SetupSharedThings runs on the load-complete event.
        /// </summary>
        internal static Font m_toolFont;
        /// <summary>
        /// Half-transparent brush (alpha 128) over the ControlLight system color, created in
        /// SetupSharedThings.
        /// </summary>
        internal static Brush m_lockBrush;

        /// <summary>
        /// Owns the context menus and the tooltip, so Dispose releases them together.
        /// </summary>
        private IContainer components;
        /// <summary>
        /// Auto-scrolls the tab while an item is dragged near its top or bottom edge.
        /// ProcessHoverMouseDockWindow enables it, and ScrollTimer_Tick moves by m_scrollAdjust
        /// every 50 ms.
        /// </summary>
        private System.Windows.Forms.Timer m_scrollTimer;
        /// <summary>
        /// Fires every 30 seconds so each view can update its time stamps; a repaint follows only
        /// when one of them changed.
        /// </summary>
        private System.Windows.Forms.Timer m_timeStampTimer;
        /// <summary>
        /// Order matters: the constructor puts My Tools at index 0 and recents at index 1. MoveUp
        /// and MoveDown reorder the list, and new tool sets are appended at the end.
        /// </summary>
        private List<ToolChestView> m_toolChestViews;
        /// <summary>
        /// The recents view; it also sits in m_toolChestViews. Captured annotations are added here,
        /// and it is never a target for drops or copies.
        /// </summary>
        private ToolChestViewRecent m_myRecents;
        private ContextMenuStrip m_contextMenuStrip;
        private ToolStripMenuItem m_toolStripMenuItemDelete;
        private ToolStripSeparator m_separator;
        private ToolStripMenuItem m_toolStripMenuItemPropertiesOnly;
        private ToolStripMenuItem m_toolStripMenuItemDrawingMode;
        private ToolStripSeparator m_separator1;
        private ToolStripMenuItem m_toolStripMenuItemAddToMyTC;
        private ToolStripMenuItem m_toolStripMenuItemAddToOtherTC;
        /// <summary>
        /// Signed pixel step added to the scroll position on each auto-scroll tick. Negative values
        /// scroll up, positive values scroll down.
        /// </summary>
        private int m_scrollAdjust = 0;
        /// <summary>
        /// Item height in pixels; defaults to 48 and can be loaded from settings. The toolbar
        /// changes it in steps of 8, disabling Smaller at 32 or less and Bigger at 64 or more, so
        /// from 48 it moves through 32, 40, 48, 56 and 64.
        /// </summary>
        private int m_iconHeight;
        /// <summary>
        /// True only while OpenPropertiesTab switches interaction modes, so
        /// m_redline_OnInteractionModeSwitch does not deselect the item that caused the switch.
        /// </summary>
        private bool m_bIgnoreInteractionMode = false;
        /// <summary>
        /// Re-entrancy guard. While it is set, Documents_OnAnnotationUpdate ignores events,
        /// including those raised by the tool chest's own refresh work.
        /// </summary>
        private bool m_updatingToolChest;
        /// <summary>
        /// Last mouse position inside the tab; the hover handler uses it because hover events carry
        /// no location.
        /// </summary>
        private Point m_mouseMove;
        /// <summary>
        /// Where the mouse was pressed on a selected item. Point.Empty means no press is being
        /// tracked, which is what separates a drag from a plain move.
        /// </summary>
        private Point m_mouseDown;
        /// <summary>
        /// Point on the dragged item's view icon bounds nearest the cursor, used to draw drag
        /// feedback. It is Point.Empty when no drag line is shown.
        /// </summary>
        private Point m_tcDragStart;
        /// <summary>
        /// True while a drag is handled inside the tab; false once the cursor has left toward the
        /// document with a drawing-mode item.
        /// </summary>
        private bool m_tcDragInside;
        /// <summary>
        /// Time of the last numeric key, used to decide whether digits typed in a row combine into
        /// one number.
        /// </summary>
        private DateTime m_lastPressed = DateTime.Now;
        /// <summary>
        /// Number built from typed digits; -1 after a reset. SelectItem(int) uses it to choose
        /// items in numbered views.
        /// </summary>
        private int m_nPressed = 0;
        private ToolSetManager m_toolSetManager;
        private ColorUtil.MirilixToolStrip m_toolStripMyTools;
        private ToolStripButton m_toolStripButtonSmaller;
        private ToolStripButton m_toolStripButtonBigger;
        private ToolStripSeparator m_toolStripSeparator2;
        private ToolStripButton m_toolStripButtonDelete;
        private ToolStripButton m_toolStripButtonClearRecent;
        private ToolStripSeparator m_toolStripSeparator3;
        private ToolStripButton m_toolStripButtonToggle;
        private ToolStripButton m_toolStripButtonAddToMyTools;
        private ToolStripButton m_toolStripButtonProperties;
        /// <summary>
        /// Maps an annotation NameID to the tool chest item and copy entry built from it. Grouped
        /// annotations can register several IDs for one item. Always read or written under
        /// m_lockTCLookUp.
        /// </summary>
        private Dictionary<string, ToolChestLookupItem> m_tcLookUp;
        private VScrollBar m_vScrollBar;
        /// <summary>
        /// Starts true, so the first layout reserves the scrollbar's width. Each later change
        /// resets the scroll position and triggers one extra layout pass.
        /// </summary>
        private bool m_vScrollBarNeeded = true;
        /// <summary>
        /// Current vertical scroll offset in pixels. It is kept equal to m_vScrollBar.Value and
        /// subtracted from each view's top in RefreshTab.
        /// </summary>
        private int m_scrollYated = 0;
        private ToolStripSplitButton m_toolStripSplitButtonManageToolSets;
        private ContextMenuStrip m_contextMenuStripHeader;
        private ToolStripMenuItem m_toolStripMenuItemLockToolSet;
        private ToolStripMenuItem m_toolStripMenuItemSaveToolSet;
        private ToolStripMenuItem m_toolStripMenuItemCancelToolSetChanges;
        private ToolTip m_toolTip;
        /// <summary>
        /// Item the tooltip was last shown for; the hover handler compares against it so the same
        /// tooltip is not shown again.
        /// </summary>
        private ToolChestItem m_toolChestItem = null;
        /// <summary>
        /// Saved "MyTools" settings node, held from LoadUserSettings until the deferred load timer
        /// consumes it.
        /// </summary>
        private XmlNode m_myToolsNode;
        private ToolStripSeparator m_toolStripSeparator4;
        /// <summary>
        /// A System.Timers timer raises Elapsed on a thread-pool thread. That is why its handler
        /// locks the lookup and uses Invoke to refresh.
        /// </summary>
        private System.Timers.Timer m_timer_LoadMyTools;
        /// <summary>
        /// Created in code rather than in InitializeComponent because RefreshDisplay inserts them
        /// into the application's Add menu, not into this tab.
        /// </summary>
        private ToolStripSeparator m_menuItemSeparator;
        private ToolStripMenuItem m_menuItemManageToolSets;
        /// <summary>
        /// Guards every access to m_tcLookUp from the UI thread and from the timer thread.
        /// </summary>
        private object m_lockTCLookUp = new object();

        public DockTabToolChest()
        {
            // Must run first: the steps below set renderers and colors on controls that
            // InitializeComponent creates.
            InitializeComponent();
            m_oDockTabHeader.Image = Resources.ToolChest;

            m_updatingToolChest = false;
            m_mouseMove = Point.Empty;
            m_mouseDown = Point.Empty;
            m_tcDragStart = Point.Empty;
            m_tcDragInside = false;
            m_iconHeight = 48;

            // m_toolSetManager gets its Redline later, in SetRedline.
            m_toolSetManager = new ToolSetManager(this);

            // A Windows Forms timer, so ticks run on the UI thread and RefreshTab can be called
            // directly.
            m_timeStampTimer = new System.Windows.Forms.Timer();
            m_timeStampTimer.Interval = 30000;
            m_timeStampTimer.Tick += new EventHandler(TimeStampTimer_Tick);
            m_timeStampTimer.Start();

            m_toolChestViews = new List<ToolChestView>();
            m_myRecents = new ToolChestViewRecent(this, Resources.Recent);
            // My Tools is added at index 0 and recents right after it. Both start without a
            // Redline until SetRedline passes it on.
            m_toolChestViews.Add(new ToolChestViewToolSet(this, Resources.MyTools, true, true, "My Tools.btx"));
            m_toolChestViews.Add(m_myRecents);

            m_tcLookUp = new Dictionary<string, ToolChestLookupItem>();

            // Created disabled and enabled only while a drag hovers near an edge.
            m_scrollTimer = new System.Windows.Forms.Timer();
            m_scrollTimer.Enabled = false;
            m_scrollTimer.Interval = 50;
            m_scrollTimer.Tick += new EventHandler(ScrollTimer_Tick);

            m_toolStripMyTools.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            m_toolStripMyTools.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            m_contextMenuStrip.Renderer = ColorUtil.BB_RENDERER;
            m_contextMenuStripHeader.Renderer = ColorUtil.BB_RENDERER;
            m_contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_contextMenuStripHeader.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;

            // Reused on every RefreshDisplay, which clears the Add menu and appends these two
            // again after the views' entries.
            m_menuItemSeparator = new ToolStripSeparator();
            m_menuItemManageToolSets = new ToolStripMenuItem(Resources.ManageToolSets, Resources.ToolSetManager);
            m_menuItemManageToolSets.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_menuItemManageToolSets.Click += new EventHandler(toolStripButtonManageToolSets_ButtonClick);
        }

        /// <summary>
        /// Fixed key identifying this dock tab.
        /// </summary>
        public override string Key
        {
            get { return "Tool Chest"; }
        }

        /// <summary>
        /// Asks every view to update its time stamps and repaints once if any view reported a
        /// change.
        /// </summary>
        private void TimeStampTimer_Tick(object sender, EventArgs e)
        {
            bool changed = false;
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                // The non-short-circuit |= keeps calling UpdateTimeStamp on the remaining views
                // even after one has returned true.
                changed |= tcv.UpdateTimeStamp();
            }

            if (changed)
                RefreshTab();
        }

        /// <summary>
        /// Runs the timer handler synchronously on demand; the handler ignores the null arguments.
        /// </summary>
        internal void UpdateTimeStamps()
        {
            TimeStampTimer_Tick(null, null);
        }

        /// <summary>
        /// The two timers are not part of components, so they are disposed here separately before
        /// the container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_timeStampTimer != null)
                    m_timeStampTimer.Dispose();
                if (m_scrollTimer != null)
                    m_scrollTimer.Dispose();
            }
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the context menus, toolbar and scrollbar, applies localized resources, and wires
        /// every click, mouse, resize and paint handler used below.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DockTabToolChest));
            m_contextMenuStrip = new ContextMenuStrip(components);
            m_toolStripMenuItemDelete = new ToolStripMenuItem();
            m_separator = new ToolStripSeparator();
            m_toolStripMenuItemPropertiesOnly = new ToolStripMenuItem();
            m_toolStripMenuItemDrawingMode = new ToolStripMenuItem();
            m_separator1 = new ToolStripSeparator();
            m_toolStripMenuItemAddToMyTC = new ToolStripMenuItem();
            m_toolStripMenuItemAddToOtherTC = new ToolStripMenuItem();
            m_toolStripMyTools = new ColorUtil.MirilixToolStrip();
            m_toolStripButtonSmaller = new ToolStripButton();
            m_toolStripButtonBigger = new ToolStripButton();
            m_toolStripSeparator2 = new ToolStripSeparator();
            m_toolStripButtonAddToMyTools = new ToolStripButton();
            m_toolStripButtonDelete = new ToolStripButton();
            m_toolStripButtonToggle = new ToolStripButton();
            m_toolStripButtonProperties = new ToolStripButton();
            m_toolStripSeparator3 = new ToolStripSeparator();
            m_toolStripButtonClearRecent = new ToolStripButton();
            m_toolStripSplitButtonManageToolSets = new ToolStripSplitButton();
            m_vScrollBar = new VScrollBar();
            m_contextMenuStripHeader = new ContextMenuStrip(components);
            m_toolStripMenuItemLockToolSet = new ToolStripMenuItem();
            m_toolStripMenuItemSaveToolSet = new ToolStripMenuItem();
            m_toolStripMenuItemCancelToolSetChanges = new ToolStripMenuItem();
            m_toolTip = new ToolTip(components);
            m_toolStripSeparator4 = new ToolStripSeparator();
            m_contextMenuStrip.SuspendLayout();
            m_toolStripMyTools.SuspendLayout();
            m_contextMenuStripHeader.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_oDockTabHeader
            // 
            resources.ApplyResources(m_oDockTabHeader, "m_oDockTabHeader");
            // 
            // contextMenuStrip
            // 
            m_contextMenuStrip.ImageScalingSize = new Size(20, 20);
            m_contextMenuStrip.Items.AddRange(new ToolStripItem[] {
                m_toolStripMenuItemDelete,
                m_separator,
                m_toolStripMenuItemPropertiesOnly,
                m_toolStripMenuItemDrawingMode,
                m_separator1,
                m_toolStripMenuItemAddToMyTC,
                m_toolStripMenuItemAddToOtherTC});
            m_contextMenuStrip.Name = "contextMenuStrip";
            resources.ApplyResources(m_contextMenuStrip, "contextMenuStrip");
            // 
            // deleteToolStripMenuItem
            // 
            m_toolStripMenuItemDelete.Image = Resources.IconDelete;
            m_toolStripMenuItemDelete.Name = "deleteToolStripMenuItem";
            resources.ApplyResources(m_toolStripMenuItemDelete, "deleteToolStripMenuItem");
            m_toolStripMenuItemDelete.Click += new EventHandler(toolStripMenuDeleteItem_Click);
            // 
            // toolStripMenuItem1
            // 
            m_separator.Name = "toolStripMenuItem1";
            resources.ApplyResources(m_separator, "toolStripMenuItem1");
            // 
            // propertiesOnlyToolStripMenuItem
            // 
            m_toolStripMenuItemPropertiesOnly.Name = "propertiesOnlyToolStripMenuItem";
            resources.ApplyResources(m_toolStripMenuItemPropertiesOnly, "propertiesOnlyToolStripMenuItem");
            m_toolStripMenuItemPropertiesOnly.Click += new EventHandler(toolStripMenuItemPropertiesOnly_Click);
            // 
            // drawingModeToolStripMenuItem
            // 
            m_toolStripMenuItemDrawingMode.Name = "drawingModeToolStripMenuItem";
            resources.ApplyResources(m_toolStripMenuItemDrawingMode, "drawingModeToolStripMenuItem");
            m_toolStripMenuItemDrawingMode.Click += new EventHandler(toolStripMenuItemDrawingMode_Click);
            // 
            // toolStripSeparator1
            // 
            m_separator1.Name = "toolStripSeparator1";
            resources.ApplyResources(m_separator1, "toolStripSeparator1");
            // 
            // addToMyToolChestToolStripMenuItem
            // 
            m_toolStripMenuItemAddToMyTC.Name = "addToMyToolChestToolStripMenuItem";
            resources.ApplyResources(m_toolStripMenuItemAddToMyTC, "addToMyToolChestToolStripMenuItem");
            m_toolStripMenuItemAddToMyTC.Click += new EventHandler(toolStripMenuAddItem_Click);
            // 
            // addToToolStripMenuItem
            // 
            m_toolStripMenuItemAddToOtherTC.Name = "addToToolStripMenuItem";
            resources.ApplyResources(m_toolStripMenuItemAddToOtherTC, "addToToolStripMenuItem");
            m_toolStripMenuItemAddToOtherTC.Click += new EventHandler(toolStripMenuAddItemToolSet_Click);
            // 
            // toolStripMyTools
            // 
            m_toolStripMyTools.GripStyle = ToolStripGripStyle.Hidden;
            m_toolStripMyTools.ImageScalingSize = new Size(20, 20);
            m_toolStripMyTools.Items.AddRange(new ToolStripItem[] {
                m_toolStripSplitButtonManageToolSets,
                m_toolStripSeparator4,
                m_toolStripButtonSmaller,
                m_toolStripButtonBigger,
                m_toolStripSeparator2,
                m_toolStripButtonAddToMyTools,
                m_toolStripButtonDelete,
                m_toolStripButtonToggle,
                m_toolStripButtonProperties,
                m_toolStripSeparator3,
                m_toolStripButtonClearRecent});
            resources.ApplyResources(m_toolStripMyTools, "toolStripMyTools");
            m_toolStripMyTools.Name = "toolStripMyTools";
            // 
            // toolStripButtonSmaller
            // 
            m_toolStripButtonSmaller.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonSmaller.Image = Resources.IconSmaller;
            resources.ApplyResources(m_toolStripButtonSmaller, "toolStripButtonSmaller");
            m_toolStripButtonSmaller.Name = "toolStripButtonSmaller";
            m_toolStripButtonSmaller.Click += new EventHandler(toolStripButtonSmaller_Click);
            // 
            // toolStripButtonBigger
            // 
            m_toolStripButtonBigger.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonBigger.Image = Resources.IconBigger;
            resources.ApplyResources(m_toolStripButtonBigger, "toolStripButtonBigger");
            m_toolStripButtonBigger.Name = "toolStripButtonBigger";
            m_toolStripButtonBigger.Click += new EventHandler(toolStripButtonBigger_Click);
            // 
            // toolStripSeparator2
            // 
            m_toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(m_toolStripSeparator2, "toolStripSeparator2");
            // 
            // toolStripButtonAddToMyTools
            // 
            m_toolStripButtonAddToMyTools.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonAddToMyTools.Image = Resources.IconAddToToolChest;
            resources.ApplyResources(m_toolStripButtonAddToMyTools, "toolStripButtonAddToMyTools");
            m_toolStripButtonAddToMyTools.Name = "toolStripButtonAddToMyTools";
            m_toolStripButtonAddToMyTools.Click += new EventHandler(toolStripButtonAddToMyTools_Click);
            // 
            // toolStripButtonDelete
            // 
            m_toolStripButtonDelete.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonDelete.Image = Resources.IconDelete;
            resources.ApplyResources(m_toolStripButtonDelete, "toolStripButtonDelete");
            m_toolStripButtonDelete.Name = "toolStripButtonDelete";
            m_toolStripButtonDelete.Click += new EventHandler(toolStripButtonDelete_Click);
            // 
            // toolStripButtonToggle
            // 
            m_toolStripButtonToggle.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonToggle.Image = Resources.ToggleCalibration;
            resources.ApplyResources(m_toolStripButtonToggle, "toolStripButtonToggle");
            m_toolStripButtonToggle.Name = "toolStripButtonToggle";
            m_toolStripButtonToggle.Click += new EventHandler(toolStripButtonToggle_Click);
            // 
            // toolStripButtonProperties
            // 
            m_toolStripButtonProperties.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonProperties.Image = Resources.IconProperties;
            resources.ApplyResources(m_toolStripButtonProperties, "toolStripButtonProperties");
            m_toolStripButtonProperties.Name = "toolStripButtonProperties";
            m_toolStripButtonProperties.Click += new EventHandler(toolStripButtonProperties_Click);
            // 
            // toolStripSeparator3
            // 
            m_toolStripSeparator3.Name = "toolStripSeparator3";
            resources.ApplyResources(m_toolStripSeparator3, "toolStripSeparator3");
            // 
            // toolStripButtonClearRecent
            // 
            m_toolStripButtonClearRecent.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripButtonClearRecent.Image = Resources.ClearAll;
            resources.ApplyResources(m_toolStripButtonClearRecent, "toolStripButtonClearRecent");
            m_toolStripButtonClearRecent.Name = "toolStripButtonClearRecent";
            m_toolStripButtonClearRecent.Click += new EventHandler(toolStripButtonClearRecents_Click);
            // 
            // toolStripSplitButtonManageToolSets
            // 
            m_toolStripSplitButtonManageToolSets.DisplayStyle = ToolStripItemDisplayStyle.Image;
            m_toolStripSplitButtonManageToolSets.Image = Resources.ToolSetManager;
            resources.ApplyResources(m_toolStripSplitButtonManageToolSets, "toolStripSplitButtonManageToolSets");
            m_toolStripSplitButtonManageToolSets.Name = "toolStripSplitButtonManageToolSets";
            m_toolStripSplitButtonManageToolSets.ButtonClick += new EventHandler(toolStripButtonManageToolSets_ButtonClick);
            // 
            // vScrollBar
            // 
            resources.ApplyResources(m_vScrollBar, "vScrollBar");
            m_vScrollBar.Name = "vScrollBar";
            m_vScrollBar.MouseCaptureChanged += new EventHandler(vScrollBar_MouseCaptureChanged);
            m_vScrollBar.Scroll += new ScrollEventHandler(myVScroll_Scroll);
            // 
            // contextMenuStripHeader
            // 
            m_contextMenuStripHeader.ImageScalingSize = new Size(20, 20);
            m_contextMenuStripHeader.Items.AddRange(new ToolStripItem[] {
                m_toolStripMenuItemLockToolSet,
                m_toolStripMenuItemSaveToolSet,
                m_toolStripMenuItemCancelToolSetChanges});
            m_contextMenuStripHeader.Name = "contextMenuStripHeader";
            resources.ApplyResources(m_contextMenuStripHeader, "contextMenuStripHeader");
            // 
            // toolStripMenuItemLockToolSet
            // 
            m_toolStripMenuItemLockToolSet.Name = "toolStripMenuItemLockToolSet";
            resources.ApplyResources(m_toolStripMenuItemLockToolSet, "toolStripMenuItemLockToolSet");
            m_toolStripMenuItemLockToolSet.Click += new EventHandler(toolStripMenuItemLockToolSet_Click);
            // 
            // toolStripMenuItemSaveToolSet
            // 
            m_toolStripMenuItemSaveToolSet.Name = "toolStripMenuItemSaveToolSet";
            resources.ApplyResources(m_toolStripMenuItemSaveToolSet, "toolStripMenuItemSaveToolSet");
            m_toolStripMenuItemSaveToolSet.Click += new EventHandler(toolStripMenuItemSaveToolSet_Click);
            // 
            // toolStripMenuItemCancelToolSetChanges
            // 
            m_toolStripMenuItemCancelToolSetChanges.Name = "toolStripMenuItemCancelToolSetChanges";
            resources.ApplyResources(m_toolStripMenuItemCancelToolSetChanges, "toolStripMenuItemCancelToolSetChanges");
            m_toolStripMenuItemCancelToolSetChanges.Click += new EventHandler(toolStripMenuItemCancelToolSetChanges_Click);
            // 
            // toolTip
            // 
            m_toolTip.AutoPopDelay = 10000;
            m_toolTip.InitialDelay = 250;
            m_toolTip.ReshowDelay = 100;
            // 
            // toolStripSeparator4
            // 
            m_toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(m_toolStripSeparator4, "toolStripSeparator4");
            // 
            // DockTabToolChest
            // 
            resources.ApplyResources(this, "$this");
            this.BackColor = SystemColors.Control;
            this.Controls.Add(m_vScrollBar);
            this.Controls.Add(m_toolStripMyTools);
            this.DoubleBuffered = true;
            this.Name = "DockTabToolChest";
            this.MouseUp += new MouseEventHandler(DockTabToolChest_MouseUp);
            this.MouseDown += new MouseEventHandler(DockTabToolChest_MouseDown);
            this.MouseMove += new MouseEventHandler(DockTabToolChest_MouseMove);
            this.Resize += new EventHandler(Form_Resize);
            this.MouseEnter += new EventHandler(DockTabToolChest_MouseEnter);
            this.Paint += new PaintEventHandler(DockTabToolChest_Paint);
            this.MouseHover += new EventHandler(DockTabToolChest_MouseHover);
            m_contextMenuStrip.ResumeLayout(false);
            m_toolStripMyTools.ResumeLayout(false);
            m_toolStripMyTools.PerformLayout();
            m_contextMenuStripHeader.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Scrolls by the wheel delta and clamps the result to 0 through the scrollbar maximum.
        /// Example: offset 100 with Delta +120 gives -20, clamped to 0; offset 0 with Delta -120
        /// gives 120, clamped to Maximum if that is smaller.
        /// </summary>
        protected internal override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            int oldScrollYated = m_scrollYated;

            // Delta is positive when the wheel turns away from the user, so subtracting it scrolls
            // the content up.
            m_scrollYated += (-e.Delta);
            if (m_scrollYated < 0)
                m_scrollYated = 0;

            if (m_vScrollBar.Maximum < m_scrollYated)
                m_scrollYated = m_vScrollBar.Maximum;

            // During a tracked press, m_mouseDown is shifted by the scroll change so it stays
            // attached to the content. Example: press at y 200, old offset 0, new offset 120 gives
            // y 80. The result is capped at Maximum minus LargeChange.
            if (!m_mouseDown.IsEmpty && m_vScrollBar.Maximum - m_vScrollBar.LargeChange > m_scrollYated)
            {
                int newY = (m_mouseDown.Y + oldScrollYated) - m_scrollYated;
                if (newY > m_vScrollBar.Maximum - m_vScrollBar.LargeChange)
                    newY = m_vScrollBar.Maximum - m_vScrollBar.LargeChange;
                m_mouseDown = new Point(m_mouseDown.X, newY);                
            }

            // The clamping above keeps the value within 0 and Maximum before it is assigned to the
            // scrollbar.
            m_vScrollBar.Value = m_scrollYated;

            RefreshTab();

        }
        /// <summary>
        /// Takes the offset the user dragged the scrollbar to and lays the views out again at that
        /// position.
        /// </summary>
        private void myVScroll_Scroll(object sender, ScrollEventArgs e)
        {
            m_scrollYated = e.NewValue;

            RefreshTab();
        }

        /// <summary>
        /// Gives focus back to the tab after the scrollbar releases the mouse, so Escape and Delete
        /// keep reaching OnKeyDown.
        /// </summary>
        private void vScrollBar_MouseCaptureChanged(object sender, EventArgs e)
        {
            Focus();
        }

        /// <summary>
        /// Public entry point; it allows one extra layout pass if the scrollbar state changes.
        /// </summary>
        internal void RefreshTab()
        {
            RefreshTab(true);
        }

        /// <summary>
        /// Lays out every view, sets scrollbar range and visibility, and clamps the scroll offset.
        /// A change to visibility or offset reruns the layout once with pKeepRerunning false, which
        /// stops recursion after the second pass.
        /// </summary>
        internal void RefreshTab(bool pKeepRerunning)
        {
            int topOffSet = 0;
            int pageOffSet = m_toolStripMyTools.Height;
            // Width is reserved for the scrollbar only while it is shown.
            int vScrollWidth = m_vScrollBarNeeded ? m_vScrollBar.Width : 0;
            // The area available to views: below the toolbar and left of the scrollbar.
            Rectangle refreshRectangle = new Rectangle(0, m_toolStripMyTools.Height, Width - vScrollWidth, Height - m_toolStripMyTools.Height);
            int maximum = 0;
            if (DockSide == DockSideEnu.Bottom || DockSide == DockSideEnu.Top)
            {

                // Side-by-side layout when docked top or bottom: visible views share the width
                // equally.
                int visibleToolChests = 0;
                foreach (ToolChestView tcv in m_toolChestViews)
                    visibleToolChests += tcv.Hidden ? 0 : 1;

                // If every view is hidden, the width is divided by the total count instead, which
                // avoids dividing by zero.
                if (visibleToolChests == 0)
                    visibleToolChests = m_toolChestViews.Count;

                // Example: width 1000 across 3 visible views gives 333 each with remainder 1, and
                // the first visible view gets 334.
                int width = refreshRectangle.Width / visibleToolChests;
                int widthRemainder = refreshRectangle.Width % visibleToolChests;

                foreach (ToolChestView tcv in m_toolChestViews)
                {
                    // Every view is given a position, hidden ones too. Only visible views move
                    // topOffSet on, so a hidden view sits at the next view's x. Subtracting
                    // m_scrollYated shifts content up by the scroll offset.
                    tcv.SetSize(topOffSet, pageOffSet - m_scrollYated, width + widthRemainder, DrawingUtil.GetStandardTextHeight(this.Font), m_iconHeight, 4);
                    tcv.FixView(refreshRectangle);
                    if (!tcv.Hidden)
                    {
                        topOffSet += (width + widthRemainder);
                        maximum = Math.Max(tcv.Height, maximum);
                        // The remainder goes only to the first visible view.
                        widthRemainder = 0;
                    }

                }

            }
            else
            {

                // Stacked layout for other dock sides: each view takes the full width and starts
                // where the previous one ends.
                foreach (ToolChestView tcv in m_toolChestViews)
                {
                    tcv.SetSize(topOffSet, pageOffSet - m_scrollYated, Width - vScrollWidth, DrawingUtil.GetStandardTextHeight(this.Font), m_iconHeight, 4);
                    tcv.FixView(refreshRectangle);

                    pageOffSet += tcv.Height;

                }

                // Total content height without the toolbar. Example: toolbar 25 with views 100 and
                // 200 tall gives pageOffSet 325 and maximum 300.
                maximum = pageOffSet - m_toolStripMyTools.Height;

            }


            m_vScrollBar.Maximum = maximum;



            // One arrow click scrolls half an item height; 48 gives 24.
            m_vScrollBar.SmallChange = m_iconHeight / 2;
            // A page step equals the visible height. A zero or negative height leaves the previous
            // LargeChange in place.
            if (refreshRectangle.Height > 0)
                m_vScrollBar.LargeChange = refreshRectangle.Height;

            // The scrollbar is needed only when content is taller than the visible area and a
            // document is open.
            bool needVScroll = m_vScrollBar.Maximum > m_vScrollBar.LargeChange && m_oRedline.ActiveDocument != null;

            // Showing or hiding the scrollbar changes the width available to views, so the layout
            // is rerun once from the top.
            if (m_vScrollBarNeeded != needVScroll)
            {
                m_vScrollBarNeeded = needVScroll;

                m_scrollYated = 0;
                m_vScrollBar.Value = 0;
                m_vScrollBar.Visible = needVScroll;
                if (pKeepRerunning)
                {
                    RefreshTab(false);
                    return;
                }
            }

            // Pulls the offset back when it runs past the end, for example after content shrank.
            // Example: maximum 300, visible 200, offset 150 gives 350, so the offset becomes 100.
            // Content shorter than the view gives a negative value, which is clamped to 0.
            if (m_scrollYated + refreshRectangle.Height > m_vScrollBar.Maximum)
            {

                m_scrollYated = m_vScrollBar.Maximum - refreshRectangle.Height;
                if (m_scrollYated < 0)
                    m_scrollYated = 0;
                m_vScrollBar.Value = m_scrollYated;
                if (pKeepRerunning)
                {
                    RefreshTab(false);
                    return;
                }
            }


            // Layout is settled at this point, so toolbar states and menus are updated and the tab
            // is repainted.
            RefreshDisplay();

        }
        /// <summary>
        /// Enables toolbar buttons from the current selection and icon size, rebuilds the Manage
        /// Tool Sets dropdown and the application's Add menu from the current view order, then
        /// repaints synchronously.
        /// </summary>
        public void RefreshDisplay()
        {
            ToolChestItem toolChestItem = SelectedToolChestItem;
            bool isSelected = !(toolChestItem == null);


            m_toolStripButtonSmaller.Enabled = m_iconHeight > 32;
            m_toolStripButtonBigger.Enabled = m_iconHeight < 64;



            // The Add to My Tools button uses the recents selection as its source (see
            // AddItemToTC), not the overall selection.
            m_toolStripButtonAddToMyTools.Enabled = !(m_myRecents.GetSelectedItem() == null);
            m_toolStripButtonDelete.Enabled = isSelected;
            // The short-circuit test reads SupportsToggleMode only when an item is selected.
            m_toolStripButtonToggle.Enabled = isSelected && toolChestItem.SupportsToggleMode;


            // A checked Toggle button means the selected item is in properties mode;
            // toolStripButtonToggle_Click relies on this.
            if (isSelected)
                m_toolStripButtonToggle.Checked = toolChestItem.DisplayMode == ToolChestItemDisplayMode.properties ? true : false;
            else
                m_toolStripButtonToggle.Checked = false;


            m_toolStripMyTools.Enabled = m_oRedline != null && m_oRedline.ActiveDocument != null;

            // The dropdown is cleared first so rebuilding it on every refresh does not duplicate
            // entries.
            m_toolStripSplitButtonManageToolSets.DropDownItems.Clear();
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                m_toolStripSplitButtonManageToolSets.DropDownItems.Add(tcv.MenuItem);
            }


            // Rebuilt each refresh: one entry per view in list order, then the separator and the
            // Manage Tool Sets entry.
            ToolStripMenuItem menuAdd = m_oRedline.menuAdd;
            menuAdd.DropDownItems.Clear();
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                menuAdd.DropDownItems.Add(tcv.MenuItemView);

            }

            menuAdd.DropDownItems.Add(m_menuItemSeparator);
            menuAdd.DropDownItems.Add(m_menuItemManageToolSets);

            // Refresh paints immediately through DockTabToolChest_Paint instead of waiting for the
            // next paint message.
            this.Refresh();
        }
        /// <summary>
        /// Appends a new, empty-titled tool set view for pPath without loading it from the file,
        /// then lays out again.
        /// </summary>
        public void AddToolChestViewToolSet(string pTitle, bool pHidden, string pPath)
        {
            ToolChestViewToolSet tcvts = new ToolChestViewToolSet(this, pTitle, false, false, pPath);
            tcvts.Hidden = pHidden;
            tcvts.SetRedline(m_oRedline);
            // Passes whether no file exists at pPath yet.
            tcvts.AfterAddInstance(!System.IO.File.Exists(pPath));
            m_toolChestViews.Add(tcvts);
            RefreshTab();
        }
        /// <summary>
        /// Imports a ToolSet file into the preference location folder.
        /// </summary>
        /// <param name="pFileToImport">The file that has been chosen to import into ToolSets</param>
        /// <param name="pSilent">The silent mode is true whenever this method is called from getting batch input prior view opening</param>
        internal bool ImportToolSetFile(String pFileToImport, bool pSilent)
        {
            try
            {
                string toolSetPath = PreferenceCan.PREFERENCE_LOCATION_PATH;
                // Only the file name is kept, so importing any path ending in Tools.btx targets
                // Tools.btx in the preference folder.
                string destinationPath = Path.Combine(toolSetPath, Path.GetFileName(pFileToImport));

                // A view already open from the destination path counts as already imported.
                ToolChestView view = GetToolChestViewByFullPath(destinationPath);

                // Check if the file is already been imported and present in the list of toolsets
                if (view != null)
                {
                    if (!pSilent)
                    {
                        m_oRedline.DoErrorMessage(Properties.Resources.ToolSetFileAlreadyExists);
                    }
                    return false;
                }

                // Check if another (different) toolset with the same name already exists
                if (File.Exists(destinationPath))
                {
                    if (!pSilent)
                    {
                        DialogQuestion dialog = new DialogQuestion();
                        dialog.SetRedline(m_oRedline);
                        dialog.SetupQuestion(Properties.Resources.ConfirmFileOverwriteTitle, Properties.Resources.ConfirmFileOverwriteText,
                                                    DialogQuestion.DialogQuestionEnum.Yes_No);
                        // On Yes the existing file is deleted first, because File.Copy without an
                        // overwrite flag throws when the destination exists.
                        if (dialog.ShowDialog(m_oRedline) == DialogResult.Yes)
                        {
                            File.Delete(destinationPath);
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        // Silent mode never overwrites; it reports the clash and gives up.
                        PDFUtil.Report.MsgSilent(String.Format(Properties.Resources.FileAlreadyExistsMessage, Path.GetFileName(destinationPath)));
                        return false;
                    }

                }

                // Any exception here or earlier in the outer try reaches the outer catch, which
                // logs it, shows the error when not silent and returns false.
                File.Copy(pFileToImport, destinationPath);

                try
                {
                    // Importing a file that's located in the Temp folder 
                    // copies over the read-only attribute to the dest file,
                    // so it is removed from the copy.

                    String tempPath = Path.GetTempPath().ToLower();
                    // Both paths are lower-cased so the prefix test ignores case.
                    String filePath = Path.GetFullPath(pFileToImport).ToLower();

                    if (filePath.StartsWith(tempPath))
                    {

                        FileAttributes fa = File.GetAttributes(pFileToImport);
                        if ((fa & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                        {
                            fa = File.GetAttributes(destinationPath);
                            // OR sets the ReadOnly bit and XOR then clears it, leaving other
                            // attributes alone. ReadOnly|Archive becomes Archive.
                            fa = (fa | FileAttributes.ReadOnly) ^ FileAttributes.ReadOnly;
                            File.SetAttributes(destinationPath, fa);
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failure to adjust attributes is only logged; the import continues.
                    PDFUtil.Report.Err(e);
                }


                // Loads synchronously, and its return value becomes the result of the import.
                return AddToolChestViewToolSet(false, destinationPath, false, pSilent);


            }
            catch (Exception e1)
            {
                PDFUtil.Report.Err(e1, Properties.Resources.FailLocateToolChestFileMessageBox);
            }

            if (!pSilent)
                m_oRedline.DoErrorMessage(Properties.Resources.FailLocateToolChestFileMessageBox);

            return false;
        }

        /// <summary>
        /// Opens a tool set file as a new view unless a view with the same path exists, in which
        /// case it returns false without a message. The view is appended only after loading
        /// succeeds, so an exception leaves the list unchanged.
        /// </summary>
        public bool AddToolChestViewToolSet(bool pHidden, string pPath, bool pAsyncronous, bool pSilent)
        {

            ToolChestView view = GetToolChestViewByFullPath(pPath);

            if (view != null)
            {
                return false;
            }

            try
            {

                ToolChestViewToolSet tcvts = new ToolChestViewToolSet(this, pPath);
                tcvts.SetRedline(m_oRedline);
                tcvts.Hidden = pHidden;
                tcvts.LoadFromFile(pAsyncronous);
                tcvts.AfterAddInstance(!System.IO.File.Exists(pPath));
                m_toolChestViews.Add(tcvts);
                RefreshTab();
                return true;
            }
            catch (Exception e)
            {
                if (!pSilent)
                    m_oRedline.DoErrorMessage(e.Message + " " + Properties.Resources.FailedToOpenToolSetMessageBox);

                PDFUtil.Report.Err(e, Properties.Resources.FailedToOpenToolSetMessageBoxDetailed);
                return false;
            }

        }




        /// <summary>
        /// Swaps the view with its predecessor. The first view, or a view not in the list, stays
        /// where it is.
        /// </summary>
        public void MoveUp(ToolChestView pToolChestView)
        {
            if (m_toolChestViews.Contains(pToolChestView))
            {
                int start = m_toolChestViews.IndexOf(pToolChestView);

                if (start > 0)
                {
                    m_toolChestViews.RemoveAt(start);
                    m_toolChestViews.Insert(start - 1, pToolChestView);
                    RefreshTab();
                }
            }
        }

        /// <summary>
        /// Swaps the view with its successor; the last view stays where it is.
        /// </summary>
        public void MoveDown(ToolChestView pToolChestView)
        {
            if (m_toolChestViews.Contains(pToolChestView))
            {
                int start = m_toolChestViews.IndexOf(pToolChestView);

                if (start < m_toolChestViews.Count - 1)
                {
                    m_toolChestViews.RemoveAt(start);
                    m_toolChestViews.Insert(start + 1, pToolChestView);
                    RefreshTab();
                }
            }
        }
        /// <summary>
        /// My Tools and recents can never be removed; null or unknown views are ignored.
        /// </summary>
        public void RemoveToolChestViewToolSet(ToolChestView pToolChestView)
        {
            if (pToolChestView == null || pToolChestView.IsMyToolsOrRecents || !m_toolChestViews.Contains(pToolChestView))
                return;



            m_toolChestViews.Remove(pToolChestView);
            RefreshTab();
        }

        /// <summary>
        /// Derives shared font and icon sizes from the display scale once loading completes.
        /// Example: BaseScaleY 1 gives font size 10 and icon size 90; BaseScaleY 2 gives 5 and 45.
        /// </summary>
        private void SetupSharedThings()
        {
            float toolIconScale = 1f / Redline.BaseScaleY;

            m_toolChestFontSize = 10 * toolIconScale;
            m_toolFont = new Font("Microsoft Sans Serif", m_toolChestFontSize);
            m_toolFontHeight = m_toolFont.GetHeight() + 2;
            m_toolChestIconSize = (int)((60 + 30) * toolIconScale);

            m_lockBrush = new SolidBrush(Color.FromArgb(128, SystemColors.ControlLight));
        }

        #region Form Stuff
        /// <summary>
        /// Must run before any event or mouse handler, since those dereference m_oRedline. It
        /// subscribes every document, annotation, batch and mode event this class reacts to, passes
        /// the Redline to the views that exist now, and registers as the "ToolChest" view state
        /// provider.
        /// </summary>
        public override void SetRedline(Redline pRedline)
        {
            base.SetRedline(pRedline);
            m_toolSetManager.SetRedline(m_oRedline);
            m_oRedline.OnRedlineLoadComplete += SetupSharedThings;
            m_oRedline.OnRedlineClosing += m_redline_OnRedlineClosing;
            m_oRedline.Documents.OnDocClosed += Documents_OnDocumentClosed;
            m_oRedline.Documents.OnDocOpen += Documents_OnDocumentOpen;
            m_oRedline.OnDocumentTabClosed += m_redline_OnDocumentTabClosed;
            m_oRedline.OnDocumentTabSwitch += m_redline_OnDocumentTabSwitch;
            m_oRedline.OnAnnotationsSwitch += m_redline_OnAnnotationsSwitch;
            m_oRedline.Documents.OnAnnotationAdd += Documents_OnAnnotationAdd;
            m_oRedline.Documents.OnAnnotationUpdate += Documents_OnAnnotationUpdate;
            m_oRedline.Documents.OnAnnotationGroup += Documents_OnAnnotationGroup;
            m_oRedline.Documents.OnAnnotationUngroup += Documents_OnAnnotationUngroup;
            m_oRedline.Documents.OnAnnotationUpdateOrder += Documents_OnAnnotationUpdateOrder;
            m_oRedline.AnnotationManager.OnEndBatch += AnnotationManager_OnEndBatch;

            m_oRedline.OnInteractionModeSwitch += m_redline_OnInteractionModeSwitch;

            // Views added later get their Redline in AddToolChestViewToolSet.
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                tcv.SetRedline(pRedline);
            }


            m_oRedline.ViewStateProvider.Register("ToolChest", this, true);
            m_oRedline.OnColorUpdate += new Redline.RedlineHandler(UpdateToolChestColors);

        }

        /// <summary>
        /// Reapplies theme colors and switches each toolbar icon between its flat and normal image
        /// according to USE_ALTERNATE_ICONS.
        /// </summary>
        private void UpdateToolChestColors()
        {
            m_toolStripMyTools.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            m_contextMenuStrip.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_contextMenuStripHeader.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
            m_menuItemManageToolSets.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ToolSetManagerFlat :  Resources.ToolSetManager;
            m_toolStripSplitButtonManageToolSets.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ToolSetManagerFlat :  Resources.ToolSetManager;
         

            m_toolStripButtonSmaller.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.IconSmallerFlat :  Resources.IconSmaller;
            m_toolStripButtonBigger.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.IconBiggerFlat :  Resources.IconBigger;
            m_toolStripButtonAddToMyTools.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.IconAddToToolChestFlat :  Resources.IconAddToToolChest;
            m_toolStripButtonToggle.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ToggleCalibrationFlat :  Resources.ToggleCalibration;
            m_toolStripButtonProperties.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.IconPropertiesFlat :  Resources.IconProperties;
            m_toolStripButtonClearRecent.Image = ColorUtil.USE_ALTERNATE_ICONS ? Resources.ClearAllFlat : Resources.ClearAll;
        }
        void m_redline_OnDocumentTabClosed(ADocumentTab pDocumentTab)
        {
            RefreshTab();
        }

        /// <summary>
        /// Saves each tool set view while the application closes. Each view has its own try, so one
        /// failing save does not stop the rest.
        /// </summary>
        void m_redline_OnRedlineClosing()
        {
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                try
                {
                    if (tcv is ToolChestViewToolSet)
                    {
                        (tcv as ToolChestViewToolSet).SaveFileFromMetaData(true, true);
                    }
                }
                catch (Exception globalExp)
                {
                    PDFUtil.Report.Err(globalExp);
                }
            }
        }

        /// <summary>
        /// When real annotations become the selection while a tool chest item is selected, every
        /// view handles the add, the default interaction mode is restored and the display
        /// refreshes. Only the first annotation's document is checked for being temporary.
        /// </summary>
        private void m_redline_OnAnnotationsSwitch(List<Annotation> pAnnotations)
        {
            if (pAnnotations != null && pAnnotations.Count > 0)
            {

                //Don't show preview annotations in the ToolChest
                if (pAnnotations[0].Doc.IsTemp)
                    return;

                // Nothing happens when no tool chest item is selected.
                if (SelectedToolChestItem == null) return;


                foreach (ToolChestView tcv in m_toolChestViews)
                    tcv.HandleToolChestAdd();

                m_oRedline.SetDefaultInteractionMode();
                RefreshDisplay();

            }

        }
        /// <summary>
        /// Alt+X is the shortcut for this tab.
        /// </summary>
        public override Keys KeyboardShortcut
        {
            get { return Keys.X | Keys.Alt; }
        }
        void m_redline_OnDocumentTabSwitch(ADocumentTab pDocumentTab)
        {
            RefreshTab();
        }

        void Documents_OnDocumentOpen(Document pDocument)
        {
            RefreshDisplay();
        }

        void Documents_OnDocumentClosed()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// Leaving the MyToolChest mode from elsewhere deselects every item, because SelectItem
        /// with Point.Empty matches nothing. Switches made by OpenPropertiesTab are skipped through
        /// m_bIgnoreInteractionMode.
        /// </summary>
        void m_redline_OnInteractionModeSwitch(InteractionModeEnu pInteractionModeEnu)
        {
            if (!m_bIgnoreInteractionMode)
            {
                if (pInteractionModeEnu != InteractionModeEnu.MyToolChest)
                {
                    if (SelectedToolChestItem != null)
                        SelectItem(Point.Empty, true);
                }
            }
        }


        /// <summary>
        /// Restores the item height (48 when absent; Int32.Parse throws on non-numeric text). The
        /// My Tools node is kept and loaded one second later by a single-shot timer (AutoReset
        /// false).
        /// </summary>
        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            XmlNode iconHeightNode = pXmlNode.SelectSingleNode("ItemSize");
            m_iconHeight = iconHeightNode != null ? Int32.Parse(iconHeightNode.FirstChild.Value) : 48;

            // Find myTools tool set and save off for deferred loading
            m_myToolsNode = pXmlNode.SelectSingleNode("MyTools");
            if (m_myToolsNode != null)
            {
                ToolChestViewToolSet view = GetToolChestViewTitle(Properties.Resources.MyTools) as ToolChestViewToolSet;

                if (view != null)
                {
                    view.SetMyToolsAvailability();

                    m_timer_LoadMyTools = new System.Timers.Timer(1000.0);
                    m_timer_LoadMyTools.AutoReset = false;
                    m_timer_LoadMyTools.Elapsed += m_timer_LoadMyTools_Elapsed;
                    m_timer_LoadMyTools.Start();
                }
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread: loads My Tools from the saved node, registers its items in
        /// the lookup under the lock, and saves view data. The finally block clears the node and
        /// timer so the load happens once, then the refresh is marshalled to the UI thread.
        /// </summary>
        private void m_timer_LoadMyTools_Elapsed(object sender, ElapsedEventArgs e)
        {
            m_timer_LoadMyTools.Enabled = false;
            try
            {
                if (m_myToolsNode != null)
                {
                    ToolChestViewToolSet view = GetToolChestViewTitle(Properties.Resources.MyTools) as ToolChestViewToolSet;

                    if (view != null)
                    {
                        view.LoadUserSettings(m_myToolsNode);

                        lock (m_lockTCLookUp)
                        {
                            view.AddToolChestItemsToLookUp(m_tcLookUp);
                        }

                        view.AfterAddInstance(false);
                        view.SaveViewDataToMetaData();
                    }
                }
            }
            finally
            {
                m_myToolsNode = null;
                m_timer_LoadMyTools = null;
            }


            // Called from the timer thread, so it goes through RefreshToolChestDisplay, which uses
            // Invoke.
            RefreshToolChestDisplay();
        }

        /// <summary>
        /// Only the item height is written here.
        /// </summary>
        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("ItemSize", m_iconHeight.ToString());
        }
        #endregion

        #region Rendering
        /// <summary>
        /// Marshals RefreshTab onto the UI thread with Invoke, which blocks until it finishes. It
        /// is skipped until the application is loaded and the window handle exists, since Invoke
        /// needs a handle. Errors are logged, not thrown.
        /// </summary>
        internal void RefreshToolChestDisplay()
        {
            try
            {
                if (m_oRedline.IsLoaded && IsHandleCreated)
                    Invoke(new Documents.Handler(RefreshTab));
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }


        /// <summary>
        /// Titles of every view except recents, in list order.
        /// </summary>
        public string[] GetToolChestTitles()
        {
            List<string> toolChestTitles = new List<string>();

            foreach (ToolChestView tcv in m_toolChestViews)
            {
                if (tcv != m_myRecents)
                    toolChestTitles.Add(tcv.Title);


            }

            return toolChestTitles.ToArray();

        }


        /// <summary>
        /// Matches on the file name without extension, ignoring case, so "Tools.btx" matches any
        /// path ending in TOOLS.xml. The first match is returned.
        /// </summary>
        internal ToolChestView GetToolChestViewFileName(string pFilename)
        {

            foreach (ToolChestView tcv in m_toolChestViews)
            {
                if (System.IO.Path.GetFileNameWithoutExtension(tcv.FullPath).Equals(System.IO.Path.GetFileNameWithoutExtension(pFilename), StringComparison.OrdinalIgnoreCase))
                    return tcv;


            }

            return null;
        }

        /// <summary>
        /// Returns the first view whose path Win32Util.ComparePaths reports equal to pFilename, or
        /// null.
        /// </summary>
        internal ToolChestView GetToolChestViewByFullPath(string pFilename)
        {

            foreach (ToolChestView tcv in m_toolChestViews)
            {
                if (Win32Util.ComparePaths(tcv.FullPath, pFilename))
                    return tcv;


            }

            return null;
        }

        /// <summary>
        /// Exact, case-sensitive title match; the first match is returned.
        /// </summary>
        internal ToolChestView GetToolChestViewTitle(string pTitle)
        {
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                if (tcv.Title == pTitle)
                    return tcv;

            }

            return null;
        }

        /// <summary>
        /// Hit-tests both each view's icon area and its header; the first view containing the point
        /// wins.
        /// </summary>
        internal ToolChestView GetToolChestViewFromPoint(Point pPoint)
        {
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                Rectangle rect = tcv.IconRectangle;
                if (rect.Contains(pPoint) || tcv.HeaderRectangle.Contains(pPoint))
                {
                    return tcv;
                }

            }

            return null;
        }

        /// <summary>
        /// The getter returns the live list, so callers that change it must refresh the tab
        /// themselves; the setter replaces the list and lays out again.
        /// </summary>
        internal List<ToolChestView> ToolChestViews
        {
            get
            {
                return m_toolChestViews;
            }
            set
            {
                m_toolChestViews = value;
                RefreshTab();
            }
        }


        #endregion

        /// <summary>
        /// Builds one item per top-level markup annotation in pAnnotations, bundling its group
        /// children (except for count measurements), and adds it to the view titled pTitle. Nothing
        /// happens when the title is unknown or BeforeAddInstance refuses. Errors are logged.
        /// </summary>
        public void AddItemToToolchest(String pTitle, List<Annotation> pAnnotations)
        {

            try
            {
                ToolChestView view = GetToolChestViewTitle(pTitle);

                if (view == null)
                    return;

                if (!view.BeforeAddInstance())
                    return;


                List<Annotation> annotations = new List<Annotation>();

                // Only the first annotation's document is checked; a temporary one cancels the
                // whole call.
                if (pAnnotations != null && pAnnotations.Count > 0)
                {

                    //Don't show preview annotations in the ToolChest
                    if (pAnnotations[0].Doc.IsTemp)
                        return;

                    foreach (Annotation a in pAnnotations)
                    {
                        AnnotationMarkup am = a as AnnotationMarkup;
                        // Grouped children are skipped here because they are added together with
                        // their parent.
                        if (am != null && !am.IsGroupedChild)
                        {

                            // The list is reused, so clearing it keeps each item to its own
                            // annotation and that annotation's children.
                            annotations.Clear();
                            annotations.Add(am);

                            if (!(am is AnnotationMeasureCount))
                            {
                                
                                List<AnnotationMarkup> gc = am.GroupChildren;
                                if (gc != null && gc.Count > 0)
                                {
                                    foreach (AnnotationMarkup a1 in gc)
                                        annotations.Add(a1);

                                }

                            }

                            // One shared bounding box, so every copied annotation is placed
                            // relative to the same rectangle.
                            RectangleF rect = Annotation.FindBoundingBoxControlPoints(annotations);

                            BBCopyItem copyItem = new BBCopyItem();
                            foreach (Annotation a1 in annotations)
                            {
                                copyItem.AddItem(m_oRedline, a1, rect);
                            }

                            copyItem.SortAnnotations();


                            ToolChestItem tcItem = new ToolChestItem(m_oRedline, copyItem, am.NameID);
                            // The lookup is updated only when the view accepted the item.
                            if (view.AddItem(tcItem))
                            {

                                lock (m_lockTCLookUp)
                                {
                                    tcItem.AddToolCheckItems(m_tcLookUp);
                                }

                            }
                            // Count and redaction items start in properties mode except in
                            // recents.
                            if (am is AnnotationMeasureCount || am is AnnotationRedact)
                            {
                                if (!view.IsRecents)
                                    tcItem.DisplayMode = ToolChestItemDisplayMode.properties;
                            }

                            // Layout and the dirty flag are updated per added item, not once at
                            // the end.
                            RefreshTab();
                            view.SetDirty();


                        }

                    }

                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return;
            }
        }

        /// <summary>
        /// Captures one annotation into recents and returns the new item, or null when skipped. It
        /// skips hidden recents, temporary documents, non-markup annotations and IDs already in the
        /// lookup. Grouped annotations are routed to AddGroupAnnotation. pVal false skips the
        /// layout refresh, which batch handling uses.
        /// </summary>
        private ToolChestItem AddAnnotation(Annotation pAnnotation, bool pVal)
        {
            try
            {
                if (!m_myRecents.Hidden && pAnnotation != null && !pAnnotation.Doc.IsTemp && pAnnotation is AnnotationMarkup)
                {
                    // Monitor locks are re-entrant on the same thread, so AddGroupAnnotation can
                    // take this lock again while it is held here.
                    lock (m_lockTCLookUp)
                    {

                        if (m_tcLookUp.ContainsKey(pAnnotation.NameID))
                            return null;
                        AnnotationMarkup amParent = pAnnotation as AnnotationMarkup;
                        // A grouped child is redirected to its parent so the whole group is
                        // captured as one item.
                        if (amParent.IsGroupedChild)
                            return AddGroupAnnotation(amParent.GroupParent, pVal);
                        if (amParent.IsGroupedParent)
                            return AddGroupAnnotation(amParent, pVal);


                        List<Annotation> annotations = new List<Annotation>();
                        annotations.Add(pAnnotation);

                        RectangleF rect = Annotation.FindBoundingBoxControlPoints(annotations);

                        BBCopyItem copyItem = new BBCopyItem();
                        copyItem.AddItem(m_oRedline, pAnnotation, rect);

                        copyItem.SortAnnotations();


                        ToolChestItem tcItem = new ToolChestItem(m_oRedline, copyItem, pAnnotation.NameID);
                        // The ID is registered only when recents accepted the item. The
                        // unconditional return below still hands the item back when it was
                        // refused.
                        if (m_myRecents.AddItem(tcItem))
                        {
                            tcItem.AddToolCheckItems(m_tcLookUp, new string[] { pAnnotation.NameID });
                            tcItem.AddToolCheckItems(m_tcLookUp);

                        }

                        if (pVal)
                            RefreshTab();

                        return tcItem;


                    }


                }
            }
            catch (Exception ec)
            {
                PDFUtil.Report.Err(ec);
            }

            return null;
        }

        /// <summary>
        /// Filters out annotations that should not go to recents: anything while the batch manager
        /// is queueing (OnEndBatch handles those), non-markup, temporary documents, ungrouped
        /// replies and text markup. Calls from another thread are marshalled to the UI thread.
        /// </summary>
        private void Documents_OnAnnotationAdd(Annotation pAnnotation)
        {

            if (m_myRecents.Hidden)
                return;

            AnnotationMarkup am = pAnnotation as AnnotationMarkup;
            if (m_oRedline.AnnotationManager.AnyQueing || am == null || am.Doc.IsTemp || ((am.InReplyTo != null && !am.IsGrouped) || am.IsTextMarkup))
                return;


            if (InvokeRequired)
            {
                Invoke(new AddItemHandler(AddAnnotation), new object[] { pAnnotation, true });
                return;
            }

            AddAnnotation(pAnnotation, true);
        }

        /// <summary>
        /// Captures a whole group as one recents item. Any text markup member rejects the group.
        /// Existing items for any member are removed and deleted first, so the group replaces them.
        /// Creation is skipped while batch queueing is active. Every member's ID is mapped to the
        /// new item.
        /// </summary>
        private ToolChestItem AddGroupAnnotation(Annotation pAnnotation, bool pVal)
        {
            if (!m_myRecents.Hidden && pAnnotation != null && !pAnnotation.Doc.IsTemp && pAnnotation is AnnotationMarkup)
            {
                List<Annotation> annotations = new List<Annotation>();
                annotations.Add(pAnnotation);

                foreach (AnnotationMarkup child in pAnnotation.GroupChildren)
                    annotations.Add(child);

                foreach (Annotation a in annotations)
                {
                    if (a is AnnotationMarkup && (a as AnnotationMarkup).IsTextMarkup)
                        return null;
                }

                lock (m_lockTCLookUp)
                {
                    // Deleting old items here keeps the same annotations from appearing both
                    // singly and as a group.
                    RemoveAnnotations(annotations, true);

                    if (!m_oRedline.AnnotationManager.AnyQueing)
                    {
                        RectangleF rect = Annotation.FindBoundingBoxControlPoints(annotations);

                        BBCopyItem copyItem = new BBCopyItem();
                        string[] nameIDs = new string[annotations.Count];
                        for (int i = 0; i < annotations.Count; i++)
                        {
                            Annotation a = annotations[i];
                            nameIDs[i] = a.NameID;
                            copyItem.AddItem(m_oRedline, a, rect);
                        }

                        // The item takes the parent's NameID, while the nameIDs array registers
                        // every member.
                        ToolChestItem tcItem = new ToolChestItem(m_oRedline, copyItem, pAnnotation.NameID);
                        if (m_myRecents.AddItem(tcItem))
                            tcItem.AddToolCheckItems(m_tcLookUp, nameIDs);

                        copyItem.SortAnnotations();
                        tcItem.AddToolCheckItems(m_tcLookUp);

                        if (pVal)
                            RefreshTab();

                        return tcItem;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A null list is ignored.
        /// </summary>
        internal void RemoveAnnotations(List<Annotation> pAnnotations, bool pDelete)
        {
            if (pAnnotations != null)
            {
                foreach (Annotation a in pAnnotations)
                    RemoveAnnotation(a, pDelete);
            }
        }

        /// <summary>
        /// Finds the lookup entry for the annotation, then removes every key whose value is that
        /// same entry object, so sibling IDs registered to it go too. pDelete also deletes the tool
        /// chest item. Unknown IDs do nothing.
        /// </summary>
        internal void RemoveAnnotation(Annotation pAnnotation, bool pDelete)
        {
            lock (m_lockTCLookUp)
            {
                ToolChestLookupItem tcLookupItem = null;
                if (m_tcLookUp.TryGetValue(pAnnotation.NameID, out tcLookupItem))
                {
                    // The keys are copied because removing from a dictionary while enumerating it
                    // throws.
                    List<string> keys = new List<string>(m_tcLookUp.Keys);
                    foreach (string key in keys)
                    {
                        if (m_tcLookUp[key] == tcLookupItem)
                            m_tcLookUp.Remove(key);
                    }

                    if (pDelete)
                        tcLookupItem.ToolChestItem.Delete();
                }
            }
        }

        /// <summary>
        /// Group events are ignored while recents is hidden.
        /// </summary>
        private void Documents_OnAnnotationGroup(Annotation pAnnotation)
        {
            if (m_myRecents.Hidden)
                return;

            AddGroupAnnotation(pAnnotation, true);
        }

        /// <summary>
        /// Ungrouping drops and deletes the items of the former members, if recents is shown.
        /// </summary>
        private void Documents_OnAnnotationUngroup(List<Annotation> pAnnotations)
        {
            if (m_myRecents.Hidden)
                return;

            RemoveAnnotations(pAnnotations, true);
        }

        /// <summary>
        /// Resolves the group parent of a markup annotation. If the parent already has an item,
        /// each member's copy entry takes its annotation's current index, and the item is
        /// refreshed, marked dirty and repainted. Otherwise the parent is captured as a new recent.
        /// </summary>
        private void Documents_OnAnnotationUpdateOrder(Annotation pAnnotation)
        {
            if ((pAnnotation as AnnotationMarkup) != null)
            {
                AnnotationMarkup am = pAnnotation as AnnotationMarkup;
                AnnotationMarkup amParent = am;
                if (am.IsGroupedParent)
                    amParent = am;
                else if (am.IsGroupedChild)
                amParent = am.GroupParent as AnnotationMarkup;

                if(amParent != null)
                {

                    lock (m_lockTCLookUp)
                    {
                        ToolChestLookupItem tcLookupItem;
                        if (m_tcLookUp.TryGetValue(amParent.NameID, out tcLookupItem))
                        {
                            ToolChestItem tc = tcLookupItem.ToolChestItem;
                            List<Annotation> anns = new List<Annotation>();
                            anns.Add(amParent);

                            foreach (AnnotationMarkup ac0 in amParent.GroupChildren)
                                anns.Add(ac0);


                            foreach (Annotation ac0 in anns)
                            {
                                if (m_tcLookUp.TryGetValue(ac0.NameID, out tcLookupItem))
                                {
                                    BBCopyItemItem bbB = tcLookupItem.CopyItemItem;
                                    bbB.Index = ac0.GetIndex();

                                }
                            }

                            tc.Refresh(true);
                            tc.GetToolChestView().SetDirty();
                            Invalidate();
                        }
                        else
                            AddAnnotation(amParent, true);
                    }
                   
                }
            }
        }

        /// <summary>
        /// For grouped annotations only: recomputes one bounding box over the parent and all
        /// children and passes it to each member's copy entry so they stay aligned. Ungrouped
        /// annotations are left alone. SetAnnotation and the batch end handler call it.
        /// </summary>
        private void Documents_OnAnnotationUpdateBounds(Annotation pAnnotation)
        {
            if (pAnnotation.Doc.IsTemp)
                return;

            AnnotationMarkup am = pAnnotation as AnnotationMarkup;
            if (am != null)
            {
                AnnotationMarkup amParent = null;
                if (am.IsGroupedParent)
                {
                    amParent = am;
                }
                else if (am.IsGroupedChild)
                {
                    amParent = am.GroupParent as AnnotationMarkup;
                }

                if (amParent != null)
                {
                    List<Annotation> anns = new List<Annotation>();
                    anns.Add(amParent);

                    foreach (AnnotationMarkup ac0 in amParent.GroupChildren)
                        anns.Add(ac0);

                    ToolChestLookupItem tcLookupItem;
                    lock (m_lockTCLookUp)
                    {

                        RectangleF rect = Annotation.FindBoundingBoxControlPoints(anns);

                        foreach (Annotation ac0 in anns)
                        {
                            if (m_tcLookUp.TryGetValue(ac0.NameID, out tcLookupItem))
                            {
                                BBCopyItemItem bbB = tcLookupItem.CopyItemItem;
                                bbB.UpdateAnnotation(ac0, rect);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the stored copy of a known annotation, recomputes group bounds, refreshes the
        /// item and marks its view dirty. Returns false when the ID is unknown, so the caller can
        /// capture it as new.
        /// </summary>
        internal bool SetAnnotation(Annotation pAnnotation)
        {
            lock (m_lockTCLookUp)
            {
                ToolChestLookupItem tcLookupItem;
                if (m_tcLookUp.TryGetValue(pAnnotation.NameID, out tcLookupItem))
                {
                    ToolChestItem tc = tcLookupItem.ToolChestItem;
                    BBCopyItemItem item = tcLookupItem.CopyItemItem;
                    item.SetAnnotation(pAnnotation);
                    Documents_OnAnnotationUpdateBounds(pAnnotation);                    
                    tc.Refresh(true);
                    tc.GetToolChestView().SetDirty();
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Same update, but it returns the item and leaves bounds, refresh and dirty marking to the
        /// caller when pRefresh is false. OnEndBatch does those once per item at the end.
        /// </summary>
        internal ToolChestItem SetAnnotation(Annotation pAnnotation, bool pRefresh)
        {
            lock (m_lockTCLookUp)
            {
                ToolChestLookupItem tcLookupItem;
                if (m_tcLookUp.TryGetValue(pAnnotation.NameID, out tcLookupItem))
                {
                    ToolChestItem tc = tcLookupItem.ToolChestItem;
                    BBCopyItemItem item = tcLookupItem.CopyItemItem;
                    item.SetAnnotation(pAnnotation);
                    if (pRefresh)
                    {
                        Documents_OnAnnotationUpdateBounds(pAnnotation);
                        tc.Refresh(true);
                        tc.GetToolChestView().SetDirty();
                    }


                    return tc;
                }
            }
            return null;

        }

        /// <summary>
        /// Keeps items in sync with edited annotations: updates an existing copy, or captures the
        /// annotation when none exists. It ignores events during batch queueing and while
        /// m_updatingToolChest is set, and skips non-markup, replies that aren't grouped children,
        /// and text markup.
        /// </summary>
        private void Documents_OnAnnotationUpdate(Annotation pAnnotation)
        {

            try
            {
                if (!m_oRedline.AnnotationManager.AnyQueing && pAnnotation != null && !m_updatingToolChest)
                {
                    try
                    {
                        AnnotationMarkup am = pAnnotation as AnnotationMarkup;
                        if (am == null)
                            return;

                        if (am.InReplyTo != null && !am.IsGroupedChild)
                            return;

                        if (am.IsTextMarkup)
                            return;

                        // Set before updating so events raised while the item refreshes are
                        // ignored; the finally block always clears it.
                        m_updatingToolChest = true;
                        if (!SetAnnotation(pAnnotation))
                        {
                            if (InvokeRequired)
                            {
                                Invoke(new AddItemHandler(AddAnnotation), new object[] { pAnnotation, true });
                            }
                            else
                            {
                                AddAnnotation(pAnnotation, true);
                            }


                        }
                        else
                        {
                            // Invalidate schedules a repaint rather than painting immediately.
                            Invalidate();
                        }
                    }
                    finally
                    {
                        m_updatingToolChest = false;
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return;
            }
        }

        /// <summary>
        /// Processes the events gathered during a finished batch in one pass. Aborted batches are
        /// ignored, as are Delete and UpdateParent events. Add events capture each group once.
        /// Update events collect each touched item, which is refreshed once at the end, followed by
        /// a single layout pass.
        /// </summary>
        private void AnnotationManager_OnEndBatch(List<BatchAnnotationManager.AnnEventItem> pAnnotationList, bool pAborted)
        {
            if (pAborted)
            {
                return;
            }


            // Blocks Documents_OnAnnotationUpdate while the batch is applied; the finally block
            // clears it.
            m_updatingToolChest = true;

            try
            {
                List<Annotation> anns = new List<Annotation>();
                Dictionary<ToolChestItem, Annotation> tc_refresh = new Dictionary<ToolChestItem, Annotation>();
                foreach (BatchAnnotationManager.AnnEventItem aei in pAnnotationList)
                {



                    AnnotationMarkup am = aei.Annotation as AnnotationMarkup;
                    if (am == null)
                        continue;

                    if (am.InReplyTo != null && !am.IsGrouped)
                        continue;
                    if (am.IsTextMarkup)
                        continue;
                    Annotation mainParent = null;
                    if (am.IsGroupedParent)
                        mainParent = am;
                    else if (am.IsGroupedChild)
                        mainParent = am.GroupParent;

                    switch (aei.ItemType)
                    {
                        case BatchAnnotationManager.AnnEventEnum.UpdateParent:
                            // grouped annotations are handled through their group
                            continue;
                        case BatchAnnotationManager.AnnEventEnum.Delete:
                            continue;
                        case BatchAnnotationManager.AnnEventEnum.Add:
                            if (mainParent != null)
                            {
                                // Each group is handled once. Example: children C1 and C2 of
                                // parent P both arrive as Add. C1 records P and is redirected to
                                // P's group, and C2 finds P recorded and is skipped.
                                if (anns.Contains(mainParent))
                                    continue;
                                anns.Add(mainParent);
                            }

                            // pVal false defers layout to the single RefreshTab after the loop.
                            AddAnnotation(aei.Annotation, false);

                            break;
                        case BatchAnnotationManager.AnnEventEnum.Update:
                            if (mainParent != null)
                            {
                                if (anns.Contains(mainParent))
                                    continue;
                            }
                            // Updates the existing copy; when none exists, the annotation is
                            // captured instead and its group is recorded.
                            ToolChestItem tc = SetAnnotation(aei.Annotation, false);
                            if (tc == null)
                            {

                                if (mainParent != null && !anns.Contains(mainParent))
                                    anns.Add(mainParent);

                                tc = AddAnnotation(aei.Annotation, false);
                            }

                            if (tc != null)
                            {
                                if (!tc_refresh.ContainsKey(tc))
                                {
                                    // Keyed by item so each one is refreshed once. The value is
                                    // the group parent used for the bounds recompute, null for
                                    // ungrouped annotations.
                                    tc_refresh.Add(tc, mainParent);
                                }
                            }

                            break;




                    }



                }

                // refresh groups that were in progress to get correct bounds
                foreach (ToolChestItem tc in tc_refresh.Keys)
                {
                    Annotation anni = tc_refresh[tc];

                    if (anni != null)
                        Documents_OnAnnotationUpdateBounds(anni);

                    tc.Refresh(true);
                    tc.RefreshToolChestItemSnapShot();
                }
                RefreshTab();
            }
            finally
            {
                m_updatingToolChest = false;
            }
        }


        /// <summary>
        /// Layout is skipped while the form is minimized or the tab has no form.
        /// </summary>
        void Form_Resize(object sender, EventArgs e)
        {
            Form form = this.FindForm();
            if (form != null && form.WindowState != FormWindowState.Minimized)
            {
                RefreshTab();
            }
        }
        /// <summary>
        /// Left empty because the Paint handler fills every pixel itself; together with
        /// DoubleBuffered this avoids flicker.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e) { }

        /// <summary>
        /// Draws each view, then drag feedback, then fills uncovered space with the dark control
        /// brush. With no document open, the whole client area is filled.
        /// </summary>
        private void DockTabToolChest_Paint(object sender, PaintEventArgs e)
        {
            Rectangle remainder = new Rectangle(0, 0, Width, Height);
            int totalMax = Height;

            if (m_oRedline.ActiveDocument != null)
            {
                foreach (ToolChestView tcv in m_toolChestViews)
                {
                    tcv.Draw(e.Graphics, Font);
                    totalMax = Math.Max(totalMax, tcv.Height);
                }


                // Drag feedback is drawn while a drag start point exists or while the drag has
                // left the tab.
                if (!m_tcDragStart.IsEmpty || !m_tcDragInside)
                {
                    ToolChestItem tcItem = SelectedToolChestItem;
                    if (tcItem != null)
                        tcItem.DrawDragging(e.Graphics, m_tcDragStart, m_mouseDown);
                }

                // Side-by-side: each visible column is filled from its bottom down to the tallest
                // column or the control height, whichever is larger. Example: height 400 and a
                // column 250 tall fill 150 pixels below it.
                if (DockSide == DockSideEnu.Bottom || DockSide == DockSideEnu.Top)
                {

                    foreach (ToolChestView tcv in m_toolChestViews)
                    {
                        if (!tcv.Hidden)
                            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, tcv.Left, tcv.Top + tcv.Height, tcv.Width, totalMax - tcv.Height);

                    }
                    remainder = Rectangle.Empty;
                }
                else
                {
                    // Stacked: the area below the last view's bottom edge is filled.
                    if (m_toolChestViews.Count > 0)
                    {
                        ToolChestView tcv = m_toolChestViews[m_toolChestViews.Count - 1];
                        int btm = tcv.Top + tcv.Height;

                        if (this.Height - btm > 0)
                            remainder = new Rectangle(0, btm, this.Width, this.Height - btm);
                        else
                            remainder = Rectangle.Empty;
                    }
                }
            }


            // Filling Rectangle.Empty draws nothing.
            e.Graphics.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushControlDarkDark, remainder);
        }

        /// <summary>
        /// Returns the first view's selected item. SelectItem deselects every later view once a
        /// match is found, so in practice one item is selected.
        /// </summary>
        internal ToolChestItem SelectedToolChestItem
        {
            get
            {
                ToolChestItem tcSelectedItem = null;
                foreach (ToolChestView tcv in m_toolChestViews)
                {
                    tcSelectedItem = tcv.GetSelectedItem();
                    if (tcSelectedItem != null)
                        break;
                }
                return tcSelectedItem;
            }

        }

        /// <summary>
        /// Selects the current item again at its own location, which reapplies its interaction
        /// mode, or clears every selection when nothing is selected.
        /// </summary>
        public void SelectItem()
        {
            ToolChestItem tcItem = SelectedToolChestItem;
            if (tcItem != null)
            {
                SelectItem(tcItem.Location, true);
                return;
            }

            SelectItem(Point.Empty, true);
        }

        /// <summary>
        /// Selects the item of each numbered tool chest that matches the typed number.
        /// </summary>
        /// <param name="pNum">pNum should be negative to reset any numbering of items</param>
        public void SelectItem(int pNum)
        {

            DateTime now = DateTime.Now;
            TimeSpan st = now - m_lastPressed;
            m_lastPressed = now;

            // The m_nPressed >= 0 check stops a previous reset (-1) from being combined, since -1
            // * 10 + 5 would give -5.
            if (pNum >= 0 && m_nPressed >= 0 && st.TotalMilliseconds < 1200)
                m_nPressed = (m_nPressed * 10) + pNum;
            else
                m_nPressed = pNum;



            bool setAnnotationProperties = true;

            Document doc = m_oRedline.ActiveDocument;
            if (doc == null || !doc.DocSecurityFlags.CanComment)
                setAnnotationProperties = false;


            foreach (ToolChestView tcv in m_toolChestViews)
            {
                if (tcv.IsNumbered)
                {
                    ToolChestItem tc = null;
                    tc = tcv.SelectKey(m_nPressed);
                    if (tc == null)
                    {
                        // If a numbered view has no item for the combined number, the last digit
                        // alone is tried. m_nPressed keeps that value for the remaining views.
                        m_nPressed = pNum;
                        tc = tcv.SelectKey(m_nPressed);
                    }
                }
                else
                {
                    tcv.SelectKey(-1);
                }


            }

            if (setAnnotationProperties)
                OpenPropertiesTab();


            RefreshDisplay();


        }
        public void SelectItem(Point pPoint, bool pSelectHeader)
        {
            SelectItem(pPoint, pSelectHeader, true);

        }
        /// <summary>
        /// The first view that returns an item for the point keeps the selection; every later view
        /// is passed Point.Empty and so deselected. Properties open only when commenting is
        /// allowed. Returns the selected item or null.
        /// </summary>
        internal ToolChestItem SelectItem(Point pPoint, bool pSelectHeader, bool pSetAnnotationProperties)
        {
            Document doc = m_oRedline.ActiveDocument;
            if (doc == null || !doc.DocSecurityFlags.CanComment)
            {
                pSetAnnotationProperties = false;
            }

            ToolChestItem tcItem = null;
            foreach (ToolChestView tcv in m_toolChestViews)
            {
                if (tcItem == null)
                    tcItem = tcv.SelectLocation(pPoint, pSelectHeader);
                else
                    tcv.SelectLocation(Point.Empty, pSelectHeader);

            }
            if (pSetAnnotationProperties)
                OpenPropertiesTab();
            RefreshTab();

            return tcItem;

        }
        /// <summary>
        /// Applies the selected item to the document. Drawing-mode items switch to MyToolChest
        /// mode. Properties-mode items pass their primary annotation's properties to the
        /// application and switch to the tool that creates that annotation type. With no selection,
        /// MyToolChest mode falls back to the default. The measure tab is notified either way.
        /// </summary>
        private void OpenPropertiesTab()
        {
            ToolChestItem tcItem = SelectedToolChestItem;

            if (tcItem != null)
            {
                // Prevents m_redline_OnInteractionModeSwitch from deselecting this item while the
                // mode changes below; it is cleared again after the switch.
                m_bIgnoreInteractionMode = true;
                if (tcItem.DisplayMode == ToolChestItemDisplayMode.drawing)
                {
                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.MyToolChest;
                }
                else
                {
                    Annotation ann = tcItem.PrimaryAnnotation;

                    // Dispatch uses the exact runtime type name, so a type not listed below leaves
                    // the interaction mode unchanged.
                    String annType = ann.GetType().ToString();
                    m_oRedline.HandleToolChestAnnotationSelect(ann);

                    switch (annType)
                    {
                        case "DradeZa.Annotations.AnnotationCircle":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddCircle;
                            break;

                        case "DradeZa.Annotations.AnnotationMeasureDiameter":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasureDiameter;
                            break;
                        case "DradeZa.Annotations.AnnotationArc":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddArc;
                            break;
                        case "DradeZa.Annotations.AnnotationFreeText":
                            switch (((AnnotationFreeText)ann).FreeTextType)
                            {
                                case AnnotationFreeText.FreeTextTypeEnu.Callout:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddCallout;
                                    break;
                                case AnnotationFreeText.FreeTextTypeEnu.TypeWriter:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddTypewriter;
                                    break;
                                case AnnotationFreeText.FreeTextTypeEnu.Flag:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddFlag;
                                    break;
                                case AnnotationFreeText.FreeTextTypeEnu.FreeText:
                                default:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddFreeText;
                                    break;
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationInk":


                            DefaultInteraction defaultInteraction = m_oRedline.DefaultInteractionManager.Interaction;


                            // When the target ink mode is already active, the current interaction
                            // is reset before the assignment and Init is called after it.
                            bool resetAfter = false;

                            if (((AnnotationInk)ann).Highlight == true)
                            {
                                if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.AddInkHighlight)
                                {
                                    resetAfter = true;
                                    defaultInteraction.Reset();
                                }
                                m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddInkHighlight;
                            }

                            else
                            {

                                if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.AddInk)
                                {
                                    resetAfter = true;
                                    defaultInteraction.Reset();
                                }
                                m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddInk;

                            }

                            if (resetAfter)
                            {
                                this.m_oRedline.DefaultInteractionManager.Interaction.Init();
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationLine":
                            switch (((AnnotationLine)ann).LineType)
                            {
                                case AnnotationLine.LineTypeEnum.Line:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddLine;
                                    break;
                                case AnnotationLine.LineTypeEnum.LeaderLine:
                                    if (((AnnotationLine)ann).IsMeasure)
                                        m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasureLength;
                                    else
                                        m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddLeaderLine;

                                    break;
                                case AnnotationLine.LineTypeEnum.Arrow:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddArrow;
                                    break;

                            }
                            break;
                        case "DradeZa.Annotations.AnnotationPolygon":
                            if (((AnnotationPolygon)ann).PolygonType == AnnotationPolygon.PolygonTypeEnum.Cloud)
                            {
                                m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddCloud;
                            }
                            else
                            {
                                m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddPolygon;
                            }
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureArea":
                            switch (((AnnotationMeasureArea)ann).MeasureIntent)
                            {
                                case PolygonMeasureIntentEnum.Volume:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasureVolume;
                                    break;
                                case PolygonMeasureIntentEnum.Area:
                                default:
                                    m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasureArea;
                                    break;

                            }
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureCount":

                            // Already counting: the current interaction is reset before the mode
                            // is assigned again.
                            if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.MeasureCount)
                            {
                                m_oRedline.DefaultInteractionManager.Interaction.Reset();
                            }

                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasureCount;
                            break;

                        case "DradeZa.Annotations.AnnotationPolyline":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddPolyLine;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasurePerimeter":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasurePerimeter;
                            break;
                        case "DradeZa.Annotations.AnnotationMeasureAngle":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.MeasureAngle;
                            break;
                        case "DradeZa.Annotations.AnnotationSquare":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddRectangle;
                            break;
                        case "DradeZa.Annotations.AnnotationText":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddText;
                            break;
                        case "DradeZa.Annotations.AnnotationBBImage":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddImage;
                            // Clears the press and drag state so later mouse moves do not continue
                            // a drag from the tool chest.
                            m_mouseDown = Point.Empty;
                            m_tcDragStart = Point.Empty;
                            break;
                        case "DradeZa.Annotations.AnnotationRedact":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddRedact;
                            break;
                        case "DradeZa.Annotations.AnnotationBRXStamp":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddStamp;
                            break;
                        case "DradeZa.Annotations.AnnotationFileAttachment":
                            m_oRedline.CurrentInteractionMode = InteractionModeEnu.AddFileAttachment;                           
                            break;
                    }

                    // Clears the active annotation of a PDF document tab after the tool switch.
                    PDFDocumentTab pdt = m_oRedline.ActiveViewManager.ActiveTab as PDFDocumentTab;
                    if (pdt != null)
                    {
                        if (pdt.DocumentViewManager.ActiveAnnotation != null)
                            pdt.DocumentViewManager.ActiveAnnotation = null;

                    }

                }
                m_bIgnoreInteractionMode = false;
            }
            else
            {
                if (m_oRedline.CurrentInteractionMode == InteractionModeEnu.MyToolChest)
                {
                    m_oRedline.SetDefaultInteractionMode();
                }


            }


            DockTabMeasure2 dockTabMeasure = m_oRedline.DockContainer.FindDockTab(typeof(DockTabMeasure2)) as DockTabMeasure2;
            if (dockTabMeasure != null)
            {
                dockTabMeasure.DoToolChestSelected();
            }

        }
        /// <summary>
        /// A left double-click flips the item's display mode and returns before any selection. Left
        /// and right clicks select at the point; only left passes pSelectHeader true. The press is
        /// recorded only when something ends up selected. A right click then opens the item menu,
        /// or the header menu when no item is selected.
        /// </summary>
        private void DockTabToolChest_MouseDown(object sender, MouseEventArgs e)
        {
            Document doc = m_oRedline.ActiveDocument;
            if (doc != null)
            {
                ToolChestItem tcItem = null;

                if (e.Button == MouseButtons.Left && e.Clicks == 2)
                {
                    ReverseToolChestItemDisplayState();
                    return;
                }

                switch (e.Button)
                {
                    case MouseButtons.Left:
                    case MouseButtons.Right:
                        SelectItem(e.Location, (e.Button == MouseButtons.Left));
                        tcItem = SelectedToolChestItem;
                        if (tcItem != null)
                            m_mouseDown = e.Location;
                        break;
                    default:
                        break;
                }


                switch (e.Button)
                {
                    case MouseButtons.Right:
                        tcItem = SelectedToolChestItem;
                        if (tcItem != null)
                        {
                            // The add entries are shown only for items that belong to recents.
                            ShowMenuToolChestItem(tcItem, e.Location, tcItem.GetToolChestView() == m_myRecents);
                        }
                        else
                        {
                            ShowMenuToolChestView(e.Location);
                        }
                        break;
                }

            }
        }


        /// <summary>
        /// Shows the header menu only for lockable views. Lock is enabled when the view is not
        /// locked by this user; Save and Cancel only when it is. Tag carries the view to the click
        /// handlers.
        /// </summary>
        private void ShowMenuToolChestView(Point pPoint)
        {
            ToolChestView tcv = GetToolChestViewFromPoint(pPoint);

            if (tcv != null && tcv.Lockable)
            {
                m_toolStripMenuItemLockToolSet.Enabled = tcv.LockedByMe ? false : true;
                m_toolStripMenuItemSaveToolSet.Enabled = tcv.LockedByMe ? true : false;
                m_toolStripMenuItemCancelToolSetChanges.Enabled = tcv.LockedByMe ? true : false;
                m_contextMenuStripHeader.Tag = tcv;

                m_contextMenuStripHeader.Show(this, pPoint);
            }

        }

        /// <summary>
        /// Shows whichever display-mode entry switches away from the current mode, hiding both for
        /// items that cannot toggle. Add entries follow pShowAdd, and adding to another tool set is
        /// hidden for groups.
        /// </summary>
        private void ShowMenuToolChestItem(ToolChestItem pToolChestItem, Point pPoint, bool pShowAdd)
        {
            if (pToolChestItem != null)
            {
                if (pToolChestItem.SupportsToggleMode)
                {
                    m_toolStripMenuItemPropertiesOnly.Visible = pToolChestItem.DisplayMode == ToolChestItemDisplayMode.drawing;
                    m_toolStripMenuItemDrawingMode.Visible = pToolChestItem.DisplayMode == ToolChestItemDisplayMode.properties;
                    m_separator.Visible = true;
                }
                else
                {
                    m_toolStripMenuItemPropertiesOnly.Visible = false;
                    m_toolStripMenuItemDrawingMode.Visible = false;
                    m_separator.Visible = false;
                }

                m_toolStripMenuItemAddToMyTC.Visible = pShowAdd;
                m_separator1.Visible = pShowAdd;
                m_toolStripMenuItemAddToOtherTC.Visible = pShowAdd && !pToolChestItem.IsGroup;

                m_contextMenuStrip.Show(this, pPoint);
            }
        }

        /// <summary>
        /// Clamps a point into the rectangle; points inside are returned unchanged. Example:
        /// rectangle (10,10,100,50) and point (5,200) give (10,60).
        /// </summary>
        private Point FindNearestBoundaryRectangularPoint(Rectangle pBoundary, Point pPoint)
        {

            Point translate = pPoint;

            if (pBoundary.X > translate.X)
                translate.X = pBoundary.X;
            else if (pBoundary.X + pBoundary.Width < translate.X)
                translate.X = pBoundary.X + pBoundary.Width;

            if (pBoundary.Y > translate.Y)
                translate.Y = pBoundary.Y;
            else if (pBoundary.Y + pBoundary.Height < translate.Y)
                translate.Y = pBoundary.Y + pBoundary.Height;

            return translate;
        }

        /// <summary>
        /// With an item selected and not counting, entering the tab resets the document's current
        /// interaction and invalidates the document view.
        /// </summary>
        private void DockTabToolChest_MouseEnter(object sender, EventArgs e)
        {
            if (m_oRedline.ActiveDocument != null && m_oRedline.CurrentInteractionMode != InteractionModeEnu.MeasureCount)
            {
                ToolChestItem tcItem = SelectedToolChestItem;
                if (tcItem != null)
                {
                    DocumentView dv = m_oRedline.ActiveViewManager.DocumentView;
                    m_oRedline.DefaultInteractionManager.Interaction.Reset();
                    dv.Invalidate();
                }
            }
        }



        /// <summary>
        /// Moves the scrollbar by m_scrollAdjust, clamps to Minimum and Maximum, and stops the
        /// timer at either end. While a press is tracked, it shifts m_mouseDown to follow the
        /// content. Does nothing to the view while the scrollbar is hidden.
        /// </summary>
        private void ScrollTimer_Tick(object sender, EventArgs e)
        {

            int scrollValue = m_vScrollBar.Value;

            scrollValue += m_scrollAdjust;
            if (scrollValue < m_vScrollBar.Minimum)
            {
                scrollValue = m_vScrollBar.Minimum;
                m_scrollTimer.Enabled = false;
            }
            else if (scrollValue > m_vScrollBar.Maximum)
            {
                scrollValue = m_vScrollBar.Maximum;
                m_scrollTimer.Enabled = false;
            }


            if (m_vScrollBar.Visible)
            {
                m_vScrollBar.Value = scrollValue;

                if (!m_mouseDown.IsEmpty && m_vScrollBar.Maximum - scrollValue > m_vScrollBar.LargeChange)
                {
                    // m_scrollYated still holds the old offset here. Example: press at y 100, old
                    // offset 50, new value 62 gives y 88.
                    int newY = m_mouseDown.Y - m_vScrollBar.Value + m_scrollYated;
                    if (newY > m_vScrollBar.Maximum - m_vScrollBar.LargeChange)
                        newY = m_vScrollBar.Maximum - m_vScrollBar.LargeChange;
                    m_mouseDown = new Point(m_mouseDown.X, newY);
                }


                // Updated only after newY is computed, because that formula needs the old offset.
                m_scrollYated = m_vScrollBar.Value;


                RefreshTab();
            }
        }

        /// <summary>
        /// Tracks the cursor. Once it moves more than 8 pixels from a press on a selected item, it
        /// runs a drag. Inside the tab it draws the drag line and auto-scrolls. Past the edge it
        /// forwards mouse moves to the document view under the cursor. Otherwise it sets a hand
        /// cursor over close and lock boxes.
        /// </summary>
        private void DockTabToolChest_MouseMove(object sender, MouseEventArgs e)
        {

            if (m_oRedline.ActiveDocument != null)
            {
                m_mouseMove = e.Location;


                ToolChestItem tcItem = SelectedToolChestItem;
                // True when the cursor is more than 10 pixels past the edge that faces the
                // document for the current dock side, or anywhere outside the client area when
                // floating.
                bool dockOutClick = false;
                switch (DockSide)
                {


                    case DockSideEnu.Bottom:
                        // Docked at the bottom, the document is above, so y must drop below -10.
                        dockOutClick = (e.Y < -10);
                        break;
                    case DockSideEnu.Left:
                        dockOutClick = (e.X > Width + 10);

                        break;
                    case DockSideEnu.None:
                        {
                            Rectangle rect = this.ClientRectangle;
                            dockOutClick = !rect.Contains(e.Location);
                        }
                        break;
                    case DockSideEnu.Right:
                        dockOutClick = (e.X < -10);

                        break;
                    case DockSideEnu.Top:
                        dockOutClick = (e.Y > Height + 10);

                        break;
                }

                // if we are already dragging inside the tool chest, avoid flicker
                bool keepInDrag = m_tcDragInside;
                // A drag stays inside when there is no item, when the item is in properties mode,
                // or when the cursor has not crossed the margin.
                m_tcDragInside = tcItem == null || tcItem.DisplayMode == ToolChestItemDisplayMode.properties || !dockOutClick;

                if (tcItem != null && !m_mouseDown.IsEmpty)
                {
                    // Example: press at (50,50) and move to (55,59); dy is 9, over 8, so a drag
                    // starts.
                    if (Math.Abs(e.X - m_mouseDown.X) > 8 || Math.Abs(e.Y - m_mouseDown.Y) > 8)
                    {
                        if (m_tcDragInside)
                        {
                            m_tcDragStart = FindNearestBoundaryRectangularPoint(tcItem.GetToolChestView().IconBounds, e.Location);
                            ProcessHoverMouseDockWindow(e.Location);
                            Refresh();
                            // Only on first entry into an inside drag is the document's
                            // interaction reset, which avoids flicker on later moves.
                            if (!keepInDrag)
                            {
                                DocumentView dv = m_oRedline.ActiveViewManager.DocumentView;
                                m_oRedline.DefaultInteractionManager.Interaction.Reset();
                                dv.Refresh();

                            }
                            return;
                        }
                        else
                        {
                            // The first move past the edge only clears the drag line and repaints;
                            // forwarding starts with the next move.
                            if (m_tcDragStart != Point.Empty)
                            {
                                m_tcDragStart = Point.Empty;
                                Refresh();
                                return;
                            }

                            {


                                Point screenPoint = PointToScreen(e.Location);
                                DocumentView dv = m_oRedline.DockContainer.DocumentManager.GetDocumentViewFromPoint(screenPoint);
                                if (dv == null)
                                    return;

                                if (dv.DocumentViewManager != m_oRedline.ActiveViewManager)
                                {
                                    // The current interaction is cast to AddMyToolChest and
                                    // cleaned before another document view becomes active.
                                    AddMyToolChest amt = m_oRedline.DefaultInteractionManager.Interaction as AddMyToolChest;
                                    amt.Clean();
                                    m_oRedline.DockContainer.DocumentManager.SelectView(dv.DocumentViewManager);
                                }

                                // The forwarded event carries the cursor in the document view's
                                // client coordinates.
                                Point clientPoint = dv.PointToClient(screenPoint);
                                MouseEventArgs ec2 = new MouseEventArgs(e.Button, e.Clicks, clientPoint.X, clientPoint.Y, e.Delta);
                                m_oRedline.DefaultInteractionManager.MouseMove(dv, ec2);

                                return;
                            }

                        }


                    }

                }


                // Assignments happen only when the cursor actually differs, so repeated moves do
                // not reset it.
                bool setCursor = false;

                foreach (ToolChestView tcv in m_toolChestViews)
                {
                    Rectangle cr = tcv.CloseBox;
                    if (cr.Contains(e.Location) || tcv.LockBox.Contains(e.Location))
                    {

                        setCursor = true;
                        if (Cursor != Cursors.Hand)
                            Cursor = Cursors.Hand;
                        break;
                    }
                }

                if (!setCursor && Cursor != Cursors.Default)
                    Cursor = Cursors.Default;

            }

        }

        /// <summary>
        /// During an inside drag, the cursor within 25 pixels of the top or bottom starts
        /// auto-scroll, faster the closer it gets. Example: SmallChange 24 and y 5 give (20/25) *
        /// -24 = -19.2, truncated to -19 and tripled to -57 pixels per tick. Elsewhere auto-scroll
        /// stops.
        /// </summary>
        internal void ProcessHoverMouseDockWindow(Point pPoint)
        {

            if (m_tcDragInside)
            {
                if (pPoint.Y < 25)
                {
                    m_scrollTimer.Enabled = true;
                    m_scrollAdjust = ((int)(((25 - pPoint.Y) / 25f) * -m_vScrollBar.SmallChange)) * 3;
                    return;
                }

                if (Height - pPoint.Y < 25)
                {
                    m_scrollTimer.Enabled = true;
                    m_scrollAdjust = ((int)(((25 - (Height - pPoint.Y)) / 25f) * m_vScrollBar.SmallChange)) * 3;
                    return;
                }

                m_scrollTimer.Enabled = false;
            }
        }

        /// <summary>
        /// Shows a tooltip when the hovered item changes: the first annotation's subject plus, for
        /// drawing-mode items, its contents wrapped at 60 columns when longer than one character
        /// and different from the subject. It appears just below the item for 4000 ms.
        /// ResetMouseHover runs in every case.
        /// </summary>
        private void DockTabToolChest_MouseHover(object sender, EventArgs e)
        {
            if (m_oRedline.ActiveDocument != null)
            {
                try
                {
                    foreach (ToolChestView tcv in m_toolChestViews)
                    {
                        ToolChestItem tcItem = null;
                        tcItem = tcv.GetMouseOver(m_mouseMove);
                        if (tcItem != null)
                        {
                            if (tcItem != m_toolChestItem)
                            {
                                m_toolChestItem = tcItem;


                                if (tcItem.Annotations.Count > 0)
                                {
                                    AnnotationMarkup am = tcItem.Annotations[0] as AnnotationMarkup;

                                    if (am != null)
                                    {



                                        string subject = am.Subject;
                                        if (tcItem.DisplayMode == ToolChestItemDisplayMode.drawing)
                                        {
                                            string contents = am.Contents;
                                            if (!String.IsNullOrEmpty(contents) && contents.Length > 1  && contents != subject )
                                                subject += "\r" + GraphicUtil.WordWrap(contents, 60);

                                        }


                                        this.m_toolTip.Active = true;
                                        this.m_toolTip.Show(subject, this, 
                                            tcItem.Location.X - 2, tcItem.Location.Y + tcItem.Size.Height - 4, 4000);
                                    }

                                }

                            }

                        }
                    }
                }
                finally
                {
                    FormsUtil.ResetMouseHover(this.Handle);
                }
            }


        }

        /// <summary>
        /// Ends a tracked press. Inside drops let a non-recents item move within its own view, and
        /// dropping outside the source view's icon area onto another non-recents view inserts a
        /// copy. Outside drops forward MouseUp to the active document view. The tab is laid out
        /// again afterwards.
        /// </summary>
        private void DockTabToolChest_MouseUp(object sender, MouseEventArgs e)
        {
            if (m_oRedline.ActiveDocument != null && !m_mouseDown.IsEmpty)
            {
                m_mouseDown = Point.Empty;
                m_tcDragStart = Point.Empty;

                if (m_tcDragInside)
                {
                    ToolChestItem tcItem = SelectedToolChestItem;
                    if (tcItem != null)
                    {
                        ToolChestView tcView = tcItem.GetToolChestView();

                        if (tcView != m_myRecents)
                        {

                            Rectangle rect = tcView.IconRectangle;
                            if (rect.Contains(e.Location) && tcView.MoveItem(tcItem, e.Location))
                                SelectItem(Point.Empty, true);

                        }
                        if (!tcView.IconRectangle.Contains(e.Location))
                        {
                            tcView = GetToolChestViewFromPoint(e.Location);
                            if (tcView != null && tcView != m_myRecents)
                            {
                                // A copy is inserted so the original stays in its source view,
                                // which can be recents.
                                tcItem = tcItem.Copy();
                                if (tcView.InsertItem(tcItem, e.Location))
                                {
                                    lock (m_lockTCLookUp)
                                    {
                                        tcItem.AddToolCheckItems(m_tcLookUp);
                                    }
                                    SelectItem(Point.Empty, true);
                                }
                            }
                        }

                    }
                }
                else
                {

                    DocumentView dv = m_oRedline.ActiveViewManager.DocumentView;
                    Point translate = dv.PointToClient(this.PointToScreen(e.Location));
                    MouseEventArgs ec2 = new MouseEventArgs(e.Button, e.Clicks, translate.X, translate.Y, e.Delta);

                    m_oRedline.DefaultInteractionManager.MouseUp(ec2);

                }

                RefreshTab();

            }
        }


        #region Context Menu Actions
        /// <summary>
        /// Resets and redraws the document's current interaction before deleting the selected item,
        /// then restores the default mode and relayouts.
        /// </summary>
        internal void DeleteToolChestItem()
        {
            ToolChestItem tcItem = SelectedToolChestItem;
            if (tcItem != null)
            {
                DocumentView dv = m_oRedline.ActiveViewManager.DocumentView;
                m_oRedline.DefaultInteractionManager.Interaction.Reset();
                dv.Refresh();
                tcItem.Delete();
                m_oRedline.SetDefaultInteractionMode();
                RefreshTab();
            }
        }

        /// <summary>
        /// Switches a toggleable selected item to properties mode; SelectItem() then reapplies its
        /// interaction mode.
        /// </summary>
        internal void DoPropertiesOnly()
        {
            ToolChestItem tcItem = SelectedToolChestItem;
            if (tcItem != null && tcItem.SupportsToggleMode)
            {
                tcItem.DisplayMode = ToolChestItemDisplayMode.properties;
                SelectItem();
            }
        }

        /// <summary>
        /// Switches a toggleable selected item to drawing mode and reapplies its interaction mode.
        /// </summary>
        internal void DoDrawingMode()
        {
            ToolChestItem tcItem = SelectedToolChestItem;
            if (tcItem != null && tcItem.SupportsToggleMode)
            {
                tcItem.DisplayMode = ToolChestItemDisplayMode.drawing;
                SelectItem();
            }
        }

        /// <summary>
        /// Flips a toggleable item between drawing and properties mode; a double-click calls this.
        /// </summary>
        internal void ReverseToolChestItemDisplayState()
        {
            ToolChestItem tcItem = SelectedToolChestItem;
            if (tcItem != null && tcItem.SupportsToggleMode)
            {
                if (tcItem.DisplayMode == ToolChestItemDisplayMode.drawing)
                {
                    tcItem.DisplayMode = ToolChestItemDisplayMode.properties;
                }
                else
                {
                    tcItem.DisplayMode = ToolChestItemDisplayMode.drawing;
                }
                SelectItem();
            }

        }
        /// <summary>
        /// Copies the recents selection into My Tools, leaving the original in recents. The lookup
        /// is updated and the mode set only when My Tools accepted the copy; pToPropertiesMode
        /// starts the copy in properties mode.
        /// </summary>
        private void AddItemToTC(bool pToPropertiesMode)
        {
            ToolChestItem tcItem = m_myRecents.GetSelectedItem();
            if (tcItem != null)
            {
                ToolChestView tcView = GetToolChestViewTitle(Properties.Resources.MyTools);
                if (tcView != null)
                {

                    tcItem = tcItem.Copy();
                    if (tcView.AddItem(tcItem))
                    {

                        lock (m_lockTCLookUp)
                        {
                            tcItem.AddToolCheckItems(m_tcLookUp);

                        }
                        if (pToPropertiesMode)
                            tcItem.DisplayMode = ToolChestItemDisplayMode.properties;
                        RefreshTab();
                    }
                }
            }
        }

        /// <summary>
        /// The header menu's Tag identifies the view; this sets LockedByMe on it and repaints.
        /// </summary>
        private void toolStripMenuItemLockToolSet_Click(object sender, EventArgs e)
        {
            ToolChestView tcv = m_contextMenuStripHeader.Tag as ToolChestView;
            if (tcv != null)
            {
                tcv.LockedByMe = true;
            }

            Refresh();
        }

        /// <summary>
        /// Clears LockedByMe on the tagged view and repaints.
        /// </summary>
        private void toolStripMenuItemSaveToolSet_Click(object sender, EventArgs e)
        {
            ToolChestView tcv = m_contextMenuStripHeader.Tag as ToolChestView;
            if (tcv != null)
            {
                tcv.LockedByMe = false;
            }
            Refresh();
        }

        /// <summary>
        /// Calls CancelChanges on the tagged view and lays out again, since its content may change.
        /// </summary>
        private void toolStripMenuItemCancelToolSetChanges_Click(object sender, EventArgs e)
        {
            ToolChestView tcv = m_contextMenuStripHeader.Tag as ToolChestView;
            if (tcv != null)
            {
                tcv.CancelChanges();
            }

            RefreshTab();
        }

        private void toolStripMenuDeleteItem_Click(object sender, EventArgs e)
        {
            DeleteToolChestItem();
        }

        private void toolStripMenuItemPropertiesOnly_Click(object sender, EventArgs e)
        {
            DoPropertiesOnly();
        }

        private void toolStripMenuItemDrawingMode_Click(object sender, EventArgs e)
        {
            DoDrawingMode();
        }
        private void toolStripMenuAddItem_Click(object sender, EventArgs e)
        {
            AddItemToTC(false);
        }

        private void toolStripMenuAddItemToolSet_Click(object sender, EventArgs e)
        {
            AddItemToTC(true);
        }
        #endregion

        /// <summary>
        /// With a document open, Escape resets digit numbering and restores the default mode, and
        /// Delete removes the selected item. Every other key, and every key without a document,
        /// goes to the base class.
        /// </summary>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {

            if (m_oRedline.ActiveDocument != null)
            {
                switch (e.KeyCode)
                {
                    case Keys.Escape:
                        SelectItem(-1);
                        m_oRedline.SetDefaultInteractionMode();
                        break;

                    case Keys.Delete:
                        {
                            DeleteToolChestItem();
                            break;
                        }
                    default:
                        {
                            base.OnKeyDown(sender, e);
                            break;
                        }

                }
            }
            else
                base.OnKeyDown(sender, e);
        }


        /// <summary>
        /// Shrinks items by 8 pixels and scrolls back to the top before layout; RefreshDisplay
        /// disables this button at 32 or less.
        /// </summary>
        private void toolStripButtonSmaller_Click(object sender, EventArgs e)
        {
            m_iconHeight -= 8;
            m_vScrollBar.Value = 0;
            m_scrollYated = 0;
            RefreshTab();
        }

        /// <summary>
        /// Grows items by 8 pixels; RefreshDisplay disables this button at 64 or more.
        /// </summary>
        private void toolStripButtonBigger_Click(object sender, EventArgs e)
        {
            m_iconHeight += 8;
            m_vScrollBar.Value = 0;
            m_scrollYated = 0;
            RefreshTab();
        }



        private void toolStripButtonDelete_Click(object sender, EventArgs e)
        {
            DeleteToolChestItem();
        }





        /// <summary>
        /// After confirmation, a selected recents item is deselected first so no selection points
        /// at a cleared item, then recents is emptied.
        /// </summary>
        private void toolStripButtonClearRecents_Click(object sender, EventArgs e)
        {
            DialogQuestion dialog = new DialogQuestion();
            dialog.SetRedline(m_oRedline);

            dialog.SetupQuestion(Properties.Resources.ConfirmClearRecentsTitle, Properties.Resources.ConfirmClearRecentsText,
                                        DialogQuestion.DialogQuestionEnum.Yes_No);
            if (dialog.ShowDialog(m_oRedline) == DialogResult.Yes)
            {
                if (m_myRecents.GetSelectedItem() != null)
                    SelectItem(Point.Empty, true);

                m_myRecents.ClearDeleteItems();

                RefreshTab();
            }

        }





        /// <summary>
        /// Checked means the item is in properties mode, as set in RefreshDisplay, so a click
        /// switches to the other mode.
        /// </summary>
        private void toolStripButtonToggle_Click(object sender, EventArgs e)
        {
            if (m_toolStripButtonToggle.Checked)
                DoDrawingMode();
            else
                DoPropertiesOnly();
        }

        private void toolStripButtonAddToMyTools_Click(object sender, EventArgs e)
        {
            AddItemToTC(false);
        }

        /// <summary>
        /// Brings the properties dock tab forward if it exists.
        /// </summary>
        private void toolStripButtonProperties_Click(object sender, EventArgs e)
        {
            DockTabProperties dockTabProperties = m_oRedline.DockContainer.FindDockTab(typeof(DockTabProperties)) as DockTabProperties;
            if (dockTabProperties != null)
            {
                dockTabProperties.ShowTab();
            }
        }

        /// <summary>
        /// Opens the tool set manager modally, but only if the application agrees to reset its
        /// interaction mode and input flags.
        /// </summary>
        private void toolStripButtonManageToolSets_ButtonClick(object sender, EventArgs e)
        {
            if (!m_oRedline.SetDefaultInteractionModeAndClearInputFlags())
                return;


            DialogManageToolSets dlg = new DialogManageToolSets(m_oRedline);
            dlg.ShowDialog(m_oRedline);
        }

        /// <summary>
        /// Lets a tool set view register its items in the shared lookup under the lock.
        /// </summary>
        internal void UpdateToolChestItemsDictionary(ToolChestViewToolSet pView)
        {
            lock (m_lockTCLookUp)
            {
                pView.AddToolChestItemsToLookUp(m_tcLookUp);
            }
        }

        /// <summary>
        /// Pairs a tool chest item with the copy entry for one annotation; both are fixed when the
        /// object is built.
        /// </summary>
        internal class ToolChestLookupItem
        {
            private ToolChestItem m_toolChestItem;
            private BBCopyItemItem m_copyItemItem;

            public ToolChestLookupItem(ToolChestItem pToolChestItem, BBCopyItemItem pCopyItemItem)
            {
                m_toolChestItem = pToolChestItem;
                m_copyItemItem = pCopyItemItem;
            }

            public ToolChestItem ToolChestItem
            {
                get { return m_toolChestItem; }
            }

            public BBCopyItemItem CopyItemItem
            {
                get { return m_copyItemItem; }
            }
        }

        /// <summary>
        /// Signature of AddAnnotation, used to marshal it through Invoke from other threads.
        /// </summary>
        private delegate ToolChestItem AddItemHandler(Annotation pAnnotation, bool pVal);
    }
}
#pragma warning restore 1591
