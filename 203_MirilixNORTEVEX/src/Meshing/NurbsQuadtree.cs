using System.Collections.Generic;

namespace Mirilix.NORTEVEX.Meshing
{
    class NurbsQuadtree
    {
        // The top quadtree node.
        private NurbsQuadtreeNode m_oTopNode;

        /// <summary>
        /// Only points without the Ignore flag are indexed. The box is widened by one hundredth of
        /// its diagonal on every side; for corners (0,0) and (3,4) the diagonal is 5, so the box
        /// becomes (-0.05,-0.05) to (3.05,4.05).
        /// </summary>
        public NurbsQuadtree(BBVector2 pMin, BBVector2 pMax, List<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> pPoints)
        {
            // To avoid points at the very edge causing errors,
            // the bounding box is made slightly larger than the given bounds.
            double span = (pMin - pMax).Length() / 100;
            var spanVector = new BBVector2(span, span);

            this.m_oTopNode = new NurbsQuadtreeNode(pMin - spanVector, pMax + spanVector);

            foreach (var point in pPoints)
            {
                if (!point.Ignore)
                {
                    this.m_oTopNode.AddPoint(point);
                }
            }
        }

        /// <summary>
        /// Returns the indexed points found for a query position and radius as a set, so a point
        /// reached through more than one box appears once.
        /// </summary>
        public HashSet<AAdaptiveSurfaceEvaluator<BBVector2, BBVector3>.SurfacePoint> GetPoints(BBVector2 pQuery, double pRadius)
        {
            return this.m_oTopNode.GetPointsFromBoxes(pQuery, pRadius);
        }
    }
}
