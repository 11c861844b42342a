/*
 * Text cell whose shown text is fixed at construction, while filtering uses a separate SlopeValue
 * object. Equality, hashing and ordering stay text-based through MarkupTextDataItem and its base.
 */
using Mirilix.Core.Application.Annotations.Measurements;

namespace Mirilix.Core.Application.MarkupList
{
    public class MarkupSlopeDataItem : MarkupTextDataItem
    {
        public MarkupSlopeDataItem(string pText, SlopeValue pValue, MarkupListColumnDefinition pColumn) :
            base(pText, pColumn)
        {
            SlopeFilterValue = pValue;
        }

        public SlopeValue SlopeFilterValue { get; private set; }

        public override object GetFilterObject()
        {
            return SlopeFilterValue;
        }
    }
}
