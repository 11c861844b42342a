/*
 * Vertex that stores indices into a shared MeshInformation instead of its position and normal
 * values. The Position and Normal getters read meshInfo.Points and meshInfo.Normals at the stored
 * index, and the setters call AddVertex or AddNormal and keep the index that comes back. UV is
 * stored directly and is also exposed through IVertex.
 */
namespace Mirilix.NORTEVEX.Meshing
{
    public class PositionNormalUV : IVertex
    {
        public BBVector3 Position
        {
            get 
            {
                return meshInfo.Points[PositionIndex];
            }
            set 
            {
                PositionIndex = meshInfo.AddVertex(value);
            }
        }

        public BBVector3 Normal
        {
            get
            {
                return meshInfo.Normals[NormalIndex];
            }
            set
            {
                NormalIndex = meshInfo.AddNormal(value);
            }
        }

        public BBVector2 UV;
        public int PositionIndex;
        public int NormalIndex;

        private MeshInformation meshInfo;

        public PositionNormalUV(MeshInformation pMeshInfo)
        {
            meshInfo = pMeshInfo;
            // Both indices start at 0, so until they are set Position and Normal read the first
            // stored entries.
            PositionIndex = 0;
            NormalIndex = 0;
            UV = BBVector2.Zero;
        }

        /// <summary>
        /// The copy shares the same MeshInformation and indices, so both vertices read the same
        /// stored position and normal.
        /// </summary>
        public PositionNormalUV(PositionNormalUV pPoint)
        {
            meshInfo = pPoint.meshInfo;
            PositionIndex = pPoint.PositionIndex;
            NormalIndex = pPoint.NormalIndex;
            UV = pPoint.UV;
        }

        public override string ToString()
        {
            return "P:" + Position + " N:" + Normal + " UV:" + UV;
        }

        public bool HasInvalidParameterization()
        {
            // A NaN in either coordinate marks the UV as unusable.
            return double.IsNaN(UV.X) || double.IsNaN(UV.Y);
        }

        #region IVertex Members

        BBVector2 IVertex.UV
        {
            get { return UV; }
        }
        #endregion
    }
}
