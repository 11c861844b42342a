using System;
using System.Drawing;
using System.Text;
using System.Collections.Generic;
using Mirilix.Core.Utilities.UI.Support;
using System.Windows.Forms;

namespace Mirilix.Plugins.UI.WinForms.TreeListView
{
	/// <summary>
	/// Represents a sub item containing a combo box.
	/// </summary>
	public class TLSubItemCombobox : ATLSubItem
	{
		#region Members

		private object[] m_oItems;
		private object m_oSelectedItem;
		private int m_iSelectedIndex;
		private string m_sText;
		private bool m_bAllowCustomText;
		private List<string> m_oSupplementalItems;

		#endregion Members


		#region Constructors

		/// <summary>
		/// Constructor.
		/// </summary>
		public TLSubItemCombobox(object[] pItems, int pIndex, bool pAllowCustomText)
		{
			m_oItems = pItems;
			// An empty or null list or an out-of-range index leaves nothing selected and empty
			// text.
			if ((m_oItems != null) && (m_oItems.Length > 0) && (pIndex >= 0) && (pIndex < m_oItems.Length))
			{
				m_iSelectedIndex = pIndex;
				m_oSelectedItem = pItems[m_iSelectedIndex];
				m_sText = m_oSelectedItem.ToString();
			}
			else
			{
				m_iSelectedIndex = -1;
				m_oSelectedItem = null;
				m_sText = String.Empty;
			}
			m_oSupplementalItems = null;

			m_bAllowCustomText = pAllowCustomText;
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
				string sText = DisplayString();

				// Text with no carriage return takes the standard one-line height; only multi-line
				// text is measured.
				if (sText.IndexOf('\r') < 0)
				{
					return m_oTLView.StandardTextHeight + 2 * DrawingUtil.TEXT_BORDER;
				}
				else
				{
					return DrawingUtil.MeasureText(this.m_oParent.Font, DisplayString(), this.Width, TextFormatFlags.Default).Height
						+ 2 * DrawingUtil.TEXT_BORDER;
				}
			}
		}


		/// <summary>
		///	Gets or sets the selected item (object must be in Items).
		/// </summary>
		/// <value>Gets or sets selected item as an object.</value>
		public object SelectedItem
		{
			get
			{
				return m_oSelectedItem;
			}
			set
			{
				// Items are assumed non-null; an item that matches nothing clears the selection.
				for (int i = 0; i < m_oItems.Length; i ++)
				{
					object oItem = m_oItems[i];
					if (oItem.Equals(value))
					{
						m_iSelectedIndex = i;
						m_oSelectedItem = oItem;
						m_sText = m_oSelectedItem.ToString();
						return;
					}
				}

				// The index is reset too, so no supplemental note is shown.
				m_iSelectedIndex = -1;
				m_oSelectedItem = null;
				m_sText = String.Empty;
			}
		}


		/// <summary>
		///	Gets or sets the text of the sub item, selecting the matching item if there is one.
		/// </summary>
		public string Text
		{
			get
			{
				return m_sText;
			}
			set
			{
				// The first item whose ToString matches wins, so duplicate captions always select
				// the earliest one.
				for (int i = 0; i < m_oItems.Length; i ++)
				{
					object oItem = m_oItems[i];
					if (oItem.ToString() == value)
					{
						m_iSelectedIndex = i;
						m_oSelectedItem = oItem;
						m_sText = value;
						return;
					}
				}

				m_iSelectedIndex = -1;
				m_oSelectedItem = null;

				// Unmatched text survives only when custom text is allowed; otherwise the item
				// becomes blank.
				if (m_bAllowCustomText)
					m_sText = value;
				else
					m_sText = String.Empty;
			}
		}


		/// <summary>
		///	Gets or sets whether custom text is allowed.
		/// </summary>
		public bool AllowCustomText
		{
			get
			{
				return m_bAllowCustomText;
			}
			set
			{
				if (m_bAllowCustomText != value)
				{
					m_bAllowCustomText = value;
					// Turning custom text off blanks the item unless its text matches an item.
					if (!m_bAllowCustomText)
					{
						// Make sure current value is in the list.
						foreach (object o in m_oItems)
						{
							if (o.ToString() == m_sText)
								return;
						}

						m_iSelectedIndex = -1;
						m_oSelectedItem = null;
						m_sText = String.Empty;
					}
				}
			}
		}


		/// <summary>
		///	Gets or sets a list of items which should be displayed next to the main item.
		/// </summary>
		public List<string> SupplementalItems
		{
			get
			{
				return m_oSupplementalItems;
			}
			set
			{
				m_oSupplementalItems = value;
			}
		}

		/// <summary>
		/// Gets the array of items which might be selected for this sub item.
		/// </summary>
		public object[] Items
		{
			get
			{
				return m_oItems;
			}
		}


		#endregion Properties


		#region Methods

		/// <summary>
		///	Paints the sub item in a tree list view popup.
		/// </summary>
		public override void PaintPopup(Graphics g,	Rectangle pRectangle, Color pForeColor,	bool pActive, bool pAllowMultiline)
		{
			DoPaint(g, pRectangle, pForeColor, pActive, true);
		}


		/// <summary>
		///	Paints the sub item in a tree list view.
		/// </summary>
		public override void Paint(Graphics g, bool pActive)
		{
			DoPaint(g, this.Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
		}


		/// <summary>
		///	Actually paint the item.
		/// </summary>
		public void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pPopup)
		{
			string sDisplay = DisplayString();

			if (!String.IsNullOrEmpty(sDisplay))
			{
				string sSupplemental = String.Empty;
				// The note sits at the same index as the selected item and is shown only in the
				// grid, never in popups.
				if (!pPopup && m_oSupplementalItems != null && m_iSelectedIndex >= 0 && m_iSelectedIndex < m_oSupplementalItems.Count)
				{
					sSupplemental = m_oSupplementalItems[m_iSelectedIndex];
				}

				Rectangle rect = pRectangle;
				DrawingUtil.DrawText(g, m_oParent.Font, sDisplay, rect, pForeColor, true, (!pPopup && !m_oParent.IsStandardHeight));
				if (!String.IsNullOrEmpty(sSupplemental))
				{
					Size oTextSize = DrawingUtil.MeasureText(g, m_oParent.Font, sDisplay, rect.Width, TextFormatFlags.Default);
					Size oSupplementalSize = DrawingUtil.MeasureText(g, m_oParent.Font, sSupplemental, rect.Width, TextFormatFlags.Default);

					// The note is drawn only if both strings fit side by side; otherwise it is
					// dropped rather than clipped.
					if (oTextSize.Width + oSupplementalSize.Width <= pRectangle.Width)
						DrawingUtil.DrawText(g, m_oParent.Font, sSupplemental, rect, pForeColor, true, (!pPopup && !m_oParent.IsStandardHeight), true);
				}
			}
		}


		/// <summary>
		///	Determines whether specified object is equal to this one.
		/// </summary>
		public override bool Equals(Object obj)
		{
			TLSubItemCombobox oCombo = obj as TLSubItemCombobox;
			if (oCombo == null)
				return false;

			// Text matters only when this side allows custom text, since unlisted text leaves no
			// selected item.
			if (AllowCustomText && !oCombo.Text.Equals(Text))
				return false;

			object oSelected = oCombo.SelectedItem;
			if (oSelected == null)
				return (m_oSelectedItem == null);

			if (m_oSelectedItem == null)
				return false;

			return oSelected.Equals(m_oSelectedItem);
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
			return m_sText;
		}


		/// <summary>
		/// Possibly adjust and return the text used for displaying this sub item, such as by adding on a child count. Override to change behavior.
		/// </summary>
		public virtual string DisplayString()
		{
			string sRetVal = m_sText;

			if (m_bShowChildCount)
			{
				StringBuilder oBuilder = new System.Text.StringBuilder();
				oBuilder.Append(m_sText);
				oBuilder.Append(" (");
				oBuilder.Append(base.m_oParent.VisibleChildCount);
				oBuilder.Append(")");
				sRetVal = oBuilder.ToString();
			}

			return sRetVal;
		}


		/// <summary>
		///	Gets preferred width of the sub item.
		/// </summary>
		public override int GetPreferredWidth()
		{
			Size size = DrawingUtil.MeasureText(m_oParent.Font, DisplayString(), this.Width, TextFormatFlags.Default);
			if (m_oSupplementalItems != null && m_iSelectedIndex >= 0 && m_iSelectedIndex < m_oSupplementalItems.Count)
			{
				string sSupplemental = m_oSupplementalItems[m_iSelectedIndex];
				if (!String.IsNullOrEmpty(sSupplemental))
				{
					Size oSupplementalSize = DrawingUtil.MeasureText(m_oParent.Font, sSupplemental, this.Width, TextFormatFlags.Default);
					return size.Width + oSupplementalSize.Width;
				}
			}

			return size.Width;
		}


		/// <summary>
		/// Clone this object.
		/// </summary>
		public override ATLSubItem Clone()
		{
			// The index is recomputed from the selected item and the text is kept; supplemental
			// items are not copied.
			TLSubItemCombobox oRetVal = new TLSubItemCombobox(m_oItems, Array.IndexOf(m_oItems, m_oSelectedItem), m_bAllowCustomText);
			oRetVal.m_sText = m_sText;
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
