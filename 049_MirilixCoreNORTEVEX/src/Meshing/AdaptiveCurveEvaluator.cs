/*
 * Refines a curve over a double parameter range whose middle parameter is the midpoint of start
 * and end. Its own subdivider splits a pair when the evaluated midpoint strays from the chord
 * midpoint, and the three public methods pass it to the base refinement.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class AdaptiveCurveEvaluator : AAdaptiveEvaluator<double, BBVector3>
    {
        /// <summary>
        /// Compared against a squared distance, so 0.01 permits a deviation of up to 0.1; a
        /// deviation exactly at the limit is not split.
        /// </summary>
        protected double m_dTolerance;

        public AdaptiveCurveEvaluator(PointEvaluator pEvaluator,
            double pStart, double pEnd, double pTolerance)
            : base(pEvaluator, pStart, (pStart + pEnd) / 2, pEnd)
        {
            m_dTolerance = pTolerance;
        }

        public LinkedList<Node> EvaluateToNodes()
        {
            return this.EvaluateToNodes(new Subdivider(this.Subdivide));
        }

        public List<Node> EvaluateToList()
        {
            return EvaluateToList(new Subdivider(Subdivide));
        }

        public List<BBVector3> EvaluateToVectorList()
        {
            return EvaluateToValueList(new Subdivider(Subdivide));
        }

        private bool Subdivide(NodePair pPair, out Node pSubdividedNode)
        {
            double dNewParam = (pPair.NodeA.Value.ParameterValue + pPair.NodeB.Value.ParameterValue) / 2.0;
            BBVector3 oEvaluated = m_oPointEvaluator(dNewParam);
            BBVector3 oLinearAverage = (pPair.NodeA.Value.OutValue + pPair.NodeB.Value.OutValue) / 2.0;

            // Chord midpoint (0,0,0) and evaluated point (0,0,0.2) give 0.04, which splits the
            // pair under a tolerance of 0.01.
            if ((oEvaluated - oLinearAverage).LengthSquared() > m_dTolerance)
            {
                pSubdividedNode = new Node(oEvaluated, dNewParam);
                return true;
            }
            else
            {
                pSubdividedNode = null;
                return false;
            }
        }
    }
}
