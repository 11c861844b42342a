using System;
using System.Drawing.Drawing2D;
using Mirilix.Core.Graphics;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.Util;
using Mirilix;

namespace DradeZa.Dependencies.HitTesters
{
    /// <summary>
    /// An IHitTester that uses a region to perform its hit tests.
    /// </summary>
    public class WinHitTester : IHitTester, IDisposable
    {
        /// <summary>
        /// A structure for containing the regions that will be used in the hit test.
        /// </summary>
        public IHitTestCluster RegionCluster { get; private set; }

        /// <summary>
        /// A value indicating whether the clip list has been allocated to free memory.
        /// </summary>
        public bool Disposed { get; private set; }

        public WinHitTester(IHitTestCluster pRegionCluster)
        {
            RegionCluster = pRegionCluster;
            Disposed = false;
        }

        /// <summary>
        /// The finalizer also disposes the cluster's GDI+ regions when Dispose was never called.
        /// </summary>
        ~WinHitTester()
        {
            //we check Disposed to prevent a double dispose when the hit tester
            //has already been released explicitly
            if (!Disposed)
            {
                Dispose();
            }
        }

        /// <summary>
        /// Releases the resources used by this HitTester.
        /// </summary>
        public void Dispose()
        {
            if (Disposed)
            {
                return;
            }

            RegionCluster.Dispose();
            Disposed = true;
        }

        /// <summary>
        /// Tests whether a pPoint is inside the clipping area.
        /// </summary>
        /// <param name="pPoint">The pPoint to test inclusion for.</param>
        public bool HitTest(BBPointF pPoint)
        {
            return RegionCluster.IsVisible(pPoint.X, pPoint.Y);
        }

        /// <summary>
        /// Tests whether a pRectangle has any part inside the clipping area.
        /// </summary>
        /// <param name="pRectangle">The pRectangle to test inclusion for.</param>
        public bool HitTest(BBRectangleF pRectangle)
        {
            return RegionCluster.IsVisible(pRectangle.ToGDI());
        }

        #region HitTestRegionClusterMethods

        /// <summary>
        /// Unions 2 hit testers together.
        /// </summary>
        public void Union(IHitTester pHitTester)
        {
            // Only WinHitTester instances can be combined, because the union needs the other
            // tester's cluster.
            if (!(pHitTester is WinHitTester t))
            {
                throw (new ArgumentException());
            }

            if (RegionCluster is HitTestRegionCluster cluster)
            {
                // If the other cluster is not a HitTestRegionCluster, null is passed on to the
                // union.
                cluster.Union(t.RegionCluster as HitTestRegionCluster);
            }
            else
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Unions a rectangle to the HitTestRegionCluster.
        /// </summary>
        /// <param name="pRectangle">The Rectangle to add to construct this HitTestRegionCluster.</param>
        public void UnionRectangle(BBRectangleF pRectangle)
        {
            RegionCluster.Union(pRectangle.ToGDI());
        }

        /// <summary>
        /// Unions a set of ellipses to the HitTestRegionCluster.
        /// </summary>
        public void UnionEllipses(BBPointF[] pCenters, float pRadius)
        {
            using (GraphicsPath path = new GraphicsPath())
            {
                foreach (BBPointF pt in pCenters)
                {
                    // Each center becomes a circle whose bounding box is offset by the radius, for
                    // example center (10,10) with radius 2 gives the box (8,8,4,4).
                    path.AddEllipse(pt.X - pRadius, pt.Y - pRadius, pRadius * 2, pRadius * 2);
                }

                RegionCluster.Union(path);
            }
        }

        /// <summary>
        /// Unions with a set text command.
        /// </summary>
        /// <param name="pTextCommand">The text command to union with.</param>
        public void UnionTextCommand(APDFTextCommand pTextCommand)
        {
            pTextCommand.Union(this);
        }

        /// <summary>
        /// Unions a line to the HitTestRegionCluster.
        /// </summary>
        /// <param name="p1">The first point (world coords).</param>
        /// <param name="p2">The second point (world coords).</param>
        /// <param name="pBorderWidth">The border width for the line</param>
        /// <param name="pScale">The horizontal scale given a transform.</param>
        public void UnionLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale)
        {
            using (GraphicsPath rect = WinGraphicUtil.GetSelectablePathFromLine(p1, p2, pBorderWidth, pScale))
            {
                RegionCluster.Union(rect);
            }
        }

        /// <summary>
        /// Unions a line to the HitTestRegionCluster.
        /// </summary>
        /// <param name="p1">The first point (world coords).</param>
        /// <param name="p2">The second point (world coords).</param>
        /// <param name="pBorderAWidth">The border width for the line</param>
        /// <param name="pBorderBWidth">The border width for the second point of a dimension</param>
        /// <param name="pScale">The horizontal scale given a transform.</param>
        public void UnionLine(BBPointF p1, BBPointF p2, float pBorderAWidth, float pBorderBWidth, float pScale)
        {
            using (GraphicsPath rect = WinGraphicUtil.GetSelectablePathFromLine(p1, p2, pBorderAWidth, pBorderBWidth, pScale))
            {
                RegionCluster.Union(rect);
            }
        }

        /// <summary>
        /// Unions with a set of points as a polyline or polygon.
        /// </summary>
        /// <param name="pPoints">The points array.</param>
        public void UnionPointArray(BBPointF[] pPoints)
        {
            // A rectangle-shaped point set goes through the rectangle path, which
            // HitTestShapeCluster can test without clipping.
            if (BBRectangleF.IsRectangle(pPoints))
            {
                var bbox = BBRectangleF.FindBoundingBox(pPoints);
                UnionRectangle(bbox);
            }
            else
            {
                using (var path = new GraphicsPath())
                {
                    // Consecutive points are joined and CloseFigure links the last point back to the
                    // first, so an open polyline is hit-tested as a filled polygon. Fewer than two
                    // points add no lines.
                    for (int i = 0; i < pPoints.Length - 1; i++)
                    {
                        var plOne = pPoints[i];
                        var plTwo = pPoints[i + 1];
                        path.AddLine(plOne.X, plOne.Y, plTwo.X, plTwo.Y);
                    }

                    path.CloseFigure();
                    RegionCluster.Union(path);
                }
            }
        }

        /// <summary>
        /// Unions with a polygon.
        /// </summary>
        /// <param name="pPolygonClip"></param>
        /// <param name="pMatrix"></param>
        public void UnionPolygon(Util.Clipping.Polygon pPolygonClip, BBMatrix pMatrix)
        {
            using (PDFGraphicsPathGDI pPath = new PDFGraphicsPathGDI(pPolygonClip.ToPDFPath()))
            using (var matrix = pMatrix.ToGDI())
            {
                GraphicsPath path = pPath.GraphicsPath;
                // The path is moved into the target space before it is added, because the cluster
                // stores shapes only in their final coordinates.
                path.Transform(matrix);
                RegionCluster.Union(path);
            }
        }

        /// <summary>
        /// Xors a rectangle to the HitTestRegionCluster.
        /// </summary>
        /// <param name="pRectangle">The Rectangle to xor with the HitTestRegionCluster.</param>
        public void Xor(BBRectangleF pRectangle)
        {
            RegionCluster.Xor(pRectangle.ToGDI());
        }

        /// <summary>
        /// Applies a transform to the region.
        /// </summary>
        /// <param name="pMatrix">Matrix that defines the transform to apply to the region.</param>
        public void Transform(BBMatrix pMatrix)
        {
            RegionCluster.Transform(pMatrix.ToGDI());
        }

        #endregion
    }
}
