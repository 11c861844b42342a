/*
 * Reads a cone surface record (type 81) and evaluates it. GetPoint maps an angle u and a height v
 * to a point on a cone defined by its bottom radius and semi-angle, and Parameterize inverts that
 * mapping for points on the surface. GetNormal builds a direction from the semi-angle and u. Each
 * method passes through UVParameterization and Transform, and meshing is delegated to a
 * ConeBuilder.
 */
using System;
using Mirilix.NORTEVEX.Meshing;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.PRC.Types.Surface
{
    public class PRCSurfaceCone : APRCSurface
    {
        #region PROPERTIES

        //simple properties
        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public double BottomRadius { get; private set; }

        public double SemiAngle { get; private set; }

        #endregion

        //Constructors
        public PRCSurfaceCone() : base(81u) { }

        #region READER
        //Internal Create from Reader
        internal static APRCSurface Create(PRCReader reader, bool read_type)
        {
            // With read_type true, the tag is consumed and a mismatch returns null; with false,
            // the caller must have consumed it.
            if (read_type && reader.ReadUnsignedInteger("SurfaceConeType(" + 81 + ")") != 81u)
                return null;

            reader.Indent("SurfaceCone");

            PRCSurfaceCone surf = new PRCSurfaceCone();

            surf.ReadBase(reader);

            surf.Transform = PRCSurfaceTransformation.Create(reader, false);

            surf.UVParameterization = PRCSurfaceUVParameterization.Create(reader, true);

            surf.BottomRadius = reader.ReadDouble("Radius");

            surf.SemiAngle = reader.ReadDouble("SemiAngle");

            reader.Dedent("SurfaceCone");

            return surf;
        }
        #endregion

        // Mesh computation
        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            //compute tolerance
            double tol = pTrimmingFace.Tolerance;

            //get granularity
            int granularity = pTrimmingFace.Shell.Connex.CyrariaData.Context.Grandularity;

            // Tessellation is delegated to ConeBuilder with the semi-angle and the trimming face,
            // which also supplies the cached data passed to it.
            ConeBuilder setBuilder = new ConeBuilder(SemiAngle, pTrimmingFace, pOutwardFacingNormals, false);

            setBuilder.AddToMesh(pMeshInfo, pTrimmingFace.GetCachedPTF(pMeshInfo), pShaderIndex);
        }

        #region CLASS SPECIFIC FUNCTIONS
        internal override BBVector3 GetPoint(double pU, double pV)
        {
            BBVector2 uv = UVParameterization.Project(new BBVector2(pU, pV));

            // The radius grows linearly with height: BottomRadius 2, SemiAngle π/4 and v 1 give
            // radius 3, so u 0 maps to local point (3, 0, 1).
            double radius = BottomRadius + uv.Y * Math.Tan(SemiAngle);

            BBVector3 point = new BBVector3(Math.Cos(uv.X) * radius, Math.Sin(uv.X) * radius, uv.Y);

            return Transform.TransformVector(point);
        }

        /// <summary>
        /// u is the angle around the local z axis and repeats every full turn; v is the height and
        /// does not repeat.
        /// </summary>
        internal override bool UIsPeriodic() { return true; }

        internal override bool VIsPeriodic() { return false; }

        internal override BBVector2 Parameterize(BBVector3 pPoint)
        {
            // Transform to local space and project orthogonally into the xy-plane.
            BBVector3 wcsPoint = Transform.InverseTransformVector(pPoint);
            double radius = Math.Sqrt(wcsPoint.X * wcsPoint.X + wcsPoint.Y * wcsPoint.Y);

            //get radian part of uv
            double radPart = Math.Acos(wcsPoint.X / radius);

            // Acos returns only 0 to π, so points with negative y are mirrored to give an angle in
            // [0, 2π).
            if (wcsPoint.Y < 0)
                radPart = PRCConstants.TWO_PI - radPart;

            //subtract bottom radius part to get a direct line to the cone's corner
            radius -= BottomRadius;

            //v is the height of the point's projection onto the cone generator in its meridian plane.
            double v = (radius * Math.Sin(SemiAngle) + wcsPoint.Z * Math.Cos(SemiAngle)) * Math.Cos(SemiAngle);

            // For a point on the cone, the height formula returns the original v: with SemiAngle
            // π/4, radius offset 1 and z 1, it gives (0.707 + 0.707)·0.707 = 1.
            BBVector2 result = new BBVector2(radPart, v);

            return UVParameterization.Unproject(result);
        }

        internal override BBVector3 GetNormal(double pU, double pV)
        {
            BBVector2 uv = UVParameterization.Project(new BBVector2(pU, pV));
            BBVector3 normal;
            // Past the apex, where the radius at this height is not positive, the start vector is
            // flipped from -z to +z. Either vector then gets the same tilt by π/2 − SemiAngle and
            // is turned by u about the z axis.
            if (BottomRadius + uv.Y * Math.Tan(SemiAngle) > 0)
            {
                normal = BBVector3.Rotate(new BBVector3(0, 0, -1), new BBVector3(0, -1, 0), PRCConstants.PI / 2 - SemiAngle);
            }
            else
            {
                normal = BBVector3.Rotate(new BBVector3(0, 0, 1), new BBVector3(0, -1, 0), PRCConstants.PI / 2 - SemiAngle);
            }

            normal = BBVector3.Rotate(normal, new BBVector3(0.0, 0.0, 1.0), uv.X);

            // The normal is mapped with RotateVector, while GetPoint uses TransformVector.
            return Transform.RotateVector(normal);
        }
        #endregion
    }
}
