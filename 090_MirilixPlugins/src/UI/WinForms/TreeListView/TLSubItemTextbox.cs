using System;
using System.Drawing;
using Mirilix.Core.Utilities.UI.Support;
using System.Windows.Forms;
using Mirilix.Core.Utilities.Text;
using System.Text;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{

	/// <summary>
	/// Represents a sub item which is a text box.
	/// </summary>
	public class TLSubItemTextbox : ATLSubItem
	{
		#region Members

		/// <summary>
		/// Text displayed in this text box.
		/// </summary>
		protected string m_sText;

		/// <summary>
		/// Whether this text box is multiline.
		/// </summary>
		protected bool m_bMultiline;

		private string[] m_oCachedLines;
		private bool m_bCachedWordwrap;
		private int m_iCachedWidth;

		#endregion Members


		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TLSubItemTextbox(string pText, bool pMultiline)
		{
			m_sText = pText;
			m_bMultiline = pMultiline;

			m_oCachedLines = null;
			m_bCachedWordwrap = false;
			m_iCachedWidth = 0;
		}

		
		/// <summary>
		/// Constructor.
		/// </summary>
		public TLSubItemTextbox(string pText, bool pMultiline, bool bReadOnly)
		{
			m_sText = pText;
			m_bMultiline = pMultiline;
			m_bReadOnly = bReadOnly;

			m_oCachedLines = null;
			m_bCachedWordwrap = false;
			m_iCachedWidth = 0;
		}

		
		#endregion Constructors


		#region Properties

		/// <summary>
		///	Gets whether this text box is multiline.
		/// </summary>
		/// <value>Gets whether this text box is multiline.</value>
		public bool Multiline
		{
			get
			{
				return m_bMultiline;
			}
			internal set
			{
				m_bMultiline = value;
			}
		}

		/// <summary>
		/// Makes the textbox readonly.
		/// </summary>
		public void SetReadonly()
		{
			m_bReadOnly = true;
		}


		/// <summary>
		///	Gets the Height of the sub item.
		/// </summary>
		/// <value>Gets the Height of the sub item.</value>
		public override int Height
		{
			get
			{
				return DoGetTextHeight(m_oTLView.WordWrap);
			}
		}


		/// <summary>
		///	Gets the Height of the sub item.
		/// </summary>
		/// <value>Gets the Height of the sub item.</value>
		public override int PopupHeight
		{
			get
			{
				return DoGetTextHeight(false);
			}
		}


		/// <summary>
		/// Never returns less than the standard text height.
		/// </summary>
		private int DoGetTextHeight(bool pWordWrap)
		{
			if (String.IsNullOrEmpty(Text))
			{
				return m_oTLView.StandardTextHeight;
			}

			int iSize;
			if (this.m_bMultiline)
			{
				// We use the DrawingUtil to word wrap to make sure this is consistent with actually drawing the sub-item
				String[] wrappedLines = GetWordWrappedLines(pWordWrap, this.Width);

				int iHeightOfText = 0;
				foreach (String sLine in wrappedLines)
				{
					Size stringSize = DrawingUtil.MeasureText(this.Font, sLine, this.Width, TextFormatFlags.Default);

					// Empty lines measure zero high; a sample string keeps blank lines in the
					// height total.
					if (stringSize.Height == 0)
						stringSize = DrawingUtil.MeasureText(this.Font, "Test", this.Width, TextFormatFlags.Default);

					iHeightOfText += stringSize.Height;
				}

				iSize = iHeightOfText + 2 * DrawingUtil.TEXT_BORDER;
			}
			else
			{
				// Single-line items show only the first non-empty line, so a single such line
				// takes standard height.
				string[] Lines = this.Text.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
				if (Lines.Length == 1)
					return m_oTLView.StandardTextHeight;

				string text = (Lines.Length > 0) ? Lines[0] : this.Text;
				iSize = DrawingUtil.MeasureText(this.Font, text, this.Width, TextFormatFlags.Default).Height + 2 * DrawingUtil.TEXT_BORDER;
			}
			if (iSize < m_oTLView.StandardTextHeight)
			{
				iSize = m_oTLView.StandardTextHeight;
			}
			return iSize;
		}


		/// <summary>
		///    Gets the cached word wrapped lines or caches a new array of word wrapped lines.
		///    This is to fix performance problems related to not storing the lines from word wrapping.
		/// </summary>
		private string[] GetWordWrappedLines(bool pWordWrap, int pWidth)
		{
			// The cache is keyed by wrap mode and width; setting Text clears it, so
			// lines are reused only for the same text when those match.
			if (this.m_oCachedLines != null)
			{
				if (pWordWrap == this.m_bCachedWordwrap && pWidth == this.m_iCachedWidth)
				{
					return this.m_oCachedLines;
				}
			}

			if (pWordWrap)
			{
				this.m_oCachedLines = DrawingUtil.DoWordWrap(Font, this.Text, pWidth);
			}
			else
			{
				this.m_oCachedLines = DrawingUtil.DoWordWrapLineReturnsOnly(this.Text);
			}

			this.m_iCachedWidth = pWidth;
			this.m_bCachedWordwrap = pWordWrap;

			return this.m_oCachedLines;
		}


		/// <summary>
		/// Gets or sets the text of this sub item
		/// </summary>
		public virtual string Text
		{
			get
			{
                return m_sText;
			}
			set
			{
				m_sText = value;
				m_oCachedLines = null;
			}
		}


		/// <summary>
		///	Gets the color of the text in this sub item.
		/// </summary>
		protected virtual Color GetTextColor(bool pActive)
		{
			return m_oParent.GetTextColor(pActive);
		}


		/// <summary>
		///	Gets font.
		/// </summary>
		protected virtual Font Font
		{
			get
			{
				return m_oParent.Font;
			}
		}	
		
		
		#endregion Properties


		#region Methods

		/// <summary>
		///	Paints the sub item in a tree list view.
		/// </summary>
		public override void Paint(Graphics g, bool pActive)
		{
			DoPaint(g, Rectangle, GetTextColor(pActive), pActive, m_oTLView.WordWrap, true, false);
		}


		/// <summary>
		///	Paints the sub item in a tree list view popup.
		/// </summary>
		public override void PaintPopup(Graphics g,	Rectangle pRectangle, Color pForeColor,	bool pActive, bool pAllowMultiline)
		{
			DoPaint(g, pRectangle, pForeColor, pActive, false, pAllowMultiline, true);
		}


		/// <summary>
		///	Actually paint the item.
		/// </summary>
		protected virtual void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pWordWrap, bool pAllowMultiline, bool pPopup)
		{
			// Popups pass no word wrap, so only explicit line breaks split the text.
			if (m_bMultiline && pAllowMultiline)
			{
                string[] wrappedLines = GetWordWrappedLines(pWordWrap, pRectangle.Width);

				StringBuilder builder = new StringBuilder();
				for (int i = 0; i < wrappedLines.Length; i ++)
				{
					string sLine = wrappedLines[i];
					builder.Append(sLine);
					// Lines are rejoined with '\r' only between them, so there is no trailing
					// blank line.
					if (i < wrappedLines.Length - 1)
						builder.Append('\r');
				}

                DrawingUtil.DrawText(g, Font, builder.ToString(), pRectangle, pForeColor, !pWordWrap, (!pPopup && !m_oParent.IsStandardHeight && pRectangle.Height == m_oTLView.StandardTextHeight));
            }
			else
			{
				if (Text != null)
				{
                    string[] Lines = Text.Split(new char[] { '\r' }, StringSplitOptions.RemoveEmptyEntries);
                    string drawText = (Lines.Length > 0) ? Lines[0] : Text;
                    // Show the child count, if needed.
                    if (m_bShowChildCount)
                    {
                        StringBuilder oBuilder = new System.Text.StringBuilder();
                        oBuilder.Append(drawText);
                        oBuilder.Append(" (");
                        oBuilder.Append(base.m_oParent.VisibleChildCount);
                        oBuilder.Append(")");
                        drawText = oBuilder.ToString();
                    }

                    DrawingUtil.DrawText(g, Font, drawText, pRectangle, pForeColor, true, (!pPopup && !m_oParent.IsStandardHeight && pRectangle.Height == m_oTLView.StandardTextHeight));
                }
			}
		}


		/// <summary>
		///	Determines whether specified object is equal to this one.
		/// </summary>
		public override bool Equals(object obj)
		{
			TLSubItemTextbox oTextbox = obj as TLSubItemTextbox;
			if (oTextbox == null)
				return false;

			return	oTextbox.Text == Text;
		}


		/// <summary>
		///	Get hash code.
		/// </summary>
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}


		/// <summary>
		///	Gets string representation of this object.
		/// </summary>
		public override string ToString()
		{
			if (String.IsNullOrEmpty(Text))
				return String.Empty;

			return Text;
		}


		/// <summary>
		///	Gets preferred width of the sub item.
		/// </summary>
		public override int GetPreferredWidth()
		{
			// Word wrap options would throw off the translated results we'd get from this method, so we use the no word wrap method to get the string view
			string[] wrappedLines = DrawingUtil.DoWordWrapLineReturnsOnly(this.Text);

			int iMaxWidth = 0;
			foreach (string sLine in wrappedLines)
			{
				Size size = DrawingUtil.MeasureText(this.Font, sLine, this.Width, TextFormatFlags.Default);
				if (size.Width > iMaxWidth)
				{
					iMaxWidth = size.Width;
				}
			}
			return iMaxWidth;
		}


		/// <summary>
		///	Compares this item with specified object.
		/// </summary>
		public override int CompareTo(Object obj)
		{
			TLSubItemTextbox oTextbox = obj as TLSubItemTextbox;
			AlphanumericComparer comparer = new AlphanumericComparer();

			// Non-text items sort after this one.
			if (oTextbox == null)
				return -1;
			string sText = ToString();
			if (sText == null)
				return -1;

			// AlphanumericComparer is assumed to order embedded numbers by value rather than
			// character by character.
			return comparer.Compare(sText, obj.ToString());
		}


		/// <summary>
		/// Clone this object.
		/// </summary>
		public override ATLSubItem Clone()
		{
			// Read-only state is copied below, and the line cache starts empty.
			TLSubItemTextbox oRetVal = new TLSubItemTextbox(Text, m_bMultiline);
			oRetVal.m_oTLView = m_oTLView;
			oRetVal.m_oParent = null;
			oRetVal.m_oLocation = m_oLocation;
			oRetVal.m_iWidth = m_iWidth;
			oRetVal.m_bReadOnly = m_bReadOnly;
			oRetVal.m_oColumn = m_oColumn;
			return oRetVal;
		}


		#endregion Methods
	}
}
