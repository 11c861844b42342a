/*
 * Adaptively samples a function from 2D parameters to 3D points between two parameter points. The
 * base evaluator is seeded with the start, the midpoint and the end, and EvaluateToNodes hands it
 * subdivide as the test that decides, for each node pair, whether to insert a surface point at the
 * pair's parameter midpoint.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing
{
    public class AdaptiveSurfaceEvaluator : AAdaptiveEvaluator<BBVector2, BBVector3>
    {
        /// <summary>
        /// Compared against a squared distance, so a tolerance of 0.01 lets the surface stray 0.1
        /// from the chord midpoint before a pair is split.
        /// </summary>
        protected double m_dTolerance;

        public AdaptiveSurfaceEvaluator(PointEvaluator pGetPoint, BBVector2 pStart, BBVector2 pEnd, double pTolerance)
            : base(pGetPoint, pStart, (pStart + pEnd) / 2.0, pEnd)
        {
            m_dTolerance = pTolerance;
        }

        /// <summary>
        /// split the pair at its parameter midpoint when the surface strays too far from the straight midpoint.
        /// </summary>
        private bool subdivide(NodePair pPair, out Node pNewNode)
        {
            BBVector2 vMidParameter = (pPair.NodeA.Value.ParameterValue + pPair.NodeB.Value.ParameterValue) / 2.0;
            BBVector3 vSurfacePoint = m_oPointEvaluator.Invoke(vMidParameter);
            BBVector3 vLinearPoint = (pPair.NodeA.Value.OutValue + pPair.NodeB.Value.OutValue) / 2.0;
            if ((vSurfacePoint - vLinearPoint).LengthSquared() > m_dTolerance)
            {
                pNewNode = new Node(vSurfacePoint, vMidParameter);
                return true;
            }
            pNewNode = null;
            return false;
        }

        public LinkedList<Node> EvaluateToNodes()
        {
            return EvaluateToNodes(new Subdivider(subdivide));
        }
    }
}
