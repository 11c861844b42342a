/*
 * Stores a mesh point with its original position and, separately for each Polyhedron, the edges
 * and faces that touch it. The per-polyhedron lists are created on first lookup, so every getter,
 * add, swap or remove call makes sure an entry exists for that polyhedron. Position can be pushed
 * onto a plane and later restored, and the above/below and colinear tests read the current
 * Position, not the original one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.BooleanOps
{
    public class Vertex
    {
        private Dictionary<Polyhedron, LinkedList<Edge>> m_oAdjacentEdges;
        private Dictionary<Polyhedron, LinkedList<PolyFace>> m_oAdjacentFaces;
        /// <summary>
        /// Captured once in the constructor, so ResetPosition always undoes every MoveToPlane made
        /// since.
        /// </summary>
        private BBVector3 m_oDefaultPosition;

        public BBVector3 Position { get; private set; }
        public int Index { get; private set; }

        public Vertex(BBVector3 pPosition, int pIndex)
        {
            Position = pPosition;
            m_oDefaultPosition = Position;
            Index = pIndex;
            m_oAdjacentEdges = new Dictionary<Polyhedron, LinkedList<Edge>>();
            m_oAdjacentFaces = new Dictionary<Polyhedron, LinkedList<PolyFace>>();
        }

        internal void MoveToPlane(BBPlane pPlane)
        {
            // Shifts the point against the plane normal by the value DotCoordinate gives for it,
            // so a point already on the plane (value 0) does not move.
            Position -= pPlane.Normal * BBPlane.DotCoordinate(pPlane, Position);
        }

        public void ResetPosition()
        {
            Position = m_oDefaultPosition;
        }

        public LinkedList<PolyFace> GetAdjacentFaces(Polyhedron pPolyhedron)
        {
            LinkedList<PolyFace> faces;
            // Lookup doubles as creation: asking for an unknown polyhedron adds an empty list that
            // later calls will share.
            if (!m_oAdjacentFaces.TryGetValue(pPolyhedron, out faces))
            {
                faces = new LinkedList<PolyFace>();
                m_oAdjacentFaces.Add(pPolyhedron, faces);
            }
            return faces;
        }

        public LinkedList<Edge> GetAdjacentEdges(Polyhedron pPolyhedron)
        {
            LinkedList<Edge> edges;
            if (!m_oAdjacentEdges.TryGetValue(pPolyhedron, out edges))
            {
                edges = new LinkedList<Edge>();
                m_oAdjacentEdges.Add(pPolyhedron, edges);
            }
            return edges;
        }

        public void AddAdjacentEdge(Polyhedron pPolyhedron, Edge pEdge)
        {
            LinkedList<Edge> edges = GetAdjacentEdges(pPolyhedron);
            // Duplicates are ignored, found by a linear scan of the list.
            if (!edges.Contains(pEdge))
                edges.AddLast(pEdge);
        }

        public void AddAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
        {
            LinkedList<PolyFace> faces = GetAdjacentFaces(pPolyhedron);
            if (!faces.Contains(pFace))
                faces.AddLast(pFace);
        }

        /// <summary>
        /// Replaces the first node holding the old face in place, keeping list order; if the old
        /// face is absent nothing changes.
        /// </summary>
        internal void SwapAdjacentFace(Polyhedron pPolyhedron, PolyFace pCurrentlyAdjacentFace, PolyFace pNewAdjacentFace)
        {
            LinkedListNode<PolyFace> adjacentFaceNode = GetAdjacentFaces(pPolyhedron).First;
            while(adjacentFaceNode != null)
            {
                if (adjacentFaceNode.Value == pCurrentlyAdjacentFace)
                {
                    adjacentFaceNode.Value = pNewAdjacentFace;
                    return;
                }
                adjacentFaceNode = adjacentFaceNode.Next;
            }
        }

        /// <summary>
        /// Removes only the first match, and does nothing when the edge is absent.
        /// </summary>
        internal void RemoveAdjacentEdge(Polyhedron pPolyhedron, Edge pEdge)
        {
            var list = GetAdjacentEdges(pPolyhedron);
            var node = list.First;
            while (node != null)
            {
                if (node.Value == pEdge)
                {
                    list.Remove(node);
                    break;
                }
                node = node.Next;
            }
        }

        /// <summary>
        /// Removes only the first matching node; an absent face leaves the list unchanged.
        /// </summary>
        internal virtual void RemoveAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
        {
            LinkedList<PolyFace> faces = GetAdjacentFaces(pPolyhedron);
            LinkedListNode<PolyFace> node = faces.First;
            while(node != null)
            {
                if (node.Value == pFace)
                {
                    faces.Remove(node);
                    break;
                }
                node = node.Next;
            }
        }

        internal bool IsAdjacent(Polyhedron pPolyhedron, Edge neighbor)
        {
            return GetAdjacentEdges(pPolyhedron).Contains(neighbor);
        }

        /// <summary>
        /// Both tests are strict, so a vertex lying exactly on the face plane is neither above nor
        /// below it.
        /// </summary>
        internal bool IsAboveFace(PolyFace pFace)
        {
            return BBPlane.DotCoordinate(pFace.Plane, Position) > 0;
        }

        internal bool IsBelowFace(PolyFace pFace)
        {
            return BBPlane.DotCoordinate(pFace.Plane, Position) < 0;
        }

        /// <summary>
        /// Two edges count as colinear when the absolute dot product of their unit directions
        /// exceeds 0.99999, so opposite directions match too, e.g. (1,0,0) and (-1,0,0) give 1.
        /// Each matching pair adds both edges, so one edge can appear several times.
        /// </summary>
        internal List<Edge> GetColinearEdges(Polyhedron pPolyhedron)
        {
            List<Edge> colinearEdges = new List<Edge>();
            List<Edge> edges = GetAdjacentEdges(pPolyhedron).ToList();
            for (int i = 0; i < edges.Count; i++)
            {
                for (int j = 1; j < edges.Count; j++)
                {
                    if (i != j)
                    {
                        var edge1 = edges[i];
                        var edge2 = edges[j];
                        if (Math.Abs(BBVector3.Dot(edge1.Ray.Direction.Normalized(), edge2.Ray.Direction.Normalized())) > 0.99999)
                        {
                            colinearEdges.Add(edge1);
                            colinearEdges.Add(edge2);
                        }
                    }
                }
            }
            return colinearEdges;
        }

        /// <summary>
        /// Only edges bounding pFace are tested; each direction is flipped to point away from this
        /// vertex, then compared with pVector without an absolute value, so only the same heading
        /// counts. pVector is used as given, not normalized.
        /// </summary>
        internal bool IncidentEdgeIsColinear(Polyhedron pPolyhedron, BBVector3 pVector, PolyFace pFace)
        {
            foreach (Edge edge in GetAdjacentEdges(pPolyhedron))
            {
                if (edge.AdjacentFaces.Any(x => x.AdjacentFace == pFace))
                {
                    BBVector3 direction = edge.Ray.Direction;
                    if (edge.Start != this)
                        direction = -direction;
                    if (BBVector3.Dot(direction.Normalized(), pVector) > 0.99999)
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// For each adjacent face, compares the co-edge leaving this vertex with the one before it
        /// in the face loop; a near-parallel pair adds the previous co-edge first, then the current
        /// one. The stored directions are compared without normalizing.
        /// </summary>
        internal List<CoEdge> GetColinearCoEdges(Polyhedron pPolyhedron)
        {
            List<CoEdge> colinearCoEdges = new List<CoEdge>();
            foreach (PolyFace face in GetAdjacentFaces(pPolyhedron))
            {
                var iterator = face.GetEdgeIteratorFrom(this);
                if (Math.Abs(BBVector3.Dot(iterator.Current.Edge.Ray.Direction, iterator.CircularPrevious.Value.Edge.Ray.Direction)) > 0.99999)
                {
                    colinearCoEdges.Add(iterator.CircularPrevious.Value);
                    colinearCoEdges.Add(iterator.Current);
                }
            }
            return colinearCoEdges;
        }

        public override string ToString()
        {
            // Gives text such as "[3]: " followed by the position text.
            return "[" + Index.ToString() + "]: " + Position.ToString();
        }
    }

}
