/*
 * Rebuilds an indexed triangle list as a quantized, connectivity-driven stream, with one
 * duplicate-free point list and integer coordinate triples. The constructor merges equal points,
 * and then CoordCompress must be called to fill the public output lists. CoordCompress links
 * triangles by shared edges and walks each connected patch depth-first from a seed triangle. Each
 * point's first appearance emits three rounded integers into Points, and each later appearance
 * emits a back-reference. For every processed triangle, one orientation flag and one edge-status
 * byte record which neighbours were queued next, so the lists follow traversal order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;


namespace Mirilix.NORTEVEX.PRC.Types.Tess
{
    /// <summary>
    /// Construct with a tolerance and a flat index list of three entries per triangle, then call
    /// CoordCompress; the public lists stay null until that call.
    /// </summary>
    public class PRCTess3DCompressedMeshProcessor
    {
        /// <summary>
        /// Undirected edge key for the adjacency dictionary: Equals ignores endpoint order and the
        /// hash is the sum of both indices, so (2,5) and (5,2) compare equal and both hash to 7.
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
                return (IndexA == other.IndexA && IndexB == other.IndexB)
                    || (IndexA == other.IndexB && IndexB == other.IndexA);
            }
        }


        /// <summary>
        /// Triangle over deduplicated point indices, with one neighbour slot per side and the edge
        /// it was reached through; it keeps reference equality, so two triangles with the same
        /// vertices stay distinct in the HashSet.
        /// </summary>
        private class Triangle
        {
            public int A;
            public int B;
            public int C;

            public Triangle NeighborAB;
            public Triangle NeighborBC;
            public Triangle NeighborCA;

            /// <summary>
            /// Stays null for a seed triangle, which is how ProcessTriangle tells a seed from a
            /// triangle reached across an edge.
            /// </summary>
            public Triangle IncomingTriangle;
            /// <summary>
            /// IncomingStart and IncomingEnd are the shared edge's endpoints as PrepareProcessing
            /// hands them over, in the order it chose.
            /// </summary>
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
            /// Matches the unordered pair against AB, BC and CA in that order and sets only the
            /// first matching side; a pair that is not a side of this triangle changes nothing.
            /// </summary>
            public void SetNeighbor(int pG, int pH, Triangle pNeighbor)
            {
                if ((((A == pG) && (B == pH)) || ((A == pH) && (B == pG))))
                {
                    NeighborAB = pNeighbor;
                    return;
                }
                if ((((B == pG) && (C == pH)) || ((B == pH) && (C == pG))))
                {
                    NeighborBC = pNeighbor;
                    return;
                }
                if ((((C == pG) && (A == pH)) || ((C == pH) && (A == pG))))
                {
                    NeighborCA = pNeighbor;
                    return;
                }
            }

            /// <summary>
            /// Returns the vertex not in the given pair, in either order, or -1 if the pair is not
            /// a side; for triangle (4,7,9), Third(9,4) gives 7.
            /// </summary>
            internal int Third(int a, int b)
            {
                if (Is(A, B, a, b))
                {
                    return C;
                }
                else
                {
                    if (Is(A, C, a, b))
                    {
                        return B;
                    }
                    else if (Is(B, C, a, b))
                    {
                        return A;
                    }
                }
                return -1;
            }

            private bool Is(int v1, int v2, int a, int b)
            {
                return (v1 == a && v2 == b) || (v1 == b && v2 == a);
            }

            public override string ToString()
            {
                return "Triangle[" + A + "-" + B + "-" + C + "]";
            }

            /// <summary>
            /// Gives the triangle across the side (a,b), or null when that side has no neighbour or
            /// the pair is not a side.
            /// </summary>
            internal Triangle NeighborOf(int a, int b)
            {
                if (Is(A, B, a, b))
                {
                    return NeighborAB;
                }
                else if (Is(B, C, a, b))
                {
                    return NeighborBC;
                }
                else if (Is(C, A, a, b))
                {
                    return NeighborCA;
                }
                return null;
            }
        }
        /// <summary>
        /// Deduplicated points in first-use order; processing overwrites each entry in place with
        /// its quantized position once emitted.
        /// </summary>
        private List<BBVector3> mFinalCoordinates;
        private List<int> mIndices;

        /// <summary>
        /// Point index to the order number of its first emission; a present key means the point was
        /// already written and is referenced instead.
        /// </summary>
        private Dictionary<int, int> mIndexMap;
        /// <summary>
        /// Triangles not yet seeded or queued; a triangle leaves this set as soon as it is pushed,
        /// so none is pushed twice.
        /// </summary>
        private HashSet<Triangle> mProcessableTriangleList;
        private Stack<Triangle> mProcessingTriangleStack;

        private double mCompressionTolerance;
        /// <summary>
        /// Counts every processed triangle; CoordCompress never resets it.
        /// </summary>
        internal int mIterationCounter;

        /// <summary>
        /// Three integers per newly emitted point, which are absolute, relative to an edge point or
        /// midpoint, or local-frame values, depending on the case that emitted it.
        /// </summary>
        public List<int> Points { get; private set; }
        /// <summary>
        /// One byte per processed triangle: bit 1 means the t3 neighbour was queued, bit 2 means
        /// the t2 neighbour was queued.
        /// </summary>
        public List<byte> EdgeStatus { get; private set; }
        public List<int> TriangleFaces { get; private set; }
        /// <summary>
        /// One entry per vertex decision; PointReferences receives a value only for entries that
        /// are true.
        /// </summary>
        public List<bool> PointIsReferenced { get; private set; }
        public List<int> PointReferences { get; private set; }
        public List<bool> NormalIsReversed { get; private set; }

        /// <summary>
        /// Deduplicates points by value through the original indices. For indices [0,1,2, 2,1,3]
        /// with point 3 equal to point 0, mFinalCoordinates becomes [p0,p1,p2] and mIndices becomes
        /// [0,1,2,2,1,0]; points no index uses are dropped.
        /// </summary>
        public PRCTess3DCompressedMeshProcessor(double pCompressionTolerance, List<BBVector3> pPoints, List<int> pIndexList)
        {
            Dictionary<int, int> inIndexLookup = new Dictionary<int, int>();
            Dictionary<BBVector3, int> pointsLookup = new Dictionary<BBVector3, int>(new BBVector3.BBVector3Comparer());
            mFinalCoordinates = new List<BBVector3>(pPoints.Count);
            mIndices = new List<int>(pIndexList.Count);

            for (int i = 0; i < pIndexList.Count; i++)
            {
                int index = pIndexList[i];
                BBVector3 p = pPoints[index];
                int newIndex;
                // Checks the original index first so a repeated index skips the value lookup, then
                // falls back to comparing the point value.
                if (inIndexLookup.TryGetValue(index, out newIndex))
                {
                    mIndices.Add(newIndex);
                }
                else
                {
                    if (pointsLookup.TryGetValue(p, out newIndex))
                    {
                        mIndices.Add(newIndex);
                        inIndexLookup.Add(index, newIndex);
                    }
                    else
                    {
                        int newPointIndex = mFinalCoordinates.Count;
                        mFinalCoordinates.Add(p);
                        mIndices.Add(newPointIndex);
                        pointsLookup.Add(p, newPointIndex);
                        inIndexLookup.Add(index, newPointIndex);
                    }
                }
            }

            mCompressionTolerance = pCompressionTolerance;
            mIndexMap = new Dictionary<int, int>();
        }

        /// <summary>
        /// Outer loop seeds a new patch while unvisited triangles remain; the inner loop drains the
        /// stack, so one connected patch is finished before the next seed is taken.
        /// </summary>
        internal void CoordCompress()
        {
            int numberPoints = mFinalCoordinates.Count;
            int numberTriangles = mIndices.Count / 3;

            Points = new List<int>(numberPoints * 3);
            EdgeStatus = new List<byte>(numberTriangles);
            TriangleFaces = new List<int>(numberTriangles);
            PointIsReferenced = new List<bool>(numberPoints);
            PointReferences = new List<int>(numberPoints);
            NormalIsReversed = new List<bool>(numberTriangles);

            //        Initialize the edge map and the processable triangle map
            mProcessableTriangleList = Init3DGeom();
            mProcessingTriangleStack = new Stack<Triangle>();

            while (mProcessableTriangleList.Count > 0)
            {
                //    Push a seed triangle
                using (var enumerator = mProcessableTriangleList.GetEnumerator())
                {
                    enumerator.MoveNext();
                    mProcessingTriangleStack.Push(enumerator.Current);
                }
                while (mProcessingTriangleStack.Count > 0)
                {
                    Triangle checkTriangle = mProcessingTriangleStack.Pop();
                    ProcessTriangle(checkTriangle);
                    mIterationCounter++;
                }
            }
        }

        private void ProcessTriangle(Triangle a)
        {
            if (a.IncomingTriangle != null)
            {
                ProcessTriangleTypeOneCase(a);
            }
            else
            {
                ProcessTriangleTypeTwoCase(a);
            }
            mProcessableTriangleList.Remove(a);
        }

        /// <summary>
        /// Seed case: none of the three vertices comes from an incoming edge, so each fresh vertex
        /// is encoded on its own. A is absolute, B is relative to A, and C is relative to the AB
        /// midpoint.
        /// </summary>
        private void ProcessTriangleTypeTwoCase(Triangle a)
        {
            if (mIndexMap.ContainsKey(a.A))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(mIndexMap[a.A]);
            }
            else
            {
                PointIsReferenced.Add(false);
                // Stores the quantized value back so later deltas start from the position the
                // integers describe.
                mFinalCoordinates[a.A] = CoordinateCompress(mFinalCoordinates[a.A]);
                mIndexMap.Add(a.A, mIndexMap.Count);
            }

            if (mIndexMap.ContainsKey(a.B))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(mIndexMap[a.B]);
            }
            else
            {
                PointIsReferenced.Add(false);
                // Relative to A's already quantized position, whether A was emitted just now or
                // earlier.
                BBVector3 v = mFinalCoordinates[a.B] - mFinalCoordinates[a.A];
                BBVector3 uncompiledVector = CoordinateCompress(v);
                mFinalCoordinates[a.B] = mFinalCoordinates[a.A] + uncompiledVector;
                mIndexMap.Add(a.B, mIndexMap.Count);
            }
            if (mIndexMap.ContainsKey(a.C))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(mIndexMap[a.C]);
            }
            else
            {
                PointIsReferenced.Add(false);
                BBVector3 scaledMiddlePoint = (mFinalCoordinates[a.A] + mFinalCoordinates[a.B])  * 0.5f;
                BBVector3 checkVector = mFinalCoordinates[a.C] - scaledMiddlePoint;
                BBVector3 uncompiledVector = CoordinateCompress(checkVector);
                mFinalCoordinates[a.C] = scaledMiddlePoint + uncompiledVector;
                mIndexMap.Add(a.C, mIndexMap.Count);
            }

            int c1 = a.A;
            int d = a.B;
            int e = a.C;
            // Reversed when A was emitted after B; the swap makes c1 the earlier-emitted endpoint
            // before the neighbours are chosen.
            bool normalIsReversed = mIndexMap[c1] > mIndexMap[d];
            NormalIsReversed.Add(normalIsReversed);
            if (normalIsReversed)
            {
                int temp = c1;
                c1 = d;
                d = temp;
            }
            PrepareProcessing(a, normalIsReversed, c1, d, e);
        }

        /// <summary>
        /// Triangle reached across an edge. Both edge endpoints are already in mIndexMap because
        /// the incoming triangle emitted all its vertices before queuing this one, so only the
        /// third vertex e can be new.
        /// </summary>
        private void ProcessTriangleTypeOneCase(Triangle a)
        {
            int c1 = a.IncomingStart;
            int d = a.IncomingEnd;
            int e = a.Third(c1, d);
            // t1 is the incoming triangle's vertex opposite the shared edge and only orients the
            // local frame.
            int t1 = a.IncomingTriangle.Third(c1, d);
            bool normalIsReversed = mIndexMap[c1] > mIndexMap[d];
            NormalIsReversed.Add(normalIsReversed);
            if (normalIsReversed)
            {
                int temp = c1;
                c1 = d;
                d = temp;
            }

            if (mIndexMap.ContainsKey(e))
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(mIndexMap[e]);
            }
            else
            {
                PointIsReferenced.Add(false);
                BBVector3 startCoord = mFinalCoordinates[c1];
                BBVector3 endCoord = mFinalCoordinates[d];
                BBVector3 insertCoord = mFinalCoordinates[e];
                BBVector3 thirdCoord = mFinalCoordinates[t1];
                BBVector3 averageCoord = (endCoord + startCoord) * 0.5;
                // The local frame runs u along the edge from the later-emitted point back to c1, v
                // perpendicular to the plane of the edge and t1, and w completing the triad.
                BBVector3 uAxis = -(endCoord - startCoord).PRCNormalized();
                BBVector3 checkVector = thirdCoord - averageCoord;
                BBVector3 vAxis = -BBVector3.Cross(checkVector, uAxis);
                BBVector3 wAxis;
                // A near-zero v means t1 lies on the edge line, so the frame is built from u
                // alone.
                if (vAxis.PRCLength() < PRCTess3DCompressed.PRC_FLOAT_EPSILON)
                {
                    PRCTess3DCompressed.MakeOrthoRep(uAxis, out wAxis, out vAxis);
                }
                else
                {
                    vAxis.PRCNormalize();
                    wAxis = BBVector3.Cross(vAxis, uAxis);
                    if (wAxis.PRCLength() < PRCTess3DCompressed.PRC_FLOAT_EPSILON)
                    {
                        PRCTess3DCompressed.MakeOrthoRep(uAxis, out wAxis, out vAxis);
                    }
                    else
                    {
                        wAxis.PRCNormalize();
                    }
                }
                BBVector3 dcheckVector = insertCoord - averageCoord;
                double uc = BBVector3.Dot(uAxis, dcheckVector);
                double vc = BBVector3.Dot(vAxis, dcheckVector);
                double wc = BBVector3.Dot(wAxis, dcheckVector);
                // Stored as (u, w, v), so Points holds the w component second and the v component
                // third; the reconstruction below reads them back in that same order.
                BBVector3 coords = new BBVector3(uc, wc, vc);
                BBVector3 uncCoords = CoordinateCompress(coords);
                BBVector3 compiledCoord = averageCoord + uAxis * uncCoords.X + wAxis * uncCoords.Y + vAxis * uncCoords.Z;
                mFinalCoordinates[e] = compiledCoord;
                mIndexMap.Add(e, mIndexMap.Count);

            }

            PrepareProcessing(a, normalIsReversed, c1, d, e);
        }

        /// <summary>
        /// Queues the two neighbours across the sides that touch e, never the c1–d side. t3 is
        /// pushed before t2, so t2 pops first. Marking and removing a neighbour at push time keeps
        /// it from being pushed again by another triangle.
        /// </summary>
        private void PrepareProcessing(Triangle a, bool normalIsReversed, int c1, int d, int e)
        {
            byte edgeStatus = 0;
            Triangle t2, t3;
            int i2, i3, o2, o3;
            if (normalIsReversed)
            {
                t2 = a.NeighborOf(d, e);
                o2 = d;
                i2 = e;
                t3 = a.NeighborOf(c1, e);
                o3 = e;
                i3 = c1;
            }
            else
            {
                t2 = a.NeighborOf(c1, e);
                o2 = c1;
                i2 = e;
                t3 = a.NeighborOf(d, e);
                o3 = e;
                i3 = d;
            }
     
            if ((t3 != null) && mProcessableTriangleList.Contains(t3))
            {
                edgeStatus |= 1;
                t3.IncomingTriangle = a;
                t3.IncomingStart = o3;
                t3.IncomingEnd = i3;
                mProcessingTriangleStack.Push(t3);
                mProcessableTriangleList.Remove(t3);
            }
            if ((t2 != null) && mProcessableTriangleList.Contains(t2))
            {
                edgeStatus |= 2;
                t2.IncomingTriangle = a;
                t2.IncomingStart = o2;
                t2.IncomingEnd = i2;
                mProcessingTriangleStack.Push(t2);
                mProcessableTriangleList.Remove(t2);
            }
            EdgeStatus.Add(edgeStatus);
        }

        /// <summary>
        /// Divides by the tolerance and rounds with Math.Round's default, which takes halves to the
        /// even integer; with tolerance 0.01, 0.234 becomes 23 and 0.235 becomes 24. A zero
        /// tolerance gives no usable integers.
        /// </summary>
        private void CoordinateCoordinates(BBVector3 pCoordinate, out int valueX, out int valueY, out int valueZ)
        {
            valueX = (int)Math.Round(pCoordinate.X / mCompressionTolerance);
            valueY = (int)Math.Round(pCoordinate.Y / mCompressionTolerance);
            valueZ = (int)Math.Round(pCoordinate.Z / mCompressionTolerance);
        }

        /// <summary>
        /// Appends the three integers to Points and returns them scaled back, such as 23 × 0.01 =
        /// 0.23, the value a reader of Points rebuilds.
        /// </summary>
        private BBVector3 CoordinateCompress(BBVector3 pCoordinate)
        {
            CoordinateCoordinates(pCoordinate, out int coordX, out int coordY, out int coordZ);
            Points.Add(coordX);
            Points.Add(coordY);
            Points.Add(coordZ);
            return new BBVector3(coordX * mCompressionTolerance, coordY * mCompressionTolerance, coordZ * mCompressionTolerance);
        }

        /// <summary>
        /// Builds the triangles and links neighbours through a dictionary of undirected edges. The
        /// first triangle seen on an edge is recorded, and the next one on that edge is linked with
        /// it in both directions.
        /// </summary>
        private HashSet<Triangle> Init3DGeom()
        {
            Dictionary<TriangleEdge, Triangle> knownEdges = new Dictionary<TriangleEdge, Triangle>();
            HashSet<Triangle> triangleMap = new HashSet<Triangle>();
            for (int triangleIndex = 0; triangleIndex < mIndices.Count; triangleIndex += 3)
            {
                int triangleIndexA = mIndices[triangleIndex];
                int triangleIndexB = mIndices[triangleIndex + 1];
                int triangleIndexC = mIndices[triangleIndex + 2];

                var triangle = new Triangle(triangleIndexA, triangleIndexB, triangleIndexC);
                triangleMap.Add(triangle);

                var edgeAB = new TriangleEdge(triangleIndexA, triangleIndexB);
                var edgeBC = new TriangleEdge(triangleIndexB, triangleIndexC);
                var edgeCA = new TriangleEdge(triangleIndexC, triangleIndexA);

                // The dictionary keeps only the first triangle per edge, so a third triangle on
                // the same edge links to that first one and replaces its neighbour slot.
                if (knownEdges.TryGetValue(edgeAB, out var foundEdgeTriangle))
                {
                    triangle.SetNeighbor(triangleIndexA, triangleIndexB, foundEdgeTriangle);
                    foundEdgeTriangle.SetNeighbor(triangleIndexA, triangleIndexB, triangle);
                }
                else
                {
                    knownEdges.Add(edgeAB, triangle);
                }

                if (knownEdges.TryGetValue(edgeBC, out foundEdgeTriangle))
                {
                    triangle.SetNeighbor(triangleIndexB, triangleIndexC, foundEdgeTriangle);
                    foundEdgeTriangle.SetNeighbor(triangleIndexB, triangleIndexC, triangle);
                }
                else
                {
                    knownEdges.Add(edgeBC, triangle);
                }
                if (knownEdges.TryGetValue(edgeCA, out foundEdgeTriangle))
                {
                    triangle.SetNeighbor(triangleIndexC, triangleIndexA, foundEdgeTriangle);
                    foundEdgeTriangle.SetNeighbor(triangleIndexC, triangleIndexA, triangle);
                }
                else
                {
                    knownEdges.Add(edgeCA, triangle);
                }
            }
            return triangleMap;
        }
    }

}
