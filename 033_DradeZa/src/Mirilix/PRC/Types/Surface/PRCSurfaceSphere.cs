/*
 * Represents a sphere of Radius centered on the local origin and placed by a transformation. Read
 * takes the base data, a 3D transformation, a UV parameterization and the radius. GetPoint and
 * Parameterize convert between parameters and points, using longitude for the parameterized U and
 * latitude for the parameterized V. AddToMesh meshes the trimming face's vertex loops with a
 * SphereBuilder.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.5.17
    /// </summary>
    public class PRCSurfaceSphere : APRCSurface
    {
        private static int sphereBuildCount;

        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public double Radius { get; private set; }

        public PRCSurfaceSphere()
            : base(TypeID.PRC_TYPE_SURF_Sphere)
        { }

        internal static APRCSurface Read(PRCReader pReader, bool pReadType)
        {
            // The type tag is read without a label; a mismatch returns null.
            if (pReadType && pReader.ReadUnsignedInteger(null) != (uint)TypeID.PRC_TYPE_SURF_Sphere)
                return (null);

            PRCSurfaceSphere mySurfaceSphere = new PRCSurfaceSphere();
            pReader.Indent("SurfaceSphere");
            mySurfaceSphere.ReadBase(pReader);
            mySurfaceSphere.Transform = PRCSurfaceTransformation.Read(pReader, false);
            mySurfaceSphere.UVParameterization = PRCSurfaceUVParameterization.Read(pReader, true);
            mySurfaceSphere.Radius = pReader.ReadDouble("Radius");

            pReader.Dedent("SurfaceSphere");
            return (mySurfaceSphere);
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            SphereBuilder myBuilder = new SphereBuilder(this.Radius, pTrimmingFace, pOutwardFacingNormals, false);
            List<List<int>> indexLoops = pTrimmingFace.GetVertexLoops(pMeshInfo);
            myBuilder.AddToMesh(pMeshInfo, indexLoops, pShaderIndex);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        { 
            
            UVPair parameterized = this.UVParameterization.Parameterize(new UVPair(pU, pV));

            // Latitude V is measured from the equator. With Radius 2, (U, V) = (0, π/2) gives the
            // pole (0, 0, 2), and (π/2, 0) gives (0, 2, 0).
            PRCVector3d tempVec = new PRCVector3d(Radius * Math.Cos(parameterized.V) * Math.Cos(parameterized.U),
                Radius * Math.Cos(parameterized.V) * Math.Sin(parameterized.U),
                Radius * Math.Sin(parameterized.V));

            return(this.Transform.TransformVector(tempVec));
        }

        internal override bool UIsPeriodic()
        {
            // Longitude wraps and latitude does not, so periodicity follows whichever parameter
            // holds longitude after swapUV.
            return (!this.UVParameterization.swapUV);
        }

        internal override bool VIsPeriodic()
        {
            return (this.UVParameterization.swapUV);
        }

        internal override UVPair Parameterize(PRCVector3d pPoint)
        {
            // The transformation is undone first, so the angles are taken in the sphere's local
            // frame before the parameterization is inverted.
            PRCVector3d tempPoint = this.Transform.InverseTransformVector(pPoint);

            // Asin needs |Z| ≤ Radius, so the ratio is clamped against rounding. Atan2 covers
            // the full -π..π longitude range, and gives 0 at the poles.
            double v = Math.Asin(Math.Max(-1.0, Math.Min(1.0, tempPoint.Z / Radius)));
            double u = Math.Atan2(tempPoint.Y, tempPoint.X);

            return(this.UVParameterization.Invert(new UVPair(u, v)));
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            throw new NotImplementedException();
        }
    }
}
