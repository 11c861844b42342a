/*
 * Models a plane as the local XY plane placed in space by a transformation. Read always reads a
 * transformation, with no presence flag, and a UV parameterization. It then caches the normal as
 * the local +Z axis rotated by that transformation, and Write emits the same fields in the same
 * order. Parameterize reverses the steps of GetPoint, and AddToMesh hands the face's vertex loops
 * to a PlaneBuilder.
 */
using System.Collections.Generic;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.5.12
    /// </summary>
    public class PRCSurfacePlane : APRCSurface
    {
        public PRCSurfaceTransformation Transformation { get; private set; }

        public PRCSurfaceUVParameterization Parameterization { get; private set; }

        /// <summary>
        /// Hides an inherited member of the same name; it is filled once in Read and returned
        /// unchanged by GetNormal for every (u, v).
        /// </summary>
        private new PRCVector3d normal;

        public PRCSurfacePlane()
            : base(TypeID.PRC_TYPE_SURF_Plane)
        { }

        internal static PRCSurfacePlane Read(PRCReader pReader, bool pReadType = true)
        {
            if (pReadType && pReader.ReadUnsignedInteger("surfPlaneType") != (uint)TypeID.PRC_TYPE_SURF_Plane) return (null);
            pReader.Indent("SurfacePlane");
            PRCSurfacePlane mySurfacePlane = new PRCSurfacePlane();
            mySurfacePlane.ReadBase(pReader);
            
            // Read2D, unlike Read, expects no HasTransform flag, so the stream holds a
            // transformation here; Write uses Write2D to match.
            mySurfacePlane.Transformation = PRCSurfaceTransformation.Read2D(pReader, false);
            mySurfacePlane.Parameterization = PRCSurfaceUVParameterization.Read(pReader, false);

            // A normal is a direction, so it goes through RotateVector, while GetPoint uses
            // TransformVector for positions.
            mySurfacePlane.normal = mySurfacePlane.Transformation.RotateVector(new PRCVector3d(0.0, 0.0, 1));

            pReader.Dedent("SurfacePlane");
            return (mySurfacePlane);
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger((uint)TypeID.PRC_TYPE_SURF_Plane);
            this.WriteBase(pWriter);

            this.Transformation.Write2D(pWriter);
            this.Parameterization.Write(pWriter, false);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            UVPair tempParamVec = this.Parameterization.Parameterize(new UVPair(pU, pV));
            // The parameterized pair becomes (u, v, 0) in the local plane. With an identity
            // parameterization and a transformation that only moves by (0, 0, 5), the pair (1, 2)
            // maps to (1, 2, 5).
            return (this.Transformation.TransformVector(new PRCVector3d(tempParamVec.U, tempParamVec.V, 0.0)));
        }

        internal override bool UIsPeriodic()
        {
            return (false);
        }

        internal override bool VIsPeriodic()
        {
            return (false);
        }

        internal override UVPair Parameterize(PRCVector3d pPoint)
        {
            // The point is taken back to local coordinates, its Z is dropped, and the
            // parameterization is inverted.
            PRCVector3d tempUV = this.Transformation.InverseTransformVector(pPoint);
            return(this.Parameterization.Invert(new UVPair(tempUV.X, tempUV.Y)));
        }

        internal override PRCVector3d GetNormal(double pU, double pV)
        {
            return(this.normal);
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            PlaneBuilder myPlaneBuilder = new PlaneBuilder(pTrimmingFace, pOutwardFacingNormals);
            List<List<int>> indexLoops = pTrimmingFace.GetVertexLoops(pMeshInfo);
            myPlaneBuilder.AddToMesh(pMeshInfo, indexLoops, pShaderIndex);
        }
    }
}
