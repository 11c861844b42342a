extern alias revu100;
using System.Drawing;
using Mirilix.Utilities.GUI.TreeListView;
using revu100::Mirilix.Windows.Tabs.Markup;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class MarkupListMeasureCellTests
    {
        private static TLNode Row(string pType, string pUnit, float pValue)
        {
            var node = new TLNode();
            node.AddSubItem(new TLSubItemTextbox(pType, false));
            node.AddSubItem(new TLSubItemMeasure(pUnit, pValue, 2));
            return node;
        }

        /// <summary>
        /// The markup list's measurement cell, in a list grouped by type with totals shown: a row
        /// shows its value with its unit; the group row (a copy of the cell that shows the child
        /// count) shows the sum of its rows in their unit, and nothing once its rows are in
        /// different units.
        /// </summary>
        [Fact]
        public void AGroupRowShowsTheSumOfItsRowsInTheirUnit()
        {
            using (var view = new TLView { Size = new Size(400, 300) })
            {
                view.AddColumn(new TLColumn("Type", 200, true, false));
                view.AddColumn(new TLColumn("Length", 100, true, false));
                view.ShowTotals = true;
                view.ActiveColumnIndex = 0;
                TLNode first = Row("Line", "ft", 2.5f);
                view.AddAutoNode(first);
                view.AddAutoNode(Row("Line", "ft", 1.25f));
                view.Rebuild(false);

                TLNode group = Assert.Single(view.Nodes);
                Assert.Equal("2.50 ft", first.GetSubItem(1).GetCopyString());
                Assert.Equal("3.75 ft", group.GetSubItem(1).GetCopyString());

                view.AddAutoNode(Row("Line", "m", 4f));
                view.Rebuild(false);
                Assert.Equal(string.Empty, Assert.Single(view.Nodes).GetSubItem(1).GetCopyString());
            }
        }

        /// <summary>
        /// A zero value shows blank; values that show alike still sort by one more digit.
        /// </summary>
        [Fact]
        public void ValuesShownAlikeSortByTheirNextDigitAndZeroShowsBlank()
        {
            var lower = new TLSubItemMeasure("ft", 1.231f, 2);
            var higher = new TLSubItemMeasure("ft", 1.234f, 2);

            Assert.Equal(lower.ToString(), higher.ToString());
            Assert.True(lower.CompareTo(higher) < 0);
            Assert.True(higher.CompareTo(lower) > 0);

            var zero = new TLSubItemMeasure("ft", 0f, 2);
            Assert.Equal(string.Empty, zero.ToString());
        }
    }
}
