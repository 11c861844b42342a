/*
 * Builds one closed trim loop of a face by reading curves and chaining them end to start, with
 * endpoints compared within the body's tolerance. Read decides where each new curve goes and flips
 * it when its direction runs against the chain. It stops only when the chain closes and the
 * following flag bits announce no further curve, and the loop's entity type is read last.
 * GetPoints and GetIndices then walk the ordered curves, dropping each curve's last entry so
 * shared corners appear once. LoopPointComparer supplies the tolerance test and logs every
 * comparison to the reader.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Types.Geometry.Exceptions;
using Mirilix.NORTEVEX.PRC.Types.Misc;
using Mirilix.NORTEVEX.PRC.Exception;
using Mirilix.Core.Utilities;
using Mirilix.NORTEVEX.PRC.Types.Misc.FileStructure;


namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    public class PRCAnaFaceTrimLoop
    {
        private bool m_oOrientationOfLoopWithSurface;
        public bool OrientationOfLoopWithSurface
        {
            get
            {
                return m_oOrientationOfLoopWithSurface;
            }
            private set
            {
                m_oOrientationOfLoopWithSurface = value;
            }
        }
        /// <summary>
        /// Ordered so that each curve's end meets the next curve's start, as far as Read could
        /// place them. The list is null until Read fills it.
        /// </summary>
        private List<APRCCompressedCurve> m_oCurves;
        public List<APRCCompressedCurve> Curves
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
        private uint m_iType;
        public uint Type
        {
            get
            {
                return m_iType;
            }
            private set
            {
                m_iType = value;
            }
        }
        /// <summary>
        /// True only for a loop made of a single line whose start and end coincide within
        /// tolerance, as decided at the end of Read.
        /// </summary>
        private bool m_bIsVertexLoop;
        public bool IsVertexLoop
        {
            get
            {
                return (m_bIsVertexLoop);
            }
            private set
            {
                m_bIsVertexLoop = value;
            }
        }
        private bool m_bShouldBeTrue;
        public bool ShouldBeTrue
        {
            get
            {
                return m_bShouldBeTrue;
            }
            private set
            {
                m_bShouldBeTrue = value;
            }
        }
        private BBVector3 m_oMinCorner;
        public BBVector3 MinCorner
        {
            get
            {
                return m_oMinCorner;
            }
            private set
            {
                m_oMinCorner = value;
            }
        }
        private BBVector3 m_oMaxCorner;
        public BBVector3 MaxCorner
        {
            get
            {
                return m_oMaxCorner;
            }
            private set
            {
                m_oMaxCorner = value;
            }
        }

        public PRCAnaFaceTrimLoop()
        {
            OrientationOfLoopWithSurface = false;
            Curves = null;
            // Placeholder type that is overwritten with the entity type read after the last curve.
            Type = (uint)EPRCType.ePRCType_Crv_Cplx;
            IsVertexLoop = false;
        }
        /// <summary>
        /// Reads curves until the chain closes and the next flags say no further curve follows,
        /// then reads the loop's entity type. A read exception is logged and passed on to the
        /// caller.
        /// </summary>
        internal static PRCAnaFaceTrimLoop Read(PRCReader pPrcReader, TopoBodyData pBodyData, bool pHasStartEnd)
        {
            pPrcReader.Indent("AnaFaceTrimLoop");

            PRCAnaFaceTrimLoop prcAnaFaceTrimLoop = new PRCAnaFaceTrimLoop();

            // The tolerance comes from the body data, so every endpoint match in this loop uses
            // one distance threshold.
            LoopPointComparer loopPointComparer = new LoopPointComparer(pBodyData.Tolerance, pPrcReader);

            // Read once and passed to every curve read in this loop.
            prcAnaFaceTrimLoop.OrientationOfLoopWithSurface = pPrcReader.ReadBoolean("OrientationOfLoopWithSurface");

            LinkedList<APRCCompressedCurve> loopCurves = new LinkedList<APRCCompressedCurve>();

            // The first curve seeds the chain and is kept in newCurve for the vertex-loop test
            // after the loop.
            APRCCompressedCurve newCurve = PRCRefOrCompressedCurve.Read(pPrcReader, pBodyData, prcAnaFaceTrimLoop.OrientationOfLoopWithSurface).Curve;
            loopCurves.AddFirst(newCurve);
            pPrcReader.WriteString("First: " + loopCurves.First.Value.Start + " Last: " + loopCurves.Last.Value.End);
            // Each pass first checks whether the chain is closed. Only a closed chain lets the
            // stream end the loop; otherwise another curve is read unconditionally.
            while (true)
            {
                // loop curves need to connect, if they don't, there should be a stopping criteria
                if (loopPointComparer.Equals(loopCurves.First.Value.Start, loopCurves.Last.Value.End))
                {
                    //we've got a loop / could be open if created by x3d

                    uint position = pPrcReader.GetBitPosition();

                    // The bit position saved just above lets this look-ahead be undone. A true
                    // flag followed by a false second flag ends the loop. Any other combination
                    // rewinds to the saved position, so the next curve read starts on the same
                    // bits.
                    if (pPrcReader.ReadBoolean("shouldbetrue"))
                    {
                        if (!pPrcReader.ReadBoolean("is curve type"))
                        {
                            // Rewinds one bit, so the second flag stays in the stream and the
                            // entity-type read after the loop starts on it.
                            pPrcReader.PositionToBit((int)pPrcReader.GetBitPosition() - 1);
                            break; //break out of the loop
                        }

                    }

                    // Restores the position so the peeked flags are read again as part of the next
                    // curve.
                    pPrcReader.PositionToBit((int)position);
                }

                try
                {
                    // A null curve leaves the chain unchanged and the loop reads on.
                    APRCCompressedCurve tempCurve = PRCRefOrCompressedCurve.Read(pPrcReader, pBodyData, prcAnaFaceTrimLoop.OrientationOfLoopWithSurface).Curve;

                    if (tempCurve != null)
                    {
                        // Tests run in this order: extend the tail, extend the head, then the
                        // reversed cases. Example: for a chain running from A to C, a curve from D
                        // to C fails the first two tests, but its end meets the tail end C, so its
                        // reversed clone from C to D is appended.
                        if (loopPointComparer.Equals(tempCurve.Start, loopCurves.Last.Value.End))
                        {
                            loopCurves.AddLast(tempCurve);
                        }
                        else if (loopPointComparer.Equals(tempCurve.End, loopCurves.First.Value.Start))
                        {
                            loopCurves.AddFirst(tempCurve);
                        }
                        else if (loopPointComparer.Equals(tempCurve.End, loopCurves.Last.Value.End))
                        {
                            loopCurves.AddLast(tempCurve.GetReversedClone());
                        }
                        else if (loopPointComparer.Equals(tempCurve.Start, loopCurves.First.Value.Start))
                        {
                            loopCurves.AddFirst(tempCurve.GetReversedClone());
                        }
                        else if (loopPointComparer.Equals(tempCurve.Start, tempCurve.End))
                        {
                            //closed curve
                            if (loopPointComparer.Equals(tempCurve.Start, loopCurves.First.Value.End))
                            {
                                // A closed curve that touches the end of the first curve is
                                // inserted right after it, so the joints on both sides stay
                                // matched.
                                loopCurves.AddAfter(loopCurves.First, tempCurve);
                            }
                            else if (loopPointComparer.Equals(tempCurve.Start, loopCurves.Last.Value.Start))
                            {
                                // Likewise, a closed curve touching the start of the last curve
                                // goes just before it.
                                loopCurves.AddBefore(loopCurves.Last, tempCurve);
                            }
                            else
                            {
                                pPrcReader.WriteString("curve doesn't match current loop ends");
                                // A closed curve that fits nowhere is still kept by appending it
                                // to the tail, so the curve is not lost.
                                loopCurves.AddLast(tempCurve);
                            }
                        }
                        else
                        {
                            pPrcReader.WriteString("curve doesn't match current loop ends");
                            loopCurves.AddLast(tempCurve);
                        }

                        pPrcReader.WriteString("First: " + loopCurves.First.Value.Start + " Last: " + loopCurves.Last.Value.End);
                    }
                }
                catch (System.Exception e)
                {
                    // Closes the log indentation opened by this method before rethrowing, so the
                    // log stays balanced.
                    pPrcReader.WriteString("anafacetrimloop: " + e.Message);
                    pPrcReader.Dedent("AnaFaceTrimLoop");
                    throw;
                }
            }

            pPrcReader.WriteString("loop complete");
            prcAnaFaceTrimLoop.Type = pPrcReader.ReadCompressedEntityType();

            pPrcReader.WriteString("Type: " + prcAnaFaceTrimLoop.Type);

            // The linked list allowed inserts at the head, the tail and next to an end; its final
            // order is copied into a List.
            prcAnaFaceTrimLoop.Curves = new List<APRCCompressedCurve>(loopCurves);

            // Vertex loop: exactly one curve, a line, whose two ends match within tolerance, so
            // the loop collapses to a point.
            if (newCurve is PRCCompressedLine)
            {
                if (loopCurves.Count == 1)
                {
                    if (loopPointComparer.Equals(newCurve.Start, newCurve.End))
                    {
                        prcAnaFaceTrimLoop.IsVertexLoop = true;
                    }
                }
            }

            pPrcReader.Dedent("AnaFaceTrimLoop");
            return prcAnaFaceTrimLoop;
        }
        /// <summary>
        /// Concatenates each curve's points minus its last one, because that point repeats the next
        /// curve's first. Example: curves A,B,C and C,D,A give A,B,C,D. Each curve must return at
        /// least one point, since a count of zero makes GetRange throw.
        /// </summary>
        internal List<BBVector3> GetPoints()
        {
            List<BBVector3> points = new List<BBVector3>();

            foreach (APRCCompressedCurve loopCurve in Curves)
            {
                List<BBVector3> curvePoints = loopCurve.GetPoints();

                points.AddRange(curvePoints.GetRange(0, curvePoints.Count - 1));
            }
            return points;
        }
        /// <summary>
        /// Mirrors GetPoints on mesh indices, dropping each curve's last index for the same reason.
        /// Each curve must likewise return at least one index.
        /// </summary>
        internal List<Int32> GetIndices(MeshInformation meshInfo)
        {
            List<Int32> indices = new List<Int32>();

            foreach (APRCCompressedCurve loopCurve in Curves)
            {
                List<Int32> curveIndices = loopCurve.GetIndices(meshInfo);

                indices.AddRange(curveIndices.GetRange(0, curveIndices.Count - 1));
            }

            return indices;
        }

        internal bool IsVertexLoopLoop()
        {
            return IsVertexLoop;
        }
        /// <summary>
        /// Endpoint equality within a fixed distance. Every comparison is also written to the
        /// reader's log.
        /// </summary>
        public class LoopPointComparer : EqualityComparer<BBVector3>
        {
            private double m_dTolerance = 0d;
            private PRCReader reader;

            public LoopPointComparer(double pTolerance, PRCReader prcReader)
            {
                reader = prcReader;
                this.m_dTolerance = pTolerance;
            }

            public override bool Equals(BBVector3 a, BBVector3 b)
            {
                BBVector3 vectorDifference = a - b;

                // get length/magnitude of the vector
                double distance = vectorDifference.Length();

                reader.WriteString("length: " +  distance + " <? " + m_dTolerance);

                // The comparison is strict, so a distance equal to the tolerance is not a match,
                // and with zero tolerance even identical points differ. Example: with a tolerance
                // of 0.001, a difference of (0.0003, 0.0004, 0) has length 0.0005 and matches.
                return distance < m_dTolerance;
            }


            public override int GetHashCode(BBVector3 obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
