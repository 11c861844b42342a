using Mirilix.Core.Graphics;
using DradeZa.Util;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Mirilix;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// Factory class for providing specific hit testing mechanisms
    /// </summary>
    public static class WinHitTestFactory
    {
        #region public methods
        /// <summary>
        /// Creates a new instance of a hit tester that is capable of making high
        /// fidelity hit testing calculations by having shape based state, but adds
        /// complexity
        /// </summary>
        /// <returns>An IHitTester capable of high fidelity testing with shapes</returns>
        public static IHitTester CreateEmpty()
        {
            return new WinHitTester(new HitTestRegionCluster(HitTestInitialState.Empty));
        }

        /// <summary>
        /// Creates a new instance of a hit tester that is capable of making high
        /// fidelity hit testing calculations by having shape-based state, but adds
        /// complexity.
        /// </summary>
        /// <returns>An IHitTester capable of high fidelity testing with shapes</returns>
        public static IHitTester CreateInfinite()
        {
            return new WinHitTester(new HitTestRegionCluster(HitTestInitialState.Infinite));
        }

        /// <summary>
        /// Creates a new instance of a hit tester supporting shapes that is capable of making high
        /// fidelity hit testing calculations by having shape-based state, but adds
        /// complexity
        /// </summary>
        /// <returns>An IHitTester capable of high fidelity testing with shapes</returns>
        public static IHitTester CreateEmptyWithShapes()
        {
            return new WinHitTester(new HitTestShapeCluster(HitTestInitialState.Empty));
        }

        /// <summary>
        /// Creates a new instance of a hit tester supporting shapes that is capable of making high
        /// fidelity hit testing calculations by having shape-based state, but adds
        /// complexity.
        /// </summary>
        /// <returns>An IHitTester capable of high fidelity testing with shapes</returns>
        public static IHitTester CreateInfiniteWithShapes()
        {
            return new WinHitTester(new HitTestShapeCluster(HitTestInitialState.Infinite));
        }

        /// <summary>
        /// Creates a hit tester based on a rectangle
        /// </summary>
        /// <param name="pRectangle">Rectangle with which to hit test</param>
        /// <returns>Hit tester</returns>
        public static IHitTester CreateRectangleHitTester(BBRectangleF pRectangle)
        {
            return new WinHitTester(new HitTestRegionCluster(pRectangle.ToGDI()));
        }

        /// <summary>
        /// Creates a hit tester based on a list of points
        /// </summary>
        /// <param name="pCorners">Points with which to hit test</param>
        /// <returns>Hit tester</returns>
        public static IHitTester CreatePointsHitTester(IList<BBPointF> pCorners)
        {
            GraphicsPath gp = new GraphicsPath();

            // Consecutive corners are joined pairwise, so fewer than two points add no segment and
            // the closed figure is empty.
            for (int i = 0; i < pCorners.Count - 1; i++)
            {
                BBPointF pFirst = pCorners[i];
                BBPointF pSecond = pCorners[i + 1];

                gp.AddLine(pFirst.X, pFirst.Y, pSecond.X, pSecond.Y);
            }

            // Closing the figure adds the edge from the last corner back to the first, so callers
            // need not repeat the first point.
            gp.CloseFigure();

            return new WinHitTester(new HitTestRegionCluster(gp));
        }

        /// <summary>
        /// Creates a hit tester based on an ellipse
        /// </summary>
        /// <param name="pRectangle">Rectangle in which the ellipse resides</param>
        /// <param name="pTransform">Transform values to apply to the ellipse</param>
        /// <returns>Hit tester</returns>
        public static IHitTester CreateEllipseHitTester(BBRectangleF pRectangle, BBMatrix pTransform)
        {
            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(pRectangle.ToGDI());
            // The transform is applied to the path after the ellipse is built, so the rectangle is
            // in untransformed space.
            gp.Transform(pTransform.ToGDI());

            return new WinHitTester(new HitTestRegionCluster(gp));
        }

        /// <summary>
        /// Creates a hit tester based on an ellipse that has a hole in the center
        /// </summary>
        /// <param name="pOuterEllipse">Rectangle in which the ellipse resides</param>
        /// <param name="pInnerEllipse">Hole shape</param>
        /// <param name="pTransform">Transform values to apply to the ellipse</param>
        /// <returns>Hit tester</returns>
        public static IHitTester CreateEllipseWithHoleHitTester(BBRectangleF pOuterEllipse, BBRectangleF pInnerEllipse, BBMatrix pTransform)
        {
            // This relies on CreateEllipseHitTester returning a WinHitTester.
            WinHitTester pHitTester = CreateEllipseHitTester(pOuterEllipse, pTransform) as WinHitTester;

            GraphicsPath gp = new GraphicsPath();
            gp.AddEllipse(pInnerEllipse.ToGDI());
            // The hole uses the same transform as the outer ellipse so both stay aligned; a hole
            // that reaches past the outer ellipse would add area instead of removing it under Xor.
            gp.Transform(pTransform.ToGDI());

            HitTestRegionCluster pCluster = pHitTester.RegionCluster as HitTestRegionCluster;

            if (pCluster != null)
            {
                pCluster.Xor(gp);

                return pHitTester;
            }

            // Reached only when the tester does not hold a HitTestRegionCluster, since Xor is
            // available only on that type.
            throw new System.NotSupportedException();
        }

        /// <summary>
        /// Creates a hit tester based on an arc
        /// </summary>
        /// <param name="pCenter">The origin point for the arc</param>
        /// <param name="pA">The vertical distance from the center (a is vertical, b is horizontal)</param>
        /// <param name="pB">The horizontal distance from the center (a is vertical, b is horizontal)</param>
        /// <param name="pBorderA">The border width on the vertical axis</param>
        /// <param name="pBorderB">The border width on the horizontal axis</param>
        /// <param name="pAngle1">The start angle of the arc</param>
        /// <param name="pAngle2">The end angle of the arc</param>
        /// <param name="pIsEmpty">True if the interior should not be hit testable</param>
        /// <param name="pMatrix">The transformation matrix for the arc</param>
        /// <returns>An IHitTester for the arc</returns>
        public static IHitTester CreateArcHitTester(BBPointF pCenter, float pA, float pB, float pBorderA, float pBorderB,
            float pAngle1, float pAngle2, bool pIsEmpty, BBMatrix pMatrix)
        {
            HitTestRegionCluster pRegionCluster = null;

            // black part of arc
            using (GraphicsPath gp = new GraphicsPath())
            {
                // The outer boundary is the radii plus the border, so the filled area reaches the
                // outer edge of the stroke.
                var pArcBuilder = new ArcBuilder(pCenter, pA + pBorderA, pB + pBorderB, pAngle1, pAngle2);
                BBPointF pLast = BBPointF.Empty;

                pArcBuilder.BuildPath(
                    delegate (BBPointF p1)
                    {
                        // The move-to callback only records the transformed start point; each
                        // Bezier segment starts from the last recorded point.
                        pLast = TransformPoint(p1, pMatrix);
                    },
                    delegate (BBPointF p2, BBPointF p3, BBPointF p4)
                    {
                        BBPointF pt2 = TransformPoint(p2, pMatrix);
                        BBPointF pt3 = TransformPoint(p3, pMatrix);
                        BBPointF pt4 = TransformPoint(p4, pMatrix);

                        gp.AddBezier(pLast.X, pLast.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);

                        // Carrying the end point forward chains the segments into one continuous
                        // curve.
                        pLast = pt4;
                    });

                BBPointF pTransCenter = TransformPoint(pCenter, pMatrix);

                // Closing through the transformed centre turns the arc into a filled pie wedge.
                gp.AddLine(pLast.X, pLast.Y, pTransCenter.X, pTransCenter.Y);
                gp.CloseFigure();

                pRegionCluster = new HitTestRegionCluster(gp);
            }

            // white part of arc, draw with XOR to carve a hole in the black area
            if (pIsEmpty)
            {
                using (GraphicsPath gp = new GraphicsPath())
                {
                    // The inner boundary is the radii minus the border, so Xor with this wedge
                    // leaves only a band of border width. With a border larger than a radius the
                    // radius here goes negative.
                    var pArcBuilder = new ArcBuilder(pCenter, pA - pBorderA, pB - pBorderB, pAngle1, pAngle2);
                    BBPointF pLast = BBPointF.Empty;

                    pArcBuilder.BuildPath(
                        delegate (BBPointF p1)
                        {
                            pLast = TransformPoint(p1, pMatrix);
                        },
                        delegate (BBPointF p2, BBPointF p3, BBPointF p4)
                        {
                            BBPointF pt2 = TransformPoint(p2, pMatrix);
                            BBPointF pt3 = TransformPoint(p3, pMatrix);
                            BBPointF pt4 = TransformPoint(p4, pMatrix);

                            gp.AddBezier(pLast.X, pLast.Y, pt2.X, pt2.Y, pt3.X, pt3.Y, pt4.X, pt4.Y);

                            pLast = pt4;
                        });

                    BBPointF pTransCenter = TransformPoint(pCenter, pMatrix);

                    gp.AddLine(pLast.X, pLast.Y, pTransCenter.X, pTransCenter.Y);
                    gp.CloseFigure();

                    // Xor removes the inner wedge, which lies wholly inside the outer one, leaving
                    // the interior not hit-testable.
                    pRegionCluster.Xor(gp);
                }
            }

            return new WinHitTester(pRegionCluster);
        }

        /// <summary>
        /// Applies a transformation matrix to a single point
        /// </summary>
        /// <param name="pPoint">the point to transform</param>
        /// <param name="pMatrix">the matrix to use</param>
        /// <returns>the transformed point, or the same point if there is no matrix</returns>
        private static BBPointF TransformPoint(BBPointF pPoint, BBMatrix pMatrix)
        {
            // A null matrix means no transform.
            if (pMatrix == null)
            {
                return pPoint;
            }

            BBPointF[] pPts = { pPoint };
            pMatrix.TransformPoints(pPts);
            return pPts[0];
        }

        /// <summary>
        /// Creates a hit tester based on a list of quad points
        /// </summary>
        /// <param name="pQuadPoints">All the quad point that may be included</param>
        /// <param name="pReorderPoints">True to reorder points from zorder to standard reading order; otherwise, false</param>
        /// <returns>the hit tester</returns>
        public static IHitTester CreateQuadPointsHitTester(List<BBPointF[]> pQuadPoints, bool pReorderPoints)
        {
            // Starting from an empty region means an empty quad list gives a tester that hits
            // nothing.
            HitTestRegionCluster pRegionCluster = new HitTestRegionCluster(HitTestInitialState.Empty);

            foreach (BBPointF[] pPoints in pQuadPoints)
            {
                using (GraphicsPath gp = new GraphicsPath())
                {
                    if (pReorderPoints)
                    {
                        // Quad points arrive in Z order (0 top-left, 1 top-right, 2 bottom-left, 3
                        // bottom-right). Tracing 0,1,3,2 walks the edge in order so the polygon
                        // does not cross itself.
                        gp.AddLines(new[] { pPoints[0].ToGDI(), pPoints[1].ToGDI(), pPoints[3].ToGDI(), pPoints[2].ToGDI() });
                    }
                    else
                    {
                        // Points are used in the order given; each array is expected to hold at
                        // least four points when reordering.
                        gp.AddLines(pPoints.ToGDI());
                    }
                    pRegionCluster.Union(gp);
                }
            }

            return new WinHitTester(pRegionCluster);
        }

        #endregion public methods
    }
}
