/*
 * Answers hit tests against a GDI+ Region that this object owns, and grows that region by merging
 * in rectangles, circles, lines, point outlines, transformed polygons and other testers. Every
 * Union method changes the stored Region in place, and Dispose releases it, after which the tester
 * must not be used.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using Mirilix.Core.Graphics;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics.PathBuilder;
using DradeZa.Util.Clipping;
using Mirilix.Windows.PDF.PDFGraphicsWin.GDI;
using Mirilix.Windows.PDF.Util;

namespace Mirilix.Windows.PDF.Dependencies
{
    /// <summary>
    /// A GDI region based implementation of IHitTester.
    /// </summary>
    public class WinHitTester : IHitTester, IDisposable
    {
        #region Constructor(s)

        /// <summary>
        /// The tester takes ownership of the given Region and disposes it later, so the caller
        /// should not keep using or disposing it.
        /// </summary>
        public WinHitTester(Region pRegion)
        {
            Region = pRegion;
            Disposed = false;
        }

        /// <summary>
        /// Finalization disposes the Region only if Dispose was never called.
        /// </summary>
        ~WinHitTester()
        {
            if (!Disposed)
            {
                Dispose();
            } 
        }
        #endregion

        #region Member Variable(s)

        private Region m_Region;    //!<the Region that we use for testing.
        private bool m_Disposed;    //!<whether or not this object has been disposed of.
        #endregion

        #region Property(ies)

        public Region Region
        {
            get { return m_Region; }
            private set { m_Region = value; }
        }

        public bool Disposed
        {
            get { return m_Disposed; }
            private set { m_Disposed = value; }
        }
        #endregion

        #region Interface

        public void Dispose()
        {
            if (Disposed)
            {
                return;
            }

            Region.Dispose();
            Disposed = true;
        }


        public bool HitTest(BBPointF pPoint)
        {
            // True when the point lies inside the region.
            return Region.IsVisible(pPoint.X, pPoint.Y);
        }

        public bool HitTest(BBRectangleF pRectangle)
        {
            // True when any part of the rectangle overlaps the region, not only when it is fully
            // inside.
            return Region.IsVisible(pRectangle.ToGDI());
        }

        public void Union(IHitTester pHitTester)
        {
            // Only another WinHitTester can be merged, because the union needs its Region; any
            // other implementation, or null, throws ArgumentException.
            var lHitTester = pHitTester as WinHitTester;
            if (lHitTester == null)
            {
                throw new ArgumentException();
            }

            Region.Union(lHitTester.Region);
        }

        public void UnionRectangle(BBRectangleF pRectangle)
        {
            Region.Union(pRectangle.ToGDI());
        }

        public void UnionEllipses(BBPointF[] pCenters, float pRadius)
        {
            using (var path = new GraphicsPath())
            {
                foreach (BBPointF point in pCenters)
                {
                    // Each circle is added by its bounding square: centre (10, 10) with radius 3
                    // gives a 6 by 6 ellipse starting at (7, 7).
                    path.AddEllipse(point.X - pRadius, point.Y - pRadius, pRadius * 2, pRadius * 2);
                }

                Region.Union(path);
            }
        }

        public void UnionTextCommand(DradeZa.Fonts.TextData.TextCommand.APDFTextCommand pTextCommand)
        {
            // Delegates to the text command, passing this tester for it to add to.
            pTextCommand.Union(this);
        }

        public void UnionLine(BBPointF p1, BBPointF p2, float pBorderWidth, float pScale)
        {
            // The temporary line region is disposed once its area has been merged in.
            using (Region lRegion = WinGraphicUtil.GetSelectableRegionFromLine(p1, p2, pBorderWidth, pScale))
            {
                Region.Union(lRegion);
            }
        }

        public void UnionLine(BBPointF p1, BBPointF p2, float pBorderAWidth, float pBorderBWidth, float pScale)
        {
            using (Region lRegion = 
                        WinGraphicUtil.GetSelectableRegionFromLine(p1, p2, pBorderAWidth, pBorderBWidth, pScale))
            {
                Region.Union(lRegion);
            }
        }

        public void UnionPointArray(BBPointF[] pPoints)
        {
            using (var path = new GraphicsPath())
            {
                // Joins consecutive points, then closes back to the first; an array with fewer
                // than two points adds no segments.
                for (int i = 0; i < pPoints.Length - 1; ++i)
                {
                    BBPointF lCurPoint = pPoints[i];
                    BBPointF lNextPoint = pPoints[i + 1];

                    path.AddLine(lCurPoint.X, lCurPoint.Y, lNextPoint.X, lNextPoint.Y);
                }
                path.CloseFigure();
                Region.Union(path);
            }
        }

        public void UnionPolygon(Polygon pPolygonClip, BBMatrix pMatrix)
        {
            PDFPath lPDFPath = pPolygonClip.ToPDFPath();
            var graphicsPath = new PDFGraphicsPathGDI(lPDFPath);

            using (GraphicsPath lGraphicsPath = graphicsPath.GraphicsPath)
            using (var lMatrix = pMatrix.ToGDI())
            {
                // The polygon is converted to a path and transformed by the matrix before merging,
                // so the region gains the transformed shape.
                lGraphicsPath.Transform(lMatrix);
                Region.Union(lGraphicsPath);
            }
        }

        public void Xor(BBRectangleF pRectangle)
        {
            // Toggles the rectangle's area: parts already in the region are removed and parts
            // outside are added.
            Region.Xor(pRectangle.ToGDI());
        }

        public void Transform(BBMatrix pMatrix)
        {
            // Applies the matrix to the whole accumulated region, affecting every later hit test.
            Region.Transform(pMatrix.ToGDI());
        }
        #endregion
    }
}
