/*
 * Builds an edge table from an indexed triangle list and uses it for two outputs: the edges that
 * belong to only one triangle, as line pairs, and an index list with adjacency. ProcessPoints
 * walks each triangle once, counting how many triangle sides use each undirected edge and
 * recording each triangle's third vertex as a neighbor of that edge. GetFaceOutlines and
 * GetAdjacencyList only read that table, so ProcessPoints must run first; without it the outlines
 * are empty and every adjacency slot falls back to the triangle's own vertex.
 */
using Mirilix.Core.NORTEVEX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Util._3D.Processing
{
    public class IndexProcessor
    {
        #region Member Fields

        /// <summary>
        /// Keyed by GetKey, so both directions of an edge share one entry.
        /// </summary>
        private Dictionary<long, Edge> m_oEdgeDictionary;
        private List<BBVector3> m_oPositions;
        private List<int> m_oIndexList;

        #endregion

        public IndexProcessor(List<BBVector3> pPositions, List<int> pIndexList)
        {
            m_oIndexList = pIndexList;
            m_oPositions = pPositions;
            m_oEdgeDictionary = new Dictionary<long, Edge>();
        }

        public void ProcessPoints()
        {
            // The index list must hold whole triangles; a count that is not a multiple of three
            // throws when i + 1 or i + 2 runs past the end. Call this once: a second call adds
            // every triangle again and doubles every count.
            for (int i = 0; i < m_oIndexList.Count; i += 3)
            {
                // The neighbor of an edge is the triangle vertex that is not on it, e.g. for
                // triangle (0, 1, 2) the edge 0-1 gets neighbor 2.
                AddEdge(m_oIndexList[i], m_oIndexList[i + 1]).AddNeighbor(m_oIndexList[i + 2]);
                AddEdge(m_oIndexList[i + 1], m_oIndexList[i + 2]).AddNeighbor(m_oIndexList[i]);
                AddEdge(m_oIndexList[i + 2], m_oIndexList[i]).AddNeighbor(m_oIndexList[i + 1]);
            }
        }

        public List<PositionColored> GetFaceOutlines(int pColor)
        {
            List<PositionColored> oFaceEdges = new List<PositionColored>();

            foreach (Edge oEdge in m_oEdgeDictionary.Values)
            {
                // Only edges used by a single triangle side are kept, i.e. the open border of the
                // mesh.
                if (oEdge.IsFaceBoundary())
                {
                    oFaceEdges.Add(new PositionColored(m_oPositions[oEdge.StartIndex], pColor));
                    oFaceEdges.Add(new PositionColored(m_oPositions[oEdge.EndIndex], pColor));
                }
            }

            return oFaceEdges;
        }

        // http://www.geeks3d.com/20120528/mesh-optimization-with-the-adjacency-information/  Take a look at the Mesh3D::AdjacencyBuildSingleIndex section

        /// <summary>
        /// This will return a triangle list that with adjacency information included.
        /// For every 3 vertices which comprise a face, the data will include 3 more
        /// vertices which will be the starting vertices of the triangles adjacent
        /// to the face.
        /// </summary>
        /// <returns></returns>
        public List<int> GetAdjacencyList()
        {

            // Each triangle yields six entries, so this capacity is the exact final size.
            List<int> oAdjacencyInfo = new List<int>(m_oIndexList.Count * 2);

            for (int i = 0; i < m_oIndexList.Count; i += 3)
            {
                int iStart = m_oIndexList[i];
                int iMid = m_oIndexList[i + 1];
                int iEnd = m_oIndexList[i + 2];

                // Per triangle (a, b, c) the output is a, adj(a-b), b, adj(b-c), c, adj(c-a),
                // where each adj is the far vertex of the triangle across that edge.
                oAdjacencyInfo.Add(iStart);

                Edge oEdge;
                //the edge between iStart and iMid
                if (m_oEdgeDictionary.TryGetValue(GetKey(iStart, iMid), out oEdge) && oEdge.Neighbors.Count > 1)
                {
                    // With triangles (0, 1, 2) and (1, 0, 3), edge 0-1 has neighbors {2, 3};
                    // excluding this triangle's own 2 gives 3. With three or more neighbors, the
                    // first other vertex the set enumerates is taken.
                    oAdjacencyInfo.Add(oEdge.Neighbors.FirstOrDefault(x => x != iEnd));
                }
                else
                {
                    // A border edge has only this triangle's own far vertex, which is written
                    // instead.
                    oAdjacencyInfo.Add(iEnd);
                }

                oAdjacencyInfo.Add(iMid);
                // edge between iMid and iEnd
                if (m_oEdgeDictionary.TryGetValue(GetKey(iMid, iEnd), out oEdge) && oEdge.Neighbors.Count > 1)
                {
                    oAdjacencyInfo.Add(oEdge.Neighbors.First(x => x != iStart));
                }
                else
                {
                    oAdjacencyInfo.Add(iStart);
                }

                oAdjacencyInfo.Add(iEnd);
                // edge between iEnd and iStart
                if (m_oEdgeDictionary.TryGetValue(GetKey(iEnd, iStart), out oEdge) && oEdge.Neighbors.Count > 1)
                {
                    oAdjacencyInfo.Add(oEdge.Neighbors.First(x => x != iMid));
                }
                else
                {
                    oAdjacencyInfo.Add(iMid);
                }
            }
            return oAdjacencyInfo;
        }

        #region Add Edges

        private Edge AddEdge(int pStart, int pEnd)
        {
            Edge oCurrEdge = null;
            long oKey = GetKey(pStart, pEnd);

            if (!m_oEdgeDictionary.TryGetValue(oKey, out oCurrEdge))
            {
                oCurrEdge = new Edge(pStart, pEnd);
                m_oEdgeDictionary.Add(oKey, oCurrEdge);
            }
            oCurrEdge.Increment();

            return oCurrEdge;
        }

        private long GetKey(Edge pEdge)
        {
            return GetKey(pEdge.StartIndex, pEdge.EndIndex);
        }

        private long GetKey(int pStart, int pEnd)
        {
            // Ordering the pair makes (7, 3) and (3, 7) give the same key.
            long oS = Math.Min(pStart, pEnd);
            long oB = Math.Max(pStart, pEnd);

            // Key = count * min + max; with 10 positions, edge (3, 7) gives 37. This is unique
            // while every index is below the position count.
            return m_oPositions.Count * oS + oB;
        }
        #endregion

        /// <summary>
        /// Keeps the direction of the first triangle side that created it; later sides in either
        /// direction only add to its count and neighbors.
        /// </summary>
        class Edge
        {
            public int StartIndex { get; private set; }

            public int EndIndex { get; private set; }

            /// <summary>
            /// The number of triangle sides that use this edge.
            /// </summary>
            public int Count { get; private set; }
            /// <summary>
            /// A set, so two triangles with the same far vertex add it only once.
            /// </summary>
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

            internal bool IsFaceBoundary()
            {
                return Count == 1;
            }
        }
    }
}
