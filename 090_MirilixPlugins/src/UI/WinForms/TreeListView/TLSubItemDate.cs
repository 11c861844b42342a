using System;
using System.Drawing;
using System.Text;
using Mirilix.Core.Utilities.UI.Support;
using System.Windows.Forms;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{

	/// <summary>
	/// Represents a sub item which is a date and time value.
	/// </summary>
	public class TLSubItemDate : ATLSubItem
	{
		#region Members

		private DateTime m_oDateTime;
		private String m_sFormat;

		#endregion Members


		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TLSubItemDate(DateTime pDateTime)
		{
			m_oDateTime = pDateTime;
			m_sFormat = null;
		}

		#endregion Constructors


		#region Properties

		/// <summary>
		///	Gets the Height of the sub item.
		/// </summary>
		/// <value>Gets the Height of the sub item.</value>
		public override int Height
		{
			get
			{
				return m_oTLView.StandardTextHeight;
			}
		}


		/// <summary>
		/// Makes the sub item readonly.
		/// </summary>
		public void SetReadonly()
		{
			m_bReadOnly = true;
		}


		/// <summary>
		///	Gets the date time value.
		/// </summary>
		/// <value>Gets the date time value.</value>
		public DateTime DateTime
		{
			get
			{
				return m_oDateTime;
			}
		}


		/// <summary>
		///	Gets or sets the format.
		/// </summary>
		/// <value>Gets or sets the format.</value>
		public string Format
		{
			get
			{
				return m_sFormat;
			}
			set
			{
				m_sFormat = value;
			}
		}

		#endregion Properties


		#region Methods

		/// <summary>
		///	Paints the sub item in a tree list view.
		/// </summary>
		public override void Paint(Graphics g, bool pActive)
		{
			DoPaint(g, this.Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
		}


		/// <summary>
		///	Paints the sub item in a tree list view popup.
		/// </summary>
		public override void PaintPopup(Graphics g,	Rectangle pRectangle, Color pForeColor,	bool pActive, bool pAllowMultiline)
		{
			DoPaint(g, pRectangle, pForeColor, pActive, true);
		}


		/// <summary>
		///	Actually paint the item.
		/// </summary>
		private void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pPopup)
		{
			string sText = GetFormattedText(pPopup);

			// Show the child count, if needed.
			if (m_bShowChildCount)
			{
				StringBuilder oBuilder = new System.Text.StringBuilder();
				oBuilder.Append(sText);
				oBuilder.Append(" (");
				oBuilder.Append(base.m_oParent.VisibleChildCount);
				oBuilder.Append(")");
				sText = oBuilder.ToString();
			}

			DrawingUtil.DrawText(g, m_oParent.Font, sText, pRectangle, pForeColor, true, (!pPopup && !m_oParent.IsStandardHeight));
		}


		/// <summary>
		///	Gets the formatted text value of this sub item.
		/// </summary>
		private string GetFormattedText(bool pPopup)
		{
			String sText = String.Empty;
			// MinValue means no date and shows as empty text.
			if (m_oDateTime != DateTime.MinValue)
			{
				if (String.IsNullOrEmpty(m_sFormat))
				{
					// Popups and group headers show only the date; the grid adds the time.
					if (pPopup || IsGroupHeader)
					{
						sText = m_oDateTime.ToShortDateString();
					}
					else
					{
						// Outside popups and group headers, show the date together with the time.
						sText = m_oDateTime.ToShortDateString() + " " + m_oDateTime.ToLongTimeString();
					}
				}
				else
				{
					sText = m_oDateTime.ToString(m_sFormat);
				}
			}
			return sText;
		}


		/// <summary>
		///	Determines whether specified object is equal to this one.
		/// </summary>
		public override bool Equals(object obj)
		{
			TLSubItemDate oDate = obj as TLSubItemDate;
			if (oDate == null)
				return false;
			
			// Compares only the short date, so items on the same day are equal even with different
			// times.
			return	oDate.GetCaptionString().Equals(GetCaptionString());
		}


		/// <summary>
		///	Compares this item with specified object.
		/// </summary>
		public override int CompareTo(object obj)
		{
			TLSubItemDate oDate = obj as TLSubItemDate;
			// Anything that is not a date item sorts after this one.
			if (oDate == null)
				return -1;

			// Sorting uses the full date and time, unlike Equals, which uses only the day.
			return m_oDateTime.CompareTo(oDate.m_oDateTime);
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
			return GetFormattedText(false);
		}


		/// <summary>
		///	Returns string which represents the whole group (caption) created by this sub item.
		/// </summary>
		public override string GetCaptionString()
		{
			// The group caption is the day alone, so all times on one day fall in one group.
			return m_oDateTime.ToShortDateString();
		}


		/// <summary>
		///	Returns summary string which will be used to sort, search, and group.
		/// </summary>
		public override string GetSummaryString(bool pIncludeFormatting = true)
		{
			return GetFormattedText(false);
		}


		/// <summary>
		///	Gets preferred width of the sub item.
		/// </summary>
		public override int GetPreferredWidth()
		{
			string sValue = GetFormattedText(false);
			return DrawingUtil.MeasureText(m_oParent.Font, sValue, this.Width, TextFormatFlags.Default).Width;
		}


		/// <summary>
		/// Clone this object.
		/// </summary>
		public override ATLSubItem Clone()
		{
			TLSubItemDate oRetVal = new TLSubItemDate(m_oDateTime);
			oRetVal.m_oTLView = m_oTLView;
			oRetVal.m_oParent = null;
			oRetVal.m_oLocation = m_oLocation;
			oRetVal.m_iWidth = m_iWidth;
			oRetVal.m_bReadOnly = m_bReadOnly;
			oRetVal.m_oColumn = m_oColumn;
			oRetVal.m_sFormat = m_sFormat;
			return oRetVal;
		}

		#endregion Methods
	}
}
