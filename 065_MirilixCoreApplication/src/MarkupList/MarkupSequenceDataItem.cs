/*
 * Cell that shows preformatted text but sorts by a separate integer sequence value, so text "10"
 * follows "9" when their sequence values do. Equality and hashing come from the base and use only
 * the text.
 */
using System;

using Mirilix.Core.Localization;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupSequenceDataItem : AMarkupDataItem
    {
        private int _seqVal;

        public MarkupSequenceDataItem(int pSeqValue, string pFormattedValue, MarkupListColumnDefinition pColumn)
        {
            _seqVal   = pSeqValue;
            Data       = pFormattedValue;
            Column     = pColumn;
        }

        public override string ToString()
        {
            if (Data is null)
            {
                return string.Empty;
            }

            // Non-string data yields null through the as cast.
            return Data as string;
        }

        public override object GetFilterObject()
        {
            if (Data is null)
            {
                return string.Empty;
            }

            return Data as string;
        }

        public override int CompareTo(object obj)
        {
            MarkupSequenceDataItem otherMarkup = obj as MarkupSequenceDataItem;
            if (otherMarkup == null)
                return -1;

            // Ordering ignores the text entirely and compares only the stored integers.
            return _seqVal.CompareTo(otherMarkup._seqVal);
        }
    }
}
