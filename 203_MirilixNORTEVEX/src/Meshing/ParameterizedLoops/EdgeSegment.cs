/*
 * Holds an edge between two end vertices and fills in vertices between them. AddVertex inserts
 * after a moving leader node, so new indices keep their call order and the last index stays the
 * end. Each InsertPointList method trims leading points that run against the wanted direction. It
 * then copies each usable point, snaps one coordinate to pValueOverride, works out its position
 * and normal again from the mesher, appends it to the loop set's points and inserts its index.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    public class EdgeSegment : ALoopSegment
    {
        /// <summary>
        /// The node after which the next vertex goes. It starts on the first index and moves onto
        /// each inserted node, so it never passes the last end index.
        /// </summary>
        private LinkedListNode<int> m_oLeader;

        public EdgeSegment(int pFirstIndex, int pLastIndex, ParameterizedLoop pLoop)
            : base(pLoop)
        {
            this.m_oList.AddLast(pFirstIndex);
            this.m_oList.AddLast(pLastIndex);

            this.m_oLeader = this.m_oList.First;
        }

        /// <summary>
        /// Inserts the given points in the correct spot on the list,
        /// before creating the vertices, and finally adding them to
        /// the edges inside of the loop.
        /// </summary>
        public void InsertPointList_AlongU(List<PositionNormalUV> pConvertedPoints,
            bool pIncreasingValues, double pLowerLimit, double pUpperLimit, double pValueOverride)
        {
            // Drops leading points while U falls from the first to the second point, or rises when
            // pIncreasingValues is false. This changes the caller's list. For example, U values
            // 0.9, 0.1, 0.2 in increasing mode lose 0.9.
            if (pIncreasingValues)
            {
                while (pConvertedPoints.Count > 1 &&
                    pConvertedPoints[0].UV.X > pConvertedPoints[1].UV.X)
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }
            else
            {
                while (pConvertedPoints.Count > 1 &&
                    pConvertedPoints[0].UV.X < pConvertedPoints[1].UV.X)
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }

            // The loop stops one short of the end, so the final point is never inserted. Points
            // lying exactly on a limit are skipped too.
            for (int i = 0; i < pConvertedPoints.Count - 1; i++)
            {
                if (pConvertedPoints[i].UV.X > pLowerLimit && pConvertedPoints[i].UV.X < pUpperLimit)
                {
                    PositionNormalUV newPoint = new PositionNormalUV(pConvertedPoints[i]);
                    newPoint.UV.Y = pValueOverride;
                    newPoint.Position = this.Loop.LoopSet.Mesher.ConvertFromUV(newPoint.UV);
                    newPoint.Normal = this.Loop.LoopSet.Mesher.GetNormal(newPoint.Position);

                    // The count is read before Add, so it is the new point's index.
                    int nIndex = this.Loop.LoopSet.Points.Count;
                    this.Loop.LoopSet.Points.Add(newPoint);

                    this.AddVertex(nIndex, this.Loop.LoopSet.Points);
                }
            }
        }

        /// <summary>
        /// Inserts the given points in the correct spot on the list,
        /// before creating the vertices, and finally adding them to
        /// the edges inside of the loop.
        /// </summary>
        public void InsertPointList_AlongV(List<PositionNormalUV> pConvertedPoints,
            bool pIncreasingValues, double pLowerLimit, double pUpperLimit, double pValueOverride)
        {
            // Works like the U version with the axes swapped: order and limits are checked on V,
            // and U is forced to pValueOverride.
            if (pIncreasingValues)
            {
                while (pConvertedPoints.Count > 1 &&
                    pConvertedPoints[0].UV.Y > pConvertedPoints[1].UV.Y)
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }
            else
            {
                while (pConvertedPoints.Count > 1 &&
                    pConvertedPoints[0].UV.Y < pConvertedPoints[1].UV.Y)
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }

            for (int i = 0; i < pConvertedPoints.Count - 1; i++)
            {
                if (pConvertedPoints[i].UV.Y > pLowerLimit && pConvertedPoints[i].UV.Y < pUpperLimit)
                {
                    PositionNormalUV newPoint = new PositionNormalUV(pConvertedPoints[i]);
                    newPoint.UV.X = pValueOverride;
                    newPoint.Position = this.Loop.LoopSet.Mesher.ConvertFromUV(newPoint.UV);
                    newPoint.Normal = this.Loop.LoopSet.Mesher.GetNormal(newPoint.Position);

                    int nIndex = this.Loop.LoopSet.Points.Count;
                    this.Loop.LoopSet.Points.Add(newPoint);

                    this.AddVertex(nIndex, this.Loop.LoopSet.Points);
                }
            }
        }

        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            // Insert after the leader, then move onto the new node. For example, A,B with inserts
            // x then y gives A,x,y,B.
            this.m_oList.AddAfter(m_oLeader, pIndex);
            this.m_oLeader = this.m_oLeader.Next;
        }

        public override string ToString()
        {
            return "EdgeSegment[" + m_oList.Count + "]<" +
                m_oList.First.Value + "-" + m_oList.Last.Value + ">"; ;
        }
    }
}
