using System.Drawing;
using Mirilix.Preview.View;
using Xunit;

namespace Mirilix.Tests.Preview
{
    // The preview control's drawing helpers (096), the parts of it that compile: the page-to-view transform and the
    // rounded toolbar outline.
    public class PreviewTests
    {
        [Fact]
        public void Page_rectangle_maps_onto_the_view_rectangle()
        {
            using (var m = GDIUtils.CreateTransform(new RectangleF(0, 0, 20, 20), new RectangleF(100, 10, 40, 40)))
            {
                var pts = new[] { new PointF(0, 0), new PointF(10, 10), new PointF(20, 20) };
                m.TransformPoints(pts);
                Assert.Equal(new PointF(100, 10), pts[0]);
                Assert.Equal(new PointF(120, 30), pts[1]);
                Assert.Equal(new PointF(140, 50), pts[2]);
            }
        }

        [Fact]
        public void Rounded_outline_stays_inside_its_rectangle()
        {
            using (var path = GDIUtils.CreateRoundedRect(new RectangleF(10, 20, 100, 40), 8))
            {
                RectangleF b = path.GetBounds();
                Assert.InRange(b.Left, 9.9f, 10.1f);
                Assert.InRange(b.Top, 19.9f, 20.1f);
                Assert.InRange(b.Right, 109.9f, 110.1f);
                Assert.InRange(b.Bottom, 59.9f, 60.1f);
                // The corners are cut: the rectangle's own corner lies outside the outline.
                Assert.False(path.IsVisible(10.5f, 20.5f));
                Assert.True(path.IsVisible(60, 40));
            }
        }
    }
}
