namespace Mirilix.Windows.UI.WinForms.Controls.TreeListView {
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Used as a cell in a TreeListView.
	/// </summary>
	public abstract class ATLSubItem : IComparable {
		/// <summary>A reference to the parent TreeListView.</summary>
		protected TLView m_oTLView;

		/// <summary>A quick reference to the parent TreeListNode.</summary>
		protected TLNode m_oParent;

		/// <summary>
		/// Where the item is located, relative to the right of the last SubItem.
		/// </summary>
		protected Point m_oLocation;

		/// <summary>Width in pixels.</summary>
		protected int m_iWidth;

		/// <summary>If the cell can be edited.</summary>
		protected bool m_bReadOnly;

		/// <summary>Show the child count in the cell?</summary>
		protected bool m_bShowChildCount;

		/// <summary>A quick reference to the column for this SubItem.</summary>
		protected TLColumn m_oColumn;

		/// <summary>
		/// The sorting value for where the SubItem appears in descending order.
		/// </summary>
		protected List<IComparable> m_oSecondarySorts;

		/// <summary>Height in pixels.</summary>
		public abstract int Height {
			get;
		}

		/// <summary>
		/// Paint the background of this SubItem.
		/// </summary>
		public abstract void Paint(Graphics g, bool pActive);

		/// <summary>
		/// Calculates the preferred width of this cell.
		/// </summary>
		public abstract int GetPreferredWidth();

		/// <summary>
		/// Clone this SubItem.
		/// </summary>
		/// <returns>A clone of this SubItem.</returns>
		public abstract ATLSubItem Clone();

		/// <summary>
		/// Create a new empty ATLSubItem.
		/// </summary>
		public ATLSubItem() {
			m_oColumn = null;
			m_oTLView = null;
			m_oParent = null;
			m_oLocation = Point.Empty;
			m_bReadOnly = false;
			m_bShowChildCount = false;
			m_oSecondarySorts = null;
		}

		/// <summary>The parent node.</summary>
		public TLNode Parent => m_oParent;

		/// <summary>If this needs to SubItems for a group header?</summary>
		protected Boolean IsGroupHeader => m_oParent is TLTree;

		/// <summary>How many pixels wide this cell is.</summary>
		public Int32 Width => m_iWidth;

		internal void SetWidth(Int32 pWidth) {
			m_iWidth = pWidth;
		}

		/// <summary>
		/// Where the SubItem is on screen. This is the top left corner.
		/// </summary>
		public Point Location => new Point(m_oLocation.X + m_oTLView.HScrollOffset, m_oLocation.Y + m_oTLView.VScrollOffset);

		/// <summary>
		/// The stored point excludes scrolling; Location adds the view's scroll offsets when read.
		/// Location, Index, StandardTextHeight and PopupHeight need an attached view.
		/// </summary>
		internal void SetLocation(Point pPoint) {
			m_oLocation = pPoint;
		}

		internal Point GetLocation() {
			return m_oLocation;
		}

		protected internal virtual Boolean ClipWhenDrawing => false;

		protected internal virtual Boolean ShowInTree => false;
		
		/// <summary>
		/// Returns a rectanlge framing this SubItem in the TreeListView.
		/// </summary>
		public Rectangle Rectangle => new Rectangle(Location, new Size(Width, Height));

		/// <summary>If the cell can be edited.</summary>
		public Boolean ReadOnly {
			get { return m_bReadOnly; }
			set { m_bReadOnly = value; }
		}

		/// <summary>Show the child count in the cell?</summary>
		public Boolean ShowChildCount {
			get { return m_bShowChildCount; }
			set { m_bShowChildCount = value; }
		}

		/// <summary>The column number where this SubItem appears.</summary>
		public Int32 Index => m_oTLView.TLColumns.IndexOf(m_oColumn);

		public TLColumn Column => m_oColumn;
		
		/// <summary>The height of text in the TreeListView in pixels.</summary>
		public Int32 StandardTextHeight => m_oTLView.StandardTextHeight;

		/// <summary>
		/// The sorting value for where the SubItem appears in descending order.
		/// </summary>
		public List<IComparable> SecondarySorts {
			get {
				// Created on first read so callers can add entries without null checks. Comparison
				// treats a missing list as empty.
				if (m_oSecondarySorts == null) {
					m_oSecondarySorts = new List<IComparable>();
				}
				return m_oSecondarySorts;
			}
		}

		public virtual void PostPaint(Graphics g) {
			// NO OP
		}

		public virtual void PaintPopup(Graphics g,
				   Rectangle pRectangle,
				   Color pForeColor,
				   Boolean pActive,
				   Boolean pAllowMultiline) {
			// NO OP
		}

		public virtual Int32 PopupHeight => m_oTLView.StandardTextHeight;

		protected internal virtual void AttachTreeListView(TLView pTreeListView, TLColumn pColumn) {
			m_oTLView = pTreeListView;
			m_oColumn = pColumn;

			this.InheritProperties();
		}

		/// <summary>
		/// Only the view reference is cleared; column and parent stay set.
		/// </summary>
		internal void DettachTreeListView(TLView pTreeListView) {
			m_oTLView = null;
		}

		/// <summary>
		/// The parent's view replaces any previous one, so pParent must not be null.
		/// </summary>
		internal void AttachParent(TLNode pParent) {
			m_oParent = pParent;
			m_oTLView = m_oParent.TLView;

			this.InheritProperties();
		}

		private void InheritProperties() {
			// A read-only column forces the cell read-only. Nothing here clears the flag when the
			// column changes.
			if (m_oTLView != null && m_oColumn != null && m_oColumn.ReadOnly) {
				m_bReadOnly = true;
			}
		}

		/// <summary>
		/// Gets the string to display in the caption.  Used by the TreelistView in the bottom status
		/// bar when rows are selected
		/// </summary>
		/// <returns>String to display in caption</returns>
		public virtual String GetCaptionString() {
			return ToString();
		}

		/// <summary>
		/// Gets the string to summarize the data in the cell.  Cells should choose a smart way
		/// to skim the data.  Used when summarizing data from a LOT of rows
		/// </summary>
		/// <returns>String to use in the summary caption</returns>
		public virtual String GetSummaryString(Boolean pIncludeFormatting = true) {
			return ToString();
		}

		/// <summary>
		/// Gets the string to display in the clipboard.
		/// </summary>
		/// <returns>String to put in clipboard</returns>
		public virtual String GetCopyString(Boolean pIncludeFormatting = true) {
			return ToString();
		}

		protected internal virtual void MouseDown(MouseEventArgs e) {
			// NO OP
		}

		/// <summary>
		/// This will check to see if the cell will allow selection based on a point
		/// </summary>
		/// <param name="pPoint"></param>
		/// <returns></returns>
		public virtual Boolean CheckAllowSelection(Point pPoint) {
			return true;
		}

		/// <summary>
		/// Use the String value to compare equality.  This allows us to select rows that have the same
		/// value when you use the Select() method.
		/// </summary>
		/// <param name="obj">Any object, but we only care about other ATLSubItems</param>
		/// <returns></returns>
		public override Boolean Equals(Object obj) {
			var sub = obj as ATLSubItem;
			if (sub == null) {
				return false;
			}

			// Cells with the same text are equal even when of different subclasses. GetHashCode
			// uses the same string, so hashing stays consistent with Equals.
			return ToString() == sub.ToString();
		}

		/// <summary>
		/// Returns a hashcode based on the string value
		/// </summary>
		/// <returns></returns>
		public override Int32 GetHashCode() {
			return ToString().GetHashCode();
		}

		private IComparable GetSecondarySort(Int32 pIndex) {
			// A missing list or an index past its end yields null.
			if (m_oSecondarySorts != null && m_oSecondarySorts.Count > pIndex) {
				return m_oSecondarySorts[pIndex];
			}

			return null;
		}

		/// <summary>
		/// Compare the secondary sorts that are used when the item appears in the descending order
		/// </summary>
		protected virtual Int32 CompareSecondarySorts(ATLSubItem item) {
			// Lists are compared entry by entry up to the longer length, and the first difference
			// decides. For example, [1, 5] against [1, 3] ties at index 0, then 5 against 3 gives
			// a positive result.
			var maxCount = Math.Max(m_oSecondarySorts?.Count ?? 0, item.m_oSecondarySorts?.Count ?? 0);
			for (var index = 0; index < maxCount; index++) {
				var cmp1 = this.GetSecondarySort(index);
				var cmp2 = item.GetSecondarySort(index);

				var compare = 0;
				if (cmp1 != null) {
					compare = cmp1.CompareTo(cmp2);
				} else if (cmp2 != null) {
					// A null entry here against a non-null one sorts first. Two nulls tie and the
					// loop moves on.
					compare = -1;
				}

				if (compare != 0) {
					return compare;
				}
			}

			return 0;
		}

		/// <summary>
		/// Compares the string of this ATLSubItem to another one.
		/// </summary>
		/// <param name="obj"></param>
		/// <returns></returns>
		public virtual Int32 CompareTo(Object obj) {
			// A null or non-ATLSubItem argument, or a null string here, returns -1, so this cell
			// sorts first.
			var sub = obj as ATLSubItem;
			if (sub == null) {
				return -1;
			}

			var ourCompare = ToString();
			if (ourCompare == null) {
				return -1;
			}

			// string.CompareTo uses the current culture, so order follows culture rules rather
			// than ordinal codes.
			return ourCompare.CompareTo(sub.ToString());
		}
	}
}
