/*
 * Builds triangle meshes from one NURBS surface. Each constructor obtains a PRCSurfaceNURBS and
 * records the first and last knot of each direction as the parameter domain.
 * CalcIfULimitsAreImplied then inspects the control net to flag collapsed sides and choose the
 * LengthU/LengthV scale factors, and CreateLattice samples a grid of surface points. UV values
 * exchanged with the base MeshBuilder are raw parameters multiplied by LengthU and LengthV, and
 * NormalizeU/NormalizeV divide them back before the surface is evaluated. ConvertToUV inverts the
 * surface with a Newton iteration seeded from the lattice, while CreateRegion adaptively
 * subdivides quads to place the interior samples used by AddToMesh and CreateInteriorPoints.
 */
namespace Mirilix.Util._3D
{
    using global::System;
    using global::System.Collections.Generic;
    using global::System.Diagnostics;
    using global::System.Linq;
    using global::DradeZa.Annotations;
    using global::DradeZa.PDFGraphics3D;
    using global::Mirilix.PRC.Geometry;
    using global::Mirilix.PRC.Types;
    using global::Mirilix.PRC.Types.Curve;
    using global::Mirilix.PRC.Types.Surface;
    using global::Mirilix.PRC.Types.Topology;
    using global::Mirilix.PRC.Types.Topology.Faces;
    using global::Mirilix.Util._3D.ParameterizedLoops;
    using global::SlimDX;
    using global::SlimDX.Direct3D9;
    using PRC = global::Mirilix.PRC;

    public class NurbsBuilder : MeshBuilder
    {
        /// <summary>
        /// Shared by all instances and never reset here. Each BuildMesh and AddToMesh call starts
        /// and stops it, so Elapsed is the total time spent in those calls since the type was first
        /// used, unless a caller resets it.
        /// </summary>
        public static Stopwatch timer = new Stopwatch();
        /// <summary>
        /// Incremented once per completed BuildMesh or AddToMesh call on any instance, so
        /// timer.Elapsed divided by BuildCount gives the mean time per build.
        /// </summary>
        public static int BuildCount = 0;
        /// <summary>
        /// The surface that every point, derivative, normal and iso-curve request goes to; a
        /// constructor sets it once.
        /// </summary>
        private PRCSurfaceNURBS m_NurbsObj;
        /// <summary>
        /// Surface points sampled by CreateLattice. Entry i was evaluated at m_latticeUVPoints[i],
        /// so both lists must keep the same length and order.
        /// </summary>
        private List<PRCVector3d> m_latticePoints = new List<PRCVector3d>();
        /// <summary>
        /// Raw knot-space parameters of the lattice samples, not multiplied by LengthU or LengthV.
        /// </summary>
        private List<UVPair> m_latticeUVPoints = new List<UVPair>();
        /// <summary>
        /// First knot in U and V. Together with m_nurbsUpperLimit it bounds raw parameters, and
        /// ConvertToUV, NormalizeU and NormalizeV clamp into this box.
        /// </summary>
        private UVPair m_nurbsLowerLimit;
        /// <summary>
        /// Last knot in U and V, read at index KnotCount - 1.
        /// </summary>
        private UVPair m_nurbsUpperLimit;
        /// <summary>
        /// Set by CalcIfULimitsAreImplied when the control row at V index 0 has almost no polyline
        /// length. VertexIsOnCollapsedEdge then matches vertices whose V equals LowerLimitV.
        /// </summary>
        private bool m_bULimitsAreImplied;
        /// <summary>
        /// Same test for the control row at the last V index. VertexIsOnCollapsedEdge then matches
        /// vertices whose V equals LowerLimitV + LengthV.
        /// </summary>
        private bool m_bVLimitsAreImplied;
        /// <summary>
        /// Set when the control column at U index 0 has almost no polyline length.
        /// VertexIsOnCollapsedEdge then matches vertices whose U equals LowerLimitU.
        /// </summary>
        private bool m_bCollapsedULower;
        /// <summary>
        /// Set when the control column at the last U index has almost no polyline length.
        /// VertexIsOnCollapsedEdge then matches vertices whose U equals LowerLimitU + LengthU.
        /// </summary>
        private bool m_bCollapsedVLower;
        /// <summary>
        /// The most recent ConvertToUV result. BeginParameterization sets it to null, so a new
        /// parameterization does not start with the previous one's last point.
        /// </summary>
        private PositionNormalUV m_oLastPNUV;

        /// <summary>
        /// Returns the list itself rather than a copy, so any change a caller makes alters the
        /// samples that EvaluateNearestLatticePoint searches.
        /// </summary>
        public List<PRCVector3d> LatticePoints
        {
            get
            {
                return m_latticePoints;
            }
        }

        // Basic constructor used for faces, with a built-in TrimCurve.
        public NurbsBuilder(PRCAnaNurbs pNurbs)
            : base(
            pNurbs.Surface.IsClosedU,
            pNurbs.Surface.IsClosedV,
            false,
            pNurbs.Boundary.OrientationSurfaceWithShell,
            pNurbs.Shell.CyrariaData.Context.OuterLoopFirst,
            true,
            MeshTriangulator.FlipMode.NURBS_MODE,
            pNurbs.Shell.CyrariaData.Context.Tolerance)
        {
            // The converted surface serves all later evaluation. The knot arrays read next must
            // each hold at least one entry.
            m_NurbsObj = pNurbs.Surface.ToSurfaceNURBS();
            // Set before anything else, because ConvertToUV and NormalizeU/NormalizeV clamp
            // against these limits.
            m_nurbsLowerLimit = new UVPair(m_NurbsObj.KnotsU[0], m_NurbsObj.KnotsV[0]);
            m_nurbsUpperLimit = new UVPair(m_NurbsObj.KnotsU[m_NurbsObj.KnotCountU - 1], m_NurbsObj.KnotsV[m_NurbsObj.KnotCountV - 1]);
            // Sets LengthU and LengthV as well as the collapsed-side flags, so it must run before
            // any UV conversion or Evaluate call.
            CalcIfULimitsAreImplied( );
            CreateLattice( );
        }

        /// Given a surface and some tolerances, produce an object that will produce meshes from sections of itself.
        public NurbsBuilder(PRCSurfaceNURBS pNurbs, double pTolerance, bool pOutwardFacingNormals = true, bool pOuterLoopFirst = false)
            : base(
            false,
            false,
            true,
            pOutwardFacingNormals,
            pOuterLoopFirst,
            true,
            MeshTriangulator.FlipMode.NURBS_MODE,
            pTolerance / 10.0)
        {
            // The base receives a tenth of pTolerance and false for both closed flags. Periodicity
            // is instead derived from the control net below.
            m_NurbsObj = pNurbs;
            m_nurbsLowerLimit = new UVPair(m_NurbsObj.KnotsU[0], m_NurbsObj.KnotsV[0]);
            m_nurbsUpperLimit = new UVPair(m_NurbsObj.KnotsU[m_NurbsObj.KnotCountU - 1], m_NurbsObj.KnotsV[m_NurbsObj.KnotCountV - 1]);
            // The surface counts as periodic across V when, for every U index, the control point
            // at V index 0 approximately equals the one at the last V index. Example: with 4 by 5
            // control points, [i,0] is compared with [i,4] for i = 0..3, and the first mismatch
            // clears the flag.
            m_bYIsPeriodic = true;
            for (int i = 0; i < m_NurbsObj.ControlPointCountU; i++)
            {
                if (!m_NurbsObj.ControlPoints[i, 0].IsApproximately(m_NurbsObj.ControlPoints[i, m_NurbsObj.ControlPointCountV - 1], m_oDC))
                {
                    m_bYIsPeriodic = false;
                    break;
                }
            }
            // Same test across U: for every V index, the control point at U index 0 is compared
            // with the one at the last U index. Both flags must be set before
            // CalcIfULimitsAreImplied, which reads them to pick LengthU and LengthV.
            m_bXIsPeriodic = true;
            for (int i = 0; i < m_NurbsObj.ControlPointCountV; i++)
            {
                if (!m_NurbsObj.ControlPoints[0, i].IsApproximately(m_NurbsObj.ControlPoints[m_NurbsObj.ControlPointCountU - 1, i], m_oDC))
                {
                    m_bXIsPeriodic = false;
                    break;
                }
            }
            CalcIfULimitsAreImplied( );
            CreateLattice( );
        }

        // Used for creating surface meshes for 3D Analytics.
        public NurbsBuilder(PRCIsoNurbs pRCIsoNurbs)
            : base(
        pRCIsoNurbs.CompressedNurbs.IsClosedU,
        pRCIsoNurbs.CompressedNurbs.IsClosedV,
        !pRCIsoNurbs.SenseArray[2],
        pRCIsoNurbs.OrientationSurfaceWithShell,
        pRCIsoNurbs.Shell.CyrariaData.Context.OuterLoopFirst,
        true,
        MeshTriangulator.FlipMode.NURBS_MODE,
        pRCIsoNurbs.Shell.CyrariaData.Context.Tolerance)
        {
            // After the compressed surface is converted, setup proceeds exactly as in the face
            // constructor.
            m_NurbsObj = pRCIsoNurbs.CompressedNurbs.ToSurfaceNURBS();
            m_nurbsLowerLimit = new UVPair(m_NurbsObj.KnotsU[0], m_NurbsObj.KnotsV[0]);
            m_nurbsUpperLimit = new UVPair(m_NurbsObj.KnotsU[m_NurbsObj.KnotCountU - 1], m_NurbsObj.KnotsV[m_NurbsObj.KnotCountV - 1]);
            CalcIfULimitsAreImplied( );
            CreateLattice( );
        }

        /// Creates a grid of potential evaluation points to use later when solving for parameterizations or approximating. 
        private void CreateLattice( )
        {
            // Samples a regular grid over the full knot range. U is the outer loop, so sample (iU,
            // iV) is stored at index iU * countV + iV in both lattice lists.
            double lowerU = m_NurbsObj.KnotsU[0];
            double upperU = m_NurbsObj.KnotsU[m_NurbsObj.KnotCountU - 1];
            double lowerV = m_NurbsObj.KnotsV[0];
            double upperV = m_NurbsObj.KnotsV[m_NurbsObj.KnotCountV - 1];
            double lengthU = upperU - lowerU;
            double lengthV = upperV - lowerV;
            // Takes twice as many samples as control points in each direction. Example: 4 by 3
            // control points give an 8 by 6 lattice of 48 points.
            int countU = (int)m_NurbsObj.ControlPointCountU * 2;
            int countV = (int)m_NurbsObj.ControlPointCountV * 2;
            for (int iU = 0; iU < countU; iU++)
            {
                for (int iV = 0; iV < countV; iV++)
                {
                    // Dividing by countU - 1 puts the first and last samples on the domain ends
                    // before clamping. Example: knots 0 to 1 with countU = 8 give 0, 1/7, ..., 1.
                    double currU = m_NurbsObj.KnotsU[0] + lengthU * iU / (countU - 1);
                    double currV = m_NurbsObj.KnotsV[0] + lengthV * iV / (countV - 1);
                    // Pulls the end samples inward by 5% of lengthU / countU so no sample sits
                    // exactly on the boundary. Example: knots 0 to 1 with countU = 8 clamp U to
                    // [0.00625, 0.99375]; interior samples are unchanged.
                    currU = Math.Min(upperU - (.05 * lengthU / countU), Math.Max(lowerU + (.05 * lengthU / countU), currU));
                    currV = Math.Min(upperV - (.05 * lengthV / countV), Math.Max(lowerV + (.05 * lengthV / countV), currV));
                    m_latticePoints.Add(m_NurbsObj.GetPoint(currU, currV));
                    m_latticeUVPoints.Add(new UVPair(currU, currV));
                }
            }
        }

        /// Finds the closest entry to pVec in the lattice points, and returns its point and UV values.
        private PRCVector3d EvaluateNearestLatticePoint(PRCVector3d pVec, PositionNormalUV pEstimate, out UVPair pLatticeUV)
        {
            // A linear scan over the whole lattice. With an empty lattice the result is
            // PRCVector3d.Zero with UV (0, 0), and the strict comparisons keep the first of any
            // tied samples.
            double nearestDistanceSquared = double.MaxValue;
            double nearestUVDistanceSquared = double.MaxValue;
            PRCVector3d nearestVector = PRCVector3d.Zero;
            pLatticeUV = new UVPair(0, 0);
            // With an estimate, a sample replaces the current best only when it is closer both in
            // 3D and in UV to pEstimate.UV. The result can therefore differ from the sample
            // nearest in either measure alone.
            if (pEstimate != null)
            {
                for (int i = 0; i < m_latticePoints.Count; i++)
                {
                    PRCVector3d curVector = m_latticePoints[i];
                    PRCVector3d currDiff = pVec - curVector;
                    double currDistSquared = currDiff.LengthSquared();
                    // The UVs are subtracted as they stand, so the comparison is meaningful only
                    // when pEstimate.UV is in the same raw knot space as the lattice.
                    double latDistSquare = (m_latticeUVPoints[i] - pEstimate.UV).LengthSquared();
                    if (currDistSquared < nearestDistanceSquared && latDistSquare < nearestUVDistanceSquared)
                    {
                        nearestDistanceSquared = currDistSquared;
                        nearestUVDistanceSquared = latDistSquare;
                        nearestVector = curVector;
                        pLatticeUV = m_latticeUVPoints[i];
                    }
                }
            }
            else
            {
                // Without an estimate this is a plain nearest-point search by squared 3D distance.
                for (int i = 0; i < m_latticePoints.Count; i++)
                {
                    PRCVector3d curVector = m_latticePoints[i];
                    double currDistSquared = (pVec - curVector).LengthSquared();
                    if (currDistSquared < nearestDistanceSquared)
                    {
                        nearestDistanceSquared = currDistSquared;
                        nearestVector = curVector;
                        pLatticeUV = m_latticeUVPoints[i];
                    }
                }
            }
            return nearestVector;
        }

        /// Determines whether or not the periodic nature of surfaces is implied by the structure of the control polygons.  
        private void CalcIfULimitsAreImplied( )
        {
            // Sums control-polygon lengths along U for three rows of the net (V index 0, the
            // middle V index and the last) and along V for three columns. A side whose length is
            // near zero, or under 1% of the longest of its three, is flagged as collapsed.
            double totalDistU = 0;
            double totalDistULower = 0;
            double totalDistUUpper = 0;
            double totalDistUMiddle = 0;
            double totalDistV = 0;
            double totalDistVLower = 0;
            double totalDistVUpper = 0;
            double totalDistVMiddle = 0;
            // Each pass adds the distance between neighbouring control points in U. The middle row
            // is V index ControlPointCountV / 2, e.g. 2 for five columns, and each control point
            // goes through ToCenterPRCVector3d before measuring.
            for (int i = 0; i < m_NurbsObj.ControlPointCountU - 1; i++)
            {
                totalDistULower += (m_NurbsObj.ControlPoints[i, 0].ToCenterPRCVector3d() - m_NurbsObj.ControlPoints[i + 1, 0].ToCenterPRCVector3d()).Length();
                totalDistUUpper += (m_NurbsObj.ControlPoints[i, m_NurbsObj.ControlPointCountV - 1].ToCenterPRCVector3d() - m_NurbsObj.ControlPoints[i + 1, m_NurbsObj.ControlPointCountV - 1].ToCenterPRCVector3d()).Length();
                totalDistUMiddle += (m_NurbsObj.ControlPoints[i, m_NurbsObj.ControlPointCountV / 2].ToCenterPRCVector3d() - m_NurbsObj.ControlPoints[i + 1, m_NurbsObj.ControlPointCountV / 2].ToCenterPRCVector3d()).Length();
            }
            totalDistU = Math.Max(totalDistULower, Math.Max(totalDistUUpper, totalDistUMiddle));
            // Example: lower 0.5, upper 80 and middle 100 give totalDistU = 100 and a threshold of
            // 1, so only the lower row is flagged. These flags start false and are only ever set
            // to true here.
            if (m_oDC.Equals(totalDistULower, 0) || (totalDistULower < totalDistU / 100))
            {
                m_bULimitsAreImplied = true;
            }
            if (m_oDC.Equals(totalDistUUpper, 0) || (totalDistUUpper < totalDistU / 100))
            {
                m_bVLimitsAreImplied = true;
            }
            for (int i = 0; i < m_NurbsObj.ControlPointCountV - 1; i++)
            {
                totalDistVLower += (m_NurbsObj.ControlPoints[0, i].ToCenterPRCVector3d() - m_NurbsObj.ControlPoints[0, i + 1].ToCenterPRCVector3d()).Length();
                totalDistVUpper += (m_NurbsObj.ControlPoints[m_NurbsObj.ControlPointCountU - 1, i].ToCenterPRCVector3d() - m_NurbsObj.ControlPoints[m_NurbsObj.ControlPointCountU - 1, i + 1].ToCenterPRCVector3d()).Length();
                totalDistVMiddle += (m_NurbsObj.ControlPoints[m_NurbsObj.ControlPointCountU / 2, i].ToCenterPRCVector3d() - m_NurbsObj.ControlPoints[m_NurbsObj.ControlPointCountU / 2, i + 1].ToCenterPRCVector3d()).Length();
            }
            totalDistV = Math.Max(totalDistVLower, Math.Max(totalDistVUpper, totalDistVMiddle));
            if (m_oDC.Equals(totalDistVLower, 0) || (totalDistVLower < totalDistV / 100))
            {
                m_bCollapsedULower = true;
            }
            if (m_oDC.Equals(totalDistVUpper, 0) || (totalDistVUpper < totalDistV / 100))
            {
                m_bCollapsedVLower = true;
            }
            // LengthU and LengthV scale raw parameters into the UV space the base builder works
            // in; a periodic direction spans 2π.
            if (m_bXIsPeriodic)
            {
                LengthU = TwoPI;
            }
            if (m_bYIsPeriodic)
            {
                LengthV = TwoPI;
            }
            // With only m_bYIsPeriodic set, LengthV stays 2π and LengthU is scaled by the ratio of
            // control-polygon lengths, so UV proportions follow 3D proportions. Example:
            // totalDistU 50 and totalDistV 100 give LengthU = π.
            if (!m_bXIsPeriodic && m_bYIsPeriodic)
            {
                LengthU = totalDistU / totalDistV * TwoPI;
            }
            // Mirror case: LengthU stays 2π and LengthV = totalDistV / totalDistU × 2π, e.g. 200
            // and 100 give 4π.
            if (!m_bYIsPeriodic && m_bXIsPeriodic)
            {
                LengthV = totalDistV / totalDistU * TwoPI;
            }
            // Neither flag set: U keeps unit scale and V takes the length ratio. Example:
            // totalDistU 40 and totalDistV 10 give LengthV = 0.25.
            if (!m_bXIsPeriodic && !m_bYIsPeriodic)
            {
                LengthU = 1;
                LengthV = totalDistV / totalDistU;
            }
        }

        /// Local helpers to time building a mesh without having lots of code to wrap it with stopwatches.
        public override APart3D BuildMesh(List<List<PositionNormalUV>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
        {
            // Timing wrapper only; the base call does all the work.
            timer.Start();
            APart3D returnObj = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return returnObj;
        }

        /// Local helpers to time building a mesh without having lots of code to wrap it with stopwatches.
        public override APart3D BuildMesh(List<List<PRCVector3d>> pTrimLoops, Device pDevice, Annotation3D pAnnotation3D, Matrix pParentTransform, Shader3D pShader, string pName, bool pOutwardFacingNormals)
        {
            // Same wrapper for trim loops given as 3D points; the base builder converts and
            // triangulates them.
            timer.Start();
            APart3D returnObj = base.BuildMesh(pTrimLoops, pDevice, pAnnotation3D, pParentTransform, pShader, pName, pOutwardFacingNormals);
            timer.Stop();
            BuildCount++;
            return returnObj;
        }

        /// Add this nurbs mesh to an already built meshinformation object using the specified set of points.
        public override void AddToMesh(MeshInformation pMeshInfo, List<List<int>> pTrimLoops, int pAttributeIndex)
        {
            // Timed pass-through for trim loops given as vertex indices.
            timer.Start();
            base.AddToMesh(pMeshInfo, pTrimLoops, pAttributeIndex);
            timer.Stop();
            BuildCount++;
        }

        /// Add this nurbs mesh to an already built meshinformation object without arbitary trims.  In nurbs, this means creating a mesh in the specified parametric region.
        public override void AddToMesh(MeshInformation pMeshInfo, PRCDomain pDomain, int pAttributeIndex)
        {
            // Set first, because the PositionNormalUV objects created here, in ConvertToUV and in
            // CreateInteriorPoints are bound to MeshInfo.
            this.MeshInfo = pMeshInfo;
            timer.Start();
            // A zero-width U range is replaced by the full knot range; the same is done for V
            // below.
            if (m_oDC.Equals(pDomain.Min.U, pDomain.Max.U))
            {
                pDomain.Min.U = m_nurbsLowerLimit.U;
                pDomain.Max.U = m_nurbsUpperLimit.U;
            }
            if (m_oDC.Equals(pDomain.Min.V, pDomain.Max.V))
            {
                pDomain.Min.V = m_nurbsLowerLimit.V;
                pDomain.Max.V = m_nurbsUpperLimit.V;
            }
            // Domain values are raw knot parameters. Multiplying by LengthU/LengthV puts them in
            // the scaled UV space that CreateRegion and Evaluate expect. Example: U from 0 to 1
            // with LengthU = 2π samples 0 to 2π, which NormalizeU maps back to 0 to 1.
            List<Point> tempNurbsPoints = this.CreateRegion(pDomain.Min.U * this.LengthU, pDomain.Max.U * this.LengthU, pDomain.Min.V * this.LengthV, pDomain.Max.V * this.LengthV);
            List<PositionNormalUV> positionNormalUVs = new List<PositionNormalUV>(tempNurbsPoints.Count);
            List<int> currIndexList = new List<int>(tempNurbsPoints.Count);
            foreach (Point currPoint in tempNurbsPoints)
            {
                // Points that CreateRegion flagged Ignore are left out. The index list is simply
                // 0..n-1 over the kept points, so every kept point reaches the triangulator.
                if (!currPoint.Ignore)
                {
                    PositionNormalUV currPositionNormalUV = new PositionNormalUV(pMeshInfo);
                    currPositionNormalUV.Position = currPoint.Position;
                    currPositionNormalUV.UV = currPoint.UV;
                    // GetNormal(UVPair) takes the scaled UV the sample carries and normalizes it
                    // itself.
                    currPositionNormalUV.Normal = this.GetNormal(currPoint.UV);
                    currIndexList.Add(currIndexList.Count);
                    positionNormalUVs.Add(currPositionNormalUV);
                }
            }

            // The returned triangles index into positionNormalUVs, which is why the same list is
            // passed to AddTrianglesToMeshInfo.
            List<int> triangles = this.TriangulateDelaunay(positionNormalUVs, MeshTriangulator.FlipMode.NURBS_MODE, currIndexList);
            this.AddTrianglesToMeshInfo(pAttributeIndex, positionNormalUVs, triangles);
            timer.Stop();
            BuildCount++;
        }
    
        /// <summary>
        /// Forget the last parameterized point before a new parameterization begins.
        /// </summary>
        internal override void BeginParameterization( )
        {
            m_oLastPNUV = null;
        }

        /// <summary>
        /// Use the NURBS surface, along with a Newton iteration seeded from the nearest lattice point, to convert a point from the surface into its appropriate parametrization on the face.
        /// </summary>
        /// <param name="vec">The PRCVector3D that we want to relate to the surface's parameterized region.</param>
        /// <returns>The point vec in parameter space of the surface.</returns>
        public override PositionNormalUV ConvertToUV(PRCVector3d vec)
        {
            int iterCount = 0;
            UVPair newUV;
            // Seeds the iteration from the sample nearest in 3D; its raw UV becomes the starting
            // guess.
            PRCVector3d minVec = EvaluateNearestLatticePoint(vec, null, out newUV);
            if (m_oLastPNUV != null)
            {
                this.VertexIsOnCollapsedEdge(m_oLastPNUV);
            }
            PRCVector3d currVec = minVec;
            PRCVector3d prevVec = minVec;
            PositionNormalUV returnPositionNormalUV = new PositionNormalUV(MeshInfo);
            // Iterates until the surface point lies within 100 × m_fTolerance of vec, for at most
            // 30 steps. The test iterCount++ < 30 runs before each step.
            while ((minVec - vec).Length() > m_fTolerance * 100 && iterCount++ < 30)
            {
                // Each step is a Gauss-Newton update. The partial derivatives xU and xV span the
                // tangent plane, and the 2×2 normal equations [A B; B C][dU dV] = [diff·xU,
                // diff·xV] are solved by Cramer's rule.
                PRCVector3d xU = m_NurbsObj.GetUDerivative(newUV.U, newUV.V);
                PRCVector3d xV = m_NurbsObj.GetVDerivative(newUV.U, newUV.V);
                PRCVector3d surfNormal = PRCVector3d.Cross(xU, xV);
                surfNormal.Normalize( );
                PRCVector3d tempDiff = vec - minVec;
                PRCVector3d tempDiffProj = vec - PRCVector3d.Dot(tempDiff, surfNormal) * surfNormal;
                double coeff_A = PRCVector3d.Dot(xU, xU);
                double coeff_B = PRCVector3d.Dot(xU, xV);
                double coeff_C = PRCVector3d.Dot(xV, xV);
                // Example: xU = (1,0,0), xV = (0,2,0) and diff = (0.3,0.4,0) give A = 1, B = 0, C
                // = 4, det = 4 and rhs (0.3, 0.8). That yields dU = 0.3 and dV = 0.2, which moves
                // the point by exactly diff.
                double currDet = coeff_A * coeff_C - coeff_B * coeff_B;
                // A near-zero determinant means the tangents are parallel or one vanishes, as on a
                // collapsed side, so the step cannot be solved. The loop stops and keeps the
                // current newUV.
                if (DoubleComparer.Equals(0, currDet, DoubleComparer.Precision * 100))
                {
                    minVec = tempDiffProj;
                    break;
                }
                double oneOverDet = 1 / currDet;
                double rhs_A = PRCVector3d.Dot(tempDiff, xU);
                double rhs_B = PRCVector3d.Dot(tempDiff, xV);
                double deltaU = oneOverDet * (coeff_C * rhs_A - coeff_B * rhs_B);
                double deltaV = oneOverDet * (-coeff_B * rhs_A + coeff_A * rhs_B);
                newUV.U += deltaU;
                newUV.V += deltaV;
                // Keep the parameters inside the surface's domain.
                newUV.U = Math.Max(m_nurbsLowerLimit.U, Math.Min(m_nurbsUpperLimit.U, newUV.U));
                newUV.V = Math.Max(m_nurbsLowerLimit.V, Math.Min(m_nurbsUpperLimit.V, newUV.V));
                currVec = m_NurbsObj.GetPoint(newUV.U, newUV.V);
                // Stops when both steps are negligible or the new point equals prevVec. prevVec
                // takes minVec before minVec advances, so from the second step on currVec is
                // compared with the point from two steps earlier, which also ends a two-step
                // oscillation.
                if ((DoubleComparer.Equals(deltaU, 0, 100000) && DoubleComparer.Equals(deltaV, 0, 100000)) || currVec == prevVec)
                {
                    break;
                }
                prevVec = minVec;
                minVec = currVec;
            }
            // Values that land almost on a domain limit are snapped onto it, so boundary points
            // receive the exact limit value.
            if (DoubleComparer.Equals(newUV.U, m_nurbsLowerLimit.U, 100000))
            {
                newUV.U = m_nurbsLowerLimit.U;
            }
            else if (DoubleComparer.Equals(newUV.U, m_nurbsUpperLimit.U, 100000))
            {
                newUV.U = m_nurbsUpperLimit.U;
            }
            if (DoubleComparer.Equals(newUV.V, m_nurbsLowerLimit.V, 100000))
            {
                newUV.V = m_nurbsLowerLimit.V;
            }
            else if (DoubleComparer.Equals(newUV.V, m_nurbsUpperLimit.V, 100000))
            {
                newUV.V = m_nurbsUpperLimit.V;
            }
            // The result is in scaled UV space: raw parameters times LengthU and LengthV. Example:
            // raw U 0.25 with LengthU = 2π becomes π/2. Position is the input vec itself, not the
            // surface point that was found.
            returnPositionNormalUV.UV.U = newUV.U * LengthU;
            returnPositionNormalUV.UV.V = newUV.V * LengthV;
            returnPositionNormalUV.Position = vec;
            PRCVector3d preliminaryNormalF = m_NurbsObj.GetNormal(newUV.U, newUV.V);
            // The normal is evaluated at the solved raw UV and negated when OutwardFacingNormals
            // is false.
            returnPositionNormalUV.Normal = OutwardFacingNormals ? preliminaryNormalF : -preliminaryNormalF;
            // Remembered for the next call; BeginParameterization clears it.
            m_oLastPNUV = new PositionNormalUV(returnPositionNormalUV);
            return returnPositionNormalUV;
        }

        /// Evaluate a point at a given UV on the NURBS surface.
        public override PRCVector3d ConvertFromUV(UVPair pUV)
        {
            // Accepts scaled UV. NormalizeUV wraps periodic values, divides by LengthU/LengthV and
            // clamps to the knot range, undoing the scaling that ConvertToUV applies.
            UVPair myUV = this.NormalizeUV(pUV);
            return m_NurbsObj.GetPoint(myUV.U, myUV.V);
        }

        /// Normalize the result of ConvertToUV to evaluate a true normal on the NURBS surface.  
        public override PRCVector3d GetNormal(PRCVector3d pPosition)
        {
            // Runs the full Newton inversion, so it costs far more than GetNormal(UVPair) and also
            // replaces m_oLastPNUV.
            PositionNormalUV preliminaryPNUV = ConvertToUV(pPosition);
            return preliminaryPNUV.Normal;
        }

        /// Convert a pnuv for a point on the NURBS surface into a true normal based on the following conditions.
        public override PRCVector3d GetNormal(UVPair pUV)
        {
            // Uses the same normalization as ConvertFromUV; the sign then follows
            // OutwardFacingNormals.
            UVPair myUV = this.NormalizeUV(pUV);
            PRCVector3d preliminaryNormal = m_NurbsObj.GetNormal(myUV.U, myUV.V);
            if (!OutwardFacingNormals)
            {
                return -preliminaryNormal;
            }
            return preliminaryNormal;
        }
        
        /// <summary>
        /// Pure delegation; the base builder handles the loops unchanged.
        /// </summary>
        protected override void SetTrimLoops(List<List<PositionNormalUV>> pParameterizedTrimLoops)
        {
            base.SetTrimLoops(pParameterizedTrimLoops);
        }

        /// Serves no purpose currently, but it's there in case we find a trick that needs to be done to nurbs vertices when they are added.
        internal override void VertexAdded(PositionNormalUV pnuv)
        {
            return;
        }

        /// Serves no purpose currently, but it's there in case we find a trick that needs to be done to nurbs vertices when they are inserted into a triangle.
        internal override void VertexAddedToFinalIndexLoop(PositionNormalUV pnuv)
        {
            return;
        }

        // Normalizes an inputted U value to the region defined by the surface's domain for its U values. 
        private double NormalizeU(double pU)
        {
            // Example with UIsPeriodic and LengthU = 2π: pU = -π/2 becomes 3π/2, then 0.75 after
            // division. Adding LengthU before % covers inputs down to -LengthU. C# % keeps the
            // sign of the dividend, so anything lower stays negative and is caught by the clamp.
            double returnU = pU;
            if (UIsPeriodic)
            {
                returnU = (pU + this.LengthU) % this.LengthU;
            }
            returnU = returnU / this.LengthU;
            // The divided value is bounded by the raw knot limits.
            returnU = Math.Max(this.m_nurbsLowerLimit.U, Math.Min(this.m_nurbsUpperLimit.U, returnU));
            return returnU;
        }

        // Normalizes an inputted V value to the region defined by the surface's domain for its V values.
        private double NormalizeV(double pV)
        {
            // Mirror of NormalizeU, using VIsPeriodic and LengthV.
            double returnV = pV;
            if (VIsPeriodic)
            {
                returnV = (pV + this.LengthV) % this.LengthV;
            }
            returnV = returnV / this.LengthV;
            returnV = Math.Max(this.m_nurbsLowerLimit.V, Math.Min(this.m_nurbsUpperLimit.V, returnV));
            return returnV;
        }

        // Normalizes an inputted UV pair to the region defined by the surface's domain for its UV values.
        private UVPair NormalizeUV(UVPair pUV)
        {
            UVPair retUV = new UVPair
            {
                U = NormalizeU(pUV.U),
                V = NormalizeV(pUV.V)
            };
            return retUV;
        }
        
        // Evaluate the NURBS surface at the specified UV.  If periodic, this will still evaluate where it should be normalized.
        private PRCVector3d Evaluate(double pU, double pV)
        {
            // Takes scaled UV, like every call in CreateRegion, which works entirely in scaled
            // space.
            return Evaluate(new UVPair(pU, pV));
        }
        private PRCVector3d Evaluate(UVPair pUV)
        {
            UVPair normalizedUV = this.NormalizeUV(pUV);
            PRCVector3d vec = m_NurbsObj.GetPoint(normalizedUV.U, normalizedUV.V);
            return vec;
        }
        /// <summary>
        /// Fill the empty area between the boundaries of a ParameterizedLoopSet for NURBS.  We use an efficient Quadtree.
        /// </summary>
        /// <param name="pIndexLoops">The index loops that bound the area to fill.</param>
        /// <param name="pTotalPoints">The points that this triangulator uses to write in the new data as well as to define the extent of the area to fill.</param>
        /// <returns>A list of points to add into the mesh that describe the interior as fully as possible.</returns>
        protected override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints)
        {
            List<PositionNormalUV> returnPositionNormalUVs = new List<PositionNormalUV>();
            // The sampling box is the loop set's UV bounding box. A zero-width side is replaced by
            // the full knot range multiplied by LengthU or LengthV, matching the scaled space of
            // the loop points.
            double cutoffMinU = this.m_oLoopSet.MinU;
            double cutoffMaxU = this.m_oLoopSet.MaxU;
            double cutoffMinV = this.m_oLoopSet.MinV;
            double cutoffMaxV = this.m_oLoopSet.MaxV;
            if (m_oDC.Equals(cutoffMinU, cutoffMaxU))
            {
                cutoffMinU = m_nurbsLowerLimit.U * this.LengthU;
                cutoffMaxU = m_nurbsUpperLimit.U * this.LengthU;
            }
            if (m_oDC.Equals(cutoffMinV, cutoffMaxV))
            {
                cutoffMinV = m_nurbsLowerLimit.V * this.LengthV;
                cutoffMaxV = m_nurbsUpperLimit.V * this.LengthV;
            }
            // Fills the box with adaptively placed samples and indexes them in a quadtree, so each
            // loop edge checks only the samples near it.
            var tempNurbsPoints = this.CreateRegion(cutoffMinU, cutoffMaxU, cutoffMinV, cutoffMaxV);
            NurbsQuadtree nmqt = new NurbsQuadtree(new UVPair(cutoffMinU, cutoffMinV), new UVPair(cutoffMaxU, cutoffMaxV), tempNurbsPoints);
            // Walks every edge of every loop, each edge running from a node to the node
            // advanceNode returns. The do-while ends once the walk is back at First.
            foreach (LinkedList<int> currLoop in pIndexLoops)
            {
                LinkedListNode<int> currNode = currLoop.First;
                do
                {
                    var firstPlacingNode = currNode;
                    var secondPlacingNode = advanceNode(currNode);
                    int firstPlacing = firstPlacingNode.Value;
                    int secondPlacing = secondPlacingNode.Value;
                    var firstPlacingUV = pTotalPoints[firstPlacing].UV;
                    var secondPlacingUV = pTotalPoints[secondPlacing].UV;
                    var firstPlacingNormalized = this.NormalizeUV(firstPlacingUV);
                    var secondPlacingNormalized = this.NormalizeUV(secondPlacingUV);
                    // Candidates are requested in scaled UV around the edge midpoint, with 1.05
                    // times the edge length as the extent.
                    var nearbyNurbsPoints = nmqt.GetPoints((firstPlacingUV + secondPlacingUV) / 2, (firstPlacingUV - secondPlacingUV).Length() * 1.05);
                    foreach (Point currPoint in nearbyNurbsPoints)
                    {
                        if (!currPoint.Ignore)
                        {
                            var currUV = currPoint.UV;
                            var currUVNormalized = this.NormalizeUV(currUV);
                            // The exact test runs in normalized knot space. A sample is dropped
                            // when it lies within 1e-5 of the edge's line and its squared distance
                            // to each endpoint is at most 1.05 times the squared edge length.
                            // Example: edge (0,0)-(0.2,0) gives a limit of 0.042, so (0.1,
                            // 0.000001) is dropped, while (0.3, 0) is kept because its squared
                            // distance to (0,0) is 0.09.
                            double nearDistance = this.PointLineDistance(firstPlacingNormalized, secondPlacingNormalized, currUVNormalized);
                            var checkDist1 = firstPlacingNormalized - secondPlacingNormalized;
                            var radius1 = checkDist1.LengthSquared() * 1.05;
                            var checkDist2 = firstPlacingNormalized - currUVNormalized;
                            var radius2 = checkDist2.LengthSquared();
                            var checkDist3 = secondPlacingNormalized - currUVNormalized;
                            var radius3 = checkDist3.LengthSquared();
                            if (radius2 <= radius1 && radius3 <= radius1 && nearDistance < 1E-5)
                            {
                                // The flag is set on the shared Point, so the sample is left out
                                // of the result below.
                                currPoint.Ignore = true;
                            }
                        }
                    }
                    currNode = advanceNode(currNode);
                } while (currNode != currLoop.First);
            }
            // The remaining samples become PositionNormalUVs with scaled UV and the surface normal
            // at that UV. This method does not test whether a sample lies inside the loops.
            foreach (Point currPoint in tempNurbsPoints)
            {
                if (!currPoint.Ignore)
                {
                    var currPositionNormalUV = new PositionNormalUV(MeshInfo);
                    currPositionNormalUV.Position = currPoint.Position;
                    currPositionNormalUV.Normal = this.GetNormal(currPoint.UV);
                    currPositionNormalUV.UV = currPoint.UV;
                    returnPositionNormalUVs.Add(currPositionNormalUV);
                }
            }
            return returnPositionNormalUVs;
        }

        /// Produces a nice 3x3 grid all over the specified parmaters for the NURBS surface.
        private List<Point> CreateRegion(double pLowerU, double pUpperU, double pLowerV, double pUpperV)
        {
            List<Point> nurbsRegion = new List<Point>();
            double centerU = 0.5 * (pLowerU + pUpperU);
            double centerV = 0.5 * (pLowerV + pUpperV);
            // Nine starting samples in scaled UV, in this order: lower-left corner, bottom middle,
            // lower-right, right middle, upper-right, top middle, upper-left, left middle and
            // centre. The quads below refer to them by these indices.
            nurbsRegion.Add(new Point(this.Evaluate(pLowerU, pLowerV), new UVPair(pLowerU, pLowerV)));
            nurbsRegion.Add(new Point(this.Evaluate(centerU, pLowerV), new UVPair(centerU, pLowerV)));
            nurbsRegion.Add(new Point(this.Evaluate(pUpperU, pLowerV), new UVPair(pUpperU, pLowerV)));
            nurbsRegion.Add(new Point(this.Evaluate(pUpperU, centerV), new UVPair(pUpperU, centerV)));
            nurbsRegion.Add(new Point(this.Evaluate(pUpperU, pUpperV), new UVPair(pUpperU, pUpperV)));
            nurbsRegion.Add(new Point(this.Evaluate(centerU, pUpperV), new UVPair(centerU, pUpperV)));
            nurbsRegion.Add(new Point(this.Evaluate(pLowerU, pUpperV), new UVPair(pLowerU, pUpperV)));
            nurbsRegion.Add(new Point(this.Evaluate(pLowerU, centerV), new UVPair(pLowerU, centerV)));
            nurbsRegion.Add(new Point(this.Evaluate(centerU, centerV), new UVPair(centerU, centerV)));
            List<Quad> quadRegion = new List<Quad>();
            // The four starting quads share the centre (index 8), and each lists its corners as
            // LL, LR, UR, UL.
            quadRegion.Add(new Quad(nurbsRegion[0], nurbsRegion[1], nurbsRegion[8], nurbsRegion[7]));
            quadRegion.Add(new Quad(nurbsRegion[1], nurbsRegion[2], nurbsRegion[3], nurbsRegion[8]));
            quadRegion.Add(new Quad(nurbsRegion[8], nurbsRegion[3], nurbsRegion[4], nurbsRegion[5]));
            quadRegion.Add(new Quad(nurbsRegion[7], nurbsRegion[8], nurbsRegion[5], nurbsRegion[6]));
            // Keyed by UV through UVPairComparer, so a midpoint shared by neighbouring quads
            // becomes a single Point. ConditionalGet adds every later sample through this
            // dictionary.
            Dictionary<UVPair, Point> dictCheck = new Dictionary<UVPair, Point>(new UVPairComparer());
            dictCheck.Add(nurbsRegion[0].UV, nurbsRegion[0]);
            dictCheck.Add(nurbsRegion[1].UV, nurbsRegion[1]);
            dictCheck.Add(nurbsRegion[2].UV, nurbsRegion[2]);
            dictCheck.Add(nurbsRegion[3].UV, nurbsRegion[3]);
            dictCheck.Add(nurbsRegion[4].UV, nurbsRegion[4]);
            dictCheck.Add(nurbsRegion[5].UV, nurbsRegion[5]);
            dictCheck.Add(nurbsRegion[6].UV, nurbsRegion[6]);
            dictCheck.Add(nurbsRegion[7].UV, nurbsRegion[7]);
            dictCheck.Add(nurbsRegion[8].UV, nurbsRegion[8]);
            // The threshold is compared with squared distances, so a deviation counts when its
            // square exceeds m_fTolerance.
            var minPossibleDistanceFromExpected = m_fTolerance;
            // Each pass refines one generation of quads, until none needs splitting or the count
            // reaches 50 times the larger control-point count. The cap is checked only before a
            // pass: with 6 control points it is 300, so 256 quads may still split into up to 1024.
            while (quadRegion.Count > 0 && quadRegion.Count < 50 * Math.Max(m_NurbsObj.ControlPointCountU, m_NurbsObj.ControlPointCountV))
            {
                var newQuadRegion = new List<Quad>();
                foreach (var currQuad in quadRegion)
                {
                    var bottomUV = currQuad.BottomUV();
                    var leftUV = currQuad.LeftUV();
                    var rightUV = currQuad.RightUV();
                    var topUV = currQuad.TopUV();
                    var centerUVPoint = currQuad.CenterUV();
                    // A quad needs refining when the surface at its UV centre is away from the
                    // average of its four corner positions, i.e. bilinear interpolation misses the
                    // surface there.
                    var evaluatedCenter = this.Evaluate(centerUVPoint.U, centerUVPoint.V);
                    if ((currQuad.CenterPosition() - evaluatedCenter).LengthSquared() > minPossibleDistanceFromExpected)
                    {
                        var evalColBottom = this.Evaluate(bottomUV.U, bottomUV.V);
                        var evalColLeft = this.Evaluate(leftUV.U, leftUV.V);
                        var evalColRight = this.Evaluate(rightUV.U, rightUV.V);
                        var evalColTop = this.Evaluate(topUV.U, topUV.V);
                        // Bit flags record which edge midpoints deviate from the average of their
                        // two corners: 1 bottom, 2 left, 4 right, 8 top.
                        int subdivisionNeeded = 0;
                        if ((currQuad.BottomPosition() - evalColBottom).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            subdivisionNeeded |= 1;
                        }
                        if ((currQuad.LeftPosition() - evalColLeft).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            subdivisionNeeded |= 2;
                        }
                        if ((currQuad.RightPosition() - evalColRight).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            subdivisionNeeded |= 4;
                        }
                        if ((currQuad.TopPosition() - evalColTop).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            subdivisionNeeded |= 8;
                        }
                        // All four midpoints are fetched or created because they may become
                        // corners of new quads. Those on edges that did not deviate are flagged
                        // Ignore, so they stay out of the output while still serving as corners.
                        // Since Points are shared, the flag also applies to a neighbour that
                        // created the same midpoint.
                        var BottomCenter = ConditionalGet(evalColBottom, bottomUV, nurbsRegion, dictCheck);
                        if ((subdivisionNeeded & 1) == 0)
                        {
                            BottomCenter.Ignore = true;
                        }
                        var LeftCenter = ConditionalGet(evalColLeft, leftUV, nurbsRegion, dictCheck);
                        if ((subdivisionNeeded & 2) == 0)
                        {
                            LeftCenter.Ignore = true;
                        }
                        var RightCenter = ConditionalGet(evalColRight, rightUV, nurbsRegion, dictCheck);
                        if ((subdivisionNeeded & 4) == 0)
                        {
                            RightCenter.Ignore = true;
                        }
                        var TopCenter = ConditionalGet(evalColTop, topUV, nurbsRegion, dictCheck);
                        if ((subdivisionNeeded & 8) == 0)
                        {
                            TopCenter.Ignore = true;
                        }
                        // If the centre matches the average of the top and bottom midpoints, the
                        // surface is straight in that direction, so the quad is cut only into left
                        // and right halves.
                        if (((evalColTop + evalColBottom) / 2.0 - evaluatedCenter).LengthSquared() < minPossibleDistanceFromExpected)
                        {
                            newQuadRegion.Add(new Quad(currQuad.LL, BottomCenter, TopCenter, currQuad.UL));
                            newQuadRegion.Add(new Quad(BottomCenter, currQuad.LR, currQuad.UR, TopCenter));
                        }
                        else if (((evalColLeft + evalColRight) / 2.0 - evaluatedCenter).LengthSquared() < minPossibleDistanceFromExpected)
                        {
                            // Otherwise, if the left and right midpoints average to the centre,
                            // the cut runs between them, giving bottom and top halves.
                            newQuadRegion.Add(new Quad(LeftCenter, RightCenter, currQuad.UR, currQuad.UL));
                            newQuadRegion.Add(new Quad(currQuad.LL, currQuad.LR, RightCenter, LeftCenter));
                        }
                        else
                        {
                            // Neither single cut is enough, so the centre sample is added and the
                            // quad is split into four.
                            var TrueCenter = ConditionalGet(evaluatedCenter, centerUVPoint, nurbsRegion, dictCheck);
                            newQuadRegion.Add(new Quad(currQuad.LL, BottomCenter, TrueCenter, LeftCenter));
                            newQuadRegion.Add(new Quad(BottomCenter, currQuad.LR, RightCenter, TrueCenter));
                            newQuadRegion.Add(new Quad(TrueCenter, RightCenter, currQuad.UR, TopCenter));
                            newQuadRegion.Add(new Quad(LeftCenter, TrueCenter, TopCenter, currQuad.UL));
                        }
                    }
                    else
                    {
                        // The centre matches, so the quad is not split further. Any edge midpoint
                        // that still deviates is added as a sample, not flagged Ignore, but does
                        // not start new quads.
                        var evalColTop = this.Evaluate(topUV.U, topUV.V);
                        if ((currQuad.TopPosition() - evalColTop).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            ConditionalGet(evalColTop, topUV, nurbsRegion, dictCheck);
                        }
                        var evalColLeft = this.Evaluate(leftUV.U, leftUV.V);
                        if ((currQuad.LeftPosition() - evalColLeft).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            ConditionalGet(evalColLeft, leftUV, nurbsRegion, dictCheck);
                        }
                        var evalColRight = this.Evaluate(rightUV.U, rightUV.V);
                        if ((currQuad.RightPosition() - evalColRight).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            ConditionalGet(evalColRight, rightUV, nurbsRegion, dictCheck);
                        }
                        var evalColBottom = this.Evaluate(bottomUV.U, bottomUV.V);
                        if ((currQuad.BottomPosition() - evalColBottom).LengthSquared() > minPossibleDistanceFromExpected)
                        {
                            ConditionalGet(evalColBottom, bottomUV, nurbsRegion, dictCheck);
                        }
                    }
                }
                quadRegion = newQuadRegion;
            }
            // The returned list includes samples flagged Ignore; callers filter them out.
            return nurbsRegion;
        }
        /// <summary>
        /// Returns the Point already stored for pUV, or creates one from pVal and registers it in
        /// both dictCheck and nurbsRegion. pVal is not used when the UV already exists.
        /// </summary>
        static Point ConditionalGet(PRCVector3d pVal, UVPair pUV, List<Point> nurbsRegion, Dictionary<UVPair, Point> dictCheck)
        {
            Point retPoint;
            if (!dictCheck.TryGetValue(pUV, out retPoint))
            {
                retPoint = new Point(pVal, pUV);
                dictCheck.Add(pUV, retPoint);
                nurbsRegion.Add(retPoint);
            }
            return retPoint;
        }
        /// Distance of a point to a line segment.
        double PointLineDistance(UVPair pSegmentFirst, UVPair pSegmentSecond, UVPair pTestPoint)
        {
            // Measures distance from the infinite line through the two points, using the unit
            // perpendicular, and ignores the segment ends; CreateInteriorPoints adds the endpoint
            // checks for that reason. Example: line (0,0)-(2,0) and point (1,0.5) give
            // perpendicular (0,1) and distance 0.5.
            var diff = (pSegmentSecond) - (pSegmentFirst);
            var perpendicular = new UVPair(-diff.V, diff.U);
            perpendicular.Normalize();
            return Math.Abs(UVPair.Dot(pTestPoint - pSegmentFirst, perpendicular));
        }
        /// <summary>
        /// Fill an edge in the U direction whenever its traversing the U direction across the surface.
        /// </summary>
        /// <param name="pEdge">An edgesegment that represents the actual path that should be followed as we fill in the U direction.</param>
        /// <param name="pIncreasingValues">Whether or not the values we are traversing are increasing or decreasing.</param>
        public override void FillEdge_AlongU(EdgeSegment pEdge, bool pIncreasingValues)
        {
            // The edge is treated as a line of constant V, taken from its first point. Its U range
            // runs from the smaller to the larger end value, whatever the travel direction.
            PositionNormalUV firstPNUV = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV lastPNUV = m_oLoopSet.Points[pEdge.Last.Value];

            double parameterV = firstPNUV.UV.V;
            double parameterUMin = Math.Min(firstPNUV.UV.U, lastPNUV.UV.U);
            double parameterUMax = Math.Max(firstPNUV.UV.U, lastPNUV.UV.U);
            // NormalizeV turns the scaled V into a raw parameter before the iso-curve is
            // extracted, and the curve is sampled adaptively to m_fTolerance.
            var newEdgeCurve = m_NurbsObj.GetConstantVCurve(NormalizeV(parameterV));
            List<PRCVector3d> curvePointsToAdd = newEdgeCurve.GetPointsAdaptive(m_fTolerance, m_fTolerance);
            if (!pIncreasingValues)
            {
                // Reversed so the samples run in the same direction as the edge.
                curvePointsToAdd.Reverse();
            }
            // The loop set converts the 3D samples back to UV, and InsertPointList_AlongU receives
            // the U bounds and the V the edge lies on.
            List<PositionNormalUV> pnuvsToInsert = m_oLoopSet.ConvertPoints(curvePointsToAdd, false, new UVPair(parameterUMin, 0 ));
            pEdge.InsertPointList_AlongU(pnuvsToInsert, pIncreasingValues, parameterUMin, parameterUMax, parameterV);
        }

        /// <summary>
        /// Fill an edge in the V direction whenever its traversing the V direction across the surface.
        /// </summary>
        /// <param name="pEdge">An edgesegment that represents the actual path that should be followed as we fill in the V direction.</param>
        /// <param name="pIncreasingValues">Whether or not the values we are traversing are increasing or decreasing.</param>
        public override void FillEdge_AlongV(EdgeSegment pEdge, bool pIncreasingValues)
        {
            // Mirror of FillEdge_AlongU: the edge has constant U, taken from its first point, and
            // spans the smaller to the larger V end value.
            PositionNormalUV firstPNUV = m_oLoopSet.Points[pEdge.First.Value];
            PositionNormalUV lastPNUV = m_oLoopSet.Points[pEdge.Last.Value];
            double parameterU = firstPNUV.UV.U;
            double parameterVMin = Math.Min(firstPNUV.UV.V, lastPNUV.UV.V);
            double parameterVMax = Math.Max(firstPNUV.UV.V, lastPNUV.UV.V);
            PRCCurveNURBS newEdgeCurve;

            // NormalizeU turns the scaled U into a raw parameter for the iso-curve.
            newEdgeCurve = m_NurbsObj.GetConstantUCurve(NormalizeU(parameterU));

            List<PRCVector3d> curvePointsToAdd = newEdgeCurve.GetPointsAdaptive(m_fTolerance, m_fTolerance);
            if (!pIncreasingValues)
            {
                curvePointsToAdd.Reverse();
            }
            List<PositionNormalUV> pnuvsToInsert = m_oLoopSet.ConvertPoints(curvePointsToAdd, false, new UVPair(0, parameterVMin ) );
            pEdge.InsertPointList_AlongV(pnuvsToInsert, pIncreasingValues, parameterVMin, parameterVMax, parameterU);
        }

        /// Special processing for a degenerate segment in a NURBS trim loop, whereby the parameterization may have a gap accross part of its boundary.
        internal override void ProcessDegenerateSegment(LinkedListNode<ALoopSegment> segmentNode)
        {
            // The segment runs from its own first point to the first point of the following
            // segment. The larger UV change picks the crossing type, and ties go to U. Example: a
            // change of 6 in U and 0.1 in V is a U crossing.
            var myType = CrossingSegment.CrossingType.U_Crossing;
            int first = segmentNode.Value.First.Value;
            int last = ParameterizedLoopSet.advanceNode(segmentNode).Value.First.Value;
            var myLoopSet = segmentNode.Value.Loop.LoopSet;
            var UDiff = Math.Abs(myLoopSet.Points[first].UV.U - myLoopSet.Points[last].UV.U);
            var VDiff = Math.Abs(myLoopSet.Points[first].UV.V - myLoopSet.Points[last].UV.V);
            if (VDiff > UDiff)
            {
                myType = CrossingSegment.CrossingType.V_Crossing;
            }
            // The segment is replaced only in a periodic direction. A CrossingSegment is inserted
            // right after it, the original node is removed so loop order is kept, and the new node
            // is recorded in the loop set's crossing list. Otherwise the segment is left as it is.
            if ((myType == CrossingSegment.CrossingType.U_Crossing && UIsPeriodic) || (myType == CrossingSegment.CrossingType.V_Crossing && VIsPeriodic))
            {
                var newSegment = new CrossingSegment(first, last, segmentNode.Value.Loop, myType);
                var newNode = segmentNode.Value.Loop.Segments.AddAfter(segmentNode, newSegment);
                newNode.List.Remove(segmentNode);
                if (myType == CrossingSegment.CrossingType.U_Crossing)
                {
                    myLoopSet.U_Crossings.Add(newNode);
                }
                else
                {
                    myLoopSet.V_Crossings.Add(newNode);
                }
            }
        }

        /// Nurbs surfaces automatically collapse along their edges when so specified by the trim loops.  
        public override bool VertexIsOnCollapsedEdge(PositionNormalUV pnuv)
        {
            // Each flag is checked against its side in scaled UV: the lower and upper U sides lie
            // at LowerLimitU and LowerLimitU + LengthU, and the lower and upper V sides at
            // LowerLimitV and LowerLimitV + LengthV.
            if (m_bCollapsedULower && m_oDC.Equals(pnuv.UV.U, m_oLoopSet.LowerLimitU))
            {
                return true;
            }
            if (m_bCollapsedVLower && m_oDC.Equals(pnuv.UV.U, m_oLoopSet.LowerLimitU + LengthU))
            {
                return true;
            }
            if (m_bULimitsAreImplied && m_oDC.Equals(pnuv.UV.V, m_oLoopSet.LowerLimitV))
            {
                return true;
            }
            if (m_bVLimitsAreImplied && m_oDC.Equals(pnuv.UV.V, m_oLoopSet.LowerLimitV + LengthV))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A NURBS-specific point class that also serves to provide an abstraction over the PositionNormalUV class for the region generation system.
        /// </summary>
        internal class Point
        {
            /// <summary>
            /// Surface point evaluated at UV.
            /// </summary>
            public PRCVector3d Position;
            /// <summary>
            /// In the scaled UV space CreateRegion works in.
            /// </summary>
            public UVPair UV;
            /// <summary>
            /// Marks samples that stay in the region, possibly as quad corners, but that AddToMesh
            /// and CreateInteriorPoints leave out of their output.
            /// </summary>
            public bool Ignore;
            public Point(PRCVector3d pPosition, UVPair pUV)
            {
                Position = pPosition;
                UV = pUV;
                Ignore = false;
            }

            public override string ToString()
            {
                return "Point [P:" + Position.ToString() + "  UV:" + UV.ToString() + "]" + (Ignore ? " Ignored" : "");
            }
        }

        /// <summary>
        /// A quad object used by the space filling efficient nurbs algorithm.  Since this method is so complex but also very fast, its worth noting to those coming fresh reading this now that its a large subdivision algorithm that can be described as such:
        ///     1.  Given a rough linear mesh, generate a bunch of quads that cover each area of the mesh and function as subdivisions of it.  In this case, we start with four quads covering the entire region.
        ///     2.  Using the tolerance as a threshold, we evaluate the surface at the center and the edge midpoints of each quad and compare them with the averages of its corners.  If they are far apart,
        ///         the quad misses something important about the shape of the nurbs surface and is subdivided.
        /// </summary>
        private class Quad
        {
            /// <summary>
            /// Corners in UV: LL lower-left, LR lower-right, UR upper-right, UL upper-left. The
            /// midpoint helpers below rely on this layout.
            /// </summary>
            public Point LL, LR, UL, UR;

            /// <summary>
            /// Arguments run round the quad as LL, LR, UR, UL, which differs from the field
            /// declaration order; every call in CreateRegion follows this order.
            /// </summary>
            public Quad(Point pLL, Point pLR, Point pUR, Point pUL)
            {
                LL = pLL;
                LR = pLR;
                UR = pUR;
                UL = pUL;
            }
            /// <summary>
            /// Evaluates the surface directly at the averaged UV without NormalizeUV, so it expects
            /// raw parameters, unlike CreateRegion, which uses scaled UV and the Evaluate helper.
            /// </summary>
            internal PRCVector3d EvaluateCenter(PRCSurfaceNURBS nurbs)
            {
                var center = (LL.UV + LR.UV + UR.UV + UL.UV) / 4;
                return nurbs.GetPoint(center.U, center.V);
            }

            /// <summary>
            /// Average of the four corner positions: the bilinear estimate that CreateRegion
            /// compares with the surface point at CenterUV.
            /// </summary>
            internal PRCVector3d CenterPosition()
            {
                return (LL.Position + LR.Position + UR.Position + UL.Position) / 4;
            }

            internal UVPair CenterUV()
            {
                return (LL.UV + LR.UV + UR.UV + UL.UV) / 4;
            }

            /// <summary>
            /// Each position helper averages the two corners of one side; the matching UV helper
            /// gives the parameters of that side's midpoint.
            /// </summary>
            internal PRCVector3d BottomPosition()
            {
                return (LL.Position + LR.Position) / 2;
            }

            internal UVPair BottomUV()
            {
                return (LL.UV + LR.UV) / 2;
            }

            internal PRCVector3d LeftPosition()
            {
                return (LL.Position + UL.Position) / 2;
            }

            internal UVPair LeftUV()
            {
                return (LL.UV + UL.UV) / 2;
            }

            internal UVPair RightUV()
            {
                return (UR.UV + LR.UV) / 2;
            }

            internal UVPair TopUV()
            {
                return (UL.UV + UR.UV) / 2;
            }

            internal PRCVector3d TopPosition()
            {
                return (UL.Position + UR.Position) / 2;
            }
            internal PRCVector3d RightPosition()
            {
                return (UR.Position + LR.Position) / 2;
            }
        }
    }
}
