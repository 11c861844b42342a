/*
 * Turns trim loops on a parameterized surface into triangles stored in a shared MeshInformation. A
 * caller hands AddToMesh a mesh and loops of vertex indices. The loops go into the
 * ParameterizedLoopSet, which orients them when OuterLoopFirst is set. They are then joined across
 * a periodic edge, flattened into one point list with a list of indices per loop, optionally
 * topped up with interior points, and triangulated by a MeshTriangulator under the loop
 * constraints. The triangles are written back as TriangleFace records. Derived builders supply the
 * mapping between 3D positions and UV, the normals, and the hooks for interior points and
 * collapsed edges. The class also holds comparers, segment-crossing, wrap-around and winding
 * helpers that work on UV points.
 */
using Mirilix.Core.NORTEVEX.Meshing.ParameterizedLoops;
using Mirilix.Core.NORTEVEX.PRC.Types.Surface;
using Mirilix.Core.SharedUtilities;
using System;
using System.Collections.Generic;

#nullable enable

namespace Mirilix.Core.NORTEVEX.Meshing
{
    #region Meshing
    #region MeshBuilder

    /// <summary>
    /// Abstract base for surface meshers. The state set in the constructor (periodicity, material
    /// side, winding, tolerance, flip mode) is read again on every triangulation, so changing it
    /// through FlipMaterialDirection affects later calls.
    /// </summary>
    public abstract class MeshBuilder
    {
        public static bool PrintDebug = false;
        
        #region Sorter classes
        /// <summary>
        /// Orders point indices by distance in UV from a fixed centre, nearest first. It compares
        /// squared lengths, because dropping the square root keeps the same order at less cost. It
        /// keeps a reference to the list it was given, so the indices it receives must point into
        /// that list.
        /// </summary>
        public class RadialSorter : Comparer<int>
        {
            List<PositionNormalUV> m_oPoints;
            BBVector2 m_oCenterVector;
            public RadialSorter(List<PositionNormalUV> pTotalPoints, BBVector2 pCenter)
            {
                m_oPoints = pTotalPoints;
                m_oCenterVector = pCenter;
            }

            public override int Compare(int x, int y)
            {
                double radv1_2 = (m_oPoints[x].UV - m_oCenterVector).LengthSquared();
                double radv2_2 = (m_oPoints[y].UV - m_oCenterVector).LengthSquared();
                return radv1_2.CompareTo(radv2_2);
            }
        }
        /// <summary>
        /// Same ordering as RadialSorter, but it measures squared distance between 3D positions
        /// instead of UV coordinates.
        /// </summary>
        public class RadialSorter3D : Comparer<int>
        {
            List<PositionNormalUV> m_oPoints;
            BBVector3 m_oCenterVector;
            public RadialSorter3D(List<PositionNormalUV> pTotalPoints, BBVector3 pCenter)
            {
                m_oPoints = pTotalPoints;
                m_oCenterVector = pCenter;
            }

            public override int Compare(int x, int y)
            {
                double radv1_2 = (m_oPoints[x].Position - m_oCenterVector).LengthSquared();
                double radv2_2 = (m_oPoints[y].Position - m_oCenterVector).LengthSquared();
                return radv1_2.CompareTo(radv2_2);
            }
        }

        /// <summary>
        /// Same UV distance ordering as RadialSorter, applied to linked-list nodes. Each node's
        /// Value is the index into the point list.
        /// </summary>
        public class RadialNodeSorter : Comparer<LinkedListNode<int>>
        {
            List<PositionNormalUV> m_oPoints;
            BBVector2 m_oCenterVector;
            public RadialNodeSorter(List<PositionNormalUV> pTotalPoints, BBVector2 pCenter)
            {
                m_oPoints = pTotalPoints;
                m_oCenterVector = pCenter;
            }

            public override int Compare(LinkedListNode<int> x, LinkedListNode<int> y)
            {
                double radv1_2 = (m_oPoints[x.Value].UV - m_oCenterVector).LengthSquared();
                double radv2_2 = (m_oPoints[y.Value].UV - m_oCenterVector).LengthSquared();
                return radv1_2.CompareTo(radv2_2);
            }
        }

        /// <summary>
        /// This and the five comparers after it sort points or raw UV vectors by a single
        /// coordinate, increasing or decreasing. Points with equal keys keep no defined relative
        /// order under List.Sort.
        /// </summary>
        protected class PNUVSorter_IncreasingU : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y) { return x.UV.X.CompareTo(y.UV.X); }
        }
        protected class UVSorter_IncreasingU : Comparer<BBVector2>
        {
            public override int Compare(BBVector2 x, BBVector2 y) { return x.X.CompareTo(y.X); }
        }
        protected class PNUVSorter_DecreasingU : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y) { return y.UV.X.CompareTo(x.UV.X); }
        }
        protected class UVSorter_IncreasingV : Comparer<BBVector2>
        {
            public override int Compare(BBVector2 x, BBVector2 y) { return x.Y.CompareTo(y.Y); }
        }
        protected class PNUVSorter_IncreasingV : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y) { return x.UV.Y.CompareTo(y.UV.Y); }
        }
        protected class PNUVSorter_DecreasingV : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y) { return y.UV.Y.CompareTo(x.UV.Y); }
        }

        /// <summary>
        /// Orders crossings by the U coordinate of the point their node refers to, smallest first.
        /// </summary>
        private class IncreasingTheta : Comparer<Crossing>
        {
            private List<PositionNormalUV> m_oPoints;
            public IncreasingTheta(List<PositionNormalUV> pPoints)
            {
                m_oPoints = pPoints;
            }

            public override int Compare(Crossing x, Crossing y) {
                return m_oPoints[x.Node.Value].UV.X.CompareTo(m_oPoints[y.Node.Value].UV.X);
            }
        }
        /// <summary>
        /// Orders crossings by the V of their points, largest first, because the arguments are
        /// compared in reverse. Example: crossings at V 0.7 and V 0.3 sort with the 0.7 one first.
        /// </summary>
        protected class DecreasingPhi : Comparer<Crossing>
        {
            private List<PositionNormalUV> m_oPoints;
            public DecreasingPhi(List<PositionNormalUV> pPoints)
            {
                m_oPoints = pPoints;
            }

            public override int Compare(Crossing x, Crossing y)
            {
                double first = m_oPoints[y.Node.Value].UV.Y;
                double second = m_oPoints[x.Node.Value].UV.Y;
                // When two crossings sit at the same V within DoubleComparer.Precision, the V of
                // each node's preceding loop vertex decides the order instead. retreatNode wraps
                // to the last vertex when a node is first in its loop.
                if (DoubleComparer.Equals(first, second, DoubleComparer.Precision))
                {
                    first = m_oPoints[retreatNode(y.Node).Value].UV.Y;
                    second = m_oPoints[retreatNode(x.Node).Value].UV.Y;
                }
                return first.CompareTo(second);
            }
        }
        #endregion
        /// <summary>
        /// When set, AuxAddToMesh asks CreateInteriorPoints for extra points to triangulate along
        /// with the loop points. The base version of that method returns none.
        /// </summary>
        protected bool m_bHasInteriorPoints;
        protected bool m_bXIsPeriodic;
        protected bool m_bXHasCrossings;
        protected bool m_bYIsPeriodic;
        /// <summary>
        /// Passed to every MeshTriangulator that this builder creates, so it decides which side of
        /// each constraint loop gets filled.
        /// </summary>
        protected bool m_bMaterialToLeft;
        protected double m_fTolerance;
        /// <summary>
        /// Edge-flip rule handed to the triangulator by AuxAddToMesh.
        /// </summary>
        protected MeshTriangulator.FlipMode m_eFlipMode;
        /// <summary>
        /// Created in the constructor and never replaced, so every SetTrimLoops call reinitializes
        /// the same loop set.
        /// </summary>
        protected ParameterizedLoopSet m_oLoopSet;
        protected string m_sName;
        public static double TwoPI = Math.PI * 2.0;
        public static double HalfPI = Math.PI / 2.0;

        #region "Public Properties"
        public ParameterizedLoopSet LoopSet { get { return m_oLoopSet; } }
        public MeshInformation? MeshInfo { get; set; }
        /// <summary>
        /// Base value of zero for U; derived builders can override it.
        /// </summary>
        public virtual double UnperiodicMinU { get { return 0; } }
        public virtual double UnperiodicMinV { get { return 0; } }
        /// <summary>
        /// Period length along U, set to 2π by the constructor. The interior-point code uses it to
        /// close the last bucket and to span each ray across one full period.
        /// </summary>
        public double LengthU { get; protected set; }
        public double LengthV { get; protected set; }
        public bool UIsPeriodic { get { return m_bXIsPeriodic; } }
        public bool VIsPeriodic { get { return m_bYIsPeriodic; } }
        public bool MaterialToLeft { get { return m_bMaterialToLeft; } }
        /// <summary>
        /// When false, AddTrianglesToMeshInfo swaps the second and third corner of every triangle,
        /// which reverses its winding.
        /// </summary>
        public bool OutwardFacingNormals { get; protected set; }
        /// <summary>
        /// When set, both SetTrimLoops overloads call OrientLoops on the loop set after it is
        /// initialized.
        /// </summary>
        public bool OuterLoopFirst { get; protected set; }
        #endregion

        #region Construction
        /// <summary>
        /// Looks up the position in MeshInfo.Points and hands it to the abstract 3D overload.
        /// MeshInfo must be set, or the null-forgiving access throws.
        /// </summary>
        public virtual PositionNormalUV ConvertToUV(int pPositionIndex) { return ConvertToUV(MeshInfo!.Points[pPositionIndex]); }

        /// <summary>
        /// Sets both periods to 2π and gives the builder its own MeshInformation at the given
        /// tolerance. AddToMesh later replaces that mesh with the caller's.
        /// </summary>
        public MeshBuilder(bool pXIsPeriodic, bool pYIsPeriodic, bool pMaterialToLeft, bool pOutwardFacingNormals, bool pOuterLoopFirst, bool pHasInteriorPoints, MeshTriangulator.FlipMode pFlipMode, double pTolerance)
        {
            m_bXIsPeriodic = pXIsPeriodic;
            m_bYIsPeriodic = pYIsPeriodic;
            m_bMaterialToLeft = pMaterialToLeft;
            OutwardFacingNormals = pOutwardFacingNormals;
            OuterLoopFirst = pOuterLoopFirst;
            m_fTolerance = pTolerance;
            m_bHasInteriorPoints = pHasInteriorPoints;
            m_eFlipMode = pFlipMode;
            LengthU = TwoPI;
            LengthV = TwoPI;
            MeshInfo = new MeshInformation(pTolerance);
            // The loop set is built last and gets this builder, so all flags and the mesh are
            // already assigned if it reads them.
            m_oLoopSet = new ParameterizedLoopSet(this);
        }
        #endregion

        #region IMeshBuilder Members
        /// <summary>
        /// Loads index loops into the loop set. Initialize runs before OrientLoops because
        /// orientation works on the loaded loops.
        /// </summary>
        internal virtual void SetTrimLoops(List<List<int>> pTrimLoops)
        {
            m_oLoopSet.Initialize(pTrimLoops);
            if (OuterLoopFirst)
            {
                m_oLoopSet.OrientLoops();
            }
        }

        /// <summary>
        /// Same as the index overload, but the loops arrive already parameterized as
        /// PositionNormalUV values.
        /// </summary>
        protected virtual void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            m_oLoopSet.Initialize(pParameterizedTrimLoops);
            if (OuterLoopFirst)
            {
                m_oLoopSet.OrientLoops();
            }
        }

        public abstract bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv);
        public abstract BBVector3 GetNormal(BBVector3 pPosition);
        public abstract BBVector3 GetNormal(BBVector2 pUV);
        /// <summary>
        /// ConvertFromUV is also passed as the evaluation delegate for the AdaptiveSurfaceEvaluator
        /// in CreateInteriorPoints_RayBucketMethod, so it must accept any UV along a full period.
        /// </summary>
        public abstract PositionNormalUV ConvertToUV(BBVector3 pPosition);
        public abstract BBVector3 ConvertFromUV(BBVector2 pUV);
        /// <summary>
        /// Adds each 3D vertex to the current MeshInfo and keeps the index that AddVertex returns,
        /// then loads the loops as index loops. The vertices therefore go into whichever mesh
        /// MeshInfo holds at the time of the call.
        /// </summary>
        protected void SetTrimLoops(List<List<BBVector3>> pTrimLoops)
        {
            List<List<int>> _TrimLoops = new List<List<int>>(pTrimLoops.Count);
            foreach (List<BBVector3> _loop in pTrimLoops)
            {
                List<int> _tmpLoop = new List<int>(_loop.Count);
                foreach (BBVector3 v in _loop)
                {
                    _tmpLoop.Add(MeshInfo!.AddVertex(v));
                }
                _TrimLoops.Add(_tmpLoop);
            }

            this.SetTrimLoops(_TrimLoops);
        }

        /// <summary>
        /// Entry point for index loops. The order matters: the target mesh is adopted first so that
        /// the loops and triangles refer to it, then the loops are loaded, then triangles are built
        /// and added under pAttributeIndex.
        /// </summary>
        public virtual void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            MeshInfo = pMeshInfo;
            SetTrimLoops(pTrimLoops);
            AuxAddToMesh(pAttributeIndex);
        }

        /// <summary>
        /// This overload only adopts the target mesh. It loads no loops and produces no triangles.
        /// </summary>
        public virtual void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
        {
            MeshInfo = pMeshInfo;
        }

        /// <summary>
        /// Runs the triangulation pipeline on the loops already held by the loop set. The periodic
        /// seam is connected before BuildIndexLoops, so the flattened points and index loops
        /// include that joining.
        /// </summary>
        protected void AuxAddToMesh(int pAttributeIndex)
        {
            m_oLoopSet.ConnectAcrossPeriodicEdge();
            m_oLoopSet.BuildIndexLoops(out var totalPoints, out var indexLoops);

            List<int> triangleIndices = new(totalPoints.Count);
            List<int> triangles;
            // Every loop point index goes into the list of indices the triangulator may use, in
            // loop order.
            foreach (var _list in indexLoops)
            {
                foreach (int index in _list)
                {
                    triangleIndices.Add(index);
                }
            }
            if (m_bHasInteriorPoints)
            {
                var interiorPoints = CreateInteriorPoints(indexLoops, totalPoints);
                for (int k = 0; k < interiorPoints.Count; k++)
                {
                    // The index is taken before the point is appended, so it equals the point's
                    // position in totalPoints. Example: with 40 loop points, the first interior
                    // point gets index 40.
                    triangleIndices.Add(totalPoints.Count);
                    totalPoints.Add(interiorPoints[k]);
                }
            }

            // The index loops act as constraints, so triangle edges follow the trim boundaries.
            triangles = TriangulateDelaunay(indexLoops, totalPoints, m_eFlipMode, triangleIndices);

            AddTrianglesToMeshInfo(pAttributeIndex, totalPoints, triangles);
        }

        /// <summary>
        /// Reads the flat triangle list three indices at a time and maps each corner to its
        /// position and normal indices in the mesh. The list length is expected to be a multiple of
        /// three.
        /// </summary>
        protected void AddTrianglesToMeshInfo(int pAttributeIndex, List<PositionNormalUV> totalPoints, List<int> triangles)
        {
            for (int i = 0; i < triangles.Count; i += 3)
            {
                int t0, t1, t2;
                if (OutwardFacingNormals)
                {
                    t0 = triangles[i];
                    t1 = triangles[i + 1];
                    t2 = triangles[i + 2];
                }
                else
                {
                    // Swapping corners 1 and 2 flips the triangle's facing while keeping its first
                    // corner.
                    t0 = triangles[i];
                    t1 = triangles[i + 2];
                    t2 = triangles[i + 1];
                }

                TriangleFace tri = new();
                tri.Corners[0].PositionIndex = (uint)totalPoints[t0].PositionIndex;
                tri.Corners[0].NormalIndex = (uint)totalPoints[t0].NormalIndex;
                tri.Corners[1].PositionIndex = (uint)totalPoints[t1].PositionIndex;
                tri.Corners[1].NormalIndex = (uint)totalPoints[t1].NormalIndex;
                tri.Corners[2].PositionIndex = (uint)totalPoints[t2].PositionIndex;
                tri.Corners[2].NormalIndex = (uint)totalPoints[t2].NormalIndex;
                MeshInfo!.AddTriangle(tri, pAttributeIndex);
            }
        }

        /// <summary>
        /// Iterates through the loops, copies the PositionNormalUV structs into totalPoints,
        /// saves the index location in totalPoints, and creates a LinkedList with the indices
        /// of the loop in it.
        /// </summary>
        protected void BuildIndexLoops(LinkedList<List<PositionNormalUV>> pLoops, ref List<PositionNormalUV> pTotalPoints, ref LinkedList<LinkedList<int>> pIndexLoops)
        {
            // Appends without any filtering. Indices continue from pTotalPoints.Count, so several
            // calls can add to the same point list and each index stays valid.
            for (var _node = pLoops.First; _node != null; _node = _node.Next)
            {
                var _loop = _node.Value;
                LinkedList<int> _tmpLoop = new();
                for (int i = 0; i < _loop.Count; i++)
                {
                    _tmpLoop.AddLast(pTotalPoints.Count);
                    pTotalPoints.Add(_loop[i]);
                }
                pIndexLoops.AddLast(_tmpLoop);
            }
        }

        /// <summary>
        /// Iterates through the loops, copies the PositionNormalUV structs into totalPoints,
        /// saves the index location in totalPoints, and creates a LinkedList with the indices
        /// of the loop in it.
        /// </summary>
        protected void BuildIndexLoops(List<List<PositionNormalUV>> pLoops, ref List<PositionNormalUV> pTotalPoints, ref LinkedList<LinkedList<int>> pIndexLoops)
        {
            // Unlike the LinkedList overload, this one also cleans up the points as it copies
            // them. Vertices where the loop doubles back are dropped from the caller's loop, and
            // vertices with a NaN UV get a UV and normal taken from their neighbours. Neighbours
            // wrap around, so the first vertex's previous is the last.
            foreach (var _loop in pLoops)
            {
                LinkedList<int> _tmpLoop = new();
                for (int i = 0; i < _loop.Count; i++)
                {
                    PositionNormalUV _pnuv = _loop[i];
                    BBVector2 _uv = _pnuv.UV;
                    BBVector2 _previousUV;
                    BBVector2 _nextUV;

                    _previousUV = (i > 0) ? _loop[i - 1].UV : _loop[_loop.Count - 1].UV;
                    _nextUV = (i < _loop.Count - 1) ? _loop[i + 1].UV : _loop[0].UV;
                    // Loops of three or fewer vertices are never trimmed, so a triangle loop
                    // survives unchanged.
                    if (_loop.Count > 3)
                    {
                        BBVector2 _prevDir = _uv - _previousUV;
                        _prevDir.Normalize();
                        BBVector2 _nextDir = _nextUV - _uv;
                        _nextDir.Normalize();
                        double _dot = BBVector2.Dot(_prevDir, _nextDir);
                        // A dot product of the unit incoming and outgoing directions near −1 means
                        // the path turns back on itself by almost 180°. A vertex with a NaN UV
                        // gives a NaN dot product, which fails this test, so it falls through to
                        // the repair below.
                        if (_dot < -0.99999999)
                        {
                            // we've got doubling-back vertices!
                            _loop.RemoveAt(i--);
                            // Decrementing i before removal makes the next pass look at the vertex
                            // that moved into this slot, now with a new previous neighbour.
                            continue;
                        }
                    }

                    if (double.IsNaN(_uv.X) || double.IsNaN(_uv.Y))
                    {
                        // A gap of more than π between the neighbours is taken as a wrap across
                        // the seam, so 2π is added before averaging. Example: neighbours at 6.1
                        // and 0.2 give (6.1 + 0.2 + 6.283) / 2 ≈ 6.29, on the seam, instead of
                        // 3.15 on the far side.
                        if (Math.Abs(_previousUV.X - _nextUV.X) > Math.PI)
                            _uv.X = (_previousUV.X + _nextUV.X + TwoPI) / 2.0;
                        else
                            _uv.X = (_previousUV.X + _nextUV.X) / 2.0;
                        if (Math.Abs(_previousUV.Y - _nextUV.Y) > Math.PI)
                            _uv.Y = (_previousUV.Y + _nextUV.Y + TwoPI) / 2.0;
                        else
                            _uv.Y = (_previousUV.Y + _nextUV.Y) / 2.0;

                        // The repaired UV and a normal from GetNormal are written into the copy
                        // that goes to pTotalPoints.
                        _pnuv.UV = _uv;
                        _pnuv.Normal = GetNormal(_uv);
                    }

                    _tmpLoop.AddLast(pTotalPoints.Count);
                    pTotalPoints.Add(_pnuv);
                }
                pIndexLoops.AddLast(_tmpLoop);
            }
        }

        /// <summary>
        /// Determines if the edge made by pStart and pEnd can see pTest.
        /// </summary>
        private static bool HullEdgeIsVisible(int pStart, int pEnd, int pTest, List<PositionNormalUV> pPoints)
        {
            BBVector2 _start = pPoints[pStart].UV;
            BBVector2 _end   = pPoints[pEnd].UV;
            BBVector2 _test  = pPoints[pTest].UV;

            BBVector2 _vectorOne = _start - _test;
            BBVector2 _vectorTwo = _end - _start;

            double _sep = Math.Abs(_vectorOne.Y * _vectorTwo.X / 1000000.0);

            double _resultOne = _vectorOne.X * _vectorTwo.Y;
            double _resultTwo = _vectorOne.Y * _vectorTwo.X;

            return (_resultOne < (_resultTwo - _sep))
                && !(new DoubleComparer().Equals(_resultOne, _resultTwo));
        }

        /// <summary>Calculates triangles from n2d3 or PositionNormalUV structs.</summary>
        /// <returns>A list containing the indices of:
        ///          t0_1, t0_2, t0_3, t1_1, t1_2, t1_3, ..., tn_1, tn2, tn3
        /// </returns>
        public List<int> TriangulateDelaunay(List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int>? pIndices = null)
        {
            // No constraint loops are passed, so the triangulation ignores any boundary and covers
            // only the points and indices given.
            return Aux_TriangulateDelaunay(null, pPoints, pFlipMode, pIndices);
        }

        public List<int> TriangulateDelaunay(List<List<int>> pConstraintLoops, List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int>? pIndices = null)
        {
            LinkedList<LinkedList<int>> _loops = new();
            foreach (var _loop in pConstraintLoops)
            {
                // Each loop is copied into a new LinkedList, so the triangulator never works on
                // the caller's lists.
                _loops.AddLast(new LinkedList<int>(_loop));
            }
            return Aux_TriangulateDelaunay(_loops, pPoints, pFlipMode, pIndices);

        }

        public List<int> TriangulateDelaunay(LinkedList<LinkedList<int>> pConstraintLoops, List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int>? pIndices = null)
        {
            return Aux_TriangulateDelaunay(pConstraintLoops, pPoints, pFlipMode, pIndices);
        }

        private List<int> Aux_TriangulateDelaunay(LinkedList<LinkedList<int>>? pConstraintLoops, List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int>? pIndices = null)
        {
            // A new triangulator is built for each call, using the builder's current material
            // side.
            MeshTriangulator triangulator = new MeshTriangulator(pFlipMode, m_bMaterialToLeft, pPoints, pIndices); 
            if (pConstraintLoops != null) triangulator.SetConstraintLoops(pConstraintLoops);
            return triangulator.Triangulate();
        }

        #region Simple line calcs
        /// <summary>
        /// Returns true if the infinite lines created by pA-to-pB and pC-to-pD cross within the
        /// bounds of pA, pB, pC, pD.  If the bounds check is not desired, pCheckBounds should be false.
        /// Crossings at the line ends are excluded unless pIncludeFirstEnds or pIncludeSecondEnds is set.
        /// </summary>
        public static bool LinesCross(BBVector2 pA, BBVector2 pB, BBVector2 pC, BBVector2 pD, bool pCheckBounds, out BBVector2 pCrossing, bool pIncludeFirstEnds = false, bool pIncludeSecondEnds = false)
        {
            // The crossing is zeroed first so the out value has a definite value on every path.
            // BBVector2.LinesCross then sets it.
            pCrossing = BBVector2.Zero;
            bool _result = BBVector2.LinesCross(pA, pB, pC, pD, out pCrossing);
            // Without the bounds check, the result is whatever BBVector2.LinesCross reports for
            // the lines.
            if (!pCheckBounds)
                return _result;
            if (_result)
            {
                DoubleComparer _comp = new();
                bool _resultBoth = true;
                // The crossing must lie inside the bounding box of both segments. Example:
                // (0,0)→(2,0) against (1,−1)→(1,1) crosses at (1,0), inside both boxes, so the
                // test passes.
                _resultBoth &= BBVector2.Bounded(pA.X, pB.X, pCrossing.X); // _one
                _resultBoth &= BBVector2.Bounded(pA.Y, pB.Y, pCrossing.Y); // _one
                if (_resultBoth)
                {
                    _resultBoth &= BBVector2.Bounded(pC.X, pD.X, pCrossing.X); // _two
                    _resultBoth &= BBVector2.Bounded(pC.Y, pD.Y, pCrossing.Y); // _two
                    if (_resultBoth)
                    {
                        // A crossing counts as an endpoint only if both of its coordinates match
                        // that endpoint. Example: (0,0)→(2,0) against (2,−1)→(2,1) meets at (2,0),
                        // which is pB, so the result is false unless pIncludeFirstEnds is set.
                        if (!pIncludeFirstEnds)
                        {
                            _resultBoth &= (!_comp.Equals(pA.X, pCrossing.X) || !_comp.Equals(pA.Y, pCrossing.Y)); // pA <> pCrossing
                            _resultBoth &= (!_comp.Equals(pB.X, pCrossing.X) || !_comp.Equals(pB.Y, pCrossing.Y)); // pB <> pCrossing
                        }
                        if (_resultBoth && !pIncludeSecondEnds)
                        {
                            _resultBoth &= (!_comp.Equals(pC.X, pCrossing.X) || !_comp.Equals(pC.Y, pCrossing.Y)); // pC <> pCrossing
                            _resultBoth &= (!_comp.Equals(pD.X, pCrossing.X) || !_comp.Equals(pD.Y, pCrossing.Y)); // pD <> pCrossing
                        }
                    }
                }
                return _resultBoth;
            }
            return false;
        }

        // A few handy functions to wrap around periodic lists
        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            // Treats the list as a ring, so the node after the last is the first. The node must
            // belong to a list, which the null-forgiving access assumes.
            if (pNode.Next == null) return pNode.List!.First!;
            return pNode.Next;
        }
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            // Ring counterpart of advanceNode: the node before the first is the last.
            if (pNode.Previous == null) return pNode.List!.Last!;
            return pNode.Previous;
        }
        #endregion

        #endregion

        #region IMeshBuilder Members
        public static void WriteLine(string message)
        {
        }

        /// <summary>
        /// Fills the meshinformation to complete the specified edge.  pIncreasingValues refers to the order in which
        /// the vertices are to be added to the MeshInformation - if the edge spans from (u1, v1) to (u2, v2), and that
        /// edge will have the surface material to the left, then we expect the material to be along V.  If
        /// pIncreasingValues is true, vertices are added increasing from v1 to v2.  Likewise, if FillEdge_AlongU is called
        /// and the edge spans from (u1, v1) to (u2, v2) with material to the left, we expect the material to be along
        /// U.  If pIncreasingValues is true, vertices are added from increasing u1 to increasing u2.
        /// </summary>
        /// <param name="pEdge">The edge to fill</param>
        /// <param name="pIncreasingValues">In which direction to add values along the edge.</param>
        public virtual void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
        {
        }
        /// <summary>
        /// Fills the meshinformation to complete the specified edge.  pIncreasingValues refers to the order in which
        /// the vertices are to be added to the MeshInformation - if the edge spans from (u1, v1) to (u2, v2), and that
        /// edge will have the surface material to the left, then we expect the material to be along V.  If
        /// pIncreasingValues is true, vertices are added increasing from v1 to v2.  Likewise, if FillEdge_AlongU is called
        /// and the edge spans from (u1, v1) to (u2, v2) with material to the left, we expect the material to be along
        /// U.  If pIncreasingValues is true, vertices are added from increasing u1 to increasing u2.
        /// </summary>
        /// <param name="pEdge">The edge to fill</param>
        /// <param name="pIncreasingValues">In which direction to add values along the edge.</param>
        public virtual void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
        {
        }
        #endregion

        #region Point orientation methods
        /// <summary>
        /// Uses the sign of the 2D cross product with a 1e-9 margin. Points on the line, or within
        /// the margin of it, count as not to the left.
        /// </summary>
        public static bool IsToLeft2D(BBVector2 pStart, BBVector2 pEnd, BBVector2 pTest) { return (BBVector2.Cross(pEnd - pStart, pTest - pStart) > 1e-9); }

        /// <summary>
        /// Returns true if pPoints "winds" counter clockwise.  Adapted from de Berg pg 6.
        /// </summary>
        public static bool LoopIsCCW(List<PositionNormalUV> pPoints)
        {
            // find the rightmost lowest point of the polygon
            int _rlIdx = 0;
            // Tracks the lowest point and breaks ties in Y by the larger X. At that extreme vertex
            // the polygon is locally convex, so the turn made there gives the winding of the whole
            // loop.
            BBVector2 _rlPoint = pPoints[0].UV;
            for (int i = 1; i < pPoints.Count; i++)
            {
                BBVector2 _thisPoint = pPoints[i].UV;
                // Points higher than the current pick are skipped. Points level with it are
                // skipped only when they lie further left.
                if (_thisPoint.Y > _rlPoint.Y)
                    continue;
                if (FloatUtil.Equals(_thisPoint.Y, _rlPoint.Y) && _thisPoint.X < _rlPoint.X)
                    continue;

                _rlIdx = i;
                _rlPoint = _thisPoint;
            }

            // The neighbours wrap at either end of the list. At least three points are needed,
            // because index 1 is always read.
            if (_rlIdx == 0)
                return IsToLeft2D(pPoints[pPoints.Count - 1].UV, pPoints[0].UV, pPoints[1].UV);
            if (_rlIdx == pPoints.Count - 1)
                return IsToLeft2D(pPoints[_rlIdx - 1].UV,        pPoints[_rlIdx].UV, pPoints[0].UV);
            return IsToLeft2D(pPoints[_rlIdx - 1].UV,      pPoints[_rlIdx].UV,   pPoints[_rlIdx + 1].UV);
        }

        /// <summary>
        /// Finds the convex hull of the loop's UV points with a quickhull split, then checks the
        /// winding of the first three hull vertices in input order. Hull vertices appear in the
        /// same cyclic order as in the loop, so they carry the loop's winding. It needs at least
        /// three points that are not collinear, or indexing the hull fails. A null list throws at
        /// its first use.
        /// </summary>
        public bool HasMaterialToLeft(List<PositionNormalUV>? pPoints)
        {
            List<int> _outerthing = new(pPoints!.Count);
            HashSet<int> _hull   = new HashSet<int>();
            HashSet<int> _unused = new HashSet<int>();
            for (int i = 1; i < pPoints.Count; i++)
            {
                _unused.Add(i);
            }
            double _tmpDist = double.MinValue;
            int _tmpMax = 0;
            int _baseIndex = 0;
            // Point 0 is the base of the starting triangle, and every other point begins as
            // unassigned.
            BBVector2 __tmpPoint = pPoints[_baseIndex].UV;
            foreach (int i in _unused)
            {
                BBVector2 _fromBase = pPoints[i].UV - __tmpPoint;
                double _tmpDistSq = _fromBase.LengthSquared();
                if (_tmpDistSq > _tmpDist)
                {
                    _tmpDist = _tmpDistSq;
                    _tmpMax = i;
                }
            }
            // The second corner is the point farthest from point 0, found by squared distance.
            int _secondIndex = _tmpMax;
            _unused.Remove(_secondIndex);
            BBVector2 _secondPoint = pPoints[_secondIndex].UV;
            _tmpDist = double.MinValue;
            _tmpMax = 0;
            foreach (int i in _unused)
            {
                // DistanceSquaredToLine returns a signed value, so this takes the point farthest
                // to the left of the line from the base to the second corner. That makes base →
                // second → third wind counter-clockwise.
                double _distSq = DistanceSquaredToLine(__tmpPoint, _secondPoint, pPoints[i].UV);
                if (_distSq > _tmpDist)
                {
                    _tmpDist = _distSq;
                    _tmpMax = i;
                }
            }

            int _thirdIndex = _tmpMax;
            _unused.Remove(_thirdIndex);

            Edge _fe = new();
            _fe.index1 = _baseIndex;
            _fe.index2 = _secondIndex;
            // Points with a positive cross product lie outside edge 0→_secondIndex and belong to
            // that edge for further splitting.
            foreach (int _other in _unused)
            {
                BBVector2 _toPoint = pPoints[_other].UV - __tmpPoint;
                BBVector2 _edgeDir = _secondPoint - __tmpPoint;
                // Cross(toPoint, edgeDir) > 0 puts the point to the right of the edge. For this
                // counter-clockwise triangle, the right side is outside.
                double _res = BBVector2.Cross(_toPoint, _edgeDir);
                if (_res > 0)
                {
                    _fe.AssociatedPoints.Add(_other);
                }
            }
            foreach (int i in _fe.AssociatedPoints)
            {
                _unused.Remove(i);
            }

            // Each edge only claims points not yet taken by an earlier edge, so every point is
            // assigned to at most one edge.
            Edge _se = new();
            _se.index1 = _secondIndex;
            _se.index2 = _thirdIndex;
            foreach (int _other in _unused)
            {
                BBVector2 _toPoint = pPoints[_other].UV - pPoints[_se.index1].UV;
                BBVector2 _edgeDir = pPoints[_se.index2].UV - pPoints[_se.index1].UV;
                double _res = BBVector2.Cross(_toPoint, _edgeDir);
                if (_res > 0)
                {
                    _se.AssociatedPoints.Add(_other);
                }
            }
            foreach (int i in _se.AssociatedPoints)
            {
                _unused.Remove(i);
            }

            Edge _te = new();
            _te.index1 = _thirdIndex;
            _te.index2 = _baseIndex;
            foreach (int _other in _unused)
            {
                BBVector2 _toPoint = pPoints[_other].UV - pPoints[_te.index1].UV;
                BBVector2 _edgeDir = pPoints[_te.index2].UV - pPoints[_te.index1].UV;
                double _res = BBVector2.Cross(_toPoint, _edgeDir);
                if (_res > 0)
                {
                    _te.AssociatedPoints.Add(_other);
                }
            }
            foreach (int i in _te.AssociatedPoints)
            {
                _unused.Remove(i);
            }

            // Edge has no equality override, so the set compares edges by reference.
            HashSet<Edge> _edges = new();
            _edges.Add(_fe);
            _edges.Add(_se);
            _edges.Add(_te);

            // Repeats until no split assigns any point to a new edge. Points that fall inside a
            // new triangle are simply left out, because they belong to the removed edge.
            bool _edgeAdded = true;
            while (_edgeAdded)
            {
                _edgeAdded = false;
                HashSet<Edge> _removeEdges = new();
                HashSet<Edge> _addEdges    = new();
                foreach (Edge _edge in _edges)
                {
                    if (_edge.AssociatedPoints.Count > 0)
                    {
                        double _farthest = float.MinValue;
                        int _farthestIndex = 0;
                        foreach (int _index in _edge.AssociatedPoints)
                        {
                            // The arguments are passed end first, so positive values mean the
                            // point lies to the right of the edge, which is outside the hull. The
                            // maximum is the next hull vertex.
                            double _distance = DistanceSquaredToLine(pPoints[_edge.index2].UV, pPoints[_edge.index1].UV, pPoints[_index].UV);
                            if (_distance > _farthest)
                            {
                                _farthest = _distance;
                                _farthestIndex = _index;
                            }
                        }
                        // add edges, remove old edge
                        // add points to associated edge if appropriate
                        _removeEdges.Add(_edge);
                        // The edge is split at the farthest point into start → far and far → end.
                        // Each half claims the points still outside it, with a 0.0001 margin so
                        // near-collinear points are dropped.
                        Edge _firstHalf = new();
                        _firstHalf.index1 = _edge.index1;
                        _firstHalf.index2 = _farthestIndex;
                        // only have to check non-included points
                        foreach (int _index in _edge.AssociatedPoints)
                        {
                            BBVector2 _toPoint = pPoints[_index].UV - pPoints[_firstHalf.index1].UV;
                            BBVector2 _edgeDir = pPoints[_firstHalf.index2].UV - pPoints[_firstHalf.index1].UV;
                            double _res = BBVector2.Cross(_toPoint, _edgeDir);
                            if (_res > 0.0001)
                            {
                                _edgeAdded = true;
                                _firstHalf.AssociatedPoints.Add(_index);
                            }
                        }
                        // New edges are collected apart from the set and merged after the loop,
                        // because changing a HashSet while enumerating it throws.
                        _addEdges.Add(_firstHalf);
                        foreach (int i in _firstHalf.AssociatedPoints)
                        {
                            _edge.AssociatedPoints.Remove(i);
                        }

                        Edge _secondHalf = new();
                        _secondHalf.index1 = _farthestIndex;
                        _secondHalf.index2 = _edge.index2;
                        // only have to check non-included points
                        foreach (int _index in _edge.AssociatedPoints)
                        {
                            BBVector2 _toPoint = pPoints[_index].UV - pPoints[_secondHalf.index1].UV;
                            BBVector2 _edgeDir = pPoints[_secondHalf.index2].UV - pPoints[_secondHalf.index1].UV;
                            double _res = BBVector2.Cross(_toPoint, _edgeDir);
                            if (_res > 0.0001)
                            {
                                _edgeAdded = true;
                                _secondHalf.AssociatedPoints.Add(_index);
                            }
                        }
                        _addEdges.Add(_secondHalf);
                        foreach (int i in _secondHalf.AssociatedPoints)
                        {
                            _edge.AssociatedPoints.Remove(i);
                        }
                    }
                }
                // remove old edges
                while (_removeEdges.Count > 0)
                {
                    // Takes any one element through a fresh enumerator and removes it from both
                    // sets, until none are left.
                    var _enumer = _removeEdges.GetEnumerator(); _enumer.MoveNext();
                    var _value = _enumer.Current;
                    _edges.Remove(_value);
                    _removeEdges.Remove(_value);
                }
                // add new edges
                foreach (Edge _edge in _addEdges)
                {
                    _edges.Add(_edge);
                }
            }

            // Each hull edge's start is a hull vertex, so the edge starts together give the whole
            // hull.
            foreach (Edge _edge in _edges)
            {
                _hull.Add(_edge.index1);
            }

            List<int> _hullIndices = new List<int>();
            // Keeps the three hull vertices with the lowest indices, in ascending order.
            for (int i = 0; i < pPoints.Count; i++)
            {
                if (_hull.Contains(i))
                {
                    _hullIndices.Add(i);
                }
                if (_hullIndices.Count == 3)
                {
                    break;
                }
            }

            // With a = first, b = second and c = third vertex, Cross(a − b, c − b) > 0 means a, b,
            // c turn clockwise. Example: (0,0), (1,0), (1,1) go counter-clockwise and give −1, so
            // the result is false.
            BBVector2 P1_hull = pPoints[_hullIndices[0]].UV - pPoints[_hullIndices[1]].UV;
            BBVector2 P2_hull = pPoints[_hullIndices[2]].UV - pPoints[_hullIndices[1]].UV;
            return BBVector2.Cross(P1_hull, P2_hull) > 0;
        }

        /// <summary>
        /// Returns the signed perpendicular distance from the line, not its square: the cross
        /// product of the unit line direction with the offset to the test point. The value is
        /// positive when the point lies to the left of first → second.
        /// </summary>
        private double DistanceSquaredToLine(BBVector2 firstPoint, BBVector2 secondPoint, BBVector2 testPoint)
        {
            BBVector2 _lineDir = secondPoint - firstPoint;
            _lineDir.Normalize();
            BBVector2 _toTest = testPoint - firstPoint;
            return BBVector2.Cross(_lineDir, _toTest);
        }

        /// <summary>
        /// Takes effect on the next triangulation, since each new MeshTriangulator reads the
        /// current value.
        /// </summary>
        public void FlipMaterialDirection()
        {
            m_bMaterialToLeft = !m_bMaterialToLeft;
        }

        /// <summary>
        /// Candidate hull edge from index1 to index2. AssociatedPoints holds the points still
        /// outside it.
        /// </summary>
        private class Edge
        {
            public int index1;
            public int index2;
            public HashSet<int> AssociatedPoints = new HashSet<int>();
        }
        #endregion

        #region Interior point methods
        /// <summary>
        /// Default hook that yields no interior points. Derived builders override it to fill large
        /// regions inside the loops.
        /// </summary>
        protected virtual List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            return new List<PositionNormalUV>();
        }

        /// <summary>
        /// pPoints are bucket centres, spaced along V or U. The UV period is cut into buckets
        /// around them, loop segments are sorted into the buckets they pass through, and each
        /// bucket shoots a ray along the other parameter to find loop crossings. The surface is
        /// then sampled between pairs of crossings to give interior points. At least two centres
        /// are needed.
        /// </summary>
        internal List<PositionNormalUV> CreateInteriorPoints_RayBucketMethod(List<PositionNormalUV> pPoints, LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            List<BBVector2> _uComponents = new();
            List<LoopBucket> _buckets = new();
            bool _vBuckets = true;
            // Buckets run along V when the first two centres differ in V. When they share V, the
            // method switches to buckets along U.
            double _diff = pPoints[1].UV.Y - pPoints[0].UV.Y;
            if (FloatUtil.Equals(_diff, 0))
            {
                _vBuckets = false;
                _diff = pPoints[1].UV.X - pPoints[0].UV.X;
            }
            if (_vBuckets)
            {
                //Create the concave buckets for our fill structures
                _buckets.Add(new LoopBucket(pPoints[0].UV.Y, m_oLoopSet.LowerLimitV, pPoints[0].UV.Y + _diff / 2.0, _vBuckets));
                for (int i = 1; i < pPoints.Count - 1; i++)
                {
                    // Each bucket ends halfway to the next centre and begins where the previous
                    // bucket ended, so the buckets tile the range with no gaps. Example: centres
                    // 0.5, 1.5, 2.5 with lower limit 0 give [0,1], [1,2] and a last bucket [2,
                    // 2π].
                    _buckets.Add(new LoopBucket(pPoints[i].UV.Y, _buckets[i - 1].UpperLimit, (pPoints[i + 1].UV.Y + pPoints[i].UV.Y) / 2.0, _vBuckets));
                }
                double _center = pPoints[pPoints.Count - 1].UV.Y;
                double _lower = _buckets[_buckets.Count - 1].UpperLimit;
                // The last bucket reaches the first bucket's lower limit plus one period, so the
                // buckets cover exactly one period.
                _buckets.Add(new LoopBucket(_center, _lower, _buckets[0].LowerLimit + LengthV, _vBuckets));
            }
            else
            {
                //Create the concave buckets for our fill structures
                _buckets.Add(new LoopBucket(pPoints[0].UV.X, m_oLoopSet.LowerLimitU, pPoints[0].UV.X + _diff / 2.0, _vBuckets));
                for (int i = 1; i < pPoints.Count - 1; i++)
                {
                    _buckets.Add(new LoopBucket(pPoints[i].UV.X, _buckets[i - 1].UpperLimit, (pPoints[i + 1].UV.X + pPoints[i].UV.X) / 2.0, _vBuckets));
                }
                double _center = pPoints[pPoints.Count - 1].UV.X;
                double _lower = _buckets[_buckets.Count - 1].UpperLimit;
                _buckets.Add(new LoopBucket(_center, _lower, _buckets[0].LowerLimit + LengthU, _vBuckets));
            }
            //Sort the index loops into the buckets
            for (var _node = pIndexLoops.First; _node != null; _node = _node.Next)
            {
                var _currentNode = _node.Value.First;
                // Fit the first node
                double _value = (_vBuckets) ? pTotalPoints[_currentNode!.Value].UV.Y : pTotalPoints[_currentNode!.Value].UV.X;
                int _j;
                for (_j = 0; _j < _buckets.Count; _j++)
                {
                    if (_buckets[_j].FitsInBucket(_value))
                    {
                        _buckets[_j].AddNode(_currentNode);
                        break;
                    }
                }
                if (_j == _buckets.Count)
                    return new List<PositionNormalUV>();

                // The walk starts at the second vertex and stops when it gets back there, so the
                // first vertex is checked again at the end of the loop.
                _currentNode = advanceNode(_currentNode);
                var _beginIndexLoop = _currentNode;

                // Fit the other nodes
                do
                {
                    _value = (_vBuckets) ? pTotalPoints[_currentNode!.Value].UV.Y : pTotalPoints[_currentNode!.Value].UV.X;
                    if (_buckets[_j].FitsInBucket(_value))
                    {
                        _buckets[_j].AddNode(_currentNode);
                    }
                    else // We have to fit the new node to the correct bucket
                    {
                        // When a vertex leaves the current bucket, neighbouring buckets are
                        // searched outward, one step up and one step down per pass, until one fits
                        // or both directions run out. If none fits, the vertex is not added and
                        // the current bucket stays.
                        int _up = _j + 1;
                        int _down = _j - 1;
                        while (_up < _buckets.Count && _up >= 0 || _down < _buckets.Count && _down >= 0) // Make sure we don't go on forever.
                        {
                            if (_up < _buckets.Count && _up >= 0)
                            {
                                if (_buckets[_up].FitsInBucket(_value))
                                {
                                    // The segment from the previous vertex to this one crosses
                                    // every bucket in between. Each of those buckets gets the
                                    // previous vertex, and the target bucket gets both ends.
                                    LinkedListNode<int>? _beginBucketIndexNode = retreatNode(_currentNode!);
                                    for (int i = _j + 1; i < _up; i++)
                                    {
                                        _buckets[i].AddNode(_beginBucketIndexNode);
                                    }
                                    _buckets[_up].AddNode(_beginBucketIndexNode);
                                    _buckets[_up].AddNode(_currentNode);
                                    _j = _up;
                                    break;
                                }
                                _up++;
                            }

                            if (_down < _buckets.Count && _down >= 0)
                            {
                                if (_buckets[_down].FitsInBucket(_value))
                                {
                                    LinkedListNode<int>? _beginBucketIndexNode = retreatNode(_currentNode!);
                                    for (int i = _j - 1; i > _down; i--)
                                    {
                                        _buckets[i].AddNode(_beginBucketIndexNode);
                                    }
                                    _buckets[_down].AddNode(_beginBucketIndexNode);
                                    _buckets[_down].AddNode(_currentNode);
                                    _j = _down;
                                    break;
                                }
                                _down--;
                            }
                        }
                    }
                    _currentNode = advanceNode(_currentNode!);
                }
                while (_currentNode != _beginIndexLoop);
            }

            //Send the rays and collect the crossings
            double _precision = ((_vBuckets) ? m_oLoopSet.MaxV - m_oLoopSet.MinV : m_oLoopSet.MaxU - m_oLoopSet.MinU) / 100.0;
            // The ray precision is 1% of the loop set's extent along the bucket direction. Buckets
            // centred within that distance of the minimum or maximum are skipped, since a ray
            // there would run along the boundary.
            foreach (var _bucket in _buckets)
            {
                if (Math.Abs(_bucket.CenterValue - ((_vBuckets) ? m_oLoopSet.MinV : m_oLoopSet.MinU)) < _precision) continue;
                if (Math.Abs(_bucket.CenterValue - ((_vBuckets) ? m_oLoopSet.MaxV : m_oLoopSet.MaxU)) < _precision) continue;

                var _uvs = _bucket.GetCrossingPoints(m_oLoopSet, pTotalPoints);
                if (_uvs.Count > 1) // We need at least two spans to triangulate
                {
                    if (_vBuckets)
                        _uvs.Sort(new UVSorter_IncreasingU());
                    else
                        _uvs.Sort(new UVSorter_IncreasingV());

                    // Crossings are paired in order along the ray, so an odd count cannot form
                    // pairs. The middle crossing is dropped to make the count even.
                    if (_uvs.Count % 2 == 1)
                    {
                        _uvs.RemoveAt(_uvs.Count / 2);
                    }

                    // Each bucket adds an even number of crossings, so pairing the combined list
                    // two at a time never mixes crossings from different buckets.
                    _uComponents.AddRange(_uvs);
                }
            }

            //Populate interiorpoints list
            List<PositionNormalUV> _interiorPoints = new();
            // Each pair is the entry and exit of one span inside the material.
            for (int i = 0; i < _uComponents.Count - 1; i += 2)
            {
                BBVector2 _beginUV = _uComponents[i];
                BBVector2 _endUV = _uComponents[i + 1];
                // If both ends of a pair share the ray coordinate, the pair is zero width. Such a
                // pair holds no span, so it is skipped.
                if ((_vBuckets && FloatUtil.Equals(_beginUV.X, _endUV.X)) || (!_vBuckets && FloatUtil.Equals(_beginUV.Y, _endUV.Y)))
                {
                    continue;
                }
                AdaptiveSurfaceEvaluator _eval;
                if (_vBuckets)
                {
                    // The evaluator samples the full period along the ray line at this pair's
                    // coordinate, using the builder's tolerance. Only samples inside the span are
                    // kept afterwards.
                    _eval = new AdaptiveSurfaceEvaluator(ConvertFromUV, new BBVector2(m_oLoopSet.LowerLimitU, _beginUV.Y),
                                                                        new BBVector2(m_oLoopSet.LowerLimitU + LengthU, _beginUV.Y), m_fTolerance);
                }
                else
                {
                    _eval = new AdaptiveSurfaceEvaluator(ConvertFromUV, new BBVector2(_beginUV.X, m_oLoopSet.LowerLimitV),
                                                                        new BBVector2(_beginUV.X, m_oLoopSet.LowerLimitV + LengthV), m_fTolerance);
                }
                var _first = _eval.EvaluateToNodes().First;
                while (_first != null)
                {
                    // Samples on or near either end of the span are dropped, using a margin of
                    // |value| / 10000. Example: for a span from 1.0 to 3.0, samples are kept only
                    // between 1.0001 and 2.9997.
                    if (( _vBuckets && (_first.Value.ParameterValue.X <= _beginUV.X + Math.Abs(_beginUV.X) / 10000.0 || _first.Value.ParameterValue.X >= _endUV.X - Math.Abs(_endUV.X) / 10000.0)) ||
                        (!_vBuckets && (_first.Value.ParameterValue.Y <= _beginUV.Y + Math.Abs(_beginUV.Y) / 10000.0 || _first.Value.ParameterValue.Y >= _endUV.Y - Math.Abs(_endUV.Y) / 10000.0)))
                    {
                        _first = _first.Next;
                        continue;
                    }
                    BBVector2 _point = _first.Value.ParameterValue;
                    // Each kept sample becomes a new point, with its position and normal taken
                    // from the surface at that UV.
                    PositionNormalUV _interiorPoint = new PositionNormalUV(MeshInfo!);
                    _interiorPoint.Position = ConvertFromUV(_point);
                    _interiorPoint.Normal = GetNormal(_point);
                    _interiorPoint.UV = _point;
                    _interiorPoints.Add(_interiorPoint);
                    _first = _first.Next;
                }
            }

            return _interiorPoints;
        }
        #endregion

        #region Degenerate segment methods

        /// <summary>Preprocesses a LoopSegment which represents a collapsed line.
        /// The BBMeshBuilder will invoke this method on all collapsed lines
        /// before beginning the parameterization process.  Definitely the best 
        /// use of this method is to insert added vertices into collapsed edges.
        /// </summary>
        internal virtual void PreProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
        }

        /// <summary>
        /// Processes a LoopSegment which represents a collapsed line.  The BBMeshBuilder
        /// will invoke this method on all collapsed lines during the parameterization process.
        /// </summary>
        internal virtual void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
        }
        #endregion

        #region Misc. methods

        /// <summary>
        /// Default hooks that do nothing. Derived builders can override them to react when vertices
        /// are added.
        /// </summary>
        internal virtual void VertexAdded(PositionNormalUV pnuv)
        {
        }
        internal virtual void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
        }

        /// <summary>
        /// Default hook that does nothing at the start of parameterization.
        /// </summary>
        internal virtual void BeginParameterization()
        {
        }
        #endregion
    }

    #endregion
    #endregion
}
