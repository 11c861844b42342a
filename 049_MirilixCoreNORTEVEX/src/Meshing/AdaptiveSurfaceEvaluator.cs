/*
 * Applies the same pair-splitting refinement along the straight segment from pStart to pEnd in
 * BBVector2 parameter space, mapping each parameter to a BBVector3 value; only the node-chain
 * result is exposed.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.Meshing
{
    public class AdaptiveSurfaceEvaluator : AAdaptiveEvaluator<BBVector2, BBVector3>
    {
        protected double m_dTolerance;

        public AdaptiveSurfaceEvaluator(PointEvaluator pGetPoint, 
            BBVector2 pStart, BBVector2 pEnd, double pTolerance)
            : base(pGetPoint, pStart, (pStart + pEnd) / 2.0, pEnd)
        {
            m_dTolerance = pTolerance;
        }

        /// <summary>
        /// Splits at the parameter midpoint when the squared distance between its evaluated point
        /// and the mean of the pair's points exceeds the tolerance; for example, a tolerance of
        /// 0.0004 splits once the gap passes 0.02.
        /// </summary>
        private bool Subdivide(NodePair pPair, out Node pSubdividedNode)
        {
            BBVector2 vNewParam = (pPair.NodeA.Value.ParameterValue + pPair.NodeB.Value.ParameterValue) / 2.0;
            BBVector3 vEvaluated = m_oPointEvaluator(vNewParam);
            BBVector3 vLinearAverage = (pPair.NodeA.Value.OutValue + pPair.NodeB.Value.OutValue) / 2.0;

            if ((vEvaluated - vLinearAverage).LengthSquared() > m_dTolerance)
            {
                pSubdividedNode = new Node(vEvaluated, vNewParam);
                return true;
            }
            else
            {
                pSubdividedNode = null;
                return false;
            }
        }

        public LinkedList<Node> EvaluateToNodes()
        {
            return this.EvaluateToNodes(new Subdivider(this.Subdivide));
        }
    }
}
