/*
 * Holds a DateTime for a tree-list cell and turns it into text for painting, copying, measuring
 * and comparison. Paint and PaintPopup both draw through PaintText, which gets its string from
 * GetDisplayString. A non-empty Format replaces the default short date and time forms.
 */
using System;
using System.Drawing;
using Mirilix.Utilities.GUI.Support;

namespace Mirilix.Utilities.GUI.TreeListView
{
	public class TLSubItemDate : ATLSubItem
	{
		private DateTime m_DateTime;
		private string m_Format;

		public TLSubItemDate(DateTime pDateTime)
		{
			m_DateTime = pDateTime;
			m_Format = null;
		}

		public override int Height
		{
			get { return m_oTLView.StandardTextHeight; }
		}

		public void SetReadonly()
		{
			m_bReadOnly = true;
		}

		public DateTime DateTime
		{
			get { return m_DateTime; }
		}

		public string Format
		{
			get { return m_Format; }
			set { m_Format = value; }
		}
	
		public override void Paint(Graphics g, bool pActive)
		{
			PaintText(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
		}

		public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
		{
			PaintText(g, pRectangle, pForeColor, pActive, true);
		}

		private void PaintText(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pFullPaint)
		{
			// Popup paints pass pFullPaint as true, which GetDisplayString receives as
			// pIncludeTimes, so popups show only the date while grid paints also show the long
			// time.
			string s = GetDisplayString(pFullPaint);

			DrawingUtil.DrawText(g, m_oParent.Font, s, pRectangle, pForeColor, true, !pFullPaint && !m_oParent.IsStandardHeight);
		}

		/// <summary>
		/// DateTime.MinValue yields an empty string. Without a Format, a true flag or a group
		/// header gives only the short date; otherwise the long time is appended after a space, for
		/// example "&lt;short date&gt; &lt;long time&gt;".
		/// </summary>
		private string GetDisplayString(bool pIncludeTimes)
		{
			string dateTimeString = String.Empty;

			if (DateTime.MinValue != m_DateTime) {
				if (String.IsNullOrEmpty(m_Format)) {
					if (pIncludeTimes || IsGroupHeader) {
						dateTimeString = m_DateTime.ToShortDateString();
					}
					else {
						dateTimeString = m_DateTime.ToShortDateString() + " " + m_DateTime.ToLongTimeString();
					}
				}
				else {
					dateTimeString = m_DateTime.ToString(m_Format);
				}
			}
			return dateTimeString;
		}

		public override bool Equals(object obj)
		{
			TLSubItemDate dateTime = obj as TLSubItemDate;

			if (dateTime == null) {
				return false;
			}

			// Compares only the short-date captions, so two items on the same day but at different
			// times are equal.
			return dateTime.GetCaptionString().Equals(GetCaptionString());
		}

		public override Int32 CompareTo(object obj)
		{
			TLSubItemDate dateTime = obj as TLSubItemDate;

			if (dateTime == null) {
				// Null or a non-date item makes this item sort first.
				return -1;
			}

			return m_DateTime.CompareTo(dateTime.m_DateTime);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		public override string ToString()
		{
			return GetDisplayString(false);
		}

		public override string GetCaptionString()
		{
			return m_DateTime.ToShortDateString();
		}

		public override string GetSummaryString(bool pIncludeFormatting = true)
		{
			return GetDisplayString(false);
		}

		public override int GetPreferredWidth()
		{
			var text = GetDisplayString(false);
			return DrawingUtil.MeasureText(m_oParent.Font, text, Width).Width;
		}

		public override ATLSubItem Clone()
		{
			var copy = new TLSubItemDate(m_DateTime);
			copy.m_oTLView = m_oTLView;
			// The copy starts detached from any parent row; Height still works because it reads
			// the copied view.
			copy.m_oParent = null;
			copy.m_oLocation = m_oLocation;
			copy.m_iWidth = m_iWidth;
			copy.m_bReadOnly = m_bReadOnly;
			copy.m_oColumn = m_oColumn;
			copy.m_Format = m_Format;
			return copy;
		}
	}
}
