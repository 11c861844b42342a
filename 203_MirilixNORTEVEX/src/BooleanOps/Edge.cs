/*
 * Models a straight segment between two vertices of a polyhedron; the constructor registers the
 * edge with both vertices and caches a ray from Start to End that the geometric queries read. The
 * edge keeps a list of adjacent faces ordered around it, plus at most one stored
 * plane-intersection result per face. Helpers test plane crossing, segment closest approach, point
 * distance and collinearity against that ray. Ray is only rebuilt in the constructor and in
 * InvalidateHalfEdgesCache, so that method has to run after endpoint positions or endpoints
 * change.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class Edge
    {
        /// <summary>
        /// Keyed by face; SetIntersection keeps the first result stored for a face and ignores
        /// later ones.
        /// </summary>
        Dictionary<PolyFace, Polyhedron.CoEdgePlaneIntersection> _intersectionWithFace;
        private Polyhedron polyhedron;

        public Vertex Start { get; private set; }
        public Vertex End { get; private set; }
        public LinkedList<FaceAdjacency> AdjacentFaces { get; private set; }
        public BBRay Ray { get; private set; }

        /// <summary>
        /// The box is rebuilt from the current endpoint positions on every access and is never
        /// cached.
        /// </summary>
        public BBVector3 BBMinimum
        {
            get { return BBVector3.Minimize(Start.Position, End.Position); }
        }

        public BBVector3 BBMaximum
        {
            get { return BBVector3.Maximize(Start.Position, End.Position); }
        }

        public BBBoundingBox BoundingBox
        {
            get { return new BBBoundingBox(BBMinimum, BBMaximum); }
        }

        public Polyhedron Polyhedron
        {
            get { return polyhedron; }
            private set { polyhedron = value; }
        }

        public IEnumerable<Polyhedron.CoEdgePlaneIntersection> Intersections
        {
            get { return _intersectionWithFace.Values; }
        }


        public Edge(Polyhedron pPolyhedron, Vertex pStart, Vertex pEnd)
        {
            Start = pStart;
            End = pEnd;
            Polyhedron = pPolyhedron;
            // The edge registers itself with its vertices before Ray and the lists exist, so
            // vertex code that reads this edge at that moment would find them unset.
            Start.AddAdjacentEdge(pPolyhedron, this);
            End.AddAdjacentEdge(pPolyhedron, this);
            Ray = BBRay.FromPoints(Start.Position, End.Position);
            AdjacentFaces = new LinkedList<FaceAdjacency>();
            _intersectionWithFace = new Dictionary<PolyFace, Polyhedron.CoEdgePlaneIntersection>();
        }

        /// <summary>
        /// Recomputes Ray from the current endpoint positions; ModifyCoordinate and position
        /// changes leave Ray holding the old values until this runs.
        /// </summary>
        internal void InvalidateHalfEdgesCache()
        {
            Ray = BBRay.FromPoints(Start.Position, End.Position);
        }

        /// <summary>
        /// Adjacencies built from a coedge of another edge are ignored. When AdjacentFaces already
        /// contains an equal entry, nothing is inserted, but the rotation at the end still runs.
        /// </summary>
        internal void AddFaceAdjacency(CoEdge pCoEdge, PolyFace pPolyFace)
        {
            if (pCoEdge.Edge != this)
            {
                return;
            }
            FaceAdjacency pNewAdjacency = new FaceAdjacency(pPolyFace, pCoEdge, this);
            if (!AdjacentFaces.Contains(pNewAdjacency))
            {
                if (AdjacentFaces.Count == 0)
                {
                    AdjacentFaces.AddLast(pNewAdjacency);
                }
                else if (AdjacentFaces.Count == 1)
                {
                    // With one entry, the new adjacency goes after it when the existing entry's
                    // CWIsInterior is true and before it otherwise.
                    if (AdjacentFaces.First.Value.CWIsInterior)
                    {
                        AdjacentFaces.AddLast(pNewAdjacency);
                    }
                    else
                    {
                        AdjacentFaces.AddFirst(pNewAdjacency);
                    }
                }
                else
                {
                    // Walks consecutive pairs and inserts the new adjacency between the first pair
                    // whose face directions VectorIsBetween reports it lies between, using
                    // -Ray.Direction as the axis argument; with no such pair it is appended.
                    LinkedListNode<FaceAdjacency> ins = AdjacentFaces.First;
                    while (ins != null && ins.Next != null)
                    {
                        BBVector3 first = ins.Value.FaceDirection;
                        ins = ins.Next;
                        BBVector3 second = ins.Value.FaceDirection;
                        if (BBVector3.VectorIsBetween(pNewAdjacency.FaceDirection, first, second, -Ray.Direction, false))
                        {
                            AdjacentFaces.AddBefore(ins, pNewAdjacency);
                            // A middle insertion never changes the first node, so returning here
                            // skips the rotation below.
                            return;
                        }
                    }
                    AdjacentFaces.AddLast(pNewAdjacency);
                }
            }
            // Moves the first entry to the end once when its CWIsInterior is false; only one
            // rotation is done, not a search.
            if (!AdjacentFaces.First.Value.CWIsInterior)
            {
                AdjacentFaces.AddLast(AdjacentFaces.First.Value);
                AdjacentFaces.RemoveFirst();
            }
        }

        internal void RemoveFaceAdjacency(PolyFace pAdjacentFace, CoEdge pCoEdge)
        {
            AdjacentFaces.Remove(new FaceAdjacency(pAdjacentFace, pCoEdge));
        }

        /// <summary>
        /// Only the first adjacency naming the old face is changed; both endpoints are then updated
        /// for this edge's polyhedron.
        /// </summary>
        internal void ReplaceFaceAdjacency(PolyFace _AdjacentFace, PolyFace pReplacement)
        {
            for (LinkedListNode<FaceAdjacency> pCE = AdjacentFaces.First;
                 pCE != null;
                 pCE = pCE.Next)
            {
                if (pCE.Value.AdjacentFace == _AdjacentFace)
                {
                    pCE.Value.AdjacentFace = pReplacement;
                    break;
                }
            }
            Start.ReplaceAdjacentFace(this.Polyhedron, _AdjacentFace, pReplacement);
            End.ReplaceAdjacentFace(this.Polyhedron, _AdjacentFace, pReplacement);
        }

        /// <summary>
        /// The distance test is strict, and Start is checked first, so when both endpoints are
        /// within tolerance Start is returned; null means neither is.
        /// </summary>
        public Vertex GetVertex(BBVector3 pPosition, double pTolerance)
        {
            if ((Start.Position - pPosition).Length() < pTolerance)
            {
                return Start;
            }
            if ((End.Position - pPosition).Length() < pTolerance)
            {
                return End;
            }
            return null;
        }

        /// <summary>
        /// pT is the ray parameter, 0 at Start and 1 at End; pIntersection is set even when the
        /// crossing lies outside the segment, and only the return value says whether it is on it.
        /// </summary>
        public bool Intersect(BBPlane pPlane, out BBVector3 pIntersection)
        {
            double pT;
            Ray.Intersect(pPlane, out pT);
            pIntersection = Ray.GetPointAt(pT);
            return pT >= 0 && pT <= 1;
        } 
        
        /// <summary>
        /// Requires unit directions with an absolute dot product above 0.99999, and every endpoint
        /// of each edge within 1e-6 of the other edge's line.
        /// </summary>
        internal bool IsCollinearAndOverlapping(Edge pEdge)
        {
            bool collinear;
            bool overlapping;

            BBVector3 Diff = this.Ray.Direction;
            collinear = Math.Abs(BBVector3.Dot(Diff.Normalized(),
                                             pEdge.Ray.Direction.Normalized())) >
                        0.99999;

            overlapping = this.Ray.PerpendicularDistance(pEdge.Start.Position) < 0.000001 &&
                         pEdge.Ray.PerpendicularDistance(this.Start.Position) < 0.000001 &&
                         this.Ray.PerpendicularDistance(pEdge.End.Position) < 0.000001 &&
                         pEdge.Ray.PerpendicularDistance(this.End.Position) < 0.000001;

            return collinear && overlapping;
        }

        internal bool IntersectSegments(Edge pEdge, double pTolerance, out BBVector3 pClosestPoint)
        {
            return IntersectSegments(pEdge.Start.Position, pEdge.End.Position, pTolerance, out pClosestPoint);
        }

        /// <summary>
        /// Solves for the closest points of the two infinite lines, tu along this edge and tv along
        /// a to b. Example: this edge (0,0,0) to (2,0,0), a=(1,-1,0), b=(1,1,0) gives uu=4, vv=4,
        /// v01=0, uv0=-2, u01=2, denom=16, tu=0.5 and tv=0.5, both at (1,0,0).
        /// </summary>
        internal bool IntersectSegments(BBVector3 a, BBVector3 b, double pTolerance, out BBVector3 pClosestPoint)
        {
            pClosestPoint = BBVector3.Zero;
            BBVector3 u1 = this.Start.Position;
            BBVector3 u2 = this.End.Position;
            BBVector3 v1 = a;
            BBVector3 v2 = b;
            BBRay linev = new BBRay(v1, v2 - v1);

            double u01 = BBVector3.Dot(u1 - v1, v2 - v1);
            double v01 = BBVector3.Dot(v2 - v1, u2 - u1);
            double uv0 = BBVector3.Dot(u1 - v1, u2 - u1);
            double vv = BBVector3.Dot(v2 - v1, v2 - v1);
            double uu = BBVector3.Dot(u2 - u1, u2 - u1);

            // denom is zero, up to rounding relative to uu * vv, for parallel lines or a
            // zero-length segment. For example, when a equals b, vv and v01 are 0, so denom is 0.
            // Returning here also guards the later division by vv.
            double denom = (uu * vv - v01 * v01);
            if (Math.Abs(denom) <= 1e-12 * uu * vv)
            {
                return false;
            }

            double tu = (u01 * v01 - uv0 * vv) / denom;
            double tv = (u01 + tu * v01) / vv;

            pClosestPoint = this.Ray.GetPointAt(tu);
            BBVector3 pv = linev.GetPointAt(tv);

            // The small slack keeps hits at an exact endpoint from being lost to rounding; closest
            // points outside either segment return false.
            double epsilon = 0.00000002;
            if (tu >= -epsilon && tu <= 1 + epsilon && tv >= -epsilon && tv <= 1 + epsilon)
            {
                return (pv - pClosestPoint).Length() < pTolerance;
            }

            return false;
        }

        /// <summary>
        /// Distance to the segment rather than the line. Example: edge (0,0,0) to (2,0,0) and point
        /// (3,1,0) project past End, so the result is the distance to End, sqrt(2).
        /// </summary>
        public double DistanceTo(BBVector3 pPoint)
        {
            double pU = this.Ray.GetProjectedParameterValue(pPoint);
            if (pU < 0.0)
            {
                return BBVector3.Distance(pPoint, this.Start.Position);
            }
            if (pU > 1)
            {
                return BBVector3.Distance(pPoint, this.End.Position);
            }
            return this.Ray.PerpendicularDistance(pPoint);
        }

        internal bool IsBetweenPlanes(BBPlane pPlane)
        {
            // True only when PointIsAbove holds for both endpoints.
            return pPlane.PointIsAbove(Start.Position) && pPlane.PointIsAbove(End.Position);
        }

        public EdgeKey GetEdgeKey()
        {
            return new EdgeKey(this.Start, this.End);
        }

        public override string ToString()
        {
            return "Edge[" + Start.Index + "," + End.Index + "]";
        }

        internal bool FindIntersection(PolyFace pPolyFace, out Polyhedron.CoEdgePlaneIntersection pIntersection)
        {
            return _intersectionWithFace.TryGetValue(pPolyFace, out pIntersection);
        }

        internal void SetIntersection(PolyFace pPolyFace, Polyhedron.CoEdgePlaneIntersection pIntersection)
        {
            if (!_intersectionWithFace.ContainsKey(pPolyFace))
            {
                _intersectionWithFace.Add(pPolyFace, pIntersection);
            }
        }

        /// <summary>
        /// Returns null when pVertex is neither endpoint.
        /// </summary>
        internal Vertex GetAdjacentVertex(Vertex pVertex)
        {
            if (this.Start == pVertex)
            {
                return this.End;
            }
            if (this.End == pVertex)
            {
                return this.Start;
            }
            return null;
        }

        /// <summary>
        /// When both endpoints are pV, only Start is replaced.
        /// </summary>
        internal void ModifyCoordinate(Vertex pV, Vertex pReplacement)
        {
            if (this.Start == pV)
            {
                this.Start = pReplacement;
            }
            else if (this.End == pV)
            {
                this.End = pReplacement;
            }
        }
    }
}
