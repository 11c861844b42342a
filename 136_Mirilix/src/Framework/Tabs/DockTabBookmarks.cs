/*
 * Shows a document's outline as a one-column tree in a dockable tab and turns a chosen entry into
 * navigation. The constructor sets up the tree view and subscribes to core document events.
 * BuildDisplay either restores a tree cached on the DocumentContext under BOOKMARKS or builds one
 * recursively from the reloaded outline and caches it. A click or keyboard selection starts a 100
 * ms timer whose tick runs the selected item's destination or action, while a selection spanning
 * several target pages is passed as sorted page indexes to the thumbnails tab. Rebuilds after a
 * save or document rebuild reuse the old tree's collapse states by position.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml.XPath;

using Mirilix.Core.Graphics;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Actions;
using DradeZa.JavaScript;
using DradeZa.Outlines;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;

using TLSubItemBookmark2 = Mirilix.Framework.Tabs.DockTabBookmarks.TLSubItemBookmark;

using Redline = Mirilix.Framework.Redline;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// Dock tab holding the bookmark tree; as an ICollapsePanelContainer it reports no header
    /// background and zero offsets.
    /// </summary>
    public class DockTabBookmarks : DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// Key under which each DocumentContext stores its Bookmarks cache through GetData/SetData;
        /// setting it to null makes the next BuildDisplay rebuild from the outline.
        /// </summary>
        public const string BOOKMARKS = "Bookmarks";

        /// <summary>
        /// Invoked at the start of RebuildOutline(DocumentContext, bool), before the cached tree is
        /// dropped; null means nothing is called.
        /// </summary>
        public Handler OnBeforeRebuildOutline = null;

        /// <summary>
        /// Static fonts shared by every TLSubItemBookmark; each DockTabBookmarks constructor
        /// overwrites them from its own tree view's font, so the most recently constructed tab
        /// decides them.
        /// </summary>
        internal static Font m_oNormalFont;
        internal static Font m_oBoldFont;
        internal static Font m_oItalicFont;
        internal static Font m_oBoldItalicFont;

        private System.ComponentModel.IContainer components = null;
        private Mirilix.Utilities.GUI.TreeListView.TLView tlView;
        private ToolStripButton btnExpand;
        private ToolStripButton btnCollapse;

        /// <summary>
        /// True between a single-click mouse down and the next mouse up; used with
        /// m_oMouseDownPoint to tell a click from a drag.
        /// </summary>
        private bool m_bMouseDown;
        private Point m_oMouseDownPoint;
        /// <summary>
        /// How the latest selection change happened; mouse up reads it to decide on arming the
        /// timer and then resets it to Unknown.
        /// </summary>
        private TLView.ChangeMethodEnum m_oSelectionChangedMethod;
        /// <summary>
        /// Delays running the selected item's action so that rapid selection changes run only the
        /// last one.
        /// </summary>
        private Timer m_oActionTimer;
        /// <summary>
        /// When true, RebuildOutline(Document) does nothing.
        /// </summary>
        private bool m_bCancelledAction;
        /// <summary>
        /// While true, tlView_OnSelectedNodesChanged returns at once, so programmatic selection
        /// runs no action and no thumbnail sync.
        /// </summary>
        private bool m_bDisableSelectionChange;
        /// <summary>
        /// While true, document context switches leave the tree as it is.
        /// </summary>
        private bool m_bEditingAction;

        public DockTabBookmarks()
        {
            this.InitializeComponent();

            DoubleBuffered = true;

            // The fonts are derived after InitializeComponent, because tlView exists only from
            // then on.
            m_oNormalFont = tlView.Font;
            m_oBoldFont = new Font(m_oNormalFont, FontStyle.Bold);
            m_oItalicFont = new Font(m_oNormalFont, FontStyle.Italic);
            m_oBoldItalicFont = new Font(m_oNormalFont, FontStyle.Bold | FontStyle.Italic);

            m_bMouseDown = false;
            m_oMouseDownPoint = Point.Empty;
            m_oSelectionChangedMethod = TLView.ChangeMethodEnum.Unknown;

            // Each tick handler disables the timer first, so one arming runs the action once;
            // disabling and re-enabling it restarts the 100 ms interval.
            m_oActionTimer = new Timer();
            m_oActionTimer.Interval = 100;
            m_oActionTimer.Tick += new EventHandler(OnActionTimerTick);
            m_oActionTimer.Enabled = false;

            tlView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(tlView_OnBeforeMouseWheel);
            // Key events from the tree are forwarded to the base tab's handlers, whereas this
            // tab's own key overrides below are empty.
            tlView.OnKeyDownExtra += new KeyEventHandler(tlView_OnKeyDownExtra);
            tlView.OnKeyUpExtra += new KeyEventHandler(tlView_OnKeyUpExtra);
            // Manual grouping: the tree shows only nodes added through AddManualNode and AddChild.
            tlView.GroupStyle = TLView.GroupStyleEnum.Manual;
            tlView.AllowTreeSelection = false;
            tlView.ShowHeader = false;
            tlView.AddColumn(new TLColumn("Bookmark", 200, true, false));
            tlView.ActiveColumnIndex = 0;
            tlView.WordWrap = false;
            tlView.UpdateUITheme();

            // When Redline.Core is null no subscription is made, and the tab never reacts to
            // document, color or load events.
            if (Redline.Core != null)
            {
                Redline.Core.OnColorUpdate += new Handler(OnColorUpdate);
                Redline.Core.OnDocumentContextPageSwitch += new View.HandlerDocumentContext(Core_OnDocumentContextPageSwitch);
                Redline.Core.OnBeforeDocumentContextSwitch += new HandlerDocumentContext2(Core_OnBeforeDocumentContextSwitch);
                Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(Core_OnDocumentContextSwitch);
                Redline.Core.OnBeforeDocumentContextClose += new HandlerDocumentContext(Core_OnBeforeDocumentContextClose);
                Redline.Core.Documents.OnDocSaved += new HandlerDocument(OnDocSaved);
                Redline.Core.Documents.OnDocRebuild += new HandlerDocument(OnDocRebuild);
                Redline.Core.OnRedlineLoadComplete += new Handler(Core_OnRedlineLoadComplete);
            }

            tlView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(tlView_OnSelectedNodesChanged);

            tlView.MouseDown += new MouseEventHandler(tlView_MouseDown);
            tlView.MouseUp += new MouseEventHandler(tlView_MouseUp);
        }

        public TLView TLView
        {
            get
            {
                return tlView;
            }
        }

        /// <summary>
        /// Re-applies the tree theme and gives the toolbar overflow drop-down the current control
        /// color, as BuildToolStrip did when creating it.
        /// </summary>
        private void OnColorUpdate()
        {
            tlView.UpdateUITheme();
            m_oToolStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
        }

        /// <summary>
        /// Creates btnExpand and btnCollapse; RefreshDisplay dereferences both, so this must have
        /// run before RefreshDisplay is called.
        /// </summary>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            btnExpand = new ToolStripButton(Mirilix.Properties.Resources.expand);
            btnExpand.ToolTipText = Mirilix.Properties.Resources.StrExpandAll;
            btnExpand.Click += new EventHandler(btnExpand_Click);

            btnCollapse = new ToolStripButton(Mirilix.Properties.Resources.collapse); ;
            btnCollapse.ToolTipText = Mirilix.Properties.Resources.StrCollapseAll;
            btnCollapse.Click += new EventHandler(btnCollapse_Click);

            ColorUtil.MirilixToolStrip tsBookmarks = new ColorUtil.MirilixToolStrip(new ToolStripItem[] { btnExpand, btnCollapse });
            tsBookmarks.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            tsBookmarks.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;
            tsBookmarks.BackColor = Color.Transparent;
            tsBookmarks.GripStyle = ToolStripGripStyle.Hidden;

            return tsBookmarks;

        }

        /// <summary>
        /// Disposes the designer container only when disposing is true, then lets the base class
        /// finish.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabBookmarks));
            this.tlView = new Mirilix.Utilities.GUI.TreeListView.TLView();
            this.SuspendLayout();
            // 
            // tlView
            // 
            this.tlView.AllowDrop = true;
            this.tlView.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this.tlView, "tlView");
            this.tlView.Name = "tlView";
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tlView);
            this.Name = "DockTabBookmarks";
            this.ResumeLayout(false);

        }

        #endregion

        /// <summary>
        /// True while a single-click press on the tree is pending; ClearMouseDown lets other code
        /// cancel it so the next mouse up arms no action.
        /// </summary>
        public bool IsMouseDown
        {
            get
            {
                return m_bMouseDown;
            }
        }

        public void ClearMouseDown()
        {
            m_bMouseDown = false;
        }

        public Point MouseDownPoint
        {
            get
            {
                return m_oMouseDownPoint;
            }
        }

        /// <summary>
        /// After base initialization, fills the tree from the active document context if there is
        /// one; otherwise the tree stays empty until a context switch.
        /// </summary>
        public override void Initialize(string pKey, string pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);

            DocumentContext vDocumentContext = Redline.Core.ActiveDocumentContext;
            if (vDocumentContext != null)
            {
                BuildDisplay(vDocumentContext, null);
                RefreshDisplay();
            }
        }

        /// <summary>
        /// Converts the wheel position from tree coordinates to this tab's client coordinates
        /// through screen coordinates; inside the tab it returns true, and outside it hands the
        /// event to the core InputManager and returns false.
        /// </summary>
        private bool tlView_OnBeforeMouseWheel(object sender, MouseEventArgs e)
        {
            Point p = tlView.PointToScreen(e.Location);
            p = PointToClient(p);
            if (ClientRectangle.Contains(p))
            {
                return true;
            }
            else
            {
                Redline.Core.InputManager.MouseWheel(tlView, e);
                return false;
            }
        }

        /// <summary>
        /// Rebases the wheel location from the sender's coordinates to the tree's: a sender at
        /// screen (100,50) with an event at (10,10) gives screen (110,60), then tree-relative
        /// coordinates. A sender that is not a Control keeps the location unchanged.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control vControlSender = sender as Control;
            if (vControlSender != null)
            {
                Point p = vControlSender.PointToScreen(e.Location);
                p = tlView.PointToClient(p);
                e = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
            }
            tlView.DoMouseWheel(tlView, e);
        }

        private void tlView_OnKeyDownExtra(object something, KeyEventArgs e)
        {
            base.OnKeyDown(something, e);
        }

        private void tlView_OnKeyUpExtra(object something, KeyEventArgs e)
        {
            base.OnKeyUp(something, e);
        }

        /// <summary>
        /// Empty overrides drop keystrokes aimed at the tab itself; tree keystrokes still reach the
        /// base handlers through the Extra events.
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
        /// Rebuilds with the cached tree as reference, so collapse states and scroll position carry
        /// over after a save.
        /// </summary>
        void OnDocSaved(Document pDocument)
        {
            RebuildOutline(pDocument, true);
        }

        /// <summary>
        /// Same as after a save: rebuild with the current tree as reference.
        /// </summary>
        void OnDocRebuild(Document pDocument)
        {
            RebuildOutline(pDocument, true);
        }

        /// <summary>
        /// Only repaints, so the active-page marker drawn by TLSubItemBookmark.DoPaint moves to the
        /// new page.
        /// </summary>
        private void Core_OnDocumentContextPageSwitch(DocumentContext pDocumentContext)
        {
            tlView.Invalidate();
        }

        /// <summary>
        /// Clears the tree only when the context being closed is the one shown; the button states
        /// are refreshed in either case.
        /// </summary>
        private void Core_OnBeforeDocumentContextClose(DocumentContext pDocumentContext)
        {
            if (pDocumentContext == Redline.Core.ActiveDocumentContext)
            {
                tlView.ClearManualNodes(true);
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Stores the outgoing context's scroll position in its cache so that BuildDisplay restores
        /// it when that context becomes active again.
        /// </summary>
        private void Core_OnBeforeDocumentContextSwitch(DocumentContext pFrom, DocumentContext pTo)
        {
            if (pFrom != null)
            {
                Bookmarks vBookmarks = (Bookmarks)pFrom.GetData(BOOKMARKS);
                if (vBookmarks != null)
                {
                    vBookmarks.ScrollOffset = tlView.VScrollOffset;
                }
            }
        }

        /// <summary>
        /// Skipped while EditingAction is set; otherwise shows the new context's cached or freshly
        /// built tree.
        /// </summary>
        private void Core_OnDocumentContextSwitch(DocumentContext pDocumentContext)
        {
            if (m_bEditingAction)
            {
                return;
            }
            BuildDisplay(pDocumentContext, null);

            RefreshDisplay();
        }

        private void Core_OnRedlineLoadComplete()
        {
            RefreshDisplay();
        }

        /// <summary>
        /// A single keyboard selection only restarts the timer, so holding an arrow key runs the
        /// action just for where it stops. Mouse selections are armed later by tlView_MouseUp. In
        /// the other branch the distinct target page indexes are collected, and only when there are
        /// two or more are they sent to the thumbnails tab: nodes targeting pages 5, 2 and 5 give
        /// the set {5, 2}, sent as [2, 5].
        /// </summary>
        private void tlView_OnSelectedNodesChanged(List<TLNode> pSelectedNodes, TLView.ChangeMethodEnum pMethod)
        {
            if (m_bDisableSelectionChange)
            {
                return;
            }

            // Disables the timer first so that any action pending from an earlier selection is
            // cancelled.
            m_oActionTimer.Enabled = false;
            m_oSelectionChangedMethod = pMethod;

            if (pMethod == TLView.ChangeMethodEnum.Keyboard && pSelectedNodes.Count == 1)
            {
                m_oActionTimer.Enabled = true;
            }
            else
            {
                HashSet<int> vAddedPageIndexes = new HashSet<int>();

                foreach (TLNode vNode in pSelectedNodes)
                {
                    // Nodes built here carry their OutlineItem in Tag (see CreateNode); items
                    // without a target page are ignored.
                    OutlineItem vOutlineItem = vNode.Tag as OutlineItem;
                    DradeZa.Page vPage = vOutlineItem.TargetPage;
                    if (vPage != null)
                    {
                        int page = vPage.Index;
                        if (!vAddedPageIndexes.Contains(page))
                        {
                            vAddedPageIndexes.Add(page);
                        }
                    }
                }

                if (vAddedPageIndexes.Count > 1)
                {
                    List<int> vPageIndexes = new List<int>(vAddedPageIndexes);
                    vPageIndexes.Sort();

                    // The thumbnails tab is looked up by its "Thumbnails" key in the core's dock
                    // tab collection.
                    DockTabThumbnails vThumbnails = Redline.Core.DockTabs["Thumbnails"] as DockTabThumbnails;
                    vThumbnails.SelectPages(vPageIndexes);
                }
            }
            RefreshDisplay();
        }

        /// <summary>
        /// Only the first press of a click is recorded; the second press of a double click (Clicks
        /// 2) leaves the state unchanged.
        /// </summary>
        private void tlView_MouseDown(object sender, MouseEventArgs e)
        {
            if (e.Clicks == 1)
            {
                m_bMouseDown = true;
                m_oMouseDownPoint = e.Location;
            }
        }

        /// <summary>
        /// Arms the timer only for a plain left click that changed the selection by mouse to
        /// exactly one node and moved at most 8 px on each axis. A press at (20,30) released at
        /// (27,38) qualifies, one released at (29,30) does not (dx 9). The finally block resets
        /// both flags on every release, so each click is judged on its own.
        /// </summary>
        private void tlView_MouseUp(object sender, MouseEventArgs e)
        {
            try
            {
                if (m_bMouseDown
                    && m_oSelectionChangedMethod == TLView.ChangeMethodEnum.Mouse
                    && tlView.SelectedNodes.Count == 1
                    && e.Clicks == 1
                    && e.Button == MouseButtons.Left
                    && Math.Abs(e.X - m_oMouseDownPoint.X) <= 8
                    && Math.Abs(e.Y - m_oMouseDownPoint.Y) <= 8
                    )
                {
                    m_oActionTimer.Enabled = true;
                }
            }
            finally
            {
                m_bMouseDown = false;
                m_oSelectionChangedMethod = TLView.ChangeMethodEnum.Unknown;
            }
        }

        public TLNode SelectedNode
        {
            get
            {
                return tlView.SelectedNode;
            }
        }

        /// <summary>
        /// Expands every collapsed ancestor, recomputes locations once if any was expanded, then
        /// selects pNode and scrolls it into view without running the selection handler. pNode must
        /// not be null.
        /// </summary>
        public void LightSelectNode(TLNode pNode)
        {
            try
            {
                bool vNeedsRebuild = false;
                TLNode vNode = pNode.Parent;
                while (vNode != null)
                {
                    if (vNode.Collapsed)
                    {
                        vNode.SetCollapse(false);
                        vNeedsRebuild = true;
                    }
                    vNode = vNode.Parent;
                }
                if (vNeedsRebuild)
                {
                    tlView.RebuildLocations(true);
                }

                // Set just before assigning the selection so that the resulting change event is
                // ignored; the finally block clears it even if selection throws.
                m_bDisableSelectionChange = true;
                tlView.SelectedNode = pNode;
                tlView.ForceNodeVisible(pNode, true);
            }
            finally
            {
                m_bDisableSelectionChange = false;
            }
        }

        /// <summary>
        /// Cancels an action that has been armed but not yet run.
        /// </summary>
        public void ClearActionTimer()
        {
            m_oActionTimer.Enabled = false;
        }

        public bool EditingAction
        {
            get
            {
                return m_bEditingAction;
            }
            set
            {
                m_bEditingAction = value;
            }
        }

        public bool CancelledAction
        {
            get
            {
                return m_bCancelledAction;
            }
            set
            {
                m_bCancelledAction = value;
            }
        }

        /// <summary>
        /// The expand and collapse buttons are enabled only while there is an active document; the
        /// extender, if any, then refreshes its own state.
        /// </summary>
        public void RefreshDisplay()
        {
            DradeZa.Document vDocument = Redline.Core.ActiveDocument;
            bool vActiveDocument = vDocument != null;
            btnExpand.Enabled = vActiveDocument;
            btnCollapse.Enabled = vActiveDocument;
            if (m_oExtender != null)
            {
                m_oExtender.RefreshDisplay();
            }
        }

        /// <summary>
        /// Adds a bookmark titled pText (the active page's label when null) through the tab's
        /// extender, which edits the bookmarks; without one the tab only shows them.
        /// </summary>
        public void AddBookmark(string pText)
        {
            (m_oExtender as IDockTabBookmarksExtender)?.AddBookmark(pText);
        }

        /// <summary>
        /// Drops the cached tree of every context that GetInactiveDocumentContexts returns for
        /// pDoc, so each of them rebuilds from the outline when shown again.
        /// </summary>
        public void ClearInactiveDocumentTab(Document pDoc)
        {
            List<DocumentContext> vInactiveDocs = Redline.Core.GetInactiveDocumentContexts(pDoc);
            foreach (DocumentContext vInactiveDoc in vInactiveDocs)
            {
                vInactiveDoc.SetData(BOOKMARKS, null);
            }
        }

        /// <summary>
        /// Clears the tree first, so a null context leaves it empty. A cached Bookmarks puts the
        /// same node objects back and restores their scroll offset. Without a cache the outline is
        /// reloaded, built into the tree and snapshotted as a new cache. The finally block
        /// recomputes node locations even on the early return.
        /// </summary>
        private void BuildDisplay(DocumentContext pDocumentContext, Bookmarks pReferenceBookmarks)
        {
            tlView.ClearManualNodes(false);

            try
            {
                if (pDocumentContext == null)
                {
                    return;
                }

                Bookmarks vBookmarks = (Bookmarks)pDocumentContext.GetData(BOOKMARKS);
                if (vBookmarks != null)
                {
                    foreach (TLNode vNode in vBookmarks.TLNodes)
                    {
                        tlView.AddManualNode(vNode);
                    }
                    tlView.VScrollOffset = vBookmarks.ScrollOffset;
                }
                else
                {
                    // When ReloadOutline returns null, an empty cache is still stored, so later
                    // switches to this context do not reload the outline.
                    Outline vOutline = pDocumentContext.Document.DocCatalog.ReloadOutline();
                    List<TLNode> vReferenceTLNodes = null;
                    if (pReferenceBookmarks != null)
                    {
                        vReferenceTLNodes = pReferenceBookmarks.TLNodes;
                    }
                    if (vOutline != null)
                    {
                        BuildDisplay(vOutline, null, new HashSet<int>(), vReferenceTLNodes, null);
                    }

                    vBookmarks = new Bookmarks();
                    // Only top-level nodes go into the cache; their children stay reachable
                    // through them.
                    foreach (TLNode vNode in tlView.Nodes)
                    {
                        vBookmarks.Add(vNode);
                    }
                    vBookmarks.ScrollOffset = tlView.VScrollOffset;
                    pDocumentContext.SetData(BOOKMARKS, vBookmarks);
                }
            }
            finally
            {
                tlView.RebuildLocations(true);
            }
        }

        /// <summary>
        /// Walks one sibling list through First and Next and recurses into each item as an Outline
        /// for its children. The Index set is shared by the whole recursion: meeting an index
        /// already recorded ends this sibling list at once, skipping the remaining siblings and
        /// this level's collapse setting, while negative indexes are never recorded. Reference
        /// nodes pair by position: the nth new item takes the nth old node, whose children guide
        /// the next level and whose Collapsed state is copied.
        /// </summary>
        private void BuildDisplay(Outline pOutline, TLNode pParentTLNode, HashSet<int> pAddedPageIndexes, List<TLNode> pReferenceTLNodeChildren, TLNode pReferenceTLNode)
        {
            int vOutlineChildCount = pOutline.Count;
            int childCounter = 0;

            for (OutlineItem vOutlineItem = pOutline.First; vOutlineItem != null; vOutlineItem = vOutlineItem.Next)
            {
                int vOutlineItemPageIndex = vOutlineItem.Index;
                if (pAddedPageIndexes.Contains(vOutlineItemPageIndex))
                {
                    return;
                }
                if (vOutlineItemPageIndex >= 0)
                {
                    pAddedPageIndexes.Add(vOutlineItemPageIndex);
                }

                TLNode vNode = CreateNode(vOutlineItem);
                List<TLNode> vChildList = null;
                TLNode vReferenceChild = null;
                // When there are fewer old nodes than new items, the extra items get no reference
                // and fall back to the default collapse rule.
                if (pReferenceTLNodeChildren != null && (childCounter < pReferenceTLNodeChildren.Count))
                {
                    vReferenceChild = pReferenceTLNodeChildren[childCounter];
                    vChildList = new List<TLNode>();
                    foreach (TLNode vChildNode in vReferenceChild.Children)
                    {
                        vChildList.Add(vChildNode);
                    }
                }
                if (pParentTLNode == null)
                {
                    tlView.AddManualNode(vNode);
                }
                else
                {
                    pParentTLNode.AddChild(vNode);
                }
                BuildDisplay(vOutlineItem, vNode, pAddedPageIndexes, vChildList, vReferenceChild);
                childCounter++;
            }
            // A reference node's state wins. Otherwise a parent is collapsed only when its outline
            // has no children, so new entries with children start expanded.
            if (pReferenceTLNode != null)
            {
                pParentTLNode.SetCollapse(pReferenceTLNode.Collapsed);
            }
            else if (pParentTLNode != null)
            {
                pParentTLNode.SetCollapse(vOutlineChildCount <= 0);
            }
        }

        /// <summary>
        /// Each node gets one TLSubItemBookmark for display and keeps the OutlineItem in Tag, which
        /// the selection handler and DoAction read back.
        /// </summary>
        public TLNode CreateNode(OutlineItem pOutlineItem)
        {
            TLNode vNode = new TLNode();
            vNode.AddSubItem(new TLSubItemBookmark2(pOutlineItem));
            vNode.Tag = pOutlineItem;
            return vNode;
        }

        public void RebuildOutline(Document pDoc)
        {
            // When an action was cancelled no rebuild happens; otherwise the old nodes are passed
            // as reference bookmarks.
            if (!m_bCancelledAction)
            {
                // No-op when no DocumentContext is found for pDoc.
                DocumentContext vDocumentContext = Redline.Core.FindDocumentContext(pDoc);
                if (vDocumentContext != null)
                {
                    RebuildOutline(vDocumentContext, true);
                }
            }
        }

        public void RebuildOutline(Document pDoc, bool pUseReferenceBookmarks)
        {
            DocumentContext vDocumentContext = Redline.Core.FindDocumentContext(pDoc);
            if (vDocumentContext != null)
            {
                RebuildOutline(vDocumentContext, pUseReferenceBookmarks);
            }
        }

        /// <summary>
        /// The cache is read before being cleared, since BuildDisplay builds from the outline only
        /// when the context holds no Bookmarks. The old cache then serves as the layout reference,
        /// and its scroll offset is reapplied to the view afterwards.
        /// </summary>
        public void RebuildOutline(DocumentContext pDocumentContext, bool pUseReferenceBookmarks)
        {
            if (pDocumentContext != null)
            {
                if (OnBeforeRebuildOutline != null)
                {
                    OnBeforeRebuildOutline();
                }

                Bookmarks vBookmarks = null;
                if (pUseReferenceBookmarks)
                {
                    vBookmarks = pDocumentContext.GetData(BOOKMARKS) as Bookmarks;
                }

                pDocumentContext.SetData(BOOKMARKS, null);
                BuildDisplay(pDocumentContext, vBookmarks);
                if (vBookmarks != null)
                {
                    tlView.VScrollOffset = vBookmarks.ScrollOffset;
                }

                RefreshDisplay();
            }
        }

        public void DoAction()
        {
            DoAction(SelectedNode);
        }

        /// <summary>
        /// A destination is preferred and is followed at the active context's scale. Without one,
        /// the item's Action runs with no event, except JavaScript actions, which need the
        /// document's JavaScript context and get a Bookmark_MouseUp event with a zero Target; when
        /// that context is missing, nothing runs. With no active context nothing happens either
        /// way.
        /// </summary>
        private void DoAction(TLNode pNode)
        {
            if (pNode != null)
            {
                OutlineItem vOutlineItem = pNode.Tag as OutlineItem;
                Destination vDestination = vOutlineItem.Destination;
                if (vDestination != null)
                {
                    DocumentContext vDocumentContext = Redline.Core.ActiveDocumentContext;
                    if (vDocumentContext != null)
                    {
                        Redline.Core.DoDestination(vDestination, vDocumentContext.Scale);
                    }
                }
                else
                {
                    DocumentContext vDocumentContext = Redline.Core.ActiveDocumentContext;
                    if (vDocumentContext != null)
                    {
                        AAction vAction = vOutlineItem.Action;
                        JavaScriptEvent vJavaScriptEvent = null;
                        if (vAction is ActionJavaScript)
                        {
                            AJavaScriptContext vJavaScriptContext = vDocumentContext.Document.JavaScriptContext;
                            if (vJavaScriptContext == null)
                            {
                                return;
                            }
                            vJavaScriptEvent = new JavaScriptEvent(vJavaScriptContext, EventTypeEnu.Bookmark_MouseUp);
                            vJavaScriptEvent.Target = IntPtr.Zero;
                        }
                        Redline.Core.DoAction(vAction, vJavaScriptEvent, false);
                    }
                }
            }
        }

        /// <summary>
        /// Stops the timer so the action runs once, then acts on the selection current at tick
        /// time, which may differ from the one that armed the timer.
        /// </summary>
        private void OnActionTimerTick(object sender, EventArgs e)
        {
            m_oActionTimer.Enabled = false;
            TLNode vNode = SelectedNode;
            if (vNode != null)
            {
                DoAction(vNode);
                RefreshDisplay();
            }
        }

        #region ICollapsePanelContainer Members

        /// <summary>
        /// Fixed answers for ICollapsePanelContainer: background drawn beyond headers, and no
        /// header or top offset.
        /// </summary>
        public bool BackgroundInHeadersOnly
        {
            get { return false; }
        }

        public int GetHeaderOffset(CollapsePanel pCollapsePanel)
        {
            return 0;
        }

        public int TopOffset
        {
            get { return 0; }
        }
        #endregion

        private void btnExpand_Click(object sender, EventArgs e)
        {
            tlView.UnCollapseAll();
        }

        private void btnCollapse_Click(object sender, EventArgs e)
        {
            tlView.CollapseAll();
        }

        /// <summary>
        /// Per-context cache of the built tree: the top-level TLNode objects and the view's scroll
        /// offset. Clone copies each listed node through its own Clone and keeps the offset.
        /// </summary>
        internal class Bookmarks : ICloneable
        {
            private List<TreeNode> m_oList;
            private List<TLNode> m_oTLNodeList;
            private int m_iScrollOffset;

            public Bookmarks()
            {
                m_oList = new List<TreeNode>();
                m_oTLNodeList = new List<TLNode>();
                m_iScrollOffset = 0;
            }

            private Bookmarks(Bookmarks pCloneSource)
            {
                m_oList = new List<TreeNode>();
                foreach (TreeNode vNode in pCloneSource.m_oList)
                {
                    m_oList.Add((TreeNode)vNode.Clone());
                }
                m_oTLNodeList = new List<TLNode>();
                foreach (TLNode vTLNode in pCloneSource.m_oTLNodeList)
                {
                    m_oTLNodeList.Add((TLNode)vTLNode.Clone());
                }
                m_iScrollOffset = pCloneSource.m_iScrollOffset;
            }

            public void Add(TreeNode pTreeNode)
            {
                m_oList.Add(pTreeNode);
            }

            public void Add(TLNode pTLNode)
            {
                m_oTLNodeList.Add(pTLNode);
            }

            public List<TreeNode> TreeNodes
            {
                get
                {
                    return m_oList;
                }
            }

            public List<TLNode> TLNodes
            {
                get
                {
                    return m_oTLNodeList;
                }
            }

            public int ScrollOffset
            {
                get
                {
                    return m_iScrollOffset;
                }
                set
                {
                    m_iScrollOffset = value;
                }
            }

            #region ICloneable Members

            public object Clone()
            {
                return new Bookmarks(this);
            }

            #endregion
        }

        /// <summary>
        /// Draws one bookmark: a font chosen from the item's flags, the item's color, a marker when
        /// its target page is active, and drop indicators during a drag.
        /// </summary>
        public class TLSubItemBookmark : TLSubItemTextbox
        {
            public enum DragTargetEnum
            { 
                None, 
                Child, 
                Sibling,
                Phantom,
            };

            private OutlineItem m_oOutlineItem;
            private Font m_oFont;
            private BBColor? m_oColor;

            /// <summary>
            /// Selects which drop indicator PostPaint draws; None draws nothing.
            /// </summary>
            private DragTargetEnum m_oDragTarget;

            public TLSubItemBookmark(OutlineItem pOutlineItem)
                : base(String.Empty, false)
            {
                m_oOutlineItem = pOutlineItem;
                m_oFont = null;
                m_oColor = null;

                m_oDragTarget = DragTargetEnum.None;
               
                Initialize();
            }

            /// <summary>
            /// Re-reads color, font and title from the outline item. Flags outside the four cases
            /// leave m_oFont unchanged, which is null on the first call. A title containing a
            /// newline turns on multiline drawing; a null title leaves that flag as it was.
            /// </summary>
            public void Initialize()
            {
                m_oColor = m_oOutlineItem.Color;
                switch (m_oOutlineItem.Flags)
                {
                    case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.Regular:
                        m_oFont = m_oNormalFont;
                        break;
                    case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.Bold:
                        m_oFont = m_oBoldFont;
                        break;
                    case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.Italic:
                        m_oFont = m_oItalicFont;
                        break;
                    case Mirilix.Types.Core.Enums.OutlineItemFlagEnu.ItalicBold:
                        m_oFont = m_oBoldItalicFont;
                        break;
                }
                m_sText = m_oOutlineItem.Title;
                if (m_sText != null)
                {
                    m_bMultiline = m_sText.Contains("\n");
                }
            }

            public OutlineItem OutlineItem
            {
                get
                {
                    return m_oOutlineItem;
                }
            }

            public DragTargetEnum DragTarget
            {
                get
                {
                    return m_oDragTarget;
                }
                set
                {
                    m_oDragTarget = value;
                }
            }

            /// <summary>
            /// Uses the item's color unless it is missing or exactly black by ARGB; in those cases
            /// it takes the parent's color, so black items follow the theme.
            /// </summary>
            protected override Color GetTextColor(bool pActive)
            {
                if (m_oColor != null)
                {
                    BBColor vColor = m_oColor.Value;
                    if (vColor.ToArgb() == BBColor.Black.ToArgb())
                    {
                        return m_oParent.GetTextColor(pActive);
                    }
                    return m_oColor.Value.ToGDIColor(); ;
                }
                return m_oParent.GetTextColor(pActive);
            }

            protected override Font Font
            {
                get
                {
                    return m_oFont;
                }
            }

            /// <summary>
            /// Draws a dotted line with a size-4 triangle at its start. Child runs along the bottom
            /// edge indented by StandardTextHeight, Sibling along the full bottom edge, Phantom 2
            /// px below the top. For a rectangle (10,20,100,16), y is 36, and a Child line runs
            /// from 10 plus the text height to 110.
            /// </summary>
            public override void PostPaint(Graphics g)
            {
                const int triSize = 4;
                Rectangle vRectangle = Rectangle;
                int y = vRectangle.Y + vRectangle.Height;
                switch (m_oDragTarget)
                {
                    case DragTargetEnum.Child:
                        Pen vBlackDashPen = new Pen(Color.Black, 1.0f);
                        vBlackDashPen.DashStyle = DashStyle.Dot;
                        g.DrawLine(vBlackDashPen, vRectangle.X + m_oTLView.StandardTextHeight, y, vRectangle.X + vRectangle.Width, y);
                        vBlackDashPen.Dispose();
                        DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Right, new Point(vRectangle.X + m_oTLView.StandardTextHeight, y), triSize);
                        break;

                    case DragTargetEnum.Sibling:
                        vBlackDashPen = new Pen(Color.Black, 1.0f);
                        vBlackDashPen.DashStyle = DashStyle.Dot;
                        g.DrawLine(vBlackDashPen, vRectangle.X, y, vRectangle.X + vRectangle.Width, y);
                        vBlackDashPen.Dispose();
                        DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Right, new Point(vRectangle.X, y), triSize);
                        break;

                    case DragTargetEnum.Phantom:
                        vBlackDashPen = new Pen(Color.Black, 1.0f);
                        vBlackDashPen.DashStyle = DashStyle.Dot;
                        g.DrawLine(vBlackDashPen, vRectangle.X, vRectangle.Y + 2, vRectangle.X + vRectangle.Width, vRectangle.Y + 2);
                        vBlackDashPen.Dispose();
                        DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Right, new Point(vRectangle.X, vRectangle.Y + 2), triSize);
                        break;
                }
            }

            /// <summary>
            /// When the active page is the item's target page, the text area loses
            /// StandardTextHeight of width and a left-pointing size-6 triangle is drawn in that
            /// space at mid height. For width 200 and text height 16, the text gets 184 px and the
            /// triangle point sits at X+190.
            /// </summary>
            protected override void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pWordWrap, bool pAllowMultiline, bool pPopup)
            {
                bool vActivePage = false;
                Rectangle vRectangle = pRectangle;

                Mirilix.Framework.View.DocumentContext vDocumentContext = Redline.Core.ActiveDocumentContext;
                if (vDocumentContext != null)
                {
                    if (vDocumentContext.ActivePage == m_oOutlineItem.TargetPage)
                    {
                        vActivePage = true;
                        vRectangle = new Rectangle(vRectangle.X, vRectangle.Y, vRectangle.Width - m_oTLView.StandardTextHeight, vRectangle.Height);
                    }
                }

                base.DoPaint(g, vRectangle, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);

                const int triSize = 6;
                if (vActivePage)
                {
                    DrawingUtil.DrawTriangle(g, ColorUtil.BB_COLOR_TABLE.ForeColor, TriangleDirectionEnu.Left, new Point(vRectangle.X + vRectangle.Width + triSize, vRectangle.Y + vRectangle.Height/2), triSize);
                }
            }

            /// <summary>
            /// The constructor re-reads the outline item; the source's layout, view, font and color
            /// are then copied over it. The parent is left null so that the clone can be attached
            /// to another node.
            /// </summary>
            public override ATLSubItem Clone()
            {
                TLSubItemBookmark vClone = new TLSubItemBookmark(m_oOutlineItem);
                vClone.m_oTLView = m_oTLView;
                vClone.m_oParent = null;
                vClone.m_oLocation = m_oLocation;
                vClone.m_iWidth = m_iWidth;
                vClone.m_bReadOnly = m_bReadOnly;
                vClone.m_oColumn = m_oColumn;
                vClone.m_oFont = m_oFont;
                vClone.m_oColor = m_oColor;
                return vClone;
            }
        }
    }
}
