using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.Properties;

namespace Mirilix.Utilities.GUI.TreeListView
{
	/// <summary>
	/// Describes a TreeListView column.
	/// This class can be used as is but is also meant to be subclassed so you can extend its functionality
	/// to handle the clicking of the column header and drawing of the column
	/// </summary>
	public class TLColumn
	{
		protected TLView m_oTLView;

		//Key for serialization/columnsort in template - cannot change once created
		protected string m_sKey;

		//The text of the column. It is displayed in the column header.
		protected string m_sText;

		protected int m_iWidth;
		protected int m_iX;
		protected bool m_bVisible;
		protected bool m_bReadonly;
		protected int m_iMinimumWidth;
		protected int m_iCachedWidth; //used to restore column when expanding it again

		/// <summary>
		/// Header text width plus 24, measured once on attach. Later Text changes do not update it.
		/// </summary>
		private int preferredHeaderWidth;
		private bool filtered;

		/// <summary>
		/// Constructor of the TLColumn class.
		/// </summary>
		public TLColumn(string pText, int pWidth, bool pVisible, bool pReadOnly) 
			: this(pText, pText, pWidth, pVisible, pReadOnly)
		{ 
		}

		public TLColumn(string pKey, string pText, int pWidth, bool pVisible, bool pReadOnly)
		{
			m_sKey = pKey;
			m_sText = pText;
			m_iWidth = pWidth;
			m_iCachedWidth = pWidth;
			m_iX = 0;
			m_bVisible = pVisible;
			m_bReadonly = pReadOnly;
			filtered = false;

			m_oTLView = null;
		}

		internal void AttachToView(TLView pTreeListView)
		{
			m_oTLView = pTreeListView;
			// Example: text measuring 60 wide gives a preferred header width of 84.
			preferredHeaderWidth = DrawingUtil.MeasureText(pTreeListView.Font, m_sText, m_iWidth).Width + 24;
			// Before attaching the minimum is 0, so Width accepts any value. Attaching raises a
			// narrower width to the view's standard text height.
			m_iMinimumWidth = m_oTLView.StandardTextHeight;
			if (m_iWidth < m_iMinimumWidth)
			{
				m_iWidth = m_iMinimumWidth;
			}
		}

		public string Text
		{
			get
			{
				return m_sText;
			}
			set
			{
				m_sText = value;
			}
		}

		/// <summary>
		/// The width of the column.
		/// </summary>
		public int Width
		{
			get
			{
				return m_iWidth;
			}
			set
			{
				// The previous width is cached on every set. Setting the same value twice makes
				// the cache equal to it.
				m_iCachedWidth = m_iWidth;
				m_iWidth = value;
				if (m_iWidth < m_iMinimumWidth)
				{
					m_iWidth = m_iMinimumWidth;
				}
			}
		}

		/// <summary>
		/// Gets the preferred width to show the entire header
		/// </summary>
		public int PreferredHeaderWidth
		{
			get
			{
				return preferredHeaderWidth;
			}
		}

		/// <summary>
		/// Gets the rectangle location of the drop down button for this column
		/// </summary>
		public Rectangle DropDownButtonRectangle
		{
			get
			{

				// A square one pixel taller than the text, flush with the column's right edge at
				// the header top. Example: X 100, width 80, text height 15 gives (165, 0, 16, 16).
				int iHeight = m_oTLView.StandardTextHeight + 1;
				Rectangle oButtonLocation = new Rectangle(X + m_iWidth - iHeight + 1, 0,
					iHeight, iHeight);

				return oButtonLocation;
			}
		}

		public bool Filtered
		{
			get
			{
				return filtered;
			}
			set
			{
				filtered = value;
			}
		}

		public int X
		{
			get
			{
				// Scroll offset is added here. GetX returns the unscrolled value.
				return m_iX + m_oTLView.HScrollOffset;
			}
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal void SetX(int p_iX)
		{
			m_iX = p_iX;
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal int GetX()
		{
			return m_iX;
		}

		/// <summary>
		/// Used internally
		/// </summary>
		internal int GetCachedWidth()
		{
			return m_iCachedWidth;
		}

		/// <summary>
		/// The visibility of the column.
		/// </summary>
		public bool Visible
		{
			get
			{
				return m_bVisible;
			}
			set
			{
				m_bVisible = value;
			}
		}

		/// <summary>
		/// Whether the subitems of this column are read only.
		/// </summary>
		public bool ReadOnly
		{
			get
			{
				return m_bReadonly;
			}
		}

		
		/// <summary>
		/// Draws the column header.
		/// </summary>
		/// <param name="g">Draws the column header.</param>
		/// <param name="pRect">The location of the column.</param>
		/// <param name="pCollapsed">Used to determine the kind of icon to display if used.</param>
		public void DrawCaption(Graphics g, Rectangle pRect, bool pCollapsed, int pXOffset, string pCaption)
		{
			DrawingUtil.DrawHeader(g, pRect);

			// Button and caption are both shifted by pXOffset. The caption starts after the button
			// plus DrawingUtil.BUTTON_SPACER.
			Rectangle oCollapseButtonRect = new Rectangle(pRect.X + pXOffset, pRect.Y, pRect.Width, pRect.Height);
			Rectangle oButtonLoc = DrawingUtil.DrawCollapseButton(g, oCollapseButtonRect, pCollapsed, DrawingUtil.DrawingJustificationEnu.Left);

			//draw the caption string
			Rectangle oStringRect = new Rectangle(pRect.X + pXOffset + oButtonLoc.X +
				oButtonLoc.Width + DrawingUtil.BUTTON_SPACER, pRect.Y, pRect.Width, pRect.Height);
			DrawCaptionString(g, oStringRect, pCaption);
		}

		protected virtual void DrawCaptionString(Graphics g, Rectangle pRect, string pCaption)
		{
			DrawingUtil.DrawText(g, m_oTLView.Font, pCaption, pRect, ColorUtil.BB_COLOR_TABLE.ForeColor, true, false);
		}

		/// <summary>
		/// Gets the unique key of this column. This cannot be changed, unlike Text which could be displayed differently based on language.
		/// </summary>
		public virtual string Key
		{
			get
			{
				return m_sKey;
			}
		}

		/// <summary>
		/// Gets the unique key of this column for saving purposes only. This cannot be changed, unlike Text which could be displayed differently based on language.
		/// </summary>
		public virtual string SerializationKey
		{
			// Same as Key here. Subclasses may override one without the other.
			get
			{
				return m_sKey;
			}
		}

		/// <summary>
		/// Gets the column display type.
		/// </summary>
		public virtual string DisplayType
		{
			get
			{
				return Resources.TLColumnDisplayTypeText();
			}
		}
	}

	/// <summary>
	/// A column meant to display color strings like color group values
	/// </summary>
	public class TLColumnColor : TLColumn
	{
		/// <summary>
		/// Column whose captions are drawn as colour swatches instead of text.
		/// </summary>
		public TLColumnColor(string pKey, string pText, int pWidth, bool pVisible, bool pReadOnly)
			: base(pKey, pText, pWidth, pVisible, pReadOnly)
		{

		}

		protected override void DrawCaptionString(Graphics g, Rectangle pRect, string pCaption)
		{
			// The caption must be the decimal text of an ARGB integer, or int.Parse throws.
			// Example: "-16777216" is opaque black.
			Color oColor = Color.FromArgb(int.Parse(pCaption));
			Brush oBrush = new SolidBrush(oColor);
			// The swatch is a square of side TLSubItemColor.wg, at the left of pRect and centred
			// vertically.
			Rectangle oRect = new Rectangle(pRect.X, pRect.Y + (pRect.Height - TLSubItemColor.ShapeSize) / 2,
				TLSubItemColor.ShapeSize, TLSubItemColor.ShapeSize);
			g.FillRectangle(oBrush, oRect);

			oBrush.Dispose();
		}
	}
}
