/*
 * Encodes a triangle mesh into compressed tessellation streams. Point positions are quantized to
 * integer multiples of a tolerance, and triangles are emitted in a depth-first walk across shared
 * edges. The constructor merges equal points and remaps indices. ProcessMesh then builds edge
 * adjacency, seeds a walk from any untreated triangle, and pops triangles off a stack until each
 * connected region is used up. Each new point is coded relative to points a decoder already holds
 * and is replaced by its quantized reconstruction, so later predictions match. Points already
 * emitted are written as references to their emission order, and one edge-status byte per triangle
 * records which neighbors continue the walk.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Tess
{
    public class PRCTess3DCompressedMeshProcessor
    {
        /// <summary>
        /// Merged points in order of first reference; an entry is overwritten with its quantized
        /// reconstruction once it is emitted.
        /// </summary>
        private List<BBVector3> m_oPointList;
        /// <summary>
        /// Three entries per triangle, each indexing m_oPointList.
        /// </summary>
        private List<int> m_oIndexList;
        /// <summary>
        /// Maps a point index to its emission order (0, 1, 2, ...), which is the value written to
        /// PointReferences.
        /// </summary>
        private Dictionary<int, int> m_oTreatedIndices;
        /// <summary>
        /// Triangles not yet pushed or treated; a triangle leaves this set when it is pushed, so
        /// each triangle is treated exactly once.
        /// </summary>
        private HashSet<Triangle> m_oRemainingTriangles;
        private Stack<Triangle> m_oTriangleStack;

        /// <summary>
        /// Quantized integers, three per emitted point, appended by AddPoint.
        /// </summary>
        public List<int> Points { get; private set; }
        /// <summary>
        /// One byte per triangle: bit 1 means the first neighbor was pushed, bit 2 means the second
        /// was.
        /// </summary>
        public List<byte> EdgeStatus { get; private set; }
        public List<int> TriangleFaces { get; private set; }
        /// <summary>
        /// One flag per vertex slot, three for a seed triangle and one for an extended triangle;
        /// the true entries pair in order with PointReferences.
        /// </summary>
        public List<bool> PointIsReferenced { get; private set; }
        public List<int> PointReferences { get; private set; }
        /// <summary>
        /// One entry per triangle, true when its first edge vertex was emitted after the second.
        /// </summary>
        public List<bool> NormalIsReversed { get; private set; }

        private double m_dCompressionTolerance;
        /// <summary>
        /// Number of triangles treated so far.
        /// </summary>
        internal int m_iCount;

        public PRCTess3DCompressedMeshProcessor(double pCompressionTolerance,
                                                List<BBVector3> pPoints,
                                                List<int> pIndexList)
        {
            // Maps an original point id to its merged index, so a repeated id skips the position
            // lookup.
            var oForward = new Dictionary<int, int>();
            // Maps a position to its merged index under BBVector3Comparer, so distinct ids at
            // equal positions collapse into one point.
            var oBackward = new Dictionary<BBVector3, int>(new BBVector3.BBVector3Comparer());
            m_oPointList = new List<BBVector3>(pPoints.Count);
            m_oIndexList = new List<int>(pIndexList.Count);

            // Points never named in pIndexList are dropped. Example: indices [0,1,2, 2,1,3], where
            // point 3 equals point 0, become [0,1,2, 2,1,0] with three merged points.
            for (int i = 0; i < pIndexList.Count; i++)
            {
                var iPointid = pIndexList[i];
                var oPoint = pPoints[iPointid];
                int iResult;
                if (oForward.TryGetValue(iPointid, out iResult))
                {
                    m_oIndexList.Add(iResult);
                }
                else if (oBackward.TryGetValue(oPoint, out iResult))
                {
                    m_oIndexList.Add(iResult);
                    oForward.Add(iPointid, iResult);
                }
                else
                {
                    var iIndex = m_oPointList.Count;
                    m_oPointList.Add(oPoint);
                    m_oIndexList.Add(iIndex);
                    oBackward.Add(oPoint, iIndex);
                    oForward.Add(iPointid, iIndex);
                }
            }

            m_dCompressionTolerance = pCompressionTolerance;
            m_oTreatedIndices = new Dictionary<int, int>();
        }

        internal void ProcessMesh()
        {
            var iPointCount = m_oPointList.Count;
            var iFaceCount = m_oIndexList.Count / 3;

            Points = new List<int>(iPointCount * 3);
            EdgeStatus = new List<byte>(iFaceCount);
            TriangleFaces = new List<int>(iFaceCount);
            PointIsReferenced = new List<bool>(iPointCount);
            PointReferences = new List<int>(iPointCount);
            NormalIsReversed = new List<bool>(iFaceCount);

            // Expects m_oIndexList to hold a multiple of three entries, since triangles are read
            // as consecutive triples.
            m_oRemainingTriangles = CreateConnectedTriangleList();

            m_oTriangleStack = new Stack<Triangle>();
            // Each outer pass seeds from an arbitrary remaining triangle in HashSet order and
            // walks its connected region; a seed has no incoming triangle, so CreateTriangle emits
            // it.
            while (m_oRemainingTriangles.Count > 0)
            {
                var oEnumerator = m_oRemainingTriangles.GetEnumerator();
                oEnumerator.MoveNext();
                m_oTriangleStack.Push(oEnumerator.Current);

                while (m_oTriangleStack.Count > 0)
                {
                    var oTriangle = m_oTriangleStack.Pop();
                    TreatTriangle(oTriangle);
                    m_iCount++;
                }
            }
        }

        private void TreatTriangle(Triangle pTriangle)
        {
            // Only triangles pushed by PushNeighbors have an incoming triangle and a shared edge
            // to predict from.
            if (pTriangle.IncomingTriangle != null)
            {
                ExtendTriangle(pTriangle);
            }
            else
            {
                CreateTriangle(pTriangle);
            }
            // For pushed triangles this does nothing, because PushNeighbors already removed them;
            // it is what removes the seed.
            m_oRemainingTriangles.Remove(pTriangle);
        }

        private void CreateTriangle(Triangle pTriangle)
        {
            // A point that was already emitted is written as a reference to its emission order
            // instead of as coordinates.
            if (m_oTreatedIndices.ContainsKey(pTriangle.A))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(m_oTreatedIndices[pTriangle.A]);
            }
            else
            {
                PointIsReferenced.Add(false);
                // A is quantized as an absolute position; storing the reconstruction back makes
                // the B and C predictions use what a decoder sees.
                m_oPointList[pTriangle.A] = AddPoint(m_oPointList[pTriangle.A]);
                m_oTreatedIndices.Add(pTriangle.A, m_oTreatedIndices.Count);
            }

            if (m_oTreatedIndices.ContainsKey(pTriangle.B))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(m_oTreatedIndices[pTriangle.B]);
            }
            else
            {
                PointIsReferenced.Add(false);
                // B is coded as an offset from A's quantized position. Example: tolerance 0.1, A
                // (1,0,0), B (1.26,0,0): the offset 0.26 becomes 3, and B is stored as (1.3,0,0).
                var oOffset = m_oPointList[pTriangle.B] - m_oPointList[pTriangle.A];
                var oCompressed = AddPoint(oOffset);
                m_oPointList[pTriangle.B] = m_oPointList[pTriangle.A] + oCompressed;
                m_oTreatedIndices.Add(pTriangle.B, m_oTreatedIndices.Count);
            }

            if (m_oTreatedIndices.ContainsKey(pTriangle.C))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(m_oTreatedIndices[pTriangle.C]);
            }
            else
            {
                PointIsReferenced.Add(false);
                // C is predicted from the midpoint of the quantized A and B.
                var oMiddle = (m_oPointList[pTriangle.A] + m_oPointList[pTriangle.B]) * 0.5;
                var oOffset = m_oPointList[pTriangle.C] - oMiddle;
                var oCompressed = AddPoint(oOffset);
                m_oPointList[pTriangle.C] = oMiddle + oCompressed;
                m_oTreatedIndices.Add(pTriangle.C, m_oTreatedIndices.Count);
            }

            var iA = pTriangle.A;
            var iB = pTriangle.B;
            var iC = pTriangle.C;
            // All three vertices are registered by now. If A was emitted after B, the two are
            // swapped so that i0 is always the earlier-emitted end of the base edge.
            var bReversed = m_oTreatedIndices[iA] > m_oTreatedIndices[iB];
            NormalIsReversed.Add(bReversed);
            if (bReversed)
            {
                var iTemp = iA;
                iA = iB;
                iB = iTemp;
            }

            PushNeighbors(pTriangle, bReversed, iA, iB, iC);
        }

        private void ExtendTriangle(Triangle pTriangle)
        {
            // The shared edge set by PushNeighbors; both of its ends were emitted before this
            // triangle was pushed, so the order lookups below find them.
            var iStart = pTriangle.IncomingStart;
            var iEnd = pTriangle.IncomingEnd;
            var iOther = pTriangle.Other(iStart, iEnd);
            // The third vertex of the pushing triangle orients the local frame.
            var iOpposite = pTriangle.IncomingTriangle.Other(iStart, iEnd);
            var bReversed = m_oTreatedIndices[iStart] > m_oTreatedIndices[iEnd];
            NormalIsReversed.Add(bReversed);
            if (bReversed)
            {
                var iTemp = iStart;
                iStart = iEnd;
                iEnd = iTemp;
            }

            if (m_oTreatedIndices.ContainsKey(iOther))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(m_oTreatedIndices[iOther]);
            }
            else
            {
                PointIsReferenced.Add(false);
                var oStart = m_oPointList[iStart];
                var oEnd = m_oPointList[iEnd];
                var oPoint = m_oPointList[iOther];
                var oOpposite = m_oPointList[iOpposite];

                // Local frame: the origin is the edge midpoint, X runs along the edge from end to
                // start, Z is perpendicular to the plane of the edge and the opposite vertex, and
                // Y completes the frame.
                var oMiddle = (oEnd + oStart) * 0.5;
                var oXAxis = -(oEnd - oStart).PRCNormalized();
                var oZAxis = -BBVector3.Cross(oOpposite - oMiddle, oXAxis);
                BBVector3 oYAxis;
                // When the opposite vertex lies on the edge line, the cross product vanishes and
                // MakeOrthoRep builds the axes from X alone.
                if (oZAxis.PRCLength() < PRCTess3DCompressed.PRC_FLOAT_EPSILON)
                {
                    PRCTess3DCompressed.MakeOrthoRep(oXAxis, out oYAxis, out oZAxis);
                }
                else
                {
                    oZAxis.PRCNormalize();
                    oYAxis = BBVector3.Cross(oZAxis, oXAxis);
                    if (oYAxis.PRCLength() < PRCTess3DCompressed.PRC_FLOAT_EPSILON)
                    {
                        PRCTess3DCompressed.MakeOrthoRep(oXAxis, out oYAxis, out oZAxis);
                    }
                    else
                    {
                        oYAxis.PRCNormalize();
                    }
                }

                // Coordinates are projections onto the frame axes, so quantization acts in
                // edge-relative terms; the stored point is then rebuilt in world space from the
                // quantized local values.
                var oDelta = oPoint - oMiddle;
                var dX = BBVector3.Dot(oXAxis, oDelta);
                var dY = BBVector3.Dot(oYAxis, oDelta);
                var dZ = BBVector3.Dot(oZAxis, oDelta);
                var oLocal = new BBVector3(dX, dY, dZ);
                var oCompressed = AddPoint(oLocal);
                m_oPointList[iOther] = oMiddle + oXAxis * oCompressed.X + oYAxis * oCompressed.Y + oZAxis * oCompressed.Z;
                m_oTreatedIndices.Add(iOther, m_oTreatedIndices.Count);
            }

            // The incoming edge is passed as i0, i1, so PushNeighbors never pushes across it back
            // toward the triangle it came from.
            PushNeighbors(pTriangle, bReversed, iStart, iEnd, iOther);
        }

        /// <summary>
        /// Considers the two edges other than i0-i1 and pushes each untreated neighbor across them,
        /// recording that shared edge as the neighbor's incoming edge; flip swaps which of the two
        /// edges counts as first.
        /// </summary>
        private void PushNeighbors(Triangle pTriangle, bool flip, int i0, int i1, int i2)
        {
            byte bStatus = 0;
            Triangle oSecondNeighbor;
            Triangle oFirstNeighbor;
            int iSecondStart, iSecondEnd, iFirstStart, iFirstEnd;
            if (flip)
            {
                oSecondNeighbor = pTriangle.Neighbor(i1, i2);
                iSecondStart = i1;
                iSecondEnd = i2;
                oFirstNeighbor = pTriangle.Neighbor(i0, i2);
                iFirstStart = i2;
                iFirstEnd = i0;
            }
            else
            {
                oSecondNeighbor = pTriangle.Neighbor(i0, i2);
                iSecondStart = i0;
                iSecondEnd = i2;
                oFirstNeighbor = pTriangle.Neighbor(i1, i2);
                iFirstStart = i2;
                iFirstEnd = i1;
            }

            // Removing the neighbor from the remaining set when it is pushed keeps it from being
            // pushed twice or chosen as a later seed.
            if (oFirstNeighbor != null && m_oRemainingTriangles.Contains(oFirstNeighbor))
            {
                bStatus |= 1;
                oFirstNeighbor.IncomingTriangle = pTriangle;
                oFirstNeighbor.IncomingStart = iFirstStart;
                oFirstNeighbor.IncomingEnd = iFirstEnd;
                m_oTriangleStack.Push(oFirstNeighbor);
                m_oRemainingTriangles.Remove(oFirstNeighbor);
            }

            // The second neighbor is pushed last, so it is popped first. Example: with status 3
            // the walk continues across the second edge and returns to the first one later.
            if (oSecondNeighbor != null && m_oRemainingTriangles.Contains(oSecondNeighbor))
            {
                bStatus |= 2;
                oSecondNeighbor.IncomingTriangle = pTriangle;
                oSecondNeighbor.IncomingStart = iSecondStart;
                oSecondNeighbor.IncomingEnd = iSecondEnd;
                m_oTriangleStack.Push(oSecondNeighbor);
                m_oRemainingTriangles.Remove(oSecondNeighbor);
            }

            EdgeStatus.Add(bStatus);
        }

        /// <summary>
        /// Rounds each component to the nearest multiple of the tolerance; Math.Round defaults to
        /// round-half-to-even, so a ratio of 2.5 gives 2.
        /// </summary>
        private void CompressPoint(BBVector3 pVec, out int pX, out int pY, out int pZ)
        {
            pX = (int)Math.Round(pVec.X / m_dCompressionTolerance);
            pY = (int)Math.Round(pVec.Y / m_dCompressionTolerance);
            pZ = (int)Math.Round(pVec.Z / m_dCompressionTolerance);
        }

        /// <summary>
        /// Appends the quantized triple to Points and returns the dequantized vector, which callers
        /// store so that later predictions use reconstructed values.
        /// </summary>
        private BBVector3 AddPoint(BBVector3 pVec)
        {
            int iX, iY, iZ;
            CompressPoint(pVec, out iX, out iY, out iZ);
            Points.Add(iX);
            Points.Add(iY);
            Points.Add(iZ);
            return new BBVector3(iX * m_dCompressionTolerance, iY * m_dCompressionTolerance, iZ * m_dCompressionTolerance);
        }

        /// <summary>
        /// Links triangles that share an undirected edge: the first triangle on an edge registers
        /// it, and the next one links both ways. A third triangle on the same edge links to the
        /// first registered triangle and replaces that triangle's earlier link. Triangles with no
        /// shared edges keep null neighbors and are later seeded alone.
        /// </summary>
        private HashSet<Triangle> CreateConnectedTriangleList()
        {
            var oEdges = new Dictionary<TriangleEdge, Triangle>();
            var oTriangles = new HashSet<Triangle>();
            for (int i = 0; i < m_oIndexList.Count; i += 3)
            {
                var iA = m_oIndexList[i];
                var iB = m_oIndexList[i + 1];
                var iC = m_oIndexList[i + 2];
                var oTriangle = new Triangle(iA, iB, iC);
                oTriangles.Add(oTriangle);

                var oEdgeAB = new TriangleEdge(iA, iB);
                var oEdgeBC = new TriangleEdge(iB, iC);
                var oEdgeCA = new TriangleEdge(iC, iA);

                Triangle oNeighbor;
                if (oEdges.TryGetValue(oEdgeAB, out oNeighbor))
                {
                    oTriangle.SetNeighbor(iA, iB, oNeighbor);
                    oNeighbor.SetNeighbor(iA, iB, oTriangle);
                }
                else
                {
                    oEdges.Add(oEdgeAB, oTriangle);
                }

                if (oEdges.TryGetValue(oEdgeBC, out oNeighbor))
                {
                    oTriangle.SetNeighbor(iB, iC, oNeighbor);
                    oNeighbor.SetNeighbor(iB, iC, oTriangle);
                }
                else
                {
                    oEdges.Add(oEdgeBC, oTriangle);
                }

                if (oEdges.TryGetValue(oEdgeCA, out oNeighbor))
                {
                    oTriangle.SetNeighbor(iC, iA, oNeighbor);
                    oNeighbor.SetNeighbor(iC, iA, oTriangle);
                }
                else
                {
                    oEdges.Add(oEdgeCA, oTriangle);
                }
            }
            return oTriangles;
        }

        /// <summary>
        /// Undirected edge key. Equality ignores vertex order and the hash IndexA+IndexB is
        /// symmetric, so (2,5) and (5,2) both hash to 7 and compare equal.
        /// </summary>
        private class TriangleEdge : IEquatable<TriangleEdge>
        {
            public int IndexA;
            public int IndexB;
            public Triangle NeighborOne;
            public Triangle NeighborTwo;

            public TriangleEdge(int pA, int pB)
            {
                IndexA = pA;
                IndexB = pB;
                NeighborOne = null;
                NeighborTwo = null;
            }

            public override bool Equals(object obj)
            {
                return Equals(obj as TriangleEdge);
            }

            public override int GetHashCode()
            {
                return IndexA + IndexB;
            }

            public override string ToString()
            {
                return "TriangleEdge[" + IndexA + "-" + IndexB + "]";
            }

            public bool Equals(TriangleEdge other)
            {
                return (IndexA == other.IndexA && IndexB == other.IndexB) || (IndexA == other.IndexB && IndexB == other.IndexA);
            }
        }

        /// <summary>
        /// Holds vertex indices, neighbor links across AB, BC and CA, and the incoming edge that is
        /// set when the triangle is pushed.
        /// </summary>
        private class Triangle
        {
            public int A;
            public int B;
            public int C;
            public Triangle NeighborAB;
            public Triangle NeighborBC;
            public Triangle NeighborCA;
            public Triangle IncomingTriangle;
            public int IncomingStart;
            public int IncomingEnd;

            public Triangle(int pA, int pB, int pC)
            {
                A = pA;
                B = pB;
                C = pC;
                IncomingTriangle = null;
            }

            public void AddIncomingTriangle(Triangle pIncomingTriangle)
            {
                IncomingTriangle = pIncomingTriangle;
            }

            /// <summary>
            /// Stores the link on whichever edge matches pG-pH in either order; if no edge matches,
            /// nothing is stored.
            /// </summary>
            public void SetNeighbor(int pG, int pH, Triangle pNeighbor)
            {
                if (EdgeMatch(A, B, pG, pH))
                {
                    NeighborAB = pNeighbor;
                    return;
                }
                if (EdgeMatch(B, C, pG, pH))
                {
                    NeighborBC = pNeighbor;
                    return;
                }
                if (EdgeMatch(C, A, pG, pH))
                {
                    NeighborCA = pNeighbor;
                }
            }

            /// <summary>
            /// Returns the vertex that is not on edge i0-i1, or -1 when that edge is not one of
            /// this triangle's edges.
            /// </summary>
            internal int Other(int i0, int i1)
            {
                if (EdgeMatch(A, B, i0, i1))
                    return C;
                if (EdgeMatch(A, C, i0, i1))
                    return B;
                if (EdgeMatch(B, C, i0, i1))
                    return A;
                return -1;
            }

            private bool EdgeMatch(int pA, int pB, int pG, int pH)
            {
                return (pA == pG && pB == pH) || (pA == pH && pB == pG);
            }

            public override string ToString()
            {
                return "Triangle[" + A + "-" + B + "-" + C + "]";
            }

            /// <summary>
            /// Returns the link across the matching edge in either vertex order, or null for a
            /// foreign edge or an edge with no neighbor.
            /// </summary>
            internal Triangle Neighbor(int i2, int i1)
            {
                if (EdgeMatch(A, B, i2, i1))
                    return NeighborAB;
                if (EdgeMatch(B, C, i2, i1))
                    return NeighborBC;
                if (EdgeMatch(C, A, i2, i1))
                    return NeighborCA;
                return null;
            }
        }
    }
}
