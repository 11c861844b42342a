using Mirilix.NORTEVEX.PRC.Types.Surface;
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Represents a compressed line
    /// </summary>
    public class PRCCompressedLine : APRCCompressedCurve
    {
        /// <summary>
        /// Base constructor
        /// </summary>
        public PRCCompressedLine() : base((uint)PRCCompressedCurveType.LineCurveClosedIsDegenerated)
        {
        }

        /// <summary>
        /// Constructor that takes start and end points
        /// </summary>
        /// <param name="pStart">The start point</param>
        /// <param name="pEnd">The end point</param>
        public PRCCompressedLine(BBVector3 pStart, BBVector3 pEnd) : base((uint)PRCCompressedCurveType.LineCurveClosedIsDegenerated)
        {
            m_oStartEndData = new PRCStartEndData(pStart, pEnd);
        }

        /// <summary>
        /// Constructs a PRCCompressedLine along the known lines of a nurbs based upon an index
        /// </summary>
        /// <param name="pNurbs">The iso nurbs of the shell</param>
        /// <param name="pIndex">the index of the points in the iso nurbs</param>
        public PRCCompressedLine(PRCIsoNurbs pNurbs, int pIndex) : base((uint)PRCCompressedCurveType.LineCurveClosedIsDegenerated)
        {
            int edge_id = pNurbs.GetEdgeId(pIndex);
            PRCSurfaceNURBS rSur = pNurbs.CompressedNurbs.ConvertToBasicNURBS();
            int maxU = (int)rSur.ControlPointCountU - 1;
            int maxV = (int)rSur.ControlPointCountV - 1;
            m_oStartEndData = new PRCStartEndData();
            switch (edge_id)
            {
                case 0:
                    m_oStartEndData.Start = rSur.ControlPoints[0, maxV].ToBBVector();
                    m_oStartEndData.End = rSur.ControlPoints[0, 0].ToBBVector();
                    break;
                case 1:
                    m_oStartEndData.Start = rSur.ControlPoints[0, 0].ToBBVector();
                    m_oStartEndData.End = rSur.ControlPoints[maxU, 0].ToBBVector();
                    break;
                case 2:
                    m_oStartEndData.Start = rSur.ControlPoints[maxU, 0].ToBBVector();
                    m_oStartEndData.End = rSur.ControlPoints[maxU, maxV].ToBBVector();
                    break;
                case 3:
                    m_oStartEndData.Start = rSur.ControlPoints[maxU, maxV].ToBBVector();
                    m_oStartEndData.End = rSur.ControlPoints[0, maxV].ToBBVector();
                    break;
            }
            if (pNurbs.SenseArray[2])
            {
                BBVector3 temp = m_oStartEndData.Start;
                m_oStartEndData.Start = m_oStartEndData.End;
                m_oStartEndData.End = temp;
            }
            OrientationWithSurface = false;

        }


        internal static PRCCompressedLine Read(PRCReader pReader, TopoBodyData pTopologyData, bool pHasStart, bool pHasEnd, bool pSense)
        {
            pReader.Indent("CompressedLine");

            PRCCompressedLine toReturn = new PRCCompressedLine();
            toReturn.m_oStartEndData = PRCStartEndData.Read(pReader, pTopologyData, pHasStart, pHasEnd);
            toReturn.OrientationWithSurface = pSense;

            pReader.Dedent("CompressedLine");
            return toReturn;
        }

        internal bool IsNull()
        {
            return BBVector3.Compare(m_oStartEndData.Start, m_oStartEndData.End);
        }

        /// <summary>
        /// Gets the length of this line
        /// </summary>
        /// <returns>The length between start and end</returns>
        internal override double GetLength()
        {
            return (m_oStartEndData.Start - m_oStartEndData.End).Length();
        }

        internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
        {
            PRCCompressedLine retVal = new PRCCompressedLine();
            BBVector3 new_to_end = pNewStart - m_oStartEndData.End;
            retVal.m_oStartEndData = new PRCStartEndData(pNewStart, m_oStartEndData.Start + new_to_end);
            return retVal;
        }

        internal override APRCCompressedCurve GetReversedClone()
        {
            PRCCompressedLine retVal = new PRCCompressedLine() { m_oStartEndData = new PRCStartEndData(m_oStartEndData.End, m_oStartEndData.Start) };
            return retVal;
        }

        /// <summary>
        /// Gets an ordered list of all points on this line
        /// </summary>
        /// <returns>An ordered list of points (should exactly define the line)</returns>
        internal override List<BBVector3> GetPoints(bool pReverse = false)
        {
            List<BBVector3> toReturn = new List<BBVector3>(2);
            if (pReverse)
            {
                toReturn.Add(m_oStartEndData.End);
                toReturn.Add(m_oStartEndData.Start);
            }
            else
            {
                toReturn.Add(m_oStartEndData.Start);
                toReturn.Add(m_oStartEndData.End);
            }
            return toReturn;
        }

        internal override BBVector3 GetEndTangent()
        {
            BBVector3 dir = m_oStartEndData.End - m_oStartEndData.Start;
            dir.Normalize();
            return dir;
        }

        internal override BBVector3 GetStartTangent()
        {
            BBVector3 dir = m_oStartEndData.End - m_oStartEndData.Start;
            dir.Normalize();
            return dir;
        }

        /// <summary>
        /// Overridden to give a little more debugging information when debugging
        /// </summary>
        /// <returns>The start and end locations of this line in human readable form</returns>
        public override string ToString()
        {
            string toReturn = "Line: Start<" + m_oStartEndData.Start.ToString() + "> End<" + m_oStartEndData.End.ToString() + ">";
            return toReturn;
        }
    }
}
