/*
 * Date cell holding a DateTime. ToString and the hash use the short date, while display, summary
 * and copy text and equality use GetFormattedText, which applies the optional Format. Filtering
 * gets the raw DateTime, and ordering compares the DateTime values directly.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupDateDataItem : AMarkupDataItem
    {
        /// <summary>
        /// Null or empty selects short date plus long time in GetFormattedText.
        /// </summary>
        private string m_sFormat = null;

        public MarkupDateDataItem(DateTime pDate, MarkupListColumnDefinition pColumn)
        {
            Data   = pDate;
            Column = pColumn;
        }

        public string Format
        {
            get { return m_sFormat; }
            set { m_sFormat = value; }
        }

        public override string ToString()
        {
            return ((DateTime)Data).ToShortDateString();
        }

        public override string GetDisplayString()
        {
            return GetFormattedText();
        }

        public override string GetSummaryString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return GetFormattedText();
        }

        public override string GetCopyString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return GetFormattedText();
        }

        public override object GetFilterObject()
        {
            return Data;
        }

        /// <summary>
        /// Builds the shown text. Non-DateTime data and DateTime.MinValue both give an empty
        /// string, and such items then compare equal.
        /// </summary>
        private string GetFormattedText()
        {
            string   sValue = string.Empty;
            DateTime mDate  = DateTime.MinValue;
            if (Data != null && Data is DateTime)
            {
                mDate = (DateTime)Data;
            }

            if (mDate != DateTime.MinValue)
            {
                if (string.IsNullOrEmpty(m_sFormat))
                {
                    sValue = mDate.ToShortDateString() + " " + mDate.ToLongTimeString();
                }
                else
                {
                    // Any standard or custom DateTime format string is accepted. For example,
                    // "yyyy-MM" makes two dates in the same month print alike, so they also
                    // compare equal.
                    sValue = mDate.ToString(m_sFormat);
                }
            }

            return sValue;
        }

        public override bool Equals(object obj)
        {
            MarkupDateDataItem otherMarkup = obj as MarkupDateDataItem;
            if (otherMarkup == null)
                return false;

            // Equality follows the formatted text, so it depends on Format and on the current
            // culture.
            return otherMarkup.GetFormattedText().Equals(GetFormattedText());
        }

        public override int CompareTo(object obj)
        {
            MarkupDateDataItem otherMarkup = obj as MarkupDateDataItem;
            if (otherMarkup == null)
                return -1;

            return DateTime.Compare((DateTime)Data, (DateTime)otherMarkup.Data);
        }

        public override int GetHashCode()
        {
            // The base hashes the ToString text, which is the short date alone and not the
            // formatted text.
            return base.GetHashCode();
        }
    }
}
