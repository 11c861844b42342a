/*
 * Builds a table of undirected edges from a flat triangle index list, then uses it for boundary
 * outlines and for an adjacency list with six indices per triangle. ProcessPoints fills the table
 * with how many triangle sides use each edge and which vertices lie opposite it. The other two
 * methods only read the table, so they see nothing until ProcessPoints has run. A second
 * ProcessPoints call adds to the same table, doubling every count, so no edge then reads as a
 * boundary.
 */
using Mirilix.NORTEVEX;
using Mirilix.Framework.View.BB3D;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Util._3D.Processing
{
    public class IndexProcessor
    {
        private Dictionary<long, Edge> _edges;
        private List<BBVector3> _positions;
        private List<int> _indices;

        public IndexProcessor(List<BBVector3> pPositions, List<int> pIndexList)
        {
            _indices = pIndexList;
            _positions = pPositions;
            _edges = new Dictionary<long, Edge>();
        }

        /// <summary>
        /// The index count must be a multiple of three, or the indexer throws on the last partial
        /// triangle. Triangles (0,1,2) and (2,1,3) leave edge 1-2 with neighbors {0, 3} and a count
        /// of 2.
        /// </summary>
        public void ProcessPoints()
        {
            for (int i = 0; i < _indices.Count; i += 3)
            {
                GetOrAddEdge(_indices[i], _indices[i + 1]).AddNeighbor(_indices[i + 2]);
                GetOrAddEdge(_indices[i + 1], _indices[i + 2]).AddNeighbor(_indices[i]);
                GetOrAddEdge(_indices[i + 2], _indices[i]).AddNeighbor(_indices[i + 1]);
            }
        }

        /// <summary>
        /// Emits a pair of points per boundary edge, oriented as in the first triangle that added
        /// that edge.
        /// </summary>
        public List<PositionColored> GetFaceOutlines(int pColor)
        {
            List<PositionColored> l = new List<PositionColored>();
            foreach (Edge e in _edges.Values)
            {
                if (e.IsBoundary())
                {
                    l.Add(new PositionColored(_positions[e.StartIndex], pColor));
                    l.Add(new PositionColored(_positions[e.EndIndex], pColor));
                }
            }
            return l;
        }

        /// <summary>
        /// For triangle A,B,C this writes A, the vertex across AB, B, the vertex across BC, C, and
        /// the vertex across CA. Where an edge has no second distinct opposite vertex, the
        /// triangle's own third vertex fills the slot. In the example above, triangle (0,1,2) gets
        /// 3 after vertex 1.
        /// </summary>
        public List<int> GetAdjacencyList()
        {
            List<int> l = new List<int>(_indices.Count * 2);
            for (int i = 0; i < _indices.Count; i += 3)
            {
                int A = _indices[i];
                int B = _indices[i + 1];
                int C = _indices[i + 2];

                l.Add(A); // A
                Edge e;
                // With two or more distinct neighbors, at least one differs from this triangle's
                // third vertex, so the First calls cannot throw. If three or more triangles share
                // the edge, the pick follows HashSet enumeration order.
                if (_edges.TryGetValue(GetKey(A, B), out e) && e.Neighbors.Count > 1)
                {
                    l.Add(e.Neighbors.FirstOrDefault((int x) => { return x != C; }));
                }
                else
                {
                    l.Add(C); // C
                }

                l.Add(B); // B
                if (_edges.TryGetValue(GetKey(B, C), out e) && e.Neighbors.Count > 1)
                {
                    l.Add(e.Neighbors.First((int x) => { return x != A; }));
                }
                else
                {
                    l.Add(A); // A
                }

                l.Add(C); // C
                if (_edges.TryGetValue(GetKey(C, A), out e) && e.Neighbors.Count > 1)
                {
                    l.Add(e.Neighbors.First((int x) => { return x != B; }));
                }
                else
                {
                    l.Add(B); // B
                }
            }

            return l;
        }

        private Edge GetOrAddEdge(int a, int b)
        {
            Edge e = null;
            long hashVal = GetKey(a, b);
            if (!_edges.TryGetValue(hashVal, out e))
            {
                e = new Edge(a, b);
                _edges.Add(hashVal, e);
            }
            e.Increment();
            return e;
        }


        private long GetKey(Edge a)
        {
            return GetKey(a.StartIndex, a.EndIndex);
        }

        /// <summary>
        /// The key is order-independent, so A→B and B→A reach the same edge. It is unique only
        /// while indices are below _positions.Count.
        /// </summary>
        private long GetKey(int a, int b)
        {
            // With 10 positions, both (3,7) and (7,3) give 10*3+7 = 37.
            long first = Math.Min(a, b);
            long second = Math.Max(a, b);
            // pairing function, taking advantage of the fact that first is smaller than second and they are both < _positions.Count
            return _positions.Count * first + second;
        }

        private class Edge
        {
            public int StartIndex { get; private set; }
            public int EndIndex { get; private set; }
            public int Count { get; private set; }
            public HashSet<int> Neighbors { get; private set; }

            public Edge(int pStartIndex, int pEndIndex)
            {
                StartIndex = pStartIndex;
                EndIndex = pEndIndex;
                Neighbors = new HashSet<int>();
            }

            public void AddNeighbor(int pNeighborIndex)
            {
                Neighbors.Add(pNeighborIndex);
            }

            public void Increment()
            {
                Count++;
            }

            /// <summary>
            /// Only an edge used by exactly one triangle side is a boundary; shared and over-shared
            /// edges are not.
            /// </summary>
            internal bool IsBoundary()
            {
                return Count == 1;
            }
        }
    }
}
