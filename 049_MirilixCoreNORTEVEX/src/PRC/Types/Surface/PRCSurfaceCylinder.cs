/*
 * Reads a cylinder surface record with type code 82 from a PRC stream and evaluates it in a local
 * frame whose axis is Z. In that frame, U is the angle around the axis and V is the height along
 * it. Points and normals are mapped back through the stored transformation. AddToMesh hands the
 * transformed origin and axis to CylinderBuilder, while Parameterize is unsupported.
 */
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;
using System;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceCylinder : APRCSurface
    {
        public static int cylinderCount;

        public PRCSurfaceTransformation Transformation
        {
            get;
            private set;
        }

        public PRCSurfaceUVParameterization Parameterization
        {
            get;
            private set;
        }

        public double Radius
        {
            get;
            private set;
        }

        public PRCSurfaceCylinder() : base(82u)
        {
        }

        /// <summary>
        /// pReadType defaults to true; when the type code read is not 82, null is returned after
        /// that code has been consumed.
        /// </summary>
        internal static PRCSurfaceCylinder Read(PRCReader prcReader, bool pReadType = true)
        {
            if (pReadType)
            {
                uint type = prcReader.ReadUnsignedInteger(null);
                if (type != 82u)
                {
                    return null;
                }
            }
            prcReader.Indent("SurfaceCylinder");
            PRCSurfaceCylinder cylinder = new PRCSurfaceCylinder();
            cylinder.ReadBase(prcReader);
            cylinder.Transformation = PRCSurfaceTransformation.Read(prcReader, false);
            cylinder.Parameterization = PRCSurfaceUVParameterization.Read(prcReader, true);
            cylinder.Radius = prcReader.ReadDouble("Radius");
            prcReader.Dedent("SurfaceCylinder");
            return cylinder;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The local origin and local Z axis are carried through the transformation to give the
            // builder the cylinder's position and direction.
            BBVector3 location = Transformation.TransformVector(BBVector3.Zero);
            CylinderBuilder cylinderBuilder = new CylinderBuilder(Transformation.RotateVector(new BBVector3(0.0, 0.0, 1.0)), location, pTrimmingFace, pOutwardFacingNormals, false);
            cylinderBuilder.AddToMesh(pMeshInfo, pTrimmingFace.GetLoopPoints(pMeshInfo), pShaderIndex);
        }

        internal override BBVector3 GetPoint(double pU, double pV)
        {
            BBVector2 uv = Parameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            BBVector3 xAxis = new BBVector3((float)Radius, 0.0, 0.0);
            BBVector3 yAxis = new BBVector3(0.0, (float)Radius, 0.0);
            BBVector3 zAxis = new BBVector3(0.0, 0.0, 1.0);
            // Example: radius 2, U = π/2 and V = 3 give the local point (0, 2, 3) before
            // transformation.
            BBVector3 location = Math.Cos(uv.X) * xAxis + Math.Sin(uv.X) * yAxis + uv.Y * zAxis;
            return Transformation.TransformVector(location);
        }

        internal override bool UIsPeriodic()
        {
            return true;
        }

        internal override bool VIsPeriodic()
        {
            return false;
        }

        /// <summary>
        /// Inverse mapping from a point to U and V is not provided for cylinders.
        /// </summary>
        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            throw new NotSupportedException();
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 uv = Parameterization.EvaluateImplicitParameters(new BBVector2(pU, pV));
            // The normal is the unit radial direction at angle U. It is independent of radius and
            // height, and it points away from the axis.
            BBVector3 location = new BBVector3(Math.Cos(uv.X), Math.Sin(uv.X), 0.0);
            return Transformation.RotateVector(location);
        }
    }
}
