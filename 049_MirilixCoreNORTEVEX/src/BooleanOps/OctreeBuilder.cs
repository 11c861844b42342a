/*
 * Factory methods that build an Octree for points, edges or vertices by pairing each item type
 * with its own position, fit and radius-test delegates.
 */
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class OctreeBuilder
    {
        public static Octree<BBVector3> Create(IEnumerable<BBVector3> pItems)
        {
            // A point is its own minimum and maximum, so one function serves both delegates.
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
            // Minimize returning the box minimum means the point is at or above it on every axis,
            // and Maximize returning the maximum means it is at or below it, so points on the
            // boundary fit.
            return BBVector3.Minimize(pItem, pBoundingBox.Minimum) == pBoundingBox.Minimum && BBVector3.Maximize(pItem, pBoundingBox.Maximum) == pBoundingBox.Maximum;
        }

        public static Octree<Edge> Create(IEnumerable<Edge> pItems)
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
            // An edge fits every child box that its Ray.Intersect reports, with 0 and 1 as the
            // range limits, so an edge is stored in each child that this test accepts.
            return pEdge.Ray.Intersect(pBoundingBox, 0, 1);
        }

        private static bool EdgeInQuery(Edge pEdge, BBVector3 pCenter, double pRadius)
        {
            // The search keeps an edge when Edge.DistanceTo reports it within the radius of the
            // query centre.
            return pEdge.DistanceTo(pCenter) <= pRadius;
        }

        public static Octree<Vertex> Create(IEnumerable<Vertex> pItems)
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
            // Uses the same inclusive per-axis test as for plain points, applied to the vertex
            // position.
            return BBVector3.Minimize(pItem.Position, pBoundingBox.Minimum) == pBoundingBox.Minimum && BBVector3.Maximize(pItem.Position, pBoundingBox.Maximum) == pBoundingBox.Maximum;
        }
    }
}
