namespace Mirilix.Utilities.GUI
{
    using Mirilix.Core.Utilities.Extensions;
    using System.Drawing;

    /// <summary>
    /// Defines a PointF based <see cref="IRectangleBuilder"/>
    /// </summary>
    public class RectangleBuilder : IRectangleBuilder
    {
        /// <summary>
        /// The builder stores two corners rather than a location and size, so each edge can move on
        /// its own without shifting the opposite edge.
        /// </summary>
        private PointF TopLeftPt;
        private PointF BottomRightPt;

        /// <summary>
        /// Initializes a new instance of the <see cref="RectangleBuilder"/> class.
        /// </summary>
        public RectangleBuilder()
        {
            // A new builder is a zero-size rectangle at the origin; it only gains area through the
            // Extend, Inflate, Width or Height members.
            TopLeftPt = PointF.Empty;
            BottomRightPt = PointF.Empty;
        }

        /// <summary>
        /// Offsets the specified offset.
        /// </summary> 
        /// <param name="offset">The offset.</param>
        public virtual void Offset(PointF offset)
        {
            // Both corners move by the same amount, so Width and Height are unchanged by an
            // offset.
            this.TopLeftPt.X += offset.X;
            this.TopLeftPt.Y += offset.Y;


            this.BottomRightPt.X += offset.X;
            this.BottomRightPt.Y += offset.Y;

            return;
        }

        /// <summary>
        /// Offsets by specified offset
        /// </summary>
        /// <param name="dx">The offset in the x direction.</param>
        /// <param name="dy">The offset in the y direction.</param>
        public virtual void Offset(float dx, float dy)
        {
            Offset(new PointF(dx, dy));
            return;
        }

        /// <summary>
        /// Extends to the rigth.
        /// </summary>
        /// <param name="dx">The amount to Extends</param>
        public virtual void ExtendRight(float dx)
        {
            // Only the right edge moves, so a negative dx shrinks the width; nothing stops the
            // width going below zero.
            this.BottomRightPt.X += dx;
            return;
        }

        /// <summary>
        /// Extends to the left.
        /// </summary>
        /// <param name="dx">The amount to Extends</param>
        public virtual void ExtendLeft(float dx)
        {
            // Subtracting moves the left edge outward for a positive dx, growing the width by dx
            // while the right edge stays put.
            this.TopLeftPt.X -= dx;
            return;
        }


        /// <summary>
        /// Extends the top.
        /// </summary>
        /// <param name="dy">The amount to Extends</param>
        public virtual void ExtendTop(float dy)
        {
            // Y grows downward here, so subtracting raises the top edge and grows the height by
            // dy.
            this.TopLeftPt.Y -= dy;
            return;
        }

        /// <summary>
        /// Extends the botton.
        /// </summary>
        /// <param name="dy">The amount to Extends</param>
        public virtual void ExtendBottom(float dy)
        {
            this.BottomRightPt.Y += dy;
            return;
        }

        /// <summary>
        /// Inflates by the specified amounts, split evenly between both sides.
        /// </summary>
        /// <param name="dx">The amount in the x direction.</param>
        /// <param name="dy">The amount in the y direction.</param>
        public virtual void Inflate(float dx, float dy)
        {
            // Each side takes half the amount, so with dx = 10 the left edge moves -5 and the
            // right +5, and the width grows by exactly 10.
            TopLeftPt.X -= dx / 2;
            BottomRightPt.X += dx / 2;

            TopLeftPt.Y -= dy / 2;
            BottomRightPt.Y += dy / 2;

            return;
        }

        /// <summary>
        /// Gets or sets the width of the area represented by this object.
        /// </summary>
        /// <value>
        /// The width.
        /// </value>
        public virtual float Width
        {
            get { return BottomRightPt.X - TopLeftPt.X; }
            // Setting the width keeps the left edge fixed and moves the right edge; a negative
            // value puts the right edge left of the left one.
            set { BottomRightPt.X = TopLeftPt.X + value; }
        }

        /// <summary>
        /// Gets or sets the height of the area represented by this object.
        /// </summary>
        /// <value>
        /// The height.
        /// </value>
        public virtual float Height
        {
            get { return BottomRightPt.Y - TopLeftPt.Y; }
            // Setting the height keeps the top edge fixed and moves the bottom edge.
            set { BottomRightPt.Y = TopLeftPt.Y + value; }
        }

        /// <summary>
        /// Gets the top left coordinate of area represented by this object.
        /// </summary>
        /// <value>
        /// The top left.
        /// </value>
        public PointF TopLeft
        {
            get { return new PointF(TopLeftPt.X, TopLeftPt.Y); }
        }

        /// <summary>
        /// Gets the top right coordinate of area represented by this object.
        /// </summary>
        /// <value>
        /// The top right.
        /// </value>
        public PointF TopRight
        {
            get { return new PointF(BottomRightPt.X, TopLeftPt.Y); }
        }
        /// <summary>
        /// Gets the bottom left coordinate of area represented by this object.
        /// </summary>
        /// <value>
        /// The bottom left.
        /// </value>
        public PointF BottomLeft
        {
            get { return new PointF(TopLeftPt.X, BottomRightPt.Y); }
        }

        /// <summary>
        /// Gets the bottom right coordinate of area represented by this object.
        /// </summary>
        /// <value>
        /// The bottom right.
        /// </value>
        public PointF BottomRight
        {
            get { return new PointF(BottomRightPt.X, BottomRightPt.Y); }
        }


        /// <summary>
        /// Gets area representing of this object.
        /// </summary>
        /// <returns>
        /// Area representing of rectangle using current data.
        /// </returns>
        public RectangleF GetRectangleF()
        {
            // Width and Height are read from the corners, so a rectangle whose corners have
            // crossed gives a negative size here.
            return new RectangleF(TopLeftPt, new SizeF(Width, Height));
        }

        /// <summary>
        /// Gets area representing of this object for centered type building.
        /// </summary>
        /// <returns>
        /// Area representing of rectangle using current data.
        /// </returns>
        public RectangleF GetCenteredRectangleF(SizeF size)
        {
            // The centred result is built from the current bounds, so offsets and extensions made
            // beforehand carry into it.
            RectangleF baseRect = GetRectangleF();
            return baseRect.CreateCenteredRectangleFrom(size);
        }
    }
}
