using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Plugins.UI.WinForms.TreeListView;
using Xunit;

namespace Mirilix.Tests.Plugins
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

        static TLNode Row(string name, string size)
        {
            var node = new TLNode();
            node.AddSubItem(new TLSubItemTextbox(name, false));
            node.AddSubItem(new TLSubItemTextbox(size, false));
            return node;
        }

        static Point Middle(TLNode node)
        {
            Rectangle r = node.Rectangle;
            return new Point(r.X + r.Width / 2, r.Y + r.Height / 2);
        }

        [Fact]
        public void ExpandingAndCollapsingShowsAndHidesChildRowsAndClicksSelectRows()
        {
            using (var view = new ClickedView { Size = new Size(400, 300) })
            {
                view.TLColumns.Add(new TLColumn("Name", 200, true, false));
                view.TLColumns.Add(new TLColumn("Size", 100, true, false));
                TLNode folder = Row("Drawings", "2");
                TLNode first = Row("A-101.dwg", "10");
                TLNode second = Row("A-102.dwg", "12");
                folder.AddChild(first);
                folder.AddChild(second);
                TLNode other = Row("Notes.pdf", "3");
                view.InsertManualNode(0, folder);
                view.InsertManualNode(1, other);

                var collapsed = new List<TLNode>();
                var selections = new List<List<TLNode>>();
                view.OnNodeCollapseChanged += n => collapsed.Add(n);
                view.OnSelectedNodesChanged += (nodes, how) => selections.Add(new List<TLNode>(nodes));

                // expanded: the children are rows under their folder, above the next root
                Point firstRow = Middle(first);
                Assert.True(first.Rectangle.Y > folder.Rectangle.Y && other.Rectangle.Y > second.Rectangle.Y);
                Assert.True(folder.Rectangle.Y >= view.HeaderHeight);
                Assert.Same(first, view.FindNodeFromPoint(firstRow, out TLView.MouseNodePositionEnum pos));
                Assert.NotEqual(TLView.MouseNodePositionEnum.OnWhiteSpace, pos);
                Assert.Same(first, view.GetNextNonHiddenNode(folder));
                Assert.Same(first, view.GetPrevNonHiddenNode(second));

                // a click on the folder's +/- box collapses it: its children are no rows any more
                Rectangle box = folder.ScrolledTreeClickerBox;
                view.Click(new Point(box.X + box.Width / 2, box.Y + box.Height / 2));
                Assert.True(folder.Collapsed);
                Assert.Equal(new[] { folder }, collapsed);
                Assert.Same(other, view.GetNextNonHiddenNode(folder));
                Assert.Same(other, view.FindNodeFromPoint(firstRow, out pos));
                Assert.Empty(selections);

                // a click on a row selects it (one event), a click below all rows clears the selection
                view.Click(Middle(other));
                Assert.Same(other, view.SelectedNode);
                Assert.Single(selections);
                Assert.Equal(new[] { other }, selections[0]);
                Point below = new Point(50, other.Rectangle.Bottom + 40);
                Assert.Null(view.FindNodeFromPoint(below, out pos));
                Assert.Equal(TLView.MouseNodePositionEnum.OnWhiteSpace, pos);
                view.Click(below);
                Assert.Null(view.SelectedNode);
                Assert.Equal(2, selections.Count);

                // clicked again it opens, and the children are rows again where they were
                view.Click(new Point(box.X + box.Width / 2, box.Y + box.Height / 2));
                Assert.False(folder.Collapsed);
                Assert.Same(first, view.FindNodeFromPoint(firstRow, out pos));

                // a node taken out of the view leaves the selection and the rows
                view.Click(Middle(other));
                view.RemoveManualNode(other, true);
                Assert.Empty(view.SelectedNodes);
                Assert.Null(view.GetNextNonHiddenNode(second));

                // painting header, rows and sub-items runs through the folder's own drawing code
                using (var bmp = new Bitmap(400, 300))
                {
                    view.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 300));
                }
            }
        }
    }
}
