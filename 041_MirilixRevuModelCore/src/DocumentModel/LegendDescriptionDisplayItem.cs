using Mirilix.Revu.Model.Core.Enums.Annotations;

namespace Mirilix.Revu.Model.Core.DocumentModel
{
    /// <summary>
    /// One choice of what a legend shows in its description column: a markup property, or a
    /// custom column named by its serialization key.
    /// </summary>
    public class LegendDescriptionDisplayItem : DropDownItem<LegendDescriptionDisplayEnum>
    {
        public LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum pColumnType, string pDisplayValue)
            : base(pColumnType, pDisplayValue)
        {
        }

        public LegendDescriptionDisplayItem(LegendDescriptionDisplayEnum pColumnType, string pDisplayValue, string pCustomColumnKey)
            : base(pColumnType, pDisplayValue)
        {
            CustomColumnKey = pCustomColumnKey;
        }

        public LegendDescriptionDisplayEnum ColumnType => Value;

        /// <summary>
        /// The serialization key of the custom column; null for the other column types.
        /// </summary>
        public string CustomColumnKey { get; }
    }
}
