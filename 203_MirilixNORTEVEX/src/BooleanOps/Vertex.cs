/*
 * Holds a mesh vertex with a position, an index, and per-polyhedron lists of the edges and faces
 * that use it, so one vertex can take part in several polyhedra at once. Its position can be
 * projected onto a plane and later restored to the one given at construction. The queries classify
 * the vertex against a face plane and look for edges through it whose directions have a dot
 * product above 0.99999.
 */
using Mirilix.Core.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.NORTEVEX.BooleanOps
{
    public class Vertex
    {
        /// <summary>
        /// Adjacency is kept separately for each Polyhedron, and a list is created on its first
        /// lookup.
        /// </summary>
        private Dictionary<Polyhedron, LinkedList<Edge>> m_AdjacentEdges;
        private Dictionary<Polyhedron, LinkedList<PolyFace>> m_AdjacentFaces;

        /// <summary>
        /// Construction position, restored by ResetPosition.
        /// </summary>
        private BBVector3 m_OrigPosition;
        private BBVector3 m_Position;
        public BBVector3 Position { get { return m_Position; } private set { m_Position = value; } }
        private int m_Index;
        public int Index { get { return m_Index; } private set { m_Index = value; } }
        public Vertex(BBVector3 pPosition, int pIndex)
        {
            Position = pPosition;
            m_OrigPosition = Position;
            Index = pIndex;
            m_AdjacentEdges = new Dictionary<Polyhedron, LinkedList<Edge>>();
            m_AdjacentFaces = new Dictionary<Polyhedron, LinkedList<PolyFace>>();
        }

        /// <summary>
        /// Moves the vertex against the normal by its DotCoordinate value. With a unit normal that
        /// value is the signed distance, so a vertex 2 units in front ends up on the plane.
        /// </summary>
        internal void MoveToCoPlanar(BBPlane pPlane)
        {
            var proj = BBPlane.DotCoordinate(pPlane, Position);
            Position -= pPlane.Normal * proj;
        }

        public void ResetPosition()
        {
            Position = m_OrigPosition;
        }

        /// <summary>
        /// An unseen polyhedron gets an empty list stored for it, so even a plain query adds an
        /// entry.
        /// </summary>
        public LinkedList<PolyFace> GetAdjacentFaces(Polyhedron pPolyhedron)
        {
            LinkedList<PolyFace> ret;
            if (!m_AdjacentFaces.TryGetValue(pPolyhedron, out ret))
            {
                ret = new LinkedList<PolyFace>();
                m_AdjacentFaces.Add(pPolyhedron, ret);
            }
            return ret;
        }

        public LinkedList<Edge> GetAdjacentEdges(Polyhedron pPolyhedron)
        {
            LinkedList<Edge> ret;
            if (!m_AdjacentEdges.TryGetValue(pPolyhedron, out ret))
            {
                ret = new LinkedList<Edge>();
                m_AdjacentEdges.Add(pPolyhedron, ret);
            }
            return ret;
        }

        /// <summary>
        /// Duplicates are skipped through LinkedList.Contains, which compares with Equals.
        /// </summary>
        public void AddAdjacentEdge(Polyhedron pPolyhedron, Edge pEdge)
        {
            var adjacentEdges = GetAdjacentEdges(pPolyhedron);
            if (!adjacentEdges.Contains(pEdge))
            {
                adjacentEdges.AddLast(pEdge);
            }
        }

        public void AddAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
        {
            var adjacentFaces = GetAdjacentFaces(pPolyhedron);
            if (!adjacentFaces.Contains(pFace))
            {
                adjacentFaces.AddLast(pFace);
            }
        }

        /// <summary>
        /// Swaps the first entry that is the same object as pFace, keeping its place in the list;
        /// nothing changes when pFace is absent.
        /// </summary>
        internal void ReplaceAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace, PolyFace pReplacement)
        {
            var adj = GetAdjacentFaces(pPolyhedron);
            for (var node = adj.First; node != null; node = node.Next)
            {
                if ((object)node.Value == (object)pFace)
                {
                    node.Value = pReplacement;
                    return;
                }
            }
        }

        /// <summary>
        /// Removes the first entry that is the same object as pEdge; no replacement is added.
        /// </summary>
        internal void ReplaceAdjacentEdge(Polyhedron pPolyhedron, Edge pEdge)
        {
            var edgeList = GetAdjacentEdges(pPolyhedron);
            for (var node = edgeList.First; node != null; node = node.Next)
            {
                if ((object)node.Value == (object)pEdge)
                {
                    edgeList.Remove(node);
                    return;
                }
            }
        }

        internal virtual void RemoveAdjacentFace(Polyhedron pPolyhedron, PolyFace pFace)
        {
            var adjacentList = GetAdjacentFaces(pPolyhedron);
            for (var node = adjacentList.First; node != null; node = node.Next)
            {
                if ((object)node.Value == (object)pFace)
                {
                    adjacentList.Remove(node);
                    return;
                }
            }
        }

        internal bool HasAdjacentEdge(Polyhedron pPolyhedron, Edge pEdge)
        {
            var edgeList = GetAdjacentEdges(pPolyhedron);
            return edgeList.Contains(pEdge);
        }

        /// <summary>
        /// The tests are strict, so a vertex on the face plane is neither above nor below it.
        /// </summary>
        internal bool IsAbove(PolyFace pFace)
        {
            return BBPlane.DotCoordinate(pFace.Plane, Position) > 0.0;
        }

        internal bool IsBelow(PolyFace pFace)
        {
            return BBPlane.DotCoordinate(pFace.Plane, Position) < 0.0;
        }

        /// <summary>
        /// The inner loop starts at 0 and skips i == j, so each parallel pair is added
        /// twice, once in each order.
        /// </summary>
        internal List<Edge> FindParallelEdges(Polyhedron pPolyhedron)
        {
            var ret = new List<Edge>();
            var edges = GetAdjacentEdges(pPolyhedron).ToList();
            for (int i = 0; i < edges.Count; i++)
            {
                for (int j = 0; j < edges.Count; j++)
                {
                    if (i != j)
                    {
                        var edgeI = edges[i];
                        var edgeJ = edges[j];
                        var dirI = edgeI.Ray.Direction;
                        // The absolute value lets opposite directions count as parallel; 0.99999
                        // allows about 0.26 degrees between them.
                        if (Math.Abs(BBVector3.Dot(dirI.Normalized(), edgeJ.Ray.Direction.Normalized())) > 0.99999)
                        {
                            ret.Add(edgeI);
                            ret.Add(edgeJ);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Searches the edges bordering pFace for one leaving this vertex along pDirection. A
        /// direction is flipped when this vertex is not the edge's start, so it points away from
        /// the vertex. No absolute value is taken, so an opposite direction does not match.
        /// </summary>
        internal bool HasFacingEdge(Polyhedron pPolyhedron, BBVector3 pDirection, PolyFace pFace)
        {
            var edgeList = GetAdjacentEdges(pPolyhedron);
            foreach (var edge in edgeList)
            {
                if (edge.AdjacentFaces.Any(x=>(object)x.AdjacentFace == (object)pFace))
                {
                    var dir = edge.Ray.Direction;
                    if ((object)edge.Start != this)
                    {
                        dir = -dir;
                    }

                    if (BBVector3.Dot(dir.Normalized(), pDirection) > 0.99999)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// For each adjacent face, compares the co-edge the iterator gives for this vertex with the
        /// one before it in the face's circular order, and adds both when their directions are
        /// nearly collinear either way round; here the directions are used as stored, without
        /// normalizing.
        /// </summary>
        internal List<CoEdge> FindParallelCoEdges(Polyhedron pPolyhedron)
        {
            var ret = new List<CoEdge>();
            var faces = GetAdjacentFaces(pPolyhedron);
            foreach (var face in faces)
            {
                var edgeIt = face.GetEdgeIteratorFrom(this);
                if (Math.Abs(BBVector3.Dot(edgeIt.Current.Edge.Ray.Direction, edgeIt.CircularPrevious.Value.Edge.Ray.Direction)) > 0.99999)
                {
                    ret.Add(edgeIt.CircularPrevious.Value);
                    ret.Add(edgeIt.Current);
                }
            }
            return ret;
        }

        public override string ToString()
        {
            return ("[" + Index + "]: " + Position);
        }
    }
}
