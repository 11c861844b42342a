using System.Drawing;

namespace Mirilix.Windows.Utilities.UI
{
    /// <summary>
    /// Interface that allows a floating point rectangle to be manipulated
    /// </summary>
	public interface IRectangleBuilder
	{
	    #region Methods

        /// <summary>
        /// Moves the rectangle by an offset and shifts all its containing parts by offset
        /// </summary>
        /// <param name="dx">x offset</param>
        /// <param name="dy">y offset</param>
        void Offset( float dx, float dy );

        /// <summary>
        /// Moves the rectangle by an offset and shifts all its containing parts by offset
        /// </summary>
        /// <param name="offset">The point offset by which to move rectangle parts</param>
        void Offset( PointF offset );

        /// <summary>
        /// Increse the width of a rectange from it's bottom right point and shifting the bottomleft point
        /// </summary>
        /// <param name="dx">x offset</param>
        void ExtendRight( float dx );

        /// <summary>
        /// Increse the width of a rectange from it's bottom left point and shifting the topleft point
        /// </summary>
        /// <param name="dx">x offset</param>
        void ExtendLeft( float dx );

        /// <summary>
        /// Increse the height of a rectange from it's top right point and shifting the topleft point
        /// </summary>
        /// <param name="dy">y offset</param>
        void ExtendTop( float dy );

        /// <summary>
        /// Increse the height of a rectange from it's bottom right point and shifting the bottomleft point
        /// </summary>
        /// <param name="dy">y offset</param>
        void ExtendBottom( float dy );

        /// <summary>
        /// Inflates the rectangle by offset and moving all its parts
        /// </summary>
        /// <param name="dx">x offset</param>
        /// <param name="dy">y offset</param>
        void Inflate( float dx, float dy );

	    #endregion

	    #region Properties

        /// <summary>
        /// Gets the top left point of the rectangle
        /// </summary>
		PointF TopLeft { get; }

        /// <summary>
        /// Gets the top right point of the rectangle
        /// </summary>
		PointF TopRight { get; }

        /// <summary>
        /// Gets the bottom left point of the rectangle
        /// </summary>
		PointF BottomLeft { get; }

        /// <summary>
        /// Gets the bottom right point of the rectangle
        /// </summary>
		PointF BottomRight { get; }

        /// <summary>
        /// Gets/Sets the width of the rectangle
        /// </summary>
		float Width { get; set; }

        /// <summary>
        /// Gets/Sets the height of the rectangle
        /// </summary>
		float Height { get; set; }

	    #endregion


	    #region Methods

        /// <summary>
        /// Converts the rects value to a RectangleF
        /// </summary>
        /// <returns>New value of the RectangleF</returns>
		RectangleF GetRectangleF();

        /// <summary>
        /// Creates a new rectangle centered on the TopLeft point in the current rectangle
        /// </summary>
        /// <param name="size">The new size of the rectangle</param>
        /// <returns>New centered rectangle</returns>
		RectangleF GetCenteredRectangleF( SizeF size );

	    #endregion
	}
}
