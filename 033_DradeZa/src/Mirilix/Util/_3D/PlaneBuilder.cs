/*
 * Triangulates planar polygons and maps points between 3D space and a plane's 2D coordinates. Each
 * PlaneBuilder holds an origin, two in-plane axes and a normal. ConvertToUV registers a point and
 * the normal with MeshInfo and records its U and V along the axes, while ConvertFromUV rebuilds a
 * point as origin + U·x + V·y. The static Triangulate overloads derive such a frame from the outer
 * loop through CalculateNormal, build a throwaway PlaneBuilder, parameterize the loops and hand
 * them to the inherited Delaunay triangulation. TriangulateExtrudedPlane reuses this for one cap,
 * then adds the mirrored far cap and the side walls. The build overrides add their time to one
 * static stopwatch and counter shared by every instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Geometry;
using Mirilix.PRC.Types.Surface;
using Mirilix.PRC.Types.Topology.Geometry;
using Mirilix.PRC.Types.Topology.Faces;
using Mirilix.PRC.Types.Topology;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using SlimDX;
using System.Xml.Serialization;
using Mirilix.Util._3D;

namespace Mirilix.Util._3D
{
    public class PlaneBuilder:MeshBuilder
    { 
        private PRCVector3d mNormal;
        /// <summary>
        /// The "Normal" of the plane accounting for OutwardFacingNormals
        /// </summary>
        private PRCVector3d mOffsetNormal
        {
            get
            {
                // The flip is applied here rather than stored in mNormal, so the frame stays
                // unchanged and only the normals handed out by GetNormal and ConvertToUV follow
                // the setting.
                if (!OutwardFacingNormals)
                {
                    return -mNormal;
                }
                return mNormal;
            }
        }
        /// <summary>
        /// Frame of the plane: a point lies at mOrigin + U·mXAxis + V·mYAxis, which is what
        /// ConvertFromUV computes.
        /// </summary>
        private PRCVector3d mOrigin;
        private PRCVector3d mXAxis;
        private PRCVector3d mYAxis;

        #region These functions can directly use Vector3 lists and use index lists for trim loops

        // These functions can directly use Vector3 lists and use index lists for trim loops.  
        // They are used for non-PRC planes (like polygon swept plane logic) that can use these lower level triangulation functions

        // use this function when you don't have any holes in your triangulation; just pass in the full polygon with all of its points.
        public static List<int> Triangulate(List<Vector3> pVertexLoop, bool pReverseWinding = false, bool pMaterialToLeft = true)
        {
            // Passes the single loop on as the outer loop with no holes, so its behaviour matches
            // the multi-loop overload, including the null return for fewer than three points.
            return Triangulate(new List<List<Vector3>>(1) { pVertexLoop }, pReverseWinding, pMaterialToLeft);
        }

        // use this function when the first loop is the outer polygon and any further loops are its holes
        public static List<int> Triangulate(List<List<Vector3>> pVertexLoops, bool pReverseWinding = false, bool pMaterialToLeft = true)
        {
            // Returns null, not an empty list, when there is no loop or the outer loop has fewer
            // than three points; TriangulateExtrudedPlane substitutes an empty list for that null.
            if (pVertexLoops.Count == 0 || pVertexLoops[0].Count < 3)
            {
                return null;
            }

            // An identity index loop over the outer polygon, so CalculateNormal sees only the
            // outer points and the hole loops have no effect on the normal.
            List<int> indices = new List<int>(pVertexLoops[0].Count);
            for (int i = 0; i < pVertexLoops[0].Count; i++)
            {
                indices.Add(i);
            }

            Vector3 normal = CalculateNormal(pVertexLoops[0], indices);
            if (pReverseWinding)
            {
                // Negating the normal also negates the y axis built from it below, which mirrors
                // the UV coordinates and so reverses the winding of the loops in the plane.
                normal = -normal;
            }
            PRCVector3d normalPRC = normal;
            PRCVector3d origin = pVertexLoops[0][0];
            // The frame starts at the first vertex, with x along the first edge, and y = normal ×
            // x lies in the plane at right angles to x.
            Vector3 xNormal = Vector3.Normalize(pVertexLoops[0][1] - pVertexLoops[0][0]);
            PRCVector3d xAxis = xNormal;
            Vector3 yNormal = Vector3.Cross(normal, xNormal);
            PRCVector3d yAxis = yNormal;

            // A temporary builder with tolerance 1.0 and outward normals, used only to supply
            // ConvertToUV and the inherited index-loop building and triangulation; the material
            // side comes from the caller.
            PlaneBuilder thisPlane = new PlaneBuilder(normalPRC, origin, xAxis, yAxis, 1.0, true, false, pMaterialToLeft);
            if (pReverseWinding)
            {
                thisPlane.FlipMaterialDirection();
            }
            List<PositionNormalUV> verts = new List<PositionNormalUV>();
            LinkedList<LinkedList<int>> trims = new LinkedList<LinkedList<int>>();
            // Each loop is converted to UV points, which registers its vertices in this builder's
            // MeshInfo, and the result is then turned into index loops for the triangulator.
            thisPlane.BuildIndexLoops(thisPlane.ParameterizeTrimLoops(pVertexLoops), ref verts, ref trims);

            // TriangulateExtrudedPlane reads the result as triangles of three indices each,
            // indexing the loops' vertices concatenated in loop order.
            return thisPlane.TriangulateDelaunay(trims, verts, MeshTriangulator.FlipMode.DELAUNAY_2D);
        }

        /// <summary>
        /// Same as the loop overload, but takes one shared vertex list with loops of indices into
        /// it; the first index loop is the outer boundary.
        /// </summary>
        public static List<int> Triangulate(List<Vector3> pVertexList, List<List<int>> pIndexLoops, bool pReverseWinding = false, bool pMaterialToLeft = true)
        {
            // Unlike the loop overload, this returns an empty list rather than null on degenerate
            // input.
            if (pIndexLoops.Count == 0 || pIndexLoops[0].Count < 3)
            {
                return new List<int>();
            }

            Vector3 normal = CalculateNormal(pVertexList, pIndexLoops[0]);
            if (pReverseWinding)
            {
                normal = -normal;
            }
            PRCVector3d normalPRC = normal;
            PRCVector3d origin = pVertexList[pIndexLoops[0][0]];
            Vector3 xNormal = Vector3.Normalize(pVertexList[pIndexLoops[0][1]] - pVertexList[pIndexLoops[0][0]]);
            PRCVector3d xAxis = xNormal;
            Vector3 yNormal = Vector3.Cross(normal, xNormal);
            PRCVector3d yAxis = yNormal;

            PlaneBuilder thisPlane = new PlaneBuilder(normalPRC, origin, xAxis, yAxis, 1.0, true, false, pMaterialToLeft);
            if (pReverseWinding)
            {
                thisPlane.FlipMaterialDirection();
            }
            // The whole vertex list is parameterized, so position k in verts stands for
            // pVertexList[k] and the index loops can be passed on unchanged.
            List<PositionNormalUV> verts = thisPlane.ParameterizeVertexList(pVertexList);

            return thisPlane.TriangulateDelaunay(pIndexLoops, verts, MeshTriangulator.FlipMode.DELAUNAY_2D);
        }

        /// <summary>
        /// Output order matches input order, and every point is registered with MeshInfo as a side
        /// effect of ConvertToUV.
        /// </summary>
        private List<PositionNormalUV> ParameterizeVertexList(List<Vector3> pVertexList)
        {
            List<PositionNormalUV> points = new List<PositionNormalUV>(pVertexList.Count);
            foreach (Vector3 p in pVertexList)
            {
                points.Add(ConvertToUV(p));
            }
            return points;
        }
        #endregion

        /// <summary>
        /// Keeps both the loop structure and the point order; each point is registered with
        /// MeshInfo through ConvertToUV.
        /// </summary>
        public List<List<PositionNormalUV>> ParameterizeTrimLoops(List<List<Vector3>> pTrimLoops)
        {
            List<List<PositionNormalUV>> loops = new List<List<PositionNormalUV>>(pTrimLoops.Count);
            foreach (List<Vector3> l in pTrimLoops)
            {
                List<PositionNormalUV> points = new List<PositionNormalUV>(l.Count);
                foreach (Vector3 v in l)
                {
                    points.Add(ConvertToUV(v));
                }
                loops.Add(points);
            }
            return loops;
        }

        /// <summary>
        /// Shared by all instances. Start resumes the stopwatch rather than resetting it, so
        /// Elapsed is the total over all timed calls, and BuildCount counts those calls.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();

        public static int BuildCount = 0;

        /// <summary>
        /// Used for timing and profiling
        /// </summary>
        public override APart3D BuildMesh(List<List<PositionNormalUV>> pTrimLoops, SlimDX.Direct3D9.Device pDevice, Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform, Shader3D pShader, string pName = "", bool pOutwardFacingNormals = true)
        {
            timer.Start();
            APart3D toReturn = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return toReturn;
        }
        /// <summary>
        /// Used for timing and profiling
        /// </summary>
        public override APart3D BuildMesh(List<List<PRCVector3d>> pTrimLoops, SlimDX.Direct3D9.Device pDevice, Annotation3D pAnnotation3D, SlimDX.Matrix pParentTransform, Shader3D pShader, string pName = "", bool pOutwardFacingNormals = true)        {
            timer.Start();
            APart3D toReturn = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return toReturn;
        }

        /// <summary>
        /// Used for timing and profiling
        /// </summary>
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            // AddToMesh adds to the same stopwatch and counter, so BuildCount mixes both kinds of
            // call.
            timer.Start();
            base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
            timer.Stop();
            BuildCount++;
        }

        #region Constructors
        /// <summary>
        /// This constructor is used to make an aligned plane for any face
        /// </summary>
        public PlaneBuilder(PRCTopoFace pTrimmingFace, bool pOutwardFacingNormals)
            : base(false, false, true, pOutwardFacingNormals, pTrimmingFace.Shell.Connex.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.DELAUNAY_2D, pTrimmingFace.Tolerance)
        {
            // The cast throws InvalidCastException if the face's surface is not a PRCSurfacePlane,
            // so this constructor needs a planar face.
            PRCSurfacePlane trimmingPlane = (PRCSurfacePlane)pTrimmingFace.Surface;
            mOrigin = trimmingPlane.Transformation.TransformVector(new PRCVector3d(0.0, 0.0, 0.0));
            mNormal = trimmingPlane.Transformation.RotateVector(new PRCVector3d(0.0, 0.0, 1.0));
            mXAxis = trimmingPlane.Transformation.RotateVector(new PRCVector3d(1.0, 0.0, 0.0));
            mYAxis = trimmingPlane.Transformation.RotateVector(new PRCVector3d(0.0, 1.0, 0.0));
        }
        /// <summary>
        /// This constructor is used by the polygon extrusion surface builder
        /// </summary>
        public PlaneBuilder(PRCVector3d pNormal, PRCVector3d pOrigin, PRCVector3d pXAxis, PRCVector3d pYAxis, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false, bool pMaterialToLeft = true)
            : base(false, false, pMaterialToLeft, pOutwardFacingNormals, pOuterLoopFirst, false, MeshTriangulator.FlipMode.DELAUNAY_2D, pTolerance)
        {
            // Only the axes are normalized; the normal is stored exactly as passed.
            mNormal = pNormal;
            mOrigin = pOrigin;
            mXAxis = pXAxis;
            mYAxis = pYAxis;
            mXAxis.Normalize();
            mYAxis.Normalize();
        }

        /// <summary>
        /// This constructor is used to make a plane for any isoplane
        /// </summary>
        public PlaneBuilder(PRCIsoPlane pIsoPlane)
            : base(false, false, !pIsoPlane.Boundary.OrientationLoopWithSurface, pIsoPlane.Boundary.OrientationSurfaceWithShell, pIsoPlane.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.DELAUNAY_2D, pIsoPlane.Shell.CyrariaData.Context.Tolerance)
        {
            // The material side is the negation of OrientationLoopWithSurface, and outward normals
            // follow OrientationSurfaceWithShell. The boundary needs at least two points: the
            // first is the origin, the direction to the second is the x axis, and y = normal × x.
            List<PRCVector3d> loop = pIsoPlane.Boundary.GetPoints();
            mNormal = pIsoPlane.Normal;
            mOrigin = loop[0];
            mXAxis = loop[1] - mOrigin;
            mXAxis.Normalize();
            mYAxis = (PRCVector3d)Vector3.Cross((Vector3)mNormal, (Vector3)mXAxis);
            mYAxis.Normalize();
        }
        /// <summary>
        /// This constructor is used to make a plane for any plane topo surface
        /// </summary>
        public PlaneBuilder(PRCAnaPlane pAnaPlane)
            : base(false, false, false, pAnaPlane.Boundary.OrientationSurfaceWithShell, pAnaPlane.Shell.CyrariaData.Context.OuterLoopFirst, false, MeshTriangulator.FlipMode.DELAUNAY_2D, pAnaPlane.Shell.CyrariaData.Context.Tolerance)
        {
            // Builds the same kind of frame as the isoplane constructor, but from the first trim
            // loop and with material-to-left fixed to false; that loop needs at least two points.
            List<PRCVector3d> loop = pAnaPlane.Boundary.TrimLoops[0].CollectPoints();
            mNormal = pAnaPlane.Normal;
            mOrigin = loop[0];
            mXAxis = loop[1] - mOrigin;
            mXAxis.Normalize();
            mYAxis = PRCVector3d.CrossProduct(mNormal, mXAxis);
            mYAxis.Normalize();
        }
        #endregion

        /// <summary>
        /// Triangulates a planar polygon extruded along a direction, producing both caps and the side walls
        /// </summary>
        /// <param name="pVertexLoops">the outer loop first, followed by any hole loops</param>
        /// <param name="pDirection">direction of the extrusion</param>
        /// <param name="pDepth">length of the extrusion</param>
        /// <param name="pMaterialToLeft">passed on to the triangulation of the cap</param>
        /// <param name="pVertexList">the cap vertices followed by their extruded copies</param>
        /// <param name="pIndexList">triangle indices into pVertexList</param>
        public static void TriangulateExtrudedPlane(List<List<Vector3>> pVertexLoops, Vector3 pDirection, float pDepth, bool pMaterialToLeft, out List<Vector3> pVertexList, out List<int> pIndexList)
        {
            // N is the total vertex count over all loops; cap vertex k gets its far-side copy at
            // index N + k.
            int sourceFaceVertexCount = 0;
            foreach (List<Vector3> loop in pVertexLoops)
            {
                sourceFaceVertexCount += loop.Count;
            }

            // Cap vertices are flattened in loop order, so loop j occupies a contiguous range,
            // which the side-wall pass walks using the offset v.
            List<Vector3> verts = new List<Vector3>(sourceFaceVertexCount * 2);
            foreach (List<Vector3> loop in pVertexLoops)
            {
                foreach (Vector3 vert in loop)
                {
                    verts.Add(vert);
                }
            }

            bool isBackToFront = false;
            // The normal comes from the outer loop only, so pVertexLoops must hold at least one
            // loop.
            Vector3 planeNormal = PlaneBuilder.CalculateNormal(pVertexLoops[0]);
            //the normal points along the depth vector.  note that "isBackToFront" is a misnomer
            if (Vector3.Dot(planeNormal, pDirection) > 0.0f)
            {
                isBackToFront = true;
            }

            // A null result for a degenerate outer loop becomes an empty list, and then only the
            // side walls are built.
            List<int> indices = PlaneBuilder.Triangulate(pVertexLoops, isBackToFront, pMaterialToLeft) ?? new List<int>();
            // The count is taken before the far-cap triangles are appended, so the loop below
            // mirrors only the original cap triangles and never runs over its own output.
            int loopIndicesCount = indices.Count;
            {
                for (int i = 0; i < sourceFaceVertexCount; i++)
                {
                    // Each far vertex is its cap vertex moved along pDirection; pDirection is not
                    // normalized here, so its length scales the offset along with pDepth.
                    verts.Add(verts[i] + pDirection * pDepth);
                }

                int I = 0;
                while (I < loopIndicesCount)
                {
                    int index1 = indices[I++];
                    int index2 = indices[I++];
                    int index3 = indices[I++];

                    // Swapping the second and third index reverses the winding so the far cap
                    // faces the other way: cap triangle (0, 1, 2) with N = 8 becomes (8, 10, 9).
                    indices.Add(index1 + sourceFaceVertexCount);
                    indices.Add(index3 + sourceFaceVertexCount);
                    indices.Add(index2 + sourceFaceVertexCount);
                }

                int v = 0;
                {
                    for (int j = 0; j < pVertexLoops.Count; j++)
                    {
                        int i = 0;
                        while(i < pVertexLoops[j].Count)
                        {
                            int index1 = i + v;
                            // Consecutive loop vertices form an edge, wrapping at the end of the
                            // loop: for a loop of 4 at offset v = 4, i = 3 gives index1 = 7 and
                            // index2 = 4.
                            int index2 = (++i % pVertexLoops[j].Count) + v;

                            // Each edge becomes a quad of two triangles between the cap vertices
                            // and their far copies, wound to agree with the cap orientation chosen
                            // above.
                            if (isBackToFront)
                            {
                                indices.Add(index1);
                                indices.Add(index1 + sourceFaceVertexCount);
                                indices.Add(index2);

                                indices.Add(index1 + sourceFaceVertexCount);
                                indices.Add(index2 + sourceFaceVertexCount);
                                indices.Add(index2);
                            }
                            else
                            {
                                indices.Add(index1);
                                indices.Add(index2);
                                indices.Add(index1 + sourceFaceVertexCount);

                                indices.Add(index1 + sourceFaceVertexCount);
                                indices.Add(index2);
                                indices.Add(index2 + sourceFaceVertexCount);
                            }
                        }
                        // Moves the offset past this loop so the next loop's edges index their own
                        // range.
                        v += pVertexLoops[j].Count;
                    }
                }
                pVertexList = verts;
                pIndexList = indices;
                return;
            }            
        }

        /// <summary>
        /// Calculates the normal of a single loop of vertices
        /// </summary>
        /// <param name="pVertexLoop">the vertices of the loop, in order</param>
        public static Vector3 CalculateNormal(List<Vector3> pVertexLoop)
        {
            List<int> indices = new List<int>(pVertexLoop.Count);
            for (int i = 0; i < pVertexLoop.Count; i++)
            {
                indices.Add(i);
            }

            // Uses the whole list, in order, as the loop.
            return CalculateNormal(pVertexLoop, indices);
        }

        /// <summary>
        /// Attempts to find a sane looking plane that is fairly representative of the overall set of points
        /// </summary>
        /// <param name="pPoints">the vertex list</param>
        /// <param name="pIndexLoop">indices into pPoints forming the loop</param>
        public static Vector3 CalculateNormal(List<Vector3> pPoints, List<int> pIndexLoop)
        {
                // A quickhull-style search first finds the convex hull of the loop's points. The
                // loop is then walked in order, and the first three consecutive hull vertices that
                // are not collinear give the normal by a cross product. toReturn collects the hull
                // vertices.
                HashSet<int> toReturn = new HashSet<int>();
                // Holds the indices not yet placed on the hull or assigned to an edge; duplicate
                // indices in the loop collapse to one entry here.
                HashSet<int> pointsDone = new HashSet<int>(pIndexLoop);

                // First hull point: the point farthest from the coordinate origin, which is always
                // an extreme point.
                float largest = float.MinValue;
                int i = 0;
                foreach (int j in pointsDone)
                {
                    Vector3 v = pPoints[j];
                    float length = v.LengthSquared();
                    if (length > largest)
                    {
                        largest = length;
                        i = j;
                    }
                }
                int index1 = i;
                pointsDone.Remove(index1);

                Vector3 p1 = pPoints[index1];
                largest = float.MinValue;
                i = 0;
                // Second hull point: the point farthest from the first.
                foreach (int j in pointsDone)
                {
                    Vector3 v = pPoints[j] - p1;
                    float length = v.LengthSquared();
                    if (length > largest)
                    {
                        largest = length;
                        i = j;
                    }
                }
                int index2 = i;
                pointsDone.Remove(index2);

                Vector3 p2 = pPoints[index2];
                largest = float.MinValue;
                i = 0;
                // Third hull point: the point farthest from the line through the first two, as
                // measured by Area.
                foreach (int j in pointsDone)
                {
                    float maxArea = Area(p1, p2, pPoints[j]);
                    if (maxArea > largest)
                    {
                        largest = maxArea;
                        i = j;
                    }
                }
                pointsDone.Remove(i);

                // The orientation of triangle p1, p2, p3; the side tests below compare against it
                // in place of a true normal.
                Vector3 normalGuess = Vector3.Cross(p2 - p1, pPoints[i] - p2);

                Edge first = new Edge();
                first.index1 = index1;
                first.index2 = index2;

                // A point is outside edge p1→p2 when its cross product with the edge agrees with
                // normalGuess; p3 itself gives the opposite sign.
                foreach (int j in pointsDone)
                {
                    Vector3 v = Vector3.Cross(pPoints[j] - p1, p2 - p1);
                    if (Vector3.Dot(v, normalGuess) > 0)
                    {
                        first.AssociatedPoints.Add(j);
                    }
                }

                // Removing the point here means each outside point is assigned to one edge only.
                foreach (int j in first.AssociatedPoints)
                {
                    pointsDone.Remove(j);
                }

                Edge second = new Edge();
                second.index1 = index2;
                second.index2 = i;

                foreach (int j in pointsDone)
                {
                    Vector3 v = Vector3.Cross(pPoints[j] - p2, pPoints[i] - p2);
                    if (Vector3.Dot(v, normalGuess) > 0)
                    {
                        second.AssociatedPoints.Add(j);
                    }
                }

                foreach (int j in second.AssociatedPoints)
                {
                    pointsDone.Remove(j);
                }

                Edge third = new Edge();
                third.index1 = i;
                third.index2 = index1;
                foreach (int j in pointsDone)
                {
                    Vector3 v = Vector3.Cross(pPoints[j] - pPoints[i], p1 - pPoints[i]);
                    if (Vector3.Dot(v, normalGuess) > 0)
                    {
                        third.AssociatedPoints.Add(j);
                    }
                }
                foreach (int j in third.AssociatedPoints)
                {
                    pointsDone.Remove(j);
                }

                // Points still left in pointsDone lie inside the starting triangle and are dropped
                // from further work.
                HashSet<Edge> edgesLeft = new HashSet<Edge>();
                edgesLeft.Add(first);
                edgesLeft.Add(second);
                edgesLeft.Add(third);

                // Each pass splits every edge that still has outside points at its farthest point,
                // giving two new edges, and hands each new edge the points outside it. Points
                // outside neither new edge lie inside the new triangle and drop out. The loop ends
                // after a pass that assigns no point.
                bool somethingChanged = true;
                while (somethingChanged)
                {
                    somethingChanged = false;
                    HashSet<Edge> toRemove = new HashSet<Edge>();
                    HashSet<Edge> toAdd = new HashSet<Edge>();

                    foreach (Edge edge in edgesLeft)
                    {
                        if (edge.AssociatedPoints.Count == 0)
                        {
                            continue;
                        }
                        largest = float.MinValue;
                        i = 0;
                        foreach (int j in edge.AssociatedPoints)
                        {
                            float maxArea = Area(pPoints[edge.index2], pPoints[edge.index1], pPoints[j]);
                            if (maxArea > largest)
                            {
                                largest = maxArea;
                                i = j;
                            }
                        }

                        toRemove.Add(edge);

                        Edge firstEdge = new Edge();
                        firstEdge.index1 = edge.index1;
                        firstEdge.index2 = i;

                        foreach (int j in edge.AssociatedPoints)
                        {
                            Vector3 v = Vector3.Cross(pPoints[j] - pPoints[firstEdge.index1], pPoints[firstEdge.index2] - pPoints[firstEdge.index1]);
                            float dot = Vector3.Dot(v, normalGuess);
                            // The small positive threshold keeps points that are collinear, or
                            // nearly so, with a new edge from being added to the hull.
                            if (dot > 0.00001)
                            {
                                somethingChanged = true;
                                firstEdge.AssociatedPoints.Add(j);
                            }
                        }

                        toAdd.Add(firstEdge);
                        foreach (int j in firstEdge.AssociatedPoints)
                        {
                            edge.AssociatedPoints.Remove(j);
                        }


                        Edge secondEdge = new Edge();
                        secondEdge.index1 = i;
                        secondEdge.index2 = edge.index2;

                        foreach (int j in edge.AssociatedPoints)
                        {
                            Vector3 v = Vector3.Cross(pPoints[j] - pPoints[secondEdge.index1], pPoints[secondEdge.index2] - pPoints[secondEdge.index1]);
                            float dot = Vector3.Dot(v, normalGuess);
                            if (dot > 0.00001)
                            {
                                somethingChanged = true;
                                secondEdge.AssociatedPoints.Add(j);
                            }
                        }

                        toAdd.Add(secondEdge);
                        foreach (int j in secondEdge.AssociatedPoints)
                        {
                            edge.AssociatedPoints.Remove(j);
                        }
                    }

                    // Edges are removed only after the pass because a HashSet cannot be modified
                    // while it is being enumerated.
                    while (toRemove.Count > 0)
                    {
                        HashSet<Edge>.Enumerator enums = toRemove.GetEnumerator();
                        enums.MoveNext();
                        Edge temp = enums.Current;
                        edgesLeft.Remove(temp);
                        toRemove.Remove(temp);
                    }
                    foreach (Edge edge in toAdd)
                    {
                        edgesLeft.Add(edge);
                    }
                }

                // Each hull edge starts at a hull vertex, so the start indices together give every
                // hull vertex.
                foreach (Edge edge in edgesLeft)
                {
                    toReturn.Add(edge.index1);
                }

                List<int> indicesToCheck = new List<int>();

                // Keeps a window of the last three hull vertices met in loop order. Non-hull
                // vertices are skipped, and the window does not wrap past the end of the loop.
                foreach(int pointIndex in pIndexLoop)
                {
                    if(indicesToCheck.Count == 3)
                    {
                        indicesToCheck.RemoveAt(0);
                    }
                    if(toReturn.Contains(pointIndex))
                    {
                        indicesToCheck.Add(pointIndex);
                    }

                    if(indicesToCheck.Count == 3)
                    {
                        float dot = Vector3.Dot(Vector3.Normalize(pPoints[indicesToCheck[1]] - pPoints[indicesToCheck[0]]), Vector3.Normalize(pPoints[indicesToCheck[2]] - pPoints[indicesToCheck[1]]));
                        // Stops at the first window whose two edge directions are not almost
                        // parallel; a dot product above 0.9999 counts as collinear.
                        if(!(dot > 0.9999))
                        {
                            break;
                        }
                    }                                        
                }

                // When no usable window is found, the zero vector is returned, and the Triangulate
                // overloads use it as the plane normal as is.
                if(indicesToCheck.Count != 3)
                {
                    return new Vector3(0.0f, 0.0f, 0.0f);
                }

                // The cross product is taken at the middle vertex b as (a − b) × (c − b). For the
                // square (0,0,0), (2,0,0), (2,2,0), (0,2,0), whose corners are all hull points,
                // the first window gives (−2,0,0) × (0,2,0) = (0,0,−4), normalized to (0,0,−1). So
                // a loop that runs counter-clockwise seen from +Z yields −Z.
                Vector3 n = Vector3.Cross(pPoints[indicesToCheck[0]] - pPoints[indicesToCheck[1]], pPoints[indicesToCheck[2]] - pPoints[indicesToCheck[1]]);
                n.Normalize();
                return n;
        }

        /// <summary>
        /// A hull edge from index1 to index2, together with the points still outside it.
        /// </summary>
        private class Edge
        {
            public HashSet<int> AssociatedPoints = new HashSet<int>();
            public int index1;
            public int index2;

            public Edge()
            {
            }
        }

        //this is actually distance squared, but the only important thing is which is largest
        private static float Area(Vector3 p1, Vector3 p2, Vector3 p3)
        {
            // Worked example: p1 = (0,0,0), p2 = (2,0,0) and p3 = (1,3,0) give a cross-product
            // length² of 36 over an edge length² of 4, which is 9, the square of p3's distance 3
            // from the line.
            Vector3 result = Vector3.Cross(p2 - p1, p1 - p3);
            return result.LengthSquared() / (p2 - p1).LengthSquared();
        }

        public override PRCVector3d GetNormal(PRCVector3d pPosition)
        {
            // The plane's normal is the same everywhere, so the position is ignored.
            return mOffsetNormal;
        }

        public override PRCVector3d GetNormal(UVPair pUV)
        {
            return mOffsetNormal;
        }

        public override PRCVector3d ConvertFromUV(UVPair pUV)
        {
            // With origin (1,0,0), x axis (1,0,0), y axis (0,1,0) and UV (2,3), this gives
            // (3,3,0).
            return mOrigin + mXAxis * pUV.U + mYAxis * pUV.V;
        }

        public override PositionNormalUV ConvertToUV(PRCVector3d v)
        {            
            // Each call adds the position and the offset normal to MeshInfo and keeps the returned
            // indices; U and V come from PRCVector3d.pqw of the offset from the origin with each
            // axis.
            PositionNormalUV result = new PositionNormalUV(this.MeshInfo);
            result.PositionIndex = this.MeshInfo.AddVertex(v);
            result.NormalIndex = this.MeshInfo.AddNormal(this.mOffsetNormal);
            PRCVector3d delta = v - mOrigin;
            result.UV = new UVPair(PRCVector3d.pqw(delta, mXAxis), PRCVector3d.pqw(delta, mYAxis));
            return result;
        }

        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            // Always false here, so no vertex of this builder is treated as lying on a collapsed
            // edge.
            return false;
        }
    }
}
