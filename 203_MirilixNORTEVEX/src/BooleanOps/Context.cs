/*
 * Welds triangle meshes into one shared set of vertices and polyhedra, then uses that set to
 * subtract meshes from one another or clip them by planes. There are two ways in. One constructor
 * takes per-polyhedron vertex and index arrays and hands them to Tessellate. The other takes U3D
 * faces with per-corner attributes and builds a single MeshPolyhedron. Both set Epsilon from the
 * bounding box, snap vertices in two passes (exact duplicates first, then clusters within Epsilon
 * replaced by their centroid), build faces, and then prune or split the polyhedra. The static
 * Subtract methods build a Context, run the polyhedron operations and triangulate the results back
 * into flat arrays, shifting indices as each piece is appended.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.NORTEVEX.Graphics;
using Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.NORTEVEX.BooleanOps
{
	/// <summary>
	/// Owns the vertex list and polyhedron set that all faces refer to; a vertex's index always
	/// equals its position in m_vertices, because each creator appends at Count.
	/// </summary>
	public class Context
	{
		/// <summary>
		/// Entry j of pVerts and pIndices together form polyhedron j. pIndices must have at least
		/// as many entries as pVerts, and its values must be local indices into pVerts[j]. Each
		/// index array is read in triples by Tessellate, so its length should be a multiple of
		/// three.
		/// </summary>
		public Context(List<BBVector3[]> pVerts, List<int[]> pIndices)
		{
			// n and m are the total vertex and index counts, used only as list capacities.
			int n = 0, m = 0;
			foreach (BBVector3[] pVertArray in pVerts)
				n += pVertArray.Length;
			foreach (int[] pIndexArray in pIndices)
				m += pIndexArray.Length;
			List<BBVector3> pVertices = new List<BBVector3>(n);
			List<IndexID> pIndexes = new List<IndexID>(m);
			// Must exist before CreatePolyhedron, which adds each new polyhedron to this set.
			m_polyhedra = new HashSet<Polyhedron>();
			for (int j = 0; j < pVerts.Count; ++j)
			{
				Polyhedron p = this.CreatePolyhedron(j);
				// Maps a local index to a global one. If polyhedron 0 has 8 vertices, local index
				// 0 of polyhedron 1 becomes 8.
				Dictionary<int, int> pVertexIndexes = new Dictionary<int, int>();
				for (int i = 0; i < pVerts[j].Length; ++i)
				{
					BBVector3 v = pVerts[j][i];
					pVertexIndexes[i] = pVertices.Count;
					pVertices.Add(v);
				}
				foreach (int index in pIndices[j])
					pIndexes.Add(new IndexID(pVertexIndexes[index], p));
			}
			Tessellate(pVertices, pIndexes);
		}

		/// <summary>
		/// Reads positions through each face's CornerInfoArr. Snapping rewrites the corners'
		/// PositionIndex in place, so the caller's face objects change. Any attribute array may be
		/// null; that attribute is then skipped.
		/// </summary>
		public Context(
			U3DBaseFace[] pFaces, BBVector3[] pVerts, BBVector3[] normalArray, BBColor4[] diffuseArray,
			BBColor4[] specularArray, U3DTextureCoord[] textArray
		)
		{
			// Epsilon is one millionth of the largest absolute coordinate. For a box from
			// (-2,0,-1) to (5,3,1), the component maxima are (5,3,1), so Epsilon is 5e-6. If every
			// point is at the origin, Epsilon is 0.
			BBBoundingBox bb = BBBoundingBox.FromPoints(pVerts);
			BBVector3 max = BBVector3.Maximize(BBVector3.Abs(bb.Minimum), BBVector3.Abs(bb.Maximum));
			this.Epsilon = Math.Max(max.X, Math.Max(max.Y, max.Z)) / (1e6);

			List<BBVector3> vs;
			// After this call the corner indices refer to snapped positions in vs, which the
			// m_vertices lookups below depend on.
			SnapInto(pVerts, pFaces, this.Epsilon, out vs);

			m_vertices = new List<Vertex>(vs.Count);
			int i = 0;
			foreach (BBVector3 pt in vs)
				m_vertices.Add(new MeshVertex(pt, i++));
			// A single adjacency set is shared by every face, since all of them belong to the one
			// mesh polyhedron.
			HashSet<long> adjacency = new HashSet<long>();
			List<PolyFace> pFaceList = new List<PolyFace>();
			HashSet<PolyFace> pFaceSet = new HashSet<PolyFace>();
			MeshPolyhedron mesh = new MeshPolyhedron(this);
			m_polyhedra = new HashSet<Polyhedron>();
			m_polyhedra.Add(mesh);
			foreach (U3DBaseFace face in pFaces)
			{
				// Only corners 0 to 2 are used. A null result means no face was created, and the
				// attribute steps are skipped for it.
				MeshPolyFace mesh_face = mesh.CreateMeshFace(
					m_vertices[(int)face.CornerInfoArr[0].PositionIndex],
					m_vertices[(int)face.CornerInfoArr[1].PositionIndex],
					m_vertices[(int)face.CornerInfoArr[2].PositionIndex],
					face.ShadingID, adjacency
				);
				if (mesh_face != null)
				{
					// The three vertices are read back from the created face's first edge loop:
					// its first, second and last coedge starts.
					MeshVertex v0 = mesh_face.CoEdges.First.Value.First.Value.Start as MeshVertex,
						v1 = mesh_face.CoEdges.First.Value.First.Next.Value.Start as MeshVertex,
						v2 = mesh_face.CoEdges.First.Value.Last.Value.Start as MeshVertex;
					if (normalArray != null)
					{
						// Attributes are keyed by face, so a vertex shared by several faces keeps
						// a separate normal or colour for each one.
						v0.FaceNormals.Add(mesh_face, normalArray[face.CornerInfoArr[0].NormalIndex]);
						v1.FaceNormals.Add(mesh_face, normalArray[face.CornerInfoArr[1].NormalIndex]);
						v2.FaceNormals.Add(mesh_face, normalArray[face.CornerInfoArr[2].NormalIndex]);
					}
					if (diffuseArray != null)
					{
						mesh.HasDiffuseColors = true;
						v0.FaceDiffuseColors.Add(mesh_face, diffuseArray[face.CornerInfoArr[0].DiffuseColorIndex]);
						v1.FaceDiffuseColors.Add(mesh_face, diffuseArray[face.CornerInfoArr[1].DiffuseColorIndex]);
						v2.FaceDiffuseColors.Add(mesh_face, diffuseArray[face.CornerInfoArr[2].DiffuseColorIndex]);
					}
					if (specularArray != null)
					{
						mesh.HasSpecularColors = true;
						v0.FaceSpecularColors.Add(mesh_face, specularArray[face.CornerInfoArr[0].SpecularColorIndex]);
						v1.FaceSpecularColors.Add(mesh_face, specularArray[face.CornerInfoArr[1].SpecularColorIndex]);
						v2.FaceSpecularColors.Add(mesh_face, specularArray[face.CornerInfoArr[2].SpecularColorIndex]);
					}
					if (textArray != null)
					{
						mesh.HasTextures = true;
						// Only the first texture layer's index is looked up here.
						v0.FaceTextureCoords.Add(mesh_face, textArray[face.CornerInfoArr[0].TextureCoordIndex[0]]);
						v1.FaceTextureCoords.Add(mesh_face, textArray[face.CornerInfoArr[1].TextureCoordIndex[0]]);
						v2.FaceTextureCoords.Add(mesh_face, textArray[face.CornerInfoArr[2].TextureCoordIndex[0]]);
					}

					pFaceSet.Add(mesh_face);
					pFaceList.Add(mesh_face);
				}
			}
			// Every face must exist before this step, which works on whole polyhedra.
			foreach (Polyhedron p in m_polyhedra)
			{
				p.TransferVerticesToAdjacentEdges();
			}
			List<Polyhedron> pNoFacePolys = new List<Polyhedron>(m_polyhedra.Count);
			List<Polyhedron> pFinalPolys = new List<Polyhedron>();
			foreach (Polyhedron p in m_polyhedra)
			{
				// Faceless polyhedra are collected and removed after the loop, because a HashSet
				// cannot be changed while it is being enumerated.
				if (p.GetFaces().Count() == 0)
				{
					pNoFacePolys.Add(p);
					continue;
				}
				p.RemoveUnnecessaryVertices();
				// May emit extra polyhedra into pFinalPolys. These are added after the loop for
				// the same enumeration reason, and each gets its centroid first.
				p.RemoveUnnecessaryEdges(pFinalPolys);
				p.CalculateCentroid();
			}
			foreach (Polyhedron p in pNoFacePolys)
				m_polyhedra.Remove(p);
			foreach (Polyhedron p in pFinalPolys)
			{
				p.CalculateCentroid();
				m_polyhedra.Add(p);
			}
		}

		/// <summary>
		/// Turns the tagged index triples into faces, merges faces that the partition groups
		/// together within each polyhedron, and prunes the result.
		/// </summary>
		private void Tessellate(List<BBVector3> pVertices, List<IndexID> pIndexes)
		{
			BBBoundingBox bb = BBBoundingBox.FromPoints(pVertices);
			BBVector3 max = BBVector3.Maximize(BBVector3.Abs(bb.Minimum), BBVector3.Abs(bb.Maximum));
			this.Epsilon = Math.Max(max.X, Math.Max(max.Y, max.Z)) / (1e6);
			List<BBVector3> vertices;
			List<IndexID> indexes;
			// Returns the snapped positions plus IndexIDs remapped through both snapping passes.
			SnapInto(pVertices, pIndexes, this.Epsilon, out vertices, out indexes);

			m_vertices = new List<Vertex>(vertices.Count);
			int i = 0;
			foreach (BBVector3 pt in vertices)
				m_vertices.Add(new Vertex(pt, i++));
			// Each polyhedron gets its own adjacency set and face list, so edges are never shared
			// across polyhedra.
			Dictionary<Polyhedron, HashSet<long>> pAdjacencyMap = new Dictionary<Polyhedron, HashSet<long>>();
			Dictionary<Polyhedron, List<PolyFace>> pFaceMap = new Dictionary<Polyhedron, List<PolyFace>>();
			HashSet<PolyFace> pFaceSet = new HashSet<PolyFace>();
			foreach (Polyhedron p in m_polyhedra)
			{
				pAdjacencyMap.Add(p, new HashSet<long>());
				pFaceMap.Add(p, new List<PolyFace>());
			}
			// Reads one triangle per step. A count that is not a multiple of three would read past
			// the end of the list.
			for (int j = 0; j < indexes.Count; j += 3)
			{
				Polyhedron p = indexes[j].Polyhedron;
				PolyFace face = p.CreateFace(
					m_vertices[indexes[j].Index],
					m_vertices[indexes[j + 1].Index],
					m_vertices[indexes[j + 2].Index],
					pAdjacencyMap[p]
				);
				if (face != null)
				{
					pFaceSet.Add(face);
					pFaceMap[p].Add(face);
				}
			}
			// Groups faces whose plane normals connect through the tree's axis search; isolated
			// faces come back as single-face groups.
			List<HashSet<PolyFace>> pFaceSetCollection = PartitionFaceSet(pFaceSet, this.Epsilon);
			foreach (HashSet<PolyFace> pPartition in pFaceSetCollection)
			{
				// Groups of one need no merging. A larger group is split by owner, so each
				// polyhedron combines only its own faces.
				if (pPartition.Count <= 1)
					continue;
				PolyFace.VerifyPartition(pPartition);
				Dictionary<Polyhedron, HashSet<PolyFace>> pPartitionMap = new Dictionary<Polyhedron, HashSet<PolyFace>>();
				foreach (PolyFace f in pPartition)
				{
					HashSet<PolyFace> pFaces;
					if (!pPartitionMap.TryGetValue(f.Polyhedron, out pFaces))
					{
						pFaces = new HashSet<PolyFace>();
						pPartitionMap.Add(f.Polyhedron, pFaces);
					}
					pFaces.Add(f);
				}
				foreach (var pKeyValuePair in pPartitionMap)
					pKeyValuePair.Key.CombineFaces(pKeyValuePair.Value);
			}
			foreach (Polyhedron p in m_polyhedra)
			{
				p.TransferVerticesToAdjacentEdges();
			}
			List<Polyhedron> pNoFacePolys = new List<Polyhedron>(m_polyhedra.Count);
			List<Polyhedron> pFinalPolys = new List<Polyhedron>();
			foreach (Polyhedron p in m_polyhedra)
			{
				// Unlike the mesh constructor, this drops any polyhedron with fewer than four
				// faces, the least a closed solid can have.
				if (p.GetFaces().Count() < 4)
				{
					pNoFacePolys.Add(p);
					continue;
				}
				p.RemoveUnnecessaryVertices();
				p.RemoveUnnecessaryEdges(pFinalPolys);
				p.CalculateCentroid();
			}
			foreach (Polyhedron p in pNoFacePolys)
				m_polyhedra.Remove(p);
			foreach (Polyhedron p in pFinalPolys)
			{
				p.CalculateCentroid();
				m_polyhedra.Add(p);
			}
		}

		/// <summary>
		/// Projects each vertex onto the planes of all its adjacent faces, over every polyhedron,
		/// in repeated passes. The condition is tested after each pass and the counter goes 0 to
		/// 10, so there are at most 11 passes. The loop also ends once a pass moves the vertex by
		/// no more than the tiny threshold.
		/// </summary>
		private void RecomputeVertices()
		{
			foreach (Vertex v in m_vertices)
			{
				List<PolyFace> pFaces = new List<PolyFace>();
				foreach (Polyhedron p in m_polyhedra)
					foreach (PolyFace f in v.GetAdjacentFaces(p))
						pFaces.Add(f);
				int nMaxIterations = 0;
				BBVector3 pPos;
				do
				{
					pPos = v.Position;
					foreach (PolyFace f in pFaces)
						v.ProjectOntoPlane(f.Plane);
				} while (nMaxIterations++ < 10 && BBVector3.Distance(pPos, v.Position) > 1.401298464324817e-45f);
			}
			foreach (Polyhedron p in m_polyhedra)
				p.RecomputeVertices();
		}

		/// <summary>
		/// Flood-fills groups. For each unprocessed face, the tree is searched along both +normal
		/// and -normal within pEpsilon, and the search repeats from every hit. Faces with fewer
		/// than two hits wait in pNoPartition, and only become single-face groups if no later group
		/// absorbs them.
		/// </summary>
		private static List<HashSet<PolyFace>> PartitionFaceSet(IEnumerable<PolyFace> pFaceSet, double pEpsilon)
		{
			const int nMinCoLinear = 2;
			List<HashSet<PolyFace>> pSetCollection = new List<HashSet<PolyFace>>();
			Hexadecatree pTree = new Hexadecatree(pFaceSet);
			HashSet<PolyFace> pNoPartition = new HashSet<PolyFace>();
			HashSet<PolyFace> pProcessedFaceMap = new HashSet<PolyFace>();
			HashSet<PolyFace> pUnVisitedFaces = new HashSet<PolyFace>();
			IEnumerator<PolyFace> faceEnum = pFaceSet.GetEnumerator();
			// Stops once every face has been processed. Faces marked while expanding an earlier
			// group are skipped when the enumerator reaches them.
			while (pProcessedFaceMap.Count < pFaceSet.Count())
			{
				faceEnum.MoveNext();
				PolyFace pFace = faceEnum.Current;
				if (pProcessedFaceMap.Contains(pFace))
					continue;
				pProcessedFaceMap.Add(pFace);
				HashSet<PolyFace> pSearchResults = pTree.GetPointsOnAxis(pFace.Plane.Vector, pEpsilon);
				pSearchResults.UnionWith(pTree.GetPointsOnAxis(-pFace.Plane.Vector, pEpsilon));

				if (pSearchResults.Count < nMinCoLinear)
				{
					pNoPartition.Add(pFace);
					continue;
				}
				HashSet<PolyFace> pValidGroupSet = new HashSet<PolyFace>();
				pValidGroupSet.Add(pFace);
				// pUnVisitedFaces holds faces already placed in a group. A face there is never
				// added to another group.
				pUnVisitedFaces.Add(pFace);
				while (pSearchResults.Count > 0)
				{
					PolyFace q = pSearchResults.ElementAt(0);
					pSearchResults.Remove(q);
					// A face already processed is still pulled into this group if it was only
					// waiting as a single, or if no group holds it yet.
					if (pProcessedFaceMap.Contains(q))
					{
						if (pNoPartition.Contains(q))
							pNoPartition.Remove(q);

						if (!pUnVisitedFaces.Contains(q))
						{
							pValidGroupSet.Add(q);
							pUnVisitedFaces.Add(q);
						}
						continue;
					}
					pProcessedFaceMap.Add(q);
					HashSet<PolyFace> pNewResults = pTree.GetPointsOnAxis(q.Plane.Vector, pEpsilon);
					pNewResults.UnionWith(pTree.GetPointsOnAxis(-q.Plane.Vector, pEpsilon));
					// Only grows the search when q's own search finds at least two faces, the same
					// test applied to the seed face.
					if (pNewResults.Count >= nMinCoLinear)
						foreach (PolyFace f in pNewResults)
							if (!pUnVisitedFaces.Contains(f) && !pSearchResults.Contains(f))
								pSearchResults.Add(f);

					if (pNoPartition.Contains(q))
						pNoPartition.Remove(q);

					pValidGroupSet.Add(q);
					pUnVisitedFaces.Add(q);
				}
				pSetCollection.Add(pValidGroupSet);
			}
			// Faces never absorbed into any group are returned as groups of one.
			foreach (PolyFace f in pNoPartition)
				pSetCollection.Add(new HashSet<PolyFace>() { f });
			return pSetCollection;
		}

		/// <summary>
		/// Removes exact duplicates by BBVector3 equality. The index map points each input position
		/// at its first unique slot: points A, B, A give {0:0, 1:1, 2:0} and the vertex map {A:0,
		/// B:1}.
		/// </summary>
		private static void SnapInto(IEnumerable<BBVector3> pVertices, out Dictionary<BBVector3, int> pWorkingVertexMap, out Dictionary<int, int> pIndexMap)
		{
			pIndexMap = new Dictionary<int, int>();
			pWorkingVertexMap = new Dictionary<BBVector3, int>();
			int nIndex = 0;
			foreach (BBVector3 pPt in pVertices)
			{
				int o;
				if (pWorkingVertexMap.TryGetValue(pPt, out o))
					pIndexMap[nIndex] = o;
				else
				{
					o = pWorkingVertexMap.Count;
					pIndexMap[nIndex] = o;
					pWorkingVertexMap.Add(pPt, o);
				}
				nIndex++;
			}
		}

		/// <summary>
		/// Applies the duplicate map to every IndexID and keeps each one's polyhedron tag.
		/// </summary>
		private static void SnapInto(IEnumerable<BBVector3> pVertices, List<IndexID> pIndexes, out Dictionary<BBVector3, int> pWorkingVertexMap, out List<IndexID> pWorkingIndexes)
		{
			Dictionary<int, int> pIndexMap;
			SnapInto(pVertices, out pWorkingVertexMap, out pIndexMap);
			pWorkingIndexes = new List<IndexID>(pIndexes.Count);
			foreach (IndexID indx in pIndexes)
				pWorkingIndexes.Add(new IndexID(pIndexMap[indx.Index], indx.Polyhedron));
		}

		/// <summary>
		/// Rewrites each corner's PositionIndex in place to the unique-vertex index.
		/// </summary>
		private static void SnapInto(IEnumerable<BBVector3> pVertices, IEnumerable<U3DBaseFace> pFaces, out Dictionary<BBVector3, int> pWorkingVertexMap)
		{
			Dictionary<int, int> pIndexMap;
			SnapInto(pVertices, out pWorkingVertexMap, out pIndexMap);
			foreach (U3DBaseFace face in pFaces)
				foreach (U3DBaseCornerInfo corner in face.CornerInfoArr)
					corner.PositionIndex = (uint)pIndexMap[(int)corner.PositionIndex];
		}

		/// <summary>
		/// Clusters the unique points within pEpsilon by flood search through an octree, then
		/// replaces each cluster with its centroid. pIndexMap maps each unique index to its cluster
		/// index.
		/// </summary>
		private static void SnapInto(Dictionary<BBVector3, int> pWorkingVertexMap, double pEpsilon, out List<BBVector3> pVertices, out Dictionary<int, int> pIndexMap)
		{
			const int nMaxCoPlanarCount = 2;

			List<Dictionary<BBVector3, int>> pPartitions = new List<Dictionary<BBVector3, int>>();
			Octree<BBVector3> pTree = OctreeBuilder.Create(pWorkingVertexMap.Keys);
			Dictionary<BBVector3, int> pVisitedPoints = new Dictionary<BBVector3, int>();
			Dictionary<BBVector3, int> pProcessedPoints = new Dictionary<BBVector3, int>();
			Dictionary<BBVector3, int> pAccountedPoints = new Dictionary<BBVector3, int>();
			while (pWorkingVertexMap.Count > 0)
			{
				var pEnumerator = pWorkingVertexMap.GetEnumerator();
				pEnumerator.MoveNext();
				var pKeyValue = pEnumerator.Current;
				BBVector3 p = pKeyValue.Key;
				int nIndex = pKeyValue.Value;
				pWorkingVertexMap.Remove(p);
				pProcessedPoints.Add(p, nIndex);
				HashSet<BBVector3> pCoPointSet = pTree.GetItems(p, pEpsilon);
				// A point with fewer than two items in range becomes a cluster of its own.
				if (pCoPointSet.Count < nMaxCoPlanarCount)
				{
					pPartitions.Add(new Dictionary<BBVector3, int>() { { p, nIndex } });
					continue;
				}
				Dictionary<BBVector3, int> pPointMap = new Dictionary<BBVector3, int>();
				pPointMap.Add(p, nIndex);
				pAccountedPoints.Add(p, nIndex);

				HashSet<BBVector3> pPointSet = new HashSet<BBVector3>();
				pCoPointSet.Remove(p);
				pPointSet.Add(p);
				while (pCoPointSet.Count > 0)
				{
					BBVector3 q = pCoPointSet.First();
					pCoPointSet.Remove(q);
					pPointSet.Add(q);
					int nQIndex = pWorkingVertexMap[q];
					if (!pProcessedPoints.ContainsKey(q))
					{
						pWorkingVertexMap.Remove(q);
						pProcessedPoints.Add(q, nQIndex);
						HashSet<BBVector3> pNewResults = pTree.GetItems(q, pEpsilon);
						if (pNewResults.Count >= nMaxCoPlanarCount)
							pCoPointSet.UnionWith(pNewResults.Except(pPointSet));
					}

					if (pVisitedPoints.ContainsKey(q))
						pVisitedPoints.Remove(q);
					// pAccountedPoints places each point in only the first cluster that reaches
					// it.
					if (!pAccountedPoints.ContainsKey(q))
					{
						pPointMap.Add(q, nQIndex);
						pAccountedPoints.Add(q, nQIndex);
					}
				}
				pPartitions.Add(pPointMap);
			}

			// With points (0,0,0) at index 0 and (1e-7,0,0) at index 1 and an Epsilon of 1e-6, the
			// result is one vertex at (5e-8,0,0) and the map {0:0, 1:0}.
			pVertices = new List<BBVector3>(pPartitions.Count); // Take centroids only.
			pIndexMap = new Dictionary<int, int>();
			foreach (Dictionary<BBVector3, int> pPointMap in pPartitions)
			{
				BBVector3 vCentroid = BBVector3.Zero;
				int nNewIndex = pVertices.Count;
				foreach (var pKeyValuePair in pPointMap)
				{
					pIndexMap[pKeyValuePair.Value] = nNewIndex;
					vCentroid += pKeyValuePair.Key;
				}
				// Every cluster has at least its seed point, so the divisor is never zero.
				vCentroid /= (double)pPointMap.Count;
				pVertices.Add(vCentroid);
			}
		}

		/// <summary>
		/// Chains the two passes: input index to unique index to cluster index. If input points 0
		/// and 2 are equal and lie within Epsilon of point 1, all three indices end up at cluster
		/// 0.
		/// </summary>
		private static void SnapInto(List<BBVector3> pVertices, List<IndexID> pIndexes, double pEpsilon, out List<BBVector3> pWorkingVertices, out List<IndexID> pWorkingIndexes)
		{
			Dictionary<BBVector3, int> pWorkingVertexMap;
			List<IndexID> pWorkingIndexMap;
			SnapInto(pVertices, pIndexes, out pWorkingVertexMap, out pWorkingIndexMap);
			Dictionary<int, int> pIndexMap;
			SnapInto(pWorkingVertexMap, pEpsilon, out pWorkingVertices, out pIndexMap);
			pWorkingIndexes = new List<IndexID>(pWorkingIndexMap.Count);
			foreach (IndexID indx in pWorkingIndexMap)
				pWorkingIndexes.Add(new IndexID(pIndexMap[indx.Index], indx.Polyhedron));
		}

		/// <summary>
		/// The inner call has already rewritten the corners to unique indices. This second rewrite
		/// maps those to cluster indices, so the two passes must run in this order.
		/// </summary>
		private static void SnapInto(BBVector3[] pVertices, U3DBaseFace[] pFaces, double pEpsilon, out List<BBVector3> pWorkingVertices)
		{
			Dictionary<BBVector3, int> pWorkingVertexMap;
			SnapInto(pVertices, pFaces, out pWorkingVertexMap);
			Dictionary<int, int> pIndexMap;
			SnapInto(pWorkingVertexMap, pEpsilon, out pWorkingVertices, out pIndexMap);
			foreach (U3DBaseFace face in pFaces)
				foreach (U3DBaseCornerInfo corner in face.CornerInfoArr)
					corner.PositionIndex = (uint)pIndexMap[(int)corner.PositionIndex];
		}

		internal Vertex CreateVertex(BBVector3 vPosition)
		{
			// Appends at Count so the new vertex's index matches its list position.
			Vertex pNewVertex = new Vertex(vPosition, m_vertices.Count);
			m_vertices.Add(pNewVertex);
			return pNewVertex;
		}

		internal MeshVertex CreateMeshVertex(BBVector3 vPosition)
		{
			MeshVertex pNewVertex = new MeshVertex(vPosition, m_vertices.Count);
			m_vertices.Add(pNewVertex);
			return pNewVertex;
		}

		/// <summary>
		/// Also registers the polyhedron in m_polyhedra. nIndex becomes its Index, which Subtract
		/// uses to tell the source (0) from the meshes being subtracted.
		/// </summary>
		internal Polyhedron CreatePolyhedron(int nIndex)
		{
			Polyhedron poly = new Polyhedron(this, nIndex);
			m_polyhedra.Add(poly);
			return poly;
		}

		public static void Subtract(BBVector3[] pSrcVerts, int[] pSrcIndxs, List<BBVector3[]> pSubVerts, List<int[]> pSubIndxs, out List<BBVector3> pDestVerts, out List<int> pDestIndxs)
		{
			// Same as the overload below, with no half-spaces to clip.
			Subtract(pSrcVerts, pSrcIndxs, pSubVerts, pSubIndxs, null, out pDestVerts, out pDestIndxs);
		}

		/// <summary>
		/// The source mesh becomes polyhedron 0 and each subtracted mesh becomes polyhedron j+1.
		/// Both outputs stay null if the context ends up with no polyhedra.
		/// </summary>
		public static void Subtract(
			BBVector3[] pSrcVerts, int[] pSrcIndxs, List<BBVector3[]> pSubVerts, List<int[]> pSubIndxs,
			List<BBPlane> pHalfSpaces, out List<BBVector3> pDestVerts, out List<int> pDestIndxs
		)
		{
			List<BBVector3[]> pVerts = new List<BBVector3[]>(1 + pSubVerts.Count);
			List<int[]> pIndxs = new List<int[]>(1 + pSubIndxs.Count);
			pVerts.Add(pSrcVerts);
			pVerts.AddRange(pSubVerts);
			pIndxs.Add(pSrcIndxs);
			pIndxs.AddRange(pSubIndxs);
			pDestVerts = null;
			pDestIndxs = null;
			Context pContext = new Context(pVerts, pIndxs);
			if (pContext.Polyhedra.Any())
			{
				List<BBVector3> pVertList = new List<BBVector3>();
				List<int> pIndexList = new List<int>();
				// Every polyhedron with Index 0 is cut and triangulated on its own, and all
				// results go into one output.
				foreach (Polyhedron p in pContext.Polyhedra.Where(polyhedron => polyhedron.Index == 0))
				{
					HashSet<Polyhedron> pPolySet = new HashSet<Polyhedron>() { p };
					foreach (Polyhedron q in pContext.Polyhedra.Where(polyhedron => polyhedron.Index != 0))
					{
						// A snapshot is taken because new pieces are added to pPolySet inside the
						// loop. Those pieces are cut by the later subtracted meshes, not again by
						// the current one.
						foreach (Polyhedron pPoly in pPolySet.ToList())
						{
							// Each cut gets a fresh copy, so q stays intact for the next source
							// piece.
							pPoly.Subtract(q.CloneToCopy());
							List<Polyhedron> pSubPolys = new List<Polyhedron>();
							pPoly.RemoveUnnecessaryEdges(pSubPolys);
							foreach (Polyhedron poly in pSubPolys)
							{
								poly.CalculateCentroid();
								pPolySet.Add(poly);
							}
						}
					}
					if (pHalfSpaces != null)
						foreach (BBPlane pHalfSpacePlane in pHalfSpaces)
							foreach (Polyhedron pPoly in pPolySet)
								pPoly.SubtractHalfSpace(pHalfSpacePlane);
					foreach (Polyhedron pPoly in pPolySet)
					{
						List<BBVector3> pCmpVerts;
						List<int> pCmpIndxs;
						pPoly.Triangulate(out pCmpVerts, out pCmpIndxs);
						// Indices from each piece are shifted by the vertices already written. If
						// the first piece has 4 vertices, the second piece's index 0 becomes 4.
						int n = pVertList.Count;
						pVertList.AddRange(pCmpVerts);
						foreach (int i in pCmpIndxs)
							pIndexList.Add(n + i);
					}
				}
				pDestVerts = pVertList;
				pDestIndxs = pIndexList;
			}
		}

		/// <summary>
		/// Clips the U3D mesh by each cross-section plane, then triangulates it back. The ref
		/// arrays are replaced, and the caller's face objects are changed by the constructor.
		/// </summary>
		public static void Subtract(
			List<U3DShadingDescription> pShadingDescriptions,
			ref U3DBaseFace[] faces, ref BBVector3[] vertexArray, ref BBVector3[] normalArray,
			ref BBColor4[] diffuseArray, ref BBColor4[] specularArray, ref U3DTextureCoord[] textArray,
			IEnumerable<BBPlane> pCrossSections)
		{
			Context context = new Context(faces, vertexArray, normalArray, diffuseArray, specularArray, textArray);
			foreach (Polyhedron p in context.Polyhedra)
				foreach (BBPlane pPlane in pCrossSections)
					p.SubtractHalfSpace(pPlane);

			List<U3DTextureCoord> pTextList = new List<U3DTextureCoord>();
			List<BBVector3> pNormalList = new List<BBVector3>();
			List<BBColor4> pDiffuseList = new List<BBColor4>();
			List<BBColor4> pSpecularList = new List<BBColor4>();
			List<BBVector3> pVertList = new List<BBVector3>(context.Vertices.Count());
			List<U3DBaseFace> pFaceList = new List<U3DBaseFace>();
			foreach (Polyhedron polyhedron in context.Polyhedra)
			{
				MeshPolyhedron mp = polyhedron as MeshPolyhedron;
				List<BBVector3> pCmpVerts, pCmpNormals;
				List<BBColor4> pCmpDiffuses, pCmpSpeculars;
				List<U3DTextureCoord> pCmpTexts;
				List<U3DBaseFace> pCmpFaceList = mp.Triangulate(out pCmpVerts, out pCmpNormals, out pCmpDiffuses,
					out pCmpSpeculars, out pCmpTexts);
				foreach (U3DBaseFace pCmpFace in pCmpFaceList)
				{
					// Each piece's indices are shifted by the lengths of the lists already built.
					// If earlier pieces gave 10 positions, this piece's position 0 becomes 10.
					pCmpFace.CornerInfoArr[0].PositionIndex += (uint)pVertList.Count;
					pCmpFace.CornerInfoArr[1].PositionIndex += (uint)pVertList.Count;
					pCmpFace.CornerInfoArr[2].PositionIndex += (uint)pVertList.Count;
					pCmpFace.CornerInfoArr[0].NormalIndex += (uint)pNormalList.Count;
					pCmpFace.CornerInfoArr[1].NormalIndex += (uint)pNormalList.Count;
					pCmpFace.CornerInfoArr[2].NormalIndex += (uint)pNormalList.Count;
					if (mp.HasDiffuseColors)
					{
						pCmpFace.CornerInfoArr[0].DiffuseColorIndex += (uint)pDiffuseList.Count;
						pCmpFace.CornerInfoArr[1].DiffuseColorIndex += (uint)pDiffuseList.Count;
						pCmpFace.CornerInfoArr[2].DiffuseColorIndex += (uint)pDiffuseList.Count;
					}
					if (mp.HasSpecularColors)
					{
						pCmpFace.CornerInfoArr[0].SpecularColorIndex += (uint)pSpecularList.Count;
						pCmpFace.CornerInfoArr[1].SpecularColorIndex += (uint)pSpecularList.Count;
						pCmpFace.CornerInfoArr[2].SpecularColorIndex += (uint)pSpecularList.Count;
					}
					if (mp.HasTextures)
					{
						// The number of texture layers comes from the shading description of the
						// face's ShadingID, and every layer is shifted by the same count.
						int nDimensions = pShadingDescriptions[(int)pCmpFace.ShadingID].TextureCoordDimensions.Count;
						for (int i = 0; i < nDimensions; ++i)
						{
							pCmpFace.CornerInfoArr[0].TextureCoordIndex[i] += (uint)pTextList.Count;
							pCmpFace.CornerInfoArr[1].TextureCoordIndex[i] += (uint)pTextList.Count;
							pCmpFace.CornerInfoArr[2].TextureCoordIndex[i] += (uint)pTextList.Count;
						}
					}
				}
				pFaceList.AddRange(pCmpFaceList);
				pVertList.AddRange(pCmpVerts);
				pNormalList.AddRange(pCmpNormals);
				// Attribute lists grow only when the flag is set, matching the offsets applied
				// above.
				if (mp.HasDiffuseColors)
					pDiffuseList.AddRange(pCmpDiffuses);
				if (mp.HasSpecularColors)
					pSpecularList.AddRange(pCmpSpeculars);
				if (mp.HasTextures)
					pTextList.AddRange(pCmpTexts);
			}
			// Attributes that were never filled come back as empty arrays, not null.
			faces = pFaceList.ToArray();
			vertexArray = pVertList.ToArray();
			normalArray = pNormalList.ToArray();
			diffuseArray = pDiffuseList.ToArray();
			specularArray = pSpecularList.ToArray();
			textArray = pTextList.ToArray();
		}

		/// <summary>
		/// Exposes the live set, which the constructors and CreatePolyhedron change.
		/// </summary>
		public IEnumerable<Polyhedron> Polyhedra { get { return m_polyhedra; } }

		public IEnumerable<Vertex> Vertices { get { return m_vertices; } }

		/// <summary>
		/// Set by each constructor from the input's bounding box before snapping.
		/// </summary>
		public double Epsilon { get; private set; }

		private List<Vertex> m_vertices;
		private HashSet<Polyhedron> m_polyhedra;
	}

}
