/*
 * Holds a band of parameter values around a center line, in V when the flag is set and in U
 * otherwise, along with a set of loop nodes. FitsInBucket tests whether a value belongs to the
 * band. GetCrossingPoints treats each stored node and its successor as an edge and returns the UV
 * points where such edges cross the line at CenterValue, skipping touches and counting a run along
 * the line once.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Util._3D.ParameterizedLoops
{
    public class LoopBucket
    {
        /// <summary>
        /// True makes CenterValue a V value and the test line horizontal; false makes it a U value
        /// and the line vertical.
        /// </summary>
        private bool m_bChangesInV;

        public double UpperLimit {
            get { return m_fUpperLimit; }
            private set { m_fUpperLimit = value; }
        }
        private double m_fUpperLimit;

        public double LowerLimit {
            get { return m_fLowerLimit; }
            private set { m_fLowerLimit = value; }
        }
        private double m_fLowerLimit;

        public double CenterValue {
            get { return m_fCenterValue; }
            private set { m_fCenterValue = value; }
        }
        private double m_fCenterValue;

        public HashSet<LinkedListNode<int>> Items {
            get { return m_oItems; }
            private set { m_oItems = value; }
        }
        private HashSet<LinkedListNode<int>> m_oItems;
        
        public LoopBucket(double pCenterValue, double pLowerLimit, double pUpperLimit, bool pChangesInV)
        {
            CenterValue = pCenterValue;
            UpperLimit = pUpperLimit;
            LowerLimit = pLowerLimit;
            Items = new HashSet<LinkedListNode<int>>();
            m_bChangesInV = pChangesInV;
        }

        public override string ToString()
        {
            return "LoopBucket[" + Items.Count + "] " + LowerLimit + " < " + CenterValue + " < " + UpperLimit;
        }

        /// <summary>
        /// A value fits if it lies strictly inside the limits or equals either limit within
        /// DoubleComparer.Precision; with limits 0.2 and 0.4, both 0.3 and 0.4 fit.
        /// </summary>
        public bool FitsInBucket(double pValue)
        {
            if (pValue < UpperLimit &&
                pValue > LowerLimit)
                return true;
            if (DoubleComparer.Equals(pValue, UpperLimit, DoubleComparer.Precision) ||
                DoubleComparer.Equals(pValue, LowerLimit, DoubleComparer.Precision))
                return true;
            return false;
        }

        /// <summary>
        /// Items is a set, so adding the same node again has no effect.
        /// </summary>
        internal void AddItem(LinkedListNode<int> item)
        {
            Items.Add(item);
        }
        
        public List<UVPair> GetCrossingPoints(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints) {
            if (m_bChangesInV)
                return GetCrossingPointsV(pLoopSet, pTotalPoints);
            return GetCrossingPointsU(pLoopSet, pTotalPoints);
        }

        /// <summary>
        /// The test line runs along V at U = CenterValue, seven units past the loop set's V limits
        /// on each side. For each node c, d is the point of the node after it, and previous is
        /// found by stepping back past nodes on the line, stopping if the walk returns to c.
        /// </summary>
        private List<UVPair> GetCrossingPointsU(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            List<UVPair> retVal = new List<UVPair>();

            //list of segments that are on either side of the isometric, but we need to consider points directly
            //  on the isometric
            UVPair p1 = new UVPair(CenterValue, pLoopSet.LowerLimitV - 7);
            UVPair p2 = new UVPair(CenterValue, pLoopSet.UpperLimitV + 7);
            DoubleComparer comparer = new DoubleComparer(1e+11f);
            foreach (LinkedListNode<int> listItem in Items)
            {
                UVPair c = pTotalPoints[listItem.Value].UV;
                UVPair d = pTotalPoints[MeshBuilder.advanceNode(listItem).Value].UV;
                LinkedListNode<int> previousNode = MeshBuilder.retreatNode(listItem);
                while (previousNode != listItem && comparer.Equals(pTotalPoints[previousNode.Value].UV.U, CenterValue))
                    previousNode = MeshBuilder.retreatNode(previousNode);
                UVPair previous = pTotalPoints[previousNode.Value].UV;
                
                // The edge counts only if d is strictly on the other side. A c on the line is
                // judged by the nearest earlier node off the line, so a run of points along the
                // line is counted once.
                bool significantSegment = (
                    (c.U < CenterValue || (comparer.Equals(c.U, CenterValue) && !comparer.Equals(previous.U, CenterValue))) &&
                    (d.U > CenterValue && !comparer.Equals(d.U, CenterValue)))
                    ||
                    ((c.U > CenterValue || (comparer.Equals(c.U, CenterValue) && !comparer.Equals(previous.U, CenterValue))) &&
                    (d.U < CenterValue && !comparer.Equals(d.U, CenterValue)));

                // Trace at CenterValue 0.5 with nodes at U 0.3, 0.5, 0.5, 0.7, all in Items: the
                // 0.3 node and the first 0.5 node fail because each d lies on the line. The second
                // 0.5 node walks back to 0.3 and has d 0.7, so the run gives one crossing.
                if (!significantSegment)
                    continue;
                // A c on the line whose d heads back to the side previous came from is a touch. At
                // CenterValue 0.5, previous 0.3, c 0.5 and d 0.2 give (0.2 - 0.5) * (0.5 - 0.3) <
                // 0, so it is skipped; with d 0.7 the product is positive and the crossing counts.
                if (comparer.Equals(c.U, CenterValue) && (d.U - c.U) * (c.U - previous.U) < 0)
                    continue;
                UVPair intercept = new UVPair();
                UVPair.LinesCross(p1, p2, c, d, false, out intercept);
                retVal.Add(intercept);
            }
            return retVal;
        }



        /// <summary>
        /// Mirror of GetCrossingPointsU with U and V swapped: the line is horizontal at V =
        /// CenterValue across the U limits widened by seven, and the same on-line, touch and run
        /// rules apply to V.
        /// </summary>
        private List<UVPair> GetCrossingPointsV(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            List<UVPair> retVal = new List<UVPair>();

            //list of segments that are on either side of the isometric, but we need to consider points directly
            //  on the isometric
            UVPair p1 = new UVPair(pLoopSet.LowerLimitU - 7, CenterValue);
            UVPair p2 = new UVPair(pLoopSet.UpperLimitU + 7, CenterValue);
            DoubleComparer comparer = new DoubleComparer(1e+11f);
            foreach (LinkedListNode<int> listItem in Items)
            {
                UVPair c = pTotalPoints[listItem.Value].UV;
                UVPair d = pTotalPoints[MeshBuilder.advanceNode(listItem).Value].UV;
                LinkedListNode<int> previousNode = MeshBuilder.retreatNode(listItem);
                while (previousNode != listItem && comparer.Equals(pTotalPoints[previousNode.Value].UV.V, CenterValue))
                    previousNode = MeshBuilder.retreatNode(previousNode);
                UVPair previous = pTotalPoints[previousNode.Value].UV;
                
                bool significantSegment = (
                    (c.V < CenterValue || (comparer.Equals(c.V, CenterValue) && !comparer.Equals(previous.V, CenterValue))) &&
                    (d.V > CenterValue && !comparer.Equals(d.V, CenterValue)))
                    ||
                    ((c.V > CenterValue || (comparer.Equals(c.V, CenterValue) && !comparer.Equals(previous.V, CenterValue))) &&
                    (d.V < CenterValue && !comparer.Equals(d.V, CenterValue)));

                if (!significantSegment)
                    continue;
                if (comparer.Equals(c.V, CenterValue) && (d.V - c.V) * (c.V - previous.V) < 0)
                    continue;
                UVPair intercept = new UVPair();
                UVPair.LinesCross(p1, p2, c, d, false, out intercept);
                retVal.Add(intercept);
            }
            return retVal;
        }
    }
}
