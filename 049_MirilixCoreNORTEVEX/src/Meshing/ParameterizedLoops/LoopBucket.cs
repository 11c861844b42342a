/*
 * Groups loop edges by a band of one UV coordinate and finds where they cross a probe line through
 * the band's center. A bucket holds a center value, a range and a set of point nodes. Each node
 * stands for the edge from that point to the point after it. GetCrossingPoints probes with a
 * vertical line at U = CenterValue, or a horizontal line at V = CenterValue for a V bucket. It
 * returns where the collected edges cross that line, reading UVs from the shared point list by
 * each node's index.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class LoopBucket
    {
        /// <summary>
        /// Chooses the probe direction: true gives a horizontal line of constant V, false a
        /// vertical line of constant U.
        /// </summary>
        bool m_obChangesInV;
        public LoopBucket(double pCenterValue, double pLowerLimit, double pUpperLimit, bool pChangesInV)
        {
            CenterValue = pCenterValue;
            UpperLimit = pUpperLimit;
            LowerLimit = pLowerLimit;
            Items = new HashSet<LinkedListNode<int>>();
            m_obChangesInV = pChangesInV;
        }

        public double UpperLimit { get; private set; }
        public double LowerLimit { get; private set; }
        public double CenterValue { get; private set; }
        /// <summary>
        /// A HashSet, so adding a node twice keeps one entry, and iteration order, and with it the
        /// order of returned crossings, is not sorted.
        /// </summary>
        public HashSet<LinkedListNode<int>> Items { get; private set; }

        public override string ToString()
        {
            return "LoopBucket[" + Items.Count + "] " + LowerLimit + " < " + CenterValue + " < " + UpperLimit;
        }

        /// <summary>
        /// Both limits count, within DoubleComparer.Precision: with limits 0 and 1, the values 0.5
        /// and 1.0 fit and 1.5 does not.
        /// </summary>
        public bool FitsInBucket(double pValue)
        {
            if (pValue < UpperLimit && pValue > LowerLimit)
            {
                return true;
            }
            else if (DoubleComparer.Equals(pValue, UpperLimit, DoubleComparer.Precision)
                || DoubleComparer.Equals(pValue, LowerLimit, DoubleComparer.Precision))
            {
                return true;
            }
            return false;
        }

        internal void AddNode(LinkedListNode<int> node)
        {
            Items.Add(node);
        }

        public List<BBVector2> GetCrossingPoints(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            if (m_obChangesInV)
            {
                return GetCrossingPoints_V(pLoopSet, pTotalPoints);
            }
            return GetCrossingPoints_U(pLoopSet, pTotalPoints);
        }

        private List<BBVector2> GetCrossingPoints_U(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            List<BBVector2> crossings = new List<BBVector2>();
            // The probe reaches 7.0 past the loop set's V limits at each end, so edges lying at
            // those limits still meet it.
            BBVector2 v3 = new BBVector2(CenterValue, pLoopSet.LowerLimitV - 7.0);
            BBVector2 v4 = new BBVector2(CenterValue, pLoopSet.UpperLimitV + 7.0);
            DoubleComparer dc = new DoubleComparer();
            foreach (var node in Items)
            {
                BBVector2 pnuv1 = pTotalPoints[node.Value].UV;
                // The edge tested runs from the node to the node after it.
                BBVector2 pnuv2 = pTotalPoints[MeshBuilder.advanceNode(node).Value].UV;
                // Steps back past points lying on the line to reach the nearest earlier point off
                // it; the search stops if it comes round to the node itself.
                LinkedListNode<int> prevU = MeshBuilder.retreatNode(node);
                while (prevU != node && dc.Equals(pTotalPoints[prevU.Value].UV.X, CenterValue))
                {
                    prevU = MeshBuilder.retreatNode(prevU);
                }
                BBVector2 pnuv3 = pTotalPoints[prevU.Value].UV;
                // The edge counts when its start is on one side and its end strictly on the other.
                // A start lying on the line is judged by the nearest earlier point off the line,
                // so a run of points along the line does not add a crossing at each point.
                if (
                    (
                        (pnuv1.X < CenterValue || (dc.Equals(pnuv1.X, CenterValue) && !dc.Equals(pnuv3.X, CenterValue))) && (pnuv2.X > CenterValue && !dc.Equals(pnuv2.X, CenterValue))
                    )
                    ||
                    (
                        (pnuv1.X > CenterValue || (dc.Equals(pnuv1.X, CenterValue) && !dc.Equals(pnuv3.X, CenterValue))) && (pnuv2.X < CenterValue && !dc.Equals(pnuv2.X, CenterValue))
                    )
                )
                {
                    // A start on the line whose neighbours lie on the same side is a touch, not a
                    // crossing. Previous X 1, start X 2 = center and end X 1 give (1-2)*(2-1) =
                    // -1, so the edge is skipped; end X 3 gives +1 and it counts.
                    if (dc.Equals(pnuv1.X, CenterValue) && (pnuv2.X - pnuv1.X) * (pnuv1.X - pnuv3.X) < 0)
                    {
                        continue;
                    }
                    BBVector2 cross = new BBVector2();
                    // The point where the probe meets the edge pnuv1-pnuv2 comes from LinesCross
                    // and is appended.
                    BBVector2.LinesCross(v3, v4, pnuv1, pnuv2, false, out cross);
                    crossings.Add(cross);
                }
            }
            return crossings;
        }

        private List<BBVector2> GetCrossingPoints_V(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            List<BBVector2> crossings = new List<BBVector2>();
            // Same test as the U case with X and Y swapped; the horizontal probe reaches 7.0
            // beyond the set's U limits at each end.
            BBVector2 v3 = new BBVector2(pLoopSet.LowerLimitU - 7.0, CenterValue);
            BBVector2 v4 = new BBVector2(pLoopSet.UpperLimitU + 7.0, CenterValue);
            DoubleComparer dc = new DoubleComparer();
            foreach (var node in Items)
            {
                BBVector2 pnuv1 = pTotalPoints[node.Value].UV;
                BBVector2 pnuv2 = pTotalPoints[MeshBuilder.advanceNode(node).Value].UV;
                // Nearest earlier point off the line, found as in the U case.
                LinkedListNode<int> prevV = MeshBuilder.retreatNode(node);
                while (prevV != node && dc.Equals(pTotalPoints[prevV.Value].UV.Y, CenterValue))
                {
                    prevV = MeshBuilder.retreatNode(prevV);
                }
                BBVector2 pnuv3 = pTotalPoints[prevV.Value].UV;
                if (
                    (
                        (pnuv1.Y < CenterValue || (dc.Equals(pnuv1.Y, CenterValue) && !dc.Equals(pnuv3.Y, CenterValue))) && (pnuv2.Y > CenterValue && !dc.Equals(pnuv2.Y, CenterValue))
                    )
                    ||
                    (
                        (pnuv1.Y > CenterValue || (dc.Equals(pnuv1.Y, CenterValue) && !dc.Equals(pnuv3.Y, CenterValue))) && (pnuv2.Y < CenterValue && !dc.Equals(pnuv2.Y, CenterValue))
                    )
                )
                {
                    // Skips a touch, where the loop meets the line and goes back to the side it
                    // came from.
                    if (dc.Equals(pnuv1.Y, CenterValue) && (pnuv2.Y - pnuv1.Y) * (pnuv1.Y - pnuv3.Y) < 0)
                    {
                        continue;
                    }
                    BBVector2 cross = new BBVector2();
                    BBVector2.LinesCross(v3, v4, pnuv1, pnuv2, false, out cross);
                    crossings.Add(cross);
                }
            }
            return crossings;
        }
    }
}
