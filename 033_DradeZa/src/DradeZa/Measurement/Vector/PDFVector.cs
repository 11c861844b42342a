/*
 * Wraps a path that has been transformed by one or two matrices and caches its bounding rectangle.
 * Snap first tests the point against that rectangle widened by the tolerance and only then calls
 * the path's ᐁ. SnapIntersection forwards this vector's path and the other vector's path to the ᐁ
 * overload.
 */
namespace DradeZa.Measurement.Vector
{
    using DradeZa.PDFGraphics;
    using System;
    using System.Drawing;

    public class PDFVector
    {
        // Fields
        private PDFPath path;
        /// <summary>
        /// Set only by the constructors, so later changes to the path do not refresh it.
        /// </summary>
        private RectangleF bounds;

        // Methods
        internal PDFVector(PDFPath pPath, float[] pCTM)
        {
            this.path = pPath;
            this.path.Transform(pCTM);
            this.UpdateBounds();
        }

        /// <summary>
        /// pCTM is applied first and pAAMatrix after it, a null pAAMatrix skips the second step,
        /// and the bounds are taken after both.
        /// </summary>
        internal PDFVector(PDFPath pPath, float[] pCTM, float[] pAAMatrix)
        {
            this.path = pPath;
            this.path.Transform(pCTM);
            if (pAAMatrix != null)
            {
                this.path.Transform(pAAMatrix);
            }
            this.UpdateBounds();
        }

        private void UpdateBounds()
        {
            this.bounds = this.path.GetBounds();
            // A zero width or height is widened by 0.01 on each side; for example, a vertical line
            // at x=5 gets X 4.99 and width 0.02, so BBox never has a zero dimension.
            if (this.bounds.Width == 0f)
            {
                this.bounds.Inflate(0.01f, 0f);
            }
            if (this.bounds.Height == 0f)
            {
                this.bounds.Inflate(0f, 0.01f);
            }
        }

        internal bool Snap(
            PointF pPoint,
            PDFVectorDataSnapAngle pSnapAngle,
            float pTolerance,
            out PointF pSnapPoint,
            out bool pSnapFlag,
            out float pSnapDistance)
        {
            // The outputs are set first, so a rejected point returns PointF.Empty, a flag of true
            // and float.MaxValue.
            pSnapPoint = PointF.Empty;
            pSnapFlag = true;
            pSnapDistance = float.MaxValue;
            RectangleF searchBounds = this.bounds;
            // Rejects points lying outside the box widened by the tolerance before the costlier
            // path.ᐁ call.
            searchBounds.Inflate(pTolerance, pTolerance);
            if (!searchBounds.Contains(pPoint))
            {
                return false;
            }
            if (this.path.ᐁ(pPoint, pSnapAngle, pTolerance, out pSnapPoint, out pSnapFlag, out pSnapDistance))
            {
                return true;
            }
            return false;
        }

        internal void SnapIntersection(
            PointF pSnapPointPDFSpace,
            PDFVector pOtherVector,
            float pTolerance,
            ref PointF pSnapIntersectPt,
            ref float pSnapIntersectDist)
        {
            // The ref parameters let the caller pass its current point and distance into path.ᐁ.
            this.path.ᐁ(pSnapPointPDFSpace, pOtherVector.path, pTolerance, ref pSnapIntersectPt, ref pSnapIntersectDist);
        }

        // Properties
        public RectangleF BBox
        {
            get
            {
                return this.bounds;
            }
        }
    }
}
