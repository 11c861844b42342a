using System;
using System.Windows.Forms;
using System.Drawing;
using Mirilix.Properties;

namespace Mirilix.Framework.Support.Annotations.DropDown
{
	// this control implements the color selection drop down.
	public class ColorDropDownControl : Control
	{
		// these colors are the default when no color set is supplied
        private static Color[] DEFAULT_COLORS =
            {
				Color.FromArgb(0, 0, 0),
				Color.FromArgb(153, 51, 0),
				Color.FromArgb(51, 51, 0),
				Color.FromArgb(0, 51, 0),
				Color.FromArgb(0, 51, 102),
				Color.FromArgb(0, 0, 128),
				Color.FromArgb(51, 51, 153),
				Color.FromArgb(51, 51, 51),

				Color.FromArgb(128, 0, 0),
				Color.FromArgb(255, 102, 0),
				Color.FromArgb(128, 128, 0),
				Color.FromArgb(0, 128, 0),
				Color.FromArgb(0, 128, 128),
				Color.FromArgb(0, 0, 255),
				Color.FromArgb(102, 102, 153),
				Color.FromArgb(128, 128, 128),

				Color.FromArgb(255, 0, 0),
				Color.FromArgb(255, 153, 0),
				Color.FromArgb(153, 204, 0),
				Color.FromArgb(51, 153, 102),
				Color.FromArgb(51, 204, 204),
				Color.FromArgb(51, 102, 255),
				Color.FromArgb(128, 0, 128),
				Color.FromArgb(153, 153, 153),

				Color.FromArgb(255, 0, 255),
				Color.FromArgb(255, 204, 0),
				Color.FromArgb(255, 255, 0),
				Color.FromArgb(0, 255, 0),
				Color.FromArgb(0, 255, 255),
				Color.FromArgb(0, 204, 255),
				Color.FromArgb(153, 51, 102),
				Color.FromArgb(192, 192, 192),

				Color.FromArgb(255, 153, 204),
				Color.FromArgb(255, 204, 153),
				Color.FromArgb(255, 255, 153),
				Color.FromArgb(204, 255, 204),
				Color.FromArgb(204, 255, 255),
				Color.FromArgb(153, 204, 255),
				Color.FromArgb(204, 153, 255),
				Color.FromArgb(255, 255, 255)
			};

		private enum ActiveItemEnu
		{
			None,
			Tile,
			Transparent,
			CustomButton,
			CustomTile,
			EyeDropper
		}
		public delegate void ColorHandler(Color pColor);
		public delegate bool GetColorHandler(out Color pColor);
		public delegate int[] CustomColorGetHandler();
		public delegate void CustomColorSetHandler(int[] pColors);

		private static Font sActionFont = new Font(FontFamily.GenericSansSerif, 7);

		private ColorHandler mOnSelection;
		private Handler mOnEyeDrop;

		/// <summary>
		/// Static, so every drop-down shares one store of custom colours.
		/// </summary>
		static private CustomColorGetHandler mOnCustomColorGet;
		static private CustomColorSetHandler mOnCustomColorSet;

		private int mSelectedCol;
		private int mSelectedRow;

		private ActiveItemEnu mActiveItem = ActiveItemEnu.None;

		private int mRows;
		private int mCols;

		private Color[] mColors;

		// holds the user-defined custom colors returned by the event
		private int[] mCustomColors = null;

		// configurable properties for this control
		private bool mEnableTransparency;
		private bool mEnableCustom;
		private bool mEnableEyeDropper;
		private Color? mSelectedColor = null;
		private bool mSelectedColorSet = false;

		// this is the constructor
		public ColorDropDownControl(Color[] pColors)
		{
			DoubleBuffered = true;

			// as a start, no item is active
			mActiveItem = ActiveItemEnu.None;
			// -1 means no tile is selected. HitTest and UpdateSelection set these before
			// mActiveItem reads as Tile.
			mSelectedRow = -1;
			mSelectedCol = -1;

			// we hold the array of custom colors to be drawn in the mCustomColors member variable
			mCustomColors = null;

			// sets up the color grid and the bounds of the control
			SetColors(pColors);

			// initialize the members
			mEnableTransparency = true;
			mEnableCustom = true;
			mEnableEyeDropper = false;
			// no color is selected initially
			mSelectedColor = null;
			mSelectedColorSet = false;
		}

		// this event is raised by this control once a user makes a selection within the control
		public event ColorHandler OnSelection
		{
			add { mOnSelection += value; }
			remove { mOnSelection -= value; }
		}


		// this event is raised as soon as the eye dropper button gets pressed
		public event Handler OnEyeDrop
		{
			add { mOnEyeDrop += value; }
			remove { mOnEyeDrop -= value; }
		}

		/// <summary>
		/// Returns Win32 COLORREF values. A null result shows all custom tiles as white.
		/// </summary>
		public static event CustomColorGetHandler OnCustomColorGet
		{
			add { mOnCustomColorGet += value; }
			remove { mOnCustomColorGet -= value; }
		}

		/// <summary>
		/// Raised after the colour dialog closes with OK, with the dialog's custom colours.
		/// </summary>
		public static event CustomColorSetHandler OnCustomColorSet
		{
			add { mOnCustomColorSet += value; }
			remove { mOnCustomColorSet -= value; }
		}

		// reloads the custom colors and marks the item matching the selected color as active
		internal void UpdateSelection()
		{
			mActiveItem = ActiveItemEnu.None;
			mSelectedRow = -1;
			mSelectedCol = -1;

			// query the custom colors
			if (mOnCustomColorGet != null)
			{
				mCustomColors = mOnCustomColorGet();
			}
			else
			{
				mCustomColors = null;
			}

			// check if we got a valid color handle
			if (!mSelectedColor.HasValue)
			{
				return;
			}

			// if the color has not been changed
			if (!mSelectedColorSet)
			{
				return;
			}

			mSelectedColorSet = false;

			// check if selection is transparent
			if (mEnableTransparency)
			{
				// Compared by ToArgb so that named and unnamed colours with equal ARGB values
				// match. Transparent takes precedence over a grid tile only while its tile is
				// enabled.
				if (mSelectedColor.Value.ToArgb() == Color.Transparent.ToArgb())
				{
					mActiveItem = ActiveItemEnu.Transparent;
					Invalidate();
					return;
				}
			}

			// determine color count
			var index = 0;
			var total = mColors.Length;
			// iterate through rows
			for (var ii = 0; ii < mRows; ii++)
			{
				// iterate through columns
				for (var jj = 0; jj < mCols; jj++, index++)
				{
					// break out if column is out of range
					if (index >= total)
					{
						break;
					}

					// check if color matches the tile color or not
					if (mSelectedColor.Value.ToArgb() == mColors[index].ToArgb())
					{
						// this is the sought-after active item
						mActiveItem = ActiveItemEnu.Tile;
						mSelectedCol = jj;
						mSelectedRow = ii;
						Invalidate();
						return;
					}
				}
			}

			// iterate through custom colors if enabled
			if (mEnableCustom && (mCustomColors != null))
			{
				for (var ii = 0; ii < mCustomColors.Length; ii++)
				{
					// The custom colours are Win32 COLORREF integers, as ColorDialog.CustomColors
					// uses. They are converted before the comparison.
					var col = ColorTranslator.FromWin32(mCustomColors[ii]);

					if (mSelectedColor.Value.ToArgb() == col.ToArgb())
					{
						mActiveItem = ActiveItemEnu.CustomTile;
						mSelectedCol = ii;
						Invalidate();
						return;
					}
				}
			}
		}

		// public property
		internal bool GetEnableTransparency()
		{
			return mEnableTransparency;
		}

        // public property
        internal void SetEnableTransparency(bool pEnable)
        {
            mEnableTransparency = pEnable;
        }

		// public property
		internal bool GetEnableCustom()
		{
			return mEnableCustom;
		}

        // public property
        internal void SetEnableCustom(bool pEnable)
        {
            mEnableCustom = pEnable;
        }

		// public property
		internal bool GetEnableEyeDropper()
		{
			return mEnableEyeDropper;
		}

        // public property
        internal void SetEnableEyeDropper(bool pEnable)
        {
            mEnableEyeDropper = pEnable;
        }

		// sets the color that is to be shown as selected
		internal void SetSelectedColor(Nullable<Color> pColor)
		{
			// Takes effect on the next UpdateSelection call, not at once.
			mSelectedColor = pColor;
			mSelectedColorSet = true;
		}

		// this function gets called from the ctor
		// if pColors is null, the default color set is used
		internal void SetColors(Color[] pColors)
		{
			if (pColors == null)
			{
				pColors = DEFAULT_COLORS;
			}
			mColors = pColors;

			//should never be larger that 8 columns
			mCols = Math.Min(8, mColors.Length);

			// Fewer than 8 colours fit on a single row, and mCols is then the colour count. An
			// empty array gives mCols = 0 and one empty row.
			if (mCols < 8)
			{
				//if less that 8 colors, display them all on one row
				mRows = 1;
			}
			else
			{
				//make sure we have at least one row for each 8 colors
				mRows = (mColors.Length + 7) / mCols;
			}

			var width = 186;
			// One extra row of 22 pixels holds the eye dropper, transparent tile, custom button
			// and custom tiles. For the default 5 rows the height is (5 + 1) * 22 + 16 - 6 = 142.
			var height = ( mRows + 1 ) * 22 + 16 - 6;

			Bounds = new Rectangle(0, 0, width, height);
		}

		// main method that is useful to calculate the selected item and other items
		private void HitTest(Point point, out bool pRepaint)
		{
			pRepaint = false;

			var diff = 3;
			var left = 0;
			var top = 0;

			var index = 0;
			var total = mColors.Length;

			// check the color tiles first
			for( var ii = 0; ii < mRows; ii++ )
			{
				for( var jj = 0; jj < mCols; jj++, index++ )
				{
					if( index >= total )
					{
						break;
					}

					left = jj * 22 + 8 - diff;
					top = ii * 22 + 8 - diff;

					if (point.X > left && point.Y > top && point.X < left + 16 + 6 && point.Y < top + 16 + 6)
					{
						var tempActiveTile = ActiveItemEnu.Tile;
						if (jj != mSelectedCol || ii != mSelectedRow || mActiveItem != tempActiveTile)
						{
							mSelectedCol = jj;
							mSelectedRow = ii;
							mActiveItem = tempActiveTile;
							pRepaint = true;
						}
						return;
					}
				}
			}

			// this is a common subexpression, that realizes an offset for drawing
			// the standard markup colors - there are up to three buttons that do not
			// belong to the color set....
			var markup_color_length_optional_offset = ( mEnableTransparency && mEnableEyeDropper ) ? 1 : 0;

			// restrict selection of the eyedroper button to the bottom left 
			// corner
			if (mEnableEyeDropper)
			{
				left = 8 - diff;
				top = mRows * 22 + 8 - diff;

				if (point.X > left && point.Y > top && point.X < left + 16 + 6 && point.Y < top + 16 + 6)
				{
					var tempActiveTile = ActiveItemEnu.EyeDropper;
					if (mActiveItem != tempActiveTile)
					{
						mActiveItem = tempActiveTile;
						pRepaint = true;
					}
					return;
				}
			}

			// the transparenct button is shifted towards one direction in case the
			// eye dropper button has been previously rendered
			if( mEnableTransparency )
			{
				// With the offset the hit area starts at 30, while the tile is drawn at 1 * 22 + 8
				// = 30. Without it the area starts at 8 - 3 = 5, three pixels before a tile drawn
				// at 8.
				left = ( markup_color_length_optional_offset > 0 ) ? 30 : 8 - diff;
				top = mRows * 22 + 8 - diff;

				if (point.X > left && point.Y > top && point.X < left + 16 + 6 && point.Y < top + 16 + 6)
				{
					var tempActiveTile = ActiveItemEnu.Transparent;
					if (mActiveItem != tempActiveTile)
					{
						mActiveItem = tempActiveTile;
						pRepaint = true;
					}
					return;
				}
			}

			// activate the custom button and the optional set of custom colors
			if (mEnableCustom)
			{
				left = (markup_color_length_optional_offset + 1) * 22 + 8;
				top = mRows * 22 + 8 - diff;

				// length of the choose button
				var chooseButtonOffset = 60;

				if (point.X > left && point.Y > top && point.X < left + chooseButtonOffset + 6 && point.Y < top + 16 + 6)
				{
					var tempActiveTile = ActiveItemEnu.CustomButton;
					if (mActiveItem != tempActiveTile)
					{
						mActiveItem = tempActiveTile;
						pRepaint = true;
					}
					return;
				}

				// Custom tiles fill the bottom row after the custom button, from column 4 (or 5
				// with the offset) up to mCols. mSelectedCol then holds the position in
				// mCustomColors, not the grid column. For example, column 6 with offset 1 maps to
				// custom index 1.
				for (var ii = 4 + markup_color_length_optional_offset; ii < mCols; ii++)
				{
					left = ii * 22 + 8 - diff;
					if (point.X > left && point.Y > top && point.X < left + 16 + 6 && point.Y < top + 16 + 6)
					{
						var tempActiveTile = ActiveItemEnu.CustomTile;
						if (mActiveItem != tempActiveTile || mSelectedCol != ii - (4 + markup_color_length_optional_offset))
						{
							mActiveItem = tempActiveTile;
							mSelectedCol = ii - (4 + markup_color_length_optional_offset);
							pRepaint = true;
						}
						return;
					}
				}
			}
			// A point outside every item clears the highlight, so a later mouse down selects
			// nothing.
			if (mActiveItem != ActiveItemEnu.None)
			{
				mActiveItem = ActiveItemEnu.None;
				pRepaint = true;
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			bool repaint;
			HitTest(e.Location, out repaint);

			if (repaint)
			{
				Invalidate();
			}
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			bool repaint;
			// A click acts on the item under the pointer, even with no earlier mouse move.
			HitTest(e.Location, out repaint);

			switch (mActiveItem)
			{
				case ActiveItemEnu.Tile:
				{
					// The row-major index matches the order in which HitTest walks the grid.
					// HitTest never selects a tile past the end of mColors, so the index stays in
					// range.
					var index = mSelectedCol + mSelectedRow * mCols;

					if (mOnSelection != null)
					{
						mOnSelection(mColors[index]);
					}
					break;
				}
				case ActiveItemEnu.CustomButton:
				{
					var color_dialog = new ColorDialog();

					// copy custom colors if the handler has been supplied
					if (mCustomColors != null)
					{
						color_dialog.CustomColors = mCustomColors;
					}

					// color dialog has to reflect the last status, so default is black, 
					// but if mSelectedColor has been set, that is used afterwards
					var color = Color.Black;
					if (mSelectedColor.HasValue)
					{
						color = mSelectedColor.Value;

						// if the value equals to transparent, replace it with black again, because the color
						// dialog does not know about transparency.
						if (color.ToArgb() == Color.Transparent.ToArgb())
						{
							color = Color.Black;
						}
					}

					color_dialog.Color = color;

					if (color_dialog.ShowDialog(this) == DialogResult.OK)
					{
						// handle custom color setting if provided
						if (mOnCustomColorSet != null)
						{
							mOnCustomColorSet(color_dialog.CustomColors);
						}

						if (mOnSelection != null)
						{
							mOnSelection(color_dialog.Color);
						}
					}
					color_dialog.Dispose();
					break;
				}
				case ActiveItemEnu.CustomTile:
				{
					var col = Color.White;
					// check if mCustomColors is present and mSelectedCol fits in
					if (mCustomColors != null && mSelectedCol < mCustomColors.Length)
					{
						col = ColorTranslator.FromWin32(mCustomColors[mSelectedCol]);
					}
					if (mOnSelection != null)
					{
						mOnSelection(col);
					}
					break;
				}
				case ActiveItemEnu.Transparent:
				{
					if (mOnSelection != null)
					{
						mOnSelection(Color.Transparent);
					}
					break;
				}
				case ActiveItemEnu.EyeDropper:
				{
					if( mOnEyeDrop != null )
					{
						mOnEyeDrop();
					}
					break;
				}
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			var pen = new Pen(Color.FromArgb(54, 54, 54));
			var index = 0;
			var left = 0;
			var top = 0;
			int out_custom_index;
			SolidBrush brush;

			var total = mColors.Length;
			for (var ii = 0; ii < mRows; ii++)
			{
				for (var jj = 0; jj < mCols; jj++, index++)
				{
					if (index >= total)
					{
						break;
					}

					left = jj * 22 + 8;
					top = ii * 22 + 8;

					// draw the selection background
					if (mActiveItem == ActiveItemEnu.Tile && jj == mSelectedCol && ii == mSelectedRow)
					{
						var diff = 3;
                        e.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushSelection, left - diff, top - diff, 23, 23);
					}

					brush = new SolidBrush(mColors[index]);
					e.Graphics.FillRectangle(brush, left, top, 16, 16);
					brush.Dispose();

					e.Graphics.DrawRectangle(pen, left, top, 16, 16);
				}
			}

			// this is the already known subexpression
			var markup_color_length_optional_offset = (mEnableTransparency && mEnableEyeDropper) ? 1 : 0;

			if( mEnableEyeDropper )
			{
				left = 8;
				top = mRows * 22 + 8;
                if (mActiveItem == ActiveItemEnu.EyeDropper)
                {
                    int diff = 3;
                    e.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushSelection, left - diff, top - diff, 23, 23);
                }
                e.Graphics.DrawImage(Resources.eyedropper, new Rectangle(left, top, 16, 16));
			}

			if( mEnableTransparency )
			{
				left = markup_color_length_optional_offset * 22 + 8;
				top = mRows * 22 + 8;

				if( mActiveItem == ActiveItemEnu.Transparent )
				{
					var diff = 3;
					e.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushSelection, left - diff, top - diff, 23, 23 );
				}

				brush = new SolidBrush( Color.White );

				e.Graphics.FillRectangle( brush, left, top, 16, 16 );

				var redpen = new Pen( Color.Red, 2 );
				// a cross is drawn to indicate transparency
				e.Graphics.DrawLine( redpen, left + 16, top, left, top + 16 );
				redpen.Dispose();

				e.Graphics.DrawRectangle( pen, left, top, 16, 16 );

				brush.Dispose();
			}

			if ( mEnableCustom )
			{
				left = ( markup_color_length_optional_offset + 1 ) * 22 + 8;
				top = mRows * 22 + 8;

				var centerWidth = 60;

				var c = BackColor;
				var forecolor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;

				if( mActiveItem == ActiveItemEnu.CustomButton )
				{
                    c = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.Selection;
					forecolor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.SelectedTextColor;

                    // One pixel wider and taller than the text box, so the highlight covers its
                    // border.
                    e.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushSelection, left, top, centerWidth + 1, 17 );
				}

				TextRenderer.DrawText( e.Graphics, Resources.StrCustom, sActionFont, new Rectangle( left, top, centerWidth, 16 ), forecolor, c, TextFormatFlags.HorizontalCenter | TextFormatFlags.NoPrefix );


				// Must use the same start column and the same index mapping as the loop in
				// HitTest.
				for( int jj = 4 + markup_color_length_optional_offset; jj < mCols; jj++ )
				{
					left = jj * 22 + 8;

                    if (mActiveItem == ActiveItemEnu.CustomTile && mSelectedCol == jj - (4 + markup_color_length_optional_offset))
					{
						var diff = 3;
                        e.Graphics.FillRectangle(Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.BrushSelection, left - diff, top - diff, 23, 23);
					}

					out_custom_index = jj - ( 4 + markup_color_length_optional_offset );

					if( mCustomColors != null && out_custom_index < mCustomColors.Length )
					{
						brush = new SolidBrush( ColorTranslator.FromWin32( mCustomColors[out_custom_index] ) );
					}
					else
					{
						brush = new SolidBrush( Color.White );
					}

					e.Graphics.FillRectangle( brush, left, top, 16, 16 );

					e.Graphics.DrawRectangle( pen, left, top, 16, 16 );

					brush.Dispose();
				}
			}

			pen.Dispose();
		}
	}
}
