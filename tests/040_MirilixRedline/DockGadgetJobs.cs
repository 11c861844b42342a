using System.Drawing;
using System.Windows.Forms;
using Mirilix.Redline.Dock;
using Mirilix.Utilities.GUI.Support;
using Xunit;

namespace Mirilix.Tests.Redline
{
    // The older main program's dock gadget (040 Mirilix.Redline.Dock): a dock tab dragged over it lights the
    // quarter of its centre circle on the side where the tab would dock, as a person sees it on screen.
    public class DockGadgetJobs
    {
        private class DraggedGadget : DockGadget
        {
            public void DragTo(Point pClient)
            {
                Point screen = PointToScreen(pClient);
                OnDragOver(new DragEventArgs(null, 0, screen.X, screen.Y, DragDropEffects.Move, DragDropEffects.Move));
            }
        }

        private static Color Pixel(Control pControl, Point pPoint)
        {
            using (Bitmap bmp = new Bitmap(pControl.Width, pControl.Height))
            {
                pControl.DrawToBitmap(bmp, new Rectangle(0, 0, pControl.Width, pControl.Height));
                return bmp.GetPixel(pPoint.X, pPoint.Y);
            }
        }

        [Fact]
        public void DraggingOverASideOfTheCircleLightsThatSide()
        {
            using (Form form = new Form { ClientSize = new Size(304, 353), StartPosition = FormStartPosition.Manual, Location = new Point(10, 10) })
            {
                DraggedGadget gadget = new DraggedGadget { Dock = DockStyle.Fill };
                form.Controls.Add(gadget);
                form.Show();
                Application.DoEvents();

                Color lit = ((SolidBrush)ColorUtil.BB_COLOR_TABLE.BrushControlStickySelected).Color;
                Point center = new Point(gadget.Width / 2, gadget.Height / 2);
                Point leftWedge = new Point(center.X - 36, center.Y - 12);
                Point topWedge = new Point(center.X + 12, center.Y - 36);

                gadget.DragTo(new Point(center.X - 40, center.Y));
                Assert.Equal(lit.ToArgb(), Pixel(gadget, leftWedge).ToArgb());
                Assert.NotEqual(lit.ToArgb(), Pixel(gadget, topWedge).ToArgb());

                gadget.DragTo(new Point(center.X + 5, center.Y - 40));
                Assert.Equal(lit.ToArgb(), Pixel(gadget, topWedge).ToArgb());
                Assert.NotEqual(lit.ToArgb(), Pixel(gadget, leftWedge).ToArgb());

                // Outside the circle the tab would fill the panel: no side is lit.
                gadget.DragTo(new Point(5, 5));
                Assert.NotEqual(lit.ToArgb(), Pixel(gadget, topWedge).ToArgb());
                Assert.NotEqual(lit.ToArgb(), Pixel(gadget, leftWedge).ToArgb());
            }
        }
    }
}
