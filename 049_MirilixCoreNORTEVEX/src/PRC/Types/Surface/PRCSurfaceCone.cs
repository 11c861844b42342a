/*
 * Reads a cone surface record with type code 81 from a PRC stream and evaluates it in a local
 * frame whose axis is Z. In that frame, U is the angle around Z and V is the height, and the
 * radius changes linearly with height through the semi-angle. GetPoint, GetNormal and Parameterize
 * map between local cone coordinates and the transformed surface through the stored UV
 * parameterization. Meshing is delegated to ConeBuilder together with the trimming face's loop
 * points.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceCone : APRCSurface
    {
        public PRCSurfaceTransformation Transform
        {
            get;
            private set;
        }

        public PRCSurfaceUVParameterization UVParameterization
        {
            get;
            private set;
        }

        /// <summary>
        /// Radius at local height 0.
        /// </summary>
        public double BottomRadius
        {
            get;
            private set;
        }

        /// <summary>
        /// Used with Math.Tan, Math.Sin and Math.Cos, so it is in radians.
        /// </summary>
        public double SemiAngle
        {
            get;
            private set;
        }

        public PRCSurfaceCone() : base(81u)
        {
        }

        /// <summary>
        /// When pReadType is true, a type code other than 81 returns null after that code has been
        /// consumed.
        /// </summary>
        internal static APRCSurface Read(PRCReader prcReader, bool pReadType)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger("SurfaceConeType(" + 81 + ")");
                if (type != 81u)
                {
                    return null;
                }
            }
            prcReader.Indent("SurfaceCone");
            PRCSurfaceCone cone = new PRCSurfaceCone();
            cone.ReadBase(prcReader);
            cone.Transform = PRCSurfaceTransformation.Read(prcReader, false);
            cone.UVParameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
            cone.BottomRadius = prcReader.ReadDouble("Radius");
            cone.SemiAngle = prcReader.ReadDouble("SemiAngle");
            prcReader.Dedent("SurfaceCone");
            return cone;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            _ = pTrimmingFace.Tolerance;
            _ = pTrimmingFace.Shell.Connex.CyrariaData.Context.Grandularity;
            ConeBuilder coneBuilder = new ConeBuilder(SemiAngle, pTrimmingFace, pOutwardFacingNormals, false);
            coneBuilder.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            BBVector2 uv = UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // Example: bottom radius 2 and semi-angle π/4 give radius 3 at height 1.
            double radius = BottomRadius + uv.Y * Math.Tan(SemiAngle);
            BBVector3 point = new BBVector3(Math.Cos(uv.X) * radius, Math.Sin(uv.X) * radius, uv.Y);
            return Transform.TransformVector(point);
        }

        /// <summary>
        /// U wraps around the axis, while V runs along it without repeating.
        /// </summary>
        internal override bool UIsPeriodic()
        {
            return true;
        }

        internal override bool VIsPeriodic()
        {
            return false;
        }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            BBVector3 local = Transform.InverseTransformVector(pPoint);
            double radius = Math.Sqrt(local.X * local.X + local.Y * local.Y);
            // Acos only yields 0 to π, so a negative Y selects the other half; for example, local
            // (0,−1,z) gives π/2, which becomes 3π/2. A point on the axis has radius 0, and 0/0
            // makes the angle NaN.
            double angle = Math.Acos(local.X / radius);
            if (local.Y < 0.0)
            {
                angle = 2.0 * Math.PI - angle;
            }
            // From here on, radius is the radial distance beyond the bottom circle.
            radius -= BottomRadius;
            // v is the height of the point's projection onto the cone's line in its meridian
            // plane, so a point off the surface maps to its nearest surface point.
            double v = (radius * Math.Sin(SemiAngle) + local.Z * Math.Cos(SemiAngle)) * Math.Cos(SemiAngle);
            // With a semi-angle of 0, the formula reduces to v = local Z.
            return UVParameterization.EvaluateExplicitParameters(new BBVector2(angle, v));
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 uv = UVParameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 normal;
            // A positive local radius starts the normal from −Z. Past the apex, where the radius
            // is zero or negative, it starts from +Z, so the normal flips on the far nappe.
            if (BottomRadius + uv.Y * Math.Tan(SemiAngle) > 0.0)
            {
                normal = BBVector3.RotateAxisAngle(new BBVector3(0.0, 0.0, -1.0), new BBVector3(0.0, -1.0, 0.0), Math.PI / 2.0 - SemiAngle);
            }
            else
            {
                normal = BBVector3.RotateAxisAngle(new BBVector3(0.0, 0.0, 1.0), new BBVector3(0.0, -1.0, 0.0), Math.PI / 2.0 - SemiAngle);
            }
            // Rotating about Z by the angle U carries the normal from the meridian at angle 0 to
            // the meridian of the point.
            normal = BBVector3.RotateAxisAngle(normal, new BBVector3(0.0, 0.0, 1.0), uv.X);
            return Transform.RotateVector(normal);
        }
    }
}
