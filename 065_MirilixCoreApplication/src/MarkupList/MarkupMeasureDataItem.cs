/*
 * Cell for a measured amount, held as a DecimalValue plus the unit text the markup was created
 * with. GetFilterString decides grouping, equality and hashing: zero or missing values all
 * collapse to the localized blank text, and otherwise the DecimalValue's own unit is preferred
 * over UnitStr. Display and copy text come from GetSummaryString, which can leave out formatting
 * or units. AddValue and ClearValueAndUnits change the held DecimalValue in place, which also
 * changes its filter string and hash code.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;
using DradeZa.Measurement;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupMeasureDataItem : AMarkupDataItem
    {
        public DecimalValue DecimalValue
        {
            get { return Data as DecimalValue; }
            set
            {
                // Data is typed as object, so this compares references and not values.
                if(Data != value)
                {
                    Data = value;
                }
            }
        }

        /// <summary>
        /// The string of the unit with which the markup was created
        /// </summary>
        public string UnitStr { get; }

        public MarkupMeasureDataItem(DecimalValue decimalValue, string unitString,  MarkupListColumnDefinition column)
        {
            DecimalValue = decimalValue;
            Column = column;
            UnitStr = unitString;
        }

        public override object GetFilterObject()
        {
            return DecimalValue;
        }

        /// <summary>
        /// Get the formatted string used for grouping and filtering
        /// </summary>
        public string GetFilterString()
        {
            // A null DecimalValue and a zero value both map to the blank text, so a cleared item
            // groups with empty ones.
            if ((DecimalValue?.NumericValue ?? 0) == 0)
            {
                return CoreLoc.Translated.FilterBlank;
            }

            if (DecimalValue.Unit != null)
            {
                // Decimal value contains the actual unit that created the value
                return DecimalValue.ToUnitsString();
            }
            else if (!string.IsNullOrEmpty(UnitStr))
            {
                // Fall back on the unitstring if present
                return string.Format("{0} {1}", DecimalValue.Text, UnitStr);
            }
            else
            {
                // Fall back on text+units in the decimal value (which should have empty units, but just in case)
                return DecimalValue.Text;
            }
        }

        public override string ToString()
        {
            return DecimalValue.Text;
        }

        public override string GetDisplayString()
        {
            return GetCopyString(true, true);
        }

        public override string GetCopyString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return GetSummaryString(pIncludeFormatting, pIncludeUnits);
        }

        public override string GetSummaryString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            string pValueText;

            if (pIncludeFormatting)
            {
                // The base summary returns ToString, which is DecimalValue.Text.
                pValueText = base.GetSummaryString(pIncludeFormatting);
            }
            else
            {
                // Precision 2 builds the format "F2", so the rounded number always shows two
                // fraction digits; for example, 5 prints as "5.00".
                pValueText = Measure.Round(DecimalValue.NumericValue, DecimalValue.DecimalPrecision).ToString(string.Format("F{0}", DecimalValue.DecimalPrecision));
            }
            
            // Units are added only when they are requested and UnitStr is non-empty, as in "5.00
            // m"; the DecimalValue's own unit is not used here.
            return pIncludeUnits && !string.IsNullOrEmpty(UnitStr) ? string.Format("{0} {1}", pValueText, UnitStr) : pValueText;
        }

        /// <summary>
        /// The getter ignores the stored flag, so these cells always report as editable.
        /// </summary>
        public override bool IsReadOnly { get => false; set => base.IsReadOnly = value; }

        public override bool Equals(object obj)
        {
            // A measure equals a text cell only when its value is zero and the text is empty. A
            // null DecimalValue gives false here.
            MarkupTextDataItem otherText = obj as MarkupTextDataItem;
            if (otherText != null)
                return DecimalValue?.NumericValue == 0 && string.IsNullOrEmpty(otherText.ToString());

            MarkupMeasureDataItem otherMarkup = obj as MarkupMeasureDataItem;
            if (otherMarkup == null)
                return false;

            // Two zero values are equal whatever their units, because both give the blank text.
            return otherMarkup.GetFilterString() == GetFilterString();
        }

        public override int GetHashCode()
        {
            return GetFilterString().GetHashCode();
        }

        public void AddValue(float value)
        {
            // This updates the held DecimalValue object itself rather than assigning a new one.
            DecimalValue.NumericValue += value;
        }

        public void ClearValueAndUnits()
        {
            // After this call, GetFilterString reports the blank text.
            DecimalValue.NumericValue = 0;
            DecimalValue.Unit = null;
        }
    }
}
