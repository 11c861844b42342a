/*
 * Sweeps a base curve around an axis to form a surface of revolution, and maps between surface
 * parameters and 3D points. Read fills the axis frame, derives ZAxis as XAxis × YAxis and resolves
 * the base curve. It then caches whether the curve is closed within Tolerance, and startingAxis,
 * the unit radial direction at angle zero. GetPoint rotates a curve point about the axis by the
 * angle parameter. Parameterize reverses this by measuring the angle from startingAxis and
 * rotating the point back onto the curve. UVParameterization.swapUV decides which of U and V is
 * the angle.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;
using Mirilix.PRC.Types.Curve;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.7.4 (Table 15)
    /// </summary>
    public class PRCSurfaceRevolution : APRCSurface
    {
        /// <summary>
        /// Shared by all revolution surfaces; each Read increments it and stores the new value in
        /// m_iCount, so the first surface read is labelled 1 in its reader section.
        /// </summary>
        public static int revolutionBuildCount;

        private int loctaldeVanlutionSurfaceCount;
        /// <summary>
        /// Set in Read when the base curve's start and end points match within Tolerance; it
        /// decides periodicity in the curve-parameter direction.
        /// </summary>
        private bool isPeriodic; // needed for calculating the parameters
        /// <summary>
        /// Unit vector from the axis toward the base curve at angle zero; Parameterize measures
        /// angles from it.
        /// </summary>
        private PRCVector3d startingAxis;

        public PRCSurfaceTransformation Transform { get; private set; }
        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public double Tolerance { get; private set; }

        public PRCVector3d Origin { get; private set; }
        public PRCVector3d XAxis { get; private set; }
        public PRCVector3d YAxis { get; private set; }
        public PRCVector3d ZAxis { get; private set; }

        public APRCCurve BaseCurve { get; private set; }

        public PRCSurfaceRevolution()
            : base(TypeID.PRC_TYPE_SURF_Revolution)
        { }

        internal static APRCSurface Read(PRCReader pReader, PRCTopoContext pTopoContext, bool pReadType = true)
        {
            if (pReadType && pReader.ReadUnsignedInteger("SurfRevolutionType(" + (uint)TypeID.PRC_TYPE_SURF_Revolution + ")") 
                != (uint)TypeID.PRC_TYPE_SURF_Revolution) 
                return (null);

            PRCSurfaceRevolution mySurfaceRevolution = new PRCSurfaceRevolution();
            mySurfaceRevolution.m_iCount = revolutionBuildCount += 1;
            pReader.Indent("SurfaceRevolution " + mySurfaceRevolution.m_iCount);
            mySurfaceRevolution.ReadBase(pReader);
            mySurfaceRevolution.Transform = PRCSurfaceTransformation.Read(pReader, false);
            mySurfaceRevolution.UVParameterization = PRCSurfaceUVParameterization.Read(pReader, true);
            mySurfaceRevolution.Tolerance = pReader.ReadDouble("Tolerance");

            mySurfaceRevolution.Origin = PRCVector3d.Read(pReader, "Origin");

            mySurfaceRevolution.XAxis = PRCVector3d.Read(pReader, "XAxis");
            mySurfaceRevolution.YAxis = PRCVector3d.Read(pReader, "YAxis");

            // Z is derived, not read; with XAxis (1, 0, 0) and YAxis (0, 1, 0) it is (0, 0, 1).
            // The projections below scale ZAxis by a dot product, which gives the true axis
            // component only when ZAxis has unit length.
            mySurfaceRevolution.ZAxis = PRCVector3d.CrossProduct(mySurfaceRevolution.XAxis, mySurfaceRevolution.YAxis);
            mySurfaceRevolution.BaseCurve = Curve.PRCPtrCurve.Read(pReader, pTopoContext).GetCurve(pTopoContext);

            mySurfaceRevolution.isPeriodic = Vector3PRCComparer.VectorCompare(mySurfaceRevolution.BaseCurve.GetStartPoint(),
                mySurfaceRevolution.BaseCurve.GetEndPoint(), mySurfaceRevolution.Tolerance);

            // The curve parameter for angle zero is the V of UVParameterization.Invert(),
            // evaluated on the curve resolved just above, so the curve has to be read before this
            // step.
            PRCVector3d pointOnCurve = mySurfaceRevolution.BaseCurve.GetPoint(mySurfaceRevolution.UVParameterization.Invert().V);
            PRCVector3d pointFromOrigin = pointOnCurve - mySurfaceRevolution.Origin;
            // Subtracting the projection onto the axis leaves the radial part. With Origin at
            // zero, ZAxis (0, 0, 1) and a curve point (3, 0, 4), the foot on the axis is (0, 0,
            // 4), and the radial vector (3, 0, 0) normalizes to (1, 0, 0). A curve point on the
            // axis gives a zero vector here.
            mySurfaceRevolution.startingAxis = pointOnCurve - (mySurfaceRevolution.Origin + mySurfaceRevolution.ZAxis * PRCVector3d.DotProduct(mySurfaceRevolution.ZAxis, pointFromOrigin));
            mySurfaceRevolution.startingAxis.Normalize();
            pReader.Dedent("SurfaceRevolution");
            return (mySurfaceRevolution);
        }

        

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The builder gets the face tolerance divided by 50, so a tolerance of 0.01 is passed
            // as 0.0002.
            SurfaceBuilder myBuilder = new SurfaceBuilder(this, pTrimmingFace.Tolerance / 50.0, pOutwardFacingNormals, false);
            List<List<int>> indexLoops = pTrimmingFace.GetVertexLoops(pMeshInfo);
            myBuilder.AddToMesh(pMeshInfo, indexLoops, pShaderIndex);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            // Without a base curve every parameter pair maps to the zero vector.
            if (this.BaseCurve == null)
                return (PRCVector3d.Zero);
            UVPair parameterizationPoint = this.UVParameterization.Parameterize(new UVPair(pU, pV));

            PRCVector3d pointOnCurve = this.BaseCurve.GetPoint(parameterizationPoint.V);
            PRCVector3d pointFromOrigin = pointOnCurve - this.Origin;

            PRCVector3d anchorPoint = this.Origin + this.ZAxis * PRCVector3d.DotProduct(this.ZAxis, pointFromOrigin);
            PRCVector3d basePointVector = pointOnCurve - anchorPoint;
            PRCVector3d xPointVector = PRCVector3d.CrossProduct(this.ZAxis, basePointVector);

            // Rotation about ZAxis by angle U, with xPointVector as the radial vector turned 90
            // degrees. With Origin at zero, ZAxis (0, 0, 1), a curve point (2, 0, 1) and U = π/2,
            // the anchor is (0, 0, 1), the radial vector (2, 0, 0) and xPointVector (0, 2, 0), so
            // the result is (0, 2, 1) before the transformation.
            PRCVector3d revolvedPoint = anchorPoint + Math.Cos(parameterizationPoint.U) * basePointVector +
                Math.Sin(parameterizationPoint.U) * xPointVector;

            return (this.Transform.TransformVector(revolvedPoint));
        }

        internal override bool UIsPeriodic()
        {
            // Unswapped, U is the rotation angle and always wraps; swapped, U is the curve
            // parameter and wraps only for a closed base curve.
            return (!this.UVParameterization.swapUV || this.isPeriodic);
        }

        internal override bool VIsPeriodic()
        {
            // Mirrors UIsPeriodic: a swapped V is the angle, otherwise V follows the curve.
            if (this.UVParameterization.swapUV)
                return (true);
            return (this.isPeriodic);
        }

        internal override double GetLengthU()
        {
            // Both lengths come from inverting the pair (2π, 2π) through the parameterization and
            // taking one component.
            UVPair tempUV = this.UVParameterization.Invert(new UVPair(MeshBuilder.TwoPI, MeshBuilder.TwoPI));
            return (tempUV.U);
        }

        internal override double GetLengthV()
        {
            UVPair tempUV = this.UVParameterization.Invert(new UVPair(MeshBuilder.TwoPI, MeshBuilder.TwoPI));
            return (tempUV.V);
        }

        internal override UVPair Parameterize(PRCVector3d pPoint)
        {
            PRCVector3d newLocation = pPoint - Origin;
            PRCVector3d anchorPoint = Origin + ZAxis * PRCVector3d.DotProduct(newLocation, ZAxis);
            PRCVector3d normalized = (pPoint - anchorPoint);
            normalized.Normalize();
            // Acos alone gives only 0..π, so the sign of the cross product along ZAxis picks the
            // other half. With startingAxis (1, 0, 0) and ZAxis (0, 0, 1), a direction (0, -1, 0)
            // gives π/2 from Acos and a cross product of (0, 0, -1), so the angle becomes 3π/2.
            double angleFromStartingPoint = Math.Acos(PRCVector3d.DotProduct(startingAxis, normalized));
            if (PRCVector3d.DotProduct(ZAxis, PRCVector3d.CrossProduct(startingAxis, normalized)) < 0)
                angleFromStartingPoint = 2.0 * Math.PI - angleFromStartingPoint;


            PRCVector3d circleCenterToPoint = pPoint - anchorPoint;
            // Rotating back by the angle moves the point into the half-plane of startingAxis, the
            // side where the curve lies at angle zero, so the base curve can return its own
            // parameter for it.
            PRCVector3d rotatedPoint = PRCVector3d.Rotate(circleCenterToPoint, this.ZAxis, -angleFromStartingPoint);
            PRCVector3d xyPlanePoint = anchorPoint + rotatedPoint;
            double curveParameterized = BaseCurve.Parameterize(xyPlanePoint);

            // The pair is built as (angle, curve parameter), the order in which GetPoint reads the
            // parameterized pair, and is then mapped back to surface parameters.
            return (this.UVParameterization.Invert(new UVPair(angleFromStartingPoint, curveParameterized)));
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            UVPair normalParameterization = this.UVParameterization.Parameterize(new UVPair(pU, pV));

            PRCVector3d pointOnBaseCurve = this.BaseCurve.GetPoint(normalParameterization.V);
            PRCVector3d pointFromOrigin = pointOnBaseCurve - this.Origin;

            PRCVector3d anchorPoint = this.Origin + this.ZAxis * PRCVector3d.DotProduct(this.ZAxis, pointFromOrigin);
            PRCVector3d basePointVector = pointOnBaseCurve - anchorPoint;

            PRCVector3d curveTangentOnBase = this.BaseCurve.GetTangent(normalParameterization.V);
            PRCVector3d zAxisVector = PRCVector3d.CrossProduct(this.ZAxis, basePointVector);
            // The normal is the tangent of the curve crossed with the direction of rotation at
            // angle zero, then rotated by U about Z and by the transformation.
            PRCVector3d orthogonal = PRCVector3d.CrossProduct(curveTangentOnBase, zAxisVector);
            orthogonal.Normalize();

            orthogonal = this.Transform.RotateVector(PRCVector3d.Rotate(orthogonal, ZAxis, normalParameterization.U));
            orthogonal.Normalize();
            return orthogonal;
        }

        internal override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops,
            List<PositionNormalUV> pTotalPoints, ParameterizedLoops.ParameterizedLoopSet pLoopSet)
        {
            // The curve parameter runs along U when swapUV is set and along V otherwise, so those
            // loop bounds limit the adaptive sampling of the base curve.
            double evalBoundU = this.UVParameterization.swapUV ? pLoopSet.MinU : pLoopSet.MinV;
            double evalBoundV = this.UVParameterization.swapUV ? pLoopSet.MaxU : pLoopSet.MaxV;
            List<PRCVector3d> points = BaseCurve.GetPointsAdaptive(Tolerance / 50.0, Tolerance * 2, evalBoundU, evalBoundV);
            List<PositionNormalUV> pointNormalUVs = pLoopSet.ConvertPoints(points, true, UVPair.Zero);
            return (pLoopSet.Mesher.EvaluatePatchInteriorValues(pointNormalUVs, pIndexLoops, pTotalPoints));
        }

        /// <summary>
        /// Returns true for every revolution surface, so this type reports interior points through
        /// CreateInteriorPoints.
        /// </summary>
        internal override bool HasInteriorPoints()
        {
            return true;
        }
    }
}
