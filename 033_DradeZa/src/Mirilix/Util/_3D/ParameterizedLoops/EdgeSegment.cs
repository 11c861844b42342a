/*
 * A loop segment that starts with two point indices and fills the gap between them. Each insert
 * goes right after a cursor that starts on the first index and then moves onto the new node, so
 * points added in order stay in order and the second index stays last. The two insert routines
 * turn converted points into new loop-set points pinned to one V or one U value and feed them
 * through that cursor.
 */
using System.Collections.Generic;

namespace Mirilix.Util._3D.ParameterizedLoops
{
    public class EdgeSegment : ALoopSegment
    {
        /// <summary>
        /// The node most recently inserted, or the first index before any insert.
        /// </summary>
        private LinkedListNode<int> current;

        public EdgeSegment(int pFirstIndex, int pLastIndex, ParameterizedLoop pLoop)
            : base(pLoop)
        {
            m_oList.AddLast(pFirstIndex);
            m_oList.AddLast(pLastIndex);
            current = m_oList.First;
        }
        
        /// <summary>
        /// Drops leading points while the first two run against the requested direction, then for
        /// every point but the last skips any with U outside the open range between the limits, and
        /// pins V to pValueOverride. pConvertedPoints is shortened in place. Increasing, U 0.9,
        /// 0.1, 0.3, 0.5, limits 0 and 1: 0.9 is dropped, 0.1 and 0.3 are inserted, and 0.5, being
        /// last, is not.
        /// </summary>
        public void InsertPointList_AlongU(List<PositionNormalUV> pConvertedPoints, bool pIncreasingValues, double pLowerLimit, double pUpperLimit, double pValueOverride)
        {
            //Filter out the edges
            if (pIncreasingValues)
                while (pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.U > pConvertedPoints[1].UV.U)
                    pConvertedPoints.RemoveAt(0);
            else
                while (pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.U < pConvertedPoints[1].UV.U)
                    pConvertedPoints.RemoveAt(0);

            for (int i = 0; i < pConvertedPoints.Count - 1; i++) {
                if (pConvertedPoints[i].UV.U <= pLowerLimit ||
                    pConvertedPoints[i].UV.U >= pUpperLimit)
                    continue;
                PositionNormalUV tmpPos = new PositionNormalUV(pConvertedPoints[i]);
                tmpPos.UV.V = pValueOverride;
                tmpPos.Position = Loop.LoopSet.Mesher.ConvertFromUV(tmpPos.UV);

                //Get normal at new position
                tmpPos.Normal = Loop.LoopSet.Mesher.GetNormal(tmpPos.Position);

                //Add point and create vertex
                int newIndex = Loop.LoopSet.Points.Count;
                // newIndex is read before Add, so it is the index of the appended point.
                Loop.LoopSet.Points.Add(tmpPos);
                this.AddVertex(newIndex, Loop.LoopSet.Points);
            }
        }

        /// <summary>
        /// Same as InsertPointList_AlongU with the axes swapped: it filters and limits on V and
        /// pins U to pValueOverride.
        /// </summary>
        public void InsertPointList_AlongV(List<PositionNormalUV> pConvertedPoints, bool pIncreasingValues, double pLowerLimit, double pUpperLimit, double pValueOverride)
        {
            //Filter out the edges
            if (pIncreasingValues)
                while (pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.V > pConvertedPoints[1].UV.V)
                    pConvertedPoints.RemoveAt(0);
            else
                while (pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.V < pConvertedPoints[1].UV.V)
                    pConvertedPoints.RemoveAt(0);

            for (int i = 0; i < pConvertedPoints.Count - 1; i++) {
                if (pConvertedPoints[i].UV.V <= pLowerLimit ||
                    pConvertedPoints[i].UV.V >= pUpperLimit)
                    continue;
                PositionNormalUV tmpPos = new PositionNormalUV(pConvertedPoints[i]);
                tmpPos.UV.U = pValueOverride;
                tmpPos.Position = Loop.LoopSet.Mesher.ConvertFromUV(tmpPos.UV);

                //Get normal at new position
                tmpPos.Normal = Loop.LoopSet.Mesher.GetNormal(tmpPos.Position);

                //Add point and create vertex
                int newIndex = Loop.LoopSet.Points.Count;
                Loop.LoopSet.Points.Add(tmpPos);
                this.AddVertex(newIndex, Loop.LoopSet.Points);
            }
        }

        /// <summary>
        /// pPoints is not used; the index goes in after the cursor rather than at the end.
        /// </summary>
        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            m_oList.AddAfter(current, pIndex);
            current = current.Next;
        }

        public override string ToString()
        {
            return "EdgeSegment[" + m_oList.Count + "]<"+ m_oList.First.Value + "-" + m_oList.Last.Value + ">";
        }
    }
}
