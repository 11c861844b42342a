using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using Xunit;

namespace Mirilix.Tests.CoreGraphics
{
    public class BBGeometryTests
    {
        [Fact]
        public void RectangleIntersectUnionAndContainsFollowRectangleFRules()
        {
            var a = new BBRectangleF(0, 0, 10, 10);
            var b = BBRectangleF.FromLTRB(5, 5, 20, 15);
            Assert.Equal(new BBRectangleF(5, 5, 5, 5), BBRectangleF.Intersect(a, b));
            Assert.Equal(new BBRectangleF(0, 0, 20, 15), BBRectangleF.Union(a, b));
            // Touching edges: zero-size intersection, but IntersectsWith is false.
            var touching = new BBRectangleF(10, 0, 5, 5);
            Assert.Equal(new BBRectangleF(10, 0, 0, 5), BBRectangleF.Intersect(a, touching));
            Assert.False(a.IntersectsWith(touching));
            Assert.Equal(BBRectangleF.Empty, BBRectangleF.Intersect(a, new BBRectangleF(11, 11, 1, 1)));
            // Left/top edges are inside, right/bottom ones outside; a rect may share all edges.
            Assert.True(a.Contains(0, 0));
            Assert.False(a.Contains(10, 5));
            Assert.True(a.Contains(a));
            Assert.False(a.Contains(new BBRectangleF(1, 1, 10, 1)));
            // The instance Intersect changes the struct in place.
            var c = a;
            c.Intersect(b);
            Assert.Equal(new BBRectangleF(5, 5, 5, 5), c);
            Assert.Equal(new BBRectangleF(0, 0, 10, 10), a);
        }

        [Fact]
        public void InflateTryInflateAndRoundingOfIntRectangles()
        {
            var r = new BBRectangleF(10, 10, 4, 4);
            r.Inflate(1, 2);
            Assert.Equal(new BBRectangleF(9, 8, 6, 8), r);
            // Shrinking past zero size is refused and leaves the rectangle alone.
            Assert.False(r.TryInflate(-4, 0));
            Assert.Equal(new BBRectangleF(9, 8, 6, 8), r);
            Assert.True(r.TryInflate(-3, -4));
            Assert.Equal(new BBRectangleF(12, 12, 0, 0), r);
            Assert.True(r.IsEmpty);
            // Two corners in either order give the same bounding box.
            Assert.Equal(new BBRectangleF(1, 2, 3, 4), new BBRectangleF(new BBPointF(4, 6), new BBPointF(1, 2)));
            // Round takes halves away from zero; Ceiling rounds each value up; Truncate cuts.
            var f = new BBRectangleF(1.5f, -1.5f, 2.4f, 2.6f);
            Assert.Equal(new BBRectangle(2, -2, 2, 3), BBRectangle.Round(f));
            Assert.Equal(new BBRectangle(2, -1, 3, 3), BBRectangle.Ceiling(f));
            Assert.Equal(new BBRectangle(1, -1, 2, 2), f.Truncate());
            Assert.Equal(BBRectangleF.FromLTRB(-1, 0, 3, 5),
                BBRectangleF.FindBoundingBox(new[] { new BBPointF(3, 0), new BBPointF(-1, 5), new BBPointF(0, 1) }));
            Assert.Equal(new BBRectangleF(1, 2, 3, 4), BBRectangleF.Scale(new BBRectangleF(2, 4, 6, 8), 0.5f));
        }

        [Fact]
        public void MatrixMultiplyOrderInvertAndTransform()
        {
            // A × B applies A first: scale by 2, then move by (10, 0).
            var m = BBMatrix.Scaling(2) * BBMatrix.Translation(10, 0);
            Assert.Equal(new BBPointF(12, 2), m.TransformPoint(new BBPointF(1, 1)));
            Assert.Equal(new BBPointF(22, 2), BBMatrix.Multiply(BBMatrix.Translation(10, 0), BBMatrix.Scaling(2)).TransformPoint(new BBPointF(1, 1)));
            // Translate prepends (GDI+ rule): the translation acts before the existing scale.
            var t = BBMatrix.Scaling(2);
            t.Translate(10, 0);
            Assert.Equal(new BBPointF(22, 2), t.TransformPoint(new BBPointF(1, 1)));
            var p = BBMatrix.Scaling(2);
            p.MultiplyAppend(BBMatrix.Translation(10, 0));
            Assert.Equal(new BBPointF(12, 2), p.TransformPoint(new BBPointF(1, 1)));
            // Quarter turns are exact; the inverse undoes the matrix and leaves the input alone.
            var r = BBMatrix.Rotation(90);
            Assert.Equal(new float[] { 0, 1, -1, 0, 0, 0 }, r.Elements);
            var a = new BBMatrix(2, 1, 1, 3, 5, -7);
            var inv = BBMatrix.Invert(a);
            Assert.True((a * inv).IsCloseToIdentity);
            Assert.Equal(new BBMatrix(2, 1, 1, 3, 5, -7), a);
            Assert.Throws<InvalidOperationException>(() => new BBMatrix(1, 2, 2, 4, 0, 0).Invert());
            // Rect-to-parallelogram: (X,Y) → p0, (Right,Y) → p1, (X,Bottom) → p2.
            var map = new BBMatrix(BBRectangleF.UnitRect, new BBRectangleF(10, 20, 100, 50));
            Assert.Equal(new BBPointF(110, 70), map.TransformPoint(new BBPointF(1, 1)));
            Assert.Equal(0.4f, BBMatrix.Scaling(10).MapRadius(0.04f), 5);
            // Identity is a new matrix each time, so changing one leaves the next untouched.
            BBMatrix.Identity.Translate(5, 5);
            Assert.True(BBMatrix.Identity.IsIdentity);
        }

        [Fact]
        public void ColorsFromArgbNamesAndStrings()
        {
            var c = BBColor.FromArgb(128, 0x12, 0x34, 0x56);
            Assert.Equal(unchecked((int)0x80123456), c.ToArgb());
            Assert.Equal(System.Drawing.Color.CornflowerBlue.ToArgb(), BBColor.FromArgb(System.Drawing.Color.CornflowerBlue.ToArgb()).ToArgb());
            Assert.Equal(System.Drawing.Color.DarkGray.ToArgb(), BBColor.DarkGray.ToArgb());
            Assert.Equal(System.Drawing.Color.Transparent.ToArgb(), BBColor.Transparent.ToArgb());
            Assert.Equal(unchecked((int)0xff000000), BBColor.BLACK.RGBAToInt());
            Assert.Equal(BBColor.FromArgb(64, 255, 0, 0), BBColor.FromArgb(64, BBColor.Red));
            Assert.Throws<ArgumentException>(() => BBColor.FromArgb(256, 0, 0));
            // Empty is its own value, unlike transparent black.
            Assert.True(default(BBColor).IsEmpty);
            Assert.NotEqual(BBColor.Empty, BBColor.FromArgb(0));
            // ToString and FromBBColorString round-trip; FromColorString falls back on bad input.
            Assert.Equal(c, BBColor.FromBBColorString(c.ToString()));
            Assert.Equal(BBColor.Empty, BBColor.FromBBColorString(BBColor.Empty.ToString()));
            Assert.Equal("#FF9900", BBColor.ToColorString(BBColor.BB_ORANGE));
            Assert.Equal(BBColor.BB_ORANGE, BBColor.FromColorString("#FF9900", BBColor.Red));
            Assert.Equal(BBColor.Red, BBColor.FromColorString("no colour", BBColor.Red));
            Assert.True(BBColor.IsDark(BBColor.DarkBlue));
            Assert.False(BBColor.IsDark(BBColor.Yellow));
            Assert.Equal(BBColor.FromArgb(200, 180, 90, 45), BBColor.Dark(BBColor.FromArgb(200, 200, 100, 50), 0.1f));
            var gdi = System.Drawing.Color.FromArgb(30, 200, 90);
            var bb = new BBColor(gdi);
            Assert.Equal(gdi.GetHue(), bb.GetHue(), 3);
            Assert.Equal(gdi.GetSaturation(), bb.GetSaturation(), 3);
            Assert.Equal(gdi.GetBrightness(), bb.GetBrightness(), 3);
        }

        [Fact]
        public void MathToleranceRectangleTestAndHelpers()
        {
            Assert.True(BBMath.Equals(1f, 1.00005f));
            Assert.False(BBMath.Equals(1f, 1.001f));
            Assert.Equal(0, BBMath.Compare(2.0, 2.00001));
            Assert.Equal(-1, BBMath.Compare(1f, 2f));
            Assert.Equal(1, BBMath.Compare(0.0002f, 0f));
            Assert.Equal(0, BBMath.Compare(0.0002f, 0f, 0.001f));
            Assert.Equal(0, BBMath.CompareLargeEpsilon(1f, 1.005f));
            Assert.True(BBMath.ComparePercent(99.5f, 100f, 1f));
            Assert.False(BBMath.ComparePercent(98f, 100f, 1f));
            Assert.Equal(255, BBMath.Clamp(300, 0, 255));
            Assert.Equal(0.0, BBMath.Clamp(-2.5, 0, 255));
            Assert.Equal(8.0, BBMath.Gcd(8, 16));
            Assert.Equal(0.01f, BBMath.GetInvPow10f(2));
            Assert.Equal(180f, BBMath.RadiansToDegree((float)Math.PI), 4);
            // Corners in order, starting along either axis; a crossed order is no rectangle.
            Assert.True(BBMath.IsRecangle(0, 0, 10, 0, 10, 5, 0, 5));
            Assert.True(BBMath.IsRecangle(0, 0, 0, 5, 10, 5, 10, 0));
            Assert.False(BBMath.IsRecangle(0, 0, 10, 5, 10, 0, 0, 5));
            Assert.True(BBRectangleF.IsRectangle(new List<BBPointF> { new BBPointF(0, 0), new BBPointF(4, 0), new BBPointF(4, 4), new BBPointF(0, 4), new BBPointF(0, 0) }));
            Assert.False(BBRectangleF.IsRectangle(new[] { new BBPointF(0, 0), new BBPointF(4, 1), new BBPointF(4, 4), new BBPointF(0, 4) }));
            Assert.Equal(5f, BBPointF.Distance(new BBPointF(1, 1), new BBPointF(4, 5)));
        }
    }
}
