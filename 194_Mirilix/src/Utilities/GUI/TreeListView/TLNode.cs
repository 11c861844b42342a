/*
 * Represents one row of a tree-list view: it holds the row's sub-items, matched to columns by
 * position, and its child nodes, and it lays out, hit-tests and paints its whole subtree
 * recursively. AttachToView links a subtree to a view and binds sub-item i to the view's column i.
 * BuildLocations then walks the visible nodes top-down, storing each row's position, height, cell
 * widths and a running paint index. Paint, PostPaint, ProcessMouseDown/Up and FindNodeFromPoint
 * read those stored positions shifted by the view's scroll offsets. A node whose own hidden flag
 * is set, or that is collapsed, stops these passes from recursing into its children. Selection,
 * cursor and highlight state live in the view and are only queried here.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.TreeListView
{
    ////////////////////////////////////////////////////////////////////////////
    //  CLASS:  TLNode
    //  TreeListView Node Class.
    //  This object represents and holds the Items and Child Nodes of 1 tree Node 
    //  in the tree structure of a TLView.  The 
    //  Nodes of children nodes are instances of this very class.
    ////////////////////////////////////////////////////////////////////////////
    public class TLNode : IComparable<TLNode>, ICloneable
    {
        ////////////////////////////////////////////////////////////////////////
        //  DATA
        ////////////////////////////////////////////////////////////////////////
        protected TLView m_oTLView;

        /// <summary>
        /// Null for top-level nodes; ChildIndex then falls back to the view's Nodes list.
        /// </summary>
        private TLNode m_oParent;
        protected List<TLNode> m_oChildren;

        /// <summary>
        /// The sub-item at index i is laid out and painted by TLColumns[i], so positions in this
        /// list must stay aligned with column order across the whole tree.
        /// </summary>
        protected List<ATLSubItem> m_oItems;

        /// <summary>
        /// When true, layout, painting, hit testing and body height all skip the children.
        /// </summary>
        protected bool m_bCollapsed;

        /// <summary>
        /// Expand-box bounds in unscrolled layout coordinates, set by BuildLocations;
        /// TreeClickerBox adds the scroll offsets.
        /// </summary>
        protected Rectangle m_oTreeClickerBox;

        /// <summary>
        /// Unscrolled row origin; BuildLocations always sets X to 0.
        /// </summary>
        private Point m_oLocation;

        /// <summary>
        /// Size of this row alone, without its children; the width is the full width passed to
        /// BuildLocations.
        /// </summary>
        protected Size m_oSize;

        /// <summary>
        /// Combined height of the visible descendants stacked under this row at the last layout;
        /// left at zero when the node was collapsed.
        /// </summary>
        protected int m_iBodyHeight;

        private object m_oTag;

        /// <summary>
        /// Added to the tree offset for this node, and so also carried into the offsets of all its
        /// descendants.
        /// </summary>
        private int m_iIndent;

        private Image m_oImage;
        private Image m_imageSelected;
        /// <summary>
        /// Drawn size of the image, possibly scaled; kept in step by the Image setter.
        /// </summary>
        private Size m_imageSize;
        /// <summary>
        /// Unscrolled image position computed in BuildLocations.
        /// </summary>
        private Point m_imageLocation;
        /// <summary>
        /// Top-down row number from the last layout; CompareTo orders nodes by it.
        /// </summary>
        private int m_iPaintIndex;

        /// <summary>
        /// This node's own flag only; the Hidden property also reports hidden ancestors.
        /// </summary>
        private bool m_Hidden;

        private object m_GroupTag;

        private object m_nestingNode;
        /// <summary>
        /// Starts as an empty string rather than null.
        /// </summary>
        private string m_sGroupSubject = "";
        ////////////////////////////////////////////////////////////////////////
        //  INIT & EXIT
        ////////////////////////////////////////////////////////////////////////
        #region INIT & EXIT

        // CONSTRUCTOR
        public TLNode()
        {
            // A new node starts with no view, no parent, no children, sub-items or image, and is
            // expanded and visible; DrawsHierarchy and IsDummy default to false.
            m_oTLView = null;

            m_oParent = null;

            m_oChildren = new List<TLNode>();

            m_oItems = new List<ATLSubItem>();

            m_bCollapsed = false;

            m_oTag = null;

            m_iIndent = 0;

            m_oImage = null;

            m_imageSelected = null;

            m_imageSize = Size.Empty;

            m_iPaintIndex = 0;

            m_imageLocation = Point.Empty;

            m_Hidden = false;
        }
        /// <summary>
        /// Clone copies the subtree without its parent or view. Sub-items are cloned, while Tag and
        /// both images are shared with the source. The paint index is kept, so the clone sorts where
        /// the original did.
        /// </summary>
        private TLNode(TLNode pCloneSource)
        {
            m_oTLView = null;
            m_oParent = null;
            m_oChildren = new List<TLNode>();
            m_oItems = new List<ATLSubItem>();
            m_bCollapsed = pCloneSource.Collapsed;
            m_oTag = pCloneSource.Tag;
            m_iIndent = pCloneSource.m_iIndent;
            m_oImage = pCloneSource.Image;
            m_imageSelected = pCloneSource.m_imageSelected;
            m_imageSize = pCloneSource.m_imageSize;
            // The value comes from the source's last BuildLocations and stays in the clone until
            // the clone is laid out itself.
            m_iPaintIndex = pCloneSource.GetRowIndex();
            m_imageLocation = pCloneSource.m_imageLocation;
            m_Hidden = pCloneSource.Hidden;
            DrawsHierarchy = pCloneSource.DrawsHierarchy;
            IsDummy = pCloneSource.IsDummy;
            // Sub-items are cloned before children, and AddSubItem attaches each clone to this new
            // node rather than to the source.
            foreach (ATLSubItem subItem in pCloneSource.m_oItems)
            {
                AddSubItem(subItem.Clone());
            }
            foreach (TLNode childNode in pCloneSource.m_oChildren)
            {
                // Because this node has no view yet, AddChild neither attaches nor sorts here, so
                // the children keep the source's order.
                AddChild((TLNode)childNode.Clone());
            }
        }
        #endregion INIT & EXIT

        ////////////////////////////////////////////////////////////////////////
        //  PUBLIC INTERFACE
        ////////////////////////////////////////////////////////////////////////
        #region PUBLIC INTERFACE

        public void AddChild(TLNode pNode)
        {
            // The child is appended and its parent is set before the view is attached, so the
            // child's subtree joins the view only when this node already has one.
            m_oChildren.Add(pNode);
            pNode.SetParent(this);
            if (m_oTLView != null)
            {
                pNode.AttachToView(m_oTLView);
            }
            // With SortChildren on, the whole child list is re-sorted by the active column, and so
            // is each child's subtree, so the new child may not stay last.
            if (m_oTLView != null && m_oTLView.SortChildren)
            {
                SortInternalChildren();
            }
        }
        public bool RemoveChild(TLNode pNode)
        {
            // The result reports whether pNode was in the list.
            bool removed = m_oChildren.Remove(pNode);
            pNode.SetParent(null);
            // Detaching takes the node out of the view's selection and unbinds its sub-items from
            // the view.
            if (m_oTLView != null)
            {
                pNode.DetachFromView(m_oTLView);
            }
            return removed;
        }
        public bool RemoveChildAt(int pIndex)
        {
            // An out-of-range index returns false and changes nothing.
            if (pIndex < 0 || pIndex >= m_oChildren.Count)
            {
                return false;
            }
            TLNode childNode = m_oChildren[pIndex];

            m_oChildren.RemoveAt(pIndex);
            childNode.SetParent(null);
            if (m_oTLView != null)
            {
                childNode.DetachFromView(m_oTLView);
            }
            return true;
        }
        public void InsertChild(int index, TLNode pNode)
        {
            // An index at or past the end appends. A negative index reaches List.Insert, which
            // throws. Unlike AddChild, no sort follows, so the given position holds.
            if (index >= m_oChildren.Count)
            {
                m_oChildren.Add(pNode);
            }
            else
            {
                m_oChildren.Insert(index, pNode);
            }
            pNode.SetParent(this);
            if (m_oTLView != null)
            {
                pNode.AttachToView(m_oTLView);
            }
        }
        /// <summary>
        /// Only the child-list methods call this; the public Parent setter writes the same field
        /// without touching any child list.
        /// </summary>
        private void SetParent(TLNode aParentNode)
        {
            m_oParent = aParentNode;
        }
        public int ChildCount => m_oChildren.Count;

        public int SubItemCount => m_oItems.Count;

        /// <summary>
        /// Returns the live list, not a copy, so later additions and removals show through it.
        /// </summary>
        public IReadOnlyList<ATLSubItem> SubItems => m_oItems;

        /// <summary>
        /// A change takes effect at the next BuildLocations.
        /// </summary>
        public int Indent
        {
            get
            {
                return m_iIndent;
            }
            set
            {
                m_iIndent = value;
            }
        }

        public Image Image
        {
            get
            {
                return m_oImage;
            }
            set
            {
                // Setting the image also sets its drawn size. It is empty for null, scaled by
                // GetImageScalingSize when ScaleFactorHiRes is at least 1, and the image's own
                // size otherwise. Row height and image placement pick up the new size only at the
                // next layout.
                m_oImage = value;
                if (m_oImage == null)
                {
                    m_imageSize = Size.Empty;
                    return;
                }
                if (FormsUtil.ScaleFactorHiRes >= 1)
                {
                    m_imageSize = FormsUtil.GetImageScalingSize(m_oImage.Size);
                    return;
                }
                m_imageSize = m_oImage.Size;
            }
        }

        /// <summary>
        /// Painted instead of Image only while the node is active and Image is non-null, and it is
        /// drawn at Image's size.
        /// </summary>
        public Image ImageSelected
        {
            get
            {
                return m_imageSelected;
            }
            set
            {
                m_imageSelected = value;
            }
        }

        /// <summary>
        /// A node whose own flag is false still reports true when any ancestor is hidden. Layout,
        /// paint and hit testing check only the own flag, because their recursion already stops at
        /// the hidden ancestor.
        /// </summary>
        public bool Hidden
        {
            get
            {
                //  if I'm hidden return we can end
                if (m_Hidden)
                {
                    return true;
                }

                //  check my parent & all my parent's parents for thier hidden status
                //  if any of them are hidden, I am hidden as well.
                TLNode parentNode = m_oParent;
                while (parentNode != null)
                {
                    if (parentNode.Hidden)
                    {
                        return true;
                    }
                    else
                    {
                        parentNode = parentNode.Parent;
                    }
                }
                return false;
            }
            set
            {
                // Sets only this node's flag; descendants report hidden through the getter without
                // being changed.
                m_Hidden = value;
            }
        }

        /// <summary>
        /// Requires an attached view.
        /// </summary>
        public virtual Font Font => m_oTLView.Font;

        /// <summary>
        /// Looks for the term as a substring of each visible column's summary text, using
        /// current-culture comparison; the first hit returns true. Null or empty summaries are
        /// skipped and children are not searched. An empty term matches any non-empty summary,
        /// because IndexOf returns 0 for it.
        /// </summary>
        public bool Search(string pSearchTerm, bool pIgnoreCase)
        {
            foreach (ATLSubItem subItem in m_oItems)
            {
                if (subItem.Column.Visible)
                {
                    string text = subItem.GetSummaryString(true);
                    if (!string.IsNullOrEmpty(text) && text.IndexOf(pSearchTerm, pIgnoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture) >= 0)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// After this, layout and paint draw no cells for this node until sub-items are added
        /// again.
        /// </summary>
        public void ClearSubItems()
        {
            m_oItems.Clear();
        }

        /// <summary>
        /// The sub-item's list position decides its column: at the next AttachToView it binds to
        /// the column with the same index.
        /// </summary>
        public void AddSubItem(ATLSubItem pSubItem)
        {
            m_oItems.Add(pSubItem);
            pSubItem.AttachToParent(this);
        }

        public void InsertSubItem(int pIndex, ATLSubItem pSubItem)
        {
            // An index past the end is padded with TLSubItemNull placeholders so the sub-item
            // lands exactly at pIndex. For example, with 2 items and pIndex 5, positions 2 to 4
            // become placeholders and the new one sits at 5. A negative index throws in
            // List.Insert.
            if (pIndex <= m_oItems.Count)
            {
                m_oItems.Insert(pIndex, pSubItem);
            }
            else
            {
                for (int i = m_oItems.Count; i < pIndex; i++)
                {
                    TLSubItemNull nullSubItem = new TLSubItemNull();
                    m_oItems.Add(nullSubItem);
                    nullSubItem.AttachToParent(this);
                }
                m_oItems.Add(pSubItem);
            }
            // Both branches attach the new sub-item to this node.
            pSubItem.AttachToParent(this);
        }

        /// <summary>
        /// Grows the list to pCount with placeholders so every column has a cell; does nothing when
        /// the list is already that long.
        /// </summary>
        public void PadNullItems(int pCount)
        {
            for (int i = m_oItems.Count; i < pCount; i++)
            {
                TLSubItemNull nullSubItem = new TLSubItemNull();
                m_oItems.Add(nullSubItem);
                nullSubItem.AttachToParent(this);
            }
        }

        /// <summary>
        /// An out-of-range index yields null instead of throwing.
        /// </summary>
        public ATLSubItem GetSubItem(int pIndex)
        {
            if (pIndex < 0 || pIndex >= m_oItems.Count)
            {
                return null;
            }
            return m_oItems[pIndex];
        }

        /// <summary>
        /// Returns the first sub-item bound to the same column instance, or null when none matches.
        /// </summary>
        public ATLSubItem GetSubItem(TLColumn pColumn)
        {
            foreach (ATLSubItem subItem in m_oItems)
            {
                if (subItem.Column == pColumn)
                {
                    return subItem;
                }
            }
            return null;
        }

        /// <summary>
        /// The array is new, but the sub-items in it are the same objects as in the node.
        /// </summary>
        public ATLSubItem[] GetSubItemsCopy()
        {
            return m_oItems.ToArray();
        }

        /// <summary>
        /// Pairs sub-items by index and gives each existing one the copied sub-item's column,
        /// location and width. Copies beyond this node's count are skipped: with 3 sub-items and an
        /// array of 5, only the first 3 change.
        /// </summary>
        public void ApplyCopiedProperties(ATLSubItem[] pSubItems)
        {
            for (int i = 0; i < pSubItems.Length; i++)
            {
                ATLSubItem copiedSubItem = pSubItems[i];
                ATLSubItem subItem = GetSubItem(i);
                if (subItem != null)
                {
                    subItem.AttachTreeListView(m_oTLView, copiedSubItem.Column);
                    subItem.SetLocation(copiedSubItem.GetLocation());
                    subItem.SetWidth(copiedSubItem.Width);
                }
            }
        }

        internal int IndexOfSubItem(ATLSubItem pSubItem)
        {
            // Matches by reference, so sub-items with equal values each keep their own column.
            for (int i = 0; i < m_oItems.Count; i++)
            {
                if (ReferenceEquals(m_oItems[i], pSubItem))
                {
                    return i;
                }
            }
            return -1;
        }

        public virtual bool Collapsed
        {
            get
            {
                return m_bCollapsed;
            }
            set
            {
                // Returning early on an unchanged value avoids a full relayout and a duplicate
                // event. A real change requires an attached view, which relays out every location
                // and then raises the collapse event.
                if (value == m_bCollapsed)
                {
                    return;
                }
                m_bCollapsed = value;
                m_oTLView.RebuildLocations(true);
                m_oTLView.RaiseNodeCollapseChanged(this);
            }
        }

        /// <summary>
        /// Sets the flag with no relayout and no event, so the caller must trigger a layout for the
        /// change to show.
        /// </summary>
        public void SetCollapse(bool pVal)
        {
            m_bCollapsed = pVal;
        }

        public object Tag
        {
            get
            {
                return m_oTag;
            }
            set
            {
                m_oTag = value;
            }
        }

        public object GroupTag
        {
            get
            {
                return m_GroupTag;
            }
            set
            {
                m_GroupTag = value;
            }
        }

        public object NestingNode
        {
            get
            {
                return m_nestingNode;
            }
            set
            {
                m_nestingNode = value;
            }
        }

        public string GroupSubject
        {
            get
            {
                return m_sGroupSubject;
            }
            set
            {
                m_sGroupSubject = value;
            }
        }
        public List<TLNode> Children => m_oChildren;

        /// <summary>
        /// Only leaf children's Tags are compared, by reference, because object == is used. A child
        /// that has children is searched through, but its own Tag is never tested. The loop keeps
        /// running after a match, and the result is true if any leaf anywhere below matches.
        /// </summary>
        public bool ContainsGroupChild(object pChildMarkup)
        {
            bool contains = false;
            foreach (TLNode childNode in Children)
            {
                if (childNode.Children.Count > 0)
                {
                    contains |= childNode.ContainsGroupChild(pChildMarkup);
                }
                else if (childNode.Tag == pChildMarkup)
                {
                    contains = true;
                }
            }
            return contains;
        }

        /// <summary>
        /// Depth-first, in pre-order. Unlike ContainsGroupChild, it also tests the Tag of children
        /// that have children, and it returns the first match or null.
        /// </summary>
        public TLNode GetGroupChildNode(object pChildMarkup)
        {
            foreach (TLNode childNode in Children)
            {
                if (childNode.Tag == pChildMarkup)
                {
                    return childNode;
                }
                if (childNode.Children.Count > 0)
                {
                    TLNode groupChildNode = childNode.GetGroupChildNode(pChildMarkup);
                    if (groupChildNode != null)
                    {
                        return groupChildNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Descends only through children whose GroupTag is non-null, so a group node below a child
        /// without a GroupTag is not collected. The result is in pre-order.
        /// </summary>
        public List<TLNode> GetAllGroupNodes()
        {
            List<TLNode> list = new List<TLNode>();
            foreach (TLNode childNode in Children)
            {
                if (childNode.GroupTag != null)
                {
                    list.Add(childNode);
                    list.AddRange(childNode.GetAllGroupNodes());
                }
            }
            return list;
        }
        /// <summary>
        /// Returns every descendant in pre-order, including hidden and collapsed ones, but not this
        /// node.
        /// </summary>
        public List<TLNode> GetAllChildren()
        {
            List<TLNode> list = new List<TLNode>();
            foreach (TLNode childNode in Children)
            {
                list.Add(childNode);
                list.AddRange(childNode.GetAllChildren());
            }
            return list;
        }

        internal TLView GetTLView()
        {
            return m_oTLView;
        }

        public TLNode Parent
        {
            get
            {
                return m_oParent;
            }
            set
            {
                m_oParent = value;
            }
        }

        /// <summary>
        /// The row rectangle in scrolled, on-screen coordinates; Rectangle.Empty when detached.
        /// </summary>
        public virtual Rectangle Rectangle => GetBounds();

        internal Rectangle GetBounds()
        {
            if (m_oTLView == null)
            {
                return Rectangle.Empty;
            }
            // The stored layout position is shifted by both scroll offsets, and the size covers
            // this row only.
            return new Rectangle(new Point(m_oLocation.X + m_oTLView.HScrollOffset, m_oLocation.Y + m_oTLView.VScrollOffset), m_oSize);
        }

        public Rectangle RectangleWithChildern
        {
            get
            {
                if (m_oChildren == null || m_oChildren.Count == 0)
                {
                    return Rectangle;
                }
                Rectangle rectangle = Rectangle;
                int height = rectangle.Height;
                foreach (TLNode childNode in m_oChildren)
                {
                    // A hidden child adds nothing and a collapsed child adds only its own row.
                    if (!childNode.Hidden)
                    {
                        height += childNode.Collapsed ? childNode.Rectangle.Height : childNode.RectangleWithChildern.Height;
                    }
                }
                rectangle.Height = height;
                return rectangle;
            }
        }
        /// <summary>
        /// Also true before the first layout, when the height is still 0; requires an attached
        /// view.
        /// </summary>
        public bool IsStandardHeight
        {
            get
            {
                return m_oSize.Height == m_oTLView.StandardTextHeight || m_oSize.Height == 0;
            }
        }

        /// <summary>
        /// Reports zero while collapsed, even though m_iBodyHeight may still hold an older value.
        /// </summary>
        internal int GetBodyHeight()
        {
            if (m_bCollapsed)
            {
                return 0;
            }
            return m_iBodyHeight;
        }

        /// <summary>
        /// Requires an attached view; shifted by the same scroll offsets as the row.
        /// </summary>
        public Rectangle TreeClickerBox => new Rectangle(new Point(m_oTreeClickerBox.X + m_oTLView.HScrollOffset, m_oTreeClickerBox.Y + m_oTLView.VScrollOffset), m_oTreeClickerBox.Size);

        public Point ImageLocation => new Point(m_imageLocation.X + m_oTLView.HScrollOffset, m_imageLocation.Y + m_oTLView.VScrollOffset);

        internal int GetRowIndex()
        {
            return m_iPaintIndex;
        }

        /// <summary>
        /// The position among siblings, or among the view's top-level nodes when there is no
        /// parent; -1 when neither applies.
        /// </summary>
        public int ChildIndex
        {
            get
            {
                if (m_oParent != null)
                {
                    return m_oParent.Children.IndexOf(this);
                }
                if (m_oTLView != null)
                {
                    return m_oTLView.Nodes.IndexOf(this);
                }
                return -1;
            }
        }

        /// <summary>
        /// Both neighbours are looked up by the view, so the node must be attached.
        /// </summary>
        public TLNode PrevNode => m_oTLView.GetPreviousVisibleNode(this);

        public TLNode NextNode => m_oTLView.GetNextVisibleNode(this);

        /// <summary>
        /// Binds sub-item i to TLColumns[i], so the view needs at least as many columns as this
        /// node has sub-items or the indexer throws. Children are attached after the node's own
        /// sub-items.
        /// </summary>
        internal void AttachToView(TLView pTLView)
        {
            m_oTLView = pTLView;
            for (int i = 0; i < m_oItems.Count; i++)
            {
                ATLSubItem subItem = m_oItems[i];
                subItem.AttachTreeListView(pTLView, m_oTLView.TLColumns[i]);
            }
            foreach (TLNode childNode in m_oChildren)
            {
                childNode.AttachToView(m_oTLView);
            }
        }

        internal void DetachFromView(TLView pTLView)
        {
            // The view reference must be non-null on entry, because the selection is read from it
            // before it is cleared.
            if (m_oTLView.SelectedNodes != null && m_oTLView.SelectedNodes.Contains(this))
            {
                m_oTLView.SelectedNodes.Remove(this);
            }
            m_oTLView = null;
            foreach (ATLSubItem subItem in m_oItems)
            {
                subItem.DetachView(pTLView);
            }
            foreach (TLNode childNode in m_oChildren)
            {
                childNode.DetachFromView(m_oTLView);
            }
        }

        /// <summary>
        /// Steps run in a fixed order: skip if this node's own flag is hidden, then the expand box,
        /// then a check of whether the cell under the pointer allows selection, then selection,
        /// then dispatch to that cell or the first sub-item, and only then the children.
        /// </summary>
        internal virtual bool ProcessMouseDown(MouseEventArgs e)
        {
            if (m_Hidden)
            {
                return false;
            }

            // The expand box reacts only when there are children, which matches Paint drawing it
            // only in that case.
            if (m_oChildren.Count > 0 && TreeClickerBox.Contains(e.Location))
            {
                // A dummy node's expand box collapses or expands every node of the view, itself
                // included, so its own state tells which way the next click goes.
                if (IsDummy)
                {
                    if (Collapsed)
                        m_oTLView.UnCollapseAll();
                    else
                        m_oTLView.CollapseAll();
                    return true;
                }
                Collapsed = !Collapsed;
                return true;
            }

            // Each cell's hit area is stretched to the full row height, so points below a shorter
            // cell still count for that cell.
            Rectangle rectangle = GetBounds();
            bool isAllowingSelection = true;
            foreach (ATLSubItem subItem in m_oItems)
            {
                if (subItem.Column.Visible)
                {
                    Rectangle subItemRectangle = subItem.Rectangle;
                    subItemRectangle.Height = rectangle.Height;
                    if (subItemRectangle.Contains(e.Location))
                    {
                        isAllowingSelection = subItem.CheckAllowSelection(e.Location);
                        break;
                    }
                }
            }

            bool hitNode = false;
            if (rectangle.Contains(e.Location))
            {
                hitNode = true;
                if (e.Button == MouseButtons.Left)
                {
                    bool selected = IsSelected();
                    // With no modifiers, only an unselected node is selected; Ctrl alone never
                    // selects here; any press with Shift selects. The combinations left out are
                    // exactly the ones ProcessMouseUp handles.
                    if (isAllowingSelection && (!selected || m_oTLView.CTRLDown || m_oTLView.SHIFTDown) && (!m_oTLView.CTRLDown || m_oTLView.SHIFTDown))
                    {
                        m_oTLView.SelectNodeWithModifiers(this, m_oTLView.CTRLDown, m_oTLView.SHIFTDown, TLView.ChangeMethodEnum.Mouse);
                    }
                }
                else if (e.Button == MouseButtons.Right && !m_oTLView.SelectedNodes.Contains(this))
                {
                    m_oTLView.SelectedNode = this;
                }
            }
            // Only the first visible cell containing the point gets the event, and handling stops
            // there.
            foreach (ATLSubItem subItem in m_oItems)
            {
                if (subItem.Column.Visible)
                {
                    Rectangle subItemRectangle = subItem.Rectangle;
                    subItemRectangle.Height = rectangle.Height;
                    if (subItemRectangle.Contains(e.Location))
                    {
                        subItem.MouseDown(e);
                        m_oTLView.RaiseSubItemMouseDown(subItem, e);
                        return true;
                    }
                }
            }
            // A row hit that falls in no cell, such as the indent and image gap BuildLocations
            // cuts off the first column, goes to the first sub-item.
            if (hitNode && m_oItems.Count > 0)
            {
                ATLSubItem firstSubItem = m_oItems[0];
                firstSubItem.MouseDown(e);
                m_oTLView.RaiseSubItemMouseDown(firstSubItem, e);
                return true;
            }
            // Children are tried only after this row misses, and never when the node is collapsed.
            if (m_bCollapsed)
            {
                return false;
            }
            foreach (TLNode childNode in m_oChildren)
            {
                if (childNode.ProcessMouseDown(e))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only left-button releases on this row can change selection; selected is read before the
        /// selection call changes it.
        /// </summary>
        internal virtual bool ProcessMouseUp(MouseEventArgs e)
        {
            if (GetBounds().Contains(e.Location) && e.Button == MouseButtons.Left)
            {
                bool selected = IsSelected();
                if ((m_oTLView.CTRLDown && !m_oTLView.SHIFTDown) || (selected && !m_oTLView.CTRLDown && !m_oTLView.SHIFTDown))
                {
                    m_oTLView.SelectNodeWithModifiers(this, m_oTLView.CTRLDown, m_oTLView.SHIFTDown, TLView.ChangeMethodEnum.Mouse);
                    return true;
                }
            }
            if (m_bCollapsed)
            {
                return false;
            }
            foreach (TLNode childNode in m_oChildren)
            {
                if (childNode.ProcessMouseUp(e))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// With an image, its drawn height plus 2 replaces the text height even when smaller: a 12
        /// px image with a 16 px text height gives 14.
        /// </summary>
        public int StandardHeight
        {
            get
            {
                int height = m_oTLView.StandardTextHeight;
                if (m_oImage != null)
                {
                    height = m_imageSize.Height + 2;
                }
                return height;
            }
        }

        /// <summary>
        /// Returns the height used by this row and its visible descendants, so a parent stacks
        /// children by adding the returns to pY. A hidden node returns 0 and takes no paint index,
        /// so the rows after it close the gap. pIndex advances in pre-order.
        /// </summary>
        internal virtual int BuildLocations(int pY, int treeOffset, int pWidth, ref int pIndex)
        {
            if (m_Hidden)
            {
                return 0;
            }
            m_iPaintIndex = pIndex;
            pIndex++;
            // The indent is added before any use, so it shifts this row and everything below it.
            treeOffset += m_iIndent;
            int height = m_oTLView.StandardTextHeight;
            int imageWidth = 0;
            int imageHeight = 0;
            if (m_oImage != null)
            {
                imageWidth = m_imageSize.Width;
                imageHeight = m_imageSize.Height;
                height = imageHeight + 2;
            }
            // The expand box spans StandardTreeOffset pixels just left of the tree offset, at text
            // height and at the row's top. For example, treeOffset 20 and StandardTreeOffset 16
            // give a box at X 4, 16 wide.
            m_oTreeClickerBox = new Rectangle(treeOffset - m_oTLView.StandardTreeOffset, pY, m_oTLView.StandardTreeOffset, m_oTLView.StandardTextHeight);
            bool firstVisible = true;
            // This indexes TLColumns by sub-item position; sub-items beyond the columns are skipped.
            for (int i = 0; i < m_oItems.Count && i < m_oTLView.TLColumns.Count; i++)
            {
                TLColumn column = m_oTLView.TLColumns[i];
                if (column.Visible)
                {
                    int x = column.GetX();
                    int width = column.Width;
                    // The first visible column gives up the tree offset plus the image width on
                    // its left. For example, a column at X 0, 200 wide, with treeOffset 36 and a
                    // 16 px image, places the cell at X 52, 148 wide.
                    if (firstVisible)
                    {
                        x += treeOffset + imageWidth;
                        width -= treeOffset + imageWidth;
                        firstVisible = false;
                    }
                    ATLSubItem subItem = m_oItems[i];
                    subItem.SetLocation(new Point(x, pY));
                    subItem.SetWidth(width);
                    // The row grows to the tallest visible cell.
                    if (subItem.Height > height)
                    {
                        height = subItem.Height;
                    }
                }
            }
            m_oLocation = new Point(0, pY);
            m_oSize = new Size(pWidth, height);

            if (m_oImage != null)
            {
                int imageRowHeight = m_oTLView.StandardTextHeight;
                // The image is centred in the larger of the text height and image height plus 2,
                // not in the final row height, so a taller cell does not move it. With text height
                // 20 and a 12 px image, it sits 4 px below the row's top.
                if (imageHeight + 2 > imageRowHeight)
                {
                    imageRowHeight = imageHeight + 2;
                }
                m_imageLocation = new Point(treeOffset, pY + (imageRowHeight - m_imageSize.Height) / 2);
            }
            m_iBodyHeight = 0;
            if (!m_bCollapsed)
            {
                // Children are indented one more tree step, and each is placed directly below the
                // row and the children already laid out.
                treeOffset += m_oTLView.StandardTreeOffset;
                foreach (TLNode childNode in m_oChildren)
                {
                    m_iBodyHeight += childNode.BuildLocations(pY + height + m_iBodyHeight, treeOffset, pWidth, ref pIndex);
                }
            }
            return height + m_iBodyHeight;
        }

        /// <summary>
        /// Searches in pre-order. Every recursive call resets pRectangle first, so it stays
        /// Rectangle.Empty when nothing is found.
        /// </summary>
        internal virtual TLNode FindNodeFromPoint(Point pLocation, out Rectangle pRectangle)
        {
            pRectangle = Rectangle.Empty;
            if (m_Hidden)
            {
                return null;
            }
            Rectangle rectangle = GetBounds();
            if (rectangle.Contains(pLocation))
            {
                pRectangle = rectangle;
                return this;
            }
            if (!m_bCollapsed)
            {
                foreach (TLNode childNode in m_oChildren)
                {
                    TLNode foundNode = childNode.FindNodeFromPoint(pLocation, out pRectangle);
                    if (foundNode != null)
                    {
                        return foundNode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Fills the whole row rectangle with the selection brush; subclasses may override it.
        /// </summary>
        internal virtual void PaintActiveBackground(Graphics g)
        {
            g.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushSelection, Rectangle);
        }

        /// <summary>
        /// Called only for root nodes, and paints only when the UI theme is off.
        /// </summary>
        internal virtual void PaintRootBackground(Graphics g)
        {
            if (!m_oTLView.UseUITheme)
            {
                g.FillRectangle(ColorUtil.BB_COLOR_TABLE.BrushNeutralLight, Rectangle);
            }
        }

        public Color TextColor => GetTextColor(IsSelected());

        /// <summary>
        /// Selected or highlighted text takes the selection color. Otherwise the themed fore color
        /// is used, or the system control text color without the theme.
        /// </summary>
        public virtual Color GetTextColor(bool pActive)
        {
            if (pActive)
            {
                return ColorUtil.BB_COLOR_TABLE.SelectedTextColor;
            }
            if (m_oTLView.UseUITheme)
            {
                return ColorUtil.BB_COLOR_TABLE.ForeColor;
            }
            return SystemColors.ControlText;
        }

        internal virtual void Paint(Graphics g)
        {
            if (m_Hidden)
            {
                return;
            }
            Rectangle rectangle = Rectangle;
            // The total includes the visible descendants, so a parent row that is off screen still
            // recurses when its children reach into view.
            int totalHeight = rectangle.Height + GetBodyHeight();
            // Culls only when the whole block ends above 0 or starts below the view's height.
            if (rectangle.Y + totalHeight < 0 || rectangle.Y > m_oTLView.Height)
            {
                return;
            }
            TLColumn firstColumn = m_oTLView.TLColumns[m_oTLView.GetFirstVisibleColumnIndex()];
            // The clip band starts at X 0 regardless of horizontal scroll and limits this row's
            // drawing to its own vertical band.
            Rectangle rect = new Rectangle(0, rectangle.Y, rectangle.Width, rectangle.Height);
            // Graphics.Clip returns a copy, which is restored and disposed once the row is drawn.
            Region region = g.Clip;
            g.IntersectClip(rect);

            // The root background is drawn first so the selection fill can cover it.
            if (IsRootNode())
            {
                PaintRootBackground(g);
            }
            // The view's highlight node is painted as active, just like a selected node.
            bool active = IsSelected() || m_oTLView.HighlightNode == this;
            if (active)
            {
                PaintActiveBackground(g);
            }
            Image image = null;
            if (m_oImage != null)
            {
                if (active && m_imageSelected != null)
                {
                    image = m_imageSelected;
                }
                else
                {
                    image = m_oImage;
                }
            }
            if (image != null)
            {
                Point imageLocation = ImageLocation;
                // The image is drawn only when it starts left of the first visible column's right
                // edge. The drawn (scaled) image width is used in this test.
                if (imageLocation.X + m_imageSize.Width < firstColumn.Width)
                {
                    g.DrawImage(image, imageLocation.X, imageLocation.Y, m_imageSize.Width, m_imageSize.Height);
                }
            }
            // Drawn only when there are children, in the same color as the row's text.
            if (m_oChildren.Count > 0)
            {
                DrawingUtil.DrawCollapseButton(g, TreeClickerBox, m_bCollapsed, DrawingUtil.DrawingJustificationEnu.Left, GetTextColor(active));
            }
            int count = m_oTLView.TLColumns.Count;
            for (int i = 0; i < m_oItems.Count; i++)
            {
                if (i < count)
                {
                    TLColumn column = m_oTLView.TLColumns[i];
                    if (column.Visible)
                    {
                        ATLSubItem subItem = m_oItems[i];
                        Rectangle subItemRectangle = subItem.Rectangle;
                        // Cells of zero or negative width are skipped; the first column gets one
                        // when it is narrower than the indent and image gap.
                        if (subItemRectangle.Width > 0)
                        {
                            // A clipping cell gets the current clip narrowed to its rectangle, and
                            // the previous clip is restored and disposed afterwards.
                            if (subItem.ClipWhenDrawing)
                            {
                                Region subItemRegion = g.Clip;
                                g.IntersectClip(subItemRectangle);
                                subItem.Paint(g, active);
                                g.Clip = subItemRegion;
                                subItemRegion.Dispose();
                            }
                            else
                            {
                                subItem.Paint(g, active);
                            }
                        }
                    }
                }
            }
            // The cursor node gets a dashed outline inset by one pixel on the right and bottom so
            // it stays inside the row.
            if (IsCursorNode())
            {
                Color color = GetTextColor(active);
                Pen pen = new Pen(color)
                {
                    DashPattern = new float[] { 1f, 1f }
                };
                Rectangle cursorRectangle = new Rectangle(rectangle.X, rectangle.Y, rectangle.Width - 1, rectangle.Height - 1);
                g.DrawRectangle(pen, cursorRectangle);
                pen.Dispose();
            }
            // The clip is restored before the children, because each child sets up its own band.
            g.Clip = region;
            region.Dispose();
            if (!m_bCollapsed)
            {
                foreach (TLNode childNode in m_oChildren)
                {
                    // Each hierarchy line is drawn just before its child's row is painted.
                    if (DrawsHierarchy)
                    {
                        DrawHierarchy(g, childNode);
                    }
                    childNode.Paint(g);
                }
            }
        }

        /// <summary>
        /// A second pass over the same visible cells and expanded children, with no culling or
        /// clipping.
        /// </summary>
        internal void PostPaint(Graphics g)
        {
            if (m_Hidden)
            {
                return;
            }
            int count = m_oTLView.TLColumns.Count;
            for (int i = 0; i < m_oItems.Count; i++)
            {
                if (i < count)
                {
                    TLColumn column = m_oTLView.TLColumns[i];
                    if (column.Visible)
                    {
                        ATLSubItem subItem = m_oItems[i];
                        subItem.PostPaint(g);
                    }
                }
            }
            if (!m_bCollapsed)
            {
                foreach (TLNode childNode in m_oChildren)
                {
                    childNode.PostPaint(g);
                }
            }
        }

        /// <summary>
        /// Decided by the view's IsNodeInView; false when detached.
        /// </summary>
        public bool IsRootNode()
        {
            return m_oTLView != null && m_oTLView.IsNodeInView(this);
        }

        /// <summary>
        /// False when detached.
        /// </summary>
        internal bool IsSelected()
        {
            return m_oTLView != null && m_oTLView.SelectedNodes.Contains(this);
        }

        /// <summary>
        /// Requires an attached view.
        /// </summary>
        internal bool IsCursorNode()
        {
            return this == m_oTLView.CursorNode;
        }

        /// <summary>
        /// The widest preferred width for this column across the whole subtree, including collapsed
        /// and hidden nodes. pColumn must be a valid sub-item index in every node, or the indexer
        /// throws.
        /// </summary>
        internal virtual int GetPreferredWidth(int pColumn)
        {
            ATLSubItem subItem = m_oItems[pColumn];
            int width = subItem.GetPreferredWidth();
            foreach (TLNode childNode in m_oChildren)
            {
                int preferredWidth = childNode.GetPreferredWidth(pColumn);
                if (preferredWidth > width)
                {
                    width = preferredWidth;
                }
            }
            return width;
        }

        /// <summary>
        /// Orders nodes by their row number from the last layout. Hidden nodes keep whatever index
        /// they last had, and equal indices compare as 0.
        /// </summary>
        public int CompareTo(TLNode other)
        {
            if (m_iPaintIndex < other.GetRowIndex())
            {
                return -1;
            }
            if (m_iPaintIndex > other.GetRowIndex())
            {
                return 1;
            }
            return 0;
        }

        public object Clone()
        {
            return new TLNode(this);
        }

        /// <summary>
        /// Uses the first sub-item's text when there is one.
        /// </summary>
        public override string ToString()
        {
            if (m_oItems.Count > 0)
            {
                return m_oItems[0].ToString();
            }
            return base.ToString();
        }
        #endregion PUBLIC INTERFACE

        ////////////////////////////////////////////////////////////////////////
        //  INTERNAL METHODS
        ////////////////////////////////////////////////////////////////////////

        internal void SortInternalChildren()
        {
            // Children are sorted through the sub-item each one has for the view's active column
            // and then rebuilt from each sub-item's Parent. Every child therefore needs such a
            // sub-item whose Parent is that child. Without a custom comparison, the sub-items'
            // default comparer is used, and each subtree is then sorted the same way.
            if (m_oChildren.Count == 0)
            {
                return;
            }
            List<ATLSubItem> list = new List<ATLSubItem>();
            foreach (TLNode childNode in m_oChildren)
            {
                ATLSubItem subItem = childNode.GetSubItem(GetTLView().ActiveColumn);
                list.Add(subItem);
            }
            Comparison<ATLSubItem> childrenSortComparison = GetTLView().ChildrenSortComparison;
            if (childrenSortComparison != null)
            {
                list.Sort(childrenSortComparison);
            }
            else
            {
                list.Sort();
            }
            m_oChildren.Clear();
            foreach (ATLSubItem subItem in list)
            {
                m_oChildren.Add(subItem.Parent);
            }
            foreach (TLNode childNode in m_oChildren)
            {
                childNode.SortInternalChildren();
            }
        }

        /// <summary>
        /// Moves the cell at the same position in every node of the subtree so cells stay aligned
        /// with columns. pNewIndex counts positions before the removal: with 5 items, moving 1 to 3
        /// inserts at 2, just before the item that was at 3; a pNewIndex of 5 or more appends.
        /// </summary>
        internal void MoveSubItem(int pOldIndex, int pNewIndex)
        {
            ATLSubItem item = m_oItems[pOldIndex];
            m_oItems.RemoveAt(pOldIndex);
            if (pNewIndex < m_oItems.Count + 1)
            {
                int index = pNewIndex;
                if (index > pOldIndex)
                {
                    index--;
                }
                m_oItems.Insert(index, item);
            }
            else
            {
                m_oItems.Add(item);
            }
            foreach (TLNode childNode in m_oChildren)
            {
                childNode.MoveSubItem(pOldIndex, pNewIndex);
            }
        }

        /// <summary>
        /// Whether dotted hierarchy lines are drawn from this node's expand box to each child
        /// </summary>
        public bool DrawsHierarchy { get; set; }

        /// <summary>
        /// Whether this node's expand box collapses or expands the whole view rather than the
        /// node alone
        /// </summary>
        public bool IsDummy { get; set; }

        /// <summary>
        /// Draws the dotted line down from under this node's expand box to the middle of the
        /// child's row, then across to the child's expand box (or to the end of its tree gap when
        /// the child has no children).
        /// </summary>
        private void DrawHierarchy(Graphics g, TLNode child)
        {
            using (Pen pen = new Pen(ColorUtil.BB_COLOR_TABLE.ControlDark))
            {
                pen.DashPattern = new float[] { 1, 1 };
                Rectangle clickerBox = TreeClickerBox;
                Rectangle childClickerBox = child.TreeClickerBox;
                // The vertical line sits 1.5 button widths right of this node's box and runs from
                // the bottom of that box to the middle of the child's box.
                int x = DrawingUtil.COLLAPSE_BUTTON_SIZE * 3 / 2 + clickerBox.X;
                Point start = new Point(x, clickerBox.Y + clickerBox.Height);
                Point end = new Point(x, childClickerBox.Y + childClickerBox.Height / 2);
                g.DrawLine(pen, start, end);

                int xChild = DrawingUtil.COLLAPSE_BUTTON_SIZE + childClickerBox.X;
                if (child.ChildCount == 0)
                {
                    xChild = childClickerBox.X + childClickerBox.Width;
                }
                g.DrawLine(pen, end, new Point(xChild, end.Y));
            }
        }
    }
}
