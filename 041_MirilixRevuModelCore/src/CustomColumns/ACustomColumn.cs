// Its subclasses here (CustomColumnCheckmark, CustomColumnDate, CustomColumnText, and through ACustomColumnNumeric the
// Number, Formula and Choice columns) pass name, type, display index, load status and original index to its constructor
// and override Clone; 189's CustomColumnPDFDataConverter and 066's custom column view models read those values through
// ICustomColumn. Key is the engine's serialization key of a user-defined column (BSIColumnItem.SERIALIZATION_KEY +
// display order, as 034's BSIColumnItem and 136's TLColumnUserDefined build it).
using DradeZa.Columns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.Core.CustomColumns
{
    /// <summary>
    /// Shared state of a custom column. Everything but the display index is fixed at construction;
    /// an edit is made by creating a new column (or a Clone) with the changed values.
    /// </summary>
    public abstract class ACustomColumn : ICustomColumn
    {
        protected ACustomColumn(string pName,
                                ColumnType pType,
                                int pDisplayIndex,
                                ColumnLoadStatus pLoadStatus,
                                int pOriginalIndex)
        {
            Name = pName;
            Type = pType;
            DisplayIndex = pDisplayIndex;
            LoadStatus = pLoadStatus;
            OriginalIndex = pOriginalIndex;
        }

        public string Name { get; }

        public ColumnType Type { get; }

        public int DisplayIndex { get; set; }

        /// <summary>
        /// Follows the display index, so a reordered column gets a new key, as in the markup list.
        /// </summary>
        public string Key => BSIColumnItem.SERIALIZATION_KEY + DisplayIndex;

        public ColumnLoadStatus LoadStatus { get; }

        public int OriginalIndex { get; }

        public abstract ICustomColumn Clone();
    }
}
