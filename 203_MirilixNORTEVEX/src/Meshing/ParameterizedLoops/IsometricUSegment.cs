/*
 * A segment whose vertices share one U value. AddVertex writes Value into the point's U before
 * appending it, and MoveTo sets a new Value and rewrites U on every listed vertex without changing
 * their order.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing.ParameterizedLoops
{
    public class IsometricUSegment : ALoopSegment
    {
        public double Value { get; private set; }

        /// <summary>
        /// The constructor's index goes straight into the base list, so its U is not set to Value.
        /// </summary>
        public IsometricUSegment(int pIndex, double pValue, ParameterizedLoop pLoop)
            : base(pIndex, pLoop)
        {
            this.Value = pValue;
        }

        public override void AddVertex(int pIndex, List<PositionNormalUV> pPoints)
        {
            pPoints[pIndex].UV.X = this.Value;
            base.AddVertex(pIndex, pPoints);
        }

        public void MoveTo(double pNewValue)
        {
            this.Value = pNewValue;
            foreach (var index in this.m_oList)
            {
                this.Loop.LoopSet.Points[index].UV.X = pNewValue;
            }

            // Do not resort the list for performance reasons.
        }

        public override string ToString()
        {
            return "IsometricUSegment(" + this.Value + ")[ " + m_oList.Count + "]<" +
                (m_oList.Count == 0 ? "" : m_oList.First.Value + "-" + m_oList.Last.Value) + ">"; ;
        }
    }
}
