/*
 * Reads one trim loop of an analytic face as a chain of curves. Each new curve is placed at one
 * end of the chain by comparing endpoints within the body tolerance, and is reversed when needed.
 * Once the chain closes, the reader peeks at two flags to decide whether the loop has ended. The
 * finished loop can be flattened into points or into mesh vertex indices, keeping the point shared
 * by neighbouring curves only once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC;
using Mirilix.PRC.Types.Surface;

using SlimDX;
using DradeZa;

namespace Mirilix.PRC.Types.Topology.Faces
{
	public class PRCAnaFaceTrimLoop
	{
        /// <summary>
        /// Treats two points as equal when their distance is strictly below the tolerance, and logs
        /// every comparison; with a tolerance of 0.01, points 0.005 apart match and points 0.01
        /// apart do not.
        /// </summary>
        public class LoopPointComparer : EqualityComparer<PRCVector3d>
        {
            private double m_dTolerance;
            private PRCReader m_oReader;

            public LoopPointComparer(double pTolerance, PRCReader prcReader)
            {
                this.m_oReader = prcReader;
                this.m_dTolerance = pTolerance;
            }

            public override bool Equals(PRCVector3d a, PRCVector3d b)
            {
                PRCVector3d difference = a - b;
                double len = difference.Length();
                m_oReader.WriteString("length: " + len + " <? " + m_dTolerance);
                return len < m_dTolerance;
            }

            public override int GetHashCode(PRCVector3d obj)
            {
                return obj.GetHashCode();
            }
        }

		public bool OrientationOfLoopWithSurface { get; private set; }

		public List<APRCCompressedCurve> Curves { get; private set; }

		public uint Type { get; private set; }

		public bool IsVertexLoop { get; private set; }

		public bool ShouldBeTrue { get; private set; }

		public Vector3 MinCorner { get; private set; }
		public Vector3 MaxCorner { get; private set; }

		/// <summary>
		/// Initializes the loop
		/// </summary>
		public PRCAnaFaceTrimLoop()
		{
			this.OrientationOfLoopWithSurface = false;
			this.Curves = null;
			this.Type = 1;
			this.IsVertexLoop = false;
		}

		internal static PRCAnaFaceTrimLoop ReadTrimLoop(PRCReader pPRCReader, TopoBodyData pTopoBodyData, bool pAnaBlendDomainIsBounded)
		{
			pPRCReader.Indent("AnaFaceTrimLoop");
			PRCAnaFaceTrimLoop list = new PRCAnaFaceTrimLoop();

            LoopPointComparer lpc = new LoopPointComparer(pTopoBodyData.Tolerance, pPRCReader);

			list.OrientationOfLoopWithSurface = pPRCReader.ReadBoolean("OrientationOfLoopWithSurface");

			LinkedList<APRCCompressedCurve> curves = new LinkedList<APRCCompressedCurve>();

            // The first curve seeds the chain; each later curve is placed relative to the chain's
            // current first start and last end.
            APRCCompressedCurve c = PRCRefOrCompressedCurve.ReadRefOrCompressedCurve(pPRCReader, pTopoBodyData, list.OrientationOfLoopWithSurface, false).Curve;

			curves.AddFirst(c);

			pPRCReader.WriteString("First: " + curves.First.Value.Start + " Last: " + curves.Last.Value.End);

			while (true)
			{
                // Only a closed chain can end the loop. The bit position is saved first. If the
                // next two flags read true then false, the reader steps back one bit, so the
                // second flag stays unread and starts the loop Type, and reading stops. Any other
                // combination rewinds to the saved position, and those bits are read as the next
                // curve.
                if (lpc.Equals(curves.First.Value.Start, curves.Last.Value.End))
                {
                    uint pos = pPRCReader.GetBitPosition();
                    if (pPRCReader.ReadBoolean("shouldbetrue"))
                    {
                        if (!pPRCReader.ReadBoolean("is curve type"))
                        {
                            pPRCReader.PositionToBit((int)(pPRCReader.GetBitPosition() - 1));
                            break;
                        }
                    }
                    pPRCReader.PositionToBit((int)pos);
                    //read next curve
                }
                try
                {
                    APRCCompressedCurve curve = PRCRefOrCompressedCurve.ReadRefOrCompressedCurve(pPRCReader, pTopoBodyData, list.OrientationOfLoopWithSurface, false).Curve;
                    if (curve != null)
                    {
                        // A curve whose start meets the last end is appended, and one whose end
                        // meets the first start is prepended; the two mirrored cases are stored as
                        // reversed clones. A closed curve goes beside the first or last curve it
                        // touches; anything else is appended unchanged.
                        if (lpc.Equals(curve.Start, curves.Last.Value.End))
                        {
                            curves.AddLast(curve);
                        }
                        else if (lpc.Equals(curve.End, curves.First.Value.Start))
                        {
                            curves.AddFirst(curve);
                        }
                        else if (lpc.Equals(curve.End, curves.Last.Value.End))
                        {
                            curves.AddLast(curve.GetReversedClone());
                        }
                        else if (lpc.Equals(curve.Start, curves.First.Value.Start))
                        {
                            curves.AddFirst(curve.GetReversedClone());
                        }
                        else if (lpc.Equals(curve.Start, curve.End))
                        {
                            if (lpc.Equals(curve.Start, curves.First.Value.End))
                            {
                                curves.AddAfter(curves.First, curve);
                            }
                            else if (lpc.Equals(curve.Start, curves.Last.Value.Start))
                            {
                                curves.AddBefore(curves.Last, curve);
                            }
                            else
                            {
                                pPRCReader.WriteString("curve doesn't match current loop ends");
                                curves.AddLast(curve);
                            }
                        }
						else
						{
							pPRCReader.WriteString("curve doesn't match current loop ends");
							curves.AddLast(curve);
						}
						pPRCReader.WriteString("First: " + curves.First.Value.Start + " Last: " + curves.Last.Value.End);
					}
				}
				catch (Exception e)
				{
					pPRCReader.WriteString("anafacetrimloop: " + e.Message);
					// Dedent keeps the log indentation balanced before the exception is rethrown
					// to the caller.
					pPRCReader.Dedent("AnaFaceTrimLoop");
					throw;
				}
			}
			pPRCReader.WriteString("loop complete");
			// The code that follows the loop is read as an entity type and stored as Type.
			list.Type = pPRCReader.ReadCompressedEntityType();
			pPRCReader.WriteString("Type: " + list.Type);

			list.Curves = new List<APRCCompressedCurve>(curves);
			// A vertex loop is a single line whose start and end coincide within tolerance; c is
			// the first curve read.
			if(c is PRCCompressedLine && curves.Count == 1&&lpc.Equals(c.Start,c.End))
			{
				list.IsVertexLoop = true;
			}
			pPRCReader.Dedent("AnaFaceTrimLoop");
			return list;
		}

        internal List<PRCVector3d> CurvePoints()
        {
            List<PRCVector3d> points = new List<PRCVector3d>();
            List<PRCVector3d> temp;
            foreach (APRCCompressedCurve curve in Curves)
            {
                temp = curve.GetPoints();
                // Each curve's last point is dropped because it repeats the next curve's first,
                // and in a closed loop the final end repeats the first start; for example, two
                // curves of three points give four points. A curve with no points makes GetRange
                // throw.
                points.AddRange(temp.GetRange(0, temp.Count-1));
            }
            return points;
        }

		internal List<int> AddToMesh(MeshInformation pMeshInfo)
		{
			List<int> points = new List<int>();
			List<int> temp;
			foreach (APRCCompressedCurve curve in Curves)
			{
				// Same flattening as CurvePoints, but with vertex indices;
				// APRCCompressedCurve.AddToMesh caches indices per curve in pMeshInfo, so a curve
				// met again reuses its vertices.
				temp = curve.AddToMesh(pMeshInfo, false);
                points.AddRange(temp.GetRange(0, temp.Count - 1));
			}
			return points;
		}

		internal bool IsVertexLoopInternal()
		{
            return IsVertexLoop;
		}
	}
}
