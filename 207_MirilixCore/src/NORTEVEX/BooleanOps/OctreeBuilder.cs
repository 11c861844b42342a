/*
 * Builds Octree instances over points, edges or Vertex objects by supplying, for each item type,
 * the four delegates the octree needs: an item's lower and upper bounds, whether it fits a node's
 * box, and whether it lies within a search radius. Points and Vertex positions use one function
 * for both bounds, so each of those items has a single-point box. Edges use their own BBMinimum
 * and BBMaximum instead.
 */
namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Class used to build octrees from various sources.
    /// </summary>
    public class OctreeBuilder
    {
        /// <summary>
        /// Creates an octree out of a collection of vertices.
        /// </summary>
        /// <param name="pItems">Collection of vertices</param>
        /// <returns></returns>
        public static Octree<BBVector3> Create(System.Collections.Generic.IEnumerable<BBVector3> pItems)
        {
            return new Octree<BBVector3>(pItems, Vector3MinMaxPosition, Vector3MinMaxPosition, Vector3Fits, Vector3InQuery);
        }

        private static BBVector3 Vector3MinMaxPosition(BBVector3 pItem)
        {
            return pItem;
        }

        private static bool Vector3InQuery(BBVector3 pItem, BBVector3 pCenter, double pRadius)
        {
            return BBVector3.Distance(pItem, pCenter) <= pRadius;
        }

        private static bool Vector3Fits(BBVector3 pItem, BBBoundingBox pBoundingBox)
        {
            // Inclusive containment: the point fits when clamping against the box changes neither
            // corner. Example: for box (0,0,0)-(1,1,1), point (0.5,2,0.5) makes Maximize give
            // (1,2,1), which differs from the maximum, so it does not fit.
            return BBVector3.Minimize(pItem, pBoundingBox.Minimum) == pBoundingBox.Minimum && BBVector3.Maximize(pItem, pBoundingBox.Maximum) == pBoundingBox.Maximum;
        }

        /// <summary>
        /// Creates an octree out of a collection of edges.
        /// </summary>
        /// <param name="pItems">Collection of edges</param>
        /// <returns>octree</returns>
        public static Octree<Edge> Create(System.Collections.Generic.IEnumerable<Edge> pItems)
        {
            return new Octree<Edge>(pItems, EdgeMinPosition, EdgeMaxPosition, EdgeFits, EdgeInQuery);
        }

        private static BBVector3 EdgeMinPosition(Edge pEdge)
        {
            return pEdge.BBMinimum;
        }

        private static BBVector3 EdgeMaxPosition(Edge pEdge)
        {
            return pEdge.BBMaximum;
        }

        private static bool EdgeFits(Edge pEdge, BBBoundingBox pBoundingBox)
        {
            // An edge fits any child box its segment (ray parameter 0 to 1) touches, so
            // Octree.Insert can store it in several children; GetItems gathers results in a
            // HashSet, which keeps each edge once.
            return pEdge.Ray.Intersect(pBoundingBox, 0.0, 1.0);
        }

        private static bool EdgeInQuery(Edge pEdge, BBVector3 pCenter, double pRadius)
        {
            return pEdge.DistanceTo(pCenter) <= pRadius;
        }

        /// <summary>
        /// Creates an octree out of a collection of vertices.
        /// </summary>
        /// <param name="pItems">Collection of vertices</param>
        /// <returns>octree</returns>
        public static Octree<Vertex> Create(System.Collections.Generic.IEnumerable<Vertex> pItems)
        {
            return new Octree<Vertex>(pItems, VertexMinMaxPosition, VertexMinMaxPosition, VertexFits, VertexInQuery);
        }

        private static BBVector3 VertexMinMaxPosition(Vertex pItem)
        {
            return pItem.Position;
        }

        private static bool VertexInQuery(Vertex pItem, BBVector3 pCenter, double pRadius)
        {
            return BBVector3.Distance(pItem.Position, pCenter) <= pRadius;
        }

        private static bool VertexFits(Vertex pItem, BBBoundingBox pBoundingBox)
        {
            // Same inclusive clamp test as for plain points, applied to the vertex position.
            return BBVector3.Minimize(pItem.Position, pBoundingBox.Minimum) == pBoundingBox.Minimum && BBVector3.Maximize(pItem.Position, pBoundingBox.Maximum) == pBoundingBox.Maximum;
        }
    }
}
