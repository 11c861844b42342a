/*
 * Turns the trim loops of a parametric surface into triangles, either appended as faces to a
 * shared MeshInformation or built into a Direct3D mesh. A derived builder supplies the mapping
 * between 3D positions and (u, v) parameters and the surface normals. One of the SetTrimLoops
 * overloads loads the loops into m_oLoopSet and must run first. AuxAddToMesh or AuxBuildMesh then
 * joins loops across the periodic seam, flattens them into one point list with index loops, and
 * optionally adds interior points from CreateInteriorPoints. A MeshTriangulator triangulates the
 * result, and the builder's flags set the winding and normal direction of the output. Static
 * helpers cover loop winding, segment crossing, convex-hull side tests and a mesh builder that
 * computes its own normals.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.PRC.Utility;
using Mirilix.Util;
using PRCVector3d = Mirilix.PRC.Types.PRCVector3d;

namespace Mirilix.Util._3D
{
    public abstract class MeshBuilder
    {
        /// <summary>
        /// Orders crossings by the U parameter of the point each crossing's node refers to. It
        /// holds the caller's point list by reference, so points added to that list later are
        /// visible to the comparisons.
        /// </summary>
        private class IncreasingTheta : Comparer<Crossing>
        {
            private List<PositionNormalUV> m_pPointsList;

            public IncreasingTheta(List<PositionNormalUV> pPoints)
                : base()
            {
                m_pPointsList = pPoints;
            }

            public override int Compare(Crossing x, Crossing y)
            {
                return m_pPointsList[x.Node.Value].UV.U.CompareTo(m_pPointsList[y.Node.Value].UV.U);
            }
        }

        /// <summary>
        /// Orders crossings by decreasing V, because Compare takes phi1 from y and phi2 from x.
        /// Example: x at V 1.0 and y at V 2.0 gives 2.0.CompareTo(1.0) = 1, so x sorts after y and
        /// the larger V comes first.
        /// </summary>
        protected class DecreasingPhi : Comparer<Crossing>
        {
            private List<PositionNormalUV> m_pPointsList;

            public DecreasingPhi(List<PositionNormalUV> pPoints)
                : base()
            {
                m_pPointsList = pPoints;
            }

            public override int Compare(Crossing x, Crossing y)
            {
                double phi1 = m_pPointsList[y.Node.Value].UV.V;
                double phi2 = m_pPointsList[x.Node.Value].UV.V;

                // When both crossings sit at the same V within DoubleComparer.Precision, the V of
                // the node before each one breaks the tie. retreatNode wraps from a loop's first
                // node to its last.
                if (DoubleComparer.Equals(phi1, phi2, DoubleComparer.Precision))
                {
                    phi1 = m_pPointsList[retreatNode(y.Node).Value].UV.V;
                    phi2 = m_pPointsList[retreatNode(x.Node).Value].UV.V;
                }

                return phi1.CompareTo(phi2);
            }
        }

        /// <summary>
        /// Hull edge used by HasMaterialToLeft. index1 and index2 are positions in the point list,
        /// and AssociatedPoints holds the indices still lying outside this edge that later splits
        /// must enclose.
        /// </summary>
        private class Edge
        {
            public int index1;
            public int index2;
            public HashSet<int> AssociatedPoints = new HashSet<int>();
        }

        /// <summary>
        /// Orders point indices by squared UV distance from a fixed center, which gives the same
        /// order as true distance without a square root. Example: with the center at (0,0), a point
        /// at (3,4) scores 25 and one at (1,1) scores 2, so the second sorts first.
        /// </summary>
        public class RadialSorter : Comparer<int>
        {
            private List<PositionNormalUV> m_pTotalPoints;
            private UVPair m_vCenter;

            public RadialSorter(List<PositionNormalUV> pTotalPoints, UVPair pCenter)
                : base()
            {
                m_pTotalPoints = pTotalPoints;
                m_vCenter = pCenter;
            }

            public override int Compare(int x, int y)
            {
                double diag1, diag2;
                UVPair vec1 = m_pTotalPoints[x].UV - m_vCenter;
                diag1 = vec1.LengthSquared();
                diag2 = (m_pTotalPoints[y].UV - m_vCenter).LengthSquared();
                return diag1.CompareTo(diag2);
            }
        }

        /// <summary>
        /// Same radial ordering as RadialSorter, measured on 3D positions instead of UV parameters.
        /// </summary>
        public class RadialSorter3D : Comparer<int>
        {
            private List<PositionNormalUV> m_pTotalPoints;
            private PRCVector3d m_vCenter;

            public RadialSorter3D(List<PositionNormalUV> pTotalPoints, PRCVector3d pCenter)
                : base()
            {
                m_pTotalPoints = pTotalPoints;
                m_vCenter = pCenter;
            }

            public override int Compare(int x, int y)
            {
                double diag1, diag2;
                PRCVector3d vec1 = m_pTotalPoints[x].Position - m_vCenter;
                diag1 = vec1.LengthSquared();
                diag2 = (m_pTotalPoints[y].Position - m_vCenter).LengthSquared();
                return diag1.CompareTo(diag2);
            }
        }

        /// <summary>
        /// Same radial ordering as RadialSorter, applied to linked-list nodes through the point
        /// index each node stores.
        /// </summary>
        public class RadialNodeSorter : Comparer<LinkedListNode<int>>
        {
            private List<PositionNormalUV> m_pTotalPoints;
            private UVPair m_vCenter;

            public RadialNodeSorter(List<PositionNormalUV> pTotalPoints, UVPair pCenter)
                : base()
            {
                m_pTotalPoints = pTotalPoints;
                m_vCenter = pCenter;
            }

            public override int Compare(LinkedListNode<int> x, LinkedListNode<int> y)
            {
                double diag1, diag2;
                UVPair vec1 = m_pTotalPoints[x.Value].UV - m_vCenter;
                diag1 = vec1.LengthSquared();
                diag2 = (m_pTotalPoints[y.Value].UV - m_vCenter).LengthSquared();
                return diag1.CompareTo(diag2);
            }
        }

        /// <summary>
        /// Ascending U comparers for PositionNormalUV; the UV-pair variant below compares bare
        /// parameters the same way.
        /// </summary>
        protected class PNUVSorter_IncreasingU : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y)
            {
                return x.UV.U.CompareTo(y.UV.U);
            }
        }

        protected class UVSorter_IncreasingU : Comparer<UVPair>
        {
            public override int Compare(UVPair x, UVPair y)
            {
                return x.U.CompareTo(y.U);
            }
        }

        /// <summary>
        /// Descending order comes from swapping the operands of CompareTo rather than negating the
        /// result.
        /// </summary>
        protected class PNUVSorter_DecreasingU : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y)
            {
                return y.UV.U.CompareTo(x.UV.U);
            }
        }

        /// <summary>
        /// Ascending V comparer, used by GetCrossingPoints to sort crossings when the dividers run
        /// along U.
        /// </summary>
        protected class UVSorter_IncreasingV : Comparer<UVPair>
        {
            public override int Compare(UVPair x, UVPair y)
            {
                return (x.V.CompareTo(y.V));
            }
        }

        protected class PNUVSorter_IncreasingV : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y)
            {
                return x.UV.V.CompareTo(y.UV.V);
            }
        }

        protected class PNUVSorter_DecreasingV : Comparer<PositionNormalUV>
        {
            public override int Compare(PositionNormalUV x, PositionNormalUV y)
            {
                return y.UV.V.CompareTo(x.UV.V);
            }
        }

        /// <summary>
        /// When true, both pipeline methods call CreateInteriorPoints and append its points after
        /// the boundary points before triangulating.
        /// </summary>
        protected bool m_bHasInteriorPoints = false;

        /// <summary>
        /// Exposed as UIsPeriodic, so the X flags of this class describe the U parameter and the Y
        /// flag describes V.
        /// </summary>
        protected bool m_bXIsPeriodic = false;
        protected bool m_bXHasCrossings = false;

        protected bool m_bYIsPeriodic = false;

        /// <summary>
        /// Passed to every MeshTriangulator this class creates and used by OrientLoops to pick loop
        /// directions. FlipMaterialDirection toggles it.
        /// </summary>
        protected bool m_bMaterialToLeft = true;
        /// <summary>
        /// Used as the tolerance of each new MeshInformation and of the adaptive row evaluation in
        /// GetCrossingPoints.
        /// </summary>
        protected double m_fTolerance;

        protected MeshTriangulator.FlipMode m_eFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D;
        /// <summary>
        /// Created in the constructor with this builder as owner. It holds the trim loops from
        /// SetTrimLoops until a pipeline method flattens them.
        /// </summary>
        protected ParameterizedLoops.ParameterizedLoopSet m_oLoopSet;

        /// <summary>
        /// Set by AuxBuildMesh and printed only when GetCrossingPoints cannot place a loop's first
        /// point in any bucket.
        /// </summary>
        protected string m_sName;

        public static bool PrintDebug = false;

        /// <summary>
        /// Default period of both parameters. It is also the wrap added when a NaN parameter is
        /// rebuilt from neighbours on opposite sides of the seam.
        /// </summary>
        public static double TwoPI = 2d * System.Math.PI;

        /// <summary>
        /// Shared by all instances for tolerant equality in the index-based LinesCross, LoopIsCCW
        /// and GetCrossingPoints.
        /// </summary>
        protected static DoubleComparer m_oDC = new DoubleComparer(1e11f);


        /// <summary>
        /// Destination of vertices and faces. AddToMesh replaces it with the caller's instance, and
        /// BuildMesh replaces it with a fresh one. SetTrimLoops with 3D points adds vertices to
        /// whichever instance is current, so it has to be assigned first.
        /// </summary>
        public Mirilix.PRC.Types.Topology.MeshInformation MeshInfo
        {
            get;
            protected set;
        }

        /// <summary>
        /// Both minimums are 0 in this class; derived builders may override them.
        /// </summary>
        public virtual double UnperiodicMinU
        {
            get
            {
                return 0;
            }
        }

        public virtual double UnperiodicMinV
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        /// Period length in U, set to 2π by the constructor. GetCrossingPoints uses it as the span
        /// of the last bucket and of each evaluated interior row.
        /// </summary>
        public double LengthU { get; protected set; }

        public double LengthV { get; protected set; }


        /// <summary>
        /// Reads the X periodic flag, so U and X refer to the same parameter.
        /// </summary>
        public bool UIsPeriodic
        {
            get
            {
                return m_bXIsPeriodic;
            }
        }

        public bool VIsPeriodic
        {
            get
            {
                return m_bYIsPeriodic;
            }
        }

        public bool MaterialToLeft
        {
            get
            {
                return m_bMaterialToLeft;
            }
        }

        /// <summary>
        /// When false, AddTrianglesToMeshInfo reverses each triangle's winding; CreateMesh takes
        /// its own flag for the same choice.
        /// </summary>
        public bool OutwardFacingNormals { get; protected set; }

        /// <summary>
        /// When true, every SetTrimLoops overload calls OrientLoops on the loop set after loading
        /// it.
        /// </summary>
        public bool OuterLoopFirst { get; protected set; }


        /// <summary>
        /// Stores the flags, sets both periods to 2π and creates a MeshInformation with the given
        /// tolerance, so 3D trim points have a vertex store before any build call. The loop set
        /// receives this instance before the derived constructor's body has run.
        /// </summary>
        public MeshBuilder(
                            bool pXIsPeriodic,
                            bool pYIsPeriodic,
                            bool pMaterialToLeft,
                            bool pOutwardFacingNormals,
                            bool pOuterLoopFirst,
                            bool pHasInteriorPoints,
                            MeshTriangulator.FlipMode pFlipMode,
                            double pTolerance)
        {
            m_bXIsPeriodic = pXIsPeriodic;
            m_bYIsPeriodic = pYIsPeriodic;
            m_bMaterialToLeft = pMaterialToLeft;
            OutwardFacingNormals = pOutwardFacingNormals;
            OuterLoopFirst = pOuterLoopFirst;
            m_fTolerance = pTolerance;

            m_bHasInteriorPoints = pHasInteriorPoints;

            m_eFlipMode = pFlipMode;

            // Both periods start at 2π; a derived constructor may assign other lengths afterwards
            // through the protected setters.
            LengthU = TwoPI;
            LengthV = TwoPI;

            MeshInfo = new Mirilix.PRC.Types.Topology.MeshInformation(pTolerance);
            m_oLoopSet = new ParameterizedLoops.ParameterizedLoopSet(this);
        }

        public abstract bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv);

        public abstract PRCVector3d GetNormal(PRCVector3d pPosition);

        public abstract PRCVector3d GetNormal(UVPair pUV);

        /// <summary>
        /// Maps a 3D position to a point carrying its UV parameters. The index overload below looks
        /// the position up in MeshInfo.Points, so the index must be valid for the current MeshInfo.
        /// </summary>
        public abstract PositionNormalUV ConvertToUV(PRCVector3d pPosition);

        public virtual PositionNormalUV ConvertToUV(int pPositionIndex)
        {
            return ConvertToUV(MeshInfo.Points[pPositionIndex]);
        }

        public abstract PRCVector3d ConvertFromUV(UVPair pUV);

        /// <summary>
        /// Loads loops given as vertex indices, then orients them when the outer loop is expected
        /// first.
        /// </summary>
        protected virtual void SetTrimLoops(List<List<int>> pTrimLoops)
        {
            m_oLoopSet.Initialize(pTrimLoops);
            if (OuterLoopFirst)
            {
                m_oLoopSet.OrientLoops();
            }
        }

        /// <summary>
        /// Same as the index overload, but for loops whose points already carry parameters.
        /// </summary>
        protected virtual void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            m_oLoopSet.SetParameterizedLoops(pParameterizedTrimLoops);
            if (OuterLoopFirst)
            {
                m_oLoopSet.OrientLoops();
            }
        }

        /// <summary>
        /// Turns each 3D point into the vertex index returned by MeshInfo.AddVertex, keeping loop
        /// order and point order. It then passes the index loops to the index overload, so MeshInfo
        /// must already be the intended target.
        /// </summary>
        protected void SetTrimLoops(List<List<PRCVector3d>> pTrimLoops)
        {
            List<List<int>> trimLoops = new List<List<int>>(pTrimLoops.Count);

            foreach (List<PRCVector3d> loop in pTrimLoops)
            {
                List<int> newLoop = new List<int>(loop.Count);

                foreach (PRCVector3d point in loop)
                {
                    newLoop.Add(MeshInfo.AddVertex(point));
                }
                trimLoops.Add(newLoop);
            }

            SetTrimLoops(trimLoops);
        }

        /// <summary>
        /// Writes into the caller's mesh. MeshInfo is swapped first, so vertex lookups and the
        /// faces added by AuxAddToMesh all refer to pMeshInfo, tagged with pAttributeIndex.
        /// </summary>
        public virtual void AddToMesh(Mirilix.PRC.Types.Topology.MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            MeshInfo = pMeshInfo;

            SetTrimLoops(pTrimLoops);

            AuxAddToMesh(pAttributeIndex);
        }

        /// <summary>
        /// In this class the domain overload only swaps in the caller's mesh and adds no triangles.
        /// </summary>
        public virtual void AddToMesh(Mirilix.PRC.Types.Topology.MeshInformation pMeshInfo, Mirilix.PRC.Types.Surface.PRCDomain pDomain, int pAttributeIndex)
        {
            MeshInfo = pMeshInfo;
        }

        /// <summary>
        /// Starts from a fresh MeshInformation so the 3D trim points go into a new vertex store. It
        /// returns whatever AuxBuildMesh returns, which is null when CreateMesh receives no
        /// triangles or no vertices.
        /// </summary>
        public virtual APart3D BuildMesh(
                                            List<List<PRCVector3d>> pTrimLoops,
                                            Device pDevice,
                                            Annotation3D pAnnotation3D,
                                            Matrix pParentTransform,
                                            Shader3D pShader,
                                            string pName,
                                            bool pOutwardFacingNormals)
        {
            MeshInfo = new Mirilix.PRC.Types.Topology.MeshInformation(m_fTolerance);

            SetTrimLoops(pTrimLoops);

            return AuxBuildMesh(pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
        }

        /// <summary>
        /// Same as the 3D overload, with loops whose points already carry parameters.
        /// </summary>
        public virtual APart3D BuildMesh(
                                            List<List<PositionNormalUV>> pTrimLoops,
                                            Device pDevice,
                                            Annotation3D pAnnotation3D,
                                            Matrix pParentTransform,
                                            Shader3D pShader,
                                            string pName,
                                            bool pOutwardFacingNormals)
        {
            MeshInfo = new Mirilix.PRC.Types.Topology.MeshInformation(m_fTolerance);

            SetTrimLoops(pTrimLoops);

            return AuxBuildMesh(pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
        }

        /// <summary>
        /// Pipeline behind AddToMesh: join loops across the seam, flatten them into points and
        /// index loops, add interior points, triangulate, then write the faces. The seam join has
        /// to come before Flatten so that the flattened loops reflect it.
        /// </summary>
        protected void AuxAddToMesh(int pAttributeIndex)
        {
            // Check if region wraps around in the x direction (needed if the MeshBuilder is periodic in x)
            m_oLoopSet.ConnectAcrossPeriodicEdge();

            List<PositionNormalUV> totalPoints;
            LinkedList<LinkedList<int>> indexLoops;

            // Build an (x,y) list of vertex indices that describe the boundaries of the surface as the program sees it
            m_oLoopSet.Flatten(out totalPoints, out indexLoops);

            // Collects every loop index in loop order. This list is the index list handed to the
            // triangulator, so interior points are appended to it as well.
            List<int> boundaryPoints = new List<int>(totalPoints.Count);
            foreach (LinkedList<int> loop in indexLoops)
            {
                foreach (int index in loop)
                {
                    boundaryPoints.Add(index);
                }
            }

            // If this algorithm requires a center point be generated, then do it.
            if (m_bHasInteriorPoints)
            {
                List<PositionNormalUV> interiorPoints = CreateInteriorPoints(indexLoops, totalPoints); 

                // Each interior point takes index totalPoints.Count before it is added, so the
                // index matches its position. Example: with 10 points and two interior points, the
                // new indices are 10 and 11.
                for (int i = 0; i < interiorPoints.Count; i++)
                {
                    boundaryPoints.Add(totalPoints.Count);
                    totalPoints.Add(interiorPoints[i]);
                }
            }

            List<int> triangles = TriangulateDelaunay(indexLoops, totalPoints, m_eFlipMode, boundaryPoints);

            AddTrianglesToMeshInfo(pAttributeIndex, totalPoints, triangles);
        }

        /// <summary>
        /// triangles is a flat list of index triples into totalPoints, so its count must be a
        /// multiple of three. Every corner copies that point's position and normal index into the
        /// face, cast to uint.
        /// </summary>
        protected void AddTrianglesToMeshInfo(int pAttributeIndex, List<PositionNormalUV> totalPoints, List<int> triangles)
        {
            for (int i = 0; i < triangles.Count; i += 3)
            {
                int index1, index2, index3;

                // Reverses the winding when normals face inward by swapping the second and third
                // corners. Example: (4, 7, 9) becomes (4, 9, 7).
                if (OutwardFacingNormals)
                {
                    index1 = triangles[i];
                    index2 = triangles[i + 1];
                    index3 = triangles[i + 2];
                }
                else
                {
                    index1 = triangles[i];
                    index2 = triangles[i + 2];
                    index3 = triangles[i + 1];
                }

                PRC.Content.Data.PRCTriangleFace face = new PRC.Content.Data.PRCTriangleFace();

                face.Corners[0].PositionIndex = (uint)totalPoints[index1].PositionIndex;
                face.Corners[0].NormalIndex = (uint)totalPoints[index1].NormalIndex;

                face.Corners[1].PositionIndex = (uint)totalPoints[index2].PositionIndex;
                face.Corners[1].NormalIndex = (uint)totalPoints[index2].NormalIndex;

                face.Corners[2].PositionIndex = (uint)totalPoints[index3].PositionIndex;
                face.Corners[2].NormalIndex = (uint)totalPoints[index3].NormalIndex;

                MeshInfo.AddTriangle(face, pAttributeIndex);
            }
        }

        /// <summary>
        /// Same steps as AuxAddToMesh up to triangulation, but the result becomes a Direct3D mesh
        /// through CreateMesh instead of faces in MeshInfo. It also records pName for the bucket
        /// diagnostic.
        /// </summary>
        protected APart3D AuxBuildMesh(
                                            Device pDevice,
                                            Annotation3D pAnnotation3D,
                                            Matrix pParentTransform,
                                            Shader3D pShader,
                                            string pName,
                                            bool pOutwardFacingNormals)
        {
            m_sName = pName;

            // Check if region wraps around in the x direction (needed if the MeshBuilder is periodic in x)
            m_oLoopSet.ConnectAcrossPeriodicEdge();

            List<PositionNormalUV> totalPoints;
            LinkedList<LinkedList<int>> indexLoops;

            // Build an (x,y) list of vertex indices that describe the boundaries of the surface as the program sees it
            m_oLoopSet.Flatten(out totalPoints, out indexLoops);

            List<int> boundaryPoints = new List<int>(totalPoints.Count);
            foreach (LinkedList<int> loop in indexLoops)
            {
                foreach (int index in loop)
                {
                    boundaryPoints.Add(index);
                }
            }

            // If this algorithm requires a center point be generated, then do it.
            if (m_bHasInteriorPoints)
            {
                List<PositionNormalUV> interiorPoints = CreateInteriorPoints(indexLoops, totalPoints);

                for (int i = 0; i < interiorPoints.Count; i++)
                {
                    boundaryPoints.Add(totalPoints.Count);
                    totalPoints.Add(interiorPoints[i]);
                }
            }

            List<int> triangles = TriangulateDelaunay(indexLoops, totalPoints, m_eFlipMode, boundaryPoints);

            // For NurbsBuilder instances only, rebuilds the vertex list from the triangles. Points
            // no triangle uses are dropped, and the rest are renumbered in order of first use.
            // Example: triangles [5,2,8, 2,8,9] become [0,1,2, 1,2,3] over vertices [p5, p2, p8,
            // p9].
            if (this is NurbsBuilder)
            {
                Dictionary<int, int> IndicesOfFirstOccurance = new Dictionary<int, int>();
                List<PositionNormalUV> VerticesNoNaN = new List<PositionNormalUV>(totalPoints.Count);
                List<int> TrianglesNoNaN = new List<int>(triangles.Count);
                int index;
                for (int i = 0; i < triangles.Count; ++i)
                {
                    index = triangles[i];
                    if (!IndicesOfFirstOccurance.ContainsKey(index))
                    {
                        IndicesOfFirstOccurance.Add(index, VerticesNoNaN.Count);
                        VerticesNoNaN.Add(totalPoints[index]);
                    }
                    TrianglesNoNaN.Add(IndicesOfFirstOccurance[index]);
                }
                totalPoints = VerticesNoNaN;
                triangles = TrianglesNoNaN;
            }

            return CreateMesh(pDevice, pAnnotation3D, pParentTransform, pShader, totalPoints, triangles, pName, pOutwardFacingNormals);
        }

        /// <summary>
        /// Returns null when there are no indices or no vertices. Otherwise it builds a managed
        /// mesh whose vertices hold a position followed by a normal, matching the Position | Normal
        /// format. The part is visible from both sides and carries the shader when one is given, or
        /// an empty shader list.
        /// </summary>
        public Part3DMesh CreateMesh(Device pDevice,
                                            Annotation3D pAnnotation3D,
                                            Matrix pParentTransform,
                                            Shader3D pShader,
                                            List<PositionNormalUV> pVertices,
                                            List<int> pIndexBufferList,
                                            string pName,
                                            bool pOutwardFacingNormals)
        {
            if (pIndexBufferList.Count == 0 || pVertices.Count == 0)
                return null;

            VertexFormat vf = VertexFormat.Position | VertexFormat.Normal;
            MeshFlags options = MeshFlags.Managed;
            // 16-bit indices can address at most 65535 entries, so 32-bit indices are used above
            // that. Example: 70,000 vertices set Use32Bit.
            if (pVertices.Count > 65535 || pIndexBufferList.Count / 3 > 65535)
            {
                options |= MeshFlags.Use32Bit;
            }
            Mesh mesh = new Mesh(pDevice, pIndexBufferList.Count / 3, pVertices.Count, options, vf);

            DataStream vb = mesh.LockVertexBuffer(LockFlags.None);
            for (int i = 0; i < pVertices.Count; i++)
            {
                vb.Write(pVertices[i].Position.ToVector3());

                // Inward-facing meshes store negated normals; the triangle order is written
                // exactly as given.
                if (pOutwardFacingNormals)
                    vb.Write(pVertices[i].Normal.ToVector3());
                else
                    vb.Write(-pVertices[i].Normal.ToVector3());
            }
            vb.Close();
            mesh.UnlockVertexBuffer();

            DataStream ib = mesh.LockIndexBuffer(LockFlags.None);
            // The index width written here must match the flag chosen when the mesh was created,
            // or the buffer contents would not line up with its size.
            if ((options & MeshFlags.Use32Bit) > 0)
            {
                foreach (int index in pIndexBufferList)
                {
                    uint indexU = (uint)index;
                    ib.Write(indexU);
                }
            }
            else
            {
                foreach (int index in pIndexBufferList)
                {
                    ushort indexU = (ushort)index;
                    ib.Write(indexU);
                }
            }
            ib.Close();
            mesh.UnlockIndexBuffer();

            List<Shader3D> ShaderList = new List<Shader3D>(1);
            if (pShader != null)
            {
                ShaderList.Add(pShader);
            }

            return new Part3DMesh(
                    pAnnotation3D,
                    pName,
                    mesh,
                    pParentTransform,
                    ModelVisible.FrontAndBack,
                    ShaderList);
        }

        /// <summary>
        /// Appends every point of each loop to pTotalPoints and records the new indices, which run
        /// on from the current count. Example: with 3 existing points, a 4-point loop gets indices
        /// 3, 4, 5, 6.
        /// </summary>
        protected void BuildIndexLoops(LinkedList<List<PositionNormalUV>> pLoops, ref List<PositionNormalUV> pTotalPoints, ref LinkedList<LinkedList<int>> pIndexLoops)
        {
            for (LinkedListNode<List<PositionNormalUV>> loopNode = pLoops.First; loopNode != null; loopNode = loopNode.Next)
            {
                List<PositionNormalUV> loop = loopNode.Value;
                LinkedList<int> indexLoop = new LinkedList<int>();

                for (int i = 0; i < loop.Count; i++)
                {
                    indexLoop.AddLast(pTotalPoints.Count);
                    pTotalPoints.Add(loop[i]);
                }

                pIndexLoops.AddLast(indexLoop);
            }
        }

        /// <summary>
        /// Like the linked-list overload, but it also removes spike points and rebuilds NaN
        /// parameters. Removed points are deleted from the caller's loop lists in place. prevUV and
        /// nextUV wrap around the loop ends.
        /// </summary>
        protected void BuildIndexLoops(List<List<PositionNormalUV>> pLoops, ref List<PositionNormalUV> pTotalPoints, ref LinkedList<LinkedList<int>> pIndexLoops)
        {
            foreach (List<PositionNormalUV> pnuvLoop in pLoops)
            {
                LinkedList<int> indexLoop = new LinkedList<int>();

                for (int i = 0; i < pnuvLoop.Count; ++i)
                {
                    PositionNormalUV current;
                    current = pnuvLoop[i];

                    UVPair currentUV;
                    UVPair prevUV;
                    UVPair nextUV;
                    currentUV = current.UV;
                    prevUV = (i <= 0) ? pnuvLoop[pnuvLoop.Count - 1].UV : pnuvLoop[i - 1].UV;
                    nextUV = (i >= pnuvLoop.Count - 1) ? pnuvLoop[0].UV : pnuvLoop[i + 1].UV;

                    // Only try to squash edges of a loop if the loop has more than 3 points
                    // - avoids degenerate loops with only two points trying to get squashed
                    if (pnuvLoop.Count > 3)
                    {
                        // Remove a point where the loop doubles back on itself.
                        UVPair pointDirectionA = currentUV - prevUV;
                        // Both directions are normalized, so their dot product is the cosine of
                        // the turn. A value below the constant means the path reverses almost
                        // exactly.
                        pointDirectionA.Normalize();

                        UVPair pointDirectionB = nextUV - currentUV;
                        pointDirectionB.Normalize();

                        const double tolerance = -0.99999999;

                        // Example: prev (0,0), current (1,0), next (0,0) gives directions (1,0)
                        // and (-1,0) with dot -1, so the point is removed. Decrementing i
                        // re-examines the same slot, which now holds the next point with new
                        // neighbours. The size guard is checked again as the loop shrinks.
                        if (UVPair.Dot(pointDirectionA, pointDirectionB) < tolerance)
                        {
                            pnuvLoop.RemoveAt(i--);
                            continue;
                        }
                    }

                    // Only the parameters and the normal are rebuilt; the position is kept.
                    if (double.IsNaN(currentUV.U) || double.IsNaN(currentUV.V))
                    {
                        // Replace the invalid parameter by the midpoint of its neighbours.
                        if (Math.Abs(prevUV.U - nextUV.U) > Math.PI)
                        {
                            currentUV.U = (prevUV.U + nextUV.U + MeshBuilder.TwoPI) / 2.0d;
                        }
                        else
                        {
                            currentUV.U = (prevUV.U + nextUV.U) / 2.0d;
                        }
                        if (Math.Abs(prevUV.V - nextUV.V) > Math.PI)
                        {
                            currentUV.V = (prevUV.V + nextUV.V + MeshBuilder.TwoPI) / 2.0d;

                        }
                        else
                        {
                            currentUV.V = (prevUV.V + nextUV.V) / 2.0d;
                        }

                        current.UV = currentUV;
                        // The normal is recomputed from the rebuilt parameters through the derived
                        // builder's GetNormal.
                        current.Normal = GetNormal(currentUV);
                    }

                    indexLoop.AddLast(pTotalPoints.Count);
                    pTotalPoints.Add(current);
                }

                pIndexLoops.AddLast(indexLoop);
            }
        }

        /// <summary>
        /// Tests the side of point p2 against the directed segment p1 to q1. b − c is the cross
        /// product of (start − test) with (end − start), and a is a relative margin of |c| / 10^6.
        /// Example: start (0,0), end (1,0), test (0.5,−1) gives b 0, c 1 and a 0.000001, so 0 &lt;
        /// 0.999999 returns true. With test (0.5,1), c is −1 and the result is false.
        /// </summary>
        private static bool LinesCross(int p1, int q1, int p2, List<PositionNormalUV> points) 
        {
            // parameters for the segments being tested
            UVPair start = points[p1].UV;
            UVPair end = points[q1].UV;
            UVPair test = points[p2].UV;

            // vectors from the start to the end and the start to the test point.
            UVPair startToTest = start - test;
            UVPair startToEnd = end - start;

            // calculate the cross product once so we don't calculate them twice.
            double a = Math.Abs(startToTest.V * startToEnd.U / 1000000d);
            double b = startToTest.U * startToEnd.V;
            double c = startToTest.V * startToEnd.U;

            // WriteLine has an empty body, so these calls produce no output, although their
            // strings are still built.
            WriteLine("s" + p1 + ",e" + q1 + ",t" + p2);
            WriteLine("start: " + start);
            WriteLine("end: " + end);
            WriteLine("test: " + test);
            WriteLine("testToStart: " + startToTest);
            WriteLine("startToEnd: " + startToEnd);
            WriteLine(b + " <? " + c);
            WriteLine("with tolerance: " + a);
            WriteLine(b + " <? " + (c - a));

            // The m_oDC check also rejects cases where b and c are equal within its tolerance,
            // that is, test points on the line.
            return b < c - a && !m_oDC.Equals(b, c);
        }

        /// <summary>
        /// Compares two vectors component by component within FloatComparer.Precision.
        /// </summary>
        public static bool Vector2Compare(Vector2 v1, Vector2 v2)
        {
            return FloatComparer.Equals(v1.X, v2.X, FloatComparer.Precision) && FloatComparer.Equals(v1.Y, v2.Y, FloatComparer.Precision);
        }

        /// <summary>
        /// Runs without constraint loops, so the triangulator sees only the points and the optional
        /// index list.
        /// </summary>
        public List<int> TriangulateDelaunay(List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int> pIndices = null)
        {
            return AuxTriangulateDelaunay(null, pPoints, pFlipMode, pIndices);
        }

        public List<int> TriangulateDelaunay(List<List<int>> pConstraintLoops, List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int> pIndices = null)
        {
            LinkedList<LinkedList<int>> constraintLoops = new LinkedList<LinkedList<int>>();
            // This overload needs a non-null list; it copies each loop into a linked list for the
            // shared path.
            foreach (List<int> loop in pConstraintLoops)
            {
                constraintLoops.AddLast(new LinkedList<int>(loop));
            }
            return AuxTriangulateDelaunay(constraintLoops, pPoints, pFlipMode, pIndices);
        }

        public List<int> TriangulateDelaunay(LinkedList<LinkedList<int>> pConstraintLoops, List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int> pIndices = null)
        {
            return AuxTriangulateDelaunay(pConstraintLoops, pPoints, pFlipMode, pIndices);
        }

        /// <summary>
        /// A new triangulator is created on every call with the current material side, so
        /// FlipMaterialDirection affects later calls only.
        /// </summary>
        private List<int> AuxTriangulateDelaunay(LinkedList<LinkedList<int>> pConstraintLoops, List<PositionNormalUV> pPoints, MeshTriangulator.FlipMode pFlipMode = MeshTriangulator.FlipMode.DELAUNAY_3D, List<int> pIndices = null)
        {
            MeshTriangulator triangulator = new MeshTriangulator(pFlipMode, m_bMaterialToLeft, pPoints, pIndices);
            if (pConstraintLoops != null)
            {
                triangulator.SetConstraintLoops(pConstraintLoops);
            }
            return triangulator.Triangulate();
        }

        /// <summary>
        /// With pCheckBounds false, returns the raw result of UVPair.LinesCross. Otherwise the
        /// crossing must fall within the U and V ranges of both segments. Unless the include flags
        /// are set, it must also differ from every endpoint, where a crossing counts as an endpoint
        /// only when both coordinates match. Example: A (0,0), B (2,0), C (1,−1), D (1,1) crossing
        /// at (1,0) passes. With C at (0,−1) and D at (0,1), a crossing at (0,0) equals A and fails
        /// unless pIncludeFirstEnds is set.
        /// </summary>
        public static bool LinesCross(UVPair pA, UVPair pB, UVPair pC, UVPair pD, bool pCheckBounds, out UVPair pCrossing, bool pIncludeFirstEnds = false, bool pIncludeSecondEnds = false)
        {
            pCrossing = UVPair.Zero;
            bool lineCrossesLine = UVPair.LinesCross(pA, pB, pC, pD, out pCrossing);

            if (!pCheckBounds)
            {
                return lineCrossesLine;
            }

            if (lineCrossesLine)
            {
                DoubleComparer dc = new DoubleComparer(1e11f);

                bool valid = true;

                //check first segment
                valid &= UVPair.Bounded(pA.U, pB.U, pCrossing.U);
                valid &= UVPair.Bounded(pA.V, pB.V, pCrossing.V);

                // The second segment is checked only when the first passes, so only one reason is
                // reported.
                if (!valid)
                {
                    WriteLine("not between first segment");
                }
                else
                {
                    //check second segment
                    valid &= UVPair.Bounded(pC.U, pD.U, pCrossing.U);
                    valid &= UVPair.Bounded(pC.V, pD.V, pCrossing.V);

                    if (!valid)
                    {
                        WriteLine("not between second segment");
                    }
                    else
                    {
                        if (!pIncludeFirstEnds)
                        {
                            //check the ends
                            valid &= !dc.Equals(pA.U, pCrossing.U) || !dc.Equals(pA.V, pCrossing.V);
                            valid &= !dc.Equals(pB.U, pCrossing.U) || !dc.Equals(pB.V, pCrossing.V);
                            if (!valid)
                            {
                                WriteLine("fail: crossing same as one of first's endpoints");
                                WriteLine(pA + " == " + pCrossing);
                                WriteLine("or " + pB + " == " + pCrossing);
                            }
                        }

                        if (valid && !pIncludeSecondEnds)
                        {
                            //check the ends
                            valid &= !dc.Equals(pC.U, pCrossing.U) || !dc.Equals(pC.V, pCrossing.V);
                            valid &= !dc.Equals(pD.U, pCrossing.U) || !dc.Equals(pD.V, pCrossing.V);
                            if (!valid)
                            {
                                WriteLine("fail: crossing same as one of second's endpoints");
                                WriteLine(pC + " == " + pCrossing);
                                WriteLine("or " + pD + " == " + pCrossing);
                            }

                        }
                    }
                }

                return valid;
            }
            return false;
        }

        /// <summary>
        /// Treats the node's list as circular: after the last node comes the first. The node must
        /// still belong to a list, since LinkedListNode.List is null once it has been removed.
        /// </summary>
        public static LinkedListNode<int> advanceNode(LinkedListNode<int> pNode)
        {
            return pNode.Next ?? pNode.List.First;
        }

        /// <summary>
        /// Circular step backwards: the node before the first is the last.
        /// </summary>
        public static LinkedListNode<int> retreatNode(LinkedListNode<int> pNode)
        {
            return pNode.Previous ?? pNode.List.Last;
        }

        /// <summary>
        /// Empty body, so every diagnostic message in this class is discarded.
        /// </summary>
        public static void WriteLine(string message)
        {

        }

        /// <summary>
        /// Empty in this class; a derived builder may override these to fill an edge segment along
        /// one parameter.
        /// </summary>
        public virtual void FillEdge_AlongV(ParameterizedLoops.EdgeSegment pEdge, bool pIncreasingValues)
        {

        }

        public virtual void FillEdge_AlongU(ParameterizedLoops.EdgeSegment pEdge, bool pIncreasingValues)
        {

        }

        /// <summary>
        /// The first loop is treated as the outer boundary and the others as holes. With material
        /// on the left, the outer loop is made CCW and the holes clockwise; otherwise the reverse.
        /// Lists are reversed in place, and at least one loop must be present.
        /// </summary>
        protected void OrientLoops(PRC.Types.Topology.Faces.PRCAnaFaceTrimLoop[] pTrimLoops, List<List<PositionNormalUV>> pConvertedTrimLoops)
        {
            if (m_bMaterialToLeft)
            {
                if (!LoopIsCCW(pConvertedTrimLoops[0]))
                    pConvertedTrimLoops[0].Reverse();

                for (int i = 1; i < pConvertedTrimLoops.Count; i++)
                {
                    if (LoopIsCCW(pConvertedTrimLoops[i]))
                        pConvertedTrimLoops[i].Reverse();
                }
            }
            else
            {
                if (LoopIsCCW(pConvertedTrimLoops[0]))
                    pConvertedTrimLoops[0].Reverse();

                for (int i = 1; i < pConvertedTrimLoops.Count; i++)
                {
                    if (!LoopIsCCW(pConvertedTrimLoops[i]))
                        pConvertedTrimLoops[i].Reverse();
                }
            }

        }

        /// <summary>
        /// Returns true only when the cross product exceeds 1e-9, so points on or within that
        /// margin of the line count as not left.
        /// </summary>
        public static bool IsToLeft2D(UVPair pStart, UVPair pEnd, UVPair pTest)
        {
            double cross = UVPair.Cross(pEnd - pStart, pTest - pStart);
            return cross > 1e-9;
        }

        /// <summary>
        /// Finds the lowest vertex in V and tests the turn there. That vertex lies on the convex
        /// hull, so the turn there has the same sign as the loop's winding. The loop needs at least
        /// two points, because pPoints[1] is read when the minimum is first.
        /// </summary>
        public static bool LoopIsCCW(List<PositionNormalUV> pPoints)
        {
            //Find lower rightmost index on the loop. The lower index per Y, and for ties, the max index per X.
            int minIndex = 0;
            UVPair pnuvMin = pPoints[0].UV;
            for (int i = 1; i < pPoints.Count; ++i)
            {
                UVPair pnuvCurrent = pPoints[i].UV;

                // A point replaces the candidate unless it is higher, or level within m_oDC and
                // further left in U, so ties favour larger U. Example: for the square
                // (0,0),(1,0),(1,1),(0,1), index 1 wins the tie at V 0.
                // IsToLeft2D((0,0),(1,0),(1,1)) then decides the winding.
                if (!(pnuvCurrent.V > pnuvMin.V) && !(m_oDC.Equals(pnuvCurrent.V, pnuvMin.V) && pnuvCurrent.U < pnuvMin.U))
                {
                    //Current element a better candidate
                    minIndex = i;
                    pnuvMin = pnuvCurrent;
                }
            }

            // When the minimum is at either end of the list, its neighbour is taken across the
            // wrap so that the three points are still consecutive on the loop.
            if (minIndex == 0)
            {
                //Handle re-entrant case in which minimum element is at first element of list
                return IsToLeft2D(pPoints[pPoints.Count - 1].UV, pPoints[0].UV, pPoints[1].UV);
            }
            else if (minIndex == pPoints.Count - 1)
            {
                //Second re-entrant case in which the minimum element is the last element of the list
                return IsToLeft2D(pPoints[minIndex - 1].UV, pPoints[minIndex].UV, pPoints[0].UV);
            }
            else
            {
                //Here we can test for winding direction. If loop is CCW, all left turns
                return IsToLeft2D(pPoints[minIndex - 1].UV, pPoints[minIndex].UV, pPoints[minIndex + 1].UV);
            }
        }

        /// <summary>
        /// Builds the UV convex hull quickhull-style, starting from a triangle. Each edge keeps the
        /// points outside it and is split at its furthest one until no points remain outside. The
        /// three lowest-numbered hull vertices then decide the winding, because for a loop that
        /// does not cross itself they appear in the loop's own cyclic order. At least three hull
        /// points are needed.
        /// </summary>
        public bool HasMaterialToLeft(List<PositionNormalUV> pPoints)
        {
            //Make Triangle Hull, and remove points from the set contained
            //in the convex hull.  Continue until no points remain.

            HashSet<int> currentHull = new HashSet<int>();
            HashSet<int> indicesLeft = new HashSet<int>();

            // Point 0 is the first triangle corner, so only the other indices are candidates.
            for (int i = 1; i < pPoints.Count; i++)
            {
                indicesLeft.Add(i);
            }

            int pIndex1 = 0;
            UVPair pUV1 = pPoints[pIndex1].UV;

            // Find Furthest Point from pIndex1
            double furthestDistance = Double.MinValue;
            int pIndex2 = 0;
            foreach (int i in indicesLeft)
            {
                UVPair vec = pPoints[i].UV - pUV1;
                double distance = (vec).LengthSquared();

                if (distance > furthestDistance)
                {
                    furthestDistance = distance;
                    pIndex2 = i;
                }
            }

            // pIndex3 holds the second corner, the point furthest from point 0; pIndex2 is then
            // reused as scratch.
            int pIndex3 = pIndex2;
            UVPair pUV2 = pPoints[pIndex3].UV;
            indicesLeft.Remove(pIndex3);

            // Find a Point Furthest from Points 1 and 2
            furthestDistance = Double.MinValue;
            pIndex2 = 0;
            foreach (int i in indicesLeft)
            {
                // The largest signed height lies on the opposite side from where edge1's test
                // counts as outside. That makes point 1, pIndex3, pIndex4 a triangle whose three
                // edges all treat their outer side the same way.
                double distance = HeightOfTriangle(pUV1, pUV2, pPoints[i].UV);
                if (distance > furthestDistance)
                {
                    furthestDistance = distance;
                    pIndex2 = i;
                }
            }

            int pIndex4 = pIndex2;
            indicesLeft.Remove(pIndex4);

            // Associate the remaining points with the edges 1-2, 2-3 and 3-1 of the triangle
            // when they lie outside of that edge.

            Edge edge1 = new Edge();
            edge1.index1 = pIndex1;
            edge1.index2 = pIndex3;
            foreach (int i in indicesLeft)
            {
                UVPair toPoint = pPoints[i].UV - pUV1;
                UVPair direction = pUV2 - pUV1;
                // A point is associated with edge1 when the cross product of the vector from point
                // 1 with the edge direction is positive. Points claimed here are removed before
                // the next edge is tested.
                if (UVPair.Cross(toPoint, direction) > 0d)
                {
                    edge1.AssociatedPoints.Add(i);
                }
            }

            foreach (int x in edge1.AssociatedPoints)
            {
                indicesLeft.Remove(x);
            }

            Edge edge2 = new Edge();
            edge2.index1 = pIndex3;
            edge2.index2 = pIndex4;
            foreach (int i in indicesLeft)
            {
                UVPair toPoint = pPoints[i].UV - pPoints[edge2.index1].UV;
                UVPair direction = pPoints[edge2.index2].UV - pPoints[edge2.index1].UV;
                if (UVPair.Cross(toPoint, direction) > 0d)
                {
                    edge2.AssociatedPoints.Add(i);
                }
            }

            foreach (int x in edge2.AssociatedPoints)
            {
                indicesLeft.Remove(x);
            }

            Edge edge3 = new Edge();
            edge3.index1 = pIndex4;
            edge3.index2 = pIndex1;
            foreach (int i in indicesLeft)
            {
                UVPair toPoint = pPoints[i].UV - pPoints[edge3.index1].UV;
                UVPair direction = pPoints[edge3.index2].UV - pPoints[edge3.index1].UV;
                if (UVPair.Cross(toPoint, direction) > 0d)
                {
                    edge3.AssociatedPoints.Add(i);
                }
            }

            foreach (int x in edge3.AssociatedPoints)
            {
                indicesLeft.Remove(x);
            }

            HashSet<Edge> allEdges = new HashSet<Edge>();
            allEdges.Add(edge1);
            allEdges.Add(edge2);
            allEdges.Add(edge3);

            Boolean anChanged = true;
            // Cycle through the edges, splitting each at its furthest outside point.

            while (anChanged)
            {
                anChanged = false;
                HashSet<Edge> removeList = new HashSet<Edge>();
                HashSet<Edge> addList = new HashSet<Edge>();
                // Every edge that still has outside points is replaced by two edges through its
                // furthest point. A point goes to the first new edge when it lies outside it by
                // more than 0.0001, otherwise to the second under the same test; points outside
                // neither are inside the new triangle and are dropped.
                foreach (Edge edge in allEdges)
                {
                    if (edge.AssociatedPoints.Count > 0)
                    {
                        furthestDistance = float.MinValue;
                        pIndex2 = 0;
                        foreach (int i in edge.AssociatedPoints)
                        {
                            // Passing index2 first gives this height the same sign as the outside
                            // test below, so the largest value is the furthest outside point.
                            double distance = HeightOfTriangle(pPoints[edge.index2].UV, pPoints[edge.index1].UV, pPoints[i].UV);
                            if (distance > furthestDistance)
                            {
                                furthestDistance = distance;
                                pIndex2 = i;
                            }
                        }

                        removeList.Add(edge);

                        Edge newEdge = new Edge();
                        newEdge.index1 = edge.index1;
                        newEdge.index2 = pIndex2;
                        foreach (int y in edge.AssociatedPoints)
                        {
                            UVPair toPoint = pPoints[y].UV - pPoints[newEdge.index1].UV;
                            UVPair direction = pPoints[newEdge.index2].UV - pPoints[newEdge.index1].UV;
                            if (UVPair.Cross(toPoint, direction) > 0.0001)
                            {
                                anChanged = true;
                                newEdge.AssociatedPoints.Add(y);
                            }
                        }
                        addList.Add(newEdge);
                        foreach (int y in newEdge.AssociatedPoints)
                        {
                            edge.AssociatedPoints.Remove(y);
                        }

                        newEdge = new Edge();
                        newEdge.index1 = pIndex2;
                        newEdge.index2 = edge.index2;
                        foreach (int y in edge.AssociatedPoints)
                        {
                            UVPair toPoint = pPoints[y].UV - pPoints[newEdge.index1].UV;
                            UVPair direction = pPoints[newEdge.index2].UV - pPoints[newEdge.index1].UV;
                            if (UVPair.Cross(toPoint, direction) > 0.0001)
                            {
                                anChanged = true;
                                newEdge.AssociatedPoints.Add(y);
                            }
                        }
                        addList.Add(newEdge);
                        foreach (int y in newEdge.AssociatedPoints)
                        {
                            edge.AssociatedPoints.Remove(y);
                        }
                    }
                }

                // Edges are removed and added only after the foreach, because changing a HashSet
                // during its enumeration throws.
                while (removeList.Count > 0)
                {
                    HashSet<Edge>.Enumerator x = removeList.GetEnumerator();
                    x.MoveNext();
                    Edge edge = x.Current;
                    allEdges.Remove(edge);
                    removeList.Remove(edge);
                }

                foreach (Edge edge in addList)
                    allEdges.Add(edge);
            }

            // Each hull edge starts at a hull vertex, so the index1 values give every vertex
            // exactly once.
            foreach (Edge edge in allEdges)
            {
                currentHull.Add(edge.index1);
            }

            List<int> hullValues = new List<int>();

            // Scans indices in ascending order rather than in hull order, taking the first three
            // hull vertices met.
            for (int i = 0; i < pPoints.Count; i++)
            {
                if (currentHull.Contains(i))
                    hullValues.Add(i);
                if (hullValues.Count == 3)
                    break;
            }

            UVPair vec1, vec2;
            vec1 = pPoints[hullValues[0]].UV - pPoints[hullValues[1]].UV;
            vec2 = pPoints[hullValues[2]].UV - pPoints[hullValues[1]].UV;

            // The winding of three consecutive hull points in (u, v) coordinates
            // gives the side the material is on.
            return UVPair.Cross(vec1, vec2) > 0;
        }

        /// <summary>
        /// d1 has unit length, so the cross product equals the signed distance of p3 from the line
        /// through p1 and p2. Example: p1 (0,0), p2 (2,0), p3 (1,3) gives a height of magnitude 3.
        /// </summary>
        private double HeightOfTriangle(UVPair p1, UVPair p2, UVPair p3)
        {
            UVPair d1 = p2 - p1;
            d1.Normalize();                                      //Normalize the direction vector
            UVPair v1 = p3 - p1;
            return UVPair.Cross(d1, v1);
        }

        /// <summary>
        /// Affects triangulations and orientations made after the call; loops already oriented keep
        /// their direction.
        /// </summary>
        public void FlipMaterialDirection()
        {
            m_bMaterialToLeft = !m_bMaterialToLeft;
        }

        /// <summary>
        /// Builds a mesh from positions and triangle indices with normals computed here. Used
        /// indices are compacted into a buffer with position and normal interleaved. Each corner's
        /// face normal goes to a SharedCorner, and every extra group SharedCorner reports becomes a
        /// duplicated vertex, so a vertex shared across an edge can carry more than one normal.
        /// </summary>
        public static Mesh CreateMeshAndCalculateNormals(
                                    Device pDevice,
                                    List<Vector3> pPoints,
                                    List<int> pIndices
                                )
        {
            int numTris = pIndices.Count / 3;

            //--------
            // Build a buffer of spatially unique vertices and tri indices
            uint numUniqueVerts = 0;
            ulong curVertIndex = 0; //The current vertex (point) we are trying to insert
            Dictionary<ulong, uint> vertMap = new Dictionary<ulong, uint>();

            List<Vector3> verts = new List<Vector3>();
            List<uint> tries = new List<uint>();

            //For each index
            foreach (int point in pIndices)
            {
                curVertIndex = (ulong)point;

                //If we don't already have a mapping for this vertex
                if (!vertMap.ContainsKey(curVertIndex))
                {
                    vertMap[curVertIndex] = numUniqueVerts++;
                    verts.Add(pPoints[point]);
                    verts.Add(Vector3.Zero); 
                }

                tries.Add(vertMap[curVertIndex]);
            }
            //--------



            //clean up memory we no longer use
            numUniqueVerts = (uint)vertMap.Count;
            vertMap.Clear();



            //--------
            // Build blank vertex objects at each unique index in the buffer
            SharedCorner[] corners = new SharedCorner[numUniqueVerts];
            for (int i = 0; i < numUniqueVerts; i++)
            {
                corners[i] = new SharedCorner(i);
            }
            //--------


            int j;
            Vector3 v1, v2, norm;
            float edgeAngle = .9f;

            //--------
            // Calculate the normals for every triangle
            for (int i = 0; i < numTris; i++)
            {
                j = i * 3;
                //Grab the index of each vertex and use the building set of indices to find their original data
                int a = (int)tries[j];
                int b = (int)tries[j + 1];
                int c = (int)tries[j + 2];


                //Compute the triangle normal
                v1 = verts[b * 2] - verts[a * 2];
                v2 = verts[b * 2] - verts[c * 2];
                norm = -Vector3.Cross(v1, v2);
                norm.Normalize();


                //Hook the shared corner data structs up to the next position in index buffer
                corners[a].AppendSharedCornerData(j, norm, edgeAngle);
                corners[b].AppendSharedCornerData(j + 1, norm, edgeAngle);
                corners[c].AppendSharedCornerData(j + 2, norm, edgeAngle);
            }
            //--------

            //Set the normal on the first element in each linked list, then duplicate vert for all other entries
            SharedCorner shared;
            // The first group's normal goes into the vertex's existing slot. Each further group
            // appends a new position and normal pair and redirects its corners' index entries to
            // that pair. numUniqueVerts therefore ends up equal to verts.Count / 2.
            foreach (SharedCorner vert in corners)
            {
                //Assume normal is already set in original VB before we duplicate vert        
                verts[(int)(vert.OriginalVBIndex * 2 + 1)] = vert.Normal; 
                shared = vert.GetSharedcornerFriend(); 

                //Traverse the linked list, duplicating vert data
                while (shared != null)
                {
                    j = verts.Count / 2;
                    verts.Add(verts[(int)(shared.OriginalVBIndex * 2)]); //Position
                    verts.Add(shared.Normal);                               //Normal

                    numUniqueVerts++;

                    foreach (SharedCorner.Corner corner in shared.Corners)
                    {
                        tries[corner.IBIndex] = (uint)j; //Must point to correct data index now
                    }

                    shared = shared.GetSharedcornerFriend(); 
                }
            }
            //---



            //Create actual DX mesh using the buffers
            MeshFlags options = MeshFlags.Managed;
            VertexFormat vf = VertexFormat.Position | VertexFormat.Normal;

            // The 32-bit switch uses the count after duplication, because duplicates can push the
            // vertex count past the 16-bit limit.
            if (numUniqueVerts > 65535 || numTris > 65535)
            {
                options |= MeshFlags.Use32Bit;
            }

            Mesh mesh = new Mesh(pDevice, numTris, (int)numUniqueVerts, options, vf);

            DataStream vb = mesh.LockVertexBuffer(LockFlags.None);

            //Position - normal pairs
            for (int i = 0; i < verts.Count;)
            {
                vb.Write(verts[i++]);
                vb.Write(verts[i++]);
            }
            vb.Close();
            mesh.UnlockVertexBuffer();

            DataStream ib = mesh.LockIndexBuffer(LockFlags.None);
            if ((options & MeshFlags.Use32Bit) > 0)
            {
                ib.WriteRange(tries.ToArray());
            }
            else
            {
                foreach (uint val in tries)
                {
                    ib.Write((ushort)val);
                }
            }
            ib.Close();
            mesh.UnlockIndexBuffer();

            return mesh;
        }

        /// <summary>
        /// Returns no points in this class, so m_bHasInteriorPoints changes nothing unless a
        /// derived builder overrides this.
        /// </summary>
        protected virtual List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            return new List<PositionNormalUV>();
        }

        /// <summary>
        /// Places rows of interior points between boundary crossings. The dividers need at least
        /// two points; when their first two differ in V the rows run along U at the dividers' V
        /// values, otherwise along V. Loop nodes are sorted into buckets around each divider. Each
        /// bucket's crossings are paired, and the adaptive evaluator supplies the samples strictly
        /// between each pair.
        /// </summary>
        internal List<PositionNormalUV> GetCrossingPoints(List<PositionNormalUV> pDividers, LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            List<UVPair> vertexGoals = new List<UVPair>();

            List<ParameterizedLoops.LoopBucket> m_loopBuckets = new List<ParameterizedLoops.LoopBucket>();

            bool dividerVert = true;

            // The spacing of the first two dividers sets the first bucket's upper limit at half a
            // step beyond the first divider.
            double temp = pDividers[1].UV.V - pDividers[0].UV.V;
            if (m_oDC.Equals(temp, 0.0d))
            {
                dividerVert = false;
                temp = pDividers[1].UV.U - pDividers[0].UV.U;
            }

            if (dividerVert)
            {
                // Buckets are built as (center, lower, upper) with each lower limit equal to the
                // previous upper limit, so they tile the range. Example: dividers at V 0.5, 1.5,
                // 2.5 with LowerLimitV 0 give spans 0–1.0, 1.0–2.0 and 2.0–2π; the last bucket
                // extends to one full period.
                m_loopBuckets.Add(new ParameterizedLoops.LoopBucket(pDividers[0].UV.V, m_oLoopSet.LowerLimitV, pDividers[0].UV.V + temp/2.0d, dividerVert));

                for (int i = 1; i < pDividers.Count-1; ++i)
                {
                    ParameterizedLoops.LoopBucket lb = new ParameterizedLoops.LoopBucket(pDividers[i].UV.V, m_loopBuckets[i-1].UpperLimit, (pDividers[i + 1].UV.V + pDividers[i].UV.V) / 2.0d, dividerVert);
                    m_loopBuckets.Add(lb);
                }

                m_loopBuckets.Add(new ParameterizedLoops.LoopBucket(pDividers[pDividers.Count - 1].UV.V, m_loopBuckets[m_loopBuckets.Count - 1].UpperLimit, m_loopBuckets[0].LowerLimit + LengthV, dividerVert));
            }
            else
            {
                m_loopBuckets.Add(new ParameterizedLoops.LoopBucket(pDividers[0].UV.U, m_oLoopSet.LowerLimitU, pDividers[0].UV.U + temp / 2.0d, dividerVert));

                for (int i = 1; i < pDividers.Count - 1; ++i)
                {
                    ParameterizedLoops.LoopBucket lb = new ParameterizedLoops.LoopBucket(pDividers[i].UV.U, m_loopBuckets[i - 1].UpperLimit, (pDividers[i + 1].UV.U + pDividers[i].UV.U) / 2.0d, dividerVert);
                    m_loopBuckets.Add(lb);
                }

                m_loopBuckets.Add(new ParameterizedLoops.LoopBucket(pDividers[pDividers.Count - 1].UV.U, m_loopBuckets[m_loopBuckets.Count - 1].UpperLimit, m_loopBuckets[0].LowerLimit + LengthU, dividerVert));
            }

            for (LinkedListNode<LinkedList<int>> loopNode = pIndexLoops.First; loopNode != null; loopNode = loopNode.Next)
            {
                LinkedListNode<int> curj = loopNode.Value.First;
                double val = dividerVert ? pTotalPoints[curj.Value].UV.V : pTotalPoints[curj.Value].UV.U;
                int i = 0;
                for (; i < m_loopBuckets.Count; i++)
                {
                    if (m_loopBuckets[i].FitsInBucket(val))
                    {
                        m_loopBuckets[i].AddNode(curj);
                        break;
                    }
                }

                // If a loop's first point fits no bucket, the whole method gives up and returns no
                // interior points.
                if (i == m_loopBuckets.Count)
                {
                    Console.WriteLine("couldn't find bucket: " + m_sName);
                    return new List<PositionNormalUV>();
                }

                curj = advanceNode(curj);

                // The walk starts at the second node and stops on returning there, so it visits
                // the first node again after the last.
                LinkedListNode<int> jend = curj;
                do
                {
                    val = dividerVert ? pTotalPoints[curj.Value].UV.V : pTotalPoints[curj.Value].UV.U;
                    if (m_loopBuckets[i].FitsInBucket(val))
                    {
                        m_loopBuckets[i].AddNode(curj);
                        curj = advanceNode(curj);
                        continue;
                    }

                    int above = i + 1;
                    int below = i - 1;
                    // Searches outward for the bucket holding the new value, checking one step
                    // above and then one step below on each pass. If no bucket fits, the node is
                    // skipped and the current bucket stays.
                    while (above >= 0 && above < m_loopBuckets.Count || below >= 0 && below < m_loopBuckets.Count)
                    {
                        if (above >= 0 && above < m_loopBuckets.Count)
                        {
                            if (m_loopBuckets[above].FitsInBucket(val))
                            {
                                LinkedListNode<int> n = retreatNode(curj);
                                // When the loop jumps over buckets, the previous node is also
                                // added to every bucket stepped over, so each of them sees the
                                // segment that spans it.
                                for (int k = i + 1; k < above; ++k)
                                {
                                    m_loopBuckets[k].AddNode(n);
                                }
                                m_loopBuckets[above].AddNode(n);
                                m_loopBuckets[above].AddNode(curj);
                                i = above;
                                break;
                            }
                            above++;
                        }
                        if (below >= 0 && below < m_loopBuckets.Count)
                        {
                            if (m_loopBuckets[below].FitsInBucket(val))
                            {
                                LinkedListNode<int> n = retreatNode(curj);
                                for (int k = i - 1; k > below; --k)
                                {
                                    m_loopBuckets[k].AddNode(n);
                                }
                                m_loopBuckets[below].AddNode(n);
                                m_loopBuckets[below].AddNode(curj);
                                i = below;
                                break;
                            }
                            below--;
                        }
                    }

                    curj = advanceNode(curj);
                } while (curj != jend);
            }

            // Example: MinV 0 and MaxV 2 give a tolerance of 0.02. Buckets centered within that
            // distance of either extreme are skipped, so no rows are placed along the boundary.
            double tolerance = (dividerVert ? m_oLoopSet.MaxV - m_oLoopSet.MinV : m_oLoopSet.MaxU - m_oLoopSet.MinU) / 100.0d;
            for (int i = 0; i < m_loopBuckets.Count; ++i)
            {
                if (Math.Abs(m_loopBuckets[i].CenterValue - (dividerVert ? m_oLoopSet.MinV : m_oLoopSet.MinU)) < tolerance)
                    continue;
                if (Math.Abs(m_loopBuckets[i].CenterValue - (dividerVert ? m_oLoopSet.MaxV : m_oLoopSet.MaxU)) < tolerance)
                    continue;

                List<UVPair> list = m_loopBuckets[i].GetCrossingPoints(m_oLoopSet, pTotalPoints);

                if (list.Count > 1)
                {
                    //Here we order/sort the list and add to vertexGoalList.
                    if (dividerVert)
                        list.Sort(new UVSorter_IncreasingU());
                    else
                        list.Sort(new UVSorter_IncreasingV()); 

                    // An odd number of crossings loses its middle entry so the rest pair up.
                    // Example: sorted U values 1, 2, 3 become 1, 3. Every bucket adds an even
                    // count, so pairs never span two buckets.
                    if (list.Count % 2 == 1)
                        list.RemoveAt(list.Count / 2);

                    vertexGoals.AddRange(list);
                }

            } // End for buckets list.

            List<PositionNormalUV> interiorPointsList = new List<PositionNormalUV>();

            for (int i = 0; i < vertexGoals.Count - 1; i += 2)
            {
                UVPair start = vertexGoals[i];

                UVPair end = vertexGoals[i + 1];

                // A zero-length pair holds no span, so it is skipped.
                if ((dividerVert && m_oDC.Equals(start.U, end.U)) || 
                    (!dividerVert && m_oDC.Equals(start.V, end.V )))
                {
                    continue;
                }

                AdaptiveSurfaceEvaluator aseInterior;

                if (dividerVert)
                {
                    // The row is evaluated across the full period at the pair's V, and the samples
                    // outside the pair are filtered out below.
                    aseInterior = new AdaptiveSurfaceEvaluator(this.ConvertFromUV, new UVPair(m_oLoopSet.LowerLimitU, start.V), new UVPair(m_oLoopSet.LowerLimitU + LengthU, start.V), m_fTolerance);
                }
                else
                {
                    aseInterior = new AdaptiveSurfaceEvaluator(this.ConvertFromUV, new UVPair(start.U, m_oLoopSet.LowerLimitV), new UVPair(start.U, m_oLoopSet.LowerLimitV + LengthV), m_fTolerance);
                }

                LinkedList<AAdaptiveEvaluator<UVPair>.Node> interiorNodes = aseInterior.EvaluateToNodes();

                LinkedListNode<AAdaptiveEvaluator<UVPair>.Node> curNode = interiorNodes.First;

                while (curNode != null)
                {
                    // Keeps samples strictly inside the pair, with margins of a ten-thousandth of
                    // each end's magnitude. Example: start U 1.0 and end U 3.0 keep samples
                    // between 1.0001 and 2.9997. An end at zero gets no margin.
                    if ((
                        dividerVert &&
                        (curNode.Value.ParameterValue.U <= start.U + Math.Abs(start.U) / 10000.0d ||
                            curNode.Value.ParameterValue.U >= end.U - Math.Abs(end.U) / 10000.0d)
                        ) ||
                        (
                        !dividerVert &&
                        (curNode.Value.ParameterValue.V <= start.V + Math.Abs(start.V) / 10000.0d ||
                        curNode.Value.ParameterValue.V >= end.V - Math.Abs(end.V) / 10000.0d)
                        )
                        )
                    {
                        curNode = curNode.Next;
                        continue;
                    }

                    UVPair parameter = curNode.Value.ParameterValue;

                    // New points are tied to the current MeshInfo and take their position and
                    // normal from the derived builder at the sampled parameters.
                    PositionNormalUV pnuv = new PositionNormalUV(MeshInfo);
                    pnuv.Position = ConvertFromUV(parameter);
                    pnuv.Normal = GetNormal(parameter);
                    pnuv.UV = parameter;

                    interiorPointsList.Add(pnuv);

                    curNode = curNode.Next;
                }
            }

            return interiorPointsList;
        }

        /// <summary>
        /// These internal hooks have empty bodies here, so calling them on a builder that does not
        /// override them has no effect.
        /// </summary>
        internal virtual void PreProcessDegenerateSegment(LinkedListNode<ParameterizedLoops.ALoopSegment> segmentNode)
        {

        }

        internal virtual void ProcessDegenerateSegment(LinkedListNode<ParameterizedLoops.ALoopSegment> segmentNode)
        {

        }

        internal virtual void VertexAdded(PositionNormalUV pnuv)
        {

        }

        internal virtual void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
            
        }

        internal virtual void BeginParameterization()
        {

        }
    }
}
