/*
 * A tree-list cell that holds a decimal value together with the text it shows. It is built either
 * from text, parsed by BSIColumnItemNumeric.TryParse, or from a value with ready-made text. Once
 * attached to a user-defined column whose column item is numeric, the text is re-encoded from the
 * value, and precision, min and max are read from that item. In child-count mode on a totalling
 * column, the cell shows the sum of its visible children instead of its own value. Equality works
 * on the display text, while sorting works on the numeric value.
 */
using System;
using System.Drawing;

using Mirilix.Utilities.GUI.Support;
using DradeZa.Columns;

using Mirilix.Utilities.GUI.TreeListView;

namespace Mirilix.Framework.Tabs.Markup
{
    // Definition of a numeric sub item
    public class TLSubItemNumber : ATLSubItem
    {
        /// <summary>
        /// Set only when the cell is attached to a user-defined column with a numeric item, or
        /// copied by Clone. While it is null, Precision, Min and Max all return 0 and the HasMin
        /// and HasMax checks return false.
        /// </summary>
        private BSIColumnItemNumeric m_iColumnItem;
        private string m_sFormattedValue;
        private decimal m_oValue;
        private bool m_bHasValue;
        private bool m_bShowInTree;

        public TLSubItemNumber(string pValue)
        {
            // If parsing fails, HasValue is false and the value becomes 0, but the display text
            // keeps the raw input, so an unparsable string still shows exactly as typed.
            m_bHasValue = BSIColumnItemNumeric.TryParse(pValue, out m_oValue);
            if (!m_bHasValue)
                m_oValue = 0;
            m_bShowInTree = true;
            m_sFormattedValue = pValue;
        }

        public TLSubItemNumber(decimal pValue, string pFormattedValue)
        {
            m_bHasValue = true;
            m_oValue = pValue;
            m_bShowInTree = true;
            m_sFormattedValue = pFormattedValue;
        }

        protected override void AttachTreeListView(TLView pTreeListView, TLColumn pColumn)
        {
            base.AttachTreeListView(pTreeListView, pColumn);

            // Get a BIMColumn item if exists
            TLColumnUserDefined uPropColumn = pColumn as TLColumnUserDefined;
            if (uPropColumn != null)
                m_iColumnItem = uPropColumn.ColumnItem as BSIColumnItemNumeric;

            // Handler the case where the value needs reformatting
            if (m_iColumnItem != null && this.m_bHasValue)
                m_sFormattedValue = m_iColumnItem.EncodeNumberForDisplay(m_oValue);
        }

        public void SetReadonly()
        {
            m_bReadOnly = true;
        }


        public decimal Value
        {
            get
            {
                return m_oValue;
            }
        }

        public bool HasValue
        {
            get
            {
                return m_bHasValue;
            }
        }

        #region Hide In Tree
        public void HideInTree()
        {
            this.m_bShowInTree = false;
        }
        
        #endregion

        #region Precision
        public int Precision
        {
            get
            {
                if (m_iColumnItem != null)
                {
                    int currentPrecision = m_iColumnItem.Precision;
                    // Percentage format adds two digits to the column's precision, for example
                    // precision 1 becomes 3.
                    if (m_iColumnItem.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)
                        currentPrecision += 2;
                    return currentPrecision;
                }
                else
                    return 0;
            }
        }
        #endregion

        #region Min/Max
        public bool HasMin
        {
            get
            {
                // Limits exist only when the column item is a BSIColumnItemNumber; any other
                // numeric item reports no minimum.
                BSIColumnItemNumber num = m_iColumnItem as BSIColumnItemNumber;
                return (null != num) && num.HasMin;
            }
        }

        public decimal Min
        {
            get
            {
                BSIColumnItemNumber num = m_iColumnItem as BSIColumnItemNumber;
                if (null != num)
                    return num.Min;
                else return 0;
            }
        }

        public bool HasMax
        {
            get
            {
                BSIColumnItemNumber num = m_iColumnItem as BSIColumnItemNumber;
                return (null != num) && num.HasMax;
            }
        }

        public decimal Max
        {
            get
            {
                BSIColumnItemNumber num = m_iColumnItem as BSIColumnItemNumber;
                if (null != num)
                    return num.Max;
                else return 0;
            }
        }
        #endregion

        #region Height
        public override int Height
        {
            get
            {
                return m_oTLView.StandardTextHeight;
            }
        }
        #endregion

        #region Visibility
        protected override bool ShowInTree
        {
            get
            {
                return m_bShowInTree;
            }
        }
        #endregion

        #region Paint
        public override void Paint(Graphics g, bool pActive)
        {
            Draw(g, this.Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
        }
        #endregion

        #region PaintPopup
        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            // Borders are same format as treeview
            Draw(g, pRectangle, pForeColor, pActive, true);
        }
        #endregion

        #region Draw

		private void Draw(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pIsPopup)
		{
			// The painted text is taken from GetCopyString, so what is drawn and what is copied
			// match, including computed child totals.
			string valueStr = this.GetCopyString();
			// draw our single line text, use center alignment if we're in single line mode... its easier
			DrawingUtil.DrawText(g, m_oParent.Font, valueStr, pRectangle, pForeColor, true, !pIsPopup && !(m_oParent.IsStandardHeight), m_bHasValue || this.m_bShowChildCount && !String.IsNullOrEmpty(valueStr));
		}
        #endregion

        #region GetCopyString()
        public override string GetCopyString()
        {
            // Child totals apply only while the cell is shown in the tree; a cell hidden with
            // HideInTree falls back to its own display text.
            if (m_bShowChildCount && this.m_bShowInTree)
            {
				// Totals need a numeric column item that has Totals enabled; otherwise the parent
				// cell shows an empty string.
				if (m_iColumnItem == null)
				{
					return "";
				}

				if (!m_iColumnItem.Totals)
				{
					return "";
				}

                // Only direct children are summed, skipping hidden nodes and children without a
                // parsed value. A total of exactly 0 shows as empty, so children holding 2 and -2
                // display nothing.
                decimal pValue = 0;
                TLSubItemNumber child;
                foreach (TLNode node in m_oParent.Children)
                {
                    child = node.GetSubItem(this.m_oColumn) as TLSubItemNumber;
                    if (child != null && !child.Parent.Hidden)
                    {
                        if (child.HasValue)
                            pValue += child.Value;
                    }
                }

                if (pValue != 0)
                    return m_iColumnItem.EncodeNumberForDisplay(pValue);
                
                return "";
            }
            else
                return m_sFormattedValue;
        }
        #endregion

        // equals function
        public override bool Equals(Object obj)
        {
            // Two cells are equal only when their display strings match, so "1.0" and "1" are not
            // equal even though CompareTo returns 0 for them.
            TLSubItemNumber aTLSubItemTimeSpan = obj as TLSubItemNumber;
            if (aTLSubItemTimeSpan == null)
                return false;

            return aTLSubItemTimeSpan.m_sFormattedValue.Equals(m_sFormattedValue);
        }

        public override int CompareTo(Object obj)
        {
            TLSubItemNumber aTLSubItemTimeSpan = obj as TLSubItemNumber;
            // Any object that is not a TLSubItemNumber makes this cell sort before it.
            if (aTLSubItemTimeSpan == null)
                return (-1);

            return m_oValue.CompareTo(aTLSubItemTimeSpan.m_oValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        #region To string
        public override string ToString()
        {
            return m_sFormattedValue;
        }
        #endregion

        public override int GetPreferredWidth()
        {
            // The width is measured from the stored display text, not from a computed child total.
            Size stringSize = DrawingUtil.MeasureText(m_oParent.Font, m_sFormattedValue, base.Width);
            return stringSize.Width;
        }

        #region ATLSubItem Members

        public override ATLSubItem Clone()
        {
            // The copy's HasValue comes from re-parsing the display text, while the value and
            // column item are copied directly. The parent is left null for the new owner to set.
            TLSubItemNumber aTLSubItemNum = new TLSubItemNumber(m_sFormattedValue);
            aTLSubItemNum.m_iColumnItem = this.m_iColumnItem;
            aTLSubItemNum.m_oValue = this.m_oValue;
            aTLSubItemNum.m_oTLView = this.m_oTLView;
            aTLSubItemNum.m_oParent = null;
            aTLSubItemNum.m_oLocation = this.m_oLocation;
            aTLSubItemNum.m_iWidth = this.m_iWidth;
            aTLSubItemNum.m_bReadOnly = this.m_bReadOnly;
            aTLSubItemNum.m_oColumn = this.m_oColumn;
            aTLSubItemNum.m_bShowInTree = this.m_bShowInTree;

            return aTLSubItemNum;
        }
        #endregion
    }
}
