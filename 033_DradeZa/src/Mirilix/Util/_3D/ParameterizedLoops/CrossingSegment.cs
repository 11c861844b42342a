/*
 * Builds a two-vertex connector where the loop edge from a previous point to a new one wraps
 * across a periodic seam in U or V. The untyped constructor picks the axis from the size of the
 * jump. Either init routine shifts the new point by one period, intersects the edge with the seam,
 * and interpolates 3D position at that fraction. It then adds two vertices to the loop set: one on
 * the seam beside the previous point, then a copy on the opposite seam value beside the new point.
 */
using System;

namespace Mirilix.Util._3D.ParameterizedLoops
{
    /// <summary>
    /// Crossing segments are intended to be used as a connector between
    /// two points that had to move across the seam.
    /// </summary>
    public class CrossingSegment : ALoopSegment
    {
        public enum CrossingType { U_Crossing = 0, V_Crossing = 1, Neither = 2};
        private CrossingType m_oType;
        
        public CrossingType Type {
            get { return m_oType; }
            private set {m_oType = value;} 
        }

        /// <summary>
        /// Type Neither matches neither branch, so such a segment gets no vertices and its list
        /// stays empty.
        /// </summary>
        public CrossingSegment(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop, CrossingType pType) 
            : base(pLoop)
        {
            Type = pType;
            if (pType == CrossingType.U_Crossing)
                initUCrossing(pIndex, pPreviousIndex, pLoop);
            else if (pType == CrossingType.V_Crossing)
                initVCrossing(pIndex, pPreviousIndex, pLoop);
        }

        public CrossingSegment(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
            : base(pLoop)
        {
            int newPoint = pPreviousIndex;
            int lastPoint = pIndex;
            var loopSet = pLoop.LoopSet;

            UVPair v1, v2;
            v1 = loopSet.Points[newPoint].UV;
            v2 = loopSet.Points[lastPoint].UV;

            // A U jump of more than half the period counts as a wrap: with LengthU 1, U values 0.9
            // and 0.1 differ by 0.8 > 0.5. Every other case is treated as a V crossing without
            // checking V.
            if (Math.Abs(v1.U - v2.U) > loopSet.Mesher.LengthU / 2.0)
            {
                //Edge crosses u seam, so we want an edge segment
                Type = CrossingType.U_Crossing;
                initUCrossing(pIndex, pPreviousIndex, pLoop);
            }
            else
            {
                Type = CrossingType.V_Crossing;
                initVCrossing(pIndex, pPreviousIndex, pLoop);
            }
        }

        /// <summary>
        /// Example with LowerLimitU 0 and LengthU 1: previous UV (0.9, 0.2), new (0.1, 0.6). The
        /// new U is below 0.5, so it shifts to 1.1, the seam is at 1.0 and the copy goes to 0. The
        /// edge meets U 1.0 at V 0.4 with alpha (1.0 - 0.9) / (1.1 - 0.9) = 0.5, giving vertices
        /// (1.0, 0.4) then (0, 0.4).
        /// </summary>
        private void initUCrossing(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
        {
            int lastPoint = pPreviousIndex;
            int newPoint = pIndex;
            var loopSet = pLoop.LoopSet;
            
            UVPair v1, v2;
            v1 = loopSet.Points[lastPoint].UV;
            v2 = loopSet.Points[newPoint].UV;
            //If the points cross the edge, that means someone continued past the edge
            //  So the asymptote was moved to [lower, upper]
            //  Now we want the old asymptote for proper calculations
            if (!loopSet.LimitUFinalized)
                loopSet.FinalizeLimitU();
                
            double alpha;
            double asymptote;
            double onSeam;
            // The half-period test tells which side of the range the new point is on; shifting it
            // a whole period puts both ends on one side of the seam, so the edge becomes a short
            // straight line.
            if (v2.U < loopSet.LowerLimitU + loopSet.Mesher.LengthU / 2.0)
            {
                //shifting up to the seam
                v2.U += loopSet.Mesher.LengthU;
                asymptote = loopSet.LowerLimitU + loopSet.Mesher.LengthU;
                onSeam = loopSet.LowerLimitU;
            }
            else
            {
                //shifting down to the seam
                v2.U -= loopSet.Mesher.LengthU;
                asymptote = loopSet.LowerLimitU;
                onSeam = loopSet.LowerLimitU + loopSet.Mesher.LengthU;
            }

            UVPair intercept = new UVPair();
            // The seam is a segment at U = asymptote from V -10 to 10; only intercept.V is used
            // later, since the new vertex's U is always the seam value.
            bool cross = UVPair.LinesCross(v1, v2, new UVPair(asymptote, -10.0), new UVPair(asymptote, 10.0), out intercept);
            
            // With no change in U the edge runs parallel to the seam, so the previous point's V is
            // used with alpha 0.
            if(loopSet.DC.Equals(v2.U - v1.U, 0.0)) {
                intercept.V = v1.V;
                alpha = 0.0;
            } else {
                // If the edge misses the seam, the end nearer the seam in U supplies V, and alpha
                // snaps to 0 or 1 so the position is that endpoint's.
                if (!cross)
                {
                    double x1 = Math.Abs(v1.U - asymptote);
                    double x2 = Math.Abs(v2.U - asymptote);
                    if (x1 < x2)
                    {
                        intercept.V = v1.V;
                        alpha = 0.0;
                    }
                    else
                    {
                        intercept.V = v2.V;
                        alpha = 1.0;
                    }
                }
                else
                {
                    alpha = (intercept.U - v1.U) / (v2.U - v1.U);
                }
            }

            PositionNormalUV newPoint1 = new PositionNormalUV(loopSet.Mesher.MeshInfo);
            newPoint1.UV = new UVPair(asymptote, intercept.V);
            //Position and Normal may not actually lay on the edge of the last patch, but should be VERY close
            newPoint1.Position = loopSet.Points[lastPoint].Position + alpha * (loopSet.Points[newPoint].Position - loopSet.Points[lastPoint].Position);
            newPoint1.Normal = loopSet.Mesher.GetNormal(newPoint1.Position);
            // The loop set's AddVertex returns the new point's index; the seam point beside the
            // previous point is added before its copy.
            m_oList.AddLast(loopSet.AddVertex(newPoint1));

            PositionNormalUV newPoint2 = new PositionNormalUV(newPoint1);
            // The copy takes the first vertex's data with U moved to the opposite seam value, so
            // both sides of the wrap share one V.
            newPoint2.UV.U = onSeam;
            m_oList.AddLast(loopSet.AddVertex(newPoint2));
        }

        /// <summary>
        /// Mirror of initUCrossing with U and V swapped: the seam is a segment at V = asymptote
        /// from U -10 to 10, and only intercept.U feeds the new vertex.
        /// </summary>
        private void initVCrossing(int pIndex, int pPreviousIndex, ParameterizedLoop pLoop)
        {
            int lastPoint = pPreviousIndex;
            int newPoint = pIndex;
            var loopSet = pLoop.LoopSet;

            UVPair v1, v2;
            v1 = loopSet.Points[lastPoint].UV;
            v2 = loopSet.Points[newPoint].UV;
            //If the points cross the edge, that means someone continued past the edge
            //  So the asymptote was moved to [lower, upper]
            //  Now we want the old asymptote for proper calculations
            if (!loopSet.LimitVFinalized)
                loopSet.FinalizeLimitV();

            double alpha;
            double asymptote;
            double onSeam;
            if (v2.V < loopSet.LowerLimitV + loopSet.Mesher.LengthV / 2.0)
            {
                //shifting up to the seam
                v2.V += loopSet.Mesher.LengthV;
                asymptote = loopSet.LowerLimitV + loopSet.Mesher.LengthV;
                onSeam = loopSet.LowerLimitV;
            }
            else
            {
                //shifting down to the seam
                v2.V -= loopSet.Mesher.LengthV;
                asymptote = loopSet.LowerLimitV;
                onSeam = loopSet.LowerLimitV + loopSet.Mesher.LengthV;
            }


            UVPair intercept = new UVPair();
            bool cross = UVPair.LinesCross(v1, v2, new UVPair(-10.0, asymptote), new UVPair(10.0, asymptote), out intercept);
            
            if(loopSet.DC.Equals(v2.V - v1.V, 0.0)) {
                intercept.U = v1.U;
                alpha = 0.0;
            } else {
                if (!cross)
                {
                    double y1 = Math.Abs(v1.V - asymptote);
                    double y2 = Math.Abs(v2.V - asymptote);
                    if (y1 < y2)
                    {
                        intercept.U = v1.U;
                        alpha = 0.0;
                    }
                    else
                    {
                        intercept.U = v2.U;
                        alpha = 1.0;
                    }
                }
                else
                {
                    alpha = (intercept.V - v1.V) / (v2.V - v1.V);
                }
            }

            PositionNormalUV newPoint1 = new PositionNormalUV(loopSet.Mesher.MeshInfo);
            newPoint1.UV = new UVPair(intercept.U, asymptote);
            newPoint1.Position = loopSet.Points[lastPoint].Position + alpha * (loopSet.Points[newPoint].Position - loopSet.Points[lastPoint].Position);
            // Here the normal is looked up from the new vertex's UV, not its position.
            newPoint1.Normal = loopSet.Mesher.GetNormal(newPoint1.UV);
            m_oList.AddLast(loopSet.AddVertex(newPoint1));

            PositionNormalUV newPoint2 = new PositionNormalUV(newPoint1);
            newPoint2.UV.V = onSeam;
            m_oList.AddLast(loopSet.AddVertex(newPoint2));
        }

        public override string ToString()
        {
            return "CrossingSegment[ " + m_oList.Count + "]<" + m_oList.First.Value + "-" + m_oList.Last.Value + ">";
        }
    }
}
