/*
 * Represents a straight edge by its two endpoints and supplies the same operations as the circle:
 * reading from a PRC stream, length, point lists, tangents and reversed or moved copies. One
 * constructor builds the line from a boundary edge of an iso NURBS surface's control net.
 * GetPoints returns just the two endpoints, so no tolerance is involved.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.SharedUtilities;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCCompressedLine : APRCCompressedCurve
	{
		public PRCCompressedLine()
			: base(0)
		{
		}

		public PRCCompressedLine(BBVector3 pStart, BBVector3 pEnd)
			: base(0)
		{
			m_oStartEndData = new PRCStartEndData(pStart, pEnd);
		}

		/// <summary>
		/// Edge ids 0 to 3 walk the control net corners as a closed loop, (0,jMax) to (0,0) to
		/// (iMax,0) to (iMax,jMax) and back, each edge starting where the previous one ends; other
		/// ids leave both endpoints at their defaults. Control point weights are dropped, and a set
		/// SenseArray[2] swaps the endpoints.
		/// </summary>
		public PRCCompressedLine(PRCIsoNurbs pNurbs, int pIndex)
			: base(0)
		{
			int nurbsKnotId = pNurbs.GetEdgeId(pIndex);
			var surface = pNurbs.CompressedNurbs.GetSurface();
			int iMax = (int)surface.ControlPointCountU - 1;
			int jMax = (int)surface.ControlPointCountV - 1;

			m_oStartEndData = new PRCStartEndData();
			switch (nurbsKnotId)
			{
				case (0):
					m_oStartEndData.Start = surface.ControlPoints[0, jMax].To3DIgnoreW();
					m_oStartEndData.End = surface.ControlPoints[0, 0].To3DIgnoreW();
					break;
				case (1):
					m_oStartEndData.Start = surface.ControlPoints[0, 0].To3DIgnoreW();
					m_oStartEndData.End = surface.ControlPoints[iMax, 0].To3DIgnoreW();
					break;
				case (2):
					m_oStartEndData.Start = surface.ControlPoints[iMax, 0].To3DIgnoreW();
					m_oStartEndData.End = surface.ControlPoints[iMax, jMax].To3DIgnoreW();
					break;
				case (3):
					m_oStartEndData.Start = surface.ControlPoints[iMax, jMax].To3DIgnoreW();
					m_oStartEndData.End = surface.ControlPoints[0, jMax].To3DIgnoreW();
					break;
			}

			if (pNurbs.SenseArray[2])
			{
				BBVector3 temp = m_oStartEndData.Start;
				m_oStartEndData.Start = m_oStartEndData.End;
				m_oStartEndData.End = temp;
			}

			this.OrientationWithSurface = false;
		}

		/// <summary>
		/// Unlike the circle's Read, there is no type code check; only the start and end data are
		/// read.
		/// </summary>
		internal static PRCCompressedLine Read(PRCReader prcReader, TopoBodyData pBodyData,
			bool pCurveTrimmingFace, bool pIsIsoFace, bool pOrientationWithSurface)
		{
			prcReader.Indent("CompressedLine");
			PRCCompressedLine line = new PRCCompressedLine();

			line.m_oStartEndData = PRCStartEndData.Read(prcReader, pBodyData,
					pCurveTrimmingFace, pIsIsoFace);
			line.OrientationWithSurface = pOrientationWithSurface;

			prcReader.Dedent("CompressedLine");
			return line;
		}

		/// <summary>
		/// True when both endpoints compare equal under BBVector3.Compare, i.e. the line has no
		/// length.
		/// </summary>
		internal bool IsDegenerate()
		{
			return BBVector3.Compare(m_oStartEndData.Start, m_oStartEndData.End);
		}

		internal override double GetLength()
		{
			return (m_oStartEndData.Start - m_oStartEndData.End).Length();
		}

		/// <summary>
		/// dif moves the old End onto pNewStart, and the translated Start becomes the new end. Only
		/// the endpoints are set on the copy; OrientationWithSurface is not copied.
		/// </summary>
		internal override APRCCompressedCurve GetInvertedCloneWithNewStartPosition(BBVector3 pNewStart)
		{
			BBVector3 dif = pNewStart - m_oStartEndData.End;

			PRCCompressedLine result = new PRCCompressedLine();
			result.m_oStartEndData = new PRCStartEndData(pNewStart,
										   this.m_oStartEndData.Start + dif);

			return result;
		}

		internal override APRCCompressedCurve GetReversedClone()
		{
			PRCCompressedLine result = new PRCCompressedLine();
			result.m_oStartEndData = new PRCStartEndData(m_oStartEndData.End,
										   m_oStartEndData.Start);

			return result;
		}

		internal override List<BBVector3> GetPoints(bool pReverse = false)
		{
			List<BBVector3> result = new List<BBVector3>(2);
			if (pReverse)
			{
				result.Add(this.m_oStartEndData.End);
				result.Add(this.m_oStartEndData.Start);
			}
			else
			{
				result.Add(this.m_oStartEndData.Start);
				result.Add(this.m_oStartEndData.End);
			}

			return result;
		}

		/// <summary>
		/// A line has one direction, so the start and end tangents are both the unit vector from
		/// Start to End.
		/// </summary>
		internal override BBVector3 GetEndTangent()
		{
			BBVector3 endTangent = m_oStartEndData.End - m_oStartEndData.Start;
			endTangent.Normalize();

			return endTangent;
		}

		internal override BBVector3 GetStartTangent()
		{
			BBVector3 startTangent = m_oStartEndData.End - m_oStartEndData.Start;
			startTangent.Normalize();

			return startTangent;
		}

		public override string ToString()
		{
			return "Line: Start<" + m_oStartEndData.Start.ToString() + "> End<" +
				m_oStartEndData.End.ToString() + ">";
		}
	}
}
