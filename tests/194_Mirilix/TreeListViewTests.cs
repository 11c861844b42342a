using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.TreeListView;
using Xunit;

namespace Mirilix.Tests.Utilities
{
    public class TreeListViewTests
    {
        // The control as a user works it: mouse button pressed and released at a point.
        class ClickedView : TLView
        {
            public void Click(Point p)
            {
                var e = new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0);
                OnMouseDown(e);
                OnMouseUp(e);
            }
        }

        static TLNode Row(string name, string kind)
        {
            var node = new TLNode();
            node.AddSubItem(new TLSubItemTextbox(name, false));
            node.AddSubItem(new TLSubItemTextbox(kind, false));
            return node;
        }

        static Point Middle(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

        static ClickedView View()
        {
            var view = new ClickedView { Size = new Size(400, 300) };
            view.AddColumn(new TLColumn("Name", 200, true, false));
            view.AddColumn(new TLColumn("Kind", 100, true, false));
            return view;
        }

        [Fact]
        public void NodesAreRowsInColumnsThatExpandCollapseAndSelectByClick()
        {
            using (ClickedView view = View())
            {
                view.GroupStyle = TLView.GroupStyleEnum.Manual;
                view.SortItems = false;
                TLNode folder = Row("Drawings", "folder");
                TLNode first = Row("A-101.pdf", "sheet");
                TLNode second = Row("A-102.pdf", "sheet");
                folder.AddChild(first);
                folder.AddChild(second);
                TLNode other = Row("Notes.pdf", "doc");
                view.AddManualNode(folder);
                view.AddManualNode(other);
                view.Rebuild(false);

                var collapsed = new List<TLNode>();
                var selections = new List<List<TLNode>>();
                view.OnNodeCollapseChanged += n => collapsed.Add(n);
                view.OnSelectedNodesChanged += (nodes, how) => selections.Add(new List<TLNode>(nodes));

                // expanded: children are rows below their folder, above the next root; the cells
                // sit in their columns, the first one indented under the folder's
                Assert.True(folder.Rectangle.Y >= view.StandardTextHeight);
                Assert.True(first.Rectangle.Y > folder.Rectangle.Y && second.Rectangle.Y > first.Rectangle.Y);
                Assert.True(other.Rectangle.Y > second.Rectangle.Y);
                Assert.True(first.GetSubItem(0).Rectangle.X > folder.GetSubItem(0).Rectangle.X);
                Assert.Equal(view.TLColumns[1].X, first.GetSubItem(1).Rectangle.X);
                Point firstRow = Middle(first.Rectangle);
                Assert.Same(first, view.FindNodeFromPoint(firstRow, out TLView.MouseNodePositionEnum pos));

                // a click on the folder's +/- box collapses it: its children are no rows any more
                Rectangle box = folder.TreeClickerBox;
                view.Click(Middle(box));
                Assert.True(folder.Collapsed);
                Assert.Equal(new[] { folder }, collapsed);
                Assert.Same(other, view.FindNodeFromPoint(firstRow, out pos));
                Assert.Empty(selections);

                // a click on a row selects it, a click below all rows clears the selection
                view.Click(Middle(other.Rectangle));
                Assert.Same(other, view.SelectedNode);
                Assert.Equal(new[] { other }, selections.Last());
                view.Click(new Point(50, other.Rectangle.Bottom + 40));
                Assert.Null(view.SelectedNode);

                // opened again, the children are rows where they were
                view.Click(Middle(box));
                Assert.False(folder.Collapsed);
                Assert.Same(first, view.FindNodeFromPoint(firstRow, out pos));

                using (var bmp = new Bitmap(400, 300))
                    view.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 300));
            }
        }

        [Fact]
        public void AutoGroupingMakesOneCollapsibleTreePerCaptionOfTheActiveColumn()
        {
            using (ClickedView view = View())
            {
                view.ActiveColumnIndex = 1;
                TLNode a = Row("A-101.pdf", "sheet");
                TLNode b = Row("A-102.pdf", "sheet");
                TLNode c = Row("Notes.pdf", "");
                foreach (TLNode n in new[] { a, b, c })
                    view.AddAutoNode(n);
                view.Rebuild(false);

                // one group per caption; an empty caption is its own group under a label
                var groups = view.Nodes.Cast<TLTree>().ToList();
                Assert.Equal(2, groups.Count);
                TLTree sheets = groups.Single(g => g.Key == "sheet");
                TLTree none = groups.Single(g => g.Key != "sheet");
                Assert.False(string.IsNullOrEmpty(none.Key));
                Assert.Equal(new[] { a, b }, sheets.Children.OrderBy(n => n.GetSubItem(0).ToString()).ToArray());
                Assert.Equal(new[] { c }, none.Children);

                // the group's rectangle covers its header and its rows; a click on the header closes it
                Assert.True(sheets.Rectangle.Contains(Middle(b.Rectangle)));
                Point header = new Point(sheets.Rectangle.X + 5, sheets.Location.Y + 2);
                Assert.Same(b, view.FindNodeFromPoint(Middle(b.Rectangle), out TLView.MouseNodePositionEnum pos));
                view.Click(header);
                Assert.True(sheets.Collapsed);
                Assert.Equal(view.StandardTextHeight, sheets.Rectangle.Height);

                // auto nodes are refused while the view groups by hand
                view.GroupStyle = TLView.GroupStyleEnum.Manual;
                var ex = Assert.Throws<InvalidOperationException>(() => view.AddAutoNode(Row("x", "y")));
                Assert.False(string.IsNullOrEmpty(ex.Message));
            }
        }

        // With the active column sortable, each group's rows are sorted by it; rows that share the
        // group's caption all stay in the group.
        // Cells with equal text in one row each take the read-only state of their own column.
        [Fact]
        public void EqualCellsTakeTheReadOnlyStateOfTheirOwnColumn()
        {
            using (var view = new ClickedView { Size = new Size(400, 300) })
            {
                view.AddColumn(new TLColumn("Name", 200, true, false));
                view.AddColumn(new TLColumn("Kind", 100, true, true));
                view.GroupStyle = TLView.GroupStyleEnum.Manual;
                TLNode row = Row("x", "x");
                view.AddManualNode(row);
                view.Rebuild(false);

                Assert.False(row.GetSubItem(0).ReadOnly);
                Assert.True(row.GetSubItem(1).ReadOnly);
            }
        }

        [Fact]
        public void AutoGroupsSortedByTheActiveColumnKeepEveryRow()
        {
            using (ClickedView view = View())
            {
                view.ActiveColumnIndex = 1;
                view.AddSortableColumn(view.TLColumns[1]);
                TLNode a = Row("A-101.pdf", "sheet");
                TLNode b = Row("A-102.pdf", "sheet");
                view.AddAutoNode(a);
                view.AddAutoNode(b);
                view.Rebuild(false);

                TLTree sheets = view.Nodes.Cast<TLTree>().Single();
                Assert.Equal(new[] { a, b }, sheets.Children.OrderBy(n => n.GetSubItem(0).ToString()).ToArray());
            }
        }
    }
}
