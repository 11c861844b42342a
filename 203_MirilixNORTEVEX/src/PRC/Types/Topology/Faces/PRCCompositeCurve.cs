/*
 * Represents a curve made of sub-curves read in sequence from the stream. Read takes the start/end
 * data, a dimension, a closed flag and a count, rejects counts above 2000, then reads each
 * sub-curve through the general curve reader with the flags it was given. Length and points are
 * accumulated over the sub-curves in order, or in reverse order with each sub-curve reversed.
 * Tangents come from the first and last sub-curves. The inverted clone reverses the sub-curve
 * order and chains each inverted sub-curve from the previous one's end.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Geometry;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;


namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCCompositeCurve : APRCCompressedCurve
    {
        private uint m_iDimension;
        public uint Dimension
        {
            get
            {
                return m_iDimension;
            }
            private set
            {
                m_iDimension = value;
            }
        }
        private bool m_oIsClosed;
        public bool IsClosed
        {
            get
            {
                return m_oIsClosed;
            }
            private set
            {
                m_oIsClosed = value;
            }
        }
        private uint m_iCurveCount;
        public uint CurveCount
        {
            get
            {
                return m_iCurveCount;
            }
            private set
            {
                m_iCurveCount = value;
            }
        }
        /// <summary>
        /// Holds exactly CurveCount entries after Read; the loops in this class index it by
        /// CurveCount.
        /// </summary>
        private APRCCompressedCurve[] m_oCurves;
        public APRCCompressedCurve[] Curves
        {
            get
            {
                return m_oCurves;
            }
            private set
            {
                m_oCurves = value;
            }
        }
        public PRCCompositeCurve()
            : base((uint)EPRCType.ePRCType_Crv_Composite)
        {
        }

        internal static PRCCompositeCurve Read(PRCReader pPrcReader, TopoBodyData pBodyData, bool pHasSurfaceTolerance, 
                                                bool pReadEntityType, bool pHasLocalTolerance, bool pSameOrientationWithSurface)
        {
            // When present, the entity type is consumed but not checked, so any type value is
            // accepted.
            if (pReadEntityType)
            {
                // type
                pPrcReader.ReadCompressedEntityType();
            }

            pPrcReader.Indent("CompositeCurve");

            PRCCompositeCurve prcCompositeCurve = new PRCCompositeCurve();

            // The start and end of the whole composite come from this record, not from the
            // sub-curves; ToString reports these values.
            prcCompositeCurve.m_oStartEndData = PRCStartEndData.Read(pPrcReader, pBodyData, pHasSurfaceTolerance, pHasLocalTolerance);

            prcCompositeCurve.Dimension = pPrcReader.ReadUnsignedInteger("Dimension");

            prcCompositeCurve.IsClosed = pPrcReader.ReadBoolean("IsClosed");
            prcCompositeCurve.CurveCount = pPrcReader.ReadUnsignedInteger("CurvesCount");

            // The count is checked before the array is allocated, so an oversized count never
            // requests a huge array. A count of exactly 2000 is still allowed.
            if (prcCompositeCurve.CurveCount > 2000)
            {
                throw new System.Exception("composite curve: curve count > 2000");
            }

            prcCompositeCurve.Curves = new APRCCompressedCurve[prcCompositeCurve.CurveCount];
            for (int iCount = 0; iCount < prcCompositeCurve.CurveCount; iCount++)
            {
                // Sub-curves are read with the composite's own flags, including pReadEntityType,
                // so each one carries or lacks its own type marker in the same way.
                prcCompositeCurve.Curves[iCount] = APRCCompressedCurve.Read(pPrcReader, pBodyData, pHasSurfaceTolerance,
                                                                                pReadEntityType, pHasLocalTolerance, pSameOrientationWithSurface);
            }

            // Set after the sub-curves are read, from the caller's flag.
            prcCompositeCurve.OrientationWithSurface = pSameOrientationWithSurface;
            pPrcReader.Dedent("CompositeCurve");

            return prcCompositeCurve;
        }

        /// <summary>
        /// Sums the sub-curve lengths; the result is zero when there are none.
        /// </summary>
        internal override double GetLength()
        {
            double length = 0.0f;

            for (int count = 0; count < CurveCount; count++)
            {
                length += Curves[count].GetLength();
            }

            return length;
        }

        /// <summary>
        /// Consecutive sub-curves' points are appended as returned, and no shared joint points are
        /// dropped, unlike the trim loop's GetPoints.
        /// </summary>
        internal override List<BBVector3> GetPoints(bool pReverse = false)
        {
            List<BBVector3> points = new List<BBVector3>();

            // Walks from the last sub-curve to the first and asks each for its own reversed
            // points, so the whole sequence runs backwards.
            if (pReverse)
            {
                for (int count = ((int)CurveCount - 1); count >= 0; count--)
                {
                    points.AddRange(Curves[count].GetPoints(true));
                }
            }
            else
            {
                for (int count = 0; count < CurveCount; count++)
                {
                    points.AddRange(Curves[count].GetPoints(false));
                }
            }

            return points;
        }

        /// <summary>
        /// Dimension, closed flag and count are copied. Example: for sub-curves C0 from A to B and
        /// C1 from B to C, the clone's first element is C1 inverted and starting at pNewStart, and
        /// its second is C0 inverted and starting where that first element ends.
        /// </summary>
        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
        {
            PRCCompositeCurve cloneCurve = new PRCCompositeCurve();

            cloneCurve.Dimension = this.Dimension;
            cloneCurve.IsClosed = this.IsClosed;
            cloneCurve.CurveCount = this.CurveCount;
            cloneCurve.Curves = new APRCCompressedCurve[CurveCount]; //new list

            BBVector3 newStartPosition = pNewStart;
            for (int count = 0; count < CurveCount; count++)
            {
                cloneCurve.Curves[count] = Curves[(int)CurveCount - 1 - count].GetInvertedCloneWithNewStartPosition(newStartPosition);

                // Chaining from the clone's actual end keeps consecutive sub-curves joined, even
                // when pNewStart differs from the original end point.
                newStartPosition = cloneCurve.Curves[count].End;
            }
            return cloneCurve;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            throw new NotImplementedException("aprcCompressedcurve.getreversedclone");
        }

        /// <summary>
        /// The tangent at the end of the whole curve is that of the last sub-curve, so at least one
        /// sub-curve is needed.
        /// </summary>
        internal override BBVector3 GetEndTangent()
        {
            return Curves[Curves.Length - 1].GetEndTangent();
        }

        /// <summary>
        /// Likewise, the start tangent comes from the first sub-curve and needs a non-empty array.
        /// </summary>
        internal override BBVector3 GetStartTangent()
        {
            return Curves[0].GetStartTangent();
        }

        public override string ToString()
        {
            return ("Composite: Start<" + m_oStartEndData.Start + "> End<" + m_oStartEndData.End + ">");
        }
    }
}
