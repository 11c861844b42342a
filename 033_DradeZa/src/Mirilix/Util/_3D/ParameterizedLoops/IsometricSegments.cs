/*
 * Two loop segments pinned to one parameter value, U for the first and V for the second. Each
 * added vertex has that coordinate overwritten in the point list before its index is appended.
 * MoveTo changes the value and rewrites that coordinate for every index in the segment.
 */
using System.Collections.Generic;

namespace Mirilix.Util._3D.ParameterizedLoops
{
    public class IsometricUSegment : ALoopSegment
    {
        private double m_fValue;

        public double Value {
            get { return m_fValue; }
            private set { m_fValue = value; }
        }

        /// <summary>
        /// The starting index goes in through the base constructor, not AddVertex, so its point
        /// keeps its own U until MoveTo runs.
        /// </summary>
        public IsometricUSegment(int pIndex, double pValue, ParameterizedLoop pLoop)
            : base(pIndex, pLoop) {
            Value = pValue;
        }

        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            pPoints[pIndex].UV.U = Value;
            base.AddVertex(pIndex, pPoints);
        }

        public void MoveTo(double pNewValue)
        {
            Value = pNewValue;
            // MoveTo indexes Loop.LoopSet.Points, so the segment's indices must refer to that
            // list.
            foreach (int i in m_oList)
            {
                this.Loop.LoopSet.Points[i].UV.U = pNewValue;
            }
        }

        public override string ToString()
        {
            return "IsometricUSegment(" + Value + ")[ " + m_oList.Count + "]<" + (m_oList.Count == 0 ? "" : m_oList.First.Value + "-" + m_oList.Last.Value) + ">";
        }
    }

    public class IsometricVSegment : ALoopSegment
    {

        private double m_fValue;

        public double Value {
            get { return m_fValue; }
            private set { m_fValue = value; }
        }

        /// <summary>
        /// As in the U version, the starting point's V is not set to Value here.
        /// </summary>
        public IsometricVSegment(int pIndex, double pValue, ParameterizedLoop pLoop)
            : base(pIndex, pLoop) {
            Value = pValue;
        }
                
        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            pPoints[pIndex].UV.V = Value;
            base.AddVertex(pIndex, pPoints);
        }

        public void MoveTo(double pNewValue)
        {
            Value = pNewValue;
            foreach (int i in m_oList)
            {
                this.Loop.LoopSet.Points[i].UV.V = pNewValue;
            }
        }

        public override string ToString()
        {
            return "IsometricVSegment(" + Value + ")[ " + m_oList.Count + "]<" + (m_oList.Count == 0 ? "" : m_oList.First.Value + "-" + m_oList.Last.Value) + ">";
        }
    }
}
