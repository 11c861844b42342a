/*
 * Stores one mesh vertex as a UV pair plus indices into the point and normal lists of a
 * MeshInformation. The Position and Normal setters, like SetPosition and SetNormal, register the
 * value through AddVertex or AddNormal and keep only the returned index, and the getters read the
 * values back through those lists.
 */
using Mirilix.PRC.Types;
using Mirilix.PRC.Types.Topology;

namespace Mirilix.Util._3D
{
    public class PositionNormalUV
    {
        public UVPair UV;
        public int PositionIndex;
        public int NormalIndex;
        private MeshInformation mMeshInfo;

        public PRCVector3d Position
        {
            get
            {
                return mMeshInfo.Points[PositionIndex];
            }
            set
            {
                PositionIndex = mMeshInfo.AddVertex(value);
            }
        }

        public PRCVector3d Normal
        {
            get
            {
                return mMeshInfo.Normals[NormalIndex];
            }
            set
            {
                NormalIndex = mMeshInfo.AddNormal(value);
            }
        }

        /// <summary>
        /// Both indices start at 0 and UV starts at zero until they are set.
        /// </summary>
        public PositionNormalUV(MeshInformation pMeshInfo)
        {
            mMeshInfo = pMeshInfo;
            PositionIndex = 0;
            NormalIndex = 0;
            UV = UVPair.Zero;
        }

        /// <summary>
        /// The copy shares the same MeshInformation, so its copied indices still refer to the same
        /// lists.
        /// </summary>
        public PositionNormalUV(PositionNormalUV pPoint)
        {
            mMeshInfo = pPoint.mMeshInfo;
            PositionIndex = pPoint.PositionIndex;
            NormalIndex = pPoint.NormalIndex;
            UV = pPoint.UV;
        }

        public override string ToString()
        {
            return "P:" + Position + " N:" + Normal + " UV:" + UV;
        }

        /// <summary>
        /// True when either coordinate is NaN.
        /// </summary>
        public bool HasInvalidParameterization()
        {
            return double.IsNaN(UV.U) || double.IsNaN(UV.V);
        }

        public int SetPosition(PRCVector3d pPosition)
        {
            PositionIndex = mMeshInfo.AddVertex(pPosition);
            return PositionIndex;
        }

        public int SetNormal(PRCVector3d pNormal)
        {
            NormalIndex = mMeshInfo.AddNormal(pNormal);
            return NormalIndex;
        }
    }
}
