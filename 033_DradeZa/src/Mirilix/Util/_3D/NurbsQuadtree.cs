/*
 * Builds a point quadtree over a UV rectangle widened by a margin, skipping points flagged Ignore,
 * and answers radius queries with candidate points from leaf cells near the query.
 */
using System.Collections.Generic;

namespace Mirilix.Util._3D
{
    class NurbsQuadtree
    {
        private NurbsQuadtreeNode m_root;

        public NurbsQuadtree(UVPair pMin, UVPair pMax, List<NurbsBuilder.Point> pPoints)
        {
            //Provide some tolerance
            double tolerance = (pMin - pMax).Length() / 100.0;
            UVPair toleranceUV = new UVPair(tolerance, tolerance);

            m_root = new NurbsQuadtreeNode(pMin - toleranceUV, pMax + toleranceUV);
            foreach (var pt in pPoints)
            {
                if (!pt.Ignore)
                    m_root.AddPoint(pt);
            }
        }

        public HashSet<NurbsBuilder.Point> GetPoints(UVPair pQuery, double pRadius)
        {
            return m_root.GetPointsFromBoxes(pQuery, pRadius);
        }
        
    }
}
