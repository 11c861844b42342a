using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Windows.UI.Themes;
using Mirilix.Windows.UI.Utilities;
using Mirilix.Windows.UI.WinForms.Controls.Interfaces;

namespace Mirilix.Windows.UI.WinForms.Controls
{
	///<summary>
	/// Extension of a BBDropDown combo box where the valued are taller.
	///</summary>
	public class ComboBoxTallItems : BBDropDown
	{
		/// <summary>
		/// Cached in ParentChanged so the drop-down handlers can add and remove the placeholder
		/// without re-reading Parent each time.
		/// </summary>
		private Control                     _parent;
		private readonly ControlPlaceHolder _placeHolder;
		private DropDownPosition            _dropDownPosition;

		///<summary>
		/// Constructor.
		///</summary>
		public ComboBoxTallItems()
		{
			_parent           = null;
			_placeHolder      = new ControlPlaceHolder();
			ItemSizeFactor    = 1;
			_dropDownPosition = null;

			ParentChanged                                             += ComboBoxTallItems_ParentChanged;
			DropDown                                                  += ComboBoxTallItems_DropDown;
			DropDownClosed                                            += ComboBoxTallItems_DropDownClosed;
			MeasureItem                                               += ComboBoxTallItems_MeasureItem;
			HandleCreated += ComboBoxTallItems_HandleCreated;
		}

		///<summary>
		/// Called when handle is created.
		///</summary>
		///<param name="sender">Object triggering the event.</param>
		///<param name="e">Optional arguments for the event.</param>
		private void ComboBoxTallItems_HandleCreated(object sender, System.EventArgs e)
		{
			// Created once a handle exists, because AssignHandle needs the combo's window handle
			// to subclass it.
			_dropDownPosition = new DropDownPosition();
			_dropDownPosition.AssignHandle(this);
		}

		private Point _cachedLocation = Point.Empty;

		///<summary>
		/// Gets or sets item size factor.
		///</summary>
		public int ItemSizeFactor { get; set; }

		///<summary>
		/// Called when parent is changed.
		///</summary>
		///<param name="sender">Object triggering the event.</param>
		///<param name="e">Optional arguments for the event.</param>
		private void ComboBoxTallItems_ParentChanged(object sender, EventArgs e)
		{
			_parent = Parent;
		}

		///<summary>
		/// Called when drop down is enabled.
		///</summary>
		///<param name="sender">Object triggering the event.</param>
		///<param name="e">Optional arguments for the event.</param>
		private void ComboBoxTallItems_DropDown(object sender, EventArgs e)
		{
			// Snapshot of the closed combo. The placeholder shows it while the real control is
			// hidden, so the layout does not appear to jump.
			var map = new Bitmap(Width, Height);
			this.DrawToBitmap(map, new Rectangle(0, 0, Width, Height));

			_placeHolder.SetCapturedBitmap(map);
			_placeHolder.Bounds = Bounds;
			// Restored in DropDownClosed. The control is moved while open, so its current Location
			// cannot be used for this.
			_cachedLocation     = Location;

			var tablePlaceHolder = _parent as BBTableLayout;

			// Drawing stays suspended while controls are added and moved, so the swap is not seen.
			// The finally block always resumes it, even if adding the placeholder throws.
			User32.SuspendDrawing(_parent);

			try
			{
				// In a table layout the placeholder takes the combo's cell and column span.
				// Otherwise it is added as a plain child at the copied Bounds.
				if (tablePlaceHolder != null)
				{
					var cellPos    = tablePlaceHolder.GetCellPosition(this);
					var column     = tablePlaceHolder.GetColumnSpan(this);
					tablePlaceHolder.Controls.Add(_placeHolder, cellPos.Column, cellPos.Row);
					tablePlaceHolder.SetColumnSpan(_placeHolder, column);
				}
				else
					_parent.Controls.Add(_placeHolder);

				_placeHolder.BringToFront();
				Visible  = false;
				// Places the hidden combo one item height above the placeholder. This uses the
				// height before scaling, because the multiply comes next.
				Location = new Point(_placeHolder.Location.X, _placeHolder.Location.Y - ItemHeight);

				// Must happen after the move. DropDownClosed divides by the same factor, so the
				// factor must stay unchanged while the list is open, and zero would make that
				// division throw.
				ItemHeight *= ItemSizeFactor;
			}
			finally
			{
				User32.ResumeDrawing(_parent);
			}
		}

		///<summary>
		/// Called when drop down is closed.
		///</summary>
		///<param name="sender">Object triggering the event.</param>
		///<param name="e">Optional arguments for the event.</param>
		private void ComboBoxTallItems_DropDownClosed(object sender, EventArgs e)
		{
			// Undoes the multiply in DropDown. For example, a height of 15 with factor 2 becomes
			// 30 while open, then 15 again here.
			ItemHeight /= ItemSizeFactor;

			Location = new Point(_cachedLocation.X, _cachedLocation.Y);

			// Removed from the cached parent, which is also where it was added, including the
			// table layout case.
			_parent.Controls.Remove(_placeHolder);
			Visible = true;
		}	

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				_placeHolder.Dispose();
			base.Dispose(disposing);
		}

		///<summary>
		/// Draws element UX.
		///</summary>
		///<param name="sender">Object triggering the event.</param>
		///<param name="e">Optional arguments for the event.</param>
		private void ComboBoxTallItems_MeasureItem(object           sender, 
												   MeasureItemEventArgs e)
		{
			// Every row gets the same size, scaled by ItemSizeFactor while the list is open.
			e.ItemWidth  = DropDownWidth;
			e.ItemHeight = ItemHeight;
		}


		/// <summary>
		/// A UserControl for the margin of a table layout panel. It remains on the table
		/// while the combo drops down. It's simply an image.
		/// </summary>
		private class ControlPlaceHolder : UserControl
		{
			private Bitmap _bitmap;

			/// <summary>
			/// Default constructor.
			/// </summary>
			public ControlPlaceHolder()
			{
				_bitmap      = null;
				DoubleBuffered = true;
			}

			protected override void Dispose(bool disposing)
			{
				if (disposing && _bitmap != null)
					_bitmap.Dispose();
				base.Dispose(disposing);
			}

			/// <summary>
			/// Paints the image to the control.
			/// </summary>
			/// <param name="e">Contains parameters of the paint event.</param>
			protected override void OnPaint(PaintEventArgs e)
			{
				// This assumes SetCapturedBitmap was called before the first paint.
				e.Graphics.DrawImageUnscaled(_bitmap, Point.Empty);
			}

			internal void SetCapturedBitmap(Bitmap pBitmap)
			{
				// The earlier capture is disposed before it is replaced, so each drop-down does
				// not keep another bitmap alive.
				if (_bitmap != null)
				{
					_bitmap.Dispose();
					_bitmap = null;
				}

				_bitmap = pBitmap;
				Refresh();
			}
		}

		/// <summary>
		/// A native window that keeps the drop down list within the screen's working area.
		/// </summary>
		private class DropDownPosition : NativeWindow
		{
			private const int WM_CTLCOLORLISTBOX = 0x0134;

			private ComboBox _control;

			protected override void WndProc(ref Message m)
			{
				// Runs the default handling first, so the list window already has its size and
				// position before it is checked.
				base.WndProc(ref m);
				if(m.Msg == WM_CTLCOLORLISTBOX)
				{
					// For this message, LParam holds the handle of the list box being coloured.
					var ptr = m.LParam;
					if(User32.IsWindow(ptr)) // Make sure the drop down window is valid
					{
						// Get the coordinates of the window rectangle
						var rcWindow = new User32.RECT();
						User32.GetWindowRect(ptr, ref rcWindow);


						var screenSize = Screen.GetWorkingArea(_control);
						// Checks to see if the drop down rectangle shoots off of the screen
						if(rcWindow.right > screenSize.Right) // Allow the control to stretch to the left if needed
							User32.MoveWindow(ptr, rcWindow.left - (rcWindow.right - screenSize.Right), rcWindow.top, rcWindow.right - rcWindow.left, rcWindow.bottom - rcWindow.top, true);
					}
				}
			}

			public void AssignHandle(ComboBox pControl)
			{
				_control = pControl;
				AssignHandle(_control.Handle);
			}
		}
	}
}
