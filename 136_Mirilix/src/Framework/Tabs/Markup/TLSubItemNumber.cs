/*
 * Holds one numeric cell of the tree list, keeping both the displayed text and a decimal used for
 * sorting and totals. Text passed to the first constructor is parsed. When the item is attached to
 * a user-defined column with a numeric column item, numeric values are reformatted by that column.
 * For parent rows that show a child count, the cell instead shows the sum of its visible
 * children's values, if the column has totals enabled. Sorting compares the decimals, while
 * equality compares the display strings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using DradeZa.Fonts;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Utilities.GUI.TreeListView;


namespace Mirilix.Framework.Tabs.Markup
{
    public class TLSubItemNumber : ATLSubItem
    {
        #region Variables
        private BSIColumnItemNumeric m_oColumnItemNumeric;
        private string m_sValue;
        private decimal m_oDecimalValue;
        private bool m_bIsNumeric;          //Does this class treat it as a number or just text.
        private bool m_bShowInTree;
        #endregion

        #region Constructors

        /// <summary>
        /// Use this constructor if pValue is an integer for use when sorting in the tree.
        /// </summary>
        public TLSubItemNumber(string pValue)
        {
            // Text that does not parse gets the value 0, so CompareTo places it level with a real
            // zero.
            m_bIsNumeric = BSIColumnItemNumeric.TryParse(pValue, out m_oDecimalValue);
            if (!m_bIsNumeric)
                m_oDecimalValue = 0;
            m_bShowInTree = true;
            m_sValue = pValue;
        }

        /// <summary>
        /// Use this constructor if pValue is a decimal which will be internationalized with the right number of decimal place when added to the tree.
        /// </summary>
        public TLSubItemNumber(decimal pValue, string pFormattedValue)
        {
            // The caller supplies both the value and its text; nothing checks that they match.
            m_bIsNumeric = true;
            m_oDecimalValue = pValue;
            m_bShowInTree = true;
            m_sValue = pFormattedValue;
        }
        #endregion

        #region Overrides - Private Methods
        /// <summary>
        /// Here we capture the column and decode the number for display.
        /// </summary>
        /// <param name="pTreeListView">the TreeListView</param>
        /// <param name="pColumn">The column the TreeListView is displayed in</param>
        protected override void AttachTreeListView(TLView pTreeListView, TLColumn pColumn)
        {
            base.AttachTreeListView(pTreeListView, pColumn);

            // Only user-defined columns carry a numeric column item. Otherwise the field keeps
            // what it held before, which is null unless Clone copied one.
            TLColumnUserDefined column = pColumn as TLColumnUserDefined;
            if (column != null)
            {
                m_oColumnItemNumeric = column.ColumnItem as BSIColumnItemNumeric;
            }

            if (m_oColumnItemNumeric != null && m_bIsNumeric)
            {
                // Replaces the text given to the constructor with the column's own formatting, but
                // only for numeric values; plain text stays as given.
                m_sValue = m_oColumnItemNumeric.EncodeNumberForDisplay(m_oDecimalValue);
            }
        }
        #endregion

        #region Method to prevent edit
        public void SetReadonly()
        {
            m_bReadOnly = true;
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Returns the Sort Value for this TLSubItemNumber
        /// </summary>
        public decimal Value
        {
            get { return m_oDecimalValue; }
        }

        public bool HasValue
        {
            get { return m_bIsNumeric; }
        }

        public void HideInTree()
        {
            m_bShowInTree = false;
        }

        public int Precision
        {
            get
            {
                if (m_oColumnItemNumeric != null)
                {
                    int iPrecision = m_oColumnItemNumeric.Precision;
                    // Percentages are stored as fractions and need two more digits before scaling.
                    // Precision 1 becomes 3 here, and Internationalize takes the 2 back off after
                    // multiplying by 100.
                    if (m_oColumnItemNumeric.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)
                    {
                        iPrecision += 2;
                    }
                    return iPrecision;
                }
                return 0;
            }
        }

        public bool HasMin
        {
            get
            {
                // Min and max limits exist only on BSIColumnItemNumber; any other column item, or
                // none, gives false and 0.
                BSIColumnItemNumber numberColumn = m_oColumnItemNumeric as BSIColumnItemNumber;
                return numberColumn != null && numberColumn.HasMin;
            }
        }

        public decimal Min
        {
            get
            {
                BSIColumnItemNumber numberColumn = m_oColumnItemNumeric as BSIColumnItemNumber;
                if (numberColumn != null)
                    return numberColumn.Min;
                return 0;
            }
        }

        public bool HasMax
        {
            get
            {
                BSIColumnItemNumber numberColumn = m_oColumnItemNumeric as BSIColumnItemNumber;
                return numberColumn != null && numberColumn.HasMax;
            }
        }

        public decimal Max
        {
            get
            {
                BSIColumnItemNumber numberColumn = m_oColumnItemNumeric as BSIColumnItemNumber;
                if (numberColumn != null)
                    return numberColumn.Max;
                return 0;
            }
        }

        public override int Height
        {
            get { return m_oTLView.StandardTextHeight; }
        }

        protected override bool ShowInTree
        {
            get { return m_bShowInTree; }
        }
        #endregion

        #region Overrides - Paint Methods
        public override void Paint(Graphics g, bool pActive)
        {
            // Uses the parent's text color for the active state; PaintPopup passes its own color
            // and marks the drawing as a preview.
            TLWindowsPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
        }

        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            TLWindowsPaint(g, pRectangle, pForeColor, pActive, true);
        }

        private void TLWindowsPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pIsPreview)
        {
            string sString = GetCopyString(true);
            // Multi-line drawing is allowed only outside previews and for rows of non-standard
            // height. The final flag is set for numeric values and for non-empty totals.
            DrawingUtil.DrawText(g, m_oParent.Font, sString, pRectangle, pForeColor, true, !pIsPreview && !m_oParent.IsStandardHeight, m_bIsNumeric || (m_bShowChildCount && !string.IsNullOrEmpty(sString)));
        }

        public override string GetCopyString(bool pIncludeFormatting = true)
        {
            // Totals path: used when the parent shows a child count and this item is shown in the
            // tree.
            if (m_bShowChildCount && m_bShowInTree)
            {
                if (m_oColumnItemNumeric == null)
                    return string.Empty;
                // Without a numeric column item, or with totals off for the column, the totals
                // cell is blank.
                if (!m_oColumnItemNumeric.Totals)
                    return string.Empty;
                decimal total = 0;
                // Sums direct children only, skipping hidden nodes and children without a numeric
                // value; children 2, 3.5 and a hidden 10 give 5.5.
                foreach (TLNode n in m_oParent.Children)
                {
                    TLSubItemNumber subItem = n.GetSubItem(m_oColumn) as TLSubItemNumber;
                    if (subItem != null && !subItem.Parent.Hidden && subItem.HasValue)
                        total += subItem.Value;
                }
                // A zero sum is shown blank, so children 2 and -2 also give an empty cell.
                if (total != 0)
                {
                    // Unformatted output rounds and writes the sum plainly; formatted output uses
                    // the column's display encoding.
                    if (!pIncludeFormatting)
                        return Internationalize(total, Precision);
                    return m_oColumnItemNumeric.EncodeNumberForDisplay(total);
                }
                else
                {
                    return string.Empty;
                }
            }
            else
            {
                return GetSummaryString(pIncludeFormatting);
            }
        }

        public override bool Equals(object obj)
        {
            TLSubItemNumber subItem = obj as TLSubItemNumber;
            if (subItem == null)
                return false;
            // Equality compares display strings, so "1.0" and "1" are unequal even though
            // CompareTo finds them equal.
            return subItem.m_sValue.Equals(m_sValue);
        }

        public override int CompareTo(object obj)
        {
            TLSubItemNumber subItem = obj as TLSubItemNumber;
            // Anything that is not a TLSubItemNumber compares as -1, so this item sorts before it.
            if (subItem == null)
                return -1;

            return m_oDecimalValue.CompareTo(subItem.m_oDecimalValue);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return m_sValue;
        }

        private string Internationalize(decimal value, int precision)
        {
            // Math.Round on a decimal rounds midpoints to even by default, so 2.5 at precision 0
            // gives 2.
            decimal outvalue = Math.Round(value, precision);

            if (m_oColumnItemNumeric != null)
            {
                if (m_oColumnItemNumeric.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percentage)
                {
                    outvalue *= 100;
                    // A percentage of 0.12345 at precision 3 rounds to 0.123, becomes 12.3, and
                    // prints with 1 decimal. Precisions below 2 are left unchanged.
                    precision -= precision >= 2 ? 2 : 0;
                }
            }
            // The "F" format writes exactly that many decimals, using the current culture's
            // separator.
            return outvalue.ToString(string.Format("F{0}", precision));
        }

        #endregion

        public override string GetSummaryString(bool pIncludeFormatting = true)
        {
            // Unformatted requests for numeric items use the rounded plain value; all other cases
            // defer to the base class.
            if (HasValue && !pIncludeFormatting)
            {
                return Internationalize(m_oDecimalValue, Precision);
            }
            return base.GetSummaryString(pIncludeFormatting);
        }

        #region Calculations
        public override int GetPreferredWidth()
        {
            // Measures the current display text within the current width.
            Size s = DrawingUtil.MeasureText(m_oParent.Font, m_sValue, Width);
            return s.Width;
        }
        #endregion

        #region Cloning
        public override ATLSubItem Clone()
        {
            // Rebuilds from the display text, then copies the original decimal over the parsed
            // one, so formatted text that no longer parses still keeps its value. m_bIsNumeric
            // comes from that re-parse rather than being copied.
            TLSubItemNumber pTLSubItemNumber = new TLSubItemNumber(m_sValue);
            pTLSubItemNumber.m_oColumnItemNumeric = m_oColumnItemNumeric;
            pTLSubItemNumber.m_oDecimalValue = m_oDecimalValue;

            pTLSubItemNumber.m_oTLView = m_oTLView;
            // The clone starts without a parent node.
            pTLSubItemNumber.m_oParent = null;
            pTLSubItemNumber.m_oLocation = m_oLocation;
            pTLSubItemNumber.m_iWidth = m_iWidth;
            pTLSubItemNumber.m_bReadOnly = m_bReadOnly;
            pTLSubItemNumber.m_oColumn = m_oColumn;
            pTLSubItemNumber.m_bShowInTree = m_bShowInTree;

            return pTLSubItemNumber;
        }
        #endregion
    }
}
