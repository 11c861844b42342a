/*
 * Shows a decimal number in a tree-list cell. The value is parsed from a string or given directly
 * with optional limits and precision. When the item is attached to a user-defined column with a
 * numeric column item, its display text is re-encoded by that item. Limits and precision fall back
 * from explicit values to the column item. In child-count mode the copy string totals the visible
 * children's values when the column item has totals enabled; otherwise it is the summary string,
 * which is rounded and fixed-decimal when unformatted.
 */
using DradeZa.Columns;
using DradeZa.Measurement;
using Mirilix.Windows.UI.WinForms.Controls;
using Mirilix.Windows.UI.WinForms.Controls.TreeListView;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI.Support;

namespace Mirilix.Windows.Tabs.Markup
{
    /// <summary>
    /// Represents a subitem of a TLNode that has a numeric value.
    /// </summary>
    public class TLSubItemNumber : ATLSubItem
    {
        /// <summary>
        /// Null until AttachTreeListView finds a user-defined column whose item is numeric;
        /// Precision, limits, totals and percent handling all depend on it.
        /// </summary>
        BSIColumnItemNumeric m_oColumnNumericItem;
        /// <summary>
        /// The constructor's text at first, replaced by the column item's encoding on attach when
        /// there is a value.
        /// </summary>
        string m_sFormattedValue;
        decimal? m_dValue;
        decimal? m_dMin;
        decimal? m_dMax;
        private bool m_bShowInTree;
        private readonly int? _precision;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pValue">A string to display in the subitem</param>
        public TLSubItemNumber(string pValue)
        {
            // Text that does not parse is still displayed, but the value is null, so the item
            // sorts as having no value and is not right-aligned.
            m_dValue = BSIColumnItemNumeric.TryParse(pValue, out decimal val) ? val : new decimal?();
            m_bShowInTree = true;
            m_sFormattedValue = pValue;
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TLSubItemNumber(decimal pValue, string pFormattedValue, decimal? pMin = null, decimal? pMax = null, int? pPrecision = null)
        {
            m_dValue = pValue;
            m_dMin = pMin;
            m_dMax = pMax;
            _precision = pPrecision;

            m_bShowInTree = true;
            m_sFormattedValue = pFormattedValue;
        }

        protected override void AttachTreeListView(TLView pTreeListView, TLColumn pColumn)
        {
            base.AttachTreeListView(pTreeListView, pColumn);
            TLColumnUserDefined userDef = pColumn as TLColumnUserDefined;
            if (userDef != null)
                m_oColumnNumericItem = userDef.ColumnItem as BSIColumnItemNumeric;

            // Re-encoding needs both a numeric column item and a value, so items without a value
            // keep their original text.
            if (m_oColumnNumericItem != null && m_dValue != null)
            {
                m_sFormattedValue = m_oColumnNumericItem.EncodeNumberForDisplay((decimal)m_dValue);
            }
        }

        public void SetReadonly()
        {
            m_bReadOnly = true;
        }

        public decimal? Value
        {
            get { return m_dValue; }
        }

        public void HideInTree()
        {
            m_bShowInTree = false;
        }

        public int Precision
        {
            get
            {
                // For percent columns, 2 is added so that, for example, a column precision of 1
                // rounds the stored fraction to 3 decimals before it is scaled by 100.
                if (_precision.HasValue)
                    return _precision.Value;

                if (m_oColumnNumericItem != null)
                {
                    var result = m_oColumnNumericItem.Precision;
                    if (m_oColumnNumericItem.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percent)
                        result += 2;
                    return result;
                }

                return 0;
            }
        }

        public bool HasMin
        {
            get
            {
                // Limits come from explicit values first, then only from a BSIColumnItemNumber;
                // Min and Max return 0 when there is none, so check HasMin and HasMax first.
                if (m_dMin.HasValue)
                    return true;

                return m_oColumnNumericItem is BSIColumnItemNumber num && num.HasMin;
            }
        }
        public decimal Min
        {
            get
            {
                if (m_dMin.HasValue) return m_dMin.Value;

                if (m_oColumnNumericItem is BSIColumnItemNumber num)
                    return num.Min;

                return 0;
            }
        }

        public bool HasMax
        {
            get
            {
                if (m_dMax.HasValue)
                    return true;

                return m_oColumnNumericItem is BSIColumnItemNumber num && num.HasMax;
            }
        }
        public decimal Max
        {
            get
            {
                if (m_dMax.HasValue) return m_dMax.Value;

                if (m_oColumnNumericItem is BSIColumnItemNumber num)
                    return num.Max;

                return 0;
            }
        }

        public override int Height
        {
            get { return BBNumericUpDown.DEFAULT_HEIGHT; }
        }

        protected override bool ShowInTree
        {
            get { return m_bShowInTree; }
        }

        public override void Paint(Graphics g, bool pActive)
        {
            DoPaint(g, Rectangle, m_oParent.GetTextColor(pActive), pActive, false);
        }

        public override void PaintPopup(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pAllowMultiline)
        {
            DoPaint(g, pRectangle, pForeColor, pActive, true);
        }

        private void DoPaint(Graphics g, Rectangle pRectangle, Color pForeColor, bool pActive, bool pPopup)
        {
            string paintStr = GetCopyString();
            // Right-aligned when the item has a value, or when a non-empty child total is shown.
            DrawingUtil.DrawText(g, m_oParent.Font, paintStr, pRectangle, pForeColor, drawInMiddle: !pPopup && !m_oParent.IsStandardHeight, right: Value != null || m_bShowChildCount && !string.IsNullOrEmpty(paintStr));
        }

        public override string GetCopyString(bool pIncludeFormatting = true)
        {
            // Totals are produced only in child-count mode for items shown in the tree, and only
            // when the column item has totals enabled; otherwise the result is empty.
            if (m_bShowChildCount && m_bShowInTree)
            {
                if (m_oColumnNumericItem == null)
                    return string.Empty;

                if (!m_oColumnNumericItem.Totals)
                    return string.Empty;

                var sum = decimal.Zero;
                foreach (TLNode tn in m_oParent.Children)
                {
                    var tsi = tn.GetSubItem(m_oColumn) as TLSubItemNumber;
                    // Hidden children and children without a numeric value add nothing to the sum.
                    if (tsi == null || tsi.Parent.Hidden)
                        continue;

                    if (tsi.Value.HasValue)
                        sum += tsi.Value.Value;
                }

                // A zero total shows blank; otherwise it is encoded by the column item, or rounded
                // to Precision when unformatted.
                if (sum != decimal.Zero)
                    return pIncludeFormatting 
                        ? m_oColumnNumericItem.EncodeNumberForDisplay(sum) 
                        : GetUnformattedValueString(sum, Precision);

                return string.Empty;
            }

            return GetSummaryString(pIncludeFormatting);
        }

        public override bool Equals(object obj)
        {
            if (!(obj is TLSubItemNumber tlsi))
                return false;

            // Empty text and "0" count as equal to each other, which matches GetHashCode returning
            // 0 for both.
            if (string.IsNullOrEmpty(tlsi.m_sFormattedValue) || tlsi.m_sFormattedValue == "0")
            {
                if (string.IsNullOrEmpty(m_sFormattedValue) || m_sFormattedValue == "0")
                    return true;

                return false;
            }

            return tlsi.m_sFormattedValue.Equals(m_sFormattedValue);
        }

        public override int CompareTo(object obj)
        {
            TLSubItemNumber tlsn = obj as TLSubItemNumber;
            if (tlsn == null)
                return -1;

            // Items without a value sort before items with one, and two items without values
            // compare equal.
            if (tlsn.Value != null)
            {
                if (Value == null)
                    return -1;
            }
            else if (Value != null)
            {
                return 1;
            }
            else if (tlsn.Value == null && Value == null)
                return 0;

            var compare = ((decimal)m_dValue).CompareTo((decimal)tlsn.Value);
            // Equal values fall through to the secondary sorts.
            return compare == 0 ? CompareSecondarySorts(tlsn) : compare;
        }

        public override int GetHashCode()
        {
            if (string.IsNullOrEmpty(m_sFormattedValue) || m_sFormattedValue == "0")
                return 0;

            return ToString().GetHashCode();
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(m_sFormattedValue) ? string.Empty : m_sFormattedValue;
        }

        /// <summary>
        /// For percent columns with precision 3, 0.12345 rounds to 0.123, becomes 12.3, and is
        /// written with 1 decimal as "12.3".
        /// </summary>
        private string GetUnformattedValueString(decimal val, int prec)
        {
            var valDec = Math.Round(val, prec);
            if (m_oColumnNumericItem != null && m_oColumnNumericItem.Format == BSIColumnItemNumeric.BSIColumnItemNumberFormat.Percent)
            {
                valDec *= 100;
                // A precision below 2 is left unchanged rather than going negative.
                prec -= prec >= 2 ? 2 : 0;
            }
           
            return valDec.ToString(String.Format("F{0}", prec));
        }

        public override string GetSummaryString(bool pIncludeFormatting = true)
        {
            // The base summary is used when formatting is requested or when there is no value.
            return !Value.HasValue || pIncludeFormatting ? base.GetSummaryString(pIncludeFormatting) : GetUnformattedValueString(m_dValue.Value, Precision);
        }

        public override int GetPreferredWidth()
        {
            // Measures the display text, not the copy string, so a child total does not affect the
            // preferred width.
            var size = DrawingUtil.MeasureText(m_oParent.Font, m_sFormattedValue, this.Width, TextFormatFlags.Default);
            return size.Width;
        }

        public override ATLSubItem Clone()
        {
            // The limits and precision are passed to the constructor; the value, column item and
            // secondary sorts are copied over afterwards. The secondary sort list is copied, so the clone can change
            // it without touching this one.
            return new TLSubItemNumber(m_dValue ?? decimal.Zero, m_sFormattedValue, m_dMin, m_dMax, _precision)
            {
                m_oSecondarySorts = m_oSecondarySorts?.ToList(),
                m_oColumnNumericItem = m_oColumnNumericItem,
                m_dValue = m_dValue,
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn,
                m_bShowInTree = m_bShowInTree
            };
        }
    }
}
