/*
 * Keeps a segment whose two end indices are fixed at construction and fills the span between them.
 * A cursor starts at the first index, and AddVertex inserts after it and advances. Added indices
 * therefore appear in call order while the last end index stays last. The InsertPointList methods
 * turn a list of converted points into new loop set vertices pinned to one U or V value and feed
 * them through AddVertex.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class EdgeSegment : ALoopSegment
    {
        /// <summary>
        /// Node most recently inserted, or the first index before any insert; starting from [f, l],
        /// adding x then y gives [f, x, l] and then [f, x, y, l].
        /// </summary>
        private LinkedListNode<int> m_oCurrent;

        #region Constructors

        public EdgeSegment(int pFirstIndex, int pLastIndex, ParameterizedLoop pLoop) 
            : base(pLoop)
        {
            this.m_oList.AddLast(pFirstIndex);
            this.m_oList.AddLast(pLastIndex);
            this.m_oCurrent = this.m_oList.First;
        }
        #region sub methods for printon
        /// <summary>
        /// First removes leading points from the caller's list while the first two run against the
        /// requested U direction. Each remaining point except the last whose U is strictly between
        /// the limits becomes a new vertex, with V forced to pValueOverride and position and normal
        /// recomputed by the mesher. Increasing U 0.9, 0.2, 0.4, 0.7 with limits 0.3 and 0.8 drops
        /// 0.9, skips 0.2 as outside, adds 0.4, and never considers 0.7 as the last point.
        /// </summary>
        public void InsertPointList_AlongU(List<PositionNormalUV> pConvertedPoints, bool pIncreasingValues,   double pLowerLimit, double pUpperLimit,   double pValueOverride)
        {
            if ( pIncreasingValues )
            {
                while ( pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.X > pConvertedPoints[1].UV.X )
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }
            else 
            {
                while ( pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.X < pConvertedPoints[1].UV.X )
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }

            for ( int i = 0 ; i < pConvertedPoints.Count - 1 ; ++i )
            {
                if ( !(pConvertedPoints[i].UV.X <= pLowerLimit || pConvertedPoints[i].UV.X >= pUpperLimit) )
                {
                    PositionNormalUV cornerVertex = new PositionNormalUV(pConvertedPoints[i]);
                    cornerVertex.UV.Y = pValueOverride;
                    cornerVertex.Position = Loop.LoopSet.Mesher.ConvertFromUV(cornerVertex.UV);
                    cornerVertex.Normal = Loop.LoopSet.Mesher.GetNormal(cornerVertex.Position);

                    // The index is taken before Add so it names the point about to be appended.
                    int pointIndex = Loop.LoopSet.Points.Count;
                    Loop.LoopSet.Points.Add(cornerVertex);

                    AddVertex(pointIndex, Loop.LoopSet.Points);
                }
            }
        }

        /// <summary>
        /// Same as the U version with coordinates swapped: the ordering and the limits test V, and
        /// U is forced to pValueOverride.
        /// </summary>
        public void InsertPointList_AlongV(List<PositionNormalUV> pConvertedPoints, bool pIncreasingValues,   double pLowerLimit, double pUpperLimit,   double pValueOverride)
        {
            if ( pIncreasingValues )
            {
                while ( pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.Y > pConvertedPoints[1].UV.Y )
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }
            else 
            {
                while ( pConvertedPoints.Count > 1 && pConvertedPoints[0].UV.Y < pConvertedPoints[1].UV.Y )
                {
                    pConvertedPoints.RemoveAt(0);
                }
            }

            for ( int i = 0 ; i < pConvertedPoints.Count - 1 ; ++i )
            {
                if ( !(pConvertedPoints[i].UV.Y <= pLowerLimit || pConvertedPoints[i].UV.Y >= pUpperLimit) )
                {
                    PositionNormalUV cornerVertex = new PositionNormalUV(pConvertedPoints[i]);
                    cornerVertex.UV.X = pValueOverride;
                    cornerVertex.Position = Loop.LoopSet.Mesher.ConvertFromUV(cornerVertex.UV);
                    cornerVertex.Normal = Loop.LoopSet.Mesher.GetNormal(cornerVertex.Position);

                    int pointIndex = Loop.LoopSet.Points.Count;
                    Loop.LoopSet.Points.Add(cornerVertex);

                    AddVertex(pointIndex, Loop.LoopSet.Points);
                }
            }
        }
        #endregion
        #endregion

        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            m_oList.AddAfter(m_oCurrent, pIndex);
            m_oCurrent = m_oCurrent.Next;
        }

        #region Overrides
        public override string ToString()
        {
            return "EdgeSegment" + "[" + this.m_oList.Count + "]<" + this.m_oList.First.Value + "-" + this.m_oList.Last.Value + ">";
        }
        #endregion
    }
}
