/*
 * Models a surface swept by rotating a base curve about an axis through Origin whose direction is
 * XAxis × YAxis. Read reads the sweep data, resolves the curve, and decides whether the
 * curve-parameter direction wraps by comparing the curve's endpoints within Tolerance. It also
 * caches the unit radial direction at zero angle, which Parameterize measures angles from.
 * GetPoint and GetNormal work in implicit parameters, where X is the rotation angle and Y the
 * curve parameter. Meshing goes through SurfaceBuilder, with interior points taken from adaptive
 * samples of the base curve.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Curve;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceRevolution : APRCSurface
    {
        /// <summary>
        /// Static and shared by every instance. It is incremented by each Read, never reset in this
        /// file, and only numbers log labels.
        /// </summary>
        public static int revolutionBuildCount = 0;

        // fields
        private bool m_bYIsPeriodic;
        /// <summary>
        /// The unit vector from the axis towards the base curve at the domain's minimum curve
        /// parameter. It is the zero-angle reference for Parameterize.
        /// </summary>
        private BBVector3 m_oZeroRadius;

        // properties
        public PRCSurfaceTransformation Transform { get; private set; }
        public PRCSurfaceUVParameterization UVParameterization { get; private set; }
        public double Tolerance { get; private set; }
        public BBVector3 Origin { get; private set; }
        public BBVector3 XAxis { get; private set; }
        public BBVector3 YAxis { get; private set; }
        public BBVector3 ZAxis { get; private set; }
        public APRCCurve BaseCurve { get; private set; }

        // ctor
        public PRCSurfaceRevolution()
            : base(89)
        { }

        // methods
        internal static APRCSurface Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            // read surface type
            if (pReadType)
            {
                var surfType = prcReader.ReadUnsignedInteger("SurfRevolutionType(" + 89 + ")");
                if (surfType != 89)
                {
                    // A mismatched code returns null after the type value is consumed.
                    return null;
                }
            }

            // read sweep data
            var ret = new PRCSurfaceRevolution();
            ret.m_iCount = ++revolutionBuildCount;
            prcReader.Indent("SurfaceRevolution " + ret.m_iCount);
            ret.ReadBase(prcReader);
            ret.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            // The default argument reads the swap flag.
            ret.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader);
            ret.Tolerance = prcReader.ReadDouble("Tolerance");
            ret.Origin = prcReader.ReadPoint3D("Origin");
            ret.XAxis = prcReader.ReadPoint3D("XAxis");
            ret.YAxis = prcReader.ReadPoint3D("YAxis");
            // ZAxis is derived, not read. Example: an XAxis of (1,0,0) and a YAxis of (0,1,0) give
            // (0,0,1). It is unit length only when both read axes are orthogonal unit vectors,
            // which GetPoint relies on for a true circle.
            ret.ZAxis = BBVector3.Cross(ret.XAxis, ret.YAxis);
            ret.BaseCurve = (PRCPtrCurve.Read(prcReader, pContext)).GetCurve(pContext);

            // check for a full revolution
            ret.m_bYIsPeriodic = BBVector3.Compare(ret.BaseCurve.GetStartPoint(), ret.BaseCurve.GetEndPoint(), ret.Tolerance); // periodic in z and on line

            // init other fields
            var temp = ret.BaseCurve.GetPoint(ret.UVParameterization.GetImplicitDomainMin().Y); // pt on base curve at zero revolution
            var fake = temp - ret.Origin; // pt projected onto plane of revolution
            ret.m_oZeroRadius = temp - (ret.Origin + ret.ZAxis * BBVector3.Dot(ret.ZAxis, fake)); // pt on cured radially from the axis
            ret.m_oZeroRadius.Normalize();

            prcReader.Dedent("SurfaceRevolution");
            return ret;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, Boolean pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The builder's tolerance is one fiftieth of the face tolerance.
            SurfaceBuilder sb = new SurfaceBuilder(this, pTrimmingFace.Tolerance / 50.0, pOutwardFacingNormals, false);
            List<List<int>> traversals = pTrimmingFace.GetLoopPoints(pMeshInfo);
            sb.AddToMesh(pMeshInfo, traversals, pShaderIndex);
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // Without a base curve the untransformed zero vector is returned.
            if (this.BaseCurve == null) return BBVector3.Zero;
            // alg from appendix B: http://www.researchgate.net/publication/43911623_The_ISO_14739-1_file_format_for_product_manufacturing_information_Application_and_GD_T_usage
            BBVector2 uv = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 p1 = this.BaseCurve.GetPoint(uv.Y);
            BBVector3 fake = this.Origin + this.ZAxis * BBVector3.Dot(this.ZAxis, (p1 - this.Origin));   // a fake point: p1's projection onto the axis
            BBVector3 p2 = p1 - fake;   // a point at radius on the same plane as zero
            BBVector3 yAxis = BBVector3.Cross(this.ZAxis, p2);
            BBVector3 result = fake + Math.Cos(uv.X) * p2 + Math.Sin(uv.X) * yAxis;
            return Transform.TransformVector(result);
        }

        internal override bool UIsPeriodic()
        {
            // Without a swap, U carries the angle and always wraps, while V carries the curve
            // parameter and wraps only for a closed curve. A swap exchanges these roles.
            if (!UVParameterization.swapUV) return true;
            return m_bYIsPeriodic;
        }

        internal override bool VIsPeriodic()
        {
            if (UVParameterization.swapUV)
                return true;
            return m_bYIsPeriodic;
        }

        internal override double GetLengthU()
        {
            // Converts implicit (2π, 2π) to explicit space and takes X. Example: with no swap and
            // U coefficients A = 1, B = 0 this is 2π. The result is that single explicit
            // coordinate, not a span measured from the domain minimum.
            BBVector2 maxVec = this.UVParameterization.EvaluateExplicitParameters(new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI));
            double length = maxVec.X;
            return length;
        }

        internal override double GetLengthV()
        {
            BBVector2 maxVec = this.UVParameterization.EvaluateExplicitParameters(new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI));
            return maxVec.Y;
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            // get our fake point
            var temp = pPoint - Origin;
            var fake = Origin + ZAxis * BBVector3.Dot(temp, ZAxis);
            var p2 = pPoint - fake;
            p2.Normalize();

            // get angle
            var c = Math.Acos(BBVector3.Dot(m_oZeroRadius, p2));
            if (BBVector3.Dot(ZAxis, BBVector3.Cross(m_oZeroRadius, p2)) < 0.0)
            {
                c = 2.0 * Math.PI - c;
            }

            // get y coord
            var r = BBVector3.RotateAxisAngle(pPoint - fake, ZAxis, -c);
            var pt = fake + r;
            var d = BaseCurve.Parameterize(pt);

            // done
            return this.UVParameterization.EvaluateExplicitParameters(new BBVector2(c, d));
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            // alg from appendix B: http://www.researchgate.net/publication/43911623_The_ISO_14739-1_file_format_for_product_manufacturing_information_Application_and_GD_T_usage
            BBVector2 uv = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));

            BBVector3 p1 = this.BaseCurve.GetPoint(uv.Y);
            BBVector3 fake = this.Origin + this.ZAxis * BBVector3.Dot(this.ZAxis, (p1 - this.Origin));   // a fake point: p1's projection onto the axis
            BBVector3 p2 = p1 - fake;   // a point at radius on the same plane as zero
            BBVector3 t = this.BaseCurve.GetTangent(uv.Y);
            BBVector3 yAxis = BBVector3.Cross(this.ZAxis, p2);

            // cross seems wrong here but it's actually normal
            BBVector3 cross = BBVector3.Cross(t, yAxis);    // normal to both base curve and radius, which are conveniently orthogonal
            cross.Normalize();
            BBVector3 normal = Transform.RotateVector(BBVector3.RotateAxisAngle(cross, this.ZAxis, uv.X));
            normal.Normalize();
            return normal;
        }

        internal override List<PositionNormalUV> CreateInteriorPoints(LinkedList<LinkedList<int>> pIndexLoops, List<PositionNormalUV> pTotalPoints, Meshing.ParameterizedLoops.ParameterizedLoopSet pLoopSet)
        {
            // The loop-set range that carries the curve parameter depends on swapUV: U when
            // swapped, V otherwise.
            double currentMin = UVParameterization.swapUV ? pLoopSet.MinU : pLoopSet.MinV;
            double currentMax = UVParameterization.swapUV ? pLoopSet.MaxU : pLoopSet.MaxV;
            // Samples are spaced by a tolerance of Tolerance/50 and a step scale of Tolerance·2,
            // limited to the loop set's range of the curve parameter.
            var basePoints = BaseCurve.GetPointsAdaptive(Tolerance / 50.0, Tolerance * 2.0, currentMin, currentMax);

            // The curve samples are converted into the loop set's 2D space before the mesher
            // places interior points with its ray bucket method.
            var projPts = pLoopSet.ConvertPoints(basePoints, true, BBVector2.Zero);
            return pLoopSet.Mesher.CreateInteriorPoints_RayBucketMethod(projPts, pIndexLoops, pTotalPoints);
        }

        internal override bool HasInteriorPoints()
        {
            // Reports true unconditionally, matching the CreateInteriorPoints override above.
            return true;
        }
    }
}
