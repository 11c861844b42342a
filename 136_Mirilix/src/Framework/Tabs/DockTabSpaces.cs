/*
 * Shows the spaces of the active document as a docked tree with one top-level tree per page, and
 * keeps that tree, the spaces' Selected flags and the main view in step. Document and core events
 * either rebuild the whole tree through BuildTreeViewFromDocumentContext or patch single nodes,
 * and node lookups match each node's Tag against the space or page object. Selection made in the
 * tree is copied onto every space's Selected flag, raised through OnSelectedSpacesChanged, and
 * followed by a view refresh. The nested sub-item draws a hover button at the right end of each
 * space row. The mouse handlers track the one row under the pointer so the button is drawn only
 * there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Core.Graphics;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;
using DradeZa.Spaces;
using DradeZa;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using DradeZa.Security;
using Mirilix.Framework.View.Input;
using Mirilix.Framework.View.Input.Select;

namespace Mirilix.Framework.Tabs
{
    /// <summary>
    /// Docked tab holding a single TLView. The constructor must run InitializeComponent before it
    /// sets grouping, sorting and handlers, because the designer code assigns SortChildren and
    /// ChildrenSortComparison values that the constructor then replaces.
    /// </summary>
    public class DockTabSpaces : DockTab
    {

        #region Embedded Classes
        /// <summary>
        /// Receives the set of spaces that is selected after a tree selection change.
        /// </summary>
        public delegate void SpaceHashHandler(HashSet<Space> pSpaces);

        /// <summary>
        /// Text sub-item for a space row that reserves a square cell at the right end of the row
        /// and draws an icon there while the row is hovered or IsInProcess is set.
        /// </summary>
        public class TLSubItemSpace : TLSubItemTextbox
        {
            /// <summary>
            /// Shared by every instance, so the icon image is loaded once for all rows.
            /// </summary>
            private static Image ICON = Resources.hyperlink_16x16;
            /// <summary>
            /// Set by MouseEnter and cleared by MouseLeave. While true, PostPaint draws the icon
            /// and DoPaint narrows the text.
            /// </summary>
            private bool m_bMouseOver;
            /// <summary>
            /// Last pointer position passed to MouseMove, in the tree's client coordinates.
            /// </summary>
            private Point m_oMousePoint;

            /// <summary>
            /// Private holding variable for IsOverButton
            /// </summary>
            private bool m_bIsOverButton;

            /// <summary>
            /// Private holding variable for IsInProcess
            /// </summary>
            private bool m_bIsInProcess;

            #region Constructors

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="txt">String to display</param>
            public TLSubItemSpace(String txt) : base(txt, false)
            {
                // A new row starts with no hover and no pending action, so nothing is drawn in the
                // icon cell until the mouse handlers call in.
                IsOverButton = false;
                m_bMouseOver = false;
                IsInProcess = false;
            }
            #endregion

            /// <summary>
            /// Called by the owning tab when the pointer moves onto this row.
            /// </summary>
            public void MouseEnter()
            {
                m_bMouseOver = true;
            }

            /// <summary>
            /// Clears the button hover as well, so the frame is not drawn again when the pointer
            /// comes back onto the row away from the button.
            /// </summary>
            public void MouseLeave()
            {
                m_bMouseOver = false;
                IsOverButton = false;
            }

            /// <summary>
            /// Returns true only when the pointer crosses the button's edge. For example, moving
            /// from the text onto the button turns IsOverButton from false to true and returns
            /// true. Further moves inside the button return false, so the caller can skip the
            /// repaint.
            /// </summary>
            public bool MouseMove(Point pPoint)
            {
                m_oMousePoint = pPoint;
                bool bRefreshNeeded = false;
                if (GetHyperlinkButtonRect(Rectangle).Contains(m_oMousePoint))
                {
                    bRefreshNeeded = true;
                }

                if (bRefreshNeeded != IsOverButton)
                {
                    IsOverButton = bRefreshNeeded;
                    return true;
                }

                return false;
            }

            /// <summary>
            /// The space is read from the owning node's Tag, which CreateTLSpace sets. The result
            /// is null when the tag is not a Space.
            /// </summary>
            public Space Space
            {
                get { return Parent.Tag as Space; }
            }

            /// <summary>
            /// Call when this TLSubItem needs to be drawn.  Do not call this function directly.
            /// </summary>
            /// <param name="g">Graphics object in which to draw</param>
            public override void PostPaint(Graphics g)
            {
                // IsInProcess keeps the icon visible after the pointer has left the row.
                if (m_bMouseOver || IsInProcess)
                {
                    Rectangle oRec = Rectangle;
                    Rectangle oIconRect = GetHyperlinkButtonRect(oRec);

                    // The selection-colored frame marks the button as hot, either under the
                    // pointer or while an action is running.
                    if (IsOverButton || IsInProcess)
                    {
                        g.DrawRectangle(ColorUtil.BB_COLOR_TABLE.PenSelectionAlternate, oIconRect);
                    }

                    g.DrawImage(ICON, oIconRect);
                }
            }

            /// <summary>
            /// Shrinks the text area by one row height so the text does not run under the icon
            /// cell. With a 200x24 rectangle, the text gets 176 pixels and ends where the square
            /// cell begins.
            /// </summary>
            protected override void DoPaint(System.Drawing.Graphics g, System.Drawing.Rectangle pRectangle, System.Drawing.Color pForeColor, bool pActive, bool pWordWrap, bool pAllowMultiline, bool pPopup)
            {
                // We adjust the width of the text rect to account for the trace icon if we are rendering it.
                if (m_bMouseOver || IsInProcess)
                {
                    pRectangle = new System.Drawing.Rectangle(pRectangle.X, pRectangle.Y, pRectangle.Width - pRectangle.Height, pRectangle.Height);
                }

                base.DoPaint(g, pRectangle, pForeColor, pActive, pWordWrap, pAllowMultiline, pPopup);
            }

            /// <summary>
            /// Rectangle to render and hit-test the hyperlink button.
            /// </summary>
            /// <param name="r">This item's bounding rectangle.</param>
            /// <returns></returns>
            private Rectangle GetHyperlinkButtonRect(Rectangle r)
            {
                // The same rectangle serves both drawing and hit-testing in MouseMove, so the
                // visible button and the clickable area always match. For a row at X=10, Y=20,
                // width 200 and height 24, with a 16x16 image size, the result is
                // X=10+200-24+4=190, Y=20+4=24, and the size is 16x16. The width is used for both
                // sides, so the button stays square.
                Size sz = FormsUtil.ImageScalingSizeSmall;
                return new Rectangle(r.X + r.Width - r.Height + (r.Height - sz.Height) / 2, r.Y + (r.Height - sz.Height) / 2, sz.Width, sz.Width);
            }

            /// <summary>
            /// Gets/sets a flag indicating whether the mouse pointer is over the render/click area of the hyperlink button.
            /// </summary>
            public bool IsOverButton
            {
                get { return m_bIsOverButton; }
                set { m_bIsOverButton = value; }
            }

            /// <summary>
            /// Set from outside this class to keep the icon drawn and framed while an action on
            /// this space runs.
            /// </summary>
            public bool IsInProcess
            {
                get { return m_bIsInProcess; }
                set { m_bIsInProcess = value; }
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Raised from OnItemSelectionCommitted with the full set of spaces selected after the
        /// change.
        /// </summary>
        public event SpaceHashHandler OnSelectedSpacesChanged;
        /// <summary>
        /// Raised at the start of each full rebuild, before the existing page trees are cleared.
        /// </summary>
        public event DradeZa.Handler OnBeforeBuildTree;
        /// <summary>
        /// Raised on right-click just before the context menu is shown, so handlers can adjust menu
        /// items first.
        /// </summary>
        public event DradeZa.Handler OnBeforeContextMenuShow;
        #endregion

        #region Private Variables
        /// <summary>
        /// Snapshot entry of the context menu. It is null until BuildContextMenu runs, and a
        /// right-click relies on it being set.
        /// </summary>
        private ToolStripMenuItem m_oContextSnapshot;
        /// <summary>
        /// The one space sub-item currently under the pointer, or null. Keeping one reference lets
        /// the handlers send MouseLeave to the previous row when the pointer moves on.
        /// </summary>
        private TLSubItemSpace m_oMouseNode;
        private System.ComponentModel.IContainer components;
        private Mirilix.Utilities.GUI.TreeListView.TLView tlView;
        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public DockTabSpaces()
        {
            this.InitializeComponent();

            // Page trees are supplied by hand through AddManualNode, and the header is hidden
            // because there is only one column.
            tlView.GroupStyle = TLView.GroupStyleEnum.Manual;
            tlView.AllowTreeSelection = false;
            tlView.ShowHeader = false;
            tlView.SortChildren = true;

            tlView.AddColumn(new TLColumn("Space", 200, true, false));
            tlView.ActiveColumnIndex = 0;
            tlView.UpdateUITheme();

            tlView.OnSelectedNodesChanged += new TLView.TLNodeListMethodHandler(OnItemSelectionCommitted);
            tlView.OnKeyUpExtra += new KeyEventHandler(OnTreeKeyUp);
            tlView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(OnTreeSubItemMouseDown);
            tlView.OnBeforeMouseWheel += new TLView.MouseEventBoolHandler(OnBeforeMouseWheel);

            // Hover tracking uses the plain control mouse events. PostPaint must be on for
            // TLSubItemSpace.PostPaint to draw the hover icon.
            tlView.MouseMove += new MouseEventHandler(OnSpaceMouseMove);
            tlView.MouseLeave += new EventHandler(OnSpaceMouseLeave);
            tlView.PostPaint = true;

            // Sorts page trees by page index instead of by label text.
            tlView.ChildrenSortComparison = SortChildren;


            // When Redline.Core is null, the tab gets no document notifications and Dispose skips
            // the matching removals.
            if (Redline.Core != null)
            {
                Redline.Core.OnDocumentContextSwitch += new HandlerDocumentContext(OnCoreDocContextSwitch);
                Redline.Core.OnBeforeDocumentContextClose += new HandlerDocumentContext(OnCoreBeforeDocumentContextClose);
                Redline.Core.OnBeforeDocumentContextSwitch += new HandlerDocumentContext2(OnCoreBeforeDocContextSwitch);
                Redline.Core.Documents.OnDocRebuild += new DradeZa.HandlerDocument(OnRebuild);
                Redline.Core.Documents.OnDocSaved += new DradeZa.HandlerDocument(OnDocSaved);
                Redline.Core.Documents.OnSpaceAdded += new HandlerSpace(OnSpaceAdded);
                Redline.Core.Documents.OnSpaceDeleted += new HandlerSpace(OnSpaceDeleted);
                Redline.Core.Documents.OnSpaceEdited += new HandlerSpace(OnSpaceEdited);
                Redline.Core.Documents.OnSpaceParentUpdated += new HandlerSpace(OnSpaceParentUpdated);
                Redline.Core.OnSpacesUpdate += new DradeZa.HandlerDocument(OnSpacesUpdate);
            }
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the SpaceTreeView's TLView.
        /// </summary>
        public TLView TLView
        {
            get { return tlView; }
        }

        /// <summary>
        /// Gets the node under the mouse.
        /// </summary>
        public TLSubItemSpace MouseNode
        {
            get { return m_oMouseNode; }
        }

        #region Misc Properties
        /// <summary>
        /// Flag defining whether spaces can be edited (i.e. dragged) in the Active Document Context.
        /// </summary>
        public static bool CanEditSpaces
        {
            get
            {
                // No active context means there is nothing to edit, so the result is false.
                DocumentContext context = Redline.Core.ActiveDocumentContext;
                if (context == null)
                {
                    return false;
                }
                DradeZa.Document doc = context.Document;
                bool bHaveDoc = doc != null;
                // Without a document the flags default to SECURITY_FLAGS_NONE and the document
                // counts as not remote.
                bool bRemote = bHaveDoc ? doc.IsRemote : false;
                DocSecurityFlags flags = bHaveDoc ? doc.DocSecurityFlags : DocSecurityFlags.SECURITY_FLAGS_NONE;

                // By C# precedence this is (!bRemote && CanComment) || CanEdit. Edit permission
                // alone is enough, while comment permission counts only for a document that is not
                // remote.
                return !bRemote && flags.CanComment || flags.CanEdit;
            }
        }


        /// <summary>
        /// Gets whether any item in the tree is selected
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return tlView.SelectedNode != null;
            }
        }

        #endregion

        #endregion

        #region Event Handlers

        /// <summary>
        /// Clears hover state when the pointer leaves the whole tree, because the per-node tracking
        /// in OnSpaceMouseMove no longer receives moves.
        /// </summary>
        private void OnSpaceMouseLeave(object sender, EventArgs e)
        {
            if (m_oMouseNode != null)
            {
                m_oMouseNode.MouseLeave();
                m_oMouseNode = null;
                tlView.Invalidate(true);
            }
        }

        /// <summary>
        /// Tracks which space row and which button the pointer is over. It repaints only when the
        /// hovered row changes or the button hover flips.
        /// </summary>
        private void OnSpaceMouseMove(object sender, MouseEventArgs e)
        {
            Document document = Redline.Core.ActiveDocument;
            if (document == null)
            {
                return;
            }

            DocSecurityFlags sec = document.DocSecurityFlags;
            // Both edit and remote-save permission are needed. Without them, hover tracking stops
            // and no icon appears.
            if (!sec.CanEdit || !sec.CanSaveRemote)
            {
                // Read-only can't drag.
                return;
            }

            bool bInvalidate = false;
            TLView.MouseNodePositionEnum position;
            TLNode node = tlView.FindNodeFromPoint(e.Location, out position);
            // Only these two node positions count as being over a row. Any other result drops the
            // current hover in the else branch.
            if (position == TLView.MouseNodePositionEnum.FirstHalf || position == TLView.MouseNodePositionEnum.LastHalf)
            {
                // The cast gives null for rows whose first sub-item is not a space item, such as
                // page tree headers. Those rows then clear the hover.
                TLSubItemSpace oNewMouse = node.GetSubItem(0) as TLSubItemSpace;

                // The previous row is told first, so at most one row draws its icon at a time.
                if (m_oMouseNode != oNewMouse)
                {
                    bInvalidate = true;
                    if (m_oMouseNode != null)
                    {
                        m_oMouseNode.MouseLeave();
                    }
                    m_oMouseNode = oNewMouse;
                    if (m_oMouseNode != null)
                    {
                        m_oMouseNode.MouseEnter();
                    }
                }

                if (m_oMouseNode != null)
                {
                    if (m_oMouseNode.MouseMove(e.Location))
                    {
                        bInvalidate = true;
                    }
                }
            }
            else
            {
                if (m_oMouseNode != null)
                {
                    bInvalidate = true;
                    m_oMouseNode.MouseLeave();
                    m_oMouseNode = null;
                }
            }

            if (bInvalidate)
            {
                tlView.Invalidate(true);
            }
        }

        /// <summary>
        /// Page trees are ordered by page index, so page 2 sorts before page 10 whatever their
        /// labels say. Rows whose parent tags are not both pages, such as spaces, fall back to the
        /// sub-item's own comparison.
        /// </summary>
        private int SortChildren(ATLSubItem a, ATLSubItem b)
        {
            Page pageA = a.Parent.Tag as Page;
            Page pageB = b.Parent.Tag as Page;
            if (pageA != null && pageB != null)
            {
                return pageA.Index.CompareTo(pageB.Index);
            }

            return a.CompareTo(b);
        }

        #endregion

        #region Virtual Methods

        /// <summary>
        /// When the tab is created while a document is already open, the tree is built at once
        /// instead of waiting for the next context switch.
        /// </summary>
        public override void Initialize(String pKey, String pText, ADockTabExtender pExtender)
        {
            base.Initialize(pKey, pText, pExtender);

            DocumentContext oContext = Redline.Core.ActiveDocumentContext;
            if (oContext != null)
            {
                BuildTreeViewFromDocumentContext(oContext);
            }
        }

        protected override void OnColorUpdate()
        {
            base.OnColorUpdate();

            // Update the Space tree's color scheme
            tlView.UpdateUITheme();
        }

        #region Event Handlers

        /// <summary>
        /// Returning true lets TLView scroll. The point is converted from tree coordinates to this
        /// tab's coordinates through screen space, and when it falls outside the tab the wheel goes
        /// to the input manager and false stops TLView from handling it.
        /// </summary>
        private bool OnBeforeMouseWheel(object pSender, MouseEventArgs e)
        {
            Point screenPoint = tlView.PointToScreen(e.Location);
            screenPoint = this.PointToClient(screenPoint);
            if (this.ClientRectangle.Contains(screenPoint))
            {
                // Let TLView handle it.
                return true;
            }

            // Else, pass through to DockTab.
            Redline.Core.InputManager.MouseWheel(tlView, e);
            return false;
        }

        /// <summary>
        /// The wheel event may come from another control, so its location is moved from the
        /// sender's client space into the tree's client space before the tree scrolls.
        /// </summary>
        public override void OnMouseWheel(object sender, MouseEventArgs e)
        {
            Control control = sender as Control;
            if (control != null)
            {
                Point screenPoint = control.PointToScreen(e.Location);
                Point clientPoint = tlView.PointToClient(screenPoint);
                e = new MouseEventArgs(e.Button, e.Clicks, clientPoint.X, clientPoint.Y, e.Delta);
            }
            tlView.DoMouseWheel(tlView, e);
        }

        /// <summary>
        /// Call when this Tab receives a KeyDown Event.
        /// </summary>
        /// <param name="sender">TreeList that called this event</param>
        /// <param name="e">KeyEventArgs of this event</param>
        protected override void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        /// <summary>
        /// Call when this Tab receives a KeyUp Event.
        /// </summary>
        /// <param name="sender">TreeList that called this event</param>
        /// <param name="e">KeyEventArgs of this event</param>
        protected override void OnKeyUp(object sender, KeyEventArgs e)
        {
            // handled by TreeList event handler
        }

        /// <summary>
        /// Call when this Tab receives a KeyPress Event.
        /// </summary>
        /// <param name="sender">TreeList that called this event</param>
        /// <param name="e">KeyPressEventArgs of this event</param>
        protected override void OnKeyPress(object sender, KeyPressEventArgs e)
        {
        }

        #endregion
        #region TreeView event handlers
        /// <summary>
        /// This function detects when the item selection has changed
        /// and then function will synchronize the rest of Redline
        /// </summary>
        /// <param name="pNodes">The new selection</param>
        /// <param name="pChange">The type of change</param>
        private void OnItemSelectionCommitted(List<TLNode> pNodes, TLView.ChangeMethodEnum pChange)
        {
            // The selection is applied only to the active document, so nothing happens when no
            // document is open.
            DocumentContext context = Redline.Core.ActiveDocumentContext;
            if (context == null)
            {
                return;
            }

            // RemoveDifferentPageSpace edits pNodes in place, so the set built below uses the
            // trimmed list.
            if (ContainsSpaceOnDifferentPage(context, pNodes))
            {
                RemoveDifferentPageSpace(pNodes, context.ActivePage);
            }

            // Convert node list to hash set for faster Contains() calls.
            HashSet<Space> selected = new HashSet<Space>();
            foreach (TLNode node in pNodes)
            {
                selected.Add(node.Tag as Space);
            }

            // Update Space.Selected flags
            Document doc = context.Document;
            // Every space on every page is visited, so spaces missing from the set get Selected
            // set to false. The flags then match the set exactly, not just the spaces that
            // changed.
            foreach (Page page in doc.DocCatalog.Pages)
            {
                foreach (Space space in page.Spaces)
                {
                    UpdateSpaceSelectStateRecursively(space, selected);
                }
            }

            // Notify handlers for selection change
            if (OnSelectedSpacesChanged != null)
            {
                OnSelectedSpacesChanged(selected);
            }


            // Force repaint to highlight new selection.
            Redline.Core.DoViewRefresh();
        }

        /// <summary>
        /// Returns true on the first node whose space belongs to a page other than the active one.
        /// An empty list gives false.
        /// </summary>
        private static bool ContainsSpaceOnDifferentPage(DocumentContext context, List<TLNode> nodes)
        {
            Page page = context.ActivePage;
            foreach (TLNode node in nodes)
            {
                Space pSpace = node.Tag as Space;
                if (pSpace.Page != page)
                {
                    return true;
                }
            }

            return false;
        }

        private void RemoveDifferentPageSpace(List<TLNode> pNodes, Page pPage)
        {
            // Nodes are gathered first and removed in a second pass, because removing from pNodes
            // while it is being enumerated would throw.
            List<TLNode> oNodesToRemove = new List<TLNode>();
            foreach (TLNode node in pNodes)
            {
                Space pSpace = node.Tag as Space;
                if (pSpace.Page == pPage)
                {
                    oNodesToRemove.Add(node);
                }
            }
            foreach (TLNode node in oNodesToRemove)
            {
                // The highlight is dropped along with the node so the tree does not keep
                // highlighting a row that is no longer in the selection.
                if (tlView.HighlightNode == node)
                {
                    tlView.HighlightNode = null;
                }
                pNodes.Remove(node);
            }
        }

        /// <summary>
        /// A new set is built on each call, so callers can change it without touching the tree's
        /// selection.
        /// </summary>
        public HashSet<Space> GetSelectedSpaces()
        {
            HashSet<Space> oReturnList = new HashSet<Space>();
            foreach (TLNode node in tlView.SelectedNodes)
            {
                oReturnList.Add(node.Tag as Space);
            }
            return oReturnList;
        }

        /// <summary>
        /// Clears the spaces' flags before clearing the tree's selection, since the node list being
        /// enumerated comes from that selection.
        /// </summary>
        public void ClearSelected()
        {
            foreach (TLNode node in tlView.SelectedNodes)
            {
                (node.Tag as Space).Selected = false;
            }
            tlView.UpdateSelectedNodes(null, false);
            tlView.Invalidate();
        }

        /// <summary>
        /// Toggles one space in a multi-selection. A space already in the tree's selection is
        /// unselected, and any other space is added. Its Selected flag is changed in step with the
        /// node, and the tree and main view are then redrawn. A space with no node in the tree is
        /// left unchanged.
        /// </summary>
        public void ProcessMultiSelectSpace(Space pSpace)
        {
            if (pSpace == null)
            {
                return;
            }

            bool bIsAlreadySelected = false;
            foreach (TLNode node in tlView.SelectedNodes)
            {
                Space pNodeSpace = node.Tag as Space;
                if (pNodeSpace == pSpace)
                {
                    bIsAlreadySelected = true;
                    break;
                }
            }

            if (bIsAlreadySelected)
            {
                TLNode oUnSelectNode = FindTLNode(pSpace);
                if (oUnSelectNode != null)
                {
                    tlView.UnselectNode(oUnSelectNode, false);
                    pSpace.Selected = false;
                }
            }
            else
            {
                TLNode oSelectNode = FindTLNode(pSpace);
                if (oSelectNode != null)
                {
                    tlView.UpdateSelectedNode(oSelectNode, false);
                    pSpace.Selected = true;
                }
            }

            tlView.Invalidate();

            Redline.Core.DoViewRefresh();
        }

        /// <summary>
        /// Adds pSpace to the list when it is selected and does not look below it. Otherwise it
        /// recurses into the children. If A is selected and its child B is also selected, only A is
        /// added, so the list holds the topmost selected spaces.
        /// </summary>
        public void ProcessFindSelectedSpaces(Space pSpace, List<Space> pSelectedSpaces)
        {
            if (pSpace.Selected)
            {
                pSelectedSpaces.Add(pSpace);
                return;
            }

            foreach (Space space in pSpace)
            {
                ProcessFindSelectedSpaces(space, pSelectedSpaces);
            }
        }

        private TLNode FindTLNode(Space pSpace)
        {
            foreach (TLNode page in tlView.Nodes)
            {
                foreach (TLNode child in page.Children)
                {
                    TLNode oNode = FindNodeRecursx(page, pSpace);
                    if (oNode != null)
                        return oNode;
                }
            }

            return null;
        }

        /// <summary>
        /// Depth-first search that returns the first node in pTLNode's subtree, including pTLNode
        /// itself, whose Tag is pSpace, or null.
        /// </summary>
        private TLNode FindNodeRecursx(TLNode pTLNode, Space pSpace)
        {
            if (pTLNode.Tag == pSpace)
            {
                return pTLNode;
            }

            foreach (TLNode child in pTLNode.Children)
            {
                TLNode oNode = FindNodeRecursx(child, pSpace);
                if (oNode != null)
                    return oNode;
            }
            return null;
        }


        /// <summary>
        /// Returns the first selected node's space, or null when nothing is selected.
        /// </summary>
        public Space SelectedSpace
        {
            get
            {
                TLNode oNode = tlView.SelectedNode;
                if (oNode != null)
                {
                    return oNode.Tag as Space;
                }

                return null;
            }
            set
            {
                // Setting a space that is already selected changes nothing. Null or an unselected
                // space clears the tree selection and then selects the matching node.
                if (value == null || !value.Selected)
                {
                    tlView.UpdateSelectedNodes(null, false);
                    SelectActiveSpaceRecursively(value);

                    tlView.Invalidate();

                    Redline.Core.DoViewRefresh();
                }
            }
        }

        /// <summary>
        /// Activates a space programmatically.
        /// </summary>
        /// <param name="pSpace">Space to activate</param>
        private void SelectActiveSpaceRecursively(Space pSpace)
        {
            foreach (TLNode node in tlView.Nodes)
            {
                foreach (TLNode child in node.Children)
                {
                    SelectActiveSpaceRecursively(node, pSpace);
                }
            }
        }

        /// <summary>
        /// Selects the node tagged with pSpace and sets that space's flag. Every other space node
        /// in the subtree has its flag cleared, so pSpace ends up the only flagged space under the
        /// node. A null pSpace clears them all.
        /// </summary>
        private void SelectActiveSpaceRecursively(TLNode pTLNode, Space pSpace)
        {
            if (pSpace != null && pTLNode.Tag == pSpace)
            {
                tlView.UpdateSelectedNode(pTLNode, false);
                pSpace.Selected = true;
            }
            else
            {
                Space oSpace = pTLNode.Tag as Space;
                if (oSpace != null)
                {
                    oSpace.Selected = false;
                }
            }

            foreach (TLNode node in pTLNode.Children)
            {
                SelectActiveSpaceRecursively(node, pSpace);
            }
        }

        /// <summary>
        /// Sets the flag for pSpace and every descendant from membership in the set, which is a
        /// hash lookup for each space.
        /// </summary>
        private void UpdateSpaceSelectStateRecursively(Space pSpace, HashSet<Space> pSpaceCollection)
        {
            pSpace.Selected = pSpaceCollection.Contains(pSpace);
            foreach (Space space in pSpace)
            {
                UpdateSpaceSelectStateRecursively(space, pSpaceCollection);
            }
        }

        /// <summary>
        /// Exposes the base tab's key-down handling to callers outside the class, since the
        /// override in this class does nothing.
        /// </summary>
        public void DoBaseKeyDown(object sender, KeyEventArgs e)
        {
            base.OnKeyDown(sender, e);
        }

        /// <summary>
        /// The tree's extra key-up event goes straight to the base tab behavior. This is why the
        /// OnKeyUp override is empty.
        /// </summary>
        private void OnTreeKeyUp(object sender, KeyEventArgs e)
        {
            base.OnKeyUp(sender, e);
        }

        private void OnTreeSubItemMouseDown(ATLSubItem pSubItem, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // The snapshot entry's enabled state is read from the feature manager on every
                // right-click, so it follows feature changes made after the menu was built.
                m_oContextSnapshot.Enabled = Redline.Core.FeatureManager["Snapshot"].Enabled;

                if (OnBeforeContextMenuShow != null)
                {
                    OnBeforeContextMenuShow();
                }
                this.m_oContextMenu.Show(tlView, e.Location);
            }
        }

        #endregion

        /// <summary>
        /// Toggles the Space Highlight pref and forces redraw.
        /// </summary>
        public void ToggleHighlight()
        {
            // The main view draws the highlight from this preference, so a refresh follows right
            // away.
            APreferences.Keg.SpaceHighlight = !APreferences.Keg.SpaceHighlight;

            Redline.Core.DoViewRefresh();
        }

        #region Document Event Handlers

        private void OnCoreDocContextSwitch(DocumentContext pDocumentContext)
        {
            BuildTreeViewFromDocumentContext(pDocumentContext);
        }

        /// <summary>
        /// The tree is cleared before the context closes, so no node keeps a reference to a
        /// document that is going away.
        /// </summary>
        private void OnCoreBeforeDocumentContextClose(DocumentContext pDocumentContext)
        {
            // Revert to automatic tree.
            tlView.ClearManualNodes(true);
        }

        private void OnCoreBeforeDocContextSwitch(DocumentContext pCloseDocumentContext, DocumentContext pOpenDocumentContext)
        {
            // Clears the flags on spaces selected in the outgoing document, so they are not still
            // marked if that document becomes active again.
            if (tlView.SelectedNodes.Count > 0)
            {
                foreach (TLNode node in tlView.SelectedNodes)
                {
                    (node.Tag as Space).Selected = false;
                }
            }
        }

        private void OnRebuild(Document pDocument)
        {
            RebuildSpaces(pDocument);
        }

        private void OnDocSaved(Document pDocument)
        {
            RebuildSpaces(pDocument);
        }

        /// <summary>
        /// Document events may arrive on another thread. The call is then posted to the UI thread
        /// and handled there, because tree nodes may only be changed on that thread.
        /// </summary>
        private void OnSpaceAdded(Space pSpace)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerSpace(OnSpaceAdded), new object[] { pSpace });
                return;
            }

            TLTree oTree = null;
            foreach (TLNode node in tlView.Nodes)
            {
                if (node is TLTree && node.Tag == pSpace.Page)
                {
                    oTree = node as TLTree;
                    break;
                }
            }

            bool bAdded = false;
            // The first space added to a page that had none creates that page's tree, and the tree
            // is registered with the view below.
            if (oTree == null)
            {
                oTree = CreateTreeForPage(pSpace.Page);
                bAdded = true;
            }

            TLNode oTLSpaceNode = CreateTLSpace(pSpace);
            // A child space is attached under its parent's node. If that node cannot be found in
            // the page tree, the new node is not attached anywhere.
            if (pSpace.Parent != null)
            {
                TLNode oTLParentSpaceNode = FindTLSpace(oTree, pSpace.Parent);
                if (oTLParentSpaceNode != null)
                {
                    oTLParentSpaceNode.AddChild(oTLSpaceNode);
                }
            }
            else
            {
                oTree.AddChild(oTLSpaceNode);
            }

            // A new page tree needs a full rebuild to be shown. Adding under an existing tree only
            // needs layout positions recomputed.
            if (bAdded)
            {
                tlView.AddManualNode(oTree);
                tlView.Rebuild(true);
            }
            else
            {
                tlView.RebuildLocations(true);
            }
        }

        private void OnSpaceDeleted(Space pSpace)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerSpace(OnSpaceDeleted), new object[] { pSpace });
                return;
            }

            TLTree oTree = null;
            foreach (TLNode node in tlView.Nodes)
            {
                if (node is TLTree && node.Tag == pSpace.Page)
                {
                    oTree = node as TLTree;
                    break;
                }
            }

            // When the page has no tree, the lookup receives null and returns null, so nothing is
            // removed. Layout is still recomputed.
            TLNode oTLSpaceNode = FindTLSpace(oTree, pSpace);
            if (oTLSpaceNode != null)
            {
                oTLSpaceNode.Parent.RemoveChild(oTLSpaceNode);
            }

            tlView.RebuildLocations(true);
        }

        private void OnSpaceEdited(Space pSpace)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new HandlerSpace(OnSpaceEdited), new object[] { pSpace });
                return;
            }

            TLTree oTree = null;
            foreach (TLNode node in tlView.Nodes)
            {
                if (node is TLTree && node.Tag == pSpace.Page)
                {
                    oTree = node as TLTree;
                    break;
                }
            }

            TLNode oTLSpace = FindTLSpace(oTree, pSpace);
            if (oTLSpace != null)
            {
                TLSubItemTextbox item = oTLSpace.GetSubItem(0) as TLSubItemTextbox;
                // Only a title change touches the row. Other edits cause no repaint.
                if (item.Text != pSpace.Title)
                {
                    item.Text = pSpace.Title;

                    tlView.Invalidate();
                }
            }
        }

        /// <summary>
        /// Finds the page tree holding pSpace's node. The tree for the space's current page is
        /// tried first. If that tree is missing or does not hold the node, as after a space has
        /// moved to another page, every top-level node is searched instead. A match found this way
        /// comes back null when that node is not a TLTree.
        /// </summary>
        private TLTree FindParentTLTree(Space pSpace)
        {
            // A root space has a null parent, so null comes back here.
            if (pSpace == null)
            {
                return null;
            }

            Page pPage = pSpace.Page;

            TLTree oTree = null;
            foreach (TLNode node in tlView.Nodes)
            {
                if (node is TLTree && node.Tag == pPage)
                {
                    oTree = node as TLTree;
                    break;
                }
            }

            if (oTree == null || FindTLSpace(oTree, pSpace) == null)
            {
                foreach (TLNode node in tlView.Nodes)
                {
                    if (FindTLSpace(node, pSpace) != null)
                        return node as TLTree;
                }
            }

            return oTree;
        }

        /// <summary>
        /// The node is detached from its old parent and reattached under the node of the new
        /// parent, or under its page tree for a top-level space. When the new parent has no node,
        /// the node stays detached.
        /// </summary>
        private void OnSpaceParentUpdated(Space pSpace)
        {
            // The node's current location is looked up before anything is detached, because the
            // search works from the tree as it stands.
            TLTree oTLTree = FindParentTLTree(pSpace);
            TLNode oSpace = FindTLSpace(oTLTree, pSpace);

            // The new parent is located the same way. For a top-level space both lookups get null,
            // so oRefSpace stays null.
            TLNode oPreTree = FindParentTLTree(pSpace.Parent);

            TLNode oRefSpace = FindTLSpace(oPreTree, pSpace.Parent);

            // The node is detached first. Adding it elsewhere while it is still attached would
            // leave it under two parents.
            oSpace.Parent.RemoveChild(oSpace);
            if (oRefSpace != null)
            {
                oRefSpace.AddChild(oSpace);
            }
            else if (pSpace.Parent == null && oTLTree != null)
            {
                oTLTree.AddChild(oSpace);
            }

            tlView.RebuildLocations(true);
        }

        private void OnSpacesUpdate(Document pDocument)
        {
            RebuildSpaces(pDocument);
        }
        #endregion

        #region Space Update Handlers

        /// <summary>
        /// Finds a TreeListView node which refernces a space.
        /// </summary>
        /// <param name="pTLNode">Root node, could be a TLTree for a Page or a TLNode.</param>
        /// <param name="pSpace">Space to match.</param>
        /// <returns>Node referencing pSpace.</returns>
        private TLNode FindTLSpace(TLNode pTLNode, Space pSpace)
        {
            if (pTLNode == null)
            {
                return null;
            }

            if (pTLNode.Tag == pSpace)
            {
                return pTLNode;
            }

            foreach (TLNode child in pTLNode.Children)
            {
                TLNode oNode = FindTLSpace(child, pSpace);
                if (oNode != null)
                    return oNode;
            }
            return null;
        }


        #endregion

        #endregion
        #region Virtual Methods - BuildToolStrip

        /// <summary>
        /// Build Toolbar control to be shown with this DockTab
        /// </summary>
        /// <returns>ColorUtil.MirilixToolStrip to be shown with this DockTab</returns>
        public override ColorUtil.MirilixToolStrip BuildToolStrip()
        {
            ColorUtil.MirilixToolStrip oStrip = new ColorUtil.MirilixToolStrip();
            oStrip.Renderer = ColorUtil.BB_RENDERER_TOOLBAR;
            oStrip.OverflowButton.DropDown.BackColor = ColorUtil.BB_COLOR_TABLE.Control;

            #region Base buttons

            oStrip.GripStyle = ToolStripGripStyle.Hidden;

            ToolStripButton oExpandAll = new ToolStripButton(Resources.expand);
            oExpandAll.ToolTipText = Resources.StrExpandAll;
            oExpandAll.Click += new EventHandler(oExpandAll_Click);

            ToolStripButton oCollapseAll = new ToolStripButton(Resources.collapse);
            oCollapseAll.ToolTipText = Resources.StrCollapseAll;
            oCollapseAll.Click += new EventHandler(oCollapseAll_Click);

            oStrip.Items.AddRange(new ToolStripItem[] {
                oExpandAll,
                oCollapseAll,
                Redline.Core.FeatureManager["Space.Highlight"].BuildToolbarButton(),
            });

            #endregion

            return oStrip;
        }

        #endregion

        #region Overriden Properties

        public override DockSideEnu DefaultDockSide
        {
            get { return DockSideEnu.Left; }
        }

        #endregion

        #region Virtual Methods - Context Menu
        /// <summary>
        /// Keeps both the menu and its snapshot item in fields. The right-click handler shows this
        /// menu and updates the item's enabled state on each click.
        /// </summary>
        public override ContextMenuStrip BuildContextMenu()
        {
            m_oContextMenu = FormsUtil.BuildContextMenu();
            m_oContextSnapshot = new ToolStripMenuItem(Resources.StrSnapshot, Resources.snapshot);
            m_oContextSnapshot.Click += new EventHandler(OnSnapshotSpaceClick);

            m_oContextMenu.Items.Add(m_oContextSnapshot);
            return m_oContextMenu;
        }
        #endregion

        #region Virtual Methods - Space Rebuilding

        /// <summary>
        /// Rebuild all spaces in pDocument in this TreeView
        /// </summary>
        /// <param name="pDocument">Document to load the spaces from</param>
        public void RebuildSpaces(Document pDocument)
        {
            // Documents with no open context are skipped, because the tree is built from a
            // context.
            DocumentContext dc = Redline.Core.FindDocumentContext(pDocument);
            if (dc != null)
            {
                RebuildSpaces(dc);
            }
        }

        /// <summary>
        /// Rebuild all spaces in pDocument in this TreeView
        /// </summary>
        /// <param name="pDocumentContext">Document Context to load the spaces from</param>
        public void RebuildSpaces(DocumentContext pDocumentContext)
        {
            BuildTreeViewFromDocumentContext(pDocumentContext);
        }

        /// <summary>
        /// Full rebuild. Listeners are notified first and the old page trees are dropped, then one
        /// tree is added for each page that has at least one space. Pages with no spaces get no
        /// tree.
        /// </summary>
        private void BuildTreeViewFromDocumentContext(DocumentContext pDocumentContext)
        {
            if (OnBeforeBuildTree != null)
            {
                OnBeforeBuildTree();
            }

            tlView.ClearManualNodes(false);

            try
            {
                // Returning inside the try still runs the finally, so a null context leaves the
                // tree rebuilt and empty.
                if (pDocumentContext == null)
                {
                   return;
                }

                foreach (Page oPage in pDocumentContext.Document.DocCatalog.Pages)
                {
                    List<Space> oSpaces = oPage.Spaces;
                    if (oSpaces != null && oSpaces.Count > 0)
                    {
                        TLTree oTree = CreateTreeForPage(oPage);

                        foreach (Space oSpace in oSpaces)
                        {
                            TLNode oNewNode = CreateTLSpace(oSpace);
                            oTree.AddChild(oNewNode);
                        }

                        tlView.AddManualNode(oTree);
                    }
                }
            }
            finally
            {
                // Runs even when building throws, so the view never keeps a half-cleared node list
                // without a rebuild.
                tlView.Rebuild(true);
            }
        }

        /// <summary>
        /// Builds a node for the space and, by recursion, for all its descendants. Enumerating a
        /// Space yields its child spaces, so nested spaces become nested nodes with the space as
        /// each node's Tag.
        /// </summary>
        private TLNode CreateTLSpace(Space pSpace)
        {
            TLNode oNode = new TLNode();
            oNode.Tag = pSpace;
            oNode.AddSubItem(new TLSubItemSpace(pSpace.Title));

            foreach (Space oChild in pSpace)
            {
                TLNode oChildNode = CreateTLSpace(oChild);
                oNode.AddChild(oChildNode);
            }

            return oNode;
        }

        private TLTree CreateTreeForPage(Page pPage)
        {
            TLTree oTree = new TLTree();
            oTree.Tag = pPage;
            String sLabel = pPage.PageLabel(false);
            // Pages with no label show the StrPage string and a one-based number, so Index 2 gives
            // that string followed by " 3".
            if (sLabel == null)
            {
                sLabel = Mirilix.Properties.Resources.StrPage + " " + (pPage.Index + 1);
            }
            oTree.AddSubItem(new TLSubItemTextbox(sLabel, false));

            return oTree;
        }
        #endregion

        #region Event Handlers
        void oExpandAll_Click(object sender, EventArgs e)
        {
            tlView.UnCollapseAll();
        }

        void oCollapseAll_Click(object sender, EventArgs e)
        {
            tlView.CollapseAll();
        }

        void OnSnapshotSpaceClick(object sender, EventArgs e)
        {
            OnSnapshotSpace();
        }

        /// <summary>
        /// The interaction must be made current before the cast, because CurrentInteraction is read
        /// right after SetCurrentInteraction. Nothing happens when no space is selected.
        /// </summary>
        internal void OnSnapshotSpace()
        {
            Space space = SelectedSpace;
            if (space != null)
            {
                Redline.Core.InputManager.SetCurrentInteraction("SelectSnapshot");
                (Redline.Core.InputManager.CurrentInteraction as SelectSnapshot).SelectSpace(space);
            }
        }
        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed and the core handlers are detached here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // The core events hold references to this tab through its handlers. Removing them lets
            // a disposed tab stop receiving document events and become collectable. Each removal
            // uses a new delegate, which matches because delegate equality compares target and
            // method.
            if (disposing && Redline.Core != null)
            {
                Redline.Core.OnDocumentContextSwitch -= new HandlerDocumentContext(OnCoreDocContextSwitch);
                Redline.Core.OnBeforeDocumentContextClose -= new HandlerDocumentContext(OnCoreBeforeDocumentContextClose);
                Redline.Core.OnBeforeDocumentContextSwitch -= new HandlerDocumentContext2(OnCoreBeforeDocContextSwitch);
                Redline.Core.Documents.OnDocRebuild -= new DradeZa.HandlerDocument(OnRebuild);
                Redline.Core.Documents.OnDocSaved -= new DradeZa.HandlerDocument(OnDocSaved);
                Redline.Core.Documents.OnSpaceAdded -= new HandlerSpace(OnSpaceAdded);
                Redline.Core.Documents.OnSpaceDeleted -= new HandlerSpace(OnSpaceDeleted);
                Redline.Core.Documents.OnSpaceEdited -= new HandlerSpace(OnSpaceEdited);
                Redline.Core.Documents.OnSpaceParentUpdated -= new HandlerSpace(OnSpaceParentUpdated);
                Redline.Core.OnSpacesUpdate -= new DradeZa.HandlerDocument(OnSpacesUpdate);
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DockTabSpaces));
            this.tlView = new Mirilix.Utilities.GUI.TreeListView.TLView();
            this.SuspendLayout();
            // 
            // tlView
            // 
            this.tlView.BackColor = System.Drawing.SystemColors.Window;
            this.tlView.ChildrenSortComparison = null;
            resources.ApplyResources(this.tlView, "tlView");
            this.tlView.HighlightNode = null;
            this.tlView.Name = "tlView";
            this.tlView.ShowNodesWithNoChildren = false;
            this.tlView.SortChildren = false;
            this.tlView.SortItems = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.tlView);
            this.Name = "DockTabSpaces";
            this.ResumeLayout(false);

        }

        #endregion

        #endregion
    }
}
