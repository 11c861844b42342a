/*
 * Check-box cell that inherits all bool equality and ordering from MarkupCheckDataItem and only
 * changes the shown text to the localized yes or no string.
 */
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Text;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupCaptureDataItem : MarkupCheckDataItem
    {
        public MarkupCaptureDataItem(bool pChecked, MarkupListColumnDefinition pColumn) : base(pChecked, pColumn) { }

        public MarkupCaptureDataItem(bool pChecked, bool pReadOnly, MarkupListColumnDefinition pColumn) : base(pChecked, pReadOnly, pColumn) { }

        public override string ToString()
        {
            return ((bool)Data) ? CoreLoc.Translated.StrYes : CoreLoc.Translated.StrNo;
        }
    }
}
