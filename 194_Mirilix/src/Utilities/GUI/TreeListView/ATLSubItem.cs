using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Utilities.GUI.TreeListView
{
	/// <summary>
	/// Abstract base class for items that can be displayed in the TreeListView which are not nodes.
	/// The base functionality includes initialization and calculation of rectangles.
	/// </summary>
	public abstract class ATLSubItem : IComparable
	{
		//Properties
		protected TLView m_oTLView;
		/// <summary>
		/// Null until AttachToParent runs.
		/// </summary>
		protected TLNode m_oParent;
		protected Point m_oLocation;
		protected int m_iWidth;
		protected bool m_bReadOnly;
		protected bool m_bShowChildCount;

		/// <summary>
		/// Set by AttachTreeListView. Index looks this column up in the view.
		/// </summary>
		protected TLColumn m_oColumn;

		#region ABSTRACT METHODS AND PROPERTIES

		/// <summary>
		/// Gets the height of the subitem
		/// </summary>
		public abstract int Height { get; }

		/// <summary>
		/// Paints the subitem
		/// </summary>
		/// <param name="g">Graphics context</param>
		public abstract void Paint(Graphics g, bool pActive);

		/// <summary>
		///  The preferred width of this subitem. Only used if Width is not set previously.
		/// </summary>
		/// <returns></returns>
		public abstract int GetPreferredWidth();

		/// <summary>
		/// Creates a copy of this subitem
		/// </summary>
		public abstract ATLSubItem Clone();

		#endregion

		/// <summary>
		/// Constructor
		/// </summary>
		public ATLSubItem()
		{
			m_oColumn = null;
			m_oTLView = null;
			m_oParent = null;
			m_oLocation = Point.Empty;
			m_bReadOnly = false;
			m_bShowChildCount = false;
		}

		#region PROPERTIES

		/// <summary>
		/// Returns the Parent of this subitem 
		/// </summary>
		public TLNode Parent
		{
			get
			{
				return m_oParent;
			}
		}

		/// <summary>
		/// Returns whether the parent of this subitem is a tree (group header)
		/// </summary>
		protected bool IsGroupHeader
		{
			get
			{
				return m_oParent is TLTree;
			}
		}

		/// <summary>
		/// Returns the width of this subitem
		/// </summary>
		public int Width
		{
			get
			{
				return m_iWidth;
			}
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal void SetWidth(int p_iWidth)
		{
			m_iWidth = p_iWidth;
		}

		/// <summary>
		/// Returns the X,Y location of the subitem.
		/// </summary>
		public Point Location
		{
			get
			{
				// Stored positions are unscrolled, and the view's offsets are added on read.
				// Example: stored (100, 40) with offsets -30 and -20 gives (70, 20). Requires an
				// attached view.
				return new Point(m_oLocation.X + m_oTLView.HScrollOffset,
						m_oLocation.Y + m_oTLView.VScrollOffset);
			}
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal void SetLocation(Point p_oLocation)
		{
			// Takes an unscrolled position. GetLocation returns it unchanged.
			m_oLocation = p_oLocation;
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal Point GetLocation()
		{
			return m_oLocation;
		}

		/// <summary>
		/// Tells the TreeListView if drawing this subitem has to be clipped.
		/// By default items don't need to be clipped. This can be used internally or by subclasses.
		/// </summary>
		protected internal virtual bool ClipWhenDrawing
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Tells if the TreeListView should treat this subitem like a node.
		/// This can be used internally or by subclasses.
		/// </summary>
		protected internal virtual bool ShowInTree
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Rectangle that is occupied by this subitem.
		/// </summary>
		public Rectangle Rectangle
		{
			get {
				// Built from the scrolled Location, so the rectangle is in view coordinates.
				return new Rectangle(Location, new Size(Width, Height));
			}
		}

		/// <summary>
		/// Gets or sets the ReadOnly flag that determines if the item can be checked, expanded.
		/// </summary>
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

		/// <summary>
		/// Gets or sets a bool that determines if child count for tree root nodes is drawn.
		/// </summary>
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
				// Returns -1 when the column is not in the view's column list.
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

		#endregion

		#region METHODS

		/// <summary>
		/// Paints after everything in the TreeListView has been drawn.
		/// By default does nothing. This can be overridden by subclasses.
		/// </summary>
		/// <param name="g">Graphics context</param>
		public virtual void PostPaint(Graphics g)
		{
		}

		/// <summary>
		/// Handles how the editing subitem is drawn in the TreeListView
		/// Draws the subitem popup highlights and border
		/// </summary>
		/// <param name="g">Graphics context</param>
		/// <param name="pRectangle">Rectangle of the subitem being edited</param>
		/// <param name="pForeColor">Color to draw foreground text with</param>
		/// <param name="pActive">Determines if subitem should be drawn as active.</param>
		/// <param name="pAllowMultiline">False means truncate text without ellipses in multilne. True means allow multiple lines or ellipses in multiline</param>
		public virtual void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
		{
		}

		/// <summary>
		/// The height of the subitem when being edited in the popup
		/// </summary>
		public virtual int PopupHeight
		{
			get
			{
				return m_oTLView.StandardTextHeight;
			}
		}

		/// <summary>
		/// This method is used to initialize a subitem when it is attached to a TreeListView.
		/// The base implementation should be called first.
		/// </summary>
		/// <param name="pTreeListView">The TreeListView control the subitem is attached to.</param>
		protected internal virtual void AttachTreeListView(TLView pTreeListView, TLColumn pColumn)
		{
		// View and column are assigned before UpdateReadOnly, which reads the view's columns.
		m_oTLView = pTreeListView;
		m_oColumn = pColumn;
			// m_oParent must already be set, since UpdateReadOnly queries it.
			UpdateReadOnly();
		}

			/// <summary>
			/// Used internally
			/// </summary>
		internal void DetachView(TLView pTreeListView)
		{
			// Only the view is cleared. Parent and column are kept.
			m_oTLView = null;
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal void AttachToParent(TLNode p_oNode)
		{
			m_oParent = p_oNode;
			// The view is taken from the parent node, so attaching to a node also binds this
			// subitem to that node's view.
			m_oTLView = m_oParent.GetTLView();
			UpdateReadOnly();
		}	

		/// <summary>
		/// Read-only is only ever switched on from the column, never cleared. A subitem stays
		/// read-only after moving to a writable column.
		/// </summary>
		private void UpdateReadOnly()
		{
	
			// The position among the parent's subitems is used as the column index and must fall
			// within the view's columns.
			int iIndex = m_oParent.IndexOfSubItem(this);

			if (m_oTLView != null && iIndex >= 0 && iIndex < m_oTLView.TLColumns.Count)
			{
				if (m_oTLView.TLColumns[iIndex].ReadOnly)
				{
					m_bReadOnly = true;
				}
			}
		}

		/// <summary>
		/// Returns a string that would be displayed if this was a caption subitem in a TreeListView.
		/// The default implementation returns ToString().
		/// </summary>
		public virtual string GetCaptionString()
		{
			return ToString();
		}
		/// <summary>
		/// Returns a string that would be displayed if this was a summary subitem in a TreeListView.
		/// The default implementation returns ToString().
		/// </summary>
		public virtual string GetSummaryString(bool pIncludeFormatting = true)
		{
			return ToString();
		}

		/// <summary>
		/// Returns a string that would be displayed if this was a copy subitem in a TreeListView.Summary sub items are used by default.
		/// The default implementation returns ToString().
		/// </summary>
		public virtual string GetCopyString(bool pIncludeFormatting = true)
		{
			return ToString();
		}

		/// <summary>
		/// Calls the mouse down event of the subitem.
		/// </summary>
		/// <param name="e">Event args from the parent event.</param>
		protected internal virtual void MouseDown(System.Windows.Forms.MouseEventArgs e)
		{
		}

		/// <summary>
		/// Checks if this subitem allows the user to expand or collapse the item.
		/// The default implementation returns true.
		/// </summary>
		/// <param name="pPoint">The point in the TreeListView where the user clicked.</param>
		public virtual bool CheckAllowSelection(Point pPoint)
		{
			return true;
		}

		#endregion

		#region IComparable Members

		public override bool Equals(Object obj)
		{
			ATLSubItem item = obj as ATLSubItem;
			if (item == null)
			{
				return false;
			}

			// Equality compares ToString text only, so subitems of different types with the same
			// text are equal.
			return ToString() == item.ToString();
		}

		public override int GetHashCode()
		{
			string sText = ToString();
			return sText == null ? 0 : sText.GetHashCode();
		}

		/// <summary>
		/// Orders by ToString using culture-sensitive string comparison. A non-subitem argument, or
		/// null text on this item, gives -1.
		/// </summary>
		public virtual int CompareTo(object obj)
		{
			ATLSubItem item = obj as ATLSubItem;
			if (item == null)
			{
				return -1;
			}

			string me = this.ToString();
			if (me == null)
				return -1;

			return me.CompareTo(item.ToString());
		}

		#endregion
	}
}
