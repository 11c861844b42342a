/*
 * Represents a torus in its local frame: a tube of MinorRadius around a center circle of
 * MajorRadius in the local XY plane, placed by a transformation. Read takes the base data, a 3D
 * transformation, a UV parameterization and the two radii, in that order. GetPoint maps parameters
 * to points. AddToMesh meshes either the face's trimming loops or the full parameter range with a
 * TorusBuilder.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.7.5
    /// </summary>
    public class PRCSurfaceTorus : APRCSurface
    {
        private static int torusBuildCount;
        public PRCSurfaceTransformation Transform { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public double MajorRadius { get; private set; }

        public double MinorRadius { get; private set; }

        public PRCSurfaceTorus()
            : base(TypeID.PRC_TYPE_SURF_Torus)
        { }

        /// <summary>
        /// Returns null when pReadType is true and the tag is not the torus type.
        /// </summary>
        internal static PRCSurfaceTorus Read(PRCReader pReader, bool pReadType = true)
        {
            if (pReadType && pReader.ReadUnsignedInteger("surfTorusType") != (uint)TypeID.PRC_TYPE_SURF_Torus) return (null);

            pReader.Indent("SurfaceTorus");
            PRCSurfaceTorus mySurfaceTorus = new PRCSurfaceTorus();
            mySurfaceTorus.ReadBase(pReader);
            
            mySurfaceTorus.Transform = PRCSurfaceTransformation.Read(pReader, false);
            mySurfaceTorus.UVParameterization = PRCSurfaceUVParameterization.Read(pReader, true);
            mySurfaceTorus.MajorRadius = pReader.ReadDouble("MajorRadius");
            mySurfaceTorus.MinorRadius = pReader.ReadDouble("MinorRadius");

            pReader.Dedent("SurfaceTorus");
            return (mySurfaceTorus);
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            TorusBuilder myBuilder = new TorusBuilder(pTrimmingFace, this.MajorRadius, this.MinorRadius, pOutwardFacingNormals);
            // A face that is trimmed or carries loops is meshed from its vertex loops; otherwise
            // the whole torus is meshed over the domain (0, 0) to (2π, 2π).
            if (pTrimmingFace.SurfaceIsTrimmed || pTrimmingFace.LoopCount != 0)
            {
                List<List<int>> indexLoops = pTrimmingFace.GetVertexLoops(pMeshInfo);
                myBuilder.AddToMesh(pMeshInfo, indexLoops, pShaderIndex);
            }
            else
            {
                myBuilder.AddToMesh(pMeshInfo, new PRCDomain(UVPair.Zero, new UVPair(MeshBuilder.TwoPI, MeshBuilder.TwoPI)), pShaderIndex);
            }
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            UVPair parameterizedVector = this.UVParameterization.Parameterize(new UVPair(pU, pV));

            // meshConstant is the distance from the local Z axis at tube angle V. With MajorRadius
            // 3 and MinorRadius 1, V = 0 gives 4 and V = π gives 2, so (U, V) = (0, 0) maps to (4,
            // 0, 0) and (0, π/2) maps to (3, 0, 1).
            double meshConstant = this.MajorRadius + this.MinorRadius * Math.Cos(parameterizedVector.V);
            
            PRCVector3d tempPoint = new PRCVector3d(meshConstant * Math.Cos(parameterizedVector.U),
                meshConstant * Math.Sin(parameterizedVector.U),
                this.MinorRadius * Math.Sin(parameterizedVector.V));

            return(this.Transform.TransformVector(tempPoint));
        }

        internal override bool UIsPeriodic()
        {
            throw new NotImplementedException();
        }

        internal override bool VIsPeriodic()
        {
            throw new NotImplementedException();
        }

        internal override UVPair Parameterize(PRCVector3d pPoint)
        {
            throw new NotImplementedException();
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            throw new NotImplementedException();
        }
    }
}
