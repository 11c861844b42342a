/*
 * Models a torus about the local z axis: a tube of MinorRadius whose centre circle lies
 * MajorRadius from the axis, placed by a transformation. Read reads the type check, shared data, a
 * transformation with its presence flag, a UV parameterization with its swap flag, and both radii.
 * In implicit parameters X is the angle around the axis and Y the angle around the tube, and both
 * wrap whatever the swap. AddToMesh meshes the face's loops when the face is trimmed or has loops,
 * and otherwise the full angle square. Parameterize inverts the formula with two Atan2 calls.
 */
using System;
using System.Linq;

using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceTorus : APRCSurface
    {
        // properties
        public PRCSurfaceTransformation Transform { get; private set; }
        public PRCSurfaceUVParameterization UVParameterization { get; private set; }
        public double MajorRadius { get; private set; }
        public double MinorRadius { get; private set; }

        // ctor
        public PRCSurfaceTorus()
            : base(92)
        { }

        // methods
        internal static PRCSurfaceTorus Read(PRCReader prcReader, bool pReadType = true)
        {
            // read surface type
            if (pReadType)
            {
                var surfType = prcReader.ReadUnsignedInteger("surfTorusType");
                if (surfType != 92)
                {
                    // A mismatched code returns null after the type value is consumed.
                    return null;
                }
            }

            // read torus data
            prcReader.Indent("SurfaceTorus");
            var ret = new PRCSurfaceTorus();
            ret.ReadBase(prcReader);
            ret.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            ret.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader);
            ret.MajorRadius = prcReader.ReadDouble("MajorRadius");
            ret.MinorRadius = prcReader.ReadDouble("MinorRadius");
            prcReader.Dedent("SurfaceTorus");
            return ret;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, Boolean pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            //Note! http://www.eelpi.gatech.edu/CLASSES/ME6130Fall2007/Materials/Lectures/R03.pdf
            //This is so not how to do this.

            TorusBuilder tManager = new TorusBuilder(pTrimmingFace, MajorRadius, MinorRadius, pOutwardFacingNormals);
            // With no trimming and no loops, the whole torus is meshed over the literal domain
            // from (0,0) to (2π,2π). That domain is passed directly and not run through
            // UVParameterization.
            if (pTrimmingFace.SurfaceIsTrimmed || pTrimmingFace.LoopCount != 0)
            {
                tManager.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
            }
            else
            {
                tManager.AddToMesh(pMeshInfo, new PRCDomain(BBVector2.Zero, new BBVector2(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pShaderIndex);
            }
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            // alg from appendix B: http://www.researchgate.net/publication/43911623_The_ISO_14739-1_file_format_for_product_manufacturing_information_Application_and_GD_T_usage
            BBVector2 uv = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // This is the point's distance from the torus axis. Example: MajorRadius 3,
            // MinorRadius 1 and implicit (0,0) give 4 and the point (4,0,0). Implicit (0, π/2)
            // gives 3 and the point (3,0,1).
            var other = this.MajorRadius + this.MinorRadius * Math.Cos(uv.Y);
            BBVector3 unTransed = new BBVector3(other * Math.Cos(uv.X), other * Math.Sin(uv.X), this.MinorRadius * Math.Sin(uv.Y));
            return Transform.TransformVector(unTransed);
        }
    
        internal override bool UIsPeriodic()
        {
            // Both angles wrap, so both directions are periodic regardless of swapUV.
            return true;
        }

        internal override bool VIsPeriodic()
        {
            return true;
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            var pt = Transform.InverseTransformVector(pPoint);
            var u = Math.Atan2(pt.Y, pt.X);
            // The second Atan2 measures the tube angle from the radial offset to the tube centre.
            // Example: with MajorRadius 3, the point (4,0,0) gives v = 0 and the point (3,0,1)
            // gives v = π/2, matching GetPoint.
            var v = Math.Atan2(pt.Z, Math.Sqrt(pt.X * pt.X + pt.Y * pt.Y) - MajorRadius);
            return UVParameterization.EvaluateExplicitParameters(new BBVector2(u, v));
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 uv = this.UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // The unit direction from the tube centre to the point has the same form as the sphere
            // normal. It does not depend on either radius and is only rotated by the
            // transformation.
            return Transform.RotateVector(new BBVector3(Math.Cos(uv.Y) * Math.Cos(uv.X), Math.Cos(uv.Y) * Math.Sin(uv.X), Math.Sin(uv.Y)));
        }
    }
}
