/*
 * Finds the edges of a triangle mesh that should be drawn as outlines and returns them as pairs of
 * colored positions, one pair per segment. IndexProcessor works on plain index triples:
 * ProcessPoints must run first to fill its table of undirected edges. After that, GetFaceOutlines
 * returns the edges used by one triangle only, and GetAdjacencyList emits each vertex of every
 * triangle followed by the vertex across the next edge. VertexProcessor takes triples of (position
 * index, normal index) pairs and rebuilds its table on each GetFaceOutlines call, keeping an edge
 * when the normals at both of its ends show an open side or a crease.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;
using System.Linq;

namespace DradeZa.Util._3D
{
    /// <summary>
    /// Pairs a position with a color packed as an ARGB int.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("PC[{Position}, {DiffuseColor}]")]
    public struct PositionColored
    {
        public BBVector3 Position;
        public int DiffuseColor;

        public PositionColored(BBVector3 pPosition)
        {
            this.Position = pPosition;
            this.DiffuseColor = -1;
        }

        public PositionColored(BBVector3 pPosition, int pColor)
        {
            this.Position = pPosition;
            this.DiffuseColor = pColor;
        }

        public PositionColored(BBVector3 pPosition, BBColor pColor)
        {
            this.Position = pPosition;
            this.DiffuseColor = pColor.ToArgb();
        }

        public PositionColored(BBVector3 pPosition, BBColor4 pColor)
        {
            this.Position = pPosition;
            this.DiffuseColor = pColor.ToArgb();
        }
    }
}

namespace DradeZa.Util._3D.Processing
{
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.Core.NORTEVEX;

    public class IndexProcessor
    {
        /// <summary>
        /// One undirected edge: Count is how many triangles used it, and Neighbors holds the third
        /// vertex of each such triangle, so an edge shared by two triangles has two neighbors.
        /// </summary>
        private class Edge
        {
            /// <summary>
            /// The direction is that of the first triangle that added the edge; later triangles may
            /// run it the other way.
            /// </summary>
            public int StartIndex { get; private set; }

            public int EndIndex { get; private set; }

            public int Count { get; private set; }

            public HashSet<int> Neighbors { get; private set; }

            public Edge(int pStartIndex, int pEndIndex)
            {
                this.StartIndex = pStartIndex;
                this.EndIndex = pEndIndex;
                this.Neighbors = new HashSet<int>();
            }

            public void AddNeighbor(int pNeighborIndex)
            {
                this.Neighbors.Add(pNeighborIndex);
            }

            public void Increment()
            {
                this.Count++;
            }

            internal bool IsFaceBoundary()
            {
                return this.Count == 1;
            }
        }

        private Dictionary<long, Edge> m_oEdgeDictionary;

        private List<BBVector3> m_oPositions;
        private List<int> m_oIndexList;

        public IndexProcessor(List<BBVector3> pPositions, List<int> pIndexList)
        {
            this.m_oIndexList = pIndexList;
            this.m_oPositions = pPositions;
            this.m_oEdgeDictionary = new Dictionary<long, Edge>();
        }

        public void ProcessPoints()
        {
            // The list is read as consecutive triangles, and each edge is added with the vertex
            // opposite it; calling this twice counts each triangle twice, after which no edge has
            // Count 1.
            for (int i = 0; i < this.m_oIndexList.Count; i += 3)
            {
                this.AddEdge(this.m_oIndexList[i], this.m_oIndexList[i + 1]).AddNeighbor(this.m_oIndexList[i + 2]);
                this.AddEdge(this.m_oIndexList[i + 1], this.m_oIndexList[i + 2]).AddNeighbor(this.m_oIndexList[i]);
                this.AddEdge(this.m_oIndexList[i + 2], this.m_oIndexList[i]).AddNeighbor(this.m_oIndexList[i + 1]);
            }
        }

        public List<PositionColored> GetFaceOutlines(int pColor)
        {
            var oOutlineSegments = new List<PositionColored>();
            // Only edges used by exactly one triangle are kept, which gives the open border;
            // before ProcessPoints the table is empty, and so is the result.
            foreach (Edge oEdge in this.m_oEdgeDictionary.Values)
            {
                if (oEdge.IsFaceBoundary())
                {
                    oOutlineSegments.Add(new PositionColored(this.m_oPositions[oEdge.StartIndex], pColor));
                    oOutlineSegments.Add(new PositionColored(this.m_oPositions[oEdge.EndIndex], pColor));
                }
            }

            return oOutlineSegments;
        }

        public List<int> GetAdjacencyList()
        {
            // Six entries per triangle, hence a capacity of twice the index count.
            List<int> oAdjList = new List<int>(this.m_oIndexList.Count * 2);
            for (int ind = 0; ind < this.m_oIndexList.Count; ind += 3)
            {
                int i0 = this.m_oIndexList[ind];
                int i1 = this.m_oIndexList[ind + 1];
                int i2 = this.m_oIndexList[ind + 2];

                // Example: triangles (0,1,2) and (2,1,3) share edge 1-2, whose neighbors are
                // {0,3}; the first triangle yields 0,2,1,3,2,1, where its unshared edges fall back
                // to its own third vertex.
                oAdjList.Add(i0);
                Edge oEdge;
                if (this.m_oEdgeDictionary.TryGetValue(this.GetKey(i0, i1), out oEdge) && oEdge.Neighbors.Count > 1)
                {
                    // When more than two triangles share one edge, the first vertex the set yields
                    // other than this triangle's own is used.
                    oAdjList.Add(oEdge.Neighbors.FirstOrDefault(x => x != i2));
                }
                else
                {
                    oAdjList.Add(i2);
                }

                oAdjList.Add(i1);
                if (this.m_oEdgeDictionary.TryGetValue(this.GetKey(i1, i2), out oEdge) && oEdge.Neighbors.Count > 1)
                {
                    oAdjList.Add(oEdge.Neighbors.First(x => x != i0));
                }
                else
                {
                    oAdjList.Add(i0);
                }

                oAdjList.Add(i2);
                if (this.m_oEdgeDictionary.TryGetValue(this.GetKey(i2, i0), out oEdge) && oEdge.Neighbors.Count > 1)
                {
                    oAdjList.Add(oEdge.Neighbors.First(x => x != i1));
                }
                else
                {
                    oAdjList.Add(i1);
                }
            }

            return oAdjList;
        }

        private Edge AddEdge(int pStart, int pEnd)
        {
            Edge oEdge = null;
            long key = this.GetKey(pStart, pEnd);
            // The first triangle to use an edge creates it, and every use, the first included,
            // increments Count.
            if (!this.m_oEdgeDictionary.TryGetValue(key, out oEdge))
            {
                oEdge = new Edge(pStart, pEnd);
                this.m_oEdgeDictionary.Add(key, oEdge);
            }

            oEdge.Increment();
            return oEdge;
        }

        private long GetKey(Edge pEdge)
        {
            return this.GetKey(pEdge.StartIndex, pEdge.EndIndex);
        }

        /// <summary>
        /// Puts the smaller index first so both directions give one key. Example: with 10
        /// positions, edge 3-7 gives 10*3+7 = 37.
        /// </summary>
        private long GetKey(int pStart, int pEnd)
        {
            // Keys stay distinct while every index is below the position count, because max then
            // never reaches the next multiple.
            long min = Math.Min(pStart, pEnd);
            long max = Math.Max(pStart, pEnd);

            return this.m_oPositions.Count * min + max;
        }
    }


    public class VertexProcessor
    {
        /// <summary>
        /// Tracks, for one undirected edge, the normal indices met at each end and whether one
        /// normal index was met twice at the same end, as happens when two triangles share a normal
        /// there.
        /// </summary>
        private class Edge
        {
            private HashSet<int> m_oStartNormals;
            private HashSet<int> m_oEndNormals;
            private bool m_bStartsContainsDuplicate;
            private bool m_bEndsContainsDuplicate;

            public int StartIndex { get; private set; }

            public int EndIndex { get; private set; }


            public Edge(int pStartIndex, int pEndIndex)
            {
                this.StartIndex = pStartIndex;
                this.EndIndex = pEndIndex;

                this.m_oStartNormals = new HashSet<int>();
                this.m_oEndNormals = new HashSet<int>();
                this.m_bStartsContainsDuplicate = false;
                this.m_bEndsContainsDuplicate = false;
            }

            public void AddNormalIndex(Tuple<int, int> pIndex)
            {
                // A pair belongs to the start when its position index matches StartIndex and to
                // the end otherwise.
                if (pIndex.Item1 == this.StartIndex)
                {
                    if (this.m_oStartNormals.Contains(pIndex.Item2))
                    {
                        this.m_bStartsContainsDuplicate = true;
                    }

                    this.m_oStartNormals.Add(pIndex.Item2);
                }
                else
                {
                    if (this.m_oEndNormals.Contains(pIndex.Item2))
                    {
                        this.m_bEndsContainsDuplicate = true;
                    }

                    this.m_oEndNormals.Add(pIndex.Item2);
                }
            }

            private bool CheckNormalList(List<BBVector3> pNormals, HashSet<int> pNormalIndexList, bool pContainsDuplicate)
            {
                // One normal met once means only one triangle reached this end, which counts as an
                // open side; for example, each edge of a lone triangle passes at both ends.
                if (pNormalIndexList.Count == 1 && !pContainsDuplicate)
                {
                    return true;
                }

                // Otherwise any two distinct normals whose dot product is below DOT_THRESHOLD mark
                // a crease, about 26 degrees for unit normals; (0,0,1) and (1,0,0) give 0 and
                // pass, while one normal index met twice has no distinct pair and fails.
                foreach (int oUniqueIndex in pNormalIndexList)
                {
                    foreach (int oOtherIndex in pNormalIndexList)
                    {
                        if (oUniqueIndex != oOtherIndex && BBVector3.Dot(pNormals[oUniqueIndex], pNormals[oOtherIndex]) < DOT_THRESHOLD)
                        {
                            return true;
                        }
                    }
                }

                return false;
            }

            internal bool IsFaceBoundary(List<BBVector3> pNormals)
            {
                // Both ends must pass, so a crease seen at only one end is not drawn.
                return CheckNormalList(pNormals, m_oStartNormals, m_bStartsContainsDuplicate) &&
                    CheckNormalList(pNormals, m_oEndNormals, m_bEndsContainsDuplicate);
            }

            /// <summary>
            /// Experimental value of DOT_THRESHOLD
            /// Essentially will determine if two normals vectors are
            /// significantly facing different directions,
            /// This allows for checks on comparing normals that would
            /// normally be considered eqaul becuase they are not completely dot(0)
            /// We need a bigger threshold to deal with floating point data.
            /// </summary>
            private static double DOT_THRESHOLD = 0.9;
        }

        private Dictionary<long, Edge> m_oEdgeDictionary;

        private List<BBVector3> m_oPositions;
        private List<BBVector3> m_oNormals;
        private List<Tuple<int, int>> m_oIndexList;

        public VertexProcessor(List<BBVector3> pPositions, List<BBVector3> pNormals, List<Tuple<int, int>> pIndexList)
        {
            this.m_oIndexList = pIndexList;
            this.m_oNormals = pNormals;
            this.m_oPositions = pPositions;
            this.m_oEdgeDictionary = new Dictionary<long, Edge>();
        }

        /// <summary>
        /// Builds the edge table afresh on each call, so normals from an earlier call are not
        /// counted again.
        /// </summary>
        public List<PositionColored> GetFaceOutlines(int pColor)
        {
            this.m_oEdgeDictionary.Clear();
            for (int i = 0; i < this.m_oIndexList.Count; i += 3)
            {
                // Edges are keyed by position index only, so triangles with split normals still
                // meet on one edge.
                this.AddEdge(this.m_oIndexList[i], this.m_oIndexList[i + 1]);
                this.AddEdge(this.m_oIndexList[i + 1], this.m_oIndexList[i + 2]);
                this.AddEdge(this.m_oIndexList[i + 2], this.m_oIndexList[i]);
            }

            List<PositionColored> oOutlineSegments = new List<PositionColored>();
            foreach (Edge oEdge in this.m_oEdgeDictionary.Values)
            {
                if (oEdge.IsFaceBoundary(this.m_oNormals))
                {
                    oOutlineSegments.Add(new PositionColored(this.m_oPositions[oEdge.StartIndex], pColor));
                    oOutlineSegments.Add(new PositionColored(this.m_oPositions[oEdge.EndIndex], pColor));
                }
            }

            return oOutlineSegments;
        }

        private Edge AddEdge(Tuple<int, int> pStart, Tuple<int, int> pEnd)
        {
            Edge oEdge = null;
            long key = this.GetKey(pStart.Item1, pEnd.Item1);
            if (!this.m_oEdgeDictionary.TryGetValue(key, out oEdge))
            {
                oEdge = new Edge(pStart.Item1, pEnd.Item1);
                this.m_oEdgeDictionary.Add(key, oEdge);
            }

            // Each triangle records its normal at both ends of the edge.
            oEdge.AddNormalIndex(pStart);
            oEdge.AddNormalIndex(pEnd);

            return oEdge;
        }

        private long GetKey(Edge pEdge)
        {
            return this.GetKey(pEdge.StartIndex, pEdge.EndIndex);
        }

        private long GetKey(int pStart, int pEnd)
        {
            long min = Math.Min(pStart, pEnd);
            long max = Math.Max(pStart, pEnd);

            // Same keying as in IndexProcessor, distinct while the position indices stay below the
            // position count.
            return this.m_oPositions.Count * min + max;
        }
    }
}
