/*
 * Lets the user reorder a 3D view list by dragging its rows, and moves the views in the document
 * to match. A mouse move of more than 8 pixels from the press point starts a move drag of the
 * selected nodes. Drag-over finds the node the drop would land below, marks that row's first
 * sub-item with a drag target, and runs an auto-scroll timer near the top and bottom edges. The
 * drop moves the views in the 3D annotation inside one document transaction, then repeats the same
 * move in the tree list. The four fields carry this drag state between the event handlers, and the
 * drop handler resets them when it finishes. F2 starts label editing when exactly one row is
 * selected.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.Tabs.Model3D;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Properties;

namespace Mirilix.Windows.Tabs
{
    public class DockTabModel3DTreeEx : ADockTabExtender
    {
        /// <summary>
        /// Casts the base's tab with "as", so this is null if the created tab is of another type.
        /// </summary>
        public DockTabModel3DTree DockTabModel3DTree
        {
            get { return m_oDockTab as DockTabModel3DTree; }
        }

        /// <summary>
        /// True from the drag start in Gui_MouseMove until the drop handler's cleanup or the next
        /// single click. Drag-over and drop ignore the reorder logic while it is false, so drags
        /// that did not start here reach only the dock parent's handling.
        /// </summary>
        bool _isDragging;
        /// <summary>
        /// Node the drop would land below, as last accepted by Gui_DragOver. Its first sub-item
        /// carries the highlighted drag target.
        /// </summary>
        TLNode _overNode;
        /// <summary>
        /// Ticks every 50 ms while a drag is within 25 pixels of the top or bottom edge.
        /// </summary>
        Timer _scrollTimer;
        /// <summary>
        /// Signed pixel amount added to the scroll bar value on each tick; a negative value scrolls
        /// up.
        /// </summary>
        int _scrollStep;
        
        protected internal DockTabModel3DTreeEx()
            : base()
        {
            _isDragging = false;
            _overNode = null;
            // The timer is created disabled; only Gui_DragOver turns it on.
            _scrollTimer = new Timer();
            _scrollTimer.Interval = 50;
            _scrollTimer.Tick += _scrollTimer_Tick;
            _scrollTimer.Enabled = false;
            _scrollStep = 0;
        }

        protected override DockTab DoCreate()
        {
            DockTabModel3DTree dock = new DockTabModel3DTree();

            dock.UnlockEdit(707771429);

            //To get event e.Data.GetFormats
            dock.TLViewManageViews.AllowDrop = true;
            //To accept drags from tab controller
            dock.TLViewManageViews.DragDrop += Gui_DragDrop;
            // Every handler after DragDrop serves the internal reorder drag, except that
            // DragEnter, like DragDrop, first hands the data to the dock parent.
            dock.TLViewManageViews.DragLeave += Gui_DragLeave;
            dock.TLViewManageViews.MouseDown += Gui_MouseDown;
            dock.TLViewManageViews.MouseMove += Gui_MouseMove;
            dock.TLViewManageViews.DragEnter += Gui_DragEnter;
            dock.TLViewManageViews.DragOver += Gui_DragOver;
            dock.TLViewManageViews.KeyDown += Gui_KeyDown;

            return dock;
        }

        /// <summary>
        /// Rename the label when F2 is pressed and there is only 1 item highlighted
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        void Gui_KeyDown(object a, KeyEventArgs b)
        {
            // SelectedNode is used as the one node, which the count check guarantees is the only
            // selection.
            if (b.KeyCode == Keys.F2 && DockTabModel3DTree.TLViewManageViews.SelectedNodes.Count == 1)
            {
                DockTabModel3DTree.EditTextBox(DockTabModel3DTree.TLViewManageViews.SelectedNode);
            }
        }

        /// <summary>
        /// Take in data dragged from the tab controller and drop it in the node
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        void Gui_DragDrop(object a, DragEventArgs b)
        {
            DockTabModel3DTree dockpage = DockTabModel3DTree;
            try
            {
                // The dock parent gets the first chance at the drop, with a flag for when no
                // document is open. When it reports the drop handled, the reorder is skipped, but
                // the finally block still clears the drag state.
                Document doc = Framework.Redline.Core.ActiveDocument;

                if (dockpage.DockParent.DragDropData(a, b, doc == null))
                    return;

                // Only drags started in Gui_MouseMove that have an accepted target from
                // Gui_DragOver go on.
                if (_isDragging == false || _overNode == null)
                    return;

                List<TLNode> nodes = null;
                // The payload is read from the first format. For a drag started here, that is the
                // List<TLNode> passed to DoDragDrop; any other payload casts to null and ends the
                // drop.
                string[] fmts = b.Data.GetFormats();
                if (fmts.Length > 0)
                    nodes = b.Data.GetData(fmts[0]) as List<TLNode>;
                if (nodes == null)
                    return;

                // A local copy is taken because the finally block clears the field.
                TLNode overNode = _overNode;
                // sis runs parallel to nodes: index i in both refers to the same view, which the
                // first sub-item of each row holds.
                List<TLSubItemView3D> sis = new List<TLSubItemView3D>();
                foreach (TLNode node in nodes)
                    sis.Add(node.GetSubItem(0) as TLSubItemView3D);
                TLSubItemView3D overSi = overNode.GetSubItem(0) as TLSubItemView3D;

                // Copy of the dragged nodes, used to restore the selection after the list is
                // rebuilt.
                List<TLNode> selected = new List<TLNode>();
                selected.AddRange(nodes);

                if (overSi.DragTarget != ManageViewsDragTargetEnum.None)
                {
                    try
                    {
                        // One transaction wraps every view move, so the reorder is a single named
                        // document step. TransactionEnd in the finally block closes it even when a
                        // move throws.
                        doc.TransactionStart(Resources.StrReorder3DViews,
                            DocTransRebuildEnum.Release, null);
                        Annotation3D i3d;
                        switch (overSi.DragTarget)
                        {
                            // Phantom, set when the pointer is over the header strip: the dragged
                            // views go first, in drag order, with view i moved to index i. For
                            // example, dragging the views at 3 and 5 puts them at 0 and 1.
                            case ManageViewsDragTargetEnum.Phantom:
                                i3d = dockpage.Annot3D;
                                for (int i = 0; i < sis.Count; i++)
                                    i3d.MoveViewToIndex(sis[i].View3D, i);

                                // The rows are removed and inserted again at the same indexes, so
                                // the tree list matches the annotation's new order.
                                foreach (TLNode node in nodes)
                                    dockpage.TLViewManageViews.RemoveManualNode(node, false);

                                {
                                    int k = 0;
                                    foreach (TLNode node in nodes)
                                        dockpage.TLViewManageViews.InsertManualNode(k++, node);
                                }
                                break;
                            case ManageViewsDragTargetEnum.Sibling:
                                // Sibling: the views land right after overNode. The check skips
                                // the case of one dragged node that already sits directly after
                                // overNode, where nothing would change.
                                if (nodes.Count != 1 || nodes[0] != overNode.NextNode)
                                {
                                    // Example: overNode at child index 2 with two dragged views
                                    // moves them to indexes 3 and 4.
                                    int id = overNode.ChildIndex + 1;
                                    i3d = dockpage.Annot3D;
                                    for (int i = 0; i < sis.Count; i++)
                                        i3d.MoveViewToIndex(sis[i].View3D, id + i);

                                    foreach (TLNode node in nodes)
                                        dockpage.TLViewManageViews.RemoveManualNode(node, false);

                                    {
                                        // ChildIndex is read again after the removals, so it
                                        // reflects where overNode sits once the dragged rows are
                                        // gone from the list.
                                        int k = overNode.ChildIndex + 1;
                                        foreach (TLNode node in nodes)
                                            dockpage.TLViewManageViews.InsertManualNode(k++, node);
                                    }
                                }
                                break;
                        }

                    }
                    finally
                    {
                        doc.TransactionEnd();
                    }

                    // Clears the highlight from the target row once the move is done.
                    overSi.DragTarget = ManageViewsDragTargetEnum.None;

                    Framework.Redline.Core.RefreshDisplay();
                    RefreshDisplay();

                    // Locations are rebuilt so the row positions follow the new order; after that
                    // the dragged nodes are selected again.
                    dockpage.TLViewManageViews.RebuildLocations(true);
                    dockpage.TLViewManageViews.UpdateSelectedNodes(selected, true);
                }
            }
            finally
            {
                // Runs on every exit, including early returns and drops the dock parent handled.
                // It ends the drag, stops auto-scroll, clears the press the tab tracked so a later
                // move cannot start a new drag, and turns off the PostPaint set at drag start.
                _isDragging = false;
                _scrollTimer.Enabled = false;
                dockpage.ClearMouseDown();
                _overNode = null;
                dockpage.TLViewManageViews.PostPaint = false;
            }
        }

        private void Gui_DragEnter(object a, DragEventArgs b)
        {
            Document doc = Framework.Redline.Core.ActiveDocument;
            // Only the dock parent sees the enter event; the reorder drag gets its effect from
            // Gui_DragOver.
            DockTabModel3DTree.DockParent.DragEnterData(a, b, doc == null);
        }

        /// <summary>
        /// Clear the drag effect when the mouse leaves the tab, not when dropping out of 
        /// the tab
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        private void Gui_DragLeave(object a, EventArgs b)
        {
            // Only the highlight is cleared; _isDragging and _overNode stay set, so the drag goes
            // on if the pointer comes back into the list.
            if (_overNode != null)
            {
                TLSubItemView3D si = _overNode.GetSubItem(0) as TLSubItemView3D;
                if (si.DragTarget != ManageViewsDragTargetEnum.None)
                {
                    si.DragTarget = ManageViewsDragTargetEnum.None;

                    DockTabModel3DTree.TLViewManageViews.Invalidate();
                }
            }
        }

        /// <summary>
        /// Check the location of the data being dragged over the tab and check if it's 
        /// over another drop item. If there is, change Drag drop locations to be highlighted.
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        void Gui_DragOver(object a, DragEventArgs b)
        {
            // Drags that did not start in this list get no effect set here.
            if (_isDragging)
            {
                DockTabModel3DTree dockpage = DockTabModel3DTree;
                TLView.MouseNodePositionEnum pos;
                // DragEventArgs gives screen coordinates, so they are turned into client
                // coordinates before the hit test.
                Point mouseOverPoint = dockpage.TLViewManageViews.PointToClient(new Point(b.X, b.Y));
                TLNode node = dockpage.TLViewManageViews.FindNodeFromPoint(mouseOverPoint, out pos);
                // Turns a position between nodes into the node the drop would land below. The tree
                // list reports the header strip as DeadZone too, so only below it is DeadZone taken
                // for below the last row; the header strip is handled below.
                if (pos != TLView.MouseNodePositionEnum.DeadZone || mouseOverPoint.Y >= dockpage.TLViewManageViews.StandardTextHeight)
                    node = overAdjust(node, pos);
                TLSubItemView3D overSi = null;
                bool invalidate = true;
                try
                {
                    // Moving to a different node clears the previous node's highlight.
                    if (_overNode != null && _overNode != node)
                    {
                        overSi = _overNode.GetSubItem(0) as TLSubItemView3D;
                        if (overSi.DragTarget != ManageViewsDragTargetEnum.None)
                        {
                            overSi.DragTarget = ManageViewsDragTargetEnum.None;
                            invalidate = true;
                        }
                    }

                    bool is3D = false;
                    // A null node means no row can take the drop, for example the upper half of a
                    // row with no previous node. Inside the header strip, the first root node is
                    // used with Phantom, which the drop treats as "move to the top". Anywhere else
                    // the drop is refused.
                    if (node == null)
                    {
                        if (mouseOverPoint.Y < dockpage.TLViewManageViews.StandardTextHeight * 1)
                        {
                            is3D = true;
                            node = dockpage.TLViewManageViews.Nodes[0];
                        }
                        else
                        {
                            b.Effect = DragDropEffects.None;
                            return;
                        }
                    }
                    overSi = node.GetSubItem(0) as TLSubItemView3D;

                    // Reads the payload the same way the drop does.
                    string[] fmts = b.Data.GetFormats();
                    if (fmts.Length > 0)
                    {
                        List<TLNode> nodes = b.Data.GetData(fmts[0]) as List<TLNode>;
                        if (nodes != null)
                        {
                            // if dragging a parent over to its child, no drop effect allowed
                            foreach (TLNode n2 in nodes)
                            {
                                for (TLNode parent = node; parent != null; parent = parent.Parent)
                                {
                                    if (parent == n2)
                                    {
                                        b.Effect = DragDropEffects.None;
                                        return;
                                    }
                                }
                            }
                        }
                    }

                    // Set only after the target is accepted; refused positions return first and
                    // leave the last accepted node in place.
                    _overNode = node;
                    ManageViewsDragTargetEnum dragTarget = ManageViewsDragTargetEnum.None;

                    if (is3D)
                        dragTarget = ManageViewsDragTargetEnum.Phantom;
                    else
                        dragTarget = ManageViewsDragTargetEnum.Sibling;

                    if (overSi.DragTarget != dragTarget)
                    {
                        overSi.DragTarget = dragTarget;
                        invalidate = true;
                    }

                    // Move matches the only effect offered to DoDragDrop.
                    b.Effect = DragDropEffects.Move;
                }
                finally
                {
                    if (invalidate)
                        dockpage.TLViewManageViews.Invalidate();
                }

                // Refused positions return earlier and leave the timer as it was. The step grows
                // with depth into the 25-pixel zone: step = (int)(depth / 25 * SmallChange) * 3.
                // Example: Y = 5 with SmallChange 20 gives (int)(-16) * 3 = -48 per tick. At the
                // bottom, height 300 and Y = 290 give depth 15, so the step is 12 * 3 = 36.
                int radii = 25;

                if (mouseOverPoint.Y < radii)
                {
                    _scrollTimer.Enabled = true;
                    _scrollStep = (int)((radii - mouseOverPoint.Y) / (float)radii * -dockpage.TLViewManageViews.VScrollBar.SmallChange) * 3;
                }
                else if (dockpage.TLViewManageViews.Height - mouseOverPoint.Y < radii)
                {
                    _scrollTimer.Enabled = true;
                    _scrollStep = (int)((radii - (dockpage.TLViewManageViews.Height - mouseOverPoint.Y)) / (float)radii * dockpage.TLViewManageViews.VScrollBar.SmallChange) * 3;
                }
                else
                {
                    _scrollTimer.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Used for dragging when the mouse is near the top or bottom of the tab. Scrolls the tab
        /// </summary>
        /// <param name="s"></param>
        /// <param name="e"></param>
        void _scrollTimer_Tick(object s, EventArgs e)
        {
            DockTabModel3DTree dockpage = DockTabModel3DTree;
            // VScrollOffset holds the negated scroll bar value. It is flipped to get the bar
            // value, stepped, and flipped back when written.
            int value = -dockpage.TLViewManageViews.VScrollOffset;
            value += _scrollStep;

            ScrollBar vsb = dockpage.TLViewManageViews.VScrollBar;

            // The value is kept between Minimum and Maximum - LargeChange, the largest value a
            // WinForms scroll bar reaches by user scrolling; for example, Maximum 1000 with
            // LargeChange 200 caps it at 800. The timer stops at either end.
            if (value < vsb.Minimum)
            {
                value = vsb.Minimum;
                _scrollTimer.Enabled = false;
            }
            else if (value > vsb.Maximum - vsb.LargeChange)
            {
                value = vsb.Maximum - vsb.LargeChange;
                _scrollTimer.Enabled = false;
            }
  
            // Without a visible bar nothing scrolls, and the timer keeps ticking until drag-over
            // turns it off.
            if (vsb.Visible)
            {
                vsb.Value = value;
                dockpage.TLViewManageViews.VScrollOffset = -value;
            }
        }

        /// <summary>
        /// Adjust the node found under the mouse to the node the drop applies to
        /// </summary>
        /// <param name="node"></param>
        /// <param name="pos"></param>
        /// <returns></returns>
        TLNode overAdjust(TLNode node, TLView.MouseNodePositionEnum pos)
        {
            DockTabModel3DTree dockpage = DockTabModel3DTree;
            // The caller passes DeadZone only for points below the header, taken as below the last
            // row, so the drop goes after the last root node. An empty list gives null.
            if (pos == TLView.MouseNodePositionEnum.DeadZone)
            {
                int count = dockpage.TLViewManageViews.Nodes.Count;
                if (count == 0)
                    return null;
                return dockpage.TLViewManageViews.Nodes[count - 1];
            }
            else if (node == null)
                return null;
            switch (pos)
            {
                // The upper half of a row means the drop goes between it and the previous row, so
                // the previous node is the one the drop lands below; the first node has none.
                // Positions other than the two halves give null.
                case TLView.MouseNodePositionEnum.FirstHalf:
                    return node.PrevNode;
                case TLView.MouseNodePositionEnum.LastHalf:
                    return node;
            }
            return null;
        }

        /// <summary>
        /// Reset the dragging state on a single click
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        void Gui_MouseDown(object a, MouseEventArgs b)
        {
            // A single click drops any leftover drag flag; a double-click leaves it as it is.
            if (b.Clicks == 1)
                _isDragging = false;
        }

        /// <summary>
        /// Start dragging the selected nodes when the pressed mouse has moved far enough
        /// </summary>
        /// <param name="a"></param>
        /// <param name="b"></param>
        void Gui_MouseMove(object a, MouseEventArgs b)
        {
            DockTabModel3DTree dockpage = DockTabModel3DTree;
            if (dockpage.IsMouseDown)
            {
                // The drag starts only after the pointer has moved more than 8 pixels on either
                // axis from the press point.
                if (Math.Abs(b.X - dockpage.MouseDownPoint.X) > 8 || Math.Abs(b.Y - dockpage.MouseDownPoint.Y) > 8)
                {
                    if (_isDragging == false)
                    {
                        Document doc = Framework.Redline.Core.ActiveDocument;
                        // No drag starts without an active document, or when the document's
                        // security flags forbid assembling it.
                        if (doc == null)
                            return;
                        if (doc.DocSecurityFlags.CanAssembleDocument == false)
                            return;
                        TLView.MouseNodePositionEnum pos;
                        // The hit test uses the press point, not the current point, so the drag
                        // needs a press on a row. The drag then carries every selected node,
                        // copied into a new list.
                        TLNode node = dockpage.TLViewManageViews.FindNodeFromPoint(dockpage.MouseDownPoint, out pos);
                        if (node != null)
                        {
                            List<TLNode> nodes = new List<TLNode>(dockpage.TLViewManageViews.SelectedNodes);

                            if (node != null && !_isDragging)
                            {
                                _overNode = null;
                                _isDragging = true;
                                dockpage.TLViewManageViews.PostPaint = true;
                                // In WinForms, DoDragDrop blocks until the drag ends, so the timer
                                // is switched off after a drop or a cancel.
                                dockpage.TLViewManageViews.DoDragDrop(nodes, DragDropEffects.Move);
                                _scrollTimer.Enabled = false;
                            }
                        }
                    }
                }
            }
        }
    }
}
