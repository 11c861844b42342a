/*
 * Check-box cell whose data is a boxed bool. Equality, hash and ordering use only that bool, and
 * the shown text is the localized checked or unchecked string; capture and lock items derive from
 * it and replace only that text.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupCheckDataItem : AMarkupDataItem
    {
        public MarkupCheckDataItem(bool pChecked, MarkupListColumnDefinition pColumn)
        {
            base.Data   = pChecked;
            // This two-argument form makes the cell editable, unlike the base default of
            // read-only.
            IsReadOnly = false;
            Column     = pColumn;
        }

        public MarkupCheckDataItem(bool pChecked, bool pReadOnly, MarkupListColumnDefinition pColumn)
        {
            base.Data   = pChecked;
            IsReadOnly = pReadOnly;
            Column     = pColumn;
        }

        public override bool Equals(object obj)
        {
            // The as cast also accepts subclasses, so a lock item and a capture item holding the
            // same bool are equal.
            MarkupCheckDataItem otherMarkup = obj as MarkupCheckDataItem;
            if (otherMarkup == null)
                return false;

            return ((bool)otherMarkup.Data == ((bool)base.Data));
        }

        public override int GetHashCode()
        {
            return ((bool)base.Data).GetHashCode();
        }

        public override int CompareTo(object obj)
        {
            MarkupCheckDataItem otherMarkup = obj as MarkupCheckDataItem;
            if (otherMarkup == null)
                return -1;

            // Checked items sort before unchecked ones. True against false gives -1, false against
            // true gives 1, and equal values give 0.
            if ((bool)base.Data && !(bool)otherMarkup.Data)
            {
                return -1;
            }
            if (!(bool)base.Data && (bool)otherMarkup.Data)
            {
                return 1;
            }

            return 0;
        }

        /// <summary>
        /// The text comes from localized strings, so it changes with the UI language. The hash
        /// uses only the boolean value.
        /// </summary>
        public override string ToString()
        {
            return ((bool)Data) ? CoreLoc.Translated.STR_Checked : CoreLoc.Translated.STR_Unchecked;
        }
    }
}
