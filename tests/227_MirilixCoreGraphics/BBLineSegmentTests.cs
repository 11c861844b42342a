using Mirilix.Core.Graphics;
using Xunit;

namespace Mirilix.Tests.CoreGraphics
{
    public class BBLineSegmentTests
    {
        [Fact]
        public void IntersectTakesTheSharedPartAndDisjointGivesEmpty()
        {
            var a = BBLineSegment.FromPoints(0, 10);
            var b = new BBLineSegment(4, 10);
            Assert.Equal(new BBLineSegment(4, 6), a.Intersect(b));
            Assert.Equal(new BBLineSegment(0, 0), a.Intersect(new BBLineSegment(11, 1)));
            // Touching ends count as intersecting, with length zero at the touch point.
            Assert.Equal(new BBLineSegment(10, 0), a.Intersect(new BBLineSegment(10, 5)));
        }

        [Fact]
        public void ContainsIsInclusiveAndScaleMovesStart()
        {
            var a = new BBLineSegment(2, 3);
            Assert.True(a.Contains(2) && a.Contains(5));
            Assert.False(a.Contains(5.0001));
            Assert.True(a.Contains(new BBLineSegment(3, 1)));
            Assert.Equal(new BBLineSegment(4, 6), a.Scale(2));
            Assert.Equal(new BBLineSegment(-1, 3), a.Translate(-3));
        }
    }
}
