extern alias revu100;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Studio.Views.Controls;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The project view's pending-changes panel (Views.Controls.ResizableCollapsePanel).
    /// </summary>
    public class StudioResizableCollapsePanelTests
    {
        private class DraggedPanel : ResizableCollapsePanel
        {
            public void Press(Point pLocation)
            {
                OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, pLocation.X, pLocation.Y, 0));
            }

            public void MoveTo(Point pLocation)
            {
                OnMouseMove(new MouseEventArgs(MouseButtons.Left, 0, pLocation.X, pLocation.Y, 0));
            }

            public void Release(Point pLocation)
            {
                OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, pLocation.X, pLocation.Y, 0));
            }
        }

        private static void Pump(int pMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < pMilliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void The_panel_keeps_its_share_of_the_host_and_a_header_drag_sets_a_new_share()
        {
            using (Form form = new Form())
            using (DraggedPanel panel = new DraggedPanel())
            {
                form.ClientSize = new Size(300, 400);
                panel.Dock = DockStyle.Bottom;
                form.Controls.Add(panel);
                form.Show();
                Pump(50);

                panel.HeightFactorRelativeToParent = 0.25f;
                Assert.Equal(100, panel.Height);

                form.ClientSize = new Size(300, 800);
                Pump(50);
                Assert.Equal(200, panel.Height);

                Point header = new Point(20, 5);
                Point start = panel.PointToScreen(header);
                panel.Press(header);
                Point up = panel.PointToClient(new Point(start.X, start.Y - 100));
                panel.MoveTo(up);
                panel.Release(up);

                Assert.Equal(300, panel.Height);
                Assert.Equal(300f / 800f, panel.HeightFactorRelativeToParent, 3);
            }
        }
    }
}
