/*
 * Represents a straight segment between two stored endpoints as a compressed curve, built from two
 * vectors, from one boundary edge of a NURBS control net, or from a PRC stream through Read.
 * Length, sampled points and tangents all follow directly from Start and End, so the sampled
 * polyline is only the two endpoints and both tangents are the same unit direction.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Surface;

namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCCompressedLine : APRCCompressedCurve
    {
        public PRCCompressedLine()
            : base(0)
        {
        }

        public PRCCompressedLine(SlimDX.Vector3 pStart, SlimDX.Vector3 pEnd)
            : base(0)
        {
            m_oStartEndData = new PRCStartEndData((PRCVector3d)pStart, (PRCVector3d)pEnd);
        }

        /// <summary>
        /// Edge ids 0 to 3 walk the boundary of the control net as a loop: u = 0 downward in v, v =
        /// 0 along u, u = max along v, then v = max back along u; example: a 3 × 2 net (nMaxU 2,
        /// nMaxV 1) with edge 2 runs from [2,0] to [2,1]. Any other id leaves the start and end
        /// data as PRCStartEndData() creates them.
        /// </summary>
        public PRCCompressedLine(PRCIsoNurbs pNurbs, Int32 pIndex) : base(0)
        {
            Int32 nEdgeId = pNurbs.GetEdgeId(pIndex);

            PRCSurfaceNURBS pSurface = pNurbs.CompressedNurbs.GetSurface();

            Int32 nMaxU = (Int32)pSurface.ControlPointCountU - 1;
            Int32 nMaxV = (Int32)pSurface.ControlPointCountV - 1;

            m_oStartEndData = new PRCStartEndData();

            switch(nEdgeId)
            {
                case 0:
                    m_oStartEndData.Start = pSurface.ControlPoints[0, nMaxV].ToVector3d();
                    m_oStartEndData.End = pSurface.ControlPoints[0, 0].ToVector3d();
                    break;
                case 1:
                    m_oStartEndData.Start = pSurface.ControlPoints[0, 0].ToVector3d();
                    m_oStartEndData.End = pSurface.ControlPoints[nMaxU, 0].ToVector3d();
                    break;
                case 2:
                    m_oStartEndData.Start = pSurface.ControlPoints[nMaxU, 0].ToVector3d();
                    m_oStartEndData.End = pSurface.ControlPoints[nMaxU, nMaxV].ToVector3d();
                    break;
                case 3:
                    m_oStartEndData.Start = pSurface.ControlPoints[nMaxU, nMaxV].ToVector3d();
                    m_oStartEndData.End = pSurface.ControlPoints[0, nMaxV].ToVector3d();
                    break;
            }

            // When this sense flag is set the segment is swapped end for end, going through a
            // SlimDX.Vector3 temporary.
            if (pNurbs.SenseArray[2] == true)
            {
                SlimDX.Vector3 vTemp = (SlimDX.Vector3)m_oStartEndData.Start;
                m_oStartEndData.Start = m_oStartEndData.End;
                m_oStartEndData.End = (PRCVector3d)vTemp;
            }

            this.OrientationWithSurface = false;
        }

        /// <summary>
        /// Reads one start and end block between Indent and Dedent and takes the surface
        /// orientation from the caller; no type tag is checked here.
        /// </summary>
        internal static PRCCompressedLine Read(PRCReader pReader, TopoBodyData pBodyData, Boolean pOrientationWithEdge, Boolean pIsClosingElement, Boolean pOrientationWithSurface)
        {
            pReader.Indent("CompressedLine");
            PRCCompressedLine oLine = new PRCCompressedLine();
            oLine.m_oStartEndData = PRCStartEndData.Read(pReader, pBodyData, pOrientationWithEdge, pIsClosingElement);
            oLine.OrientationWithSurface = pOrientationWithSurface;
            pReader.Dedent("CompressedLine");
            return oLine;
        }

        internal Boolean IsDegenerate()
        {
            // True when Start and End compare equal within DoubleComparer.Precision, i.e. a
            // zero-length segment.
            return Mirilix.Util._3D.Vector3PRCComparer.VectorCompare(this.m_oStartEndData.Start, this.m_oStartEndData.End, Util._3D.DoubleComparer.Precision);
        }

        internal override Double GetLength()
        {
            return (m_oStartEndData.Start - m_oStartEndData.End).Length();
        }

        /// <summary>
        /// Reverses and translates so the old End lands on pNewStart; example: Start (0,0,0), End
        /// (1,0,0), pNewStart (5,0,0) give vDiff (4,0,0) and a new segment from (5,0,0) to (4,0,0).
        /// </summary>
        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(PRCVector3d pNewStart)
        {
            PRCCompressedLine oNewLine = new PRCCompressedLine();
            PRCVector3d vDiff = pNewStart - m_oStartEndData.End;
            oNewLine.m_oStartEndData = new PRCStartEndData(pNewStart, m_oStartEndData.Start + vDiff);
            return oNewLine;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            PRCCompressedLine oNewLine = new PRCCompressedLine();
            oNewLine.m_oStartEndData = new PRCStartEndData(this.m_oStartEndData.End, this.m_oStartEndData.Start);
            return oNewLine;
        }

        internal override List<PRCVector3d> GetPoints(bool pReverse = false)
        {
            // The point list always holds exactly two entries, in stored order or swapped when
            // pReverse is set.
            List<PRCVector3d> oPoints = new List<PRCVector3d>(2);

            if (pReverse)
            {
                oPoints.Add(this.m_oStartEndData.End);
                oPoints.Add(this.m_oStartEndData.Start);
            }
            else
            {
                oPoints.Add(this.m_oStartEndData.Start);
                oPoints.Add(this.m_oStartEndData.End);
            }

            return oPoints;
        }

        internal override PRCVector3d GetEndTangent()
        {
            // Both tangent methods return the normalized End - Start, since a line's direction is
            // constant along it.
            SlimDX.Vector3 vTan = (SlimDX.Vector3)(this.m_oStartEndData.End - this.m_oStartEndData.Start);
            vTan.Normalize();
            return (PRCVector3d)vTan;
        }

        internal override PRCVector3d GetStartTangent()
        {
            SlimDX.Vector3 vTan = (SlimDX.Vector3)(this.m_oStartEndData.End - this.m_oStartEndData.Start);
            vTan.Normalize();
            return (PRCVector3d)vTan;
        }

        public override string ToString()
        {
            return "Line: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
        }
    }
}
