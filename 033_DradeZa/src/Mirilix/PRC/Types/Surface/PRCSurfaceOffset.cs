/*
 * Reads an offset surface record from a PRC stream and evaluates its points from another surface.
 * Read checks the type tag, then reads the base data, a 3D surface transformation, a UV
 * parameterization, a pointer to the base surface resolved through the topology context, and the
 * offset distance, in that fixed stream order. GetPoint pushes a point of the base surface along
 * that surface's normal by OffsetDistance.
 */
using System;
using Mirilix.PRC.Types.Topology;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Surface
{
    /// <summary>
    /// 3.7.2
    /// </summary>
    public class PRCSurfaceOffset : APRCSurface
    {
        public PRCSurfaceTransformation Transformation { get; private set; }

        public PRCSurfaceUVParameterization UVParameterization { get; private set; }

        public APRCSurface BaseSurface { get; private set; }

        public double OffsetDistance { get; private set; }

        public PRCSurfaceOffset()
            : base(TypeID.PRC_TYPE_SURF_Offset)
        { }

        /// <summary>
        /// Returns null when pReadType is set and the tag read does not match the offset type; pass
        /// false when the caller has already consumed the tag.
        /// </summary>
        internal static PRCSurfaceOffset Read(PRCReader pReader, PRCTopoContext pTopoContext, bool pReadType=true)
        {
            if (pReadType && pReader.ReadUnsignedInteger("OffsetType( " + (uint)TypeID.PRC_TYPE_SURF_Offset + ")")
                != (uint)TypeID.PRC_TYPE_SURF_Offset)
                return (null);

            PRCSurfaceOffset mySurfaceOffset = new PRCSurfaceOffset();
            pReader.Indent("SurfaceOffset");
            mySurfaceOffset.ReadBase(pReader);

            mySurfaceOffset.Transformation = PRCSurfaceTransformation.Read(pReader, false);
            mySurfaceOffset.UVParameterization = PRCSurfaceUVParameterization.Read(pReader, true);

            // The pointer is resolved immediately through pTopoContext, and the resulting surface
            // is kept rather than the pointer.
            mySurfaceOffset.BaseSurface = PRCPtrSurface.Read(pReader, pTopoContext).GetSurface(pTopoContext);

            mySurfaceOffset.OffsetDistance = pReader.ReadDouble("OffsetDistance");
            pReader.Dedent("SurfaceOffset");
            return (mySurfaceOffset);
        }

        internal override PRCVector3d GetPoint(double pU, double pV)
        {
            // pU and pV go straight to the base surface; for example a base point (1, 0, 0) with
            // normal (0, 0, 1) and distance 2 gives (1, 0, 2).
            return(this.BaseSurface.GetPoint(pU, pV) + this.BaseSurface.GetNormal(pU, pV) * this.OffsetDistance);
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

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex, bool pOutwardFacingNormals, PRCTopoFace pTrimmingFace)
        {
            return;
        }
    }
}
