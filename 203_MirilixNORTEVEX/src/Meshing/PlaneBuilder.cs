/*
 * Triangulates flat polygons, given as one or more 3D point loops, by projecting them onto a 2D
 * frame lying in their plane and passing the resulting UV loops to the inherited Delaunay
 * triangulator. Each static Triangulate overload gets a normal, either from CalculateNormal on the
 * first loop or from the caller, builds a frame from the first two points of that loop, constructs
 * a PlaneBuilder and converts the points with ConvertToUV before calling TriangulateDelaunay.
 * ConvertToUV also registers every position and normal in MeshInfo. TriangulateExtrudedPlane calls
 * Triangulate for the cap and then adds a mirrored cap and side walls to form a closed prism.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

namespace Mirilix.NORTEVEX.Meshing
{
    public class PlaneBuilder : MeshBuilder
    {
        /// <summary>
        /// Raw plane normal; it is not normalized here, and the Normal property may hand out its
        /// negation.
        /// </summary>
        private BBVector3 normal;
        /// <summary>
        /// origin, xAxis and yAxis define the UV frame: a point's UV is its offset from origin
        /// measured along the two axes.
        /// </summary>
        private BBVector3 origin;
        private BBVector3 xAxis;
        private BBVector3 yAxis;

        #region Triangulation

        private BBVector3 Normal
        {
            // Every vertex normal and both GetNormal overloads use this value, so the
            // OutwardFacingNormals flag from the base class flips the whole plane at once.
            get { return (OutwardFacingNormals) ? normal : -normal; }
        }

        /// <summary>
        /// Reorders the list in place so that the loop with the largest bounding-box diameter comes
        /// first, because later code takes the normal and the UV frame from loop 0. For example,
        /// diameters [2, 5, 3] swap entries 0 and 1 to give [5, 2, 3]. The comparison is strict, so
        /// on a tie the earlier loop wins. Only the two swapped entries change position.
        /// </summary>
        static void AssertLegalCase(List<List<BBVector3>> pVertexLoops)
        {
            int longestLoopIndex = 0;
            double max = double.MinValue;
            int index = 0;
            foreach (var loop in pVertexLoops)
            {
                var bbox = BBBoundingBox.FromPoints(loop);
                if (bbox.Diameter > max)
                {
                    max = bbox.Diameter;
                    longestLoopIndex = index;
                }
                ++index;
            }
            if (longestLoopIndex != 0)
            {
                var temp = pVertexLoops[longestLoopIndex];
                pVertexLoops[longestLoopIndex] = pVertexLoops[0];
                pVertexLoops[0] = temp;
            }
        }

        public static List<int> Triangulate(List<BBVector3> pVertexLoop, bool pReverseWinding = false, bool pMaterialToLeft = true)
        {
            // Wraps the single loop as the only, and therefore outer, loop.
            return Triangulate(new List<List<BBVector3>>(1) { pVertexLoop }, pReverseWinding, pMaterialToLeft);
        }

        public static List<int> Triangulate(List<List<BBVector3>> pVertexLoops, bool pReverseWinding = false, bool pMaterialToLeft = true)
        {
            // Returns an empty index list when there are no loops. The three-point check comes
            // after the reordering, so it applies to the largest loop.
            if (pVertexLoops.Count == 0)
            {
                return new List<int>(0);
            }
            PlaneBuilder.AssertLegalCase(pVertexLoops);
            if (pVertexLoops[0].Count < 3)
            {
                return new List<int>(0);
            }

            // CalculateNormal works on indices, so the outer loop is described as 0..n-1 in its
            // own order.
            var indicesForNormal = new List<int>(pVertexLoops[0].Count);
            for (var i = 0; i < pVertexLoops[0].Count; i++)
            {
                indicesForNormal.Add(i);
            }
            var norm = CalculateNormal(pVertexLoops[0], indicesForNormal, pMaterialToLeft);
            // The normal is negated before dir2 is derived, so a reversed winding also mirrors the
            // UV frame.
            if (pReverseWinding) { norm = -norm; }

            var origin = pVertexLoops[0][0];
            // For coplanar input, dir1 lies in the plane, so dir2 = norm × dir1 is also in the
            // plane and perpendicular to dir1. The constructor normalizes both axes.
            var dir1 = BBVector3.Normalize(pVertexLoops[0][1] - pVertexLoops[0][0]);
            var dir2 = BBVector3.Cross(norm, dir1);

            // Uses tolerance 1.0, outward-facing normals and an outer loop that is not flagged as
            // first.
            var builder = new PlaneBuilder(norm, origin, dir1, dir2, 1.0, true, false, pMaterialToLeft);
            // With reversed winding, the base class's material direction is flipped as well as the
            // normal.
            if (pReverseWinding) { builder.FlipMaterialDirection(); }
            List<PositionNormalUV> vertexList = new List<PositionNormalUV>();
            LinkedList<LinkedList<int>> indexLoops = new LinkedList<LinkedList<int>>();
            // ParameterizeTrimLoops projects each loop to UV vertices. BuildIndexLoops then fills
            // vertexList and indexLoops through the ref parameters, and these feed the 2D Delaunay
            // triangulation. TriangulateExtrudedPlane reads the result as triples of indices into
            // the loops' points concatenated in order.
            builder.BuildIndexLoops(builder.ParameterizeTrimLoops(pVertexLoops), ref vertexList, ref indexLoops);
            return builder.TriangulateDelaunay(indexLoops, vertexList, MeshTriangulator.FlipMode.DELAUNAY_2D);
        }

        /// <summary>
        /// Triangulates loops given as indices into a shared point list. The normal and the frame
        /// come from the first index loop.
        /// </summary>
        public static List<int> Triangulate(List<BBVector3> pVertexList, List<List<int>> pIndexLoops, bool pReverseWinding, bool pMaterialToLeft)
        {
            if (pIndexLoops.Count == 0 || pIndexLoops[0].Count < 3)
            {
                return new List<int>(0);
            }

            var norm = CalculateNormal(pVertexList, pIndexLoops[0], pMaterialToLeft);
            if (pReverseWinding) { norm = -norm; }

            var origin = pVertexList[pIndexLoops[0][0]];
            var dir1 = BBVector3.Normalize(pVertexList[pIndexLoops[0][1]] - pVertexList[pIndexLoops[0][0]]);
            var dir2 = BBVector3.Cross(norm, dir1);

            var builder = new PlaneBuilder(norm, origin, dir1, dir2, 1.0, true, false, pMaterialToLeft);
            if (pReverseWinding) { builder.FlipMaterialDirection(); }

            // Converts the whole point list, not only the points in the loops, so index i in the
            // UV list matches index i in pVertexList.
            var vertexList = builder.ConvertToUV(pVertexList);
            // Collects the distinct indices used by every loop. Duplicates collapse in the set,
            // and the list is passed to TriangulateDelaunay as its mandatory indices.
            var removeSet = new HashSet<int>();
            foreach (var indices in pIndexLoops)
            {
                foreach (var index in indices)
                {
                    removeSet.Add(index);
                }
            }
            var mandatory = removeSet.ToList();
            return builder.TriangulateDelaunay(pIndexLoops, vertexList, MeshTriangulator.FlipMode.DELAUNAY_2D, mandatory);
        }


        /// <summary>
        /// Works like the overload above, but uses the caller's normal as given instead of
        /// computing one.
        /// </summary>
        public static List<int> Triangulate(List<BBVector3> pVertexList, List<List<int>> pIndexLoops, BBVector3 pNormal, bool pReverseWinding, bool pMaterialToLeft)
        {
            if (pIndexLoops.Count == 0 || pIndexLoops[0].Count < 3)
            {
                return new List<int>(0);
            }

            // A single three-index loop is already a triangle, so that loop's own list is returned
            // without triangulating.
            if (pIndexLoops.Count == 1 && pIndexLoops[0].Count == 3)
            {
                return pIndexLoops[0];
            }

            var norm = pNormal;

            var origin = pVertexList[pIndexLoops[0][0]];
            var dir1 = BBVector3.Normalize(pVertexList[pIndexLoops[0][1]] - pVertexList[pIndexLoops[0][0]]);
            var dir2 = BBVector3.Cross(norm, dir1);

            var builder = new PlaneBuilder(norm, origin, dir1, dir2, 1.0, true, false, pMaterialToLeft);

            var vertexList = builder.ConvertToUV(pVertexList);
            var removeSet = new HashSet<int>();
            foreach (var indices in pIndexLoops)
            {
                foreach (var index in indices)
                {
                    removeSet.Add(index);
                }
            }
            var mandatory = removeSet.ToList();
            return builder.TriangulateDelaunay(pIndexLoops, vertexList, MeshTriangulator.FlipMode.DELAUNAY_2D, mandatory);
        }


        /// <summary>
        /// Builds a closed prism. Output vertices 0..count-1 are the loop points, and
        /// count..2·count-1 are the same points moved by pDirection·pDepth. The index list holds
        /// the triangulated cap, then the mirrored cap on the moved copy, then two triangles for
        /// each loop edge.
        /// </summary>
        public static void TriangulateExtrudedPlane(List<List<BBVector3>> pVertexLoops, BBVector3 pDirection, float pDepth, bool pMaterialToLeft, out List<BBVector3> pVertexList, out List<int> pIndexList)
        {
            // The list is reordered before the vertices are concatenated, so the concatenation
            // order matches the order that Triangulate sees. Its own reordering then finds the
            // largest loop already first.
            PlaneBuilder.AssertLegalCase(pVertexLoops);
            var count = 0;
            foreach (var loop in pVertexLoops)
            {
                count += loop.Count;
            }
            var vertices = new List<BBVector3>(count * 2);
            foreach (var loop in pVertexLoops)
            {
                foreach (var vert in loop)
                {
                    vertices.Add(vert);
                }
            }
            var outZ = false;
            var norm = CalculateNormal(pVertexLoops[0], pMaterialToLeft);
            // When the loop normal points along the extrusion direction, the cap is triangulated
            // with reversed winding so that it faces away from the extruded copy.
            if (BBVector3.Dot(norm, pDirection) > 0)
            {
                outZ = true;
            }
            var indicesList = Triangulate(pVertexLoops, outZ, pMaterialToLeft);
            // The count is taken before anything is appended, so the loop below reads only the
            // first cap's triangles.
            var topIndicesCount = indicesList.Count;

            // Add the bottom face
            for (var i = 0; i < count; i++)
            {
                vertices.Add(vertices[i] + pDirection * pDepth);
            }
            var ptr = 0;
            while (ptr < topIndicesCount)
            {
                var x = indicesList[ptr++];
                var y = indicesList[ptr++];
                var z = indicesList[ptr++];
                // The triangle is shifted by count onto the moved copy, and y and z are swapped to
                // reverse its winding, so it faces the other way. For example, (0, 1, 2) with
                // count 4 becomes (4, 6, 5).
                indicesList.Add(x + count);
                indicesList.Add(z + count);
                indicesList.Add(y + count);
            }
            var total = 0;
            for (var loop = 0; loop < pVertexLoops.Count; ++loop)
            {
                for (var i = 0; i < pVertexLoops[loop].Count; )
                {
                    var idx0 = i + total;
                    // The pre-increment both advances the loop and picks the next point. The
                    // modulo wraps the last edge back to the loop's first point: with 4 points, i
                    // = 3 gives idx0 = 3 and idx1 = 0. total offsets these indices by the sizes of
                    // earlier loops.
                    var idx1 = (++i) % (pVertexLoops[loop].Count) + total;
                    // The two wall triangles for the edge idx0→idx1 use opposite vertex orders in
                    // the two branches, matching the cap orientation chosen through outZ.
                    if (outZ)
                    {
                        indicesList.Add(idx0);
                        indicesList.Add(idx0 + count);
                        indicesList.Add(idx1);
                        indicesList.Add(idx0 + count);
                        indicesList.Add(idx1 + count);
                        indicesList.Add(idx1);
                    }
                    else
                    {
                        indicesList.Add(idx0);
                        indicesList.Add(idx1);
                        indicesList.Add(idx0 + count);
                        indicesList.Add(idx0 + count);
                        indicesList.Add(idx1);
                        indicesList.Add(idx1 + count);
                    }
                }
                total += pVertexLoops[loop].Count;
            }
            pVertexList = vertices;
            pIndexList = indicesList;
        }
        #endregion
        
        #region Constructor

        /// <summary>
        /// The axes are normalized on the stored values. The normal is stored as given.
        /// </summary>
        public PlaneBuilder(BBVector3 pNormal, BBVector3 pOrigin, BBVector3 pXAxis, BBVector3 pYAxis, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false, bool pMaterialToLeft = true)
            : base(false, false, pMaterialToLeft, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.DELAUNAY_2D, pTolerance)
        {
            normal = pNormal;
            origin = pOrigin;
            xAxis = pXAxis;
            yAxis = pYAxis;
            xAxis.Normalize();
            yAxis.Normalize();
        }
        #endregion
        #region Conversion

        private List<PositionNormalUV> ConvertToUV(List<BBVector3> pVertices)
        {
            // Keeps the input order, so result index i corresponds to input vertex i.
            var points = new List<PositionNormalUV>(pVertices.Count);
            foreach (var v in pVertices)
            {
                points.Add(ConvertToUV(v));
            }
            return points;
        }

        public List<List<PositionNormalUV>> ParameterizeTrimLoops(List<List<BBVector3>> pTrimLoops)
        {
            var trimLoops = new List<List<PositionNormalUV>>(pTrimLoops.Count);
            foreach (var loop in pTrimLoops)
            {
                trimLoops.Add(ConvertToUV(loop));
            }
            return trimLoops;
        }

        public override PositionNormalUV ConvertToUV(BBVector3 v)
        {
            // Each call adds the position and the current Normal to MeshInfo and keeps the
            // returned indices.
            var nv = new PositionNormalUV(MeshInfo);
            nv.PositionIndex = MeshInfo.AddVertex(v);
            nv.NormalIndex = MeshInfo.AddNormal(Normal);
            var vecToPoint = v - origin;
            // Projects the offset onto the two axes and drops the part along the normal. For
            // example, with origin (0,0,0), xAxis (1,0,0) and yAxis (0,1,0), the point (2,3,5)
            // maps to UV (2,3).
            nv.UV = new BBVector2(BBVector3.Dot(vecToPoint, xAxis), BBVector3.Dot(vecToPoint, yAxis));
            return nv;
        }

        public override BBVector3 ConvertFromUV(BBVector2 pUV)
        {
            // Rebuilds a point from its UV in the plane. UV (2,3) in the frame above gives
            // (2,3,0), so a point's height off the plane is not recovered.
            return origin + xAxis * pUV.X + yAxis * pUV.Y;
        }

        #endregion


        #region Normal calculation

        public static BBVector3 CalculateNormal(List<BBVector3> pVertexLoop, bool pMaterialToLeft = false)
        {
            // Uses every point, in list order, as the loop. Note that pMaterialToLeft defaults to
            // false here, while Triangulate defaults it to true.
            var loop = new List<int>(pVertexLoop.Count);
            for (var i = 0; i < pVertexLoop.Count; i++)
            {
                loop.Add(i);
            }
            return CalculateNormal(pVertexLoop, loop, pMaterialToLeft);
        }

        /// <summary>
        /// Candidate hull edge from index1 to index2, with the set of points still found on its
        /// outer side.
        /// </summary>
        private class Edge
        {
            public int index1;
            public int index2;
            public HashSet<int> AssociatedPoints = new HashSet<int>();
        }

        //Calculate the normal of a vertex loop with variable index arrangement
        //Same concept as polygon normal
        public static BBVector3 CalculateNormal(List<BBVector3> pPoints, List<int> pIndexLoop, bool pMaterialToLeft = false)
        {
            // Finds convex-hull points of the loop, then forms the normal from the first three of
            // them, in loop order, that are not nearly collinear. p0 is the point farthest from
            // the coordinate origin, p1 the point farthest from p0, and p2 the point farthest from
            // the line p0p1. Their cross product fixes a reference side that is used to sort the
            // remaining points against the triangle's edges.
            var points = new List<int>();
            // The set removes duplicate indices, so a repeated point is considered only once.
            var kPoints = new HashSet<int>(pIndexLoop);
            var dist = double.MinValue;
            var index = 0;
            foreach (var i in kPoints)
            {
                var p = pPoints[i];
                var d = p.LengthSquared();
                if (d > dist)
                {
                    dist = d;
                    index = i;
                }
            }

            //We choose p0 to be the furthest from the origin of the mesh, A point on the convex hull guaranteed
            var p0i = index;
            kPoints.Remove(p0i);
            var p0 = pPoints[p0i];
            dist = double.MinValue;
            index = 0;
            //We then choose p1 to be the furthest from p0, A point on the convex hull guaranteed
            foreach (var i in kPoints)
            {
                var p = pPoints[i] - p0;
                var d = p.LengthSquared();
                if (d > dist)
                {
                    dist = d;
                    index = i;
                }
            }
            var p1i = index;
            kPoints.Remove(p1i);
            var p1 = pPoints[p1i];

            //We now choose p2 to be the point furthest from the line spanning p0, p1, a point on the convex hull is guaranteed
            dist = double.MinValue;
            index = 0;
            foreach (var i in kPoints)
            {
                var d = BBVector3.GetDistanceSquaredToLine(p0, p1, pPoints[i]);
                if (d > dist)
                {
                    dist = d;
                    index = i;
                }
            }
            kPoints.Remove(index);
            // Reference orientation of the starting triangle p0→p1→p2. Its sign only decides which
            // side of each edge counts as outside.
            var norm = BBVector3.Cross(p1 - p0, pPoints[index] - p1);

            var firstEdge = new Edge { index1 = p0i, index2 = p1i };
            //Check for edge1 points
            foreach (var i in kPoints)
            {
                var cross = BBVector3.Cross(pPoints[i] - p0, p1 - p0);
                var crossNormalDot = BBVector3.Dot(cross, norm);
                // A point is outside edge p0→p1 when the cross product points along norm. Each
                // point is assigned to at most one edge, because it is removed before the next
                // edge is checked. Points outside no edge lie inside the triangle and are dropped.
                if (crossNormalDot > 0)
                {
                    firstEdge.AssociatedPoints.Add(i);
                }
            }
            foreach (var i in firstEdge.AssociatedPoints)
            {
                kPoints.Remove(i);
            }


            var secondEdge = new Edge { index1 = p1i, index2 = index };
            //Check for edge2 points
            foreach (var i in kPoints)
            {
                var cross = BBVector3.Cross(pPoints[i] - p1, pPoints[index] - p1);
                var crossNormalDot = BBVector3.Dot(cross, norm);
                if (crossNormalDot > 0)
                {
                    secondEdge.AssociatedPoints.Add(i);
                }
            }
            foreach (var i in secondEdge.AssociatedPoints)
            {
                kPoints.Remove(i);
            }
            
            var thirdEdge = new Edge { index1 = index, index2 = p0i };
            //Check for edge3 points
            foreach (var i in kPoints)
            {
                var cross = BBVector3.Cross(pPoints[i] - pPoints[index], p0 - pPoints[index]);
                var crossNormalDot = BBVector3.Dot(cross, norm);
                if (crossNormalDot > 0)
                {
                    thirdEdge.AssociatedPoints.Add(i);
                }
            }
            foreach (var i in thirdEdge.AssociatedPoints)
            {
                kPoints.Remove(i);
            }

            //At this stage we set up the initial parameterization. The points of each edge lie outside that edge
            //However this does not mean that they are bound by the other edges. To fix this we initialize a set of lines
            var hullCandidates = new HashSet<Edge>();
            hullCandidates.Add(firstEdge);
            hullCandidates.Add(secondEdge);
            hullCandidates.Add(thirdEdge);
            var edgesCleanedUp = true;
            // Repeats a quickhull-style split. Each edge that still has outside points is replaced
            // by two edges through its farthest point, and the outside points are divided between
            // the two. Points within 1e-05 of a new edge are dropped rather than kept.
            while (edgesCleanedUp)
            {
                //Repeat trying to find edges that are guaranteed to be the outline of the convex. We have already satisfied this condition with the for the starting edges
                //However the edges are not completely parameterized. 
                edgesCleanedUp = false;
                var compleded = new HashSet<Edge>();
                var cross = new HashSet<Edge>();
                foreach (var e in hullCandidates)
                {
                    //Because we do not know if there are any points in the parameterization that are not guaranteed to be on the points hull. We need to identiy such points Q_i
                    //Q_i \notin \bigcup E_i E_k\{e_i} where {e_k}\{e_i} are edges created between the points on the line a,b and the start and end points
                    if (e.AssociatedPoints.Count > 0)
                    {
                        dist = double.MinValue;
                        index = 0;
                        foreach (var i in e.AssociatedPoints)
                        {
                            //We pick the point that is the furthest from the two endpoints of the edge
                            var d = BBVector3.GetDistanceSquaredToLine(pPoints[e.index2], pPoints[e.index1], pPoints[i]);
                            if (d > dist)
                            {
                                dist = d;
                                index = i;
                            }
                        }
                        //A point on the convex hull is guaranteed here
                        compleded.Add(e);
                        var newEdge = new Edge { index1 = e.index1, index2 = index };
                        foreach (var i in e.AssociatedPoints)
                        {
                            var createdCross = BBVector3.Cross(pPoints[i] - pPoints[newEdge.index1], pPoints[newEdge.index2] - pPoints[newEdge.index1]);
                            var newCross = BBVector3.Dot(createdCross, norm);
                            // Any point reassigned to a new edge requests another pass. The loop
                            // ends once no split leaves outside points.
                            if (newCross > 1e-05)
                            {
                                edgesCleanedUp = true;
                            
                            }
                            if (newCross > 1e-05)
                            {
                                newEdge.AssociatedPoints.Add(i);
                            }
                        }
                        cross.Add(newEdge);
                        foreach (var i in newEdge.AssociatedPoints)
                        {
                            e.AssociatedPoints.Remove(i);
                        }

                        newEdge = new Edge { index1 = index, index2 = e.index2 };
                        foreach (var i in e.AssociatedPoints)
                        {
                            var createdCross = BBVector3.Cross(pPoints[i] - pPoints[newEdge.index1], pPoints[newEdge.index2] - pPoints[newEdge.index1]);
                            var newCross = BBVector3.Dot(createdCross, norm);
                            if (newCross > 1e-05)
                            {
                                edgesCleanedUp = true;
                                newEdge.AssociatedPoints.Add(i);
                            }
                        }
                        cross.Add(newEdge);
                        foreach (var i in newEdge.AssociatedPoints)
                        {
                            e.AssociatedPoints.Remove(i);
                        }
                    }
                }
                // Split edges are removed only after the enumeration over hullCandidates has
                // ended, because a HashSet cannot change while it is being enumerated. The new
                // edges are added afterwards.
                while (compleded.Count > 0)
                {
                    var e = compleded.GetEnumerator();
                    e.MoveNext();
                    var next = e.Current;
                    hullCandidates.Remove(next);
                    compleded.Remove(next);
                }
                foreach (var e in cross)
                {
                    hullCandidates.Add(e);
                }
            }
            // Each remaining edge adds its start index, so together these cover the hull's
            // vertices.
            foreach (var e in hullCandidates)
            {
                points.Add(e.index1);
            }
            var hullPoints = new List<int>();
            // Go through the loop of points passed in in an ordered way and only add the ones that are on the 
            // hull of the polygon in the same order 
            foreach (var i in pIndexLoop)
            {
                // Keeps a window of the three most recent hull points in loop order. The oldest is
                // dropped whenever the window is full, even if the current index is not a hull
                // point.
                if (hullPoints.Count == 3)
                {
                    hullPoints.RemoveAt(0);
                }
                if (points.Contains(i))
                {
                    hullPoints.Add(i);
                }
                // Stops at the first window whose two steps are not nearly parallel, that is,
                // where the cosine between the normalized directions is at most 0.9999.
                if (hullPoints.Count == 3 && !(BBVector3.Dot(BBVector3.Normalize(pPoints[hullPoints[1]]- pPoints[hullPoints[0]]),
                    BBVector3.Normalize(pPoints[hullPoints[2]] - pPoints[hullPoints[1]])) > 0.9999))
                {
                    break;
                }
            }
            if (hullPoints.Count != 3)
            {
                // Returns the zero vector when no such three points exist, for example when every
                // hull point lies on one line.
                return new BBVector3(0, 0, 0);
            }
            else
            {
                // With loop-ordered hull points (0,0,0), (1,0,0) and (1,1,0), the cross product is
                // (-1,0,0) × (0,1,0) = (0,0,-1). pMaterialToLeft turns this into (0,0,1).
                var value = BBVector3.Cross(pPoints[hullPoints[0]] - pPoints[hullPoints[1]], pPoints[hullPoints[2]] - pPoints[hullPoints[1]]);
                value.Normalize();
                if (pMaterialToLeft)
                {
                    value = -value;
                }
                return value;
            }
        }

        #endregion


        public override BBVector3 GetNormal(BBVector3 pPosition)
        {
            // The normal is the same across the whole plane, so the position and the UV are
            // ignored.
            return Normal;
        }

        public override BBVector3 GetNormal(BBVector2 pUV)
        {
            return Normal;
        }

        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            // Always returns false for this builder.
            return false;
        }

        public static Stopwatch timer = new Stopwatch();
        public static int BuildCount = 0;
    }
}
