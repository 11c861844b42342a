/*
 * Models a polygonal solid as faces, edges and vertices with two-way adjacency links, and cuts it
 * by another solid or by a half-space. Faces are built with CreateFace or CreateMeshFace. Their
 * directed CoEdges come from GetCoEdge, which shares one Edge per EdgeKey, so neighbouring faces
 * meet on the same Edge object. Subtract first clears classifications and pairs faces whose
 * bounding boxes overlap. It then splits edges where boundaries cross, records intersection
 * segments and tentative classifications, and calls ApplySplits to cut faces and spread the
 * classifications. Last, ApplyDifference keeps this solid's exterior faces and copies in the other
 * solid's interior ones. The shared Context supplies the epsilon and new vertices, and Triangulate
 * turns the result back into positions and indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.IO;
using System.Xml.Serialization;

using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.Core.NORTEVEX.BooleanOps {
    public class Polyhedron {
      /// <summary>
      /// Set to -1 by the one-argument constructor; the two-argument constructor,
      /// CreateFriendPolyhedron and CreateFullClone pass an index through unchanged.
      /// </summary>
      public int Index { get; private set; }
      public Context Context { get { return m_oContext; } }

      public IEnumerable<Edge> GetEdges() { return m_oEdges.Values; }
      public IEnumerable<PolyFace> GetFaces() { return m_oFaces; }

      /// <summary>
      /// Faces owned by this solid. Boolean steps classify them, and the classification decides
      /// which faces ApplyDifference or SubtractHalfSpace remove.
      /// </summary>
      protected HashSet<PolyFace> m_oFaces; 
      /// <summary>
      /// One Edge per EdgeKey. GetEdge reuses an existing entry, so the two faces on either side of
      /// an edge share one Edge object, and RemoveEdge takes entries out by the edge's own key.
      /// </summary>
      protected Dictionary<EdgeKey, Edge> m_oEdges;
      /// <summary>
      /// Vertices used by this solid's faces. RemoveFace drops a vertex once it has no adjacent
      /// face left here, and SplitEdge and CreateVertex add vertices.
      /// </summary>
      protected HashSet<Vertex> m_oVertices;
      protected Context m_oContext;

      /// <summary>
      /// Solid-wide box, written only by UpdateBoundingBox and read by SubtractHalfSpace to decide
      /// whether the plane misses, encloses or cuts the solid.
      /// </summary>
      protected BBBoundingBox m_oBB;

      public Polyhedron(Context pContext) {
         Index = -1;
         m_oContext = pContext;
         m_oVertices = new HashSet<Vertex>();
         m_oEdges = new Dictionary<EdgeKey, Edge>();
         m_oFaces = new HashSet<PolyFace>();
      }

      public Polyhedron(Context pContext, int pIndex) {
         Index = pIndex;
         m_oContext = pContext;
         m_oVertices = new HashSet<Vertex>();
         m_oEdges = new Dictionary<EdgeKey, Edge>();
         m_oFaces = new HashSet<PolyFace>();
      }

      /// <summary>
      /// Builds a Context from the flat position list and triangle indices, then returns the first
      /// polyhedron that context made. Enumerable.First throws InvalidOperationException when the
      /// context holds none.
      /// </summary>
      public static Polyhedron Create(List<BBVector3> pPositions, List<int> pIndices) {
         Context context = new Context(pPositions, pIndices);
         return context.Polyhedra.First();
      }

      /// <summary>
      /// Looks the vertex pair up in m_oEdges and creates and registers a new Edge only on a miss,
      /// so repeated calls for the same pair return the same object.
      /// </summary>
      public Edge GetEdge(Vertex pStart, Vertex pEnd) {
         Edge crEdge = null;
         EdgeKey key = new EdgeKey(pStart, pEnd);
          
         if(!m_oEdges.TryGetValue(key, out crEdge)) {
            crEdge = new Edge(this, pStart, pEnd);
            m_oEdges.Add(key, crEdge);
         }

         return crEdge;
      }

      /// <summary>
      /// Returns a new CoEdge on every call, even when the Edge already exists. The flag is true
      /// when pStart is the stored edge's Start, so a coedge found through an edge created the
      /// other way round is marked as running against it.
      /// </summary>
      public CoEdge GetCoEdge(Vertex pStart, Vertex pEnd) {
         Edge edge = GetEdge(pStart, pEnd);
         return new CoEdge(edge, pStart == edge.Start);
      }

      /// <summary>
      /// Gives each position its own weight, so the key depends on vertex order. For indices
      /// (1,2,3) it is 39619*1 + 47977*2 + 37547*3 = 248214, while the rotated order (2,3,1) gives
      /// 79238 + 143931 + 37547 = 260716.
      /// </summary>
      private long CombineVertexIndices(int pVertexIndex0, int pVertexIndex1, int pVertexIndex2) {
         List<int> indices = new List<int>(3);
         indices.Add(pVertexIndex0);
         indices.Add(pVertexIndex1);
         indices.Add(pVertexIndex2);

         return 37547L * indices[2] + 47977L * indices[1] + 39619L * indices[0];
      }

      /// <summary>
      /// Returns null, and changes nothing, when two corners are the same vertex, when the caller's
      /// key set already holds this ordered triple, or when the plane through the points has a NaN
      /// normal or distance, as for collinear points. pCreatedFaceKeys is owned by the caller so
      /// that duplicate checks span a whole batch of calls.
      /// </summary>
      public PolyFace CreateFace(Vertex pVertexA, Vertex pVertexB, Vertex pVertexC, HashSet<long> pCreatedFaceKeys) {
         
         if(pVertexA == pVertexB || pVertexA == pVertexC || pVertexB == pVertexC) return null;

         long faceKey = CombineVertexIndices(pVertexA.Index, pVertexB.Index, pVertexC.Index);



         if(pCreatedFaceKeys.Contains(faceKey)) return null;

         BBPlane plane = new BBPlane(pVertexA.Position, pVertexB.Position, pVertexC.Position);
         if(BBVector3.HasNaN(plane.Normal) || Double.IsNaN(plane.Distance)) return null;

         // Recorded only after the plane check passes, so a degenerate triangle rejected above
         // leaves no key behind.
         pCreatedFaceKeys.Add(faceKey);

         PolyFace ret = new PolyFace(this, plane);

         m_oFaces.Add(ret);
         if(!m_oVertices.Contains(pVertexA)) m_oVertices.Add(pVertexA);
         if(!m_oVertices.Contains(pVertexB)) m_oVertices.Add(pVertexB);
         if(!m_oVertices.Contains(pVertexC)) m_oVertices.Add(pVertexC);

         // Each corner vertex records the new face as adjacent in this polyhedron. RemoveFace
         // later reads these links to decide when a vertex can be dropped.
         SetAdjacent(pVertexA, ret);
         SetAdjacent(pVertexB, ret);
         SetAdjacent(pVertexC, ret);

         // Coedges A→B, B→C and C→A follow the argument order, so the face's boundary loop keeps
         // the winding of the given vertices. That winding matches the plane computed from A, B,
         // C.
         CoEdge edge0 = GetCoEdge(pVertexA, pVertexB);
         CoEdge edge1 = GetCoEdge(pVertexB, pVertexC);
         CoEdge edge2 = GetCoEdge(pVertexC, pVertexA);

         SetAdjacent(edge0, ret);
         SetAdjacent(edge1, ret);
         SetAdjacent(edge2, ret);

         return ret;
      }

      /// <summary>
      /// Works like CreateFace but builds a MeshPolyFace carrying pAttributeIndex. Both methods use
      /// the same key scheme, so sharing one key set between them also rejects a triangle that the
      /// other one already created.
      /// </summary>
      public MeshPolyFace CreateMeshFace(Vertex pVertexA, Vertex pVertexB, Vertex pVertexC, UInt32 pAttributeIndex, HashSet<long> pCreatedFaceKeys) {

         if(pVertexA == pVertexB || pVertexA == pVertexC || pVertexB == pVertexC) return null;

         long faceKey = CombineVertexIndices(pVertexA.Index, pVertexB.Index, pVertexC.Index);



         if(pCreatedFaceKeys.Contains(faceKey)) return null;

         BBPlane plane = new BBPlane(pVertexA.Position, pVertexB.Position, pVertexC.Position);
         if(BBVector3.HasNaN(plane.Normal) || Double.IsNaN(plane.Distance)) return null;

         pCreatedFaceKeys.Add(faceKey);

         MeshPolyFace ret = new MeshPolyFace(this, plane, pAttributeIndex);

         m_oFaces.Add(ret);
         if(!m_oVertices.Contains(pVertexA)) m_oVertices.Add(pVertexA);
         if(!m_oVertices.Contains(pVertexB)) m_oVertices.Add(pVertexB);
         if(!m_oVertices.Contains(pVertexC)) m_oVertices.Add(pVertexC);

         SetAdjacent(pVertexA, ret);
         SetAdjacent(pVertexB, ret);
         SetAdjacent(pVertexC, ret);

         CoEdge edge0 = GetCoEdge(pVertexA, pVertexB);
         CoEdge edge1 = GetCoEdge(pVertexB, pVertexC);
         CoEdge edge2 = GetCoEdge(pVertexC, pVertexA);

         SetAdjacent(edge0, ret);
         SetAdjacent(edge1, ret);
         SetAdjacent(edge2, ret);

         return ret;
      }

      /// <summary>
      /// Links all three parts: the coedge learns its face, the edge records the face through that
      /// coedge, and the face appends the coedge to its boundary.
      /// </summary>
      public void SetAdjacent(CoEdge pCoEdge, PolyFace pFace) {
         pCoEdge.SetParentFace(pFace);
         pCoEdge.Edge.AddAdjacentFace(pCoEdge, pFace);
         pFace.AddAdjacentEdge(pCoEdge);
      }

      /// <summary>
      /// Passes this polyhedron along because a vertex keeps its face adjacency per polyhedron; the
      /// boolean code places one vertex in both solids.
      /// </summary>
      public void SetAdjacent(Vertex pVertex, PolyFace pFace) { pVertex.AddAdjacentFace(this ,pFace); }

      /// <summary>
      /// Detaches the edge from both endpoint vertices and from m_oEdges, but not from any face
      /// loop. Returns true when no face adjacency is left on the edge.
      /// </summary>
      private bool RemoveEdge(Edge pEdge) {
         pEdge.Start.RemoveAdjacentEdge(this, pEdge);
         pEdge.End.RemoveAdjacentEdge(this, pEdge);
         m_oEdges.Remove(pEdge.GetEdgeKey());

         return (pEdge.AdjacentFaces.Count == 0);
      }

      /// <summary>
      /// Each corner of a loop is the Start of exactly one coedge, so walking coedge starts visits
      /// every vertex of the face once per loop. Vertices and edges are dropped from this solid
      /// once nothing else uses them. The face's own loops are left as they are, so
      /// BreakIntoDisconnectedPolyhedra can clone a face into another solid before removing it
      /// here.
      /// </summary>
      protected void RemoveFace(PolyFace pFace) {

         foreach(LinkedList<CoEdge> coEdges in pFace.CoEdges) {
            foreach(CoEdge coEdge in coEdges) {
               coEdge.Start.RemoveAdjacentFace(this, pFace);
               if(coEdge.Start.GetAdjacentFaces(this).Count == 0) m_oVertices.Remove(coEdge.Start);

               coEdge.Edge.RemoveAdjacentFace(pFace, coEdge);
               if(coEdge.Edge.AdjacentFaces.Count == 0) RemoveEdge(coEdge.Edge);
            }
         }

         m_oFaces.Remove(pFace);
      }

      /// <summary>
      /// Merges two faces that share pEdge into pFace0, or, when both arguments are the same face,
      /// cuts that face's loop at the two places the edge occurs. In both cases the shared edge is
      /// then removed from this solid.
      /// </summary>
      private void CombineFaces(PolyFace pFace0, PolyFace pFace1, Edge pEdge) {

         // Opposite normals are only logged at debug level; the merge still goes ahead.
         if(BBVector3.Dot(pFace0.Plane.Normal, pFace1.Plane.Normal) < 0) {
            Logging.DoMessageDebug("Combining faces that are not coplanar");
         }

         if(pFace0 != pFace1) {
            // pFace1 is unlinked from vertices and edges first, while its loops stay intact to be
            // spliced into pFace0 below.
            RemoveFace(pFace1);

            PolyFace.EdgeIterator iter0 = pFace0.GetEdgeIteratorFrom(pEdge);
            PolyFace.EdgeIterator iter1 = pFace1.GetEdgeIteratorFrom(pEdge);

            // The shared edge's coedge is taken out of pFace0 (iter0 moves on, wrapping around the
            // loop), while iter1 stops at null. This copies every pFace1 coedge after the shared
            // edge, in order, into the gap left at the edge in pFace0.
            iter0.RemoveCurrentAndMoveNext(true);
            iter1.MoveNext();

            while(iter1.Current != null) {             
               iter0.AddBeforeCurrent(iter1.Current);
               iter1.MoveNext();
            }

            // Loops of pFace1 other than the one spliced above, such as holes, move to pFace0
            // unchanged.
            foreach(LinkedList<CoEdge> coEdgeLoop in pFace1.CoEdges) {
               if(coEdgeLoop != iter1.List) pFace0.AddLoop(coEdgeLoop, false);
            }
         } else {
            // pEdge occurs twice in pFace0's boundary. The coedges between the two occurrences
            // become a separate loop, and the rest stays in place. For a loop a, e, b, c, e', d
            // starting at e, both e and e' are removed, b and c form the new loop, and d, a
            // remain.
            PolyFace.EdgeIterator iter = pFace0.GetEdgeIteratorFrom(pEdge);
            LinkedList<CoEdge> coEdgeLoop = new LinkedList<CoEdge>();

            iter.RemoveCurrentAndMoveNext(true);
            // Depends on pEdge appearing a second time in the same loop, which marks where the
            // cut-off stretch ends.
            while(iter.Current.Edge != pEdge) {
               coEdgeLoop.AddLast(iter.Current);
               iter.RemoveCurrentAndMoveNext(true);
            }
            iter.RemoveCurrentAndMoveNext(true);

            if(coEdgeLoop.Count > 0) pFace0.AddLoop(coEdgeLoop, true);
         }

         RemoveEdge(pEdge);
      }

      /// <summary>
      /// Merges a set of faces into as few faces as their shared edges allow, in two groups. Faces
      /// whose normals point the same way as the first face's (dot ≥ 0) are merged together, and
      /// opposite-facing faces are merged separately, each group with its own edge map. For
      /// example, normals (0,0,1) and (0,0,-1) have dot -1, so they fall into different groups.
      /// Which face is "first" follows HashSet enumeration order.
      /// </summary>
      public void CombineFaces(HashSet<PolyFace> pCluster) {

         Dictionary<Edge, PolyFace> exteriorEdgeToFace = new Dictionary<Edge, PolyFace>();
         Dictionary<Edge, PolyFace> interiorEdgeToFace = new Dictionary<Edge, PolyFace>();

         BBVector3 normalDirection = BBVector3.Zero;
         bool normalDirectionInitialized = false;

         foreach(PolyFace face in pCluster) {
            if(!normalDirectionInitialized) {
               normalDirection = face.Plane.Normal;
               normalDirectionInitialized = true;
            }

            if(BBVector3.Dot(normalDirection, face.Plane.Normal) >= 0) {
               CombineFaces(interiorEdgeToFace, face);
            } else {
               CombineFaces(exteriorEdgeToFace, face);
            }
         }
      }


      /// <summary>
      /// The first time an edge is seen, the map records which face holds it. The second time, the
      /// recorded face and the current running face share that edge, so they are merged and the
      /// merged face becomes the running face for the rest of the walk.
      /// </summary>
      private void CombineFaces(Dictionary<Edge, PolyFace> pEdgeToFace, PolyFace pFace) {
         PolyFace runningFace = pFace;

         foreach(LinkedList<CoEdge> coEdgeLoop in pFace.CoEdges) {
            foreach(CoEdge coEdge in coEdgeLoop) {

               Edge edge = coEdge.Edge;
               PolyFace face = null;
               PolyFace adjacentFace = null;

               if(pEdgeToFace.TryGetValue(edge, out face)) {
         
                  // Removed before merging because the edge disappears in the merge and can't be
                  // met again.
                  pEdgeToFace.Remove(edge);

                  CombineFaces(face, runningFace, edge);
                  
                  // need to go through the updated adjacencies of the edges and make sure that any that point to
                  // faceA now point to faceB
                  if(runningFace != face) {
                     foreach(LinkedList<CoEdge> siblingLoop in runningFace.CoEdges) {
                        foreach(CoEdge sibling in siblingLoop) {
                           if(pEdgeToFace.TryGetValue(sibling.Edge, out adjacentFace) && adjacentFace == runningFace) {                              
                              pEdgeToFace[sibling.Edge] = face;                              
                           }
                        }
                     }
                  }
                  
                  // Later shared edges must merge into the combined face, because runningFace has
                  // been absorbed into face.
                  runningFace = face;
               } else {
                  // First sighting: remember the running face so a later face with the same edge
                  // can be merged into it.
                  pEdgeToFace.Add(edge, runningFace);
               }
            }
         }
      }
      
      /// <summary>
      /// Finds T-junctions, where a vertex lies within epsilon of an edge but is not one of its
      /// endpoints, and splits such edges at those vertices so neighbouring faces share matching
      /// edges. An octree over the edges limits each vertex to nearby candidates.
      /// </summary>
      public void TransferVerticesToAdjacentEdges() {

         Octree<Edge> edgeTree = OctreeBuilder.Create(m_oEdges.Values);
         // Groups the stray vertices per edge, so each edge is split once with all its vertices.
         Dictionary<Edge, HashSet<Vertex>> nearEdgeToNearVertices = new Dictionary<Edge, HashSet<Vertex>>();

         foreach(Vertex vertex in m_oVertices) {
            HashSet<Edge> closeEdges = edgeTree.GetItems(vertex.Position, m_oContext.Epsilon);

            foreach(Edge edge in closeEdges) {
               if(!vertex.IsAdjacent(this, edge)) {
                  HashSet<Vertex> closeVertices = null;

                  if(!nearEdgeToNearVertices.TryGetValue(edge, out closeVertices)) {
                     closeVertices = new HashSet<Vertex>();
                     nearEdgeToNearVertices.Add(edge, closeVertices);
                  }

                  closeVertices.Add(vertex);
               }
            }
         }

         foreach(KeyValuePair<Edge, HashSet<Vertex>> keyValue in nearEdgeToNearVertices) {
            Edge orphanedEdge = keyValue.Key;

            // An edge with no faces left is simply removed instead of split.
            if(orphanedEdge.AdjacentFaces.Count == 0) {
               RemoveEdge(orphanedEdge);
            } else {
               HashSet<Vertex> closeVertices = keyValue.Value;
               // The set becomes a new list because SplitEdge sorts its argument in place.
               SplitEdge(orphanedEdge, new List<Vertex>(closeVertices));
            }
         }
      }

      /// <summary>
      /// Hook for subclasses, called once for each face's coedge just before that coedge is
      /// replaced by its two halves; the base class does nothing.
      /// </summary>
      protected virtual void OnCoEdgeSplit(PolyFace pFace, CoEdge pCoEdge, Vertex pSplit) {}

      /// <summary>
      /// Splits an edge at several vertices in one pass. The vertices are sorted by their parameter
      /// along the edge's ray. Each one then splits the piece that is still ahead, and the half
      /// lying further along the ray becomes the next edge to split. With parameters 0.75 and 0.25,
      /// sorting gives 0.25 then 0.75. The first split leaves [0.25, end] as the continuing edge,
      /// and that piece is then cut at 0.75.
      /// </summary>
      public void SplitEdge(Edge pEdgeToSplit, List<Vertex> pSplittingVertices) {
         
     
         pSplittingVertices.Sort((v1, v2) => Math.Sign(pEdgeToSplit.Ray.GetProjectedParameterValue(v1.Position) - pEdgeToSplit.Ray.GetProjectedParameterValue(v2.Position)));

         BBVector3 edgeToSplitDirection = pEdgeToSplit.Ray.Direction;

         foreach(Vertex split in pSplittingVertices) {

            // The vertex is registered in this solid even when it is skipped below as an endpoint.
            if(!m_oVertices.Contains(split)) {
               m_oVertices.Add(split); 
            }

            // A vertex that is an endpoint, or lies within epsilon of one, would make a
            // zero-length piece, so it is skipped.
            if(pEdgeToSplit.Start == split || pEdgeToSplit.End == split ) continue;
            if((pEdgeToSplit.Start.Position - split.Position).Length() < m_oContext.Epsilon) continue;
            if((pEdgeToSplit.End.Position - split.Position).Length() < m_oContext.Epsilon) continue;

            Edge continuingEdge = null;
            // A snapshot, so splicing the faces below walks a fixed list of adjacencies.
            List<FaceAdjacency> adjacentFaces = new List<FaceAdjacency>(pEdgeToSplit.AdjacentFaces);

            foreach(FaceAdjacency faceAdjacency in adjacentFaces) {

               PolyFace face = faceAdjacency.AdjacentFace;

               PolyFace.EdgeIterator iter = face.GetEdgeIteratorFrom(pEdgeToSplit);

               CoEdge insertedPartFront = GetCoEdge(iter.Current.Start, split);
               CoEdge insertedPartBack = GetCoEdge(split, iter.Current.End);

               OnCoEdgeSplit(face, iter.Current, split);

               // When this face's coedge runs with the ray, the back half (split → End) points
               // toward the vertices still to be inserted. Otherwise the front half does, so that
               // piece's edge is kept as the continuing edge.
               if(BBVector3.Dot(edgeToSplitDirection, iter.Current.Vector) > 0) {
                  continuingEdge = insertedPartBack.Edge;
               } else {
                  continuingEdge = insertedPartFront.Edge;
               }

               // Replaces the old coedge with Start→split then split→End in the same position, so
               // the loop keeps its order and stays closed.
               iter.RemoveCurrentAndMoveNext(true);
               iter.AddBeforeCurrent(insertedPartFront);
               iter.AddBeforeCurrent(insertedPartBack);

               insertedPartFront.Edge.AddAdjacentFace(insertedPartFront, face);
               insertedPartBack.Edge.AddAdjacentFace(insertedPartBack, face);

               insertedPartFront.SetParentFace(face);
               insertedPartBack.SetParentFace(face);

               // The split vertex now borders every face that held the split edge.
               split.AddAdjacentFace(this, face);
            }

            // No face held the edge, so no continuing piece exists and the remaining vertices are
            // not inserted.
            if(continuingEdge == null) break;

            // The original edge is fully replaced by its halves in every face, so it is removed
            // before the next vertex splits the continuing piece.
            RemoveEdge(pEdgeToSplit);
            pEdgeToSplit = continuingEdge;
         }
      }

      #region removeUnnecessaryVertices
      /// <summary>
      /// Removes vertices that sit in the middle of a straight run: a vertex with exactly two
      /// collinear edges, whose two edges have exactly the same adjacent faces and, in each of
      /// those faces, lie in the same loop. In each such face the two coedges are replaced by one
      /// bridging coedge. Vertices are collected and removed from m_oVertices after the loop,
      /// because that set is being enumerated.
      /// </summary>
      public void RemoveUnnecessaryVertices() {
         HashSet<Vertex> verticesToRemove = new HashSet<Vertex>();

         foreach(Vertex vertex in m_oVertices) {

            List<Edge> edges =  vertex.GetColinearEdges(this);

            if(edges.Count == 2) {

               Edge first = edges[0];
               Edge second = edges[1];

               bool validCancel = true;

               Dictionary<PolyFace, PolyFace.EdgeIterator> adjacentFaceToIterator = new Dictionary<PolyFace, PolyFace.EdgeIterator>();

               // An iterator per face on the first edge, used to confirm below that the second
               // edge borders the same faces in the same loop.
               foreach(FaceAdjacency adjacency in first.AdjacentFaces) {
                  adjacentFaceToIterator.Add(adjacency.AdjacentFace, adjacency.AdjacentFace.GetEdgeIteratorFrom(first));
               }

               foreach(FaceAdjacency adjacency in second.AdjacentFaces) {

                  PolyFace face = adjacency.AdjacentFace;

                  // The second edge borders a face the first does not, so merging the two edges
                  // would change that face's shape.
                  if(!adjacentFaceToIterator.ContainsKey(face)) {
                     validCancel = false;
                     break;
                  }

                  if(adjacentFaceToIterator[face].List != face.GetEdgeIteratorFrom(second).List) {
                     validCancel = false;
                     break;
                  }

                  adjacentFaceToIterator.Remove(face);
               }

               // Faces left over border only the first edge, which also rules the vertex out.
               if(adjacentFaceToIterator.Count > 0) validCancel = false;

               if(validCancel) {

                  List<PolyFace> adjacentFaces = new List<PolyFace>(vertex.GetAdjacentFaces(this));

                  foreach(PolyFace face in adjacentFaces) {
                     // false keeps RemoveVertexFromFace from removing the vertex from m_oVertices
                     // while that set is being enumerated.
                     RemoveVertexFromFace(vertex, face, false);
                  }

                  // Copied because RemoveAdjacentEdge changes the adjacency this would otherwise
                  // enumerate.
                  List<Edge> adjacentEdges = new List<Edge>(vertex.GetAdjacentEdges(this));

                  foreach(Edge edge in adjacentEdges) {
                     Vertex otherVertex = edge.GetOtherVertex(vertex);
                     otherVertex.RemoveAdjacentEdge(this, edge);
                  }


                  verticesToRemove.Add(vertex);
               }
            }

         }

         foreach(Vertex vertexToRemove in verticesToRemove) {
            m_oVertices.Remove(vertexToRemove);
         }

      }

      /// <summary>
      /// Starts from the coedge that ends at pVertex, removes it and the coedge that begins at
      /// pVertex, and inserts one coedge that bridges the gap. For a loop A→V, V→B, B→C, the
      /// iterator then rests on B→C, and A→B is inserted before it.
      /// </summary>
      private void RemoveVertexFromFace(Vertex pVertex, PolyFace pFace, bool pRemoveIfNoAdjacency = true) {
         PolyFace.EdgeIterator iter = pFace.GetEdgeIteratorBefore(pVertex);
         Vertex beginningVertex = iter.Current.Start;

         iter.RemoveCurrentAndMoveNext(true);
         iter.RemoveCurrentAndMoveNext(true);

         // When nothing follows the two removed coedges, no bridge is inserted.
         if(iter.Current != null) {
            Vertex endingVertex = iter.Current.Start;

            iter.AddBeforeCurrent(GetCoEdge(beginningVertex, endingVertex));
         }

         if(pRemoveIfNoAdjacency && pVertex.GetAdjacentFaces(this).Count == 0) {
            m_oVertices.Remove(pVertex);
         }
      }
      #endregion

      /// <summary>
      /// Writes every vertex position once, in m_oVertices order, and maps each vertex's Index to
      /// its position slot. Each face's loops become lists of slots taken from coedge starts, and
      /// PlaneBuilder triangulates them with the face normal. The result is false when any face
      /// produced no triangles, but the other faces' triangles are still written. Both out lists
      /// are always created, even when there are no faces.
      /// </summary>
      public bool Triangulate(out List<BBVector3> pVertices, out List<int> pIndices) {
         pVertices = new List<BBVector3>();
         pIndices = new List<int>();

         bool didTriangulate = true;

         Dictionary<int, int> pIndexToPositionIndex = new Dictionary<int,int>();

         foreach(Vertex vertex in m_oVertices) {
            pIndexToPositionIndex[vertex.Index] = pVertices.Count;
            pVertices.Add(vertex.Position);
         }

         foreach(PolyFace face in m_oFaces) {

            List<List<int>> coEdgeIndexLoops = new List<List<int>>();

            foreach(LinkedList<CoEdge> coEdgeLoop in face.CoEdges) {
               List<int> newCoEdgeIndexLoop = new List<int>(coEdgeLoop.Count);
               foreach(CoEdge coEdge in coEdgeLoop) {
                  // Loop vertices that are not in m_oVertices are left out of the face's index
                  // loop rather than causing a failure.
                  if(pIndexToPositionIndex.ContainsKey(coEdge.Start.Index)) {
                     newCoEdgeIndexLoop.Add(pIndexToPositionIndex[coEdge.Start.Index]);
                  }
               }
               coEdgeIndexLoops.Add(newCoEdgeIndexLoop);
            }

            List<int> faceIndices = PlaneBuilder.Triangulate(pVertices, coEdgeIndexLoops, face.Plane.Normal, true, true);

            if(faceIndices.Count > 0) {
               pIndices.AddRange(faceIndices);
            } else {
               didTriangulate = false;
            }
         }

         return didTriangulate;
      }

      #region boolean operations
      /// <summary>
      /// Tests every face of pFirst against every face of pSecond by bounding box. An overlap
      /// (Intersects) or containment (Contains) appends the two faces next to each other, so the
      /// result has even length and holds pairs at i and i+1. A face appears once for each face it
      /// overlaps. Both faces also record each other as possible partners.
      /// </summary>
      private static List<PolyFace> FindPossibleIntersectingPolyFaces(Polyhedron pFirst, Polyhedron pSecond) {
         List<PolyFace> retval = new List<PolyFace>();
         foreach(PolyFace face0 in pFirst.m_oFaces) {
            foreach(PolyFace face1 in pSecond.m_oFaces) {
               ContainmentType intersectionType = BBBoundingBox.Contains(face0.BoundingBox, face1.BoundingBox);
               switch(intersectionType) {
                  case ContainmentType.Intersects:
                     retval.Add(face0);
                     retval.Add(face1);
                     face0.AddPossibleIntersectingFace(face1);
                     face1.AddPossibleIntersectingFace(face0);
                     break;
                  case ContainmentType.Contains:
                     retval.Add(face0);
                     retval.Add(face1);
                     face0.AddPossibleIntersectingFace(face1);
                     face1.AddPossibleIntersectingFace(face0);
                     break;
                  default:
                     break;
               }
            }
         }
         return retval;
      }

      /// <summary>
      /// Lists where pFace's coedges meet pSecond's plane. A crossing already stored on the edge
      /// for pSecond is reused, so both coedges of a shared edge refer to the same point. A coedge
      /// whose end lies on the plane adds nothing itself, because the next coedge, which starts
      /// there, reports that vertex. That way each on-plane vertex is recorded once per loop.
      /// </summary>
      private static List<CoEdgePlaneIntersection> FindCoEdgePlaneIntersections(PolyFace pFace, PolyFace pSecond) {
         List<CoEdgePlaneIntersection> coEdgeIntersections = new List<CoEdgePlaneIntersection>();

       
         BBVector3 intersection;
         CoEdgePlaneIntersection edgeIntersectionInfo;

         foreach(LinkedList<CoEdge> coEdgeLoop in pFace.CoEdges) {
            foreach(CoEdge coEdge in coEdgeLoop) {         
               
               if(coEdge.Edge.AlreadyIntersectedWithFace(pSecond, out edgeIntersectionInfo)) {
                  // A point crossing stored earlier is copied with the same vertex holder, so a
                  // vertex created later for it is seen through both coedges.
                  if(edgeIntersectionInfo.Vertex == null) {

                     coEdgeIntersections.Add(edgeIntersectionInfo.Create(coEdge));

                  } else if(edgeIntersectionInfo.Vertex != coEdge.End)  {
                     coEdgeIntersections.Add(edgeIntersectionInfo.Create(coEdge));
                  } else if(pSecond.Plane.IsPointOnPlane(coEdge.Start.Position, pSecond.Polyhedron.Context.Epsilon)) {
                     coEdgeIntersections.Add(new CoEdgePlaneIntersection(coEdge.Start, coEdge, pSecond));
                  }
               } else {
                  bool isStartOn = pSecond.Plane.IsPointOnPlane(coEdge.Start.Position, pSecond.Polyhedron.Context.Epsilon);
                  bool isEndOn = pSecond.Plane.IsPointOnPlane(coEdge.End.Position, pSecond.Polyhedron.Context.Epsilon);

                  if(isStartOn) {
                     coEdgeIntersections.Add(new CoEdgePlaneIntersection(coEdge.Start, coEdge, pSecond));
                  } else if(!isEndOn && coEdge.Edge.Intersect(pSecond.Plane, out intersection)) {
                     coEdgeIntersections.Add(new CoEdgePlaneIntersection(intersection, coEdge, pSecond));
                  } 
               }
            }
         }

         return coEdgeIntersections;
      }

      /// <summary>
      /// Finds the stretches of the two planes' common line that lie inside pFace. The line runs
      /// along -(n1 × n2), normalised. pFace's boundary crossings with pSecond's plane are sorted
      /// along that direction and then paired into entry and exit points.
      /// </summary>
      private static List<CoEdgePlaneIntersection> FindPointIntersections(PolyFace pFace, PolyFace pSecond) {
         BBVector3 dividingLineDirection = -BBVector3.Cross(pFace.Plane.Normal, pSecond.Plane.Normal).Normalized();


         List<CoEdgePlaneIntersection> firstCoEdgePlaneIntersections = Polyhedron.FindCoEdgePlaneIntersections(pFace, pSecond);

         if(firstCoEdgePlaneIntersections.Count == 0) return new List<CoEdgePlaneIntersection>{};

         Sort(ref firstCoEdgePlaneIntersections, dividingLineDirection);

         return Polyhedron.FindPointIntersections(firstCoEdgePlaneIntersections, pFace, pSecond, dividingLineDirection);
      }

      /// <summary>
      /// Walks the sorted crossings and emits consecutive pairs, each pair marking a stretch of the
      /// line inside pInFace. A vertex crossing is joined to the previous crossing when the face's
      /// area lies backward along the line, and to the next one when it lies forward; the test is a
      /// collinear incident edge or SplitsAreaEnclosingEdgePair. An edge crossing pairs with the
      /// next one only when its coedge runs from above pOutFace to below it. ConnectedToPrevious
      /// stops a crossing that was already paired forward from being paired backward again.
      /// </summary>
      private static List<CoEdgePlaneIntersection> FindPointIntersections(List<CoEdgePlaneIntersection> pFirstCoEdgePlaneIntersections, PolyFace pInFace, PolyFace pOutFace, BBVector3 pDividingLineDirection) {
         List<CoEdgePlaneIntersection> ret = new List<CoEdgePlaneIntersection>(pFirstCoEdgePlaneIntersections.Count);

         for(int i = 0; i < pFirstCoEdgePlaneIntersections.Count; i++) {

            CoEdgePlaneIntersection intersection = pFirstCoEdgePlaneIntersections[i];

            if(intersection.IsVertexIntersection) {

               if(!intersection.ConnectedToPrevious && i > 0) {                  

                  if(intersection.Vertex.IncidentEdgeIsColinear(pInFace.Polyhedron, -pDividingLineDirection, pInFace)) {

                     // The stretch from the previous crossing to this vertex lies inside the face,
                     // so the pair is emitted in line order.
                     ret.Add(pFirstCoEdgePlaneIntersections[i - 1]);
                     ret.Add(intersection);   
                     intersection.ConnectedToPrevious = true;
                  } else if(pInFace.SplitsAreaEnclosingEdgePair(intersection.Vertex, -pDividingLineDirection)) {            
                     ret.Add(pFirstCoEdgePlaneIntersections[i - 1]);
                     ret.Add(intersection);   
                     intersection.ConnectedToPrevious = true;
                  }

               }

               if(i < pFirstCoEdgePlaneIntersections.Count - 1 && pFirstCoEdgePlaneIntersections[i+1] != intersection) {
                  if(intersection.Vertex.IncidentEdgeIsColinear(pInFace.Polyhedron, pDividingLineDirection, pInFace)) {

                     ret.Add(intersection);   
                     ret.Add(pFirstCoEdgePlaneIntersections[i + 1]);

                     pFirstCoEdgePlaneIntersections[i+1].ConnectedToPrevious = true;

                     // A plain edge crossing used as an exit can't start another stretch, so it is
                     // skipped. A vertex crossing is not skipped, because it can also begin the
                     // next stretch.
                     if(!pFirstCoEdgePlaneIntersections[i+1].IsVertexIntersection) i++;
                  } else if(pInFace.SplitsAreaEnclosingEdgePair(intersection.Vertex, pDividingLineDirection)) {
                     ret.Add(intersection);   
                     ret.Add(pFirstCoEdgePlaneIntersections[i + 1]);

                     pFirstCoEdgePlaneIntersections[i+1].ConnectedToPrevious = true;

                     if(!pFirstCoEdgePlaneIntersections[i+1].IsVertexIntersection) i++;
                  }
               }
            } else {
                if(intersection.CoEdge.Start.IsAboveFace(pOutFace) && intersection.CoEdge.End.IsBelowFace(pOutFace)) {
                    if(i < pFirstCoEdgePlaneIntersections.Count - 1) {
                        ret.Add(intersection);
                        ret.Add(pFirstCoEdgePlaneIntersections[i + 1]);

                        pFirstCoEdgePlaneIntersections[i + 1].ConnectedToPrevious = true;

                        if(!pFirstCoEdgePlaneIntersections[i + 1].IsVertexIntersection) i++;
                    }
                }
            }
         }
         

         return ret;
      }

      /// <summary>
      /// Intersects two sorted lists of entry/exit pairs along one line and returns the pairs of
      /// the overlapping stretches. Each event flips its list's inside flag and is kept when the
      /// other list is inside. Ties are kept when both flags agree. With first = [0,4] and second =
      /// [2,6]: 0 enters first, 2 is kept because first is inside, 4 is kept because second is
      /// inside, and 6 adds nothing. The result is [2,4].
      /// </summary>
      private static List<CoEdgePlaneIntersection> FindPointIntersections(List<CoEdgePlaneIntersection> first, List<CoEdgePlaneIntersection> second, BBVector3 pDividingLineDirection) {
         if(first.Count == 0 || second.Count == 0) return new List<CoEdgePlaneIntersection>();

         List<CoEdgePlaneIntersection> ret = new List<CoEdgePlaneIntersection>(Math.Max(first.Count, second.Count));

         // Parameters are measured along one ray from the first list's first point, so both lists
         // share the same scale.
         BBRay ray = new BBRay(first[0].Point, pDividingLineDirection);

         bool firstInside = false;
         bool secondInside = false;

         int firstIndex = 0;
         int secondIndex = 0;

         // When either list is used up, the loop stops. For lists of whole pairs that list's
         // inside flag is then false, so the rest of the other list could add nothing.
         while(firstIndex < first.Count && secondIndex < second.Count) {                 
            double firstValue = ray.GetProjectedParameterValue(first[firstIndex].Point);
            double secondValue = ray.GetProjectedParameterValue(second[secondIndex].Point);

            if(firstValue < secondValue) {
               if(secondInside) {
                  ret.Add(first[firstIndex]);
               }

               firstInside = !firstInside;
               firstIndex++;
            } else if(firstValue > secondValue) {
               if(firstInside) {
                  ret.Add(second[secondIndex]);
               }

               secondInside = !secondInside;
               secondIndex++;
            } else {
               if((firstInside && secondInside) || (!firstInside && !secondInside)) {
                  ret.Add(first[firstIndex]);
               }

               firstInside = !firstInside;
               firstIndex++;
               secondInside = !secondInside;
               secondIndex++;
            }
         }

         return ret;
      }

      /// <summary>
      /// Cuts pSubtraction out of this solid in place and returns the points where face pairs'
      /// intersection segments begin and end. The steps run in a fixed order. Classifications are
      /// cleared, overlapping face pairs are processed one by one, ApplySplits cuts faces and
      /// spreads classifications, and ApplyDifference drops interior faces and copies in the other
      /// solid's interior ones.
      /// </summary>
      public List<BBVector3> Subtract(Polyhedron pSubtraction) {
         InitialPolyFaceProcessing();
         pSubtraction.InitialPolyFaceProcessing();

         List<BBVector3> intersections = new List<BBVector3>();

         List<PolyFace> possibleIntersections = Polyhedron.FindPossibleIntersectingPolyFaces(this, pSubtraction);
         // No overlapping boxes: nothing is cut and an empty list is returned, though all
         // classifications have been cleared.
         if(possibleIntersections.Count == 0) return intersections;
         // Count is read on every pass because HandleCoplaner can append new pairs, and those are
         // processed in the same loop.
         for(int i = 0; i < possibleIntersections.Count; i += 2) {

            PolyFace firstFace = possibleIntersections[i];
            PolyFace secondFace = possibleIntersections[i + 1];

            // Unlinked so the pair is not handed out again through
            // AddPossibleIntersectingFacesToList.
            firstFace.RemovePossibleIntersectingFace(secondFace);
            secondFace.RemovePossibleIntersectingFace(firstFace);


            // Vertex positions are snapped into each face's plane only while this pair is worked
            // on. They are restored at the end of the pass.
            firstFace.MoveVerticesIntoPlane();
            secondFace.MoveVerticesIntoPlane();

            if(firstFace.CoEdges.Count == 0 || secondFace.CoEdges.Count == 0) continue;

            // Splits edges of both faces where their boundaries cross or overlap, in both solids,
            // and returns the vertices at those places. The coplanar case uses them.
            HashSet<Vertex> instersectingVertices = FindIntersectingCoEdges(firstFace, secondFace);

            firstFace.ClearEmptyLoops();
            secondFace.ClearEmptyLoops();



            bool didArtificiallySplitCoPlanes = false;
            if(BBPlane.ArePlanesParallel(firstFace.Plane, secondFace.Plane, out didArtificiallySplitCoPlanes)) {
               HandleCoplaner(firstFace, secondFace, instersectingVertices, didArtificiallySplitCoPlanes, possibleIntersections);
            } else if(!(Math.Abs(BBVector3.Dot(firstFace.Plane.Normal, secondFace.Plane.Normal)) > 0.999999)) {


               List<CoEdgePlaneIntersection> yIntersections = FindPointIntersections(firstFace, secondFace);

               List<CoEdgePlaneIntersection> xIntersections = FindPointIntersections(secondFace, firstFace);

               // The second call measured along -(n2 × n1), the opposite direction, so reversing
               // puts both lists in the same order along divideDirection.
               xIntersections.Reverse();

               BBVector3 divideDirection = -BBVector3.Cross(firstFace.Plane.Normal, secondFace.Plane.Normal).Normalized();

               // Keeps only the stretches of the common line that lie inside both faces, so each
               // pair is a real segment of contact.
               List<CoEdgePlaneIntersection> intersected = FindPointIntersections(yIntersections, xIntersections, divideDirection);

               FindPolyFaceIntersectionTentativeClassifications(intersected, firstFace, secondFace, pSubtraction);

               foreach(CoEdgePlaneIntersection intersection in intersected) {
                  intersections.Add(intersection.Point);
               }
            }

            firstFace.ResetVertexPositions();
            secondFace.ResetVertexPositions();
         }

         // Faces are cut only after every pair has been handled, because all splits and
         // classifications must first be recorded on the edges and faces.
         ApplySplits(pSubtraction, possibleIntersections);

         ApplyDifference(this, pSubtraction);
         return intersections;
      }


      private void InitialPolyFaceProcessing() {
         foreach(PolyFace face in m_oFaces) {
            face.ClearClassification();
         }
      }

      /// <summary>
      /// Puts the two candidate outgoing coedges in order by BBVector3.AngleBetween from the
      /// incoming vector, measured about the source face's normal, largest angle first. Returns
      /// true when the source iterator's coedge has the larger angle, and HandleCoplaner then keeps
      /// following the source face.
      /// </summary>
      private bool AreFaceNormalsAligned(PolyFace.EdgeIterator pSrcIter, PolyFace.EdgeIterator pOtherIter, BBVector3 pIncomingVector) {
         PolyFace.EdgeIterator srcIter = pSrcIter;
         BBVector3 incomingVector = pIncomingVector;

         List<CoEdge> coEdges = new List<CoEdge>();
         coEdges.Add(srcIter.Current);
         coEdges.Add(pOtherIter.Current);
     
         coEdges.Sort((e, i) => Math.Sign(BBVector3.AngleBetween(incomingVector, i.Vector, srcIter.Face.Plane.Normal) - BBVector3.AngleBetween(incomingVector, e.Vector, srcIter.Face.Plane.Normal)));

         return coEdges[0] == srcIter.Current;
      }

      /// <summary>
      /// Handles a pair of faces in one plane. Without shared boundary vertices, it tests whether
      /// one face lies inside the other, and it does so only when the parallel test set the flag.
      /// With shared vertices, it traces the closed loops where the two areas overlap, moves them
      /// into new faces, splits the rest into connected pieces and sets tentative classifications
      /// across the traced edges.
      /// </summary>
      private void HandleCoplaner(PolyFace first, PolyFace second, HashSet<Vertex> intersectingVertices, bool pExpectingAdjacentFaceSplits, List<PolyFace> possibleIntersections) {

         
         if(intersectingVertices.Count == 0) {
            if(pExpectingAdjacentFaceSplits) {

               FaceContainment retVal = Polyhedron.FindFaceContainment(first, second);

               switch(retVal) {
                  case FaceContainment.FirstInSecond:
                     // First lies wholly inside second. A copy of first's loops becomes an
                     // interior face in second's solid. Second also gains those loops, and first
                     // is marked Ignore, so ApplyDifference removes it from this solid.
                     PolyFace newFace1 = new PolyFace(second.Polyhedron, second.Plane);
                     newFace1.CopyPossibleIntersectingFaces(second);
                     foreach(LinkedList<CoEdge> coEdgeLoop in first.CoEdges) {
                        newFace1.AddLoop(coEdgeLoop, true);
                     }
                     newFace1.Classify(PolyFace.Classification.Interior);
                     newFace1.ComputeBoundingBox(second.Polyhedron.Context.Epsilon);
                     // Added without cloning, so the new face shares its loop objects. Its
                     // candidate pairs are appended so Subtract's loop processes them.
                     second.Polyhedron.AddFace(newFace1, false);
                     newFace1.AddPossibleIntersectingFacesToList(possibleIntersections);

                     first.Classify(PolyFace.Classification.Interior);
                     foreach(LinkedList<CoEdge> coEdgeLoop in first.CoEdges) {
                        second.AddLoop(coEdgeLoop, true);
                     }
                     second.Classify(PolyFace.Classification.Exterior);
                     first.Ignore = true;
                     break;
                  case FaceContainment.SecondInFirst:
                     // The mirror case: second's loops become an interior face in first's solid,
                     // first gains them, and second is ignored.
                     PolyFace newFace2 = new PolyFace(first.Polyhedron, first.Plane);
                     newFace2.CopyPossibleIntersectingFaces(first);
                     foreach(LinkedList<CoEdge> coEdgeLoop in second.CoEdges) {
                        newFace2.AddLoop(coEdgeLoop, true);
                     }
                     newFace2.Classify(PolyFace.Classification.Interior);
                     newFace2.ComputeBoundingBox(first.Polyhedron.Context.Epsilon);
                     first.Polyhedron.AddFace(newFace2, false);
                     newFace2.AddPossibleIntersectingFacesToList(possibleIntersections);

                     second.Classify(PolyFace.Classification.Interior);
                     foreach(LinkedList<CoEdge> coEdgeLoop in second.CoEdges) {
                        first.AddLoop(coEdgeLoop, true);
                     }
                     first.Classify(PolyFace.Classification.Exterior);
                     second.Ignore = true;
                     break;
                  default:
                     break;
               }


            } 
         } else {

            // Without the flag, second's winding is reversed for the tracing and reversed back
            // once the loops are found.
            if(!pExpectingAdjacentFaceSplits) second.Reverse();


            List<LinkedList<CoEdge>> subractedLoops = new List<LinkedList<CoEdge>>();

         
            while(intersectingVertices.Count > 0) {
               Vertex startVertex = intersectingVertices.First();
               PolyFace.EdgeIterator firstIterator = first.GetEdgeIteratorFrom(startVertex);
               PolyFace.EdgeIterator secondIterator = second.GetEdgeIteratorFrom(startVertex);

               // Skips a vertex where either face has no coedge starting there, or where neither
               // face's outgoing coedge enters the other face's area.
               if(firstIterator == null || secondIterator == null ||
                  !(first.SplitsAreaEnclosingEdgePair(firstIterator.Current.Start, secondIterator.Current.Vector, firstIterator.List, true) ||
                    second.SplitsAreaEnclosingEdgePair(secondIterator.Current.Start, firstIterator.Current.Vector, secondIterator.List, true)    )) {
                  intersectingVertices.Remove(startVertex);
                  continue;
               }

               PolyFace.EdgeIterator checkSecond = second.GetEdgeIteratorFrom(firstIterator.Current.End);
               PolyFace.EdgeIterator checkFirst = first.GetEdgeIteratorFrom(secondIterator.Current.End);

               // Skips a vertex where the other face's boundary comes straight back to it in one
               // step without entering this face's area, so no loop can start there.
               if(checkSecond != null && checkSecond.Current.End == startVertex && !first.SplitsAreaEnclosingEdgePair(startVertex, secondIterator.Current.Vector) ||
                  checkFirst != null && checkFirst.Current.End == startVertex && !second.SplitsAreaEnclosingEdgePair(startVertex, firstIterator.Current.Vector)) 
               {
                  intersectingVertices.Remove(startVertex);
                  continue;
               }

               PolyFace.EdgeIterator srcIterator = null;
               PolyFace.EdgeIterator otherIterator = null;


               // The coedge arriving at the start vertex in first supplies the incoming direction
               // for choosing which face to follow.
               BBVector3 dir = firstIterator.CircularPrevious.Value.Vector;
               bool aligned = AreFaceNormalsAligned(firstIterator, secondIterator, dir);

               if(aligned) {
                  srcIterator = firstIterator;
                  otherIterator = secondIterator;
               } else {
                  srcIterator = secondIterator;
                  otherIterator = firstIterator;
               }

               LinkedList<CoEdge> foundCoEdgeLoop = new LinkedList<CoEdge>();
               // Follows one closed loop of the overlap. Each step moves the current source coedge
               // into the new loop. A coedge present in both faces is removed from both. Otherwise
               // the other face gets a reversed copy of the coedge inserted, so its boundary stays
               // closed. At another intersecting vertex the face to follow is chosen again.
               do {
                  firstIterator = first.GetEdgeIteratorFrom(srcIterator.Current.End);
                  secondIterator = second.GetEdgeIteratorFrom(srcIterator.Current.End);
                  dir = srcIterator.Current.Vector;

                  // Visited vertices are removed so the outer loop doesn't start a second trace
                  // from them.
                  intersectingVertices.Remove(srcIterator.Current.Start);

                  if(srcIterator.Current.Start == otherIterator.Current.Start && srcIterator.Current.End == otherIterator.Current.End) {
                     foundCoEdgeLoop.AddLast(srcIterator.Current);
                     srcIterator.RemoveCurrentAndMoveNext(true);
                     otherIterator.RemoveCurrentAndMoveNext(true);
                  } else {   
                     foundCoEdgeLoop.AddLast(srcIterator.Current);
                     otherIterator.AddBeforeCurrent(otherIterator.Face.Polyhedron.GetCoEdge(srcIterator.Current.End, srcIterator.Current.Start));
                     srcIterator.RemoveCurrentAndMoveNext(true);
                     otherIterator.MovePrevious();
                  }
               
                  if(srcIterator.Current != null && intersectingVertices.Contains(srcIterator.Current.Start)) {
                     aligned = AreFaceNormalsAligned(firstIterator, secondIterator, dir);

                     if(aligned) {
                        srcIterator = firstIterator;
                        otherIterator = secondIterator;
                     } else {
                        srcIterator = secondIterator;
                        otherIterator = firstIterator;
                     }
                  }
                
               } while(foundCoEdgeLoop.Last.Value.End != foundCoEdgeLoop.First.Value.Start);


               subractedLoops.Add(foundCoEdgeLoop);
            }

            if(!pExpectingAdjacentFaceSplits) second.Reverse();

            
            // No overlap loop was found. Only edges the two faces share are used, and each face is
            // classified by whether the other face's coedge splits the volume in the in-plane
            // direction perpendicular to the edge.
            if(subractedLoops.Count == 0) {
               foreach(LinkedList<CoEdge> coEdges in first.CoEdges) {
                  foreach(CoEdge coEdge in coEdges) {

                     CoEdge otherCoEdge;
                     if(pExpectingAdjacentFaceSplits) {
                        // With the flag set the other face runs the shared edge the opposite way;
                        // without it, the same way, because second was reversed during tracing.
                        otherCoEdge = second.FindCoEdge(coEdge.End, coEdge.Start);
                     } else {
                        otherCoEdge = second.FindCoEdge(coEdge.Start, coEdge.End);
                     }

                     if(otherCoEdge != null) {
                        
                        BBVector3 direction = BBVector3.Cross(first.Plane.Normal, coEdge.Vector).Normalized();

                        if(otherCoEdge.SplitsVolumeEnclosingPair(direction)) {
                           first.TentativeClassify(PolyFace.Classification.Interior);
                        } else {
                           first.TentativeClassify(PolyFace.Classification.Exterior);
                        }

                        direction = BBVector3.Cross(second.Plane.Normal, otherCoEdge.Vector).Normalized();

                        if(coEdge.SplitsVolumeEnclosingPair(direction)) {
                           second.TentativeClassify(PolyFace.Classification.Interior);
                        } else {
                           second.TentativeClassify(PolyFace.Classification.Exterior);
                        }


                     }
                  }
               }
              
               return;
            }
            
            // Seeded with the original faces; SplitToContinuousAreas adds the pieces each face
            // splits into.
            HashSet<PolyFace> firstPolyFaces = new HashSet<PolyFace>(new [] { first });
            HashSet<PolyFace> secondPolyFaces = new HashSet<PolyFace>(new [] { second });



            first.ClearTentativeClassification();
            second.ClearTentativeClassification();
            first.ClearEmptyLoops();
            second.ClearEmptyLoops();

            first.SplitToContinuousAreas(possibleIntersections, firstPolyFaces);
            second.SplitToContinuousAreas(possibleIntersections, secondPolyFaces);

            // Both new faces get Interior when the flag is set and Exterior otherwise.
            PolyFace.Classification classification = pExpectingAdjacentFaceSplits ? PolyFace.Classification.Interior : PolyFace.Classification.Exterior;

            PolyFace faceFromFirst = new PolyFace(first.Polyhedron, first.Plane);
            faceFromFirst.CopyPossibleIntersectingFaces(first);

            foreach(LinkedList<CoEdge> coEdgeLoop in subractedLoops) {
               faceFromFirst.AddLoop(coEdgeLoop, true);
            }

            faceFromFirst.Classify(classification);
            faceFromFirst.ComputeBoundingBox(second.Polyhedron.Context.Epsilon);
            first.Polyhedron.AddFace(faceFromFirst, false);
            first.AddPossibleIntersectingFacesToList(possibleIntersections);



            PolyFace faceFromSecond = new PolyFace(second.Polyhedron, second.Plane);
            faceFromSecond.CopyPossibleIntersectingFaces(second);

            foreach(LinkedList<CoEdge> coEdgeLoop in subractedLoops) {
               if(pExpectingAdjacentFaceSplits) {
                  faceFromSecond.AddLoop(coEdgeLoop, true);
               } else {
                  // Without the flag, second's face needs the opposite winding, so reversed copies
                  // of the loops are added instead of the shared ones.
                  faceFromSecond.AddLoopReversedCloned(coEdgeLoop);
               }
            }

            faceFromSecond.Classify(classification);
            // Ignored so ApplyDifference does not copy it into the first solid, which already has
            // faceFromFirst over the same area.
            faceFromSecond.Ignore = true;
            faceFromSecond.ComputeBoundingBox(second.Polyhedron.Context.Epsilon);
            second.Polyhedron.AddFace(faceFromSecond, false);

            first.AddPossibleIntersectingFacesToList(possibleIntersections);




            // For each traced coedge, finds the piece of first, or failing that of second, across
            // the edge and classifies it by the matching new face's volume test.
            foreach(LinkedList<CoEdge> coEdges in subractedLoops) {
               foreach(CoEdge coEdge in coEdges) {
                  PolyFace comparisonFaceFromFirst;
                  CoEdge otherCoEdge = FindCoEdgeFromPolyFaces(firstPolyFaces, coEdge.End, coEdge.Start, out comparisonFaceFromFirst);   
                  CoEdge faceFromSecondCoEdge = faceFromSecond.FindCoEdge(coEdge.End, coEdge.Start);

                  if(otherCoEdge != null && faceFromSecondCoEdge != null) {
                     BBVector3 direction = BBVector3.Cross(comparisonFaceFromFirst.Plane.Normal, otherCoEdge.Vector).Normalized();

                     if(faceFromSecondCoEdge.SplitsVolumeEnclosingPair(direction)) {
                        comparisonFaceFromFirst.TentativeClassify(PolyFace.Classification.Interior);
                     } else {
                        comparisonFaceFromFirst.TentativeClassify(PolyFace.Classification.Exterior);
                     }
                  } else {
                     otherCoEdge = pExpectingAdjacentFaceSplits ? FindCoEdgeFromPolyFaces(secondPolyFaces, coEdge.End, coEdge.Start, out comparisonFaceFromFirst) : FindCoEdgeFromPolyFaces(secondPolyFaces, coEdge.Start, coEdge.End, out comparisonFaceFromFirst);   
                     CoEdge faceFromFirstCoEdge = pExpectingAdjacentFaceSplits ? faceFromFirst.FindCoEdge(coEdge.End, coEdge.Start) : faceFromFirst.FindCoEdge(coEdge.Start, coEdge.End);

                     if(otherCoEdge != null && faceFromFirstCoEdge != null) {

                        BBVector3 direction = BBVector3.Cross(comparisonFaceFromFirst.Plane.Normal, otherCoEdge.Vector).Normalized();

                        if(faceFromFirstCoEdge.SplitsVolumeEnclosingPair(direction)) {
                           comparisonFaceFromFirst.TentativeClassify(PolyFace.Classification.Interior);
                        } else {
                           comparisonFaceFromFirst.TentativeClassify(PolyFace.Classification.Exterior);
                        }
                     }
                  }
               }
            }

            // A face whose loops were all moved out during tracing is dropped from its solid.
            if(first.CoEdges.Count == 0) first.Polyhedron.RemoveFace(first);
            if(second.CoEdges.Count == 0) second.Polyhedron.RemoveFace(second);
         }
         
      }


      /// <summary>
      /// Returns the first face in the set that has a coedge pStart→pEnd. When none is found,
      /// pPolyFace still holds the last face checked, and it is null only for an empty set.
      /// </summary>
      private CoEdge FindCoEdgeFromPolyFaces(HashSet<PolyFace> pPolyFaces, Vertex pStart, Vertex pEnd, out PolyFace pPolyFace) {
         pPolyFace = null;
         foreach(PolyFace face in pPolyFaces) {
            pPolyFace = face;
            CoEdge coEdge = face.FindCoEdge(pStart, pEnd);

            if(coEdge != null) return coEdge;
         }

         return null;
      }

      /// <summary>
      /// Runs a test segment from first's first vertex to second's first vertex and collects where
      /// it crosses either face's boundary, sorted along the segment. At the first neighbouring
      /// pair of crossings that belong to different faces, it tests whether the area lies forward
      /// of the first crossing and backward of the second. The two answers pick SecondInFirst,
      /// FirstInSecond or DoNotIntersect. With no such pair it returns DoNotIntersect, and
      /// DoNotIntersectInIn is never returned here.
      /// </summary>
      private static FaceContainment FindFaceContainment(PolyFace pFirst, PolyFace pSecond) {

         List<CoEdgePlaneIntersection> containmentCoEdgePlaneIntersections = new List<CoEdgePlaneIntersection>();

         /* pick any edge to get the offset */
         Vertex first = pFirst.CoEdges.First.Value.First.Value.Start;
         Vertex second = pSecond.CoEdges.First.Value.First.Value.Start;

         pFirst.IntersectWithTestEdge(first, second, ref containmentCoEdgePlaneIntersections);
         pSecond.IntersectWithTestEdge(first, second, ref containmentCoEdgePlaneIntersections);


         BBVector3 direction = second.Position - first.Position;
         Polyhedron.Sort(ref containmentCoEdgePlaneIntersections, direction);

         for(int i = 0; i < containmentCoEdgePlaneIntersections.Count - 1; i++) {
            CoEdgePlaneIntersection intersection0 = containmentCoEdgePlaneIntersections[i];
            CoEdgePlaneIntersection intersection1 = containmentCoEdgePlaneIntersections[i+1];

            if(intersection0.IntersectingFace != intersection1.IntersectingFace) {

               bool intersected0 = false;
               bool intersected1 = false;

               if(intersection0.IsVertexIntersection) {
                  intersected0 = intersection0.IntersectingFace.SplitsAreaEnclosingEdgePair(intersection0.Vertex, direction);
               } else {
                  // For a plain edge crossing, the sign of (coedge × direction) · normal tells on
                  // which side of the boundary the segment continues.
                  intersected0 = BBVector3.Dot(BBVector3.Cross(intersection0.CoEdge.Vector, direction), pFirst.Plane.Normal) > 0;
               }

               if(intersection1.IsVertexIntersection) {
                  intersected1 = intersection1.IntersectingFace.SplitsAreaEnclosingEdgePair(intersection1.Vertex, -direction);
               } else {
                  intersected1 = BBVector3.Dot(BBVector3.Cross(intersection1.CoEdge.Vector, direction), pFirst.Plane.Normal) < 0;
               }

               if(intersected0 && intersected1) { 
                  return FaceContainment.DoNotIntersect;
               } else if(intersected0 && !intersected1) {
                  return FaceContainment.SecondInFirst;
              } else if(!intersected0 && intersected1) {
                  return FaceContainment.FirstInSecond;
               } else {
                  return FaceContainment.DoNotIntersect;
               }
            }
         }

         return FaceContainment.DoNotIntersect;
      }

   
      /// <summary>
      /// Checks every coedge of pFace against every coedge of pSecond, loop by loop, and lets
      /// HandleCoEdgeIntersection split both at crossings. Before each check both iterators step
      /// back one node, and afterwards they step forward again. If the current coedge was replaced
      /// by split pieces, iteration then resumes at the first piece instead of at a removed node.
      /// </summary>
      private HashSet<Vertex> FindIntersectingCoEdges(PolyFace pFace, PolyFace pSecond) {
         
         HashSet<Vertex> intersectingVertices = new HashSet<Vertex>();

         foreach(LinkedList<CoEdge> coEdges in pFace.CoEdges) {
            foreach(LinkedList<CoEdge> otherCoEdges in pSecond.CoEdges) {
               PolyFace.EdgeIterator iter0 = new PolyFace.EdgeIterator(coEdges.First, pFace);

               while(iter0.Current != null) {
                  PolyFace.EdgeIterator iter1 = new PolyFace.EdgeIterator(otherCoEdges.First, pSecond);

                  while(iter1.Current != null) {
                     Edge edge0 = iter0.Current.Edge;
                     Edge edge1 = iter1.Current.Edge;
                     iter0 = new PolyFace.EdgeIterator(iter0.CircularPrevious, pFace);
                     iter1 = new PolyFace.EdgeIterator(iter1.CircularPrevious, pSecond);

                     HandleCoEdgeIntersection(edge0, edge1, intersectingVertices);

                     iter0 = new PolyFace.EdgeIterator(iter0.CircularNext, pFace);
                     iter1 = new PolyFace.EdgeIterator(iter1.CircularNext, pSecond);
                     // The terminator ends the inner walk when it comes back round to the loop's
                     // first node.
                     iter1.SetTerminator(otherCoEdges.First);
                     iter1.MoveNext();
                  }

                  iter0.SetTerminator(coEdges.First);
                  iter0.MoveNext();
               }
            }
         }

         return intersectingVertices;
      }

      /// <summary>
      /// For collinear edges, each edge is split at those endpoints of the other that project
      /// strictly between its own ends (parameter in (0,1)), in both solids. For example, a value
      /// of 0.25 splits, while 0 or 1.2 do not. Otherwise the crossing point within epsilon is
      /// used. An existing vertex near it on either edge is reused, or a new one is created, and
      /// both edges are split there. Every vertex used is added to pVertices.
      /// </summary>
      private void HandleCoEdgeIntersection(Edge pFirst, Edge pSecond, HashSet<Vertex> pVertices) {
  
         if(pFirst.IsColinear(pSecond)) {
            
            List<Vertex> vertexSplittings = new List<Vertex>(2);
            double startValue = pFirst.Ray.GetProjectedParameterValue(pSecond.Start.Position);
            double endValue = pFirst.Ray.GetProjectedParameterValue(pSecond.End.Position);

            if(startValue > 0 && startValue < 1) vertexSplittings.Add(pSecond.Start);
            if(endValue > 0 && endValue < 1) vertexSplittings.Add(pSecond.End);

            foreach(Vertex vertex in vertexSplittings) { pVertices.Add(vertex); }

            SplitEdge(pFirst, vertexSplittings);


            vertexSplittings = new List<Vertex>(2);
            // Projected onto pSecond's ray as well, since pSecond may need splitting at pFirst's
            // endpoints.
            startValue = pSecond.Ray.GetProjectedParameterValue(pFirst.Start.Position);
            endValue = pSecond.Ray.GetProjectedParameterValue(pFirst.End.Position);

            if(startValue > 0 && startValue < 1) vertexSplittings.Add(pFirst.Start);
            if(endValue > 0 && endValue < 1) vertexSplittings.Add(pFirst.End);
            foreach(Vertex vertex in vertexSplittings) { pVertices.Add(vertex); }

            pSecond.Polyhedron.SplitEdge(pSecond, vertexSplittings);
         } else {
            BBVector3 intersectionPoint;
            if(pFirst.Intersect(pSecond, m_oContext.Epsilon, out intersectionPoint)) {
               
               // Reusing a vertex within epsilon keeps both solids on one shared vertex instead of
               // two almost equal ones.
               Vertex vertexSplit = pFirst.GetVertex(intersectionPoint, m_oContext.Epsilon);
               if(vertexSplit == null) vertexSplit = pSecond.GetVertex(intersectionPoint, m_oContext.Epsilon);

               if(vertexSplit == null) vertexSplit = CreateVertex(intersectionPoint);

               pVertices.Add(vertexSplit);

               List<Vertex> vertexSplitting = new List<Vertex>(1);
               vertexSplitting.Add(vertexSplit);

               SplitEdge(pFirst, vertexSplitting);
               pSecond.Polyhedron.SplitEdge(pSecond, vertexSplitting);
            }
         }
       }

      
      /// <summary>
      /// Removes from pFirst every face marked interior or Ignore, then adds clones of pSecond's
      /// faces that are interior and not ignored.
      /// </summary>
      private static void ApplyDifference(Polyhedron pFirst, Polyhedron pSecond) {

         HashSet<PolyFace> polyFacesToRemove = new HashSet<PolyFace>();
         foreach(PolyFace face in pFirst.m_oFaces) {
            if(face.IsInterior || face.Ignore) {
               polyFacesToRemove.Add(face);
            }
         }

         foreach(PolyFace face in polyFacesToRemove) {
            pFirst.RemoveFace(face);
         }

         foreach(PolyFace face in pSecond.m_oFaces) {
            if(face.IsInterior && !face.Ignore) pFirst.AddFace(face);
         }
      }

      /// <summary>
      /// By default the face is cloned for this solid and its box recomputed. With pDoClone false
      /// the same object is added and its box is left as it is, so callers compute it first.
      /// </summary>
      public void AddFace(PolyFace pFace, bool pDoClone = true) {
         if(pDoClone) {
            PolyFace clone = pFace.Clone(this);
            clone.ComputeBoundingBox(m_oContext.Epsilon);
            m_oFaces.Add(clone);
         } else {
            m_oFaces.Add(pFace);
         }
      }

      /// <summary>
      /// The order matters. Edges are split at recorded crossings in both solids first, so segment
      /// endpoints exist as vertices, then faces are cut along their segments, and only then are
      /// tentative classifications applied and spread to neighbours.
      /// </summary>
      private void ApplySplits(Polyhedron pSecondPoly, List<PolyFace> pPossibleIntersections) {
         SeparateAdjacentCoEdges();
         pSecondPoly.SeparateAdjacentCoEdges();
         ResetPolyFaces(pPossibleIntersections);
         pSecondPoly.ResetPolyFaces(pPossibleIntersections);

         foreach(PolyFace face in m_oFaces) {
            face.ApplyTentativeClassification();   
         }

         foreach(PolyFace face in pSecondPoly.m_oFaces) {
            face.ApplyTentativeClassification();
         }

         ResetPolyFaceIntersection();
         pSecondPoly.ResetPolyFaceIntersection();
      }


      private void ResetPolyFaceIntersection() {
         foreach(PolyFace face in m_oFaces) {
            face.SpreadClassification();
         }
      }

      /// <summary>
      /// Iterates a snapshot because splitting can add faces. Pieces gathered in newPolyFaces join
      /// m_oFaces after the loop, without cloning.
      /// </summary>
      private void ResetPolyFaces(List<PolyFace> pPossibleIntersections) {
         HashSet<PolyFace> newPolyFaces = new HashSet<PolyFace>();


         foreach(PolyFace face in m_oFaces.ToList()) {
            face.SplitAcrossIntersections(newPolyFaces);
            face.ClearEmptyLoops();

            HashSet<PolyFace> visited = new HashSet<PolyFace>();

            face.SplitToContinuousAreas(pPossibleIntersections, visited);
         }

         foreach(PolyFace face in newPolyFaces) {
            AddFace(face, false);
         }
      }


      /// <summary>
      /// Splits each edge that has stored plane crossings at all of them at once. A crossing known
      /// only as a point gets a new vertex, stored through OverrideVertex, so every crossing record
      /// sharing that holder sees the same vertex. The HashSet merges crossings that resolve to one
      /// vertex.
      /// </summary>
      private void SeparateAdjacentCoEdges() {
         List<Edge> edgesThatNeedSeparation = new List<Edge>(m_oEdges.Count);
         foreach(Edge edge in m_oEdges.Values) {
            if(edge.Intersections.Count() > 0) { 
               edgesThatNeedSeparation.Add(edge);
            }
         }

         
         foreach(Edge edge in edgesThatNeedSeparation) {
            HashSet<Vertex> vertexSplittings = new HashSet<Vertex>();

            foreach(CoEdgePlaneIntersection intersection in edge.Intersections) {
               if(intersection.Vertex != null) {
                  vertexSplittings.Add(intersection.Vertex);
               } else {
                  Vertex createdVertex = CreateVertex(intersection.Point);
                  intersection.OverrideVertex(createdVertex);
                  vertexSplittings.Add(createdVertex);

              }
            }

            SplitEdge(edge, vertexSplittings.ToList());
         }
      }

      /// <summary>
      /// Creates the vertex through the shared Context and registers it in this solid only; callers
      /// add it to another solid themselves when needed.
      /// </summary>
      protected virtual Vertex CreateVertex(BBVector3 pPosition) {
          Vertex ret = m_oContext.CreateVertex(pPosition);
          m_oVertices.Add(ret);
          return ret;
      }

      /// <summary>
      /// Handles each consecutive pair of crossings as one segment. Missing vertices are created,
      /// and are also added to pSecondPolyhedron when one is given. Each segment that is not
      /// degenerate is recorded on the crossed edges. When a face already has a coedge along the
      /// segment, the other face gets the segment as an intersection boundary on each side where
      /// that coedge splits the volume, and tentative classifications are set. When neither face
      /// has one, the segment goes to both faces, in opposite directions.
      /// </summary>
      private void FindPolyFaceIntersectionTentativeClassifications(List<CoEdgePlaneIntersection> pIntersections, PolyFace pFace, PolyFace pSecond, Polyhedron pSecondPolyhedron) {
         for(int i = 0; i < pIntersections.Count; i+=2) {
            CoEdgePlaneIntersection first = pIntersections[i];
            CoEdgePlaneIntersection second = pIntersections[i+1];

            if(first.Vertex == null) {
               first.OverrideVertex(CreateVertex(first.Point));
               if(pSecondPolyhedron != null) pSecondPolyhedron.m_oVertices.Add(first.Vertex);
            }

            if(second.Vertex == null) {
               second.OverrideVertex(CreateVertex(second.Point));
               if(pSecondPolyhedron != null) pSecondPolyhedron.m_oVertices.Add(second.Vertex);
            }

            // A segment whose ends are one vertex has no length, so it is skipped.
            if(first.Vertex != second.Vertex) {
               first.CoEdge.Edge.AddFaceIntersection(first.IntersectingFace, first);
               second.CoEdge.Edge.AddFaceIntersection(second.IntersectingFace, second);

               bool isSplitting = false;

               CoEdge pFaceCoEdge = null;

               pFaceCoEdge = pFace.FindCoEdge(first.Vertex, second.Vertex);
               if(pFaceCoEdge == null) pFaceCoEdge = pFace.FindCoEdge(second.Vertex, first.Vertex);

               CoEdge pSecondCoEdge = pSecond.FindCoEdge(first.Vertex, second.Vertex);
               if(pSecondCoEdge == null) pSecondCoEdge = pSecond.FindCoEdge(second.Vertex, first.Vertex);

               bool faceCoEdgeExists = false;
               bool faceEqualsOrder = false;

               // faceEqualsOrder is true when both faces run the segment in the same direction,
               // and it limits which of the two sides is tried below.
               if(pFaceCoEdge != null && pSecondCoEdge != null) {
                  faceCoEdgeExists = true;
                  faceEqualsOrder = pFaceCoEdge.Start == pSecondCoEdge.Start;
               }
               

               if(pFaceCoEdge != null && pSecondCoEdge == null) {
                  // n × edge gives the in-plane direction across the coedge. A negative dot with
                  // the other plane's normal means that side lies behind the other face, so the
                  // face is classified Interior.
                  BBVector3 direction = BBVector3.Cross(pFace.Plane.Normal, pFaceCoEdge.Vector);

                  if(BBVector3.Dot(direction, pSecond.Plane.Normal) < 0) {
                     pFace.TentativeClassify(PolyFace.Classification.Interior);
                  } else {
                     pFace.TentativeClassify(PolyFace.Classification.Exterior);
                  }
               }

               if(pSecondCoEdge != null && pFaceCoEdge == null) {
                  BBVector3 direction = BBVector3.Cross(pSecond.Plane.Normal, pSecondCoEdge.Vector);

                  if(BBVector3.Dot(direction, pFace.Plane.Normal) < 0) {
                     pSecond.TentativeClassify(PolyFace.Classification.Interior);
                  } else {
                     pSecond.TentativeClassify(PolyFace.Classification.Exterior);
                  }
               }


               if(pFaceCoEdge != null) {
                  isSplitting = true;
                  BBVector3 direction = BBVector3.Cross(pSecond.Plane.Normal, pFaceCoEdge.Vector);
                  // When both faces hold the segment, only the side matching their relative order
                  // is tried; when only one does, both sides are tried.
                  if(!faceCoEdgeExists || (faceCoEdgeExists && faceEqualsOrder)) {
                     if(pFaceCoEdge.SplitsVolumeEnclosingPair(direction)) {
                        pSecond.AddIntersectionSegment(pFaceCoEdge.End, pFaceCoEdge.Start);
                        pSecond.TentativeClassify(PolyFace.Classification.Interior);  
                     } else {
                        pSecond.TentativeClassify(PolyFace.Classification.Exterior);           
                     }
                  }
 
                  // maintain order
                  direction = -direction;
                  if(!faceCoEdgeExists || (faceCoEdgeExists && !faceEqualsOrder)) {
                     if(pFaceCoEdge.SplitsVolumeEnclosingPair(direction)) {
                        pSecond.AddIntersectionSegment(pFaceCoEdge.Start, pFaceCoEdge.End);

                        pSecond.TentativeClassify(PolyFace.Classification.Interior);  
                     } else {
                        pSecond.TentativeClassify(PolyFace.Classification.Exterior);           
                     }
                  }
               }

               if(pSecondCoEdge != null) {
                  isSplitting = true;
                  BBVector3 direction = BBVector3.Cross(pFace.Plane.Normal, pSecondCoEdge.Vector);
                  if(!faceCoEdgeExists ||  (faceCoEdgeExists && faceEqualsOrder)) {
                     if(pSecondCoEdge.SplitsVolumeEnclosingPair(direction)) {

                        
                        pFace.AddIntersectionSegment(pSecondCoEdge.End, pSecondCoEdge.Start);


                        pFace.TentativeClassify(PolyFace.Classification.Interior);  
                     } else {
                        pFace.TentativeClassify(PolyFace.Classification.Exterior);           
                     }
                  }
                  // maintain order
                  direction = -direction;
                  if(!faceCoEdgeExists || (faceCoEdgeExists && !faceEqualsOrder)) {
                     if(pSecondCoEdge.SplitsVolumeEnclosingPair(direction)) {

                     


                        pFace.AddIntersectionSegment(pSecondCoEdge.Start, pSecondCoEdge.End);

    
                        pFace.TentativeClassify(PolyFace.Classification.Interior);  
                     } else {
                        pFace.TentativeClassify(PolyFace.Classification.Exterior);           
                     }
                  }               
               }

               // Neither face has an edge along the segment, so it is added to both faces, in
               // opposite directions, as an intersection boundary.
               if(!isSplitting) {
                  pFace.AddIntersectionSegment(first.Vertex, second.Vertex);
                  pSecond.AddIntersectionSegment(second.Vertex, first.Vertex);
               }
            }
         }
      }

      internal void AddVertex(Vertex pVertex) { m_oVertices.Add(pVertex); }

      /// <summary>
      /// Recomputes each face's box with the context epsilon, then widens m_oBB component by
      /// component to take in each one.
      /// </summary>
      internal void UpdateBoundingBox() {
         m_oBB = default(BBBoundingBox);
         foreach(PolyFace face in m_oFaces) {
            face.ComputeBoundingBox(m_oContext.Epsilon);
            if(face.BoundingBox.Minimum.X < m_oBB.Minimum.X) m_oBB.Minimum.X = face.BoundingBox.Minimum.X;
            if(face.BoundingBox.Minimum.Y < m_oBB.Minimum.Y) m_oBB.Minimum.Y = face.BoundingBox.Minimum.Y;
            if(face.BoundingBox.Minimum.Z < m_oBB.Minimum.Z) m_oBB.Minimum.Z = face.BoundingBox.Minimum.Z;

            if(face.BoundingBox.Maximum.X > m_oBB.Maximum.X) m_oBB.Maximum.X = face.BoundingBox.Maximum.X;
            if(face.BoundingBox.Maximum.Y > m_oBB.Maximum.Y) m_oBB.Maximum.Y = face.BoundingBox.Maximum.Y;
            if(face.BoundingBox.Maximum.Z > m_oBB.Maximum.Z) m_oBB.Maximum.Z = face.BoundingBox.Maximum.Z;
         }
      }

      /// <summary>
      /// Sorts along the axis where pDirection has its largest component, ascending when that
      /// component is positive and descending when negative. For (0.2, -0.9, 0.1), Y dominates and
      /// is negative, so points are sorted by descending Y. Ties favour X, then Y. A zero vector
      /// takes the X branch and leaves the list unsorted.
      /// </summary>
      internal static void Sort(ref List<CoEdgePlaneIntersection> pVertices, BBVector3 pDirection) {
         double absX = Math.Abs(pDirection.X);
         double absY = Math.Abs(pDirection.Y);
         double absZ = Math.Abs(pDirection.Z);

         if(absX >= absY && absX >= absZ) {
            if(pDirection.X > 0) {
               pVertices.Sort(OrderXForward);
            } else if(pDirection.X < 0) {
               pVertices.Sort(OrderXReverse);
            }
         } else if(absY >= absX && absY >= absZ) {
            if(pDirection.Y > 0) {
               pVertices.Sort(OrderYForward);
            } else if(pDirection.Y < 0) {
               pVertices.Sort(OrderYReverse);
            }
         } else {
            if(pDirection.Z > 0) {
               pVertices.Sort(OrderZForward);
            } else {
               pVertices.Sort(OrderZReverse);
            }
         }
      }

      internal void RemoveDegenerateEdges() {
         // Iterates a copy because RemoveEdge changes m_oEdges. Edges that keep distinct ends get
         // their ray recomputed, since their vertices may have moved.
         foreach(Edge edge in m_oEdges.Values.ToList()) {
            if(edge.Start == edge.End) {
               RemoveEdge(edge);
            } else {
               edge.RecomputeRay();
            }
         }
      }

      /// <summary>
      /// First makes all faces connected to the first face agree in winding. It then casts a ray
      /// from a point on the first face along its normal and collects the other faces whose box,
      /// plane hit and in-face test confirm a hit, sorted by ray parameter. If the farthest hit
      /// face's normal does not point along the ray, every face is reversed. With no hits the
      /// winding is left as it is. An empty solid makes First throw.
      /// </summary>
      public void OrientFaces() {
         CollectPolyFacesAcrossCoEdges();

         PolyFace firstFace = m_oFaces.First();

         BBRay ray = new BBRay(firstFace.GetPointOnFace(), firstFace.Plane.Normal);

         List<PolyFaceDouble> possibleIntersections = new List<PolyFaceDouble>();

         foreach(PolyFace face in m_oFaces) {
            if(face == firstFace) continue;

            if(ray.Intersect(face.BoundingBox, 0, double.MaxValue)) {
               double value;
               ray.Intersect(face.Plane, out value);
               BBVector3 point = ray.GetPointAt(value);

               if(face.PointIsInFace(point)) {
                  possibleIntersections.Add(new PolyFaceDouble(face, value));
               }
            }
         }

         if(possibleIntersections.Count == 0) return;

         possibleIntersections.Sort(OrderPolyFaceDouble);

         if(!possibleIntersections.Last().Face.Plane.Normal.IsDirectedWith(ray.Direction)) {
            foreach(PolyFace face in m_oFaces) face.Reverse();
         }
      }

      private void CollectPolyFacesAcrossCoEdges() {
         HashSet<PolyFace> set = new HashSet<PolyFace>();
         m_oFaces.First().GatherNeighbors(set);

         foreach(PolyFace face in set) {
            face.CoOrientNeighbors();
         }
      }

      /// <summary>
      /// Virtual factory so subclasses can split into their own solid type; the new solid keeps
      /// this one's context and index.
      /// </summary>
      internal virtual Polyhedron CreateFriendPolyhedron() { return new Polyhedron(m_oContext, Index); }
      /// <summary>
      /// Repeatedly takes the connected group of faces around the first remaining face. While that
      /// group is smaller than the whole face set, it moves the group into a new solid, cloned
      /// through AddFace and removed here, and appends that solid to the list. The last group
      /// remains in this solid, so a fully connected solid adds nothing to the list.
      /// </summary>
      internal void BreakIntoDisconnectedPolyhedra(List<Polyhedron> pDisconnectedPolyhedra) {

         if(m_oFaces.Count == 0) return;
         HashSet<PolyFace> firstCluster = new HashSet<PolyFace>();

         m_oFaces.First().GatherNeighbors(firstCluster);

         while(firstCluster.Count < m_oFaces.Count) {
            Polyhedron addPolyhedron = CreateFriendPolyhedron();
            pDisconnectedPolyhedra.Add(addPolyhedron);
            foreach(PolyFace face in firstCluster) {
               addPolyhedron.AddFace(face);
               RemoveFace(face);
            }

            firstCluster = new HashSet<PolyFace>();

            m_oFaces.First().GatherNeighbors(firstCluster);
         }
      }

      /// <summary>
      /// Removes the part of the solid on the plane's back side. It relies on m_oBB being current.
      /// A box fully in front leaves everything, and one fully behind removes every face. Otherwise
      /// a slicer face on the plane is created. Faces are classified by their box side or cut
      /// against the slicer, and edges and faces are split. The slicer keeps only closed loops of
      /// three or more coedges and is split into pieces. Finally interior, ignored and empty faces
      /// are removed.
      /// </summary>
      public void SubtractHalfSpace(BBPlane pPlane) {
         InitialPolyFaceProcessing();

         PlaneIntersectionType intersectionType = BBPlane.Intersects(pPlane, m_oBB);

         switch(intersectionType) {
            case PlaneIntersectionType.Front:
               return;
            case PlaneIntersectionType.Back: {
               while(m_oFaces.Count > 0) RemoveFace(m_oFaces.First());
               return;
            }
            case PlaneIntersectionType.Intersecting: {
               // The slicer is created but only added to m_oFaces after the loop, so the loop does
               // not test it against itself.
               PolyFace polyFaceSlicer = CreateFace(this, pPlane);

               foreach(PolyFace face in m_oFaces) {
                  PlaneIntersectionType faceIntersectionType = BBPlane.Intersects(pPlane, face.BoundingBox);

                  switch(faceIntersectionType) {
                     case PlaneIntersectionType.Back:
                        face.Classify(PolyFace.Classification.Interior);
                        break;
                     case PlaneIntersectionType.Front:
                        face.Classify(PolyFace.Classification.Exterior);
                        break;
                     case PlaneIntersectionType.Intersecting:
                        bool didArtificiallySplitCoPlanes = false;
                        if(BBPlane.ArePlanesParallel(face.Plane, pPlane, out didArtificiallySplitCoPlanes)) {
                           // Coplanar with the cutting plane: the out value picks Interior
                           // (removed) or Exterior (kept).
                           face.Classify(didArtificiallySplitCoPlanes ? PolyFace.Classification.Interior : PolyFace.Classification.Exterior);
                        } else if(Math.Abs(BBVector3.Dot(face.Plane.Normal, pPlane.Normal)) > 0.999999) {
                           // Almost parallel but not coplanar: the face is kept or removed by the
                           // side of the plane a point of it lies on, negative meaning behind.
                           face.Classify(BBPlane.DotCoordinate(pPlane, face.Plane.PointOnPlane) < 0 ? PolyFace.Classification.Interior : PolyFace.Classification.Exterior);
                        } else {
                           List<CoEdgePlaneIntersection> intersected = Polyhedron.FindPointIntersections(face, polyFaceSlicer);
                           FindPolyFaceIntersectionTentativeClassifications(intersected, face, polyFaceSlicer, null);
                        }
                        break;
                  }
               }

               m_oFaces.Add(polyFaceSlicer);

               SeparateAdjacentCoEdges();

               ResetPolyFaces(new List<PolyFace>());

               // The next node is taken before the loop may be removed, so the walk continues
               // after RemoveLoop.
               LinkedListNode<LinkedList<CoEdge>> node = polyFaceSlicer.CoEdges.First;

               while(node != null) {
                  LinkedList<CoEdge> loop = node.Value;
                  node = node.Next;

                  // A loop whose last coedge does not end where its first starts is not closed, so
                  // it can't bound a cap piece.
                  if(loop.First.Value.Start != loop.Last.Value.End) {                     
                     polyFaceSlicer.RemoveLoop(loop);
                  }

                  if(loop.Count < 3) {
                     polyFaceSlicer.RemoveLoop(loop);
                  }

               }

               


               polyFaceSlicer.ReversePlane();

               HashSet<PolyFace> firstCluster = new HashSet<PolyFace>();

               polyFaceSlicer.SplitToContinuousAreas(new List<PolyFace>(), firstCluster);




               if(polyFaceSlicer is MeshPolyFace) {
                  ((polyFaceSlicer as MeshPolyFace)).AddNormalToVertices();
               }

               polyFaceSlicer.ComputeBoundingBox(this.Context.Epsilon);

               // Mesh faces among the slicer's pieces push their normal to their vertices, and
               // every piece gets its box recomputed before classification.
               foreach(PolyFace face in firstCluster) {

                  if(face is MeshPolyFace) {
                     ((face as MeshPolyFace)).AddNormalToVertices();
                  }

                  face.ComputeBoundingBox(this.Context.Epsilon);
               }

               foreach(PolyFace face in m_oFaces) {
                  face.ApplyTentativeClassification();
               }
            
               ResetPolyFaceIntersection();

               HashSet<PolyFace> facesToRemove = new HashSet<PolyFace>();
               foreach(PolyFace face in m_oFaces) if(face.IsInterior || face.Ignore || face.CoEdges.Count == 0) facesToRemove.Add(face);
               foreach(PolyFace face in facesToRemove) RemoveFace(face);
            }
            break;
         }
      }

      protected virtual PolyFace CreateFace(Polyhedron pPolyhedron, BBPlane pPlane) {
         return new PolyFace(pPolyhedron, pPlane);
      }

      /// <summary>
      /// Builds a new solid with the same context and index and adds a clone of every face.
      /// </summary>
      internal Polyhedron CreateFullClone() {
         Polyhedron ret = new Polyhedron(m_oContext, Index);
         
         foreach(PolyFace face in m_oFaces) ret.AddFace(face);
         return ret;
      }

      /// <summary>
      /// Comparators for Sort, taking the sign of the coordinate difference so tiny gaps still give
      /// -1 or 1.
      /// </summary>
      private static int OrderXForward(Polyhedron.CoEdgePlaneIntersection a, Polyhedron.CoEdgePlaneIntersection b) { return Math.Sign(a.Point.X - b.Point.X); }
      private static int OrderXReverse(Polyhedron.CoEdgePlaneIntersection a, Polyhedron.CoEdgePlaneIntersection b) { return Math.Sign(b.Point.X - a.Point.X); }
      private static int OrderYForward(Polyhedron.CoEdgePlaneIntersection a, Polyhedron.CoEdgePlaneIntersection b) { return Math.Sign(a.Point.Y - b.Point.Y); }
      private static int OrderYReverse(Polyhedron.CoEdgePlaneIntersection a, Polyhedron.CoEdgePlaneIntersection b) { return Math.Sign(b.Point.Y - a.Point.Y); }
      private static int OrderZForward(Polyhedron.CoEdgePlaneIntersection a, Polyhedron.CoEdgePlaneIntersection b) { return Math.Sign(a.Point.Z - b.Point.Z); }
      private static int OrderZReverse(Polyhedron.CoEdgePlaneIntersection a, Polyhedron.CoEdgePlaneIntersection b) { return Math.Sign(b.Point.Z - a.Point.Z); }

      /// <summary>
      /// Ascending ray parameter, so after sorting, Last() in OrientFaces is the farthest hit.
      /// </summary>
      private static int OrderPolyFaceDouble(Polyhedron.PolyFaceDouble pA, Polyhedron.PolyFaceDouble pB) { return pA.Value.CompareTo(pB.Value); }

      /// <summary>
      /// A shared mutable holder for a vertex. Crossing records copied through Create share one
      /// holder, so assigning a vertex through one record updates them all.
      /// </summary>
      public class VertexHouse {
         public Vertex Vertex;
      }

      /// <summary>
      /// One place where a coedge meets another face's plane: the point, the coedge, the face whose
      /// plane was crossed and a holder for the vertex at that point. ConnectedToPrevious is set by
      /// FindPointIntersections once this crossing closes a pair.
      /// </summary>
      public class CoEdgePlaneIntersection {
         public BBVector3 Point { get; private set; }
         public CoEdge CoEdge { get; private set; }
         public VertexHouse VertexHouse { get; private set; }
         public Vertex Vertex { get { return VertexHouse.Vertex; } }
         public bool IsVertexIntersection { get; private set; }
         public PolyFace IntersectingFace { get; private set; }
         public LinkedList<CoEdge> IntersectingLoop { get; private set; }

         public bool ConnectedToPrevious = false;

         /// <summary>
         /// A plain crossing. Its holder starts empty, so Vertex is null until OverrideVertex sets
         /// it.
         /// </summary>
         public CoEdgePlaneIntersection(BBVector3 pIntersection, CoEdge pCoEdge, PolyFace pIntersectingFace, LinkedList<CoEdge> pIntersectingLoop = null) {
            Point = pIntersection;
            CoEdge = pCoEdge;
            IntersectingLoop = pIntersectingLoop;
            IntersectingFace = pIntersectingFace;
            IsVertexIntersection = false;
            VertexHouse = new VertexHouse();
         }

         /// <summary>
         /// A crossing at an existing vertex, whose position becomes the point.
         /// </summary>
         public CoEdgePlaneIntersection(Vertex pIntersectionVertex, CoEdge pCoEdge, PolyFace pIntersectingFace, LinkedList<CoEdge> pIntersectingLoop = null) {
            Point = pIntersectionVertex.Position;
            CoEdge = pCoEdge;
            IsVertexIntersection = true;
            VertexHouse = new VertexHouse();
            VertexHouse.Vertex = pIntersectionVertex;
            IntersectingFace = pIntersectingFace;
            IntersectingLoop = pIntersectingLoop;
         }

         /// <summary>
         /// Copies the crossing for another coedge. A vertex crossing gets a new holder with the
         /// same vertex, while a point crossing shares this holder, so a vertex created later
         /// reaches both.
         /// </summary>
         internal CoEdgePlaneIntersection Create(CoEdge pCoEdge) {
            if(IsVertexIntersection) {
               return new CoEdgePlaneIntersection(Vertex, pCoEdge, this.IntersectingFace);
            } else {
               return new CoEdgePlaneIntersection(Point, pCoEdge, this.IntersectingFace){ VertexHouse = this.VertexHouse};
            }
         }

         internal void OverrideVertex(Vertex pSplittingVertex) {
            this.VertexHouse.Vertex = pSplittingVertex;
         }

         public override string ToString() {
            return "CEPI: " + (Vertex != null ? Vertex.ToString() : Point.ToString());
         }
      }

      /// <summary>
      /// Pairs a face with the ray parameter where OrientFaces hit it, for sorting the hits.
      /// </summary>
      private struct PolyFaceDouble {
         public PolyFace Face;
         public double Value;

         public PolyFaceDouble(PolyFace pFace, double pValue) {
            Face = pFace;
            Value = pValue;
         }
      }

      /// <summary>
      /// Results of FindFaceContainment. HandleCoplaner acts only on FirstInSecond and
      /// SecondInFirst and ignores the other values.
      /// </summary>
      internal enum FaceContainment {
         FirstInSecond = 0,
         SecondInFirst = 1,
         DoNotIntersect = 2,
         DoNotIntersectInIn = 3,
      }

      #endregion
   }
}
