using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Windows.UI.Themes; 

namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView
{    
    /// <summary>
    /// Trees consist of a grouping title (displayed on clicking their left arrow) and nodes 
    /// </summary>
    public class TLTree : TLNode
    {
        internal enum MouseMoveReturnEnu { None, OverCaption, OverTreeNodes };
        private Point m_oLocation;
        private int m_iHeight;
        private string m_sKey;      
        public TLTree() : base(true, false) 
        {
            m_sKey = null;
            GroupTag = null;
            NestingNode = null;
        }    

        /// <summary>
        /// Only Trees take a key to make them easier to find  
        /// </summary>
        /// <param name="pKey"></param>
        public TLTree(string pKey, bool pSquareCollapse = true) : base(pSquareCollapse, false)
        {
            m_sKey = pKey;
            GroupTag = null;
            NestingNode = null;
        }

        /// <summary>
        /// Returns the key used to create the Tree, so it can be found again in collections
        /// </summary>
        public string Key { get { return m_sKey; } }

        /// <summary>
        /// Returns the upper left coordinates of a tree relative to the client area (top left = 0,0)
        /// </summary>
        public Point Location { get { return new Point(m_oLocation.X + m_oTLView.HScrollOffset, m_oLocation.Y + m_oTLView.VScrollOffset); } }

        /// <summary>
        /// The bold font is for the tree or "group" nodes; otherwise the Font property is the same as node Font
        /// </summary>
        public override Font Font
        {
            get
            {
                if (m_oTLView.UseBoldInTLTree == true)
                    return m_oTLView.BoldFont;
                return base.Font;
            }
        }

        /// <summary>
        /// Returns the upper left and size of the node relative to the client area (top left = 0,0). Includes the children (if not collapsed). 
        /// </summary>
        public override Rectangle Rectangle
        {
            get
            {
                int iHeight = base.Rectangle.Height;
                // base.Rectangle covers only the caption row. BodyHeight adds the child rows, so
                // hit tests on this rectangle take in the whole group.
                iHeight += BodyHeight;
                return new Rectangle(Location, new Size(m_oSize.Width, iHeight));
            }
        }

        /// <summary>
        /// Returns the height of the tree as computed by the last layout pass.
        /// </summary>
        internal int Height { get { return m_iHeight; } }

        internal bool AnyVisibleChildren
        {
            get
            {
                // With ShowNodesWithNoChildren set, an empty tree that is not hidden still counts
                // as visible, so its caption alone is shown.
                if (this.TLView.ShowNodesWithNoChildren == true && m_oChildren.Count == 0 && !Hidden)
                    return true;

                foreach (TLNode oChild in m_oChildren)
                {
                    if (oChild.Hidden == false)
                        return true;
                }
                return false;
            }
        }

        internal override bool ProcessMouseDown(MouseEventArgs e)
        {
            // When trees are selectable they behave like ordinary nodes and skip the collapse and
            // forwarding logic below.
            if (m_oTLView.AllowTreeSelection == true)
                return base.ProcessMouseDown(e);

            // With tree selection off, a right-click on the caption can still reach a cell. Each
            // cell's hit area is stretched to the full caption height so a click below a short
            // cell still counts.
            if (m_oTLView.AllowTreeRightClick == true && e.Button == MouseButtons.Right)
            {
                Rectangle oBaseRec = BaseRectangle;
                Rectangle oBaseRec2 = BaseRectangle;
                if (oBaseRec2.Contains(e.Location))
                {
                        foreach (ATLSubItem oItem in m_oItems)
                        {
                            Rectangle oItemRec = oItem.Rectangle;
                            oItemRec.Height = oBaseRec.Height;
                            if (oItemRec.Contains(e.Location))
                            {
                                    oItem.MouseDown(e);
                                    m_oTLView.DoSubItemMouseDown(oItem, e);
                                    return true;
                            }
                        }
                }
            }

            // A tree with nothing visible is neither painted nor laid out, so it claims no clicks
            // and lets them reach other trees.
            if (AnyVisibleChildren == false)
                return false;

            Rectangle oRec = Rectangle;
            if (oRec.Contains(e.Location) == false)
                return false;

            Rectangle oBaseRec3 = base.Rectangle;

            // Only a click on the caption row toggles Collapsed; clicks below it fall through to
            // the children, and the first child that handles the event stops the loop.
            if (e.Location.Y < oBaseRec3.Y + oBaseRec3.Height)
            {
                Collapsed = !Collapsed;
                return true;
            }

            foreach (TLNode oNode in m_oChildren)
            {
                if (oNode.ProcessMouseDown(e) == true)
                    break;
            }
            return true;
        }

        internal override bool ProcessMouseUp(MouseEventArgs e)
        {
            if (m_oTLView.AllowTreeSelection == true)
                return base.ProcessMouseUp(e);

            if (AnyVisibleChildren == false)
                return false;

            if (Rectangle.Contains(e.Location) == false)
                return false;

            // Mouse-up on the caption is swallowed, since the toggle already happened on
            // mouse-down.
            if (e.Location.Y < Location.Y + BaseRectangle.Height)
                return true;

            foreach (TLNode oNode in m_oChildren)
            {
                if (oNode.ProcessMouseUp(e) == true)
                    break;
            }
            return true;
        }

        internal TLTree.MouseMoveReturnEnu ProcessMouseMove(Point pLocation)
        {
            if (Rectangle.Contains(pLocation) == false)
                return MouseMoveReturnEnu.None;
            // The caption band runs from Location.Y for BaseRectangle.Height pixels; anything
            // below it inside Rectangle is over the child rows.
            if (pLocation.Y < Location.Y + BaseRectangle.Height)
                return MouseMoveReturnEnu.OverCaption;

            return MouseMoveReturnEnu.OverTreeNodes;
        }

        internal override int BuildLocations(int pY, int treeOffset, int pWidth, ref int pIndex, int pRootIndex)
        {
            // The base pass runs even when the tree is then dropped, because it advances pIndex
            // and lays out the children. A tree with no visible children returns 0 so it adds no
            // height, and its stored location is left unchanged.
            m_iHeight = base.BuildLocations(pY, treeOffset, pWidth, ref pIndex, pRootIndex);
            
            if (AnyVisibleChildren == false)
                return 0;               
            m_oLocation = new Point(0, pY);
            
            return m_iHeight;
        }

        internal override TLNode FindNodeFromPoint(Point pLocation, out Rectangle pRectangle)
        {
            pRectangle = Rectangle.Empty;

            if (Rectangle.Contains(pLocation) == false)
                return null;
            return base.FindNodeFromPoint(pLocation, out pRectangle);
        }

        internal override void PaintActiveBackground(Graphics g)
        {
            using (SolidBrush ActiveBrush = new SolidBrush(BBTheme.Theme.OrangeColor))
                g.FillRectangle(ActiveBrush, base.Rectangle);
        }

        public override System.Drawing.Color GetTextColor(bool pActive)
        {
            return Mirilix.Windows.UI.Themes.BBTheme.Theme.PrimaryTextColor;
        }

        internal override void Paint(Graphics g)
        {
            //Not painted if no visible children
            if (AnyVisibleChildren == false)
                return;

            //Possibly paint a separator line under the tree
            if (m_oTLView.DrawTreeSeparators == true)
            {
                int iOffset = m_oTLView.ShowHeader == true ? m_oTLView.FullHeaderHeight : 0;
                Rectangle oR = base.Rectangle;
                // No separator is drawn when the caption sits at or above the header's bottom
                // edge, so the first visible tree does not draw a line over the header.
                if (oR.Y > iOffset)
                {
                    oR.Height = 2;
                    g.FillRectangle(m_oTLView.OutlineBrush, oR);
                }
            }
            base.Paint(g);
        }

        /// <summary>
        /// The preferred width comes only from the children, so a long caption never widens a
        /// column.
        /// </summary>
        internal override int GetPreferredWidth(int pColumn)
        {
            int iResult = 0;
            foreach (TLNode oNode in m_oChildren)
            {
                int iTryPreferredWidth = oNode.GetPreferredWidth(pColumn);
                if (iTryPreferredWidth > iResult)
                    iResult = iTryPreferredWidth;
            }
            return iResult;
        }

        internal void Sort(int pColumn, bool pForward)
        {
            if (AnyVisibleChildren == false)
                return;

            // The sort works on a copy and then replaces m_oChildren. List.Sort is not stable, so
            // children with equal cells may swap places. Every child must have a subitem at
            // pColumn, or the comparison throws.
            List<TLNode> oTempNodes = new List<TLNode>(m_oChildren);
            //The sort uses the .Net FW: List.Sort()
            oTempNodes.Sort(delegate(TLNode x, TLNode y) { return x.GetSubItem(pColumn).CompareTo(y.GetSubItem(pColumn)); });
            
            // Reversing after an ascending sort gives descending order, but it also reverses the
            // order of equal elements.
            if (pForward == false)   //if forwards = true then its sort ascending, otherwise we reverse the elements,
                oTempNodes.Reverse();//giving descending order (since each element flips, end to end)
            m_oChildren = oTempNodes;
        }

        /// <summary>
        /// Outputs the first subitem as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // A node with no first subitem falls back to the default type-name string.
            ATLSubItem oItem0 = GetSubItem(0);
            if (oItem0 == null)
                return base.ToString();
            return oItem0.ToString();
        }
    }
}
