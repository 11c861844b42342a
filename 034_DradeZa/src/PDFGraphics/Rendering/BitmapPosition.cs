/*
 * Places a bitmap as a parallelogram described by three points: an origin, the end of its x edge
 * and the end of its y edge, with the fourth corner implied. The points start as the unit square.
 * They can then be sized, transformed by six-element affine matrices or replaced outright. Callers
 * read them back raw, as a closed four-corner path, or reordered for flipping with an optional
 * widening of one source pixel. All methods work on the single m_oDrawPoints array, so transforms
 * compose in call order until a reset.
 */
using Mirilix.Core.Graphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.PDFTypes.Extended;
using System;

namespace DradeZa.PDFGraphics.Rendering
{
    public class BitmapPosition
    {
        /// <summary>
        /// Index 0 is the origin corner, index 1 ends the x edge and index 2 ends the y edge; the
        /// fourth corner is index 2 plus (index 1 minus index 0).
        /// </summary>
        protected BBPointF[] m_oDrawPoints;

        /// <summary>
        /// Template for the unit square: origin (0,0), x end (1,0), y end (0,1). The constructor,
        /// ResetPoints() and ResetTransformPoints start from it.
        /// </summary>
        public static BBPointF[] UNIT_POINTS = new BBPointF[3] { BBPointF.Empty, new BBPointF(1, 0), new BBPointF(0, 1) };

        public BitmapPosition()
        {
            m_oDrawPoints = new BBPointF[] { UNIT_POINTS[0], UNIT_POINTS[1], UNIT_POINTS[2] };
        }


        public BBPointF[] DrawPoints
        {
            get { return m_oDrawPoints;  }
        }

        /// <summary>
        /// Sets only the x of the x-edge end and the y of the y-edge end, leaving the other
        /// coordinates as they are; on unit points, TunePoints(200, 100) gives (0,0), (200,0),
        /// (0,100).
        /// </summary>
        public virtual void TunePoints(float pTuneWidth, float pTuneHeight)
        {
            m_oDrawPoints[1].X = pTuneWidth;
            m_oDrawPoints[2].Y = pTuneHeight;
        }

        public virtual void TransformPoints(BBMatrix pTransform)
        {
            TransformPoints(pTransform.Elements);
        }

        /// <summary>
        /// Applies x' = e0*x + e2*y + e4, y' = e1*x + e3*y + e5 to the current points in place, so
        /// repeated calls compose. With elements {2,0,0,3,10,20}, the unit points become (10,20),
        /// (12,20) and (10,23). The array needs at least six entries.
        /// </summary>
        public virtual void TransformPoints(float[] pElements)
        {
            for (int i = 0; i < 3; i++)
            {
                // Both old coordinates are read first, because the new Y still needs the
                // untransformed X.
                float pf1x = m_oDrawPoints[i].X;
                float pf1y = m_oDrawPoints[i].Y;
                m_oDrawPoints[i].X = pElements[0] * pf1x + pElements[2] * pf1y + pElements[4];
                m_oDrawPoints[i].Y = pElements[1] * pf1x + pElements[3] * pf1y + pElements[5];
            }
        }

        public void ResetTransformPoints(BBMatrix pTransform)
        {
            ResetTransformPoints(pTransform.Elements);
        }
        
        /// <summary>
        /// Unlike TransformPoints, starts again from the unit square, so the result depends only on
        /// this matrix and any earlier tuning or transform is discarded.
        /// </summary>
        public void ResetTransformPoints(float [] pElements)
        {
            UNIT_POINTS.CopyTo(m_oDrawPoints, 0);
            for (int i = 0; i < 3; i++)
            {
                float pf1x = m_oDrawPoints[i].X;
                float pf1y = m_oDrawPoints[i].Y;
                m_oDrawPoints[i].X = pElements[0] * pf1x + pElements[2] * pf1y + pElements[4];
                m_oDrawPoints[i].Y = pElements[1] * pf1x + pElements[3] * pf1y + pElements[5];
            }
        }

        /// <summary>
        /// Reorders the points to mirror the image inside the same parallelogram. When pFudge is
        /// set and both pixel dimensions exceed 25, it then pushes one edge outward on each axis by
        /// the size of one source pixel.
        /// </summary>
        public BBPointF[] GetDrawPoints(BBSize pSize, bool pFlipVertically, bool pFlipHorizontally, bool pFudge)
        {
            BBPointF[] oDrawPoints;
            // Spans are measured on the unflipped points, from the y-edge end to the origin.
            // Example: after ResetPoints of a rectangle at (0,0) sized 100 by 50, the points are
            // (0,50), (100,50), (0,0), so fDeltaWidth is 0 and fDeltaHeight is 50.
            float fDeltaWidth = m_oDrawPoints[0].X - m_oDrawPoints[2].X;
            float fDeltaHeight = m_oDrawPoints[0].Y - m_oDrawPoints[2].Y;
            // Fourth corner, computed as in GetFarPoint; (100,0) in the example.
            BBPointF oFarpoint = new BBPointF(m_oDrawPoints[2].X + (m_oDrawPoints[1].X - m_oDrawPoints[0].X), m_oDrawPoints[2].Y + (m_oDrawPoints[1].Y - m_oDrawPoints[0].Y));
            
            // Each flip picks another corner as the origin. Both flips use the far corner, a
            // horizontal flip swaps the origin with the x end, and a vertical flip swaps the
            // origin with the y end, so the covered area stays the same.
            if (pFlipVertically & pFlipHorizontally)
            {
                oDrawPoints = new BBPointF[] { oFarpoint, m_oDrawPoints[2], m_oDrawPoints[1] };
            }
            else if (!pFlipVertically & pFlipHorizontally)
            {
                oDrawPoints = new BBPointF[] { m_oDrawPoints[1], m_oDrawPoints[0], oFarpoint };
            }
            else if (pFlipVertically && !pFlipHorizontally)
            {
                oDrawPoints = new BBPointF[] { m_oDrawPoints[2], oFarpoint, m_oDrawPoints[0] };
            }
            else
            {
                oDrawPoints = (BBPointF[])m_oDrawPoints.Clone();
            }
            
            // Skipped for images of 25 pixels or fewer in either dimension.
            if (pFudge && pSize.Height > 25 && pSize.Width > 25)
            {
                // A zero span means the y-edge end lines up with the origin on that axis, so the
                // span is taken from the x-edge end instead; in the example fDeltaWidth becomes
                // 100.
                if (BBMath.IsZero(fDeltaWidth))
                {
                    fDeltaWidth = m_oDrawPoints[1].X - m_oDrawPoints[2].X;
                }
                if (BBMath.IsZero(fDeltaHeight))
                {
                    fDeltaHeight = m_oDrawPoints[1].Y - m_oDrawPoints[2].Y;
                }
                
                // Turns the spans into one source pixel's size in draw units. The four listed
                // orientations divide each span by the other pixel dimension. In the example,
                // falling to default with a 200 by 100 pixel image gives 100/200 = 0.5 and 50/100
                // = 0.5. A None result returns the reordered points unadjusted.
                switch (PDFRectangle.GetOrthogonalEnum(oDrawPoints))
                {
                    case OrthogonalEnum.None:
                        return oDrawPoints;
                    case OrthogonalEnum.TopLeftDown:
                    case OrthogonalEnum.TopRightDown:
                    case OrthogonalEnum.BottomLeftUp:
                    case OrthogonalEnum.BottomRightUp:
                        fDeltaWidth = Math.Abs((fDeltaWidth / pSize.Height));
                        fDeltaHeight = Math.Abs((fDeltaHeight / pSize.Width));
                        break;
                    default:
                        fDeltaWidth = Math.Abs((fDeltaWidth / pSize.Width));
                        fDeltaHeight = Math.Abs((fDeltaHeight / pSize.Height));
                        break;
                }
                
                // Moves the point whose X differs from the pair that shares an X, away from that
                // pair. In the example points 0 and 2 share X, so point 1 goes from 100 to 100.5.
                if (BBMath.Compare(oDrawPoints[0].X, oDrawPoints[1].X) == 0)
                {
                    oDrawPoints[2].X += (oDrawPoints[2].X > oDrawPoints[0].X) ? fDeltaWidth : -fDeltaWidth;
                }
                else if (BBMath.Compare(oDrawPoints[0].X, oDrawPoints[2].X) == 0)
                {
                    oDrawPoints[1].X += (oDrawPoints[1].X > oDrawPoints[0].X) ? fDeltaWidth : -fDeltaWidth;
                }
                else
                {
                    // No pair shares X, so point 0 is moved away from point 1.
                    oDrawPoints[0].X += (oDrawPoints[0].X > oDrawPoints[1].X) ? fDeltaWidth : -fDeltaWidth;
                }

                // The Y shift uses the one-pixel amount along Y. In the example, points 0 and 1
                // share Y, so point 2 moves away from point 0.
                if (BBMath.Compare(oDrawPoints[0].Y, oDrawPoints[1].Y) == 0)
                {
                    // In the example point 2 goes from 0 to -0.5, so the height spans 50.5.
                    oDrawPoints[2].Y += (oDrawPoints[2].Y > oDrawPoints[0].Y) ? fDeltaHeight : -fDeltaHeight;
                }
                else if (BBMath.Compare(oDrawPoints[0].Y, oDrawPoints[2].Y) == 0)
                {
                    oDrawPoints[1].Y += (oDrawPoints[1].Y > oDrawPoints[0].Y) ? fDeltaHeight : -fDeltaHeight;
                }
				else
				{
					oDrawPoints[0].Y += (oDrawPoints[0].Y > oDrawPoints[1].Y) ? fDeltaHeight : -fDeltaHeight;
				}
            }
            return oDrawPoints;
        }

        public void ResetPoints()
        {
            // Back to the unit square, in a new array.
            m_oDrawPoints = new BBPointF[] { UNIT_POINTS[0], UNIT_POINTS[1], UNIT_POINTS[2] };
        }

        /// <summary>
        /// The origin sits at the rectangle's location plus its height, the x end lies across from
        /// it and the y end is the location itself, so the y edge points toward smaller Y.
        /// </summary>
        public void ResetPoints(BBRectangleF pRect)
        {
            var oLoc = pRect.Location;            
            m_oDrawPoints = new BBPointF[] { new BBPointF(oLoc.X, oLoc.Y + pRect.Height),
                                             new BBPointF(oLoc.X + pRect.Width, oLoc.Y + pRect.Height),
                                             oLoc}; 
        }

        public void ResetPoints(BBPointF[] pNewDrawPoints)
        {
            // Keeps the caller's array itself, so later transforms write into it; CachingBitmap
            // passes copies of its base points here.
            m_oDrawPoints = pNewDrawPoints;
        }

        /// <summary>
        /// Fourth corner as the y-edge end plus the x edge; for unit points it is (1,1).
        /// </summary>
        public BBPointF GetFarPoint()
        {
            var fDeltaWidth = m_oDrawPoints[1].X - m_oDrawPoints[0].X;
            var fDeltaHeight = m_oDrawPoints[1].Y - m_oDrawPoints[0].Y;

            return (new BBPointF(m_oDrawPoints[2].X + fDeltaWidth, m_oDrawPoints[2].Y + fDeltaHeight));
        }

        public IPDFGraphicsPath GetPath(APDFGraphics pPDFGraphics)
        {
            // Corners go x end, origin, y end, far corner, following the outline so the edges do
            // not cross.
            BBPointF[] oPoints = new BBPointF[4];
            byte[] bPoints = new byte[4];
            oPoints[0] = m_oDrawPoints[1];
            oPoints[1] = m_oDrawPoints[0];
            oPoints[2] = m_oDrawPoints[2];
            oPoints[3] = new BBPointF(m_oDrawPoints[1].X - m_oDrawPoints[0].X + m_oDrawPoints[2].X, m_oDrawPoints[1].Y - m_oDrawPoints[0].Y + m_oDrawPoints[2].Y);
            bPoints[0] = 0;
            bPoints[1] = 1;
            bPoints[2] = 1;
            bPoints[3] = 129; // last point is the one to close on. 
            return pPDFGraphics.CreateGraphicsPath(oPoints, bPoints);
        }

    }
}
