/*
 * Clips indexed triangle meshes against planes and boxes, clips line segments against planes, and
 * runs subtract, intersect and union between two meshes through PartFace. SliceMesh goes through
 * each triangle, keeps the parts on the non-negative side of a cutter plane, and passes every cut
 * segment to a LoopBuilder. The LoopBuilder chains segments that share endpoints and, once a chain
 * closes, numbers its vertices in the shared vertex list and records the loop. With fill-in, the
 * closed loops are triangulated into a cap, open chains are numbered by FinalizeIndexes, and the
 * used vertices are compacted into new arrays. The box and plane-array overloads run one
 * single-plane slice after another, each on the result of the last, and end with null arrays once
 * a slice keeps nothing.
 */
using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Collects directed cut segments and links them end to start; vertices get a provisional
    /// IndexHouse number and are renumbered into the caller's vertex list when their loop closes or
    /// when FinalizeIndexes runs.
    /// </summary>
    public class LoopBuilder
    {
        /// <summary>
        /// Components of chained vertices: the first vertex of the first chain is a component's
        /// head and the last vertex of the last chain its tail; merged components keep their chains
        /// side by side rather than concatenating them.
        /// </summary>
        private LinkedList<LinkedList<LinkedList<IndexedVertex>>> m_VertexListList;
        /// <summary>
        /// Closed loops as IndexHouse lists, with the loop whose bounding box has the longest
        /// diagonal kept at position 0.
        /// </summary>
        private List<List<IndexHouse>> m_Loops;
        /// <summary>
        /// The caller's list, held by reference; closing a loop or FinalizeIndexes appends
        /// positions here and numbers vertices by their place in it.
        /// </summary>
        private List<BBVector3> m_VertexList;
        /// <summary>
        /// Positions of every vertex made by InternalAddVertex; its count supplies the provisional
        /// IndexHouse number.
        /// </summary>
        private List<BBVector3> m_NewVertexList;
        private double m_MaxDiameterSquared;
        public List<List<IndexHouse>> CompletedLoops { get { return m_Loops; } }
        public double MaxDiameterSquared { get { return m_MaxDiameterSquared; } private set { m_MaxDiameterSquared = value; } }

        /// <summary>
        /// IndexHouse values already renumbered into m_VertexList, so a vertex is appended once
        /// even if both ConstructCompleteLoop and FinalizeIndexes reach it.
        /// </summary>
        private HashSet<IndexHouse> m_IndexBuckets = new HashSet<IndexHouse>();
        public LoopBuilder(List<BBVector3> pVertexList)
        {
            m_VertexListList = new LinkedList<LinkedList<LinkedList<IndexedVertex>>>();
            m_Loops = new List<List<IndexHouse>>();
            m_VertexList = pVertexList;
            m_NewVertexList = new List<BBVector3>();
            MaxDiameterSquared = double.MinValue;
        }

        /// <summary>
        /// Links the segment pStart→pEnd into the components: a tail equal to pStart supplies the
        /// start vertex and a head equal to pEnd supplies the end vertex. Both matches close a loop
        /// (same component) or merge two components, one match extends that component, and none
        /// starts a new one. The returned segment holds the stored IndexedVertex objects, so their
        /// IndexHouse gets the final number later. Example: after A→B, adding B→C appends C, and
        /// then C→A closes the loop A, B, C.
        /// </summary>
        public IndexedLineSegment AddLineSegment(BBVector3 pStart, BBVector3 pEnd)
        {
            if (m_VertexListList.Count == 0)
            {
                return InternalAddLineSegment(pStart, pEnd);
            }
            else
            {
                var newLine = new IndexedLineSegment();
                bool haveStart = false;
                bool haveEnd = false;
                LinkedListNode<LinkedList<LinkedList<IndexedVertex>>> startComp = null;
                LinkedListNode<LinkedList<LinkedList<IndexedVertex>>> endComp = null;
                for (var c = m_VertexListList.First; c != null; c = c.Next)
                {
                    var comp = c.Value;
                    // Matching pStart only against the tail means a segment attaches here only
                    // when it continues forward from the component's end.
                    if (BBVector3.Equals(pStart, comp.Last.Value.Last.Value.Position))
                    {
                        var front = comp.Last.Value.Last.Value;
                        newLine.Start = front;
                        haveStart = true;
                        startComp = c;
                    }

                    // pEnd is matched only against the head, so the segment leads into the
                    // component's start.
                    if (BBVector3.Equals(pEnd, comp.First.Value.First.Value.Position))
                    {
                        var back = comp.First.Value.First.Value;
                        newLine.End = back;
                        haveEnd = true;
                        endComp = c;
                    }
                    // The check runs after each component, so the search stops at the first point
                    // where both ends have been found.
                    if (haveStart)
                    {

                        if (haveEnd)
                        {
                            // Start and end in one component means the segment closes it: the loop
                            // is recorded, and the Remove below drops the component.
                            if (startComp == endComp)
                            {
                                ConstructCompleteLoop(startComp.Value);
                            }
                            else
                            {
                                // Different components: endComp's chains go after startComp's, so
                                // the new segment bridges startComp's tail to endComp's head, and
                                // endComp is then removed.
                                foreach (var list in endComp.Value)
                                {
                                    startComp.Value.AddLast(list);
                                }
                            }
                            m_VertexListList.Remove(endComp);
                            return newLine;
                        }
                    }
                }
                // Only the tail matched: a new vertex for pEnd extends the last chain and becomes
                // the component's tail.
                if (haveStart)
                {
                    newLine.End = InternalAddVertex(pEnd);
                    startComp.Value.Last.Value.AddLast(newLine.End);
                    return newLine;
                }
                else if (haveEnd)
                {
                    // Only the head matched: a new vertex for pStart goes before the first chain's
                    // head and becomes the component's head.
                    newLine.Start = InternalAddVertex(pStart);
                    endComp.Value.First.Value.AddFirst(newLine.Start);
                    return newLine;
                }
                else
                {
                    // Neither end touches an existing component, so the segment starts a new one.
                    return InternalAddLineSegment(pStart, pEnd);
                }
            }
        }

        /// <summary>
        /// Turns a closed component into an index loop: each vertex not yet numbered gets the next
        /// index in m_VertexList, and the loop's bounds give its squared diagonal, with the largest
        /// loop kept first. Example: diagonals² 4, 9, 1 arriving in that order give m_Loops = [9,
        /// 4, 1], because the 9 loop moves the 4 loop from slot 0 to the end.
        /// </summary>
        public void ConstructCompleteLoop(LinkedList<LinkedList<IndexedVertex>> pLoop)
        {
            var indexList = new List<IndexHouse>();
            // Bounds start inverted so the first position sets both min and max.
            BBVector3 min = BBVector3.MaxValue;
            BBVector3 max = BBVector3.MinValue;
            foreach (var chain in pLoop)
            {
                foreach (var lIndexedV in chain)
                {
                    if (!m_IndexBuckets.Contains(lIndexedV.Index))
                    {
                        lIndexedV.Index.Value = m_VertexList.Count;
                        m_VertexList.Add(lIndexedV.Position);
                        m_IndexBuckets.Add(lIndexedV.Index);
                    }
                    min = BBVector3.Minimize(min, lIndexedV.Position);
                    max = BBVector3.Maximize(max, lIndexedV.Position);
                    indexList.Add(lIndexedV.Index);
                }
            }
            // Squared length of the bounding-box diagonal, compared as the loop's size without a
            // square root.
            var tempDiameter = (max-min).LengthSquared();
            // The first loop sets the maximum outright, replacing the double.MinValue start, and
            // then lands in slot 0 through the else branch.
            if (m_Loops.Count == 0)
            {
                MaxDiameterSquared = tempDiameter;
            }
            // A strictly larger loop takes slot 0 and the previous slot-0 loop moves to the end; a
            // loop of equal size does not displace it.
            if (tempDiameter > MaxDiameterSquared)
            {

                MaxDiameterSquared = tempDiameter;
                m_Loops.Add(m_Loops[0]);
                m_Loops[0] = indexList;
            }
            else
            {
                m_Loops.Add(indexList);
            }
        }
        /// <summary>
        /// Wraps a position in a new IndexedVertex whose IndexHouse holds its place in
        /// m_NewVertexList until it is renumbered into m_VertexList.
        /// </summary>
        private IndexedVertex InternalAddVertex(BBVector3 pVertex)
        {
            var indVert = new IndexedVertex(new IndexHouse(m_NewVertexList.Count), pVertex);
            m_NewVertexList.Add(pVertex);
            return indVert;
        }

        /// <summary>
        /// Starts a new component holding one chain [start, end], with fresh vertices for both
        /// ends.
        /// </summary>
        private IndexedLineSegment InternalAddLineSegment(BBVector3 pStart, BBVector3 pEnd)
        {
            m_VertexListList.AddLast(new LinkedList<LinkedList<IndexedVertex>>());
            m_VertexListList.Last.Value.AddLast(new LinkedList<IndexedVertex>());
            var newLine = new IndexedLineSegment(InternalAddVertex(pStart), InternalAddVertex(pEnd));
            m_VertexListList.Last.Value.Last.Value.AddLast(newLine.Start);
            m_VertexListList.Last.Value.Last.Value.AddLast(newLine.End);
            return newLine;
        }

        /// <summary>
        /// Numbers the vertices of components that never closed, the same way ConstructCompleteLoop
        /// does. Closed components were already removed from m_VertexListList, and m_IndexBuckets
        /// keeps any vertex from being numbered twice. Call it after the last AddLineSegment,
        /// because segments added later get provisional numbers again.
        /// </summary>
        internal void FinalizeIndexes()
        {
            foreach (var comp in m_VertexListList)
            {
                foreach (var chain in comp)
                {
                    foreach (var lIndexedV in chain)
                    {
                        if (!m_IndexBuckets.Contains(lIndexedV.Index))
                        {
                            lIndexedV.Index.Value = m_VertexList.Count;
                            m_VertexList.Add(lIndexedV.Position);
                            m_IndexBuckets.Add(lIndexedV.Index);
                        }
                    }
                }

            }
        }
    }

    /// <summary>
    /// Static helpers for indexed triangle meshes, each given as a vertex array plus a flat array
    /// of three indices per triangle; the class has no fields of its own.
    /// </summary>
    public class MeshUtility
    {
        /// <summary>
        /// Clips a mesh to a box according to the mesh bounds. A mesh inside the box keeps its
        /// arrays, a mesh with no overlap gets null arrays, and a partial overlap is cut by the six
        /// box faces. Each face plane's normal points into the box, so every cut keeps the inside.
        /// </summary>
        public static bool Intersect(BBBoundingBox pBBox, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            var meshBox = BBBoundingBox.FromPoints(pVerts);
            var containment = BBBoundingBox.Contains(pBBox, meshBox);
            switch (containment)
            {
                case ContainmentType.Contains:
                    return true;
                case ContainmentType.Disjoint:
                    pVerts = null;
                    pIndexs = null;
                    return false;
                case ContainmentType.Intersects:
                    var planes = new BBPlane[]
                        {
                            new BBPlane(pBBox.Maximum, -BBVector3.UnitX),
                            new BBPlane(pBBox.Maximum, -BBVector3.UnitY),
                            new BBPlane(pBBox.Maximum, -BBVector3.UnitZ),
                            new BBPlane(pBBox.Minimum, BBVector3.UnitX),
                            new BBPlane(pBBox.Minimum, BBVector3.UnitY),
                            new BBPlane(pBBox.Minimum, BBVector3.UnitZ)
                        };
                    return SliceMesh(planes, meshBox, ref pVerts, ref pIndexs);
                default: 
                    return false;
            }
        }

        /// <summary>
        /// Clips a mesh by every plane in pPlanes, keeping the side each normal points to.
        /// </summary>
        public static bool Intersect(BBPlane[] pPlanes, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            var meshBox = BBBoundingBox.FromPoints(pVerts);
            return SliceMesh(pPlanes, meshBox, ref pVerts, ref pIndexs);
        }

        /// <summary>
        /// Runs the single-plane slice for each plane in order, each on the output of the one
        /// before. The same meshBox, taken before the first cut, classifies every plane. When a cut
        /// keeps nothing, both arrays become null and the remaining planes are skipped.
        /// </summary>
        private static bool SliceMesh(BBPlane[] pPlanes, BBBoundingBox meshBox, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            foreach (var plane in pPlanes)
            {
                if (!SliceMesh(plane, meshBox, ref pVerts, ref pIndexs))
                {
                    pVerts = null;
                    pIndexs = null;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// True when all three corners are on or in front of the plane; a corner exactly on the
        /// plane counts, so a triangle touching the cutter is kept.
        /// </summary>
        private static bool ValidateTri(BBPlane cutter, BBVector3 v1, BBVector3 v2, BBVector3 v3)
        {
            return (BBPlane.DotCoordinate(cutter, v1) >= 0) && (BBPlane.DotCoordinate(cutter, v2) >= 0) && (BBPlane.DotCoordinate(cutter, v3) >= 0);
        }

        /// <summary>
        /// Cuts the mesh through Context polyhedra instead of SliceMesh and returns true whatever
        /// the result.
        /// </summary>
        public static bool Intersect(BBPlane pPlane, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            SliceMeshBasedOnPPlane_FirstAttempt(pPlane, ref pVerts, ref pIndexs);
            return true;
        }

        /// <summary>
        /// Builds polyhedra from the mesh, calls SubtractHalfSpace with pPlane on each, then
        /// triangulates every polyhedron and concatenates the results into new arrays.
        /// </summary>
        private static void SliceMeshBasedOnPPlane_FirstAttempt(BBPlane pPlane, ref BBVector3[] pVerts, ref int[] pIndexs)
        {
            var context = new Context(pVerts.ToList(), pIndexs.ToList());
            List<BBVector3> newVerts = new List<BBVector3>(pVerts.Length);
            List<int> newIndexs = new List<int>(pIndexs.Length);
            foreach (var polyhedron in context.Polyhedra)
            {
                polyhedron.SubtractHalfSpace(pPlane);
            }

            List<BBVector3> v;
            List<int> t;
            int offhack;
            foreach (var polyhedron in context.Polyhedra)
            {
                v = new List<BBVector3>();
                t = new List<int>();
                polyhedron.Triangulate(out v, out t);
                // Each polyhedron's indices are local to its own vertices, so they are shifted by
                // the count already gathered; after a first polyhedron with 8 vertices, the
                // second's index 0 becomes 8.
                offhack = newVerts.Count;
                newVerts.AddRange(v);
                foreach(var i in t)
                {
                    newIndexs.Add(offhack+i);
                }
            }


            pVerts = newVerts.ToArray();
            pIndexs = newIndexs.ToArray();
        }

        /// <summary>
        /// Cuts the mesh by one plane, keeping the non-negative side. The mesh bounds settle the
        /// trivial cases. Otherwise each triangle is split according to which two edges the plane
        /// crosses: the crossing points become segments for a LoopBuilder, and the kept pieces go
        /// to indexList. With pFillIn, the closed loops are triangulated into a cap over the cut,
        /// and the used vertices are then renumbered compactly. The method returns false with null
        /// arrays when nothing is kept.
        /// </summary>
        private static bool SliceMesh(BBPlane cutter, BBBoundingBox meshBox, ref BBVector3[] pVerts, ref int[] pIndexs, bool pFillIn = true)
        {
            var intersection = BBPlane.Intersects(cutter, meshBox);
            switch (intersection)
            {
                // The whole mesh box is behind the plane, so nothing survives.
                case PlaneIntersectionType.Back:
                    pVerts = null;
                    pIndexs = null;
                    return false;
                // The whole box is in front, so the mesh stays unchanged.
                case PlaneIntersectionType.Front:
                    return true;
                case PlaneIntersectionType.Intersecting:
                    // Copy of the input positions that LoopBuilder appends cut points to, so input
                    // indices and cut-point indices both address this list.
                    var origVertexList = new List<BBVector3>(pVerts);
                    // Kept triangles as IndexHouse triples. Cut-point entries are the IndexHouse
                    // taken from the LoopBuilder's vertices, which the builder renumbers into
                    // origVertexList.
                    var indexList = new List<IndexHouse>();


                    var loopBuilder = new LoopBuilder(origVertexList);

                    // Reads pIndexs as consecutive triples, one triangle per step.
                    for (int i = pIndexs.Length, j = 0; j < i; j += 3)
                    {
                        var a = pVerts[pIndexs[j]];
                        var b = pVerts[pIndexs[j + 1]];
                        var c = pVerts[pIndexs[j + 2]];

                        BBVector3 ab, bc, ca;
                        if (IntersectsBetween(cutter, a, b, out ab))
                        {
                            // ab and bc crossed: b is the corner cut off from a and c.
                            if (IntersectsBetween(cutter, b, c, out bc))
                            {
                                // b in front: keep the corner triangle ab, b, bc. Here and in
                                // every case below, the cut segment runs opposite to the kept
                                // triangle's edge along the cut (ab→bc against that triangle's
                                // bc→ab), so all segments join with one consistent direction.
                                if (BBPlane.DotCoordinate(cutter, b) > 0.0)
                                {
                                    var lsHandle = loopBuilder.AddLineSegment(ab, bc);
                                    indexList.Add(lsHandle.Start.Index);
                                    indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                    indexList.Add(lsHandle.End.Index);

                                }
                                else
                                {
                                    // b behind: keep the quad a, ab, bc, c as (a, ab, c) and (ab,
                                    // bc, c) with segment bc→ab. Crossings that coincide within
                                    // 1e-08 mean the plane only meets the triangle at a corner, so
                                    // no segment is added.
                                    if (!BBVector3.Compare(ab, bc, 1e-08))
                                    {

                                        var lsHandle = loopBuilder.AddLineSegment(bc, ab);

                                        indexList.Add(new IndexHouse(pIndexs[j]));
                                        indexList.Add(lsHandle.End.Index);
                                        indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                        indexList.Add(lsHandle.End.Index);
                                        indexList.Add(lsHandle.Start.Index);
                                        indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                    }
                                    else
                                    {
                                        //if the only intersecting point is the corner that means another triangle has the line.
                                        //ambiguous.
                                        if (pFillIn)
                                        {
                                            // No segment: the triangle is kept whole only if no
                                            // corner is behind the plane, and not at all without
                                            // pFillIn.
                                            if (ValidateTri(cutter, a, b, c))
                                            {
                                                indexList.Add(new IndexHouse(pIndexs[j]));
                                                indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                                indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // ab crossed but bc not: a is the lone corner, and the ca crossing
                                // is used without checking the result.
                                IntersectsBetween(cutter, c, a, out ca);

                                // a in front: keep triangle a, ab, ca with segment ca→ab.
                                if (BBPlane.DotCoordinate(cutter, a) > 0.0)
                                {
                                    var lsHandle = loopBuilder.AddLineSegment(ca, ab);
                                    indexList.Add(new IndexHouse(pIndexs[j]));
                                    indexList.Add(lsHandle.End.Index);
                                    indexList.Add(lsHandle.Start.Index);
                                }
                                else
                                {
                                    // a behind: keep (b, c, ab) and (ab, c, ca) with segment
                                    // ab→ca, unless the crossings meet at a corner.
                                    if (!BBVector3.Compare(ab, ca, 1e-08))
                                    {

                                        var lsHandle = loopBuilder.AddLineSegment(ab, ca);

                                        indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                        indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                        indexList.Add(lsHandle.Start.Index);
                                        indexList.Add(lsHandle.Start.Index);
                                        indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                        indexList.Add(lsHandle.End.Index);
                                    }
                                    else
                                    {
                                        //if the only intersecting point is the corner that means another triangle has the line.
                                        //ambiguous.
                                        if (pFillIn)
                                        {
                                            if (ValidateTri(cutter, a, b, c))
                                            {
                                                indexList.Add(new IndexHouse(pIndexs[j]));
                                                indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                                indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        else if (IntersectsBetween(cutter, b, c, out bc))
                        {
                            // Only bc crossed among the first two: c is the lone corner, and the
                            // ca crossing is again used unchecked.
                            IntersectsBetween(cutter, c, a, out ca);
                            // c in front: keep triangle bc, c, ca with segment bc→ca.
                            if (BBPlane.DotCoordinate(cutter, c) > 0.0)
                            {
                                var lsHandle = loopBuilder.AddLineSegment(bc, ca);

                                indexList.Add(lsHandle.Start.Index);
                                indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                indexList.Add(lsHandle.End.Index);

                            }
                            else
                            {
                                // c behind: keep (a, b, bc) and (a, bc, ca) with segment ca→bc,
                                // unless the crossings coincide.
                                if (!BBVector3.Compare(ca, bc, 1e-08))
                                {

                                    var lsHandle = loopBuilder.AddLineSegment(ca, bc);

                                    indexList.Add(new IndexHouse(pIndexs[j]));
                                    indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                    indexList.Add(lsHandle.End.Index);
                                    indexList.Add(new IndexHouse(pIndexs[j]));
                                    indexList.Add(lsHandle.End.Index);
                                    indexList.Add(lsHandle.Start.Index);
                                }
                                else
                                {
                                    //if the only intersecting point is the corner that means another triangle has the line.
                                    //ambiguous.
                                    if (pFillIn)
                                    {
                                        if (ValidateTri(cutter, a, b, c))
                                        {
                                            indexList.Add(new IndexHouse(pIndexs[j]));
                                            indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                            indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                        }
                                    }
                                }
                            }

                        }
                        else
                        {
                            //nowhere to be found
                            if (pFillIn)
                            {
                                // No edge crossed: the triangle lies on one side and is kept only
                                // when it is in front.
                                if (ValidateTri(cutter, a, b, c))
                                {
                                    indexList.Add(new IndexHouse(pIndexs[j]));
                                    indexList.Add(new IndexHouse(pIndexs[j + 1]));
                                    indexList.Add(new IndexHouse(pIndexs[j + 2]));
                                }
                            }
                        }
                    }

                    // An empty indexList means no triangle kept any part, so the slice fails with
                    // null arrays.
                    if (indexList.Count > 0)
                    {
                        var indexCount = indexList.Count;
                        List<int> planeIndexs = null;
                        if (pFillIn)
                        {
                            // Completed loops already index origVertexList, because
                            // ConstructCompleteLoop numbered them when they closed; they are
                            // copied to plain ints for the triangulator.
                            var loops = new List<List<int>>(loopBuilder.CompletedLoops.Count);
                            foreach (var loop in loopBuilder.CompletedLoops)
                            {
                                var fresh = new List<int>(loop.Count);
                                foreach (var index in loop)
                                {
                                    fresh.Add(index.Value);
                                }
                                loops.Add(fresh);
                            }
                            planeIndexs = Meshing.PlaneBuilder.Triangulate(origVertexList, loops, true, false);
                            indexCount += planeIndexs.Count;
                            // Open chains get their numbers in origVertexList only here, after the
                            // cap is built, so their indexList entries are valid before the
                            // compaction below.
                            loopBuilder.FinalizeIndexes();
                        }

                        // Compaction gives each distinct original index a new number in order of
                        // first use. Example: values 5, 9, 5, 12 become 0, 1, 0, 2, with indMap
                        // 5→0, 9→1, 12→2 and three output vertices.
                        var finalIndexs = new List<int>(indexCount);
                        var indMap = new Dictionary<int, int>();
                        var finalIndex = 0;
                        for (int j = indexList.Count, i = 0; i < j; i++)
                        {
                            if (!indMap.ContainsKey(indexList[i].Value))
                            {
                                indMap[indexList[i].Value] = finalIndex;
                                finalIndexs.Add(finalIndex);
                                finalIndex++;
                            }
                            else
                            {
                                finalIndexs.Add(indMap[indexList[i].Value]);
                            }
                        }

                        // Sized to the vertices the kept triangles use; the cap indices are mapped
                        // only after it is filled.
                        var finalVerts = new BBVector3[finalIndex];

                        foreach (var index in indMap.Keys)
                        {
                            finalVerts[indMap[index]] = origVertexList[index];
                        }
                        // A cap index reuses the compact number of a vertex already seen; any
                        // other cap index continues the numbering.
                        if (pFillIn)
                        {
                            foreach (var index in planeIndexs)
                            {
                                if (!indMap.ContainsKey(index))
                                {
                                    indMap[index] = finalIndex;
                                    finalIndexs.Add(finalIndex);
                                    finalIndex++;
                                }
                                else
                                {
                                    finalIndexs.Add(indMap[index]);
                                }
                            }
                        }
                        pVerts = finalVerts;
                        pIndexs = finalIndexs.ToArray();
                        return true;
                    }
                    else
                    {
                        pVerts = null;
                        pIndexs = null;
                        return false;
                    }
                default:
                    return false;
            }
        }

        /// <summary>
        /// True when pTest lies in the axis-aligned box spanned by the two points, faces included;
        /// it does not test that pTest is on the line between them.
        /// </summary>
        public static bool Between(BBVector3 pStart, BBVector3 pEnd, BBVector3 pTest)
        {
            if(PointLiesBetween(pStart.X, pEnd.X, pTest.X)) 
            {
                if(PointLiesBetween(pStart.Y, pEnd.Y, pTest.Y)) 
                {
                    if (PointLiesBetween(pStart.Z, pEnd.Z, pTest.Z))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Takes the point BBPlane.Intersects finds for the plane and pStart-pEnd, and accepts it
        /// only inside the endpoints' axis-aligned box, ends included. A hit exactly at an endpoint
        /// counts, so a plane through a corner crosses both edges that meet there.
        /// </summary>
        public static bool IntersectsBetween(BBPlane pPlane, BBVector3 pStart, BBVector3 pEnd, out BBVector3 pTest)
        {
            if (BBPlane.Intersects(pPlane, pStart, pEnd, out pTest))
            {
                if (PointLiesBetween(pStart.X, pEnd.X, pTest.X))
                {
                    if (PointLiesBetween(pStart.Y, pEnd.Y, pTest.Y))
                    {
                        if (PointLiesBetween(pStart.Z, pEnd.Z, pTest.Z))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Clips segments, stored as consecutive point pairs, by each plane in turn, keeping the
        /// parts where DotCoordinate is positive. A crossing segment keeps its front endpoint and
        /// the crossing point. A segment that does not cross is kept whole only if a is in front.
        /// Returns false, with an empty array, as soon as a plane leaves no segment.
        /// </summary>
        public static bool IntersectLines(BBPlane[] pPlanes, ref BBVector3[] pVertexPairs)
        {
            foreach (var lightSource in pPlanes)
            {
                var newPoints = new List<BBVector3>(pVertexPairs.Length);
                for (int i = 0; i < pVertexPairs.Length; i += 2)
                {
                    var a = pVertexPairs[i];
                    var b = pVertexPairs[i + 1];

                    // Only a's side is tested; when a crossing exists, b is taken to be on the
                    // other side.
                    var aInShadow = BBPlane.DotCoordinate(lightSource, a) > 0.0;

                    BBVector3 intersection;
                    if (IntersectsBetween(lightSource, a, b, out intersection))
                    {

                        if (aInShadow)
                        {
                            newPoints.Add(a);
                            newPoints.Add(intersection);
                        }
                        else
                        {
                            newPoints.Add(intersection);
                            newPoints.Add(b);
                        }
                    }
                    else
                    {
                        if (aInShadow)
                        {
                            newPoints.Add(a);
                            newPoints.Add(b);
                        }
                    }
                }
                pVertexPairs = newPoints.ToArray();
                if (pVertexPairs.Length == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// False only when a and b are both strictly above or both strictly below test, so the
        /// closed range counts: a = 1, b = 3, test = 3 gives true. A NaN makes every comparison
        /// false, so it also gives true.
        /// </summary>
        private static bool PointLiesBetween(double a, double b, double test)
        {
            if ((a > test) && (b > test))
            {
                return false;
            }
            if ((a < test) && (b < test))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Subtracts the cut mesh from the source; when CheckBounds returns false, the source is
        /// returned unchanged. Otherwise both meshes become face lists and each is fractured
        /// against the other, with the coplanar flag on only for the second pass. Interior edges
        /// are then marked, Merge selects faces, and MakeVertices writes the result back into the
        /// source arrays.
        /// </summary>
        public static bool Subtract(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                return true;
            }

            // PartFace.Counter is static, so it is reset at the start of each operation.
            PartFace.Counter = 0;

            var verts = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);
            // A separate list of the source faces as first made, used for the second fracture pass
            // whatever the first pass does to verts.
            var vertsCopy = new List<PartFace>(verts);

            var verts2 = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;
            PartFace.FractureFaces(verts2, verts);
            PartFace.OppositeCoplanarOrientation = true;
            PartFace.FractureFaces(vertsCopy, verts2);
            // The static flag is put back to false so later operations start from the same state.
            PartFace.OppositeCoplanarOrientation = false;
            PartFace.MarkEdgesInterior(verts2, verts);
            PartFace.Merge(verts2, true, true, true, verts);

            PartFace.MakeVertices(verts, false, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        public static bool Subtract2(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                return true;
            }

            return true;
        }

        /// <summary>
        /// Same pipeline as Subtract with other Merge flags and true passed to MakeVertices; when
        /// CheckBounds returns false, the result is an empty mesh.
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

            var verts = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);
            var vertsCopy = new List<PartFace>(verts);

            var verts2 = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;
            PartFace.FractureFaces(verts2, verts);
            PartFace.OppositeCoplanarOrientation = true;
            PartFace.FractureFaces(vertsCopy, verts2);
            PartFace.OppositeCoplanarOrientation = false;
            PartFace.MarkEdgesInterior(verts2, verts);
            PartFace.Merge(verts2, true, false, false, verts);

            PartFace.MakeVertices(verts, true, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        /// <summary>
        /// Same pipeline with all Merge flags false; when CheckBounds returns false, the two meshes
        /// are simply concatenated.
        /// </summary>
        public static bool Union(ref BBVector3[] pSrcVerts, ref int[] pSrcIndexs, BBVector3[] pCutVerts, int[] pCutIndexs)
        {
            if (!PartFace.CheckBounds(pSrcVerts, pCutVerts))
            {
                int lnSrcVertCount = pSrcVerts.Length;
                // Cut indices shift past the source vertices: with 4 source vertices, cut index 2
                // becomes 6.
                pSrcIndexs = pSrcIndexs.Concat(pCutIndexs.Select(lnIdx => lnIdx + lnSrcVertCount)).ToArray();
                pSrcVerts = pSrcVerts.Concat(pCutVerts).ToArray();
                return true;
            }

            PartFace.Counter = 0;

            var verts = PartFace.MakeFaces(pSrcVerts, pSrcIndexs);
            var vertsCopy = new List<PartFace>(verts);

            var verts2 = PartFace.MakeFaces(pCutVerts, pCutIndexs);

            PartFace.OppositeCoplanarOrientation = false;
            PartFace.FractureFaces(verts2, verts);
            PartFace.OppositeCoplanarOrientation = true;
            PartFace.FractureFaces(vertsCopy, verts2);
            PartFace.OppositeCoplanarOrientation = false;
            PartFace.MarkEdgesInterior(verts2, verts);
            PartFace.Merge(verts2, false, false, false, verts);

            PartFace.MakeVertices(verts, false, ref pSrcVerts, ref pSrcIndexs);

            return true;
        }

        public MeshUtility()
        {

        }
    }
}
