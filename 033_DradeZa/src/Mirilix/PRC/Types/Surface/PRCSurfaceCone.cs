/*
 * Models a circular cone surface read from a PRC stream, and evaluates points, normals and the
 * inverse map from a point back to (U, V). Each evaluation first passes UV through
 * UVParameterization. It then works in a local frame whose Z axis is the cone axis, and maps the
 * result to model space through Transform. Parameterize runs the same chain backwards. Read fills
 * the fields, since the setters are private and the constructor sets none of them. Meshing is
 * handed to a cone builder along with the trimming face's loops.
 */
namespace Mirilix.PRC.Types.Surface
{
    using Mirilix.PRC;
    using Mirilix.PRC.Types;
    using Mirilix.PRC.Types.Topology;
    using Mirilix.Util._3D;
    using System;

    public class PRCSurfaceCone : APRCSurface
    {
        private static int coneCount;
        private PRCSurfaceTransformation transform;
        private PRCSurfaceUVParameterization uvParameterization;
        /// <summary>
        /// Radius of the circle at local height zero. GetPoint widens it by V·tan(SemiAngle), so
        /// past the apex the local radius becomes zero or negative.
        /// </summary>
        private double bottomRadius;
        /// <summary>
        /// Half-angle between the axis and the slant, in radians as passed to Math.Tan. A value of
        /// zero makes every height use BottomRadius.
        /// </summary>
        private double semiAngle;

        public PRCSurfaceCone() : base(0x51)
        {
        }

        internal static APRCSurface Read(PRCReader reader, bool readType)
        {
            // With readType set, the type code is consumed and checked, and a mismatch returns
            // null after that value has been read. Callers that already read the code pass false.
            if (readType && (reader.ReadUnsignedInteger("SurfaceConeType(" + 0x51 + ")") != 0x51))
            {
                return null;
            }
            reader.Indent("SurfaceCone");
            PRCSurfaceCone cone = new PRCSurfaceCone();
            // Fields are read in stream order: base data, transformation, UV parameterization,
            // then radius and semi-angle. Reordering these steps would desynchronize the reader.
            cone.ReadBase(reader);
            cone.Transform = PRCSurfaceTransformation.Read(reader, false);
            cone.UVParameterization = PRCSurfaceUVParameterization.Read(reader, true);
            cone.BottomRadius = reader.ReadDouble("Radius");
            cone.SemiAngle = reader.ReadDouble("SemiAngle");
            reader.Dedent("SurfaceCone");
            return cone;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            double tolerance = pTrimmingFace.Tolerance;
            double grandularity = pTrimmingFace.Shell.Connex.CyrariaData.Context.Grandularity;
            // The mesh is built by ConeBuilder from the semi-angle and the face, and the face also
            // supplies the trimming loops for this mesh.
            new ConeBuilder(this.SemiAngle, pTrimmingFace, pOutwardFacingNormals, false).AddToMesh(pMeshInfo, pTrimmingFace.GetTrimmingLoops(pMeshInfo), pShaderIndex);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            UVPair pair = this.UVParameterization.Evaluate(new UVPair(pU, pV));
            // Local radius at height V. Example: BottomRadius 1, SemiAngle π/4 and V = 2 give 1 +
            // 2·1 = 3, so U = 0 yields local (3, 0, 2) before Transform.
            double num = this.BottomRadius + (pair.V * Math.Tan(this.SemiAngle));
            PRCVector3d vectord = new PRCVector3d(Math.Cos(pair.U) * num, Math.Sin(pair.U) * num, pair.V);
            return this.Transform.TransformVector(vectord);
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
            PRCVector3d vectord = this.Transform.InverseTransformVector(pPoint);
            double num = Math.Sqrt((vectord.X * vectord.X) + (vectord.Y * vectord.Y));
            // Acos only covers 0..π, so a negative Y mirrors the angle to 2π − angle, putting U in
            // 0..2π.
            double num2 = Math.Acos(vectord.X / num);
            if (vectord.Y < 0.0)
            {
                num2 = 6.2831853071795862 - num2;
            }
            // From here num is the radial offset from the bottom circle. Example: BottomRadius 1,
            // SemiAngle π/4, local point (3, 0, 2) gives num 2 and V = (2·0.707 + 2·0.707)·0.707 =
            // 2, the V GetPoint used.
            num -= this.BottomRadius;
            // V is the height of the point's projection onto the slant in its meridian plane, so
            // a point off the surface maps to its nearest surface point.
            double v = ((num * Math.Sin(this.SemiAngle)) + (vectord.Z * Math.Cos(this.SemiAngle))) * Math.Cos(this.SemiAngle);
            // Invert undoes the Evaluate applied in GetPoint, so the result is in the caller's UV
            // space.
            return this.UVParameterization.Invert(new UVPair(num2, v));
        }

        /// <summary>
        /// The normal depends only on which side of the apex V lies and on U, both taken after
        /// UVParameterization as in GetPoint.
        /// </summary>
        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            UVPair pair = this.UVParameterization.Evaluate(new UVPair(pU, pV));
            PRCVector3d vectord;
            // The sign of the local radius picks the starting vector, so the normal flips where
            // the cone passes through its apex. Both choices are tilted by the complement of
            // SemiAngle about the Y axis.
            if ((this.BottomRadius + (pair.V * Math.Tan(this.SemiAngle))) > 0.0)
            {
                vectord = PRCVector3d.Rotate(new PRCVector3d(0.0, 0.0, -1.0), new PRCVector3d(0.0, -1.0, 0.0), 1.5707963267948966 - this.SemiAngle);
            }
            else
            {
                vectord = PRCVector3d.Rotate(new PRCVector3d(0.0, 0.0, 1.0), new PRCVector3d(0.0, -1.0, 0.0), 1.5707963267948966 - this.SemiAngle);
            }
            // Spinning about the axis by U carries the meridian normal around to the point's
            // direction. V matters only through the sign test above.
            vectord = PRCVector3d.Rotate(vectord, new PRCVector3d(0.0, 0.0, 1.0), pair.U);
            // RotateVector is the same call the cylinder uses to turn local Z into its axis
            // direction, which suits a normal because it is a direction rather than a point.
            return this.Transform.RotateVector(vectord);
        }

        public PRCSurfaceTransformation Transform
        {
            get
            {
                return this.transform;
            }
            private set
            {
                this.transform = value;
            }
        }

        public PRCSurfaceUVParameterization UVParameterization
        {
            get
            {
                return this.uvParameterization;
            }
            private set
            {
                this.uvParameterization = value;
            }
        }

        public double BottomRadius
        {
            get
            {
                return this.bottomRadius;
            }
            private set
            {
                this.bottomRadius = value;
            }
        }

        public double SemiAngle
        {
            get
            {
                return this.semiAngle;
            }
            private set
            {
                this.semiAngle = value;
            }
        }
    }
}
