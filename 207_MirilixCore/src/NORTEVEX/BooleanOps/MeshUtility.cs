/*
 * Clips triangle meshes, given as a vertex array plus index triples, to an axis-aligned box, a set
 * of planes or a single plane; trims line segments to planes; and runs subtract, intersect and
 * union between two meshes. Box clipping turns into six planes whose normals point into the box,
 * and plane-set clipping applies one plane at a time, feeding each clip's output into the next and
 * stopping with null arrays once a plane leaves nothing. The per-plane clip splits crossing
 * triangles, records the cut segments in a LoopBuilder and, by default, caps the closed loops with
 * PlaneBuilder triangles before compacting the vertex list. The public single-plane overload takes
 * a separate path through Context polyhedra instead. The three mesh-versus-mesh operations share
 * one sequence of PartFace calls and differ only in their Merge and MakeVertices flags and in what
 * they return when CheckBounds fails. Results come back by replacing the ref arrays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Class providing methods to intersect triangular meshes with bounding boxes and planes.
    /// </summary>
    public class MeshUtility
    {
        /// <summary>
        /// Intersect mesh with a bounding box.
        /// </summary>
        /// <param name="pBBox">bounding box</param>
        /// <param name="pVerts">vertices</param>
        /// <param name="pIndexs">indices</param>
        /// <returns></returns>
        public static bool Intersect(BBBoundingBox pBBox, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // The mesh's own box picks the fast paths: a mesh box wholly inside pBBox keeps the
            // arrays untouched, one wholly outside clears them, and triangles are split only when
            // the boxes overlap.
            BBBoundingBox meshBBox = BBBoundingBox.FromPoints(pVerts);

            switch (BBBoundingBox.Contains(pBBox, meshBBox))
            {
                case ContainmentType.Contains:
                    return true;
                case ContainmentType.Disjoint:
                    pVerts = null;
                    pIndexs = null;
                    return false;
                // Normals are -axis at the maximum corner and +axis at the minimum corner, so the
                // side each clip keeps (DotCoordinate not negative) is the box interior; the mesh
                // box already computed is passed on.
                case ContainmentType.Intersects:
                    return Intersect(
                        new[]
                        {
                            new BBPlane(pBBox.Maximum, -BBVector3.UnitX),
                            new BBPlane(pBBox.Maximum, -BBVector3.UnitY),
                            new BBPlane(pBBox.Maximum, -BBVector3.UnitZ),
                            new BBPlane(pBBox.Minimum, BBVector3.UnitX),
                            new BBPlane(pBBox.Minimum, BBVector3.UnitY),
                            new BBPlane(pBBox.Minimum, BBVector3.UnitZ)
                        },
                        meshBBox,
                        ref pVerts,
                        ref pIndexs);
            }
            // Reached only for a containment value other than the three handled above; the arrays
            // are left as they were.
            return false;
        }

        /// <summary>
        /// Intersect mesh with planes (radial symmetric).
        /// </summary>
        /// <param name="pPlanes">planes</param>
        /// <param name="pVerts">vertices</param>
        /// <param name="pIndexs">indices</param>
        /// <returns>whether the mesh resides within the half-spaces defined by ALL planes.</returns>
        public static bool Intersect(BBPlane[] pPlanes, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // The box is computed once from the incoming vertices, and the private overload hands
            // this same box to the clip for every plane.
            BBBoundingBox meshBBox = BBBoundingBox.FromPoints(pVerts);

            return Intersect(pPlanes, meshBBox, ref pVerts, ref pIndexs);
        }

        /// <summary>
        /// Intersect mesh with planes (radial symmetric).
        /// </summary>
        /// <param name="pPlanes">planes</param>
        /// <param name="pVertBBox">mesh bounding box</param>
        /// <param name="pVerts">vertices</param>
        /// <param name="pIndexs">indices</param>
        /// <returns>whether the mesh resides within the half-spaces defined by ALL planes.</returns>
        private static bool Intersect(BBPlane[] pPlanes, BBBoundingBox pVertBBox, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // Planes are applied in array order, each working on the arrays left by the previous
            // clip; the per-plane Front/Back shortcuts test the box given here for every plane,
            // not a box of the mesh as already clipped.
            foreach (BBPlane oPlane in pPlanes)
            {
                // The first plane that leaves no triangles ends the loop; later planes are not
                // tested and both arrays end up null.
                if (!Intersect(oPlane, pVertBBox, ref pVerts, ref pIndexs))
                {
                    pVerts = null;
                    pIndexs = null;
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// True when all three corners lie on the plane or on its front side (DotCoordinate &gt;=
        /// 0); used to keep a triangle whole when no usable cut was found.
        /// </summary>
        private static bool PointsInFrontOfPlane(BBPlane pPlane, BBVector3 v0, BBVector3 v1, BBVector3 v2)
        {
            return (BBPlane.DotCoordinate(pPlane, v0) >= 0.0 && BBPlane.DotCoordinate(pPlane, v1) >= 0.0 && BBPlane.DotCoordinate(pPlane, v2) >= 0.0);
        }

        /// <summary>
        /// Intersect mesh with nonradial symmetric plane using the polyhedron half-space subtraction.
        /// </summary>
        /// <param name="pPlane">plane</param>
        /// <param name="pVerts">vertices</param>
        /// <param name="pIndexs">indices</param>
        /// <returns>always true.</returns>
        public static bool Intersect(BBPlane pPlane, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // This path tests no bounding box first and returns true whatever the outcome, unlike
            // the private per-plane clip, which can report an empty result.
            IntersectPolyhedronPlane(pPlane, ref pVerts, ref pIndexs);
            return true;
        }

        private static void IntersectPolyhedronPlane(BBPlane pPlane, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // Context builds Polyhedra from copies of the vertex and index lists; the plane is
            // subtracted from every polyhedron before any of them is triangulated.
            Context oContext = new Context(pVerts.ToList(), pIndexs.ToList());

            List<BBVector3> verts = new List<BBVector3>(pVerts.Length);
            List<int> indexes = new List<int>(pIndexs.Length);

            foreach (Polyhedron oPoly in oContext.Polyhedra)
            {
                oPoly.SubtractHalfSpace(pPlane);
            }
            foreach (Polyhedron oPoly in oContext.Polyhedra)
            {
                List<BBVector3> vertices;
                List<int> indices;
                oPoly.Triangulate(out vertices, out indices);

                // Each polyhedron's triangulation uses local indices starting at 0, so they are
                // shifted by the number of vertices already collected. Example: if the first
                // polyhedron yields 4 vertices, index 2 of the second becomes 6.
                int meshoffset = verts.Count;
                verts.AddRange(vertices);
                foreach (int i in indices)
                {
                    indexes.Add(meshoffset + i);
                }
            }

            // Both ref arrays are replaced with new arrays built from the concatenated
            // triangulations.
            pVerts = verts.ToArray();
            pIndexs = indexes.ToArray();
        }

        /// <summary>
        /// Clips against one plane and keeps the side where DotCoordinate is not negative. Returns
        /// true with replaced arrays when something remains, or false with both arrays null when
        /// nothing does. pCloseMesh defaults to true, and no caller in this class passes another
        /// value.
        /// </summary>
        private static bool Intersect(BBPlane pPlane, BBBoundingBox pVertBBox, ref BBVector3[] pVerts, ref int[] pIndexs, bool pCloseMesh = true)
        {
            // The box test settles the cheap cases before any triangle is visited: a box wholly
            // behind the plane removes everything, and a box wholly in front keeps the arrays as
            // they are.
            PlaneIntersectionType eType = BBPlane.Intersects(pPlane, pVertBBox);
            switch (eType)
            {
                case PlaneIntersectionType.Back:
                    pVerts = null;
                    pIndexs = null;
                    return false;
                case PlaneIntersectionType.Front:
                    return true;
                case PlaneIntersectionType.Intersecting:
                    // Kept triangles are collected as index triples wrapped in IndexHouse. They
                    // mix original vertex indices with indices the loop builder gives to cut
                    // points, and oVerts, which starts as a copy of pVerts, is the list all of
                    // them are later looked up in.
                    List<IndexHouse> oTempIndexes = new List<IndexHouse>();
                    List<BBVector3> oVerts = new List<BBVector3>(pVerts);
                    // The loop builder is handed oVerts, and the start and end indices of every
                    // segment it returns are resolved against oVerts in the remap below.
                    LoopBuilder oLoopBuilder = new LoopBuilder(oVerts);
                    int iPointCount = pIndexs.Length;
                    // Each triangle is classed by which of its edges AB, BC and CA the plane
                    // crosses within the edge's extent. Two crossed edges meet at a lone vertex:
                    // if that vertex is in front, one triangle is kept, otherwise the remaining
                    // quad is kept as two triangles. In every split case the segment given to the
                    // loop builder runs opposite to the direction in which the kept piece
                    // traverses the cut. For example, the segment runs AB point to BC point while
                    // the kept triangle goes from the BC point to the AB point.
                    for (int i = 0; i < iPointCount; i += 3) // for each triangle
                    {
                        BBVector3 a = pVerts[pIndexs[i]];
                        BBVector3 b = pVerts[pIndexs[i + 1]];
                        BBVector3 c = pVerts[pIndexs[i + 2]];
                        if (IntersectsBetween(pPlane, a, b, out BBVector3 oIntersectAB))
                        {
                            if (IntersectsBetween(pPlane, b, c, out BBVector3 oIntersectBC))
                            {
                                // b is the lone vertex; strictly in front, it keeps the single
                                // triangle (AB point, b, BC point).
                                if (BBPlane.DotCoordinate(pPlane, b) > 0.0) // b in front but not a or c
                                {
                                    IndexedLineSegment oEdge = oLoopBuilder.AddLineSegment(oIntersectAB, oIntersectBC);
                                    // front face: grab piece 0 -> 1->
                                    oTempIndexes.Add(oEdge.Start.Index);
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                                    oTempIndexes.Add(oEdge.End.Index);
                                }
                                else if (!BBVector3.Compare(oIntersectAB, oIntersectBC, 1e-08))
                                {
                                    // back face: grab piece 1->0
                                    IndexedLineSegment oEdge = oLoopBuilder.AddLineSegment(oIntersectBC, oIntersectAB);
                                    // b is behind, so a and c are kept. The quad a, AB point, BC
                                    // point, c is emitted as (a, AB point, c) and (AB point, BC
                                    // point, c), with oEdge.End being the AB point and oEdge.Start
                                    // the BC point.
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                    oTempIndexes.Add(oEdge.End.Index);
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                    oTempIndexes.Add(oEdge.End.Index);
                                    oTempIndexes.Add(oEdge.Start.Index);
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                }
                                else if (PointsInFrontOfPlane(pPlane, a, b, c))
                                {
                                    // Both cut points coincide within 1e-08, as when the plane
                                    // passes through b itself, so no segment is recorded and the
                                    // triangle is kept whole only if no corner is behind.
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                }
                            }
                            else
                            {
                                // AB is crossed but BC is not, so CA is taken as the other crossed
                                // edge without checking its flag; a is the lone vertex.
                                IntersectsBetween(pPlane, c, a, out BBVector3 oIntersectCA);
                                if (BBPlane.DotCoordinate(pPlane, a) > 0.0) // a in front but not b or c
                                {
                                    // Start is the CA point and End the AB point, giving the kept
                                    // triangle (a, AB point, CA point).
                                    IndexedLineSegment oEdge = oLoopBuilder.AddLineSegment(oIntersectCA, oIntersectAB);
                                    // front face: grab piece 2 -> 0->
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                    oTempIndexes.Add(oEdge.End.Index);
                                    oTempIndexes.Add(oEdge.Start.Index);
                                }
                                else if (!BBVector3.Compare(oIntersectAB, oIntersectCA, 1e-08))
                                {
                                    // back face: grab piece 0 -> 2->
                                    IndexedLineSegment oEdge = oLoopBuilder.AddLineSegment(oIntersectAB, oIntersectCA);
                                    // a is behind, so the quad b, c, CA point, AB point is emitted
                                    // as (b, c, AB point) and (AB point, c, CA point).
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                    oTempIndexes.Add(oEdge.Start.Index);
                                    oTempIndexes.Add(oEdge.Start.Index);
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                    oTempIndexes.Add(oEdge.End.Index);
                                }
                                else if (PointsInFrontOfPlane(pPlane, a, b, c))
                                {
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                                    oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                }
                            }
                        }
                        else if (IntersectsBetween(pPlane, b, c, out BBVector3 oIntersectBC))
                        {
                            // Only BC and CA remain as crossed edges, so c is the lone vertex; as
                            // above, CA's flag is not checked.
                            IntersectsBetween(pPlane, c, a, out BBVector3 oIntersectCA);
                            // c strictly in front keeps the single triangle (BC point, c, CA
                            // point).
                            if (BBPlane.DotCoordinate(pPlane, c) > 0.0) // c in front but not a or b
                            {
                                IndexedLineSegment oEdge = oLoopBuilder.AddLineSegment(oIntersectBC, oIntersectCA);
                                // front face: grab piece 1 -> 2
                                oTempIndexes.Add(oEdge.Start.Index);
                                oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                                oTempIndexes.Add(oEdge.End.Index);
                            }
                            else if (!BBVector3.Compare(oIntersectCA, oIntersectBC, 1e-08))
                            {
                                // back face: grab piece 2->1
                                IndexedLineSegment oEdge = oLoopBuilder.AddLineSegment(oIntersectCA, oIntersectBC);
                                // c is behind, so the quad a, b, BC point, CA point is emitted as
                                // (a, b, BC point) and (a, BC point, CA point).
                                oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                                oTempIndexes.Add(oEdge.End.Index);
                                oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                oTempIndexes.Add(oEdge.End.Index);
                                oTempIndexes.Add(oEdge.Start.Index);
                            }
                            else if (PointsInFrontOfPlane(pPlane, a, b, c))
                            {
                                oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                                oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                                oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                            }
                        }
                        else if (PointsInFrontOfPlane(pPlane, a, b, c))
                        {
                            // No edge is crossed within its extent, so the triangle lies on one
                            // side and is kept whole only when no corner is behind.
                            oTempIndexes.Add(new IndexHouse(pIndexs[i]));
                            oTempIndexes.Add(new IndexHouse(pIndexs[i + 1]));
                            oTempIndexes.Add(new IndexHouse(pIndexs[i + 2]));
                        }
                    }
                    if (oTempIndexes.Count > 0)
                    {
                        int iTotalIndexCount = oTempIndexes.Count;


                        List<int> oCapIndexes = null;
                        // Completed loops are the closed chains of cut segments. Each IndexHouse
                        // is unwrapped to its int value before PlaneBuilder triangulates the loops
                        // over oVerts into cap triangles.
                        if (pCloseMesh)
                        {
                            List<List<int>> oLoops = new List<List<int>>(oLoopBuilder.CompletedLoops.Count);
                            foreach (List<IndexHouse> oLoop in oLoopBuilder.CompletedLoops)
                            {
                                List<int> oIntegerLoop = new List<int>(oLoop.Count);
                                foreach (IndexHouse oIndex in oLoop)
                                {
                                    oIntegerLoop.Add(oIndex.Value);
                                }
                                oLoops.Add(oIntegerLoop);
                            }
                            oCapIndexes = PlaneBuilder.Triangulate(oVerts, oLoops, true, false);

                            iTotalIndexCount += oCapIndexes.Count;
                            // This runs after the cap triangulation and before oTempIndexes is
                            // read, so the remap below sees any index values it changes.
                            oLoopBuilder.UpdateIncompleteLoopIndexValues();
                        }
                        List<int> oMeshIndexes = new List<int>(iTotalIndexCount);
                        // Vertices are compacted: each distinct index value gets the next new
                        // index in order of first use. Example: values 5, 9, 5, 2 become 0, 1, 0,
                        // 2 and give a 3-vertex array. Vertices no kept triangle uses are dropped.
                        Dictionary<int, int> oMapping = new Dictionary<int, int>();
                        int iVertexCounter = 0;
                        for (int i = 0, iCount = oTempIndexes.Count; i < iCount; i++)
                        {
                            if (!oMapping.ContainsKey(oTempIndexes[i].Value))
                            {
                                oMapping[oTempIndexes[i].Value] = iVertexCounter;
                                oMeshIndexes.Add(iVertexCounter);
                                iVertexCounter++;
                            }
                            else
                            {
                                oMeshIndexes.Add(oMapping[oTempIndexes[i].Value]);
                            }
                        }

                        // Sized by the count from kept triangles only; each slot is filled from
                        // oVerts through the mapping.
                        BBVector3[] oVertexArray = new BBVector3[iVertexCounter];
                        foreach (int oIndex in oMapping.Keys)
                        {
                            oVertexArray[oMapping[oIndex]] = oVerts[oIndex];
                        }

                        // Cap indices go through the same dictionary, so a cap corner that is also
                        // a corner of a kept triangle shares its compacted index.
                        if (pCloseMesh)
                        {
                            foreach (int oIndex in oCapIndexes)
                            {
                                if (!oMapping.ContainsKey(oIndex))
                                {
                                    oMapping[oIndex] = iVertexCounter;
                                    oMeshIndexes.Add(iVertexCounter);
                                    iVertexCounter++;
                                }
                                else
                                {
                                    oMeshIndexes.Add(oMapping[oIndex]);
                                }
                            }
                        }

                        pVerts = oVertexArray;
                        pIndexs = oMeshIndexes.ToArray();

                        return true;
                    }
                    // No triangle survived, so both arrays are cleared and the plane-set caller
                    // stops at this plane.
                    pIndexs = null;
                    pVerts = null;
                    return false;
            }
            // Reached only for an intersection type other than Back, Front and Intersecting.
            return false; // shut up compiler
        }

        /// <summary>
        /// Checks whether the test point is within the start and end points box.
        /// </summary>
        /// <param name="pStart">start coordinate</param>
        /// <param name="pEnd">end coordinate</param>
        /// <param name="pTest">test coordinate</param>
        /// <returns>whether the test point is within the start and end points box</returns>
        public static bool Between(BBVector3 pStart, BBVector3 pEnd, BBVector3 pTest)
        {
            // An axis fails only if both endpoints lie strictly on the same side of the test
            // coordinate, so the check is inclusive. Example: for start (0,0,0) and end (2,0,0),
            // test (1,0,0) passes, (2,0,0) passes on the boundary, and (3,0,0) fails because both
            // X values are below 3.
            return !(pStart.X > pTest.X && pEnd.X > pTest.X) && !(pStart.X < pTest.X && pEnd.X < pTest.X) &&
                   !(pStart.Y > pTest.Y && pEnd.Y > pTest.Y) && !(pStart.Y < pTest.Y && pEnd.Y < pTest.Y) &&
                   !(pStart.Z > pTest.Z && pEnd.Z > pTest.Z) && !(pStart.Z < pTest.Z && pEnd.Z < pTest.Z);
        }

        /// <summary>
        /// Checks if the line (start vertex to end vertex) intersects the plane, 
        /// and check if the intersect point is within the start and end points box.
        /// </summary>
        /// <param name="pPlane">plane</param>
        /// <param name="pStart">start coordinate</param>
        /// <param name="pEnd">end coordinate</param>
        /// <param name="pTest">resulting intersection coordinate</param>
        /// <returns>whether the line (start vertex to end vertex) intersects the plane at the resulting intersection coordinate</returns>
        public static bool IntersectsBetween(BBPlane pPlane, BBVector3 pStart, BBVector3 pEnd, out BBVector3 pTest)
        {
            // The crossing from BBPlane.Intersects is accepted only within the axis box spanned by
            // the endpoints, the same check as Between, which limits the hit to the segment
            // itself. When false is returned, pTest keeps whatever Intersects wrote.
            if (BBPlane.Intersects(pPlane, pStart, pEnd, out pTest))
            {
                return !(pStart.X > pTest.X && pEnd.X > pTest.X) && !(pStart.X < pTest.X && pEnd.X < pTest.X) &&
                       !(pStart.Y > pTest.Y && pEnd.Y > pTest.Y) && !(pStart.Y < pTest.Y && pEnd.Y < pTest.Y) &&
                       !(pStart.Z > pTest.Z && pEnd.Z > pTest.Z) && !(pStart.Z < pTest.Z && pEnd.Z < pTest.Z);
            }
            return false;
        }

        /// <summary>
        /// Returns whether the line set intersects the planes 
        /// (keeps the front portion of the lines).
        /// </summary>
        /// <param name="pPlanes">planes</param>
        /// <param name="pVertexPairs">vertex pairs</param>
        /// <returns></returns>
        public static bool IntersectLines(BBPlane[] pPlanes, ref BBVector3[] pVertexPairs)
        {
            // Segments are stored as consecutive point pairs (a at an even index, b after it).
            // Planes are applied in order, each to the pairs left by the previous plane.
            foreach (BBPlane oPlane in pPlanes)
            {
                List<BBVector3> oNewVertexPairs = new List<BBVector3>(pVertexPairs.Length);
                for (int i = 0; i < pVertexPairs.Length; i += 2)
                {
                    BBVector3 a = pVertexPairs[i];
                    BBVector3 b = pVertexPairs[i + 1];
                    BBVector3 oIntersectPoint;
                    // a counts as in front only strictly, so a segment that does not cross the
                    // plane and has a on the plane is dropped.
                    bool bIsAFront = BBPlane.DotCoordinate(oPlane, a) > 0.0;
                    if (MeshUtility.IntersectsBetween(oPlane, a, b, out oIntersectPoint))
                    {
                        // A crossing segment keeps the piece on a's side when a is in front,
                        // otherwise the piece from the crossing to b; b's side is not tested
                        // separately.
                        if (bIsAFront) // a is front, save up to intersection point
                        {
                            oNewVertexPairs.Add(a);
                            oNewVertexPairs.Add(oIntersectPoint);
                        }
                        else
                        {
                            oNewVertexPairs.Add(oIntersectPoint);
                            oNewVertexPairs.Add(b);
                        }
                    }
                    else if (bIsAFront)
                    {
                        oNewVertexPairs.Add(a);
                        oNewVertexPairs.Add(b);
                    }
                }

                // Once a plane leaves no pairs, false is returned with an empty array and later
                // planes are skipped.
                pVertexPairs = oNewVertexPairs.ToArray();
                if (pVertexPairs.Length == 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Performs fracture on src mesh with the cut mesh and returns the subtracted mesh.
        /// </summary>
        /// <param name="pSrcVerts">source mesh vertices</param>
        /// <param name="pSrcIndexs">source mesh vertex indices</param>
        /// <param name="pCutVerts">cutting mesh vertices</param>
        /// <param name="pCutIndexs">cutting mesh vertex indices</param>
        /// <returns></returns>
        public static bool Subtract(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            // When CheckBounds returns false, the source arrays stay unchanged and true is
            // returned: a subtraction that removes nothing.
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                return true;
            }
            // Counter and OppositeCoplanarOrientation are static PartFace state shared by every
            // call. They are reset here and set around each step because the later PartFace calls
            // read them.
            PartFace.Counter = 0;
            DateTime oDate = DateTime.Now;

            List<PartFace> oSrcFaces = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);
            // This separate list holds the source faces as built, so changes the first fracture
            // pass makes to oSrcFaces do not reach it; it feeds the second pass.
            List<PartFace> oSrcIncomingFaces = new List<PartFace>(oSrcFaces);
            List<PartFace> oCutIncomingFaces = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;

            // FractureFaces is called twice with the lists swapped: first (cut, source), then
            // (original source list, cut). OppositeCoplanarOrientation is true only for the second
            // call and is cleared again before edges are marked.
            PartFace.FractureFaces(oCutIncomingFaces, oSrcFaces);

            PartFace.OppositeCoplanarOrientation = true;

            PartFace.FractureFaces(oSrcIncomingFaces, oCutIncomingFaces);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.MarkEdgesInterior(oCutIncomingFaces, oSrcFaces);

            // Only the Merge flags and MakeVertices' second argument differ among Subtract,
            // Intersect and Union; here they are (true, true, true) and false.
            PartFace.Merge(oCutIncomingFaces, true, true, true, oSrcFaces);

            // MakeVertices writes the resulting faces back into the ref arrays.
            PartFace.MakeVertices(oSrcFaces, false, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        /// <summary>
        /// Performs fracture on src mesh with the cut mesh and returns the intersected mesh.
        /// </summary>
        /// <param name="pSrcVerts">source mesh vertices</param>
        /// <param name="pSrcIndexs">source mesh vertex indices</param>
        /// <param name="pCutVerts">cutting mesh vertices</param>
        /// <param name="pCutIndexs">cutting mesh vertex indices</param>
        /// <returns></returns>
        public static bool Intersect(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                // The result is an empty mesh as zero-length arrays rather than null, and true is
                // still returned.
                pSrcVerts = new BBVector3[0];
                pSrcIndexs = new int[0];
                return true;
            }
            PartFace.Counter = 0;
            DateTime oDate = DateTime.Now;

            List<PartFace> oSrcFaces = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);
            List<PartFace> oSrcIncomingFaces = new List<PartFace>(oSrcFaces);
            List<PartFace> oCutIncomingFaces = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.FractureFaces(oCutIncomingFaces, oSrcFaces);

            PartFace.OppositeCoplanarOrientation = true;

            PartFace.FractureFaces(oSrcIncomingFaces, oCutIncomingFaces);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.MarkEdgesInterior(oCutIncomingFaces, oSrcFaces);

            // Merge flags (true, false, false), together with true passed to MakeVertices, are
            // what set this apart from Subtract and Union.
            PartFace.Merge(oCutIncomingFaces, true, false, false, oSrcFaces);

            PartFace.MakeVertices(oSrcFaces, true, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        /// <summary>
        /// Performs fracture on src mesh with the cut mesh and returns the united mesh.
        /// </summary>
        /// <param name="pSrcVerts">source mesh vertices</param>
        /// <param name="pSrcIndexs">source mesh vertex indices</param>
        /// <param name="pCutVerts">cutting mesh vertices</param>
        /// <param name="pCutIndexs">cutting mesh vertex indices</param>
        /// <returns></returns>
        public static bool Union(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                // The count is taken before pSrcVerts is replaced, and cut indices are shifted by
                // it so they address the appended cut vertices. Example: with 4 source vertices,
                // cut index 2 becomes 6.
                int lnSrcVertCount = pSrcVerts.Length;
                pSrcIndexs = pSrcIndexs.Concat(pCutIndexs.Select(lnIdx => lnIdx + lnSrcVertCount)).ToArray();
                pSrcVerts = pSrcVerts.Concat(pCutVerts).ToArray();
                return true;
            }
            PartFace.Counter = 0;
            DateTime oDate = DateTime.Now;

            List<PartFace> oSrcFaces = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);
            List<PartFace> oSrcIncomingFaces = new List<PartFace>(oSrcFaces);
            List<PartFace> oCutIncomingFaces = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.FractureFaces(oCutIncomingFaces, oSrcFaces);

            PartFace.OppositeCoplanarOrientation = true;

            PartFace.FractureFaces(oSrcIncomingFaces, oCutIncomingFaces);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.MarkEdgesInterior(oCutIncomingFaces, oSrcFaces);

            // All Merge flags are false here, and MakeVertices gets false.
            PartFace.Merge(oCutIncomingFaces, false, false, false, oSrcFaces);

            PartFace.MakeVertices(oSrcFaces, false, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        /// <summary>
        /// Checks the bounds of the source mesh against the cut mesh; the source mesh is left unchanged.
        /// </summary>
        /// <param name="pSrcVerts">source mesh vertices</param>
        /// <param name="pSrcIndexs">source mesh vertex indices</param>
        /// <param name="pCutVerts">cutting mesh vertices</param>
        /// <param name="pCutIndexs">cutting mesh vertex indices</param>
        /// <returns></returns>
        public static bool Subtract2(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            // The CheckBounds result is ignored; the source arrays are never changed, and true is
            // always returned.
            PartFace.CheckBounds(pSrcVerts, pCutVerts);
            return true;
        }
    }
}
