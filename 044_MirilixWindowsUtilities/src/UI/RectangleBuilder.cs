using System.Drawing;

using Mirilix.Windows.Utilities.Extensions;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// Class for manipulating Rectangles.
    /// </summary>
    public class RectangleBuilder : IRectangleBuilder
    {
        #region Members

        /// <summary>
        /// Two corners are stored instead of location and size, so each edge can move on its own.
        /// Nothing keeps topLeft above and left of bottomRight, so Width and Height can become
        /// negative.
        /// </summary>
        private PointF topLeft;

        private PointF bottomRight;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleBuilder"/> class.
        /// Default constructor. Creates an empty Rectangle;
        /// </summary>
        public RectangleBuilder()
        {
            // Starts as a zero-size rectangle at the origin. Grow it with the Extend or Inflate
            // methods.
            topLeft = PointF.Empty;
            bottomRight = PointF.Empty;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Offsets the Rectangle by offset.
        /// </summary>
        /// <param name="offset">Offset value to move Rectangle by.</param>
        public virtual void Offset(PointF offset)
        {
            // Both corners move by the same amount, so Width and Height stay the same. Example:
            // (0,0)-(10,5) offset by (2,3) becomes (2,3)-(12,8).
            topLeft.X += offset.X;
            topLeft.Y += offset.Y;
            bottomRight.X += offset.X;
            bottomRight.Y += offset.Y;
        }

        /// <summary>
        /// Offsets the Rectangle by dx dy.
        /// </summary>
        /// <param name="dx">X offset value to move Rectangle by.</param>
        /// <param name="dy">Y offset value to move Rectangle by.</param>
        public virtual void Offset(float dx, float dy)
        {
            Offset(new PointF(dx, dy));
        }

        /// <summary>
        /// Expands the right edge of the RectangleBuilder to the right by dx.
        /// </summary>
        /// <param name="dx">Amount to expand the right edge by.</param>
        /// <remarks>
        /// Use a negative number to pull the right edge in.
        /// </remarks>
        public virtual void ExtendRight(float dx)
        {
            // Only the right edge moves, so Width grows by dx.
            bottomRight.X += dx;
        }

        /// <summary>
        /// Expands the left edge of the RectangleBuilder to the left by dx.
        /// </summary>
        /// <param name="dx">Amount to expand the left edge by.</param>
        /// <remarks>
        /// Use a negative number to pull the left edge in.
        /// </remarks>
        public virtual void ExtendLeft(float dx)
        {
            // The left edge moves outward by subtracting from X. Width grows by dx and the right
            // edge stays put.
            topLeft.X -= dx;
        }

        /// <summary>
        /// Expand the top edge of the RectanglBuilder to the top by dy.
        /// </summary>
        /// <param name="dy">Amount to expand the top edge by.</param>
        /// <remarks>
        /// Use a negative number to pull the top edge in.
        /// </remarks>
        public virtual void ExtendTop(float dy)
        {
            // The top edge moves up by subtracting from Y, so Height grows by dy.
            topLeft.Y -= dy;
        }


        /// <summary>
        /// Expands the bottom edge of this RectangleBuilder to the bottom by dy.
        /// </summary>
        /// <param name="dy">Amount to expand the bottom edge by.</param>
        /// <remarks>
        /// Use a negative number to pull the bottom edge in.
        /// </remarks>
        public virtual void ExtendBottom(float dy)
        {
            bottomRight.Y += dy;
        }

        /// <summary>
        /// Enlarges or contracts the RectangleBuilder.
        /// </summary>
        /// <param name="dx">X Inflate value.</param>
        /// <param name="dy">Y Inflate value.</param>
        /// <remarks>
        /// Use a positive dx and dy to grow the Rect and negative dx and dy to shrink it.\n
        /// Only need to use dx if you want to expand/contract left and right the same amount.\n
        /// Only need to use dy if you want to expand/contract top and bottom the same amount.
        /// </remarks>
        public virtual void Inflate(float dx, float dy)
        {
            // The total for each axis is split between both sides. Example: Inflate(10, 4) on
            // (0,0)-(20,10) gives (-5,-2)-(25,12), so width 30 and height 14.
            topLeft.X -= dx / 2;
            bottomRight.X += dx / 2;
            topLeft.Y -= dy / 2;
            bottomRight.Y += dy / 2;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the width of the RectangleBuilder.
        /// </summary>
        public virtual float Width
        {
            get { return bottomRight.X - topLeft.X; }
            // Setting Width keeps the left edge fixed and moves the right edge.
            set { bottomRight.X = topLeft.X + value; }
        }

        /// <summary>
        /// Gets or sets the height of the RectangleBuilder.
        /// </summary>
        public virtual float Height
        {
            get { return bottomRight.Y - topLeft.Y; }
            // Setting Height keeps the top edge fixed and moves the bottom edge.
            set { bottomRight.Y = topLeft.Y + value; }
        }

        /// <summary>
        /// Gets the top left corner of the RectangleBuilder.
        /// </summary>
        public PointF TopLeft
        {
            // Returns a copy, so callers cannot move a corner through this property.
            get { return new PointF(topLeft.X, topLeft.Y); }
        }

        /// <summary>
        /// Gets the top right corner of the RectangleBuilder.
        /// </summary>
        public PointF TopRight
        {
            get { return new PointF(bottomRight.X, topLeft.Y); }
        }

        /// <summary>
        /// Gets the bottom left corner of the RectangleBuilder.
        /// </summary>
        public PointF BottomLeft
        {
            get { return new PointF(topLeft.X, bottomRight.Y); }
        }

        /// <summary>
        /// Gets the bottom right corner of the RectangleBuilder.
        /// </summary>
        public PointF BottomRight
        {
            get { return new PointF(bottomRight.X, bottomRight.Y); }
        }

        /// <summary>
        /// Gets this RectangleBuilder as a RectangleF.
        /// </summary>
        public RectangleF GetRectangleF()
        {
            // A negative Width or Height goes straight into the RectangleF.
            return new RectangleF(topLeft, new SizeF(Width, Height));
        }

        /// <summary>
        /// Gets a RectangleF for the size passed in centered in the RectangleBuilder.
        /// </summary>
        /// <param name="size">Size for the RectangleF.</param>
        public RectangleF GetCenteredRectangleF(SizeF size)
        {
            return GetRectangleF().CreateCenteredRectangleFrom(size);
        }

        #endregion
    }
}
