using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugins.UI.Themes;
using Mirilix.Plugins.UI.Utilities;
using Mirilix.Core.Utilities.UI.Support;
namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
    using Image = System.Drawing.Image; // Mirilix.Plugins.Image, a namespace, hides the type here
    /// <summary>
    /// This is the base nude. In addition to tree function properties,
    /// each node has tags to identify the type of object
    /// and what the node represents.
    /// </summary>
    public class TLNode : IComparable<TLNode>, ICloneable
    {
        private static int StandardNodeLength = FormsUtil.ScaleUIHiRes(16);

        /// <summary>
        /// The associated TreeListView
        /// </summary>
        protected TLView m_oTLView;
        /// <summary>
        /// Optional parent node
        /// </summary>
        private TLNode m_oParent;
        /// <summary>
        /// list of child nodes
        /// </summary>
        protected List<TLNode> m_oChildren;
        /// <summary>
        /// List of all subitems 
        /// There should be one subitem for every column in the list
        /// </summary>
        protected List<ATLSubItem> m_oItems;
        /// <summary>
        /// collapses node
        /// </summary>
        protected bool m_bCollapsed;
        /// <summary>
        /// Area to draw collapse clicker if hierichal
        /// </summary>
        protected Rectangle m_oTreeClickerBox;
        /// <summary>
        /// Rectangle that covers this node
        /// </summary>
        private Rectangle m_oBackgroundRectangle;
        /// <summary>
        /// Node location
        /// </summary>
        private Point m_oLocation;
        /// <summary>
        /// Node size
        /// </summary>
        protected Size m_oSize;
        /// <summary>
        /// Height of node's body (height of all child rows)
        /// </summary>
        protected int m_iBodyHeight;
        /// <summary>
        /// tag
        /// </summary>
        private Object m_oTag;
        /// <summary>
        /// Indent from parent
        /// </summary>
        private int m_iIndent;
        /// <summary>
        /// Name of image retreived from the theme
        /// </summary>
        private string m_sImageName;
        /// <summary>
        /// Image to be drawn in the tree column
        /// </summary>
        private Image m_oImage;
        /// <summary>
        /// Cached image size
        /// </summary>
        private Size m_oImageSize;
        /// <summary>
        /// Image drawing location
        /// </summary>
        private Point m_oImageLocation;
        /// <summary>
        /// Index to assist with sorting
        /// </summary>
        private int m_iIndex;
        /// <summary>
        /// Root index, there can be multiple root index values
        /// </summary>
        private int m_iRootIndex;
        /// <summary>
        /// Node is hidden
        /// </summary>
        private bool m_bHidden;
        /// <summary>
        /// Inidicates that collpase all button has been toggled
        /// </summary>
        private bool _collapseAll;
        /// <summary>
        /// Flag that indicates that hierarchy lines are drawn to the child nodes
        /// </summary>
        public bool DrawsHierarchy
        {
            get;
            set;
        }

        /// <summary>
        /// Determines whether the node should draw as a square or round square button
        /// </summary>
        public bool SquareCollase
        {
            get;
            set;
        }
        /// <summary>
        /// Indicates whether this node is a dummy node
        /// </summary>
        public bool IsDummy
        {
            get;
            set;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        public TLNode(bool pDrawSquare = true, bool pIsDummy = false)
        {
            m_oTLView = null;
            m_oParent = null;
            m_oChildren = new List<TLNode>();
            m_oItems = new List<ATLSubItem>();
            m_bCollapsed = false;
            m_oTag = null;
            m_iIndent = 0;
            m_oImage = null;
            m_oImageSize = Size.Empty;
            m_iIndex = 0;
            m_oImageLocation = Point.Empty;
            m_bHidden = false;
            SquareCollase = pDrawSquare;
            IsDummy = pIsDummy;
            _collapseAll = false;
            UpdateThemeColors();
        }

        /// <summary>
        /// clone OD
        /// </summary>
        /// <param name="pCloneSource"></param>
		private TLNode(TLNode pCloneSource)
        {
            m_oTLView = null;
            m_oParent = null;
            m_oChildren = new List<TLNode>();
            m_oItems = new List<ATLSubItem>();
            m_bCollapsed = pCloneSource.Collapsed;
            m_oTag = pCloneSource.Tag;
            m_iIndent = pCloneSource.m_iIndent;
            m_sImageName = pCloneSource.m_sImageName;
            m_oImage = pCloneSource.Image;
            m_oImageSize = pCloneSource.m_oImageSize;
            DrawsHierarchy = pCloneSource.DrawsHierarchy;
            IsDummy = pCloneSource.IsDummy;
            m_iIndex = pCloneSource.Index;
            m_oImageLocation = pCloneSource.ImageLocation;
            m_bHidden = pCloneSource.Hidden;

            // Subitems and children are cloned, not shared, and attached to the new node. The
            // clone starts with no view and no parent. Tag and Image are shared with the source.
            foreach (ATLSubItem lSubItem in pCloneSource.m_oItems)
            {
                AddSubItem(lSubItem.Clone());
            }
            foreach (TLNode lChildNode in pCloneSource.m_oChildren)
            {
                AddChild((TLNode)lChildNode.Clone());
            }
            UpdateThemeColors();
        }

        internal void UpdateThemeColors()
        {
            // A node keeps a theme image name so the image can be fetched again after a theme
            // change. Images set directly through the Image property clear the name and are not
            // refreshed.
            if (m_sImageName != null)
            {
                SetImage(BBTheme.Theme.Images.GetImageFromName(m_sImageName));
            }
        }
        /// <summary>
        /// Adds a child node to this node
        /// </summary>
        /// <param name="node"></param>
        public void AddChild(TLNode pNode)
        {
            m_oChildren.Add(pNode);
            pNode.SetParent(this);

            if (m_oTLView != null)
            {
                pNode.AttachTreeListView(m_oTLView);
            }
            // Sorting is skipped while the view's rebuild is suspended. InsertChild never sorts,
            // so an explicit position is kept.
            if (m_oTLView != null && m_oTLView.SortChildren && !m_oTLView.RebuildSuspended)
            {
                SortChildren();
            }
        }
        /// <summary>
        /// Removes a child node to this node
        /// </summary>
        /// <param name="node"></param>
        public Boolean RemoveChild(TLNode pNode)
        {
            // The parent is cleared and the view detached even when the node was not in this list,
            // and the result is still reported.
            Boolean lSuccess = m_oChildren.Remove(pNode);
            pNode.SetParent(null);

            if (m_oTLView != null)
            {
                pNode.DettachTreeListView(m_oTLView);
            }
            return lSuccess;
        }

        /// <summary>
        /// Removes a child node at index
        /// </summary>
        /// <param name="pIndex"></param>
        public Boolean RemoveChildAt(int pIndex)
        {
            if (pIndex < 0 || pIndex >= m_oChildren.Count) { return false; }
            TLNode lChild = m_oChildren[pIndex];
            m_oChildren.RemoveAt(pIndex);
            lChild.SetParent(null);

            if (m_oTLView != null)
            {
                lChild.DettachTreeListView(m_oTLView);
            }
            return true;
        }

        /// <summary>
        /// Inserts a child at desired index
        /// </summary>
        /// <param name="index"></param>
        /// <param name="pNode"></param>
        public void InsertChild(int index, TLNode pNode)
        {
            // An index at or past the end appends. A negative index throws from List.Insert.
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
                pNode.AttachTreeListView(m_oTLView);
            }
        }

        /// <summary>
        /// Sets the parent node
        /// </summary>
        /// <param name="node"></param>
        private void SetParent(TLNode pNode)
        {
            m_oParent = pNode;
        }

        /// <summary>
        /// Gets the number of child nodes
        /// </summary>
        public int ChildCount
        {
            get { return m_oChildren.Count; }
        }

        /// <summary>
        /// The number of this visible child nodes
        /// </summary>
        public int VisibleChildCount
        {
            get
            {
                return m_oChildren.FindAll(x => x.Hidden == false).Count;
            }
        }
        /// <summary>
        /// Gets the number of subitems
        /// </summary>
        /// <returns></returns>
        public int SubItemCount
        {
            get { return m_oItems.Count; }
        }

        /// <summary>
        /// gets or sets the indent from the parent node
        /// </summary>
        public int Indent
        {
            get { return m_iIndent; }

            set
            {
                m_iIndent = value;
            }
        }

        /// <summary>
        /// Gets or sets an image for tree column
        /// </summary>
        public string ImageName
        {
            get
            {
                return m_sImageName;
            }
            set
            {
                if (m_sImageName != value)
                {
                    m_sImageName = value;
                    SetImage(BBTheme.Theme.Images.GetImageFromName(m_sImageName));
                }
            }
        }

        /// <summary>
        /// Gets or sets the image
        /// </summary>
        public Image Image
        {
            private get { return m_oImage; }
            set
            {
                // Setting an image directly clears the theme name, so UpdateThemeColors will not
                // replace it.
                m_sImageName = null;
                SetImage(value);
            }
        }

        /// <summary>
        /// set the cached values for image size
        /// </summary>
        /// <param name="image"></param>
        private void SetImage(Image image)
        {
            m_oImage = image;
            if (m_oImage != null)
            {
                // Below a scale factor of 1 the image keeps its native size. Otherwise its size
                // goes through the high-resolution scaling helper. Only the size is cached; the
                // Image itself is drawn at this cached size.
                if (FormsUtil.ScaleFactorHiRes < 1)
                {
                    // The image is locked while its size is read. Paint locks the same object
                    // while drawing, so a shared Image is not used for both at once.
                    lock (m_oImage)
                    {
                        m_oImageSize = m_oImage.Size;
                    }
                }
                else
                {
                    lock (m_oImage)
                    {
                        m_oImageSize = FormsUtil.GetImageScalingSize(m_oImage.Size);
                    }
                }
            }
            else
            {
                m_oImageSize = Size.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the hidden flag, also check parents
        /// </summary>
        public Boolean Hidden
        {
            get
            {
                // A node counts as hidden if it or any ancestor has the flag set. The walk costs
                // one step per ancestor, and each step repeats the walk for that ancestor.
                if (m_bHidden) { return true; }

                for (TLNode lParentNode = m_oParent; lParentNode != null; lParentNode = lParentNode.Parent)
                {
                    if (lParentNode.Hidden) { return true; }
                }
                return false;
            }
            set
            {
                m_bHidden = value;
            }
        }

        /// <summary>
        /// Gets or sets the node's font.
        /// </summary>
        public virtual Font Font
        {
            get { return m_oTLView.Font; }
        }

        /// <summary>
        /// Attempts to find pSearchTerm in the node
        /// </summary>
        /// <param name="pSearchTerm"></param>
        /// <returns></returns>
        public Boolean Search(String pSearchTerm, Boolean pIgnoreCase)
        {
            foreach (ATLSubItem lSubItem in m_oItems)
            {
                if (lSubItem.Column != null && lSubItem.Column.Visible)
                {
                    String lValue = lSubItem.GetSummaryString(true);
                    if (!String.IsNullOrEmpty(lValue))
                    {
                        // Only subitems in visible columns are searched. Culture-aware comparison
                        // is used, and an empty or null summary never matches.
                        if (lValue.IndexOf(pSearchTerm, pIgnoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture) >= 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Clears all items
        /// </summary>
        public void ClearSubItems()
        {
            m_oItems.Clear();
        }
        /// <summary>
        /// Adds a sub item.
        /// If you are using more items than there are columns, then
        /// do not add a column witdth.
        /// </summary>
        /// <param name="item"></param>
        public void AddSubItem(ATLSubItem pSubItem)
        {
            m_oItems.Add(pSubItem);
            pSubItem.AttachParent(this);
        }

        /// <summary>
        /// Sets a subitem at a index. If the index is greater then the number of items,
        /// then padding will fill the gap
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSubItem"></param>
        public void SetSubItemAtIndex(int pIndex, ATLSubItem pSubItem)
        {
            // An existing slot is replaced in place. A missing slot is inserted, and any gap is
            // padded with null items.
            ATLSubItem lItem = GetSubItem(pIndex);
            if (lItem != null)
            {
                m_oItems[pIndex] = pSubItem;
                pSubItem.AttachParent(this);

            }
            else
            {
                InsertSubItem(pIndex, pSubItem);
            }

        }

        /// <summary>
        /// Inserts a subitem at a index
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSubItem"></param>
        public void InsertSubItem(int pIndex, ATLSubItem pSubItem)
        {
            // An index up to Count inserts and shifts later subitems. A larger index fills the gap
            // with TLSubItemNull items first, so subitem indexes stay lined up with column
            // indexes.
            if (pIndex <= m_oItems.Count)
            {
                m_oItems.Insert(pIndex, pSubItem);
            }
            else
            {
                for (int lIndex = m_oItems.Count; lIndex < pIndex; lIndex++)
                {
                    TLSubItemNull lSubItemNull = new TLSubItemNull();
                    m_oItems.Add(lSubItemNull);
                    lSubItemNull.AttachParent(this);
                }
                m_oItems.Add(pSubItem);
            }

            pSubItem.AttachParent(this);
        }

        /// <summary>
        /// Finds nulls in row and fills them with null items
        /// </summary>
        /// <param name="pIndex"></param>
        /// <param name="pSubItem"></param>
        public void PadNullItems(int pCount)
        {
            // This only adds null items up to pCount and never removes extra subitems.
            for (int lIndex = m_oItems.Count; lIndex < pCount; lIndex++)
            {
                TLSubItemNull lSubItemNull = new TLSubItemNull();
                m_oItems.Add(lSubItemNull);
                lSubItemNull.AttachParent(this);
            }
        }

        /// <summary>
        /// Gets a subitem
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public ATLSubItem GetSubItem(int pIndex)
        {
            if (pIndex < 0 || pIndex >= m_oItems.Count)
            {
                return null;
            }
            return m_oItems[pIndex];
        }

        /// <summary>
        /// Get the subitem that matches the pColumn heading
        /// </summary>
        /// <param name="pColumn"></param>
        /// <returns></returns>
        public ATLSubItem GetSubItem(TLColumn pColumn)
        {
            foreach (ATLSubItem lItem in m_oItems)
            {
                if (lItem.Column == pColumn)
                {
                    return lItem;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns a copy of the subitems array.  This is created so that we have 
        /// a place to copy the subitem properites to when creating a new tree root.
        /// </summary>
        public ATLSubItem[] GetSubItemsCopy()
        {
            return m_oItems.ToArray();
        }
        public void ApplyCopiedProperties(ATLSubItem[] pSubItems)
        {
            // Properties are copied by position. Source entries beyond this node's subitem count
            // are ignored.
            for (int lIndex = 0; lIndex < pSubItems.Length; lIndex++)
            {
                ATLSubItem item = pSubItems[lIndex];
                ATLSubItem lMyItem = this.GetSubItem(lIndex);
                if (lMyItem != null)
                {
                    lMyItem.AttachTreeListView(this.m_oTLView, item.Column);
                    lMyItem.SetLocation(item.GetLocation());
                    lMyItem.SetWidth(item.Width);
                }
            }
        }

        /// <summary>
        /// Gets the subitem index.  This will return -1 if the subitem was not found.
        /// </summary>
        /// <param name="pSubItem"></param>
        /// <returns></returns>
        internal int GetIndex(ATLSubItem pSubItem)
        {
            // Matching is by reference, so subitems with equal values each keep their own index.
            for (int lIndex = 0; lIndex < m_oItems.Count; lIndex++)
            {
                if (ReferenceEquals(m_oItems[lIndex], pSubItem))
                {
                    return lIndex;
                }
            }
            return -1;
        }
        /// <summary>
        /// Gets or sets the collapsed state
        /// </summary>
        public virtual Boolean Collapsed
        {
            get { return m_bCollapsed; }
            set
            {
                // The view is rebuilt only on an actual change. The node must be attached to a
                // view, or this throws.
                if (value != m_bCollapsed)
                {
                    m_bCollapsed = value;
                    m_oTLView.RebuildLocations(true);
                    m_oTLView.DoNodeCollapseChanged(this);
                }
            }
        }

        /// <summary>
        /// This sets the state with no rebuild and no event. The caller must rebuild locations
        /// afterwards.
        /// </summary>
        public void SetCollapse(Boolean pVal)
        {
            m_bCollapsed = pVal;
        }

        /// <summary>
        /// Gets or sets an object tag
        /// </summary>
        public Object Tag
        {
            get { return m_oTag; }
            set { m_oTag = value; }
        }
        /// <summary>
        /// Gets or sets the tag for groups, used for hierarchical list views
        /// </summary>
        public Object GroupTag { get; set; }

        public object NestingNode { get; set; }

        private string m_sGroupSubject = "";
        /// <summary>
        /// Gets and sets the Markup Type for group creation
        /// </summary>
        public string GroupSubject
        {
            get { return m_sGroupSubject; }
            set { m_sGroupSubject = value; }
        }
        /// <summary>
        /// Gets the list of children
        /// </summary>
        public List<TLNode> Children
        {
            get { return m_oChildren; }
        }

        /// <summary>
        /// Gets the list of subitems
        /// </summary>
        public List<ATLSubItem> SubItems
        {
            get { return m_oItems; }
        }
        public Boolean ContainsGroupChild(Object pChildMarkup)
        {
            Boolean lFound = false;
            // A node with children is searched but not itself compared. Only leaf tags are
            // matched, by reference.
            foreach (TLNode lNode in Children)
            {
                if (lNode.Children.Count > 0)
                {
                    lFound |= lNode.ContainsGroupChild(pChildMarkup);
                }
                else if (lNode.Tag == pChildMarkup)
                {
                    lFound = true;
                }
            }
            return lFound;
        }

        public TLNode GetGroupChildNode(Object pChildMarkup)
        {
            foreach (TLNode lNode in Children)
            {
                if (lNode.Tag == pChildMarkup)
                {
                    return lNode;
                }
                else if (lNode.Children.Count > 0)
                {
                    TLNode lGroupChildNode = lNode.GetGroupChildNode(pChildMarkup);
                    if (lGroupChildNode != null)
                    {
                        return lGroupChildNode;
                    }
                }

            }
            return null;
        }

        public List<TLNode> GetAllGroupNodes()
        {
            List<TLNode> lGroupNodes = new List<TLNode>();
            foreach (TLNode lNode in Children)
            {
                // The descent stops at the first node without a GroupTag, so groups below a plain
                // node are not returned.
                if (lNode.GroupTag != null)
                {
                    lGroupNodes.Add(lNode);
                    lGroupNodes.AddRange(lNode.GetAllGroupNodes());
                }
            }
            return lGroupNodes;
        }
        public List<TLNode> GetAllChildren()
        {
            List<TLNode> lGroupNodes = new List<TLNode>();
            foreach (TLNode lNode in Children)
            {
                lGroupNodes.Add(lNode);
                lGroupNodes.AddRange(lNode.GetAllChildren());
            }
            return lGroupNodes;
        }
        /// <summary>
        /// gets the tree view
        /// </summary>
        internal TLView TLView
        {
            get { return m_oTLView; }
        }

        /// <summary>
        /// Parent, null means this is a root.
        /// </summary>
        public TLNode Parent
        {
            get { return m_oParent; }
            set
            {
                m_oParent = value;
            }
        }

        /// <summary>
        /// Gets the Base rectangle + offset
        /// </summary>
        public virtual Rectangle Rectangle
        {
            get { return BaseRectangle; }
        }

        /// <summary>
        /// Returns the the base Rectangle for this object (does not include bodyHeight
        /// </summary>
        internal Rectangle BaseRectangle
        {
            get
            {
                if (m_oTLView == null) { return Rectangle.Empty; }

                // Stored locations are unscrolled. Every screen-facing rectangle adds the view's
                // current scroll offsets.
                return new Rectangle(
                    new Point(
                        m_oLocation.X + m_oTLView.HScrollOffset,
                        m_oLocation.Y + m_oTLView.VScrollOffset
                        ),
                    m_oSize
                    );
            }
        }
        /// <summary>
        /// Returns the the base Rectangle for this object (includes all child rows)
        /// </summary>
        public Rectangle RectangleWithChildern
        {
            get
            {
                if (m_oChildren == null || m_oChildren.Count == 0) { return Rectangle; }

                Rectangle lRec = Rectangle;
                int lHeight = lRec.Height;
                foreach (TLNode lNode in m_oChildren)
                {
                    // A collapsed child adds only its own row.
                    if (!lNode.Hidden)
                    {
                        if (!lNode.Collapsed)
                        {
                            lHeight += lNode.RectangleWithChildern.Height;
                        }
                        else
                        {
                            lHeight += lNode.Rectangle.Height;
                        }
                    }
                }
                lRec.Height = lHeight;
                return lRec;
            }
        }

        /// <summary>
        /// Returns true if the height of this is the same as the standard row height
        /// </summary>
        public Boolean IsStandardHeight
        {
            get
            {
                return (m_oSize.Height == m_oTLView.StandardTextHeight) || m_oSize.Height == 0;
            }
        }
        /// <summary>
        /// Returns the body height.  This is 0 if the node is collapsed.
        /// </summary>
        internal int BodyHeight
        {
            get
            {
                if (m_bCollapsed)
                    return 0;
                return m_iBodyHeight;
            }
        }

        /// <summary>
        /// Gets the tree Clicker box.  (The +/- box).
        /// </summary>
        public Rectangle ScrolledTreeClickerBox
        {
            get
            {
                return new Rectangle(
                    new Point(
                        m_oTreeClickerBox.X + m_oTLView.HScrollOffset,
                        m_oTreeClickerBox.Y + m_oTLView.VScrollOffset
                ),
                    m_oTreeClickerBox.Size
                    );
            }
        }

        /// <summary>
        /// Gets the scrolled image location
        /// </summary>
        public Point ImageLocation
        {
            get
            {
                return new Point(
                    m_oImageLocation.X + m_oTLView.HScrollOffset,
                    m_oImageLocation.Y + m_oTLView.VScrollOffset
                    );
            }
        }

        /// <summary>
        /// Gets the build index (row number)
        /// </summary>
        internal int Index
        {
            get { return m_iIndex; }
        }

        /// <summary>
        /// Gets the index from the all visible child nodes
        /// Does not apply to root nodes of the tree.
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
                else
                {
                    return -1;
                }
            }
        }
        /// <summary>
        /// Returns the node before the current node in the hierarchy ignoring those which are hidden.
        /// 
        /// The tree view has to contain this node displayed or a null is returned.
        /// </summary>
        public TLNode PrevNode
        {
            get
            {
                return m_oTLView.GetPrevNonHiddenNode(this);
            }
        }

        /// <summary>
        /// Returns the node after the current node in the hierarchy ignoring those which are hidden.
        /// 
        /// The tree view has to contain this node displayed or a null is returned.
        /// </summary>
        public TLNode NextNode
        {
            get
            {
                return m_oTLView.GetNextNonHiddenNode(this);
            }
        }

        /// <summary>
        /// Attaches a treeview to this node.
        ///
        /// This also starts calls to attach all the subitems and child nodes to the
        /// same treeview.
        /// </summary>
        /// <param name="treeListView"></param>
        public void AttachTreeListView(TLView pTreeListView)
        {
            // Subitem i is bound to column i, so the view must have at least as many columns as
            // this node has subitems.
            m_oTLView = pTreeListView;
            for (int lIndex = 0; lIndex < m_oItems.Count; lIndex++)
            {
                ATLSubItem item = m_oItems[lIndex];
                item.AttachTreeListView(pTreeListView, m_oTLView.TLColumns[lIndex]);
            }
            foreach (TLNode child in m_oChildren)
            {
                child.AttachTreeListView(m_oTLView);
            }
        }

        /// <summary>
        /// Detaches a tree.
        ///
        /// This also starts calls to detach all the subitems and child nodes.
        ///
        /// If this node is selected, it is removed from the tree selection.
        /// </summary>
        /// <param name="treeListView"></param>
        internal void DettachTreeListView(TLView pTreeListView)
        {
            // The selection is cleaned up before m_oTLView is cleared, because that reference is
            // needed to reach SelectedNodes. This throws if the node is not attached.
            if (m_oTLView.SelectedNodes != null && m_oTLView.SelectedNodes.Contains(this))
            {
                m_oTLView.SelectedNodes.Remove(this);
            }
            // After this line m_oTLView is null, so the children below are passed null rather than
            // pTreeListView.
            m_oTLView = null;
            foreach (ATLSubItem item in m_oItems)
            {
                item.DettachTreeListView(pTreeListView);
            }
            foreach (TLNode lChild in m_oChildren)
            {
                lChild.DettachTreeListView(m_oTLView);
            }
        }


        /// <summary>
        /// Checks location of a mouse click and reacts accordingly
        /// </summary>
        /// <param name="e"></param>
        /// <returns>True if a selevent occurred</returns>
        internal virtual Boolean ProcessMouseDown(MouseEventArgs e)
        {
            // Only this node's own hidden flag is checked here, not its parents'. A parent hidden
            // by its flag never reaches its children, so in practice the effect is the same.
            if (m_bHidden) { return false; }

            //the the collapse clicker was pressed, toggle the Collapsed flag
            if (m_oChildren.Count > 0)
            {
                Rectangle lScrolledClickerBox = ScrolledTreeClickerBox;

                //If this node has children and the collase clicker box is clicked,
                //We need to toggle and exit
                if (lScrolledClickerBox.Contains(e.Location))
                {
                    //if it's a Dummy Node we are going to collapse/uncollapse all
                    if (IsDummy)
                    {
                        // A dummy node's clicker toggles collapse for the whole view instead of
                        // for itself. _collapseAll records which way the last toggle went, and
                        // Paint uses it to draw the button state.
                        _collapseAll = !_collapseAll;
                        if (_collapseAll)
                        {
                            TLView.CollapseAll();
                        }
                        else
                        {
                            TLView.UnCollapseAll();
                        }
                    }
                    else
                    {
                        // This goes through the Collapsed property, not SetCollapse, so the view
                        // rebuilds its locations and raises the collapse-changed notification.
                        Collapsed = !Collapsed;
                    }
                    return true;
                }
            }

            //Check the base rectangle before branching to children.
            Rectangle lBaseRectangle = BaseRectangle;

            //Check sub items
            Boolean lAllowClickSelection = true;
            foreach (ATLSubItem lSubItem in m_oItems)
            {
                if (lSubItem.Column.Visible)
                {
                    Rectangle lSubRec = lSubItem.Rectangle;
                    // The subitem hit area is stretched to the full row height, so a click below a
                    // shorter subitem still counts as a hit on it.
                    lSubRec.Height = lBaseRectangle.Height;
                    if (lSubRec.Contains(e.Location))
                    {
                        lAllowClickSelection = lSubItem.CheckAllowSelection(e.Location);
                        break;
                    }
                }
            }

            Boolean lRightBaseRectangle = false;
            if (lBaseRectangle.Contains(e.Location))

            {
                lRightBaseRectangle = true;
                if (e.Button == MouseButtons.Left)
                {
                    Boolean lIsActiveNode = IsActiveNode();

                    // A left click selects here unless the subitem blocks it. A plain click on an
                    // already-selected node is held back, and so is a Ctrl-only click.
                    // ProcessMouseUp handles both cases, so dragging a selection does not collapse
                    // it on mouse down.
                    if (lAllowClickSelection &&
                        (!lIsActiveNode || m_oTLView.CTRLDown || m_oTLView.SHIFTDown) &&
                        (!m_oTLView.CTRLDown || m_oTLView.SHIFTDown))
                    {
                        m_oTLView.ProcessSelectNode(this, m_oTLView.CTRLDown, m_oTLView.SHIFTDown, TLView.ChangeMethodEnum.Mouse);
                    }
                }
                //Ok since the user right clicked, we should at least try to make the clicked on node selected.
                else if (e.Button == MouseButtons.Right)
                {
                    // A right click on a node outside the selection replaces the selection with
                    // this node alone. A right click inside an existing multi-selection leaves it
                    // unchanged.
                    if (!m_oTLView.SelectedNodes.Contains(this))
                    {
                        //don't support multiselect through keyboard here.
                        //Just select this node without firing any events
                        m_oTLView.SelectedNode = this;
                    }
                }
            }


            foreach (ATLSubItem lSubItem in m_oItems)
            {
                if (lSubItem.Column.Visible)
                {
                    Rectangle lSubRec = lSubItem.Rectangle;
                    lSubRec.Height = lBaseRectangle.Height;
                    if (lSubRec.Contains(e.Location))
                    {
                        lSubItem.MouseDown(e);                      // Make subitem available for click event
                        m_oTLView.DoSubItemMouseDown(lSubItem, e);  // Make subitem available for click event
                        return true;
                    }
                }
            }


            //If the node hasnt been selected, but it should have been
            //Mark the first subitem as mousedown, so if a click event is generated on it
            //it can be transfered even though it wasnt selected
            if (lRightBaseRectangle && m_oItems.Count > 0)
            {
                //Make the first item available for click event
                ATLSubItem lSubItem = m_oItems[0];
                lSubItem.MouseDown(e);
                m_oTLView.DoSubItemMouseDown(lSubItem, e);
                return true;
            }

            //Have children check if they were clicked on, recursively.
            if (!m_bCollapsed)
            {
                // Children are tested only after this row misses, because a child row lies below
                // its parent, never inside it. The first child that handles the event stops the
                // search.
                foreach (TLNode lNode in m_oChildren)
                {
                    if (lNode.ProcessMouseDown(e)) { return true; }
                }
            }
            return false;
        }

        /// <summary>
        /// Checks for mouse up, check children
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        internal virtual Boolean ProcessMouseUp(MouseEventArgs e)
        {
            if (BaseRectangle.Contains(e.Location) && e.Button == MouseButtons.Left)
            {
                bool lIsActivateNode = IsActiveNode();
                //if a ctrl node is pressed && SHIFT isn't … or
                //This node is selected && neither shift nor ctrl is pressed
                if ((m_oTLView.CTRLDown && !m_oTLView.SHIFTDown) ||
                    (lIsActivateNode && !m_oTLView.CTRLDown && !m_oTLView.SHIFTDown))
                {
                    m_oTLView.ProcessSelectNode(this, m_oTLView.CTRLDown, m_oTLView.SHIFTDown, TLView.ChangeMethodEnum.Mouse);
                    return true;
                }
            }

            //Have the children check the mouse up, to pass event up to parents
            if (!m_bCollapsed)
            {
                foreach (TLNode lNode in m_oChildren)
                {
                    if (lNode.ProcessMouseUp(e))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        public int StandardHeight
        {
            get
            {
                int lHeight = m_oTLView.StandardTextHeight;
                // This matches the height rule in BuildLocations, the image height plus 2 whenever
                // an image is set.
                if (m_oImage != null) { lHeight = m_oImageSize.Height + 2; }
                return lHeight;
            }
        }
        /// <summary>
        /// Recursively build the locations
        /// </summary>
        /// <param name="y">Starting Y</param>
        /// <returns>Size of this node and all subnodes</returns>
        internal virtual int BuildLocations(int pY, int treeOffset, int pWidth, ref int pIndex, int pRootIndex)
        {
            // A node hidden by its own flag takes no row, gets no index and returns height 0, so
            // the nodes after it move up. Its children are skipped along with it.
            if (m_bHidden) { return 0; }

            //toggle the build marker
            m_iRootIndex = pRootIndex;
            // The running row counter is shared across the whole build through the ref parameter.
            // Each visible node takes the current value and then advances it, which gives a
            // depth-first row order that CompareTo later relies on.
            m_iIndex = pIndex;
            pIndex++;

            // The indent adds up down the tree. This node's own indent is added to the offset the
            // parent passed in, and children get a further StandardNodeLength on top.
            treeOffset += m_iIndent;

            int lMaxHeight = m_oTLView.StandardTextHeight;

            int lImageWidth = 0;
            int lImageHeight = 0;
            if (m_oImage != null)
            {
                lImageWidth = m_oImageSize.Width;
                lImageHeight = m_oImageSize.Height;
                // An image sets the row height to the image height plus 2, replacing the standard
                // text height even when that is larger. A subitem that is taller can still raise
                // it further.
                lMaxHeight = lImageHeight + 2;
            }

            //The tree collapse clicker box  we'll move the rectangle offset by the next
            //amount just to make it line up nicely, looks a little better that way
            m_oTreeClickerBox = new Rectangle(treeOffset - m_oTLView.StandardTreeOffset, pY, StandardNodeLength, lMaxHeight);

            //position the subitems.  Here we make sure there are enough widths to cover the entire
            //tree (by using the subitem count, not the column count).
            //Widths are pulled from the tree columns
            Boolean lFirstItemMoved = true;
            // This loop walks the subitems, not the columns, and reads TLColumns at the same
            // index. Subitems beyond the column count are skipped.
            for (int lIndex = 0; lIndex < m_oItems.Count && lIndex < m_oTLView.TLColumns.Count; lIndex++)
            {
                TLColumn lCol = m_oTLView.TLColumns[lIndex];
                if (lCol.Visible)
                {
                    int lX = lCol.GetX();
                    int lW = lCol.Width;

                    // Only the first visible column is shifted right and narrowed by the tree
                    // offset plus the image width. This leaves room for the indent, the clicker
                    // and the image. Example: with a column at X 0 and width 200, an offset of 32
                    // and a 16-pixel image, the subitem goes to X 48 with width 152.
                    if (lFirstItemMoved)
                    {
                        lX += treeOffset + lImageWidth;
                        lW -= treeOffset + lImageWidth;
                        lFirstItemMoved = false;
                    }

                    ATLSubItem lSubItem = m_oItems[lIndex];
                    lSubItem.SetLocation(new Point(lX, pY));
                    lSubItem.SetWidth(lW);
                    if (lSubItem.Height > lMaxHeight)
                    {
                        lMaxHeight = lSubItem.Height;
                    }
                }
            }

            m_oLocation = new Point(0, pY);
            m_oSize = new Size(pWidth, lMaxHeight);
            // The background rectangle starts at the tree offset, while m_oLocation starts at X 0.
            // Hit testing and painting use the full-width location, not this rectangle.
            m_oBackgroundRectangle = new Rectangle(treeOffset, pY, pWidth, lMaxHeight);

            //Position the image.
            //Only place it if it's being used
            if (m_oImage != null)
            {
                int lImageAreaHeight = m_oTLView.StandardTextHeight;

                // The image area height is the larger of the standard text height and the image
                // height plus 2. The image is centred vertically in that area. Example: with a
                // text height of 20 and a 12-pixel image, it sits 4 pixels below the row top.
                if (lImageHeight + 2 > lImageAreaHeight)
                {
                    lImageAreaHeight = lImageHeight + 2;
                }

                m_oImageLocation = new Point(
                    treeOffset,
                    pY + ((lImageAreaHeight - m_oImageSize.Height) / 2));
            }

            m_iBodyHeight = 0;
            // A collapsed node keeps a body height of 0, so its children keep the positions and
            // indexes from an earlier build.
            if (!m_bCollapsed)
            {
                treeOffset += StandardNodeLength;
                foreach (TLNode child in m_oChildren)
                {
                    // Each child is placed directly below this row and the rows of the children
                    // already placed, so a child's Y is pY + lMaxHeight + the body height so far.
                    // Example: with a 20-pixel row and a first child returning 40, the second
                    // child starts at pY + 60.
                    m_iBodyHeight += child.BuildLocations(pY + lMaxHeight + m_iBodyHeight, treeOffset, pWidth, ref pIndex, pRootIndex);
                }
            }
            // The return value is the full height this node uses, its own row plus all visible
            // descendant rows. The parent adds it to place the next sibling.
            return (lMaxHeight + m_iBodyHeight);
        }

        /// <summary>
        /// Finds the node that a point falls within
        /// </summary>
        /// <param name="pLocation"></param>
        /// <param name="pRectangle"></param>
        /// <returns></returns>
        internal virtual TLNode FindNodeFromPoint(Point pLocation, out Rectangle pRectangle)
        {
            pRectangle = Rectangle.Empty;

            if (m_bHidden) { return null; }

            Rectangle lRec = BaseRectangle;
            if (lRec.Contains(pLocation))
            {
                pRectangle = lRec;
                return this;
            }

            if (!m_bCollapsed)
            {
                foreach (TLNode lNode in m_oChildren)
                {
                    TLNode lFound = lNode.FindNodeFromPoint(pLocation, out pRectangle);

                    if (lFound != null) { return lFound; }
                }

            }

            return null;
        }

        internal virtual void PaintActiveBackground(Graphics g)
        {
            g.FillRectangle(m_oTLView.SelectionBrush, Rectangle);
        }
        internal virtual void PaintRootBackground(Graphics g)
        {
        }
        public Color BackColor
        {

            get
            {
                return BBTheme.Theme.UIBackgroundColor;
            }
        }
        public Color TextColor
        {
            get
            {
                return GetTextColor(IsActiveNode());
            }
        }
        public virtual Color GetTextColor(Boolean pActive)
        {
            return BBTheme.Theme.PrimaryTextColor;
        }
        
        /// <summary>
        /// This is your main draw function.  Here you draw yourself and your
        /// children.  You need to make sure you check your draw Y value to see
        /// if you need to draw an interval.
        ///
        /// Paint expects the calling object to set the clipping Rectangle for this tree.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="rect"></param>
        internal virtual void Paint(Graphics g)
        {
            if (m_bHidden) { return; }

            Rectangle lBaseRectangle = Rectangle;
            // The visible extent includes the whole body, so a node whose own row is off screen
            // still paints when children may be visible.
            int height = lBaseRectangle.Height + BodyHeight;

            // Check to see if my bounds are outside the current drawing bounds
            // if they are ignore the draw.
            if (lBaseRectangle.Y + height < 0 || lBaseRectangle.Y > m_oTLView.Height)
            {
                return;
            }

            // FirstVisibleColumn is assumed to return a valid column index.
            TLColumn lFirstVisibleColumn = m_oTLView.TLColumns[m_oTLView.FirstVisibleColumn()];

            //Create our target rectangle for clipping
            Rectangle lClipRectangle = new Rectangle(0, lBaseRectangle.Y, lBaseRectangle.Width, lBaseRectangle.Height);
            Region lPreClip = g.Clip;
            // Drawing is clipped to this row. The previous clip is restored before the children
            // paint, then disposed.
            g.IntersectClip(lClipRectangle);


            // Draw the root background for root nodes and trees
            if (IsRootNode() || this is TLTree)
            {
                PaintRootBackground(g);
            }

            bool lIsActiveNode = IsActiveNode() || m_oTLView.HighlightNode == this;
            // Draw the background only if this node is selected or highlighted
            if (lIsActiveNode)
            {
                PaintActiveBackground(g);
            }

            //Draw the image if there is one.
            if (m_oImage != null)
            {
                Point lImageLoc = ImageLocation;
                lock (m_oImage)
                {
                    //If the image xbound is >= the first column width, dont draw.
                    // this is to make sure we dont draw over a toggle button
                    if (lImageLoc.X + m_oImageSize.Width < lFirstVisibleColumn.Width)
                    {
                        g.DrawImage(m_oImage, lImageLoc.X, lImageLoc.Y, m_oImageSize.Width, m_oImageSize.Height);
                    }
                }
            }

            //Draw the tree Expander control box and handle. (The little +/- sign box).
            if (m_oChildren.Count > 0)
            {
                ExtendedGraphics.DrawCollapseButton(g, ScrolledTreeClickerBox, _collapseAll || m_bCollapsed, DrawingJustificationEnu.Left, GetTextColor(lIsActiveNode), SquareCollase);
            }
            //Paint the nested columns
            int lColCount = m_oTLView.TLColumns.Count;
            for (int lIndex = 0; lIndex < m_oItems.Count; lIndex++)
            {

                //Only for existing column count, this allows us to have
                //more subitems than columns, but they just wont get drawn
                if (lIndex < lColCount && m_oTLView.TLColumns[lIndex].Visible)
                {
                    ATLSubItem lSubItem = m_oItems[lIndex];
                    if (lSubItem.Rectangle.Width > 0)
                    {
                        if (lSubItem.ClipWhenDrawing)
                        {
                            Region savePaintClip = g.Clip;
                            g.IntersectClip(lSubItem.Rectangle);
                            lSubItem.Paint(g, lIsActiveNode);
                            g.Clip = savePaintClip;
                            savePaintClip.Dispose();
                        }
                        else
                        {
                            lSubItem.Paint(g, lIsActiveNode);
                        }
                    }
                }
            }
            //Reset clipping for children, clipping alllows us to make sure
            //we dont wind up drawing over a tooga button or indent etc
            g.Clip = lPreClip;
            lPreClip.Dispose();

            // Draw the children, but we need to make sure the node rect is visible first
            //To do that we just make sure it's y value is greater then -1 * the parents
            //height
            if (!m_bCollapsed)
            {
                foreach (TLNode lChildNode in m_oChildren)
                {
                    // Children entirely above or below the view are skipped, though a skipped
                    // child's own descendants are skipped with it.
                    if (lChildNode.Rectangle.Y + height > 0)
                    {
                        if (lChildNode.Rectangle.Y < m_oTLView.Height)
                        {
                            if (DrawsHierarchy)
                            {
                                DrawHierarchy(g, lChildNode);
                            }
                            lChildNode.Paint(g);
                        }
                    }
                }
            }
        }

        private void DrawHierarchy(Graphics g, TLNode child)
        {
            using (Pen pen = new Pen(BBTheme.Theme.ControlOutlineColor))
            {
                pen.DashPattern = new float[] { 1, 1 };
                // draw the vertical component of the line
                int x = DrawingUtil.COLLAPSE_BUTTON_SIZE + ScrolledTreeClickerBox.X;
                int y = ScrolledTreeClickerBox.Y + ScrolledTreeClickerBox.Height;
                Point start = new Point(x, y);

                int yChild = child.ScrolledTreeClickerBox.Y + (int)(child.ScrolledTreeClickerBox.Height / 2f);
                // The first child subitem must exist. A checkbox subitem moves the line end to the
                // middle of the checkbox.
                if (child.SubItems[0] is TLSubItemCheckbox)
                {
                    yChild =
                        (child.SubItems[0] as TLSubItemCheckbox).CheckRectangle.Y
                        + TLSubItemCheckbox.CHECKBOX_SIZE / 2;
                }
                Point end = new Point(x, yChild);

                g.DrawLine(pen, start, end);

                // draw the horizontal component of the line
                x = DrawingUtil.COLLAPSE_BUTTON_SIZE * 3 / 2 + child.ScrolledTreeClickerBox.X;
                // For a leaf, the horizontal line runs to the right edge of its clicker box, since
                // there is no button to meet.
                if (child.ChildCount == 0)
                {
                    x = child.ScrolledTreeClickerBox.X + child.ScrolledTreeClickerBox.Width;
                }
                Point endPoint = new Point(x, end.Y);
                g.DrawLine(pen, end, endPoint);
            }
        }

        internal void PostPaint(Graphics g)
        {
            if (m_bHidden) { return; }

            int lColCount = m_oTLView.TLColumns.Count;
            for (int lIndex = 0; lIndex < m_oItems.Count; lIndex++)
            {

                //Only for existing column count, this allows us to have
                //more subitems than columns, but they just wont get drawn
                if (lIndex < lColCount && m_oTLView.TLColumns[lIndex].Visible)
                {
                    m_oItems[lIndex].PostPaint(g);
                }
            }

            if (!m_bCollapsed)
            {
                foreach (TLNode lChildNode in m_oChildren)
                {
                    lChildNode.PostPaint(g);
                }
            }
        }

        /// <summary>
        /// Determines if this node is the root node
        /// </summary>
        /// <returns>True if this is a root node, otherwise false.</returns>
        public Boolean IsRootNode()
        {
            if (m_oTLView == null) { return false; }

            return m_oTLView.CheckRootNode(this);
        }
        /// <summary>
        /// Determines if this node is the active node for the TreeListView
        /// </summary>
        /// <returns></returns>
        internal Boolean IsActiveNode()
        {
            if (m_oTLView == null) { return false; }

            return m_oTLView.SelectedNodes.Contains(this);

        }
        internal Boolean IsCursorNode()
        {
            return (this == m_oTLView.CursorNode);
        }

        internal virtual int GetPreferredWidth(int pColumn)
        {
            ATLSubItem lItem = m_oItems[pColumn];
            int lWidth = lItem.GetPreferredWidth();
            // The width includes the subitem's offset from the column start, such as indent and
            // image, and the widest descendant wins, collapsed or not.
            lWidth += lItem.Location.X - TLView.TLColumns[pColumn].X;

            foreach (TLNode lChildNode in m_oChildren)
            {
                int lChildWidth = lChildNode.GetPreferredWidth(pColumn);
                if (lChildWidth > lWidth)
                {
                    lWidth = lChildWidth;
                }
            }

            return lWidth;
        }

        /// <summary>
        /// Comparable function for sorting based on the subitem tags
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public int CompareTo(TLNode other)
        {
            // Nodes are ordered by the row index from the last BuildLocations, not by content.
            if (m_iIndex < other.Index) { return -1; }
            if (m_iIndex > other.Index) { return 1; }
            return 0;
        }

        /// <summary>
        /// Clone callback.  Just calls the clone internal constructor, which works as deep as you need it to.
        /// You definitley want to override this if you have your own node.  First call your super's clone and
        /// then copy your specific variables.
        /// 
        /// The base clone, which is called by all sub classes, has been updated to copy any extra children you
        /// may have added. Again, call super.Clone() first and then copy your local variables.
        /// 
        /// This works that should help a subclass implmentation.
        /// 
        /// public virtual tbNode Clone()
        /// {
        ///     tbNode lClone = (tbNode)base.Clone();
        ///     lClone.MyLocaVar = MyLocaVar;
        ///     lClone.MyOtherLocalVar = MyOtherLocalVar;
        ///     return lClone;
        /// }
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            return new TLNode(this);
        }

        public override string ToString()
        {
            if (m_oItems.Count > 0)
                return m_oItems[0].ToString();
            else
                return base.ToString();
        }

        internal void SortChildren()
        {
            if (m_oChildren.Count == 0) { return; }

            List<ATLSubItem> lItems = new List<ATLSubItem>();
            foreach (TLNode lNode in m_oChildren)
            {
                // Each child is sorted by its subitem in the active column. Every child must have
                // one, and its Parent must lead back to the child, or the list is rebuilt wrongly.
                ATLSubItem lItem = lNode.GetSubItem(TLView.ActiveColumn);
                lItems.Add(lItem);
            }

            System.Comparison<ATLSubItem> lComp = TLView.ChildrenSortComparison;

            if (lComp != null)
            {
                lItems.Sort(lComp);
            }
            else
            {
                lItems.Sort();
            }

            m_oChildren.Clear();
            foreach (ATLSubItem lItem in lItems)
            {
                m_oChildren.Add(lItem.Parent);
            }
            foreach (TLNode lNode in m_oChildren)
            {
                lNode.SortChildren();
            }
        }
        internal void ProcessReorderColumn(int pSource, int pTarget)
        {

            ATLSubItem lItem = m_oItems[pSource];
            m_oItems.RemoveAt(pSource);
            // The item is removed first, so a target after the source is shifted down by one.
            // Example: moving 1 to 4 inserts it at 3. The same move is applied through all
            // descendants.
            if (pTarget < m_oItems.Count + 1)
            {
                int lTarget = pTarget;
                if (lTarget > pSource) lTarget--;
                m_oItems.Insert(lTarget, lItem);
            }
            else
            {
                m_oItems.Add(lItem);
            }
            foreach (TLNode lNode in m_oChildren)
            {
                lNode.ProcessReorderColumn(pSource, pTarget);
            }
        }
    }
}
