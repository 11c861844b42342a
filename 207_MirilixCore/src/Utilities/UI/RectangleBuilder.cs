using System.Drawing;
using Mirilix.Core.Utilities.Extensions;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// Stores the rectangle as two corners so each edge can move on its own. A new builder is an
    /// empty rectangle at the origin.
    /// </summary>
    public class RectangleBuilder : IRectangleBuilder
    {
        private PointF topLeft;
        private PointF bottomRight;

        public RectangleBuilder()
        {
            this.topLeft = PointF.Empty;
            this.bottomRight = PointF.Empty;
        }

        public virtual void Offset(PointF offset)
        {
            this.topLeft.X += offset.X;
            this.topLeft.Y += offset.Y;
            this.bottomRight.X += offset.X;
            this.bottomRight.Y += offset.Y;
        }

        public virtual void Offset(float dx, float dy)
        {
            Offset(new PointF(dx, dy));
        }

        public virtual void ExtendRight(float dx)
        {
            this.bottomRight.X += dx;
        }

        public virtual void ExtendLeft(float dx)
        {
            // Positive values grow the rectangle. ExtendLeft(5) moves the left edge 5 toward
            // smaller X, so Width grows by 5. ExtendTop works the same way upward.
            this.topLeft.X -= dx;
        }

        public virtual void ExtendTop(float dy)
        {
            this.topLeft.Y -= dy;
        }

        public virtual void ExtendBottom(float dy)
        {
            this.bottomRight.Y += dy;
        }

        /// <summary>
        /// The growth is split across both sides. Inflate(4, 2) moves the left edge by -2, the
        /// right edge by +2, the top by -1 and the bottom by +1, so the centre stays put.
        /// </summary>
        public virtual void Inflate(float dx, float dy)
        {
            this.topLeft.X -= dx/2.0f;
            this.bottomRight.X += dx/2.0f;

            this.topLeft.Y -= dy/2.0f;
            this.bottomRight.Y += dy/2.0f;
        }

        public virtual float Width
        {
            get { return this.bottomRight.X - this.topLeft.X; }
            // Only the right edge moves; the left edge stays fixed. Height does the same with the
            // bottom edge.
            set { this.bottomRight.X = this.topLeft.X + value; }
        }

        public virtual float Height
        {
            get { return this.bottomRight.Y - this.topLeft.Y; }
            set { this.bottomRight.Y = this.topLeft.Y + value; }
        }

        /// <summary>
        /// Gets the top left corner.
        /// </summary>
        /// <value>The top left.</value>
        public PointF TopLeft
        {
            get { return new PointF(this.topLeft.X, this.topLeft.Y); }
        }

        /// <summary>
        /// Gets the top right corner.
        /// </summary>
        /// <value>The top right.</value>
        public PointF TopRight
        {
            get { return new PointF(this.bottomRight.X, this.topLeft.Y); }
        }

        /// <summary>
        /// Gets the bottom left corner.
        /// </summary>
        /// <value>The bottom left.</value>
        public PointF BottomLeft
        {
            get { return new PointF(this.topLeft.X, this.bottomRight.Y); }
        }

        /// <summary>
        /// Gets the bottom right corner.
        /// </summary>
        /// <value>The bottom right.</value>
        public PointF BottomRight
        {
            get { return new PointF(this.bottomRight.X, this.bottomRight.Y); }
        }

        /// <summary>
        /// Gets the rectangle f.
        /// </summary>
        /// <returns>the current rect.</returns>
        public RectangleF GetRectangleF()
        {
            // Width and Height come from the corners, so calling this after edits always reflects
            // the latest edges.
            return new RectangleF(this.topLeft, new SizeF(this.Width, this.Height));
        }

        /// <summary>
        /// Gets a centered rectangle of the given size
        /// within the area defined by this rectangle.
        /// </summary>
        public RectangleF GetCenteredRectangleF(SizeF size)
        {
            return GetRectangleF().CreateCenteredRectangleFrom(size);
        }
    }
}
