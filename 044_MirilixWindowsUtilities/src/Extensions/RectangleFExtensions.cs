/*
 * Geometry helpers for RectangleF: corner and center points, moving a single edge outward or
 * inward, scaling about the center or the top-left corner, and building a rectangle of a given
 * size centered on another. The edge methods call Inflate, which grows both opposite sides by the
 * amount, and then Offset by the same half-amount, so that only one side moves. Every method works
 * on a copy of the struct and returns it, leaving the source unchanged.
 */
using System.Drawing;

namespace Mirilix.Windows.Utilities.Extensions
{
    public static class RectangleFExtensions
    {
        public static PointF CenterPoint(this RectangleF source)
        {
            return new PointF { X = source.Left + (source.Width / 2), Y = source.Top + (source.Height / 2) };
        }

        public static PointF TopLeft(this RectangleF source)
        {
            return new PointF { X = source.Left, Y = source.Top };
        }

        public static PointF TopRight(this RectangleF source)
        {
            return new PointF { X = source.Right, Y = source.Top };
        }

        public static PointF BottomRight(this RectangleF source)
        {
            return new PointF { X = source.Right, Y = source.Bottom };
        }

        public static PointF BottomLeft(this RectangleF source)
        {
            return new PointF { X = source.Left, Y = source.Bottom };
        }

        /// <summary>
        /// Worked example: {X=10, W=20} extended by 6 first inflates to X=7, W=26, then offsets by
        /// 3 to X=10, W=26. The left edge stays put and the right edge moves from 30 to 36; a
        /// negative amount behaves like ContractRight.
        /// </summary>
        public static RectangleF ExtendRight(this RectangleF source, float changeInWidth)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(changeInWidth / 2, 0);
            transformedRect.Offset(changeInWidth / 2, 0);

            return transformedRect;
        }

        public static RectangleF ContractRight(this RectangleF source, float changeInWidth)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(-(changeInWidth / 2), 0);
            transformedRect.Offset(-(changeInWidth / 2), 0);

            return transformedRect;
        }

        /// <summary>
        /// Uses the same halves with the offset reversed: {X=10, W=20} extended left by 6 gives
        /// X=4, W=26, keeping the right edge at 30.
        /// </summary>
        public static RectangleF ExtendLeft(this RectangleF source, float changeInWidth)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(changeInWidth / 2, 0);
            transformedRect.Offset(-(changeInWidth / 2), 0);

            return transformedRect;
        }

        public static RectangleF ContractLeft(this RectangleF source, float changeInWidth)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(-(changeInWidth / 2), 0);
            transformedRect.Offset(changeInWidth / 2, 0);

            return transformedRect;
        }

        /// <summary>
        /// Y grows downward in System.Drawing, so moving the top edge means shifting up by the
        /// half-amount: {Y=10, H=20} extended by 6 gives Y=4, H=26, with the bottom still at 30.
        /// </summary>
        public static RectangleF ExtendTop(this RectangleF source, float changeInHeight)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(0, changeInHeight / 2);
            transformedRect.Offset(0, -(changeInHeight / 2));

            return transformedRect;
        }

        public static RectangleF ContractTop(this RectangleF source, float changeInHeight)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(0, -(changeInHeight / 2));
            transformedRect.Offset(0, changeInHeight / 2);

            return transformedRect;
        }

        public static RectangleF ExtendBottom(this RectangleF source, float changeInHeight)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(0, changeInHeight / 2);
            transformedRect.Offset(0, changeInHeight / 2);

            return transformedRect;
        }

        public static RectangleF ContractBottom(this RectangleF source, float changeInHeight)
        {
            RectangleF transformedRect = source;

            transformedRect.Inflate(0, -(changeInHeight / 2));
            transformedRect.Offset(0, -(changeInHeight / 2));

            return transformedRect;
        }

        /// <summary>
        /// Inflates each side by half the size difference, negated when shrinking, so the center
        /// stays fixed. For {X=0, W=100}, a scale of 1.5 grows each side by 25 to X=-25, W=150, and
        /// 0.5 gives X=25, W=50.
        /// </summary>
        public static RectangleF ScaleAtCenter(this RectangleF source, float scale)
        {
            RectangleF result = source;

            float newWidth = result.Width * scale;
            float newHeight = result.Height * scale;

            float widthDeltaHalf = System.Math.Abs(newWidth - result.Width) / 2;
            float heightDeltaHalf = System.Math.Abs(newHeight - result.Height) / 2;

            if (scale < 1.0f)
            {
                heightDeltaHalf = -heightDeltaHalf;
                widthDeltaHalf = -widthDeltaHalf;
            }

            result.Inflate(widthDeltaHalf, heightDeltaHalf);

            return result;
        }

        /// <summary>
        /// Scales about the center, then shifts the result back so its top-left corner matches the
        /// original: {X=0, W=100} at 1.5 becomes X=-25, W=150, then moves by 25 to X=0.
        /// </summary>
        public static RectangleF ScaleAtTopLeft(this RectangleF source, float scale)
        {
            PointF start = source.TopLeft();
            RectangleF scaled = source.ScaleAtCenter(scale);

            PointF end = scaled.TopLeft();

            PointF offset = new PointF { X = start.X - end.X, Y = start.Y - end.Y };

            scaled.Offset(offset);

            return scaled;
        }

        /// <summary>
        /// Inflating an empty rectangle placed at the center by half the size on each side gives
        /// exactly that size. A source centered at (50, 50) with size 20x10 gives X=40, Y=45, W=20,
        /// H=10.
        /// </summary>
        public static RectangleF CreateCenteredRectangleFrom(this RectangleF source, SizeF size)
        {
            PointF centerOfSource = source.CenterPoint();

            RectangleF newRectangle = new RectangleF(centerOfSource, SizeF.Empty);
            newRectangle.Inflate(size.Width / 2, size.Height / 2);

            return newRectangle;
        }

    }
}
