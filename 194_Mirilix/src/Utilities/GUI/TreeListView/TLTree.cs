#region

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

#endregion

namespace Mirilix.Utilities.GUI.TreeListView
{
    /// <summary>
    /// TreeList model class for Trees.  For every tree in the list, there is a corresponding TLTree object.
    /// </summary>
    public partial class TLTree : TLNode
    {
        /// <summary>
        /// Unscrolled position set during layout; Location adds the current scroll offsets.
        /// </summary>
        private Point m_iLocation;
        private int m_iTreeHeight;
        private readonly string m_sKey;

        //===========================================
        // Constructor/Destructor
        //===========================================
        public TLTree()
        {
            m_sKey = null;
            GroupTag = null;
            NestingNode = null;
        }

        public TLTree(string pKey)
        {
            m_sKey = pKey;
            GroupTag = null;
            NestingNode = null;
        }

        public string Key
        {
            get { return m_sKey; }
        }

        public Point Location
        {
            get { return new Point(m_iLocation.X + m_oTLView.HScrollOffset, m_iLocation.Y + m_oTLView.VScrollOffset); }
        }

        public override Font Font
        {
            get
            {
                if (m_oTLView.UseBoldInTLTree)
                {
                    return m_oTLView.GetBoldFont();
                }
                return base.Font;
            }
        }

        public override Rectangle Rectangle
        {
            get
            {
                int iHeight = base.Rectangle.Height;
                // The rectangle covers the header plus any node detail area, so hit tests include
                // both.
                iHeight += GetBodyHeight();
                return new Rectangle(Location, new Size(m_oSize.Width, iHeight));
            }
        }

        internal int TreeHeight
        {
            get { return m_iTreeHeight; }
        }

        internal bool IsVisible
        {
            get
            {
                // A tree with no children is shown only when the view allows childless nodes and
                // the tree is not hidden; otherwise at least one visible child is needed.
                if (GetTLView().ShowNodesWithNoChildren && (m_oChildren.Count == 0) && (!Hidden))
                {
                    return true;
                }
                foreach (TLNode cNode in m_oChildren)
                {
                    if (!cNode.Hidden)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Process a MouseDown event on the tree header and pass it on to the child nodes.
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <returns>True if the event has been handled, false if we still need to look at the children.</returns>
        internal override bool ProcessMouseDown(MouseEventArgs e)
        {
            // When trees can be selected, clicks are handled like ordinary nodes, and the collapse
            // toggle below is skipped.
            if (m_oTLView.AllowTreeSelection)
            {
                return base.ProcessMouseDown(e);
            }
            if (m_oTLView.AllowTreeRightClick && (e.Button == MouseButtons.Right))
            {
                Rectangle pTitle = GetBounds();
                Rectangle pRect = base.Rectangle;
                if (pRect.Contains(e.Location))
                {
                    foreach (ATLSubItem cSubItem in m_oItems)
                    {
                        Rectangle pSubRect = cSubItem.Rectangle;
                        // Cell rectangles are cut to the header height so a right click on the
                        // child area below does not count as a header cell.
                        pSubRect.Height = pTitle.Height;
                        if (pSubRect.Contains(e.Location))
                        {
                            cSubItem.MouseDown(e);
                            m_oTLView.RaiseSubItemMouseDown(cSubItem, e);
                            return true;
                        }
                    }
                }
            }
            if (!IsVisible)
            {
                return false;
            }
            if (!Rectangle.Contains(e.Location))
            {
                return false;
            }
            Rectangle pBounds = base.Rectangle;
            // A click on the header row toggles collapse; clicks lower down go to the children
            // until one handles them.
            if (e.Location.Y < (pBounds.Y + pBounds.Height))
            {
                Collapsed = !Collapsed;
                return true;
            }
            foreach (TLNode cNode in m_oChildren)
            {
                if (cNode.ProcessMouseDown(e))
                {
                    break;
                }
            }
            // The click is reported as handled even if no child took it, because it fell inside
            // this tree.
            return true;
        }

        /// <summary>
        /// Process a MouseUp event on the tree header and pass it on to the child nodes.
        /// </summary>
        /// <param name="e">Mouse event arguments</param>
        /// <returns>True if the event has been handled, false if we still need to look at the children.</returns>
        internal override bool ProcessMouseUp(MouseEventArgs e)
        {
            if (m_oTLView.AllowTreeSelection)
            {
                return base.ProcessMouseUp(e);
            }
            if (!IsVisible)
            {
                return false;
            }
            Rectangle pRect = Rectangle;
            if (!pRect.Contains(e.Location))
            {
                return false;
            }
            Point pPoint = e.Location;
            // A mouse-up on the header is used up here, since mouse-down already did the toggle.
            if (pPoint.Y < (Location.Y + GetBounds().Height))
            {
                return true;
            }
            foreach (TLNode cNode in m_oChildren)
            {
                if (cNode.ProcessMouseUp(e))
                {
                    break;
                }
            }
            return true;
        }

        internal HitZone HitTest(Point pLocation)
        {
            Rectangle pRect = Rectangle;
            if (!pRect.Contains(pLocation))
            {
                return HitZone.None;
            }
            if (pLocation.Y < (Location.Y + GetBounds().Height))
            {
                return HitZone.Button;
            }
            return HitZone.Child;
        }

        internal override int BuildLocations(int pY, int treeOffset, int pWidth, ref int pIndex)
        {
            // The layout pass runs even for hidden trees so child indexes stay in step, but hidden
            // trees take no height.
            m_iTreeHeight = base.BuildLocations(pY, treeOffset, pWidth, ref pIndex);
            if (!IsVisible)
            {
                return 0;
            }
            m_iLocation = new Point(0, pY);
            return m_iTreeHeight;
        }

        /// <summary>
        /// Returns the node that owns a particular point.  This is used by the TreeListView to
        /// determine the node that was double clicked when a user double clicks on a row.
        /// </summary>
        /// <param name="pLocation">Point where the mouse was double-clicked</param>
        /// <param name="pRectangle">Dimension of the node to be returned</param>
        /// <returns>The child node that contained the point and its dimension or null if none can be found</returns>
        internal override TLNode FindNodeFromPoint(Point pLocation, out Rectangle pRectangle)
        {
            pRectangle = Rectangle.Empty;
            if (Rectangle.Contains(pLocation))
            {
                return base.FindNodeFromPoint(pLocation, out pRectangle);
            }
            return null;
        }

        internal override void PaintActiveBackground(Graphics g)
        {
            DrawingUtil.DrawActiveHeader(g, base.Rectangle);
        }

        internal override void PaintRootBackground(Graphics g)
        {
        }

        public override Color GetTextColor(bool pActive)
        {
            return ColorUtil.BB_COLOR_TABLE.ForeColor;
        }

        internal override void Paint(Graphics g)
        {
            if (!IsVisible)
            {
                return;
            }
            if (m_oTLView.UseUITheme)
            {
                if (m_oTLView.DrawTreeSeparators)
                {
                    int iOffset = (m_oTLView.ShowHeader) ? m_oTLView.StandardTextHeight : 0;
                    Rectangle pRect = base.Rectangle;
                    // The separator is not drawn over the column header or above the first tree.
                    if (pRect.Y > iOffset)
                    {
                        pRect.Height = 2;
                        g.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSlider, pRect);
                    }
                }
            }
            else
            {
                DrawingUtil.DrawHeader(g, base.Rectangle);
            }
            base.Paint(g);
        }

        internal override int GetPreferredWidth(int pColumn)
        {
            int iMaxWidth = 0;
            foreach (TLNode cChild in m_oChildren)
            {
                int iPrefWidth = cChild.GetPreferredWidth(pColumn);
                if (iPrefWidth > iMaxWidth)
                {
                    iMaxWidth = iPrefWidth;
                }
            }
            return iMaxWidth;
        }

        internal void SortChildren(int pColumn, bool pAsc)
        {
            if (!IsVisible)
            {
                return;
            }

            // Children without a cell in the column come first; the others are sorted by their
            // cells, so children whose cells compare equal are kept too.
            var pWithSubItem = new List<TLNode>();
            var pNoSubItem = new List<TLNode>();
            for (int i = 0; i < m_oChildren.Count; i++)
            {
                ATLSubItem pSubItem = m_oChildren[i].GetSubItem(pColumn);
                if (pSubItem == null)
                {
                    pNoSubItem.Add(m_oChildren[i]);
                    continue;
                }
                pWithSubItem.Add(m_oChildren[i]);
            }
            // The cells' own comparison orders the children.
            pWithSubItem.Sort((x, y) => x.GetSubItem(pColumn).CompareTo(y.GetSubItem(pColumn)));
            var pNewChildren = new List<TLNode>(pNoSubItem);
            pNewChildren.AddRange(pWithSubItem);
            if (!pAsc)
            {
                // A descending order is the ascending result reversed, so equal cells also come
                // out in reverse order.
                pNewChildren.Reverse();
            }
            m_oChildren = pNewChildren;
        }

        /// <summary>
        /// ToString for TLTree returns the text of the first sub item
        /// </summary>
        /// <returns>The text</returns>
        public override string ToString()
        {
            // The tree's label is its first column, with the base text when there is no such cell.
            ATLSubItem pItem = GetSubItem(0);
            if (pItem != null)
            {
                return pItem.ToString();
            }
            return base.ToString();
        }
    }
}
