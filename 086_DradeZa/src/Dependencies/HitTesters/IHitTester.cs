using System;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Util.Clipping;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// Used to collide geometry in a space of up to four dimensions.
    /// </summary>
    public interface IHitTester : IDisposable
    {
        /// <summary>
        /// Determines if a given 2D point is contained in the point space.
        /// </summary>
        /// <param name="pPoint">The point to test.</param>
        /// <returns>True if the point is in this space.</returns>
        bool HitTest(BBPointF pPoint);

        /// <summary>
        /// Determines if a given rectangle and this space overlap.
        /// </summary>
        /// <param name="pRectangle">The rectangle in question.</param>
        /// <returns>True if they overlap.</returns>
        bool HitTest(BBRectangleF pRectangle);

        /// <summary>
        /// Overlap this space with another.
        /// </summary>
        /// <param name="pHitTester">The space to add to this space.</param>
        void Union(IHitTester pHitTester);

        /// <summary>
        /// Union geometry with this space.
        /// </summary>
        void UnionRectangle(BBRectangleF pRectangle);

        /// <summary>
        /// Union a series of ellipses with this space.
        /// </summary>
        /// <param name="pCenters">Centers for the ellipses.</param>
        /// <param name="pRadius">Radii for the ellipses.</param>
        void UnionEllipses(BBPointF[] pCenters, float pRadius);

        /// <summary>
        /// Union textual glyphs to this space.
        /// </summary>
        /// <param name="pTextCommand">Text command containing required text and font data.</param>
        void UnionTextCommand(APDFTextCommand pTextCommand);

        /// <summary>
        /// Union a line to this space.
        /// </summary>
        /// <param name="p1">End point 1.</param>
        /// <param name="p2">End point 2.</param>
        /// <param name="pBorderWidth">Width of the line.</param>
        /// <param name="pScale">Scale of the geometry relative to user space.</param>
        void UnionLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale);

        /// <summary>
        /// Union a line with asymmetric width ends to this space.
        /// </summary>
        /// <param name="p1">End point 1.</param>
        /// <param name="p2">End point 2.</param>
        /// <param name="pBorderAWidth">Width of the line.</param>
        /// <param name="pScale">Scale of the geometry relative to user space.</param>
        /// <param name="pBorderBWidth">
        /// A alternate width specifier, usually in place to accommodate line annotation style logic.</param>
        void UnionLine(BBPointF p1, BBPointF p2, float pBorderAWidth, float pBorderBWidth, float pScale);

        /// <summary>
        /// Union a sequence of points to this space.
        /// </summary>
        /// <param name="pPoints">The points.</param>
        void UnionPointArray(BBPointF[] pPoints);

        /// <summary>
        /// Union a polygon to this space.
        /// </summary>
        /// <param name="pPolygonClip">The polygon clip.</param>
        /// <param name="pMatrix">The matrix.</param>
        void UnionPolygon(Polygon pPolygonClip, BBMatrix pMatrix);

        /// <summary>
        /// XOR the specified rectangle.
        /// </summary>
        /// <param name="pRectangle">The rectangle.</param>
        void Xor(BBRectangleF pRectangle);

        /// <summary>
        /// Used to perform a matrix transform on this entire space.
        /// </summary>
        void Transform(BBMatrix pMatrix);
    }
}
