/*
 * Cell holding a BBColor. It prints as a hex RGB string, tests equality through BBColor.Equals,
 * and orders by the text of the ARGB integer.
 */
using System;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupColorDataItem : AMarkupDataItem
    {
        public MarkupColorDataItem(BBColor pColor, MarkupListColumnDefinition pColumn)
        {
            Data   = pColor;
            Column = pColumn;
        }

        public BBColor Color
        {
            get { return ((BBColor)Data); }
        }

        public override string ToString()
        {
            BBColor pCol = ((BBColor)Data);
            // BitConverter writes the bytes as dash-separated uppercase hex, so R 255, G 128, B 0
            // gives "FF-80-00" and, once the dashes are removed, "#FF8000". Alpha is not included.
            string  sHex = BitConverter.ToString(new byte[3] { pCol.R, pCol.G, pCol.B }).Replace("-", "");
            return "#" + sHex;
        }

        public override bool Equals(object obj)
        {
            MarkupColorDataItem otherMarkup = obj as MarkupColorDataItem;
            if (otherMarkup == null)
                return false;

            return ((BBColor)Data).Equals((BBColor)otherMarkup.Data);
        }

        public override int GetHashCode()
        {
            // The base finds BBColor is neither a string nor a DecimalValue, so the hash comes
            // from the "#RRGGBB" text.
            return base.GetHashCode();
        }

        public override int CompareTo(object obj)
        {
            MarkupColorDataItem otherMarkup = obj as MarkupColorDataItem;
            if (otherMarkup == null)
                return -1;

            // This compares the decimal text of the two ARGB values as strings, so the order
            // follows the characters and not numeric size.
            return Color.ToArgb().ToString().CompareTo(otherMarkup.Color.ToArgb().ToString());
        }
    }
}
