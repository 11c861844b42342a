/*
 * Exposes tags as a grid with row and column counts, indexed get and set, a field manager, and
 * GetField mapping a column to its tag field.
 */
using Mirilix.Core.Utilities.Collections;
using DradeZa.Tags;
using Mirilix.Windows.Tabs.PageSet;

namespace Mirilix.Windows.Dialogs.Tags
{
    public interface ITagsGrid 
    {
        int Rows { get; }
        int Columns { get; }
        Tag Get(int row, int col);
        void Set(int row, int col, Tag tag);
        TagFieldManager TagFieldMgr { get; }
        TagField GetField(int col);
    }
}
