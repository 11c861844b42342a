/*
 * Builds a shared vertex pool and a set of polyhedra from triangle meshes, then uses them for
 * boolean subtraction. Raw triangle lists go through the list constructors into Initialize.
 * Initialize derives a tolerance from the extent of the input, snaps nearby positions to one
 * averaged vertex, builds faces per source mesh and merges near-coplanar faces. U3D face data goes
 * through its own constructor, which snaps positions the same way but keeps triangles and attaches
 * per-corner normals, colors and texture coordinates. Both paths then drop degenerate polyhedra
 * and split disconnected ones into separate entries, and the static Subtract methods cut the
 * source by other meshes or planes and triangulate the result back into flat arrays.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    /// <summary>
    /// Defines a model environment that houses one or more blobs of 3D volumes for boolean-style operations.
    /// </summary>
    public class Context
    {
        /// <summary>
        /// Vertex pool shared by every polyhedron in the context. IDs come from the list count at
        /// creation, so each vertex's ID equals its slot in this list as long as vertices are only
        /// appended.
        /// </summary>
        private List<Vertex> m_oVertices;

        /// <summary>
        /// Polyhedra live in a hash set, so enumeration order is not guaranteed to follow creation
        /// order; which input mesh a polyhedron came from is carried by the index it was created
        /// with.
        /// </summary>
        private HashSet<Polyhedron> m_oPolyhedra;

        /// <summary>
        /// Gets the set of discrete volumes defined in this context.
        /// </summary>
        public IEnumerable<Polyhedron> Polyhedra => m_oPolyhedra;

        /// <summary>
        /// Gets the list of all vertex points that make up the volumes in this context.
        /// </summary>
        public IEnumerable<Vertex> Vertices => m_oVertices;

        /// <summary>
        /// Snapping tolerance: the largest absolute bounding-box coordinate divided by one million,
        /// set by Initialize or the U3D constructor. Example: bounds from (-2,0,-5) to (3,4,1) give
        /// component maxima (3,4,5), so Epsilon is 5e-6.
        /// </summary>
        public double Epsilon { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="Context"/> class with the given triangles' points.
        /// </summary>
        public Context(List<BBVector3> pPositions, List<int> pIndices) : this(new List<BBVector3[]> (1) { pPositions.ToArray() },
                                                                              pIndices:new List<int[]> (1) { pIndices.ToArray()})
        {
        }

        /// <summary>
        /// Each list entry is one mesh with its own local indices; pIndices[i] indexes into
        /// pVerts[i], so both lists need the same count. The meshes are concatenated into one
        /// position list and their indices rebased and tagged with the polyhedron made for that
        /// mesh, then Initialize does the real work.
        /// </summary>
        public Context(List<BBVector3[]> pVerts, List<int[]> pIndices)
        {
            // The totals are only used to presize the combined lists.
            int nNumPositions = 0, nNumIndices;

            foreach (var vertArray in pVerts)
            {
                nNumPositions += vertArray.Length;
            }

            nNumIndices = 0;
            foreach (var indexArray in pIndices)
            {
                nNumIndices += indexArray.Length;
            }

            var vertices = new List<BBVector3>(nNumPositions);
            var indices = new List<IndexID>(nNumIndices);

            // The set must exist before CreatePolyhedron runs, because that method adds each new
            // polyhedron to it.
            m_oPolyhedra = new HashSet<Polyhedron>();

            for (int i = 0; i < pVerts.Count; i++)
            {
                // The mesh's position in the list is passed as the polyhedron index; Subtract
                // picks the source by index 0.
                Polyhedron poly = CreatePolyhedron(i);

                // Maps a mesh-local vertex number to its slot in the combined list. Example: if
                // the first mesh has 8 positions, the second mesh's local index 0 maps to 8 and
                // its index 3 maps to 11.
                var existing = new Dictionary<int, int>();
                for (int j = 0; j < pVerts[i].Length; j++)
                {
                    BBVector3 vert = pVerts[i][j];

                    existing[j] = vertices.Count;
                    vertices.Add(vert);
                }

                // Indices stay flat here and Initialize reads them three at a time, so each array
                // should hold whole triangles. An index beyond the mesh's vertex count throws
                // KeyNotFoundException at this lookup.
                foreach (var index in pIndices[i])
                {
                    indices.Add(new IndexID(existing[index], poly));
                }
            }

            Initialize(vertices, indices);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Context"/> class with the given MeshFaceContent.
        /// </summary>
        public Context(U3D.Blocks.U3DExtTypes.U3DBaseFace[] pFaces, BBVector3[] pVerts, BBVector3[] normalArray, BBColor4[] diffuseArray, BBColor4[] specularArray, U3D.Blocks.U3DExtTypes.U3DTextureCoord[] textArray)
        {
            // Same tolerance rule as Initialize: the largest absolute coordinate of the bounds
            // divided by one million.
            var bb = BBBoundingBox.FromPoints(pVerts);
            var maxval = BBVector3.Maximize(BBVector3.Abs(bb.Minimum), BBVector3.Abs(bb.Maximum));
            Epsilon = System.Math.Max(maxval.X, System.Math.Max(maxval.Y, maxval.Z)) / (1000.0 * 1000.0);

            List<BBVector3> clusteredVerts;
            // Besides producing the snapped positions, this rewrites PositionIndex in every corner
            // of pFaces in place, so afterwards the caller's face objects point into the clustered
            // list rather than into pVerts.
            ClusterVectors(pVerts, pFaces, Epsilon, out clusteredVerts);

            // Vertices are numbered in clustered order, so m_oVertices[k] is the snapped position
            // with new index k, which is what the rewritten PositionIndex values refer to.
            m_oVertices = new List<Vertex>(clusteredVerts.Count);
            var nUniqueVertID = 0;
            foreach (var vert in clusteredVerts)
            {
                m_oVertices.Add(new MeshVertex(vert, nUniqueVertID++));
            }
            // One set is passed to every CreateMeshFace call, so all faces of this single mesh
            // share it.
            var unweldedEdges = new HashSet<long>();
            var extraFaces = new List<PolyFace>();
            var allFaces = new HashSet<PolyFace>();

            // U3D input starts as exactly one mesh polyhedron, and faces are not merged by plane
            // on this path, so triangles and their per-corner attributes stay intact.
            var meshPoly = new MeshPolyhedron(this);
            m_oPolyhedra = new HashSet<Polyhedron>();
            m_oPolyhedra.Add(meshPoly);

            // Generate all the faces
            foreach (var face in pFaces)
            {
               MeshPolyFace newFace = meshPoly.CreateMeshFace(m_oVertices[(int)face.CornerInfoArr[0].PositionIndex],
                                                         m_oVertices[(int)face.CornerInfoArr[1].PositionIndex],
                                                         m_oVertices[(int)face.CornerInfoArr[2].PositionIndex],
                                                         face.ShadingID,
                                                         unweldedEdges);
                // CreateMeshFace can return null; such triangles get no attributes and are left
                // out.
                if (newFace != null)
                {
                    // The corner vertices are read back from the face's first co-edge loop: the
                    // first, second and last co-edge starts are paired with corners 0, 1 and 2, so
                    // the attribute lookups assume the loop keeps the corner order.
                    var vertexFirst = newFace.CoEdges.First.Value.First.Value.Start as MeshVertex;
                    var vertexSecond = newFace.CoEdges.First.Value.First.Next.Value.Start as MeshVertex;
                    var vertexLast = newFace.CoEdges.First.Value.Last.Value.Start as MeshVertex;

                    // Attributes are keyed by face on each vertex, because a shared vertex can
                    // carry a different normal, color or texture coordinate for each face.
                    // Dictionary.Add throws if one face is registered twice on the same vertex.
                    if (normalArray != null)
                    {
                        vertexFirst.FaceNormals.Add(newFace, normalArray[face.CornerInfoArr[0].NormalIndex]);
                        vertexSecond.FaceNormals.Add(newFace, normalArray[face.CornerInfoArr[1].NormalIndex]);
                        vertexLast.FaceNormals.Add(newFace, normalArray[face.CornerInfoArr[2].NormalIndex]);
                    }

                    if (diffuseArray != null)
                    {
                        // The flag is set as soon as an array is supplied. Subtract later reads
                        // these flags to decide which index streams to shift and which arrays to
                        // append.
                        meshPoly.HasDiffuseColors = true;
                        vertexFirst.FaceDiffuseColors.Add(newFace, diffuseArray[face.CornerInfoArr[0].DiffuseColorIndex]);
                        vertexSecond.FaceDiffuseColors.Add(newFace, diffuseArray[face.CornerInfoArr[1].DiffuseColorIndex]);
                        vertexLast.FaceDiffuseColors.Add(newFace, diffuseArray[face.CornerInfoArr[2].DiffuseColorIndex]);
                    }

                    if (specularArray != null)
                    {
                        meshPoly.HasSpecularColors = true;
                        vertexFirst.FaceSpecularColors.Add(newFace, specularArray[face.CornerInfoArr[0].SpecularColorIndex]);
                        vertexSecond.FaceSpecularColors.Add(newFace, specularArray[face.CornerInfoArr[1].SpecularColorIndex]);
                        vertexLast.FaceSpecularColors.Add(newFace, specularArray[face.CornerInfoArr[2].SpecularColorIndex]);
                    }

                    if (textArray != null)
                    {
                        meshPoly.HasTextures = true;
                        // Only the first texture layer's coordinate is attached to the vertex.
                        vertexFirst.FaceTextureCoords.Add(newFace, textArray[face.CornerInfoArr[0].TextureCoordIndex[0]]);
                        vertexSecond.FaceTextureCoords.Add(newFace, textArray[face.CornerInfoArr[1].TextureCoordIndex[0]]);
                        vertexLast.FaceTextureCoords.Add(newFace, textArray[face.CornerInfoArr[2].TextureCoordIndex[0]]);
                    }

                    allFaces.Add(newFace);
                    extraFaces.Add(newFace);
                }
            }

            // This runs after every face exists, so each polyhedron sees its complete edge set.
            foreach (var poly in m_oPolyhedra)
            {
                poly.TransferVerticesToAdjacentEdges();
            }

            var degenerates = new List<Polyhedron>(m_oPolyhedra.Count);
            var discontiguous = new List<Polyhedron>();
            foreach (var poly in m_oPolyhedra)
            {
                // On this path a polyhedron counts as degenerate only when it has no faces, unlike
                // the four-face minimum in Initialize.
                if (poly.GetFaces().Count() == 0)
                {
                    degenerates.Add(poly);
                }
                else
                {
                    poly.RemoveUnnecessaryVertices();
                    // Disconnected parts are collected and added after the loop, and degenerate
                    // ones removed after it, because changing m_oPolyhedra while enumerating it
                    // throws InvalidOperationException.
                    poly.BreakIntoDisconnectedPolyhedra(discontiguous);
                    poly.UpdateBoundingBox();
                }
            }

            foreach (var poly in degenerates)
            {
                m_oPolyhedra.Remove(poly);
            }

            foreach (var poly in discontiguous)
            {
                poly.UpdateBoundingBox();
                m_oPolyhedra.Add(poly);
            }
        }

        /// <summary>
        /// Shared build path for the triangle-list constructors. pIndices holds triangles as
        /// consecutive triples, each entry tagged with its polyhedron. m_oPolyhedra must already
        /// hold every polyhedron named by those tags, since the per-polyhedron dictionaries below
        /// are seeded from it and looked up by tag.
        /// </summary>
        private void Initialize(List<BBVector3> pVerts, List<IndexID> pIndices)
        {
            var bb = BBBoundingBox.FromPoints(pVerts);
            var maxval = BBVector3.Maximize(BBVector3.Abs(bb.Minimum), BBVector3.Abs(bb.Maximum));
            Epsilon = System.Math.Max(maxval.X, System.Math.Max(maxval.Y, maxval.Z)) / (1000.0 * 1000.0);

            List<BBVector3> clusteredVerts;
            List<IndexID> clusteredIndices;
            // Produces positions with exact duplicates merged and near points averaged, plus
            // indices rewritten to point into them while keeping each index's polyhedron tag.
            ClusterVectors(pVerts, pIndices, Epsilon, out clusteredVerts, out clusteredIndices);

            m_oVertices = new List<Vertex>(clusteredVerts.Count);
            var nUniqueVertID = 0;
            foreach (var vert in clusteredVerts)
            {
                m_oVertices.Add(new Vertex(vert, nUniqueVertID++));
            }

            // Each polyhedron's faces share one unwelded-edge set, kept apart from the sets of the
            // other meshes.
            var unweldedEdges = new Dictionary<Polyhedron, HashSet<long>>();
            var extraFaces = new Dictionary<Polyhedron, List<PolyFace>>();
            var allFaces = new HashSet<PolyFace>();
            foreach (var poly in m_oPolyhedra)
            {
                unweldedEdges.Add(poly, new HashSet<long>());
                extraFaces.Add(poly, new List<PolyFace>());
            }

            // Generate all the faces
            for (int i = 0; i < clusteredIndices.Count; i += 3)
            {
                // The triangle's polyhedron is taken from its first index; the constructor tags
                // each mesh's indices together, so with whole triangles per mesh all three entries
                // of a triple share that tag.
                var poly = clusteredIndices[i].Polyhedron;
                var newFace = poly.CreateFace(m_oVertices[clusteredIndices[i + 0].Index],
                                              m_oVertices[clusteredIndices[i + 1].Index],
                                              m_oVertices[clusteredIndices[i + 2].Index],
                                              unweldedEdges[poly]);
                // A null face is skipped, so it takes no part in plane merging.
                if (newFace != null)
                {
                    allFaces.Add(newFace);
                    extraFaces[poly].Add(newFace);
                }
            }

            // Cluster faces based primarily on plane direction and weld them (and adjacent ones that belong to
            // the same polyhedra) into a single face
            var clusteredFaces = ClusterFaces(allFaces, Epsilon);
            // The clusters group faces whose plane vectors, or their negations, lie within Epsilon
            // of each other, chained transitively.
            foreach (var cluster in clusteredFaces)
            {
                if (cluster.Count <= 1)
                {
                    // NOTE: There's nothing to do if there are no faces or just one face
                    continue;
                }

                // The whole cluster, across polyhedra, is set to one average plane before
                // combining, so faces from different meshes in the same cluster end up on an
                // identical plane.
                PolyFace.SetToAveragePlane(cluster);

                // Break away the faces by polyhedron
                var byPolyhedron = new Dictionary<Polyhedron, HashSet<PolyFace>>();
                // Combining is done per polyhedron, so coplanar faces from different meshes remain
                // separate faces.
                foreach (var face in cluster)
                {
                    HashSet<PolyFace> polyFaces;
                    if (!byPolyhedron.TryGetValue(face.Polyhedron, out polyFaces))
                    {
                        polyFaces = new HashSet<PolyFace>();
                        byPolyhedron.Add(face.Polyhedron, polyFaces);
                    }
                    polyFaces.Add(face);
                }

                // Combine faces per polyhedron
                foreach (var polyhedronFaces in byPolyhedron)
                {
                    polyhedronFaces.Key.CombineFaces(polyhedronFaces.Value);
                }
            }
            // Runs after merging, so each polyhedron works on its final face set.
            foreach (Polyhedron poly in m_oPolyhedra)
            {
                poly.TransferVerticesToAdjacentEdges();
            }

            var degenerates = new List<Polyhedron>(m_oPolyhedra.Count);
            var discontiguous = new List<Polyhedron>();
            foreach (var poly in m_oPolyhedra)
            {
                // A closed polyhedron needs at least four faces, so anything with fewer after
                // merging is dropped as degenerate.
                if (poly.GetFaces().Count() < 4)
                {
                    degenerates.Add(poly);
                }
                else
                {
                    poly.RemoveUnnecessaryVertices();
                    poly.BreakIntoDisconnectedPolyhedra(discontiguous);
                    poly.UpdateBoundingBox();
                }
            }
            foreach (var poly in degenerates)
            {
                m_oPolyhedra.Remove(poly);
            }
            // New pieces get their bounds computed before joining the set.
            foreach (var poly in discontiguous)
            {
                poly.UpdateBoundingBox();
                m_oPolyhedra.Add(poly);
            }
        }

        /// <summary>
        /// Pulls each vertex onto the planes of all faces around it in any polyhedron. Projecting
        /// onto one plane can move the vertex off another, so the planes are applied repeatedly.
        /// The loop runs at least once and at most eleven times, and it stops early once a pass
        /// moves the vertex by no more than float.Epsilon. Edges that collapse are then removed per
        /// polyhedron.
        /// </summary>
        private void MoveVerticesIntoAdjacentPlanes()
        {
            // Move vertices into adjacent planes that have been welded.
            foreach (var vertex in m_oVertices)
            {
                var oldFaces = new List<PolyFace>();
                foreach (var poly in m_oPolyhedra)
                {
                    foreach (var face in vertex.GetAdjacentFaces(poly))
                    {
                        oldFaces.Add(face);
                    }
                }

                var attemptsMade = 0;
                var posBeforeMove = vertex.Position;
                do
                {
                    posBeforeMove = vertex.Position;
                    foreach (var oldFace in oldFaces)
                    {
                        vertex.MoveToPlane(oldFace.Plane);
                    }
                }
                while (attemptsMade++ < 10 && BBVector3.Distance(posBeforeMove, vertex.Position) > float.Epsilon);
            }
            foreach (var poly in m_oPolyhedra)
            {
                poly.RemoveDegenerateEdges();
            }
        }

        /// <summary>
        /// Groups faces by plane direction. A Hexadecatree over the faces returns those whose plane
        /// vector lies within pEpsilon of a query. Each face is queried with both its plane and its
        /// negated plane, so opposite-facing coplanar faces land together. Clusters grow by flood
        /// fill, so two faces can share a cluster through a chain of intermediate faces even when
        /// their own planes differ by more than pEpsilon.
        /// </summary>
        private static List<HashSet<PolyFace>> ClusterFaces(IEnumerable<PolyFace> pFaces, double pEpsilon)
        {
            // Fewer than two hits means at most one face matched, so the face is parked as a
            // possible singleton.
            const int MIN_CACHE_COUNT = 2;
            var ret = new List<HashSet<PolyFace>>();

            var faceTree = new Hexadecatree(pFaces);
            var noncached = new HashSet<PolyFace>();
            var visitedFaces = new HashSet<PolyFace>();
            var visitedAndCached = new HashSet<PolyFace>();
            var enumerator = pFaces.GetEnumerator();

            // The enumerator is advanced only as far as needed: faces already pulled into an
            // earlier cluster are skipped when reached, and the loop ends once every face has been
            // visited.
            while (visitedFaces.Count < pFaces.Count())
            {
                enumerator.MoveNext();
                var polyFace = enumerator.Current;
                if (!visitedFaces.Contains(polyFace))
                {
                    visitedFaces.Add(polyFace);

                    var parallelPolyFaces = faceTree.GetItems(polyFace.Plane.Vector, pEpsilon);
                    parallelPolyFaces.UnionWith(faceTree.GetItems((-polyFace.Plane).Vector, pEpsilon));
                    // A parked face can still be absorbed later when another face's query reaches
                    // it, which is why noncached is turned into singleton clusters only after the
                    // main loop.
                    if (parallelPolyFaces.Count < MIN_CACHE_COUNT)
                    {
                        noncached.Add(polyFace);
                        continue;
                    }

                    var cluster = new HashSet<PolyFace>();
                    cluster.Add(polyFace);
                    visitedAndCached.Add(polyFace);
                    // Worklist flood fill: take any queued face, expand from it if it has not been
                    // visited, and add it to the cluster unless it already belongs to one.
                    while (parallelPolyFaces.Count() > 0)
                    {
                        var curTestedPolyFace = parallelPolyFaces.ElementAt(0);
                        parallelPolyFaces.Remove(curTestedPolyFace);
                        if (!visitedFaces.Contains(curTestedPolyFace))
                        {
                            visitedFaces.Add(curTestedPolyFace);
                            var parallelPolyFaces2 = faceTree.GetItems(curTestedPolyFace.Plane.Vector, pEpsilon);
                            parallelPolyFaces2.UnionWith(faceTree.GetItems((-curTestedPolyFace.Plane).Vector, pEpsilon));
                            // A face with fewer than two hits joins the cluster but does not
                            // extend it.
                            if (parallelPolyFaces2.Count >= MIN_CACHE_COUNT)
                            {
                                foreach (var pf in parallelPolyFaces2)
                                {
                                    // Faces already placed in a cluster are not queued again from
                                    // here, which lets the worklist drain.
                                    if (!visitedAndCached.Contains(pf) && !parallelPolyFaces.Contains(pf))
                                    {
                                        parallelPolyFaces.Add(pf);
                                    }
                                }
                            }
                        }

                        // A face parked earlier as a possible singleton is now part of this
                        // cluster, so it must not also be emitted alone.
                        if (noncached.Contains(curTestedPolyFace))
                        {
                            noncached.Remove(curTestedPolyFace);
                        }
                        if (!visitedAndCached.Contains(curTestedPolyFace))
                        {
                            cluster.Add(curTestedPolyFace);
                            visitedAndCached.Add(curTestedPolyFace);
                        }
                    }

                    ret.Add(cluster);
                }
            }

            foreach (var pf in noncached)
            {
                ret.Add(new HashSet<PolyFace> { pf });
            }

            return ret;
        }

        #region Clustering Helpers
        /// <summary>
        /// Merges exactly equal positions by BBVector3 equality and hashing, with no tolerance. New
        /// indices are handed out densely in first-seen order. Example: positions [A, B, A, C] give
        /// combined {A:0, B:1, C:2} and translator {0:0, 1:1, 2:0, 3:2}.
        /// </summary>
        private static void CombineIdenticalVertices(IEnumerable<BBVector3> pPositions, out Dictionary<BBVector3, int> pCombinedPositions, out Dictionary<int, int> pIndexTranslator)
        {
            pIndexTranslator = new Dictionary<int, int>();
            pCombinedPositions = new Dictionary<BBVector3, int>();

            var curIndex = 0;
            foreach (var position in pPositions)
            {
                int foundIndex;
                if (pCombinedPositions.TryGetValue(position, out foundIndex))
                {
                    pIndexTranslator[curIndex] = foundIndex;
                }
                else
                {
                    foundIndex = pCombinedPositions.Count;
                    pIndexTranslator[curIndex] = foundIndex;
                    pCombinedPositions.Add(position, foundIndex);
                }

                ++curIndex;
            }
        }

        /// <summary>
        /// Same merge, with each index rewritten through the translator while its polyhedron tag is
        /// kept.
        /// </summary>
        private static void CombineIdenticalVertices(IEnumerable<BBVector3> pPositions, List<IndexID> pIndices, out Dictionary<BBVector3, int> pCombinedPositions, out List<IndexID> pCombinedIndices)
        {
            Dictionary<int, int> pIndexTranslator;
            CombineIdenticalVertices(pPositions, out pCombinedPositions, out pIndexTranslator);

            pCombinedIndices = new List<IndexID>(pIndices.Count);
            foreach (var index in pIndices)
            {
                pCombinedIndices.Add(new IndexID(pIndexTranslator[index.Index], index.Polyhedron));
            }
        }

        /// <summary>
        /// Same merge for U3D faces; the corners' PositionIndex values are overwritten in place, so
        /// the faces no longer carry their original indices afterwards.
        /// </summary>
        private static void CombineIdenticalVertices(IEnumerable<BBVector3> pPositions, IEnumerable<U3D.Blocks.U3DExtTypes.U3DBaseFace> pFaces, out Dictionary<BBVector3, int> pCombinedPositions)
        {
            Dictionary<int, int> pIndexTranslator;
            CombineIdenticalVertices(pPositions, out pCombinedPositions, out pIndexTranslator);

            foreach (var face in pFaces)
            {
                foreach (var indexInfo in face.CornerInfoArr)
                {
                    indexInfo.PositionIndex = (uint)pIndexTranslator[(int)indexInfo.PositionIndex];
                }
            }
        }

        /// <summary>
        /// Snaps positions closer than pEpsilon into clusters and averages each cluster to one
        /// point. pPositions maps each unique position to its index and is emptied as positions are
        /// assigned, so the caller's dictionary ends up empty. Nearness chains: if A is within
        /// pEpsilon of B and B is within pEpsilon of C, all three merge even when A and C are
        /// farther apart.
        /// </summary>
        private static void ClusterVectors(Dictionary<BBVector3, int> pPositions, double pEpsilon, out List<BBVector3> pClusteredPositions, out Dictionary<int, int> pIndexTranslator)
        {
            const int MIN_CACHE_COUNT = 2;
            var unclusteredClusters = new List<Dictionary<BBVector3, int>>();

            // The octree is built from the keys before any are removed, so later queries still
            // return positions already assigned to earlier clusters.
            var octree = OctreeBuilder.Create(pPositions.Keys);
            var unvisitedPositions = new Dictionary<BBVector3, int>();
            var unclusteredPositions = new Dictionary<BBVector3, int>();
            var visitedAndCached = new Dictionary<BBVector3, int>();

            while (pPositions.Count > 0)
            {
                // A fresh enumerator is taken each round because the removals invalidate the
                // previous one; the first remaining entry seeds the next cluster.
                var enumerator = pPositions.GetEnumerator();
                enumerator.MoveNext();
                var startPos = enumerator.Current.Key;
                var startPosIndex = enumerator.Current.Value;

                pPositions.Remove(startPos);
                unclusteredPositions.Add(startPos, startPosIndex);

                var toTest = octree.GetItems(startPos, pEpsilon);
                // With fewer than two hits, the seed becomes a one-point cluster.
                if (toTest.Count < MIN_CACHE_COUNT)
                {
                    unclusteredClusters.Add(new Dictionary<BBVector3, int>() { { startPos, startPosIndex } });
                    continue;
                }
                var cluster = new Dictionary<BBVector3, int>();
                cluster.Add(startPos, startPosIndex);
                visitedAndCached.Add(startPos, startPosIndex);

                var visited = new HashSet<BBVector3>();
                toTest.Remove(startPos);
                visited.Add(startPos);
                while (toTest.Count > 0)
                {
                    var curTestedPos = toTest.First();
                    toTest.Remove(curTestedPos);
                    visited.Add(curTestedPos);

                    var curTestedPosIndex = pPositions[curTestedPos];
                    // Only positions not yet claimed are taken from the pool and expanded; any
                    // others are just folded into this cluster if they are not already in one.
                    if (!unclusteredPositions.ContainsKey(curTestedPos))
                    {
                        pPositions.Remove(curTestedPos);
                        unclusteredPositions.Add(curTestedPos, curTestedPosIndex);

                        var itemsToTestAsClosest = octree.GetItems(curTestedPos, pEpsilon);
                        if (itemsToTestAsClosest.Count >= MIN_CACHE_COUNT)
                        {
                            // Already-seen positions are excluded, so the worklist drains.
                            toTest.UnionWith(itemsToTestAsClosest.Except(visited));
                        }
                    }

                    if (unvisitedPositions.ContainsKey(curTestedPos))
                    {
                        unvisitedPositions.Remove(curTestedPos);
                    }
                    if (!visitedAndCached.ContainsKey(curTestedPos))
                    {
                        cluster.Add(curTestedPos, curTestedPosIndex);
                        visitedAndCached.Add(curTestedPos, curTestedPosIndex);
                    }
                }

                unclusteredClusters.Add(cluster);
            }

            // Each cluster becomes one output position at its mean, and every original index in it
            // maps to that output's slot. Example: index 4 at (0,0,0) and index 7 at (2e-6,0,0) in
            // one cluster give (1e-6,0,0) at slot n, with translator {4:n, 7:n}.
            pClusteredPositions = new List<BBVector3>(unclusteredClusters.Count);
            pIndexTranslator = new Dictionary<int, int>();
            foreach (var cluster in unclusteredClusters)
            {
                var avgPos = BBVector3.Zero;
                var newIndex = pClusteredPositions.Count;
                foreach (var kvp in cluster)
                {
                    pIndexTranslator[kvp.Value] = newIndex;
                    avgPos += kvp.Key;
                }
                avgPos /= cluster.Count;
                pClusteredPositions.Add(avgPos);
            }
        }

        /// <summary>
        /// Two-step remap: exact duplicates are merged first, then near positions are clustered, so
        /// each index goes from original to unique to clustered. Example: an original index 2 that
        /// duplicates index 0 becomes unique 0, and if unique 0 clustered into slot 5, the output
        /// index is 5, still tagged with its polyhedron.
        /// </summary>
        private static void ClusterVectors(List<BBVector3> pPositions, List<IndexID> pIndices, double pEpsilon, out List<BBVector3> pClusteredPositions, out List<IndexID> pClusteredIndices)
        {
            Dictionary<BBVector3, int> dictPositions;
            List<IndexID> duplicatelessIndexIDArray;
            CombineIdenticalVertices(pPositions, pIndices, out dictPositions, out duplicatelessIndexIDArray);

            Dictionary<int, int> pIndexTranslator;
            ClusterVectors(dictPositions, pEpsilon, out pClusteredPositions, out pIndexTranslator);

            pClusteredIndices = new List<IndexID>(duplicatelessIndexIDArray.Count);
            foreach (var index in duplicatelessIndexIDArray)
            {
                pClusteredIndices.Add(new IndexID(pIndexTranslator[index.Index], index.Polyhedron));
            }
        }

        /// <summary>
        /// U3D variant of the same two steps. PositionIndex in every corner is rewritten twice in
        /// place, first to the unique index and then to the clustered one, so on return it indexes
        /// pClusteredPositions.
        /// </summary>
        private static void ClusterVectors(BBVector3[] pVerts, U3D.Blocks.U3DExtTypes.U3DBaseFace[] pFaces, double pEpsilon, out List<BBVector3> pClusteredPositions)
        {
            Dictionary<BBVector3, int> uniqueVertices;
            CombineIdenticalVertices(pVerts, pFaces, out uniqueVertices);

            Dictionary<int, int> pIndexTranslator;
            ClusterVectors(uniqueVertices, pEpsilon, out pClusteredPositions, out pIndexTranslator);

            foreach (var face in pFaces)
            {
                foreach (var indexInfo in face.CornerInfoArr)
                {
                    indexInfo.PositionIndex = (uint)pIndexTranslator[(int)indexInfo.PositionIndex];
                }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// The new vertex's ID is the current count, which matches its slot in m_oVertices and the
        /// numbering the constructors use.
        /// </summary>
        internal Vertex CreateVertex(BBVector3 pPosition)
        {
            var vert = new Vertex(pPosition, m_oVertices.Count);
            m_oVertices.Add(vert);
            return vert;
        }

        /// <summary>
        /// Same numbering as CreateVertex, but it creates a MeshVertex, which carries per-face
        /// attribute dictionaries.
        /// </summary>
        internal MeshVertex CreateMeshVertex(BBVector3 pPosition)
        {
            var vert = new MeshVertex(pPosition, m_oVertices.Count);
            m_oVertices.Add(vert);
            return vert;
        }

        /// <summary>
        /// Registers the polyhedron with this context. pIndex records which input mesh it came
        /// from, and Subtract treats index 0 as the source.
        /// </summary>
        internal Polyhedron CreatePolyhedron(int pIndex)
        {
            var poly = new Polyhedron(this, pIndex);
            m_oPolyhedra.Add(poly);
            return poly;
        }
        #endregion

        #region CSG
        /// <summary>
        /// Convenience overload that applies no half-space cuts.
        /// </summary>
        public static void Subtract(BBVector3[] pSrcVerts, int[] pSrcIndxs, List<BBVector3[]> pSubVerts, List<int[]> pSubIndxs, out List<BBVector3> pDestVerts, out List<int> pDestIndxs) {
            Context.Subtract(pSrcVerts, pSrcIndxs, pSubVerts, pSubIndxs, null, out pDestVerts, out pDestIndxs);
        }

        /// <summary>
        /// Subtracts every other mesh from the first. The source is placed first in the combined
        /// lists, so it is created with index 0 and every subtrahend with a higher index. Both
        /// outputs stay null when the context keeps no polyhedra, for example when every mesh is
        /// degenerate after merging; otherwise they hold one concatenated triangle list.
        /// </summary>
        public static void Subtract(BBVector3[] pSrcVerts, int[] pSrcIndxs, List<BBVector3[]> pSubVerts, List<int[]> pSubIndxs, List<BBPlane> pHalfSpaces, out List<BBVector3> pDestVerts, out List<int> pDestIndxs)
        {
            var verts = new List<BBVector3[]>(1 + pSubVerts.Count);
            var indxs = new List<int[]>(1 + pSubIndxs.Count);

            verts.Add(pSrcVerts);
            verts.AddRange(pSubVerts);
            indxs.Add(pSrcIndxs);
            indxs.AddRange(pSubIndxs);

            pDestVerts = null;
            pDestIndxs = null;
            var bbContext = new Context(verts, indxs);
            if (bbContext.Polyhedra.Any()) {
                var polyVerts = new List<BBVector3>();
                var polyIndxs = new List<int>();
                // Performing subtraction on first mesh
                foreach (var sub1Polys in bbContext.Polyhedra.Where(p => p.Index == 0))
                {
                    // Collects the source polyhedron and any pieces it splits into; each later
                    // subtrahend is applied to all of them.
                    var sub1PolysSubed = new HashSet<Polyhedron>() { sub1Polys };

                    foreach (var sub2Polys in bbContext.Polyhedra.Where(p => p.Index != 0))
                    {
                        // A snapshot list is iterated because pieces are added to the set inside
                        // the loop. Pieces split off here already had the current subtrahend
                        // applied, so they only meet the subtrahends that follow.
                        foreach (var sub1Poly in sub1PolysSubed.ToList())
                        {
                            // Each subtraction gets its own full clone of the subtrahend rather
                            // than the polyhedron held by the context.
                            sub1Poly.Subtract(sub2Polys.CreateFullClone());
                            var discontiguous = new List<Polyhedron>();
                            sub1Poly.BreakIntoDisconnectedPolyhedra(discontiguous);
                            foreach (var piece in discontiguous)
                            {
                                piece.UpdateBoundingBox();
                                sub1PolysSubed.Add(piece);
                            }
                        }
                    }

                    // Subtracting HalfSpaces
                    if (pHalfSpaces != null)
                    {
                        foreach (var half in pHalfSpaces)
                        {
                            foreach (var sub1 in sub1PolysSubed) {
                                sub1.SubtractHalfSpace(half);
                            }
                        }
                    }

                    // Triangulating
                    foreach (var sub1 in sub1PolysSubed) {
                        List<BBVector3> verts2;
                        List<int> indxs2;
                        sub1.Triangulate(out verts2, out indxs2);

                        // Each piece's indices are local to its own vertex list, so they are
                        // shifted by the number of vertices already gathered. Example: if the
                        // first piece produced 4 vertices, the second piece's index 0 becomes 4.
                        var offset = polyVerts.Count;
                        polyVerts.AddRange(verts2);
                        foreach (var index in indxs2)
                        {
                            polyIndxs.Add(offset + index);
                        }
                    }
                }
                pDestVerts = polyVerts;
                pDestIndxs = polyIndxs;
            }
        }

        /// <summary>
        /// Cuts a U3D mesh by each plane and rebuilds its face, position, normal, color and
        /// texture-coordinate arrays, replacing all six ref arrays. The input faces are modified
        /// during construction, because their position indices are remapped to snapped vertices.
        /// Each color or texture list gets entries only from polyhedra with the matching flag set,
        /// and with none set it comes back as an empty array rather than null.
        /// </summary>
        public static void Subtract(List<U3D.Blocks.U3DExtTypes.U3DShadingDescription> pShadingDescriptions, ref U3D.Blocks.U3DExtTypes.U3DBaseFace[] faces, ref BBVector3[] vertexArray, ref BBVector3[] normalArray, ref BBColor4[] diffuseArray, ref BBColor4[] specularArray, ref U3D.Blocks.U3DExtTypes.U3DTextureCoord[] textArray, IEnumerable<BBPlane> pCrossSections)
        {
            var bbContext = new Context(faces, vertexArray, normalArray, diffuseArray, specularArray, textArray);

            // Every polyhedron, including pieces split off during construction, is cut by every
            // plane in turn.
            foreach (var poly in bbContext.Polyhedra) {
                foreach (var crossSection in pCrossSections) {
                    poly.SubtractHalfSpace(crossSection);
                }
            }

            var finalTextArray = new List<U3D.Blocks.U3DExtTypes.U3DTextureCoord>();
            var finalNormalArray = new List<BBVector3>();
            var finalDiffuseArray = new List<BBColor4>();
            var finalSpecularArray = new List<BBColor4>();
            var finalVertexArray = new List<BBVector3>(bbContext.Vertices.Count());
            var finalFaces = new List<U3D.Blocks.U3DExtTypes.U3DBaseFace>();
            // Each piece is triangulated into its own local arrays. Its faces' indices are then
            // shifted by the current lengths of the combined arrays before those arrays are
            // extended. Example: with 10 positions and 6 normals already gathered, a corner at
            // position 2 and normal 1 becomes position 12 and normal 7.
            foreach (var p in bbContext.Polyhedra)
            {
                var meshPolyhedron = p as MeshPolyhedron;
                var newFaces = meshPolyhedron.Triangulate(out var pDestVerts, out var pDestNormalArray, out var pDestDiffuseArray, out var pDestSpecularArray, out var pDestTextArray);
                foreach (var f in newFaces) {
                    f.CornerInfoArr[0].PositionIndex += (uint)finalVertexArray.Count;
                    f.CornerInfoArr[1].PositionIndex += (uint)finalVertexArray.Count;
                    f.CornerInfoArr[2].PositionIndex += (uint)finalVertexArray.Count;

                    // Normals are always offset and appended, whereas colors and textures depend
                    // on the polyhedron's flags.
                    f.CornerInfoArr[0].NormalIndex += (uint)finalNormalArray.Count;
                    f.CornerInfoArr[1].NormalIndex += (uint)finalNormalArray.Count;
                    f.CornerInfoArr[2].NormalIndex += (uint)finalNormalArray.Count;

                    if (meshPolyhedron.HasDiffuseColors)
                    {
                        f.CornerInfoArr[0].DiffuseColorIndex += (uint)finalDiffuseArray.Count;
                        f.CornerInfoArr[1].DiffuseColorIndex += (uint)finalDiffuseArray.Count;
                        f.CornerInfoArr[2].DiffuseColorIndex += (uint)finalDiffuseArray.Count;
                    }
                    if (meshPolyhedron.HasSpecularColors)
                    {
                        f.CornerInfoArr[0].SpecularColorIndex += (uint)finalSpecularArray.Count;
                        f.CornerInfoArr[1].SpecularColorIndex += (uint)finalSpecularArray.Count;
                        f.CornerInfoArr[2].SpecularColorIndex += (uint)finalSpecularArray.Count;
                    }
                    if (meshPolyhedron.HasTextures)
                    {
                        // Every texture layer declared by the face's shading description is
                        // offset, using the face's ShadingID as the index into
                        // pShadingDescriptions.
                        var numTextures = pShadingDescriptions[(int)f.ShadingID].TextureCoordDimensions.Count;
                        for (var i = 0; i < numTextures; i++) {
                            f.CornerInfoArr[0].TextureCoordIndex[i] += (uint)finalTextArray.Count;
                            f.CornerInfoArr[1].TextureCoordIndex[i] += (uint)finalTextArray.Count;
                            f.CornerInfoArr[2].TextureCoordIndex[i] += (uint)finalTextArray.Count;
                        }
                    }
                }

                finalFaces.AddRange(newFaces);
                finalVertexArray.AddRange(pDestVerts);
                finalNormalArray.AddRange(pDestNormalArray);

                if (meshPolyhedron.HasDiffuseColors)
                {
                    finalDiffuseArray.AddRange(pDestDiffuseArray);
                }
                if (meshPolyhedron.HasSpecularColors)
                {
                    finalSpecularArray.AddRange(pDestSpecularArray);
                }
                if (meshPolyhedron.HasTextures)
                {
                    finalTextArray.AddRange(pDestTextArray);
                }
            }

            // The combined lists replace the caller's arrays.
            faces = finalFaces.ToArray();
            vertexArray = finalVertexArray.ToArray();
            normalArray = finalNormalArray.ToArray();
            diffuseArray = finalDiffuseArray.ToArray();
            specularArray = finalSpecularArray.ToArray();
            textArray = finalTextArray.ToArray();
        }
        #endregion
    }
}
