/*
 * Gathers loop nodes for one band of a parameter range and finds where the loop edges starting at
 * them cross the band's center line. GetCrossingPoints chooses the line from the flag given at
 * construction: true tests the line V = CenterValue, false the line U = CenterValue. Each node's
 * edge runs to the node from MeshBuilder.advanceNode. Its "before" point is the nearest earlier
 * node off the line.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    public class LoopBucket
    {
        /// <summary>
        /// True means the bucket's values vary in V, so crossings are sought on a line of constant
        /// V.
        /// </summary>
        private bool m_bChangesInV;

        public double UpperLimit { get; private set; }
        public double LowerLimit { get; private set; }
        public double CenterValue { get; private set; }
        /// <summary>
        /// A set, so adding the same node twice keeps one entry; LinkedListNode is compared by
        /// reference.
        /// </summary>
        public HashSet<LinkedListNode<int>> Items { get; private set; }

        public LoopBucket(double pCenterValue, double pLowerLimit, double pUpperLimit, bool pChangesInV)
        {
            this.CenterValue = pCenterValue;
            this.UpperLimit = pUpperLimit;
            this.LowerLimit = pLowerLimit;
            this.Items = new HashSet<LinkedListNode<int>>();
            this.m_bChangesInV = pChangesInV;
        }

        public override string ToString()
        {
            return "LoopBucket[" + this.Items.Count + "] " + this.LowerLimit +
                " < " + this.CenterValue + " < " + this.UpperLimit;
        }

        /// <summary>
        /// With limits 0.2 and 0.4, the value 0.3 passes the first test and 0.4 passes the second,
        /// while 0.5 fails both.
        /// </summary>
        public bool FitsInBucket(double pValue)
        {
            if (pValue < this.UpperLimit && pValue > this.LowerLimit)
            {
                return true;
            }
            if (DoubleComparer.Equals(pValue, this.UpperLimit, DoubleComparer.Precision) ||
                DoubleComparer.Equals(pValue, this.LowerLimit, DoubleComparer.Precision))
            {
                return true;
            }
            return false;
        }

        internal void AddNode(LinkedListNode<int> pNode)
        {
            this.Items.Add(pNode);
        }

        public List<BBVector2> GetCrossingPoints(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            if (m_bChangesInV)
            {
                return GetCrossingPoints_U(pLoopSet, pTotalPoints);
            }
            return GetCrossingPoints_V(pLoopSet, pTotalPoints);
        }

        private List<BBVector2> GetCrossingPoints_V(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            List<BBVector2> result = new List<BBVector2>();

            // The line reaches 7.0 past each V limit of the loop set, so it spans the loop set's
            // whole V range.
            BBVector2 origin = new BBVector2(this.CenterValue, pLoopSet.LowerLimitV - 7.0);
            BBVector2 end = new BBVector2(this.CenterValue, pLoopSet.UpperLimitV + 7.0);

            DoubleComparer comparer = new DoubleComparer();

            // One intersection is added for each node that qualifies. The result follows the set's
            // enumeration order, not sorted order.
            foreach (var node in this.Items)
            {
                var current = pTotalPoints[node.Value].UV;
                var after = pTotalPoints[MeshBuilder.advanceNode(node).Value].UV;
                // The walk also stops if it returns to the node itself, which happens when every
                // node it reaches lies on the line.
                var beforeNode = MeshBuilder.retreatNode(node);
                while (beforeNode != node && comparer.Equals(pTotalPoints[beforeNode.Value].UV.X, this.CenterValue))
                {
                    beforeNode = MeshBuilder.retreatNode(beforeNode);
                }
                var before = pTotalPoints[beforeNode.Value].UV;

                // An edge counts when it goes from below the center to strictly above, or from
                // above to strictly below. A start exactly on the line is judged by the nearest
                // earlier node off the line, so a run of nodes along the line counts once.
                if ((current.X < this.CenterValue ||
                    (comparer.Equals(current.X, this.CenterValue) && !comparer.Equals(before.X, this.CenterValue)))
                    && (after.X > this.CenterValue && !comparer.Equals(after.X, this.CenterValue)) ||
                    (current.X > this.CenterValue ||
                    (comparer.Equals(current.X, this.CenterValue) && !comparer.Equals(before.X, this.CenterValue)))
                    && (after.X < this.CenterValue && !comparer.Equals(after.X, this.CenterValue)))
                {
                    // A start on the line is skipped when the U steps in and out have opposite
                    // signs, meaning the loop touches the line and turns back. For example, with
                    // the center at 0.5, before 0.4, current 0.5 and after 0.4 give (-0.1)(0.1) <
                    // 0.
                    if (!comparer.Equals(current.X, this.CenterValue) || !((after.X - current.X) * (current.X - before.X) < 0))
                    {
                        BBVector2 intPoint;
                        BBVector2.LinesCross(origin, end, current, after, false, out intPoint);

                        result.Add(intPoint);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors GetCrossingPoints_V with the axes swapped: the line is V = CenterValue, reaching
        /// 7.0 past the U limits, and every test uses Y.
        /// </summary>
        private List<BBVector2> GetCrossingPoints_U(ParameterizedLoopSet pLoopSet, List<PositionNormalUV> pTotalPoints)
        {
            List<BBVector2> result = new List<BBVector2>();

            BBVector2 origin = new BBVector2(pLoopSet.LowerLimitU - 7.0, this.CenterValue);
            BBVector2 end = new BBVector2(pLoopSet.UpperLimitU + 7.0, this.CenterValue);

            DoubleComparer comparer = new DoubleComparer();

            foreach (var node in this.Items)
            {
                var current = pTotalPoints[node.Value].UV;
                var after = pTotalPoints[MeshBuilder.advanceNode(node).Value].UV;
                var beforeNode = MeshBuilder.retreatNode(node);
                while (beforeNode != node && comparer.Equals(pTotalPoints[beforeNode.Value].UV.Y, this.CenterValue))
                {
                    beforeNode = MeshBuilder.retreatNode(beforeNode);
                }
                var before = pTotalPoints[beforeNode.Value].UV;

                if ((current.Y < this.CenterValue ||
                    (comparer.Equals(current.Y, this.CenterValue) && !comparer.Equals(before.Y, this.CenterValue)))
                    && (after.Y > this.CenterValue && !comparer.Equals(after.Y, this.CenterValue)) ||
                    (current.Y > this.CenterValue ||
                    (comparer.Equals(current.Y, this.CenterValue) && !comparer.Equals(before.Y, this.CenterValue)))
                    && (after.Y < this.CenterValue && !comparer.Equals(after.Y, this.CenterValue)))
                {
                    if (!comparer.Equals(current.Y, this.CenterValue) || !((after.Y - current.Y) * (current.Y - before.Y) < 0))
                    {
                        BBVector2 intPoint;
                        BBVector2.LinesCross(origin, end, current, after, false, out intPoint);

                        result.Add(intPoint);
                    }
                }
            }

            return result;
        }
    }
}
