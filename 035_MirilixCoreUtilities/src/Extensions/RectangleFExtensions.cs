using System;
using System.Drawing;

namespace Mirilix.Core.Utilities.Extensions
{
    /// <summary>
    /// Extension methods for <see cref="RectangleF"/>.
    /// </summary>
    public static class RectangleFExtensions
    {
        /// <summary>
        /// Gets a <see cref="PointF"/> that represents the center of the rectangle.
        /// </summary>
        public static PointF CenterPoint(this RectangleF source)
        {
            return new PointF { X = source.Left + (source.Width / 2), Y = source.Top + (source.Height / 2) };
        }

        /// <summary>
        /// Gets a <see cref="PointF"/> that represents the Top-Left corner of the rectangle.
        /// </summary>
        public static PointF TopLeft(this RectangleF source)
        {
            return new PointF { X = source.Left, Y = source.Top };
        }

        /// <summary>
        /// Gets a <see cref="PointF"/> that represents the Top-Right corner of the rectangle.
        /// </summary>
        public static PointF TopRight(this RectangleF source)
        {
            return new PointF { X = source.Right, Y = source.Top };
        }

        /// <summary>
        /// Gets a <see cref="PointF"/> that represents the Bottom-Right corner of the rectangle.
        /// </summary>
        public static PointF BottomRight(this RectangleF source)
        {
            return new PointF { X = source.Right, Y = source.Bottom };
        }

        /// <summary>
        /// Gets a <see cref="PointF"/> that represents the Bottom-Left corner of the rectangle.
        /// </summary>
        public static PointF BottomLeft(this RectangleF source)
        {
            return new PointF { X = source.Left, Y = source.Bottom };
        }

        /// <summary>
        /// Extends the right edge by the amount specified. This is equivalent to adding the amount to the width. Use <see cref="ContractRight"/> to reduce the width.
        /// </summary>
        /// <param name="source">The source rectangle.</param>
        /// <param name="changeInWidth">The amount, in PDF Coordinates, to increase the rectangles width by. Left and Top values do not change.</param>
        /// <returns>The new rectangle after the increase in width.</returns>
        public static RectangleF ExtendRight(this RectangleF source, float changeInWidth)
        {
            var newRectangle = source;
            newRectangle.Inflate(changeInWidth / 2, 0);
            newRectangle.Offset(changeInWidth / 2, 0);

            return newRectangle;
        }

        /// <summary>
        /// Contracts the right edge by the amount specified. This is equivalent to subtracting the amount from the width. Use <see cref="ExtendRight"/> to increase the width.
        /// </summary>
        /// <param name="source">The source Rectangle.</param>
        /// <param name="changeInWidth">The amount, in PDF Coordinates, to decrease the width by. Left and Top values do not change.</param>
        /// <returns>The new rectangle after the decrease in width.</returns>
        public static RectangleF ContractRight(this RectangleF source, float changeInWidth)
        {
            var newRectangle = source;
            newRectangle.Inflate(-changeInWidth / 2, 0);
            newRectangle.Offset(-changeInWidth / 2, 0);

            return newRectangle;
        }

        /// <summary>
        /// Extends the left edge by the amount specified. This is equivalent to adding the amount to the width. Use <see cref="ContractLeft"/> to reduce the width.
        /// </summary>
        /// <param name="source">The source rectangle.</param>
        /// <param name="changeInWidth">The amount, in PDF Coordinates, to increase the rectangles width by. Right and Top values do not change.</param>
        /// <returns>The new rectangle after the increase in width.</returns>
        public static RectangleF ExtendLeft(this RectangleF source, float changeInWidth)
        {
            var newRectangle = source;
            newRectangle.Inflate(changeInWidth / 2, 0);
            newRectangle.Offset(-changeInWidth / 2, 0);

            return newRectangle;
        }

        /// <summary>
        /// Contracts the left edge by the amount specified. This is equivalent to subtracting the amount from the width. Use <see cref="ExtendLeft"/> to increase the width.
        /// </summary>
        /// <param name="source">The source Rectangle.</param>
        /// <param name="changeInWidth">The amount, in PDF Coordinates, to decrease the width by. Right and Top values do not change.</param>
        /// <returns>The new rectangle after the decrease in width.</returns>
        public static RectangleF ContractLeft(this RectangleF source, float changeInWidth)
        {
            var newRectangle = source;
            newRectangle.Inflate(-changeInWidth / 2, 0);
            newRectangle.Offset(changeInWidth / 2, 0);

            return newRectangle;
        }

        /// <summary>
        /// Extends the top edge by the amount specified. This is equivalent to adding the amount to the height. Use <see cref="ContractTop"/> to reduce the height.
        /// </summary>
        /// <param name="source">The source rectangle.</param>
        /// <param name="changeInHeight">The amount, in PDF Coordinates, to increase the rectangles height by. Left and Right values do not change.</param>
        /// <returns>The new rectangle after the increase in height.</returns>
        public static RectangleF ExtendTop(this RectangleF source, float changeInHeight)
        {
            var newRectangle = source;
            newRectangle.Inflate(0, changeInHeight / 2);
            newRectangle.Offset(0, -changeInHeight / 2);

            return newRectangle;
        }

        /// <summary>
        /// Contracts the top edge by the amount specified. This is equivalent to subtracting the amount from the height. Use <see cref="ExtendTop"/> to increase the height.
        /// </summary>
        /// <param name="source">The source Rectangle.</param>
        /// <param name="changeInHeight">The amount, in PDF Coordinates, to decrease the height by. Left and Right values do not change.</param>
        /// <returns>The new rectangle after the decrease in height.</returns>
        public static RectangleF ContractTop(this RectangleF source, float changeInHeight)
        {
            var newRectangle = source;
            newRectangle.Inflate(0, -changeInHeight / 2);
            newRectangle.Offset(0, changeInHeight / 2);

            return newRectangle;
        }

        /// <summary>
        /// Extends the Bottom edge by the amount specified. This is equivalent to adding the amount to the height. Use <see cref="ContractBottom"/> to reduce the height.
        /// </summary>
        /// <param name="source">The source rectangle.</param>
        /// <param name="changeInHeight">The amount, in PDF Coordinates, to increase the rectangles height by. Left and Right values do not change.</param>
        /// <returns>The new rectangle after the increase in height.</returns>
        public static RectangleF ExtendBottom(this RectangleF source, float changeInHeight)
        {
            var newRectangle = source;
            newRectangle.Inflate(0, changeInHeight / 2);
            newRectangle.Offset(0, changeInHeight / 2);

            return newRectangle;
        }

        /// <summary>
        /// Contracts the Bottom edge by the amount specified. This is equivalent to subtracting the amount from the height. Use <see cref="ExtendBottom"/> to increase the height.
        /// </summary>
        /// <param name="source">The source Rectangle.</param>
        /// <param name="changeInHeight">The amount, in PDF Coordinates, to decrease the height by. Left and Right values do not change.</param>
        /// <returns>The new rectangle after the decrease in height.</returns>
        public static RectangleF ContractBottom(this RectangleF source, float changeInHeight)
        {
            var newRectangle = source;
            newRectangle.Inflate(0, -changeInHeight / 2);
            newRectangle.Offset(0, -changeInHeight / 2);  // Note these are opposite signs relative to ContractTop()

            return newRectangle;
        }

        /// <summary>
        /// Gets a new <see cref="RectangleF"/> that is the result of the scale operation.
        /// </summary>
        /// <param name="source">The source rectangle.</param>
        /// <param name="scale">The scale factor. Generally will be a value between 0 and 1 exclusive for a contracting rectangle (smaller) or
        /// between 1 and 2**9 for an expanding rectangle (larger)</param>
        public static RectangleF ScaleAtCenter(this RectangleF source, float scale)
        {
            var newRectangle = source;

            var newWidth = newRectangle.Width * scale;
            var newHeight = newRectangle.Height * scale;
            var deltaWidthInHalf = Math.Abs(newWidth - newRectangle.Width) / 2f;
            var deltaHeightInHalf = Math.Abs(newHeight - newRectangle.Height) / 2f;

            if (scale < 1)
            {
                deltaHeightInHalf *= -1;
                deltaWidthInHalf *= -1;
            }

            newRectangle.Inflate(deltaWidthInHalf, deltaHeightInHalf);

            return newRectangle;
        }

        /// <summary>
        /// Gets a new <see cref="RectangleF"/> that is the result of the scale operation. TopLeft 
        /// </summary>
        public static RectangleF ScaleAtTopLeft(this RectangleF source, float scale)
        {

            var originalTopLeft = source.TopLeft();

            var newRectangle = source.ScaleAtCenter(scale);

            // 'Move' the rectangle so that topLeft is anchored
            var newTopLeft = newRectangle.TopLeft();
            var offset = new PointF { X = (originalTopLeft.X - newTopLeft.X), Y = (originalTopLeft.Y - newTopLeft.Y) };
            newRectangle.Offset(offset);

            return newRectangle;
        }

        /// <summary>
        /// Creates a new <see cref="RectangleF"/> of the given size centered on the source rectangle.
        /// </summary>
        /// <param name="source">The source rectangle used to determine the resulting rectangles center.</param>
        /// <param name="size">The dimensions for the new rectangle.</param>
        /// <returns>A new rectangle of width and height equal to size.</returns>
        public static RectangleF CreateCenteredRectangleFrom(this RectangleF source, SizeF size)
        {
            var center = source.CenterPoint();
            var newRect = new RectangleF(center, SizeF.Empty);
            newRect.Inflate(size.Width / 2, size.Height / 2);
            return newRect;
        }
    }
}
