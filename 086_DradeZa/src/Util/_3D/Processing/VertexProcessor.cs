/*
 * Finds the outline edges of a mesh whose triangle corners each carry a position index and a
 * normal index, and returns them as pairs of colored vertices for line drawing. GetFaceOutlines
 * rebuilds a table of undirected edges keyed by position pair and records, at each end, every
 * normal index used there. An edge is an outline when both ends pass the normal test: a single
 * normal used only once, meaning a border edge, or two normals far enough apart in direction,
 * meaning a crease. Edges where faces share the same normal at an end are treated as interior.
 */
using Mirilix.Core.NORTEVEX;
using System;
using System.Collections.Generic;
using System.Linq;

namespace DradeZa.Util._3D.Processing
{
    public class VertexProcessor
    {
        #region Member Fields

        Dictionary<long, Edge> m_oEdgeDictionary;
        private List<BBVector3> m_oPositions;
        private List<BBVector3> m_oNormals;
        /// <summary>
        /// Each tuple is one triangle corner as (position index, normal index), three tuples per
        /// triangle.
        /// </summary>
        private List<Tuple<int, int>> m_oIndexList;

        #endregion

        public VertexProcessor(List<BBVector3> pPositions, List<BBVector3> pNormals, List<Tuple<int, int>> pIndexList)
        {
            m_oIndexList = pIndexList;
            m_oNormals = pNormals;
            m_oPositions = pPositions;
            m_oEdgeDictionary = new Dictionary<long, Edge>();
        }

        public List<PositionColored> GetFaceOutlines(int pColor)
        {
            // The table is built afresh on each call, so normals from an earlier call are not
            // counted again.
            m_oEdgeDictionary.Clear();
            // As in a plain triangle list, the count must be a multiple of three or the loop reads
            // past the end.
            for (int i = 0; i < m_oIndexList.Count; i += 3)
            {
                AddEdge(m_oIndexList[i], m_oIndexList[i + 1]);
                AddEdge(m_oIndexList[i + 1], m_oIndexList[i + 2]);
                AddEdge(m_oIndexList[i + 2], m_oIndexList[i]);
            }

            List<PositionColored> oEdges = new List<PositionColored>();

            foreach (Edge oEdge in m_oEdgeDictionary.Values)
            {
                if (oEdge.IsFaceBoundary(m_oNormals))
                {
                    oEdges.Add(new PositionColored(m_oPositions[oEdge.StartIndex], pColor));
                    oEdges.Add(new PositionColored(m_oPositions[oEdge.EndIndex], pColor));
                }
            }

            return oEdges;
        }

        #region Add Edges

        private Edge AddEdge(Tuple<int, int> pStart, Tuple<int, int> pEnd)
        {
            Edge oCurrEdge = null;
            // Only position indices form the key, so corners with equal positions but different
            // normals meet on one edge.
            long oKey = GetKey(pStart.Item1, pEnd.Item1);

            if (!m_oEdgeDictionary.TryGetValue(oKey, out oCurrEdge))
            {
                oCurrEdge = new Edge(pStart.Item1, pEnd.Item1);
                m_oEdgeDictionary.Add(oKey, oCurrEdge);
            }
            // Both corners' normals are recorded; AddNormalIndex works out which end each belongs
            // to.
            oCurrEdge.AddNormalIndex(pStart);
            oCurrEdge.AddNormalIndex(pEnd);

            return oCurrEdge;
        }

        private long GetKey(Edge pEdge)
        {
            return GetKey(pEdge.StartIndex, pEdge.EndIndex);
        }

        private long GetKey(int pStart, int pEnd)
        {
            long oS = Math.Min(pStart, pEnd);
            long oB = Math.Max(pStart, pEnd);

            return m_oPositions.Count * oS + oB;
        }
        #endregion

        class Edge
        {
            #region Member Fields
            
            /// <summary>
            /// The normal indices seen at each end; the sets drop repeats, so the flags below
            /// remember them.
            /// </summary>
            private HashSet<int> m_oStartNormals;
            private HashSet<int> m_oEndNormals;
            private bool m_bStartsContainsDuplicate;
            private bool m_bEndsContainsDuplicate;

            #endregion

            public int StartIndex { get; private set; }

            public int EndIndex { get; private set; }

            public Edge(int pStartIndex, int pEndIndex)
            {
                StartIndex = pStartIndex;
                EndIndex = pEndIndex;

                m_oStartNormals = new HashSet<int>();
                m_oEndNormals = new HashSet<int>();

                m_bStartsContainsDuplicate = false;
                m_bEndsContainsDuplicate = false;
            }

            public void AddNormalIndex(Tuple<int, int> pIndex)
            {
                // Matching on the position sends each corner to its own end even when a later
                // triangle runs the edge backwards: an edge made from (4, 0) and (9, 1) sends a
                // later (9, 2) to the end set and (4, 3) to the start set.
                if (pIndex.Item1 == StartIndex)
                {
                    if (m_oStartNormals.Contains(pIndex.Item2))
                    {
                        m_bStartsContainsDuplicate = true;
                    }

                    m_oStartNormals.Add(pIndex.Item2);
                }
                else
                {
                    if (m_oEndNormals.Contains(pIndex.Item2))
                    {
                        m_bEndsContainsDuplicate = true;
                    }

                    m_oEndNormals.Add(pIndex.Item2);
                }
            }

            private bool CheckNormalList(List<BBVector3> pNormals, HashSet<int> pNormalIndexList, bool pContainsDuplicate)
            {
                // One normal seen exactly once means a single triangle uses this end, so the end
                // counts as a border.
                if (pNormalIndexList.Count == 1 && !pContainsDuplicate)
                {
                    return true;
                }

                // Every pair of different normals is compared; one pair below the threshold makes
                // the end a crease. A single normal that was repeated has no pair and returns
                // false, so smooth shared edges are not outlined.
                foreach (int i in pNormalIndexList)
                {
                    foreach (int j in pNormalIndexList)
                    {
                        if (i != j && BBVector3.Dot(pNormals[i], pNormals[j]) < DOT_THRESHOLD)
                            return true;
                    }
                }

                return false;
            }

            internal bool IsFaceBoundary(List<BBVector3> pNormals)
            {
                // Both ends must pass, so one smooth shared end is enough to hide the edge.
                return CheckNormalList(pNormals, m_oStartNormals, m_bStartsContainsDuplicate) && CheckNormalList(pNormals, m_oEndNormals, m_bEndsContainsDuplicate);
            }
            /// <summary>
            /// For unit-length normals a dot product below 0.9 means an angle of more than about 26
            /// degrees.
            /// </summary>
            private static double DOT_THRESHOLD = 0.9;
        }
    }
}
