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
        units,
    }
}
