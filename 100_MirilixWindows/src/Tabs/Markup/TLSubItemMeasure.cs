/*
 * Shows a measured value in a tree-list cell. The constructor formats the scaled value once, as a
 * fraction when the unit or number format asks for it and as a decimal with separators otherwise,
 * and keeps a rounded copy for sorting. The summary and copy strings append the unit: with no
 * space for the degree sign, and not at all for fractional units. When the base child-count flag
 * is set, the copy string instead sums the visible children's values in the same column,
 * multiplying by the annotation count where that applies. Painting and preferred width use the
 * copy string, and typed text is parsed against the target unit.
 */
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.UI.Support;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Types.Core.Measurements;
using Mirilix.Utilities.GUI.TreeListView;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using MeasureParser = Mirilix.Core.Application.MeasureParser;

namespace Mirilix.Windows.Tabs.Markup
{
    /// <summary>
    /// Represents a subitem of a TLNode that has Measurements.
    /// </summary>
    public class TLSubItemMeasure : ATLSubItem
    {
        string m_sTargetUnit;
        float m_fScaledValue;
        int m_iPrecision;
        /// <summary>
        /// Rounded to one more decimal than the display precision, so CompareTo orders by nearly
        /// the raw value.
        /// </summary>
        float m_fSortValue;
        /// <summary>
        /// Computed once in the constructor and empty for zero; Equals, GetHashCode and ToString
        /// all use it.
        /// </summary>
        readonly string m_sFormattedValue;
        readonly NumberFormat m_NumberFormat;
        /// <summary>
        /// A scale rather than a digit count: CountZeroes turns it into decimal places, and the
        /// fractional formatter and parser receive it as is.
        /// </summary>
        readonly int m_FormatPrecision;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pTargetUnit">The unit of measurement the value represents</param>
        /// <param name="pScaledValue">The scaled floating point content to display in the subitem</param>
        /// <param name="pPrecision">The number of digits to display after the decimal place</param>
        /// <param name="pNumberFormat">Apply the specified number format to the string in the subitem</param>
        public TLSubItemMeasure(string pTargetUnit, float pScaledValue, int pPrecision, NumberFormat pNumberFormat = null, int? pFormatPrecision = null)
        {
            m_sTargetUnit = pTargetUnit;
            m_iPrecision = pPrecision;
            m_NumberFormat = pNumberFormat;
            // Without an explicit value or number format, a display precision of 3 gives 10^3 =
            // 1000.
            m_FormatPrecision = pFormatPrecision ?? (m_NumberFormat?.Precision ?? (int)Math.Pow(10, m_iPrecision));
            IsCountUnit = false;
            // Values that BBMath treats as zero get empty text and a zero sort key, so zero cells
            // show blank.
            if (!BBMath.IsZero(pScaledValue))
            {
                m_fScaledValue = pScaledValue;
                // For example, 1.23456 with precision 2 gets the sort key 1.235.
                m_fSortValue = (float)Math.Round(m_fScaledValue, m_iPrecision + 1);
                if (IsFractional(m_sTargetUnit, m_NumberFormat))
                {
                    m_sFormattedValue = FormatAsFractional(m_sTargetUnit, m_fScaledValue, m_FormatPrecision);
                }
                else
                {
                    // The scale becomes the number of decimal places, e.g. 1000 gives 3.
                    var zeroes = CountZeroes(m_FormatPrecision);
                    m_sFormattedValue = DecimalValue.FormatWithSeparators(m_fScaledValue, zeroes);
                }
            }
            else
            {
                m_fScaledValue = 0.0f;
                m_fSortValue = 0.0f;
                m_sFormattedValue = "";

            }
        }

        /// <summary>
        /// Counts how many times the value can be divided by 10 before it drops below 10: 100 gives
        /// 2, 1000 gives 3, 16 gives 1, and 1 or less gives 0.
        /// </summary>
        private int CountZeroes(int decimalPrecision)
        {
            var numZeroes = 0;

            while (decimalPrecision >= 10)
            {
                numZeroes++;
                decimalPrecision /= 10;
            }

            return numZeroes;
        }

        public override int Height
        {
            get { return m_oTLView.StandardTextHeight; }
        }

        protected override bool ShowInTree
        {
            get { return true; }
        }

        public string FormattedValue
        {
            get { return m_sFormattedValue; }
        }

        public string Units
        {
            get { return m_sTargetUnit; }
        }

        public float ScaledValue
        {
            get { return m_fScaledValue; }
        }

        public int Precision
        {
            get { return m_iPrecision; }
        }

        public bool IsCountUnit { get; set; }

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
            // Uses the copy string, so a parent row in child-count mode paints the children's
            // total.
            string drawStr = GetCopyString();
            DrawingUtil.DrawText(g, m_oParent.Font, drawStr, pRectangle, pForeColor, true, !pPopup && !m_oParent.IsStandardHeight, true);
        }

        public override string GetSummaryString(bool pIncludeFormatting = true)
        {
            string summary;
            if (pIncludeFormatting)
            {
                summary = base.GetSummaryString(pIncludeFormatting);
            }
            else
            {
                // Unformatted output is the value rounded by Measure.Round and written with fixed
                // decimals, e.g. 2.5 at precision 2 gives "2.50".
                summary = Measure.Round(m_fScaledValue, m_iPrecision).ToString(String.Format("F{0}", m_iPrecision));
            }

            // The degree sign is appended directly ("45°"); fractional units and blank summaries
            // are returned unchanged; any other unit follows a space, e.g. "2.50 ft".
            if (m_sTargetUnit == '\u00B0'.ToString() && !String.IsNullOrWhiteSpace(summary))
                return String.Format("{0}{1}", summary, m_sTargetUnit);
            else
                return IsFractional(m_sTargetUnit, m_NumberFormat) || String.IsNullOrWhiteSpace(summary)
                    ? summary
                    : String.Format("{0} {1}", summary, m_sTargetUnit);
        }

        public override string GetCopyString(bool pIncludeFormatting = true)
        {
            var customString = GetSummaryString(pIncludeFormatting);

            if (m_bShowChildCount)
            {
                var numDecimalsToShow = Int32.MaxValue;                     //Grab the lowest precision that we found across sub-items because when we add them together then we want to display the entire decimal precision of the combined total and not just the precision of the first unit that we happen to find in the child set
                string mu = null;
                var summedValue = 0.0f;
                NumberFormat numberFormat = null;
                var minFormatDecimalsToShow = int.MaxValue;
                foreach (TLNode tn in m_oParent.Children)
                {
                    var tsim = tn.GetSubItem(m_oColumn) as TLSubItemMeasure;
                    
                    // Skips children without a measure subitem in this column, hidden children,
                    // and children whose value formatted as blank (zero).
                    if (tsim == null || tsim.Parent.Hidden || tsim.m_sFormattedValue.Length <= 0)
                        continue;

                    if (mu == null)
                        mu = tsim.m_sTargetUnit;
                    else if (!MeasureUnit.CompareUnits(mu, tsim.m_sTargetUnit))
                    {
                        summedValue = 0.0f;
                        mu = string.Empty;
                        break;
                    }

                    // The first number format found among the children decides, together with the
                    // unit, whether the total is fractional.
                    if (numberFormat == null && tsim.m_NumberFormat != null)
                        numberFormat = tsim.m_NumberFormat;

                    // For count annotations the value is multiplied by the number of counts unless
                    // the subitem is itself a count unit, e.g. 2.5 × 4 adds 10.
                    if (!tsim.IsCountUnit && tn.Tag is AnnotationMeasureCount measure)
                    {
                        var countsToAdd = tsim.m_fScaledValue * measure.NumCounts;
                        summedValue += countsToAdd;
                    }
                    else
                        summedValue += tsim.m_fScaledValue;

                    if (tsim.m_iPrecision < numDecimalsToShow)
                        numDecimalsToShow = tsim.m_iPrecision;

                    // The smallest format scale among the children sets the decimals and fraction
                    // precision of the total.
                    if (tsim.m_FormatPrecision < minFormatDecimalsToShow)
                        minFormatDecimalsToShow = tsim.m_FormatPrecision;
                }
                // When no child contributed, the sentinels are reset to 0.
                if (numDecimalsToShow == Int32.MaxValue)
                    numDecimalsToShow = 0;

                if (minFormatDecimalsToShow == Int32.MaxValue)
                    minFormatDecimalsToShow = 0;

                var isFractional = IsFractional(mu, numberFormat);
                // The total is formatted as a decimal first and replaced by a fraction only when
                // formatting is requested, so unformatted copies of fractional totals stay
                // decimal.
                if (!BBMath.IsZero(summedValue))
                {
                    var zeroes = CountZeroes(minFormatDecimalsToShow);
                    customString = DecimalValue.FormatWithSeparators(summedValue, zeroes);
                    if (pIncludeFormatting)
                    {
                        if (isFractional)
                            customString = FormatAsFractional(mu, summedValue, minFormatDecimalsToShow);

                    }
                }
                else
                    customString = "";

                // A null unit means no child contributed; that case and fractional units get no
                // unit suffix.
                if (mu == null || isFractional)
                    mu = string.Empty;

                if (mu == '\u00B0'.ToString())
                    customString = String.Format("{0}{1}", customString, mu);
                else
                    customString = String.Format("{0} {1}", customString, mu);
            }

            // TrimEnd with an empty array trims white space, which removes the trailing space left
            // by an empty unit.
            return customString.TrimEnd(Array.Empty<char>());
        }

        public HashSet<char> GetAllowedCharacters()
        {
            // Foot-and-inch units get a narrower input set; other units, and units that are not
            // found, get the set for all unit types.
            var foundUnit = MeasureUnitHelper.FindMatchingUnit(m_sTargetUnit, MeasureUnitHelper.TargetMeasureUnits);
            return foundUnit != null && foundUnit.IsFootAndInch
                       ? MeasureUnitHelper.AllowedCharsFootInchOnly
                       : MeasureUnitHelper.AllowedCharsAllUnitTypes;
        }
        /// <summary>
        /// Parses lower-cased text with the target unit as the only allowed unit and the format
        /// scale as precision; returns null when the unit is not recognized or the parser returns
        /// no result.
        /// </summary>
        public float? ParseText(string pText)
        {
            var foundUnit = MeasureUnitHelper.FindMatchingUnit(m_sTargetUnit, MeasureUnitHelper.TargetMeasureUnits);
            if (foundUnit != null)
            {
                var unitList = new List<MeasureUnit> { foundUnit };
                var parser = new MeasureParser(unitList, m_FormatPrecision);
                return parser.Parse(pText.ToLower())
                             ?.NumericValue;
            }
            return null;
        }

        private bool IsFractional(string pUnitName, NumberFormat pNumberFormat)
        {
            var mu = MeasureUnitHelper.FindMatchingUnit(pUnitName, MeasureUnitHelper.TargetMeasureUnits);

            // Fractional when the matched unit's last component is a fraction, or when the number
            // format's decimal mode is Fraction.
            return (mu != null && mu.LastMeasureUnit.Fraction) 
                    || (pNumberFormat != null && pNumberFormat.DecimalMode == NumberFormatDecimalModeEnu.Fraction);
        }

        private string FormatAsFractional(string pUnitName, float pValue, int pPrecision) =>
            MeasureUnitHelper.FindMatchingUnit(pUnitName, MeasureUnitHelper.TargetMeasureUnits)?.Format(pValue, pPrecision, false);

        public override bool Equals(object obj)
        {
            // A blank item equals any object whose string form is empty.
            if (string.IsNullOrEmpty(m_sFormattedValue) && obj != null && string.IsNullOrEmpty(obj.ToString()))
                return true;

            TLSubItemMeasure tlsm = obj as TLSubItemMeasure;
            if (tlsm == null)
                return false;

            // Otherwise, equality uses the formatted text, so values that format alike are equal
            // even if their sort keys differ.
            return tlsm.m_sFormattedValue.Equals(m_sFormattedValue);
        }

        public override int CompareTo(object obj)
        {
            TLSubItemMeasure tlsm = obj as TLSubItemMeasure;
            // This item sorts before any object that is not a measure subitem.
            if (tlsm == null)
                return -1;

            return m_fSortValue.CompareTo(tlsm.m_fSortValue);
        }

        public override int GetHashCode()
        {
            return m_sFormattedValue.GetHashCode();
        }

        public override string ToString()
        {
            return m_sFormattedValue;
        }

        public override int GetPreferredWidth()
        {
            Size textSize = DrawingUtil.MeasureText(m_oParent.Font, GetCopyString(), this.Width, TextFormatFlags.Default);
            return textSize.Width;
        }

        public override ATLSubItem Clone()
        {
            // The stored format scale is passed explicitly so the clone formats exactly as this
            // item does; the parent is left null for the new node.
            return new TLSubItemMeasure(m_sTargetUnit, m_fScaledValue, m_iPrecision, m_NumberFormat, m_FormatPrecision)
            {
                m_oTLView = m_oTLView,
                m_oParent = null,
                m_oLocation = m_oLocation,
                m_iWidth = m_iWidth,
                m_bReadOnly = m_bReadOnly,
                m_oColumn = m_oColumn,
                IsCountUnit = IsCountUnit,
            };
        }
    }
}
