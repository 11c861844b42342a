/*
 * Plain text cell: the data is a string that is shown and filtered as is, with null data treated
 * as an empty string.
 */
namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupTextDataItem : AMarkupDataItem
    {
        public MarkupTextDataItem(string pText, MarkupListColumnDefinition pColumn)
        {
            Data = pText;
            // New cells are single-line until a caller sets Multiline.
            Multiline = false;
            Column = pColumn;
        }

        public bool Multiline { get; set; }

        public override string ToString()
        {
            // Non-string data becomes null through the as cast.
            return !(Data is null) ? Data as string : string.Empty;
        }

        public override object GetFilterObject()
        {
            return !(Data is null) ? Data as string : string.Empty;
        }
    }
}
