extern alias revu100;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Measurement;
using Xunit;

namespace Mirilix.Tests.Part100.Tabs
{
    public class MeasureTableTests
    {
        private class Table : MeasureTable
        {
            public void RightClick(int pX, int pY)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Right, 1, pX, pY, 0));
            }

            public ToolStripMenuItem CopyItem
            {
                get { return (ToolStripMenuItem)typeof(MeasureTable).GetField("mCopyMenuItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(this); }
            }

            public int RowHeight
            {
                get { return PreferredHeight / 9; }
            }
        }

        /// <summary>
        /// The measure tab's table: a right-click on a value offers "Copy '<value>'" for the cell under
        /// the mouse (Current or Total column of that row), and the menu puts that value on the clipboard.
        /// </summary>
        [Fact]
        public void RightClickOnAValueOffersItAndCopiesIt()
        {
            using (var table = new Table { Width = 300 })
            {
                table.Length.Current = "12'-6\"";
                table.Area.Total = "40 sf";
                int currentX = table.CurrentLeftOffset + 10;
                int totalX = table.CurrentLeftOffset + (300 - table.CurrentLeftOffset - 4) / 2 + 10;

                Assert.Equal("Length", table.Length.Name);
                table.RightClick(currentX, table.RowHeight * 3 / 2);
                Assert.Equal("Copy '12'-6\"'", table.CopyItem.Text);

                table.RightClick(totalX, table.RowHeight * 5 / 2);
                Assert.Equal("Copy '40 sf'", table.CopyItem.Text);
                table.CopyItem.PerformClick();
                Assert.Equal("40 sf", Clipboard.GetText());
            }
        }

        /// <summary>
        /// A zero value and the name column offer nothing to copy.
        /// </summary>
        [Fact]
        public void ZeroValuesAndTheNameColumnOfferNothing()
        {
            using (var table = new Table { Width = 300 })
            {
                table.Length.Current = "5";
                table.Length.Total = "5";
                table.RightClick(10, table.RowHeight * 3 / 2);
                Assert.Null(table.CopyItem.Tag);

                table.Length.Current = "0";
                table.RightClick(table.CurrentLeftOffset + 10, table.RowHeight * 3 / 2);
                Assert.Null(table.CopyItem.Tag);
            }
        }
    }
}
