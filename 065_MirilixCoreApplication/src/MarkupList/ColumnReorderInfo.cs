/*
 * Records one column move: its key, old index and new index.
 */
namespace Mirilix.Core.Application.MarkupList
{
    public class ColumnReorderInfo
    {
        public string Key { get; set; }
        public int OldIndex { get; set; }
        public int NewIndex { get; set; }
    }
}
