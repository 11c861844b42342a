/*
 * Adaptively samples a three-dimensional curve over a double parameter range. It keeps splitting
 * segments until each segment's chord midpoint lies close enough to the curve's actual midpoint.
 */
using Mirilix.NORTEVEX;
using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing
{
    public class AdaptiveCurveEvaluator : AAdaptiveEvaluator<double, BBVector3>
    {
        protected double m_dTolerance;

        public AdaptiveCurveEvaluator(PointEvaluator pEvaluator, double pStart, double pEnd, double pTolerance)
            : base(pEvaluator, pStart, (pStart + pEnd) / 2, pEnd)
        {
            m_dTolerance = pTolerance;
        }

        public LinkedList<Node> EvaluateToNodes()
        {
            return EvaluateToNodes(Subdivide);
        }

        public List<Node> EvaluateToList()
        {
            return EvaluateToList(Subdivide);
        }

        public List<BBVector3> EvaluateToVectorList()
        {
            return EvaluateToValueList(Subdivide);
        }

        private Boolean Subdivide(NodePair pPair, out Node pSubdividedNode)
        {
            Double dMiddleParam = (pPair.NodeA.Value.ParameterValue + pPair.NodeB.Value.ParameterValue) / 2;
            BBVector3 oMiddlePoint = m_oPointEvaluator(dMiddleParam);
            BBVector3 oCheckPoint = (pPair.NodeA.Value.OutValue + pPair.NodeB.Value.OutValue) / 2;
            // The tolerance is compared with the squared distance, so a tolerance of 0.01 allows a
            // gap of 0.1. A negative tolerance makes every pair split, so refinement never ends.
            if ((oMiddlePoint - oCheckPoint).LengthSquared() > m_dTolerance)
            {
                pSubdividedNode = new Node(oMiddlePoint, dMiddleParam);
                return true;
            }
            pSubdividedNode = null;
            return false;
        }
    }
}
