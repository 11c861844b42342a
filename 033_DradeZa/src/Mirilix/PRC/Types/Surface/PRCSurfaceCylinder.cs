/*
 * Models a circular cylinder read from a PRC stream and evaluates points and normals on it.
 * GetPoint and GetNormal first pass UV through Parameterization, work in a local frame whose Z
 * axis is the cylinder axis, and then map to model space through Transformation. Meshing gives
 * CylinderBuilder the model-space origin and axis direction, while mapping a point back to UV is
 * not supported.
 */
namespace Mirilix.PRC.Types.Surface
{
    using Mirilix.PRC;
    using Mirilix.PRC.Types;
    using Mirilix.PRC.Types.Topology;
    using Mirilix.Util._3D;
    using SlimDX;
    using System;

    public class PRCSurfaceCylinder : APRCSurface
    {
        public static int cylinderCount;
        private PRCSurfaceTransformation transformation;
        private PRCSurfaceUVParameterization parameterization;
        private double radius;

        public PRCSurfaceCylinder() : base(0x52)
        {
        }

        internal static PRCSurfaceCylinder Read(PRCReader reader, bool readType = true)
        {
            // The type code is compared against 0x52 only when readType is set. On a mismatch,
            // null is returned after the code has been consumed.
            if (readType && (reader.ReadUnsignedInteger(null) != 0x52))
            {
                return null;
            }
            reader.Indent("SurfaceCylinder");
            PRCSurfaceCylinder cylinder = new PRCSurfaceCylinder();
            // Order must match the stream: base data, transformation, UV parameterization, then
            // radius.
            cylinder.ReadBase(reader);
            cylinder.Transformation = PRCSurfaceTransformation.Read(reader, false);
            cylinder.Parameterization = PRCSurfaceUVParameterization.Read(reader, true);
            cylinder.Radius = reader.ReadDouble("Radius");
            reader.Dedent("SurfaceCylinder");
            return cylinder;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            // The local origin and local Z, taken through TransformVector and RotateVector, give
            // the builder the axis base point and the axis direction.
            Vector3 vector = (Vector3) this.Transformation.TransformVector(PRCVector3d.Zero);
            Vector3 pMain = (Vector3) this.Transformation.RotateVector(new PRCVector3d(0.0, 0.0, 1.0));
            new CylinderBuilder(pMain, vector, pTrimmingFace, pOutwardFacingNormals, false).AddToMesh(pMeshInfo, pTrimmingFace.GetTrimmingLoops(pMeshInfo), pShaderIndex);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            UVPair pair = this.Parameterization.Evaluate(new UVPair(pU, pV));
            // The radius passes through float, so points use a single-precision radius. Example:
            // Radius 2, U = π/2 and V = 3 give local (0, 2, 3) before Transformation.
            PRCVector3d vectord = new PRCVector3d((double) ((float) this.Radius), 0.0, 0.0);
            PRCVector3d vectord2 = new PRCVector3d(0.0, (double) ((float) this.Radius), 0.0);
            PRCVector3d vectord3 = new PRCVector3d(0.0, 0.0, 1.0);
            PRCVector3d vectord4 = (Math.Cos(pair.U) * vectord) + (Math.Sin(pair.U) * vectord2);
            vectord4 += pair.V * vectord3;
            return this.Transformation.TransformVector(vectord4);
        }

        internal override bool UIsPeriodic()
        {
            return true;
        }

        internal override bool VIsPeriodic()
        {
            return false;
        }

        internal override UVPair Parameterize(PRCVector3d pPoint)
        {
            // This call always throws, so any caller that needs UV from a point must handle
            // cylinders another way.
            throw new NotSupportedException();
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            UVPair pair = this.Parameterization.Evaluate(new UVPair(pU, pV));
            // The normal is the unit radial direction at U, independent of V and of the radius.
            // Only rotation is applied because it is a direction.
            return this.Transformation.RotateVector(new PRCVector3d(Math.Cos(pair.U), Math.Sin(pair.U), 0.0));
        }

        public PRCSurfaceTransformation Transformation
        {
            get
            {
                return this.transformation;
            }
            private set
            {
                this.transformation = value;
            }
        }

        public PRCSurfaceUVParameterization Parameterization
        {
            get
            {
                return this.parameterization;
            }
            private set
            {
                this.parameterization = value;
            }
        }

        public double Radius
        {
            get
            {
                return this.radius;
            }
            private set
            {
                this.radius = value;
            }
        }
    }
}
