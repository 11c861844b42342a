/*
 * A swatch-grid control: SetColors picks the colors, lays them out in at most eight columns and
 * sets the control's size. Mouse moves repaint only when the hover state changes. Reset clears the
 * hover and press state and reloads custom colors from a static handler shared by every instance.
 * Selection and eye-drop handlers are kept per instance.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa;

namespace Mirilix.Redline.DropDown
{
	public partial class ColorDropDownControl : Control
	{
		//*****************************************************************************************
		// Handlers
		//*****************************************************************************************
		public delegate void ColorHandler( Color pColor );
		private ColorHandler mOnSelection;
		public event ColorHandler OnSelection
		{
			add { mOnSelection += value; }
			remove { mOnSelection -= value; }
		}

		private DradeZa.Documents.Handler mOnEyeDrop;
		public event DradeZa.Documents.Handler OnEyeDrop
		{
			add { mOnEyeDrop += value; }
			remove { mOnEyeDrop -= value; }
		}

		public delegate int[] CustomColorGetHandler();
		/// <summary>
		/// Static, so one handler list serves every instance; Reset asks it for the custom colors.
		/// </summary>
		private static CustomColorGetHandler sOnCustomColorGet;
		public static event CustomColorGetHandler OnCustomColorGet
		{
			add { sOnCustomColorGet += value; }
			remove { sOnCustomColorGet -= value; }
		}

		public delegate void CustomColorSetHandler( int[] pColors );
		private static CustomColorSetHandler sOnCustomColorSet;
		public static event CustomColorSetHandler OnCustomColorSet
		{
			add { sOnCustomColorSet += value; }
			remove { sOnCustomColorSet -= value; }
		}

		public delegate bool GetColorHandler( out Color pColor );

		//*****************************************************************************************
		//*****************************************************************************************
		public ColorDropDownControl( Color[] pColors )
		{
			DoubleBuffered = true;
			des = 0;
			// -1 means no swatch is hovered or pressed.
			mHoverIndex = -1;
			mPressIndex = -1;
			mCustomColors = null;
			// SetColors also sets Bounds, so the control is sized from construction on; a null
			// array falls back to sDefaultColors.
			SetColors( pColors );

			mCanEdit = true;
			mCanPick = true;
			mCanDelete = false;
			mCurrentColor = Color.Black;
		}

		internal void Reset()
		{
			des = 0;
			mHoverIndex = -1;
			mPressIndex = -1;

			// With no handler registered, custom colors are cleared to null.
			if( sOnCustomColorGet != null )
			{
				mCustomColors = sOnCustomColorGet();
			}
			else
			{
				mCustomColors = null;
			}
		}

		private int mHoverIndex;
		private int mPressIndex;
		private int mRows;
		private int mColumns;
		private Color[] mColors;
		private int[] mCustomColors;

		private bool mCanEdit;
		internal bool CanEdit
		{
			get { return ( mCanEdit ); }
			set { mCanEdit = value; }
		}

		private bool mCanPick;
		internal bool CanPick
		{
			get { return ( mCanPick ); }
			set { mCanPick = value; }
		}

		private bool mCanDelete;
		internal bool CanDelete
		{
			get { return ( mCanDelete ); }
			set { mCanDelete = value; }
		}

		private Color mCurrentColor;
		internal void SetCurrentColor( Color pCurrentColor )
		{
			mCurrentColor = pCurrentColor;
			// Comparing ToArgb values matches any fully transparent white, named or not, and
			// replaces it with black.
			if( mCurrentColor.ToArgb() == Color.Transparent.ToArgb() )
				mCurrentColor = Color.Black;
		}

		/// <summary>
		/// Forty colors, which fill eight columns by five rows.
		/// </summary>
		private static Color[] sDefaultColors = new Color[]
		{
			Color.FromArgb(0, 0, 0), Color.FromArgb(153, 51, 0), 
			Color.FromArgb(51, 51, 0), Color.FromArgb(0, 51, 0), 
			Color.FromArgb(0, 51, 102), Color.FromArgb(0, 0, 128), 
			Color.FromArgb(51, 51, 153), Color.FromArgb(51, 51, 51), 
			Color.FromArgb(128, 0, 0), Color.FromArgb(255, 102, 0), 
			Color.FromArgb(128, 128, 0), Color.FromArgb(0, 128, 0), 
			Color.FromArgb(0, 128, 128), Color.FromArgb(0, 0, 255), 
			Color.FromArgb(102, 102, 153), Color.FromArgb(128, 128, 128),
			Color.FromArgb(255, 0, 0), Color.FromArgb(255, 153, 0), 
			Color.FromArgb(153, 204, 0), Color.FromArgb(51, 153, 102), 
			Color.FromArgb(51, 204, 204), Color.FromArgb(51, 102, 255),
			Color.FromArgb(128, 0, 128), Color.FromArgb(153, 153, 153), 
			Color.FromArgb(255, 0, 255), Color.FromArgb(255, 204, 0), 
			Color.FromArgb(255, 255, 0), Color.FromArgb(0, 255, 0), 
			Color.FromArgb(0, 255, 255), Color.FromArgb(0, 204, 255), 
			Color.FromArgb(153, 51, 102), Color.FromArgb(192, 192, 192),
			Color.FromArgb(255, 153, 204), Color.FromArgb(255, 204, 153), 
			Color.FromArgb(255, 255, 153), Color.FromArgb(204, 255, 204), 
			Color.FromArgb(204, 255, 255), Color.FromArgb(153, 204, 255), 
			Color.FromArgb(204, 153, 255), Color.FromArgb(255, 255, 255)
		};
		private static System.Drawing.Font sLabelFont = new System.Drawing.Font( System.Drawing.FontFamily.GenericSansSerif, 7f );

		internal void SetColors( Color[] pColors )
		{
			if( pColors == null )
				pColors = sDefaultColors;
			mColors = pColors;
			// Fewer than eight colors give a single row. With 40 colors there are 8 columns and
			// (40 + 7) / 8 = 5 rows; with 9 colors there are (9 + 7) / 8 = 2 rows.
			mColumns = Math.Min( 8, mColors.Length );
			if( mColumns < 8 )
				mRows = 1;
			else
				mRows = ( mColors.Length + 7 ) / mColumns;
			// The width always allows for eight 22-pixel cells, whatever the column count. The
			// height adds one extra row: five rows give 6 * 22 + 10 = 142 pixels, and the width is
			// 186.
			int aWidth = 8 * 22 + 16 - 6;
			int aHeight = ( mRows + 1 ) * 22 + 16 - 6;
			Bounds = new Rectangle( 0, 0, aWidth, aHeight );
		}

		protected override void OnMouseMove( MouseEventArgs e )
		{
			bool aChanged;
			// Invalidate is called only when this call reports a change, so plain moves within the
			// same state do not repaint.
			ᐁ( e.Location, out aChanged );
			if( aChanged )
			{
				Invalidate();
			}
		}
	}
}
