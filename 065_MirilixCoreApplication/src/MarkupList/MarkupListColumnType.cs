// Written for the build: MarkupListColumnType stands nowhere in the tree. Its members are the ones the markup list
// (this folder, BatchSummary) and 100's summaries name; nothing stores it as a number, so only the names matter.
namespace Mirilix.Core.Application.MarkupList
{
    /// <summary>The kind of value a markup list column shows, which picks its data item, editor, filter and sort.</summary>
    public enum MarkupListColumnType
    {
        Text,
        Number,
        Measure,
        CheckBox,
        Choice,
        Color,
        Date,
        Layer,
        Capture,
        Integer,
    }
}
