/*
 * Builds one boundary loop of an analytic face from a stream of curves that may arrive in any
 * order and direction. Read chains each curve onto the head or the tail of a linked list,
 * reversing it where needed so that the ends meet within the body tolerance. It stops once the
 * chain is closed and two flag bits mark the end of the loop. It then reads the loop's type
 * marker. GetPoints flattens the ordered curves into one polyline of positions or mesh indices,
 * dropping each curve's last point so that shared joints appear once.
 */
using System;
using Mirilix.Core.NORTEVEX.Meshing;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaFaceTrimLoop
    {
        /// <summary>
        /// Returns true if the loop has the same orientation as the face it belongs to.
        /// </summary>
        public bool OrientationOfLoopWithSurface { get; private set; }
        /// <summary>
        /// List of curves that build this loop.
        /// </summary>
        public List<APRCCompressedCurve> Curves { get; private set; }
        /// <summary>
        /// Type of this face trim loop (New or End Loop).
        /// </summary>
        public uint Type { get; private set; }
        /// <summary>
        /// If true, the loop that is built has no dimensions (e.g. both the start and the end point are the same).
        /// </summary>
        public bool IsVertexLoop { get; private set; }
        public bool ShouldBeTrue { get; private set; }
        public BBVector3 MinCorner { get; private set; }
        public BBVector3 MaxCorner { get; private set; }
        /// <summary>
        /// Empty constructor for a PRCAnaFaceTrimLoop.
        /// </summary>
        public PRCAnaFaceTrimLoop()
        {
            OrientationOfLoopWithSurface = false;
            Curves = null;
            Type = APRCCompressedFace.EndLoop;
            IsVertexLoop = false;
        }
        /// <summary>
        /// Read the PRC Ana Face Trim Loop from prcreader.
        /// </summary>
        /// <param name="prcReader">PRCReader to read the trimloop data from.</param>
        /// <param name="pBodyData">TopoBodyData that contains all necessary information.</param>
        /// <param name="pOrientationSurfaceWithShell">Flag if the face is orientated wtih the surface in the shell or not.</param>
        /// <returns>PRCAnaFaceTrimLoop instance read from the prcreader file.</returns>
        internal static PRCAnaFaceTrimLoop Read(PRCReader prcReader, TopoBodyData pBodyData, bool pOrientationSurfaceWithShell)
        {
            prcReader.Indent("AnaFaceTrimLoop");
            PRCAnaFaceTrimLoop loop = new PRCAnaFaceTrimLoop();
            // Two points count as equal when they are closer than pBodyData.Tolerance. Each
            // comparison is also logged.
            LoopPointComparer pointComparer = new LoopPointComparer(pBodyData.Tolerance, prcReader);
            loop.OrientationOfLoopWithSurface = prcReader.ReadBoolean("OrientationOfLoopWithSurface");
            var lLoop  = new LinkedList<APRCCompressedCurve>();
            // The first curve seeds the chain. Its direction, as stored, sets the direction of the
            // whole loop.
            APRCCompressedCurve firstCurve = PRCRefOrCompressedCurve.Read(prcReader, pBodyData, loop.OrientationOfLoopWithSurface, false).Curve;
            lLoop.AddFirst(firstCurve);
            prcReader.WriteString("First: " + lLoop.First.Value.Start + " Last: " + lLoop.Last.Value.End);
            while (true)
            {
                // The end test is tried only when the chain's head start meets its tail end. The
                // reader's position is saved, and a true "shouldbetrue" bit followed by a false
                // "is curve type" bit ends the loop. In every other case the reader goes back to
                // the saved position, so those bits are read again as the start of the next curve.
                if (pointComparer.Equals(lLoop.First.Value.Start, lLoop.Last.Value.End))
                {
                    uint loopPreRead = prcReader.GetBitPosition();
                    if(prcReader.ReadBoolean("shouldbetrue"))
                    {
                        if(!prcReader.ReadBoolean("is curve type"))
                        {
                            // Steps back one bit, past only the second flag. The first flag stays
                            // consumed, and ReadCompressedEntityType after the loop starts at the
                            // second flag bit.
                            prcReader.PositionToBit((int)prcReader.GetBitPosition() - 1);
                            break;
                        }
                    }
                    // Undoes the look-ahead, so the following curve read sees the stream exactly
                    // as it was.
                    prcReader.PositionToBit((int)loopPreRead);
                }
                try {
                    APRCCompressedCurve current = PRCRefOrCompressedCurve.Read(prcReader, pBodyData, loop.OrientationOfLoopWithSurface, false).Curve;
                    // A null curve adds nothing, and the loop goes back to the closure test.
                    if (current == null)
                        continue;
                    // Four cases are tried in order: append as is, prepend as is, append reversed
                    // (its end meets the tail end), prepend reversed (its start meets the head
                    // start). For example, a tail ending at P and a curve running from Q to P is
                    // reversed to run from P to Q and appended.
                    if (pointComparer.Equals(current.Start, lLoop.Last.Value.End))
                        lLoop.AddLast(current);
                    else if (pointComparer.Equals(current.End, lLoop.First.Value.Start))
                        lLoop.AddFirst(current);
                    else if (pointComparer.Equals(current.End, lLoop.Last.Value.End))
                        lLoop.AddLast(current.GetReversedClone());
                    else if (pointComparer.Equals(current.Start, lLoop.First.Value.Start))
                        lLoop.AddFirst(current.GetReversedClone());
                    else if(pointComparer.Equals(current.Start, current.End))
                    {
                        // A closed curve with no match at the chain's outer ends is placed after
                        // the first curve or before the last curve if one of those inner ends
                        // matches its point.
                        if (pointComparer.Equals(current.Start, lLoop.First.Value.End))
                            lLoop.AddAfter(lLoop.First, current);
                        else if (pointComparer.Equals(current.Start, lLoop.Last.Value.Start))
                            lLoop.AddBefore(lLoop.Last, current);
                        else
                        {
                            prcReader.WriteString("curve doesn't match current loop ends");
                            lLoop.AddLast(current);
                        }
                    }
                    else
                    {
                        // A curve that matches no end is still appended, so no data is lost. The
                        // loop may then not be continuous.
                        prcReader.WriteString("curve doesn't match current loop ends");
                        lLoop.AddLast(current);
                    }
                    prcReader.WriteString("First: " + lLoop.First.Value.Start + " Last: " + lLoop.Last.Value.End);
                }
                catch (Exception e)
                {
                    // Balances the Indent made at the start before rethrowing, so the reader's
                    // nesting stays consistent for the caller.
                    prcReader.WriteString("anafacetrimloop: " + e.Message);
                    prcReader.Dedent("AnaFaceTrimLoop");
                    throw;
                }
            }
            prcReader.WriteString("loop complete");
            // Read after the curves. The value is expected to be NewLoop or EndLoop.
            loop.Type = prcReader.ReadCompressedEntityType();
            prcReader.WriteString("Type: " + loop.Type);
            loop.Curves = new List<APRCCompressedCurve>(lLoop);

            // A loop made of one line whose start and end meet within tolerance is flagged as a
            // degenerate vertex loop.
            if(firstCurve is PRCCompressedLine && lLoop.Count == 1)
            {
                if(pointComparer.Equals(firstCurve.Start, firstCurve.End))
                {
                    loop.IsVertexLoop = true;
                }
            }
            prcReader.Dedent("AnaFaceTrimLoop");
            return loop;
        }
        /// <summary>
        /// Each curve's last point equals the next curve's first point, so it is dropped. Curves
        /// with 3 and 4 points give 2 + 3 = 5 loop points. Every curve must give at least one
        /// point, or GetRange gets a count of -1.
        /// </summary>
        internal List<BBVector3> GetPoints()
        {
            List<BBVector3> loopPoints = new List<BBVector3>();
            foreach(APRCCompressedCurve c in Curves)
            {
                List<BBVector3> curvePoints = c.GetPoints();
                loopPoints.AddRange(curvePoints.GetRange(0, curvePoints.Count - 1));
            }
            return loopPoints;
        }

        /// <summary>
        /// The same joint dropping as the position version, applied to mesh vertex indices from the
        /// curves.
        /// </summary>
        internal List<int> GetPoints(MeshInformation pMeshInfo)
        {
            List<int> loopIndexes = new List<int>();
            foreach (APRCCompressedCurve c in Curves)
            {
                List<int> curveIndexes = c.GetPoints(pMeshInfo);
                loopIndexes.AddRange(curveIndexes.GetRange(0, curveIndexes.Count - 1));
            }
            return loopIndexes;
        }

        internal bool EvaluateIsVertexLoop()
        {
            return IsVertexLoop;
        }
        public class LoopPointComparer : EqualityComparer<BBVector3>
        {
            private double m_fTolerance;
            private PRCReader reader;
            public LoopPointComparer(double pTolerance, PRCReader prcReader)
            {
                reader = prcReader;
                m_fTolerance = pTolerance;
            }
            /// <summary>
            /// Strict less-than: a distance exactly equal to the tolerance counts as different. The
            /// test is not transitive along a chain of points.
            /// </summary>
            public override bool Equals(BBVector3 a, BBVector3 b)
            {
                double length = (a - b).Length();
                reader.WriteString("length: " + length + " <? " + m_fTolerance);
                return length < m_fTolerance;
            }

            public override int GetHashCode(BBVector3 obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
