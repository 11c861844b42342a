/*
 * Clips and combines triangle meshes, each given as a vertex array plus an index array that is
 * read three indices per triangle and returned through ref parameters. Clipping against a box
 * first classifies the mesh bounds: a mesh wholly inside is returned unchanged, one wholly outside
 * comes back as nulls, and otherwise the mesh is clipped by six inward-facing planes one after
 * another. Each plane pass splits the crossing triangles, can cap the opening from the loops of
 * cut segments, and then renumbers the vertices that remain. Subtract, Intersect and Union run the
 * same PartFace sequence (build faces, fracture both ways, mark interior edges, merge, rebuild
 * vertices) and differ only in the Merge and MakeVertices flags and in what they return when
 * CheckBounds fails. MeshVertex adds per-face normals, colours and texture coordinates to a
 * Vertex.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class MeshUtility
    {
        /// <summary>
        /// The box is compared with the bounds of pVerts, not with individual triangles, so a mesh
        /// whose bounds only touch the box still goes through the full plane clipping.
        /// </summary>
        public static bool Intersect(BBBoundingBox pBBox, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            BBBoundingBox llVertBBox = BBBoundingBox.FromPoints(pVerts);

            // Contains keeps both arrays as they are, Disjoint sets both to null, and Intersects
            // clips by the six planes.
            switch (BBBoundingBox.Contains(pBBox, llVertBBox))
            {
                case ContainmentType.Contains:
                    return true;
                case ContainmentType.Disjoint:
                    pVerts = null; pIndexs = null; return false;
                case ContainmentType.Intersects:
                    // Each face plane gets a normal that points into the box, so the side the
                    // clipping keeps is the inside of the box: the three faces through Maximum use
                    // negative axis normals and the three through Minimum use positive ones.
                    BBPlane[] loPlanes = new BBPlane[6];
                    loPlanes[0] = new BBPlane(pBBox.Maximum, -BBVector3.UnitX);
                    loPlanes[1] = new BBPlane(pBBox.Maximum, -BBVector3.UnitY);
                    loPlanes[2] = new BBPlane(pBBox.Maximum, -BBVector3.UnitZ);
                    loPlanes[3] = new BBPlane(pBBox.Minimum, BBVector3.UnitX);
                    loPlanes[4] = new BBPlane(pBBox.Minimum, BBVector3.UnitY);
                    loPlanes[5] = new BBPlane(pBBox.Minimum, BBVector3.UnitZ);

                    // llVertBBox is computed once from the unclipped vertices and handed to every
                    // plane test; it is not recomputed after each clip.
                    return Intersect(loPlanes, llVertBBox, ref pVerts, ref pIndexs);
            }

            return false;
        }
        /// <summary>
        /// Same as the box overload but with caller-supplied planes; the vertex bounds are taken
        /// once from the input mesh.
        /// </summary>
        public static bool Intersect(BBPlane[] pPlanes, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            BBBoundingBox loVertBBox = BBBoundingBox.FromPoints(pVerts);
            return Intersect(pPlanes, loVertBBox, ref pVerts, ref pIndexs);
        }

        private static bool Intersect(BBPlane[] pPlanes, BBBoundingBox pVertBBox, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // The planes are applied in array order, and each plane clips the output of the one
            // before it.
            foreach (BBPlane loPlane in pPlanes)
            {
                // When a plane leaves no triangles, the loop stops and both arrays become null, so
                // later planes are never tried.
                if (!Intersect(loPlane, pVertBBox, ref pVerts, ref pIndexs))
                {
                    pVerts = null; pIndexs = null; return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A point lying exactly on the plane has a DotCoordinate of 0 and still counts as in
        /// front; only a negative value rejects the triangle.
        /// </summary>
        private static bool PointsInFrontOfPlane(BBPlane pPlane, BBVector3 v0, BBVector3 v1, BBVector3 v2)
        {
            if (BBPlane.DotCoordinate(pPlane, v0) < 0)
                return false;

            if (BBPlane.DotCoordinate(pPlane, v1) < 0)
                return false;

            if (BBPlane.DotCoordinate(pPlane, v2) < 0)
                return false;

            return true;
        }

        /// <summary>
        /// The result is always true; an empty or changed mesh is seen only through pVerts and
        /// pIndexs.
        /// </summary>
        public static bool Intersect(BBPlane pPlane, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            IntersectPolyhedronPlane(pPlane, ref pVerts, ref pIndexs);
            return true;
        }

        private static void IntersectPolyhedronPlane(BBPlane pPlane, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            // The arrays are copied into lists for Context, and the ref parameters are overwritten
            // only after all polyhedra have been triangulated.
            var context = new Context(pVerts.ToList(), pIndexs.ToList());

            List<BBVector3> pOutIntersectVerts = new List<BBVector3>(pVerts.Length);
            List<int> pOutIntersectIndexs = new List<int>(pIndexs.Length);
            // Every polyhedron is cut by the half-space before any is triangulated, so the second
            // loop only reads the finished shapes.
            foreach (var polyhedra in context.Polyhedra)
                polyhedra.SubtractHalfSpace(pPlane);

            foreach (var polyhedra in context.Polyhedra)
            {
                var pVertices = new List<BBVector3>();
                var pTriangles = new List<int>();
                polyhedra.Triangulate(out pVertices, out pTriangles);

                // Each polyhedron's local indices are shifted by the number of vertices already
                // written. For example, if the first polyhedron yields 4 vertices, index 0 of the
                // second becomes 4.
                var laOffset = pOutIntersectVerts.Count;
                pOutIntersectVerts.AddRange(pVertices);
                foreach (var lnIndex in pTriangles)
                    pOutIntersectIndexs.Add(laOffset + lnIndex);
            }

            pVerts = pOutIntersectVerts.ToArray();
            pIndexs = pOutIntersectIndexs.ToArray();
        }

        /// <summary>
        /// Clips one plane off a triangle list and keeps what lies on the positive side. The test
        /// against the vertex bounds decides quickly when the mesh is wholly behind the plane
        /// (nulls, false) or wholly in front (unchanged, true). In the intersecting case each
        /// triangle is clipped on its own, the cut points are collected as loop segments, and the
        /// mesh can be capped before the used vertices are renumbered.
        /// </summary>
        private static bool Intersect(BBPlane pPlane, BBBoundingBox pVertBBox, ref BBVector3[] pVerts, ref int[] pIndexs, bool pCloseMesh = true)
        {
            PlaneIntersectionType loPT = BBPlane.Intersects(pPlane, pVertBBox);

            switch (loPT)
            {
                case PlaneIntersectionType.Back:
                    pVerts = null; pIndexs = null; return false;
                case PlaneIntersectionType.Front:
                    return true;
                case PlaneIntersectionType.Intersecting:
                    // Holds the output triangles three entries at a time; IndexHouse wraps either
                    // an original vertex index or the index of a cut point from the loop builder.
                    List<IndexHouse> lXsectIndexs = new List<IndexHouse>();
                    List<BBVector3> lVertList = new List<BBVector3>(pVerts);
                    // The loop builder shares lVertList, and every index value collected below,
                    // including those of cut points, is later looked up in that list.
                    LoopBuilder loLoopBuilder = new LoopBuilder(lVertList);

                    // pIndexs.Length must be a multiple of three, because each pass reads lnI, lnI
                    // + 1 and lnI + 2.
                    int lnCountVertIndex = pIndexs.Length; Int32 lnI = 0;
                    for (lnI = 0; lnI < lnCountVertIndex; lnI += 3)
                    {
                        BBVector3 v0 = pVerts[pIndexs[lnI + 0]];
                        BBVector3 v1 = pVerts[pIndexs[lnI + 1]];
                        BBVector3 v2 = pVerts[pIndexs[lnI + 2]];

                        BBVector3 o1;
                        // The edges v0-v1, v1-v2 and v2-v0 are tested in that order; which two of
                        // them cross the plane picks the vertex that stands alone on one side.
                        if (IntersectsBetween(pPlane, v0, v1, out o1))
                        {
                            BBVector3 o2;

                            if (IntersectsBetween(pPlane, v1, v2, out o2))
                            {
                                //if the triangle is to the left of the plane
                                if (BBPlane.DotCoordinate(pPlane, v1) > 0)
                                {
                                    // Edges v0-v1 and v1-v2 cross and v1 is in front, so only the
                                    // corner triangle (o1, v1, o2) is kept.
                                    var loNewIndexLineSegment = loLoopBuilder.AddLineSegment(o1, o2);

                                    lXsectIndexs.Add(loNewIndexLineSegment.Start.Index);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                    lXsectIndexs.Add(loNewIndexLineSegment.End.Index);
                                }
                                //else if the intersected segments are not the same
                                else if (BBVector3.Compare(o1, o2, 1e-08d) == false)
                                {
                                    // v1 is behind, so the quad v0, o1, o2, v2 is kept as two
                                    // triangles. Here the segment starts at o2 and ends at o1,
                                    // which gives (v0, o1, v2) and (o1, o2, v2).
                                    var loNewIndexLineSegment = loLoopBuilder.AddLineSegment(o2, o1);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(loNewIndexLineSegment.End.Index);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                    lXsectIndexs.Add(loNewIndexLineSegment.End.Index);
                                    lXsectIndexs.Add(loNewIndexLineSegment.Start.Index);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                }
                                //else if all the points are considered valid
                                else if (PointsInFrontOfPlane(pPlane, v0, v1, v2))
                                {
                                    // The two cut points coincide, so the plane passes through v1
                                    // and the triangle is kept whole only if no vertex lies
                                    // behind.
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                }
                            }
                            else
                            {
                                BBVector3 o3;

                                // Edge v0-v1 crossed but v1-v2 did not, so v2-v0 is taken as the
                                // second crossing, and its result is not checked.
                                IntersectsBetween(pPlane, v2, v0, out o3);

                                if (BBPlane.DotCoordinate(pPlane, v0) > 0)
                                {
                                    // v0 is in front, so the corner triangle (v0, o1, o3) is kept,
                                    // with the segment running from o3 to o1.
                                    var loInexIndexLineSegment = loLoopBuilder.AddLineSegment(o3, o1);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(loInexIndexLineSegment.End.Index);
                                    lXsectIndexs.Add(loInexIndexLineSegment.Start.Index);
                                }
                                else if (BBVector3.Compare(o1, o3, 1e-08d) == false)
                                {
                                    // v0 is behind, so the quad v1, v2, o3, o1 is kept as the
                                    // triangles (v1, v2, o1) and (o1, v2, o3), with the segment
                                    // running from o1 to o3.
                                    var loNewIndexLineSegment = loLoopBuilder.AddLineSegment(o1, o3);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                    lXsectIndexs.Add(loNewIndexLineSegment.Start.Index);
                                    lXsectIndexs.Add(loNewIndexLineSegment.Start.Index);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                    lXsectIndexs.Add(loNewIndexLineSegment.End.Index);
                                }
                                else if (PointsInFrontOfPlane(pPlane, v0, v1, v2))
                                {
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                }
                            }
                        }
                        else
                        {
                            // Edge v0-v1 did not cross, so a split is possible only through v1-v2
                            // together with v2-v0.
                            BBVector3 o2;
                            if (IntersectsBetween(pPlane, v1, v2, out o2))
                            {
                                BBVector3 o3;
                                IntersectsBetween(pPlane, v2, v0, out o3);

                                // v2 is in front, so the corner triangle (o2, v2, o3) is kept.
                                if (BBPlane.DotCoordinate(pPlane, v2) > 0)
                                {
                                    var loNewIndexLineSegment = loLoopBuilder.AddLineSegment(o2, o3);
                                    lXsectIndexs.Add(loNewIndexLineSegment.Start.Index);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                    lXsectIndexs.Add(loNewIndexLineSegment.End.Index);
                                }
                                else if (BBVector3.Compare(o3, o2, 1e-08d) == false)
                                {
                                    // v2 is behind, so the quad v0, v1, o2, o3 is kept as (v0, v1,
                                    // o2) and (v0, o2, o3), with the segment running from o3 to
                                    // o2.
                                    var loInexIndexLineSegment = loLoopBuilder.AddLineSegment(o3, o2);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                    lXsectIndexs.Add(loInexIndexLineSegment.End.Index);
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(loInexIndexLineSegment.End.Index);
                                    lXsectIndexs.Add(loInexIndexLineSegment.Start.Index);
                                }
                                else if (PointsInFrontOfPlane(pPlane, v0, v1, v2))
                                {
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                    lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                                }
                            }
                            else if (PointsInFrontOfPlane(pPlane, v0, v1, v2))
                            {
                                // No edge crosses, so the triangle is kept whole or dropped whole,
                                // depending on whether all three vertices are on or in front of
                                // the plane.
                                lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 0]));
                                lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 1]));
                                lXsectIndexs.Add(new IndexHouse(pIndexs[lnI + 2]));
                            }
                        }
                    }

                    //Remove all the double of the triangles then fill other triangles

                    if (lXsectIndexs.Count > 0)
                    {
                        // Sizes the merged index list ahead of time, and grows it by the cap index
                        // count when capping is on.
                        int lnIndexCount = lXsectIndexs.Count;
                        List<int> loCapIndexs = null;

                        if (pCloseMesh)
                        {
                            // Only loops the builder has closed are capped; each one is turned
                            // from IndexHouse entries into plain indices into lVertList.
                            List<List<int>> loCapLoops = new List<List<int>>(loLoopBuilder.CompletedLoops.Count);

                            foreach (var loHouseIndex in loLoopBuilder.CompletedLoops)
                            {
                                List<int> loCapLoop = new List<int>(loHouseIndex.Count);

                                foreach (var loIndex in loHouseIndex)
                                {
                                    loCapLoop.Add(loIndex.Value);
                                }

                                loCapLoops.Add(loCapLoop);
                            }

                            ////tessellate the cap
                            loCapIndexs = Meshing.PlaneBuilder.Triangulate(lVertList, loCapLoops, true, false);

                            // The cap triangles index lVertList directly, the same list the
                            // clipped triangles refer to.
                            lnIndexCount += loCapIndexs.Count;
                            // This runs before the merge loop reads the IndexHouse values, so the
                            // merge sees the values as they are after this update.
                            loLoopBuilder.UpdateIncompleteLoopIndexValues();
                        }

                        ////build new vertices and indexes for this for this triangle set and the new cap
                        var loMergedIndexs = new List<int>(lnIndexCount);

                        // Maps each index into lVertList that is used to a new compact index,
                        // numbered in the order of first use.
                        var loIndexVertexHash = new Dictionary<int, int>();

                        int lnCount = 0;

                        var lnLen = lXsectIndexs.Count;
                        // For example, the values 5, 9, 5, 2 become 0, 1, 0, 2 with lnCount equal
                        // to 3, and unused source vertices drop out.
                        for (int i = 0; i < lnLen; i++)
                        {
                            int lnValueToUse;

                            if (!loIndexVertexHash.ContainsKey(lXsectIndexs[i].Value))
                            {
                                loIndexVertexHash[lXsectIndexs[i].Value] = lnCount;

                                lnValueToUse = lnCount;

                                loMergedIndexs.Add(lnValueToUse);
                                lnCount++;
                            }
                            else
                            {
                                lnValueToUse = loIndexVertexHash[lXsectIndexs[i].Value];
                                loMergedIndexs.Add(lnValueToUse);
                            }
                        }

                        // The array is sized from the indices of the clipped triangles only, and
                        // each slot is filled from lVertList through the map.
                        var loMergedVerts = new BBVector3[lnCount];

                        foreach (var lnKey in loIndexVertexHash.Keys)
                        {
                            loMergedVerts[loIndexVertexHash[lnKey]] = lVertList[lnKey];
                        }

                        if (pCloseMesh)
                        {
                            // A cap index whose source vertex is already mapped by a clipped
                            // triangle reuses that compact number, so the cap shares vertices
                            // along the cut.
                            foreach (var lnCapIndex in loCapIndexs)
                            {
                                int lnValueToUse;

                                if (!loIndexVertexHash.ContainsKey(lnCapIndex))
                                {
                                    loIndexVertexHash[lnCapIndex] = lnCount;

                                    lnValueToUse = lnCount;

                                    loMergedIndexs.Add(lnValueToUse);
                                    lnCount++;
                                }
                                else
                                {
                                    lnValueToUse = loIndexVertexHash[lnCapIndex];
                                    loMergedIndexs.Add(lnValueToUse);
                                }
                            }
                        }

                        pVerts = loMergedVerts;
                        pIndexs = loMergedIndexs.ToArray();
                        return true;
                    }
                    else
                    {
                        // No triangle survived this plane, which callers read as an empty result.
                        pIndexs = null; pVerts = null; 
                        return false;
                    }
            }

            return false;
        }

        /// <summary>
        /// Tests whether pTest lies within the axis-aligned box spanned by the two endpoints,
        /// limits included. For example, with the endpoints (0,0,0) and (2,0,0) and the test point
        /// (3,0,0), both X values are below 3, so the result is false.
        /// </summary>
        public static bool Between(BBVector3 pStart, BBVector3 pEnd, BBVector3 pTest)
        {
            if (pStart.X > pTest.X && pEnd.X > pTest.X)
                return false;

            if (pStart.X < pTest.X && pEnd.X < pTest.X)
                return false;

            if (pStart.Y > pTest.Y && pEnd.Y > pTest.Y)
                return false;

            if (pStart.Y < pTest.Y && pEnd.Y < pTest.Y)
                return false;

            if (pStart.Z > pTest.Z && pEnd.Z > pTest.Z)
                return false;

            if (pStart.Z < pTest.Z && pEnd.Z < pTest.Z)
                return false;

            return true;
        }

        public static bool IntersectsBetween(BBPlane pPlane, BBVector3 pStart, BBVector3 pEnd, out BBVector3 pTest)
        {
            // pTest is always assigned by the plane call, even when false is returned.
            bool lbCrosses = BBPlane.Intersects(pPlane, pStart, pEnd, out pTest);

            // The box check limits a crossing to points between the endpoints, so a hit beyond
            // either end of the segment is rejected.
            return !lbCrosses ? false : Between(pStart, pEnd, pTest);
        }

        /// <summary>
        /// Clips line segments, stored as consecutive start/end pairs, by each plane in turn and
        /// keeps the parts on the positive side. pVertexPairs is replaced after every plane, and
        /// the result is false as soon as a plane leaves no segments, in which case the array is
        /// already empty.
        /// </summary>
        public static bool IntersectLines(BBPlane[] pPlanes, ref BBVector3[] pVertexPairs)
        {
            foreach (BBPlane loP in pPlanes)
            {
                var loIntersectLinePoints = new List<BBVector3>(pVertexPairs.Length);

                for (int lnI = 0; lnI < pVertexPairs.Length; lnI += 2)
                {
                    var loStart = pVertexPairs[lnI];
                    var loEnd = pVertexPairs[lnI + 1];

                    BBVector3 o1;
                    // Only a strictly positive value counts as inside here, so a start point lying
                    // on the plane is treated as outside.
                    var lbStartInside = BBPlane.DotCoordinate(loP, loStart) > 0;
                    if (IntersectsBetween(loP, loStart, loEnd, out o1))
                    {
                        // For a crossing segment, the kept part runs from the start to the cut
                        // point when the start is inside, and from the cut point to the end
                        // otherwise.
                        loIntersectLinePoints.Add(lbStartInside ? loStart : o1);
                        loIntersectLinePoints.Add(lbStartInside ? o1 : loEnd);
                    }
                    else
                    {
                        // A segment that does not cross is kept whole only when its start is
                        // inside, and dropped otherwise.
                        if (lbStartInside)
                        {
                            loIntersectLinePoints.Add(loStart);
                            loIntersectLinePoints.Add(loEnd);
                        }
                    }
                }

                pVertexPairs = loIntersectLinePoints.ToArray();
                if (pVertexPairs.Length == 0)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// When CheckBounds returns false, the source mesh is returned unchanged. Otherwise the
        /// result is built from the source faces after the cutting mesh has fractured them.
        /// </summary>
        public static bool Subtract(ref BBVector3[] pSrcVerts, ref Int32[] pSrcIndexs, BBVector3[] pCutVerts, Int32[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
                return true;

            // Counter and OppositeCoplanarOrientation are static members of PartFace, so they are
            // shared across calls and are reset here before each stage that uses them.
            PartFace.Counter = 0;

            DateTime ldNow = DateTime.Now;

            List<PartFace> loResultFaces = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);

            // A copy of the list of unfractured source faces, made because the next fracture pass
            // works on loResultFaces.
            List<PartFace> loOrigionalFaces = new List<PartFace>(loResultFaces);

            List<PartFace> loCuttingFaces = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;

            // The source faces are split by the cutting faces while the coplanar orientation flag
            // is off.
            PartFace.FractureFaces(loCuttingFaces, loResultFaces);

            PartFace.OppositeCoplanarOrientation = true;

            // The cutting faces are then split by the original source faces with the flag on, and
            // the flag is cleared again before the later stages.
            PartFace.FractureFaces(loOrigionalFaces, loCuttingFaces);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.MarkEdgesInterior(loCuttingFaces, loResultFaces);

            // Subtract passes true for all three Merge flags and false to MakeVertices; Intersect
            // and Union run the same steps with other flag values.
            PartFace.Merge(loCuttingFaces, true, true, true, loResultFaces);

            PartFace.MakeVertices(loResultFaces, false, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        /// <summary>
        /// When CheckBounds returns false, the result is an empty mesh and the return value is
        /// still true.
        /// </summary>
        public static bool Intersect(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                pSrcVerts = new BBVector3[0];
                pSrcIndexs = new int[0];
                return true;
            }

            PartFace.Counter = 0;

            DateTime ldNow = DateTime.Now;

            List<PartFace> loResultFaces = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);

            List<PartFace> loOrigionalFaces = new List<PartFace>(loResultFaces);

            List<PartFace> loCuttingFaces = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.FractureFaces(loCuttingFaces, loResultFaces);

            PartFace.OppositeCoplanarOrientation = true;

            PartFace.FractureFaces(loOrigionalFaces, loCuttingFaces);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.MarkEdgesInterior(loCuttingFaces, loResultFaces);

            // Intersect passes true, false, false to Merge and true to MakeVertices.
            PartFace.Merge(loCuttingFaces, true, false, false, loResultFaces);

            PartFace.MakeVertices(loResultFaces, true, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        /// <summary>
        /// When CheckBounds returns false, the two meshes are joined without clipping.
        /// </summary>
        public static bool Union(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                int lnSrcVertCount = pSrcVerts.Length;
                // The cut indices are shifted by the number of source vertices. For example, with
                // 8 source vertices, cut index 0 becomes 8 and points at the first appended cut
                // vertex.
                pSrcIndexs = pSrcIndexs.Concat(pCutIndexs.Select(lnIdx => lnIdx + lnSrcVertCount)).ToArray();
                pSrcVerts = pSrcVerts.Concat(pCutVerts).ToArray();
                return true;
            }

            PartFace.Counter = 0;

            DateTime ldNow = DateTime.Now;

            List<PartFace> loResultFaces = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);

            List<PartFace> loOrigionalFaces = new List<PartFace>(loResultFaces);

            List<PartFace> loCuttingFaces = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.FractureFaces(loCuttingFaces, loResultFaces);

            PartFace.OppositeCoplanarOrientation = true;

            PartFace.FractureFaces(loOrigionalFaces, loCuttingFaces);

            PartFace.OppositeCoplanarOrientation = false;

            PartFace.MarkEdgesInterior(loCuttingFaces, loResultFaces);

            // Union passes false for every Merge flag and false to MakeVertices.
            PartFace.Merge(loCuttingFaces, false, false, false, loResultFaces);

            PartFace.MakeVertices(loResultFaces, false, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        public static bool Subtract2(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            PartFace.CheckBounds(pSrcVerts, pCutVerts);

            return true;
        }
    }
    /// <summary>
    /// A Vertex that also stores per-face attributes keyed by the adjacent PolyFace, so one
    /// position can carry a different normal, colour or texture coordinate on each face.
    /// </summary>
    public class MeshVertex : Vertex
    {
        public Dictionary<PolyFace, BBVector3> FaceNormals { get; private set; }
        public Dictionary<PolyFace, BBColor4> FaceDiffuseColors { get; private set; }
        public Dictionary<PolyFace, BBColor4> FaceSpecularColors { get; private set; }
        public Dictionary<PolyFace, U3D.Blocks.U3DExtTypes.U3DTextureCoord> FaceTextureCoords { get; private set; }

        public MeshVertex(BBVector3 pPosition, Int32 pPositionIndex)
            : base(pPosition, pPositionIndex)
        {
            FaceNormals = new Dictionary<PolyFace, BBVector3>();
            FaceDiffuseColors = new Dictionary<PolyFace, BBColor4>();
            FaceSpecularColors = new Dictionary<PolyFace, BBColor4>();
            FaceTextureCoords = new Dictionary<PolyFace, U3D.Blocks.U3DExtTypes.U3DTextureCoord>();
        }

        /// <summary>
        /// Removes the face's attribute entries together with the adjacency, so no dictionary keeps
        /// data for a face the vertex no longer touches.
        /// </summary>
        internal override void RemoveAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
        {
            base.RemoveAdjacentFace(pPolyhedron, pFace);

            FaceNormals.Remove(pFace);
            FaceDiffuseColors.Remove(pFace);
            FaceSpecularColors.Remove(pFace);
            FaceTextureCoords.Remove(pFace);
        }
    }
}
