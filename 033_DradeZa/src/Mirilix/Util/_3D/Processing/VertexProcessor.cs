/*
 * Finds outline edges of a mesh whose triangle corners each pair a position index with a normal
 * index. GetFaceOutlines rebuilds a table of undirected edges keyed by the two position indices.
 * For each end it records the set of normal indices the triangles gave it and whether any normal
 * index arrived twice. An edge becomes a line when both ends qualify in IsOutline, so boundary
 * edges and creases are drawn and smooth shared edges are not.
 */
using Mirilix.NORTEVEX;
using Mirilix.Framework.View.BB3D;
using System;
using System.Collections.Generic;

namespace Mirilix.Util._3D.Processing
{
    public class VertexProcessor
    {
        private Dictionary<long, Edge> _edges;
        private List<BBVector3> _positions;
        private List<BBVector3> _normals;
        /// <summary>
        /// Each tuple is (position index, normal index), and three tuples make a triangle, so the
        /// count must be a multiple of three.
        /// </summary>
        private List<Tuple<int, int>> _indices;

        public VertexProcessor(List<BBVector3> pPositions, List<BBVector3> pNormals, List<Tuple<int, int>> pIndexList)
        {
            _indices = pIndexList;
            _normals = pNormals;
            _positions = pPositions;
            _edges = new Dictionary<long, Edge>();
        }

        public List<PositionColored> GetFaceOutlines(int pColor)
        {
            // The table is built afresh on each call, so normals from an earlier call are not
            // counted again.
            _edges.Clear();
            for (int i = 0; i < _indices.Count; i += 3)
            {
                AddEdge(_indices[i], _indices[i + 1]);
                AddEdge(_indices[i + 1], _indices[i + 2]);
                AddEdge(_indices[i + 2], _indices[i]);
            }

            List<PositionColored> l = new List<PositionColored>();
            foreach (Edge e in _edges.Values)
            {
                if (e.IsOutline(_normals))
                {
                    l.Add(new PositionColored(_positions[e.StartIndex], pColor));
                    l.Add(new PositionColored(_positions[e.EndIndex], pColor));
                }
            }
            return l;
        }

        /// <summary>
        /// Both corners' normal indices go to the edge. AddNormalIndex files each one under the
        /// start or end by its position index, so a triangle that walks the edge backwards still
        /// reaches the right end.
        /// </summary>
        private Edge AddEdge(Tuple<int, int> a, Tuple<int, int> b)
        {
            Edge e = null;
            long hashVal = GetKey(a.Item1, b.Item1);
            if (!_edges.TryGetValue(hashVal, out e))
            {
                e = new Edge(a.Item1, b.Item1);
                _edges.Add(hashVal, e);
            }
            e.AddNormalIndex(a);
            e.AddNormalIndex(b);
            return e;
        }


        private long GetKey(Edge a)
        {
            return GetKey(a.StartIndex, a.EndIndex);
        }

        private long GetKey(int a, int b)
        {
            long first = Math.Min(a, b);
            long second = Math.Max(a, b);
            // pairing function, taking advantage of the fact that first is smaller than second and they are both < _positions.Count
            return _positions.Count * first + second;
        }

        private class Edge
        {
            private HashSet<int> _startNormals, _endNormals;
            /// <summary>
            /// Set once a normal index arrives at the same end a second time, which happens when
            /// two triangle corners share that normal there.
            /// </summary>
            private bool _startNormalRepeated, _endNormalRepeated;
            private int _startIndex, _endIndex;
            public int StartIndex
            {
                get
                {
                    return _startIndex;
                }
                private set
                {
                    _startIndex = value;
                }
            }
            public int EndIndex
            {
                get
                {
                    return _endIndex;
                }
                private set
                {
                    _endIndex = value;
                }
            }

            public Edge(int pStartIndex, int pEndIndex)
            {
                StartIndex = pStartIndex;
                EndIndex = pEndIndex;
                _startNormals = new HashSet<int>();
                _endNormals = new HashSet<int>();
                _startNormalRepeated = false;
                _endNormalRepeated = false;
            }

            public void AddNormalIndex(Tuple<int, int> pIndex)
            {
                // If both ends share one position index, every normal goes to the start set.
                if (pIndex.Item1 == StartIndex)
                {
                    if (_startNormals.Contains(pIndex.Item2))
                    {
                        _startNormalRepeated = true;
                    }
                    _startNormals.Add(pIndex.Item2);
                }
                else
                {
                    if (_endNormals.Contains(pIndex.Item2))
                    {
                        _endNormalRepeated = true;
                    }
                    _endNormals.Add(pIndex.Item2);
                }
            }

            /// <summary>
            /// a is the normal list, b one end's normal indices and c its repeat flag. A single
            /// normal seen only once marks an edge used by just one triangle, so that end counts.
            /// Otherwise the end counts when any two distinct normal indices have a dot product
            /// below 0.9, about 26 degrees apart for unit normals. A shared normal, or distinct
            /// indices with near-identical vectors, does not count.
            /// </summary>
            private bool IsOutlineAtVertex(List<BBVector3> a, HashSet<int> b, bool c)
            {
                if (b.Count == 1 && !c)
                {
                    return true;
                }

                foreach (var i in b)
                {
                    foreach (var j in b)
                    {
                        if (i != j)
                        {
                            if (BBVector3.Dot(a[i], a[j]) < 0.9)
                            {
                                return true;
                            }
                        }
                    }
                }

                return false;
            }

            /// <summary>
            /// Both ends must qualify, so a crease that exists at only one end is not drawn.
            /// </summary>
            internal bool IsOutline(List<BBVector3> a)
            {
                return IsOutlineAtVertex(a, _startNormals, _startNormalRepeated) && IsOutlineAtVertex(a, _endNormals, _endNormalRepeated);
            }
        }
    }
}
