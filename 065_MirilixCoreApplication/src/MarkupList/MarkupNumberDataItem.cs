/*
 * Numeric cell whose data is an Int32, double, decimal or numeric string. Its text comes from
 * converting the data to decimal, parsing strings with BSIColumnItemNumeric.TryParse. Only when
 * the column is a MarkupListUserDefinedColumnDefinition is the number encoded with that column's
 * format, currency and precision; other columns get plain decimal text. Display and copy text go
 * through GetSummaryString, which can skip that encoding. Ordering and AddValue work on
 * GetDecimalValue, which tolerates leading non-numeric characters in string data.
 */
using System;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupNumberDataItem : AMarkupDataItem
    {
        public MarkupNumberDataItem(Int32 pNumber, MarkupListColumnDefinition pColumn)
        {
            Data   = pNumber;
            Column = pColumn;
        }

        public MarkupNumberDataItem(double pNumber, MarkupListColumnDefinition pColumn)
        {
            Data   = pNumber;
            Column = pColumn;
        }

        public MarkupNumberDataItem(decimal pNumber, MarkupListColumnDefinition pColumn)
        {
            Data   = pNumber;
            Column = pColumn;
        }

        public MarkupNumberDataItem(string pVal, MarkupListColumnDefinition pColumn)
        {
            Data   = pVal;
            Column = pColumn;
        }

        public override string ToString()
        {
            if (Data is null)
            {
                return "";
            }

            decimal number;
            if (Data is string)
            {
                // Text that cannot be parsed shows as empty instead of failing.
                if(!DradeZa.Columns.BSIColumnItemNumeric.TryParse((string)Data, out number))
                {
                    return "";
                }
            }
            else
            {
                // Boxed int, double or decimal values convert here; a double beyond decimal's
                // range throws OverflowException.
                number = Convert.ToDecimal(Data);
            }

            var definition = Column as MarkupListUserDefinedColumnDefinition;

            // If our column definition is not user defined, dont use any formatting
            if (definition != null)
                return DradeZa.Columns.BSIColumnItemNumeric.EncodeNumberForDisplay(number, definition.Format, definition.Currency, definition.Precision);
            return number.ToString();
        }

        public override string GetCopyString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return GetSummaryString(pIncludeFormatting, pIncludeUnits);
        }

        public override string GetSummaryString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            // Unformatted text is the same decimal value without column encoding, parsed and
            // converted the same way as in ToString.
            if (!pIncludeFormatting)
            {
                decimal number = 0M;
                if (Data is null)
                {
                    return "";
                }
                if (Data is string) 
                {
                    if(!DradeZa.Columns.BSIColumnItemNumeric.TryParse((string)Data, out number))
                    {
                        return "";
                    }
                }
                else
                {
                    number = Convert.ToDecimal(Data);
                }
                return number.ToString();
            }
            return ToString();
        }

        public override string GetDisplayString()
        {
            return GetSummaryString();
        }

        public decimal GetDecimalValue()
        {
            if (Data is string)
            {
                decimal val = 0;
                string numberText  = (string)Data;
                // Strips leading characters until a digit or minus sign, so "$1,234" is parsed as
                // "1,234" and "USD 12" as "12". An empty string skips the loop.
                while (numberText.Length > 0 && !Char.IsDigit(numberText[0]) && numberText[0] != '-')
                    numberText = numberText.Substring(1);

                // The parse result is not checked; val is whatever TryParse leaves in its out
                // argument.
                DradeZa.Columns.BSIColumnItemNumeric.TryParse(numberText, out val);
                return val;
            }

            // Convert.ToDecimal returns 0 for null data.
            return Convert.ToDecimal(Data);
        }

        public void AddValue(decimal value)
        {
            // For example, int data 3 plus 2 gives 5, which is stored back as a decimal. String
            // data stays a string, re-encoded with the column format so it keeps displaying the
            // same way.
            value += GetDecimalValue();

            if (Data is string)
            {
                Data = EncodeToString(value);
            }
            else
            {
                Data = value;
            }
        }

        private string EncodeToString(decimal value)
        {
            MarkupListUserDefinedColumnDefinition definition = Column as MarkupListUserDefinedColumnDefinition;
            if (definition != null)
            {
                return DradeZa.Columns.BSIColumnItemNumeric.EncodeNumberForDisplay(value, definition.Format, definition.Currency, definition.Precision);
            }

            return value.ToString();
        }

        public override int CompareTo(object obj)
        {
            MarkupNumberDataItem otherMarkup = obj as MarkupNumberDataItem;
            if (otherMarkup == null)
                return -1;

            // Only an empty string counts as empty. Null data is not empty and compares as 0
            // through GetDecimalValue.
            bool  thisEmpty = (Data as string)?.Length == 0;
            bool thatEmpty = (otherMarkup.Data as string)?.Length == 0;
            // Empty cells sort before every non-empty one and compare equal to each other.
            if (thisEmpty && !thatEmpty)
            {
                return -1;
            }
            else if (!thisEmpty && thatEmpty)
            {
                return 1;
            }
            else if (thisEmpty && thatEmpty)
            {
                return 0;
            }

            return GetDecimalValue().CompareTo(otherMarkup.GetDecimalValue());
        }
    }
}
