using System.Drawing;

namespace Mirilix.Core.Utilities.UI
{
    /// <summary>
    /// Defines a class capable of creating and modifying a <see cref="Rectangle"/>
    /// </summary>
    /// <remarks>
    /// All layout operations in Studio that involve more than one <see cref="Rectangle"/>
    /// should use this interface to keep things accurate and DPI-scaled.
    /// </remarks>
    public interface IRectangleBuilder
    {
        /// <summary>
        /// Translates the <see cref="Rectangle"/> by the specified amount.
        /// </summary>
        void Offset(float dx, float dy);

        /// <summary>
        /// Translates the <see cref="Rectangle"/> by the specified amount.
        /// </summary>
        void Offset(PointF offset);

        /// <summary>
        /// Translates and/or resizes the <see cref="Rectangle"/> along the X-Axis.
        /// </summary>
        void ExtendRight(float dx);

        /// <summary>
        /// Translates and/or resizes the <see cref="Rectangle"/> along the X-Axis.
        /// </summary>
        void ExtendLeft(float dx);

        /// <summary>
        /// Translates and/or resizes the <see cref="Rectangle"/> along the Y-Axis.
        /// </summary>
        void ExtendTop(float dy);

        /// <summary>
        /// Translates and/or resizes the <see cref="Rectangle"/> along the Y-Axis.
        /// </summary>
        void ExtendBottom(float dy);

        /// <summary>
        /// Translates and resizes the <see cref="Rectangle"/> along the X-Axis and Y-Axis.
        /// </summary>
        void Inflate(float dx, float dy);

        /// <summary>Gets the top-left point.</summary>
        PointF TopLeft { get; }

        /// <summary>Gets the top-right point.</summary>
        PointF TopRight { get; }

        /// <summary>Gets the bottom-left point.</summary>
        PointF BottomLeft { get; }

        /// <summary>Gets the bottom-right point.</summary>
        PointF BottomRight { get; }

        /// <summary>Gets the Width.</summary>
        /// <remarks>Setter may cause movement along the X-Axis.</remarks>
        float Width { get; set; }

        /// <summary>Gets the Height.</summary>
        /// <remarks>Setter may cause movement along the Y-Axis.</remarks>
        float Height { get; set; }

        /// <summary>
        /// Gets the current rectangle.
        /// </summary>
        RectangleF GetRectangleF();

        /// <summary>
        /// Creates a rectangle the same dimensions as the original with a new center.
        /// </summary>
        RectangleF GetCenteredRectangleF(SizeF size);
    }
}
