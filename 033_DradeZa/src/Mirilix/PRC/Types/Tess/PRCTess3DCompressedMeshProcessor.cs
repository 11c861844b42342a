using System;
using System.Collections.Generic;
using SlimDX;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Tess
{
    public class PRCTess3DCompressedMeshProcessor
    {
        #region Members
        private List<PRCVector3d>         _points;
        private List<int>                 _traversalOrder;
        private Dictionary<int, int>      _alreadyVisitedPoints;
        private HashSet<Triangle>         _triangles;
        private Stack<Triangle>           _triangleStack;
        private double                    _tolerance;
        internal int                      _normalIndex;
        #endregion

        #region Properties
        public List<int> Points { get; private set; }
        public List<byte> EdgeStatus { get; private set; }
        public List<int> TriangleFaces { get; private set; }
        public List<bool> PointIsReferenced { get; private set; }
        public List<int> PointReferences { get; private set; }
        public List<bool> NormalIsReversed { get; private set; }
        #endregion

        #region Constructor
        public PRCTess3DCompressedMeshProcessor(double pCompressionTolerance, List<Vector3> pPoints, List<int> pIndexList)
        {
            // set up data structures
            Dictionary<int,int> pointUniqueIndex = new Dictionary<int,int>();
            // Points are merged by position as well as by index, so two input indices with equal
            // coordinates (per Vector3Comparer) share one unique point and the triangles built on
            // them become neighbours.
            Dictionary<Vector3,int> uniqueIndexMapping = new Dictionary<Vector3,int>(new Vector3Comparer());
            _points = new List<PRCVector3d>(pPoints.Count);
            _traversalOrder = new List<int>(pIndexList.Count);
           
            // simplify vertex lists
            for(int i = 0; i < pIndexList.Count; ++i)
            {
                // The index list is read three entries at a time later, so a count that is not a
                // multiple of three leaves trailing indices that form no triangle.
                int pointIndex = pIndexList[i];
                Vector3 point = pPoints[pointIndex];

                int uniqueIndex;
                // Index lookup comes first, so a repeated input index costs one dictionary hit
                // instead of a vector comparison.
                if(pointUniqueIndex.TryGetValue(pointIndex, out uniqueIndex))
                {
                    _traversalOrder.Add(uniqueIndex);
                }
                else if(uniqueIndexMapping.TryGetValue(point, out uniqueIndex))
                {
                    _traversalOrder.Add(uniqueIndex);
                    pointUniqueIndex.Add(pointIndex, uniqueIndex);
                }
                else
                {
                    // Unique indices are dense and in first-seen order: the first point met
                    // becomes 0, the next new one 1, and so on.
                    uniqueIndex = _points.Count;
                    // The stored copy is overwritten later by its snapped position, so each later
                    // point is built from the snapped values and not the originals.
                    _points.Add((PRCVector3d)point);
                    _traversalOrder.Add(uniqueIndex);
                    uniqueIndexMapping.Add(point, uniqueIndex);
                    pointUniqueIndex.Add(pointIndex, uniqueIndex);
                }
            }

            _tolerance = pCompressionTolerance;
            // Maps a unique point index to the order in which it was written; that order is what
            // PointReferences holds and what decides NormalIsReversed.
            _alreadyVisitedPoints = new Dictionary<int,int>();
        }
        #endregion

        internal void Serialize()
        {
            // Points holds three ints for each newly written point, so its capacity is a lower
            // bound only; relative writes never exceed one per unique point.
            int pointCount = _points.Count;
            int triangleCount = _traversalOrder.Count/3;

            Points = new List<int>(pointCount*3);
            EdgeStatus = new List<byte>(triangleCount);
            TriangleFaces = new List<int>(triangleCount);
            PointIsReferenced = new List<bool>(pointCount);
            PointReferences = new List<int>(pointCount);
            NormalIsReversed = new List<bool>(triangleCount);

            // create triangles
            _triangles = CreateTriangles();

            _triangleStack = new Stack<Triangle>();
            // Each pass of this loop seeds a new stripe from any pending triangle, so meshes made
            // of several unconnected pieces are still all written.
            while(_triangles.Count > 0)
            {
                var enumerator = _triangles.GetEnumerator();
                enumerator.MoveNext();
                // A HashSet has no defined order, so which triangle seeds a stripe, and with it
                // the exact output sequence, is not fixed between runs.
                _triangleStack.Push(enumerator.Current);

                // process the triangle mesh
                while(_triangleStack.Count > 0)
                {
                    Triangle t = _triangleStack.Pop();
                    ProcessTriangle(t);
                    // Counts the triangles written; it advances once per popped triangle, whether
                    // or not that triangle established a new point.
                    ++_normalIndex;
                }
            }
        }

        /// <summary>
        /// Processes the provided triangle, either relative to the triangle it was reached from
        /// or as the seed of a new stripe, and removes it from the pending triangles.
        /// </summary>
        /// <param name="pTriangle">Triangle to process, if the triangle has no incoming triangle 
        /// we process it on its own, otherwise relative to the edge it shares with the incoming triangle.</param>
        private void ProcessTriangle(Triangle pTriangle)
        {
            if(pTriangle.IncomingTriangle != null)
            {
                ProcessConnectedTriangle(pTriangle);
            }
            else
            {
                ProcessUnconnectedTriangle(pTriangle);
            }
            // Connected triangles were already removed when pushed, so this removal only matters
            // for seed triangles.
            _triangles.Remove(pTriangle);
        }

        /// <summary>
        /// Explores a triangle without sibling triangles, this triangle is the first element in a triangle 
        /// strip in a stripe, it explicitly establishes the locations of three new points, we functions as 
        /// the start and seed for all subsequent triangle strips in the current stripe.
        /// </summary>
        /// <param name="pTriangle">Seed triangle</param>
        private void ProcessUnconnectedTriangle(Triangle pTriangle)
        {
            // we first back-track our edge, if the vertex is not yet established
            // then we add it to the existing mesh We always start by first establishing 
            // position of the first point of the mesh face.
            if(!_alreadyVisitedPoints.ContainsKey(pTriangle.A))
            {
                PointIsReferenced.Add(false);
                // The first point is snapped in absolute coordinates; B and C are then stored
                // relative to the snapped A, so rounding error does not build up along the stripe.
                _points[pTriangle.A] = CompressAndAddPoint(_points[pTriangle.A]);
                _alreadyVisitedPoints.Add(pTriangle.A, _alreadyVisitedPoints.Count);
            }
            else
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(_alreadyVisitedPoints[pTriangle.A]);
            }

            // then we establish the second point of the mesh face by computing its position relative to the first
            if(!_alreadyVisitedPoints.ContainsKey(pTriangle.B))
            {
                PointIsReferenced.Add(false);
                // B is written as an offset from A; with tolerance 0.01 and an offset of 0.123 the
                // stored value is 12 and B becomes A + 0.12.
                PRCVector3d relativeVertex = _points[pTriangle.B] - _points[pTriangle.A];
                PRCVector3d compressed = CompressAndAddPoint(relativeVertex);
                _points[pTriangle.B] = _points[pTriangle.A] + compressed;
                _alreadyVisitedPoints.Add(pTriangle.B, _alreadyVisitedPoints.Count);
            }
            else
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(_alreadyVisitedPoints[pTriangle.B]);
            }

            //  and finally we establish the position of the last mesh face point by computing its position relative to the first two
            if(!_alreadyVisitedPoints.ContainsKey(pTriangle.C))
            {
                PointIsReferenced.Add(false);
                // C is measured from the midpoint of AB, which keeps the stored offset small for
                // ordinary triangles.
                PRCVector3d center = (_points[pTriangle.A] + _points[pTriangle.B])*0.5;
                PRCVector3d relativeVertex = _points[pTriangle.C] - center;
                PRCVector3d compressed = CompressAndAddPoint(relativeVertex);
                _points[pTriangle.C] = center + compressed;
                _alreadyVisitedPoints.Add(pTriangle.C, _alreadyVisitedPoints.Count);
            }
            else
            {
                PointIsReferenced.Add(true);
                PointReferences.Add(_alreadyVisitedPoints[pTriangle.C]);
            }

            // then we create the triangle
            int startIndex = pTriangle.A;
            int endIndex = pTriangle.B;
            int tipIndex = pTriangle.C;

            // if the first point was established after the second one, then we mark 
            // the normal as reversed.
            bool isNormalReversed = _alreadyVisitedPoints[startIndex] > _alreadyVisitedPoints[endIndex];
            NormalIsReversed.Add(isNormalReversed);
            if(isNormalReversed)
            {
                int swap = startIndex;
                startIndex = endIndex;
                endIndex = swap;
            }
            FinishProcessingTriangle(pTriangle, isNormalReversed, startIndex, endIndex, tipIndex);
        }

        /// <summary>
        /// Processes a triangle that is apart of a triangle stripe. This triangle is adjacent and connected to a triangle
        /// that has had at least its vertex positions established. This triangle itself can establish the vertex positions
        /// of another mesh face.
        /// </summary>
        /// <param name="pTriangle">Triangle to mesh</param>
        private void ProcessConnectedTriangle(Triangle pTriangle)
        {
            int startIndex = pTriangle.IncomingStart;
            int endIndex = pTriangle.IncomingEnd;
            int newPointIndex = pTriangle.ForeignVertex(startIndex, endIndex);
            // The back point is the third corner of the triangle this one was reached from, and it
            // fixes the plane of the local frame.
            int backPointIndex = pTriangle.IncomingTriangle.ForeignVertex(startIndex, endIndex);

            // the normal is marked as reversed if the start point
            // was established after the end point
            bool isNormalReversed = _alreadyVisitedPoints[startIndex] > _alreadyVisitedPoints[endIndex];
            NormalIsReversed.Add(isNormalReversed);
            if(isNormalReversed)
            {
                int swap = startIndex;
                startIndex = endIndex;
                endIndex = swap;
            }

            if(!_alreadyVisitedPoints.ContainsKey(newPointIndex))
            {
                PointIsReferenced.Add(false);
                PRCVector3d A = _points[startIndex];
                PRCVector3d B = _points[endIndex];
                PRCVector3d C = _points[newPointIndex];
                PRCVector3d BC = _points[backPointIndex];

                // the vertex has not yet been compressed and thus points to a relative position

                PRCVector3d center = (B + A)*0.5;
                PRCVector3d v1 = -(B - A).Unit();
                PRCVector3d cb = BC - center;
                // v2 is perpendicular to the incoming triangle; it comes out near zero when the
                // back point lies on the edge line, hence the fallback below.
                PRCVector3d v2 = -PRCVector3d.Cross(cb, v1);
                PRCVector3d v3;

                if(v2.Magnitude() < PRCTess3DCompressed.fDoublePrecision)
                {
                    //double precision prevents us from determining an orthogonal vector!
                    PRCTess3DCompressed.CreateOrthogonalBasisFromSingleVector(v1, out v3, out v2);
                }
                else
                {
                    v2.Normalize();
                    v3 = PRCVector3d.Cross(v2, v1);
                    if(v3.Magnitude() < PRCTess3DCompressed.fDoublePrecision)
                    {
                        //double precision prevents us from determining an orthogonal vector!
                        PRCTess3DCompressed.CreateOrthogonalBasisFromSingleVector(v1, out v3, out v2);
                    }
                    else
                    {
                        v3.Normalize();
                    }
                }
                // The new point is stored as weights along v1, v3 and v2, so for a flat strip the
                // third weight is near zero and quantizes to 0.
                PRCVector3d spannedPoint = C - center;
                double w0 = PRCVector3d.Dot(v1, spannedPoint);
                double w1 = PRCVector3d.Dot(v3, spannedPoint);
                double w2 = PRCVector3d.Dot(v2, spannedPoint);
                PRCVector3d spannedWeights = new PRCVector3d(w0, w1, w2);

                // The weights are snapped on the same grid as plain points, so the tolerance
                // bounds the error along each frame axis.
                PRCVector3d compressedWeights = CompressAndAddPoint(spannedWeights);

                PRCVector3d newPoint = center + v1*compressedWeights.X + v3*compressedWeights.Y + v2*compressedWeights.Z;
                _points[newPointIndex] = newPoint;
                _alreadyVisitedPoints.Add(newPointIndex, _alreadyVisitedPoints.Count);
            }
            else
            {
                // the vertex is already resolved no need to change it
                PointIsReferenced.Add(true);
                PointReferences.Add(_alreadyVisitedPoints[newPointIndex]);
            }
            FinishProcessingTriangle(pTriangle, isNormalReversed, startIndex, endIndex, newPointIndex);
        }

        /// <summary>
        /// Needs to extract the triangle's two neighbours...
        /// </summary>
        private void FinishProcessingTriangle(Triangle pTriangle, bool pIsNormalReversed, int pStartIndex, int pEndIndex, int pNewPointIndex)
        {
            // Bit 0x01 marks that the triangle across the second edge continues the strip, bit
            // 0x02 marks that the one across the first edge does.
            byte edgeStatus = 0;

            Triangle pivotingTriangle, nextTriangle;
            int pivotingStart, pivotingEnd;
            int nextializeStart, nextializeEnd;

            if(pIsNormalReversed)
            {
                // With a reversed normal the start and end were swapped by the caller, so the
                // roles of the two outgoing edges swap as well.
                pivotingTriangle = pTriangle.NextWithStart(pEndIndex, pNewPointIndex);
                pivotingStart = pEndIndex;
                pivotingEnd = pNewPointIndex;
                nextTriangle = pTriangle.NextWithStart(pStartIndex, pNewPointIndex);
                nextializeStart = pNewPointIndex;
                nextializeEnd = pStartIndex;
            }
            else
            {
                pivotingTriangle = pTriangle.NextWithStart(pStartIndex, pNewPointIndex);
                pivotingStart = pStartIndex;
                pivotingEnd = pNewPointIndex;
                nextTriangle = pTriangle.NextWithStart(pEndIndex, pNewPointIndex);
                nextializeStart = pNewPointIndex;
                nextializeEnd = pEndIndex;
            }

            // Only neighbours still pending are taken; one already written or already on the stack
            // gives a cleared bit, so no triangle is written twice.
            if(nextTriangle != null && _triangles.Contains(nextTriangle))
            {
                edgeStatus |= (byte)0x01;
                nextTriangle.IncomingTriangle = pTriangle;
                nextTriangle.IncomingStart = nextializeStart;
                nextTriangle.IncomingEnd = nextializeEnd;
                // The pivoting neighbour is pushed last, so it is popped first and the walk goes
                // depth first through it.
                _triangleStack.Push(nextTriangle);
                _triangles.Remove(nextTriangle);
            }

            if(pivotingTriangle != null && _triangles.Contains(pivotingTriangle))
            {
                edgeStatus |= (byte)0x2;
                pivotingTriangle.IncomingTriangle = pTriangle;
                pivotingTriangle.IncomingStart = pivotingStart;
                pivotingTriangle.IncomingEnd = pivotingEnd;
                _triangleStack.Push(pivotingTriangle);
                _triangles.Remove(pivotingTriangle);
            }

            EdgeStatus.Add(edgeStatus);
        }

        /// <summary>
        /// Compressed points we found to not have been compressed yet. We compress the given point using a grid, 
        /// we do the snapping using an epsilon we calculate using the compression tolerance.
        /// </summary>
        /// <param name="pPoint">Point T vertex to compress and append to the mesh.</param>
        /// <returns>The compressed point</returns>
        private PRCVector3d CompressAndAddPoint(PRCVector3d pPoint)
        {
            int x;
            int y;
            int z;

            // Math.Round uses banker's rounding, so a value exactly halfway, such as 2.5 grid
            // steps, goes to 2 and not 3.
            QuantizedPointsFromPoint(pPoint, out x, out  y, out z);

            Points.Add(x);
            Points.Add(y);
            Points.Add(z);

            // The returned value is the snapped one, which callers store back so later relative
            // offsets are taken from what is written.
            return new PRCVector3d(x*_tolerance, y*_tolerance, z*_tolerance);
        }

        /// <summary>
        /// Create all Triangles and add them to a list
        /// </summary>  
        private HashSet<Triangle> CreateTriangles()
        {
            Dictionary<TriangleEdge, Triangle> edgeCheckList = new Dictionary<TriangleEdge, Triangle>();
            HashSet<Triangle> triangles = new HashSet<Triangle>();

            for(int i = 0; i < _traversalOrder.Count; i += 3)
            {
                int indexA = _traversalOrder[i];
                int indexB = _traversalOrder[i + 1];
                int indexC = _traversalOrder[i + 2];

                Triangle triangle = new Triangle(
                    indexA,
                    indexB,
                    indexC
                );

                triangles.Add(triangle);

                TriangleEdge edgeAB = new TriangleEdge(indexA, indexB);
                TriangleEdge edgeBC = new TriangleEdge(indexB, indexC);
                TriangleEdge edgeCA = new TriangleEdge(indexC, indexA);

                Triangle neighbor;
                // Each edge key keeps only the first triangle that used it; a third triangle on
                // the same edge links to that first one and overwrites its neighbour slot.
                if(edgeCheckList.TryGetValue(edgeAB, out neighbor))
                {
                    triangle.SetNeighbor(indexA, indexB, neighbor);
                    neighbor.SetNeighbor(indexA, indexB, triangle);
                }
                else
                {
                    edgeCheckList.Add(edgeAB, triangle);
                }
                
                if(edgeCheckList.TryGetValue(edgeBC, out neighbor))
                {
                    triangle.SetNeighbor(indexB, indexC, neighbor);
                    neighbor.SetNeighbor(indexB, indexC, triangle);
                }
                else
                {
                    edgeCheckList.Add(edgeBC, triangle);
                }

                if(edgeCheckList.TryGetValue(edgeCA, out neighbor))
                {
                    triangle.SetNeighbor(indexC, indexA, neighbor);
                    neighbor.SetNeighbor(indexC, indexA, triangle);
                }
                else
                {
                    edgeCheckList.Add(edgeCA, triangle);
                }
            }

            return triangles;
        }

        /// <summary>
        /// Shortcut method
        /// </summary>
        private void QuantizedPointsFromPoint(PRCVector3d pVector, out int pPointX, out int pPointY, out int pPointZ)
        {
            // The cast to int wraps for values beyond the int range, so a tolerance too small for
            // the model size gives wrong grid values.
            pPointX = (int)Math.Round(pVector.X/_tolerance);
            pPointY = (int)Math.Round(pVector.Y/_tolerance);
            pPointZ = (int)Math.Round(pVector.Z/_tolerance);
        }
        
        /// <summary>
        /// Helper Class to save [M] triangle connectivity information in [M] triangle edge.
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
                // The sum is symmetric, matching Equals, which treats an edge and its reverse as
                // the same.
                return IndexA + IndexB;
            }

            public override string ToString()
            {
                return "TriangleEdge[" + IndexA + "-" + IndexB + "]";
            }

            public bool Equals(TriangleEdge other)
            {
                // other is not checked for null, so Equals(object) with a non-edge argument
                // throws.
                return (IndexA == other.IndexA && IndexB == other.IndexB) || (IndexA == other.IndexB && IndexB == other.IndexA);
            }
        }

        /// <summary>
        /// Helper Class to save [M] triangle information in [M] triangle edge.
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

            public void SetNeighbor(int pG, int pH, Triangle pNeighbor)
            {
                if(IsEdgeEqual(A, B, pG, pH))
                {
                    NeighborAB = pNeighbor;
                }
                else if(IsEdgeEqual(B, C, pG, pH))
                {
                    NeighborBC = pNeighbor;
                }
                else if(IsEdgeEqual(C, A, pG, pH))
                {
                    NeighborCA = pNeighbor;
                }
            }

            /// <summary>
            /// Returns -1 when the given edge is not one of this triangle's edges.
            /// </summary>
            internal int ForeignVertex(int a, int b)
            {
                if(IsEdgeEqual(A, B, a, b))
                {
                    return C;
                }
                if(IsEdgeEqual(A, C, a, b))
                {
                    return B;
                }
                if(IsEdgeEqual(B, C, a, b))
                {
                    return A;
                }
                return -1;
            }

            private bool IsEdgeEqual(int edgeAStart, int edgeAEnd, int edgeBStart, int edgeBEnd)
            {
                return (edgeAStart == edgeBStart && edgeAEnd == edgeBEnd) || (edgeAStart == edgeBEnd && edgeAEnd == edgeBStart);
            }

            public override string ToString()
            {
                return "Triangle[" + A + "-" + B + "-" + C + "]";
            }

            /// <summary>
            /// Returns the neighbour across the given edge in either direction, or null for a
            /// border edge or an edge not on this triangle.
            /// </summary>
            internal Triangle NextWithStart(int a, int b)
            {
                if(IsEdgeEqual(A, B, a, b))
                {
                    return NeighborAB;
                }
                if(IsEdgeEqual(B, C, a, b))
                {
                    return NeighborBC;
                }
                if(IsEdgeEqual(C, A, a, b))
                {
                    return NeighborCA;
                }
                return null;
            }
        }
    }
}
