/*
 * Models a sphere of radius Radius centred at the local origin and placed by a transformation.
 * Read reads an optional unlabeled type code, the shared surface data, a transformation with its
 * presence flag, a UV parameterization with its swap flag, and the radius. In implicit parameters
 * X is longitude and Y is latitude. GetPoint and GetNormal share the spherical formula, with the
 * normal left at unit length and only rotated. Parameterize inverts the formula to angles, and
 * meshing is handed to SphereBuilder with the trimming face's loops.
 */
using System;
using System.Linq;

using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceSphere : APRCSurface
    {
        // properties
        public PRCSurfaceTransformation Transform { get; private set; }
        public PRCSurfaceUVParameterization UVParameterization { get; private set; }
        public double Radius { get; private set; }

        // ctor
        public PRCSurfaceSphere()
            : base(88)
        { }

        // methods
        internal static APRCSurface Read(PRCReader prcReader, Boolean pReadType)
        {
            // get type
            if (pReadType)
            {
                var type = prcReader.ReadUnsignedInteger();
                if (type != 88)
                {
                    // A mismatched code returns null after the type value is consumed.
                    return null;
                }
            }

            // read props
            PRCSurfaceSphere sphere = new PRCSurfaceSphere();
            prcReader.Indent("SurfaceSphere");
            sphere.ReadBase(prcReader);
            sphere.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            sphere.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader);
            sphere.Radius = prcReader.ReadDouble("Radius");

            prcReader.Dedent("SurfaceSphere");
            return sphere;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, Boolean pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            SphereBuilder sManager = new SphereBuilder(Radius, pTrimmingFace, pOutwardFacingNormals, false);
            var loopPoints = pTrimmingFace.GetLoopPoints(pMeshInfo);
            sManager.AddToMesh(pMeshInfo, loopPoints, pShaderIndex);
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // alg from appendix B: http://www.researchgate.net/publication/43911623_The_ISO_14739-1_file_format_for_product_manufacturing_information_Application_and_GD_T_usage
            BBVector2 uv = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // Example: Radius 2 and implicit (0, π/2) give (0,0,2), the north pole. Implicit (π/2,
            // 0) gives (0,2,0) on the equator.
            BBVector3 unTransed = new BBVector3(this.Radius * Math.Cos(uv.Y) * Math.Cos(uv.X), this.Radius * Math.Cos(uv.Y) * Math.Sin(uv.X), this.Radius * Math.Sin(uv.Y));
            return Transform.TransformVector(unTransed);
        }

        internal override bool UIsPeriodic()
        {
            // Longitude wraps and latitude does not. Without a swap U is longitude, and a swap
            // moves the wrapping direction to V.
            return !UVParameterization.swapUV;
        }

        internal override bool VIsPeriodic()
        {
            return UVParameterization.swapUV;
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            var pt = Transform.InverseTransformVector(pPoint);

            // Asin needs |z| ≤ Radius, so the ratio is clamped against rounding. Atan2 covers
            // the full −π..π longitude range, and gives 0 at the poles.
            var v = Math.Asin(Math.Max(-1.0, Math.Min(1.0, pt.Z / Radius)));
            // Example: Radius 1 and a local point of (0,1,0) give u = π/2 and v = 0 before the
            // conversion to explicit parameters.
            var u = Math.Atan2(pt.Y, pt.X);

            return UVParameterization.EvaluateExplicitParameters(new BBVector2(u, v));
        }
    
        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 uv = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // This is the position formula without Radius, so the normal is the unit outward
            // direction, independent of Radius. It is rotated only, with no translation.
            return Transform.RotateVector(new BBVector3(Math.Cos(uv.Y) * Math.Cos(uv.X), Math.Cos(uv.Y) * Math.Sin(uv.X), Math.Sin(uv.Y)));
        }
    }
}
