/*
 * Two segment kinds whose vertices share one fixed parameter value, U for IsometricUSegment and V
 * for IsometricVSegment. AddVertex writes that value into the point before appending its index.
 * MoveTo changes the value and rewrites the coordinate of every point already in the segment, so
 * the points keep agreeing with Value. The index passed to the constructor is stored without its
 * point being adjusted.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops
{
    public class IsometricUSegment : ALoopSegment
    {
        public double Value { get; private set; }
        #region Constructors
        public IsometricUSegment(int pIndex, double pValue, ParameterizedLoop pLoop)
            : base(pIndex, pLoop)
        {
            this.Value = pValue;
        }
        #endregion

        /// <summary>
        /// Changes the U of the point held in pPoints itself, not only the recorded index.
        /// </summary>
        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            pPoints[pIndex].UV.X = Value;
            base.AddVertex(pIndex, pPoints);
        }

        public void MoveTo(double pNewValue)
        {
            this.Value = pNewValue;
            foreach (int index in this.m_oList)
            {
                Loop.LoopSet.Points[index].UV.X = pNewValue;
            }
        }

        #region Overrides
        public override string ToString()
        {
            // Prints no end indices when the list is empty.
            return "IsometricUSegment(" + this.Value + ")[ " + this.m_oList.Count + "]<" + (this.m_oList.Count == 0 ? "" : this.m_oList.First.Value + "-" + this.m_oList.Last.Value) + ">";
        }
        #endregion
    }

    public class IsometricVSegment : ALoopSegment
    {
        public double Value { get; private set; }
        #region Constructors
        public IsometricVSegment(int pIndex, double pValue, ParameterizedLoop pLoop)
            : base(pIndex, pLoop)
        {
            this.Value = pValue;
        }
        #endregion

        /// <summary>
        /// Changes the V of the point held in pPoints itself, not only the recorded index.
        /// </summary>
        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            pPoints[pIndex].UV.Y = Value;
            base.AddVertex(pIndex, pPoints);
        }

        public void MoveTo(double pNewValue)
        {
            this.Value = pNewValue;
            foreach (int index in this.m_oList)
            {
                Loop.LoopSet.Points[index].UV.Y = pNewValue;
            }
        }
        

        #region Overrides
        public override string ToString()
        {
            return "IsometricVSegment(" + this.Value + ")[ " + this.m_oList.Count + "]<" + (this.m_oList.Count == 0 ? "" : this.m_oList.First.Value + "-" + this.m_oList.Last.Value) + ">";
        }
        #endregion
    }
}
