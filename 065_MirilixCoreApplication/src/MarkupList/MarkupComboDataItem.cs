/*
 * Combo-box cell that keeps its option list and holds the chosen text as its data. Its display,
 * summary and filter values are all that text, with null data shown as empty.
 */
using System;
using System.Collections.Generic;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupComboDataItem : AMarkupDataItem
    {
        private List<String> _options = new List<string>();

        public MarkupComboDataItem(MarkupListColumnDefinition pColumn)
        {
            Column = pColumn;
        }

        public MarkupComboDataItem(
            MarkupListColumnDefinition pColumn, List<string> pOptions, int pSelectedIndex, bool allowCustomText, string customText) : this(pColumn)
        {
            // This stores the caller's list reference, so later changes to that list show up in
            // GetChoices.
            _options = pOptions;
            // Custom text wins when it is allowed and non-null; otherwise the index picks an
            // option. An out-of-range index, such as 2 with two options, leaves an empty string.
            if (allowCustomText && customText != null)
            {
                Data = customText;
            }
            else if (pSelectedIndex >= 0 && pSelectedIndex < _options.Count)
            {
                Data = _options[pSelectedIndex];
            }
            else
            {
                Data = "";
            }
        }

        /// <summary>
        /// Gets the available options for the combobox for this item
        /// </summary>
        public virtual List<String> GetChoices()
        {
            return _options;
        }

        public override string ToString()
        {
            return Data != null ? Data.ToString() : string.Empty;
        }

        public override string GetSummaryString(bool pIncludeFormatting = true, bool pIncludeUnits = true)
        {
            return ToString();
        }

        public override object GetFilterObject()
        {
            return ToString();
        }
    }
}
