/*
 * Declares hit testing as a factory plus a disposable region object. IHitTestFactory starts a
 * tester as empty or infinite, or from a rectangle, point list, ellipse, ring, arc or quad points.
 * An IHitTester then grows through its Union calls, is cut by Xor, is mapped by Transform, and
 * answers point or rectangle queries.
 */
using Mirilix.Core.Graphics;

namespace DradeZa.Dependencies
{
    public interface IHitTestFactory
    {
        IHitTester CreateEmpty();
        IHitTester CreateInfinite();

        IHitTester CreateRectangleHitTester(BBRectangleF pRectangle);

        IHitTester CreatePointsHitTester(System.Collections.Generic.IList<BBPointF> pCorners);


        IHitTester CreateEllipseHitTester(BBRectangleF pRectangle, BBMatrix pTransform);
        IHitTester CreateEllipseWithHoleHitTester(BBRectangleF pOuterEllipse, BBRectangleF pInnerEllipse, BBMatrix pTransform);
        IHitTester CreateArcHitTester(BBPointF pCenter, float pA, float pB, float pBorderA, float pBorderB, float pAngle1, float pAngle2, bool pIsEmpty, BBMatrix pMatrix);

        /// <summary>
        /// Each array in pQuadPoints is one quad, and pReorderPoints is a flag passed through to
        /// the implementation along with them.
        /// </summary>
        IHitTester CreateQuadPointsHitTester(System.Collections.Generic.List<BBPointF[]> pQuadPoints, bool pReorderPoints);
    }

    /// <summary>
    /// IHitTester is IDisposable, so code that gets one from the factory is responsible for
    /// disposing it.
    /// </summary>
    public interface IHitTester : System.IDisposable
    {
        bool HitTest(BBPointF pPoint);
        bool HitTest(BBRectangleF pRectangle);
        void Union(IHitTester pHitTester);
        void UnionRectangle(BBRectangleF pRectangle);
        void UnionEllipses(BBPointF[] pCenters, float pRadius);
        void UnionTextCommand(DradeZa.Fonts.TextData.TextCommand.APDFTextCommand pTextCommand);
        void UnionLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale);
        /// <summary>
        /// Takes two border widths where the other UnionLine overload takes one; both also take a
        /// scale.
        /// </summary>
        void UnionLine(BBPointF p1, BBPointF p2, float pBorderAWidth, float pBorderBWidth, float pScale);
        void UnionPointArray(BBPointF[] pPoints);
        void UnionPolygon(DradeZa.Util.Clipping.Polygon pPolygonClip, BBMatrix pMatrix);
        void Xor(BBRectangleF pRectangle);
        void Transform(BBMatrix pMatrix);
    }    
}
