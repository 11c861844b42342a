using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
    /// <summary>
    /// Base class for a grid cell; the owning view and parent node are attached after construction.
    /// </summary>
    public abstract class ATLSubItem : System.IComparable
    {
        protected TLView m_oTLView;
        protected TLNode m_oParent;
        protected Point m_oLocation;
        protected int m_iWidth;
        protected bool m_bReadOnly;
        protected bool m_bShowChildCount;
        protected TLColumn m_oColumn;
        
        public abstract int Height { get; }
        public abstract void Paint(Graphics g, bool pActive);
        public abstract int GetPreferredWidth();

        /// <summary>
        /// When creating a TLSubItem in custom code, you may have pre-existing subitems you want to copy from
        /// </summary>
        public abstract ATLSubItem Clone();

        public ATLSubItem()
        {
            m_oColumn = null;
            m_oTLView = null;
            m_oParent = null;
            m_oLocation = Point.Empty;
            m_bReadOnly = false;
            m_bShowChildCount = false;
        }

        public TLNode Parent
        {
            get
            {
                return m_oParent;
            }
        }

        protected bool IsGroupHeader
        {
            get
            {
                return (m_oParent is TLTree);
            }
        }

        public int Width
        {
            get
            {
                return m_iWidth;
            }
        }

        internal void SetWidth(int pWidth)
        {
            m_iWidth = pWidth;
        }

        public Point Location
        {
            get
            {
                // There might be a problem here.  Perhaps &we could just add the scroll offset
                // to the plane such that it would never have to be taken into account?
                return new Point(m_oLocation.X + m_oTLView.HScrollOffset, m_oLocation.Y + m_oTLView.VScrollOffset);
            }
        }

        internal void SetLocation(Point pPoint)
        {
            m_oLocation = pPoint;
        }

        internal Point GetLocation()
        {
            return m_oLocation;
        }

        /// <summary>
        /// Some subitems need to be clipped when they are drawn.  This means that the custom subitem will draw a complete entry
        /// The treelistview class will do the clipping so the subitem does not have to worry about it.  The Paint function will
        /// be called twice, once with the background color and once with the front color.  It is the repsonsibility of the
        /// custom subitem to honor the parameter passed to the Paint function.
        /// </summary>
        protected internal virtual bool ClipWhenDrawing
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// In some cases, the subitem will be placed in the main tree.  The subitem in a child node will only
        /// be shown if this property is set.  For example, the SubItemLabel in the properties page is indented
        /// and squeezed against the left edge of the tree.
        /// </summary>
        protected internal virtual bool ShowInTree
        {
            get
            {
                return false;
            }
        }

        public Rectangle Rectangle
        {
            get
            {
                return new Rectangle(Location, new Size(this.Width, this.Height));
            }
        }

        public bool ReadOnly
        {
            get
            {
                return m_bReadOnly;
            }
            set
            {
                m_bReadOnly = value;
            }
        }

        public bool ShowChildCount
        {
            get
            {
                return m_bShowChildCount;
            }
            set
            {
                m_bShowChildCount = value;
            }
        }

        public int Index
        {
            get
            {
                // Returns -1 when the column is not in the view's columns; it needs an attached
                // view.
                return m_oTLView.TLColumns.IndexOf(m_oColumn);
            }
        }

        public TLColumn Column
        {
            get
            {
                return m_oColumn;
            }
        }

        public int StandardTextHeight
        {
            get
            {
                return m_oTLView.StandardTextHeight;
            }
        }

        public virtual void PostPaint(Graphics g)
        {
        }

        public virtual void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
        }

        public virtual int PopupHeight
        {
            get { return m_oTLView.StandardTextHeight; }
        }

        // Internal can't be used on abstract methods, so use "protected internal"
        protected internal virtual void AttachTreeListView(TLView pTreeListView, TLColumn pColumn)
        {
            this.m_oTLView = pTreeListView;
            m_oColumn = pColumn;
            InheritProperties();
        }

        internal void DettachTreeListView(TLView pTreeListView)
        {
            this.m_oTLView = null;
        }

        internal void AttachParent(TLNode pParent)
        {
            m_oParent = pParent;
            // The view comes from the parent, so the parent has to be attached to a view already.
            m_oTLView = m_oParent.TLView;
            InheritProperties();
        }

        private void InheritProperties()
        {
            // readonly for column means that the subitem is readonly for all nodes.
            // This is handled by passing this on to the subitem if requested by the column
            int iIndex = m_oParent.GetIndex(this);
            if (m_oTLView != null && iIndex >= 0 && iIndex < m_oTLView.TLColumns.Count)
            {
                // A read-only column can only turn read-only on; it never clears it.
                if (m_oTLView.TLColumns[iIndex].ReadOnly == true)
                {
                    this.m_bReadOnly = true;
                }
            }
        }

        /// <summary>
        /// This is our base implementation. Specific implementations should override as necessary with more specific information
        /// This method is especially useful in cases such as treeview used as a grouping. You want to do autoscale on the subitem in
        /// the tree header node, but you don't want to throw its content in as text.  GetCaptionString returning String.Empty in this
        /// case would accomplish this.  ALWAYS include StandardReport functionality
        /// </summary>
        public virtual string GetCaptionString()
        {
            return ToString();
        }

        /// <summary>
        /// This is our base implementation. Specific implementations should override as necessary with more specific information
        /// </summary>
        public virtual string GetSummaryString(bool pIncludeFormatting = true)
        {
            return ToString();
        }

        /// <summary>
        /// This is our base implementation. Specific implementations should override as necessary with more specific information
        /// </summary>
        public virtual string GetCopyString(bool pIncludeFormatting = true)
        {
            return ToString();
        }

        protected internal virtual void MouseDown(MouseEventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Default is to allow selection. Overrides should accept location
        /// in their own space (child of TLView). These derived method
        /// instances should call the base class method first.
        /// </summary>
        public virtual bool CheckAllowSelection(Point pPoint)
        {
            // NOTE: should probably always return base class method in 
            // override class methods, instead just tinkering with point.

            // default returns valid
            return true;
        }

        public override bool Equals(object obj)
        {
            ATLSubItem tliOther = obj as ATLSubItem;

            if (tliOther == null)
            {
                return false;
            }

            // Equality compares ToString text, and GetHashCode is based on the same text.
            return ToString() == tliOther.ToString();
        }

        public override int GetHashCode()
        {
            string sText = ToString();
            return sText == null ? 0 : sText.GetHashCode();
        }

        #region IComparable Members

        public virtual int CompareTo(object obj)
        {
            ATLSubItem ourOther = obj as ATLSubItem;

            if (ourOther == null)
            {
                // A non-subitem or a null text always sorts first, and the same holds when the
                // other item's text is null.
                return -1;
            }

            string lhs = this.ToString();

            if (lhs == null)
            {
                return -1;
            }

            return lhs.CompareTo(ourOther.ToString());
        }

        #endregion
    }
}
