/*
 * Represents a straight edge of a polyhedron between two vertices and answers geometric queries
 * about it. The constructor registers the edge with both vertices and builds a ray from Start to
 * End. That ray backs the plane, segment and point queries, so RecomputeRay has to run after the
 * vertex positions change. Faces that share the edge are kept in AdjacentFaces in rotational order
 * around it. Plane intersections are cached per face through AlreadyIntersectedWithFace and
 * AddFaceIntersection, and EdgeKey identifies an edge by its two vertex indices whatever its
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class Edge
    {
        /// <summary>
        /// Vertex on start end of edge.
        /// </summary>
        public Vertex Start { get; private set; }

        /// <summary>
        /// Vertex at end end of edge.
        /// </summary>
        public Vertex End { get; private set; }

        /// <summary>
        /// Faces connected to edge.
        /// </summary>
        public LinkedList<FaceAdjacency> AdjacentFaces { get; private set; }

        /// <summary>
        /// Built from the Start and End positions in the constructor and again only in
        /// RecomputeRay, so it keeps the old geometry after a vertex moves or is replaced.
        /// Intersect treats its parameter range 0 to 1 as the extent of the segment.
        /// </summary>
        public BBRay Ray { get; private set; }


        /// <summary>
        /// Use for bounding box hit tests.
        /// </summary>
        public BBVector3 BBMinimum
        {
            // Recomputed from the current vertex positions on every access, so unlike Ray the
            // bounds follow moved or replaced vertices at once.
            get
            {
                return BBVector3.Minimize(Start.Position, End.Position);
            }
        }

        public BBVector3 BBMaximum
        {
            get
            {
                return BBVector3.Maximize(Start.Position, End.Position);
            }
        }

        public BBBoundingBox BoundingBox
        {
            get
            {
                // Builds a new box on each call, running the Minimize and Maximize getters again.
                return new BBBoundingBox(BBMinimum, BBMaximum);
            }
        }

        public Polyhedron Polyhedron { get; private set; }

        /// <summary>
        /// Holds at most one cached intersection per face; the first one recorded for a face is
        /// kept and later ones are ignored.
        /// </summary>
        private Dictionary<PolyFace, Polyhedron.CoEdgePlaneIntersection> m_oIntersectionDict;

        public IEnumerable<Polyhedron.CoEdgePlaneIntersection> Intersections
        {
            get { return m_oIntersectionDict.Values; }
        }

        /// <summary>
        /// Create new edge with existing vertices.
        /// </summary>
        /// <param name="pStart"></param>
        /// <param name="pEnd"></param>
        public Edge(Polyhedron pPolyhedron, Vertex pStart, Vertex pEnd)
        {
            this.Start = pStart;
            this.End = pEnd;
            this.Polyhedron = pPolyhedron;

            // At this point AdjacentFaces and the intersection dictionary are still null, so the
            // vertices receive an edge whose lists are not yet created.
            this.Start.AddAdjacentEdge(pPolyhedron, this);
            this.End.AddAdjacentEdge(pPolyhedron, this);

            this.Ray = BBRay.FromPoints(this.Start.Position, this.End.Position);

            this.AdjacentFaces = new LinkedList<FaceAdjacency>();
            this.m_oIntersectionDict = new Dictionary<PolyFace, Polyhedron.CoEdgePlaneIntersection>();
        }

        internal void RecomputeRay()
        {
            this.Ray = BBRay.FromPoints(this.Start.Position, this.End.Position);
        }

        /// <summary>
        /// Keeps AdjacentFaces sorted by rotation about the edge so that neighbouring entries are
        /// the faces next to each other around it.
        /// </summary>
        internal void AddAdjacentFace(CoEdge pCoEdge, PolyFace pFace)
        {
            //Lets make sure that the coedge that we were handed is actually using us.
            if (pCoEdge.Edge != this)
                return;

            FaceAdjacency lNewFace = new FaceAdjacency(pFace, pCoEdge, this);

            // A face equal to one already listed, by FaceAdjacency's equality, is not added again,
            // but the rotation step at the end still runs.
            if (AdjacentFaces.Contains(lNewFace))
            {
            }
            else if (AdjacentFaces.Count == 0)
            {
                AdjacentFaces.AddLast(lNewFace);
            }
            else if (AdjacentFaces.Count == 1)
            {
                // With one face present, the new face goes after it when the existing entry is
                // CWIsInterior and before it otherwise.
                if (AdjacentFaces.First.Value.CWIsInterior)
                {
                    this.AdjacentFaces.AddLast(lNewFace);
                }
                else
                {
                    this.AdjacentFaces.AddFirst(lNewFace);
                }
            }
            else
            {
                // Walks consecutive pairs (first, second), (second, third) and so on, and inserts
                // the new face into the first gap whose two FaceDirection values bracket it when
                // measured around -Ray.Direction. Inserting there returns at once and skips the
                // rotation below; if no gap matches, the face is appended.
                LinkedListNode<FaceAdjacency> lh = AdjacentFaces.First;

                while (lh != null && lh.Next != null)
                {
                    BBVector3 lLowerBound = lh.Value.FaceDirection;
                    lh = lh.Next;
                    BBVector3 lUpperBound = lh.Value.FaceDirection;

                    if (BBVector3.VectorIsBetween(lNewFace.FaceDirection, lLowerBound, lUpperBound, -Ray.Direction, false))
                    {
                        this.AdjacentFaces.AddBefore(lh, lNewFace);
                        return;
                    }
                }

                this.AdjacentFaces.AddLast(lNewFace);
            }

            // Rotates by a single step: a head entry that is not CWIsInterior is moved to the end.
            // Only one step is taken, so the new head is not checked again.
            if (!AdjacentFaces.First.Value.CWIsInterior)
            {
                AdjacentFaces.AddLast(AdjacentFaces.First.Value);
                AdjacentFaces.RemoveFirst();
            }
        }

        internal void RemoveAdjacentFace(PolyFace pFace, CoEdge pCE)
        {
            // LinkedList.Remove finds the entry through FaceAdjacency's Equals, so this freshly
            // built instance removes something only if that equality compares face and coedge
            // rather than identity.
            this.AdjacentFaces.Remove(new FaceAdjacency(pFace, pCE));
        }

        internal void SwapAdjacentFace(PolyFace pCurrentlyAdjacentFace, PolyFace pNewAdjacentFace)
        {
            // Only the first entry that holds the old face is changed; both vertices are updated
            // whether or not a match was found here.
            for (LinkedListNode<FaceAdjacency> lh = this.AdjacentFaces.First; lh != null; lh = lh.Next)
            {
                if (lh.Value.AdjacentFace == pCurrentlyAdjacentFace)
                {
                    lh.Value.AdjacentFace = pNewAdjacentFace;
                    break;
                }
            }

            this.Start.SwapAdjacentFace(this.Polyhedron, pCurrentlyAdjacentFace, pNewAdjacentFace);
            this.End.SwapAdjacentFace(this.Polyhedron, pCurrentlyAdjacentFace, pNewAdjacentFace);
        }

        public Vertex GetVertex(BBVector3 pPosition, double pTolerance)
        {
            // Start is tested first, so when the tolerance covers both ends Start is returned; a
            // distance exactly equal to the tolerance does not match.
            if ((this.Start.Position - pPosition).Length() < pTolerance)
                return this.Start;
            else if ((this.End.Position - pPosition).Length() < pTolerance)
                return this.End;
            else
                return null;
        }

        public bool Intersect(BBPlane pPlane, out BBVector3 pIntersection)
        {
            double lParam;
            this.Ray.Intersect(pPlane, out lParam);

            // The point is produced for any parameter, including ones past either end, so when the
            // method returns false pIntersection lies on the extended line, not on the edge.
            pIntersection = this.Ray.GetPointAt(lParam);

            return lParam >= 0.0 && lParam <= 1.0;
        }

        internal bool IsColinear(Edge pEdge)
        {
            // The absolute cosine is used, so edges pointing in opposite directions also count as
            // parallel. In addition, every endpoint must lie within 1e-6 of the other edge's line,
            // checked in both directions.
            bool lParallel = Math.Abs(BBVector3.Dot(this.Ray.Direction.Normalized(), pEdge.Ray.Direction.Normalized())) > 0.99999;

            bool lAdjacent = Ray.PerpendicularDistance(pEdge.Start.Position) < 0.000001 && pEdge.Ray.PerpendicularDistance(Start.Position) < 0.000001 &&
                        Ray.PerpendicularDistance(pEdge.End.Position) < 0.000001 && pEdge.Ray.PerpendicularDistance(End.Position) < 0.000001;

            return lParallel & lAdjacent;
        }

        internal bool Intersect(Edge pEdge, double pEpsilon, out BBVector3 pIntersection)
        {
            return this.Intersect(pEdge.Start.Position, pEdge.End.Position, pEpsilon, out pIntersection);
        }

        /// <summary>
        /// Finds the closest points of the two lines, with S on this edge and T on the other, from
        /// dot products. Example: this edge from (0,0,0) to (2,0,0) and the other from (1,-1,0) to
        /// (1,1,0) give C1=2, C2=0, C3=-2, C4=4 and C5=16. That yields S=0.5 and T=0.5, both on the
        /// segments, so the two closest points are compared against pEpsilon.
        /// </summary>
        internal bool Intersect(BBVector3 pStart, BBVector3 pEnd, double pEpsilon, out BBVector3 pIntersection)
        {
            pIntersection = BBVector3.Zero;
            BBVector3 lA1 = this.Start.Position, lA2 = this.End.Position;
            BBVector3 lB1 = pStart, lB2 = pEnd;

            BBRay lRayB = new BBRay(lB1, lB2 - lB1);


            double lC1 = BBVector3.Dot(lA1 - lB1, lB2 - lB1);
            double lC2 = BBVector3.Dot(lB2 - lB1, lA2 - lA1);
            double lC3 = BBVector3.Dot(lA1 - lB1, lA2 - lA1);
            double lC4 = BBVector3.Dot(lB2 - lB1, lB2 - lB1);
            double lC5 = BBVector3.Dot(lA2 - lA1, lA2 - lA1) * lC4 - lC2 * lC2;

            //Check if colinear or parallel
            if (Math.Abs(lC5) < Single.Epsilon)
                return false;

            double lS = (lC1 * lC2 - lC3 * lC4) / lC5;
            double lT = (lC1 + lS * lC2) / lC4;

            pIntersection = this.Ray.GetPointAt(lS);

            BBVector3 lTest = lRayB.GetPointAt(lT);

            // Lets S and T lie up to 2e-8 outside 0 to 1, so that hits exactly at an endpoint
            // survive rounding.
            const double lEpsilon = 0.00000002;

            if (lS >= -lEpsilon && lS <= 1.0 + lEpsilon && lT >= -lEpsilon && lT <= 1.0 + lEpsilon)
                return (lTest - pIntersection).Length() < pEpsilon;
            else
                return false;
        }

        /// <summary>
        /// Compute the distance to a point.
        /// </summary>
        /// <param name="pPoint"></param>
        /// <returns></returns>
        public double DistanceTo(BBVector3 pPoint)
        {
            // Clamps by the projected parameter: a value before Start measures to Start, one past
            // End measures to End, and anything else measures the perpendicular distance to the
            // line. For example, a parameter of 1.3 returns the distance to End.
            double lFrac = this.Ray.GetProjectedParameterValue(pPoint);

            if (lFrac < 0)
                return BBVector3.Distance(pPoint, this.Start.Position);
            else if (lFrac > 1)
                return BBVector3.Distance(pPoint, this.End.Position);
            else
                return Ray.PerpendicularDistance(pPoint);
        }

        /// <summary>
        /// Does this edge reside within the supplied plane.
        /// </summary>
        internal bool ContainedInPlane(BBPlane pPlane)
        {
            bool lStartContained = pPlane.IsPointOnPlane(this.Start.Position);
            bool lEndContained = pPlane.IsPointOnPlane(this.End.Position);
            // Since the edge is straight, having both endpoints on the plane is enough.
            return lStartContained && lEndContained;
        }

        public EdgeKey GetEdgeKey()
        {
            return new EdgeKey(Start, End);
        }

        public override string ToString()
        {
            return "Edge[" + this.Start.Index + "," + this.End.Index + "]";
        }

        internal bool AlreadyIntersectedWithFace(PolyFace pFaceToIntersectWith, out Polyhedron.CoEdgePlaneIntersection pCepi)
        {
            return this.m_oIntersectionDict.TryGetValue(pFaceToIntersectWith, out pCepi);
        }

        internal void AddFaceIntersection(PolyFace pIntersectingFace, Polyhedron.CoEdgePlaneIntersection pCepi)
        {
            if (!this.m_oIntersectionDict.ContainsKey(pIntersectingFace))
                this.m_oIntersectionDict.Add(pIntersectingFace, pCepi);
        }

        internal Vertex GetOtherVertex(Vertex v)
        {
            // Returns null when v is neither end of this edge.
            if (Start == v)
                return End;
            else if (End == v)
                return Start;
            else
                return null;
        }

        internal void ReplaceVertex(Vertex toLose, Vertex toKeep)
        {
            // Replaces only one end, with Start taking precedence. Ray keeps the old geometry
            // until RecomputeRay is called, and the vertices' edge registrations are left
            // unchanged.
            if (Start == toLose)
                Start = toKeep;
            else if (End == toLose)
                End = toKeep;
        }
    }

    /// <summary>
    /// A direction-independent key: the two indices are stored sorted, so (7,3) and (3,7) both hold
    /// low 3 and high 7, and both hash to 3*16759+7 = 50284. Equals and GetHashCode read only their
    /// arguments, so any EdgeKey value can serve as the comparer.
    /// </summary>
    public struct EdgeKey : IEqualityComparer<EdgeKey>
    {
        int m_iLowIndex;
        int m_iHighIndex;

        public EdgeKey(Vertex pStart, Vertex pEnd)
        {
            m_iLowIndex = Math.Min(pStart.Index, pEnd.Index);
            m_iHighIndex = Math.Max(pStart.Index, pEnd.Index);
        }

        public bool Equals(EdgeKey x, EdgeKey y)
        {
            return x.m_iLowIndex == y.m_iLowIndex && x.m_iHighIndex == y.m_iHighIndex;
        }

        public int GetHashCode(EdgeKey obj)
        {
            return (obj.m_iLowIndex * 16759) + (obj.m_iHighIndex);
        }
    }
}
