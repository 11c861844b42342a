namespace Mirilix.Redline.Support.Annotations.DropDown
{
	using DradeZa;
	using Mirilix.Redline;
	using Mirilix.Redline.Support.Annotations.ComboBoxItems;
	using Mirilix.Redline.View;
	using Mirilix.Redline.View.DocumentTab.PDFTab;
	using Mirilix.Utilities.GUI.Support;
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Windows.Forms;

	/// <summary>
	/// Custom styling control object
	/// </summary>
	internal class StyleDropDownControl : Control
	{
		/// <summary>Selection delegate</summary>
		public event AStyleItem.StyleItemHandler OnSelection;

		/// <summary>height of each preset</summary>
		private int _rowHeight = 16;
		/// <summary>Width</summary>
		private int _rowWidth = 96;
		/// <summary>List of presets</summary>
		private List<AStyleItem>	_items;
		/// <summary>Current highlight</summary>
		private int _highlightIndex = -1;
		/// <summary>Current selection</summary>
		private int _selectIndex = -1;

		/// <summary>
		/// Constructs a new blank control
		/// </summary>
		public StyleDropDownControl()
		{
			// Starts with zero height. Add, AddRange and Remove keep the height at item count
			// times 16 px.
			this.Bounds = new Rectangle(0, 0, this._rowWidth, 0);
			this._items = new List<AStyleItem>();
			this._highlightIndex = -1;
			this._selectIndex = -1;
			this.DoubleBuffered = true;
		}

		/// <summary>
		/// Clear all items
		/// </summary>
		public void Clear()
		{
			this._items.Clear();
			this.Height = 0;
		}

		/// <summary>
		/// Add an item to the list
		/// </summary>
		/// <param name="pItem"></param>
		public void Add(AStyleItem pItem)
		{
			this._items.Add(pItem);
			this.Height += _rowHeight;
		}

		/// <summary>
		/// Add a set of items to the list
		/// </summary>
		/// <param name="pItems"></param>
		public void AddRange(AStyleItem[] pItems)
		{
			this._items.AddRange(pItems);
			this.Height += (_rowHeight * pItems.Length);
		}

		/// <summary>
		/// Remove an item from the list
		/// </summary>
		/// <param name="pItem"></param>
		public void Remove(AStyleItem pItem)
		{
			int _index = this._items.IndexOf(pItem);
			if (this._items.Remove(pItem))
			{
				if (_index < this._selectIndex)
					this._selectIndex--;
				// Shrinks the height only when the item was in the list, keeping height
				// and count in step.
				this.Height -= _rowHeight;
			}
		}


		/// <summary>
		/// Determines the item is present
		/// </summary>
		/// <param name="pItem"></param>
		public bool Contains(AStyleItem pItem)
		{
			return this._items.Contains(pItem);
		}

		/// <summary>
		/// Get the actual item at the index
		/// </summary>
		/// <param name="pIndex"></param>
		public AStyleItem At(int pIndex)
		{
			return this._items[pIndex];
		}

		/// <summary>
		/// Get the Number of items managed by the control
		/// </summary>
		public int Count
		{
			get { return this._items.Count; }
		}

		/// <summary>
		/// Width of each row; the control is as wide.
		/// </summary>
		public int ItemWidth
		{
			get { return this._rowWidth; }
			set
			{
				this._rowWidth = value;
				this.Width = value;
			}
		}

		/// <summary>
		/// Height of each row; the control's height follows the rows it holds.
		/// </summary>
		public int ItemHeight
		{
			get { return this._rowHeight; }
			set
			{
				this._rowHeight = value;
				this.Height = this._rowHeight * this._items.Count;
			}
		}

		/// <summary>
		/// Index of the item in the list, -1 when it is not there.
		/// </summary>
		public int IndexOf(AStyleItem pItem)
		{
			return this._items.IndexOf(pItem);
		}


		/// <summary>
		/// Get/Set the current item
		/// </summary>
		public AStyleItem SelectedItem
		{
			get 
			{ 
				if (this._selectIndex < 0 || this._selectIndex >= this._items.Count)
					return null;
				return this._items[this._selectIndex];
			}
			set 
			{ 
				if (value == null)
				{
					this._selectIndex = -1;
				}
				else
				{
					this._selectIndex = this._items.IndexOf(value);
				}
			}
		}

		/// <summary>
		/// Get/Set the current index
		/// </summary>
		public int SelectedIndex
		{
			get 
            { 
                return this._selectIndex;
            }
			set 
            { 
                // Stored without a range check. The SelectedItem getter returns null for an
                // out-of-range index.
                this._selectIndex = value;
            }
		}

		/// <summary>
		/// Sizes the control to its rows, puts the highlight back on the selection and redraws
		/// the rows; run each time the drop-down opens.
		/// </summary>
		public void UpdateItems()
		{
			this._highlightIndex = this._selectIndex;
			this.Size = new Size(this._rowWidth, this._rowHeight * this._items.Count);
			this.Invalidate();
		}

		/// <summary>cancel event, sets the last good object again
		/// </summary>
		internal void Cancel()
		{
			// Puts the highlight back on the last committed row. No repaint is requested here.
			this._highlightIndex = this._selectIndex;
		}

		/// <summary>
		/// Mouse moving event 
		/// </summary>
		/// <param name="e">mouse event arguments</param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			int _current = CalculateHighlight(e.Location);

			if (_current != this._highlightIndex)
			{
				this._highlightIndex = _current;
				this.Invalidate();
			}
		}

		/// <summary>
		/// Click event
		/// </summary>
		/// <param name="e">mouse event</param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The row comes straight from the mouse position. A click below the last row gives an
			// index past the end, and the handler call then throws.
			this._selectIndex = CalculateHighlight(e.Location);

			if (this.OnSelection != null)
				this.OnSelection(this._items[this._selectIndex]);
		}

		/// <summary>
		/// Calculates the row number for a given point designated by the mouse
		/// </summary>
		/// <param name="pPos">Point</param>
		/// <returns>Index</returns>
		private int CalculateHighlight(Point pPos)
		{
			// Integer division by the 16 px row height, so y = 40 gives row 2. A point above the
			// control gives a negative y, and the division rounds toward zero, so y = -5 gives row
			// 0.
			return pPos.Y / _rowHeight;
		}

		/// <summary>
		/// Drawing event
		/// </summary>
		/// <param name="e">Paint arguments</param>
		protected override void OnPaint(PaintEventArgs e)
		{
			int _count = this._items.Count;

			for(int _loop = 0; _loop < _count; _loop++)
			{
				bool _bHighlight = (_loop == this._highlightIndex);

				Rectangle			_itemRect = 
					new Rectangle(0, _loop * this._rowHeight, this._rowWidth, this._rowHeight);
				DrawItemEventArgs	_args = 
					new DrawItemEventArgs(e.Graphics, 
					this.Font, 
					_itemRect, 
					_loop, 
					_bHighlight?DrawItemState.Selected:DrawItemState.Default);

				AStyleItem _item = this._items[_loop];

				if ( _bHighlight )
				{
					// The highlight background is painted before the item, so the item draws on
					// top of it.
					e.Graphics.FillRectangle(
						ColorUtil.BB_COLOR_TABLE.BrushToolbarHighlight,
						_itemRect);
				}

				_item.DrawItem(_args);
			}
		}
	}
}
